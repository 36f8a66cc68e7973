/*
 * Builds the list of values a device can simulate, choosing them by product family and bus type.
 * The device type id is decoded into a sub-device id, and its bus type picks a switch case. The
 * Puls and Flex checks are made one after the other and are not exclusive, so a device that
 * matched both would get both sets of items. Each item pairs a display name and an identifier with
 * the Vvo3 index of the simulated value and either a Vvo3 limits index or a range from a helper.
 * Some items are added only when HART-standard, ER-level or second-output checks on the same
 * argument pass.
 */
using System;
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class P3PulsFlexFunctions : P3Functions
	{
		// Helper functions for DtmDevice  return simulation values
		[DtmFunction("simulierbare werte"),
		UsedVariables(""),
		UsedFunctions("IsPuls,CheckHartStandard,ERLevelValueVisible,CurrentOutput2Visible,GetPaFbOutSimulationRange,GetFfFbOutSimulationRange")]
		public override SimulationItem[] SimulationValuesList(DtmMethodArgument arg)
		{
			// The device type id from the context is decoded here and is also passed to every
			// Vvo3IndexNo call below, so index numbers are always resolved for the same device
			// type.
			ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			// The bus type is read once and used by both switch statements. A bus type that
			// neither switch handles adds no bus-specific items.
			ZalvarenSubDeviceId.BusTypes busType = subDeviceId.BusType;

			//generate a list of our supported simulation values
			ArrayList ret = new ArrayList();


			//Puls standard
			if (IsPuls(subDeviceId))
			{

				// The three HART bus types share one block through empty case labels. This switch
				// has no modbus case and no default, so a Puls device on any other bus contributes
				// nothing here.
				switch(busType)
				{
					case ZalvarenSubDeviceId.BusTypes.hart4L:
					case ZalvarenSubDeviceId.BusTypes.hart2L1:
					case ZalvarenSubDeviceId.BusTypes.hart2L2:
						// Each SimulationItem takes a name, an identifier string, the Vvo3 index
						// of the value to simulate and the Vvo3 index of that value's limits. Both
						// indexes come from Vvo3IndexNo for the current device type.
						ret.Add(new SimulationItem("Distance", "8", Vvo3IndexNo(Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));
						ret.Add(new SimulationItem("Percent", "9", Vvo3IndexNo(Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId)));
						ret.Add(new SimulationItem("LinPercent", "11", Vvo3IndexNo(Vvo3Struct.SimulationLinPercent, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId)));
						// The current item depends on CheckHartStandard(arg). A Puls hart2L1
						// device therefore gets three items when the check fails and four when it
						// passes.
						if (CheckHartStandard(arg)) ret.Add(new SimulationItem("Current", "18", Vvo3IndexNo(Vvo3Struct.SimulationCurrentOutput, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationCurrentOutputLimits, arg.Context.DeviceTypeId)));
						break;
					case ZalvarenSubDeviceId.BusTypes.pb:
						//Special simulation mapping for some items
						ret.Add(new SimulationItem("Distance", "8", Vvo3IndexNo(Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));
						// The profile-specific name is bound to the same SimulationPercent value
						// and SimulationPercentLimits as the HART "Percent" item, so it simulates
						// the same Vvo3 slot under another name.
						ret.Add(new SimulationItem("PA_TB1_SecondaryValue1_Value", "47", Vvo3IndexNo(Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId)));
						// The function block outputs take their range from
						// GetPaFbOutSimulationRange instead of a Vvo3 limits index. The block
						// number passed (1, 2, 3) matches the SimulationPaFb1/2/3 value index on
						// the same line.
						ret.Add(new SimulationItem("PA_FB1_Out_Value", "author1_sId_512", Vvo3IndexNo(Vvo3Struct.SimulationPaFb1,arg.Context.DeviceTypeId), GetPaFbOutSimulationRange(arg, 1)));
						ret.Add(new SimulationItem("PA_FB2_Out_Value", "author1_sId_513", Vvo3IndexNo(Vvo3Struct.SimulationPaFb2,arg.Context.DeviceTypeId), GetPaFbOutSimulationRange(arg, 2)));
						ret.Add(new SimulationItem("PA_FB3_Out_Value", "author1_sId_514", Vvo3IndexNo(Vvo3Struct.SimulationPaFb3,arg.Context.DeviceTypeId), GetPaFbOutSimulationRange(arg, 3)));
						break;
					case ZalvarenSubDeviceId.BusTypes.ff:
						//Special simulation mapping for some items
						ret.Add(new SimulationItem("Distance", "8", Vvo3IndexNo(Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));
						// The ff case mirrors pb. It uses FF names, the SimulationFfFb1-3 indexes
						// and GetFfFbOutSimulationRange for the block ranges, with the same block
						// numbers 1 to 3.
						ret.Add(new SimulationItem("FF_TB1_SecondaryValue1_Value", "47", Vvo3IndexNo(Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId)));
						ret.Add(new SimulationItem("FF_FB1_Out_Value", "author1_sId_429", Vvo3IndexNo(Vvo3Struct.SimulationFfFb1,arg.Context.DeviceTypeId), GetFfFbOutSimulationRange(arg, 1)));
						ret.Add(new SimulationItem("FF_FB2_Out_Value", "author1_sId_430", Vvo3IndexNo(Vvo3Struct.SimulationFfFb2,arg.Context.DeviceTypeId), GetFfFbOutSimulationRange(arg, 2)));
						ret.Add(new SimulationItem("FF_FB3_Out_Value", "author1_sId_431", Vvo3IndexNo(Vvo3Struct.SimulationFfFb3,arg.Context.DeviceTypeId), GetFfFbOutSimulationRange(arg, 3)));
					break;
				} // switch

			}



			//Flex
			if (IsFlex(subDeviceId))
			{

				// special simulation values for FlexInterface
				if (IsInterfaceApp(arg))
				{						
	      			// Interface items are added before and apart from the bus switch, so they come
	      			// first in the result for every bus type, including one the switch below does
	      			// not handle.
	      			ret.Add( new SimulationItem("Interface_ProportionalValueAndLinValues_Value1", "author1_sId_120312_175433", Vvo3IndexNo(Vvo3Struct.SimulationInterfacePercent, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId)));
					// Interface values keep their own value indexes but share the level limits,
					// such as SimulationLinPercentLimits here. A Flex interface device on HART
					// therefore has two items bound to the same limits index.
					ret.Add( new SimulationItem("Interface_ProportionalValueAndLinValues_Value2", "author1_sId_120312_175718", Vvo3IndexNo(Vvo3Struct.SimulationInterfaceLinPercent, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId)));
		 			ret.Add( new SimulationItem("Interface_PhysicalDistanceAndHeightValues_Value2", "author1_sId_120312_175627", Vvo3IndexNo(Vvo3Struct.SimulationInterfaceHeight, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationHeightLimits, arg.Context.DeviceTypeId)));
					ret.Add( new SimulationItem("Interface_PhysicalDistanceAndHeightValues_Value1", "author1_sId_120104_163446", Vvo3IndexNo(Vvo3Struct.SimulationInterfacePhysical, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));
		 			ret.Add( new SimulationItem("Interface_ReliabilityValue_Value", "author1_sId_120312_175828", Vvo3IndexNo(Vvo3Struct.SimulationInterfaceReliability, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationReliabilityLimits, arg.Context.DeviceTypeId)));
					// Layer thickness is the only interface item with a limits index that no level
					// item uses.
					ret.Add( new SimulationItem("LayerThicknessValue_Value", "author1_sId_120312_175900", Vvo3IndexNo(Vvo3Struct.SimulationLayerThickness, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationLayerThicknessLimits, arg.Context.DeviceTypeId)));
				} // if App

				// Unlike the Puls switch, this one has a modbus case and an explicit default.
				switch(busType)
				{
					case ZalvarenSubDeviceId.BusTypes.hart4L:
					case ZalvarenSubDeviceId.BusTypes.hart2L1:
					case ZalvarenSubDeviceId.BusTypes.hart2L2:
		 			// The HART list always starts with these six items. Dielectricity, main
		 			// current and second current follow only when their checks pass, so a HART
		 			// Flex device gets between six and nine bus items.
		 			ret.Add( new SimulationItem("Level_ProportionalValueAndLinValues_Value1", "author1_sId_120313_080055", Vvo3IndexNo(Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId)));
					ret.Add( new SimulationItem("Level_ProportionalValueAndLinValues_Value2", "author1_sId_120313_080132", Vvo3IndexNo(Vvo3Struct.SimulationLinPercent, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId)));
					ret.Add( new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value2", "author1_sId_120313_080236", Vvo3IndexNo(Vvo3Struct.SimulationHeight, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationHeightLimits, arg.Context.DeviceTypeId)));
		 			ret.Add( new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value1", "author1_sId_120105_151012", Vvo3IndexNo(Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));
		 			ret.Add( new SimulationItem("Level_ReliabilityValue_Value", "author1_sId_120312_175803", Vvo3IndexNo(Vvo3Struct.SimulationReliability, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationReliabilityLimits, arg.Context.DeviceTypeId)));
					ret.Add( new SimulationItem("ElectronicTemperatureValue_Value", "author2_sId_205", Vvo3IndexNo(Vvo3Struct.SimulationTemperature, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationTemperatureLimits, arg.Context.DeviceTypeId)));
					// The same ERLevelValueVisible(arg) gate is used in the HART, pb and modbus
					// cases. In pb and ff the item sits before temperature rather than after it,
					// so the output order differs.
					if (ERLevelValueVisible(arg)) ret.Add( new SimulationItem("DielectricityValue_Value", "author1_sId_120105_160052", Vvo3IndexNo(Vvo3Struct.SimulationDielectricity, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationDielectricityLimits, arg.Context.DeviceTypeId)));
					// This HART-only current item is bound to the same value index as the Puls
					// "Current" item, but under a different name and identifier.
					if (CheckHartStandard(arg)) ret.Add( new SimulationItem("MainCurrentValue_Value", "3502", Vvo3IndexNo(Vvo3Struct.SimulationCurrentOutput, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationCurrentOutputLimits, arg.Context.DeviceTypeId)));
					// The second current output has its own value index but reuses
					// SimulationCurrentOutputLimits, so both currents are checked against one
					// range.
					if (CurrentOutput2Visible(arg)) ret.Add( new SimulationItem("SecondCurrent_Value_Value", "author1_sId_111021_162327", Vvo3IndexNo(Vvo3Struct.SimulationSecondCurrentOutput, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationCurrentOutputLimits, arg.Context.DeviceTypeId)));

					break;
					// In pb, the transducer block's secondary value is bound to SimulationPercent
					// and its primary value to SimulationLinPercent. Distance, height and
					// reliability keep the same names and identifiers as in the HART case.
					case ZalvarenSubDeviceId.BusTypes.pb:
					//special simulation mapping for some items
		 			ret.Add( new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value1", "author1_sId_120105_151012", Vvo3IndexNo(Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));
					ret.Add( new SimulationItem("PA_TB1_SecondaryValue1_Value", "author1_sId_130121_144114", Vvo3IndexNo(Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId)));
					ret.Add( new SimulationItem("PA_TB1_PrimaryValue_Value", "author1_sId_130121_144216", Vvo3IndexNo(Vvo3Struct.SimulationLinPercent, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId)));
					ret.Add( new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value2", "author1_sId_120313_080236", Vvo3IndexNo(Vvo3Struct.SimulationHeight, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationHeightLimits, arg.Context.DeviceTypeId)));
		 			ret.Add( new SimulationItem("Level_ReliabilityValue_Value", "author1_sId_120312_175803", Vvo3IndexNo(Vvo3Struct.SimulationReliability, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationReliabilityLimits, arg.Context.DeviceTypeId)));
					if (ERLevelValueVisible(arg)) ret.Add( new SimulationItem("DielectricityValue_Value", "author1_sId_120105_160052", Vvo3IndexNo(Vvo3Struct.SimulationDielectricity, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationDielectricityLimits, arg.Context.DeviceTypeId)));
					ret.Add( new SimulationItem("ElectronicTemperatureValue_Value", "author2_sId_205", Vvo3IndexNo(Vvo3Struct.SimulationTemperature, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationTemperatureLimits, arg.Context.DeviceTypeId)));
					// These three function block items match the Puls pb case exactly, names and
					// identifiers included, and their ranges are again taken from
					// GetPaFbOutSimulationRange with block numbers 1 to 3.
					ret.Add( new SimulationItem("PA_FB1_Out_Value", "author1_sId_512", Vvo3IndexNo(Vvo3Struct.SimulationPaFb1,arg.Context.DeviceTypeId), GetPaFbOutSimulationRange(arg, 1)));
					ret.Add( new SimulationItem("PA_FB2_Out_Value", "author1_sId_513", Vvo3IndexNo(Vvo3Struct.SimulationPaFb2,arg.Context.DeviceTypeId), GetPaFbOutSimulationRange(arg, 2)));
					ret.Add( new SimulationItem("PA_FB3_Out_Value", "author1_sId_514", Vvo3IndexNo(Vvo3Struct.SimulationPaFb3,arg.Context.DeviceTypeId), GetPaFbOutSimulationRange(arg, 3)));
					break;
					// The ff case has the same layout as pb: it keeps the transducer
					// primary/secondary mapping and the same identifiers for TB1, but uses FF
					// names and the FF function block indexes and ranges.
					case ZalvarenSubDeviceId.BusTypes.ff:
					// special simulation mapping for some items
					ret.Add( new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value1", "author1_sId_120105_151012", Vvo3IndexNo(Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));
					ret.Add( new SimulationItem("FF_TB1_SecondaryValue1_Value", "author1_sId_130121_144114", Vvo3IndexNo(Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId)));
					ret.Add( new SimulationItem("FF_TB1_PrimaryValue_Value", "author1_sId_130121_144216", Vvo3IndexNo(Vvo3Struct.SimulationLinPercent, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId)));
					ret.Add( new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value2", "author1_sId_120313_080236", Vvo3IndexNo(Vvo3Struct.SimulationHeight, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationHeightLimits, arg.Context.DeviceTypeId)));
		 			ret.Add( new SimulationItem("Level_ReliabilityValue_Value", "author1_sId_120312_175803", Vvo3IndexNo(Vvo3Struct.SimulationReliability, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationReliabilityLimits, arg.Context.DeviceTypeId)));
					if (ERLevelValueVisible(arg)) ret.Add( new SimulationItem("DielectricityValue_Value", "author1_sId_120105_160052", Vvo3IndexNo(Vvo3Struct.SimulationDielectricity, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationDielectricityLimits, arg.Context.DeviceTypeId)));
					ret.Add( new SimulationItem("ElectronicTemperatureValue_Value", "author2_sId_205", Vvo3IndexNo(Vvo3Struct.SimulationTemperature, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationTemperatureLimits, arg.Context.DeviceTypeId)));
					ret.Add( new SimulationItem("FF_FB1_Out_Value", "author1_sId_429", Vvo3IndexNo(Vvo3Struct.SimulationFfFb1,arg.Context.DeviceTypeId), GetFfFbOutSimulationRange(arg, 1)));
					ret.Add( new SimulationItem("FF_FB2_Out_Value", "author1_sId_430", Vvo3IndexNo(Vvo3Struct.SimulationFfFb2,arg.Context.DeviceTypeId), GetFfFbOutSimulationRange(arg, 2)));
					ret.Add( new SimulationItem("FF_FB3_Out_Value", "author1_sId_431", Vvo3IndexNo(Vvo3Struct.SimulationFfFb3,arg.Context.DeviceTypeId), GetFfFbOutSimulationRange(arg, 3)));
					break;
					// Modbus gets the HART list without the two current-output items.
					// Dielectricity is still conditional, so a Flex modbus device gets six or
					// seven bus items.
					case ZalvarenSubDeviceId.BusTypes.modbus:
								ret.Add( new SimulationItem("Level_ProportionalValueAndLinValues_Value1", "author1_sId_120313_080055", Vvo3IndexNo(Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId)));
					ret.Add( new SimulationItem("Level_ProportionalValueAndLinValues_Value2", "author1_sId_120313_080132", Vvo3IndexNo(Vvo3Struct.SimulationLinPercent, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId)));
					ret.Add( new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value2", "author1_sId_120313_080236", Vvo3IndexNo(Vvo3Struct.SimulationHeight, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationHeightLimits, arg.Context.DeviceTypeId)));
		 			ret.Add( new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value1", "author1_sId_120105_151012", Vvo3IndexNo(Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));
		 			ret.Add( new SimulationItem("Level_ReliabilityValue_Value", "author1_sId_120312_175803", Vvo3IndexNo(Vvo3Struct.SimulationReliability, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationReliabilityLimits, arg.Context.DeviceTypeId)));
					ret.Add( new SimulationItem("ElectronicTemperatureValue_Value", "author2_sId_205", Vvo3IndexNo(Vvo3Struct.SimulationTemperature, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationTemperatureLimits, arg.Context.DeviceTypeId)));
					if (ERLevelValueVisible(arg)) ret.Add( new SimulationItem("DielectricityValue_Value", "author1_sId_120105_160052", Vvo3IndexNo(Vvo3Struct.SimulationDielectricity, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationDielectricityLimits, arg.Context.DeviceTypeId)));
					break;
					// Other bus types add nothing here, leaving only the interface items if
					// IsInterfaceApp passed.
					default:
					break;
				} // switch
			}


			// put the found SimulationItems into a field
			SimulationItem[] retStr = new SimulationItem[ret.Count];
			// CopyTo fills the array in the order the items were added. If no branch matched,
			// ret.Count is 0 and an empty array is returned rather than null.
			ret.CopyTo(retStr);
			return retStr;
		}
	}
}
