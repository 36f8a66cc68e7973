/*
 * Handlers for a linearisation assistant on a pressure device, plus a summary of its settings.
 * Pre-page handlers copy current device or adjustment values into the assistant's variables.
 * Post-page handlers write the user's choices back. Post-edit handlers check entered values
 * against limits. Most handlers that touch the linearisation table build their own
 * LinTabManagerBar, fill it from arg.Variables with InitLinTabManager, change it, and then, in the
 * post-page handlers, store it with SaveLinTabManager. All state is shared only through
 * arg.Variables. A false return comes with a message in arg.OutParameter in most cases.
 */
using System.Collections;
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3BarFunctions : P3Functions
    {
        #region Linearisierung P3
        #region Assistent P3

        /// <summary>
        /// Builds the summary as an ordered list of caption and value rows: device and density
        /// units, vessel geometry, the 0 %/100 % positions and then scaling rows. The scaling rows
        /// differ between HART/Modbus devices and all others. The common part adds 13 rows. The
        /// HART/Modbus branch adds 4 more, giving 17, and the other branch adds 8 more, giving 21.
        /// </summary>
        [DtmFunctionAttribute("Zusammenfassung des Linearisierungsassistenten")]
        [UsedVariables("DeviceUnits_DensityUnit,LinearizationAdjustUnit," +
            "ConfigLevelMeasuring_DensityConfigValue,LinarizationCurve_SensorZeroToVesselTopDistance, LinarizationCurve_VesselHeight")]
        [UsedFunctions("GetParNameDeviceUnit,GetParNameMaxPhysicalValue,GetParNameMinPhysicalValue,FormatInfoDeviceUnit,GetParNameScalingUnit,GetParNameScalingFormat,GetParNameMinScale,GetParNameMaxScale,PA_FB1_PvScaleUnit,GetParNamePAFB1ChannelData,GetParNamePAFB1PVscaleLoScale,GetParNamePAFB1PVScaleHiScale,GetParNamePAFB1LinType,")]
        public override AssistantSummaryItem[] LinAssistentWizzardSummary(DtmMethodArgument arg)
        {
            // Translates the integer unit codes held in variables into display strings, using the
            // unit table selected for this device type.
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // Length unit for every distance row: zero distance, vessel height and both position
            // rows.
            string distUnit = unitList.Unit(arg.Variables.GetVariable(GetParNameDeviceUnit()).ValueInt);
            string densUnit = unitList.Unit(arg.Variables.GetVariable("DeviceUnits_DensityUnit").ValueInt);
            // Decimal count for the length values only; the density config value below uses a
            // fixed 3 decimals.
            int decimalpoints = FormatInfoDeviceUnit(arg);
            // The order of the Add calls is the order of rows in the returned array.
            ArrayList arList = new ArrayList();
            AssistantSummaryItem lbl;
            lbl = new AssistantSummaryItem();
            lbl.ItemType = AssistantSummaryItem.SummaryType.Caption;
            lbl.Label = arg.Dictionary.Text("2906");
            arList.Add(lbl);
            lbl = new AssistantSummaryItem();
            lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
            lbl.Label = arg.Dictionary.Text("author1_sId_130523_074459"); //Einheit
            // Reads DeviceUnits_PhysicalValueUnit, not the device unit behind distUnit, so the two
            // can show different units.
            lbl.Value = unitList.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
            arList.Add(lbl);
            lbl = new AssistantSummaryItem();
            lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
            lbl.Label = arg.Dictionary.Text("1104"); //Messstoffdichte
            // This row shows only the density unit; the numeric density follows in the next row.
            lbl.Value = densUnit;
            arList.Add(lbl);
            lbl = new AssistantSummaryItem();
            lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
            lbl.Label = arg.Dictionary.Text("author1_sId_130529_130904"); //Konfigurationswert ...
            lbl.Value = GetFormatedValue(arg.Variables.GetVariable("ConfigLevelMeasuring_DensityConfigValue").ValueDbl, 3) + " " + densUnit;
            arList.Add(lbl);

            lbl = new AssistantSummaryItem();
            lbl.ItemType = AssistantSummaryItem.SummaryType.Caption;
            lbl.Label = arg.Dictionary.Text("author2_sId_121114_160359");
            arList.Add(lbl);
            lbl = new AssistantSummaryItem();
            lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
            lbl.Label = arg.Dictionary.Text("author1_sId_130319_112538"); //NullPunktDist
            lbl.Value = GetFormatedValue(arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl, decimalpoints) + " " + distUnit;
            arList.Add(lbl);
            lbl = new AssistantSummaryItem();
            lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
            lbl.Label = arg.Dictionary.Text("author1_sId_130319_114939"); //DistanceVesselTop
            lbl.Value = GetFormatedValue(arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl, decimalpoints) + " " + distUnit;
            arList.Add(lbl);

            lbl = new AssistantSummaryItem();
            lbl.ItemType = AssistantSummaryItem.SummaryType.Caption;
            lbl.Label = arg.Dictionary.Text("3501");
            arList.Add(lbl);
            lbl = new AssistantSummaryItem();
            lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
            lbl.Label = arg.Dictionary.Text("e24");
            // A fixed "100 %" label row, paired with the next row, which gives the matching
            // position.
            lbl.Value = "100 %";
            arList.Add(lbl);
            lbl = new AssistantSummaryItem();
            lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
            lbl.Label = arg.Dictionary.Text("author1_sId_130611_103650"); //100% Position in
            // The position variable's name comes from GetParNameMaxPhysicalValue, so the variable
            // read depends on arg.
            lbl.Value = GetFormatedValue(arg.Variables.GetVariable(GetParNameMaxPhysicalValue(arg)).ValueDbl, decimalpoints) + " " + distUnit;
            arList.Add(lbl);
            lbl = new AssistantSummaryItem();
            lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
            lbl.Label = arg.Dictionary.Text("e23");
            lbl.Value = "0 %";
            arList.Add(lbl);
            lbl = new AssistantSummaryItem();
            lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
            lbl.Label = arg.Dictionary.Text("author1_sId_130611_103304"); //0% Position in
            lbl.Value = GetFormatedValue(arg.Variables.GetVariable(GetParNameMinPhysicalValue(arg)).ValueDbl, decimalpoints) + " " + distUnit;
            arList.Add(lbl);

            lbl = new AssistantSummaryItem();
            lbl.ItemType = AssistantSummaryItem.SummaryType.Caption;
            lbl.Label = arg.Dictionary.Text("3904"); //Skalierung
            arList.Add(lbl);
            // HART and Modbus devices show scaling values read as doubles and formatted. The else
            // branch reads the same scaling variables as raw strings and adds the analog-input
            // block rows.
            if (IsHart(arg) || IsModbus(arg))
            {
                string hartDistUnit = unitList.Unit(arg.Variables.GetVariable(GetParNameScalingUnit(arg)).ValueInt);
                // Builds a .NET custom format from the scaling decimals. For example,
                // ScalingFormat 2 gives "0.00", so 12.5 prints as "12.50". A negative ValueInt
                // makes new string throw ArgumentOutOfRangeException.
                string pvUnitFormat = "0." + new string('0', arg.Variables.GetVariable(GetParNameScalingFormat(arg)).ValueInt);
                lbl = new AssistantSummaryItem();
                lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
                lbl.Label = arg.Dictionary.Text("2607"); //Einheit
                lbl.Value = hartDistUnit;
                arList.Add(lbl);

                lbl = new AssistantSummaryItem();
                lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
                lbl.Label = arg.Dictionary.Text("4616"); //Anzeige - Format
                // The display format is shown as text with '#' placeholders (2 gives "#.##"); it
                // is not used to format anything here.
                lbl.Value = "#." + new string('#', arg.Variables.GetVariable(GetParNameScalingFormat(arg)).ValueInt);
                arList.Add(lbl);

                lbl = new AssistantSummaryItem();
                lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
                lbl.Label = arg.Dictionary.Text("2623"); //Messbereich 0 %
                // ToString(format) uses the current culture, so the decimal separator follows the
                // user's settings.
                lbl.Value = arg.Variables.GetVariable(GetParNameMinScale(arg)).ValueDbl.ToString(pvUnitFormat) + " " + hartDistUnit;
                arList.Add(lbl);
                lbl = new AssistantSummaryItem();
                lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
                lbl.Label = arg.Dictionary.Text("2624"); //Messbereich 100 %
                lbl.Value = arg.Variables.GetVariable(GetParNameMaxScale(arg)).ValueDbl.ToString(pvUnitFormat) + " " + hartDistUnit;
                arList.Add(lbl);
            }
            else
            {
                // distUnitAI labels the analog-input block's low/high scale. hartDistUnit labels
                // the device's own scaling rows below.
                string distUnitAI = unitList.Unit(PA_FB1_PvScaleUnit(arg));
                string hartDistUnit = unitList.Unit(arg.Variables.GetVariable(GetParNameScalingUnit(arg)).ValueInt);	
                lbl = new AssistantSummaryItem();
                lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
                lbl.Label = arg.Dictionary.Text("3903"); //AI Kanal
                // Shows the channel as the formatted display text of its variable rather than its
                // raw number.
                lbl.Value = DocumentationUtil.FormattedVariableValue(GetParNamePAFB1ChannelData(), arg);
                arList.Add(lbl);
                lbl = new AssistantSummaryItem();
                lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
                lbl.Label = arg.Dictionary.Text("2227"); //4 mA Messwert
                // ValueStr is shown as stored, with no decimal formatting, unlike the HART branch.
                lbl.Value = arg.Variables.GetVariable(GetParNamePAFB1PVscaleLoScale()).ValueStr + " " + distUnitAI;
                arList.Add(lbl);
                lbl = new AssistantSummaryItem();
                lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
                lbl.Label = arg.Dictionary.Text("2228"); ; //20 mA Messwert
                lbl.Value = arg.Variables.GetVariable(GetParNamePAFB1PVScaleHiScale()).ValueStr + " " + distUnitAI;
                arList.Add(lbl);
                lbl = new AssistantSummaryItem();
                lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
                lbl.Label = arg.Dictionary.Text("author1_sId_320"); //Übertragungsfunktion
                lbl.Value = DocumentationUtil.FormattedVariableValue(GetParNamePAFB1LinType(), arg);
                arList.Add(lbl);

                lbl = new AssistantSummaryItem();
                lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
                lbl.Label = arg.Dictionary.Text("author1_sId_319"); //PV-Label
                lbl.Value = hartDistUnit;
                arList.Add(lbl);
                lbl = new AssistantSummaryItem();
                lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
                lbl.Label = arg.Dictionary.Text("4616"); //Anzeige - Format
                lbl.Value = "#." + new string('#', arg.Variables.GetVariable(GetParNameScalingFormat(arg)).ValueInt);
                arList.Add(lbl);
                lbl = new AssistantSummaryItem();
                lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
                lbl.Label = arg.Dictionary.Text("2229"); //Messbereich 0 %
                // Same scaling variables as the HART branch, but read as strings, so the decimals
                // come from the stored text.
                lbl.Value = arg.Variables.GetVariable(GetParNameMinScale(arg)).ValueStr + " " + hartDistUnit;
                arList.Add(lbl);
                lbl = new AssistantSummaryItem();
                lbl.ItemType = AssistantSummaryItem.SummaryType.Value;
                lbl.Label = arg.Dictionary.Text("2230"); ; //Messbereich 100 %
                lbl.Value = arg.Variables.GetVariable(GetParNameMaxScale(arg)).ValueStr + " " + hartDistUnit;
                arList.Add(lbl);
            }
            // Copies the untyped list into the typed array the caller expects; its length equals
            // the number of Add calls in the branch taken.
            AssistantSummaryItem[] asi = new AssistantSummaryItem[arList.Count];
            arList.CopyTo(asi);
            return asi;
        }

        /// <summary>
        /// Pre-S301:
        /// </summary>
        [DtmFunctionAttribute("Die Abgleicheinheit muss für den Berechnungsassistenten auf eine Längeneinheit geändert werden")]
        [UsedVariables("LinAssistentMeasuredVariable,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("")]
        public bool PrePageLinAssistentMeasuredVariable(DtmMethodArgument arg)
        {
            // Seeds the assistant's adjust unit with the current physical value unit, so the page
            // opens on the unit in use. PostPageLinAssistentMeasuredVariable writes the chosen
            // unit back.
            arg.Variables.GetVariable("LinearizationAdjustUnit").ValueInt = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
            return true;
        }

        /// <summary>
        /// Pre-S302:
        /// </summary>
        [DtmFunctionAttribute("Die Leerdistanz aus den aktuellen Abgleichwerten übernehmen")]
        [UsedVariables("LinAssist_SocketCorrection")]
        [UsedFunctions("")]
        public bool PrePageLinAssistentSocketCorrection(DtmMethodArgument arg)
        {
            // The manager is filled from the current variables only to read the present socket
            // height; nothing is saved here.
            LinTabManagerBar ltm = new LinTabManagerBar();
            InitLinTabManager(arg, ltm);
            // The socket height of the current table becomes the starting value that the user
            // edits.
            arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl = ltm.SocketH;
            return true;
        }

        /// <summary>
        /// Pre-S303:
        /// </summary>
        [DtmFunctionAttribute("Vorauswahl der Skalierungseinheit festlegen")]
        [UsedVariables("LinAssistentMode,LinAsssistentScalingUnit")]
        [UsedFunctions("GetParNameScalingUnit")]
        public bool PrePageLinAssistentScaling(DtmMethodArgument arg)
        {
            // Only HART and Modbus devices get a preselection; for others LinAsssistentScalingUnit
            // is left as it was.
            if (IsHart(arg) || IsModbus(arg))
            {
                // The current scaling unit is kept only if it appears in the assistant's list of
                // allowed units.
                int currentScalingUnit = arg.Variables.GetVariable(GetParNameScalingUnit(arg)).ValueInt;
                int validatedScalingUnit = 0;
                SelectionList availableUnitsList = LinAsssistentScalingUnitList(arg);
                // The loop does not stop at a match, but every match sets the same value, so the
                // result does not depend on list order.
                foreach (SelctionListItem availableUnit in availableUnitsList.Items)
                {
                    if (availableUnit.NumValue == currentScalingUnit)
                        validatedScalingUnit = currentScalingUnit;
                }
                // Zero means no match was found, and also results when the current unit is itself
                // 0.
                if (validatedScalingUnit == 0)
                {
                    // For assistant modes 0, 1 and 2, the fallback is unit code 41. Any other mode
                    // leaves the value at 0.
                    int linAssistentMode = arg.Variables.GetVariable("LinAssistentMode").ValueInt;
                    switch (linAssistentMode)
                    {
                        case 0:
                        case 1:
                        case 2:
                            validatedScalingUnit = 41;
                            break;
                    }
                }
                // May write 0 when the mode is outside 0..2 and the current unit is not in the
                // list.
                arg.Variables.GetVariable("LinAsssistentScalingUnit").ValueInt = validatedScalingUnit;
            }
            return true;
        }

        /// <summary>
        /// Pre-S307:
        /// </summary>
        [DtmFunctionAttribute("Die Ausblendbereiche aus den aktuellen Abgleichwerten übernehmen")]
        [UsedVariables("LinAssistentFadeOutRangeH1,LinAssistentFadeOutRangeH2")]
        [UsedFunctions("GetLinAssistentFadingOutVol")]
        public bool PrePageFadingOutRange(DtmMethodArgument arg)
        {
            // If the device has no H1 variable, the handler returns false before reading or
            // changing anything.
            if (!arg.Variables.Exists("LinAssistentFadeOutRangeH1"))
                return false;
            LinTabManagerBar ltm = new LinTabManagerBar();
            InitLinTabManager(arg, ltm);
            // H1 is the gap between the 100 % adjustment and the vessel top, floored at 0. For
            // example, VesselH 10 and Adj100 8 give 2, while Adj100 12 gives 0.
            arg.Variables.GetVariable("LinAssistentFadeOutRangeH1").ValueDbl = Math.Max(ltm.VesselH - ltm.Adj100FromVesselBottom, 0);
            // H2 is the 0 % adjustment height above the vessel bottom, floored at 0, so -0.5
            // becomes 0.
            arg.Variables.GetVariable("LinAssistentFadeOutRangeH2").ValueDbl = Math.Max(ltm.Adj0FromVesselBottom, 0);
            // The volume lookup gets the unfloored Adj0FromVesselBottom, not the floored value
            // just stored in H2.
            GetLinAssistentFadingOutVol(arg, ltm, ltm.Adj0FromVesselBottom);
            return true;
        }
        #endregion

        #region Auslesen des ausgewählten Assistenten
        /// <summary>
        /// POST S300: Check Wizard Mode
        /// </summary>
        [DtmFunctionAttribute("Assistenten-Auswahl prüfen")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("")]
        public bool PostPageLinAssistentModeSelectionP3(DtmMethodArgument arg)
        {
            // Application value 5 is rejected with a dictionary message; every other value passes.
            int applicationMode = arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
            if (applicationMode == 5)
            {
                arg.OutParameter = arg.Dictionary.Text("Author1_sId_150113_160546");
                return false;
            }
            else
                return true;
        }

        #endregion

        #region Assistenten übernehmen
        /// <summary>
        /// Post-S301:
        /// </summary>
        [DtmFunctionAttribute("Die Abgleicheinheit muss für den Berechnungsassistenten auf eine Längeneinheit geändert werden")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit,LinAssistentMeasuredVariable")]
        [UsedFunctions("")]
        public bool PostPageLinAssistentMeasuredVariable(DtmMethodArgument arg)
        {
            bool ret = true;
            // The chosen adjust unit is written to the device unit before the check, so
            // IsDistanceUnit tests the new unit. The write remains even when the check fails.
            arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").SetOfflineValue(arg.Variables.GetVariable("LinearizationAdjustUnit").ValueInt);
            // A separate instance runs the unit check, which reads only from arg.
            P3BarFunctions p3bf = new P3BarFunctions();
            if(p3bf.IsDistanceUnit(arg))
            {
                LinTabManagerBar ltm = new LinTabManagerBar();
                InitLinTabManager(arg, ltm);
                ret = true;
            }
            else
            {
                // A unit that is not a length is refused, and message 8057 is put into
                // OutParameter.
                ret = false;
                arg.OutParameter = arg.Dictionary.Text("8057");
            }
            return ret;
        }

        /// <summary>
        /// Post-S303:
        /// </summary>
        [DtmFunctionAttribute("Die Skalierungseinheit aus dem lokalen Parameter übernehmen")]
        [UsedVariables("LinAssistentMode")]
        [UsedFunctions("GetParNameScalingUnit")]
        public bool PostPageLinAssistentScaling(DtmMethodArgument arg)
        {
            if (IsHart(arg) || IsModbus(arg))
            {
                // Called before the scaling unit is copied, and for any assistant mode.
                SetScalingUnitGroupSel_Level(arg);
                int linAssistentMode = arg.Variables.GetVariable("LinAssistentMode").ValueInt;
                switch (linAssistentMode)
                {
                    case 0:
                    case 1:
                    case 2:
                        // Copies the unit selected on the page into the device's scaling variable;
                        // this mirrors the preselection in PrePageLinAssistentScaling. Modes
                        // outside 0..2 change nothing.
                        arg.Variables.GetVariable(GetParNameScalingUnit(arg)).ValueInt = arg.Variables.GetVariable("LinAsssistentScalingUnit").ValueInt;
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Post-S302:
        /// </summary>
        [DtmFunctionAttribute("Die Leerdistanz in die Abgleichwerte übernehmen")]
        [UsedVariables("LinAssistentMode,LinAssist_SocketCorrection")]
        [UsedFunctions("InitLinTabManager,SaveLinTabManager")]
        public bool PostPageLinAssistentSocketCorrection(DtmMethodArgument arg)
        {
            // The table is loaded from the current variables, changed according to the mode, and
            // always saved, even when the mode matches no case.
            LinTabManagerBar ltm = new LinTabManagerBar();
            InitLinTabManager(arg, ltm);
            float socketValue;
            int linAssistentMode = arg.Variables.GetVariable("LinAssistentMode").ValueInt;
            switch (linAssistentMode)
            {
                // Modes 0 and 1 move the socket height of the existing table.
                case 0:
                    socketValue = (float)arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl;
                    ltm.ChangeSocketHeight(socketValue);
                    break;
                case 1:
                    socketValue = (float)arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl;
                    ltm.ChangeSocketHeight(socketValue);
                    break;
                case 2:
                    socketValue = (float)arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl;
                    // Mode 2 starts a new table and then assigns SocketH directly. The assignment
                    // comes after CreateNewTable, so the entered value is what is on ltm when it
                    // is saved.
                    ltm.CreateNewTable(1);
                    ltm.SocketH = socketValue;
                    break;
            }
            SaveLinTabManager(arg, ltm);
            return true;
        }

        /// <summary>
        /// Resets assistant state after the gauge-mode page. Gauge mode 0 overwrites table points
        /// 0..31 and clears the socket correction. The vessel-type unit is then seeded according to
        /// device type, and both fade-out ranges are always set to 0.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("LinAssist_Gauge_Mode,LinAssist_SocketCorrection,DeviceUnits_PhysicalValueUnit" +
            ",LinAssist_FadingOutH1,LinAssist_FadingOutH2,LinAssist_VesselTypeUnit")]
        [UsedFunctions("")]
        public override bool PostPageLinAssistGaugeMode(DtmMethodArgument arg)
        {
            // The casts throw InvalidCastException if either variable is not an
            // InstanceVariableArray.
            InstanceVariableArray LinTabX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
            InstanceVariableArray LinTabY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");
            if (arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt == 0)
            {
                // Point 0 is (0, 0) and point 1 is (X 100, Y 0). Points 2..31 are all (100, 100).
                // Both arrays need at least 32 entries, or the indexing throws.
                LinTabX.Variables[0].ValueDbl = 0;
                LinTabY.Variables[0].ValueDbl = 0;

                LinTabX.Variables[1].ValueDbl = 100;
                LinTabY.Variables[1].ValueDbl = 0;

                for (int i = 2; i <= 31; i++)
                {
                    LinTabX.Variables[i].ValueDbl = 100;
                    LinTabY.Variables[i].ValueDbl = 100;
                }
                arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl = 0;
            }
            // Flex device types take their unit from DeviceUnit; all others take it from
            // DeviceUnits_PhysicalValueUnit.
            if (IsFlex(arg.Context.DeviceTypeId))
            {
                arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt = arg.Variables.GetVariable("DeviceUnit").ValueInt;
            }
            else
            {
                arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
            }
            // Cleared whatever the gauge mode is, so the fade-out pages start from zero.
            arg.Variables.GetVariable("LinAssistentFadeOutRangeH1").ValueDbl = 0;
            arg.Variables.GetVariable("LinAssistentFadeOutRangeH2").ValueDbl = 0;
            return true;
        }

        /// <summary>
        /// Recomputes heights for a horizontal tank from socket position, socket length,
        /// inclination angle and inner height, then saves the table. The four values are passed
        /// positionally in this order.
        /// </summary>
        [DtmFunctionAttribute("Die Leerdistanz in die Abgleichwerte übernehmen")]
        [UsedVariables("LinAssistentMode,LinAssist_SocketCorrection")]
        [UsedFunctions("InitLinTabManager,SaveLinTabManager")]
        public bool PostPageLinAssistentHorizontalTankSocketCorrection(DtmMethodArgument arg)
        {
            LinTabManagerBar ltm = new LinTabManagerBar();
            InitLinTabManager(arg, ltm);
            ltm.ChangeHeightHorizontalTankWithInclination(
                arg.Variables.GetVariable("LinAssist_SocketPosition").ValueDbl,
                arg.Variables.GetVariable("LinAssist_SocketLength").ValueDbl,
                arg.Variables.GetVariable("LinAssist_VesselSizeInclinationAngle").ValueDbl,
                arg.Variables.GetVariable("LinAssist_VesselSizeInnerHeight").ValueDbl);
            SaveLinTabManager(arg, ltm);
            return true;
        }

        /// <summary>
        /// Post-S305:
        /// </summary>
        [DtmFunctionAttribute("Die Leerdistanz in die Abgleichwerte übernehmen")]
        [UsedVariables("LinAssistentMode")]
        [UsedFunctions("InitLinTabManager,SaveLinTabManager")]
        public bool PostPageFadingOutRange(DtmMethodArgument arg)
        {
            // Writes the fade-out ranges back as adjustment heights; this is the reverse of
            // PrePageFadingOutRange.
            LinTabManagerBar ltm = new LinTabManagerBar();
            InitLinTabManager(arg, ltm);
            int linAssistentMode = arg.Variables.GetVariable("LinAssistentMode").ValueInt;
            float faddingOutH1;
            float faddingOutH2;
            switch (linAssistentMode)
            {
                case 0:
                case 1:
                    faddingOutH1 = (float)arg.Variables.GetVariable("LinAssistentFadeOutRangeH1").ValueDbl;
                    faddingOutH2 = (float)arg.Variables.GetVariable("LinAssistentFadeOutRangeH2").ValueDbl;

                    // H1 is measured down from the vessel top, so it is turned into a height from
                    // the bottom. For example, VesselH 10, H1 2 and H2 1 give ChangeAdjHeight(1,
                    // 8).
                    ltm.ChangeAdjHeight(faddingOutH2, ltm.VesselH - faddingOutH1);
                    break;
                // Mode 2 leaves the adjustment heights unchanged, but the table is still saved
                // below.
                case 2:

                    break;
            }

            SaveLinTabManager(arg, ltm);
            return true;
        }
        #endregion

        #region Plausibilisierung Assistent P3
        /// <summary>
        /// Post-S307:
        /// </summary>
        [DtmFunctionAttribute("Check für Ausblendbereich H1")]
        [UsedVariables("LinAssistentFadeOutRangeH1")]
        [UsedFunctions("GetParNameMaxPhysicalValue,GetParNameDeviceUnit,GetUnitCodeFromHart")]
        public override bool PostEditFadeOutRangeH1(DtmMethodArgument arg)
        {
            // Checks H1 against the range of the max-physical-value parameter. The limits are read
            // in HART unit 45, converted to the device unit when it differs, and capped at the
            // vessel height.
            LinTabManagerBar ltm = new LinTabManagerBar();
            InitLinTabManager(arg, ltm);

            // Variable aus der Device-Description lesen
            Parameter variableFromParameterList = arg.ParameterList.Items.GetItemByName(GetParNameMaxPhysicalValue(arg));
            // Both limits come back from the device description as text and are parsed with
            // DtmMethodsBase.DoubleParse.
            double minValue = DtmMethodsBase.DoubleParse((string)variableFromParameterList.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0.0"));
            double maxValue = DtmMethodsBase.DoubleParse((string)variableFromParameterList.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "75.0"));
            // The cap is applied before and after conversion, so the final cap compares in the
            // device unit. For example, VesselH 10 and RangeMax 75 give 10, and if conversion
            // moves it above 10 the second cap brings it back.
            if (maxValue > ltm.VesselH)
                maxValue = ltm.VesselH;

            // Variable umrechnen (von primary value units ab 7.X Jahre - primary value unit am HART Protokoll)
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            int currentUnit = arg.Variables.GetVariable(GetParNameDeviceUnit()).ValueInt;
            if (unitList.GetHartUnit(currentUnit) != 45) // primary variable unit code 45 = HART Standard Meter
            {
                minValue = unitList.ConvertUnit(minValue, UnitList.GetUnitCodeFromHart(45, arg.Context), currentUnit);
                maxValue = unitList.ConvertUnit(maxValue, UnitList.GetUnitCodeFromHart(45, arg.Context), currentUnit);
            }
            if (maxValue > ltm.VesselH)
                maxValue = ltm.VesselH;

            float faddingOutH1 = (float)arg.Variables.GetVariable("LinAssistentFadeOutRangeH1").ValueDbl;
            bool ret = true;
            // A value below min or above max makes the check fail; both tests run, but the range
            // only allows one of them to fire.
            if (faddingOutH1 < minValue)
            {
                faddingOutH1 = (float)minValue;
                ret = false;
            }
            if (faddingOutH1 > maxValue)
            {
                faddingOutH1 = (float)maxValue;
                ret = false;
            }

            if (!ret) {
                // The message shows the allowed range with up to three decimals. For example, min
                // 0 and max 10 print as "0...10", and 2.5 prints as "2.5".
                arg.OutParameter = arg.Dictionary.Text("author3_sId_31", string.Format("{0:0.###}", minValue) + "..." + string.Format("{0:0.###}", maxValue));
                // On failure, H1 is reset to the gap from the current adjustment, VesselH -
                // Adj100FromVesselBottom. Unlike the pre-page, this value is not floored at 0.
                arg.Variables.GetVariable("LinAssistentFadeOutRangeH1").ValueDbl = ltm.VesselH - ltm.Adj100FromVesselBottom;
            }

            return ret;
        }

        /// <summary>
        /// Post-S308:
        /// </summary>
        [DtmFunctionAttribute("Check für Ausblendbereich H2")]
        [UsedVariables("LinAssistentFadeOutRangeH2")]
        [UsedFunctions("InitLinTabManager,GetParNameMaxPhysicalValue,GetParNameDeviceUnit")]
        public override bool PostEditFadeOutRangeH2(DtmMethodArgument arg)
        {
            // The same range check as H1, but a valid H2 also triggers the volume calculation for
            // the entered height.
            LinTabManagerBar ltm = new LinTabManagerBar();
            InitLinTabManager(arg, ltm);

            // Variable aus der Device-Description lesen
            Parameter variableFromParameterList = arg.ParameterList.Items.GetItemByName(GetParNameMaxPhysicalValue(arg));
            double minValue = DtmMethodsBase.DoubleParse((string)variableFromParameterList.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0.0"));
            double maxValue = DtmMethodsBase.DoubleParse((string)variableFromParameterList.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "75.0"));
            if (maxValue > ltm.VesselH)
                maxValue = ltm.VesselH;

            // Variable umrechnen (von primary value units ab 7.X Jahre - primary value unit am HART Protokoll)
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            int currentUnit = arg.Variables.GetVariable(GetParNameDeviceUnit()).ValueInt;
            if (unitList.GetHartUnit(currentUnit) != 45) // primary variable unit code 45 = HART Standard Meter
            {
                minValue = unitList.ConvertUnit(minValue, UnitList.GetUnitCodeFromHart(45, arg.Context), currentUnit);
                maxValue = unitList.ConvertUnit(maxValue, UnitList.GetUnitCodeFromHart(45, arg.Context), currentUnit);
            }
            if (maxValue > ltm.VesselH)
                maxValue = ltm.VesselH;

            float faddingOutH2 = (float)arg.Variables.GetVariable("LinAssistentFadeOutRangeH2").ValueDbl;
            bool ret = true;
            if (faddingOutH2 < minValue)
            {
                faddingOutH2 = (float)minValue;
                ret = false;
            }
            if (faddingOutH2 > maxValue)
            {
                faddingOutH2 = (float)maxValue;
                ret = false;
            }

            if (ret)
            {
                // Only a value in range is passed on to the volume calculation.
                GetLinAssistentFadingOutVol(arg, ltm, faddingOutH2);
            }
            else
            {
                arg.OutParameter = arg.Dictionary.Text("author3_sId_31", string.Format("{0:0.###}", minValue) + "..." + string.Format("{0:0.###}", maxValue));
                // On failure, H2 is reset through SetOfflineValue to the current 0 % adjustment
                // height.
                arg.Variables.GetVariable("LinAssistentFadeOutRangeH2").SetOfflineValue((double)ltm.Adj0FromVesselBottom);
            }

            return ret;
        }

        /// <summary>
        /// Post-S302:
        /// </summary>
        [DtmFunctionAttribute("Eingabe der Stutzenkorrektur überprüfen")]
        [UsedVariables("LinarizationCurve_VesselHeight,LinAssist_SocketCorrection")]
        [UsedFunctions("")]
        public bool PostEditLinAssistentSocketCorrection(DtmMethodArgument arg)
        {
            // Only the upper bound is checked: a socket correction larger than the vessel height
            // is refused, while zero or negative values pass.
            double vesselHeight = arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
            float socketCorrValue = (float)arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl;
            bool ret = true;
            if (socketCorrValue > vesselHeight)
            {
                socketCorrValue = (float)vesselHeight;
                ret = false;
            }
            if (!ret)
            {
                // On failure, the variable is set to the vessel height itself, not to its previous
                // value.
                arg.Variables.GetVariable("LinAssist_SocketCorrection").SetOfflineValue(vesselHeight);
            }
            return ret;
        }
        #endregion
        #endregion
    }
}
