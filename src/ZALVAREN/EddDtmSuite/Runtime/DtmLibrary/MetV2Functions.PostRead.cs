/*
 * Post-edit, post-read and page handlers keep dependent instance variables of the device parameter
 * set consistent after the user or an upload changes one of them. Each handler takes a
 * DtmMethodArgument and reads variables by name, by block type (AB, FB, TB, MB) and by block
 * number through arg.Variables. It writes derived values back as offline values, as online values,
 * or by setting ValueInt and Status directly. Relay handlers rebuild a whole AB block through
 * BlockBuilder when the chosen mode needs a different block definition, then write the mode
 * variables on the resulting block. Several handlers walk measuring points 1 to MaxMstCount and
 * act only where IsMstActive holds, and trigger and reset times are converted between seconds and
 * hour, minute and second parts.
 */
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Enthält ausschließlich individuelle Funktionen für MET V2.
    /// </summary>
    public partial class MetV2Functions : MetScanPrMethods
    {
        /// <summary>
        /// Values of the device variables these functions set or compare.
        /// </summary>
        /// <summary>
        /// Anzahl der Relais (Item 1 bis 4, vgl. PostEditAbRelaisOperationMode) und AB-Block des
        /// ersten Relais (BlockNoFromItemNo: Item + 7)
        /// </summary>
        private const int NumRelays = 4;
        /// <summary>
        /// PostReadAbType scans AB blocks RelaisStart to RelaisStart + NumRelays - 1, that is
        /// blocks 8 to 11, matching relay items 1 to 4.
        /// </summary>
        private const int RelaisStart = 8;

        /// <summary>
        /// Named values of device enumeration variables that the handlers below compare or write;
        /// values not listed here appear as bare numbers in the code.
        /// </summary>
        private static class VariableValues
        {
            public static class AbRelaisModeLocalSel
            {
                public const int Fehleranzeige = 0;
                public const int Pumpenleerlaufschutz_ohne_Auto_Reset = 14;
                public const int Grenzwertkontakt = 15;
                public const int Zeitliche_Ueberwachung_der_Grenzwertueberschreitsteuerung = 16;
                public const int Pumpenleerlaufschutz_mit_Auto_Reset = 17;
            }
            /// <summary>
            /// AbPumpWeatherActive is only ever switched from Aktiv to Inaktiv, never the other
            /// way.
            /// </summary>
            public static class AbPumpWeatherActive { public const int Inaktiv = 0; public const int Aktiv = 1; }
            public static class AbFalseSignalFunction { public const int Aus = 0; }
            public static class MbType { public const int Automatik = 1; }
            /// <summary>
            /// Automatik_ruhend is written when the logger type becomes automatic, and the manual
            /// value for every other type.
            /// </summary>
            public static class MbMode { public const int Automatik_ruhend = 0; public const int Manuell_beginnt_aus_dem_rueckgesetzten_Zustand = 2; }
            // FbValueSel: 0 to 3 and 5 are the difference values of FbValueSelList.
            public const int FbValueSel_GrundEcho = 4;
            public const int FbValueSel_Nivellgrenze = 6;
            public const int FbValueSel_Interface = 7;
            public static class FbUnitSel { public const int AbstandVonMessstelle = 0; }
            public static class MbWeekday { public const int AutomatikwerteWdh = 127; }
            public static class MbFileType { public const int csvohneTagesdatei = 130; }
            public static class TrendSourceType { public const int MesswertVonMst = 2; }
            public static class TrendMode { public const int Min_SingleValue = 0; public const int Max_SingleValue = 1; public const int Min_SingleValue_Max_SingleValue = 2; }
            public static class DeviceTrendAssist { public const int Aktiv = 1; }
            public static class DisplayViewAbSourceType { public const int Unterdruecken = 2; }
        }

        /// <summary>
        /// Erzeugt neuen Relaisausgangs-AB falls Betriebsart umgeschaltet wurde
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Erzeugt neuen Relaisausgangs-AB falls Betriebsart umgeschaltet wurde")]
        [UsedVariables("AbType,AbRelaisModeLocalSel,AbSourceBlock,AbRelaisModeSel,FbScalingUnitSel,AbPumpMonitoringActive,AbFalseSignalFunctionSel,AbRelaisGroup,AbRelaisOperationMode,AbPumpWeatherActive,AbLowerThreshold,AbUpperThreshold")]
        [UsedFunctions("")]
        public override int NewAbRelaisMode(DtmMethodArgument arg)
        {
            // AbType is the block type the AB block has now, while AbRelaisModeLocalSel is the
            // mode the user just picked; comparing the two decides whether the block must be
            // rebuilt.
            int modeSel = arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt;
            int modeSelLocal = arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).ValueInt;
            // sourceBlock stays a string: it is passed as such to every block definition
            // constructor and parsed to int only in the pulse branch.
            string sourceBlock;
            if (modeSel == (int)BlockDefAB.AbTypes.FalseSignal) { sourceBlock = "1"; }//relais 1 hardcoded, because this operation mode should only exist for relais 1
            else { sourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueStr; }

            // Local mode 0 maps to the failure-signal block, 12 and 13 to the pulse block, 5 and 6
            // to the tendency block, and every other value to the standard relay block. Except for
            // mode 0, a branch rebuilds only when AbType differs, so a new mode within the same
            // block type keeps the existing block.
            switch (modeSelLocal)
            {
                //creates new object with "offline values" function
                case VariableValues.AbRelaisModeLocalSel.Fehleranzeige:
                    // The failure-signal block is rebuilt on every call, even when the block
                    // already has that type, and no mode variable is written on this path.
                    new BlockBuilder(arg.Variables, arg.ParameterList).CreateBlock(arg.BlockNo, new BlockDefFailureSignalAB(), InstanceDataStatusTypes.validModified);
                    break;
                // Modes 12 and 13 share one pulse block definition; only the stored mode values
                // tell them apart.
                case 12:
                case 13:
                    if (modeSel != (int)BlockDefAB.AbTypes.RelaisPulse)
                        new BlockBuilder(arg.Variables, arg.ParameterList).CreateBlock(arg.BlockNo, new BlockDefAbRelaisPulse(sourceBlock), InstanceDataStatusTypes.validModified);
                    // Both the device mode variable and the local selection get the same value, so
                    // they agree on the block as it now stands.
                    arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).SetOfflineValue(modeSelLocal);
                    arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).SetOfflineValue(modeSelLocal);

                    //Change Unitcode for MSt x to create correct reset unit and pulse output time values (asume that first ("FbScalingUnitSel", "FB", 1) MSt fires this function)
                    if (arg.Variables.GetVariable("FbScalingUnitSel", "FB", int.Parse(sourceBlock)) is not null)
                        ChangeAbUnitValue(arg, int.Parse(sourceBlock));
                    // The unit change runs only when the source measuring point has
                    // FbScalingUnitSel; int.Parse throws a FormatException if sourceBlock is not
                    // an integer string.
                    break;
                // Same pattern as the pulse branch, but without a unit change.
                case 5:
                case 6:
                    if (modeSel != (int)BlockDefAB.AbTypes.RelaisTendence)
                        new BlockBuilder(arg.Variables, arg.ParameterList).CreateBlock(arg.BlockNo, new BlockDefAbRelaisTendence(sourceBlock), InstanceDataStatusTypes.validModified);
                    arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).SetOfflineValue(modeSelLocal);
                    arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).SetOfflineValue(modeSelLocal);
                    break;
                default:
                    // The default branch takes every remaining mode, including the four pump and
                    // limit modes handled by the inner switch.
                    if (modeSel != (int)BlockDefAB.AbTypes.RelaisStd)
                        new BlockBuilder(arg.Variables, arg.ParameterList).CreateBlock(arg.BlockNo, new BlockDefAbStandardRelais(sourceBlock), InstanceDataStatusTypes.validModified);
                    arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).SetOfflineValue(modeSelLocal);
                    arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).SetOfflineValue(modeSelLocal);

                    // Modes 14 to 17 need a pump-capable relay block; any other default mode must
                    // not keep the pump-monitoring variant.
                    switch (modeSelLocal)
                    {
                        // All four modes share the same block handling and group rule; only the
                        // weather switch-off below tells 14 and 16 apart from 15 and 17.
                        case VariableValues.AbRelaisModeLocalSel.Grenzwertkontakt:
                        case VariableValues.AbRelaisModeLocalSel.Pumpenleerlaufschutz_ohne_Auto_Reset:
                        case VariableValues.AbRelaisModeLocalSel.Pumpenleerlaufschutz_mit_Auto_Reset:
                        case VariableValues.AbRelaisModeLocalSel.Zeitliche_Ueberwachung_der_Grenzwertueberschreitsteuerung:
                            //replaces ab_pumpMonitoring with the corresponding ab
                            if (PumpMonitoringAllowed(arg) && arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", arg.BlockNo) is null)
                            {
                                // A block without AbPumpMonitoringActive is not yet the monitoring
                                // variant, so this rebuild runs only once while monitoring is
                                // allowed.
                                new BlockBuilder(arg.Variables, arg.ParameterList).CreateBlock(arg.BlockNo, new BlockDefAbPumpStRelaisMoni(sourceBlock, modeSelLocal), InstanceDataStatusTypes.validModified);
                                arg.Variables.GetVariable("AbPumpMonitoringInput", "AB", arg.BlockNo).SetOfflineValue(arg.BlockNo + 3); //arg.Blockno +3 ist hier wie folgt zu verstehen: +1 für Feldeinheit, +2 für relais x Filter (Feldeinheit), +3 für relais x
                            }
                            else
                            {
                                // When monitoring is not allowed or the block is already the
                                // monitoring variant, a pump relay block is built only if the
                                // current block has no AbRelaisGroup; a block that has it is left
                                // as is.
                                if (arg.Variables.GetVariable("AbRelaisGroup", "AB", arg.BlockNo) is null)
                                {
                                    new BlockBuilder(arg.Variables, arg.ParameterList).CreateBlock(arg.BlockNo, new BlockDefAbPumpStRelais(sourceBlock, modeSelLocal), InstanceDataStatusTypes.validModified);
                                }
                            }

                            //Falschsignal darf nicht ausgewählt sein wenn Pumpenschutz ausgewählt ist
                            arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", arg.BlockNo).SetOfflineValue(VariableValues.AbFalseSignalFunction.Aus);

                            // Read after any rebuild, so it holds the source measuring point of
                            // the block that now exists.
                            int sourceMstBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt;
                            // All four cases write the same group, source block minus one; for
                            // example source block 2 gives group 1.
                            switch (modeSelLocal)
                            {
                                case VariableValues.AbRelaisModeLocalSel.Pumpenleerlaufschutz_ohne_Auto_Reset:
                                    arg.Variables.GetVariable("AbRelaisGroup", "AB", arg.BlockNo).SetOfflineValue(sourceMstBlock - 1);
                                    break;
                                case VariableValues.AbRelaisModeLocalSel.Pumpenleerlaufschutz_mit_Auto_Reset:
                                    arg.Variables.GetVariable("AbRelaisGroup", "AB", arg.BlockNo).SetOfflineValue(sourceMstBlock - 1);
                                    break;
                                case VariableValues.AbRelaisModeLocalSel.Grenzwertkontakt:
                                    arg.Variables.GetVariable("AbRelaisGroup", "AB", arg.BlockNo).SetOfflineValue(sourceMstBlock - 1);
                                    break;
                                case VariableValues.AbRelaisModeLocalSel.Zeitliche_Ueberwachung_der_Grenzwertueberschreitsteuerung:
                                    arg.Variables.GetVariable("AbRelaisGroup", "AB", arg.BlockNo).SetOfflineValue(sourceMstBlock - 1);
                                    break;
                            }

                            //Summenradius wird definiert (für Multi-Relais-Einstelltechnik)
                            int modeCurrentFunction = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt; //wichtig, da bei späterem Zugriff der Wert bereits mit der auszuführenden Funktion überschrieben worden ist
                            // Starts from this block's own operation mode, which stays in place
                            // when no other relay matches.
                            int currentOperationMode = arg.Variables.GetVariable("AbRelaisOperationMode", "AB", arg.BlockNo).ValueInt;

                            // Walks relay items 1 to 4 in ascending order and overwrites the
                            // candidate each time, so when several relays match, the one with the
                            // highest item number wins. Example: if relays 2 and 4 both share
                            // relay 1's mode, relay 1 takes relay 4's operation mode.
                            for (int i = 1; i <= NumRelays; i++)
                            {
                                int blockNo = BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);
                                // The block being edited is skipped so it cannot match itself.
                                if (blockNo != arg.BlockNo)
                                {
                                    // Only standard relay blocks are compared; pulse, tendency and
                                    // failure-signal relays never supply an operation mode.
                                    if (arg.Variables.GetVariable("AbType", "AB", blockNo).ValueInt == (int)BlockDefAB.AbTypes.RelaisStd)
                                    {
                                        // A relay matches when its AbRelaisModeSel equals the
                                        // value read into modeCurrentFunction above.
                                        if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockNo).ValueInt == modeCurrentFunction)
                                        {
                                            currentOperationMode = arg.Variables.GetVariable("AbRelaisOperationMode", "AB", blockNo).ValueInt;
                                        }
                                    }
                                }
                            }

                            // Writing the found value gives this relay the same operation mode as
                            // the other standard relays with the same function.
                            arg.Variables.GetVariable("AbRelaisOperationMode", "AB", arg.BlockNo).SetOfflineValue(currentOperationMode);
                            switch (modeSelLocal)
                            {
                                case VariableValues.AbRelaisModeLocalSel.Pumpenleerlaufschutz_ohne_Auto_Reset:
                                case VariableValues.AbRelaisModeLocalSel.Zeitliche_Ueberwachung_der_Grenzwertueberschreitsteuerung:
                                    // For modes 14 and 16 an active weather setting is switched
                                    // off; modes 15 and 17 leave it as it is.
                                    if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", arg.BlockNo).ValueInt == VariableValues.AbPumpWeatherActive.Aktiv)
                                        arg.Variables.GetVariable("AbPumpWeatherActive", "AB", arg.BlockNo).SetOfflineValue(VariableValues.AbPumpWeatherActive.Inaktiv);
                                    break;
                            }
                            break;
                        default:
                            // A block that still has AbPumpMonitoringActive is rebuilt as a plain
                            // standard relay once the mode leaves the pump and limit modes; a
                            // block without it is kept.
                            if (arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", arg.BlockNo) is not null)
                                new BlockBuilder(arg.Variables, arg.ParameterList).CreateBlock(arg.BlockNo, new BlockDefAbStandardRelais(sourceBlock), InstanceDataStatusTypes.validModified);
                            break;
                    }
                    // Written again after the inner switch, so the block that exists after any
                    // rebuild there carries the selected mode; on paths without a rebuild this
                    // repeats the earlier writes.
                    arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).SetOfflineValue(modeSelLocal);
                    arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).SetOfflineValue(modeSelLocal);
                    break;
            }
            // On every path, including the failure-signal one, each threshold the block has is
            // flagged with SetOfflineChanged; a missing threshold is skipped.
            InstanceVariable var;
            var = arg.Variables.GetVariable("AbLowerThreshold", "AB", arg.BlockNo);
            if (var is not null) var.SetOfflineChanged();
            var = arg.Variables.GetVariable("AbUpperThreshold", "AB", arg.BlockNo);
            if (var is not null) var.SetOfflineChanged();

            // The result is 0 on every path.
            return 0;
        }

        /// <summary>
        /// Nach dem Ändern des Störmelderelais aktiviert/deaktiviert werden die Relais angepasst
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Nach dem Ändern des Störmelderelais aktiviert/deaktiviert werden die Relais angepasst")]
        [UsedVariables("MaxRelaisCount,MaxMstCount,FalseSafeRelayActivate,AbType,AbAlarmSelection")]
        [UsedFunctions("")]
        public void PostEditFalseSafeRelayActivate(DtmMethodArgument arg)
        {
            // The relay item numbered MaxRelaisCount is the one switched between the
            // failure-signal and the standard relay block.
            int relaisItemNo = arg.Variables.GetVariable("MaxRelaisCount").ValueInt;
            // BlockNoFromItemNo turns that item number into the AB block number for this device
            // type.
            int relaisBlockNo = BlockNoFromItemNo(relaisItemNo, "AB", "relais", arg.Context.DeviceTypeId);

            //Störmelderelais an/aus für alle Relais schalten

            int maxMstCount = arg.Variables.GetVariable("MaxMstCount").ValueInt;
            // The same block is rebuilt once for each active measuring point, each time from the
            // same flag; with no active point it is not rebuilt at all.
            for (int i = 1; i <= maxMstCount; i++)
            {
                // IsMstActive gets the point number i as BlockNo of a new argument that shares the
                // same variables, context and dictionary.
                DtmMethodArgument arg2 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i);
                if (IsMstActive(arg2))
                {
                    BlockBuilder bb = new BlockBuilder(arg.Variables, arg.ParameterList);

                    // A flag of 1 builds the failure-signal block; any other value builds a
                    // standard relay with source block "0".
                    if (arg.Variables.GetVariable("FalseSafeRelayActivate").ValueInt == 1)
                    {
                        bb.CreateBlock(relaisBlockNo, new BlockDefFailureSignalAB(), InstanceDataStatusTypes.validModified);
                    }
                    else
                    {
                        bb.CreateBlock(relaisBlockNo, new BlockDefAbStandardRelais("0"), InstanceDataStatusTypes.validModified);
                    }
                }
            }

            //Einstellung der DTM-Variable, um die Benutzeroberfläche anzupassen
            int relaisBlockNoErrorMessage = BlockNoFromItemNo(relaisItemNo, "AB", "relais", arg.Context.DeviceTypeId);
            // The flag is derived back from the block's AbType, so when no rebuild ran it reflects
            // the existing block rather than the value the user entered.
            if (arg.Variables.GetVariable("AbType", "AB", relaisBlockNoErrorMessage).ValueInt == (int)BlockDefAB.AbTypes.FalseSignal)
                arg.Variables.GetVariable("FalseSafeRelayActivate").ValueInt = 1;
            else
                arg.Variables.GetVariable("FalseSafeRelayActivate").ValueInt = 0;

            // The flag is set directly on ValueInt and Status, not through SetOfflineValue.
            arg.Variables.GetVariable("FalseSafeRelayActivate").Status = InstanceDataStatusTypes.validModified;

        }

        /// <summary>
        /// Ermittlung des genutzten Gesamtspeichers
        /// </summary>
        /// <param name="arg"></param>

        [DtmFunction("Ermittlung des genutzten Gesamtspeichers")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostEditTrendMaxMemory(DtmMethodArgument arg)
        {
            // The initial value of overflow is replaced by the range check below before it is
            // read.
            bool overflow = true;
            int size = 0;
            // Sums TrendMaxMemory over TB blocks 0, 1 and 2.
            for (int i = 0; i <= 2; i++)
            {
                size = size + arg.Variables.GetVariable("TrendMaxMemory", "TB", i).ValueInt;
            }

            // The summary is written as an online value even when the total is out of range.
            arg.Variables.GetVariable("TrendMaxMemorySummary").SetOnlineValue(size);

            // A total above 100 or below 0 counts as overflow; for example 40 + 40 + 30 = 110
            // fails, while 40 + 30 + 30 = 100 still passes.
            if (size > 100 || size < 0) overflow = true;
            else overflow = false;

            // All three blocks get the same status, since the limit applies to their sum and not
            // to any single one of them.
            for (int i = 0; i <= 2; i++)
            {
                if (!overflow)
                {
                    arg.Variables.GetVariable("TrendMaxMemory", "TB", i).Status = InstanceDataStatusTypes.validModified;
                }
                else
                {
                    arg.Variables.GetVariable("TrendMaxMemory", "TB", i).Status = InstanceDataStatusTypes.invalidModified;
                    // On overflow, each block also gets Modified = 1 in addition to the
                    // invalidModified status.
                    arg.Variables.GetVariable("TrendMaxMemory", "TB", i).Modified = 1;
                }
            }
        }

        /// <summary>
        /// Messwertauswahl bei Differenzmessung
        /// </summary>
        [DtmFunction("Messwertauswahl bei Differenzmessung")]
        [UsedVariables("FbValueSel,FbValue2Sel")]
        [UsedFunctions("")]
        public override void ChangeFbValueSel(DtmMethodArgument arg)
        {
            InstanceVariable fbValueSel = arg.Variables.GetVariable("FbValueSel", "FB", arg.BlockNo);
            InstanceVariable fbValue2Sel = arg.Variables.GetVariable("FbValue2Sel", "FB", arg.BlockNo);

            // FbValue2Sel follows FbValueSel only when both variables exist on this block.
            if (fbValueSel is not null && fbValue2Sel is not null) fbValue2Sel.SetOfflineValue(fbValueSel.ValueInt);

            // The unit for FbUnitSel is chosen from the selected value; block 1 is the reference
            // measuring point for both the interface and the default case.
            switch (fbValueSel.ValueInt)
            {
                case VariableValues.FbValueSel_GrundEcho:
                case VariableValues.FbValueSel_Nivellgrenze:
                    // FbValueSel_GrundEcho (4) and FbValueSel_Nivellgrenze (6) always use the
                    // AbstandVonMessstelle unit, whatever unit block 1 has.
                    arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).SetOfflineValue(VariableValues.FbUnitSel.AbstandVonMessstelle);
                    break;
                case VariableValues.FbValueSel_Interface:
                    // FbValueSel_Interface (7) takes the scaling unit of FB block 1, not its
                    // display unit.
                    arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).SetOfflineValue(arg.Variables.GetVariable("FbScalingUnitSel", "FB", 1).ValueInt);
                    break;
                default:
                    // The difference values take FbUnitSel of FB block 1; when this handler runs
                    // on block 1 itself, it writes its own unit back.
                    arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).SetOfflineValue(arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt);
                    break;
            }
        }

        /// <summary>
        /// Bei Datenlogger aktivieren/deaktivieren müssen noch weitere Parameter geändert werden
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Bei Datenlogger aktivieren/deaktivieren müssen noch weitere Parameter geändert werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostEditMbType(DtmMethodArgument arg)
        {
            // Only MB block 1 is handled; its bit i - 1, that is bit 0, is set or cleared in the
            // device-wide MbList and in the block's MbTbAssignment.
            int i = 1;

            ByteArray ba;

            if (arg.Variables.GetVariable("MbType", "MB", i).ValueInt == VariableValues.MbType.Automatik)
            {
                // Each bitfield is read as a string into a ByteArray, changed with SetBit and
                // written back through StringValue.
                ba = new ByteArray(arg.Variables.GetVariable("MbList").ValueStr);
                ba.SetBit(i - 1, true);
                arg.Variables.GetVariable("MbList").SetOfflineValue(ba.StringValue);

                ba = new ByteArray(arg.Variables.GetVariable("MbTbAssignment", "MB", i).ValueStr);
                ba.SetBit(i - 1, true);
                arg.Variables.GetVariable("MbTbAssignment", "MB", i).SetOfflineValue(ba.StringValue);

                // The automatic type also resets the schedule: mode Automatik_ruhend and trigger
                // time 0:00:00.
                arg.Variables.GetVariable("MbModeSel", "MB", i).SetOfflineValue(VariableValues.MbMode.Automatik_ruhend);
                arg.Variables.GetVariable("MbTriggerTimeH", "MB", i).SetOfflineValue(0);
                arg.Variables.GetVariable("MbTriggerTimeM", "MB", i).SetOfflineValue(0);
                arg.Variables.GetVariable("MbTriggerTimeS", "MB", i).SetOfflineValue(0);
                // The weekday and file type get the named values AutomatikwerteWdh and
                // csvohneTagesdatei.
                arg.Variables.GetVariable("MbWeekday", "MB", i).SetOfflineValue(VariableValues.MbWeekday.AutomatikwerteWdh);
                arg.Variables.GetVariable("MbFileType", "MB", i).SetOfflineValue(VariableValues.MbFileType.csvohneTagesdatei);
            }
            else
            {
                // Any type other than Automatik clears the same bits; trigger time, weekday and
                // file type keep their values.
                ba = new ByteArray(arg.Variables.GetVariable("MbList").ValueStr);
                ba.SetBit(i - 1, false);
                arg.Variables.GetVariable("MbList").SetOfflineValue(ba.StringValue);

                ba = new ByteArray(arg.Variables.GetVariable("MbTbAssignment", "MB", i).ValueStr);
                ba.SetBit(i - 1, false);
                arg.Variables.GetVariable("MbTbAssignment", "MB", i).SetOfflineValue(ba.StringValue);

                // Only the mode is switched, to manual start from the reset state.
                arg.Variables.GetVariable("MbModeSel", "MB", i).SetOfflineValue(VariableValues.MbMode.Manuell_beginnt_aus_dem_rueckgesetzten_Zustand);
            }
        }

        /// <summary>
        /// Bei Datenlogger Kopierzeitpunkt muss der Zeitpunkt auf die Parameter angepasst werden
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Bei Datenlogger Kopierzeitpunkt muss der Zeitpunkt auf die Parameter angepasst werden")]
        [UsedVariables("MbTriggerTimeH, MbTriggerTimeM, MbTriggerTimeS")]
        [UsedFunctions("")]
        public void PostEditMbTriggerTime(DtmMethodArgument arg)
        {
            int i = 1;

            // MbTriggerTime is a number of seconds, split into hours and whole minutes. Leftover
            // seconds are dropped and MbTriggerTimeS is always set to 0. Example: 45296 gives h =
            // 12, m = (45296 - 43200) / 60 = 34, s = 0.
            int triggertime = arg.Variables.GetVariable("MbTriggerTime").ValueInt;
            int h = triggertime / 3600;
            int m = (triggertime - h * 3600) / 60;
            int s = 0;

            // All three parts go to MB block 1 only, the same block PostEditMbType handles.
            arg.Variables.GetVariable("MbTriggerTimeH", "MB", i).SetOfflineValue(h);
            arg.Variables.GetVariable("MbTriggerTimeM", "MB", i).SetOfflineValue(m);
            arg.Variables.GetVariable("MbTriggerTimeS", "MB", i).SetOfflineValue(s);
        }

        /// <summary>
        /// Anwendung Dichte: Ändern der Abgleicheinheit für Mst3
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Anwendung Dichte: Ändern der Abgleicheinheit für Mst3")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostEditAdjDensityUnit(DtmMethodArgument arg)
        {
            // Conversions use the unit table selected in the device's type data.
            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);

            int newUnit = arg.Variables.GetVariable("AdjDensityUnit").ValueInt;

            // The density limits are converted from the opposite unit: newUnit 96 converts from 94
            // to 96, and any other newUnit converts from 96 to newUnit.
            int newUnitType = newUnit switch
            {
                96 => 94,
                _ => 96,
            };
            // At this point newUnitType holds the source unit of the density conversion, which is
            // copied into oldUnit.
            int oldUnit = newUnitType;

            // Maximum and minimum density are converted with the same pair of units, so their
            // order is kept.
            double convertedMaxDensity = ul.ConvertUnit(arg.Variables.GetVariable("AdjDensityMaxDensity").ValueDbl, oldUnit, newUnit);
            double convertedMinDensity = ul.ConvertUnit(arg.Variables.GetVariable("AdjDensityMinDensity").ValueDbl, oldUnit, newUnit);

            arg.Variables.GetVariable("AdjDensityMaxDensity").SetOfflineValue(convertedMaxDensity);
            arg.Variables.GetVariable("AdjDensityMinDensity").SetOfflineValue(convertedMinDensity);

            // The sensor distance uses a second, fixed pair: newUnit 96 converts from 44 to 45,
            // and any other newUnit converts from 45 to 44, whichever non-96 unit was chosen.
            newUnitType = newUnit switch
            {
                96 => 45,
                _ => 44,
            };
            oldUnit = newUnit switch
            {
                96 => 44,
                _ => 45,
            };

            // Here newUnitType is the target unit, unlike in the density conversion above.
            double convertedSensorDistance = ul.ConvertUnit(arg.Variables.GetVariable("AdjDensitySensorDistance").ValueDbl, oldUnit, newUnitType);

            arg.Variables.GetVariable("AdjDensitySensorDistance").SetOfflineValue(convertedSensorDistance);
        }

        #region bei Auswahl Skaliert oder Summenzähler, muss das Anzeigeformat auf automatisch gestellt werden

        /// <summary>
        /// Each of the nine wrappers, for display values 18 to 26, passes its own fixed mwId to the
        /// shared handler and does nothing else.
        /// </summary>
        [DtmFunction("Bei Auswahl Skaliert oder Summenzähler, muss das Anzeigeformat auf automatisch gestellt werden")]
        [UsedVariables("")]
        [UsedFunctions("PostEditDisplayViewAbMeasuredVariables")]
        public void PostEditDisplayViewAb18MeasuredVariables(DtmMethodArgument arg)
        {
            // Display value 18 is the first of the three values on display view 1.
            PostEditDisplayViewAbMeasuredVariables(arg, 18);
        }

        [DtmFunction("Bei Auswahl Skaliert oder Summenzähler, muss das Anzeigeformat auf automatisch gestellt werden")]
        [UsedVariables("")]
        [UsedFunctions("PostEditDisplayViewAbMeasuredVariables")]
        public void PostEditDisplayViewAb19MeasuredVariables(DtmMethodArgument arg)
        {
            PostEditDisplayViewAbMeasuredVariables(arg, 19);
        }

        [DtmFunction("Bei Auswahl Skaliert oder Summenzähler, muss das Anzeigeformat auf automatisch gestellt werden")]
        [UsedVariables("")]
        [UsedFunctions("PostEditDisplayViewAbMeasuredVariables")]
        public void PostEditDisplayViewAb20MeasuredVariables(DtmMethodArgument arg)
        {
            PostEditDisplayViewAbMeasuredVariables(arg, 20);
        }

        [DtmFunction("Bei Auswahl Skaliert oder Summenzähler, muss das Anzeigeformat auf automatisch gestellt werden")]
        [UsedVariables("")]
        [UsedFunctions("PostEditDisplayViewAbMeasuredVariables")]
        public void PostEditDisplayViewAb21MeasuredVariables(DtmMethodArgument arg)
        {
            PostEditDisplayViewAbMeasuredVariables(arg, 21);
        }

        [DtmFunction("Bei Auswahl Skaliert oder Summenzähler, muss das Anzeigeformat auf automatisch gestellt werden")]
        [UsedVariables("")]
        [UsedFunctions("PostEditDisplayViewAbMeasuredVariables")]
        public void PostEditDisplayViewAb22MeasuredVariables(DtmMethodArgument arg)
        {
            PostEditDisplayViewAbMeasuredVariables(arg, 22);
        }

        [DtmFunction("Bei Auswahl Skaliert oder Summenzähler, muss das Anzeigeformat auf automatisch gestellt werden")]
        [UsedVariables("")]
        [UsedFunctions("PostEditDisplayViewAbMeasuredVariables")]
        public void PostEditDisplayViewAb23MeasuredVariables(DtmMethodArgument arg)
        {
            PostEditDisplayViewAbMeasuredVariables(arg, 23);
        }

        [DtmFunction("Bei Auswahl Skaliert oder Summenzähler, muss das Anzeigeformat auf automatisch gestellt werden")]
        [UsedVariables("")]
        [UsedFunctions("PostEditDisplayViewAbMeasuredVariables")]
        public void PostEditDisplayViewAb24MeasuredVariables(DtmMethodArgument arg)
        {
            PostEditDisplayViewAbMeasuredVariables(arg, 24);
        }

        [DtmFunction("Bei Auswahl Skaliert oder Summenzähler, muss das Anzeigeformat auf automatisch gestellt werden")]
        [UsedVariables("")]
        [UsedFunctions("PostEditDisplayViewAbMeasuredVariables")]
        public void PostEditDisplayViewAb25MeasuredVariables(DtmMethodArgument arg)
        {
            PostEditDisplayViewAbMeasuredVariables(arg, 25);
        }

        [DtmFunction("Bei Auswahl Skaliert oder Summenzähler, muss das Anzeigeformat auf automatisch gestellt werden")]
        [UsedVariables("")]
        [UsedFunctions("PostEditDisplayViewAbMeasuredVariables")]
        public void PostEditDisplayViewAb26MeasuredVariables(DtmMethodArgument arg)
        {
            PostEditDisplayViewAbMeasuredVariables(arg, 26);
        }

        [DtmFunction("Bei Auswahl Skaliert oder Summenzähler, muss das Anzeigeformat auf automatisch gestellt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostEditDisplayViewAbMeasuredVariables(DtmMethodArgument arg, int mwId)
        {
            // Builds the names DisplayViewAb<mwId>MeasuredVariables and
            // DisplayViewAb<mwId>MeasuredVariableFormat; for example, mwId 19 reads
            // DisplayViewAb19MeasuredVariables. For selection values 3, 19 and 20 the format is
            // forced to 0xFF, and any other selection leaves the format unchanged.
            if (arg.Variables.GetVariable("DisplayViewAb" + mwId.ToString() + "MeasuredVariables").ValueInt == 3 ||
                arg.Variables.GetVariable("DisplayViewAb" + mwId.ToString() + "MeasuredVariables").ValueInt == 19 ||
                arg.Variables.GetVariable("DisplayViewAb" + mwId.ToString() + "MeasuredVariables").ValueInt == 20)
            {
                // The format is written only when it differs, as the string "255", which is 0xFF
                // in decimal.
                if (arg.Variables.GetVariable("DisplayViewAb" + mwId.ToString() + "MeasuredVariableFormat").ValueInt != 0xFF)
                    arg.Variables.GetVariable("DisplayViewAb" + mwId.ToString() + "MeasuredVariableFormat").SetOfflineValue("255");
            }
        }
        #endregion

        /// <summary>
        /// Ermitteln der Anzahl Messwerte auf der Seite Messwertbild 1
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Ermitteln der Anzahl Messwerte auf der Seite Messwertbild 1")]
        [UsedVariables("DisplayViewAb18SourceType,DisplayViewAb19SourceType,DisplayViewAb20SourceType")]
        [UsedFunctions("")]
        public void PostReadDisplayView1MeasCount(DtmMethodArgument arg)
        {
            // The result is 3 when all three sources are Unterdruecken and 2 when only the first
            // two are. Every other combination gives 1, including when only the first or only the
            // third is suppressed.
            int num = 1;

            int mw1Source = arg.Variables.GetVariable("DisplayViewAb18SourceType").ValueInt;
            int mw2Source = arg.Variables.GetVariable("DisplayViewAb19SourceType").ValueInt;
            int mw3Source = arg.Variables.GetVariable("DisplayViewAb20SourceType").ValueInt;

            if (mw1Source == VariableValues.DisplayViewAbSourceType.Unterdruecken && mw2Source == VariableValues.DisplayViewAbSourceType.Unterdruecken && mw3Source == VariableValues.DisplayViewAbSourceType.Unterdruecken)
                num = 3;
            else if (mw1Source == VariableValues.DisplayViewAbSourceType.Unterdruecken && mw2Source == VariableValues.DisplayViewAbSourceType.Unterdruecken)
                num = 2;
            else
                num = 1;

            // The count is set directly on ValueInt with status allDataLoaded, unlike the
            // SetOfflineValue writes of the edit handlers.
            arg.Variables.GetVariable("DisplayView1MeasCount").ValueInt = num;
            arg.Variables.GetVariable("DisplayView1MeasCount").Status = InstanceDataStatusTypes.allDataLoaded;
        }

        /// <summary>
        /// Ermitteln der Anzahl Messwerte auf der Seite Messwertbild 2
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Ermitteln der Anzahl Messwerte auf der Seite Messwertbild 2")]
        [UsedVariables("DisplayViewAb21SourceType,DisplayViewAb22SourceType,DisplayViewAb23SourceType")]
        [UsedFunctions("")]
        public void PostReadDisplayView2MeasCount(DtmMethodArgument arg)
        {
            // Same rule as display view 1, applied to display values 21 to 23.
            int num = 1;

            int mw1Source = arg.Variables.GetVariable("DisplayViewAb21SourceType").ValueInt;
            int mw2Source = arg.Variables.GetVariable("DisplayViewAb22SourceType").ValueInt;
            int mw3Source = arg.Variables.GetVariable("DisplayViewAb23SourceType").ValueInt;

            if (mw1Source == VariableValues.DisplayViewAbSourceType.Unterdruecken && mw2Source == VariableValues.DisplayViewAbSourceType.Unterdruecken && mw3Source == VariableValues.DisplayViewAbSourceType.Unterdruecken)
                num = 3;
            else if (mw1Source == VariableValues.DisplayViewAbSourceType.Unterdruecken && mw2Source == VariableValues.DisplayViewAbSourceType.Unterdruecken)
                num = 2;
            else
                num = 1;

            arg.Variables.GetVariable("DisplayView2MeasCount").ValueInt = num;
            arg.Variables.GetVariable("DisplayView2MeasCount").Status = InstanceDataStatusTypes.allDataLoaded;
        }

        /// <summary>
        /// Ermitteln der Anzahl Messwerte auf der Seite Messwertbild 3
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Ermitteln der Anzahl Messwerte auf der Seite Messwertbild 3")]
        [UsedVariables("DisplayViewAb24SourceType,DisplayViewAb25SourceType,DisplayViewAb26SourceType")]
        [UsedFunctions("")]
        public void PostReadDisplayView3MeasCount(DtmMethodArgument arg)
        {
            // Same rule as display view 1, applied to display values 24 to 26.
            int num = 1;

            int mw1Source = arg.Variables.GetVariable("DisplayViewAb24SourceType").ValueInt;
            int mw2Source = arg.Variables.GetVariable("DisplayViewAb25SourceType").ValueInt;
            int mw3Source = arg.Variables.GetVariable("DisplayViewAb26SourceType").ValueInt;

            if (mw1Source == VariableValues.DisplayViewAbSourceType.Unterdruecken && mw2Source == VariableValues.DisplayViewAbSourceType.Unterdruecken && mw3Source == VariableValues.DisplayViewAbSourceType.Unterdruecken)
                num = 3;
            else if (mw1Source == VariableValues.DisplayViewAbSourceType.Unterdruecken && mw2Source == VariableValues.DisplayViewAbSourceType.Unterdruecken)
                num = 2;
            else
                num = 1;

            arg.Variables.GetVariable("DisplayView3MeasCount").ValueInt = num;
            arg.Variables.GetVariable("DisplayView3MeasCount").Status = InstanceDataStatusTypes.allDataLoaded;
        }

        /// <summary>
        /// Nach dem Upload ermitteln, ob Störmelderelais aktiviert/deaktiviert
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Nach dem Upload ermitteln, ob Störmelderelais aktiviert/deaktiviert ")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostReadAbType(DtmMethodArgument arg)
        {
            // Same relay as in PostEditFalseSafeRelayActivate: the item numbered MaxRelaisCount.
            int relaisItemNo = arg.Variables.GetVariable("MaxRelaisCount").ValueInt;
            int relaisBlockNo = BlockNoFromItemNo(relaisItemNo, "AB", "relais", arg.Context.DeviceTypeId);

            InstanceVariable var = arg.Variables.GetVariable("AbType", "AB", relaisBlockNo);
            // When that block has no AbType, the flag becomes 0 and is marked loaded.
            if (var is null)
            {
                arg.Variables.GetVariable("FalseSafeRelayActivate").ValueInt = 0;
                arg.Variables.GetVariable("FalseSafeRelayActivate").Status = InstanceDataStatusTypes.allDataLoaded;
            }
            else
            {
                // Otherwise the flag is 1 for FalseSignal and 0 for any other type, and it takes
                // over the status of the AbType variable.
                if (var.ValueInt == (int)BlockDefAB.AbTypes.FalseSignal)
                    arg.Variables.GetVariable("FalseSafeRelayActivate").ValueInt = 1;
                else
                    arg.Variables.GetVariable("FalseSafeRelayActivate").ValueInt = 0;

                arg.Variables.GetVariable("FalseSafeRelayActivate").Status = var.Status;
            }

            //AbType "aus" auf "angezeigt" setzen
            for (int i = RelaisStart; i < RelaisStart + NumRelays; i++)
            {
                var = arg.Variables.GetVariable("AbType", "AB", i);
                if (var is not null)
                {
                    // Relay blocks 8 to 11 whose AbType is Null are set to 3 and flagged with
                    // SetOfflineChanged; blocks without AbType are skipped.
                    if (var.ValueInt == (int)BlockDefAB.AbTypes.Null)
                    {
                        var.ValueInt = 3;
                        var.SetOfflineChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Nach dem Upload den lokalen Parameter für das Rücksetzen des 1. Summenzählers setzen 
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Nach dem Upload den lokalen Parameter für das Rücksetzen des 1. Summenzählers setzen ")]
        [UsedVariables("FbTotalizerResetTime, FbTotalizerResetTimeLocal")]
        [UsedFunctions("IsMstActive")]
        public void PostReadFbTotalizerResetTime(DtmMethodArgument arg)
        {
            // MaxMstCount is read again on each pass of the loop; inactive measuring points keep
            // their local string unchanged.
            for (int i = 1; i <= arg.Variables.GetVariable("MaxMstCount").ValueInt; i++)
            {
                if (IsMstActive(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i)))
                {
                    // The reset time in seconds becomes an "hh:mm" string and the seconds are
                    // dropped. Example: 45296 s gives 754 min, 12 h and 34 remaining minutes, so
                    // "12:34". The "00" format only pads, so 100 hours or more print three digits.
                    int seconds = arg.Variables.GetVariable("FbTotalizerResetTime", "FB", i).ValueInt;
                    int minutes = seconds / 60;
                    int hours = minutes / 60;
                    int remainingMinutes = minutes - hours * 60;

                    arg.Variables.GetVariable("FbTotalizerResetTimeLocal", "FB", i).SetOnlineValue(hours.ToString("00") + ":" + remainingMinutes.ToString("00"));
                }
            }
        }

        /// <summary>
        /// Nach dem Upload den lokalen Parameter für das Rücksetzen des 2. Summenzählers setzen 
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Nach dem Upload den lokalen Parameter für das Rücksetzen des 2. Summenzählers setzen ")]
        [UsedVariables("FbTotalizer2ResetTime, FbTotalizer2ResetTimeLocal")]
        [UsedFunctions("IsMstActive")]
        public void PostReadFbTotalizer2ResetTime(DtmMethodArgument arg)
        {
            // Same conversion as for the first totalizer, using FbTotalizer2ResetTime and
            // FbTotalizer2ResetTimeLocal.
            for (int i = 1; i <= arg.Variables.GetVariable("MaxMstCount").ValueInt; i++)
            {
                if (IsMstActive(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i)))
                {
                    int seconds = arg.Variables.GetVariable("FbTotalizer2ResetTime", "FB", i).ValueInt;
                    int minutes = seconds / 60;
                    int hours = minutes / 60;
                    int remainingMinutes = minutes - hours * 60;

                    arg.Variables.GetVariable("FbTotalizer2ResetTimeLocal", "FB", i).SetOnlineValue(hours.ToString("00") + ":" + remainingMinutes.ToString("00"));
                }
            }
        }

        /// <summary>
        /// Nach dem Upload den lokalen Parameter für den Kopierzeitpunkt im Datenlogger umrechnen
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Nach dem Upload den lokalen Parameter für den Kopierzeitpunkt im Datenlogger umrechnen")]
        [UsedVariables("MbTriggerTimeH, MbTriggerTimeM, MbTriggerTimeS, MbTriggerTime")]
        [UsedFunctions("")]
        public void PostReadMbTriggerTimeH(DtmMethodArgument arg)
        {
            // Reverse of PostEditMbTriggerTime for MB block 1.
            int i = 1;

            int h = arg.Variables.GetVariable("MbTriggerTimeH", "MB", i).ValueInt;
            int m = arg.Variables.GetVariable("MbTriggerTimeM", "MB", i).ValueInt;
            int s = arg.Variables.GetVariable("MbTriggerTimeS", "MB", i).ValueInt;

            // Only hours and minutes count toward the result; for example, 12 h 34 min gives 45240
            // s.
            int triggertime = (h * 3600) + (m * 60);

            arg.Variables.GetVariable("MbTriggerTime").SetOnlineValue(triggertime);
        }

        /// <summary>
        /// Nach dem Upload den lokalen Parameter für die Summe der Speicherverwaltung 
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Nach dem Upload den lokalen Parameter für die Summe der Speicherverwaltung")]
        [UsedVariables("TrendMaxMemory,TrendMaxMemorySummary")]
        [UsedFunctions("")]
        public void PostReadTrendMaxMemory(DtmMethodArgument arg)
        {
            // Same sum as PostEditTrendMaxMemory, written as an online value without the range
            // check or any status change.
            int sum = 0;
            for (int i = 0; i <= 2; i++)
            {
                sum += arg.Variables.GetVariable("TrendMaxMemory", "TB", i).ValueInt;
            }
            arg.Variables.GetVariable("TrendMaxMemorySummary").SetOnlineValue(sum);
        }

        /// <summary>
        /// SdCardMemory aufspalten
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("SdCardMemory aufspalten")]
        [UsedVariables("SdCardMemoryComplete, SdCardMemoryUsed")]
        [UsedFunctions("SdCardMemoryCompleteValueFunction,SdCardMemoryUsedValueFunction")]
        public void PostReadSdCardMemory(DtmMethodArgument arg)
        {
            // Both parts are derived only when SdCardMemory exists; otherwise the derived values
            // are left untouched.
            if (arg.Variables.GetVariable("SdCardMemory") is not null)
            {
                arg.Variables.GetVariable("SdCardMemoryComplete").SetOnlineValue(SdCardMemoryCompleteValueFunction(arg));
                arg.Variables.GetVariable("SdCardMemoryUsed").SetOnlineValue(SdCardMemoryUsedValueFunction(arg));
            }
        }

        /// <summary>
        /// TB-Parameter mit richtiger Einheit belegen
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("TB-Parameter mit richtiger Einheit belegen")]
        [UsedVariables("TrendValueUnit")]
        [UsedFunctions("")]
        public void PostPageDeviceTrendTimeConfig(DtmMethodArgument arg)
        {
            int blockNo = arg.BlockNo;
            // TrendValueUnit of the current TB block comes from DeviceTrendUnitCode.
            arg.Variables.GetVariable("TrendValueUnit", "TB", blockNo).SetOfflineValue(DeviceTrendUnitCode(arg));

            // The two assistant flags choose TrendModeSel: sample rate alone gives
            // Min_SingleValue, difference alone gives Max_SingleValue, and both give
            // Min_SingleValue_Max_SingleValue. With neither active, TrendModeSel is left
            // unchanged.
            var samplerateActive = arg.Variables.GetVariable("DeviceTrendAssist_Samplerate").ValueInt == VariableValues.DeviceTrendAssist.Aktiv;
            var differenceActive = arg.Variables.GetVariable("DeviceTrendAssist_Difference").ValueInt == VariableValues.DeviceTrendAssist.Aktiv;

            if (samplerateActive && !differenceActive)
                arg.Variables.GetVariable("TrendModeSel", "TB", blockNo).SetOfflineValue(VariableValues.TrendMode.Min_SingleValue);

            // The non-short-circuit & on two bool values gives the same result as && here.
            if (!samplerateActive & differenceActive)
                arg.Variables.GetVariable("TrendModeSel", "TB", blockNo).SetOfflineValue(VariableValues.TrendMode.Max_SingleValue);

            if (samplerateActive & differenceActive)
                arg.Variables.GetVariable("TrendModeSel", "TB", blockNo).SetOfflineValue(VariableValues.TrendMode.Min_SingleValue_Max_SingleValue);

            // The source type is set to MesswertVonMst on every call, whatever the flags are.
            arg.Variables.GetVariable("TrendSourceType", "TB", blockNo).SetOfflineValue(VariableValues.TrendSourceType.MesswertVonMst);
        }
    }
}
