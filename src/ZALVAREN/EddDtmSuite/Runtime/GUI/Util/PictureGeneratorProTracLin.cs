/*
 * Draws a calibration chart of reference values against calibration values, or falls back to a
 * static page picture when there is no instance data or no chart is made. getPicture uses the
 * application selection to pick the point, value and active-flag arrays and the regression type.
 * It sets the unit, axis texts, messages and any extra medium, absorption or thickness values
 * through static calls on ProTracLintabGraph before GetBitmap runs. The active points are then
 * sorted by reference value and drawn. The correlation coefficient is read back after drawing and,
 * for the exponential regression only, written to an instance variable and flagged as modified.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Diagnostics;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorProTracLin : PictureGenerator
    {
        public PictureGeneratorProTracLin()
        {
        }

        /// <summary>
        /// selectedItem holds the original index of a calibration point as text, which is mapped to
        /// its position in the sorted arrays before drawing; an empty string draws the chart with
        /// no marked point.
        /// </summary>
        protected override Bitmap getPicture(string selectedItem)
        {
            Bitmap pict = null;
            // This default picture is kept when there is no instance data; otherwise it is
            // replaced by lin_128.bmp below, and the file is read only if no chart bitmap was
            // produced.
            string fname = pictPath + "pages\\lin_0.bmp";

            if (instData != null)
            {
                UnitList Units = new UnitList(2);//english
                ProTracFunctions protracFunctions = new ProTracFunctions();
                DtmMethodArgument stdDMA = new DtmMethodArgument(instData, context, dictionary);
                // The linearization table unit code sets the Y-axis label and, for density
                // applications, also picks the regression type in the switch further down.
                int unit_code = protracFunctions.GetLinTableUnit(stdDMA);
                string unitLabel = Units.Unit(unit_code);
                // Range, axis texts and unit are all set on the graph before the regression type
                // and points, which only reach it later through Regression and GetBitmap.
                ProTracLintabGraph.MinMax(0, 1000, 0, 100);
                ProTracLintabGraph.XAxiesText(dictionary.Text("7692"));
                ProTracLintabGraph.DensityUnit(unit_code);
                ProTracLintabGraph.YAxiesText(unitLabel);
                // Warning and error texts are each built as a title, a colon and a newline,
                // followed by the same detail text.
                ProTracLintabGraph.WarningText(dictionary.Text("roland_sId_200") + ":\n" + dictionary.Text("axel_sId_345"));
                ProTracLintabGraph.ErrorText(dictionary.Text("8028") + ":\n" + dictionary.Text("axel_sId_345"));
                fname = pictPath + "pages\\lin_128.bmp";

                InstanceVariableArray refArray, calArray, pointStatus;
                int points = 0;
                ProTracLintabGraph.RegressionType methodRegression = ProTracLintabGraph.RegressionType.linear;

                // The stored integer is cast straight to the Applications enum, so a value with no
                // named member falls to the default branch and is treated as a density
                // application.
                ProTracFunctions.Applications appSel = (ProTracFunctions.Applications)(instData.GetVariable("ApplicationTypeSel").ValueInt);

                #region Max and min values
                // Level and standard-slave applications use the level arrays with linear
                // regression and skip the absorption and thickness settings made in the default
                // branch.
                switch (appSel)
                {
                    case ProTracFunctions.Applications.level:
                    case ProTracFunctions.Applications.stdSlave:
                        refArray = instData.GetVariable("LevelCalibrationPointX") as InstanceVariableArray;
                        calArray = instData.GetVariable("LevelCalibrationPointY") as InstanceVariableArray;
                        pointStatus = instData.GetVariable("LevelCalibrationPointActive") as InstanceVariableArray;
                        methodRegression = ProTracLintabGraph.RegressionType.linear;
                        points = instData.GetVariable("LevelCalibrationPoints").ValueInt;
                        break;

                    default:
                        // Weigh applications use count rates as reference values, take flow or
                        // mass as calibration values depending on WeighAdjustUnitMassFlow, and
                        // pass the zero count rate to the graph.
                        if (appSel == ProTracFunctions.Applications.weighScale || appSel == ProTracFunctions.Applications.weighScaleSumSlave)
                        {
                            methodRegression = ProTracLintabGraph.RegressionType.weightrac;
                            refArray = instData.GetVariable("WeighCalibrationPointCountRate") as InstanceVariableArray;
                            if (protracFunctions.WeighAdjustUnitMassFlow(stdDMA))
                                calArray = instData.GetVariable("WeighCalibrationPointFlow") as InstanceVariableArray;
                            else
                                calArray = instData.GetVariable("WeighCalibrationPointMass") as InstanceVariableArray;
                            pointStatus = instData.GetVariable("WeighCalibrationPointActive") as InstanceVariableArray;

                            points = instData.GetVariable("WeighCalibrationPoints").ValueInt;
                            ProTracLintabGraph.SetWeighCountNullRate(instData.GetVariable("WeighCalibrationNullRate").ValueDbl);
                        }
                        else
                        {
                            // Any other application takes its regression type from the unit code,
                            // and codes without a case get the exponential regression. Codes 105,
                            // 106, 246 and 249 also pass carrier and product densities, converted
                            // from the configured concentration unit to unit code 96, or 93 for
                            // code 246.
                            switch (unit_code)
                            {
                                case 101: methodRegression = ProTracLintabGraph.RegressionType.degBrix; break;
                                case 103: methodRegression = ProTracLintabGraph.RegressionType.degBaumeLt; break;
                                case 102: methodRegression = ProTracLintabGraph.RegressionType.degBaumeHt; break;
                                case 105:
                                    methodRegression = ProTracLintabGraph.RegressionType.percentSolWt;
                                    ProTracLintabGraph.SetDensityMedium1(UnitConversionTable.ConvertUnit(instData.GetVariable("DensityConcentrationCarrier").ValueDbl, instData.GetVariable("DensityConcentrationUnit").ValueInt, 96));
                                    ProTracLintabGraph.SetDensityMedium2(UnitConversionTable.ConvertUnit(instData.GetVariable("DensityConcentrationProduct").ValueDbl, instData.GetVariable("DensityConcentrationUnit").ValueInt, 96));
                                    break;
                                case 106:
                                    methodRegression = ProTracLintabGraph.RegressionType.percentSolVol;
                                    ProTracLintabGraph.SetDensityMedium1(UnitConversionTable.ConvertUnit(instData.GetVariable("DensityConcentrationCarrier").ValueDbl, instData.GetVariable("DensityConcentrationUnit").ValueInt, 96));
                                    ProTracLintabGraph.SetDensityMedium2(UnitConversionTable.ConvertUnit(instData.GetVariable("DensityConcentrationProduct").ValueDbl, instData.GetVariable("DensityConcentrationUnit").ValueInt, 96));
                                    break;
                                case 104: methodRegression = ProTracLintabGraph.RegressionType.API; break;
                                case 246:
                                    methodRegression = ProTracLintabGraph.RegressionType.PPA;
                                    ProTracLintabGraph.SetDensityMedium1(UnitConversionTable.ConvertUnit(instData.GetVariable("DensityConcentrationCarrier").ValueDbl, instData.GetVariable("DensityConcentrationUnit").ValueInt, 93));
                                    ProTracLintabGraph.SetDensityMedium2(UnitConversionTable.ConvertUnit(instData.GetVariable("DensityConcentrationProduct").ValueDbl, instData.GetVariable("DensityConcentrationUnit").ValueInt, 93));
                                    break;
                                case 249:
                                    methodRegression = ProTracLintabGraph.RegressionType.KgA;
                                    ProTracLintabGraph.SetDensityMedium1(UnitConversionTable.ConvertUnit(instData.GetVariable("DensityConcentrationCarrier").ValueDbl, instData.GetVariable("DensityConcentrationUnit").ValueInt, 96));
                                    ProTracLintabGraph.SetDensityMedium2(UnitConversionTable.ConvertUnit(instData.GetVariable("DensityConcentrationProduct").ValueDbl, instData.GetVariable("DensityConcentrationUnit").ValueInt, 96));
                                    break;

                                default:
                                    methodRegression = ProTracLintabGraph.RegressionType.exponentiell;
                                    break;
                            }
                            refArray = instData.GetVariable("DensityCalibrationPointX") as InstanceVariableArray;
                            calArray = instData.GetVariable("DensityCalibrationPointY") as InstanceVariableArray;
                            pointStatus = instData.GetVariable("DensityCalibrationPointActive") as InstanceVariableArray;
                            points = instData.GetVariable("DensityCalibrationPoints").ValueInt;
                        }
                        // This block runs for both weigh and density applications, and every
                        // exception inside it is swallowed, so a missing absorption or thickness
                        // variable does not stop the chart from being drawn.
                        try
                        {
                            // The adjusted coefficient is used unless its status is
                            // invalidModified; then the coefficient of the configured source type
                            // is used, with type 2 taking the CO60 value and any other type the
                            // CS137 value.
                            if (stdDMA.Variables.GetVariable("AdjDensityAbsCoeff").Status != InstanceVariables.InstanceDataStatusTypes.invalidModified)
                            {
                                ProTracLintabGraph.SetAbsorbtionCoeff(stdDMA.Variables.GetVariable("AdjDensityAbsCoeff").ValueDbl);
                            }
                            else
                            {
                                if (stdDMA.Variables.GetVariable("SourceTypeSel").ValueInt == 2)//CO-60
                                    ProTracLintabGraph.SetAbsorbtionCoeff(stdDMA.Variables.GetVariable("AbsorptionCoeffizientCO60").ValueDbl);
                                else
                                    ProTracLintabGraph.SetAbsorbtionCoeff(stdDMA.Variables.GetVariable("AbsorptionCoeffizientCS137").ValueDbl);
                            }
                            // Thickness is passed only when the pipe diameter variable exists,
                            // converted from its own unit variable to unit code 45.
                            if (stdDMA.Variables.GetVariable("DensityPipeDiameter")!=null)
                            ProTracLintabGraph.SetThicknessM(UnitConversionTable.ConvertUnit(stdDMA.Variables.GetVariable("DensityPipeDiameter").ValueDbl, stdDMA.Variables.GetVariable("DensityPipeDiameterUnit").ValueInt, 45));
                        }
                        catch
                        {
                            //ignore errors here
                        }
                        break;
                }

                // The regression type is set once, after the branch-specific parameters, and
                // applies to the points handed to GetBitmap below.
                ProTracLintabGraph.Regression(methodRegression);

                #endregion

                // The type-name check makes sure both arrays are InstanceVariableArray objects
                // before their Variables are indexed; if it fails, pict stays null and the static
                // file is loaded instead.
                if (calArray.GetType().ToString().EndsWith("InstanceVariableArray") && refArray.GetType().ToString().EndsWith("InstanceVariableArray"))
                {
                    // These three lists are kept in step: reference values in ascending order, the
                    // matching calibration values, and each point's original index, so a sorted
                    // position can be mapped back to its source point.
                    ArrayList geordneteArray = new ArrayList();
                    ArrayList geordneteCali = new ArrayList();
                    ArrayList activePoints = new ArrayList();
                    int index = 0;
                    // Points are read up to the stored count, and a point is skipped when the flag
                    // array exists and its flag is 0; with no flag array every point is kept.
                    // Example: active reference values 5, 2, 8, 3 build up as 5, then 2 5, then 2
                    // 5 8, then 2 3 5 8.
                    for (int i = 0; i < points; i++)
                    {
                        if (pointStatus != null && pointStatus.GetType().ToString().EndsWith("InstanceVariableArray") && pointStatus.Variables[i].ValueInt == 0)
                        {
                            // ignored point
                        }
                        else if (index == 0 || refArray.Variables[i].ValueDbl > (double)geordneteArray[geordneteArray.Count - 1])
                        {
                            geordneteArray.Add(refArray.Variables[i].ValueDbl);
                            geordneteCali.Add(calArray.Variables[i].ValueDbl);
                            activePoints.Add(i);
                            index++;
                        }
                        else
                        {
                            // The search starts at the second-to-last element because the value is
                            // already known not to exceed the last one. It inserts just after the
                            // first smaller element found going down, or at position 0 if none is
                            // smaller, e.g. adding 5 to 2 5 gives position 1, before the existing
                            // 5.
                            int plc = 0;
                            for (int k = geordneteArray.Count - 2; k >= 0; k--)
                            {
                                if (refArray.Variables[i].ValueDbl > (double)geordneteArray[k])
                                {
                                    plc = k + 1;
                                    break;
                                }
                            }
                            geordneteArray.Insert(plc, refArray.Variables[i].ValueDbl);
                            geordneteCali.Insert(plc, calArray.Variables[i].ValueDbl);
                            activePoints.Insert(plc, i);
                        }
                    }
                    // Both typed arrays always have the same length, because every add or insert
                    // above touched both lists together.
                    double[] refPoints = (double[])geordneteArray.ToArray(typeof(double));
                    double[] calPoints = (double[])geordneteCali.ToArray(typeof(double));

                    if (selectedItem != "")
                    {
                        // The point number is turned into its sorted position, e.g. "3" with
                        // original indices 1, 3, 0 in sorted order gives 1. A number that is not
                        // among the active points gives -1 from IndexOf, and text that fails to
                        // parse leaves 0.
                        int idx = 0;
                        try
                        {
                            idx = Int32.Parse(selectedItem);
                            idx = activePoints.IndexOf(idx);
                        }
                        catch
                        { }
                        // The chart is drawn at 360 by 200 pixels with the point at position idx
                        // marked; when nothing is selected, the overload without an index is used.
                        pict = ProTracLintabGraph.GetBitmap(refPoints, calPoints, 360, 200, idx);
                    }
                    else
                    {
                        pict = ProTracLintabGraph.GetBitmap(refPoints, calPoints, 360, 200);
                    }

                    // The coefficient is written back only for the exponential regression and only
                    // when it differs from the stored value, so an unchanged value is not flagged
                    // as DataModified.
                    double correlation = ProTracLintabGraph.GetCorrelationCoeff();
                    InstanceVariable condCorr = stdDMA.Variables.GetVariable("DensityCalibrationCorrelationCoefficient");
                    if (condCorr != null)
                        if (methodRegression == ProTracLintabGraph.RegressionType.exponentiell)
                            if (condCorr.ValueDbl != correlation)
                            {
                                condCorr.ValueDbl = correlation;
                                condCorr.Modified = VariableReadStatus.DataModified;
                            }
                }
            }

            // pictureFilename takes the file name part of fname, so it names lin_128.bmp whenever
            // instance data exists, even when a generated chart is returned.
            pictureFilename = Path.GetFileName(fname);
            try
            {
                // The file is read only when no chart was made; a load failure is logged to an
                // attached debugger and a blank 10 by 10 bitmap is returned instead of an
                // exception.
                if (pict == null)
                    pict = new Bitmap(fname);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Log(0, "err", fname + " error" + ex.Message + ex.StackTrace);
                return new Bitmap(10, 10);
            }

            return pict;
        }

        /// <summary>
        /// Returns a wildcard pattern under the pages folder rather than a single file name.
        /// </summary>
        public override string PictureFile
        {
            get { return "pages\\Pg*_LIN_*"; }
        }
    }
}
