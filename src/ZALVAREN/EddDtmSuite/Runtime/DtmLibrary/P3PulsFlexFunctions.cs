namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3PulsFlexFunctions : P3Functions
    {
        public P3PulsFlexFunctions()
        {
        }

        /// <summary>
        /// Prüft ob ein Echokurvenspeicher verifügbar ist,
        /// Für Puls wird explizit die Version abgefragt, da es keine neuere verfügbare Firmware gibt.
        /// Im Falle der FLEX wird die Funktion auf VersionSupported abgeprüft.
        /// </summary>
        /// <param name="subDeviceId"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsPuls,IsFlex,IsHartDevice")]
        public static int VersionEchoCurveStorageSupported(string subDeviceId)
        {
            if (P3Functions.IsPuls(subDeviceId))
                return 4009902;
            else if (P3Functions.IsFlex(subDeviceId))
            {
                // Flex threshold depends on the protocol: 70001 for HART devices, 0 otherwise, and
                // 0 lets every firmware version pass a >= comparison.
                ZalvarenSubDeviceId dev = new ZalvarenSubDeviceId(subDeviceId);
                if (dev.IsHartDevice())
                    return 70001;
                else
                    return 0;
            }
            else
                return 0x98967F;
        }

        /// <summary>
        /// Prüft ob ein Parameteränderungsspeicher verifügbar ist,
        /// Für Puls wird explizit die Version abgefragt, da es keine neuere verfügbare Firmware gibt.
        /// Im Falle der FLEX wird die Funktion auf VersionSupported abgeprüft.
        /// </summary>
        /// <param name="subDeviceId"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsPuls,IsFlex")]
        static private int VersionParameterChangeEventsSupported(string subDeviceId)
        {

            // Same thresholds as VersionEchoCurveStorageSupported, except that Flex always gets 0
            // with no HART distinction.
            if (P3Functions.IsPuls(subDeviceId))
                return 4009902;
            else if (P3Functions.IsFlex(subDeviceId))
                return 0;
            else
                return 0x98967F;
        }

        /// <summary>
        /// Prüft ob ein Parameteränderungsspeicher verifügbar ist
        /// Für Puls wird explizit die Version abgefragt, da es keine neuere verfügbare Firmware gibt.
        /// Im Falle der FLEX wird die Funktion auf VersionSupported abgeprüft.
        /// </summary>
        /// <returns>true bei verfügbarkeit ansonsten false</returns>
        [DtmFunction("Prüft ob Parameteränderungsspeicher verfügbar ist")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("IsPuls,VersionParameterChangeEventsSupported,IsFlex")]
        public override bool CheckParameterChangeEventsSupported(DtmMethodArgument arg)
        {
            if (P3Functions.IsPuls(arg.Context.DeviceTypeId))
            {
                DeviceVersionInfo pulsVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr, true);

                // The Puls firmware string must yield a composite of at least 4009902 for the
                // parameter change storage to be offered.
                return (pulsVersion.Composite >= VersionParameterChangeEventsSupported(arg.Context.DeviceTypeId));

            }
            else if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
            {
                // Flex is accepted without reading FirmwareVersion, so the threshold 0 from
                // VersionParameterChangeEventsSupported is never consulted here.
                return true;

            }
            else
                return false;
        }

        /// <summary>
        /// Prüft ob ein Echokurvenspeicher verifügbar ist,
        /// Für Puls wird explizit die Version abgefragt, da es keine neuere verfügbare Firmware gibt.
        /// Im Falle der FLEX wird die Funktion auf VersionSupported abgeprüft.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Prüft ob Echokurvenspeicher verfügbar ist")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("EchoCurveAvailable,IsFlex,VersionEchoCurveStorageSupported")]
        public override bool EchoCurveStorageAvailable(DtmMethodArgument arg)
        {
            // The Flex result does not look at firmware at all; only the Puls path below compares
            // the firmware composite against VersionEchoCurveStorageSupported.
            if (!EchoCurveAvailable(arg.Context.DeviceTypeId))
                return false;
            if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
                return true;

            // Reached only for devices that have an echo curve and are not Flex. Unlike
            // CheckParameterChangeEventsSupported, this reads FirmwareVersion through ValueInt
            // rather than ValueStr.
            DeviceVersionInfo pulsVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);

            // For an unknown family the threshold 0x98967F (9999999) is above any composite the
            // Puls threshold 4009902 is compared against, so storage stays hidden unless a version
            // reaches that value.
            return (pulsVersion.Composite >= VersionEchoCurveStorageSupported(arg.Context.DeviceTypeId));
        }

        /// <summary>
        /// Prüft ob ein Störechokurvenspeicher verifügbar ist,
        /// Für Puls wird explizit die Version abgefragt, da es keine neuere verfügbare Firmware gibt.
        /// Im Falle der FLEX wird die Funktion auf VersionSupported abgeprüft.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Prüft ob Störechokurvenspeicher verfügbar ist")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("EchoCurveAvailable,IsFlex,IsSIL")]
        public override bool FalseEchoCurveStorageAvailable(DtmMethodArgument arg)
        {
            if (!EchoCurveAvailable(arg.Context.DeviceTypeId))
                return false;
            // Flex devices skip the version check but lose false echo storage when IsSIL reports a
            // SIL device.
            if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
            {
                if (IsSIL(arg))
                {
                    return false;
                }
                return true;
            }

            // Same Puls threshold as echo curve storage; false echo storage has no separate
            // version constant.
            DeviceVersionInfo pulsVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);

            return (pulsVersion.Composite >= VersionEchoCurveStorageSupported(arg.Context.DeviceTypeId));
        }

        /// <summary>
        /// SILGeräte haben keine Elektroniktauschfunktion weil diese immer geprüft sind
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Prüft ob der Elektroniktausch für SIL-Geräte verfügbar ist")]
        [UsedVariables("")]
        [UsedFunctions("IsFlex,IsSIL")]
        public override bool HwExchangeSILAvailable(DtmMethodArgument arg)
        {
            // True only for SIL Flex devices; every Puls or unknown device gets false regardless
            // of SIL state.
            if (P3Functions.IsFlex(arg.Context.DeviceTypeId) && IsSIL(arg))
                return true;
            else
                return false;
        }


        /// <summary>
        /// Prüft ob ein Geräteseitig implementiertes Pattern bei FLEX-Geräten vorhanden ist
        /// der Funktionsname bezieht sich immer auf die FLEX-Revision mit der-
        /// jeweiligen Minor-Version
        /// Gibt für Puls immer true zurück
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Funktionserweiterung für FLEX implementiert")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("IsFlex")]
        public bool IsFlexRevision2(DtmMethodArgument arg)
        {
            // Default threshold used when the Flex device type matches none of the cases below, so
            // an unlisted Flex type is held to the 1020000 threshold.
            int implFunctionInMajorMinorVersion = 1020000;


            if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
            {

                // Thresholds are compared with DeviceVersionInfo.Composite. 35180 uses 30100 while
                // the others use values around one million, so the thresholds are on different
                // numeric scales; keep that in mind when adding types.
                switch (arg.Context.DeviceTypeId)
                {
                    case "31180":
                        implFunctionInMajorMinorVersion = 1020000; //1020000 (FLEX - R2...)
                        break;
                    case "31181":
                        implFunctionInMajorMinorVersion = 1010000;  //... R2...
                        break;
                    case "32180":
                        implFunctionInMajorMinorVersion = 1010000;  //... R2...
                        break;
                    case "34180":
                        implFunctionInMajorMinorVersion = 1020000;  //... R2...
                        break;
                    case "35180":
                        implFunctionInMajorMinorVersion = 30100; //  3.1 ( FLEX - R2...)
                        break;
                }

            }
            else
                return true;

            DeviceVersionInfo generalFlexVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
            return generalFlexVersion.Composite >= implFunctionInMajorMinorVersion;
        }


        /// <summary>
        /// Prüft ob ein Geräteseitig implementiertes Pattern bei FLEX-Geräten vorhanden ist
        /// der Funktionsname bezieht sich immer auf die FLEX-Revision mit der-
        /// jeweiligen Minor-Version
        /// Gibt für Puls immer true zurück
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Funktionserweiterung für FLEX implementiert")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("IsFlex")]
        public bool IsFlexRevision3(DtmMethodArgument arg)
        {
            // Default for unlisted Flex device types; each threshold here is at least one step
            // above the matching one in IsFlexRevision2.
            int implFunctionInMajorMinorVersion = 1030000;


            if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
            {

                switch (arg.Context.DeviceTypeId)
                {
                    case "31180":
                        implFunctionInMajorMinorVersion = 1030000;  // R3.0... (FLEX)
                        break;
                    case "31181":
                        implFunctionInMajorMinorVersion = 1020000;  //  R3...
                        break;
                    case "32180":
                        implFunctionInMajorMinorVersion = 1020000;  //  R3...
                        break;
                    case "34180":
                        implFunctionInMajorMinorVersion = 1030000;  // R3.1... (MAX Konsole)
                        break;
                    case "35180":
                        // 30101 sits just above the 30100 used for the same type in
                        // IsFlexRevision2.
                        implFunctionInMajorMinorVersion = 30101; //  ( FLEX - R3...)
                        break;
                }

            }
            else
                return true;

            DeviceVersionInfo generalFlexVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
            return generalFlexVersion.Composite >= implFunctionInMajorMinorVersion;
        }

        /// <summary>
        /// Prüft ob ein Geräteseitig implementiertes Pattern bei FLEX-Geräten vorhanden ist
        /// der Funktionsname bezieht sich immer auf die FLEX-Revision mit der-
        /// jeweiligen Minor-Version
        /// Gibt für Puls immer true zurück
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Funktionserweiterung für FLEX implementiert")]
        [UsedVariables("")]
        [UsedFunctions("IsFlexRevision3")]
        public bool IsNotFlexRevision3(DtmMethodArgument arg)
        {
            // Because IsFlexRevision3 returns true for all non-Flex devices, this is false for
            // them; it is only true for Flex firmware below the revision 3 threshold.
            return (!IsFlexRevision3(arg));
        }


        /// <summary>
        /// Setzt Defaultwerte die durch Spezialisierungen nicht möglich sind
        /// DeviceType der SubDevice wird weiterHin immer an die Variable übergeben, weil hinterher in
        /// ExistRelevantVariableChange immer die DeviceTypeId benötigt wird
        /// Hintergrund - Ausblenden der Radarparameter siehe DeviceTypenSpared, Standordkalibrierung
        /// </summary>
        /// <param name="thisDeviceInfo"></param>
        [DtmFunction("Defaultwerte setzten die durch Spezialisierungen nicht möglich sind")]
        [UsedVariables("DeviceTypeId")]
        [UsedFunctions("")]
        public override void SetSpecialDefaultValues(DtmMethodArgument arg, DeviceDescription.VvoDeviceTypeInfo thisDeviceInfo)
        {
            // The device type is written into this variable because ExistRelevantVariableChange
            // later needs the DeviceTypeId.
            Variables.InstanceVariable deviceTypeIdVariable = arg.Variables.GetVariable("DeviceTypeId");

            // When the variable does not exist nothing is set and no error is raised.
            if (deviceTypeIdVariable != null)
            {
                deviceTypeIdVariable.ValueStr = thisDeviceInfo.DeviceTypeId;
            }
        }

        /// <summary>
        /// Prüft ob Elektroniktausch vorhanden ist
        ///     Bei allen Flexs 66xxx GHz-Serie
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        [DtmFunction("Elektroniktausch existiert für diesen Device-Type")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool HardwareExchangeSupported(DtmContext context)
        {
            switch (context.DeviceTypeId)
            {
                // These types are always reported without hardware exchange, whatever the vendor
                // setting says.
                case "11171":
                case "12171":
                case "14171":
                    //Sonderfall FMR 6xx Short Range (FMR 68x) - hier ist alles offen
                    return false;

                default:
                    // All other device types follow the vendor-wide HardwareExchangeFunction flag.
                    return context.DtmVendor.HardwareExchangeFunction;
            }
        }



        /// <summary>
        /// Prüft ob Gerätetyp ein Short Range Radar ist
        /// </summary>
        /// <param name="subDevTypeId"></param>
        [DtmFunction("Gerätetyp Short Range Radar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsSR68(string subDevTypeId)
        {
            switch (subDevTypeId)
            {
                // The matched IDs end in 172, while HardwareExchangeSupported matches the same
                // prefixes ending in 171; the two lists are not shared.
                case "11172":
                case "12172":
                case "14172":

                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Prüft ob Anwendung Trennschichtmessung aktiv ist
        /// Schaltet automatisch in den Generischen Modus wenn die Anwendung ausgewählt wird
        /// </summary>
        /// <returns>true wenn aktiv ansonsten false</returns>
        [DtmFunction("Anwendung Trennschichtmessung")]
        [UsedVariables("MediumType,ApplicationTypeLiquids")]
        [UsedFunctions("IsFlex")]
        public override bool IsInterfaceApp(DtmMethodArgument arg)
        {
            Variables.InstanceVariable tankshapeVar = arg.Variables.GetVariable("MediumType");

            // A missing MediumType variable or a non-Flex device always means no interface
            // application.
            if ((tankshapeVar != null) && P3Functions.IsFlex(arg.Context.DeviceTypeId))
            {
                // Only MediumType 0 is checked further; any other medium type returns false.
                if (tankshapeVar.ValueInt == 0)
                {
                    // ApplicationTypeLiquids is read without a null check, so it has to exist
                    // whenever MediumType is 0 on a Flex device.
                    int expertAppType = arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt;
                    //Trennschicht
                    if ((expertAppType == 2) ||
                        (expertAppType == 3))
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Gibt true zurück wenn Anwendung nicht Trennschichtmessung ist.
        /// Alle anderen Anwendungstypen liefern false
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Anwendung nicht Trennschichtmessung")]
        [UsedVariables("")]
        [UsedFunctions("IsInterfaceApp")]
        public override bool IsNotInterfaceApp(DtmMethodArgument arg)
        {
            return (!IsInterfaceApp(arg));
        }


        /// <summary>
        /// Prüft ob Anwendung Trennschichtmessung aktiv ist
        /// Schaltet automatisch in den Generischen Modus wenn die Anwendung ausgewählt wird
        /// Gibt auch nur treu zurück wenn HartProtokoll aktiv
        /// </summary>
        /// <returns>true wenn aktiv ansonsten false</returns>
        [DtmFunction("Anwendung Trennschichtmessung & HART")]
        [UsedVariables("")]
        [UsedFunctions("IsInterfaceApp,IsHart,IsModbus")]
        public bool IsHartInterfaceApp(DtmMethodArgument arg)
        {
            // Despite the name, Modbus also qualifies, not only HART.
            if (IsInterfaceApp(arg) && (IsHart(arg) || IsModbus(arg)))
                return true;

            return false;
        }

        /// <summary>
        /// Prüft ob Anwendung Trennschichtmessung aktiv ist
        /// Schaltet automatisch in den Generischen Modus wenn die Anwendung ausgewählt wird
        /// Gibt auch nur treu zurück wenn HartProtokoll aktiv
        /// </summary>
        /// <returns>true wenn aktiv ansonsten false</returns>
        [DtmFunction("Anwendung Trennschichtmessung & ZalvarenService")]
        [UsedVariables("")]
        [UsedFunctions("IsInterfaceApp,IsZalvarenService")]
        public bool IsZalvarenServiceInterfaceApp(DtmMethodArgument arg)
        {
            return (IsInterfaceApp(arg) && IsZalvarenService(arg));
        }


        /// <summary>
        /// Prüft ob die Datenseite in der App-Bedienung bei Trennschicht aktiv ist
        /// Hierbei wird nicht auf den generischen Modus geprüft
        /// </summary>
        /// <returns>true wenn aktiv ansonsten false</returns>
        [DtmFunction("Nur bei Anwendung Trennschichtmessung & App-Bedienung sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsInterfaceApp,IsGenericView")]
        public bool MesswerteP3Group01Visible(DtmMethodArgument arg)
        {
            // The measured value page needs the generic view on top of the interface application.
            if (IsInterfaceApp(arg) && IsGenericView(arg))
                return true;

            return false;
        }

        /// <summary>
        /// Prüft ob die Datenseite in der App-Bedienung bei Trennschicht aktiv ist (für die Dokumentation)
        /// Hierbei wird nicht auf den generischen Modus geprüft
        /// </summary>
        /// <returns>true wenn aktiv ansonsten false</returns>
        [DtmFunction("Sichtbarkeit der Messwertseite speziell für die Dokumentation bei Anwendung Trennschichtmessung")]
        [UsedVariables("")]
        [UsedFunctions("IsInterfaceApp")]
        public bool MesswerteP3Group01DocumentationVisible(DtmMethodArgument arg)
        {
            // Unlike MesswerteP3Group01Visible, the generic view is not required here, so the
            // documentation shows the page for every interface application.
            if (IsInterfaceApp(arg))
                return true;

            return false;
        }

        /// <summary>
        /// Prüft ob ein zweiter Stromausgang möglich ist,
        /// Gerät prüft Variable "DeviceConfig_AdditionalElectronicsType" für den Anzahl und Art
        /// der verwendeten Stromausgänge
        /// </summary>
        /// <returns>true bei Software vorhanden, false bei kein zweiter Strom möglich</returns>
        [DtmFunction("Prüft ob ein zweiter Stromausgang möglich ist")]
        [UsedVariables("DeviceConfig_AdditionalElectronicsType")]
        [UsedFunctions("IsFlex,IsHart")]
        public override bool ShowConfigurationOutput2(DtmMethodArgument arg)
        {
            bool returnValue = false;

            // Only HART Flex devices are considered; all other combinations keep the default
            // false.
            if (P3Functions.IsFlex(arg.Context.DeviceTypeId) && IsHart(arg))
            {
                Variables.InstanceVariable iVar = arg.Variables.GetVariable("DeviceConfig_AdditionalElectronicsType");

                // Only the existence of the variable is tested; its value, meaning the kind of
                // additional electronics, is not evaluated.
                if (iVar != null)
                    returnValue = true;
                else
                    returnValue = false;
            }
            else
                returnValue = false;

            return returnValue;
        }

    }
}
