/*
 * Supplies the base device checks and helpers of the DTM method library. It covers bus-type tests,
 * feature flags, change-counter resets, import support, instance-data comparison,
 * linearisation-table conversion and file-name cleanup. Most members take a DtmMethodArgument and
 * read its Context, Variables or ParameterList. The bus tests build a ZalvarenSubDeviceId from
 * Context.DeviceTypeId and compare its BusType. The virtual members return fixed values (false,
 * true, null, or do nothing), and a derived class can override them with device-specific answers.
 * The reset and linearisation methods write directly into the variable set held by the argument,
 * so later callers sharing that set see the changes.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;
    using ZALVAREN.EddDtmSuite.Runtime;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.Text;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    public partial class DtmMethodsBase : IFunctionCall
    {
        /// <summary>
        /// Base version names no dynamic variables and returns null rather than an empty array, so
        /// a caller of this virtual must handle null when no override exists.
        /// </summary>
        [ImplementationScope(ImplementationScope.Types.Static)]
        public virtual string[] DynVariablesListForPage(string pageId, DtmMethodArgument arg, bool simuActive, bool trendActive, DeviceDescription.Pages pages)
        {
            return null;
        }
                
        /// <summary>
        /// Collects the names of all variables used on the P3 group pages of the page set, with
        /// each name listed once.
        /// </summary>
        protected string[] DynVariablesListForPageGroup(string pageId, DtmMethodArgument arg, bool simuActive, bool trendActive, DeviceDescription.Pages pages)
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            // Pages are tested only by name. Matching pages contribute every used variable, and
            // other pages are skipped.
            foreach (DeviceDescription.Page page in pages.Items)
            {
                // Together the first and third clauses accept every page whose name starts with
                // "DiagnoseSensorP3_Group", with or without the "_S" suffix. The second clause
                // adds pages starting with "MesswerteP3_Group".
                if ((page.Name.StartsWith("DiagnoseSensorP3_Group") && !page.Name.EndsWith("_S") && pageId.StartsWith(pageId)) || 
                    (page.Name.StartsWith("MesswerteP3_Group") && pageId.StartsWith(pageId)) || 
                    (page.Name.StartsWith("DiagnoseSensorP3_Group") && page.Name.EndsWith("_S") && pageId.StartsWith(pageId)))
                {
                    foreach (DeviceDescription.UsedVariable uv in page.UsedVariables)
                    {
                        // A variable used on several matching pages is added once per page here;
                        // the duplicates are removed on return.
                        list.Add(uv.Name);
                    }
                    
                }
            }
            // Distinct keeps the first occurrence of each name in page order. When no page
            // matches, the result is an empty array, not null.
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Distinct(list));
        }

        #region Default Methods

        /// <summary>
        /// Accepts a PIN string only when it parses as an integer that is nonzero and not above
        /// 9999. For example "1234" passes, while "0", "10000" and "abc" fail.
        /// </summary>
        [DtmFunction("Prüft PIN")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool PinValidation(DtmMethodArgument arg)
        {
            bool isAccepted = true;
                        int currentValue = 0;

                        // ValueToCheck is the raw text entered for the PIN; it is checked here
                        // before any write.
                        string s = arg.ValueToCheck;
            try
            {
                // Int32.Parse throws on null, empty, non-numeric or out-of-range text. The catch
                // turns any of these into a rejection, and currentValue stays 0.
                currentValue = Int32.Parse(s);
            }
            catch
            {
                isAccepted = false;
            }
            // The zero test also covers a failed parse, since currentValue keeps its initial 0 in
            // that case.
            if (currentValue == 0)
            {
                isAccepted = false;
            }
            else if (currentValue > 9999)
            {
                isAccepted = false;
            }

            return isAccepted;
        }

        /// <summary>
        /// Marks every variable, both top-level and inside every block of every group, as fully
        /// loaded and sets its change counters to -1. It always returns true.
        /// </summary>
        [DtmFunction("Alle Änderungszähler und alle Parameterstati zurücksetzen")]
        [UsedVariables()]
        [UsedFunctions()]
        public static bool ResetChangeCountersAndParameterStates(DtmMethodArgument arg)
        {
            // Top-level variables count as change counters when their ID starts with
            // "ChangeCounter".
            foreach (InstanceVariable vi in arg.Variables.Variables)
            {
                // The status is set for every variable, not just the counters, so all parameter
                // states are reset.
                vi.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                if (vi.ID.StartsWith("ChangeCounter")) vi.ValueInt = -1;
            }
            foreach (BlockGroup bg in arg.Variables.Groups)
            {
                foreach (Block blk in bg.Blocks)
                {
                    foreach (InstanceVariable vi in blk.Variables)
                    {
                        vi.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                        // Inside blocks, the counter test is on the end of the ID, so block
                        // counters are those whose ID ends with "ChangeCounter".
                        if (vi.ID.EndsWith("ChangeCounter"))
                        {
                            vi.ValueInt = -1;
                        }
                    }
                }
            }
            // On the "P3" platform, the echo-curve storage comparison time is reset to -1 as well,
            // but only when that platform's functions report echo-curve storage as available.
            if (arg.Context.Plattform == "P3")
            {
                // The cast assumes the function set registered for the context's namespace is a
                // P3Functions; a different type would make the cast throw.
                P3Functions desc = (P3Functions)GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                
                if (desc.EchoCurveStorageAvailable(arg))
                    arg.Variables.GetVariable(desc.GetParNameEchoStorageComparisonEchoCurveTime_s()).ValueInt = -1;                    
            }
            return true; 
        }

        /// <summary>
        /// Resets only the change counters to -1 and marks only those counters as fully loaded. All
        /// other variables keep their status. It always returns true.
        /// </summary>
        [DtmFunction("Alle Änderungszähler zurücksetzen")]
        [UsedVariables()]
        [UsedFunctions()]
        public static bool ResetChangeCounters(DtmMethodArgument arg)
        {
            foreach (InstanceVariable vi in arg.Variables.Variables)
            {
                // Same prefix rule for top-level counters as in
                // ResetChangeCountersAndParameterStates.
                if (vi.ID.StartsWith("ChangeCounter"))
                {
                    vi.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                    vi.ValueInt = -1;
                }
            }
            foreach (BlockGroup bg in arg.Variables.Groups)
            {
                foreach (Block blk in bg.Blocks)
                {
                    foreach (InstanceVariable vi in blk.Variables)
                    {
                        // Same suffix rule for block counters as in
                        // ResetChangeCountersAndParameterStates.
                        if (vi.ID.EndsWith("ChangeCounter"))
                        {
                            vi.ValueInt = -1;
                            vi.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                        }
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Reports the lock only when the "ApplicationLocked" variable exists and its integer value
        /// is exactly 1. A missing variable or any other value counts as unlocked.
        /// </summary>
        [DtmFunction("Anwendungsparameter sperren wenn ServiceFlag gesetzt ist")]
        [UsedVariables("ApplicationLocked")]
        [UsedFunctions()]
        public bool ApplicationLocked(DtmMethodArgument arg)
        {
            InstanceVariable vi = arg.Variables.GetVariable("ApplicationLocked");
            return vi != null && vi.ValueInt == 1;
        }

        /// <summary>
        /// Extends an adjustment given at two percent points to the physical values at 0 % and 100
        /// % by straight-line extrapolation. For example, 2 at 20 % and 10 at 80 % gives a slope of
        /// 8/60 ≈ 0.1333, so minPhys ≈ −0.667 and maxPhys ≈ 12.667.
        /// </summary>
        public static void NormalizePhysAdjTo100Percent(double minAbgl, double maxAbgl, double minProzent, double maxProzent, ref double minPhys, ref double maxPhys)
        {
            // When the two percent points are within 0.001 of each other, the slope would divide
            // by nearly zero. The adjustment values are then copied through unchanged.
            if (Math.Abs(maxProzent - minProzent) > 0.001)
            {
                // delta is the physical change per percent point; 100 * delta is therefore the
                // physical span of the full 0–100 % range.
                double delta = (maxAbgl - minAbgl) / (maxProzent - minProzent);    
                minPhys = minAbgl - (delta * minProzent);
                maxPhys = minPhys + 100 * delta;
            }
            else
            {
                minPhys = minAbgl;
                maxPhys = maxAbgl;
            }
        }

        /// <summary>
        /// Turns the percent-based linearisation table (LinTabX/LinTabY) into a string of
        /// physical/scaled value pairs and stores it in a LinAssist_TabVolume variable. The string
        /// is "t;v;t;v;…", using the adjustment range shifted by the Qh offset and the output
        /// scaling.
        /// </summary>
        [DtmFunction("Linearisierungseinträge in Qh-Tabelle übernehmen")]
        [UsedVariables("LinTabX,LinTabY,LinAssist_QhOffset,Level_AdjustmentData_MinPhysicalValue,Level_AdjustmentData_MaxPhysicalValue,LinAssist_IsDistanceMeasurement,Level_Scaling_MinScaledValue,Level_Scaling_MaxScaledValue,LinAssist_TabVolume_01")]
        [UsedFunctions()]
        public void CopyLinearisationDataToLinAssist(DtmMethodArgument arg)
        {
            InstanceVariableArray ta;
            InstanceVariableArray tv; 

            // IsMet8xx is called on a fresh instance rather than on this one, so any override in a
            // derived class of this object is not used for the test.
            DtmMethodsBase method = new DtmMethodsBase();
            if (method.IsMet8xx(arg))
            {
                    // Block 0 uses the unqualified tables. Any other block reads the "LT" tables
                    // at index 127 + BlockNo, so block 2 reads index 129.
                    if (arg.BlockNo == 0)
                    {
                        ta = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
                        tv = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");
                    }
                    else
                    {
                        int k = 127 + arg.BlockNo;
                        ta = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX", "LT", k);
                        tv = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY", "LT", k);
                    }

                
                    bool found = false;
                    string line = "";

                    // The physical adjustment and scaling come from the "FB" variables of the same
                    // block number as the tables.
                    double qhOffset = arg.Variables.GetVariable("LinAssist_QhOffset").ValueDbl;
                    double minPhysValue = arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl;
                    double maxPhysValue = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl;
                    // For distance measurement, the Qh offset is subtracted from both adjustment
                    // ends; otherwise it is added.
                    if (arg.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt == 1)
                    {
                        minPhysValue -= qhOffset;
                        maxPhysValue -= qhOffset;
                    }
                    else
                    {
                        minPhysValue += qhOffset;
                        maxPhysValue += qhOffset;
                    }
                    double minScale = arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).ValueDbl;
                    double maxScale = arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).ValueDbl;
                    // Table entries are looked up by name ("LinTabX0", "LinTabX1", …). The loop is
                    // bounded by the X table's count, so the Y table must contain the same
                    // indices.
                    for (int i = 0; i < ta.Variables.Count && !found; i++)
                    {
                        double valX = ta.Variables["LinTabX" + i].ValueDbl;
                        double valY = tv.Variables["LinTabY" + i].ValueDbl;

                        double t;
                        double v;
                        if (arg.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt == 1)
                        {
                            // For distance measurement, the X axis is inverted: X = 0 maps to the
                            // max physical value and X = 100 to the min. With min 0.5 and max 5.5,
                            // X = 20 gives 0.2 × (0.5 − 5.5) + 5.5 = 4.5.
                            t = valX / 100.0 * (minPhysValue - maxPhysValue) + maxPhysValue;
                            // Y maps linearly onto the scaling range. With scaling 0…1000, Y = 20
                            // gives 200.
                            v = valY / 100.0 * (maxScale - minScale) + minScale;
                        }
                        else
                        {
                            t = valX / 100.0 * (maxPhysValue - minPhysValue) + minPhysValue;
                            v = valY / 100.0 * (maxScale - minScale) + minScale;
                        }
                        // The first entry where both X and Y are exactly 100 ends the table. That
                        // pair is still written, and the loop stops after it.
                        found = (valX == 100.0) && (valY == 100.0);

                        if(line != "") line += ";";
                        // double.ToString uses the current culture, so the decimal separator in
                        // the stored string follows the culture. The pair separator is ";".
                        line += t.ToString() + ";" + v.ToString();
                    }
                    // The target name uses the two-digit block number, so block 1 writes
                    // "LinAssist_TabVolume_01" and block 0 writes "LinAssist_TabVolume_00".
                    arg.Variables.GetVariable("LinAssist_TabVolume_" + arg.BlockNo.ToString("00")).ValueStr = line;
            }
            else
            {
                // Returns without writing anything when the target or either assistant input
                // variable is missing.
                if (!arg.Variables.Exists("LinAssist_TabVolume_01") || !arg.Variables.Exists("LinAssist_IsDistanceMeasurement") || !arg.Variables.Exists("LinAssist_QhOffset")) return;
                
                ta = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
                tv = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

                bool found = false;
                string line = "";
                double qhOffset = arg.Variables.GetVariable("LinAssist_QhOffset").ValueDbl;
                // These devices use a single table and the Level_AdjustmentData range instead of
                // per-block "FB" variables.
                double minPhysValue = arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl;
                double maxPhysValue = arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl;
                if (arg.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt == 1)
                {
                    minPhysValue -= qhOffset;
                    maxPhysValue -= qhOffset;
                }
                else
                {
                    minPhysValue += qhOffset;
                    maxPhysValue += qhOffset;
                }
                // The 0…1 defaults are always replaced by one of the two branches below.
                double minScale = 0.0;
                double maxScale = 1.0;
                // Profibus PA devices take the scaling from the PA function block's output scale;
                // all others use Level_Scaling.
                if (IsPa(arg))
                {
                    minScale = arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").ValueDbl;
                    maxScale = arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").ValueDbl;
                }
                else
                {
                    minScale = arg.Variables.GetVariable("Level_Scaling_MinScaledValue").ValueDbl;
                    maxScale = arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").ValueDbl;
                }
                // Same conversion and end rule as the block-based branch above.
                for (int i = 0; i < ta.Variables.Count && !found; i++)
                {
                    double valX = ta.Variables["LinTabX" + i].ValueDbl;
                    double valY = tv.Variables["LinTabY" + i].ValueDbl;

                    double t;
                    double v;
                    if (arg.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt == 1)
                    {
                        t = valX / 100.0 * (minPhysValue - maxPhysValue) + maxPhysValue;
                        v = valY / 100.0 * (maxScale - minScale) + minScale;
                    }
                    else
                    {
                        t = valX / 100.0 * (maxPhysValue - minPhysValue) + minPhysValue;
                        v = valY / 100.0 * (maxScale - minScale) + minScale;
                    }
                    found = (valX == 100.0) && (valY == 100.0);

                    if (line != "") line += ";";
                    line += t.ToString() + ";" + v.ToString();
                }
                // The result always goes to the "_01" variable here, whatever BlockNo is.
                arg.Variables.GetVariable("LinAssist_TabVolume_01").ValueStr = line;
            }
        }
                        
        /// <summary>
        /// Base check accepts any import without inspecting it and leaves result untouched.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual bool CheckImportData(DtmMethodArgument arg, ImportMode mode, InstanceVariables importData, ref ImportCheckItem[] result)
        {
            return true;
        }

        /// <summary>
        /// Base import does nothing and reports failure with false.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual bool ImportData(InstanceVariables import, DtmMethodArgument arg, ImportDataOptions options)
        {
            return false;
        }

        /// <summary>
        /// Returns the import file's value of a parameter as display text, formatted with the
        /// parameter's description entry and the argument's dictionary. It returns "---" when the
        /// import set does not contain that parameter.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        protected string getImportValue(string parameter, InstanceVariables importData, DtmMethodArgument arg)
        {
            InstanceVariable iv = importData.GetVariable(parameter);
            if (iv != null)
            {
                return DocumentationUtil.FormattedVariableValue(parameter, arg.Context, importData, arg.ParameterList.Items.GetItemByName(parameter), arg.Dictionary, 0);
            }
            else
            {
                return "---";
            }
        }

        /// <summary>
        /// Builds a file name that keeps only letters and decimal digits, turns spaces into
        /// underscores and drops everything else. It falls back to fallbackFileName when fewer than
        /// 8 characters remain.
        /// </summary>
        public static string NormalizeForFileName(string wishedFileName, string fallbackFileName)
        {
            // FormD splits accented letters into a base letter plus a combining mark. The mark is
            // not a letter, so the default case drops it: "Prüfung" becomes "Prufung".
            string s = wishedFileName.Normalize(System.Text.NormalizationForm.FormD);
            System.Text.StringBuilder name = new System.Text.StringBuilder(s.Length);
            for(int i = 0; i != s.Length; ++i)
            {
                char c = s[i];
                switch(System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c))
                {
                    case System.Globalization.UnicodeCategory.UppercaseLetter:
                    case System.Globalization.UnicodeCategory.LowercaseLetter:
                    case System.Globalization.UnicodeCategory.DecimalDigitNumber:
                        name.Append(c);
                        break;
                    // Only SpaceSeparator characters become underscores; tabs and line breaks fall
                    // into the default case and are removed. "Tank 1 Füllstand" becomes
                    // "Tank_1_Fullstand".
                    case System.Globalization.UnicodeCategory.SpaceSeparator:
                        name.Append('_');
                        break;
                    default: // Everything else: skip it
                        break;
                }
            }
            // The kept characters are recomposed to FormC before the length check.
            s = name.ToString().Normalize(System.Text.NormalizationForm.FormC);
            // A short result such as "Tank_1" (6 characters) returns the fallback name instead.
            if(string.IsNullOrEmpty(s) || s.Length < 8) return fallbackFileName;
            return s;
        }

        /// <summary>
        /// Compares device data against a comparison set in two passes, first over the block groups
        /// and then over the top-level variables. It sets result to false on any count mismatch,
        /// missing variable or differing ValueStr. It never returns early, so every comparison
        /// runs.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual bool CompareInstanceData(InstanceVariables devData, InstanceVariables compareData, DeviceDescription.Parameters parList, bool compareOnlyLoadedData, DtmContext context)
        {
            bool result = true;

            InstanceVariableCollection list1 = devData.Variables;
            InstanceVariableCollection list2 = compareData.Variables;
            // Group, block and variable counts must match at each level, or the whole comparison
            // fails. Groups are looked up in both sets by devData's block names.
            if (compareData.Groups.Count == devData.Groups.Count)
            {
                for (int i = 0; i < devData.BlockNames.Length; i++)
                {
                    BlockGroup blkGrp1 = compareData.Groups[devData.BlockNames[i]];
                    BlockGroup blkGrp2 = devData.Groups[devData.BlockNames[i]];

                    if (blkGrp1.Blocks.Count == blkGrp2.Blocks.Count)
                    {
                        for (int blkNo = 0; blkNo < blkGrp2.Blocks.Count; blkNo++)
                        {
                            // Blocks are fetched from the comparison set by their position as a
                            // string key, and then matched in the device set by that block's own
                            // BlockNo.
                            Block blk1 = blkGrp1.Blocks[blkNo.ToString()];
                            if (blk1 != null)
                            {
                                Block blk2 = blkGrp2.Blocks[blk1.BlockNo];
                                if (blk2 != null)
                                {
                                    if (blk1.Variables.Count == blk2.Variables.Count)
                                    {
                                        for (int varNo = 0; varNo < blk2.Variables.Count; varNo++)
                                        {
                                            // Variables are likewise fetched by position from the
                                            // comparison block, then found in the device block by
                                            // ID.
                                            InstanceVariable vi1 = blk1.Variables[varNo.ToString()];
                                            if (vi1 != null)
                                            {
                                                InstanceVariable vi2 = blk2.Variables[vi1.ID];
                                                // With compareOnlyLoadedData set, variables of the
                                                // comparison set that are not fully loaded are
                                                // ignored.
                                                if (compareOnlyLoadedData && vi1.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded) continue;

                                                // In the block pass, a parameter is skipped when its
                                                // description has a "Dynamic" property at all,
                                                // whatever that property's value.
                                                if (parList.Items.GetItemByName(vi1.ID).PropertyList.GetItemByName("Dynamic") != null) continue;
                                                if (vi2 == null)
                                                {
                                                    result = false;
                                                }
                                                else if (vi2.ValueStr != vi1.ValueStr)
                                                {
                                                    result = false;
                                                }
                                             }
                                        }
                                    }
                                    else
                                    {
                                        result = false;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
            else
            {
                result = false;
            }

            // Second pass: the top-level variable counts must match. Each variable of the
            // comparison set is then checked against the device set.
            if (list1.Count == list2.Count)
            {
                foreach (InstanceVariable vi1 in list2)
                {
                    if (compareOnlyLoadedData && vi1.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded) continue;

                    Parameters p = parList;
                    DeviceDescription.Parameter par = p.Items.GetItemByName(vi1.ID);
                    DeviceDescription.ElementProperty tn = par.PropertyList.GetItemByName("TransactionName");
                    // Here "Dynamic" is evaluated against the device data and must be true to
                    // skip. Parameters without a "TransactionName" property are also skipped.
                    if ((bool)par.GetPropertyValue("Dynamic", context, devData, null, "", 0, false) || tn == null) continue;
                    InstanceVariable vi2 = devData.GetVariable(vi1.ID);
                    if (vi2 == null)
                    {
                        // Mismatches in this pass are written to the debug output under the
                        // "Compare" category. This helps show which variable made the comparison
                        // fail.
                        System.Diagnostics.Debug.WriteLine("Variable existiert nicht:" + vi1.ID, "Compare");
                        result = false;
                    }
                    else if (vi2.ValueStr != vi1.ValueStr)
                    {
                        System.Diagnostics.Debug.WriteLine("Die Werte stimmen nicht überein:" + vi1.ID + "->" + vi2.ValueStr + "!=" + vi1.ValueStr, "Compare");
                        result = false;
                    }
                }
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Base hook does nothing; an override can set device-specific default values for the
        /// device type info given.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        [ImplementationScope(ImplementationScope.Types.Static)]
        public virtual void SetSpecialDefaultValues(DtmMethodArgument arg, DeviceDescription.VvoDeviceTypeInfo devTypeInfo)
        {
        }

        /// <summary>
        /// Base answer: no service recording for any sub device type.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        [ImplementationScope(ImplementationScope.Types.Static)]
        public virtual bool ServiceRecordingAvailable(string subDeviceTypeId)
        {
            return false;
        }
        
        /// <summary>
        /// True only while the context's service record state is online; every other state counts
        /// as not activated.
        /// </summary>
        [DtmFunction("Serviceaufzeichnung bereits aktiviert")]
        [UsedVariables()]
        [UsedFunctions()]
        [ImplementationScope(ImplementationScope.Types.Static)]
        public bool ServiceRecordActivated(DtmMethodArgument arg)
        {
            return arg.Context.ServiceRecordState == DtmContext.ServiceRecordStates.online;
        }
        
        [DtmFunction("Serviceaufzeichnung noch nicht aktiviert")]
        [UsedVariables()]
        [UsedFunctions()]
        [ImplementationScope(ImplementationScope.Types.Static)]
        public bool ServiceRecordNotActivated(DtmMethodArgument arg)
        {
            // Exact negation of ServiceRecordActivated, for conditions that need the opposite
            // test.
            return !ServiceRecordActivated(arg);
        }
        
        [DtmFunction("Gibt an ob eine Seriennummer als String vorhanden ist")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual bool SerialnumberAsciiAvailable()
        { 
            // Base answer: no serial number as a string.
            return false; 
        }

        /// <summary>
        /// Sub device type of a device that reported none ("0"), built from its fieldbus device
        /// type, bus type and measuring type as in the identification of older devices. Devices of
        /// another manufacturer than 0x62 give "0", an unknown device type.
        /// </summary>
        public virtual string GetSubDeviceTypeForBusId(int manufacturerId, int deviceType, string busType, string measType, DtmContext context)
        {
            if (manufacturerId != 0x62)
                return "0";
            // The device type is passed as its decimal string to ZalvarenSubDeviceId, which builds
            // the sub id from it and the two type strings.
            return new ZalvarenSubDeviceId(deviceType.ToString(), busType, measType).SubId;
        }

        [DtmFunction("Gibt an ob das Strukturelement ConnectionState bei Parameter ParameterizationState vorhanden ist")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual bool ConnectionStateAvailable()
        { 
            // Base answer: the ConnectionState element is not present.
            return false; 
        }
        
        [DtmFunction("Gibt an ob eine Gerätespeicher/Ereignisliste vorhanden ist")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual bool DeviceMemoryAvailable(DtmMethodArgument arg) 
        {
            // Base answer: no device memory or event list.
            return false;
        }

        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        [ImplementationScope(ImplementationScope.Types.Static)]
        public virtual bool EchoCurveAvailable(string subDeviceTypeId)
        {
            // The following feature flags all return false in the base class; overrides decide per
            // sub device type or argument.
            return false;
        }

        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        [ImplementationScope(ImplementationScope.Types.Static)]
        public virtual bool ImpedanceCurveAvailable(DtmMethodArgument arg)
        {
            return false;
        }

        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        [ImplementationScope(ImplementationScope.Types.Static)]
        public virtual bool DtmTrendAvailable(string subDeviceTypeId)
        {
            return false;
        }
    
        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        [ImplementationScope(ImplementationScope.Types.Static)]
        public virtual bool FalseSignalCurveAvailable(string subDeviceTypeId)
        {
            return false;
        }

        /// <summary>
        /// The following three configuration hooks are empty in the base class and leave devData
        /// and parList unchanged.
        /// </summary>
        [DtmFunction("Default-Blockkonfiguration für einen neuen DTM erstellen")]
        [UsedVariables()]
        [UsedFunctions()]
        [ImplementationScope(ImplementationScope.Types.Static)]
        public virtual void SetDefaultConfiguration(DtmContext context, InstanceVariables devData, DeviceDescription.Parameters parList, TextProvider dictionary)
        {
        }

        [DtmFunction("Blockkonfiguration eines existierenden Datensatzes auf neuesten Stand bringen")]
        [UsedVariables()]
        [UsedFunctions()]
        [ImplementationScope(ImplementationScope.Types.Static)]
        public virtual void UpdateBlockConfig(DtmContext context, InstanceVariables devData, DeviceDescription.Parameters parList)
        {
        }
        
        [DtmFunction("Parameteranpassung (für neue Parameter)")]
        [UsedVariables()]
        [UsedFunctions()]
        [ImplementationScope(ImplementationScope.Types.Static)]
        public virtual void ParameterInitCustomization(DtmContext context, InstanceVariables devData, DeviceDescription.Parameters parList)
        {            
        }


        /// <summary>
        /// Base answer: the measured value is not a difference measurement.
        /// </summary>
        [DtmFunction("Differenz-Messwert (-100%...+100%")]
        [UsedVariables()]
        [UsedFunctions()]
        [ImplementationScope(ImplementationScope.Types.Static)]
        public virtual bool IsDifferenceMeasurement(DtmMethodArgument arg)
        {
            return false;
        }

        [DtmFunction("Nur anzeigen bei Geräten mit Lin.-Prozent Wert")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual bool IsMeasuredValueBarGraphVisible(DtmMethodArgument arg) { return false; }


        [DtmFunction("Nur anzeigen bei Flex 80 Trennschicht")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual bool IsMeasuredValueInterfaceBarGraphVisible(DtmMethodArgument arg) { return false; }
    
        /// <summary>
        /// Relies on the order of DtmUsers: ServiceEbene1 and every level ranked above it count as
        /// service login.
        /// </summary>
        [DtmFunction("Service-Login")]
        [UsedVariables()]
        [UsedFunctions()]
        [ImplementationScope(ImplementationScope.Types.ExecuteAction)]
        public bool IsZalvarenService(DtmMethodArgument arg)
        {
            DtmContext.DtmUsers level = arg.Context.DtmUser;
            return level >= DtmContext.DtmUsers.ServiceEbene1;
        }
        
        [DtmFunction("HART")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool IsHart(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes type = subDevId.BusType;
            bool isHART = false;

            // Three bus types count as HART: hart4L, hart2L1 and hart2L2.
            switch (type)
            {
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    isHART = true;
                    break;
            }
            return isHART;
        }

        /// <summary>
        /// True only for the "pb" bus type of the sub device id parsed from the context's device
        /// type id.
        /// </summary>
        [DtmFunction("Profibus PA")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool IsPa(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes type = subDevId.BusType;
            bool isPa = false;

            switch (type)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                    isPa = true;
                    break;
            }
            return isPa;
        }

        /// <summary>
        /// Static form of IsPa that runs the same bus-type test through IsProfibus, so it can be
        /// used where no instance is available.
        /// </summary>
        [DtmFunction("Profibus PA")]
        [UsedVariables()]
        [UsedFunctions()]
        public static bool IsPa_Static(DtmMethodArgument arg)
        {
            return DtmMethodsBase.IsProfibus(arg.Context.DeviceTypeId);
        }

        /// <summary>
        /// Parses any device type id string and reports whether its bus type is "pb".
        /// </summary>
        [DtmFunction("Profibus PA")]
        [UsedVariables()]
        [UsedFunctions()]
        public static bool IsProfibus(string dtmId)
        {
            ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(dtmId);
            ZalvarenSubDeviceId.BusTypes type = subDevId.BusType;
            bool isPa = false;

            switch (type)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                    isPa = true;
                    break;
            }
            return isPa;
        }

        /// <summary>
        /// True only for the "ff" bus type of the parsed sub device id.
        /// </summary>
        [DtmFunction("Foundation Fieldbus FF")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool IsFf(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes type = subDevId.BusType;
            bool isFf = false;

            switch (type)
            {
                case ZalvarenSubDeviceId.BusTypes.ff:
                    isFf = true;
                    break;
            }
            return isFf;
        }

        [DtmFunction("Foundation Fieldbus FF")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool IsNotFf(DtmMethodArgument arg)
        {
            // Negation of IsFf, so any bus type other than "ff" gives true.
            return !this.IsFf(arg);
        }
        
        /// <summary>
        /// Two ways lead to Modbus: the single device type id "160770" counts as Modbus whatever
        /// its parsed bus type, and any id whose parsed bus type is "modbus" counts too.
        /// </summary>
        [DtmFunction("Modbus")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool IsModbus(DtmMethodArgument arg)
        {
            bool modbus = false;
            if (arg.Context.DeviceTypeId == "160770")
                modbus = true;
            ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes type = subDevId.BusType;

            if (type == ZalvarenSubDeviceId.BusTypes.modbus)
                modbus = true;


            return modbus;
        }

        [DtmFunction("HART oder Modbus")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool IsHartOrModbus(DtmMethodArgument arg)
        {
            // Short-circuits, so IsModbus runs only when the device is not HART.
            return IsHart(arg) || IsModbus(arg);
        }
        
        /// <summary>
        /// True only for the "profinet" bus type of the parsed sub device id.
        /// </summary>
        [DtmFunction("Profinet")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool IsPn(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes type = subDevId.BusType;
            bool isPn = false;

            switch (type)
            {
                case ZalvarenSubDeviceId.BusTypes.profinet:
                    isPn = true;
                    break;
            }
            return isPn;
        }

        [DtmFunction("Bustyp Ethernet")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool IsEthernet(DtmMethodArgument arg)
        {
            // True only for the "ethernet" bus type of the parsed sub device id.
            ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes type = subDevId.BusType;
            return type == ZalvarenSubDeviceId.BusTypes.ethernet;
        }

        [DtmFunction("Bustyp Ethernetoder Profinet")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool IsProfinetOrEthernet(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes type = subDevId.BusType;
            // The result comes from IsPn and IsEthernet, so it is true for either the "profinet"
            // or the "ethernet" bus type.
            return IsPn(arg) || IsEthernet(arg);
        }
        #endregion Default Methods

    }
}
