/*
 * Builds the linearization part of a device documentation page from the device's variables. It
 * reads the selected curve type and acts only when the value is 128 or more. In that case it
 * appends a Parameter element holding the point table (ID, percent, linearized percent and, if
 * marked, scaled values) and then a second Parameter that references a generated curve image.
 * Scaling limits come either from a LinTabManager rebuilt from the device's table (Flex devices on
 * P3Functions) or from Scaled0And100PercentValues. When stored linearization docu data is present,
 * a section describing how the table was defined (tank or open-channel flow) is appended last.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.Documentation.Contracts.DataObjects;
using ZALVAREN.Documentation.Contracts.Enums;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        /// <summary>
        /// Appends to parentElement in a fixed order: table parameter, image parameter, then the
        /// optional definition section. Nothing is appended when the curve-type variable is missing
        /// or below 128. BlockNo selects block-specific variables on the IsMet8xx path, and a
        /// negative BlockNo forces the table instance to -1.
        /// </summary>
        private void LinearisierungV2(string sPageName, DtmLibrary.SXmlElement parentElement, int BlockNo)
        {
            // Stays -1 unless a table curve is selected. It is then used both as the instance
            // index for LinTabX/LinTabY and to choose the heading text.
            int curveIndex = -1;
            // The same name is used for the Image element and for GenerateLinPicture, so the
            // reference in the document matches the generated picture.
            string picName = "LinearizationCurve";
            Variables.InstanceVariable variable = VariablesAccess.GetInstanceVariable("LinarizationCurve_CurveType", -1);
            DtmLibrary.DtmMethodArgument args = new DtmLibrary.DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);
            DtmLibrary.DtmMethodsBase f = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(args.Context.FunctionNameSpace);
            // On the IsMet8xx path the picture name gets a suffix only for positive blocks:
            // BlockNo 2 gives "LinearizationCurve2", while 0 keeps the plain name. The curve type
            // is also read per block instead of from instance -1.
            if (f.IsMet8xx(args))
            {
                if (BlockNo > 0)
                {
                    picName += BlockNo.ToString();
                }
                variable = VariablesAccess.GetInstanceVariable("FbLinearisationTypeSel", BlockNo);
            }
            if (variable != null)
            {
                // Values of 128 or more mark a table curve, and the value itself becomes the table
                // instance. Example: a value of 129 with BlockNo 1 reads LinTabX instance 129, and
                // the heading at 93 is numbered 129 - 127 = 2.
                curveIndex = variable.ValueInt;
                if (curveIndex >= 128)
                {
                    // With a negative block the table comes from instance -1 whatever the value,
                    // and the heading at 93 then uses the single-table text.
                    if (BlockNo < 0) curveIndex = -1;
                    Variables.InstanceVariable linTabXVariable = VariablesAccess.GetInstanceVariable("LinTabX", curveIndex);
                    string valueStr = linTabXVariable.ValueStr;
                    // The Scaled column is emitted only when the LinTabX string ends with the
                    // "<Scaled/>" marker. Otherwise it is built but never attached, and the scaled
                    // factors are not used.
                    bool showScaled = valueStr.EndsWith("<Scaled/>");
                    // The defaults give a 0 to 100 range, unit code 0 and percent axis labels.
                    // They apply unless one of the branches below overwrites them.
                    double start = 0.0;
                    double end = 100.0;
                    int unit = 0;
                    bool scaledValuesFound = true;
                    string xtext = "%";
                    string ytext = "Lin %";
                    string numberFormat = "0.000";
                    string numberFormatScaled = "0.000";
                    // For Flex devices the device's own table is loaded into a LinTabManager
                    // together with the adjustment, scale and vessel geometry. Its displayed
                    // values at 0% and 100% then become the scaling range.
                    if ((f is DtmLibrary.P3Functions) && DtmLibrary.P3Functions.IsFlex(context.DeviceTypeId))
                    {
                        GUI.LinTabManager linTabManager = new GUI.LinTabManager();
                        double start2 = 0.0;
                        double end2 = 100.0;
                        DtmLibrary.P3Functions p3Functions = (DtmLibrary.P3Functions)DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(args.Context.FunctionNameSpace);
                        // Converts the physical and percent adjustment limits into a 0 to 100
                        // based pair, written back into start2 and end2 for AdjDist0 and
                        // AdjDist100.
                        DtmLibrary.DtmMethodsBase.NormalizePhysAdjTo100Percent(devData.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl, devData.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl, devData.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl, devData.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl, ref start2, ref end2);
                        linTabManager.AdjDist0 = (float)start2;
                        linTabManager.AdjDist100 = (float)end2;
                        linTabManager.Scale0 = (float)devData.GetVariable(p3Functions.GetParNameMinScale(args)).ValueDbl;
                        linTabManager.Scale100 = (float)devData.GetVariable(p3Functions.GetParNameMaxScale(args)).ValueDbl;
                        linTabManager.SocketH = (float)devData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
                        linTabManager.VesselH = (float)devData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
                        // These are read straight from devData without an instance index, unlike
                        // the table rows at 113, which use curveIndex.
                        Variables.InstanceVariableArray linTabXArray = (Variables.InstanceVariableArray)devData.GetVariable("LinTabX");
                        Variables.InstanceVariableArray linTabYArray = (Variables.InstanceVariableArray)devData.GetVariable("LinTabY");
                        // Points are copied by position, so LinTabY needs at least as many entries
                        // as LinTabX. Copying stops after the first point whose X is at or above
                        // 100, and that point is included.
                        for (int i = 0; i < linTabXArray.Variables.Count; i++)
                        {
                            float valueInPercentA = (float)linTabXArray.Variables[i].ValueDbl;
                            float valueInPercentB = (float)linTabYArray.Variables[i].ValueDbl;
                            linTabManager.InitPercentTablePoint(valueInPercentA, valueInPercentB, i);
                            if (valueInPercentA >= 100f)
                            {
                                break;
                            }
                        }
                        // The scaled values shown at 0% and 100% replace start and end, so the
                        // mapping at 87 follows the manager's scaling rather than the defaults.
                        float displayedScaledStart = linTabManager.GetDisplayedScaled(0f);
                        float displayedScaledEnd = linTabManager.GetDisplayedScaled(100f);
                        start = displayedScaledStart;
                        end = displayedScaledEnd;
                        unit = devData.GetVariable(p3Functions.GetParNameScalingUnit(args)).ValueInt;
                        xtext = dictionary.Text("78") + " [%]";
                        ytext = dictionary.Text("2610") + " [%]";
                        // The decimal count comes from the LinTabX item's FormatInfo property,
                        // defaulting to 3; for example, 2 gives "0.00". Scaled values get their
                        // own decimal count from the device's scaling-format variable.
                        numberFormat = "0." + new string('0', (int)paramList.Items.GetItemByName("LinTabX").GetPropertyValue("FormatInfo", 3));
                        numberFormatScaled = "0." + new string('0', devData.GetVariable(p3Functions.GetParNameScalingFormat(args)).ValueInt);
                    }
                    else
                    {
                        // Other devices get start, end and unit through the ref arguments, and
                        // percent and scaled values share one number format.
                        scaledValuesFound = f.Scaled0And100PercentValues(args, ref start, ref end, ref unit);
                        numberFormat = "0." + new string('0', (int)paramList.Items.GetItemByName("LinTabX").GetPropertyValue("FormatInfo", 3));
                        numberFormatScaled = numberFormat;
                    }
                    // Maps linearized percent to scaled output as value * (end - start) / 100 +
                    // start. Example: start 0 and end 2000 give a factor of 20, so 25 % becomes
                    // 500.
                    double fFactorScale = (end - start) / 100.0;
                    double fOffsetScale = start;
                    DtmLibrary.UnitList unitList = new DtmLibrary.UnitList(2);
                    // The unit code is turned into text. An empty text drops the bracketed unit
                    // from the Scaled header at 111.
                    string unitText = unitList.Unit(unit);
                    DtmLibrary.SXmlElement parameterElement = new DtmLibrary.SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "LinTab", parameterElement);
                    // Table curves are numbered from the value minus 127, so 128 shows as 1 and
                    // 129 as 2.
                    if (curveIndex == -1) Documentation.AddAttribute("Text", dictionary.Text("4204"), parameterElement);
                    else Documentation.AddAttribute("Text", dictionary.Text("6007", (variable.ValueInt - 127).ToString()), parameterElement);
                    // Visibility and synchronization are taken from LinTabX at the same instance
                    // the rows are read from.
                    Documentation.AddAttribute("Visible", VariablesAccess.IsVisible("LinTabX", curveIndex).ToString(), parameterElement);
                    Documentation.AddAttribute("Synchronized", VariablesAccess.IsSyncronized("LinTabX", curveIndex).ToString(), parameterElement);
                    DtmLibrary.SXmlElement tableElement = new DtmLibrary.SXmlElement("Table");
                    Documentation.AddAttribute("Name", "LinTab", tableElement);
                    Documentation.AddAttribute("Visible", true.ToString(), tableElement);
                    // Each row adds one cell to each of these columns. The Scaled column gets a
                    // cell only when showScaled is set.
                    DtmLibrary.SXmlElement numbersColumn = new DtmLibrary.SXmlElement("Column");
                    Documentation.AddAttribute("Name", "Numbers", numbersColumn);
                    Documentation.AddAttribute("Text", "ID", numbersColumn);
                    DtmLibrary.SXmlElement percentColumn = new DtmLibrary.SXmlElement("Column");
                    Documentation.AddAttribute("Name", "Percent", percentColumn);
                    Documentation.AddAttribute("Text", xtext, percentColumn);
                    DtmLibrary.SXmlElement linPercentColumn = new DtmLibrary.SXmlElement("Column");
                    Documentation.AddAttribute("Name", "LinPercent", linPercentColumn);
                    Documentation.AddAttribute("Text", ytext, linPercentColumn);
                    DtmLibrary.SXmlElement scaledColumn = new DtmLibrary.SXmlElement("Column");
                    Documentation.AddAttribute("Name", "Scaled", scaledColumn);
                    if (unitText != "") Documentation.AddAttribute("Text", dictionary.Text("10") + " [" + unitText + "]", scaledColumn);
                    else Documentation.AddAttribute("Text", dictionary.Text("10"), scaledColumn);
                    Variables.InstanceVariableArray xVariables = VariablesAccess.GetInstanceVariable("LinTabX", curveIndex) as Variables.InstanceVariableArray;
                    Variables.InstanceVariableArray yVariables = VariablesAccess.GetInstanceVariable("LinTabY", curveIndex) as Variables.InstanceVariableArray;
                    // The arrays are sized to the whole table. Entries after the terminating point
                    // stay 0.0, and only the first pointsCount entries reach the picture at 162.
                    double[] xValues = new double[xVariables.Variables.Count];
                    double[] yValues = new double[yVariables.Variables.Count];
                    for (int j = 0; j < xVariables.Variables.Count; j++)
                    {
                        // Each value is parsed from its string and rewritten with numberFormat.
                        // For example, "12.5" with "0.000" becomes "12.500". Row IDs start at 1.
                        string str = xVariables.Variables[j].ValueStr;
                        str = DtmLibrary.DtmMethodsBase.DoubleParse(str).ToString(numberFormat);
                        string linValue = yVariables.Variables[j].ValueStr;
                        linValue = DtmLibrary.DtmMethodsBase.DoubleParse(linValue).ToString(numberFormat);
                        AddParameter("LinTabX_" + (j + 1).ToString(), (j + 1).ToString(), str, percentColumn);
                        AddParameter("LinTabY_" + (j + 1).ToString(), (j + 1).ToString(), linValue, linPercentColumn);
                        AddParameter("Number_" + (j + 1).ToString(), (j + 1).ToString(), (j + 1).ToString(), numbersColumn);
                        if (showScaled)
                        {
                            // Scaling uses the already formatted lin string, so rounding happens
                            // before scaling. Example: 33.3333 with "0.00" becomes 33.33, and with
                            // a factor of 20 gives 666.6.
                            string scaledValue = (DtmLibrary.DtmMethodsBase.DoubleParse(linValue) * fFactorScale + fOffsetScale).ToString(numberFormatScaled);
                            AddParameter("Scaled_" + (j + 1).ToString(), (j + 1).ToString(), scaledValue, scaledColumn);
                        }
                        xValues[j] = xVariables.Variables[j].ValueDbl;
                        yValues[j] = yVariables.Variables[j].ValueDbl;
                        // Setting j to Count ends the loop after the row whose X reaches 100. That
                        // row is emitted, and none after it.
                        if (xVariables.Variables[j].ValueDbl >= 100.0) j = xVariables.Variables.Count;
                    }
                    // The column order in the table is ID, percent, linearized percent, then the
                    // optional Scaled column.
                    tableElement.AddElement(numbersColumn);
                    tableElement.AddElement(percentColumn);
                    tableElement.AddElement(linPercentColumn);
                    if (showScaled) tableElement.AddElement(scaledColumn);
                    parameterElement.AddElement(tableElement);
                    parentElement.AddElement(parameterElement);
                    // A second Parameter, named after the page, carries only an Image element
                    // whose Name ties it to the picture generated below.
                    parameterElement = new DtmLibrary.SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", sPageName + "_Curve", parameterElement);
                    Documentation.AddAttribute("Text", dictionary.Text("3343"), parameterElement);
                    Documentation.AddAttribute("Visible", true.ToString(), parameterElement);
                    Documentation.AddAttribute("Synchronized", true.ToString(), parameterElement);
                    DtmLibrary.SXmlElement imageElement = new DtmLibrary.SXmlElement("Image");
                    Documentation.AddAttribute("Name", picName, imageElement);
                    parameterElement.AddElement(imageElement);
                    parentElement.AddElement(parameterElement);
                    if (images == null)
                    {
                        images = new List<Picture>();
                    }
                    ViewSettings viewSettings = ViewSettings.LoadFromFile(context.DtmPath + "\\xml\\ViewSettings.xml");
                    Color color = viewSettings.LinearisationBackgroundColorStandard;
                    DtmLibrary.ZalvarenSubDeviceId zalvarenSubDeviceId = new DtmLibrary.ZalvarenSubDeviceId(context.DeviceTypeId);
                    if (zalvarenSubDeviceId.Plattform == "P3" && zalvarenSubDeviceId.MeasType == DtmLibrary.ZalvarenSubDeviceId.MeasuringTypes.barDif)
                    {
                        color = viewSettings.LinearisationBackgroundColorNeutral;
                    }
                    // Both axes are cut to the same point count taken from the X values, so the
                    // picture gets matching pairs.
                    int pointsCount = GetPointsCount(xValues);
                    GenerateLinPicture(PictureGenerator, new LinearisationCurveDto
                    {
                        XAxisText = xtext,
                        XAxisValues = xValues.Take(pointsCount).ToArray(),
                        YAxisText = ytext,
                        YAxisValues = yValues.Take(pointsCount).ToArray()
                    }, picName);
                    Variables.InstanceVariable docuVariable;
                    // The docu variable is per block on the IsMet8xx path, using two digits; for
                    // example, block 3 reads "LinearizationDocu_03".
                    if (f.IsMet8xx(args)) docuVariable = args.Variables.GetVariable("LinearizationDocu_" + args.BlockNo.ToString("00"));
                    else docuVariable = args.Variables.GetVariable("LinearizationDocu");
                    // The definition section is only attempted when stored docu data exists; the
                    // table and image are already in place either way.
                    if (docuVariable != null)
                    {
                        DtmLibrary.LinearizationDataStorageV2 linearizationDataStorageV = new DtmLibrary.LinearizationDataStorageV2(args);
                        // A result of 0 ends the method here, leaving only the table and image
                        // parameters in parentElement.
                        int readResult = linearizationDataStorageV.ReadVariablesFromLinearizationDocu();
                        if (readResult == 0) return;
                        // The selection decides which definition is written: 0 adds a tank
                        // description, 4 adds an open-channel description, and 1 to 3 or any other
                        // value add nothing.
                        switch (args.Variables.GetVariable("LinAssist_LinSelection").ValueInt)
                        {
                            case 0:
                                {
                                    // No tank section is added if no tank can be built from the
                                    // variables. Calculate runs first so that LinTabTankDefinition
                                    // works on computed data.
                                    Tank.TankDefinitionBase tankFromVariables = Tank.TankDefinitionBase.GetTankFromVariables(args.Variables, true, args.Context);
                                    if (tankFromVariables != null)
                                    {
                                        tankFromVariables.Calculate();
                                        DtmLibrary.SXmlElement child = LinTabTankDefinition(tankFromVariables, BlockNo);
                                        parentElement.AddElement(child);
                                    }
                                    break;
                                }
                            case 1: break; case 2: break; case 3: break;
                            case 4:
                                // The open-channel group selects the description: 2 for Mcert
                                // dimensions, 3 for a formula, 4 for Isco, and 5 for a Q/h table;
                                // 1 and other values add nothing.
                                switch (args.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt)
                                {
                                    case 1: break;
                                    case 2:
                                        {
                                            // The V2 values are copied field by field into the
                                            // McertDataStorage type that LinTabMcertDefinition
                                            // takes.
                                            DtmLibrary.McertDataStorage mcertDataStorage = new DtmLibrary.McertDataStorage();
                                            DtmLibrary.McertDataStorageV2 mcertDataStorageV2 = DtmLibrary.McertDataStorageV2.ReadFromVariables(args);
                                            mcertDataStorage.ApproachWidth = mcertDataStorageV2.ApproachWidth;
                                            mcertDataStorage.CrestHeight = mcertDataStorageV2.CrestHeight;
                                            mcertDataStorage.CrestLength = mcertDataStorageV2.CrestLength;
                                            mcertDataStorage.CrestWidth = mcertDataStorageV2.CrestWidth;
                                            mcertDataStorage.FlumeType = mcertDataStorageV2.FlumeType;
                                            mcertDataStorage.HumpHeight = mcertDataStorageV2.HumpHeight;
                                            mcertDataStorage.NotchAngle = mcertDataStorageV2.NotchAngle;
                                            mcertDataStorage.Slope = mcertDataStorageV2.Slope;
                                            mcertDataStorage.ThroatLength = mcertDataStorageV2.ThroatLength;
                                            mcertDataStorage.ThroatWidth = mcertDataStorageV2.ThroatWidth;
                                            mcertDataStorage.UnitCode = mcertDataStorageV2.UnitCode;
                                            DtmLibrary.SXmlElement child = LinTabMcertDefinition(mcertDataStorage, args);
                                            parentElement.AddElement(child);
                                            break;
                                        }
                                    case 3:
                                        {
                                            // The formula data comes from the storage already
                                            // filled by ReadVariablesFromLinearizationDocu at 175,
                                            // cast with as to the formula type.
                                            DtmLibrary.LinFormulaDataStorageV2 linFormulaDataStorageV = linearizationDataStorageV.ReadFromVariables() as DtmLibrary.LinFormulaDataStorageV2;
                                            DtmLibrary.SXmlElement child = LinTabFormulaDefinition(linFormulaDataStorageV, args);
                                            parentElement.AddElement(child);
                                            break;
                                        }
                                    case 4:
                                        {
                                            DtmLibrary.IscoDataStorageV2 iscoDataStorageV = new DtmLibrary.IscoDataStorageV2();
                                            // The empty instance created above is replaced by the
                                            // one read from the variables.
                                            iscoDataStorageV = DtmLibrary.IscoDataStorageV2.ReadFromVariables(args);
                                            DtmLibrary.SXmlElement child = LinTabIscoDefinition(iscoDataStorageV, args);
                                            parentElement.AddElement(child);
                                            break;
                                        }
                                    case 5:
                                        {
                                            DtmLibrary.LinQhTabelleDataStorageV2 linQhTabelleDataStorageV = new DtmLibrary.LinQhTabelleDataStorageV2();
                                            // As in the Isco case, the freshly created object is
                                            // replaced by the result of ReadFromVariables before
                                            // it is described.
                                            linQhTabelleDataStorageV = DtmLibrary.LinQhTabelleDataStorageV2.ReadFromVariables(args);
                                            DtmLibrary.SXmlElement child = LinTabQhTableDefinition(linQhTabelleDataStorageV, args);
                                            parentElement.AddElement(child);
                                            break;
                                        }
                                }
                                break;
                        }
                    }
                }
            }
        }
    }
}
