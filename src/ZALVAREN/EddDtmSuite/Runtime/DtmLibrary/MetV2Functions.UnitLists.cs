using System;
using System.Collections.Generic;



namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Supplies the selection lists and the measured-value list for this device family. Each list
    /// item pairs the value stored in the device variable, as a string or number, with the text
    /// shown to the user.
    /// </summary>
    public partial class MetV2Functions : MetScanPrMethods
    {
        /// <summary>
        /// Codes of MeasValueTypeText for the measured values of a measuring point.
        /// </summary>
        private static class MetMeasValueType
        {
            public const int ProzValue = 1;
            public const int LinValue = 2;
            public const int SklValue = 3;
            public const int HeightValue = 7;
            public const int PhysValue = 10;
        }

        // Einheitenliste für individuelle Einheit
        // Es darf natürlich keine Einheitennummer in der rto Datei benutzt werden
        // Aber auch nicht die SItwice Fremdnummer
        public const int UserDefinedUnitNo = 245;

        [DtmFunction("")]
        [UsedVariables("FbSensorType,FbType")]
        [UsedFunctions("CheckSiLimited")]        // Auflistung für Width, Overflow, Froudesche Zahl, Froude Mehrfach (perfect flume), Sohndorf, Effilux
        public SelectionList EbUnitSelList(DtmMethodArgument arg)
        {
            SelectionList siList = new SelectionList();

            // The FB block is derived from the EB block being edited, and all three FB variables
            // are read from it. The list therefore follows the function block that this input
            // feeds, not the input's own number.
            int fbNo = FbNofromEbNodeBlockNo(arg);

            int feApplication = arg.Variables.GetVariable("FbApplicationType", "FB", fbNo).ValueInt;
            int feSensor = arg.Variables.GetVariable("FbSensorType", "FB", fbNo).ValueInt;
            int feType = arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt;

            // This default is kept for sensor types 2, 7, 8 and 9, which leave Units unchanged,
            // and for any type not listed. Those types therefore offer only the individual unit,
            // whatever their case comments say.
            int[] Units = { 251 };     // Individuell

            switch (feSensor)
            {
                case 3: // Width
                case 4: // Overflow
                case 5: // Akustisch
                case 14:    // Foudre
                    // Only a device that passes the "E" version check accepts the three extra
                    // length units. An older device is offered just cm and sft, so that it is
                    // never given a unit number it cannot store.
                    if (IsCompatibleVersion("E", arg.Variables))    // Beginnend mit den 3106 (20.08.2020)
                    { Units = new int[] { 49, 48, 45, 47, 44 }; }   // mm, ft, cm, sft, inch
                    else
                    { Units = new int[] { 45, 44 }; }   // cm, sft
                    break;

                case 6: // Pitot
                    Units = new int[] { 153 };  // l/s
                    break;

                // For a hydrostatic sensor the unit set depends on the application type.
                // Applications 128, 133 and 136 lose the five length units and keep only the
                // volume and flow group, while every other application gets both groups (17
                // entries).
                case 1: // Hydrostat
                    switch (feApplication)   // EbTllType
                    {
                        case 128:   // Pumpensumpf
                        case 133:   // unlinearisierter Hydrostat
                        case 136:   // unlinearisierter Hydrostat
                            Units = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13 };  // %, m3, m3/h, l/s, U.S.Gal/m, U.S.Gal/h, Liter, hl, GB Gal, kgal, MG, Imp Gal
                            break;

                        default:
                            Units = new int[17] { 49, 48, 45, 47, 44,   // mm, ft, cm, sft, inch
                                                  8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13 };            // %, m3, m3/h, l/s, U.S.Gal/m, U.S.Gal/h, Liter, hl, GB Gal, kgal, MG, Imp Gal
                            break;
                    }
                    break;

                case 10:  // Kanalgerinne    (alles außer Flume)
                    Units = new int[]
                    {
                        49, 48, 45, 47, 44, // mm, ft, cm, sft, inch
                        8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13, // %, m3, m3/h, l/s, U.S.Gal/m, U.S.Gal/h, Liter, hl, GB Gal, kgal, MG, Imp Gal
                        41, 236, 43, 113, 40, 112, 61, 62, 63,
                        24, 17, 138, 28, 131, 19, 70,
                        71, 72, 73, 74, 75, 76,
                        77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87, 88,
                        22, 16, 136, 26, 15, 130, 92, 96, 91, 95, 97, 94, 93, 98, 99,
                        101, 103, 102, 105, 106, 104,
                        21, 120, 20, 116, 114, 115,
                        39, 57,
                        251,        // Individuell
                        240, 241, 153,
                        32, 33, 35  // Acre inch / day, hour, min
                    };
                    break;

                case 2:     // Durchfluss-Messwehr: Alle Applications; alle Units
                    break;

                case 7:     // Trapezwelle: Alle Applications; alle Units
                    break;

                case 8:     // Plaumann: Alle Applications; alle Units
                    break;

                case 9:     // Messstrecke
                    break;
            }

            // CheckSiLimited runs after the whole switch, so it filters whichever array was
            // chosen, including the default { 251 }. A new branch gets the same filtering without
            // further work.
            Units = CheckSiLimited(Units, arg);
            UnitList unitList = new UnitList(2);
            for (int i = 0; i < Units.Length; i++)
            {
                // The item value is the unit number as text. The display name comes from
                // UnitList(2), and the list order follows the array order after filtering.
                siList.Items.Add(new SelctionListItem(Units[i].ToString(), unitList.Unit(Units[i])));
            }

            return siList;
        }

        /// <summary>
        /// Builds the choices for the value used in the difference calculation of function blocks 1
        /// and 2. Codes 1 ("%") and 2 ("lin%") are always offered. Codes 0, 5 and 3 are added only
        /// when both sides have matching units or value types.
        /// </summary>
        [DtmFunction("Messwertauswahl Differenzmessung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override SelectionList FbValueSelList(DtmMethodArgument arg)
        {
            SelectionList msgList = new SelectionList();
            msgList.Items.Add(new SelctionListItem(1, "%"));
            msgList.Items.Add(new SelctionListItem(2, "lin%"));

            // The extra entries apply only when FB1 is fed by input 1 and FB2 by input 2. Any
            // other routing skips straight to the scaling-unit check.
            if ((arg.Variables.GetVariable("FbSourceBlock", "FB", 1).ValueInt == 1) &&
                (arg.Variables.GetVariable("FbSourceBlock", "FB", 2).ValueInt == 2))
            {
                // Wenn direkt zwei Eingänge genutzt werden
                if ((arg.Variables.GetVariable("EbValueSel", "EB", 1).ValueInt == 0 && // EbModeDevice auch 0 ist
                     arg.Variables.GetVariable("EbValueSel", "EB", 2).ValueInt == 0))  // EbModeDevice auch 0 ist
                {
                    // und beide von gleichem Sensortyp sind
                    string unitStr1 = "a";

                    switch (arg.Variables.GetVariable("EbSensorTypeSel", "EB", 1).ValueInt)
                    {
                        case 3:     // Width
                        case 4:     // Overflow
                        case 5:     // Akustisch
                        case 14:    // Foudre
                            unitStr1 = "8";
                            break;

                        case 1:     // Hydrostat/Pitot
                            unitStr1 = "10144";
                            break;
                        case 6:
                            unitStr1 = "176";		// l/s"
                            break;
                        case 2:     // Igel
                            break;
                    }

                    string unitStr2 = "b";

                    switch (arg.Variables.GetVariable("EbSensorTypeSel", "EB", 2).ValueInt)
                    {
                        case 3:     // Width
                        case 4:     // Overflow
                        case 5:     // Akustisch
                        case 14:    // Foudre

                            unitStr2 = "8";
                            break;

                        case 1:     // Hydrostat/Pitot
                            unitStr2 = "10144";
                            break;
                        case 6:
                            unitStr2 = "176";		// l/s"
                            break;
                        case 2:     // Igel
                            break;
                    }
                    // ...und die Einheiten gleich sind
                    if (unitStr1 == unitStr2)
                    {
                        msgList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text(unitStr1)));
                    }
                }
                else if ((arg.Variables.GetVariable("EbSensorTypeSel", "EB", 1).ValueInt == 13 && // EbModeDevice ist
                          arg.Variables.GetVariable("EbSensorTypeSel", "EB", 2).ValueInt == 13)) // ein Ziffereneingang
                {
                    msgList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("3804")));
                }
                // This check runs whatever the result above, so code 5 can be added after code 0
                // in the same list.
                if ((arg.Variables.GetVariable("EbValueSel", "EB", 1).ValueInt == 5 &&
                     arg.Variables.GetVariable("EbValueSel", "EB", 2).ValueInt == 5))
                {
                    // und beide vom gleichen MW sind
                    msgList.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("19")));
                }
            }

            // This compares FB1 and FB2 directly, whatever the source routing is. Code 3 is
            // offered whenever both blocks use the same scaling unit, including when both are
            // still 0.
            if (arg.Variables.GetVariable("FbScalingUnitSel", "FB", 1).ValueInt ==
               arg.Variables.GetVariable("FbScalingUnitSel", "FB", 2).ValueInt)
            {
                msgList.Items.Add(new SelctionListItem(3,
                                                        arg.Dictionary.Text("6037")));
            }

            return msgList;
        }

        /// <summary>
        /// Unit list for a function block. Blocks 1 and 2 are computed blocks, and their list
        /// depends on the value selected on their source input. Every other block gets a fixed list
        /// that depends on the application type.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("FbSensorType,FbType")]
        [UsedFunctions("CheckSiLimited")]
        public SelectionList FbUnitSelList(DtmMethodArgument arg)
        {
            SelectionList siList = new SelectionList();

            int feSensor = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt;
            int feType = arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueInt;

            int[] Units = { 251 };       // Individuell

            int source = arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueInt;
            // The value selection is read from the EB block that is named by this FB's source
            // block, not from the EB block with the same number.
            int value = arg.Variables.GetVariable("EbValueSel", "EB", source).ValueInt;
            int feApplicationType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;

            // Only blocks 1 and 2 go through the value and sensor switches. Every other block
            // number drops to the else branch.
            if (arg.BlockNo == 1 || arg.BlockNo == 2)	// Berechnet
            {
                switch (value)
                {
                    // Kennfeld-lineare Durchfluss aus Kanalgerinne (typ 10 und 101) und Durchfluss-Messwehr (typ 2)
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                        Units = new int[] {  
                                49, 48, 45, 47, 44, // mm, ft, cm, sft, inch
                                8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13, // %, m3, m3/h, l/s, U.S.Gal/m, U.S.Gal/h, Liter, hl, GB Gal, kgal, MG, Imp Gal
                                41, 236, 43, 113, 40, 112, 61, 62, 63,
                                24, 17, 138, 28, 131, 19, 70,
                                71, 72, 73, 74, 75, 76,
                                77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87, 88,
                                22, 16, 136, 26, 15, 130, 92, 96, 91, 95, 97, 94, 93, 98, 99,
                                101, 103, 102, 105, 106, 104,
                                21, 120, 20, 116, 114, 115,
                                39, 57,
                                251,        // Individuell
                                240, 241, 153,
                                32, 33, 35  // Acre inch / day, hour, min
                        };
                        break;

                    default:
                        switch (feSensor)
                        {
                            case 3: // Width
                            case 4: // Overflow
                            case 5: // Akustisch
                            case 14:    // Foudre
                                Units = new int[5] { 49, 48, 45, 47, 44 };  // mm, ft, cm, sft, inch
                                break;
                            case 6: // Pitot
                                Units = new int[1] { 153 };  // l/s
                                break;

                            case 1: // Hydrostat
                                // Value selection 5 on a hydrostatic sensor overrides the
                                // application type and offers only the three units commented as
                                // acre-inch per day, hour and minute.
                                if (value == 5)
                                {
                                    Units = new int[3] { 32, 33, 35 };  // Acre inch / day, hour, min
                                }
                                else
                                {
                                    switch (feApplicationType)   // EbTllType
                                    {
                                        case 128:   // Pumpensumpf
                                            Units = new int[12] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13 };    // %, m3, m3/h, l/s, U.S.Gal/m, U.S.Gal/h, Liter, hl, GB Gal, kgal, MG, Imp Gal
                                            break;
                                        case 9:     // Messstrecke
                                            Units = new int[5] { 49, 48, 45, 47, 44 }; // mm, ft, cm, sft, inch
                                            break;

                                        default:
                                            Units = new int[17] { 49, 48, 45, 47, 44,   // mm, ft, cm, sft, inch
                                                                8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13 };  // %, m3, m3/h, l/s, U.S.Gal/m, U.S.Gal/h, Liter, hl, GB Gal, kgal, MG, Imp Gal
                                            break;

                                    }
                                }
                                break;

                            case 10: // Kanalgerinne
                                Units = new int[] {   49, 48, 45, 47, 44, // mm, ft, cm, sft, inch
                                                        8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13, // %, m3, m3/h, l/s, U.S.Gal/m, U.S.Gal/h, Liter, hl, GB Gal, kgal, MG, Imp Gal
                                                        41, 236, 43, 113, 40, 112, 61, 62, 63,
                                        24, 17, 138, 28, 131, 19, 70,
                                        71, 72, 73, 74, 75, 76,
                                        77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87, 88,
                                        22, 16, 136, 26, 15, 130, 92, 96, 91, 95, 97, 94, 93, 98, 99,
                                        101, 103, 102, 105, 106, 104,
                                        21, 120, 20, 116, 114, 115,
                                        39, 57,
                                        251,        // Individuell
                                        240, 241, 153,
                                        32, 33, 35  // Acre inch / day, hour, min
                                        };
                                break;

                            // Sensor types 2, 7, 8 and 9 keep the default { 251 }, the same as in
                            // EbUnitSelList.
                            case 2:
                                break;

                            case 7:
                                break;

                            case 8:
                                break;

                            case 9:
                                break;
                        }
                        break;
                }

            }
            else
            {
                // This first assignment is always replaced by the switch below, because its
                // default case sets the same 17 units.
                Units = new int[17] { 49, 48, 45, 47, 44,   // mm, ft, cm, sft, inch
                                                  8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13 };  // %, m3, m3/h, l/s, U.S.Gal/m, U.S.Gal/h, Liter, hl, GB Gal, kgal, MG, Imp Gal
                switch (feApplicationType)   // EbTllType
                {
                    // Applications 9 and 128 are limited here to length units. In the
                    // computed-block path, 128 instead gets only volume and flow units.
                    case 9:     // Messstrecke
                    case 128:   // Pumpensumpf
                        Units = new int[5] { 49, 48, 45, 47, 44 };  // mm, ft, cm, sft, inch
                        break;

                    default:
                        Units = new int[17] { 49, 48, 45, 47, 44,   // mm, ft, cm, sft, inch
                                                      8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13 };  // %, m3, m3/h, l/s, U.S.Gal/m, U.S.Gal/h, Liter, hl, GB Gal, kgal, MG, Imp Gal
                        break;
                }
            }

            Units = CheckSiLimited(Units, arg);
            UnitList unitList = new UnitList(2);

            for (int j = 0; j < Units.Length; j++)
            {
                siList.Items.Add(new SelctionListItem(Units[j].ToString(), unitList.Unit(Units[j])));
            }

            return siList;
        }

        /// <summary>
        /// Unit list for adjustment. It depends only on the application type of the current block,
        /// with the same rule as non-computed function blocks: 9 and 128 get length units, all
        /// others get length, volume and flow units.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        public SelectionList AdjustmentUnitList(DtmMethodArgument arg)
        {
            SelectionList siList = new SelectionList();

            int[] Units = { 251 };       // Individuell

            // Replaced in every case by the switch below, so the initial values have no effect.
            Units = new int[17] { 49, 48, 45, 47, 44,   // mm, ft, cm, sft, inch
                                    8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13 };  // %, m3, m3/h, l/s, U.S.Gal/m, U.S.Gal/h, Liter, hl, GB Gal, kgal, MG, Imp Gal
            int feApplicationType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;
            switch (feApplicationType)   // EbTllType
            {
                case 9:     // Messstrecke
                case 128:   // Pumpensumpf
                    Units = new int[5] { 49, 48, 45, 47, 44 };  // mm, ft, cm, sft, inch
                    break;

                default:
                    Units = new int[17] { 49, 48, 45, 47, 44,   // mm, ft, cm, sft, inch
                                        8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13 };  // %, m3, m3/h, l/s, U.S.Gal/m, U.S.Gal/h, Liter, hl, GB Gal, kgal, MG, Imp Gal
                    break;
            }
            Units = CheckSiLimited(Units, arg);
            UnitList unitList = new UnitList(2);

            for (int j = 0; j < Units.Length; j++)
            {
                siList.Items.Add(new SelctionListItem(Units[j].ToString(), unitList.Unit(Units[j])));
            }

            return siList;
        }

        /// <summary>
        /// Fixed two-entry list for the number of sensors. The item value is the count itself.
        /// </summary>
        [DtmFunction("Auswahlliste für Anzahl Sensoren (Anwendung RÜB)")]
        ////Anzahl der Sensoren: | 1 RÜB-Sensor
        ////                         | 2 RÜB-Sensoren
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList SensorCountList(DtmMethodArgument arg)
        {
            SelectionList siList = new SelectionList();

            siList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("authorB_sId_200922_103830")));
            siList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("authorB_sId_200922_103848")));

            return siList;
        }
        /// <summary>
        /// Input sensor types. Code 3 is not offered, so the item values jump from 2 to 4.
        /// </summary>
        [DtmFunction("Auswahlliste für Sensortyp des Eingangs (EbType")]
        ////Sensortyp:   | Analoger Messgeber
        ////                | Digitaler Messgeber
        ////                | Differenzsensor
        ////                | Ziffereneingang
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList EbTypeList(DtmMethodArgument arg)
        {
            SelectionList siList = new SelectionList();

            siList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("28146")));      // Analoger Messgeber
            siList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("7662")));      // Digitaler Messgeber
            siList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("7059")));        // Differenzsensor
            siList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("1114")));      // Ziffereneingang

            return siList;
        }


        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override SelectionList Linearisierung(DtmMethodArgument arg)     // DTMs above 400um
        {
            SelectionList siList = new SelectionList();

            // The code for the external-characteristic entry depends on the block: block 1 gives
            // "128", block 2 gives "129". Two blocks therefore never share this code, while every
            // other code is the same for all blocks.
            string lastItem = (127 + arg.BlockNo).ToString();
            int ApplicationType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;

            siList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3003")));   // - (Keine Linearisierung)
            switch (ApplicationType)
            {
                case 2: // Igel
                    siList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3004")));   // Tabellenlineare Linearisierungsfunktion
                    siList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1039"))); // Quadratische Linearisierung
                    // In assistant mode, application 2 offers table, quadratic and
                    // external-characteristic linearisation. Every mode in between is hidden.
                    if (!arg.AssistantMode)
                    {
                        siList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("11062")));  // Linearisierung ohne Abschluss (mit 32 Stützstellen)
                        siList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("11072")));  // Linearisierung ohne Abschluss (mit 32 Stützstellen, autoskal.)
                        siList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("authorA_sId_48"))); // Hydraulischer Abschluss
                        siList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("3014")));   // Niveau-Volumen-Linearisierung
                    }
                    siList.Items.Add(new SelctionListItem(lastItem, arg.Dictionary.Text("3007")));  // Linearisierung über extr. Kennlinie
                    break;

                case 3:
                case 4:     // Width, Overflow
                    siList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3004")));   // Tabellenlineare Linearisierungsfunktion
                    siList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1039"))); // Quadratische Linearisierung
                    // Unlike application 2, applications 3 and 4 (and 130 to 132 below) also hide
                    // the external-characteristic entry in assistant mode. They are left with
                    // codes 0, 1 and 2.
                    if (!arg.AssistantMode)
                    {
                        siList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("11062")));  // Linearisierung ohne Abschluss (mit 32 Stützstellen)
                        siList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("11072")));  // Linearisierung ohne Abschluss (mit 32 Stützstellen, autoskal.)
                        siList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("authorA_sId_48"))); // Hydraulischer Abschluss
                        siList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("3014")));   // Niveau-Volumen-Linearisierung
                        siList.Items.Add(new SelctionListItem(lastItem, arg.Dictionary.Text("3007")));  // Linearisierung über extr. Kennlinie
                    }
                    break;

                case 130:
                case 131:
                case 132:
                    siList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3004")));       // Tabellenlineare Linearisierungsfunktion
                    siList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1039")));       // Quadratische Linearisierung
                    if (!arg.AssistantMode)
                    {
                        siList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("11062")));  // Linearisierung ohne Abschluss (mit 32 Stützstellen)
                        siList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("11072")));  // Linearisierung ohne Abschluss (mit 32 Stützstellen, autoskal.)
                        siList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("authorA_sId_48")));  // Hydraulischer Abschluss
                        siList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("3014")));   // Niveau-Volumen-Linearisierung
                        siList.Items.Add(new SelctionListItem(lastItem, arg.Dictionary.Text("3007")));  // Linearisierung über extr. Kennlinie
                    }
                    break;

                // These application types offer every mode, even in assistant mode.
                case 1:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 128:
                case 129:
                case 133:
                case 134:
                case 135:
                case 136:
                    siList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3004")));   // Tabellenlineare Linearisierungsfunktion
                    siList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1039")));       // Quadratische Linearisierung
                    siList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("11062")));  // Linearisierung ohne Abschluss (mit 32 Stützstellen)
                    siList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("11072")));  // Linearisierung ohne Abschluss (mit 32 Stützstellen, autoskal.)
                    siList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("authorA_sId_48")));  // Hydraulischer Abschluss
                    siList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("3014")));   // Niveau-Volumen-Linearisierung
                    siList.Items.Add(new SelctionListItem(lastItem, arg.Dictionary.Text("3007")));  // Linearisierung über extr. Kennlinie
                    break;
            }

            return siList;
        }


        /// <summary>
        /// Scaling unit groups. Outside assistant mode all eight groups are always offered. In
        /// assistant mode the list depends on the application type, and an application type not
        /// listed gets an empty list.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList FbScalingUnitGroupList(DtmMethodArgument arg)
        {
            SelectionList siList = new SelectionList();
            // Skalierung sonst noch vorhanden ab rto 26/27 da gibt es auch eine Auswahlliste auswahl-einheiten
            if (arg.AssistantMode)
            {
                int feApplicationType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;
                switch (feApplicationType)
                {
                    case 1: // Hydrostat
                    case 2: // Igel
                    case 3: // Width
                    case 4: // Overflow
                    case 5: // Akustisch
                    case 6: // Pitot
                    case 7: // Plaumann
                    case 8: // Trapez
                    case 10:// Gerinne
                    case 128: // Pumpensumpf
                    case 129: // Hydrostat m. Sicherheitsstop (linearisiert)
                    case 130: // Width m. Sicherheitsstop (linearisiert)
                    case 131: // Hydrostat m. Sicherheitsstop (unlinearisiert)
                    case 132: // Width m. Sicherheitsstop (unlinearisiert)
                    case 133: // Width m. Sicherheitsstop (unlinearisiert)
                    case 134: // Igel m. Sicherheitsstop (unlinearisiert)
                    case 135: // Pitot m. Sicherheitsstop (unlinearisiert)
                    case 136: // Foudre m. Sicherheitsstop (unlinearisiert)
                        siList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("authorA_sId_130128_134710")));    // Ohne Einheit   Not editable in Menu-Editor
                        siList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("2611")));   // Volumeneinheiten
                        siList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("2610")));   // Durchflusseinheiten
                        siList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("78")));     // Längeneinheiten
                        siList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("10144")));  // Zeiteinheiten // added 1108
                        siList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("57")));     // Flächeneinheiten //added 1108
                        siList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("19")));     // Prozent Einheit // added 1108  ***
                        siList.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("2914"))); // Prozentwert m/m Pos./Neg. = Volumenstrom
                        break;

                    // Application 9 allows only group 0 (no unit) and group 3 (length), so
                    // FbScalingUnitList can only produce those lists for it.
                    case 9: // Messstrecke
                        // Nur Länge und Ohne Einheit erlaubt 0 und 3
                        siList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("authorA_sId_130128_134710")));    // Ohne Einheit  Not editable in Menu-Editor
                        siList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("78")));     // Längeneinheiten
                        break;

                    default:
                        break;
                }
            }
            else
            {
                siList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("authorA_sId_130128_134710")));    // Ohne Einheit  Not editable in Menu-Editor
                siList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("2611")));   // Volumeneinheiten
                siList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("2610")));   // Durchflusseinheiten
                siList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("78")));     // Längeneinheiten
                siList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("10144")));  // Zeiteinheiten // added 1108
                siList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("57")));     // Flächeneinheiten //added 1108
                siList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("19")));     // Prozent Einheit // added 1108    *****
                siList.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("2914"))); // Prozentwert m/m Pos./Neg. = Volumenstrom
            }
            return siList;
        }

        /// <summary>
        /// Units for the scaling unit group selected in FbScalingUnitGroupSel. The group codes
        /// match the item values of FbScalingUnitGroupList.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("FbScalingUnitGroupSel")]
        [UsedFunctions("CheckSiLimited")]
        public SelectionList FbScalingUnitList(DtmMethodArgument arg)
        {
            SelectionList siList = new SelectionList();
            // An unknown group yields a single entry with unit number 0 (a new int array is all
            // zeros), which is still passed through CheckSiLimited and listed.
            int[] Units = new int[1];

            int Auswahl = arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).ValueInt;

            switch (Auswahl)
            {
                case 0: // Ohne Einheit "free" (Possible CE8 Units)
                    // UserDefinedUnitNo (245) is added only in group 0. The loop below gives it
                    // dictionary text instead of a name from the unit list.
                    Units = new int[6] { 57, 251, 240, 241, 242, UserDefinedUnitNo };   // feet, individuell, kubik_feet, gallonen/tag
                    break;

                case 1: // Volumeneinheiten
                    Units = new int[7] { 61, 62, 63, 60, 64, 65, 125 }; // acrefoot/d, acrefoot/min, acrefoot/s, acrefeet, ft3, gal, ft3/s
                    break;

                case 2: // Durchflusseinheiten
                    Units = new int[12] { 41, 236, 43, 113, 40, 173, 112, 46, 42, 111, 124, 110 };  // l/min, (al, T/h), m3/s, Mgal/d, lpd, gal/h, Liter/h, Liter/s, m3/d, m3/h, ft3/h, ft3/min
                    break;

                case 3: // Längeneinheiten
                    Units = new int[5] { 49, 48, 45, 47, 44 };  // mm, ft, cm, sft, inch
                    break;

                case 4: // Zeiteinheiten // added 1108
                    Units = new int[12]  { 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13 };       // %, m3, m3/h, l/s, U.S.Gal/m, U.S.Gal/h, Liter, hl, GB Gal, kgal, MG, Imp Gal
                    break;

                case 5: // Flächaeneinheiten //added 1108
                    Units = new int[44] { 24, 17, 138, 25, 28, 131, 19, 29,
                                          80, 81, 82, 83, 22, 16, 136, 235, 23, 26, 15, 130, 27, 132, 133, 134, 135, 137, 18, 30,
                                          31, 70, 71, 72, 73, 74, 75, 76, 
                                          84, 85, 86, 87, 88, 77, 78, 79 };
                    break;

                case 7: // Prozent
                    Units = new int[3] { 32, 33, 35 };      // Acre inch / day, hour, min
                    break;

                case 10: // Prozent
                    Units = new int[16] { 92, 96, 91, 95, 97, 94, 93, 98, 99, 101, 103, 102, 105, 106, 104, 90 };
                    break;

                default:
                    Units = new int[1];
                    break;
            }
            Units = CheckSiLimited(Units, arg);
            // Unlike the other lists, the unit names here come from GetUnitList(arg) rather than a
            // fixed UnitList(2).
            UnitList unitList = GetUnitList(arg);

            for (int i = 0; i < Units.Length; i++)
            {
                // The check runs after CheckSiLimited, so it applies only if 245 survived the
                // filtering.
                if (Units[i] == UserDefinedUnitNo)
                {
                    siList.Items.Add(new SelctionListItem(Units[i].ToString(), arg.Dictionary.Text("6359")));
                }
                else
                {
                    siList.Items.Add(new SelctionListItem(Units[i].ToString(), unitList.Unit(Units[i])));
                }

            }

            return siList;
        }


        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]       // DevicfeFunctions above 400um
        [DDExportableList]
        public override SelectionList SkalierungFormat(DtmMethodArgument arg)
        {
            SelectionList siList = new SelectionList();

            // A device that passes the "C" version check is offered a seven-digit display.
            // Otherwise five digits are offered. Either way, the item value is the number of
            // decimal places, from 0 to 4.
            if (IsCompatibleVersion("C", arg.Variables))
            {
                siList.Items.Add(new SelctionListItem("0", "#######"));
                siList.Items.Add(new SelctionListItem("1", "######.#"));
                siList.Items.Add(new SelctionListItem("2", "#####.##"));
                siList.Items.Add(new SelctionListItem("3", "####.###"));
                siList.Items.Add(new SelctionListItem("4", "###.####"));
            }
            else
            {
                siList.Items.Add(new SelctionListItem("0", "#####"));
                siList.Items.Add(new SelctionListItem("1", "####.#"));
                siList.Items.Add(new SelctionListItem("2", "###.##"));
                siList.Items.Add(new SelctionListItem("3", "##.###"));
                siList.Items.Add(new SelctionListItem("4", "#.####"));
            }
            return siList;
        }

        [DtmFunction("Totalizer Einheiten")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override SelectionList FbTotalizerUnitList(DtmMethodArgument arg)        // DeviceFunctions above 400um
        {
            SelectionList siList = new SelectionList();
            // The volume and flow units from scaling groups 2 and 1 together, in that order.
            // Length and time units are not offered for the totaliser.
            int[] Units = { 41, 236, 43, 113, 40, 173, 112, 46, 42, 111, 124, 110, 61, 62, 63, 60, 64, 65, 125 };
            Units = CheckSiLimited(Units, arg);
            for (int i = 0; i < Units.Length; i++)
            {
                // A new UnitList is created on every pass. The result is the same as creating one
                // before the loop.
                UnitList unitList = new UnitList(2);
                siList.Items.Add(new SelctionListItem(Units[i].ToString(), unitList.Unit(Units[i])));
            }
            return siList;

        }

        /// <summary>
        /// Lists the relay numbers from 1 to MaxRelaisCount whose AB block is set for pump control.
        /// The item value is the relay number, not the block number. If the count is zero or less,
        /// the list is empty.
        /// </summary>
        [DtmFunction("Auflistung möglicher Relais für die Schönwetterpumpe")]
        [UsedVariables("MaxRelaisCount")]
        [UsedFunctions("BlockNoFromItemNo,IsRelayPumpControl")]
        public SelectionList AbPumpWeatherRelayList(DtmMethodArgument arg)
        {
            int anz = arg.Variables.GetVariable("MaxRelaisCount").ValueInt;

            SelectionList slist = new SelectionList();
            for (int i = 1; i <= anz; i++)
            {
                // The relay number is mapped to its AB block number through the device type,
                // because the two numberings can differ.
                int blockNo = BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);
                if (IsRelayPumpControl(arg,blockNo)) slist.Items.Add(new SelctionListItem(i, arg.Dictionary.Text("4347", i.ToString())));
            }

            return slist;
        }
        [DtmFunction("Relais: Liste Überwachung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList AbPumpMonitoringDeviceList(DtmMethodArgument arg)
        {
            SelectionList slist = new SelectionList();
            slist.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("authorB_sId_180720_081405")));
            slist.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("authorB_sId_180720_081429")));
            return slist;

        }


        /// <summary>
        /// One entry per active measuring point, from 1 to MaxMstCount. Each entry has four values,
        /// plus the fill height when it is visible for that block. Inactive blocks are skipped, so
        /// the entries can have gaps in their ItemNo.
        /// </summary>
        [DtmFunction("Liste der Messwerte die im DTM angezeigt werden")]
        [UsedVariables("")]
        public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
        {
            // Ein neuer Datenblock zeigt auch immer einen neuen Wert im DTM als Auswahlalternative
            MvItemInfoList mvItemInfoList = new MvItemInfoList();
            mvItemInfoList.Blocks = new MvItemInfoListCollection();
            int count = arg.Variables.GetVariable("MaxMstCount").ValueInt; //max. Zahl, nach Version auswerten!

            for (int blockNo = 1; blockNo <= count; blockNo++)
            {
                // A new argument is made for each block so that IsMstActive and FbMwHeightVisible
                // check that block, not arg.BlockNo.
                DtmMethodArgument c = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, blockNo);
                if (IsMstActive(c))
                {
                    MvItemInfoList blockItem = new MvItemInfoList();

                    // The name is padded to three digits. For example, block 7 becomes "MST_007".
                    blockItem.Name = "MST_" + blockNo.ToString("000");

                    // The check is on the maximum count, not on how many points are active. A
                    // device allowing several points labels each one, even if only one is active.
                    if (count == 1) blockItem.Label = "";       // Hier kommt dann der Standardwert zum Einsatz
                    else blockItem.Label = MetScanPrMethods.MstLabelText(blockNo, arg.Context, arg.Dictionary);

                    blockItem.ItemNo = blockNo;     // Muss angegeben werden um den richtigen DataBlock zu übergeben/unabhängig vom Namen

                    MvItemInfo mvItem = new MvItemInfo("MW_phys", MeasValueTypeText(MetMeasValueType.PhysValue, arg.Dictionary));

                    blockItem.Items.Add(mvItem);
                    mvItem = new MvItemInfo("MW_proz", MeasValueTypeText(MetMeasValueType.ProzValue, arg.Dictionary));

                    blockItem.Items.Add(mvItem);
                    mvItem = new MvItemInfo("MW_linproz", MeasValueTypeText(MetMeasValueType.LinValue, arg.Dictionary));

                    blockItem.Items.Add(mvItem);
                    mvItem = new MvItemInfo("MW_skal", MeasValueTypeText(MetMeasValueType.SklValue, arg.Dictionary));

                    blockItem.Items.Add(mvItem);
                    if (FbMwHeightVisible(c))
                    {
                        mvItem = new MvItemInfo("MW_height", MeasValueTypeText(MetMeasValueType.HeightValue, arg.Dictionary));

                        blockItem.Items.Add(mvItem);    // "Füllhöhe"-Messwert
                    }
                    mvItemInfoList.Blocks.Add(blockItem);
                }
            }
            return mvItemInfoList;
        }

    }
}
