/*
 * Supplies Puls- and Flex-specific behaviour to the DTM method framework: mapping measured values,
 * showing Modbus counters, branching and summarising the linearisation wizard, deciding whether
 * the SIL proof test and device test are available, and building and converting the linearisation
 * table. Every method gets a DtmMethodArgument and reads or writes device variables by name
 * through arg.Variables, so the names here must match the device description. Most methods test
 * the device family first and give empty, null or false results for other devices. The only
 * exception is the wizard branch, which hands Flex devices to the base class. The grid, the scaled
 * header and the post-edit converter all get their variable names from LinTableParameterNames, and
 * the order of the out arguments each caller passes decides which name lands in which local.
 */
using System;
using System.Collections;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Helpers for Puls and Flex devices. Anything neither family handles falls through to empty,
    /// null or false results, or to the base class.
    /// </summary>
    public partial class P3PulsFlexFunctions : P3Functions
    {
        /// <summary>
        /// Maps a display selection id to the variable holding that measured value. A Puls device
        /// and a Flex device read the same id differently, so id 0 means Distance on Puls but
        /// Level_PhysicalDistanceAndHeightValues_Value1 on Flex. Returns null for an id the device
        /// family does not list.
        /// </summary>
        InstanceVariable GetMeasuredValueVariable(DtmMethodArgument arg, int selectionId, ZalvarenSubDeviceId.BusTypes busType)
        {
            // Both family checks below use this one id object, so a device that matches both is
            // handled by whichever block returns first.
            ZalvarenSubDeviceId thisDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            
            // A Puls id that has no case here is not returned. It falls through to the Flex check,
            // and the method returns null if the device is not also Flex.
            if (IsPuls(thisDeviceId))
            {
                // Puls maps only ids 0, 1, 2, 4 and 7 to 9. Any other id, such as 3, 5 or 6,
                // leaves this switch without returning.
                switch (selectionId)
                {
                    case 0:
                        // Because the Puls block runs first, a device that passes both family
                        // checks gets the Puls variable for every id listed here, so id 0 gives
                        // Distance rather than the Flex level distance.
                        return arg.Variables.GetVariable("Distance");
                    case 1:
                        return arg.Variables.GetVariable("Percent");
                    case 2:
                        return arg.Variables.GetVariable("LinPercent");
                    case 4:
                        return arg.Variables.GetVariable("Current");
                    case 7:
                        // Ids 7 to 9 are function block outputs. Only the pb bus type reads the PA
                        // block, and every other bus type reads the FF block.
                        if(busType == ZalvarenSubDeviceId.BusTypes.pb) return arg.Variables.GetVariable("PA_FB1_Out_Value");
                        return arg.Variables.GetVariable("FF_FB1_Out_Value");
                    case 8:
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb) return arg.Variables.GetVariable("PA_FB2_Out_Value");
                        return arg.Variables.GetVariable("FF_FB2_Out_Value");
                    case 9:
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb) return arg.Variables.GetVariable("PA_FB3_Out_Value");
                        return arg.Variables.GetVariable("FF_FB3_Out_Value");
                }
            }

            // Flex
            if (IsFlex(thisDeviceId))
            {
                // Flex lists ids 0, 1, 2, 4 to 9, 11 to 15 and 17 to 20. Ids 3, 10 and 16 are not
                // listed and reach the final null. The cases are written out of numeric order, but
                // a switch matches by value, so their order has no effect.
                switch (selectionId)
                {
                    case 13:    // Interface_PhysicalDistanceAndHeightValues
                        return arg.Variables.GetVariable("Interface_PhysicalDistanceAndHeightValues_Value1");
                    case 17:    // Interface_PhysicalDistanceAndHeight_Value2
                        return arg.Variables.GetVariable("Interface_PhysicalDistanceAndHeightValues_Value2");
                    case 14:    // Interface_ProportionalValueAndLinValues
                        return arg.Variables.GetVariable("Interface_ProportionalValueAndLinValues_Value1");
                    case 15:    // Interface_ProportionalValueAndLinValues
                        return arg.Variables.GetVariable("Interface_ProportionalValueAndLinValues_Value2");
                    case 18:    // Interface_ReliabilityValue
                        return arg.Variables.GetVariable("Interface_ReliabilityValue_Value");
                    case 19:    // LayerThicknessValue
                        return arg.Variables.GetVariable("LayerThicknessValue_Value");
                    case 12:    // DielectricityValue
                        return arg.Variables.GetVariable("DielectricityValue_Value");
                    case 0:    // Level_PhysicalDistanceAndHeightValues
                        return arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Value1");
                    case 6:    // Level_PhysicalDistanceAndHeightValues
                        return arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Value2");
                    case 1:    // Level_ProportionalValueAndLinValues
                        return arg.Variables.GetVariable("Level_ProportionalValueAndLinValues_Value1");
                    case 2:    // Level_ProportionalValueAndLinValues
                        return arg.Variables.GetVariable("Level_ProportionalValueAndLinValues_Value2");
                    case 11:    // Level_ReliabilityValue
                        return arg.Variables.GetVariable("Level_ReliabilityValue_Value");
                    case 5:    // ElectronicTemperatureValue
                        return arg.Variables.GetVariable("ElectronicTemperatureValue_Value");
                    case 4:     // Current
                        // Ids 4 and 20 both read current values: id 4 reads the main current and
                        // id 20 the second current.
                        return arg.Variables.GetVariable("MainCurrentValue_Value");
                    case 20:    // Current                        
                        return arg.Variables.GetVariable("SecondCurrent_Value_Value");

                    // These three cases repeat the Puls bus-type rule: pb reads the PA block
                    // outputs and any other bus type reads the FF block outputs.
                    case 7:
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb) return arg.Variables.GetVariable("PA_FB1_Out_Value");
                        return arg.Variables.GetVariable("FF_FB1_Out_Value");
                    case 8:
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb) return arg.Variables.GetVariable("PA_FB2_Out_Value");
                        return arg.Variables.GetVariable("FF_FB2_Out_Value");
                    case 9:
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb) return arg.Variables.GetVariable("PA_FB3_Out_Value");
                        return arg.Variables.GetVariable("FF_FB3_Out_Value");
                }
            }
            // Reached for a device that is neither Puls nor Flex, and for an id the matching
            // family does not list.
            return null;
        }

        /// <summary>
        /// Numbered solids application types for Puls, with explicit values from 0 to 5.
        /// </summary>
        public enum AppTypesSolids
        {
            Silo = 0,
            BunkerBig = 1,
            BunkerFastFilling = 2,
            ProfileRegistrationHeap = 3,
            BreakerMill = 4,
            DemonstrationTest = 5
        }

        /// <summary>
        /// Solids application types for Flex, numbered from 0 separately from AppTypesSolids, so
        /// the same number means a different application in the two enums.
        /// </summary>
        public enum AppTypesSolidsFlex
        {
            Level_Measurement_Metal_Vessel = 0,
            Level_Measurement_Non_Metal_Vessel = 1,
            Demonstration = 2,
        }

        /// <summary>
        /// Each probe group starts at its own base: rods at 0, cables at 100 and coax probes at
        /// 200. Members without an explicit value take the previous value plus one. For example,
        /// Cable_dia_2mm_GW is 101 and Cable_dia_4mm is 117. Adding a member in the middle of a
        /// group shifts every later value in that group.
        /// </summary>
        public enum ProbeTypesFlex
        {
            // Rod
            Rod_dia_8mm             = 0,
            Rod_dia_8mm_hygienic    = 1,
            Rod_dia_10mm_coated     = 2,
            Rod_dia_12mm            = 3,
            Rod_dia_16mm            = 4,
            Rod_dia_16mm_HT         = 5,
            Rod_dia_16mm_HT_Ref     = 6,

            //Cable
            Cable_dia_2mm_CW    = 100,
            Cable_dia_2mm_GW,
            Cable_dia_2mm_CW_HT,
            Cable_dia_2mm_GW_HT,
            Cable_dia_2mm_CW_HT_Ref,
            Cable_dia_2mm_GW_HT_Ref,
            Cable_dia_4mm_GW,
            Cable_dia_4mm_CW,
            Cable_dia_4mm_GW_HT,
            Cable_dia_4mm_CW_HT,
            Cable_dia_4mm_CW_HT_Ref,
            Cable_dia_4mm_GW_HT_Ref,
            Cable_dia_4mm_solids_GW,
            Cable_dia_4mm_coated_GW,
            Cable_dia_6mm_solids_GW,
            Cable_dia_6mm_coated_GW,
            Cable_dia_11mm_coated_GW,
            Cable_dia_4mm,

            // Coax Probes
            Coax_dia_21x8mm     = 200,
            Coax_dia_42x16mm,
            Coax_dia_42x16mm_HT,
            Coax_dia_42x16mm_HT_Ref,
            Coax_dia_21x6mm_HT
        }

        /// <summary>
        /// Each of these three wrappers fixes one pair of counter variable names, OK counter first
        /// and error counter second, and leaves the formatting and status checks to
        /// GetRs484Statistics.
        /// </summary>
        [DtmFunction("Anzeige Modbus RS484 Statistik")]
        [UsedVariables("ModbusCommunicationStatistics_AsciiOkCounter,ModbusCommunicationStatistics_AsciiErrorCounter")]
        [UsedFunctions("")]
        public string GetRs484AsciiStatistics(DtmMethodArgument arg)
        {
            return GetRs484Statistics(arg, "ModbusCommunicationStatistics_AsciiOkCounter", "ModbusCommunicationStatistics_AsciiErrorCounter");
        }

        [DtmFunction("Anzeige Modbus RS484 Statistik")]
        [UsedVariables("ModbusCommunicationStatistics_RtuOkCounter,ModbusCommunicationStatistics_RtuErrorCounter")]
        [UsedFunctions("")]
        public string GetRs485RtuStatistics(DtmMethodArgument arg)
        {
            // Passes the RTU counter pair, in the same OK-then-error order.
            return GetRs484Statistics(arg, "ModbusCommunicationStatistics_RtuOkCounter", "ModbusCommunicationStatistics_RtuErrorCounter");
        }

        [DtmFunction("Anzeige Modbus RS484 Statistik")]
        [UsedVariables("ModbusCommunicationStatistics_LevelmasterOkCounter,ModbusCommunicationStatistics_LevelmasterErrorCounter")]
        [UsedFunctions("")]
        public string GetRs485LevelmasterStatistics(DtmMethodArgument arg)
        {
            // Passes the Levelmaster counter pair, in the same OK-then-error order.
            return GetRs484Statistics(arg, "ModbusCommunicationStatistics_LevelmasterOkCounter", "ModbusCommunicationStatistics_LevelmasterErrorCounter");
        }

        /// <summary>
        /// Builds "label: ok / label error" from two counters. Returns "---" if either variable is
        /// missing or either status is not dsState3, so a partly read pair never shows.
        /// </summary>
        string GetRs484Statistics(DtmMethodArgument arg, string okVariable, string errorVariable)
        {
            // Stays "---" unless both lookups succeed and both statuses pass the check below.
            string sReturn = "---";
            InstanceVariable ok = arg.Variables.GetVariable(okVariable);
            InstanceVariable error = arg.Variables.GetVariable(errorVariable);
            if (ok != null && error != null )
            {
                // Both statuses must be allDataLoaded. A variable that is still default, modified
                // or only partly read keeps the placeholder.
                if (ok.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded && error.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    // Looks both variables up again by name rather than using ok and error. The
                    // result is the same objects unless the variable list changes between the
                    // calls.
                    sReturn = string.Format("{0}: {1} / {2} {3}",
                        arg.Dictionary.Text("Hannes_sId_510"),
                        arg.Variables.GetVariable(okVariable).ValueStr,
                        arg.Dictionary.Text("6451"),
                        arg.Variables.GetVariable(errorVariable).ValueStr);
                }
            }
            return sReturn;
        }

        [DtmFunction("Funktion die bestimmt, welche nächste Assistentenseite betreten wird.")]
        [UsedVariables("")]
        [UsedFunctions("CheckNextPageLinAssistSegments, CheckNextPageLinAssistStLyTank, " +
                       "CheckNextPageLinAssistCalcEmptyDistance, CheckNextPageLinAssistCalcHorizontalTankLevel")]
        public override bool LinAssistBranchAction(DtmMethodArgument arg)
        {
            // Stays false for any page or target not handled below, so an unknown combination
            // never allows a page change.
            bool nextSite = false;
            // A Flex device uses the base class's rules completely, and the switch below runs only
            // for other devices.
            if (IsFlex(arg.Context.DeviceTypeId))
            {
                return base.LinAssistBranchAction(arg);
            }

            // WizardData.Name is the page the wizard is on and ValueToCheck is the page it wants
            // to enter. The result says whether that target may be entered from here.
            switch (arg.WizardData.Name)
            {
                case "LinAssist_Calc_VesselType":
                    {
                        if (("LinAssist_Calc_Segment") == arg.ValueToCheck)
                            nextSite = CheckNextPageLinAssistSegments(arg);

                        // VesselSize is the opposite of Segment. Exactly one of the two targets is
                        // allowed from the vessel-type page.
                        if (("LinAssist_Calc_VesselSize") == arg.ValueToCheck)
                            nextSite = !CheckNextPageLinAssistSegments(arg);

                        break;
                    }
                case "LinAssist_Calc_VesselSize":
                    {
                        if (("LinAssist_Calc_UpperEnd") == arg.ValueToCheck)
                            nextSite = CheckNextPageLinAssistStLyTank(arg);
                        // From the vessel-size page, the fading-out page is always allowed,
                        // whatever the vessel data is.
                        if (("LinAssist_FadingOut") == arg.ValueToCheck)
                            nextSite = true;

                        break;
                    }

                case "LinAssist_FadingOut":
                    {
                        // From the fading-out page, each of the two targets is decided by its own
                        // check, and the two checks are independent of each other.
                        if (("LinAssist_Calc_EmptyDistance") == arg.ValueToCheck)
                            nextSite = CheckNextPageLinAssistCalcEmptyDistance(arg);
                        if (("LinAssist_Calc_HorizontalTankLevel") == arg.ValueToCheck)
                            nextSite = CheckNextPageLinAssistCalcHorizontalTankLevel(arg);

                        break;
                    }
            }

            return nextSite;
        }

        [DtmFunction("Einträge für die Zusammenfassung der Linearisierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public AssistantSummaryItem[] WizzardSummaryLinAssist(DtmMethodArgument arg)
        {
            // The unit codes read from DeviceUnit and from the scaling unit variable are turned
            // into text through this list, which is built from the device type's unit table.
            UnitList unitlist = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // Items are added in display order, so the order of the Add calls below is the order
            // the summary shows.
            ArrayList list = new ArrayList();
            
            #region Gerät
            AssistantSummaryItem summaryItem = new AssistantSummaryItem();
            summaryItem.ItemType = AssistantSummaryItem.SummaryType.Caption;
            summaryItem.Label = arg.Dictionary.Text("3501"); 
            list.Add(summaryItem);

            // The device-unit digit count is used for both the 100% and 0% values, so the two show
            // the same precision.
            int digits = FormatInfoDeviceUnit(arg);
            // The device unit text is appended to both fill-level values below, so the 100% and 0%
            // lines always show the same unit.
            string physUnitStr = unitlist.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);

            summaryItem = new AssistantSummaryItem();
            summaryItem.ItemType = AssistantSummaryItem.SummaryType.Value;
            summaryItem.Label = arg.Dictionary.Text("Dieter_sId_205"); // Bei 100% Füllhöhe
            // The value comes from whichever variable GetParNameMaxPhysicalValue names, formatted
            // with the device-unit digits worked out above.
            summaryItem.Value = GetFormatedValue(arg.Variables.GetVariable(GetParNameMaxPhysicalValue(arg)).ValueDbl, digits) + " " + physUnitStr;
            list.Add(summaryItem);

            summaryItem = new AssistantSummaryItem();
            summaryItem.ItemType = AssistantSummaryItem.SummaryType.Value;
            summaryItem.Label = arg.Dictionary.Text("Dieter_sId_206"); // Bei 0% Füllhöhe
            summaryItem.Value = GetFormatedValue(arg.Variables.GetVariable(GetParNameMinPhysicalValue(arg)).ValueDbl, digits) + " " + physUnitStr;
            list.Add(summaryItem);

            summaryItem = new AssistantSummaryItem();
            summaryItem.ItemType = AssistantSummaryItem.SummaryType.Caption;
            summaryItem.Label = arg.Dictionary.Text("3904"); // Skalierung
            list.Add(summaryItem);

            summaryItem = new AssistantSummaryItem();
            summaryItem.ItemType = AssistantSummaryItem.SummaryType.Value;
            summaryItem.Label = arg.Dictionary.Text("2607"); // Einheit
            // The scaling unit code is resolved through the same unit list as the device unit.
            summaryItem.Value = unitlist.Unit(arg.Variables.GetVariable(GetParNameScalingUnit(arg)).ValueInt);
            list.Add(summaryItem);

            summaryItem = new AssistantSummaryItem();
            summaryItem.ItemType = AssistantSummaryItem.SummaryType.Value;
            summaryItem.Label = arg.Dictionary.Text("4616"); // Anzeigeformat
            // par is looked up with the same name that is passed to FormattedVariableValue, and
            // the par variable is reused for the upper and lower limits below.
            Parameter par = arg.ParameterList.Items.GetItemByName(GetParNameScalingFormat(arg));
            summaryItem.Value = DocumentationUtil.FormattedVariableValue(GetParNameScalingFormat(arg), arg.Context,
                arg.Variables, par, arg.Dictionary, arg.BlockNo);
            list.Add(summaryItem);

            summaryItem = new AssistantSummaryItem();
            summaryItem.ItemType = AssistantSummaryItem.SummaryType.Value;
            summaryItem.Label = arg.Dictionary.Text("2624");                        // Obergrenze

            par = arg.ParameterList.Items.GetItemByName(GetParNameMaxScale(arg));
            summaryItem.Value = DocumentationUtil.FormattedVariableValue(GetParNameMaxScale(arg), arg.Context,
                arg.Variables, par, arg.Dictionary, arg.BlockNo);
            list.Add(summaryItem);

            summaryItem = new AssistantSummaryItem();
            summaryItem.ItemType = AssistantSummaryItem.SummaryType.Value;
            summaryItem.Label = arg.Dictionary.Text("2623");                        // Untergrenze

            par = arg.ParameterList.Items.GetItemByName(GetParNameMinScale(arg));
            summaryItem.Value = DocumentationUtil.FormattedVariableValue(GetParNameMinScale(arg), arg.Context,
                arg.Variables, par, arg.Dictionary, arg.BlockNo);
            list.Add(summaryItem);
            #endregion

            // The ArrayList holds objects, so it is copied into a typed array of exactly
            // list.Count entries before it is returned.
            AssistantSummaryItem[] summary = new AssistantSummaryItem[list.Count];
            list.CopyTo(summary);
            return summary;
        }

        [DtmFunction("Funktion: SIL Wiederholungsprüfung erstellen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool SILProofTestFunctionAvailable(DtmMethodArgument arg)
        {
            // The Puls test comes first, so a Puls device never gets the SIL proof test, even if
            // it also passes the Flex test.
            ZalvarenSubDeviceId thisDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            if (IsPuls(thisDeviceId))
            {
                return false;
            }

            // A Flex device needs both SIL capability and an online connection, and either one
            // failing gives false.
            if (IsFlex(thisDeviceId))
                return IsSIL(arg) && IsOnline(arg);

            return false;
        }

        [DtmFunction("Funktion: Gerätetest erstellen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DeviceTestFunctionAvailable(DtmMethodArgument arg)
        {
            // Unlike the SIL proof test, this checks no device family: any device that is online
            // gets the device test.
            return IsOnline(arg);
        }

        [DtmFunction("Daten für Anzeige der Linearisierung im Tabellen-Control")]
        [UsedVariables("MaxScaledValue, MinScaledValue,ScalingFormat,AdjustMaxPhysical,AdjustMinPhysical")]
        [UsedFunctions("")]
        public TableValues GetLinTableGridValues(DtmMethodArgument arg)
        {
            string maxPhysicalValueName;
            string minPhysicalValueName;
            string maxPhysicalValueAdjName;
            string minPhysicalValueAdjName;
            string scalingFormatName;
            string scalingUnitName;
            // The min names are passed before the max names here. GetLinTableScaledHeader passes
            // them the other way round, so the caller's order decides which name ends up in which
            // variable.
            LinTableParameterNames(arg, out minPhysicalValueName, out maxPhysicalValueName,
                           out maxPhysicalValueAdjName, out minPhysicalValueAdjName, out scalingFormatName, out scalingUnitName);

            // Only Puls devices get a grid, and every other device receives null.
            if (IsPuls(arg.Context.DeviceTypeId))
            {
                // LinTabX and LinTabY must be array variables, because a non-array variable makes
                // these casts throw InvalidCastException.
                InstanceVariableArray arrayX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
                InstanceVariableArray arrayY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");
                // The min and max names hold the scaling range that is used for the scaled column
                // below.
                double minRange = arg.Variables.GetVariable(minPhysicalValueName).ValueDbl;
                double maxRange = arg.Variables.GetVariable(maxPhysicalValueName).ValueDbl;
                int digits = arg.Variables.GetVariable(scalingFormatName).ValueInt;
                // The adjusted min and max give the measurement span that is used for the height
                // column.
                double measurementMax = arg.Variables.GetVariable(maxPhysicalValueAdjName).ValueDbl;
                double measurementMin = arg.Variables.GetVariable(minPhysicalValueAdjName).ValueDbl;
                double measurementRange = measurementMax - measurementMin;
                double scalingRange = maxRange - minRange;
                // Builds a fixed-decimal format from the digit count. For example, 2 digits give
                // "0.00", which shows 3.14159 as "3.14". The count must not be negative, because
                // new string throws for a negative length.
                string formatStringPhysical = "0." + new string('0', digits);
                // The height column uses the device-unit digit count, so it shows the same
                // precision as the other device-unit values.
                string formatStringScaled = "0." + new string('0', FormatInfoDeviceUnit(arg));
                // This is the first TableValues argument, and the code below fills exactly five
                // columns, indexes 0 to 4.
                int maxrows = 5;
                int rows = 0;

                // The table ends at the first X value at or above 100, and that row is kept.
                // Example: X = 0, 50, 100, 20 gives 3 rows. If no X reaches 100, every entry is
                // shown.
                for (int i = 0; i < arrayX.Variables.Count; i++)
                {
                    double val = arrayX.Variables["LinTabX" + i.ToString("")].ValueDbl;
                    rows = i + 1;
                    if (val >= 100)
                    {
                        break;
                    }

                }
                // With an empty LinTabX array, rows stays 0 and the grid has no rows.
                TableValues values = new TableValues(maxrows, rows);
                for (int i = 0; i < rows; i++)
                {
                    // Entries are looked up by the name LinTabX followed by the index. LinTabY is
                    // read with the same index, so it must have at least as many entries as rows.
                    InstanceVariable variableX = arrayX.Variables["LinTabX" + i.ToString("")];
                    // Height is the X percent applied to the adjusted measurement span, not offset
                    // by its minimum. Example: X = 50 and a span of 2 to 10 gives 4, not 6.
                    double height = (variableX.ValueDbl / 100.0) * measurementRange;
                    // Column 0 shows a row number that starts at 1.
                    values.TableCols[0].TableRows[i] = new TableCell() { Text = string.Format("{0}", i + 1) };
                    // Column 1 shows the raw X percent with two decimals. Its flags mark a cell as
                    // changed when Modified is nonzero, as default data, or as invalid only when
                    // the status is invalidModified.
                    values.TableCols[1].TableRows[i] =
                        new TableCell()
                        {
                            Text = string.Format("{0:0.00}", variableX.ValueDbl),
                            IsChanged = variableX.Modified != 0,
                            IsDefault = variableX.Status == InstanceVariables.InstanceDataStatusTypes.defaultData,
                            IsValid = (variableX.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified)
                        };

                    InstanceVariable variableY = arrayY.Variables["LinTabY" + i.ToString("")];

                    // Column 2 shows the raw Y percent, with the same two-decimal format and flag
                    // rules as the X column.
                    values.TableCols[2].TableRows[i] =
                        new TableCell()
                        {
                            Text = string.Format("{0:0.00}", variableY.ValueDbl),
                            IsChanged = variableY.Modified != 0,
                            IsDefault = variableY.Status == InstanceVariables.InstanceDataStatusTypes.defaultData,
                            IsValid = (variableY.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified)
                        };

                    // Maps the Y percent onto the scaling range. Example: min 0, max 200 and Y =
                    // 25 gives 50.
                    double scaled = minRange + scalingRange * variableY.ValueDbl / 100.0;

                    // Column 3 shows the height worked out from X but takes its changed, default
                    // and valid flags from the Y entry, as column 4 does.
                    values.TableCols[3].TableRows[i] =
                        new TableCell()
                        {
                            Text = height.ToString(formatStringScaled) ?? "",
                            IsChanged = variableY.Modified != 0,
                            IsDefault = variableY.Status == InstanceVariables.InstanceDataStatusTypes.defaultData,
                            IsValid = (variableY.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified)

                        };
                    // Column 4 shows the scaled value with the number of digits read from the
                    // scaling format variable.
                    values.TableCols[4].TableRows[i] =
                       new TableCell()
                       {
                           Text = scaled.ToString(formatStringPhysical) ?? "",
                           IsChanged = variableY.Modified != 0,
                           IsDefault = variableY.Status == InstanceVariables.InstanceDataStatusTypes.defaultData,
                           IsValid = (variableY.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified)
                       };
                }
                return values;
            }

            return null;
        }

        [DtmFunction("Linearisierung Spaltenüberschrift Füllhöhe")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public string GetLinTableHeightHeader(DtmMethodArgument arg)
        {
            // Only Puls devices get a header. Others get an empty string.
            if (IsPuls(arg.Context.DeviceTypeId))
            {
                int unit = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                UnitList unitlist = new UnitList(arg.Context.TypeData.UnitTableSelection);
                // The header is the dictionary text followed by the device unit in square
                // brackets.
                return arg.Dictionary.Text("2003") + " [" + unitlist.Unit(unit) + "]";
            }
            return "";
        }

        [DtmFunction("Linearisierung Spaltenüberschrift Skaliert")]
        [UsedVariables("ScalingUnitSel")]
        [UsedFunctions("")]
        public string GetLinTableScaledHeader(DtmMethodArgument arg)
        {
            string maxPhysicalValueName;
            string minPhysicalValueName;
            string maxPhysicalValueAdjName;
            string minPhysicalValueAdjName;
            string scalingFormatName;
            string scalingUnitName;
            // Only scalingUnitName is read below, so the order in which this call receives the min
            // and max names does not change the result.
            LinTableParameterNames(arg, out maxPhysicalValueName, out minPhysicalValueName,
                           out maxPhysicalValueAdjName, out minPhysicalValueAdjName, out scalingFormatName, out scalingUnitName);
            if (IsPuls(arg.Context.DeviceTypeId))
            {
                int unit = arg.Variables.GetVariable(scalingUnitName).ValueInt;
                UnitList unitlist = new UnitList(arg.Context.TypeData.UnitTableSelection);
                // The scaled header is the dictionary text followed by the scaling unit in square
                // brackets. Non-Puls devices get an empty string.
                return arg.Dictionary.Text("10") + " [" + unitlist.Unit(unit) + "]";
            }
            return "";
        }

        [DtmFunction("Umrechnung Prozent <-> Skaliert")]
        [UsedVariables("GenericTableLinTableEditMode,GenericTableLtPercent,GenericTableLtLinPercent,MinScaledValue,MaxScaledValue,AdjustMinPhysical,AdjustMaxPhysical")]
        [UsedFunctions("")]
        public void PostEditGenericTableLinTableEdit(DtmMethodArgument arg)
        {
            string maxPhysicalValueName;
            string minPhysicalValueName;
            string maxPhysicalValueAdjName;
            string minPhysicalValueAdjName;
            string scalingFormatName;
            string scalingUnitName;
            LinTableParameterNames(arg, out minPhysicalValueName, out maxPhysicalValueName,
                           out maxPhysicalValueAdjName, out minPhysicalValueAdjName, out scalingFormatName, out scalingUnitName);
            // Only Puls devices are converted, and for others the method changes nothing.
            if (IsPuls(arg.Context.DeviceTypeId))
            {
                // Edit mode 0 derives height and scaled from the two percents. Any other mode
                // value takes the reverse path and derives the percents from height and scaled.
                if (arg.Variables.GetVariable("GenericTableLinTableEditMode").ValueInt == 0)
                {
                    double percent = arg.Variables.GetVariable("GenericTableLtPercent").ValueDbl;
                    double linPercent = arg.Variables.GetVariable("GenericTableLtLinPercent").ValueDbl;
                    double minRange = arg.Variables.GetVariable(minPhysicalValueName).ValueDbl;
                    double maxRange = arg.Variables.GetVariable(maxPhysicalValueName).ValueDbl;
                    double measurementMax = arg.Variables.GetVariable(maxPhysicalValueAdjName).ValueDbl;
                    double measurementMin = arg.Variables.GetVariable(minPhysicalValueAdjName).ValueDbl;

                    // Height is the plain percent of the adjusted span. For example, a span of 2
                    // to 10 and 50 percent give 4.
                    arg.Variables.GetVariable("GenericTableLtHeight").ValueDbl = ((measurementMax - measurementMin) * percent) / 100.0;
                    // Scaled maps the linearised percent onto the scaling range. For example, min
                    // 0, max 200 and 25 percent give 50.
                    arg.Variables.GetVariable("GenericTableLtScaled").ValueDbl = minRange + (((maxRange - minRange) * linPercent) / 100.0);
                }
                else
                {

                    // The reverse path reads every value as float and does its arithmetic in float
                    // precision.
                    float percent = arg.Variables.GetVariable("GenericTableLtPercent").ValueFloat;
                    float linPercent = arg.Variables.GetVariable("GenericTableLtLinPercent").ValueFloat;
                    float minRange = arg.Variables.GetVariable(minPhysicalValueName).ValueFloat;
                    float maxRange = arg.Variables.GetVariable(maxPhysicalValueName).ValueFloat;
                    float measurementMax = arg.Variables.GetVariable(maxPhysicalValueAdjName).ValueFloat;
                    float measurementMin = arg.Variables.GetVariable(minPhysicalValueAdjName).ValueFloat;

                    // The back-conversion divides by both spans, so it runs only when both are
                    // positive. Otherwise the percents read in above are written back as they
                    // were.
                    if (maxRange - minRange > 0 && measurementMax - measurementMin > 0)
                    { 
                        float height = arg.Variables.GetVariable("GenericTableLtHeight").ValueFloat;
                        float scaled = arg.Variables.GetVariable("GenericTableLtScaled").ValueFloat;

                        // The linearised percent is clamped to the range -110 to 110. The plain
                        // percent is not clamped.
                        linPercent = Math.Max(-110, Math.Min(110, ((scaled - minRange) / (maxRange - minRange)) * 100));
                        // For example, height 4 over an adjusted span of 2 to 10, which is 8,
                        // gives 50 percent.
                        percent = ((height) / (measurementMax - measurementMin)) * 100;
                    }

                    // Both percents are always written back, either recomputed or unchanged from
                    // what was read. The float values are widened to double when they are stored.
                    arg.Variables.GetVariable("GenericTableLtPercent").ValueDbl = percent;
                    arg.Variables.GetVariable("GenericTableLtLinPercent").ValueDbl = linPercent;

                }
            }
        }
    }
}
