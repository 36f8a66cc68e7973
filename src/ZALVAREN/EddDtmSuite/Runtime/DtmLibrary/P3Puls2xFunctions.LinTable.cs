/*
 * Builds what a linearisation table editor shows and converts values for it. The grid method pairs
 * each X/Y percentage point with a height from the adjustment span and a scaled value from the
 * scaling span. The header methods label those columns with unit text. The post-edit method
 * converts between percent and height/scaled entries in both directions. The simulation methods
 * return parameter-name lists, the value list chosen by bus type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
  public partial class P3Puls2xFunctions : P3FmcwFunctions
  {
    [DtmFunctionAttribute("Daten für Anzeige der Linearisierung im Tabellen-Control")]
    [UsedVariables("Level_Scaling_MaxScaledValue, Level_Scaling_MinScaledValue, Level_Scaling_ScalingUnit")]
    [UsedFunctions("")]
    public TableValues GetLinTableGridValues(DtmMethodArgument arg)
    {
      // Both arrays are read by element names "LinTabX"+i and "LinTabY"+i, so each index used
      // below must exist under that name.
      var lintabx = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
      var lintaby = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

      var minScal = arg.Variables.GetVariable("Level_Scaling_MinScaledValue").ValueDbl;
      var maxScal = arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").ValueDbl;
      var decimPlaces = arg.Variables.GetVariable("Level_Scaling_DecimalPlacesDisplay").ValueInt;
      var minPres = arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl;
      var maxPres = arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl;
      double m;
      double h;
      // Height is min minus max here, while the scaled span is max minus min.
      double diffPre = minPres - maxPres;    // von-bis (meist negativ)
      double diffScal = maxScal - minScal;    // von-bis (kann auch negativ sein)
      // Gives "0." followed by decimPlaces zeros, e.g. 2 gives "0.00". new string needs a
      // non-negative count.
      var decimPattern = "0." + (new string('0', decimPlaces));
      var fmtDevUnit = "0." + (new string('0', FormatInfoDeviceUnit(arg)));
      // The grid has five columns: point number, X percent, Y percent, height and scaled value.
      int pointCount = 5;

      // Anzahl der Linearisierungspunkte bestimmen
      int linPointCount = 0;
      // Counts points up to and including the first X at or above 100. X values 0, 40, 100, 0 give
      // 3 rows. If no X reaches 100, every element is counted.
      for (int i = 0; i < lintabx.Variables.Count; i++)
      {
        var v = lintabx.Variables["LinTabX" + i.ToString()].ValueDbl;
        linPointCount = i + 1;
        if (v >= 100.0)
        {
          break;
        }
      }

      // One row per counted point; columns are filled by index 0 to 4 below.
      TableValues tv = new TableValues(pointCount, linPointCount);
      for (int i = 0; i < linPointCount; ++i)
      {
        var shv = lintabx.Variables["LinTabX" + i.ToString()];
        // Height comes from the X percent and the adjustment span, e.g. min 10, max 0.5 gives
        // diffPre 9.5, so X 40 gives 3.8.
        m = shv.ValueDbl / 100.0 * diffPre;
        tv.TableCols[0].TableRows[i] = new TableCell() { Text = String.Format("{0}", i + 1) };
        tv.TableCols[1].TableRows[i] = new TableCell() { Text = String.Format("{0:0.00}", shv.ValueDbl), IsChanged = shv.Modified != 0, IsDefault = shv.Status == InstanceVariables.InstanceDataStatusTypes.defaultData, IsValid = shv.Status != InstanceVariables.InstanceDataStatusTypes.validModified };
        // From here shv is the Y variable, so the flags of columns 2 to 4 all reflect the Y entry,
        // even for the height computed from X.
        shv = lintaby.Variables["LinTabY" + i.ToString()];
        tv.TableCols[2].TableRows[i] = new TableCell() { Text = String.Format("{0:0.00}", shv.ValueDbl), IsChanged = shv.Modified != 0, IsDefault = shv.Status == InstanceVariables.InstanceDataStatusTypes.defaultData, IsValid = shv.Status != InstanceVariables.InstanceDataStatusTypes.validModified };   // percent
        // Scaled value is the Y percent placed on the scaling span, e.g. min 0, max 2000 and Y 25
        // give 500.
        h = minScal + (diffScal) * shv.ValueDbl / 100.0;
        tv.TableCols[3].TableRows[i] = new TableCell() { Text = (m.ToString(fmtDevUnit) ?? ""), IsChanged = shv.Modified != 0, IsDefault = shv.Status == InstanceVariables.InstanceDataStatusTypes.defaultData, IsValid = shv.Status != InstanceVariables.InstanceDataStatusTypes.validModified };   // level
        tv.TableCols[4].TableRows[i] = new TableCell() { Text = (h.ToString(decimPattern) ?? ""), IsChanged = shv.Modified != 0, IsDefault = shv.Status == InstanceVariables.InstanceDataStatusTypes.defaultData, IsValid = shv.Status != InstanceVariables.InstanceDataStatusTypes.validModified };   // scaled
      }

      return tv;
    }


    [DtmFunctionAttribute("Linearisierung Spaltenüberschrift Füllhöhe")]
    [UsedVariables("DeviceUnits_PhysicalValueUnit")]
    [UsedFunctions("")]
    public string GetLinTableHeightHeader(DtmMethodArgument arg)
    {
      // The unit code is resolved to text through a unit list built from the device type's unit
      // table selection.
      int unitHeight = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;

      UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
      // Header is the dictionary text for key "2003" followed by the unit in square brackets.
      return arg.Dictionary.Text("2003") + " [" + unitList.Unit(unitHeight) + "]";
    }

    [DtmFunctionAttribute("Linearisierung Spaltenüberschrift Skaliert")]
    [UsedVariables("Level_Scaling_ScalingUnit")]
    [UsedFunctions("")]
    public string GetLinTableScaledHeader(DtmMethodArgument arg)
    {
      int unit = arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt;

      UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
      // Same layout as the height header, with dictionary key "10" and the scaling unit.
      return arg.Dictionary.Text("10") + " [" + unitList.Unit(unit) + "]";
    }

    [DtmFunctionAttribute("Umrechnung Prozent <-> Skaliert")]
    [UsedVariables("GenericTableLinTableEditMode,GenericTableLtPercent,GenericTableLtLinPercent,Level_Scaling_MinScaledValue,Level_Scaling_MaxScaledValue,Level_AdjustmentData_MinPhysicalValue,Level_AdjustmentData_MaxPhysicalValue")]
    [UsedFunctions("")]
    public void PostEditGenericTableLinTableEdit(DtmMethodArgument arg)
    {
      // Mode 0 derives height and scaled value from the two percentages. Any other mode derives
      // the percentages from height and scaled value.
      int mode = arg.Variables.GetVariable("GenericTableLinTableEditMode").ValueInt;
      if (mode == 0)
      {    // in percent
        double ltPercent = arg.Variables.GetVariable("GenericTableLtPercent").ValueDbl;
        double ltLinPercent = arg.Variables.GetVariable("GenericTableLtLinPercent").ValueDbl;
        double minScaled = arg.Variables.GetVariable("Level_Scaling_MinScaledValue").ValueDbl;
        double maxScaled = arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").ValueDbl;
        double minPhysical = arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl;
        double maxPhysical = arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl;

        // Min 10, max 0.5 and 40 percent give a height of 3.8.
        arg.Variables.GetVariable("GenericTableLtHeight").ValueDbl = (minPhysical - maxPhysical) * ltPercent / 100.0;
        // Min 0, max 2000 and 25 percent give a scaled value of 500.
        arg.Variables.GetVariable("GenericTableLtScaled").ValueDbl = minScaled + (maxScaled - minScaled) * ltLinPercent / 100.0;
      }
      else
      {  // convert from height and scaled to percent
        // The inverse path reads as float but writes back through ValueDbl.
        float ltPercent = arg.Variables.GetVariable("GenericTableLtPercent").ValueFloat;
        float ltLinPercent = arg.Variables.GetVariable("GenericTableLtLinPercent").ValueFloat;
        float minScaled = arg.Variables.GetVariable("Level_Scaling_MinScaledValue").ValueFloat;
        float maxScaled = arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").ValueFloat;
        float minPhysical = arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueFloat;
        float maxPhysical = arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueFloat;

        // Both spans must be positive, which also rules out division by zero. Otherwise the
        // percentages are written back as they were read.
        if (maxScaled - minScaled > 0 && minPhysical - maxPhysical > 0)
        {
          var height = arg.Variables.GetVariable("GenericTableLtHeight").ValueFloat;
          var scaled = arg.Variables.GetVariable("GenericTableLtScaled").ValueFloat;

          // limited: -110.0 ... 110.0
          ltLinPercent = Math.Max(-110.0f, Math.Min(110.0f, (scaled - minScaled) / (maxScaled - minScaled) * 100.0f));
          // The linear percent above is clamped: scaled 2500 over 0 to 2000 gives 125, stored as
          // 110. This height percent is not clamped: height 19 over a span of 9.5 gives 200.
          ltPercent = height / (minPhysical - maxPhysical) * 100.0f;
        }
        arg.Variables.GetVariable("GenericTableLtPercent").ValueDbl = ltPercent;
        arg.Variables.GetVariable("GenericTableLtLinPercent").ValueDbl = ltLinPercent;
      }
    }

    [DtmFunctionAttribute("Auswahl des Parameternames für den Simulationswert")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public override string[] GetParNameSimulationEnableValues(DtmMethodArgument arg)
    {
      // Always the same six enable-parameter names, whatever the bus type.
      return new string[] { "Level_SimulationPhysical_Enable", "Level_SimulationHeight_Enable", "Level_SimulationPercent_Enable", "Level_SimulationLinPercent_Enable", "MainCurrentOutput_Simulation_Enable", "Level_SimulationStage_Enable" };
    }

    [DtmFunctionAttribute("Auswahl des Parameternamens für den Simulationswert")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public override string[] GetParNameSimulationValues(DtmMethodArgument arg)
    {
      // The bus type decoded from the device type id selects which list of simulation value names
      // is returned.
      ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
      switch (subDeviceId.BusType)
      {
        case ZalvarenSubDeviceId.BusTypes.sdi:
          // For sdi, OldSdi12DesignVisible picks between the five-name list and a two-name list of
          // physical value and stage.
          if ( OldSdi12DesignVisible(arg) ) { 
          return new string[] { "Level_SimulationPhysical", "Level_SimulationPercent", "Level_SimulationLinPercent", "Level_SimulationHeight", "MainCurrentOutput_Simulation" };
          } else {
          return new string[] { "Level_SimulationPhysical", "Level_SimulationStage" };
          }
        case ZalvarenSubDeviceId.BusTypes.modbus:
          // Modbus gets the same names as the default list minus the current-output simulation.
          return new string[] { "Level_SimulationPhysical", "Level_SimulationPercent", "Level_SimulationLinPercent", "Level_SimulationHeight" };
        default:
          return new string[] { "Level_SimulationPhysical", "Level_SimulationPercent", "Level_SimulationLinPercent", "Level_SimulationHeight", "MainCurrentOutput_Simulation" };
      }
    }

    /// <summary>
    /// Public, static and not readonly, so any code can change this shared value.
    /// </summary>
    public static int DefaultFlowUnit = 24;
  }
}
