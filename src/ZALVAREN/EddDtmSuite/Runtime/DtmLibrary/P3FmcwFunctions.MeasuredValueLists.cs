/*
 * Validates two user inputs, reports which device functions exist, and builds the item lists shown
 * in the measured value, trend and diagnosis windows. Every method works on the DtmMethodArgument
 * it receives. The validation methods read device variables from it, set a variable status or a
 * message in arg.OutParameter, and return whether the input is accepted. The list builders derive
 * the bus type from the device type id and pick the variable names for that bus. They then group
 * those names into labelled blocks. The trend list reuses the measured value list and appends
 * status entries to it.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3FmcwFunctions : P3Functions
    {
        //######################################################################
        #region Validierungs-Funktionen
        // ***************************
        // * Validierungsfunktionen  *
        // ***************************

        /// <summary>
        /// use case 11184174, für Flume G2
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Überprüfung auf Grenzwerte für Stutzenkorrektur h")]
        [UsedVariables("LinarizationCurve_SensorZeroToVesselTopDistance,DeviceUnits_PhysicalValueUnit")]
        public bool ValidationCheckLinarizationCurve_SensorZeroToVesselTopDistance(DtmMethodArgument arg)
        {
            #region Min, Max aus der Variablen holen
            // This is the parameter description found by name, read here only for its range
            // properties. The value being edited comes separately from arg.Variables and
            // arg.ValueToCheck further down.
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameter variable = arg.ParameterList.Items.GetItemByName("LinarizationCurve_SensorZeroToVesselTopDistance");
            // Both bounds arrive as strings from the description and are parsed to doubles. At
            // this point they are in the description's stored unit, which the block below takes to
            // be the unit with HART code 0x2d.
            double minValue = DtmMethodsBase.DoubleParse((string)variable.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0.0"));
            double maxValue = DtmMethodsBase.DoubleParse((string)variable.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "1.0"));
            #endregion
            #region ggf Umrechnung falls erforderlich
            // Unit lookups and conversions depend on the unit table selected in the context, so
            // the same numeric code can map differently for different device types.
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // phUnitCode is a code of the selected unit table. GetHartUnit maps it to a HART code
            // so it can be compared with 0x2d.
            int phUnitCode = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
            // When the physical-value unit already maps to HART code 0x2d, the bounds are used as
            // read. Otherwise both are converted so they match the unit the user enters values in.
            if (unitList.GetHartUnit(phUnitCode) != 0x2d)
            {
                // The source unit is HART code 0x2d, translated into the table's own code by
                // GetUnitCodeFromHart. The target is the current physical-value unit. The message
                // below therefore shows the range in the user's unit as well.
                minValue = unitList.ConvertUnit(minValue, UnitList.GetUnitCodeFromHart(0x2d, arg.Context), phUnitCode);
                maxValue = unitList.ConvertUnit(maxValue, UnitList.GetUnitCodeFromHart(0x2d, arg.Context), phUnitCode);
            }
            #endregion
            // This starting value is overwritten when parsing succeeds. If parsing throws, valid
            // becomes false and the range check is skipped, so this value is never compared.
            double mValue = arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
            bool valid = true;
            try
            {
                // The throwing parser lets unparseable text reach the catch block. There it counts
                // as an invalid entry instead of propagating an exception to the caller.
                mValue = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                valid = false;
            }

            if (valid)
            {
                // Both bounds are inclusive. For example, with a range of 0 to 2, the input 2
                // passes and 2.001 fails.
                if (mValue < minValue || mValue > maxValue)
                {
                    valid = false;
                }
            }

            if (valid)
            {
                // Only the variable's status is changed here. The value itself is not written by
                // this method, in either branch.
                arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").Status = InstanceDataStatusTypes.allDataLoaded;
            }
            else
            {
                // A rejected entry marks the variable invalidModified, and OutParameter carries
                // the message showing the allowed range.
                arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").Status = InstanceDataStatusTypes.invalidModified;
                // "0.###" prints at most three decimals, drops trailing zeros and uses the current
                // culture's separator. For example, a range of 0 to 1.5 becomes "0...1.5", and
                // 0.12345 is shown as 0.123.
                arg.OutParameter = arg.Dictionary.Text("editorA_sId_31", string.Format("{0:0.###}", minValue) + "..." + string.Format("{0:0.###}", maxValue));
            }

            return valid;
        }

        /// <summary>
        /// Überprüfung des max. Wertes auf Gültigkeit
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Überprüfen, ob sich der maximale Skalierungswert noch im gültigen Bereich befindet")]
        [UsedVariables("Level_Scaling_DecimalPlacesDisplay")]
        [UsedFunctions("")]
        public override bool ScalingMaxValidation(DtmMethodArgument arg)
        {
            // The limit below is on digit count, not on magnitude. Math.Abs removes the sign
            // first, so -12345 and 12345 are judged the same way.
            double mValue = DtmMethodsBase.DoubleParse(arg.ValueToCheck);

            // The number of decimal places comes from a different variable on PROFIBUS PA, namely
            // the first function block's output scale setting.
            string mVar = "Level_Scaling_DecimalPlacesDisplay";

            if (IsPa(arg))
            {
                mVar = "PA_FB1_OutScale_DecPoint";
            }

            int iDisplayDecPoint = arg.Variables.GetVariable(mVar).ValueInt;

            // The value is formatted with the configured decimal places, so the digit count
            // includes those decimals. For example, if 1234.5 with two places formats as
            // "1234.50", six digits remain after stripping and the value is rejected.
            string strTest = DocumentationUtil.FormattedValue(Math.Abs(mValue), iDisplayDecPoint);
            // Stripping both point and comma makes the digit count the same whichever decimal
            // separator the formatting used.
            strTest = strTest.Replace(".", "");
            strTest = strTest.Replace(",", "");

            // max darf nur 5 stellig sein
            if (strTest.Length <= 5)
            {
                // Clearing OutParameter on success leaves no message from an earlier failed check.
                arg.OutParameter = "";
                return true;
            }
            else
            {
                // Builds the largest allowed magnitude from the decimal places. With two places it
                // gives "999.99", and the message range becomes "-999.99...999.99".
                String p = new string('9', 5 - iDisplayDecPoint) + "." + new string('9', iDisplayDecPoint);
                arg.OutParameter = arg.Dictionary.Text("2627", "-" + p + "..." + p);
                return false;
            }
        }

        /// <summary>
        /// Überprüfung bei einer Änderung an der Kommastelle
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Bei Formatänderung überprüfen, ob die Werte sich noch im gültigen Bereich befinden")]
        [UsedVariables("")]
        [UsedFunctions("ScalingMaxValidation")]
        public override bool ScalingMinValidation(DtmMethodArgument arg)
        {
            // The minimum is checked with exactly the same five-digit rule and message as the
            // maximum. A change to ScalingMaxValidation therefore affects both.
            return ScalingMaxValidation(arg);
        }

        #endregion

        //######################################################################
        #region DeviceStates
        // *********************
        // * Geräte             *
        // *********************

        /// <summary>
        /// Name des Variablenenamens für die Simulationsvariable ableiten
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string[] GetParNameSimulationValues(DtmMethodArgument arg)
        {
            // The bus type is decoded from the context's device type id. It is the only input that
            // selects the name set below.
            ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes eBusType = subId.BusType;
            // The first six names are the same for every bus. Each of the other bus types in the
            // default branch gets the two current-output simulation names, eight names in total.
            // PROFIBUS PA and FF instead end with three function block simulate names, nine names
            // in total.
            switch (eBusType)
            {
                // HART 4-20mA
                default:
                    return new string[] { "Level_SimulationPhysical", "Level_SimulationHeight", "Level_SimulationPercent", "Level_SimulationLinPercent", "Level_SimulationReliability", "Simulation_Temperature", "MainCurrentOutput_Simulation", "SecondCurrentOutput_Simulation" };
                // PROFIBUS PA
                case ZalvarenSubDeviceId.BusTypes.pb:
                    return new string[] { "Level_SimulationPhysical", "Level_SimulationHeight", "Level_SimulationPercent", "Level_SimulationLinPercent", "Level_SimulationReliability", "Simulation_Temperature", "PA_FB1_Simulate", "PA_FB2_Simulate", "PA_FB3_Simulate" };
                // FF
                case ZalvarenSubDeviceId.BusTypes.ff:
                    return new string[] { "Level_SimulationPhysical", "Level_SimulationHeight", "Level_SimulationPercent", "Level_SimulationLinPercent", "Level_SimulationReliability", "Simulation_Temperature", "FF_FB1_Simulate", "FF_FB2_Simulate", "FF_FB3_Simulate" };
            }
        }

        /// <summary>
        /// Returns true whatever sub-device id is passed, so every device type reports an echo
        /// curve.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool EchoCurveAvailable(string subDeviceTypeId)
        {
            return true;
        }

        /// <summary>
        /// G2: jedes Produkt hat einen Echokurvenspeicher
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Prüft ob Echokurvenspeicher verfügbar ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool EchoCurveStorageAvailable(DtmMethodArgument arg)
        {
            return true;
        }

        /// <summary>
        /// Like EchoCurveAvailable, this ignores the sub-device id and always reports the false
        /// signal curve as available.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool FalseSignalCurveAvailable(string subDeviceTypeId)
        {
            return true;
        }

        /// <summary>
        /// G2: jedes Produkt hat einen Störechokurvenspeicher
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Prüft ob Störechokurvenspeicher verfügbar ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool FalseEchoCurveStorageAvailable(DtmMethodArgument arg)
        {
            return true;
        }

        /// <summary>
        /// Returns true for any sub-device id, without calling EchoCurveAvailable.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("EchoCurveAvailable")]
        public override bool ServiceRecordingAvailable(string subDeviceTypeId)
        {
            return true;
        }

        /// <summary>
        /// jedes Gerät hat eine Gerätespeicher/Ereignisliste
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Gibt an ob eine Gerätespeicher/Ereignisliste vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DeviceMemoryAvailable(DtmMethodArgument arg)
        {
            return true;
        }

        #endregion

        //######################################################################
        #region Measured Values
        // ********************
        // * Messwerte        *
        // ********************

        /// <summary>
        /// use case 2220723
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Messwerte die im DTM-Messwertfenster angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("CurrentOutput2Visible")]
        public override MvItemInfoList MeasValueWindowList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes eBusType = subId.BusType;

            MvItemInfo item = new MvItemInfo();
            MvItemInfoList tempList = new MvItemInfoList();
            // The result carries its entries in Blocks, not in Items. Each block is an MvItemInfo
            // with a name and a translated heading, and its entries go into its own Items.
            tempList.Blocks = new MvItemInfoListCollection();

            // This switch has no default branch. For a bus type other than the three HART
            // variants, PROFIBUS PA and FF, the method returns an empty block collection.
            switch (eBusType)
            {
                // HART 4-20mA
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    {
                        // HART devices show three blocks: level measured values, output values,
                        // and additional values. Entries built from (name, arg) take only the
                        // variable name, while blocks get a heading text from the dictionary.
                        item = new MvItemInfo("MeasValues", arg.Dictionary.Text("2001"));
                        tempList.Blocks.Add(item);
                        item.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg));
                        item.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg));
                        item.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value1", arg));
                        item.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value2", arg));
                        item.Items.Add(new MvItemInfo("Level_ScaledValue_Value", arg));
                        item.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg));

                        item = new MvItemInfo("OutputValues", arg.Dictionary.Text("4345"));
                        tempList.Blocks.Add(item);
                        item.Items.Add(new MvItemInfo("MainCurrentValue_Value", arg));
                        // The second current output is the only conditional entry here.
                        // CurrentOutput2Visible decides it for each call, so the list can differ
                        // between devices of the same bus type.
                        if (CurrentOutput2Visible(arg))
                            item.Items.Add(new MvItemInfo("SecondCurrent_Value_Value", arg));
                        // After the current outputs, the block lists the PV, SV, TV and QV dynamic
                        // variables read together with the loop current.
                        item.Items.Add(new MvItemInfo("HART_ReadDynVariablesAndLoopCurrent_PV_Variable", arg));
                        item.Items.Add(new MvItemInfo("HART_ReadDynVariablesAndLoopCurrent_SV_Variable", arg));
                        item.Items.Add(new MvItemInfo("HART_ReadDynVariablesAndLoopCurrent_TV_Variable", arg));
                        item.Items.Add(new MvItemInfo("HART_ReadDynVariablesAndLoopCurrent_QV_Variable", arg));

                        item = new MvItemInfo("AdditionalValues", arg.Dictionary.Text("editorB_sId_120315_161020"));
                        tempList.Blocks.Add(item);
                        item.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));

                        break;
                    }
                // PROFIBUS PA
                case ZalvarenSubDeviceId.BusTypes.pb:
                    // PROFIBUS PA uses a different heading key for the measured value block than
                    // HART. It lists the first transducer block's primary and secondary values
                    // next to the shared distance and height values.
                    item = new MvItemInfo("MeasValues", arg.Dictionary.Text("4331"));
                    tempList.Blocks.Add(item);
                    item.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue1_Value", arg));
                    item.Items.Add(new MvItemInfo("PA_TB1_PrimaryValue_Value", arg));
                    item.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg));
                    item.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg));

                    item.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue2_Value", arg));
                    item.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg));

                    item = new MvItemInfo("OutputValues", arg.Dictionary.Text("4345"));
                    tempList.Blocks.Add(item);
                    // The output block holds the OUT values of the three PA function blocks, in
                    // place of the current outputs used for HART.
                    item.Items.Add(new MvItemInfo("PA_FB1_Out_Value", arg));
                    item.Items.Add(new MvItemInfo("PA_FB2_Out_Value", arg));
                    item.Items.Add(new MvItemInfo("PA_FB3_Out_Value", arg));

                    item = new MvItemInfo("AdditionalValues", arg.Dictionary.Text("editorB_sId_120315_161020"));
                    tempList.Blocks.Add(item);
                    item.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));
                    break;
                // FF
                case ZalvarenSubDeviceId.BusTypes.ff:
                    // The FF branch has the same layout as the PA branch, with FF_ variable names
                    // throughout.
                    item = new MvItemInfo("MeasValues", arg.Dictionary.Text("4331"));
                    tempList.Blocks.Add(item);
                    item.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue1_Value", arg));
                    item.Items.Add(new MvItemInfo("FF_TB1_PrimaryValue_Value", arg));
                    item.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg));
                    item.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg));

                    item.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue2_Value", arg));
                    item.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg));

                    item = new MvItemInfo("OutputValues", arg.Dictionary.Text("4345"));
                    tempList.Blocks.Add(item);
                    item.Items.Add(new MvItemInfo("FF_FB1_Out_Value", arg));
                    item.Items.Add(new MvItemInfo("FF_FB2_Out_Value", arg));
                    item.Items.Add(new MvItemInfo("FF_FB3_Out_Value", arg));

                    item = new MvItemInfo("AdditionalValues", arg.Dictionary.Text("editorB_sId_120315_161020"));
                    tempList.Blocks.Add(item);
                    item.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));
                    break;
            }
            return tempList;
        }

        /// <summary>
        /// Liste der Messwerte die auf der Trend-Page angezeigt werden
        /// </summary>
        /// <param name="arg">DTM Methoden Argument</param>
        /// <returns></returns>
        [DtmFunction("Liste der Messwerte die auf der Trend-Page angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("MeasValueList")]
        public override MvItemInfoList MeasValueTrendList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes eBusType = subId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes eMeasType = subId.MeasType;

            // Starts from MeasValueList, not from MeasValueWindowList. The three status entries
            // are appended to its flat Items collection, after the measured values it already
            // holds.
            MvItemInfoList tempList = MeasValueList(arg);
            MvItemInfo it = new MvItemInfo("ZalvarenState", arg.Dictionary.Text("3606"));
            // ContentType "Status" marks these three entries as status entries, unlike the value
            // entries taken from MeasValueList.
            it.ContentType = "Status";
            tempList.Items.Add(it);
            it = new MvItemInfo("NamurState", "NAMUR");
            it.ContentType = "Status";
            tempList.Items.Add(it);
            it = new MvItemInfo("DetailedState", "DETAILED");
            it.ContentType = "Status";
            tempList.Items.Add(it);

            return tempList;
        }

        /// <summary>
        /// use case 2220629
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Diagnosewerte die im DTM-Diagnosefenster angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("HartVisible,CurrentOutput2Visible")]
        public override MvItemInfoList DiagnosisWindowList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes eBusType = subId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes eMeasType = subId.MeasType;

            // HartVisible is evaluated once and decides only whether the HART device state block
            // is added in the HART branch.
            bool bHart = HartVisible(arg);

            MvItemInfoList tempList = new MvItemInfoList();
            tempList.Blocks = new MvItemInfoListCollection();
            // The device state entry is added before the switch, so it is always the first block
            // for every bus type.
            MvItemInfo it = new MvItemInfo("ZalvarenState", arg.Dictionary.Text("3606"));
            it.ContentType = "Status";
            tempList.Blocks.Add(it);
            MvItemInfo item;
            // As in MeasValueWindowList, there is no default branch. Other bus types get only the
            // state block and the common blocks added after the switch.
            switch (eBusType)
            {
                // HART 4-20mA
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    {
                        item = new MvItemInfo("MeasValues", arg.Dictionary.Text("editorA_sId_360"));
                        tempList.Blocks.Add(item);
                        // This block holds the status variables of the same level signals whose
                        // values appear in the measured value window.
                        item.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Status1", arg));
                        item.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Status2", arg));
                        item.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Status2", arg));
                        item.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Status1", arg));
                        item.Items.Add(new MvItemInfo("Level_ScaledValue_Status", arg));
                        item.Items.Add(new MvItemInfo("Level_ReliabilityValue_Status", arg));

                        item = new MvItemInfo("OutputMeasValues", arg.Dictionary.Text("editorB_sId_120315_114545"));
                        tempList.Blocks.Add(item);
                        item.Items.Add(new MvItemInfo("MainCurrentValue_Status", arg));
                        if (CurrentOutput2Visible(arg))
                            item.Items.Add(new MvItemInfo("SecondCurrent_Value_Status", arg));

                        // The eight HART device state entries get explicit dictionary labels
                        // instead of the (name, arg) form. A reset button is appended after them.
                        if (bHart)
                        {
                            item = new MvItemInfo("HartDeviceState", arg.Dictionary.Text("3623"));
                            tempList.Blocks.Add(item);
                            item.Items.Add(new MvItemInfo("HartDeviceState_0", arg.Dictionary.Text("3625")));
                            item.Items.Add(new MvItemInfo("HartDeviceState_1", arg.Dictionary.Text("3626")));
                            item.Items.Add(new MvItemInfo("HartDeviceState_2", arg.Dictionary.Text("3627")));
                            item.Items.Add(new MvItemInfo("HartDeviceState_3", arg.Dictionary.Text("3628")));
                            item.Items.Add(new MvItemInfo("HartDeviceState_4", arg.Dictionary.Text("3629")));
                            item.Items.Add(new MvItemInfo("HartDeviceState_5", arg.Dictionary.Text("3630")));
                            item.Items.Add(new MvItemInfo("HartDeviceState_6", arg.Dictionary.Text("3631")));
                            item.Items.Add(new MvItemInfo("HartDeviceState_7", arg.Dictionary.Text("3632")));
                            // The button constructor takes the name, an empty second argument, the
                            // button caption, and the control type.
                            item.Items.Add(new MvItemInfo("HartDeviceState_Reset", "", arg.Dictionary.Text("EditorA_sId_120418_085939"), MvItemInfo.ContolTypeSelection.button));
                        }
                        break;
                    }
                // PROFIBUS PA
                case ZalvarenSubDeviceId.BusTypes.pb:

                    // PROFIBUS PA lists the transducer block statuses and two shared level
                    // statuses. It then adds one block for each of the three output function
                    // blocks.
                    item = new MvItemInfo("MeasValues", arg.Dictionary.Text("editorA_sId_360"));
                    tempList.Blocks.Add(item);
                    item.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue1_Status", arg));
                    item.Items.Add(new MvItemInfo("PA_TB1_PrimaryValue_Status", arg));
                    item.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Status2", arg));
                    item.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue2_Status", arg));
                    item.Items.Add(new MvItemInfo("Level_ReliabilityValue_Status", arg));

                    item = new MvItemInfo("PaOut1", arg.Dictionary.Text("editorB_sId_429"));
                    tempList.Blocks.Add(item);

                    item = new MvItemInfo("PaOut2", arg.Dictionary.Text("editorB_sId_430"));
                    tempList.Blocks.Add(item);

                    item = new MvItemInfo("PaOut3", arg.Dictionary.Text("editorB_sId_431"));
                    tempList.Blocks.Add(item);
                    break;
                // FF
                case ZalvarenSubDeviceId.BusTypes.ff:
                    // FF follows the PA layout with FF_ names and its own three output block
                    // identifiers.
                    item = new MvItemInfo("MeasValues", arg.Dictionary.Text("editorA_sId_360"));
                    tempList.Blocks.Add(item);
                    item.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue1_Status", arg));
                    item.Items.Add(new MvItemInfo("FF_TB1_PrimaryValue_Status", arg));
                    item.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Status2", arg));
                    item.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue2_Status", arg));
                    item.Items.Add(new MvItemInfo("Level_ReliabilityValue_Status", arg));

                    item = new MvItemInfo("FfOut1", arg.Dictionary.Text("editorB_sId_429"));
                    tempList.Blocks.Add(item);

                    item = new MvItemInfo("FfOut2", arg.Dictionary.Text("editorB_sId_430"));
                    tempList.Blocks.Add(item);

                    item = new MvItemInfo("FfOut3", arg.Dictionary.Text("editorB_sId_431"));
                    tempList.Blocks.Add(item);
                    break;
            }
            // From here on, the blocks are added for every bus type, including those without a
            // case above. They always follow the bus-specific blocks.
            item = new MvItemInfo("AdditionalMeasValues", arg.Dictionary.Text("editorB_sId_120315_114753"));
            tempList.Blocks.Add(item);
            item.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Status", arg));

            // Each peak value block has the same pattern: the current value, the user minimum and
            // maximum with their times, and a reset button. A service section follows for one user
            // level only.
            item = new MvItemInfo("PeakValues", arg.Dictionary.Text("editorB_sId_140210_092723"));
            tempList.Blocks.Add(item);
            item.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg.Dictionary.Text("editorA_sId_293")));
            item.Items.Add(new MvItemInfo("UserMinMaxLevelDistance_MinValue", arg.Dictionary.Text("editorB_sId_120423_091530")));
            item.Items.Add(new MvItemInfo("UserMinMaxLevelDistance_MinValueTime", arg.Dictionary.Text("editorA_sId_282")));
            item.Items.Add(new MvItemInfo("UserMinMaxLevelDistance_MaxValue", arg.Dictionary.Text("editorB_sId_120423_091348")));
            item.Items.Add(new MvItemInfo("UserMinMaxLevelDistance_MaxValueTime", arg.Dictionary.Text("editorA_sId_281")));
            item.Items.Add(new MvItemInfo("ResetUserMinMaxLevelDistance", "", arg.Dictionary.Text("editorB_sId_120417_083742"), MvItemInfo.ContolTypeSelection.button));
            // Service min/max rows appear only when the current user is exactly ServiceEbene1,
            // because the check is an equality test. A label entry separates them from the user
            // rows, and they reuse the user rows' captions.
            if (arg.Context.DtmUser == DtmUsers.ServiceEbene1)
            {
                item.Items.Add(new MvItemInfo("Label", arg.Dictionary.Text("editorB_sId_120417_083503"), MvItemInfo.ContolTypeSelection.label));
                item.Items.Add(new MvItemInfo("ServiceMinMaxLevelDistance_MinValue", arg.Dictionary.Text("editorB_sId_120423_091530")));
                item.Items.Add(new MvItemInfo("ServiceMinMaxLevelDistance_MinValueTime", arg.Dictionary.Text("editorA_sId_282")));
                item.Items.Add(new MvItemInfo("ServiceMinMaxLevelDistance_MaxValue", arg.Dictionary.Text("editorB_sId_120423_091348")));
                item.Items.Add(new MvItemInfo("ServiceMinMaxLevelDistance_MaxValueTime", arg.Dictionary.Text("editorA_sId_281")));
            }

            // Same layout as the distance peak values, applied to the reliability value with its
            // own user and service min/max variables and reset button.
            item = new MvItemInfo("PeakValuesRelLevel", arg.Dictionary.Text("editorB_sId_140210_092645"));
            tempList.Blocks.Add(item);
            item.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg.Dictionary.Text("editorB_sId_140210_092802")));
            item.Items.Add(new MvItemInfo("UserMinMaxLevelReliability_MinValue", arg.Dictionary.Text("editorB_sId_120417_081132")));
            item.Items.Add(new MvItemInfo("UserMinMaxLevelReliability_MinValueTime", arg.Dictionary.Text("editorB_sId_120417_081149")));
            item.Items.Add(new MvItemInfo("UserMinMaxLevelReliability_MaxValue", arg.Dictionary.Text("editorB_sId_120417_081205")));
            item.Items.Add(new MvItemInfo("UserMinMaxLevelReliability_MaxValueTime", arg.Dictionary.Text("editorB_sId_120417_081229")));
            item.Items.Add(new MvItemInfo("ResetUserMinMaxLevelReliability", "", arg.Dictionary.Text("editorB_sId_120417_083742"), MvItemInfo.ContolTypeSelection.button));
            if (arg.Context.DtmUser == DtmUsers.ServiceEbene1)
            {
                item.Items.Add(new MvItemInfo("Label", arg.Dictionary.Text("editorB_sId_120417_083503"), MvItemInfo.ContolTypeSelection.label));
                item.Items.Add(new MvItemInfo("ServiceMinMaxLevelReliability_MinValue", arg.Dictionary.Text("editorB_sId_120417_081132")));
                item.Items.Add(new MvItemInfo("ServiceMinMaxLevelReliability_MinValueTime", arg.Dictionary.Text("editorB_sId_120417_081149")));
                item.Items.Add(new MvItemInfo("ServiceMinMaxLevelReliability_MaxValue", arg.Dictionary.Text("editorB_sId_120417_081205")));
                item.Items.Add(new MvItemInfo("ServiceMinMaxLevelReliability_MaxValueTime", arg.Dictionary.Text("editorB_sId_120417_081229")));
            }

            // The temperature block repeats the same pattern for the electronics temperature. It
            // is the last block, so it appears at the end of the diagnosis list.
            item = new MvItemInfo("Temperature", arg.Dictionary.Text("editorA_sId_372"));
            tempList.Blocks.Add(item);
            item.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg.Dictionary.Text("editorB_sId_120503_161636")));
            item.Items.Add(new MvItemInfo("UserMinMaxElectronicTemperature_MinValue", arg.Dictionary.Text("editorB_sId_120423_092009")));
            item.Items.Add(new MvItemInfo("UserMinMaxElectronicTemperature_MinValueTime", arg.Dictionary.Text("editorB_sId_260")));
            item.Items.Add(new MvItemInfo("UserMinMaxElectronicTemperature_MaxValue", arg.Dictionary.Text("editorB_sId_120423_092027")));
            item.Items.Add(new MvItemInfo("UserMinMaxElectronicTemperature_MaxValueTime", arg.Dictionary.Text("editorB_sId_259")));
            item.Items.Add(new MvItemInfo("ResetUserMinMaxElectronicTemperature", "", arg.Dictionary.Text("editorB_sId_120417_083742"), MvItemInfo.ContolTypeSelection.button));
            if (arg.Context.DtmUser == DtmUsers.ServiceEbene1)
            {
                item.Items.Add(new MvItemInfo("Label", arg.Dictionary.Text("editorB_sId_120417_083503"), MvItemInfo.ContolTypeSelection.label));
                item.Items.Add(new MvItemInfo("ServiceMinMaxElectronicTemperature_MinValue", arg.Dictionary.Text("editorB_sId_120423_092009")));
                item.Items.Add(new MvItemInfo("ServiceMinMaxElectronicTemperature_MinValueTime", arg.Dictionary.Text("editorB_sId_260")));
                item.Items.Add(new MvItemInfo("ServiceMinMaxElectronicTemperature_MaxValue", arg.Dictionary.Text("editorB_sId_120423_092027")));
                item.Items.Add(new MvItemInfo("ServiceMinMaxElectronicTemperature_MaxValueTime", arg.Dictionary.Text("editorB_sId_259")));
            }

            // Final block order: device state, bus-specific blocks, additional values, distance
            // peaks, reliability peaks, temperature.
            return tempList;
        }

        #endregion

    }
}
