/*
 * Decides whether configuration pages, fields and notes are shown for output blocks ("AB"),
 * function blocks ("FB"), inputs and the colour signalisation settings. Each predicate takes a
 * DtmMethodArgument, reads instance variables from arg.Variables by name, block type and block
 * number, and returns a bool, while its attributes record a description plus the variables and
 * functions it depends on. Several predicates build on others: pump-related ones call
 * IsRelayPumpControl, AbPumpWeatherRelayVisible requires AbPumpWeatherVisible, and
 * ColourBaseRelay1/2Visible defer to AbRelais1/2Visible. Some ignore arg.BlockNo and read fixed
 * relay blocks 8 to 13. Others loop over Mst indices 1..MaxMstCount, building a temporary argument
 * for each index. No state is kept between calls and no variable is written.
 */
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    public partial class MetV2Functions : MetScanPrMethods
    {
        /// <summary>
        /// Returns true only when the FB block at arg.BlockNo has FbScalingUnitGroupSel equal to
        /// the list item number below. Every other selection, including 0, hides the field.
        /// </summary>
        [DtmFunction("Seite Abgleicheinheit: Dichte u. Dichteeinheit nur bei Druckeinheiten anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool UserDefinedScalingUnitVisible(DtmMethodArgument arg)
        {
            // Compared directly against the stored integer with no enum in between. If the entries
            // in the group dropdown are reordered, this number must move with them.
            const int dropdownListItemNo = 11;
            return arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).ValueInt == dropdownListItemNo;
        }

        /// <summary>
        /// True when the FB block's FbScalingUnitSel equals UserDefinedUnitNo. This is a plain
        /// equality test on the raw selection index.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("FbScalingUnitSel")]
        [UsedFunctions("")]
        public bool UserDefinedUnitSelected(DtmMethodArgument arg)
        {
            // The variable is dereferenced without a null check, so this predicate assumes
            // FbScalingUnitSel exists for the current FB block.
            return arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt == UserDefinedUnitNo;
        }

        /// <summary>
        /// Shown exactly when the current block runs a relay pump control. The decision is
        /// delegated entirely to IsRelayPumpControl with the argument's own block number.
        /// </summary>
        [DtmFunction("Modus der Pumpensteuerung")]
        [UsedVariables("")]
        [UsedFunctions("IsRelayPumpControl")]
        public override bool AbRelaisOperationModeVisible(DtmMethodArgument arg)
        {
            return IsRelayPumpControl(arg, arg.BlockNo);
        }

        /// <summary>
        /// Uses the same rule as AbRelaisOperationModeVisible. Forced pump switching is offered
        /// only for blocks that IsRelayPumpControl reports as pump controls.
        /// </summary>
        [DtmFunction("Pumpenzwangsumschaltung sichtbar bei Betriebsart: Pumpensteuerungen")]
        [UsedVariables("")]
        [UsedFunctions("IsRelayPumpControl")]
        public override bool PumpSwitchingForceVisible(DtmMethodArgument arg)
        {
            return IsRelayPumpControl(arg, arg.BlockNo);
        }


        /// <summary>
        /// Visible when AbPumpSwitchingForce on the current AB block is non-zero. Any non-zero
        /// value counts, not just 1.
        /// </summary>
        [DtmFunction("Umschaltzeit sichtbar bei Betriebsart: Pumpensteuerungen")]
        [UsedVariables("AbPumpSwitchingForce")]
        [UsedFunctions("")]
        public override bool AbPumpSwitchingForceTimeVisible(DtmMethodArgument arg)
        {
            InstanceVariable v = arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", arg.BlockNo);
            // A missing AbPumpSwitchingForce variable is treated as "not forced", so the switching
            // time stays hidden instead of throwing.
            if (v != null)
            {
                if (v.ValueInt != 0)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Both conditions must hold. The relay mode must be PumpSt2 or PumpSt4, and the operation
        /// mode must be Alternate. Example: mode PumpSt4 with operation mode Alternate gives true,
        /// while PumpSt1 gives false without reading the operation mode.
        /// </summary>
        [DtmFunction("Betrieb mit Schönwetterpumpe")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public override bool AbPumpWeatherVisible(DtmMethodArgument arg)
        {
            InstanceVariable v = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo);
            if (v != null)
            {
                if ((v.ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt2) || (v.ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt4))
                {
                    // AbRelaisOperationMode is read only after the mode check has passed, and it
                    // is read without a null check. It must therefore exist on every block that
                    // can be set to PumpSt2 or PumpSt4.
                    if (arg.Variables.GetVariable("AbRelaisOperationMode", "AB", arg.BlockNo).ValueInt == (int)BlockDefAB.OperationModesRelais.Alternate)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Visible for AbRelaisModeLocalSel values 1 to 6 and 12 to 17. The values 0, 7 to 11 and
        /// anything above 17 fall through to false.
        /// </summary>
        [DtmFunction("Zeigt an ob AbFalseSignalFunctionSel sichtbar ist")]
        [UsedVariables("AbRelaisModeLocalSel")]
        [UsedFunctions("")]
        public override bool AbFalseSignalFunctionSelVisible(DtmMethodArgument arg)
        {
            switch (arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).ValueInt)
            {
                case (1):
                case (2):
                case (3):
                case (4):
                case (5):
                case (6):
                case (12):
                case (13):
                case (14):
                case (15):
                case (16):
                case (17):
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the same value list and the same variable as AbFalseSignalFunctionSelVisible, so
        /// both predicates always agree for a given block.
        /// </summary>
        [DtmFunction("Zeigt an ob AbFalseSignalFunctionSel sichtbar ist")]
        [UsedVariables("AbType")]
        [UsedFunctions("")]
        public bool AbFalseSignalFunctionSelAssiVisible(DtmMethodArgument arg)
        {
            switch (arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).ValueInt)
            {
                case (1):
                case (2):
                case (3):
                case (4):
                case (5):
                case (6):
                case (12):
                case (13):
                case (14):
                case (15):
                case (16):
                case (17):
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Threshold fields are shown only for AbType 1, and then only if the block is not a pump
        /// control. Example: AbType 1 with IsRelayPumpControl false gives true. AbType 1 with
        /// IsRelayPumpControl true gives false, because pump controls use their own switching-point
        /// page.
        /// </summary>
        [DtmFunction("Sichtbarkeit Oberer Schaltpunkt/Unterer Schaltpunkt (Pumpensteuerung hat im Assi eine eigene Seite für Schaltpunkte")]
        [UsedVariables("AbType")]
        [UsedFunctions("IsRelayPumpControl")]
        public bool AbRelaisThresholdVisible(DtmMethodArgument arg)
        {
            // Any AbType other than 1 returns false before IsRelayPumpControl is consulted.
            if (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 1)
            {
                if (IsRelayPumpControl(arg, arg.BlockNo))
                    return false;
                else
                    return true;
            }
            else
                return false;
        }

        /// <summary>
        /// True only for relay mode PumpSt2. The other pump modes and all non-pump modes return
        /// false.
        /// </summary>
        [DtmFunction("Modus der Pumpensteuerung bei Pumpensteuerung 2 sichtbar")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public bool AbRelaisOperationModePump2Visible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Evaluates the same condition as AbRelaisOperationModePump2Visible. A change to one
        /// should normally be mirrored in the other.
        /// </summary>
        [DtmFunction("Modus der Pumpensteuerung bei Pumpensteuerung 2 sichtbar")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public bool AbRelaisModePump2Visible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Requires a pump-control block whose AbRelaisOperationMode is exactly 0xFF (255).
        /// Non-pump blocks short-circuit to false without reading the operation mode.
        /// </summary>
        [DtmFunction("Modus der Pumpensteuerung und Staffelbetrieb sichtbar")]
        [UsedVariables("AbRelaisOperationMode")]
        [UsedFunctions("IsRelayPumpControl")]
        public bool AbRelaisOperationModeSequencedVisible(DtmMethodArgument arg)
        {
            if (IsRelayPumpControl(arg, arg.BlockNo))
            {
                if (arg.Variables.GetVariable("AbRelaisOperationMode", "AB", arg.BlockNo).ValueInt == 0xFF)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same structure as the sequenced check, but the operation mode is compared with the
        /// literal 1 rather than with the OperationModesRelais enum used in AbPumpWeatherVisible.
        /// </summary>
        [DtmFunction("Modus der Pumpensteuerung und Wechselbetrieb sichtbar")]
        [UsedVariables("AbRelaisOperationMode")]
        [UsedFunctions("IsRelayPumpControl")]
        public bool AbRelaisOperationModeAlternatingVisible(DtmMethodArgument arg)
        {
            if (IsRelayPumpControl(arg, arg.BlockNo))
            {
                if (arg.Variables.GetVariable("AbRelaisOperationMode", "AB", arg.BlockNo).ValueInt == 1)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Each of the four note predicates matches a single RelaisOutputModes value. Since one
        /// block holds one AbRelaisModeSel value, at most one of these notes is visible for that
        /// block.
        /// </summary>
        [DtmFunction("Sichtbarkeit der Notiz für Pumpensteuerung 1")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public bool PumpControl1Visible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt1);
        }

        [DtmFunction("Sichtbarkeit der Notiz für Pumpensteuerung 2")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public bool PumpControl2Visible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt2);
        }

        [DtmFunction("Sichtbarkeit der Notiz für Pumpensteuerung 3")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public bool PumpControl3Visible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt3);
        }

        [DtmFunction("Sichtbarkeit der Notiz für Pumpensteuerung 4")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public bool PumpControl4Visible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt4);
        }

        /// <summary>
        /// Builds on AbPumpWeatherVisible, so the relay choice appears only in PumpSt2 or PumpSt4
        /// with Alternate operation. It additionally requires AbPumpWeatherActive to be 1.
        /// </summary>
        [DtmFunction("Sichtbarkeit der Relaisauswahl für die Schönwetterpumpe")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public bool AbPumpWeatherRelayVisible(DtmMethodArgument arg)
        {
            if (AbPumpWeatherVisible(arg))
            {
                InstanceVariable v = arg.Variables.GetVariable("AbPumpWeatherActive", "AB", arg.BlockNo);
                // If AbPumpWeatherActive is missing, or holds any value other than 1, the relay
                // selection stays hidden.
                if (v != null)
                {
                    if (v.ValueInt == 1)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Visible only when AbPumpMonitoringActive equals 1 on the current AB block. Other
        /// non-zero values hide the field.
        /// </summary>
        [DtmFunction("Sichtbarkeit der Relaisüberwachung")]
        [UsedVariables("AbPumpMonitoringActive")]
        [UsedFunctions("")]
        public bool AbPumpMonitoringDeviceVisible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", arg.BlockNo).ValueInt == 1);
        }

        /// <summary>
        /// DeviceType is read with no block type or number, so it is a device-wide value. Only the
        /// six listed codes enable pump monitoring. Unknown device types hide it.
        /// </summary>
        [DtmFunction("Sichtbarkeit der Pumpenüberwachung nur bei Geräten mit HART")]
        [UsedVariables("DeviceType")]
        [UsedFunctions("")]
        public bool AbPumpMonitoringActiveVisible(DtmMethodArgument arg)
        {
            switch (arg.Variables.GetVariable("DeviceType").ValueInt)
            {
                case (2161):
                case (2162):
                case (2361):
                case (2362):
                case (2861):
                case (2862):
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Evaluates the same condition as AbPumpMonitoringDeviceVisible, which is
        /// AbPumpMonitoringActive equal to 1 on the current block.
        /// </summary>
        [DtmFunction("Relais: Rückmeldezeit sichtbar")]
        [UsedVariables("AbPumpMonitoringActive,")]
        [UsedFunctions("")]
        public bool AbPumpMonitoringTimeVisible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", arg.BlockNo).ValueInt == 1)
            {
                return true;
            }
            return false;
        }

        [DtmFunction("Relais: Signalpegel für Pumpenstörmeldung sichtbar")]
        [UsedVariables("AbPumpMonitoringActive")]
        [UsedFunctions("IsZalvarenService")]
        public bool AbPumpMonitoringLevelVisible(DtmMethodArgument arg)
        {
            // Besides active monitoring, the signal level also requires IsZalvarenService to
            // return true.
            if (arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", arg.BlockNo).ValueInt == 1 && IsZalvarenService(arg))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ignores arg.BlockNo and always inspects block 8. The Relay1 to Relay4 variants use
        /// blocks 8, 9, 10 and 11, and the "...Visible1" set tests for an AbSourceBlock value of 1.
        /// </summary>
        [DtmFunction("Mst1-Relais 1: Relaisschaltpunkte der Pumpensteuerung sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsRelayPumpControl")]
        public bool Relay1SwitchingPointVisible1(DtmMethodArgument arg)
        {
            int blockNo = 8;
            InstanceVariable abSourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", blockNo);
            // The null check runs before IsRelayPumpControl, so a block that lacks AbSourceBlock
            // returns false without querying the pump control state.
            if (abSourceBlock == null)
                return false;
            // Both parts must be true. Example: block 8 as a pump control with AbSourceBlock 1
            // gives true, while the same block with AbSourceBlock 2 gives false here and true in
            // Relay1SwitchingPointVisible2.
            return (IsRelayPumpControl(arg, blockNo) && (abSourceBlock.ValueInt == 1));
        }

        [DtmFunction("Mst1-Relais 2: Relaisschaltpunkte der Pumpensteuerung sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsRelayPumpControl")]
        public bool Relay2SwitchingPointVisible1(DtmMethodArgument arg)
        {
            int blockNo = 9;
            InstanceVariable abSourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", blockNo);
            if (abSourceBlock == null)
                return false;
            return (IsRelayPumpControl(arg, blockNo) && (abSourceBlock.ValueInt == 1));
        }

        [DtmFunction("Mst1-Relais 3: Relaisschaltpunkte der Pumpensteuerung sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsRelayPumpControl")]
        public bool Relay3SwitchingPointVisible1(DtmMethodArgument arg)
        {
            int blockNo = 10;
            InstanceVariable abSourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", blockNo);
            if (abSourceBlock == null)
                return false;
            return (IsRelayPumpControl(arg, blockNo) && (abSourceBlock.ValueInt == 1));
        }

        [DtmFunction("Mst1-Relais 4: Relaisschaltpunkte der Pumpensteuerung sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsRelayPumpControl")]
        public bool Relay4SwitchingPointVisible1(DtmMethodArgument arg)
        {
            int blockNo = 11;
            InstanceVariable abSourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", blockNo);
            if (abSourceBlock == null)
                return false;
            return (IsRelayPumpControl(arg, blockNo) && (abSourceBlock.ValueInt == 1));
        }

        /// <summary>
        /// Mirrors Relay1SwitchingPointVisible1 on the same block 8, but requires AbSourceBlock to
        /// be 2. For any one block, at most one of the two variants can be true.
        /// </summary>
        [DtmFunction("Mst2-Relais 1: Relaisschaltpunkte der Pumpensteuerung sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsRelayPumpControl")]
        public bool Relay1SwitchingPointVisible2(DtmMethodArgument arg)
        {
            int blockNo = 8;
            InstanceVariable abSourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", blockNo);
            if (abSourceBlock == null)
                return false;
            return (IsRelayPumpControl(arg, blockNo) && (abSourceBlock.ValueInt == 2));
        }

        [DtmFunction("Mst2-Relais 2: Relaisschaltpunkte der Pumpensteuerung sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsRelayPumpControl")]
        public bool Relay2SwitchingPointVisible2(DtmMethodArgument arg)
        {
            int blockNo = 9;
            InstanceVariable abSourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", blockNo);
            if (abSourceBlock == null)
                return false;
            return (IsRelayPumpControl(arg, blockNo) && (abSourceBlock.ValueInt == 2));
        }

        [DtmFunction("Mst2-Relais 3: Relaisschaltpunkte der Pumpensteuerung sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsRelayPumpControl")]
        public bool Relay3SwitchingPointVisible2(DtmMethodArgument arg)
        {
            int blockNo = 10;
            InstanceVariable abSourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", blockNo);
            if (abSourceBlock == null)
                return false;
            return (IsRelayPumpControl(arg, blockNo) && (abSourceBlock.ValueInt == 2));
        }

        [DtmFunction("Mst2-Relais 4: Relaisschaltpunkte der Pumpensteuerung sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsRelayPumpControl")]
        public bool Relay4SwitchingPointVisible2(DtmMethodArgument arg)
        {
            int blockNo = 11;
            InstanceVariable abSourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", blockNo);
            if (abSourceBlock == null)
                return false;
            return (IsRelayPumpControl(arg, blockNo) && (abSourceBlock.ValueInt == 2));
        }

        /// <summary>
        /// Visibility depends only on IsCompatibleVersion with the argument "D". No block variable
        /// is read.
        /// </summary>
        [DtmFunction("Auswahl Ein (mit Pumpenbereitschaft) bei Pumpenüberwachung versionsabhängig sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion")]
        public bool PumpReadinessVisible(DtmMethodArgument arg)
        {
            return IsCompatibleVersion("D", arg.Variables);
        }

        /// <summary>
        /// Shows the info text exactly when FalseSafeRelayActivateEnabled returns false, so the
        /// info and the enabled control are never shown together.
        /// </summary>
        [DtmFunction("Sichtbarkeit der Info auf der Seite Störmelderelais")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool FalseSaveRelayInfoVisible(DtmMethodArgument arg)
        {
            return !FalseSafeRelayActivateEnabled(arg);
        }


        /// <summary>
        /// Each of the four list wrappers passes its own RelaisOutputModes value to
        /// PumpControlListVisible and adds no logic of its own.
        /// </summary>
        [DtmFunction("Sichtbarkeit der Pumpensteuerung 1 (Nur bei einer Messstelle sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PumpControl1ListVisible(DtmMethodArgument arg)
        {
            BlockDefAB.RelaisOutputModes pumpControlNo = BlockDefAB.RelaisOutputModes.PumpSt1;
            return PumpControlListVisible(pumpControlNo, arg);
        }

        [DtmFunction("Sichtbarkeit der Pumpensteuerung 2 (Nur bei einer Messstelle sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PumpControl2ListVisible(DtmMethodArgument arg)
        {
            BlockDefAB.RelaisOutputModes pumpControlNo = BlockDefAB.RelaisOutputModes.PumpSt2;
            return PumpControlListVisible(pumpControlNo, arg);
        }

        [DtmFunction("Sichtbarkeit der Pumpensteuerung 3 (Nur bei einer Messstelle sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PumpControl3ListVisible(DtmMethodArgument arg)
        {
            BlockDefAB.RelaisOutputModes pumpControlNo = BlockDefAB.RelaisOutputModes.PumpSt3;
            return PumpControlListVisible(pumpControlNo, arg);
        }

        [DtmFunction("Sichtbarkeit der Pumpensteuerung 4 (Nur bei einer Messstelle sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PumpControl4ListVisible(DtmMethodArgument arg)
        {
            BlockDefAB.RelaisOutputModes pumpControlNo = BlockDefAB.RelaisOutputModes.PumpSt4;
            return PumpControlListVisible(pumpControlNo, arg);
        }

        /// <summary>
        /// Hides a pump-control entry when an active Mst other than the one feeding the current
        /// block already has a relay in that mode. For each such Mst it scans every relay block and
        /// checks for one whose AbSourceBlock names that Mst and whose AbRelaisModeSel equals
        /// pumpControlNo. If none is found, the entry stays visible.
        /// </summary>
        [DtmFunction("Sichtbarkeit der Pumpensteuerung 4 (Nur bei einer Messstelle sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        private bool PumpControlListVisible(BlockDefAB.RelaisOutputModes pumpControlNo, DtmMethodArgument arg)
        {
            // This is the Mst index that feeds the current block. Relays belonging to this Mst are
            // never counted as conflicts.
            int abSourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt;
            // The loop bound is read from MaxMstCount on every iteration. If MaxMstCount is 0 or
            // less, the loop body never runs and the method returns true.
            for (int i = 1; i <= arg.Variables.GetVariable("MaxMstCount").ValueInt; i++)
            {
                // Builds a copy of the argument with block number i, so that IsMstActive evaluates
                // Mst i instead of the caller's block.
                DtmMethodArgument argTemp = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i);
                if (IsMstActive(argTemp))
                {
                    if (i != abSourceBlock)
                    {
                        for (int j = 1; j <= arg.Variables.GetVariable("MaxRelaisCount").ValueInt; j++)
                        {
                            // Relay item numbers 1..MaxRelaisCount are translated to AB block
                            // numbers per device type through BlockNoFromItemNo, rather than using
                            // the fixed block numbers 8 to 13 found elsewhere in this class.
                            int blockNoRelais = BlockNoFromItemNo(j, "AB", "relais", arg.Context.DeviceTypeId);
                            InstanceVariable abSourceBlockTemp = arg.Variables.GetVariable("AbSourceBlock", "AB", blockNoRelais);
                            if (abSourceBlockTemp != null)
                            {
                                // Example: the current block is fed by Mst 1, and Mst 2 is active.
                                // A relay with AbSourceBlock 2 and mode PumpSt3 makes
                                // PumpControl3ListVisible return false.
                                if (abSourceBlockTemp.ValueInt == i)
                                {
                                    // AbRelaisModeSel is read without a null check, but only after
                                    // AbSourceBlock was found on the same relay block.
                                    if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockNoRelais).ValueInt == (int)pumpControlNo)
                                        return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Visible when FbSourceBlock on the current FB block is below 16. Any value of 16 or above
        /// hides the sensor info.
        /// </summary>
        [DtmFunction("Sichtbarkeit der Info des angeschlossenen HART-Sensors")]
        [UsedVariables("FbSourceBlock")]
        [UsedFunctions("")]
        public bool SensorInfoVisible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueInt < 16)
                return true;
            return false;
        }

        /// <summary>
        /// Example: a current input on block 1 gives true. Block 3 always gives false. Block 2
        /// gives false only when IsTwoChannelOneSensorApp is also true.
        /// </summary>
        [DtmFunction("Sichtbarkeit der Seite Sensorkennwerte(4..20mA)")]
        [UsedVariables("")]
        [UsedFunctions("IsCurrentInput")]
        public bool SensorCharacteristicsVisible(DtmMethodArgument arg)
        {
            if (IsCurrentInput(arg))
            {
                // Block 3 is excluded from this page. InputMst3Visible covers block 3 instead.
                if (arg.BlockNo != 3)
                {
                    if (!IsTwoChannelOneSensorApp(arg) || arg.BlockNo != 2)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shown for HART inputs on any block except 3. It follows the same block-3 exclusion as
        /// SensorCharacteristicsVisible, but has no two-channel rule.
        /// </summary>
        [DtmFunction("Sichtbarkeit der Seite Sensorkennwerte(HART-Gerät)")]
        [UsedVariables("")]
        [UsedFunctions("IsHartInput")]
        public bool MetSensorValueSelVisible(DtmMethodArgument arg)
        {
            if (IsHartInput(arg))
            {
                if (arg.BlockNo != 3)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True for block 3 only. This is the complement of the block-3 exclusions in the two
        /// sensor page predicates above.
        /// </summary>
        [DtmFunction("Sichtbarkeit der Seite Eingang für Mst 3")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool InputMst3Visible(DtmMethodArgument arg)
        {
            if (arg.BlockNo == 3)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Both input wrappers fix the input number, 1 or 2, and delegate to EbInputVisible.
        /// </summary>
        [DtmFunction("Eingang 1 an eine Messstelle angeschlossen?")]
        [UsedVariables("")]
        [UsedFunctions("EbInputVisible")]
        public bool EbInput1Visible(DtmMethodArgument arg)
        {
            int ebNo = 1;
            return EbInputVisible(arg, ebNo);
        }

        [DtmFunction("Eingang 2 an eine Messstelle angeschlossen?")]
        [UsedVariables("")]
        [UsedFunctions("EbInputVisible")]
        public bool EbInput2Visible(DtmMethodArgument arg)
        {
            int ebNo = 2;
            return EbInputVisible(arg, ebNo);
        }

        /// <summary>
        /// Returns true as soon as any active Mst i has FbSourceBlock equal to ebNo. The FB block
        /// number used for the lookup is the Mst index i itself. Example: Mst 2 active with
        /// FbSourceBlock 1 makes input 1 visible.
        /// </summary>
        [DtmFunction("Eingang an eine Messstelle angeschlossen?")]
        [UsedVariables("MaxMstCount,FbSourceBlock")]
        [UsedFunctions("IsMstActive")]
        public bool EbInputVisible(DtmMethodArgument arg, int ebNo)
        {
            for (int i = 1; i <= arg.Variables.GetVariable("MaxMstCount").ValueInt; i++)
            {
                DtmMethodArgument argTemp = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i);
                // IsMstActive is evaluated on a temporary argument carrying block number i, so
                // inactive Msts are skipped before their FB variable is read.
                if (IsMstActive(argTemp))
                {
                    if (arg.Variables.GetVariable("FbSourceBlock", "FB", i).ValueInt == ebNo)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the current AB block's AbSourceBlock equals 1. The Mst2 and Mst3 variants
        /// differ only in the compared value, 2 or 3, and all three treat a missing variable as
        /// false.
        /// </summary>
        [DtmFunction("Messstelle 1: Sichtbarkeit der Relais/Stromausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("AbSourceBlock")]
        [UsedFunctions("")]
        public bool AbMwStateMst1Visible(DtmMethodArgument arg)
        {
            int messstellenNo = 1;
            InstanceVariable abSourceBlockTemp = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo);
            return (abSourceBlockTemp != null && abSourceBlockTemp.ValueInt == messstellenNo);
        }

        [DtmFunction("Messstelle 2: Sichtbarkeit der Relais/Stromausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("AbSourceBlock")]
        [UsedFunctions("")]
        public bool AbMwStateMst2Visible(DtmMethodArgument arg)
        {
            int messstellenNo = 2;
            InstanceVariable abSourceBlockTemp = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo);
            return (abSourceBlockTemp != null && abSourceBlockTemp.ValueInt == messstellenNo);
        }

        [DtmFunction("Messstelle 3: Sichtbarkeit der Relais/Stromausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("AbSourceBlock")]
        [UsedFunctions("")]
        public bool AbMwStateMst3Visible(DtmMethodArgument arg)
        {
            int messstellenNo = 3;
            InstanceVariable abSourceBlockTemp = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo);
            return (abSourceBlockTemp != null && abSourceBlockTemp.ValueInt == messstellenNo);
        }

        /// <summary>
        /// Relays 1 to 6 map to the fixed AB block numbers 8 to 13. Each wrapper passes its own
        /// block number to AbRelaisVisible.
        /// </summary>
        [DtmFunction("Sichtbarkeit der benutzten Relaisausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("AbRelaisVisible")]
        public bool AbRelais1Visible(DtmMethodArgument arg)
        {
            int abNo = 8;
            return AbRelaisVisible(arg, abNo);
        }

        [DtmFunction("Sichtbarkeit der benutzten Relaisausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("AbRelaisVisible")]
        public bool AbRelais2Visible(DtmMethodArgument arg)
        {
            int abNo = 9;
            return AbRelaisVisible(arg, abNo);
        }

        [DtmFunction("Sichtbarkeit der benutzten Relaisausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("AbRelaisVisible")]
        public bool AbRelais3Visible(DtmMethodArgument arg)
        {
            int abNo = 10;
            return AbRelaisVisible(arg, abNo);
        }

        [DtmFunction("Sichtbarkeit der benutzten Relaisausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("AbRelaisVisible")]
        public bool AbRelais4Visible(DtmMethodArgument arg)
        {
            int abNo = 11;
            return AbRelaisVisible(arg, abNo);
        }

        [DtmFunction("Sichtbarkeit der benutzten Relaisausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("AbRelaisVisible")]
        public bool AbRelais5Visible(DtmMethodArgument arg)
        {
            int abNo = 12;
            return AbRelaisVisible(arg, abNo);
        }

        [DtmFunction("Sichtbarkeit der benutzten Relaisausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("AbRelaisVisible")]
        public bool AbRelais6Visible(DtmMethodArgument arg)
        {
            int abNo = 13;
            return AbRelaisVisible(arg, abNo);
        }

        /// <summary>
        /// A relay is listed when its block's AbSourceBlock is 1, 2 or 3. Other values, including
        /// 0, and a missing variable, return false.
        /// </summary>
        [DtmFunction("Sichtbarkeit der benutzten Relaisausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("AbSourceBlock")]
        [UsedFunctions("")]
        public bool AbRelaisVisible(DtmMethodArgument arg, int abNo)
        {
            InstanceVariable abSourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", abNo);
            if (abSourceBlock != null)
            {
                switch (abSourceBlock.ValueInt)
                {
                    case (1):
                    case (2):
                    case (3):
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same 1-to-3 rule as AbRelaisVisible, but applies it to the current block
        /// instead of a fixed relay block.
        /// </summary>
        [DtmFunction("Sichtbarkeit der benutzten Stromausgänge auf der Seite Messwerte")]
        [UsedVariables("AbSourceBlock")]
        [UsedFunctions("")]
        public bool AbCurrentOutputVisible(DtmMethodArgument arg)
        {
            InstanceVariable abSourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo);
            if (abSourceBlock != null)
            {
                switch (abSourceBlock.ValueInt)
                {
                    case (1):
                    case (2):
                    case (3):
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches only AbSourceBlock 1. AbMst2Visible and AbMst3Visible match only 2 and 3, so at
        /// most one of the three is true for a block.
        /// </summary>
        [DtmFunction("Sichtbarkeit der der benutzten Ausgänge der Messstelle 1")]
        [UsedVariables("AbSourceBlock")]
        [UsedFunctions("")]
        public bool AbMst1Visible(DtmMethodArgument arg)
        {
            InstanceVariable abSourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo);
            if (abSourceBlock != null)
            {
                switch (abSourceBlock.ValueInt)
                {
                    case (1):
                        return true;
                }
            }
            return false;
        }

        [DtmFunction("Sichtbarkeit der der benutzten Ausgänge der Messstelle 2")]
        [UsedVariables("AbSourceBlock")]
        [UsedFunctions("")]
        public bool AbMst2Visible(DtmMethodArgument arg)
        {
            InstanceVariable abSourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo);
            if (abSourceBlock != null)
            {
                switch (abSourceBlock.ValueInt)
                {
                    case (2):
                        return true;
                }
            }
            return false;
        }

        [DtmFunction("Sichtbarkeit der der benutzten Ausgänge der Messstelle 3")]
        [UsedVariables("AbSourceBlock")]
        [UsedFunctions("")]
        public bool AbMst3Visible(DtmMethodArgument arg)
        {
            InstanceVariable abSourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo);
            if (abSourceBlock != null)
            {
                switch (abSourceBlock.ValueInt)
                {
                    case (3):
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The device codes fall into two groups. The first group allows digital-input blocks 11 to
        /// 12 and the second allows blocks 11 to 14. Example: device 2362 with block 13 gives true,
        /// while device 2361 with block 13 gives false. Any other device type gives false.
        /// </summary>
        [DtmFunction("Sichtbarkeit der benutzten Digitaleingänge")]
        [UsedVariables("DeviceType")]
        [UsedFunctions("")]
        public bool EbMwDigitalInputVisible(DtmMethodArgument arg)
        {
            int blockNo = arg.BlockNo;
            switch (arg.Variables.GetVariable("DeviceType").ValueInt)
            {
                case (2161):
                case (2361):
                case (2861):
                    return ((blockNo >= 11) && (blockNo <= 12));
                case (2162):
                case (2362):
                case (2862):
                    return ((blockNo >= 11) && (blockNo <= 14));
            }
            return false;
        }

        /// <summary>
        /// Uses the same device-type list as AbPumpMonitoringActiveVisible, because it simply calls
        /// that predicate.
        /// </summary>
        [DtmFunction("Sichtbarkeit der der Messwertseite Digitaleingänge")]
        [UsedVariables("")]
        [UsedFunctions("AbPumpMonitoringActiveVisible")]
        public bool MeasuredValuesDigitalInputVisible(DtmMethodArgument arg)
        {
            return AbPumpMonitoringActiveVisible(arg);
        }

        /// <summary>
        /// Both the version check against "F" and ColourBaseSignalisation equal to 0x31 are
        /// required. The version check runs first, so the variable is read only when it passes.
        /// </summary>
        [DtmFunction("Sichtbarkeit der Messstellenauswahl bei der Betriebsanzeige")]
        [UsedVariables("ColourBaseSignalisation")]
        [UsedFunctions("")]
        public bool ColourBaseBlockNoVisible(DtmMethodArgument arg)
        {
            if (IsCompatibleVersion("F", arg.Variables) && arg.Variables.GetVariable("ColourBaseSignalisation").ValueInt == 0x31)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Requires ColourBaseSignalisation 0x32, and additionally a ColourSelectionRangeEnd other
        /// than 7. Example: 0x32 with range end 7 hides the blinking option.
        /// </summary>
        [DtmFunction("Sichtbarkeit 'Blinken' bei der Statusanzeige Relais")]
        [UsedVariables("ColourBaseSignalisation,ColourSelectionRangeEnd")]
        [UsedFunctions("")]
        public bool ColourSelectionBlinkingRelaysVisible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ColourBaseSignalisation").ValueInt == 0x32
                && arg.Variables.GetVariable("ColourSelectionRangeEnd").ValueInt != 7)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Depends only on ColourBaseSignalisation being 0x32. Unlike the numbered variants below,
        /// it does not check whether any relay is in use.
        /// </summary>
        [DtmFunction("Sichtbarkeit des Relais 1 bei der Betriebsanzeige")]
        [UsedVariables("ColourBaseSignalisation")]
        [UsedFunctions("")]
        public bool ColourBaseRelayVisible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ColourBaseSignalisation").ValueInt == 0x32)
                return true;
            else
                return false;
        }

        /// <summary>
        /// With signalisation 0x32, the result is whether relay block 8 is fed by an AbSourceBlock
        /// value of 1 to 3 (via AbRelais1Visible). With any other signalisation, it is false.
        /// </summary>
        [DtmFunction("Sichtbarkeit des Relais 1 bei der Betriebsanzeige")]
        [UsedVariables("ColourBaseSignalisation")]
        [UsedFunctions("AbRelais1Visible")]
        public bool ColourBaseRelay1Visible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ColourBaseSignalisation").ValueInt == 0x32)
                return AbRelais1Visible(arg);
            else
                return false;
        }

        /// <summary>
        /// Same as ColourBaseRelay1Visible, but checks relay block 9 through AbRelais2Visible.
        /// </summary>
        [DtmFunction("Sichtbarkeit des Relais 2 bei der Betriebsanzeige")]
        [UsedVariables("ColourBaseSignalisation")]
        [UsedFunctions("AbRelais2Visible")]
        public bool ColourBaseRelay2Visible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ColourBaseSignalisation").ValueInt == 0x32)
                return AbRelais2Visible(arg);
            else
                return false;
        }

    }
}
