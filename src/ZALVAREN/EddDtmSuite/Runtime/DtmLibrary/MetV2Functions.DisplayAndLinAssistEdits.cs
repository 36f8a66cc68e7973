/*
 * Post-edit handlers that keep dependent device parameters consistent after a user changes one
 * value. Each method takes a DtmMethodArgument and reads and writes variables through
 * arg.Variables. Some lookups are global; others are scoped to a block type ("FB", "AB" or "MB")
 * and the block number in arg.BlockNo. The handlers fill display-view slot source types and
 * visibility, reset or unit-convert the linearisation assistant's vessel dimensions and serialized
 * tank segments, and set open-channel flow details. Others convert scaling and totalizer units,
 * and pack LED colour, blink and relay selections into bitmasks or colon-separated strings. A few
 * handlers chain into shared helpers such as ChangeAbUnitValue, ChangeSkalUnit or PostEditMbType,
 * which run after this file's own writes.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetV2Functions : MetScanPrMethods
    {
        /// <summary>
        /// Spreads the DisplayViews count over the first slot of three display pages (Ab18, Ab21,
        /// Ab24). Each enabled page gets source type 2 and each unused page 255. Counts outside
        /// 1..3 hit no case, so all three stay 255. Example: count 2 gives Ab18=2, Ab21=2 and
        /// Ab24=255. Because Ab24 is 255, Ab25 and Ab26 are forced to 255 as well.
        /// </summary>
        [DtmFunction("Anzahl Messwertbilder auf Parameter verteilen")]
        [UsedVariables("DisplayViewAb18SourceType,DisplayViewAb21SourceType,DisplayViewAb24SourceType,DisplayViews")]
        [UsedFunctions("")]
        public void PostEditDisplayViews(DtmMethodArgument arg)
        {
            // 255 is the value a slot keeps unless the switch below enables it; there is no
            // default case, so 0 or any value above 3 leaves all three at 255.
            int iSourceTypeAb18 = 255;
            int iSourceTypeAb21 = 255;
            int iSourceTypeAb24 = 255;

            // Read once and reused both for the switch and for the visibility checks further down.
            int iMeasCountSelect = arg.Variables.GetVariable("DisplayViews").ValueInt;

            switch (iMeasCountSelect)
            {
                case 1: // Anzahl 1
                    iSourceTypeAb18 = 2;
                    break;
                
                case 2: // Anzahl 2
                    iSourceTypeAb18 = 2;
                    iSourceTypeAb21 = 2;
                    break;
                
                case 3: // Anzahl 3
                    iSourceTypeAb18 = 2;
                    iSourceTypeAb21 = 2;
                    iSourceTypeAb24 = 2;                    
                    break;                
            }
                      
            // Fixieren der Werte
            arg.Variables.GetVariable("DisplayViewAb18SourceType").SetOfflineValue(iSourceTypeAb18);
            arg.Variables.GetVariable("DisplayViewAb21SourceType").SetOfflineValue(iSourceTypeAb21);
            // Only a disabled page clears its two follow-on slots; when Ab21 is 2, Ab22 and Ab23
            // keep whatever values they already had.
            if (iSourceTypeAb21 == 255)
            {
                arg.Variables.GetVariable("DisplayViewAb22SourceType").SetOfflineValue(iSourceTypeAb21);
                arg.Variables.GetVariable("DisplayViewAb23SourceType").SetOfflineValue(iSourceTypeAb21);
            }
            arg.Variables.GetVariable("DisplayViewAb24SourceType").SetOfflineValue(iSourceTypeAb24);
            // Same rule for the third page: Ab25 and Ab26 are cleared only when Ab24 ended up at
            // 255.
            if (iSourceTypeAb24 == 255)
            {
                arg.Variables.GetVariable("DisplayViewAb25SourceType").SetOfflineValue(iSourceTypeAb24);
                arg.Variables.GetVariable("DisplayViewAb26SourceType").SetOfflineValue(iSourceTypeAb24);
            }

            // setze Sichtbarkeit auf 'an', wenn es zuvor aus war
            if (iMeasCountSelect >= 1 && arg.Variables.GetVariable("DisplayViewAb18ValueSelection").ValueInt == 0)
            {
                // Visibility is only ever raised from 0 to 1 here; a nonzero selection is left as
                // is, and lowering the count never switches a slot's visibility off.
                arg.Variables.GetVariable("DisplayViewAb18ValueSelection").SetOfflineValue(1);
            }
            if (iMeasCountSelect >= 2 && arg.Variables.GetVariable("DisplayViewAb21ValueSelection").ValueInt == 0)
            {
                arg.Variables.GetVariable("DisplayViewAb21ValueSelection").SetOfflineValue(1);
            }
            // The thresholds follow the count cumulatively, so count 3 checks all three pages and
            // count 1 checks only the first.
            if (iMeasCountSelect >= 3 && arg.Variables.GetVariable("DisplayViewAb24ValueSelection").ValueInt == 0)
            {
                arg.Variables.GetVariable("DisplayViewAb24ValueSelection").SetOfflineValue(1);
            }
        }

        /// <summary>
        /// Same pattern within page 1, over slots Ab18, Ab19 and Ab20. All three source types are
        /// always written, with no conditional clearing. Example: count 1 writes Ab18=2, Ab19=255
        /// and Ab20=255 and may switch only Ab18 visible.
        /// </summary>
        [DtmFunction("Anzahl Messwerte (Messwertseite 1) auf Parameter verteilen")]
        [UsedVariables("DisplayViewAb18SourceType,DisplayViewAb19SourceType,DisplayViewAb20SourceType,DisplayView1MeasCount")]
        [UsedFunctions("")]
        public void PostEditDisplayView1MeasCount(DtmMethodArgument arg)
        {
            int iSourceTypeAb18 = 255;
            int iSourceTypeAb19 = 255;
            int iSourceTypeAb20 = 255;

            // Any value outside 1..3 leaves all three slots at 255 and skips every visibility
            // change below.
            int iMeasCountSelect = arg.Variables.GetVariable("DisplayView1MeasCount").ValueInt;

            switch (iMeasCountSelect)
            {
                case 1: // Anzahl 1
                    iSourceTypeAb18 = 2;
                    break;

                case 2: // Anzahl 2
                    iSourceTypeAb18 = 2;
                    iSourceTypeAb19 = 2;
                    break;

                case 3: // Anzahl 3
                    iSourceTypeAb18 = 2;
                    iSourceTypeAb19 = 2;
                    iSourceTypeAb20 = 2;
                    break;
            }

            // Fixieren der Werte
            arg.Variables.GetVariable("DisplayViewAb18SourceType").SetOfflineValue(iSourceTypeAb18);
            // All three writes happen unconditionally, so slots beyond the count are reset to 255
            // even if they held another value.
            arg.Variables.GetVariable("DisplayViewAb19SourceType").SetOfflineValue(iSourceTypeAb19);
            arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue(iSourceTypeAb20);

            // setze Sichtbarkeit auf 'an', wenn es zuvor aus war
            if (iMeasCountSelect >= 1 && arg.Variables.GetVariable("DisplayViewAb18ValueSelection").ValueInt == 0)
            {
                arg.Variables.GetVariable("DisplayViewAb18ValueSelection").SetOfflineValue(1);
            }
            // Visibility is turned on only for slots inside the count and only when it was 0;
            // nothing is turned off.
            if (iMeasCountSelect >= 2 && arg.Variables.GetVariable("DisplayViewAb19ValueSelection").ValueInt == 0)
            {
                arg.Variables.GetVariable("DisplayViewAb19ValueSelection").SetOfflineValue(1);
            }
            if (iMeasCountSelect >= 3 && arg.Variables.GetVariable("DisplayViewAb20ValueSelection").ValueInt == 0)
            {
                arg.Variables.GetVariable("DisplayViewAb20ValueSelection").SetOfflineValue(1);
            }
        }

        /// <summary>
        /// Page-2 counterpart of PostEditDisplayView1MeasCount over slots Ab21, Ab22 and Ab23.
        /// Example: count 2 writes Ab21=2, Ab22=2 and Ab23=255.
        /// </summary>
        [DtmFunction("Anzahl Messwerte (Messwertseite 2) auf Parameter verteilen")]
        [UsedVariables("DisplayViewAb21SourceType,DisplayViewAb22SourceType,DisplayViewAb23SourceType,DisplayView2MeasCount")]
        [UsedFunctions("")]
        public void PostEditDisplayView2MeasCount(DtmMethodArgument arg)
        {
            int iSourceTypeAb21 = 255;
            int iSourceTypeAb22 = 255;
            int iSourceTypeAb23 = 255;

            // Values outside 1..3 keep all three slots at 255.
            int iMeasCountSelect = arg.Variables.GetVariable("DisplayView2MeasCount").ValueInt;

            switch (iMeasCountSelect)
            {
                case 1: // Anzahl 1
                    iSourceTypeAb21 = 2;
                    break;

                case 2: // Anzahl 2
                    iSourceTypeAb21 = 2;
                    iSourceTypeAb22 = 2;
                    break;

                case 3: // Anzahl 3
                    iSourceTypeAb21 = 2;
                    iSourceTypeAb22 = 2;
                    iSourceTypeAb23 = 2;
                    break;
            }

            // Fixieren der Werte
            arg.Variables.GetVariable("DisplayViewAb21SourceType").SetOfflineValue(iSourceTypeAb21);
            // Written regardless of the count, so the trailing slots are explicitly reset.
            arg.Variables.GetVariable("DisplayViewAb22SourceType").SetOfflineValue(iSourceTypeAb22);
            arg.Variables.GetVariable("DisplayViewAb23SourceType").SetOfflineValue(iSourceTypeAb23);

            // setze Sichtbarkeit auf 'an', wenn es zuvor aus war
            if (iMeasCountSelect >= 1 && arg.Variables.GetVariable("DisplayViewAb21ValueSelection").ValueInt == 0)
            {
                arg.Variables.GetVariable("DisplayViewAb21ValueSelection").SetOfflineValue(1);
            }
            // Only slots within the count can be switched from 0 to 1.
            if (iMeasCountSelect >= 2 && arg.Variables.GetVariable("DisplayViewAb22ValueSelection").ValueInt == 0)
            {
                arg.Variables.GetVariable("DisplayViewAb22ValueSelection").SetOfflineValue(1);
            }
            if (iMeasCountSelect >= 3 && arg.Variables.GetVariable("DisplayViewAb23ValueSelection").ValueInt == 0)
            {
                arg.Variables.GetVariable("DisplayViewAb23ValueSelection").SetOfflineValue(1);
            }
        }

        /// <summary>
        /// Page-3 counterpart over slots Ab24, Ab25 and Ab26, with the same mapping. Example: count
        /// 3 sets all three to 2 and makes each of them visible if it was 0.
        /// </summary>
        [DtmFunction("Anzahl Messwerte (Messwertseite 3) auf Parameter verteilen")]
        [UsedVariables("DisplayViewAb24SourceType,DisplayViewAb25SourceType,DisplayViewAb26SourceType,DisplayView3MeasCount")]
        [UsedFunctions("")]
        public void PostEditDisplayView3MeasCount(DtmMethodArgument arg)
        {
            int iSourceTypeAb24 = 255;
            int iSourceTypeAb25 = 255;
            int iSourceTypeAb26 = 255;

            // A count of 0 leaves every slot of this page at 255 and changes no visibility.
            int iMeasCountSelect = arg.Variables.GetVariable("DisplayView3MeasCount").ValueInt;

            switch (iMeasCountSelect)
            {
                case 1: // Anzahl 1
                    iSourceTypeAb24 = 2;
                    break;

                case 2: // Anzahl 2
                    iSourceTypeAb24 = 2;
                    iSourceTypeAb25 = 2;
                    break;

                case 3: // Anzahl 3
                    iSourceTypeAb24 = 2;
                    iSourceTypeAb25 = 2;
                    iSourceTypeAb26 = 2;
                    break;
            }

            // Fixieren der Werte
            arg.Variables.GetVariable("DisplayViewAb24SourceType").SetOfflineValue(iSourceTypeAb24);
            // Unconditional writes reset the slots beyond the count to 255.
            arg.Variables.GetVariable("DisplayViewAb25SourceType").SetOfflineValue(iSourceTypeAb25);
            arg.Variables.GetVariable("DisplayViewAb26SourceType").SetOfflineValue(iSourceTypeAb26);

            // setze Sichtbarkeit auf 'an', wenn es zuvor aus war
            if (iMeasCountSelect >= 1 && arg.Variables.GetVariable("DisplayViewAb24ValueSelection").ValueInt == 0)
            {
                arg.Variables.GetVariable("DisplayViewAb24ValueSelection").SetOfflineValue(1);
            }
            // Raised from 0 to 1 only; higher selections stay untouched.
            if (iMeasCountSelect >= 2 && arg.Variables.GetVariable("DisplayViewAb25ValueSelection").ValueInt == 0)
            {
                arg.Variables.GetVariable("DisplayViewAb25ValueSelection").SetOfflineValue(1);
            }
            if (iMeasCountSelect >= 3 && arg.Variables.GetVariable("DisplayViewAb26ValueSelection").ValueInt == 0)
            {
                arg.Variables.GetVariable("DisplayViewAb26ValueSelection").SetOfflineValue(1);
            }
        }

        /// <summary>
        /// Copies the assistant's local LinAssist_AdjustUnit integer into FbUnitSel of the function
        /// block in arg.BlockNo as an offline value. The block-scoped parameter then matches the
        /// local one.
        /// </summary>
        [DtmFunction("Nach einer Änderung des lokalen Parameters muss dieser wieder zurückgeschrieben werden (Wegen Sichtbarkeit Dichteeinheit, Dichtemedium")]
        [UsedVariables("FbUnitSel")]
        [UsedFunctions("")]
        public void PostEditLinAssistAdjustUnit(DtmMethodArgument arg)
        {
            // The source is looked up without a block scope and the target with "FB" and
            // arg.BlockNo, so the copy always goes to the block currently being edited.
            arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).SetOfflineValue(arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt);
        }

        /// <summary>
        /// Resets the linearisation assistant's dimension parameters to fixed defaults after the
        /// vessel shape changes. Defaults are passed as strings to SetParameterToDefaultValue.
        /// LinAssist_VesselTypeUnit, the socket values, the fading-out heights and
        /// LinAssist_Segments are not among the parameters reset here.
        /// </summary>
        [DtmFunction("Nach einer Änderung der Behälterform, müssen alle Lin.-Parameter auf Default gesetzt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostEditLinAssistVesselType(DtmMethodArgument arg)
        {
            SetParameterToDefaultValue(arg, "LinAssist_AdjustUnit", "45");

            // Sizes default to 1 and thickness, series, flange and angle values to 0, so each
            // dimension starts from a fixed known state after a shape change.
            SetParameterToDefaultValue(arg, "LinAssist_OptVesselSize", "0");
            SetParameterToDefaultValue(arg, "LinAssist_VesselSizeInnerDiameter", "1");
            SetParameterToDefaultValue(arg, "LinAssist_VesselSizeCylindricalPart", "1");
            SetParameterToDefaultValue(arg, "LinAssist_VesselSizeInclinationAngle", "0");
            SetParameterToDefaultValue(arg, "LinAssist_VesselSizeInnerHeight", "1");
            SetParameterToDefaultValue(arg, "LinAssist_EmptyDistance", "1");
            SetParameterToDefaultValue(arg, "LinAssist_UpperEndSeries", "0");
            SetParameterToDefaultValue(arg, "LinAssist_UpperEndWallThk", "0");
            SetParameterToDefaultValue(arg, "LinAssist_UpperFlangeHeightH1", "0");
            SetParameterToDefaultValue(arg, "LinAssist_UpperConeD", "0.5"); // 0.0 nicht zulässig
            SetParameterToDefaultValue(arg, "LinAssist_UpperSphereConeL", "0.5"); // 0.0 nicht zulässg
            SetParameterToDefaultValue(arg, "LinAssist_LowerEndSeries", "0");
            SetParameterToDefaultValue(arg, "LinAssist_LowerEndWallThk", "0");
            SetParameterToDefaultValue(arg, "LinAssist_LowerFlangeHeightH1", "0");
            SetParameterToDefaultValue(arg, "LinAssist_LowerConeD", "0.5"); // 0.0 nicht zulässig
            SetParameterToDefaultValue(arg, "LinAssist_LowerSphereConeL", "0.5"); // 0.0 nicht zulässig
        }

        /// <summary>
        /// Converts every stored vessel dimension from the previously selected length unit to the
        /// new one. The old selection comes from arg.PostEditOldValue and the new one from
        /// LinAssist_VesselTypeUnit. Both are mapped through GetHartUnit on a UnitList for the
        /// device's unit table before each value is passed to ConvertUnit. Scalar dimensions are
        /// converted first, then the serialized tank segments.
        /// </summary>
        [DtmFunction("Nach einer Änderung der Maßeinheit (LinAssist_VesselTypeUnit), müssen alle Maße umgerechnet werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostEditLinAssistVesselTypeUnit(DtmMethodArgument arg)
        {
            // One UnitList instance serves both code lookups and all conversions, so every value
            // uses the same old/new pair.
            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // int.Parse throws if the old value is not an integer string; that happens before any
            // dimension has been changed.
            int iOldHartUnit = ul.GetHartUnit(int.Parse(arg.PostEditOldValue));
            int iNewHartUnit = ul.GetHartUnit(arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt);

            // alle Maße konvertieren
            arg.Variables.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl = ul.ConvertUnit(arg.Variables.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl, iOldHartUnit, iNewHartUnit);
            arg.Variables.GetVariable("LinAssist_VesselSizeCylindricalPart").ValueDbl = ul.ConvertUnit(arg.Variables.GetVariable("LinAssist_VesselSizeCylindricalPart").ValueDbl, iOldHartUnit, iNewHartUnit);
            arg.Variables.GetVariable("LinAssist_VesselSizeInnerHeight").ValueDbl = ul.ConvertUnit(arg.Variables.GetVariable("LinAssist_VesselSizeInnerHeight").ValueDbl, iOldHartUnit, iNewHartUnit);
            // With ?. the whole call, including reading and converting the value, is skipped when
            // the lookup yields null, so these socket and empty-distance values may be absent
            // without stopping the method.
            arg.Variables.GetVariable("LinAssist_EmptyDistance")?.SetOfflineValue(ul.ConvertUnit(arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl, iOldHartUnit, iNewHartUnit));
            arg.Variables.GetVariable("LinAssist_SocketCorrection")?.SetOfflineValue(ul.ConvertUnit(arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl, iOldHartUnit, iNewHartUnit));
            arg.Variables.GetVariable("LinAssist_SocketLength")?.SetOfflineValue(ul.ConvertUnit(arg.Variables.GetVariable("LinAssist_SocketLength").ValueDbl, iOldHartUnit, iNewHartUnit));
            arg.Variables.GetVariable("LinAssist_SocketPosition")?.SetOfflineValue(ul.ConvertUnit(arg.Variables.GetVariable("LinAssist_SocketPosition").ValueDbl, iOldHartUnit, iNewHartUnit));
            // Unlike the socket values above, these lookups are dereferenced directly.
            arg.Variables.GetVariable("LinAssist_UpperConeD").ValueDbl = ul.ConvertUnit(arg.Variables.GetVariable("LinAssist_UpperConeD").ValueDbl, iOldHartUnit, iNewHartUnit);
            arg.Variables.GetVariable("LinAssist_UpperSphereConeL").ValueDbl = ul.ConvertUnit(arg.Variables.GetVariable("LinAssist_UpperSphereConeL").ValueDbl, iOldHartUnit, iNewHartUnit);
            arg.Variables.GetVariable("LinAssist_UpperEndWallThk").ValueDbl = ul.ConvertUnit(arg.Variables.GetVariable("LinAssist_UpperEndWallThk").ValueDbl, iOldHartUnit, iNewHartUnit);
            arg.Variables.GetVariable("LinAssist_UpperFlangeHeightH1").ValueDbl = ul.ConvertUnit(arg.Variables.GetVariable("LinAssist_UpperFlangeHeightH1").ValueDbl, iOldHartUnit, iNewHartUnit);
            arg.Variables.GetVariable("LinAssist_LowerConeD").ValueDbl = ul.ConvertUnit(arg.Variables.GetVariable("LinAssist_LowerConeD").ValueDbl, iOldHartUnit, iNewHartUnit);
            arg.Variables.GetVariable("LinAssist_LowerSphereConeL").ValueDbl = ul.ConvertUnit(arg.Variables.GetVariable("LinAssist_LowerSphereConeL").ValueDbl, iOldHartUnit, iNewHartUnit);
            arg.Variables.GetVariable("LinAssist_LowerEndWallThk").ValueDbl = ul.ConvertUnit(arg.Variables.GetVariable("LinAssist_LowerEndWallThk").ValueDbl, iOldHartUnit, iNewHartUnit);
            arg.Variables.GetVariable("LinAssist_LowerFlangeHeightH1").ValueDbl = ul.ConvertUnit(arg.Variables.GetVariable("LinAssist_LowerFlangeHeightH1").ValueDbl, iOldHartUnit, iNewHartUnit);

			// The fading-out heights are lengths too and are converted with the same unit pair.
			arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl = ul.ConvertUnit(arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl, iOldHartUnit, iNewHartUnit);
			arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl = ul.ConvertUnit(arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl, iOldHartUnit, iNewHartUnit);

            // A null or empty segment string means there is no segment list, so only the scalar
            // values above are converted.
            string sSegmentString = arg.Variables.GetVariable("LinAssist_Segments").ValueStr;
            if (!string.IsNullOrEmpty(sSegmentString))
            {
                TankDefinitionSegment tankDefinition = null;

                try
                {
                    // The string is first deserialized as LinCurveDefinition and then, if that
                    // does not give a TankDefinitionSegment, as TankDefinitionSegment itself. Any
                    // exception is swallowed and leaves tankDefinition null.
                    tankDefinition = GenericSerialization.DeSerializeObjectFromString(sSegmentString, typeof(LinCurveDefinition)) as TankDefinitionSegment;
                    if (tankDefinition == null)
                    {
                        tankDefinition = GenericSerialization.DeSerializeObjectFromString(sSegmentString, typeof(TankDefinitionSegment)) as TankDefinitionSegment;
                    }
                }
                catch { }

                // When neither attempt produced a definition, the segment string is left unchanged
                // even though the scalar dimensions were already converted.
                if (tankDefinition != null)
                {
                    foreach (TankSegment segment in tankDefinition.Items)
                    {
                        // Every segment's Height is converted before its shape-specific widths.
                        segment.Height = ul.ConvertUnit(segment.Height, iOldHartUnit, iNewHartUnit);

                        // The shape checks are separate if blocks rather than else-if, so each
                        // type test that matches converts its own fields.
                        TankSegmentBox boxSegment = segment as TankSegmentBox;
                        if (boxSegment != null)
                        {
                            boxSegment.XWidth = ul.ConvertUnit(boxSegment.XWidth, iOldHartUnit, iNewHartUnit);
                            boxSegment.YWidth = ul.ConvertUnit(boxSegment.YWidth, iOldHartUnit, iNewHartUnit);
                        }

                        TankSegmentCone coneSegment = segment as TankSegmentCone;
                        if (coneSegment != null)
                        {
                            coneSegment.DiameterBottom = ul.ConvertUnit(coneSegment.DiameterBottom, iOldHartUnit, iNewHartUnit);
                            coneSegment.DiameterTop = ul.ConvertUnit(coneSegment.DiameterTop, iOldHartUnit, iNewHartUnit);
                        }
                        TankSegmentCylinder cylSegment = segment as TankSegmentCylinder;
                        if (cylSegment != null)
                        {
                            cylSegment.Diameter = ul.ConvertUnit(cylSegment.Diameter, iOldHartUnit, iNewHartUnit);
                        }

                        TankSegmentPyramid pyrSegment = segment as TankSegmentPyramid;
                        if (pyrSegment != null)
                        {
                            pyrSegment.XWidthBottom = ul.ConvertUnit(pyrSegment.XWidthBottom, iOldHartUnit, iNewHartUnit);
                            pyrSegment.XWidthTop = ul.ConvertUnit(pyrSegment.XWidthTop, iOldHartUnit, iNewHartUnit);
                            pyrSegment.YWidthBottom = ul.ConvertUnit(pyrSegment.YWidthBottom, iOldHartUnit, iNewHartUnit);
                            pyrSegment.YWidthTop = ul.ConvertUnit(pyrSegment.YWidthTop, iOldHartUnit, iNewHartUnit);
                        }
                    }
                    // The converted definition is serialized back into the same variable,
                    // replacing the original string.
                    arg.Variables.GetVariable("LinAssist_Segments").ValueStr = GenericSerialization.SerializeObjectToString(tankDefinition);
                }
            }
        }

        /// <summary>
        /// Presets the open-channel type from the selected type group. Groups 1 to 5 each map to a
        /// fixed type code, and group 6 derives the code from the block number. Any other group
        /// value leaves LinAssist_Flow_OpenChannelType unchanged. Group 4 also chooses the Isco
        /// flow unit.
        /// </summary>
        [DtmFunction("Gerinnetyp anhand des ausgewählten Linearisierungstyps vorbelegen")]
        [UsedVariables("LinAssist_Flow_OpenChannelTypeGroup,LinAssist_Flow_OpenChannelType")]
        [UsedFunctions("")]
        public void PostEditLinAssistFlowLinType(DtmMethodArgument arg)
        {
            SelectionList lstGerinnenOld = new SelectionList();

            switch(arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt)
            {
                case 1: // Parshallgerinne (Makro FGLIN_STEP)
                    arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 6; // Gerinnetyp benutzerdefiniert fest setzen
                    break;
                
                case 2: // Venturigerinne (Makro FGLIN_STEP)
                    arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 241; // Gerinnetyp benutzerdefiniert fest setzen
                    break;
                
                case 3: // Gerinne Austria
                    arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 10; // Gerinnetyp benutzerdefiniert fest setzen
                    break;

                case 4: // Gerinne Isco
                    arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 9; // Gerinnetyp benutzerdefiniert fest setzen

                    // The three reference codes are HART codes 45, 49 and 48 translated into the
                    // context's unit codes, so they can be compared directly with the block's
                    // FbUnitSel value.
                    int iHartUnitDeZoll = UnitList.GetUnitCodeFromHart(45, arg.Context);
                    int iHartUnitMeter = UnitList.GetUnitCodeFromHart(49, arg.Context);
                    int iHartUnitFeet = UnitList.GetUnitCodeFromHart(48, arg.Context);
                    int iHartUnitFlüssigkeitsstand = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;

                    // If the block's level unit matches any of the three, the flow unit is the
                    // code for HART 24; every other level unit gives the code for HART 26.
                    if(iHartUnitFlüssigkeitsstand == iHartUnitDeZoll || iHartUnitFlüssigkeitsstand == iHartUnitFeet || iHartUnitFlüssigkeitsstand == iHartUnitMeter)
                        arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt = UnitList.GetUnitCodeFromHart(24, arg.Context); // l/s
                    else
                        arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt = UnitList.GetUnitCodeFromHart(26, arg.Context); // l/min
                    break;

                case 5: // Gerinne EZO
                    arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 11; // Gerinnetyp benutzerdefiniert fest setzen
                    break;
                
                case 6: // vordefinierte Gerine (Makro FGLIN_EXPLICIT_PROG)
                    // The type code is offset by the block number. Example: BlockNo 2 gives 127 +
                    // 2 = 129.
                    int iHartGerinneCode = 127 + arg.BlockNo;
                    arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = iHartGerinneCode; // Gerinnetyp benutzerdefiniert fest setzen
                    break;
            }
        }

        /// <summary>
        /// Has no logic of its own and runs the same flume lookup as FlowIscoSetFlumeDetails.
        /// </summary>
        [DtmFunction("Minimale Durchflüsshöhe und Durchflussformel ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("FlowIscoSetFlumeDetails")]
        public void PostEditFlowIscoDetails(DtmMethodArgument arg)
        {
            FlowIscoSetFlumeDetails(arg);
        }

        /// <summary>
        /// Fills the Isco minimum flow height and flow formula for the selected flume. The flume
        /// list comes from arg.Context.IscoParshalFlumes. The selected flow unit is applied to the
        /// list before the entry is read. The list value of LinAssist_Flow_IscoFlumeTypeList is
        /// used directly as the index into Flumes.
        /// </summary>
        [DtmFunction("Minimale Durchflüsshöhe und Durchflussformel ermitteln")]
        [UsedVariables("LinAssist_Flow_IscoFlowUnit,LinAssist_Flow_IscoFlumeTypeList,FbUnitSel,LinAssist_Flow_IscoMinHeight,LinAssist_Flow_IscoFormula")]
        [UsedFunctions("")]
        public void FlowIscoSetFlumeDetails(DtmMethodArgument arg)
        {
            // Without ISCO flume data nothing is changed.
            FlowChannelList iscoList = arg.Context.IscoParshalFlumes?.GetData() as FlowChannelList;
            // Also returns when the provider exists but its data is not a FlowChannelList, because
            // the as cast then yields null.
            if (iscoList == null)
                return;

            // The flow unit selection is mapped to its HART code and cast to FlowUnit, then
            // applied with SelectUnit before any flume entry is read.
            FlowUnit flowUnit = (FlowUnit)new UnitList(arg.Context.TypeData.UnitTableSelection).GetHartUnit(arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt);
            iscoList.SelectUnit(flowUnit);
            int selectedFlume = arg.Variables.GetVariable("LinAssist_Flow_IscoFlumeTypeList").ValueInt;

            // The flume's minimum height is in meter for metric flow units and in feet otherwise;
            // it is shown in the unit of the function block.
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            int fbUnit = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;
            // The source unit depends on the flow unit. CMpH or LpS means the minimum height is
            // read as meter; any other flow unit means feet. In both cases it is converted to the
            // block's FbUnitSel.
            double minHeight = iscoList.Flumes[selectedFlume].MinHeight;
            if (flowUnit == FlowUnit.CMpH || flowUnit == FlowUnit.LpS)
                minHeight = unitList.ConvertUnit(minHeight, (int)UnitConstants.meter, fbUnit);
            else
                minHeight = unitList.ConvertUnit(minHeight, (int)UnitConstants.feet, fbUnit);

            // The converted height and the formula, copied verbatim, are written directly to the
            // assistant variables.
            arg.Variables.GetVariable("LinAssist_Flow_IscoMinHeight").ValueDbl = minHeight;
            arg.Variables.GetVariable("LinAssist_Flow_IscoFormula").ValueStr = iscoList.Flumes[selectedFlume].Formula;
        }
        
        /// <summary>
        /// Updates the values that depend on the block's scaling unit after it changes. Only in
        /// assistant mode are FbScalingMin and FbScalingMax converted from the old unit to the new
        /// one. In every case that does not return early, ChangeAbUnitValue runs, and the totalizer
        /// units may be re-derived if the totalizer is visible.
        /// </summary>
        [DtmFunction("nach Umschalten der Skalierungseinheit müssen div. Werte neu gesetzt werden")]
        [UsedVariables("FbScalingUnitSel,FbScalingMin,FbScalingMax,FbTotalizerUnitSel,FbTotalizerPulseFactor,FbTotalizer2UnitSel,FbTotalizer2PulseFactor")]
        [UsedFunctions("ChangeAbUnitValue")]
        public void PostEditFbScalingUnitSel(DtmMethodArgument arg)
        {
            // nicht im Offline Modus 
            // die nachfolgenden Funktion sollen im Offline Modus verhindert werden.
            // daher steht der Code hier.
            if(arg.AssistantMode) { // Inbetriebnahmedialog - Online    
                // The old unit comes as a string in PostEditOldValue; int.Parse throws if it is
                // not numeric.
                int iOldUnit = Int32.Parse(arg.PostEditOldValue);
                int iNewUnit = arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt;

                // This early return is inside the assistant branch and skips everything after it,
                // including ChangeAbUnitValue and the totalizer handling.
                if (iOldUnit == iNewUnit)
                    return;

                // 26.06.2017 changed to HART unit table
                UnitList ul = new UnitList(UnitList.Table.HART);
                
                // The conversion uses the HART table, so both unit codes are taken as HART codes
                // directly. Minimum and maximum are each read, converted and written back in turn.
                double newValue = arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).ValueDbl;
                
                arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).SetOfflineValue(ul.ConvertUnit(newValue, iOldUnit, iNewUnit));
                newValue = arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).ValueDbl;
                arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).SetOfflineValue(ul.ConvertUnit(newValue, iOldUnit, iNewUnit));
            }

            // Runs in both modes, after any scaling conversion, for the current block.
            ChangeAbUnitValue(arg, arg.BlockNo);

            // Totalzerwerte setzen! (Total-Häkchen setzen)

            // show only if  Totalizer is TRUE
            int iNewSkalUnit = arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt;
            
            // Both totalizers get their unit from ChangeTotalizerUnit with the same new scaling
            // unit. A return value of 0 means no change. Otherwise the unit is set and that
            // totalizer's pulse factor is reset to "1".
            if (FbTotalizerVisible(arg))
            {
                InstanceVariable TotalizerUnit = arg.Variables.GetVariable("FbTotalizerUnitSel", "FB", arg.BlockNo);

                int newTotalizerUnit = ChangeTotalizerUnit(iNewSkalUnit);

                // IsUnitChanged
                if (newTotalizerUnit != 0)
                {
                    TotalizerUnit.SetOfflineValue(newTotalizerUnit);
                    arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).SetOfflineValue("1");
                }

                TotalizerUnit = arg.Variables.GetVariable("FbTotalizer2UnitSel", "FB", arg.BlockNo);

                // Called with the same input as for the first totalizer, so both totalizers always
                // receive the same result.
                newTotalizerUnit = ChangeTotalizerUnit(iNewSkalUnit);

                // IsUnitChanged
                if (newTotalizerUnit != 0)
                {
                    TotalizerUnit.SetOfflineValue(newTotalizerUnit);
                    arg.Variables.GetVariable("FbTotalizer2PulseFactor", "FB", arg.BlockNo).SetOfflineValue("1");
                }
            }
        }

        /// <summary>
        /// Together with PostEditDeviceTrendAssistDifference this keeps at least one trigger
        /// active. Setting the sample rate to 0 forces the difference selection to 1. Any nonzero
        /// sample rate changes nothing.
        /// </summary>
        [DtmFunction("Entweder Zeitraster oder Messwertdifferenz muss ausgewählt sein")]
        [UsedVariables("DeviceTrendAssist_Samplerate,DeviceTrendAssist_Difference")]
        [UsedFunctions("")]
        public void PostEditDeviceTrendAssistSamplerate(DtmMethodArgument arg)
        {
            if(arg.Variables.GetVariable("DeviceTrendAssist_Samplerate").ValueInt == 0)
            {
                arg.Variables.GetVariable("DeviceTrendAssist_Difference").SetOfflineValue(1);
            }
        }
        
        /// <summary>
        /// Mirror of the sample-rate handler: a difference of 0 forces the sample rate to 1.
        /// Example: setting both to 0 in turn always leaves the one edited first at 1.
        /// </summary>
        [DtmFunction("Entweder Zeitraster oder Messwertdifferenz muss ausgewählt sein")]
        [UsedVariables("DeviceTrendAssist_Difference,DeviceTrendAssist_Samplerate")]
        [UsedFunctions("")]
        public void PostEditDeviceTrendAssistDifference(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("DeviceTrendAssist_Difference").ValueInt == 0)
            {
                arg.Variables.GetVariable("DeviceTrendAssist_Samplerate").SetOfflineValue(1);
            }
        }

        /// <summary>
        /// Maps the data-logger switch onto MbType of MB block 1. A value of 1 sets MbType to 1,
        /// and any other value sets it to 0. PostEditMbType then runs its follow-up for that
        /// change.
        /// </summary>
        [DtmFunction("Datenlogger im Assistent aktivieren")]
        [UsedVariables("DataLoggerActivate")]
        [UsedFunctions("")]
        public void PostEditDataLoggerActivate(DtmMethodArgument arg)
        {
            int mbNumber = 1;

            if (arg.Variables.GetVariable("DataLoggerActivate").ValueInt == 1)     
                arg.Variables.GetVariable("MbType", "MB", mbNumber).ValueInt = 1;                    
            else
                arg.Variables.GetVariable("MbType", "MB", mbNumber).ValueInt = 0;                  

            // Must come after the MbType write, because the follow-up reads the value just set.
            PostEditMbType(arg);
        }

        /// <summary>
        /// Selects the first unit offered for the chosen scaling unit group and then lets
        /// ChangeSkalUnit update dependent values. BlockNo above 0 targets FbScalingUnitSel of that
        /// function block; BlockNo 0 targets the global ScalingUnitSel. Items[0] requires the list
        /// from SkalierungMasseinheit to have at least one entry.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ScalingUnitSel,FbScalingUnitSel")]
        [UsedFunctions("SkalierungMasseinheit,ChangeSkalUnit")]
        public override void PostEditScalingUnitGroup(DtmMethodArgument arg)
        {
            SelectionList lstEinheiten = SkalierungMasseinheit(arg);

            if (arg.BlockNo > 0)
            {
                // Assigned through ValueInt and then marked with SetOfflineChanged, so the new
                // unit is flagged as an offline change.
                arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt = lstEinheiten.Items[0].NumValue;
                arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).SetOfflineChanged();
            }
            else
            {
                arg.Variables.GetVariable("ScalingUnitSel").ValueInt = lstEinheiten.Items[0].NumValue;
                arg.Variables.GetVariable("ScalingUnitSel").SetOfflineChanged();
            }
            
            // Runs after the unit has been stored, so ChangeSkalUnit sees the new selection.
            ChangeSkalUnit(arg);
        }

        /// <summary>
        /// Only AB blocks 8 to 11 inclusive are handled; other block numbers change nothing. Force
        /// 0 sets the force time to 0, and any other force value sets it to 3600. The time is
        /// assigned and then marked with SetOfflineChanged. A missing AbPumpSwitchingForce variable
        /// leaves the time untouched.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("AbPumpSwitchingForceTime,AbPumpSwitchingForce")]
        [UsedFunctions("")]
        public override void PostEditAbPumpSwitchingForce(DtmMethodArgument arg)
        {
            if (arg.BlockNo >= 8 && arg.BlockNo <= 11)
            {
                var pumpForce = arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", arg.BlockNo);
                if (pumpForce != null)
                {
                    if (pumpForce.ValueInt == 0)
                    {
                        arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", arg.BlockNo).ValueInt = 0;
                        arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", arg.BlockNo).SetOfflineChanged();
                    }
                    else
                    {
                        arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", arg.BlockNo).ValueInt = 3600;
                        arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", arg.BlockNo).SetOfflineChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Reduces the simulation group to the base value of its band and stores it in
        /// SimulationVariable. 10001 to 19999 gives 10000, 20001 to 29999 gives 20000, and above
        /// 30000 gives 30000. Everything else gives 0, including 10000 or below and exactly 20000
        /// or 30000, because the bounds are strict. Example: 20005 gives 20000, while 20000 itself
        /// gives 0.
        /// </summary>
        [DtmFunction("Nach dem Ändern der Simulation Messstelle/Ausgänge, Messgröße aktualisieren")]
        [UsedVariables("SimulationGroup")]
        [UsedFunctions("")]
        public void PostEditSimulationGroup(DtmMethodArgument arg)
        {   
            int AB_DIFF_AB_CALC_INPUT = 10000;
            int AB_CALC_AB_CALC_INPUT = 20000;
            int DIAG_DIAG_MODULE_OUTPUT_STATE = 30000;

            int iArtGruppe = arg.Variables.GetVariable("SimulationGroup").ValueInt;
            if(iArtGruppe > AB_DIFF_AB_CALC_INPUT && iArtGruppe < AB_CALC_AB_CALC_INPUT)
            {
                arg.Variables.GetVariable("SimulationVariable").ValueInt = AB_DIFF_AB_CALC_INPUT; 
            }
            else if (iArtGruppe > AB_CALC_AB_CALC_INPUT && iArtGruppe < DIAG_DIAG_MODULE_OUTPUT_STATE )
            {
                arg.Variables.GetVariable("SimulationVariable").ValueInt = AB_CALC_AB_CALC_INPUT; 
            }
            else if (iArtGruppe > DIAG_DIAG_MODULE_OUTPUT_STATE)
            {
                arg.Variables.GetVariable("SimulationVariable").ValueInt = DIAG_DIAG_MODULE_OUTPUT_STATE; 
            }
            else
            {
                arg.Variables.GetVariable("SimulationVariable").ValueInt = 0; 
            }
        }

        [DtmFunction("Auswahl der ausgewählten Relais für die Anzeige Signalisierung")]
        [UsedVariables("ColourBaseRelaySelection, MaxRelaisCount")]
        [UsedFunctions("")]
        public void PostEditColourSelectionRelay(DtmMethodArgument arg)
        {
            // The current selection string is loaded first, so bits beyond MaxRelaisCount keep
            // their existing state.
            ByteArray ba = new ByteArray(arg.Variables.GetVariable("ColourBaseRelaySelection").ValueStr);
            // Relay i maps to bit i-1. Example: with MaxRelaisCount 3 and only
            // ColourSelectionRelay2 set to 1, bit 1 is set and bits 0 and 2 are cleared. With a
            // count of 0 the loop does not run, and the string is written back through ByteArray
            // with no bits changed.
            for(int i = 1; i <= arg.Variables.GetVariable("MaxRelaisCount").ValueInt; i++)
            {
                string variable = "ColourSelectionRelay" + i.ToString();
                if (arg.Variables.GetVariable(variable).ValueInt == 1)
                    ba.SetBit(i - 1, true);
                else
                    ba.SetBit(i - 1, false);
            }
            arg.Variables.GetVariable("ColourBaseRelaySelection").SetOfflineValue(ba.StringValue);
        }

        [DtmFunction("Auswahl Blinken für Betriebszustände u. Fehlerstatus")]
        [UsedVariables("ColourSelectionBlinking")]
        [UsedFunctions("")]
        public void PostEditColourSelectionBlinking(DtmMethodArgument arg)
        {
            string variable = "";
            // Starts from the stored value so that bits 4, 5 and any above 7 are preserved, and
            // only bits 0 to 3, 6 and 7 are rewritten.
            int value = arg.Variables.GetVariable("ColourSelectionBlinking").ValueInt;
            // Range i maps to bit i-1; 1 << i - 1 shifts by i-1 because subtraction binds tighter
            // than the shift.
            for (int i = 1; i <= 4; i++)
            {
                variable = "ColourSelectionBlinkingRange" + i.ToString();
                if (arg.Variables.GetVariable(variable).ValueInt == 1)
                    value |= (1 << i - 1);
                else
                    value &= ~(1 << i - 1);
            }
            // Bit 6 reflects ColourSelectionBlinkingState.
            variable = "ColourSelectionBlinkingState";
            if (arg.Variables.GetVariable(variable).ValueInt == 1)
                value |= (1 << 6);
            else
                value &= ~(1 << 6);
            // Bit 7 takes its source from the relay checkbox when ColourBaseSignalisation is 50
            // and from the range-end checkbox otherwise. Example: starting from 0 with Range1,
            // Range3 and State on and the bit-7 source off gives 1 + 4 + 64 = 69.
            if(arg.Variables.GetVariable("ColourBaseSignalisation").ValueInt == 50)
                variable = "ColourSelectionBlinkingRelais";
            else
                variable = "ColourSelectionBlinkingRangeEnd";
            if (arg.Variables.GetVariable(variable).ValueInt == 1)
                value |= (1 << 7);
            else
                value &= ~(1 << 7);
            arg.Variables.GetVariable("ColourSelectionBlinking").SetOfflineValue(value);
        }

        [DtmFunction("")]
        [UsedVariables("ColourBaseSignalisation,ColourBaseBlockType")]
        [UsedFunctions("")]
        public void PostEditColourBaseSignalisation(DtmMethodArgument arg)
        {
            // Signalisation 49 points the colour base at block 1 with block type 2; any other
            // value resets it to block 0 and type 255.
            if (arg.Variables.GetVariable("ColourBaseSignalisation").ValueInt == 49)
            {
                //set Blocknumber 1
                arg.Variables.GetVariable("ColourBaseBlockNo").SetOfflineValue(1);
                //set Blocktype AO_BLOCK 2
                arg.Variables.GetVariable("ColourBaseBlockType").SetOfflineValue(2);
            }
            else
            {
                //set Blocknumber 0
                arg.Variables.GetVariable("ColourBaseBlockNo").SetOfflineValue(0);
                //set Blocktype 255
                arg.Variables.GetVariable("ColourBaseBlockType").SetOfflineValue(255);
            }
        }

        /// <summary>
        /// Splits the colon-separated colour string into the red, green and blue state variables.
        /// It does nothing when the variable does not exist or when the string has other than
        /// exactly three parts. The parts are passed on as strings without numeric checks.
        /// </summary>
        [DtmFunction("Post Edit für die Leuchtringfarbenauswahl (Störung)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostEditLedColorDeviceState(DtmMethodArgument arg)
        {
            if (!arg.Variables.Exists("ColorConfigurationDeviceState"))
                return;

            // Example: "10:20:30" yields three parts and sets red to "10", green to "20" and blue
            // to "30", while "10:20" is ignored.
            string[] va = arg.Variables.GetVariable("ColorConfigurationDeviceState").ValueStr.Split(':');
            if (va.Length == 3)
            {
                arg.Variables.GetVariable("ColourRgbValueState_Red").SetOfflineValue(va[0]);
                arg.Variables.GetVariable("ColourRgbValueState_Green").SetOfflineValue(va[1]);
                arg.Variables.GetVariable("ColourRgbValueState_Blue").SetOfflineValue(va[2]);
            }
        }

        /// <summary>
        /// Reverse of PostEditLedColorDeviceState after a read. It joins the red, green and blue
        /// state values with ':' into ColorConfigurationDeviceState as an online value, using the
        /// same format the edit handler splits.
        /// </summary>
        [DtmFunction("Farbring-RGB Werte in virt. Variablen kopieren (Störung)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual void PostReadLedColorDeviceState(DtmMethodArgument arg)
        {
            if (arg.Variables.Exists("ColorConfigurationDeviceState"))
            {
                arg.Variables.GetVariable("ColorConfigurationDeviceState").SetOnlineValue(arg.Variables.GetVariable("ColourRgbValueState_Red").ValueStr
                    + ":" + arg.Variables.GetVariable("ColourRgbValueState_Green").ValueStr
                    + ":" + arg.Variables.GetVariable("ColourRgbValueState_Blue").ValueStr);
            }
        }

        /// <summary>
        /// Relay counterpart of PostEditLedColorDeviceState. It splits ColorConfigurationRelais on
        /// ':' and, only when there are exactly three parts, writes them into the range-end red,
        /// green and blue variables.
        /// </summary>
        [DtmFunction("Post Edit für die Leuchtringfarbenauswahl (Relais)")]
        [UsedVariables("ColorConfigurationRelais,ColourRgbValueRangeEnd_Red,ColourRgbValueRangeEnd_Green,ColourRgbValueRangeEnd_Blue")]
        [UsedFunctions("")]
        public void PostEditColourRgbValueRangeEnd(DtmMethodArgument arg)
        {
            if (!arg.Variables.Exists("ColorConfigurationRelais"))
                return;

            // Example: "0:128:255" sets the three range-end values to those strings; a string with
            // no colon gives one part and changes nothing.
            string[] va = arg.Variables.GetVariable("ColorConfigurationRelais").ValueStr.Split(':');
            if (va.Length == 3)
            {
                arg.Variables.GetVariable("ColourRgbValueRangeEnd_Red").SetOfflineValue(va[0]);
                arg.Variables.GetVariable("ColourRgbValueRangeEnd_Green").SetOfflineValue(va[1]);
                arg.Variables.GetVariable("ColourRgbValueRangeEnd_Blue").SetOfflineValue(va[2]);
            }
        }

    }
}
