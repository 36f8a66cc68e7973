/*
 * Device-specific answers for the puls and flex device families of the DTM runtime. They cover
 * trend parameter names, simulation status codes, simulation range indices, channel units and
 * values, display decimal places, and whether pages or parameters are shown. Most methods read
 * named instance variables through arg.Variables.GetVariable, and many decode
 * arg.Context.DeviceTypeId with ZalvarenSubDeviceId to branch on bus type or measuring type. The
 * simulation helpers also search a caller-supplied XML list for DynValues/DynVal elements by their
 * name attribute and read valueStr. No state is kept between calls, but several visibility methods
 * build on AdjustmentVisible or ERLevelValueVisible, so a change there changes what those callers
 * return.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// P+F spezifische Funktionen für Puls und Flex
    /// </summary>
    public partial class P3PulsFlexFunctions : P3Functions
    {
        /// <summary>
        /// Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben
        /// </summary>
    	[DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("Trend_StopTriggerValue")]
		[UsedFunctions("")]

        public override string GetParNameTrendStopTriggerValue()
        {
            // The returned name is a fixed constant, so every device type gets the same trend
            // parameter name, and it matches the variable listed in UsedVariables.
            string sParName = "Trend_StopTriggerValue"; 

            return sParName;
        }

        /// <summary>
        /// Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben
        /// </summary>
    	[DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("Trend_StartTriggerCondition")]
		[UsedFunctions("")]

        public override string GetParNameTrendStartTriggerCondition()
        {
            // Same fixed-name pattern as the other trend getters; no device data is read.
            string sParName = "Trend_StartTriggerCondition";

            return sParName;
        }

        /// <summary>
        /// Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben
        /// </summary>
    	[DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("Trend_StopTriggerCondition")]
		[UsedFunctions("")]

        public override string GetParNameTrendStopTriggerCondition()
        {
            // Fixed name returned regardless of the device type in the argument.
            string sParName = "Trend_StopTriggerCondition";

            return sParName;
        }
        
        /// <summary>
        /// Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben
        /// </summary>
    	[DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("Trend_StopMemoryFull")]
		[UsedFunctions("")]

        public override string GetParNameTrendStopMemoryFull()
        {
            // Fixed name; renaming the variable means changing both this string and the
            // UsedVariables attribute.
            string sParName = "Trend_StopMemoryFull";

            return sParName;
        }

        /// <summary>
        /// Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben
        /// </summary>
    	[DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("Trend_StopTrigger")]
		[UsedFunctions("")]

        public override string GetParNameTrendStopTrigger()
        {
            // Fixed name returned for all devices.
            string sParName = "Trend_StopTrigger";

            return sParName;
        }

        /// <summary>
        /// Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben
        /// </summary>
    	[DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("Trend_RecordedValues")]
		[UsedFunctions("")]
		
        public override string GetParNameTrendRecordedValues()
        {
            // Fixed name; the UsedVariables entry lists exactly this variable.
            string sParName = "Trend_RecordedValues";

            return sParName;
        }

		/// <summary>
        /// Prüft ob das Gerät im HART Standard-Betrieb (LoopCurrentMode != 0) arbeitet
        /// </summary>
		[DtmFunction("Prüft ob das Gerät im HART Standard-Betrieb (LoopCurrentMode != 0) arbeitet")]
		[UsedVariables("AnalogChannel2_LoopCurrentMode")]
		[UsedFunctions("")]

        public bool CheckHartStandardOut2P3(DtmMethodArgument arg)
        {
            // Starts false, so only the check below can turn it true.
            bool bRet = false;

			// Any nonzero loop current mode counts as standard operation, e.g. 4 gives true and 0
			// gives false. Because CheckHartMultidropOut2P3 tests the same variable for exactly 0,
			// the two methods always give opposite results.
			if (arg.Variables.GetVariable("AnalogChannel2_LoopCurrentMode").ValueInt != 0)
				bRet = true;

            return bRet;
        }

        /// <summary>
        /// Prüft ob das Gerät im HART Multidrop-Betrieb (Adresse== 0) arbeitet
        /// </summary>
        [DtmFunction("Prüft ob das Gerät im HART Multidrop-Betrieb (Adresse== 0) arbeitet")]
        [UsedVariables("AnalogChannel2_LoopCurrentMode")]
        [UsedFunctions("")]

        public bool CheckHartMultidropOut2P3(DtmMethodArgument arg)
        {
            bool bRet = false;

            // True only for a loop current mode of exactly 0, the complement of
            // CheckHartStandardOut2P3.
            if (arg.Variables.GetVariable("AnalogChannel2_LoopCurrentMode").ValueInt == 0)
                bRet = true;

            return bRet;
        }

        /// <summary>
        /// Prüft ob das Gerät den VVO3 Parameter #5 unterstützt
        /// </summary>
        [DtmFunction("Prüft ob das Gerät den VVO3 Parameter #5 unterstützt")]
        [UsedVariables("")]
        [UsedFunctions("IsHart,IsFlex")]

        public override bool HartDeviceStateVvo3ParameterSupported(DtmMethodArgument arg)
        {
            // Returns true only when both checks pass: a HART device whose type ID IsFlex accepts.
            // A non-HART device or a HART device that is not flex gives false.
            if (IsHart(arg))
            {
                if (IsFlex(arg.Context.DeviceTypeId))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// PA-Diagnose Status das Bit für Simulation abfragen
        /// </summary>
        [DtmFunction("PA-Diagnose Status das Bit für Simulation abfragen")]
        [UsedVariables("")]
        [UsedFunctions("PaOutStatusToVvoStatus")]
        public override string PaOutSimulationToVvoStatus(DtmMethodArgument arg, XmlDocument dynVarList, string AIFBName, string statStr)
        {
            // The measuring type decides which enable-flag names exist; a type other than puls or
            // flex matches no case below and leaves channelEnableText empty.
            ZalvarenSubDeviceId zalvarenDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // status starts at "0" and becomes "8" only when a matching enable flag is found set.
            string status = "0", channelEnableText = "";

            switch (zalvarenDeviceId.MeasType)
            {
                // For puls, only three function block outputs and the secondary transducer value
                // have an enable flag; PA_TB1_PrimaryValue_Value falls to the default and gets an
                // empty name.
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    switch (AIFBName)
                    {
                        case "PA_FB1_Out_Value":
                            channelEnableText = "PA_FB1_Simulate_Enabled";
                            break;
                        case "PA_FB2_Out_Value":
                            channelEnableText = "PA_FB2_Simulate_Enabled";
                            break;
                        case "PA_FB3_Out_Value":
                            channelEnableText = "PA_FB3_Simulate_Enabled";
                            break;
                        case "PA_TB1_SecondaryValue1_Value":
                            channelEnableText = "SimulationPercent_Enable";
                            break;
                        default:
                            channelEnableText = "";
                            break;
                    }
                    break;

                // Flex differs from puls in two ways: its transducer flags carry the Level_
                // prefix, and it also maps the primary value to a linearised-percent enable flag.
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    switch (AIFBName)
                    {
                        case "PA_FB1_Out_Value":
                            channelEnableText = "PA_FB1_Simulate_Enabled";
                            break;
                        case "PA_FB2_Out_Value":
                            channelEnableText = "PA_FB2_Simulate_Enabled";
                            break;
                        case "PA_FB3_Out_Value":
                            channelEnableText = "PA_FB3_Simulate_Enabled";
                            break;
                        case "PA_TB1_SecondaryValue1_Value":
                            channelEnableText = "Level_SimulationPercent_Enable";
                            break;
                        case "PA_TB1_PrimaryValue_Value":
                            channelEnableText = "Level_SimulationLinPercent_Enable";
                            break;
                        default:
                            channelEnableText = "";
                            break;
                    }
                    break;
            }

			// A non-empty name means the value has its own enable flag to check; an empty name
			// sends the default status through the conversion below.
			if (channelEnableText != "")
            {
                // --Prüfen ob Simulation an Name Ende mit "_Enabled" gesetzt mit(abhängig von AIFBName)
                XmlElement stellElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + channelEnableText + "\"]");

                // A missing flag element leaves the status at "0".
                if (stellElem != null)
                {
                    // Only the exact string "1" marks simulation as on; "0", "2" or an absent
                    // attribute, which GetAttribute returns as an empty string, leave "0".
                    if (stellElem.GetAttribute("valueStr") == "1")
                    {
                        status = "8"; // Simulation aktiv
                    }   
                }
            }
			else
			{
				// For unmapped names the unchanged "0" goes through PaOutStatusToVvoStatus, while
				// the mapped branch above returns "0" or "8" without that conversion.
				status = PaOutStatusToVvoStatus(status);
			}

            return status;
        }

        /// <summary>
        /// FF-Diagnose Status das Bit für Simulation abfragen
        /// </summary>
        [DtmFunction("FF-Diagnose Status das Bit für Simulation abfragen")]
        [UsedVariables("")]
        [UsedFunctions("PaOutStatusToVvoStatus")]
        public override string FfOutSimulationToVvoStatus(DtmMethodArgument arg, XmlDocument dynVarList, string AIFBName, string statStr)
        {
            // Same structure as PaOutSimulationToVvoStatus, but with FF value names and FF
            // enable-flag names.
            ZalvarenSubDeviceId zalvarenDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            string status = "0", channelEnableText = "";

            switch (zalvarenDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    switch (AIFBName)
                    {
                        // FF function block flags end in _Simulate_EnableDisable, and their
                        // enabled value differs from the transducer flags (see the value test
                        // below).
                        case "FF_FB1_Out_Value":
                            channelEnableText = "FF_FB1_Simulate_EnableDisable";
                            break;
                        case "FF_FB2_Out_Value":
                            channelEnableText = "FF_FB2_Simulate_EnableDisable";
                            break;
                        case "FF_FB3_Out_Value":
                            channelEnableText = "FF_FB3_Simulate_EnableDisable";
                            break;
                        // Unlike the PA puls mapping, FF puls also has a primary-value flag, named
                        // without the Level_ prefix.
                        case "FF_TB1_SecondaryValue1_Value":
                            channelEnableText = "SimulationPercent_Enable";
                            break;
                        case "FF_TB1_PrimaryValue_Value":
                            channelEnableText = "SimulationLinPercent_Enable";
                            break;
                        default:
                            channelEnableText = "";
                            break;
                    }
                    break;

                // Flex uses the same function block flags as puls but Level_-prefixed transducer
                // flags.
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    switch (AIFBName)
                    {
                        case "FF_FB1_Out_Value":
                            channelEnableText = "FF_FB1_Simulate_EnableDisable";
                            break;
                        case "FF_FB2_Out_Value":
                            channelEnableText = "FF_FB2_Simulate_EnableDisable";
                            break;
                        case "FF_FB3_Out_Value":
                            channelEnableText = "FF_FB3_Simulate_EnableDisable";
                            break;
                        case "FF_TB1_SecondaryValue1_Value":
                            channelEnableText = "Level_SimulationPercent_Enable";
                            break;
                        case "FF_TB1_PrimaryValue_Value":
                            channelEnableText = "Level_SimulationLinPercent_Enable";
                            break;
                        default:
                            channelEnableText = "";
                            break;
                    }
                    break;
            }

			// Empty name: only possible for an unknown value name or a measuring type other than
			// puls or flex.
			if (channelEnableText != "")
            {
                // --Prüfen ob Simulation an Name Ende mit "_Enabled" gesetzt mit(abhängig von AIFBName)
                XmlElement stellElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + channelEnableText + "\"]");

                if (stellElem != null)
                {
                    // The two transducer values count as on at valueStr "1", the function block
                    // flags at "2". Example: FF_FB1_Out_Value with valueStr "1" stays "0", while
                    // FF_TB1_PrimaryValue_Value with "1" becomes "8".
                    if ((AIFBName == "FF_TB1_SecondaryValue1_Value") || (AIFBName == "FF_TB1_PrimaryValue_Value")) // enumerierter Wert?
                    {
                        if (stellElem.GetAttribute("valueStr") == "1") // enabled?
                        {
                            status = "8"; // Simulation aktiv
                        }
                    }
                    else
                    {
                        // A function block flag with valueStr "1" is not treated as simulation on
                        // here.
                        if (stellElem.GetAttribute("valueStr") == "2") // enabled?
                        {
                            status = "8"; // Simulation aktiv
                        }
                    }   
                }
            }
			else
			{
				// Same pass-through as the PA method: the conversion only runs for names without
				// an enable flag.
				status = PaOutStatusToVvoStatus(status);
			}

            return status;
        }

        /// <summary>
        /// Simulation-Range Parameter Pa-Out Werte ermitteln
        /// </summary>
        [DtmFunction("Simulation-Range Parameter Pa-Out Werte ermitteln")]
        [UsedVariables("PA_FB1_Channel_Data,PA_FB2_Channel_Data,PA_FB3_Channel_Data")]
        [UsedFunctions("")]
        public int GetPaFbOutSimulationRange(DtmMethodArgument arg, int PaSimuIndex)
        {
            // This first value is always replaced, because the switch below has a default branch.
            int simuIndex = Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId);

            // The variable name is built from the index, e.g. 2 reads PA_FB2_Channel_Data, and its
            // value is compared as a string. Several codes share one limits structure.
            switch (arg.Variables.GetVariable("PA_FB" + PaSimuIndex.ToString() + "_Channel_Data").ValueStr)
            {
                // Both codes select the linearised-percent limits.
                case "264":
                case "520":
                    simuIndex = Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId);
                    break;
                case "270":
                case "526":
                    simuIndex = Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId);
                    break;
				// Four codes select the physical limits, the same structure the default uses.
				case "272":
				case "318":
				case "574":
				case "528":
                    simuIndex = Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId);
                    break;
                case "314":
				case "570":
                    simuIndex = Vvo3IndexNo(Vvo3Struct.SimulationReliabilityLimits, arg.Context.DeviceTypeId);
                    break;
                case "316":
                    simuIndex = Vvo3IndexNo(Vvo3Struct.SimulationTemperatureLimits, arg.Context.DeviceTypeId);
                    break;
                case "312":
                    simuIndex = Vvo3IndexNo(Vvo3Struct.SimulationDielectricityLimits, arg.Context.DeviceTypeId);
                    break;
                case "566":
                    simuIndex = Vvo3IndexNo(Vvo3Struct.SimulationLayerThicknessLimits, arg.Context.DeviceTypeId);
                    break;
                // Any code not listed, including an empty string, gets the physical limits.
                default:
                    simuIndex = Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId);
                    break;
            }

            return simuIndex;
        }

        /// <summary>
        /// Simulation-Range Parameter Ff-Out Werte ermitteln
        /// </summary>
        [DtmFunction("Simulation-Range Parameter Ff-Out Werte ermitteln")]
        [UsedVariables("FF_FB1_Channel_Data,FF_FB2_Channel_Data,FF_FB3_Channel_Data")]
        [UsedFunctions("")]
        public int GetFfFbOutSimulationRange(DtmMethodArgument arg, int FfSimuIndex)
        {
            // Unlike the PA version, the switch has no default, so this percent-limits value is
            // kept for any code other than "1" to "4". Example: "7" returns the same index as "2".
            int simuIndex = Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId);

            // FF channel codes are small numbers: "1" linearised percent, "2" percent, "3" and "4"
            // physical.
            switch (arg.Variables.GetVariable("FF_FB" + FfSimuIndex.ToString() + "_Channel_Data").ValueStr)
            {
                case "1":
                    simuIndex = Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId);
                    break;
                case "2":
                    simuIndex = Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId);
                    break;
                case "3":
                case "4":
                    simuIndex = Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId);
                    break;
            }

            return simuIndex;
        }

        /// <summary>
        /// Channel-Einheit für PA_FB1_OUT - PA_FB3_OUT
        /// </summary>
        [DtmFunction("Channel-Einheit für PA_FB1_OUT - PA_FB3_OUT")]
        [UsedVariables("PA_FB1_Channel_Data,PA_FB2_Channel_Data,PA_FB3_Channel_Data,PA_TB1_PrimaryValueUnit_UnitCode,PA_TB1_SecondaryValue1Unit_UnitCode,PA_TB1_SecondaryValue2Unit_UnitCode,DeviceUnit")]
        [UsedFunctions("")]
        public override string GetPaFbOutInputUnit(DtmMethodArgument arg, string OutName)
        {
            // An OutName that is not one of the three outputs falls back to output 1.
            int outNo = 1;

            switch (OutName)
            {
                case "PA_FB1_Out_Value":
                    outNo = 1;
                    break;
                case "PA_FB2_Out_Value":
                    outNo = 2;
                    break;
                case "PA_FB3_Out_Value":
                    outNo = 3;
                    break;
            }

            string chan = "PA_FB" + outNo.ToString() + "_Channel_Data";
            string unit = "";

            // Unit codes are looked up in the PB_FF table to get the unit text.
            UnitList unitList = new UnitList(UnitList.Table.PB_FF);

            // Read as an integer here, unlike the string comparison in GetPaFbOutSimulationRange.
            int channel = arg.Variables.GetVariable(chan).ValueInt;

            // Only four channel codes have a unit source; any other code, e.g. 520, returns an
            // empty string. Code 318 takes the general DeviceUnit instead of a transducer unit.
            switch (channel)
            {
                case 264:
                    unit = unitList.Unit(arg.Variables.GetVariable("PA_TB1_PrimaryValueUnit_UnitCode").ValueInt);
                    break;
                case 270:
                    unit = unitList.Unit(arg.Variables.GetVariable("PA_TB1_SecondaryValue1Unit_UnitCode").ValueInt);
                    break;
                case 272:
                    unit = unitList.Unit(arg.Variables.GetVariable("PA_TB1_SecondaryValue2Unit_UnitCode").ValueInt);
                    break;
                case 318:
                    unit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
                    break;
            }

            return unit;
        }

        /// <summary>
        /// Channel-Messwert für PA_FB1_Channel_Data - PA_FB3_Channel_Data
        /// </summary>
        [DtmFunction("Channel-Messwert für PA_FB1_Channel_Data - PA_FB3_Channel_Data")]
        [UsedVariables("PA_FB1_Channel_Data,PA_FB2_Channel_Data,PA_FB3_Channel_Data")]
        [UsedFunctions("")]
        public override XmlElement GetPaFbChannelValue(DtmMethodArgument arg, int simuNo, XmlDocument dynInfo)
        {
			// The measuring type is needed only for codes 264 and 270, whose value name differs
			// between puls and flex.
			ZalvarenSubDeviceId zalvarenDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            int outNo = 1;

            // The three checks run one after another, so if simuNo matches more than one index the
            // last one wins. If none match, output 1 is used.
            if (simuNo == Vvo3IndexNo(Vvo3Struct.SimulationPaFb1, arg.Context.DeviceTypeId)) outNo = 1;
            if (simuNo == Vvo3IndexNo(Vvo3Struct.SimulationPaFb2, arg.Context.DeviceTypeId)) outNo = 2;
            if (simuNo == Vvo3IndexNo(Vvo3Struct.SimulationPaFb3, arg.Context.DeviceTypeId)) outNo = 3;

            string chan = "PA_FB" + outNo.ToString() + "_Channel_Data";
            XmlElement dynElem = null;

            // The channel code of the chosen output selects which DynVal element of dynInfo holds
            // the channel value.
            switch (arg.Variables.GetVariable(chan).ValueStr)
            {
                // For a measuring type other than puls or flex this case leaves dynElem null.
                case "264":
                    switch (zalvarenDeviceId.MeasType)
					{
						case ZalvarenSubDeviceId.MeasuringTypes.puls:
							dynElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"PA_TB1_PrimaryValue_Value\"]");
                            break;
						case ZalvarenSubDeviceId.MeasuringTypes.flex:
							dynElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"Level_ProportionalValueAndLinValues_Value2\"]");
							break;
					}
					break;
                // The Interface_ codes name the same element whatever the measuring type.
                case "520":
                    dynElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"Interface_ProportionalValueAndLinValues_Value2\"]");
                    break;
                // As with 264, only puls and flex produce an element; other types return null.
                case "270":
                    switch (zalvarenDeviceId.MeasType)
					{
						case ZalvarenSubDeviceId.MeasuringTypes.puls:
							dynElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"PA_TB1_SecondaryValue1_Value\"]");
                            break;
						case ZalvarenSubDeviceId.MeasuringTypes.flex:
							dynElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"Level_ProportionalValueAndLinValues_Value1\"]");
							break;
					}
					break;
                case "526":
                    dynElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"Interface_ProportionalValueAndLinValues_Value1\"]");
                    break;
                case "272":
                    dynElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"PA_TB1_SecondaryValue2_Value\"]");
                    break;
				case "318":
					dynElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"Level_PhysicalDistanceAndHeightValues_Value2\"]");
                    break;
				case "574":
					dynElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"Interface_PhysicalDistanceAndHeightValues_Value2\"]");
					break;
				case "528":
					dynElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"Interface_PhysicalDistanceAndHeightValues_Value1\"]");
					break;
				case "314":
					dynElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"Level_ReliabilityValue_Value\"]");
					break;
				case "570":
					dynElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"Interface_ReliabilityValue_Value\"]");
					break;
				case "316":
                    dynElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"ElectronicTemperatureValue_Value\"]");
                    break;
                case "312":
                    dynElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"DielectricityValue_Value\"]");
                    break;
                case "566":
                    dynElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"LayerThicknessValue_Value\"]");
                    break;
                // Any unlisted code falls back to Level_PhysicalDistanceAndHeightValues_Value1.
                default:
                    dynElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"Level_PhysicalDistanceAndHeightValues_Value1\"]");
					break;
			}

            // Null when the named DynVal is missing from dynInfo, or when a measuring-type case
            // matched nothing; callers must handle null.
            return dynElem;
        }

        /// <summary>
        /// Texte für erste Spalte im DTM Infobereich
        /// </summary>
        [DtmFunction("Texte für erste Spalte im DTM Infobereich")]
        [UsedVariables("DeviceName,DeviceTag")]
        [UsedFunctions("")]
        public override string SgHeaderTextCol1(int row, DtmMethodArgument arg)
        {
            // Rows other than 1, 2 and 3 return an empty string.
            string resStr = "";
         
            switch (row)
            {
                case 1:
                    resStr = arg.Variables.GetVariable("DeviceName").ValueStr;
                    break;
                case 2:
                    // The text comes from the dictionary by the context's description text ID, not
                    // from a device variable.
                    resStr = arg.Dictionary.Text(arg.Context.DeviceTypeDescriptionTextId);
                    break;
                case 3:
                    ZalvarenSubDeviceId zalvarenDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

                    resStr = arg.Variables.GetVariable("DeviceTag").ValueStr;
                    break;
            }

            return resStr;
        }

        /// <summary>
        /// Formatierung für die angegebene Einheit
        /// </summary>
        [DtmFunction("Formatierung für die angegebene Einheit")]
        [UsedVariables("PA_FB1_OutScale_DecPoint,PA_FB2_OutScale_DecPoint,PA_FB3_OutScale_DecPoint,ScalingFormat")]
        [UsedFunctions("")]
        public override int FormatInfoScaling(DtmMethodArgument arg, int dzpStandard)
        {
            // 4 is returned unchanged for a PB device whose BlockNo is not 1 to 3, and whenever
            // reading throws, because the empty catch below swallows every exception.
            int scaling = 4;

            try
            {   // --Festgelegte Nachkommastellen für PA
                // Only the PB bus type reads per-block decimal points; FF and every other bus type
                // take the default branch.
                switch (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType)
                {
                    case ZalvarenSubDeviceId.BusTypes.pb:
                        // BlockNo picks which output's decimal-point variable applies.
                        switch (arg.BlockNo)
                        {
                            case 1:
                                scaling = arg.Variables.GetVariable("PA_FB1_OutScale_DecPoint").ValueInt;
                                break;
                            case 2:
                                scaling = arg.Variables.GetVariable("PA_FB2_OutScale_DecPoint").ValueInt;
                                break;
                            case 3:
                                scaling = arg.Variables.GetVariable("PA_FB3_OutScale_DecPoint").ValueInt;
                                break;
                        }
                        break;
                    // --Für FF
                    // --Kanal PA_FB in der Anzeige wie Hart PV-Anzeige behandeln.
                    default:
                        // Flex devices read their own display decimal-places variable; all others
                        // read ScalingFormat.
                        if (IsFlex(arg.Context.DeviceTypeId))
                            scaling = arg.Variables.GetVariable("Level_Scaling_DecimalPlacesDisplay").ValueInt;
                        else
                            scaling = arg.Variables.GetVariable("ScalingFormat").ValueInt;
                        break;
                }
            }
            catch
            {
            }

            return scaling;
        }

        /// <summary>
        /// Formatierung für die eingestellte Geräteeinheit
        /// </summary>
        [DtmFunction("Formatierung für die eingestellte Geräteeinheit")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("FormatInfoSelectedDeviceUnit")]
        public override int FormatInfoDeviceUnit(DtmMethodArgument arg)
        {
            // Feeds the currently set device unit into the general per-unit formatting.
            return FormatInfoSelectedDeviceUnit(arg, arg.Variables.GetVariable("DeviceUnit").ValueInt);
        }

        /// <summary>
        /// Formatierung für eine Geräteeinheit
        /// </summary>
        [DtmFunction("Formatierung für eine Geräteeinheit")]
        [UsedVariables("")]
        [UsedFunctions("UnitList.GetHartUnit")]
        public int FormatInfoSelectedDeviceUnit(DtmMethodArgument arg, int deviceUnitId)
        {
            // For bus types other than PB and FF the ID is used directly as a HART unit code.
            int hartUnit = deviceUnitId;

            switch (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                case ZalvarenSubDeviceId.BusTypes.ff:
                    UnitList unitList = new UnitList(UnitList.Table.PB_FF);
                    // PB and FF unit IDs are translated to HART unit codes first, so the switch
                    // below only has to handle HART codes.
                    hartUnit = unitList.GetHartUnit(deviceUnitId);
                    break;
            }

            int scaling = 0;
            // Base digit count that each matched unit reduces by 0 to 3.
            int zalvarenDigit = 3;

            // With a base of 3: 0x31 gives 0, 0x30 gives 1, 0x2f gives 2, and 0x2d and 0x2c give
            // 3.
            switch (hartUnit)
            {
                case 0x31:
                    scaling = zalvarenDigit - 3;
                    break;
                case 0x30:
                    scaling = zalvarenDigit - 2;
                    break;
                case 0x2d:
                    scaling = zalvarenDigit;
                    break;
                case 0x2f:
                    scaling = zalvarenDigit - 1;
                    break;
                case 0x2c:
                    scaling = zalvarenDigit;
                    break;
                // Any other unit code gets 3 digits, the same as the base.
                default:
                    scaling = 3;
                    break;
            }

            // Keeps the result from going below 0; with a base of 3 the smallest case already
            // gives exactly 0.
            if (scaling < 0) scaling = 0;

            return scaling;
        }

        /// <summary>
        /// Channel-Einheit für FF_FB1_OUT - FF_FB3_OUT
        /// </summary>
        [DtmFunction("Channel-Einheit für FF_FB1_OUT - FF_FB3_OUT")]
        [UsedVariables("FF_FB1_Channel_Data,FF_FB2_Channel_Data,FF_FB3_Channel_Data,FF_TB1_PrimaryValueUnit_UnitCode,FF_TB1_SecondaryValue1Unit_UnitCode,FF_TB1_SecondaryValue2Unit_UnitCode,DeviceUnit")]
        [UsedFunctions("")]
        public override string GetFfFbOutInputUnit(DtmMethodArgument arg, string OutName)
        {
            // An OutName that is not recognised falls back to output 1. The FF counterpart of
            // GetPaFbOutInputUnit also accepts the FF channel codes 1 to 4.
            int outNo = 1;

            switch (OutName)
            {
                case "FF_FB1_Out_Value":
                    outNo = 1;
                    break;
                case "FF_FB2_Out_Value":
                    outNo = 2;
                    break;
                case "FF_FB3_Out_Value":
                    outNo = 3;
                    break;
            }

            string chan = "FF_FB" + outNo.ToString() + "_Channel_Data";
            string unit = "";

            UnitList unitList = new UnitList(UnitList.Table.PB_FF);

            // Both FF channel codes and the PA-style codes lead to the same unit, e.g. 2 and 270
            // both read FF_TB1_SecondaryValue1Unit_UnitCode. Any other code returns an empty
            // string.
            int channel = arg.Variables.GetVariable(chan).ValueInt;

            switch (channel)
            {
                case 1:
                case 264:
                    unit = unitList.Unit(arg.Variables.GetVariable("FF_TB1_PrimaryValueUnit_UnitCode").ValueInt);
                    break;
                case 2:
                case 270:
                    unit = unitList.Unit(arg.Variables.GetVariable("FF_TB1_SecondaryValue1Unit_UnitCode").ValueInt);
                    break;
                case 3:
                case 272:
                    unit = unitList.Unit(arg.Variables.GetVariable("FF_TB1_SecondaryValue2Unit_UnitCode").ValueInt);
                    break;
                case 4:
                case 318:
                    unit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
                    break;
            }

            return unit;
        }

        /// <summary>
        /// Seite Display bei WL61 nicht anzeigen
        /// </summary>
        [DtmFunction("Seite Display bei WL61 nicht anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("IsWL61,IsWLS61")]

        public bool DisplayVisible(DtmMethodArgument arg)
        {
            // The page is hidden if the device type is either WL61 or WLS61, and shown for all
            // other types.
            bool b2 = !IsWL61(arg.Context.DeviceTypeId) && !IsWLS61(arg.Context.DeviceTypeId);

            return b2;
        }

        /// <summary>
        /// 2. Displaywert anzeigen
        /// </summary>
        [DtmFunction("2. Displaywert anzeigen")]
        [UsedVariables("PlicscomPageIdSel")]
        [UsedFunctions("")]

        public override bool DisplayValue2Visible(DtmMethodArgument arg)
        {
            // Only the exact page ID 10003 shows the second value; any other selection hides it.
            return (arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt) == 10003;
        }

        /// <summary>
        /// Seite Skalierung (unter FLEX:Weitere Einstellungen)
        /// </summary>
        [DtmFunction("Seite Skalierung (unter FLEX:Weitere Einstellungen)")]
        [UsedVariables("")]
        [UsedFunctions("AdjustmentVisible")]

        public override bool ScalingVisible(DtmMethodArgument arg)
        {
            // Stays false for every measuring type except flex.
            bool scalingVisible = false;

            ZalvarenSubDeviceId zalvarenDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // Flex devices show scaling exactly when the adjustment page is visible, so the
            // scaling page follows AdjustmentVisible.
            switch (zalvarenDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    scalingVisible = AdjustmentVisible(arg);
                    break;
            }
            return scalingVisible;
        }

        /// <summary>
        /// Flex80: Seite Skalierung  Trennschicht: Sichtbarkeit der Auswahl 'Skalierung der Füllstandmessung übernehmen'
        /// </summary>
        [DtmFunction("Flex80: Seite Skalierung  Trennschicht: Sichtbarkeit der Auswahl 'Skalierung der Füllstandmessung übernehmen'")]
        [UsedVariables("")]
        [UsedFunctions("AdjustmentVisible,IsFlexRevision3")]
        public bool CommonScalingVisible (DtmMethodArgument arg)
        {
            // True only when the adjustment page is visible and the device is not flex revision 3;
            // revision 3 never shows this choice.
            if (AdjustmentVisible(arg))
            {
                if (IsFlexRevision3(arg)) return false;
                else return true;
            }
            else return false;
        }

        /// <summary>
        /// Skalierungswerte auf der Seite Skalierung anzeigen?
        /// </summary>
        [DtmFunction("Skalierungswerte auf der Seite Skalierung anzeigen?")]
        [UsedVariables("CommonScaling_CommonSettings,OverlappedGasPhase")]
        [UsedFunctions("IsFlexRevision3")]
        public bool InterfaceScalingVisible (DtmMethodArgument arg)
        {
            // Flex revision 3 always shows the scaling values.
            if (IsFlexRevision3(arg)) { return true; }
            else
            {
                // On other devices the values are hidden only when both variables are exactly 1;
                // any other combination shows them.
                if (arg.Variables.GetVariable("CommonScaling_CommonSettings").ValueInt == 1 &&
                    arg.Variables.GetVariable("OverlappedGasPhase").ValueInt == 1)
                {
                    return false;
                }
                else return true;
            }
        }

        /// <summary>
        /// Parameter MeasValueOffset nur bei Bustyp PA anzeigen
        /// </summary>
        [DtmFunction("Parameter MeasValueOffset nur bei Bustyp PA anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("IsPa")]

        public bool IsMeasValueOffsetVisible(DtmMethodArgument arg)
        {
            // Visible only for PA devices; HART, FF and others hide it.
            bool bVisible = IsPa(arg); 

            return bVisible;
        }

        /// <summary>
        /// Nur bei HART u. PA anzeigen, bei FF wird stattdessen FF_RB_DeviceID_Text angezeigt wird
        /// </summary>
        [DtmFunction("Nur bei HART u. PA anzeigen, bei FF wird stattdessen FF_RB_DeviceID_Text angezeigt wird")]
        [UsedVariables("")]
		[UsedFunctions("IsPa,IsHart")]

        public bool DeviceTypeIdVisible(DtmMethodArgument arg)
        {
            // IsModbus is also checked, so Modbus devices show the ID as well as PA and HART; FF
            // gives false.
            bool bVisible = (IsPa(arg) || IsHart(arg) || IsModbus(arg));

            return bVisible;
        }

        /// <summary>
        /// Seite Abgleich nicht bei Trennschicht ohne überlagerter Gasphase anzeigen
        /// </summary>
        [DtmFunction("Seite Abgleich nicht bei Trennschicht ohne überlagerter Gasphase anzeigen")]
        [UsedVariables("MediumType,ApplicationTypeLiquids,OverlappedGasPhase")]
        [UsedFunctions("IsNotFlexRevision3")]

        public bool AdjustmentVisible(DtmMethodArgument arg)
        {
            // Only MediumType 0 can hide the page; any other medium type shows it.
            if (arg.Variables.GetVariable("MediumType").ValueInt == 0)
            {
                int appTypeLiquids = arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt;
                // Application types 2 and 3 are checked with the non-short-circuit |, so both
                // comparisons are always evaluated. The inner if is the only statement of this
                // one.
                if (appTypeLiquids == 2 | appTypeLiquids == 3)
                    if (arg.Variables.GetVariable("OverlappedGasPhase").ValueInt == 0 &&
                        IsNotFlexRevision3(arg))
                        return false;
            }

            // Every other combination reaches this and shows the page.
            return true;
        }

        /// <summary>
        /// Seite Abgleich Trennschicht: Sichtbarkeit der Auswahl 'Abgleich der Füllstandmessung übernehmen'
        /// </summary>
        [DtmFunction("Seite Abgleich Trennschicht: Sichtbarkeit der Auswahl 'Abgleich der Füllstandmessung übernehmen'")]
        [UsedVariables("")]
        [UsedFunctions("AdjustmentVisible,IsFlexRevision3")]
        public bool CommonAdjustmentVisible(DtmMethodArgument arg)
        {
            // Same logic as CommonScalingVisible: shown only when adjustment is visible and the
            // device is not flex revision 3.
            if (AdjustmentVisible(arg))
            {
                if (IsFlexRevision3(arg)) return false;
                else return true;
            }
            else return false;
        }

        /// <summary>
        /// Abgleichwerte auf der Seite Abgleich anzeigen?
        /// </summary>
        [DtmFunction("Abgleichwerte auf der Seite Abgleich anzeigen?")]
        [UsedVariables("CommonAdjustment_CommonAdjustment,OverlappedGasPhase")]
        [UsedFunctions("IsFlexRevision3")]
        public bool InterfaceAdjVisible(DtmMethodArgument arg)
        {
            // Revision 3 always shows the adjustment values.
            if (IsFlexRevision3(arg)) { return true; }
            else
            {
                // Hidden only when the common-adjustment setting and the overlapped gas phase are
                // both 1.
                if (arg.Variables.GetVariable("CommonAdjustment_CommonAdjustment").ValueInt == 1 &&
                  arg.Variables.GetVariable("OverlappedGasPhase").ValueInt == 1)
                {
                    return false;
                }
                else return true;
            }
        }

        /// <summary>
        /// Seite Anwendung, Distanzeingabe zur Berechnung von ER
        /// </summary>
        [DtmFunction("Seite Anwendung, Distanzeingabe zur Berechnung von ER")]
        [UsedVariables("ERCharacteristics")]
        [UsedFunctions("IsInterfaceApp")]
        public bool ERDistanceValueVisible(DtmMethodArgument arg)
        {
            bool bVisible = false;
            
            // Outside an interface application the distance input is always hidden.
            if (IsInterfaceApp(arg))
            {
                // ERCharacteristics 1 shows the distance input; ERValueVisible shows the value
                // itself at 0, so at most one of the two is visible.
                if (arg.Variables.GetVariable("ERCharacteristics").ValueInt == 1)
                    bVisible = true;
            }

            return bVisible;
        }

        /// <summary>
        /// Seite Anwendung, ER anzeigen
        /// </summary>
        [DtmFunction("Seite Anwendung, ER anzeigen")]
        [UsedVariables("ERCharacteristics")]
        [UsedFunctions("IsInterfaceApp,ProbeTypeCableRef,ProbeTypeCoaxRef")]
        public bool ERValueVisible(DtmMethodArgument arg)
        {
            bool bVisible = false;

            // Requires an interface application, like ERDistanceValueVisible.
            if (IsInterfaceApp(arg))
            {
                if (arg.Variables.GetVariable("ERCharacteristics").ValueInt == 0)
                {
                    // A cable or coax reference probe hides the value even when ERCharacteristics
                    // is 0.
                    if (!ProbeTypeCableRef(arg) && !ProbeTypeCoaxRef(arg))
                        bVisible = true;
                }
            }

            return bVisible;
        }

        /// <summary>
        /// Messwert Dielektrizitätszahl nur bei Anwendung Füllstand anzeigen
        /// </summary>
        [DtmFunction("Messwert Dielektrizitätszahl nur bei Anwendung Füllstand anzeigen")]
        [UsedVariables("MediumType,ApplicationTypeLiquids")]
        [UsedFunctions("IsFlex")]
        public bool ERLevelValueVisible(DtmMethodArgument arg)
        {
            bool bRet = false;

            // MediumType is fetched once so it can be checked for null before its value is read.
            InstanceVariable variable = arg.Variables.GetVariable("MediumType");

            // A null MediumType variable or a device type that is not flex gives false.
            if (variable != null && IsFlex(arg.Context.DeviceTypeId))
            {   // --Fluideinsatz
                if (variable.ValueInt == 0)
                {// --Messaufgabe
                    int appTypeLiquids = arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt;
                    // Application types 0 and 1 show the value; 2 and 3, which AdjustmentVisible
                    // treats separately, do not.
                    if (appTypeLiquids == 0 || appTypeLiquids == 1)
                        bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Messwert Dielektrizitätszahl nur bei Anwendung Füllstand anzeigen
        /// </summary>
        [DtmFunction("Messwert Dielektrizitätszahl nur bei Anwendung Füllstand anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("ERLevelValueVisible,IsZalvarenService")]
        public bool IsZalvarenServiceERLevelValueVisible(DtmMethodArgument arg)
        {
            // The && means IsZalvarenService is only called when ERLevelValueVisible is already
            // true.
            if (ERLevelValueVisible(arg) && IsZalvarenService(arg))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Seite Anwendung, ER anzeigen
        /// </summary>
        [DtmFunction("Seite Anwendung, ER anzeigen")]
        [UsedVariables("MediumType")]
        [UsedFunctions("ProbeTypeCoax")]
        public bool StoersignalausblendungActionP3Visible(DtmMethodArgument arg)
        {
            bool bVisible = false;

            // Any MediumType other than 0 leaves the action hidden.
            if (arg.Variables.GetVariable("MediumType").ValueInt == 0)
            {
                // With MediumType 0 a coax probe still hides it; every other probe type shows it.
                if (!ProbeTypeCoax(arg))
                {
                    bVisible = true;
                }
            }
            return bVisible;
        }
    }
}
