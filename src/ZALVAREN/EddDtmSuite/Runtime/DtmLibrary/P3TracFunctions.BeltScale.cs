/*
 * Supplies the device-specific callbacks for a belt scale measurement device. They cover reset
 * jobs, simulation, the zero-rate timestamp, the static and dynamic belt scale adjustment wizard,
 * linearization comments and the proof test assistant. Every method works only through named
 * instance variables in arg.Variables or devData, reading them and setting offline, online or raw
 * values. That variable set is the only shared state, and it links the methods in pairs.
 * ResetInformationXml builds the XML whose id attribute ResetQuestionText parses. SetNewDate
 * writes the seconds timestamp that PostReadBeltScaleZeroAdjustmentTimestamp turns back into a
 * display date. ProofAssistBranchAction stores the wizard page name that
 * ProofAssistProofTestFalseLabelId uses to pick its message.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

using UnitList = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// für die neue Device-Description
    /// </summary>
    /// <remarks>
    /// Bei Änderungen in dieser Klasse bitte unbedingt auch die Klasse 'P3Functions' pflegen und umgekehrt
    /// </remarks>
    public partial class P3TracFunctions : P3Functions
    {
        /// <summary>
        /// Funktion, welche eine XML-Struktur mit Infos für den Reset-Job liefert
        /// </summary>
        [DtmFunction("XML Info für Reset-Job")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string ResetInformationXml(string resetTypeStr, DtmContext context)
        {
            // Defaults: writeItem is 1 and the upload flag is 0, and the ranges that need
            // something else overwrite them.
            int upload = 0;
            int writeItem = 1;
            // int.Parse throws on text that is not an integer, so callers must pass a numeric
            // reset code.
            int resetType = int.Parse(resetTypeStr);
            int vvo3Index = 0;

            // The ranges are tested from the highest bound down, so each code falls into exactly
            // one branch. Reordering the checks would let a low bound such as 1000 capture codes
            // meant for the higher branches.
            if (resetType > 8001)
            {
                upload = Vvo3IndexNo(Vvo3Struct.SignalProcessingReset, context.DeviceTypeId);
                // Codes above 8001 carry the item number as an offset. For example, 8004 selects
                // the signal processing reset with writeItem 3.
                writeItem = resetType - 8001;
            }
            else if (resetType > 8000)
            {
                upload = Vvo3IndexNo(Vvo3Struct.HART_ResetConfigurationChanged, context.DeviceTypeId);
                writeItem = 1;
            }
            else if (resetType > 7000)
            {
                upload = Vvo3IndexNo(Vvo3Struct.EventStorageReset, context.DeviceTypeId);
                writeItem = 1;
            }
            else if (resetType > 4000)
            {
                // The switch works on the code minus one, so 5001 selects case 5000 and 5010
                // selects case 5009. A code in the range 4001 to 7000 that matches no case leaves
                // upload at 0.
                switch (resetType - 1)
                {
                    case 5000:
                        upload = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxElectronicTemperature, context.DeviceTypeId);
                        break;
                    case 5020:
                        upload = Vvo3IndexNo(Vvo3Struct.MinMax_CountrateResetUser, context.DeviceTypeId);
                        break;
                    case 5021:
                        upload = Vvo3IndexNo(Vvo3Struct.MinMax_PmtTemperatureResetUser, context.DeviceTypeId);
                        break;
                    case 5022:
                        upload = Vvo3IndexNo(Vvo3Struct.MinMax_HighVoltageResetUser, context.DeviceTypeId);
                        break;
                    case 5023:
                        upload = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxSensorInputVoltage, context.DeviceTypeId);
                        break;
                    case 5009:
                        upload = Vvo3IndexNo(Vvo3Struct.Warmstart, context.DeviceTypeId);
                        break;
                }

                // The single resets in this range all write item 1, whichever case matched.
                writeItem = 1;
            }
            else if (resetType > 3000)
            {
                upload = Vvo3IndexNo(Vvo3Struct.TrendReset, context.DeviceTypeId);
                // For example, 3005 gives the trend reset with writeItem 5 and an upload flag of
                // 1. The linearization range works the same way with 2000 subtracted, and the
                // parameter range with 1000 subtracted and flag 2.
                writeItem = resetType - 3000;
                vvo3Index = 1;
            }
            else if (resetType > 2000)
            {
                upload = Vvo3IndexNo(Vvo3Struct.ResetLinearizationCurve, context.DeviceTypeId);
                writeItem = resetType - 2000;
                vvo3Index = 1;
            }
            else if (resetType > 1000)
            {
                upload = Vvo3IndexNo(Vvo3Struct.ParameterReset, context.DeviceTypeId);
                writeItem = resetType - 1000;
                vvo3Index = 2;
            }
            else
            {
                // Codes of 1000 or less produce no reset job, and the caller receives an empty
                // string instead of XML.
                return "";
            }

            // The index attribute receives the Vvo3IndexNo result held in upload, and the upload
            // attribute receives vvo3Index. The id attribute keeps the raw code for
            // ResetQuestionText to parse.
            return string.Format("<reset index=\"{0}\" value=\"{1}\" id=\"{2}\" upload=\"{3}\"/>", upload, writeItem, resetType, vvo3Index);
        }

        /// <summary>
        /// Funktion, welche den Anzeigetext für die Sicherheitsabfrage liefert, evtl. also von der Art des Resets abhängt
        /// </summary>
        [DtmFunction("Text für Sicherheitsabfrage vor Reset")]
        [UsedVariables("SubDeviceType")]
        [UsedFunctions("")]
        public override string ResetQuestionText(string resetInfo, InstanceVariables devData, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary, DtmContext context)
        {
            XmlDocument xdoc = new XmlDocument();
            // resetInfo is expected to be the XML element produced by ResetInformationXml. LoadXml
            // throws on malformed input.
            xdoc.LoadXml(resetInfo);

            int id = int.Parse(xdoc.DocumentElement.GetAttribute("id"));

            // This mirrors the minus-one shift in ResetInformationXml, so code 5001 matches case
            // 5000 here as well. Codes above 7000 are shifted too, and they land in the default
            // text.
            if (id > 4000)
                id--;

            string rc = "";

            // The temperature and min/max resets share one confirmation text, the warm start gets
            // its own, and every other reset uses the default text.
            switch (id)
            {
                case 5000:
                    rc = dictionary.Text("textA_sId_130610_133213");
                    break;
                case 5020:
                case 5021:
                case 5022:
                case 5023:
                    rc = dictionary.Text("textA_sId_130610_133213");
                    break;
                case 5009:
                    rc = dictionary.Text("textA_sId_140206_094936");
                    break;
                default:
                    rc = dictionary.Text("textB_sId_243");
                    break;
            }

            return rc;
        }

        /// <summary>
        /// Funktion für PostEdit des Applikations-Schalter, welcher den LocalWert übernimmt
        /// </summary>
        [DtmFunction("Lokaler Parameter 'Anwendung' in Geräteparameter übernehmen")]
        [UsedVariables("Measurement_Application_ApplicationSelect,MeasurementApplicationLocal")]
        [UsedFunctions("")]
        public bool PostEditMeasurementApplicationLocal(DtmMethodArgument arg)
        {
            // Copies the local application choice into the device parameter as an offline value.
            // The method always reports success.
            arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").SetOfflineValue(arg.Variables.GetVariable("MeasurementApplicationLocal").ValueInt);
            return true;
        }

        /// <summary>
        /// Funktion liefert Einheit entsprechend der gewählten Masseinheit
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("UnitGroup_ScalingUnitGroup,Measurement_Scaling_ScalingUnit")]
        [UsedFunctions("ScalingUnitsList")]
        public override void PostEditScalingUnitGroup(DtmMethodArgument arg)
        {
            // After the unit group changes, the scaling unit is reset to the first entry of that
            // group's list. This requires ScalingUnitsList to return at least one item.
            SelectionList selList = ScalingUnitsList(arg, arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").ValueInt);
            arg.Variables.GetVariable("Measurement_Scaling_ScalingUnit").SetOfflineValue(selList.Items[0].NumValue);
        }

        /// <summary>
        /// PostEdit Funktion für die BeltScale Nullrate (in g)
        /// </summary>
        [DtmFunction("Beim Ändern der BeltScale Nullrate soll das Datum neu gesetzt werden")]
        [UsedVariables("")]
        [UsedFunctions("SetNewDate")]
        public void PostEditBeltScaleZeroAdjustmentCountrate(DtmMethodArgument arg)
        {
            SetNewDate(arg);
        }

        /// <summary>
        /// Funktion liefert Einheit entsprechend des gewählten NAMUR-Alarmzustands
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("Diagnosis_XrayAlarmNamurStateCategory_Category")]
        [UsedFunctions("")]
        public void PostEditCurrentOutputDithering(DtmMethodArgument arg)
        {
            // Sets the NAMUR category to the first entry of XrayAlarmNamurStateList. This requires
            // the list to be non-empty.
            SelectionList selList = XrayAlarmNamurStateList(arg);
            arg.Variables.GetVariable("Diagnosis_XrayAlarmNamurStateCategory_Category").SetOfflineValue((selList.Items)[0].NumValue);
        }

        /// <summary>
        /// Funktion liefert Wert für Simulation
        /// </summary>
        public override int GetDefaultSimulation(DtmMethodArgument arg)
        {
            // Returns a fixed value whatever arg holds.
            return 31;
        }

        /// <summary>
        /// Funktion für Post-Edit des Simulationsumfangs
        /// </summary>
        [DtmFunction("Post Edit für die Auswahl des Simulationswertes")]
        [UsedVariables("Simulation_MeasuredValueSelection,Level_SimulationScaling_Value,MainCurrentOutput_Simulation_Value,Simulation_Temperature_Value,SecondCurrentOutput_Simulation_Value,SensorInputVoltageSimulation_Value,Simulation_PmtCounts_Value,Simulation_ProcessValue_Value,Simulation_PmtTemperature_Value,PA_FB1_Simulate_Value,FF_FB1_Simulate_SimulateValue,PA_FB2_Simulate_Value,FF_FB2_Simulate_SimulateValue,PA_FB3_Simulate_Value,FF_FB3_Simulate_SimulateValue")]
        [UsedFunctions("GetMeasuredValueVariable")]
        public void PostEditSimulationEnabled(DtmMethodArgument arg)
        {
            // The bus type comes from the device type id and decides later whether the PA or the
            // FF function block variables are used.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = subDeviceId.BusType;

            int selectedMeasValue = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
            // Returns null for selections it does not map, and the method then changes nothing.
            InstanceVariable measuredValueVar = GetMeasuredValueVariable(arg, selectedMeasValue, busType);
            if (measuredValueVar != null)
            {
                // The current value is copied only when the source variable is fully loaded, so a
                // partial read never seeds the simulation value.
                if (measuredValueVar.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    double value = measuredValueVar.ValueDbl;
                    // The switch compares the selection as a string. Each case copies the live
                    // measured value into the matching simulation variable as its start value.
                    switch (selectedMeasValue.ToString())
                    {
                        case "3":
                            arg.Variables.GetVariable("Level_SimulationScaling_Value").SetOfflineValue(value);
                            break;
                        case "4":
                            arg.Variables.GetVariable("MainCurrentOutput_Simulation_Value").SetOfflineValue(value);
                            break;
                        case "5":
                            arg.Variables.GetVariable("Simulation_Temperature_Value").SetOfflineValue(value);
                            break;
                        case "6":
                            arg.Variables.GetVariable("Simulation_Level_Value").SetOfflineValue(value);
                            break;
                        case "20":
                            arg.Variables.GetVariable("SecondCurrentOutput_Simulation_Value").SetOfflineValue(value);
                            break;
                        case "30":
                            arg.Variables.GetVariable("SensorInputVoltageSimulation_Value").SetOfflineValue(value);
                            break;
                        case "31":
                            arg.Variables.GetVariable("Simulation_PmtCounts_Value").SetOfflineValue(value);
                            break;
                        case "32":
                            arg.Variables.GetVariable("Simulation_ProcessValue_Value").SetOfflineValue(value);
                            break;
                        case "33":
                            arg.Variables.GetVariable("Simulation_PmtTemperature_Value").SetOfflineValue(value);
                            break;
                        case "7":
                            // Function block selections 7, 8 and 9 use the PA variables when the
                            // bus type is pb and the FF variables for every other bus type.
                            // GetMeasuredValueVariable makes the same choice for the source.
                            if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                                arg.Variables.GetVariable("PA_FB1_Simulate_Value").SetOfflineValue(value);
                            else
                                arg.Variables.GetVariable("FF_FB1_Simulate_SimulateValue").SetOfflineValue(value);
                            break;
                        case "8":
                            if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                                arg.Variables.GetVariable("PA_FB2_Simulate_Value").SetOfflineValue(value);
                            else
                                arg.Variables.GetVariable("FF_FB2_Simulate_SimulateValue").SetOfflineValue(value);
                            break;
                        case "9":
                            if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                                arg.Variables.GetVariable("PA_FB3_Simulate_Value").SetOfflineValue(value);
                            else
                                arg.Variables.GetVariable("FF_FB3_Simulate_SimulateValue").SetOfflineValue(value);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Bestimmt welche Messwert-Variable anzeigt wird.
        /// </summary>
        [DtmFunction("")] [UsedVariables("Measurement_ScaledValue_Value,MainCurrentValue_Value,ElectronicTemperatureValue_Value,SecondCurrent_Value_Value,SensorInputVoltage_Value,SigProc_CountrateFiltered_Value,Measurement_ProcessValue_Value,SigProc_PmtTemperature_Value,PA_FB1_Out_Value,FF_FB1_Out_Value,PA_FB2_Out_Value,FF_FB2_Out_Value,PA_FB3_Out_Value,FF_FB3_Out_Value")] [UsedFunctions("")]
        private InstanceVariable GetMeasuredValueVariable(DtmMethodArgument arg, int selectionId, ZalvarenSubDeviceId.BusTypes busType)
        {
            // Maps a measured value selection to the variable that holds its current value,
            // following the same numbering as PostEditSimulationEnabled.
            switch (selectionId)
            {
                case 3:
                    return arg.Variables.GetVariable("Measurement_ScaledValue_Value");
                case 4:
                    return arg.Variables.GetVariable("MainCurrentValue_Value");
                case 5:
                    return arg.Variables.GetVariable("ElectronicTemperatureValue_Value");
                case 20:
                    return arg.Variables.GetVariable("SecondCurrent_Value_Value");
                case 30:
                    return arg.Variables.GetVariable("SensorInputVoltage_Value");
                case 31:
                    return arg.Variables.GetVariable("SigProc_CountrateFiltered_Value");
                case 32:
                    return arg.Variables.GetVariable("Measurement_ProcessValue_Value");
                case 33:
                    return arg.Variables.GetVariable("SigProc_PmtTemperature_Value");
                case 7:
                    if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        return arg.Variables.GetVariable("PA_FB1_Out_Value");
                    else
                        return arg.Variables.GetVariable("FF_FB1_Out_Value");
                case 8:
                    if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        return arg.Variables.GetVariable("PA_FB2_Out_Value");
                    else
                        return arg.Variables.GetVariable("FF_FB2_Out_Value");
                case 9:
                    if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        return arg.Variables.GetVariable("PA_FB3_Out_Value");
                    else
                        return arg.Variables.GetVariable("FF_FB3_Out_Value");
                // Unknown selections return null, and callers must check for it.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Funktion, die das Datum der Nullrate für die Anzeige setzt
        /// </summary>
        [DtmFunction("NullRate Datum für die Anzeige")]
        [UsedVariables("BeltScale_ZeroAdjustmentTimestamp_SecondsSince_1_1_1970,BeltScale_ZeroAdjustmentTimestampStr")]
        [UsedFunctions("")]
        public bool PostReadBeltScaleZeroAdjustmentTimestamp(DtmMethodArgument arg)
        {
            // A stored value of zero means no zero adjustment has been recorded yet, and the
            // display value is then cleared to 0.
            if (arg.Variables.GetVariable("BeltScale_ZeroAdjustmentTimestamp_SecondsSince_1_1_1970").ValueLong != 0)
            {
                DateTime epochStart = new System.DateTime(1970, 1, 1);
                DateTime tmpTime;
                // AddSeconds on the 1970-01-01 base turns the stored count back into a date. For
                // example, 86400 seconds gives 1970-01-02.
                tmpTime = epochStart.AddSeconds(arg.Variables.GetVariable("BeltScale_ZeroAdjustmentTimestamp_SecondsSince_1_1_1970").ValueLong);
                // The display variable holds an OLE Automation date rather than text. 1970-01-02
                // becomes 25570.0, because 1970-01-01 is day 25569.
                arg.Variables.GetVariable("BeltScale_ZeroAdjustmentTimestampStr").ValueDbl = tmpTime.ToOADate();
            }
            else
            {
                // Zero keeps the display empty instead of showing the 1970 base date.
                arg.Variables.GetVariable("BeltScale_ZeroAdjustmentTimestampStr").ValueDbl = 0;
            }

            return true;
        }

        /// <summary>
        /// Funktion für beim Einsteigen in dynamischen Abgleich (BeltScaleAdjustmentDynamic) - Datenerfassungsdauer = 0 
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("DataCollect_Duration_Value")]
        [UsedFunctions("")]
        public void PrePageBeltScaleAdjustmentDynamic(DtmMethodArgument arg)
        {
            /* Wert muss bei Einsteigen in die Seite gesetzt werden, da dies nicht in der clsSelect3 gesetzt werden kann */
            arg.Variables.GetVariable("DataCollect_Duration_Value").SetOnlineValue(0);
        }

        /// <summary>
        /// Freigabe des Next-Buttons beim dynamischen Abgleich
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("DataCollect_Duration_Value")]
        [UsedFunctions("")]
        public bool BeltScaleAdjustmentDynamicNextEnabled(DtmMethodArgument arg)
        {
            // Next stays disabled until a collection duration above zero is set.
            // PrePageBeltScaleAdjustmentDynamic resets the duration to 0 on page entry, which
            // forces a fresh entry.
            int value = arg.Variables.GetVariable("DataCollect_Duration_Value").ValueInt;
            return value > 0;
        }

        /// <summary>
        /// Freigabe des Next-Buttons beim statischen Abgleich
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("WeighCalibrationAssistCounts")]
        [UsedFunctions("")]
        public bool BeltScaleAdjustmentStaticNextEnabled(DtmMethodArgument arg)
        {
            // The static adjustment page allows Next only once some calibration counts are
            // present.
            int value = arg.Variables.GetVariable("WeighCalibrationAssistCounts").ValueInt;
            return value > 0;
        }


        /// <summary>
        /// Funktion liefert nummerische Direktverarbeitung Liste des BeltScale Abgleichs (Statischer- oder Dynamischer Abgleich)
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList BeltScaleAdjustmentModeList(DtmMethodArgument arg)
        {
            SelectionList selList = new SelectionList();
            // The item values "0" and "1" are the same numbers that the branch and
            // column-visibility checks compare BeltScale_AdjustmentMode_Mode against.
            selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("textA_sId_724")));   // Dynamischer Abgleich
            selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("textA_sId_723")));   // Statischer Abgleich
            return selList;
        }

        /// <summary>
        /// Funktion liefert, ob die Punkte (counts/immer auswählen können) entsprechend der gewählten Eingangsart disabled ist
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("WeighCalibrationPoints")]
        [UsedFunctions("")]
        public bool BeltScale_AdjustmentModeEnabled(DtmMethodArgument arg)
        {
            // The mode choice can be edited only while WeighCalibrationPoints is 0.
            return arg.Variables.GetVariable("WeighCalibrationPoints").ValueInt == 0;
        }

        /// <summary>
        /// Funktion für Verzweigung im BeltScale-Abgleich 
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("BeltScale_AdjustmentMode_Mode")]
        [UsedFunctions("")]
        public bool BeltScaleAdjustmentAssistBranchAction(DtmMethodArgument arg)
        {
            // Only the mode selection page has branch rules here. Any other wizard page makes
            // every target return false.
            switch (arg.WizardData.Name)
            {
                case "BeltScaleAdjustmentModeSelection":
                    // arg.ValueToCheck names the candidate next page. The method confirms it only
                    // when it matches the mode: 0 leads to the dynamic page and 1 to the static
                    // values page.
                    if ("BeltScaleAdjustmentDynamic" == arg.ValueToCheck)
                    {
                        if (arg.Variables.GetVariable("BeltScale_AdjustmentMode_Mode").ValueInt == 0)
                            return true;
                    }
                    if ("BeltScaleAdjustmentStaticValues" == arg.ValueToCheck)
                    {
                        if (arg.Variables.GetVariable("BeltScale_AdjustmentMode_Mode").ValueInt == 1)
                            return true;
                    }
                    // Any other mode value, or any other target page, falls through to false.
                    break;
            }

            return false;
        }

        /// <summary> 
        /// Funktion zum Laden des Kommentars 
        /// </summary> 
        [DtmFunction("Laden des Kommentars für die Linearisierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetLinearizationComment(DtmMethodArgument arg)
        {
            string txtComment = "";

            // The comment is stored in 16 partial-string variables numbered 00 to 15, and reading
            // joins them in order.
            for (int i = 1; i <= 16; i++)
            {
                // Formatting i - 1 with "00" gives the names UserText00_PartialString through
                // UserText15_PartialString.
                txtComment = txtComment + arg.Variables.GetVariable("UserText" + (i - 1).ToString("00") + "_PartialString").ValueStr;
            }
            return txtComment;
        }
        /// <summary>
        /// Funktion zum Schreiben des Kommentars
        /// </summary>
        [DtmFunction("Speichern des Kommentars für die Linearisierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool SetLinearizationComment(string txtComment, DtmMethodArgument arg)
        {
            bool bChanged = false;

            string strHelpPartialWord = "";
            // Splits the comment into 16 slices of 16 characters, matching the variables read by
            // GetLinearizationComment. Text beyond 256 characters is not stored, and a null
            // comment throws on Length.
            for (int i = 0; i < 16; i++)
            {
                // Slice i starts at i * 16. For example, a 20-character comment gives slice 0 its
                // first 16 characters, slice 1 the last 4, and slices 2 to 15 an empty string.
                int intStartPos = i * 16;
                int intRest = txtComment.Length - intStartPos;

                // When fewer than 16 characters remain, the slice takes only the rest. Slices past
                // the end are set to empty, which clears text left over from a longer earlier
                // comment.
                if (intRest >= 16)
                    strHelpPartialWord = txtComment.Substring(intStartPos, 16);
                else if (intRest > 0)
                    strHelpPartialWord = txtComment.Substring(intStartPos, intRest);
                else
                    strHelpPartialWord = "";

                // A slice is written only when it differs from the stored value, so an unchanged
                // comment sets no offline values.
                if (arg.Variables.GetVariable("UserText" + (i).ToString("00") + "_PartialString").ValueStr != strHelpPartialWord)
                {
                    arg.Variables.GetVariable("UserText" + (i).ToString("00") + "_PartialString").SetOfflineValue(strHelpPartialWord);
                    bChanged = true;
                }
            }

            // True if at least one slice was rewritten.
            return bChanged;
        }

        /// <summary>
        /// Liefert Info zur Länge des Kommentars 
        /// </summary>
        [DtmFunction("Info zur Länge des Kommentars ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetLinCommentInfo(string txtComment, DtmMethodArgument arg)
        {
            // Builds the length indicator from the current character count, a fixed maximum and a
            // localized text suffix.
            return txtComment.Length.ToString() + " / 304 " + arg.Dictionary.Text("TextC_sId_201214_144955");
        }

        /// <summary>
        /// Ermittelt die Maximale Bandgeschwindigkeit (abhängig vom BeltScale-Eingang)
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("BeltScale_Configuration_InputSelect,BeltScale_ConstantBeltSpeed_Value,BeltScale_BeltSpeedLimits_High")]
        [UsedFunctions("")]
        public double ProcessSpeedMax(DtmMethodArgument arg)
        {
            double speedMax = 0;

            // Inputs 0 and 3 take the configured constant speed, and inputs 1 and 2 take the upper
            // speed limit. Any other input value returns 0.
            switch (arg.Variables.GetVariable("BeltScale_Configuration_InputSelect").ValueInt)
            {
                case 0: // Konstant
                    speedMax = arg.Variables.GetVariable("BeltScale_ConstantBeltSpeed_Value").ValueDbl;
                    break;
                case 3: // Bandwaage
                    speedMax = arg.Variables.GetVariable("BeltScale_ConstantBeltSpeed_Value").ValueDbl;
                    break;
                case 1: // Analogsignal
                    speedMax = arg.Variables.GetVariable("BeltScale_BeltSpeedLimits_High").ValueDbl;
                    break;
                case 2: // Digital
                    speedMax = arg.Variables.GetVariable("BeltScale_BeltSpeedLimits_High").ValueDbl;
                    break;
                default:
                    break;
            }

            return speedMax;
        }

        /// <summary>
        /// Bestimmt ob die Bandgeschwindigkeiten-Spalte sichtbar ist (hängt vom Eingang ab) - Analog/Digital
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("BeltScale_Configuration_InputSelect, BeltScale_AdjustmentMode_Mode")]
        [UsedFunctions("")]
        public bool ProcessSpeedColVisible(DtmMethodArgument arg)
        {
            // Starts hidden, so unknown input values also leave the column hidden.
            bool bIsVisible = false;

            switch (arg.Variables.GetVariable("BeltScale_Configuration_InputSelect").ValueInt)
            {
                case 0: // Konstant
                case 3: // Bandwaage
                    bIsVisible = false;
                    break;
                case 1: // Analogsignal
                case 2: // Digital
                    bIsVisible = true;
                    break;
                default:
                    break;
            }

            // Static adjustment hides the speed column whatever the input is.
            if (arg.Variables.GetVariable("BeltScale_AdjustmentMode_Mode").ValueInt == 1) // Statischer Abgleich
                bIsVisible = false;

            return bIsVisible;
        }

        /// <summary>
        /// Funktion die den Massedurchfluss neu berechnen kann
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("Units_MassUnit_Unit,BeltScale_AdjustmentMode_Mode,Units_MassFlowUnit_Unit")]
        [UsedFunctions("MassLayerUnit,WeighAdjustUnitMassFlow")]
        public double GetCalcWeighFlowNew(DtmMethodArgument arg, double weight, int weightUnit, double period, double speed, int speedUnit, double length, int lengthUnit, double mass)
        {
            // All inputs are converted to base units through the HART unit table before the flow
            // is calculated.
            UnitList UnitList = new UnitList(UnitList.Table.HART);
            double weight_kg = UnitList.ConvertUnit(weight, weightUnit, (int)UnitList.MassUnits.KG);
            // The period is used as given, with no unit conversion.
            double period_s = period; 
            double speed_m_per_s = UnitList.ConvertUnit(speed, speedUnit, (int)UnitList.FlowUnits.M_S);
            double length_m = UnitList.ConvertUnit(length, lengthUnit, (int)UnitList.LengthUnits.M);
            int nMassLayerUnitCode = MassLayerUnit(arg.Variables.GetVariable("Units_MassUnit_Unit").ValueInt);
            // The mass per length is converted from the layer unit derived from
            // Units_MassUnit_Unit into unit code 248.
            double mass_g_per_m = UnitList.ConvertUnit(mass, nMassLayerUnitCode, 248);
                        
            double refWeigh = 0;
            // The first branch yields a mass flow and the second a mass per length.
            // WeighAdjustUnitMassFlow chooses which one, and the result is then converted into
            // Units_MassFlowUnit_Unit.
            if (WeighAdjustUnitMassFlow(arg))
            {
                // Static mode: for example, weight 10 kg over length 2 m with no mass value gives
                // 5 kg/m, and at 0.5 m/s that makes 2.5 kg/s.
                if (arg.Variables.GetVariable("BeltScale_AdjustmentMode_Mode").ValueInt == 1) /* Statischer Abgleich */
                {
                    refWeigh = mass_g_per_m;
                    // A mass value of exactly 0 means none was entered, so the mass per length is
                    // calculated from weight and length instead.
                    if (mass_g_per_m == 0)
                    {
                        refWeigh = weight_kg / length_m;                // in kg/m
                    }
                    refWeigh *= speed_m_per_s;                          // in kg/s
                }
                else
                {
                    // Dynamic mode divides weight by the collection period. A zero period leaves
                    // the flow at 0 rather than dividing by zero.
                    if (period_s != 0)
                        refWeigh = weight_kg / period_s;                // count/s
                }
                // The kg/s intermediate result is converted into the mass flow unit chosen for
                // display.
                refWeigh = UnitList.ConvertUnit(refWeigh, UnitList.UnitNo("kg/s"), arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt);
            }
            else
            {
                // Without a mass flow unit, static mode returns the weight per belt length.
                if (arg.Variables.GetVariable("BeltScale_AdjustmentMode_Mode").ValueInt == 1) /* Statischer Abgleich */
                {
                    refWeigh = weight_kg / length_m;                    // in kg/m
                }
                else
                {
                    // Dynamic mode first forms a flow from weight and period, guarded against a
                    // zero period, then divides by the speed to get a mass per length.
                    if (period != 0)
                        refWeigh = weight_kg / period;                  // count/s
                    refWeigh = refWeigh / speed_m_per_s;                // in kg/m
                }
                // This branch converts from unit code 248 into the mass flow unit variable.
                refWeigh = UnitList.ConvertUnit(refWeigh, 248, arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt);
            }

            return refWeigh;
        }

        /// <summary>
        /// Bestimmt ob die Massenstrom (kg/m)-Spalte sichtbar ist
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("Measurement_Application_ApplicationSelect,BeltScale_AdjustmentMode_Mode")]
        [UsedFunctions("WeighAdjustUnitMassFlow")]
        public bool MassColVisible(DtmMethodArgument arg)
        {
            // The mass column appears only when the application is 5, WeighAdjustUnitMassFlow
            // holds and the mode is static. These are the conditions under which
            // GetCalcWeighFlowNew reads the mass value.
            bool bVisible = false;

            // Any other application keeps the column hidden without calling
            // WeighAdjustUnitMassFlow.
            if (arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt == 5)
            {
                if (WeighAdjustUnitMassFlow(arg))
                {
                    if (arg.Variables.GetVariable("BeltScale_AdjustmentMode_Mode").ValueInt == 1) /* Statischer Abgleich */
                        bVisible = true;
                }
            }

            return bVisible;
        }

        /// <summary>
        /// Funktion ob die Registerseite sichtbar ist (Anwendung: dichte und Massenstrom ist bedingt)
        /// </summary>
        [DtmFunction("Sichtbarkeit der Seite Temperaturkompensation bei dichte und Massendurchflussund zusätzlichem Ein-/Ausgang")]
        [UsedVariables("Density_AdditionalInputOutput_Function,MultiIo_TemperatureMeasurement_Mode")]
        [UsedFunctions("IsApplication,IsMultiIoElectronics,IsNotSIL")]
        public bool InpTemperatureVisible(DtmMethodArgument arg)
        {
            bool bVisible = true;
            // The initial true is replaced by this conjunction, and all five conditions must hold.
            // Evaluation stops at the first false condition.
            bVisible = IsApplication(arg, new Applications[1] { Applications.density }) &&
                       IsMultiIoElectronics(arg) &&
                       IsNotSIL(arg) &&
                       arg.Variables.GetVariable("Density_AdditionalInputOutput_Function").ValueInt == 1 &&
                       arg.Variables.GetVariable("MultiIo_TemperatureMeasurement_Mode").ValueInt == 4 ;            
            return bVisible;
        }

        /// <summary>
        /// Bestimmt ob die Gewjichts-Spalte sichtbar ist
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("Measurement_Application_ApplicationSelect,BeltScale_AdjustmentMode_Mode")]
        [UsedFunctions("WeighAdjustUnitMassFlow")]
        public bool WeightColVisible(DtmMethodArgument arg)
        {
            // Visible under the same application and mass flow conditions as the mass column, but
            // only in dynamic mode, where GetCalcWeighFlowNew divides the weight by the period.
            bool bVisible = false;

            if (arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt == 5)
            {
                if (WeighAdjustUnitMassFlow(arg))
                {
                    if (arg.Variables.GetVariable("BeltScale_AdjustmentMode_Mode").ValueInt == 0) /* Dynamischer Abgleich */
                        bVisible = true;
                }
            }

            return bVisible;
        }

        /// <summary>
        /// Bestimmt ob die Perioden-Zeit-Spalte sichtbar ist
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("Measurement_Application_ApplicationSelect,BeltScale_AdjustmentMode_Mode")]
        [UsedFunctions("WeighAdjustUnitMassFlow")]
        public bool PeriodColVisible(DtmMethodArgument arg)
        {
            // Mirrors WeightColVisible, because the dynamic calculation needs both weight and
            // period.
            bool bVisible = false;

            if (arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt == 5)
            {
                if (WeighAdjustUnitMassFlow(arg))
                {
                    if (arg.Variables.GetVariable("BeltScale_AdjustmentMode_Mode").ValueInt == 0) /* Dynamischer Abgleich */
                        bVisible = true;
                }
            }

            return bVisible;
        }

        /// <summary>
        /// Funktion, wie die Einheit für den Abgleich ermittelt
        /// </summary>
        [DtmFunction("Abgleicheinheit ermitteln")]
        [UsedVariables("Units_DensityUnit_Unit,Units_MassFlowUnit_Unit,Units_LevelUnit_Unit")]
        [UsedFunctions("IsDensityMassFlowApplication,IsWeighScaleApplication")]
        public int GetAdjustmentUnit(DtmMethodArgument arg)
        {
            // The checks run in order: density/mass flow uses the density unit, the weigh scale
            // uses the mass flow unit, and everything else uses the level unit. The starting value
            // is replaced in every branch.
            int nAdjustmentUnit = 251;

            if (IsDensityMassFlowApplication(arg))
                nAdjustmentUnit = arg.Variables.GetVariable("Units_DensityUnit_Unit").ValueInt;
            else if (IsWeighScaleApplication(arg))
                nAdjustmentUnit = arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt;
            else
                nAdjustmentUnit = arg.Variables.GetVariable("Units_LevelUnit_Unit").ValueInt;

            return nAdjustmentUnit;
        }

        /// <summary>
        /// Liefert Liste der einstellbaren Maßeinheiten für die Parameter
        /// </summary>
        [DtmFunction("Einheitenliste für den Rohrdurchmesser")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        [DDExportableUnitList]
        public SelectionList DiameterUnitList(DtmMethodArgument arg)
        {
            SelectionList selList = new SelectionList();
            // Fixed candidate unit codes, listed in the order in which they are offered.
            int[] unitArray = new int[] { 49, 48, 45, 47, 44 };

            // CheckSiLimited may restrict the candidates, and the loop uses whatever array comes
            // back.
            unitArray = CheckSiLimited(unitArray, arg);

            // UnitList(2) supplies the display label for each unit code.
            UnitList unitList = new UnitList(2);

            for (int i = 0; i < unitArray.Length; i++)
            {
                selList.Items.Add(new SelctionListItem(unitArray[i], unitList.Unit(unitArray[i])));
            }

            return selList;
        }

        /// <summary>
        /// Funktion die beim Ändern der BeltScale Nullrate das Datum neu setzt.
        /// </summary>
        [DtmFunction("Beim Ändern der BeltScale Nullrate wird das Datum neu gesetzt")]
        [UsedVariables("BeltScale_ZeroAdjustmentTimestamp_SecondsSince_1_1_1970,BeltScale_ZeroAdjustmentTimestampStr")]
        [UsedFunctions("CheckSiLimited")]
        [DDExportableUnitList]
        public void SetNewDate(DtmMethodArgument arg)
        {
            // The current time is taken in UTC so that the stored seconds count from the 1970 base
            // without a local offset.
            DateTime now = System.DateTime.Now.ToUniversalTime();
            TimeSpan ts = (now.Subtract(new DateTime(1970, 1, 1, 0, 0, 0)));
            // The cast truncates fractional seconds.
            long secSinceEpochStart = (long)ts.TotalSeconds;

            arg.Variables.GetVariable("BeltScale_ZeroAdjustmentTimestamp_SecondsSince_1_1_1970").SetOfflineValue(secSinceEpochStart);
            // The display value is the OLE Automation date of the same UTC moment.
            // PostReadBeltScaleZeroAdjustmentTimestamp calculates the same value from the stored
            // seconds, without the fraction.
            arg.Variables.GetVariable("BeltScale_ZeroAdjustmentTimestampStr").ValueDbl = now.ToOADate();
        }

        /* ======================================================================================================================================================================= */
        /* Begin Proof Test Assistent Funktionen */

        /// <summary>
        /// Anzeigen von Hinweistext, bei Min-Trockenlaufschutz/Max-Überfüllsicherung
        /// </summary>
        [DtmFunction("Unterschiedlicher Schaltzustände bei Bedeckt/Unbedeckt für Min-Trockenlaufschutz/Max-Überfüllsicherung")]
        [UsedVariables("MinMaxSwitch_SwitchSetting, ProofAssist_Mode")]
        [UsedFunctions("")]
        public static string ProofAssist_UncoveredLabelId(DtmMethodArgument arg)
        {
            // Returns a fixed text id, and arg is not read. The label functions that follow work
            // the same way.
            return "TextC_sId_250521_141834";
        }

        /// <summary>
        /// Anzeigen von Hinweistext, bei Min-Trockenlaufschutz/Max-Überfüllsicherung
        /// </summary>
        public static string ProofAssist_CoveredLabelId(DtmMethodArgument arg)
        {
            return "TextD_sId_250526_164357";
        }

        public static string ProofAssist_IncreaseLevelLabelId(DtmMethodArgument arg)
        {
            return "TextD_sId_250527_171824";
        }

        public static string ProofAssist_DecreaseLevelLabelId(DtmMethodArgument arg)
        {
            return "TextD_sId_250527_171939";
        }

        /// <summary>
        /// Anzeigen von Hinweistext, bei Min-Trockenlaufschutz/Max-Überfüllsicherung (Unterschiedlicher Stromwert - Bedeckt/Unbedeckt)
        /// </summary>
        [DtmFunction("Unterschiedlicher Stromwerte bei Bedeckt/Unbedeckt für Min-Trockenlaufschutz/Max-Überfüllsicherung")]
        [UsedVariables("MinMaxSwitch_SwitchSetting")]
        [UsedFunctions("")]
        public static string ProofAssistCurrentUncoveredCheckLabelId(DtmMethodArgument arg)
        {
            // Returns a fixed text id, and arg is not read.
            return "TextC_sId_240911_065859";
        }

        /// <summary>
        /// Anzeigen von Hinweistext, bei Min-Trockenlaufschutz/Max-Überfüllsicherung (Unterschiedlicher Stromwert - Bedeckt/Unbedeckt)
        /// </summary>
        public static string ProofAssistCurrentCoveredCheckLabelId(DtmMethodArgument arg)
        {
            return "TextC_sId_240911_073050";
        }

        /// <summary>
        /// Festlegung, ab wann die Auswahl für den Benutzer freigegeben wird
        /// </summary>
        [DtmFunction("Auswahl für den Benutzer bei der Wiederholungsprüfung freigeben")]
        [UsedVariables("ProofAssist_LimitSignalSimulationChecked")]
        [UsedFunctions("")]
        public bool ProofAssist_SimulatedValueCheck_Enabled(DtmMethodArgument arg)
        {
            // User selection is enabled once the limit signal simulation check holds any value
            // other than 0.
            return arg.Variables.GetVariable("ProofAssist_LimitSignalSimulationChecked").ValueInt != 0;
        }

        /// <summary>
        /// Über den Next-Button im Assistenten wird zur nächsten Seite gewechselt, aber für den Nutzungsfall "Wiederholungsprüfung (FS=0)!" bis "ProofAssist_LimitSignalSimulationChecked" erfolgreich geprüft wurde
        /// </summary>
        [DtmFunction("Next-Button im Assistenten freigeben")]
        [UsedVariables("ProofAssist_SimulatedValueCheck,ProofAssist_LimitSignalSimulationChecked")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_ProofAssistSimulatedValue(DtmMethodArgument arg)
        {
            // Next requires both the simulated value check and the limit signal simulation check
            // to be above 0.
            return (arg.Variables.GetVariable("ProofAssist_SimulatedValueCheck").ValueInt > 0 && arg.Variables.GetVariable("ProofAssist_LimitSignalSimulationChecked").ValueInt > 0);
        }


        /// <summary>
        /// Wird geprüft, ob die aktuelle Seite die Seite ist, wo der Check beim Nutzer business logisch vorhanden ist 
        /// </summary>
        private static bool ProofAssist_IsNextPageFromThisCheck(DtmMethodArgument arg, string passedPageName, string checkParameeterName)
        {
            // Only a value of exactly 1 counts as passed, and any other value counts as failed.
            bool parameterState = arg.Variables.GetVariable(checkParameeterName).ValueInt == 1;
            string argValueToCheck = arg.ValueToCheck;
            // arg.ValueToCheck → welche Seite wir gerade betraten haben

            if (parameterState && argValueToCheck == passedPageName)
                return true;
            else if (!parameterState && argValueToCheck == P3TracFunctions.FailedPageName)
                return true;

            // True when a passed check targets passedPageName, or when a failed check targets
            // FailedPageName. For example, a value of 0 with the target FailedPageName returns
            // true.
            return false;
        }

        /// <summary>
        /// Funktion, die bestimmt welche nächste Assistentenseite betreten wird. 
        /// Zugleich nimmt diese Funktion je nach Check Werte von Parametern ab, 
        /// welche wiederum das interne Verhalten der MinMax-Prüfung beeinflussen.
        /// </summary>
        [DtmFunction("Funktion die bestimmt, welche nächste Assistentenseite betreten wird.")]
        [UsedVariables("ProofAssist_DeviceIdentifyCheck,ProofAssist_VisualInspectionCheck,ProofAssist_Mode,ProofAssist_CurrentValueUncovered2Check,ProofAssist_WizzardPageName")]
        [UsedFunctions("SilDeviceLocked,DeviceLockedForVerify,DeviceLockedNonSil")]
        public bool ProofAssistBranchAction(DtmMethodArgument arg)
        {
            // Without wizard data there is no page to decide for, so the result is false and no
            // page name is recorded.
            bool result = false;
            if (arg.WizardData != null)
            {
                string ruleString = arg.WizardData.Name;
                // The current page name selects a decision delegate from BranchDecision, which is
                // called with this instance and arg.
                result = BranchDecision[ruleString](this, arg);
           
                // Records the current page after the decision. ProofAssistProofTestFalseLabelId
                // later reads this name to choose the failure message.
                arg.Variables.GetVariable("ProofAssist_WizzardPageName").ValueStr = arg.WizardData.Name;
            }
            return result;
        }       

        /// <summary>
        /// Bestimmt die Hinweis-Nachricht bei dem Prüffehler-Dialog
        /// </summary>
        public string ProofAssistProofTestFalseLabelId(DtmMethodArgument arg)
        {
            string labelId = "";
            // Picks the failure text for the page recorded by ProofAssistBranchAction. Several
            // pages share a text, such as the two fault current max pages.
            switch (arg.Variables.GetVariable("ProofAssist_WizzardPageName").ValueStr)
            {
                case "ProofAssist_Common_DeviceIdentify":
                    labelId = "TextC_sId_240905_100348";
                    break;
                case "ProofAssist_Common_VisualInspection":
                    labelId = "TextC_sId_240905_135236";
                    break;
                case "ProofAssist_LevelP1_Restart":
                    labelId = "TextD_sId_250925_115259";
                    break;
                case "ProofAssist_LevelP1_FaultCurrentMax":
                case "ProofAssist_PointLevelMaxP1_FaultCurrentMax":
                    labelId = "TextC_sId_240910_140148";
                    break;
                case "ProofAssist_LevelP1_FaultCurrentMin":
                case "ProofAssist_PointLevelMaxP1_FaultCurrentMin":
                    labelId = "TextC_sId_240910_140433";
                    break;
                case "ProofAssist_PointLevelMaxP1_CurrentValueCovered":
                    labelId = "TextC_sId_240910_152626";
                    break;
                case "ProofAssist_PointLevelMaxP1_CurrentValueUncovered":
                case "ProofAssist_PointLevelMaxP1_CurrentValueUncovered2":
                    labelId = "TextC_sId_240910_142858";
                    break;
                case "ProofAssist_LevelP1_SimulateLevel":
                    labelId = "TextD_sId_250808_145016";
                    break;
            }
            // A page not listed here yields an empty text id.
            return labelId;
        }

        /// <summary>
        /// Einheit des Simulierten Messwerts. Diese hängt jetzt von der Anwendung ab.
        /// Level Simulation ist alo nur im Level Modus.
        /// </summary>
        [DtmFunction("Einheit des Simulierten Messwerts, abhängig von der Anwendung.")]
        [UsedVariables("Level_Value_Unit")]
        [UsedFunctions("")]
        public int ProofAssist_SimulationValueUnitCode(DtmMethodArgument arg)
        {
            // Aktuell wird hier nur Level unterstützt.

            if (IsLevelApplication(arg))
            {
                // Only the level application provides a unit for the simulated value.
                return arg.Variables.GetVariable("Level_Value_Unit").ValueInt;
            }

            // For every other application the unit code is 0.
            return 0;
        }

        /// <summary>
        /// Aktion beim Laden der Seite 'ProofAssist_SimulateLevel'.
        /// </summary>
        [DtmFunction("Aktion beim Laden der Seite 'ProofAssist_SimulateLevel'")]
        [UsedVariables("ProofAssist_SimulationValue,Level_Value_Value")]
        [UsedFunctions("")]
        public void ProofAssist_SimulateLevelPrePageAction(DtmMethodArgument arg)
        {
            // Wird zum Simulieren des Level Modus benutzt.
            var simulationLevelValue = arg.Variables.GetVariable("ProofAssist_SimulationValue");
            // An existing value is kept, so re-entering the page does not overwrite what the user
            // entered.
            if (!string.IsNullOrEmpty(simulationLevelValue.ValueStr))
                return;

            // Only the level application has a value to pre-fill.
            if (IsLevelApplication(arg))
            {
                // Pre-fills the simulation value with the current level value as text.
                simulationLevelValue.ValueStr = arg.Variables.GetVariable("Level_Value_Value").ValueStr;
            }
        }
    }
}
