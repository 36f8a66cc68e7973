/*
 * Decides, for the ProTrac device, which parameters, pages, notes and outputs the DTM user
 * interface shows or enables. It reads device variables through arg.Variables and combines them
 * with the application type, bus type, version compatibility and user-level checks. Many methods
 * start from a default result and then let a switch on ApplicationTypeSel, or a comparison of a
 * selection variable against an enum member, overrule it. Several methods are built on others
 * (CurrentValueHartUsed, RelayNoteVisible, AdjustmentNoteVisible, DisplayTempUnitVisible, the
 * PostEdit pair), so changing one changes those that call it. Two PostEdit handlers write a
 * derived maximum XRay count rate back into the variables, and two text functions format count
 * rates for display.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>Dtm functions for the ProTrac device.</summary>
    public partial class ProTracFunctions : PlicsMethods
    {
        /// <summary>
        /// Channels 3 to 10 each have one of these methods, and they differ only in the index
        /// handed to IsChannelActiv together with the ChannelAvailable integer. The result is true
        /// only when IsPa or IsFf reports true and IsChannelActiv then confirms the channel. Any
        /// other bus leaves the result false without reading ChannelAvailable.
        /// </summary>
        [DtmFunction("Abfrage, ob die Channel 3 angezeigt werden soll(bei Pa/Ff)")]
        [UsedVariables("ChannelAvailable")]
        [UsedFunctions("IsPa,IsFf,IsChannelActiv")]
        public bool Ch03Used(DtmMethodArgument arg)
        {
            // The index is one less than the channel number in the method name: channel 3 uses 2.
            int channel = 2;
            bool result = false;
            // The || short-circuits, so IsFf is called only when IsPa returns false.
            // ChannelAvailable is read only after one of them returned true.
            if (IsPa(arg) == true || IsFf(arg) == true)
            {
                if (IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, channel) == true)
                {
                    result = true;
                }
            }
            return result;
        }

        /// --------------------------------------------------------------------------

        [DtmFunction("Abfrage, ob die Channel 4 angezeigt werden soll(bei Pa/Ff)")]
        [UsedVariables("ChannelAvailable")]
        [UsedFunctions("IsPa,IsFf,IsChannelActiv")]
        public bool Ch04Used(DtmMethodArgument arg)
        {
            // Channel 4 maps to index 3. The rest of the checks are identical to Ch03Used.
            int channel = 3;
            bool result = false;
            if (IsPa(arg) == true || IsFf(arg) == true)
            {
                if (IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, channel) == true)
                {
                    result = true;
                }
            }
            return result;
        }

        /// --------------------------------------------------------------------------

        [DtmFunction("Abfrage, ob die Channel 5 angezeigt werden soll(bei Pa/Ff)")]
        [UsedVariables("ChannelAvailable")]
        [UsedFunctions("IsPa,IsFf,IsChannelActiv")]
        public bool Ch05Used(DtmMethodArgument arg)
        {
            // Channel 5 maps to index 4.
            int channel = 4;
            bool result = false;
            if (IsPa(arg) == true || IsFf(arg) == true)
            {
                if (IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, channel) == true)
                {
                    result = true;
                }
            }
            return result;
        }

        /// --------------------------------------------------------------------------

        [DtmFunction("Abfrage, ob die Channel 6 angezeigt werden soll(bei Pa/Ff)")]
        [UsedVariables("ChannelAvailable")]
        [UsedFunctions("IsPa,IsFf,IsChannelActiv")]
        public bool Ch06Used(DtmMethodArgument arg)
        {
            // Channel 6 maps to index 5.
            int channel = 5;
            bool result = false;
            if (IsPa(arg) == true || IsFf(arg) == true)
            {
                if (IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, channel) == true)
                {
                    result = true;
                }
            }
            return result;
        }

        /// --------------------------------------------------------------------------

        [DtmFunction("Abfrage, ob die Channel 7 angezeigt werden soll(bei Pa/Ff)")]
        [UsedVariables("ChannelAvailable")]
        [UsedFunctions("IsPa,IsFf,IsChannelActiv")]
        public bool Ch07Used(DtmMethodArgument arg)
        {
            // Channel 7 maps to index 6.
            int channel = 6;
            bool result = false;
            if (IsPa(arg) == true || IsFf(arg) == true)
            {
                if (IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, channel) == true)
                {
                    result = true;
                }
            }
            return result;
        }

        /// --------------------------------------------------------------------------

        [DtmFunction("Abfrage, ob die Channel 8 angezeigt werden soll(bei Pa/Ff)")]
        [UsedVariables("ChannelAvailable")]
        [UsedFunctions("IsPa,IsFf,IsChannelActiv")]
        public bool Ch08Used(DtmMethodArgument arg)
        {
            // Channel 8 maps to index 7.
            int channel = 7;
            bool result = false;
            if (IsPa(arg) == true || IsFf(arg) == true)
            {
                if (IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, channel) == true)
                {
                    result = true;
                }
            }
            return result;
        }

        /// --------------------------------------------------------------------------

        [DtmFunction("Abfrage, ob die Channel 9 angezeigt werden soll(bei Pa/Ff)")]
        [UsedVariables("ChannelAvailable")]
        [UsedFunctions("IsPa,IsFf,IsChannelActiv")]
        public bool Ch09Used(DtmMethodArgument arg)
        {
            // Channel 9 maps to index 8.
            int channel = 8;
            bool result = false;
            if (IsPa(arg) == true || IsFf(arg) == true)
            {
                if (IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, channel) == true)
                {
                    result = true;
                }
            }
            return result;
        }

        /// --------------------------------------------------------------------------

        [DtmFunction("Abfrage, ob die Channel 10 angezeigt werden soll(bei Pa/Ff)")]
        [UsedVariables("ChannelAvailable")]
        [UsedFunctions("IsPa,IsFf,IsChannelActiv")]
        public bool Ch10Used(DtmMethodArgument arg)
        {
            // Channel 10 maps to index 9, the highest index any of these methods passes.
            int channel = 9;
            bool result = false;
            if (IsPa(arg) == true || IsFf(arg) == true)
            {
                if (IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, channel) == true)
                {
                    result = true;
                }
            }
            return result;
        }

        /// --------------------------------------------------------------------------

        [DtmFunction("Abfrage, ob der Relaisausgang angezeigt werden soll")]
        [UsedVariables("ApplicationTypeSel,SsSlaveOutput,VaporSlaveOutput,WeighScaleSumSlaveOutput")]
        [UsedFunctions("")]
        public bool RelayValueUsed(DtmMethodArgument arg)
        {
            // Starts hidden, so every ApplicationTypeSel value the switch does not list keeps the
            // relay value hidden. This includes 7 and anything below 0 or above 10.
            bool result = false;

            // Applications 0, 1, 2, 4 and 5 show the relay value unconditionally. Applications 3
            // and 8 depend on a version test. Applications 6, 9 and 10 each depend on their own
            // slave-output variable being exactly 1.
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 0:
                case 1:
                case 2:
                case 4:
                case 5:
                    result = true;
                    break;
                // For 3 and 8 the relay value is shown only when IsCompatibleVersion("J", …) is
                // false. This is the opposite of the version condition SwitchingStateValueUsed
                // requires, so for these applications the two displays depend on the version test
                // in opposite ways.
                case 3:
                case 8:
                    //PointLevel
                    if (!IsCompatibleVersion("J", arg.Variables)) result = true;
                    break;
                case 6:
                    //SummationSlave
                    if (arg.Variables.GetVariable("SsSlaveOutput").ValueInt == 1) result = true;
                    break;
                case 9:
                    //VaporCompensation
                    if (arg.Variables.GetVariable("VaporSlaveOutput").ValueInt == 1) result = true;
                    break;
                case 10:
                    //WeighScaleSumSlave
                    if (arg.Variables.GetVariable("WeighScaleSumSlaveOutput").ValueInt == 1) result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// True only when IsApplicationStdSlaveOrPointLevel holds and IsCompatibleVersion("J", …)
        /// is true. The version test is evaluated only after the application check passed.
        /// </summary>
        [DtmFunction("Abfrage, ob der Schaltzustand angezeigt werden soll")]
        [UsedVariables("")]
        [UsedFunctions("IsApplicationStdSlaveOrPointLevel")]
        public bool SwitchingStateValueUsed(DtmMethodArgument arg)
        {
            bool result = false;
            if (IsApplicationStdSlaveOrPointLevel(arg) == true)
            {
                if (IsCompatibleVersion("J", arg.Variables)) result = true;
            }
            return result;
        }

        //////////////////////////////////////////////////////////////////////

        [DtmFunction("Abfrage, ob der Stromausgang angezeigt werden soll")]
        [UsedVariables("SubDeviceType,ApplicationTypeSel,SsSlaveOutput,XRaySlaveOutput,VaporSlaveOutput,WeighScaleSumSlaveOutput")]
        [UsedFunctions("")]
        public bool CurrentValueUsed(DtmMethodArgument arg)
        {
            // Starts hidden; both the bus-type test and the application switch must allow the
            // output.
            bool result = false;

            //Sichtbar nur bei HART Modus
            ZalvarenSubDeviceId subdevice = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
            // SubDeviceType is read as a string and parsed by ZalvarenSubDeviceId. Only the three
            // HART bus types listed here go on to the application switch. Every other bus type
            // returns false without reading ApplicationTypeSel.
            if (subdevice.BusType == ZalvarenSubDeviceId.BusTypes.hart4L ||
                subdevice.BusType == ZalvarenSubDeviceId.BusTypes.hart2L1 ||
                subdevice.BusType == ZalvarenSubDeviceId.BusTypes.hart2L2)
            {

                // Unlike RelayValueUsed, applications 3 and 8 show the current output without any
                // version test. Application 7 is handled through XRaySlaveOutput, and values
                // outside 0 to 10 leave the result false.
                switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 8:
                        result = true;
                        break;
                    case 6:
                        //SummationSlave
                        if (arg.Variables.GetVariable("SsSlaveOutput").ValueInt == 1) result = true;
                        break;
                    // Example: on a hart4L device with ApplicationTypeSel 7, XRaySlaveOutput 1
                    // gives true and XRaySlaveOutput 0 gives false.
                    case 7:
                        //XRay
                        if (arg.Variables.GetVariable("XRaySlaveOutput").ValueInt == 1) result = true;
                        break;
                    case 9:
                        //VaporCompensation
                        if (arg.Variables.GetVariable("VaporSlaveOutput").ValueInt == 1) result = true;
                        break;
                    case 10:
                        //WeighScaleSumSlave
                        if (arg.Variables.GetVariable("WeighScaleSumSlaveOutput").ValueInt == 1) result = true;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Both conditions must hold. The HART bus-type test inside CurrentValueUsed is combined
        /// with the separate IsHart check, and IsHart is not called when CurrentValueUsed already
        /// returned false.
        /// </summary>
        [DtmFunction("Abfrage, ob der Stromausgang angezeigt werden soll (HART)")]
        [UsedVariables("")]
        [UsedFunctions("CurrentValueUsed,IsHart")]
        public bool CurrentValueHartUsed(DtmMethodArgument arg)
        {
            bool result = false;
            if (this.CurrentValueUsed(arg) == true && this.IsHart(arg) == true)
            {
                result = true;
            }
            return result;
        }

        //////////////////////////////////////////////////////////////////////

        [DtmFunction("Abfrage, ob der analoge Eingang schon verwendet ist")]
        [UsedVariables("InpProcessSpeed,InpFlow,InpMoist,OptMoistcomp,OptTempcomp")]
        [UsedFunctions("InpFlowMeterVisible")]
        public bool IsAnalogInputFree(enAnalogInput mode, DtmMethodArgument arg)
        {
            // Starts as free. It becomes false as soon as any function other than the one named by
            // mode occupies the analog input. Each check excludes its own mode, so a function
            // never blocks itself from the input it already uses.
            bool result = true;

            // Example: with InpProcessSpeed set to current, mode inpAnalogFlow gets false from
            // this check, while mode inpAnalogBS skips it and can still be free.
            if (mode != enAnalogInput.inpAnalogBS && arg.Variables.GetVariable("InpProcessSpeed").ValueInt == (int)ProcessSpeedInputMode.current)
            {
                result = false;
            }
            // The flow input counts as occupying only when InpFlowMeterVisible is true and InpFlow
            // is 1. InpFlowMeterVisible is evaluated before InpFlow is read.
            if (mode != enAnalogInput.inpAnalogFlow && InpFlowMeterVisible(arg) && arg.Variables.GetVariable("InpFlow").ValueInt == 1)
            {
                result = false;
            }
            // Moisture occupies the input only when both OptMoistcomp and InpMoist are 1; either
            // one at 0 leaves the input free for this check.
            if (mode != enAnalogInput.inpAnalogMoist && (arg.Variables.GetVariable("OptMoistcomp").ValueInt == 1 && arg.Variables.GetVariable("InpMoist").ValueInt == 1))
            {
                result = false;
            }
            // Temperature compensation occupies the input as soon as OptTempcomp is 1; there is no
            // separate input selector for it.
            if (mode != enAnalogInput.inpAnalogTC && arg.Variables.GetVariable("OptTempcomp").ValueInt == 1)
            {
                result = false;
            }

            // All four checks run without an early return, and each can only clear the result, so
            // one firing check is enough for false.
            return result;
        }

        //////////////////////////////////////////////////////////////////////

        [DtmFunction("Nur bei Auswahl 'None (constant speed)' oder 'Digital input (line down contact)' anzeigen")]
        [UsedVariables("InpProcessSpeed")]
        [UsedFunctions("")]
        public bool ProcessSpeedPvConstVisible(DtmMethodArgument arg)
        {
            // Starts visible; InpProcessSpeed must match one of the two allowed modes to keep it.
            bool result = true;

            // Both comparisons must fail to hide the field, so none and lineDownContact show it.
            // Every other value hides it, including values that match no ProcessSpeedInputMode
            // member.
            if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt != (int)ProcessSpeedInputMode.none &&
                arg.Variables.GetVariable("InpProcessSpeed").ValueInt != (int)ProcessSpeedInputMode.lineDownContact)
                result = false;

            return result;
        }

        [DtmFunction("Nur bei Auswahl 'Analog input (4...20mA)' anzeigen")]
        [UsedVariables("InpProcessSpeed")]
        [UsedFunctions("")]
        public bool ProcessSpeedAnalogInputVisible(DtmMethodArgument arg)
        {
            // Only ProcessSpeedInputMode.current keeps this true; any other InpProcessSpeed value
            // hides the analog input settings.
            bool result = true;

            if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt != (int)ProcessSpeedInputMode.current)
                result = false;

            return result;
        }

        [DtmFunction("Nur bei Auswahl 'Digital input (Frequency input)' anzeigen")]
        [UsedVariables("InpProcessSpeed")]
        [UsedFunctions("")]
        public bool ProcessSpeedDigitalInputVisible(DtmMethodArgument arg)
        {
            // Only ProcessSpeedInputMode.frequency keeps this true.
            bool result = true;

            if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt != (int)ProcessSpeedInputMode.frequency)
                result = false;

            return result;
        }

        [DtmFunction("Nur bei Auswahl 'Digital input (line down contact)' anzeigen")]
        [UsedVariables("InpProcessSpeed")]
        [UsedFunctions("")]
        public bool ProcessSpeedStopModeVisible(DtmMethodArgument arg)
        {
            // Only lineDownContact shows the stop-mode field. That mode is also one of the two for
            // which ProcessSpeedPvConstVisible shows its field, so both appear together there.
            bool result = true;

            if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt != (int)ProcessSpeedInputMode.lineDownContact)
                result = false;

            return result;
        }

        [DtmFunction("Nur bei Auswahl 'Digital input (Frequency input)' oder 'Analog input (4...20mA)' anzeigen")]
        [UsedVariables("InpProcessSpeed")]
        [UsedFunctions("")]
        public bool ProcessSpeedPvVisible(DtmMethodArgument arg)
        {
            // True for current and frequency. ProcessSpeedPvConstVisible is true for none and
            // lineDownContact instead, so for these four modes exactly one of the two
            // process-speed value fields is shown.
            bool result = true;

            if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt != (int)ProcessSpeedInputMode.current &&
                arg.Variables.GetVariable("InpProcessSpeed").ValueInt != (int)ProcessSpeedInputMode.frequency)
                result = false;

            return result;
        }

        [DtmFunction("Seite 'Istwertkorrektur' nur bei bestimmten Anwendungen freigeben")]
        [UsedVariables("ApplicationTypeSel,SsSlaveOutput")]
        [UsedFunctions("")]
        public bool StandardizationVisible(DtmMethodArgument arg)
        {
            // Starts visible; the switch hides the page for fixed application values and one
            // conditional case.
            bool result = true;

            // Applications 3, 5, 7, 8, 9 and 10 hide the page. Application 6 depends on
            // SsSlaveOutput, and all remaining values reach default and show it.
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 3:
                case 5:
                case 7:
                case 8:
                case 9:
                case 10:
                    //PointLevel
                    //Weigh
                    //XRay
                    //PointLevelStandStdSlave
                    //VaporCompensation
                    //WeighScaleSumSlave
                    result = false;
                    break;
                // For 6 the page is hidden only when SsSlaveOutput is exactly 0. Any other value
                // keeps it, whereas RelayValueUsed and CurrentValueUsed need exactly 1 to show
                // their outputs.
                case 6:
                    //SummationSlave
                    if (arg.Variables.GetVariable("SsSlaveOutput").ValueInt == 0) result = false;
                    break;
                default:
                    result = true;
                    break;
            }

            return result;
        }

        [DtmFunction("Seite 'Istwertkorrektur (manuell)' nur bei WeighScale-Anwendung ab Version 3.0 freigeben")]
        [UsedVariables("ApplicationTypeSel,SsSlaveOutput")]
        [UsedFunctions("")]
        public bool RealValueCorrectionWeighVisible(DtmMethodArgument arg)
        {
            // Starts hidden; only one application can enable the manual correction page.
            bool result = false;

            // Casting an integer outside the enum range to Applications is allowed in C#. Such
            // values simply never equal weighScale and leave the result false.
            Applications app = (Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
            if (app == Applications.weighScale)
            {
                // For weighScale the page appears only when IsCompatibleVersion("L", …) is true.
                if (IsCompatibleVersion("L", arg.Variables)) result = true;
            }
            return result;
        }

        [DtmFunction("Nur bei Relais-Ausgang Auswahl Basic value 'Gauge Temperature' anzeigen")]
        [UsedVariables("RelayValueSel")]
        [UsedFunctions("")]
        public bool RelayTempVisible(DtmMethodArgument arg)
        {
            // Starts visible; the application switch and the relay selection can each clear it.
            bool result = true;

            // Applications 3 and 8 hide the temperature field whatever RelayValueSel holds.
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 3: //PointLevel
                case 8: //PointLevelStdSlave
                    result = false;
                    break;
            }

            // RelayValueSel must be exactly 1, so the field shows only for applications other than
            // 3 and 8 with that selection. Both checks can only clear the result, so their order
            // does not change the outcome.
            if (arg.Variables.GetVariable("RelayValueSel").ValueInt != 1) result = false;

            return result;
        }

        [DtmFunction("Nur bei Relais-Ausgang Auswahl Basic value 'Process value/Mass flow' anzeigen")]
        [UsedVariables("RelayValueSel,ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool RelayProcessValueVisible(DtmMethodArgument arg)
        {
            // Starts visible; applications 3 and 8 and three relay selections hide it.
            bool result = true;

            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 3: //PointLevel
                case 8:
                    result = false;
                    break;
            }

            // Any of the XRayValue members Signalqualitaet, Countrate or XRayRelay in
            // RelayValueSel hides the process-value field. All other selections keep it for
            // applications other than 3 and 8.
            if (arg.Variables.GetVariable("RelayValueSel").ValueInt == (int)XRayValue.Signalqualitaet ||
                arg.Variables.GetVariable("RelayValueSel").ValueInt == (int)XRayValue.Countrate ||
                arg.Variables.GetVariable("RelayValueSel").ValueInt == (int)XRayValue.XRayRelay) result = false;

            return result;
        }

        [DtmFunction("Nur bei Relais-Ausgang Auswahl Basic value 'Process value/Mass flow' anzeigen")]
        [UsedVariables("RelayValueSel,ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool RelayModeSelVisible(DtmMethodArgument arg)
        {
            // Starts visible; three independent checks can each hide it, and none can set it back
            // to true.
            bool result = true;

            // Selections 0 and 1 hide the mode selection. For example, RelayValueSel 1, where
            // RelayTempVisible shows its field, hides this one.
            if (arg.Variables.GetVariable("RelayValueSel").ValueInt < 2)
                result = false;

            // XRayRelay also hides the mode selection, whatever its numeric value is.
            if (arg.Variables.GetVariable("RelayValueSel").ValueInt == (int)XRayValue.XRayRelay)
                result = false;

            // Applications 3 and 8 hide it regardless of RelayValueSel;
            // RelayModeSelPointLevelVisible covers exactly these two applications instead.
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 3: //PointLevel
                case 8: //PointLevelStdSlave
                    result = false;
                    break;
            }

            return result;
        }


        [DtmFunction("Sichtbarkeit 'Verhalten bei Störung'")]
        [UsedVariables("RelayValueSel")]
        [UsedFunctions("")]
        public bool FalseSignalFunctionSelVisible(DtmMethodArgument arg)
        {
            // Shown for every relay selection except XRayRelay, without regard to the application
            // type.
            bool result = true;

            if (arg.Variables.GetVariable("RelayValueSel").ValueInt == (int)XRayValue.XRayRelay)
                result = false;

            return result;
        }

        [DtmFunction("Nur bei Relais-Ausgang Auswahl Basic value 'Process value/Mass flow' anzeigen, dieser Parameter gilt nur bei PointLevel u. Standardization Slave")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool RelayModeSelPointLevelVisible(DtmMethodArgument arg)
        {
            // Complements the application part of RelayModeSelVisible.
            bool result = true;

            // True for 3 and 8 and false for every other value. RelayValueSel is not consulted.
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 3: //PointLevel
                case 8: //PointLevelStdSlave
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }

        [DtmFunction("Bei der Anwendung Pointlevel und Istwertkorrektur entfällt die Bezugsgröße")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool RelayValueSelVisible(DtmMethodArgument arg)
        {
            // Hides the standard reference selection for 3 and 8. RelayValueSel2Visible returns
            // the opposite for every ApplicationTypeSel value, so exactly one of the two
            // selections is shown.
            bool result = true;

            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 3: //PointLevel
                case 8: //PointLevelStdSlave
                    result = false;
                    break;
            }

            return result;
        }

        [DtmFunction("Bei der Anwendung Pointlevel und Istwertkorrektur wird eine spezielle Bezugsgröße angezeigt")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool RelayValueSel2Visible(DtmMethodArgument arg)
        {
            // Starts hidden; only applications 3 and 8 switch it on.
            bool result = false;

            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 3: //PointLevel
                case 8: //PointLevelStdSlave
                    result = true;
                    break;
            }

            return result;
        }

        [DtmFunction("Bei der Anwendung Pointlevel und Istwertkorrektur wird eine spezielle Bezugsgröße angezeigt")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool RelayNoteVisible(DtmMethodArgument arg)
        {
            // Starts hidden; both the version test and the application test must pass.
            bool result = false;

            // The version is checked first, so RelayValueSel2Visible is called only when
            // IsCompatibleVersion("J", …) is true. The note therefore shows for applications 3 and
            // 8 on such versions.
            if (IsCompatibleVersion("J", arg.Variables))
            {
                if (this.RelayValueSel2Visible(arg) == true)
                {
                    result = true;
                }
            }

            return result;
        }

        [DtmFunction("Bei der Anwendung Füllstand, Dichte und Grenzstand wird eine Notiz angezeigt")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool RelayNoteXrayVisible(DtmMethodArgument arg)
        {
            // Starts hidden; the version test and the relay selection must both pass.
            bool result = false;

            // RelayValueSel is read only after IsCompatibleVersion("L", …) passed.
            if (IsCompatibleVersion("L", arg.Variables)) 
            {
                // The note appears for the XRayRelay selection, the same selection that hides
                // RelayModeSelVisible and FalseSignalFunctionSelVisible.
                if (arg.Variables.GetVariable("RelayValueSel").ValueInt == (int)XRayValue.XRayRelay)
                {
                    result = true;
                }
            }

            return result;
        }

        [DtmFunction("Anzeigen, wenn bei MassFlow-Anwendung der gewählte Eingang auf 'Analog Input' steht")]
        [UsedVariables("InpFlow")]
        [UsedFunctions("")]
        public bool FlowAnalogInputVisible(DtmMethodArgument arg)
        {
            // Starts visible and keeps that only for one InpFlow value.
            bool result = true;

            // Only FlowInputMode.current shows the analog flow settings; every other InpFlow value
            // hides them.
            if (arg.Variables.GetVariable("InpFlow").ValueInt != (int)FlowInputMode.current)
                result = false;

            return result;

        }

        [DtmFunction("Anzeigen, wenn bei MassFlow-Anwendung der gewählte Eingang auf 'Digital Input' steht")]
        [UsedVariables("InpFlow")]
        [UsedFunctions("")]
        public bool FlowDigitalInputVisible(DtmMethodArgument arg)
        {
            // Starts visible and keeps that only for one InpFlow value.
            bool result = true;

            // Only FlowInputMode.frequency shows the digital flow settings. For the two enum
            // members, exactly one of FlowAnalogInputVisible and this method is true.
            if (arg.Variables.GetVariable("InpFlow").ValueInt != (int)FlowInputMode.frequency)
                result = false;

            return result;

        }

        [DtmFunction("Temperatureinheiten auf der Seite Display nur anzeigen, wenn Temperatur als Anzeigewert ausgewählt ist")]
        [UsedVariables("DisplayValueSel")]
        [UsedFunctions("")]
        public bool DisplayTempUnitVisible(DtmMethodArgument arg)
        {
            // Starts hidden; either displayed value selecting a temperature switches the units on.
            bool result = false;

            // The first displayed value counts as temperature when DisplayValueSel is 5 or equals
            // XRayValue.XRayOberflaechentemperatur.
            if ((arg.Variables.GetVariable("DisplayValueSel").ValueInt == 5) ||
                (arg.Variables.GetVariable("DisplayValueSel").ValueInt == (int)XRayValue.XRayOberflaechentemperatur))
                result = true;

            // DisplayedValue2 is consulted only when DisplayValue2Visible is true, so a hidden
            // second value with a temperature selection does not show the units. Example:
            // DisplayValueSel 3 with a visible DisplayedValue2 of 5 gives true.
            if (DisplayValue2Visible(arg) == true)
            {
                if ((arg.Variables.GetVariable("DisplayedValue2").ValueInt == 5) ||
                    (arg.Variables.GetVariable("DisplayedValue2").ValueInt == (int)XRayValue.XRayOberflaechentemperatur))
                    result = true;
            }

            return result;
        }

        [DtmFunction("Anzeige der Parameter auf Seite Abgleich")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool AdjustmentDensityElementsVisible(DtmMethodArgument arg)
        {
            // Starts hidden; only the applications in the switch enable this group.
            bool result = false;

            // Applications 2, 4 and 9 show the density adjustment elements.
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 2: //Mass Flow
                case 4: //Density
                case 9: //VaporCompensation
                    result = true;
                    break;
            }

            return result;
        }

        [DtmFunction("Anzeige der Parameter auf Seite Abgleich")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool AdjustmentLevelElementsVisible(DtmMethodArgument arg)
        {
            // Starts hidden; only the applications in the switch enable this group.
            bool result = false;

            // Applications 1 and 6 show the level adjustment elements. Each enabling value appears
            // in only one of the three adjustment-group methods.
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 1: //Level
                case 6: //SummationSlave
                    result = true;
                    break;
            }

            return result;
        }

        [DtmFunction("Anzeige der Parameter auf Seite Abgleich")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool AdjustmentWeighScaleElementsVisible(DtmMethodArgument arg)
        {
            // Starts hidden; only the applications in the switch enable this group.
            bool result = false;

            // Applications 5 and 10 show the weigh-scale adjustment elements.
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 5: //WeighScale                              
                case 10://WeighScaleSumSlave
                    result = true;
                    break;
            }

            return result;
        }

        [DtmFunction("Anzeige der zusätzlichen Note auf Seite Abgleich")]
        [UsedVariables("")]
        [UsedFunctions("AdjustmentLevelElementsVisible,AdjustmentDensityElementsVisible,AdjustmentWeighScaleElementsVisible")]
        public bool AdjustmentNoteVisible(DtmMethodArgument arg)
        {
            // Starts hidden; any one of the three adjustment groups is enough to show the note.
            bool result = false;

            // True for ApplicationTypeSel 1, 2, 4, 5, 6, 9 or 10. For 0, 3, 7 and 8 no adjustment
            // group and no note appear, and the || stops at the first group that is visible.
            if (this.AdjustmentLevelElementsVisible(arg) == true ||
                this.AdjustmentDensityElementsVisible(arg) == true ||
                this.AdjustmentWeighScaleElementsVisible(arg) == true)
                result = true;

            return result;
        }


        [DtmFunction("Anzeige des Parameters für den DeltaI auf Seite Abgleich")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool PointLevelAdj1PointVisible(DtmMethodArgument arg)
        {
            // Starts hidden; only applications 3 and 8 can show the single-point field.
            bool result = false;

            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 3: //PointLevel
                    // For 3 the field shows only when IsCompatibleVersion("J", …) is false, which
                    // is the same version rule RelayValueUsed applies to 3. For 8 it shows with no
                    // version test, and all other applications leave it hidden.
                    result = IsCompatibleVersion("J", arg.Variables) ? false : true;
                    break;
                case 8: //PointLevel Standardization Slave
                    result = true;
                    break;
            }

            return result;
        }

        [DtmFunction("HART-Geraet angeschlossen")]
        [UsedVariables("")]
        [UsedFunctions("IsHartDevice")]
        public bool IsHARTDevice(DtmMethodArgument arg)
        {
            // Starts false; only the sub-device test can make it true.
            bool result = false;

            // The decision uses arg.Context.DeviceTypeId, not the SubDeviceType variable that
            // CurrentValueUsed parses, so it depends on the context's device type rather than on a
            // variable value.
            ZalvarenSubDeviceId subdevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            if (subdevice.IsHartDevice()) result = true;

            return result;
        }

        [DtmFunction("Parameter HART Message anzeigen?")]
        [UsedVariables("")]
        [UsedFunctions("IsConnectedViaHart")]
        public bool HARTMessageVisible(DtmMethodArgument arg)
        {
            // Starts hidden; all three nested conditions must pass.
            bool result = false;

            ZalvarenSubDeviceId subdevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // Three conditions must all hold: IsConnectedViaHart, CommunicationPossible on the
            // context, and CheckUserLevel with the name of DtmUsers.ServiceEbene1 as a string.
            // Evaluation stops at the first false.
            if (this.IsConnectedViaHart(arg))
                if (arg.Context.CommunicationPossible)
                    if (arg.Context.CheckUserLevel(DtmContext.DtmUsers.ServiceEbene1.ToString()))
                        result = true;

            return result;
        }

        [DtmFunction("Ist das Gerät ein FiberTrac")]
        [UsedVariables("SubDeviceType")]
        [UsedFunctions("")]
        public bool IsFiberTrac(DtmMethodArgument arg)
        {
            // Starts false; only the listed SubDeviceType codes make it true.
            bool result = false;

            // SubDeviceType is read as an integer here, while CurrentValueUsed reads the same
            // variable as a string. The eight listed codes return true and any other value returns
            // false.
            switch (arg.Variables.GetVariable("SubDeviceType").ValueInt)
            {
                case 71200:
                case 71201:
                case 71222:
                case 71223:
                case 72200:
                case 72201:
                case 74200:
                case 74201:
                    result = true;
                    break;
            }

            return result;
        }


        [DtmFunction("Anzeige der Seite Abgleich im Assistent")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("GetSlaveOutput")]
        public bool AssiAdjustmentVisible(DtmMethodArgument arg)
        {
            // Starts visible; the switch either hides the page, delegates the decision or keeps
            // it.
            bool result = true;

            // Hidden for 3, 7 and 8. For 6, 10 and 9 the result is whatever GetSlaveOutput returns
            // for the matching Applications member, and every other value shows the page.
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 3: //PointLevel
                case 7: //XRay
                case 8: //PointLevel_Standardization_Slave
                    result = false;
                    break;
                case 6:  //SummationSlave
                    result = this.GetSlaveOutput(ProTracFunctions.Applications.summationSlave, arg);
                    break;
                case 10: //WeighScaleSumSlave
                    result = this.GetSlaveOutput(ProTracFunctions.Applications.weighScaleSumSlave, arg);
                    break;
                case 9:  //VaporCompensation
                    result = this.GetSlaveOutput(ProTracFunctions.Applications.vaporCompensation, arg);
                    break;
                default:
                    result = true;
                    break;
            }

            return result;
        }

        [DtmFunction("Anzeige der Seite Abgleich im Assistent")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("GetSlaveOutput")]
        public bool AssiAdjustmentLinearizationVisible(DtmMethodArgument arg)
        {
            // Starts hidden, but the switch's default turns it on for every value not listed.
            bool result = false;

            // This differs from AssiAdjustmentVisible in three ways: application 7 is delegated to
            // GetSlaveOutput with xRayAlarm instead of being hidden, 10 is hidden instead of
            // delegated, and 5 is hidden as well.
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 6:  //SummationSlave
                    result = this.GetSlaveOutput(ProTracFunctions.Applications.summationSlave, arg);
                    break;
                case 9:  //VaporCompensation
                    result = this.GetSlaveOutput(ProTracFunctions.Applications.vaporCompensation, arg);
                    break;
                case 7:  //XRay
                    result = this.GetSlaveOutput(ProTracFunctions.Applications.xRayAlarm, arg);
                    break;
                case 3: //PointLevel
                case 5: //Weigh
                case 8: //PointLevel_Standardization_Slave
                case 10: //WeighScaleSumSlave
                    result = false;
                    break;
                default:
                    result = true;
                    break;
            }

            return result;
        }

        [DtmFunction("Anzeige der Seite Abgleich im Assistent")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool AssiAdjustmentPointVisible(DtmMethodArgument arg)
        {
            // Starts hidden; only two applications show the point adjustment page.
            bool result = false;

            // Only 7 and 3 show the page. Application 8, which other methods handle like 3, stays
            // hidden here.
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 7: //XRay
                    result = true;
                    break;
                case 3: //PointLevel
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }

        [DtmFunction("Anzeige der Einheitenliste im Abgleichfenster")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool AdjDeviceUnitVisible(DtmMethodArgument arg)
        {
            // Hides the unit list for 3, 7 and 8, the same applications for which
            // AssiAdjustmentVisible hides the adjustment page unconditionally.
            bool result = true;

            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 3: //PointLevel
                case 7: //XRay
                case 8: //PointLevel_Standardization_Slave
                    result = false;
                    break;
            }

            return result;
        }

        [DtmFunction("Anzeige der Integrationszeit bei Einstellung 'Manuell'")]
        [UsedVariables("DampingFilterType")]
        [UsedFunctions("")]
        public bool IntegTimeVisible(DtmMethodArgument arg)
        {
            // Starts visible; only the automatic filter hides it.
            bool result = true;

            // Every DampingFilterType other than DampingFilter.Auto shows the integration time.
            if (arg.Variables.GetVariable("DampingFilterType").ValueInt == (int)DampingFilter.Auto)
                result = false;

            return result;
        }

        [DtmFunction("Anzeige der Integrationszeit bei Einstellung 'Manuell'")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool LowFlowSuppressionVisible(DtmMethodArgument arg)
        {
            // The initial true is replaced by the result of IsApplication.
            bool result = true;

            // The result is IsApplication's answer for the two members weighScale and
            // weighScaleSumSlave.
            result = this.IsApplication(arg, new Applications[]{Applications.weighScale,
                                                                Applications.weighScaleSumSlave});

            return result;
        }

        [DtmFunction("Anzeige der Dithering-Eigenschaften bei Einstellung Dithering")]
        [UsedVariables("XRayAlarmIndication")]
        [UsedFunctions("IsZalvarenService,XRaySuppressionInfoVisible")]
        public bool XRayDitherVisible(DtmMethodArgument arg)
        {
            // Starts visible; three checks can each clear it.
            bool result = true;

            // IsZalvarenService is resolved through the context's function namespace, not on this
            // class.
            DtmMethodsBase functionsNamespace = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            // All three checks run and each can only clear the result. The dither settings
            // therefore appear only when IsZalvarenService is true, XRayAlarmIndication is not 1
            // and XRaySuppressionInfoVisible is false.
            if (!functionsNamespace.IsZalvarenService(arg))
                result = false;

            if (arg.Variables.GetVariable("XRayAlarmIndication").ValueInt == 1)
                result = false;

            // XRaySuppressionInfoVisible is called even when an earlier check already cleared the
            // result.
            if (this.XRaySuppressionInfoVisible(arg))
                result = false;

            return result;
        }

        //////////////////////////////////////////////////////////////////////

        [DtmFunction("Anzeige Stromabgleich in XRay Punktabgleich")]
        [UsedVariables("XRaySlaveOutput")]
        [UsedFunctions("")]
        public bool XRaySlaveOutputVisible(DtmMethodArgument arg)
        {
            // GetVariable is checked for null before use, so when XRaySlaveOutput is absent the
            // result is false. Otherwise only the enOutput.scan value shows the field.
            if (null != arg.Variables.GetVariable("XRaySlaveOutput"))
            {
                return arg.Variables.GetVariable("XRaySlaveOutput").ValueInt == (int)enOutput.scan;
            }
            return false;

        }


        [DtmFunction("Max.Pulsrate enabled Stromabgleich in XRay Punktabgleich")]
        [UsedVariables("XRayAdjustMode")]
        [UsedFunctions("")]
        public bool XRayAdjustCountRateMaxEnabled(DtmMethodArgument arg)
        {
            // Same null handling as XRaySlaveOutputVisible: an absent XRayAdjustMode gives false.
            if (null != arg.Variables.GetVariable("XRayAdjustMode"))
            {
                // Enabled only in XRayAdjustCountMaxMin mode. In XRayAdjustCountMin mode,
                // PostEditXRayAdjustMode derives the maximum instead.
                return arg.Variables.GetVariable("XRayAdjustMode").ValueInt == (int)XRayAlarmMode.XRayAdjustCountMaxMin;
            }
            return false;
        }

        [DtmFunction("PostEdit XRayAdjustCountRateMin in XRay Punktabgleich")]
        [UsedVariables("XRayAdjustMode,XRayAdjustCountRateMax,XRayAdjustCountRateMin")]
        [UsedFunctions("")]
        public void PostEditXRayAdjustCountRateMin(DtmMethodArgument arg)
        {
            // Editing the minimum reuses the mode handler, so the derived maximum is recomputed
            // from the new minimum when the mode is XRayAdjustCountMin.
            this.PostEditXRayAdjustMode(arg);
        }

        [DtmFunction("PostEdit XRayAdjustMode in XRay Punktabgleich")]
        [UsedVariables("XRayAdjustMode,XRayAdjustCountRateMax,XRayAdjustCountRateMin")]
        [UsedFunctions("")]
        public void PostEditXRayAdjustMode(DtmMethodArgument arg)
        {
            // An absent XRayAdjustMode variable makes the handler do nothing.
            if (null != arg.Variables.GetVariable("XRayAdjustMode"))
            {
                // Only the XRayAdjustCountMin mode writes the maximum; any other mode leaves
                // XRayAdjustCountRateMax as the user set it.
                if (arg.Variables.GetVariable("XRayAdjustMode").ValueInt == (int)XRayAlarmMode.XRayAdjustCountMin) 
                {
                    // The maximum is ten times the minimum: a minimum of 250 gives 2500. This is
                    // int arithmetic, so a minimum above 214748364 exceeds int.MaxValue when
                    // multiplied by 10.
                    int minCounts = 10 * arg.Variables.GetVariable("XRayAdjustCountRateMin").ValueInt;
                    // The product is written through ValueStr as its decimal string.
                    arg.Variables.GetVariable("XRayAdjustCountRateMax").ValueStr = minCounts.ToString();
                    // The derived maximum is marked as changed offline right after the write.
                    arg.Variables.GetVariable("XRayAdjustCountRateMax").SetOfflineChanged();
                }
            }
        }

        [DtmFunction("Display Function entsprechende Countrate zu XRayAdjustCountRateMin in XRay Punktabgleich")]
        [UsedVariables("XRayAdjustCountRateMax,XRayAdjustCountRateMin")]
        [UsedFunctions("")]
        public string XRaySigmaCoeffMaxCorrespondingCountsText(DtmMethodArgument arg)
        {
            // The minimum count rate is read as a double, so fractional values take part in the
            // square root.
            double countRateMin = arg.Variables.GetVariable("XRayAdjustCountRateMin").ValueDbl;
            // Computes countRateMin + sqrt(countRateMin) × XRaySigmaCoeffMax, rounds it to a whole
            // number with the "0" format and appends " cnt/s". Example: minimum 100 and
            // coefficient 3 give 100 + 10 × 3 = 130, shown as "130 cnt/s". A negative minimum
            // makes Math.Sqrt return NaN, which carries into the text.
            return (Math.Sqrt(countRateMin) * arg.Variables.GetVariable("XRaySigmaCoeffMax").ValueDbl + countRateMin).ToString("0") + " cnt/s";
        }

        [DtmFunction("Display Function entsprechende Countrate zu XRayAdjustCountRateMin in XRay Punktabgleich")]
        [UsedVariables("XRayAdjustCountRateMax,XRayAdjustCountRateMin")]
        [UsedFunctions("")]
        public string XRaySigmaCoeffMinCorrespondingCountsText(DtmMethodArgument arg)
        {
            // The same minimum count rate feeds the lower-bound text.
            double countRateMin = arg.Variables.GetVariable("XRayAdjustCountRateMin").ValueDbl;
            // Same formula with XRaySigmaCoeffMin: minimum 400 and coefficient 2 give 400 + 20 × 2
            // = 440, shown as "440 cnt/s".
            return (Math.Sqrt(countRateMin) * arg.Variables.GetVariable("XRaySigmaCoeffMin").ValueDbl + countRateMin).ToString("0") + " cnt/s";
        }

        /// <summary>
        /// Overrides the base implementation to return false whatever the context holds, so the
        /// configuration page does not appear for ProTrac.
        /// </summary>
        [DtmFunction("Konfigurationsseite existiert für ProTrac nicht")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool ConfigPageVisible(DtmContext context)
        {
            return false;
        }


        [DtmFunction("Anzeige der Einlesezeiten bei DataCollectMode = manuell")]
        [UsedVariables("DataCollectMode")]
        [UsedFunctions("")]
        public bool DataCollectTimeVisible(DtmMethodArgument arg)
        {
            // Starts visible; only the automatic collection mode hides the times.
            bool result = true;

            // Every DataCollectMode other than collectionModeAutomatic shows the collection times.
            if (arg.Variables.GetVariable("DataCollectMode").ValueInt == (int)DataCollectionMode.collectionModeAutomatic)
                result = false;

            return result;
        }

        [DtmFunction("Anzeige der gewünschten Genauigkeit bei DataCollectMode = automatisch")]
        [UsedVariables("DataCollectMode")]
        [UsedFunctions("")]
        public bool DataCollectTargetAccuracyVisible(DtmMethodArgument arg)
        {
            // Starts visible; only the manual collection mode hides it.
            bool result = true;

            // Hidden only for collectionModeManually. A DataCollectMode value matching neither
            // member shows both this field and the collection times, while each of the two members
            // shows exactly one of them.
            if (arg.Variables.GetVariable("DataCollectMode").ValueInt == (int)DataCollectionMode.collectionModeManually)
                result = false;

            return result;
        }
    }
}
