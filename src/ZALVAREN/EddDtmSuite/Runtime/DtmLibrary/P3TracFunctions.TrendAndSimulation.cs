/*
 * Supplies the trend-memory, measured-value, simulation and scaling pages with their selection
 * lists, text IDs, format values and parameter names. TrendRecordedValuesList offers power-of-two
 * recorded-value bits. The stored bit mask then limits which trigger indexes
 * TrendTriggeredValueList offers, and the chosen trigger index picks the result of
 * TrendRecordedValuesFormatInfo. Simulation code numbers are shared by the simulation list, the
 * pre-selection from the active enable flag and the visibility test, and two parallel name arrays
 * pair each enable flag with its value variable. The bus type decoded from the device type ID
 * gates the measured-value and simulation lists.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System.Collections.Generic;
    using System.Web;
    
    
    public partial class P3TracFunctions : P3Functions
    {
        

        /// <summary>
        /// Trendspeicher: Auswahl der Auslöse-Messgrößen
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("TrendBaseRecordSettings_RecordedValues")]
        [UsedFunctions("IsLevelApplication,IsDensityApplication,IsMassFlowWeighScaleApplication")]
        [DDExportableList]
        public override SelectionList TrendTriggeredValueList(DtmMethodArgument arg) {
            // When the maximal enum list is generated, no device variable is read and the mask
            // keeps 0xFFFFFFF, whose low 28 bits are all set. Otherwise the stored
            // TrendBaseRecordSettings_RecordedValues value replaces it.
            int recordedValues = 0xFFFFFFF;
            if ((arg.GenerateMaxEnumList == false))
            {
                recordedValues = arg.Variables.GetVariable("TrendBaseRecordSettings_RecordedValues").ValueInt;
            }
            SelectionList returnSelectionList = new SelectionList();
            // Trigger index n reuses the text ID of recorded-value mask 1 << n in
            // TrendRecordedValuesTextId, so the indexes run parallel to the bits: index 3 and mask
            // 8 share one text, and index 13 and mask 8192 share another. Each index is added only
            // when checkIfTriggerValueInRecordedValues accepts it for the current mask.
            if ((this.checkIfTriggerValueInRecordedValues(0, recordedValues) == true))
            {
                // Indexes 0 to 2 go through AddExt with an application predicate, like masks 1, 2
                // and 4 in TrendRecordedValuesList, and all three use the same text ID. The
                // remaining indexes are added through plain Add without a predicate.
                returnSelectionList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("7688")), new BoolFunction(this.IsLevelApplication), arg);
            }
            if ((this.checkIfTriggerValueInRecordedValues(1, recordedValues) == true))
            {
                returnSelectionList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("7688")), new BoolFunction(this.IsDensityApplication), arg);
            }
            if ((this.checkIfTriggerValueInRecordedValues(2, recordedValues) == true))
            {
                returnSelectionList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("7688")), new BoolFunction(this.IsMassFlowWeighScaleApplication), arg);
            }
            if ((this.checkIfTriggerValueInRecordedValues(3, recordedValues) == true))
            {
                returnSelectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("editorA_sId_140130_100901")));
            }
            if ((this.checkIfTriggerValueInRecordedValues(4, recordedValues) == true))
            {
                returnSelectionList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("7687")));
            }
            if ((this.checkIfTriggerValueInRecordedValues(5, recordedValues) == true))
            {
                returnSelectionList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("editorB_sId_210924_135644")));
            }
            if ((this.checkIfTriggerValueInRecordedValues(6, recordedValues) == true))
            {
                returnSelectionList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("3502")));
            }
            if ((this.checkIfTriggerValueInRecordedValues(7, recordedValues) == true))
            {
                returnSelectionList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("editorC_sId_205")));
            }
            if ((this.checkIfTriggerValueInRecordedValues(8, recordedValues) == true))
            {
                returnSelectionList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("editorD_sId_180320_103307")));
            }
            if ((this.checkIfTriggerValueInRecordedValues(9, recordedValues) == true))
            {
                returnSelectionList.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("editorD_sId_230418_140005")));
            }
            if ((this.checkIfTriggerValueInRecordedValues(10, recordedValues) == true))
            {
                returnSelectionList.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("editorD_sId_230417_155739")));
            }
            if ((this.checkIfTriggerValueInRecordedValues(11, recordedValues) == true))
            {
                returnSelectionList.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("editorD_sId_230417_155804")));
            }
            if ((this.checkIfTriggerValueInRecordedValues(12, recordedValues) == true))
            {
                returnSelectionList.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("editorD_sId_230404_160121")));
            }
            if ((this.checkIfTriggerValueInRecordedValues(13, recordedValues) == true))
            {
                returnSelectionList.Items.Add(new SelctionListItem("13", arg.Dictionary.Text("editorA_sId_110824_143349")));
            }
            // The GenerateMaxEnumList flag is handed to FilterVisibleItems, the same call that
            // ends each list in this class that uses AddExt, so predicate-bearing and plain items
            // pass through one final step.
            return returnSelectionList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }
        
        /// <summary>
        /// Trendspeicher: Trend-Sample Time
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList TrendSampleTimeList(DtmMethodArgument arg) {
            // Item values are the sample period in milliseconds, and the labels show the same
            // period: for example 3600000 = 60 × 60 × 1000 for 1 h, and 43200000 = 12 × 3600000
            // for 12 h. The list reads no device variable and has no condition, so every device
            // gets all ten choices.
            SelectionList selectionList = new SelectionList();
            selectionList.Size = "3";
            selectionList.Items.Add(new SelctionListItem("1000", "1 s"));
            selectionList.Items.Add(new SelctionListItem("10000", "10 s"));
            selectionList.Items.Add(new SelctionListItem("30000", "30 s"));
            selectionList.Items.Add(new SelctionListItem("60000", "1 min"));
            selectionList.Items.Add(new SelctionListItem("180000", "3 min"));
            selectionList.Items.Add(new SelctionListItem("600000", "10 min"));
            selectionList.Items.Add(new SelctionListItem("900000", "15 min"));
            selectionList.Items.Add(new SelctionListItem("3600000", "1 h"));
            selectionList.Items.Add(new SelctionListItem("21600000", "6 h"));
            selectionList.Items.Add(new SelctionListItem("43200000", "12 h"));
            return selectionList;
        }
        
        /// <summary>
        /// Each item value is a single power of two and BitEnum is set, so the recorded-values
        /// variable holds a sum of chosen bits. For example, choosing masks 1, 8 and 16 stores 25,
        /// and each bit stays separable. Labels come from TrendRecordedValuesTextId, so they match
        /// the trigger list texts. The first three bits depend on the application predicates, while
        /// the other eleven are always added before FilterVisibleItems runs.
        /// </summary>
        [DtmFunctionAttribute("Messwertspeicher: Auswahl Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("TrendRecordedValuesTextId,IsLevelApplication,IsDensityApplication,IsMassFlowWeighScaleApplication")]
        [DDExportableList]
        public override SelectionList TrendRecordedValuesList(DtmMethodArgument arg) {
            SelectionList returnSelectionList = new SelectionList();
            returnSelectionList.BitEnum = true;
            returnSelectionList.Size = "2";
            returnSelectionList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text(this.TrendRecordedValuesTextId(1, arg))), new BoolFunction(this.IsLevelApplication), arg);
            returnSelectionList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text(this.TrendRecordedValuesTextId(2, arg))), new BoolFunction(this.IsDensityApplication), arg);
            returnSelectionList.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text(this.TrendRecordedValuesTextId(4, arg))), new BoolFunction(this.IsMassFlowWeighScaleApplication), arg);
            returnSelectionList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text(this.TrendRecordedValuesTextId(8, arg))));
            returnSelectionList.Items.Add(new SelctionListItem("16", arg.Dictionary.Text(this.TrendRecordedValuesTextId(16, arg))));
            returnSelectionList.Items.Add(new SelctionListItem("32", arg.Dictionary.Text(this.TrendRecordedValuesTextId(32, arg))));
            returnSelectionList.Items.Add(new SelctionListItem("64", arg.Dictionary.Text(this.TrendRecordedValuesTextId(64, arg))));
            returnSelectionList.Items.Add(new SelctionListItem("128", arg.Dictionary.Text(this.TrendRecordedValuesTextId(128, arg))));
            returnSelectionList.Items.Add(new SelctionListItem("256", arg.Dictionary.Text(this.TrendRecordedValuesTextId(256, arg))));
            returnSelectionList.Items.Add(new SelctionListItem("512", arg.Dictionary.Text(this.TrendRecordedValuesTextId(512, arg))));
            returnSelectionList.Items.Add(new SelctionListItem("1024", arg.Dictionary.Text(this.TrendRecordedValuesTextId(1024, arg))));
            returnSelectionList.Items.Add(new SelctionListItem("2048", arg.Dictionary.Text(this.TrendRecordedValuesTextId(2048, arg))));
            returnSelectionList.Items.Add(new SelctionListItem("4096", arg.Dictionary.Text(this.TrendRecordedValuesTextId(4096, arg))));
            returnSelectionList.Items.Add(new SelctionListItem("8192", arg.Dictionary.Text(this.TrendRecordedValuesTextId(8192, arg))));
            return returnSelectionList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }
        
        /// <summary>
        /// Maps a single recorded-value bit to a dictionary text ID. Masks 1, 2 and 4 share one ID,
        /// and each other bit up to 8192 has its own. A mask that is not exactly one of these
        /// fourteen values, such as 0 or a combined mask like 3, matches no case and returns the
        /// empty string set before the switch.
        /// </summary>
        [DtmFunctionAttribute("Text-ID für Messwertspeicher-Messgrößen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string TrendRecordedValuesTextId(uint mask, DtmMethodArgument arg) {
            ZalvarenSubDeviceId deviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes protocoll = deviceId.BusType;
            string unit_TextId = "";
            switch (mask)
            {
                case 1:
                case 2:
                case 4:
                    {
                        unit_TextId = "7688";
                    }
                    break;
                // Density/Dichte
                case 8:
                    {
                        unit_TextId = "editorA_sId_140130_100901";
                    }
                    break;
                // Temperatur
                case 16:
                    {
                        unit_TextId = "7687";
                    }
                    break;
                // Electronics temperature/Electronics Temperatur
                case 32:
                    {
                        unit_TextId = "editorB_sId_210924_135644";
                    }
                    break;
                // PMT output voltage/PMT Output Spannung
                case 64:
                    {
                        unit_TextId = "3502";
                    }
                    break;
                // Classification/Classification
                case 128:
                    {
                        unit_TextId = "editorC_sId_205";
                    }
                    break;
                // Material humidity/Feuchte
                case 256:
                    {
                        unit_TextId = "editorD_sId_180320_103307";
                    }
                    break;
                // Mass flow/Durchsatz
                case 512:
                    {
                        unit_TextId = "editorD_sId_230418_140005";
                    }
                    break;
                // Adaptive Gain
                case 1024:
                    {
                        unit_TextId = "editorD_sId_230417_155739";
                    }
                    break;
                // Area density/Flächenbezogene Masse
                case 2048:
                    {
                        unit_TextId = "editorD_sId_230417_155804";
                    }
                    break;
                // Sample count rate/Sample count rate
                case 4096:
                    {
                        unit_TextId = "editorD_sId_230404_160121";
                    }
                    break;
                // Volume flow rate/Volumendurchsatz
                case 8192:
                    {
                        unit_TextId = "editorA_sId_110824_143349";// "Volumendurchsatz"
                    }
                    break;
            }
            return unit_TextId;
        }
        
        [DtmFunctionAttribute("Nachkommastellen für Messwertspeicher-Messgrößen")]
        [UsedVariables("TrendBaseRecordSettings_TriggeredValue,")]
        [UsedFunctions("TrendTriggerUnitCode,FormatInfo,FormatInfoScaling")]
        public override int TrendRecordedValuesFormatInfo(DtmMethodArgument arg, uint mask, int UnitId) {
            int formatInfo = 3;
            // This call gives the result for any trigger index outside 0 to 13, because such
            // values match no case in the switch and leave formatInfo unchanged.
            formatInfo = this.FormatInfo(this.TrendTriggerUnitCode(arg));
            // The switch reads the stored trigger index, so TrendBaseRecordSettings_TriggeredValue
            // must already hold the current choice from TrendTriggeredValueList when this runs.
            switch (arg.Variables.GetVariable("TrendBaseRecordSettings_TriggeredValue").ValueInt)
            {
                case 0:
                case 1:
                case 2:
                    {
                        // Indexes 0 to 2 are the application-conditional triggers of
                        // TrendTriggeredValueList, and their format comes from FormatInfo applied
                        // to the trigger unit code.
                        formatInfo = this.FormatInfo(this.TrendTriggerUnitCode(arg));
                        break;
                    }
                case 4:
                case 9:
                case 10:
                case 11:
                case 13:
                    {
                        // Indexes 4, 9, 10, 11 and 13 get 0, indexes 3, 5, 7 and 8 get 1, and
                        // index 6 gets 2. For example, a stored trigger index of 9 returns 0.
                        formatInfo = 0;
                        break;
                    }
                case 3:
                case 5:
                case 7:
                case 8:
                    {
                        formatInfo = 1;
                        break;
                    }
                case 6:
                    {
                        formatInfo = 2;
                        break;
                    }
                case 12:
                    {
                        // Index 12 takes its format from FormatInfoScaling instead of a fixed
                        // number or the trigger unit.
                        formatInfo = this.FormatInfoScaling(arg);
                        break;
                    }
            }
            return formatInfo;
        }
        
        /// <summary>
        /// Extends MeasValueList with three status entries, so the trend page gets the same
        /// measured values as the DTM list, followed by status columns. For buses where
        /// MeasValueList comes back empty, only the three status entries remain.
        /// </summary>
        [DtmFunctionAttribute("Liste der Messwerte die auf der Trend-Page angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("MeasValueList")]
        public override MvItemInfoList MeasValueTrendList(DtmMethodArgument arg) {
            ZalvarenSubDeviceId deviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes protocoll = deviceId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = deviceId.MeasType;
            
            MvItemInfoList measValueList = this.MeasValueList(arg);

            // Each status entry is built from an ID and an explicit label with ContentType
            // "Status", unlike the MeasValueList entries, which are built from a variable name and
            // arg. The three entries are always appended after the measured values.
            MvItemInfo measValueInfo = new MvItemInfo("ZalvarenState", arg.Dictionary.Text("3606"));
            measValueInfo.ContentType = "Status";
            measValueList.Items.Add(measValueInfo);

            measValueInfo = new MvItemInfo("NamurState", "NAMUR");
            measValueInfo.ContentType = "Status";
            measValueList.Items.Add(measValueInfo);

            measValueInfo = new MvItemInfo("DetailedState", "DETAILED");
            measValueInfo.ContentType = "Status";
            measValueList.Items.Add(measValueInfo);

            return measValueList;
        }
        
        /// <summary>
        /// Builds entries only for the three HART bus types. In the HART case the list order
        /// follows the Add calls: filtered count rate, application values, diagnostic values,
        /// multi-I/O values and then the current outputs.
        /// </summary>
        [DtmFunctionAttribute("Liste der Messwerte die im DTM angezeigt werden")]
        [UsedVariables("SigProc_CountrateFiltered_Value,Measurement_ScaledValue_Value,ElectronicTemperatureValue_Value,MainCurrentValue_Value,SecondCurrent_Value_Value")]
        [UsedFunctions("CurrentOutput2Visible")]
        public override MvItemInfoList MeasValueList(DtmMethodArgument arg) {
            ZalvarenSubDeviceId deviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes protocoll = deviceId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = deviceId.MeasType;
            
            MvItemInfoList measValueList = new MvItemInfoList();
            // The pb, ff, profinet and ethernet cases break at once and there is no default, so
            // those buses and any bus type without a case return an empty list.
            switch (protocoll)
            {
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    measValueList.Items.Add(new MvItemInfo("SigProc_CountrateFiltered_Value", arg));

                    // The application predicates are checked one by one, so if more than one
                    // returns true, each adds its own value. The count-rate entry before them and
                    // the diagnostic entries after them are added unconditionally.
                    if (this.IsLevelApplication(arg))
                        measValueList.Items.Add(new MvItemInfo("Level_Value_Value", arg));
                    if (this.IsDensityApplication(arg))
                        measValueList.Items.Add(new MvItemInfo("Density_TemperatureCompensated_Value", arg));
                    if (this.IsDensityMassFlowWeighScaleApplication(arg))
                        measValueList.Items.Add(new MvItemInfo("MassFlow_FlowRateMass_Value", arg));
                    if (this.IsPointLevelApplication(arg))
                        measValueList.Items.Add(new MvItemInfo("PointLevel_State_Value", arg));
                    if (this.IsXrayAlarmApplication(arg))
                        measValueList.Items.Add(new MvItemInfo("Xray_State_Value", arg));

                    measValueList.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));
                    measValueList.Items.Add(new MvItemInfo("SigProc_PmtTemperature_Value", arg));
                    measValueList.Items.Add(new MvItemInfo("SensorInputVoltage_Value", arg));
                    measValueList.Items.Add(new MvItemInfo("Measurement_PmtHighVoltage_Value", arg));
                    measValueList.Items.Add(new MvItemInfo("Measurement_ScaledValue_Value", arg));

                    // These extras depend on the MultiIO predicates. The weigh-scale predicate
                    // adds two values under one condition.
                    if (this.IsDensityMultiIOApplication(arg))
                        measValueList.Items.Add(new MvItemInfo("Density_ProcessTemperature_Value", arg));
                    if (this.IsMassFlowMultiIOApplication(arg))
                        measValueList.Items.Add(new MvItemInfo("MassFlow_FlowRateVolume_Value", arg));
                    if (this.IsWeighScaleMultiIOApplication(arg))
                    {
                        measValueList.Items.Add(new MvItemInfo("BeltScale_ActualLoad_Value", arg));
                        measValueList.Items.Add(new MvItemInfo("BeltScale_ActualBeltSpeed_Value", arg));
                    }

                    // The main current output is always listed, and the second one only when
                    // CurrentOutput2Visible returns true.
                    measValueList.Items.Add(new MvItemInfo("MainCurrentValue_Value", arg));
                    if (this.CurrentOutput2Visible(arg))
                        measValueList.Items.Add(new MvItemInfo("SecondCurrent_Value_Value", arg));

                    break;
                case (ZalvarenSubDeviceId.BusTypes.pb):
                    break;
                case (ZalvarenSubDeviceId.BusTypes.ff):
                    break;
                case (ZalvarenSubDeviceId.BusTypes.profinet):
                    break;
                case (ZalvarenSubDeviceId.BusTypes.ethernet):
                    break;
            }
            return measValueList;
        }
        
        /// <summary>
        /// The item values are the simulation codes that GetSimulationMeasuredValueSelection writes
        /// and GenericSimulationValueVisible tests, so a code changed here must be changed in both.
        /// Only the three HART bus types produce items, and every other bus type returns an empty
        /// list through FilterVisibleItems.
        /// </summary>
        [DtmFunctionAttribute("Liste für simulierbare Messwerte auf Seite Simulation")]
        [UsedVariables("")]
        [UsedFunctions("IsLevelApplication,IsDensityApplication,IsDensityMassFlowWeighScaleApplication,IsPointLevelApplication,IsXrayAlarmApplication,IsAllApplicationExceptXraySecMode,IsMassFlowApplication,IsWeighScaleApplication")]
        [DDExportableList]
        public SelectionList Simulation_MeasuredValueList(DtmMethodArgument arg) {
            SelectionList selectionList = new SelectionList();
            ZalvarenSubDeviceId deviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes protocoll = deviceId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = deviceId.MeasType;
            switch (protocoll)
            {
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    {
                        // AddExt items carry an application predicate, and one predicate can gate
                        // several items: IsDensityApplication gates codes 44 and 32, and
                        // IsWeighScaleApplication gates 50 and 51.
                        selectionList.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("4331")), new BoolFunction(this.IsLevelApplication), arg);
                        selectionList.Items.AddExt(new SelctionListItem("44", arg.Dictionary.Text("2914")), new BoolFunction(this.IsDensityApplication), arg);
                        selectionList.Items.AddExt(new SelctionListItem("45", arg.Dictionary.Text("editorA_sId_715")), new BoolFunction(this.IsDensityMassFlowWeighScaleApplication), arg);
                        selectionList.Items.AddExt(new SelctionListItem("46", arg.Dictionary.Text("7604")), new BoolFunction(this.IsPointLevelApplication), arg);
                        selectionList.Items.AddExt(new SelctionListItem("47", arg.Dictionary.Text("ZZ_Generator_sId_20190312_113715_16")), new BoolFunction(this.IsXrayAlarmApplication), arg);
                        selectionList.Items.Add(new SelctionListItem("31", arg.Dictionary.Text("7687")));
                        selectionList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("editorC_sId_205")));
                        selectionList.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("editorB_sId_210924_135644")));
                        selectionList.Items.Add(new SelctionListItem("30", arg.Dictionary.Text("editorD_sId_180320_103307")));
                        selectionList.Items.Add(new SelctionListItem("52", arg.Dictionary.Text("editorA_sId_140130_100901")));
                        // Code 3 depends on IsAllApplicationExceptXraySecMode, while the codes
                        // around it (31, 5, 33, 30, 52 and 4) are added without any condition.
                        selectionList.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("10")), new BoolFunction(this.IsAllApplicationExceptXraySecMode), arg);
                        selectionList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("3502")));

                        // only for I0
                        selectionList.Items.Add(new SelctionListItem("48", arg.Dictionary.Text("editorB_sId_210924_141031")));

                        // only for multi-I/O
                        selectionList.Items.AddExt(new SelctionListItem("32", arg.Dictionary.Text("7689")), new BoolFunction(this.IsDensityApplication), arg);
                        selectionList.Items.AddExt(new SelctionListItem("49", arg.Dictionary.Text("editorA_sId_54")), new BoolFunction(this.IsMassFlowApplication), arg);
                        selectionList.Items.AddExt(new SelctionListItem("50", arg.Dictionary.Text("editorA_sId_110927_090726")), new BoolFunction(this.IsWeighScaleApplication), arg);
                        selectionList.Items.AddExt(new SelctionListItem("51", arg.Dictionary.Text("7612")), new BoolFunction(this.IsWeighScaleApplication), arg);
                        break;
                    }
                case ZalvarenSubDeviceId.BusTypes.pb:
                    break;
                case ZalvarenSubDeviceId.BusTypes.ff:
                    break;
                case ZalvarenSubDeviceId.BusTypes.profinet:
                    break;
                case ZalvarenSubDeviceId.BusTypes.ethernet:
                    break;
            }
            return selectionList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Pre-selects the simulation dropdown from the enable flag that GetActiveSimulationName
        /// reports. The name is mapped to a code from Simulation_MeasuredValueList, for example
        /// Simulation_Level_Enable to 6 and Simulation_Load_Enable to 50.
        /// </summary>
        [DtmFunctionAttribute("Messwertauswahl vorbelegen")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("GetActiveSimulationName")]
        public override void GetSimulationMeasuredValueSelection(DtmMethodArgument arg) {
            string simEnableVariableName = this.GetActiveSimulationName(arg);
            // A null name leaves Simulation_MeasuredValueSelection untouched. A non-null name that
            // matches no case writes 0, since simSelValue starts at 0.
            if ((simEnableVariableName != null))
            {
                int simSelValue = 0;
                switch (simEnableVariableName)
                {
                    case "MainCurrentOutput_Simulation_Enable":
                        simSelValue = 4;
                        break;
                    case "SensorInputVoltageSimulation_Enable":
                        simSelValue = 30;
                        break;
                    case "Simulation_BeltSpeed_Enable":
                        simSelValue = 51;
                        break;
                    case "Simulation_Density_Enable":
                        simSelValue = 44;
                        break;
                    case "Simulation_FilteredCounts_Enable":
                        simSelValue = 31;
                        break;
                    case "Simulation_HighVoltage_Enable":
                        simSelValue = 52;
                        break;
                    case "Simulation_Level_Enable":
                        simSelValue = 6;
                        break;
                    case "Simulation_Load_Enable":
                        simSelValue = 50;
                        break;
                    case "Simulation_MassFlow_Enable":
                        simSelValue = 45;
                        break;
                    case "Simulation_PmtTemperature_Enable":
                        simSelValue = 33;
                        break;
                    case "Simulation_PointLevelState_Enable":
                        simSelValue = 46;
                        break;
                    case "Simulation_ProcessTemperature_Enable":
                        simSelValue = 32;
                        break;
                    case "Simulation_ProcessValue_Enable":
                        simSelValue = 3;
                        break;
                    case "Simulation_RelayOutput_Enable":
                        simSelValue = 48;
                        break;
                    case "Simulation_Temperature_Enable":
                        simSelValue = 5;
                        break;
                    case "Simulation_VolumeFlowRate_Enable":
                        simSelValue = 49;
                        break;
                    case "Simulation_XrayState_Enable":
                        simSelValue = 47;
                        break;
                }
                // The code goes into the selection variable through SetOnlineValue, and
                // GenericSimulationValueVisible reads the same variable by name.
                arg.Variables.GetVariable("Simulation_MeasuredValueSelection").SetOnlineValue(simSelValue);
            }
        }

        /// <summary>
        /// Runs the pre-selection before the selection variable is edited, so editing starts from
        /// the code of the currently active simulation.
        /// </summary>
        [DtmFunctionAttribute("Messwertauswahl vorbelegen")]
        [UsedVariables("")]
        [UsedFunctions("GetSimulationMeasuredValueSelection")]
        public override void PreEditSimulationMeasuredValueSelection(DtmMethodArgument arg) {
            this.GetSimulationMeasuredValueSelection(arg);
        }
        
        /// <summary>
        /// Fixed two-entry list with values 1 and 2. It reads no variable and applies no condition.
        /// </summary>
        [DtmFunctionAttribute("Auswahl für die Art der eingebauten Elektronik (mit oder ohne Multi-I/O")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList PrintIdentifikationList(DtmMethodArgument arg) {
            SelectionList selectionList = new SelectionList();
            selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editorD_sId_230406_132012")));
            selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editorD_sId_230406_132030")));
            return selectionList;
        }

        /// <summary>
        /// Values 0 and 1 are passed as integers to the SelctionListItem constructor, while the
        /// other lists in this class pass strings.
        /// </summary>
        [DtmFunctionAttribute("Abgleichart für Band/Schnecke (Statisch oder Dynamisch)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList WeighCalibrationModeList(DtmMethodArgument arg) {
            SelectionList selectionList = new SelectionList();
            selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("editorA_sId_724")));
            selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("editorA_sId_723")));
            return selectionList;
        }

        /// <summary>
        /// True only when Simulation_Active is 1 and the selection is one of fifteen codes: 3, 4,
        /// 5, 6, 20, 30, 31, 32, 33, 44, 45, 49, 50, 51 or 52. Codes 46, 47 and 48 from
        /// Simulation_MeasuredValueList are not in the set, so selecting 46 returns false even
        /// while simulation is active.
        /// </summary>
        [DtmFunctionAttribute("steuert Sichtbarkeit von Simulationswerten")]
        [UsedVariables("Simulation_MeasuredValueSelection,Simulation_Active")]
        [UsedFunctions("")]
        public override bool GenericSimulationValueVisible(DtmMethodArgument arg) {
            // The Simulation_Active test is evaluated first, and && short-circuits, so any value
            // other than 1 returns false whatever the selection holds.
            int measureValueSel = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
            return ((arg.Variables.GetVariable("Simulation_Active").ValueInt == 1) 
                        && ((((((((((((((((measureValueSel == 3) 
                                    || (measureValueSel == 4)) 
                                    || (measureValueSel == 5)) 
                                    || (measureValueSel == 6)) 
                                    || (measureValueSel == 20)) 
                                    || (measureValueSel == 30)) 
                                    || (measureValueSel == 31)) 
                                    || (measureValueSel == 32)) 
                                    || (measureValueSel == 33)) 
                                    || (measureValueSel == 44)) 
                                    || (measureValueSel == 45)) 
                                    || (measureValueSel == 49)) 
                                    || (measureValueSel == 50)) 
                                    || (measureValueSel == 51)) 
                                    || (measureValueSel == 52))));
        }
        
        /// <summary>
        /// Returns a fixed variable name, the same one listed in UsedVariables and at index 0 of
        /// GetParNameSimulationValues. No device state is read.
        /// </summary>
        [DtmFunctionAttribute("Parametername für Simulation Füllstand/Füllhöhe")]
        [UsedVariables("Simulation_Level")]
        [UsedFunctions("")]
        public override string GetParNameSimulationHeight(DtmMethodArgument arg) {
            return "Simulation_Level";
        }
        
        /// <summary>
        /// Returns the fixed name of the level unit variable, also listed in UsedVariables. No
        /// device state is read.
        /// </summary>
        [DtmFunctionAttribute("Parametername für Unit Füllstand/Füllhöhe")]
        [UsedVariables("Units_LevelUnit_Unit")]
        [UsedFunctions("")]
        public override string GetParNameHeightUnit(DtmMethodArgument arg) {
            return "Units_LevelUnit_Unit";
        }
        
        [DtmFunctionAttribute("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("Simulation_Level_Enable,Simulation_Density_Enable,Simulation_MassFlow_Enable,Simulation_PointLevelState_Enable,Simulation_XrayState_Enable,Simulation_FilteredCounts_Enable,Simulation_Temperature_Enable,Simulation_PmtTemperature_Enable,SensorInputVoltageSimulation_Enable,Simulation_HighVoltage_Enable,Level_SimulationScaling_Enable,MainCurrentOutput_Simulation_Enable,Simulation_RelayOutput_Enable,Simulation_ProcessTemperature_Enable,Simulation_VolumeFlowRate_Enable,Simulation_Load_Enable,Simulation_BeltSpeed_Enable")]
        [UsedFunctions("")]
        public override string[] GetParNameSimulationEnableValues(DtmMethodArgument arg) {
            // Index i here pairs with index i of GetParNameSimulationValues, so both arrays must
            // keep the same length and order. Every entry ends in _Enable.
            return new string[] {
                    "Simulation_Level_Enable",
                    "Simulation_Density_Enable",
                    "Simulation_MassFlow_Enable",
                    "Simulation_PointLevelState_Enable",
                    "Simulation_XrayState_Enable",
                    "Simulation_FilteredCounts_Enable",
                    "Simulation_Temperature_Enable",
                    "Simulation_PmtTemperature_Enable",
                    "SensorInputVoltageSimulation_Enable",
                    "Simulation_HighVoltage_Enable",
                    "Level_SimulationScaling_Enable",
                    "MainCurrentOutput_Simulation_Enable",
                    "Simulation_RelayOutput_Enable",
                    "Simulation_ProcessTemperature_Enable",
                    "Simulation_VolumeFlowRate_Enable",
                    "Simulation_Load_Enable",
                    "Simulation_BeltSpeed_Enable"};
        }
        
        [DtmFunctionAttribute("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("Simulation_Level,Simulation_Density,Simulation_MassFlow,Simulation_PointLevelState,Simulation_XrayState,Simulation_FilteredCounts,Simulation_Temperature,Simulation_PmtTemperature,SensorInputVoltageSimulation,Simulation_HighVoltage,Level_SimulationScaling,MainCurrentOutput_Simulation,Simulation_RelayOutput,Simulation_ProcessTemperature,Simulation_VolumeFlowRate,Simulation_Load,Simulation_BeltSpeed")]
        [UsedFunctions("")]
        public override string[] GetParNameSimulationValues(DtmMethodArgument arg) {
            ZalvarenSubDeviceId deviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes protocoll = deviceId.BusType;
            // Each entry is the enable name at the same index with the _Enable suffix removed. For
            // example, index 8 pairs SensorInputVoltageSimulation_Enable with
            // SensorInputVoltageSimulation, and index 11 pairs MainCurrentOutput_Simulation_Enable
            // with MainCurrentOutput_Simulation. Both arrays have seventeen entries.
            return new string[] {
                    "Simulation_Level",
                    "Simulation_Density",
                    "Simulation_MassFlow",
                    "Simulation_PointLevelState",
                    "Simulation_XrayState",
                    "Simulation_FilteredCounts",
                    "Simulation_Temperature",
                    "Simulation_PmtTemperature",
                    "SensorInputVoltageSimulation",
                    "Simulation_HighVoltage",
                    "Level_SimulationScaling",
                    "MainCurrentOutput_Simulation",
                    "Simulation_RelayOutput",
                    "Simulation_ProcessTemperature",
                    "Simulation_VolumeFlowRate",
                    "Simulation_Load",
                    "Simulation_BeltSpeed"};
        }

        /// <summary>
        /// With GenerateMaxEnumList set, the full list from AllScalingUnitsSel is returned and no
        /// variable is read. Otherwise the stored scaling group picks the units, and the list is
        /// passed through UnitList.GetUnitCodeFromHartList with the device context before it is
        /// returned.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("UnitGroup_ScalingUnitGroup")]
        [UsedFunctions("AllScalingUnitsSel,ScalingUnitsList,GetUnitCodeFromHartList")]
        [DDExportableUnitList]
        public override SelectionList ScalingUnitSel(DtmMethodArgument arg) {
            if (arg.GenerateMaxEnumList)
            {
                return this.AllScalingUnitsSel(arg);
            }
            else
            {
                // The group value uses the codes of SkalierungMessgroesse. For example, 11 selects
                // the eighteen-number case in ScalingUnitsList.
                int unitMeasurement = arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").ValueInt;
                SelectionList selectionList = this.ScalingUnitsList(arg, unitMeasurement);
                return UnitList.GetUnitCodeFromHartList(selectionList, arg.Context);
            }
        }
        
        /// <summary>
        /// Turns a scaling-group code into selection items. The switch picks HART unit numbers,
        /// CheckSiLimited's result replaces that array, and each remaining number becomes one item.
        /// For group 12, the numbers 105 and 106 go to CheckSiLimited, and each one it returns
        /// becomes an item.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited,UnitList.GetUnitCodeFromHart")]
        public override SelectionList ScalingUnitsList(DtmMethodArgument arg, int messgroesse) {
            SelectionList selectionList = new SelectionList();
            int[] unitNumbers = new int[1];
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (messgroesse)
            {
                // Messgröße "Level/Füllhöhe"
                case 0:
                    // Group 0 is the only case whose array includes UserDefinedUnitNo, so only
                    // this group can offer the user-defined entry.
                    unitNumbers = new int[] {
                            251,
                            39,
                            UserDefinedUnitNo};
                    break;
                // Messgröße "Temperatur"
                case 3:
                    unitNumbers = new int[] {
                            61,
                            62,
                            63,
                            60,
                            64,
                            65};
                    break;
                // Messgröße Druck
                case 5:
                    unitNumbers = new int[] {
                            41,
                            236,
                            43,
                            113,
                            40,
                            112,
                            46};
                    break;
                // Messgröße "Zählrate"
                case 2:
                    unitNumbers = new int[] {
                            49,
                            48,
                            45,
                            47,
                            44};
                    break;
                // Messgröße "Density"
                case 11:
                    unitNumbers = new int[] {
                            57,
                            92,
                            96,
                            91,
                            172,
                            95,
                            97,
                            94,
                            93,
                            98,
                            99,
                            101,
                            103,
                            102,
                            104,
                            90,
                            246,
                            249};
                    break;
                // Messgröße "Durchsatz"
                case 12:
                    unitNumbers = new int[] {
                            105,
                            106};
                    break;
                // An unknown group falls back to a one-element array holding 0, so the list still
                // gets one item unless CheckSiLimited removes it.
                default:
                    unitNumbers = new int[1];
                    break;
            }
            unitNumbers = this.CheckSiLimited(unitNumbers, arg);
            // The HART unit table built for this device type supplies the labels, while the item
            // values come from GetUnitCodeFromHart, so value and label are looked up separately
            // for the same number.
            UnitList unitlistHART = new UnitList(UnitList.Table.HART, arg.Context.DeviceTypeId);
            for (int i = 0; (i < unitNumbers.Length); i++)
            {
                // UserDefinedUnitNo is not looked up in the unit table. It keeps its own number as
                // the value and gets dictionary text 6359 as its label.
                if ((unitNumbers[i] == UserDefinedUnitNo))
                {
                    // userdefined
                    selectionList.Items.Add(new SelctionListItem(unitNumbers[i].ToString(), arg.Dictionary.Text("6359")));
                }
                else
                {
                    selectionList.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(unitNumbers[i], arg.Context).ToString(), unitlistHART.Unit(unitNumbers[i])));
                }
            }
            return selectionList;
        }
        
        /// <summary>
        /// Values 0, 3, 5, 2, 11 and 12 are exactly the group codes that ScalingUnitsList handles.
        /// A new entry here also needs a case there, or it falls to the default one-element array.
        /// </summary>
        [DtmFunctionAttribute("Seite Skalierung: Auswahl der Skalierungsgröße")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList SkalierungMessgroesse(DtmMethodArgument arg) {
            SelectionList selectionList = new SelectionList();
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editorA_sId_130128_134710")));
            selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("2611")));
            selectionList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("2610")));
            selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("78")));
            selectionList.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("2914")));
            selectionList.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("editorD_sId_230420_144855")));
            return selectionList;
        }
    }
}
