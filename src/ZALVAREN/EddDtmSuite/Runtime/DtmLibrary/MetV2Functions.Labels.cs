/*
 * Provides the label, unit, format, visibility and activation functions of a measuring device's
 * configuration pages. Most are marked with DtmFunctionAttribute and take a DtmMethodArgument
 * whose BlockNo selects the block whose instance variables are read or written. Labels come from
 * dictionary texts with a block-derived number as argument, and the trend unit and format methods
 * share the TrendValueSel codes kept in ConfigConstants. Activation state lives in the FbList
 * string, which IsMstActive, ActivateMst, DeActivateMst and BlockArrayNodeFilter read as a bit
 * field where block n is bit n - 1. Fixed-block helpers build a new argument with another block
 * number to reuse the block-based methods, and post-edit handlers write variables back and mark
 * them as changed offline.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using DeviceDescription;


    public partial class MetV2Functions : MetScanPrMethods
    {
        /// <summary>
        /// Codes of TrendValueSel (the measured values of DisplayViewMeasuredVariablesList: 0 physical,
        /// 1 percent, 2 lin. percent, 3 scaled, 7 height, 19 and 20 the totalizers; 5, 17 and 18 the
        /// temperatures), the percent unit and the decimal places of a trend value.
        /// </summary>
        private static class ConfigConstants
        {
            /// <summary>
            /// These are the TrendValueSel codes that DeviceTrendUnitCode and TrendValueFormat
            /// switch on, so both methods must list the same codes. Codes 5, 17 and 18 are matched
            /// but leave each method's default in place: 0 for the unit and FORMAT_9_9 for the
            /// format. Codes not listed here fall through to the same defaults.
            /// </summary>
            public enum TrendMeasuredValuesSetVariable { Lvl = 0, Temp1 = 1, Temp2 = 2, ValueScalThUnit = 3, OtherTemp1 = 5, ValueMeasured = 7, CellTemp = 17, OtherTemp2 = 18, TotalizerFluxUnit = 19, Totalizer2FluxUnit = 20 }
            /// <summary>
            /// This unit code is returned for trend codes 1 and 2, and by AbThresholdLocalUnitCode
            /// when no pump relay output supplies a unit.
            /// </summary>
            public enum AbUnitCode { LVL_Percent = 57 }
            /// <summary>
            /// These format codes are returned as int by TrendValueFormat. The enum shares its name
            /// with the FormatInfo method, so the method is called as this.FormatInfo and the enum
            /// is reached through ConfigConstants.FormatInfo.
            /// </summary>
            public enum FormatInfo { FORMAT_999 = 0, FORMAT_9_9 = 1 }
        }

        /// <summary>
        /// Builds the heading of a scaling page from the text for key userA_sId_235, extended by
        /// the block number and an input note chosen by the block's FbApplicationType. Blocks 1 and
        /// 2 get their own input, e.g. block 2 with type 130 gives text + " 2 (M2)". Other blocks
        /// get a type-specific suffix, e.g. block 3 with type 130 gives text + " 3 (M1-M2)". Any
        /// type not listed returns the bare text.
        /// </summary>
        [DtmFunctionAttribute(@"Überschrift für die Seite Skalierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string FbTagLabel(DtmMethodArgument arg)
        {
            string sText = arg.Dictionary.Text("userA_sId_235");
            // FbApplicationType is read for the caller's block, so each block's heading follows
            // its own type.
            int iRuleNo = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;

            // Types 129/130, 128/133, 131 and 132 differ only in the suffix used for blocks other
            // than 1 and 2.
            switch (iRuleNo)
            {
                case 129:
                case 130:
                    if (arg.BlockNo == 1 || arg.BlockNo == 2)
                    {
                        sText += " " + arg.BlockNo.ToString() + " (M" + arg.BlockNo.ToString() + ")";
                    }
                    else
                    {
                        sText += " " + arg.BlockNo.ToString() + " (M1-M2)";
                    }
                    break;

                case 128:
                case 133:
                    if (arg.BlockNo == 1 || arg.BlockNo == 2)
                    {
                        sText += " " + arg.BlockNo.ToString() + " (M" + arg.BlockNo.ToString() + ")";
                    }
                    else
                    {
                        sText += " " + arg.BlockNo.ToString() + " (M2-M1)";
                    }
                    break;

                case 131:
                    if (arg.BlockNo == 1 || arg.BlockNo == 2)
                    {
                        sText += " " + arg.BlockNo.ToString() + " (M" + arg.BlockNo.ToString() + ")";
                    }
                    else
                    {
                        sText += " " + arg.BlockNo.ToString() + " (M1+M2)";
                    }
                    break;

                case 132:
                    if (arg.BlockNo == 1 || arg.BlockNo == 2)
                    {
                        sText += " " + arg.BlockNo.ToString() + " (M" + arg.BlockNo.ToString() + ")";
                    }
                    else
                    {
                        sText += " " + arg.BlockNo.ToString() + " ((M1+M2)/2)";
                    }
                    break;

                // Type 136 skips the block 1 or 2 test, so block 3 gives " 3 (M3)".
                case 136:
                    sText += " " + arg.BlockNo.ToString() + " (M" + arg.BlockNo.ToString() + ")";
                    break;
            }

            return sText;
        }

        /// <summary>
        /// Labels an input with number 1 when the block's FbSourceBlock is 16, number 2 when it is
        /// 17, and the block's own number for any other source. The number is passed as the second
        /// argument of Dictionary.Text.
        /// </summary>
        [DtmFunctionAttribute(@"Label für die Eingänge 1 u. 2")]
        [UsedVariables("FbSourceBlock")]
        [UsedFunctions("")]
        public string FbMwInputStateLabel(DtmMethodArgument arg)
        {
            int iValue = arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueInt;

            if (iValue == 16)
            {
                return arg.Dictionary.Text("userA_sId_119", "1");
            }
            else if (iValue == 17)
            {
                return arg.Dictionary.Text("userA_sId_119", "2");
            }

            return arg.Dictionary.Text("userA_sId_119", arg.BlockNo.ToString());
        }

        /// <summary>
        /// Heads an output page with a number counted from the first block of its range. Blocks 2
        /// to 4 become 1 to 3 under key 6139, and blocks 8 to 13 become 1 to 6 under key 4347, e.g.
        /// block 9 gives 9 - 7 = 2. Blocks outside both ranges return an empty string.
        /// </summary>
        [DtmFunctionAttribute(@"Überschrift für ABs (Relais / Stromausgang")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string AbMwLabel(DtmMethodArgument arg)
        {
            string sText = "";
            int blockNo = 0;

            switch (arg.BlockNo)
            {
                case 2:
                case 3:
                case 4:
                    blockNo = arg.BlockNo - 1;
                    sText = arg.Dictionary.Text("6139", blockNo.ToString());
                    break;
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                    blockNo = arg.BlockNo - 7;
                    sText = arg.Dictionary.Text("4347", blockNo.ToString());
                    break;
            }

            return sText;
        }

        /// <summary>
        /// Numbers digital inputs from block 11: blocks 11 to 14 give 14 - 10 and so on down to 1,
        /// i.e. 1 to 4 under key sId_69. Any other block returns an empty string.
        /// </summary>
        [DtmFunctionAttribute(@"Überschrift für Digitale Eingänge")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string EbMwDigitalInputLabel(DtmMethodArgument arg)
        {
            string sText = "";
            int blockNo = 0;

            switch (arg.BlockNo)
            {
                case 11:
                case 12:
                case 13:
                case 14:
                    blockNo = arg.BlockNo - 10;
                    sText = arg.Dictionary.Text("sId_69", blockNo.ToString());
                    break;
            }

            return sText;
        }

        /// <summary>
        /// Passes the block number unchanged as the application number.
        /// </summary>
        [DtmFunctionAttribute(@"Label für die Anwendung 1 u. 2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string FbApplicationTypeLabel(DtmMethodArgument arg)
        {
            return arg.Dictionary.Text("UserC_sId_190703_141631", arg.BlockNo.ToString());
        }


        /// <summary>
        /// Maps block n to the odd totalizer number 2n - 1 (1, 3, 5 for blocks 1 to 3), while
        /// FbTotalizer2Label gives the even partner 2n, so each block owns two consecutive
        /// totalizers. Other blocks return an empty string.
        /// </summary>
        [DtmFunctionAttribute(@"Label für die Summenzähler 1, 3 und 5")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string FbTotalizer1Label(DtmMethodArgument arg)
        {
            string sLabel = "";

            switch (arg.BlockNo)
            {
                case 1:
                    sLabel = arg.Dictionary.Text("UserC_sId_190710_145343", "1");
                    break;
                case 2:
                    sLabel = arg.Dictionary.Text("UserC_sId_190710_145343", "3");
                    break;
                case 3:
                    sLabel = arg.Dictionary.Text("UserC_sId_190710_145343", "5");
                    break;
            }

            return sLabel;
        }

        
        /// <summary>
        /// Even partner of FbTotalizer1Label: blocks 1 to 3 give 2, 4 and 6, and any other block
        /// gives an empty string.
        /// </summary>
        [DtmFunctionAttribute(@"Label für die Summenzähler 2, 4 und 6")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string FbTotalizer2Label(DtmMethodArgument arg)
        {
            string sLabel = "";

            switch (arg.BlockNo)
            {
                case 1:
                    sLabel = arg.Dictionary.Text("UserC_sId_190710_145343", "2");
                    break;
                case 2:
                    sLabel = arg.Dictionary.Text("UserC_sId_190710_145343", "4");
                    break;
                case 3:
                    sLabel = arg.Dictionary.Text("UserC_sId_190710_145343", "6");
                    break;
            }

            return sLabel;
        }

        /// <summary>
        /// Chooses between two texts by the global DeviceTrendAssist_Difference variable, which is
        /// read without a block: zero selects key 3862 and any other value selects key
        /// userB_sId_293.
        /// </summary>
        [DtmFunctionAttribute(@"Gerätetrend Assistent: Label für Max. Anzahl Messwerte/Max. Aufzeichnungsdauer")]
        [UsedVariables("TrendModeSel")]
        [UsedFunctions("")]
        public string DeviceTrendAssiMaxRecTimeLabel(DtmMethodArgument arg)
        {
            
            string sLabel = "";

            if (arg.Variables.GetVariable("DeviceTrendAssist_Difference").ValueInt == 0)
            {
                sLabel = arg.Dictionary.Text("3862");

            }
            else
            {
                sLabel = arg.Dictionary.Text("userB_sId_293");
            }
 

            return sLabel;
               
        }


        /// <summary>
        /// Header counterpart of FbTotalizer1Label, limited to two blocks: block 1 gives 1 and
        /// block 2 gives 3, while block 3 or any other block returns an empty string.
        /// </summary>
        [DtmFunctionAttribute(@"HeaderInfo für die Summenzähler 1 u. 3")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string FbTotalizer1HeaderInfo(DtmMethodArgument arg)
        {
            string sLabel = "";

            switch (arg.BlockNo)
            {
                case 1:
                    sLabel = arg.Dictionary.Text("UserC_sId_190710_150810", "1");
                    break;
                case 2:
                    sLabel = arg.Dictionary.Text("UserC_sId_190710_150810", "3");
                    break;
            }

            return sLabel;
        }

        
        /// <summary>
        /// Blocks 1 and 2 give 2 and 4; any other block returns an empty string.
        /// </summary>
        [DtmFunctionAttribute(@"HeaderInfo für die Summenzähler 2 u. 4")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string FbTotalizer2HeaderInfo(DtmMethodArgument arg)
        {
            string sLabel = "";

            switch (arg.BlockNo)
            {
                case 1:
                    sLabel = arg.Dictionary.Text("UserC_sId_190710_150810", "2");
                    break;
                case 2:
                    sLabel = arg.Dictionary.Text("UserC_sId_190710_150810", "4");
                    break;
            }

            return sLabel;
        }

        /// <summary>
        /// Unlike most functions here, the block number is zero-based: blocks 0, 1 and 2 give 1, 2
        /// and 3, and any other block gives an empty string.
        /// </summary>
        [DtmFunctionAttribute(@"Label für Speicherverwaltung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string TrendMaxMemoryLabel(DtmMethodArgument arg)
        {
            string sLabel = "";

            switch (arg.BlockNo)
            {
                case 0:
                    sLabel = arg.Dictionary.Text("sId_32", "1");
                    break;
                case 1:
                    sLabel = arg.Dictionary.Text("sId_32", "2");
                    break;
                case 2:
                    sLabel = arg.Dictionary.Text("sId_32", "3");
                    break;
            }

            return sLabel;
        }

        /// <summary>
        /// Resolves the display name of the parameter named sDynValueId in the argument's parameter
        /// list. A non-empty LabelId property is treated as a dictionary key and translated, while
        /// an empty one falls back to the literal Label property. Any exception during lookup,
        /// property access or cast is swallowed and yields an empty string, so callers cannot tell
        /// a missing parameter from an empty label.
        /// </summary>
        [DtmFunctionAttribute(@"Label der dynamischen Parameter")]
        [UsedVariables("")]
        [UsedFunctions("MeasValueList")]
        public override string DynValLabel(DtmMethodArgument arg, string sDynValueId)
        {
            string sName = "";

            try
            {
                // Holt den Label-Parameter der sDynValueId
                DeviceDescription.Parameter labelParameter =
                    arg.ParameterList.Items.GetItemByName(sDynValueId);
                // Wert aus dem Label-Parameter
                String sLabel =(String)labelParameter.GetPropertyValue("LabelId", "", "", arg);
                if (sLabel == "")
                    sLabel = (String)labelParameter.GetPropertyValue("Label", "", "", arg);
                else
                    // Via Dictionary, falls es ein Label-Id ist
                    sLabel = arg.Dictionary.Text(sLabel);

                sName = sLabel;
            }
            catch {}

            return sName;
        }

        /// <summary>
        /// Shows the start button while MwSimulationActive is 0. SimulationStopVisible tests the
        /// opposite condition, so for any value exactly one of the two buttons is visible.
        /// </summary>
        [DtmFunctionAttribute(@"Sichtbarkeit: Simulation Button Simulation starten")]
        [UsedVariables("")]
        [UsedFunctions("MwSimulationActive")]
        public bool SimulationStartVisible(DtmMethodArgument arg)
        {
            int iValue = arg.Variables.GetVariable("MwSimulationActive").ValueInt;

            if (iValue == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any non-zero MwSimulationActive counts as running, not only 1.
        /// </summary>
        [DtmFunctionAttribute(@"Sichtbarkeit: Simulation Button Simulation beenden")]
        [UsedVariables("")]
        [UsedFunctions("MwSimulationActive")]
        public bool SimulationStopVisible(DtmMethodArgument arg)
        {
            int iValue = arg.Variables.GetVariable("MwSimulationActive").ValueInt;

            if (iValue != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The nine DisplayMwXYLabel functions differ only in the page X and slot Y they pass to
        /// DisplayMwLabel.
        /// </summary>
        [DtmFunctionAttribute(@"Label für Messwerte auf Seite Messwertanzeige")]
        [UsedVariables("")]
        [UsedFunctions("DisplayMwLabel")]
        public string DisplayMw11Label(DtmMethodArgument arg)
        {
            return DisplayMwLabel(arg, 1, 1);
        }

        [DtmFunctionAttribute(@"Label für Messwerte auf Seite Messwertanzeige")]
        [UsedVariables("")]
        [UsedFunctions("DisplayMwLabel")]
        public string DisplayMw12Label(DtmMethodArgument arg)
        {
            return DisplayMwLabel(arg, 1, 2);
        }

        [DtmFunctionAttribute(@"Label für Messwerte auf Seite Messwertanzeige")]
        [UsedVariables("")]
        [UsedFunctions("DisplayMwLabel")]
        public string DisplayMw13Label(DtmMethodArgument arg)
        {
            return DisplayMwLabel(arg, 1, 3);
        }

        [DtmFunctionAttribute(@"Label für Messwerte auf Seite Messwertanzeige")]
        [UsedVariables("")]
        [UsedFunctions("DisplayMwLabel")]
        public string DisplayMw21Label(DtmMethodArgument arg)
        {
            return DisplayMwLabel(arg, 2, 1);
        }

        [DtmFunctionAttribute(@"Label für Messwerte auf Seite Messwertanzeige")]
        [UsedVariables("")]
        [UsedFunctions("DisplayMwLabel")]
        public string DisplayMw22Label(DtmMethodArgument arg)
        {
            return DisplayMwLabel(arg, 2, 2);
        }

        [DtmFunctionAttribute(@"Label für Messwerte auf Seite Messwertanzeige")]
        [UsedVariables("")]
        [UsedFunctions("DisplayMwLabel")]
        public string DisplayMw23Label(DtmMethodArgument arg)
        {
            return DisplayMwLabel(arg, 2, 3);
        }

        [DtmFunctionAttribute(@"Label für Messwerte auf Seite Messwertanzeige")]
        [UsedVariables("")]
        [UsedFunctions("DisplayMwLabel")]
        public string DisplayMw31Label(DtmMethodArgument arg)
        {
            return DisplayMwLabel(arg, 3, 1);
        }

        [DtmFunctionAttribute(@"Label für Messwerte auf Seite Messwertanzeige")]
        [UsedVariables("")]
        [UsedFunctions("DisplayMwLabel")]
        public string DisplayMw32Label(DtmMethodArgument arg)
        {
            return DisplayMwLabel(arg, 3, 2);
        }

        [DtmFunctionAttribute(@"Label für Messwerte auf Seite Messwertanzeige")]
        [UsedVariables("")]
        [UsedFunctions("DisplayMwLabel")]
        public string DisplayMw33Label(DtmMethodArgument arg)
        {
            return DisplayMwLabel(arg, 3, 3);
        }

        /// <summary>
        /// Maps a page and slot to a display view number: page 1 uses 18 to 20, page 2 uses 21 to
        /// 23 and page 3 uses 24 to 26, e.g. page 2 slot 3 gives 21 + 3 - 1 = 23. Page 2 is
        /// labelled only when DisplayViews is at least 2, and page 3 only when it equals 3. Hidden
        /// views and any other page number get an empty string.
        /// </summary>
        [DtmFunctionAttribute(@"Label für Messwerte auf Seite Messwertanzeige")]
        [UsedVariables("DisplayViews")]
        [UsedFunctions("DisplayMwPageNoLabel")]
        private string DisplayMwLabel(DtmMethodArgument arg, int mwPage, int mwPageNo)
        {
            string label = "";

            switch (mwPage)
            {
                case 1:
                        // Page 1 needs no DisplayViews check and is labelled at any setting.
                        label = DisplayMwPageNoLabel(arg, 18 + mwPageNo - 1);
                    break;
                case 2:
                    if (arg.Variables.GetVariable("DisplayViews").ValueInt >= 2)
                    {
                        label = DisplayMwPageNoLabel(arg, 21 + mwPageNo - 1);
                    }
                    break;
                case 3:
                    if (arg.Variables.GetVariable("DisplayViews").ValueInt == 3)
                    {
                        label = DisplayMwPageNoLabel(arg, 24 + mwPageNo - 1);
                    }
                    break;
            }

            return label;
        }

        /// <summary>
        /// Builds "source: measured value" for view mwId from
        /// DisplayViewAb&lt;mwId&gt;ValueSelection and DisplayViewAb&lt;mwId&gt;MeasuredVariables,
        /// e.g. mwId 23 reads DisplayViewAb23ValueSelection. The measured-value list is fetched for
        /// the selected source, so the measured-value number only has meaning together with that
        /// source and is resolved second.
        /// </summary>
        [DtmFunctionAttribute(@"Label für Messwerte auf Seite Messwertanzeige")]
        [UsedVariables("")]
        [UsedFunctions("")]
        private string DisplayMwPageNoLabel(DtmMethodArgument arg, int mwId)
        {
            string label = "";

            int aValueSource = arg.Variables.GetVariable("DisplayViewAb" + mwId.ToString() + "ValueSelection").ValueInt;
            SelectionList aValueSourceList = DisplayViewSelectionList(arg);

            // The loop does not stop at a match, so with duplicate NumValue entries the last
            // matching label is kept. No match leaves the source part empty.
            foreach (var item in aValueSourceList.Items)
            {
                if (item.NumValue == aValueSource)
                {
                    label = item.Label;
                }
            }
            // The separator is added even when the source was not found, so an unknown selection
            // yields ": " followed by the measured value.
            label += ": ";

            int aMeasVariable = arg.Variables.GetVariable("DisplayViewAb" + mwId.ToString() + "MeasuredVariables").ValueInt;
            SelectionList aMeasVariableList = DisplayViewMeasuredVariablesList(arg, aValueSource);

            // Matching labels are appended rather than assigned, so every entry with the selected
            // number is added after the separator.
            foreach (var item in aMeasVariableList.Items)
            {
                if (item.NumValue == aMeasVariable)
                {
                    label += item.Label;
                }
            }

            return label;
        }

        /// <summary>
        /// Reads the block's activation from FbList, which ByteArray wraps as a bit field with one
        /// bit per function block. Block n is bit n - 1, e.g. block 1 is bit 0, and ActivateMst,
        /// DeActivateMst and BlockArrayNodeFilter use the same mapping.
        /// </summary>
        [DtmFunctionAttribute(@"Messstelle ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsMstActive(DtmMethodArgument arg)
        {
            bool result = false;
            int iBlockNo = arg.BlockNo;
            // FbList holds the bit field as a string, and ByteArray converts it for bit access.
            ByteArray fbList = new ByteArray(arg.Variables.GetVariable("FbList").ValueStr);

            result = fbList.GetBit(iBlockNo - 1);

            return result;
        }

        /// <summary>
        /// Checks block 1 regardless of the caller's block by building a new argument that copies
        /// the variables, context and dictionary. IsMstActive reads only the variables and the
        /// block number from it.
        /// </summary>
        [DtmFunctionAttribute(@"Messstelle 1 ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("IsMstActive")]
        public virtual bool IsMst1Active(DtmMethodArgument arg)
        {
            int iBlockNo = 1;
            DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, iBlockNo);

            return IsMstActive(newArg);
        }

        /// <summary>
        /// Same pattern as IsMst1Active, using block 2.
        /// </summary>
        [DtmFunctionAttribute(@"Messstelle 2 ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("IsMstActive")]
        public virtual bool IsMst2Active(DtmMethodArgument arg)
        {
            int iBlockNo = 2;
            DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, iBlockNo);

            return IsMstActive(newArg);
        }

        /// <summary>
        /// Same pattern as IsMst1Active, using block 3.
        /// </summary>
        [DtmFunctionAttribute(@"Messstelle 3 ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("IsMstActive")]
        public virtual bool IsMst3Active(DtmMethodArgument arg)
        {
            int iBlockNo = 3;
            DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, iBlockNo);

            return IsMstActive(newArg);
        }

        /// <summary>
        /// Sets the block's FbList bit for the six device type ids listed below and does nothing
        /// for any other type. The list is written back and marked as changed offline only when the
        /// bit was clear, so activating an already active block leaves the variable untouched.
        /// </summary>
        [DtmFunctionAttribute(@"Messstelle aktivieren")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override void ActivateMst(DtmMethodArgument arg)
        {
            int iBlockNo = arg.BlockNo;

            switch (arg.Context.DeviceTypeId)
            {
                // Applikationen auf dem Gerät
                case "162140":
                case "162160":
                case "162340":
                case "162360":
                case "162840":
                case "162860":
                    // FbList is parsed anew on each call, so the string variable stays the single
                    // store of the activation bits.
                    ByteArray fbList = new ByteArray(arg.Variables.GetVariable("FbList").ValueStr);

                    if (!fbList.GetBit(iBlockNo - 1))
                    {
                        fbList.SetBit(iBlockNo - 1, true);
                        arg.Variables.GetVariable("FbList").ValueStr = fbList.StringValue;
                        arg.Variables.GetVariable("FbList").SetOfflineChanged();
                    }
                                            
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Deactivation through this entry point marks the source-type reset as an offline change.
        /// </summary>
        [DtmFunctionAttribute(@"Messstelle deaktivieren")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override void DeActivateMst(DtmMethodArgument arg)
        {
            DeActivateMst(arg, true);
        }

        /// <summary>
        /// Entfernt eine Messstelle aus der Verwendung
        /// </summary>
        /// <param name="arg">Message-Paramenter</param>
        /// <param name="setOfflineChanged">true wenn offline geändert werden soll.</param>
        public void DeActivateMst(DtmMethodArgument arg, bool setOfflineChanged)
        {
            // Clears the block's FbList bit for the listed device types, writing and marking
            // FbList only when the bit was set. Then, for every device type, the block's
            // FbSourceType is set to 255, as is FbSourceType2 for block 3. setOfflineChanged only
            // chooses between SetOfflineValue and a plain ValueInt assignment for these
            // source-type writes; an FbList change is marked offline in either mode.
            int iBlockNo = arg.BlockNo;

            switch (arg.Context.DeviceTypeId)
            {
                // Applikationen auf dem Gerät
                case "162140":
                case "162160":
                case "162340":
                case "162360":
                case "162840":
                case "162860":
                    {
                        ByteArray fbList = new ByteArray(arg.Variables.GetVariable("FbList").ValueStr);

                        if (fbList.GetBit(iBlockNo - 1))
                        {
                            fbList.SetBit(iBlockNo - 1, false);
                            arg.Variables.GetVariable("FbList").ValueStr = fbList.StringValue;
                            arg.Variables.GetVariable("FbList").SetOfflineChanged();
                        }
                    }
                        break;

                default:
                    break;
            }

            // Falls die Messstelle am Trenddevice bzw. Kaskadenmessung im Blockschaltbild verwendet wird,
            // soll die Verwendung deaktiviert werden.
            if (setOfflineChanged)
            {
                arg.Variables.GetVariable("FbSourceType", "FB", iBlockNo).SetOfflineValue(255);
                
                if (iBlockNo == 3)
                {
                    arg.Variables.GetVariable("FbSourceType2", "FB", iBlockNo).SetOfflineValue(255);
                }
            }
            else
            {
                // Direct assignment sets the value without the offline-change call used in the
                // other branch.
                arg.Variables.GetVariable("FbSourceType", "FB", iBlockNo).ValueInt = 255;
                
                if (iBlockNo == 3)
                {
                    arg.Variables.GetVariable("FbSourceType2", "FB", iBlockNo).ValueInt = 255;
                }
            }
            
        }

        /// <summary>
        /// Derives each function block's unit group from its selected scaling unit. For blocks 1 to
        /// MaxFbCount that have FbScalingUnitSel, groups 0 to 10 are tried in turn. The last group
        /// whose FbScalingUnitList contains the unit code is stored in FbScalingUnitGroupSel with
        /// status validModified and Modified set to 1. The method always returns true.
        /// </summary>
        [DtmFunctionAttribute(@"Ermittelt die Skalierungsmessgröße")]
        [UsedVariables("MaxFbCount,FbScalingUnitSel,FbScalingUnitGroupSel")]
        [UsedFunctions("")]
        public override bool SetScalingUnitGroupSelMET(DtmMethodArgument arg)
        {
            int iUnitCode = 0;
            int iGroup = 0;
            // MaxFbCount bounds the 1-based block numbers scanned.
            int nbrFB = arg.Variables.GetVariable("MaxFbCount").ValueInt;

            for (int i = 1; i <= nbrFB; i++)
            {
                if (arg.Variables.GetVariable("FbScalingUnitSel", "FB", i) != null)
                {
                    iUnitCode = arg.Variables.GetVariable("FbScalingUnitSel", "FB", i).ValueInt;
                    SelectionList unitlist = new SelectionList();

                    // Each candidate group is written into the block's FbScalingUnitGroupSel
                    // before FbScalingUnitList is called with an argument for block i. The
                    // variable is therefore left at 10 after the loop until the result below
                    // overwrites it.
                    for (int j = 0; j < 11; j++)
                    {
                        DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i); 
                        arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", i).ValueInt = j;
                        unitlist = FbScalingUnitList(newArg);

                        for (int k = 0; k < unitlist.Items.Count; k++)
                        {
                            // There is no break, so a unit code found in several groups ends up
                            // with the highest such group, e.g. a code found in groups 2 and 5
                            // gives 5.
                            if (iUnitCode == unitlist.Items[k].NumValue)
                                iGroup = j;
                        }
                    }
                    // Status and Modified are set directly rather than through SetOfflineChanged.
                    InstanceVariable result = arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", i);
                    result.ValueInt = iGroup;
                    result.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                    result.Modified = 1;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the free-text unit FbScalingUserDefinedUnit when FbScalingUnitSel equals
        /// UserDefinedUnitNo, and otherwise the unit text that the unit list gives for the selected
        /// code.
        /// </summary>
        [DtmFunctionAttribute(@"Einheit für Skalierung 0%/100% ermitteln")]
        [UsedVariables("FbScalingUnitSel, FbScalingUserDefinedUnit")]
        [UsedFunctions("")]
        public string FbScalingUnit(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt == MetV2Functions.UserDefinedUnitNo)
            {
                return arg.Variables.GetVariable("FbScalingUserDefinedUnit", "FB", arg.BlockNo).ValueStr;
            }
            else
            {
                UnitList unitlist = GetUnitList(arg);
                return unitlist.Unit(arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt);
            }
        }

        /// <summary>
        /// Output switch points use the unit selected in the output's AbUnitSel. For a user-defined
        /// unit, the text is taken from FbScalingUserDefinedUnit of the function block named by the
        /// output's AbSourceBlock.
        /// </summary>
        [DtmFunctionAttribute(@"Einheit für Relaisschaltpunkte ermitteln")]
        [UsedVariables("AbUnitSel, AbSourceBlock, FbScalingUserDefinedUnit,")]
        [UsedFunctions("")]
        public string AbThresholdUnit(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("AbUnitSel", "AB", arg.BlockNo).ValueInt == MetV2Functions.UserDefinedUnitNo)
            {
                int sourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt;
                return arg.Variables.GetVariable("FbScalingUserDefinedUnit", "FB", sourceBlock).ValueStr;
            }
            else
            {
                UnitList unitlist = GetUnitList(arg);
                return unitlist.Unit(arg.Variables.GetVariable("AbUnitSel", "AB", arg.BlockNo).ValueInt);
            }
        }

        [DtmFunctionAttribute(@"Einheit für die Schaltpunkte der lokalen Parameter")]
        [UsedVariables("AbRelaisModeSel,AbUnitSel")]
        [UsedFunctions("")]
        public int AbThresholdLocalUnitCode(DtmMethodArgument arg)
        {
            // PumpRelaisAbList supplies output block numbers. The first of them whose
            // AbRelaisModeSel is 15 or 17 decides the unit, and later matches are ignored. With no
            // such output, the code 57 from ConfigConstants is returned.
            int[] pumparr = MetAssistentFunctions.PumpRelaisAbList(arg);

            for (int i = 0; i < pumparr.Length; i++)
            {
                if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", pumparr[i]).ValueInt == 15 ||
                    arg.Variables.GetVariable("AbRelaisModeSel", "AB", pumparr[i]).ValueInt == 17)
                {
                    return arg.Variables.GetVariable("AbUnitSel", "AB", pumparr[i]).ValueInt;

                }
            }

            return (int)ConfigConstants.AbUnitCode.LVL_Percent;
        }
        
        /// <summary>
        /// Picks the unit code of a trend block: TrendSourceBlock names the function block and
        /// TrendValueSel says which of its unit variables to read. Codes 0 and 7 read FbUnitSel, 3
        /// reads FbScalingUnitSel, and 19 and 20 read the two totalizer units. Codes 1 and 2 give
        /// the fixed code 57, while 5, 17, 18 or any other code give 0. E.g. TrendValueSel 19 with
        /// TrendSourceBlock 2 returns FbTotalizerUnitSel of block 2.
        /// </summary>
        [DtmFunctionAttribute(@"Gerätetrend Assistent: Einheit der ausgewählten Messstelle u. Messwerts ermitteln")]
        [UsedVariables("TrendSourceBlock,TrendValueSel,FbUnitSel,FbScalingUnitSel,FbTotalizerUnitSel,FbTotalizer2UnitSel")]
        [UsedFunctions("")]
        public int DeviceTrendUnitCode(DtmMethodArgument arg)
        {
            int trendUnitCode = 0;
            int blockNo = arg.BlockNo;


            // Both reads use group TB at the caller's block; the FB variables read afterwards
            // belong to the source block, not to the trend block.
            int sourceNo = arg.Variables.GetVariable("TrendSourceBlock", "TB", blockNo).ValueInt;
            int measValue = arg.Variables.GetVariable("TrendValueSel", "TB", blockNo).ValueInt;
            
            switch (measValue)
            {
                    // Nach Messwert fallen
                    case (int)ConfigConstants.TrendMeasuredValuesSetVariable.Lvl:
                    case (int)ConfigConstants.TrendMeasuredValuesSetVariable.ValueMeasured:
                        // Einheit des Messwerts falls der Source auf eine Messstelle abzielt
                        trendUnitCode = arg.Variables.GetVariable("FbUnitSel", "FB", sourceNo).ValueInt;
                        break;
                    case (int)ConfigConstants.TrendMeasuredValuesSetVariable.Temp1:
                    case (int)ConfigConstants.TrendMeasuredValuesSetVariable.Temp2:
                        // Fester Wert Prozent
                        trendUnitCode = (int)ConfigConstants.AbUnitCode.LVL_Percent;
                        break;
                    case (int)ConfigConstants.TrendMeasuredValuesSetVariable.ValueScalThUnit:
                        // Einheit falls der Source auf eine Messstelle abzielt, eine skalierte Messgröße
                        trendUnitCode = arg.Variables.GetVariable("FbScalingUnitSel", "FB", sourceNo).ValueInt;
                        break;
                    case (int)ConfigConstants.TrendMeasuredValuesSetVariable.TotalizerFluxUnit:
                        // Einheit des Messwerts falls der Source auf eine Messstelle abzielt
                        trendUnitCode = arg.Variables.GetVariable("FbTotalizerUnitSel", "FB", sourceNo).ValueInt;
                        break;
                    case (int)ConfigConstants.TrendMeasuredValuesSetVariable.Totalizer2FluxUnit:
                         // Einheit des Messwerts falls der Source auf eine Messstelle abzielt
                         trendUnitCode = arg.Variables.GetVariable("FbTotalizer2UnitSel", "FB", sourceNo).ValueInt;
                         break;
                    case (int)ConfigConstants.TrendMeasuredValuesSetVariable.OtherTemp1:
                         break;
                    case (int)ConfigConstants.TrendMeasuredValuesSetVariable.OtherTemp2:
                         break;
                    case (int)ConfigConstants.TrendMeasuredValuesSetVariable.CellTemp:
                         break;
                }

            return trendUnitCode;
        }

        /// <summary>
        /// Mirrors DeviceTrendUnitCode case by case but returns a format code. Unit-based cases
        /// pass the same unit variable to FormatInfo, codes 1 and 2 give FORMAT_999 (0), and 5, 17,
        /// 18 or any unlisted code keep the default FORMAT_9_9 (1). A code added to one of the two
        /// methods needs a matching case in the other to keep unit and format consistent.
        /// </summary>
        [DtmFunctionAttribute(@"Gerätetrend Assistent: Format des ausgewählten Messwerts ermitteln")]
        [UsedVariables("TrendSourceBlock,TrendValueSel,FbUnitSel,FbScalingUnitSel,FbTotalizerUnitSel,FbTotalizer2UnitSel")]
        [UsedFunctions("formatInfo")]
        public override int TrendValueFormat(DtmMethodArgument arg)
        {
            int trendFormat = (int)ConfigConstants.FormatInfo.FORMAT_9_9;
            int blockNo = arg.BlockNo;

            int sourceNo = arg.Variables.GetVariable("TrendSourceBlock", "TB", blockNo).ValueInt;
            int measValue = arg.Variables.GetVariable("TrendValueSel", "TB", blockNo).ValueInt;

            switch (measValue)
            {
                // Nach Messwert fallen
                case (int)ConfigConstants.TrendMeasuredValuesSetVariable.Lvl:
                case (int)ConfigConstants.TrendMeasuredValuesSetVariable.ValueMeasured:
                    // Einheit des Messwerts falls der Source auf eine Messstelle abzielt
                    trendFormat = this.FormatInfo(arg, arg.Variables.GetVariable("FbUnitSel", "FB", sourceNo).ValueInt);
                    break;
                case (int)ConfigConstants.TrendMeasuredValuesSetVariable.Temp1:
                case (int)ConfigConstants.TrendMeasuredValuesSetVariable.Temp2:
                    trendFormat = (int)ConfigConstants.FormatInfo.FORMAT_999;
                    break;
                case (int)ConfigConstants.TrendMeasuredValuesSetVariable.ValueScalThUnit:
                    // Einheit falls der Source auf eine Messstelle abzielt, eine skalierte Messgröße
                    trendFormat = this.FormatInfo(arg, arg.Variables.GetVariable("FbScalingUnitSel", "FB", sourceNo).ValueInt);
                    break;
                case (int)ConfigConstants.TrendMeasuredValuesSetVariable.TotalizerFluxUnit:
                    // Einheit des Messwerts falls der Source auf eine Messstelle abzielt
                    trendFormat = this.FormatInfo(arg, arg.Variables.GetVariable("FbTotalizerUnitSel", "FB", sourceNo).ValueInt);
                    break;
                case (int)ConfigConstants.TrendMeasuredValuesSetVariable.Totalizer2FluxUnit:
                    // Einheit des Messwerts falls der Source auf eine Messstelle abzielt
                    trendFormat = this.FormatInfo(arg, arg.Variables.GetVariable("FbTotalizer2UnitSel", "FB", sourceNo).ValueInt);
                    break;
                case (int)ConfigConstants.TrendMeasuredValuesSetVariable.OtherTemp1:
                    break;
                case (int)ConfigConstants.TrendMeasuredValuesSetVariable.OtherTemp2:
                    break;
                case (int)ConfigConstants.TrendMeasuredValuesSetVariable.CellTemp:
                    break;
            }

            return trendFormat;
        }

        /// <summary>
        /// Formats the simulation value by passing the unit code in SimulationUnit to FormatInfo.
        /// </summary>
        [DtmFunctionAttribute(@"Simulation: Formatierung des Simulationswertes")]
        [UsedVariables("SimulationUnit")]
        [UsedFunctions("formatInfo")]
        public int SimulationFormat(DtmMethodArgument arg)
        {
            return this.FormatInfo(arg, arg.Variables.GetVariable("SimulationUnit").ValueInt);
        }

        /// <summary>
        /// Formats the overpressure value from the unit code in OverpressureUnit.
        /// </summary>
        [DtmFunctionAttribute(@"Druckbeaufschlagter Behälter: Einheit für Überdruck")]
        [UsedVariables("OverpressureUnit")]
        [UsedFunctions("formatInfo")]
        public int OverpressureFormatInfo(DtmMethodArgument arg)
        {
            return this.FormatInfo(arg, arg.Variables.GetVariable("OverpressureUnit").ValueInt);
        }

        /// <summary>
        /// Decides whether a block node is shown under the parent block parentBlockNo. AB and PB
        /// blocks are shown when their source block variable, compared as text with
        /// parentBlockNo.ToString(), names the parent, and AB blocks also need an AbType that fits
        /// blockPhys. FB blocks follow their FbList bit and TB blocks need TrendActive equal to 1,
        /// both regardless of the parent. A missing AB, PB or TB variable, or any other block type,
        /// hides the node.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool BlockArrayNodeFilter(int blockNo, string blockType, string blockPhys, InstanceVariables devData, int parentBlockNo, DtmContext context)
        {
            bool visible = false;

            switch (blockType)
            {
                case "AB":

                    InstanceVariable sourceBlock = devData.GetVariable("AbSourceBlock", "AB", blockNo);
                    InstanceVariable abType = devData.GetVariable("AbType", "AB", blockNo);

                    if (!visible && sourceBlock != null && abType != null)
                    {
                        if (sourceBlock.ValueStr == parentBlockNo.ToString())
                        {
                            // int.Parse throws on text that is not a whole number, and nothing
                            // here catches the exception.
                            int abTypeValue = int.Parse(abType.ValueStr);

                            // relais accepts AbType 1, 8 and 13, current accepts 3 and 10, and dis
                            // accepts only 5. Any other blockPhys accepts every AbType once the
                            // source matches.
                            switch (blockPhys)
                            {
                                case "relais":
                                    if (abTypeValue == 1 ||
                                        abTypeValue == 13 ||
                                        abTypeValue == 8)
                                    {

                                        visible = true;
                                    }
                                    break;
                                case "current":
                                    if (abTypeValue == 3 ||
                                        abTypeValue == 10)
                                    {

                                        visible = true;
                                    }
                                    break;
                                case "dis":
                                    if (abTypeValue == 5)
                                    {

                                        visible = true;
                                    }
                                    break;
                                default: // alle anderen Ausgänge
                                    visible = true;
                                    break;
                            }

                        }
                    }
                    break;
                case "PB":

                    sourceBlock = devData.GetVariable("PbSourceBlock", "PB", blockNo);

                    if (sourceBlock != null)
                    {
                        if (sourceBlock.ValueStr == parentBlockNo.ToString())
                        {
                            visible = true;
                        }
                    }
                    break;

                case "FB":
                    // The parent is ignored for function blocks; visibility is only the block's
                    // FbList bit.
                    ByteArray fbList = new ByteArray(devData.GetVariable("FbList").ValueStr);
                    visible = fbList.GetBit(blockNo - 1);
                    break;
                case "TB":

                    // Only the value 1 shows the trend block.
                    InstanceVariable trendActive = devData.GetVariable("TrendActive", "TB", blockNo);

                    if (trendActive != null)
                    {
                        if (trendActive.ValueInt == 1)
                        {
                            visible = true;
                        }
                    }

                    break;
                default:
                    break;
            }

            return visible;
        }
        /// <summary>
        /// Makes sure every function block from 1 to MaxFbCount present in the FB group carries the
        /// Ascii variables FbMwMstStateReasonTexte and FbMwMstStateRemovalTexte. Each variable is
        /// added only when GetItemByID finds none, so repeated calls add no duplicates.
        /// </summary>
        public override void UpdateBlockConfig(DtmContext context, InstanceVariables devData, Parameters parList)
        {
            
            // MaxFbCount is read again on every check of the loop condition.
            for (int i = 1; i <= devData.GetVariable("MaxFbCount").ValueInt; ++i)
            {
                ZALVAREN.EddDtmSuite.Runtime.Variables.Block block = devData.Groups.GetItemByType("FB").Blocks.GetItemByName(
                    i.ToString());
                // Block numbers with no block of that name in the FB group are skipped.
                if (block != null)
                {
                    string varID = "FbMwMstStateReasonTexte";
                    InstanceVariable var = block.Variables.GetItemByID(varID);

                    if (var == null)
                    {
                        block.Variables.Add(new InstanceVariable(varID, InstanceVariables.InstanceDataTypes.Ascii));
                    }

                    varID = "FbMwMstStateRemovalTexte";
                    var = block.Variables.GetItemByID(varID);

                    if (var == null)
                    {
                        block.Variables.Add(new InstanceVariable(varID, InstanceVariables.InstanceDataTypes.Ascii));
                    }
                }

            }
        }

        /// <summary>
        /// Keeps HartScanAddrStart at or below HartScanAddrEnd after End is edited: an End below
        /// Start pulls Start down to it, e.g. Start 5 and a new End of 3 give Start 3. Equal values
        /// are left as they are, and only the adjusted variable is marked changed offline.
        /// </summary>
        [DtmFunctionAttribute("PostEdit für HartScanAddrEnd")]
        [UsedVariables("HartScanAddrEnd,HartScanAddrStart")]
        [UsedFunctions("")]
        public override void ChangeHartScanAddrEnd(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("HartScanAddrEnd").ValueInt < arg.Variables.GetVariable("HartScanAddrStart").ValueInt)
            {
                arg.Variables.GetVariable("HartScanAddrStart").ValueInt = arg.Variables.GetVariable("HartScanAddrEnd").ValueInt;
                arg.Variables.GetVariable("HartScanAddrStart").SetOfflineChanged();
            }
        }
        
        /// <summary>
        /// Counterpart for editing Start: a Start above End pushes End up to it, e.g. End 4 and a
        /// new Start of 7 give End 7.
        /// </summary>
        [DtmFunctionAttribute("PostEdit für HartScanAddrStart")]
        [UsedVariables("HartScanAddrEnd,HartScanAddrStart")]
        [UsedFunctions("")]
        public override void ChangeHartScanAddrStart(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("HartScanAddrEnd").ValueInt < arg.Variables.GetVariable("HartScanAddrStart").ValueInt)
            {
                arg.Variables.GetVariable("HartScanAddrEnd").ValueInt = arg.Variables.GetVariable("HartScanAddrStart").ValueInt;
                arg.Variables.GetVariable("HartScanAddrEnd").SetOfflineChanged();
            }
        }

        /// <summary>
        /// Resets the application setup when the configuration page is left. Earlier applications
        /// are removed first, then block 1 gets FbApplicationType 1 and its defaults. Block 2 also
        /// gets the defaults of application 1 when IsApplication2Visible allows it.
        /// DeleteApplication runs before any default is written, so the defaults are set on cleared
        /// data.
        /// </summary>
        [DtmFunctionAttribute(@"Beim Beenden der Seite anhand der Auswahl die Messstellen aktivieren")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("DeleteApplication,IsApplication2Visible,SetNewApplicationToDefault")]
        public void PostEditConfigurationMet8xx(DtmMethodArgument arg)
        {
            // Alle Einstellungen und Eingaben einer ggf früher aktiven Anwendung löschen, inbelandere
            // ausgewählte Anwendungsregeln ohne eine bestätigung könnten fehlerhafte Daten vorhanden sein
            DeleteApplication(arg, true);
            
            int blockNo = 1;
            arg.Variables.GetVariable("FbApplicationType", "FB", blockNo).ValueInt = 1;

            // Unlike the block arguments in IsMst1Active, this new argument also carries the
            // parameter list, and it fixes the block number to 1 whatever the caller's block.
            DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, blockNo, arg.ParameterList);
            // The type is read back from the variable just set, so this passes 1.
            SetNewApplicationToDefault(newArg, arg.Variables.GetVariable("FbApplicationType", "FB", 1).ValueInt);

            // Block 2 receives application 1's defaults, but its FbApplicationType is not written
            // here.
            if (IsApplication2Visible(arg))
            {
                blockNo = 2;
                newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, blockNo, arg.ParameterList);
                SetNewApplicationToDefault(newArg, 1);
            }
        }
    }
}
