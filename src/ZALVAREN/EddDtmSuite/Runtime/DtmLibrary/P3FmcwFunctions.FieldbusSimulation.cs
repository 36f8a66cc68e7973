/*
 * Works out, for a P3 FMCW level device, which device variables and simulation parameters stand
 * behind the PA and FF function block outputs. The choice depends on the channel code each block
 * has selected. Most methods read a block's channel variable (PA_FBn_Channel_Channel with codes
 * such as 264 or 272, or FF_FBn_Channel_Data with codes 1 to 7) and switch on it to pick a dynamic
 * value element, a unit, a limits structure index or a limit parameter name. The simulation
 * helpers translate between the code in Simulation_MeasuredValueSelection and the value and enable
 * variable names, picking PA, FF or current-output names from the bus type in the device type id.
 * Two post-read hooks rebuild LastModificationDate from six date fields and empty the echo and
 * event data after a serial number check. These methods keep no state of their own; they only read
 * or write arg.Variables and the XML documents passed in.
 */
using System;
using System.Xml;
using System.Web;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Methods for P3 FMCW devices
    /// </summary>
    public partial class P3FmcwFunctions : P3Functions
    {
        /// <summary>
        /// Picks the dynamic-value XML element that feeds a PA function block output. The block
        /// comes from simuNo and the value from that block's channel code. The result is null when
        /// dynInfo holds no DynVal with the selected name.
        /// </summary>
        [DtmFunction("Channel-Messwert für PA_FB1_Channel_Channel - PA_FB3_Channel_Channel")]
        [UsedVariables("PA_FB1_Channel_Channel,PA_FB2_Channel_Channel,PA_FB3_Channel_Channel")]
        [UsedFunctions("")]
        public override XmlElement GetPaFbChannelValue(DtmMethodArgument arg, int simuNo, XmlDocument dynInfo)
        {
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            int blockNo = 1;
            // These checks are not exclusive and none of them resets blockNo, so an unmatched
            // simuNo keeps block 1 and, if two indices were equal for a device type, the later
            // assignment wins.
            if (simuNo == Vvo3IndexNo(Vvo3Struct.SimulationPaFb1, arg.Context.DeviceTypeId)) blockNo = 1;
            if (simuNo == Vvo3IndexNo(Vvo3Struct.SimulationPaFb2, arg.Context.DeviceTypeId)) blockNo = 2;
            if (simuNo == Vvo3IndexNo(Vvo3Struct.SimulationPaFb3, arg.Context.DeviceTypeId)) blockNo = 3;
            // Example: a simuNo equal to the SimulationPaFb2 index gives blockNo 2 and the
            // variable name PA_FB2_Channel_Channel.
            string ChanneVarlName = "PA_FB" + blockNo.ToString() + "_Channel_Channel";
            XmlElement dynValue = null;

            // The channel is compared as text, so a value such as "0264" does not match "264" and
            // falls to the default branch.
            switch (arg.Variables.GetVariable(ChanneVarlName).ValueStr)
            {
                case "270":    //Measured value SecondaryValue_1
                    dynValue = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"PA_TB1_SecondaryValue1_Value\"]");
                    break;
                case "264":    //Measured value PrimaryValue
                    dynValue = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"PA_TB1_PrimaryValue_Value\"]");
                    break;
                case "318":    //PhysicalDistanceAndHeightValues_Value2
                    dynValue = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"Level_PhysicalDistanceAndHeightValues_Value2\"]");
                    break;
                case "272":    //PhysicalDistanceAndHeightValues_Value1
                    dynValue = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"Level_PhysicalDistanceAndHeightValues_Value1\"]");
                    break;
                case "314":    //Reliability
                    dynValue = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"Level_ReliabilityValue_Value\"]");
                    break;
                case "316":    //Temperature
                    dynValue = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"ElectronicTemperatureValue_Value\"]");
                    break;
                // Unlisted channel codes get the same element as "272", so every channel text maps
                // to some DynVal name.
                default:    //Default is PhysicalDistanceAndHeightValues_Value1
                    dynValue = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"Level_PhysicalDistanceAndHeightValues_Value1\"]");
                    break;
            }
            return dynValue;
        }

        /// <summary>
        /// Returns the unit text for a PA block output by reading the unit code variable that
        /// belongs to the block's channel and converting it through the PB_FF unit table. Any
        /// OutName other than the three listed ones is treated as block 1. Unlike
        /// GetPaFbChannelValue there is no default branch, so an unlisted channel code returns an
        /// empty string.
        /// </summary>
        [DtmFunction("Channel-Einheit für PA_FB1_OUT - PA_FB3_OUT")]
        [UsedVariables("PA_FB1_Channel_Channel,PA_FB2_Channel_Channel,PA_FB3_Channel_Channel,PA_TB1_SecondaryValue1Unit_UnitCode,PA_TB1_PrimaryValueUnit_UnitCode,Level_PhysicalDistanceAndHeightValues_Unit2,Level_PhysicalDistanceAndHeightValues_Unit1,Level_ReliabilityValue_Unit,ElectronicTemperatureValue_Unit")]
        [UsedFunctions("")]
        public override string GetPaFbOutInputUnit(DtmMethodArgument arg, string OutName)
        {
            int blockNo = 1;
            switch (OutName)
            {
                case "PA_FB1_Out_Value": blockNo = 1; break;
                case "PA_FB2_Out_Value": blockNo = 2; break;
                case "PA_FB3_Out_Value": blockNo = 3; break;
            }
            string ChanneVarlName = "PA_FB" + blockNo.ToString() + "_Channel_Channel";
            string Unit = "";
            UnitList unitList = new UnitList(UnitList.Table.PB_FF);

            switch (arg.Variables.GetVariable(ChanneVarlName).ValueStr)
            {
                case "270":    //Measured value SecondaryValue_1
                    Unit = unitList.Unit(arg.Variables.GetVariable("PA_TB1_SecondaryValue1Unit_UnitCode").ValueInt);
                    break;
                case "264":    //Measured value PrimaryValue
                    Unit = unitList.Unit(arg.Variables.GetVariable("PA_TB1_PrimaryValueUnit_UnitCode").ValueInt);
                    break;
                case "318":    //PhysicalDistanceAndHeightValues_Value2
                    Unit = unitList.Unit(arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Unit2").ValueInt);
                    break;
                case "272":    //PhysicalDistanceAndHeightValues_Value1
                    Unit = unitList.Unit(arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Unit1").ValueInt);
                    break;
                case "314":    //Reliability
                    Unit = unitList.Unit(arg.Variables.GetVariable("Level_ReliabilityValue_Unit").ValueInt);
                    break;
                case "316":    //Temperature
                    Unit = unitList.Unit(arg.Variables.GetVariable("ElectronicTemperatureValue_Unit").ValueInt);
                    break;
            }
            return Unit;
        }

        /// <summary>
        /// Uses the same block and channel lookup as GetPaFbOutInputUnit but returns the raw unit
        /// code without the table conversion. The two methods agree only while their case lists
        /// match. An unlisted channel code keeps the starting value 57, and an unknown OutName
        /// again means block 1.
        /// </summary>
        [DtmFunction("Channel-Einheit für PA_FB1_OUT - PA_FB3_OUT")]
        [UsedVariables("PA_FB1_Channel_Channel,PA_FB2_Channel_Channel,PA_FB3_Channel_Channel,PA_TB1_SecondaryValue1Unit_UnitCode,PA_TB1_PrimaryValueUnit_UnitCode,Level_PhysicalDistanceAndHeightValues_Unit2,Level_PhysicalDistanceAndHeightValues_Unit1,Level_ReliabilityValue_Unit,ElectronicTemperatureValue_Unit")]
        [UsedFunctions("")]
        public int GetPaFbOutInputUnitCode(DtmMethodArgument arg, string OutName)
        {
            int blockNo = 1;
            switch (OutName)
            {
                case "PA_FB1_Out_Value": blockNo = 1; break;
                case "PA_FB2_Out_Value": blockNo = 2; break;
                case "PA_FB3_Out_Value": blockNo = 3; break;
            }
            string ChanneVarlName = "PA_FB" + blockNo.ToString() + "_Channel_Channel";
            int Unit = 57;

            switch (arg.Variables.GetVariable(ChanneVarlName).ValueStr)
            {
                case "270":    //Measured value SecondaryValue_1
                    Unit = arg.Variables.GetVariable("PA_TB1_SecondaryValue1Unit_UnitCode").ValueInt;
                    break;
                case "264":    //Measured value PrimaryValue
                    Unit = arg.Variables.GetVariable("PA_TB1_PrimaryValueUnit_UnitCode").ValueInt;
                    break;
                case "318":    //PhysicalDistanceAndHeightValues_Value2
                    Unit = arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Unit2").ValueInt;
                    break;
                case "272":    //PhysicalDistanceAndHeightValues_Value1
                    Unit = arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Unit1").ValueInt;
                    break;
                case "314":    //Reliability
                    Unit = arg.Variables.GetVariable("Level_ReliabilityValue_Unit").ValueInt;
                    break;
                case "316":    //Temperature
                    Unit = arg.Variables.GetVariable("ElectronicTemperatureValue_Unit").ValueInt;
                    break;
            }
            return Unit;
        }

        #region STATUS INDICATION

        /// <summary>
        /// Reports whether simulation is active for a PA block output or one of two transducer
        /// values: "8" when the matching enable DynVal in dynVarList has valueStr "1", otherwise
        /// "0". Each block output maps to its own PA_FBn_Simulate_Enabled flag. SecondaryValue1
        /// maps to the percent simulation flag and PrimaryValue to the linear percent flag.
        /// </summary>
        [DtmFunction("PA-Diagnose Status das Bit für Simulation abfragen")]
        [UsedVariables("")]
        [UsedFunctions("PaOutStatusToVvoStatus")]
        public override string PaOutSimulationToVvoStatus(DtmMethodArgument arg, XmlDocument dynVarList, string AIFBName, string statStr)
        {
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            string stat = "0";
            string variableName = "";
            switch (AIFBName)
            {
                case "PA_FB1_Out_Value": variableName = "PA_FB1_Simulate_Enabled"; break;
                case "PA_FB2_Out_Value": variableName = "PA_FB2_Simulate_Enabled"; break;
                case "PA_FB3_Out_Value": variableName = "PA_FB3_Simulate_Enabled"; break;
                case "PA_TB1_SecondaryValue1_Value": variableName = "Level_SimulationPercent_Enable"; break;
                case "PA_TB1_PrimaryValue_Value": variableName = "Level_SimulationLinPercent_Enable"; break;
                default: variableName = ""; break;
            }
            // A known name whose enable variable is absent from dynVarList, or whose valueStr is
            // anything but "1", leaves "0" as it is, without conversion.
            if (variableName != "")
            {
                XmlElement dynVar = (XmlElement)dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + variableName + "\"]");
                if (dynVar != null)
                {
                    if (dynVar.GetAttribute("valueStr") == "1") { stat = "8"; }
                }
            }
            else
            {
                // Only names outside the mapping go through PaOutStatusToVvoStatus, and the input
                // is the fixed "0" set above.
                stat = PaOutStatusToVvoStatus(stat);
            }
            return stat;
        }

        /// <summary>
        /// Returns the Vvo3 structure index that holds the simulation limits for the value a PA
        /// block's channel points at. Channels "272" and "318" share the physical limits, and
        /// unlisted channels fall back to them too, so the starting percent index is always
        /// replaced. Example: PaSimuIndex 2 with PA_FB2_Channel_Channel set to "316" yields the
        /// temperature limits index for this device type.
        /// </summary>
        [DtmFunction("Simulation-Range Parameter Pa-Out Werte ermitteln")]
        [UsedVariables("PA_FB1_Channel_Channel,PA_FB2_Channel_Channel,PA_FB3_Channel_Channel")]
        [UsedFunctions("")]
        public int GetPaFbOutSimulationRange(DtmMethodArgument arg, int PaSimuIndex)
        {
            int range = Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId);

            switch (arg.Variables.GetVariable("PA_FB" + PaSimuIndex.ToString() + "_Channel_Channel").ValueStr)
            {
                case "264": range = Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId); break;   //lin. Prozent
                case "270": range = Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId); break;      //Prozent
                case "272":
                case "318": range = Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId); break;
                case "314": range = Vvo3IndexNo(Vvo3Struct.SimulationReliabilityLimits, arg.Context.DeviceTypeId); break; //Reliability
                case "316": range = Vvo3IndexNo(Vvo3Struct.SimulationTemperatureLimits, arg.Context.DeviceTypeId); break;  //Temperature
                default: range = Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId); break;
            }
            return range;
        }

        /// <summary>
        /// Gives the name of the parameter holding the lower simulation limit for a PA block's
        /// channel, or null when that block's channel variable does not exist. Here "318" maps to
        /// the level height limits, whereas GetPaFbOutSimulationRange groups it with the physical
        /// limits. An unlisted channel gets the percent limits name.
        /// </summary>
        [DtmFunction("Simulation-Range-Min Parameter Pa-Out Werte ermitteln")]
        [UsedVariables("PA_FB1_Channel_Channel,PA_FB2_Channel_Channel,PA_FB3_Channel_Channel")]
        [UsedFunctions("")]
        public string GetParNamePaFbOutSimulationRangeMin(DtmMethodArgument arg, int PaSimuIndex)
        {
            string range = "Simulation_PercentLimits_MinValue";
            InstanceVariable variable = arg.Variables.GetVariable("PA_FB" + PaSimuIndex.ToString() + "_Channel_Channel");
            // Without the channel variable there is nothing to switch on, so the caller receives
            // null instead of a parameter name.
            if (variable == null) return null;

            switch (variable.ValueStr)
            {
                case "264": range = "Simulation_LinPercentLimits_MinValue"; break;   //lin. Prozent
                case "270": range = "Simulation_PercentLimits_MinValue"; break;      //Prozent
                case "272": range = "Simulation_PhysicalLimits_MinValue"; break;
                case "318": range = "Simulation_LevelHeightLimits_MinValue"; break;
                case "314": range = "Simulation_ReliabilityLimits_MinValue"; break; //Reliability
                case "316": range = "Simulation_TemperatureLimits_MinValue"; break;  //Temperature
                default: range = "Simulation_PercentLimits_MinValue"; break;
            }
            return range;
        }

        /// <summary>
        /// Upper-limit partner of GetParNamePaFbOutSimulationRangeMin with the same channel
        /// mapping. The switch has a default branch, so every path assigns a MaxValue name and the
        /// initial text is never returned.
        /// </summary>
        [DtmFunction("Simulation-Range-Max Parameter Pa-Out Werte ermitteln")]
        [UsedVariables("PA_FB1_Channel_Channel,PA_FB2_Channel_Channel,PA_FB3_Channel_Channel")]
        [UsedFunctions("")]
        public string GetParNamePaFbOutSimulationRangeMax(DtmMethodArgument arg, int PaSimuIndex)
        {
            string range = "Simulation_PercentLimits_MinValue";
            InstanceVariable variable = arg.Variables.GetVariable("PA_FB" + PaSimuIndex.ToString() + "_Channel_Channel");
            if (variable == null) return null;

            switch (variable.ValueStr)
            {
                case "264": range = "Simulation_LinPercentLimits_MaxValue"; break;   //lin. Prozent
                case "270": range = "Simulation_PercentLimits_MaxValue"; break;      //Prozent
                case "272": range = "Simulation_PhysicalLimits_MaxValue"; break;
                case "318": range = "Simulation_LevelHeightLimits_MaxValue"; break;
                case "314": range = "Simulation_ReliabilityLimits_MaxValue"; break; //Reliability
                case "316": range = "Simulation_TemperatureLimits_MaxValue"; break;  //Temperature
                default: range = "Simulation_PercentLimits_MaxValue"; break;
            }
            return range;
        }

        /// <summary>
        /// FF version of the lower-limit name lookup, keyed by FF_FBn_Channel_Data codes 1 to 7
        /// instead of the PA channel numbers, and null when that variable is missing. With no
        /// default branch and no case for "6", such codes return the initial percent limits name.
        /// Code "4" gets the level height limits, like "318" on the PA side.
        /// </summary>
        [DtmFunction("Simulation-Range-Min Parameter FF-Out Werte ermitteln")]
        [UsedVariables("FF_FB1_Channel_Data,FF_FB2_Channel_Data,FF_FB3_Channel_Data")]
        [UsedFunctions("")]
        public string GetParNameFfFbOutSimulationRangeMin(DtmMethodArgument arg, int FfSimuIndex)
        {
            string range = "Simulation_PercentLimits_MinValue";
            InstanceVariable variable = arg.Variables.GetVariable("FF_FB" + FfSimuIndex.ToString() + "_Channel_Data");
            if (variable == null) return null;

            switch (variable.ValueStr)
            {
                case "1": range = "Simulation_LinPercentLimits_MinValue"; break;   //lin. Prozent
                case "2": range = "Simulation_PercentLimits_MinValue"; break;      //Prozent
                case "3": range = "Simulation_PhysicalLimits_MinValue"; break;      //physical
                case "4": range = "Simulation_LevelHeightLimits_MinValue"; break;      //height
                case "5": range = "Simulation_ReliabilityLimits_MinValue"; break;  //Zuverlässigkeit
                case "7": range = "Simulation_TemperatureLimits_MinValue"; break;  //Temperature
            }
            return range;
        }

        /// <summary>
        /// Upper-limit partner of GetParNameFfFbOutSimulationRangeMin with identical codes. An
        /// unlisted code such as "6" keeps the percent limits maximum name set at the start.
        /// </summary>
        [DtmFunction("Simulation-Range-Max Parameter FF-Out Werte ermitteln")]
        [UsedVariables("FF_FB1_Channel_Data,FF_FB2_Channel_Data,FF_FB3_Channel_Data")]
        [UsedFunctions("")]
        public string GetParNameFfFbOutSimulationRangeMax(DtmMethodArgument arg, int FfSimuIndex)
        {
            string range = "Simulation_PercentLimits_MaxValue";
            InstanceVariable variable = arg.Variables.GetVariable("FF_FB" + FfSimuIndex.ToString() + "_Channel_Data");
            if (variable == null) return null;

            switch (variable.ValueStr)
            {
                case "1": range = "Simulation_LinPercentLimits_MaxValue"; break;   //lin. Prozent
                case "2": range = "Simulation_PercentLimits_MaxValue"; break;      //Prozent
                case "3": range = "Simulation_PhysicalLimits_MaxValue"; break;
                case "4": range = "Simulation_LevelHeightLimits_MaxValue"; break;
                case "5": range = "Simulation_ReliabilityLimits_MaxValue"; break;  //Zuverlässigkeit
                case "7": range = "Simulation_TemperatureLimits_MaxValue"; break;  //Temperature
            }
            return range;
        }
        #endregion  // STATUS INDICATION


        #region Simulation-Parameter
        /// <summary>
        /// Turns the code in Simulation_MeasuredValueSelection into the name of the variable that
        /// carries the simulated value. Codes 7, 8 and 9 select a function block: bus type pb gets
        /// the PA_FBn_Simulate_Value names and every other bus type gets the FF_FBn names. Any
        /// other unlisted code keeps the percent simulation name. GetIdForParNameSimulationEnable
        /// holds the reverse mapping from enable names to these codes.
        /// </summary>
        [DtmFunction("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("")]
        public string GetParNameSimulationMeasuredValue(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // The bus type from the device type id matters only for codes 7 to 9.
            ZalvarenSubDeviceId.BusTypes bustype = subDeviceId.BusType;
            //default Prozentwert
            string varName = "Level_SimulationPercent_Value";

            switch (arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueStr)
            {
                case "0": varName = "Level_SimulationPhysical_Value"; break;    //physikalisch
                case "6": varName = "Level_SimulationHeight_Value"; break;    //Füllhöhe
                case "1": varName = "Level_SimulationPercent_Value"; break;     //Prozent
                case "2": varName = "Level_SimulationLinPercent_Value"; break; //lin. Prozent
                case "11": varName = "Level_SimulationReliability_Value"; break; //Zuvelässigkeit
                case "5": varName = "Simulation_Temperature_Value"; break;    //Temperatur
                case "4": varName = "MainCurrentOutput_Simulation_Value"; break;  //Analogausgang
                case "20": varName = "SecondCurrentOutput_Simulation_Value"; break;  //2.Analogausgang
                case "35": varName = "Level_SimulationStage_Value"; break;  //Schwellwerte

                // Example: code "8" on a device whose bus type is ff returns
                // FF_FB2_Simulate_SimulateValue, and on pb returns PA_FB2_Simulate_Value.
                case "7": if (bustype == ZalvarenSubDeviceId.BusTypes.pb) varName = "PA_FB1_Simulate_Value"; else varName = "FF_FB1_Simulate_SimulateValue"; break;
                case "8": if (bustype == ZalvarenSubDeviceId.BusTypes.pb) varName = "PA_FB2_Simulate_Value"; else varName = "FF_FB2_Simulate_SimulateValue"; break;
                case "9": if (bustype == ZalvarenSubDeviceId.BusTypes.pb) varName = "PA_FB3_Simulate_Value"; else varName = "FF_FB3_Simulate_SimulateValue"; break;
            }
            return varName;
        }

        /// <summary>
        /// Lists the nine simulated-value variable names available for the device's bus type. The
        /// first six names are the same on every bus. The last three are the block simulate values
        /// for pb or ff, and the two current outputs plus the stage value for any other bus type.
        /// The order matches GetParNameSimulationEnableValues index by index, so entry i of one
        /// array and entry i of the other belong to the same simulation.
        /// </summary>
        [DtmFunction("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string[] GetParNameSimulationMeasuredValues(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bustype = subDeviceId.BusType;

            if (bustype == ZalvarenSubDeviceId.BusTypes.pb)
            {
                //Build array with all variable names
                return new string[] {
                                "Level_SimulationPhysical_Value",
                                "Level_SimulationHeight_Value",
                                "Level_SimulationPercent_Value",
                                "Level_SimulationLinPercent_Value",
                                "Level_SimulationReliability_Value" ,
                                "Simulation_Temperature_Value" ,
                                "PA_FB1_Simulate_Value",
                                "PA_FB2_Simulate_Value",
                                "PA_FB3_Simulate_Value"
                            };
            }
            else if (bustype == ZalvarenSubDeviceId.BusTypes.ff)
            {
                //Build array with all variable names
                return new string[] {
                                "Level_SimulationPhysical_Value",
                                "Level_SimulationHeight_Value",
                                "Level_SimulationPercent_Value",
                                "Level_SimulationLinPercent_Value",
                                "Level_SimulationReliability_Value" ,
                                "Simulation_Temperature_Value" ,
                                "FF_FB1_Simulate_SimulateValue",
                                "FF_FB2_Simulate_SimulateValue",
                                "FF_FB3_Simulate_SimulateValue"
                            };
            }
            else
            {
                //Build array with all variable names
                return new string[] {
                                 "Level_SimulationPhysical_Value",
                                "Level_SimulationHeight_Value",
                                "Level_SimulationPercent_Value",
                                "Level_SimulationLinPercent_Value",
                                "Level_SimulationReliability_Value" ,
                                "Simulation_Temperature_Value" ,
                                "MainCurrentOutput_Simulation_Value" ,
                                "SecondCurrentOutput_Simulation_Value" ,
                                "Level_SimulationStage_Value"
                            };
            }
        }

        /// <summary>
        /// Lists the nine enable-flag variable names for the device's bus type, in the same order
        /// as GetParNameSimulationMeasuredValues. Each name maps back to its selection code through
        /// GetIdForParNameSimulationEnable. For example, the seventh entry is
        /// PA_FB1_Simulate_Enabled on pb and FF_FB1_Simulate_EnableDisable on ff, and both map to
        /// 7.
        /// </summary>
        [DtmFunction("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string[] GetParNameSimulationEnableValues(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bustype = subDeviceId.BusType;

            if (bustype == ZalvarenSubDeviceId.BusTypes.pb)
            {
                //Build array with all variable names
                return new string[] {
                                "Level_SimulationPhysical_Enable",
                                "Level_SimulationHeight_Enable",
                                "Level_SimulationPercent_Enable",
                                "Level_SimulationLinPercent_Enable",
                                "Level_SimulationReliability_Enable",
                                "Simulation_Temperature_Enable",
                                "PA_FB1_Simulate_Enabled",
                                "PA_FB2_Simulate_Enabled",
                                "PA_FB3_Simulate_Enabled"
                            };
            }
            else if (bustype == ZalvarenSubDeviceId.BusTypes.ff)
            {
                //Build array with all variable names
                return new string[] {
                                "Level_SimulationPhysical_Enable",
                                "Level_SimulationHeight_Enable",
                                "Level_SimulationPercent_Enable",
                                "Level_SimulationLinPercent_Enable",
                                "Level_SimulationReliability_Enable",
                                "Simulation_Temperature_Enable",
                                "FF_FB1_Simulate_EnableDisable",
                                "FF_FB2_Simulate_EnableDisable",
                                "FF_FB3_Simulate_EnableDisable"
                            };
            }
            else
            {
                //Build array with all variable names
                return new string[] {
                                "Level_SimulationPhysical_Enable",
                                "Level_SimulationHeight_Enable",
                                "Level_SimulationPercent_Enable",
                                "Level_SimulationLinPercent_Enable",
                                "Level_SimulationReliability_Enable",
                                "Simulation_Temperature_Enable",
                                "MainCurrentOutput_Simulation_Enable",
                                "SecondCurrentOutput_Simulation_Enable",
                                "Level_SimulationStage_Enable"
                            };
            }
        }

        /// <summary>
        /// Maps an enable-flag name to the Simulation_MeasuredValueSelection code whose value name
        /// GetParNameSimulationMeasuredValue returns, so the codes here must stay in step with that
        /// switch. The PA and FF names of the same block share one code. An unknown name returns 0,
        /// the same code as the physical value, so the two cannot be told apart from the result.
        /// </summary>
        public int GetIdForParNameSimulationEnable(string parNameSimuEnabled)
        {
            switch (parNameSimuEnabled)
            {
                case "Level_SimulationPhysical_Enable": return 0;     // "physikalisch"
                case "Level_SimulationHeight_Enable": return 6;     // "Füllhöhe"
                case "Level_SimulationPercent_Enable": return 1;     // "Prozent"
                case "Level_SimulationLinPercent_Enable": return 2;     // "lin. Prozent"
                case "Level_SimulationReliability_Enable": return 11;    // "Zuverlässigkeit"
                case "Simulation_Temperature_Enable": return 5;     // "Temperatur"
                case "MainCurrentOutput_Simulation_Enable": return 4;     // "Analogausgang"
                case "SecondCurrentOutput_Simulation_Enable": return 20;    // "2.Analogausgang"
                case "Level_SimulationStage_Enable": return 35;    // "Schwellwerte berechnen"
                case "PA_FB1_Simulate_Enabled":
                case "FF_FB1_Simulate_EnableDisable": return 7;
                case "PA_FB2_Simulate_Enabled":
                case "FF_FB2_Simulate_EnableDisable": return 8;
                case "PA_FB3_Simulate_Enabled":
                case "FF_FB3_Simulate_EnableDisable": return 9;
                default: return 0;
            }
        }
        #endregion  // Simulation-Parameter


        #region Modifikationszeit
        /// <summary>
        /// Builds LastModificationDate from the six separate change fields after a read. The fields
        /// are parsed before the try block, so a non-numeric text throws out of the method and
        /// LastModificationDate is left untouched. Values that parse but form no valid date, such
        /// as month 0 or day 31 in April, make the DateTime constructor throw, and 0 is stored
        /// instead. After either outcome the variable's status is set to allDataLoaded.
        /// </summary>
        [DtmFunction("Berechnung des Änderungsdatums aus Einzelwerten")]
        [UsedVariables("ParameterModificationInfo_GlobalChangeYear,ParameterModificationInfo_GlobalChangeMonth,ParameterModificationInfo_GlobalChangeDay,ParameterModificationInfo_GlobalChangeHour,ParameterModificationInfo_GlobalChangeMinute,ParameterModificationInfo_GlobalChangeSecond,LastModificationDate")]
        [UsedFunctions("")]
        public override void PostReadModificationDate(DtmMethodArgument arg)
        {
            int year = int.Parse(arg.Variables.GetVariable("ParameterModificationInfo_GlobalChangeYear").ValueStr);
            int month = int.Parse(arg.Variables.GetVariable("ParameterModificationInfo_GlobalChangeMonth").ValueStr);
            int day = int.Parse(arg.Variables.GetVariable("ParameterModificationInfo_GlobalChangeDay").ValueStr);
            int hour = int.Parse(arg.Variables.GetVariable("ParameterModificationInfo_GlobalChangeHour").ValueStr);
            int minute = int.Parse(arg.Variables.GetVariable("ParameterModificationInfo_GlobalChangeMinute").ValueStr);
            int second = int.Parse(arg.Variables.GetVariable("ParameterModificationInfo_GlobalChangeSecond").ValueStr);
            try
            {
                DateTime date = new DateTime(year, month, day, hour, minute, second);
                // LastModificationDate holds a double, so the DateTime goes through
                // OsSpecificMethods.ToOADate before it is stored.
                arg.Variables.GetVariable("LastModificationDate").ValueDbl = OsSpecificMethods.ToOADate( date );
            }
            catch
            {
                arg.Variables.GetVariable("LastModificationDate").ValueDbl = 0;
            }
            //Status auf InSync setzen
            arg.Variables.GetVariable("LastModificationDate").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }
        #endregion  // Modifikationszeit


        #region Serienummer geändert

        /// <summary>
        /// Runs the base serial number check first. If it returns false, nothing here is cleared
        /// and false is passed on. Otherwise the echo curve, echo data, their two comparison copies
        /// and the event history are emptied and true is returned.
        /// </summary>
        [DtmFunction("Seriennummer geändert --> anderes Gerät angeschlossen --> Sensormerkmale etc.. löschen")]
        [UsedVariables("EchoCurve,EchoData,EventHistory")]
        [UsedFunctions("PostReadCheckSerialNumber")]
        public override bool PostReadCheckSerialNumber(string serialnumberOld, DtmMethodArgument arg)
        {
            //call base class method first
            if (!base.PostReadCheckSerialNumber( serialnumberOld, arg)) return false;

            InstanceVariable var;

            // Each of the five variables is skipped when GetVariable finds nothing. An existing
            // one gets an empty string and the validModified status, so none of them keeps its old
            // content.
            var = arg.Variables.GetVariable("EchoCurve");
            if (var != null)
            {
                var.ValueStr = "";
                var.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }

            var = arg.Variables.GetVariable("EchoData");
            if (var != null)
            {
                var.ValueStr = "";
                var.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }

            var = arg.Variables.GetVariable("ComparisonEchoCurve");
            if (var != null)
            {
                var.ValueStr = "";
                var.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }

            var = arg.Variables.GetVariable("ComparisonEchoData");
            if (var != null)
            {
                var.ValueStr = "";
                var.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }

            var = arg.Variables.GetVariable("EventHistory");
            if (var != null)
            {
                var.ValueStr = "";
                var.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }
            return true;
        }
        #endregion  // Serienummer geändert

        #region FF-Simulation

        /// <summary>
        /// FF counterpart of PaOutSimulationToVvoStatus, returning "8" when simulation is enabled
        /// for a block output or transducer value and "0" otherwise. The FF block flags
        /// FF_FBn_Simulate_EnableDisable count as enabled only at valueStr "2", while the three
        /// transducer flags count as enabled at "1". Names outside the switch return
        /// PaOutStatusToVvoStatus applied to "0".
        /// </summary>
        [DtmFunction("FF-Diagnose Status das Bit für Simulation abfragen")]
        [UsedVariables("")]
        [UsedFunctions("PaOutStatusToVvoStatus")]
        public override string FfOutSimulationToVvoStatus(DtmMethodArgument arg, XmlDocument dynVarList, string AIFBName, string statStr)
        {
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            string stat = "0";
            string variableName = "";
            switch (AIFBName)
            {
                case "FF_FB1_Out_Value": variableName = "FF_FB1_Simulate_EnableDisable"; break;
                case "FF_FB2_Out_Value": variableName = "FF_FB2_Simulate_EnableDisable"; break;
                case "FF_FB3_Out_Value": variableName = "FF_FB3_Simulate_EnableDisable"; break;
                case "FF_TB1_SecondaryValue1_Value": variableName = "Level_SimulationPercent_Enable"; break;
                case "FF_TB1_PrimaryValue_Value": variableName = "Level_SimulationLinPercent_Enable"; break;
                case "FF_TB1_SecondaryValue2_Value": variableName = "SimulationPhysical_Enable"; break;
                default: variableName = ""; break;
            }
            if (variableName != "")
            {
                XmlElement dynVar = (XmlElement)dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + variableName + "\"]");
                if (dynVar != null)
                {
                    //Prozent/FüllVolumenSeRange
                    if (AIFBName == "FF_TB1_SecondaryValue1_Value" || AIFBName == "FF_TB1_PrimaryValue_Value" || AIFBName == "FF_TB1_SecondaryValue2_Value")
                    {
                        if (dynVar.GetAttribute("valueStr") == "1") stat = "8";
                    }
                    //Simulation-Ausgangswerte
                    else
                    {
                        if (dynVar.GetAttribute("valueStr") == "2") stat = "8";
                    }
                }
            }
            else
            {
                stat = PaOutStatusToVvoStatus(stat);
            }
            return stat;
        }

        /// <summary>
        /// Returns the Vvo3 limits structure index for an FF block's channel code. Codes "3" and
        /// "4" both use the physical limits, although the FF name lookups give "4" the level height
        /// limits. There is no default branch, so an unlisted code such as "6" keeps the percent
        /// limits index set first.
        /// </summary>
        [DtmFunction("Simulation-Range Parameter Ff-Out Werte ermitteln")]
        [UsedVariables("FF_FB1_Channel_Data,FF_FB2_Channel_Data,FF_FB3_Channel_Data")]
        [UsedFunctions("")]
        public int GetFfFbOutSimulationRange(DtmMethodArgument arg, int FfSimuIndex)
        {
            int range = Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId);

            switch (arg.Variables.GetVariable("FF_FB" + FfSimuIndex.ToString() + "_Channel_Data").ValueStr)
            {
                case "1": range = Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId); break;   //lin. Prozent
                case "2": range = Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId); break;      //Prozent
                case "3":
                case "4": range = Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId); break;
                case "5": range = Vvo3IndexNo(Vvo3Struct.SimulationReliabilityLimits, arg.Context.DeviceTypeId); break; //Reliability
                case "7": range = Vvo3IndexNo(Vvo3Struct.SimulationTemperatureLimits, arg.Context.DeviceTypeId); break;  //Temperature
            }
            return range;
        }

        #endregion  // FF-Simulation

        #region Physical_Unit visibility

        /// <summary>
        /// Returns the unit code of the value behind the first PA block's channel by passing block
        /// number "1" to PvScaleUnit.
        /// </summary>
        [DtmFunction("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("")]
        [UsedFunctions("PvScaleUnit")]
        public override int PA_FB1_PvScaleUnit(DtmMethodArgument arg)
        {
            return PvScaleUnit(arg, "1");
        }

        /// <summary>
        /// Block 2 variant: passes "2", so PvScaleUnit reads PA_FB2_Channel_Channel.
        /// </summary>
        [DtmFunction("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("")]
        [UsedFunctions("PvScaleUnit")]
        public override int PA_FB2_PvScaleUnit(DtmMethodArgument arg)
        {
            return PvScaleUnit(arg, "2");
        }

        /// <summary>
        /// Block 3 variant: passes "3", so PvScaleUnit reads PA_FB3_Channel_Channel.
        /// </summary>
        [DtmFunction("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("")]
        [UsedFunctions("PvScaleUnit")]
        public override int PA_FB3_PvScaleUnit(DtmMethodArgument arg)
        {
            return PvScaleUnit(arg, "3");
        }

        /// <summary>
        /// Looks up the unit code of the value behind a PA block's channel; blockNo is given as
        /// text ("1" to "3") to build the channel variable name. For channel 272 it reads
        /// PA_TB1_SecondaryValue2Unit_UnitCode and for 316 it reads
        /// PA_TB1_TemperatureUnit_UnitCode. These differ from the variables GetPaFbOutInputUnitCode
        /// reads for the same channels.
        /// </summary>
        [DtmFunction("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("PA_FB1_Channel_Channel,PA_FB2_Channel_Channel,PA_FB3_Channel_Channel,PA_TB1_PrimaryValueUnit_UnitCode,PA_TB1_SecondaryValue1Unit_UnitCode,Level_PhysicalDistanceAndHeightValues_Unit2,PA_TB1_SecondaryValue2Unit_UnitCode,PA_TB1_TemperatureUnit_UnitCode,Level_ReliabilityValue_Unit")]
        [UsedFunctions("")]
        private int PvScaleUnit(DtmMethodArgument arg, string blockNo)
        {
            // Every branch, default included, assigns unit, so 1999 is never returned, and
            // unlisted channels get the primary value unit.
            int unit = 1999;
            // The channel text is parsed with int.Parse, so a non-numeric value throws instead of
            // reaching the default branch.
            int channel = int.Parse(arg.Variables.GetVariable("PA_FB" + blockNo + "_Channel_Channel").ValueStr);
            switch (channel)
            {
                case 264:    //Primary Value
                    unit = arg.Variables.GetVariable("PA_TB1_PrimaryValueUnit_UnitCode").ValueInt;
                    break;
                case 270:    //SecondaryValue 1
                    unit = arg.Variables.GetVariable("PA_TB1_SecondaryValue1Unit_UnitCode").ValueInt;
                    break;
                case 318:    //SecondaryValue 2
                    unit = arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Unit2").ValueInt;
                    break;
                case 272:    //Physical Value
                    unit = arg.Variables.GetVariable("PA_TB1_SecondaryValue2Unit_UnitCode").ValueInt;
                    break;
                case 316:    //Temperature
                    unit = arg.Variables.GetVariable("PA_TB1_TemperatureUnit_UnitCode").ValueInt;
                    break;
                case 314:    //Reliability
                    unit = arg.Variables.GetVariable("Level_ReliabilityValue_Unit").ValueInt;
                    break;
                default:    //Default
                    unit = arg.Variables.GetVariable("PA_TB1_PrimaryValueUnit_UnitCode").ValueInt;
                    break;
            }
            return unit;
        }
        #endregion  // Physical_Unit visibility
    }
}
