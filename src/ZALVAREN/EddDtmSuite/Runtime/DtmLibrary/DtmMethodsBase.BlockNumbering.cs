/*
 * Supplies helper functions for a device-type manager: selection lists for dialogs, unit-code
 * filtering, linearisation support tables, block-number mapping, service-parameter XML cleanup and
 * trigger-condition text. These members are one part of the partial class DtmMethodsBase. They
 * work on the caller's DtmMethodArgument or DtmContext, on an XML document or on plain values, and
 * keep no state of their own between calls. BlockNoFromItemNo and ItemNoFromBlockNo apply opposite
 * offsets for several block types, so a change to one usually needs the matching change in the
 * other. Several virtual members only return a neutral default (false, 0, an empty string or an
 * empty list), which a derived class can replace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <remarks>
    /// Diese Klasse muss als <code>partial class</code> realisiert worden sein.
    /// </remarks>
    public partial class DtmMethodsBase : IFunctionCall
    {
        #region Skalierung

        //! Skalierung Menü Auswahl
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList SkalierungFormat(DtmMethodArgument arg)
        {
            // Each entry's name is the number of digits after the decimal point, and its label is
            // a five-digit mask with the point in that place. For example, name "2" carries the
            // label "###.##".
            SelectionList sl = new SelectionList();
            sl.Items.Add(new SelctionListItem("0", "#####"));
            sl.Items.Add(new SelctionListItem("1", "####.#"));
            sl.Items.Add(new SelctionListItem("2", "###.##"));
            sl.Items.Add(new SelctionListItem("3", "##.###"));
            sl.Items.Add(new SelctionListItem("4", "#.####"));

            return sl;
        }

        // Einheitenkonvertierung f. Verwendung im Fieldbus
        public int[] HartUnitCodeArrayToFieldbusUnitCodeArray(int[] hartUnitCodes, DtmMethodArgument arg)
        {
            // Clone gives a new int array, so converting in place below leaves the caller's
            // hartUnitCodes unchanged. A null array throws here before any conversion happens.
            int[] fbUnitCodes = (int[])hartUnitCodes.Clone();
            for (int i = 0; i < fbUnitCodes.Length; i++)
            {
                // Each code is converted on its own through the unit table chosen in the context's
                // type data. The result keeps the same length and order as the input, so position
                // i of the output belongs to position i of the input.
                fbUnitCodes[i] = UnitList.GetUnitCodeFromHart(fbUnitCodes[i], arg.Context.TypeData.UnitTableSelection);
            }

            return fbUnitCodes;
        }

        // Einheiten von uList die in SiUnitsHART enthalten sind 
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiUnit, HartUnitCodeArrayToFieldbusUnitCodeArray")]
        public int[] CheckSiLimited(int[] uList, DtmMethodArgument arg)
        {

            // When CheckSiUnit reports false, the caller gets back the very same array object, not
            // a filtered copy.
            if (!CheckSiUnit(arg))
                return uList;

            // The SI list is first converted from HART codes into the same code table as uList,
            // because otherwise the Contains test below would compare codes from two different
            // tables.
            int[] SiUnitList;

            // Einheitenkonvertierung in 16060000er Tabelle
            SiUnitList = HartUnitCodeArrayToFieldbusUnitCodeArray(SiUnitListHART, arg);

            // Where keeps the order and any duplicates of uList and drops every code that is not
            // in the converted list. For example, uList {5, 7, 9, 7} against a converted list {7,
            // 11} gives {7, 7}. An input with no matches gives an empty array, not null.
            int[] enableIndex = uList.Where(el => SiUnitList.Contains(el)).ToArray();//Linq-Methode

            return enableIndex;
        }

        // Einheiten von uList die in SiUnitsHART enthalten sind (SelectonList)
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiUnit, HartUnitCodeArrayToFieldbusUnitCodeArray")]
        public SelectionList CheckListSiLimited(SelectionList inpList, DtmMethodArgument arg)
        {
            // As in CheckSiLimited, a false CheckSiUnit returns the caller's own list object, so
            // later changes to the result also change the input.
            if (!CheckSiUnit(arg))
                return inpList;

            int[] SiUnitList;

            // Einheitenkonvertierung in 16060000er Tabelle
            SiUnitList = HartUnitCodeArrayToFieldbusUnitCodeArray(SiUnitListHART, arg);

            // A new list is built rather than removing items from inpList, so the caller's list is
            // not modified. Size and BitEnum are copied over so the filtered list keeps the same
            // settings as the source.
            SelectionList outList = new SelectionList();
            outList.Size = inpList.Size;
            outList.BitEnum = inpList.BitEnum;

            for (int i = 0; i < inpList.Items.Count; i++)
            {
                // Items are kept by their numeric value, while the copy below is built only from
                // Name and Label. Input order is preserved.
                if (SiUnitList.Contains(inpList.Items[i].NumValue))
                {
                    outList.Items.Add(new SelctionListItem(inpList.Items[i].Name,
                                                       inpList.Items[i].Label));
                }
            }

            return outList;
        }
        //! Abstraktes Memberfunktion für selection_list bzw. drop-down-menü in Im Dialogen "Sensormesswert" das gegebebenfalls erweitert werden soll.
        /*!
          Sollen für die selection_list je nach Messprinzip eines Sensors Einheiten erweitert oder beschränkt werden,
          ist in derdtmclasse ein Memberfunktion zu realisieren, die dann ggf. ein alternative Einheitentabelle lifert.
        */
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual SelectionList SilParameterList(DtmMethodArgument arg)
        {
            //Rückgabe dieser Funktion für sil_parameter_selection
            SelectionList sl = new SelectionList();
            // The base version returns an empty list. A derived class replaces it when a sensor
            // needs a different unit table for sil_parameter_selection.
            return sl;
        }

        /// <summary>
        /// Liefert die Stützpunkte einer speziellen Linearisierungskurve.
        /// </summary>
        [DtmFunction("Spezielle Linearisierungskurven")]
        [UsedVariables("")]
        [UsedFunctions("")]
        internal static LtPts[] SpecialLinTable(int selection)
        {
            // This two-point identity line is the result for any selection that has no case below,
            // including 0 and negative values. It yields the pairs (0,0) and (10000,10000).
            int[] pts = new[] { 0, 0, 10000, 10000 };
            // Only selections 1, 2, 5, 6, 7 and 8 have their own tables. Each table is a flat list
            // of x,y pairs on a 0 to 10000 scale, with x rising and both ends fixed at (0,0) and
            // (10000,10000).
            switch (selection)
            {
                // "B_X0_0_00", 
                // special_linearisation 0 disabled

                case 1: // "B_X1_3_84",
                    // There are 17 pairs here, and the midpoint (5000,5000) sits in the ninth
                    // pair. Below the midpoint y stays under x, and above it y runs ahead of x.
                    pts = new[]
                    {
                        0,       0,
                        270,     70,
                        640,     270,
                        1050,    560,
                        1530,    970,
                        2050,    1470,
                        2740,    2220,
                        3610,    3250,
                        5000,    5000,
                        6390,    6750,
                        7260,    7780,
                        7950,    8530,
                        8470,    9030,
                        8950,    9440,
                        9360,    9730,
                        9730,    9930,
                        10000,  10000,
                    };
                    break;

                case 2: // "B_X2_3_57",
                    // This table has the same 17-pair layout as case 1, including the fixed
                    // midpoint (5000,5000), but with different interior points.
                    pts = new[]
                    {
                        0,       0,
                        410,     50,
                        840,     200,
                        1280,    450,
                        1800,    850,
                        2380,    1430,
                        3040,    2210,
                        3790,    3220,
                        5000,    5000,
                        6210,    6780,
                        6960,    7790,
                        7620,    8570,
                        8200,    9150,
                        8720,    9550,
                        9160,    9800,
                        9590,    9950,
                        10000,  10000,
                    };
                    break;

                // special_linearisation = 5
                case 5:
                    // Cases 5 to 8 each list 33 pairs. In every one of them y stays below x
                    // between the two fixed end points.
                    pts = new[]
                    {
                        0,     0,
                        70,     6,
                        140,    16,
                        210,    30,
                        315,    56,
                        425,    87,
                        565,   134,
                        710,   189,
                        890,   265,
                        1075,   352,
                        1295,   466,
                        1515,   589,
                        1770,   744,
                        2025,   911,
                        2320,  1117,
                        2615,  1337,
                        2945,  1598,
                        3275,  1874,
                        3640,  2196,
                        4010,  2539,
                        4415,  2933,
                        4825,  3351,
                        5265,  3820,
                        5710,  4314,
                        6190,  4870,
                        6670,  5447,
                        7185,  6090,
                        7705,  6763,
                        8260,  7507,
                        8815,  8276,
                        9150,  8752,
                        9500,  9259,
                        10000,   10000,
                    };
                    break;

                // "B_X6_3_30" special_linearisation = 6
                case 6:
                    pts = new[]
                    {
                        0,     0,
                        410,     26,
                        655,     63,
                        900,     113,
                        1170,     185,
                        1440,     272,
                        1720,     378,
                        2005,     503,
                        2300,     650,
                        2595,     813,
                        2900,    1000,
                        3205,    1204,
                        3515,    1430,
                        3830,    1678,
                        4150,    1948,
                        4475,    2241,
                        4800,    2553,
                        5130,    2889,
                        5460,    3244,
                        5795,    3625,
                        6135,    4030,
                        6475,    4455,
                        6815,    4900,
                        7160,    5372,
                        7510,    5870,
                        7860,    6390,
                        8210,    6929,
                        8565,    7496,
                        8920,    8085,
                        9280,    8702,
                        9640,    9341,
                        9820,   9668,
                        10000,   10000,
                    };
                    break;

                // "B_X7_0_07" special_linearisation = 7
                case 7:
                    pts = new[]
                    {
                        0,     0,
                        315,     10,
                        630,     39,
                        945,     89,
                        1255,    157,
                        1570,    246,
                        1880,    353,
                        2195,    482,
                        2505,    627,
                        2820,    795,
                        3130,    979,
                        3445,   1187,
                        3755,   1410,
                        4070,   1656,
                        4380,   1918,
                        4695,   2204,
                        5005,   2505,
                        5320,   2830,
                        5625,   3164,
                        5940,   3528,
                        6250,   3906,
                        6565,   4310,
                        6875,   4726,
                        7190,   5169,
                        7500,   5625,
                        7815,   6107,
                        8125,   6601,
                        8440,   7123,
                        8750,   7656,
                        9065,   8217,
                        9375,   8789,
                        9690,   9389,
                        10000,  10000,
                    };
                    break;

                // special_linearisation = 8
                case 8:
                    pts = new[]
                    {
                        0,     0,
                        635,     10,
                        1275,     58,
                        1885,     154,
                        2500,     312,
                        2890,     449,
                        3275,     614,
                        3625,     791,
                        3970,     993,
                        4285,    1202,
                        4605,    1439,
                        4905,    1685,
                        5200,    1950,
                        5480,    2223,
                        5765,    2523,
                        6030,    2823,
                        6300,    3150,
                        6560,    3485,
                        6815,    3834,
                        7065,    4195,
                        7310,    4568,
                        7550,    4953,
                        7790,    5356,
                        8025,    5769,
                        8255,    6191,
                        8480,    6622,
                        8705,    7070,
                        8930,    7536,
                        9150,    8008,
                        9365,    8487,
                        9580,    8983,
                        9790,    9483,
                        10000,  10000,
                    };
                    break;
            }

            // Each pair of ints becomes one point, so the 34 ints of case 1 give 17 points and the
            // 66 ints of cases 5 to 8 give 33 points. Integer division would silently drop an
            // unpaired final value.
            LtPts[] lt = new LtPts[pts.Length / 2];
            for (int i = 0; i < lt.Length; i++)
            {
                // Even indices hold x and odd indices hold y. For case 1, lt[1] becomes x=270,
                // y=70.
                lt[i].x = pts[i * 2];
                lt[i].y = pts[i * 2 + 1];
            }

            return lt;
        }



        /// <summary>
        /// Helfer, der aus dem Basisname und einem Index einen Variablennamen erstellt.
        /// </summary>
        [DtmFunction("Erzeugt Variablennamen für Lin-Tabellen Stützwert z.B. 'LinTabY30'")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public static string GetLinTableItemName(string tableName, int pointNumber)
        {
            // The number is appended with no separator and no padding. For example, ("LinTabY", 3)
            // gives "LinTabY3", not "LinTabY03".
            return tableName + pointNumber;
        }

        //! Zalvaren FB Entspricht dem ZALVAREN Blockindex und ermittelt aus einem Eingabeindex Index und den Blocktyp den realen HART-Blockindex
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public int BlockNoFromItemNo(int indexNo, string blockType, string blockPhys, string deviceTypeId)
        {
            // The value -1 survives only when a known device type reaches a branch that sets
            // nothing, such as an unhandled blockPhys under "AB" or an indexNo outside the button
            // table. An unknown device type instead returns 0 through the outer default.
            int blockNo = -1;

            // The device type id selects one of three offset schemes. Ids that share a scheme fall
            // through to one shared block.
            switch (deviceTypeId)
            {
                // Flume6 FB Entspricht dem ZALVAREN Blockindex und ermittelt aus einem Eingabeindex Index und den Blocktyp den realen HART-Blockindex
                case "160624":
                case "160625":
                case "160693":
                // Vegabar 63 FB Entspricht dem ZALVAREN Blockindex und ermittelt aus einem Eingabeindex Index und den Blocktyp den realen HART-Blockindex
                case "160391":		//EASIT BA31, 62 und 73
                case "161391":		//EASIT BA81
                case "162140":		//electronicDTM and serviceDTM BA31
                case "162160":		//electronicDTM and serviceDTM BA 62
                case "162340":		//electronicDTM and serviceDTM BA73
                case "162360":		//electronicDTM and serviceDTM BA81
                case "162840":		//electronicDTM and serviceDTM BA33
                case "162860":		//electronicDTM and serviceDTM BA83
                // Vegabar 64 FB Entspricht dem ZALVAREN Blockindex und ermittelt aus einem Eingabeindex Index und den Blocktyp den realen HART-Blockindex
                case "160761":		//Development for Dust Qube Sensor Plausibility (160761), Sensor Header V3 (160762), DTM collection XR5 (160763)
                case "160762":
                case "160763":
                    // Within this group only "EB", "AB" and "TB" are shifted. Every other block
                    // type keeps indexNo unchanged.
                    switch (blockType)
                    {
                        case "EB":
                            switch (blockPhys)
                            {
                                case "digital":	//param.Digital:
                                    // For example, digital input index 2 becomes block 12. Any
                                    // other blockPhys value is treated as analog and keeps its
                                    // index.
                                    blockNo = indexNo + 10; //für Digital-EB
                                    break;
                                default:
                                    blockNo = indexNo; //für Analog-EB
                                    break;
                            }
                            break;

                        // An "AB" call with a blockPhys value not listed here leaves blockNo at
                        // -1.
                        case "AB":
                            switch (blockPhys)
                            {
                                case "relais":	//param.Relay:
                                    // For example, relay index 1 becomes block 8.
                                    // ItemNoFromBlockNo undoes this by subtracting 7 for blocks 8
                                    // to 13.
                                    blockNo = indexNo + 7;
                                    break;
                                case "current":	//param.Current:
                                    // For example, current index 1 becomes block 2. The reverse
                                    // mapping subtracts 1 for blocks 2 to 4.
                                    blockNo = indexNo + 1;
                                    break;
                                case "pls":	//param.Frequency:
                                    blockNo = indexNo;
                                    break;
                                case "dis":	//param.Display:
                                    // For example, display index 1 becomes block 18. The reverse
                                    // mapping subtracts 17 for blocks 18 to 33.
                                    blockNo = indexNo + 17;	//Verschieben von der 14 auf die 31
                                    break;
                                default:
                                    break;
                            }
                            break;

                        case "TB":
                            // For example, index 3 becomes block 2. ItemNoFromBlockNo adds the 1
                            // back for "TB".
                            blockNo = indexNo - 1; // Bitfield für Masterreset entfernt
                            break;

                        default:
                            blockNo = indexNo;
                            break;
                    }
                    break;

                // MultiSensor 16065000 / gamma DTM 2019-07-05: GitLab #1245 / gamma DTM 2019-07-05: GitLab #1235
                case "160662":
                    // This id uses the same "AB" and "TB" offsets as the group above. For "FB" and
                    // "EB", however, it uses a fixed button table instead of an offset.
                    switch (blockType)
                    {
                        case "AB":
                            switch (blockPhys)
                            {
                                case "relais":	//param.Relay:
                                    blockNo = indexNo + 7;
                                    break;
                                case "current":	//param.Current:
                                    blockNo = indexNo + 1;
                                    break;
                                case "pls":	//param.Frequency:
                                    blockNo = indexNo;
                                    break;
                                case "dis":	//param.Display:
                                    blockNo = indexNo + 17;	//Verschieben von der 14 auf die 31
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case "TB":
                            blockNo = indexNo - 1; // Bitfield für Masterreset entfernt
                            break;
                        case "FB":
                        case "EB":
                            // The button index picks the first block of its group: buttons 1 to 3
                            // start at blocks 1, 5 and 9, which are four apart, and buttons 4 to 6
                            // map to the single blocks 13, 14 and 15. An index outside 1 to 6
                            // leaves -1.
                            switch (indexNo)//buttonIndex
                            {
                                case 1:
                                    blockNo = 1;
                                    break;
                                case 2:
                                    blockNo = 5;
                                    break;
                                case 3:
                                    blockNo = 9;
                                    break;
                                case 4:
                                    blockNo = 13;
                                    break;
                                case 5:
                                    blockNo = 14;
                                    break;
                                case 6:
                                    blockNo = 15;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        default:
                            blockNo = indexNo;
                            break;
                    }
                    break;

                // DustQube DTM 2019-07-05: GitLab #1245 / DustQube DTM 2019-07-05: GitLab #1235 / EASIT DustQube 2019-07-05: GitLab #1246
                case "170610":	//DustQube
                case "170620":	//DustQube HF
                case "170611":	//EASIT DustQube
                    // This group knows only the "current" and "dis" outputs. A relay or pulse
                    // request under "AB" therefore leaves -1.
                    switch (blockType)
                    {
                        case "AB":
                            switch (blockPhys)
                            {
                                case "current":	//param.Current:
                                    blockNo = indexNo + 1;
                                    break;
                                case "dis":	//param.Display:
                                    blockNo = indexNo + 17;	//Verschieben von der 14 auf die 31
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case "FB":
                        case "EB":
                            switch (indexNo)//buttonIndex
                            {
                                case 1:
                                    blockNo = 1;
                                    break;
                                case 2:
                                    blockNo = 5;
                                    break;
                                // Button 3 is the only button whose block depends on blockPhys.
                                // "current" selects block 13 and any other value selects block 9,
                                // and the reverse mapping sends both blocks back to item 3.
                                case 3:
                                    if (blockPhys == "current") // optionale EB hat in Blockliste immer "current" auf dem Index
                                        blockNo = 13;			// der rel. EB, der im DeviceObjects-EdialogButton eingetragen ist
                                    else
                                        blockNo = 9;
                                    break;
                                case 4:
                                    // Compared with id 160662, buttons 4 and 5 here already take
                                    // blocks 14 and 15, because this group has only five buttons.
                                    blockNo = 14;
                                    break;
                                case 5:
                                    blockNo = 15;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        default:
                            blockNo = indexNo;
                            break;
                    }
                    break;
                // Fehler, deviceTypeID not found
                default:
                    // An unknown device type gives 0 rather than -1, so callers can tell an
                    // unknown device apart from an unmapped block.
                    blockNo = 0;
                    break;
            }

            return blockNo;
        }


        //! Zalvaren-FB ermittelt zu einem HART-Blockindex und den Blocktyp den Zalvaren-Blockindex
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public int ItemNoFromBlockNo(int blockNo, string blockType, string deviceTypeId)
        {
            // Any block number that matches no range or table below returns 0. That includes "AB"
            // blocks outside 2 to 4, 8 to 13 and 18 to 33, and button blocks above 15.
            int indexNo = 0;

            switch (deviceTypeId)
            {
                // Flume6 FB Entspricht dem ZALVAREN Blockindex und ermittelt aus einem Eingabeindex Index und den Blocktyp den realen HART-Blockindex
                case "160624":
                case "160625":
                case "160693":
                    // For this group "EB", "FB" and "PB" pass through unchanged, just like the
                    // default branch. Only "AB" and "TB" are shifted.
                    switch (blockType)
                    {
                        case "EB":
                            indexNo = blockNo;
                            break;
                        case "FB":
                            indexNo = blockNo;
                            break;
                        case "AB":
                            // The three ranges do not overlap, so at most one of these assignments
                            // applies. Block 1, 5 to 7 and 14 to 17 fall between the ranges and
                            // give 0.
                            if (blockNo >= 8 && blockNo <= 13)
                                indexNo = blockNo - 7;	//für RelayBlöcke

                            if (blockNo >= 2 && blockNo <= 4)
                                indexNo = blockNo - 1;	//für StromBlöcke

                            if (blockNo >= 18 && blockNo <= 33)
                                indexNo = blockNo - 17;	//Verschieben von der 14 auf die 31
                            break;
                        case "PB":
                            indexNo = blockNo;
                            break;
                        case "TB":
                            // This adds back the 1 that BlockNoFromItemNo subtracts for "TB". For
                            // example, block 2 becomes index 3.
                            indexNo = blockNo + 1; // Bitfield für Masterreset entfernt
                            break;
                        default:
                            indexNo = blockNo;
                            break;
                    }
                    break;

                // Vegabar 63 FB Entspricht dem ZALVAREN Blockindex und ermittelt aus einem Eingabeindex Index und den Blocktyp den realen HART-Blockindex
                case "160391":		//EASIT BA31, 62 und 73
                case "161391":		//EASIT BA81
                case "162140":		//electronicDTM and serviceDTM BA31
                case "162160":		//electronicDTM and serviceDTM BA 62
                case "162340":		//electronicDTM and serviceDTM BA73
                case "162360":		//electronicDTM and serviceDTM BA81
                case "162840":		//electronicDTM and serviceDTM BA33
                case "162860":		//electronicDTM and serviceDTM BA83
                case "160761":		//Development for Dust Qube Sensor Plausibility (160761), Sensor Header V3 (160762), DTM collection XR5 (160763)
                case "160762":
                case "160763":
                    // This group shares the "AB" ranges and the "TB" offset with the group above.
                    // "EB" is not shifted here, so the +10 applied to digital inputs in
                    // BlockNoFromItemNo is not removed on the way back.
                    switch (blockType)
                    {
                        case "AB":
                            if (blockNo >= 8 && blockNo <= 13)
                                indexNo = blockNo - 7;	//für RelayBlöcke

                            if (blockNo >= 2 && blockNo <= 4)
                                indexNo = blockNo - 1;	//für StromBlöcke

                            if (blockNo >= 18 && blockNo <= 33)
                                indexNo = blockNo - 17;	//Verschieben von der 14 auf die 31
                            break;
                        case "TB":
                            indexNo = blockNo + 1; // Bitfield für Masterreset entfernt
                            break;
                        default:
                            indexNo = blockNo;
                            break;
                    }
                    break;


                // MultiSensor 16065000 / gamma DTM 2019-07-05: GitLab #1245 / gamma DTM 2019-07-05: GitLab #1235
                case "160662":
                    switch (blockType)
                    {
                        case "EB":
                        case "FB":
                            // Each button owns a group of blocks, and any block in that group maps
                            // back to the same button. Blocks 1 to 4 give 1, 5 to 8 give 2 and 9
                            // to 12 give 3, while 13, 14 and 15 give 4, 5 and 6.
                            switch (blockNo)
                            {
                                case 1:
                                    indexNo = 1;
                                    break;
                                case 2:
                                    indexNo = 1;
                                    break;
                                case 3:
                                    indexNo = 1;
                                    break;
                                case 4:
                                    indexNo = 1;
                                    break;
                                case 5:
                                    indexNo = 2;
                                    break;
                                case 6:
                                    indexNo = 2;
                                    break;
                                case 7:
                                    indexNo = 2;
                                    break;
                                case 8:
                                    indexNo = 2;
                                    break;
                                case 9:
                                    indexNo = 3;
                                    break;
                                case 10:
                                    indexNo = 3;
                                    break;
                                case 11:
                                    indexNo = 3;
                                    break;
                                case 12:
                                    indexNo = 3;
                                    break;
                                case 13:
                                    // Block 13 stands alone here as button 4, unlike the DustQube
                                    // table further down, where it joins the group for button 3.
                                    indexNo = 4;
                                    break;
                                case 14:
                                    indexNo = 5;
                                    break;
                                case 15:
                                    indexNo = 6;
                                    break;
                            }
                            break;
                        case "AB":
                            if (blockNo >= 8 && blockNo <= 13)
                                indexNo = blockNo - 7;

                            if (blockNo >= 2 && blockNo <= 4)
                                indexNo = blockNo - 1;

                            if (blockNo >= 18 && blockNo <= 33)
                                indexNo = blockNo - 17;

                            break;
                        case "PB":
                            indexNo = blockNo;
                            break;
                        case "TB":
                            indexNo = blockNo + 1; // Bitfield für Masterreset entfernt
                            break;
                        default:
                            indexNo = blockNo;
                            break;
                    }
                    break;

                // DustQube DTM 2019-07-05: GitLab #1245 / DustQube DTM 2019-07-05: GitLab #1235 / EASIT DustQube 2019-07-05: GitLab #1246
                case "170610":	//DustQube
                case "170620":	//DustQube HF
                case "170611":	//EASIT DustQube
                    switch (blockType)
                    {
                        case "EB":
                        case "FB":
                            // For these ids, blocks 9 to 13 all map to button 3, which covers both
                            // the block 9 and the block 13 that BlockNoFromItemNo can return for
                            // button 3. Blocks 14 and 15 then map to buttons 4 and 5.
                            switch (blockNo)
                            {
                                case 1:
                                    indexNo = 1;
                                    break;
                                case 2:
                                    indexNo = 1;
                                    break;
                                case 3:
                                    indexNo = 1;
                                    break;
                                case 4:
                                    indexNo = 1;
                                    break;
                                case 5:
                                    indexNo = 2;
                                    break;
                                case 6:
                                    indexNo = 2;
                                    break;
                                case 7:
                                    indexNo = 2;
                                    break;
                                case 8:
                                    indexNo = 2;
                                    break;
                                case 9:
                                    indexNo = 3;
                                    break;
                                case 10:
                                    indexNo = 3;
                                    break;
                                case 11:
                                    indexNo = 3;
                                    break;
                                case 12:
                                    indexNo = 3;
                                    break;
                                case 13:
                                    indexNo = 3;
                                    break;
                                case 14:
                                    indexNo = 4;
                                    break;
                                case 15:
                                    indexNo = 5;
                                    break;
                            }
                            break;
                        case "AB":
                            // Only the single current output at block 2 maps back to item 1,
                            // matching the one "current" offset used for this group in the forward
                            // mapping.
                            if (blockNo == 2)
                                indexNo = blockNo - 1;

                            if (blockNo >= 18 && blockNo <= 33)
                                indexNo = blockNo - 17;
                            break;
                        default:
                            indexNo = blockNo;
                            break;
                    }
                    break;

                default:
                    // An unknown device type passes the block number through unchanged, unlike the
                    // forward mapping, which returns 0.
                    indexNo = blockNo;
                    break;
            }
            return indexNo;
        }

        //! ZALVAREN-FB Filter zum selektiven Ausblenden von BlockIndividualités
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool BlockArrayNodeFilter(int blockNo, string blockType, string blockPhys, InstanceVariables devData, int parentBlockNo, DtmContext context)
        {
            // The base filter hides nothing. A derived class returns true for the blocks it wants
            // to leave out.
            bool res = false;
            return res;
        }

        //! ZALVAREN-FB Soll einen Node als undefiniert kennzeichnen der gerade im Online-Browser gescannt wird.
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual int BlockArrayNodeCount(string nodeType, DtmContext context, InstanceVariables devData)
        {
            // The base version reports no nodes. A derived class supplies the count for its node
            // types.
            return 0;
        }

        /// <summary>
        /// Selection-List for HART address.
        /// Used in:
        /// - SensorDTM.!1401.idk_offline_selection_list
        /// - HARTCommBoardDTM.!1401.idk_selection_list
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public virtual SelectionList HartAddressList(DtmMethodArgument arg)
        {
            // The list holds 16 entries, addresses 0 to 15, and each entry's label is the decimal
            // form of its value.
            SelectionList selectionList = new SelectionList();

            for (int i = 0; i <= 15; i++)
            {
                selectionList.Items.Add(new SelctionListItem(i, i.ToString()));
            }

            return selectionList;
        }

        /// <summary>
        /// Selection-List for HART retries.
        /// </summary>
        [DtmFunction("Wiederholversuche auf dem HART Bus")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public virtual SelectionList HartRetryList(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();

            // The list holds 18 entries, retry counts 3 to 20. Values below 3 are not offered.
            for (int i = 3; i <= 20; i++)
                selectionList.Items.Add(new SelctionListItem(i, i.ToString()));

            return selectionList;
        }

        /// <summary>
        /// PostReadCalibrationDate: Recalculate insturment data
        /// </summary>
        [DtmFunction("Berechnung des Kalibrierdatums aus Einzelwerten")]
        [UsedVariables("CalibrationDateYear,CalibrationDateMonth,CalibrationDateDay,CalibrationDate")]
        [UsedFunctions("")]
        public virtual void PostReadCalibrationDate(DtmMethodArgument arg)
        {
            // The three int.Parse calls sit outside the try block, so a non-numeric or empty value
            // throws out of this method. Only the date construction below falls back to 0.
            int year = int.Parse(arg.Variables.GetVariable("CalibrationDateYear").ValueStr);
            int month = int.Parse(arg.Variables.GetVariable("CalibrationDateMonth").ValueStr);
            int day = int.Parse(arg.Variables.GetVariable("CalibrationDateDay").ValueStr);
            try
            {
                // The DateTime constructor throws for impossible dates, such as month 13 or 30
                // February. The catch turns any such failure into a stored value of 0.0.
                System.DateTime calend = new DateTime(year, month, day);
                arg.Variables.GetVariable("CalibrationDate").ValueDbl = OsSpecificMethods.ToOADate(calend);
            }
            catch
            {
                arg.Variables.GetVariable("CalibrationDate").ValueDbl = 0.0;
            }
            // The status is reset on both the success path and the fallback path, so the combined
            // date is always flagged as default data after this call.
            arg.Variables.GetVariable("CalibrationDate").Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
        }

        /// <summary>
        /// "Seriennumer" geändert --> evt anderes Gerät am Bus angeschlossen ?
        /// --> dann müssen alle davonabhängigen Variablen gelöscht werden
        /// </summary>
        [DtmFunction("Seriennummer geändert --> anderes Gerät angeschlossen --> Sensormerkmale etc.. löschen")]
        [UsedVariables("Serialnumber,DeviceDetailsColA,DeviceDetailsColB")]
        [UsedFunctions("")]
        public virtual bool PostReadCheckSerialNumber(string serialnumberOld, DtmMethodArgument arg)
        {
            // wenn seriennummer vom thread gesetzt wurde handelt es sich um online
            if (serialnumberOld == "")
                return false;

            // Seriennummer holen, dannn prüfen ob sich die geändert hat
            InstanceVariable varSerialnumber = arg.Variables.GetVariable("Serialnumber");
            // With no "Serialnumber" variable there is nothing to compare against, and nothing is
            // cleared.
            if (varSerialnumber == null)
                return false;

            // The comparison is an exact, case-sensitive string match. An unchanged serial number
            // keeps the device detail columns as they are.
            if (serialnumberOld == varSerialnumber.ValueStr)
                return false;

            // Spalten "Üregeltes Gerät" in Infodialog löschen
            InstanceVariableArray varDeviceDetailsColA = (InstanceVariableArray)(arg.Variables.GetVariable("DeviceDetailsColA"));
            // A plain cast is used, so a variable that exists but is not an InstanceVariableArray
            // throws InvalidCastException. A missing variable casts to null and is caught by the
            // check below.
            InstanceVariableArray varDeviceDetailsColB = (InstanceVariableArray)(arg.Variables.GetVariable("DeviceDetailsColB"));
            if (varDeviceDetailsColA != null && varDeviceDetailsColB != null)
            {
                // The loop count is taken from column A alone, and items are looked up by the id
                // prefix plus the index, e.g. "DeviceDetailsColB3". Each cleared cell gets an
                // empty value and the default status.
                for (int i = 0; i < varDeviceDetailsColA.Variables.Count; i++)
                {
                    varDeviceDetailsColA.Variables.GetItemByID("DeviceDetailsColA" + i.ToString()).ValueStr = "";
                    varDeviceDetailsColA.Variables.GetItemByID("DeviceDetailsColA" + i.ToString()).Status = InstanceVariables.InstanceDataStatusTypes.defaultData;

                    varDeviceDetailsColB.Variables.GetItemByID("DeviceDetailsColB" + i.ToString()).ValueStr = "";
                    varDeviceDetailsColB.Variables.GetItemByID("DeviceDetailsColB" + i.ToString()).Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                }
            }
            // The result is true whenever the serial number changed, even if the detail columns
            // were missing and nothing was cleared.
            return true;
        }

        /// <summary>
        /// The base version never requests an automatic upload, whatever the context, variables or
        /// dynamic data.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool CheckAutomaticUploadRequired(DtmContext context, InstanceVariables variables, XmlElement dyndata)
        {
            return false;
        }
        
        /// <summary>
        /// Scan offline data and reduce them to best matching device nodes.
        /// Selection is done corresponding to xtremeZALVAREN rules.
        /// </summary>
        /// <param name="parameterDoc">Offline parameter document to process.</param>
        /// <param name="ns">Namespace manager</param>
        /// <param name="firmwareVersion">Firmware version of the actual device.</param>
        /// <returns>False, if no matching node found, otherwise true.</returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool SelectServiceDtmDeviceNode(string measTypeId, XmlDocument parameterDoc, XmlNamespaceManager ns, int firmwareVersion, DtmContext context, TextProvider dictionary)
        {
            // Both trackers start at 0.0.0, so a node with version 0 can still be chosen when
            // nothing closer fits the firmware.
            DeviceVersionInfo minMinDeviceVersion = new DeviceVersionInfo(0, 0, 0);
            DeviceVersionInfo maxMinDeviceVersion = new DeviceVersionInfo(0, 0, 0);
            XmlNode matchingDeviceNode = null;
            bool deviceNodeFoundInRange = false;
            bool deviceNodeFound = false;

            // Find best Device Node for hardware
            foreach (XmlElement deviceNode in parameterDoc.SelectNodes("x:ServiceDTM/x:Devices/x:Device[@messprinzip=\"" + measTypeId + "\"]", ns))
            {
                // This flag only records that at least one Device node has the requested
                // measurement type. Whether that node's version fits is tracked separately in
                // deviceNodeFoundInRange.
                deviceNodeFound = true;

                // New DD version
                // Device entries with min version = 0 are valid for all device versions, we use them with the lowest priority and only
                // if there exist no device node for the desired device version
                DeviceVersionInfo deviceNodeversion = DeviceVersionInfo.FromString(deviceNode.GetAttribute("version"));
                // Despite its name, minMinDeviceVersion ends up holding the highest version among
                // the matching nodes visited. That version is the one shown in the message when no
                // node fits.
                if (deviceNodeversion.Composite >= minMinDeviceVersion.Composite)
                {
                    minMinDeviceVersion = new DeviceVersionInfo(deviceNodeversion.Composite);
                }

                // This keeps the highest version that is not above the firmware. For example, node
                // composites 100, 200 and 300 with firmware 250 select the 200 node, while
                // minMinDeviceVersion ends at 300.
                if (deviceNodeversion.Composite >= maxMinDeviceVersion.Composite && deviceNodeversion.Composite <= firmwareVersion)
                {
                    maxMinDeviceVersion = new DeviceVersionInfo(deviceNodeversion.Composite);
                    matchingDeviceNode = deviceNode;
                    deviceNodeFoundInRange = true;
                }

                // If the resulting node is the same as protocol node set deviceNodeFoundInRange and break
                if (deviceNodeversion.Composite == firmwareVersion)
                {
                    // An exact match wins at once and ends the loop, so later nodes can no longer
                    // change either tracker.
                    maxMinDeviceVersion = new DeviceVersionInfo(deviceNodeversion.Composite);
                    matchingDeviceNode = deviceNode;
                    deviceNodeFoundInRange = true;
                    break;
                }
            }

            // After processing delete all other nodes -> remove matching node out of parameter file and then remove all device nodes and append matching node at last position.
            ArrayList cachList = new ArrayList();
            // All Device nodes are first copied into a separate list, so the removals below do not
            // run while the XPath result is still being enumerated. This list includes Device
            // nodes of every measurement type, not only measTypeId.
            foreach (XmlNode node in parameterDoc.SelectNodes("x:ServiceDTM/x:Devices/x:Device", ns))
            {
                cachList.Add(node);
            }
            if (deviceNodeFoundInRange)
            {
                XmlNode devicesNode = parameterDoc.SelectSingleNode("x:ServiceDTM/x:Devices", ns);
                for (int c = 0; c < cachList.Count; c++)
                {
                    // Every cached Device node other than the chosen one is removed from the
                    // Devices element, including nodes of other measurement types. The parameter
                    // document therefore ends up with exactly one Device node.
                    if (!matchingDeviceNode.Equals(cachList[c] as XmlNode))
                    {
                        devicesNode.RemoveChild(cachList[c] as XmlNode);

                    } 
                }
                // When no node was chosen, the document is left unchanged, and only the message
                // below is shown.
                cachList.Clear();
            }

            //    Kein passendes Node gefunden
            //      Device existiert trotz verfügbarere ServiceDTM nicht
            //      deviceNodeFound=false, deviceNodeFoundInRange=false 
            //      Hinweis übergeben, wie das onlineDTM gestartet werden kann
            //         > ServiceDTM verionsabhängig anpassen oder 
            //         > DTM auf eine ServiceDTM mit einer viel neueren Version schalten
            //
            //    DeviceNodes vorhanden aber alle passen nicht
            //      Device(s) existieren, aber stimmt die Version nicht, evt. Versionserhöhung ??
            //      deviceNodeFound=true, deviceNodeFoundInRange=false
            //      Hinweis anzeigen: Programm exportieren, Bestellzeichen liefern, ServiceDTM geliefert bekommen

            if (deviceNodeFoundInRange == false && deviceNodeFound)
            {
                // Matching nodes exist but all are newer than the firmware. The message gets the
                // firmware version and the highest node version found.
                context.VvoFdtExclamationBox(dictionary.Text("jdoe_sId_314", new DeviceVersionInfo(firmwareVersion).ToString(), minMinDeviceVersion.ToString()));
            }
            else if (deviceNodeFound == false)
            {
                // No Device node has this measurement type at all, so a different message without
                // version arguments is shown.
                context.VvoFdtExclamationBox(dictionary.Text("jdoe_sId_315"));
            }

            // The result is true only when a node was chosen and all other Device nodes have been
            // removed from parameterDoc.
            return deviceNodeFoundInRange;
        }

        /// <summary>
        /// Prueft und korrigiert bestel/messstellentexte auf unzulässige characters und korrigiert diese
        /// </summary>
        [DtmFunction("Prüft Bestelltexte auf unzulässige Characters und korrigiert diese")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual void CheckServiceDtmDeviceDetails(ref string xml)
        {
            // LoadXml throws on malformed input, and xml keeps its old value in that case.
            XmlDocument parameterDoc = new XmlDocument();
            parameterDoc.LoadXml(xml);

            // Create using for xpath queries
            XmlNamespaceManager ns = new XmlNamespaceManager(parameterDoc.NameTable);
            // Only namespace declarations on the root element are registered, and nested
            // declarations are ignored.
            foreach (XmlAttribute a in parameterDoc.DocumentElement.Attributes)
            {
                if (a.Name == "xmlns")
                {
                    // The default namespace is bound to the prefix "x" used by the query below. If
                    // the root declares no default namespace, "x" stays undefined and SelectNodes
                    // throws.
                    ns.AddNamespace("x", a.Value);
                }
                else
                {
                    string prefix = a.Name.Replace("xmlns:", "");
                    // For "xmlns:abc" the Replace yields "abc", which is then registered. Ordinary
                    // attributes leave the name unchanged and are skipped.
                    if (prefix != a.Name) ns.AddNamespace(prefix, a.Value);
                }
            }

            // alle zutauschenden Parameternamen persid 116 == Bestellnummer, messstellentext
            foreach (XmlElement deviceParameterNode in parameterDoc.SelectNodes("x:ServiceDTM/x:Devices/x:Device/x:Parameter", ns))
            {
                // IndexOf returns the position, so this matches ids that contain ".E116." anywhere
                // after their first character.
                if (deviceParameterNode.GetAttribute("id").IndexOf(".E116.") > 0)
                {
                    // wenn Bestelltext gefunden wird -->
                    string val = deviceParameterNode.GetAttribute("value");

                    // '°'
                    val = replaceChars(val, 'Â', '°', '°');
                    // '½'
                    val = replaceChars(val, 'Â', '½', '½');
                    // '®'
                    val = replaceChars(val, 'Â', '®', '®');
                    // 'Ø'
                    val = replaceChars(val, 'Ã', '¸', 'Ø');

                    // Each of the four replacements works on the result of the one before, and the
                    // cleaned value then overwrites the attribute in place.
                    deviceParameterNode.SetAttribute("value", val);
                }
            }

            // The whole document is written back through the ref parameter, so the caller receives
            // the re-serialised XML rather than the original text.
            xml = parameterDoc.OuterXml;

        }

        /// <summary>
        /// sucht nach c1,c2 in s und ersetzt sie durch c3
        /// </summary>
        /// <param name="s"></param>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
        [DtmFunction("Sucht nach c1,c2 in s und ersetzt sie durch c3")]
        [UsedVariables("")]
        [UsedFunctions("")]
        protected string replaceChars(string s, char c1, char c2, char c3)
        {
            // anstatt jedem characterpair durch string.replace(s1,s2) zu ersetzen
            // direkt in den chararray einsetzen
            if (s.Length > 1)
            {
                char[] a = s.ToCharArray();
                // The output buffer can use the input length, because each replacement turns two
                // characters into one and the result can never be longer.
                char[] b = new char[a.Length];
                int bIdx = 0;
                for (int i = 0; i < s.Length; i++)
                {
                    if (i < s.Length - 1)
                    {
                        // A match needs c1 directly followed by c2. A c1 at the very end, or one
                        // followed by any other character, is copied unchanged.
                        if ((a[i] == c1) && (a[i + 1] == c2))
                        {
                            b[bIdx++] = c3;
                            // This extra step skips c2, so the pair is consumed as a unit and c2
                            // is not tested again as the start of a new pair.
                            i++;

                        }
                        else
                        {
                            b[bIdx++] = a[i];
                        }
                    }
                    else
                    {
                        // The last character is copied unless it was already consumed as the
                        // second half of a pair.
                        b[bIdx++] = a[i];
                    }
                }
                // Only the filled part of the buffer is returned. For example, "aÂ°b" with the
                // pair 'Â','°' replaced by '°' gives "a°b", which is 3 characters instead of 4.
                return new string(b, 0, bIdx);
            }
            else
                return s;
        }

        #endregion //DtmFunction

        #region ZalvarenCalibrationDTM
        /// <summary>
        /// Adressbereich für Scan
        /// </summary>
        [DtmFunction("Adressbereich für Scan")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetScanRange(DtmMethodArgument arg)
        {
            // The base version returns an empty range. A derived class supplies the address range
            // to scan.
            return "";
        }
        #endregion

        #region Range Mapping

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool Scaled0And100PercentValues(DtmMethodArgument arg, ref double percent0, ref double percent100, ref int scalingUnit)
        {
            // The base version reports that no scaling is available and leaves all three ref
            // arguments as the caller passed them.
            return false;
        }

        #endregion

        #region TriggerConditions

        [DtmFunction("Größer / Kleiner als für Trigger Werte")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string TriggerCondition(int iCondition)
        {
            // Only 0 gives ">". Every other value, including negative ones, gives "<".
            if (iCondition == 0)
                return ">";
            else
                return "<";
        }

        [DtmFunction("Größer / Kleiner mit Wert und Einheit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string TriggerCondition_Value_Unit(DtmMethodArgument arg, int Active, int Condition, string Value, string Unit)
        {
            // Triggerfunktion ist inaktiv
            string sRetValue = "";
            // Only Active equal to 1 counts as active, and any other value uses dictionary text
            // 2245. For example, Active 1, Condition 0, Value "12.5" and Unit "m" give " > 12.5
            // m", with a leading space.
            if (Active == 1)
                sRetValue = string.Format(" {0} {1} {2}", TriggerCondition(Condition), Value, Unit);
            else
                sRetValue = arg.Dictionary.Text("2245");
            return sRetValue;
        }

        [DtmFunction("Größer / Kleiner mit Wert und Einheit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string TriggerCondition_Value_Unit(DtmMethodArgument arg, string ActiveParameter, string ConditionParameter, string TriggerValueParameter, string Unit)
        {
            try
            {
                // Any failure, such as a missing variable that makes a property access throw, is
                // caught below. The caller then gets an empty string instead of an exception.
                return TriggerCondition_Value_Unit(arg,
                    arg.Variables.GetVariable(ActiveParameter).ValueInt,
                    arg.Variables.GetVariable(ConditionParameter).ValueInt,
                    arg.Variables.GetVariable(TriggerValueParameter).ValueStr,
                    Unit);
            }
            catch (Exception)
            {
                return "";
            }
        }

        [DtmFunction("Größer / Kleiner mit Wert und Einheit aus den Gerätedaten")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string TriggerCondition_Value_Unit(DtmMethodArgument arg, string ActiveParameter, string ConditionParameter, string TriggerValueParameter, string Unit, int Format)
        {
            try
            {
                // This overload formats the variable's double value with GetFormatedValue and
                // Format instead of using its stored text. It then builds the same text as the
                // overload with plain values.
                return TriggerCondition_Value_Unit(arg,
                    arg.Variables.GetVariable(ActiveParameter).ValueInt,
                    arg.Variables.GetVariable(ConditionParameter).ValueInt,
                    GetFormatedValue(arg.Variables.GetVariable(TriggerValueParameter).ValueDbl, Format),
                    Unit);
            }
            catch (Exception)
            {
                return "";
            }
        }

        [DtmFunction("Größer / Kleiner mit Wert und Einheit aus den Gerätedaten mit Block-Nr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string TriggerCondition_Value_Unit(DtmMethodArgument arg, string ActiveParameter, string ConditionParameter, string TriggerValueParameter, string Unit, string BlockType, int BlockNo)
        {
            try
            {
                // Each of the three lookups also uses the block type and block number, so the same
                // parameter name can refer to different blocks.
                return TriggerCondition_Value_Unit(arg,
                    arg.Variables.GetVariable(ActiveParameter, BlockType, BlockNo).ValueInt,
                    arg.Variables.GetVariable(ConditionParameter, BlockType, BlockNo).ValueInt,
                    arg.Variables.GetVariable(TriggerValueParameter, BlockType, BlockNo).ValueStr,
                    Unit);
            }
            catch (Exception)
            {
                return "";
            }
        }

        [DtmFunction("Größer / Kleiner mit Wert und Einheit aus den Gerätedaten mit Block-Nr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string TriggerCondition_Value_Unit(DtmMethodArgument arg, string ActiveParameter, string ConditionParameter, string TriggerValueParameter, string Unit, string BlockType, int BlockNo, int Format)
        {
            try
            {
                // This combines the block lookup with GetFormatedValue. A failure in either step
                // returns an empty string.
                return TriggerCondition_Value_Unit(arg,
                arg.Variables.GetVariable(ActiveParameter, BlockType, BlockNo).ValueInt,
                arg.Variables.GetVariable(ConditionParameter, BlockType, BlockNo).ValueInt,
                GetFormatedValue(arg.Variables.GetVariable(TriggerValueParameter, BlockType, BlockNo).ValueDbl, Format),
                Unit);
            }
            catch (Exception)
            {
                return "";
            }
        }

        [DtmFunction("Größer / Kleiner mit Wert, Einheit und führendem Messwertname")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string TriggerCondition_ParameterName_Value_Unit(DtmMethodArgument arg, int Active, int Condition, string Value, string Unit, string ParameterName)
        {
            // Triggerfunktion ist inaktiv
            string sRetValue = "";
            // Unlike TriggerCondition_Value_Unit there is no leading space, and the parameter name
            // comes first. For example, "Level", Condition 1, "3" and "m" give "Level < 3 m".
            if (Active == 1)
                sRetValue = string.Format("{0} {1} {2} {3}", ParameterName, TriggerCondition(Condition), Value, Unit);
            else
                sRetValue = arg.Dictionary.Text("2245");
            return sRetValue;
        }

        [DtmFunction("Größer / Kleiner mit Wert, Einheit und führendem Messwertname aus den Gerätedaten")]
        [UsedVariables("")]
        [UsedFunctions("ActiveParameter,ConditionParameter,TriggerValueParameter")]
        public virtual string TriggerCondition_ParameterName_Value_Unit(DtmMethodArgument arg, string ActiveParameter, string ConditionParameter, string TriggerValueParameter, string Unit, string ParameterName)
        {
            try
            {
                // The three variables are read by name, and any failure in reading them or in
                // building the text returns an empty string.
                return TriggerCondition_ParameterName_Value_Unit(arg,
                    arg.Variables.GetVariable(ActiveParameter).ValueInt,
                    arg.Variables.GetVariable(ConditionParameter).ValueInt,
                    arg.Variables.GetVariable(TriggerValueParameter).ValueStr,
                    Unit,
                    ParameterName);
            }
            catch (Exception)
            {
                return "";
            }
        }
        #endregion
    }
}
