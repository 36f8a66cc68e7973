/*
 * Rule functions for a DTM runtime: they decide whether controls on device pages are enabled,
 * react to edits of totalizer settings and output current modes, and build selection lists. Each
 * function reads instance variables by name from arg.Variables, either globally or per block group
 * (FB, EB, AB, TB) and block number taken from arg.BlockNo. Several checks build a new
 * DtmMethodArgument with another block number so per-point predicates such as IsMstActive,
 * FbTotalizer1Active and FbTotalizer2Active can be evaluated for a different measuring point. The
 * post-edit functions write offline values and flag variables as offline-changed instead of
 * returning a result. NewAbCurrentMode rebuilds an output block when its current mode crosses
 * between standard and pulse operation, then may call ChangeAbUnitValue, which derives each
 * output's unit from the measuring point's scaling unit.
 */
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Communication;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetV2Functions : MetScanPrMethods
    {
        /// <summary>
        /// Anwendungen der Messstellen (Werte von FbApplicationType; 1 = Universell, siehe
        /// PagePictureFiles "AdjustmentUniversal")
        /// </summary>
        public enum Mst2BaseValueSel
        {
            /// <summary>
            /// Only Universal is compared on its own; EbRangeEnabled pairs it with the mA unit.
            /// </summary>
            Universal = 1,
            /// <summary>
            /// Conversion, Interface and CriticalInterface are treated as one group: in assistant
            /// mode they lock the scaling of measuring point 2 only.
            /// </summary>
            Conversion = 11,
            Interface = 12,
            CriticalInterface = 13,
            /// <summary>
            /// SwitchOutput locks scaling in assistant mode for both block 1 and block 2 in
            /// FbScalingUnitGroupEnabled.
            /// </summary>
            SwitchOutput = 14
        }

        /// <summary>
        /// Relaisbetriebsart Schaltausgang (Wert von AbRelaisModeLocalSel)
        /// </summary>
        public enum AbValueSourceType
        {
            /// <summary>
            /// Together with the three values of AbConductivitySwitchOutputSel this gives relay
            /// modes 7 to 10, which AbFalseSignalFunctionSelEnabled treats alike.
            /// </summary>
            SwitchOutput = 7
        }

        /// <summary>
        /// Relaisbetriebsarten Leitfähigkeit/Automatik (Werte von AbRelaisModeLocalSel)
        /// </summary>
        public enum AbConductivitySwitchOutputSel
        {
            ConductivityRelais = 8,
            ConductivityAndAutomatic = 9,
            OutputAutomatic = 10
        }

        /// <summary>
        /// Speicherbetriebsarten des Messwertspeichers (Werte von TrendActionMw, Grundwert 0)
        /// </summary>
        public enum TrendActionType
        {
            /// <summary>
            /// TrendMaxMemoryEnabled returns true for More200Hours only; the other two values, and
            /// any unlisted value, disable the memory range controls.
            /// </summary>
            More200Hours = 0,
            More2500Hours = 1,
            More400Days = 2
        }

        /// <summary>
        /// HART unit codes these functions compare unit selections with. The five length units
        /// (ft, m, in, cm, mm) are the ones for which the density of a pressure measuring point
        /// can be edited.
        /// </summary>
        public enum CommonUnit
        {
            /// <summary>
            /// Milliampere is used in two roles: as the EB unit that disables range editing, and as
            /// the unit forced onto SIL outputs 10 and 11 and onto conductivity outputs.
            /// </summary>
            Milliampere = 39,
            /// <summary>
            /// These five codes are the only unit selections for which FbDensityEnabled returns
            /// true; any other code, such as 46, falls through to false.
            /// </summary>
            KilogramPerCbmAt20Grad = 44,
            KilogramPerCbmAt15Grad = 45,
            PoundPerCbfAt20Grad = 47,
            PoundPerCbfAt15Grad = 48,
            PoundPerCbfAt60Grad = 49,
            /// <summary>
            /// Kilogram is the unit ChangeAbUnitValue writes for outputs whose AbValueSel is 1 or
            /// 2.
            /// </summary>
            Kilogram = 61,
        }

        /// <summary>
        /// None is the only value, and NewAbCurrentMode returns it whenever it returns.
        /// </summary>
        private enum CommonError { None = 0 }
        /// <summary>
        /// Enable flags are compared against True (1), so any other stored value counts as off;
        /// PostEditTotalizerEnabled writes False to switch totalizer 2 off.
        /// </summary>
        private enum TrueFalse { False = 0, True = 1 }

        /// <summary>
        /// Source types and measured variables of the display view slots (see the presets of
        /// SetDefaultDisplayView): 2 shows a measured variable; 3 is the scaled value, 19 and 20
        /// the totalizers.
        /// </summary>
        private enum DisplayViewAbValueSourceType { MeasuredVariable = 2 }
        /// <summary>
        /// DisplayViewAbFormatEnabled locks the format for exactly these three measured-variable
        /// codes; PostEditTotalizerEnabled writes TotalizerTitle into slots 20 and 23.
        /// </summary>
        private enum DisplayViewAbMeasuredVariables { Scaled = 3, TotalizerTitle = 19, Totalizer2Title = 20 }

        /// <summary>
        /// Values of AbValueSel of a current output.
        /// </summary>
        private enum AbValueSel { TaradedLevel = 1, TaradedLevel2 = 2, Level = 3, Conductivity = 4 }


        [DtmFunction("Optinen für Linearisierunsassistent freigeben/sperren")]
        [UsedVariables("")]
        [UsedFunctions("LinAssistModeTankCalculationEnabled")]
        public override bool LinAssistModeOnlineTableEnabled(DtmMethodArgument arg)
        {
            // Only the presence of FbUnitSel in this FB block is tested and its value is not read.
            // A block without it disables the option; otherwise the result follows whether the
            // context reports that communication is possible.
            InstanceVariable variable = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo);
            if (variable == null) 
                return false;

            return arg.Context.CommunicationPossible;
        }

        [DtmFunction("Optinen für Linearisierunsassistent freigeben/sperren")]
        [UsedVariables("FbUnitSel")]
        [UsedFunctions("")]
        public override bool LinAssistModeImportTableEnabled(DtmMethodArgument arg)
        {
            // Same presence test as the online-table check, but the import option does not depend
            // on the connection: any block that has FbUnitSel enables it.
            InstanceVariable variable = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo);
            if (variable == null)
                return false;

            return true;
        }

        [DtmFunction("Seite Simulation: Einstellungen Messstelle u. Messgröße nur einstellbar, wenn Simulation nicht aktiv ist")]
        [UsedVariables("MwSimulationActive")]
        [UsedFunctions("")]
        public bool SimulationEnabled(DtmMethodArgument arg)
        {
            // MwSimulationActive is looked up without a block, and any nonzero value counts as
            // active; for every value exactly one of this check and SimulationValueEnabled returns
            // true.
            return arg.Variables.GetVariable("MwSimulationActive").ValueInt == 0;
        }

        [DtmFunction("Seite Simulation: Button Simulation starten, wenn Simulation schon aktiv ist")]
        [UsedVariables("MwSimulationActive")]
        [UsedFunctions("")]
        public bool SimulationValueEnabled(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("MwSimulationActive").ValueInt != 0;
        }

        [DtmFunction("Seite Configuration nur editierbar, wenn noch nie Verbindung zum Gerät aufgenommen wurde")]
        [UsedVariables("DeviceName")]
        [UsedFunctions("")]
        public bool ConfigurationMet8xxEnabled(DtmMethodArgument arg)
        {
            // The page stays editable for any DeviceName status other than allDataLoaded, so it
            // locks once a full data load has marked that variable.
            return arg.Variables.GetVariable("DeviceName").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }

        [DtmFunction("gibt an ob Linearisierugsassistent ausgeführt werden kann")]
        [UsedVariables("FbLinearisationTypeSel")]
        [UsedFunctions("")]
        public override bool LinearizationAssistentAvailable(DtmMethodArgument arg)
        {
            // gibt an ob Linearisierungsassistent ausgeführt werden kann
            if (arg.AssistantMode == false)
            {
                // Outside assistant mode only; a missing variable or a type value below 128 gives
                // false. For example, 127 gives false and 128 gives true.
                InstanceVariable linearisationUsageVariable = arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", arg.BlockNo);
                if (linearisationUsageVariable != null)
                {
                    if (linearisationUsageVariable.ValueInt >= 128)
                        return true;
                }
            }

            return false;
        }

        [DtmFunction("Ermöglicht das Ändern des Störmelderelais")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool FalseSafeRelayActivateEnabled(DtmMethodArgument arg)
        {
            // A value of exactly 1 allows changes at once; any other value runs the check on the
            // last relay.
            if (arg.Variables.GetVariable("FalseSafeRelayActivate").ValueInt == 1)
            {
                return true;
            }
            else
            {
                // MaxRelaisCount is used as the item number of the last relay, and
                // BlockNoFromItemNo maps it to that relay's AB block number for this device type.
                int maxRelaisCount = arg.Variables.GetVariable("MaxRelaisCount").ValueInt;
                int blockNo = BlockNoFromItemNo(maxRelaisCount, "AB", "relais", arg.Context.DeviceTypeId);
                arg.Variables.GetVariable("AbSourceBlock", "AB", blockNo);
                // If the relay block has no AbSourceBlock the point check is skipped and the relay
                // stays changeable.
                InstanceVariable mstRelay = arg.Variables.GetVariable("AbSourceBlock", "AB", blockNo);
                if (mstRelay != null)
                {
                    int sourceMst = arg.Variables.GetVariable("AbSourceBlock", "AB", blockNo).ValueInt;
                    // The new argument shares variables, context and dictionary but carries the
                    // source point number as its block number, so IsMstActive evaluates that point
                    // rather than the current block.
                    DtmMethodArgument sourceMstArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, sourceMst);
                    // While the measuring point feeding the last relay is active, the fault relay
                    // cannot be changed.
                    if (IsMstActive(sourceMstArg))
                        return false;
                }

                return true;
            }
        }

        [DtmFunction("Bei der Anwendung 'Universell' und Einheit 'mA' sollen die beiden Werte disabled sein")]
        [UsedVariables("FbApplicationType,FbUnitSel")]
        [UsedFunctions("")]
        public bool EbRangeEnabled(DtmMethodArgument arg)
        {
            // für universell, falls Einheit z0-z100% -> comboboxen enabled, falls mA -> comboboxen disabled
            int fbNo = FbNofromEbNodeBlockNo(arg);
            // Both conditions are needed: a Universal point with any EB unit other than 39, or a
            // 39 unit under another application, keeps both range values enabled. The FB number
            // comes from FbNofromEbNodeBlockNo, which maps this EB block to its measuring point.
            if (arg.Variables.GetVariable("FbApplicationType", "FB", fbNo).ValueInt == (int)Mst2BaseValueSel.Universal &&
                arg.Variables.GetVariable("EbUnitSel", "EB", arg.BlockNo).ValueInt == (int)CommonUnit.Milliampere)
                return false;

            return true;
        }

        [DtmFunction("Die Skalierung der 2. Messstelle soll nicht überall frei eingestellt werden können (nur im Assistenten)")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        public bool FbScalingUnitGroupEnabled(DtmMethodArgument arg)
        {
            //Wenn Assistent aktiv 
            if (arg.AssistantMode == true && (arg.BlockNo == 1 || arg.BlockNo == 2))
            {
                // Only reached in assistant mode for blocks 1 and 2; every other block, and any
                // block outside the assistant, gets true.
                int applicationType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;

                // Type 8 and SwitchOutput disable the group for both blocks; the three
                // interface-style types disable it only for block 2. For example, block 1 with
                // type 12 breaks out and returns true, while block 2 with type 12 returns false.
                switch (applicationType)
                {
                    case 8:
                        return false;
                    case (int)Mst2BaseValueSel.Conversion:
                    case (int)Mst2BaseValueSel.Interface:
                    case (int)Mst2BaseValueSel.CriticalInterface:
                        {
                            if (arg.BlockNo == 2) //MST 2 immer ausgrauen
                                return false;
                            break;
                        }
                    case (int)Mst2BaseValueSel.SwitchOutput:
                        return false;
                    default: // andere Anwendungen
                        break;
                }
            }
            return true;
        }

        [DtmFunction("Die Skalierung der 2. Messstelle soll nicht überall frei eingestellt werden können (nur im Assistenten)")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        public bool FbScalingUnitEnabled(DtmMethodArgument arg)
        {
            //Wenn Assistent aktiv 
            if (arg.AssistantMode == true && arg.BlockNo == 2)
            {
                // Only assistant mode with block 2 enters this branch; every other case returns
                // true.
                int applicationType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;

                if (arg.BlockNo == 1)
                {
                    switch (applicationType)
                    {
                        case (int)Mst2BaseValueSel.SwitchOutput:
                            return false;
                        default: // andere Anwendungen
                            break;
                    }
                }
                else if (arg.BlockNo == 2)
                {
                    // For block 2 the three interface-style applications lock the unit; any other
                    // type, SwitchOutput included, leaves it editable.
                    switch (applicationType)
                    {
                        case (int)Mst2BaseValueSel.Conversion:
                        case (int)Mst2BaseValueSel.Interface:
                        case (int)Mst2BaseValueSel.CriticalInterface:
                            return false;
                        default: // andere Anwendungen
                            break;
                    }
                }
            }



            return true;
        }

        [DtmFunction("")]
        [UsedVariables("FbSensorType,FbType,FbUnitSel")]
        [UsedFunctions("")]
        public override bool FbDensityEnabled(DtmMethodArgument arg)
        {
            // FbDensityVisible must hold first; a hidden density field is never enabled, whatever
            // the unit.
            if (FbDensityVisible(arg))
            {
                switch (arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt)
                {
                    case (int)CommonUnit.KilogramPerCbmAt20Grad:
                    case (int)CommonUnit.KilogramPerCbmAt15Grad:
                    case (int)CommonUnit.PoundPerCbfAt20Grad:
                    case (int)CommonUnit.PoundPerCbfAt15Grad:
                    case (int)CommonUnit.PoundPerCbfAt60Grad:
                        return true;
                    default:
                        break;
                }
            }

            return false;
        }

        [DtmFunction("Einstellung für Summenzähler 1 nur änderbar, wenn S1 aktiviert ist")]
        [UsedVariables("FbTotalizerEnabled")]
        [UsedFunctions("")]
        public bool FbTotalizerSettingsEnabled(DtmMethodArgument arg)
        {
            // A missing variable, or any value other than 1, disables the totalizer 1 settings.
            InstanceVariable variable = arg.Variables.GetVariable("FbTotalizerEnabled", "FB", arg.BlockNo);
            if (variable != null)
            {
                if (variable.ValueInt == (int)TrueFalse.True)
                    return true;
            }

            return false;
        }

        [DtmFunction("Einstellung für Summenzähler 2 nur änderbar, wenn S2 aktiviert ist")]
        [UsedVariables("FbTotalizer2Enabled")]
        [UsedFunctions("")]
        public bool FbTotalizer2SettingsEnabled(DtmMethodArgument arg)
        {
            // Same rule as for totalizer 1, applied to the FbTotalizer2Enabled flag of the same
            // block.
            InstanceVariable variable = arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", arg.BlockNo);
            if (variable != null)
            {
                if (variable.ValueInt == (int)TrueFalse.True)
                    return true;
            }

            return false;
        }

        [DtmFunction("Summenzähler aktiv?")]
        [UsedVariables("FbType, FbTotalizerEnabled")]
        [UsedFunctions("")]
        public bool FbTotalizerActive(DtmMethodArgument arg)
        {
            // gibt an ob die Zähler angzeigt werden sollen
            int mstNo = 1;
            // Measuring points 1, 2 and 3 are checked in turn with both totalizers; the first
            // active one ends the search. Points 2 and 3 are also gated inside the helpers by
            // IsMst2Active and IsMst3Active.
            DtmMethodArgument subArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
            if (FbTotalizer1Active(subArg) || FbTotalizer2Active(subArg))
                return true;

            mstNo = 2;
            subArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
            if (FbTotalizer2Active(subArg) || FbTotalizer1Active(subArg))
                return true;

            mstNo = 3;
            subArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
            if (FbTotalizer2Active(subArg) || FbTotalizer1Active(subArg))
                return true;

            return false;
        }

        [DtmFunction("Summenzähler 1 aktiv?")]
        [UsedVariables("FbType, FbTotalizerEnabled")]
        [UsedFunctions("")]
        public bool FbTotalizer1Active(DtmMethodArgument arg)
        {
            // For points 2 and 3 an inactive point returns false before any FB variable is read;
            // point 1 and any other block number skip this gate.
            if (arg.BlockNo == 2 && !IsMst2Active(arg))
            {
                return false;
            }
            else if (arg.BlockNo == 3 && !IsMst3Active(arg))
            {
                return false;
            }

            // The enable flag counts only when the scaling unit group is FlowRate. For example,
            // FlowRate with flag 1 gives true, while any other group gives false even with flag 1.
            if (arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).ValueInt == (int)ScalingUnitGroup.FlowRate)
            {
                InstanceVariable variable = arg.Variables.GetVariable("FbTotalizerEnabled", "FB", arg.BlockNo);
                if (variable != null)
                {
                    if (variable.ValueInt == (int)TrueFalse.True)
                        return true;
                }
            }

            return false;
        }

        [DtmFunction("Summenzähler 2 aktiv?")]
        [UsedVariables("FbType,FbTotalizer2Enabled")]
        [UsedFunctions("")]
        public bool FbTotalizer2Active(DtmMethodArgument arg)
        {
            // Same point gating as FbTotalizer1Active.
            if (arg.BlockNo == 2 && !IsMst2Active(arg))
            {
                return false;
            }
            else if (arg.BlockNo == 3 && !IsMst3Active(arg))
            {
                return false;
            }

            // Same FlowRate condition as totalizer 1, applied to the FbTotalizer2Enabled flag.
            if (arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).ValueInt == (int)ScalingUnitGroup.FlowRate)
            {
                InstanceVariable variable = arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", arg.BlockNo);
                if (variable != null)
                {
                    if (variable.ValueInt == (int)TrueFalse.True)
                        return true;
                }
            }

            return false;
        }

        [DtmFunction("Aktivierter Summenzähler im Assistent ausgrauen")]
        [UsedVariables("FbTotalizerEnabled")]
        [UsedFunctions("")]
        public bool TotalizerEnabled(DtmMethodArgument arg)
        {
            // In assistant mode, for point 1 or for point 2 of a two-channel application, an
            // already enabled totalizer is shown greyed out; in all other cases the control stays
            // enabled.
            if (arg.AssistantMode)
            {
                if (arg.BlockNo == 1 || (arg.BlockNo == 2 && IsTwoChannelApplication(arg)))
                {
                    if (arg.Variables.GetVariable("FbTotalizerEnabled", "FB", arg.BlockNo).ValueInt == (int)TrueFalse.True)
                        return false;
                }
            }

            return true;
        }

        [DtmFunction("")]
        [UsedVariables("FbTotalizerEnabled,FbTotalizer2Enabled")]
        [UsedFunctions("")]
        public override void PostEditTotalizerEnabled(DtmMethodArgument arg)
        {
            // The assistant-mode part configures display slots; the flag-dependent part below runs
            // in and outside assistant mode.
            if (arg.AssistantMode)
            {
                // For point 1 or two-channel point 2 with the totalizer on, slot 20 shows the
                // totalizer title of this point (ValueSelection = BlockNo) and the display count
                // rises to 3.
                if (arg.BlockNo == 1 || (arg.BlockNo == 2 && IsTwoChannelApplication(arg)))
                {
                    if (arg.Variables.GetVariable("FbTotalizerEnabled", "FB", arg.BlockNo).ValueInt == (int)TrueFalse.True)
                    {
                        arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue((int)DisplayViewAbValueSourceType.MeasuredVariable);
                        arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(3);
                        arg.Variables.GetVariable("DisplayViewAb20ValueSelection").SetOfflineValue(arg.BlockNo);
                        arg.Variables.GetVariable("DisplayViewAb20MeasuredVariables").SetOfflineValue((int)DisplayViewAbMeasuredVariables.TotalizerTitle);
                        arg.Variables.GetVariable("DisplayViewAb20MeasuredVariableFormat").SetOfflineValue(255);
                    }
                }
                else
                {
                    // For any other block in assistant mode, slot 23 is filled without looking at
                    // the flag, always selecting point 2.
                    arg.Variables.GetVariable("DisplayViewAb23SourceType").SetOfflineValue((int)DisplayViewAbValueSourceType.MeasuredVariable);
                    arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(3);
                    arg.Variables.GetVariable("DisplayViewAb23ValueSelection").SetOfflineValue(2);
                    arg.Variables.GetVariable("DisplayViewAb23MeasuredVariables").SetOfflineValue((int)DisplayViewAbMeasuredVariables.TotalizerTitle);
                    arg.Variables.GetVariable("DisplayViewAb23MeasuredVariableFormat").SetOfflineValue(255);
                }
            }

            // Switching totalizer 1 off forces totalizer 2 off in the same block and clears the
            // slot used for this block (20 or 23), setting the display count back to 2.
            if (arg.Variables.GetVariable("FbTotalizerEnabled", "FB", arg.BlockNo).ValueInt == 0)
            {
                // auch S2 aus
                arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", arg.BlockNo).ValueInt = (int)TrueFalse.False;
                // The forced value is flagged as offline-changed.
                arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", arg.BlockNo).SetOfflineChanged();


                if (arg.BlockNo == 1 || (arg.BlockNo == 2 && IsTwoChannelApplication(arg)))
                {
                    arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue(0);
                    arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(2);
                }
                else
                {
                    arg.Variables.GetVariable("DisplayViewAb23SourceType").SetOfflineValue(0);
                    arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(2);
                }

            }
            else
            {
                // Summenzähler durch den Assistenten einschalten und Werte zurücksetzen siehe P20TEST-1028
                arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).ValueStr = "1";
                // When switching on, the pulse factor is written as the string "1" and total
                // digits as "9", while unit, decimal point and scale keep their values but are
                // flagged as changed.
                arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).SetOfflineChanged();

                // Einheiten werden komplett durch das Volumenprofil vorgegeben: siehe P20TEST-1028
                arg.Variables.GetVariable("FbTotalizerUnitSel", "FB", arg.BlockNo).SetOfflineChanged();
                // siehe P20TEST-1028
                arg.Variables.GetVariable("FbTotalizerDecimalPointSel", "FB", arg.BlockNo).SetOfflineChanged();
                // Es muss im Gerät eine neue Einheit gesetzt werden
                arg.Variables.GetVariable("FbTotalizerScale", "FB", arg.BlockNo).SetOfflineChanged();
                // siehe P20TEST-1028
                arg.Variables.GetVariable("FbTotalizerTotalDigits", "FB", arg.BlockNo).ValueStr = "9";
                arg.Variables.GetVariable("FbTotalizerTotalDigits", "FB", arg.BlockNo).SetOfflineChanged();
                // Im Drawer auf 1 setzen siehe P20TEST-1028
                arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).ValueStr = "1";
                arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).SetOfflineChanged();

            }
        }

        [DtmFunction("")]
        [UsedVariables("FbTotalizer2Enabled,FbTotalizerEnabled")]
        [UsedFunctions("")]
        public override void PostEditTotalizer2Enabled(DtmMethodArgument arg)
        {
            // zweiter Summenzähler
            arg.Variables.GetVariable("FbTotalizer2PulseFactor", "FB", arg.BlockNo).ValueStr = "1";
            // No flag is read: every call, whether totalizer 2 was switched on or off, sets its
            // pulse factor to "1" and total digits to "9" and flags unit and decimal point as
            // changed.
            arg.Variables.GetVariable("FbTotalizer2PulseFactor", "FB", arg.BlockNo).SetOfflineChanged();

            // Einheiten werden komplett durch das Volumenprofil vorgegeben: siehe P20TEST-1028
            arg.Variables.GetVariable("FbTotalizer2UnitSel", "FB", arg.BlockNo).SetOfflineChanged();
            // siehe P20TEST-1028
            arg.Variables.GetVariable("FbTotalizer2DecimalPointSel", "FB", arg.BlockNo).SetOfflineChanged();
            // siehe P20TEST-1028
            arg.Variables.GetVariable("FbTotalizer2TotalDigits", "FB", arg.BlockNo).ValueStr = "9";
            arg.Variables.GetVariable("FbTotalizer2TotalDigits", "FB", arg.BlockNo).SetOfflineChanged();
            // Im Drawer auf 1 setzen siehe P20TEST-1028
            arg.Variables.GetVariable("FbTotalizer2PulseFactor", "FB", arg.BlockNo).ValueStr = "1";
            arg.Variables.GetVariable("FbTotalizer2PulseFactor", "FB", arg.BlockNo).SetOfflineChanged();
        }

        [DtmFunction("Zeigt an ob AbFalseSignalFunctionSel editierbar ist")]
        [UsedVariables("AbRelaisModeLocalSel")]
        [UsedFunctions("")]
        public override bool AbFalseSignalFunctionSelEnabled(DtmMethodArgument arg)
        {
            // Only AB blocks 8 to 11 are restricted; for them relay modes 7 to 10 lock the
            // function selection. For example, block 9 with mode 8 gives false, while block 5 with
            // any mode gives true.
            if (arg.BlockNo >= 8 && arg.BlockNo <= 11)
            {
                switch (arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).ValueInt)
                {
                    case (int)AbValueSourceType.SwitchOutput:
                    case (int)AbConductivitySwitchOutputSel.ConductivityRelais:
                    case (int)AbConductivitySwitchOutputSel.ConductivityAndAutomatic:
                    case (int)AbConductivitySwitchOutputSel.OutputAutomatic:
                        return false;
                    default:
                        break;
                }

            }
            return true;
        }


        [DtmFunction("Erzeugt neuen Stromausgangs-AB falls Betriebsart umgeschaltet wurde")]
        [UsedVariables("AbType,AbSourceBlock,AbCurrentModeSel,AbCurrentLimitSel")]
        [UsedFunctions("ChangeAbUnitValue")]
        public override int NewAbCurrentMode(DtmMethodArgument arg)
        {
            // AbType decides the direction of the rebuild: a standard current block moving to a
            // pulse mode, or a pulse block moving to one of the four standard ranges. Any other
            // type leaves the block untouched.
            int variableType = arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt;
            int modeSel = 0;
            // The source block is kept as text because the block definitions take it as a string;
            // it is parsed only where a measuring point number is needed.
            string sourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueStr;

            switch (variableType)
            {
                case (int)BlockDefAB.AbTypes.CurrentStd:
                    // The mode is read before CreateBlock and written back after it, so the
                    // rebuilt block carries the mode that triggered the rebuild.
                    modeSel = arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt;
                    switch (modeSel)
                    {
                        case (int)BlockDefAB.CurrentOutputModes.CuModeFlowPulse:
                        case (int)BlockDefAB.CurrentOutputModes.CuModeProbePulse:
                            {
                                BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);
                                // The new block is created with status validModified under the
                                // same block number.
                                builder.CreateBlock(arg.BlockNo, new BlockDefAbStromPulse(sourceBlock), InstanceVariables.InstanceDataStatusTypes.validModified);

                                // Variable AbCurrentModeSelselbst änderung erkennt da sie anschließen wieder neu gesetzt wird
                                arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt = modeSel;

                                // int.Parse throws a FormatException if AbSourceBlock is empty or
                                // not numeric.
                                int sourceMst = int.Parse(sourceBlock);
                                if (arg.Variables.GetVariable("FbScalingUnitSel", "FB", sourceMst) != null)
                                {
                                    // Passing false limits the unit update to this output
                                    // (arg.BlockNo) instead of every output of the measuring
                                    // point; it is skipped when the point has no FbScalingUnitSel.
                                    ChangeAbUnitValue(arg, sourceMst, false);
                                }
                                
                                return (int)CommonError.None;
                            }

                        default:
                            {
                                // Limit auf TRUE setzen da im Pulsbetrieb immer der Strom auf den Limitstrom gesetzt wird, egal welcher Fehler intern vorliegt
                                arg.Variables.GetVariable("AbCurrentLimitSel","AB",arg.BlockNo).SetOfflineChanged();
                                break;
                            }
                    }
                    break;
                case (int)BlockDefAB.AbTypes.CurrentPulse:
                    modeSel = arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt;
                    switch (modeSel)
                    {
                        case (int)BlockDefAB.CurrentOutputModes.CuMode_4_20:
                        case (int)BlockDefAB.CurrentOutputModes.CuMode_0_20:
                        case (int)BlockDefAB.CurrentOutputModes.CuMode_20_4:
                        case (int)BlockDefAB.CurrentOutputModes.CuMode_20_0:
                            {
                                BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);
                                // The reverse rebuild to a standard block does not call
                                // ChangeAbUnitValue, so output units stay as they were.
                                builder.CreateBlock(arg.BlockNo, new BlockDefAbStromStd(sourceBlock), InstanceVariables.InstanceDataStatusTypes.validModified);

                                // Variable AbCurrentModeSelselbst änderung erkennt da sie anschließen wieder neu gesetzt wird
                                arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt = modeSel;
                                break;
                            }
                        default:
                            break;
                    }
                    break;
            }

            return (int)CommonError.None;
        }


        [DtmFunction("Einheiten für Ausgaenge ermitteln")]
        [UsedVariables("FbScalingUnitSel,AbType,AbUnitSel,AbValueSel")]
        [UsedFunctions("")]
        public override void ChangeAbUnitValue(DtmMethodArgument arg, int fbNo)
        {
            // The public overload updates every output that the node filter assigns to fbNo.
            ChangeAbUnitValue(arg, fbNo, true);
        }


        public void ChangeAbUnitValue(DtmMethodArgument arg, int fbNo, bool changeAllAb)
        {
            //Variable AbUnitSel allgemein

            //Nodeabhängige Werte erzeugen
            foreach (var ab in arg.Variables.Groups["AB"].Blocks)
            {
                // Block numbers are stored as strings and parsed here; a non-numeric block number
                // throws.
                int blockno = int.Parse(ab.BlockNo);
                // BlockArrayNodeFilter decides which AB blocks belong to measuring point fbNo;
                // with changeAllAb false only arg.BlockNo among those is changed.
                if (BlockArrayNodeFilter(blockno, "AB", "", arg.Variables, fbNo, arg.Context)) 
                {
                    if (!changeAllAb && blockno != arg.BlockNo)
                        continue;

                    InstanceVariable abper = arg.Variables.GetVariable("AbType", "AB", blockno);
                    InstanceVariable abunit = arg.Variables.GetVariable("AbUnitSel", "AB", blockno);
                    // Outputs lacking either AbType or AbUnitSel are skipped silently.
                    if (abunit != null && abper != null)
                    {
                        // On a SIL device, AB blocks 10 and 11 always get mA, whatever their type
                        // or value selection; the test compares the string block numbers.
                        if (arg.Context.OnlineInfo.SilDevice == 1 && (ab.BlockNo == "10" || ab.BlockNo == "11") /*AB10 und AB11*/)
                        {
                            abunit.ValueInt = (int)CommonUnit.Milliampere;
                        }
                        else
                        {
                            if (abper.ValueInt == (int)BlockDefAB.AbTypes.RelaisPulse  /*Pcontact*/
                                || abper.ValueInt == (int)BlockDefAB.AbTypes.CurrentPulse) /*Pulswertausgang*/
                            {
                                // Pulse outputs take the point's scaling unit passed through
                                // GetAbUnitCode; the result is also written to AbFlowPulseValUnit
                                // as an offline value when that variable exists.
                                abunit.ValueInt = GetAbUnitCode(arg.Variables.GetVariable("FbScalingUnitSel", "FB", fbNo).ValueInt);
                                InstanceVariable absel = arg.Variables.GetVariable("AbFlowPulseValUnit", "AB", blockno);
                                if (absel != null)
                                    arg.Variables.GetVariable("AbFlowPulseValUnit", "AB", blockno).SetOfflineValue(abunit.ValueInt);
                            }
                            else
                            {
                                InstanceVariable absel = arg.Variables.GetVariable("AbValueSel", "AB", blockno);
                                if (absel != null)
                                {
                                    // For other outputs the unit follows AbValueSel: 3 copies
                                    // FbScalingUnitSel unchanged, 1 and 2 give 61, and 4 gives 39.
                                    // Any other selection, or a missing AbValueSel, leaves the
                                    // unit as it is.
                                    switch (absel.ValueInt)
                                    {
                                        case (int)AbValueSel.Level: /*Messwert*/
                                            abunit.ValueInt = arg.Variables.GetVariable("FbScalingUnitSel", "FB", fbNo).ValueInt;
                                            break;
                                        case (int)AbValueSel.TaradedLevel: /*vorwärtsgezählter Summenzählerstand 1*/
                                        case (int)AbValueSel.TaradedLevel2: /*vorwartsgezählter Summenzählerstand 2*/
                                            abunit.ValueInt = (int)CommonUnit.Kilogram;
                                            break;
                                        case (int)AbValueSel.Conductivity: /*Leitfähigkeit*/
                                            abunit.ValueInt = (int)CommonUnit.Milliampere;
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        [DtmFunction("Bedienbarkeit der Speicherbereiche")]
        [UsedVariables("TrendActionMw")]
        [UsedFunctions("")]
        public bool TrendMaxMemoryEnabled(DtmMethodArgument arg)
        {
            // Only mode 0 enables the memory ranges; modes 1 and 2 and any unlisted value give
            // false.
            int actionMode = arg.Variables.GetVariable("TrendActionMw", "TB", arg.BlockNo).ValueInt;

            switch (actionMode)
            {
                case (int)TrendActionType.More200Hours:
                    return true;
                case (int)TrendActionType.More2500Hours:
                case (int)TrendActionType.More400Days:
                    return false;
                default:
                    break;
            }
            return false;
        }


        [DtmFunction("Änderungen über verschiedene Kommunikationskanäle sollen nicht zeitgleich möglich sein")]
        [UsedVariables("ParameterizationState_ConnectionState,ParameterizationState_State")]
        [UsedFunctions("DeviceLocked")]
        public bool DeviceLockedEnabled(DtmMethodArgument arg)
        {
            // False results only when DeviceLocked is true, ParameterizationState_ConnectionState
            // exists, and its value is 1; every other combination leaves editing enabled.
            if (DeviceLocked(arg))
            {
                if (arg.Variables.GetVariable("ParameterizationState_ConnectionState") != null)
                {
                    int connectionState = arg.Variables.GetVariable("ParameterizationState_ConnectionState").ValueInt;
                    DeviceLockStates deviceState = (DeviceLockStates)arg.Variables.GetVariable("ParameterizationState_State").ValueInt;
                    if (connectionState == 1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        [DtmFunction("Aktueller Messwert auf Seite Abgleich im Online-Mode nicht editierbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool AdjCurrentValueEnabled(DtmMethodArgument arg)
        {
            // The current value is editable in every DTM state except online.
            return arg.Context.DtmState != FdtTypes.FdtStates.online;
        }

        [DtmFunction("Bei der Auswahl skaliert oder Summenzähler soll das Format auf Einstellung 'automatisch' nicht änderbar sein")]
        [UsedVariables("DisplayViewAb18MeasuredVariables")]
        [UsedFunctions("DisplayViewAbFormatEnabled")]
        public bool DisplayViewAb18FormatEnabled(DtmMethodArgument arg)
        {
            // Slots 18 to 26 each have a wrapper of this form passing its own number, so the UI
            // can bind one function per slot.
            return DisplayViewAbFormatEnabled(arg, 18);
        }

        [DtmFunction("Bei der Auswahl skaliert oder Summenzähler soll das Format auf Einstellung 'automatisch' nicht änderbar sein")]
        [UsedVariables("DisplayViewAb19MeasuredVariables")]
        [UsedFunctions("DisplayViewAbFormatEnabled")]
        public bool DisplayViewAb19FormatEnabled(DtmMethodArgument arg)
        {
            return DisplayViewAbFormatEnabled(arg, 19);
        }

        [DtmFunction("Bei der Auswahl skaliert oder Summenzähler soll das Format auf Einstellung 'automatisch' nicht änderbar sein")]
        [UsedVariables("DisplayViewAb20MeasuredVariables")]
        [UsedFunctions("DisplayViewAbFormatEnabled")]
        public bool DisplayViewAb20FormatEnabled(DtmMethodArgument arg)
        {
            return DisplayViewAbFormatEnabled(arg, 20);
        }

        [DtmFunction("Bei der Auswahl skaliert oder Summenzähler soll das Format auf Einstellung 'automatisch' nicht änderbar sein")]
        [UsedVariables("DisplayViewAb21MeasuredVariables")]
        [UsedFunctions("DisplayViewAbFormatEnabled")]
        public bool DisplayViewAb21FormatEnabled(DtmMethodArgument arg)
        {
            return DisplayViewAbFormatEnabled(arg, 21);
        }

        [DtmFunction("Bei der Auswahl skaliert oder Summenzähler soll das Format auf Einstellung 'automatisch' nicht änderbar sein")]
        [UsedVariables("DisplayViewAb22MeasuredVariables")]
        [UsedFunctions("DisplayViewAbFormatEnabled")]
        public bool DisplayViewAb22FormatEnabled(DtmMethodArgument arg)
        {
            return DisplayViewAbFormatEnabled(arg, 22);
        }

        [DtmFunction("Bei der Auswahl skaliert oder Summenzähler soll das Format auf Einstellung 'automatisch' nicht änderbar sein")]
        [UsedVariables("DisplayViewAb23MeasuredVariables")]
        [UsedFunctions("DisplayViewAbFormatEnabled")]
        public bool DisplayViewAb23FormatEnabled(DtmMethodArgument arg)
        {
            return DisplayViewAbFormatEnabled(arg, 23);
        }

        [DtmFunction("Bei der Auswahl skaliert oder Summenzähler soll das Format auf Einstellung 'automatisch' nicht änderbar sein")]
        [UsedVariables("DisplayViewAb24MeasuredVariables")]
        [UsedFunctions("DisplayViewAbFormatEnabled")]
        public bool DisplayViewAb24FormatEnabled(DtmMethodArgument arg)
        {
            return DisplayViewAbFormatEnabled(arg, 24);
        }

        [DtmFunction("Bei der Auswahl skaliert oder Summenzähler soll das Format auf Einstellung 'automatisch' nicht änderbar sein")]
        [UsedVariables("DisplayViewAb25MeasuredVariables")]
        [UsedFunctions("DisplayViewAbFormatEnabled")]
        public bool DisplayViewAb25FormatEnabled(DtmMethodArgument arg)
        {
            return DisplayViewAbFormatEnabled(arg, 25);
        }

        [DtmFunction("Bei der Auswahl skaliert oder Summenzähler soll das Format auf Einstellung 'automatisch' nicht änderbar sein")]
        [UsedVariables("DisplayViewAb26MeasuredVariables")]
        [UsedFunctions("DisplayViewAbFormatEnabled")]
        public bool DisplayViewAb26FormatEnabled(DtmMethodArgument arg)
        {
            return DisplayViewAbFormatEnabled(arg, 26);
        }

        [DtmFunction("Bei der Auswahl skaliert oder Summenzähler soll das Format auf Einstellung 'automatisch' nicht änderbar sein")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool DisplayViewAbFormatEnabled(DtmMethodArgument arg, int mwId)
        {
            // The variable name is built from the slot number; for example 20 gives
            // DisplayViewAb20MeasuredVariables. Codes 3, 19 and 20 lock the format, and every
            // other code leaves it editable.
            if (arg.Variables.GetVariable("DisplayViewAb" + mwId + "MeasuredVariables").ValueInt == (int)DisplayViewAbMeasuredVariables.Scaled || arg.Variables.GetVariable("DisplayViewAb" + mwId + "MeasuredVariables").ValueInt == (int)DisplayViewAbMeasuredVariables.TotalizerTitle || arg.Variables.GetVariable("DisplayViewAb" + mwId + "MeasuredVariables").ValueInt == (int)DisplayViewAbMeasuredVariables.Totalizer2Title)
            {               
                return false;
            }
            return true;
        }

        [DtmFunction("Liste aller verfügbaren Messstellen")]
        [UsedVariables("MaxMstCount")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ColourBaseBlockNoList(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();

            // The bound MaxMstCount is read again on every pass and includes the last number; a
            // value of 0 or less yields an empty list.
            for (int i = 1; i <= arg.Variables.GetVariable("MaxMstCount").ValueInt; i++)
            {
                // Each point is tested through its own argument, so only active measuring points
                // appear.
                var fbArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i);
                if (IsMstActive(fbArg))
                    selectionList.Items.Add(new SelctionListItem(i.ToString(), arg.Dictionary.Text("7142", i.ToString()))); //Messstelle
            }
            return selectionList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        [DtmFunction("Liste aller verfügbaren Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ColourBaseFbValueList(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            // Fixed list of four values, 0 to 3, with dictionary texts; no device variable is
            // read.
            selectionList.Items.Add(new SelctionListItem(0.ToString(), arg.Dictionary.Text("3804")));
            selectionList.Items.Add(new SelctionListItem(1.ToString(), arg.Dictionary.Text("9")));
            selectionList.Items.Add(new SelctionListItem(2.ToString(), arg.Dictionary.Text("11")));
            selectionList.Items.Add(new SelctionListItem(3.ToString(), arg.Dictionary.Text("10")));
            return selectionList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        [DtmFunction("Liste aller verfügbaren Betriebszustände")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ColourSelectionRangeList(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            // Five fixed items whose values run from 0 to 4 while their literal display texts run
            // from "1" to "5", one above each value.
            selectionList.Items.Add(new SelctionListItem(0.ToString(), "1"));
            selectionList.Items.Add(new SelctionListItem(1.ToString(), "2"));
            selectionList.Items.Add(new SelctionListItem(2.ToString(), "3"));
            selectionList.Items.Add(new SelctionListItem(3.ToString(), "4"));
            selectionList.Items.Add(new SelctionListItem(4.ToString(), "5"));
            return selectionList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        [DtmFunction("Signalisierung Hintergrundbeleuchtung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ColourBaseSignalisationList(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            // The item keys here are 48, 49 and 50 rather than a range starting at 0; the texts
            // come from the dictionary.
            selectionList.Items.Add(new SelctionListItem("48", arg.Dictionary.Text("DevA_sId_180515_100956")));
            selectionList.Items.Add(new SelctionListItem("49", arg.Dictionary.Text("38")));
            selectionList.Items.Add(new SelctionListItem("50", arg.Dictionary.Text("6075")));

            return selectionList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }



    }
}
