using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class Plicsmobile2Functions : MetScanPrMethods
    {
        public Plicsmobile2Functions()
            : base()
        {
        }

        /// <summary>
        /// Block Array Node Filter for the Equipment tree
        /// </summary>
        /// <param name="blockNo"></param>
        /// <param name="blockType"></param>
        /// <param name="blockPhys"></param>
        /// <param name="devData"></param>
        /// <param name="parentBlockNo"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override bool BlockArrayNodeFilter(int blockNo, string blockType, string blockPhys, InstanceVariables devData, int parentBlockNo, DtmContext context)
        {
            bool retVal = false;
            switch (blockType)
            {
                case "FB":
                    ByteArray fbEnable = new ByteArray(devData.GetVariable("FbList").ValueStr);
                    // FbList is a bitmask of enabled function blocks. Bit 0 stands for block 1,
                    // hence blockNo - 1. Block types other than "FB" are always filtered out
                    // (false).
                    retVal = fbEnable.GetBit(blockNo - 1);

                    break;
            }
            return retVal;
        }


        [DtmFunction("Batterie ist angeschlossen und Online-Verbindung")]
        [UsedVariables("BatteryStatus")]
        [UsedFunctions("BatteryAvailable")]
        public bool BatteryExchangeVisible(DtmMethodArgument arg)
        {
            // Battery exchange needs both a connected battery and a live connection to the device.
            return BatteryAvailable(arg) && arg.Context.CommunicationPossible;
        }

        [DtmFunction("Batterie ist angeschlossen")]
        [UsedVariables("BatteryStatus")]
        [UsedFunctions("")]
        public bool BatteryAvailable(DtmMethodArgument arg)
        {
            // A BatteryStatus of "-1" means no battery. Any other text, including empty, counts as
            // a connected battery.
            return arg.Variables.GetVariable("BatteryStatus").ValueStr != "-1";
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsMstActive")]
        public string PM2MstActivationInfo(DtmMethodArgument arg)
        {
            string retVal = "---";
            // Text 5253 is shown when MST is active and text 156 otherwise. The "---" initial
            // value is always overwritten.
            bool isMstActive = IsMstActive(arg);
            if (isMstActive)
            {
                retVal = arg.Dictionary.Text("5253");
            }
            else
            {
                retVal = arg.Dictionary.Text("156");
            }
            return retVal;
        }


        /// <summary>
        /// Update the Configuration block parameter
        /// </summary>
        /// <param name="context"></param>
        /// <param name="devData"></param>
        /// <param name="parList"></param>
        public override void UpdateBlockConfig(DtmContext context, InstanceVariables devData, Parameters parList)
        {
            BlockBuilder blocks = new BlockBuilder(devData, parList);
            // Every configuration block slot from 1 to MaxCbCount that has no CbType yet is
            // created with default content. Existing blocks keep their values, so running this
            // again adds only what is missing.
            for (int i = 1; i <= devData.GetVariable("MaxCbCount").ValueInt; i++)
            {
                if (devData.GetVariable("CbType", "CB", i) == null)
                    blocks.CreateBlock(i, GetNewCbBlock(i));
            }
            InstanceVariable newInstVar;
            // Now parList is checked for FB-typed parameters which are not present in devData:
            foreach (Parameter tmpPar in parList.Items)
            {
                // The try sits around each parameter, so a failure while adding one parameter is
                // reported through OnError and the loop goes on with the next one.
                try
                {
                    // For each parameter, the BlockType is checked per FB index, so a parameter
                    // can be FB-typed for some block indices and not for others. The default
                    // "none" keeps parameters without a BlockType out.
                    for (int i = 1; i <= devData.GetVariable("MaxFbCount").ValueInt; i++)
                    {
                        if (tmpPar.GetPropertyValue("BlockType", null, null, null, "", i, "none") as string == "FB")
                        {
                            if (devData.GetVariable(tmpPar.Name, "FB", i) == null)
                            {
                                string initialValue = String.Empty;
                                // A parameter without a Default property gets an empty string. A
                                // Default that is not a string also yields null through the "as"
                                // cast.
                                ElementProperty tmpProp = tmpPar.PropertyList.GetItemByName("Default");
                                if (tmpProp != null)
                                {
                                    initialValue = tmpProp.GetValue(context, devData, null, "", 0, null) as string;
                                }
                                //All NonSimple-Variables of BlockType "FB" will be added to device-variable-collection directly here;
                                //this could not be done in block creation NonSimple-Variables will not be added!
                                newInstVar = new InstanceVariable(tmpPar.Name, InstanceVariables.InstanceDataTypes.Ascii, i, "FB");
                                newInstVar.ValueStr = initialValue;
                                // Blocks[i - 1] maps the 1-based block number onto a 0-based list.
                                // It relies on the FB group already holding at least i blocks.
                                devData.Groups["FB"].Blocks[i - 1].Variables.Add(newInstVar);
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    context.OnError("Error while adding Parameter " + tmpPar.Name + "\n" + exc.Message);
                }
            }
            // FbTag-section:
            if (devData.GetVariable("FbTag", "FB", 16) == null)
            {
                blocks.CreateBlock(16, new BlockDefFBPMobile2("16", "TAG No. 16"));
            }
        }


        /// <summary>
        /// Get the complete firmware version as ASCII string
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>firmware version</returns>
        [DtmFunction("")]
        [UsedVariables("FirmwareVersionAscii")]
        [UsedFunctions("")]
        public override string GetFirmwareVersionAscii(DtmMethodArgument arg)
        {
            string retVal = "";
            DeviceVersionInfo devInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);

            // Composite 1000200 is the threshold: at or above it, the device supplies a ready
            // ASCII version text. Below it, the text is built from the numeric FirmwareVersion.
            if (devInfo.Composite >= 1000200)
            {
                InstanceVariable FwVersionAscii = arg.Variables.GetVariable("FirmwareVersionAscii");
                // If the needed variable is absent, the result stays "", while an existing but
                // invalid variable shows "---". Callers see two different placeholders.
                if (FwVersionAscii != null)
                {
                    if (FwVersionAscii.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    {
                        retVal = FwVersionAscii.ValueStr;
                    }
                    else
                        retVal = "---";
                }
            }
            else
            {
                InstanceVariable FwVersion = arg.Variables.GetVariable("FirmwareVersion");

                if (FwVersion != null)
                {
                    if (FwVersion.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    {
                        // FirmwareVersion is read again here and parsed a second time, giving the
                        // same value as devInfo above.
                        DeviceVersionInfo CompositeVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
                        retVal = CompositeVersion.ToString();
                    }
                    else
                        retVal = "---";
                }
            }

            return retVal;
        }


        /// <summary>
        /// PLICSMOBILE 777455 Mapping GetManProviderTechnology
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="technology"></param>
        /// <returns></returns>
        [DtmFunction("Mapping der Technologie für Man. Providereinstellungen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetManProviderTechnology(DtmMethodArgument arg, string technology)
        {
            // The dictionary text is the fallback for any technology code outside 0 to 7,
            // including an empty or null value.
            string TechnologyVisibleText = arg.Dictionary.Text("6178");

            switch (technology)
            {
                case "0":
                    TechnologyVisibleText = "GSM";
                    break;
                case "1":
                    TechnologyVisibleText = "GSM COMPACT";
                    break;
                case "2":
                    TechnologyVisibleText = "UMTS";
                    break;
                case "3":
                    TechnologyVisibleText = "GSM with EDGE";
                    break;
                case "4":
                    TechnologyVisibleText = "UTRAN with HSDPA";
                    break;
                case "5":
                    TechnologyVisibleText = "UTRAN with HSUPA";
                    break;
                case "6":
                    TechnologyVisibleText = "UTRAN with HSDPA and HSUPA";
                    break;
                case "7":
                    TechnologyVisibleText = "LTE";
                    break;
            }
            return TechnologyVisibleText;
        }


        /// <summary>
        /// PLICSMOBILE 780039 Bluetooth PIN 
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Bluetooth PIN sichtbar")]
        [UsedVariables("BluetoothEnabled")]
        [UsedFunctions("")]
        public bool BluetoothPinVisible(DtmMethodArgument arg)
        {
            // Only the value 1 counts as enabled, and the PIN field is shown only then.
            return arg.Variables.GetVariable("BluetoothEnabled").ValueInt == 1;
        }


        /// <summary>
        /// Disabled the general config page in each sub devices of PLICSmobile II
        /// </summary>
        /// <returns></returns>
        public override bool ConfigPageVisible(DtmContext context)
        {
            // Sub devices of this unit never show the general config page.
            return false;
        }




        /// <summary>
        /// Button to execute application sub menu for changing the SIM pin
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Button für Anwendung sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool StartSIMPinAssistent(DtmMethodArgument arg)
        {
            // The SIM PIN assistant button is always shown. Which step appears comes from
            // StepEnterPin and StepEnterPuk.
            return true;
        }

      
        public override string SgHeaderTextCol2(DtmMethodArgument arg)
        {
            return "";
        }


        /// <summary>
        /// PLICSMOBILE 777463 Örtliche Auswertung und Anzeige des Explorers sind möglich 
        /// </summary>
        /// <param name="subDeviceTypeId"></param>
        /// <returns></returns>
        [DtmFunction("DTM Trend verfügbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DtmTrendAvailable(string subDeviceTypeId)
        {
            // Trend view is turned off for every sub device type.
            return false;
        }


        /// <summary>
        /// Liste der FileTypen die bei Power-Save nicht auswählbar sind.
        /// Power-Save versendet keine Periodische Files ausser Zeilenstatus.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("MaxMbCount,MbType")]
        [UsedFunctions("")]
        public bool PowerSavingModeAvailable(DtmMethodArgument arg)
        {
            bool powerSavingModeAvailable = true;
            for (int i = 1; i <= arg.Variables.GetVariable("MaxMbCount").ValueInt; i++)
            {
                InstanceVariable tmpVar = arg.Variables.GetVariable("MbType", "MB", i);
                if (tmpVar != null)
                {
                    // && binds tighter than ||, so this reads as "type 3, or type 2 without a
                    // battery": any message block of type 3 alone turns power saving off, while
                    // type 2 only does so when BatteryAvailable is false. The first block that
                    // matches ends the scan.
                    if (tmpVar.ValueInt == 3 || tmpVar.ValueInt == 2 && !BatteryAvailable(arg))
                    {
                        //---- Energiesparmodus nicht verfügbar
                        powerSavingModeAvailable = false;
                        break;
                    }
                }
            }
            return powerSavingModeAvailable;       // true wenn Energiesparmodus verfügbar ist
        }


        /// <summary>
        /// Kombibetrieb-einstellbar?
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool CombiOperationAvailable(DtmMethodArgument arg)
        {
            // Combined operation is offered only when IsCompatibleVersion accepts "B" for the
            // current variables.
            if (IsCompatibleVersion("B", arg.Variables)) return true;
            return false;
        }


        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool HardwareExchangeSupported(DtmContext context)
        {
            return true;
        }


        /// <summary>
        /// ModemSetupApn ist wird immer angezeigt und mit "internet" voreingestellt.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Enabled für PppModemApn")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool PppModemApnEnabled(DtmMethodArgument arg)
        {
            // The APN field is always editable.
            return true;
        }


        /// <summary>
        /// Vorlaufzeit Sensor: Im Messwertmodus kann die Vorlaufzeit nicht eingestellt werden!
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Vorlaufzeit Sensor nur sichtbar im Energiesparmodus")]
        [UsedVariables("PmContinous")]
        [UsedFunctions("IsZalvarenService")]
        public bool SensorLeadTimeVisible(DtmMethodArgument arg)
        {
            bool visible = false;


            // IsZalvarenService is resolved through the function set of the current context
            // namespace, not this class, so the result follows whatever class is registered for
            // arg.Context.FunctionNameSpace.
            DtmMethodsBase dmb = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            if (dmb.IsZalvarenService(arg))
            {
                // The lead time is shown only for the service role and only with PmContinous 1.
                if (arg.Variables.GetVariable("PmContinous").ValueInt == 1) visible = true;
            }
            return visible;
        }


        [DtmFunction("GPS-Daten nur bei eingeschaltetem GPS und Online möglich")]
        [UsedVariables("GpsState")]
        [UsedFunctions("")]
        public bool GpsLocationVisible(DtmMethodArgument arg)
        {

            // GPS data needs an online connection and GpsState 1. Any other GpsState hides it.
            if (arg.Context.CommunicationPossible && arg.Variables.GetVariable("GpsState").ValueInt == 1)
                return true;
            else
                return false;
        }

        [DtmFunction("GPS-Daten in Maps nur bei eingeschaltetem GPS,Online und bei richtigen Werten möglich ")]
        [UsedVariables("GpsState, GPSPosition")]
        [UsedFunctions("")]
        public bool GpsLocationButtonEnabled(DtmMethodArgument arg)
        {
            if (arg.Context.CommunicationPossible && arg.Variables.GetVariable("GpsState").ValueInt == 1)
                if (arg.Variables.GetVariable("GPSPosition").ValueStr != "" && arg.Variables.GetVariable("GPSPosition").ValueStr != "---")
                    return true;
            return false;
        }


        /// <summary>
        /// Lucom-Router anwählbar?
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("LUCOM-Mobilfunkrouter anwählbar?")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion,IsEthernetCommunication")]
        public override bool LucomRouterActiveVisible(DtmMethodArgument arg)
        {
            // The router options stay hidden on this device, whatever the listed dependencies
            // hold.
            return false;
        }

        /// <summary>
        /// Lucom-Router-Einstellungen sichtbar?
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("LUCOM-Mobilfunkrouter Einstellungen sichtbar?")]
        [UsedVariables("LucomRouterActive")]
        [UsedFunctions("IsCompatibleVersion,IsZalvarenService,IsEthernetCommunication")]
        public override bool LucomRouterAdditionalVisible(DtmMethodArgument arg)
        {
            return false;
        }


        /// <summary>
        /// PLICSMOBILE 780032 Im Online-Betrieb werden zusätzliche Abfragen und Kontrollen der SIM-Karte durchgeführt
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Keine SIM-Karte eingelegt?")]
        [UsedVariables("GsmState")]
        [UsedFunctions("")]
        public bool NoSimCardAvailable(DtmMethodArgument arg)
        {
            int NoSimCardState = arg.Variables.GetVariable("GsmState").ValueInt;
            // Bit 0x10 of GsmState means a SIM card is present. If it is clear, this returns true
            // (no card). Example: GsmState 0x50 has a card, 0x40 has none.
            string sim = (NoSimCardState & 0x10) == 0x10 ? "1" : "0";

            return sim=="0";
        }

        [DtmFunction("PIN in SIM-Karte nicht aktiviert")]
        [UsedVariables("GsmState")]
        [UsedFunctions("")]
        public bool NoSimCardPinActivated(DtmMethodArgument arg)
        {
            int NoSimCardState = arg.Variables.GetVariable("GsmState").ValueInt;
            // Bit 0x40 of GsmState marks the SIM PIN as activated. If it is clear, no PIN entry is
            // needed, so this returns true.
            return !((NoSimCardState & 0x40) == 0x40); ;
        }

        /// <summary>
        /// PLICSMOBILE-?? PIN-eingabe möglich-
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Login mit PIN anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("NoSimCardAvailable,NoSimCardPinActivated")]
        public bool InputPinAvailable(DtmMethodArgument arg)
        {
            bool bReturn = false;

            // PIN entry is offered only when a card is inserted and its PIN is active. Both
            // StepEnterPin and StepEnterPuk build on this.
            if (!NoSimCardAvailable(arg) && !NoSimCardPinActivated(arg))
            {
                bReturn = true;
            }

            return bReturn;
        }

        /// <summary>
        /// PLICSMOBILE-?? PIN-eingabe möglich-
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Login mit PIN anzeigen")]
        [UsedVariables("SimCardPinRemaining")]
        [UsedFunctions("InputPinAvailable")]
        public bool StepEnterPin(DtmMethodArgument arg)
        {
            bool bReturn = false;
            int PinRemaining = arg.Variables.GetVariable("SimCardPinRemaining").ValueInt;

            // StepEnterPin and StepEnterPuk split on the remaining PIN attempts. With attempts
            // left, the PIN step is shown. At exactly zero, only the PUK step is shown. A negative
            // count shows neither.
            if (InputPinAvailable(arg) && PinRemaining > 0)
            {
                bReturn = true;
            }

            return bReturn;
        }

        /// <summary>
        /// PLICSMOBILE -??PUK-eingabe möglich
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Login mit PUK u. PIN anzeigen")]
        [UsedVariables("SimCardPinRemaining")]
        [UsedFunctions("InputPinAvailable")]
        public bool StepEnterPuk(DtmMethodArgument arg)
        {
            bool bReturn = false;
            int PinRemaining = arg.Variables.GetVariable("SimCardPinRemaining").ValueInt;

            // Zero remaining PIN attempts means the card has to be unlocked with the PUK, so the
            // PUK step replaces the PIN step.
            if (InputPinAvailable(arg) && PinRemaining == 0)
            {
                bReturn = true;
            }

            return bReturn;
        }


        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication // Sichtbarkeit: Ereignistyp - Listeneintrag Messwert-/Zeitgesteuert
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Ereignlisliste: Ereignistyp - Listeneintrag Messwert-/Zeitgesteuert")]
        [UsedVariables("MessageListMessageType")]
        [UsedFunctions("")]
        public bool EventTypeValueTimeVisible(DtmMethodArgument arg)
        {
            // PmContinous 1 hides the value- and time-triggered list entry regardless of the
            // message type.
            if (arg.Variables.GetVariable("PmContinous").ValueInt == 1)
                return false;

            // Only message types 2 and 3 (the VIS types, see ContentTypeVisVisible and
            // ContentTypeVisUncodedVisible) offer this entry.
            return (arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt == 2) || (arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt == 3);
        }
        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication // Sichtbarkeit: Ereignistyp - Listeneintrag Messwert-/Zeit-gesteuert für VIS
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Ereignlisliste für VIS: Ereignistyp - Listeneintrag Messwertgesteuert/Zeitgesteuert")]
        [UsedVariables("MessageListMessageType,PmContinous,MbPowerScheme")]
        [UsedFunctions("")]
        public bool EventTypeValueMeasValueTimeVisible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("PmContinous").ValueInt == 1)
                return false;

            // In combined operation, a message block set to power scheme 2 hides this entry.
            if ((arg.Variables.GetVariable("PmContinous").ValueInt == 2) && (arg.Variables.GetVariable("MbPowerScheme", "MB", arg.BlockNo).ValueInt == 2))
                return false;

            return true;
        }

        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication // Sichtbarkeit: Ereignistyp - Listeneintrag Messwertgesteuert
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Ereignlisliste: Ereignistyp - Listeneintrag Messwertgesteuert")]
        [UsedVariables("MessageListMessageType,PmContinous,MbPowerScheme")]
        [UsedFunctions("")]
        public bool EventTypeValueMeasValueVisible(DtmMethodArgument arg)
        {
            // VIS message types 2 and 3 never offer the measured-value entry.
            if ((arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt == 2) || (arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt == 3))
                return false;

            // Without a battery, PmContinous 1 hides the measured-value entry, and so does
            // combined operation with scheme 2. With a battery, both keep it visible.
            if ((arg.Variables.GetVariable("PmContinous").ValueInt == 1) && !BatteryAvailable(arg))
                return false;

            if ((arg.Variables.GetVariable("PmContinous").ValueInt == 2) && (arg.Variables.GetVariable("MbPowerScheme", "MB", arg.BlockNo).ValueInt == 2) && !BatteryAvailable(arg))
                return false;

            return true;
        }

        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication // Sichtbarkeit: Ereignistyp - Listeneintrag Statusgesteuert
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Ereignlisliste: Ereignistyp - Listeneintrag Statusgesteuert")]
        [UsedVariables("MessageListMessageType,PmContinous,MbPowerScheme")]
        [UsedFunctions("")]
        public bool EventTypeValueStatusVisible(DtmMethodArgument arg)
        {
            if ((arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt == 2) || (arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt == 3))
                return false;

            // The status-triggered entry shares the rules of EventTypeValueMeasValueVisible, but
            // hides without looking at the battery.
            if (arg.Variables.GetVariable("PmContinous").ValueInt == 1)
                return false;

            if ((arg.Variables.GetVariable("PmContinous").ValueInt == 2) && (arg.Variables.GetVariable("MbPowerScheme", "MB", arg.BlockNo).ValueInt == 2))
                return false;

            return true;
        }


        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication // Sichtbarkeit: Nachrichteninhalt Listeneintrag Messwert
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Ereignlisliste: Nachrichteninhalt Listeneintrag Messwert")]
        [UsedVariables("MessageListMessageType")]
        [UsedFunctions("")]
        public bool ContentTypeMeasuredValueVisible(DtmMethodArgument arg)
        {
            // Measured-value content belongs to message types 0 and 1. Status content
            // (ContentTypeStatusVisible) is limited to type 1.
            return (arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt == 0) || (arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt == 1);
        }

        [DtmFunction("Sichtbarkeit Ereignlisliste: Nachrichteninhalt Log-Dateien (Ereignislog, Debug.log...")]
        [UsedVariables("MessageListMessageType")]
        [UsedFunctions("IsZalvarenService")]
        public bool ContentTypeLogFilesVisible(DtmMethodArgument arg)
        {
            // Log-file content is offered only for message type 0 and only in the service role.
            return arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt == 0 && IsZalvarenService(arg);
        }


        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication // Sichtbarkeit: Nachrichteninhalt Listeneintrag Status
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Ereignlisliste: Nachrichteninhalt Listeneintrag Status")]
        [UsedVariables("MessageListMessageType")]
        [UsedFunctions("")]
        public bool ContentTypeStatusVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt == 1;
        }
        /// <summary>
        /// PLICSMOBILE 777125 Nachrichtenadressen an Device  // Sichtbarkeit: Nachrichteninhalt VIS unverschlüsselt
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Ereignlisliste: Nachrichteninhalt VIS unverschlüsselt")]
        [UsedVariables("MessageListMessageType")]
        [UsedFunctions("")]
        public bool ContentTypeVisUncodedVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt == 3;
        }

        /// <summary>
        /// PLICSMOBILE 777125 Nachrichtenadressen an Device  // Sichtbarkeit: Nachrichteninhalt VIS
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Ereignlisliste: Nachrichteninhalt VIS")]
        [UsedVariables("MessageListMessageType")]
        [UsedFunctions("")]
        public bool ContentTypeVisVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt == 2;
        }



        [DtmFunction("Ereignisliste: Bedienbarkeit Nachrichteninhalt")]
        [UsedVariables("MessageListMessageType")]
        [UsedFunctions("")]
        public bool MessageListContentTypeEnabled(DtmMethodArgument arg)
        {
            bool enabled = true;

            // VIS types fix their content, so the content selection is locked for types 2 and 3.
            // Type 0 stays editable only in the service role.
            if ((arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt == 2) || (arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt == 3))
                enabled = false;

            if (arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt == 0 && !IsZalvarenService(arg))
                enabled = false;

            return enabled;
        }


        /// <summary>
        /// PLICSMOBILE 777125 Nachrichtenadressen an Device
        /// VIS kann nur einmal ausgewählt werden. VIS hat max. Dateigröße 3MB
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Ereignisliste: Auswahlmöglichkeit Nachrichtentyp: VIS")]
        [UsedVariables("MaxMbCount,MbFileType")]
        [UsedFunctions("")]
        public bool IsNotVisUsed(DtmMethodArgument arg)
        {
            // Wenn Versand-Nachricht auf einen besonderen Wert eingestellt ist, müssen ALLE verbrauchten VIS Dateien betrachtet werden:
            if (arg.Variables.GetVariable("PmContinous").ValueInt == 2)
            {
                // In combined operation (PmContinous 2), VIS use is counted per power scheme, so
                // one VIS file may exist for scheme 1 and another for scheme 2. The current block
                // (arg.BlockNo) is skipped, so re-checking its own VIS selection does not lock it
                // out.
                int VISMbPowerSchemeBatt = 0;       // Anzahl schon verbrauchte VIS-Dateien des Batteriemodus inkl. der Aktuellen
                int VISMbPowerSchemeNoBatt = 0;     // Anzahl schon verbrauchte VIS-Dateien des Nicht-Batteriemodus inkl. der Aktuellen

                for (int i = 1; i <= arg.Variables.GetVariable("MaxMbCount").ValueInt; i++)
                {
                    InstanceVariable tmpVar = arg.Variables.GetVariable("MbFileType", "MB", i);
                    {
                        if (tmpVar != null)
                        {
                            // Only VIS file types (see IsFileTypeVis) of other blocks are counted.
                            if (i != arg.BlockNo && IsFileTypeVis(tmpVar.ValueInt))
                            {
                                tmpVar = arg.Variables.GetVariable("MbPowerScheme", "MB", i);
                                if (tmpVar != null)
                                {
                                    if (tmpVar.ValueInt == 1)
                                        VISMbPowerSchemeNoBatt++;
                                    if (tmpVar.ValueInt == 2)
                                        VISMbPowerSchemeBatt++;
                                }
                                else
                                {
                                    // A VIS block with no MbPowerScheme variable counts against
                                    // both schemes, so it blocks VIS selection in either one.
                                    VISMbPowerSchemeNoBatt++;
                                    VISMbPowerSchemeBatt++;
                                }
                            }
                        }
                    }
                }

                // Example: another block holds VIS in scheme 2 (VISMbPowerSchemeBatt = 1, NoBatt =
                // 0). The current block may pick VIS only if its own scheme is 1. A scheme value
                // other than 1 or 2 reaches the final return false.
                int MbPowerScheme = arg.Variables.GetVariable("MbPowerScheme", "MB", arg.BlockNo).ValueInt;
                // Prüfung, ob es schon VIS-Dateien gibt die im gleichen Modus versendet werden:
                if (((VISMbPowerSchemeNoBatt == 0) && (MbPowerScheme == 1)) || ((VISMbPowerSchemeBatt == 0) && (MbPowerScheme == 2)))
                    return true;
            }
            else
            {
                // Outside combined operation, the scheme is ignored: any other block with a VIS
                // file type makes VIS unavailable. Blocks without MbFileType are skipped, and an
                // empty or zero MaxMbCount leaves VIS available.
                for (int i = 1; i <= arg.Variables.GetVariable("MaxMbCount").ValueInt; i++)
                {
                    InstanceVariable tmpVar = arg.Variables.GetVariable("MbFileType", "MB", i);
                    {
                        if (tmpVar != null)
                        {
                            if (i != arg.BlockNo)
                            {
                                if (IsFileTypeVis(tmpVar.ValueInt))
                                    return false;
                            }
                        }
                    }
                }
                return true;
            }

            // Only the combined-operation branch reaches this line, when the scheme check above
            // fails.
            return false;
        }


        /// <summary>
        /// PLICSMOBILE 777499 Nachrichtenadressen Service 
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Ereignisliste: Auswahlmöglichkeit Nachrichtentyp: VIS")]
        [UsedVariables("")]
        [UsedFunctions("IsNotVisUsed,IsZalvarenService")]
        public bool IsNotVisUsedService(DtmMethodArgument arg)
        {
            // The service variant also requires the service role on top of the regular VIS rule.
            return IsNotVisUsed(arg) && IsZalvarenService(arg);
        }

        /// <summary>
        /// PLICSMOBILE 777125 Nachrichtenadressen an Device 
        /// VIS kann nur einmal ausgewählt werden.
        /// </summary>
        /// <param name="MbFileType"></param>
        /// <returns></returns>
        [DtmFunction("Ereignisliste: Ist VIS ausgewählt?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsFileTypeVis(int MbFileType)
        {
            // File types 60, 61, 63 and 64 are the VIS formats. 62 is not among them.
            switch (MbFileType)
            {
                case 60: //"VIS (binary)" -> MbFileType
                case 61: //"VIS (text)" -> MbFileType
                case 63: //"VIS (encoded)" -> MbFileType
                case 64: //"VIS (encoded with attachment)" -> MbFileType
                    return true;
            }
            return false;
        }

        /// <summary>
        /// PLICSMOBILE 777125 Nachrichtenadressen an Device  // Sichtbarkeit: Nachrichteninhalt VIS
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Ereignlisliste: Nachrichteninhalt VIS")]
        [UsedVariables("MessageListMessageType")]
        [UsedFunctions("")]
        public bool MbIntervalVisVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt == 2;
        }



        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication-Versandzeit: benutzerdefiniert auf generischer Seite (APP)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Ereignisliste: Dateinummer anzeigen(Nachrichteninhalt benutzerdefiniert auf generischer Seite (APP)")]
        [UsedVariables("MessagetListContentType,MessagetListFileNo")]
        [UsedFunctions("")]
        public bool MessageListFileNoVisible(DtmMethodArgument arg)
        {
            // Content type 10 is the user-defined content that needs an explicit file number.
            if (arg.Variables.GetVariable("MessagetListContentType", "MB", arg.BlockNo).ValueInt == 10)
                return true;

            return false;
        }

        /// <summary>
        /// 
        /// Dummy-Instanz wird auf den Wert des richtigen Parameters gesetzt.
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Ereignisliste: Dateinummer vorbelegen")]
        [UsedVariables("MbFileType,MessagetListFileNo")]
        [UsedFunctions("")]
        public void PreEditMessageListFileNo(DtmMethodArgument arg)
        {
            // The edit field works on the shared MessagetListFileNo instance. Pre-edit copies the
            // block's MbFileType into it, and PostEditMessageListFileNo writes it back. If the
            // block has no MbFileType, nothing is copied in either direction.
            if (arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo) == null)
            {
            }
            else
                arg.Variables.GetVariable("MessagetListFileNo").ValueInt = arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt;
        }

        /// <summary>
        /// Der Wert des Dummy-Instanz wird auf den richtigen Parameter übertragen.
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Ereignisliste: Dateinummer vorbelegen")]
        [UsedVariables("MbFileType,MessagetListFileNo")]
        [UsedFunctions("")]
        public void PostEditMessageListFileNo(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo) == null)
            {
            }
            else
                arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt = arg.Variables.GetVariable("MessagetListFileNo").ValueInt;
        }

        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication // Sichtbarkeit: Dateinummber für benutzerdefinierte File anzeigen
        /// Die Dateinummber wird nicht angezeigt wenn einer der PLC-Standanrd Pakete ausgewählt wurde
        /// (1 -> HeartBeat, 2 -> WARNING Signal, 4 -> MAINTANENCE, 5 -> maintinenance data, 81 -> vis(EVENTMESSAGE), 225 -> vis(POLL request), 240 -> vis(SETVAR), 241 -> vis(PARAM), 242 -> vis(PARAZ), 100 -> varlist(Answer for vis(POLL) request)  
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Ereignisliste: Dateinummer anzeigen(Nachrichteninhalt benutzerdefiniert")]
        [UsedVariables("MessageListMessageType")]
        [UsedFunctions("")]
        public bool MbFileTypeVisible(DtmMethodArgument arg)
        {
            bool Status = true;
            // A block without MbFileType shows no file number field.
            if (arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo) == null)
            {
                return false;
            }

            // Every predefined file type listed here hides the file number input. Any unlisted
            // value is taken as user-defined and shows it.
            switch (arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt)
            {
                case 0: //"heartbeat (7)" -> MbFileType
                case 1: //"maintenance (7)" -> MbFileType
                case 2: //"critical error messages (7)" -> MbFileType
                case 3: //"analog value (7)" -> MbFileType
                case 4: //"discrete value (7)" -> MbFileType
                case 5: //"frequency (7)" -> MbFileType
                case 6: //"totalizer (7)" -> MbFileType
                case 7: //"sequence of events (7)" -> MbFileType
                case 8: //"status (7)" -> MbFileType
                case 11: //"adaptation parameters (7)" -> MbFileType
                case 13: //"device specific Screenshot display on LCD (7)" -> MbFileType
                case 60: //"VIS (binary)" -> MbFileType
                case 61: //"VIS (text)" -> MbFileType
                case 63: //"VIS (encoded)" -> MbFileType
                case 64: //"VIS (encoded with attachment)" -> MbFileType
                case 100: //"Answer for vis(POLL) request" -> MbFileType
                case 224: //"Device Log" -> MbFileType
                case 225: //"vis(POLL request)"
                case 238: //"PLIC.sys File" -> MbFileType
                case 240: //"vis(SETVAR)"
                case 241: //"vis(PARAM)"
                case 242: //"vis(PARAZ)"
                    Status = false; // Eingabefeld der Dateinummer ausblenden
                    break;
                default:
                    Status = true;
                    break;
            }
            return Status;
        }


        /// <summary>
        /// Wird angezeigt wenn Energiesparmodi nicht unterstüzt wird (z.B. wegen Ereignisliste VIS )
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Notiz zur Abhängigkeit zwischen Energiesparmodus und Ereignisliste")]
        [UsedVariables("")]
        [UsedFunctions("PowerSavingModeAvailable")]
        public bool PowerSavingModeNoteVisible(DtmMethodArgument arg)
        {
            // The note is shown exactly when PowerSavingModeAvailable returns false.
            if (PowerSavingModeAvailable(arg))
                return false;

            return true;
        }

        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication-Versandzeit: Versand erfolgt alle
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Ereignisliste-Versandzeit: Versand erfolgt alle")]
        [UsedVariables("MbModeSel")]
        [UsedFunctions("")]
        public bool MbIntervalVisible(DtmMethodArgument arg)
        {
            // MbModeSel 2 shows the interval, MbModeSel 0 shows the send time
            // (MbTriggerModeTimeVisible).
            if (arg.Variables.GetVariable("MbModeSel", "MB", arg.BlockNo).ValueInt == 2)
                return true;

            return false;
        }

        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication-Messwertspeicher: Versand erfolgt alle
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Ereignisliste-Messwertspeicher: Versand erfolgt alle")]
        [UsedVariables("MbModeSel")]
        [UsedFunctions("")]
        public bool MbMeasuredIntervalVisible(DtmMethodArgument arg)
        {
            // This reads the non-block MbMeasuredMode, not MbModeSel, so it is the same for every
            // message block.
            if (arg.Variables.GetVariable("MbMeasuredMode").ValueInt == 1)
                return true;

            return false;
        }

        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication-Versandzeitpunkt: Versandzeitpunkt bei Einstellung Zeitpunkt
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Ereignisliste-Versandzeitpunkt: Versandzeitpunkt bei Einstellung Zeitpunkt")]
        [UsedVariables("MbSendingTimeDay")]
        [UsedFunctions("")]
        public bool MbTriggerModeTimeVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("MbModeSel", "MB", arg.BlockNo).ValueInt == 0;
        }

        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication-Versandzeitpunkt: Versand erfolgt bei Einstellung Zeitintervall
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Ereignisliste-Versandzeitpunkt: Start- und Stopzeit bei Einstellung Zeitintervall")]
        [UsedVariables("MbSendingTimeDay,MbModeSel")]
        [UsedFunctions("")]
        public bool MbStartStopTimeVisible(DtmMethodArgument arg)
        {
            // Start and stop times need the interval mode (MbModeSel 2) on the block and a
            // MbSendingTimeDay of 0, which is read without a block index.
            if (arg.Variables.GetVariable("MbSendingTimeDay").ValueInt == 0 && arg.Variables.GetVariable("MbModeSel", "MB", arg.BlockNo).ValueInt == 2)
                return true;

            return false;
        }

        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication-Messwertgesteuerter Versand: Anzeige der Messwerte(Sensorwert/Prozent/Lin-Prozent/Skaliert)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Ereignisliste-Messwertgesteuerter Versand: Anzeige der Messwerte(Sensorwert/Prozent/Lin-Prozent/Skaliert)")]
        [UsedVariables("EbValueSel_0,MbSourceBlock")]
        [UsedFunctions("")]
        public bool MsgEbValue_0Visible(DtmMethodArgument arg)
        {
            // MbSourceBlock selects the EB block whose value selection is checked. A selection of
            // 255 hides that value.
            int sourceBlock = arg.Variables.GetVariable("MbSourceBlock", "MB", arg.BlockNo).ValueInt;
            return arg.Variables.GetVariable("EbValueSel_0", "EB", sourceBlock).ValueInt != 255;
        }

        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication-Messwertgesteuerter Versand: Anzeige der Messwerte(Prozessgröße)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Ereignisliste-Messwertgesteuerter Versand: Anzeige der Messwerte(PV)")]
        [UsedVariables("EbValueSel_7,MbSourceBlock")]
        [UsedFunctions("")]
        public bool MsgEbValue_7Visible(DtmMethodArgument arg)
        {
            int sourceBlock = arg.Variables.GetVariable("MbSourceBlock", "MB", arg.BlockNo).ValueInt;
            return arg.Variables.GetVariable("EbValueSel_7", "EB", sourceBlock).ValueInt != 255;
        }

        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication-Messwertgesteuerter Versand: Anzeige der Messwerte(Sekundärvariable)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Ereignisliste-Messwertgesteuerter Versand: Anzeige der Messwerte(SV)")]
        [UsedVariables("EbValueSel_4,MbSourceBlock")]
        [UsedFunctions("")]
        public bool MsgEbValue_4Visible(DtmMethodArgument arg)
        {
            int sourceBlock = arg.Variables.GetVariable("MbSourceBlock", "MB", arg.BlockNo).ValueInt;
            return arg.Variables.GetVariable("EbValueSel_4", "EB", sourceBlock).ValueInt != 255;
        }

        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication-Messwertgesteuerter Versand: Anzeige der Messwerte(Tertiärvariable)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Ereignisliste-Messwertgesteuerter Versand: Anzeige der Messwerte(TV)")]
        [UsedVariables("EbValueSel_5,MbSourceBlock")]
        [UsedFunctions("")]
        public bool MsgEbValue_5Visible(DtmMethodArgument arg)
        {
            int sourceBlock = arg.Variables.GetVariable("MbSourceBlock", "MB", arg.BlockNo).ValueInt;
            return arg.Variables.GetVariable("EbValueSel_5", "EB", sourceBlock).ValueInt != 255;
        }

        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication-Messwertgesteuerter Versand: Anzeige der Messwerte(Quartenärvariable)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Ereignisliste-Messwertgesteuerter Versand: Anzeige der Messwerte(QV)")]
        [UsedVariables("EbValueSel_6,MbSourceBlock")]
        [UsedFunctions("")]
        public bool MsgEbValue_6Visible(DtmMethodArgument arg)
        {
            int sourceBlock = arg.Variables.GetVariable("MbSourceBlock", "MB", arg.BlockNo).ValueInt;
            return arg.Variables.GetVariable("EbValueSel_6", "EB", sourceBlock).ValueInt != 255;
        }


        /// <summary>
        /// Die Einstellung "Zusätzliche Statusdatei als Anhang" gilt nur für Benutzerdefinierte Nachrichten.
        /// PLICSMOBILE 777448 Events an Communication-Format: Zusätzliche Statusdatei als Anhang)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Ereignisliste-Format: Zusätzliche Statusdatei als Anhang)")]
        [UsedVariables("MbFileType")]
        [UsedFunctions("")]
        public bool MbFormatAddStateFileVisible(DtmMethodArgument arg)
        {
            int mbFileType = arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt;
            // File types 20 and 22 never offer the additional status file attachment. All others
            // do, including type 0, which MbFormatAddStateFileEnabled then greys out.
            switch(mbFileType)
            {
                case 20:    //E-ANSY SE
                case 22:    //Necsonomat 8
                    return false;                
            }
            return true;
        }

        /// <summary>
        /// Nicht aktiv wenn MbFileType = 0
        /// PLICSMOBILE 777448 Events an Communication-Format: Zusätzliche Statusdatei als Anhang)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Bedienbarkeit Ereignisliste-Format: Zusätzliche Statusdatei als Anhang)")]
        [UsedVariables("MbFileType")]
        [UsedFunctions("")]
        public bool MbFormatAddStateFileEnabled(DtmMethodArgument arg)
        {
            int mbFileType = arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt;
            // Type 0 keeps the option visible but not editable.
            if (mbFileType == 0)
                return false;
            return true;
        }


        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication-Energieschema-Kombibetrieb-Umschaltschwellen
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit der Umschaltschwellen bei Energieschema Kombibetrieb)")]
        [UsedVariables("PmContinous")]
        [UsedFunctions("")]
        public bool PowerManagementCombinationVisible(DtmMethodArgument arg)
        {
            // Switching thresholds and the per-block power scheme both appear only in combined
            // operation (PmContinous 2).
            if (arg.Variables.GetVariable("PmContinous").ValueInt == 2)
                return true;

            return false;
        }

        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication-Energieschema-Kombibetrieb-Energieschema anwählen bei VIS
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit des Energieschemas bei Kombibetrieb")]
        [UsedVariables("PmContinous")]
        [UsedFunctions("")]
        public bool MbPowerSchemeVisible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("PmContinous").ValueInt == 2)
                return true;

            return false;
        }

        /// <summary>
        /// PLICSMOBILE 777448 Events an Communication-Energieschema-Kombibetrieb-Einstellung im Batteriemodus
        /// Sichtbarkeit des Feldes für Akku bei Kombibetrieb 
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit für die Einstellung Akku/Batteriestatus bei VIS-Event")]
        [UsedVariables("PmContinous,MbPowerScheme")]
        [UsedFunctions("BatteryAvailable")]
        public bool AccuStateVis(DtmMethodArgument arg)
        {
            // Without a battery, the setting is never shown. Outside combined operation it is
            // always shown. In combined operation it is shown only for blocks with power scheme 2,
            // and a block without MbPowerScheme hides it.
            if (BatteryAvailable(arg))
            {
                if (arg.Variables.GetVariable("PmContinous").ValueInt != 2)
                {
                    return true;
                }
                else
                {
                    InstanceVariable tmpVar = arg.Variables.GetVariable("MbPowerScheme", "MB", arg.BlockNo);
                    if (tmpVar != null)
                    {
                        if (tmpVar.ValueInt == 2)
                            return true;
                    }
                }
            }
            return false;

        }
    }
}
