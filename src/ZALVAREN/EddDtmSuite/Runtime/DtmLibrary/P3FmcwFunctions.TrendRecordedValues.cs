/*
 * Supplies one device family's DTM callbacks: visibility checks, localized selection lists,
 * trend-recorder channel descriptions, simulation value sets, the device memory window blocks and
 * the change-counter parameter names. Each method builds its result from the passed
 * DtmMethodArgument and keeps no state between calls. Device-dependent answers come from two
 * sources: a ZalvarenSubDeviceId built from arg.Context.DeviceTypeId, whose BusType separates the
 * HART variants, pb and ff, or from variables read through arg.Variables. Labels always come from
 * arg.Dictionary.Text. TrendRecordedValuesList, TrendRecordedValuesTextId and
 * TrendRecordedValuesFormatInfo share one set of single-bit masks, and SimulationValuesList and
 * Simulation_MeasuredValueList branch on the same bus types.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
    using System;

    public partial class P3FmcwFunctions : P3Functions {

        /// <summary>
        /// Returns true only when all three checks pass in order: CheckHartStandard holds, the PV
        /// device variable code is 1 or 2, and the analog channel's range is exactly 0.0 to 100.0.
        /// Example: code 2, min 0.0, max 100.0 gives true, while max 99.9 or code 0 gives false.
        /// When CheckHartStandard fails, none of the variables are read.
        /// </summary>
        [DtmFunction("Schnellinbetriebnahme Seite Abgleich: Min.-/Max. Strom bei 0/100% anzeigen")]
        [UsedVariables("HartDynamicVariableChannel_DeviceVariableCodeForPV,AnalogChannel1_AdjustmentConfig_MinRange,AnalogChannel1_AdjustmentConfig_MaxRange")]
        [UsedFunctions("CheckHartStandard")]
        public override bool CurrentMinMaxAdjVisible(DtmMethodArgument arg) {
            bool result = false;
            if (CheckHartStandard(arg)) {
                // Codes 1 and 2 are the first two values offered by DeviceVariableCodeList. Any
                // other code leaves result at false.
                if (
                    (arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForPV").ValueInt == 1) ||
                    (arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForPV").ValueInt == 2)) {
                    // The comparison uses exact double equality, so a stored 100.0000001 does not
                    // count as 100.0.
                    if (
                        (arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MinRange").ValueDbl == 0.0) &&
                        (arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MaxRange").ValueDbl == 100.0)) {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The result depends only on the device type checks IsPa and IsHart. Any device for which
        /// neither holds gets false. No variables are read.
        /// </summary>
        [DtmFunction("Nur bei HART u. PA anzeigen, bei FF wird stattdessen FF_RB_DeviceID_Text angezeigt wird")]
        [UsedVariables("")]
        [UsedFunctions("IsPa,IsHart")]
        public bool DeviceTypeIdVisible(DtmMethodArgument arg) {
            bool result;
            result = IsPa(arg) || IsHart(arg);
            return result;
        }

        /// <summary>
        /// Decided from the device type id alone through the static IsPuls69 check; arg.Variables
        /// is not consulted. Being virtual, derived classes can replace the rule.
        /// </summary>
        [DtmFunction("Flüssigkeitsmessung nur bei PULS 69 erlauben")]
        [UsedVariables("")]
        [UsedFunctions("IsPuls69")]
        public virtual bool ApplicationSolidsVisible(DtmMethodArgument arg) {
            return P3Functions.IsPuls69(arg.Context.DeviceTypeId);
        }
        /// <summary>
        /// Same pattern as the method above, but keyed on IsPuls64.
        /// </summary>
        [DtmFunction("Flüssigkeitsmessung nur bei PULS 64 erlauben")]
        [UsedVariables("")]
        [UsedFunctions("IsPuls64")]
        public virtual bool ApplicationLiquidsVisible(DtmMethodArgument arg) {
            return P3Functions.IsPuls64(arg.Context.DeviceTypeId);
        }

        /// <summary>
        /// Starts from the IsPuls64 device check and then forces false for application types 5
        /// through 11 inclusive. Example: a Puls64 device with type 4 gives true and with type 7
        /// gives false; a non-Puls64 device gives false for every type.
        /// </summary>
        [DtmFunction("Bei Flüssigkeitsmessung die Anzeige der Listen Behälterdecke/Behälterboden nicht immer anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("IsPuls64")]
        public virtual bool VesselLiquidsVisible(DtmMethodArgument arg) {
            bool retVal = P3Functions.IsPuls64(arg.Context.DeviceTypeId);
            // The variable is read for every device, including ones already rejected by the device
            // check. Values outside 5 to 11 leave retVal unchanged.
            switch(arg.Variables.GetVariable("Application_ApplicationTypeLiquids").ValueInt) {
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                    retVal = false;
                    break;
            }
            return retVal;
        }


        /// <summary>
        /// Only the integer value 0 counts as unlocked; any nonzero value, including negative ones,
        /// makes this return false.
        /// </summary>
        [DtmFunction("Anwendungsparameter sperren wenn ServiceFlag gesetzt ist")]
        [UsedVariables("ApplicationLocked")]
        [UsedFunctions("")]
        public bool ApplicationNotLocked(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("ApplicationLocked").ValueInt == 0);
        }

        /// <summary>
        /// A new two-entry list is built on each call, with integer values 0 and 1 and labels
        /// looked up in the dictionary, so callers never share a list instance.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList FalseSignalAutomaticActiveList(DtmMethodArgument arg)
        {
            SelectionList selItems = new SelectionList();

            selItems.Items.Add(new SelctionListItem(0,  arg.Dictionary.Text("devA_sId_131126_110858")));
            selItems.Items.Add(new SelctionListItem(1,  arg.Dictionary.Text("devA_sId_131126_110846")));

            return selItems;
        }
        
        /// <summary>
        /// Three entries with integer values 0 to 2; the labels mix a plain numeric text id and
        /// prefixed ones, all resolved through the same dictionary.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList EchoCombinationModeList(DtmMethodArgument arg)
        {
            SelectionList selItems = new SelectionList();

            selItems.Items.Add(new SelctionListItem(0,  arg.Dictionary.Text("30041")));
            selItems.Items.Add(new SelctionListItem(1,  arg.Dictionary.Text("devB_sId_335")));
            selItems.Items.Add(new SelctionListItem(2,  arg.Dictionary.Text("devB_sId_352")));

            return selItems;
        }


        /// <summary>
        /// Four entries with integer values 0 to 3, built fresh on each call.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList MeasurementAveragingModeList(DtmMethodArgument arg)
        {
            SelectionList selItems = new SelectionList();

            selItems.Items.Add(new SelctionListItem(0,  arg.Dictionary.Text("1543")));
            selItems.Items.Add(new SelctionListItem(1,  arg.Dictionary.Text("31164")));
            selItems.Items.Add(new SelctionListItem(2,  arg.Dictionary.Text("devB_sId_333")));
            selItems.Items.Add(new SelctionListItem(3,  arg.Dictionary.Text("devB_sId_334")));

            return selItems;
        }

        /// <summary>
        /// Unlike the lists above, values are passed as strings "0", "1" and "2", using the string
        /// overload of SelctionListItem. The method is virtual so derived device classes can change
        /// the entries.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public virtual SelectionList EchoLossDetection_ModeList(DtmMethodArgument arg)
        {
            SelectionList selItems = new SelectionList();

            selItems.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("devA_sId_120109_100222")));      // label: Fixed, value: 0
            selItems.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("devA_sId_120516_112200")));      // label: Moving, value: 1

            // label: Comparison curve, value: 2
            selItems.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("devA_sId_120516_112241")));

            return selItems;
        }
        
        /// <summary>
        /// Returns the number of decimal places for one trend-recorder mask. Only exact single-mask
        /// values match a case, so a combined mask such as 3 (1 and 2) or any unlisted value (for
        /// example 2048, or 524288, which TrendRecordedValuesList can offer) falls back to the
        /// initial 3.
        /// </summary>
        [DtmFunction("Nachkommastellen für Messwertspeicher-Messgrößen")]
        [UsedVariables("")]
        [UsedFunctions("FormatInfoSelectedDeviceUnit,FormatInfoScaling")]
        public override int TrendRecordedValuesFormatInfo(DtmMethodArgument arg, uint mask, int UnitId)
        {
            int digits = 3;

            switch (mask)
            {
                // (1): Level linearized    (2): Distance     (16): Scaled Level
                case 1: // Level linearized
                case 2: // Distance
                     // These two masks take their precision from the selected device unit given by
                     // UnitId, not from a fixed count.
                     digits = FormatInfoSelectedDeviceUnit(arg, UnitId);
                    break;

                case 4: // Lin. percentage
                case 8: // Percentage
                    digits = 2;
                    break;

                case 32: // Current output
                    digits = 3;
                    break;

                case 512:   // Reliability
                    digits = 2;
                    break;
                    
                case 1024:  // Measuring chamber Temperature
                    digits = 1;
                    break;

                // Scaled level takes its precision from FormatInfoScaling called with the caller's
                // own argument.
                case 16: // Scaled Level
                    digits = FormatInfoScaling(arg); 
                    break;
                // Each traffic-light mask builds a new DtmMethodArgument that copies variables,
                // context, dictionary and parameter list from arg, changing only the fourth
                // constructor argument: 1 for mask 64, 2 for 128 and 3 for 256. FormatInfoScaling
                // then evaluates that copy.
                case 64: // TrafficLightLevelMax
                    digits = FormatInfoScaling(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 1, arg.ParameterList));
                    break;
                case 128: // TrafficLightLevelMedium
                    digits = FormatInfoScaling(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 2, arg.ParameterList));
                    break;
                case 256: // TrafficLightLevelMin
                    digits = FormatInfoScaling(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 3, arg.ParameterList));
                    break;
            }

            return digits;
        }

        /// <summary>
        /// Auswahl der Messgrößen für die Messwertspeicher aufbauen
        /// </summary>
        [DtmFunction("Messwertspeicher: Auswahl Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("IsHartDevice,TrendRecordedValuesTextId,CurrentOutput2Visible")]
        [DDExportableList]
        public override SelectionList TrendRecordedValuesList(DtmMethodArgument arg) {
            // Builds the trend-recorder channel list, where every value is a single-bit mask whose
            // label text id comes from TrendRecordedValuesTextId. Entries are added in a fixed
            // order: 4, 8, 2, 1, then 16 for HART devices, then 512 and 1024, then 64, 128 and 256
            // for pb or ff, and finally 32 and possibly 524288 for HART devices. Example: an ff
            // device where IsHartDevice is false gets 4, 8, 2, 1, 512, 1024, 64, 128, 256.
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = devId.BusType;
            

            SelectionList selItems = new SelectionList();
            // Marking the list as a bit enum means a stored selection is a sum of these masks, so
            // each value added here must be a distinct power of two.
            selItems.BitEnum = true;
            selItems.Size = "2";

            selItems.Items.Add(new SelctionListItem("4", arg.Dictionary.Text(TrendRecordedValuesTextId(4, arg))));
            selItems.Items.Add(new SelctionListItem("8", arg.Dictionary.Text(TrendRecordedValuesTextId(8, arg))));
            selItems.Items.Add(new SelctionListItem("2", arg.Dictionary.Text(TrendRecordedValuesTextId(2, arg))));
            selItems.Items.Add(new SelctionListItem("1", arg.Dictionary.Text(TrendRecordedValuesTextId(1, arg))));

            // IsHartDevice is evaluated separately from the BusType test below, so the HART-only
            // entries and the pb/ff entries are decided independently.
            if (devId.IsHartDevice()){
                selItems.Items.Add(new SelctionListItem("16", arg.Dictionary.Text(TrendRecordedValuesTextId(16, arg))));
            }

            selItems.Items.Add(new SelctionListItem("512", arg.Dictionary.Text(TrendRecordedValuesTextId(512, arg))));
            selItems.Items.Add(new SelctionListItem("1024", arg.Dictionary.Text(TrendRecordedValuesTextId(1024, arg))));

            // The traffic-light masks are offered only for pb and ff, so the hart variants never
            // see them.
            if (busType == ZalvarenSubDeviceId.BusTypes.pb || busType == ZalvarenSubDeviceId.BusTypes.ff)
            {
                selItems.Items.Add(new SelctionListItem("64", arg.Dictionary.Text(TrendRecordedValuesTextId(64, arg))));
                selItems.Items.Add(new SelctionListItem("128", arg.Dictionary.Text(TrendRecordedValuesTextId(128, arg))));
                selItems.Items.Add(new SelctionListItem("256", arg.Dictionary.Text(TrendRecordedValuesTextId(256, arg))));
            }
            // Mask 32 is added for every HART device. Mask 524288 is added only if
            // CurrentOutput2Visible also holds for this argument.
            if (devId.IsHartDevice())
            {
                selItems.Items.Add(new SelctionListItem("32", arg.Dictionary.Text(TrendRecordedValuesTextId(32, arg))));
                if (CurrentOutput2Visible(arg)) 
                    selItems.Items.Add(new SelctionListItem("524288", arg.Dictionary.Text(TrendRecordedValuesTextId(524288, arg)))); //Current 2                
            }

            return selItems;
        }

        /// <summary>
        /// Text-ID für die Messgrößen ermitteln
        /// </summary>
        /// <param name="mask">Mask Parameter der Messgrößen S499-1</param>
        /// <returns>Text-ID</returns>
        [DtmFunction("Text-ID für Messwertspeicher-Messgrößen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string TrendRecordedValuesTextId(uint mask, DtmMethodArgument arg)
        {
            // Maps one mask to a dictionary text id. For masks 1, 4 and 8 the id depends on
            // whether the bus type is pb or ff; all other listed masks map to one fixed id.
            // Example: mask 4 on an ff device gives "47", and on hart4L it gives "9". Any mask
            // without a case, including combined masks, returns the empty string.
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = devId.BusType;
            // Stays empty unless a case below matches. Callers pass the result straight to
            // arg.Dictionary.Text.
            string textId = "";
            switch (mask)
            {
                case 1: //Level              
                    if (busType == ZalvarenSubDeviceId.BusTypes.pb ||
                        busType == ZalvarenSubDeviceId.BusTypes.ff)
                        textId = "46"; //46 -> Distanz
                    else
                        textId = "8"; // Level
                    break;
                case 2: //Distance
                    textId = "2003";// Height
                    break;
                case 4://Percentage
                    if (busType == ZalvarenSubDeviceId.BusTypes.pb ||
                        busType == ZalvarenSubDeviceId.BusTypes.ff)
                        textId = "47"; // Scaled distance
                    else
                        textId = "9"; //Percent
                    break;
                case 8: //Lin. percentage
                    if (busType == ZalvarenSubDeviceId.BusTypes.pb ||
                        busType == ZalvarenSubDeviceId.BusTypes.ff)
                        textId = "48";// Scaled level
                    else
                        textId = "11"; //Lin. Percent
                    break;
                case 16://Scaled Level
                    textId = "10";
                    break;
                case 32: //Current output
                    textId = "3502";
                    break;
                case 64: //TrafficLightLevelMax
                    textId = "devA_sId_429";
                    break;
                case 128: // TrafficLightLevelMedium
                    textId = "devA_sId_430";
                    break;
                case 256: //TrafficLightLevelMin
                    textId = "devA_sId_431";
                    break;
                case 512: //Reliability
                    textId = "4654";
                    break;
                case 1024: //Electronic temperature
                    textId = "devB_sId_205";
                    break;
                case 524288: // Current output
                    textId = "devA_sId_111021_162327";
                    break;
                // Masks 268435456 and 536870912 are handled here although TrendRecordedValuesList
                // never offers them.
                case 268435456: // FalseSignalAutomaticActive
                    textId = "devD_sId_180320_103307";
                    break;
                case 536870912:
                    textId = "devD_sId_230309_151009";
                    break;
            }
            return textId;
        }

        /// <summary>
        /// Liste der Diagnosewerte die im DTM-Gerätespeicherfenster angezeigt werden sollen.
        /// </summary>
        /// <returns>Liste der Parameter</returns>
        [DtmFunction("Diagnosewerte die im DTM-Gerätespeicherfenster angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override MvItemInfoList DeviceMemoryWindowList(DtmMethodArgument arg)
        {
            // Returns the same three blocks, in the same order, for every device type:
            // ComparisonCurve, EchoCurveStorage and DeviceTrend. Each block has ContentType
            // "Value" and a dictionary label.
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = devId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes MeasType = devId.MeasType;
            MvItemInfoList itemInfo = new MvItemInfoList();
            // Blocks has to be assigned a collection before the Add calls below.
            itemInfo.Blocks = new MvItemInfoListCollection();
            MvItemInfo newItemInfo;

            newItemInfo = new MvItemInfo("ComparisonCurve", arg.Dictionary.Text("devC_sId_134"));
            newItemInfo.ContentType = "Value";           
            itemInfo.Blocks.Add(newItemInfo);

            newItemInfo = new MvItemInfo("EchoCurveStorage", arg.Dictionary.Text("devA_sId_624"));
            newItemInfo.ContentType = "Value";
            itemInfo.Blocks.Add(newItemInfo);

            newItemInfo = new MvItemInfo("DeviceTrend", arg.Dictionary.Text("devB_sId_241"));
            newItemInfo.ContentType = "Value";
            itemInfo.Blocks.Add(newItemInfo);

            return itemInfo;
        }

        /// <summary>
        /// Builds the simulatable values for the device's bus type. Each SimulationItem carries a
        /// variable name and a text id. It also carries a Vvo3IndexNo for the value and either a
        /// Vvo3IndexNo for its limits or, for function block outputs, a range from
        /// GetPaFbOutSimulationRange or GetFfFbOutSimulationRange. Bus types other than the three
        /// HART variants, pb and ff fall through the switch, and the method then returns a
        /// zero-length array.
        /// </summary>
        [DtmFunction("simulierbare werte")]
        [UsedVariables("MainCurrentValue_Value,SecondCurrent_Value_Value,Level_ProportionalValueAndLinValues_Value1,Level_ProportionalValueAndLinValues_Value2,Level_PhysicalDistanceAndHeightValues_Value2,Level_PhysicalDistanceAndHeightValues_Value1,Level_ReliabilityValue_Value,ElectronicTemperatureValue_Value,PA_TB1_SecondaryValue1_Value,PA_TB1_PrimaryValue_Value,PA_FB1_Out_Value,PA_FB2_Out_Value,PA_FB3_Out_Value,FF_TB1_SecondaryValue1_Value,FF_TB1_PrimaryValue_Value,FF_FB1_Out_Value,FF_FB2_Out_Value,FF_FB3_Out_Value")]
        [UsedFunctions("CheckHartStandard,CurrentOutput2Visible")]
        public override SimulationItem[] SimulationValuesList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = devId.BusType;
            System.Collections.ArrayList items = new System.Collections.ArrayList();
            switch (busType)
            {
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:        // look same menu like 4L
                case ZalvarenSubDeviceId.BusTypes.hart2L2:        // look same menu like 4L
                    // The two current-output items are optional and gated by separate checks. A
                    // HART device can therefore offer neither, one or both, ahead of the six items
                    // that are always added.
                    if (CheckHartStandard(arg))
                        items.Add(new SimulationItem("MainCurrentValue_Value", "3502", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationCurrentOutput,
                                                     arg.Context.DeviceTypeId), P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationCurrentOutputLimits, arg.Context.DeviceTypeId)));
                    // The second current uses its own value index but shares the
                    // SimulationCurrentOutputLimits index with the main current.
                    if (CurrentOutput2Visible(arg))
                        items.Add(new SimulationItem("SecondCurrent_Value_Value", "devA_sId_111021_162327", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationSecondCurrentOutput,
                                                     arg.Context.DeviceTypeId), P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationCurrentOutputLimits, arg.Context.DeviceTypeId)));
                    // All Vvo3IndexNo calls take arg.Context.DeviceTypeId, so the same Vvo3Struct
                    // member can resolve to a different index on another device type.
                    items.Add(new SimulationItem("Level_ProportionalValueAndLinValues_Value1", "9", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId),
                                                 P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId)));
                    items.Add(new SimulationItem("Level_ProportionalValueAndLinValues_Value2", "11", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercent, arg.Context.DeviceTypeId),
                                                 P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId)));
                    items.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value2", "2003", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeight, arg.Context.DeviceTypeId),
                                                 P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeightLimits, arg.Context.DeviceTypeId)));
                    items.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value1", "8", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId),
                                                 P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));
                    items.Add(new SimulationItem("Level_ReliabilityValue_Value", "4654", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationReliability, arg.Context.DeviceTypeId),
                                                 P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationReliabilityLimits, arg.Context.DeviceTypeId)));
                    items.Add(new SimulationItem("ElectronicTemperatureValue_Value", "devB_sId_205", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationTemperature, arg.Context.DeviceTypeId),
                                                 P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationTemperatureLimits, arg.Context.DeviceTypeId)));
                    break;
                 // pb uses PA_TB1 variables and their own text ids for the two percentage values.
                 // Height, physical value, reliability and temperature reuse the same Level_ and
                 // ElectronicTemperature variable names as the HART branch.
                 case ZalvarenSubDeviceId.BusTypes.pb:
                    // label: Percentage value, value: 1
                    items.Add(new SimulationItem("PA_TB1_SecondaryValue1_Value", "devA_sId_131209_072503", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercent,
                                                 arg.Context.DeviceTypeId), P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId)));
                    // label: Lin.Percentage value, value: 2
                    items.Add(new SimulationItem("PA_TB1_PrimaryValue_Value", "devA_sId_131209_072532", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercent, arg.Context.DeviceTypeId),
                                                 P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId)));
                    items.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value2", "2003", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeight, arg.Context.DeviceTypeId),
                                                 P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeightLimits, arg.Context.DeviceTypeId)));
                    items.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value1", "8", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId),
                                                 P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));
                    items.Add(new SimulationItem("Level_ReliabilityValue_Value", "4654", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationReliability, arg.Context.DeviceTypeId),
                                                 P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationReliabilityLimits, arg.Context.DeviceTypeId)));
                    items.Add(new SimulationItem("ElectronicTemperatureValue_Value", "devB_sId_205", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationTemperature, arg.Context.DeviceTypeId),
                                                 P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationTemperatureLimits, arg.Context.DeviceTypeId)));
                    // label: FB1-Out
                    items.Add(new SimulationItem("PA_FB1_Out_Value", "devA_sId_512", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPaFb1, arg.Context.DeviceTypeId), GetPaFbOutSimulationRange(arg, 1)));
                    // label: FB2-Out
                    items.Add(new SimulationItem("PA_FB2_Out_Value", "devA_sId_513", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPaFb2, arg.Context.DeviceTypeId), GetPaFbOutSimulationRange(arg, 2)));
                    // label: FB3-Out
                    items.Add(new SimulationItem("PA_FB3_Out_Value", "devA_sId_514", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPaFb3, arg.Context.DeviceTypeId), GetPaFbOutSimulationRange(arg, 3)));
                    break;
                // Mirrors the pb branch item for item, swapping the PA_ variable names for FF_
                // ones and the PA range function for GetFfFbOutSimulationRange. Both branches use
                // the same text ids.
                case ZalvarenSubDeviceId.BusTypes.ff:
                    // label: Percentage value, value: 1
                    items.Add(new SimulationItem("FF_TB1_SecondaryValue1_Value", "devA_sId_131209_072503", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercent,
                                                 arg.Context.DeviceTypeId), P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId)));
                    // label: Lin.Percentage value, value: 2
                    items.Add(new SimulationItem("FF_TB1_PrimaryValue_Value", "devA_sId_131209_072532", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercent, arg.Context.DeviceTypeId),
                                                 P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId)));
                    items.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value2", "2003", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeight, arg.Context.DeviceTypeId),
                                                 P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeightLimits, arg.Context.DeviceTypeId)));
                    items.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value1", "8", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId),
                                                 P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));
                    items.Add(new SimulationItem("Level_ReliabilityValue_Value", "4654", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationReliability, arg.Context.DeviceTypeId),
                                                 P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationReliabilityLimits, arg.Context.DeviceTypeId)));
                    items.Add(new SimulationItem("ElectronicTemperatureValue_Value", "devB_sId_205", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationTemperature, arg.Context.DeviceTypeId),
                                                 P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationTemperatureLimits, arg.Context.DeviceTypeId)));
                    // label: FB1-Out
                    items.Add(new SimulationItem("FF_FB1_Out_Value", "devA_sId_512", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationFfFb1, arg.Context.DeviceTypeId), GetFfFbOutSimulationRange(arg, 1)));
                    // label: FB2-Out
                    items.Add(new SimulationItem("FF_FB2_Out_Value", "devA_sId_513", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationFfFb2, arg.Context.DeviceTypeId), GetFfFbOutSimulationRange(arg, 2)));
                    // label: FB3-Out
                    items.Add(new SimulationItem("FF_FB3_Out_Value", "devA_sId_514", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationFfFb3, arg.Context.DeviceTypeId), GetFfFbOutSimulationRange(arg, 3)));
                    break;
            }

            // The ArrayList is copied in insertion order into an array sized exactly to its count.
            // CopyTo succeeds because only SimulationItem instances were added.
            SimulationItem[] simulationitems = new SimulationItem[items.Count];
            items.CopyTo(simulationitems);
            return simulationitems;
        }


        //shows the values to be shown in the simulation monitor area (only).
        //the list item identified simVal.mask is identified using the mask in simVal.directControl
        //this list is also used in the monitor dropdown; check if the mask value list of the simulation mask needs adjustment when some item is added/removed...
        [DtmFunction("Liste für simulierbare Messwerte auf Seite Simulation")]
        [UsedVariables("")]
        [UsedFunctions("CheckHartStandard,CurrentOutput2Visible")]
        [DDExportableList]
        public virtual SelectionList Simulation_MeasuredValueList(DtmMethodArgument arg)
        {
            // Builds the measured-value selection for the simulation page, where values are codes
            // rather than bit masks. The codes differ from DeviceVariableCodeList: here height is
            // 6, reliability 11 and temperature 5, while that list uses 4, 5 and 14.
            SelectionList selItems = new SelectionList();
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = devId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes MeasType = devId.MeasType;

            switch (busType)
            {
                // All three HART variants get the same six unconditional entries (1, 2, 6, 0, 11,
                // 5). Entries 4 and 20 are added through AddExt with a BoolFunction predicate over
                // arg rather than being checked here directly.
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:        // look same menu like 4L
                case ZalvarenSubDeviceId.BusTypes.hart2L2:        // look same menu like 4L
                    //           <!--9, label: Percent, value: 1-->
                    selItems.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
                    //           <!--11, label: Lin.Percent, value: 2-->
                    selItems.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
                    //           <!--2003, label: Height, value: 6-->
                    selItems.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("2003")));
                    //           <!--8, label: Level, value: 0-->
                    selItems.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));
                    //           <!--4654, label: Reliability, value: 11-->
                    selItems.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("4654")));
                    // label: Electronics temperature, value: 5
                    selItems.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("devB_sId_205")));
                    // if CheckHartStandard is true (controlled by mask value 4 in simVal.directControl)
                    //           <!--3502, label: Current output, value: 4-->
                    selItems.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("3502")), new BoolFunction(CheckHartStandard), arg);
                    //if CurrentOutput2Visible is true (controlled by mask value 20 in simVal.directControl)
                    // label: Current 2, value: 20

                    selItems.Items.AddExt(new SelctionListItem("20", arg.Dictionary.Text("devA_sId_111021_162327")), new BoolFunction(CurrentOutput2Visible), arg);
                    break;

                // pb and ff add identical entries in identical order: 0, 1, 2, 6, 11, 5 and then
                // 7, 8 and 9 for the function block outputs. Any change to one branch usually has
                // to be repeated in the other.
                case ZalvarenSubDeviceId.BusTypes.pb:
                    //           <!--8, label: Level, value: 0-->
                    selItems.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));
                    // label: Percentage value, value: 1
                    selItems.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("devA_sId_131209_072503")));
                    // label: Lin.Percentage value, value: 2
                    selItems.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("devA_sId_131209_072532")));
                    //           <!--2003, label: Height, value: 6-->
                    selItems.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("2003")));
                    //           <!--4654, label: Reliability, value: 11-->
                    selItems.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("4654")));
                    // label: Electronics temperature, value: 5
                    selItems.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("devB_sId_205")));
                    // label: FB1-Out, value: 7
                    selItems.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("devA_sId_512")));
                    // label: FB2-Out, value: 8
                    selItems.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("devA_sId_513")));
                    // label: FB3-Out, value: 9
                    selItems.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("devA_sId_514")));
                    break;
                case ZalvarenSubDeviceId.BusTypes.ff:
                    //           <!--8, label: Level, value: 0-->
                    selItems.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));
                    // label: Percentage value, value: 1
                    selItems.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("devA_sId_131209_072503")));
                    // label: Lin.Percentage value, value: 2
                    selItems.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("devA_sId_131209_072532")));
                    //           <!--2003, label: Height, value: 6-->
                    selItems.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("2003")));
                    //           <!--4654, label: Reliability, value: 11-->
                    selItems.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("4654")));
                    // label: Electronics temperature, value: 5
                    selItems.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("devB_sId_205")));
                    // label: FB1-Out, value: 7
                    selItems.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("devA_sId_512")));
                    // label: FB2-Out, value: 8
                    selItems.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("devA_sId_513")));
                    // label: FB3-Out, value: 9
                    selItems.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("devA_sId_514")));
                    break;


            }
            // Every bus type's list, including the empty list for unmatched bus types, goes
            // through FilterVisibleItems with arg.GenerateMaxEnumList before it is returned.
            return selItems.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Returns a comma-separated list of change-counter parameter names. The first four
        /// counters appear in every non-empty result, and the name from
        /// GetParNameEchoStorageComparisonEchoCurveTime_s is always last. The pb check runs before
        /// IsHartDevice, so a pb device gets the PA list even if IsHartDevice would also hold. A
        /// device matching none of the three tests gets the empty string.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsHartDevice")]
        public override string GetChangeCounterList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            if(devId.BusType == ZalvarenSubDeviceId.BusTypes.pb){
                // pb adds the StRev entries of the three PA function blocks and the PA transducer
                // block between the common counters and the echo-curve time name.
                return "ChangeCounterCustomerParameter,ChangeCounterFalseSignalAdministrator,ChangeCounterLinTable,ChangeCounterLabParameter,PA_FB1_StRev_Data,PA_FB2_StRev_Data,PA_FB3_StRev_Data,PA_TB1_StRev_Data," + GetParNameEchoStorageComparisonEchoCurveTime_s();
            }else if (devId.IsHartDevice()){
                return "ChangeCounterCustomerParameter,ChangeCounterFalseSignalAdministrator,ChangeCounterLinTable,ChangeCounterLabParameter," + GetParNameEchoStorageComparisonEchoCurveTime_s();
            }else if (devId.BusType == ZalvarenSubDeviceId.BusTypes.ff){
                // The ff list has the same layout as the pb list, with the FF_ block parameters in
                // place of the PA_ ones.
                return "ChangeCounterCustomerParameter,ChangeCounterFalseSignalAdministrator,ChangeCounterLinTable,ChangeCounterLabParameter,FF_FB1_StRev_Data,FF_FB2_StRev_Data,FF_FB3_StRev_Data,FF_TB1_StRev_Data," + GetParNameEchoStorageComparisonEchoCurveTime_s();
            }else{
                return "";
            }

        }

        /// <summary>
        /// Offers the HART device variable codes 1, 2, 4, 0, 3, 5 and 14 in that order. Their label
        /// text ids are the same ones TrendRecordedValuesTextId and the simulation lists use. Codes
        /// 1 and 2 are the ones CurrentMinMaxAdjVisible accepts.
        /// </summary>
        [DtmFunction("Auswahlmöglichkeit für die HART-Variablen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public override SelectionList DeviceVariableCodeList(DtmMethodArgument arg)
        {
            SelectionList selItems = new SelectionList();
            selItems.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
            selItems.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
            selItems.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("2003")));
            selItems.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));
            selItems.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10")));
            selItems.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("4654")));            
            selItems.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("devB_sId_205")));
            return selItems;
        }

        /// <summary>
        /// Three fixed entries with string values "0" to "2". The list does not depend on the
        /// device type or on any variable.
        /// </summary>
        [DtmFunction("Auswahlmöglichkeit für das verwendete Medium bei Schüttgut")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList MediumSolids(DtmMethodArgument arg)
        {
            SelectionList selItems = new SelectionList();

            selItems.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4513")));
            selItems.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4514")));
            selItems.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4515")));

            return selItems;
        }
    }
}
