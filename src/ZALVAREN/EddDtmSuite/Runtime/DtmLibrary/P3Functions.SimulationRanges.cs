#region -------------------------------------------
//....Namespaces

using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;
using System;
using System.Linq;
using System.Globalization;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table;

#endregion
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3Functions : DtmMethodsBase
    {
        /// <summary>
        /// Maps the index in Simulation_MeasuredValueSelection to the lowest value the user may
        /// simulate for that quantity. The bound is either a fixed constant or the current value of
        /// another device variable. RangeMaxSimulationValue uses the same indices for the upper
        /// bound, so both switches must change together. Indices that are not listed, such as 10,
        /// 13 to 17, 19, 23, 28 and 29, keep the starting value of 0.
        /// </summary>
        [DtmFunction("Begrenzung Min für Simulationswert")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("GetActiveSimulationName")]
        public string RangeMinSimulationValue(DtmMethodArgument arg)
        {
            // The starting value is the result for any selection index that no case below matches.
            double ret = 0.0;
            switch (arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt)
            {
                // The variable name comes from GetParNameSimulationPhysicalMin. The
                // null-conditional access with ?? 0.0 turns a variable that the device lacks into
                // a lower bound of 0 instead of an exception.
                case 0:     ret = arg.Variables.GetVariable(GetParNameSimulationPhysicalMin())?.ValueDbl ?? 0.0; break;  // Physical value (level, distance, vol.flow, mass flow)
                // Indices 1 and 2 share the percent bound of -10, so with the maximum of 110 the
                // percent simulation can go 10 points past either end of 0 to 100.
                case 1:
                case 2:     ret = -10;                            break;  // Percent (level, interface) 
                // The scaling bound is read from the device, so the allowed range follows whatever
                // scaling limits are configured at call time.
                case 3:     ret = arg.Variables.GetVariable("Simulation_ScalingLimits_MinValue").ValueDbl; break;  // Scaling
                // The fixed 3.55 is paired with 21.7 in RangeMaxSimulationValue, and index 20
                // reuses the same pair.
                case 4:     ret = 3.55;                           break;  // Level Current output
                case 5:
                case 26:
                case 32:
                case 33:
                    // Indices 5, 26, 32 and 33 share one bound that depends on the temperature
                    // unit. Up to three variable names are tried in order, and the first one the
                    // device defines decides the unit. The same lookup chain appears in
                    // RangeMaxSimulationValue and must stay identical, so that both bounds are
                    // taken in the same unit.
                    ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable temperatureUnitVariable = arg.Variables.GetVariable("DeviceUnits_TemperatureUnit");
                    if (temperatureUnitVariable == null) temperatureUnitVariable = arg.Variables.GetVariable("TemperatureUnit_Unit");
                    if (temperatureUnitVariable == null) temperatureUnitVariable = arg.Variables.GetVariable("TemperatureUnit");
                    // If none of the three unit variables exists, this case leaves ret at 0.0.
                    // RangeMaxSimulationValue then gives 100 for the same selection.
                    if (temperatureUnitVariable != null)
                    {
                        // Each commented unit has two codes that give the same bound, and any
                        // other code falls to the default of -60. The three minimum and maximum
                        // pairs describe one span. -76 and 302 are -60 and 150 passed through
                        // ×9/5+32. 213 and 423 are -60 and 150 plus 273.15, with the fractions
                        // dropped. For example, unit code 1000 gives the range 213 to 423.
                        switch (temperatureUnitVariable.ValueInt)
                        {
                            case 33:    // °F
                            case 1002:
                                ret = -76;
                                break;
                            case 35:    // K
                            case 1000:
                                ret = 213;
                                break;
                            default:
                                ret = -60;
                                break;
                        }
                    }
                    break;  // Temperature
                // The height lower bound is the value of the variable whose name
                // GetParNameSimulationLevelMin returns, read as a double.
                case 6:     ret = arg.Variables.GetVariable(GetParNameSimulationLevelMin()).ValueDbl; break;  // Height 
                case 7:
                case 8:
                case 9:
                case 11:
                case 12:
                // All six indices start at 0, but their upper bounds differ in
                // RangeMaxSimulationValue. Indices 7 to 9 go up to 1e10, 11 and 18 up to 5000, and
                // 12 up to 100.
                case 18:    ret = 0;                              break;  // HW 2x, used/free FF blocks, reliability, dielectric, arc detection
                // This uses the same 3.55 floor as index 4, and the maximum side also matches with
                // 21.7.
                case 20:    ret = 3.55;                           break;  // Sensor ouput current simulation - Pulse 4x
                // Indices 21, 22, 25 and 27 each read their own limit variable. The simulated
                // value then stays inside limits that the device itself reports, rather than a
                // constant.
                case 21:    ret = arg.Variables.GetVariable("SimulationSensorStaticPressureValueLimits_MinValue").ValueDbl; break;  // Static pressure - Barrel
                case 22:    ret = arg.Variables.GetVariable("SimulationFlowLimits_MinValue").ValueDbl; break;  // Flow - Flex
                case 24:    ret = 0;                              break;  // Measurement refresh rate
                case 25:    ret = arg.Variables.GetVariable("SimulationSensorDensityValueLimits_MinValue").ValueDbl; break;  // Density - Flex
                case 27:    ret = arg.Variables.GetVariable("SimulationDifferntialPressureLimits_MinValue").ValueDbl; break;  // Differential pressure - Flex
                case 30:    ret = 0;                              break;  // Input voltage - FLOW 4.0
                case 31:    ret = 0;                              break;  // Filtered counts
                case 34:    ret = 4;                              break;  // Signal noise rate
                // The stage-mode lower bound is read from Simulation_StageLimits_MinValue, and its
                // maximum comes from the matching _MaxValue variable.
                case 35:    ret = arg.Variables.GetVariable("Simulation_StageLimits_MinValue").ValueDbl; break;  // Level simulation stage mode
                case 36:    ret = 0;                              break;  // Cone Coverage state
                case 37:    ret = 0;                              break;  // Geophone frequency value
                case 38:    ret = 0;                              break;  // Geophone amplitude 1
                case 39:
                // Indices 39 and 40 reuse the physical-value lookup of index 0, including the
                // fallback to 0.0 when the variable is missing.
                case 40:    ret = arg.Variables.GetVariable(GetParNameSimulationPhysicalMin())?.ValueDbl ?? 0.0; break;  // PN_FB_Distance_Simulate
                // Index 41 reuses the scaling limit of index 3, so its range follows the same
                // configured scaling as that selection.
                case 41:    ret = arg.Variables.GetVariable("Simulation_ScalingLimits_MinValue").ValueDbl; break;  // PN_FB_Volume_Simulate
                case 42:    
                // Indices 42 to 52 all have a floor of 0. Together with the maximum switch, each
                // of them gets a fixed range of 0 to 100.
                case 43:    ret = 0;                              break;  // PN_FB_Percent_Simulate, PN_FB_LinPercent_Simulate
                case 44:    ret = 0;                              break;  // Simulation_Density
                case 45:    ret = 0;                              break;  // Simulation_MassFlow,
                case 46:    ret = 0;                              break;
                case 47:    ret = 0;                              break;  // Simulation_XrayState,
                case 48:    ret = 0;                              break;
                case 49:    ret = 0;                              break;  // Simulation_VolumeFlowRate,
                case 50:    ret = 0;                              break;  // Simulation_Load,
                case 51:    ret = 0;                              break;  // Simulation_BeltSpeed,
                case 52:    ret = 0;                              break;  // Simulation_HighVoltage,
            }
            // Formatting with the invariant culture always writes '.' as the decimal separator. So
            // 3.55 becomes "3.55" and never "3,55", whatever the user's locale.
            return ret.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// This is the upper-bound counterpart of RangeMinSimulationValue, keyed by the same
        /// selection index. The starting value here is 100. An unlisted index such as 10 therefore
        /// ends up with the range "0" to "100" across the two functions. The result is returned as
        /// an invariant-culture string like the minimum.
        /// </summary>
        [DtmFunction("Begrenzung Max für Simulationswert")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("GetActiveSimulationName")]
        public string RangeMaxSimulationValue(DtmMethodArgument arg)
        {
            double ret = 100;
            switch (arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt)
            {
                // The physical maximum is the value of the variable whose name
                // GetParNameSimulationPhysicalMax returns. Indices 39 and 40 below use the same
                // lookup.
                case 0:     ret = arg.Variables.GetVariable(GetParNameSimulationPhysicalMax()).ValueDbl; break;  // Physical value (level, distance, vol.flow, mass flow)
                case 1:
                // 110 mirrors the -10 floor, giving percent selections the range -10 to 110.
                case 2:     ret = 110;                           break;  // Percent (level, interface) 
                case 3:     ret = arg.Variables.GetVariable("Simulation_ScalingLimits_MaxValue").ValueDbl; break;  // Scaling
                // This is the upper bound to the 3.55 floor, so the range for index 4 is 3.55 to
                // 21.7.
                case 4:     ret = 21.7;                          break;  // Level Current output
                case 5:
                case 26:
                case 32:
                case 33:
                    // This is the same three-name unit lookup as in RangeMinSimulationValue.
                    // Whichever variable exists first decides the unit for both bounds.
                    ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable temperatureUnitVariable = arg.Variables.GetVariable("DeviceUnits_TemperatureUnit");
                    if (temperatureUnitVariable == null) temperatureUnitVariable = arg.Variables.GetVariable("TemperatureUnit_Unit");
                    if (temperatureUnitVariable == null) temperatureUnitVariable = arg.Variables.GetVariable("TemperatureUnit");
                    // When no unit variable exists, ret keeps its starting 100, so these indices
                    // then simulate from 0 to 100.
                    if (temperatureUnitVariable != null)
                    {
                        // The unit codes match those of the minimum switch. The defaults of -60
                        // and 150 apply to any code other than the four listed.
                        switch (temperatureUnitVariable.ValueInt)
                        {
                            case 33:    // °F
                            case 1002:
                                ret = 302;
                                break;
                            case 35:    // K
                            case 1000:
                                ret = 423;
                                break;
                            default:
                                ret = 150;
                                break;
                        }
                    }
                    break;  // Temperature
                case 6:     ret = arg.Variables.GetVariable(GetParNameSimulationLevelMax()).ValueDbl; break;  // Height
                // The three block indices share a very large ceiling of 1e10, with a floor of 0
                // from the minimum switch.
                case 7:     ret = 1e+10;                         break;  // FF Block 1
                case 8:     ret = 1e+10;                         break;  // FF Block 2
                case 9:     ret = 1e+10;                         break;  // FF Block 3
                // Reliability and arc detection (index 18) both allow 0 to 5000, while
                // dielectricity allows 0 to 100.
                case 11:    ret = 5000;                          break;  // Reliability
                case 12:    ret = 100;                           break;  // Dielectricity
                case 18:    ret = 5000;                          break;  // Arc detection
                case 20:    ret = 21.7;                          break;  // Sensor ouput current simulation - Pulse 4x
                case 21:    ret = arg.Variables.GetVariable("SimulationSensorStaticPressureValueLimits_MaxValue").ValueDbl; break;  // Static pressure - Barrel
                case 22:    ret = arg.Variables.GetVariable("SimulationFlowLimits_MaxValue").ValueDbl; break;  // Flow - Flex
                // With the floors from the minimum switch, the ranges become 0 to 20 here, 0 to 40
                // for index 30, 0 to 300000 for index 31, and 4 to 53 for index 34.
                case 24:    ret = 20;                            break;  // Measurement refresh rate
                case 25:    ret = arg.Variables.GetVariable("SimulationSensorDensityValueLimits_MaxValue").ValueDbl; break;  // Density - Flex
                case 27:    ret = arg.Variables.GetVariable("SimulationDifferntialPressureLimits_MaxValue").ValueDbl; break;  // Differential pressure - Flex
                case 30:    ret = 40;                            break;  // Input voltage - FLOW 4.0
                case 31:    ret = 300000;                        break;  // Filtered counts
                case 34:    ret = 53;                            break;  // Signal noise rate
                case 35:    ret = arg.Variables.GetVariable("Simulation_StageLimits_MaxValue").ValueDbl; break;  // Level simulation stage mode 
                case 36:    ret = 100;                           break;  // Cone Coverage state
                // Geophone frequency may go from 0 to 1000000, and amplitude (index 38) from 0 to
                // 100.
                case 37:    ret = 1000000;                       break;  // Geophone frequency value
                case 38:    ret = 100;                           break;  // Geophone amplitude 1
                case 39:
                // Indices 39 and 40 take the physical maximum, just as index 0 does.
                case 40:    ret = arg.Variables.GetVariable(GetParNameSimulationPhysicalMax()).ValueDbl; break;  // PN_FB_Distance_Simulate
                case 41:    ret = arg.Variables.GetVariable("Simulation_ScalingLimits_MaxValue").ValueDbl; break;  // PN_FB_Volume_Simulate
                case 42:
                // Indices 42 to 52 all end at 100, each matching a floor of 0.
                case 43:    ret = 100;                           break;  // PN_FB_Percent_Simulate, PN_FB_LinPercent_Simulate
                case 44:    ret = 100;                           break;  // Simulation_Density
                case 45:    ret = 100;                           break;  // Simulation_MassFlow,
                case 46:    ret = 100;                           break;
                case 47:    ret = 100;                           break;  // Simulation_XrayState,
                case 48:    ret = 100;                           break;
                case 49:    ret = 100;                           break;  // Simulation_VolumeFlowRate,
                case 50:    ret = 100;                           break;  // Simulation_Load,
                case 51:    ret = 100;                           break;  // Simulation_BeltSpeed,
                case 52:    ret = 100;                           break;  // Simulation_HighVoltage,
            }
            // The invariant culture keeps the string format identical to RangeMinSimulationValue.
            return ret.ToString(CultureInfo.InvariantCulture);
        }



        /// <summary>
        /// Returns selection index 0, which GetSimulationParName maps to the physical-value
        /// parameter. The method is virtual, so a derived class can pick a different starting
        /// selection.
        /// </summary>
        public virtual int GetDefaultSimulation(DtmMethodArgument arg)
        {
            return 0;//Level - Level
        }

        /// <summary>
        /// Walks the enable-variable names from GetParNameSimulationEnableValues in list order and
        /// returns the first name whose variable reports an enabled state. The first match wins, so
        /// the order of that list decides which simulation is reported when several are enabled.
        /// For example, suppose the list is [X, FF_FB1_Simulate_EnableDisable], X holds 0 and the
        /// FF variable holds 2. The method then returns "FF_FB1_Simulate_EnableDisable".
        /// </summary>
        public string GetActiveSimulationName(DtmMethodArgument arg)
        {
            // get simulation enable list
            string[] simEnableList = GetParNameSimulationEnableValues(arg);
            // find enable variable
            foreach (string simEnKey in simEnableList)
            {
                // find the variable with value "Enable"
                ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable ivar = arg.Variables.GetVariable(simEnKey);
                // Names the device does not define are skipped, so one shared name list can serve
                // devices that have only some of these variables.
                if (ivar != null)
                {

                    // The three FF block enable variables count as enabled at value 2, and every
                    // other name counts as enabled at value 1. The comparison is exact and
                    // case-sensitive.
                    if (simEnKey == "FF_FB1_Simulate_EnableDisable" || simEnKey == "FF_FB2_Simulate_EnableDisable" || simEnKey == "FF_FB3_Simulate_EnableDisable")
                    {
                        if (ivar.ValueInt == 2)
                        {
                            return simEnKey;//FlexOption: and PULS 2.0/4.0: HART-Block and FF-Block are separated, code=TE
                        }
                    }
                    else
                    {
                        if (ivar.ValueInt == 1)
                        {
                            return simEnKey; //code=E
                        }
                    }
                }
            }
            // Returns null when no listed variable is enabled, so callers must handle a null name.
            return null;
        }

        /// <summary>
        /// Maps the same selection index used by the two range functions to the name of the
        /// variable that holds the simulated value. An index with no case, such as 10, 16 or 23,
        /// returns an empty string. The bus type is derived from the device type id on every call,
        /// but only indices 7 to 9 use it.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("GetActiveSimulationName")]
        public string GetSimulationParName(DtmMethodArgument arg)
        {
            string parName = "";
            // The sub-device id is parsed from arg.Context.DeviceTypeId, and only its bus type is
            // read.
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bus = zalvarenSubDeviceId.BusType;
            switch (arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt)
            {
                // Indices 0 to 6 delegate to GetParNameSimulation helpers. Most of them take arg,
                // so the name can depend on the device. The temperature helper (index 5) takes no
                // argument.
                case 0: parName = GetParNameSimulationPhysical(arg); break; // Physical value (level, distance, vol.flow, mass flow) 
                case 1: parName = GetParNameSimulationPercent(arg); break; // Percent (level, interface) 
                case 2: parName = GetParNameSimulationLinPercent(arg); break; // Linearisation Percent (level, interface) 
                case 3: parName = GetParNameSimulationScaling(arg); break; // Scaling 
                case 4: parName = GetParNameSimulationCurrentOutput(arg); break; // Level Current output 
                case 5: parName = GetParNameSimulationTemperature(); break;     // Temperature 
                case 6: parName = GetParNameSimulationHeight(arg); break; // Interface level - Height
                // For indices 7 to 9, the pb bus type selects the PA_ names, and any other bus
                // type selects the FF_ names.
                case 7: if (bus == ZalvarenSubDeviceId.BusTypes.pb) parName = "PA_FB1_Simulate"; else parName = "FF_FB1_Simulate"; break;                      // FF Block 1
                case 8: if (bus == ZalvarenSubDeviceId.BusTypes.pb) parName = "PA_FB2_Simulate"; else parName = "FF_FB2_Simulate"; break;                      // FF Block 2
                case 9: if (bus == ZalvarenSubDeviceId.BusTypes.pb) parName = "PA_FB3_Simulate"; else parName = "FF_FB3_Simulate"; break;                      // FF Block 3
                // From index 11 onward the names are fixed strings. Indices 26, 32 and 33 share
                // the temperature range logic with index 5 but map to their own variables.
                case 11: parName = "Level_SimulationReliability"; break;																				// Message reliability display for HW 2.x
                case 12: parName = "Simulation_Dielectricity"; break;																					// Dielectricity simulation
                case 13: parName = "Interface_SimulationPhysical"; break;																				// Physical value (level, distance, vol.flow, mass flow) 
                case 14: parName = "Interface_SimulationPercent"; break;                                                                                // Percent (level, interface) 
                case 15: parName = "Interface_SimulationLinPercent"; break;                                                                             // Linearisation Percent (level, interface)  
                case 17: parName = "Interface_SimulationHeight"; break;                                                                                 // Interface level - Height
                case 18: parName = "Interface_SimulationReliability"; break;                                                                            // Message reliability display for HW 2.x
                case 19: parName = "Simulation_LayerThickness"; break;                                                                                  // Layer Thickness
                case 20: parName = "SecondCurrentOutput_Simulation"; break;                                                                             // Sensor ouput current simulation - Pulse 4x
                case 21: parName = "SimulationSensorStaticPressureValue"; break; // Static pressure simulation - Barrel
                case 22: parName = "SimulationFlow"; break; // Flow simulation - Flex
                case 24: parName = "Level_SimulationMeasurementRate"; break; // Measurement refresh rate
                case 25: parName = "SimulationDensityValue"; break; // Density simulation - Flex
                case 26: parName = "SimulationSensorTemperatureValue"; break; // Temperature simulation
                case 27: parName = "SimulationDifferentialPressure"; break; // Differential sensor pressure simulation - Flex
                case 28: parName = "SimulationSwitchingState1"; break;  // Switching state1 - Barrel
                case 29: parName = "SimulationSwitchingState2"; break;  // Switching state2 - Barrel
                case 30: parName = "SensorInputVoltageSimulation"; break; // Input voltage simulation - Flex 4.0
                case 31: parName = "Simulation_FilteredCounts"; break; // Filtered counts
                case 32: parName = "Simulation_ProcessTemperature"; break; // Sensors process temperature - Flex
                case 33: parName = "Simulation_PmtTemperature"; break; // Sensors temperature - Flex
                case 34: parName = "Simulation_AplSignalNoiseRatio"; break; // Signal to noise ratio
                case 35: parName = "Level_SimulationStage"; break; // Level Simulation Stage mode
                case 36: parName = "SimulationCoverageState"; break; // Cone Coverage state
                case 37: parName = "SimulationFrequencyValue"; break; // Frequency Value for geophone simulation
                case 38: parName = "SimulationAmplitude1ValuePercent"; break; // Amplitude 1 for geophone simulation
                case 39: parName = "PN_FB_Distance_Simulate"; break; // Distance - PN
                case 40: parName = "PN_FB_Level_Simulate"; break; // Level - PN
                case 41: parName = "PN_FB_Volume_Simulate"; break; // Volume - PN
                case 42: parName = "PN_FB_Percent_Simulate"; break; // Percent - PN
                case 43: parName = "PN_FB_LinPercent_Simulate"; break; // LinPercent - PN
                case 44: parName = "Simulation_Density"; break; // Simulation_Density
                case 45: parName = "Simulation_MassFlow"; break; // Simulation_MassFlow,
                case 46: parName = "Simulation_PointLevelState"; break;
                case 47: parName = "Simulation_XrayState"; break; // Simulation_XrayState,
                case 48: parName = "Simulation_RelayOutput"; break;
                case 49: parName = "Simulation_VolumeFlowRate"; break; // Simulation_VolumeFlowRate,
                case 50: parName = "Simulation_Load"; break; // Simulation_Load,
                case 51: parName = "Simulation_BeltSpeed"; break; // Simulation_BeltSpeed,
                case 52: parName = "Simulation_HighVoltage"; break; // Simulation_HighVoltage,
            }
            // This is either the mapped name or the empty string it started with.
            return parName;
        }

        #region --- AssistentenFunctions ---

        /// <summary>
        /// The PIN page allows Next only when SetupAssist_Pin holds exactly 6 characters. Only the
        /// length is checked, so an empty string or a 7-character entry keeps the button disabled.
        /// </summary>
        [DtmFunction("Next-Button im Assistenten freigeben")]
        [UsedVariables("SetupAssist_Pin")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_SetupAssistPin(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("SetupAssist_Pin").ValueStr.Length == 6;
        }

        [DtmFunction("Next-Button im Assistenten freigeben")]
        [UsedVariables("SetupAssist_StringCheck")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_StringIdentical(DtmMethodArgument arg)
        {
            // Next is enabled once the check variable is positive, and a value of 0 or below
            // blocks it.
            return arg.Variables.GetVariable("SetupAssist_StringCheck").ValueInt > 0;
        }

        [DtmFunction("Next-Button im Assistenten freigeben")]
        [UsedVariables("SetupAssist_SnrCheck")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_SnrIdentical(DtmMethodArgument arg)
        {
            // Same rule as the string check: a positive SetupAssist_SnrCheck enables Next.
            return arg.Variables.GetVariable("SetupAssist_SnrCheck").ValueInt > 0;
        }

        [DtmFunction("Next-Button im Assistenten freigeben")]
        [UsedVariables("SetupAssist_SnrCheck")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_VerifySafetyParams(DtmMethodArgument arg)
        {
            // Next is enabled when SetupAssist_SafetyParamsCheck is greater than 0.
            return arg.Variables.GetVariable("SetupAssist_SafetyParamsCheck").ValueInt > 0;
        }

        [DtmFunction("Next-Button im Assistenten freigeben")]
        [UsedVariables("SetupAssist_SnrCheck")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_VerifyNotSafetyParams(DtmMethodArgument arg)
        {
            // Next is enabled when SetupAssist_NotSafetyParamsCheck is greater than 0.
            return arg.Variables.GetVariable("SetupAssist_NotSafetyParamsCheck").ValueInt > 0;
        }

        [DtmFunction("Next-Button im Assistenten freigeben")]
        [UsedVariables("SetupAssist_Note")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_SetupAssistFinish(DtmMethodArgument arg)
        {
            // Finishing is blocked only while the note variable has the status invalidModified.
            // Every other status, including defaultData, enables the button.
            return !(arg.Variables.GetVariable("SetupAssist_Note").Status == InstanceDataStatusTypes.invalidModified);
        }

        [DtmFunction("Vorbelegung des Parameters 'Gerätecode' beim Aufruf des Assistenten")]
        [UsedVariables("ProofAssist_Pin")]
        [UsedFunctions("")]
        public void PrePageSetupAssistPin(DtmMethodArgument arg)
        {
            // Fills SetupAssist_Pin from the default user PIN that KeyStorage holds for the
            // connected device's serial number. The storage is opened at the client path taken
            // from the context.
            string value = null;
            ZALVAREN.EddDtmSuite.Runtime.KeyStorage keyStorage = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
            value = keyStorage.ReadDefaultUserPin(arg.Context.OnlineInfo.SerialNumber);

            // Both null and "" lead to an empty PIN. This also clears a PIN left from an earlier
            // run, so Next stays disabled through the length rule until the user enters 6
            // characters.
            if (value != null && value != "")
                arg.Variables.GetVariable("SetupAssist_Pin").ValueStr = value;
            else
                arg.Variables.GetVariable("SetupAssist_Pin").ValueStr = "";
        }

        [DtmFunction("Vorbelegung der Einstellungen beim Start des Erstinbetriebnahmeassistenten")]
        [UsedVariables("SetupAssist_ContinueTestActive")]
        [UsedFunctions("SetupAssistVariablesSetToDefault")]
        public void PostPageStartSilLockP4Assistent(DtmMethodArgument arg)
        {
            // ContinueTestActive is cleared before the defaults are applied, so
            // SetupAssistVariablesSetToDefault already sees the value 0.
            arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt = 0;
            // The instance is looked up by the context's function namespace, so an override of
            // SetupAssistVariablesSetToDefault in the class registered for that namespace runs.
            // The as cast gives null if that instance is not a P3Functions.
            P3Functions functionsP3 = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as P3Functions;
            functionsP3.SetupAssistVariablesSetToDefault(arg, true);
        }

        /// <summary>
        /// This is empty in this class. The true startAssist argument from
        /// PostPageStartSilLockP4Assistent lets an override tell the assistant start apart from
        /// other calls.
        /// </summary>
        public virtual void SetupAssistVariablesSetToDefault(DtmMethodArgument arg, bool startAssist)
        {
        }

        #endregion

        #region --- LinAssistentFunctions ---

        /// <summary>
        /// Builds the mode choices for the linearisation assistant: tank calculation, offline
        /// table, online table and import table. Each item's value is the LinSelectionPara number
        /// as a string, and its text is two dictionary strings joined by a newline. Each item is
        /// passed to AddExt together with its enable function and arg. LinSelectionPara.FlowCurve
        /// is not added here.
        /// </summary>
        [DtmFunction("Liste der Optionen für Lin-Assistent")]
        [UsedVariables("")]
        [UsedFunctions("LinAssistModeOfflineTableEnabled,LinAssistModeOnlineTableEnabled,LinAssistModeImportTableEnabled,LinAssistModeFlowCurveEnabled")]
        public virtual SelectionList LinAssistLinSelectionList(DtmMethodArgument arg)
        {
            SelectionList ret = new SelectionList();

            ret.Items.AddExt(new SelctionListItem(((int)LinSelectionPara.TankCalculation).ToString(), arg.Dictionary.Text("mhuber_sId_130313_134222") + "\n" + arg.Dictionary.Text("mhuber_sId_130313_135713")), LinAssistModeTankCalculationEnabled, arg);    // Tank calculation

            ret.Items.AddExt(new SelctionListItem(((int)LinSelectionPara.OfflineTable).ToString(), arg.Dictionary.Text("SolravanR_sId_180921_145913") + "\n" + arg.Dictionary.Text("SolravanR_sId_190517_131934")), LinAssistModeOfflineTableEnabled, arg);   // Offline table

            ret.Items.AddExt(new SelctionListItem(((int)LinSelectionPara.OnlineTable).ToString(), arg.Dictionary.Text("mhuber_sId_130313_135445") + "\n" + arg.Dictionary.Text("SolravanR_sId_190517_131726")), LinAssistModeOnlineTableEnabled, arg);     // Online table

            ret.Items.AddExt(new SelctionListItem(((int)LinSelectionPara.ImportTable).ToString(), arg.Dictionary.Text("tlang_vdsID_271") + "\n" + arg.Dictionary.Text("SolravanR_sId_190517_131546")), LinAssistModeImportTableEnabled, arg);       // Import table

            // The list is returned after FilterVisibleItems, which is given
            // arg.GenerateMaxEnumList.
            return ret.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Prepares the assistant's variables before the mode page is shown. It acts only for Flex
        /// or FMCW device types, and other devices leave every variable unchanged. The switch then
        /// adjusts units and vessel sizes for the selected mode.
        /// </summary>
        [DtmFunction("Pre-Page für Lin-Assistent")]
        [UsedVariables("LinAssist_Gauge_Mode,LinAssistentMode,Level_Scaling_ScalingUnit,PA_FB1_OutScale_UnitCode")]
        [UsedFunctions("")]
        public virtual void PrePageActionLinAssistLinSelection(DtmMethodArgument arg)
        {
            if (IsFlex(arg.Context.DeviceTypeId) || IsFmcw(arg.Context.DeviceTypeId))
            {
                // The namespace-resolved instance supplies IsPa, ScalingUnitsList and the
                // unit-name helpers, so overrides in the registered class apply.
                P3Functions functionsP3 = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as P3Functions;
                bool paStack = functionsP3.IsPa(arg);
                // This HART unit table is used only for converting the vessel dimensions further
                // down.
                UnitList unitList = new UnitList(UnitList.Table.HART);

                bool isP2x = IsFmcw(arg.Context.DeviceTypeId) || IsPuls2x(arg.Context.DeviceTypeId) || IsPuls4x(arg.Context.DeviceTypeId);
                bool isFlex = IsFlex(arg.Context.DeviceTypeId);
                bool isBarrel = IsBar(arg.Context.DeviceTypeId);
                bool isBarrel80 = IsBar80(arg.Context.DeviceTypeId);

                // On first entry, LinAssistentMode still has defaultData status. The gauge mode,
                // assistant mode and vessel type are then preset here, before the switch reads the
                // mode, so a fresh start always enters the tank calculation branch.
                if (arg.Variables.GetVariable("LinAssistentMode").Status == InstanceDataStatusTypes.defaultData)
                {
                    arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt = 0;
                    arg.Variables.GetVariable("LinAssistentMode").ValueInt = (int)LinSelectionPara.TankCalculation;
                    arg.Variables.GetVariable("LinAssist_VesselType").ValueInt = 1; // default value "Sinus"
                }

                /* In HART, the 2nd parameter of ScalingUnit is exists and set to be Device unit. (Communication Level Unit)
                 * In PA, the 2nd parameter of ScalingUnit is not exsited anymore, and the unit set in EDD with default value: Volume in liter, level and distance in m.
                 * So, for PA Flex/FMCW, set the default value to be m. However the default value is m and it's not available in some languages, so we have to check the values: */

                switch (arg.Variables.GetVariable("LinAssistentMode").ValueInt)
                {
                    case (int)LinSelectionPara.TankCalculation:
                        // Tank calculation only acts for P2x, Flex or Barrel80 types, and other
                        // types skip the whole branch.
                        if (isP2x || isFlex || isBarrel80)
                        {
                            if (isFlex && paStack) /*  PA, Flex */
                            {
                                // The adjust unit is copied from DeviceUnit. If the current PA
                                // output scale unit code is not among the entries of
                                // ScalingUnitsList(arg, 2), it is replaced by 1038. This way the
                                // selection always shows a listed entry.
                                arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                                //change dedault value
                                int unitCode = arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt;
                                SelectionList unitList1 = functionsP3.ScalingUnitsList(arg, 2);
                                if (unitList1.Items.FirstOrDefault(u => u.NumValue == unitCode) == null)
                                {
                                    arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt = 1038;
                                }
                            }
                            else if (isBarrel80 && paStack) /* PA, Barrel */
                            {
                                // This follows the same rule as the PA Flex branch, except that
                                // the adjust unit comes from DeviceUnits_PhysicalValueUnit.
                                arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                                //change dedault value
                                int unitCode = arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt;
                                SelectionList unitList1 = functionsP3.ScalingUnitsList(arg, 2);
                                if (unitList1.Items.FirstOrDefault(u => u.NumValue == unitCode) == null)
                                {
                                    arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt = 1038;
                                }
                            }
                            else
                            {
                                // The three variable names come from helpers, so this branch
                                // adapts to the device.
                                string parNew = functionsP3.GetParNameDeviceUnit();
                                string parLimited = functionsP3.GetParNameScalingUnit(arg);
                                string parScaleGroup = GetParNameScalingGroup(arg);

                                arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt = arg.Variables.GetVariable(parNew).ValueInt;
                                // The null-conditional skips the offline value of 2 when the
                                // device has no scaling-group variable.
                                arg.Variables.GetVariable(parScaleGroup)?.SetOfflineValue(2);
                                var unitNew = arg.Variables.GetVariable(parLimited);
                                // If the scaling-unit variable is missing, the PA output scale
                                // unit is used instead. If both are missing, no unit is corrected.
                                if (unitNew == null)
                                {
                                    unitNew = arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode");
                                }
                                if (unitNew != null)
                                {
                                    SelectionList unitList1 = functionsP3.ScalingUnitsList(arg, 2);
                                    if (unitList1.Items.FirstOrDefault(u => u.NumValue == unitNew.ValueInt) == null)
                                    {
                                        // A unit code not found in the list is replaced by the
                                        // code that GetUnitCodeFromHart returns for HART code 41
                                        // in this context.
                                        unitNew.ValueInt = UnitList.GetUnitCodeFromHart(41, arg.Context);
                                    }
                                }
                            }

                            // Still runs only on first entry. The three vessel dimensions are
                            // converted from the unit for HART code 45 into
                            // LinAssist_VesselTypeUnit. Setting the status to validModified
                            // afterwards makes both this conversion and the presets above run
                            // once. Without that step, each visit would convert the
                            // already-converted values again.
                            if (arg.Variables.GetVariable("LinAssistentMode").Status == InstanceDataStatusTypes.defaultData)
                            {
                                //convert the Unit for vessel characteristics:
                                int unitFrom = UnitList.GetUnitCodeFromHart(45, arg.Context);
                                int unitTo = arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt;

                                double val = arg.Variables.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl;
                                arg.Variables.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl = unitList.ConvertUnit(val, unitFrom, unitTo);

                                val = arg.Variables.GetVariable("LinAssist_VesselSizeCylindricalPart").ValueDbl;
                                arg.Variables.GetVariable("LinAssist_VesselSizeCylindricalPart").ValueDbl = unitList.ConvertUnit(val, unitFrom, unitTo);

                                val = arg.Variables.GetVariable("LinAssist_VesselSizeInnerHeight").ValueDbl;
                                arg.Variables.GetVariable("LinAssist_VesselSizeInnerHeight").ValueDbl = unitList.ConvertUnit(val, unitFrom, unitTo);

                                arg.Variables.GetVariable("LinAssistentMode").Status = InstanceDataStatusTypes.validModified;
                            }
                        }
                        // Every other tank-calculation path ends here without touching the vessel
                        // values.
                        break;

                    case (int)LinSelectionPara.OfflineTable:
                        // The offline table needs no preparation, and neither do the import table
                        // and flow curve.
                        break;

                    case (int)LinSelectionPara.OnlineTable:
                        // The online table is the only mode that switches the gauge mode, setting
                        // it to 1.
                        arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt = 1; //change gauge mode to enable the ability to communicate online
                        break;

                    case (int)LinSelectionPara.ImportTable:
                        break;

                    case (int)LinSelectionPara.FlowCurve:
                        break;
                }
            }
        }

        #endregion

        #region --- ModbusRegisterFunctions ---

        /// <summary>
        /// Fills the four-column register grid for the register type and area packed into
        /// ModbusRegisterList. The type is in the upper 16 bits and the area in the lower 16 bits.
        /// For example, 0x00030004 (196612) selects type 3 and area 4. Rows follow the order of the
        /// Register elements in the XML held by ModbusRegisterTable. An empty XML string or a
        /// document with no root gives an empty table.
        /// </summary>
        [DtmFunction("Inhalt für die Tabelle auf Seite Registertabelle (Modbus)")]
        [UsedVariables("ModbusRegisterList,ModbusRegisterTable")]
        [UsedFunctions("")]
        public TableValues GetModbusRegisterTableValueFunction(DtmMethodArgument arg)
        {
            // create return value
            int numcols = 4;
            int numrows = 0;

            // The list variable is reset to defaultData status and Modified 0 on every call,
            // before its value is read.
            arg.Variables.GetVariable("ModbusRegisterList").Status = InstanceDataStatusTypes.defaultData;
            arg.Variables.GetVariable("ModbusRegisterList").Modified = 0;
            // This zero-row table is what gets returned when no XML is processed.
            TableValues ret = new TableValues(numcols, numrows);

            int registerTypeRegisterAreaCode = arg.Variables.GetVariable("ModbusRegisterList").ValueInt;
            // A code of 0 is treated as type 1 and area 1, which is (1 << 16) + 1 = 65537.
            if (registerTypeRegisterAreaCode == 0) registerTypeRegisterAreaCode = (0x0001 << 16) + 0x0001;

            // process XML
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, external references such as a DTD are not fetched while loading.
            xmlDocument.XmlResolver = null;
            string xmlContent = arg.Variables.GetVariable("ModbusRegisterTable").ValueStr;
            if (xmlContent != "")
            {
                // Malformed XML makes LoadXml throw, and the exception is not caught in this
                // method.
                xmlDocument.LoadXml(xmlContent);

                if (xmlDocument.DocumentElement != null)
                {
                    string regText = "";
                    string regNumber = "";
                    string regValue = "";
                    string regValueHex = "";

                    int regTypeRegAreaCode = registerTypeRegisterAreaCode;
                    // int & 0xFFFF0000 is evaluated as long, because the literal is uint. The
                    // shift therefore cannot carry the sign bit into the type; a code with the top
                    // bit set still yields a type of 0xFFFF or less.
                    int regType = (int)((regTypeRegAreaCode & 0xFFFF0000) >> 16);
                    int regArea = regTypeRegAreaCode & 0x0000FFFF;

                    List<KeyValuePair<long, string[]>> keyVals = new List<KeyValuePair<long, string[]>>();

                    // The ids are inserted into the XPath as text, so they match only attributes
                    // written as plain decimal numbers. For example, id="01" does not match 1.
                    foreach (XmlElement node in xmlDocument.SelectNodes("/ModbusRegister/RegisterTypes/RegisterType[@id=\"" + regType + "\"]/RegisterAreas/RegisterArea[@id=\"" + regArea + "\"]/Register"))
                    {
                        // Column 0 is registerNo, and column 1 is the dictionary text for textId
                        // or, when textId is empty, the name attribute.
                        string[] strcols = new string[4];
                        if (node.GetAttribute("textId") != "")
                            regText = arg.Dictionary.Text(node.GetAttribute("textId"));
                        else
                            regText = node.GetAttribute("name");
                        regNumber = node.GetAttribute("registerNo");
                        strcols[0] = regNumber;
                        strcols[1] = regText;

                        var xmlAttr = node.Attributes.GetNamedItem("value");
                        // The value columns are filled only when a value attribute exists. Without
                        // one, columns 2 and 3 stay null for that row.
                        if (xmlAttr != null)
                        {
                            regValue = xmlAttr.Value;
                            var xmlAttrHex = node.Attributes.GetNamedItem("valueHex");
                            if (xmlAttrHex != null)
                            {
                                regValueHex = xmlAttrHex.Value;
                            }
                            strcols[2] = regValue;
                            strcols[3] = regValueHex;
                        }
                        // The key is the running row index, so keyVals keeps document order.
                        keyVals.Add(new KeyValuePair<long, string[]>(numrows, strcols));
                        numrows++;
                    }

                    // The table is rebuilt at the final row count, because the earlier instance
                    // was created with 0 rows. AllowSort is set on this instance.
                    numrows = 0;
                    ret = new TableValues(numcols, keyVals.Count);
                    ret.AllowSort = true;
                    foreach (KeyValuePair<long, string[]> keyVal in keyVals)
                    {
                        ret.TableCols[0].TableRows[numrows] = new TableCell() { Text = keyVal.Value[0] };
                        ret.TableCols[1].TableRows[numrows] = new TableCell() { Text = keyVal.Value[1] };
                        ret.TableCols[2].TableRows[numrows] = new TableCell() { Text = keyVal.Value[2] };
                        ret.TableCols[3].TableRows[numrows] = new TableCell() { Text = keyVal.Value[3] };

                        numrows++;
                    }
                }
            }

            return ret;
        }

        #endregion
        #region --- FunctionsErrorHandling ---

        /// <summary>
        /// parameter is a string with list of xml event-nodes, otherwise empty or null
        /// </summary>
        [DtmFunction("Tabellen-Daten für Event-Liste")]
        [UsedVariables("EventHistory")]
        [UsedFunctions("")]
        public TableValues GetErrorOverviewTableGridValues(DtmMethodArgument arg)
        {
            // The EventHistory string is deserialized into a new EventHistory. Building the rows
            // is left to GetErrorOverviewTableGridValuesImplementation.
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.EventHistory history = new EventHistory();
            history.Deserialize(arg.Variables.GetVariable("EventHistory").ValueStr);
            return GetErrorOverviewTableGridValuesImplementation(arg, history);
        }
        #endregion
    }
}
