/*
 * Builds the display-areas part of a device documentation page in two variants. Each reads device
 * variables through a DtmMethodArgument and fills a DisplayAreasSettingsDto with the range count,
 * physical range ends, unit, decimals, four thresholds and five RGB range colours. It registers a
 * picture made from that DTO and appends a Parameter element that points to the picture. It then
 * appends the range-count parameter and one Page element for each display area the functions
 * object reports as visible. The Puls variant always uses block 0. The BarMet variant uses the
 * caller's block and, on each page, adds an optional RGB row and a blink row.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using ZALVAREN.Documentation.Contracts.DataObjects;
using ZALVAREN.Documentation.Contracts.Enums;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        /// <summary>
        /// Appends, in this order, the picture parameter, the range-count parameter and pages
        /// ColourSelection1 to ColourSelection5 to parentElement. The DTO must be complete before
        /// AddImage, because AddImage receives it. The pages rely on the visibility checks of
        /// P3PulsFaFunctions and on string values from VariablesAccess.
        /// </summary>
        private void DisplayAreasSettingsPuls(string sPageName, SXmlElement parentElement)
        {
            // Stays 0, so every VariablesAccess lookup and block-aware AddParameter call in this
            // method reads block 0.
            int BlockNo = 0;

            try
            {
                DtmMethodArgument methodArg = new DtmMethodArgument(devData, context, dictionary);
                // The stored value is one below the count used here: a stored 2 gives numRanges 3.
                int numRanges = methodArg.Variables.GetVariable("LedRangesNumRanges_SignalisationStyle").ValueInt + 1;
                var functions = new P3PulsFaFunctions();
                // The unit list maps the numeric unit code to the unit text that goes into the DTO
                // and after every range value on the pages.
                UnitList numToUnit = functions.GetUnitList(methodArg);

                // The range count is clamped to at least one. A stored 0 gives 1, and a stored -4
                // gives -3, which also becomes 1. Larger counts pass through unchanged.
                DisplayAreasSettingsDto displayAreasSettings = new DisplayAreasSettingsDto()
                {
                    NumberOfRanges = numRanges <= 1 ? 1 : numRanges,
                    RangeMin = methodArg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl,
                    RangeMax = methodArg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl,
                    Unit = numToUnit.Unit(methodArg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt)
                };

                // Decimals come from the FormatInfo property of the first threshold's parameter
                // definition. If the parameter is not in paramList, or FormatInfo is negative, the
                // DTO keeps its default. If the property value is not a boxed int, the cast throws
                // and the catch ends the method before anything is appended.
                Parameter thresholdParam = paramList.Items.GetItemByName("LedRangeColourRange1_UpperValue");
                if (thresholdParam != null)
                {
                    object objFormatInfo = thresholdParam.GetPropertyValue("FormatInfo", -1, "", methodArg);
                    int formatInfo = (int)objFormatInfo;
                    if (formatInfo >= 0)
                        displayAreasSettings.Decimals = formatInfo;
                }

                // Four upper values are read, one for each of ranges 1 to 4. No fifth threshold is
                // read, so range 5 is bounded only by the DTO's range ends.
                displayAreasSettings.Threshold1 = methodArg.Variables.GetVariable("LedRangeColourRange1_UpperValue").ValueDbl;
                displayAreasSettings.Threshold2 = methodArg.Variables.GetVariable("LedRangeColourRange2_UpperValue").ValueDbl;
                displayAreasSettings.Threshold3 = methodArg.Variables.GetVariable("LedRangeColourRange3_UpperValue").ValueDbl;
                displayAreasSettings.Threshold4 = methodArg.Variables.GetVariable("LedRangeColourRange4_UpperValue").ValueDbl;

                // GetRangeColour is called once per channel and range. In an unchecked context the
                // byte cast keeps only the low 8 bits, so 300 would become 44. All five ranges get
                // colours and UseColor true whatever NumberOfRanges says, so the picture generator
                // always receives five colours.
                displayAreasSettings.Range1Color_R = (byte)functions.GetRangeColour(methodArg, 1, "red");
                displayAreasSettings.Range1Color_G = (byte)functions.GetRangeColour(methodArg, 1, "green");
                displayAreasSettings.Range1Color_B = (byte)functions.GetRangeColour(methodArg, 1, "blue");
                displayAreasSettings.Range1UseColor = true;

                displayAreasSettings.Range2Color_R = (byte)functions.GetRangeColour(methodArg, 2, "red");
                displayAreasSettings.Range2Color_G = (byte)functions.GetRangeColour(methodArg, 2, "green");
                displayAreasSettings.Range2Color_B = (byte)functions.GetRangeColour(methodArg, 2, "blue");
                displayAreasSettings.Range2UseColor = true;

                displayAreasSettings.Range3Color_R = (byte)functions.GetRangeColour(methodArg, 3, "red");
                displayAreasSettings.Range3Color_G = (byte)functions.GetRangeColour(methodArg, 3, "green");
                displayAreasSettings.Range3Color_B = (byte)functions.GetRangeColour(methodArg, 3, "blue");
                displayAreasSettings.Range3UseColor = true;

                displayAreasSettings.Range4Color_R = (byte)functions.GetRangeColour(methodArg, 4, "red");
                displayAreasSettings.Range4Color_G = (byte)functions.GetRangeColour(methodArg, 4, "green");
                displayAreasSettings.Range4Color_B = (byte)functions.GetRangeColour(methodArg, 4, "blue");
                displayAreasSettings.Range4UseColor = true;

                displayAreasSettings.Range5Color_R = (byte)functions.GetRangeColour(methodArg, 5, "red");
                displayAreasSettings.Range5Color_G = (byte)functions.GetRangeColour(methodArg, 5, "green");
                displayAreasSettings.Range5Color_B = (byte)functions.GetRangeColour(methodArg, 5, "blue");
                displayAreasSettings.Range5UseColor = true;

                // The ranges are outlined in black, given as a hex colour string.
                displayAreasSettings.RangesOutlineColor = "#000000";

                // The same name registers the picture with AddImage and fills the Image element's
                // Name attribute, which is how the element refers to the picture. A page name "X"
                // gives "XVisualization".
                string imageName = sPageName + "Visualization";
                string img = PictureGenerator?.Invoke(PictureType.DisplayAreasSettings, displayAreasSettings);
                AddImage(imageName, PictureType.DisplayAreasSettings, displayAreasSettings, 0.75);

                // The picture goes in as a Parameter named DisplayAreasPicture with one Image
                // child. bool.ToString() writes the attribute values as "True".
                SXmlElement imageElement = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "DisplayAreasPicture", imageElement);
                Documentation.AddAttribute("Visible", true.ToString(), imageElement);
                Documentation.AddAttribute("Synchronized", true.ToString(), imageElement);

                SXmlElement image = new SXmlElement("Image");
                Documentation.AddAttribute("Name", imageName, image);
                imageElement.AddElement(image);

                // Appended before the range-count parameter and the pages, so the picture comes
                // first under the parent.
                parentElement.AddElement(imageElement);
                
                // This block-aware overload adds the range-count variable from block 0 directly to
                // the parent, outside any page.
                AddParameter("LedRangesNumRanges_SignalisationStyle", parentElement, BlockNo, SpecialPages.Indent.Standard);

                // This is a formatted string rather than a number. Each page whose following area
                // is not visible shows it, with the unit, as its upper value.
                string sStateMeasurementMin = VariablesAccess.GetValue("Level_AdjustmentData_MinPhysicalValue", BlockNo);
                string unit = numToUnit.Unit(methodArg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);

                // Each area page holds three rows: a lower bound, an upper bound and a colour
                // choice. The upper bound is the area's own threshold only when the next area is
                // visible; otherwise the fallback string is used. With three visible areas, page 3
                // finds DisplayArea4Visible false and shows sStateMeasurementMin plus the unit.
                if (functions.DisplayArea1Visible(methodArg))
                {
                    SXmlElement mainPage5 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), mainPage5);
                    Documentation.AddAttribute("PageName", "ColourSelection1", mainPage5);
                    Documentation.AddAttribute("Label", dictionary.Text("BakerT_sId_200616_125419"), mainPage5);

                    string sStateMeasurementRange = sStateMeasurementMin;
                    if (functions.DisplayArea2Visible(methodArg))
                        sStateMeasurementRange = VariablesAccess.GetValue("LedRangeColourRange1_UpperValue", BlockNo);
                    sStateMeasurementRange = sStateMeasurementRange + " " + unit;

                    // Only area 1 takes its lower bound from the DTO number, formatted with the
                    // functions' format string and number format. This row passes false where the
                    // other rows pass the variable's synchronisation state.
                    AddParameter("DisplayAreaRange1_MinValue", dictionary.Text("BakerT_sId_200616_123149"),
                        displayAreasSettings.RangeMin.ToString(functions.GetFormatString(methodArg), functions.Nfi), false, false, mainPage5);

                    // The upper-value row carries the variable's synchronisation state for block
                    // 0, while its shown value may be the fallback string.
                    AddParameter("LedRangeColourRange1_UpperValue", dictionary.Text("BakerT_sId_200707_090234"),
                        sStateMeasurementRange, VariablesAccess.IsSyncronized("LedRangeColourRange1_UpperValue", BlockNo), true, mainPage5);

                    AddParameter("LedRange1Colour_ColourSelection", dictionary.Text("BakerT_sId_180515_084638"),
                        VariablesAccess.GetValue("LedRange1Colour_ColourSelection", BlockNo),
                        VariablesAccess.IsSyncronized("LedRange1Colour_ColourSelection", BlockNo), true, mainPage5);
                        // The page is appended only after its rows are added, so it reaches the
                        // parent complete.
                        parentElement.AddElement(mainPage5);
                }

                // Area 2 repeats the pattern. Its lower bound is range 1's upper value, and its
                // upper bound depends on whether area 3 is visible.
                if (functions.DisplayArea2Visible(methodArg))
                {
                    SXmlElement mainPage5 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), mainPage5);
                    Documentation.AddAttribute("PageName", "ColourSelection2", mainPage5);
                    Documentation.AddAttribute("Label", dictionary.Text("BakerT_sId_200616_134627"), mainPage5);

                    string sStateMeasurementRange = sStateMeasurementMin;
                    if (functions.DisplayArea3Visible(methodArg))
                        sStateMeasurementRange = VariablesAccess.GetValue("LedRangeColourRange2_UpperValue", BlockNo);
                    sStateMeasurementRange = sStateMeasurementRange + " " + unit;

                    // The lower bound is range 1's upper value as a string with the unit. Each
                    // page's lower bound therefore matches the threshold text shown as the
                    // previous page's upper bound.
                    AddParameter("DisplayAreaRange2_MinValue", dictionary.Text("BakerT_sId_200616_123149"),
                        VariablesAccess.GetValue("LedRangeColourRange1_UpperValue", BlockNo) + " " + unit, false, false, mainPage5);

                    AddParameter("LedRangeColourRange2_UpperValue", dictionary.Text("BakerT_sId_200707_090234"),
                        sStateMeasurementRange, VariablesAccess.IsSyncronized("LedRangeColourRange2_UpperValue", BlockNo), true, mainPage5);

                    AddParameter("LedRange2Colour_ColourSelection", dictionary.Text("BakerT_sId_180515_084638"),
                        VariablesAccess.GetValue("LedRange2Colour_ColourSelection", BlockNo),
                        VariablesAccess.IsSyncronized("LedRange2Colour_ColourSelection", BlockNo), true, mainPage5);
                        parentElement.AddElement(mainPage5);
                }

                // Area 3 takes its lower bound from range 2's upper value. Its upper value falls
                // back when area 4 is hidden.
                if (functions.DisplayArea3Visible(methodArg))
                {
                    SXmlElement mainPage5 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), mainPage5);
                    Documentation.AddAttribute("PageName", "ColourSelection3", mainPage5);
                    Documentation.AddAttribute("Label", dictionary.Text("BakerT_sId_200616_134811"), mainPage5);

                    string sStateMeasurementRange = sStateMeasurementMin;
                    if (functions.DisplayArea4Visible(methodArg))
                        sStateMeasurementRange = VariablesAccess.GetValue("LedRangeColourRange3_UpperValue", BlockNo);
                    sStateMeasurementRange = sStateMeasurementRange + " " + unit;

                    AddParameter("DisplayAreaRange3_MinValue", dictionary.Text("BakerT_sId_200616_123149"),
                        VariablesAccess.GetValue("LedRangeColourRange2_UpperValue", BlockNo) + " " + unit, false, false, mainPage5);

                    AddParameter("LedRangeColourRange3_UpperValue", dictionary.Text("BakerT_sId_200707_090234"),
                        sStateMeasurementRange, VariablesAccess.IsSyncronized("LedRangeColourRange3_UpperValue", BlockNo), true, mainPage5);

                    AddParameter("LedRange3Colour_ColourSelection", dictionary.Text("BakerT_sId_180515_084638"),
                        VariablesAccess.GetValue("LedRange3Colour_ColourSelection", BlockNo),
                        VariablesAccess.IsSyncronized("LedRange3Colour_ColourSelection", BlockNo), true, mainPage5);
                        parentElement.AddElement(mainPage5);
                }

                // Area 4 takes its lower bound from range 3's upper value. Its upper value falls
                // back when area 5 is hidden.
                if (functions.DisplayArea4Visible(methodArg))
                {
                    SXmlElement mainPage5 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), mainPage5);
                    Documentation.AddAttribute("PageName", "ColourSelection4", mainPage5);
                    Documentation.AddAttribute("Label", dictionary.Text("BakerT_sId_200616_134927"), mainPage5);

                    string sStateMeasurementRange = sStateMeasurementMin;
                    if (functions.DisplayArea5Visible(methodArg))
                        sStateMeasurementRange = VariablesAccess.GetValue("LedRangeColourRange4_UpperValue", BlockNo);
                    sStateMeasurementRange = sStateMeasurementRange + " " + unit;

                    AddParameter("DisplayAreaRange4_MinValue", dictionary.Text("BakerT_sId_200616_123149"),
                        VariablesAccess.GetValue("LedRangeColourRange3_UpperValue", BlockNo) + " " + unit, false, false, mainPage5);

                    AddParameter("LedRangeColourRange4_UpperValue", dictionary.Text("BakerT_sId_200707_090234"),
                        sStateMeasurementRange, VariablesAccess.IsSyncronized("LedRangeColourRange4_UpperValue", BlockNo), true, mainPage5);

                    AddParameter("LedRange4Colour_ColourSelection", dictionary.Text("BakerT_sId_180515_084638"),
                        VariablesAccess.GetValue("LedRange4Colour_ColourSelection", BlockNo),
                        VariablesAccess.IsSyncronized("LedRange4Colour_ColourSelection", BlockNo), true, mainPage5);
                        parentElement.AddElement(mainPage5);
                }

                // Area 5 is last, so no visibility check follows it. Its page has only a lower
                // bound and a colour choice, with no upper-value row.
                if (functions.DisplayArea5Visible(methodArg))
                {
                    SXmlElement mainPage5 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), mainPage5);
                    Documentation.AddAttribute("PageName", "ColourSelection5", mainPage5);
                    Documentation.AddAttribute("Label", dictionary.Text("HolmA_sId_201104_113245"), mainPage5);

                    string sStateMeasurementRange = sStateMeasurementMin;
                    sStateMeasurementRange = sStateMeasurementRange + " " + unit;

                    // The lower bound is range 4's upper value, which closes the chain of
                    // thresholds across the five pages.
                    AddParameter("DisplayAreaRange5_MinValue", dictionary.Text("BakerT_sId_200616_123149"),
                        VariablesAccess.GetValue("LedRangeColourRange4_UpperValue", BlockNo) + " " + unit, false, false, mainPage5);


                    AddParameter("LedRange5Colour_ColourSelection", dictionary.Text("BakerT_sId_180515_084638"),
                        VariablesAccess.GetValue("LedRange5Colour_ColourSelection", BlockNo),
                        VariablesAccess.IsSyncronized("LedRange5Colour_ColourSelection", BlockNo), true, mainPage5);
                        parentElement.AddElement(mainPage5);
                }

            }
            catch (Exception ex)
            {
                // Any exception ends the method quietly: the message is kept only in a local
                // variable, elements already appended stay in parentElement, and the caller sees
                // no error.
                string strEx = ex.Message;
            }
        }

        /// <summary>
        /// Follows the same order as the Puls variant: DTO, picture, range-count parameter, then
        /// pages 1 to 5. BlockNo reaches only VariablesAccess lookups and block-aware AddParameter
        /// calls; the GetVariable reads through methodArg take no block. Each page adds an RGB row
        /// when its colour selection is visible, then a blink row. There is no separate lower-bound
        /// row.
        /// </summary>
        private void DisplayAreasSettingsBarMet(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            
            try
            {
                DtmMethodArgument methodArg = new DtmMethodArgument(devData, context, dictionary);
                // The functions object is looked up by the context's function namespace and cast.
                // If the lookup returns another type, the cast throws and the catch exits before
                // anything is appended.
                P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                int numRanges = 0;
                // Swing devices take the range count from a different variable than other devices.
                // Both values are offset by one: a stored 3 gives 4.
                if (P3Functions.IsSwing(methodArg.Context.DeviceTypeId))
                    numRanges = methodArg.Variables.GetVariable("GlobalSignalisationStyleNumRanges_SignalisationStyle").ValueInt + 1;
                else
                    numRanges = methodArg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt + 1;

                UnitList numToUnit = functions.GetUnitList(methodArg);


                // Same clamping as above, so the count is at least 1. Here the range ends come
                // from the adjustment range variables.
                DisplayAreasSettingsDto displayAreasSettings = new DisplayAreasSettingsDto()
                {
                    NumberOfRanges = numRanges <= 1 ? 1 : numRanges,
                    RangeMin = methodArg.Variables.GetVariable("AdjustmentPhysicalRangeMin").ValueDbl,
                    RangeMax = methodArg.Variables.GetVariable("AdjustmentPhysicalRangeMax").ValueDbl,
                    Unit = numToUnit.Unit(methodArg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt)
                };

                // PercentScale is set only for MetV2 devices, and other devices keep the DTO
                // default. A ColourBaseBlockNo of exactly 3 selects the differential measurement
                // range; any other value selects the standard range.
                if (P3Functions.IsMetV2(methodArg.Context.DeviceTypeId))
                {
                    if (methodArg.Variables.GetVariable("ColourBaseBlockNo").ValueInt == 3)
                    {
                        displayAreasSettings.PercentScale = DisplayAreasSettingsDto.PercentScaleMode.differentialMeasurementRange;
                    }
                    else
                    {
                        displayAreasSettings.PercentScale = DisplayAreasSettingsDto.PercentScaleMode.standardRange;
                    }
                }

                // Same decimals rule as the Puls variant, applied to the current-output range 1
                // parameter.
                Parameter thresholdParam = paramList.Items.GetItemByName("ColourSelectionCurrentOutputRange1_UpperValue");
                if (thresholdParam != null)
                {
                    object objFormatInfo = thresholdParam.GetPropertyValue("FormatInfo", -1, "", methodArg);
                    int formatInfo = (int)objFormatInfo;
                    if (formatInfo >= 0)
                        displayAreasSettings.Decimals = formatInfo;
                }

                // Four thresholds separate the five colour ranges, as in the Puls variant.
                displayAreasSettings.Threshold1 = methodArg.Variables.GetVariable("ColourSelectionCurrentOutputRange1_UpperValue").ValueDbl;
                displayAreasSettings.Threshold2 = methodArg.Variables.GetVariable("ColourSelectionCurrentOutputRange2_UpperValue").ValueDbl;
                displayAreasSettings.Threshold3 = methodArg.Variables.GetVariable("ColourSelectionCurrentOutputRange3_UpperValue").ValueDbl;
                displayAreasSettings.Threshold4 = methodArg.Variables.GetVariable("ColourSelectionCurrentOutputRange4_UpperValue").ValueDbl;

                // All five ranges get colours and UseColor true, whatever the range count.
                displayAreasSettings.Range1Color_R = (byte)functions.GetRangeColour(methodArg, 1, "red");
                displayAreasSettings.Range1Color_G = (byte)functions.GetRangeColour(methodArg, 1, "green");
                displayAreasSettings.Range1Color_B = (byte)functions.GetRangeColour(methodArg, 1, "blue");
                displayAreasSettings.Range1UseColor = true;

                displayAreasSettings.Range2Color_R = (byte)functions.GetRangeColour(methodArg, 2, "red");
                displayAreasSettings.Range2Color_G = (byte)functions.GetRangeColour(methodArg, 2, "green");
                displayAreasSettings.Range2Color_B = (byte)functions.GetRangeColour(methodArg, 2, "blue");
                displayAreasSettings.Range2UseColor = true;

                displayAreasSettings.Range3Color_R = (byte)functions.GetRangeColour(methodArg, 3, "red");
                displayAreasSettings.Range3Color_G = (byte)functions.GetRangeColour(methodArg, 3, "green");
                displayAreasSettings.Range3Color_B = (byte)functions.GetRangeColour(methodArg, 3, "blue");
                displayAreasSettings.Range3UseColor = true;

                displayAreasSettings.Range4Color_R = (byte)functions.GetRangeColour(methodArg, 4, "red");
                displayAreasSettings.Range4Color_G = (byte)functions.GetRangeColour(methodArg, 4, "green");
                displayAreasSettings.Range4Color_B = (byte)functions.GetRangeColour(methodArg, 4, "blue");
                displayAreasSettings.Range4UseColor = true;

                displayAreasSettings.Range5Color_R = (byte)functions.GetRangeColour(methodArg, 5, "red");
                displayAreasSettings.Range5Color_G = (byte)functions.GetRangeColour(methodArg, 5, "green");
                displayAreasSettings.Range5Color_B = (byte)functions.GetRangeColour(methodArg, 5, "blue");
                displayAreasSettings.Range5UseColor = true;

                displayAreasSettings.RangesOutlineColor = "#000000";

                // The picture name and the Image element's Name must match so that the element
                // refers to the registered picture.
                string imageName = sPageName + "Visualization";
                string img = PictureGenerator?.Invoke(PictureType.DisplayAreasSettings, displayAreasSettings);
                AddImage(imageName, PictureType.DisplayAreasSettings, displayAreasSettings, 0.75);

                SXmlElement imageElement = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "DisplayAreasPicture", imageElement);
                Documentation.AddAttribute("Visible", true.ToString(), imageElement);
                Documentation.AddAttribute("Synchronized", true.ToString(), imageElement);

                SXmlElement image = new SXmlElement("Image");
                Documentation.AddAttribute("Name", imageName, image);
                imageElement.AddElement(image);

                parentElement.AddElement(imageElement);

                // This row always shows the CurrentOutput signalisation variable, whichever
                // variable supplied numRanges above.
                AddParameter("GlobalSignalisationStyleCurrentOutput_SignalisationStyle", parentElement, BlockNo, SpecialPages.Indent.Standard);

                // The fallback upper-bound text comes from the range maximum variable in BlockNo.
                // It is used on any page whose following area is hidden.
                string sStateMeasurementMin = VariablesAccess.GetValue("AdjustmentPhysicalRangeMax", BlockNo);
                // A single string is shared by all pages for both the upper-value text and the RGB
                // text. Each page resets it from sStateMeasurementMin before use, so nothing
                // carries over between pages.
                string sStateMeasurementRange = "";
                string unit = numToUnit.Unit(methodArg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);

                // An area 1 page holds the upper value, the colour choice, an optional RGB row and
                // a blink row, with no lower-bound row. Its upper value falls back when area 2 is
                // hidden.
                if (functions.DisplayArea1Visible(methodArg))
                {
                    SXmlElement mainPage5 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), mainPage5);
                    Documentation.AddAttribute("PageName", "ColourSelection1", mainPage5);
                    Documentation.AddAttribute("Label", dictionary.Text("BakerT_sId_200616_125419"), mainPage5);

                    sStateMeasurementRange = sStateMeasurementMin;
                    if (functions.DisplayArea2Visible(methodArg))
                        sStateMeasurementRange = VariablesAccess.GetValue("ColourSelectionCurrentOutputRange1_UpperValue", BlockNo);
                    sStateMeasurementRange = sStateMeasurementRange + " " + unit;

                    AddParameter("ColourSelectionCurrentOutputRange1_UpperValue", dictionary.Text("BakerT_sId_200707_090234"),
                        sStateMeasurementRange, VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange1_UpperValue", BlockNo), true, mainPage5);

                    AddParameter("ColourSelectionCurrentOutputRange1_ColourSelection", dictionary.Text("BakerT_sId_180515_084638"),
                        VariablesAccess.GetValue("ColourSelectionCurrentOutputRange1_ColourSelection", BlockNo),
                        VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange1_ColourSelection", BlockNo), true, mainPage5);

                    // The RGB row appears only when the colour selection for range 1 is visible.
                    // It joins the three string values with colons, so "255", "0" and "0" give
                    // "255:0:0". This reuses the shared string after the upper-value row has
                    // already been added.
                    if (functions.ColourSelectionRange1Visible(methodArg))
                    {
                        sStateMeasurementRange = methodArg.Variables.GetVariable("ColourRgbValueCurrentOutputRange1_Red").ValueStr;
                        sStateMeasurementRange = sStateMeasurementRange + ":" + methodArg.Variables.GetVariable("ColourRgbValueCurrentOutputRange1_Green").ValueStr;
                        sStateMeasurementRange = sStateMeasurementRange + ":" + methodArg.Variables.GetVariable("ColourRgbValueCurrentOutputRange1_Blue").ValueStr;

                        AddParameter("ColourRgbValueCurrentOutputRange1_RGB",
                            methodArg.Dictionary.Text("BakerT_sId_180515_084638"), sStateMeasurementRange, mainPage5);
                    }

                    // The blink row is added last through the block-aware overload, and then the
                    // finished page is appended.
                    AddParameter("LedRange1Blink_Blink", mainPage5, BlockNo, SpecialPages.Indent.Standard);
                    parentElement.AddElement(mainPage5);
                }

                // Area 2 repeats the area 1 layout. Its upper value falls back when area 3 is
                // hidden.
                if (functions.DisplayArea2Visible(methodArg))
                {
                    SXmlElement mainPage5 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), mainPage5);
                    Documentation.AddAttribute("PageName", "ColourSelection2", mainPage5);
                    Documentation.AddAttribute("Label", dictionary.Text("BakerT_sId_200616_134627"), mainPage5);

                    sStateMeasurementRange = sStateMeasurementMin;
                    if (functions.DisplayArea3Visible(methodArg))
                        sStateMeasurementRange = VariablesAccess.GetValue("ColourSelectionCurrentOutputRange2_UpperValue", BlockNo);
                    sStateMeasurementRange = sStateMeasurementRange + " " + unit;

                    AddParameter("ColourSelectionCurrentOutputRange2_UpperValue", dictionary.Text("BakerT_sId_200707_090234"),
                        sStateMeasurementRange, VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange2_UpperValue", BlockNo), true, mainPage5);

                    AddParameter("ColourSelectionCurrentOutputRange2_ColourSelection", dictionary.Text("BakerT_sId_180515_084638"),
                        VariablesAccess.GetValue("ColourSelectionCurrentOutputRange2_ColourSelection", BlockNo),
                        VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange2_ColourSelection", BlockNo), true, mainPage5);

                    // The RGB text is built from range 2's channel variables only when that
                    // range's colour selection is visible.
                    if (functions.ColourSelectionRange2Visible(methodArg))
                    {
                        sStateMeasurementRange = methodArg.Variables.GetVariable("ColourRgbValueCurrentOutputRange2_Red").ValueStr;
                        sStateMeasurementRange = sStateMeasurementRange + ":" + methodArg.Variables.GetVariable("ColourRgbValueCurrentOutputRange2_Green").ValueStr;
                        sStateMeasurementRange = sStateMeasurementRange + ":" + methodArg.Variables.GetVariable("ColourRgbValueCurrentOutputRange2_Blue").ValueStr;

                        AddParameter("ColourRgbValueCurrentOutputRange2_RGB",
                            methodArg.Dictionary.Text("BakerT_sId_180515_084638"), sStateMeasurementRange, mainPage5);
                    }
                    AddParameter("LedRange2Blink_Blink", mainPage5, BlockNo, SpecialPages.Indent.Standard);
                    parentElement.AddElement(mainPage5);
                }

                // Area 3 repeats the layout. Its upper value falls back when area 4 is hidden.
                if (functions.DisplayArea3Visible(methodArg))
                {
                    SXmlElement mainPage5 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), mainPage5);
                    Documentation.AddAttribute("PageName", "ColourSelection3", mainPage5);
                    Documentation.AddAttribute("Label", dictionary.Text("BakerT_sId_200616_134811"), mainPage5);

                    sStateMeasurementRange = sStateMeasurementMin;
                    if (functions.DisplayArea4Visible(methodArg))
                        sStateMeasurementRange = VariablesAccess.GetValue("ColourSelectionCurrentOutputRange3_UpperValue", BlockNo);
                    sStateMeasurementRange = sStateMeasurementRange + " " + unit;

                    AddParameter("ColourSelectionCurrentOutputRange3_UpperValue", dictionary.Text("BakerT_sId_200707_090234"),
                        sStateMeasurementRange, VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange3_UpperValue", BlockNo), true, mainPage5);

                    AddParameter("ColourSelectionCurrentOutputRange3_ColourSelection", dictionary.Text("BakerT_sId_180515_084638"),
                        VariablesAccess.GetValue("ColourSelectionCurrentOutputRange3_ColourSelection", BlockNo),
                        VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange3_ColourSelection", BlockNo), true, mainPage5);

                    if (functions.ColourSelectionRange3Visible(methodArg))
                    {
                        sStateMeasurementRange = methodArg.Variables.GetVariable("ColourRgbValueCurrentOutputRange3_Red").ValueStr;
                        sStateMeasurementRange = sStateMeasurementRange + ":" + methodArg.Variables.GetVariable("ColourRgbValueCurrentOutputRange3_Green").ValueStr;
                        sStateMeasurementRange = sStateMeasurementRange + ":" + methodArg.Variables.GetVariable("ColourRgbValueCurrentOutputRange3_Blue").ValueStr;

                        AddParameter("ColourRgbValueCurrentOutputRange3_RGB",
                            methodArg.Dictionary.Text("BakerT_sId_180515_084638"), sStateMeasurementRange, mainPage5);
                    }
                    AddParameter("LedRange3Blink_Blink", mainPage5, BlockNo, SpecialPages.Indent.Standard);
                    parentElement.AddElement(mainPage5);
                }

                // Area 4 repeats the layout. Its upper value falls back when area 5 is hidden.
                if (functions.DisplayArea4Visible(methodArg))
                {
                    SXmlElement mainPage5 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), mainPage5);
                    Documentation.AddAttribute("PageName", "ColourSelection4", mainPage5);
                    Documentation.AddAttribute("Label", dictionary.Text("BakerT_sId_200616_134927"), mainPage5);

                    sStateMeasurementRange = sStateMeasurementMin;
                    if (functions.DisplayArea5Visible(methodArg))
                        sStateMeasurementRange = VariablesAccess.GetValue("ColourSelectionCurrentOutputRange4_UpperValue", BlockNo);
                    sStateMeasurementRange = sStateMeasurementRange + " " + unit;

                    AddParameter("ColourSelectionCurrentOutputRange4_UpperValue", dictionary.Text("BakerT_sId_200707_090234"),
                        sStateMeasurementRange, VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange4_UpperValue", BlockNo), true, mainPage5);

                    AddParameter("ColourSelectionCurrentOutputRange4_ColourSelection", dictionary.Text("BakerT_sId_180515_084638"),
                        VariablesAccess.GetValue("ColourSelectionCurrentOutputRange4_ColourSelection", BlockNo),
                        VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange4_ColourSelection", BlockNo), true, mainPage5);

                    if (functions.ColourSelectionRange4Visible(methodArg))
                    {
                        sStateMeasurementRange = methodArg.Variables.GetVariable("ColourRgbValueCurrentOutputRange4_Red").ValueStr;
                        sStateMeasurementRange = sStateMeasurementRange + ":" + methodArg.Variables.GetVariable("ColourRgbValueCurrentOutputRange4_Green").ValueStr;
                        sStateMeasurementRange = sStateMeasurementRange + ":" + methodArg.Variables.GetVariable("ColourRgbValueCurrentOutputRange4_Blue").ValueStr;

                        AddParameter("ColourRgbValueCurrentOutputRange4_RGB",
                            methodArg.Dictionary.Text("BakerT_sId_180515_084638"), sStateMeasurementRange, mainPage5);
                    }
                    AddParameter("LedRange4Blink_Blink", mainPage5, BlockNo, SpecialPages.Indent.Standard);
                    parentElement.AddElement(mainPage5);
                }

                // Area 5 has no following area, so its upper value always shows the fallback text
                // plus the unit.
                if (functions.DisplayArea5Visible(methodArg))
                {
                    SXmlElement mainPage5 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), mainPage5);
                    Documentation.AddAttribute("PageName", "ColourSelection5", mainPage5);
                    Documentation.AddAttribute("Label", dictionary.Text("HolmA_sId_201104_113245"), mainPage5);

                    sStateMeasurementRange = sStateMeasurementMin;
                    sStateMeasurementRange = sStateMeasurementRange + " " + unit;

                    // The shown value is the fallback string, while the synchronisation state is
                    // taken from range 5's upper value in BlockNo.
                    AddParameter("ColourSelectionCurrentOutputRange5_UpperValue", dictionary.Text("BakerT_sId_200707_090234"),
                        sStateMeasurementRange, VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange5_UpperValue", BlockNo), true, mainPage5);


                    AddParameter("ColourSelectionCurrentOutputRange5_ColourSelection", dictionary.Text("BakerT_sId_180515_084638"),
                        VariablesAccess.GetValue("ColourSelectionCurrentOutputRange5_ColourSelection", BlockNo),
                        VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange5_ColourSelection", BlockNo), true, mainPage5);

                    // The RGB row for range 5 follows the same colon-joined format as the other
                    // pages.
                    if (functions.ColourSelectionRange5Visible(methodArg))
                    {
                        sStateMeasurementRange = methodArg.Variables.GetVariable("ColourRgbValueCurrentOutputRange5_Red").ValueStr;
                        sStateMeasurementRange = sStateMeasurementRange + ":" + methodArg.Variables.GetVariable("ColourRgbValueCurrentOutputRange5_Green").ValueStr;
                        sStateMeasurementRange = sStateMeasurementRange + ":" + methodArg.Variables.GetVariable("ColourRgbValueCurrentOutputRange5_Blue").ValueStr;

                        AddParameter("ColourRgbValueCurrentOutputRange5_RGB",
                            methodArg.Dictionary.Text("BakerT_sId_180515_084638"), sStateMeasurementRange, mainPage5);
                    }
                    AddParameter("LedRange5Blink_Blink", mainPage5, BlockNo, SpecialPages.Indent.Standard);
                    parentElement.AddElement(mainPage5);
                }
            }
            catch (Exception ex)
            {
                // As in the Puls variant, exceptions are swallowed, partial output stays in
                // parentElement, and the caller gets no signal.
                string strEx = ex.Message;
            }
        }
    }
}
