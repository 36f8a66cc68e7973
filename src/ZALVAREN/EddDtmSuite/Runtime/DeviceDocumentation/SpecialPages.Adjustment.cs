/*
 * Renders two adjustment sections of the device documentation into an SXmlElement tree.
 * AdjLinearization reads the application type from ApplicationTypeSel and adds rows that depend on
 * it. It then has ProTracLinCurve load the linearization curve, turns that into an image through
 * the PictureGenerator delegate, and stores it in Images under the curve name. After that it
 * builds a point table whose columns depend on the application and on ProTracFunctions visibility
 * checks, followed by a curve parameter that points at that image by name and a comment row.
 * Adj1Point adds point-level adjustment settings, but only for the two point-level applications.
 * Both methods build a DtmMethodArgument for the block from the shared fields devData, context,
 * dictionary and paramList, and both swallow exceptions, so a failure leaves anything already
 * appended to parentElement in place.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    using System;
    using System.Linq;
    using System.Collections;
    using System.Collections.Generic;

    using Text;
    using Variables;
    using DtmLibrary;
    using static ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.LocalTimeEvents;

    using DocContracts = ZALVAREN.Documentation.Contracts;
    using PictureType = ZALVAREN.Documentation.Contracts.Enums.PictureType;

    public partial class SpecialPages
    {
        /// <summary>
        /// Builds the linearization section for one block: application-specific header rows, the
        /// curve image, the calibration point table, the curve parameter and the comment row, all
        /// appended to parentElement in that order.
        /// </summary>
        private void AdjLinearization(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // The curve name is the key that ties the picture stored in Images to the Image
            // element added near the end, so both must use this same string.
            var sCurveName = "AdjLinearisation";

            // A block number above zero is appended, so block 2 gives "AdjLinearisation2" while
            // block 0 or a negative number keeps the bare name.
            if (BlockNo > 0)
            {
                sCurveName = sCurveName + BlockNo.ToString();
            }

            // countFormat rounds to whole numbers and tempFormat keeps two decimals; LinFormat is
            // replaced below by a width taken from the device.
            string LinFormat = "0.00";
            string tempFormat = "0.00";
            string countFormat = "0";

            // vo turns numeric unit codes into display strings through Unit(...) for every column
            // header below.
            UnitList vo = new UnitList(2);

            try
            {
                // devAction bundles the device data, context, dictionary, block number and
                // parameter list, and every Fct query below takes it.
                DtmMethodArgument devAction = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);
                #region Definitions
                ProTracFunctions Fct = (ProTracFunctions)DtmMethodsBase.GetFunctionsByNamespace(devAction.Context.FunctionNameSpace);
                // FormatInfoAdjust gives the number of decimals for adjustment values, so a result
                // of 3 makes LinFormat "0.000".
                LinFormat = "0." + new string('0', Fct.FormatInfoAdjust(devAction));

                // The stored integer is cast straight to the enum, so a value that matches no
                // listed case falls through to the default branches of the later switches.
                ProTracFunctions.Applications application = (ProTracFunctions.Applications)(VariablesAccess.GetIntValue("ApplicationTypeSel"));

                #endregion

                // Applications not listed here add no header rows before the table.
                switch (application)
                {
                    case ProTracFunctions.Applications.pointLevel:
                    case ProTracFunctions.Applications.densityAbsCoefficient:
                    case ProTracFunctions.Applications.density:
                    case ProTracFunctions.Applications.densityCalibration:
                    case ProTracFunctions.Applications.pointLevelNAMUR:
                    case ProTracFunctions.Applications.volFlow:
                        // Both branches show the same diameter value, unit and flags and differ
                        // only in the dictionary label, chosen by the "L" version check.
                        if (Fct.IsCompatibleVersion("L", devAction.Variables))
                            AddParameter("DensityPipeDiameter", dictionary.Text("authorB_sId_200724_144158"), VariablesAccess.GetValue("DensityPipeDiameter") + " " + VariablesAccess.GetValue("DensityPipeDiameterUnit"), VariablesAccess.IsSyncronized("DensityPipeDiameter"), VariablesAccess.IsVisible("DensityPipeDiameter"), parentElement);
                        else
                            AddParameter("DensityPipeDiameter", dictionary.Text("4505"), VariablesAccess.GetValue("DensityPipeDiameter") + " " + VariablesAccess.GetValue("DensityPipeDiameterUnit"), VariablesAccess.IsSyncronized("DensityPipeDiameter"), VariablesAccess.IsVisible("DensityPipeDiameter"), parentElement);
                        break;

                    case ProTracFunctions.Applications.massFlow:
                    case ProTracFunctions.Applications.weighScale:
                        //***********Weighting calibration null rate***********
                        string sweighCalibrationNullRateDateAsText = "";
                        // A zero OLE Automation date means no null-rate date is stored, and it
                        // leaves the date text empty instead of showing 30.12.1899.
                        if (devAction.Variables.GetVariable("WeighCalibrationNullRateDateStr").ValueDbl != 0)
                        {
                            DateTime weighCalibrationNullRateDateAsText = DateTime.FromOADate(devAction.Variables.GetVariable("WeighCalibrationNullRateDateStr").ValueDbl);

                            // The SetUtcToLocalTime delegate, when set, takes over the conversion
                            // from the stored time; without it the framework local-time conversion
                            // is used.
                            if (SetUtcToLocalTime != null)
                                weighCalibrationNullRateDateAsText = SetUtcToLocalTime(weighCalibrationNullRateDateAsText);
                            else
                                weighCalibrationNullRateDateAsText = weighCalibrationNullRateDateAsText.ToLocalTime();

                            sweighCalibrationNullRateDateAsText = weighCalibrationNullRateDateAsText.ToString();
                        }
                        else
                            sweighCalibrationNullRateDateAsText = "";

                        AddParameter("WeighCalibrationNullRate", dictionary.Text("authorA_sId_797"), VariablesAccess.GetValue("WeighCalibrationNullRate") + " ct/s", VariablesAccess.IsSyncronized("WeighCalibrationNullRate"), VariablesAccess.IsVisible("WeighCalibrationNullRate"), parentElement);
                        // The date row reuses the null-rate variable's synchronized and visible
                        // flags, so it is shown and hidden together with the rate row.
                        AddParameter("WeighCalibrationNullRateDate", " ", dictionary.Text("authorA_sId_837") + " " + sweighCalibrationNullRateDateAsText, VariablesAccess.IsSyncronized("WeighCalibrationNullRate"), VariablesAccess.IsVisible("WeighCalibrationNullRate"), parentElement);
                        break;
                }

                InstanceVariableArray mCalPntY = null;
                InstanceVariableArray mCalPntX = null;
                InstanceVariableArray mCalPntT = null;
                InstanceVariableArray mCalPntA = null;
                InstanceVariableArray mCalPntSpeed = null;
                InstanceVariableArray mCalPntPeriod = null;
                InstanceVariableArray mCalPntActive = null;
                InstanceVariableArray mCalPntDate = null;

                // This unit string is overwritten at two later points before it is used as a
                // header, so only the later assignments reach the table.
                string sAdjUnit = vo.Unit(Fct.GetLinTableUnit(devAction));
                string stempUnit = vo.Unit(devData.GetVariable("TempCompUnit").ValueInt);

                DocContracts.DataObjects.ProtracLinearisationCurveDto curveGraphic = new DocContracts.DataObjects.ProtracLinearisationCurveDto();

                // LoadCurve must run before PointsCount, the regression data and the axis limits
                // are read.
                ProTracLinCurve generator = new ProTracLinCurve(devAction);
                generator.LoadCurve();
                // The point count bounds the table loop and is taken from the generator, not from
                // the lengths of the calibration arrays read later.
                int none = generator.PointsCount;

                // If RegressionCurve is null, the null-conditional comparison is false and the
                // else branch runs.
                if (generator.RegressionCurve?.Length > 0)
                {
                    curveGraphic.RegressionCurveXValues = generator.RegressionCurve.Select(p => p.X).ToArray();
                    // Infinite regression values are clamped to the plot limits, so a point with Y
                    // = +∞ is drawn at MaxY and one with −∞ at MinY, which keeps the drawn curve
                    // inside the axis range.
                    curveGraphic.RegressionCurveYValues = generator.RegressionCurve
                        .Select(p => double.IsPositiveInfinity(p.Y)
                            ? generator.MaxY
                            : double.IsNegativeInfinity(p.Y)
                                ? generator.MinY
                                : p.Y
                        ).ToArray();
                    curveGraphic.LinearizationPointsXValues = generator.LinearizationPoints.Select(p => p.X).ToArray();
                    curveGraphic.LinearizationPointsYValues = generator.LinearizationPoints.Select(p => p.Y).ToArray();
                }
                else
                {
                    // Without a regression curve, the plotted curve is the linearization points
                    // themselves, so the picture shows a line through the measured points.
                    curveGraphic.RegressionCurveXValues = generator.LinearizationPoints.Select(p => p.X).ToArray();
                    curveGraphic.RegressionCurveYValues = generator.LinearizationPoints.Select(p => p.Y).ToArray();
                    curveGraphic.LinearizationPointsXValues = generator.LinearizationPoints.Select(p => p.X).ToArray();
                    curveGraphic.LinearizationPointsYValues = generator.LinearizationPoints.Select(p => p.Y).ToArray();
                }

                curveGraphic.XMin = generator.MinX;
                curveGraphic.XMax = generator.MaxX;
                curveGraphic.YMin = generator.MinY;
                curveGraphic.YMax = generator.MaxY;
                curveGraphic.XAxisText = generator.TextAxieX;
                curveGraphic.YAxisText = generator.TextAxieY;
                curveGraphic.CorrelationStatusText = generator.CorrelationStatusText;
                curveGraphic.RegressionType = generator.RegressionType;

                // If PictureGenerator is unset or returns an empty string, no picture is stored,
                // but the Image element referring to sCurveName is still added further down.
                string base64Image = PictureGenerator?.Invoke(PictureType.ProtracLinearisationCurve, curveGraphic);
                if (!string.IsNullOrEmpty(base64Image))
                {
                    DocContracts.Picture pic = new DocContracts.Picture { PictureAsBytes = base64Image };
                    if (pic != null)
                    {
                        pic.Name = sCurveName;
                        pic.Text = sCurveName + ".png";
                        // Any earlier picture with the same name is removed first, so rendering
                        // the same block again leaves only one image under that name.
                        var img = Images.Find(image => image.Name == sCurveName);
                        if (img != null)
                        {
                            Images.Remove(img);
                        }
                        Images.Add(pic);
                    }
                }

                // The table structure is Parameter > Table > Column, with one cell per point added
                // to each column in the loop and the columns attached after it.
                SXmlElement elParameter = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "AdjLinearization", elParameter);
                Documentation.AddAttribute("Text", dictionary.Text("4204"), elParameter);
                SXmlElement elPointTable = new SXmlElement("Table");
                Documentation.AddAttribute("Name", "AdjTab", elPointTable);
                Documentation.AddAttribute("Visible", true.ToString(), elPointTable);
                SXmlElement elCol = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Activ", elCol);
                Documentation.AddAttribute("Text", dictionary.Text("6312"), elCol);
                SXmlElement elCol1 = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "CountsPerS", elCol1);
                // The counts column header always uses unit code 240 from the unit list, whatever
                // the application.
                Documentation.AddAttribute("Text", dictionary.Text("authorA_sId_452") + " [" + vo.Unit(240) + "]", elCol1);
                SXmlElement elCol1b = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "ProcessTemp", elCol1b);
                Documentation.AddAttribute("Text", dictionary.Text("7689") + " [" + stempUnit + "]", elCol1b);

                // The weight, mass-layer, period and speed headers are built for every
                // application, but they are attached only in the weighing branch of the last
                // switch.
                string sWeighUnit = vo.Unit(devAction.Variables.GetVariable("WeighCalibrationUnit").ValueInt);
                sAdjUnit = dictionary.Text("authorA_sId_808") + " [" + sWeighUnit + "]";
                SXmlElement elCol1c = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Weight", elCol1c);
                Documentation.AddAttribute("Text", sAdjUnit, elCol1c);

                // The mass-layer unit comes from MassLayerUnit applied to the weigh calibration
                // unit code, not from that code directly.
                sWeighUnit = vo.Unit(Fct.MassLayerUnit(devAction.Variables.GetVariable("WeighCalibrationUnit").ValueInt));
                sAdjUnit = dictionary.Text("authorA_sId_110927_090726") + " [" + sWeighUnit + "]";
                SXmlElement elCol1Massit = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "MassLayer", elCol1Massit);
                Documentation.AddAttribute("Text", sAdjUnit, elCol1Massit);

                sAdjUnit = dictionary.Text("authorA_sId_731") + " [s]";
                SXmlElement elColPeriod = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Period", elColPeriod);
                Documentation.AddAttribute("Text", sAdjUnit, elColPeriod);

                sWeighUnit = vo.Unit(devData.GetVariable("ProcessSpeedUnit").ValueInt);
                sAdjUnit = dictionary.Text("7654") + " [" + sWeighUnit + "]";
                SXmlElement elColSpeed = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Speed", elColSpeed);
                Documentation.AddAttribute("Text", sAdjUnit, elColSpeed);

                // From here on, sAdjUnit holds the header of the adjustment-value column, and each
                // application branch below prefixes it with its own label.
                sAdjUnit = vo.Unit(Fct.GetAdjustmentUnit(devAction));

                // This switch chooses the calibration arrays that feed the table; arrays a branch
                // does not assign stay null.
                switch (application)
                {
                    case ProTracFunctions.Applications.level:
                    case ProTracFunctions.Applications.levelSumSlave:
                        sAdjUnit = dictionary.Text("4331") + " [" + sAdjUnit + "]";
                        mCalPntX = devData.GetVariable("LevelCalibrationPointX") as InstanceVariableArray;
                        mCalPntY = devData.GetVariable("LevelCalibrationPointY") as InstanceVariableArray;
                        mCalPntT = devData.GetVariable("LevelCalibrationProcessTemp") as InstanceVariableArray;
                        mCalPntActive = devData.GetVariable("LevelCalibrationPointActive") as InstanceVariableArray;
                        mCalPntDate = devData.GetVariable("LevelCalibrationDate") as InstanceVariableArray;
                        break;

                    case ProTracFunctions.Applications.massFlow:
                    case ProTracFunctions.Applications.weighScale:

                        // The header label and the Y array both follow the same
                        // WeighAdjustUnitMassFlow check, which shows flow values in flow mode and
                        // mass values otherwise.
                        sWeighUnit = vo.Unit(devAction.Variables.GetVariable("WeighAdjustUnit").ValueInt);

                        if (Fct.WeighAdjustUnitMassFlow(devAction))
                            sAdjUnit = dictionary.Text("authorA_sId_715") + " [" + sWeighUnit + "]";
                        else
                            sAdjUnit = dictionary.Text("authorA_sId_110927_090726") + " [" + sWeighUnit + "]";
                        
                        // In weighing applications the X column shows the calibration count rates.
                        mCalPntX = devData.GetVariable("WeighCalibrationPointCountRate") as InstanceVariableArray;
                        if (Fct.WeighAdjustUnitMassFlow(devAction))
                            mCalPntY = devData.GetVariable("WeighCalibrationPointFlow") as InstanceVariableArray;
                        else
                            mCalPntY = devData.GetVariable("WeighCalibrationPointMass") as InstanceVariableArray;
                        mCalPntSpeed = devData.GetVariable("WeighCalibrationPointSpeed") as InstanceVariableArray;
                        // mCalPntA always holds the mass values and feeds both the weight and
                        // mass-layer cells in the loop.
                        mCalPntA = devData.GetVariable("WeighCalibrationPointMass") as InstanceVariableArray;
                        mCalPntPeriod = devData.GetVariable("WeighCalibrationPointPeriod") as InstanceVariableArray;
                        mCalPntActive = devData.GetVariable("WeighCalibrationPointActive") as InstanceVariableArray;
                        mCalPntDate = devData.GetVariable("WeighCalibrationPointDate") as InstanceVariableArray;
                        break;

                    default:
                        // When the temperature input is visible, the label text gets the
                        // laboratory temperature and its unit as an argument before the unit in
                        // brackets is appended.
                        if (Fct.InpTemperatureVisible(devAction))
                            sAdjUnit = dictionary.Text("authorA_sId_332", devAction.Variables.GetVariable("LaboratoryTemp").ValueDbl + stempUnit) + " [" + sAdjUnit + "]";
                        else
                            sAdjUnit = dictionary.Text("2914") + " [" + sAdjUnit + "]";
                        
                        // Every application that is neither level nor weighing, including unknown
                        // enum values, reads the density calibration arrays.
                        mCalPntX = devData.GetVariable("DensityCalibrationPointX") as InstanceVariableArray;
                        mCalPntY = devData.GetVariable("DensityCalibrationPointY") as InstanceVariableArray;
                        mCalPntT = devData.GetVariable("DensityCalibrationProcessTemp") as InstanceVariableArray;
                        mCalPntActive = devData.GetVariable("DensityCalibrationPointActive") as InstanceVariableArray;
                        mCalPntDate = devData.GetVariable("DensityCalibrationDate") as InstanceVariableArray;
                        break;
                }

                SXmlElement elCol2 = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "AdjUnit", elCol2);
                Documentation.AddAttribute("Text", sAdjUnit, elCol2);

                SXmlElement elCol3 = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "DateTime", elCol3);
                Documentation.AddAttribute("Text", dictionary.Text("authorC_sId_137"), elCol3);

                // The process temperature column exists only for density with temperature
                // compensation enabled. mCalPntT is read only in that case.
                bool ppiTemperatureSupport = (application == ProTracFunctions.Applications.density) && (devData.GetVariable("OptTempcomp").ValueInt != 0);

                bool flowOrRate = (context.DtmUser == DtmContext.DtmUsers.ServiceEbene1) || (context.DtmUser == DtmContext.DtmUsers.ServiceEbene2);

                // mChX and mChY collect the X and Y values of active points only.
                ArrayList mChX = new ArrayList();
                ArrayList mChY = new ArrayList();

                // Each row index is used in every selected array, so the arrays are expected to
                // hold at least PointsCount entries.
                for (int i = 0; i < none; i++)
                {
                    // All values of a row are read before any of its cells is added, so a null
                    // array or a short array throws here and the whole point is left out of every
                    // column, which keeps the columns aligned.
                    try
                    {
                        string sActiv = "";

                        // Only a stored value of exactly 1 counts as active; any other value, such
                        // as 0 or 2, gets the inactive text.
                        if (mCalPntActive.Variables[i].ValueInt == 1)
                        {
                            sActiv = dictionary.Text("1");
                            mChX.Add(mCalPntX.Variables[i].ValueDbl);
                            mChY.Add(mCalPntY.Variables[i].ValueDbl);
                        }
                        else
                        {
                            sActiv = dictionary.Text("2");
                        }

                        string sX = mCalPntX.Variables[i].ValueDbl.ToString(countFormat);

                        string sT = "";
                        if (ppiTemperatureSupport)
                            sT = mCalPntT.Variables[i].ValueDbl.ToString(tempFormat);

                        string sY = "";

                        // An empty string value leaves the adjustment cell blank, while a stored
                        // zero is still printed with LinFormat, for example "0.00".
                        if (mCalPntY.Variables[i].ValueStr != "")
                        {
                            if (mCalPntY.Variables[i].ValueDbl != 0)
                                sY = mCalPntY.Variables[i].ValueDbl.ToString(LinFormat);
                            else
                                sY = mCalPntY.Variables[i].ValueDbl.ToString(LinFormat);
                        }

                        string sDate = "";

                        // A date is shown only if the variable has a text value and a non-zero OLE
                        // date, and it goes through the same local-time conversion as the
                        // null-rate date.
                        if ((mCalPntDate.Variables[i].ValueStr != "") && (mCalPntDate.Variables[i].ValueDbl != 0))
                        {
                            DateTime dDate = DateTime.FromOADate(mCalPntDate.Variables[i].ValueDbl);

                            if (SetUtcToLocalTime != null)
                                dDate = SetUtcToLocalTime(dDate);
                            else
                                dDate = dDate.ToLocalTime();

                            sDate = dDate.ToString();
                        }

                        string sCnt = "";
                        // The same visibility checks decide here whether a cell is filled and,
                        // further down, whether its column is attached to the table.
                        if (Fct.WeightColVisible(devAction))
                            sCnt = mCalPntA.Variables[i].ValueDbl.ToString(tempFormat);
                        string sCntA = "";
                        if (Fct.MassColVisible(devAction))
                            sCntA = mCalPntA.Variables[i].ValueDbl.ToString(tempFormat);
                        string sSpeed = "";
                        if (Fct.ProcessSpeedColVisible(devAction))
                            sSpeed = mCalPntSpeed.Variables[i].ValueDbl.ToString(tempFormat);
                        string sPeriod = "";
                        if (Fct.PeriodColVisible(devAction))
                            sPeriod = mCalPntPeriod.Variables[i].ValueDbl.ToString(countFormat);

                        // Cells are named with a one-based index, so the third point (i = 2) gives
                        // "Activ_3" with the label "3".
                        AddParameter("Activ_" + (i + 1).ToString(), (i + 1).ToString(), sActiv, elCol);
                        AddParameter("CountsPerS" + (i + 1).ToString(), (i + 1).ToString(), sX, elCol1);

                        // Process temperature cells are added only when temperature support is on,
                        // which matches the condition for attaching that column.
                        if (ppiTemperatureSupport)
                            AddParameter("ProcessTemp" + (i + 1).ToString(), (i + 1).ToString(), sT, elCol1b);

                        if (Fct.WeightColVisible(devAction))
                            AddParameter("Weight" + (i + 1).ToString(), (i + 1).ToString(), sCnt, elCol1c);

                        if (Fct.MassColVisible(devAction))
                            AddParameter("MassLayer" + (i + 1).ToString(), (i + 1).ToString(), sCntA, elCol1Massit);

                        if (Fct.PeriodColVisible(devAction))
                            AddParameter("Period" + (i + 1).ToString(), (i + 1).ToString(), sPeriod, elColPeriod);

                        if (Fct.ProcessSpeedColVisible(devAction))
                            AddParameter("Speed" + (i + 1).ToString(), (i + 1).ToString(), sSpeed, elColSpeed);

                        AddParameter("AdjUnit" + (i + 1).ToString(), (i + 1).ToString(), sY, elCol2);
                        AddParameter("DateTime" + (i + 1).ToString(), (i + 1).ToString(), sDate, elCol3);
                    }
                    catch { }
                }

                // The column order is fixed: active flag, count rate, application-specific
                // columns, adjustment value, then date.
                elPointTable.AddElement(elCol);
                elPointTable.AddElement(elCol1);

                // Weighing applications get up to four extra columns based on the visibility
                // checks; every other application can get only the process temperature column.
                switch (application)
                {
                    case ProTracFunctions.Applications.massFlow:
                    case ProTracFunctions.Applications.weighScale:
                        if (Fct.WeightColVisible(devAction))
                            elPointTable.AddElement(elCol1c);
                        if (Fct.MassColVisible(devAction))
                            elPointTable.AddElement(elCol1Massit);
                        if (Fct.PeriodColVisible(devAction))
                            elPointTable.AddElement(elColPeriod);
                        if (Fct.ProcessSpeedColVisible(devAction))
                            elPointTable.AddElement(elColSpeed);
                        break;

                    default:
                        if (ppiTemperatureSupport)
                            elPointTable.AddElement(elCol1b);
                        break;
                }

                // The adjustment-value and date columns are always the last two, whatever the
                // application.
                elPointTable.AddElement(elCol2);
                elPointTable.AddElement(elCol3);

                elParameter.AddElement(elPointTable);
                parentElement.AddElement(elParameter);

                // A second parameter holds an Image element whose Name is sCurveName, and that
                // name is how it is matched to the picture stored in Images above.
                elParameter = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", sPageName + "_Curve", elParameter);
                Documentation.AddAttribute("Text", dictionary.Text("3343"), elParameter);
                Documentation.AddAttribute("Visible", true.ToString(), elParameter);
                Documentation.AddAttribute("Synchronized", true.ToString(), elParameter);

                SXmlElement elImage = new SXmlElement("Image");
                Documentation.AddAttribute("Name", sCurveName, elImage);
                elParameter.AddElement(elImage);

                parentElement.AddElement(elParameter);

                // The images list is created on demand, so it is non-null after this method
                // reaches this point.
                if (images == null)
                    images = new List<DocContracts.Picture>();

                AddParameter("emptyString", parentElement, 0, Indent.Standard);

                // Line feeds in the linearization comment are widened to carriage return plus line
                // feed.
                string sComment = Fct.GetLinearizationComment(devAction);

                sComment = sComment.Replace("\n", "\r\n");

                // The comment row takes its synchronized flag from LinearizationComment_part1, and
                // it is visible only when the "L" version check passes.
                AddParameter("AdjComment", dictionary.Text("25"), sComment, VariablesAccess.IsSyncronized("LinearizationComment_part1"), Fct.IsCompatibleVersion("L", devAction.Variables), parentElement);
            }
            catch (Exception e)
            {
                // Any exception ends the section silently, leaving the rows and the image added
                // before the failure in place.
                string sss = e.Message;
            }
        }

        /// <summary>
        /// Adds the point-level adjustment rows for one block; it writes only to parentElement and
        /// swallows any exception.
        /// </summary>
        private void Adj1Point(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            try
            {
                // The argument is built the same way as in AdjLinearization, so Fct and the
                // variables refer to the same block.
                DtmMethodArgument devAction = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);

                ProTracFunctions Fct = (ProTracFunctions)DtmMethodsBase.GetFunctionsByNamespace(devAction.Context.FunctionNameSpace);

                // As in AdjLinearization, the enum comes from a plain cast of the stored
                // ApplicationTypeSel integer.
                ProTracFunctions.Applications application = (ProTracFunctions.Applications)(VariablesAccess.GetIntValue("ApplicationTypeSel"));
                // Only pointLevel and pointLevelNAMUR produce point-level entries; every other
                // application adds nothing.
                switch (application)
                {
                    case ProTracFunctions.Applications.pointLevel:
                    case ProTracFunctions.Applications.pointLevelNAMUR:
                        //point level adjustmentmode
                        if (devData.GetVariable("PointLevelAdjustMode").ValueInt == 0)
                        {
                            //typeList
                            AddParameter("TypeList", dictionary.Text("authorA_sId_440"), dictionary.Text("7804"), VariablesAccess.IsSyncronized("PointLevelAdjustMode"), VariablesAccess.IsVisible("PointLevelAdjustMode"), parentElement);
                            // In mode 0, the CountsMax row shows PointLevelCountRateMin and takes
                            // its flags from that same variable, with the unit text from
                            // UnitString.
                            AddParameter("CountsMax", dictionary.Text("7623"), VariablesAccess.GetIntValue("PointLevelCountRateMin") + " " + DtmMethodsBase.UnitString("240", "VVO2"), VariablesAccess.IsSyncronized("PointLevelCountRateMin"), VariablesAccess.IsVisible("PointLevelCountRateMin"), parentElement);
                            AddParameter("DeltaI", dictionary.Text("7700"), VariablesAccess.GetValue("PointLevelPercentDeltai") + " " + DtmMethodsBase.UnitString("57", "VVO2"), VariablesAccess.IsSyncronized("PointLevelPercentDeltai"), VariablesAccess.IsVisible("PointLevelPercentDeltai"), parentElement);
                            AddParameter("NumSamples", dictionary.Text("authorA_sId_443"), VariablesAccess.GetValue("PointLevelNumSamples") + " " + DtmMethodsBase.UnitString("51", "VVO2"), VariablesAccess.IsSyncronized("PointLevelNumSamples"), VariablesAccess.IsVisible("PointLevelNumSamples"), parentElement);
                        }
                        else
                        {
                            //typeList
                            AddParameter("TypeList", dictionary.Text("authorA_sId_440"), dictionary.Text("7805"), VariablesAccess.IsSyncronized("PointLevelAdjustMode"), VariablesAccess.IsVisible("PointLevelAdjustMode"), parentElement);

                            // In every other mode, the CountsMax row shows PointLevelCountRateMin
                            // and the CountsMin row shows PointLevelCountRateMax, each with its
                            // own synchronized and visible flags.
                            AddParameter("CountsMax", dictionary.Text("e24"), VariablesAccess.GetIntValue("PointLevelCountRateMin") + " " + DtmMethodsBase.UnitString("240", "VVO2"), VariablesAccess.IsSyncronized("PointLevelCountRateMin"), VariablesAccess.IsVisible("PointLevelCountRateMin"), parentElement);
                            AddParameter("CountsMin", dictionary.Text("e23"), VariablesAccess.GetIntValue("PointLevelCountRateMax") + " " + DtmMethodsBase.UnitString("240", "VVO2"), VariablesAccess.IsSyncronized("PointLevelCountRateMax"), VariablesAccess.IsVisible("PointLevelCountRateMax"), parentElement);
                            AddParameter("NumSamples", dictionary.Text("authorA_sId_443"), VariablesAccess.GetValue("PointLevelNumSamples") + " " + DtmMethodsBase.UnitString("51", "VVO2"), VariablesAccess.IsSyncronized("PointLevelNumSamples"), VariablesAccess.IsVisible("PointLevelNumSamples"), parentElement);
                        }
                        // After the chosen mode branch adds its rows, nothing else is added for
                        // the point-level applications.
                        break;
                }
            }
            catch
            { }
        }
    }
}
