/*
 * Implements device-specific overrides and validation callbacks for a partial class derived from
 * P3Functions: reset confirmation texts, range checks for entered values, the variable lists each
 * page must load, SIL checks, and the page branching and data exchange of a linearisation wizard.
 * Every callback receives a DtmMethodArgument and reads or writes instance variables by name
 * through arg.Variables, so the variables named in one method form state shared with the others.
 * Validation methods parse arg.ValueToCheck, set a variable status and, on failure, put a message
 * in arg.OutParameter. InitLinTabManager fills a LinTabManagerBar from the variables,
 * SaveLinTabManager writes such an object's results back, and GetLinAssistentFadingOutVol reads a
 * volume from one.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary // namespace
{
  using System;
  using System.IO;
  using System.Text;
  using System.Collections;
  using System.Xml;
  using System.Collections.Generic;
  using ZALVAREN.EddDtmSuite.Runtime.Variables;
  using ZALVAREN.EddDtmSuite.Runtime.Text;
  using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
  using ZALVAREN.EddDtmSuite;

  /// <summary>
  /// P3 EDD -Functions (CS)
  /// </summary>
  public partial class P3BarFunctions: P3Functions
  {
    // Erzeugen eines Reset-HinweisText anhand der codierten Reset-NummerP3.

    /// <summary>
    /// Text für Sicherheitsabfrage vor Reset
    /// </summary>
    [DtmFunction("Text für Sicherheitsabfrage vor Reset")]
    [UsedVariables("SubDeviceType")]
    [UsedFunctions("")]
    public override string ResetQuestionText(string resetInfo, InstanceVariables devData, TextProvider dictionary, ZALVAREN.EddDtmSuite.Runtime.DtmContext context)
    {
      // The reset description arrives as an XML fragment whose root element carries the reset
      // number in an "id" attribute; LoadXml throws on malformed XML and int.Parse throws on a
      // missing or non-integer attribute, so the caller receives an exception rather than a
      // fallback text.
      XmlDocument doc = new XmlDocument();
      doc.LoadXml(resetInfo);
      int nr = int.Parse(doc.DocumentElement.GetAttribute("id"));
      // Numbers above 4000 are shifted down by one before the switch, so an id of 5006 is matched
      // as 5005 and 5010 as 5009; ids 4000 and 4001 both end up as 4000.
      if (nr > 4000) // interne Nummer umrechnen
        nr--;
      string text = "";
      // Case labels that hold only comments stack onto the next label with statements: 4000, 5000,
      // 5005 and 5006 share one text, 5007 and 5008 share another, 5009 has its own, and every
      // other number gets the generic text.
      switch (nr)
      {
        case 4000:
          // RESET_DEVICE_RESET

        case 5000:
          // RESET_FACTORYRESET

        case 5005:
          // RESET_ADJUSTMENT_ZERO

        case 5006:
          // RESET_ADJUSTMENT_SPAN

          text = dictionary.Text("editorB_sId_130610_133213");
          break;
        case 5007:
          // RESET_SIMULATION_OFF

        case 5008:
          // RESET_LINEARIZATION_OFF

          text = dictionary.Text("editorA_sId_45");
          break;
        case 5009:
          // RESET_PIN
          text = dictionary.Text("editorB_sId_140206_094936");
          break;
        default:
          // alle andere Resets

          text = dictionary.Text("editorA_sId_243");
          break;
      }
      return text;
    }
    /// <summary>
    /// Validates a typed vessel height against the RangeMin and RangeMax properties of the
    /// LinarizationCurve_VesselHeight parameter, then sets the instance variable's status to loaded
    /// or invalid-modified and returns the outcome. The stored value itself is not written here.
    /// </summary>
    [DtmFunction("Überprüfung auf Grenzwerte für Behälterhöhe D")]
    [UsedVariables("LinarizationCurve_VesselHeight")]
    [UsedFunctions("")]
    public bool ValidationCheckLinarizationCurve_VesselHeight(DtmMethodArgument arg)
    {
      // The limits come from the parameter found in the argument's parameter list, not from the
      // instance variable, and are returned as strings that DoubleParse converts.
      Parameter param = arg.ParameterList.Items.GetItemByName("LinarizationCurve_VesselHeight");

      // nach Möglichkeit die Grenzen von dem entspr. Parameter holen
      // wenn keine vorh., dann mit Defaults weitermachen
      double rangeMin = DtmMethodsBase.DoubleParse((string)param.GetPropertyValue("RangeMin",
                                                                                  arg.Context,
                                                                                  arg.Variables,
                                                                                  arg.Dictionary,
                                                                                  string.Empty,
                                                                                  0,
                                                                                  "0.0"));
      double rangeMax = DtmMethodsBase.DoubleParse((string)param.GetPropertyValue("RangeMax",
                                                                                  arg.Context,
                                                                                  arg.Variables,
                                                                                  arg.Dictionary,
                                                                                  string.Empty,
                                                                                  0,
                                                                                  "1.0"));
      // check for <= 0.0
      if (rangeMin <= 0.0)
      {
        // Clamping the lower limit to 0.00001 rejects zero and negative heights whatever the
        // parameter allows. The error text formats this limit with "0.###", so a clamped minimum
        // appears as 0, e.g. "0...50" for a maximum of 50.
        rangeMin = 0.00001;
      }

      // store old value
      double dValueOld = arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
      // The stored value only initialises dValueOld; the parse below replaces it, and if parsing
      // fails the stored number is never range-checked.
      bool bValue = true;

      // convert value (with Exception)
      try
      {
        // DoubleParseWithException throws on text that is not a number; any exception is swallowed
        // and turned into a failed validation instead of propagating to the caller.
        dValueOld = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
      }
      catch
      {
        bValue = false;
      }

      // test for limits only
      if (bValue)
      {
        // Both limits are inclusive: with limits 0.00001...50, an entry of 50 passes and 50.001
        // fails.
        if (dValueOld < rangeMin || dValueOld > rangeMax)
        {
          bValue = false;
        }
      }

      // Ergebnis zurückmelden
      if (bValue)
      {
        // calculate only within the ValidationCheck, no SetOfflineChanged (because we are already called from there)
        arg.Variables.GetVariable("LinarizationCurve_VesselHeight").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
      }
      else
      {
        // A parse failure and an out-of-range entry both reach this branch and produce the same
        // range message in OutParameter, so the user sees the permitted interval in either case.
        arg.Variables.GetVariable("LinarizationCurve_VesselHeight").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
        // wenn es ein Limit-Fehler ist, dann Textparameter holen
        arg.OutParameter = arg.Dictionary.Text("editorA_sId_31", string.Format("{0:0.###}", rangeMin) + "..." + string.Format("{0:0.###}", rangeMax));
      }
      return bValue;
    }

    /// <summary>
    /// Überprüfung auf Grenzwerte für Zero, Anpassung des Span-Wertes/Grenzwerte
    /// </summary>
    [DtmFunction("Überprüfung auf Grenzwerte für Zero, Anpassung des Span-Wertes/Grenzwerte")]
    [UsedVariables("AdjustmentDataZeroSpan_ZeroPhysicalValue,AdjustmentZeroSpanLimitsMin_ZeroPhysicalValue,AdjustmentZeroSpanLimitsMax_ZeroPhysicalValue,ConfigAdjustment_SpanLimitation,AdjustmentZeroSpanLimitsMin_SpanPhysicalValue,AdjustmentZeroSpanLimitsMax_SpanPhysicalValue,SensorSystemMeasuringRange_LowerValue,SensorSystemMeasuringRange_UpperValue,DeviceUnits_PhysicalValueUnit")]
    [UsedFunctions("")]
    public bool ValidationCheckAdjustmentDataZeroSpan_ZeroPhysicalValue (DtmMethodArgument arg)
    {
      // Validates the zero value against its own min/max variables. Only when
      // ConfigAdjustment_SpanLimitation is 0 does an accepted zero also update its status and
      // recompute the two span-limit variables around it; otherwise the method just parses,
      // range-checks and returns.
      double dTmpZero = arg.Variables.GetVariable("AdjustmentDataZeroSpan_ZeroPhysicalValue").ValueDbl;

      double dLimitMinZero = arg.Variables.GetVariable("AdjustmentZeroSpanLimitsMin_ZeroPhysicalValue").ValueDbl;
      double dLimitMaxZero = arg.Variables.GetVariable("AdjustmentZeroSpanLimitsMax_ZeroPhysicalValue").ValueDbl;

     
      bool bValue = true;

      // calculate formula SpanLimitsMin ... with Status = Ok
      if (arg.Variables.GetVariable("ConfigAdjustment_SpanLimitation").ValueInt == 0)
      {
        #region fixed limitation

        

        try
        {
          dTmpZero = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
        }
        catch
        {
          bValue = false;
        }

        // test for limits only
        if (bValue)
        {
          // Limits are inclusive, as in the vessel height check; both come from instance variables
          // read before parsing.
          if (dTmpZero < dLimitMinZero || dTmpZero > dLimitMaxZero)
          {
            bValue = false;
          }
        }

        // calculate
        if (bValue)
        {
          // The two span-limit values read next are overwritten before use; only the sensor
          // measuring range and the selected unit feed the new limits.
          arg.Variables.GetVariable("AdjustmentDataZeroSpan_ZeroPhysicalValue").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
          // aktuell eingestellte Einheit
          double SensorEnd = arg.Variables.GetVariable("AdjustmentZeroSpanLimitsMin_SpanPhysicalValue").ValueDbl;
          double ZeroStart = arg.Variables.GetVariable("AdjustmentZeroSpanLimitsMax_SpanPhysicalValue").ValueDbl;
          double SensorStart = arg.Variables.GetVariable("SensorSystemMeasuringRange_LowerValue").ValueDbl;
          double SensorEnd1 = arg.Variables.GetVariable("SensorSystemMeasuringRange_UpperValue").ValueDbl;
          UnitList Units = new UnitList(arg.Context.TypeData.UnitTableSelection);
          // The measuring-range bounds are converted from unit code 7 to the HART unit that
          // GetHartUnit returns for the selected DeviceUnits_PhysicalValueUnit, so Range is
          // expressed in the currently selected unit.
          int MeasuringRangeUnit = 7;
          int CurrentlySelectedUnit = Units.GetHartUnit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);

          SensorStart = UnitConversionTable.ConvertUnit(SensorStart, MeasuringRangeUnit, CurrentlySelectedUnit, null);
          SensorEnd1 = UnitConversionTable.ConvertUnit(SensorEnd1, MeasuringRangeUnit, CurrentlySelectedUnit, null);

          double Range = SensorEnd1 - SensorStart;

          // The span window is centred on the accepted zero: ±2.4 times the measuring range when
          // IsDif or IsElDif reports true, otherwise ±1.2 times. Example: range 0...10 in the
          // current unit and zero 2 give limits -10...14, or -22...26 in the IsDif/IsElDif case.
          if (IsDif(arg) || IsElDif(arg))
          {
            SensorEnd = dTmpZero - 2.4 * Range;
            ZeroStart = dTmpZero + 2.4 * Range;
          }
          else
          {
            SensorEnd = dTmpZero - 1.2 * Range;
            ZeroStart = dTmpZero + 1.2 * Range;
          }
          
          InstanceVariable var;
          // The derived limits are written with SetOfflineChanged, so they are flagged as changed
          // offline, whereas the zero variable only gets its status set.
          var = arg.Variables.GetVariable("AdjustmentZeroSpanLimitsMin_SpanPhysicalValue");
          var.ValueDbl = SensorEnd;
          var.SetOfflineChanged();
          var = arg.Variables.GetVariable("AdjustmentZeroSpanLimitsMax_SpanPhysicalValue");
          var.ValueDbl = ZeroStart;
          var.SetOfflineChanged();
        }
        else
        {
          // Variable setzen
          arg.Variables.GetVariable("AdjustmentDataZeroSpan_ZeroPhysicalValue").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
          // wenn es ein Limit-Fehler ist, dann Textparameter holen
          arg.OutParameter = arg.Dictionary.Text("editorA_sId_31", string.Format ("{0:0.###}",dLimitMinZero) + "..." + string.Format ("{0:0.###}",dLimitMaxZero));
        }
        #endregion
      }
      else 
      {
        #region varied limitation

        // den Wert zwischen Unter- und Obergrenze überprüfen
        try
        {
          // In this branch the result is only returned: no status, no span recalculation and no
          // message in OutParameter.
          dTmpZero = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
        }
        catch
        {
          bValue = false;
        }

        // test for limits only
        if (bValue)
        {
          if (dTmpZero < dLimitMinZero || dTmpZero > dLimitMaxZero)
          {
            bValue = false;
          }
        }
        #endregion 
      }

      return bValue;
    }

    //------------------------------------

    /// <summary>
    /// Überprüfen, ob sich der maximale Skalierungswert noch im gültigen Bereich befindet
    /// </summary>
    [DtmFunction("Überprüfen, ob sich der maximale Skalierungswert noch im gültigen Bereich befindet")]
    [UsedVariables("Scaling_DecimalPlacesDisplay")]
    [UsedFunctions("")]
    public override bool ScalingMaxValidation(DtmMethodArgument arg)
    {
      // Lokale Variablen
      bool ScalingMax = false;

      // Checks that the entered scaling value fits into five digits at the configured number of
      // decimal places. The sign is dropped through Math.Abs, which lets ScalingMinValidation
      // reuse the same rule. DoubleParse is used here, not the throwing variant.
      double dValue = DtmMethodsBase.DoubleParse(arg.ValueToCheck);

      string valuePara = "Scaling_DecimalPlacesDisplay";
      // lese aktuelle Stelle hinter dem Komma

      int decPlExp = arg.Variables.GetVariable(valuePara).ValueInt;

      // Erzeugung des formatierten Wertes -> Entfernung des Punkts-> Zaehlen der Zeichen
      string value = DocumentationUtil.FormattedValue(Math.Abs(dValue), decPlExp);

      // Both '.' and ',' are removed, so the count does not depend on which decimal separator the
      // formatted text contains. Example: "123.45" becomes "12345" and passes with 5 digits;
      // "1234.50" becomes "123450" and fails with 6.
      value = value.Replace(".", "");
      value = value.Replace(",", "");

      // Pruefung der Laenge des Strings.
      if (value.Length <= 5)
      {
        // kein Fehler.
        ScalingMax = true;
        // OutParameter is cleared on success, so a message from an earlier failed check is not
        // carried over.
        arg.OutParameter = "";
      }
      else
      {
        // Fehler.
        // text erzeugen
        string test = new string('9', 5 - decPlExp) + "." + new string('9', decPlExp);

        arg.OutParameter = arg.Dictionary.Text ("2627", "-" + test + "..." + test);
      }

      return ScalingMax;
    }

    /// <summary>
    /// Bei Formatänderung überprüfen, ob die Werte sich noch im gültigen Bereich befinden
    /// </summary>
    [DtmFunction("Bei Formatänderung überprüfen, ob die Werte sich noch im gültigen Bereich befinden")]
    [UsedVariables("")]
    [UsedFunctions("ScalingMaxValidation")]
    public override bool ScalingMinValidation(DtmMethodArgument arg)
    {
      // Minimum and maximum share one check because the maximum check ignores the sign; a negative
      // minimum is judged by its magnitude.
      return this.ScalingMaxValidation(arg);
    }

    #region Dynamische Variablen
    /// <summary>
    /// alle dyn. Funktionen für die angegebene Seite verarbeiten.
    /// </summary>
    public override string[] DynVariablesListForPage(string pageId, DtmMethodArgument arg, bool simuActive, bool trendActive, Pages pages)
    {
      // Collects the dynamic variable names a page needs. First comes a page-specific set chosen
      // by pageId. Simulation names follow when simulation is active or the page is SimulationP3,
      // then trend names when trending is active. An unknown pageId adds nothing of its own, so
      // the result can be empty.
      ArrayList namesList = new ArrayList();

      switch (pageId)
      {
        case "MainView":
          namesList.Add ("NamurState");
          namesList.Add ("ZalvarenState");
          break;
        case "MesswertGruppe":
        case "DiagnoseGruppe":
        case "DiagnosisPeakIndicator":
          // for all windows no type-dependant selectable
          namesList.AddRange (DynVariablesListForPageGroup (pageId, arg, simuActive, trendActive, pages));
          break;
        case "MesswerteP3":
          // Measured-value pages list each block name followed by its item names; blocks without
          // items contribute only their own name.
          MvItemInfoList mList = MeasValueWindowList (arg);
          // loop over MeasValuesList, outer level are Groups 
          foreach (MvItemInfoList item in mList.Blocks)
          {
            namesList.Add (item.Name);
            // inner level, not for maingroup
            if (item.Items.Count > 0)
            {
              foreach (MvItemInfo singleItem1 in item.Items)
              {
                namesList.Add (singleItem1.Name);
              }
            }
          }
          break;
        // Dynamische Diagnose listen, deren Aufbau sich nach einem Parameter (DiagnosisWindowSettings) richtet.
        case "DiagnoseSensorP3":
          MvItemInfoList dList = DiagnosisWindowList (arg);
          // loop over DiagnosisList
          foreach (MvItemInfoList item in dList.Blocks)
          {
            namesList.Add (item.Name);
            // inner level, not for maingroup
            if (item.Items.Count > 0)
            {
              foreach (MvItemInfo singleItem1 in item.Items)
              {
                namesList.Add (singleItem1.Name);
              }
            }
            // Block PaOut1,2 und 3?
            if (item.Name == "PaOut1" || item.Name == "PaOut2" || item.Name == "PaOut3")
            {
              // Substring(5, 1) takes the sixth character, which is the trailing digit of
              // "PaOut1".."PaOut3", so "PaOut2" adds PA_FB2_Out_Status and the related PA_FB2
              // alarm names.
              string index = item.Name.Substring (5, 1); // die Zahl finden

              // PA.Output_Status
              namesList.Add (String.Format ("PA_FB{0}_Out_Status", index));

              namesList.Add (String.Format ("PA_FB{0}_HiHiAlm_AlarmState", index));
              namesList.Add (String.Format ("PA_FB{0}_HiAlm_AlarmState", index));
              namesList.Add (String.Format ("PA_FB{0}_LoAlm_AlarmState", index));
              namesList.Add (String.Format ("PA_FB{0}_LoLoAlm_AlarmState", index));

              namesList.Add(String.Format("PA_FB{0}_AlarmSummery_Current", index));
            }

            // Block FfOut1,2 und 3?
            if (item.Name == "FfOut1" || item.Name == "FfOut2" || item.Name == "FfOut3")
            {
              // The same digit extraction applies to the Ff blocks, which add only the output
              // status and alarm-sum names.
              string index = item.Name.Substring(5, 1); // die Zahl finden
              // FF.Output_Status
              namesList.Add(String.Format("FF_FB{0}_Out_Status", index));
              
              namesList.Add(String.Format("FF_FB{0}_AlarmSum_Current", index));
            }
          }
          break;

        // Trend Status als Gruppe
        case "DeviceTrendStatusP3":
        // Both trend page ids load the same five trend status variables, and DeviceMemory below
        // loads the identical set.
        case "DeviceTrend":

          // immer diese Trend Variablen werden benötigt
          namesList.Add ("TrendStatus_ActivationStatus");
          namesList.Add ("TrendStatus_MaxNumberRecordedDataSet");
          namesList.Add ("TrendStatus_NumberRecordedDataSet");
          namesList.Add ("TrendStatus_RecordFirstTime_s");
          namesList.Add ("TrendStatus_RecordLastTime_s");
          break;
        case "DeviceMemory":

          // immer diese Trend Variablen werden benötigt
          namesList.Add("TrendStatus_ActivationStatus");
          namesList.Add("TrendStatus_MaxNumberRecordedDataSet");
          namesList.Add("TrendStatus_NumberRecordedDataSet");
          namesList.Add("TrendStatus_RecordFirstTime_s");
          namesList.Add("TrendStatus_RecordLastTime_s");
          break;
        // SimulationP3 adds nothing inside the switch; its names come from the simulation step
        // after the switch, which runs for this page id even when simuActive is false.
        case "SimulationP3":
        break;

        // Gerätestatus neu
        case "ErrorOverviewP3":

          // folgende Variablen müssen für diese Seite auf dem DV liegen
          namesList.Add ("ParamModifStorageStatus_CurrentParameterModificationId");
          namesList.Add ("EventStorageStatus_CurrentEventId");
          break;

      }

      // Simulations-Aktive-Variablen zusätzlich
      // SimulationP3 generiert hier Simu Variablen (Aufruf über Bilder)
      if (simuActive || pageId  == "SimulationP3")
        namesList.AddRange (DynVariablesListForSimulation (arg));

      // Trend-Variablen zusätzlich
      if (trendActive)
      {
        // Trend items from MeasValueTrendList are added as a flat list; unlike the page lists, no
        // block names are added.
        MvItemInfoList tList = MeasValueTrendList (arg);
        // loop over List
        foreach (MvItemInfo temp in tList.Items)
        {
          namesList.Add (temp.Name);
        }
      }

      return (string[]) namesList.ToArray(typeof(string));
    } // DynVariablesListForPage

    /// <summary>
    /// Auflistung aller dynamischen Variablen, die für die Simulation zu laden sind.
    /// </summary>
    private string[] DynVariablesListForSimulation(DtmMethodArgument arg)
    {
      // Variablen Namen Liste aufbauen
      ArrayList namesList = new ArrayList();

      // Für Puls
      if (P3Functions.IsPuls(arg.Context.DeviceTypeId))
      {
        // Simulation names depend on the device type: when IsPuls reports true, the names from
        // SimulationValuesList plus percent and physical enable/value pairs are added; when IsFlex
        // reports true, the list plus separate Level and Interface pairs are added. A type for
        // which neither holds yields an empty array.
        SimulationItem[] simuList = SimulationValuesList(arg);
        // loop over List

        foreach (SimulationItem tempSim in simuList)
        {
          namesList.Add(tempSim.Name);
        }

        namesList.Add("SimulationPercent_Enable");
        namesList.Add("SimulationPercent_Value");
        namesList.Add("SimulationPhysical_Enable");
        namesList.Add("SimulationPhysical_Value");
      }

      // Für Flex
      if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
      {
        SimulationItem[] simuList = SimulationValuesList(arg);
        // loop over List

        foreach (SimulationItem tempSim in simuList)
        {
          namesList.Add(tempSim.Name);
        }


        // Bei Flex kommen 2 zusätzliche Simuvariablen hinzu
        namesList.Add("Level_SimulationLinPercent_Enable");
        namesList.Add("Level_SimulationLinPercent_Value");

        namesList.Add("Level_SimulationPercent_Enable");
        namesList.Add("Level_SimulationPercent_Value");
        namesList.Add("Level_SimulationPhysical_Enable");
        namesList.Add("Level_SimulationPhysical_Value");

        namesList.Add("Interface_SimulationLinPercent_Enable");
        namesList.Add("Interface_SimulationLinPercent_Value");

        namesList.Add("Interface_SimulationPercent_Enable");
        namesList.Add("Interface_SimulationPercent_Value");
        namesList.Add("Interface_SimulationPhysical_Enable");
        namesList.Add("Interface_SimulationPhysical_Value");
      }

      return (string[]) namesList.ToArray(typeof(string));
    }
    #endregion

    /// <summary>
    /// Defaultwert abhängig von der DeviceTypeId setzen
    /// </summary>
    [DtmFunction("Defaultwert abhängig von der DeviceTypeId setzen")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public string DefaultApprovalSil(DtmMethodArgument arg)
    {
      // Returns the SIL approval default as a string: "1" for the two listed DeviceTypeId values
      // and "0" for any other.
      string val = "0"; // Standard ist nein

      if (arg.Context.DeviceTypeId == "51181" || arg.Context.DeviceTypeId == "81181")
        val = "1";

      return val;
    }

    /// <summary>
    /// Loads the SIL verification labels from xml/SilLabels_BarG3.xml under arg.Context.DtmPath,
    /// deserialised as UTF-8 into a VerifyTexte object; the file is read again on every call.
    /// </summary>
    [DtmFunction("")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public override VerifyTexte GetSilText (DtmMethodArgument arg)
    {
      VerifyTexte verifyTexts = (VerifyTexte) GenericSerialization.ReadObjectFromXml (Path.Combine (arg.Context.DtmPath, Path.Combine ("xml", "SilLabels_BarG3.xml")),
                                                                                      Encoding.UTF8, 
                                                                                      typeof (VerifyTexte));
      return verifyTexts; 
    }

    /// <summary>
    /// Zur Kontrolle der SIL-Zulässigkeit bei  ParameterDownload müssen die OnlineParameter für 'FirmwareVersion,FirmwareVersionBoot' benutzt werden.
    /// </summary>
    [DtmFunction("Zur Kontrolle der SIL-Zulässigkeit bei  ParameterDownload müssen die OnlineParameter für 'FirmwareVersion,FirmwareVersionBoot' benutzt werden.")]
    [UsedVariables("SubDeviceType")]
    [UsedFunctions("IsHartDevice")]
    public override bool CheckSilVersion(DtmMethodArgument arg)
    {
      // SIL is offered only when all three conditions hold: the type data allows SIL approval, the
      // sub-device id reports a HART device, and the SubDeviceType string equals "51181". The same
      // string is read twice, once to build ZalvarenSubDeviceId and once for the direct
      // comparison.
      ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

      bool SilAvailable = false;

      // Für dieses Feature bzw. Registerblatt nur über den Einträg in der VGR entscheiden
      if (arg.Context.TypeData.ApprovalSil)
      {
        if (zalvarenSubDeviceId.IsHartDevice())
        {
          if (arg.Variables.GetVariable("SubDeviceType").ValueStr == "51181") // Bar G3 darf  mit SIL
            SilAvailable = true;
        }
      }

      return SilAvailable;
    }

    /// <summary>
    /// Prüft ob Bedingung für Download erfüllt ist: SIL DTM == SIL Device
    /// </summary>
    [DtmFunction("Prüft ob Bedingung für Download erfüllt ist: SIL DTM == SIL Device")]
    [UsedVariables("ApprovalSil")]
    [UsedFunctions("CheckSilVersion")]
    public override bool CheckSilDownload(DtmMethodArgument arg)
    {
      // A download is blocked only when CheckSilVersion is true and the device's online SIL flag
      // differs from the ApprovalSil variable; when CheckSilVersion is false the check passes
      // without comparing anything.
      bool bValue = true;

      #region SIL Prüfung
      if (CheckSilVersion(arg))
      {
        // ist beides gleich?
        if (arg.Context.OnlineInfo.SilDevice != arg.Variables.GetVariable("ApprovalSil").ValueInt)
        {
          bValue = false;
        }
      }
      #endregion

      return bValue;
    }

    /// <summary>
    /// Funktion die bestimmt, welche nächste Assistentenseite betreten wird.
    /// </summary>
    [DtmFunction("Funktion die bestimmt, welche nächste Assistentenseite betreten wird.")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public override bool LinAssistBranchAction(DtmMethodArgument arg)
    {
      // Judges one candidate transition: arg.WizardData.Name is the current wizard page,
      // arg.ValueToCheck names a candidate next page, and the result says whether that candidate
      // is taken. Any unlisted page or candidate yields false. LinAssistentMode values 0, 1 and 3
      // steer several of the branches below.
      bool result = false;

      // bei welcher AssisttentenSeite bin ich?
      switch (arg.WizardData.Name)
      {
        case "LinAssist_LinSelection":
          // From the selection page each candidate is tested on its own; the ImportTable candidate
          // is chosen by mode 3 and the TankTable candidate by mode 1.
          switch (arg.ValueToCheck)
          {
            case "LinAssistentMeasuredVariable":
              result = IsLinAssistMeasuredVariable(arg);
              break;
            case "LinAssist_Calc_VesselType":
              result = IsLinAssistCalculation(arg);
              break;
            case "LinAssist_Gauge_Mode":
              result = IsLinAssistGaugingLitres(arg);
              break;
            case "LinAssist_ImportTable":
              result = (arg.Variables.GetVariable("LinAssistentMode").ValueInt == 3);
              break;
            case "LinAssistentTankTable":
              result = (arg.Variables.GetVariable("LinAssistentMode").ValueInt == 1);
              break;
          }
          break;
        case "LinAssist_Calc_VesselType":
          switch (arg.ValueToCheck)
          {
            // One test decides both candidates, negated for VesselSize, so exactly one of Segment
            // and VesselSize is accepted.
            case "LinAssist_Calc_Segment":
              result = CheckNextPageLinAssistSegments(arg);
              break;
            case "LinAssist_Calc_VesselSize":
              result = !CheckNextPageLinAssistSegments(arg);
              break;
          }
          break;
        case "LinAssist_Calc_VesselSize":
          switch (arg.ValueToCheck)
          {
            case "LinAssist_Calc_UpperEnd":
              result = CheckNextPageLinAssistStLyTank(arg);
              break;
            case "LinAssist_Calc_Table":
              // The table candidate is accepted unconditionally after the vessel size page,
              // regardless of the upper-end check.
              result = true;
              break;
          }
          break;
        case "LinAssist_Calc_Table":
          switch (arg.ValueToCheck)
          {
            case "LinAssistentSocketCorrection":
              result = IsLinAssistCalculation(arg);
              break;
            case "LinAssist_Calc_HorizontalTankLevel":
              result = CheckNextPageLinAssistCalcHorizontalTankLevel(arg);
              break;
          }
          break;
        case "LinAssistentMeasuredVariable":
          switch (arg.ValueToCheck)
          {
            case "LinAssist_Gauge_Mode":
              result = IsLinAssistGaugingLitres(arg);
              break;
            case "LinAssist_Calc_VesselType":
              // Mode 0 leads on to the vessel-type calculation and any other mode to scaling, so
              // these two candidates are never both true.
              result = (arg.Variables.GetVariable("LinAssistentMode").ValueInt == 0);
              break;
            case "LinAssistentScaling":
              result = (arg.Variables.GetVariable("LinAssistentMode").ValueInt != 0);
              break;
          }
          break;
        case "LinAssist_Gauge_Mode":
          switch (arg.ValueToCheck)
          {
            case "LinAssist_Gauge_Table":
              // A LinAssist_Gauge_Mode value of 1 selects the gauging table and 0 selects scaling;
              // any other value makes both candidates false.
              result = (arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt == 1); // table lin
              break;
            case "LinAssistentScaling":
              result = (arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt == 0); // linear
              break;
          }
          break;
        case "LinAssistentScaling":
          switch (arg.ValueToCheck)
          {
            case "LinAssistentSocketCorrection":
              result = IsLinAssistGaugingLitres(arg);
              break;
            case "LinAssistentTankTable":
              result = (arg.Variables.GetVariable("LinAssistentMode").ValueInt == 1);
              break;
          }
          break;
        case "LinAssistentSocketCorrection":
          switch (arg.ValueToCheck)
          {
            case "LinAssist_Gauge_Table":
              result = IsLinAssistGaugingLitres(arg);
              break;
            case "LinAssistentFadingOutRange":
              // The fading-out range follows the socket correction page in mode 1 or whenever
              // IsLinAssistCalculation is true.
              result = (arg.Variables.GetVariable("LinAssistentMode").ValueInt == 1 || IsLinAssistCalculation(arg));
              break;
          }
          break;
      }
      return result;
    }

    /// <summary>
    /// Linearisierungsassistent Seite'Abgleicheinheit des Gerätes' anzeigen
    /// </summary>
    [DtmFunction("Linearisierungsassistent Seite'Abgleicheinheit des Gerätes' anzeigen")]
    [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
    [UsedFunctions("")]
    public override bool IsLinAssistMeasuredVariable(DtmMethodArgument arg)
    {
      // überprüfe auf Seite 'Abgleicheinheit' im Fall von Tankvolumenberechnung
      if (arg.Variables.GetVariable("LinAssistentMode").ValueInt == 3 || arg.Variables.GetVariable("LinAssistentMode").ValueInt == 1)
      {
        // Modes 3 and 1 skip the measured-variable page. In the other modes it is shown only for
        // active application 5, or for application 2 when IsDistanceUnit is false.
        return false;
      }
      else
      {
        // auch überprüfen, ob der Füllstand in Distanz gemessen wird (Ultrasonic, Radar, Magnetostrict)
        int nActiveApplication = arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
        if ((nActiveApplication == 2 && !IsDistanceUnit(arg)) || nActiveApplication == 5) // level
        {
          return true;  // Abgleich ist in Prozent und kann geändert werden
        }
        else return false; // Abgleich von einem Druckumformer ist immer auf Druck
      }
    }

    /// <summary>
    /// LinTabManager starten u. mit aktuellen Werten belegen
    /// </summary>
    [DtmFunction("LinTabManager starten u. mit aktuellen Werten belegen")]
    [UsedVariables("LinarizationCurve_SensorZeroToVesselTopDistance,LinarizationCurve_VesselHeight")]
    [UsedFunctions("GetParNameMinPhysicalValue,GetParNameMaxPhysicalValue,GetParNameMinPercentValue,GetParNameMaxPercentValue,GetParNameScalingUnit,GetParNameScalingFormat,GetParNameMinScale,GetParNameMaxScale,CalculateToScaledTank")]
    public override void InitLinTabManager(DtmMethodArgument arg, object ltmObject)
    {
      // cast object
      ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManagerBar ltm = (ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManagerBar)ltmObject;

      // berechne Prozentwerte der Kennlinien
      double val0 = 0.0;
      // val0 and val100 start at 0 and 100 and are passed by ref to NormalizePhysAdjTo100Percent.
      // It derives the values handed to the manager as AdjHeight0 and AdjHeight100 from the stored
      // physical and percent min/max.
      double val100 = 100.0;

      DtmMethodsBase.NormalizePhysAdjTo100Percent(arg.Variables.GetVariable(GetParNameMinPhysicalValue(arg)).ValueDbl, 
                                        arg.Variables.GetVariable(GetParNameMaxPhysicalValue(arg)).ValueDbl, 
                                        arg.Variables.GetVariable(GetParNameMinPercentValue()).ValueDbl, 
                                        arg.Variables.GetVariable(GetParNameMaxPercentValue()).ValueDbl, 
                                        ref val0, 
                                        ref val100);

      // allgemeine Werte setzen
      ltm.AdjHeight0 = (float)val0;
      ltm.AdjHeight100 = (float)val100;
      ltm.ScalingUnit = arg.Variables.GetVariable(GetParNameScalingUnit(arg)).ValueInt;
      ltm.ScalingFormat = arg.Variables.GetVariable(GetParNameScalingFormat(arg)).ValueInt;
      ltm.Scale0 = (float)arg.Variables.GetVariable(GetParNameMinScale(arg)).ValueDbl;
      ltm.Scale100 = (float)arg.Variables.GetVariable(GetParNameMaxScale(arg)).ValueDbl;

      ltm.SocketH = (float)arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
      ltm.VesselH = (float)arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
      // The scales are cast to float first and NaN is replaced by 0 afterwards, so an unset scale
      // never reaches CalculateToScaledTank as NaN.
      ltm.Scale0 = (float.IsNaN(ltm.Scale0) ? 0f : ltm.Scale0);
      ltm.Scale100 = (float.IsNaN(ltm.Scale100) ? 0f : ltm.Scale100);

      InstanceVariableArray lnCurveX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
      InstanceVariableArray lnCurveY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

      // fill arrays with points from the tables (with calculated percent values)
      for (int i = 0; i < lnCurveX.Variables.Count; i++)
      {
        // read pair of points and convert to float
        float px = (float)lnCurveX.Variables[i].ValueDbl;
        float py = (float)lnCurveY.Variables[i].ValueDbl;
        // Points are copied in index order into the manager's percent table, and the loop ends
        // after the first x that reaches 100. Example: with x values 0, 40, 100, 100, ... only
        // three points are passed, and CalculateToScaledTank then works on that table.
        ltm.InitPercentTablePoint(px, py, i);
        // always stop after the first MaxPercentValue, see FMP5x-1119 (compare carefully with implementation of function GetLinearizationTable)
        if (px >= 100.0f) break;
      }

      // bestimme die tankvolumenkurve
      ltm.CalculateToScaledTank();    
    }

    /// <summary>
    /// Speichern der ermittelten Werte aus dem LinTabManager
    /// </summary>
    [DtmFunction("Speichern der ermittelten Werte aus dem LinTabManager")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public override void SaveLinTabManager(DtmMethodArgument arg, object ltmObject)
    {
      // cast object
      ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManagerBar ltm = (ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManagerBar)ltmObject;

      // allgemeine Parameter übernehmen
      int df = FormatInfoDeviceUnit(arg);
      // Writes the manager's results back as offline values: adjustment heights, percent points
      // fixed at 0 and 100, scales, vessel geometry, scaling format and unit, then the
      // linearisation table and a curve marker chosen by LinAssistentMode. Heights pass through
      // GetFormatedValue and float.Parse, so they are stored at the precision given by
      // FormatInfoDeviceUnit.
      arg.Variables.GetVariable(GetParNameMinPhysicalValue(arg)).SetOfflineValue((double)float.Parse(GetFormatedValue(ltm.AdjHeight0, df)));
      arg.Variables.GetVariable(GetParNameMaxPhysicalValue(arg)).SetOfflineValue((double)float.Parse(GetFormatedValue(ltm.AdjHeight100, df)));
      arg.Variables.GetVariable(GetParNameMinPercentValue()).SetOfflineValue(0.0);
      arg.Variables.GetVariable(GetParNameMaxPercentValue()).SetOfflineValue(100.0);

      // The interface adjustment set is written only if the device has this variable and
      // IsInterfaceApp is true; it receives the same heights and the same 0/100 percent values as
      // the main set.
      if (arg.Variables.GetVariable("Interface_AdjustmentData_MaxPhysicalValue") != null)
      {
        if (IsInterfaceApp(arg) == true)
        {
          arg.Variables.GetVariable("Interface_AdjustmentData_MinPhysicalValue").SetOfflineValue((double)float.Parse(GetFormatedValue(ltm.AdjHeight0, df)));
          arg.Variables.GetVariable("Interface_AdjustmentData_MaxPhysicalValue").SetOfflineValue((double)float.Parse(GetFormatedValue(ltm.AdjHeight100, df)));
          arg.Variables.GetVariable("Interface_AdjustmentData_MinPercentValue").SetOfflineValue(0.0);
          arg.Variables.GetVariable("Interface_AdjustmentData_MaxPercentValue").SetOfflineValue(100.0);
        }
      }

      arg.Variables.GetVariable(GetParNameMinScale(arg)).SetOfflineValue(ltm.Scale0);
      arg.Variables.GetVariable(GetParNameMaxScale(arg)).SetOfflineValue(ltm.Scale100);
      arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance")
        .SetOfflineValue(ltm.SocketH);
      arg.Variables.GetVariable("LinarizationCurve_VesselHeight").SetOfflineValue(ltm.VesselH);
      arg.Variables.GetVariable(GetParNameScalingFormat(arg)).SetOfflineValue(ltm.ScalingFormat);
      arg.Variables.GetVariable(GetParNameScalingUnit(arg)).SetOfflineValue(ltm.ScalingUnit);

      // FMP51 129453: this is needed to update ScalingUnitGroupSel after calculation has finished
      if (IsHart(arg) || IsModbus(arg))
      {
        // For HART and Modbus the scaling unit group selection is refreshed after the new scaling
        // unit has been stored, which is why this call follows those SetOfflineValue calls.
        SetScalingUnitGroupSel_Level(arg);
      }

      // convert pt into new variable
      // never use arg.Variables.GetItemByIndex() because the index is sometimes unknown ( depends on actual state of the table)
      
      #region statische Kurvenmatrix

      InstanceVariableArray lnCurveX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
      InstanceVariableArray lnCurveY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

      for (int i = 0; i < lnCurveX.Variables.Count; i++)
      {
        InstanceVariable temp;

        // write x-value

        temp = lnCurveX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(lnCurveX.ID, i));

        // The table keeps its full length: index 0 is always 0, indices 1 to Pts.Count - 2 take
        // the manager's points, and every later index is 100. Example: 4 points and 32 entries
        // give 0, p1, p2, then 100 for indices 3 to 31, matching how InitLinTabManager stops at
        // the first x of 100.
        if (i < ltm.PercentTable.Pts.Count - 1)
          temp.ValueDbl = (double)((0 == i) ? 0.0f : ltm.PercentTable.Pts[i].X);
        else
          temp.ValueDbl = 100.0;

        temp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

        // write y-value
        temp = lnCurveY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(lnCurveY.ID, i));

        if (i < ltm.PercentTable.Pts.Count - 1)
          temp.ValueDbl = (double)((0 == i) ? 0.0f : ltm.PercentTable.Pts[i].Y);
        else
          temp.ValueDbl = 100.0;

        temp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
      }

      #endregion


      // Element values were written directly rather than through SetOfflineValue, and the arrays
      // themselves are marked loaded only after every element has been filled.
      lnCurveX.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
      lnCurveY.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

      string auxiliary = "";

      // The marker string stored in LinTabX.ValueStr records which kind of curve was produced;
      // mode 0 and any unlisted mode leave the existing ValueStr unchanged.
      switch (arg.Variables.GetVariable("LinAssistentMode").ValueInt)
      {
        case 0: // wenn Standard/Schweissnaht
          break;
        case 1: // wenn statische Tabelle
          auxiliary = "<OfflineCurve/>";
          lnCurveX.ValueStr = auxiliary;
          break;
        case 2: // wenn Importiert
          auxiliary = "<OnlineCurve/>";
          lnCurveX.ValueStr = auxiliary;
          break;
        case 3: // wenn über Prozent gemessen
          auxiliary = "<PercentCurve/>";
          lnCurveX.ValueStr = auxiliary;
          break;
      }
    }

    /// <summary>
    /// Gibt das ermittelte Volumen aus
    /// </summary>
    [DtmFunction("Gibt das ermittelte Volumen aus")]
    [UsedVariables("LinAssistentFadingOutVol")]
    [UsedFunctions("")]
    public override void GetLinAssistentFadingOutVol(DtmMethodArgument arg, object ltmObject, float heightMin)
    {
      // cast object
      ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManagerBar ltm = (ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManagerBar)ltmObject;
      
      // Shows the volume at heightMin in the fading-out field, with a decimal count derived from
      // the 100 % scale; the default is 3 decimals.
      int df = 3;

      // wg. der Volumenkorrektur muss die default Stelle angepasst werden
      UnitList Units = new UnitList(arg.Context.TypeData.UnitTableSelection);

      if (ltm.Scale100 > 0)
      {
        // The (int) cast truncates toward zero and the result is clamped at 0. Examples: 50 gives
        // log 1.70, then 1, so 2 decimals; 2500 gives 3, so 0 decimals; 0.5 gives -0.30, then 0,
        // so 3 decimals. A scale of 0 or below keeps 3.
        df = 3 - (int)Math.Log10(ltm.Scale100);
        if (df < 0)
          df = 0;
      }

      float Vol = ltm.GetVolume(heightMin);
      // The volume is stored as display text with the scaling unit's name appended, not as a
      // number, so it serves only as output.
      string volume = DocumentationUtil.FormattedValue((double)Vol, df);
      
      // Ergebnis in UI ausgeben
      arg.Variables.GetVariable("LinAssistentFadingOutVol").ValueStr = volume + " " + Units.Unit(ltm.ScalingUnit);
    }
  }
}
