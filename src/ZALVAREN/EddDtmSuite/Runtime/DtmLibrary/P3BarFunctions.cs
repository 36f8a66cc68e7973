/*
 * Builds the selection lists a DTM offers for one device family: device address mode, PROFIBUS
 * ident number, unit lists for several process values, the scaling source channel and display
 * settings. Each method takes a DtmMethodArgument, creates a new SelectionList and adds items
 * whose value is a code string and whose label comes from arg.Dictionary or, for units, from the
 * PB_FF UnitList table. A few lists change with the device: the bus type decoded from
 * arg.Context.DeviceTypeId picks a branch, and the DTM vendor short name or IsBarRevision2 add
 * entries. ChannelList and DisplayMessgroessen attach a BoolFunction predicate to most items and
 * return what FilterVisibleItems yields for arg.GenerateMaxEnumList, so predicates not shown here
 * decide which of their items the caller gets. The methods keep no fields of their own between
 * calls.
 */
using System.Collections.Generic;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Funktionen um P3 Bar abzubilden
    /// </summary>
    /// <seealso cref="ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions" />
    public partial class P3BarFunctions : P3Functions
    {
        ///----------------------------------------------------------------------------------------------------<summary>
        /// Konstruktor für die DtmFunctions-Klasse, die nur für eine Instanz des P3 x78 und P3 x86 angelegt wird.
        /// </summary>
        ///----------------------------------------------------------------------------------------------------
        public P3BarFunctions()
            : base()
        {
        }

        #region DD Characteristica für PA
        ///-------------------------------------------------------------------<summary>
        /// Funktion bereitstellen für die Liste der Scheibenadresse
        /// </summary>
        ///
        /// <param name="arg">  Die DTM Method Argumente. </param>
        /// <returns>   Das Listenobjekt </returns>
        ///-------------------------------------------------------------------
        [DtmFunctionAttribute("Liste der Möglichkeiten, wie die Geräteadresse eingestellt ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList DeviceAddressWritabilityList(DtmMethodArgument arg)
        {
            // Three fixed entries with values 0, 1 and 2, added in that order; only the labels
            // depend on arg, so every device gets the same values.
            SelectionList selectionList = new SelectionList();
            selectionList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("devA_sId_640"))); //	Software
            selectionList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("devA_sId_641"))); //	Jumper
            selectionList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("devA_sId_642"))); //	Dip-Schalter
            return selectionList;
        }
        #endregion

        #region PBPA

        #region Identkennung

        ///----------------------------------------------------------------------------------------------------<summary>
        /// Profibus Datenformat auswählen
        /// </summary>
        ///----------------------------------------------------------------------------------------------------
        [DtmFunctionAttribute("Auswahl Profibus Ident Number")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.PpPa)]
        public override SelectionList PbIdentNumberSelector(DtmMethodArgument arg)
        {
            // Entries are added in a fixed order: four specific ident values first (1, 127, 240,
            // 241), then the generic one, so position in the list does not follow numeric order.
            SelectionList selectionList = new SelectionList();
            selectionList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("devB_sId_494"))); // 129
            selectionList.Items.AddExt(new SelctionListItem("127", arg.Dictionary.Text("devB_sId_499")));// 145.82
            selectionList.Items.AddExt(new SelctionListItem("240", arg.Dictionary.Text("devB_sId_495"))); // 144.00
            selectionList.Items.AddExt(new SelctionListItem("241", arg.Dictionary.Text("devB_sId_496"))); // 27 ; 144.00
            // The generic entry with value 0 is added for every vendor, so the list ends up with
            // five entries, or six when the vendor entry is appended after it.
            selectionList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("devA_sId_639"))); // Generisch/Standard
            // Vendor-specific ident number: the extra entry is added only when the DTM vendor
            // short name exactly equals "ZALVAREN" (ordinal, case-sensitive comparison). With any
            // other vendor the list ends with the generic entry "0".
            if (arg.Context.DtmVendor.ShortName == "ZALVAREN") // ZALVAREN-DTM
                selectionList.Items.AddExt(new SelctionListItem("249", arg.Dictionary.Text("devA_sId_140128_114822")));
            // Returned as built, with no FilterVisibleItems call, unlike ChannelList and
            // DisplayMessgroessen, so every added entry reaches the caller.
            return selectionList;
        }

        #endregion

        #region Profibus - Out Scale

        ///-------------------------------------------------------------------------------<summary>
        /// Funktion bereitstellen für die Liste in Verbindung
        /// mit der VAR Definition 'PA_TB1_OutScaleUnit'.
        /// Ausgewählt wird eine gültige Einheit für die Variable 'PA_TB1_OutScaleUnit'
        /// </summary>
        ///
        /// <param name="arg">  Die DTM Method Argumente. </param>
        /// <returns>   Das Listenobjekt </returns>
        ///-------------------------------------------------------------------------------
        [DtmFunctionAttribute("Liste der Einheiten für Out Scale Unit")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.PpPa)]
        public override SelectionList PaOutscaleUnitList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // Labels for all codes below come from the PB_FF table of UnitList, so the text shown
            // follows that table and not another UnitList table.
            UnitList UnitListObject = new UnitList(
                UnitList.Table.PB_FF);

            SelectionList unitList = new SelectionList();
            // Size is given as a string; the other unit lists, ChannelList and DisplayDarstellung
            // in this file set the same "2".
            unitList.Size = "2";
            // 89 candidate unit codes in ascending order; since the loop adds them one by one,
            // this order is also the order of the entries in the finished list.
            int[] values = new int[]{1000,	1001,	1002,	1010,	1012,	1013,	1018,	
                1019,	1020,	1034,	1035,	1036,	1037,	1038,	1041,	1042,	1043,
	        1044,	1048,	1049,	1050,	1051,	1052,	1088,	1089,	1092,	1093,
	        1094,	1097,	1099,	1100,	1103,	1105,	1130,	1132,	1133,	1136,
	        1137,	1138,	1141,	1144,	1145,	1146,	1149,	1152,	1155,	1157,
	        1318,	1319,	1320,	1321,	1322,	1323,	1324,	1325,	1326,	1327,
	        1328,	1329,	1330,	1331,	1332,	1333,	1342,	1347,	1348,	1349,
	        1350,	1351,	1352,	1353,	1354,	1356,	1357,	1358,	1359,	1362,
	        1363,	1364,	1365,	1366,	1367,	1368,	1369,	1370,	1371,	1372,	1373,	1374};

            // The array is replaced by the result of CheckSiLimited, so the loop runs over that
            // result and not over the 89 codes above; a shorter result gives a shorter list and an
            // empty result gives an empty list.
            values = CheckSiLimited(values, arg);   // liefert bei Output Size "1" nur %, sonst alle Einheiten

            for (int i = 0; i < values.Length; i++)
            {
                // Each item's value is the code written as decimal text, for example 1342 becomes
                // "1342", and its label is UnitListObject.Unit for the same code.
                unitList.Items.AddExt(new SelctionListItem(values[i].ToString(), UnitListObject.Unit(values[i])));
            }
            return unitList;
        }
        #endregion

        #region Profibus - Secondary Value 1

        ///-------------------------------------------------------------------------------<summary>
        /// Funktion bereitstellen für die Liste in Verbindung
        /// mit der VAR Definition 'PA_TB1_SecondaryValue1Unit'.
        /// Ausgewählt wird eine gültige Einheit für die Variable 'PA_TB1_SecondaryValue1Unit'
        /// </summary>
        ///
        /// <param name="arg">  Die DTM Method Argumente. </param>
        /// <returns>   Das Listenobjekt </returns>
        ///-------------------------------------------------------------------------------
        [DtmFunctionAttribute("Liste der Einheiten für Secondary Value 1")]
        [UsedVariables("")]
        [UsedFunctions("PhysicalUnitList")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.PpPa)]
        public override SelectionList PA_TB1_SecondaryValue1UnitList(DtmMethodArgument arg)
        {
            UnitList UnitListObject = new UnitList(
                UnitList.Table.PB_FF);

            SelectionList unitList = new SelectionList();
            unitList.Size = "2";


            // The returned list is exactly what PhysicalUnitList yields for arg, with nothing
            // added; PA_TB1_SecondaryValue2UnitList starts from the same call and appends one more
            // code.
            unitList = PhysicalUnitList(arg);


            return unitList;
        }
        #endregion

        #region Profibus - Secondary Value 2

        ///-------------------------------------------------------------------------------<summary>
        /// Funktion bereitstellen für die Liste in Verbindung
        /// mit der VAR Definition 'PA_TB1_SecondaryValue2Unit'.
        /// Ausgewählt wird eine gültige Einheit für die Variable 'PA_TB1_SecondaryValue2Unit'
        /// </summary>
        ///
        /// <param name="arg">  Die DTM Method Argumente. </param>
        /// <returns>   Das Listenobjekt </returns>
        ///-------------------------------------------------------------------------------
        [DtmFunctionAttribute("Liste der Einheiten für Secondary Value 2")]
        [UsedVariables("")]
        [UsedFunctions("PhysicalUnitList")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.PpPa)]
        public override SelectionList PA_TB1_SecondaryValue2UnitList(DtmMethodArgument arg)
        {
            UnitList UnitListObject = new UnitList(
               UnitList.Table.PB_FF);

            SelectionList unitList = new SelectionList();
            unitList.Size = "2";


            // Starts from the shared physical unit list and appends code 1342 as its last entry,
            // so this list differs from the Secondary Value 1 list for the same arg only by that
            // trailing item.
            unitList = PhysicalUnitList(arg);
            // This item is built with the code as an int, where the other lists pass value
            // strings; its label comes from the PB_FF table, and 1342 also appears in the output
            // scale and primary value lists.
            unitList.Items.AddExt(new SelctionListItem(1342, UnitListObject.Unit(1342)));

            return unitList;
        }

        ///-------------------------------------------------------------------------------<summary>
        /// Funktion bereitstellen für die Liste in Verbindung
        /// mit der Datenlayout Definition 'AdjustedValue'.
        /// </summary>
        ///
        /// <param name="arg">  Die DTM Method Argumente. </param>
        /// <returns>   Das Listenobjekt </returns>
        ///-------------------------------------------------------------------------------
        [DtmFunctionAttribute("Liste der Einheiten für Secondary Value 2 (abgeglichener Wert)")]
        [UsedVariables("")]
        [UsedFunctions("PhysicalUnitList")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.PpPa)]
        public SelectionList PA_TB1_AdjustedValueUnitList(DtmMethodArgument arg)
        {
            UnitList UnitListObject = new UnitList(
               UnitList.Table.PB_FF);

            SelectionList unitList = new SelectionList();
            unitList.Size = "2";


            // Built the same way as PA_TB1_SecondaryValue2UnitList, so the adjusted value and
            // Secondary Value 2 offer the same units as long as both methods stay identical; this
            // one is not an override.
            unitList = PhysicalUnitList(arg);
            // Code 1342 is appended last, as in the Secondary Value 2 list.
            unitList.Items.AddExt(new SelctionListItem(1342, UnitListObject.Unit(1342)));

            return unitList;
        }


        #endregion


        #region Profibus - Primary Value

        ///--------------------------------------------------------------------------------------<summary>
        /// Funktion bereitstellen für die Liste in Verbindung
        /// mit der VAR Definition 'PA_TB1_PrimaryValue'.
        /// Ausgewählt wird eine gültige Einheit für die Variable 'PA_TB1_PrimaryValue'
        /// </summary>
        ///
        /// <param name="arg">  Die DTM Method Argumente. </param>
        /// <returns>   Das Listenobjekt </returns>
        ///--------------------------------------------------------------------------------------
        [DtmFunctionAttribute("Liste der Einheiten für Primary Value die im DTM angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.PpPa)]
        public override SelectionList PA_TB1_PrimaryValueUnitList(DtmMethodArgument arg)
        {
            UnitList UnitListObject = new UnitList(
                UnitList.Table.PB_FF);

            SelectionList unitList = new SelectionList();
            unitList.Size = "2";
            // Six fixed codes in this order, not sorted and not passed through CheckSiLimited, so
            // the primary value list has the same six entries for every device and output size.
            int[] values = new int[] { 1013, 1012, 1010, 1019, 1018, 1342 };

            for (int i = 0; i < values.Length; i++)
            {
                // Value and label are formed as in PaOutscaleUnitList: code as decimal text, label
                // from the PB_FF table.
                unitList.Items.AddExt(new SelctionListItem(values[i].ToString(),
                    UnitListObject.Unit(values[i])));
            }
            return unitList;
        }
        #endregion


        #endregion

        #region Linearize



        ///-------------------------------------------------------------------<summary>
        /// Methode für eine/keine Volumenauswahl
        /// </summary>
        ///
        /// <param name="arg">  Die DTM Method Argumente. </param>
        /// <returns>   Das Listenobjekt </returns>
        ///-------------------------------------------------------------------
        [DtmFunctionAttribute("Liste für Quelle für Skalierung")]
        [UsedVariables("")]
        [UsedFunctions("ListItemPhysicalValueProcessPressureVisible,ListItemPhysicalValueHeightVisible,ListItemPhysicalValuePressureVisible,ListItemPhysicalValueDiffPressureVisible,ListItemPhysicalValueInterfaceVisible,ListItemPhysicalValueDensityVisible,ListItemPhysicalValueDensityCompHeightVisible,ChannelDiffPressureVisible,IsFlowApplication,IsDensityVisible,StaticPressureVisible")]
        [DDExportableList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.PpPa)]
        public override SelectionList ChannelList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId DeviceIdInformation = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.MeasuringTypes MeasuringType = DeviceIdInformation.MeasType;

            SelectionList SelectionListItems = new SelectionList();
            SelectionListItems.Size = "2";
            // True outside assistant mode and false inside it; only the last entry, value 316,
            // receives this flag, as a constructor argument rather than as a predicate.
            bool visible = !arg.AssistantMode;

            // Items für Anpassung des Minimal- / Maximalwertes laut PD 23-31431 und PD 23-31432  

            SelectionListItems.Items.AddExt(new SelctionListItem("285", arg.Dictionary.Text("devA_sId_131030_134730")), new BoolFunction(ListItemPhysicalValueProcessPressureVisible), arg);
            // The seven 285 entries share one value but each pairs a label with its own predicate;
            // the process pressure and pressure predicates use the same label key, as do the
            // height and density-comp-height predicates, so only five different texts occur for
            // value 285.
            SelectionListItems.Items.AddExt(new SelctionListItem("285", arg.Dictionary.Text("devA_sId_131030_140649")), new BoolFunction(ListItemPhysicalValueHeightVisible), arg);
            SelectionListItems.Items.AddExt(new SelctionListItem("285", arg.Dictionary.Text("devA_sId_131030_134730")), new BoolFunction(ListItemPhysicalValuePressureVisible), arg);
            SelectionListItems.Items.AddExt(new SelctionListItem("285", arg.Dictionary.Text("devA_sId_131030_141205")), new BoolFunction(ListItemPhysicalValueDiffPressureVisible), arg);
            SelectionListItems.Items.AddExt(new SelctionListItem("285", arg.Dictionary.Text("devA_sId_131030_141706")), new BoolFunction(ListItemPhysicalValueInterfaceVisible), arg);
            SelectionListItems.Items.AddExt(new SelctionListItem("285", arg.Dictionary.Text("devA_sId_131030_142123")), new BoolFunction(ListItemPhysicalValueDensityVisible), arg);
            SelectionListItems.Items.AddExt(new SelctionListItem("285", arg.Dictionary.Text("devA_sId_131030_140649")), new BoolFunction(ListItemPhysicalValueDensityCompHeightVisible), arg);

            // Freie Linearisierung

            SelectionListItems.Items.AddExt(new SelctionListItem("323", arg.Dictionary.Text("devA_sId_131030_140254")), new BoolFunction(ListItemPhysicalValueProcessPressureVisible), arg);
            // Same seven predicates in the same order as the 285 group, now for value 323 with its
            // own label keys; the same two pairs of predicates again share a label.
            SelectionListItems.Items.AddExt(new SelctionListItem("323", arg.Dictionary.Text("devA_sId_131030_140916")), new BoolFunction(ListItemPhysicalValueHeightVisible), arg);
            SelectionListItems.Items.AddExt(new SelctionListItem("323", arg.Dictionary.Text("devA_sId_131030_140254")), new BoolFunction(ListItemPhysicalValuePressureVisible), arg);
            SelectionListItems.Items.AddExt(new SelctionListItem("323", arg.Dictionary.Text("devA_sId_131030_141341")), new BoolFunction(ListItemPhysicalValueDiffPressureVisible), arg);
            SelectionListItems.Items.AddExt(new SelctionListItem("323", arg.Dictionary.Text("devA_sId_140123_081823")), new BoolFunction(ListItemPhysicalValueInterfaceVisible), arg);
            SelectionListItems.Items.AddExt(new SelctionListItem("323", arg.Dictionary.Text("devA_sId_140123_081702")), new BoolFunction(ListItemPhysicalValueDensityVisible), arg);
            SelectionListItems.Items.AddExt(new SelctionListItem("323", arg.Dictionary.Text("devA_sId_131030_140916")), new BoolFunction(ListItemPhysicalValueDensityCompHeightVisible), arg);

            // Freie Tabelle

            SelectionListItems.Items.AddExt(new SelctionListItem("274", arg.Dictionary.Text("devA_sId_131030_140349")), new BoolFunction(ListItemPhysicalValueProcessPressureVisible), arg);
            // Third group, value 274, again with the same seven predicates in the same order and
            // the same label-sharing pairs.
            SelectionListItems.Items.AddExt(new SelctionListItem("274", arg.Dictionary.Text("devA_sId_131030_141023")), new BoolFunction(ListItemPhysicalValueHeightVisible), arg);
            SelectionListItems.Items.AddExt(new SelctionListItem("274", arg.Dictionary.Text("devA_sId_131030_140349")), new BoolFunction(ListItemPhysicalValuePressureVisible), arg);
            SelectionListItems.Items.AddExt(new SelctionListItem("274", arg.Dictionary.Text("devA_sId_131030_141517")), new BoolFunction(ListItemPhysicalValueDiffPressureVisible), arg);
            SelectionListItems.Items.AddExt(new SelctionListItem("274", arg.Dictionary.Text("devA_sId_131030_142039")), new BoolFunction(ListItemPhysicalValueInterfaceVisible), arg);
            SelectionListItems.Items.AddExt(new SelctionListItem("274", arg.Dictionary.Text("devA_sId_140123_081626")), new BoolFunction(ListItemPhysicalValueDensityVisible), arg);
            SelectionListItems.Items.AddExt(new SelctionListItem("274", arg.Dictionary.Text("devA_sId_131030_141023")), new BoolFunction(ListItemPhysicalValueDensityCompHeightVisible), arg);

            // Values 271, 317, 325 and 315 each hang on one predicate; IsFlowApplication also
            // guards 319 and 321 below, so all three flow-related entries share one condition.
            SelectionListItems.Items.AddExt(new SelctionListItem("271", arg.Dictionary.Text("10139")), new BoolFunction(ChannelDiffPressureVisible), arg);
            SelectionListItems.Items.AddExt(new SelctionListItem("317", arg.Dictionary.Text("57")), new BoolFunction(IsFlowApplication), arg);
            SelectionListItems.Items.AddExt(new SelctionListItem("325", arg.Dictionary.Text("2914")), new BoolFunction(IsDensityVisible), arg);
            SelectionListItems.Items.AddExt(new SelctionListItem("315", arg.Dictionary.Text("devA_sId_130522_135259")), new BoolFunction(StaticPressureVisible), arg);

            SelectionListItems.Items.AddExt(new SelctionListItem("319", arg.Dictionary.Text("devA_sId_130522_080040")), new BoolFunction(IsFlowApplication), arg);
            SelectionListItems.Items.AddExt(new SelctionListItem("321", arg.Dictionary.Text("devA_sId_130522_080122")), new BoolFunction(IsFlowApplication), arg);

            // Passing null instead of a BoolFunction leaves value 283 without a predicate, unlike
            // the entries above.
            SelectionListItems.Items.AddExt(new SelctionListItem("283", arg.Dictionary.Text("devA_sId_130522_134418")), null);
            // Value 316 takes the flag computed from arg.AssistantMode, so its state comes from
            // the mode and not from a predicate.
            SelectionListItems.Items.AddExt(new SelctionListItem("316", arg.Dictionary.Text("devB_sId_205"), visible));

            // The caller gets what FilterVisibleItems returns for arg.GenerateMaxEnumList; the
            // pb/ff branch of DisplayMessgroessen uses the same label keys and predicates under
            // other values, for example 285 becomes 0, 323 becomes 1, 274 becomes 2, 271 becomes
            // 27 and 317 becomes 22.
            return SelectionListItems.FilterVisibleItems(arg.GenerateMaxEnumList);
        }
        #endregion

        #region Display

        ///----------------------------------------------------------------------------------------------------<summary>
        /// Liste für den Display Wert auswählen
        /// </summary>
        ///----------------------------------------------------------------------------------------------------
        [DtmFunctionAttribute("Display: Darstellung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList DisplayDarstellung(DtmMethodArgument arg)
        {
            // Three fixed display modes with values 10001, 10002 and 10003, the same for every
            // device; nothing here reads device data.
            SelectionList selectionList = new SelectionList();
            selectionList.Size = "2";
            selectionList.Items.AddExt(new SelctionListItem("10001", arg.Dictionary.Text("38"))); // 'Messwert"
            selectionList.Items.AddExt(new SelctionListItem("10002", arg.Dictionary.Text("devA_sId_131128_132405"))); // "Messwert mit Bargraph"
            selectionList.Items.AddExt(new SelctionListItem("10003", arg.Dictionary.Text("devA_sId_131128_132538"))); // "bis zu vier Messwerte nacheinander"
            return selectionList;
        }



        /// <summary>
        /// Liste für die Sprachauswahl
        /// </summary>
        [DtmFunctionAttribute("Liste für die Sprachauswahl")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList DisplaySprache(DtmMethodArgument arg)
        {
            // Language codes are added in the order they are shown; no Size is set and the list is
            // returned without filtering.
            SelectionList list = new SelectionList();
            list.Items.AddExt(new SelctionListItem("49", arg.Dictionary.Text("2617")));         //deutsch, 
            list.Items.AddExt(new SelctionListItem("44", arg.Dictionary.Text("2618")));         //englisch, 
            list.Items.AddExt(new SelctionListItem("33", arg.Dictionary.Text("2619")));         //französisch, 
            list.Items.AddExt(new SelctionListItem("34", arg.Dictionary.Text("2620")));         //spanisch, 
            list.Items.AddExt(new SelctionListItem("35", arg.Dictionary.Text("devA_sId_120206_080650")));         //italienisch, 
            list.Items.AddExt(new SelctionListItem("39", arg.Dictionary.Text("2621")));         //rumänisch, 
            list.Items.AddExt(new SelctionListItem("31", arg.Dictionary.Text("2622")));         //niederländisch, 
            list.Items.AddExt(new SelctionListItem("7", arg.Dictionary.Text("2615")));          //russisch, 
            // The two extra entries are inserted after value 7 and before 48, 42 and 90, so the
            // list has 13 entries when IsBarRevision2 returns true and 11 otherwise, and the last
            // three entries shift position accordingly.
            if (IsBarRevision2(arg) == true)
            {
                list.Items.AddExt(new SelctionListItem("86", arg.Dictionary.Text("2633"))); //tschechisch, 
                list.Items.AddExt(new SelctionListItem("81", arg.Dictionary.Text("2634"))); // polnisch
            }
            list.Items.AddExt(new SelctionListItem("48", arg.Dictionary.Text("devA_sId_130417_115348")));         //türkisch, 
            list.Items.AddExt(new SelctionListItem("42", arg.Dictionary.Text("devA_sId_130417_115356")));         //portugiesisch, 
            list.Items.AddExt(new SelctionListItem("90", arg.Dictionary.Text("devA_sId_130417_115252")));         //chinesisch, 

            return list;
        }


        /// <summary>
        /// Liste für den Anzeigewert im Display (Seite Display)
        /// </summary>
        [DtmFunctionAttribute("Liste für den Anzeigewert auf Seite Display")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsFlowApplication,ListItemPhysicalValueProcessPressureVisible,ListItemPhysicalValuePressureVisible,ListItemPhysicalValueDiffPressureVisible,ListItemPhysicalValueDensityVisible,ListItemPhysicalValueInterfaceVisible,ListItemPhysicalValueHeightVisible,ListItemPhysicalValueDensityCompHeightVisible,ChannelDiffPressureVisible,IsDensityVisible,StaticPressureVisible,CurrentOutput2Visible")]
        [DDExportableList]
        public override SelectionList DisplayMessgroessen(DtmMethodArgument arg)
        {
            // dLista is filled by one of two switch branches; a bus type that matches neither
            // branch leaves it empty, so FilterVisibleItems then receives an empty list.
            SelectionList dLista = new SelectionList();

            ZalvarenSubDeviceId DeviceIdInformation = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = DeviceIdInformation.BusType;

            // The branch is chosen only by the bus type decoded from arg.Context.DeviceTypeId; the
            // measuring type plays no part in this method.
            switch (busType)
            {

                // Sensor mit Analogausgang

                case ZalvarenSubDeviceId.BusTypes.hart4L:
                // hart4L, hart2L1 and hart2L2 share one branch, so any change here applies to all
                // three bus types.
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:

                    // In this branch the flow entry with value 22 comes first, while in the pb/ff
                    // branch it follows the three grouped blocks, so its position in the list
                    // depends on the bus type.
                    dLista.Items.AddExt(new SelctionListItem("22", arg.Dictionary.Text("57")), new BoolFunction(IsFlowApplication), arg);

                    // Druck
                    dLista.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("2913")), new BoolFunction(ListItemPhysicalValueProcessPressureVisible), arg);
                    // All measured-value entries of this branch use value 0, one per predicate,
                    // with the same seven predicates as the pb/ff branch but other label keys and
                    // no linearization or table variants.
                    dLista.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("10144")), new BoolFunction(ListItemPhysicalValuePressureVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("10139")), new BoolFunction(ListItemPhysicalValueDiffPressureVisible), arg);

                    dLista.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("2914")), new BoolFunction(ListItemPhysicalValueDensityVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("131")), new BoolFunction(ListItemPhysicalValueInterfaceVisible), arg);
                    // The height and density-comp-height predicates both use label key 2003 here,
                    // so either one yields the same text for value 0.
                    dLista.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("2003")), new BoolFunction(ListItemPhysicalValueHeightVisible), arg);

                    // Dichte
                    dLista.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("2003")), new BoolFunction(ListItemPhysicalValueDensityCompHeightVisible), arg);

                    // Values 27, 25 and 21 carry the same label keys and predicates as 271, 325
                    // and 315 in ChannelList.
                    dLista.Items.AddExt(new SelctionListItem("27", arg.Dictionary.Text("10139")), new BoolFunction(ChannelDiffPressureVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("25", arg.Dictionary.Text("2914")), new BoolFunction(IsDensityVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("21", arg.Dictionary.Text("devA_sId_130522_135259")), new BoolFunction(StaticPressureVisible), arg);
                    // Values 1, 3, 4 and 2 pass null and so carry no predicate; they are added in
                    // the order 1, 3, 4, 2, not sorted by value.
                    dLista.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("9")), null);         //Abstand, 
                    dLista.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("10")), null);        //Elektroniktemp., 
                    dLista.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("3502")), null);      //Stromausgang, 
                    dLista.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("11")), null);        //Messsicherheit, 

                    // Values 23 and 24, like 22 above, depend on IsFlowApplication, so these three
                    // entries share one condition.
                    dLista.Items.AddExt(new SelctionListItem("23", arg.Dictionary.Text("devA_sId_130522_080040")), new BoolFunction(IsFlowApplication), arg);
                    dLista.Items.AddExt(new SelctionListItem("24", arg.Dictionary.Text("devA_sId_130522_080122")), new BoolFunction(IsFlowApplication), arg);

                    dLista.Items.AddExt(new SelctionListItem("26", arg.Dictionary.Text("devA_sId_130522_134418")), null);
                    // Value 5 is built without a predicate or visibility argument, although
                    // ChannelList builds its entry with the same label key devB_sId_205 with the
                    // assistant-mode flag.
                    dLista.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("devB_sId_205")));
                    // Value 20, tied to CurrentOutput2Visible, occurs only in this branch; pb and
                    // ff devices never get it.
                    dLista.Items.AddExt(new SelctionListItem("20", arg.Dictionary.Text("devA_sId_111021_162327")), new BoolFunction(CurrentOutput2Visible), arg);

                    break;

                    // Sensor ohne Analogausgang

                case ZalvarenSubDeviceId.BusTypes.pb:
                // pb and ff share this branch; its first three groups mirror ChannelList, with
                // values 0, 1 and 2 in place of 285, 323 and 274 and identical label keys and
                // predicate order.
                case ZalvarenSubDeviceId.BusTypes.ff:

                    // Druck
                    dLista.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("devA_sId_131030_134730")), new BoolFunction(ListItemPhysicalValueProcessPressureVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("devA_sId_131030_140649")), new BoolFunction(ListItemPhysicalValueHeightVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("devA_sId_131030_134730")), new BoolFunction(ListItemPhysicalValuePressureVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("devA_sId_131030_141205")), new BoolFunction(ListItemPhysicalValueDiffPressureVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("devA_sId_131030_141706")), new BoolFunction(ListItemPhysicalValueInterfaceVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("devA_sId_131030_142123")), new BoolFunction(ListItemPhysicalValueDensityVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("devA_sId_131030_140649")), new BoolFunction(ListItemPhysicalValueDensityCompHeightVisible), arg);

                    // Freie Linearisierung
                    dLista.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("devA_sId_131030_140254")), new BoolFunction(ListItemPhysicalValueProcessPressureVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("devA_sId_131030_140916")), new BoolFunction(ListItemPhysicalValueHeightVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("devA_sId_131030_140254")), new BoolFunction(ListItemPhysicalValuePressureVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("devA_sId_131030_141341")), new BoolFunction(ListItemPhysicalValueDiffPressureVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("devA_sId_140123_081823")), new BoolFunction(ListItemPhysicalValueInterfaceVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("devA_sId_140123_081702")), new BoolFunction(ListItemPhysicalValueDensityVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("devA_sId_131030_140916")), new BoolFunction(ListItemPhysicalValueDensityCompHeightVisible), arg);

                    // Freie Tabelle
                    dLista.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("devA_sId_131030_140349")), new BoolFunction(ListItemPhysicalValueProcessPressureVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("devA_sId_131030_141023")), new BoolFunction(ListItemPhysicalValueHeightVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("devA_sId_131030_140349")), new BoolFunction(ListItemPhysicalValuePressureVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("devA_sId_131030_141517")), new BoolFunction(ListItemPhysicalValueDiffPressureVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("devA_sId_131030_142039")), new BoolFunction(ListItemPhysicalValueInterfaceVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("devA_sId_140123_081626")), new BoolFunction(ListItemPhysicalValueDensityVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("devA_sId_131030_141023")), new BoolFunction(ListItemPhysicalValueDensityCompHeightVisible), arg);

                    // The following entries repeat values 22, 27, 25, 21, 23, 24, 26 and 5 from
                    // the hart branch with the same label keys, but here values 1 and 2 already
                    // name the linearization and table groups, and hart values 3, 4 and 20 do not
                    // occur.
                    dLista.Items.AddExt(new SelctionListItem("22", arg.Dictionary.Text("57")), new BoolFunction(IsFlowApplication), arg);
                    dLista.Items.AddExt(new SelctionListItem("27", arg.Dictionary.Text("10139")), new BoolFunction(ChannelDiffPressureVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("25", arg.Dictionary.Text("2914")), new BoolFunction(IsDensityVisible), arg);
                    dLista.Items.AddExt(new SelctionListItem("21", arg.Dictionary.Text("devA_sId_130522_135259")), new BoolFunction(StaticPressureVisible), arg);

                    dLista.Items.AddExt(new SelctionListItem("23", arg.Dictionary.Text("devA_sId_130522_080040")), new BoolFunction(IsFlowApplication), arg);
                    dLista.Items.AddExt(new SelctionListItem("24", arg.Dictionary.Text("devA_sId_130522_080122")), new BoolFunction(IsFlowApplication), arg);

                    dLista.Items.AddExt(new SelctionListItem("26", arg.Dictionary.Text("devA_sId_130522_134418")), null);
                    dLista.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("devB_sId_205")));

                    // Scaled Value 1 (ScaledValue1)
                    dLista.Items.AddExt(new SelctionListItem("7", arg.Dictionary.Text("devA_sId_429")), null);

                    // Scaled Value 2 (ScaledValue2)
                    dLista.Items.AddExt(new SelctionListItem("8", arg.Dictionary.Text("devA_sId_430")), null);

                    // Scaled Value 3 (ScaledValue3)
                    dLista.Items.AddExt(new SelctionListItem("9", arg.Dictionary.Text("devA_sId_431")), null);

                    // Values 7, 8 and 9, added just above without a predicate, occur only in this
                    // branch.
                    break;
            }

            // As in ChannelList, the caller receives what FilterVisibleItems returns for
            // arg.GenerateMaxEnumList, applied to the entries of whichever branch ran.
            return dLista.FilterVisibleItems(arg.GenerateMaxEnumList);
        }
        #endregion
    }
}
