/*
 * Builds documentation XML for two special pages and offers a shorter overload of the single echo
 * curve builder. InputChildList reads an input-list variable, matches its integer value against an
 * XML child list, and writes an info message plus address, tag, name and serial-number parameters.
 * ComparisonCurve assembles an EchoShot from the stored comparison curve and echo data strings,
 * draws it with an EchoCurveViewer into a picture, and appends one Parameter with an Image and one
 * with an echo table. Both methods share the partial class's dictionary, devData, context,
 * VariablesAccess and the optional SetUtcToLocalTime delegate.
 */
using System;
using System.Xml;
using System.Diagnostics;
using System.Drawing;
using static ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.LocalTimeEvents;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using System.Xml.XPath;
using System.Xml.Schema;
using DocContract = ZALVAREN.Documentation.Contracts.Enums;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
  public partial class SpecialPages
  {
    private void InputChildList(SXmlElement parentElement,
                                string sChildList,
                                int inputNo,
                                ProTracFunctions.Applications app)
    {
      // Any exception thrown anywhere in the body is swallowed by the empty catch, so the caller
      // always gets control back without an error.
      try
      {
        // The labels are looked up before the variable, but they are only used after the values
        // are resolved.
        string nameAddress = dictionary.Text("40");
        string nameTag = dictionary.Text("3922");
        string nameName = dictionary.Text("31360");
        string nameSnr = dictionary.Text("1099");
        string info = dictionary.Text("7645");

        // These single-space defaults survive only when a child list is given but no child matches
        // the address; in that case changed also stays false.
        string address = " ";
        string tag = " ";
        string name = " ";
        string snr = " ";
        bool changed = false;

        var ptf = new ProTracFunctions();

        string varName = ptf.GetInputListName(app);

        // The lookup with inputNo as index is tried first, and the plain name is the fallback; if
        // both return null, nothing is added to parentElement.
        InstanceVariable var = devData.GetVariable(varName, "", 0, inputNo);
        if (var == null)
          var = devData.GetVariable(varName);
        if (var == null)
          return;

        if (sChildList != null
            && sChildList != "")
        {
          XmlDocument doc = new XmlDocument();
          try
          {
            // On a parse failure the method writes the message and the raw list to the debug
            // output and returns before any message or parameter is added.
            doc.LoadXml(sChildList);
          }
          catch (Exception ex)
          {
            Debug.Write("Error in ChildList:" + ex.Message + "\n" + sChildList, context.DtmSystemTag);
            return;
          }
          // The child is chosen by the variable's integer value, but the address shown is the
          // variable's string value rather than an attribute of the child.
          XmlElement selected = ProTracFunctions.GetChildForAddress(var.ValueInt, doc);
          if (selected != null)
          {
            address = var.ValueStr;
            tag = selected.GetAttribute("tag");
            name = selected.GetAttribute("name");
            snr = selected.GetAttribute("snr");
            // Only a Modified value of exactly 1 counts as changed; 0 or any other value counts as
            // unchanged.
            if (var.Modified == 1) changed = true;
            else changed = false;
          }
        }
        else
        {
          // With no child list the address is still shown, and tag, name and serial number are
          // empty strings rather than the single-space defaults.
          address = var.ValueStr;
          tag = "";
          name = "";
          snr = "";
          if (var.Modified == 1) changed = true;
          else changed = false;
        }
        AddMessage("InfoText", info, true, parentElement);
        // Only the Address parameter takes the extra flags; it receives the inverse of changed, so
        // a modified variable passes false.
        AddParameter("Address", nameAddress, address, !changed, true, parentElement);
        AddParameter("Tag", nameTag, tag, parentElement);
        AddParameter("Name", nameName, name, parentElement);
        AddParameter("Snr", nameSnr, snr, parentElement);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Returns 1 on every path. It takes the placeholder branch only when both comparison variables
    /// are empty; if just one holds data, the shot is built from that one alone.
    /// </summary>
    private int ComparisonCurve(string sPageName, SXmlElement parentElement, int BlockNo)
    {
      if(VariablesAccess.GetValue("ComparisonEchoCurve") == "" 
      && VariablesAccess.GetValue("ComparisonEchoData") == "")
      {
        AddParameter("NoEchoCurve", dictionary.Text("devA_sId_17"), " ", parentElement);
        return 1;
      }
      else
      {
        var SensorInfo  = new EchoSensorInfo();
        var subDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
        var CurrentComparisonShot = new EchoShot();
        // MB_Start is reset to 0 so that it stays 0 unless a curve item supplies a range start
        // below.
        CurrentComparisonShot.MB_Start = 0;


        //Kurve
        string EchoCurve = VariablesAccess.GetValue("ComparisonEchoCurve");
        // The curve string must split into at least four '#'-separated fields, though only field 0
        // (a date read as an OLE Automation value) and field 1 (the serialized curve) are used.
        // For example, "45000.5#<curve>#a#b" sets DateValue to 45000.5.
        string[] curveData = EchoCurve.Split('#');
        if (curveData.Length >= 4)
        {
          CurrentComparisonShot.DateValue = DtmMethodsBase.DoubleParse(curveData[0]);

          // The curve is parsed once and serialized again, so the stored item holds the
          // CurveDataP3 form of field 1.
          CurveDataP3 BereichCurveData = new CurveDataP3(curveData[1]);
          // Puls, Fmcw and Puls4x curves go into EchoCurveP3, and Flex curves go into
          // RawCurveP3Volt. MB_Start and MB_Ende are then taken from the range limits of that
          // stored item.
          if(P3Functions.IsPuls(context.DeviceTypeId) || P3Functions.IsFmcw(context.DeviceTypeId) || P3Functions.IsPuls4x(context.DeviceTypeId))
          {
            CurrentComparisonShot.Items[(int)EchoShot.EchoShotItems.EchoCurveP3] = new EchoShotItem(EchoShot.EchoShotItems.EchoCurveP3, BereichCurveData.Serialize());
            CurrentComparisonShot.Items[(int)EchoShot.EchoShotItems.MB_Ende] = new EchoShotItem(EchoShot.EchoShotItems.MB_Ende, ((CurveDataP3)CurrentComparisonShot.GetItemData((int)EchoShot.EchoShotItems.EchoCurveP3)).BereichseingrenzungEnd.ToString());
            CurrentComparisonShot.MB_Start = ((CurveDataP3)CurrentComparisonShot.GetItemData((int)EchoShot.EchoShotItems.EchoCurveP3)).BereichseingrenzungStart;
          }
          if (P3Functions.IsFlex(context.DeviceTypeId))
          {
            CurrentComparisonShot.Items[(int)EchoShot.EchoShotItems.RawCurveP3Volt] = new EchoShotItem(EchoShot.EchoShotItems.RawCurveP3Volt, BereichCurveData.Serialize());
            CurrentComparisonShot.Items[(int)EchoShot.EchoShotItems.MB_Ende] = new EchoShotItem(EchoShot.EchoShotItems.MB_Ende, ((CurveDataP3)CurrentComparisonShot.GetItemData((int)EchoShot.EchoShotItems.RawCurveP3Volt)).BereichseingrenzungEnd.ToString());
            CurrentComparisonShot.MB_Start = ((CurveDataP3)CurrentComparisonShot.GetItemData((int)EchoShot.EchoShotItems.RawCurveP3Volt)).BereichseingrenzungStart;
          }
        }
        //Daten
        string EchoData = VariablesAccess.GetValue("ComparisonEchoData");
        // The echo data must have at least three fields. Its date in field 0 overwrites any date
        // taken from the curve string, and field 1 becomes the EchosP3 item.
        string[] echoData = EchoData.Split('#');
        if (echoData.Length >= 3)
        {
          CurrentComparisonShot.DateValue = DtmMethodsBase.DoubleParse(echoData[0]);
          CurrentComparisonShot.Items[(int)EchoShot.EchoShotItems.EchosP3] = new EchoShotItem(EchoShot.EchoShotItems.EchosP3, echoData[1]);
        }

        // ADData-Curve
        if (P3Functions.IsPuls(context.DeviceTypeId) || P3Functions.IsFmcw(context.DeviceTypeId) || P3Functions.IsPuls4x(context.DeviceTypeId))
        {
          // The same ComparisonEchoCurveAddData value is stored under a different item depending
          // on the device family; Flex is handled just below.
          CurrentComparisonShot.Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve] = new EchoShotItem(EchoShot.EchoShotItems.AdditionalInformationEchoCurve, VariablesAccess.GetValue("ComparisonEchoCurveAddData"));
        }

        // Tank Curve
        if (P3Functions.IsFlex(context.DeviceTypeId))
        {
          CurrentComparisonShot.Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3] = new EchoShotItem(EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3, VariablesAccess.GetValue("ComparisonEchoCurveAddData"));
        }

        //Maximaler Messbereich f. die Skala
        double MaxWert = 0;
        // The extremes start inverted so that the first real value replaces them. Only
        // RawCurveP3Volt updates them, so for other devices MinVoltage stays greater than
        // MaxVoltage.
        double MinVoltage = double.MaxValue;
        double MaxVoltage = double.MinValue;
        CurveDataP3 AktCurveData;
        if ((AktCurveData = (CurveDataP3)CurrentComparisonShot.GetItemData((int)EchoShot.EchoShotItems.FalseSignalCurveP3)) != null)
        {
          // Every present curve item can raise MaxWert to its BereichseingrenzungEnd. MaxWert
          // stays 0 if no item is present.
          if (AktCurveData.BereichseingrenzungEnd > MaxWert) MaxWert = AktCurveData.BereichseingrenzungEnd;
        }
        if ((AktCurveData = (CurveDataP3)CurrentComparisonShot.GetItemData((int)EchoShot.EchoShotItems.RawCurveP3)) != null)
        {
          if (AktCurveData.BereichseingrenzungEnd > MaxWert) MaxWert = AktCurveData.BereichseingrenzungEnd;
        }
        if ((AktCurveData = (CurveDataP3)CurrentComparisonShot.GetItemData((int)EchoShot.EchoShotItems.EchoCurveP3)) != null) 
        {
          if (AktCurveData.BereichseingrenzungEnd > MaxWert) MaxWert = AktCurveData.BereichseingrenzungEnd;
        }
        if ((AktCurveData = (CurveDataP3)CurrentComparisonShot.GetItemData((int)EchoShot.EchoShotItems.DetectionCurveP3)) != null)
        {
          if (AktCurveData.BereichseingrenzungEnd > MaxWert) MaxWert = AktCurveData.BereichseingrenzungEnd;
        }
        if ((AktCurveData = (CurveDataP3) CurrentComparisonShot.GetItemData((int) EchoShot.EchoShotItems.RawCurveP3Volt)) != null)
        {
          if (AktCurveData.BereichseingrenzungEnd > MaxWert) MaxWert = AktCurveData.BereichseingrenzungEnd;
          if (AktCurveData.MinValue < MinVoltage) MinVoltage = AktCurveData.MinValue;
          if (AktCurveData.MaxValue > MaxVoltage) MaxVoltage = AktCurveData.MaxValue;
        }

        SensorInfo.Version = EchoFileBase.CurrentFileVersionP3;
        // Flex uses a fixed 0 dB and a ±2500 mV scale. Puls uses 150 dB when
        // ElectronicsVariantPulsRadar is 3 and 130 dB otherwise. All other types use 150 dB.
        if (P3Functions.IsFlex(context.DeviceTypeId))
        {
          SensorInfo.Max_dB = "0";
          SensorInfo.Max_mV = "2500";
          SensorInfo.Min_mV = "-2500";
        }
        else if (P3Functions.IsPuls(context.DeviceTypeId))
          SensorInfo.Max_dB = devData.GetVariable("ElectronicsVariantPulsRadar").ValueInt == 3 ? "150" : "130";
        else 
          SensorInfo.Max_dB = "150";
        // MB_Ende is only set from the curve string for Puls, Fmcw, Puls4x and Flex devices. When
        // it is still zero, the range end falls back to MaxWert, the largest
        // BereichseingrenzungEnd found among the curve items.
        if ((int)(double)CurrentComparisonShot.GetItemData((int)EchoShot.EchoShotItems.MB_Ende) == 0)
        {
          // The check truncates through (int), so a stored end of 0.4 also counts as zero and is
          // replaced by MaxWert.
          CurrentComparisonShot.Items[(int)EchoShot.EchoShotItems.MB_Ende] = new EchoShotItem(EchoShot.EchoShotItems.MB_Ende, MaxWert.ToString());
        }
        // DateValue is treated as an OLE Automation date. When the delegate exists, the shot's
        // date is passed through it and then converted to universal time. dt itself keeps the
        // unconverted value for the timestamp further down.
        var dt = DateTime.FromOADate(CurrentComparisonShot.DateValue);
        if (SetUtcToLocalTime != null)
        {
          var utc = SetUtcToLocalTime(dt);
          utc = utc.ToUniversalTime();
          CurrentComparisonShot.DateValue = utc.ToOADate();
        }

        EchoCurveViewer Viewer = new EchoCurveViewer();
        SensorInfo.DeviceTypeNo = VariablesAccess.GetValue("SubDeviceType");
        // The voltage offset comes from the function set registered for the context's namespace,
        // called with the current device data, context and dictionary.
        var functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
        var argument = new DtmMethodArgument(devData, context, dictionary);
        SensorInfo.Spg_offset = functions.FlexVoltageOffset(argument);

        // DeviceUnit is preferred; a value of 0 falls back to DeviceUnits_PhysicalValueUnit.
        int iShowUnit = VariablesAccess.GetIntValue("DeviceUnit");
        if (iShowUnit == 0)
        {
          iShowUnit = VariablesAccess.GetIntValue("DeviceUnits_PhysicalValueUnit");
        }
        UnitList _unitsLists;
        _unitsLists = new UnitList(context.TypeData.UnitTableSelection);
        // The unit text is always looked up in the HART list. For the "PB" table the code is first
        // mapped to its HART equivalent, and the mapped code is also what the viewer and the
        // distance conversion use.
        if (context.TypeData.UnitTableSelection == "PB")
          iShowUnit = new UnitList(context.TypeData.UnitTableSelection).GetHartUnit(iShowUnit);
        Viewer.ShowUnit = iShowUnit;
        Viewer.Plattform = context.Plattform;
        _unitsLists = new UnitList("HART");
        var sUnit = _unitsLists.Unit(iShowUnit);
        Viewer.SetSensorInfo(SensorInfo);
        Viewer.SetData(CurrentComparisonShot);
        var subdeviceid = new ZalvarenSubDeviceId(VariablesAccess.GetValue("SubDeviceType"));
        Viewer.DistanzString = dictionary.Text("8");
        Viewer.SetCurvesName(dictionary.Text("devA_sId_134"), "", "", "", "", "");
        // The Flex zoom widens the voltage range by 0.1 on each side and rounds it to one decimal.
        // For example, min -812.34 and max 1203.46 become -812.4 and 1203.6. The horizontal range
        // runs from MB_Start to MB_Ende.
        if (SensorInfo.IsFlexP3())
        {
          // For non-Flex data this is false because the extremes were never updated, so no zoom is
          // applied.
          if (MinVoltage < MaxVoltage)
          {
            MaxVoltage = (float)System.Math.Round(MaxVoltage + 0.1f, 1);
            MinVoltage = (float)System.Math.Round(MinVoltage - 0.1f, 1);
            Viewer.Zoom(CurrentComparisonShot.MB_Start, (double)CurrentComparisonShot.GetItemData((int)EchoShot.EchoShotItems.MB_Ende), MinVoltage, MaxVoltage);
          }
        }

        // The picture is generated under "ComparisonEchoCurve", the same name given to the Image
        // element below.
        GenerateEchoPicture(PictureGenerator, Viewer, "ComparisonEchoCurve");
        
        SXmlElement ParameterEcho = new SXmlElement("Parameter");
        Documentation.AddAttribute("Name", "ComparisonEchoCurve", ParameterEcho);
        Documentation.AddAttribute("Text", dictionary.Text("devA_sId_134"), ParameterEcho);
        Documentation.AddAttribute("Visible", true.ToString(), ParameterEcho);
        Documentation.AddAttribute("Synchronized", true.ToString(), ParameterEcho);
        ////Picture
        SXmlElement Image = new SXmlElement("Image");
        Documentation.AddAttribute("Name", "ComparisonEchoCurve", Image);
        // The timestamp is written in local time, taken either from the delegate or from the
        // system conversion.
        if (SetUtcToLocalTime != null)
          dt = SetUtcToLocalTime(dt);
        else
          dt = dt.ToLocalTime();
        Documentation.AddAttribute("Timestamp", dt.ToOADate().ToString(), Image);
        ParameterEcho.AddElement(Image);
        parentElement.AddElement(ParameterEcho);

        ParameterEcho = new SXmlElement("Parameter");
        Documentation.AddAttribute("Name", "ComparisonEchoData", ParameterEcho);
        Documentation.AddAttribute("Text", dictionary.Text("3421"), ParameterEcho);
        Documentation.AddAttribute("Visible", true.ToString(), ParameterEcho);
        Documentation.AddAttribute("Synchronized", true.ToString(), ParameterEcho);

        // The columns are filled with one parameter per echo before they are attached to the
        // table.
        SXmlElement Tabelle = new SXmlElement("Table");
        Documentation.AddAttribute("Name", "ComparisonEchoDataTable", Tabelle);
        Documentation.AddAttribute("Visible", true.ToString(), Tabelle);

        SXmlElement Column0 = new SXmlElement("Column");
        Documentation.AddAttribute("Name", "ID", Column0);
        Documentation.AddAttribute("Text", dictionary.Text("2709"), Column0);

        SXmlElement Column1 = new SXmlElement("Column");
        Documentation.AddAttribute("Name", "Place", Column1);
        Documentation.AddAttribute("Text", dictionary.Text("2802") + " [" + sUnit + "]", Column1);

        SXmlElement Column2 = new SXmlElement("Column");
        Documentation.AddAttribute("Name", "Amplitude", Column2);
        // The amplitude unit is dB for puls, fmcw and fmcwV2 and mV for flex; any other measuring
        // type gets no Text attribute.
        if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls
           || subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw
           || subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcwV2)
        {
          Documentation.AddAttribute("Text", dictionary.Text("2706") + " [dB]", Column2);
        }
        else if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
        {
          Documentation.AddAttribute("Text", dictionary.Text("2706") + " [mV]", Column2);
        }

        SXmlElement Column3 = new SXmlElement("Column");
        Documentation.AddAttribute("Name", "Width", Column3);
        Documentation.AddAttribute("Text", dictionary.Text("2804") + " [" + sUnit + "]", Column3);

        SXmlElement Column4 = new SXmlElement("Column");
        Documentation.AddAttribute("Name", "FalseEcho", Column4);
        Documentation.AddAttribute("Text", dictionary.Text("devA_sId_368") + " [%]", Column4);

        SXmlElement Column5 = new SXmlElement("Column");
        Documentation.AddAttribute("Name", "Reliability", Column5);
        // The reliability column follows the same split as amplitude, with a different label for
        // flex.
        if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls
          || subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw
          || subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcwV2)
        {
          Documentation.AddAttribute("Text", dictionary.Text("4654") + " [dB]", Column5);
        }
        else if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
        {
          Documentation.AddAttribute("Text", dictionary.Text("devA_sId_120426_144043") +  " [mV]", Column5);
        }

        SXmlElement Column6 = new SXmlElement("Column");
        Documentation.AddAttribute("Name", "Mobility", Column6);
        Documentation.AddAttribute("Text", dictionary.Text("devA_sId_94") + " [%]", Column6);

        SXmlElement Column7 = new SXmlElement("Column");
        Documentation.AddAttribute("Name", "Level", Column7);
        Documentation.AddAttribute("Text", dictionary.Text("devB_sId_598") + " [%]", Column7);

        // The table and its Parameter are added only when the echo data had at least three fields
        // and yielded a non-null EchosP3 item; otherwise the page ends after the picture.
        if (echoData.Length >= 3)
        {
          EchosDataP3 AktEchosData = (EchosDataP3)CurrentComparisonShot.GetItemData((int)EchoShot.EchoShotItems.EchosP3);
          if (AktEchosData != null)
          {
            int nrOfEchos = AktEchosData.AnzahlEchos;
            EchoDataElementP3[] EchoDataElements = AktEchosData.EchoDatenP3;
            // The loop runs AnzahlEchos times and indexes EchoDatenP3 directly, so that array must
            // hold at least that many elements.
            for (int i = 0; i < nrOfEchos; i++)
            {
              // Ort and Laenge are stored in metres and converted to the display unit. They are
              // formatted with three decimals, while the other values use one.
              double dPlace = (double)UnitConversionTable.ConvertUnit(EchoDataElements[i].Ort, HartUnits.m, iShowUnit);
              double dWidth = (double)UnitConversionTable.ConvertUnit(EchoDataElements[i].Laenge, HartUnits.m, iShowUnit);

              // Parameter names are numbered from 1. For example, i = 0 produces "EchoDataId1" and
              // "EchoDataDist1", each with the text "1".
              AddParameter(
                "EchoDataId" + (i + 1).ToString(),
                (i + 1).ToString(),
                EchoDataElements[i].IdNr.ToString("0"),
                Column0);
              AddParameter(
                "EchoDataDist" + (i + 1).ToString(),
                (i + 1).ToString(),
                dPlace.ToString("0.000"),
                Column1);
              AddParameter(
                "EchoDataAmp" + (i + 1).ToString(),
                (i + 1).ToString(),
                EchoDataElements[i].Amplitude.ToString("0.0"),
                Column2);
              AddParameter(
                "EchoDataWidth" + (i + 1).ToString(),
                (i + 1).ToString(),
                dWidth.ToString("0.000"),
                Column3);
              AddParameter(
                "EchoDataStoerW" + (i + 1).ToString(),
                (i + 1).ToString(),
                EchoDataElements[i].Stoerechow.ToString("0.0"),
                Column4);
              AddParameter(
                "EchoDataMeasS" + (i + 1).ToString(),
                (i + 1).ToString(),
                EchoDataElements[i].Messsicherheit.ToString("0.0"),
                Column5);
              AddParameter(
                "EchoDataMobili" + (i + 1).ToString(),
                (i + 1).ToString(),
                EchoDataElements[i].Mobilitaet.ToString("0.0"),
                Column6);
              AddParameter(
                "EchoDataFuellW" + (i + 1).ToString(),
                (i + 1).ToString(),
                EchoDataElements[i].Fuellstandsw.ToString("0.0"),
                Column7);
            }
            // Columns are attached in a fixed order. The false-echo column is left out for flex,
            // and the mobility column is left out for fmcw and fmcwV2.
            Tabelle.AddElement(Column1);
            Tabelle.AddElement(Column2);
            Tabelle.AddElement(Column3);
            if(!(subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex))
            {
              Tabelle.AddElement(Column4);
            }
            Tabelle.AddElement(Column5);
            if (!(subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw
              || subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcwV2))
            {
              Tabelle.AddElement(Column6);
            }
            Tabelle.AddElement(Column7);

            // The table is attached only after all its columns are filled, and the second
            // Parameter is added to parentElement last.
            ParameterEcho.AddElement(Tabelle);
            parentElement.AddElement(ParameterEcho);
          }
        }
        return 1;
      }
    }

    /// <summary>
    /// Forwards to the fuller overload with the fixed text id "2807". The default MeasType is -1
    /// cast to the enum, not a named member, and Unit defaults to null.
    /// </summary>
    public static SXmlElement SingleEchoCurve(
      Image img,
      string Date,
      string FileName,
      string ShotNr,
      string[,] Echodata,
      string[,] StoerEchodata,
      string Note,
      ZalvarenSubDeviceId.MeasuringTypes MeasType = (ZalvarenSubDeviceId.MeasuringTypes)(-1),
      string Unit = null)
    {
      return SingleEchoCurve(img, Date, FileName, ShotNr, Echodata, StoerEchodata, Note, "2807", MeasType, Unit);
    }
  }
}
