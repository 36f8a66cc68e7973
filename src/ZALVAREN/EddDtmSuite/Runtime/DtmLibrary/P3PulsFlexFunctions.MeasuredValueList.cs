/*
 * Builds lists of measured-value entries, each pairing an item identifier with a caption looked up
 * through arg.Dictionary.Text, by overriding two P3Functions members. DeviceMemoryWindowList
 * returns a fixed set of three blocks for every device. MeasValueList decodes
 * arg.Context.DeviceTypeId into a measuring type and a bus type and picks entries by those two
 * values. For the flex type it also asks the helpers IsInterfaceApp, IsHart, IsModbus,
 * ERLevelValueVisible and CurrentOutput2Visible about the current configuration. Both methods
 * build a new list on each call and share no state.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System.Collections.Generic;

    public partial class P3PulsFlexFunctions : P3Functions
    {
        /// <summary>
        /// Returns the three blocks ComparisonCurve, EchoCurveStorage and DeviceTrend, in that
        /// order, each with ContentType "Value", whatever device type arg describes.
        /// </summary>
        [DtmFunction("Diagnosewerte die im DTM-Gerätespeicherfenster angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override MvItemInfoList DeviceMemoryWindowList(DtmMethodArgument arg)
        {
            // Decodes the device type identifier from the call context into its bus type and
            // measuring type parts; the block list below does not depend on either.
            ZalvarenSubDeviceId subDevIdObj = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            ZalvarenSubDeviceId.BusTypes busType = subDevIdObj.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measuringType = subDevIdObj.MeasType;

            MvItemInfoList infos = new MvItemInfoList();
            // Entries here go into Blocks, not Items as in MeasValueList, so the collection is
            // created explicitly before the first Add.
            infos.Blocks = new MvItemInfoListCollection();

            // The first constructor argument is the block identifier and the second is its
            // caption, resolved by key through the dictionary in arg.
            MvItemInfo mvInfo = new MvItemInfo("ComparisonCurve", arg.Dictionary.Text("dev2_sId_134"));
            mvInfo.ContentType = "Value";
            infos.Blocks.Add(mvInfo);
            
            mvInfo = new MvItemInfo("EchoCurveStorage", arg.Dictionary.Text("dev1_sId_624"));
            mvInfo.ContentType = "Value";
            infos.Blocks.Add(mvInfo);
            
            mvInfo = new MvItemInfo("DeviceTrend", arg.Dictionary.Text("dev3_sId_241"));
            mvInfo.ContentType = "Value";
            infos.Blocks.Add(mvInfo);
            
            // Returns a fresh list on each call, so a caller may change it without affecting later
            // calls.
            return infos;
        }
        
        /// <summary>
        /// Builds the measured-value entries by measuring type and then by bus type; the order of
        /// the Add calls is the order of the entries in the returned list.
        /// </summary>
        [DtmFunction("Liste der Messwerte die im DTM angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("IsHart,ERLevelValueVisible,CurrentOutput2Visible")]
        public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
        {
            // Both switch values below come from this decoded device type id, so one device type
            // always takes the same branches; only the flex branch also depends on runtime helper
            // results.
            ZalvarenSubDeviceId subDevIdObj = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            ZalvarenSubDeviceId.BusTypes busType = subDevIdObj.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measuringType = subDevIdObj.MeasType;

            MvItemInfoList mvItemInfos = new MvItemInfoList();

            // No default case: a measuring type not listed here returns an empty list.
            switch (measuringType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                // puls and son share one branch that starts with Level and then adds bus-specific
                // entries; for example hart4L gives 1 + 5 = 6 entries and pb or ff gives 1 + 7 =
                // 8.
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                    mvItemInfos.Items.Add(new MvItemInfo("Level", arg.Dictionary.Text("2003")));    //Füllstand

                    // No default case and no modbus case here, so for any other bus type the list
                    // holds only the Level entry.
                    switch (busType)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                            {
                                mvItemInfos.Items.Add(new MvItemInfo("Distance", arg.Dictionary.Text("8")));    //Abstand
                                mvItemInfos.Items.Add(new MvItemInfo("Current", arg.Dictionary.Text("18")));    //Stromausgang
                                mvItemInfos.Items.Add(new MvItemInfo("Percent", arg.Dictionary.Text("9")));     //Prozent
                                mvItemInfos.Items.Add(new MvItemInfo("LinPercent", arg.Dictionary.Text("11"))); //Lin.
                                mvItemInfos.Items.Add(new MvItemInfo("Scaled", arg.Dictionary.Text("10")));
                            }
                            break;
                        // The pb and ff branches use the same caption keys and differ only in the
                        // PA_ or FF_ prefix of the identifiers, so both buses show the same
                        // labels.
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            {
								mvItemInfos.Items.Add(new MvItemInfo("Distance", arg.Dictionary.Text("8")));    //Abstand
								mvItemInfos.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue2_Value", arg.Dictionary.Text("46")));
								mvItemInfos.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue1_Value", arg.Dictionary.Text("47")));
								mvItemInfos.Items.Add(new MvItemInfo("PA_TB1_PrimaryValue_Value", arg.Dictionary.Text("48")));
								mvItemInfos.Items.Add(new MvItemInfo("PA_FB1_Out_Value", arg.Dictionary.Text("dev1_sId_429")));
								mvItemInfos.Items.Add(new MvItemInfo("PA_FB2_Out_Value", arg.Dictionary.Text("dev1_sId_430")));
								mvItemInfos.Items.Add(new MvItemInfo("PA_FB3_Out_Value", arg.Dictionary.Text("dev1_sId_431")));
                            }
                            break;
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            {
								mvItemInfos.Items.Add(new MvItemInfo("Distance", arg.Dictionary.Text("8")));    //Abstand
								mvItemInfos.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue2_Value", arg.Dictionary.Text("46")));
								mvItemInfos.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue1_Value", arg.Dictionary.Text("47")));
								mvItemInfos.Items.Add(new MvItemInfo("FF_TB1_PrimaryValue_Value", arg.Dictionary.Text("48")));
								mvItemInfos.Items.Add(new MvItemInfo("FF_FB1_Out_Value", arg.Dictionary.Text("dev1_sId_429")));
								mvItemInfos.Items.Add(new MvItemInfo("FF_FB2_Out_Value", arg.Dictionary.Text("dev1_sId_430")));
								mvItemInfos.Items.Add(new MvItemInfo("FF_FB3_Out_Value", arg.Dictionary.Text("dev1_sId_431")));
                            }
                            break;
                    }
                    break;

                // The three bar measuring types add nothing, so MeasValueList returns an empty
                // list for them.
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    break;

                // For flex the interface entries, if any, come first and the level entries for the
                // bus follow, so the list is the interface part joined to the bus part.
                case ZalvarenSubDeviceId.MeasuringTypes.flex:

                    // These seven entries are added only when IsInterfaceApp is true for the
                    // current argument; otherwise the list starts with the bus-specific level
                    // entries.
                    if (IsInterfaceApp(arg))
                    {
                        mvItemInfos.Items.Add(new MvItemInfo("Interface_PhysicalDistanceAndHeightValues_Value2", arg.Dictionary.Text("dev1_sId_120312_175627")));
                        mvItemInfos.Items.Add(new MvItemInfo("Interface_ProportionalValueAndLinValues_Value1", arg.Dictionary.Text("dev1_sId_120312_175433")));
                        mvItemInfos.Items.Add(new MvItemInfo("Interface_ProportionalValueAndLinValues_Value2", arg.Dictionary.Text("dev1_sId_120312_175718")));
                        mvItemInfos.Items.Add(new MvItemInfo("Interface_PhysicalDistanceAndHeightValues_Value1", arg.Dictionary.Text("dev1_sId_120104_163446")));

                        // Only HART and Modbus configurations get the scaled interface value; on
                        // other buses the interface part has six entries instead of seven.
                        if (IsHart(arg) || IsModbus(arg))
                            mvItemInfos.Items.Add(new MvItemInfo("Interface_ScaledValue_Value", arg.Dictionary.Text("dev1_sId_120312_173130")));

                        mvItemInfos.Items.Add(new MvItemInfo("Interface_ReliabilityValue_Value", arg.Dictionary.Text("dev1_sId_120312_175828")));
                        mvItemInfos.Items.Add(new MvItemInfo("LayerThicknessValue_Value", arg.Dictionary.Text("dev1_sId_120312_175900")));
                    }

                    // Bus types other than the four listed add no level entries; for those the
                    // list holds only the interface entries, if any.
                    switch (busType)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                        // The HART branch has the most entries: seven fixed ones, then
                        // dielectricity if ERLevelValueVisible, then the main current, then the
                        // second current if CurrentOutput2Visible. Example: interface app,
                        // dielectricity visible, second output hidden gives 7 interface + 9 level
                        // = 16 entries.
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                            {
                                mvItemInfos.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg.Dictionary.Text("dev1_sId_120313_080236")));
                                mvItemInfos.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value1", arg.Dictionary.Text("dev1_sId_120313_080055")));
                                mvItemInfos.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value2", arg.Dictionary.Text("dev1_sId_120313_080132")));
                                mvItemInfos.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg.Dictionary.Text("dev1_sId_120105_151012")));
                                mvItemInfos.Items.Add(new MvItemInfo("Level_ScaledValue_Value", arg.Dictionary.Text("dev1_sId_120313_080202")));
                                mvItemInfos.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg.Dictionary.Text("dev1_sId_120312_175803")));
                                mvItemInfos.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg.Dictionary.Text("dev3_sId_205")));
                                // The dielectricity entry comes after the electronics temperature
                                // here, while in the pb and ff branches it comes before it, so the
                                // two orders differ.
                                if (ERLevelValueVisible(arg))
                                    mvItemInfos.Items.Add(new MvItemInfo("DielectricityValue_Value", arg.Dictionary.Text("dev1_sId_120105_160052")));
                                
                                // The main current entry is added on every HART flex device
                                // regardless of the helper results, and only in this branch.
                                mvItemInfos.Items.Add(new MvItemInfo("MainCurrentValue_Value", arg.Dictionary.Text("3502")));

                                // The second current entry is the last one and appears only when
                                // CurrentOutput2Visible returns true for this argument.
                                if (CurrentOutput2Visible(arg))
                                    mvItemInfos.Items.Add(new MvItemInfo("SecondCurrent_Value_Value", arg.Dictionary.Text("dev1_sId_111021_162327")));
                            }
                            break;
                        // The pb and ff branches list the distance value, three transducer block
                        // values, reliability, optional dielectricity and temperature, with no
                        // current or scaled entries; they differ only in the PA_ or FF_ identifier
                        // prefix.
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            {
                                mvItemInfos.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg.Dictionary.Text("dev1_sId_120313_080236")));
                                mvItemInfos.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue1_Value", arg.Dictionary.Text("dev1_sId_130121_144114")));
                                mvItemInfos.Items.Add(new MvItemInfo("PA_TB1_PrimaryValue_Value", arg.Dictionary.Text("dev1_sId_130121_144216")));
                                mvItemInfos.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue2_Value", arg.Dictionary.Text("dev1_sId_130121_144033")));
                                mvItemInfos.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg.Dictionary.Text("dev1_sId_120312_175803")));

                                if (ERLevelValueVisible(arg))
                                    mvItemInfos.Items.Add(new MvItemInfo("DielectricityValue_Value", arg.Dictionary.Text("dev1_sId_120105_160052")));

                                mvItemInfos.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg.Dictionary.Text("dev3_sId_205")));
                            }
                            break;
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            {
                                mvItemInfos.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg.Dictionary.Text("dev1_sId_120313_080236")));
                                mvItemInfos.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue1_Value", arg.Dictionary.Text("dev1_sId_130121_144114")));
                                mvItemInfos.Items.Add(new MvItemInfo("FF_TB1_PrimaryValue_Value", arg.Dictionary.Text("dev1_sId_130121_144216")));
                                mvItemInfos.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue2_Value", arg.Dictionary.Text("dev1_sId_130121_144033")));
                                mvItemInfos.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg.Dictionary.Text("dev1_sId_120312_175803")));

                                if (ERLevelValueVisible(arg))
                                    mvItemInfos.Items.Add(new MvItemInfo("DielectricityValue_Value", arg.Dictionary.Text("dev1_sId_120105_160052")));

                                mvItemInfos.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg.Dictionary.Text("dev3_sId_205")));
                            }
                            break;
                        // Modbus repeats the first seven HART entries and the optional
                        // dielectricity entry but has no current entries, since those are added
                        // only in the HART branch.
                        case ZalvarenSubDeviceId.BusTypes.modbus:
                            {
                                mvItemInfos.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg.Dictionary.Text("dev1_sId_120313_080236")));
                                mvItemInfos.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value1", arg.Dictionary.Text("dev1_sId_120313_080055")));
                                mvItemInfos.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value2", arg.Dictionary.Text("dev1_sId_120313_080132")));
                                mvItemInfos.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg.Dictionary.Text("dev1_sId_120105_151012")));
                                mvItemInfos.Items.Add(new MvItemInfo("Level_ScaledValue_Value", arg.Dictionary.Text("dev1_sId_120313_080202")));
                                mvItemInfos.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg.Dictionary.Text("dev1_sId_120312_175803")));
                                mvItemInfos.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg.Dictionary.Text("dev3_sId_205")));
                                if (ERLevelValueVisible(arg))
                                    mvItemInfos.Items.Add(new MvItemInfo("DielectricityValue_Value", arg.Dictionary.Text("dev1_sId_120105_160052")));
                            }
                            break;
                    }
                    break;
            }
            // The list may be empty, for example for the bar types or for flex on an unlisted bus
            // without the interface app.
            return mvItemInfos;
        }
    }
}
