/*
 * Supplies the P3Trac family's runtime DTM functions: selection lists, labels, trend parameter
 * names, unit formatting and the data-collection XML exchange. Each selection list pairs a stored
 * value string with a label translated through arg.Dictionary, and most lists pass through
 * FilterVisibleItems before they are returned. The FormatInfo overloads read a unit code from a
 * device variable and share one lookup table that turns the code into a format value from 0 to 4.
 * DataCollect and StandardizationCalculation build single-element XML request strings from current
 * variable values. checkDataCollect parses a DataCollect XML message, writes its collected counts
 * into device variables and returns whether any value was written.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
  /// <summary>
  /// Runtime DTM P3Trac family library.
  /// </summary>
  public partial class P3TracFunctions : P3Functions
  {
    /// <summary>
    /// Builds the status-signal choices for the external-radiation alarm page. In each item the
    /// first argument is the value stored for that choice and the second is its translated label.
    /// Items appear in the order they are added, so the values run 1, 3, 2, 0 rather than in
    /// ascending order.
    /// </summary>
    [DtmFunction("Seite Fremdstrahlungsalarm: Auswahl der Statussignale bei Fremdstrahlung, abhängig von der Einstellung 'Verhalten bei Fremdstrahlung'")]
    [UsedVariables()]
    [UsedFunctions()]
    [DDExportableList]
    public SelectionList XrayAlarmNamurStateList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("userA_sId_27")));    //Fault
      list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("userA_sId_23")));    //Error
      list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("userA_sId_24")));    //Maintenance Demanded
      list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("UserB_sId_230619_154707")));    //Function Check
      
      // FilterVisibleItems receives arg.GenerateMaxEnumList, so which of the four items survive is
      // decided inside that call, not here. Every list in this file ends this way except
      // MultiIoTemperatureMeasurementModeList.
      return list.FilterVisibleItems(arg.GenerateMaxEnumList);
    }

    /// <summary>
    /// Offers five choices for the additional input/output in the density application. The other
    /// application lists reuse the same value-to-key pairs for 5, 6, 7 and 0, so each of those
    /// values keeps one label across applications.
    /// </summary>
    [DtmFunction("Auswahlmöglichkeiten für zusätzlichen Ein-/Ausgang (Anwendung Dichte)")]
    [UsedVariables()]
    [UsedFunctions()]
    [DDExportableList]
    public SelectionList DensityAdditionalInputOutputList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("7610")));    //IO 1 (DO)
      list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("7603")));    //IO 5 (DO)
      list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("UserC_sId_160502_111933")));    //Dummy
      list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("userC_sId_462")));    //Einschaltpunkt Unterdrückung
      list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("UserB_sId_240611_120742")));    //Inaktiv

      return list.FilterVisibleItems(arg.GenerateMaxEnumList);
    }

    /// <summary>
    /// Same items as the density list but without value 1, so a stored 1 has no matching item in
    /// this list.
    /// </summary>
    [DtmFunction("Auswahlmöglichkeiten für zusätzlichen Ein-/Ausgang (Anwendung Füllstand)")]
    [UsedVariables()]
    [UsedFunctions()]
    [DDExportableList]
    public SelectionList LevelAdditionalInputOutputList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("7603")));    //IO 5 (DO)
      list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("UserC_sId_160502_111933")));    //Dummy
      list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("userC_sId_462")));    //Einschaltpunkt Unterdrückung
      list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("UserB_sId_240611_120742")));    //Inaktiv

      return list.FilterVisibleItems(arg.GenerateMaxEnumList);
    }

    /// <summary>
    /// Narrows the choices further to values 5, 6 and 0; value 7 is not offered for point level.
    /// </summary>
    [DtmFunction("Auswahlmöglichkeiten für zusätzlichen Ein-/Ausgang (Anwendung Grenzstand)")]
    [UsedVariables()]
    [UsedFunctions()]
    [DDExportableList]
    public SelectionList PointLevelAdditionalInputOutputList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("7603")));    //IO 5 (DO)
      list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("UserC_sId_160502_111933")));    //Dummy
      list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("UserB_sId_240611_120742")));    //Inaktiv

      return list.FilterVisibleItems(arg.GenerateMaxEnumList);
    }

    /// <summary>
    /// Holds a single item with value 4, so the user sees at most one choice, and none if
    /// FilterVisibleItems drops it.
    /// </summary>
    [DtmFunction("Auswahlmöglichkeiten für zusätzlichen Ein-/Ausgang (Anwendung Massenstrom (Rohr)")]
    [UsedVariables()]
    [UsedFunctions()]
    [DDExportableList]
    public SelectionList MassFlowAdditionalInputOutputList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("10123")));    //IO 4 (Skalierung)

      return list.FilterVisibleItems(arg.GenerateMaxEnumList);
    }

    /// <summary>
    /// Puts values 2 and 3 in front of the shared 5, 6 and 0 items; 2 and 3 appear only in this
    /// list.
    /// </summary>
    [DtmFunction("Auswahlmöglichkeiten für zusätzlichen Ein-/Ausgang (Anwendung Massenstrom (Band/Schnecke)")]
    [UsedVariables()]
    [UsedFunctions()]
    [DDExportableList]
    public SelectionList BeltScale_AdditionalInputOutputList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();
      
      list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("7612")));    //IO 2 (DO)
      list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("UserB_sId_230315_154003")));    //7612Grenzwert
      list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("7603")));    //IO 5 (DO)
      list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("UserC_sId_160502_111933")));    //Dummy
      list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("UserB_sId_240611_120742")));    //Inaktiv

      return list.FilterVisibleItems(arg.GenerateMaxEnumList);
    }

    /// <summary>
    /// Offers only the 6 and 0 items, the smallest of the additional input/output lists.
    /// </summary>
    [DtmFunction("Auswahlmöglichkeiten für zusätzlichen Ein-/Ausgang (Anwendung Fremdstrahlungsalarm")]
    [UsedVariables()]
    [UsedFunctions()]
    [DDExportableList]
    public SelectionList XrayAdditionalInputOutputList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("UserC_sId_160502_111933")));    //Dummy
      list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("UserB_sId_240611_120742")));    //Inaktiv

      return list.FilterVisibleItems(arg.GenerateMaxEnumList);
    }

    /// <summary>
    /// Lists the input-signal modes 0 to 4 in ascending order, each with its own dictionary key.
    /// </summary>
    [DtmFunction("Auswahlmöglichkeiten für das Eingangssignal (Anwendung Dichte")]
    [UsedVariables()]
    [UsedFunctions()]
    [DDExportableList]
    public SelectionList MultiIoTemperatureMeasurementModeList(DtmMethodArgument arg)
    { 
      SelectionList list = new SelectionList();

      list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("UserB_sId_250626_100252")));    //Inactive
      list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("UserB_sId_250626_100313")));    //S1 - Concentration
      list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("UserB_sId_250626_100333")));    //S2 - Reference density
      list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("UserB_sId_250626_100353")));    //S3 - Process temperature
      list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("UserB_sId_250626_103122")));    //S4 - Pressure

      // Returns the list as built, without FilterVisibleItems, so all five items are offered
      // whatever the value of arg.GenerateMaxEnumList.
      return list;
    }

    [DtmFunction("Seite Transistorausgang: Verhalten bei Störung")]
    [UsedVariables()]
    [UsedFunctions]
    public string InCaseOfFailureValueFunction(DtmMethodArgument arg)
    {
      // Returns one fixed translated text and reads no device variable, so the label is the same
      // for every configuration.
      return arg.Dictionary.Text("6081");
    }

    /// <summary>
    /// Each trend getter from here on overrides a P3Functions member and returns a literal variable
    /// name that also appears in its UsedVariables attribute. Renaming a device variable means
    /// changing both strings; otherwise the attribute and the returned name disagree.
    /// </summary>
    [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
    [UsedVariables("TrendStatus_ActivationStatus")]
    [UsedFunctions()]
    public override string GetParNameTrendActivationStatus()
    {
      return "TrendStatus_ActivationStatus";
    }

    [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
    [UsedVariables("TrendStatus_RecordFirstTime_s")]
    [UsedFunctions()]
    public override string GetParNameTrendRecordFirstTimeS()
    {
      return "TrendStatus_RecordFirstTime_s";
    }

    [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
    [UsedVariables("TrendStatus_RecordLastTime_s")]
    [UsedFunctions()]
    public override string GetParNameTrendRecordLastTimeS()
    {
      return "TrendStatus_RecordLastTime_s";
    }

    [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
    [UsedVariables("TrendStatus_MaxNumberRecordedDataSet")]
    [UsedFunctions()]
    public override string GetParNameTrendMaxNumberRecordedDataSet()
    {
      return "TrendStatus_MaxNumberRecordedDataSet";
    }

    [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
    [UsedVariables("TrendStatus_NumberRecordedDataSet")]
    [UsedFunctions()]
    public override string GetParNameTrendNumberRecordedDataSet()
    {
      return "TrendStatus_NumberRecordedDataSet";
    }

    /// <summary>
    /// The sample-time name carries an _ms suffix, while the first and last record-time names above
    /// carry _s.
    /// </summary>
    [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
    [UsedVariables("TrendBaseRecordSettings_SampleTime_ms")]
    [UsedFunctions()]
    public override string GetParNameTrendSampleTimeMs()
    {
      return "TrendBaseRecordSettings_SampleTime_ms";
    }

    /// <summary>
    /// Start and stop trigger names come from the TrendExtendedRecordSettings group, while record
    /// mode, sample time, value difference and memory settings come from TrendBaseRecordSettings.
    /// </summary>
    [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
    [UsedVariables("TrendExtendedRecordSettings_StartTrigger")]
    [UsedFunctions()]
    public override string GetParNameTrendStartTrigger()
    {
      return "TrendExtendedRecordSettings_StartTrigger";
    }

    [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
    [UsedVariables("TrendBaseRecordSettings_RecordMode")]
    [UsedFunctions()]
    public override string GetParNameTrendRecordMode()
    {
      return "TrendBaseRecordSettings_RecordMode";
    }

    [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
    [UsedVariables("TrendBaseRecordSettings_ValueDifference")]
    [UsedFunctions()]
    public override string GetParNameTrendValueDifference()
    {
      return "TrendBaseRecordSettings_ValueDifference";
    }

    [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
    [UsedVariables("TrendBaseRecordSettings_TriggeredValue")]
    [UsedFunctions()]
    public override string GetParNameTrendTriggeredValue()
    {
      return "TrendBaseRecordSettings_TriggeredValue";
    }

    [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
    [UsedVariables("TrendExtendedRecordSettings_StartTriggerValue")]
    [UsedFunctions()]
    public override string GetParNameTrendStartTriggerValue()
    {
      return "TrendExtendedRecordSettings_StartTriggerValue";
    }

    [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
    [UsedVariables("TrendExtendedRecordSettings_StopTriggerValue")]
    [UsedFunctions()]
    public override string GetParNameTrendStopTriggerValue()
    {
      return "TrendExtendedRecordSettings_StopTriggerValue";
    }

    [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
    [UsedVariables("TrendExtendedRecordSettings_StartTriggerCondition")]
    [UsedFunctions()]
    public override string GetParNameTrendStartTriggerCondition()
    {
      return "TrendExtendedRecordSettings_StartTriggerCondition";
    }

    [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
    [UsedVariables("TrendExtendedRecordSettings_StopTriggerCondition")]
    [UsedFunctions()]
    public override string GetParNameTrendStopTriggerCondition()
    {
      return "TrendExtendedRecordSettings_StopTriggerCondition";
    }

    [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
    [UsedVariables("TrendBaseRecordSettings_StopMemoryFull")]
    [UsedFunctions()]
    public override string GetParNameTrendStopMemoryFull()
    {
      return "TrendBaseRecordSettings_StopMemoryFull";
    }

    [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
    [UsedVariables("TrendExtendedRecordSettings_StopTrigger")]
    [UsedFunctions()]
    public override string GetParNameTrendStopTrigger()
    {
      return "TrendExtendedRecordSettings_StopTrigger";
    }

    [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
    [UsedVariables("TrendBaseRecordSettings_RecordedValues")]
    [UsedFunctions()]
    public override string GetParNameTrendRecordedValues()
    {
      return "TrendBaseRecordSettings_RecordedValues";
    }

    /// <summary>
    /// Treats selection as a bit mask over the NumValue of each item in TrendRecordedValuesList. It
    /// joins, in list order, the labels of every item whose value shares at least one bit with the
    /// mask. For example, selection 5 with items valued 1, 2 and 4 yields the labels of items 1 and
    /// 4. An item with NumValue 0 never matches, and selection 0 yields an empty string.
    /// </summary>
    [DtmFunction("Liste der Namen der ausgewählten Messwerte")]
    [UsedVariables()]
    [UsedFunctions("TrendRecordedValuesList")]
    public override string GetTrendRecordedValuesNames(int selection, bool linebreaks, DtmMethodArgument arg)
    {
      SelectionList list = TrendRecordedValuesList(arg);
      string retVal = "";

      // A null list produces the empty string instead of an exception.
      if (list == null)
        return retVal;
      for (int i = 0; i < list.Items.Count; i++)
      {
        if ((list.Items[i].NumValue & selection) != 0)
        {
          // The separator is written before every label except the first, so the result has no
          // leading or trailing comma. With linebreaks set, the separator becomes a comma, a space
          // and a newline.
          if (retVal != "")
          {
            retVal += ", ";
            if (linebreaks)
              retVal += "\n";
          }
          retVal += list.Items[i].Label;
        }
      }
      return retVal;
    }

    #region Hauptseite "Device.Trend"
    #region Gerätespeicherfenster

    /// <summary>
    /// Returns a list holding exactly one block, keyed DeviceTrend, labelled from the dictionary
    /// and with ContentType set to Value.
    /// </summary>
    [DtmFunction("Diagnosewerte die im DTM-Gerätespeicherfenster angezeigt werden")]
    [UsedVariables()]
    [UsedFunctions]
    public override MvItemInfoList DeviceMemoryWindowList(DtmMethodArgument arg)
    {

      ZalvarenSubDeviceId cSubDeviceID = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
      ZalvarenSubDeviceId.BusTypes DevBus = cSubDeviceID.BusType;
      ZalvarenSubDeviceId.MeasuringTypes DevMeas = cSubDeviceID.MeasType;
      MvItemInfoList list = new MvItemInfoList();
      // Blocks is given a fresh collection before the block is added, so the returned list holds
      // only what this method puts in it.
      list.Blocks = new MvItemInfoListCollection();

      MvItemInfo block = new MvItemInfo("DeviceTrend", arg.Dictionary.Text("userA_sId_241"));
      block.ContentType = "Value";
      list.Blocks.Add(block);
      return list;
    }
    #endregion
    #endregion

    //------------------------------------------------------------------------
    [DtmFunction("Seite Istwertkorrektur: Eingabe aktuelle Pulsrate")]
    [UsedVariables()]
    [UsedFunctions("IsDensityApplication")]
    public string PulseRateLocalLabel(DtmMethodArgument arg)
    {
      // IsDensityApplication picks the density-specific pulse-rate label; every other application
      // shares the second key.
      if (IsDensityApplication(arg))
        return arg.Dictionary.Text("7687");   //Spectrum_PulseRate_Density_Spectrum_PulseRateLocal
      else
        return arg.Dictionary.Text("UserB_sId_200710_135308");   //Spectrum_PulseRate_SelfAdj_Spectrum_PulseRateLocal

    }
    //------------------------------------------------------------------------
    [DtmFunction("Label für den ProcessValue")]
    [UsedVariables("Measurement_Application_ApplicationSelect")]
    [UsedFunctions()]
    public string ProcessValueLabel(DtmMethodArgument arg)
    {
      string label = "";

      // Reads the selected application as an int and compares it with
      // ProTracFunctions.Applications values. An application that has no case, such as
      // weighScaleSumSlave, leaves label as the empty string.
      switch (arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt)
      {
        case (int)ProTracFunctions.Applications.weighScale:
          label = arg.Dictionary.Text("4331");   // Position label
          break;
        case (int)ProTracFunctions.Applications.level:
          label = arg.Dictionary.Text("2914");   // Position label
          break;
        case (int)ProTracFunctions.Applications.density:
          label = arg.Dictionary.Text("7604");   // Current density label
          break;
        case (int)ProTracFunctions.Applications.massFlow:
          label = arg.Dictionary.Text("7605");   // Current mass flow label
          break;
        case (int)ProTracFunctions.Applications.summationMaster:
          label = arg.Dictionary.Text("7608");   // Position label
          break;
        case (int)ProTracFunctions.Applications.summationSlave:
          label = arg.Dictionary.Text("7603");   // Position (Level) label
          break;
        case (int)ProTracFunctions.Applications.weighScaleSumMaster:
          label = arg.Dictionary.Text("UserB_sId_230315_150607");   // Position label
          break;
      }

      return label;
    }
    //------------------------------------------------------------------------
    #region Einheiten und Formatierung
    //------------------------------------------------------------------------
    [DtmFunction("Formatierung für die angegebene HART-Einheit")]
    [UsedVariables()]
    [UsedFunctions("FormatInfo")]
    public override int FormatInfo(DtmMethodArgument arg, int mehX, int dzpBar)
    {
      // Ignores arg and dzpBar, so the result depends only on the unit code mehX passed to the
      // shared table below.
      return FormatInfo(mehX);
    }

    //------------------------------------------------------------------------
    [DtmFunction("Formatierung für die angegebene Einheit")]
    [UsedVariables()]
    [UsedFunctions()]
    public int FormatInfo(int mehX)
    {
      // Groups unit codes in one switch and returns a format value for the group. For example, 72
      // (kg) gives 1, 87 (t/h) gives 2, 104 (kPa) gives 3 and 91 (Kg/Kg) gives 4.
      int dzp = 0; // 42 "%" always allways between 0 - 100%, everything below 1.00% not relevant

      switch (mehX)
      {
        // Counting and frequency units map to 0, the same result an unknown code ends up with.
        case 38:  // count
        case 49:  // Mcount
        case 60:  // Mimpulse
        case 240:  // Hz
        case 241:  // cps
          dzp = 0;
          break;

        case 15:  // GallonUS
        case 16:  // BarrelUS
        case 32:  // gallon
        case 33:  // barrel
        case 35:  // m3
        case 48:  // g
        case 58:  // U
        case 72:  // kg
        case 75:  // barrelUS/sec
        case 76:  // gallon/sec
        case 78:  // l/sec
        case 79:  // m3/sec
        case 82:  // barrelUS/min
        case 83:  // gallon/min
        case 86:  // l/min
        case 88:  // m3/min
        case 92:  // kg/sec
          dzp = 1;
          break;

        case 17:  // barrelUS/h
        case 19:  // gallon/h
        case 20:  // Nl/h
        case 21:  // Nm3/h
        case 22:  // l/h
        case 24:  // m3/h
        case 26:  // Sl/h
        case 28:  // Sm3/h
        case 39:  // pcs
        case 47:  // g/dm3
        case 57:  // B
        case 61:  // g/l
        case 62:  // g/m3
        case 63:  // Kg/dm3
        case 64:  // Kg/l
        case 65:  // Kg/Nm3
        case 71:  // t
        case 74:  // barrelImper/sec
        case 81:  // barrelImper/min
        case 85:  // kg/h
        case 87:  // t/h
        case 93:  // kg/Nm3
        case 94:  // mg/m3
        case 96:  // oz/gallon
        case 97:  // g/gallon
        case 99:  // lb/gallon
        case 105:  // kg/gallon
        case 114:  // m
        case 115:  // s
        case 116:  // h
        case 120:  // d
        case 130:  // dB
        case 131:  // barrel
        case 247:  // WA
        case 248:  // W
          dzp = 2;
          break;

        case 44:  //kg/m2
        case 45:  // Kg/m3
        case 70:  // Kg/cm2
        case 73:  // barrelImper
        case 77:  // gallon/day
        case 80:  // barrelUS/day
        case 84:  // gallonImp/day
        case 90:  // l/day
        case 95:  // kg/Pa
        case 98:  // g/in3
        case 100:  // g/ft3
        case 101:  // g/ft
        case 102:  // Kg/bar
        case 103:  // Kg/mbar
        case 104:  // kPa
        case 106:  // lb/ft3
        case 125:  // Mm3
        case 160:  // t/day
        case 246:  // W/m2
        case 249:  // JOID
          dzp = 3;
          break;

        case 91:  // Kg/Kg
          dzp = 4;
          break;

        // Any code not listed, including 0 and negative values, is marked -1 here. The check below
        // turns it into 0, so an unknown unit formats like a count unit.
        default:
          dzp = -1;
          break;
      }

      if (dzp < 0)
        dzp = 0; // format undefined

      return dzp;
    }
    //------------------------------------------------------------------------
    [DtmFunction("Abgleichwerte richtig formatieren (Für DTM nicht mehr verwendet)")]
    [UsedVariables("Measurement_Application_ApplicationSelect,ApplicationTypeSel,Units_LevelUnit_Unit,Units_MassFlowUnit_Unit,Units_DensityUnit_Unit")]
    [UsedFunctions()]
    public int FormatInfoAdjust(DtmMethodArgument arg)
    {
      // Chooses which unit variable to format from the selected application. Level and
      // summationSlave use the level unit, and weighScale and weighScaleSumSlave use the mass-flow
      // unit. Every other value, including density, massFlow and any int outside the enum, uses
      // the density unit.
      int dzp = 0;

      // Casting an int to the enum never throws, so an unknown application value reaches the
      // default branch instead of failing.
      ProTracFunctions.Applications ApplicationTypeSel = (ProTracFunctions.Applications)arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt;

      switch (ApplicationTypeSel)
      {
        case ProTracFunctions.Applications.level:
        case ProTracFunctions.Applications.summationSlave:
          dzp = FormatInfo(arg.Variables.GetVariable("Units_LevelUnit_Unit").ValueInt);
          break;
        case (ProTracFunctions.Applications.weighScale):
        case ProTracFunctions.Applications.weighScaleSumSlave:
          dzp = FormatInfo(arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt);
          break;
        default:
          dzp = FormatInfo(arg.Variables.GetVariable("Units_DensityUnit_Unit").ValueInt);
          break;
      }
      return dzp;
    }

    /// <summary>
    /// Each per-application adjust helper reads one fixed unit variable instead of switching on the
    /// application. The weigh-scale helper reads the same Units_MassFlowUnit_Unit as the mass-flow
    /// helper, which matches the weighScale branch of FormatInfoAdjust.
    /// </summary>
    [DtmFunction("Abgleichwerte für Level-Anwendung richtig formatieren")]
    [UsedVariables("Units_LevelUnit_Unit")]
    [UsedFunctions()]
    public int FormatInfoLevelAdjust(DtmMethodArgument arg)
    {
      return FormatInfo(arg.Variables.GetVariable("Units_LevelUnit_Unit").ValueInt);
    }
    [DtmFunction("Abgleichwerte für Density-Anwendung richtig formatieren")]
    [UsedVariables("Units_DensityUnit_Unit")]
    [UsedFunctions()]
    public int FormatInfoDensityAdjust(DtmMethodArgument arg)
    {
      return FormatInfo(arg.Variables.GetVariable("Units_DensityUnit_Unit").ValueInt);
    }
    [DtmFunction("Abgleichwerte für Massendurchfluss(Rohr)-Anwendung richtig formatieren")]
    [UsedVariables("Units_MassFlowUnit_Unit")]
    [UsedFunctions()]
    public int FormatInfoMassFlowAdjust(DtmMethodArgument arg)
    {
      return FormatInfo(arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt);
    }
    [DtmFunction("Abgleichwerte für WeighScale-Anwendung richtig formatieren")]
    [UsedVariables("Units_MassFlowUnit_Unit")]
    [UsedFunctions()]
    public int FormatInfoWeighScaleAdjust(DtmMethodArgument arg)
    {
      return FormatInfo(arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt);
    }

    /// <summary>
    /// Formats product and carrier-liquid densities from SolutionUnit_Unit, a unit variable
    /// separate from Units_DensityUnit_Unit.
    /// </summary>
    [DtmFunction("Dichtewerte für Produkt- und Trägerflüssigkeit richtig formatieren")]
    [UsedVariables("SolutionUnit_Unit")]
    [UsedFunctions()]
    public int FormatInfoSolutionConfiguration(DtmMethodArgument arg)
    {
      return FormatInfo(arg.Variables.GetVariable("SolutionUnit_Unit").ValueInt);
    }
    //------------------------------------------------------------------------
    #endregion

    //---------------------------------------------------------------------
    [DtmFunction("xml-String für die Action-Function: DataCollect aufbauen")]
    [UsedVariables("DataCollect_TimeBackground_Value,MeasurementDuration,DataCollect_Time_Value")]
    [UsedFunctions()]
    public string DataCollect(string function, string pgName, string startMeas, DtmMethodArgument arg)  // function = function-Name, pgName = Page Desgignator
    {
      // Builds a one-element request of the form <DataCollect PageName Function BackgroundPeriod
      // Period Selection/> from the page and function names and the current variable values.
      // Values are taken as their ValueStr text, and SetAttribute escapes them when the XML is
      // written.
      XmlDocument xmlDocDataCollect = new XmlDocument();
      xmlDocDataCollect.LoadXml("<DataCollect/>");

      // Selecting the bare element name returns the root that was just loaded, so collRoot is the
      // document element.
      XmlElement collRoot = (XmlElement)xmlDocDataCollect.SelectSingleNode("DataCollect");
      collRoot.SetAttribute("PageName", pgName);
      collRoot.SetAttribute("Function", function);
      collRoot.SetAttribute("BackgroundPeriod", arg.Variables.GetVariable("DataCollect_TimeBackground_Value").ValueStr);

      // The empty-belt pulse-rate function takes its period from the belt-scale zero-adjust time;
      // every other function uses DataCollect_Time_Value.
      if (function == "GetPulseRateEmptyBelt")
        collRoot.SetAttribute("Period", arg.Variables.GetVariable("BeltScale_ZeroAdjust_Time_seconds").ValueStr);
      else
        collRoot.SetAttribute("Period", arg.Variables.GetVariable("DataCollect_Time_Value").ValueStr);
      
      // The StartMeasurenment attribute is added only for CalibrationGetCountsDynamic, so
      // startMeas has no effect for any other function.
      if (function == "CalibrationGetCountsDynamic")
        collRoot.SetAttribute("StartMeasurenment", startMeas);
      // Selection is always min here. In checkDataCollect, the Adj1Point branch writes
      // PointLevelCountRateMin when Selection is min and PointLevelCountRateMax only when it is
      // max.
      collRoot.SetAttribute("Selection", "min");

      return xmlDocDataCollect.InnerXml.ToString();
    }

    /// <summary>
    /// Parses a DataCollect XML message and returns true when at least one device variable was
    /// written from its CollectedCounts attribute. A locked message only shows a dialog. Otherwise
    /// a switch on Function stores the counts through SetOfflineValue. After that, a separate
    /// else-if chain on the Function and PageName attributes may store them again in a second
    /// variable, so one message can update two variables.
    /// </summary>
    [DtmFunction()]
    [UsedVariables("PointLevel_Adjustment_Low,PointLevel_Adjustment_High,SigProc_BackgroundCounts_Value,PulseRateLocal,BeltScale_ZeroAdjustmentCountrate_Value,BackgroundRadiation,StandardizationPulseRate,PointLevelCountRateMin,PointLevelCountRateMax")]
    [UsedFunctions()]
    public bool checkDataCollect(DtmMethodArgument arg, string messageData)
    {
      bool newValueSet = false;

      XmlDocument xmlDocDataCollect = new XmlDocument();
      // With XmlResolver set to null, the parser does not resolve external references, such as a
      // DTD named in the message.
      xmlDocDataCollect.XmlResolver = null;
      xmlDocDataCollect.LoadXml(messageData);
      // collRoot is the same element as DocumentElement when the root is named DataCollect. The
      // Adj1Point branch reads counts through collRoot, which is null for a root of any other
      // name, so the GetAttribute call there would throw.
      XmlElement collRoot = (XmlElement)xmlDocDataCollect.SelectSingleNode("DataCollect");
      string function = xmlDocDataCollect.DocumentElement.GetAttribute("Function");
      // A locked response only shows a message and applies no counts, so the method returns false;
      // mesTxt holds a dictionary key that is translated for display, and any function not listed
      // falls back to the first key.
      if (xmlDocDataCollect.DocumentElement.GetAttribute("IsLocked") == "true")
      {
        string mesTxt = "userC_sId_297";
        switch (function)
        {
          case "GetAdjustCountRateUncovered":
          case "GetAdjustCountRateCovered":
            mesTxt = "userC_sId_297";  //Please secure the radiation source and shut-down beam.Restart it after calibration
            break;
          case "GetBackGroundRadiation":
            mesTxt = "userC_sId_283";    //Please secure the radiation source before starting the measurement.
            break;
        }

        // The dialog title key is fixed; only the body text changes with mesTxt, and OK is the
        // only button offered.
        arg.Context.VvoFdtMessageBox(arg.Dictionary.Text("UserB_sId_230330_091547"), arg.Dictionary.Text(mesTxt), ZALVAREN.EddDtmSuite.Runtime.VvoMessageBox.VvoMessageBoxButtons.OK, ZALVAREN.EddDtmSuite.Runtime.VvoMessageBox.VvoMessageBoxIcon.Information, ZALVAREN.EddDtmSuite.Runtime.VvoMessageBox.VvoMessageBoxDefaultButton.Button1);  //Message       Operation timeout!   
      }
      else
      {
        // Each case parses CollectedCounts with double.Parse, which throws on an empty or
        // non-numeric attribute, so these cases require the message to carry numeric counts. A
        // function without a case writes nothing in this switch and leaves newValueSet false.
        switch (function)
        {
          case "GetAdjustCountRateUncovered":
            arg.Variables.GetVariable("PointLevel_Adjustment_Low").SetOfflineValue((double)double.Parse(xmlDocDataCollect.DocumentElement.GetAttribute("CollectedCounts")));
            newValueSet = true;
            break;
          case "GetAdjustCountRateCovered":
            arg.Variables.GetVariable("PointLevel_Adjustment_High").SetOfflineValue((double)double.Parse(xmlDocDataCollect.DocumentElement.GetAttribute("CollectedCounts")));
            newValueSet = true;
            break;
          case "GetBackGroundRadiation":
            arg.Variables.GetVariable("SigProc_BackgroundCounts_Value").SetOfflineValue((double)double.Parse(xmlDocDataCollect.DocumentElement.GetAttribute("CollectedCounts")));
            newValueSet = true;
            break;

          case "GetPulseRateDensityMassFlow":
            arg.Variables.GetVariable("PulseRateLocal").SetOfflineValue((double)double.Parse(xmlDocDataCollect.DocumentElement.GetAttribute("CollectedCounts")));
            newValueSet = true;
            break;
          case "GetPulseRateEmptyBelt":
            arg.Variables.GetVariable("BeltScale_ZeroAdjustmentCountrate_Value").SetOfflineValue((double)double.Parse(xmlDocDataCollect.DocumentElement.GetAttribute("CollectedCounts")));
            // The empty-belt case is the only one that also calls SetNewDate after storing the
            // counts.
            SetNewDate(arg);
            newValueSet = true;
            break;
          default:
            break;
        }

        // Unlike the switch above, each branch of this chain checks CollectedCounts for the empty
        // string before parsing, and only the first matching branch runs.
        if (xmlDocDataCollect.DocumentElement.GetAttribute("function") == "GetAdjustCountRateUncovered")
        {
          if (xmlDocDataCollect.DocumentElement.GetAttribute("CollectedCounts") != "")
          {
            arg.Variables.GetVariable("BackgroundRadiation").ValueDbl = double.Parse(xmlDocDataCollect.DocumentElement.GetAttribute("CollectedCounts"));
            arg.Variables.GetVariable("BackgroundRadiation").SetOfflineChanged();
            newValueSet = true;
          }
        }
        else if (xmlDocDataCollect.DocumentElement.GetAttribute("PageName") == "Standardization")
        {
          if (xmlDocDataCollect.DocumentElement.GetAttribute("CollectedCounts") != "")
          {
            arg.Variables.GetVariable("StandardizationPulseRate").ValueDbl = double.Parse(xmlDocDataCollect.DocumentElement.GetAttribute("CollectedCounts"));
            arg.Variables.GetVariable("StandardizationPulseRate").SetOfflineChanged();
            newValueSet = true;
          }
        }
        else if (xmlDocDataCollect.DocumentElement.GetAttribute("PageName") == "RealValueCorrectionWeighScale")
        {
          if (xmlDocDataCollect.DocumentElement.GetAttribute("CollectedCounts") != "")
          {
            arg.Variables.GetVariable("PulseRateLocal").ValueDbl = double.Parse(xmlDocDataCollect.DocumentElement.GetAttribute("CollectedCounts"));
            // PulseRateLocal is marked validModified by setting Status directly, not through
            // SetOfflineChanged as the other branches do. The GetPulseRateDensityMassFlow case
            // above may already have written the same variable from the same counts.
            arg.Variables.GetVariable("PulseRateLocal").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            newValueSet = true;
          }
        }
        else if (xmlDocDataCollect.DocumentElement.GetAttribute("PageName") == "Adj1Point")
        {
          if (xmlDocDataCollect.DocumentElement.GetAttribute("CollectedCounts") != "")
          {
            // Selection decides which of the two count-rate limits receives the value. Any other
            // Selection writes neither limit, yet newValueSet still becomes true, because it is
            // set outside this inner if.
            if (xmlDocDataCollect.DocumentElement.GetAttribute("Selection") == "min")
            {
              arg.Variables.GetVariable("PointLevelCountRateMin").ValueDbl = double.Parse(collRoot.GetAttribute("CollectedCounts"));
              arg.Variables.GetVariable("PointLevelCountRateMin").SetOfflineChanged();
            }
            else if (xmlDocDataCollect.DocumentElement.GetAttribute("Selection") == "max")
            {
              arg.Variables.GetVariable("PointLevelCountRateMax").ValueDbl = double.Parse(collRoot.GetAttribute("CollectedCounts"));
              arg.Variables.GetVariable("PointLevelCountRateMax").SetOfflineChanged();

            }
            newValueSet = true;
          }
        }

      }
      return newValueSet;
    }
    //------------------------------------------------------------------------
    [DtmFunction("xml-String für die Action-Function: Standardization aufbauen")]
    [UsedVariables("PulseRateLocal,DataCollect_Time_Value,Standardization_SetProcessValue_Value,StandardizationValue,StandardizationValue")]
    [UsedFunctions()]
    public string StandardizationCalculation(string function, InstanceVariables devData)
    {
      // Builds a <Standardization/> request for the SetProcessValue functions and clears the
      // modified flags of the variables involved. Any other function name returns the bare element
      // with no attributes and resets nothing. Unlike the other builders here, it reads directly
      // from devData rather than from a DtmMethodArgument.
      XmlDocument xmlDocStand = new XmlDocument();
      xmlDocStand.LoadXml("<Standardization/>");

      XmlElement collCal = (XmlElement)xmlDocStand.SelectSingleNode("Standardization");

      // The level variant sends only the pulse rate and the collection duration.
      if (function == "SetProcessValueLevel")
      {
        collCal.SetAttribute("PulseRate", devData.GetVariable("PulseRateLocal").ValueStr);
        collCal.SetAttribute("Duration", devData.GetVariable("DataCollect_Time_Value").ValueStr);


        // The reset comes after the values have been copied into the XML, so the returned string
        // still carries them while the variables no longer count as modified.
        devData.GetVariable("Standardization_SetProcessValue_Value").ResetModified();
        devData.GetVariable("PulseRateLocal").ResetModified();
      }
      else if (function == "SetProcessValueDensityMassFlow" || function == "SetProcessValueEmptyBelt")
      {
        // The density, mass-flow and empty-belt variants also send the entered
        // StandardizationValue as the Value attribute.
        collCal.SetAttribute("PulseRate", devData.GetVariable("PulseRateLocal").ValueStr);
        collCal.SetAttribute("Value", devData.GetVariable("StandardizationValue").ValueStr);
        collCal.SetAttribute("Duration", devData.GetVariable("DataCollect_Time_Value").ValueStr);


        // Clears the modified flags of both variables whose values were just sent, mirroring the
        // reset in the level branch.
        devData.GetVariable("StandardizationValue").ResetModified();
        devData.GetVariable("PulseRateLocal").ResetModified();
      }

      return xmlDocStand.InnerXml.ToString();
    }
  }
}
