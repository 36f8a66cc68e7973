using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
  /// <summary>
  /// Sämtliche Methoden zu den allgemeinen PlicsMethoden für ProTrac
  /// </summary>
  public partial class ProTracFunctions : PlicsMethods
  {
    /// <summary>
    /// ProTrac-Versionen werden zu Gruppen zusammengefasst denen bestimmten Funktionen zugeordnet sind	<para/>
    /// siehe GetSoftwareVersionFromVersionInfo
    /// </summary>
    /// <param name="versionGroup">Nummer der zugehörigen Versionsgruppe</param>
    /// <returns></returns>
    [DtmFunctionAttribute("ProTrac-Versionen werden zu Gruppen zusammengefasst denen bestimmten Funktionen zugeordnet sind")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public DeviceVersionInfo ProTracVersions(string versionGroup)
    {
      switch (versionGroup)
      {
        // Groups must stay in ascending version order, because callers compare the device version
        // against these limits.
        case "A": return new DeviceVersionInfo(1000101);
        case "B": return new DeviceVersionInfo(1020000);
        case "C": return new DeviceVersionInfo(1030000);
        case "D": return new DeviceVersionInfo(1040000);
        case "E": return new DeviceVersionInfo(1040003);
        case "F": return new DeviceVersionInfo(1040100);
        case "G": return new DeviceVersionInfo(1060004);
        case "H": return new DeviceVersionInfo(1080000);
        case "I": return new DeviceVersionInfo(1080007);
        case "J": return new DeviceVersionInfo(2000000);
        case "K": return new DeviceVersionInfo(2010000);
        case "L": return new DeviceVersionInfo(3000000);
        // An unknown version group falls back to 1000000, which sorts below group A.
        default: return new DeviceVersionInfo(1000000);
      }
    }
    /// <summary>
    /// die Anzeige einer Spalte in der Kalibriertabelle aktivieren/deaktivieren
    /// </summary>
    /// <returns>Ergebnis true/false</returns>
    /// <param name="arg">Method argument</param>
    [DtmFunctionAttribute("")]
    [UsedVariables("InpProcessSpeed,WeighCalibrationMode")]
    [UsedFunctions("")]
    public bool ProcessSpeedColVisible(DtmMethodArgument arg)
    {
      // Process speed sources 0 and 3 use the constant speed, so there is no per-point speed
      // column; other source values also leave the column hidden.
      bool tmpValue = false;
      switch (arg.Variables.GetVariable("InpProcessSpeed").ValueInt)
      {
        case 0:
        case 3:
          tmpValue = false;
          break;
        case 1:
        case 2:
          tmpValue = true;
          break;
      }
      // In calibration mode 1 the speed column stays hidden whatever the speed source is.
      if (arg.Variables.GetVariable("WeighCalibrationMode").ValueInt == 1)
        tmpValue = false;

      return tmpValue;
    }
    /// <summary>
    /// die Anzeige einer Spalte in der Kalibriertabelle aktivieren/deaktivieren
    /// </summary>
    /// <returns>Ergebnis true/false</returns>
    /// <param name="arg">Method argument</param>
    [DtmFunctionAttribute("")]
    [UsedVariables("ApplicationTypeSel,WeighCalibrationMode")]
    [UsedFunctions("WeighAdjustUnitMassFlow")]
    public bool PeriodColVisible(DtmMethodArgument arg)
    {
      bool tmpValue = false;
      // Application types 5 and 10 are the only ones with this column; it shows only when the
      // adjustment unit is a mass flow and the calibration mode is 0. PeriodColVisible and
      // WeightColVisible use the same rule.
      if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 5 || arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 10)
      {
        if (WeighAdjustUnitMassFlow(arg))
        {
          if (arg.Variables.GetVariable("WeighCalibrationMode").ValueInt == 0)
            tmpValue = true;
        }
      }
      return tmpValue;
    }
    /// <summary>
    /// die Anzeige einer Spalte in der Kalibriertabelle aktivieren/deaktivieren
    /// </summary>
    /// <returns>Ergebnis true/false</returns>
    /// <param name="arg">Method argument</param>
    [DtmFunctionAttribute("")]
    [UsedVariables("ApplicationTypeSel,WeighCalibrationMode")]
    [UsedFunctions("WeighAdjustUnitMassFlow")]
    public bool WeightColVisible(DtmMethodArgument arg)
    {
      bool tmpValue = false;
      if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 5 || arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 10)
      {
        if (WeighAdjustUnitMassFlow(arg))
        {
          if (arg.Variables.GetVariable("WeighCalibrationMode").ValueInt == 0)
            tmpValue = true;
        }
      }
      return tmpValue;
    }
    /// <summary>
    /// die Anzeige einer Spalte in der Kalibriertabelle aktivieren/deaktivieren
    /// </summary>
    /// <returns>Ergebnis true/false</returns>
    /// <param name="arg">Method argument</param>
    [DtmFunctionAttribute("")]
    [UsedVariables("ApplicationTypeSel,WeighCalibrationMode")]
    [UsedFunctions("WeighAdjustUnitMassFlow")]
    public bool MassColVisible(DtmMethodArgument arg)
    {
      bool tmpValue = false;
      if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 5 || arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 10)
      {
        if (WeighAdjustUnitMassFlow(arg))
        {
          // The mass column is the counterpart of the period and weight columns: same application
          // types and mass flow unit, but calibration mode 1.
          if (arg.Variables.GetVariable("WeighCalibrationMode").ValueInt == 1)
            tmpValue = true;
        }
      }
      return tmpValue;
    }
    /// <summary>
    /// Darstellungsart für Schüttung/Masse
    /// </summary>
    [DtmFunctionAttribute("")]
    [UsedVariables("WeighAdjustUnit")]
    [UsedFunctions("")]
    public bool WeighAdjustUnitMassFlow(DtmMethodArgument arg)
    {
      bool result = true;

      // Units 247 (kg/m) and 248 (kg/m2) describe a bulk layer, not a mass flow; every other unit
      // code counts as a mass flow.
      switch (arg.Variables.GetVariable("WeighAdjustUnit").ValueInt)
      {
        case 247: //kg/m
        case 248: //kg/m2
          result = false;
          break;
        default:
          result = true;
          break;
      }
      return result;
    }
    /// <summary>
    /// Umrechnung der Masse zu @kg/m / @kg/m2
    /// </summary>
    /// <param name="weightUnit"></param>
    /// <returns></returns>
    [DtmFunctionAttribute("")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public int MassLayerUnit(int weightUnit)
    {
      int result = 248; //@kg/m2	

      // Weight codes 63, 64 and 65 map to the per-length layer unit 247; every other code falls
      // back to 248.
      switch (weightUnit)
      {
        case 63:
        case 64:
        case 65:
          result = 247; //@kg/m
          break;
        default:
          result = 248; //@kg/m2
          break;
      }

      return result;
    }
    /// <summary>
    /// Ermittelt die maximale Prozessgeschwindigkeit
    /// </summary>
    /// <returns>Max Geschwindigkeit</returns>
    /// <param name="arg">Method argument</param>
    [DtmFunctionAttribute("")]
    [UsedVariables("InpProcessSpeed,ProcessSpeedPvConst,ProcessSpeedPvMax")]
    [UsedFunctions("")]
    public double ProcessSpeedMax(DtmMethodArgument arg)
    {
      double tmpValue = 0;
      // For a speed source outside 0 to 3 the result stays 0.
      switch (arg.Variables.GetVariable("InpProcessSpeed").ValueInt)
      {
        case 0:
          tmpValue = arg.Variables.GetVariable("ProcessSpeedPvConst").ValueDbl;
          break;
        case 3:
          tmpValue = arg.Variables.GetVariable("ProcessSpeedPvConst").ValueDbl;
          break;
        case 1:
          tmpValue = arg.Variables.GetVariable("ProcessSpeedPvMax").ValueDbl;
          break;
        case 2:
          tmpValue = arg.Variables.GetVariable("ProcessSpeedPvMax").ValueDbl;
          break;
      }
      return tmpValue;
    }
    /// <summary>
    /// Berechnet den Zwischenwert (Durchfluss) für die Onlineanzeige
    /// </summary>
    /// <returns>tmpValue</returns>
    /// <param name="arg">Method argument</param>
    /// <param name="weightVal">Eingangswert Schüttung im aktuellen Kalibrierungsgewichteinheit</param>
    /// <param name="periodVal">Aktueller Wert für Kalibrier Messperiode</param>
    /// <param name="speed">Eingangswert Prozessgeschwindigkeit</param>
    [DtmFunctionAttribute("")]
    [UsedVariables("WeighCalibrationUnit,ProcessSpeedUnit,WeighCalibrationMode,WeighAdjustUnit")]
    [UsedFunctions("WeighAdjustUnitMassFlow")]
    public double GetCalcWeighFlow(DtmMethodArgument arg, double weightVal, double periodVal, double speed)
    {
      UnitList ul = new UnitList(UnitList.Table.HART);
      // The weight is normalised to unit 61 and the speed to unit 21 before the arithmetic, so the
      // result does not depend on the units chosen in the UI.
      double tmpWeight = ul.ConvertUnit(weightVal, arg.Variables.GetVariable("WeighCalibrationUnit").ValueInt, 61);
      double tmpValue = 0;
      double tmpSpeed = ul.ConvertUnit(speed, arg.Variables.GetVariable("ProcessSpeedUnit").ValueInt, 21);

      if (arg.Variables.GetVariable("WeighCalibrationMode").ValueInt == 1) // Speed = ProcessSpeedPvConst / Prozessgeschwindigkeit#
      {
        tmpValue = tmpWeight * tmpSpeed;
      }
      else
      {
        // A period of 0 leaves the flow at 0 instead of dividing by zero.
        if (periodVal != 0)
          tmpValue = tmpWeight / periodVal;
      }
      // umrechnen in die Maßeinheit in der angegeben werden muss                                                       
      if (WeighAdjustUnitMassFlow(arg))
      {
        //Masse
      }
      else //Schüttung
      {
        // Here the speed is not checked against zero; a zero speed gives an infinite or NaN layer
        // value.
        tmpValue = tmpValue / tmpSpeed;
        tmpValue = ul.ConvertUnit(tmpValue, 248, arg.Variables.GetVariable("WeighAdjustUnit").ValueInt);
      }
      return tmpValue;
    }
    /// <summary>
    /// Berechnet den Massenstrom in Passung zum Systemvergleich: WaageAnzeige
    /// </summary>
    ///
    /// <param name="arg">Method argument</param>
    /// <param name="weight">Die Kalibriergewichte</param>
    /// <param name="period">Die aktuelle Messperiode</param>
    /// <param name="speed">aktuelle Fördergeschwindigkeit</param>
    [DtmFunctionAttribute("")]
    [UsedVariables("WeighCalibrationUnit,WeighCalibrationMode,WeighAdjustUnit")]
    [UsedFunctions("MassLayerUnit,WeighAdjustUnitMassFlow")]
    public double GetCalcWeighFlowNew(DtmMethodArgument arg, double weight, int weightUnit, double period, double speed, int speedUnit, double length, int lengthUnit, double mass)
    {
      UnitList ul = new UnitList(UnitList.Table.HART);
      double tmpWeight = ul.ConvertUnit(weight, weightUnit, 61);
      double tmpPeriode = period;
      double tmpSpeed = ul.ConvertUnit(speed, speedUnit, 21);
      double tmpLength = ul.ConvertUnit(length, lengthUnit, 45);

      // The layer value uses the calibration unit through MassLayerUnit, not the weightUnit
      // argument, so weight and layer value can be in different units.
      int layerUnit = MassLayerUnit(arg.Variables.GetVariable("WeighCalibrationUnit").ValueInt);
      double tmpMass = ul.ConvertUnit(mass, layerUnit, 248);

      double tmpValue = 0;
      if (WeighAdjustUnitMassFlow(arg))//Masse
      {
        if (arg.Variables.GetVariable("WeighCalibrationMode").ValueInt == 1) //Speed = ProcessSpeedPvConst / Prozessgeschwindigkeit#
        {
          tmpValue = tmpMass;
          // A layer value of 0 means none was entered, so weight divided by length is used
          // instead; e.g. 20 kg over 10 m gives 2 kg/m, and at 1.5 m/s that is 3 kg/s.
          if (tmpMass == 0)
          {
            tmpValue = tmpWeight / tmpLength;
          }
          tmpValue = tmpValue * tmpSpeed;     //(@kg/m) * Geschwindigkeit
        }
        else
        {
          if (tmpPeriode != 0)
            tmpValue = tmpWeight / tmpPeriode;
        }
        // The intermediate value is converted from unit 73 into the adjustment unit chosen for
        // display.
        tmpValue = ul.ConvertUnit(tmpValue, 73, arg.Variables.GetVariable("WeighAdjustUnit").ValueInt);
      }
      else                                //Durchlauf (Schüttung)
      {
        if (arg.Variables.GetVariable("WeighCalibrationMode").ValueInt == 1)    //Speed = ProcessSpeedPvConst / Prozessgeschwindigkeit#
        {
          tmpValue = tmpWeight / tmpLength;   //kg/@m  
        }
        else
        {
          if (tmpPeriode != 0)
            tmpValue = tmpWeight / tmpPeriode;
          // In period mode the bulk layer is the mass rate divided by speed; e.g. 30 kg over 10 s
          // at 2 m/s gives 1.5.
          tmpValue = tmpValue / tmpSpeed;
        }
        tmpValue = ul.ConvertUnit(tmpValue, 248, arg.Variables.GetVariable("WeighAdjustUnit").ValueInt);
      }
      return tmpValue;
    }
    /// <summary>
    /// Ändert sich die Geschwindigkeit, dann ändert sich der Massenfluss
    /// </summary>
    /// <param name="arg">Method argument</param>
    [DtmFunctionAttribute("Ändert sich die Geschwindigkeit, dann ändert sich der Massenfluss")]
    [UsedVariables("WeighCalibrationPoints,InpProcessSpeed,WeighCalibrationMode,WeighCalibrationPointSpeed,WeighCalibrationPointMass,WeighCalibrationPointFlow,ProcessSpeedPvConst,ProcessSpeedUnit,WeighCalibrationUnit,WeighAdjustUnit")]
    [UsedFunctions("WeighAdjustUnitMassFlow,MassLayerUnit")]
    public bool ProcessSpeedChanged(DtmMethodArgument arg)
    {
      bool result = true;
      UnitList ul = new UnitList(UnitList.Table.HART);
      int tmpCalibrateCnt = arg.Variables.GetVariable("WeighCalibrationPoints").ValueInt;
      if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt == 1 ||
        arg.Variables.GetVariable("InpProcessSpeed").ValueInt == 2)
      {
        // With a variable speed source the stored flows are not recalculated; true is still
        // returned so the caller handles the variable.
        return result; //nichts berechnen, wenn die Speed variabel ist
      }

      if (WeighAdjustUnitMassFlow(arg))                //Masse
      {
        if (arg.Variables.GetVariable("WeighCalibrationMode").ValueInt == 1) // Speed = ProcessSpeedPvConst / Prozessgeschwindigkeit
        {
          InstanceVariableArray tmpSpeedArray = arg.Variables.GetVariable("WeighCalibrationPointSpeed") as InstanceVariableArray;
          InstanceVariableArray tmpMassArray = arg.Variables.GetVariable("WeighCalibrationPointMass") as InstanceVariableArray;
          InstanceVariableArray tmpWeighFlowArray = arg.Variables.GetVariable("WeighCalibrationPointFlow") as InstanceVariableArray;

          // Only the first WeighCalibrationPoints entries are rewritten; entries beyond that count
          // keep their old values.
          for (int i = 0; i < tmpCalibrateCnt; i++)
          {
            // Geschwindigkeit = ProcessSpeedPvConst
            tmpSpeedArray.Variables[i].ValueDbl = arg.Variables.GetVariable("ProcessSpeedPvConst").ValueDbl;

            // Geschwindigkeit in m/s
            int speedUnit = arg.Variables.GetVariable("ProcessSpeedUnit").ValueInt;
            double speed = ul.ConvertUnit(tmpSpeedArray.Variables[i].ValueDbl, speedUnit, 21);

            //Schüttung in @kg/m2
            double tmpFlow = tmpMassArray.Variables[i].ValueDbl;
            int layerUnit = MassLayerUnit(arg.Variables.GetVariable("WeighCalibrationUnit").ValueInt);
            // Layer value times speed gives the flow; e.g. 4 in unit 248 at 0.5 m/s gives 2, which
            // is then converted from unit 73 into WeighAdjustUnit.
            double tmpLayerMass = ul.ConvertUnit(tmpFlow, layerUnit, 248);

            //Menge in kg/m
            double tmpMethodVal = tmpLayerMass * speed;   //Berechung: @kg/m2 * m/s 

            // Menge in der Einheit WeighAdjustUnit
            tmpWeighFlowArray.Variables[i].ValueDbl = ul.ConvertUnit(tmpMethodVal, 73, arg.Variables.GetVariable("WeighAdjustUnit").ValueInt);
          }
          // Both recalculated arrays are marked offline-writeable so the new values count as
          // edited and are written to the device.
          tmpWeighFlowArray.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
          tmpSpeedArray.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
        }
      }
      return true;   //die Variable muss bearbeitet werden!
    }
    #region public override string ResetQuestionText(string resetInfo, InstanceVariables devData, TextProvider dictionary, DtmContext context)
    /// <summary>
    /// Liefert den Text zur Reset-Abfrage
    /// </summary>
    public override string ResetQuestionText(string resetInfo, InstanceVariables devData, TextProvider dictionary, DtmContext context)
    {
      XmlDocument xmlResetInfo = new XmlDocument();
      // Setting the resolver to null stops LoadXml from fetching external DTDs or entities named
      // in the reset XML.
      xmlResetInfo.XmlResolver = null;
      xmlResetInfo.LoadXml(resetInfo);
      // int.Parse throws if the id attribute is missing or not a number; an unknown id returns an
      // empty text.
      int id = int.Parse(xmlResetInfo.DocumentElement.GetAttribute("id"));
      string returnText = "";
      switch (id)
      {
        case 1:
          returnText = dictionary.Text("devA_sId_186");
          break;
        case 7:
          returnText = dictionary.Text("devA_sId_187");
          break;
        case 15:
          returnText = dictionary.Text("devA_sId_344");
          break;
        case 500:
          returnText = dictionary.Text("devA_sId_115");
          break;
        case 6:
          returnText = dictionary.Text("180");
          break;
        case 24:
          returnText = dictionary.Text("devA_sId_658");
          break;
        case 22:
          returnText = dictionary.Text("devA_sId_188");
          break;
        case 100:
          returnText = dictionary.Text("devB_sId_243");
          break;
      }
      return returnText;
    }
    #endregion
    #region public override void CopyDynamicValuesToInstanceData(DtmMethodArgument arg, XmlElement xeDynamicValues)
    /// <summary>
    /// Kopiert die dynamischen Werte (Messwerte, ..) vom OnlineDaten-ParameterSet nach InstanceData
    /// </summary>
    public override void CopyDynamicValuesToInstanceData(DtmMethodArgument arg, XmlElement xeDynamicValues)
    {
      // The cast in foreach throws if a child node is not an element, such as a comment or a text
      // node.
      foreach (XmlElement xeVariable in xeDynamicValues.ChildNodes) //alle Variablen aus den Dynamischen Werten durchlaufen
      {
        string varName = xeVariable.GetAttribute("name");
        InstanceVariable var = arg.Variables.GetVariable(varName);
        if (var != null) //wenn es diese Gerätevariable gibt ...
        {
          Parameter param = arg.ParameterList.Items.GetItemByName(varName);
          if (param != null) //wenn es diesen Parameter gibt
          {
            if ((bool)param.GetPropertyValue("Dynamic", false)) //wenn der Parameter dynamisch geladen wird
            {
              var.ValueStr = xeVariable.GetAttribute("valueStr");
              // Time values the device flags with utcTime="1" are passed through SetLocalTimeToUTC
              // before they are stored.
              if (xeVariable.GetAttribute("utcTime") == "1")
              {
                var.ValueStr = SetLocalTimeToUTC(xeVariable.GetAttribute("valueStr"));
              }
              // Status "3" makes the value read-only offline; every other status marks it online.
              switch (xeVariable.GetAttribute("status"))
              {
                case "3":
                  var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                  break;
                default:
                  var.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                  break;
              }
            }
          }
        }
      }
    }
    #endregion
    #region Converteres
    /// <summary>
    /// Ändert die Zeit von lokaler Zeit --> UTC
    /// </summary>
    /// <param name="localTime">lokale Zeit Info</param>
    /// <returns>UTC</returns>
    [DtmFunctionAttribute("Ändert die Zeit von lokaler Zeit --> UTC")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public string SetLocalTimeToUTC(string localTime)
    {
      byte[] hv = ByteArray.HexToBytes(localTime);

      DateTime dt;
      try
      {
        // The six bytes are year offset from 2000, month, day, hour, minute, second; an
        // out-of-range byte makes the DateTime constructor throw, and the catch returns the input
        // unchanged.
        dt = new DateTime(2000 + hv[0], hv[1], hv[2], hv[3], hv[4], hv[5]);
        // The device time has DateTimeKind.Unspecified, so ToUniversalTime treats it as local time
        // of this PC and shifts it by the PC's current offset.
        dt = dt.ToUniversalTime();
      }
      catch
      {
        return localTime; //nicht wandeln bei einem Fehler
      }
      // The year is written back as an offset from 2000, so only years 2000 to 2255 fit in the
      // byte; hv keeps its original length, so any bytes after the sixth pass through unchanged.
      hv[0] = (byte)(dt.Year - 2000);
      hv[1] = (byte)(dt.Month);
      hv[2] = (byte)(dt.Day);
      hv[3] = (byte)(dt.Hour);
      hv[4] = (byte)(dt.Minute);
      hv[5] = (byte)(dt.Second);
      return ByteArray.BytesToHex(hv);
    }

    /// <summary>
    /// Ändert die Zeit von UTC --> lokaler Zeit
    /// </summary>
    /// <param name="totalSecondsUtc">total seconds UTC</param>
    /// <returns>lokale Zeit</returns>
    [DtmFunctionAttribute("Ändert die Zeit von UTC --> lokaler Zeit")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public long SetUTCtoLocalTime(long totalSecondsUtc)
    {
      // The epoch DateTime has Kind Unspecified, so ToLocalTime on the sum treats it as UTC; the
      // result is local seconds since 1970, e.g. 3600 UTC with a +1 h offset gives 7200.
      DateTime dt = (new DateTime(1970, 1, 1, 0, 0, 0)).AddSeconds(totalSecondsUtc);
      dt = dt.ToLocalTime();
      TimeSpan span = (dt.Subtract(new DateTime(1970, 1, 1, 0, 0, 0)));
      long totalSeconds = (long)span.TotalSeconds;
      return totalSeconds;
    }

    /// <summary>
    /// NullRate Datum für die Anzeige
    /// </summary>
    [DtmFunctionAttribute("NullRate Datum für die Anzeige")]
    [UsedVariables("WeighCalibrationNullRateDate,WeighCalibrationNullRateDateStr")]
    [UsedFunctions("")]
    public bool PostReadWeighCalibrationNullRateDate(DtmMethodArgument arg)
    {
      byte[] hv = ByteArray.HexToBytes(arg.Variables.GetVariable("WeighCalibrationNullRateDate").ValueStr);
      try
      {
        DateTime dt = new DateTime(2000 + hv[0], hv[1], hv[2], hv[3], hv[4], hv[5]);
        // The display variable receives an OLE Automation date as a double; an unreadable or
        // too-short hex string makes the catch store 0 instead.
        arg.Variables.GetVariable("WeighCalibrationNullRateDateStr").ValueDbl = dt.ToOADate();
      }
      catch
      {
        arg.Variables.GetVariable("WeighCalibrationNullRateDateStr").ValueDbl = 0;
      }
      return true;
    }
    /// <summary>
    /// Rechnet auf die Uhrzeit des Sensors die aktuelle Zeitdifferenz relativ zur Laptopzeit
    /// </summary>
    public string SetTimeAddActualTimeDifference(string deviceTime, double actualTimeDifference)
    {
      if (deviceTime != "")
      {
        byte[] hv = ByteArray.HexToBytes(deviceTime);
        // Only a value of exactly six bytes is shifted; an empty string, or one of any other
        // length, is returned unchanged.
        if (hv.Length == 6)
        {
          DateTime dt;
          DateTime dt2;
          try
          {
            dt = new DateTime(2000 + hv[0], hv[1], hv[2], hv[3], hv[4], hv[5]);
            // The difference is in seconds and may be negative; if the shift leaves DateTime
            // range, AddSeconds throws and the original device time is returned.
            dt2 = dt.AddSeconds(actualTimeDifference);
          }
          catch
          {
            return deviceTime; //nicht verändern, da beim Wandlen ein Fehler ist
          }
          hv[0] = (byte)(dt2.Year - 2000);
          hv[1] = (byte)(dt2.Month);
          hv[2] = (byte)(dt2.Day);
          hv[3] = (byte)(dt2.Hour);
          hv[4] = (byte)(dt2.Minute);
          hv[5] = (byte)(dt2.Second);
          return ByteArray.BytesToHex(hv);
        }
      }
      //unverändert zurückgeben
      return deviceTime;
    }
    #endregion
    #region Schlepper
    /// <summary>
    /// Schleppzeiger Datum für die Anzeige
    /// </summary>
    /// <param name="TimeVal">Time Val</param>
    [DtmFunctionAttribute("Schleppzeiger Datum für die Anzeige")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public string PeakValTimeStr(string TimeVal)
    {
      string result = "---";
      byte[] hv = ByteArray.HexToBytes(TimeVal);
      try
      {
        // The peak value time is read as a UTC-style stamp and shown in local time; any conversion
        // failure shows "---".
        DateTime dt = new DateTime(2000 + hv[0], hv[1], hv[2], hv[3], hv[4], hv[5]).ToLocalTime();
        result = dt.ToString();
      }
      catch
      {
        result = "---";
      }
      return result;
    }
    /// <summary>
    /// Erzeugt ein DateTime-Value aus einer Schlepper-Zeit
    /// </summary>
    /// <param name="timeVal">Schlepper-Zeit</param>
    /// <returns></returns>
    public static DateTime? GetDateTimeFromPeakValTime(string timeVal)
    {
      // Returns null for an unreadable or invalid time and does not convert to local time, unlike
      // PeakValTimeStr.
      DateTime? dt = null;
      try
      {
        // DateTime-Value aus Schlepper-Zeit folgenden Format erzeugen:
        // 14323B0F0FA4	YY	MM	DD	HH	min	sec

        byte[] hv = ByteArray.HexToBytes(timeVal);
        dt = new DateTime(2000 + hv[0], hv[1], hv[2], hv[3], hv[4], hv[5]);
      }
      catch
      {
        // Bei Fehlern: null returnen
      }

      return dt;
    }
    /// <summary>
    /// Schleppzeiger Datum 'PeakMeasValMinTime' für die Anzeige
    /// </summary>
    [DtmFunctionAttribute("Schleppzeiger Datum 'PeakMeasValMinTime' für die Anzeige")]
    [UsedVariables("PeakMeasValMinTime")]
    [UsedFunctions("PeakValTimeStr")]
    public string PeakMeasValMinTimeValueFunction(DtmMethodArgument arg)
    {
      string value = arg.Variables.GetVariable("PeakMeasValMinTime").ValueStr;
      return PeakValTimeStr(value);
    }

    /// <summary>
    /// Schleppzeiger Datum 'PeakMeasValMaxTime' für die Anzeige
    /// </summary>
    [DtmFunctionAttribute("Schleppzeiger Datum 'PeakMeasValMaxTime' für die Anzeige")]
    [UsedVariables("PeakMeasValMaxTime")]
    [UsedFunctions("PeakValTimeStr")]
    public string PeakMeasValMaxTimeValueFunction(DtmMethodArgument arg)
    {
      string value = arg.Variables.GetVariable("PeakMeasValMaxTime").ValueStr;
      return PeakValTimeStr(value);
    }

    /// <summary>
    /// Schleppzeiger Datum 'PeakTempValMinTime' für die Anzeige
    /// </summary>
    [DtmFunctionAttribute("Schleppzeiger Datum 'PeakTempValMinTime' für die Anzeige")]
    [UsedVariables("PeakTempValMinTime")]
    [UsedFunctions("PeakValTimeStr")]
    public string PeakTempValMinTimeValueFunction(DtmMethodArgument arg)
    {
      string value = arg.Variables.GetVariable("PeakTempValMinTime").ValueStr;
      return PeakValTimeStr(value);
    }
    /// <summary>
    /// Schleppzeiger Datum 'PeakTempValMaxTime' für die Anzeige
    /// </summary>
    [DtmFunctionAttribute("Schleppzeiger Datum 'PeakTempValMaxTime' für die Anzeige")]
    [UsedVariables("PeakTempValMaxTime")]
    [UsedFunctions("PeakValTimeStr")]
    public string PeakTempValMaxTimeValueFunction(DtmMethodArgument arg)
    {
      string value = arg.Variables.GetVariable("PeakTempValMaxTime").ValueStr;
      return PeakValTimeStr(value);
    }
    #endregion
    #region Standardization
    /// <summary>
    /// xml-String für die Action-Function: Standardization aufbauen
    /// </summary>
    /// <param name="function">Action-Function</param>
    /// <param name="devData">Device-Data</param>
    [DtmFunctionAttribute("xml-String für die Action-Function: Standardization aufbauen")]
    [UsedVariables("StandardizationPulseRate,StandardizationValue")]
    [UsedFunctions("")]
    public string StandardizationCalculation(string function, InstanceVariables devData)
    {
      XmlDocument doc = new XmlDocument();
      doc.LoadXml("<Standardization/>");
      XmlElement xe = (XmlElement)doc.SelectSingleNode("Standardization");

      if (function == "Standardization")
      {
        xe.SetAttribute("PulseRate", devData.GetVariable("StandardizationPulseRate").ValueStr);
        xe.SetAttribute("Value", devData.GetVariable("StandardizationValue").ValueStr);
        // DataCollectTime is read here although it is not listed in UsedVariables.
        xe.SetAttribute("Duration", devData.GetVariable("DataCollectTime").ValueStr);

        // gesetzten XML-Wert zurücksetzen für den erneuten Gebrauch der Funktion "Dichtejustierung neu konfigurieren"
        devData.GetVariable("StandardizationValue").ResetModified();
        // Clearing the modified flags lets "Dichtejustierung neu konfigurieren" be run again
        // without these values counting as changed.
        devData.GetVariable("StandardizationPulseRate").ResetModified();
      }
      else if (function == "StandardizationWeighScale") // Abgleich Waage
      {
        xe.SetAttribute("PulseRate", devData.GetVariable("PulseRateLocal").ValueStr);

        //wird bei der Waage nicht verwendet, aber der ext. setAttribute mit value muss da sein, sonst gibt es einen Fehler
        xe.SetAttribute("Value", "0");

        xe.SetAttribute("Duration", devData.GetVariable("WeighCalibrationNullRateDuration").ValueStr);
      }

      return doc.InnerXml.ToString();
    }
    #endregion
    #region DataCollect
    /// <summary>
    /// XML-String für die Action-Function: DataCollect aufbauen...
    /// </summary>
    /// <returns>string - XML</returns>
    /// <param name="function">Action-Function</param>
    /// <param name="pgName">Name der Reaktions Seite</param>
    [DtmFunctionAttribute("xml-String für die Action-Function: DataCollect aufbauen")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public string DataCollect(string function, string pgName)
    {
      XmlDocument doc = new XmlDocument();
      doc.LoadXml("<DataCollect/>");
      XmlElement xe = (XmlElement)doc.SelectSingleNode("DataCollect");
      xe.SetAttribute("PageName", pgName);

      if (function == "DataCollectCountRateMin")
        xe.SetAttribute("Selection", "min");
      else if (function == "DataCollectCountRateMax")
        xe.SetAttribute("Selection", "max");

      return doc.InnerXml.ToString();
    }
    #endregion
    #region ServiceRecordingAvailable
    /// <summary>
    /// Serviceaufzeichnung für ProTrac immer freigeben
    /// </summary>
    /// <returns>true</returns>
    [DtmFunctionAttribute("Serviceaufzeichnung für ProTrac immer freigeben")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public override bool ServiceRecordingAvailable(string subDeviceTypeId)
    {
      return true;
    }
    #endregion
    #region ZalvarenStateValueFunction
    /// <summary>
    /// Anzeige des Gerätestatus für Seite Diagnose
    /// </summary>
    /// <param name="arg">Diagnose - DevStatus - NamurStatus</param>
    [DtmFunctionAttribute("Anzeige des Gerätestatus für Seite Diagnose")]
    [UsedVariables("DeviceState,NamurState")]
    [UsedFunctions("GetStatusId,GetStatusText")]
    public override string ZalvarenStateValueFunction(DtmMethodArgument arg)
    {
      int stateId = arg.Variables.GetVariable("DeviceState").ValueInt;
      int NE107Id = arg.Variables.GetVariable("NamurState").ValueInt;

      string id = GetStatusId(arg, stateId, NE107Id);
      string txt = GetStatusText(arg, stateId);

      // State 0, or a state without text, shows only the id, with nothing in brackets.
      if (stateId == 0 || txt == "") return id;
      return id + " (" + txt + ")";
    }
    #endregion
    #region Kommentar Linearisierung
    /// <summary>
    /// Lädt den Linearisierungskommentar und setzt ihn aus den einzelnen Segmenten zusammen
    /// </summary>
    /// <param name="arg">Arguments</param>
    /// <returns>Correct Comment String</returns>
    [DtmFunctionAttribute("Laden des Kommentars für die Linearisierung")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public string GetLinearizationComment(DtmMethodArgument arg)
    {
      string loadedComment = "";
      // The comment is stored in 16 parts, LinearizationComment_part1 to part16; joining them in
      // order gives the full text.
      for (int JJ = 1; JJ <= 16; JJ++)
      {
        loadedComment += arg.Variables.GetVariable("LinearizationComment_part" + JJ.ToString()).ValueStr;
      }
      return loadedComment;
    }
    /// <summary>
    /// Aufteilung des Linearisierungskommentars in Teile
    /// </summary>
    /// <param name="txtComment">Kommentar</param>
    /// <param name="arg">Arguments</param>
    [DtmFunctionAttribute("Speichern des Kommentars für die Linearisierung")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public bool SetLinearizationComment(string txtComment, DtmMethodArgument arg)
    {
      bool needToSetRemaining = false;
      string tempComment = "";
      for (int JJ = 1; JJ <= 16; JJ++)
      {
        // Part JJ holds characters (JJ-1)*16 up to 16 more, so 256 characters fit in all; e.g. a
        // 40-character text fills parts 1 to 3 (16+16+8) and empties parts 4 to 16. Any text past
        // 256 characters is dropped.
        int posit = (JJ - 1) * 16;
        int rest = txtComment.Length - posit;
        if (rest >= 16)
          tempComment = txtComment.Substring(posit, 16);
        else if (rest > 0)
          tempComment = txtComment.Substring(posit, rest);
        else
          tempComment = "";

        // Only parts that actually changed are written, and the return value tells whether any
        // part changed.
        if (arg.Variables.GetVariable("LinearizationComment_part" + JJ.ToString()).ValueStr != tempComment)
        {
          arg.Variables.GetVariable("LinearizationComment_part" + JJ.ToString()).SetOfflineValue(tempComment);
          needToSetRemaining = true;
        }

      }
      return needToSetRemaining;
    }
    /// <summary>
    /// Text zur aktuellen länge und maximal möglicher
    /// </summary>
    /// <param name="txtComment">Kommentar</param>
    /// <param name="arg">Arguments</param>
    [DtmFunctionAttribute("Info zur Länge des Kommentars ermitteln")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public string GetLinCommentInfo(string txtComment, DtmMethodArgument arg)
    {
      // The 256 shown here must match the 16 parts of 16 characters in SetLinearizationComment.
      return txtComment.Length.ToString() + " / 256 " + arg.Dictionary.Text("devC_sId_201214_144955");
    }
    #endregion
    #region SilText
    /// <summary>
    /// Gibt den Text für das SIL Verifikation Popup zurück.
    /// In diesem Fall den Klartext der SIL Codes die vom Sensor auf der UI anzeige zurück gegeben werden.
    /// </summary>
    /// <param name="arg">Arguments</param>
    [DtmFunctionAttribute("")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public VerifyTexte GetSilText(DtmMethodArgument arg)
    {
      VerifyTexte result = (VerifyTexte)GenericSerialization.ReadObjectFromXml(Path.Combine(arg.Context.DtmPath, Path.Combine("xml", "SilLabels_ProtracG2.xml")), Encoding.UTF8, typeof(VerifyTexte));
      return result;
    }
    #endregion
    #region EventListDevice
    /// <summary>
    /// Gibt den Namen des zu einem Ereignisspeicher zugehörigen Parameters zurück. 
    /// </summary>
    /// <param name="arg">arguments</param>
    /// <param name="index">die ID des geführten/bearbeiteten Ereignis</param>
    /// <param name="Vvo2SubIndices">subindex des VVO2</param>
    /// <param name="transactionsList">liste der Aufrufe</param>
    /// <param name="labelsList">die Liste mit Labels</param>
    [DtmFunctionAttribute("")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public string GetEventListParameterLabel(DtmMethodArgument arg, int index, string Vvo2SubIndices, Transactions transactionsList, EventListLabels labelsList)
    {
      string idx = "";
      // The subindex string starts with one separator character, which is dropped; an empty string
      // gives an empty subindex.
      if (Vvo2SubIndices != "")
        idx = Vvo2SubIndices.Substring(1);
      // If no label is found, or the lookup throws, the result is the raw index and subindex.
      string output = string.Format("Index:{0} Subindex:{1}", index, idx);
      try
      {
        EventListParameterLabel el = labelsList.GetVVO2Item(index.ToString(), idx, false);
        if (el != null)
        {
          if (el.LabelId != "")
            output = arg.Dictionary.Text(el.LabelId, el.LabelReplaceText);
          else if (el.Label != "")
            output = el.Label;
        }

      }
      catch (Exception e)
      {
        Debug.WriteLine("GetEventListParameterLabel Error: " + e.Message, "P3Functions");
      }

      return output;
    }
    /// <summary>
    /// Gibt den Parameterwert eines zu einem Ereignisspeicher zugehörigen Parameters zurück. 
    /// </summary>
    /// <param name="arg">arguments</param>
    /// <param name="parEvent">die zu ermittelnde Eintrag vom Ereignisspeicher</param>
    /// <param name="transactionsList">liste der Aufrufe</param>
    /// <param name="labelsList">die Liste mit Labels</param>
    /// <param name="enumLists">die Liste mit den Enumerationen</param>
    /// <param name="ul">Einheiten Convert Liste</param>
    [DtmFunctionAttribute("")]
    [UsedVariables("")]
    [UsedFunctions("SelectionList.GetLabelById")]
    public string GetEventListParameterValue(DtmMethodArgument arg, EventHistoryParameterItem parEvent, Transactions transactionsList, EventListLabels labelsList, SelectionLists enumLists, UnitList ul)
    {
      string value = parEvent.Value;
      try
      {
        // hex oder binäre User-Einträge werden nicht bearbeitet da nicht "lesbar"
        if ((parEvent.TypeId == 10) || (parEvent.TypeId == 11))
        {
          return value;
        }
        else if (parEvent.TypeId == 12)
        {
          // Date-Type
          return OsSpecificMethods.FromOADate(DtmMethodsBase.FloatParse(value)).ToLocalTime().ToString();
        }
        else if (parEvent.UnitCode != 0 && parEvent.UnitCode != 251 && parEvent.UnitCode != 1996 && parEvent.UnitCode != 1997)
        {
          value = value + " " + ul.Unit(parEvent.UnitCode);
        }
        else
        {
          //Einträge mit einer Enumeration können bei anderen Untereinträgen liegen.... zuerst subindex ermitteln
          string idx = parEvent.Vvo2Index.Substring(1);
          // For an index like ".a.b.c" only the first two parts are kept, so the enumeration is
          // looked up at the parent entry.
          var items = idx.Split('.');
          int count = items.Length;
          if (count > 2) //subindex ist vorhanden...
          {
            idx = items[0] + "." + items[1];
          }

          EventListParameterLabel el = null;
          if (labelsList != null)
          {
            el = labelsList.GetVVO2Item(parEvent.Index.ToString(), idx, false);
          }
          SelectionList sl = null;
          if (el != null && enumLists != null)
          {
            string result = "";
            string result_vvo3 = "";
            if (el.SelectionList != null)
            {
              sl = enumLists.Items.GetItemByName(el.SelectionList);
              if (sl != null)
              {
                result = sl.GetLabelById(DtmMethodsBase.IntParse(parEvent.Value), arg.Dictionary);
              }
            }
            if (el.SelectionListVVO3 != null)
            {
              sl = enumLists.Items.GetItemByName("vvo3." + el.SelectionListVVO3);
              if (sl != null)
              {
                result_vvo3 = sl.GetLabelById(DtmMethodsBase.IntParse(parEvent.Value), arg.Dictionary);
              }
            }


            // A label from the main selection list takes priority over one from the vvo3 list; if
            // neither is found the raw value stays.
            if (result != "")
              value = result;
            else if (result_vvo3 != "")
              value = result_vvo3;
          }
        }
      }
      catch (Exception e)
      {
        // On failure the raw value is still shown, with the error message in brackets after it.
        value = value + " [" + e.Message + "]";
      }
      return value;
    }
    #endregion
    #region PostEditFilterSelection
    /// <summary>
    /// Seite Ereignisspeicher: Das Ändern der Darstellung soll nicht als geänderter Wert erscheinen
    /// </summary>
    /// <param name="arg">DtmMethodArgument</param>
    [DtmFunctionAttribute("Seite Ereignisspeicher: Das Ändern der Darstellung soll nicht als geänderter Wert erscheinen")]
    [UsedVariables("ErrorOverviewFilterSelection")]
    [UsedFunctions("")]
    public void PostEditOverviewFilterSelection(DtmMethodArgument arg)
    {
      // Changing the filter is only a view setting, so the value is committed as online and the
      // page does not show it as modified.
      if (arg.Variables.GetVariable("ErrorOverviewFilterSelection").Status ==
        InstanceVariables.InstanceDataStatusTypes.validModified)
      {
        arg.Variables.GetVariable("ErrorOverviewFilterSelection")
          .SetOnlineValue(arg.Variables.GetVariable("ErrorOverviewFilterSelection").ValueInt);
      }
    }
    #endregion
    #region TrendSimulation
    /// <summary>
    /// Text-ID für Messwertspeicher-Messgrößen
    /// </summary>
    /// <returns>TextnId</returns>
    [DtmFunctionAttribute("Text-ID für Messwertspeicher-Messgrößen")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public string TrendRecordedValuesTextId(uint mask, DtmMethodArgument arg)
    {
      ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
      ZalvarenSubDeviceId.BusTypes busType = subDeviceId.BusType;
      string tID = "";
      // Each mask is a single bit for one recorded measured quantity; any other value, including
      // combined bits, gives an empty text id.
      switch (mask)
      {
        case 0x1:
          tID = "devA_sId_452";	//recordDeviceTemp_t
          break;
        case 0x2:
          tID = "7688";	 //recordDeviceVolt_t
          break;
        case 0x20:
          tID = "18";	 //recordDeviceLevelSys_t
          break;
        case 0x40:
          tID = "devA_sId_429"; //recordPvScaling_t
          break;
        case 0x80:
          tID = "devA_sId_430"; //recordSvScaling_t
          break;
        case 0x100:
          tID = "devA_sId_431"; //recordTvScaling_t
          break;
        case 0x200:
          tID = "devA_sId_140130_100901"; //Einspr.rad [%] //recordQvPercent_t
          break;
        case 0x400:
          tID = "devB_sId_205";	//recordAvPercent_t
          break;
      }
      return tID;
    }
    /// <summary>
    /// Nachkommastellen für Messwertspeicher-Messgrößen
    /// </summary>
    /// <returns>Format</returns>
    [DtmFunctionAttribute("Nachkommastellen für Messwertspeicher-Messgrößen")]
    [UsedVariables("")]
    [UsedFunctions("FormatInfo,FormatInfoScaling")]
    public int TrendRecordedValuesFormatInfo(DtmMethodArgument arg, uint mask, int UnitId)
    {
      // An unknown mask falls back to three decimal places.
      int format = 3;
      switch (mask)
      {
        case 0x1:
          format = 0;
          break;
        case 0x2:
          format = 2;
          break;
        case 0x20:
          format = 3;
          break;
        case 0x40:	// Variable Skalierung, Dummy-Unit Id: 1
          // The mask selects the scaling: 0x40, 0x80 and 0x100 pass the dummy unit ids 1, 2 and 3
          // to FormatInfoScaling.
          format = FormatInfoScaling(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 1, arg.ParameterList));
          break;
        case 0x80:	// Variable Skalierung, Dummy-Unit Id: 2
          format = FormatInfoScaling(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 2, arg.ParameterList));
          break;
        case 0x100:	// Variable Skalierung, Dummy-Unit Id: 3
          format = FormatInfoScaling(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 3, arg.ParameterList));
          break;
        case 0x200:
          format = 2;
          break;
        case 0x400:
          format = 1;
          break;
      }
      return format;
    }
    #endregion
  }
}
