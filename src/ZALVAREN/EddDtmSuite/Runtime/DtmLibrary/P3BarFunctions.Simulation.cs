/*
 * Builds the simulation and simulation-enable parameter name lists for the bus type taken from the
 * device type id. It also decides which simulation parameters are shown, and pre-fills a
 * simulation value from the live value it simulates. The integer in
 * Simulation_MeasuredValueSelection is the shared key: SimulationValueVisible,
 * PostEditSimulationEnabled and GetMeasuredValueVariable each map the same codes to the same
 * quantity, so a new code has to be added in all three. Visibility also depends on
 * GetActiveSimulationName, whose non-null result is treated as a simulation in progress. The
 * remaining functions answer fixed queries: change-event support, the device picture file and the
 * change counter list.
 */
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using DevDescr = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using Newtonsoft.Json;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Gerätespezifische Funktionen.
    /// </summary>
    public partial class P3BarFunctions : P3Functions
    {
        #region Simulation

        /// <summary>
        /// Liefert Simulationsparameternamen
        /// </summary>
        [DtmFunctionAttribute("Auswahl des Parameternamens für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string[] GetParNameSimulationValues(DtmMethodArgument arg)
        {
            // The bus type is derived from the context's device type id on each call and is not
            // stored, so every call reflects the current context.
            ZalvarenSubDeviceId deviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = deviceId.BusType;
            switch (busType)
            {
                // Profibus devices get the ten common simulation names plus three PA_FB*_Simulate
                // block entries, 13 names in all.
                case ZalvarenSubDeviceId.BusTypes.pb:
                    // Profibus
                    return new string[] { "Simulation_ElectronicTemperature",
                                          "SimulationDensityValue", 
                                          "SimulationDifferentialPressure", 
                                          "SimulationFlow", 
                                          "SimulationPercent",
                                          "SimulationLinPercent",
                                          "SimulationPhysical",
                                          "SimulationSensorPressureValue",
                                          "SimulationSensorStaticPressureValue",
                                          "SimulationSensorTemperatureValue",
                                          "PA_FB1_Simulate",
                                          "PA_FB2_Simulate",
                                          "PA_FB3_Simulate"};
                // Foundation Fieldbus uses the same ten common names, with FF_FB*_Simulate in
                // place of the PA block names.
                case ZalvarenSubDeviceId.BusTypes.ff:
                    // Foundation Fieldbus
                    return new string[] { "Simulation_ElectronicTemperature",
                                          "SimulationDensityValue", 
                                          "SimulationDifferentialPressure", 
                                          "SimulationFlow", 
                                          "SimulationPercent",
                                          "SimulationLinPercent",
                                          "SimulationPhysical",
                                          "SimulationSensorPressureValue",
                                          "SimulationSensorStaticPressureValue",
                                          "SimulationSensorTemperatureValue",
                                          "FF_FB1_Simulate",
                                          "FF_FB2_Simulate",
                                          "FF_FB3_Simulate"};

                // Any bus type other than pb and ff lands here and gets the ten common names plus
                // the two current-output simulations, 12 names.
                default:
                    // Standard HART
                    return new string[] { "Simulation_ElectronicTemperature",
                                          "SimulationDensityValue", 
                                          "SimulationDifferentialPressure", 
                                          "SimulationFlow", 
                                          "SimulationPercent",
                                          "SimulationLinPercent",
                                          "SimulationPhysical",
                                          "SimulationSensorPressureValue",
                                          "SimulationSensorStaticPressureValue",
                                          "SimulationSensorTemperatureValue",
                                          "MainCurrentOutput_Simulation",
                                          "SecondCurrentOutput_Simulation"};
            }
        }

         /// <summary>
        /// Liefert Simulationsparameternamen für die Szenenabhängigkeit
        /// </summary>
        [DtmFunctionAttribute("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string[] GetParNameSimulationEnableValues(DtmMethodArgument arg)
        {
            // Mirrors GetParNameSimulationValues with _Enable names, but the LinPercent and
            // Percent entries are in the opposite order, so the two arrays do not line up position
            // by position.
            ZalvarenSubDeviceId deviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = deviceId.BusType;
            switch (busType)
            {
                // The Profibus block enable names end in _Enabled, unlike the _Enable suffix of
                // the common names.
                case ZalvarenSubDeviceId.BusTypes.pb:
                    // Profibus
                    return new string[] { "Simulation_ElectronicTemperature_Enable",
                                          "SimulationDensityValue_Enable",
                                          "SimulationDifferentialPressure_Enable",
                                          "SimulationFlow_Enable",
                                          "SimulationLinPercent_Enable", 
                                          "SimulationPercent_Enable",
                                          "SimulationPhysical_Enable",
                                          "SimulationSensorPressureValue_Enable",
                                          "SimulationSensorStaticPressureValue_Enable",
                                          "SimulationSensorTemperatureValue_Enable",
                                          "PA_FB1_Simulate_Enabled",
                                          "PA_FB2_Simulate_Enabled",
                                          "PA_FB3_Simulate_Enabled"};
                // Foundation Fieldbus block enables use the _EnableDisable suffix instead.
                case ZalvarenSubDeviceId.BusTypes.ff:
                    // FFB
                    return new string[] { "Simulation_ElectronicTemperature_Enable",
                                          "SimulationDensityValue_Enable",
                                          "SimulationDifferentialPressure_Enable",
                                          "SimulationFlow_Enable",
                                          "SimulationLinPercent_Enable", 
                                          "SimulationPercent_Enable",
                                          "SimulationPhysical_Enable",
                                          "SimulationSensorPressureValue_Enable",
                                          "SimulationSensorStaticPressureValue_Enable",
                                          "SimulationSensorTemperatureValue_Enable",
                                          "FF_FB1_Simulate_EnableDisable",
                                          "FF_FB2_Simulate_EnableDisable",
                                          "FF_FB3_Simulate_EnableDisable"};

                // Fallback for every other bus type; the two current-output enables take the place
                // of the block enables.
                default:
                    // Standard HART
                    return new string[] { "Simulation_ElectronicTemperature_Enable",
                                          "SimulationDensityValue_Enable",
                                          "SimulationDifferentialPressure_Enable",
                                          "SimulationFlow_Enable",
                                          "SimulationLinPercent_Enable", 
                                          "SimulationPercent_Enable",
                                          "SimulationPhysical_Enable",
                                          "SimulationSensorPressureValue_Enable",
                                          "SimulationSensorStaticPressureValue_Enable",
                                          "SimulationSensorTemperatureValue_Enable",
                                          "MainCurrentOutput_Simulation_Enable",
                                          "SecondCurrentOutput_Simulation_Enable"};
            }
        }

        /// <summary>
        /// Returns true only while GetActiveSimulationName yields null, so the measured-value
        /// selection is visible only when no simulation is active.
        /// </summary>
        [DtmFunctionAttribute("gibt an ob Simulation läuft")]
        [UsedVariables("")]
        [UsedFunctions("GetParNameSimulationEnableValues")]
        public override bool SimulationMeasuredValueSelectionVisible(DtmMethodArgument arg)
        {
            return GetActiveSimulationName(arg) == null;
        }


        /// <summary>
        /// Answers whether the parameter named in arg.ValueToCheck is shown, in two passes: a gate
        /// on whether a simulation is running, then a match that shows a parameter only when
        /// Simulation_MeasuredValueSelection holds its code.
        /// </summary>
        [DtmFunctionAttribute("steuert Sichtbarkeit von Simulationswerten")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("GetParNameSimulationEnableValues")]
        public override bool SimulationValueVisible(DtmMethodArgument arg)
        {
            // A non-null name from GetActiveSimulationName counts as a simulation in progress.
            bool isSimulating = GetActiveSimulationName(arg) != null;
            if (!isSimulating)
            {
                // With no active simulation, every simulation value parameter is hidden whatever
                // the selection; enable parameters are not listed here and fall through to the
                // selection check below.
                switch (arg.ValueToCheck)
                {
                    case "Simulation_ElectronicTemperature_Value":
                    case "SimulationSensorTemperatureValue_Value":
                    case "SimulationDensityValue_Value":
                    case "SimulationDifferentialPressure_Value":
                    case "SimulationFlow_Value":
                    case "SimulationLinPercent_Value":
                    case "SimulationPercent_Value":
                    case "SimulationPhysical_Value":
                    case "SimulationSensorPressureValue_Value":
                    case "SimulationSensorStaticPressureValue_Value":
                    case "MainCurrentOutput_Simulation_Value":
                    case "SecondCurrentOutput_Simulation_Value":
                    case "PA_FB1_Simulate_Value":
                    case "PA_FB2_Simulate_Value":
                    case "PA_FB3_Simulate_Value":
                    case "FF_FB1_Simulate_SimulateValue":
                    case "FF_FB2_Simulate_SimulateValue":
                    case "FF_FB3_Simulate_SimulateValue":
                        return false;
                    default:
                        break;
                }
            }
            // The selection code decides which single quantity has its value and enable parameters
            // visible; all other listed pairs are hidden.
            int measuredValueSelection = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
            switch (arg.ValueToCheck)
            {
                // A value parameter and its enable parameter share one code; for example,
                // selection 22 shows SimulationFlow_Value and SimulationFlow_Enable and hides
                // every other listed pair.
                case "SimulationFlow_Value":
                case "SimulationFlow_Enable":
                    return measuredValueSelection == 22;
                case "SimulationPhysical_Value":
                case "SimulationPhysical_Enable":
                    return measuredValueSelection == 0;
                case "SimulationDifferentialPressure_Value":
                case "SimulationDifferentialPressure_Enable":
                    return measuredValueSelection == 27;
                case "SimulationDensityValue_Value":
                case "SimulationDensityValue_Enable":
                    return measuredValueSelection == 25;
                case "SimulationSensorStaticPressureValue_Value":
                case "SimulationSensorStaticPressureValue_Enable":
                    return measuredValueSelection == 21;
                case "SimulationPercent_Value":
                case "SimulationPercent_Enable":
                    return measuredValueSelection == 1;
                case "SimulationLinPercent_Value":
                case "SimulationLinPercent_Enable":
                    return measuredValueSelection == 2;
                case "SimulationSensorTemperatureValue_Value":
                case "SimulationSensorTemperatureValue_Enable":
                    return measuredValueSelection == 26;
                case "Simulation_ElectronicTemperature_Value":
                case "Simulation_ElectronicTemperature_Enable":
                    return measuredValueSelection == 5;
                case "MainCurrentOutput_Simulation_Enable":
                case "MainCurrentOutput_Simulation_Value":
                    return measuredValueSelection == 4;
                case "SecondCurrentOutput_Simulation_Enable":
                case "SecondCurrentOutput_Simulation_Value":
                    return measuredValueSelection == 20;
                // Codes 7, 8 and 9 serve both the PA_ and the FF_ block entries, which differ only
                // by name.
                case "PA_FB1_Simulate_Enabled":
                case "PA_FB1_Simulate_Value":
                    return measuredValueSelection == 7;
                case "PA_FB2_Simulate_Enabled":
                case "PA_FB2_Simulate_Value":
                    return measuredValueSelection == 8;
                case "PA_FB3_Simulate_Enabled":
                case "PA_FB3_Simulate_Value":
                    return measuredValueSelection == 9;
                case "FF_FB1_Simulate_EnableDisable":
                case "FF_FB1_Simulate_SimulateValue":
                    return measuredValueSelection == 7;
                case "FF_FB2_Simulate_EnableDisable":
                case "FF_FB2_Simulate_SimulateValue":
                    return measuredValueSelection == 8;
                case "FF_FB3_Simulate_EnableDisable":
                case "FF_FB3_Simulate_SimulateValue":
                    return measuredValueSelection == 9;
                // Any parameter name not listed above stays visible, whether or not a simulation
                // is running.
                default:
                    return true;
            }
        }

        /// <summary>
        /// Runs after the selection is edited. It looks up the live variable for the selected code
        /// through GetMeasuredValueVariable and, if that variable's data is fully loaded, writes
        /// its value as the offline value of the matching simulation value parameter, so the
        /// simulation value begins at the current reading.
        /// </summary>
        [DtmFunctionAttribute("Post Edit für die Auswahl des Simulationswertes")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("")]
        public void PostEditSimulationEnabled(DtmMethodArgument arg)
        {
            // The bus type matters only for codes 7 to 9, where it chooses between PA_ and FF_
            // names.
            ZalvarenSubDeviceId deviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = deviceId.BusType;
            int measuredValueSelection = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
            // Null for codes without a live variable (3, 6, 23, 24 or any unknown code); in that
            // case nothing is written.
            InstanceVariable instanceVariable = GetMeasuredValueVariable(arg, measuredValueSelection, busType);
            if (instanceVariable != null)
            {
                // Any status other than allDataLoaded leaves the simulation value unchanged.
                if (instanceVariable.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    // The value is read as a double for every code and written as is; no unit or
                    // range conversion happens here.
                    double measuredValue = instanceVariable.ValueDbl;
                    // The cases are keyed on the string form of the code and must agree with
                    // GetMeasuredValueVariable. For selection 22, FlowValue_Value is read there
                    // and its value is written here to SimulationFlow_Value.
                    switch (measuredValueSelection.ToString())
                    {
                        case ("22"): // SimulationFlow
                            {
                                arg.Variables.GetVariable("SimulationFlow_Value").SetOfflineValue(measuredValue);
                                break;
                            }
                        case ("0"): // SimulationPhysical
                            {
                                arg.Variables.GetVariable("SimulationPhysical_Value").SetOfflineValue(measuredValue);
                                break;
                            }
                        case ("27"): // SimulationDifferentialPressure
                            {
                                arg.Variables.GetVariable("SimulationDifferentialPressure_Value").SetOfflineValue(measuredValue);
                                break;
                            }
                        case ("25"): // SimulationDensityValue
                            {
                                arg.Variables.GetVariable("SimulationDensityValue_Value").SetOfflineValue(measuredValue);
                                break;
                            }
                        case ("21"): // SimulationSensorStaticPressureValue
                            {
                                arg.Variables.GetVariable("SimulationSensorStaticPressureValue_Value").SetOfflineValue(measuredValue);
                                break;
                            }
                        case ("1"): // SimulationPercent
                            {
                                arg.Variables.GetVariable("SimulationPercent_Value").SetOfflineValue(measuredValue);
                                break;
                            }
                        case ("2"): // SimulationLinPercent
                            {
                                arg.Variables.GetVariable("SimulationLinPercent_Value").SetOfflineValue(measuredValue);
                                break;
                            }
                        case ("26"): // SimulationSensorTemperatureValue
                            {
                                arg.Variables.GetVariable("SimulationSensorTemperatureValue_Value").SetOfflineValue(measuredValue);
                                break;
                            }
                        case ("5"): // Simulation_ElectronicTemperature
                            {
                                arg.Variables.GetVariable("Simulation_ElectronicTemperature_Value").SetOfflineValue(measuredValue);
                                break;
                            }
                        case ("4"): // MainCurrentOutput_Simulation
                            {
                                arg.Variables.GetVariable("MainCurrentOutput_Simulation_Value").SetOfflineValue(measuredValue);
                                break;
                            }
                        case ("20"): // SecondCurrentOutput_Simulation
                            {
                                arg.Variables.GetVariable("SecondCurrentOutput_Simulation_Value").SetOfflineValue(measuredValue);
                                break;
                            }
                        case ("7"): // PA_FB1_Simulate
                            {
                                // Profibus writes the PA_ block value; any other bus type writes
                                // the FF_ name, matching the variable chosen in
                                // GetMeasuredValueVariable.
                                if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                                    arg.Variables.GetVariable("PA_FB1_Simulate_Value").SetOfflineValue(measuredValue);
                                else
                                    arg.Variables.GetVariable("FF_FB1_Simulate_SimulateValue").SetOfflineValue(measuredValue);
                                break;
                            }
                        // Code 8 follows the same bus split as code 7, for the second block.
                        case ("8"): // PA_FB2_Simulate
                            {
                                if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                                    arg.Variables.GetVariable("PA_FB2_Simulate_Value").SetOfflineValue(measuredValue);
                                else
                                    arg.Variables.GetVariable("FF_FB2_Simulate_SimulateValue").SetOfflineValue(measuredValue);
                                break;
                            }
                        // Code 9 follows the same bus split, for the third block.
                        case ("9"): // PA_FB3_Simulate
                            {
                                if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                                    arg.Variables.GetVariable("PA_FB3_Simulate_Value").SetOfflineValue(measuredValue);
                                else
                                    arg.Variables.GetVariable("FF_FB3_Simulate_SimulateValue").SetOfflineValue(measuredValue);
                                break;
                            }
                    }
                }
            }
        }

            /// <summary>
            /// Liefert einen Messwert für die Auswahl
            /// </summary>
            /// <param name="arg"></param>
            /// <param name="selectionId"></param>
            /// <param name="busType"></param>
            /// <returns></returns>
            private InstanceVariable GetMeasuredValueVariable(DtmMethodArgument arg, int selectionId, ZalvarenSubDeviceId.BusTypes busType)
            {
                // Maps a selection code to the live variable whose value seeds the matching
                // simulation. The codes are the same ones SimulationValueVisible and
                // PostEditSimulationEnabled use.
                switch (selectionId)
                {
                    case (21): // SimulationSensorStaticPressureValue
                        return arg.Variables.GetVariable("SensorStaticPressureValue_Value");
                    case (22): // SimulationFlow
                        return arg.Variables.GetVariable("FlowValue_Value");
                    // Some selections read one element of a combined variable. Code 0 takes Value1
                    // of the pressure-and-height variable, and codes 1 and 2 take Value1 and
                    // Value2 of the proportional-and-linearised variable.
                    case (0): // SimulationPhysical
                        return arg.Variables.GetVariable("PhysicalPressureAndHeightValues_Value1");
                    case (27): // SimulationDifferentialPressure
                        return arg.Variables.GetVariable("PressureValue_Value");
                    case (25): // SimulationDensityValue
                        return arg.Variables.GetVariable("DensityValue_Value");
                    case (1): // SimulationPercent
                        return arg.Variables.GetVariable("ProportionalValueAndLinValues_Value1");
                    case (2): // SimulationLinPercent
                        return arg.Variables.GetVariable("ProportionalValueAndLinValues_Value2");
                    case (26): // SimulationSensorTemperatureValue
                        return arg.Variables.GetVariable("SensorTemperatureValue_Value");
                    case (5): // Simulation_ElectronicTemperature
                        return arg.Variables.GetVariable("ElectronicTemperatureValue_Value");
                    case (4): // MainCurrentOutput_Simulation
                        return arg.Variables.GetVariable("MainCurrentValue_Value");
                    case (20): // SecondCurrentOutput_Simulation
                        return arg.Variables.GetVariable("SecondCurrent_Value_Value");
                    // For the block codes, the bus type picks the PA_ output variable on Profibus
                    // and the FF_ one for every other bus type.
                    case (7): // PA_FB1_Simulate
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb) return arg.Variables.GetVariable("PA_FB1_Out_Value"); else return arg.Variables.GetVariable("FF_FB1_Out_Value");
                    case (8): // PA_FB2_Simulate
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb) return arg.Variables.GetVariable("PA_FB2_Out_Value"); else return arg.Variables.GetVariable("FF_FB2_Out_Value");
                    case (9): // PA_FB3_Simulate
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb) return arg.Variables.GetVariable("PA_FB3_Out_Value"); else return arg.Variables.GetVariable("FF_FB3_Out_Value");
                    // Codes 3, 6, 23 and 24 are listed here but, like any unknown code, return
                    // null, so PostEditSimulationEnabled then does nothing.
                    case (3):
                    case (6):
                    case (23):
                    case (24):
                    default:
                        return null;
                }
            }

            #endregion

            #region Pruefung

            /// <summary>
            /// Liefert TRUE falls Parameteränderungsspeicher existiert
            /// </summary>
            [DtmFunctionAttribute("Prüft ob Parameteränderungsspeicher verfügbar ist")]
            [UsedVariables("")]
            [UsedFunctions("")]
            public override bool CheckParameterChangeEventsSupported(DtmMethodArgument arg)
            {
                // Always true for this class, whatever the bus type or sensor.
                return true;
            }


            #endregion

            #region GeneralFunctions

            /// <summary>
            /// BitmapFilname liefern
            /// </summary>
            [DtmFunctionAttribute("Dateiname des Gerätebilds")]
            [UsedVariables("SensorSystemInfoMaster_Type")]
            [UsedFunctions("IsDif")]
            public override string DeviceBitmapFile(VvoDeviceTypeInfo thisDeviceInfo, DtmMethodArgument arg)
            {
                // The IsDif check comes first, so its picture takes precedence over any sensor
                // type value.
                if (IsDif(arg))
                    return "F-DIF65.png";

                // Otherwise the picture follows the integer in SensorSystemInfoMaster_Type: 81, 82
                // and 83 each have their own file, 86 and 87 share one, and any other value gets
                // the same file as 82.
                switch (arg.Variables.GetVariable("SensorSystemInfoMaster_Type").ValueInt)
                {
                    case 81:
                        return "F-BR61.png";
                    case 82:
                        return "F-BR52.png";
                    case 83:
                        return "F-BR63.png";
                    case 86:
                        {
                            return "F-BR66.png";
                        }
                    case 87:
                        {
                            return "F-BR66.png";
                        }
                    default: // BR52
                        return "F-BR52.png";
                }
            }

            #endregion

            /// <summary>
            /// Liefert die ChangeCountervariablen
            /// </summary>
            [DtmFunctionAttribute("")]
            [UsedVariables("")]
            [UsedFunctions("IsHartDevice")]
            public override string GetChangeCounterList(DtmMethodArgument arg)
            {
                // The result is a comma-separated list of change counter variable names, without
                // spaces, chosen by bus type.
                ZalvarenSubDeviceId deviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                // The order of tests matters: Profibus is checked first, then IsHartDevice, then
                // Foundation Fieldbus. The two bus lists add per-block and TB1 revision entries to
                // the three common counters.
                if (deviceId.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                    return "ChangeCounterCustomerParameter,ChangeCounterLinTable,ChangeCounterLabParameter,PA_FB1_StRev_Data,PA_FB2_StRev_Data,PA_FB3_StRev_Data,PA_TB1_StRev_Data";
                else if (deviceId.IsHartDevice())
                    return "ChangeCounterCustomerParameter,ChangeCounterLinTable,ChangeCounterLabParameter";
                else if (deviceId.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                    return "ChangeCounterCustomerParameter,ChangeCounterLinTable,ChangeCounterLabParameter,FF_FB1_StRev_Data,FF_FB2_StRev_Data,FF_FB3_StRev_Data,FF_TB1_StRev_Data";
                // An empty string comes back when none of the three tests match.
                return "";
            }

    }
}
