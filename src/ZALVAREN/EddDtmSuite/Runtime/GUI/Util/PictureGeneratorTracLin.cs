/*
 * Produces a calibration chart bitmap from the device's stored calibration points, falling back to
 * a static page picture when there is no instance data or no chart. getPicture reads the
 * application selection to choose between level, weigh and density point arrays and a matching
 * regression type. It configures ProTracLintabGraph with static calls for range, unit, axis
 * labels, messages and extra parameters, then sorts the active points by reference value and
 * renders them. After rendering it reads the correlation coefficient and, for the exponential
 * regression only, stores it back in an instance variable marked as modified.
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
	public class PictureGeneratorTracLin : PictureGenerator
	{
		public PictureGeneratorTracLin()
		{
		}

        /// <summary>
        /// selectedItem is an original calibration point index as text, mapped to the sorted
        /// position before drawing; an empty string draws no marked point.
        /// </summary>
        protected override Bitmap getPicture(string selectedItem)
        {
            Bitmap pict = null;
            // This is the fallback when instance data is absent; with instance data it becomes
            // lin_128.bmp, which is loaded only if chart generation yields no bitmap.
            string fname = pictPath + "pages\\lin_0.bmp";

            if (instData != null)
            {
                UnitList Units = new UnitList(2);//english
                P3TracFunctions p3TracFunctions = new P3TracFunctions();
                DtmMethodArgument stdDMA = new DtmMethodArgument(instData, context, dictionary);
                // P3TracFunctions supplies the table unit code that labels the Y axis and selects
                // the density regression type below.
                int unit_code = p3TracFunctions.GetLinTableUnit(stdDMA);
                string unitLabel = Units.Unit(unit_code);
                ProTracLintabGraph.MinMax(0, 1000, 0, 100);
                // The X-axis label comes from the unit list entry 240, while the Y-axis label
                // follows the table unit.
                ProTracLintabGraph.XAxiesText(Units.Unit(240));
                ProTracLintabGraph.DensityUnit(unit_code);
                ProTracLintabGraph.YAxiesText(unitLabel);
                // Both messages are a title text, a colon and a newline, followed by the same
                // shared detail text.
                ProTracLintabGraph.WarningText(dictionary.Text("roland_sId_200") + ":\n" + dictionary.Text("axel_sId_345"));
                ProTracLintabGraph.ErrorText(dictionary.Text("8028") + ":\n" + dictionary.Text("axel_sId_345"));
                fname = pictPath + "pages\\lin_128.bmp";

                InstanceVariableArray refArray, calArray, pointStatus;
                int points = 0;
                ProTracLintabGraph.RegressionType methodRegression = ProTracLintabGraph.RegressionType.linear;

                // The selection variable is cast to the ProTracFunctions.Applications enum, so
                // values with no named member go to the default branch and are handled as density.
                ProTracFunctions.Applications appSel = (ProTracFunctions.Applications)(instData.GetVariable("Measurement_Application_ApplicationSelect").ValueInt);

                #region Max and min values
                // Level and standard-slave applications take the level arrays with linear
                // regression and do not set absorption or thickness.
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
                        // Weigh applications pair count rates with flow or mass values, chosen by
                        // WeighAdjustUnitMassFlow, and pass the zero-adjustment count rate to the
                        // graph.
                        if (appSel == ProTracFunctions.Applications.weighScale || appSel == ProTracFunctions.Applications.weighScaleSumSlave)
                        {
                            methodRegression = ProTracLintabGraph.RegressionType.weightrac;
                            refArray = instData.GetVariable("WeighCalibrationPointCountRate") as InstanceVariableArray;
                            if(p3TracFunctions.WeighAdjustUnitMassFlow(stdDMA))
                                calArray = instData.GetVariable("WeighCalibrationPointFlow") as InstanceVariableArray;
                            else
                                calArray = instData.GetVariable("WeighCalibrationPointMass") as InstanceVariableArray;
                            pointStatus = instData.GetVariable("WeighCalibrationPointActive") as InstanceVariableArray;

                            points = instData.GetVariable("WeighCalibrationPoints").ValueInt;
                            ProTracLintabGraph.SetWeighCountNullRate(instData.GetVariable("BeltScale_ZeroAdjustmentCountrate_Value").ValueDbl);
                        }
                        else
                        {
                            // For the remaining applications the unit code chooses the regression,
                            // and unknown codes use the exponential regression. Codes 105, 106 and
                            // 249 also pass carrier and product densities converted from the
                            // solution unit to unit code 96, and code 246 converts them to unit
                            // code 93.
                            switch (unit_code)
                            {
                                case 101: methodRegression = ProTracLintabGraph.RegressionType.degBrix; break;
                                case 103: methodRegression = ProTracLintabGraph.RegressionType.degBaumeLt; break;
                                case 102: methodRegression = ProTracLintabGraph.RegressionType.degBaumeHt; break;
                                case 105:
                                    methodRegression = ProTracLintabGraph.RegressionType.percentSolWt;
                                    ProTracLintabGraph.SetDensityMedium1(UnitConversionTable.ConvertUnit(instData.GetVariable("SolutionUnitsConfiguration_CarrierDensity").ValueDbl, instData.GetVariable("SolutionUnit_Unit").ValueInt, 96));
                                    ProTracLintabGraph.SetDensityMedium2(UnitConversionTable.ConvertUnit(instData.GetVariable("SolutionUnitsConfiguration_ProductDensity").ValueDbl, instData.GetVariable("SolutionUnit_Unit").ValueInt, 96));
                                    break;
                                case 106:
                                    methodRegression = ProTracLintabGraph.RegressionType.percentSolVol;
                                    ProTracLintabGraph.SetDensityMedium1(UnitConversionTable.ConvertUnit(instData.GetVariable("SolutionUnitsConfiguration_CarrierDensity").ValueDbl, instData.GetVariable("SolutionUnit_Unit").ValueInt, 96));
                                    ProTracLintabGraph.SetDensityMedium2(UnitConversionTable.ConvertUnit(instData.GetVariable("SolutionUnitsConfiguration_ProductDensity").ValueDbl, instData.GetVariable("SolutionUnit_Unit").ValueInt, 96));
                                    break;
                                case 104: methodRegression = ProTracLintabGraph.RegressionType.API; break;
                                case 246:
                                    methodRegression = ProTracLintabGraph.RegressionType.PPA;
                                    ProTracLintabGraph.SetDensityMedium1(UnitConversionTable.ConvertUnit(instData.GetVariable("SolutionUnitsConfiguration_CarrierDensity").ValueDbl, instData.GetVariable("SolutionUnit_Unit").ValueInt, 93));
                                    ProTracLintabGraph.SetDensityMedium2(UnitConversionTable.ConvertUnit(instData.GetVariable("SolutionUnitsConfiguration_ProductDensity").ValueDbl, instData.GetVariable("SolutionUnit_Unit").ValueInt, 93));
                                    break;
                                case 249:
                                    methodRegression = ProTracLintabGraph.RegressionType.KgA;
                                    ProTracLintabGraph.SetDensityMedium1(UnitConversionTable.ConvertUnit(instData.GetVariable("SolutionUnitsConfiguration_CarrierDensity").ValueDbl, instData.GetVariable("SolutionUnit_Unit").ValueInt, 96));
                                    ProTracLintabGraph.SetDensityMedium2(UnitConversionTable.ConvertUnit(instData.GetVariable("SolutionUnitsConfiguration_ProductDensity").ValueDbl, instData.GetVariable("SolutionUnit_Unit").ValueInt, 96));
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
                        // Shared by weigh and density applications; exceptions are swallowed so a
                        // missing absorption, source-type or thickness variable still lets the
                        // chart be drawn.
                        try
                        {
                            // The calculated coefficient is used unless its status is
                            // invalidModified; then the source type decides, with type 2 taking
                            // the CO60 coefficient and all other types the CS137 coefficient.
                            if (stdDMA.Variables.GetVariable("Density_CalculatedAbsorptionCoefficient_Value").Status != InstanceVariables.InstanceDataStatusTypes.invalidModified)
                            {
                                ProTracLintabGraph.SetAbsorbtionCoeff(stdDMA.Variables.GetVariable("Density_CalculatedAbsorptionCoefficient_Value").ValueDbl);
                            }
                            else
                            {
                                if (stdDMA.Variables.GetVariable("SourceDecay_RadiationSource_Type").ValueInt == 2)//CO-60
                                    ProTracLintabGraph.SetAbsorbtionCoeff(stdDMA.Variables.GetVariable("Density_AbsorptionCoefficientCO60_Value").ValueDbl);
                                else
                                    ProTracLintabGraph.SetAbsorbtionCoeff(stdDMA.Variables.GetVariable("Density_AbsorptionCoefficientCS137_Value").ValueDbl);
                            }
                            // Thickness is set only when the variable exists, converted from the
                            // distance unit to unit code 45.
                            if (stdDMA.Variables.GetVariable("Density_ThicknessOfProcessMaterial_Value")!=null)
                            ProTracLintabGraph.SetThicknessM(UnitConversionTable.ConvertUnit(stdDMA.Variables.GetVariable("Density_ThicknessOfProcessMaterial_Value").ValueDbl, stdDMA.Variables.GetVariable("Units_DistanceUnit_Unit").ValueInt, 45));
                        }
                        catch
                        {
                            //ignore errors here
                        }
                        break;
                }

                // The regression type is applied after all branch-specific parameters have been
                // set.
                ProTracLintabGraph.Regression(methodRegression);

                #endregion

                // Both arrays must be InstanceVariableArray objects before their Variables are
                // indexed; otherwise pict stays null and the default file is loaded.
                if (calArray.GetType().ToString().EndsWith("InstanceVariableArray") && refArray.GetType().ToString().EndsWith("InstanceVariableArray"))
                {
                    // Sorted reference values, their calibration values and their original indices
                    // are kept as parallel lists so that positions stay aligned.
                    ArrayList geordneteArray = new ArrayList();
                    ArrayList geordneteCali = new ArrayList();
                    ArrayList activePoints = new ArrayList();
                    int index = 0;
                    // Only the first points up to the stored count are read, and points whose
                    // active flag is 0 are left out when a flag array exists. Example: active
                    // values 7, 1, 4 end up sorted as 1, 4, 7 with original indices 1, 2, 0.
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
                            // Because the value is not above the last element, the scan begins one
                            // before it and inserts after the first smaller element, or at the
                            // front if none is smaller. Example: 4 into 1 7 scans 1, finds 4 > 1
                            // and inserts at position 1.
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
                    // Every add or insert touched both lists together, so the two typed arrays
                    // always match in length and order.
                    double[] refPoints = (double[])geordneteArray.ToArray(typeof(double));
                    double[] calPoints = (double[])geordneteCali.ToArray(typeof(double));

                    if (selectedItem != "")
                    {
                        // Example: "2" with original indices 1, 2, 0 gives sorted position 1. An
                        // inactive or unknown index gives -1 from IndexOf, and unparsable text
                        // leaves 0.
                        int idx = 0;
                        try
                        {
                            idx = Int32.Parse(selectedItem);
                            idx = activePoints.IndexOf(idx);
                        }
                        catch
                        { }
                        // The chart is drawn at 360 by 200 pixels, with the overload taking idx
                        // used only when an item is selected.
                        pict = ProTracLintabGraph.GetBitmap(refPoints, calPoints, 360, 200, idx);
                    }
                    else
                    {
                        pict = ProTracLintabGraph.GetBitmap(refPoints, calPoints, 360, 200);
                    }
                    
                    // The coefficient from the graph is stored only for the exponential regression
                    // and only when it changed, so an unchanged value keeps its modified state.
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

            // The stored picture name is the file name part of fname, which is lin_128.bmp
            // whenever instance data exists, even if a chart bitmap is returned.
            pictureFilename = Path.GetFileName(fname);
            try
            {
               // The file is read only when no chart exists; on failure the error is logged to an
               // attached debugger and a blank 10 by 10 bitmap is returned.
               if (pict == null)
                  pict = new Bitmap(fname);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Log(0, "err", fname+" error" + ex.Message + ex.StackTrace);
                return new Bitmap(10, 10);
            }

            return pict;
        }

        /// <summary>
        /// Returns a wildcard pattern under the pages folder rather than a single picture name.
        /// </summary>
        public override string PictureFile
        {
            get { return "pages\\Pg*_LIN_*"; }
        }
    }

}
