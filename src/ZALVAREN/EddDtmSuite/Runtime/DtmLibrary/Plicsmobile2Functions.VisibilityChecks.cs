/*
 * Provides the visibility, enable and navigation callbacks for the device's configuration pages
 * and assistants. Each callback reads device parameters from arg.Variables, either globally or per
 * block ("MB", "FB", "EB" with a block number), and compares them with fixed values or with a
 * compatibility level from IsCompatibleVersion. The frequency-band callbacks come in pairs: a
 * Visible check tests whether the band appears in NetSupportedBands, and an Enabled check caps the
 * selection at four bands. The SIM-card assistant callbacks choose the label, the next page, the
 * summary and the clearing of the entered codes. The measuring-point assistant relies on an order
 * of calls: PreStartPM2MstAssistent stores the activation state at start, page 1 edits a helper
 * flag, and the later page hooks validate and rewrite the sensor and value-selection variables of
 * arg.BlockNo.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary 
{
      public partial class Plicsmobile2Functions : MetScanPrMethods
      {

      #region Public Methods
      #region #0000: AccuStateVisAvailable

      /// <summary>
      /// Scans message blocks 1 to MaxMbCount and returns the number of the first block whose
      /// MbFileType is 62, or 0 if there is none. Block numbers start at 1, so 0 cannot be mistaken
      /// for a block. Example: MaxMbCount 3, with block 2 holding 62, returns 2, even if block 3
      /// also holds 62.
      /// </summary>
      [DtmFunctionAttribute("Eigener MB für Akku/Batteriestatus bei VIS-Event schon aktiviert?")]
      [UsedVariables("MaxMbCount,MbFileType")]
      [UsedFunctions("")]
      public int AccuStateVisAvailable(DtmMethodArgument arg)
      {
            // MaxMbCount is fetched again on every iteration. If it is 0 or negative, the loop
            // body never runs and the method returns 0.
            for (int i = 1; i <= arg.Variables.GetVariable("MaxMbCount").ValueInt; i++)
            {
                  InstanceVariable mbVarFileType = arg.Variables.GetVariable("MbFileType", "MB", i);
                  // A block that has no MbFileType variable is skipped rather than treated as a
                  // match.
                  if (mbVarFileType != null)
                  {
                        if (mbVarFileType.ValueInt == 62)
                        {
                              return i;
                        }
                  }
            }
            return 0;
      }
      #endregion

      #region #0003: AccuStateVisPossible

      /// <summary>
      /// Uses the same scan as AccuStateVisAvailable, but looks for the first block whose MbType is
      /// 0, which counts as a free block. It returns that block number, or 0 when all blocks are in
      /// use. Example: MbType values 1, 0, 0 return 2.
      /// </summary>
      [DtmFunctionAttribute("Abfrage, ob noch ein MB für das Akku/Batteriestatus beim VIS-Event verfügbar ist. Möglich nur im Kombibetrieb-Energiesparmodus")]
      [UsedVariables("MaxMbCount,MbType")]
      [UsedFunctions("")]
      public int AccuStateVisPossible(DtmMethodArgument arg)
      {
            for (int i = 1; i <= arg.Variables.GetVariable("MaxMbCount").ValueInt; i++)
            {
                  InstanceVariable mbVarType = arg.Variables.GetVariable("MbType", "MB", i);
                  if (mbVarType != null)
                  {
                        if (mbVarType.ValueInt == 0) return i;
                  }
            }
            return 0;
      }
      #endregion

      #region #0004: IsNotVisAccuEvent

      /// <summary>
      /// Looks only at the block given by arg.BlockNo. It returns false only when that block's
      /// MbFileType is 62, the same value AccuStateVisAvailable searches for across all blocks. A
      /// missing variable yields true.
      /// </summary>
      [DtmFunctionAttribute("Abfrage, ob der zu prüfende MB für den Akku/Batteriestatus beim VIS-Event benutzt wird")]
      [UsedVariables("MbFileType")]
      [UsedFunctions("")]
      public override bool IsNotVisAccuEvent(DtmMethodArgument arg)
      {
            InstanceVariable mbVar = arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo);
            if (mbVar != null)
            {
                  if (mbVar.ValueInt == 62) return false;
            }
            return true;
      }
      #endregion

      #region #0005: MbSendingAccuStateActivated

      /// <summary>
      /// Reads the unindexed MbSendingAccuState. Any non-zero value counts as activated, while 0 or
      /// a missing variable counts as not activated.
      /// </summary>
      [DtmFunctionAttribute("Abfrage, ob beim aktuellen MB der Akku/Batteriestatus beim VIS-Event aktiviert ist")]
      [UsedVariables("MbSendingAccuState")]
      [UsedFunctions("")]
      public bool MbSendingAccuStateActivated(DtmMethodArgument arg)
      {
            InstanceVariable mbVar = arg.Variables.GetVariable("MbSendingAccuState");
            if (mbVar != null)
            {
                  if (mbVar.ValueInt != 0) return true;
            }
            return false;
      }
      #endregion

      #region #0006: PskEnabledEnable

      /// <summary>
      /// Same pattern for RemoteMaintenanceEnabled: non-zero enables operation, while 0 or a
      /// missing variable keeps it disabled.
      /// </summary>
      [DtmFunctionAttribute("Abfrage, ob Fernwartung erlauben aktiviert ist, dann Bedienung freigeben")]
      [UsedVariables("RemoteMaintenanceEnabled")]
      [UsedFunctions("")]
      public bool PskEnabledEnable(DtmMethodArgument arg)
      {
            InstanceVariable variable = arg.Variables.GetVariable("RemoteMaintenanceEnabled");
            if (variable != null)
            {
                  if (variable.ValueInt != 0) return true;
            }
            return false;
      }
      #endregion

      #region #0007: IsMailEventRestart

      /// <summary>
      /// Both conditions must hold for the current block at once: MbType exactly 1 and MbFileType
      /// exactly 111. Any other combination returns false.
      /// </summary>
      [DtmFunctionAttribute("Restartfunktion nur für PLICSMOBILE 80")]
      [UsedVariables("")]
      public override bool IsMailEventRestart(DtmMethodArgument arg)
      {
            if(arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt==1 && arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt == 111)
            {
                return true;
            }

            return false;
      }
      #endregion

      #region #0008: ProviderSelectionVisible

      /// <summary>
      /// Passes the result of IsCompatibleVersion for level "C" straight through. DailyResetVisible
      /// checks the same level, so the provider page and the reset page appear together.
      /// </summary>
      [DtmFunctionAttribute("Seite Provider-Auswahl erst ab Version 1.03 sichtbar")]
      [UsedVariables("")]
      public bool ProviderSelectionVisible(DtmMethodArgument arg)
      {
            if (IsCompatibleVersion("C", arg.Variables)) return true;
            else return false;
      }
      #endregion

      #region #0009: DailyResetVisible

      [DtmFunctionAttribute("Seite Reset: Täglicher Neustart erst ab Version 1.03 sichtbar")]
      [UsedVariables("")]
      public bool DailyResetVisible(DtmMethodArgument arg)
      {
            if (IsCompatibleVersion("C", arg.Variables)) return true;
            else return false;
      }
      #endregion
      #region #000A: DailyResetActivatedVisible

      [DtmFunctionAttribute("Seite Reset: Bedienelemente bei aktiviertem Täglichen Neustart sichtbar")]
      [UsedVariables("")]
      public bool DailyResetActivatedVisible(DtmMethodArgument arg)
      {
            // Builds on DailyResetVisible, so the controls stay hidden below level "C" even when
            // RestartActivate is 1. Only the exact value 1 shows them; other non-zero values do
            // not.
            if (DailyResetVisible(arg) && arg.Variables.GetVariable("RestartActivate").ValueInt == 1) return true;
            else return false;
      }
      #endregion
      #region #000B: ProviderSelManualVisible

      [DtmFunctionAttribute("Anzeige des aktuellen Providers, wenn die manuelle Provider-Auswahl angewählt ist")]
      [UsedVariables("")]
      public bool ProviderSelManualVisible(DtmMethodArgument arg)
      {
            // Any non-zero ProviderSel shows the current provider display; only 0 hides it.
            if (arg.Variables.GetVariable("ProviderSel").ValueInt != 0) return true;
            else return false;
      }
      #endregion
      #region #000C: NetConnectionType1xVisible

      /// <summary>
      /// The negation of level "D". DialUpConnectionPM2Visible, EMailSettingsVisible and
      /// MailServerTlsActiveVisible use the same test, while MobileRadioVisible uses its
      /// complement, so a device shows either this group or the mobile-radio page, never both.
      /// </summary>
      [DtmFunctionAttribute("Anzeige der Verbindungsart bei Geräten bis Version <2.0.0")]
      [UsedVariables("")]
      [UsedFunctions("IsCompatibleVersion")]
      public bool NetConnectionType1xVisible(DtmMethodArgument arg)
      {
            if (!IsCompatibleVersion("D", arg.Variables)) return true;
            else return false;
      }
      #endregion

      #region #000D: MobileRadioVisible

      [DtmFunctionAttribute("Anzeige der Seite Mobilfunk ab Version 2.0.0")]
      [UsedVariables("")]
      [UsedFunctions("IsCompatibleVersion")]
      public bool MobileRadioVisible(DtmMethodArgument arg)
      {
            // Exact complement of NetConnectionType1xVisible: true from level "D" on.
            if (IsCompatibleVersion("D", arg.Variables)) return true;
            else return false;
      }
      #endregion
      #region #000E: DialUpConnectionPM2Visible

      [DtmFunctionAttribute("Anzeige der Seite Wählverbindung bei Geräten bis Version <2.0.0")]
      [UsedVariables("")]
      [UsedFunctions("IsCompatibleVersion")]
      public bool DialUpConnectionPM2Visible(DtmMethodArgument arg)
      {
            if (!IsCompatibleVersion("D", arg.Variables)) return true;
            else return false;
      }
      #endregion
      #region #000F: EMailSettingsVisible

      [DtmFunctionAttribute("Anzeige auf der Seite E-Mail-Konto u. E-Mail-Server bei Geräten bis Version <2.0.0 sichtbar")]
      [UsedVariables("")]
      [UsedFunctions("IsCompatibleVersion")]
      public bool EMailSettingsVisible(DtmMethodArgument arg)
      {
            if (!IsCompatibleVersion("D", arg.Variables)) return true;
            else return false;
      }
      #endregion
      #region #0010: AutomaticSetupVisible

      [DtmFunctionAttribute("Anzeige des Buttons Automatische Inbetriebnahme ab Version 2.1.0")]
      [UsedVariables("")]
      [UsedFunctions("IsCompatibleVersion")]
      public bool AutomaticSetupVisible(DtmMethodArgument arg)
      {
            // Uses level "E", a separate check from the "C" and "D" tests above.
            if (IsCompatibleVersion("E", arg.Variables)) return true;
            else return false;
      }
      #endregion
      #region #0011: EMailSettingsServiceVisible

      [DtmFunctionAttribute("Anzeige auf der Seite E-Mail-Server bei Geräten bis Version <2.0.0 u. Service-Login sichtbar")]
      [UsedVariables("")]
      [UsedFunctions("IsZalvarenService,EMailSettingsPM2Visible")]
      public bool EMailSettingsServiceVisible(DtmMethodArgument arg)
      {
            // Requires the service login and the below-"D" condition of EMailSettingsVisible.
            // Because && short-circuits, EMailSettingsVisible is not evaluated without the service
            // login.
            if (IsZalvarenService(arg) && EMailSettingsVisible(arg)) return true;
            else return false;
      }
      #endregion

      #region #0012: MailServerTlsPortVisible

      [DtmFunctionAttribute("Port für TLS sichtbar")]
      [UsedVariables("")]
      [UsedFunctions("IsCompatibleVersion,IsZalvarenService,IsCommunication")]
      public override bool MailServerTlsPortVisible(DtmMethodArgument arg)
      {
            // Depends only on IsZalvarenService; no version level is checked here.
            if (IsZalvarenService(arg)) return true;
            else return false;
      }
      #endregion
      #region #0013: MailServerTlsActiveVisible

      [DtmFunctionAttribute("Anzeige 'Verschlüsselte Verbindung (TLS) verwenden 'auf der Seite E-Mail-Server bei Geräten bis Version <2.0.0 sichtbar")]
      [UsedVariables("")]
      [UsedFunctions("IsCompatibleVersion")]
      public override bool MailServerTlsActiveVisible(DtmMethodArgument arg)
      {
            // Same below-"D" test as the other pre-2.0 e-mail controls.
            if (!IsCompatibleVersion("D", arg.Variables)) return true;
            else return false;
      }
      #endregion

      #region #0018: NetFrequencyBand700Visible

      /// <summary>
      /// Each band wrapper passes its band as a string literal. That literal must equal an entry of
      /// NetSupportedBands exactly, and it also forms the suffix of the
      /// NetFrequencyBand&lt;band&gt; variable that NetFrequencyBandEnabled reads.
      /// </summary>
      [DtmFunctionAttribute("Frequenzband 700Mhz nur anzeigen, die auch unterstützt werden (NetSupportedBands)")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandVisible")]
      public bool NetFrequencyBand700Visible(DtmMethodArgument arg)
      {
            if (NetFrequencyBandVisible(arg, "700")) return true;
            else return false;

      }
      #endregion        
      #region #0019: NetFrequencyBand800Visible

      [DtmFunctionAttribute("Frequenzband 800Mhz nur anzeigen, die auch unterstützt werden (NetSupportedBands)")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandVisible")]
      public bool NetFrequencyBand800Visible(DtmMethodArgument arg)
      {
            if (NetFrequencyBandVisible(arg, "800")) return true;
            else return false;
      }
      #endregion
      #region #001A: NetFrequencyBand850Visible

      [DtmFunctionAttribute("Frequenzband 850Mhz nur anzeigen, die auch unterstützt werden (NetSupportedBands)")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandVisible")]
      public bool NetFrequencyBand850Visible(DtmMethodArgument arg)
      {
            if( NetFrequencyBandVisible(arg, "850")) return true;
            else return false;        
      }
      #endregion
      #region #001B: NetFrequencyBand900Visible

      [DtmFunctionAttribute("Frequenzband 900Mhz nur anzeigen, die auch unterstützt werden (NetSupportedBands)")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandVisible")]
      public bool NetFrequencyBand900Visible(DtmMethodArgument arg)
      {
            if( NetFrequencyBandVisible(arg, "900")) return true;
            else return false;
      }
      #endregion
      #region #001C: NetFrequencyBand1500Visible

      [DtmFunctionAttribute("Frequenzband 1500Mhz nur anzeigen, die auch unterstützt werden (NetSupportedBands)")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandVisible")]
      public bool NetFrequencyBand1500Visible(DtmMethodArgument arg)
      {
            if( NetFrequencyBandVisible(arg, "1500")) return true;
            else return false;

      }
      #endregion
      #region #001D: NetFrequencyBand1700Visible

      [DtmFunctionAttribute("Frequenzband 1700Mhz nur anzeigen, die auch unterstützt werden (NetSupportedBands)")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandVisible")]
      public bool NetFrequencyBand1700Visible(DtmMethodArgument arg)
      {
            if( NetFrequencyBandVisible(arg, "1700")) return true;
            else return false;

      }
      #endregion
      #region #001E: NetFrequencyBand1800Visible

      [DtmFunctionAttribute("Frequenzband 1800Mhz nur anzeigen, die auch unterstützt werden (NetSupportedBands)")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandVisible")]
      public bool NetFrequencyBand1800Visible(DtmMethodArgument arg)
      {
            if( NetFrequencyBandVisible(arg, "1800")) return true;
            else return false;
      }
      #endregion
      #region #001F: NetFrequencyBand1900Visible

      [DtmFunctionAttribute("Frequenzband 1900Mhz nur anzeigen, die auch unterstützt werden (NetSupportedBands)")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandVisible")]
      public bool NetFrequencyBand1900Visible(DtmMethodArgument arg)
      {
            if( NetFrequencyBandVisible(arg, "1900")) return true;
            else return false;
      }
      #endregion
      #region #0020: NetFrequencyBand2100Visible

      [DtmFunctionAttribute("Frequenzband 2100Mhz nur anzeigen, die auch unterstützt werden (NetSupportedBands)")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandVisible")]
      public bool NetFrequencyBand2100Visible(DtmMethodArgument arg)
      {
            if( NetFrequencyBandVisible(arg, "2100")) return true;
            else return false;
      }
      #endregion
      #region #0021: NetFrequencyBand2600Visible

      [DtmFunctionAttribute("Frequenzband 2600Mhz nur anzeigen, die auch unterstützt werden (NetSupportedBands)")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandVisible")]
      public bool NetFrequencyBand2600Visible(DtmMethodArgument arg)
      {
            // Last band wrapper. Any new band needs a Visible wrapper and an Enabled wrapper using
            // the same literal before it can show up.
            if( NetFrequencyBandVisible(arg, "2600")) return true;
            else return false;

      }
      #endregion

      #region NetFrequencyBandVisible

      /// <summary>
      /// Splits NetSupportedBands on commas and compares each trimmed entry with frequence using
      /// ordinal, whole-string equality. Example: for "700, 800,1800", the band "800" matches the
      /// second entry after Trim, but "80" matches nothing, because the comparison is not a
      /// substring search.
      /// </summary>
      [DtmFunctionAttribute("Nur Frequenzbänder anzeigen, die auch unterstützt werden (NetSupportedBands)")]
      [UsedVariables("NetSupportedBands")]
      [UsedFunctions("")]
      public bool NetFrequencyBandVisible(DtmMethodArgument arg, string frequence)
      {
            // ValueStr is used directly, so the variable must exist for the check to run.
            string[] value = arg.Variables.GetVariable("NetSupportedBands").ValueStr.Split(new char[] {','});
            for (int i=0;i<value.Length ;i++)
            {
                  if (value[i].Trim() == frequence) return true;
            }
            return false;
      }
      #endregion

      #region DailyResetEnabled

      /// <summary>
      /// Looks only at the status of RestartTimeLocal, never its value. The status invalidModified
      /// disables the button; every other status enables it.
      /// </summary>
      [DtmFunctionAttribute("Täglicher Neustart: Button nur bedienbar, wenn gültige Uhrzeit eingegeben wurde")]
      [UsedVariables("RestartTimeLocal")]
      [UsedFunctions("")]
      public bool DailyResetEnabled(DtmMethodArgument arg)
      {
            if (arg.Variables.GetVariable("RestartTimeLocal").Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
                  return false;
            return true;
      }

      #endregion

      #region #0022: MailServerAuthEnabled

      /// <summary>
      /// From level "D" on, the authentication fields are always enabled. Below it, they are
      /// enabled only when MailServerAuthFlag is exactly 1.
      /// </summary>
      [DtmFunctionAttribute("Anzeige von Benutzername u. Kennwort der Authentifizierung auf der Seite E-Mail-Server")]
      [UsedVariables("")]
      [UsedFunctions("IsCompatibleVersion")]
      public bool MailServerAuthEnabled(DtmMethodArgument arg)
      {
            if (IsCompatibleVersion("D", arg.Variables)) return true;
            else
            {
                  if (arg.Variables.GetVariable("MailServerAuthFlag").ValueInt == 1) return true;
                  return false;
            }
      }
      #endregion
      #region #0023: MailServerTlsPortEnabled

      /// <summary>
      /// Same pattern as MailServerAuthEnabled, keyed on MailServerTlsActive. Below level "D", the
      /// TLS port can be edited only while MailServerTlsActive is exactly 1.
      /// </summary>
      [DtmFunctionAttribute("Anzeige von Benutzername u. Kennwort der Authentifizierung auf der Seite E-Mail-Server")]
      [UsedVariables("")]
      [UsedFunctions("IsCompatibleVersion")]
      public bool MailServerTlsPortEnabled(DtmMethodArgument arg)
      {
            if (IsCompatibleVersion("D", arg.Variables)) return true;
            else
            {
                  if (arg.Variables.GetVariable("MailServerTlsActive").ValueInt == 1) return true;
                  return false;
            }
      }
      #endregion

      #region #002F: NetFrequencyBand700Enabled

      /// <summary>
      /// Each Enabled wrapper delegates to the private NetFrequencyBandEnabled with its band
      /// string. The result depends on how many other bands are already selected.
      /// </summary>
      [DtmFunctionAttribute("Nur max. 4 sichtbare Frequenzbänder anwählbar")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandEnabled")]
      public bool NetFrequencyBand700Enabled(DtmMethodArgument arg)
      {
            if (NetFrequencyBandEnabled(arg, "700")) return true;
            else return false;

      }
      #endregion        
      #region #0030: NetFrequencyBand800Enabled

      [DtmFunctionAttribute("Nur max. 4 sichtbare Frequenzbänder anwählbar")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandEnabled")]
      public bool NetFrequencyBand800Enabled(DtmMethodArgument arg)
      {
            if (NetFrequencyBandEnabled(arg, "800")) return true;
            else return false;
      }
      #endregion
      #region #0031: NetFrequencyBand850Enabled

      [DtmFunctionAttribute("Nur max. 4 sichtbare Frequenzbänder anwählbar")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandEnabled")]
      public bool NetFrequencyBand850Enabled(DtmMethodArgument arg)
      {
            if (NetFrequencyBandEnabled(arg, "850")) return true;
            else return false;
      }
      #endregion
      #region #0032: NetFrequencyBand900Enabled

      [DtmFunctionAttribute("Nur max. 4 sichtbare Frequenzbänder anwählbar")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandEnabled")]
      public bool NetFrequencyBand900Enabled(DtmMethodArgument arg)
      {
            if (NetFrequencyBandEnabled(arg, "900")) return true;
            else return false;
      }
      #endregion
      #region #0033: NetFrequencyBand1500Enabled

      [DtmFunctionAttribute("Nur max. 4 sichtbare Frequenzbänder anwählbar")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandEnabled")]
      public bool NetFrequencyBand1500Enabled(DtmMethodArgument arg)
      {
            if (NetFrequencyBandEnabled(arg, "1500")) return true;
            else return false;
      }
      #endregion
      #region #0034: NetFrequencyBand1700Enabled

      [DtmFunctionAttribute("Nur max. 4 sichtbare Frequenzbänder anwählbar")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandEnabled")]
      public bool NetFrequencyBand1700Enabled(DtmMethodArgument arg)
      {
            if (NetFrequencyBandEnabled(arg, "1700")) return true;
            else return false;
      }
      #endregion
      #region #0035: NetFrequencyBand1800Enabled

      [DtmFunctionAttribute("Nur max. 4 sichtbare Frequenzbänder anwählbar")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandEnabled")]
      public bool NetFrequencyBand1800Enabled(DtmMethodArgument arg)
      {
            if (NetFrequencyBandEnabled(arg, "1800")) return true;
            else return false;
      }
      #endregion
      #region #0036: NetFrequencyBand1900Enabled

      [DtmFunctionAttribute("Nur max. 4 sichtbare Frequenzbänder anwählbar")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandEnabled")]
      public bool NetFrequencyBand1900Enabled(DtmMethodArgument arg)
      {
            if (NetFrequencyBandEnabled(arg, "1900")) return true;
            else return false;
      }
      #endregion
      #region #0037: NetFrequencyBand2100Enabled

      [DtmFunctionAttribute("Nur max. 4 sichtbare Frequenzbänder anwählbar")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandEnabled")]
      public bool NetFrequencyBand2100Enabled(DtmMethodArgument arg)
      {
            if (NetFrequencyBandEnabled(arg, "2100")) return true;
            else return false;
      }
      #endregion
      #region #0038: NetFrequencyBand2600Enabled

      [DtmFunctionAttribute("Nur max. 4 sichtbare Frequenzbänder anwählbar")]
      [UsedVariables("")]
      [UsedFunctions("NetFrequencyBandEnabled")]
      public bool NetFrequencyBand2600Enabled(DtmMethodArgument arg)
      {
            if (NetFrequencyBandEnabled(arg, "2600")) return true;
            else return false;
      }
      #endregion

      #region NetFrequencyBandEnabled

      /// <summary>
      /// Counts the supported bands currently selected, then allows the requested band if fewer
      /// than four are selected or if that band is itself already selected. Example: with 700, 800,
      /// 900, 1800 and 2100 supported and the first four set, count is 4. 2100 is then disabled,
      /// while 800 stays enabled so it can be unchecked. If NetFrequencyBand&lt;frequence&gt; does
      /// not exist, the band is disabled.
      /// </summary>
      [DtmFunctionAttribute("Nur max. 4 sichtbare Frequenzbänder anwählbar")]
      [UsedVariables("NetSupportedBands")]
      [UsedFunctions("")]
      private bool NetFrequencyBandEnabled(DtmMethodArgument arg, string frequence)
      {
            string[] value = arg.Variables.GetVariable("NetSupportedBands").ValueStr.Split(new char[] { ',' });

            //zuerst die Anzahl aller selektierten Bänder ermitteln
            int count = 0;
            for (int i = 0; i < value.Length; i++)
            {
                  // Every entry comes from the same NetSupportedBands list, so this call only
                  // re-confirms that the trimmed name is in it.
                  if (NetFrequencyBandVisible(arg, value[i].Trim()))
                  {
                        InstanceVariable area = arg.Variables.GetVariable("NetFrequencyBand" + value[i].Trim());
                        // A missing NetFrequencyBand<band> variable or the value 0 counts as
                        // unselected; any non-zero value counts as selected.
                        if (area != null && area.ValueInt != 0)
                        {
                              count++;
                        }
                  }
            }
            // The variable for the requested band is looked up again on the next line instead of
            // being kept in a local.
            if (arg.Variables.GetVariable("NetFrequencyBand" + frequence) != null)
            {
                  // Strict "< 4" still allows the fourth selection, made while count is 3, and
                  // blocks a fifth. The second clause keeps selected bands operable at the limit.
                  if (count < 4 || arg.Variables.GetVariable("NetFrequencyBand" + frequence).ValueInt != 0)
                        return true;
            }
            return false;
      }
      #endregion

      #region SetPinLabel

      /// <summary>
      /// Builds the remaining-attempts label. The PIN count is used while any PIN attempts remain;
      /// otherwise the PUK count is used. A count of exactly 1 uses the singular text, and any
      /// other count is passed as an argument to the plural text. Example: pinRemain 3 gives the
      /// plural text with "3"; pinRemain 0 with pukRemain 1 gives the singular text.
      /// </summary>
      [DtmFunctionAttribute("Label für die Eingabeversuche setzen")]
      [UsedVariables("")]
      [UsedFunctions("")]
      public string SetPinLabel(DtmMethodArgument arg)
      {
            string retVal="";
            int pinRemain= arg.Variables.GetVariable("SimCardPinRemaining").ValueInt;
            int pukRemain= arg.Variables.GetVariable("SimCardPukRemaining").ValueInt;
            if (pinRemain > 0)
            {
                  if (pinRemain == 1) retVal = arg.Dictionary.Text("authorA_sId_120529_104349");
                  else retVal = arg.Dictionary.Text("authorA_sId_369", pinRemain.ToString());
            }
            else
            {
                  // This branch also covers pukRemain 0 or below, which goes to the plural text
                  // with that number.
                  if (pukRemain == 1) retVal = arg.Dictionary.Text("authorA_sId_120529_104349");
                  else retVal = arg.Dictionary.Text("authorA_sId_369", pukRemain.ToString());
            }
            return retVal;
      }
      #endregion

      #region #0039: ActivateSimCardBranchAction

      /// <summary>
      /// Returns true only when ValueToCheck names the page chosen for the current state. While PIN
      /// attempts remain and the PUK field is empty, that is ActivateSimCard_EditPin; otherwise it
      /// is SummaryAssist. Example: pinRemain 0 selects SummaryAssist even with no PUK entered.
      /// </summary>
      [DtmFunctionAttribute("Folgende Seite ermitteln")]
      [UsedVariables("SimCardPinRemaining")]
      [UsedFunctions("")]
      public bool ActivateSimCardBranchAction(DtmMethodArgument arg)
      {
            bool result=false;
            int pinRemain = arg.Variables.GetVariable("SimCardPinRemaining").ValueInt;
            // Both conditions are needed: once a PUK has been typed, the flow goes to the summary
            // even if PIN attempts remain.
            if (pinRemain > 0 && arg.Variables.GetVariable("SimCardPuk").ValueStr == "")
            {
                  result = arg.ValueToCheck == "ActivateSimCard_EditPin";
            }
            else
            {
                  result = arg.ValueToCheck == "SummaryAssist";
            }
            return result;
      }
      #endregion

      #region #003A: SimCardPinNewVisible

      /// <summary>
      /// Shows the new-PIN input for any positive SimCardChangePin; 0 or a negative value hides it.
      /// </summary>
      [DtmFunctionAttribute("Ändern der bestehenden PIN?")]
      [UsedVariables("SimCardChangePin")]
      [UsedFunctions("")]
      public bool SimCardPinNewVisible(DtmMethodArgument arg)
      {
            int pinRemain = arg.Variables.GetVariable("SimCardChangePin").ValueInt;
            if (pinRemain > 0) return true;
            else return false;
      }
      #endregion

      #region #003B: ActivateSimCardFinalPagePreAction


      /// <summary>
      /// Blanks the PUK, the new PIN and the PIN before the final page, so the entered codes do not
      /// stay in the variables. Clearing SimCardPuk also resets the PUK condition that
      /// ActivateSimCardBranchAction checks.
      /// </summary>
      [DtmFunctionAttribute("Löschen der PIN un PUK")]
      [UsedVariables("SimCardPuk,SimCardPinNew,SimCardPin")]
      [UsedFunctions("")]
      public void ActivateSimCardFinalPagePreAction(DtmMethodArgument arg)
      {
            arg.Variables.GetVariable("SimCardPuk").ValueStr = "";
            arg.Variables.GetVariable("SimCardPinNew").ValueStr = "";
            arg.Variables.GetVariable("SimCardPin").ValueStr ="";
      }
      #endregion

      #region #003C: ActivateSimCardWizzardSummary

      /// <summary>
      /// Always returns a one-element array holding a single text item from the dictionary; no
      /// assistant values are included.
      /// </summary>
      [DtmFunctionAttribute("Zusammenfassung für Sim-Karten Assistent")]
      [UsedVariables("")]
      [UsedFunctions("")]
      public AssistantSummaryItem[] ActivateSimCardWizzardSummary(DtmMethodArgument arg)
      {
            AssistantSummaryItem[] retVal = new AssistantSummaryItem[1];
            AssistantSummaryItem item = new AssistantSummaryItem();
            item.ItemType = AssistantSummaryItem.SummaryType.Text;
            item.Label = arg.Dictionary.Text("authorB_sId_170124_151559");
            retVal[0] = item;            
            return retVal;
      }


      #endregion

      #region #003D: PrePageActionMstAssistantPage1

      /// <summary>
      /// Seeds the helper flag with the real activation state (1 or 0) from IsMstActive. Page 1
      /// therefore opens showing the current state, and PostEditMstAssistantActivationHelper and
      /// MstAssistantPage1BranchAction work from this flag.
      /// </summary>
      [DtmFunctionAttribute("Messstelle aktiv-Flag für Assistent bestimmen")]
      [UsedVariables("MstAssistantActivationHelper")]
      [UsedFunctions("IsMstActive")]
      public void PrePageActionMstAssistantPage1(DtmMethodArgument arg)
      {
            arg.Variables.GetVariable("MstAssistantActivationHelper").ValueInt = IsMstActive(arg) ? 1 : 0;
      }

      #endregion

      #region #003E: PostEditMstAssistantActivationHelper

      [DtmFunctionAttribute("Messstelle aktiv-Flag übernehmen")]
      [UsedVariables("MstAssistantActivationHelper")]
      [UsedFunctions("ActivateMst,DeActivateMst")]
      public void PostEditMstAssistantActivationHelper(DtmMethodArgument arg)
      {
            // Applies the helper flag as soon as it is edited: 0 deactivates the measuring point,
            // and any other value activates it.
            int assistActive = arg.Variables.GetVariable("MstAssistantActivationHelper").ValueInt;
            if (assistActive == 0)
            {
                  DeActivateMst(arg);
            }
            else
            {
                  ActivateMst(arg);
            }
      }
      #endregion

      #region #003F: MstAssistantPage1BranchAction

      /// <summary>
      /// Only a helper value of exactly 1 leads to SensorSelectionPagePM; every other value leads
      /// to SummaryAssist.
      /// </summary>
      [DtmFunctionAttribute("Verzweigung nach Aktivierungs-Seite im Messstellen-Assistent")]
      [UsedVariables("MstAssistantActivationHelper")]
      [UsedFunctions("")]
      public bool MstAssistantPage1BranchAction(DtmMethodArgument arg)
      {
            bool result=false;
            int assistActive = arg.Variables.GetVariable("MstAssistantActivationHelper").ValueInt;
            if (assistActive == 1)
            {
                  result = arg.ValueToCheck == "SensorSelectionPagePM";
            }
            else
            {
                  result = arg.ValueToCheck == "SummaryAssist";
            }
            return result;
      }

      #endregion

      #region #0042: PreStartPM2MstAssistent
      /// <summary>
      /// Records the activation state at assistant start. Page 1 edits change only
      /// MstAssistantActivationHelper, so this backup keeps the starting state for
      /// PostPageMstAssistantPage1 to compare against.
      /// </summary>
      [DtmFunctionAttribute("")]
      [UsedVariables("MstAssistantActivationHelperBackup")]
      [UsedFunctions("")]
      public void PreStartPM2MstAssistent(DtmMethodArgument arg)
      {
            arg.Variables.GetVariable("MstAssistantActivationHelperBackup").ValueInt = IsMstActive(arg) ? 1 : 0;
      }
      #endregion

      #region #0043: PostPageMstAssistantPage1

      [DtmFunctionAttribute("")]
      [UsedVariables("MstAssistantActivationHelper,MstAssistantActivationHelperBackup,EbValueSel_0,EbValueSel_1,EbValueSel_2,EbValueSel_3,EbValueSel_4,EbValueSel_5,EbValueSel_6,EbValueSel_7")]
      [UsedFunctions("")]
      public bool PostPageMstAssistantPage1(DtmMethodArgument arg)
      {
            // Both flags at 0 means the point was inactive at start and is still inactive. The
            // page is rejected with the message text in OutParameter.
            if (arg.Variables.GetVariable("MstAssistantActivationHelper").ValueInt == 0 &&
                arg.Variables.GetVariable("MstAssistantActivationHelperBackup").ValueInt == 0)
            {
                  arg.OutParameter = arg.Dictionary.Text("authorB_sId_170124_151748");
                  return false;
            }
            // Reached when the helper is 0 but the backup is not, meaning an active point was
            // switched off. The sensor address and all eight value selections of the block are set
            // to 255.
            if (arg.Variables.GetVariable("MstAssistantActivationHelper").ValueInt == 0)
            {
                  arg.Variables.GetVariable("FbSensorAddress", "FB", arg.BlockNo).ValueInt = 255;
                  arg.Variables.GetVariable("EbValueSel_0", "EB", arg.BlockNo).ValueInt = 255;
                  arg.Variables.GetVariable("EbValueSel_1", "EB", arg.BlockNo).ValueInt = 255;
                  arg.Variables.GetVariable("EbValueSel_2", "EB", arg.BlockNo).ValueInt = 255;
                  arg.Variables.GetVariable("EbValueSel_3", "EB", arg.BlockNo).ValueInt = 255;
                  arg.Variables.GetVariable("EbValueSel_4", "EB", arg.BlockNo).ValueInt = 255;
                  arg.Variables.GetVariable("EbValueSel_5", "EB", arg.BlockNo).ValueInt = 255;
                  arg.Variables.GetVariable("EbValueSel_6", "EB", arg.BlockNo).ValueInt = 255;
                  arg.Variables.GetVariable("EbValueSel_7", "EB", arg.BlockNo).ValueInt = 255;
                  // The eight selections are marked invalidModified after their values are
                  // written.
                  arg.Variables.GetVariable("EbValueSel_0", "EB", arg.BlockNo).Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;                
                  arg.Variables.GetVariable("EbValueSel_1", "EB", arg.BlockNo).Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
                  arg.Variables.GetVariable("EbValueSel_2", "EB", arg.BlockNo).Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
                  arg.Variables.GetVariable("EbValueSel_3", "EB", arg.BlockNo).Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
                  arg.Variables.GetVariable("EbValueSel_4", "EB", arg.BlockNo).Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
                  arg.Variables.GetVariable("EbValueSel_5", "EB", arg.BlockNo).Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
                  arg.Variables.GetVariable("EbValueSel_6", "EB", arg.BlockNo).Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
                  arg.Variables.GetVariable("EbValueSel_7", "EB", arg.BlockNo).Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;

                  // The sensor type is reset to 0 and flagged as changed offline, like the
                  // selections above.
                  arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt = 0;
                  arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).SetOfflineChanged();
            }
            // Returned for every case except "inactive at start and still inactive", including
            // activation and deactivation.
            return true;

      }
      #endregion

      #region #0044: PostPageSensorSelection

      [DtmFunctionAttribute("")]
      [UsedVariables("")]
      [UsedFunctions("")]
      public bool PostPageSensorSelection(DtmMethodArgument arg)
      {
            // The sensor address is compared as text "255", so a block still holding the 255
            // written on deactivation cannot leave the sensor-selection page; the message goes to
            // OutParameter.
            if (arg.Variables.GetVariable("FbSensorAddress", "FB", arg.BlockNo).ValueStr == "255")
            {
                  arg.OutParameter = arg.Dictionary.Text("authorB_sId_170124_151854");
                  return false;
            }
            return true;

      }
      #endregion

      #region #0040: PrePageMstValueSelection

      /// <summary>
      /// Prepares the value selections of arg.BlockNo before the page opens. First, if the block
      /// has no sensor address yet (255), slots 0 to 3 are pointed at the chosen sensor. Next, a
      /// changed sensor address is carried into the slots already in use. Then the sensor value is
      /// cleared if it is not allowed. Finally, the measuring point is activated.
      /// </summary>
      [DtmFunctionAttribute("")]
      [UsedVariables("")]
      [UsedFunctions("FbValueSelCheckSensorValueEnabled")]
      public void PrePageMstValueSelection(DtmMethodArgument arg)
      {

            // Read once at entry; every later SetOfflineValue in this method writes this same
            // address.
            int sensorAddress = arg.Variables.GetVariable("FbSensorAddress", "FB", arg.BlockNo).ValueInt;
            // Only slots 0 to 3 are filled in this branch; slots 4 to 7 keep their values.
            if (GetEbSensorAddress(arg, arg.BlockNo) == 255)
            {
                  arg.Variables.GetVariable("EbValueSel_0", "EB", arg.BlockNo).SetOfflineValue(sensorAddress);
                  arg.Variables.GetVariable("EbValueSel_1", "EB", arg.BlockNo).SetOfflineValue(sensorAddress);
                  arg.Variables.GetVariable("EbValueSel_2", "EB", arg.BlockNo).SetOfflineValue(sensorAddress);
                  arg.Variables.GetVariable("EbValueSel_3", "EB", arg.BlockNo).SetOfflineValue(sensorAddress);
                  // Example: block 3 gets the default tag "TAG-No. 3", marked invalidModified on
                  // the next line.
                  arg.Variables.GetVariable("FbTag", "FB", arg.BlockNo).ValueStr = "TAG-No. " + arg.BlockNo.ToString();
                  arg.Variables.GetVariable("FbTag", "FB", arg.BlockNo).Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;

                  // Runs only after slots 0 to 3 already point at the sensor.
                  GetFbSourceBlock(arg, arg.BlockNo);
            }
            // Only an exact Modified value of 1 triggers the re-pointing below.
            if(arg.Variables.GetVariable("FbSensorAddress", "FB", arg.BlockNo).Modified == 1)
            {
                  InstanceVariable ebvar = arg.Variables.GetVariable("EbValueSel_0", "EB", arg.BlockNo);
                  // Slot 0 decides for slots 0 to 3 as a group, while slots 4 to 7 are checked one
                  // by one. Example: slot 0 at 5, slot 4 at 255, slot 5 at 5 and a new address 7
                  // give slots 0 to 3 and slot 5 the value 7; slot 4 stays 255.
                  if (ebvar.ValueInt != 255)
                  {
                        ebvar.SetOfflineValue(sensorAddress);
                        arg.Variables.GetVariable("EbValueSel_1", "EB", arg.BlockNo).SetOfflineValue(sensorAddress);
                        arg.Variables.GetVariable("EbValueSel_2", "EB", arg.BlockNo).SetOfflineValue(sensorAddress);
                        arg.Variables.GetVariable("EbValueSel_3", "EB", arg.BlockNo).SetOfflineValue(sensorAddress);
                  }

                  ebvar = arg.Variables.GetVariable("EbValueSel_4", "EB", arg.BlockNo);
                  if (ebvar.ValueInt != 255)
                  {
                        ebvar.SetOfflineValue(sensorAddress);
                  }
                  ebvar = arg.Variables.GetVariable("EbValueSel_5", "EB", arg.BlockNo);
                  if (ebvar.ValueInt != 255)
                  {
                        ebvar.SetOfflineValue(sensorAddress);
                  }
                  ebvar = arg.Variables.GetVariable("EbValueSel_6", "EB", arg.BlockNo);
                  if (ebvar.ValueInt != 255)
                  {
                        ebvar.SetOfflineValue(sensorAddress);
                  }
                  ebvar = arg.Variables.GetVariable("EbValueSel_7", "EB", arg.BlockNo);
                  if (ebvar.ValueInt != 255)
                  {
                        ebvar.SetOfflineValue(sensorAddress);
                  }
            }
            // When the sensor value is not allowed, slots 0 to 3 are emptied together and the
            // check flag is reset. This happens only if slot 0 was in use.
            if(!FbValueSelCheckSensorValueEnabled(arg))
            {
                  if (arg.Variables.GetVariable("EbValueSel_0", "EB", arg.BlockNo).ValueInt != 255)
                  {
                        arg.Variables.GetVariable("EbValueSel_0", "EB", arg.BlockNo).SetOfflineValue(255);
                        arg.Variables.GetVariable("EbValueSel_1", "EB", arg.BlockNo).SetOfflineValue(255);
                        arg.Variables.GetVariable("EbValueSel_2", "EB", arg.BlockNo).SetOfflineValue(255);
                        arg.Variables.GetVariable("EbValueSel_3", "EB", arg.BlockNo).SetOfflineValue(255);
                        arg.Variables.GetVariable("FbValueSelCheck_SensorValue", "FB", arg.BlockNo).SetOfflineValue(0);
                  }
                  // Evaluated again instead of reusing the result from the top, because the slots
                  // may have been rewritten since. If the block has no sensor address, slot 7 is
                  // pointed at the sensor instead of slots 0 to 3.
                  if (GetEbSensorAddress(arg, arg.BlockNo) == 255)
                  {
                        arg.Variables.GetVariable("EbValueSel_7", "EB", arg.BlockNo).SetOfflineValue(sensorAddress);
                        GetFbSourceBlock(arg, arg.BlockNo);
                  }
            }

            // Runs on every entry to this page, whichever branches above were taken.
            ActivateMst(arg);
             
      }
      #endregion

      #region #0041: PostPageMstValueSelection

      [DtmFunctionAttribute("")]
      [UsedVariables("")]
      [UsedFunctions("")]
      public bool PostPageMstValueSelection(DtmMethodArgument arg)
      {
            // Same 255 test as the start of PrePageMstValueSelection. Leaving the page is refused
            // with the message in OutParameter until the block has a sensor address.
            if (GetEbSensorAddress(arg, arg.BlockNo) == 255)
            {
                  arg.OutParameter = arg.Dictionary.Text("authorB_sId_170124_151947");
                  return false;
            }
            else
            {
                  return true;
            }

      }
      #endregion

      #endregion
      }
}
