/*
 * Supplies the device-specific callbacks that a DTM runtime calls for one level-sensor family:
 * selection lists for drop-downs, visibility predicates for pages and fields, image and label
 * keys, simulation tables, import checks and post-edit hooks. Nearly every method reads instance
 * variables through arg.Variables and builds its result afresh on each call. A few variables drive
 * most of the behaviour. Output2Mode_Mode, AdjustmentMode_Mode and the V_SSP_SSCxx_Config_Mode
 * values feed list filtering, measured-value lists, simulation items and overlay images alike, so
 * changing one predicate changes all of them. Lists built with AddExt are later pruned by
 * FilterVisibleItems, and HART unit lists are converted to the context's unit codes only after
 * they are built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3PulsFaFunctions : P3Puls2xFunctions
    {
        /// <summary>
        /// Einheitennummer für die benutzerdefinierte Einheit
        /// </summary>
        public const int UserDefinedUnitNo = 1995;

        /// <summary>
        /// Abgleich in Distanz oder Füllhöhe (Werte von AdjustmentMode_Mode, siehe AdjustmentModeList)
        /// </summary>
        public enum AdjustmentMode
        {
            /// <summary>
            /// Value 0 of AdjustmentMode_Mode; DistanceValueVisible, the current-output predicates,
            /// the header texts and the Y-scale label all compare against it.
            /// </summary>
            Distance = 0,
            /// <summary>
            /// HeightValueVisible tests for this value, and through it the simulation defaults and
            /// simulation parameter names switch to height.
            /// </summary>
            Height = 1
        }

        /// <summary>
        /// Simulierbare Messwerte (Werte von Simulation_MeasuredValueSelection, siehe Simulation_MeasuredValueList)
        /// </summary>
        public enum Simulation3MeasAndOut
        {
            /// <summary>
            /// Numbers written into Simulation_MeasuredValueSelection; they equal the "0" and "6"
            /// keys of Simulation_MeasuredValueList, so PrePageSimulationP3Generic and
            /// GetDefaultSimulation pick an entry that list can show.
            /// </summary>
            Distance = 0,
            Height = 6
        }

        /// <summary>
        /// Schaltkanäle für das Einlernen (Werte von V_SSP_TI_TeachSelect_Channel, siehe TeachSelectList)
        /// </summary>
        public enum SwitchingSignalChannelNumbers
        {
            /// <summary>
            /// Channel number 2 of V_SSP_TI_TeachSelect_Channel; PrePageLiveAdjustment moves a
            /// stored 2 back to 1 when output 2 is not a switching output.
            /// </summary>
            SSC2x = 2
        }

        /// <summary>
        /// Schaltmodi der Schaltkanäle mit zwei Schaltpunkten (Werte von V_SSP_SSCxx_Config_Mode)
        /// </summary>
        public enum DoubleOutputSwitchConfigIndexList
        {
            /// <summary>
            /// Modes 0 to 2 of V_SSP_SSCxx_Config_Mode. Value 3 is declared in
            /// SingleOutputSwitchConfigIndexList but lives in the same variable, so the four values
            /// 0 to 3 are mutually exclusive settings of one channel.
            /// </summary>
            PNPOn = 0,
            /// <summary>
            /// Selects the H-series overlay images and shows both switching points, but not the
            /// hysteresis field.
            /// </summary>
            PNPHysteresis = 1,
            /// <summary>
            /// Shows SP1, SP2 and hysteresis, and selects the W-series overlay images when the
            /// logic is 0 or 1.
            /// </summary>
            PNPWindow = 2
        }

        /// <summary>
        /// Schaltmodus mit einem Schaltpunkt (Werte von V_SSP_SSCxx_Config_Mode)
        /// </summary>
        public enum SingleOutputSwitchConfigIndexList
        {
            /// <summary>
            /// Mode with one switching point: SP1, logic, delays and hysteresis are shown, SP2 is
            /// hidden, and the overlay images come from the E series.
            /// </summary>
            PnpHysteresisSingle = 3
        }

        /// <summary>
        /// Betriebsart von Ausgang 2 (Werte von Output2Mode_Mode)
        /// </summary>
        public enum Output2Mode
        {
            /// <summary>
            /// Output 2 setting; CurrentOutputVisible holds for 0 and SwitchingOutput2Visible for
            /// 1. For any other stored value neither holds.
            /// </summary>
            Current = 0,
            Switching = 1
        }

        /// <summary>
        /// Schaltlogik eines Schaltkanals (Werte der Logic-Variablen)
        /// </summary>
        public enum SwitchingSignalChannel
        {
            /// <summary>
            /// NormallyClosed makes GetSwitchingOutputOverlay append "_Inv" unless the mode is
            /// PNPOn.
            /// </summary>
            NormallyOpen = 0,
            NormallyClosed = 1
        }

        /// <summary>
        /// Angezeigter Wert (Werte von DisplayConfig_DisplayedValue)
        /// </summary>
        public enum Format3RangeNumb
        {
            /// <summary>
            /// While DisplayConfig_DisplayedValue equals 0, ScalingFormatAutoList omits the
            /// automatic-scaling entry and ScalingPageVisibleKSP may show the scaling page.
            /// </summary>
            RangePress = 0
        }

        #region General

        /// <summary>
        /// liefert den Dateinamen des Gerätebilds zurück
        /// </summary>
        /// <param name="thisDeviceInfo"></param>
        [DtmFunction("Dateiname des Gerätebilds")]
        [UsedVariables("SensorSystemInfoMaster_Type")]
        [UsedFunctions("IsDif")]
        override public string DeviceBitmapFile(VvoDeviceTypeInfo thisDeviceInfo, DtmMethodArgument arg)
        {
            // Returns the bitmap name already held by the supplied type info; nothing is derived
            // from the instance variables here.
            return thisDeviceInfo.DeviceBitmapFile;
        }

        /// <summary>
        /// Ermittelt die möglichen Arten der Signalisierung auf der Anzeigeeinheit
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Geräte mit Leuchtring: Liste für Signalisierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        override public SelectionList SignalisationStyleList(DtmMethodArgument arg)
        {
            // Entries are added as "1", "0", "2", so the list is not in value order. The same
            // numbers are compared in the colour-visibility predicates further down, where styles
            // 0 and 2 are tested.
            SelectionList result = new SelectionList();
            result.Size = "1";            
            result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("DevA_sId_180515_100956")));
            result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("DevB_sId_160502_111933")));
            result.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("DevC_sId_201023_125225")));
            return result;
        }

        /// <summary>
        /// Ermittelt die Anzahl der Bereiche für die freie Signalisierung auf der Anzeigeeinheit
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Geräte mit Leuchtring: Anzahl Bereiche für Freie Signalisierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList SignalisationStyleNumRangesList(DtmMethodArgument arg)
        {
            // A stored value n is shown as n+1 ranges, from "0" meaning 1 up to "4" meaning 5.
            // DisplayAreasMenuText and the DisplayAreaNVisible predicates rely on the same offset.
            SelectionList result = new SelectionList();
            result.Size = "1";            
            result.Items.Add(new SelctionListItem("0", "1"));
            result.Items.Add(new SelctionListItem("1", "2"));
            result.Items.Add(new SelctionListItem("2", "3"));
            result.Items.Add(new SelctionListItem("3", "4"));
            result.Items.Add(new SelctionListItem("4", "5"));
            return result;
        }

        /// <summary>
        /// This list offers all available switchfunctions for Output1 and Output2
        /// </summary>
        /// <returns>Switch-functions</returns>
        [DtmFunction("Schaltfunktion für Ausgang 1/2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList ConfigurationSwitchFunctionList(DtmMethodArgument arg)
        {
            // Values 0 to 3 are the same numbers as the PNPOn, PNPHysteresis, PNPWindow and
            // PnpHysteresisSingle mode constants above.
            SelectionList selectionList = new SelectionList();

            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("DevA_sId_200303_150422")));
            selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("DevA_sId_200303_150457")));
            selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("DevA_sId_200303_150536")));
            selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("DevA_sId_200303_150608")));

            return selectionList;
        }

        /// <summary>
        /// Diese Liste beinhaltet, welcher Ausgang zurück geteacht werden soll
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Teach Select")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList TeachSelectList(DtmMethodArgument arg)
        {
            // Each channel entry is paired with the visibility predicate for its output.
            // FilterVisibleItems then receives arg.GenerateMaxEnumList, the same flag that
            // ResetSelectionList and ScalingUnitSel branch on.
            SelectionList selectionList = new SelectionList();
            // Channel 1 is offered while output 1's mode is anything but PNPOn.
            selectionList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("DevA_sId_221107_074326")), TeachSelectChannelOutput1Visible, arg);
            // Channel 2 also needs output 2 to be a switching output, so with output 2 in current
            // mode a stored 2 matches no visible entry; PrePageLiveAdjustment moves it to 1 in
            // that case.
            selectionList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("DevA_sId_221107_074346")), TeachSelectChannelOutput2Visible, arg);

            return selectionList.FilterVisibleItems( arg.GenerateMaxEnumList );
        }

        /// <summary>
        /// This list offers all possible states of the teach result
        /// </summary>
        /// <returns>Teach result states</returns>
        [DtmFunction("Teach Result State")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList TeachResultStateList(DtmMethodArgument arg)
        {
            // Result codes 0, 1, 2, 4, 5 and 7 get fixed English labels rather than dictionary
            // texts. Codes 3 and 6 have no entry, so a reported 3 or 6 matches no item in this
            // list.
            SelectionList selectionList = new SelectionList();

            // idle
            selectionList.Items.Add(new SelctionListItem("0", "Idle"));

            // success SP1
            selectionList.Items.Add(new SelctionListItem( "1", "SP1 success"));

            // success SP2
            selectionList.Items.Add(new SelctionListItem("2", "SP2 success"));
                        
            // wait for command
            selectionList.Items.Add(new SelctionListItem( "4", "Wait for command"));
            
            // busy
            selectionList.Items.Add(new SelctionListItem("5", "Busy"));
            
            // error
            selectionList.Items.Add(new SelctionListItem("7", "Error"));

            return selectionList;
        }




        /// <summary>
        /// This list offers the logic of the switching signal channels
        /// </summary>
        /// <returns>Logic selection</returns>
        [DtmFunction("SSC1.x Config - Logic")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList SwitchingSignalChannelConfigLogicList(DtmMethodArgument arg)
        {
            // Value 1 (NormallyClosed) is listed before 0 (NormallyOpen).
            // GetSwitchingOutputOverlay and the logic enum compare the values, not the list
            // position.
            SelectionList selectionList = new SelectionList();

            selectionList.Items.Add(new SelctionListItem( "1", arg.Dictionary.Text("DevA_sId_221102_135021")));
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("DevA_sId_221102_135153")));

            return selectionList;
        }

        /// <summary>
        /// This list offers the modes of the switching signal channels
        /// </summary>
        /// <returns>Mode selection</returns>
        [DtmFunction("SSC1.x Config - Mode")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList SwitchingSignalChannelConfigModeList(DtmMethodArgument arg)
        {
            // Values 0 to 3 equal the mode constants. The switching-output visibility predicates
            // below decide which fields appear for the chosen entry.
            SelectionList selectionList = new SelectionList();

            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("30041")));
            selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("7804")));
            selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("29516")));
            selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("7805")));

            return selectionList;
        }

        /// <summary>
        /// This list offers the functions of Output2
        /// </summary>
        /// <returns>Output2 functions</returns>
        [DtmFunction("Function Output 2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList FunctionOutput2(DtmMethodArgument arg)
        {
            // Values 0 and 1 are the same numbers as Output2Mode.Current and
            // Output2Mode.Switching.
            SelectionList selectionList = new SelectionList();

            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("DevE_sId_221012_140843")));
            selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("DevE_sId_221026_115945")));

            return selectionList;
        }

        /// <summary>
        /// Length units keyed by HART code; PhysicalUnitList converts the keys to the context's
        /// unit codes afterwards.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("CheckListSiLimited,UnitList.GetUnitCodeFromHartList")]
        [DDExportableUnitList()]
        public SelectionList PhysicalUnitListHart(DtmMethodArgument arg)
        {
            // The keys must stay HART numbers here because GetUnitCodeFromHartList in the caller
            // expects them.
            UnitList unitlist = new UnitList(UnitList.Table.HART);
            SelectionList result = new SelectionList();
            result.Size = "2";
            result.Items.Add(new SelctionListItem("49", unitlist.Unit(49)));         // mm
            result.Items.Add(new SelctionListItem("45", unitlist.Unit(45)));         // m
            result.Items.Add(new SelctionListItem("47", unitlist.Unit(47)));         // inch
            result.Items.Add(new SelctionListItem("44", unitlist.Unit(44)));         // ft   
            // CheckListSiLimited returns the list that is passed on, so any entries it drops do
            // not reach PhysicalUnitList.
            result = CheckListSiLimited(result, arg);
            return result;
        }

        /// <summary>
        /// liste der Einheiten für Physical Value
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Einheitenliste für Physical Value")]
        [UsedVariables("")]
        [UsedFunctions("PhysicalUnitListHart, CheckListSiLimited,UnitList.GetUnitCodeFromHartList")]
        [DDExportableUnitList()]
        override public SelectionList PhysicalUnitList(DtmMethodArgument arg)
        {
            UnitList unitlist = GetUnitList(arg);
            // Reuses the HART list above and converts its keys for arg.Context; adding a length
            // unit therefore means adding it only to PhysicalUnitListHart.
            SelectionList result = PhysicalUnitListHart(arg);
            result.Size = "2";
            result = UnitList.GetUnitCodeFromHartList(result, arg.Context);
            return result;
        }
        
        /// <summary>
        /// Variant that starts with one length unit only; PhysicalUnitList_SSP converts it like the
        /// full list.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("CheckListSiLimited,UnitList.GetUnitCodeFromHartList")]
        [DDExportableUnitList()]
        public SelectionList PhysicalUnitListHart_SSP(DtmMethodArgument arg)
        {
            // Same steps as PhysicalUnitListHart, including the CheckListSiLimited call, on a
            // one-entry list.
            UnitList unitlist = new UnitList(UnitList.Table.HART);
            SelectionList result = new SelectionList();
            result.Size = "2";
            result.Items.Add(new SelctionListItem("45", unitlist.Unit(45)));         // m
            result = CheckListSiLimited(result, arg);
            return result;
        }

        /// <summary>
        /// liste der Einheiten für Physical Value
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Einheitenliste für Physical Value")]
        [UsedVariables("")]
        [UsedFunctions("PhysicalUnitListHart_SSP, CheckListSiLimited,UnitList.GetUnitCodeFromHartList")]
        [DDExportableUnitList()]
        public SelectionList PhysicalUnitList_SSP(DtmMethodArgument arg)
        {
            UnitList unitlist = GetUnitList(arg);
            // Converts the one-entry HART list the same way PhysicalUnitList converts the full
            // one.
            SelectionList result = PhysicalUnitListHart_SSP(arg);
            result.Size = "2";
            result = UnitList.GetUnitCodeFromHartList(result, arg.Context);
            return result;
        }






        /// <summary>
        /// Temperature units keyed by HART code, converted later by TemperatureUnitList.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("CheckListSiLimited,UnitList.GetUnitCodeFromHartList")]
        [DDExportableUnitList()]
        public SelectionList TemperatureUnitListHart(DtmMethodArgument arg)
        {
            // Three temperature units as HART codes; the keys stay HART numbers until the caller
            // converts them.
            UnitList unitlist = new UnitList(UnitList.Table.HART);
            SelectionList result = new SelectionList();
            result.Size = "2";
            result.Items.Add(new SelctionListItem("32", unitlist.Unit(32)));         // °C
            result.Items.Add(new SelctionListItem("33", unitlist.Unit(33)));         // °F            
            result.Items.Add(new SelctionListItem("35", unitlist.Unit(35)));         // K

            // Unlike the length list, this one passes FilterVisibleItems before
            // CheckListSiLimited, so the visibility filter sees the unrestricted list.
            result = result.FilterVisibleItems(arg.GenerateMaxEnumList);
            result = CheckListSiLimited(result, arg);
            return result;
        }

        /// <summary>
        /// liste der Einheiten für Temperatur
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Einheitenliste für Temperatur")]
        [UsedVariables("")]
        [UsedFunctions("TemperatureUnitListHart, CheckListSiLimited,UnitList.GetUnitCodeFromHartList")]
        [DDExportableUnitList()]
        override public SelectionList TemperatureUnitList(DtmMethodArgument arg)
        {
            UnitList unitlist = GetUnitList(arg);
            // Same conversion chain as PhysicalUnitList, applied to the temperature list.
            SelectionList result = TemperatureUnitListHart(arg);
            result.Size = "2";
            result = UnitList.GetUnitCodeFromHartList(result, arg.Context);
            return result;
        }



        /// <summary>
        /// Variant with only the first temperature unit; filter and limit steps run as in
        /// TemperatureUnitListHart.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("CheckListSiLimited,UnitList.GetUnitCodeFromHartList")]
        [DDExportableUnitList()]
        public SelectionList TemperatureUnitListHart_SSP(DtmMethodArgument arg)
        {
            // A single HART code enters the filter and limit steps below.
            UnitList unitlist = new UnitList(UnitList.Table.HART);
            SelectionList result = new SelectionList();
            result.Size = "2";
            result.Items.Add(new SelctionListItem("32", unitlist.Unit(32)));         // °C

            result = result.FilterVisibleItems(arg.GenerateMaxEnumList);
            result = CheckListSiLimited(result, arg);
            return result;
        }

        /// <summary>
        /// liste der Einheiten für Temperatur
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Einheitenliste für Temperatur")]
        [UsedVariables("")]
        [UsedFunctions("TemperatureUnitListHart_SSP, CheckListSiLimited,UnitList.GetUnitCodeFromHartList")]
        [DDExportableUnitList()]
        public SelectionList TemperatureUnitList_SSP(DtmMethodArgument arg)
        {
            UnitList unitlist = GetUnitList(arg);
            // Converts the single-entry list to the context's unit codes.
            SelectionList result = TemperatureUnitListHart_SSP(arg);
            result.Size = "2";
            result = UnitList.GetUnitCodeFromHartList(result, arg.Context);
            return result;
        }






        /// <summary>
        /// Liste für die Sprachauswahl
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Liste für die Sprachauswahl")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        override public SelectionList DisplaySprache(DtmMethodArgument arg)
        {
            // Keys are device codes, neither sequential nor sorted, and the trailing comments name
            // each language; a new language is added with its own code, not a running index.
            SelectionList result = new SelectionList();
            result.Items.Add(new SelctionListItem("49", arg.Dictionary.Text("2617")));  // English
            result.Items.Add(new SelctionListItem("44", arg.Dictionary.Text("2618")));  // Deutsch
            result.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("2619")));  // Italienisch
            result.Items.Add(new SelctionListItem("34", arg.Dictionary.Text("2620")));  // Französich
            result.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("devB_sId_120206_080650")));  // Spanisch
            result.Items.Add(new SelctionListItem("39", arg.Dictionary.Text("2621")));  // Portugiesisch
            result.Items.Add(new SelctionListItem("31", arg.Dictionary.Text("2622")));  // Niederländisch
            result.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2615")));  // Chinesisch
            result.Items.Add(new SelctionListItem("86", arg.Dictionary.Text("2633")));  // Schwedisch
            result.Items.Add(new SelctionListItem("81", arg.Dictionary.Text("2634")));  // Japanisch
            result.Items.Add(new SelctionListItem("48", arg.Dictionary.Text("devB_sId_130417_115348")));  // Polnisch
            result.Items.Add(new SelctionListItem("42", arg.Dictionary.Text("devB_sId_130417_115356")));  // Norwegisch
            result.Items.Add(new SelctionListItem("90", arg.Dictionary.Text("devB_sId_130417_115252")));  // Türkisch

            return result;
        }

        /// <summary>
        /// Beschreibung: Stromausgang: Verhalten bei Störung
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Stromausgang: Verhalten bei Störung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList CurrentOutputErrorTypeList(DtmMethodArgument arg)
        {
            // Keys 0, 4 and 3 are added in that order. The first two labels are fixed current
            // limits; only the third comes from the dictionary.
            SelectionList result = new SelectionList();
            result.Items.Add(new SelctionListItem("0", "<= 3.6 mA"));
            result.Items.Add(new SelctionListItem("4", ">= 21 mA"));
            result.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("devB_sId_120109_100222")));
            return result;
        }

        /// <summary>
        /// Auswahlmöglichkeiten für die möglichen Anwendungen bei Schüttgut
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Auswahlmöglichkeiten für die möglichen Anwendungen bei Schüttgut")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        override public SelectionList ApplicationTypeSolids(DtmMethodArgument arg)
        {
            // Integer keys here, unlike the string keys of most lists; 0 and 5 are the only solids
            // applications offered.
            SelectionList result = new SelectionList();
            result.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("4521")));
            result.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("devF_sId_386"))); // Schüttgut Turbulent
            return result;
        }

        /// <summary>
        /// Auswahlmöglichkeiten für die möglichen Anwendungen bei Flüssigkeit
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Auswahlmöglichkeiten für die möglichen Anwendungen bei Flüssigkeit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        override public SelectionList ApplicationTypeLiquids(DtmMethodArgument arg)
        {
            // Four liquid applications with keys 0, 1, 4 and 12; key values cannot be derived from
            // list position.
            SelectionList result = new SelectionList();
            result.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("4516")));
            result.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("4519")));
            result.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("devF_sId_379")));
            result.Items.Add(new SelctionListItem(12, arg.Dictionary.Text("devF_sId_386")));   // Turbulenz
            return result;
        }

        /// <summary>
        /// Mögliche Simulationswerte
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Liste für simulierbare Messwerte auf Seite Simulation")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        override public SelectionList Simulation_MeasuredValueList(DtmMethodArgument arg)
        {
            // Entries are conditional. Height or distance follows the adjustment mode, volume,
            // mass and linearised percent need IsFWVersionWithLinearizationAdded, and output 2 and
            // current follow Output2Mode_Mode.
            SelectionList selections = new SelectionList();
            selections.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("2003")), HeightValueVisible, arg);                                 // Füllhöhe
            selections.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("8")), DistanceValueVisible, arg);                                  // Distanz
            selections.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("10")), IsFWVersionWithLinearizationAdded, arg);         // Volumen
            selections.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("11")), IsFWVersionWithLinearizationAdded, arg);         // Masse
            selections.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("9")), IsFWVersionWithLinearizationAdded, arg);          // Linearisiert [%]
            // Switching output 1 is added with plain Add, so it is always present; only its label
            // changes, taking the alternate dictionary text when a second switching output exists.
            selections.Items.Add(new SelctionListItem("28", arg.Dictionary.Text(SwitchingOutput2Visible(arg) ? "DevD_sId_180706_152533" : "DevB_sId_160502_111933")));     // Schaltausgang1
            selections.Items.AddExt(new SelctionListItem("29", arg.Dictionary.Text("DevB_sId_160502_112028")), SwitchingOutput2Visible, arg);        // Schaltausgang2
            selections.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("3502")), CurrentOutputVisible, arg);                                 // Stromausgang
            return selections.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// liefert die Werte die simuliert werden können für den Simulations-Offline-Dialog.
        /// </summary>
        /// <param name="arg">Methodenargument</param>
        /// <returns>Array</returns>
        [DtmFunction("simulierbare werte")]
        [UsedVariables("MainCurrentValue_Value,SecondCurrent_Value_Value,Level_ProportionalValueAndLinValues_Value1,Level_ProportionalValueAndLinValues_Value2,Level_PhysicalDistanceAndHeightValues_Value2,Level_PhysicalDistanceAndHeightValues_Value1,Level_ReliabilityValue_Value,ElectronicTemperatureValue_Value,PA_TB1_SecondaryValue1_Value,PA_TB1_PrimaryValue_Value,PA_FB1_Out_Value,PA_FB2_Out_Value,PA_FB3_Out_Value,FF_TB1_SecondaryValue1_Value,FF_TB1_PrimaryValue_Value,FF_FB1_Out_Value,FF_FB2_Out_Value,FF_FB3_Out_Value")]
        [UsedFunctions("CurrentOutput2Visible")]
        override public SimulationItem[] SimulationValuesList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            ZalvarenSubDeviceId.BusTypes busType = subDevId.BusType;
            // Items are collected in an ArrayList and copied into a typed array at the end, so the
            // array length equals the number of items added.
            ArrayList SimItemsArray = new ArrayList();
            // Height and distance are both added regardless of adjustment mode, each with a value
            // index and a limit index that Vvo3IndexNo returns for this device type.
            SimItemsArray.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value2", "2003", Vvo3IndexNo(Vvo3Struct.SimulationHeight, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationHeightLimits, arg.Context.DeviceTypeId)));
            SimItemsArray.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value1", "8", Vvo3IndexNo(Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));           
            // Switching state 1 is always part of the simulation set.
            SimItemsArray.Add(new SimulationItem("SwitchingState1_Value", "DevB_sId_160502_111933", Vvo3IndexNo(Vvo3Struct.SimulationSwitchingState1, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));
            // Output 2 contributes either this switching state or, on the next line, the main
            // current, depending on Output2Mode_Mode.
            if (SwitchingOutput2Visible(arg)) SimItemsArray.Add(new SimulationItem("SwitchingState2_Value", "DevB_sId_160502_112028", Vvo3IndexNo(Vvo3Struct.SimulationSwitchingState2, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));
            if (CurrentOutputVisible(arg)) SimItemsArray.Add(new SimulationItem("MainCurrentValue_Value", "3502", Vvo3IndexNo(Vvo3Struct.SimulationCurrentOutput, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationCurrentOutputLimits, arg.Context.DeviceTypeId)));

            // Example: output 2 in switching mode gives four items, height, distance and both
            // switching states, so the array has length 4.
            SimulationItem[] simItemsArray = new SimulationItem[SimItemsArray.Count];
            SimItemsArray.CopyTo(simItemsArray);
            return simItemsArray;
        }

        /// <summary>
        /// Auswahlmöglichkeiten für den Reset in eine der kundenspezifischen Voreinstellungen
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Auswahlmöglichkeiten der verschiedenen möglichen Resets")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        override public SelectionList ResetSelectionList(DtmMethodArgument arg)
        {
            // There are two fixed sets. When the full enumeration is generated only key 7 is
            // listed, otherwise keys 1007 and 5010 are offered, so the two sets share no key.
            SelectionList result = new SelectionList();

            if (arg.GenerateMaxEnumList == false)
            {
                result.Items.Add(new SelctionListItem(1007, arg.Dictionary.Text("DevA_sId_220325_090722")));
                result.Items.Add(new SelctionListItem(5010, arg.Dictionary.Text("devB_sId_131001_090346")));
            }
            else
            {
                result.Items.Add(new SelctionListItem(7, arg.Dictionary.Text("DevA_sId_210224_064753")));
            }
            return result;
        }

        /// <summary>
        /// Methode für die Anzeigewert-Liste für das Display
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Auswahlmöglichkeiten für den Anzeigewert auf dem Display")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList DisplayedValueList(DtmMethodArgument arg)
        {
            // Keys 6 and 0 are the same as in the simulation list. Volume, mass and linearised
            // percent depend on DisplayScalingVisible here, not on the linearisation firmware
            // check.
            SelectionList result = new SelectionList();
            result.Items.AddExt(new SelctionListItem(6, arg.Dictionary.Text("2003")), HeightValueVisible, arg);                                 // Füllhöhe
            result.Items.AddExt(new SelctionListItem(0, arg.Dictionary.Text("8")), DistanceValueVisible, arg);                                  // Distanz
            result.Items.AddExt(new SelctionListItem(3, arg.Dictionary.Text("10")), DisplayScalingVisible, arg);         // Volumen
            result.Items.AddExt(new SelctionListItem(2, arg.Dictionary.Text("11")), DisplayScalingVisible, arg);         // Masse
            result.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("9")), DisplayScalingVisible, arg);          // Linearisiert [%]
            return result.FilterVisibleItems( arg.GenerateMaxEnumList );
        }
      
        /// <summary>
        /// Methode für die Abgleich-Liste für das Display
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Auswahlmöglichkeiten für den Abgleich in Distanz oder Füllhöhe")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList AdjustmentModeList(DtmMethodArgument arg)
        {
            // Keys 0 and 1 are the AdjustmentMode values, and both are always offered.
            SelectionList result = new SelectionList();
            result.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("8")));                                 // Distanz
            result.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("2003")));                                 // Füllhöhe            
            return result;
        }

        /// <summary>
        /// Methode für das Format + Automatisch (außer bei Druck)
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Format für den skalierten Wert + Automatisch skalieren")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        override public SelectionList ScalingFormatAutoList(DtmMethodArgument arg)
        {
            // The key of each fixed format equals its number of decimals, from "0" for "#####" to
            // "3" for "##.###".
            SelectionList result = new SelectionList();
            result.Items.Add(new SelctionListItem("0", "#####"));
            result.Items.Add(new SelctionListItem("1", "####.#"));
            result.Items.Add(new SelctionListItem("2", "###.##"));
            result.Items.Add(new SelctionListItem("3", "##.###"));
            // Key 255 is added only while the displayed value is not RangePress (0). With
            // DisplayConfig_DisplayedValue at 0 the list ends after the four fixed formats.
            if (arg.Variables.GetVariable("DisplayConfig_DisplayedValue").ValueInt != (int)Format3RangeNumb.RangePress)
                result.Items.Add(new SelctionListItem("255", arg.Dictionary.Text("1543")));        // Automatisch skalieren
            return result;
        }

      
        /// <summary>
        /// Overrides the bar-graph visibility for this device type.
        /// </summary>
        [DtmFunction("Nur anzeigen bei Geräten mit Lin.-Prozent Wert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        override public bool IsMeasuredValueBarGraphVisible(DtmMethodArgument arg)
        {
            // The bar graph stays hidden whatever the variables hold.
            return false;
        }

        /// <summary>
        /// 2.Schaltausgang sichtbar, wenn der 2. Ausgang != Stromausgang
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("2.Schaltausgang sichtbar, wenn der 2. Ausgang != Stromausgang")]
        [UsedVariables("Output2Mode_Mode")]
        [UsedFunctions("")]
        public bool SwitchingOutput2Visible(DtmMethodArgument arg)
        {
            // True only for the Switching value 1. Any other stored value hides the second
            // switching output in every list, simulation table and measured-value list that calls
            // this predicate.
            return (arg.Variables.GetVariable("Output2Mode_Mode").ValueInt == (int)Output2Mode.Switching);
        }

        /// <summary>
        /// Stromausgang sichtbar, wenn der 2. Ausgang als Stromausgang konfiguriert ist
        /// </summary>
        [DtmFunction("Stromausgang sichtbar, wenn")]
        [UsedVariables("Output2Mode_Mode")]
        [UsedFunctions("")]
        override public bool CurrentOutputVisible(DtmMethodArgument arg)
        {
            // True only for value 0. Since it tests the same variable as SwitchingOutput2Visible,
            // the two never hold at once.
            return (arg.Variables.GetVariable("Output2Mode_Mode").ValueInt == (int)Output2Mode.Current);
            
        }       
        /// <summary>
        /// Distanz sichtbar, wenn Abgleich in Distanz
        /// </summary>
        [DtmFunction("Distanz sichtbar, wenn Abgleich in Distanz")]
        [UsedVariables("AdjustmentMode_Mode")]
        [UsedFunctions("")]
        public bool DistanceValueVisible(DtmMethodArgument arg)
        {
            // For AdjustmentMode_Mode values other than 0 and 1, both this and HeightValueVisible
            // are false, which removes both distance and height from MeasValueList and the
            // selection lists.
            return (arg.Variables.GetVariable("AdjustmentMode_Mode").ValueInt == (int)AdjustmentMode.Distance);
        }
        /// <summary>
        /// Füllhöhe sichtbar, wenn Abgleich in Füllhöhe
        /// </summary>   
        [DtmFunction("Distanz sichtbar, wenn")]
        [UsedVariables("AdjustmentMode_Mode")]
        [UsedFunctions("")]
        public bool HeightValueVisible(DtmMethodArgument arg)
        {
            // PrePageSimulationP3Generic, GetDefaultSimulation and the simulation parameter-name
            // methods all branch on this predicate.
            return (arg.Variables.GetVariable("AdjustmentMode_Mode").ValueInt == (int)AdjustmentMode.Height);
        }
        /// <summary>
        /// State of device test file generation function.
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Funktion: Gerätetest erstellen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        override public bool DeviceTestFunctionAvailable(DtmMethodArgument arg)
        {
            // Device-test generation is switched off for this device type.
            return false;
        }
        #endregion

        #region Color Adjustment

        /// <summary>
        /// Farbauswahlmöglichkeiten für Leuchtring zur Anzeige der 'Individuelle Signalisierung Schaltausgang'
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Anzeige der Farbauswahl für 'Individuelle Signalisierung Schaltausgang'")]
        [UsedVariables("LedSignalisationStyle_SignalisationStyle,LedCustomerColourSelection_SwitchingState1")]
        [UsedFunctions("")]
        override public bool ColorAdjustmentSwitchingStateVisible(DtmMethodArgument arg)
        {
            // Visible only when both the signalisation style and the switching-state colour
            // selection are 0; any other combination, including style 2, hides it.
            bool visible = false;
            if (arg.Variables.GetVariable("LedSignalisationStyle_SignalisationStyle").ValueInt == 0) // Individuell?
            {
                if (arg.Variables.GetVariable("LedCustomerColourSelection_SwitchingState1").ValueInt == 0)
                {
                    visible = true;
                }
            }
            return visible;
        }

        /// <summary>
        /// Farbauswahlmöglichkeiten für Leuchtring zur Anzeige der 'Individuelle Signalisierung Betriebszustand'
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Anzeige der Farbauswahl für 'Individuelle Signalisierung Betriebszustand'")]
        [UsedVariables("LedSignalisationStyle_SignalisationStyle,LedCustomerColourSelection_OperationState")]
        [UsedFunctions("")]
        override public bool ColorAdjustmentOperateVisible(DtmMethodArgument arg)
        {
            // Same two-step test as above, using the operation-state colour selection.
            bool visible = false;
            if (arg.Variables.GetVariable("LedSignalisationStyle_SignalisationStyle").ValueInt == 0) // Individuell?
            {
                if (arg.Variables.GetVariable("LedCustomerColourSelection_OperationState").ValueInt == 0)
                {
                    visible = true;
                }
            }
            return visible;
        }

        /// <summary>
        /// Farbauswahlmöglichkeiten für Leuchtring zur Anzeige der 'Individuelle Signalisierung Störung'
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Anzeige der Farbauswahl für 'Individuelle Signalisierung Störung'")]
        [UsedVariables("LedSignalisationStyle_SignalisationStyle,LedCustomerColourSelection_DeviceState")]
        [UsedFunctions("")]
        override public bool ColorAdjustmentStateVisible(DtmMethodArgument arg)
        {
            // Unlike the two methods above, style 2 also qualifies, but the device-state colour
            // selection must still be 0. Example: style 2 with selection 0 gives true, style 1
            // gives false.
            bool visible = false;
            if (arg.Variables.GetVariable("LedSignalisationStyle_SignalisationStyle").ValueInt == 0
                || arg.Variables.GetVariable("LedSignalisationStyle_SignalisationStyle").ValueInt == 2) // Individuell / KSP?
            {
                if (arg.Variables.GetVariable("LedCustomerColourSelection_DeviceState").ValueInt == 0)
                {
                    visible = true;
                }
            }
            return visible;
        }

        
        /// <summary>
        /// Farbauswahlmöglichkeiten für Leuchtring zur Anzeige der 'Signalisierung Störung'
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Anzeige der Farbauswahl für 'Signalisierung Störung'")]
        [UsedVariables("LedSignalisationStyle_SignalisationStyle")]
        [UsedFunctions("")]
        public bool LedCustomerColourSelection_DeviceState_Visible(DtmMethodArgument arg)
        {
            // Depends only on the style, true for 0 or 2. ColorAdjustmentStateVisible adds the
            // check on the colour selection itself.
            bool visible = false;
            if (arg.Variables.GetVariable("LedSignalisationStyle_SignalisationStyle").ValueInt == 0
                || arg.Variables.GetVariable("LedSignalisationStyle_SignalisationStyle").ValueInt == 2) // Individuell / KSP?
            {
                visible = true;
            }
            return visible;
        }

        /// <summary>
        /// Geräte mit Leuchtring: Individuelle Signalisierung eingeschaltet
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Geräte mit Leuchtring: Individuelle Signalisierung eingeschaltet")]
        [UsedVariables("LedSignalisationStyle_SignalisationStyle")]
        [UsedFunctions("")]
        public bool LedCustomerColourSelectionVisible(DtmMethodArgument arg)
        {
            // True only for style 0; style 2 fails here although it passes
            // LedCustomerColourSelection_DeviceState_Visible.
            if (arg.Variables.GetVariable("LedSignalisationStyle_SignalisationStyle").ValueInt == 0)
                return true;
            else
                return false;
        }

        #endregion
      
        

        #region Displayareas Led Settings

        /// <summary>
        /// Methode zur Anzeige der Seite Bereich 1 auf der Ausgangsseite
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Seite Bereich nur anzeigen, wenn mindestens X Bereiche ausgewählt ist")]
        [UsedVariables("LedRangesNumRanges_SignalisationStyle")]
        [UsedFunctions("")]
        public bool DisplayArea1Visible(DtmMethodArgument arg)
        {
            // The stored range count is zero-based, so value n means n+1 ranges. Area 1 is visible
            // for every non-negative value, and area k needs a value of at least k−1.
            return (arg.Variables.GetVariable("LedRangesNumRanges_SignalisationStyle").ValueInt >= 0) ? true : false;
        }
        /// <summary>
        /// Methode zur Anzeige der Seite Bereich 2 auf der Ausgangsseite
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Seite Bereich nur anzeigen, wenn mindestens X Bereiche ausgewählt ist")]
        [UsedVariables("LedRangesNumRanges_SignalisationStyle")]
        [UsedFunctions("")]
        public bool DisplayArea2Visible(DtmMethodArgument arg)
        {
            // Area 2 appears from value 1 (two ranges) upward.
            return (arg.Variables.GetVariable("LedRangesNumRanges_SignalisationStyle").ValueInt >= 1) ? true : false;
        }

        /// <summary>
        /// Methode zur Anzeige der Seite Bereich 3 auf der Ausgangsseite
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Seite Bereich nur anzeigen, wenn mindestens X Bereiche ausgewählt ist")]
        [UsedVariables("LedRangesNumRanges_SignalisationStyle")]
        [UsedFunctions("")]
        public bool DisplayArea3Visible(DtmMethodArgument arg)
        {
            // Area 3 appears from value 2 (three ranges) upward.
            return (arg.Variables.GetVariable("LedRangesNumRanges_SignalisationStyle").ValueInt >= 2) ? true : false;
        }

        /// <summary>
        /// Methode zur Anzeige der Seite Bereich 4 auf der Ausgangsseite
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Seite Bereich nur anzeigen, wenn mindestens X Bereiche ausgewählt ist")]
        [UsedVariables("LedRangesNumRanges_SignalisationStyle")]
        [UsedFunctions("")]
        public bool DisplayArea4Visible(DtmMethodArgument arg)
        {
            // Area 4 appears from value 3 (four ranges) upward.
            return (arg.Variables.GetVariable("LedRangesNumRanges_SignalisationStyle").ValueInt >= 3) ? true : false;
        }

        /// <summary>
        /// Methode zur Anzeige der Seite Bereich 5 auf der Ausgangsseite
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Seite Bereich nur anzeigen, wenn mindestens X Bereiche ausgewählt ist")]
        [UsedVariables("LedRangesNumRanges_SignalisationStyle")]
        [UsedFunctions("")]
        public bool DisplayArea5Visible(DtmMethodArgument arg)
        {
            // Area 5 appears only at value 4, the largest key SignalisationStyleNumRangesList
            // offers.
            return (arg.Variables.GetVariable("LedRangesNumRanges_SignalisationStyle").ValueInt >= 4) ? true : false;
        }

        /// <summary>
        /// Methode, zur Ermittlung der Editierbarkeit der Bereichsgrenze Bereich 1 auf der Bereichsseite
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Editierbarkeit Breichsgrenze Bereich 1")]
        [UsedVariables("LedRangesNumRanges_SignalisationStyle")]
        [UsedFunctions("")]
        public bool DisplayArea1RangeVisible(DtmMethodArgument arg)
        {
            // Limits use a strict comparison, one step stricter than page visibility. Example:
            // value 2 (three ranges) shows areas 1 to 3 but makes only the limits of areas 1 and 2
            // editable, so the last shown area has no editable limit.
            return (arg.Variables.GetVariable("LedRangesNumRanges_SignalisationStyle").ValueInt > 0) ? true : false;
        }

        /// <summary>
        /// Methode, zur Ermittlung der Editierbarkeit der Bereichsgrenze Bereich 2 auf der Bereichsseite
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Editierbarkeit Breichsgrenze Bereich 2")]
        [UsedVariables("LedRangesNumRanges_SignalisationStyle")]
        [UsedFunctions("")]
        public bool DisplayArea2RangeVisible(DtmMethodArgument arg)
        {
            // Editable from value 2 upward, that is, with three or more ranges.
            return (arg.Variables.GetVariable("LedRangesNumRanges_SignalisationStyle").ValueInt > 1) ? true : false;
        }

        /// <summary>
        /// Methode, zur Ermittlung der Editierbarkeit der Bereichsgrenze Bereich 3 auf der Bereichsseite
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Editierbarkeit Breichsgrenze Bereich 3")]
        [UsedVariables("LedRangesNumRanges_SignalisationStyle")]
        [UsedFunctions("")]
        public bool DisplayArea3RangeVisible(DtmMethodArgument arg)
        {
            // Editable from value 3 upward, that is, with four or five ranges.
            return (arg.Variables.GetVariable("LedRangesNumRanges_SignalisationStyle").ValueInt > 2) ? true : false;
        }

        /// <summary>
        /// Methode, zur Ermittlung der Editierbarkeit der Bereichsgrenze Bereich 4 auf der Bereichsseite
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Editierbarkeit Breichsgrenze Bereich 4")]
        [UsedVariables("LedRangesNumRanges_SignalisationStyle")]
        [UsedFunctions("")]
        public bool DisplayArea4RangeVisible(DtmMethodArgument arg)
        {
            // Editable only at value 4, with five ranges.
            return (arg.Variables.GetVariable("LedRangesNumRanges_SignalisationStyle").ValueInt > 3) ? true : false;
        }

        /// <summary>
        /// Methode, zur Ermittlung der Editierbarkeit der Bereichsgrenze Bereich 5 auf der Bereichsseite
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Editierbarkeit Breichsgrenze Bereich 5")]
        [UsedVariables("LedRangesNumRanges_SignalisationStyle")]
        [UsedFunctions("")]
        public bool DisplayArea5RangeVisible(DtmMethodArgument arg)
        {
            // Needs a value above 4, which SignalisationStyleNumRangesList does not offer, so this
            // is false for any value chosen from that list.
            return (arg.Variables.GetVariable("LedRangesNumRanges_SignalisationStyle").ValueInt > 4) ? true : false;
        }


        /// <summary>
        /// Farben für Bereich X nur anzeigen, wenn die Farbauswahl auf Individuell steht
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Farben nur anzeigen, wenn ColourSelection für Bereich X auf Individuell steht")]
        [UsedVariables("")]
        [UsedFunctions("ColourSelectionRange1Visible,ColourSelectionRange2Visible,ColourSelectionRange3Visible,ColourSelectionRange4Visible,ColourSelectionRange5Visible")]
        public bool ColourSelectionRangeXVisible(DtmMethodArgument arg, int x)
        {
            // Range numbers 1 to 4 go to their own predicate; every other value, including 0,
            // negatives and numbers above 5, falls through to range 5.
            if (x == 1)
                return ColourSelectionRange1Visible(arg);
            else if (x == 2)
                return ColourSelectionRange2Visible(arg);
            else if(x == 3)
                return ColourSelectionRange3Visible(arg);
            else if (x == 4)
                return ColourSelectionRange4Visible(arg);
            return ColourSelectionRange5Visible(arg);
        }

        /// <summary>
        /// Farben für Bereich 1 nur anzeigen, wenn die Farbauswahl auf Individuell steht
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Farben nur anzeigen, wenn ColourSelection für Bereich X auf Individuell steht")]
        [UsedVariables("LedRangeColourRange1_ColourSelection")]
        [UsedFunctions("")]
        public bool ColourSelectionRange1Visible(DtmMethodArgument arg)
        {
            // Colour selection 0 stands for customer colours, the same case in which
            // GetRangeColour reads the range's RGB variables.
            return (arg.Variables.GetVariable("LedRangeColourRange1_ColourSelection").ValueInt == 0) ? true : false;
        }

        /// <summary>
        /// Farben für Bereich 2 nur anzeigen, wenn die Farbauswahl auf Individuell steht
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Farben nur anzeigen, wenn ColourSelection für Bereich X auf Individuell steht")]
        [UsedVariables("LedRangeColourRange2_ColourSelection")]
        [UsedFunctions("")]
        public bool ColourSelectionRange2Visible(DtmMethodArgument arg)
        {
            // Same test for range 2.
            return (arg.Variables.GetVariable("LedRangeColourRange2_ColourSelection").ValueInt == 0) ? true : false;
        }
                
        /// <summary>
        /// Farben für Bereich 3 nur anzeigen, wenn die Farbauswahl auf Individuell steht
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Farben nur anzeigen, wenn ColourSelection für Bereich X auf Individuell steht")]
        [UsedVariables("")]
        [UsedFunctions("ColourSelectionRange3Visible")]
        public bool ColourSelectionRange3Visible(DtmMethodArgument arg)
        {
            // Same test for range 3, reading LedRangeColourRange3_ColourSelection.
            return (arg.Variables.GetVariable("LedRangeColourRange3_ColourSelection").ValueInt == 0) ? true : false;
        }
        
        /// <summary>
        /// Farben für Bereich 4 nur anzeigen, wenn die Farbauswahl auf Individuell steht
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Farben nur anzeigen, wenn ColourSelection für Bereich X auf Individuell steht")]
        [UsedVariables("LedRangeColourRange4_ColourSelection")]
        [UsedFunctions("")]
        public bool ColourSelectionRange4Visible(DtmMethodArgument arg)
        {
            // Same test for range 4.
            return (arg.Variables.GetVariable("LedRangeColourRange4_ColourSelection").ValueInt == 0) ? true : false;
        }
        
        /// <summary>
        /// Farben für Bereich 5 nur anzeigen, wenn die Farbauswahl auf Individuell steht
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Farben nur anzeigen, wenn ColourSelection für Bereich X auf Individuell steht")]
        [UsedVariables("LedRangeColourRange5_ColourSelection")]
        [UsedFunctions("")]
        public bool ColourSelectionRange5Visible(DtmMethodArgument arg)
        {
            // Same test for range 5, also the fallback target of ColourSelectionRangeXVisible.
            return (arg.Variables.GetVariable("LedRangeColourRange5_ColourSelection").ValueInt == 0) ? true : false;
        }

        #endregion

        /// <summary>
        /// Trend availability for this device family.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DtmTrendAvailable(string subDeviceTypeId)
        {
            // Trend is offered whatever sub-device type id is passed.
            return true;
        }

        /// <summary>
        /// Names the parameters whose displayed value is taken from an assigned list.
        /// </summary>
        [DtmFunction("Werte, die einen Wert aus der zugeordneten Liste erhalten sollen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        override public bool IsMeasuredValueListFunction(string parName)
        {
            // Only the two switching-state values return true. Every other name, including a null
            // string, reaches the default case and returns false.
            switch (parName)
            {
                case "SwitchingState1_Value":
                case "SwitchingState2_Value":
                    return true;

                default:
                    return false;
            }
        }


        #region Local operation visibility functions




        /// <summary>
        /// The page with the device display adjustment is only visible on the PlicsLight with display
        /// </summary>
        [DtmFunction("Seite Anzeige nur bei Ausführungen mit Display anzeigen")]
        [UsedVariables("ElectronicsInformationPlicsLight_DisplayType")]
        [UsedFunctions("")]
        override public bool DisplayVisible(DtmMethodArgument arg)
        {
            // Only display type 2 counts as having a display; DisplayIndicationVisible also
            // accepts type 1.
            return (arg.Variables.GetVariable("ElectronicsInformationPlicsLight_DisplayType").ValueInt == 2);
        }

        /// <summary>
        /// Scaling is only visible on devices with display and newer than version 1.1
        /// </summary>
        [DtmFunction("Seite Skalierung nur bei Ausführungen mit Display u. ab Version 1.1 anzeigen")]
        [UsedVariables("ElectronicsInformationPlicsLight_DisplayType")]
        [UsedFunctions("")]
        public bool DisplayScalingVisible(DtmMethodArgument arg)
        {
            // The firmware is parsed from the string form of FirmwareVersion and compared as a
            // composite number. Below the threshold, scaling stays hidden even with a display; at
            // or above it, the result is whatever DisplayVisible returns.
            DeviceVersionInfo instVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
            if (instVersion.Composite >= 1010002)       // 1.1.0.2
                return DisplayVisible(arg);
            else
                return false;
        }

        /// <summary>
        /// Scaling page is only visible if the pressure value is displayed and the display scaling is visible
        /// </summary>
        [DtmFunction("Sichtbarkeit Seite Skalierung (zur Auswahl Druck/Skaliert ist ab Version 1.5.0.0 verfügbar")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("ScalingPageVisible")]
        public bool ScalingPageVisibleKSP(DtmMethodArgument arg)
        {
            // Only when the displayed value is RangePress (0) does the firmware and display check
            // run. This is the same condition under which ScalingFormatAutoList leaves out
            // automatic scaling.
            if (arg.Variables.GetVariable("DisplayConfig_DisplayedValue").ValueInt != (int)Format3RangeNumb.RangePress)
                return false;
            else
                return DisplayScalingVisible(arg);
        }

        /// <summary>
        /// The page with the 360 display 
        /// </summary>
        [DtmFunction("Seite 360° Statusanzeige anzeigen")]
        [UsedVariables("ElectronicsInformationPlicsLight_DisplayType")]
        [UsedFunctions("")]
        public bool DisplayIndicationVisible(DtmMethodArgument arg)
        {
            // True for display types 1 and 2. Every device that passes DisplayVisible also shows
            // this page, and type 1 shows this page without passing DisplayVisible.
            return (arg.Variables.GetVariable("ElectronicsInformationPlicsLight_DisplayType").ValueInt == 1 || arg.Variables.GetVariable("ElectronicsInformationPlicsLight_DisplayType").ValueInt == 2);
        }

        /// <summary>
        /// The page with the adjustment displays a note where you must write your device adjustment to the device
        /// </summary>
        [DtmFunction("Nach dem Ändern der Abgleichart muss diese ins Gerät geschrieben werden")]
        [UsedVariables("AdjustmentMode_Mode")]
        [UsedFunctions("")]
        public bool AdjustmentNoteVisible(DtmMethodArgument arg)
        {
            // The note needs live communication and the validModified status on
            // AdjustmentMode_Mode; offline, or with any other status, it stays hidden.
            return (arg.Context.CommunicationPossible && (arg.Variables.GetVariable("AdjustmentMode_Mode").Status == InstanceVariables.InstanceDataStatusTypes.validModified));
        }


        /// <summary>
        /// Ausgang1: Sichtbarkeit Schaltpunkt 1 
        /// </summary>
        [DtmFunction("Schaltausgang 1: Sichtbarkeit Schaltpunkt 1")]
        [UsedVariables("V_SSP_SSC01_Config_Mode")]
        [UsedFunctions("")]
        public bool SwitchingOutput1SP1Visible(DtmMethodArgument arg)
        {
            // Mode table shared by the predicates below. PNPOn (0) hides SP1, SP2, logic, delays
            // and hysteresis; PNPHysteresis (1) hides only hysteresis; PNPWindow (2) shows all;
            // PnpHysteresisSingle (3) shows all except SP2.
            return (arg.Variables.GetVariable("V_SSP_SSC01_Config_Mode").ValueInt != (int)DoubleOutputSwitchConfigIndexList.PNPOn);
        }

        /// <summary>
        /// Ausgang1: Sichtbarkeit Schaltpunkt 2
        /// </summary>
        [DtmFunction("Schaltausgang 2: Sichtbarkeit Schaltpunkt 2")]
        [UsedVariables("V_SSP_SSC01_Config_Mode")]
        [UsedFunctions("")]
        public bool SwitchingOutput1SP2Visible(DtmMethodArgument arg)
        {
            // SP2 is shown only for modes 1 and 2, the two modes with two switching points.
            return ( (arg.Variables.GetVariable("V_SSP_SSC01_Config_Mode").ValueInt != (int)DoubleOutputSwitchConfigIndexList.PNPOn) && (arg.Variables.GetVariable("V_SSP_SSC01_Config_Mode").ValueInt != (int)SingleOutputSwitchConfigIndexList.PnpHysteresisSingle) );
        }

        /// <summary>
        /// Ausgang2: Sichtbarkeit Schaltpunkt 1
        /// </summary>
        [DtmFunction("Schaltausgang 2: Sichtbarkeit Schaltpunkt 1")]
        [UsedVariables("V_SSP_SSC02_Config_Mode")]
        [UsedFunctions("")]
        public bool SwitchingOutput2SP1Visible(DtmMethodArgument arg)
        {
            // Same SP1 rule as output 1, read from V_SSP_SSC02_Config_Mode.
            return (arg.Variables.GetVariable("V_SSP_SSC02_Config_Mode").ValueInt != (int)DoubleOutputSwitchConfigIndexList.PNPOn);
        }

        /// <summary>
        /// Ausgang2: Sichtbarkeit Schaltpunkt 2
        /// </summary>
        [DtmFunction("Schaltausgang 2: Sichtbarkeit Schaltpunkt 2")]
        [UsedVariables("V_SSP_SSC02_Config_Mode")]
        [UsedFunctions("")]
        public bool SwitchingOutput2SP2Visible(DtmMethodArgument arg)
        {
            // SP2 of output 2 is shown for modes 1 and 2 only.
            return ((arg.Variables.GetVariable("V_SSP_SSC02_Config_Mode").ValueInt != (int)DoubleOutputSwitchConfigIndexList.PNPOn) && (arg.Variables.GetVariable("V_SSP_SSC02_Config_Mode").ValueInt != (int)SingleOutputSwitchConfigIndexList.PnpHysteresisSingle));
        }

        /// <summary>
        /// Ausgang1: Sichtbarkeit Logik
        /// </summary>
        [DtmFunction("Schaltausgang 1: Sichtbarkeit Logik")]
        [UsedVariables("V_SSP_SSC01_Config_Mode")]
        [UsedFunctions("")]
        public bool SwitchingOutput1LogicVisible(DtmMethodArgument arg)
        {
            // Logic is shown for modes 1 to 3.
            return (arg.Variables.GetVariable("V_SSP_SSC01_Config_Mode").ValueInt != (int)DoubleOutputSwitchConfigIndexList.PNPOn);
        }

        /// <summary>
        /// Ausgang2: Sichtbarkeit Logik
        /// </summary>
        [DtmFunction("Schaltausgang 2: Sichtbarkeit Logik")]
        [UsedVariables("V_SSP_SSC02_Config_Mode")]
        [UsedFunctions("")]
        public bool SwitchingOutput2LogicVisible(DtmMethodArgument arg)
        {
            // Logic of output 2 is shown for modes 1 to 3.
            return (arg.Variables.GetVariable("V_SSP_SSC02_Config_Mode").ValueInt != (int)DoubleOutputSwitchConfigIndexList.PNPOn);
        }

        /// <summary>
        /// Ausgang1: Sichtbarkeit Hysterese
        /// </summary>
        [DtmFunction("Schaltausgang 1: Sichtbarkeit Hysterese")]
        [UsedVariables("V_SSP_SSC01_Config_Mode")]
        [UsedFunctions("")]
        public bool SwitchingOutput1HysteresisVisible(DtmMethodArgument arg)
        {
            // Hysteresis is shown for modes 3 and 2, not for modes 0 and 1.
            return((arg.Variables.GetVariable("V_SSP_SSC01_Config_Mode").ValueInt == (int)SingleOutputSwitchConfigIndexList.PnpHysteresisSingle) || (arg.Variables.GetVariable("V_SSP_SSC01_Config_Mode").ValueInt == (int)DoubleOutputSwitchConfigIndexList.PNPWindow));
        }

        /// <summary>
        /// Ausgang2: Sichtbarkeit Hysterese
        /// </summary>
        [DtmFunction("Schaltausgang 2: Sichtbarkeit Hysterese")]
        [UsedVariables("V_SSP_SSC02_Config_Mode")]
        [UsedFunctions("")]
        public bool SwitchingOutput2HysteresisVisible(DtmMethodArgument arg)
        {
            // Same hysteresis rule for output 2.
            return ((arg.Variables.GetVariable("V_SSP_SSC02_Config_Mode").ValueInt == (int)SingleOutputSwitchConfigIndexList.PnpHysteresisSingle) || (arg.Variables.GetVariable("V_SSP_SSC02_Config_Mode").ValueInt == (int)DoubleOutputSwitchConfigIndexList.PNPWindow));
        }

        /// <summary>
        /// Ausgang1: Sichtbarkeit Schaltverzögerung
        /// </summary>
        [DtmFunction("Schaltausgang 1: Sichtbarkeit Schaltverzögerung")]
        [UsedVariables("V_SSP_SSC01_Config_Mode")]
        [UsedFunctions("")]
        public bool SwitchingOutput1OnDelayTimeVisible(DtmMethodArgument arg)
        {
            // The delay fields appear for modes 1 to 3, the same modes in which
            // GetSwitchingOutputOverlay uses the delay values to pick an image.
            return (arg.Variables.GetVariable("V_SSP_SSC01_Config_Mode").ValueInt != (int)DoubleOutputSwitchConfigIndexList.PNPOn);
        }

        /// <summary>
        /// Ausgang2: Sichtbarkeit Schaltverzögerung
        /// </summary>
        [DtmFunction("Schaltausgang 2: Sichtbarkeit Schaltverzögerung")]
        [UsedVariables("V_SSP_SSC02_Config_Mode")]
        [UsedFunctions("")]
        public bool SwitchingOutput2OnDelayTimeVisible(DtmMethodArgument arg)
        {
            // On-delay of output 2 follows the same rule.
            return (arg.Variables.GetVariable("V_SSP_SSC02_Config_Mode").ValueInt != (int)DoubleOutputSwitchConfigIndexList.PNPOn);
        }

        /// <summary>
        /// Ausgang1: Sichtbarkeit Rückschaltverzögerung
        /// </summary>
        [DtmFunction("Schaltausgang 1: Sichtbarkeit Rückschaltverzögerung")]
        [UsedVariables("V_SSP_SSC01_Config_Mode")]
        [UsedFunctions("")]
        public bool SwitchingOutput1OffDelayTimeVisible(DtmMethodArgument arg)
        {
            // Off-delay of output 1 is shown for modes 1 to 3.
            return (arg.Variables.GetVariable("V_SSP_SSC01_Config_Mode").ValueInt != (int)DoubleOutputSwitchConfigIndexList.PNPOn);
        }

        /// <summary>
        /// Ausgang2: Sichtbarkeit Rückschaltverzögerung
        /// </summary>
        [DtmFunction("Schaltausgang 2: Sichtbarkeit Rückschaltverzögerung")]
        [UsedVariables("V_SSP_SSC02_Config_Mode")]
        [UsedFunctions("")]
        public bool SwitchingOutput2OffDelayTimeVisible(DtmMethodArgument arg)
        {
            // Off-delay of output 2 is shown for modes 1 to 3.
            return (arg.Variables.GetVariable("V_SSP_SSC02_Config_Mode").ValueInt != (int)DoubleOutputSwitchConfigIndexList.PNPOn);
        }

        /// <summary>
        /// Sichtbarkeit Stromausgang Distanz
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Stromausgang Distanz")]
        [UsedVariables("Output2Mode_Mode,AdjustmentMode_Mode")]
        [UsedFunctions("")]
        public bool CurrentOutputDistanceVisible(DtmMethodArgument arg)
        {
            // Output 2 must be a current output and the adjustment must be in distance. The height
            // variant below covers adjustment value 1, so at most one of the two is true.
            return(arg.Variables.GetVariable("Output2Mode_Mode").ValueInt == (int)Output2Mode.Current) && (arg.Variables.GetVariable("AdjustmentMode_Mode").ValueInt == (int)AdjustmentMode.Distance);
        }

        /// <summary>
        /// Sichtbarkeit Stromausgang Füllhöhe
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit Stromausgang Füllhöhe")]
        [UsedVariables("Output2Mode_Mode,AdjustmentMode_Mode")]
        [UsedFunctions("")]
        public bool CurrentOutputHeightVisible(DtmMethodArgument arg)
        {
            // Current output with height adjustment; false whenever output 2 is switching.
            return (arg.Variables.GetVariable("Output2Mode_Mode").ValueInt == (int)Output2Mode.Current) && (arg.Variables.GetVariable("AdjustmentMode_Mode").ValueInt == (int)AdjustmentMode.Height);
        }

        /// <summary>
        /// Sichtbarkeit Schaltpunkt 1 in LiveAdjustment
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Abgleich mit Medium: Sichtbarkeit Schaltpunkt 1")]
        [UsedVariables("")]
        [UsedFunctions("TeachSelectChannelOutput1Visible,TeachSelectChannelOutput2Visible")]
        public bool LiveAdjustmentTeachInSp1Visible(DtmMethodArgument arg)
        {
            // SP1 is shown when at least one channel can be taught. With output 1 in PNPOn and
            // output 2 either in PNPOn or not switching, it is hidden.
            return (TeachSelectChannelOutput1Visible(arg) || TeachSelectChannelOutput2Visible(arg));
        }

        /// <summary>
        /// Sichtbarkeit Schaltpunkt 2 (abhängig von eingestelltem Schaltausgang) in LiveAdjustment
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Abgleich mit Medium: Sichtbarkeit Schaltpunkt 2 (abhängig von eingestelltem Schaltausgang")]
        [UsedVariables("V_SSP_TI_TeachSelect_Channel")]
        [UsedFunctions("SwitchingOutput1SP2Visible,SwitchingOutput2SP2Visible")]
        public bool LiveAdjustmentTeachInSp2Visible(DtmMethodArgument arg)
        {
            // Channel 1 uses output 1's SP2 rule. Every other channel value, 2 or anything else,
            // falls through to output 2's rule.
            if (arg.Variables.GetVariable("V_SSP_TI_TeachSelect_Channel").ValueInt == 1)
                return SwitchingOutput1SP2Visible(arg);
            return SwitchingOutput2SP2Visible(arg);
        }

        /// <summary>
        /// Sichtbarkeit Auswahl für den TeachIn Schaltausgang 1
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Abgleich mit Medium: Sichtbarkeit Auswahl Schaltausgang 1")]
        [UsedVariables("V_SSP_SSC01_Config_Mode")]
        [UsedFunctions("")]
        public bool TeachSelectChannelOutput1Visible(DtmMethodArgument arg)
        {
            // Same test as SwitchingOutput1SP1Visible, so the teach entry for output 1 exists
            // exactly when output 1 has an SP1.
            return (arg.Variables.GetVariable("V_SSP_SSC01_Config_Mode").ValueInt != (int)DoubleOutputSwitchConfigIndexList.PNPOn);
        }

        /// <summary>
        /// Sichtbarkeit Auswahl für den TeachIn Schaltausgang 2
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Abgleich mit Medium: Sichtbarkeit Auswahl Schaltausgang 1")]
        [UsedVariables("V_SSP_SSC02_Config_Mode")]
        [UsedFunctions("SwitchingOutput2Visible")]
        public bool TeachSelectChannelOutput2Visible(DtmMethodArgument arg)
        {
            // The channel 2 entry needs output 2's mode to be other than PNP-on, and it also needs
            // output 2 to be a switching output.
            return (arg.Variables.GetVariable("V_SSP_SSC02_Config_Mode").ValueInt != (int)DoubleOutputSwitchConfigIndexList.PNPOn)
                    &&  SwitchingOutput2Visible(arg);
        }

        /// <summary>
        /// Benutzerdefinierte Einheit eingestellt?
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Benutzerdefinierte Einheit ausgewählt?")]
        [UsedVariables("DisplayScalingUnit_UnitCode")]
        [UsedFunctions("")]
        public bool UserDefinedUnitSelected(DtmMethodArgument arg)
        {
            // Compares with UserDefinedUnitNo (1995), the key ScalingUnitsList gives the
            // user-defined entry without HART conversion.
            return (arg.Variables.GetVariable("DisplayScalingUnit_UnitCode").ValueInt == UserDefinedUnitNo);
        }

        /// <summary>
        /// Linearisierung ist erst ab Version 1.2.0.0 verfügbar
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Linearisierung ist erst ab Version 1.2.0.0 verfügbar")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        public bool IsFWVersionWithLinearizationAdded(DtmMethodArgument arg)
        {
            // Firmware below this composite threshold hides volume, mass and linearised percent in
            // Simulation_MeasuredValueList.
            DeviceVersionInfo instVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
            return (instVersion.Composite >= 1020000);      // 1.2.0.0
        }

        /// <summary>
        /// Linearisierung ist noch nicht verfügbar
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Linearisierung ist noch nicht verfügbar")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        public bool IsFWVersionLessThanLinearizationAdded(DtmMethodArgument arg)
        {
            // This is the exact negation of IsFWVersionWithLinearizationAdded, so for any firmware
            // string exactly one of the two predicates holds.
            return !IsFWVersionWithLinearizationAdded(arg);
        }

        #endregion

        #region Local operation menu entries

        /// <summary>
        /// List of Measured Values displayed in DTM
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>Array of displayed Measured Values</returns>
        [DtmFunction("Liste der Messwerte die im DTM angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = subDevId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = subDevId.MeasType;

            // The order is fixed: the adjustment-mode value, reliability, electronics temperature,
            // measurement rate, switching state 1, then the output 2 value.
            MvItemInfoList MV_List = new MvItemInfoList();
            // With AdjustmentMode_Mode at 0 only distance is listed, and at 1 only height; other
            // values list neither.
            if (DistanceValueVisible(arg)) MV_List.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg));// P1
            if (HeightValueVisible(arg)) MV_List.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg));// P2
            MV_List.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg));                        // Reliability
            MV_List.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));                     // Elektronik-Temperatur
            MV_List.Items.Add(new MvItemInfo("MeasurementRateValue_Value", arg));                           // Messrate
            MV_List.Items.Add(new MvItemInfo("SwitchingState1_Value", arg));
            // Output 2 contributes at most one entry: switching state 2 in switching mode, or the
            // main current in current mode.
            if (SwitchingOutput2Visible(arg)) MV_List.Items.Add(new MvItemInfo("SwitchingState2_Value", arg));
            if (CurrentOutputVisible(arg)) MV_List.Items.Add(new MvItemInfo("MainCurrentValue_Value", arg));
            return MV_List;
        }

        /// <summary>
        /// New displayed areas submenu text.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sub-Text für Menüpunkt Betiebszustände")]
        [UsedVariables("LedRangesNumRanges_SignalisationStyle")]
        [UsedFunctions("")]
        public string DisplayAreasMenuText(DtmMethodArgument arg)
        {
            // The count is stored zero-based, so the menu text shows the value plus one.
            InstanceVariable numOfDisplayedRanges = arg.Variables.GetVariable("LedRangesNumRanges_SignalisationStyle");
            // The value is used only with allDataLoaded status. A missing variable or any other
            // status gives "---". Example: allDataLoaded with value 2 gives "3".
            if (numOfDisplayedRanges != null && numOfDisplayedRanges.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                return (numOfDisplayedRanges.ValueInt + 1).ToString();
            else
                return "---";
        }

        /// <summary>
        /// Header text of the live-adjustment page, following the adjustment mode.
        /// </summary>
        [DtmFunction("HeaderInfo für Seite Abgleich mit Medium")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LiveAdjustmentHeaderInfo(DtmMethodArgument arg)
        {
            // Value 1 gives the height text; every other value, including 0, gives the distance
            // text.
            if (arg.Variables.GetVariable("AdjustmentMode_Mode").ValueInt == (int)AdjustmentMode.Height)
                return arg.Dictionary.Text("DevD_sId_221026_083120");     // Abgleich in Füllhöhe
            else
                return arg.Dictionary.Text("DevD_sId_221026_083002");     // Abgleich in Distanz
        }

        /// <summary>
        /// Header text of the operating-states page, split by adjustment mode like
        /// LiveAdjustmentHeaderInfo.
        /// </summary>
        [DtmFunction("HeaderInfo für Seite Betriebszustände")]
        [UsedVariables("")]
        [UsedFunctions("")]
        override public string DisplayAreasSettingsHeaderInfo(DtmMethodArgument arg)
        {
            // Height text only for value 1; every other value shows the distance text.
            if (arg.Variables.GetVariable("AdjustmentMode_Mode").ValueInt == (int)AdjustmentMode.Height)
                return arg.Dictionary.Text("DevA_sId_221213_090552");     // Betriebszustände in Füllhöhe anzeigen
            else
                return arg.Dictionary.Text("DevA_sId_221213_085129");     // Betriebszustände in Distanz anzeigen
        }

        /// <summary>
        /// Builds a .NET custom numeric format whose number of zero digits after the point comes
        /// from the FormatInfo property of the maximum adjustment parameter.
        /// </summary>
        [DtmFunction("Formatstring für die Werte der Betriebszustände (Nachkommastellen des Abgleichwerts)")]
        [UsedVariables("Level_AdjustmentData_MaxPhysicalValue")]
        [UsedFunctions("")]
        public string GetFormatString(DtmMethodArgument arg)
        {
            // Decimals default to 0. If ParameterList is null, the null-conditional access yields
            // null and no lookup is made.
            int decimals = 0;
            var par = arg.ParameterList?.Items.GetItemByName("Level_AdjustmentData_MaxPhysicalValue");
            // The pattern match accepts only a boxed int above 0; a missing parameter, a value of
            // another type or a non-positive value leaves decimals at 0.
            if (par != null && par.GetPropertyValue("FormatInfo", -1, "", arg) is int formatInfo && formatInfo > 0)
                decimals = formatInfo;
            // Example: FormatInfo 3 gives "0.000"; without a usable FormatInfo the result is "0."
            // with no fraction digits.
            return "0." + new string('0', decimals);
        }

        /// <summary>
        /// Number format used with GetFormatString (the user's culture, as the other documented values).
        /// </summary>
        public System.Globalization.NumberFormatInfo Nfi
        {
            // Read on every access, so it follows the current thread's culture at the time of the
            // call.
            get { return System.Globalization.CultureInfo.CurrentCulture.NumberFormat; }
        }
        
        #endregion

        #region Post Edit

        /// <summary>
        /// Post Edit for LED-Color Selection Device State
        /// Prepare the individual configured Display Adjustment values for writing to device
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Post Edit für die Leuchtringfarbenauswahl (Störung)")]
        [UsedVariables("ColorConfigurationDeviceState,LedCustomerColourDeviceState_Red,LedCustomerColourDeviceState_Green,LedCustomerColourDeviceState_Blue")]
        [UsedFunctions("")]
        override public void PostEditLedColorDeviceState(DtmMethodArgument arg)
        {
            // Returns without changes when the combined colour variable does not exist.
            if (!arg.Variables.Exists("ColorConfigurationDeviceState")) return;
            // The combined value is split at colons into red, green and blue. Example: "255:0:128"
            // stores "255", "0" and "128" as offline values of the three component variables.
            string[] newValues = arg.Variables.GetVariable("ColorConfigurationDeviceState").ValueStr.Split(':');
            // Any other number of parts, such as "255:0" or "1:2:3:4", leaves all three components
            // untouched; the parts are not range-checked here.
            if (newValues.Length == 3)
            {
                arg.Variables.GetVariable("LedCustomerColourDeviceState_Red").SetOfflineValue(newValues[0]);
                arg.Variables.GetVariable("LedCustomerColourDeviceState_Green").SetOfflineValue(newValues[1]);
                arg.Variables.GetVariable("LedCustomerColourDeviceState_Blue").SetOfflineValue(newValues[2]);
            }          
        }

        /// <summary>
        /// Post Edit for LED-Color Selection Switching State
        /// Prepare the individual configured Display Adjustment values for writing to device
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Post Edit für die Leuchtringfarbenauswahl (Schaltausgang)")]
        [UsedVariables("ColorConfigurationSwitchingState,LedCustomerColourSwitchingState_Red,LedCustomerColourSwitchingState_Green,LedCustomerColourSwitchingState_Blue")]
        [UsedFunctions("")]
        override public void PostEditLedColorSwitchingState(DtmMethodArgument arg)
        {
            // Returns without changes when the switching-state colour variable does not exist.
            if (!arg.Variables.Exists("ColorConfigurationSwitchingState")) return;
            // Same red:green:blue split as for the device state, written to the switching-state
            // components.
            string[] newValues = arg.Variables.GetVariable("ColorConfigurationSwitchingState").ValueStr.Split(':');
            // Only exactly three parts are applied.
            if (newValues.Length == 3)
            {
                arg.Variables.GetVariable("LedCustomerColourSwitchingState_Red").SetOfflineValue(newValues[0]);
                arg.Variables.GetVariable("LedCustomerColourSwitchingState_Green").SetOfflineValue(newValues[1]);
                arg.Variables.GetVariable("LedCustomerColourSwitchingState_Blue").SetOfflineValue(newValues[2]);
            }          
        }

        /// <summary>
        /// Post Edit for LED-Color Selection Operation State
        /// Prepare the individual configured Display Adjustment values for writing to device
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Post Edit für die Leuchtringfarbenauswahl (Betriebzustand)")]
        [UsedVariables("ColorConfigurationOperationState,LedCustomerColourOperate_Red,LedCustomerColourOperate_Green,LedCustomerColourOperate_Blue")]
        [UsedFunctions("")]
        override public void PostEditLedColorOperationState(DtmMethodArgument arg)
        {
            // Returns without changes when the operation-state colour variable does not exist.
            if (!arg.Variables.Exists("ColorConfigurationOperationState")) return;
            // Same split; the targets here are the LedCustomerColourOperate components.
            string[] newValues = arg.Variables.GetVariable("ColorConfigurationOperationState").ValueStr.Split(':');
            // Only exactly three parts are applied.
            if (newValues.Length == 3)
            {
                arg.Variables.GetVariable("LedCustomerColourOperate_Red").SetOfflineValue(newValues[0]);
                arg.Variables.GetVariable("LedCustomerColourOperate_Green").SetOfflineValue(newValues[1]);
                arg.Variables.GetVariable("LedCustomerColourOperate_Blue").SetOfflineValue(newValues[2]);
            }          
        }

        /// <summary>
        /// Post Edit for Scaling UnitGroup (change of the scaling unit group)
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("")]
        [UsedVariables("DisplayScalingUnitGroup_ScalingUnitGroup,DisplayScalingUnit_UnitCode")]
        [UsedFunctions("ScalingUnitsList")]
        override public void PostEditScalingUnitGroup(DtmMethodArgument arg)
        {
            // Builds the unit list of the newly chosen group with ScalingUnitsList; the current
            // unit is kept if it is a key of that list.
            SelectionList unitList = ScalingUnitsList(arg, arg.Variables.GetVariable("DisplayScalingUnitGroup_ScalingUnitGroup").ValueInt);
            int currentUnit = arg.Variables.GetVariable("DisplayScalingUnit_UnitCode").ValueInt;
            // Example: the current unit is 1995 (user defined) and the new group lacks it; no item
            // matches, so the first unit of the new list is stored instead.
            if (unitList.Items.FirstOrDefault(i => i.NumValue == currentUnit) == null)
            {
                arg.Variables.GetVariable("DisplayScalingUnit_UnitCode").SetOfflineValue(unitList.Items[0].NumValue);    // Take first unit of the new list
            }
        }

        /// <summary>
        /// Prepare values when opeing the page LiveAdjustment
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Beim Aufruf der Seite LiveAdjustment Werte vorbelegen")]
        [UsedVariables("Output2Mode_Mode,V_SSP_TI_TeachSelect_Channel")]
        [UsedFunctions("")]
        public void PrePageLiveAdjustment(DtmMethodArgument arg)
        {
            // With output 2 in switching mode both teach channels remain selectable, so nothing is
            // changed.
            if (arg.Variables.GetVariable("Output2Mode_Mode").ValueInt == (int)Output2Mode.Switching)
                return;
            // Otherwise channel 2 is not offered by TeachSelectList, so a stored 2 is replaced by
            // channel 1 before the page opens.
            if(arg.Variables.GetVariable("V_SSP_TI_TeachSelect_Channel").ValueInt == (int)SwitchingSignalChannelNumbers.SSC2x)
                arg.Variables.GetVariable("V_SSP_TI_TeachSelect_Channel").SetOfflineValue(1);
        }


        /// <summary>
        /// Prepare the P3 simulation when opening the dialog. The simulation selection must be with DTM transferred to the topo.
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Defaultwert für Simulation")]
        [UsedVariables("")]
        [UsedFunctions("HeightValueVisible")]
        override public bool PrePageSimulationP3Generic(DtmMethodArgument arg)
        {
            // default simulation value
            if (HeightValueVisible(arg))
                arg.Variables.GetVariable("Simulation_MeasuredValueSelection").SetOnlineValue((int)Simulation3MeasAndOut.Height);     // Füllhöhe in metrischen Einheiten
            else
                arg.Variables.GetVariable("Simulation_MeasuredValueSelection").SetOnlineValue((int)Simulation3MeasAndOut.Distance);     // Physikalische Distanz in metrischen Einheiten
            // The default written above is 6 for height and 0 for distance adjustment, matching
            // GetDefaultSimulation. It is written with SetOnlineValue, unlike the post-edit
            // methods, and the method returns true in every case.
            return true;
        }

        /// <summary>
        /// Returns for the simulation tree the parnames of the simulation Enable parameters for all possible values
        /// </summary>
        /// <param name="arg">Method argument</param>
        /// <returns>Array of parnames.</returns>
        [DtmFunction("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        override public String[] GetParNameSimulationEnableValues(DtmMethodArgument arg)
        {
            // Only the first name depends on the adjustment mode; the other five are fixed.
            String firstMeasurand = (HeightValueVisible(arg)) ? "Level_SimulationHeight_Enable" : "Level_SimulationPhysical_Enable";

            // Both name arrays have six entries in the same order, so index i of the enable names
            // belongs to index i of GetParNameSimulationValues.
            String[] result = 
            {
                firstMeasurand,                                // SimulationHeight or SimulationPhysical
                "Level_SimulationPercent_Enable",              // scaled Percent
                "Level_SimulationLinPercent_Enable",              // linearized Percent
                "SimulationSwitchingState1_Enable",             // SwitchingOutput1
                "SimulationSwitchingState2_Enable",             // SwitchingOutput2
                "MainCurrentOutput_Simulation_Enable"           // Current
            };
            return result;
        }

        /// <summary>
        /// Returns for the simulation tree the parnames of the simulation parameters for all possible values
        /// </summary>
        /// <param name="arg">Method argument</param>
        /// <returns>Array of parnames.</returns>
        [DtmFunction("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        override public String[] GetParNameSimulationValues(DtmMethodArgument arg)
        {
            // Mirrors GetParNameSimulationEnableValues without the _Enable suffix; a new measurand
            // must be added at the same index in both arrays.
            String firstMeasurand = (HeightValueVisible(arg)) ? "Level_SimulationHeight" : "Level_SimulationPhysical";

            String[] result = 
            {
                firstMeasurand,                             // SimulationHeight or SimulationPhysical
                "Level_SimulationPercent",                  // scaled Percent
                "Level_SimulationLinPercent",               // linearized Percent
                "SimulationSwitchingState1",                // SwitchingOutput1
                "SimulationSwitchingState2",                // SwitchingOutput2
                "MainCurrentOutput_Simulation"              // Current
            };
            return result;
        }

        /// <summary>
        /// for all Zalvaren 62 (plicslight) plus (3)
        /// </summary>
        /// <returns></returns>
        override public int GetDefaultSimulation(DtmMethodArgument arg)
        {
            // Same choice as PrePageSimulationP3Generic: 6 when HeightValueVisible holds,
            // otherwise 0.
            return (HeightValueVisible(arg)) ? (int)Simulation3MeasAndOut.Height : (int)Simulation3MeasAndOut.Distance;
        }

        /// <summary>
        /// Überprüft die Importdaten bei einer Offline-Parametrierung.
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="mode"></param>
        /// <param name="importData"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("SubDeviceType,DeviceTag,Serialnumber,DeviceName,FirmwareVersion,ApprovalWhg")]
        [UsedFunctions("getImportValue")]
        override public bool CheckImportData(DtmMethodArgument arg, DtmMethodsBase.ImportMode mode, InstanceVariables importData, ref DtmMethodsBase.ImportCheckItem[] result)
        {
            // ok turns false on any error-level mismatch; warnings alone leave it true. The checks
            // append four items in a fixed order: tag, serial number, device name and firmware.
            bool ok = true;
            ArrayList itemList = new ArrayList();

            // Both sub-device ids are parsed from SubDeviceType strings, one from the import data
            // and one from the current variables. The type, measuring-type, family and platform
            // checks below compare their parts.
            ZalvarenSubDeviceId importDeviceId = new ZalvarenSubDeviceId(importData.GetVariable("SubDeviceType").ValueStr);
            ZalvarenSubDeviceId currentDeviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);


            /// DeviceTag ///
            DtmMethodsBase.ImportCheckItem item = new DtmMethodsBase.ImportCheckItem();
            // The tag item only shows the current and imported values; no compatibility state is
            // set for it.
            item.Label = arg.Dictionary.Text("devF_sId_235"); // "Messstellenbezeichnung"
            item.CurrentValue = arg.Variables.GetVariable("DeviceTag").ValueStr;
            item.ImportValue = base.getImportValue("DeviceTag", importData, arg);
            itemList.Add(item);


            /// Serialnumber ///
            item = new DtmMethodsBase.ImportCheckItem();
            item.Label = arg.Dictionary.Text("1099"); // "Seriennummer"
            // The displayed serial number comes from the ASCII serial variable when
            // SerialnumberAsciiAvailable returns true, otherwise from Serialnumber.
            if( SerialnumberAsciiAvailable())
            {
                item.CurrentValue = arg.Variables.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;
                item.ImportValue = base.getImportValue("SerialNumberAscii_SerialNumberAscii", importData, arg);
            }
            else
            {
                item.CurrentValue = arg.Variables.GetVariable("Serialnumber").ValueStr;
                item.ImportValue = base.getImportValue("Serialnumber", importData, arg);
            }
            // A mismatch is reported only when restoring a backup. The comparison uses the
            // Serialnumber variable, and a difference marks the item relevant with a warning
            // without changing ok.
            if (mode == DtmMethodsBase.ImportMode.restoreBackup)
            {
                // add an information message if the serial numbers are different during restoring a backup
                if (arg.Variables.GetVariable("Serialnumber").ValueStr != base.getImportValue("Serialnumber", importData, arg))
                {
                    item.IsRelevant = true;
                    item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
                    item.Message = arg.Dictionary.Text("devG_sId_200811_185355");     // "Unterschiedliche Seriennummer im Backup gefunden!"
                }
            }
            itemList.Add(item);


            /// DeviceName ///
            item = new DtmMethodsBase.ImportCheckItem();
            item.Label = arg.Dictionary.Text("28"); // "Gerätebezeichnung"
            // The current name gets the bus type name appended when BusVisible holds and the name
            // ends neither with that bus name nor with "SIL".
            string devicename = arg.Variables.GetVariable("DeviceName").ValueStr;
            item.CurrentValue = devicename;
            // append Bus if there is no; consider the OEM-String of PLICS(L/P/F)
            if (BusVisible(arg))
            {
                if (!(devicename.EndsWith(currentDeviceId.BusTypeName) || devicename.EndsWith("SIL")))
                {
                    item.CurrentValue = arg.Variables.GetVariable("DeviceName").ValueStr + " " + currentDeviceId.BusTypeName;
                }
            }

            // append Bus if there is no; consider the OEM-String of PLICS(L/P/F)
            devicename = importData.GetVariable("DeviceName").ValueStr;
            // An empty imported name leaves ImportValue unset. Otherwise the import id's bus type
            // name is appended when BusVisible holds and the name does not already end with it.
            if (devicename != "")
            {
                item.ImportValue = devicename;
                if (BusVisible(arg))
                {
                    if (devicename.EndsWith(importDeviceId.BusTypeName) == false)
                        item.ImportValue = getImportValue("DeviceName", importData, arg) + " " + importDeviceId.BusTypeName;
                }
            }
            // The name item is always relevant, and the device-type and measuring-type errors
            // below are attached to it.
            item.IsRelevant = true;

            // device type
            if (importDeviceId.DeviceTypeNo.Length < 2 || currentDeviceId.DeviceTypeNo.Length < 2)
            {
                // Import device type is unknown
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                // A type number shorter than two characters on either side counts as unknown and
                // is an error.
                ok = false;
            }
            else if (importDeviceId.DeviceTypeNo.Substring(importDeviceId.DeviceTypeNo.Length - 2, 2) != currentDeviceId.DeviceTypeNo.Substring(currentDeviceId.DeviceTypeNo.Length - 2, 2))
            {
                // Import device type does not match
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                // Only the last two characters of both type numbers are compared, so numbers
                // ending in the same two characters pass even if their leading parts differ.
                ok = false;
            }

            // device sensor type
            if (importDeviceId.MeasType != currentDeviceId.MeasType)
            {
                // Import device sensor type does not match
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                // The measuring types must also be equal; a mismatch here makes the item an error
                // even when the type numbers matched.
                ok = false;
            }
            itemList.Add(item);


            /// FirmwareVersion ///
            item = new DtmMethodsBase.ImportCheckItem();
            item.Label = arg.Dictionary.Text("2223");  // Softwareversion
            // The current firmware is formatted from its integer value, while the imported one
            // comes as a string from getImportValue; the two strings are compared as text below.
            DeviceVersionInfo tmpcurrent = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
            item.CurrentValue = tmpcurrent.ToString();
            item.ImportValue = getImportValue("FirmwareVersion", importData, arg);
            item.IsRelevant = true;

            // An empty family name on either side is an error.
            if (importDeviceId.FamilyName.Length < 1 || currentDeviceId.FamilyName.Length < 1)
            {
                // Import device type is unknown
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                ok = false;
            }
            else if (importDeviceId.FamilyName.Substring(0, importDeviceId.FamilyName.Length - 1) != currentDeviceId.FamilyName.Substring(0, currentDeviceId.FamilyName.Length - 1))
            {
                // Import device hardware does not match
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                // Families must be equal apart from their last character. For example, "ABC1" and
                // "ABC2" match, while "ABD1" and "ABC1" do not.
                ok = false;
            }
            else
            {
                // With compatible hardware, differing firmware strings give only a warning, and
                // only when the current FirmwareVersion has allDataLoaded status; otherwise the
                // item carries no message.
                if (item.CurrentValue != item.ImportValue)
                {
                    if (arg.Variables.GetVariable("FirmwareVersion").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    {
                        // Import device software does not match -> Device will find out how to deal with it
                        item.Message = arg.Dictionary.Text("devG_sId_22");     // "Die Softwarevesionen sind unterschiedlich! Die Parametrierung kann fehlerhaft sein!"
                        // A platform difference appends a second line to the same warning text.
                        if (importDeviceId.Plattform != currentDeviceId.Plattform)
                        {
                            item.Message = item.Message + "\r\n" + arg.Dictionary.Text("devB_sId_111215_144434");     // "Import of data from different product line is not recommended!"
                        }
                        item.MessageType = 1;      // warning
                        item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
                    }
                }
            }
            itemList.Add(item);

            // The items are copied into a new array assigned to the ref parameter, so the caller
            // gets all four entries even when ok is false.
            result = new DtmMethodsBase.ImportCheckItem[itemList.Count];
            itemList.CopyTo(result);

            return ok;
        }

        /// <summary>
        /// Import the variables from the data file
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("FirmwareVersion,SubDeviceType,DeviceUnits_PhysicalValueUnit,DeviceUnits_TemperatureUnit")]
        [UsedFunctions("ImportDeviceUnitCorrection")]
        override public bool ImportData(InstanceVariables import, DtmMethodArgument arg, DtmMethodsBase.ImportDataOptions options)
        {
            // Read once before the loop. Each parameter's CheckVersion is tested against the
            // current firmware, not the imported one.
            int fwVersion = arg.Variables.GetVariable("FirmwareVersion").ValueInt;

            ZalvarenSubDeviceId importDeviceId = new ZalvarenSubDeviceId(import.GetVariable("SubDeviceType").ValueStr);
            ZalvarenSubDeviceId currentDeviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            // import units
            // import only if physical unit is an allowed unit
            if (options.ImportVariables.Contains("DeviceUnits_PhysicalValueUnit"))
            {
                // When the physical unit is selected for import, the current variables are
                // corrected to the imported units. The temperature unit is handled in the same
                // branch even if it was not selected itself.
                ImportDeviceUnitCorrection(arg.Variables, arg, "DeviceUnits_PhysicalValueUnit", import.GetVariable("DeviceUnits_PhysicalValueUnit").ValueStr);
                ImportDeviceUnitCorrection(arg.Variables, arg, "DeviceUnits_TemperatureUnit", import.GetVariable("DeviceUnits_TemperatureUnit").ValueStr);
            }
            else
            {
                // Otherwise the import set is corrected to the current units, and this happens
                // before the loop below reads values from it.
                ImportDeviceUnitCorrection(import, arg, "DeviceUnits_PhysicalValueUnit", arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueStr);
                ImportDeviceUnitCorrection(import, arg, "DeviceUnits_TemperatureUnit", arg.Variables.GetVariable("DeviceUnits_TemperatureUnit").ValueStr);
            }

            //
            // Import from input buffer
            //
            foreach (InstanceVariable var in import.Variables)
            {
                // Each imported variable needs a parameter definition. Entries without one are
                // written to the debug output under the category NotImport and skipped.
                Parameter parameter = arg.ParameterList.Items.GetItemByName(var.ID);
                if (null == parameter)
                {
                    System.Diagnostics.Debug.WriteLine("No Parameter: " + var.ID, "NotImport");
                    continue;
                }
                    
                // The variable must also exist in the current set; otherwise it is skipped
                // silently.
                InstanceVariable instVar = arg.Variables.GetVariable(var.ID);
                if (null == instVar) continue;

                if (var.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)	// das ist hier auch nötig
                    continue;

                // Only IDs listed in options.ImportVariables are taken over; this filter runs
                // after the status check.
                if (!options.ImportVariables.Contains(var.ID))
                    continue;

                // Parameters that CheckVersion rejects for the current firmware are skipped.
                if (!parameter.CheckVersion(fwVersion)) continue;

                // Don't import the "Teilrohr (TubeDiameter)" parameter if it has a value "invalid" (value 0).
                // The parameter "Teilrohr (TubeDiameter)" is created with value 0, 
                // but there was also a function to reset this parameter ("DeviceReset_ResetValue" value 1008). 
                if (var.ID == "TubeDiameter" && var.ValueDbl == 0)
                {
                   continue;
                }

                // Parameterklasse "L" (local) nicht importieren, wenn diese im lokal importiert wird
                if ((string)parameter.GetPropertyValue("ParameterClass", "") == "L")
                {
                    if (var.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
                    {
                        continue;
                    }
                }

                // exclude importing of FalseSignal width byte operations if it is a SIL-Device
                // the real value will be imported there
                if (var.ID == "FalseEchoCurveBlob")
                {
                    // On a device where IsSIL holds, the FalseEchoCurveBlob entry is not copied.
                    if (IsSIL(arg)) continue;
                }

                // The value is copied as a string; the branches after it set the modification
                // state differently per variable.
                instVar.ValueStr = var.ValueStr;
                // FalseSignal width byte operations doesn't allow a normal value import; the modification flag is reset and the status is set directly.
                if (var.ID == "FalseSignal")
                {
                    // FalseSignal has its modified flag cleared and its status set straight to
                    // allDataLoaded, so it is not marked as an offline change.
                    instVar.ResetModified();
                    instVar.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                }
                else if (var.ID == "HartAddress")
                {
                    // HartAddress is marked as changed, and AddressImportCorrections then runs on
                    // the current variables right after the copy.
                    instVar.SetOfflineChanged();

                    AddressImportCorrections( arg.Variables, arg );
                }
                else
                    instVar.SetOfflineChanged();
                
                //
                // Import from Variable Array?
                // 
                if (instVar is InstanceVariableArray)
                    (instVar as InstanceVariableArray).ImportFrom((InstanceVariableArray)var, true);
            }

            // Returns true in every case; skipped entries are not reported to the caller.
            return true;
        }
        
        /// <summary>
        /// Import data but correct Unit-Import variables !!
        /// </summary>
        /// <param name="var"></param>
        /// <param name="arg"></param>
        /// <param name="NewDeviceUnitName"></param>
        /// <param name="NewDeviceUnit"></param>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("ChangeVariable")]
        override public void ImportDeviceUnitCorrection(InstanceVariables var, DtmMethodArgument arg, String NewDeviceUnitName, String NewDeviceUnit)
        {
            // scan all variables and change the unit to UnitVariable to avoid two dialogs for changes
            DtmMethodArgument argTemporary = new DtmMethodArgument(var, arg.Context, arg.Dictionary, arg.BlockNo, arg.ParameterList);
            // The temporary argument wraps the given variable set, which may be the import data
            // rather than arg.Variables. Its cause is set to VariableChanged before ChangeVariable
            // runs with it.
            argTemporary.Cause = DtmMethodArgument.MethodCause.VariableChanged;
            ChangeVariable(NewDeviceUnitName, NewDeviceUnit, argTemporary, arg.ParameterList);
        }

        #endregion

        #region Images
        /// <summary>
        /// Decides if the pnp or npn transistor image should be shown
        /// </summary>
        [DtmFunction("Entscheidung für angezeigtes Bild (npn/pnp-Transistor)")]
        [UsedVariables("VDMATransistorMode_mode")]
        [UsedFunctions("")]
        public string GetTransistorMode(DtmMethodArgument arg)
        {
            // The string form of VDMATransistorMode_mode is returned unchanged as the image key.
            return arg.Variables.GetVariable("VDMATransistorMode_mode").ValueStr;
        }

        /// <summary>
        /// Label of the Y-scale on the switching output page (distance or height)
        /// </summary>
        [DtmFunction("Seite Schaltausgang: Anzeige der Beschreibung für die Y-Skala")]
        [UsedVariables("AdjustmentMode_Mode")]
        [UsedFunctions("")]
        public string GetSwitchingOutput1YScaleLabel(DtmMethodArgument arg)
        {
            // "D" for distance adjustment (0); "H" for any other value.
            return (arg.Variables.GetVariable("AdjustmentMode_Mode").ValueInt == (int)AdjustmentMode.Distance) ? "D" : "H";
        }

        /// <summary>
        /// Ermittelt das Bild für den Schaltausgang 1
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Bild für Schaltausgang 1 ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("GetSwitchingOutputOverlay")]
        public string GetSwitchingOutput1Overlay(DtmMethodArgument arg)
        {
            // Delegates with output number 1, which selects the output 1 variable names in
            // GetSwitchingOutputOverlay.
            return GetSwitchingOutputOverlay(arg, 1);
        }

        /// <summary>
        /// Ermittelt das Bild für den Schaltausgang 2
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Bild für Schaltausgang 2 ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("GetSwitchingOutputOverlay")]
        public string GetSwitchingOutput2Overlay(DtmMethodArgument arg)
        {
            // Delegates with output number 2, which selects the output 2 variable names.
            return GetSwitchingOutputOverlay(arg, 2);
        }

        /// <summary>
        /// Ermittlung des anzuzeigenden Ausgabeparameters
        /// </summary>
        [DtmFunction("Bild für die Seiten Schaltausgang/Schaltausgang 2 ermitteln")]
        [UsedVariables("DelaysOutput1_OnDelayTime_s,DelaysOutput1_OffDelayTime_s,V_SSP_SSC01_Config_Logic,V_SSP_SSC01_Config_ModeDelaysOutput2_OnDelayTime_s,DelaysOutput2_OffDelayTime_s,V_SSP_SSC02_Config_Logic,V_SSP_SSC02_Config_Mode")]
        [UsedFunctions("")]
        public string GetSwitchingOutputOverlay(DtmMethodArgument arg, int outputNo)
        {
            // Variables
            string result = "";
            string onDelayVar = "";
            string offDelayVar = "";
            string logicVar = "";
            string modeVar = "";

            // Only output numbers 1 and 2 assign variable names.
            if (outputNo == 1)
            {
                onDelayVar = "DelaysOutput1_OnDelayTime_s";
                offDelayVar = "DelaysOutput1_OffDelayTime_s";
                logicVar = "V_SSP_SSC01_Config_Logic";
                modeVar = "V_SSP_SSC01_Config_Mode";
            }
            else if (outputNo == 2)
            {
                onDelayVar = "DelaysOutput2_OnDelayTime_s";
                offDelayVar = "DelaysOutput2_OffDelayTime_s";
                logicVar = "V_SSP_SSC02_Config_Logic";
                modeVar = "V_SSP_SSC02_Config_Mode";
            }

            // on delay / off delay active
            string onDelayOffDelay = "";
            // The two delay flags form a two-character key: on-delay first, then off-delay, each
            // "1" when its value is above 0. Example: an on-delay of 0.5 s and an off-delay of 0
            // give "10".
            if (arg.Variables.GetVariable(onDelayVar).ValueDbl > 0)
                onDelayOffDelay += "1";
            else
                onDelayOffDelay += "0";

            if (arg.Variables.GetVariable(offDelayVar).ValueDbl > 0)
                onDelayOffDelay += "1";
            else
                onDelayOffDelay += "0";

            // PNP Active
            if (arg.Variables.GetVariable(modeVar).ValueInt == (int)DoubleOutputSwitchConfigIndexList.PNPOn)
            {
                    // PNPOn always maps to D1, and the inversion step at the end is skipped for
                    // it.
                    result = "D1";

            }
            // PNP Hysterese mit einem Schaltpunkt
            if (arg.Variables.GetVariable(modeVar).ValueInt == (int)SingleOutputSwitchConfigIndexList.PnpHysteresisSingle)
            {
                // Single-point hysteresis: "00" gives E1, "10" (on-delay only) E2, "01" E4 and
                // "11" E3, so the image numbers do not follow key order.
                switch (onDelayOffDelay)
                {
                    case "00":
                        result = "E1";
                        break;
                    case "10":
                        result = "E2";
                        break;
                    case "01":
                        result = "E4";
                        break;
                    case "11":
                        result = "E3";
                        break;
                }
            }
            // PNP WINDOW mit Zeiten
            if (arg.Variables.GetVariable(modeVar).ValueInt == (int)DoubleOutputSwitchConfigIndexList.PNPWindow)
            {
                
                // Window images are chosen only for logic 0 or 1; with any other logic value the
                // result stays empty.
                if (arg.Variables.GetVariable(logicVar).ValueInt == (int)SwitchingSignalChannel.NormallyOpen ||
                        arg.Variables.GetVariable(logicVar).ValueInt == (int)SwitchingSignalChannel.NormallyClosed )
                {
                    switch (onDelayOffDelay)
                    {
                        case "00":
                            result = "W1";
                            break;
                        case "10":
                            result = "W2";
                            break;
                        case "01":
                            result = "W4";
                            break;
                        case "11":
                            result = "W3";
                            break;
                    }
                }
            }
            // PNP Hystereses
            if (arg.Variables.GetVariable(modeVar).ValueInt == (int)DoubleOutputSwitchConfigIndexList.PNPHysteresis)
            {
                // Two-point hysteresis uses the same key-to-number mapping as the E series, with
                // prefix H.
                switch (onDelayOffDelay)
                {
                    case "00":
                        result = "H1";
                        break;
                    case "10":
                        result = "H2";
                        break;
                    case "01":
                        result = "H4";
                        break;
                    case "11":
                        result = "H3";
                        break;
                }
            }

            // When Output NormallyClosed && Mode != PNPOn show inverted image
            if (arg.Variables.GetVariable(logicVar).ValueInt == (int)SwitchingSignalChannel.NormallyClosed
                && arg.Variables.GetVariable(modeVar).ValueInt != (int)DoubleOutputSwitchConfigIndexList.PNPOn)
                result += "_Inv";

            // The modes are exclusive values of one variable, so at most one branch above sets the
            // result. Example: PNPWindow with NormallyClosed logic, on-delay 2 and off-delay 1
            // gives key "11", then W3, then "W3_Inv".
            return result;
        }


        /// <summary>
        /// Anzeigen der richtigen Pfeile rechts mit Beschriftung abhängig von den Ausgangs-Einstellungen
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Anzeigen der richtigen Pfeile rechts mit Beschriftung abhängig von den Ausgangs-Einstellungen")]
        [UsedVariables("")]
        [UsedFunctions("DistanceValueVisible,CurrentOutputVisible")]
        public string GetApplicationArrowsRight(DtmMethodArgument arg)
        {
            // Four arrow keys from two predicates: distance with current output gives R02 and
            // distance without it R01; any other adjustment gives R04 with current output and R03
            // without.
            if( DistanceValueVisible(arg) )
                return CurrentOutputVisible(arg) ? "R02" : "R01";

            return CurrentOutputVisible(arg) ? "R04" : "R03";
        }


        /// <summary>
        /// Anzeigen der richtigen Pfeile links mit Beschriftung abhängig von den Ausgangs-Einstellungen
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Anzeigen der richtigen Pfeile rechts mit Beschriftung abhängig von den Ausgangs-Einstellungen")]
        [UsedVariables("")]
        [UsedFunctions("CurrentOutputVisible,DistanceValueVisible")]
        public string GetApplicationArrowsLeft(DtmMethodArgument arg)
        {
            // Left arrows exist only with the current output, L01 for distance and L02 otherwise;
            // without the current output the key is empty.
            string result = "";
            if (CurrentOutputVisible(arg))
                result = DistanceValueVisible(arg) ? "L01" : "L02";

            return result;
        }

        /// <summary>
        /// Die Funktion wird aufgerufen, wenn die Farbe ausgelesen werden soll: Die Werte Rot, Grün, Blau.
        /// </summary>
        /// <param name="range">Der Bereich, dessen Farbe zurückgegeben wird</param>
        /// <param name="rgbColour">"red", "green" oder "blue"</param>
        /// <returns>Wert von 0..255</returns>
        [DtmFunction("Farbe für die Anzeige zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        override public int GetRangeColour(DtmMethodArgument arg, int range, string rgbColour)
        {
            //Standard colour, if something went wrong
            int r = 255;
            // White is the fallback for all three components.
            int g = 255;
            int b = 255;

            // get red, green and blue value
            int subcolor = arg.Variables.GetVariable("LedRangeColourRange" + range.ToString() + "_ColourSelection").ValueInt;
            // Selection 0 reads the range's customer RGB variables, whose names are built from the
            // range number; for example, range 3 reads LedRangeCustomerColourRange3_Red.
            if (0 == subcolor)
            {
                r = arg.Variables.GetVariable("LedRangeCustomerColourRange" + range.ToString() + "_Red").ValueInt;
                g = arg.Variables.GetVariable("LedRangeCustomerColourRange" + range.ToString() + "_Green").ValueInt;
                b = arg.Variables.GetVariable("LedRangeCustomerColourRange" + range.ToString() + "_Blue").ValueInt;
            }
            else if (subcolor >= 1 && subcolor <= 7)
            {
                // Selections 1 to 7 take a predefined colour from GetColourSelectionListColour;
                // any other selection keeps white.
                r = GetColourSelectionListColour(subcolor, "red");
                g = GetColourSelectionListColour(subcolor, "green");
                b = GetColourSelectionListColour(subcolor, "blue");
            }

            // Check the selected colour components
            switch (rgbColour)
            {
                // The switch is case-sensitive, so only lowercase "red", "green" and "blue" match;
                // anything else, such as "Red", falls through to the red component.
                case "red":
                    return r;

                case "green":
                    return g;

                case "blue":
                    return b;
            }

            // if the colour is still unknown, return red
            return r;
        }

        /// <summary>
        /// Anzeige der Betriebsarten in KSP
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Betriebsarten in KSP anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool KspDisplayAreasVisible(DtmMethodArgument arg)
        {
            // True only for signalisation style 2.
            if (arg.Variables.GetVariable("LedSignalisationStyle_SignalisationStyle").ValueInt == 2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// measurement size list
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        override public SelectionList SkalierungMessgroesse(DtmMethodArgument arg)
        {
            // Keys 0, 3, 5 and 2 are added in that order; the trailing comments name the measurand
            // of each.
            SelectionList result = new SelectionList();
            result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("devB_sId_130128_134710")));//Messgröße Distanz
            result.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("2611")));//Messgröße Volumen
            result.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("2610")));//Messgröße Masse
            result.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("78")));//Messgröße Prozent
            return result;
        }

        /// <summary>
        /// show scaling unit group list depending on measurand
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="messgroesse"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited,UnitList.GetUnitCodeFromHart")]
        public override SelectionList ScalingUnitsList(DtmMethodArgument arg, int messgroesse)
        {
            SelectionList result = new SelectionList();
            // This initial value is replaced in every case of the switch below.
            int[] units = { 0 };
            ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            switch (messgroesse)
            {
                // none, mA, %, user defined
                case 0:
                    // Group 0 also contains UserDefinedUnitNo, which the loop below labels from
                    // the dictionary rather than the HART unit table.
                    units = new int[] { 251, 39, 57, UserDefinedUnitNo };
                    break;
                // kg, t, lb, g, short ton, long ton
                case 3:
                    units = new int[] { 61, 62, 63, 60, 64, 65 };
                    break;
                // l, hl, m³, in³, gal, ft³, bbl
                case 5:
                    units = new int[] { 41, 236, 43, 113, 40, 112, 46 };
                    break;
                // mm, cm, m, in, ft
                case 2:
                    units = new int[] { 49, 48, 45, 47, 44 };
                    break;
                // Any other group number gets the single code 0.
                default:
                    units = new int[] { 0 };
                    break;
            }

            // CheckSiLimited returns the array the loop works on, so codes it drops produce no
            // list entry.
            units = CheckSiLimited(units, arg);

            UnitList unitlist = new UnitList(UnitList.Table.HART);
            for (var i = 0; i < units.Length; i++)
            {
                // The user-defined code keeps its raw value 1995 as key. Every other code is
                // converted with GetUnitCodeFromHart, while its label still comes from the HART
                // table by the original code.
                if (units[i] == UserDefinedUnitNo)
                {
                    result.Items.Add(new SelctionListItem(units[i].ToString(), arg.Dictionary.Text("6359")));
                }
                else
                {
                    result.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(units[i], arg.Context).ToString(), unitlist.Unit(units[i])));
                }
            }
            return result;
        }

        /// <summary>
        /// Get the unit from the selection of all units from all selected unit group
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Einheit für Skalierung 0%/100% ermitteln")]
        [UsedVariables("DisplayScalingUnit_UnitCode,DisplayScalingUserDefinedUnit_UnitText")]
        [UsedFunctions("")]
        public override string ScalingUnit(DtmMethodArgument arg)
        {
            // For code 1995 the unit is the text stored in DisplayScalingUserDefinedUnit_UnitText;
            // any other code is looked up in GetUnitList(arg).
            if (arg.Variables.GetVariable("DisplayScalingUnit_UnitCode").ValueInt == UserDefinedUnitNo)
            {
                // user defined unit
                return arg.Variables.GetVariable("DisplayScalingUserDefinedUnit_UnitText").ValueStr;
            }
            else
            {
                UnitList unitlist = GetUnitList(arg);
                return unitlist.Unit(arg.Variables.GetVariable("DisplayScalingUnit_UnitCode").ValueInt);
            }
        }

        /// <summary>
        /// Unit selection for scaling, switching between the full list and the current group's
        /// list.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("DisplayScalingUnitGroup_ScalingUnitGroup")]
        [UsedFunctions("AllScalingUnitsSel,ScalingUnitsList")]
        [DDExportableUnitList()]
        public override SelectionList ScalingUnitSel(DtmMethodArgument arg)
        {
            if (arg.GenerateMaxEnumList == true)
            {
                // in other cases, it is not possible to validate the actual selected value
                // if the value is not on either list!
                return AllScalingUnitsSel(arg);
            }
            else
            {
                // Outside full enumeration, only the units of the currently chosen group are
                // offered; that list then goes through GetUnitCodeFromHartList for the context.
                int scalingunitgroup = arg.Variables.GetVariable("DisplayScalingUnitGroup_ScalingUnitGroup").ValueInt;
                SelectionList result = ScalingUnitsList(arg, scalingunitgroup);
                return UnitList.GetUnitCodeFromHartList(result, arg.Context);

            }
        }

        #endregion
    }
}
