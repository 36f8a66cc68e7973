/*
 * Works out, for each device family that IsPuls or IsFlex detects, which variables the user
 * interface must keep refreshing and which simulation variables exist and are shown. It also seeds
 * a simulation value from the live reading and supplies fixed availability flags, the
 * additional-electronics visibility check and a noise-detection display text. Every method parses
 * arg.Context.DeviceTypeId and branches on family first, then on bus type or page id. The integer
 * in Simulation_MeasuredValueSelection is shared state: SimulationValueVisible and
 * PostEditSimulationEnabled map the same codes to the same variable names. A change to one of
 * those mappings must therefore be repeated in the other.
 */
#region USING

using System;
using System.Collections;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

#endregion USING

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class P3PulsFlexFunctions: P3Functions
	{
        #region Dynamische Variablen

        /// <summary>
        /// Builds the list of variable names to refresh for one page. Page-specific names come
        /// first, then every simulation name when simulation is active or the page is SimulationP3,
        /// then the trend names when trendActive is set. Puls and Flex have separate switch tables
        /// with partly different page ids. A device type that is neither family gets an empty
        /// array.
        /// </summary>
        [DtmFunction(@"")]
        [UsedVariables("")]
        [UsedFunctions("MeasValueWindowList,DiagnosisWindowList,DynVariablesListForSimulation,MeasValueTrendList")]
        public override string[] DynVariablesListForPage(string pageId, DtmMethodArgument arg, bool simuActive, bool trendActive, Pages pages)
        {
            // Names are gathered in an untyped ArrayList in the order they are added, and
            // duplicates are not removed. A name can therefore appear twice, for example when a
            // page entry also occurs in the simulation or trend lists.
            ArrayList dynVariables = new ArrayList();
            // The five echo-storage parameter names are resolved once, before the family branch.
            // Both families use them on EchoCurveStorageStatusP3 and DeviceMemory. They are
            // fetched even for pages that never use them.
            var STR_ECHOSTORAGE_ACTIVATION_STATUS = GetParNameEchoStorageActivationStatus();
            var STR_ECHOSTORAGE_FIRST_TIME_S = GetParNameEchoStorageFirstEchoCurveTimes();
            var STR_ECHOSTORAGE_LAST_TIME_S = GetParNameEchoStorageLastEchoCurveTimes();
            var STR_ECHOSTORAGE_NUMBER_RECORDED_DATASET = GetParNameEchoStorageNumberRecordedEchoCurve();
            var STR_ECHOSTORAGE_COMPARISONECHO_TIME_S = GetParNameEchoStorageComparisonEchoCurveTime_s();
            // The Puls branch is tested first and always returns. A device type id that matched
            // both families would never reach the Flex table.
            if (IsPuls(arg.Context.DeviceTypeId))
            {
                // A page id missing from this switch adds no page names, but the simulation and
                // trend names below are still appended.
                switch (pageId)
                {
                    case "MainView":
                        dynVariables.Add("NamurState");
                        dynVariables.Add("ZalvarenState");
                        break;
                    case "MesswertGruppe":
                    case "DiagnoseGruppe":
                    case "DiagnosisPeakIndicator":
                        // The three group pages hand off completely to
                        // DynVariablesListForPageGroup with the same arguments. Its names are
                        // appended unchanged.
                        dynVariables.AddRange(DynVariablesListForPageGroup(pageId, arg, simuActive, trendActive, pages));
                        break;

                    case "Messwerte":
                    case "MesswerteP3":
                        // The measured-value window list has two parts. Items holds windows, each
                        // with its own items, and Blocks, when present, mixes single items with
                        // nested lists.
                        var windowList = MeasValueWindowList(arg);

                        // The explicit element type in this foreach casts each entry of Items to
                        // MvItemInfoList. An entry of another type raises an InvalidCastException
                        // at this point.
                        foreach (MvItemInfoList window in windowList.Items)
                        {
                            foreach (var item in window.Items)
                            {
                                dynVariables.Add(item.Name);
                            }
                        }

                        // Blocks is optional, so a null value just skips the block names. Items
                        // above is read without such a check.
                        if (windowList.Blocks != null)
                        {
                            foreach (var item in windowList.Blocks)
                            {
                                // A block that is a single MvItemInfo adds its own name. Any other
                                // block is treated as a list, and only the names of its children
                                // are added, not the name of the list itself.
                                if (item is MvItemInfo)
                                {
                                    dynVariables.Add(item.Name);
                                }
                                else
                                {
                                    foreach (var sub in item.Items)
                                    {
                                        dynVariables.Add(sub.Name);
                                    }
                                }
                            }
                        }
                        
                        break;

                    case "DiagnoseSensor":
                    case "DiagnoseSensorP3":
                        // Each diagnosis block adds its own name before its children's names. This
                        // differs from the measured-value blocks, where a list block contributes
                        // only its children.
                        MvItemInfoList diagList = DiagnosisWindowList(arg);

                        // Blocks is not null-checked here, unlike on the measured-value page.
                        foreach (MvItemInfoList block in diagList.Blocks)
                        {
                            dynVariables.Add(block.Name);
                            // The Count check only avoids entering an empty loop. An empty block
                            // still contributes its own name from the line above.
                            if (block.Items.Count > 0)
                            {
                                foreach (var item in block.Items)
                                {
                                    dynVariables.Add(item.Name);
                                }
                            }
                            // The three PROFIBUS PA output blocks each pull in six extra status
                            // and alarm names for their function block. Those names are built from
                            // the block's digit rather than listed in the diagnosis window.
                            if ((block.Name == "PaOut1") || (block.Name == "PaOut2") || (block.Name == "PaOut3"))
                            {
                                // Index 5 is the sixth character, which is the trailing digit of a
                                // six-character name. For example, "PaOut2".Substring(5, 1) gives
                                // "2", and that produces "PA_FB2_Out_Status" through
                                // "PA_FB2_AlarmSummery_Current".
                                string fbIndex = block.Name.Substring(5, 1);
                                dynVariables.Add(String.Format("PA_FB{0}_Out_Status", fbIndex));
                                dynVariables.Add(String.Format("PA_FB{0}_HiHiAlm_AlarmState", fbIndex));
                                dynVariables.Add(String.Format("PA_FB{0}_HiAlm_AlarmState", fbIndex));
                                dynVariables.Add(String.Format("PA_FB{0}_LoAlm_AlarmState", fbIndex));
                                dynVariables.Add(String.Format("PA_FB{0}_LoLoAlm_AlarmState", fbIndex));
                                dynVariables.Add(String.Format("PA_FB{0}_AlarmSummery_Current", fbIndex));
                            }

                            // The FOUNDATION Fieldbus output blocks use the same digit extraction
                            // but add only two names. For example, "FfOut3" adds
                            // "FF_FB3_Out_Status" and "FF_FB3_AlarmSum_Current".
                            if ((block.Name == "FfOut1") || (block.Name == "FfOut2") || (block.Name == "FfOut3"))
                            {
                                string fbIndex = block.Name.Substring(5, 1);
                                dynVariables.Add(String.Format("FF_FB{0}_Out_Status", fbIndex));
                                dynVariables.Add(String.Format("FF_FB{0}_AlarmSum_Current", fbIndex));
                            }
                        }

                        break;
                    // Both trend page ids refresh the same five trend status names.
                    case "DeviceTrendStatusP3":
                    case "DeviceTrend":
                        dynVariables.Add("Trend_ActivationStatus");
                        dynVariables.Add("Trend_MaxNumberRecordedDataSet");
                        dynVariables.Add("Trend_NumberRecordedDataSet");
                        dynVariables.Add("Trend_RecordFirstTime_s");
                        dynVariables.Add("Trend_RecordLastTime_s");
                        break;
                    // This status page lists four echo-storage names but leaves out the comparison
                    // echo time, which only DeviceMemory adds.
                    case "EchoCurveStorageStatusP3":
                        dynVariables.Add(STR_ECHOSTORAGE_ACTIVATION_STATUS);
                        dynVariables.Add(STR_ECHOSTORAGE_FIRST_TIME_S);
                        dynVariables.Add(STR_ECHOSTORAGE_LAST_TIME_S);
                        dynVariables.Add(STR_ECHOSTORAGE_NUMBER_RECORDED_DATASET);
                        break;
                    // DeviceMemory shows trend and echo-storage status together. It is the union
                    // of the two status pages above plus the comparison echo curve time.
                    case "DeviceMemory":
                        dynVariables.Add("Trend_ActivationStatus");
                        dynVariables.Add("Trend_MaxNumberRecordedDataSet");
                        dynVariables.Add("Trend_NumberRecordedDataSet");
                        dynVariables.Add("Trend_RecordFirstTime_s");
                        dynVariables.Add("Trend_RecordLastTime_s");
                        dynVariables.Add(STR_ECHOSTORAGE_ACTIVATION_STATUS);
                        dynVariables.Add(STR_ECHOSTORAGE_FIRST_TIME_S);
                        dynVariables.Add(STR_ECHOSTORAGE_LAST_TIME_S);
                        dynVariables.Add(STR_ECHOSTORAGE_NUMBER_RECORDED_DATASET);
                        dynVariables.Add(STR_ECHOSTORAGE_COMPARISONECHO_TIME_S);
                        break;
                    // The simulation page adds nothing here because the check after the switch
                    // always appends the full simulation list for this page id.
                    case "SimulationP3":
                        break;
                    case "ErrorOverviewP3":
                        dynVariables.Add("ParamModifStorageStatus_CurrentParameterModificationId");
                        dynVariables.Add("EventStorageStatus_CurrentEventId");
                        break;
					case "MinMaxAdjustment":
						dynVariables.Add("Distance");
						break;
                }

                // The simulation page gets all simulation names even when simulation is not
                // active, because the pageId test alone is enough.
                if (simuActive || (pageId == "SimulationP3"))//alle simulationswerte immer mit übergeben (ab p3 auf einer Seite verfügbar)
                    dynVariables.AddRange(DynVariablesListForSimulation(arg));

                // Trend names are appended after the page and simulation names whenever
                // trendActive is set, whatever the page id.
                if (trendActive)
                {
                    var windowList = MeasValueTrendList(arg);
                    foreach (var item in windowList.Items)
                    {
                        dynVariables.Add(item.Name);
                    }
                }


                // ToArray with typeof(string) builds a string-typed array, so the cast to string[]
                // holds as long as every added element is a string.
                return (string[])dynVariables.ToArray(typeof(string));
            }

            // The Flex table has no group pages, no "Messwerte" or "DiagnoseSensor" ids and no
            // "MinMaxAdjustment". In return it adds adjustment and application pages that Puls
            // lacks.
            if (IsFlex(arg.Context.DeviceTypeId))
            {
                switch (pageId)
                {
                    case "MainView":
                        dynVariables.Add("NamurState");
                        dynVariables.Add("ZalvarenState");
                        break;

                    // Only the P3 measured-value page id is handled for Flex. The walk through
                    // Items and Blocks matches the Puls branch.
                    case "MesswerteP3":
                        var windowList = MeasValueWindowList(arg);

                        foreach (MvItemInfoList window in windowList.Items)
                        {
                            foreach (var item in window.Items)
                            {
                                dynVariables.Add(item.Name);
                            }
                        }

                        if (windowList.Blocks != null)
                        {
                            foreach (var item in windowList.Blocks)
                            {
                                if (item is MvItemInfo)
                                {
                                    dynVariables.Add(item.Name);
                                }
                                else
                                {
                                    foreach (var sub in item.Items)
                                    {
                                        dynVariables.Add(sub.Name);
                                    }
                                }
                            }
                        }
                        
                        break;

                    // The Flex diagnosis page adds block and child names only. No PA or FF
                    // function-block status names are derived here.
                    case "DiagnoseSensorP3":
                        MvItemInfoList diagList = DiagnosisWindowList(arg);

                        foreach (MvItemInfoList block in diagList.Blocks)
                        {
                            dynVariables.Add(block.Name);
                            if (block.Items.Count > 0)
                            {
                                foreach (var item in block.Items)
                                {
                                    dynVariables.Add(item.Name);
                                }
                            }
                        }

                        break;
                    case "DeviceTrendStatusP3":
                    case "DeviceTrend":
                        dynVariables.Add("Trend_ActivationStatus");
                        dynVariables.Add("Trend_MaxNumberRecordedDataSet");
                        dynVariables.Add("Trend_NumberRecordedDataSet");
                        dynVariables.Add("Trend_RecordFirstTime_s");
                        dynVariables.Add("Trend_RecordLastTime_s");
                        break;
                    case "EchoCurveStorageStatusP3":
                        dynVariables.Add(STR_ECHOSTORAGE_ACTIVATION_STATUS);
                        dynVariables.Add(STR_ECHOSTORAGE_FIRST_TIME_S);
                        dynVariables.Add(STR_ECHOSTORAGE_LAST_TIME_S);
                        dynVariables.Add(STR_ECHOSTORAGE_NUMBER_RECORDED_DATASET);
                        break;
                    case "DeviceMemory":
                        dynVariables.Add("Trend_ActivationStatus");
                        dynVariables.Add("Trend_MaxNumberRecordedDataSet");
                        dynVariables.Add("Trend_NumberRecordedDataSet");
                        dynVariables.Add("Trend_RecordFirstTime_s");
                        dynVariables.Add("Trend_RecordLastTime_s");
                        dynVariables.Add(STR_ECHOSTORAGE_ACTIVATION_STATUS);
                        dynVariables.Add(STR_ECHOSTORAGE_FIRST_TIME_S);
                        dynVariables.Add(STR_ECHOSTORAGE_LAST_TIME_S);
                        dynVariables.Add(STR_ECHOSTORAGE_NUMBER_RECORDED_DATASET);
                        dynVariables.Add(STR_ECHOSTORAGE_COMPARISONECHO_TIME_S);
                        break;
                    case "SimulationP3":
                        break;
                    // Both level pages refresh only the first level distance and height value. The
                    // two interface pages below do the same with the interface value.
                    case "Adjustment":
                    case "StoersignalausblendungActionFlexP3":
                        dynVariables.Add("Level_PhysicalDistanceAndHeightValues_Value1");
                        break;
                    case "Application":
                    case "AdjustmentInterface":
                        dynVariables.Add("Interface_PhysicalDistanceAndHeightValues_Value1");
                        break;
                    case "ErrorOverviewP3":
                        dynVariables.Add("ParamModifStorageStatus_CurrentParameterModificationId");
                        dynVariables.Add("EventStorageStatus_CurrentEventId");
                        break;
                }

                // These are the same simulation and trend append rules as in the Puls branch,
                // applied to the Flex page names.
                if (simuActive || (pageId == "SimulationP3"))//alle simulationswerte immer mit übergeben (ab p3 auf einer Seite verfügbar)
                    dynVariables.AddRange(DynVariablesListForSimulation(arg));

                if (trendActive)
                {
                    var windowList = MeasValueTrendList(arg);
                    foreach (var item in windowList.Items)
                    {
                        dynVariables.Add(item.Name);
                    }
                }

                return (string[])dynVariables.ToArray(typeof(string));                
            }
            // A device type that is neither family returns an empty array, not null. The method
            // therefore never returns null.
            return new string[]{};
        }
        #endregion

		#region Datenablage

        /// <summary>
        /// Reports echo curve support for every sub-device id, and the argument is not read.
        /// </summary>
        [DtmFunction(@"")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool EchoCurveAvailable(string subDeviceTypeId)
        {
            return true;
        }

        [DtmFunction(@"")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool FalseSignalCurveAvailable(string subDeviceTypeId)
        {
            // Only the puls and son measuring types report a false signal curve. Every other
            // measuring type parsed from the sub-device id returns false.
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(subDeviceTypeId);
            return ((id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls) || (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son));

        }

        /// <summary>
        /// Service recording is reported as available for every sub-device id, whatever its
        /// contents.
        /// </summary>
        [DtmFunction(@"")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool ServiceRecordingAvailable(string subDeviceTypeId)
        {
            return true;
        }

        /// <summary>
        /// The device memory and event list is reported for every device. This matches the
        /// DeviceMemory page that both families handle in DynVariablesListForPage.
        /// </summary>
        [DtmFunction("Gibt an ob eine Gerätespeicher/Ereignisliste vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DeviceMemoryAvailable(DtmMethodArgument arg)
        {
            return true;
        }
		#endregion

		#region Simulation 

        /// <summary>
        /// Returns the names of the enable flags that switch each simulation on, chosen by family
        /// and then by bus type. PROFIBUS (pb) and FOUNDATION Fieldbus (ff) get their three
        /// function-block flags. Every other bus, modbus included, gets the current-output flags. A
        /// device of neither family gets null.
        /// </summary>
        [DtmFunction(@"Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string[] GetParNameSimulationEnableValues(DtmMethodArgument arg)
        {
            // The device type id is parsed once into a ZalvarenSubDeviceId. It supplies both the
            // bus type and the family checks.
            var subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            var busType = subDevice.BusType;

            if (IsPuls(subDevice))
            {
                if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                {
                    var ret = new string[]{ "SimulationPhysical_Enable",
                    "SimulationPercent_Enable",
                    "SimulationLinPercent_Enable",
                    "PA_FB1_Simulate_Enabled",
                    "PA_FB2_Simulate_Enabled",
                    "PA_FB3_Simulate_Enabled"};
                    return ret;
                }
                else if (busType == ZalvarenSubDeviceId.BusTypes.ff)
                {
                    var ret = new string[]{ "SimulationPhysical_Enable",
                    "SimulationPercent_Enable",
                    "SimulationLinPercent_Enable",
                    "FF_FB1_Simulate_EnableDisable",
                    "FF_FB2_Simulate_EnableDisable",
                    "FF_FB3_Simulate_EnableDisable"};
                    return ret;
                }
                else
                {
                    // Any bus other than pb and ff lands here and gets the single current-output
                    // enable in place of the function-block flags.
                    var ret = new string[]{ "SimulationPhysical_Enable",
                    "SimulationPercent_Enable",
                    "SimulationLinPercent_Enable",
                    "SimulationCurrent_Enable"};
                    return ret;
                }
            }
            // For Flex, each list holds the level and interface flags for physical, height,
            // percent, linearised percent and reliability, then temperature, then the bus-specific
            // entries.
            if (IsFlex(subDevice))
            {
                if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                {
                    var ret = new string[]{ "Level_SimulationPhysical_Enable",
                    "Level_SimulationHeight_Enable",
                    "Level_SimulationPercent_Enable",
                    "Level_SimulationLinPercent_Enable",
                    "Level_SimulationReliability_Enable",
                    "Interface_SimulationPhysical_Enable",
                    "Interface_SimulationHeight_Enable",
                    "Interface_SimulationPercent_Enable",
                    "Interface_SimulationLinPercent_Enable",
                    "Interface_SimulationReliability_Enable",
                    "Simulation_Temperature_Enable",
                    "PA_FB1_Simulate_Enabled",
                    "PA_FB2_Simulate_Enabled",
                    "PA_FB3_Simulate_Enabled"
                    };
                    return ret;
                }
                else if (busType == ZalvarenSubDeviceId.BusTypes.ff)
                {
                    var ret = new string[]{ "Level_SimulationPhysical_Enable",
                    "Level_SimulationHeight_Enable",
                    "Level_SimulationPercent_Enable",
                    "Level_SimulationLinPercent_Enable",
                    "Level_SimulationReliability_Enable",
                    "Interface_SimulationPhysical_Enable",
                    "Interface_SimulationHeight_Enable",
                    "Interface_SimulationPercent_Enable",
                    "Interface_SimulationLinPercent_Enable",
                    "Interface_SimulationReliability_Enable",
                    "Simulation_Temperature_Enable",
                    "FF_FB1_Simulate_EnableDisable",
                    "FF_FB2_Simulate_EnableDisable",
                    "FF_FB3_Simulate_EnableDisable"
                    };
                    return ret;
                }
                else
                {
                    // This is the Flex fallback for every bus other than pb and ff. It ends with
                    // the main and second current-output enables.
                    var ret = new string[]{ "Level_SimulationPhysical_Enable",
                    "Level_SimulationHeight_Enable",
                    "Level_SimulationPercent_Enable",
                    "Level_SimulationLinPercent_Enable",
                    "Level_SimulationReliability_Enable",
                    "Interface_SimulationPhysical_Enable",
                    "Interface_SimulationHeight_Enable",
                    "Interface_SimulationPercent_Enable",
                    "Interface_SimulationLinPercent_Enable",
                    "Interface_SimulationReliability_Enable",
                    "Simulation_Temperature_Enable",
                    "MainCurrentOutput_Simulation_Enable",
                    "SecondCurrentOutput_Simulation_Enable",
                    };
                    return ret;
                }
            }
            // Unlike DynVariablesListForPage, this method returns null for an unrecognised family,
            // so users of the result must test for null.
            return null;
        }

        /// <summary>
        /// Returns the names of the simulation value parameters, with the same family and bus
        /// branching as the enable-name list. Flex lists also carry Simulation_Dielectricity, which
        /// has no enable counterpart. Modbus has its own branch here. The two lists therefore
        /// differ in length for Flex and cannot be paired by position.
        /// </summary>
        [DtmFunction(@"Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string[] GetParNameSimulationValues(DtmMethodArgument arg)
        {
            var subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            var busType = subDevice.BusType;

            if (IsPuls(subDevice))
            {
                if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                {
                    var ret = new string[]{ "SimulationPhysical",
                    "SimulationPercent",
                    "SimulationLinPercent",
                    "PA_FB1_Simulate",
                    "PA_FB2_Simulate",
                    "PA_FB3_Simulate"};
                    return ret;
                }
                else if (busType == ZalvarenSubDeviceId.BusTypes.ff)
                {
                    var ret = new string[]{ "SimulationPhysical",
                    "SimulationPercent",
                    "SimulationLinPercent",
                    "FF_FB1_Simulate",
                    "FF_FB2_Simulate",
                    "FF_FB3_Simulate"};
                    return ret;
                }
                else
                {
                    // Buses other than pb and ff get the current simulation value as the fourth
                    // entry, the same place the enable list puts SimulationCurrent_Enable.
                    var ret = new string[]{ "SimulationPhysical",
                    "SimulationPercent",
                    "SimulationLinPercent",
                    "SimulationCurrent"};
                    return ret;
                }
            }
            if (IsFlex(subDevice))
            {
                if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                {
                    var ret = new string[]{ "Level_SimulationPhysical",
                    "Level_SimulationHeight",
                    "Level_SimulationPercent",
                    "Level_SimulationLinPercent",
                    "Level_SimulationReliability",
                    "Interface_SimulationPhysical",
                    "Interface_SimulationHeight",
                    "Interface_SimulationPercent",
                    "Interface_SimulationLinPercent",
                    "Interface_SimulationReliability",
                    "Simulation_Temperature",
                    "Simulation_Dielectricity",
                    "PA_FB1_Simulate",
                    "PA_FB2_Simulate",
                    "PA_FB3_Simulate"
                    };
                    return ret;
                }
                else if (busType == ZalvarenSubDeviceId.BusTypes.ff)
                {
                    var ret = new string[]{ "Level_SimulationPhysical",
                    "Level_SimulationHeight",
                    "Level_SimulationPercent",
                    "Level_SimulationLinPercent",
                    "Level_SimulationReliability",
                    "Interface_SimulationPhysical",
                    "Interface_SimulationHeight",
                    "Interface_SimulationPercent",
                    "Interface_SimulationLinPercent",
                    "Interface_SimulationReliability",
                    "Simulation_Temperature",
                    "Simulation_Dielectricity",
                    "FF_FB1_Simulate",
                    "FF_FB2_Simulate",
                    "FF_FB3_Simulate"
                    };
                    return ret;
                }
                else if (busType == ZalvarenSubDeviceId.BusTypes.modbus)
                {
                    var ret = new string[]{ "Level_SimulationPhysical",
                    "Level_SimulationHeight",
                    "Level_SimulationPercent",
                    "Level_SimulationLinPercent",
                    "Level_SimulationReliability",
                    "Interface_SimulationPhysical",
                    "Interface_SimulationHeight",
                    "Interface_SimulationPercent",
                    "Interface_SimulationLinPercent",
                    "Interface_SimulationReliability",
                    "Simulation_Temperature",
                    "Simulation_Dielectricity",
                    };
                    return ret;
                }
                else
                {
                    // Any remaining bus gets the modbus set plus the main and second
                    // current-output simulation names.
                    var ret = new string[]{ "Level_SimulationPhysical",
                    "Level_SimulationHeight",
                    "Level_SimulationPercent",
                    "Level_SimulationLinPercent",
                    "Level_SimulationReliability",
                    "Interface_SimulationPhysical",
                    "Interface_SimulationHeight",
                    "Interface_SimulationPercent",
                    "Interface_SimulationLinPercent",
                    "Interface_SimulationReliability",
                    "Simulation_Temperature",
                    "Simulation_Dielectricity",
                    "MainCurrentOutput_Simulation",
                    "SecondCurrentOutput_Simulation",
                    };
                    return ret;
                }
            }
            // A device of neither family gets null, as in the enable-name method.
            return null;
        }

        /// <summary>
        /// Decides visibility of one simulation variable, named by arg.ValueToCheck, in two steps.
        /// First, when no simulation can be enabled, the listed value variables are hidden. Second,
        /// an enable or value variable is visible only when Simulation_MeasuredValueSelection holds
        /// its code. Names in neither switch, and devices of neither family, fall through to
        /// visible.
        /// </summary>
        [DtmFunction(@"steuert Sichtbarkeit von Simulationswerten")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("GetParNameSimulationEnableValues")]
        public override bool SimulationValueVisible(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            var busType = subDevice.BusType;

            // Availability depends only on whether GetActiveSimulationName returns a non-null
            // name. The name itself is not used here.
            bool simuAvailable = (GetActiveSimulationName(arg) != null);

            //wenn die Simulation nicht freibar ist, sind alle Value-Variablen ausgeblendet
            if (IsPuls(subDevice))
            {
                // Only value variables are hidden in this step. Enable variables skip it and are
                // decided by the selector switch below.
                if (simuAvailable == false)
                {
                    switch (arg.ValueToCheck)
                    {
                        case "SimulationPhysical_Value":
                        case "SimulationPercent_Value":
                        case "SimulationLinPercent_Value":
                        case "Simulation_Temperature_Value":
                        case "SimulationCurrent_Value":
                        case "PA_FB1_Simulate_Value":
                        case "PA_FB2_Simulate_Value":
                        case "PA_FB3_Simulate_Value":
                        case "FF_FB1_Simulate_SimulateValue":
                        case "FF_FB2_Simulate_SimulateValue":
                        case "FF_FB3_Simulate_SimulateValue":
                            return false;
                    }
                }
                // The selector is read on every call, so a change to
                // Simulation_MeasuredValueSelection takes effect the next time visibility is
                // evaluated.
                var measValueSelector = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
                // Each enable and value pair shares one selector code. For example, with the
                // selector at 1, only SimulationPercent_Enable and SimulationPercent_Value return
                // true, and every other listed name returns false. Codes 3, 5 and 6 match no Puls
                // case.
                switch (arg.ValueToCheck)
                {
                    case "SimulationPhysical_Enable":
                    case "SimulationPhysical_Value":
                        return (measValueSelector == 0);
                    case "SimulationPercent_Enable":
                    case "SimulationPercent_Value":
                        return (measValueSelector == 1);
                    case "SimulationLinPercent_Enable":
                    case "SimulationLinPercent_Value":
                        return (measValueSelector == 2);
                    case "SimulationCurrent_Enable":
                    case "SimulationCurrent_Value":
                        return (measValueSelector == 4);
                    case "PA_FB1_Simulate_Enabled":
                    case "PA_FB1_Simulate_Value":
                        return (measValueSelector == 7);
                    case "PA_FB2_Simulate_Enabled":
                    case "PA_FB2_Simulate_Value":
                        return (measValueSelector == 8);
                    case "PA_FB3_Simulate_Enabled":
                    case "PA_FB3_Simulate_Value":
                        return (measValueSelector == 9);

                    // The FF function-block names reuse codes 7 to 9 from the PA names. Which pair
                    // actually exists depends on the bus lists returned above.
                    case "FF_FB1_Simulate_EnableDisable":
                    case "FF_FB1_Simulate_SimulateValue":
                        return (measValueSelector == 7);
                    case "FF_FB2_Simulate_EnableDisable":
                    case "FF_FB2_Simulate_SimulateValue":
                        return (measValueSelector == 8);
                    case "FF_FB3_Simulate_EnableDisable":
                    case "FF_FB3_Simulate_SimulateValue":
                        return (measValueSelector == 9);


                }

            }


            // A Puls name matching no case leaves the Puls block and is checked again here, so a
            // Flex-only name can still be decided for a Puls device.
            if (IsFlex(subDevice))
            {
                if (simuAvailable == false)
                {
                    switch (arg.ValueToCheck)
                    {
                        case "Interface_SimulationPhysical_Value":
                        case "Interface_SimulationHeight_Value":
                        case "Interface_SimulationPercent_Value":
                        case "Interface_SimulationLinPercent_Value":
                        case "Interface_SimulationReliability_Value":
                        case "Simulation_LayerThickness_Value":
                        case "Simulation_Dielectricity_Value":
                        case "Level_SimulationPhysical_Value":
                        case "Level_SimulationHeight_Value":
                        case "Level_SimulationPercent_Value":
                        case "Level_SimulationLinPercent_Value":
                        case "Level_SimulationReliability_Value":
                        case "Simulation_Temperature_Value":
                        case "MainCurrentOutput_Simulation_Value":
                        case "SecondCurrentOutput_Simulation_Value":
                        case "PA_FB1_Simulate_Value":
                        case "PA_FB2_Simulate_Value":
                        case "PA_FB3_Simulate_Value":
                        case "FF_FB1_Simulate_SimulateValue":
                        case "FF_FB2_Simulate_SimulateValue":
                        case "FF_FB3_Simulate_SimulateValue":
                            return false;
                    }
                }

                var measValueSelector = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
                // For Flex the level and interface values use separate codes. For example,
                // selector 0 shows Level_SimulationPhysical, while 13 shows
                // Interface_SimulationPhysical. Layer thickness (19) and dielectricity (12) are
                // decided here even though the name lists above offer no enable flag for them.
                switch (arg.ValueToCheck)
                {
                    case "Interface_SimulationPhysical_Enable":
                    case "Interface_SimulationPhysical_Value":
                        return (measValueSelector == 13);
                    case "Interface_SimulationHeight_Enable":
                    case "Interface_SimulationHeight_Value":
                        return (measValueSelector == 17);
                    case "Interface_SimulationPercent_Enable":
                    case "Interface_SimulationPercent_Value":
                        return (measValueSelector == 14);
                    case "Interface_SimulationLinPercent_Enable":
                    case "Interface_SimulationLinPercent_Value":
                        return (measValueSelector == 15);
                    case "Interface_SimulationReliability_Enable":
                    case "Interface_SimulationReliability_Value":
                        return (measValueSelector == 18);
                    case "Simulation_LayerThickness_Enable":
                    case "Simulation_LayerThickness_Value":
                        return (measValueSelector == 19);
                    case "Simulation_Dielectricity_Enable":
                    case "Simulation_Dielectricity_Value":
                        return (measValueSelector == 12);
                    case "Level_SimulationPhysical_Enable":
                    case "Level_SimulationPhysical_Value":
                        return (measValueSelector == 0);
                    case "Level_SimulationHeight_Enable":
                    case "Level_SimulationHeight_Value":
                        return (measValueSelector == 6);
                    case "Level_SimulationPercent_Enable":
                    case "Level_SimulationPercent_Value":
                        return (measValueSelector == 1);
                    case "Level_SimulationLinPercent_Enable":
                    case "Level_SimulationLinPercent_Value":
                        return (measValueSelector == 2);
                    case "Level_SimulationReliability_Enable":
                    case "Level_SimulationReliability_Value":
                        return (measValueSelector == 11);
                    case "Simulation_Temperature_Enable":
                    case "Simulation_Temperature_Value":
                        return (measValueSelector == 5);
                    case "MainCurrentOutput_Simulation_Enable":
                    case "MainCurrentOutput_Simulation_Value":
                        return (measValueSelector == 4);
                    case "SecondCurrentOutput_Simulation_Enable":
                    case "SecondCurrentOutput_Simulation_Value":
                        return (measValueSelector == 20);
                    case "PA_FB1_Simulate_Enabled":
                    case "PA_FB1_Simulate_Value":
                        return (measValueSelector == 7);
                    case "PA_FB2_Simulate_Enabled":
                    case "PA_FB2_Simulate_Value":
                        return (measValueSelector == 8);
                    case "PA_FB3_Simulate_Enabled":
                    case "PA_FB3_Simulate_Value":
                        return (measValueSelector == 9);

                    case "FF_FB1_Simulate_EnableDisable":
                    case "FF_FB1_Simulate_SimulateValue":
                        return (measValueSelector == 7);
                    case "FF_FB2_Simulate_EnableDisable":
                    case "FF_FB2_Simulate_SimulateValue":
                        return (measValueSelector == 8);
                    case "FF_FB3_Simulate_EnableDisable":
                    case "FF_FB3_Simulate_SimulateValue":
                        return (measValueSelector == 9);
                }

            }

            // Names in neither switch, such as non-simulation variables, and devices of neither
            // family are always visible.
            return true;
        }

        /// <summary>
        /// Runs after the measured-value selection is edited. It copies the current reading of the
        /// selected measured value into the matching simulation value variable as an offline value,
        /// so the simulation starts at the live reading. The code to name mapping must match the
        /// one in SimulationValueVisible.
        /// </summary>
        [DtmFunction(@"Post Edit für die Auswahl des Simulationswertes")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("")]
        public void PostEditSimulationEnabled(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            var busType = subDevice.BusType;

            // The selector is read once and used both to find the measured value and, turned into
            // a string, to pick the target variable.
            var measValueSelector = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;

            // The bus type is passed on as well, so the same selector code can resolve to a
            // different measured value per bus.
            var curMeasuredValue = GetMeasuredValueVariable(arg, measValueSelector, busType);

            if (IsPuls(subDevice))
            {
                // Nothing is written when no measured value is found for the selector.
                if (curMeasuredValue != null)
                {
                    // The value is copied only when its instance data is fully loaded. A partially
                    // loaded value leaves the simulation variable unchanged.
                    if (curMeasuredValue.Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    {
                        double x = curMeasuredValue.ValueDbl;
                        // The integer selector is compared as a string. For example, 7 becomes "7"
                        // and takes the function-block case. Codes with no case, such as 3 for
                        // Puls, write nothing.
                        switch (measValueSelector.ToString())
                        {
                            case "0":
                                arg.Variables.GetVariable("SimulationPhysical_Value").SetOfflineValue(x);
                                break;
                            case "1":
                                arg.Variables.GetVariable("SimulationPercent_Value").SetOfflineValue(x);
                                break;
                            case "2":
                                arg.Variables.GetVariable("SimulationLinPercent_Value").SetOfflineValue(x);
                                break;
                            case "4":
                                arg.Variables.GetVariable("SimulationCurrent_Value").SetOfflineValue(x);
                                break;
                            case "7":
                                // Codes 7 to 9 write the PA value on pb and the FF value on every
                                // other bus. For example, selector 8 on an ff device sets
                                // FF_FB2_Simulate_SimulateValue.
                                if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                                    arg.Variables.GetVariable("PA_FB1_Simulate_Value").SetOfflineValue(x);
                                else
                                    arg.Variables.GetVariable("FF_FB1_Simulate_SimulateValue").SetOfflineValue(x);
                                break;
                            case "8":
                                if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                                    arg.Variables.GetVariable("PA_FB2_Simulate_Value").SetOfflineValue(x);
                                else
                                    arg.Variables.GetVariable("FF_FB2_Simulate_SimulateValue").SetOfflineValue(x);
                                break;
                            case "9":
                                if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                                    arg.Variables.GetVariable("PA_FB3_Simulate_Value").SetOfflineValue(x);
                                else
                                    arg.Variables.GetVariable("FF_FB3_Simulate_SimulateValue").SetOfflineValue(x);
                                break;
                        }
                    }
                }
            }

            if (IsFlex(subDevice))
            {
                if (curMeasuredValue != null)
                {
                    if (curMeasuredValue.Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    {
                        double x = curMeasuredValue.ValueDbl;
                        // The Flex codes follow the SimulationValueVisible table. For example,
                        // "17" writes the interface height and "6" writes the level height. A code
                        // used in only one of the two tables would show a variable that never gets
                        // seeded, or seed one that stays hidden.
                        switch (measValueSelector.ToString())
                        {
                            case "13":
                                arg.Variables.GetVariable("Interface_SimulationPhysical_Value").SetOfflineValue(x);
                                break;
                            case "17":
                                arg.Variables.GetVariable("Interface_SimulationHeight_Value").SetOfflineValue(x);
                                break;
                            case "14":
                                arg.Variables.GetVariable("Interface_SimulationPercent_Value").SetOfflineValue(x);
                                break;
                            case "15":
                                arg.Variables.GetVariable("Interface_SimulationLinPercent_Value").SetOfflineValue(x);
                                break;
                            case "18":
                                arg.Variables.GetVariable("Interface_SimulationReliability_Value").SetOfflineValue(x);
                                break;
                            case "19":
                                arg.Variables.GetVariable("Simulation_LayerThickness_Value").SetOfflineValue(x);
                                break;
                            case "12":
                                arg.Variables.GetVariable("Simulation_Dielectricity_Value").SetOfflineValue(x);
                                break;
                            case "0":
                                arg.Variables.GetVariable("Level_SimulationPhysical_Value").SetOfflineValue(x);
                                break;
                            case "6":
                                arg.Variables.GetVariable("Level_SimulationHeight_Value").SetOfflineValue(x);
                                break;
                            case "1":
                                arg.Variables.GetVariable("Level_SimulationPercent_Value").SetOfflineValue(x);
                                break;
                            case "2":
                                arg.Variables.GetVariable("Level_SimulationLinPercent_Value").SetOfflineValue(x);
                                break;
                            case "11":
                                arg.Variables.GetVariable("Level_SimulationReliability_Value").SetOfflineValue(x);
                                break;
                            case "5":
                                arg.Variables.GetVariable("Simulation_Temperature_Value").SetOfflineValue(x);
                                break;
                            case "4":
                                arg.Variables.GetVariable("MainCurrentOutput_Simulation_Value").SetOfflineValue(x);
                                break;
                            case "20":
                                arg.Variables.GetVariable("SecondCurrentOutput_Simulation_Value").SetOfflineValue(x);
                                break;
                            // As in the Puls branch, only pb selects the PA function-block names,
                            // and every other bus writes the FF names.
                            case "7":
                                if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                                    arg.Variables.GetVariable("PA_FB1_Simulate_Value").SetOfflineValue(x);
                                else
                                    arg.Variables.GetVariable("FF_FB1_Simulate_SimulateValue").SetOfflineValue(x);
                                break;
                            case "8":
                                if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                                    arg.Variables.GetVariable("PA_FB2_Simulate_Value").SetOfflineValue(x);
                                else
                                    arg.Variables.GetVariable("FF_FB2_Simulate_SimulateValue").SetOfflineValue(x);
                                break;
                            case "9":
                                if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                                    arg.Variables.GetVariable("PA_FB3_Simulate_Value").SetOfflineValue(x);
                                else
                                    arg.Variables.GetVariable("FF_FB3_Simulate_SimulateValue").SetOfflineValue(x);
                                break;
                        }
                    }
                }
            }

        }
		#endregion


        #region Zusatzmodul

        /// <summary>
        /// Shows the additional electronics entry based on the configured electronics type. Puls
        /// devices below a minimum firmware are excluded first.
        /// </summary>
        [DtmFunction(@"Zusatzelektronik vorhanden")]
        [UsedVariables("DeviceConfig_AdditionalElectronicsType")]
        [UsedFunctions("")]
        public override bool AddElectronicsVisible(DtmMethodArgument arg)
        {
            // Only Puls devices are checked against firmware 4020000. Flex devices always go on to
            // the variable check.
            if( IsPuls( arg.Context.DeviceTypeId ) && arg.Context.OnlineInfo.FirmwareVersion < 4020000 )
            {
                return false;
            }
            else
            {
                // A missing configuration variable gives false instead of an exception.
                var var = arg.Variables.GetVariable( "DeviceConfig_AdditionalElectronicsType" );

                if( var != null )
                {
                    // The entry is visible for any positive type except 2. For example, 0 gives
                    // false, 1 gives true, 2 gives false and 3 gives true.
                    return ( ( var.ValueInt > 0 ) && ( var.ValueInt != 2 ) );
                }

                return false;
            }
        }
        #endregion Zusatzmodul

        #region Sonstige

        /// <summary>
        /// Builds the text shown for the noise-detection value. The default dictionary text is
        /// replaced by the level difference in dB only when detection is active and the valid flag
        /// exists.
        /// </summary>
        [DtmFunction(@"Anzeige für 'Erhöhung des Systemrauschens'")]
        [UsedVariables("NoiseDetectionInfo_Active,NoiseDetectionInfo_Valid,NoiseDetectionInfo_NoiseLevelDiff")]
        [UsedFunctions("")]
        public string NoiseDetectionInfoValueFunction(DtmMethodArgument arg)
        {
            // The default comes from dictionary entry "4709". It is returned unchanged when
            // detection is inactive or the valid variable is missing.
            string noiseDetectionResultText = arg.Dictionary.Text("4709");
            // Only an active value of exactly 1 switches to the measured text. Any other value
            // keeps the default.
            if (arg.Variables.GetVariable("NoiseDetectionInfo_Active").ValueInt == 1)
            {
                bool isValid = false;
                var validVar = arg.Variables.GetVariable("NoiseDetectionInfo_Valid");
                if (validVar != null)
                {
                    // Validity is a string comparison with "1". Any other text, including an empty
                    // one, counts as invalid.
                    isValid = validVar.ValueStr == "1";
                    var diffvar = arg.Variables.GetVariable("NoiseDetectionInfo_NoiseLevelDiff");
                    if (isValid)
                    {
                        // A valid reading shows the difference with its unit. For example, a
                        // ValueStr of "3" becomes "3 dB".
                        noiseDetectionResultText = diffvar.ValueStr + " dB";
                    }
                    else
                    {
                        // An invalid reading still shows the difference, followed by dictionary
                        // entry "1271". For example, "3" becomes "3 dB " plus that text.
                        noiseDetectionResultText = diffvar.ValueStr + " dB " + arg.Dictionary.Text("1271");
                    }
                }
                
            }
            return noiseDetectionResultText;
        }
        #endregion
    }
}
