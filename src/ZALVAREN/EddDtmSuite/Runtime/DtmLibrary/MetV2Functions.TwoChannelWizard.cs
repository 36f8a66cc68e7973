/*
 * Decides the page sequence of the two-channel application wizard and carries out the variable
 * updates made when certain wizard pages are entered or left.
 * ApplicationWizardBranchAction2Channel is given a candidate page name in ValueToCheck and returns
 * true when that candidate follows the page in WizardData.Name. It chooses by application type
 * (FbApplicationType), sensor count, linearization type and the visibility helpers. The PostPage
 * and PrePage methods copy or preset device variables, mostly from measurement loop 1 to loop 2,
 * or from one pump relay to the other relays fed by the same source. The shared state is
 * arg.Variables, and CheckForMstOutput and CheckForPumpMode also leave the relay block they find
 * in GenericAssistentItemNo.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using Newtonsoft.Json.Linq;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Wizard and Multi-Language-Conversion methods
    /// </summary>
    public partial class MetV2Functions : MetScanPrMethods
    {
        /// <summary>
        /// Values of FbApplicationType (see FbApplicationList and the adjustment pictures).
        /// </summary>
        private enum FbApplicationTypeValue
        {
            /// <summary>
            /// Integer codes stored in FbApplicationType. Every application classifier below reads
            /// that variable and compares it with one or more of these members, so a stored value
            /// not listed here makes each of them return false.
            /// </summary>
            OPEN_CHANNEL = 8,
            WELL = 9,
            PRESSURIZED_VESSEL = 128,
            AUTOMATIC_CONTROL = 129,
            DIFFERENCE = 130,
            FLOW = 131,
            FLOWDIFFCALC = 132,
            DENSITY = 133,
            CSO = 136,
        }

        /// <summary>
        /// Values the trend assistant presets (see PostPageDataLoggerAssist).
        /// </summary>
        private enum DtmConstV2 { BOOL_FALSE = 0, BOOL_TRUE = 1, ALLOWED_POINTS_ADJUST = 3 }
        /// <summary>
        /// Expected trend settings: CheckTrendAssistChanged compares TB variables against these
        /// integer values. Level and VolumeFlow are the value selections it expects per block for
        /// CSO applications, and Wert60s and Wert900s are the expected sample rates.
        /// </summary>
        private enum TrendValueSelOptionCombinedSewerOverflow { Level = 3, VolumeFlow = 19 }
        private enum TrendSamplerateSelOption15min { Wert60s = 60, Wert900s = 900 }
        private enum TrendModeSelOption { Normal = 0 }
        private enum TrendValueSelOptionSource { Value = 2 }
        private enum TrendTriggerDifferenceOption { Enabled = 1 }
        private enum TrendStartStopConditionSelOption { Wert0 = 0 }

        #region ApplicationWizard-Functions

        /// <summary>
        /// Zweikanalige Anwendungen: Funktion die bestimmt, welche nächste Assistentenseite betreten wird.
        /// </summary>
        /// <param name="arg">parameter object</param>
        /// <returns>true, if the page to check is the next page</returns>
        [DtmFunctionAttribute("Funktion die bestimmt, welche nächste Assistentenseite betreten wird.")]
        [UsedVariables("")]
        [UsedFunctions("IsMst3Available,IsAnalogChannel,AdjustmentUnitPageVisible,IsApplication2Visible,AdjustmentUnitPageVisible")]
        public bool ApplicationWizardBranchAction2Channel(DtmMethodArgument arg)
        {
            // Stays false unless the case for the current page matches ValueToCheck, so unknown
            // page names and ApplicationAssiFinal yield false for every candidate.
            bool bReturn = false;
            // A second argument built from the same variables, context and dictionary plus the
            // wizard's measurement-loop number. The CSO, density, pressurized-vessel and
            // current-input checks below are passed argMst2, while the channel and visibility
            // checks get arg unchanged.
            DtmMethodArgument argMst2 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, arg.WizardData.MeasurementLoopNo);

            // The outer switch keys on the page just completed. Each case compares ValueToCheck
            // with the page names allowed next, and some candidates are additionally gated by a
            // visibility helper so that page can be skipped.
            switch (arg.WizardData.Name)
            {
                case "MeasurementLoops":
                    // Example: with FbApplicationType 136 (CSO) only the candidate 2Ch-SensorCount
                    // returns true. Without CSO, two-channel or HART channels go to sensor
                    // selection and all others go straight to sensor characteristics.
                    if(IsCombinedSewerOverflow(argMst2))
                    {
                        bReturn = ("2Ch-SensorCount" == arg.ValueToCheck);
                    }
                    else if (IsTwoChannelType(arg) || IsHartChannel(arg))
                    {
                        bReturn = ("2Ch-MetSensorSelectionV2" == arg.ValueToCheck);
                    }
                    else
                    {
                        bReturn = ("2Ch-SensorCharacteristics" == arg.ValueToCheck);
                    }
                    break;

                // Same split as the non-CSO part of MeasurementLoops, reached after the sensor
                // count page.
                case "2Ch-SensorCount":
                    if (IsTwoChannelType(arg) || IsHartChannel(arg))
                    {
                        bReturn = ("2Ch-MetSensorSelectionV2" == arg.ValueToCheck);
                    }
                    else
                    {
                        bReturn = ("2Ch-SensorCharacteristics" == arg.ValueToCheck);
                    }
                    break;

                case "2Ch-MetSensorSelectionV2":
                    // Current-input loops continue with characteristics, and pressurized-vessel
                    // and density loops jump directly to the second sensor's selection. All other
                    // loops select the measured value first.
                    if (IsCurrentInput(argMst2))
                    {
                        bReturn = ("2Ch-SensorCharacteristics" == arg.ValueToCheck);
                    }
                    else if (IsPressurizedVessel(argMst2) || IsDensity(argMst2))
                    {
                        bReturn = ("2Ch-MetSensorSelectionV2-Mst2" == arg.ValueToCheck);
                    }
                    else
                    {
                        bReturn = ("2Ch-MetSensorValueSel" == arg.ValueToCheck);
                    }
                    break;

                case "2Ch-MetSensorValueSel":
                case "2Ch-SensorCharacteristics":
                    // Both first-sensor pages share this logic. Under CSO the unit page depends on
                    // AdjustmentUnitPageVisible and the adjustment page on the sensor count not
                    // being 2. The remaining candidate is the second sensor's characteristics page
                    // for analog channels, or its selection page otherwise.
                    if(IsCombinedSewerOverflow(argMst2))
                    {
                        if ("2Ch-AdjustmentUnit" == arg.ValueToCheck)
                            bReturn = (AdjustmentUnitPageVisible(arg));
                        else if ("2Ch-Adjustment" == arg.ValueToCheck)
                            bReturn = !IsTwoSensorCountApp(arg);
                        else
                            bReturn = IsAnalogChannel(arg) ? ("2Ch-SensorCharacteristics-Mst2" == arg.ValueToCheck) : ("2Ch-MetSensorSelectionV2-Mst2" == arg.ValueToCheck);
                    }
                    else if (IsDensity(argMst2))
                    {
                        // Density loops skip unit, adjustment and linearization for the first
                        // sensor.
                        bReturn = ("2Ch-MetSensorSelectionV2-Mst2" == arg.ValueToCheck);
                    }
                    else
                    {
                        // Non-CSO path: linearization is offered only when PageCh2CalcVisible
                        // allows it, and the analog check again picks between the two
                        // second-sensor pages.
                        if ("2Ch-AdjustmentUnit" == arg.ValueToCheck)
                            bReturn = (AdjustmentUnitPageVisible(arg));
                        else if ("2Ch-Linearization" == arg.ValueToCheck)
                            bReturn = PageCh2CalcVisible(arg);
                        else
                            bReturn = IsAnalogChannel(arg) ? ("2Ch-SensorCharacteristics-Mst2" == arg.ValueToCheck) : ("2Ch-MetSensorSelectionV2-Mst2" == arg.ValueToCheck);
                    }
                    break;

                case "2Ch-AdjustmentUnit":
                    // With CSO and exactly two sensors the adjustment page is refused, which
                    // leaves the second sensor's selection page as the only candidate that can be
                    // true.
                    if (IsCombinedSewerOverflow(argMst2))
                    {
                        if ("2Ch-Adjustment" == arg.ValueToCheck)
                            bReturn = !IsTwoSensorCountApp(arg);
                        else
                            bReturn = ("2Ch-MetSensorSelectionV2-Mst2" == arg.ValueToCheck);
                    }
                    else
                    {
                        // Non-CSO: any candidate other than these two returns false.
                        if ("2Ch-MetSensorSelectionV2-Mst2" == arg.ValueToCheck)
                            bReturn = (PageCh2Visible(arg));
                        else if ("2Ch-Linearization" == arg.ValueToCheck)
                            bReturn = (PageCh2CalcVisible(arg));
                    }
                    break;

                case "2Ch-Adjustment":
                    // CSO always continues with scaling. Elsewhere the second adjustment page is
                    // gated by PageCh2Visible and scaling by PageCh2CalcVisible.
                    if (IsCombinedSewerOverflow(argMst2))
                    {
                        bReturn = ("2Ch-Scaling" == arg.ValueToCheck);
                    }
                    else
                    {
                        if ("2Ch-Adjustment-Mst2" == arg.ValueToCheck)
                            bReturn = (PageCh2Visible(arg));
                        else if ("2Ch-Scaling" == arg.ValueToCheck)
                            bReturn = (PageCh2CalcVisible(arg));
                    }
                    break;

                case "2Ch-Scaling":
                    // For CSO, scaling leads to the flow linearization start of loop 2. Otherwise
                    // the wizard moves to the second sensor's characteristics page (analog) or its
                    // selection page.
                    if (IsCombinedSewerOverflow(argMst2))
                        bReturn = ("2Ch-FlowLinAssiStart-Mst2" == arg.ValueToCheck);
                    else
                        bReturn = IsAnalogChannel(arg) ? ("2Ch-SensorCharacteristics-Mst2" == arg.ValueToCheck) : ("2Ch-MetSensorSelectionV2-Mst2" == arg.ValueToCheck);
                    break;

                case "2Ch-Adjustment-Mst2":
                    // Reads FbApplicationType at arg.BlockNo, not through argMst2. Difference,
                    // flow, calc and CSO go to loop 2 scaling and automatic control to loop 3
                    // scaling; any other type, e.g. OPEN_CHANNEL (8), leaves every candidate
                    // false.
                    switch (arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt)
                    {
                        case (int)FbApplicationTypeValue.DIFFERENCE:
                        case (int)FbApplicationTypeValue.FLOW:
                        case (int)FbApplicationTypeValue.FLOWDIFFCALC:
                        case (int)FbApplicationTypeValue.CSO:
                            bReturn = ("2Ch-Scaling-Mst2" == arg.ValueToCheck);
                            break;

                        case (int)FbApplicationTypeValue.AUTOMATIC_CONTROL:
                            bReturn = ("2Ch-Scaling-Mst3" == arg.ValueToCheck);
                            break;
                    }
                    break;

                case "2Ch-MetSensorSelectionV2-Mst2":
                    // Mirrors the first-sensor selection page, but routes pressurized-vessel and
                    // density loops to their own loop-3 adjustment pages.
                    if (IsCurrentInput(argMst2))
                    {
                        bReturn = ("2Ch-SensorCharacteristics-Mst2" == arg.ValueToCheck);
                    }
                    else if (IsPressurizedVessel(argMst2))
                    {
                        bReturn = ("2Ch-AdjPressurizedVessel-Mst3" == arg.ValueToCheck);
                    }
                    else if (IsDensity(argMst2))
                    {
                        bReturn = ("2Ch-AdjDensity-Mst3" == arg.ValueToCheck);
                    }
                    else
                    {
                        bReturn = ("2Ch-MetSensorValueSel-Mst2" == arg.ValueToCheck);
                    }
                    break;

                case "2Ch-SensorCharacteristics-Mst2":
                case "2Ch-MetSensorValueSel-Mst2":
                    // For non-density loops the fallback candidate is the pressurized-vessel
                    // adjustment page, which returns true whatever the application type once none
                    // of the three gated names matches.
                    if (IsDensity(argMst2))
                    {
                        bReturn = ("2Ch-AdjDensity-Mst3" == arg.ValueToCheck);
                    }
                    else
                    {
                        if ("2Ch-AdjustmentUnit-Mst2" == arg.ValueToCheck)
                            bReturn = AdjustmentUnitPageVisible(arg);
                        else if ("2Ch-Adjustment" == arg.ValueToCheck)
                            bReturn = (PageCh2Visible(arg));
                        else if ("2Ch-Linearization-Mst2" == arg.ValueToCheck)
                            bReturn = (PageCh2CalcVisible(arg));
                        else
                            bReturn = ("2Ch-AdjPressurizedVessel-Mst3" == arg.ValueToCheck);
                    }
                    break;

                case "2Ch-AdjustmentUnit-Mst2":
                    // Only two candidates can be true here: 2Ch-Adjustment if PageCh2Visible
                    // allows it, and loop 2 linearization if PageCh2CalcVisible does.
                    if ("2Ch-Adjustment" == arg.ValueToCheck)
                        bReturn = PageCh2Visible(arg);
                    else if ("2Ch-Linearization-Mst2" == arg.ValueToCheck)
                        bReturn = PageCh2CalcVisible(arg);
                    break;

                case "Outputs_Relay_Monitoring":
                    // The weather-point page is offered only when CheckForWeatherPumpMode finds a
                    // pump relay of this loop with weather mode active. The switching-point page
                    // is always a valid candidate.
                    if ("Outputs_Relay_PumpWeatherPoint" == arg.ValueToCheck)
                        bReturn = CheckForWeatherPumpMode(arg);
                    else
                        bReturn = ("Outputs_Relay_SwitchingPoint" == arg.ValueToCheck);
                    break;

                case "Outputs_Relay_SwitchingPoint":
                    if ("Mst_Outputs_Relay" == arg.ValueToCheck)
                    {
                        // ItemNo is reset before the search because CheckForMstOutput starts after
                        // the item derived from ItemNo. The call also stores the relay block it
                        // finds in GenericAssistentItemNo.
                        arg.WizardData.ItemNo = "0";
                        bReturn = CheckForMstOutput(arg, "relais");
                    }
                    else
                        bReturn = ("ApplicationAssiFinal" == arg.ValueToCheck);
                    break;

                case "2Ch-Linearization":
                    // A stored type below 128 leads to the adjustment page, and 128 or more leads
                    // to the linearization assistant. The else branch of PostPageFlowLinAssiStart
                    // writes such values, e.g. 128 for block 1. The type is read at the
                    // measurement-loop number, not at arg.BlockNo.
                    if (arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", arg.WizardData.MeasurementLoopNo).ValueInt < 128)
                        bReturn = ("2Ch-Adjustment" == arg.ValueToCheck);
                    else
                        bReturn = "LinAssiStart" == arg.ValueToCheck;
                    break;

                case "2Ch-Linearization-Mst2":
                    // Same 128 threshold as 2Ch-Linearization, continuing to the loop 2 adjustment
                    // page.
                    if (arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", arg.WizardData.MeasurementLoopNo).ValueInt < 128)
                        bReturn = ("2Ch-Adjustment-Mst2" == arg.ValueToCheck);
                    else
                        bReturn = "LinAssiStart" == arg.ValueToCheck;
                    break;

                case "2Ch-Linearization-Mst3":
                    // Same 128 threshold, continuing to loop 3 scaling.
                    if (arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", arg.WizardData.MeasurementLoopNo).ValueInt < 128)
                        bReturn = ("2Ch-Scaling-Mst3" == arg.ValueToCheck);
                    else
                        bReturn = "LinAssiStart" == arg.ValueToCheck;
                    break;

                case "2Ch-Scaling-Mst2":
                    // CSO moves on to the totalizer page, while other applications go on to loop 3
                    // linearization.
                    if (IsCombinedSewerOverflow(argMst2))
                    {
                        bReturn = ("Totalizer" == arg.ValueToCheck);
                    }
                    else
                    {
                        bReturn = ("2Ch-Linearization-Mst3" == arg.ValueToCheck);
                    }
                    break;

                case "2Ch-Scaling-Mst3":
                    // Read once and switched on below. For the calculation types, totalizer
                    // visibility decides whether the display page follows or the relay search
                    // runs.
                    int FbApplicationValue = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;
                    switch (FbApplicationValue)
                    {
                        case (int)FbApplicationTypeValue.DIFFERENCE:
                        case (int)FbApplicationTypeValue.FLOW:
                        case (int)FbApplicationTypeValue.FLOWDIFFCALC:
                            // When FbTotalizerVisible is false, the answer comes from the relay
                            // search alone, which also records the found relay block in
                            // GenericAssistentItemNo.
                            if (FbTotalizerVisible(arg))
                                bReturn = ("2Ch-DisplayView-Mst3" == arg.ValueToCheck);
                            else
                            {
                                arg.WizardData.ItemNo = "0";
                                bReturn = CheckForMstOutput(arg, "relais");
                            }
                            break;

                        case (int)FbApplicationTypeValue.DENSITY:
                            bReturn = ("2Ch-DisplayView-Mst3" == arg.ValueToCheck);
                            break;

                        default:
                            // For the remaining application types the relay page is a candidate
                            // only if a relay output tied to this loop is found. The display page
                            // stays a candidate either way.
                            if ("2Ch-OutputsRelais-Mst3" == arg.ValueToCheck)
                            {
                                arg.WizardData.ItemNo = "0";
                                bReturn = CheckForMstOutput(arg, "relais");
                            }
                            else
                                bReturn = ("2Ch-DisplayView-Mst3" == arg.ValueToCheck);
                            break;
                    }
                    break;

                case "2Ch-OutputsRelais-Mst3":
                    // ItemNo is not reset here, so the search begins after the item derived from
                    // the current ItemNo.
                    if ("2Ch-OutputsRelais-Mst3" == arg.ValueToCheck)
                    {
                        bReturn = CheckForMstOutput(arg, "relais");
                    }
                    else
                        bReturn = ("2Ch-DisplayView-Mst3" == arg.ValueToCheck);
                    break;

                case "ApplicationAssiFinal":
                    break;
            }

            return bReturn;
        }


        /// <summary>
        /// Linearisierungsassistent  für Messstelle 1/2 (Einkanalanwendungen) vorbereiten
        /// </summary>
        /// <param name="arg">parameter object</param>
        [DtmFunctionAttribute("Linearisierungsassistent  für Messstelle 1/2 (Einkanalanwendungen) vorbereiten")]
        [UsedVariables("LinAssist_LinSelection,FbLinearisationTypeSel")]
        [UsedFunctions("")]
        public void PostPageFlowLinAssiStart(DtmMethodArgument arg)
        {
            // Loads the linearization data into a new storage object before the assistant's
            // selection variables are preset.
            LinearizationDataStorageV2 flowLinearizationDataStorage = new LinearizationDataStorageV2(arg);
            int readOk = flowLinearizationDataStorage.ReadVariablesFromLinearizationDocu();

            //GUI-TYPE ist generischer Messstellenassistent
            arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt = 4;

            //Grundeinstellungen für Assistent am Kanal 1
            InstanceVariable flowLinTypeSel = arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", arg.BlockNo);
            int LinTypeSel = flowLinTypeSel.ValueInt;

            // Types 3, 5, 6 and 8 are handed to the flow assistant as an open-channel type preset.
            // Any other value is replaced by BlockNo + 127, e.g. block 1 gives 128 and block 2
            // gives 129, which the linearization cases of the branch method route to LinAssiStart.
            if (IsStandardFlowLinType(LinTypeSel))
            {
                // These assistant variables are set through SetOnlineValue, whereas the FB type in
                // the else branch is assigned through ValueInt.
                arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").SetOnlineValue(1);
                arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").SetOnlineValue(flowLinTypeSel.ValueInt);
            }
            else
            {
                //Bestimmung des Linearisierungstypes bleibt dem Anwender vorbehalten - 128+X oder X?
                flowLinTypeSel.ValueInt = arg.BlockNo + 127;
            }
        }

        /// <summary>
        /// Linearisierungsassistent für Messstelle 2 (Zweikanalanwendungen) vorbereiten
        /// </summary>
        /// <param name="arg">parameter object</param>
        [DtmFunctionAttribute("Linearisierungsassistent für Messstelle 2 (Zweikanalanwendungen) vorbereiten")]
        [UsedVariables("LinAssist_LinSelection,FbLinearisationTypeSel")]
        [UsedFunctions("")]
        public void PostPageFlowLinAssiStartMst2(DtmMethodArgument arg)
        {
            //Messstelle 2 als Quellmessstelle
            int mstNo = 2;
            // Same sequence as PostPageFlowLinAssiStart, except the type is read from and written
            // to FB block 2 via mstNo. The value written in the else branch is still computed from
            // arg.BlockNo.
            LinearizationDataStorageV2 flowLinearizationDataStorage = new LinearizationDataStorageV2(arg);
            int readOk = flowLinearizationDataStorage.ReadVariablesFromLinearizationDocu();

            //GUI-TYPE ist generischer Messstellenassistent
            arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt = 4;

            //Grundeinstellungen für Assistent am Kanal 1
            InstanceVariable flowLinTypeSel = arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", mstNo);
            int LinTypeSel = flowLinTypeSel.ValueInt;

            if (IsStandardFlowLinType(LinTypeSel))
            {
                arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").SetOnlineValue(1);
                arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").SetOnlineValue(flowLinTypeSel.ValueInt);
            }
            else
            {
                //Bestimmung des Linearisierungstypes bleibt dem Anwender vorbehalten - 128+X oder X?
                flowLinTypeSel.ValueInt = arg.BlockNo + 127;
            }
        }

        /// <summary>
        /// linearization types which could be configurated by the general flow assistant.
        /// </summary>
        private bool IsStandardFlowLinType(int linTypeSel)
        {
            // Only these four selector values count as standard. Every other value, including 0
            // and anything from 128 up, returns false.
            switch (linTypeSel)
            {
                case 3:
                case 5:
                case 6:
                case 8:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Mögliche Ausgänge für den GenericAssistent ermitteln
        /// </summary>
        /// <param name="arg">parameter object</param>
        /// <param name="outputName">output type(current or relais) </param>
        [DtmFunctionAttribute("Mögliche Ausgänge für den GenericAssistent ermitteln")]
        [UsedVariables("MaxRelaisCount,MaxStromCount")]
        [UsedFunctions("ItemNoFromBlockNo,BlockNoFromItemNo,IsRelayPumpControl")]
        private bool CheckForMstOutput(DtmMethodArgument arg, string outputName)
        {
            // Output variables are named with the prefix "Ab", while block lookups use the
            // upper-case tag "AB".
            string blockTag = "Ab";
            bool bFlag = false;
            int maxCountNumber = 0;
            // ItemNo holds a block number as text, so int.Parse throws FormatException if it is
            // not numeric. The parsed number is mapped to an item index, and the loop below starts
            // after that index.
            int item = ItemNoFromBlockNo(int.Parse(arg.WizardData.ItemNo), blockTag.ToUpper(), arg.Context.DeviceTypeId);
            // Only "relais" and "current" set a limit. Any other name leaves maxCountNumber at 0,
            // so the loop does not run and the result is false.
            switch (outputName)
            {
                case "relais":
                    maxCountNumber = arg.Variables.GetVariable("MaxRelaisCount").ValueInt;
                    break;

                case "current":
                    maxCountNumber = arg.Variables.GetVariable("MaxStromCount").ValueInt;
                    break;
            }

            // Walks item indices from item + 1 up to the configured maximum and stops at the first
            // match. Example: item 2 with MaxRelaisCount 4 checks items 3 and 4 only.
            for (int i = item + 1; i <= maxCountNumber && !bFlag; i++)
            {
                int blockNo = BlockNoFromItemNo(i, blockTag.ToUpper(), outputName, arg.Context.DeviceTypeId);
                InstanceVariable sourceBlock = arg.Variables.GetVariable(blockTag + "SourceBlock", blockTag.ToUpper(), blockNo);
                // Blocks without an AbSourceBlock variable are skipped.
                if (sourceBlock != null)
                {
                    int sourceBlockItemNo = ItemNoFromBlockNo(sourceBlock.ValueInt, "FB", arg.Context.DeviceTypeId);
                    // An output qualifies if its source block maps to this measurement loop. In a
                    // two-channel application it also qualifies if it maps to any nonzero loop
                    // item.
                    if ((sourceBlockItemNo == arg.WizardData.MeasurementLoopNo) || (sourceBlockItemNo != 0 && IsTwoChannelApplication(arg)))
                    {
                        // Pump-control relays are excluded here; CheckForPumpMode is the search
                        // that selects those.
                        if (!IsRelayPumpControl(arg, blockNo))
                        {
                            bFlag = true;
                            // The block number, not the item index, is stored in
                            // GenericAssistentItemNo.
                            arg.Variables.GetVariable("GenericAssistentItemNo").ValueInt = blockNo;
                        }
                    }
                }
            }

            return bFlag;
        }

        /// <summary>
        /// Like the other application classifiers, reads FbApplicationType at arg.BlockNo and
        /// returns true only for OPEN_CHANNEL (8).
        /// </summary>
        [DtmFunctionAttribute("Ist Durchfluss Offenes Gerinne")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        private bool IsOpenFlowMeasurement(DtmMethodArgument arg)
        {
            InstanceVariable FbApplicationType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo);

            switch (FbApplicationType.ValueInt)
            {
                case (int)FbApplicationTypeValue.OPEN_CHANNEL:
                    return true;

                default:
                    return false;
            }
        }

        [DtmFunctionAttribute("Ist Durchfluss Offenes Gerinne")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        private bool IsRakeControl(DtmMethodArgument arg)
        {
            // Returns true only for AUTOMATIC_CONTROL (129).
            InstanceVariable FbApplicationType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo);

            switch (FbApplicationType.ValueInt)
            {
                case (int)FbApplicationTypeValue.AUTOMATIC_CONTROL:
                    return true;

                default:
                    return false;
            }
        }

        [DtmFunctionAttribute("Ist Druckbeaufschlagter Behälter")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        private bool IsPressurizedVessel(DtmMethodArgument arg)
        {
            // Returns true only for PRESSURIZED_VESSEL (128); the branch method calls it with
            // argMst2.
            InstanceVariable FbApplicationType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo);

            switch (FbApplicationType.ValueInt)
            {
                case (int)FbApplicationTypeValue.PRESSURIZED_VESSEL:
                    return true;

                default:
                    return false;
            }
        }

        [DtmFunctionAttribute("Ist Differenz/Summe/Mittelwert")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        private bool IsCalcDiff(DtmMethodArgument arg)
        {
            // Returns true only for DIFFERENCE (130); IsCalculation also accepts FLOW and
            // FLOWDIFFCALC.
            InstanceVariable FbApplicationType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo);

            switch (FbApplicationType.ValueInt)
            {
                case (int)FbApplicationTypeValue.DIFFERENCE:
                    return true;

                default:
                    return false;
            }
        }

        [DtmFunctionAttribute("Ist Differenz/Summe/Mittelwert")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        private bool IsCalculation(DtmMethodArgument arg)
        {
            // Accepts the three calculation types that the branch method also groups on the loop 3
            // scaling page. CSO is not among them.
            InstanceVariable FbApplicationType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo);

            switch (FbApplicationType.ValueInt)
            {
                case (int)FbApplicationTypeValue.DIFFERENCE:
                case (int)FbApplicationTypeValue.FLOW:
                case (int)FbApplicationTypeValue.FLOWDIFFCALC:
                    return true;

                default:
                    return false;
            }
        }

        [DtmFunctionAttribute("Ist Anwendung Brunnen")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        private bool IsWell(DtmMethodArgument arg)
        {
            // Returns true only for WELL (9).
            InstanceVariable FbApplicationType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo);

            switch (FbApplicationType.ValueInt)
            {
                case (int)FbApplicationTypeValue.WELL:
                    return true;

                default:
                    return false;
            }
        }

        [DtmFunctionAttribute("Ist Anwendung Regenüberlaufbecken")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        public bool IsCombinedSewerOverflow(DtmMethodArgument arg)
        {
            // Returns true only for CSO (136); the branch method uses it with argMst2 to pick the
            // CSO page path.
            InstanceVariable FbApplicationType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo);

            switch (FbApplicationType.ValueInt)
            {
                case (int)FbApplicationTypeValue.CSO:
                    return true;

                default:
                    return false;
            }
        }

        [DtmFunctionAttribute("Ist Anwendung Dichte")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        public bool IsDensity(DtmMethodArgument arg)
        {
            // Returns true only for DENSITY (133).
            InstanceVariable FbApplicationType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo);

            switch (FbApplicationType.ValueInt)
            {
                case (int)FbApplicationTypeValue.DENSITY:
                    return true;

                default:
                    return false;
            }
        }

        [DtmFunctionAttribute("Anwendung Regenüberlaufbecken: Sind 2 Sensoren eingebaut?")]
        [UsedVariables("SensorCounts")]
        [UsedFunctions("")]
        private bool IsTwoSensorCountApp(DtmMethodArgument arg)
        {
            // Reads the global SensorCounts rather than a block variable. Any count other than
            // exactly 2, including 0 or 1, returns false.
            return arg.Variables.GetVariable("SensorCounts").ValueInt == 2;
        }

        [DtmFunctionAttribute("Ist Sensortyp Hydrostatik oder Differenzdruck")]
        [UsedVariables("FbSensorType")]
        [UsedFunctions("")]
        private bool IsSensorTypePressure(DtmMethodArgument arg)
        {
            // Reads FbSensorType of arg.BlockNo once per comparison. Returns true for the Bar or
            // Dif sensor types of BlockDefFB and false for all others.
            if (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == (int)BlockDefFB.SensorTypes.Bar ||
                arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == (int)BlockDefFB.SensorTypes.Dif)
            {
                return true;
            }
            else
                return false;
        }

        [DtmFunctionAttribute("Ist für die ausgewählte Anwendung ein Summenzähler vorhanden")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        private bool CheckForTotalizer(DtmMethodArgument arg)
        {
            // Only OPEN_CHANNEL counts as having a totalizer here, so CSO and the calculation
            // types return false.
            InstanceVariable FbApplicationType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo);

            switch (FbApplicationType.ValueInt)
            {
                case (int)FbApplicationTypeValue.OPEN_CHANNEL:
                    return true;

                default:
                    return false;
            }
        }

        [DtmFunctionAttribute("Mögliche Ausgänge für den GenericAssistent ermitteln")]
        [UsedVariables("MaxRelaisCount,MaxStromCount")]
        [UsedFunctions("ItemNoFromBlockNo,BlockNoFromItemNo,IsRelayPumpControl")]
        private bool CheckForPumpMode(DtmMethodArgument arg)
        {
            // Without wizard data, the loop number comes from AbSourceBlock of arg.BlockNo, the
            // source of the relay being edited.
            int measurementLoopNo = 0;
            if (arg.WizardData != null)
                measurementLoopNo = arg.WizardData.MeasurementLoopNo;
            else
            {
                measurementLoopNo = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt;
            }

            string blockTag = "Ab";
            int maxRelaisCount = arg.Variables.GetVariable("MaxRelaisCount").ValueInt;
            // Scans relay items from 1 and returns at the first pump-control relay whose
            // AbSourceBlock equals the loop number, storing its block number in
            // GenericAssistentItemNo. Unlike CheckForMstOutput, the source value is compared
            // directly without ItemNoFromBlockNo. With MaxRelaisCount 0 it returns false at once.
            for (int i = 1; i <= maxRelaisCount; i++)
            {
                int blockNo = BlockNoFromItemNo(i, blockTag.ToUpper(), "relais", arg.Context.DeviceTypeId);
                InstanceVariable sourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", blockNo);
                if (sourceBlock != null)
                {
                    if (IsRelayPumpControl(arg, blockNo) && sourceBlock.ValueInt == measurementLoopNo)
                    {
                        arg.Variables.GetVariable("GenericAssistentItemNo").ValueInt = blockNo;
                        return true;
                    }
                }
            }
            return false;
        }

        [DtmFunctionAttribute("Mögliche Ausgänge für den GenericAssistent ermitteln")]
        [UsedVariables("MaxRelaisCount,MaxStromCount")]
        [UsedFunctions("ItemNoFromBlockNo,BlockNoFromItemNo,IsRelayPumpControl")]
        private bool CheckForWeatherPumpMode(DtmMethodArgument arg)
        {
            // Loop number is chosen the same way as in CheckForPumpMode.
            int measurementLoopNo = 0;
            if (arg.WizardData != null)
                measurementLoopNo = arg.WizardData.MeasurementLoopNo;
            else
            {
                measurementLoopNo = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt;
            }

            string blockTag = "Ab";
            int maxRelaisCount = arg.Variables.GetVariable("MaxRelaisCount").ValueInt;
            // Returns true if any pump-control relay of this loop has AbPumpWeatherActive equal to
            // 1. The scan continues past relays without it, and nothing is written.
            for (int i = 1; i <= maxRelaisCount; i++)
            {
                int blockNo = BlockNoFromItemNo(i, blockTag.ToUpper(), "relais", arg.Context.DeviceTypeId);
                InstanceVariable sourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", blockNo);
                if (sourceBlock != null)
                {
                    if (IsRelayPumpControl(arg, blockNo) && sourceBlock.ValueInt == measurementLoopNo)
                    {
                        if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", blockNo).ValueInt == 1)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }


        [DtmFunctionAttribute("Überprüfung der eingestellten Trendkurven")]
        [UsedVariables("")]
        [UsedFunctions("")]
        private bool CheckTrendAssistChanged(DtmMethodArgument arg)
        {
            // bFlag only changes from false to true. Each check keeps it when the value equals the
            // expected setting and sets it otherwise, so the result is true if any checked value
            // of trend blocks 0 to 2 differs.
            bool bFlag = false;

            for (int i = 0; i < 3; i++)
            {
                // The application type is read on each pass, and only CSO adds per-block checks.
                // Example: block 0 must have source 1, Level (3) and 900 s; blocks 1 and 2 need
                // source 2 at 60 s, with Level and VolumeFlow (19) respectively.
                switch (arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt)
                {
                    case (int)FbApplicationTypeValue.CSO:
                        switch (i)
                        {
                            case 0:
                                bFlag = arg.Variables.GetVariable("TrendSourceBlock", "TB", i).ValueInt == 1 ? bFlag : true;
                                bFlag = arg.Variables.GetVariable("TrendValueSel", "TB", i).ValueInt == (int)TrendValueSelOptionCombinedSewerOverflow.Level ? bFlag : true;
                                bFlag = arg.Variables.GetVariable("TrendSamplerateSel", "TB", i).ValueInt == (int)TrendSamplerateSelOption15min.Wert900s ? bFlag : true;
                                break;

                            case 1:
                                bFlag = arg.Variables.GetVariable("TrendSourceBlock", "TB", i).ValueInt == 2 ? bFlag : true;
                                bFlag = arg.Variables.GetVariable("TrendValueSel", "TB", i).ValueInt == (int)TrendValueSelOptionCombinedSewerOverflow.Level ? bFlag : true;
                                bFlag = arg.Variables.GetVariable("TrendSamplerateSel", "TB", i).ValueInt == (int)TrendSamplerateSelOption15min.Wert60s ? bFlag : true;
                                break;

                            case 2:
                                bFlag = arg.Variables.GetVariable("TrendSourceBlock", "TB", i).ValueInt == 2 ? bFlag : true;
                                bFlag = arg.Variables.GetVariable("TrendValueSel", "TB", i).ValueInt == (int)TrendValueSelOptionCombinedSewerOverflow.VolumeFlow ? bFlag : true;
                                bFlag = arg.Variables.GetVariable("TrendSamplerateSel", "TB", i).ValueInt == (int)TrendSamplerateSelOption15min.Wert60s ? bFlag : true;
                                break;
                        }
                        break;
                }
                // These checks apply to every trend block regardless of application. Each block
                // must be active in normal mode with the value source and difference trigger set,
                // start and stop conditions off with threshold 0, no stop when full, and
                // TrendMaxMemory equal to 33.
                bFlag = arg.Variables.GetVariable("TrendActive", "TB", i).ValueInt == (int)DtmConstV2.BOOL_TRUE ? bFlag : true;
                bFlag = arg.Variables.GetVariable("TrendModeSel", "TB", i).ValueInt == (int)TrendModeSelOption.Normal ? bFlag : true;
                bFlag = arg.Variables.GetVariable("TrendSourceType", "TB", i).ValueInt == (int)TrendValueSelOptionSource.Value ? bFlag : true;
                bFlag = arg.Variables.GetVariable("TrendTriggerDifference", "TB", i).ValueInt == (int)TrendTriggerDifferenceOption.Enabled ? bFlag : true;
                bFlag = arg.Variables.GetVariable("TrendStartConditionSel", "TB", i).ValueInt == (int)TrendStartStopConditionSelOption.Wert0 ? bFlag : true;
                bFlag = arg.Variables.GetVariable("TrendStartConditionThreshold", "TB", i).ValueInt == 0 ? bFlag : true;
                bFlag = arg.Variables.GetVariable("TrendStartConditionEnabled", "TB", i).ValueInt == (int)DtmConstV2.BOOL_FALSE ? bFlag : true;
                bFlag = arg.Variables.GetVariable("TrendStopConditionSel", "TB", i).ValueInt == (int)TrendStartStopConditionSelOption.Wert0 ? bFlag : true;
                bFlag = arg.Variables.GetVariable("TrendStopConditionThreshold", "TB", i).ValueInt == 0 ? bFlag : true;
                bFlag = arg.Variables.GetVariable("TrendStopConditionEnabled", "TB", i).ValueInt == (int)DtmConstV2.BOOL_FALSE ? bFlag : true;
                bFlag = arg.Variables.GetVariable("TrendStopIfFull", "TB", i).ValueInt == (int)DtmConstV2.BOOL_FALSE ? bFlag : true;
                bFlag = arg.Variables.GetVariable("TrendMaxMemory", "TB", i).ValueInt == 33 ? bFlag : true;
            }
            return bFlag;
        }

        [DtmFunctionAttribute("Prüft, ob die Lin-Kurve von einer anderen Messstelle übernommen werden kann")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool CheckForLinearizationCopyMst(DtmMethodArgument arg)
        {
            // Block 3 never copies. Block 1 looks at loop 2, and every other block looks at loop
            // 1.
            if (arg.BlockNo != 3)
            {
                int mstNo = (arg.BlockNo == 1) ? 2 : 1;
                // A copy is possible when the partner's type equals 127 + partner number. Example:
                // block 1 returns true if FB 2 holds 129, and block 2 if FB 1 holds 128.
                int flowLinTargetType = 127 + mstNo;
                int flowLinSensorType = arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", mstNo).ValueInt;
                if (flowLinTargetType == flowLinSensorType)
                    return true;
            }
            return
                false;
        }

        [DtmFunctionAttribute("Ausgewählte Einheit übernehmen")]
        [UsedVariables("FbUnitSel,AdjustmentUnit")]
        [UsedFunctions("")]
        public void PostPageAdjustmentUnit(DtmMethodArgument arg)
        {
            // In assistant mode for two-channel one-sensor applications, loop 1's unit governs
            // both loops. Its format is recomputed, then the unit and a freshly computed format
            // are written to loop 2.
            if ((arg.AssistantMode) && IsTwoChannelOneSensorApp(arg))
            {
                //Einheit von Messstelle 1 übernehmen
                arg.Variables.GetVariable("FbAdjustFormat", "FB", 1).SetOfflineValue(FormatInfo(arg, arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt, (int)DtmConstV2.ALLOWED_POINTS_ADJUST));
                if (arg.AssistantMode)
                {
                    arg.Variables.GetVariable("FbUnitSel", "FB", 2).SetOfflineValue(arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt);
                    arg.Variables.GetVariable("FbAdjustFormat", "FB", 2).SetOfflineValue(FormatInfo(arg, arg.Variables.GetVariable("FbUnitSel", "FB", 2).ValueInt, (int)DtmConstV2.ALLOWED_POINTS_ADJUST));
                }
            }
            else
            {
                // Otherwise only the current block's format is derived from its own unit, with
                // ALLOWED_POINTS_ADJUST (3) passed to FormatInfo.
                arg.Variables.GetVariable("FbAdjustFormat", "FB", arg.BlockNo).SetOfflineValue(FormatInfo(arg, arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt, (int)DtmConstV2.ALLOWED_POINTS_ADJUST));
            }
        }

        [DtmFunctionAttribute("Ausgewählte Einheit in 2.Messstelle übernehmen")]
        [UsedVariables("FbUnitSel,AdjustmentUnit")]
        [UsedFunctions("")]
        public void PostPage2ChMetSensorValueSel(DtmMethodArgument arg)
        {
            // Copies unit and format unchanged from loop 1 to loop 2 without calling FormatInfo.
            // Outside assistant mode, or for other applications, nothing changes.
            if ((arg.AssistantMode) && IsTwoChannelOneSensorApp(arg))
            {
                //Einheit von Messstelle 1 übernehmen
                arg.Variables.GetVariable("FbUnitSel", "FB", 2).SetOfflineValue(arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt);
                arg.Variables.GetVariable("FbAdjustFormat", "FB", 2).SetOfflineValue(arg.Variables.GetVariable("FbAdjustFormat", "FB", 1).ValueInt);
            }
        }

        [DtmFunctionAttribute("1.Relais der Pumpensteuerung wird auf alle anderen übertragen (Assistent: Seite Pumpensteuerung einrichten)")]
        [UsedVariables("MaxRelaisCount,AbRelaisModeLocalSel,AbRelaisOperationMode,AbPumpWeatherActive,AbPumpWeatherRelay")]
        [UsedFunctions("IsRelayPumpControl")]
        public void PostPageOutputsRelayPump(DtmMethodArgument arg)
        {
            // ItemNo is parsed as an AB block number, and its source block identifies which pump
            // relays belong together.
            int item = int.Parse(arg.WizardData.ItemNo);
            int relayBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", item).ValueInt;
            // Read before the loop because the loop may overwrite AbPumpWeatherActive on this same
            // block when it reaches the item itself.
            int relayWeatherPumpActive = arg.Variables.GetVariable("AbPumpWeatherActive", "AB", item).ValueInt;
            int maxRelaisCount = arg.Variables.GetVariable("MaxRelaisCount").ValueInt;
            for (int i = 1; i <= maxRelaisCount; i++)
            {
                int blockNo = BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);
                // Every pump-control relay with the same source receives the item's mode selection
                // and group, including the item itself.
                if (IsRelayPumpControl(arg, blockNo) && (arg.Variables.GetVariable("AbSourceBlock", "AB", blockNo).ValueInt == relayBlock))
                {
                    arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockNo).SetOfflineValue(arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", item).ValueInt);

                    arg.Variables.GetVariable("AbRelaisGroup", "AB", blockNo).SetOfflineValue(arg.Variables.GetVariable("AbRelaisGroup", "AB", item).ValueInt);

                    // At most one relay gets weather mode. If the item had it active, only the
                    // relay whose item index i equals AbPumpWeatherRelay gets 1; e.g. a value of 2
                    // sets relay item 2 and clears the others. Otherwise all are cleared.
                    int relayWeatherPumpValue = (int)DtmConstV2.BOOL_FALSE;
                    if (relayWeatherPumpActive == 1)
                    {
                        if (arg.Variables.GetVariable("AbPumpWeatherRelay").ValueInt == i)
                            relayWeatherPumpValue = (int)DtmConstV2.BOOL_TRUE;
                    }
                    arg.Variables.GetVariable("AbPumpWeatherActive", "AB", blockNo).SetOfflineValue(relayWeatherPumpValue);

                    // Local selection and operation mode are copied only to the other relays,
                    // since the item is where these values come from.
                    if ((blockNo != item) && IsRelayPumpControl(arg, blockNo))
                    {
                        arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", blockNo).SetOfflineValue(arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", item).ValueInt);
                        arg.Variables.GetVariable("AbRelaisOperationMode", "AB", blockNo).SetOfflineValue(arg.Variables.GetVariable("AbRelaisOperationMode", "AB", item).ValueInt);
                    }
                }
            }
        }

        [DtmFunctionAttribute("1.Relais der Pumpensteuerung wird auf alle Relais der gleichen Messstelle übertragen (Assistent: Seite Pumpenüberwachung)")]
        [UsedVariables("MaxRelaisCount,AbRelaisModeLocalSel,AbRelaisOperationMode,AbPumpWeatherActive,AbPumpWeatherRelay")]
        [UsedFunctions("IsRelayPumpControl")]
        public void PostPageOutputsRelayMonitoring(DtmMethodArgument arg)
        {
            // Groups relays by source block as PostPageOutputsRelayPump does, but skips the item
            // itself and copies only the monitoring settings.
            int item = int.Parse(arg.WizardData.ItemNo);
            int relayBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", item).ValueInt;
            int maxRelaisCount = arg.Variables.GetVariable("MaxRelaisCount").ValueInt;
            for (int i = 1; i <= maxRelaisCount; i++)
            {
                int blockNo = BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);
                if ((blockNo != item) && IsRelayPumpControl(arg, blockNo) && (arg.Variables.GetVariable("AbSourceBlock", "AB", blockNo).ValueInt == relayBlock))
                {
                    arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", blockNo).SetOfflineValue(arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", item).ValueInt);
                    // The forcing time is copied as a double, and the other five settings as
                    // integers.
                    arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", blockNo).SetOfflineValue(arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", item).ValueDbl);
                    arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", blockNo).SetOfflineValue(arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", item).ValueInt);
                    arg.Variables.GetVariable("AbPumpMonitoringDevice", "AB", blockNo).SetOfflineValue(arg.Variables.GetVariable("AbPumpMonitoringDevice", "AB", item).ValueInt);
                    arg.Variables.GetVariable("AbPumpMonitoringTime", "AB", blockNo).SetOfflineValue(arg.Variables.GetVariable("AbPumpMonitoringTime", "AB", item).ValueInt);
                    arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", blockNo).SetOfflineValue(arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", item).ValueInt);
                }
            }
        }


        [DtmFunctionAttribute("Lokaler Parameter AdjustmentUnit richtig vorbelegen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PrePageAdjustemntAssiPressurizedVessel(DtmMethodArgument arg)
        {
            // Presets the overpressure unit and maximum from loop 1's unit selection and physical
            // adjustment maximum.
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            arg.Variables.GetVariable("OverpressureUnit").ValueInt = arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt;
            arg.Variables.GetVariable("OverpressureMax").ValueDbl = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 1).ValueDbl;
        }
        #endregion
    }
}
