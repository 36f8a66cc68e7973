/*
 * Fills a documentation XML tree with the display, LED and measurement-tag settings of a device,
 * by appending parameter entries to parentElement. Each method builds a DtmMethodArgument from the
 * shared devData, context and dictionary fields. It casts the function object resolved for the
 * device's function namespace to the type it needs, then adds entries whose presence depends on
 * the current variable values. DisplayOperatingState also fills a DisplayAreasSettingsDto,
 * registers it as an image and appends one Page element per colour range. Every method catches all
 * exceptions and only keeps the message, so a failure stops adding entries partway and leaves the
 * earlier ones in place.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.Documentation.Contracts.DataObjects;
using ZALVAREN.Documentation.Contracts.Enums;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        /// <summary>
        /// Adds language, view and base colour parameters, then an optional relay section, all at
        /// standard indent under parentElement and tied to BlockNo.
        /// </summary>
        private void DisplayMetV2(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            try
            {
                DtmMethodArgument argument = new DtmMethodArgument(devData, context, dictionary);
                // If the namespace does not resolve to a MetV2Functions instance, the cast throws
                // before any parameter is added, and the catch below ends the method.
                MetV2Functions metV2Functions = (MetV2Functions)DtmMethodsBase.GetFunctionsByNamespace(argument.Context.FunctionNameSpace);



                AddParameter("MenuLanguageSel", parentElement, BlockNo, Indent.Standard);
                AddParameter("DisplayViews", parentElement, BlockNo, Indent.Standard);
                AddParameter("DisplayAutoChange", parentElement, BlockNo, Indent.Standard);

                AddParameter("ColourBaseSignalisation", parentElement, BlockNo, Indent.Standard);
                AddParameter("ColourSelectionState", parentElement, BlockNo, Indent.Standard);

                // The three RGB component parameters appear only when ColourSelectionState reads
                // 0; any other value leaves them out.
                if (argument.Variables.GetVariable("ColourSelectionState").ValueInt == 0)
                {
                    AddParameter("ColourRgbValueState_Red", parentElement, BlockNo, Indent.Standard);
                    AddParameter("ColourRgbValueState_Green", parentElement, BlockNo, Indent.Standard);
                    AddParameter("ColourRgbValueState_Blue", parentElement, BlockNo, Indent.Standard);
                }

                AddParameter("ColourBaseBlockNo", parentElement, BlockNo, Indent.Standard);
                AddParameter("ColourBaseFbValue", parentElement, BlockNo, Indent.Standard);

                //relais
                if (metV2Functions.ColourBaseRelayVisible(argument))
                {
                    // Uses the overload that takes name, text, value and element, so the row gets
                    // its label from the dictionary and a single blank as its value.
                    AddParameter("ColourSelectionRelayLabel", argument.Dictionary.Text("DoeJ_sId_180719_152126"), " ", parentElement);

                    // A relay row needs both its visibility check and its selection variable equal
                    // to 1. The relay number goes into the dictionary lookup as the second
                    // argument, so relay 3 is labelled with Text("4347", "3").
                    if (metV2Functions.ColourBaseRelay1Visible(argument) && argument.Variables.GetVariable("ColourSelectionRelay1").ValueInt == 1) AddParameter("ColourSelectionRelay1", " ", argument.Dictionary.Text("4347", "1"), parentElement);
                    if (metV2Functions.ColourBaseRelay2Visible(argument) && argument.Variables.GetVariable("ColourSelectionRelay2").ValueInt == 1) AddParameter("ColourSelectionRelay2", " ", argument.Dictionary.Text("4347", "2"), parentElement);
                    if (metV2Functions.ColourBaseRelay3Visible(argument) && argument.Variables.GetVariable("ColourSelectionRelay3").ValueInt == 1) AddParameter("ColourSelectionRelay3", " ", argument.Dictionary.Text("4347", "3"), parentElement);
                    if (metV2Functions.ColourBaseRelay4Visible(argument) && argument.Variables.GetVariable("ColourSelectionRelay4").ValueInt == 1) AddParameter("ColourSelectionRelay4", " ", argument.Dictionary.Text("4347", "4"), parentElement);
                    if (metV2Functions.ColourBaseRelay5Visible(argument) && argument.Variables.GetVariable("ColourSelectionRelay5").ValueInt == 1) AddParameter("ColourSelectionRelay5", " ", argument.Dictionary.Text("4347", "5"), parentElement);
                    if (metV2Functions.ColourBaseRelay6Visible(argument) && argument.Variables.GetVariable("ColourSelectionRelay6").ValueInt == 1) AddParameter("ColourSelectionRelay6", " ", argument.Dictionary.Text("4347", "6"), parentElement);

                    // The range-end colour follows the same rule as the state colour: a stored 0
                    // adds the three RGB components below it.
                    AddParameter("ColourSelectionRangeEnd", parentElement, BlockNo, Indent.Standard);
                    if (argument.Variables.GetVariable("ColourSelectionRangeEnd").ValueInt == 0)
                    {
                        AddParameter("ColourRgbValueRangeEnd_Red", parentElement, BlockNo, Indent.Standard);
                        AddParameter("ColourRgbValueRangeEnd_Green", parentElement, BlockNo, Indent.Standard);
                        AddParameter("ColourRgbValueRangeEnd_Blue", parentElement, BlockNo, Indent.Standard);
                    }
                }
               
            }
            catch (Exception exp)
            {
                // The message is kept in a local and nothing else happens, so entries added before
                // the exception stay in parentElement.
                string sError = exp.Message;
            }
        }

        private void DisplayOperatingState(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            try
            {
                // Unlike the other methods, this argument also receives 0 and paramList.
                DtmMethodArgument argument = new DtmMethodArgument(devData, context, dictionary, 0, paramList);
                MetV2Functions metV2Functions = (MetV2Functions)DtmMethodsBase.GetFunctionsByNamespace(argument.Context.FunctionNameSpace);

                // The stored count is one less than the number of ranges. For example, a stored 2
                // gives rangeCount 3, which then drives the colour blocks, the thresholds' name
                // lookup and the page loop.
                int rangeCount = (argument.Variables.GetVariable("ColourSelectionRangeCount").ValueInt) + 1;

                var displayAreasSettings = new DisplayAreasSettingsDto();

                // PercentScale is set only for device types that IsMetV2 accepts; for others the
                // DTO keeps its default.
                if (P3Functions.IsMetV2(argument.Context.DeviceTypeId))
                {
                    // Block number 3 selects the differentialMeasurementRange scale, and any other block selects
                    // standardRange.
                    if (argument.Variables.GetVariable("ColourBaseBlockNo").ValueInt == 3)
                    {
                        displayAreasSettings.PercentScale = DisplayAreasSettingsDto.PercentScaleMode.differentialMeasurementRange;
                    }
                    else
                    {
                        displayAreasSettings.PercentScale = DisplayAreasSettingsDto.PercentScaleMode.standardRange;
                    }
                }

                // Only the DTO's count is clamped to at least 1. A stored -1 gives rangeCount 0,
                // the DTO still reports 1 range, and rangeCount itself stays 0 for the colour
                // blocks and the loop.
                displayAreasSettings.NumberOfRanges = rangeCount <= 1 ? 1 : rangeCount;

                displayAreasSettings.RangeMin = metV2Functions.DisplayOperatingStateRangeMin(argument);
                displayAreasSettings.RangeMax = metV2Functions.DisplayOperatingStateRangeMax(argument);

                // Writes the computed maximum into a device variable as a side effect of building
                // the documentation. This happens before the thresholds are read, so a threshold
                // lookup that resolves to this variable sees the new value.
                argument.Variables.GetVariable("ColourSelectionUpperValueRangeEnd").SetOnlineValue(metV2Functions.DisplayOperatingStateRangeMax(argument));

                displayAreasSettings.Unit = metV2Functions.DisplayOperatingStateUnit(argument);

                // All four thresholds are read whatever the range count. GetUpperRangeValueName
                // picks the variable name from the threshold index and rangeCount.
                displayAreasSettings.Threshold1 = argument.Variables.GetVariable(metV2Functions.GetUpperRangeValueName(1, rangeCount)).ValueDbl;
                displayAreasSettings.Threshold2 = argument.Variables.GetVariable(metV2Functions.GetUpperRangeValueName(2, rangeCount)).ValueDbl;
                displayAreasSettings.Threshold3 = argument.Variables.GetVariable(metV2Functions.GetUpperRangeValueName(3, rangeCount)).ValueDbl;
                displayAreasSettings.Threshold4 = argument.Variables.GetVariable(metV2Functions.GetUpperRangeValueName(4, rangeCount)).ValueDbl;

                // The blocks are cumulative (>=), so curRange always equals the block's range
                // number. For rangeCount 3, blocks 1–3 run with curRange 1, 2 and 3, and blocks 4
                // and 5 are skipped, leaving their UseColor flags at the DTO default.
                var curRange = 1;

                if (rangeCount >= 1)
                {
                    displayAreasSettings.Range1Color_R = (byte)metV2Functions.GetRangeColour(argument, curRange, "red", rangeCount);
                    displayAreasSettings.Range1Color_G = (byte)metV2Functions.GetRangeColour(argument, curRange, "green", rangeCount);
                    displayAreasSettings.Range1Color_B = (byte)metV2Functions.GetRangeColour(argument, curRange, "blue", rangeCount);
                    displayAreasSettings.Range1UseColor = true;

                    curRange++;
                }

                if (rangeCount >= 2)
                {
                    displayAreasSettings.Range2Color_R = (byte)metV2Functions.GetRangeColour(argument, curRange, "red", rangeCount);
                    displayAreasSettings.Range2Color_G = (byte)metV2Functions.GetRangeColour(argument, curRange, "green", rangeCount);
                    displayAreasSettings.Range2Color_B = (byte)metV2Functions.GetRangeColour(argument, curRange, "blue", rangeCount);
                    displayAreasSettings.Range2UseColor = true;

                    curRange++;
                }

                if (rangeCount >= 3)
                {
                    displayAreasSettings.Range3Color_R = (byte)metV2Functions.GetRangeColour(argument, curRange, "red", rangeCount);
                    displayAreasSettings.Range3Color_G = (byte)metV2Functions.GetRangeColour(argument, curRange, "green", rangeCount);
                    displayAreasSettings.Range3Color_B = (byte)metV2Functions.GetRangeColour(argument, curRange, "blue", rangeCount);
                    displayAreasSettings.Range3UseColor = true;

                    curRange++;
                }

                if (rangeCount >= 4)
                {
                    displayAreasSettings.Range4Color_R = (byte)metV2Functions.GetRangeColour(argument, curRange, "red", rangeCount);
                    displayAreasSettings.Range4Color_G = (byte)metV2Functions.GetRangeColour(argument, curRange, "green", rangeCount);
                    displayAreasSettings.Range4Color_B = (byte)metV2Functions.GetRangeColour(argument, curRange, "blue", rangeCount);
                    displayAreasSettings.Range4UseColor = true;

                    curRange++;
                }

                // This is the last colour block, so it does not advance curRange. With more than
                // five ranges the picture gets colours for the first five only, while the page
                // loop below still adds a page for every range.
                if (rangeCount >= 5)
                {
                    displayAreasSettings.Range5Color_R = (byte)metV2Functions.GetRangeColour(argument, curRange, "red", rangeCount);
                    displayAreasSettings.Range5Color_G = (byte)metV2Functions.GetRangeColour(argument, curRange, "green", rangeCount);
                    displayAreasSettings.Range5Color_B = (byte)metV2Functions.GetRangeColour(argument, curRange, "blue", rangeCount);
                    displayAreasSettings.Range5UseColor = true;
                }

                // The outline colour is fixed as a hex string and does not depend on any device
                // variable.
                displayAreasSettings.RangesOutlineColor = "#000000";

                // The same name is used for the generated image and for the Image element below,
                // which links the parameter entry to the picture.
                var bitmapName = sPageName + "Visualization";
                AddImage(bitmapName, PictureType.DisplayAreasSettings, displayAreasSettings, 0.75);

                SXmlElement parameter = null;

                // Built by hand instead of with AddParameter because this entry carries an Image
                // child element rather than a text and value pair.
                parameter = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "DisplayAreasPicture", parameter);
                Documentation.AddAttribute("Visible", true.ToString(), parameter);
                Documentation.AddAttribute("Synchronized", true.ToString(), parameter);

                SXmlElement item = new SXmlElement("Image");
                Documentation.AddAttribute("Name", bitmapName, item);

                parameter.AddElement(item);

                parentElement.AddElement(parameter);

                // Spacer row: blank text and value, marked visible and synchronized like the
                // picture entry.
                parameter = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "Leerzeile1", parameter);
                Documentation.AddAttribute("Text", " ", parameter);
                Documentation.AddAttribute("Value", " ", parameter);
                Documentation.AddAttribute("Visible", true.ToString(), parameter);
                Documentation.AddAttribute("Synchronized", true.ToString(), parameter);
                parentElement.AddElement(parameter);

                // The count parameter is added after the picture and before the per-range pages.
                AddParameter("ColourSelectionRangeCount", parentElement, BlockNo, Indent.Standard);
                
                // The unit is read once and appended to every range's upper value.
                string unit = metV2Functions.DisplayOperatingStateUnit(argument);
                // Produces one Page element per range, numbered from 1 to rangeCount. None is
                // produced when rangeCount is 0 or below.
                for (int range = 1; range <= rangeCount; range++)
                {
                    if (rangeCount >= range)
                    {
                        SXmlElement pageItem = new SXmlElement("Page");
                        Documentation.AddAttribute("GUIVisible", true.ToString(), pageItem);
                        // Each page gets a numbered name and label, for example "ColourSelection2"
                        // and the dictionary text followed by " 2" for range 2.
                        Documentation.AddAttribute("PageName", "ColourSelection" + range.ToString(), pageItem);
                        Documentation.AddAttribute("Label", dictionary.Text("DoeJ_sId_180515_084210") + " " + range.ToString(), pageItem);

                        string rangeName = argument.Dictionary.Text("DoeJ_sId_200707_090234");
                        string pvarName = metV2Functions.GetUpperRangeValueName(range, rangeCount);
                        string valueString = DocumentationUtil.FormattedVariableValue(pvarName, argument);
                        // The upper value is shown as the formatted variable value, a space, then
                        // the unit.
                        AddParameter(pvarName, rangeName, valueString + " " + unit, pageItem);

                        AddParameter(metV2Functions.GetColorSelectionRangeName(range, rangeCount), pageItem, BlockNo, Indent.Standard);

                        // As with the other colour selections, a stored 0 adds the RGB entry. The
                        // three component string values are joined with colons, giving "R:G:B",
                        // and added under the range's RGB name with an "_RGB" suffix.
                        if (argument.Variables.GetVariable(metV2Functions.GetColorSelectionRangeName(range, rangeCount)).ValueInt == 0)
                        {
                            string rgbValueStr = argument.Variables.GetVariable(metV2Functions.GetColourRgbValueRangeName(range, rangeCount) + "_Red").ValueStr;
                            rgbValueStr += ":" + argument.Variables.GetVariable(metV2Functions.GetColourRgbValueRangeName(range, rangeCount) + "_Green").ValueStr;
                            rgbValueStr += ":" + argument.Variables.GetVariable(metV2Functions.GetColourRgbValueRangeName(range, rangeCount) + "_Blue").ValueStr;

                            AddParameter(metV2Functions.GetColourRgbValueRangeName(range, rangeCount) + "_RGB", argument.Dictionary.Text("DoeJ_sId_180515_084638"), rgbValueStr, pageItem);
                        }

                        AddParameter(metV2Functions.GetBlinkRangeName(range, rangeCount), pageItem, BlockNo, Indent.Standard);

                        // The page is attached only after all its children are built, so an
                        // exception inside a page drops that page while keeping the earlier ones.
                        parentElement.AddElement(pageItem);
                    }
                } 
            }
            catch (Exception exp)
            {
                // The message is kept in a local and nothing else happens.
                string sError = exp.Message;
            }
        }

        /// <summary>
        /// Lists LED settings in three groups: device state, switching state 1 and operation state.
        /// Each group has a colour selection, RGB components only when that selection reads 0, and
        /// a blink parameter.
        /// </summary>
        private void DisplayPuls42(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            try
            {
                DtmMethodArgument argument = new DtmMethodArgument(devData, context, dictionary);
                // A failed cast throws before any LED parameter is added, and the catch ends the
                // method with nothing appended.
                P3PulsFaFunctions p3PulsFaFunctions = (P3PulsFaFunctions)DtmMethodsBase.GetFunctionsByNamespace(argument.Context.FunctionNameSpace);

                AddParameter("LedDimValue_DimmingValue", parentElement, BlockNo, Indent.Standard);
                AddParameter("LedSignalisationStyle_SignalisationStyle", parentElement, BlockNo, Indent.Standard);
                AddParameter("LedCustomerColourSelection_DeviceState", parentElement, BlockNo, Indent.Standard);
                if (argument.Variables.GetVariable("LedCustomerColourSelection_DeviceState").ValueInt == 0)
                {
                    AddParameter("LedCustomerColourDeviceState_Red", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedCustomerColourDeviceState_Green", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedCustomerColourDeviceState_Blue", parentElement, BlockNo, Indent.Standard);
                }
                AddParameter("LedCustomerBlinkDeviceState_Blink", parentElement, BlockNo, Indent.Standard);
                AddParameter("LedCustomerColourSelection_SwitchingState1", parentElement, BlockNo, Indent.Standard);
                if (argument.Variables.GetVariable("LedCustomerColourSelection_SwitchingState1").ValueInt == 0)
                {
                    AddParameter("LedCustomerColourSwitchingState_Red", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedCustomerColourSwitchingState_Green", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedCustomerColourSwitchingState_Blue", parentElement, BlockNo, Indent.Standard);
                }
                AddParameter("LedCustomerBlinkSwitchingState_Blink", parentElement, BlockNo, Indent.Standard);
                AddParameter("LedCustomerColourSelection_OperationState", parentElement, BlockNo, Indent.Standard);
                if (argument.Variables.GetVariable("LedCustomerColourSelection_OperationState").ValueInt == 0)
                {
                    AddParameter("LedCustomerColourOperate_Red", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedCustomerColourOperate_Green", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedCustomerColourOperate_Blue", parentElement, BlockNo, Indent.Standard);
                }
                AddParameter("LedCustomerBlinkOperate_Blink", parentElement, BlockNo, Indent.Standard);
            }
            catch (Exception exp)
            {
                string sError = exp.Message;
            }
        }

        /// <summary>
        /// Scans measurement tag numbers 1 to mstLimit and, for each active tag, adds a heading, a
        /// blank row and the tag's field parameters.
        /// </summary>
        private void PlicsMobile2MstPageApp(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            int mstLimit = 15;
            try
            {
                DtmMethodArgument argument = new DtmMethodArgument(devData, context, dictionary);
                Plicsmobile2Functions p2plics = (Plicsmobile2Functions)DtmMethodsBase.GetFunctionsByNamespace(argument.Context.FunctionNameSpace);
                // The same object is used through its MetScanPrMethods type to reach IsMstActive.
                MetScanPrMethods p2plicsPrMethods = p2plics;

                int numberActiveMeasurementTags = 0;

                for (int mstNo = 1; mstNo <= mstLimit; mstNo++)
                {
                    // A new argument is built per tag with mstNo as its fourth value, so the
                    // activity check is made for that tag.
                    if (p2plicsPrMethods.IsMstActive(new DtmMethodArgument(argument.Variables, argument.Context, argument.Dictionary, mstNo)))
                    {
                        // A blank separator goes before every active tag except the first. For
                        // example, with tags 2 and 5 active, tag 2 starts directly and tag 5 is
                        // preceded by a blank row.
                        if (numberActiveMeasurementTags > 0) 
                            AddParameter("Mst-Leer", " ", " ", parentElement);
                        // The heading label comes from the dictionary with the tag number as its
                        // argument.
                        AddParameter("Mst", argument.Dictionary.Text("7142", mstNo.ToString()), " ", parentElement);
                        AddParameter("Mst-Leer", " ", " ", parentElement);
                        // The tag number is passed where the other methods pass BlockNo, so these
                        // field parameters are looked up per tag.
                        AddParameter("FbTag", parentElement, mstNo, Indent.Standard);
                        AddParameter("FbValueSelCheck_SensorValue", parentElement, mstNo, Indent.Standard);
                        AddParameter("FbValueSelCheck_Pv", parentElement, mstNo, Indent.Standard);
                        AddParameter("FbValueSelCheck_Sv", parentElement, mstNo, Indent.Standard);
                        AddParameter("FbValueSelCheck_Tv", parentElement, mstNo, Indent.Standard);
                        AddParameter("FbValueSelCheck_Qv", parentElement, mstNo, Indent.Standard);

                        // The counter is used only to decide whether a separator is needed.
                        numberActiveMeasurementTags++;
                    }
                }
            }
            catch (Exception exp)
            {
                // The message is kept in a local, so tags listed before the failure remain in
                // parentElement.
                string sError = exp.Message;
            }
        }

    }
}
