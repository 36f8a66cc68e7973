using System.Collections;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using DtmContext = ZALVAREN.EddDtmSuite.Runtime.DtmContext;

/// <summary>
/// Unter diesem Namesraum werden die Funktionen zusammengefasst die 
/// für ein Gerätefamilie gemeinsam gelten sollen ( z.B Puls und Flex, Vbac und Plics).
/// Für gleichnamige Funktionen gelten vorrangig die aus einer Gerätefamilie und erst danach die der DeviceType.
/// </summary>
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    ///Module für Funktionen zu Puls u. Flex
    /// </summary>
    public partial class P3PulsFlexFunctions : P3Functions
    {

        #region Allgemeine Funktionen
        /// <summary>
        /// 
        ///Seite Anwendung, Rohrdurchmesser notwendig bei Gasphasenkompensation bei Trennschicht
        ///und nicht verwendeten Sondentypen.
        ///Vom Benutzer sind diese an den maximal sinnvollen Durchmesser anzugleichen.Einzugebende Art 
        ///des Rohrdurchmessers nach font 22 table 7 und den andern einstellbaren Optionen.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Seite Anwendung, Rohrdurchmesser anzeigen")]
        [UsedVariables("MediumType,ApplicationTypeLiquids,ProbetypePulsRadar")]
        [UsedFunctions("ProbeTypeCoated")]
        public bool PipeDiameterVisible(DtmMethodArgument arg)
        {
            bool visible = false;

            ZalvarenSubDeviceId devID =
                new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // The rule depends on the measuring type decoded from DeviceTypeId. Any type other
            // than flex or puls keeps the field hidden.
            switch (devID.MeasType)
            {
                // For Flex the pipe diameter is shown only when the medium is liquid (0), the
                // probe is coated and ApplicationTypeLiquids is 1 or 3.
                case ZalvarenSubDeviceId.MeasuringTypes.flex:

                    //Medium Flüssigkeiten
                    if (arg.Variables.GetVariable("MediumType").ValueInt == 0)
                    {
                        // nur für spezielle Sondenlängen, Nicht Spirale u. Nicht Koax
                        if (ProbeTypeCoated(arg))
                        {
                            //Anwendung Trennschicht
                            if (arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == 1 || arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == 3)
                            {
                                visible = true;
                            }

                        }

                    }
                    break;

                // For Puls the application codes are 6 and 5, not those used for Flex, and probe
                // type 3 excludes the field in both cases.
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    //Medium Flüssigkeiten
                    if (arg.Variables.GetVariable("MediumType").ValueInt == 0)
                    {
                        //Anwendung Leckagemessung
                        if (arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == 6)
                        {

                            // nur für spezielle Sondenlängen, falls Koax abweisung Koax
                            if (!(arg.Variables.GetVariable("ProbetypePulsRadar").ValueInt == 3))
                            {
                                visible = true;
                            }


                        }

                        //Anwendung Trennschicht
                        if (arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == 5)
                        {

                            // nur für spezielle Sondenlängen, falls Koax abweisung Koax
                            if (!(arg.Variables.GetVariable("ProbetypePulsRadar").ValueInt == 3))
                            {
                                visible = true;
                            }

                        }
                    }

                    break;
            }
            return visible;


        }


        /// <summary>
        /// Die Seite Stromausgang2 (Zusatzelektronik) soll nicht erscheinen, wenn keine HART-Elektronik
        /// bzw. wenn keine Zusatzelektronik vorhanden ist.
        /// Die Seite wird hiermit im Projekt ausgeblendet.
        /// Dies gilt nur für online Verbindungen.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Seite Stromausgang2 nur sichtbar mit Zusatzelektronik")]
        [UsedVariables("DeviceConfig_AdditionalElectronicsType")]
        [UsedFunctions("IsHart")]
        public override bool CurrentOutput2Visible(DtmMethodArgument arg)
        {
            // Both conditions are required. A HART device without additional-electronics type 3
            // hides the second current output page.
            return (IsHart(arg) && arg.Variables.GetVariable("DeviceConfig_AdditionalElectronicsType").ValueInt == 3);

        }

        /// <summary>
        /// Bereich einstellbar für Modelle ohne Zusatzelektronik und ohne SIL nur für offline.
        /// Bei Bestellansicht nicht verwendet.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Schnellinbetriebnahme Seite Abgleich: Min.-/Max. Strom bei 0/100% anzeigen")]
        [UsedVariables("DeviceVariableCodeForPV,AnalogChannel1_AdjustmentConfig_MinRange,AnalogChannel1_AdjustmentConfig_MaxRange")]
        [UsedFunctions("CheckHartStandard")]
        public override bool CurrentMinMaxAdjVisible(DtmMethodArgument arg)
        {
            bool visible = false;
            // The current range is shown only for standard HART, with PV code 1 or 2, and with the
            // range still at its default of exactly 0 to 100.
            if(CheckHartStandard(arg))
            {
                if(arg.Variables.GetVariable("DeviceVariableCodeForPV").ValueInt == 1 || arg.Variables.GetVariable("DeviceVariableCodeForPV").ValueInt == 2)
                {
                    // Exact double equality is used, so a stored range of, for example, 0.0001 to
                    // 100 already hides the field.
                    if(arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MinRange").ValueDbl == 0 && arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MaxRange").ValueDbl == 100)
                    {
                        visible = true;
                    }
                }
            }
            return visible;
        }

        /// <summary>
        /// Der Knopf zur Ermittlung des Dk-Wertes bei der Anwendung Trennschicht ohne Koax soll nur erscheinen 
        /// wenn die Anwendung Trennschicht ausgewählt ist und keine Messung abläuft.
        /// Somit soll der Knopf im simulation- oder assitentmode nicht zur Verfügung stehen.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Knopf Dielektrizitätswert ermitteln nur bei Trennschicht sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsInterfaceApp,ProbeTypeCableRef,ProbeTypeCoaxRef")]
        public bool ErCalculateVisible(DtmMethodArgument arg)
        {
            bool visible = false;
            // Calculating Er needs a live connection, so the button stays hidden whenever
            // communication is not possible.
            if (arg.Context.CommunicationPossible)
            {
                if (IsInterfaceApp(arg))
                {

                    // Probes with a reference (rod/cable with reference, or coax 203) need no Er
                    // determination for interface, so the button is hidden for them.
                    if (!ProbeTypeCableRef(arg) && !ProbeTypeCoaxRef(arg))
                        visible = true;

                }
            }
            return visible;
        }
        /// <summary>
        /// Der Knopf zur Ermittlung des Dk-Wertes bei der Anwendung Trennschicht ohne Koax soll nur erscheinen 
        /// wenn die Anwendung Trennschicht ausgewählt ist und keine Messung abläuft.
        /// Somit soll der Knopf im simulation- oder assitentmode nicht zur Verfügung stehen.
        /// Der Knopf zur Ermittlung des Dk-/Er-Wertes bei dem Medium für Granulate ohne Koax soll nur erscheinen 
        /// wenn die Anwendung Trennschicht ausgewählt ist und keine Messung abläuft.
        /// Somit soll der Knopf im simulation- oder assitentmode nicht zur Verfügung stehen.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Knopf Dielektrizitätswert ermitteln nur bei Trennschicht oder Schüttgut(Er<1.5) sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsInterfaceApp,ProbeTypeCableRef,ProbeTypeCoaxRef,EndOfProbeErConfig_ErVisible,IsFlexRevision2")]
        public bool ErCalculateSolidLiquidVisible(DtmMethodArgument arg)
        {
            bool visible = false;
            if (arg.Context.CommunicationPossible)
            {
                if (IsInterfaceApp(arg))
                {

                    if (!ProbeTypeCableRef(arg) && !ProbeTypeCoaxRef(arg))
                        visible = true;

                }

                // This is a second independent path. Solids with granulate medium on a Flex
                // revision-2 device also show the button, even when interface is not selected.
                if (this.EndOfProbeErConfig_ErVisible(arg) && this.IsFlexRevision2(arg))
                {
                    visible = true;
                }
            }
            return visible;
        }

        /// <summary>
        /// Die Liste mit Dk-Werten soll nur für ausgewählte Sondentypen angezeigt werden
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Liste zur Ermittlung des Dk-Werts bei Trennschicht bei ausgewählten Sonden nicht sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsInterfaceApp,ProbeTypeCableRef,ProbeTypeCoaxRef")]
        public bool ERCharacteristicsVisible(DtmMethodArgument arg)
        {
            // This is the same probe filter as ErCalculateVisible, but without requiring
            // communication, so the list is visible offline as well.
            bool visible = false;
            if (IsInterfaceApp(arg))
            {
                if (!ProbeTypeCableRef(arg) && !ProbeTypeCoaxRef(arg))
                    visible = true;

            }

            return visible;
        }

        /// <summary>
        /// Der Dk-Wert Medium soll sichtbar sein bei Schüttgut und Granulaten, nur falls euch über z 1.5 m angezeigt wird
        /// falls geringer sind diese Medien auszublenden und empfohlener Wert von 1.6 zu verwenden. Falls ein Medienwert kleiner 1.5
        /// ist soll der Bereich zwisehen 1.0 und 1.5 sein. Die Berechung soll mit einem zusätzlichen Button ermöglicht werden.
        /// Die Diese wird auch für die CRs/Ex-Sicherheit gebraucht.
        /// Da revision2 mit er berechnung und SIL/Ex-Funktionen abhängig ist, dürfen die Felder hier nicht dargestellt werden
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Dielektrizitätswert Medium nur bei Schüttgut u. Medium Granulate /<1,5 sichtbar")]
        [UsedVariables("MediumType,ApplicationTypeSolids,MediumSolids")]
        [UsedFunctions("IsFlexRevision3,IsNotSIL")]
        public bool EndOfProbeErConfig_ErVisible(DtmMethodArgument arg)
        {
            bool visible = false;

            // The Er field is shown only for solids (MediumType 1) on devices other than Flex
            // revision 3.
            if (arg.Variables.GetVariable("MediumType").ValueInt == 1 && !this.IsFlexRevision3(arg))
            {
                // ApplicationTypeSolids 2 is the demonstration application (see
                // DemonstrationNoteVisible), and SIL also hides the field.
                if (arg.Variables.GetVariable("ApplicationTypeSolids").ValueInt != 2 && this.IsNotSIL(arg))
                {

                    // Of the solids media, only MediumSolids 2 shows the Er field.
                    if (arg.Variables.GetVariable("MediumSolids").ValueInt == 2)
                        visible = true;
                }
            }
            return visible;
        }
        /// <summary>
        /// Der Button zur Berechnung des Dk-Wertes bei Anwendung Schüttgut/Medium Granulate
        /// Die Diese wird auch für die CRs/Ex-Sicherheit gebraucht.
        /// Da revision2 mit er berechnung und SIL/Ex-Funktionen abhängig ist, dürfen die Felder hier nicht dargestellt werden
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Berechnung Dielektrizitätswert Medium nur bei Schüttgut u. Medium Granulate /<1,5 sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("EndOfProbeErConfig_ErVisible,IsFlexRevision2")]
        public bool CalculateEndOfProbeErConfig_Visible(DtmMethodArgument arg)
        {
           
            // The calculate button additionally requires Flex revision 2 and a live connection, on
            // top of the field being visible.
            return EndOfProbeErConfig_ErVisible(arg) && IsFlexRevision2(arg) && arg.Context.CommunicationPossible;
        }

        /// <summary>
        /// Großhängeförderer MPT_40x12mm_250mm_HT_316L_WHG wird in den Demonstrationsmodus gesetzt. Demoänderungen nur in der 
        /// Datei zur Fertigungskalibrierung möglich.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Notiz für Demonstrationsmode anzeigen")]
        [UsedVariables("MediumType,ApplicationTypeLiquids,ApplicationTypeSolids")]
        [UsedFunctions("")]
        public bool DemonstrationNoteVisible(DtmMethodArgument arg)
        {
            // The note appears for liquids with application 4 or solids with application 2. The
            // two media checks exclude each other.
            bool visible = false;
            //Medium Flüssigkeiten
            if (arg.Variables.GetVariable("MediumType").ValueInt == 0)
            {
                //Anwendung Großhängeförderer
                if (arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == 4)
                    visible = true;

            }

            //Medium Schüttgut
            if (arg.Variables.GetVariable("MediumType").ValueInt == 1)
            {
                //Anwendung Großhängeförderer
                if (arg.Variables.GetVariable("ApplicationTypeSolids").ValueInt == 2)
                    visible = true;

            }
            return visible;

        }

        /// <summary>
        /// bei SIL dürfen die WHG-Einstellungen nicht gewählt werden
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("sichtbar, wenn nicht SIL u. nicht WHG")]
        [UsedVariables("ApprovalWhg")]
        [UsedFunctions("IsSIL")]
        public bool IsNotSILandNotWHG(DtmMethodArgument arg)
        {

            // Either SIL or WHG approval alone disables this, so the result is true only when
            // neither applies.
            bool ReStart = true;

            if (IsSIL(arg))
                ReStart = false;

            if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
                ReStart = false;

            return ReStart;
        }

        /// <summary>
        /// Für Flex (ab Revision 02) Assistent für Lin verfügbar
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("gibt an ob Linearisierugsassistent ausgeführt werden kann")]
        [UsedVariables("LinearisationTypeSel")]
        [UsedFunctions("IsFlex")]
        public override bool LinearizationAssistentAvailable(DtmMethodArgument arg)
        {
            bool available = false;
            // With no context the assistant is reported as unavailable.
            if (arg.Context != null)
            {
                ZalvarenSubDeviceId devID = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                if (IsFlex(devID))
                {
                    // Only LinearisationTypeSel values of 128 and above offer the assistant. Lower
                    // codes never do.
                    if (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt >= 128)
                    {
                        available = true;
                    }
                    // Flex on the ff bus never offers it, whatever the selection, because this
                    // check overrides the result of the previous one.
                    if (devID.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                    {
                        available = false;
                    }
                }
                else
                {
                    if (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt >= 128)
                    {
                        available = true;
                    }
                }
            }
            return available;
        }


        /// <summary>
        /// Einstellbarer Format für die zweite Levelmaster-Wert wird bewegend, falls mehr als eine Messwertübertragung in Modbus-Konfiguration
        /// verwendet wird. Die Besonderheit der Seite ist bei Edit-Button "Konfiguration" die Sichtbarkeit der Liste und der Kontrollfeld auf der Ziel-Gerätewerte-Seite.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Seite Levelmaster: Übertragungsformat für Messwert 2 sichtbar")]
        [UsedVariables("ModbusSettings_LevelmasterNumberOfFloats")]
        [UsedFunctions("")]
        public bool LevelmasterFloat2DecimalPlacesVisible(DtmMethodArgument arg)
        {
            bool visible = false;
            if (arg.Variables.GetVariable("ModbusSettings_LevelmasterNumberOfFloats").ValueInt == 2)
                visible = true;

            return visible;


        }

        /// <summary>
        /// Prüft, ob ein Parameter der Anregungsparameter ist (Approachwidth, Crestheight, Crestlength, Crestwidth, HumpHeight, NotchAngle, Slope, ThroatLength, ThroatWidth) 
        /// und gibt entsprechend true oder false zurück.
        /// Bei True ist die Sichtbarkeit für den Parameter gegeben und dieser wird angezeigt.
        /// </summary>
        /// <param name="arg">Context (local): Gerätetypspezifischer Kontext
        /// FlowOpenChannelType: OpenChannel (Zahl), der die Art des Messstroms angibt (z.B. V, CV, Cipolletti, Epler, ...).
        /// DeviceUnit: Einheit der Geräte.
        /// </param>
        /// <returns>true, wenn FlowOpenChannelType ein bekannter Anregungsparameter ist</returns>
        [DtmFunctionAttribute("Sichtbarkeit für FlowMcertApproachWidth ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public bool FlowMcertApproachWidthVisible(DtmMethodArgument arg)
        {
            // The nine FlowMcert*Visible methods differ only in the parameter name searched for.
            // Each rebuilds the parameter list on every call, and a name match is case-sensitive.
            int channelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            // The unit name is taken from the device's unit table, so the same DeviceUnit code can
            // yield a different list under another table selection.
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string deviceUnit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            McertParameter[] parms = McertDefinitions.GetParameterList(channelType, deviceUnit);
            for (int i = 0; i < parms.Length; i++)
            {
                if (parms[i].Name == "ApproachWidth")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prüft ob der Anregungsparameter CrestHeight der Menge der von der aktuellen Anregung erwarteten Parameter enthalten ist und gibt true oder false zurück.
        /// Bei true wird der Parameter angezeigt, bei false nicht.
        /// </summary>
        /// <param name="arg">Context (local): Gerätetypspezifischer Kontext
        /// FlowOpenChannelType: OpenChannel (Zahl), der die Art des Messstroms angibt (z.B. V, CV, Cipolletti, Epler, ...).
        /// DeviceUnit: Einheit der Geräte.
        /// </param>
        /// <returns>true, wenn CrestHeight zu den Anregungsparameter gehört, sonst false</returns>
        [DtmFunctionAttribute("Sichtbarkeit für FlowMcertCrestHeight ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public bool FlowMcertCrestHeightVisible(DtmMethodArgument arg)
        {
            int channelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string deviceUnit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            McertParameter[] parms = McertDefinitions.GetParameterList(channelType, deviceUnit);
            for (int i = 0; i < parms.Length; i++)
            {
                if (parms[i].Name == "CrestHeight")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prüft ob der Anregungsparameter CrestLength der Menge der von der aktuellen Anregung erwarteten Parameter enthalten ist und gibt true oder false zurück.
        /// Bei true wird der Parameter angezeigt, bei false nicht.
        /// </summary>
        /// <param name="arg">Context (local): Gerätetypspezifischer Kontext
        /// FlowOpenChannelType: OpenChannel (Zahl), der die Art des Messstroms angibt (z.B. V, CV, Cipolletti, Epler, ...).
        /// DeviceUnit: Einheit der Geräte.
        /// </param>
        /// <returns>true, wenn CrestLength zu den Anregungsparameter gehört, sonst false</returns>
        [DtmFunctionAttribute("Sichtbarkeit für FlowMcertCrestLength ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public bool FlowMcertCrestLengthVisible(DtmMethodArgument arg)
        {
            int channelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string deviceUnit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            McertParameter[] parms = McertDefinitions.GetParameterList(channelType, deviceUnit);
            for (int i = 0; i < parms.Length; i++)
            {
                if (parms[i].Name == "CrestLength")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prüft ob der Anregungsparameter CrestWidth der Menge der von der aktuellen Anregung erwarteten Parameter enthalten ist und gibt true oder false zurück.
        /// Bei true wird der Parameter angezeigt, bei false nicht.
        /// </summary>
        /// <param name="arg">Context (local): Gerätetypspezifischer Kontext
        /// FlowOpenChannelType: OpenChannel (Zahl), der die Art des Messstroms angibt (z.B. V, CV, Cipolletti, Epler, ...).
        /// DeviceUnit: Einheit der Geräte.
        /// </param>
        /// <returns>true, wenn Crestwidth zu den Anregungsparameter gehört, sonst false</returns>
        [DtmFunctionAttribute("Sichtbarkeit für FlowMcertCrestWidth ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public bool FlowMcertCrestWidthVisible(DtmMethodArgument arg)
        {
            int channelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string deviceUnit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            McertParameter[] parms = McertDefinitions.GetParameterList(channelType, deviceUnit);
            for (int i = 0; i < parms.Length; i++)
            {
                if (parms[i].Name == "CrestWidth")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prüft ob der Anregungsparameter HumpHeight der Menge der von der aktuellen Anregung erwarteten Parameter enthalten ist und gibt true oder false zurück.
        /// Bei true wird der Parameter angezeigt, bei false nicht.
        /// </summary>
        /// <param name="arg">Context (local): Gerätetypspezifischer Kontext
        /// FlowOpenChannelType: OpenChannel (Zahl), der die Art des Messstroms angibt (z.B. V, CV, Cipolletti, Epler, ...).
        /// DeviceUnit: Einheit der Geräte.
        /// </param>
        /// <returns>true, wenn HumpHeight zu den Anregungsparameter gehört, sonst false</returns>
        [DtmFunctionAttribute("Sichtbarkeit für FlowMcertHumpHeight ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public bool FlowMcertHumpHeightVisible(DtmMethodArgument arg)
        {
            int channelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string deviceUnit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            McertParameter[] parms = McertDefinitions.GetParameterList(channelType, deviceUnit);
            for (int i = 0; i < parms.Length; i++)
            {
                if (parms[i].Name == "HumpHeight")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prüft ob der Anregungsparameter NotchAngle der Menge der von der aktuellen Anregung erwarteten Parameter enthalten ist und gibt true oder false zurück.
        /// Bei true wird der Parameter angezeigt, bei false nicht.
        /// </summary>
        /// <param name="arg">Context (local): Gerätetypspezifischer Kontext
        /// FlowOpenChannelType: OpenChannel (Zahl), der die Art des Messstroms angibt (z.B. V, CV, Cipolletti, Epler, ...).
        /// DeviceUnit: Einheit der Geräte.
        /// </param>
        /// <returns>true, wenn NotchAngle zu den Anregungsparameter gehört, sonst false</returns>
        [DtmFunctionAttribute("Sichtbarkeit für FlowMcertNotchAngle ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public bool FlowMcertNotchAngleVisible(DtmMethodArgument arg)
        {
            int channelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string deviceUnit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            McertParameter[] parms = McertDefinitions.GetParameterList(channelType, deviceUnit);
            for (int i = 0; i < parms.Length; i++)
            {
                if (parms[i].Name == "NotchAngle")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prüft ob der Anregungsparameter Slope der Menge der von der aktuellen Anregung erwarteten Parameter enthalten ist und gibt true oder false zurück.
        /// Bei true wird der Parameter angezeigt, bei false nicht.
        /// </summary>
        /// <param name="arg">Context (local): Gerätetypspezifischer Kontext
        /// FlowOpenChannelType: OpenChannel (Zahl), der die Art des Messstroms angibt (z.B. V, CV, Cipolletti, Epler, ...).
        /// DeviceUnit: Einheit der Geräte.
        /// </param>
        /// <returns>true, wenn Slope zu den Anregungsparameter gehört, sonst false</returns>
        [DtmFunctionAttribute("Sichtbarkeit für FlowMcertSlope ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public bool FlowMcertSlopeVisible(DtmMethodArgument arg)
        {
            int channelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string deviceUnit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            McertParameter[] parms = McertDefinitions.GetParameterList(channelType, deviceUnit);
            for (int i = 0; i < parms.Length; i++)
            {
                if (parms[i].Name == "Slope")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prüft ob der Anregungsparameter ThroatLength der Menge der von der aktuellen Anregung erwarteten Parameter enthalten ist und gibt true oder false zurück.
        /// Bei true wird der Parameter angezeigt, bei false nicht.
        /// </summary>
        /// <param name="arg">Context (local): Gerätetypspezifischer Kontext
        /// FlowOpenChannelType: OpenChannel (Zahl), der die Art des Messstroms angibt (z.B. V, CV, Cipolletti, Epler, ...).
        /// DeviceUnit: Einheit der Geräte.
        /// </param>
        /// <returns>true, wenn ThroatLength zu den Anregungsparameter gehört, sonst false</returns>
        [DtmFunctionAttribute("Sichtbarkeit für FlowMcertThroatLength ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public bool FlowMcertThroatLengthVisible(DtmMethodArgument arg)
        {
            int channelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string deviceUnit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            McertParameter[] parms = McertDefinitions.GetParameterList(channelType, deviceUnit);
            for (int i = 0; i < parms.Length; i++)
            {
                if (parms[i].Name == "ThroatLength")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prüft ob der Anregungsparameter ThroatWidth der Menge der von der aktuellen Anregung erwarteten Parameter enthalten ist und gibt true oder false zurück.
        /// Bei true wird der Parameter angezeigt, bei false nicht.
        /// </summary>
        /// <param name="arg">Context (local): Gerätetypspezifischer Kontext
        /// FlowOpenChannelType: OpenChannel (Zahl), der die Art des Messstroms angibt (z.B. V, CV, Cipolletti, Epler, ...).
        /// DeviceUnit: Einheit der Geräte.
        /// </param>
        /// <returns>true, wenn ThroatWidth zu den Anregungsparameter gehört, sonst false</returns>
        [DtmFunctionAttribute("Sichtbarkeit für FlowMcertThroatWidth ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public bool FlowMcertThroatWidthVisible(DtmMethodArgument arg)
        {
            int channelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string deviceUnit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            McertParameter[] parms = McertDefinitions.GetParameterList(channelType, deviceUnit);
            for (int i = 0; i < parms.Length; i++)
            {
                if (parms[i].Name == "ThroatWidth")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Auswahl des Simulationswertes nur sichtbar, wenn keine Simulation aktiv ist
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("gibt an ob Simulation läuft")]
        [UsedVariables("")]
        [UsedFunctions("GetParNameSimulationEnableValues")]
        public override bool SimulationMeasuredValueSelectionVisible(DtmMethodArgument arg)
        {
            // The selection is shown only while no simulation is active, which
            // GetActiveSimulationName signals by returning null.
            return (this.GetActiveSimulationName(arg) == null);
        }

        /// <summary>
        /// OverlappedGasPhaseEnabled
        /// Das Kontrollkästchen "Überlagerte Gasphase" muss immer ausgeschaltet sein, wenn der Sondentyp Koaxialsonde mit Referenz und die 
        /// Anwendung Trennschicht ausgewählt wird.
        /// Die  Demowarnung muss immer ausgeschaltet sein, ausser beim Großhängeförderer.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true wenn Wert beeinflussbar ist, andererseit false</returns>
        [DtmFunctionAttribute("Fix auf Nein, wenn ein bestimmter Sondentyp 'Coax_dia_42x16mm_HT_Ref' und Anwendung Trennschicht")]
        [UsedVariables("ApplicationTypeLiquids")]
        [UsedFunctions("ProbeTypeCoaxRef,ProbeTypeCableRef,ApplicationNotLocked")]
        public bool OverlappedGasPhaseEnabled(DtmMethodArgument arg)
        {
            bool enabled = true;

            // Coax with reference disables the gas-phase option for liquid applications 2 and 3.
            // Cable/rod with reference disables it only for 3.
            if (ProbeTypeCoaxRef(arg))
            {
                if (arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == 2 || arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == 3)
                    enabled = false;
            }

            if (ProbeTypeCableRef(arg))
            {
                if (arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == 3)
                    enabled = false;
            }

          
                // This applies to every probe type: whenever the application is locked, the option
                // is locked too.
                if (!ApplicationNotLocked(arg))
                    enabled = false;
            
            return enabled;

        }

        /// <summary>
        /// Mit dem neuen Button Sondenlänge bestimmen soll die Sondenlänge auf Knopfdruck k.a.T.a.N eingestellt werden. Hierfür muss die Sonde nicht bedeckt oder nass sein. Ausschlaggebend ist, dass die neue Sondenlänge bei Eingabe kleiner als die aktuelle Sondenlänge ist. Der Button ist auch nur verfügbar, wenn ein Gerät angebunden ist, Anwendung und Sondentyp gewählt sind.
        /// </summary>
        /// <param name="arg"> 
        /// ProbeLenCalcAuto: Modus zur automatischen Sondenlängenerkennung (Zahl)
        /// Der parameter beschreibt, ob automatisches Anlernen erlaubt ist.
        /// False, falls nicht und anders herum falls automatisches Anlernen erlaubt ist.
        /// </param>
        /// <returns>True wenn eine Online-Schnittstelle verwendet wird und ProbeLenCalcAuto = 1,
        /// anderenfalls False</returns>
        [DtmFunctionAttribute("Knopf für Sondenlänge automatisch bestimmen freigeben")]
        [UsedVariables("ProbeLenCalcAuto")]
        [UsedFunctions("IsOnline")]
        public bool ProbeLenCalcAutoEnabled(DtmMethodArgument arg)
        {
            bool enable = false;

            // Both conditions are needed, and the button stays disabled offline even when
            // ProbeLenCalcAuto is 1.
            if (IsOnline(arg) && arg.Variables.GetVariable("ProbeLenCalcAuto").ValueInt == 1)
            {
                enable = true;
            }

            return enable;

        }

        /// <summary>
        /// Einige ausgewählte Sondentypen müssen vorparametriert werden und dürfen nicht durch den Anwender verändert werden.Alle anderen 
        /// Sondentypen können verändert werden. Somit sind nur diese aufgekenzziechnte Felder und Listen nicht beeinflussbar.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Bei speziellen Sondentypen darf das Medium nicht verändert werden")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("ApplicationNotLocked")]
        public bool MediumNotLocked(DtmMethodArgument arg)
        {
            bool enabled = true;


            // The medium is locked whenever the application is locked. The probe list below can
            // only lock it further, never unlock it.
            enabled = ApplicationNotLocked(arg);

            // The probe-type lock applies only in assistant mode. Outside the assistant, only the
            // application lock decides.
            if (arg.AssistantMode)
            {
                InstanceVariable probeType = arg.Variables.GetVariable("ProbeFlex_Type");
                // If ProbeFlex_Type is missing, for example on Puls devices, the probe list is
                // skipped.
                if (probeType != null)
                {
                    switch (probeType.ValueInt)
                    {
                        case 0: //ProbeFlex_Rod_8mm_HT_316L
                        case 4: //ProbeFlex_Rod_16mm_HT_316L
                        case 6: //ProbeFlex_Rod_16mm_HT_316L_Ref_Rod_16mm_HT_316L_Ref   

                        case 100: // ProbeFlex_Cable_8mm_HT_316Ti_CW  
                        case 101: // ProbeFlex_Cable_8mm_HT_316Ti_CW_High  
                        case 104: //  ProbeFlex_Cable_8mm_HT_PUR_Ref_Cable_8mm_HT_316L_Ref  
                        case 105: // ProbeFlex_Cable_8mm_HT_PUR_Ref_Cable_8mm_HT_316L_Ref_High   
                        case 106: // ProbeFlex_Cable_8mm_SP_Ref  
                        case 107: //  ProbeFlex_Cable_8mm_SP_Ref_CW  
                        case 110: // ProbeFlex_Cable_10mm_HT_Ref_Cable_10mm_HT_316L_Ref  
                        case 111: // ProbeFlex_Cable_10mm_HT_Ref_** Cable_10mm_HT_316L_Ref_CW  

                        case 112: // ProbeFlex_Cable_12mm_HT_316Ti_CW  
                        case 114: //  ProbeFlex_Mining_10mm_PUR_Ref_Cable_10mm_HT_316L_Ref  
                        case 115: // ProbeFlex_Mining_10mm_PUR_Ref_Cable_10mm_HT_316L_Ref_CW  
                        case 116: // ProbeFlex_Cable_8mm_PUR_PA_Ref_Cable_8mm_HT_316L_Ref  
                        case 117: //  ProbeFlex_Cable_8mm_PUR_PA_Ref_Cable_8mm_HT_316L_Ref_CW  
                            enabled = false;
                            break;
                    }
                }
            }
            return enabled;

        }

        /// <summary>
        /// Liste für HartVariable (PV) enablen, wenn mehr als ein Eintrag verfügbar ist
        /// und Onlinebetrieb die Variable nicht SIL gelockt ist.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Liste Enablen, wenn mehr als ein Eintrag verfügbar ist")]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions("IsInterfaceApp")]
        public bool DeviceVariableCodeForPVEnabled(DtmMethodArgument arg)
        {

            bool visible = true;

            // SIL is detected by comparing the string value with "1", not by reading an integer
            // value.
            bool bRes = arg.Variables.GetVariable("ApprovalSil").ValueStr == "1";

            // For interface applications the list stays enabled even under SIL or in the
            // assistant.
            if (!IsInterfaceApp(arg))
            {
                if (arg.AssistantMode || bRes)
                {
                    visible = false;
                }
            }

            return visible;



        }

        /// <summary>
        /// Bei Durchflussmessung sind im Inbetriebnahme-Assistent die Einheit, Min.- und Max.-Wert auf der Seite "Skalierung" nicht editierbar bzw. ausgeblendet,
        /// falls entweder ein nicht mit McertIntegration unterstützbare Einheit vorliegt, oder ein nicht mit McertIntegration unterstützter Anregungsparameter verwendet wird.
        /// Grund: Die korrekte Berechnung des Anregungsparameters theta (Einheit McERT) überprüft wird.
        /// </summary>
        /// <param name="arg">Antrieb zur Durchflussmessung, Einheit, Anregungsparameter</param>
        /// <returns>True: Wert editierbar, entweder keine Durchflussmessung, oder ausreichend McertIntegrationsunterstützung vorhanden. False: Wert nicht editierbar</returns>
        [DtmFunctionAttribute("Editierbarkeit der Einheit bei Durchflussmessung auf Seite Skalierung im Inbetriebnahmeassistent")]
        [UsedVariables("FlowOpenChannelTypePreselection")]
        [UsedFunctions("")]
        public bool FlowScaleUnitEnabled(DtmMethodArgument arg)
        {
            bool enabled = true;
            int channelType = arg.Variables.GetVariable("FlowOpenChannelTypePreselection").ValueInt;
            // Channel preselections 3 and 4 lock the unit. Preselection 4 locks both the unit and
            // min/max (see FlowScaleMinMaxEnabled).
            if (channelType == 3 || channelType == 4) //Trapez oder Parabel
                enabled = false;
            return enabled;
        }

        /// <summary>
        /// Bei Durchflussmessung sind im Inbetriebnahme-Assistent die Einheit, Min.- und Max.-Wert auf der Seite "Skalierung" nicht editierbar bzw. ausgeblendet,
        /// falls entweder ein nicht mit McertIntegration unterstützbare Einheit vorliegt, oder ein nicht mit McertIntegration unterstützter Anregungsparameter verwendet wird.
        /// Grund: Die korrekte Berechnung des Anregungsparameters theta (Einheit McERT) überprüft wird.
        /// </summary>
        /// <param name="arg">Antrieb zur Durchflussmessung, Einheit, Anregungsparameter</param>
        /// <returns>True: Wert editierbar, entweder keine Durchflussmessung, oder ausreichend McertIntegrationsunterstützung vorhanden. False: Wert nicht editierbar</returns>
        [DtmFunctionAttribute("Editierbarkeit des Min.-/Max. Wertes bei Durchflussmessung auf Seite Skalierung im Inbetriebnahmeassistent")]
        [UsedVariables("FlowOpenChannelTypePreselection")]
        [UsedFunctions("")]
        public bool FlowScaleMinMaxEnabled(DtmMethodArgument arg)
        {
            bool enabled = true;
            int channelType = arg.Variables.GetVariable("FlowOpenChannelTypePreselection").ValueInt;
            // Preselections 2 and 4 lock min/max, and preselection 3 leaves min/max editable while
            // its unit is locked.
            if (channelType == 2 || channelType == 4) //Halber Kreis oder Parabel
                enabled = false;
            return enabled;
        }

        /// <summary>
        /// Sondentyp Koaxialsonden
        /// </summary>
        /// <param name="arg">wenn  eine Koaxialsonde ausgewählt wird, ist diese Funktion true</param>
        /// <returns></returns>
        [DtmFunctionAttribute("Sondentyp Koaxialsonden")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public bool ProbeTypeCoax(DtmMethodArgument arg)
        {
            bool enabled = false;
            InstanceVariable probetype = arg.Variables.GetVariable("ProbeFlex_Type");
            if (probetype != null)
            {
                switch (probetype.ValueInt)
                {
                    // The plain coax codes are 200, 201, 202 and 204. Code 203 is coax with
                    // reference and is counted only by ProbeTypeCoaxRef, so the two checks never
                    // overlap.
                    case 200:
                    case 201:
                    case 202:
                    case 204:
                        enabled = true;
                        break;
                }
            }
            return enabled;
        }
        /// <summary>
        /// Sondentyp Koaxialsonden mit Referenz
        /// </summary>
        /// <param name="arg">wenn  eine Koaxialsonde mit Referenz ausgewählt wird, ist diese Funktion true</param>
        /// <returns></returns>
        [DtmFunctionAttribute("Sondentyp Koaxialsonden mit Referenz")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public bool ProbeTypeCoaxRef(DtmMethodArgument arg)
        {
            InstanceVariable probetype;
            bool enabled = false;
            probetype = arg.Variables.GetVariable("ProbeFlex_Type");
            if (probetype != null)
            {
                switch (probetype.ValueInt)
                {

                    case 203:

                        enabled = true;
                        break;

                }
            }

            return enabled;
        }


        /// <summary>
        /// Sondentyp Seilsonden mit Zentriergewichten
        /// </summary>
        /// <param name="arg">wenn  eine Seilsonde mit Zentriergewichten ausgewählt wird, ist diese Funktion true</param>
        /// <returns></returns>
        [DtmFunctionAttribute("Sondentyp Seilsonden mit Zentriergewichten")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public bool ProbeTypeCableCw(DtmMethodArgument arg)
        {
            InstanceVariable probetype;
            bool enabled = false;
            probetype = arg.Variables.GetVariable("ProbeFlex_Type");
            if (probetype != null)
            {
                switch (probetype.ValueInt)
                {
                    // Only 100 and 107 count here. Codes 111, 115 and 117 also end in _CW but are
                    // not included.
                    case 100:   //ProbeFlex_Cable_8mm_HT_316Ti_CW:
                    case 107:     //ProbeFlex_Cable_8mm_SP_Ref_CW
                        enabled = true;
                        break;

                }
            }

            return enabled;
        }

        /// <summary>
        /// Sondentyp Stab-/Seilsonden mit Referenz
        /// </summary>
        /// <param name="arg">wenn  eine Stab- oder Seilsonde mit Referenz ausgewählt wird, ist diese Funktion true</param>
        /// <returns></returns>
        [DtmFunctionAttribute("Sondentyp Stab/Seilsonden mit Referenz")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public bool ProbeTypeCableRef(DtmMethodArgument arg)
        {
            InstanceVariable probetype;
            bool enabled = false;
            probetype = arg.Variables.GetVariable("ProbeFlex_Type");
            if (probetype != null)
            {
                switch (probetype.ValueInt)
                {
                    // Code 6 is a rod probe but is grouped with the cable-with-reference types, so
                    // the Er logic treats them alike.
                    case 6:   //ProbeFlex_RodRef_16mm_316L: Stabsonde
                    case 104: // ProbeFlex_Cable_8mm_HT_PUR_Ref  
                    case 105: // ProbeFlex_Cable_8mm_HT_PUR_Ref_High  
                    case 110: // ProbeFlex_Cable_10mm_HT_Ref  
                    case 111: // ProbeFlex_Cable_10mm_HT_Ref_CW  

                        enabled = true;
                        break;

                }
            }

            return enabled;
        }

        /// <summary>
        /// Sondentyp Beschichtete Sonden Food/Pharma
        /// </summary>
        /// <param name="arg">wenn eine der folgenden Sonden ausgewählt wird, ist ist diese Funktion true :
        /// ProbeFlex_Rod_16mm_HT_316L_Coated, ProbeFlex_RodCoated_8mm_HT_316L</param>
        /// <returns></returns>
        [DtmFunctionAttribute("Sondentyp Beschichtete Sonden Food/Pharma")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public bool ProbeTypeCoated(DtmMethodArgument arg)
        {
            InstanceVariable probetype;
            bool enabled = false;

            probetype = arg.Variables.GetVariable("ProbeFlex_Type");

            if (probetype != null)
            {
                switch (probetype.ValueInt)
                {
                    // These codes overlap none of the other probe classifications in this file.
                    case 2:    //ProbeFlex_Rod_16mm_HT_316L_Coated
                    case 113:    //ProbeFlex_RodCoated_8mm_HT_316L
                        enabled = true;
                        break;


                }
            }


            return enabled;
        }

        /// <summary>
        /// Sondentyp Beschichtete Schüttgutsonden
        /// ProbeFlex_Mining_10mm_PUR_Ref_Cable_10mm_HT_316L_Ref_CW
        /// ProbeFlex_Cable_8mm_PUR_PA_Ref_Cable_8mm_HT_316L_Ref
        /// </summary>
        /// <param name="arg">wenn einer der oben genannten Sonden ausgewählt wird, ist ist diese Funktion true</param>
        /// <returns></returns>
        [DtmFunctionAttribute("Sondentyp Beschichtete Schüttgutsonden")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public bool ProbeTypeCableCoated(DtmMethodArgument arg)
        {
            InstanceVariable probetype;

            bool enabled = false;

            probetype = arg.Variables.GetVariable("ProbeFlex_Type");

            if (probetype != null)
            {
                switch (probetype.ValueInt)
                {
                    // Codes 115 and 116 are also in MediumNotLocked's list, so these probes lock
                    // the medium in the assistant.
                    case 115:    //ProbeFlex_Mining_10mm_PUR_Ref_Cable_10mm_HT_316L_Ref_CW
                    case 116:    //ProbeFlex_Cable_8mm_PUR_PA_Ref_Cable_8mm_HT_316L_Ref
                        enabled = true;
                        break;


                }
            }


            return enabled;
        }

        /// <summary>
        /// Defaultwert abhängig von der DeviceTypeId setzen
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Defaultwert abhängig von der DeviceTypeId setzen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string DefaultApprovalSil(DtmMethodArgument arg)
        {
            string value = "0";

            // Only DeviceTypeId "31181" defaults to SIL "1". Every other type, including an empty
            // id, defaults to "0".
            if (arg.Context.DeviceTypeId == "31181") value = "1";

            return value;
        }
        #endregion

        #region SonderfunktionenMethodenAufrufeServiceFunktionen
        /// <summary>
        /// Übernahme der vom Sensor ermittelten Sondenlänge.
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="messageData"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("")]
        [UsedVariables("ProbeFlex_Length")]
        [UsedFunctions("")]
        public bool SaveProbeFlexLength(DtmMethodArgument arg, string messageData)
        {
            bool Ok = false;

            // Only Flex devices accept the length. An empty reply returns false and leaves
            // ProbeFlex_Length unchanged.
            if (IsFlex(arg.Context.DeviceTypeId) && messageData != "")
            {
                // The string is stored without parsing or range checks. Any check on its format is
                // left to the variable itself.
                arg.Variables.GetVariable("ProbeFlex_Length").ValueStr = messageData;
                // The length is marked as changed offline so that it is later written to the
                // device like a user entry.
                arg.Variables.GetVariable("ProbeFlex_Length").SetOfflineChanged();

                Ok = true;
            }
            return Ok;
        }

        /// <summary>
        /// Rücklesung des Benutzerseitig definierten Er-Wertes vom Sensor.
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="messageData"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("")]
        [UsedVariables("EndOfProbeErConfig_Er")]
        [UsedFunctions("IsFlex")]
        public bool ServiceCallbackERCalculate(DtmMethodArgument arg, string messageData)
        {
            bool Ok = false;


            // A reply with an empty message is ignored and returns false. A reply that is not
            // well-formed XML makes LoadXml throw before any variable is touched, so nothing is
            // half written.
            if (IsFlex(arg.Context.DeviceTypeId) && messageData != "")
            {
                XmlDocument doc = new XmlDocument();
                // With the resolver set to null, LoadXml fetches no external DTD or entity
                // referenced in the message, so parsing the reply needs no file or network access.
                doc.XmlResolver = null;

                doc.LoadXml(messageData);

                // Only a reply whose root carries ermode="erwrite" changes any value. Any other
                // mode leaves all variables untouched and returns false.
                if (doc.DocumentElement.GetAttribute("ermode") == "erwrite")
                {
                    // The application attribute picks the target. "interface" writes ERValue, and
                    // every other value, including a missing attribute, writes
                    // EndOfProbeErConfig_Er.
                    if (doc.DocumentElement.GetAttribute("application") == "interface")
                    {
                        // The value is copied as a string exactly as sent. A missing ervalue
                        // attribute gives an empty string, because GetAttribute returns "" rather
                        // than null.
                        arg.Variables.GetVariable("ERValue").ValueStr = doc.DocumentElement.GetAttribute("ervalue");
                        // Marking the value OfflineChanged flags it as a local change that still
                        // has to be written back to the device.
                        arg.Variables.GetVariable("ERValue").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                    }
                    else
                    {
                        // EndOfProbeErConfig_Er is checked for null before use because some device
                        // types do not define it. ERValue on the interface branch has no such
                        // check.
                        if (arg.Variables.GetVariable("EndOfProbeErConfig_Er") != null)
                        {
                            arg.Variables.GetVariable("EndOfProbeErConfig_Er").ValueStr = doc.DocumentElement.GetAttribute("ervalue");
                            arg.Variables.GetVariable("EndOfProbeErConfig_Er").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                        }
                    }
                    //Hier muss sicher gestellt werden, dass der Wert auf der Gerätebedienung mit berücksichtigt wird
                    arg.Variables.Persistent = 0;
                    Ok = true;
                }


            }
            return Ok;
        }

        /// <summary>
        /// Parameteranpassung (für neue Parameter)
        /// </summary>
        [DtmFunctionAttribute("Parameteranpassung (für neue Parameter)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override void ParameterInitCustomization(DtmContext context,
                                                        InstanceVariables devData,
                                                        Parameters parList)
        {


        }

        /// <summary>
        /// Liste der Variablen, die bei der Simulation verwendet werden
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("SimulationValuesList,IsFlex")]
        string[] DynVariablesListForSimulation(DtmMethodArgument arg)
        {
            // Names are collected in order: the dynamic items first, then the fixed enable/value
            // names.
            ArrayList tmpView = new ArrayList();

            // IsPuls and IsFlex are tested separately and both results are appended. A type that
            // matched both would get the SimulationValuesList names twice.
            if (IsPuls(arg.Context.DeviceTypeId))
            {
                SimulationItem[] dynList = SimulationValuesList(arg);
                foreach (SimulationItem it in dynList)
                {
                    tmpView.Add(it.Name);
                }

                // Puls devices have a single measured value, so they get one percent/physical pair
                // of enable and value variables.
                tmpView.Add("SimulationPercent_Enable");
                tmpView.Add("SimulationPercent_Value");
                tmpView.Add("SimulationPhysical_Enable");
                tmpView.Add("SimulationPhysical_Value");
            }

            if (IsFlex(arg.Context.DeviceTypeId))
            {
                SimulationItem[] dynList = SimulationValuesList(arg);
                foreach (SimulationItem it in dynList)
                {
                    tmpView.Add(it.Name);
                }

                // Flex devices simulate level and interface independently. Each has
                // linearised-percent, percent and physical pairs, giving 12 fixed names in
                // addition to the list items.
                tmpView.Add("Level_SimulationLinPercent_Enable");
                tmpView.Add("Level_SimulationLinPercent_Value");
                tmpView.Add("Level_SimulationPercent_Enable");
                tmpView.Add("Level_SimulationPercent_Value");
                tmpView.Add("Level_SimulationPhysical_Enable");
                tmpView.Add("Level_SimulationPhysical_Value");

                tmpView.Add("Interface_SimulationLinPercent_Enable");
                tmpView.Add("Interface_SimulationLinPercent_Value");
                tmpView.Add("Interface_SimulationPercent_Enable");
                tmpView.Add("Interface_SimulationPercent_Value");
                tmpView.Add("Interface_SimulationPhysical_Enable");
                tmpView.Add("Interface_SimulationPhysical_Value");
            }

            // A device that is neither Puls nor Flex gets an empty array, never null.
            return (string[])tmpView.ToArray(typeof(string));
        }



        #endregion
    }
}
