/*
 * Builds the simulation lists and selection lists that a device type offers, mostly by branching
 * on the bus type decoded from arg.Context.DeviceTypeId. SimulationValuesList pairs each
 * simulatable variable with a text key and two further arguments: a Vvo3 index for the value, and
 * either a Vvo3 limits index or a computed range. Simulation_MeasuredValueList and
 * SetupAssistSimulationMeasuredValueList return code/text entries, and most of their text keys are
 * the same ones SimulationValuesList uses. The language, proof-assist and fieldbus-type lists are
 * built from fixed entries, some of them gated by variable values or visibility predicates. Each
 * method builds a fresh list on every call and stores nothing in fields.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class PulsP4Functions : P3FmcwFunctions
    {
        /// <summary>
        /// Returns the simulatable values for the device's bus type as a typed array, in the order
        /// they were added. Each SimulationItem gets a variable name, a text key and the Vvo3 index
        /// of its simulation value. Its last argument is either the Vvo3 index of its limits or,
        /// for pb and ff block outputs, the range from GetPaFbOutSimulationRange or
        /// GetFfFbOutSimulationRange. A bus type with no case yields an empty array, not null.
        /// </summary>
        [DtmFunction("simulierbare werte")]
        [UsedVariables("MainCurrentValue_Value,SecondCurrent_Value_Value,Level_ProportionalValueAndLinValues_Value1,Level_ProportionalValueAndLinValues_Value2,Level_PhysicalDistanceAndHeightValues_Value2,Level_PhysicalDistanceAndHeightValues_Value1,Level_ScaledValue_Value,Level_ReliabilityValue_Value,ElectronicTemperatureValue_Value,MeasurementRateValue_Value,SensorInputVoltage_Value,PA_TB1_SecondaryValue1_Value,PA_TB1_PrimaryValue_Value,PA_FB1_Out_Value,PA_FB2_Out_Value,PA_FB3_Out_Value,FF_TB1_SecondaryValue1_Value,FF_TB1_PrimaryValue_Value,FF_FB1_Out_Value,FF_FB2_Out_Value,FF_FB3_Out_Value")]
        [UsedFunctions("CheckHartStandard,CurrentOutput2Visible")]
        public override SimulationItem[] SimulationValuesList(DtmMethodArgument arg)
        {
            // The decoded id is used only to pick the branch; the raw arg.Context.DeviceTypeId is
            // passed again to every Vvo3IndexNo call below.
            ZalvarenSubDeviceId devTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);           

            ZalvarenSubDeviceId.BusTypes busType = devTypeId.BusType;

            // The untyped ArrayList collects items because the count depends on the bus type and
            // on visibility checks; it is copied into a SimulationItem array at the end.
            ArrayList simulationItems = new ArrayList();

            switch (busType)
            {
                // The three HART variants share one branch that adds up to eleven items, three of
                // them optional.
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:                    
                        // The main current item is added only when
                        // CurrentOutputHartStandardVisible(arg) is true; otherwise the array
                        // starts with the percent item.
                        if (CurrentOutputHartStandardVisible(arg))
                            simulationItems.Add(new SimulationItem("MainCurrentValue_Value", "3502",
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationCurrentOutput, arg.Context.DeviceTypeId),
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationCurrentOutputLimits, arg.Context.DeviceTypeId)));


                        // The second current output has its own SimulationSecondCurrentOutput
                        // value index but reuses SimulationCurrentOutputLimits, the same limits
                        // index as the main current.
                        if (CurrentOutput2Visible(arg))
                            simulationItems.Add(new SimulationItem("SecondCurrent_Value_Value", "author1_sId_111021_162327",
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationSecondCurrentOutput, arg.Context.DeviceTypeId),
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationCurrentOutputLimits, arg.Context.DeviceTypeId)));


                        // The eight items from here through the measurement rate are added for
                        // every HART variant, with no visibility check.
                        simulationItems.Add(new SimulationItem("Level_ProportionalValueAndLinValues_Value1", "9",
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId),
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId)));

                        simulationItems.Add(new SimulationItem("Level_ProportionalValueAndLinValues_Value2", "11",
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercent, arg.Context.DeviceTypeId),
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId)));

                        // Height (Value2) is added before physical (Value1); this insertion order
                        // is the order of the returned array.
                        simulationItems.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value2", "2003",
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeight, arg.Context.DeviceTypeId),
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeightLimits, arg.Context.DeviceTypeId)));

                        simulationItems.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value1", "8",
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId),
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));

                        simulationItems.Add(new SimulationItem("Level_ScaledValue_Value", "3904",
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationScaling, arg.Context.DeviceTypeId),
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationScalingLimits, arg.Context.DeviceTypeId)));

                        simulationItems.Add(new SimulationItem("Level_ReliabilityValue_Value", "4654",
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationReliability, arg.Context.DeviceTypeId),
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationReliabilityLimits, arg.Context.DeviceTypeId)));

                        simulationItems.Add(new SimulationItem("ElectronicTemperatureValue_Value", "author2_sId_205",
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationTemperature, arg.Context.DeviceTypeId),
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationTemperatureLimits, arg.Context.DeviceTypeId)));

                        simulationItems.Add(new SimulationItem("MeasurementRateValue_Value", "author3_sId_180320_102912",
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationMeasurementRate, arg.Context.DeviceTypeId),
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationMeasurementRateLimits, arg.Context.DeviceTypeId)));

                        // Sensor input voltage is the last HART item and depends on
                        // PowerSupplyVisible(arg), the predicate that also gates code 30 in
                        // Simulation_MeasuredValueList.
                        if (PowerSupplyVisible(arg))
                            simulationItems.Add(new SimulationItem("SensorInputVoltage_Value", "author3_sId_180320_103307",
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationInputVoltage, arg.Context.DeviceTypeId),
                                                P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationSensorInputVoltageLimits, arg.Context.DeviceTypeId)));
                    
                    break;
                    
                // The pb branch adds nine fixed items with no visibility checks and no current,
                // scaled, measurement-rate or input-voltage entries.
                case ZalvarenSubDeviceId.BusTypes.pb:

                    // The transducer-block values reuse the Percent and LinPercent Vvo3 indices
                    // that the HART and ethernet branches give to the Level proportional values,
                    // but with PA variable names and their own text keys.
                    simulationItems.Add(new SimulationItem("PA_TB1_SecondaryValue1_Value", "author1_sId_131209_072503",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId)));
                    
                    // PrimaryValue takes the LinPercent value and limits indices, while
                    // SecondaryValue1 above takes the Percent ones.
                    simulationItems.Add(new SimulationItem("PA_TB1_PrimaryValue_Value", "author1_sId_131209_072532",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercent, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId)));

                    simulationItems.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value2", "2003",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeight, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeightLimits, arg.Context.DeviceTypeId)));
                    
                    simulationItems.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value1", "8",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));

                    simulationItems.Add(new SimulationItem("Level_ReliabilityValue_Value", "4654",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationReliability, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationReliabilityLimits, arg.Context.DeviceTypeId)));

                    simulationItems.Add(new SimulationItem("ElectronicTemperatureValue_Value", "author2_sId_205",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationTemperature, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationTemperatureLimits, arg.Context.DeviceTypeId)));

                    // Each function-block output takes its last argument from
                    // GetPaFbOutSimulationRange with block number 1, 2 or 3 instead of a Vvo3
                    // limits index.
                    simulationItems.Add(new SimulationItem("PA_FB1_Out_Value", "author1_sId_512",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPaFb1, arg.Context.DeviceTypeId),GetPaFbOutSimulationRange(arg,1)));

                    simulationItems.Add(new SimulationItem("PA_FB2_Out_Value", "author1_sId_513",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPaFb2, arg.Context.DeviceTypeId),GetPaFbOutSimulationRange(arg, 2)));       
                
                    simulationItems.Add(new SimulationItem("PA_FB3_Out_Value", "author1_sId_514",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPaFb3, arg.Context.DeviceTypeId),GetPaFbOutSimulationRange(arg, 3)));
                    break;

                // The ff branch mirrors the pb branch item for item, with the same text keys. It
                // uses FF variable names, SimulationFfFb value indices and
                // GetFfFbOutSimulationRange for the block-output limits.
                case ZalvarenSubDeviceId.BusTypes.ff:

                    simulationItems.Add(new SimulationItem("FF_TB1_SecondaryValue1_Value", "author1_sId_131209_072503",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId)));
                    
                    simulationItems.Add(new SimulationItem("FF_TB1_PrimaryValue_Value", "author1_sId_131209_072532",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercent, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId)));
                    
                    simulationItems.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value2", "2003",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeight, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeightLimits, arg.Context.DeviceTypeId)));
                    
                    simulationItems.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value1", "8",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));

                    simulationItems.Add(new SimulationItem("Level_ReliabilityValue_Value", "4654",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationReliability, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationReliabilityLimits, arg.Context.DeviceTypeId)));

                    simulationItems.Add(new SimulationItem("ElectronicTemperatureValue_Value", "author2_sId_205",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationTemperature, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationTemperatureLimits, arg.Context.DeviceTypeId)));

                    // The block outputs pass block numbers 1 to 3 to GetFfFbOutSimulationRange;
                    // their text keys are the same as those of the PA block outputs.
                    simulationItems.Add(new SimulationItem("FF_FB1_Out_Value", "author1_sId_512",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationFfFb1, arg.Context.DeviceTypeId),GetFfFbOutSimulationRange(arg,1)));

                    simulationItems.Add(new SimulationItem("FF_FB2_Out_Value", "author1_sId_513",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationFfFb2, arg.Context.DeviceTypeId), GetFfFbOutSimulationRange(arg, 2)));

                    simulationItems.Add(new SimulationItem("FF_FB3_Out_Value", "author1_sId_514",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationFfFb3, arg.Context.DeviceTypeId), GetFfFbOutSimulationRange(arg, 3)));                
                     break;

                // profinet and ethernet get the HART item set minus both current outputs: the same
                // eight fixed items in the same order, plus the optional input voltage.
                case ZalvarenSubDeviceId.BusTypes.profinet:
                case ZalvarenSubDeviceId.BusTypes.ethernet:
                
                    // These calls are identical to the HART branch, so any change to a shared item
                    // has to be repeated here for the two branches to stay alike.
                    simulationItems.Add(new SimulationItem("Level_ProportionalValueAndLinValues_Value1", "9",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId)));

                    simulationItems.Add(new SimulationItem("Level_ProportionalValueAndLinValues_Value2", "11",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercent, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId)));

                    simulationItems.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value2", "2003",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeight, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeightLimits, arg.Context.DeviceTypeId)));

                    simulationItems.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value1", "8",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));

                    simulationItems.Add(new SimulationItem("Level_ScaledValue_Value", "3904",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationScaling, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationScalingLimits, arg.Context.DeviceTypeId)));

                    simulationItems.Add(new SimulationItem("Level_ReliabilityValue_Value", "4654",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationReliability, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationReliabilityLimits, arg.Context.DeviceTypeId)));

                    simulationItems.Add(new SimulationItem("ElectronicTemperatureValue_Value", "author2_sId_205",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationTemperature, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationTemperatureLimits, arg.Context.DeviceTypeId)));


                    simulationItems.Add(new SimulationItem("MeasurementRateValue_Value", "author3_sId_180320_102912",
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationMeasurementRate, arg.Context.DeviceTypeId),
                                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationMeasurementRateLimits, arg.Context.DeviceTypeId)));

                   // This carries the same PowerSupplyVisible gate as in the HART branch; it is
                   // the only conditional item for profinet and ethernet.
                   if (PowerSupplyVisible(arg))
                       simulationItems.Add(new SimulationItem("SensorInputVoltage_Value", "author3_sId_180320_103307",
                                           P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationInputVoltage, arg.Context.DeviceTypeId),
                                           P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationSensorInputVoltageLimits, arg.Context.DeviceTypeId)));
                    
                    break;
            }


            // The array is sized to the final count, so with no matching case the count is 0 and
            // an empty array is returned.
            SimulationItem[] values = new SimulationItem[simulationItems.Count];
            simulationItems.CopyTo(values);
            return values;
        }

        /// <summary>
        /// Builds the code/text list for the simulation page; most entries reuse the text keys of
        /// the SimulationItems above. Conditional entries are added with a BoolFunction and arg
        /// rather than skipped with an if, so the condition travels with the entry. The list then
        /// passes through FilterVisibleItems with arg.GenerateMaxEnumList before it is returned.
        /// </summary>
        [DtmFunction("Liste für simulierbare Messwerte auf Seite Simulation")]
        [UsedVariables("")]
        [UsedFunctions("CheckHartStandard,CurrentOutput2Visible")]
        [DDExportableList]
        public override SelectionList Simulation_MeasuredValueList(DtmMethodArgument arg)
        {
            SelectionList selList = new SelectionList();

            ZalvarenSubDeviceId devTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = devTypeId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = devTypeId.MeasType;

            switch (busType)
            {
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:

                        // Codes are not in ascending order: insertion order is list order, and
                        // each code is paired by hand with its text key. For example, code 1 goes
                        // with key 9 and code 0 with key 8.
                        selList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("9")));
                        selList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("11")));
                        selList.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("2003")));
                        selList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("8")));
                        selList.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("3904")));
                        selList.Items.AddExt(new SelctionListItem("11", arg.Dictionary.Text("4654")));
                        selList.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("author2_sId_205")));
                        selList.Items.AddExt(new SelctionListItem("24", arg.Dictionary.Text("author3_sId_180320_102912")));
                        // The three optional HART entries come last, each with its own predicate:
                        // 30 with PowerSupplyVisible, 4 with CurrentOutputHartStandardVisible and
                        // 20 with CurrentOutput2Visible. These match the predicates
                        // SimulationValuesList uses for the items carrying the same text keys.
                        selList.Items.AddExt(new SelctionListItem("30", arg.Dictionary.Text("author3_sId_180320_103307")), new BoolFunction(PowerSupplyVisible), arg);
                        selList.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("3502")), new BoolFunction(CurrentOutputHartStandardVisible), arg);
                        selList.Items.AddExt(new SelctionListItem("20", arg.Dictionary.Text("author1_sId_111021_162327")), new BoolFunction(CurrentOutput2Visible), arg);
                    break;
                // pb and ff share one list of eleven entries with no predicates, including codes
                // 7, 8 and 9, whose text keys match the three function-block output items.
                case ZalvarenSubDeviceId.BusTypes.pb:
                case ZalvarenSubDeviceId.BusTypes.ff:

                    // Code 0 here uses a different text key than in the HART and profinet lists,
                    // and codes 1 and 2 use the transducer-block keys from SimulationValuesList.
                    selList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("author1_sId_120705_134732")));
                    selList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("author1_sId_131209_072503")));
                    selList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("author1_sId_131209_072532")));
                    selList.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("2003")));
                    selList.Items.AddExt(new SelctionListItem("11", arg.Dictionary.Text("4654")));
                    selList.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("author2_sId_205")));
                    selList.Items.AddExt(new SelctionListItem("24", arg.Dictionary.Text("author3_sId_180320_102912")));
                    selList.Items.AddExt(new SelctionListItem("30", arg.Dictionary.Text("author3_sId_180320_103307")));
                    selList.Items.AddExt(new SelctionListItem("7", arg.Dictionary.Text("author1_sId_512")));
                    selList.Items.AddExt(new SelctionListItem("8", arg.Dictionary.Text("author1_sId_513")));
                    selList.Items.AddExt(new SelctionListItem("9", arg.Dictionary.Text("author1_sId_514")));
                    break;

                // profinet and ethernet take the same first nine codes as HART, but 30 is
                // unconditional here. They add 34 unconditionally, and 39 to 43 each gated by
                // ProfinetSettingsVisible, on ethernet as well.
                case ZalvarenSubDeviceId.BusTypes.profinet:
                case ZalvarenSubDeviceId.BusTypes.ethernet:
                    selList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("9")));
                    selList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("11")));
                    selList.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("2003")));
                    selList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("8")));
                    selList.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("3904")));
                    selList.Items.AddExt(new SelctionListItem("11", arg.Dictionary.Text("4654")));
                    selList.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("author2_sId_205")));
                    selList.Items.AddExt(new SelctionListItem("24", arg.Dictionary.Text("author3_sId_180320_102912")));
                    selList.Items.AddExt(new SelctionListItem("30", arg.Dictionary.Text("author3_sId_180320_103307")));
                    selList.Items.AddExt(new SelctionListItem("34", arg.Dictionary.Text("author3_sId_230309_151009")));
                    selList.Items.AddExt(new SelctionListItem("39", arg.Dictionary.Text("author3_sId_231128_162131")), new BoolFunction(ProfinetSettingsVisible), arg);
                    selList.Items.AddExt(new SelctionListItem("40", arg.Dictionary.Text("author3_sId_231128_162256")), new BoolFunction(ProfinetSettingsVisible), arg);
                    selList.Items.AddExt(new SelctionListItem("41", arg.Dictionary.Text("author3_sId_231129_104740")), new BoolFunction(ProfinetSettingsVisible), arg);
                    selList.Items.AddExt(new SelctionListItem("42", arg.Dictionary.Text("author3_sId_231129_104825")), new BoolFunction(ProfinetSettingsVisible), arg);
                    selList.Items.AddExt(new SelctionListItem("43", arg.Dictionary.Text("author3_sId_231129_104906")), new BoolFunction(ProfinetSettingsVisible), arg);
                    break;

            }
  
            // A bus type with no case reaches this point with an empty list and returns the
            // filtered empty list.
            return selList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Builds a reduced list for the setup assistant: HART offers codes 0 and 4, pb and ff only
        /// code 0, and every other bus type, profinet and ethernet included, gets an empty list.
        /// Unlike Simulation_MeasuredValueList, no entry here carries a visibility predicate.
        /// </summary>
        [DtmFunction("Liste für simulierbare Messwerte auf Seite Simulation")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList SetupAssistSimulationMeasuredValueList(DtmMethodArgument arg)
        {
            SelectionList selList = new SelectionList();

            ZalvarenSubDeviceId devTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = devTypeId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = devTypeId.MeasType;

            switch (busType)
            {
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    // These codes and text keys are the same as the HART entries 0 and 4 of
                    // Simulation_MeasuredValueList.
                    selList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("8")));
                    selList.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("3502")));
                    break;

                case ZalvarenSubDeviceId.BusTypes.pb:
                case ZalvarenSubDeviceId.BusTypes.ff:
                    selList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("8")));
                    break;
            }

            return selList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }


        /// <summary>
        /// Builds the language selection from fixed code/text pairs in insertion order. Code 82
        /// depends on IsDisplayLangRev3(arg), and codes 48 and 42 depend on IsDisplayLangRev2(arg);
        /// these conditions are carried into FilterVisibleItems together with
        /// arg.GenerateMaxEnumList.
        /// </summary>
        [DtmFunction("Liste für die Sprachauswahl")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList DisplaySprache(DtmMethodArgument arg)
        {
            SelectionList selList = new SelectionList();
            
            // Codes are passed as strings, and insertion order, not numeric value, sets the list
            // order.
            selList.Items.AddExt(new SelctionListItem("49", arg.Dictionary.Text("2617")));
            selList.Items.AddExt(new SelctionListItem("44", arg.Dictionary.Text("2618")));
            selList.Items.AddExt(new SelctionListItem("33", arg.Dictionary.Text("2619")));
            selList.Items.AddExt(new SelctionListItem("34", arg.Dictionary.Text("2620")));
            selList.Items.AddExt(new SelctionListItem("35", arg.Dictionary.Text("author1_sId_120206_080650")));
            selList.Items.AddExt(new SelctionListItem("39", arg.Dictionary.Text("2621")));
            selList.Items.AddExt(new SelctionListItem("31", arg.Dictionary.Text("2622")));
            selList.Items.AddExt(new SelctionListItem("7", arg.Dictionary.Text("2615")));
            selList.Items.AddExt(new SelctionListItem("86", arg.Dictionary.Text("2633")));
            selList.Items.AddExt(new SelctionListItem("81", arg.Dictionary.Text("2634")));
            selList.Items.AddExt(new SelctionListItem("82", arg.Dictionary.Text("author4_sId_230313_080910")),new BoolFunction(IsDisplayLangRev3),arg);
            selList.Items.AddExt(new SelctionListItem("48", arg.Dictionary.Text("author1_sId_130417_115348")),new BoolFunction(IsDisplayLangRev2),arg);
            selList.Items.AddExt(new SelctionListItem("42", arg.Dictionary.Text("author1_sId_130417_115356")),new BoolFunction(IsDisplayLangRev2),arg);
            // Code 90 is unconditional and stays last, after the gated entries.
            selList.Items.AddExt(new SelctionListItem("90", arg.Dictionary.Text("author1_sId_130417_115252")));


            return selList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }


        /// <summary>
        /// Builds the mode list from ProofAssist_ApprovalMode: code 2 always comes first, and the
        /// remaining entries depend on that variable. The list is returned as built, without
        /// FilterVisibleItems.
        /// </summary>
        [DtmFunction("Auswahlmöglichkeit für die möglichen Überprüfungen für Geräte mit SIL-Qualifikation")]
        [UsedVariables("ProofAssist_ApprovalMode")]
        [UsedFunctions("")]
        public override SelectionList ProofAssistModeList(DtmMethodArgument arg)
        {
            SelectionList selList = new SelectionList();

            selList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("author3_sId_210923_112918")));

            // Only a value of exactly 1 selects codes 3, 4 and 5; any other value gives code 3
            // alone with a different text key. For example, ApprovalMode 1 yields codes 2, 3, 4, 5
            // and ApprovalMode 0 yields 2, 3, so the label for code 3 changes with the mode while
            // the code stays the same.
            if (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt == 1)
            {
                selList.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("author3_sId_220614_094800")));
                selList.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("author3_sId_220614_095043")));
                selList.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("author3_sId_220614_095115")));
            }
            else
                selList.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("author3_sId_210923_112959")));

            return selList;
        }

        /// <summary>
        /// Builds three reference-point entries, codes 1, 2 and 3, one for each of
        /// ProofAssist_SilRangeCheck_0, _50 and _100. A label gets the active suffix when its check
        /// variable equals 1, and the labels for codes 1 and 3 also switch text keys on
        /// ProofAssist_Mode. The list is returned unfiltered.
        /// </summary>
        [DtmFunction("Auswahlmöglichkeit zum Anfahren der möglichen Referenzpunkte des abgeglichenen Füllstands")]
        [UsedVariables("ProofAssist_SilRangeCheck_0,ProofAssist_SilRangeCheck_50,ProofAssist_SilRangeCheck_100")]
        [UsedFunctions("")]
        public SelectionList ProofAssistSilRangeSelectionList(DtmMethodArgument arg)
        {
            SelectionList selList = new SelectionList();

            string tranString = "";
            // The suffix is built once: four spaces, three dashes, two spaces, then the translated
            // active text, appended to any label whose check flag is 1.
            string ProofAssist_SilRangeCheck_ActiveText = "    ---  " + arg.Dictionary.Text("author3_sId_210914_085019");

            // ProofAssist_Mode equal to 3 selects the first key for code 1, and any other mode
            // selects the second; the empty initial value of tranString is overwritten before any
            // use. For example, mode 3 with SilRangeCheck_0 = 1 gives the first key's text
            // followed by the suffix.
            tranString = arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 3 ? "author3_sId_210928_111946" : "author3_sId_220614_103341";
            if(arg.Variables.GetVariable("ProofAssist_SilRangeCheck_0").ValueInt == 1) 
                selList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text(tranString) + ProofAssist_SilRangeCheck_ActiveText));
            else
                selList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text(tranString)));

            // Code 2 uses the same text key in every mode; only the suffix changes.
            if (arg.Variables.GetVariable("ProofAssist_SilRangeCheck_50").ValueInt == 1) 
                selList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("author3_sId_210928_112026") + ProofAssist_SilRangeCheck_ActiveText));
            else
                selList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("author3_sId_210928_112026")));
                     
            // tranString is reassigned for code 3 using the same mode test, which reads
            // ProofAssist_Mode a second time.
            tranString = arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 3 ? "author3_sId_210928_112046" : "author3_sId_220614_104406";
            if (arg.Variables.GetVariable("ProofAssist_SilRangeCheck_100").ValueInt == 1) 
                selList.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text(tranString) + ProofAssist_SilRangeCheck_ActiveText));
            else
                selList.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text(tranString)));
          
            return selList;
        }

       
        /// <summary>
        /// Returns two fixed entries, codes 0 and 1, each with a dictionary text and no condition,
        /// as built and without FilterVisibleItems.
        /// </summary>
        [DtmFunction("Auswahlliste um HART zu aktivieren/deaktivieren (Benötigt für EventListLabels)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList DeviceIdentificationSetFieldbusTypeList(DtmMethodArgument arg)
        {
            SelectionList selList = new SelectionList();

            selList.Items.AddExt(new SelctionListItem("0",arg.Dictionary.Text("author3_sId_210730_115606")));
            selList.Items.AddExt(new SelctionListItem("1",arg.Dictionary.Text("author3_sId_210730_115540")));

            return selList;
        }
    }
}
