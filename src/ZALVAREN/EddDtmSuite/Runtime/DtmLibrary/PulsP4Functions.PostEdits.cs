/*
 * Supplies this device type's visibility predicates, its page-build (pre-edit) handlers and its
 * post-edit recalculations. Every method takes a DtmMethodArgument, and its Variables collection,
 * addressed by variable name, is the only state the methods share. The predicates decide from the
 * bus type, decoded from Context.DeviceTypeId, or from device variables such as the firmware
 * version and medium type, and some combine other predicates. Pre-edit handlers fill defaults when
 * a page is built but keep a choice that is already valid. Post-edit handlers run after a
 * parameter change and overwrite dependent variables: the open channel type after a group change,
 * display layout rows after a count change, and simulation values seeded from the selected
 * measured value.
 */
using System;
using System.Runtime.InteropServices;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;
using ZALVAREN.EddDtmSuite.Runtime.Communication;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class PulsP4Functions : P3FmcwFunctions
    {

        #region Funktionen für den Gerätetyp

        /// <summary>
        /// Returns true without reading the firmware for the PROFINET, PROFINET over APL, MTP and
        /// MTP over APL bus variants. For every other bus type, the composite firmware version
        /// alone decides. The firmware variable is only read when the switch falls through, so
        /// those four buses never touch FirmwareVersion here.
        /// </summary>
        [DtmFunction("Unterstützt die Anwendungen Standrohr u. Bypass und das Auslesen mehrer gleichzeitig anstehender Fehler")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("ProfinetVisible")]
        public bool FirmwareVersion12Supported(DtmMethodArgument arg)
        {
            // This is an inclusive lower bound: a composite equal to this constant returns true,
            // and a composite one below it returns false.
            const int Version = 1020001;
            // The bus type is decoded from the device type id in the context, not from a device
            // variable, so this check does not depend on BusTypeId.
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (subDevice.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.profinet:
                case ZalvarenSubDeviceId.BusTypes.pnApl:
                case ZalvarenSubDeviceId.BusTypes.mtp:
                case ZalvarenSubDeviceId.BusTypes.mtpApl:
                    return true;
            }
            // FirmwareVersion is read as an integer and wrapped in DeviceVersionInfo. Only its
            // Composite value takes part in the comparison.
            DeviceVersionInfo deviceVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
            return deviceVersion.Composite >= Version;
        }

        /// <summary>
        /// Has the same shape as FirmwareVersion12Supported but the opposite result for the
        /// PROFINET/MTP family: those four bus types always get false. The check curve is therefore
        /// only offered on other buses whose composite firmware is at least this method's
        /// threshold.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        public bool SilFunctionCheckCurveSupported(DtmMethodArgument arg)
        {
            const int Version = 1030001;
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (subDevice.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.profinet:
                case ZalvarenSubDeviceId.BusTypes.pnApl:
                case ZalvarenSubDeviceId.BusTypes.mtp:
                case ZalvarenSubDeviceId.BusTypes.mtpApl:
                    return false;
            }
            DeviceVersionInfo deviceVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
            return deviceVersion.Composite >= Version;
        }

        /// <summary>
        /// Identical to FirmwareVersion12Supported except for the higher threshold. The
        /// PROFINET/MTP family is always true, and other buses need a composite at or above
        /// 1040001.
        /// </summary>
        [DtmFunction("Funktionen, die erst ab der Version 1.4.0.1 unterstützt werden")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        public bool FirmwareVersion14Supported(DtmMethodArgument arg)
        {
            const int Version = 1040001;
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (subDevice.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.profinet:
                case ZalvarenSubDeviceId.BusTypes.pnApl:
                case ZalvarenSubDeviceId.BusTypes.mtp:
                case ZalvarenSubDeviceId.BusTypes.mtpApl:
                    return true;
            }
            DeviceVersionInfo deviceVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
            return deviceVersion.Composite >= Version;
        }

        /// <summary>
        /// Reads BusTypeId from the device variables instead of decoding DeviceTypeId like the
        /// firmware checks do. The result is true for every value except 7 and 2, so BusTypeId 7
        /// gives false and BusTypeId 5 gives true.
        /// </summary>
        [DtmFunction("Seite Energieversorgung ist bei Profinet nicht sichtbar")]
        [UsedVariables("BusTypeId")]
        [UsedFunctions("")]
        public bool PowerSupplyModeVisible(DtmMethodArgument arg)
        {
            return  (arg.Variables.GetVariable("BusTypeId").ValueInt != 7          && // Variante Profinet
                     arg.Variables.GetVariable("BusTypeId").ValueInt != 2);           // Variante DerivedMP
        }

        /// <summary>
        /// Shown only when the medium type is 0 and the liquid application type is 5 or 6. Any
        /// other medium type hides it whatever the application type is, because the inner check is
        /// never reached. ApplicationMetalClosedVisible tests the same condition, so changing one
        /// without the other makes the two pages diverge.
        /// </summary>
        [DtmFunction("Seite Anwendung, Rohrdurchmesser anzeigen")]
        [UsedVariables("Application_MediumType,Application_ApplicationTypeLiquids")]
        [UsedFunctions("")]
        public bool PipeDiameterVisible(DtmMethodArgument arg)
        {
            bool result = false;
            if (arg.Variables.GetVariable("Application_MediumType").ValueInt == 0) // Flüssigkeit
            {
                if (arg.Variables.GetVariable("Application_ApplicationTypeLiquids").ValueInt == 5 || // In metallischem Bypass
                    arg.Variables.GetVariable("Application_ApplicationTypeLiquids").ValueInt == 6)  // In metallischem Standrohr
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Only variant 0 shows the mode-of-operation selection, and every other variant value,
        /// such as 1, hides it.
        /// </summary>
        [DtmFunction("Betriebsart ist nur bei W-Band sichtbar")]
        [UsedVariables("DeviceIdentificationPULSP4_Variant")]
        [UsedFunctions("")]
        public bool ModeOfOperationVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("DeviceIdentificationPULSP4_Variant").ValueInt == 0; // W-Band
        }

        /// <summary>
        /// The page is shown if either of its two contents would be visible. For example, variant 1
        /// with BusTypeId 5 still shows the page, because the power supply mode is visible even
        /// though the mode of operation is not.
        /// </summary>
        [DtmFunction("Seite Betriebsart ist nur sichtbar, wenn Betriebsart oder Spannungsversorgung sichtbar ist")]
        [UsedVariables("")]
        [UsedFunctions("ModeOfOperationVisible,PowerSupplyModeVisible")]
        public bool OperatingModeVisible(DtmMethodArgument arg)
        {
            // The || short-circuits, so PowerSupplyModeVisible is only evaluated when
            // ModeOfOperationVisible returns false.
            return  ModeOfOperationVisible(arg) || PowerSupplyModeVisible(arg);
        }

        /// <summary>
        /// Overrides the base predicate. HartActiveVisible is checked first, and the firmware is
        /// read only when it returns true, so a device without active HART never has
        /// FirmwareVersion consulted. Unlike the FirmwareVersion…Supported checks, there is no bus
        /// type switch here. The threshold 1040000 is inclusive, so a composite of exactly 1040000
        /// already shows the assistant.
        /// </summary>
        [DtmFunction("Assistent HART-Burstmode ist ab Version 1.4.0.0 verfügbar")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("HartActiveVisible")]
        public override bool HartBurstmodeVisible(DtmMethodArgument arg)
        {
            if (this.HartActiveVisible(arg) == true)
            {
                const int Version = 1040000;
                DeviceVersionInfo deviceVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
                return deviceVersion.Composite >= Version;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Tests the same condition as PipeDiameterVisible, with the two OR operands in reverse
        /// order. Medium type 0 combined with application type 5 or 6 gives true, and everything
        /// else gives false.
        /// </summary>
        [DtmFunction("Aktivierung metallisch geschlossener Behälter anzeigen")]
        [UsedVariables("Application_MediumType, Application_ApplicationTypeLiquids")]
        [UsedFunctions("")]
        public bool ApplicationMetalClosedVisible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("Application_MediumType").ValueInt == 0 && // Flüssigkeit
                    (arg.Variables.GetVariable("Application_ApplicationTypeLiquids").ValueInt == 6 ||
                     arg.Variables.GetVariable("Application_ApplicationTypeLiquids").ValueInt == 5));
        }

        /// <summary>
        /// Needs IsHart and a variant of 0 or 1. IsHart is evaluated first, so the variant variable
        /// is not read when it returns false. A HART device with variant 2 hides the option.
        /// </summary>
        [DtmFunction("Sichtbarkeit 'Rauschmittelung bei langsamer Füllstandänderung' (BeatCurveAveraging_BeatCurveAveragingEnabled)")]
        [UsedVariables("DeviceIdentificationPULSP4_Variant")]
        [UsedFunctions("IsHart")]
        public bool BeatCurveAveragingVisible(DtmMethodArgument arg)
        {
            return (IsHart(arg) &&
                    (arg.Variables.GetVariable("DeviceIdentificationPULSP4_Variant").ValueInt == 0 ||
                     arg.Variables.GetVariable("DeviceIdentificationPULSP4_Variant").ValueInt == 1));
        }

        #endregion

        #region EditFunktionen, die beim aufbau einer Seite aufgerufen werden

        /// <summary>
        /// Runs when the page is built. Unlike PostEditLinAssistFlowLinType, it keeps a current
        /// channel type that already belongs to the selected group and only substitutes the group
        /// default otherwise. A group value outside 1 to 6 falls through the switch and leaves
        /// every variable unchanged.
        /// </summary>
        [DtmFunction("Beim Seitenaufbau wird basierend auf dem Lin-Typ der Gerinnetyp vorbelegt")]
        [UsedVariables("LinAssist_Flow_OpenChannelType,LinAssist_Flow_OpenChannelTypeGroup,DeviceUnits_PhysicalValueUnit,LinAssist_Flow_IscoFlowUnit")]
        [UsedFunctions("")]
        public void PreEditLinAssistFlowLinType(DtmMethodArgument arg)
        {
            // The channel type is read once before the switch, so every case compares against the
            // value as it was on entry, not against a value written by this call.
            int currentOpenChannelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;

            switch (arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt)
            {
                // Only the four listed codes count as valid for group 1. For example, current type
                // 5 stays 5, while current type 7 is replaced by 6.
                case 1: //Venturi: khafari, venturi, vener, short_palmer_bowlus
                    if (currentOpenChannelType == 3 || currentOpenChannelType == 5 ||
                        currentOpenChannelType == 6 || currentOpenChannelType == 8)
                    {
                        //richtiger Gerinnetyp angegeben, nichts tun.                   
                    }
                    else
                    {
                        //venturi in der Regel.   
                        arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 6;
                    }
                    break;

		        case 2: //Parshall:  palmer_bowlus, parshall_inch, parshall_metric
                    // The range check is inclusive on both ends: 241 through 246 are kept, and 240
                    // or 247 are replaced by 241.
                    if (currentOpenChannelType >= 241 && currentOpenChannelType <= 246)
                    {
                        //richtiger Gerinnetyp angegeben, nichts tun.                   
                    }
                    else
                    {
                        //palm8 in der Regel.
                        arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 241;
                    }
                    break;

                case 3://Rechteckwehr: trapez_broad, thomson
                    // Only 10 is accepted for this group, so any other current type, including the
                    // sutro code 11, is replaced by 10.
                    if (currentOpenChannelType == 10) //trapezoidal
                    {
                        //richtiger Gerinnetyp angegeben, nichts tun.
                    }
                    else
                    {
                        //trapez(breit) in der Regel.   
                        arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 10;
                    }
                    break;

                case 4://Dreieckwehr
                    // Group 4 is the only case that also presets a flow unit, in addition to
                    // correcting the channel type. The unit is computed on every page build, even
                    // when the channel type was already 9.
                    if (currentOpenChannelType == 9)
                    {
                        //richtiger Gerinnetyp angegeben, nichts tun.
                    }
                    else
                    {
                        //dreieck in der Regel.   
                        arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 9;
                    }

                    //Einheit der Durchflussberechung vorbelegen
                    int iMassDepth   = UnitList.GetUnitCodeFromHart(45, arg.Context);
                    int iMassWidth   = UnitList.GetUnitCodeFromHart(49, arg.Context);
                    int iMassHead    = UnitList.GetUnitCodeFromHart(48, arg.Context);
                    // The stored physical value unit is compared with the HART codes 45, 49 and
                    // 48, each translated through UnitList with the current context, so both sides
                    // of the comparison use the same unit coding.
                    int iCurrentUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;

                    // A match with any one of the three translated codes selects HART code 24 for
                    // the flow unit. Any other unit, including one not in the list, falls to HART
                    // code 26. PostEditLinAssistFlowLinType repeats this logic, so both places
                    // have to change together.
                    if ((iCurrentUnit == iMassDepth) || (iCurrentUnit == iMassHead) || (iCurrentUnit == iMassWidth))
                    {
                        //m3/h
                        arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt = UnitList.GetUnitCodeFromHart(24, arg.Context);                      
                    }
                    else
                    {
                        //ft3/h
                        arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt = UnitList.GetUnitCodeFromHart(26, arg.Context);
                    }
                    break;

                case 5: //Rechteckwehr: sutro
                    if (currentOpenChannelType == 11) // sutro
                    {
                        //richtiger Gerinnetyp angegeben, nichts tun.
                    }
                    else
                    {
                        //sutro in der Regel.   
                        arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 11;
                    }
                    break;

                case 6: //Tabelle, kein Gerinne
                    // For the table group, the channel type becomes 127 plus the nesting block
                    // number: BlockNo 1 gives 128 and BlockNo 3 gives 130. Unlike the other
                    // groups, the current value is overwritten without checking it.
                    int iTableNumber = 127 + arg.BlockNo; // Nummerierung der Verschachtelten Blöcke
                    arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = iTableNumber;
                    break;
            }              
        }


        /// <summary>
        /// Calls the same helper as PostEditFlowIscoDetails, so building the page and editing a
        /// flume detail derive the minimum flow height and flow formula in the same way.
        /// </summary>
        [DtmFunction("Beim Seitenaufbau die minimale Durchflusshöhe u. Durchflussformel ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("FlowIscoSetFlumeDetails")]
        public void PreEditLinAssistFlowIsco(DtmMethodArgument arg)
        {
            FlowIscoSetFlumeDetails(arg);
        }

        #endregion

        #region PostEdits (Werte müssen nach der Bearbeitung eines Parameters noch geändert werden (z.B. Berechnungen, die auf Devicevariables durchgeführt werden)

        //*************************************************************************************************************************
        // PostEdits (Werte müssen nach der Bearbeitung eines Parameters noch geändert werden (z.B. Berechnungen, die auf Devicevariables durchgeführt werden)
        //*************************************************************************************************************************

        [DtmFunction("Anzahl Messwertbilder auf Parameter verteilen")]
        [UsedVariables("DisplayViewAb18SourceType,DisplayViewAb21SourceType,DisplayViewAb22SourceType,DisplayViewAb23SourceType,DisplayViewAb24SourceType,DisplayViewAb25SourceType,DisplayViewAb26SourceType,DisplayViewAb18ValueSelection,DisplayViewAb21ValueSelection,DisplayViewAb24ValueSelection,DisplayViews")]
        [UsedFunctions("")]
        public void PostEditDisplayViews(DtmMethodArgument arg)
        {
            // 255 marks a view as undefined. A count outside 1 to 3, such as 0 or 4, matches no
            // case and leaves all three views at 255.
            int iSourceTypeView1 = 255; //undefinierter Wert
            int iSourceTypeView2 = 255; //undefinierter Wert
            int iSourceTypeView3 = 255; //undefinierter Wert
            int iDisplayViewCount = arg.Variables.GetVariable("DisplayViews").ValueInt;

            // Den 3 Messwertbildern abhängig von der Anzahl auszuwertenden Messwerte einen automatischen Darstellungstyp zuweisen
            switch (iDisplayViewCount)
            {
                // Each count enables the first n pages with layout 2. For example, a count of 2
                // gives view1 = 2, view2 = 2 and view3 = 255.
                case 1: //Darstellungstyp 1 Messwertbild mit bis zu 3 Messwerte (2) 
                    iSourceTypeView1 = 2; //Layout 2, 2 Zeilen
                    break;
                case 2: //Darstellungstyp 2 Messwertbilder mit jeweils bis zu 3 Messwerte (2, 2 Zeilen)
                    iSourceTypeView1 = 2; //Layout 2, 2 Zeilen
                    iSourceTypeView2 = 2; //Layout 2, 2 Zeilen
                    break;
                case 3: //3 Messwertbilder mit jeweils bis zu 3 Messwerte (2, 2 Zeilen)
                    iSourceTypeView1 = 2; //Layout 2, 2 Zeilen
                    iSourceTypeView2 = 2; //Layout 2, 2 Zeilen
                    iSourceTypeView3 = 2; //Layout 2, 2 Zeilen
                    break;
            }

            // Row 18 is the first row of page 1 and is always written.
            // PostEditDisplayView1MeasCount also writes this row, so whichever handler runs last
            // decides its value.
            arg.Variables.GetVariable("DisplayViewAb18SourceType").SetOfflineValue(iSourceTypeView1);
            arg.Variables.GetVariable("DisplayViewAb21SourceType").SetOfflineValue(iSourceTypeView2);
            // Rows 22 and 23 of page 2 are reset to 255 only when page 2 is switched off. While
            // page 2 is active they keep the values set by PostEditDisplayView2MeasCount, and only
            // its first row, 21, is forced to layout 2.
            if (iSourceTypeView2 == 255) //undefinierter Wert
            {
                arg.Variables.GetVariable("DisplayViewAb22SourceType").SetOfflineValue(iSourceTypeView2);
                arg.Variables.GetVariable("DisplayViewAb23SourceType").SetOfflineValue(iSourceTypeView2);
            }
            arg.Variables.GetVariable("DisplayViewAb24SourceType").SetOfflineValue(iSourceTypeView3);
            // Handles page 3 the same way: rows 25 and 26 are cleared only when the count is below
            // 3, and row 24 is always written.
            if (iSourceTypeView3 == 255) //undefinierter Wert
            {
                arg.Variables.GetVariable("DisplayViewAb25SourceType").SetOfflineValue(iSourceTypeView3);
                arg.Variables.GetVariable("DisplayViewAb26SourceType").SetOfflineValue(iSourceTypeView3);
            }

            // Sicherstellen, dass die Bildanzahl immer mindestens dem 1. Messwert entspricht, falls kein Messwert definiert ist (z.B. aus alten DTM heraus)
            if (iDisplayViewCount >= 1 && arg.Variables.GetVariable("DisplayViewAb18ValueSelection").ValueInt == 0)
            {
                //Werte der 1 Seite übernehmen
                arg.Variables.GetVariable("DisplayViewAb18ValueSelection").SetOfflineValue(1);
            }
            // Each active page whose first-row value selection is 0 gets selection 1. Pages beyond
            // the count and non-zero selections are left alone. For example, a count of 2 with
            // both selections at 0 sets rows 18 and 21 to 1 and leaves row 24 unchanged.
            if (iDisplayViewCount >= 2 && arg.Variables.GetVariable("DisplayViewAb21ValueSelection").ValueInt == 0)
            {
                //Werte der 1 Seite übernehmen
               arg.Variables.GetVariable("DisplayViewAb21ValueSelection").SetOfflineValue(1);
            }
            // Reached with a true condition only when all three pages are active, so a count of 1
            // or 2 never changes row 24's selection.
            if (iDisplayViewCount >= 3 && arg.Variables.GetVariable("DisplayViewAb24ValueSelection").ValueInt == 0)
            {
                //Werte der 1 Seite übernehmen
                arg.Variables.GetVariable("DisplayViewAb24ValueSelection").SetOfflineValue(1);
            }
        }

        /// <summary>
        /// Spreads the page 1 measured value count over rows 18, 19 and 20. Unlike
        /// PostEditDisplayViews, it writes all three rows every time, so rows beyond the count are
        /// set to 255 rather than kept.
        /// </summary>
        [DtmFunction("Anzahl Messwerte (Messwertseite 1) auf Parameter verteilen")]
        [UsedVariables("DisplayViewAb18SourceType,DisplayViewAb19SourceType,DisplayViewAb20SourceType,DisplayViewAb18ValueSelection,DisplayViewAb19ValueSelection,DisplayViewAb20ValueSelection,DisplayView1MeasCount")]
        [UsedFunctions("")]
        public void PostEditDisplayView1MeasCount(DtmMethodArgument arg)
        {
            // Uses the same sentinel: 255 means undefined, and a count outside 1 to 3 leaves all
            // three rows at 255.
            int iSourceTypeView1 = 255; //undefinierter Wert
            int iSourceTypeView2 = 255; //undefinierter Wert
            int iSourceTypeView3 = 255; //undefinierter Wert
            int iDisplayViewCount = arg.Variables.GetVariable("DisplayView1MeasCount").ValueInt;

            // Den 3 Messwerten der 1. Seite abhängig von der Anzahl auszuwertenden Messwerte einen automatischen Darstellungstyp zuweisen        
            switch (iDisplayViewCount)
            {
                // With a count of 2, rows 18 and 19 get layout 2 and row 20 gets 255. With a count
                // of 1, only row 18 gets layout 2.
                case 1: //Darstellungstyp 1 Messwertbild mit 1 Messwert (2)
                    iSourceTypeView1 = 2; //Layout 2, 2 Zeilen
                    break;
                case 2: //Darstellungstyp 1 Messwertbild mit 2 Messwert (2)
                    iSourceTypeView1 = 2; //Layout 2, 2 Zeilen
                    iSourceTypeView2 = 2; //Layout 2, 2 Zeilen
                    break;
                case 3: //Darstellungstyp 1 Messwertbild mit 3 Messwert (2)
                    iSourceTypeView1 = 2; //Layout 2, 2 Zeilen
                    iSourceTypeView2 = 2; //Layout 2, 2 Zeilen
                    iSourceTypeView3 = 2; //Layout 2, 2 Zeilen
                    break;
            }

            // All three rows are written unconditionally with SetOfflineValue, including 255 for
            // unused rows.
            arg.Variables.GetVariable("DisplayViewAb18SourceType").SetOfflineValue(iSourceTypeView1);
            arg.Variables.GetVariable("DisplayViewAb19SourceType").SetOfflineValue(iSourceTypeView2);
            arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue(iSourceTypeView3);

            // Sicherstellen, dass die Bildanzahl immer mindestens dem 1. Messwert entspricht, falls kein Messwert definiert ist (z.B. aus alten DTM heraus)
            if (iDisplayViewCount >= 1 && arg.Variables.GetVariable("DisplayViewAb18ValueSelection").ValueInt == 0)
            {
                //Werte der 1 Seite übernehmen
                arg.Variables.GetVariable("DisplayViewAb18ValueSelection").SetOfflineValue(1);
            }
            // The thresholds follow the row positions. A row's selection changes from 0 to 1 only
            // if the row lies within the count, and existing non-zero selections are never
            // changed.
            if (iDisplayViewCount >= 2 && arg.Variables.GetVariable("DisplayViewAb19ValueSelection").ValueInt == 0)
            {
                //Werte der 1 Seite übernehmen
                arg.Variables.GetVariable("DisplayViewAb19ValueSelection").SetOfflineValue(1);
            }
            if (iDisplayViewCount >= 3 && arg.Variables.GetVariable("DisplayViewAb20ValueSelection").ValueInt == 0)
            {
                //Werte der 1 Seite übernehmen
                arg.Variables.GetVariable("DisplayViewAb20ValueSelection").SetOfflineValue(1);
            }
        }

        /// <summary>
        /// Does the same for page 2 over rows 21 to 23. Row 21 is also written by
        /// PostEditDisplayViews, so the order of the two handlers decides its final source type.
        /// </summary>
        [DtmFunction("Anzahl Messwerte (Messwertseite 2) auf Parameter verteilen")]
        [UsedVariables("DisplayViewAb21SourceType,DisplayViewAb22SourceType,DisplayViewAb23SourceType,DisplayViewAb21ValueSelection,DisplayViewAb22ValueSelection,DisplayViewAb23ValueSelection,DisplayView2MeasCount")]
        [UsedFunctions("")]
        public void PostEditDisplayView2MeasCount(DtmMethodArgument arg)
        {
            int iSourceTypeView1 = 255; //undefinierter Wert
            int iSourceTypeView2 = 255; //undefinierter Wert
            int iSourceTypeView3 = 255; //undefinierter Wert
            // Values outside 1 to 3 leave all three page 2 rows at 255 after the writes below.
            int iDisplayViewCount = arg.Variables.GetVariable("DisplayView2MeasCount").ValueInt;

            // Den 3 Messwerten der 2. Seite abhängig von der Anzahl auszuwertenden Messwerte einen automatischen Darstellungstyp zuweisen        
            switch (iDisplayViewCount)
            {
                case 1: //Darstellungstyp 1 Messwertbild mit 1 Messwert (2)
                    iSourceTypeView1 = 2; //Layout 2, 2 Zeilen
                    break;
                case 2: //Darstellungstyp 1 Messwertbild mit 2 Messwert (2)
                    iSourceTypeView1 = 2; //Layout 2, 2 Zeilen
                    iSourceTypeView2 = 2; //Layout 2, 2 Zeilen
                    break;
                case 3: //Darstellungstyp 1 Messwertbild mit 3 Messwert (2)
                    iSourceTypeView1 = 2; //Layout 2, 2 Zeilen
                    iSourceTypeView2 = 2; //Layout 2, 2 Zeilen
                    iSourceTypeView3 = 2; //Layout 2, 2 Zeilen
                    break;
            }

            // Overwrites the page 2 rows, including rows 22 and 23, which PostEditDisplayViews
            // leaves alone while page 2 is active.
            arg.Variables.GetVariable("DisplayViewAb21SourceType").SetOfflineValue(iSourceTypeView1);
            arg.Variables.GetVariable("DisplayViewAb22SourceType").SetOfflineValue(iSourceTypeView2);
            arg.Variables.GetVariable("DisplayViewAb23SourceType").SetOfflineValue(iSourceTypeView3);

            // Sicherstellen, dass die Bildanzahl immer mindestens dem 1. Messwert entspricht, falls kein Messwert definiert ist (z.B. aus alten DTM heraus)
            if (iDisplayViewCount >= 1 && arg.Variables.GetVariable("DisplayViewAb21ValueSelection").ValueInt == 0)
            {
                //Werte der 1 Seite übernehmen
                arg.Variables.GetVariable("DisplayViewAb21ValueSelection").SetOfflineValue(1);
            }
            // Only rows within the count have a selection of 0 replaced by 1. With a count of 1,
            // rows 22 and 23 keep their selection.
            if (iDisplayViewCount >= 2 && arg.Variables.GetVariable("DisplayViewAb22ValueSelection").ValueInt == 0)
            {
                //Werte der 1 Seite übernehmen
                arg.Variables.GetVariable("DisplayViewAb22ValueSelection").SetOfflineValue(1);
            }
            if (iDisplayViewCount >= 3 && arg.Variables.GetVariable("DisplayViewAb23ValueSelection").ValueInt == 0)
            {
                //Werte der 1 Seite übernehmen
                arg.Variables.GetVariable("DisplayViewAb23ValueSelection").SetOfflineValue(1);
            }
        }

        /// <summary>
        /// Does the same for page 3 over rows 24 to 26. Row 24 is also written by
        /// PostEditDisplayViews.
        /// </summary>
        [DtmFunction("Anzahl Messwerte (Messwertseite 3) auf Parameter verteilen")]
        [UsedVariables("DisplayViewAb24SourceType,DisplayViewAb25SourceType,DisplayViewAb26SourceType,DisplayViewAb24ValueSelection,DisplayViewAb25ValueSelection,DisplayViewAb26ValueSelection,DisplayView3MeasCount")]
        [UsedFunctions("")]
        public void PostEditDisplayView3MeasCount(DtmMethodArgument arg)
        {
            int iSourceTypeView1 = 255; //undefinierter Wert
            int iSourceTypeView2 = 255; //undefinierter Wert
            int iSourceTypeView3 = 255; //undefinierter Wert
            // The count comes from DisplayView3MeasCount, and a value outside 1 to 3 sets all
            // three page 3 rows to 255.
            int iDisplayViewCount = arg.Variables.GetVariable("DisplayView3MeasCount").ValueInt;

            // Den 3 Messwerten der 3 Seite abhängig von der Anzahl auszuwertenden Messwerte einen automatischen Darstellungstyp zuweisen        
            switch (iDisplayViewCount)
            {
                case 1: //Darstellungstyp 1 Messwertbild mit 1 Messwert (2)
                    iSourceTypeView1 = 2; //Layout 2, 2 Zeilen
                    break;
                case 2: //Darstellungstyp 1 Messwertbild mit 2 Messwert (2)
                    iSourceTypeView1 = 2; //Layout 2, 2 Zeilen
                    iSourceTypeView2 = 2; //Layout 2, 2 Zeilen
                    break;
                case 3: //Darstellungstyp 1 Messwertbild mit 3 Messwert (2)
                    iSourceTypeView1 = 2; //Layout 2, 2 Zeilen
                    iSourceTypeView2 = 2; //Layout 2, 2 Zeilen
                    iSourceTypeView3 = 2; //Layout 2, 2 Zeilen
                    break;
            }

            // Writes all three page 3 rows unconditionally, so lowering the count from 3 to 1 sets
            // rows 25 and 26 to 255.
            arg.Variables.GetVariable("DisplayViewAb24SourceType").SetOfflineValue(iSourceTypeView1);
            arg.Variables.GetVariable("DisplayViewAb25SourceType").SetOfflineValue(iSourceTypeView2);
            arg.Variables.GetVariable("DisplayViewAb26SourceType").SetOfflineValue(iSourceTypeView3);

            // Sicherstellen, dass die Bildanzahl immer mindestens dem 1. Messwert entspricht, falls kein Messwert definiert ist (z.B. aus alten DTM heraus)
            if (iDisplayViewCount >= 1 && arg.Variables.GetVariable("DisplayViewAb24ValueSelection").ValueInt == 0)
            {
                //Werte der 1 Seite übernehmen
                arg.Variables.GetVariable("DisplayViewAb24ValueSelection").SetOfflineValue(1);
            }
            // As on the other pages, a row's selection goes from 0 to 1 only if the row lies
            // within the count.
            if (iDisplayViewCount >= 2 && arg.Variables.GetVariable("DisplayViewAb25ValueSelection").ValueInt == 0)
            {
                //Werte der 1 Seite übernehmen
                arg.Variables.GetVariable("DisplayViewAb25ValueSelection").SetOfflineValue(1);
            }
            if (iDisplayViewCount >= 3 && arg.Variables.GetVariable("DisplayViewAb26ValueSelection").ValueInt == 0)
            {
                //Werte der 1 Seite übernehmen
                arg.Variables.GetVariable("DisplayViewAb26ValueSelection").SetOfflineValue(1);
            }
        }

        /// <summary>
        /// Runs after the channel group has been changed. It always overwrites the channel type
        /// with the group default and drops a previous type even if it belonged to the new group,
        /// which the pre-edit variant would keep. A group outside 1 to 6 changes nothing.
        /// </summary>
        [DtmFunction("Gerinnetyp anhand des ausgewählten Linearisierungstyps vorbelegen")]
        [UsedVariables("LinAssist_Flow_OpenChannelTypeGroup,LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit,LinAssist_Flow_IscoFlowUnit")]
        [UsedFunctions("")]
        public void PostEditLinAssistFlowLinType(DtmMethodArgument arg)
        {

            switch (arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt)
            {
                case 1: //Venturi 
                    arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 6; //venturi in der Regel
                    break;

		        case 2: //Parshall
                    arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 241; //palm8 in der Regel 
                    break;

                case 3://Rechteckwehr
                    arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 10; //trapezoidal
                    break;

                case 4://Dreieckwehr
                    arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 9; //dreieck in der Regel.

                    //Einheit der Durchflussberechung vorbelegen
                    int iMassDepth   = UnitList.GetUnitCodeFromHart(45, arg.Context);
                    int iMassWidth   = UnitList.GetUnitCodeFromHart(49, arg.Context);
                    int iMassHead    = UnitList.GetUnitCodeFromHart(48, arg.Context);
                    int iCurrentUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;

                    // Uses the same unit selection as PreEditLinAssistFlowLinType: a match with
                    // any of the three translated HART codes 45, 48 or 49 selects HART code 24,
                    // and anything else selects 26.
                    if ((iCurrentUnit == iMassDepth) || (iCurrentUnit == iMassHead) || (iCurrentUnit == iMassWidth))
                    {
                        //metrische Einheiten, m3/h
                        arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt = UnitList.GetUnitCodeFromHart(24, arg.Context);                      
                    }
                    else
                    {
                        //andere Einheiten, ft3/h
                        arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt = UnitList.GetUnitCodeFromHart(26, arg.Context);
                    }
                    break;

                case 5: //Rechteckwehr: sutro
                    arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 11; // sutro
                    break;

                case 6: //Tabelle, kein Gerinne
                    // The table number is 127 plus BlockNo, so BlockNo 2 gives 129, the same
                    // derivation the pre-edit handler uses.
                    int iTableNumber = 127 + arg.BlockNo; // Nummerierung der Verschachtelten Blöcke
                    arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = iTableNumber;
                    break;
            }              
        }

        /// <summary>
        /// Copies the helper variable LinAssist_AdjustUnit into DeviceUnits_PhysicalValueUnit on
        /// every edit, as an integer and without checking the value.
        /// </summary>
        [DtmFunction("Nach einer Änderung des lokalen Parameters muss dieser wieder zurückgeschrieben werden (Wegen Sichtbarkeit Dichteeinheit, Dichtemedium")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit,LinAssist_AdjustUnit")]
        [UsedFunctions("")]
        public void PostEditLinAssistAdjustUnit(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").SetOfflineValue(arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt);
        }

        /// <summary>
        /// Delegates to the same helper as PreEditLinAssistFlowIsco, so editing a flume detail
        /// recomputes the derived values exactly as building the page does.
        /// </summary>
        [DtmFunction("Minimale Durchflüsshöhe und Durchflussformel ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("FlowIscoSetFlumeDetails")]
        public void PostEditFlowIscoDetails(DtmMethodArgument arg)
        {
            FlowIscoSetFlumeDetails(arg);
        }

        /// <summary>
        /// Acts only when ProofAssist_ContinueTestActive is 1. It clears that flag and then
        /// restores the proof assistant variables to their defaults. Any other flag value leaves
        /// everything untouched.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostEditProofAssistApprovalMode(DtmMethodArgument arg)
        {
            // Bei Änderung des Abgleichmodus wird immer der 1. Messwert bzw. von P4 der 1. FB abgefragt.
            // Bestätigt der Benutzer diese Änderung, muss der Messwert zurückgesetzt werden, so dass sie neu eingelesen werden
            if (arg.Variables.GetVariable("ProofAssist_ContinueTestActive").ValueInt == 1) // Bestätigt
            {
                // The flag is cleared before the defaults are restored, so a later change of the
                // mode resets the values again only after the user confirms once more.
                arg.Variables.GetVariable("ProofAssist_ContinueTestActive").ValueInt = 0; // Rücksetzen
                ProofAssistVariablesSetToDefault(arg);
            }
        }

        #region Ueberpruefung der Messergebnisse

        /// <summary>
        /// Copies the current Value2 reading, as a double, into the check variable with
        /// SetOnlineValue, whereas the display handlers above use SetOfflineValue. The six handlers
        /// that follow repeat this copy and differ only in their target variable.
        /// </summary>
        [DtmFunction("Messwert von der Seite 'Überprüfung der Messergebnisse' übernehmen")]
        [UsedVariables("SetupAssist_MeasuredValuesValue,Level_ProportionalValueAndLinValues_Value2")]
        [UsedFunctions("")]
        public void PostEditSetupAssistMeasuredValuesCheck(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("SetupAssist_MeasuredValuesValue").SetOnlineValue(arg.Variables.GetVariable("Level_ProportionalValueAndLinValues_Value2").ValueDbl);
        }

        #endregion

        #region Anfahren unterhalb des Schaltpunktes

        /// <summary>
        /// Stores the same Value2 reading as the value recorded below the switch point.
        /// </summary>
        [DtmFunction("Messwert von der Seite 'Anfahren unterhalb des Schaltpunktes' übernehmen")]
        [UsedVariables("SetupAssist_SwitchPointBelowValue,Level_ProportionalValueAndLinValues_Value2")]
        [UsedFunctions("")]
        public void PostEditSetupAssistSwitchPointBelowCheck(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("SetupAssist_SwitchPointBelowValue").SetOnlineValue(arg.Variables.GetVariable("Level_ProportionalValueAndLinValues_Value2").ValueDbl);
        }

        #endregion

        #region Anfahren oberhalb des Schaltpunktes

        /// <summary>
        /// Stores the same Value2 reading as the value recorded above the switch point.
        /// </summary>
        [DtmFunction("Messwert von der Seite 'Anfahren oberhalb des Schaltpunktes' übernehmen")]
        [UsedVariables("SetupAssist_SwitchPointAboveValue,Level_ProportionalValueAndLinValues_Value2")]
        [UsedFunctions("")]
        public void PostEditSetupAssistSwitchPointAboveCheck(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("SetupAssist_SwitchPointAboveValue").SetOnlineValue(arg.Variables.GetVariable("Level_ProportionalValueAndLinValues_Value2").ValueDbl);
        }

        #endregion

        #region Anfahren oberhalb der oberen Bereichsgrenze

        /// <summary>
        /// Stores the Value2 reading as the value recorded above the upper range limit.
        /// </summary>
        [DtmFunction("Messwert von der Seite 'Anfahren definierter Füllstand: Oberhalb der oberen Bereichsgrenze' übernehmen")]
        [UsedVariables("SetupAssist_AboveRangeValue,Level_ProportionalValueAndLinValues_Value2")]
        [UsedFunctions("")]
        public void PostEditSetupAssistAboveRangeCheck(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("SetupAssist_AboveRangeValue").SetOnlineValue(arg.Variables.GetVariable("Level_ProportionalValueAndLinValues_Value2").ValueDbl);
        }

        #endregion

        #region Anfahren unterhalb der unteren Bereichsgrenze

        /// <summary>
        /// Stores the Value2 reading as the value recorded below the lower range limit.
        /// </summary>
        [DtmFunction("Messwert von der Seite 'Anfahren definierter Füllstand: Unterhalb der unteren Bereichsgrenze' übernehmen")]
        [UsedVariables("SetupAssist_BelowRangeValue,Level_ProportionalValueAndLinValues_Value2")]
        [UsedFunctions("")]
        public void PostEditSetupAssistBelowRangeCheck(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("SetupAssist_BelowRangeValue").SetOnlineValue(arg.Variables.GetVariable("Level_ProportionalValueAndLinValues_Value2").ValueDbl);
        }

        #endregion

        #region Anfahren innerhalb der Bereichsgrenze oben

        /// <summary>
        /// Stores the Value2 reading as the upper value within the range limits.
        /// </summary>
        [DtmFunction("Messwert von der Seite 'Anfahren definierter Füllstand: Innerhalb der Bereichsgrenzen (oberer Wert)' übernehmen")]
        [UsedVariables("SetupAssist_InRangeUpperValue,Level_ProportionalValueAndLinValues_Value2")]
        [UsedFunctions("")]
        public void PostEditSetupAssistInRangeUpperCheck(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("SetupAssist_InRangeUpperValue").SetOnlineValue(arg.Variables.GetVariable("Level_ProportionalValueAndLinValues_Value2").ValueDbl);
        }

        #endregion

        #region Anfahren innerhalb der Bereichsgrenze mitte

        /// <summary>
        /// Stores the Value2 reading as the middle value within the range limits.
        /// </summary>
        [DtmFunction("Messwert von der Seite 'Anfahren definierter Füllstand: Innerhalb der Bereichsgrenzen (mittlerer Wert)' übernehmen")]
        [UsedVariables("SetupAssist_InRangeMiddleValue,Level_ProportionalValueAndLinValues_Value2")]
        [UsedFunctions("")]
        public void PostEditSetupAssistInRangeMiddleCheck(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("SetupAssist_InRangeMiddleValue").SetOnlineValue(arg.Variables.GetVariable("Level_ProportionalValueAndLinValues_Value2").ValueDbl);
        }

        #endregion

        #region Anfahren innerhalb der Bereichsgrenze unten

        /// <summary>
        /// Stores the Value2 reading as the lower value within the range limits.
        /// </summary>
        [DtmFunction("Messwert von der Seite 'Anfahren definierter Füllstand: Innerhalb der Bereichsgrenzen (unterer Wert)' übernehmen")]
        [UsedVariables("SetupAssist_InRangeLowerValue,Level_ProportionalValueAndLinValues_Value2")]
        [UsedFunctions("")]
        public void PostEditSetupAssistInRangeLowerCheck(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("SetupAssist_InRangeLowerValue").SetOnlineValue(arg.Variables.GetVariable("Level_ProportionalValueAndLinValues_Value2").ValueDbl);
        }

        #endregion

        /// <summary>
        /// Only the Profibus bus type (pb) writes anything. Every other bus type takes the default
        /// branch and returns without a change. The unit is read as ValueDbl and written with
        /// SetOnlineValue.
        /// </summary>
        [DtmFunction("Bei Profibus: Beim Ändern der Temperatureinheit, diese auf PA_TB1_TemperatureUnit_UnitCode schreiben")]
        [UsedVariables("PA_TB1_TemperatureUnit_UnitCode,DeviceUnits_TemperatureUnit")]
        [UsedFunctions("")]
        public void PostEditTemperatureUnit(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (subDevice.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb: //Profibus
                    arg.Variables.GetVariable("PA_TB1_TemperatureUnit_UnitCode").SetOnlineValue(arg.Variables.GetVariable("DeviceUnits_TemperatureUnit").ValueDbl);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Overrides the base handler. It prefills the simulation input for the selected measured
        /// value with that value's current reading.
        /// </summary>
        [DtmFunction("Post Edit für die Auswahl des Simulationswertes")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("")]
        public override void PostEditSimulationEnabled(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = subDevice.BusType;
            int simSelectionVal = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
            // The selection and the bus type are passed to GetMeasuredValueVariable. A null result
            // skips every write below.
            InstanceVariable measuredValueVar = GetMeasuredValueVariable(arg, simSelectionVal, busType);

            // A value is copied only when the variable's status is allDataLoaded. Otherwise the
            // simulation values are left as they are.
            if (measuredValueVar != null && measuredValueVar.Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                double val = measuredValueVar.ValueDbl;

                // The switch works on the decimal string of the selection: 20 becomes "20" and
                // targets the second current output. A selection with no case, such as 10, writes
                // nothing.
                switch(simSelectionVal.ToString())
                {
                    case "0": // Füllstand
                        arg.Variables.GetVariable("Level_SimulationPhysical_Value").SetOfflineValue(val);
                        break;
                    case "6": // Füllhöhe
                        arg.Variables.GetVariable("Level_SimulationHeight_Value").SetOfflineValue(val);
                        break;
                    case "1": // Prozentwert
                        arg.Variables.GetVariable("Level_SimulationPercent_Value").SetOfflineValue(val);
                        break;
                    case "2": // Linearisierung
                        arg.Variables.GetVariable("Level_SimulationLinPercent_Value").SetOfflineValue(val);
                        break;
                    case "11": // Zuverlässigkeit
                        arg.Variables.GetVariable("Level_SimulationReliability_Value").SetOfflineValue(val);
                        break;
                    case "5": // Gerätetemperatur
                        arg.Variables.GetVariable("Simulation_Temperature_Value").SetOfflineValue(val);
                        break;
                    case "4": // Stromausgang
                        arg.Variables.GetVariable("MainCurrentOutput_Simulation_Value").SetOfflineValue(val);
                        break;
                    case "20": // Stromausgang 2
                        arg.Variables.GetVariable("SecondCurrentOutput_Simulation_Value").SetOfflineValue(val);
                        break;
                    case "3": // Lin/Skalierung
                        arg.Variables.GetVariable("Level_SimulationScaling_Value").SetOfflineValue(val);
                        break;
                    case "24": // Ermitteltes Messintervall
                        arg.Variables.GetVariable("Level_SimulationMeasurementRate_Value").SetOfflineValue(val);
                        break;
                    case "30": // Klemmenspannungswert
                        arg.Variables.GetVariable("SensorInputVoltageSimulation_Value").SetOfflineValue(val);
                        break;
                    case "34": // Signal rauschwert an der Klemme
                        arg.Variables.GetVariable("Simulation_AplSignalNoiseRatio_Value").SetOfflineValue(val);
                        break;
                    case "39": // Distanz FB
                        arg.Variables.GetVariable("PN_FB_Distance_Simulate_Value").SetOfflineValue(val);
                        break;
                    case "40": // Füllstand FB
                        arg.Variables.GetVariable("PN_FB_Level_Simulate_Value").SetOfflineValue(val);
                        break;
                    case "41": // Volumen FB
                        arg.Variables.GetVariable("PN_FB_Volume_Simulate_Value").SetOfflineValue(val);
                        break;
                    case "42": // Prozentwert FB
                        arg.Variables.GetVariable("PN_FB_Percent_Simulate_Value").SetOfflineValue(val);
                        break;
                    case "43": // Linearisiert % FB
                        arg.Variables.GetVariable("PN_FB_LinPercent_Simulate_Value").SetOfflineValue(val);
                        break;
                    case "7": // FB 1
                        // For the FB selections 7 to 9, the PA variable is chosen only when the
                        // bus type is pb. Every other bus type, PROFINET included, falls to the
                        // else branch and writes the FF variable.
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                            arg.Variables.GetVariable("PA_FB1_Simulate_Value").SetOfflineValue(val);
                        else
                            arg.Variables.GetVariable("FF_FB1_Simulate_SimulateValue").SetOfflineValue(val);
                        break;
                    case "8": // FB 2
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                            arg.Variables.GetVariable("PA_FB2_Simulate_Value").SetOfflineValue(val);
                        else
                            arg.Variables.GetVariable("FF_FB2_Simulate_SimulateValue").SetOfflineValue(val);
                        break;
                    case "9": // FB 3
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                            arg.Variables.GetVariable("PA_FB3_Simulate_Value").SetOfflineValue(val);
                        else
                            arg.Variables.GetVariable("FF_FB3_Simulate_SimulateValue").SetOfflineValue(val);
                        break;
                }
            }
        }

        #endregion
    }
}
