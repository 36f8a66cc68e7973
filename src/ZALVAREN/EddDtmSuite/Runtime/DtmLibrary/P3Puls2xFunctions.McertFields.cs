/*
 * Drives a linearisation wizard and its flow-measurement pages. LinAssistBranchAction decides,
 * from the current page name and a candidate next page, whether that page is entered, and
 * delegates to small predicates that read integer wizard variables such as LinAssist_LinSelection
 * and LinAssist_Flow_OpenChannelTypeGroup. Another group of methods builds labels and visibility
 * flags for open-channel dimension fields by looking up a parameter list keyed on
 * LinAssist_Flow_OpenChannelType and the unit text of DeviceUnits_PhysicalValueUnit. All state is
 * shared through arg.Variables, so PreEditLinAssistFlowLinType, which rewrites the open-channel
 * type from the chosen group, changes what the header, label, visibility and fixed-curve checks
 * return afterwards. PostEditScalingUnit rescales stored scaling limits when their unit changes,
 * and the SDI-12 methods choose between two designs from bus type and firmware version.
 */
using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// P3.Puls2x-Funktionen zur Verwendung bei der Programmierung der EDDs in DD-EditWin
    /// </summary>
    public partial class P3Puls2xFunctions : P3FmcwFunctions
    {
        /// <summary>
        /// Funktion die bestimmt, welche nächste Assistentenseite betreten wird.
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>true oder false</returns>
        [DtmFunctionAttribute("Funktion die bestimmt, welche nächste Assistentenseite betreten wird.")]
        [UsedVariables("")]
        [UsedFunctions("IsDistanceUnit, IsLinAssistFlow, IsLinAssistCalculation, IsLinAssistFlow, CheckNextPageLinAssistSegments, CheckNextPageLinAssistStLyTank, CheckNextPageLinAssistCalcEmptyDistance, CheckNextPageLinAssistCalcSocketCorrection, CheckNextPageLinAssistCalcHorizontalTankLevel, CheckNextPageLinAssistCalcHorizontalTankPressure, CheckNextPageLinAssistFlowMcert, CheckNextPageLinAssistFlowFormula, CheckNextPageLinAssistFlowIsco")]
        public override bool LinAssistBranchAction( DtmMethodArgument arg )
        {
            // result stays false unless a branch below matches both the current page and the
            // candidate, so any page pair not listed in the switch, and any unknown page name, is
            // answered with false and that page is not entered.
            bool result = false;

            // Name identifies the wizard page being left and ValueToCheck the candidate page; both
            // are compared with string literals using C# string equality, which is ordinal and
            // case-sensitive, so a candidate differing only in case falls through to false.
            switch( arg.WizardData.Name )
            {
                // From the selection page each candidate maps to one LinAssist_LinSelection test:
                // 4 opens the flow-type page, 3 the import table, 2 the gauge mode page, and 1 or
                // 4 the scaling page; the calculation branch uses IsLinAssistCalculation. Example:
                // with LinAssist_LinSelection = 2 only LinAssist_Gauge_Mode answers true among
                // these candidates.
                case "LinAssist_LinSelection":
                    // The else-if chain stops at the first literal equal to ValueToCheck; because
                    // all literals differ, at most one predicate is evaluated per call.
                    if ("LinAssist_Flow_LinType" == arg.ValueToCheck)
                            result = IsLinAssistFlow(arg);
                    else if ("LinAssist_Calc_VesselType" == arg.ValueToCheck)
                            result = IsLinAssistCalculation(arg);
                    else if ("LinAssist_Import_Table" == arg.ValueToCheck)
                            result = IsLinAssistImport(arg);
                    else if ("LinAssist_Gauge_Mode" == arg.ValueToCheck)
                            result = IsLinAssistGaugingLitres(arg);
                    else if ("LinAssist_Scaling" == arg.ValueToCheck)
                            result = IsLinAssistBearingTable(arg) || IsLinAssistQhTable(arg);
                    break;

                // The two candidates here are complementary: both call
                // CheckNextPageLinAssistSegments and one negates the result, so for the same
                // variable values exactly one of LinAssist_Calc_Segment and
                // LinAssist_Calc_VesselSize answers true.
                case "LinAssist_Calc_VesselType":
                    // LinVesselType == Segmente
                    if( "LinAssist_Calc_Segment" == arg.ValueToCheck )
                        result = CheckNextPageLinAssistSegments( arg );

                    // LinVesselType == horizontale Segmente
                    if( "LinAssist_Calc_VesselSize" == arg.ValueToCheck )
                        result = !CheckNextPageLinAssistSegments( arg );
                    break;

                // From the vessel-size page the upper-end page depends on
                // CheckNextPageLinAssistStLyTank, while LinAssist_FadingOut is always allowed, so
                // the fading-out page stays reachable whatever the tank check returns.
                case "LinAssist_Calc_VesselSize":
                    // LinVesselType == Segmente
                    if( "LinAssist_Calc_UpperEnd" == arg.ValueToCheck )
                        result = CheckNextPageLinAssistStLyTank( arg );

                    // Ansatzlänge
                    if( "LinAssist_FadingOut" == arg.ValueToCheck )
                        result = true;
                    break;

                // Fadenlänge
                case "LinAssist_FadingOut":
                    // Leermaß
                    if( "LinAssist_Calc_EmptyDistance" == arg.ValueToCheck )
                        result = CheckNextPageLinAssistCalcEmptyDistance( arg );

                    // horizontaler Tank Pegel
                    if( "LinAssist_Calc_HorizontalTankLevel" == arg.ValueToCheck )
                        result = CheckNextPageLinAssistCalcHorizontalTankLevel( arg );
                    break;

                // From the flow-type page LinAssist_Scaling is entered only when the open-channel
                // group is 5 (see CheckNextPageLinAssistFlowScaling); LinAssist_Flow_Adjustment is
                // always allowed, so it serves as the path for every other group.
                case "LinAssist_Flow_LinType":
                    // bekannte Gerinne
                    if( "LinAssist_Scaling" == arg.ValueToCheck )
                        result = CheckNextPageLinAssistFlowScaling( arg );

                    // bekanntes Gerinne
                    if( "LinAssist_Flow_Adjustment" == arg.ValueToCheck)
                        result = true;
                    break;

                // On the adjustment page the group value picks one of the dimension, formula or
                // Isco pages (groups 2, 3 and 4), the candidate "Scaling" depends on the
                // open-channel type via CheckNextPageLinAssistFlowFixedCurve, and SummaryAssist is
                // always allowed. Example: group 3 makes LinAssist_Flow_Formula true while
                // LinAssist_Flow_Mcert and LinAssist_Flow_Isco stay false.
                case "LinAssist_Flow_Adjustment":
                    // Abgleich über Abmessungen (ISO-Standard)
                    if( "LinAssist_Flow_Mcert" == arg.ValueToCheck )
                        result = CheckNextPageLinAssistFlowMcert( arg );

                    // Abgleich über frei veränderbare Formel
                    if( "LinAssist_Flow_Formula" == arg.ValueToCheck )
                        result = CheckNextPageLinAssistFlowFormula( arg );

                    // Abgleich über Parshallgerinne
                    if( "LinAssist_Flow_Isco" == arg.ValueToCheck )
                        result = CheckNextPageLinAssistFlowIsco( arg );

                    // feststehende Kurven
                    if( "Scaling" == arg.ValueToCheck )
                        result = CheckNextPageLinAssistFlowFixedCurve( arg );

                    // Q/h Tabelle
                    if("SummaryAssist" == arg.ValueToCheck)
                        result = true;
                    break;

                // The gauge mode page branches on its own variable: 0 opens LinAssist_Scaling, 1
                // opens LinAssist_Gauge_Table, and any other value leaves both candidates false,
                // so only SummaryAssist-free navigation through these two pages is possible for
                // modes 0 and 1.
                case "LinAssist_Gauge_Mode":
                   // Auslitern alt
                    if("LinAssist_Scaling" == arg.ValueToCheck)
                        result = 0 == arg.Variables.GetVariable( "LinAssist_Gauge_Mode" ).ValueInt;

                    // Auslitern Sollstand
                    if ("LinAssist_Gauge_Table" == arg.ValueToCheck)
                        result = 1 == arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt;
                    break;

                // From the empty-distance page the gauge table is reachable only when
                // LinAssist_LinSelection is 2, while SummaryAssist is always reachable, which lets
                // the wizard skip straight to the summary for the other selections.
                case "LinAssist_EmptyDistance":
                    // springe direkt zur Auslitertabelle
                    if ("LinAssist_Gauge_Table" == arg.ValueToCheck)
                        result = IsLinAssistGaugingLitres(arg);

                    // springe direkt zur Zusammenfassung
                    if ("SummaryAssist" == arg.ValueToCheck)
                        result = true; 
                break;

                // The Q/h and bearing table checks are mutually exclusive on
                // LinAssist_LinSelection (4 versus 1), so at most one table page is offered;
                // LinAssist_EmptyDistance is always allowed from the scaling page.
                case "LinAssist_Scaling":
                    // Q/h Tabelle
                    if("LinAssist_Qh_Table" == arg.ValueToCheck)
                        result = IsLinAssistQhTable(arg);

                    // Peiltabelle
                    else if("LinAssist_Bearing_Table" == arg.ValueToCheck)
                        result = IsLinAssistBearingTable(arg);

                    // springe direkt zur Zusammenfassung
                    if ("LinAssist_EmptyDistance" == arg.ValueToCheck)
                        result = true; 
                break;
            }
            return result;
        }

        /// <summary>
        /// Prüft, ob LinAssist_Flow_OpenChannelTypeGroup 2 ist (Abgleich über ISO-Standard)
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>true oder false</returns>
        [DtmFunctionAttribute("Abgleich ermitteln aus: Abmessungen (ISO-Standard)")]
        [UsedVariables("LinAssist_Flow_OpenChannelTypeGroup")]
        [UsedFunctions("")]
        public bool CheckNextPageLinAssistFlowMcert( DtmMethodArgument arg )
        {
            // True only for group 2; groups 3, 4 and 5 are tested by the sibling checks below, so
            // for any one group value at most one of these page checks answers true.
            return 2 == arg.Variables.GetVariable( "LinAssist_Flow_OpenChannelTypeGroup" ).ValueInt;
        }

        /// <summary>
        /// Prüft, ob LinAssist_Flow_OpenChannelTypeGroup 3 ist (Abgleich über frei definierte Formel)
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>true oder false</returns>
        [DtmFunctionAttribute("Abgleich ermitteln aus: Abmessungen (ISO-Standard)")]
        [UsedVariables("LinAssist_Flow_OpenChannelTypeGroup")]
        [UsedFunctions("")]
        public bool CheckNextPageLinAssistFlowFormula( DtmMethodArgument arg )
        {
            // True only for group 3; PreEditLinAssistFlowLinType pins the open-channel type to 10
            // for this group, so the formula page always sees that type.
            return 3 == arg.Variables.GetVariable( "LinAssist_Flow_OpenChannelTypeGroup" ).ValueInt;
        }

        /// <summary>
        /// Prüft, ob LinAssist_Flow_OpenChannelTypeGroup 4 ist (Isco-Gerinne)
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>true oder false</returns>
        [DtmFunctionAttribute("Abgleich ermitteln aus: Abmessungen (ISO-Standard)")]
        [UsedVariables("LinAssist_Flow_OpenChannelTypeGroup")]
        [UsedFunctions("")]
        public bool CheckNextPageLinAssistFlowIsco( DtmMethodArgument arg )
        {
            // True only for group 4; for this group PreEditLinAssistFlowLinType pins the type to 9
            // and also sets LinAssist_Flow_IscoFlowUnit before the page is shown.
            return 4 == arg.Variables.GetVariable( "LinAssist_Flow_OpenChannelTypeGroup" ).ValueInt;
        }

        /// <summary>
        /// CheckNextPageLinAssistFlowFixedCurve
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>true oder false</returns>
        [DtmFunctionAttribute("Bei festen Kurven auf Seite Skalierung wechseln")]
        [UsedVariables("LinAssist_Flow_OpenChannelTypeGroup")]
        [UsedFunctions("")]
        public bool CheckNextPageLinAssistFlowFixedCurve(DtmMethodArgument arg)
        {
            // Decides on the open-channel type itself; the accepted values 3, 5, 6 and 8 are the
            // same set that PreEditLinAssistFlowLinType keeps for group 1, so after that pre-edit
            // any group-1 selection passes here. Example: type 6 returns true, type 241 returns
            // false.
            switch (arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt)
            {
                case 3:
                case 5:
                case 6:
                case 8:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// CheckNextPageLinAssistFlowScaling
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>true oder false</returns>
        [DtmFunctionAttribute("Bei der Q/h-Tabelle wird Skalierung auswählen")]
        [UsedVariables("LinAssist_Flow_OpenChannelTypeGroup")]
        [UsedFunctions("")]
        public bool CheckNextPageLinAssistFlowScaling(DtmMethodArgument arg)
        {
            // Group 5 is the only group routed from the flow-type page to scaling;
            // PreEditLinAssistFlowLinType pins the open-channel type to 11 for the same group.
            return 5 == arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt;
        }

        /// <summary>
        /// LinAssistCalcAdjustmentUnitNote
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>string</returns>
        [DtmFunctionAttribute("Note mit aktueller Einheit anzeigen ")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("")]
        public string LinAssistCalcAdjustmentUnitNote(DtmMethodArgument arg)
        {
            // The unit table is chosen by the string "HART" here, unlike the label methods that
            // use the context's UnitTableSelection, so the stored unit code is resolved against
            // that table whatever table the device context selects.
            UnitList ul = new UnitList("HART");
               
            string unit = ul.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);

            // The resolved unit text is passed as the argument of the dictionary text
            // Staff_sId_150113_080544, so the note follows the currently stored physical-value
            // unit each time it is evaluated.
            return arg.Dictionary.Text("Staff_sId_150113_080544", unit);
        }

        /// <summary>
        /// GetFbUnitSel
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>int</returns>
        [DtmFunctionAttribute("Aktuelle Abgleicheinheit ermitteln")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("")]
        public int GetFbUnitSel( DtmMethodArgument arg )
        {
            // Returns the raw stored unit code, not its text; callers that need a display string
            // must resolve it through UnitList as the label methods do.
            return arg.Variables.GetVariable( "DeviceUnits_PhysicalValueUnit" ).ValueInt;
        }

        /// <summary>
        /// FlowMcertApproachWidthLabel
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>string</returns>
        [DtmFunctionAttribute("Label-Id für Parameter FlowMcertApproachWidth ermitteln")]
        [UsedVariables(@"LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions(@"GetFbUnitSel,McertDefinitions.GetParameterList")]
        public string FlowMcertApproachWidthLabel(DtmMethodArgument arg)
        {
            // Builds the field label in three steps: the open-channel type and the unit text,
            // resolved through the context's unit table, select a parameter list; the list is
            // searched linearly for the entry named ApproachWidth; the match's dictionary label
            // gets its ShortSign appended in parentheses. Example: a ShortSign of "b" yields
            // "<label> (b)". Without a match the result is the empty string, which is
            // distinguishable from a found label because that always contains " (".
            Int32 fbMessbereich = arg.Variables.GetVariable(@"LinAssist_Flow_OpenChannelType").ValueInt;

            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string fbUnitSel = ul.Unit(arg.Variables.GetVariable(@"DeviceUnits_PhysicalValueUnit").ValueInt);

            // The unit text is passed to the lookup together with the type, so both variables must
            // already hold their final values when the label is rebuilt.
            McertParameter[] mcertParameter = McertDefinitions.GetParameterList(fbMessbereich, fbUnitSel);

            // The first entry whose Name matches wins; any later entry with the same name is never
            // reached.
            for (int i = 0; i < mcertParameter.Length; i++)
            {
                if (mcertParameter[i].Name == "ApproachWidth")
                {
                    return arg.Dictionary.Text(mcertParameter[i].LabelId) + string.Format(" ({0})", mcertParameter[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// FlowMcertCrestHeightLabel
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>string</returns>
        [DtmFunctionAttribute("Label-Id für Parameter FlowMcertCrestHeight ermitteln")]
        [UsedVariables(@"LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions(@"McertDefinitions.GetParameterList")]
        public string FlowMcertCrestHeightLabel(DtmMethodArgument arg)
        {
            // Same lookup as the approach-width label, searched for the name CrestHeight; only the
            // searched name differs between these label methods, so a change to the lookup must be
            // repeated in each of them.
            Int32 fbMessbereich = arg.Variables.GetVariable(@"LinAssist_Flow_OpenChannelType").ValueInt;

            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string fbUnitSel = ul.Unit(arg.Variables.GetVariable(@"DeviceUnits_PhysicalValueUnit").ValueInt);

            McertParameter[] mcertParameter = McertDefinitions.GetParameterList(fbMessbereich, fbUnitSel);

            for (int i = 0; i < mcertParameter.Length; i++)
            {
                if (mcertParameter[i].Name == "CrestHeight")
                {
                    return arg.Dictionary.Text(mcertParameter[i].LabelId) + string.Format(" ({0})", mcertParameter[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// FlowMcertCrestLengthLabel
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>string</returns>
        [DtmFunctionAttribute("Label-Id für Parameter FlowMcertCrestLength ermitteln")]
        [UsedVariables(@"LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions(@"McertDefinitions.GetParameterList")]
        public string FlowMcertCrestLengthLabel(DtmMethodArgument arg)
        {
            // Same lookup keyed on CrestLength; the open-channel type read first selects which
            // parameters exist at all, so a type without this entry yields the empty label.
            Int32 fbMessbereich = arg.Variables.GetVariable(@"LinAssist_Flow_OpenChannelType").ValueInt;

            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string fbUnitSel = ul.Unit(arg.Variables.GetVariable(@"DeviceUnits_PhysicalValueUnit").ValueInt);

            McertParameter[] mcertParameter = McertDefinitions.GetParameterList(fbMessbereich, fbUnitSel);

            for (int i = 0; i < mcertParameter.Length; i++)
            {
                if (mcertParameter[i].Name == "CrestLength")
                {
                    return arg.Dictionary.Text(mcertParameter[i].LabelId) + string.Format(" ({0})", mcertParameter[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// FlowMcertCrestWidthLabel
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>string</returns>
        [DtmFunctionAttribute("Label-Id für Parameter FlowMcertCrestWidth ermitteln")]
        [UsedVariables(@"LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions(@"McertDefinitions.GetParameterList")]
        public string FlowMcertCrestWidthLabel(DtmMethodArgument arg)
        {
            // Same lookup keyed on CrestWidth; the unit table comes from
            // arg.Context.TypeData.UnitTableSelection, so the same unit code can resolve to
            // different unit text for different device contexts.
            Int32 fbMessbereich = arg.Variables.GetVariable(@"LinAssist_Flow_OpenChannelType").ValueInt;

            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string fbUnitSel = ul.Unit(arg.Variables.GetVariable(@"DeviceUnits_PhysicalValueUnit").ValueInt);

            McertParameter[] mcertParameter = McertDefinitions.GetParameterList(fbMessbereich, fbUnitSel);

            for (int i = 0; i < mcertParameter.Length; i++)
            {
                if (mcertParameter[i].Name == "CrestWidth")
                {
                    return arg.Dictionary.Text(mcertParameter[i].LabelId) + string.Format(" ({0})", mcertParameter[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// FlowMcertHumpHeightLabel
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>string</returns>
        [DtmFunctionAttribute("Label-Id für Parameter FlowMcertHumpHeight ermitteln")]
        [UsedVariables(@"LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions(@"McertDefinitions.GetParameterList")]
        public string FlowMcertHumpHeightLabel(DtmMethodArgument arg)
        {
            // Same lookup keyed on HumpHeight; the label text comes from arg.Dictionary.Text with
            // the entry's LabelId, so it follows the dictionary's language while the short sign is
            // appended unchanged.
            Int32 fbMessbereich = arg.Variables.GetVariable(@"LinAssist_Flow_OpenChannelType").ValueInt;

            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string fbUnitSel = ul.Unit(arg.Variables.GetVariable(@"DeviceUnits_PhysicalValueUnit").ValueInt);

            McertParameter[] mcertParameter = McertDefinitions.GetParameterList(fbMessbereich, fbUnitSel);

            for (int i = 0; i < mcertParameter.Length; i++)
            {
                if (mcertParameter[i].Name == "HumpHeight")
                {
                    return arg.Dictionary.Text(mcertParameter[i].LabelId) + string.Format(" ({0})", mcertParameter[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// FlowMcertNotchAngleLabel
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>string</returns>
        [DtmFunctionAttribute("Label-Id für Parameter FlowMcertNotchAngle ermitteln")]
        [UsedVariables(@"LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions(@"McertDefinitions.GetParameterList")]
        public string FlowMcertNotchAngleLabel(DtmMethodArgument arg)
        {
            // Same lookup keyed on NotchAngle; string.Format renders a null ShortSign as an empty
            // string, so such an entry would give "<label> ()" rather than the empty result used
            // for a missing entry.
            Int32 fbMessbereich = arg.Variables.GetVariable(@"LinAssist_Flow_OpenChannelType").ValueInt;

            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string fbUnitSel = ul.Unit(arg.Variables.GetVariable(@"DeviceUnits_PhysicalValueUnit").ValueInt);

            McertParameter[] mcertParameter = McertDefinitions.GetParameterList(fbMessbereich, fbUnitSel);

            for (int i = 0; i < mcertParameter.Length; i++)
            {
                if (mcertParameter[i].Name == "NotchAngle")
                {
                    return arg.Dictionary.Text(mcertParameter[i].LabelId) + string.Format(" ({0})", mcertParameter[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// FlowMcertSlopeLabel
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>string</returns>
        [DtmFunctionAttribute("Label-Id für Parameter FlowMcertSlope ermitteln")]
        [UsedVariables(@"LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions(@"McertDefinitions.GetParameterList")]
        public string FlowMcertSlopeLabel(DtmMethodArgument arg)
        {
            // Same lookup keyed on Slope; the result is recomputed from the variables on every
            // call, so no cached label survives a change of type or unit.
            Int32 fbMessbereich = arg.Variables.GetVariable(@"LinAssist_Flow_OpenChannelType").ValueInt;

           UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string fbUnitSel = ul.Unit(arg.Variables.GetVariable(@"DeviceUnits_PhysicalValueUnit").ValueInt);

            McertParameter[] mcertParameter = McertDefinitions.GetParameterList(fbMessbereich, fbUnitSel);

            for (int i = 0; i < mcertParameter.Length; i++)
            {
                if (mcertParameter[i].Name == "Slope")
                {
                    return arg.Dictionary.Text(mcertParameter[i].LabelId) + string.Format(" ({0})", mcertParameter[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// FlowMcertThroatLengthLabel
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>string</returns>
        [DtmFunctionAttribute("Label-Id für Parameter FlowMcertThroatLength ermitteln")]
        [UsedVariables(@"LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions(@"McertDefinitions.GetParameterList")]
        public string FlowMcertThroatLengthLabel(DtmMethodArgument arg)
        {
            // Same lookup keyed on ThroatLength; an empty parameter list skips the loop and
            // returns the empty string.
            Int32 fbMessbereich = arg.Variables.GetVariable(@"LinAssist_Flow_OpenChannelType").ValueInt;

            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string fbUnitSel = ul.Unit(arg.Variables.GetVariable(@"DeviceUnits_PhysicalValueUnit").ValueInt);

            McertParameter[] mcertParameter = McertDefinitions.GetParameterList(fbMessbereich, fbUnitSel);

            for (int i = 0; i < mcertParameter.Length; i++)
            {
                if (mcertParameter[i].Name == "ThroatLength")
                {
                    return arg.Dictionary.Text(mcertParameter[i].LabelId) + string.Format(" ({0})", mcertParameter[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// FlowMcertThroatWidthLabel
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>string</returns>
        [DtmFunctionAttribute("Label-Id für Parameter FlowMcertThroatWidth ermitteln")]
        [UsedVariables(@"LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions(@"McertDefinitions.GetParameterList")]
        public string FlowMcertThroatWidthLabel(DtmMethodArgument arg)
        {
            // Same lookup keyed on ThroatWidth; this is the last of the label methods, each paired
            // with a visibility method below that performs the same search.
            Int32 fbMessbereich = arg.Variables.GetVariable(@"LinAssist_Flow_OpenChannelType").ValueInt;

            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string fbUnitSel = ul.Unit(arg.Variables.GetVariable(@"DeviceUnits_PhysicalValueUnit").ValueInt);

            McertParameter[] mcertParameter = McertDefinitions.GetParameterList(fbMessbereich, fbUnitSel);

            for (int i = 0; i < mcertParameter.Length; i++)
            {
                if (mcertParameter[i].Name == "ThroatWidth")
                {
                    return arg.Dictionary.Text(mcertParameter[i].LabelId) + string.Format(" ({0})", mcertParameter[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// LinAssistFlowMcertHeaderInfoId
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>string</returns>
        [DtmFunctionAttribute("Je nach Linearisierungstyp die HeaderInfoId anpassen")]
        [UsedVariables("LinAssist_Flow_OpenChannelType")]
        [UsedFunctions("McertDefinitions.GetHeaderTextId")]
        public string LinAssistFlowMcertHeaderInfoId( DtmMethodArgument arg )
        {
            // The header text id depends only on the open-channel type; the unit does not
            // influence it, unlike the label and visibility lookups.
            int linType = arg.Variables.GetVariable( "LinAssist_Flow_OpenChannelType" ).ValueInt;

            return McertDefinitions.GetHeaderTextId( linType );
        }

        /// <summary>
        /// LinAssistFlowOpenChannelTypeEnabled
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>bool</returns>
        [DtmFunctionAttribute("Vorauswahl der bekannten Behältermaße")]
        [UsedVariables("LinAssist_VesselType")]
        [UsedFunctions("")]
        public bool LinAssistFlowOpenChannelTypeEnabled( DtmMethodArgument arg )
        {
            bool enabled = false;

            SelectionList sl = new SelectionList();

            // Enabled only for groups 1 and 2, the two groups for which
            // PreEditLinAssistFlowLinType keeps more than one possible type (3, 5, 6 or 8, and 241
            // to 246); groups 3, 4 and 5 are pinned to a single type each, and any other group
            // value returns false.
            switch( arg.Variables.GetVariable( "LinAssist_Flow_OpenChannelTypeGroup" ).ValueInt )
            {
                case 1:
                case 2:
                    enabled = true;
                    break;
                default:
                    enabled = false;
                    break;
            }

            return enabled;
        }

        /// <summary>
        /// PostEditScalingUnit
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        [DtmFunctionAttribute("Bei ändern der Einheit Skalierungswerte anpassen")]
        [UsedVariables(@"Level_Scaling_ScalingUnit,Level_Scaling_MinScaledValue,Level_Scaling_MaxScaledValue")]
        [UsedFunctions("")]
        public void PostEditScalingUnit(DtmMethodArgument arg)
        {
            // Rescaling runs only in assistant mode; outside it the limits keep their numbers even
            // when the scaling unit changes.
            if (arg.AssistantMode)
            {
                // Wert vorher
                int unitOldCode = int.Parse(arg.PostEditOldValue);
                // aktueller Wert
                int unitNewCode = arg.Variables.GetVariable(@"Level_Scaling_ScalingUnit").ValueInt;

                // PostEditOldValue holds the unit code from before the edit as text and is parsed
                // with int.Parse, which throws on non-numeric text; equal old and new codes return
                // early so an unchanged unit never triggers a conversion.
                if (unitOldCode == unitNewCode)
                    return;

		        // Both the old and the new code are interpreted in the HART unit table,
		        // independent of the context's table selection.
		        UnitList ul = new UnitList(UnitList.Table.HART);

		        // Each limit is read before it is overwritten and converted from the old to the
		        // new unit, then written with SetOfflineValue. Example: if ConvertUnit maps 1000
		        // of the old unit to 1 of the new one, a minimum of 2000 is written back as 2.
		        double minValue = arg.Variables.GetVariable("Level_Scaling_MinScaledValue").ValueDbl;
		        arg.Variables.GetVariable("Level_Scaling_MinScaledValue").SetOfflineValue(ul.ConvertUnit(minValue, unitOldCode, unitNewCode));

		        // The maximum goes through the same conversion separately; because the minimum is
		        // written first, an exception in this step leaves the minimum already converted.
		        double maxValue = arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").ValueDbl;
		        arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").SetOfflineValue(ul.ConvertUnit(maxValue, unitOldCode, unitNewCode));
            }
        }

        /// <summary>
        /// IsLinAssistFlow
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        [DtmFunctionAttribute("Linearisierungsassistent Durchfluss ausgewählt")]
        [UsedVariables("")]
        [UsedFunctions("LinAssist_LinSelection")]
        public bool IsLinAssistFlow(DtmMethodArgument arg)
        {
            // LinAssist_LinSelection value 4 selects the flow branch; IsLinAssistQhTable tests the
            // same value, so these two predicates answer alike for every selection.
            return arg.Variables.GetVariable(@"LinAssist_LinSelection").ValueInt == 4;
        }

        /// <summary>
        /// IsLinAssistImport
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        [DtmFunctionAttribute("Linearisierungsassistent Tabelle importieren ausgewählt")]
        [UsedVariables("")]
        [UsedFunctions("LinAssist_LinSelection")]
        public override bool IsLinAssistImport(DtmMethodArgument arg)
        {
            // Value 3 selects the import branch; this override replaces the base class's test with
            // this selection coding (1 bearing table, 2 gauging, 3 import, 4 flow).
            return arg.Variables.GetVariable(@"LinAssist_LinSelection").ValueInt == 3;
        }

        /// <summary>
        /// IsLinAssistGaugingLitres
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        [DtmFunctionAttribute("Linearisierungsassistent Auslitern ausgewählt")]
        [UsedVariables("")]
        [UsedFunctions("LinAssist_LinSelection")]
        public override bool IsLinAssistGaugingLitres(DtmMethodArgument arg)
        {
            // Value 2 selects gauging; besides the selection page, this test also gates the jump
            // from LinAssist_EmptyDistance to the gauge table.
            return arg.Variables.GetVariable(@"LinAssist_LinSelection").ValueInt == 2;
        }

        /// <summary>
        /// IsLinAssistBearingTable
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        [DtmFunctionAttribute("Linearisierungsassistent Peiltabelle ausgewählt")]
        [UsedVariables("")]
        [UsedFunctions("LinAssist_LinSelection")]
        public bool IsLinAssistBearingTable(DtmMethodArgument arg)
        {
            // Value 1 selects the bearing table; together with the Q/h test it decides whether the
            // scaling page is offered from the selection page.
            return arg.Variables.GetVariable(@"LinAssist_LinSelection").ValueInt == 1;
        }

        /// <summary>
        /// IsLinAssistQhTable
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        [DtmFunctionAttribute("Linearisierungsassistent Durchflussmessung mit Q/h-Tabelle")]
        [UsedVariables("")]
        [UsedFunctions("LinAssist_LinSelection")]
        public bool IsLinAssistQhTable(DtmMethodArgument arg)
        {
            // Value 4 selects the Q/h table; on the scaling page this test runs first, and the
            // bearing test only when the candidate is the bearing table page.
            return arg.Variables.GetVariable(@"LinAssist_LinSelection").ValueInt == 4;
        }

        /// <summary>
        /// FlowMcertApproachWidthVisible
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>bool</returns>
        [DtmFunctionAttribute("Sichtbarkeit für FlowMcertApproachWidth ermitteln")]
        [UsedVariables(@"LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions(@"McertDefinitions.GetParameterList")]
        public bool FlowMcertApproachWidthVisible(DtmMethodArgument arg)
        {
            // Runs the same lookup as FlowMcertApproachWidthLabel but only reports whether an
            // entry named ApproachWidth exists; for equal variable values a true here pairs with a
            // non-empty label there.
            Int32 fbMessbereich = arg.Variables.GetVariable(@"LinAssist_Flow_OpenChannelType").ValueInt;

            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string fbUnitSel = ul.Unit(arg.Variables.GetVariable(@"DeviceUnits_PhysicalValueUnit").ValueInt);

            McertParameter[] mcertParameter = McertDefinitions.GetParameterList(fbMessbereich, fbUnitSel);

            for (int i = 0; i < mcertParameter.Length; i++)
            {
                if (mcertParameter[i].Name == "ApproachWidth")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// FlowMcertCrestHeightVisible
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>bool</returns>
        [DtmFunctionAttribute("Sichtbarkeit für FlowMcertCrestHeight ermitteln")]
        [UsedVariables(@"LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions(@"McertDefinitions.GetParameterList")]
        public bool FlowMcertCrestHeightVisible(DtmMethodArgument arg)
        {
            // Visibility of CrestHeight follows the presence of that name in the parameter list
            // for the current type and unit text; an empty list hides the field.
            Int32 fbMessbereich = arg.Variables.GetVariable(@"LinAssist_Flow_OpenChannelType").ValueInt;

            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string fbUnitSel = ul.Unit(arg.Variables.GetVariable(@"DeviceUnits_PhysicalValueUnit").ValueInt);

            McertParameter[] mcertParameter = McertDefinitions.GetParameterList(fbMessbereich, fbUnitSel);

            for (int i = 0; i < mcertParameter.Length; i++)
            {
                if (mcertParameter[i].Name == "CrestHeight")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// FlowMcertCrestLengthVisible
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>bool</returns>
        [DtmFunctionAttribute("Sichtbarkeit für FlowMcertCrestLength ermitteln")]
        [UsedVariables(@"LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions(@"McertDefinitions.GetParameterList")]
        public bool FlowMcertCrestLengthVisible(DtmMethodArgument arg)
        {
            // Visibility of CrestLength by the same search; the loop returns at the first match,
            // so duplicates do not matter.
            Int32 fbMessbereich = arg.Variables.GetVariable(@"LinAssist_Flow_OpenChannelType").ValueInt;

            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string fbUnitSel = ul.Unit(arg.Variables.GetVariable(@"DeviceUnits_PhysicalValueUnit").ValueInt);

            McertParameter[] mcertParameter = McertDefinitions.GetParameterList(fbMessbereich, fbUnitSel);

            for (int i = 0; i < mcertParameter.Length; i++)
            {
                if (mcertParameter[i].Name == "CrestLength")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// FlowMcertCrestWidthVisible
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>bool</returns>
        [DtmFunctionAttribute("Sichtbarkeit für FlowMcertCrestWidth ermitteln")]
        [UsedVariables(@"LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions(@"McertDefinitions.GetParameterList")]
        public bool FlowMcertCrestWidthVisible(DtmMethodArgument arg)
        {
            // Visibility of CrestWidth by the same search; because the unit text is part of the
            // lookup, a unit change re-evaluates which fields are shown.
            Int32 fbMessbereich = arg.Variables.GetVariable(@"LinAssist_Flow_OpenChannelType").ValueInt;

            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string fbUnitSel = ul.Unit(arg.Variables.GetVariable(@"DeviceUnits_PhysicalValueUnit").ValueInt);

            McertParameter[] mcertParameter = McertDefinitions.GetParameterList(fbMessbereich, fbUnitSel);

            for (int i = 0; i < mcertParameter.Length; i++)
            {
                if (mcertParameter[i].Name == "CrestWidth")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// FlowMcertHumpHeightVisible
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>bool</returns>
        [DtmFunctionAttribute("Sichtbarkeit für FlowMcertHumpHeight ermitteln")]
        [UsedVariables(@"LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions(@"McertDefinitions.GetParameterList")]
        public bool FlowMcertHumpHeightVisible(DtmMethodArgument arg)
        {
            // Visibility of HumpHeight by the same search, keyed on the open-channel type that
            // PreEditLinAssistFlowLinType may have rewritten.
            Int32 fbMessbereich = arg.Variables.GetVariable(@"LinAssist_Flow_OpenChannelType").ValueInt;

            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string fbUnitSel = ul.Unit(arg.Variables.GetVariable(@"DeviceUnits_PhysicalValueUnit").ValueInt);

            McertParameter[] mcertParameter = McertDefinitions.GetParameterList(fbMessbereich, fbUnitSel);

            for (int i = 0; i < mcertParameter.Length; i++)
            {
                if (mcertParameter[i].Name == "HumpHeight")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// FlowMcertNotchAngleVisible
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>bool</returns>
        [DtmFunctionAttribute("Sichtbarkeit für FlowMcertNotchAngle ermitteln")]
        [UsedVariables(@"LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions(@"McertDefinitions.GetParameterList")]
        public bool FlowMcertNotchAngleVisible(DtmMethodArgument arg)
        {
            // Visibility of NotchAngle by the same search; its result decides whether
            // FlowMcertNotchAngleLabel's non-empty text would be shown at all.
            Int32 fbMessbereich = arg.Variables.GetVariable(@"LinAssist_Flow_OpenChannelType").ValueInt;

            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string fbUnitSel = ul.Unit(arg.Variables.GetVariable(@"DeviceUnits_PhysicalValueUnit").ValueInt);

            McertParameter[] mcertParameter = McertDefinitions.GetParameterList(fbMessbereich, fbUnitSel);

            for (int i = 0; i < mcertParameter.Length; i++)
            {
                if (mcertParameter[i].Name == "NotchAngle")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// FlowMcertSlopeVisible
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>bool</returns>
        [DtmFunctionAttribute("Sichtbarkeit für FlowMcertSlope ermitteln")]
        [UsedVariables(@"LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions(@"McertDefinitions.GetParameterList")]
        public bool FlowMcertSlopeVisible(DtmMethodArgument arg)
        {
            // Visibility of Slope by the same search; nothing is cached, so every call rebuilds
            // the unit list and the parameter list.
            Int32 fbMessbereich = arg.Variables.GetVariable(@"LinAssist_Flow_OpenChannelType").ValueInt;

            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string fbUnitSel = ul.Unit(arg.Variables.GetVariable(@"DeviceUnits_PhysicalValueUnit").ValueInt);

            McertParameter[] mcertParameter = McertDefinitions.GetParameterList(fbMessbereich, fbUnitSel);

            for (int i = 0; i < mcertParameter.Length; i++)
            {
                if (mcertParameter[i].Name == "Slope")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// FlowMcertThroatLengthVisible
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>bool</returns>
        [DtmFunctionAttribute("Sichtbarkeit für FlowMcertThroatLength ermitteln")]
        [UsedVariables(@"LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions(@"McertDefinitions.GetParameterList")]
        public bool FlowMcertThroatLengthVisible(DtmMethodArgument arg)
        {
            // Visibility of ThroatLength by the same search over the current type and unit text.
            Int32 fbMessbereich = arg.Variables.GetVariable(@"LinAssist_Flow_OpenChannelType").ValueInt;

            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string fbUnitSel = ul.Unit(arg.Variables.GetVariable(@"DeviceUnits_PhysicalValueUnit").ValueInt);

            McertParameter[] mcertParameter = McertDefinitions.GetParameterList(fbMessbereich, fbUnitSel);

            for (int i = 0; i < mcertParameter.Length; i++)
            {
                if (mcertParameter[i].Name == "ThroatLength")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// FlowMcertThroatWidthVisible
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>bool</returns>
        [DtmFunctionAttribute("Sichtbarkeit für FlowMcertThroatWidth ermitteln")]
        [UsedVariables(@"LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions(@"McertDefinitions.GetParameterList")]
        public bool FlowMcertThroatWidthVisible(DtmMethodArgument arg)
        {
            // Visibility of ThroatWidth by the same search; the name literal must match the one in
            // FlowMcertThroatWidthLabel for the pair to stay consistent.
            Int32 fbMessbereich = arg.Variables.GetVariable(@"LinAssist_Flow_OpenChannelType").ValueInt;

            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string fbUnitSel = ul.Unit(arg.Variables.GetVariable(@"DeviceUnits_PhysicalValueUnit").ValueInt);

            McertParameter[] mcertParameter = McertDefinitions.GetParameterList(fbMessbereich, fbUnitSel);

            for (int i = 0; i < mcertParameter.Length; i++)
            {
                if (mcertParameter[i].Name == "ThroatWidth")
                {
                    return true;
                }
            }

            return false;
        }

        [DtmFunction("SDI-12")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool IsPulsSdi12(DtmMethodArgument arg)
        {
            // Parses arg.Context.DeviceTypeId into a sub-device id and compares its bus type with
            // sdi; no wizard variables are read.
            return new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType == ZalvarenSubDeviceId.BusTypes.sdi;
        }

        /// <summary>
        /// NewSdi12DesignVisible
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>bool</returns>
        [DtmFunctionAttribute("Sichtbarkeit nur für Geräte mit Gerätetyp VEGAPULS C 20 series SDI ab Version 1.3.0.1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool NewSdi12DesignVisible(DtmMethodArgument arg)
        {
            // aktuelle Softwareversion des Gerätes
            DeviceVersionInfo deviceVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);

            if (IsPulsSdi12(arg))
                return deviceVersion.Composite >= 1030001;
            else
                return false;
        }

        /// <summary>
        /// OldSdi12DesignVisible
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>bool</returns>
        [DtmFunctionAttribute("Sichtbarkeit für alle Geräte außer Gerätetyp VEGAPULS C 20 series SDI ab Version 1.3.0.1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool OldSdi12DesignVisible(DtmMethodArgument arg)
        {
            // Exact complement of NewSdi12DesignVisible, so for any device exactly one of the two
            // designs is visible.
            return !NewSdi12DesignVisible(arg);
        }

        /// <summary>
        /// PreEditLinAssistFlowLinType
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        [DtmFunctionAttribute("Beim Seitenaufbau wird basierend auf dem Lin-Typ der Gerinnetyp vorbelegt")]
        [UsedVariables("LinAssist_Flow_OpenChannelType,LinAssist_Flow_OpenChannelTypeGroup")]
        [UsedFunctions("")]
        public void PreEditLinAssistFlowLinType(DtmMethodArgument arg)
        {
            // oldLinType is the stored open-channel type and newLinType the chosen group; each
            // case keeps the stored type when it already belongs to the group and otherwise writes
            // the group's default, so rebuilding the page does not discard a valid earlier choice.
            int oldLinType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
            int newLinType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt;

            // Group values outside 1 to 6 match no case and leave the open-channel type unchanged.
            switch (newLinType)
            {
                // Group 1 keeps 3, 5, 6 or 8 and defaults to 6. Example: stored 241 becomes 6,
                // stored 5 stays 5.
                case 1: // bekanntes Gerinne
                    if (oldLinType != 3 && oldLinType != 5 && oldLinType != 6 && oldLinType != 8)
                        arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 6;
                    break;
                // Group 2 keeps the inclusive range 241 to 246 and defaults to 241. Example:
                // stored 243 stays, stored 6 becomes 241.
                case 2: // ISO-Standard
                    if (oldLinType < 241 || oldLinType > 246)
                        arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 241;
                    break;
                // Group 3 is pinned to type 10 whatever was stored before.
                case 3: // Frei definierte Formel
                    if (oldLinType != 10)
                        arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 10;
                    break;
                // Group 4 is pinned to type 9, and the Isco flow unit below is reassigned on every
                // page build, not only when the type changes.
                case 4: // Isco-Gerinne
                    if (oldLinType != 9)
                        arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 9;
                    // ISCO Durchfluss-Einheit setzen
                    int unitCodeCuFtS = UnitList.GetUnitCodeFromHart(45, arg.Context);
                    int unitCodeGalinUsMin = UnitList.GetUnitCodeFromHart(49, arg.Context);
                    int unitCodeGalinUkMin = UnitList.GetUnitCodeFromHart(48, arg.Context);

                    // Three unit codes are derived from HART numbers 45, 49 and 48 through
                    // UnitList.GetUnitCodeFromHart with the current context; if the selected
                    // physical-value unit equals any of them, LinAssist_Flow_IscoFlowUnit gets the
                    // code derived from 24, otherwise the one derived from 26.
                    int selectedUnitCode = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;

                    if (selectedUnitCode == unitCodeCuFtS || selectedUnitCode == unitCodeGalinUkMin
                        || selectedUnitCode == unitCodeGalinUsMin)
                        arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt = UnitList.GetUnitCodeFromHart(24, arg.Context);
                    else
                        arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt = UnitList.GetUnitCodeFromHart(26, arg.Context);

                    break;
                // Group 5 is pinned to type 11, the value paired with the group-5 route to the
                // scaling page.
                case 5: // Bezier-Kurve
                    if (oldLinType != 11)
                        arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 11;
                    break;
                case 6: // feste Kurven
                           // 128 = definiert, 127 = sonstige
                    int fixedCurve = 127 + arg.BlockNo;
                    // Group 6 always overwrites the type with 127 plus arg.BlockNo, without
                    // checking the old value; following the inline note, BlockNo 1 gives 128 and
                    // BlockNo 0 gives 127.
                    arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = fixedCurve;
                    break;
            }
        }
    }
}
