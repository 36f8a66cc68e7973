/*
 * Builds the documentation entries for the display and LED signalling settings of several device
 * families by appending XML elements to a parent element supplied by the caller.
 * DisplayAreasSettingsSwing collects limits, thresholds and range colours into a DTO. It passes
 * the DTO to the picture generator and AddImage, appends a picture parameter that names that
 * image, and then appends one Page element per visible display area. The other methods append
 * parameter rows whose presence depends on device variables or on visibility checks of a functions
 * object looked up by the context's function namespace. All methods share the devData, context and
 * dictionary fields through a DtmMethodArgument they each build, and rows appear in the parent in
 * exactly the order the AddParameter calls run.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.Documentation.Contracts.DataObjects;
using ZALVAREN.Documentation.Contracts.Enums;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    /// <summary>
    /// Worker class holding EDD-specific special pages.
    /// 
    /// The Idea is that these methods are needed only in 
    /// very few specific EDD devices.
    /// </summary>
    public partial class SpecialPages
    {
        /// <summary>
        /// Generates the display areas settings page including the display areas picture
        /// </summary>
        /// <param name="sPageName">Page name of the generated page</param>
        /// <param name="parentElement">Parent XML elements for the new parameters</param>
        private void DisplayAreasSettingsSwing(string sPageName, SXmlElement parentElement)
        {
            // Every variable read, synchronization check and name-based parameter row in this page
            // uses block 0, held in one local so all calls agree.
            int blockNo = 0;
            // Any exception below ends the page at that point. Elements already appended to
            // parentElement stay there, and the caller gets no exception back, so a partial page
            // is possible.
            try
            {
                // args bundles device data, context and dictionary. Every GetVariable call,
                // visibility check and colour lookup below goes through it, so it has to exist
                // before anything else runs.
                DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
                // The functions object is looked up by the context's function namespace and cast
                // to P3Functions. A non-null result of another type makes the cast throw, and the
                // catch then ends the page before any element has been appended.
                var functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                // The 0 is only a starting value and is replaced on the next statement.
                int ranges = 0;
                // The stored value counts one fewer than the number of ranges, so 2 becomes 3
                // ranges. The +1 happens before the clamp below.
                ranges = args.Variables.GetVariable("GlobalSignalisationStyleNumRanges_SignalisationStyle").ValueInt + 1;
                // The unit list supplies the same unit entry twice: once for the picture DTO and
                // once as the text suffix of each area's upper bound.
                UnitList unitList = functions.GetUnitList(args);


                // info collects everything the picture needs. It is filled completely before
                // PictureGenerator and AddImage read it, so any new picture field must be set
                // above the Picture region.
                DisplayAreasSettingsDto info = new DisplayAreasSettingsDto();
                // Keeps the picture at one or more ranges. A stored 0 gives 1, and a negative
                // value would give 0 or less, so it is raised to 1.
                info.NumberOfRanges = ranges <= 1 ? 1 : ranges;
                // The failure lower and upper limits give the scale of the picture. The upper
                // limit is also the bound shown for the top visible area further down.
                info.RangeMin = args.Variables.GetVariable("StateTransitionsFailureHz_LowerLimit").ValueDbl;
                info.RangeMax = args.Variables.GetVariable("StateTransitionsFailureHz_UpperLimit").ValueDbl;
                info.Unit = unitList.Unit(38);

                // The format info of the range-1 upper value parameter decides how many decimals
                // the picture prints. The lookup is by name in paramList and may return null, and
                // then Decimals is left untouched. The braces that follow only group the lines.
                var parameterSwingDisplayedValueMask = paramList.Items.GetItemByName("ColourSelectionFrequencyRange1_UpperValue");
                {
                    if (parameterSwingDisplayedValueMask != null)
                    {
                        // The default of -1 marks a format that gives no decimals. Only a value of
                        // 0 or more replaces the Decimals default of the DTO.
                        int decimals = (int)parameterSwingDisplayedValueMask.GetPropertyValue("FormatInfo", -1, "", args);
                        if (decimals >= 0)
                            info.Decimals = decimals;
                    }
                }


                // Four thresholds separate five colour ranges. The fifth range has no upper value
                // of its own here, which matches the area pages below, where the top area shows
                // the failure upper limit.
                info.Threshold1 = args.Variables.GetVariable("ColourSelectionFrequencyRange1_UpperValue").ValueDbl;
                info.Threshold2 = args.Variables.GetVariable("ColourSelectionFrequencyRange2_UpperValue").ValueDbl;
                info.Threshold3 = args.Variables.GetVariable("ColourSelectionFrequencyRange3_UpperValue").ValueDbl;
                info.Threshold4 = args.Variables.GetVariable("ColourSelectionFrequencyRange4_UpperValue").ValueDbl;

                // The byte cast keeps only the low eight bits, so each colour component is
                // expected to be in 0..255.
                info.Range1Color_R = (byte)functions.GetRangeColour(args, 1, "red");
                // Green and blue come from the same range lookup, so each range calls
                // GetRangeColour three times with the range number 1 to 5 and a component name.
                info.Range1Color_G = (byte)functions.GetRangeColour(args, 1, "green");
                info.Range1Color_B = (byte)functions.GetRangeColour(args, 1, "blue");
                // The use-colour flag is set for all five ranges, whatever NumberOfRanges holds,
                // so the picture always receives a colour for every range.
                info.Range1UseColor = true;

                // Range 2 repeats the range 1 pattern with range number 2.
                info.Range2Color_R = (byte)functions.GetRangeColour(args, 2, "red");
                info.Range2Color_G = (byte)functions.GetRangeColour(args, 2, "green");
                info.Range2Color_B = (byte)functions.GetRangeColour(args, 2, "blue");
                info.Range2UseColor = true;

                // Range 3 repeats the pattern with range number 3.
                info.Range3Color_R = (byte)functions.GetRangeColour(args, 3, "red");
                info.Range3Color_G = (byte)functions.GetRangeColour(args, 3, "green");
                info.Range3Color_B = (byte)functions.GetRangeColour(args, 3, "blue");
                info.Range3UseColor = true;

                // Range 4 repeats the pattern with range number 4.
                info.Range4Color_R = (byte)functions.GetRangeColour(args, 4, "red");
                info.Range4Color_G = (byte)functions.GetRangeColour(args, 4, "green");
                info.Range4Color_B = (byte)functions.GetRangeColour(args, 4, "blue");
                info.Range4UseColor = true;

                // Range 5 is read even though it has no threshold, so the colour of the top range
                // is always available to the picture.
                info.Range5Color_R = (byte)functions.GetRangeColour(args, 5, "red");
                info.Range5Color_G = (byte)functions.GetRangeColour(args, 5, "green");
                info.Range5Color_B = (byte)functions.GetRangeColour(args, 5, "blue");
                info.Range5UseColor = true;

                // Outline
                info.RangesOutlineColor = "#000000";
                #region Picture
                {
                    // The same name is given to AddImage and to the Image reference below, so the
                    // parameter can point at the generated picture. Both must stay equal.
                    string imageName = sPageName + "Visualization";
                    // Because of the null-conditional call, the generator runs only when a
                    // delegate is assigned. When none is assigned, image stays null and no
                    // exception is raised.
                    string image = PictureGenerator?.Invoke(PictureType.DisplayAreasSettings, info);
                    // AddImage registers the picture under imageName, built from the same info
                    // object, so its data matches what the generator received.
                    AddImage(imageName, PictureType.DisplayAreasSettings, info, 0.75);

                    // Append the created image for Swing
                    SXmlElement xmlParam = new SXmlElement("Parameter");
                    // The parameter is named DisplayAreasPicture. Visible and Synchronized are
                    // written with bool.ToString, which produces the text "True".
                    Documentation.AddAttribute("Name", "DisplayAreasPicture", xmlParam);
                    Documentation.AddAttribute("Visible", true.ToString(), xmlParam);
                    Documentation.AddAttribute("Synchronized", true.ToString(), xmlParam);
                    // The Image child carries only the name, which ties the parameter to the
                    // picture registered by AddImage.
                    SXmlElement imageRef = new SXmlElement("Image");
                    Documentation.AddAttribute("Name", imageName, imageRef);
                    xmlParam.AddElement(imageRef);
                    // The picture parameter is appended before any other row, so it always heads
                    // this page in parentElement.
                    parentElement.AddElement(xmlParam);
                }

                #endregion

                // The number-of-ranges row comes right after the picture and before the per-area
                // pages, and it uses the name-based overload with block 0.
                AddParameter("GlobalSignalisationStyleNumRanges_SignalisationStyle", parentElement, blockNo, Indent.Standard);
                // The failure upper limit is the value shown as the upper bound of whichever
                // display area is the last visible one.
                string upperFrequencyValue = VariablesAccess.GetValue("StateTransitionsFailureHz_UpperLimit", blockNo);
                // This one string is reused by every area block. Each block overwrites it
                // completely before use, so no value carries over from one area to the next.
                string upperFrequencyValueBackground = "";
                // The same unit list entry as info.Unit, so the picture and the text rows show the
                // same unit.
                string unit = unitList.Unit(38);


                // Area n shows its own upper threshold only when area n+1 is also visible.
                // Otherwise it is the top area and shows the failure upper limit. With areas 1 and
                // 2 visible, area 1 shows Range1_UpperValue and area 2 shows the upper limit.
                if (functions.DisplayArea1Visible(args))
                {
                    // Each visible area becomes its own Page element. It is filled completely and
                    // only then appended, so a failure inside the block leaves no half-built area
                    // page in parentElement.
                    SXmlElement tmpElem = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), tmpElem);
                    Documentation.AddAttribute("PageName", "ColourSelection1", tmpElem);
                    Documentation.AddAttribute("Label", dictionary.Text("EditorA_sId_200616_125419"), tmpElem);
                    // The failure upper limit is the starting value. It is replaced only when a
                    // following area exists.
                    string highFrequencyMeasurePointValue = upperFrequencyValue;
                    if (functions.DisplayArea2Visible(args))
                    {
                        highFrequencyMeasurePointValue = VariablesAccess.GetValue("ColourSelectionFrequencyRange1_UpperValue", blockNo);
                    }
                    // The value text is followed by a space and the unit from the unit list.
                    highFrequencyMeasurePointValue = highFrequencyMeasurePointValue + " " + unit;
                    // This overload receives the composed text as the value, so the row shows the
                    // area's upper bound with its unit, not the raw variable. The synchronization
                    // state is still taken from the range-1 upper value variable.
                    AddParameter(
                                "ColourSelectionFrequencyRange1_UpperValue",
                                dictionary.Text("EditorA_sId_200707_090234"),
                                highFrequencyMeasurePointValue,
                                VariablesAccess.IsSyncronized("ColourSelectionFrequencyRange1_UpperValue", blockNo),
                                true,
                                tmpElem);
                    // The colour selection row shows the text value of the range-1 colour choice,
                    // with its own synchronization state.
                    AddParameter(
                            "ColourSelectionFrequencyRange1_ColourSelection",
                            dictionary.Text("EditorA_sId_180515_084638"),
                            VariablesAccess.GetValue("ColourSelectionFrequencyRange1_ColourSelection", blockNo),
                            VariablesAccess.IsSyncronized("ColourSelectionFrequencyRange1_ColourSelection", blockNo),
                            true,
                            tmpElem);
                    // The RGB row is shown only when custom colour selection is visible for this
                    // range. The three components are joined with colons, for example "255:0:0".
                    if (functions.ColourSelectionRange1Visible(args))
                    {
                        // ValueStr gives the string form of each component, and the strings are
                        // joined exactly as read, with no range check or padding.
                        upperFrequencyValueBackground = args.Variables.GetVariable("ColourRgbValueFrequencyRange1_Red").ValueStr;
                        upperFrequencyValueBackground = upperFrequencyValueBackground + ":" + args.Variables.GetVariable("ColourRgbValueFrequencyRange1_Green").ValueStr;
                        upperFrequencyValueBackground = upperFrequencyValueBackground + ":" + args.Variables.GetVariable("ColourRgbValueFrequencyRange1_Blue").ValueStr;
                        // This four-argument overload takes a label and a ready-made value text
                        // but no synchronization flag. The label is the same dictionary text used
                        // for the colour selection row.
                        AddParameter(
                                    "ColourRgbValueCurrentOutputRange1_RGB",
                                    args.Dictionary.Text("EditorA_sId_180515_084638"),
                                    upperFrequencyValueBackground,
                                    tmpElem);
                    }
                    // The blink row uses the name-based overload, which reads the variable itself
                    // at block 0 with standard indent.
                    AddParameter("LedFrequencyRange1Blink_Blink", tmpElem, blockNo, Indent.Standard);
                    // Areas are appended in number order 1 to 5, skipping hidden ones, so the page
                    // order follows the area numbers.
                    parentElement.AddElement(tmpElem);
                }


                // Same layout as area 1. The next-area check here is area 3.
                if (functions.DisplayArea2Visible(args))
                {
                    // Page name ColourSelection2 and its own dictionary label distinguish this
                    // area. The other attributes match area 1.
                    SXmlElement tmpElem = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), tmpElem);
                    Documentation.AddAttribute("PageName", "ColourSelection2", tmpElem);
                    Documentation.AddAttribute("Label", dictionary.Text("EditorA_sId_200616_134627"), tmpElem);
                    string highFrequencyMeasurePointValue = upperFrequencyValue;
                    // Worked example: with three visible areas, area 2 shows Range2_UpperValue
                    // here, and area 3 later shows the failure upper limit because area 4 is
                    // hidden.
                    if (functions.DisplayArea3Visible(args))
                    {
                        highFrequencyMeasurePointValue = VariablesAccess.GetValue("ColourSelectionFrequencyRange2_UpperValue", blockNo);
                    }
                    // A space and the unit are appended, as for area 1.
                    highFrequencyMeasurePointValue = highFrequencyMeasurePointValue + " " + unit;
                    AddParameter(
                                "ColourSelectionFrequencyRange2_UpperValue",
                                dictionary.Text("EditorA_sId_200707_090234"),
                                highFrequencyMeasurePointValue,
                                VariablesAccess.IsSyncronized("ColourSelectionFrequencyRange2_UpperValue", blockNo),
                                true,
                                tmpElem);
                    AddParameter(
                            "ColourSelectionFrequencyRange2_ColourSelection",
                            dictionary.Text("EditorA_sId_180515_084638"),
                            VariablesAccess.GetValue("ColourSelectionFrequencyRange2_ColourSelection", blockNo),
                            VariablesAccess.IsSyncronized("ColourSelectionFrequencyRange2_ColourSelection", blockNo),
                            true,
                            tmpElem);
                    // The shared background string is rebuilt from the range-2 components, so no
                    // text from area 1 can leak in.
                    if (functions.ColourSelectionRange2Visible(args))
                    {
                        upperFrequencyValueBackground = args.Variables.GetVariable("ColourRgbValueFrequencyRange2_Red").ValueStr;
                        upperFrequencyValueBackground = upperFrequencyValueBackground + ":" + args.Variables.GetVariable("ColourRgbValueFrequencyRange2_Green").ValueStr;
                        upperFrequencyValueBackground = upperFrequencyValueBackground + ":" + args.Variables.GetVariable("ColourRgbValueFrequencyRange2_Blue").ValueStr;
                        AddParameter(
                                    "ColourRgbValueCurrentOutputRange2_RGB",
                                    args.Dictionary.Text("EditorA_sId_180515_084638"),
                                    upperFrequencyValueBackground,
                                    tmpElem);
                    }
                    // Range 2 blink row, again at block 0 with standard indent.
                    AddParameter("LedFrequencyRange2Blink_Blink", tmpElem, blockNo, Indent.Standard);
                    parentElement.AddElement(tmpElem);
                }

                // Same layout as area 1. The next-area check here is area 4.
                if (functions.DisplayArea3Visible(args))
                {
                    // Page name ColourSelection3 with its own dictionary label.
                    SXmlElement tmpElem = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), tmpElem);
                    Documentation.AddAttribute("PageName", "ColourSelection3", tmpElem);
                    Documentation.AddAttribute("Label", dictionary.Text("EditorA_sId_200616_134811"), tmpElem);
                    string highFrequencyMeasurePointValue = upperFrequencyValue;
                    // Area 3 ends at its own threshold only when area 4 exists. Otherwise it is
                    // the top area and keeps the failure upper limit.
                    if (functions.DisplayArea4Visible(args))
                    {
                        highFrequencyMeasurePointValue = VariablesAccess.GetValue("ColourSelectionFrequencyRange3_UpperValue", blockNo);
                    }
                    highFrequencyMeasurePointValue = highFrequencyMeasurePointValue + " " + unit;
                    AddParameter(
                                "ColourSelectionFrequencyRange3_UpperValue",
                                dictionary.Text("EditorA_sId_200707_090234"),
                                highFrequencyMeasurePointValue,
                                VariablesAccess.IsSyncronized("ColourSelectionFrequencyRange3_UpperValue", blockNo),
                                true,
                                tmpElem);
                    AddParameter(
                            "ColourSelectionFrequencyRange3_ColourSelection",
                            dictionary.Text("EditorA_sId_180515_084638"),
                            VariablesAccess.GetValue("ColourSelectionFrequencyRange3_ColourSelection", blockNo),
                            VariablesAccess.IsSyncronized("ColourSelectionFrequencyRange3_ColourSelection", blockNo),
                            true,
                            tmpElem);
                    // The RGB row for range 3 depends on the range-3 colour-selection check, not
                    // on the area check above.
                    if (functions.ColourSelectionRange3Visible(args))
                    {
                        upperFrequencyValueBackground = args.Variables.GetVariable("ColourRgbValueFrequencyRange3_Red").ValueStr;
                        upperFrequencyValueBackground = upperFrequencyValueBackground + ":" + args.Variables.GetVariable("ColourRgbValueFrequencyRange3_Green").ValueStr;
                        upperFrequencyValueBackground = upperFrequencyValueBackground + ":" + args.Variables.GetVariable("ColourRgbValueFrequencyRange3_Blue").ValueStr;
                        AddParameter(
                                    "ColourRgbValueCurrentOutputRange3_RGB",
                                    args.Dictionary.Text("EditorA_sId_180515_084638"),
                                    upperFrequencyValueBackground,
                                    tmpElem);
                    }
                    // The blink row is added whether or not the RGB row was added.
                    AddParameter("LedFrequencyRange3Blink_Blink", tmpElem, blockNo, Indent.Standard);
                    parentElement.AddElement(tmpElem);
                }

                // Same layout as area 1. The next-area check here is area 5.
                if (functions.DisplayArea4Visible(args))
                {
                    // Page name ColourSelection4 with its own dictionary label.
                    SXmlElement tmpElem = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), tmpElem);
                    Documentation.AddAttribute("PageName", "ColourSelection4", tmpElem);
                    Documentation.AddAttribute("Label", dictionary.Text("EditorA_sId_200616_134927"), tmpElem);
                    string highFrequencyMeasurePointValue = upperFrequencyValue;
                    // Area 5 visibility decides whether area 4 shows Range4_UpperValue or the
                    // failure upper limit.
                    if (functions.DisplayArea5Visible(args))
                    {
                        highFrequencyMeasurePointValue = VariablesAccess.GetValue("ColourSelectionFrequencyRange4_UpperValue", blockNo);
                    }
                    highFrequencyMeasurePointValue = highFrequencyMeasurePointValue + " " + unit;
                    AddParameter(
                                "ColourSelectionFrequencyRange4_UpperValue",
                                dictionary.Text("EditorA_sId_200707_090234"),
                                highFrequencyMeasurePointValue,
                                VariablesAccess.IsSyncronized("ColourSelectionFrequencyRange4_UpperValue", blockNo),
                                true,
                                tmpElem);
                    AddParameter(
                            "ColourSelectionFrequencyRange4_ColourSelection",
                            dictionary.Text("EditorA_sId_180515_084638"),
                            VariablesAccess.GetValue("ColourSelectionFrequencyRange4_ColourSelection", blockNo),
                            VariablesAccess.IsSyncronized("ColourSelectionFrequencyRange4_ColourSelection", blockNo),
                            true,
                            tmpElem);
                    // The range-4 custom colour check governs the RGB row, and its components are
                    // joined as "r:g:b".
                    if (functions.ColourSelectionRange4Visible(args))
                    {
                        upperFrequencyValueBackground = args.Variables.GetVariable("ColourRgbValueFrequencyRange4_Red").ValueStr;
                        upperFrequencyValueBackground = upperFrequencyValueBackground + ":" + args.Variables.GetVariable("ColourRgbValueFrequencyRange4_Green").ValueStr;
                        upperFrequencyValueBackground = upperFrequencyValueBackground + ":" + args.Variables.GetVariable("ColourRgbValueFrequencyRange4_Blue").ValueStr;
                        AddParameter(
                                    "ColourRgbValueCurrentOutputRange4_RGB",
                                    args.Dictionary.Text("EditorA_sId_180515_084638"),
                                    upperFrequencyValueBackground,
                                    tmpElem);
                    }
                    AddParameter("LedFrequencyRange4Blink_Blink", tmpElem, blockNo, Indent.Standard);
                    // Appended after area 3, keeping number order.
                    parentElement.AddElement(tmpElem);
                }

                // Area 5 has no following area, so it always shows the failure upper limit.
                if (functions.DisplayArea5Visible(args))
                {
                    // Page name ColourSelection5. Its label comes from a different dictionary key
                    // from the other four areas.
                    SXmlElement tmpElem = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), tmpElem);
                    Documentation.AddAttribute("PageName", "ColourSelection5", tmpElem);
                    Documentation.AddAttribute("Label", dictionary.Text("EditorB_sId_201104_113245"), tmpElem);
                    // No next-area check exists, so the value is always the failure upper limit
                    // plus the unit.
                    string highFrequencyMeasurePointValue = upperFrequencyValue;
                    highFrequencyMeasurePointValue = highFrequencyMeasurePointValue + " " + unit;
                    // The synchronization state comes from the range-5 upper value variable, even
                    // though the displayed text is the failure upper limit.
                    AddParameter(
                                "ColourSelectionFrequencyRange5_UpperValue",
                                dictionary.Text("EditorA_sId_200707_090234"),
                                highFrequencyMeasurePointValue,
                                VariablesAccess.IsSyncronized("ColourSelectionFrequencyRange5_UpperValue", blockNo),
                                true,
                                tmpElem);
                    AddParameter(
                            "ColourSelectionFrequencyRange5_ColourSelection",
                            dictionary.Text("EditorA_sId_180515_084638"),
                            VariablesAccess.GetValue("ColourSelectionFrequencyRange5_ColourSelection", blockNo),
                            VariablesAccess.IsSyncronized("ColourSelectionFrequencyRange5_ColourSelection", blockNo),
                            true,
                            tmpElem);
                    // The range-5 RGB row follows the same joining rule as the other areas.
                    if (functions.ColourSelectionRange5Visible(args))
                    {
                        upperFrequencyValueBackground = args.Variables.GetVariable("ColourRgbValueFrequencyRange5_Red").ValueStr;
                        upperFrequencyValueBackground = upperFrequencyValueBackground + ":" + args.Variables.GetVariable("ColourRgbValueFrequencyRange5_Green").ValueStr;
                        upperFrequencyValueBackground = upperFrequencyValueBackground + ":" + args.Variables.GetVariable("ColourRgbValueFrequencyRange5_Blue").ValueStr;
                        AddParameter(
                                    "ColourRgbValueCurrentOutputRange5_RGB",
                                    args.Dictionary.Text("EditorA_sId_180515_084638"),
                                    upperFrequencyValueBackground,
                                    tmpElem);
                    }
                    // Range 5 blink row, name-based at block 0.
                    AddParameter("LedFrequencyRange5Blink_Blink", tmpElem, blockNo, Indent.Standard);
                    parentElement.AddElement(tmpElem);
                }
            }
            catch(Exception e)
            {
                // The message is only copied into a local. Nothing is rethrown, so the method
                // simply returns with whatever was appended so far.
                var message = e.Message;
            }
        }

        /// <summary>
        /// Adds the display and device-state LED settings for the P3Bar1x family. Display settings
        /// appear only when the device reports a display. The device-state RGB components appear
        /// only when colour adjustment is visible.
        /// </summary>
        private void DisplayAreas(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // Any exception ends the method, and rows added before it stay in parentElement.
            try
            {
                // A fresh argument object from the shared fields feeds both visibility checks.
                DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
                // The functions object is cast to P3Bar1xFunctions. A namespace mapped to another
                // type throws here, before any row is added.
                P3Bar1xFunctions functions = (P3Bar1xFunctions)DtmMethodsBase.GetFunctionsByNamespace(args.Context.FunctionNameSpace);
                // The display check runs once, and its result gates the three display rows.
                bool d1 = functions.DisplayVisible(args);

                if (d1)
                {
                    // The three display rows read block 0 and appear in the order illumination,
                    // language, picture.
                    AddParameter("DisplayIllumination2L_Selection", parentElement, 0, Indent.Standard);
                    AddParameter("DisplayConfig_Language", parentElement, 0, Indent.Standard);
                    AddParameter("DisplayConfig_PictureSelection", parentElement, 0, Indent.Standard);
                }
                // The device-state colour choice is listed whether or not a display is present.
                AddParameter("ColorAssignmentStates_DeviceState", parentElement, 0, Indent.Standard);
                // Unlike the bar methods, the RGB rows here depend on a visibility check of the
                // functions object, not on a colour choice value of 0.
                if (functions.ColorAdjustmentStateVisible(args))
                {
                    AddParameter("LedColourAdjustmentState_Red", parentElement, 0, Indent.Standard);
                    AddParameter("LedColourAdjustmentState_Green", parentElement, 0, Indent.Standard);
                    AddParameter("LedColourAdjustmentState_Blue", parentElement, 0, Indent.Standard);
                }
            }
            catch (Exception e)
            {
                // The exception message is kept only in a local, and the method returns normally.
                var message = e.Message;
            }
        }
        /// <summary>
        /// Adds display and LED signalling settings for the 3L bar device. Each LED state lists its
        /// colour choice, its red, green and blue components when the choice value is 0, and its
        /// blink setting.
        /// </summary>
        private void DisplayBar3L(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // Any exception stops the remaining rows, and earlier rows stay appended.
            try
            {
                // Variable values for the display type and colour choices below are read through
                // this argument object.
                DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
                P3Bar1xFunctions functions = (P3Bar1xFunctions)DtmMethodsBase.GetFunctionsByNamespace(args.Context.FunctionNameSpace);

                // A display type of 2 is the only case in which the illumination, language and
                // picture display settings are listed.
                if (args.Variables.GetVariable("ElectronicsInformationPlicsLight_DisplayType").ValueInt == 2)
                {
                    // All rows in this method use the BlockNo supplied by the caller.
                    AddParameter("DisplayConfig_IluminationActivation", parentElement, BlockNo, Indent.Standard);
                    AddParameter("DisplayConfig_Language", parentElement, BlockNo, Indent.Standard);
                    AddParameter("DisplayConfig_PictureSelection", parentElement, BlockNo, Indent.Standard);
                }
                
                // Dimming and signalisation style rows are listed for every display type.
                AddParameter("LedDimValue_DimmingValue", parentElement, BlockNo, Indent.Standard);
                AddParameter("GlobalSignalisationStyle_SignalisationStyle", parentElement, BlockNo, Indent.Standard);
                AddParameter("DisplayConfig_PictureSelection", parentElement, BlockNo, Indent.Standard);

                // The device-state group starts with its colour choice row. Its components and
                // blink row follow.
                AddParameter("ColorAssignmentStates_DeviceState", parentElement, BlockNo, Indent.Standard);
                // A colour choice value of 0 is the one that brings in the separate red, green and
                // blue parameters.
                if (args.Variables.GetVariable("ColorAssignmentStates_DeviceState").ValueInt == 0)
                {
                    // Red, green and blue of the device-state colour are listed as three separate
                    // rows, in that order.
                    AddParameter("LedColourAdjustmentState_Red", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentState_Green", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentState_Blue", parentElement, BlockNo, Indent.Standard);
                }
                // The device-state blink row is listed whatever the colour choice is.
                AddParameter("LedDeviceStateBlink_Blink", parentElement, BlockNo, Indent.Standard);
                
                // The switching-state group repeats the device-state pattern with the
                // switching-state variables.
                AddParameter("ColorAssignmentStates_SwitchingState1", parentElement, BlockNo, Indent.Standard);
                // Only a switching-state choice of 0 brings in the switching-state RGB rows.
                if (args.Variables.GetVariable("ColorAssignmentStates_SwitchingState1").ValueInt == 0)
                {
                    AddParameter("LedColourAdjustmentSwitchingState_Red", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentSwitchingState_Green", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentSwitchingState_Blue", parentElement, BlockNo, Indent.Standard);
                }
                AddParameter("LedSwitchingState1Blink_Blink", parentElement, BlockNo, Indent.Standard);
                
                // The operation-state group starts with its choice row.
                AddParameter("ColorAssignmentStates_OperationState", parentElement, BlockNo, Indent.Standard);
                AddParameter("LedOperationStateBlink_Blink", parentElement, BlockNo, Indent.Standard);
                // Only an operation-state choice of 0 brings in the operate RGB rows.
                if (args.Variables.GetVariable("ColorAssignmentStates_OperationState").ValueInt == 0)
                {                    
                    AddParameter("LedColourAdjustmentOperate_Red", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentOperate_Green", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentOperate_Blue", parentElement, BlockNo, Indent.Standard);
                }
                AddParameter("LedOperationStateBlink_Blink", parentElement, BlockNo, Indent.Standard);

            }
            catch (Exception e)
            {
                // The message is only stored in a local, and the method returns normally.
                var message = e.Message;
            }
        }

        /// <summary>
        /// Adds display and device-state LED settings for the 2L bar device. Illumination is always
        /// listed, while language and picture are listed only for display type 2.
        /// </summary>
        private void DisplayBar2L(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // Any exception stops the remaining rows, and earlier rows stay appended.
            try
            {
                // Display type and device-state choice are read through this argument object.
                DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
                P3Bar1xFunctions functions = (P3Bar1xFunctions)DtmMethodsBase.GetFunctionsByNamespace(args.Context.FunctionNameSpace);

                // When the display type is 2, language and picture are listed ahead of
                // illumination.
                if (args.Variables.GetVariable("ElectronicsInformationPlicsLight_DisplayType").ValueInt == 2)
                {                    
                    AddParameter("DisplayConfig_Language", parentElement, BlockNo, Indent.Standard);
                    AddParameter("DisplayConfig_PictureSelection", parentElement, BlockNo, Indent.Standard);
                }
                // Illumination is listed for every display type, after the two optional rows.
                AddParameter("DisplayIllumination2L_Selection", parentElement, BlockNo, Indent.Standard);
                
                // The device-state choice row precedes its optional components and blink row.
                AddParameter("ColorAssignmentStates_DeviceState", parentElement, BlockNo, Indent.Standard);
                // The RGB components follow only when the device-state colour choice is 0.
                if (args.Variables.GetVariable("ColorAssignmentStates_DeviceState").ValueInt == 0)
                {                    
                    AddParameter("LedColourAdjustmentState_Red", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentState_Green", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentState_Blue", parentElement, BlockNo, Indent.Standard);
                }
                // The blink row follows the components, or directly follows the choice row when
                // the choice is not 0.
                AddParameter("LedDeviceStateBlink_Blink", parentElement, BlockNo, Indent.Standard);
            }
            catch (Exception e)
            {
                // The exception message goes to a local only, and the method returns.
                var message = e.Message;
            }
        }

        /// <summary>
        /// Adds LED settings for the point device. The state groups are listed only when colour
        /// assignment is visible. Custom colours are shown as a single colon-joined RGB row rather
        /// than three separate parameters.
        /// </summary>
        private void DisplayPoint(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // Any exception stops the remaining rows, and earlier rows stay appended.
            try
            {
                // The Point device uses P3PointFunctions, so the namespace must map to that type
                // or the cast throws before any row is added.
                DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
                P3PointFunctions functions = (P3PointFunctions)DtmMethodsBase.GetFunctionsByNamespace(args.Context.FunctionNameSpace);
               
                // Dimming and signalisation style are listed even when the colour assignment
                // groups are hidden.
                AddParameter("LedDimValue_DimmingValue", parentElement, BlockNo, Indent.Standard);
                AddParameter("GlobalSignalisationStyle_SignalisationStyle", parentElement, BlockNo, Indent.Standard);
                
                // When colour assignment is not visible, nothing further is added after the first
                // two rows.
                if (functions.ColorAssignmentVisible(args))
                {
                    AddParameter("ColorAssignmentStates_SwitchingState1", parentElement, BlockNo, Indent.Standard);
                    // With choice 0 the red, green and blue values are joined as "r:g:b". The
                    // label is prefixed with four spaces so the row sits indented under its state.
                    if (args.Variables.GetVariable("ColorAssignmentStates_SwitchingState1").ValueInt == 0)
                    {
                        // ValueStr gives each component as text. For example, components "255",
                        // "128" and "0" give "255:128:0".
                        var rgb = args.Variables.GetVariable("LedColourAdjustmentSwitchingState_Red").ValueStr;
                        rgb = rgb + ":" + args.Variables.GetVariable("LedColourAdjustmentSwitchingState_Green").ValueStr;
                        rgb = rgb + ":" + args.Variables.GetVariable("LedColourAdjustmentSwitchingState_Blue").ValueStr;
                        // This overload adds a row with a ready-made value, not one read by name,
                        // so the value is the joined text.
                        AddParameter("LedColourAdjustmentSwitchingState_RGB", "    " + args.Dictionary.Text("EditorA_sId_180515_084638"), rgb, parentElement);
                    }                    
                    // Indent.Right places the blink setting under the state it belongs to.
                    AddParameter("LedSwitchingState1Blink_Blink", parentElement, BlockNo, Indent.Right);
                
                    // The operation-state group follows the same choice, RGB and blink pattern as
                    // the switching state.
                    AddParameter("ColorAssignmentStates_OperationState", parentElement, BlockNo, Indent.Standard);
                    // An operation-state choice of 0 triggers the joined operate RGB row.
                    if (args.Variables.GetVariable("ColorAssignmentStates_OperationState").ValueInt == 0)
                    {
                        var rgb = args.Variables.GetVariable("LedColourAdjustmentOperate_Red").ValueStr;
                        rgb = rgb + ":" + args.Variables.GetVariable("LedColourAdjustmentOperate_Green").ValueStr;
                        rgb = rgb + ":" + args.Variables.GetVariable("LedColourAdjustmentOperate_Blue").ValueStr;
                        AddParameter("LedColourAdjustmentOperate_RGB", "    " + args.Dictionary.Text("EditorA_sId_180515_084638"), rgb, parentElement);
                    }                    
                    AddParameter("LedOperationStateBlink_Blink", parentElement, BlockNo, Indent.Right);
                
                    // The device-state group comes last in this method, with the same pattern.
                    AddParameter("ColorAssignmentStates_DeviceState", parentElement, BlockNo, Indent.Standard);
                    // A device-state choice of 0 triggers the joined device-state RGB row.
                    if (args.Variables.GetVariable("ColorAssignmentStates_DeviceState").ValueInt == 0)
                    {
                        var rgb = args.Variables.GetVariable("LedColourAdjustmentState_Red").ValueStr;
                        rgb = rgb + ":" + args.Variables.GetVariable("LedColourAdjustmentState_Green").ValueStr;
                        rgb = rgb + ":" + args.Variables.GetVariable("LedColourAdjustmentState_Blue").ValueStr;
                        AddParameter("LedColourAdjustmentStat_RGB", args.Dictionary.Text("EditorA_sId_180515_084638"), rgb, parentElement);
                    }                    
                    // The device-state blink row is also indented under its state.
                    AddParameter("LedDeviceStateBlink_Blink", parentElement, BlockNo, Indent.Right);
                }
            }
            catch (Exception e)
            {
                // The message is stored only in a local, and the method returns normally.
                var message = e.Message;
            }
        }

        /// <summary>
        /// Adds LED signalling settings for the Swing P4 device. Whether the RGB components appear
        /// depends on the V2 colour assignment variables being 0.
        /// </summary>
        private void DisplaySwingP4(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // Any exception stops the remaining rows, and earlier rows stay appended.
            try
            {
                // Every V2 colour choice value below is read through this argument object.
                DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
                // The functions object is cast to P3Functions. A mismatching type throws before
                // the first row.
                P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                
                // Signalisation style and picture selection are listed unconditionally at the
                // start.
                AddParameter("GlobalSignalisationStyle_SignalisationStyle", parentElement, BlockNo, Indent.Standard);
                AddParameter("DisplayConfig_PictureSelection", parentElement, BlockNo, Indent.Standard);
                // The device-state choice row uses the V2 variable, the same one tested next.
                AddParameter("ColorAssignmentStatesV2_DeviceState", parentElement, BlockNo, Indent.Standard);

                // The RGB components are listed only when the V2 device-state choice is 0.
                if (args.Variables.GetVariable("ColorAssignmentStatesV2_DeviceState").ValueInt == 0)
                {                    
                    // The device-state RGB rows appear as three separate rows.
                    AddParameter("LedColourAdjustmentState_Red", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentState_Green", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentState_Blue", parentElement, BlockNo, Indent.Standard);
                }
                // The device-state blink row is listed whatever the V2 choice is.
                AddParameter("LedDeviceStateBlink_Blink", parentElement, BlockNo, Indent.Standard);
                
                AddParameter("ColorAssignmentStates_SwitchingState1", parentElement, BlockNo, Indent.Standard);
                // This check reads the V2 switching-state variable, while the row listed above it
                // is the non-V2 SwitchingState1 parameter.
                if (args.Variables.GetVariable("ColorAssignmentStatesV2_SwitchingState").ValueInt == 0)
                {                    
                    // The switching-state RGB rows follow the choice row when the V2
                    // switching-state value is 0.
                    AddParameter("LedColourAdjustmentSwitchingState_Red", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentSwitchingState_Green", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentSwitchingState_Blue", parentElement, BlockNo, Indent.Standard);
                }
                // The switching-state blink row is listed under this exact name, unconditionally.
                AddParameter("LedSwitchingStateBlink_Blink", parentElement, BlockNo, Indent.Standard);
                
                // The operation-state group begins with the non-V2 choice row, while its RGB rows
                // depend on the V2 value below.
                AddParameter("ColorAssignmentStates_OperationState", parentElement, BlockNo, Indent.Standard);
                AddParameter("LedOperationStateBlink_Blink", parentElement, BlockNo, Indent.Standard);
                // The operate RGB components are listed only when the V2 operation-state choice is
                // 0.
                if (args.Variables.GetVariable("ColorAssignmentStatesV2_OperationState").ValueInt == 0)
                {                    
                    // Operate red, green and blue are listed as separate rows.
                    AddParameter("LedColourAdjustmentOperate_Red", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentOperate_Green", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentOperate_Blue", parentElement, BlockNo, Indent.Standard);
                }
                AddParameter("LedOperationStateBlink_Blink", parentElement, BlockNo, Indent.Standard);
                
            }
            catch (Exception e)
            {
                // The exception message is only kept in a local, and the method returns with the
                // rows added so far.
                var message = e.Message;
            }
        }

    }
}
