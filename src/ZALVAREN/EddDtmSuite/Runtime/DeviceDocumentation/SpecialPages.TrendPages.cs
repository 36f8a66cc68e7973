/*
 * Builds documentation entries for trend and echo-curve-storage pages. Each method reads device
 * variables (through VariablesAccess, devData or args.Variables), turns them into display text
 * with the dictionary and the device-family function objects, and appends name/label/value entries
 * to the given parent element through AddParameter. The output-list builder collects matching
 * outputs into a table and attaches it only if at least one output matched. The trend writer
 * follows one of two routes, chosen by whether the trend block has a source item. The two P3
 * status pages share one routine that swaps parameter names for echo storage, while the ProTrac
 * status page uses fixed names and works out memory use and maximum duration only when
 * online-checked.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using ZALVAREN.EddDtmSuite.Runtime.Communication;
using System.Resources;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        #region Echokurvenspeicher

        #region Ausgangsliste

        /// <summary>
        /// Adds one "Parameter" element holding a table of the outputs whose analysis block points
        /// back to the same item as function block BlockNo. Each output index 1..maxItems is mapped
        /// to its block number, that block's SourceBlock and ApprovalWhg variables are read, and
        /// the source block's item number is compared with BlockNo's item number. Each match adds
        /// one cell to each of the three columns under the same index. If nothing matches, nothing
        /// is attached to parentElement.
        /// </summary>
        private void fillOutputList(
            int                 maxItems,
            string              typeText,
            string              typeKey,
            string              blockType,
            SXmlElement         parentElement,
            int                 BlockNo)
        {
            // Counts matching outputs. If it stays at zero, the table and parameter are dropped.
            int        itemCount      = 0;
            // Reassigned on every matching output that has an approval variable, so the last such
            // output decides whether the WHG column is attached.
            bool       withWhg        = false;
            string     freigabeText   = dictionary.Text("2");

            // Assumes the context's function namespace resolves to MetScanPrMethods. With the as
            // cast, any other type gives null and the next call throws.
            MetScanPrMethods functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;

            // Item number of the documented block. It is the key every output's source block is
            // compared against.
            int itemNo = functions.ItemNoFromBlockNo(BlockNo, "FB", context.DeviceTypeId);

            SXmlElement parameter = new SXmlElement("Parameter");
            // The parameter name is typeKey followed by the block number, e.g. typeKey "X" with
            // BlockNo 3 gives "X3". The table itself is named by typeKey alone.
            Documentation.AddAttribute("Name", typeKey + BlockNo.ToString(), parameter);
            Documentation.AddAttribute("Text", typeText, parameter);
            Documentation.AddAttribute("Visible", true.ToString(), parameter);
            Documentation.AddAttribute("Synchronized", true.ToString(), parameter);

            SXmlElement table = new SXmlElement("Table");
            Documentation.AddAttribute("Name", typeKey, table);
            Documentation.AddAttribute("Visible", true.ToString(), table);

            // The columns are created before the loop so AddParameter can fill them with cells.
            // They are attached to the table only after the loop, and only if an output matched.
            SXmlElement colOutput = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "OutputType", colOutput);
            Documentation.AddAttribute("Text", dictionary.Text("editor_b_sId_1"), colOutput);

            SXmlElement colNumber = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "Number", colNumber);
            Documentation.AddAttribute("Text", dictionary.Text("15"), colNumber);

            SXmlElement colWhg = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "WHG", colWhg);
            Documentation.AddAttribute("Text", "WHG", colWhg);

            // The index is 1-based and inclusive. A maxItems of zero or less runs no iteration, so
            // itemCount stays 0 and nothing is added.
            for (int i = 1; i <= maxItems; i++)
            {
                // Reset on every pass so an approved text from an earlier output does not carry
                // over to the next one.
                freigabeText    = dictionary.Text("2");

                // TankAnalysis Block für aktuellen Ausgang finden
                int blockNo             = functions.BlockNoFromItemNo(i, blockType.ToUpper(), typeKey, context.DeviceTypeId);
                // Variable names are built by prefixing blockType. If the SourceBlock variable is
                // missing for that block, the output is skipped entirely.
                InstanceVariable varAnalysisBlock   = VariablesAccess.GetInstanceVariable(blockType + "SourceBlock", blockNo);
                InstanceVariable varWhg             = VariablesAccess.GetInstanceVariable(blockType + "ApprovalWhg", blockNo);

                if (varAnalysisBlock != null)
                {
                    // itemNo gesetzt?
                    int itemNo2 = functions.ItemNoFromBlockNo(varAnalysisBlock.ValueInt, "FB", context.DeviceTypeId);
                    // Only outputs whose source block belongs to the same item as BlockNo are
                    // listed, e.g. with itemNo 2 an output fed from a block of item 5 is ignored.
                    if (itemNo2 == itemNo)
                    {
                        if (varWhg != null)
                        {
                            withWhg = VariablesAccess.IsVisible(blockType + "ApprovalWhg", blockNo);
                            // Only the value 1 switches to the approved text. Any other value
                            // keeps the default text.
                            if (varWhg.ValueInt == 1)
                            {
                                freigabeText = dictionary.Text("1");
                            }
                        }

                        // All three cells use the loop index as both name suffix and row key,
                        // which keeps the columns aligned row by row.
                        AddParameter("Output_" + i.ToString(), i.ToString(), typeText, colOutput);
                        AddParameter("Number_" + i.ToString(), i.ToString(), i.ToString(), colNumber);
                        AddParameter("Whg" + i.ToString(), i.ToString(), freigabeText, colWhg);

                        itemCount++;
                    }
                }
            }

            if (itemCount > 0)
            {
                table.AddElement(colOutput);
                table.AddElement(colNumber);
                // The WHG column is optional. The Output and Number columns are always present
                // once the table is attached.
                if (withWhg)
                    table.AddElement(colWhg);
            
                parameter.AddElement(table);
                parentElement.AddElement(parameter);
            }
        }

        #endregion

        #region Trend

        /// <summary>
        /// Writes the trend settings of block BlockNo: measured point and value, time raster, value
        /// difference, start and stop conditions, and stop-when-full. A positive TrendSourceBlock
        /// takes the MetScanPr route, which labels by the source item's FbTag. Any other value
        /// takes the Plics route, which looks the value label up in a selection list and switches
        /// the threshold parameter names to their "Show" variants. An exception ends the method,
        /// and entries added before it stay in parentElement.
        /// </summary>
        private void ShowTrend(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            try
            {
                DtmMethodsBase         functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                DtmMethodArgument        args      = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList); 

                // For these two families a BlockNo of -1 means there is no trend block, so nothing
                // is written. Other families go on with -1.
                if (functions is MetScanPrMethods || functions is ProTracFunctions)
                {
                    if(BlockNo == -1)
                    {
                        return;
                    }
                }
                
                SXmlElement       eleGroup    = parentElement;
                            
                int         blockNo     = BlockNo;
                
                // The source block's item number. A value above zero selects the MetScanPr route
                // below.
                int itemNo = VariablesAccess.GetIntValue("TrendSourceBlock", blockNo);

                // sync and visible drive the first column of each row. sync2 and visible2 are used
                // only for the value-difference row and stay false unless the mode switch sets
                // them.
                bool         visible     = false, sync = false, visible2 = false, sync2 = false;
                
                string       unit        = DtmMethodsBase.UnitString(VariablesAccess.GetIntValue("TrendValueUnit", blockNo), "VVO2");

                eleGroup          = parentElement;
                
                string messwert_text = "";
                // Default parameter names for the threshold and difference values. The Plics route
                // replaces them with "Show" variants. sunit stays null there and is set to the TB
                // block type name on the other route.
                string sTrendStartConditionThreshold = "TrendStartConditionThreshold";
                string sTrendStopConditionThreshold = "TrendStopConditionThreshold";
                string sTrendTriggerDifference = "TrendTriggerDifference";
                string sunit = null;
                
                if (itemNo > 0)
                {
                    sunit = InstanceVariables.BlockTypes.TB.ToString();

                    // The label combines the item's FbTag with the measuring-point label text,
                    // e.g. "tag (label)".
                    AddParameter("Messtelle", dictionary.Text("6123"),
                                                VariablesAccess.GetValue("FbTag", itemNo) + " (" + MetScanPrMethods.MstLabelText(itemNo, context, dictionary) + ")",
                                                eleGroup);    

                    // Assumes the functions object is a MetScanPrMethods. Otherwise the null cast
                    // throws and the catch ends the method after the Messtelle row.
                    messwert_text                               = (functions as MetScanPrMethods).MeasValueTypeText(VariablesAccess.GetIntValue("TrendValueSel", blockNo), dictionary);
                                                                
                    // Sync and visibility come from the source item's FbTag, not from the trend
                    // block.
                    sync                                        = VariablesAccess.IsSyncronized("FbTag", itemNo);
                    visible                                     = VariablesAccess.IsVisible("FbTag", itemNo);
                }
                else //for Plics
                {
                    
                    // The selection index is derived from three trend variables and then used as
                    // the item name in the selection list.
                    int measTableNrSel = (functions as PlicsMethods).GetDeviceTrendModeSelectionForParameter(args.Variables.GetVariable("TrendMeasValNr").ValueInt, args.Variables.GetVariable("TrendMeasValSelect").ValueInt, args.Variables.GetVariable("TrendValueSel").ValueInt, args.Context);
                    messwert_text = "";

                    // Namen eintragen
                    SelectionList list  = (functions as PlicsMethods).GTrendMesswertAuswahl(args);
                    // If the list or the item is missing, the measured-value text stays empty.
                    if (list != null)
                    {
                        SelctionListItem item = list.Items.GetItemByName(measTableNrSel.ToString());
                        if (item != null)
                        {
                            messwert_text = item.Label;
                        }
                    }
                    // GetVariableOrDefault with 0 treats a missing temperature-recording variable
                    // as off. When it is 1, the temperature text is appended after a comma.
                    if (args.Variables.GetVariableOrDefault("TrendTemperatureRecording", 0).ValueInt == 1) messwert_text = messwert_text + ", " + args.Dictionary.Text("19");

                    // These are read without a block number, unlike the block-indexed calls on the
                    // other route.
                    sync                                        = VariablesAccess.IsSyncronized("TrendMeasValNr");
                    visible                                     = VariablesAccess.IsVisible("TrendMeasValNr"); 
                    sTrendStartConditionThreshold = "TrendStartConditionThresholdShow";
                    sTrendStopConditionThreshold = "TrendStopConditionThresholdShow";
                    sTrendTriggerDifference = "TrendTriggerDifferenceShow";
                }

                AddParameter("Messwert", dictionary.Text("38"), messwert_text, sync, visible, eleGroup);

                // The format is computed once and reused for the value difference and for both
                // trigger conditions.
                int format = functions.TrendValueFormat(new DtmMethodArgument(args.Variables, args.Context, args.Dictionary, blockNo,args.ParameterList));

                string echo_text                            = "";

                // Mode 0 shows only the time raster, mode 1 only the value difference, and mode 2
                // both. The unused field gets text 2245. For any other mode, echo_text stays empty
                // and sync2/visible2 stay false.
                switch (VariablesAccess.GetIntValue("TrendModeSel", blockNo))
                {
                    case 0:
                        {
                            messwert_text                   = functions.TrendRasterText(VariablesAccess.GetDblValue("TrendSamplerateSel", blockNo));
                            echo_text                       = dictionary.Text("2245");   // n.n.
                            
                            sync                  = VariablesAccess.IsSyncronized("TrendSamplerateSel", blockNo);
                            visible               = VariablesAccess.IsVisible("TrendSamplerateSel", blockNo);
                            sync2                 = VariablesAccess.IsSyncronized(sTrendTriggerDifference, blockNo);
                            visible2              = VariablesAccess.IsVisible(sTrendTriggerDifference, blockNo);
                            break;
                        }
                    case 1:
                        {
                            messwert_text                   = dictionary.Text("2245");   // n.n.
                            // The difference is formatted with the trend format and the unit
                            // appended after a space.
                            echo_text                       = functions.GetFormatedValue(VariablesAccess.GetDblValue(sTrendTriggerDifference, blockNo), format) + " " + unit;

                            sync                  = VariablesAccess.IsSyncronized("TrendSamplerateSel", blockNo);
                            visible               = VariablesAccess.IsVisible("TrendSamplerateSel", blockNo);
                            sync2                 = VariablesAccess.IsSyncronized(sTrendTriggerDifference, blockNo);
                            visible2              = VariablesAccess.IsVisible(sTrendTriggerDifference, blockNo);
                            break;
                        }
                    case 2:
                        {
                            messwert_text                   = functions.TrendRasterText(VariablesAccess.GetDblValue("TrendSamplerateSel", blockNo));
                            echo_text                       = functions.GetFormatedValue(VariablesAccess.GetDblValue(sTrendTriggerDifference, blockNo), format) + " " + unit;

                            sync                  = VariablesAccess.IsSyncronized("TrendSamplerateSel", blockNo);
                            visible               = VariablesAccess.IsVisible("TrendSamplerateSel", blockNo);
                            sync2                 = VariablesAccess.IsSyncronized(sTrendTriggerDifference, blockNo);
                            visible2              = VariablesAccess.IsVisible(sTrendTriggerDifference, blockNo);
                            break;
                        }
                }

                // messwert_text is reused here as the raster text set by the switch.
                AddParameter("Zeitraster", dictionary.Text("3855"), messwert_text,
                                           sync, visible, eleGroup);

                AddParameter("Messwertdiff", dictionary.Text("3856"), echo_text,
                                           sync2, visible2, eleGroup);
                                           
                // The condition text is assembled by the family's functions object from the
                // enabled flag, the selection and the threshold variable named by the
                // route-specific name.
                messwert_text                           = functions.TriggerCondition_Value_Unit(args, "TrendStartConditionEnabled", "TrendStartConditionSel", sTrendStartConditionThreshold, unit, sunit, blockNo, format);
                
                AddParameter("Start", dictionary.Text("3858"), messwert_text, 
                                       VariablesAccess.IsSyncronized("TrendStartConditionEnabled", blockNo),
                                       VariablesAccess.IsVisible("TrendStartConditionEnabled", blockNo), eleGroup);
                
                messwert_text                           = functions.TriggerCondition_Value_Unit(args, "TrendStopConditionEnabled", "TrendStopConditionSel", sTrendStopConditionThreshold, unit, sunit, blockNo, format);
                 
                AddParameter("Stopp", dictionary.Text("3859"), messwert_text,
                                       VariablesAccess.IsSyncronized("TrendStopConditionEnabled", blockNo),
                                       VariablesAccess.IsVisible("TrendStopConditionEnabled", blockNo), eleGroup);
                
                // A value of 1 gives text 5253. Any other value gives text 2245.
                if (VariablesAccess.GetIntValue("TrendStopIfFull", blockNo) == 1)
                    messwert_text                       = dictionary.Text("5253");
                else
                    messwert_text                       = dictionary.Text("2245");
                
                // The label is two dictionary texts joined by a space.
                AddParameter("StopCondition", dictionary.Text("6380") + " " + dictionary.Text("6381"), messwert_text,
                                      VariablesAccess.IsSyncronized("TrendStopIfFull", blockNo),
                                      VariablesAccess.IsVisible("TrendStopIfFull", blockNo), eleGroup);
            }
            catch (Exception ex)
            {
                // The exception is absorbed here: rows added before the failure remain and the
                // remaining rows are left out.
                string Text = ex.Message;
            }
        }

        #endregion

        #region EchoCurveStorage

        /// <summary>
        /// Echo-curve-storage status page for P3 devices. It runs the shared routine with
        /// echo-storage parameter names.
        /// </summary>
        private void EchoCurveStorageStatusP3(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            DeviceTrendOrEchoCurveStorageStatusP3(sPageName, parentElement, BlockNo, true);
        }

        #endregion

        #region Devicetrend

        /// <summary>
        /// Device-trend status page for P3 devices. It runs the shared routine with trend parameter
        /// names.
        /// </summary>
        private void DeviceTrendStatusP3(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            DeviceTrendOrEchoCurveStorageStatusP3(sPageName, parentElement, BlockNo, false);
        }
        /// <summary>
        /// Shared body of both P3 status pages. It first fetches every parameter name from
        /// P3Functions and, when echoStorage is true, replaces them with the echo-storage names. It
        /// then writes the recorded values (trend only), the triggered value (unless time-driven),
        /// sample time, value difference according to mode and event trigger, start and stop
        /// conditions, and stop-when-full.
        /// </summary>
        private void DeviceTrendOrEchoCurveStorageStatusP3(string sPageName, SXmlElement parentElement, int BlockNo,bool echoStorage)
        {
            SXmlElement        eleGroup    = parentElement;
            DtmMethodArgument    args        = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);
            
            // The direct cast sits outside the try below, so a namespace resolving to another type
            // throws to the caller instead of being absorbed.
            P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            string sSampleTime = functions.GetParNameTrendSampleTimeMs();
            string sTrendValueDifference = functions.GetParNameTrendValueDifference();
            string sTrendRecordMode = functions.GetParNameTrendRecordMode();
            string sTrendTriggeredValue = functions.GetParNameTrendTriggeredValue();
            string sTrendStartTriggerValue = functions.GetParNameTrendStartTriggerValue();
            string sTrendStopTriggerValue = functions.GetParNameTrendStopTriggerValue();
            string sTrendStartTriggerCondition = functions.GetParNameTrendStartTriggerCondition();
            string sTrendStopTriggerCondition = functions.GetParNameTrendStopTriggerCondition();
            string sTrendStopMemoryFull = functions.GetParNameTrendStopMemoryFull();
            string sTrendStopTrigger = functions.GetParNameTrendStopTrigger();
            string sTrendStartTrigger = functions.GetParNameTrendStartTrigger();
            // The trigger unit name is a fixed literal in both variants and is not fetched from
            // P3Functions.
            string sTrendTriggerUnit = "TrendTriggerUnit";
            // Empty for the device trend. It is read only in the echo-storage event-trigger switch
            // below.
            string sTrendEventTrigger = "";
            string sTrendRecordedValues = functions.GetParNameTrendRecordedValues();

            if (echoStorage)
            {
                sTrendTriggeredValue = functions.GetParNameEchoStorageTriggeredValue(); 
                sSampleTime = functions.GetParNameEchoStorageSampleTimes();
                sTrendValueDifference = functions.GetParNameEchoStorageValueDifference();
                sTrendRecordMode = functions.GetParNameEchoStorageRecordMode();
                sTrendStartTriggerValue = functions.GetParNameEchoStorageStartTriggerValue();
                sTrendStopTriggerValue = functions.GetParNameEchoStorageStopTriggerValue();
                sTrendStartTriggerCondition = functions.GetParNameEchoStorageStartTriggerCondition();
                sTrendStopTriggerCondition = functions.GetParNameEchoStorageStopTriggerCondition();
                sTrendStopMemoryFull = functions.GetParNameEchoStorageStopMemoryFull();
                sTrendStopTrigger = functions.GetParNameEchoStorageStopTrigger();
                sTrendStartTrigger = functions.GetParNameEchoStorageStartTrigger(); 
                sTrendTriggerUnit = "EchoStorage_TriggerUnit";
                sTrendEventTrigger = functions.GetParNameEchoStorageEventTrigger(); 
                // Echo storage has no recorded-values parameter. The name is read only inside the
                // !echoStorage branch.
                sTrendRecordedValues = "";
            }

            try
            {
                string          sValue;
                if (!echoStorage)
                {
                    // The stored value is turned into the names of the recorded measurements by
                    // P3Functions.
                    int value = devData.GetVariable(sTrendRecordedValues).ValueInt;
                    string sMessung = functions.GetTrendRecordedValuesNames(value, false, args);
                    AddParameter(sTrendRecordedValues, dictionary.Text("editor_a_sId_340"), sMessung, parentElement);
                }
                
                // Formatted once and reused as the last argument of both trigger-condition texts
                // further down.
                sValue = DocumentationUtil.FormattedVariableValue(sTrendTriggeredValue, args);
                
                // In time-driven mode no value triggers recording, so the triggered-value row is
                // left out.
                if (args.Variables.GetVariable(sTrendRecordMode).ValueInt != (int)TrendRecordMode.timeDriven)
                {
                    AddParameter(sTrendTriggeredValue, dictionary.Text("editor_a_sId_450"), sValue, parentElement);
                }


                UnitList unitList;
                // Uses the device type's unit table when type data is available and falls back to
                // the standard table otherwise.
                if(context != null && context.TypeData != null)
                    unitList          = new UnitList(context.TypeData.UnitTableSelection);
                else
                    unitList          = new UnitList(UnitList.Table.Standard);

                string measunit     = unitList.Unit(devData.GetVariable(sTrendTriggerUnit).ValueInt);
                string sSampleTimeValue          = "";
                string sValueDifferenceValue     = "";
                // A record mode outside 0 to 2 leaves both texts empty. The sample-time row is
                // still written with an empty value.
                switch (devData.GetVariable(sTrendRecordMode).ValueInt)
                {
                    case (int)TrendRecordMode.timeDriven:	//0
                        // FormattedVariableValue returns an empty string when the variable has no
                        // unit. The fallback treats the echo-storage value as seconds and the
                        // trend value as milliseconds, e.g. 2500 becomes 2500 / 1000.0 = "2.5 s".
                        // ToString uses the current culture, so the decimal separator can differ.
                        sSampleTimeValue      = DocumentationUtil.FormattedVariableValue(devData.GetVariable(sSampleTime), context, devData, paramList.Items.GetItemByName(sSampleTime), dictionary,0,"");
                        if (sSampleTimeValue == "")
                        {
                            // DSD hat kein Unit
                            if (echoStorage)
                                sSampleTimeValue        = devData.GetVariable(sSampleTime).ValueDbl.ToString("0.0") + " s";
                            else
                                sSampleTimeValue        = (devData.GetVariable(sSampleTime).ValueDbl / 1000.0).ToString("0.0") + " s";
                        }
                        sValueDifferenceValue     = dictionary.Text("2245");   // n.n.

                        break;
                    case (int)TrendRecordMode.valueChange: // 1:
                        sSampleTimeValue        = dictionary.Text("2245");   // n.n.
                        // The raw value string is shown with the trigger unit appended.
                        sValueDifferenceValue     = devData.GetVariable(sTrendValueDifference).ValueStr + " " + measunit;
                        break;
                    case (int)TrendRecordMode.valueOrTimeDriven:// 2:
                        sSampleTimeValue     = DocumentationUtil.FormattedVariableValue(devData.GetVariable(sSampleTime), context, devData, paramList.Items.GetItemByName(sSampleTime), dictionary, 0, "");
                        if (sSampleTimeValue == "")
                        {
                            // DSD hat kein Unit
                            if (echoStorage)
                                sSampleTimeValue        = devData.GetVariable(sSampleTime).ValueDbl.ToString("0.0") + " s";
                            else
                                sSampleTimeValue        = (devData.GetVariable(sSampleTime).ValueDbl / 1000.0).ToString("0.0") + " s";
                        }
                        sValueDifferenceValue = devData.GetVariable(sTrendValueDifference).ValueStr + " " + measunit;
                       
                        break;
                }
                AddParameter(sSampleTime, dictionary.Text("editor_a_sId_342"), sSampleTimeValue, eleGroup);

                // Value-difference rows are written only for the modes above time-driven.
                if (args.Variables.GetVariable(sTrendRecordMode).ValueInt > (int)TrendRecordMode.timeDriven)
                {
                    // Echo storage with start-and-stop triggering picks its rows by event trigger.
                    // The start case shows the computed difference. The stop case replaces it with
                    // text 6312. The combined case writes two rows that both show text 6312. Any
                    // other event value writes no difference row.
                    if (echoStorage && args.Variables.GetVariable(sTrendTriggeredValue).ValueInt == (int)DeviceTrendTriggeredValue.valueStartAndStop)
                    {
                        switch (args.Variables.GetVariable(sTrendEventTrigger).ValueInt)
                        {
                            case (int)EchoStorageEventTrigger.valueChangeStart:
                                sSampleTimeValue = args.Dictionary.Text("6312"); 
                                AddParameter(sTrendValueDifference, dictionary.Text("editor_a_sId_467"), sValueDifferenceValue, eleGroup);
                                break;
                            case (int)EchoStorageEventTrigger.valueChangeStop:
                                sValueDifferenceValue = args.Dictionary.Text("6312");
                                AddParameter(sTrendValueDifference, dictionary.Text("editor_a_sId_468"), sValueDifferenceValue, eleGroup);
                            break;
                            case (int)EchoStorageEventTrigger.valueChangeStartAndStop:
                                sSampleTimeValue = args.Dictionary.Text("6312");
                                sValueDifferenceValue = args.Dictionary.Text("6312");
                                // The suffixes "1" and "2" keep the two row names distinct.
                                AddParameter(sTrendValueDifference + "1", dictionary.Text("editor_a_sId_467"), sSampleTimeValue, eleGroup);
                                AddParameter(sTrendValueDifference + "2", dictionary.Text("editor_a_sId_468"), sValueDifferenceValue, eleGroup);
                            break;
                        }
                    }
                    else
                        AddParameter(sTrendValueDifference, dictionary.Text("editor_a_sId_343"), sValueDifferenceValue, eleGroup);
                }

                string sTriggerValue;
                
                // The start and stop condition texts come from P3Functions using the trigger,
                // condition and threshold names, the trigger unit and the formatted triggered
                // value.
                sTriggerValue = functions.TriggerCondition_ParameterName_Value_Unit(args, sTrendStartTrigger, sTrendStartTriggerCondition, sTrendStartTriggerValue, measunit, sValue);
                AddParameter(sTrendStartTriggerValue, dictionary.Text("3858"), sTriggerValue, eleGroup);

                sTriggerValue = functions.TriggerCondition_ParameterName_Value_Unit(args, sTrendStopTrigger, sTrendStopTriggerCondition, sTrendStopTriggerValue, measunit, sValue);

                AddParameter(sTrendStopTriggerValue, dictionary.Text("3859"), sTriggerValue,
                                       eleGroup);

                // Only the destructive setting gives text 5253. Every other value gives text 2245.
                if (devData.GetVariable(sTrendStopMemoryFull).ValueInt == (int)TrendStopMemoryFull.destructive)
                    sTriggerValue = dictionary.Text("5253");
                else
                    sTriggerValue = dictionary.Text("2245");

                AddParameter(sTrendStopMemoryFull, dictionary.Text("6380") + " " + dictionary.Text("6381"), sTriggerValue,
                                      eleGroup);

            }
            catch (Exception ex)
            {
                // Rows written before an exception stay in the element, and the rest are skipped.
                string Text = ex.Message;
            }
        }

        #endregion
        
        #region ProTrac P3

        /// <summary>
        /// Writes the ProTrac trend status and settings using fixed variable names. The status part
        /// covers activation state, memory fill and maximum recording duration. It is followed by
        /// base record settings (recorded and triggered values, sample time, value difference) and
        /// extended settings (start and stop conditions, stop-when-full).
        /// </summary>
        private void DeviceTrendStatusProTrac(string sPageName,
                                              SXmlElement parentElement, 
                                              int BlockNo)
        {
            try
            {
                SXmlElement        eleGroup    = parentElement;
                DtmMethodArgument      args        = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);
                ProTracFunctions   proTrac     = new ProTracFunctions();

                string sStatus_head = dictionary.Text("3854");
                string sStatus_mem = dictionary.Text("3861");
                string sStatus_max = dictionary.Text("3862");

                int    maxDataSetsTotal     = devData.GetVariable("TrendStatus_MaxNumberRecordedDataSet").ValueInt;
                int    recordInterval       = devData.GetVariable("TrendBaseRecordSettings_SampleTime_ms").ValueInt;
                int    ingStatus            = devData.GetVariable("TrendStatus_ActivationStatus").ValueInt;
                int    noOfDatasets         = devData.GetVariable("TrendStatus_NumberRecordedDataSet").ValueInt;

                string sStatus_value        = String.Empty;
                string sMemory              = String.Empty;
                string maxRecord   = String.Empty;
              
                // Active shows text 2838, with text 3878 appended when no data set is recorded yet
                // and start trigger 1 is set. Inactive shows sId_63. Any other status leaves the
                // text empty.
                switch (ingStatus)
                {
                    case (int)EDeviceTrendStatus.active:
                        if (noOfDatasets == 0 && devData.GetVariable("TrendExtendedRecordSettings_StartTrigger").ValueInt == 1)
                            sStatus_value = dictionary.Text("2838") + " " + dictionary.Text("3878");
                        else
                            sStatus_value = dictionary.Text("2838");
                        break;
                    case (int)EDeviceTrendStatus.inactive:
                        sStatus_value = dictionary.Text("sId_63");
                        break;
                    default:
                        break;
                }

                #region time "calculation"
                // The memory fill level and the maximum duration are worked out only while the
                // device is online and checked. In any other state all three status cells show
                // "---", and that also replaces the status text already chosen above.
                if (context.ConnectionState == DtmContext.ConnectionStates.onlineChecked) 
                {
                    // Shown as recorded over maximum, e.g. "120 / 5000".
                    sMemory = noOfDatasets.ToString() + " / " + maxDataSetsTotal.ToString();
                    // The long cast keeps interval times count from overflowing int. E.g. 1000 ms
                    // × 86400 sets = 86,400,000, and dividing by 1000 gives 86400 seconds.
                    int durationInSeconds = (int)(recordInterval * (long)maxDataSetsTotal / 1000);

                    //maximale Aufzeichnungsdauer                    
                    if(durationInSeconds != 0)
                    {
                        // For 86400 seconds the span is one day and the text is "1d 0h 0min 0sec
                        // ", including the trailing space.
                        TimeSpan span = new TimeSpan(0, 0, 0, durationInSeconds, 0);
                        maxRecord = span.Days.ToString() + "d " + span.Hours.ToString() + "h "
                            + span.Minutes.ToString() + "min " + span.Seconds.ToString() + "sec ";
                    }
                    else
                    {
                        // A zero interval or capacity gives an empty duration rather than a zero
                        // span.
                        maxRecord = "";
                    }

                    
                }
                else
                {
                    sStatus_value   = "---";
                    sMemory         = "---";
                    maxRecord       = "---";
                }
                #endregion

                AddParameter("Status", sStatus_head, sStatus_value, eleGroup);
                AddParameter("Mem", sStatus_mem,     sMemory,       eleGroup);
                AddParameter("Max", sStatus_max,     maxRecord,     eleGroup);

                #region Base Record Settings
                
                // The recorded-values value is turned into measurement names by the local
                // ProTracFunctions instance.
                int value = args.Variables.GetVariable("TrendBaseRecordSettings_RecordedValues").ValueInt;
                    string sMessung = proTrac.GetTrendRecordedValuesNames(value, false, args);
                    // The triggered-value text is reused as the last argument of both condition
                    // texts below.
                    string sTrendTriggeredValue = DocumentationUtil.FormattedVariableValue("TrendBaseRecordSettings_TriggeredValue", args);
                    AddParameter("Trend_RecordedValues", dictionary.Text("38"), sMessung, eleGroup);
                    AddParameter("Trend_TriggeredValue", dictionary.Text("editor_a_sId_450"), sTrendTriggeredValue, eleGroup);

                // Requires the context's TypeData to be set. A null throws, and the catch then
                // keeps only the rows already added.
                UnitList unitList          = new UnitList(args.Context.TypeData.UnitTableSelection);
                string measunit     = unitList.Unit(args.Variables.GetVariable("TrendTriggerUnit").ValueInt);
                string sSampleTimeValue          = "";
                string sValueDifferenceValue     = "";
                // Time-driven mode shows the sample time in milliseconds divided by 1000, e.g.
                // 1500 becomes "1.5 s". Value-change mode shows the difference with the trigger
                // unit. Both rows are always written.
                switch (args.Variables.GetVariable("TrendBaseRecordSettings_RecordMode").ValueInt)
                {
                    case (int)TrendRecordMode.timeDriven:	//0
                        sSampleTimeValue      = (args.Variables.GetVariable("TrendBaseRecordSettings_SampleTime_ms").ValueDbl / 1000.0).ToString("0.0") + " s";
                        sValueDifferenceValue     = dictionary.Text("2245");   // n.n.

                        break;
                    case (int)TrendRecordMode.valueChange: // 1:
                        sSampleTimeValue        = dictionary.Text("2245");   // n.n.
                        sValueDifferenceValue     = args.Variables.GetVariable("TrendBaseRecordSettings_ValueDifference").ValueStr + " " + measunit;
                        break;
                    case (int)TrendRecordMode.valueOrTimeDriven:// 2:
                        sSampleTimeValue     = (args.Variables.GetVariable("Trend_SampleTime_ms").ValueDbl / 1000.0).ToString("0.0");
                        sValueDifferenceValue = args.Variables.GetVariable("TrendBaseRecordSettings_ValueDifference").ValueStr + " " + measunit;
                        break;
                }
                AddParameter("Trend_SampleTime_ms", dictionary.Text("3855"), sSampleTimeValue, eleGroup);
                AddParameter("Trend_ValueDifference", dictionary.Text("3856"), sValueDifferenceValue, eleGroup);

                #endregion

                #region Extended Record Settings

                string sTriggerValue;
                
                // The start and stop texts come from ProTracFunctions, built from the
                // extended-settings trigger, condition and value variables.
                sTriggerValue = proTrac.TriggerCondition_ParameterName_Value_Unit(args, "TrendExtendedRecordSettings_StartTrigger", "TrendExtendedRecordSettings_StartTriggerCondition", "TrendExtendedRecordSettings_StartTriggerValue", measunit, sTrendTriggeredValue);
                AddParameter("Trend_StartTrigger", dictionary.Text("3858"), sTriggerValue, eleGroup);

                sTriggerValue = proTrac.TriggerCondition_ParameterName_Value_Unit(args, "TrendExtendedRecordSettings_StopTrigger", "TrendExtendedRecordSettings_StopTriggerCondition", "TrendExtendedRecordSettings_StopTriggerValue", measunit, sTrendTriggeredValue);

                AddParameter("Trend_StopTriggerCondition", dictionary.Text("3859"), sTriggerValue,
                                       eleGroup);

                // Destructive gives text 5253. Every other value gives text 2245.
                if (args.Variables.GetVariable("TrendBaseRecordSettings_StopMemoryFull").ValueInt == (int)TrendStopMemoryFull.destructive)
                    sTriggerValue = dictionary.Text("5253");
                else
                    sTriggerValue = dictionary.Text("2245");

                AddParameter("Trend_StopMemoryFull", dictionary.Text("6380") + " " + dictionary.Text("6381"), sTriggerValue,
                                      eleGroup);

                #endregion
            }
            catch (Exception ex)
            {
                // Rows added before a failure stay in the element, and the rest are left out.
                string Text = ex.Message;
            }
        }

        #endregion

        #endregion
    }
}
