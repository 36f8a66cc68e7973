/*
 * Supplies the linearization assistant's options, page actions and validation for a device block,
 * plus status, menu, unit and header texts, all reading and writing instance variables through the
 * passed DtmMethodArgument. LinAssistLinSelectionList offers five options keyed 0 to 4. The chosen
 * key is then read from LinAssist_LinSelection by the pre-page action, which sets gauge mode, and
 * by the validation method, which checks the block's unit against its sensor type. The limit
 * helpers are static and widen a value span by a fixed fraction of its height.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetV2Functions : ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods
    {
        /// <summary>
        /// Static, so one value is shared by every instance and any caller can change it at
        /// runtime.
        /// </summary>
        public static int DefaultFlowUnit = 24;
        
        /// <summary>
        /// The explicit numbers are what integer casts map to, in two ranges, 1 to 10 and 128 to
        /// 136, with 0 for none; reordering entries is harmless but renumbering is not.
        /// </summary>
        public enum Application
        {
            Undefined = 0,

            Universal = 1,
            LevelTank = 2,
            Level = 3,
            Pressure = 4,
            SewageLift = 5,
            Temperature = 6,
            FlowRaidAmount = 7,
            FlowOpenFlume = 8,
            Well = 9,
            PumpStation = 10,

            PressurizedVessel = 128,
            RakeControl = 129,
            CalcDiff = 130,
            CalcSum = 131,
            CalcAverage = 132,
            Density = 133,
            Interface = 134,
            Sluice = 135,
            CombinedSewerOverflow = 136
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetDeviceStatusText(DtmMethodArgument arg)
        {
            // Reads the state variable of the current function block, selected by arg.BlockNo in
            // the FB scope.
            ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable iv = arg.Variables.GetVariable("FbMwMstState", "FB", arg.BlockNo);
            string val = iv.ValueStr;
            // invalidModified is checked before the value, so a changed but not yet valid value
            // shows "---" even when it reads "0".
            if (iv.Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
            {
                return "---";
            }
            else if (val == "0")
            {
                // Only the raw value "0" is replaced, by dictionary text "5"; every other value is
                // shown as its raw string.
                return arg.Dictionary.Text("5");
            }
            else
            {
                return val;
            }
        }

        [DtmFunctionAttribute("Sub-Text für Menüpunkt Betiebszustände")]
        [UsedVariables("ColourSelectionRangeCount")]
        [UsedFunctions("")]
        public string DisplayAreasMenuText(DtmMethodArgument arg)
        {
            ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable iv = arg.Variables.GetVariable("ColourSelectionRangeCount");
            // Only fully loaded data is shown; a missing variable or any other status gives "---".
            // The stored count is one less than the shown number, e.g. ValueInt 2 shows "3".
            if (iv != null && iv.Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                return (iv.ValueInt + 1).ToString();
            }
            else
            {
                return "---";
            }
        }

        [DtmFunctionAttribute("Einheit für Abstand der Sensoren aus Dichteeinheit ermitteln")]
        [UsedVariables("AdjDensityUnit")]
        [UsedFunctions("")]
        public int GetDensityDistanceUnit(DtmMethodArgument arg)
        {
            // 45 is the result when AdjDensityUnit does not exist; when it exists, only the value
            // 96 keeps 45 and every other value gives 44.
            int unit = 45;
            ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable iv = arg.Variables.GetVariable("AdjDensityUnit");
            if (iv != null)
            {
                if (iv.ValueInt == 96)
                    unit = 45;
                else
                    unit = 44;
            }
            return unit;
        }

        /////////////////////////////////////////////////////////////////////////
        // Liste der Optionen für Lin-Assistent
        [DtmFunctionAttribute("Liste der Optionen für Lin-Assistent")]
        [UsedVariables("")]
        [UsedFunctions("LinAssistModeOfflineTableEnabled,LinAssistModeOnlineTableEnabled,LinAssistModeImportTableEnabled,LinAssistModeFlowCurveEnabled")]
        public SelectionList LinAssistLinSelectionList(DtmMethodArgument arg)
        {
            // Keys 0 to 4 are the values the pre-page and validation methods later read from
            // LinAssist_LinSelection; each label is two dictionary texts joined by a newline.
            SelectionList list = new SelectionList();
            // Each item carries a BoolFunction predicate, evaluated with arg, that decides whether
            // the option stays in the list.
            list.Items.AddExt(new SelctionListItem(0.ToString(), arg.Dictionary.Text("editorA_sId_130313_134222") + "\n" + arg.Dictionary.Text("editorA_sId_130313_135713")), new BoolFunction(LinAssistModeTankCalculationEnabled), arg);
            list.Items.AddExt(new SelctionListItem(1.ToString(), arg.Dictionary.Text("editorB_sId_180921_145913") + "\n" + arg.Dictionary.Text("editorB_sId_190517_131934")), new BoolFunction(LinAssistModeOfflineTableEnabled), arg);
            list.Items.AddExt(new SelctionListItem(2.ToString(), arg.Dictionary.Text("editorA_sId_130313_135445") + "\n" + arg.Dictionary.Text("editorB_sId_190517_131726")), new BoolFunction(LinAssistModeOnlineTableEnabled), arg);
            list.Items.AddExt(new SelctionListItem(3.ToString(), arg.Dictionary.Text("editorE_vdsID_271") + "\n" + arg.Dictionary.Text("editorB_sId_190517_131546")), new BoolFunction(LinAssistModeImportTableEnabled), arg);
            list.Items.AddExt(new SelctionListItem(4.ToString(), arg.Dictionary.Text("10123") + "\n" + arg.Dictionary.Text("editorB_sId_190517_133255")), new BoolFunction(LinAssistModeFlowCurveEnabled), arg);
            // The list is returned as filtered by FilterVisibleItems, with arg.GenerateMaxEnumList
            // passed along.
            return list.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /////////////////////////////////////////////////////////////////////////

        internal static double GetUpperLimitWithMargin(double max, double min)
        {
            // A tenth of the span is added to the larger bound, whichever argument holds it; e.g.
            // max 10, min 2 gives 8 / 10 = 0.8 and returns 10.8, and swapped arguments give the
            // same.
            double height = Math.Abs(max - min);
            if (max > min)
                return max + height / 10;
            else
                return min + height / 10;
        }

        /// <summary>
        /// With LayoutKind.Auto the runtime chooses the field layout, so this struct cannot be
        /// marshaled to unmanaged code.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct BlockInfo
        {
            public int fbno;
        }

        private static double GetLowerLimitWithMargin(double max, double min, ref BlockInfo info)
        {
            // Block number 3 widens the margin to 1.1 times the span instead of 0.1; e.g. bounds
            // 10 and 2 give 2 - 8.8 = -6.8 for block 3 and 2 - 0.8 = 1.2 otherwise.
            double k = info.fbno == 3 ? 1.1 : 0.1;
            double height = Math.Abs(max - min);
            if (max > min)
                return min - height * k;
            else
                return max - height * k;
        }

        [DtmFunctionAttribute("Pre-Page für Lin-Assistent")]
        [UsedVariables("LinAssist_Gauge_Mode,LinAssist_LinSelection")]
        [UsedFunctions("")]
        public void PrePageActionLinAssistLinSelection(DtmMethodArgument arg)
        {
            // Reset to 0 before the switch so that only selection 2 ends with gauge mode 1; a
            // value left from an earlier visit would otherwise persist.
            arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt = 0;

            LinearizationDataStorageV2 data = new LinearizationDataStorageV2(arg);
            // The linearization documentation is read into the variables before the selection is
            // evaluated.
            data.ReadVariablesFromLinearizationDocu();

            switch (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt)
            {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt = 1;
                    break;
                case 3:
                    break;
                case 4:
                    break;
            }
        }

        [DtmFunctionAttribute("Validate-Page für Lin-Assistent")]
        [UsedVariables("LinAssist_Gauge_Mode,LinAssist_LinSelection")]
        [UsedFunctions("")]
        public bool ValidationLinAssistLinSelection(DtmMethodArgument arg)
        {
            bool retVal = true;
            // Cleared first so that a passing validation leaves no error text from an earlier run.
            arg.OutParameter = "";
            int linSelection = arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt;
            ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable varFbUnitSel = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo);
            // A block without FbUnitSel passes validation with no further checks.
            if (varFbUnitSel == null)
                return true;

            // File import (3) is always accepted; every other selection starts as failing and only
            // a matching unit clears it.
            if (linSelection != 3)   // '3' ist Dateiimport
            {
                retVal = false;
                string errMsg = "";
                // Block 3 always fails for non-import selections and gets its own message.
                if (arg.BlockNo == 3)
                {
                    errMsg = arg.Dictionary.Text("editorC_sId_211116_170522");
                }
                else
                {
                    int sensor = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt;
                    // Sensor types 3, 4, 5 and 14 need a HART distance unit, type 1 accepts a
                    // distance or a pressure unit, and any other type fails.
                    switch (sensor)
                    {
                        case 3:
                        case 4:
                        case 5:
                        case 14:
                            if (IsHartDistanceUnit(varFbUnitSel.ValueInt))
                            {
                                retVal = true;
                            }
                            break;
                        case 1:
                            if (IsHartDistanceUnit(varFbUnitSel.ValueInt) || IsHartPressureUnit(varFbUnitSel.ValueInt))
                            {
                                retVal = true;
                            }
                            break;
                        default:
                            break;
                    }
                    // The message is picked from the source block even when the unit check passed,
                    // but it is used only if retVal stays false: source blocks 16 and 17 get one
                    // text, all others another.
                    int source = arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueInt;
                    switch (source)
                    {
                        case 16:
                        case 17:
                            errMsg = arg.Dictionary.Text("editorC_sId_211116_170603");
                            break;
                        default:
                            errMsg = arg.Dictionary.Text("editorC_sId_211116_170632");
                            break;
                    }
                }

                if (retVal == false)
                {
                    arg.OutParameter = errMsg;
                }
            }

            return retVal;
        }

        [DtmFunctionAttribute("Header Text für Leeredistanz bzw. Stutzenhöhe")]
        [UsedVariables("FbSensorType")]
        [UsedFunctions("")]
        public string GetHeaderForEmptyDistance(DtmMethodArgument arg)
        {
            int fbSensor = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt;
            // Sensor types 3, 4 and 5 share one header and 1, 6 and 10 another; any other type
            // gives an empty header.
            switch (fbSensor)
            {
                case 3:
                case 4:
                case 5:
                    return arg.Dictionary.Text("editorD_sId_130325_165634");
                case 1:
                case 6:
                case 10:
                    return arg.Dictionary.Text("editorA_sId_130319_112538");
                default:
                    return "";
            }
        }
    }
}
