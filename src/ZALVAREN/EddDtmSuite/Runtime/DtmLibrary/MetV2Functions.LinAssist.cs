/*
 * Decides which linearisation-assistant page follows the current one, and supplies the selection
 * lists, label text and device-type lists used on those pages and on the trend and restore pages.
 * LinAssistBranchAction is the entry point for page flow: it switches on the page being left and
 * compares the candidate page with arg.ValueToCheck, then delegates to the CheckNextPage...
 * predicates near the end, which in turn combine IsLinAssistCalculation, CheckTankCylLyInclined
 * and the sensor type. Every method reads the shared variable store in arg.Variables.
 * Function-block variables are addressed either by arg.BlockNo or by the wizard's
 * MeasurementLoopNo. A few methods also write back to that store, as LinAssistAdjustUnitList does
 * when the stored unit is not in its list. LinAssistFadingOutH2VolumeText builds a tank model and
 * a linearisation manager to turn the H2 height into a volume string.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    #region Using

    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.GUI;
    using ZALVAREN.EddDtmSuite.Runtime.Tank;
    using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    #endregion

    /// <summary>
    /// Device Functions for METv2
    /// </summary>
    public partial class MetV2Functions : MetScanPrMethods
    {
        /// <summary>
        /// Codes of TrendValueSel as listed by TrendValueSelList (see MeasValueTypeText).
        /// </summary>
        private enum MeasValueTypes { Level = 0, Percentage = 1, Temperature = 2, Interface = 3, Distance = 7, Totalizer1 = 19, Totalizer2 = 20 }

        /// <summary>
        /// Funktion die bestimmt, welche nächste Assistentenseite betreten wird.
        /// </summary>
        /// <returns>gibt true falls Seite sichtbar ist.</returns>
        [DtmFunction("Funktion die bestimmt, welche nächste Assistentenseite betreten wird.")]
        [UsedVariables("")]
        [UsedFunctions("IsDistanceUnit, IsLinAssistFlow, IsLinAssistCalculation, IsLinAssistFlow, CheckNextPageLinAssistSegments, CheckNextPageLinAssistStLyTank, CheckNextPageLinAssistCalcEmptyDistance, CheckNextPageLinAssistCalcSocketCorrection, CheckNextPageLinAssistCalcHorizontalTankLevel, CheckNextPageLinAssistCalcHorizontalTankPressure, CheckNextPageLinAssistFlowMcert, CheckNextPageLinAssistFlowFormula, CheckNextPageLinAssistFlowIsco")]
        public bool LinAssistBranchAction(DtmMethodArgument arg)
        {
            // Starts false, so a page name or candidate page that no branch below matches means
            // the candidate is not entered; for example, an unknown WizardData.Name falls through
            // the switch and yields false.
            bool retVal = false;

            // The outer switch keys on the page being left, and each inner chain compares
            // arg.ValueToCheck, the candidate next page, so one call answers exactly one (current
            // page, candidate) pair.
            switch (arg.WizardData.Name)
            {
                // Both selection pages share one set of successor rules.
                case "LinAssist_LinSelection":
                case "LinAssist_LinSelectionForApplication":
                    // The adjustment-unit page follows only when IsDistanceUnit returns false, and
                    // the check below can still suppress it.
                    if ("LinAssist_AdjustmentUnit" == arg.ValueToCheck)
                    {
                        retVal = !IsDistanceUnit(arg);

                        // Runs after the unit test, so selection value 3 always wins: even with a
                        // unit that is not a distance unit, the adjustment-unit page is skipped.
                        if (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 3)
                        {
                            retVal = false;
                        }
                    }
                    else if ("LinAssist_Flow_LinType" == arg.ValueToCheck)
                    {
                        retVal = this.IsLinAssistFlow(arg);
                    }
                    else if ("LinAssist_Calc_VesselType" == arg.ValueToCheck)
                    {
                        retVal = this.IsLinAssistCalculation(arg);
                    }
                    else if ("LinAssist_Import_Table" == arg.ValueToCheck)
                    {
                        retVal = this.IsLinAssistImport(arg);
                    }
                    else if ("LinAssist_Gauge_Mode" == arg.ValueToCheck)
                    {
                        retVal = this.IsLinAssistGaugingLitres(arg);
                    }
                    else if ("LinAssist_Scaling" == arg.ValueToCheck)
                    {
                        // From the selection pages, scaling follows for either a bearing table or
                        // a Qh table, whereas from the adjustment-unit page only the bearing-table
                        // check leads there.
                        retVal = this.IsLinAssistBearingTable(arg) || this.IsLinAssistQhTable(arg);
                    }

                    break;
                // Same successors as the selection pages apart from the adjustment-unit page
                // itself; the scaling rule here is narrower, as noted above.
                case "LinAssist_AdjustmentUnit":

                    if ("LinAssist_Calc_VesselType" == arg.ValueToCheck)
                    {
                        retVal = this.IsLinAssistCalculation(arg);
                    }
                    else if ("LinAssist_Flow_LinType" == arg.ValueToCheck)
                    {
                        retVal = this.IsLinAssistFlow(arg);
                    }
                    else if ("LinAssist_Import_Table" == arg.ValueToCheck)
                    {
                        retVal = this.IsLinAssistImport(arg);
                    }
                    else if ("LinAssist_Gauge_Mode" == arg.ValueToCheck)
                    {
                        retVal = this.IsLinAssistGaugingLitres(arg);
                    }
                    else if ("LinAssist_Scaling" == arg.ValueToCheck)
                    {
                        retVal = this.IsLinAssistBearingTable(arg);
                    }

                    break;
                case "LinAssist_Calc_VesselType":
                    // Both targets use the same vessel-type-4 check, once plain and once negated,
                    // so exactly one of segment page and vessel-size page is entered; ValueToCheck
                    // can match only one of the two plain ifs.
                    if ("LinAssist_Calc_Segment" == arg.ValueToCheck)
                    {
                        retVal = this.CheckNextPageLinAssistSegments(arg);
                    }

                    if ("LinAssist_Calc_VesselSize" == arg.ValueToCheck)
                    {
                        retVal = !this.CheckNextPageLinAssistSegments(arg);
                    }

                    break;
                case "LinAssist_Calc_VesselSize":
                    // The upper-end page needs vessel type 1 or 2, while the fading-out page is
                    // reachable from vessel size for every vessel type.
                    if ("LinAssist_Calc_UpperEnd" == arg.ValueToCheck)
                    {
                        retVal = this.CheckNextPageLinAssistStLyTank(arg);
                    }

                    if ("LinAssist_FadingOut" == arg.ValueToCheck)
                    {
                        retVal = true;
                    }

                    break;
                case "LinAssist_FadingOut":
                    // The four predicates split by inclination and sensor type (empty distance:
                    // not inclined, sensor 3–5; socket correction: not inclined, sensor 1;
                    // horizontal level: inclined, sensor 3–5 or 14; horizontal pressure: inclined,
                    // sensor 1), so for any sensor type at most one page follows; sensor 2, for
                    // example, enables none.
                    if ("LinAssist_Calc_EmptyDistance" == arg.ValueToCheck)
                    {
                        retVal = this.CheckNextPageLinAssistCalcEmptyDistance(arg);
                    }
                    else if ("LinAssist_Calc_SocketCorrection" == arg.ValueToCheck)
                    {
                        retVal = this.CheckNextPageLinAssistCalcSocketCorrection(arg);
                    }
                    else if ("LinAssist_Calc_HorizontalTankLevel" == arg.ValueToCheck)
                    {
                        retVal = this.CheckNextPageLinAssistCalcHorizontalTankLevel(arg);
                    }
                    else if ("LinAssist_Calc_HorizontalTankPressure" == arg.ValueToCheck)
                    {
                        retVal = this.CheckNextPageLinAssistCalcHorizontalTankPressure(arg);
                    }

                    break;
                case "LinAssist_Flow_LinType":
                case "LinAssist_Flow_LinType-Mst2":
                    // The standard and Mst2 variants of the flow page share these rules.
                    if ("LinAssist_Scaling" == arg.ValueToCheck)
                    {
                        retVal = this.CheckNextPageLinAssistFlowScaling(arg);
                    }
                    else
                    {
                        // Any candidate other than scaling is accepted only if it is the flow
                        // adjustment page; for example, "SummaryAssist" yields false here.
                        retVal = "LinAssist_Flow_Adjustment" == arg.ValueToCheck;
                    }

                    break;
                case "LinAssist_Flow_Adjustment":
                    // Mcert, formula and Isco test channel type group 2, 3 and 4 respectively, so
                    // at most one of them follows for a given group; the summary page is always
                    // allowed.
                    if ("LinAssist_Flow_Mcert" == arg.ValueToCheck)
                    {
                        retVal = this.CheckNextPageLinAssistFlowMcert(arg);
                    }
                    else if ("LinAssist_Flow_Formula" == arg.ValueToCheck)
                    {
                        retVal = this.CheckNextPageLinAssistFlowFormula(arg);
                    }
                    else if ("LinAssist_Flow_Isco" == arg.ValueToCheck)
                    {
                        retVal = this.CheckNextPageLinAssistFlowIsco(arg);
                    }
                    else if ("LinAssist_Scaling" == arg.ValueToCheck)
                    {
                        // The fixed-curve check decides whether the scaling page follows the
                        // flow adjustment page.
                        retVal = this.CheckNextPageLinAssistFlowFixedCurve(arg);
                    }
                    else if ("SummaryAssist" == arg.ValueToCheck)
                    {
                        retVal = true;
                    }

                    break;
                case "LinAssist_Gauge_Mode":
                    // Gauge mode 0 leads to scaling and mode 1 to the gauge table, matching the
                    // two values offered by LinAssistGaugeModeList; any other mode value enables
                    // neither.
                    if ("LinAssist_Scaling" == arg.ValueToCheck)
                    {
                        retVal = arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt == 0;
                    }

                    if ("LinAssist_Gauge_Table" == arg.ValueToCheck)
                    {
                        retVal = arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt == 1;
                    }

                    break;
                case "LinAssist_Scaling":
                    // Qh and bearing tables are alternatives, and the empty-distance page, tested
                    // separately below, is always allowed after scaling.
                    if ("LinAssist_Qh_Table" == arg.ValueToCheck)
                    {
                        retVal = this.IsLinAssistQhTable(arg);
                    }
                    else if ("LinAssist_Bearing_Table" == arg.ValueToCheck)
                    {
                        retVal = this.IsLinAssistBearingTable(arg);
                    }

                    if ("LinAssist_EmptyDistance" == arg.ValueToCheck)
                    {
                        retVal = true;
                    }

                    break;
                case "LinAssist_EmptyDistance":
                    // From the empty-distance page, the gauge table follows only for
                    // gauging-litres linearisations, and the summary page is always allowed.
                    if ("LinAssist_Gauge_Table" == arg.ValueToCheck)
                    {
                        retVal = this.IsLinAssistGaugingLitres(arg);
                    }

                    if ("SummaryAssist" == arg.ValueToCheck)
                    {
                        retVal = true;
                    }

                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Liste von Längeneinheiten für den Berechnungsassistenten der Linearisierung
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>Liste mit Werten und Texttabellenreferenzen</returns>
        [DtmFunction("Liste von Längeneinheiten für den Berechnungsassistenten der Linearisierung")]
        [UsedVariables("FbUnitSel")]
        [UsedFunctions("CheckSiLimited")]
        public SelectionList LinAssistAdjustUnitList(DtmMethodArgument arg)
        {
            // SelectionList
            var returnValue = new SelectionList();
            returnValue.Size = "2";

            // Hilfsvariablen
            var unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // HART unit codes, converted in place below to the active unit table so that the
            // membership test can compare them with FbUnitSel.
            int[] args = { 44, 45, 47, 48, 49 }; // ft, m, in, cm, mm
            // Only tested for membership in the offered list; it is overwritten further down only
            // if it is missing from that list.
            int unit = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;

            // Overwrites each entry, so after this loop args holds codes of
            // arg.Context.TypeData.UnitTableSelection rather than HART codes.
            for (int i = 0; i < args.Length; i++)
            {
                args[i] = UnitList.GetUnitCodeFromHart(args[i], arg.Context.TypeData.UnitTableSelection);
            }

            //SiLumit check
            args = this.CheckSiLimited(args, arg);

            // Werte einfügen
            bool validResult = false;
            // Iterates over the array returned by CheckSiLimited, so the offered units are
            // whatever that call leaves. Each item stores the code as a string with the unit name
            // as its text.
            for (int i = 0; i < args.Length; i++)
            {
                returnValue.Items.Add(new SelctionListItem(args[i].ToString(), unitList.Unit(args[i])));
                // validResult becomes true if any offered code equals the stored unit; if none
                // does, the fallback below resets the unit.
                if (args[i] == unit)
                {
                    validResult = true;
                }
            }

            // Fallback bei Fehler
            if (!validResult)
            {
                // The fallback writes metres, converted from HART code 45 like the list entries.
                // Marking the variable as Changed lets the new value be picked up as an edit.
                arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt = UnitList.GetUnitCodeFromHart(45, arg.Context.TypeData.UnitTableSelection); // m
                arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).Status = InstanceDataStatusTypes.validModified;
            }

            return returnValue;
        }

        /// <summary>
        /// Label-Text mit Volumen Ausblendbereich H2
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>HTML</returns>
        [DtmFunction("Label-Text mit Volumen Ausblendbereich H2")]
        [UsedVariables("FbSensorType, LinAssist_VesselTypeUnit, FbUnitSel, FbScalingUnitSel, FbScalingFormat, LinAssist_FadingOutH2")]
        [UsedFunctions("")]
        public string LinAssistFadingOutH2VolumeText(DtmMethodArgument arg)
        {
            // Tank model built from the wizard variables; Calculate must run before Xp, Yp, HTotal
            // and Vol_100 are read for the manager below.
            TankDefinitionBase td = TankDefinitionBase.GetTankFromVariables(arg.Variables, false, arg.Context);
            td.Calculate();

            // Hilfsvariablen: Volumenfaktor, Längenfaktor, Einheiten
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);

            // The tank dimensions use LinAssist_VesselTypeUnit, while the H2 value and total
            // height must be expressed in the block's FbUnitSel length unit.
            int lenUnitIdx = arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt;
            int flUnitIdx = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;
            int scUnitIdx = arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt;
            // Number of decimal places for the displayed volume.
            int numberSubDigits = arg.Variables.GetVariable("FbScalingFormat", "FB", arg.BlockNo).ValueInt;
            string scUnit = unitList.Unit(scUnitIdx);

            // Converting 1.0 yields a multiplicative factor, which is applied to both td.HTotal
            // and the H2 value so that both are in the same length unit.
            double lenFactor = unitList.ConvertUnit(1.0, lenUnitIdx, flUnitIdx, 1.0);
            // Factor from the tank's own volume unit to the scaling unit, applied to the full-tank
            // volume.
            double volFactor = TankDefinitionBase.VolumeFactor(td.Unit, scUnit);

            // Builds a custom numeric format; for example, 2 decimal places give "0.00". A
            // negative FbScalingFormat would make new string throw ArgumentOutOfRangeException.
            string volFormat = "0." + new string('0', numberSubDigits);

            bool closed;
            int sensorType = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt;
            // Sensor types 1 and 2 set the last manager argument to true; every other type sets it
            // to false.
            switch (sensorType)
            {
                case 1:
                case 2:
                    closed = true;
                    break;
                default:
                    closed = false;
                    break;
            }

            // Height and full volume are passed already converted, so GetVolume below is fed a
            // height in the same scaled length unit and its result is shown in the scaling unit.
            LinTabManagerPlicsLightBase m = LinTabManagerPlicsLightBase.GetManagerFromParameters(
                td.Xp, td.Yp, 1.0, td.HTotal * lenFactor, td.Vol_100 * volFactor, 0, 0, closed);

            // The H2 height is scaled by the same lenFactor and narrowed to float for GetVolume.
            // The result is formatted with volFormat in the current culture and placed between
            // dictionary text 6098 and the scaling unit name.
            return $"{arg.Dictionary.Text("6098")} {m.GetVolume((float)(arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl * lenFactor)).ToString(volFormat)} {scUnit}";
        }

        /// <summary>
        /// Feinauswahl für Gerinnetypen auf Assistentenseite 'Anwendung'
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns></returns>
        [DtmFunction("Feinauswahl für Gerinnetypen auf Assistentenseite 'Anwendung'")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList LinAssistFlowOpenChannelTypeList(DtmMethodArgument arg)
        {
            // Liste
            int linType = 0;
            // GetVariable is expected to return null here for blocks without FbType, as the check
            // below shows; in that case linType stays 0.
            var fbObjLinType = arg.Variables.GetVariable("FbType", "FB", arg.BlockNo);

            // bei Stufenanrechnung (hier kein FB-Object vorhanden)
            if (fbObjLinType != null)
            {
                // Only when FbType exists is the sensor type read. With linType 0, the test
                // against 6 never removes the weir or Parshall entries.
                linType = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt;
            }

            var returnValue = new SelectionList();
            // The group selects the fixed item set; a group value outside 1–6 yields an empty
            // list.
            switch (arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt)
            {
                case 1: // Gerinne standardisiert
                    returnValue.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("11062")));
                    returnValue.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("11072")));
                    returnValue.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("3014")));
                    break;
                case 2: // Gerinne
                    returnValue.Items.Add(new SelctionListItem("241", arg.Dictionary.Text("userA_sId_160301_082432")));
                    returnValue.Items.Add(new SelctionListItem("242", arg.Dictionary.Text("userA_sId_160301_082450")));
                    returnValue.Items.Add(new SelctionListItem("243", arg.Dictionary.Text("userA_sId_160301_165558")));
                    returnValue.Items.Add(new SelctionListItem("244", arg.Dictionary.Text("userA_sId_160301_082520")));
                    returnValue.Items.Add(new SelctionListItem("245", arg.Dictionary.Text("userA_sId_160301_082532")));
                    returnValue.Items.Add(new SelctionListItem("246", arg.Dictionary.Text("userA_sId_160301_082545")));
                    break;
                case 3: // Messwehr
                    // Sensor type 6 removes the only entry of this group, so the list comes back
                    // empty.
                    if (!(linType == 6))
                    {
                        returnValue.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("userB_sId_772")));
                    }

                    break;
                case 4: // Parshall-Gerinne
                    if (!(linType == 6))
                    {
                        returnValue.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("userB_sId_771")));
                    }

                    break;
                case 5: // Damwände
                    returnValue.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("userC_sId_200519_104900")));
                    break;

                case 6: // Benutzerdefiniert
                    // The item value depends on the block; for example, BlockNo 2 gives "129".
                    string id = (127 + arg.BlockNo).ToString();
                    returnValue.Items.Add(new SelctionListItem(id, arg.Dictionary.Text("3007")));
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Liste der möglichen Durchflusseinheiten (ISCO)
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>Liste mit Werten und Texttabellenreferenzen</returns>
        [DtmFunction("Liste der möglichen Durchflusseinheiten (ISCO)")]
        [UsedVariables("FbUnitSel")]
        [UsedFunctions("GetUnitCodeFromHart")]
        public SelectionList FlowIscoFlowUnitList(DtmMethodArgument arg)
        {
            // The unit list is built on the HART table, so Unit(...) looks names up by HART code,
            // while item values are converted to the context's unit table.
            UnitList unitList = new UnitList(UnitList.Table.HART);
            // The three metric length codes are converted so that they can be compared with the
            // stored FbUnitSel.
            int unitMeter = UnitList.GetUnitCodeFromHart(45, arg.Context);
            int unitMillimeter = UnitList.GetUnitCodeFromHart(49, arg.Context);
            int unitCentimeter = UnitList.GetUnitCodeFromHart(48, arg.Context);

            // If the stored unit is m, cm or mm, two metric flow units are offered; any other
            // value, including units that are not lengths, gets the three imperial flow units.
            int flowUnit = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;

            // SelectionList
            var returnValue = new SelectionList();

            // metrische Längeneinheit
            if (flowUnit == unitMeter || flowUnit == unitCentimeter || flowUnit == unitMillimeter)
            {
                // Zeilenvolumen [l/s]
                returnValue.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(24, arg.Context), unitList.Unit(24)));
                // Zeilenvolumen [m³/h]
                returnValue.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(19, arg.Context), unitList.Unit(19)));
            }
            else
            {
                // Zeilenvolumen [ft³/s]
                returnValue.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(26, arg.Context), unitList.Unit(26)));
                // Zeilenvolumen [gal/min]
                returnValue.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(16, arg.Context), unitList.Unit(16)));
                // Zeilenvolumen [Mgal/d]
                returnValue.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(23, arg.Context), unitList.Unit(23)));
            }

            return returnValue;
        }

        /// <summary>
        /// Durchflusseinheit für Formeleingabe
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>Liste mit Werten und Texttabellenreferenzen</returns>
        [DtmFunction("Durchflusseinheit für Formeleingabe")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        public SelectionList LinAssistFlowFormulaFlowUnitList(DtmMethodArgument arg)
        {
            // SelectionList
            var returnValue = new SelectionList();

            // Hilfsvariablen
            int[] flowUnitCodes = new int[0];
            // Twelve HART flow codes; item values are converted per entry below, while names are
            // looked up directly in the HART table.
            flowUnitCodes = new[]
            {
                24, // l/s
                17, // l/min
                138, // l/h
                28, // m³/s
                131, // m³/min
                19, // m³/h
                22, // gal/s
                16, // gal/min
                136, // gal/h
                26, // ft³/s
                15, // ft³/min
                130 // ft³/h
            };

            //SiLumit check
            flowUnitCodes = this.CheckSiLimited(flowUnitCodes, arg);

            // Names come from the HART table by raw code, but each stored value is the code
            // converted for arg.Context, so text and value refer to different tables.
            UnitList unitList = new UnitList(UnitList.Table.HART);
            for (int i = 0; i < flowUnitCodes.Length; i++)
            {
                // One item per code left by CheckSiLimited, in the order of the array it returns.
                returnValue.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(flowUnitCodes[i], arg.Context).ToString(), unitList.Unit(flowUnitCodes[i])));
            }

            return returnValue;
        }

        /// <summary>
        /// Auswahl bei Typ Auslitern für Linearisierungskurve neu erstellen/erweitern
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>Liste mit Werten und Texttabellenreferenzen</returns>
        [DtmFunction("Auswahl bei Typ Auslitern für Linearisierungskurve neu erstellen/erweitern ")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList LinAssistGaugeModeList(DtmMethodArgument arg)
        {
            // Values 0 and 1 are the gauge modes that LinAssistBranchAction tests to choose the
            // scaling page (0) or the gauge-table page (1).
            SelectionList returnValue = new SelectionList();
            returnValue.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2062")));
            returnValue.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("userB_sId_131128_134944")));

            return returnValue;
        }

        /// <summary>
        /// Liste der möglichen Messstellen anzeigen
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>Liste mit Werten</returns>
        [DtmFunction("Liste der möglichen Messstellen anzeigen")]
        [UsedVariables("MaxMstCount")]
        [UsedFunctions("IsMstActive")]
        public SelectionList TrendSourceBlockList(DtmMethodArgument arg)
        {
            // Lists only the active measurement points, each identified by its 1-based index.
            SelectionList sl = new SelectionList();

            // Runs from 1 to MaxMstCount inclusive, re-reading the variable on each pass; a value
            // of 0 or less gives an empty list.
            for (int mstIdx = 1; mstIdx <= arg.Variables.GetVariable("MaxMstCount").ValueInt; mstIdx++)
            {
                // A separate argument per index makes IsMstActive evaluate that index's block
                // instead of arg.BlockNo.
                DtmMethodArgument argMst = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstIdx);
                if (this.IsMstActive(argMst))
                {
                    // The item value is the index itself; the text is dictionary entry 7142 with
                    // the index inserted as an invariant-culture string.
                    sl.Items.Add(new SelctionListItem(mstIdx, arg.Dictionary.Text("7142", mstIdx.ToString(CultureInfo.InvariantCulture))));
                }
            }

            return sl;
        }

        /// <summary>
        /// Liste der möglichen Messwerte der ausgewählten Messstelle anzeigen
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>Liste mit Werten</returns>
        [DtmFunction("Liste der möglichen Messwerte der ausgewählten Messstelle anzeigen")]
        [UsedVariables("TrendSourceBlock,")]
        [UsedFunctions("FbMwHeightVisible")]
        public SelectionList TrendValueSelList(DtmMethodArgument arg)
        {
            SelectionList sl = new SelectionList();
            // The source block chosen from TrendSourceBlockList, read from the TB block of the
            // current BlockNo.
            int mstIdx = arg.Variables.GetVariable("TrendSourceBlock", "TB", arg.BlockNo).ValueInt;

            // Level, percentage, temperature and interface (codes 0–3) are always offered; the
            // remaining entries depend on the chosen source block.
            sl.Items.Add(new SelctionListItem((int)MeasValueTypes.Level, MeasValueTypeText((int)MeasValueTypes.Level, arg.Dictionary)));
            sl.Items.Add(new SelctionListItem((int)MeasValueTypes.Percentage, MeasValueTypeText((int)MeasValueTypes.Percentage, arg.Dictionary)));
            sl.Items.Add(new SelctionListItem((int)MeasValueTypes.Temperature, MeasValueTypeText((int)MeasValueTypes.Temperature, arg.Dictionary)));
            sl.Items.Add(new SelctionListItem((int)MeasValueTypes.Interface, MeasValueTypeText((int)MeasValueTypes.Interface, arg.Dictionary)));

            // The optional entries are evaluated against the selected source block rather than
            // arg.BlockNo.
            DtmMethodArgument mstArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstIdx);

            if (this.FbMwHeightVisible(mstArg))
            {
                sl.Items.Add(new SelctionListItem((int)MeasValueTypes.Distance, MeasValueTypeText((int)MeasValueTypes.Distance, arg.Dictionary)));
            }

            // Totalizer entries take their text from the block's own totalizer label instead of
            // MeasValueTypeText.
            if (this.FbTotalizer1Active(mstArg))
            {
                sl.Items.Add(new SelctionListItem((int)MeasValueTypes.Totalizer1, this.FbTotalizer1Label(mstArg)));
            }

            if (this.FbTotalizer2Active(mstArg))
            {
                sl.Items.Add(new SelctionListItem((int)MeasValueTypes.Totalizer2, this.FbTotalizer2Label(mstArg)));
            }

            return sl;
        }

        /// <summary>
        /// Liste der möglichen Aufzeichnungsintervalle
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>Liste mit Werten</returns>
        [DtmFunction("Liste der möglichen Aufzeichnungsintervalle")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList TrendSamplerateSelList(DtmMethodArgument arg)
        {
            // Item values are intervals in seconds, e.g. 3600 for "1 h" and 86400 for "24 h"; the
            // label strings are literal and not taken from the dictionary.
            SelectionList sl = new SelectionList();
            sl.Items.Add(new SelctionListItem(1, "1 sec"));
            sl.Items.Add(new SelctionListItem(3, "3 sec"));
            sl.Items.Add(new SelctionListItem(10, "10 sec"));
            sl.Items.Add(new SelctionListItem(30, "30 sec"));
            sl.Items.Add(new SelctionListItem(60, "1 min"));
            sl.Items.Add(new SelctionListItem(180, "3 min"));
            sl.Items.Add(new SelctionListItem(600, "10 min"));
            sl.Items.Add(new SelctionListItem(900, "15 min"));
            sl.Items.Add(new SelctionListItem(3600, "1 h"));
            sl.Items.Add(new SelctionListItem(21600, "6 h"));
            sl.Items.Add(new SelctionListItem(43200, "12 h"));
            sl.Items.Add(new SelctionListItem(86400, "24 h"));

            return sl;
        }

        /// <returns>Liste mit Werten</returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList TrendStartStopCondition()
        {
            // Values "0" and "1" map to the comparison signs > and <; there is no dictionary
            // lookup and no argument.
            SelectionList sl = new SelectionList();
            sl.Items.Add(new SelctionListItem("0", ">"));
            sl.Items.Add(new SelctionListItem("1", "<"));

            return sl;
        }

        /// <summary>
        /// Liste der möglichen Geräte, die importiert werden können
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>Liste mit IDs der einzelnen devlogic-Geräte</returns>
        [DtmFunction("Liste der möglichen Geräte, die importiert werden können")]
        [UsedVariables("DeviceType")]
        [UsedFunctions("")]
        public override List<string> RestoreCompatibleDevTypes(DtmMethodArgument arg)
        {
            List<string> returnValues = new List<string>();
            // The device type decides which group of three mutually compatible types is returned.
            int myDevType = arg.Variables.GetVariable("DeviceType").ValueInt;

            // Each group returns all three of its members, whichever one is current, so the
            // device's own type is always among them.
            switch (myDevType)
            {
                case 2141:
                case 2341:
                case 2841:
                {
                    returnValues.Add("2141");
                    returnValues.Add("2341");
                    returnValues.Add("2841");
                    break;
                }

                case 2142:
                case 2342:
                case 2842:
                {
                    returnValues.Add("2142");
                    returnValues.Add("2342");
                    returnValues.Add("2842");
                    break;
                }

                case 2161:
                case 2361:
                case 2861:
                {
                    returnValues.Add("2161");
                    returnValues.Add("2361");
                    returnValues.Add("2861");
                    break;
                }

                case 2162:
                case 2362:
                case 2862:
                {
                    returnValues.Add("2162");
                    returnValues.Add("2362");
                    returnValues.Add("2862");
                    break;
                }

                default:
                {
                    // Unknown types are compatible only with themselves; the type is returned as
                    // an invariant-culture string.
                    returnValues.Add(myDevType.ToString(CultureInfo.InvariantCulture));
                    break;
                }
            }

            return returnValues;
        }

        /// <summary>
        /// SubDeviceIds und Gerätename für die Auswahl der möglichen Geräte, die importiert werden können
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>Liste mit SubDeviceIds und Gerätename</returns>
        [DtmFunction("SubDeviceIds und Gerätename für die Auswahl der möglichen Geräte, die importiert werden können")]
        [UsedVariables("DeviceType,SubDeviceType,DeviceName")]
        [UsedFunctions("")]
        public override List<KeyValuePair<string, string>> RestorePossibleCompatibleSubDeviceTypesAndDeviceName(DtmMethodArgument arg)
        {
            List<KeyValuePair<string, string>> returnValues = new List<KeyValuePair<string, string>>();
            int myDevType = arg.Variables.GetVariable("DeviceType").ValueInt;
            // When the DeviceType variable has status allDataLoaded, every entry gets the generic
            // name below instead of a model-specific name.
            bool myDevTypeVarLocked = arg.Variables.GetVariable("DeviceType").Status == InstanceDataStatusTypes.allDataLoaded;
            // The generic name ends with a space and is shared by all entries when the type is
            // locked.
            string genericProductName = "VEGAMET ";

            // The 41 and 42 groups map to the same three sub device ids, and so do the 61 and 62
            // groups; within each pair only the display names differ.
            switch (myDevType)
            {
                case 2141:
                case 2341:
                case 2841:
                {
                    returnValues.Add(new KeyValuePair<string, string>("162140", myDevTypeVarLocked ? genericProductName : "VEGAMET 141"));
                    returnValues.Add(new KeyValuePair<string, string>("162340", myDevTypeVarLocked ? genericProductName : "VEGAMET 341"));
                    returnValues.Add(new KeyValuePair<string, string>("162840", myDevTypeVarLocked ? genericProductName : "VEGAMET 841"));
                    break;
                }

                case 2142:
                case 2342:
                case 2842:
                {
                    returnValues.Add(new KeyValuePair<string, string>("162140", myDevTypeVarLocked ? genericProductName : "VEGAMET 142"));
                    returnValues.Add(new KeyValuePair<string, string>("162340", myDevTypeVarLocked ? genericProductName : "VEGAMET 342"));
                    returnValues.Add(new KeyValuePair<string, string>("162840", myDevTypeVarLocked ? genericProductName : "VEGAMET 842"));
                    break;
                }

                case 2161:
                case 2361:
                case 2861:
                {
                    returnValues.Add(new KeyValuePair<string, string>("162160", myDevTypeVarLocked ? genericProductName : "VEGAMET 161"));
                    returnValues.Add(new KeyValuePair<string, string>("162360", myDevTypeVarLocked ? genericProductName : "VEGAMET 361"));
                    returnValues.Add(new KeyValuePair<string, string>("162860", myDevTypeVarLocked ? genericProductName : "VEGAMET 861"));
                    break;
                }

                case 2162:
                case 2362:
                case 2862:
                {
                    returnValues.Add(new KeyValuePair<string, string>("162160", myDevTypeVarLocked ? genericProductName : "VEGAMET 162"));
                    returnValues.Add(new KeyValuePair<string, string>("162360", myDevTypeVarLocked ? genericProductName : "VEGAMET 362"));
                    returnValues.Add(new KeyValuePair<string, string>("162860", myDevTypeVarLocked ? genericProductName : "VEGAMET 862"));
                    break;
                }

                default:
                {
                    // For any other type, one entry built from the device's own sub device type
                    // and name is returned, and the locked flag is ignored.
                    returnValues.Add(new KeyValuePair<string, string>(arg.Variables.GetVariable("SubDeviceType").ValueStr, arg.Variables.GetVariable("DeviceName").ValueStr));
                    break;
                }
            }

            return returnValues;
        }

        #region 61129 - MetSp  - EventLists

        /// <summary>
        /// Sucht die Parameter-Texte zum hinterlegten Fehler-Text (z.B. f10 Causes, operating conditions, ...) zum Label-Text für Meldungen
        /// </summary>
        /// <param name="variableName">die enthaltene Fehler-Nummer (z.B. Fehler10ErrorCode)</param>
        /// <param name="arg">grundlegende ZALVAREN-Datenobjekte</param>
        /// <param name="textCollectionSelection">Ermittlung der weiteren Label-Texte</param>
        /// <returns>die Parameter-Label-Texte</returns>
        public static List<string> ErrorInfoTextIdListFunction(string variableName, DtmMethodArgument arg, Func<DeviceErrorCode, ErrorTextKontextCollection> textCollectionSelection)
        {
            List<string> retVal = new List<string>();
            // The error code table is loaded from the context on every call.
            DeviceErrorCodes deviceErrorCodes = VariableHandling.LoadDeviceErrorCodes(arg.Context);
            string devErrNoStr = arg.Variables.GetVariable(variableName).ValueStr;
            // The stored error number is a string; Int32.Parse throws FormatException if it is not
            // numeric and ArgumentNullException if it is null.
            DeviceErrorCode deviceErrorCode = deviceErrorCodes.Items.GetItemByErrorCode(Int32.Parse(devErrNoStr));

            // The caller's delegate picks which text collection of the error code is used, so one
            // helper serves several kinds of label lists.
            ErrorTextKontextCollection textCollDetailDescr = textCollectionSelection(deviceErrorCode);
            // A null or empty collection returns null rather than an empty list, so callers must
            // check for null.
            if (textCollDetailDescr != null && textCollDetailDescr.Count > 0)
            {
                foreach (ErrorTextContext errCause in textCollDetailDescr)
                {
                    // Label ids are collected in the collection's enumeration order.
                    retVal.Add(errCause.LabelId);
                }

                return retVal;
            }
            else
            {
                return null;
            }
        }


        #endregion

        #region 61129 MetSp EventList - PlaceHolder-Functions

        /// <summary>
        /// Formatierung für die eingestellte Linearisierungseinheit
        /// </summary>
        /// <param name="arg">Grundlegende ZALVAREN-Datenobjekte.</param>
        /// <returns>Formatierung der Länge-Einheiten</returns>
        [DtmFunction("Formatierung für die eingestellte Linearisierungseinheit")]
        [UsedVariables("LinAssist_VesselTypeUnit")]
        [UsedFunctions("FormatInfo")]
        public int FormatInfoLinAssistVesselTypeUnit(DtmMethodArgument arg)
        {
            // The format is derived from the unit in which vessel dimensions are entered; the
            // constant 3 is passed through to FormatInfo unchanged.
            return this.FormatInfo(arg, arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt, 3);
        }

        #endregion

        #region Next Page Calculations and Dispatching

        /// <summary>
        /// Abfrage auf Stehender u. liegender Tank
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>true: Seite sichtbar</returns>
        [DtmFunction("Abfrage auf Stehender u. liegender Tank")]
        [UsedVariables("LinAssist_VesselType")]
        [UsedFunctions("")]
        public bool CheckNextPageLinAssistStLyTank(DtmMethodArgument arg)
        {
            // Vessel types 1 and 2 are the only ones with an upper-end page.
            if (arg.Variables.GetVariable("LinAssist_VesselType").ValueInt == 1 ||
                arg.Variables.GetVariable("LinAssist_VesselType").ValueInt == 2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Abfrage auf Zusammengesetzter Tank
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>true: Seite sichtbar</returns>
        [DtmFunction("Abfrage auf Zusammengesetzter Tank")]
        [UsedVariables("LinAssist_VesselType")]
        [UsedFunctions("")]
        public bool CheckNextPageLinAssistSegments(DtmMethodArgument arg)
        {
            // Only vessel type 4 uses the segment page; all other types go to the vessel-size
            // page.
            if (arg.Variables.GetVariable("LinAssist_VesselType").ValueInt == 4)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Seite Leerdistanz anzeigen
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>true: Seite sichtbar</returns>
        [DtmFunction("Seite Leerdistanz anzeigen")]
        [UsedVariables("FbSensorType")]
        [UsedFunctions("CheckTankCylLyInclined")]
        public bool CheckNextPageLinAssistCalcEmptyDistance(DtmMethodArgument arg)
        {
            // Every calculation sub-page first requires the calculation linearisation; without it,
            // no calculation sub-page follows.
            if (!this.IsLinAssistCalculation(arg))
            {
                return false;
            }

            // This page is only for tanks that are not inclined horizontal cylinders.
            if (!this.CheckTankCylLyInclined(arg))
            {
                // The sensor type is read from the loop the wizard is working on, not from
                // arg.BlockNo.
                int loopNo = arg.WizardData.MeasurementLoopNo;
                switch (arg.Variables.GetVariable("FbSensorType", "FB", loopNo).ValueInt)
                {
                    case 3:
                    case 4:
                    case 5:
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Seite Stutzenkorrektur anzeigen
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>true: Seite sichtbar</returns>
        [DtmFunction("Seite Stutzenkorrektur anzeigen")]
        [UsedVariables("FbSensorType")]
        [UsedFunctions("CheckTankCylLyInclined")]
        public bool CheckNextPageLinAssistCalcSocketCorrection(DtmMethodArgument arg)
        {
            // Same gate as the empty-distance page, but only sensor type 1 enables this page, so
            // the two never follow together.
            if (!this.IsLinAssistCalculation(arg))
            {
                return false;
            }

            if (!this.CheckTankCylLyInclined(arg))
            {
                int loopNo = arg.WizardData.MeasurementLoopNo;
                switch (arg.Variables.GetVariable("FbSensorType", "FB", loopNo).ValueInt)
                {
                    case 1:
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Seite liegender Rundtank mit Neigungswinkel u. Flex/Puls69 Sensoren anzeigen
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>true: Seite sichtbar</returns>
        [DtmFunction("Seite liegender Rundtank mit Neigungswinkel u. Flex/Puls69 Sensoren anzeigen")]
        [UsedVariables("FbSensorType")]
        [UsedFunctions("CheckTankCylLyInclined")]
        public bool CheckNextPageLinAssistCalcHorizontalTankLevel(DtmMethodArgument arg)
        {
            // Counterpart of the empty-distance page for inclined horizontal cylinders,
            // additionally accepting sensor type 14.
            if (!this.IsLinAssistCalculation(arg))
            {
                return false;
            }

            if (this.CheckTankCylLyInclined(arg))
            {
                int loopNo = arg.WizardData.MeasurementLoopNo;
                switch (arg.Variables.GetVariable("FbSensorType", "FB", loopNo).ValueInt)
                {
                    case 3:
                    case 4:
                    case 5:
                    case 14:
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Seite liegender Rundtank mit Neigungswinkel u. Bar Sensoren anzeigen
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>true: Seite sichtbar</returns>
        [DtmFunction("Seite liegender Rundtank mit Neigungswinkel u. Bar Sensoren anzeigen")]
        [UsedVariables("FbSensorType")]
        [UsedFunctions("CheckTankCylLyInclined")]
        public bool CheckNextPageLinAssistCalcHorizontalTankPressure(DtmMethodArgument arg)
        {
            // Counterpart of the socket-correction page for inclined horizontal cylinders; only
            // sensor type 1 qualifies.
            if (!this.IsLinAssistCalculation(arg))
            {
                return false;
            }

            if (this.CheckTankCylLyInclined(arg))
            {
                int loopNo = arg.WizardData.MeasurementLoopNo;
                switch (arg.Variables.GetVariable("FbSensorType", "FB", loopNo).ValueInt)
                {
                    case 1:
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Liegender Rundtank mit Neigungswinkel
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>gibt true falls Seite sichtbar ist.</returns>
        [DtmFunction("Liegender Rundtank mit Neigungswinkel")]
        [UsedVariables("LinAssist_VesselType,LinAssist_VesselSizeInclinationAngle")]
        [UsedFunctions("")]
        public bool CheckTankCylLyInclined(DtmMethodArgument arg)
        {
            // Vessel type 2 counts as inclined for any non-zero angle, including negative ones;
            // only an angle of exactly 0.0 counts as not inclined.
            if (arg.Variables.GetVariable("LinAssist_VesselType").ValueInt == 2 &&
                arg.Variables.GetVariable("LinAssist_VesselSizeInclinationAngle").ValueDbl != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Abgleich ermitteln aus: Abmessungen (ISO-Standard)
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>gibt true falls Seite sichtbar ist.</returns>
        [DtmFunction("Abgleich ermitteln aus: Abmessungen (ISO-Standard)")]
        [UsedVariables("LinAssist_Flow_OpenChannelTypeGroup")]
        [UsedFunctions("")]
        public bool CheckNextPageLinAssistFlowMcert(DtmMethodArgument arg)
        {
            // Group 2 is the group whose entries LinAssistFlowOpenChannelTypeList fills with ids
            // 241–246.
            return arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt == 2;
        }

        /// <summary>
        /// Abgleich ermitteln aus: Abmessungen (ISO-Standard)
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>gibt true falls Seite sichtbar ist.</returns>
        [DtmFunction("Abgleich ermitteln aus: Abmessungen (ISO-Standard)")]
        [UsedVariables("LinAssist_Flow_OpenChannelTypeGroup")]
        [UsedFunctions("")]
        public bool CheckNextPageLinAssistFlowFormula(DtmMethodArgument arg)
        {
            // Group 3 is the group offering only id 10, which is dropped for sensor type 6 in the
            // channel type list.
            return arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt == 3;
        }

        /// <summary>
        /// Abgleich ermitteln aus: Abmessungen (ISO-Standard)
        /// </summary>
        /// <param name="arg">Grundlegende Schnittstellenobjekte</param>
        /// <returns>gibt true falls Seite sichtbar ist.</returns>
        [DtmFunction("Abgleich ermitteln aus: Abmessungen (ISO-Standard)")]
        [UsedVariables("LinAssist_Flow_OpenChannelTypeGroup")]
        [UsedFunctions("")]
        public bool CheckNextPageLinAssistFlowIsco(DtmMethodArgument arg)
        {
            // Group 4 is the group offering only id 9, which is likewise dropped for sensor type
            // 6.
            return arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt == 4;
        }

        #endregion
    }
}
