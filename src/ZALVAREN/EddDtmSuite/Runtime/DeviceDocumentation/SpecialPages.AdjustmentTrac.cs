/*
 * Builds documentation content for a device's adjustment data and appends it to a parent XML
 * element. AdjLinearizationTrac selects its header parameters and calibration point arrays from
 * the application selection. It renders a linearisation curve through the PictureGenerator
 * delegate into the shared SpecialPages.Images list, then appends a table of the points, an Image
 * element that references that picture by name, and a comment parameter. Adj1PointTrac emits
 * parameters only for the two point-level applications, and picks the set by adjust mode. Both
 * methods catch every exception, so elements appended before a failure remain in parentElement and
 * later ones are never added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using static ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.LocalTimeEvents;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.Documentation.Contracts.Enums;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.Documentation.Contracts.DataObjects;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        #region Private Methods
        /// <summary>
        /// Appends adjustment parameters, a points table, a curve reference and a comment to
        /// parentElement. BlockNo is used both as the curve name suffix and in the
        /// DtmMethodArgument, so each block gets its own picture.
        /// </summary>
        private void AdjLinearizationTrac(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // A BlockNo of 3 gives "AdjLinearisation3", and 0 or a negative value keeps the base
            // name. The same string names both the stored Picture and the Image element added near
            // the end, and the two must match to be linked.
            string sCurveName = "AdjLinearisation";
            if (BlockNo > 0)
            {
                sCurveName += BlockNo.ToString();
            }
            // Format for adjustment values. It starts at two decimals and is replaced after
            // FormatInfoAdjust returns; for example, 3 gives "0.000", so 1.23456 prints as
            // "1.235".
            string nString2 = "0.00";
            // nString3 formats temperature, weight, mass and speed cells to two decimals. nString4
            // rounds count rate and period to whole numbers, so 1523.7 prints as "1524".
            string nString3 = "0.00";
            string nString4 = "0";
            // Converts device unit codes into the unit text used in column headers.
            UnitList units = new UnitList(2);
            // Reused for several column header texts in turn; its value when the switch ends
            // becomes the adjustment column header.
            string name = "";

            try
            {
                // Bundles device data, context, dictionary, block number and parameter list; every
                // functions call below receives it.
                DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);
                // If the namespace resolves to another functions type, the cast throws and the
                // outer catch returns before anything has been appended.
                P3TracFunctions functions = (P3TracFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                nString2 = "0." + new String('0', functions.FormatInfoAdjust(arg));
                // The application selection decides which header parameters, calibration arrays
                // and table columns are produced below.
                P3TracFunctions.Applications app = (P3TracFunctions.Applications)VariablesAccess.GetIntValue("Measurement_Application_ApplicationSelect");


                // Density and secondary mode show the material thickness, with the distance unit
                // appended to the value.
                if (app == P3TracFunctions.Applications.density || app == P3TracFunctions.Applications.secondaryMode)
                {
                    AddParameter("Density_ThicknessOfProcessMaterial_Value", dictionary.Text("author3_sId_200724_144158"), VariablesAccess.GetValue("Density_ThicknessOfProcessMaterial_Value") + " " + VariablesAccess.GetValue("Units_DistanceUnit_Unit"), VariablesAccess.IsSyncronized("Density_ThicknessOfProcessMaterial_Value"), VariablesAccess.IsVisible("Density_ThicknessOfProcessMaterial_Value"), parentElement);
                }
                else if (app == P3TracFunctions.Applications.massFlow)
                {
                    // Holds the display text of the last zero adjustment; it stays empty when the
                    // device reports no timestamp.
                    String lastZeroAdjustTimestamp = "";
                    // The variable holds an OLE Automation date as a double: whole days plus a
                    // fraction of a day, so a fraction of .25 is 06:00. A value of exactly 0 means
                    // no adjustment is recorded and leaves the text empty.
                    if (arg.Variables.GetVariable("BeltScale_ZeroAdjustmentTimestampStr").ValueDbl != 0)
                    {
                        DateTime dtLastZeroAdjustTimestamp = DateTime.FromOADate(arg.Variables.GetVariable("BeltScale_ZeroAdjustmentTimestampStr").ValueDbl);

                        // The SetUtcToLocalTime hook comes from the statically imported
                        // LocalTimeEvents. Without it, ToLocalTime treats the Unspecified kind
                        // from FromOADate as UTC and converts it with the system time zone.
                        if (SetUtcToLocalTime != null)
                            dtLastZeroAdjustTimestamp = SetUtcToLocalTime(dtLastZeroAdjustTimestamp);
                        else
                            dtLastZeroAdjustTimestamp = dtLastZeroAdjustTimestamp.ToLocalTime();

                        // Formatted with the current culture's default date and time pattern.
                        lastZeroAdjustTimestamp = dtLastZeroAdjustTimestamp.ToString();
                    }
                    else
                    {
                        lastZeroAdjustTimestamp = "";
                    }

                    // The zero adjustment count rate gets a literal "ct/s" suffix rather than a
                    // unit looked up from the unit list.
                    AddParameter("BeltScale_ZeroAdjustmentCountrate", dictionary.Text("author1_sId_797"), VariablesAccess.GetValue("BeltScale_ZeroAdjustmentCountrate") + " ct/s", VariablesAccess.IsSyncronized("BeltScale_ZeroAdjustmentCountrate"), VariablesAccess.IsVisible("BeltScale_ZeroAdjustmentCountrate"), parentElement);
                    // The label is a single space, and the value joins a dictionary text with the
                    // timestamp. When no timestamp exists, the value therefore ends in a trailing
                    // space.
                    AddParameter("BeltScale_ZeroAdjustmentTimestamp_SecondsSince_1_1_1970", " ", dictionary.Text("author1_sId_837") + " " + lastZeroAdjustTimestamp, VariablesAccess.IsSyncronized("BeltScale_ZeroAdjustmentTimestamp_SecondsSince_1_1_1970"), VariablesAccess.IsVisible("BeltScale_ZeroAdjustmentTimestamp_SecondsSince_1_1_1970"), parentElement);
                }
                // Arrays the selected application does not use stay null; for example, SpeedArr,
                // MassArr and PeriodArr are null for level and density. Reading a null array in
                // the row loop throws, and the per-row catch absorbs it.
                InstanceVariableArray LinCountRateArr = null, LinAdjArr = null, ProcessTempArr = null;
                InstanceVariableArray SpeedArr = null, MassArr = null, PeriodArr = null;
                InstanceVariableArray ActiveArr = null, DateTimeArr = null;
                string sLinTableUnit = units.Unit(functions.GetLinTableUnit(arg));
                // The temperature unit is read from devData directly and labels both the process
                // temperature column and the laboratory temperature header.
                string sTemperatureUnit = units.Unit(devData.GetVariable("TemperatureUnit_Unit").ValueInt);

                //draw the calibration curve
                ProtracLinearisationCurveDto exportCurveDto = new ProtracLinearisationCurveDto();
                // The curve generator is loaded before any of its properties are read. PointsCount
                // then fixes how many table rows the loop below attempts.
                P3TracLinCurve regressionCurveGenerator = new P3TracLinCurve(arg);
                regressionCurveGenerator.LoadCurve();
                var pointsCount = regressionCurveGenerator.PointsCount;
                // When a regression curve exists, it is exported together with the raw
                // linearization points as markers.
                if (regressionCurveGenerator.RegressionCurve != null &&
                    regressionCurveGenerator.RegressionCurve.Length > 0)
                {
                    exportCurveDto.RegressionCurveXValues = regressionCurveGenerator.RegressionCurve.Select(p => p.X).ToArray();
                    exportCurveDto.RegressionCurveYValues = regressionCurveGenerator.RegressionCurve
                        .Select(p =>
                        {
                            // Infinite Y values are clamped to the axis limits so the chart stays
                            // plottable; +∞ becomes MaxY and -∞ becomes MinY.
                            if (double.IsPositiveInfinity(p.Y)) return regressionCurveGenerator.MaxY;
                            if (double.IsNegativeInfinity(p.Y)) return regressionCurveGenerator.MinY;
                            return p.Y;
                        }).ToArray();
                    exportCurveDto.LinearizationPointsXValues = regressionCurveGenerator.LinearizationPoints.Select(p => p.X).ToArray();
                    exportCurveDto.LinearizationPointsYValues = regressionCurveGenerator.LinearizationPoints.Select(p => p.Y).ToArray();
                }
                else
                {
                    // Without a regression curve, the linearization points themselves serve as
                    // both the curve and the markers.
                    exportCurveDto.RegressionCurveXValues = regressionCurveGenerator.LinearizationPoints.Select(p => p.X).ToArray();
                    exportCurveDto.RegressionCurveYValues = regressionCurveGenerator.LinearizationPoints.Select(p => p.Y).ToArray();
                    exportCurveDto.LinearizationPointsXValues = regressionCurveGenerator.LinearizationPoints.Select(p => p.X).ToArray();
                    exportCurveDto.LinearizationPointsYValues = regressionCurveGenerator.LinearizationPoints.Select(p => p.Y).ToArray();
                }

                // Axis limits, axis texts, correlation status and regression type pass unchanged
                // to the picture generator.
                exportCurveDto.XMin = regressionCurveGenerator.MinX;
                exportCurveDto.XMax = regressionCurveGenerator.MaxX;
                exportCurveDto.YMin = regressionCurveGenerator.MinY;
                exportCurveDto.YMax = regressionCurveGenerator.MaxY;
                exportCurveDto.XAxisText = regressionCurveGenerator.TextAxieX;
                exportCurveDto.YAxisText = regressionCurveGenerator.TextAxieY;
                exportCurveDto.CorrelationStatusText = regressionCurveGenerator.CorrelationStatusText;
                exportCurveDto.RegressionType = regressionCurveGenerator.RegressionType;
                // If PictureGenerator is null or returns an empty string, no picture is stored.
                // The Image element below still references sCurveName regardless.
                var curve = PictureGenerator?.Invoke(PictureType.ProtracLinearisationCurve, exportCurveDto);
                if (!String.IsNullOrEmpty(curve))
                {
                    // The generator's string result is stored as the picture content.
                    var CurvePicture = new Picture { PictureAsBytes = curve };
                    if (CurvePicture != null)
                    {
                        // The picture Name is used for the lookup below, and its Text adds a
                        // ".png" file name.
                        CurvePicture.Name = sCurveName;
                        CurvePicture.Text = sCurveName + ".png";

                        // images with same name need to be overwritten
                        // check if an image with this name already was appended to the images list
                        Picture pic = SpecialPages.Images.Find(delegate (Picture image) { return image.Name == sCurveName; });
                        // Find returns the first picture with this name, so removing it before Add
                        // keeps at most one entry per curve name when the method runs again.
                        if (pic != null)
                        {
                            // remove the 'old' image from the list
                            SpecialPages.Images.Remove(pic);
                        }

                        SpecialPages.Images.Add(CurvePicture);
                    }
                }


                //this block outputs all existing adjustment points into a table in the documentation
                SXmlElement parameter0 = new SXmlElement("Parameter");
                // parameter0 wraps the points table and is appended to parentElement only after
                // the table has been filled.
                Documentation.AddAttribute("Name", "AdjLinearization", parameter0);
                Documentation.AddAttribute("Text", dictionary.Text("4204"), parameter0);
                {
                    // Every possible column is created up front and filled per row. Only the
                    // columns added to the table after the loop appear in the output; the others
                    // are discarded.
                    SXmlElement table = new SXmlElement("Table");
                    Documentation.AddAttribute("Name", "AdjTab", table);
                    Documentation.AddAttribute("Visible", true.ToString(), table);

                    SXmlElement column0 = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "Activ", column0);
                    Documentation.AddAttribute("Text", dictionary.Text("6312"), column0);

                    SXmlElement column1 = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "CountsPerS", column1);
                    // The count rate header takes its unit from a fixed unit code rather than from
                    // a device variable.
                    Documentation.AddAttribute("Text", dictionary.Text("author1_sId_452") + " [" + units.Unit(240) + "]", column1);

                    SXmlElement column2 = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "ProcessTemp", column2);
                    Documentation.AddAttribute("Text", dictionary.Text("7689") + " [" + sTemperatureUnit + "]", column2);

                    // massUnit is reused in turn for the mass, mass layer and speed units, and
                    // again for the adjustment unit in mass flow.
                    string massUnit = units.Unit(arg.Variables.GetVariable("Units_MassUnit_Unit").ValueInt);
                    name = dictionary.Text("author1_sId_808") + " [" + massUnit + "]";
                    SXmlElement column3 = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "Weight", column3);
                    Documentation.AddAttribute("Text", name, column3);

                    // MassLayerUnit converts the configured mass unit code into the code of the
                    // related layer unit.
                    massUnit = units.Unit(functions.MassLayerUnit(arg.Variables.GetVariable("Units_MassUnit_Unit").ValueInt));
                    name = dictionary.Text("author1_sId_110927_090726") + " [" + massUnit + "]";
                    SXmlElement column6 = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "MassLayer", column6);
                    Documentation.AddAttribute("Text", name, column6);

                    name = dictionary.Text("author1_sId_731") + " [s]";
                    SXmlElement column7 = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "Period", column7);
                    Documentation.AddAttribute("Text", name, column7);

                    massUnit = units.Unit(devData.GetVariable("Units_SpeedUnit_Unit").ValueInt);
                    name = dictionary.Text("7654") + " [" + massUnit + "]";
                    SXmlElement column8 = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "Speed", column8);
                    Documentation.AddAttribute("Text", name, column8);

                    // Adjustment unit for the level and default headers; mass flow builds its own
                    // header from the flow or load unit.
                    String sAdjustmentUnit = units.Unit(functions.GetAdjustmentUnit(arg));

                    // Chooses the adjustment header text and the device arrays to read. The
                    // default branch covers density, secondary mode and any other application.
                    switch (app)
                    {
                        case P3TracFunctions.Applications.level:
                            name = dictionary.Text("4331") + " [" + sAdjustmentUnit + "]"; ;
                            LinCountRateArr = devData.GetVariable("LevelCalibrationPointX") as InstanceVariableArray;
                            LinAdjArr = devData.GetVariable("LevelCalibrationPointY") as InstanceVariableArray;
                            ProcessTempArr = devData.GetVariable("LevelCalibrationProcessTemp") as InstanceVariableArray;
                            ActiveArr = devData.GetVariable("LevelCalibrationPointActive") as InstanceVariableArray;
                            DateTimeArr = devData.GetVariable("LevelCalibrationDate") as InstanceVariableArray;
                            break;
                        case P3TracFunctions.Applications.massFlow:
                            // WeighAdjustUnitMassFlow is evaluated twice: once for the header unit
                            // and once for the array. Both results must agree, or the header and
                            // the values would describe different quantities.
                            if (functions.WeighAdjustUnitMassFlow(arg))
                            {
                                massUnit = units.Unit(arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt);
                                name = dictionary.Text("author1_sId_715") + " [" + massUnit + "]"; ;
                            }
                            else
                            {
                                massUnit = units.Unit(arg.Variables.GetVariable("Units_LoadUnit_Unit").ValueInt);
                                name = dictionary.Text("author1_sId_110927_090726") + " [" + massUnit + "]"; ;
                            }
                            LinCountRateArr = devData.GetVariable("WeighCalibrationPointCountRate") as InstanceVariableArray;
                            if (functions.WeighAdjustUnitMassFlow(arg))
                                LinAdjArr = devData.GetVariable("WeighCalibrationPointFlow") as InstanceVariableArray;
                            else
                                LinAdjArr = devData.GetVariable("WeighCalibrationPointMass") as InstanceVariableArray;
                            SpeedArr = devData.GetVariable("WeighCalibrationPointSpeed") as InstanceVariableArray;
                            // MassArr is also read when the adjustment array is the mass array, so
                            // weight and mass layer cells show the same numbers.
                            MassArr = devData.GetVariable("WeighCalibrationPointMass") as InstanceVariableArray;
                            PeriodArr = devData.GetVariable("WeighCalibrationPointPeriod") as InstanceVariableArray;
                            ActiveArr = devData.GetVariable("WeighCalibrationPointActive") as InstanceVariableArray;
                            DateTimeArr = devData.GetVariable("WeighCalibrationPointDate") as InstanceVariableArray;
                            break;
                        default:
                            // When laboratory temperature input is visible, the header embeds the
                            // laboratory temperature and its unit as a dictionary text argument.
                            if (functions.InpTemperatureVisible(arg))
                                name = dictionary.Text("author1_sId_332", arg.Variables.GetVariable("Density_TemperatureLaboratory_Value").ValueDbl.ToString() + sTemperatureUnit) + " [" + sAdjustmentUnit + "]";
                            else
                                name = dictionary.Text("2914") + " [" + sAdjustmentUnit + "]";
                            LinCountRateArr = devData.GetVariable("DensityCalibrationPointX") as InstanceVariableArray;
                            LinAdjArr = devData.GetVariable("DensityCalibrationPointY") as InstanceVariableArray;
                            ProcessTempArr = devData.GetVariable("DensityCalibrationProcessTemp") as InstanceVariableArray;
                            ActiveArr = devData.GetVariable("DensityCalibrationPointActive") as InstanceVariableArray;
                            DateTimeArr = devData.GetVariable("DensityCalibrationDate") as InstanceVariableArray;
                            break;
                    }
                    SXmlElement column4 = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "AdjUnit", column4);
                    Documentation.AddAttribute("Text", name, column4);

                    SXmlElement column5 = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "DateTime", column5);
                    Documentation.AddAttribute("Text", dictionary.Text("author2_sId_137"), column5);

                    // Only density shows process temperature. Secondary mode also loads
                    // ProcessTempArr through the default branch but does not display it.
                    Boolean showProcessTempCol = app == P3TracFunctions.Applications.density;
                    bool showDateTime = context.DtmUser == DtmContext.DtmUsers.ServiceEbene1 || context.DtmUser == DtmContext.DtmUsers.ServiceEbene2;


                    ArrayList CountRateArrayList = new ArrayList();
                    ArrayList LinearizationPointArrayList = new ArrayList();

                    // fill the table columns with values
                    for (Int32 i = 0; i < pointsCount; i++)
                    {
                        // Each row has its own try. A null array or an array shorter than
                        // pointsCount throws before the AddParameter calls, so that whole row is
                        // skipped while the following rows are still attempted.
                        try
                        {
                            string sActive = "";

                            // An active flag of exactly 1 marks the point active and adds its
                            // count rate and adjustment value to the lists; any other value shows
                            // the inactive text.
                            if (ActiveArr.Variables[i].ValueInt == 1)
                            {
                                sActive = dictionary.Text("1");

                                CountRateArrayList.Add(LinCountRateArr.Variables[i].ValueDbl);
                                LinearizationPointArrayList.Add(LinAdjArr.Variables[i].ValueDbl);
                            }
                            else
                            {
                                sActive = dictionary.Text("2");
                            }

                            string sCountRate = LinCountRateArr.Variables[i].ValueDbl.ToString(nString4);

                            string sProcessTemp = "";
                            if (showProcessTempCol)
                                sProcessTemp = ProcessTempArr.Variables[i].ValueDbl.ToString(nString3);

                            string sAngle = "";
                            // An empty string value leaves the adjustment cell blank, so an unset
                            // point is not shown as 0.
                            if (LinAdjArr.Variables[i].ValueStr != "")
                                sAngle = LinAdjArr.Variables[i].ValueDbl.ToString(nString2);

                            string sDateTime = "";

                            // A date appears only if the value is non-empty and non-zero, and it
                            // is converted to local time in the same way as the zero adjustment
                            // timestamp.
                            if (DateTimeArr.Variables[i].ValueStr != "")
                            {
                                if (DateTimeArr.Variables[i].ValueDbl != 0)
                                {
                                    DateTime dtToConvert = DateTime.FromOADate(DateTimeArr.Variables[i].ValueDbl);

                                    if (SetUtcToLocalTime != null)
                                        dtToConvert = SetUtcToLocalTime(dtToConvert);
                                    else
                                        dtToConvert = dtToConvert.ToLocalTime();

                                    sDateTime = dtToConvert.ToString();
                                }
                            }

                            string sWeight = "";
                            // The weight and mass layer cells both read MassArr. Each visibility
                            // check is repeated when the cell is added, so a hidden column gets no
                            // cell at all.
                            if (functions.WeightColVisible(arg))
                                sWeight = MassArr.Variables[i].ValueDbl.ToString(nString3);

                            string sMass = "";
                            if (functions.MassColVisible(arg))
                                sMass = MassArr.Variables[i].ValueDbl.ToString(nString3);

                            string sSpeed = "";
                            if (functions.ProcessSpeedColVisible(arg))
                                sSpeed = SpeedArr.Variables[i].ValueDbl.ToString(nString3);

                            string sPeriod = "";
                            if (functions.PeriodColVisible(arg))
                                sPeriod = PeriodArr.Variables[i].ValueDbl.ToString(nString4);

                            // Cell names carry a 1-based index, so i = 0 produces "Activ_1" and
                            // "CountsPerS1". Only the active column uses an underscore.
                            AddParameter("Activ_" + (i + 1).ToString(), (i + 1).ToString(), sActive, column0);
                            AddParameter("CountsPerS" + (i + 1).ToString(), (i + 1).ToString(), sCountRate, column1);
                            if (showProcessTempCol) AddParameter("ProcessTemp" + (i + 1).ToString(), (i + 1).ToString(), sProcessTemp, column2);
                            if (functions.WeightColVisible(arg)) AddParameter("Weight" + (i + 1).ToString(), (i + 1).ToString(), sWeight, column3);
                            if (functions.MassColVisible(arg)) AddParameter("MassLayer" + (i + 1).ToString(), (i + 1).ToString(), sMass, column6);
                            if (functions.PeriodColVisible(arg)) AddParameter("Period" + (i + 1).ToString(), (i + 1).ToString(), sPeriod, column7);
                            if (functions.ProcessSpeedColVisible(arg)) AddParameter("Speed" + (i + 1).ToString(), (i + 1).ToString(), sSpeed, column8);

                            AddParameter("AdjUnit" + (i + 1).ToString(), (i + 1).ToString(), sAngle, column4);
                            AddParameter("DateTime" + (i + 1).ToString(), (i + 1).ToString(), sDateTime, column5);
                        }
                        catch
                        {
                            ;
                        }
                    }
                    // Column order is active, count rate, then the application-specific columns,
                    // then adjustment value and date.
                    table.AddElement(column0);
                    table.AddElement(column1);

                    switch (app)
                    {
                        // Mass flow never shows the process temperature column. Other applications
                        // never show the weight, mass layer, period or speed columns, even if
                        // their visibility functions return true.
                        case P3TracFunctions.Applications.massFlow:
                            if (functions.WeightColVisible(arg)) table.AddElement(column3);
                            if (functions.MassColVisible(arg)) table.AddElement(column6);
                            if (functions.PeriodColVisible(arg)) table.AddElement(column7);
                            if (functions.ProcessSpeedColVisible(arg)) table.AddElement(column8);
                            break;
                        default:
                            if (showProcessTempCol) table.AddElement(column2);
                            break;
                    }

                    table.AddElement(column4);
                    table.AddElement(column5);
                    parameter0.AddElement(table);

                }
                parentElement.AddElement(parameter0);

                // The curve parameter's Image child points to the picture stored under sCurveName,
                // and its name is prefixed with the page name.
                SXmlElement Curve = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", sPageName + "_Curve", Curve);
                Documentation.AddAttribute("Text", dictionary.Text("3343"), Curve);
                Documentation.AddAttribute("Visible", true.ToString(), Curve);
                Documentation.AddAttribute("Synchronized", true.ToString(), Curve);
                SXmlElement image = new SXmlElement("Image");
                Documentation.AddAttribute("Name", sCurveName, image);
                Curve.AddElement(image);
                parentElement.AddElement(Curve);
                if (SpecialPages.images == null)
                    SpecialPages.images = new List<Picture>();

                // An empty spacer parameter separates the curve from the comment.
                this.AddParameter("emptyString", parentElement, 0, Indent.Standard);
                String lin_comment = functions.GetLinearizationComment(arg);
                // Converts bare line feeds to CR LF line breaks in the output.
                lin_comment = lin_comment.Replace("\n", "\r\n");
                // The comment is always marked visible. Its synchronized flag comes from the user
                // text variable, not from the comment's own source.
                this.AddParameter("AdjComment", dictionary.Text("25"), lin_comment, VariablesAccess.IsSyncronized("UserText00_PartialString"), true, parentElement);
            }
            catch (Exception e)
            {
                // The exception is read and discarded. Elements already appended to parentElement
                // stay, and later ones are skipped.
                string x = e.Message;
            }
        }
        /// <summary>
        /// Adds adjustment parameters for point-level applications only; any other application
        /// value appends nothing. The functions object is cast but not otherwise used, so a failed
        /// cast simply ends the method through the catch.
        /// </summary>
        private void Adj1PointTrac(
           string sPageName,
           SXmlElement parentElement,
           int BlockNo
       )
        {
            try
            {
                DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);
                ProTracFunctions functions = (ProTracFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                ProTracFunctions.Applications app = (ProTracFunctions.Applications)VariablesAccess.GetIntValue("ApplicationTypeSel");

                switch (app)
                {
                    case ProTracFunctions.Applications.pointLevel:
                    case ProTracFunctions.Applications.pointLevelNAMUR:
                        // Adjust mode 0 lists one count rate limit, the percentage delta and the
                        // sample count. Any other mode lists both count rate limits and the sample
                        // count.
                        if (devData.GetVariable("PointLevelAdjustMode").ValueInt == 0)
                        {
                            AddParameter("TypeList", dictionary.Text("author1_sId_440"), dictionary.Text("7804"), VariablesAccess.IsSyncronized("PointLevelAdjustMode"), VariablesAccess.IsVisible("PointLevelAdjustMode"), parentElement);
                            // The count rate limit is read as an integer before formatting. The
                            // other values use the variable's stored text, and each gets a unit
                            // string from DtmMethodsBase.
                            AddParameter("CountsMax", dictionary.Text("7623"), VariablesAccess.GetIntValue("PointLevelCountRateMin").ToString() + " " + DtmMethodsBase.UnitString("240", "VVO2"), VariablesAccess.IsSyncronized("PointLevelCountRateMin"), VariablesAccess.IsVisible("PointLevelCountRateMin"), parentElement);
                            AddParameter("DeltaI", dictionary.Text("7700"), VariablesAccess.GetValue("PointLevelPercentDeltai") + " " + DtmMethodsBase.UnitString("57", "VVO2"), VariablesAccess.IsSyncronized("PointLevelPercentDeltai"), VariablesAccess.IsVisible("PointLevelPercentDeltai"), parentElement);
                            AddParameter("NumSamples", dictionary.Text("author1_sId_443"), VariablesAccess.GetValue("PointLevelNumSamples") + " " + DtmMethodsBase.UnitString("51", "VVO2"), VariablesAccess.IsSyncronized("PointLevelNumSamples"), VariablesAccess.IsVisible("PointLevelNumSamples"), parentElement);
                        }
                        else
                        {
                            AddParameter("TypeList", dictionary.Text("author1_sId_440"), dictionary.Text("7805"), VariablesAccess.IsSyncronized("PointLevelAdjustMode"), VariablesAccess.IsVisible("PointLevelAdjustMode"), parentElement);
                            AddParameter("CountsMax", dictionary.Text("e24"), VariablesAccess.GetIntValue("PointLevelCountRateMin").ToString() + " " + DtmMethodsBase.UnitString("240", "VVO2"), VariablesAccess.IsSyncronized("PointLevelCountRateMin"), VariablesAccess.IsVisible("PointLevelCountRateMin"), parentElement);
                            AddParameter("CountsMin", dictionary.Text("e23"), VariablesAccess.GetIntValue("PointLevelCountRateMax").ToString() + " " + DtmMethodsBase.UnitString("240", "VVO2"), VariablesAccess.IsSyncronized("PointLevelCountRateMax"), VariablesAccess.IsVisible("PointLevelCountRateMax"), parentElement);
                            AddParameter("NumSamples", dictionary.Text("author1_sId_443"), VariablesAccess.GetValue("PointLevelNumSamples") + " " + DtmMethodsBase.UnitString("51", "VVO2"), VariablesAccess.IsSyncronized("PointLevelNumSamples"), VariablesAccess.IsVisible("PointLevelNumSamples"), parentElement);
                        }
                        break;
                }
            }
            catch
            {
                ;
            }

        }

        #endregion
    }
}
