/*
 * Turns the device's calibration variables into chart data: a set of active points, a set of
 * deactivated points, a fitted regression curve, a correlation status and the axis ranges. The
 * constructor fills in the axis labels, the status texts and the default ranges through AddInit,
 * and leaves the lists empty. LoadCurve then reads the variables for the selected application and
 * builds the point lists. It picks a regression formula object, hands it the active points, and
 * copies back the curve, the status and, when they are usable, the graphic ranges.
 * GetUsedVariables reports which variable names the caller must supply, and its list also depends
 * on the application selection. LoadCurve must run before the point arrays, RegressionCurve,
 * RegressionType and PointsCount hold anything.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
  public class P3TracLinCurve
  {
    /// <summary>
    /// Kept from the constructor and read again by GetUsedVariables and LoadCurve, so each call
    /// sees the variable values as they are at that moment.
    /// </summary>
    protected DtmMethodArgument arg;

    protected string TextAxieXValue = "";
    protected string TextAxieYValue = "";
    protected string ErrorTextValue = "";
    protected string WarningTextValue = "";
    /// <summary>
    /// The four range fields are set by AddInit and are not reset in LoadCurve, so a load that
    /// yields no usable range keeps the previous values.
    /// </summary>
    protected double MinXValue = 0;
    protected double MaxXValue = 0;
    protected double MinYValue = 0;
    protected double MaxYValue = 0;


    /// <summary>
    /// Stays notset until a load reaches the regression step, and CorrelationStatusText gives an
    /// empty string for notset.
    /// </summary>
    protected ProTracLinRegressionFormularBase.CorrelationStatusEnum CorrelationStatusValue = ProTracLinRegressionFormularBase.CorrelationStatusEnum.notset;

    /// <summary>
    /// These untyped lists hold LinearizationPoint objects, and the array properties below convert
    /// them on each read.
    /// </summary>
    protected ArrayList LinearizationPointsList = new ArrayList();
    protected ArrayList DeactivatedLinearizationPointsList = new ArrayList();
    protected ArrayList RegressionCurveValues = new ArrayList();


    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="arg">DTM Arguement</param>
    public P3TracLinCurve(DtmMethodArgument arg)
    {
      this.arg = arg;
      // AddInit runs only here, so the labels and texts are fixed when the object is created.
      AddInit(arg);
    }

    protected void AddInit(DtmMethodArgument arg)
    {
      UnitList unitsClasses = new UnitList(2);
      P3TracFunctions f = new P3TracFunctions();
      // The unit code from the linearization table drives the Y axis label here, and LoadCurve
      // uses it again to choose the density formula.
      int unitCode = f.GetLinTableUnit(arg);


      string unitText = unitsClasses.Unit(unitCode);

      TextAxieXValue = arg.Dictionary.Text("7692");
      TextAxieYValue = unitText;
      // The warning and error texts share the same second dictionary entry and differ only in the
      // heading put before the newline.
      WarningTextValue = arg.Dictionary.Text("ben_sId_200") + ":\n" + arg.Dictionary.Text("carl_sId_345");
      ErrorTextValue = arg.Dictionary.Text("8028") + ":\n" + arg.Dictionary.Text("carl_sId_345");
      // These defaults stay in effect until a LoadCurve call gets a regression object whose min is
      // strictly below its max.
      MinXValue = 0;
      MaxXValue = 1000;
      MinYValue = 0;
      MaxYValue = 100;

      RegressionCurveValues = new ArrayList();
      LinearizationPointsList = new ArrayList();
      DeactivatedLinearizationPointsList = new ArrayList();
      CorrelationStatusValue = ProTracLinRegressionFormularBase.CorrelationStatusEnum.notset;

    }
    public string TextAxieX
    {
      get
      {
        return TextAxieXValue;
      }
    }
    public string TextAxieY
    {
      get
      {
        return TextAxieYValue;
      }
    }
    /// <summary>
    /// This property provides a string if the CorrelationStatus is warning or error
    /// </summary>
    public string CorrelationStatusText
    {
      get
      {
        // Only warning and error produce text; notset, and any other status, give an empty string.
        switch (CorrelationStatus)
        {
          case ProTracLinRegressionFormularBase.CorrelationStatusEnum.warning: return WarningTextValue;
          case ProTracLinRegressionFormularBase.CorrelationStatusEnum.error: return ErrorTextValue;
          default: return ("");
        }
      }
    }
    public double MinX
    {
      get
      {
        return MinXValue;
      }
    }
    public double MaxX
    {
      get
      {
        return MaxXValue;
      }
    }
    public double MinY
    {
      get
      {
        return MinYValue;
      }
    }
    public double MaxY
    {
      get
      {
        return MaxYValue;
      }
    }
    /// <summary>
    /// Holds the configured point count, deactivated points included, so it can be larger than
    /// LinearizationPoints.Length.
    /// </summary>
    public int PointsCount { get; internal set; }
    public ProTracLinRegressionFormularBase.CorrelationStatusEnum CorrelationStatus
    {
      get
      {
        return this.CorrelationStatusValue;
      }
    }
    public LinearizationPoint[] LinearizationPoints
    {
      get
      {
        // A new array is built on each read, so resizing it does not touch the list, but its
        // elements are the same point objects the list holds.
        LinearizationPoint[] points = new LinearizationPoint[LinearizationPointsList.Count];
        LinearizationPointsList.CopyTo(points);
        return (points);
      }
    }
    public LinearizationPoint[] DeactivatedLinearizationPoints
    {
      get
      {
        LinearizationPoint[] points = new LinearizationPoint[DeactivatedLinearizationPointsList.Count];
        DeactivatedLinearizationPointsList.CopyTo(points);
        return (points);
      }
    }
    public LinearizationPoint[] RegressionCurve
    {
      get
      {
        LinearizationPoint[] points = new LinearizationPoint[RegressionCurveValues.Count];
        RegressionCurveValues.CopyTo(points);
        return (points);
      }
    }
    /// <summary>
    /// Null until LoadCurve runs, and after that one of the fixed names set in its switch.
    /// </summary>
    public string RegressionType { get; private set; }

    #region Control Functions

    /// <summary>
    /// Static function of class
    /// </summary>
    /// <returns>Returns list of used variabels for this function</returns>
    public static string[] GetUsedVariables(DtmMethodArgument arg)
    {
      // Building a full instance runs AddInit, with its dictionary and unit lookups, only so that
      // the instance method can be called.
      P3TracLinCurve tmp = new P3TracLinCurve(arg);
      return tmp.GetUsedVariables();
    }
    /// <summary>
    /// This function must be used in every device manager!
    /// </summary>
    /// <returns></returns>
    public string[] GetUsedVariables()
    {
      // ApplicationTypeSel is always in the list, the level application adds six more names, and
      // any other application returns that single name.
      ArrayList list = new ArrayList();

      list.Add("ApplicationTypeSel");

      P3TracFunctions f = new P3TracFunctions();

      P3TracFunctions.Applications AppReal = (P3TracFunctions.Applications)arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt;

      switch (AppReal)
      {
        case P3TracFunctions.Applications.level:

          list.Add("Density_CalculatedAbsorptionCoefficient_Value");
          list.Add("SourceDecay_RadiationSource_Type");
          list.Add("Density_AbsorptionCoefficientCO60_Value");
          list.Add("Density_AbsorptionCoefficientCS137_Value");
          list.Add("Density_ThicknessOfProcessMaterial_Value");
          list.Add("Units_DistanceUnit_Unit");
          break;
        default:
          break;
      }

      // ToArray with a type returns an Array of strings, which the cast turns into string[].
      return (string[])list.ToArray(typeof(string));
    }
    #endregion

    /// <summary>
    /// This function reads all input variables and loads the curve
    /// </summary>
    public void LoadCurve()
    {
      // Clearing first keeps repeated loads from adding to the points of an earlier call.
      LinearizationPointsList.Clear();
      DeactivatedLinearizationPointsList.Clear();
      RegressionCurveValues.Clear();

      P3TracFunctions f = new P3TracFunctions();

      InstanceVariableArray XVariables;
      InstanceVariableArray YVariables;
      InstanceVariableArray ActiveVariables;
      int pointCount = 0;


      UnitList unitsClasses = new UnitList(2);
      int unitCode = f.GetLinTableUnit(arg);
      string unitText = unitsClasses.Unit(unitCode);

      ProTracLinRegressionFormularBase linReg = null;
      // These stay NaN when their lookups inside the try fail or are skipped, and are passed to
      // the formula constructors as NaN.
      double absorptionCoefficient = double.NaN;
      double vesselWidth = double.NaN;
      double concentrationCarrier = double.NaN;
      double concentrationProduct = double.NaN;

      P3TracFunctions.Applications AppReal = (P3TracFunctions.Applications)arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt;
      switch (AppReal)
      {
        case P3TracFunctions.Applications.level:
          XVariables = arg.Variables.GetVariable("LevelCalibrationPointX") as InstanceVariableArray;
          YVariables = arg.Variables.GetVariable("LevelCalibrationPointY") as InstanceVariableArray;
          ActiveVariables = arg.Variables.GetVariable("LevelCalibrationPointActive") as InstanceVariableArray;
          RegressionType = "linear";
          // The loop below takes its length from this count variable, not from the array lengths.
          pointCount = arg.Variables.GetVariable("LevelCalibrationPoints").ValueInt;
          linReg = new ProTracLinRegressionFormularLinear();
          break;
        case P3TracFunctions.Applications.weighScale:
          XVariables = arg.Variables.GetVariable("WeighCalibrationPointCountRate") as InstanceVariableArray;
          // The mass flow setting decides whether the Y values come from the flow array or the
          // mass array.
          if (f.WeighAdjustUnitMassFlow(arg) == true)
           YVariables = arg.Variables.GetVariable("WeighCalibrationPointFlow") as InstanceVariableArray;
          else
            YVariables = arg.Variables.GetVariable("WeighCalibrationPointMass") as InstanceVariableArray;

          ActiveVariables = arg.Variables.GetVariable("WeighCalibrationPointActive") as InstanceVariableArray;

          pointCount = arg.Variables.GetVariable("WeighCalibrationPoints").ValueInt;
          // The zero adjustment count rate is handed to the weightrac formula, which receives no
          // absorption or width values.
          double zeroAdj = arg.Variables.GetVariable("BeltScale_ZeroAdjustmentCountrate_Value").ValueDbl;
          RegressionType = "weightrac";
          linReg = new ProTracLinRegressionFormularWeightrac(zeroAdj);
          break;

        default:
          // Any exception in this block is swallowed, so a failure leaves the values not yet
          // assigned at NaN. If only the width lookup fails, the absorption coefficient that was
          // already read is kept.
          try
          {
            // The calculated coefficient is used when its status is not defaultData; otherwise the
            // value is chosen by source type.
            if (arg.Variables.GetVariable("Density_CalculatedAbsorptionCoefficient_Value").Status != InstanceVariables.InstanceDataStatusTypes.defaultData)
            {
              absorptionCoefficient = arg.Variables.GetVariable("Density_CalculatedAbsorptionCoefficient_Value").ValueDbl;
            } else {
              if (arg.Variables.GetVariable("SourceTypeSel").ValueInt == 2) //CO60
                absorptionCoefficient = arg.Variables.GetVariable("AbsorptionCoeffizientCO60").ValueDbl;
              else
                absorptionCoefficient = arg.Variables.GetVariable("AbsorptionCoeffizientCS137").ValueDbl;
            }
            // The width is converted from the configured distance unit to unit code 45, and only
            // when the thickness variable exists.
            if (arg.Variables.GetVariable("Density_ThicknessOfProcessMaterial_Value") != null)
              vesselWidth = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("Density_ThicknessOfProcessMaterial_Value").ValueDbl, arg.Variables.GetVariable("Units_DistanceUnit_Unit").ValueInt, 45);
          }
          catch
          {
          }
          // Picks the formula by the linearization unit code, so code 101 gives degBrix with width
          // and absorption. Any code not listed falls to the exponential formula.
          switch (unitCode)
          {
            case 101:
              RegressionType = "degBrix";
              linReg = new ProTracLinRegressionFormularDegBrix(vesselWidth, absorptionCoefficient);
              break;
            case 103:
              RegressionType = "degBaumeLt";
              linReg = new ProTracLinRegressionFormularDegBaumeLt(vesselWidth, absorptionCoefficient);
              break;
            case 102:
              RegressionType = "degBaumeHt";
              linReg = new ProTracLinRegressionFormularDegBaumeHt(vesselWidth, absorptionCoefficient);
              break;
            case 105:
              // These conversions are outside the try, so a failure here propagates out of
              // LoadCurve. The concentrations go to unit code 96 here, while the PPA case uses 93.
              concentrationCarrier = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationCarrier").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 96);
              concentrationProduct = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationProduct").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 96);
              RegressionType = "percentSolWt";
              linReg = new ProTracLinRegressionFormularPercentSolWt(vesselWidth, absorptionCoefficient, concentrationCarrier, concentrationProduct);
              break;
            case 106:
              concentrationCarrier = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationCarrier").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 96);
              concentrationProduct = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationProduct").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 96);
              RegressionType = "percentSolVol";
              linReg = new ProTracLinRegressionFormularPercentSolVol(vesselWidth, absorptionCoefficient, concentrationCarrier, concentrationProduct);
              break;
            case 104:
              RegressionType = "API";
              linReg = new ProTracLinRegressionFormularApi(vesselWidth, absorptionCoefficient);
              break;
            case 246:
              RegressionType = "PPA"; ;
              concentrationCarrier = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationCarrier").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 93);
              concentrationProduct = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationProduct").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 93);
              linReg = new ProTracLinRegressionFormularPpa(vesselWidth, absorptionCoefficient, concentrationCarrier, concentrationProduct);
              break;
            case 249:
              RegressionType = "KgA"; ;
              concentrationCarrier = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationCarrier").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 96);
              concentrationProduct = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationProduct").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 96);
              linReg = new ProTracLinRegressionFormularKga(vesselWidth, absorptionCoefficient, concentrationCarrier, concentrationProduct);
              break;
            default:
              RegressionType = "exponentiell";
              linReg = new ProTracLinRegressionFormularExponentiell(vesselWidth, absorptionCoefficient);
              break;
          }
          // The density branch reads the point arrays only after the formula has been chosen.
          XVariables = arg.Variables.GetVariable("DensityCalibrationPointX") as InstanceVariableArray;
          YVariables = arg.Variables.GetVariable("DensityCalibrationPointY") as InstanceVariableArray;
          ActiveVariables = arg.Variables.GetVariable("DensityCalibrationPointActive") as InstanceVariableArray;
          pointCount = arg.Variables.GetVariable("DensityCalibrationPoints").ValueInt;
          break;
      }

      // The arrays are checked by runtime type name. If the check fails, the lists stay empty and
      // CorrelationStatusValue keeps the value it had before this call.
      if ((YVariables.GetType().ToString().EndsWith("InstanceVariableArray")) && (XVariables.GetType().ToString().EndsWith("InstanceVariableArray")))
      {
        bool containsActive = false;
        // The Active array is optional, and without it every point counts as active.
        if (ActiveVariables != null)
          if (ActiveVariables.GetType().ToString().EndsWith("InstanceVariableArray"))
            containsActive = true;
        
        // With pointCount 3 and active values 1, 0, 1, points 0 and 2 go to
        // LinearizationPointsList and point 1 goes to the deactivated list with IsActive false.
        for (int i = 0; i < pointCount; i++)
        {
          bool isActive = true;
          if (containsActive)
            if (ActiveVariables.Variables[i].ValueInt == 0)
              isActive = false;
          if (isActive)
            LinearizationPointsList.Add(new LinearizationPoint(XVariables.Variables[i].ValueDbl, YVariables.Variables[i].ValueDbl));
          else
            DeactivatedLinearizationPointsList.Add(new LinearizationPoint(XVariables.Variables[i].ValueDbl, YVariables.Variables[i].ValueDbl, false));
        }
        // Only the active points are given to the regression, so deactivated points are still
        // shown but do not shape the curve.
        RegressionCurveValues.AddRange(linReg.GetRegressionCurve(LinearizationPoints));
        CorrelationStatusValue = linReg.CorrelationStatus;
      }
      // A range is taken over only when min is strictly below max. Equal or reversed bounds, or
      // NaN, which makes the comparison false, keep the current range; for example, a min and max
      // of 5 and 5 keep 0 to 1000.
      if (linReg.MinXGraphic < linReg.MaxXGraphic)
      {
        MinXValue = linReg.MinXGraphic;
        MaxXValue = linReg.MaxXGraphic;
      }
      if (linReg.MinYGraphic < linReg.MaxYGraphic)
      {
        MinYValue = linReg.MinYGraphic;
        MaxYValue = linReg.MaxYGraphic;
      }

      // Set even when the type check skipped point loading, so it can report points that the lists
      // do not hold.
      PointsCount = pointCount;
    }
  }
}
