/*
 * Builds the selection lists and decimal-precision values that the function interface offers for
 * the FMCW device. Each list method creates a fresh SelectionList and fills it with items that
 * pair a key string with a label, usually looked up in arg.Dictionary by text id. Conditional
 * items go in through Items.AddExt with a predicate and arg, and those lists return
 * FilterVisibleItems(arg.GenerateMaxEnumList). Unit lists take HART or PB_FF unit codes, pass them
 * through CheckSiLimited and label each with UnitList.Unit. The Format methods turn the selected
 * distance unit into a digit count, after converting PB_FF codes to HART codes for fieldbus
 * devices.
 */
#region Using directives

using System.Collections.Generic;
using ZALVAREN.EddDtmSuite;

#endregion Using directives

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// interface to "FmcwFunctions" plug-in
    /// </summary>
    public partial class P3FmcwFunctions : P3Functions
    {
        /// <summary>
        /// Auswahlmöglichkeit für das verwendete Medium bei Flüssigkeit
        /// </summary>
        [DtmFunction("Auswahlmöglichkeit für das verwendete Medium bei Flüssigkeit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList MediumLiquids(DtmMethodArgument arg)
        {
            // id's from puls200 revC
            SelectionList selectionList = new SelectionList();
            // The string key ("0", "1", "2") is the selection value and the dictionary text is
            // only its label, so changing a key changes the stored choice, not just what is shown.
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4510")));//Wasser
            selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4511")));//Öl
            selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4512")));//Andere Medien

            return selectionList;
        }

        /// <summary>
        /// Auswahlmöglichkeiten für die möglichen Anwendungen bei Schüttgut
        /// </summary>
        [DtmFunction("Auswahlmöglichkeiten für die möglichen Anwendungen bei Schüttgut")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList ApplicationTypeSolids(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            // This list uses the int overload of SelctionListItem, while MediumLiquids and the
            // vessel lists pass keys as strings. Keys run 0 to 5 without gaps.
            selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("4521")));
            selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("4522")));
            selectionList.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("dev1_sId_387")));//0 - 10m Schüttgutsilo
            selectionList.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("dev1_sId_388")));//10 - 20m Schüttgutsilo
            selectionList.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("dev1_sId_389")));//mehr als 20m Schüttgutsilo
            selectionList.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("dev1_sId_386")));//Prozessbehälter

            return selectionList;
        }

        /// <summary>
        /// Auswahlmöglichkeiten für die möglichen Anwendungen bei Flüssigkeit
        /// </summary>
        [DtmFunction("Auswahlmöglichkeiten für die möglichen Anwendungen bei Flüssigkeit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList ApplicationTypeLiquids(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            // Keys 5 and 6 are not used: the list jumps from 4 to 7. A key is therefore not a
            // position index and must stay exactly as listed when entries are reordered.
            selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("4516")));
            selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("dev1_sId_376")));
            selectionList.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("dev1_sId_377")));//Behälter oder Tank mehr als 20 m
            selectionList.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("dev1_sId_378")));//offener Kanal
            selectionList.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("dev1_sId_379")));//Schacht
            selectionList.Items.Add(new SelctionListItem(7, arg.Dictionary.Text("dev1_sId_381")));//Kondensator
            selectionList.Items.Add(new SelctionListItem(8, arg.Dictionary.Text("dev1_sId_382")));//Klärung
            selectionList.Items.Add(new SelctionListItem(9, arg.Dictionary.Text("dev1_sId_383")));//spezifische Hydraulik
            selectionList.Items.Add(new SelctionListItem(10, arg.Dictionary.Text("dev1_sId_384")));//Überfallrinne
            selectionList.Items.Add(new SelctionListItem(11, arg.Dictionary.Text("dev1_sId_385")));//Wasserkraft
            // Key 12 shares text id dev1_sId_386 with key 5 in ApplicationTypeSolids, so the same
            // label stands for a different value depending on the medium list.
            selectionList.Items.Add(new SelctionListItem(12, arg.Dictionary.Text("dev1_sId_386")));//Prozessbehälter
            return selectionList;
        }

        [DtmFunction("Auswahlmöglichkeiten für die Ausführung des Behälterbodens bei Schüttgut")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList VesselBottomSolids(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            // The solids list has no key "1". VesselBottomLiquids offers "1" with dev1_sId_278,
            // and the remaining keys and texts match between the two lists.
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("106550000"))); //Tank
            selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("dev1_sId_279"))); //optimiert für kegelförmigem Behälterboden
            selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("dev1_sId_280"))); //optimiert für pyramidenförmigem Behälterboden
            return selectionList;
        }

        [DtmFunction("Auswahlmöglichkeiten für die Ausführung des Behälterbodens bei Flüssigkeit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList VesselBottomLiquids(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            // Text id 106550000 is the label for key "0" in all three vessel bottom and top lists.
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("106550000"))); //Tank
            selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("dev1_sId_278"))); //optimiert für ebenen Behälterboden
            selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("dev1_sId_279"))); //optimiert für kegelförmigem Behälterboden
            selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("dev1_sId_280"))); //optimiert für pyramidenförmigem Behälterboden
            return selectionList;
        }

        [DtmFunction("Auswahlmöglichkeiten für die Ausführung der Behälterdecke bei Flüssigkeit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList VesselTopLiquids(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("106550000"))); //Tank
            // Key "1" uses the same text id as the "1" entry of VesselBottomLiquids.
            selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("dev1_sId_278")));
            return selectionList;
        }

        /// <summary>
        /// Einheitenliste für die Distanzeinheit des Gerätes
        /// </summary>
        [DtmFunction("Einheitenliste für die Distanzeinheit des Gerätes")]
        [UsedVariables("")]
        [UsedFunctions("IsPuls69,UnitList.GetUnitCodeFromHart,CheckSiLimited")]
        [DDExportableUnitList]
        public virtual SelectionList PhysicalUnitList(DtmMethodArgument arg)
        {
            // The UnitList is built for the device type's unit table, so Unit() below labels codes
            // in that table, not HART codes.
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            SelectionList selectionList = new SelectionList();
            // Size is set to "2" here, as on most unit lists in this class and on
            // DisplayDarstellung and ChannelList. Any effect it has lives in SelectionList.
            selectionList.Size = "2";
            int[] units = new int[0];
            // When IsPuls69 is true, three HART codes are offered; otherwise code 49 comes first
            // and four are offered. Array order is the display order.
            if (IsPuls69(arg.Context.DeviceTypeId))
            {
                units = new int[] { 45, 47, 44 };
            }
            else
            {
                units = new int[] { 49, 45, 47, 44 };
            }

            // Each entry is replaced in place by its code in the selected unit table. The item
            // keys below are therefore table-specific codes, not the HART codes listed above.
            for (int i = 0; i < units.Length; i++)
            {
                units[i] = UnitList.GetUnitCodeFromHart(units[i], arg.Context.TypeData.UnitTableSelection);
            }

            // The result of CheckSiLimited is assigned back to units because it may return a
            // different array. Its length drives the loop, and CheckSiLimited sees the converted
            // codes, not HART codes.
            units = CheckSiLimited(units, arg);

            for (int i = 0; i < units.Length; i++)
            {
                // Each key is the unit code written as a decimal string, and each label is that
                // code looked up in the same table.
                selectionList.Items.Add(new SelctionListItem(units[i].ToString(), unitList.Unit(units[i])));
            }
            return selectionList;
        }


        /// <summary>
        /// Einheitenliste für Temperaturmessstelle
        /// </summary>
        [DtmFunction("Einheitenliste für Temperaturmessstelle")]
        [UsedVariables("")]
        [UsedFunctions("UnitList.GetUnitCodeFromHart,CheckSiLimited")]
        [DDExportableUnitList]
        public override SelectionList TemperatureUnitList(DtmMethodArgument arg)
        {
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            SelectionList selectionList = new SelectionList();
            selectionList.Size = "2";
            // Here GetUnitCodeFromHart receives arg.Context instead of the table string, but the
            // array still holds converted codes before CheckSiLimited runs, as in
            // PhysicalUnitList.
            int[] units = new int[3]{ UnitList.GetUnitCodeFromHart(32, arg.Context),//Celsius
                                      UnitList.GetUnitCodeFromHart(33, arg.Context),//Fahrenheit
                                     UnitList.GetUnitCodeFromHart(35, arg.Context)};//Kelvin

            units = CheckSiLimited(units, arg);

            for (int i = 0; i < units.Length; i++)
            {
                selectionList.Items.Add(new SelctionListItem(units[i].ToString(), unitList.Unit(units[i])));
            }
            return selectionList;
        }

        [DtmFunction("Einheitenliste für Messsicherheit")]
        [UsedVariables("")]
        [UsedFunctions("UnitList.GetUnitCodeFromHart,CheckSiLimited")]
        [DDExportableUnitList]
        public SelectionList LevelReliabilityValueUnitList(DtmMethodArgument arg)
        {
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            SelectionList selectionList = new SelectionList();
            selectionList.Size = "2";
            // Only HART code 156 is offered. The final list is whatever CheckSiLimited returns for
            // its converted code.
            int[] units = new int[1] { UnitList.GetUnitCodeFromHart(156, arg.Context) };
                                   

            units = CheckSiLimited(units, arg);

            for (int i = 0; i < units.Length; i++)
            {
                selectionList.Items.Add(new SelctionListItem(units[i].ToString(), unitList.Unit(units[i])));
            }
            return selectionList;
        }

        /// <summary>
        /// Auswahlmöglichkeiten des Linearisierungstyps
        /// </summary>
        [DtmFunction("Auswahlmöglichkeiten des Linearisierungstyps")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList Linearisierung(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();

            // Key "0" and key "128" are added with Add and are not tied to any predicate. Every
            // entry in between goes through AddExt with ApplicationLiquidsVisible or
            // ApplicationSolidsVisible, evaluated with arg.
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3003"))); //linear
            selectionList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("3004")), ApplicationLiquidsVisible, arg);
            selectionList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("1039")), ApplicationLiquidsVisible, arg);//stacked - nur Flüssigkeit
            selectionList.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("11072")), ApplicationLiquidsVisible, arg);//Palletank V5 - nur Flüssigkeit
            selectionList.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("11062")), ApplicationLiquidsVisible, arg);//Dreieck - nur Flüssigkeit
            selectionList.Items.AddExt(new SelctionListItem("8", arg.Dictionary.Text("3014")), ApplicationLiquidsVisible, arg); //bauchig - nur Flüssigkeit
            // The solids entries are added in key order 12, 11, 13. The item order is the display
            // order and does not follow the numeric keys.
            selectionList.Items.AddExt(new SelctionListItem("12", arg.Dictionary.Text("dev2_sId_140122_114009")), ApplicationSolidsVisible, arg); //Hozizontalsilo - nur Schüttgut
            selectionList.Items.AddExt(new SelctionListItem("11", arg.Dictionary.Text("dev2_sId_140122_114023")), ApplicationSolidsVisible, arg); //Pyramidensilo - nur Schüttgut
            selectionList.Items.AddExt(new SelctionListItem("13", arg.Dictionary.Text("dev2_sId_243")), ApplicationSolidsVisible, arg); //Trichtersilo
            selectionList.Items.Add(new SelctionListItem("128", arg.Dictionary.Text("3007"))); //Tabelle

            // Callers receive the result of FilterVisibleItems, with arg.GenerateMaxEnumList
            // passed through unchanged; the filtering rules live in SelectionList.
            return selectionList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }


        /// <summary>
        /// Stromausgang: Ausgangskennlinie
        /// </summary>
        [DtmFunction("Stromausgang: Ausgangskennlinie")]
        [UsedVariables("")]
        [UsedFunctions("IsNotWHG")]
        [DDExportableList]
        public override SelectionList CurrentModeList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId zalvarenSubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            SelectionList mode = new SelectionList();
            // Only two fixed keys, "0" and "1", are added, both with dictionary texts and neither
            // with a predicate.
            mode.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("dev2_sId_120418_115803")));
            mode.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("dev2_sId_120418_134308")));

            return mode.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Stromausgang: Verhalten bei Störung
        /// </summary>
        [DtmFunction("Stromausgang: Verhalten bei Störung")]
        [UsedVariables("")]
        [UsedFunctions("IsNotSilOrWhg")]
        [DDExportableList]
        public override SelectionList ErrorCurrentTypeList(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            // These two labels are literal current thresholds rather than dictionary texts, so
            // they are the same in every language. Key "3" sits between them numerically but is
            // added last.
            selectionList.Items.Add(new SelctionListItem("0", "<= 3.6 mA"));
            selectionList.Items.Add(new SelctionListItem("4", ">= 21 mA"));
            // The item with key "3" is only kept when IsNotSilOrWhg(arg) allows it. Key values 0,
            // 4 and 3 must match the values in ErrorCurrent2TypeList.
            selectionList.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("dev2_sId_120109_100222")), IsNotSilOrWhg, arg);   //letzten gültigen Wert halten - nicht erlaubt bei SIL oder WHG

            return selectionList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Nur für den 2.Stromausgang: Auswahlliste für Verhalten bei Störung
        /// </summary>
        [DtmFunction("Nur für den 2.Stromausgang: Auswahlliste für Verhalten bei Störung")]
        [UsedVariables("")]
        [UsedFunctions("IsNotWHG")]
        [DDExportableList]
        public override SelectionList ErrorCurrent2TypeList(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            selectionList.Items.Add(new SelctionListItem("0", "<= 3.6 mA"));
            selectionList.Items.Add(new SelctionListItem("4", ">= 21 mA"));
            // This list matches ErrorCurrentTypeList except for the predicate. With IsNotWHG, a
            // SIL setting alone does not hide key "3" on the second output.
            selectionList.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("dev2_sId_120109_100222")), IsNotWHG, arg);  //letzten gültigen Wert halten - nicht erlaubt bei WHG

            return selectionList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Liste für die Sprachauswahl
        /// </summary>
        [DtmFunction("Liste für die Sprachauswahl")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList DisplaySprache(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            // The keys are numeric codes that follow no sequence, and the item order is the
            // display order.
            selectionList.Items.Add(new SelctionListItem("49", arg.Dictionary.Text("2617"))); //ENGLISH
            selectionList.Items.Add(new SelctionListItem("44", arg.Dictionary.Text("2618"))); //GERMAN
            selectionList.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("2619"))); //FRENCH
            selectionList.Items.Add(new SelctionListItem("34", arg.Dictionary.Text("2620"))); //SPANISH
            selectionList.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("dev2_sId_120206_080650"))); //ITALIAN
            selectionList.Items.Add(new SelctionListItem("39", arg.Dictionary.Text("2621"))); //PORTUGUESE
            selectionList.Items.Add(new SelctionListItem("31", arg.Dictionary.Text("2622"))); //DUTCH
            selectionList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2615"))); //HART-FSK

            // Only these two entries depend on IsFmcwRevision2. Hiding them removes just these
            // keys; the keys of the fixed entries around them stay the same.
            selectionList.Items.AddExt(new SelctionListItem("86", arg.Dictionary.Text("2633")), IsFmcwRevision2, arg);	//POLNISH
            selectionList.Items.AddExt(new SelctionListItem("81", arg.Dictionary.Text("2634")), IsFmcwRevision2, arg);	//RUSSIAN

            selectionList.Items.Add(new SelctionListItem("48", arg.Dictionary.Text("dev2_sId_130417_115348"))); //DANISH
            selectionList.Items.Add(new SelctionListItem("42", arg.Dictionary.Text("dev2_sId_130417_115356"))); //SWEDISH
            selectionList.Items.Add(new SelctionListItem("90", arg.Dictionary.Text("dev2_sId_130417_115252"))); //CZECH

            // Items gated by IsFmcwRevision2 are handled by the filter call. Every other language
            // entry is added unconditionally.
            return selectionList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList DisplayDarstellung(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            selectionList.Size = "2";
            // Three fixed keys, 10001 to 10003, are added. The list is returned directly without
            // FilterVisibleItems.
            selectionList.Items.Add(new SelctionListItem("10001", arg.Dictionary.Text("38")));//"Balkengraph"
            selectionList.Items.Add(new SelctionListItem("10002", arg.Dictionary.Text("dev2_sId_131128_132405"))); //"Bincodedarstellung";
            selectionList.Items.Add(new SelctionListItem("10003", arg.Dictionary.Text("dev2_sId_131128_132538"))); //"Abtastrate";

            return selectionList;
        }


        /// <summary>
        /// Liste für den Anzeigewert auf Seite Display
        /// </summary>
        [DtmFunction("Liste für den Anzeigewert auf Seite Display")]
        [UsedVariables("")]
        [UsedFunctions("CurrentOutput2Visible")]
        [DDExportableList]
        public override SelectionList DisplayMessgroessen(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();

            // 0.3.17r2: Messgrössen umgeordnet (nur Pb/Ff)
            ZalvarenSubDeviceId zalvarenSubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // The bus type is taken from the sub-device id built from arg.Context.DeviceTypeId,
            // and it alone chooses which items the list gets.
            ZalvarenSubDeviceId.BusTypes bus = zalvarenSubDevice.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measurt = zalvarenSubDevice.MeasType;
            // Only the three HART bus types and pb/ff have a case. Any other bus type, for example
            // pb2 or ff2, leaves the switch without adding items, and an empty list is filtered
            // and returned.
            switch (bus)
            {
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    // The HART order starts with keys 1, 2 and 6 and then adds 0. Display order is
                    // set by the order of these calls, not by key value.
                    selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
                    selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
                    selectionList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("2003")));	//Messsicherheit

                    selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));
                    selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10")));
                    selectionList.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("4654")));
                    selectionList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("dev1_sId_205")));
                    selectionList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("3502")));

                    // Key "20" is added only when CurrentOutput2Visible(arg) holds. It is the only
                    // conditional item in this method.
                    selectionList.Items.AddExt(new SelctionListItem("20", arg.Dictionary.Text("dev2_sId_111021_162327")), CurrentOutput2Visible, arg);	//Strom(2.Stromausgang)

                    break;
                case ZalvarenSubDeviceId.BusTypes.pb:
                case ZalvarenSubDeviceId.BusTypes.ff:

                    // The pb/ff branch shares keys 0, 1, 2, 5, 6 and 11 with the HART branch, but
                    // keys 1 and 2 get different texts here. The same key can therefore carry a
                    // different label per bus. This branch also adds keys 7 to 10 and omits 3 and
                    // 4.
                    selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));
                    selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("dev2_sId_131209_072503")));
                    selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("dev2_sId_131209_072532")));

                    selectionList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("2003")));	//Messsicherheit

                    selectionList.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("dev2_sId_120705_134732")));

                    selectionList.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("4654")));
                    selectionList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("dev1_sId_205")));

                    selectionList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("dev2_sId_429")));
                    selectionList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("dev2_sId_430")));
                    selectionList.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("dev2_sId_431")));
                    break;
            }

            // Only the HART branch adds a conditional item, so the filter can change only the HART
            // list.
            return selectionList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Formatierung für die eingestellte Geräteeinheit (für Entfernungen über 100m)
        /// </summary>
        [DtmFunction("Formatierung für die eingestellte Geräteeinheit (für Entfernungen über 100m)")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("UnitList.GetHartUnit")]
        public virtual int FormatInfoDeviceUnitExtended(DtmMethodArgument arg)
        {
            // The variable holds a code from the device's own unit table, so for fieldbus devices
            // it must be converted before the HART-code switch below.
            int deviceunit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;

            // For pb and ff, the value is converted from a PB_FF code to a HART code so the switch
            // always compares HART codes. Unlike FormatInfoSelectedDeviceUnit, pb2 and ff2 are not
            // listed here and keep the raw value.
            ZalvarenSubDeviceId.BusTypes bus = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType;
            switch (bus)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                case ZalvarenSubDeviceId.BusTypes.ff:
                    UnitList unitList = new UnitList(UnitList.Table.PB_FF);
                    deviceunit = unitList.GetHartUnit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
                    break;
            }
            int precision = 0;
            int digitsPreComa = 2;
            // IsPuls64 raises the base from 2 to 3. Traced with base 2: code 49 gives -1 and is
            // clamped to 0, 48 gives 0, 47 gives 1, and 45 or 44 give 2. With base 3, each result
            // is one higher, and 49 gives 0.
            if (IsPuls64(arg.Context.DeviceTypeId)) digitsPreComa = 3; else digitsPreComa = 2;
            switch (deviceunit)
            {
                case 49:
                    precision = digitsPreComa - 3;
                    break;
                case 48:
                    precision = digitsPreComa - 2;
                    break;
                case 45:
                    precision = digitsPreComa;
                    break;
                case 47:
                    precision = digitsPreComa - 1;
                    break;
                case 44:
                    precision = digitsPreComa;
                    break;
                default:
                    // Any code that matches no case gets 3 digits, whatever the device type.
                    precision = 3;
                    break;
            }

            // This clamp is needed only for code 49 with base 2, where 2 - 3 would give -1.
            if (precision < 0) precision = 0;

            return precision;
        }

        /// <summary>
        /// Formatierung für die eingestellte Geräteeinheit 
        /// </summary>
        [DtmFunction("Formatierung für die eingestellte Geräteeinheit")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("FormatInfoSelectedDeviceUnit")]
        public override int FormatInfoDeviceUnit(DtmMethodArgument arg)
        {
            // The method passes the currently stored unit, and the digit count is computed with a
            // fixed base of 3 rather than the device-type-dependent base used by
            // FormatInfoDeviceUnitExtended.
            return FormatInfoSelectedDeviceUnit(arg, arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
        }

        /// <summary>
        /// Formatierung für eine Geräteeinheit
        /// </summary>
        [DtmFunction("Formatierung für eine Geräteeinheit")]
        [UsedVariables("")]
        [UsedFunctions("UnitList.GetHartUnit")]
        public int FormatInfoSelectedDeviceUnit(DtmMethodArgument arg, int deviceUnitId)
        {
            int deviceunit = deviceUnitId;
            // With the PB table selected, the id is first converted to a HART code. The bus switch
            // below converts again from the original deviceUnitId, not from the result, so the
            // value is never converted twice.
            if (arg.Context.TypeData.UnitTableSelection == "PB")
            {
                UnitList pbUnitList = new UnitList(UnitList.Table.PB_FF);
                deviceunit = pbUnitList.GetHartUnit(deviceUnitId);
            }

            // Here pb2 and ff2 are included, so all four fieldbus variants compare HART codes in
            // the switch below.
            ZalvarenSubDeviceId.BusTypes bus = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType;
            switch (bus)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                case ZalvarenSubDeviceId.BusTypes.ff:
                case ZalvarenSubDeviceId.BusTypes.pb2:
                case ZalvarenSubDeviceId.BusTypes.ff2:
                    UnitList unitList = new UnitList(UnitList.Table.PB_FF);
                    deviceunit = unitList.GetHartUnit(deviceUnitId);
                    break;
            }

            int precision = 0;
            int digitsPreComa = 3;
            // With the fixed base of 3: code 49 gives 0, 48 gives 1, 47 gives 2, and 45 or 44 give
            // 3. Any other code falls to the default of 3.
            switch (deviceunit)
            {
                case 49:
                    precision = digitsPreComa - 3;
                    break;
                case 48:
                    precision = digitsPreComa - 2;
                    break;
                case 45:
                    precision = digitsPreComa;
                    break;
                case 47:
                    precision = digitsPreComa - 1;
                    break;
                case 44:
                    precision = digitsPreComa;
                    break;
                default:
                    precision = 3;
                    break;
            }

            // With a base of 3, every case already yields 0 or more, so this clamp only takes
            // effect if that base is lowered.
            if (precision < 0) precision = 0;

            return precision;
        }


        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited,UnitList.GetUnitCodeFromHart")]
        public override SelectionList ScalingUnitsList(DtmMethodArgument arg, int messgroesse)
        {
            SelectionList selectionList = new SelectionList();
            // Each case replaces ids. A messgroesse outside 0 to 5 also leaves a single-element
            // array whose only value is 0.
            int[] ids = new int[1];
            ZalvarenSubDeviceId zalvarenSubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // messgroesse selects a group of HART unit codes, and the array order is the display
            // order of the resulting list.
            switch (messgroesse)
            {
                case 0:
                    ids = new int[3]{ 251, 39, 57 };
                    break;
                case 1:
                    ids = new int[6]{ 61, 62, 63, 60, 64, 65 };
                    break;
                case 2:
                    ids = new int[7]{ 41, 236, 43, 113, 40, 112, 46 };
                    break;
                case 3:
                    ids = new int[5]{ 49, 48, 45, 47, 44 };
                    break;
                case 4:
                    ids = new int[12]{ 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13 };
                    break;
                case 5:
                    // inconsitent tranlsate tables over different HW revisions (names, new units etc)
                    ids = new int[]{ 24, 17, 138, 25, 73, 28, 131, 19, 29,
                                     80, 81, 82,
                                     22, 16, 136, 235, 23, 26, 15, 130, 27,
                                     132, 133, 134, 135, 137, 18, 30, 31 };
                    break;
                default:
                    ids = new int[1];
                    break;
            }

            // Unlike PhysicalUnitList, CheckSiLimited receives HART codes here, because the
            // conversion happens only when the items are built below.
            ids = CheckSiLimited(ids, arg);

            // The UnitList here is always the HART table. Labels come from the HART code, while
            // each key is that code converted for arg.Context, so key and label are taken from
            // different code spaces.
            UnitList unitList = new UnitList(UnitList.Table.HART);
            for (int i = 0; i < ids.Length; i++)
            {
                selectionList.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(ids[i], arg.Context).ToString(), unitList.Unit(ids[i])));
            }
            return selectionList;
        }

        /// <summary>
        /// Aufzeichnungsmodus für den Echokurvenspeicher
        /// </summary>
        [DtmFunction("Aufzeichnungsmodus für den Echokurvenspeicher")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList EchoCurveStorageRecordModeSelectionList(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            // Three fixed keys are added with no predicate or filter, and key "2" uses a dev3 text
            // id.
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3855")));
            selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("6262")));
            selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("dev3_sId_303"))); //persistent
            return selectionList;
        }

        #region P3 5.0.0 - 149899
        /// <summary>
        /// Liste für Quelle für Skalierung
        /// </summary>
        [DtmFunction("Liste für Quelle für Skalierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Foundation)]
        public override SelectionList ChannelList(DtmMethodArgument arg)
        {
            // The keys are channel numbers, and item order follows the calls, not the numbers. For
            // example, 270 appears before 264.
            SelectionList selectionList = new SelectionList();
            selectionList.Size = "2";

            /*vendor specific modes */
            selectionList.Items.Add(new SelctionListItem("270", arg.Dictionary.Text("dev2_sId_131209_072503")));
            // Several labels here reuse the text ids of the pb/ff branch of DisplayMessgroessen,
            // so both lists show matching texts for their own keys.
            selectionList.Items.Add(new SelctionListItem("264", arg.Dictionary.Text("dev2_sId_131209_072532")));

            selectionList.Items.Add(new SelctionListItem("318", arg.Dictionary.Text("2003")));
            selectionList.Items.Add(new SelctionListItem("272", arg.Dictionary.Text("dev2_sId_120705_134732")));
            selectionList.Items.Add(new SelctionListItem("314", arg.Dictionary.Text("4654")));
            selectionList.Items.Add(new SelctionListItem("316", arg.Dictionary.Text("dev1_sId_205")));

            return selectionList;
        }


        /// <summary>
        /// Liste der Einheiten für Out Scale Unit
        /// </summary>
        [DtmFunction("Liste der Einheiten für Out Scale Unit")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Foundation)]
        public override SelectionList PaOutscaleUnitList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId zalvarenSubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // The codes below are already PB_FF codes, so no conversion from HART is made, and
            // labels come straight from the PB_FF table.
            UnitList unitList = new UnitList(UnitList.Table.PB_FF);

            SelectionList selectionList = new SelectionList();
            selectionList.Size = "2";

            // The array holds 46 PB_FF codes in display order before CheckSiLimited reduces or
            // replaces the set.
            int[] units = new int[]{ 1000, 1001, 1002, 1013, 1012, 1010, 1019, 1018,
                                     1138, 1137, 1130, 1133, 1132, 1141, 1149, 1157,
                                     1146, 1155, 1038, 1041, 1034, 1042, 1048, 1043,
                                     1051, 1088, 1092, 1094, 1351, 1352, 1353, 1347,
                                     1348, 1349, 1330, 1362, 1363, 1364, 1356, 1357,
                                     1358, 1322, 1211, 1342, 1997, 1383 };

            // The codes that CheckSiLimited returns are both the keys, written as decimal strings,
            // and the lookup values for the labels.
            units = CheckSiLimited(units, arg);

            for (int i = 0; i < units.Length; i++)
            {
                selectionList.Items.Add(new SelctionListItem(units[i].ToString(), unitList.Unit(units[i])));
            }

            return selectionList;
        }

        /// <summary>
        /// Liste der Einheiten für Secondary Value 1
        /// </summary>
        [DtmFunction("Liste der Einheiten für Secondary Value 1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Foundation)]
        public override SelectionList PA_TB1_SecondaryValue1UnitList(DtmMethodArgument arg)
        {
            UnitList unitList = new UnitList(UnitList.Table.PB_FF);
            SelectionList selectionList = new SelectionList();
            selectionList.Size = "2";
            // The single code 1342 does not go through CheckSiLimited, so the list always has
            // exactly one item.
            int[] secondaryValue1 = new int[1]{ 1342 };
            for (int i = 0; i < secondaryValue1.Length; i++)
            {
                selectionList.Items.Add(new SelctionListItem(secondaryValue1[i].ToString(), unitList.Unit(secondaryValue1[i])));
            }
            return selectionList;
        }


        /// <summary>
        /// Liste der Einheiten für Secondary Value 2
        /// </summary>
        [DtmFunction("Liste der Einheiten für Secondary Value 2")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Foundation)]
        public override SelectionList PA_TB1_SecondaryValue2UnitList(DtmMethodArgument arg)
        {
            UnitList unitList = new UnitList(UnitList.Table.PB_FF);
            SelectionList selectionList = new SelectionList();
            selectionList.Size = "2";
            // Three PB_FF codes are passed through CheckSiLimited, and the returned array replaces
            // the original one before items are built.
            int[] secondaryValue2 = new int[3]{ 1010, 1019, 1018 };
            secondaryValue2 = CheckSiLimited(secondaryValue2, arg);

            for (int i = 0; i < secondaryValue2.Length; i++)
            {
                selectionList.Items.Add(new SelctionListItem(secondaryValue2[i].ToString(), unitList.Unit(secondaryValue2[i])));
            }
            return selectionList;
        }


        /// <summary>
        /// Liste der Einheiten für Primary Value die im DTM angezeigt werden
        /// </summary>
        [DtmFunction("Liste der Einheiten für Primary Value die im DTM angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Foundation)]
        public override SelectionList PA_TB1_PrimaryValueUnitList(DtmMethodArgument arg)
        {
            UnitList unitList = new UnitList(UnitList.Table.PB_FF);
            SelectionList selectionList = new SelectionList();
            selectionList.Size = "2";
            // The list is built the same way as PA_TB1_SecondaryValue1UnitList: one fixed PB_FF
            // code, no CheckSiLimited call, and always one item.
            int[] primaryValue = new int[1]{ 1342 };
            for (int i = 0; i < primaryValue.Length; i++)
            {
                selectionList.Items.Add(new SelctionListItem(primaryValue[i].ToString(), unitList.Unit(primaryValue[i])));
            }
            return selectionList;
        }
        #endregion
    }
}
