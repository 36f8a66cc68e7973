/*
 * Provides the DTM functions for the setup assistant, the SIL/WHG function test, the proof-test
 * assistant, the scaled value, and the network and web server pages, reading and writing named
 * variables through arg.Variables. Most methods are stateless visibility checks that compare one
 * stored selection code or string with a fixed value, so a page shows only the block that matches
 * the current choice; a few combine other checks. Two toggles switch a simulation flag between 0
 * and 1. ProofAssistWriteWorkInProgressData and ProofAssistReadWorkInProgressData share one 5-byte
 * layout: three value bytes, then flag bits from bit 24. Their field order must therefore stay
 * identical, and ProofAssistDeleteWorkInProgressData yields a block that reads back as no test in
 * progress.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    // DO NOT ADD ANY ADDITIONAL NAMESPACES THAT ARE NOT COVERED BY THE SANDBOX RESTRICTIONS AND ARE NOT PART OF THE .NET FRAMEWORK!!
    // YOU SHOULD ALSO NOT ADD IMPLEMENTATIONS OF INTERFACES IN THIS FILE!!!

    public partial class PulsP4Functions : P3FmcwFunctions
    {
        #region Setup Assist

        /// <summary>
        /// Shows the quality-notice label only for function test result code 2; every other result
        /// code hides it.
        /// </summary>
        [DtmFunctionAttribute("Sichtbarkeit Label der Bewertung der Echokurvenqualität läuft... anzeigen")]
        [UsedVariables("SetupAssist_FunctionTestResult")]
        [UsedFunctions()]
        public bool SetupAssistFunctionTestCheckNotOkVisible(DtmMethodArgument arg)
        {
            // if Quality Notice is returned during function test.
            return arg.Variables.GetVariable("SetupAssist_FunctionTestResult").ValueInt == 2;
        }

        /// <summary>
        /// Mode code 1 selects the empty-tank test; mode 2 and all other codes hide this info, so
        /// it never appears together with the filled-tank infos for the same mode value.
        /// </summary>
        [DtmFunctionAttribute("Funktionsprüfung bei leerem Tank durchführen")]
        [UsedVariables("SetupAssist_FunctionTestMode")]
        [UsedFunctions()]
        public bool SetupAssistFunctionTestInfoEmptyVisible(DtmMethodArgument arg)
        {
            // if empty tank test is selected.
            return arg.Variables.GetVariable("SetupAssist_FunctionTestMode").ValueInt == 1;
        }

        /// <summary>
        /// Needs both mode 2 and agitator code 1. With mode 2 and any other agitator code, only the
        /// partially-filled info below is shown. With both conditions met, this check and
        /// SetupAssistFunctionTestInfoPartiallyFilledVisible are true at once.
        /// </summary>
        [DtmFunctionAttribute("Funktionsprüfung bei leerem Tank durchführen, zus. Info bei Betrieb mit Rührwerksflügel")]
        [UsedVariables("SetupAssist_FunctionTestMode,SetupAssist_AgitatorBlades")]
        [UsedFunctions()]
        public bool SetupAssistFunctionTestInfoFilledVisible(DtmMethodArgument arg)
        {
            // if test at filled tank is selected and agitator blades are configured.
            return arg.Variables.GetVariable("SetupAssist_FunctionTestMode").ValueInt == 2 && arg.Variables.GetVariable("SetupAssist_AgitatorBlades").ValueInt == 1;
        }

        /// <summary>
        /// True for mode 2 whatever the agitator setting, so it is true in every case where
        /// SetupAssistFunctionTestInfoFilledVisible is true.
        /// </summary>
        [DtmFunctionAttribute("Funktionsprüfung bei teilbefülltem Tank durchführen, zus. Info Füllstand muss gleich bleiben")]
        [UsedVariables("SetupAssist_FunctionTestMode")]
        [UsedFunctions()]
        public bool SetupAssistFunctionTestInfoPartiallyFilledVisible(DtmMethodArgument arg)
        {
            // if test at filled tank is selected.
            return arg.Variables.GetVariable("SetupAssist_FunctionTestMode").ValueInt == 2;
        }

        /// <summary>
        /// Chain selection code 1 shows the chain info in the test documentation; any other code
        /// hides it.
        /// </summary>
        [DtmFunctionAttribute("Info zur Messkette inDokumentation der Funktionsprüfung anzeigen")]
        [UsedVariables("SetupAssist_ChainSelectionCheck")]
        [UsedFunctions()]
        public bool SetupAssistDocuChainVisible(DtmMethodArgument arg)
        {
            // if cable + rod selection is returned.
            return arg.Variables.GetVariable("SetupAssist_ChainSelectionCheck").ValueInt == 1;
        }

        /// <summary>
        /// Switch point selection 1 shows the 'below' settings and 2 shows the 'above' settings.
        /// Both compare the same variable with different codes, so at most one of the pair is true,
        /// and a code such as 0 hides both.
        /// </summary>
        [DtmFunctionAttribute("Einstellungen unterhalb des Schaltpunktes sichtbar ")]
        [UsedVariables("SetupAssist_SwitchPointSelection")]
        [UsedFunctions()]
        public bool SetupAssistSwitchPointBelowVisible(DtmMethodArgument arg)
        {
            // if switch point lower than actual value is selected.
            return arg.Variables.GetVariable("SetupAssist_SwitchPointSelection").ValueInt == 1;
        }

        /// <summary>
        /// Counterpart of SetupAssistSwitchPointBelowVisible for code 2.
        /// </summary>
        [DtmFunctionAttribute("Einstellungen oberhalb des Schaltpunktes sichtbar ")]
        [UsedVariables("SetupAssist_SwitchPointSelection")]
        [UsedFunctions()]
        public bool SetupAssistSwitchPointAboveVisible(DtmMethodArgument arg)
        {
            // if switch point above actual value is selected.
            return arg.Variables.GetVariable("SetupAssist_SwitchPointSelection").ValueInt == 2;
        }

        /// <summary>
        /// The five range checks map SetupAssist_RangeSelection codes 1 above, 2 upper, 3 middle, 4
        /// lower and 5 below to one settings block each. They test one variable for distinct
        /// values, so at most one block is visible, and a code outside 1 to 5 hides all five.
        /// </summary>
        [DtmFunctionAttribute("Einstellungen oberhalb der Bereichsgrenzen sichtbar ")]
        [UsedVariables("SetupAssist_RangeSelection")]
        [UsedFunctions()]
        public bool SetupAssistAboveRangeVisible(DtmMethodArgument arg)
        {
            // if above limit is selected.
            return arg.Variables.GetVariable("SetupAssist_RangeSelection").ValueInt == 1;
        }

        /// <summary>
        /// Below-range uses code 5. The codes run from above-range (1) through the in-range values
        /// 2 to 4 down to below-range (5).
        /// </summary>
        [DtmFunctionAttribute("Einstellungen unterhalb der Bereichsgrenzen sichtbar ")]
        [UsedVariables("SetupAssist_RangeSelection")]
        [UsedFunctions()]
        public bool SetupAssistBelowRangeVisible(DtmMethodArgument arg)
        {
            // if below limit is selected.
            return arg.Variables.GetVariable("SetupAssist_RangeSelection").ValueInt == 5;
        }

        /// <summary>
        /// Code 2, the upper in-range value, sits between above-range (1) and middle (3).
        /// </summary>
        [DtmFunctionAttribute("Einstellungen innerhalb der Bereichsgrenzen (oberer Wert) sichtbar ")]
        [UsedVariables("SetupAssist_RangeSelection")]
        [UsedFunctions()]
        public bool SetupAssistInRangeUpperVisible(DtmMethodArgument arg)
        {
            // if upper range limit is selected.
            return arg.Variables.GetVariable("SetupAssist_RangeSelection").ValueInt == 2;
        }

        [DtmFunctionAttribute("Einstellungen innerhalb der Bereichsgrenzen (mittlerer Wert) sichtbar ")]
        [UsedVariables("SetupAssist_RangeSelection")]
        [UsedFunctions()]
        public bool SetupAssistInRangeMiddleVisible(DtmMethodArgument arg)
        {
            // if range middle is selected.
            return arg.Variables.GetVariable("SetupAssist_RangeSelection").ValueInt == 3;
        }

        /// <summary>
        /// Code 4 is the last in-range value before below-range (5).
        /// </summary>
        [DtmFunctionAttribute("Einstellungen innerhalb der Bereichsgrenzen (unterer Wert) sichtbar ")]
        [UsedVariables("SetupAssist_RangeSelection")]
        [UsedFunctions()]
        public bool SetupAssistInRangeLowerVisible(DtmMethodArgument arg)
        {
            // if lower range limit is selected.
            return arg.Variables.GetVariable("SetupAssist_RangeSelection").ValueInt == 4;
        }

        /// <summary>
        /// Visibility depends only on whether the stored text differs from the empty string.
        /// Because the test uses !=, a null ValueStr would also count as available and show the
        /// info.
        /// </summary>
        [DtmFunctionAttribute("Info zu ausgewähltem Bild auf der Abschlussseite anzeigen")]
        [UsedVariables("SetupAssist_PictureInfo")]
        [UsedFunctions()]
        public bool SetupAssistPictureInfoVisible(DtmMethodArgument arg)
        {
            // Returns True if Info is available.
            return arg.Variables.GetVariable("SetupAssist_PictureInfo").ValueStr != "";
        }

        /// <summary>
        /// Reads no variables itself. It shows the extra info when FunctionTestModeEmptyVisible or
        /// FunctionTestModeFilledVisible returns true, and the || skips the second call once the
        /// first returns true.
        /// </summary>
        [DtmFunctionAttribute("Zusätzliche Info anzeigen, wenn mehr als ein Prüfverfahren möglich ist")]
        [UsedVariables("")]
        [UsedFunctions("FunctionTestModeEmptyVisible,FunctionTestModeFilledVisible")]
        public bool SetupAssistSettings03InfoVisible(DtmMethodArgument arg)
        {
            return FunctionTestModeEmptyVisible(arg) || FunctionTestModeFilledVisible(arg);
        }

        /// <summary>
        /// Same rule as SetupAssistPictureInfoVisible, but reads the proof assistant's own
        /// variable, so the two closing pages track their picture info separately.
        /// </summary>
        [DtmFunctionAttribute("Info zu ausgewähltem Bild auf der Abschlussseite anzeigen")]
        [UsedVariables("ProofAssist_PictureInfo")]
        [UsedFunctions()]
        public bool ProofAssistPictureInfoVisible(DtmMethodArgument arg)
        {
            // Returns True if Info is available.
            return arg.Variables.GetVariable("ProofAssist_PictureInfo").ValueStr != "";
        }

        /// <summary>
        /// Toggles the measuring-chain simulation. Any nonzero SimulationActive value counts as on
        /// and is switched to 0, while 0 is switched to 1. All writes go through SetOnlineValue.
        /// </summary>
        [DtmFunctionAttribute("Simulation in der Funktionsprüfung wird Ein/Ausgeschaltet")]
        [UsedVariables("SetupAssist_SimulationActive,SetupAssist_SimulationChecked")]
        [UsedFunctions()]
        public void SetupAssistChangeMeasuringChainSimulation(DtmMethodArgument arg)
        {
            // Code for Function Test Mode Active.
            if (arg.Variables.GetVariable("SetupAssist_SimulationActive").ValueInt == 0)
            {
                // Both writes in this branch happen only on the switch from off to on.
                arg.Variables.GetVariable("SetupAssist_SimulationActive").SetOnlineValue(1);
                // This method only ever sets SimulationChecked to 1 and leaves it untouched when
                // switching off, so after the first activation it stays 1 even once the simulation
                // ends.
                arg.Variables.GetVariable("SetupAssist_SimulationChecked").SetOnlineValue(1);
            }
            else
                // Code for the deactivating.
                arg.Variables.GetVariable("SetupAssist_SimulationActive").SetOnlineValue(0);
        }

        /// <summary>
        /// True only when all five range-check variables hold 1; a single 0, 2 ('No') or other code
        /// makes it false. Example: 1,1,1,1,2 gives false here, while
        /// SetupAssistRangeValueFalseCheck gives true for the same values.
        /// </summary>
        [DtmFunctionAttribute("Alle Bereichsgrenzen in der Betriebsart Bereichsüberwachung wurden schon angefahren")]
        [UsedVariables("SetupAssist_AboveRangeCheck,SetupAssist_InRangeUpperCheck,SetupAssist_InRangeMiddleCheck,SetupAssist_InRangeLowerCheck,SetupAssist_BelowRangeCheck")]
        [UsedFunctions()]
        private bool SetupAssistCompleteRangeValueCheck(DtmMethodArgument arg)
        {
            // Return True if all values are set manually.
            if (arg.Variables.GetVariable("SetupAssist_AboveRangeCheck").ValueInt == 1 && arg.Variables.GetVariable("SetupAssist_InRangeUpperCheck").ValueInt == 1 && arg.Variables.GetVariable("SetupAssist_InRangeMiddleCheck").ValueInt == 1 &&
            arg.Variables.GetVariable("SetupAssist_InRangeLowerCheck").ValueInt == 1 && arg.Variables.GetVariable("SetupAssist_BelowRangeCheck").ValueInt == 1) return true;
            else return false;
        }

        /// <summary>
        /// By De Morgan, the negated chain of != 2 tests is true when any of the first four checks
        /// equals 2, and the trailing || adds the fifth. So the result is true if any of the five
        /// range checks is 2. Example: 1,2,0,1,1 yields true, while 1,1,1,1,1 and 0,0,0,0,0 yield
        /// false.
        /// </summary>
        [DtmFunctionAttribute("Eine Bereichsgrenze in der Betriebsart Bereichsüberwachung wurden mit 'Nein' übernommen")]
        [UsedVariables("SetupAssist_AboveRangeCheck,SetupAssist_InRangeUpperCheck,SetupAssist_InRangeMiddleCheck,SetupAssist_InRangeLowerCheck,SetupAssist_BelowRangeCheck")]
        [UsedFunctions()]
        private bool SetupAssistRangeValueFalseCheck(DtmMethodArgument arg)
        {
            // Return True if one values return 2 = "No".
            if (!(arg.Variables.GetVariable("SetupAssist_AboveRangeCheck").ValueInt != 2 && arg.Variables.GetVariable("SetupAssist_InRangeUpperCheck").ValueInt != 2 && arg.Variables.GetVariable("SetupAssist_InRangeMiddleCheck").ValueInt != 2 &&
            arg.Variables.GetVariable("SetupAssist_InRangeLowerCheck").ValueInt != 2) || arg.Variables.GetVariable("SetupAssist_BelowRangeCheck").ValueInt == 2) return true;
            else return false;
        }


        #endregion

        #region SIL WHG

        /// <summary>
        /// Offers the function test only when IsSIL or IsWHG returns true and the context reports
        /// that communication is possible.
        /// </summary>
        [DtmFunctionAttribute("Funktion: Funktionsprüfung ausführen")]
        [UsedVariables()]
        [UsedFunctions("IsSIL,IsWHG")]
        public override bool DeviceFunctionSilWhgTestFunctionAvailable(DtmMethodArgument arg)
        {
            // Because of short-circuit evaluation, IsWHG is not called when IsSIL is true, and
            // CommunicationPossible is read only after one of them has returned true.
            return (IsSIL(arg) || IsWHG(arg)) && arg.Context.CommunicationPossible;
        }

        #endregion

        #region Proof Assist

        /// <summary>
        /// True when either the device state check or the output check holds 2 ('No'). Any
        /// combination of 0 and 1 gives false.
        /// </summary>
        [DtmFunctionAttribute("Sicherstellen der Ausgangsbedingungen für die Wiederholungsprüfung")]
        [UsedVariables("ProofAssist_DeviceStateCheck,ProofAssist_OutputCheck")]
        [UsedFunctions()]
        private bool ProofAssistDeviceStateFalseCheck(DtmMethodArgument arg)
        {
            // Return True if one values return 2 = "No".
            if (arg.Variables.GetVariable("ProofAssist_DeviceStateCheck").ValueInt == 2 || arg.Variables.GetVariable("ProofAssist_OutputCheck").ValueInt == 2) return true;
            else return false;
        }

        /// <summary>
        /// All three reference points (0, 50 and 100 percent) must hold 1; a single 0 or 2 makes
        /// the result false.
        /// </summary>
        [DtmFunctionAttribute("Alle Referenzpunkte bei der Überprüfung mit Messgröße wurden schon angefahren")]
        [UsedVariables("ProofAssist_SilRangeCheck_0,ProofAssist_SilRangeCheck_50,ProofAssist_SilRangeCheck_100")]
        [UsedFunctions()]
        private bool ProofAssistCompleteRangeSilValueCheck(DtmMethodArgument arg)
        {
            // Return True if all values are set manually.
            if (arg.Variables.GetVariable("ProofAssist_SilRangeCheck_0").ValueInt == 1 && arg.Variables.GetVariable("ProofAssist_SilRangeCheck_50").ValueInt == 1 && arg.Variables.GetVariable("ProofAssist_SilRangeCheck_100").ValueInt == 1) return true;
            else return false;
        }

        /// <summary>
        /// Same De Morgan form as SetupAssistRangeValueFalseCheck. The negated != 2 pair covers the
        /// 0 and 50 percent checks, and the || adds the 100 percent check, so any one of the three
        /// equal to 2 gives true. Example: 1,1,2 gives true and 1,1,1 gives false.
        /// </summary>
        [DtmFunctionAttribute("Ein Referenzpunkt bei der Überprüfung mit Messgröße wurden mit 'Nein' übernommen")]
        [UsedVariables("ProofAssist_SilRangeCheck_0,ProofAssist_SilRangeCheck_50,ProofAssist_SilRangeCheck_100")]
        [UsedFunctions()]
        private bool ProofAssistRangeValueFalseCheck(DtmMethodArgument arg)
        {
            // Return True if one values return 2 = "No".
            if (!(arg.Variables.GetVariable("ProofAssist_SilRangeCheck_0").ValueInt != 2 && arg.Variables.GetVariable("ProofAssist_SilRangeCheck_50").ValueInt != 2) || arg.Variables.GetVariable("ProofAssist_SilRangeCheck_100").ValueInt == 2) return true;
            else return false;
        }

        /// <summary>
        /// The three SIL range checks map ProofAssist_SilRangeSelection codes 1, 2 and 3 to the 0,
        /// 50 and 100 percent settings. Only one can be true at a time, and any other code hides
        /// all three.
        /// </summary>
        [DtmFunctionAttribute("Einstellungen '0% des abgeglichenen Füllstands' sichtbar ")]
        [UsedVariables("ProofAssist_SilRangeSelection")]
        [UsedFunctions()]
        public bool ProofAssistSilRangeCheck0Visible(DtmMethodArgument arg)
        {
            // if 0% of the adjusted level is selected.
            return arg.Variables.GetVariable("ProofAssist_SilRangeSelection").ValueInt == 1;
        }

        [DtmFunctionAttribute("Einstellungen '50% des abgeglichenen Füllstands' sichtbar ")]
        [UsedVariables("ProofAssist_SilRangeSelection")]
        [UsedFunctions()]
        public bool ProofAssistSilRangeCheck50Visible(DtmMethodArgument arg)
        {
            // if 50% of the adjusted level is selected.
            return arg.Variables.GetVariable("ProofAssist_SilRangeSelection").ValueInt == 2;
        }

        [DtmFunctionAttribute("Einstellungen '100% des abgeglichenen Füllstands' sichtbar ")]
        [UsedVariables("ProofAssist_SilRangeSelection")]
        [UsedFunctions()]
        public bool ProofAssistSilRangeCheck100Visible(DtmMethodArgument arg)
        {
            // if 100% of the adjusted level is selected.
            return arg.Variables.GetVariable("ProofAssist_SilRangeSelection").ValueInt == 3;
        }

        /// <summary>
        /// Toggles the fault-current simulation flag between 0 and 1, like
        /// SetupAssistChangeMeasuringChainSimulation. It differs in writing through SetOfflineValue
        /// and keeping no separate 'checked' flag. Any nonzero value counts as on and is switched
        /// to 0.
        /// </summary>
        [DtmFunctionAttribute("Simulation der Fehlerströme in der Wiederholungsprüfung  wird Ein/Ausgeschaltet")]
        [UsedVariables("ProofAssist_SimulationActive")]
        [UsedFunctions()]
        public void ProofAssistFaultCurrentSimulation(DtmMethodArgument arg)
        {
            // Code for Proof Test Mode Active.
            if (arg.Variables.GetVariable("ProofAssist_SimulationActive").ValueInt == 0)
                arg.Variables.GetVariable("ProofAssist_SimulationActive").SetOfflineValue(1);
            else
                // Code for the deactivating.
                arg.Variables.GetVariable("ProofAssist_SimulationActive").SetOfflineValue(0);
        }

        /// <summary>
        /// Reads the same flag that ProofAssistFaultCurrentSimulation writes, so the 'simulation
        /// running' notice follows each toggle; only the exact value 1 shows it.
        /// </summary>
        [DtmFunctionAttribute("Anzeige 'Simulation läuft' wenn Simulation der Fehlerströme in der Wiederholungsprüfung gestartet")]
        [UsedVariables("ProofAssist_SimulationActive")]
        [UsedFunctions()]
        public bool ProofAssistSimulationStateVisible(DtmMethodArgument arg)
        {
            // Returns True if the fault current simulation is active.
            return arg.Variables.GetVariable("ProofAssist_SimulationActive").ValueInt == 1;
        }

        #endregion

        #region Diagnosis Scaling

        /// <summary>
        /// Shown when HartVisible returns true or when ProfinetEthernetIpVisible matches one of its
        /// two device type ids; the || skips the second check once HartVisible is true.
        /// </summary>
        [DtmFunctionAttribute("Sichtbarkeit für den skalierten Wert")]
        [UsedVariables()]
        [UsedFunctions("HartVisible,ProfinetVisible")]
        public bool ScalingValueVisible(DtmMethodArgument arg)
        {
            return HartVisible(arg) || ProfinetEthernetIpVisible(arg);
        }

        #endregion

        #region Profinet

        /// <summary>
        /// Decided by the device type id of the context alone, not by any variable, so changing
        /// settings on a page does not change the result.
        /// </summary>
        [DtmFunctionAttribute("Sichtbarkeit für Einstellungen bei Profinet")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool ProfinetVisible(DtmMethodArgument arg)
        {
            // An exact, case-sensitive string comparison; an id with extra whitespace or leading
            // zeros does not match.
            return arg.Context.DeviceTypeId == "18260";
        }

        [DtmFunctionAttribute("Sichtbarkeit für Einstellungen bei Ethernet/IP")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool EthernetIpVisible(DtmMethodArgument arg)
        {
            // Uses the same exact comparison as ProfinetVisible but against a different id, so a
            // device matches at most one of the two.
            return arg.Context.DeviceTypeId == "19260";
        }

        [DtmFunctionAttribute("Sichtbarkeit für Einstellungen bei Profinet oder Ethernet/IP")]
        [UsedVariables()]
        [UsedFunctions("ProfinetVisible, EthernetIpVisible")]
        public bool ProfinetEthernetIpVisible(DtmMethodArgument arg)
        {
            // True for either network device type; because the two ids differ, the two operands
            // are never both true.
            return ProfinetVisible(arg) || EthernetIpVisible(arg);
        }

        [DtmFunctionAttribute("Netzwerkprotokoll Profinet aktiviert")]
        [UsedVariables("APL_Protocols_Profinet")]
        [UsedFunctions()]
        public bool ProfinetSettingsVisible(DtmMethodArgument arg)
        {
            // Shows the Profinet settings when the protocol flag is nonzero. Since 0 is passed as
            // the default to GetVariableOrDefault, the settings stay hidden whenever that default
            // is used.
            return arg.Variables.GetVariableOrDefault("APL_Protocols_Profinet", 0d).ValueInt != 0;
        }

        [DtmFunctionAttribute("DNS-Server nur sichtbar, wenn bei Adressvergabe die Auswahl 'Folgende IP-Adresse verwenden:' ausgewählt ist")]
        [UsedVariables("APL_Protocols_DHCP")]
        [UsedFunctions()]
        public bool DnsServerVisible(DtmMethodArgument arg)
        {
            // DNS settings are shown only for DHCP code 0. The default of -1 passed to
            // GetVariableOrDefault differs from 0, so the default case hides them, as do all other
            // codes.
            return arg.Variables.GetVariableOrDefault("APL_Protocols_DHCP", -1d).ValueInt == 0;
        }

        #endregion Profinet

        #region Webservice
        [DtmFunctionAttribute("Sichtbarkeit einer Notiz für die Benutzung von HTTP auf der Abschlussseite der Webservereinstellung")]
        [UsedVariables("APL_HTTPS_Mode")]
        [UsedFunctions()]
        public bool WebserviceHttpNoteVisible(DtmMethodArgument arg)
        {
            // HTTPS mode 0 selects the plain HTTP note; any other mode value hides it.
            return arg.Variables.GetVariable("APL_HTTPS_Mode").ValueInt == 0;
        }

        [DtmFunctionAttribute("Sichtbarkeit einer Notiz für die Benutzung von HTTP auf der Abschlussseite der Webservereinstellung")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool WebserviceHttpsNoteVisible(DtmMethodArgument arg)
        {
            // Defined as the negation of WebserviceHttpNoteVisible, so exactly one of the two
            // notes is visible for any mode value.
            return !WebserviceHttpNoteVisible(arg);
        }

        #endregion Webservice

        #region ERP

        #region ERP/XSD-Schnittstelle

        #region DTM-Funktionen

        #region Funktionen für Dialog Override-Funktion

        /// <summary>
        /// Restores a saved proof-test state from a hex string in the 5-byte layout that
        /// ProofAssistWriteWorkInProgressData builds. Bytes 0 to 2 hold the approval mode, the test
        /// mode and the SIL range selection, and flag bits start at bit 24. The flag order here
        /// must match the writer bit for bit, or each flag would land in the wrong variable.
        /// </summary>
        [DtmFunctionAttribute("Gespeicherte Informationen für den Wiederholungstest auslesen")]
        [UsedVariables("ProofAssist_ApprovalMode,ProofAssist_Mode,ProofAssist_SilRangeSelection,ProofAssist_ContinueTestActive,ProofAssist_ContinueTestCheck,ProofAssist_DeviceStateCheck,ProofAssist_FaultCurrentMaxCheck,ProofAssist_FaultCurrentMaxSimulationChecked,ProofAssist_FaultCurrentMinCheck,ProofAssist_FaultCurrentMinSimulationChecked,ProofAssist_LimitSignalCheck,ProofAssist_LimitSignalSimulationChecked,ProofAssist_OutputCheck,ProofAssist_RestartCheck,ProofAssist_SilRangeCheck_0,ProofAssist_SilRangeCheck_100,ProofAssist_SilRangeCheck_50,ProofAssist_SilRangeLimitCheck")]
        [UsedFunctions("ProofAssistVariablesSetToDefault")]
        public override void ProofAssistReadWorkInProgressData(DtmMethodArgument arg, string proofAssistData)
        {
            // The hex text is converted to bytes first; the layout needs 5 bytes because the flags
            // reach into byte 4.
            byte[] data = ByteArray.HexToBytes(proofAssistData);
            // Anything shorter than 5 bytes cannot hold the layout, so it falls back to
            // ProofAssistVariablesSetToDefault instead of being read; bytes beyond index 4 are
            // ignored.
            if (data.Length < 5)
            {
                ProofAssistVariablesSetToDefault(arg);
            }
            else
            {
                // The ByteArray wrapper gives bit-level access across the buffer; bit 24 is the
                // first bit of byte 3, since 24 / 8 = 3.
                ByteArray byteArray = new ByteArray(data);
                // Each of the first three bytes becomes an int from 0 to 255 in its variable.
                arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt = data[0];
                arg.Variables.GetVariable("ProofAssist_Mode").ValueInt = data[1];
                arg.Variables.GetVariable("ProofAssist_SilRangeSelection").ValueInt = data[2];

                // check flags start with the 4th byte
                int index = 24;
                // Bit 24 is ContinueTestActive. index++ reads the current bit and then advances,
                // so the next read takes bit 25.
                arg.Variables.GetVariable("ProofAssist_ContinueTestActive").ValueInt = byteArray.GetBit(index++) ? 1 : 0;
                // When no test is in progress, the remaining flags are not read.
                // ProofAssistVariablesSetToDefault runs after the three mode variables and this
                // flag have already been assigned.
                if (arg.Variables.GetVariable("ProofAssist_ContinueTestActive").ValueInt == 0)
                {
                    ProofAssistVariablesSetToDefault(arg);
                }
                else
                {
                    // Bits 25 to 38 follow in a fixed order. These 14 flags plus
                    // ContinueTestActive make 15 bits, which fit in bytes 3 and 4. Each bit
                    // becomes exactly 1 or 0.
                    arg.Variables.GetVariable("ProofAssist_ContinueTestCheck").ValueInt = byteArray.GetBit(index++) ? 1 : 0;
                    arg.Variables.GetVariable("ProofAssist_DeviceStateCheck").ValueInt = byteArray.GetBit(index++) ? 1 : 0;
                    arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxCheck").ValueInt = byteArray.GetBit(index++) ? 1 : 0;
                    arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxSimulationChecked").ValueInt = byteArray.GetBit(index++) ? 1 : 0;
                    arg.Variables.GetVariable("ProofAssist_FaultCurrentMinCheck").ValueInt = byteArray.GetBit(index++) ? 1 : 0;
                    arg.Variables.GetVariable("ProofAssist_FaultCurrentMinSimulationChecked").ValueInt = byteArray.GetBit(index++) ? 1 : 0;
                    arg.Variables.GetVariable("ProofAssist_LimitSignalCheck").ValueInt = byteArray.GetBit(index++) ? 1 : 0;
                    arg.Variables.GetVariable("ProofAssist_LimitSignalSimulationChecked").ValueInt = byteArray.GetBit(index++) ? 1 : 0;
                    arg.Variables.GetVariable("ProofAssist_OutputCheck").ValueInt = byteArray.GetBit(index++) ? 1 : 0;
                    arg.Variables.GetVariable("ProofAssist_RestartCheck").ValueInt = byteArray.GetBit(index++) ? 1 : 0;
                    arg.Variables.GetVariable("ProofAssist_SilRangeCheck_0").ValueInt = byteArray.GetBit(index++) ? 1 : 0;
                    // The 100 percent check is bit 36 and comes before the 50 percent check at bit
                    // 37, matching the writer; changing the order on one side only would swap the
                    // two values.
                    arg.Variables.GetVariable("ProofAssist_SilRangeCheck_100").ValueInt = byteArray.GetBit(index++) ? 1 : 0;
                    arg.Variables.GetVariable("ProofAssist_SilRangeCheck_50").ValueInt = byteArray.GetBit(index++) ? 1 : 0;
                    // The last flag is bit 38; bit 39, the remaining bit of byte 4, is not read.
                    arg.Variables.GetVariable("ProofAssist_SilRangeLimitCheck").ValueInt = byteArray.GetBit(index++) ? 1 : 0;
                }
            }
        }

        /// <summary>
        /// Builds the 5-byte block that ProofAssistReadWorkInProgressData parses: three value
        /// bytes, then 15 flag bits from bit 24, in the same order the reader uses.
        /// </summary>
        [DtmFunctionAttribute("Eingegebene Informationen für den Wiederholungstest speichern")]
        [UsedVariables("ProofAssist_ApprovalMode,ProofAssist_Mode,ProofAssist_SilRangeSelection,ProofAssist_ContinueTestActive,ProofAssist_ContinueTestCheck,ProofAssist_DeviceStateCheck,ProofAssist_FaultCurrentMaxCheck,ProofAssist_FaultCurrentMaxSimulationChecked,ProofAssist_FaultCurrentMinCheck,ProofAssist_FaultCurrentMinSimulationChecked,ProofAssist_LimitSignalCheck,ProofAssist_LimitSignalSimulationChecked,ProofAssist_OutputCheck,ProofAssist_RestartCheck,ProofAssist_SilRangeCheck_0,ProofAssist_SilRangeCheck_100,ProofAssist_SilRangeCheck_50,ProofAssist_SilRangeLimitCheck")]
        [UsedFunctions()]
        public override byte[] ProofAssistWriteWorkInProgressData(DtmMethodArgument arg)
        {
            // A new array starts zeroed, so bit 39 and every flag not set below stay 0.
            byte[] data = new byte[5];
            // The cast keeps only the low 8 bits in the default unchecked context, so 256 would
            // become 0; values from 0 to 255 pass through unchanged.
            data[0] = (byte)arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt;
            data[1] = (byte)arg.Variables.GetVariable("ProofAssist_Mode").ValueInt;
            data[2] = (byte)arg.Variables.GetVariable("ProofAssist_SilRangeSelection").ValueInt;
            // Flag bits from index 24 onward address bytes 3 and 4 only, leaving the three value
            // bytes written above untouched.
            ByteArray byteArray = new ByteArray(data);

            // check flags start with the 4th byte
            int index = 24;
            // Only a value of exactly 1 sets a bit, since the ternary plus != 0 reduces to value
            // == 1. A 0, a 2 ('No') or any other code stores 0, so after a write and a read a 'No'
            // answer comes back as 0.
            byteArray.SetBit(index++, (arg.Variables.GetVariable("ProofAssist_ContinueTestActive").ValueInt == 1 ? 1 : 0) != 0);
            byteArray.SetBit(index++, (arg.Variables.GetVariable("ProofAssist_ContinueTestCheck").ValueInt == 1 ? 1 : 0) != 0);
            byteArray.SetBit(index++, (arg.Variables.GetVariable("ProofAssist_DeviceStateCheck").ValueInt == 1 ? 1 : 0) != 0);
            byteArray.SetBit(index++, (arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxCheck").ValueInt == 1 ? 1 : 0) != 0);
            byteArray.SetBit(index++, (arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxSimulationChecked").ValueInt == 1 ? 1 : 0) != 0);
            byteArray.SetBit(index++, (arg.Variables.GetVariable("ProofAssist_FaultCurrentMinCheck").ValueInt == 1 ? 1 : 0) != 0);
            byteArray.SetBit(index++, (arg.Variables.GetVariable("ProofAssist_FaultCurrentMinSimulationChecked").ValueInt == 1 ? 1 : 0) != 0);
            byteArray.SetBit(index++, (arg.Variables.GetVariable("ProofAssist_LimitSignalCheck").ValueInt == 1 ? 1 : 0) != 0);
            byteArray.SetBit(index++, (arg.Variables.GetVariable("ProofAssist_LimitSignalSimulationChecked").ValueInt == 1 ? 1 : 0) != 0);
            byteArray.SetBit(index++, (arg.Variables.GetVariable("ProofAssist_OutputCheck").ValueInt == 1 ? 1 : 0) != 0);
            byteArray.SetBit(index++, (arg.Variables.GetVariable("ProofAssist_RestartCheck").ValueInt == 1 ? 1 : 0) != 0);
            byteArray.SetBit(index++, (arg.Variables.GetVariable("ProofAssist_SilRangeCheck_0").ValueInt == 1 ? 1 : 0) != 0);
            // As in the reader, the 100 percent check takes bit 36, just before the 50 percent
            // check at bit 37.
            byteArray.SetBit(index++, (arg.Variables.GetVariable("ProofAssist_SilRangeCheck_100").ValueInt == 1 ? 1 : 0) != 0);
            byteArray.SetBit(index++, (arg.Variables.GetVariable("ProofAssist_SilRangeCheck_50").ValueInt == 1 ? 1 : 0) != 0);
            byteArray.SetBit(index++, (arg.Variables.GetVariable("ProofAssist_SilRangeLimitCheck").ValueInt == 1 ? 1 : 0) != 0);

            // The returned block has length 5, so it passes the reader's length check.
            return data;
        }

        /// <summary>
        /// Returns an all-zero 5-byte block. It passes the length check in
        /// ProofAssistReadWorkInProgressData, and bit 24 reads as 0. Reading it therefore assigns 0
        /// to the three mode variables and ContinueTestActive and then calls
        /// ProofAssistVariablesSetToDefault, the same path as a saved state with no test in
        /// progress.
        /// </summary>
        [DtmFunctionAttribute("Eingegebene Informationen für den Wiederholungstest speichern")]
        [UsedVariables("ProofAssist_ApprovalMode,ProofAssist_Mode,ProofAssist_SilRangeSelection,ProofAssist_ContinueTestActive,ProofAssist_ContinueTestCheck,ProofAssist_DeviceStateCheck,ProofAssist_FaultCurrentMaxCheck,ProofAssist_FaultCurrentMaxSimulationChecked,ProofAssist_FaultCurrentMinCheck,ProofAssist_FaultCurrentMinSimulationChecked,ProofAssist_LimitSignalCheck,ProofAssist_LimitSignalSimulationChecked,ProofAssist_OutputCheck,ProofAssist_RestartCheck,ProofAssist_SilRangeCheck_0,ProofAssist_SilRangeCheck_100,ProofAssist_SilRangeCheck_50,ProofAssist_SilRangeLimitCheck")]
        [UsedFunctions()]
        public byte[] ProofAssistDeleteWorkInProgressData()
        {
            return new byte[5];
        }

        #endregion Funktionen für Dialog Override-Funktion

        #endregion DTM-Funktionen

        #endregion ERP/XSD-Schnittstelle

        #endregion ERP
    }
}
