/*
 * Builds printed sensor diagnosis pages for one device block. Values are read by name, joined with
 * a unit and added as rows to Page elements attached under the caller's element. The DataSystem
 * print selection gets no dynamic content. Otherwise the platform string picks the P2 or P3 block,
 * and the measuring type taken from the device type id picks the pages inside it. P2 units come
 * from each parameter's unit code or free-text unit, with a fallback unit. P3 rows print "---" for
 * default data and turn stored second counts into dates. The shared locals strUnit and
 * MinMaxPeakStr are reassigned page by page, so page order decides each row's unit.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Drawing;
using InstanceDataStatusTypes = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
  public partial class SpecialPages
  {
    /// <summary>
    /// Appends diagnosis pages to parentElement and returns nothing. BlockNo goes into the method
    /// argument that serves every visibility check and variable status lookup below. Pages are
    /// attached to parentElement in the order they are finished, and one P2 branch adds its rows to
    /// parentElement directly instead of to a page.
    /// </summary>
    void DiagnoseSensor(string sPageName, SXmlElement parentElement, int BlockNo)
    {
      // For the DataSystem print selection the page stays static and no device values are read.
      if (printingSelection == PrintSelection.DataSystem)
      {
        //Statische Diagnoseseite, keine dynamischen Informationen
      }
      else
      {
        // Debug.WriteLine is conditional on the DEBUG symbol, so this trace is emitted only in
        // debug builds and has no effect on the generated pages.
        Debug.WriteLine("write " + "DiagnoseSensor");

        // One method argument serves all the visibility and label checks below. It carries the
        // block number, so the values come from that block.
        DtmMethodArgument argIDtmMethodArgument = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);
        // unitList resolves numeric unit codes through the unit table selected for this device
        // type. Every unitList.Unit call below maps its code through this one table, including the
        // temperature default and the per-page unit variables on P3.
        UnitList unitList = new UnitList(argIDtmMethodArgument.Context.TypeData.UnitTableSelection);
        // strValue and strName are overwritten for every row, so each AddParameter call sees only
        // the pair read just before it. strUnit starts unassigned, and each branch sets it before
        // its first row uses it.
        String strValue, strName, strUnit;
        // Default temperature unit from table entry 32. The PMD67 branch below replaces it with
        // the device's TempCompUnit text.
        string temperatureUnit = unitList.Unit(32);
        // MinMaxPeakStr holds the unit text for one P2 peak row at a time. It is first set to a
        // fallback and is replaced only when the matching parameter exists in paramList.
        string MinMaxPeakStr;
        // par holds the parameter definition found in paramList by name, or null when the list has
        // no such entry. That null test decides whether the unit and timestamp lookups run.
        Parameter par;
        // The measuring type decoded from the device type id selects which set of pages is
        // written.
        ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(context.DeviceTypeId);
        // For PMD67 both units are taken from the device. strUnit set here is overwritten again
        // before each use in the P2 branch.
        if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
        {
          strUnit = unitList.Unit(240);
          // The TempCompUnit text is formatted from the device data, using the paramList entry of
          // the same name. This formatted text, not a unit code, becomes the temperature fallback
          // for the proTrac peak rows.
          temperatureUnit = DocumentationUtil.FormattedVariableValue("TempCompUnit", context, devData, paramList.Items.GetItemByName("TempCompUnit"), dictionary, 0);
        }

        #region P2
        // P2 and P3 are tested independently and not as else-if. A device reporting another
        // platform name gets no dynamic content.
        if (context.Plattform == "P2")
        {
          // PMD67 builds separate pages for peaks, electronics, adjustment and pulse rates. Other
          // P2 types write their peak rows directly into parentElement without a page wrapper.
          if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
          {
            // Peak - Minimal -/ maximal Werte
            ProTracFunctions proTracFunctions;
            // The cast assumes the function set registered for this namespace is ProTracFunctions.
            // Any other type throws InvalidCastException here.
            proTracFunctions = (ProTracFunctions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            // elementMain is reused for every page of the proTrac branch. A new SXmlElement
            // replaces it only after the previous page has been attached to parentElement.
            SXmlElement elementMain;
            // Rows passed to AddParameter together with elementMain collect on this element until
            // it is attached.
            elementMain = new SXmlElement("Page");
            // GUIVisible false keeps these pages out of the on-screen view, so they appear only in
            // the printed documentation. This applies to every page built here.
            Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
            // PageName names the page in the generated documentation, and each page built in this
            // branch gets its own name.
            Documentation.AddAttribute("PageName", "PeakMeasValMinMax", elementMain);
            // The label is looked up by text id in the dictionary, so the displayed wording
            // depends on the dictionary in use.
            Documentation.AddAttribute("Label", dictionary.Text("editor1_sId_436"), elementMain);

            // strUnit becomes the formatted DeviceUnit value, read through the paramList entry of
            // the same name. It is the fallback for both measured-value peak rows on this page.
            strUnit = DocumentationUtil.FormattedVariableValue("DeviceUnit", context, devData, paramList.Items.GetItemByName("DeviceUnit"), dictionary, 0);
            // The device unit is the fallback for the peak rows. It remains in place only when the
            // parameter is not found in paramList.
            MinMaxPeakStr = strUnit;
            // Presence in paramList only decides whether the unit is resolved from the parameter.
            // If PeakMeasValMin is absent, the row is still written with the DeviceUnit fallback.
            par = paramList.Items.GetItemByName("PeakMeasValMin");
            if (par != null)
            {
              // A UnitCode of 0 means the parameter carries no coded unit. Its free-text "Unit"
              // property is used instead. Any other code is turned into text through the unit
              // table selected for this device type.
              int unitCode = (int)par.GetPropertyValue("UnitCode", context, devData, null, "", 0, 0);
              // Worked case: a UnitCode of 0 takes the free-text Unit property as the unit text. A
              // nonzero code, say 7, goes to UnitString together with this device's table
              // selection, and the table decides the text.
              if (unitCode == 0)
                MinMaxPeakStr = (string)par.GetPropertyValue("Unit", context, devData, null, "", 0, "");
              else
                MinMaxPeakStr = DtmMethodsBase.UnitString(unitCode, context.TypeData.UnitTableSelection);
            }
            // The row value and label are read even when the parameter was not found in paramList.
            // Only the unit depends on that lookup.
            strValue = VariablesAccess.GetValue("PeakMeasValMin");
            strName = VariablesAccess.GetName("PeakMeasValMin");
            // Each row is written as the value, one space, then the unit. An empty unit still
            // leaves a trailing space.
            AddParameter("PeakMeasValMin", strName, strValue + " " + MinMaxPeakStr, elementMain);
            // The timestamp row is gated on paramList, but its raw value is read from
            // devData.GetVariable and dereferenced directly. The device data is therefore expected
            // to hold the variable whenever paramList lists it.
            par = paramList.Items.GetItemByName("PeakMeasValMinTime");
            if (par != null)
            {
              // The timestamp row is added only when the parameter exists. Its raw string is
              // converted by PeakValTimeStr, not by the epoch conversion used on P3.
              strValue = proTracFunctions.PeakValTimeStr(devData.GetVariable("PeakMeasValMinTime").ValueStr);
              strName = VariablesAccess.GetName("PeakMeasValMinTime");
              // The timestamp row carries no unit, so the converted text is added as it is.
              AddParameter("PeakMeasValMinTime", strName, strValue, elementMain);
            }

            // The unit is reset before the maximum so that a unit found for the minimum does not
            // carry over into the maximum row.
            MinMaxPeakStr = strUnit;
            // The maximum repeats the minimum's steps: fallback unit, optional unit lookup, value
            // row, then an optional timestamp row.
            par = paramList.Items.GetItemByName("PeakMeasValMax");
            if (par != null)
            {
              int unitCode = (int)par.GetPropertyValue("UnitCode", context, devData, null, "", 0, 0);
              if (unitCode == 0)
                MinMaxPeakStr = (string)par.GetPropertyValue("Unit", context, devData, null, "", 0, "");
              else
                MinMaxPeakStr = DtmMethodsBase.UnitString(unitCode, context.TypeData.UnitTableSelection);
            }
            // strValue and strName are read again for the maximum, so nothing from the minimum row
            // or its timestamp row remains in them.
            strValue = VariablesAccess.GetValue("PeakMeasValMax");
            strName = VariablesAccess.GetName("PeakMeasValMax");
            // Rows on this page appear in the order minimum, minimum time, maximum, maximum time.
            // A missing time parameter drops only its own row.
            AddParameter("PeakMeasValMax", strName, strValue + " " + MinMaxPeakStr, elementMain);
            par = paramList.Items.GetItemByName("PeakMeasValMaxTime");
            if (par != null)
            {
              // The maximum timestamp is converted by the same PeakValTimeStr call, taking the raw
              // ValueStr of its device variable.
              strValue = proTracFunctions.PeakValTimeStr(devData.GetVariable("PeakMeasValMaxTime").ValueStr);
              strName = VariablesAccess.GetName("PeakMeasValMaxTime");
              AddParameter("PeakMeasValMaxTime", strName, strValue, elementMain);
            }
            // A page is attached to parentElement only after all its rows are added, so the rows
            // appear in the order they were added.
            parentElement.AddElement(elementMain);

            // The temperature peak page is written only if the device data holds PeakTempValMin.
            // Devices without a temperature peak get no empty page.
            if (devData.GetVariable("PeakTempValMin") != null)
            {
              // A fresh element is created here, so the peak page already attached keeps its rows
              // and this page starts empty.
              elementMain = new SXmlElement("Page");
              Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
              Documentation.AddAttribute("PageName", "PeakTempMinMax", elementMain);
              // This label id is also used for the electronics temperature pages in the P3 block.
              Documentation.AddAttribute("Label", dictionary.Text("editor2_sId_372"), elementMain);

              // Temperature peaks fall back to temperatureUnit. For PMD67 that is the formatted
              // TempCompUnit value, otherwise unit table entry 32.
              MinMaxPeakStr = temperatureUnit;
              // The existence check above looked at devData, while this lookup uses paramList. If
              // PeakTempValMin is missing from paramList, the row shows temperatureUnit.
              par = paramList.Items.GetItemByName("PeakTempValMin");
              if (par != null)
              {
                // Same rule as the measured-value rows: code 0 means the free-text unit, and any
                // other code goes through UnitString.
                int unitCode = (int)par.GetPropertyValue("UnitCode", context, devData, null, "", 0, 0);
                if (unitCode == 0)
                  MinMaxPeakStr = (string)par.GetPropertyValue("Unit", context, devData, null, "", 0, "");
                else
                  MinMaxPeakStr = DtmMethodsBase.UnitString(unitCode, context.TypeData.UnitTableSelection);
              }
              // The temperature rows are read through VariablesAccess like the measured-value
              // rows, with no status check on this platform.
              strValue = VariablesAccess.GetValue("PeakTempValMin");
              strName = VariablesAccess.GetName("PeakTempValMin");
              AddParameter("PeakTempValMin", strName, strValue + " " + MinMaxPeakStr, elementMain);
              // PeakTempValMinTime is checked on its own, so the time row can be missing while the
              // temperature value row is present.
              par = paramList.Items.GetItemByName("PeakTempValMinTime");
              if (par != null)
              {
                // Temperature peak timestamps use the same PeakValTimeStr conversion as the
                // measured-value peaks.
                strValue = proTracFunctions.PeakValTimeStr(devData.GetVariable("PeakTempValMinTime").ValueStr);
                strName = VariablesAccess.GetName("PeakTempValMinTime");
                AddParameter("PeakTempValMinTime", strName, strValue, elementMain);
              }

              // Worked case: PeakTempValMin carries UnitCode 0 with a free-text unit, and
              // PeakTempValMax is missing from paramList. Because of this reset, the maximum row
              // shows temperatureUnit and not the minimum's free text.
              MinMaxPeakStr = temperatureUnit;
              par = paramList.Items.GetItemByName("PeakTempValMax");
              if (par != null)
              {
                int unitCode = (int)par.GetPropertyValue("UnitCode", context, devData, null, "", 0, 0);
                if (unitCode == 0)
                  MinMaxPeakStr = (string)par.GetPropertyValue("Unit", context, devData, null, "", 0, "");
                else
                  MinMaxPeakStr = DtmMethodsBase.UnitString(unitCode, context.TypeData.UnitTableSelection);
              }
              strValue = VariablesAccess.GetValue("PeakTempValMax");
              strName = VariablesAccess.GetName("PeakTempValMax");
              AddParameter("PeakTempValMax", strName, strValue + " " + MinMaxPeakStr, elementMain);
              par = paramList.Items.GetItemByName("PeakTempValMaxTime");
              if (par != null)
              {
                strValue = proTracFunctions.PeakValTimeStr(devData.GetVariable("PeakTempValMaxTime").ValueStr);
                strName = VariablesAccess.GetName("PeakTempValMaxTime");
                AddParameter("PeakTempValMaxTime", strName, strValue, elementMain);
              }
              // The temperature page is attached inside the existence check, so it follows the
              // measured-value page only when the device has temperature peaks.
              parentElement.AddElement(elementMain);
            }

            // Electronicwerte
            elementMain = new SXmlElement("Page");
            // The electronics page is built unconditionally for proTrac, unlike the temperature
            // page before it.
            Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
            Documentation.AddAttribute("PageName", "ElektronikValues", elementMain);
            Documentation.AddAttribute("Label", dictionary.Text("2237"), elementMain);

            // Gauge temperature uses the unit code as given, with no free-text fallback for code
            // 0.
            par = paramList.Items.GetItemByName("GaugeTemperature");
            if (par != null)
            {
              int unitCode = (int)par.GetPropertyValue("UnitCode", context, devData, null, "", 0, 0);
              // UnitString receives the code exactly as read, including 0, and the table selection
              // decides the resulting text.
              MinMaxPeakStr = DtmMethodsBase.UnitString(unitCode, context.TypeData.UnitTableSelection);
            }
            strValue = VariablesAccess.GetValue("GaugeTemperature");
            strName = VariablesAccess.GetName("GaugeTemperature");
            AddParameter("GaugeTemperature", strName, strValue + " " + MinMaxPeakStr, elementMain);

            // The PMT voltage rows are read and written without any status or existence check.
            strValue = VariablesAccess.GetValue("PmtVoltageCalibration");
            strName = VariablesAccess.GetName("PmtVoltageCalibration");
            // The PMT voltages are always labelled in volts. No unit is read from the device for
            // them.
            AddParameter("PmtVoltageCalibration", strName, strValue + " V", elementMain);
            strValue = VariablesAccess.GetValue("PmtVoltageActual");
            strName = VariablesAccess.GetName("PmtVoltageActual");
            AddParameter("PmtVoltageActual", strName, strValue + " V", elementMain);
            parentElement.AddElement(elementMain);

            //Abgleichwerte
            elementMain = new SXmlElement("Page");
            // The adjustment page collects DeltaI, then the rows picked by the application type,
            // then the optional vapour rows and adaptive filter rows, in that order.
            Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
            Documentation.AddAttribute("PageName", "AdjustmentValues", elementMain);
            Documentation.AddAttribute("Label", dictionary.Text("editor1_sId_334"), elementMain);

            // DeltaI
            strValue = VariablesAccess.GetValue("DeltaI");
            // DeltaI is written for every application type and is labelled in percent.
            strName = VariablesAccess.GetName("DeltaI");
            AddParameter("DeltaI", strName, strValue + " %", elementMain);

            // The application type selects which adjustment values follow. Values other than 2, 3,
            // 5 and 8 add only DeltaI.
            int appType = argIDtmMethodArgument.Variables.GetVariable("ApplicationTypeSel").ValueInt;
            // Worked case: ApplicationTypeSel 3 or 8 writes the two switching points, plus the
            // sample count when AdhereVisible is true. A value of 5 writes only CorrelationCoeff,
            // and 2 writes the coefficient, the null count rate and CorrelationCoeff. A value of 0
            // writes none of these rows.
            switch (appType)
            {
              // Density adjustment adds the absorption coefficient and the correlation coefficient
              // without a unit, and the null count rate in counts per second.
              case 2:
                // Adjustment = Density
                strValue = VariablesAccess.GetValue("AdjDensityAbsCoeff");
                strName = VariablesAccess.GetName("AdjDensityAbsCoeff");
                AddParameter("AdjDensityAbsCoeff", strName, strValue, elementMain);
                strValue = VariablesAccess.GetValue("NullCountRate");
                // NullCountRate is labelled in counts per second, like the point-level switching
                // points and the PMT count rate.
                strName = VariablesAccess.GetName("NullCountRate");
                AddParameter("NullCountRate", strName, strValue + " ct/s", elementMain);
                strValue = VariablesAccess.GetValue("CorrelationCoeff");
                strName = VariablesAccess.GetName("CorrelationCoeff");
                AddParameter("CorrelationCoeff", strName, strValue, elementMain);
                break;
              // Types 3 and 8 share the point-level switching points, given in counts per second.
              case 3:
              case 8:
                // Adjustment = Point level
                strValue = VariablesAccess.GetValue("PointLevelLowerSwitchingPoint");
                // The switching points are read through VariablesAccess like every other P2 row,
                // with no status check.
                strName = VariablesAccess.GetName("PointLevelLowerSwitchingPoint");
                AddParameter("PointLevelLowerSwitchingPoint", strName, strValue + " ct/s", elementMain);
                strValue = VariablesAccess.GetValue("PointLevelUpperSwitchingPoint");
                strName = VariablesAccess.GetName("PointLevelUpperSwitchingPoint");
                AddParameter("PointLevelUpperSwitchingPoint", strName, strValue + " ct/s", elementMain);
                //PointLevelNumSamples
                if (proTracFunctions.AdhereVisible(argIDtmMethodArgument))
                {
                  // The sample count row is written only when AdhereVisible is true for the same
                  // method argument, and it is labelled in seconds.
                  strValue = VariablesAccess.GetValue("PointLevelNumSamples");
                  strName = VariablesAccess.GetName("PointLevelNumSamples");
                  AddParameter("PointLevelNumSamples", strName, strValue + " s", elementMain);
                }
                break;
              // Complex adjustment writes only CorrelationCoeff, so that row appears for types 2
              // and 5 but not for 3 or 8.
              case 5:
                // Adjustment = Complexic
                strValue = VariablesAccess.GetValue("CorrelationCoeff");
                strName = VariablesAccess.GetName("CorrelationCoeff");
                AddParameter("CorrelationCoeff", strName, strValue, elementMain);
                break;
            }

            // Vapour compensation rows follow the same visibility rule as the editor input.
            if (proTracFunctions.InpVaporCompVisible(argIDtmMethodArgument))
            {
              // Dampfkompensation
              strValue = VariablesAccess.GetValue("VaporCorrectionFactor");
              // The vapour correction factor and vapour gain are written without units.
              strName = VariablesAccess.GetName("VaporCorrectionFactor");
              AddParameter("VaporCorrectionFactor", strName, strValue, elementMain);
              strValue = VariablesAccess.GetValue("VaporGain");
              strName = VariablesAccess.GetName("VaporGain");
              AddParameter("VaporGain", strName, strValue, elementMain);
            }

            // The adaptive filter rows depend only on DiagnosisDampingFilterAutoVisible,
            // independent of the application type and of the vapour check.
            if (proTracFunctions.DiagnosisDampingFilterAutoVisible(argIDtmMethodArgument))
            {
              // Adaptives Filter
              strValue = VariablesAccess.GetValue("AdaptiveFilterAccuracy");
              strName = VariablesAccess.GetName("AdaptiveFilterAccuracy");
              // Accuracy is labelled in percent and time in seconds. These unit texts are fixed
              // here and not read from the device.
              AddParameter("AdaptiveFilterAccuracy", strName, strValue + " %", elementMain);
              strValue = VariablesAccess.GetValue("AdaptiveFilterTime");
              strName = VariablesAccess.GetName("AdaptiveFilterTime");
              AddParameter("AdaptiveFilterTime", strName, strValue + " s", elementMain);
            }
            // The adjustment page is attached even when only DeltaI was added.
            parentElement.AddElement(elementMain);

            // Pulsratenwerte
            elementMain = new SXmlElement("Page");
            // The pulse rate page is built unconditionally. It holds the PMT count rate in counts
            // per second, followed by two unitless factors.
            Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
            Documentation.AddAttribute("PageName", "PulseRateValues", elementMain);
            Documentation.AddAttribute("Label", dictionary.Text("editor1_sId_452"), elementMain);

            // Zählrate PMT
            strValue = VariablesAccess.GetValue("CountRatePMT");
            strName = VariablesAccess.GetName("CountRatePMT");
            AddParameter("CountRatePMT", strName, strValue + " ct/s", elementMain);

            // KompFaktor
            strValue = VariablesAccess.GetValue("DecayCompensationFactor");
            // DecayCompensationFactor and StandardizationFactor are written as plain values
            // without a unit.
            strName = VariablesAccess.GetName("DecayCompensationFactor");
            AddParameter("DecayCompensationFactor", strName, strValue, elementMain);

            // NormFaktor
            strValue = VariablesAccess.GetValue("StandardizationFactor");
            strName = VariablesAccess.GetName("StandardizationFactor");
            AddParameter("StandardizationFactor", strName, strValue, elementMain);
            // This is the last proTrac page. The branch attaches up to five pages: peak values,
            // optional temperature peaks, electronics, adjustment and pulse rates.
            parentElement.AddElement(elementMain);
          }
          else
          {
            // Peak - Minimal -/ maximal Werte
            strUnit = DocumentationUtil.FormattedVariableValue("DeviceUnit", context, devData, paramList.Items.GetItemByName("DeviceUnit"), dictionary, 0);
            // Other P2 measuring types use the same unit rules but write only value rows onto the
            // caller's element. They get no timestamp rows and no pages of their own.
            MinMaxPeakStr = strUnit;
            par = paramList.Items.GetItemByName("PeakMeasValMin");
            if (par != null)
            {
              int unitCode = (int)par.GetPropertyValue("UnitCode", context, devData, null, "", 0, 0);
              if (unitCode == 0)
                MinMaxPeakStr = (string)par.GetPropertyValue("Unit", context, devData, null, "", 0, "");
              else
                MinMaxPeakStr = DtmMethodsBase.UnitString(unitCode, context.TypeData.UnitTableSelection);
            }
            strValue = VariablesAccess.GetValue("PeakMeasValMin");
            strName = VariablesAccess.GetName("PeakMeasValMin");
            // Here the rows go straight into parentElement, so they sit on the caller's page.
            AddParameter("PeakMeasValMin", strName, strValue + " " + MinMaxPeakStr, parentElement);
            // The fallback is reset to strUnit, the formatted DeviceUnit, before the maximum's
            // unit lookup.
            MinMaxPeakStr = strUnit;
            par = paramList.Items.GetItemByName("PeakMeasValMax");
            if (par != null)
            {
              int unitCode = (int)par.GetPropertyValue("UnitCode", context, devData, null, "", 0, 0);
              if (unitCode == 0)
                MinMaxPeakStr = (string)par.GetPropertyValue("Unit", context, devData, null, "", 0, "");
              else
                MinMaxPeakStr = DtmMethodsBase.UnitString(unitCode, context.TypeData.UnitTableSelection);
            }
            strValue = VariablesAccess.GetValue("PeakMeasValMax");
            strName = VariablesAccess.GetName("PeakMeasValMax");
            AddParameter("PeakMeasValMax", strName, strValue + " " + MinMaxPeakStr, parentElement);

            // As for PMD67, temperature peaks are written only if the device provides
            // PeakTempValMin.
            if (devData.GetVariable("PeakTempValMin") != null)
            {
              // The measuring type in this branch is not proTrac, so temperatureUnit still holds
              // unit table entry 32. It is the fallback when PeakTempValMin is missing from
              // paramList.
              MinMaxPeakStr = temperatureUnit;
              par = paramList.Items.GetItemByName("PeakTempValMin");
              if (par != null)
              {
                int unitCode = (int)par.GetPropertyValue("UnitCode", context, devData, null, "", 0, 0);
                if (unitCode == 0)
                  MinMaxPeakStr = (string)par.GetPropertyValue("Unit", context, devData, null, "", 0, "");
                else
                  MinMaxPeakStr = DtmMethodsBase.UnitString(unitCode, context.TypeData.UnitTableSelection);
              }
              strValue = VariablesAccess.GetValue("PeakTempValMin");
              strName = VariablesAccess.GetName("PeakTempValMin");
              AddParameter("PeakTempValMin", strName, strValue + " " + MinMaxPeakStr, parentElement);

              // Reset to temperatureUnit before the maximum, so a free-text unit found for the
              // minimum does not reach the maximum row.
              MinMaxPeakStr = temperatureUnit;
              par = paramList.Items.GetItemByName("PeakTempValMax");
              if (par != null)
              {
                int unitCode = (int)par.GetPropertyValue("UnitCode", context, devData, null, "", 0, 0);
                if (unitCode == 0)
                  MinMaxPeakStr = (string)par.GetPropertyValue("Unit", context, devData, null, "", 0, "");
                else
                  MinMaxPeakStr = DtmMethodsBase.UnitString(unitCode, context.TypeData.UnitTableSelection);
              }
              strValue = VariablesAccess.GetValue("PeakTempValMax");
              strName = VariablesAccess.GetName("PeakTempValMax");
              // The temperature rows also go straight into parentElement, right after the
              // measured-value rows.
              AddParameter("PeakTempValMax", strName, strValue + " " + MinMaxPeakStr, parentElement);
            }
          }
        }
        #endregion

        #region P3
        // The P3 block follows the P2 block instead of forming an else. Both compare the same
        // platform string, so only one of them writes pages.
        if (context.Plattform == "P3")
        {
          // The cast assumes the P3 namespace maps to P3Functions. It is used for the device unit
          // name, time conversion and interface checks.
          P3Functions P3functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(argIDtmMethodArgument.Context.FunctionNameSpace);

          // utcToLocalTime stays null if creating the delegate from SetUTCtoLocalTime.Invoke
          // throws. The exception message is read but not rethrown, so the page is still built and
          // null is what reaches SetUTCtoLocalTime for every timestamp below.
          DtmMethodsBase.UtcToLocalTimeEvent utcToLocalTime = null;
          // Binding SetUtcToLocalTime.Invoke throws when SetUtcToLocalTime is null, because a
          // delegate to an instance method needs a target. The catch below turns that case into a
          // null delegate.
          try
          {
            // SetUtcToLocalTime is wrapped in the type DtmMethodsBase expects. Its Invoke method
            // is bound, not the field itself, so later reassignment of the field does not change
            // this delegate.
            utcToLocalTime = new DtmMethodsBase.UtcToLocalTimeEvent(SetUtcToLocalTime.Invoke);
          }
          catch (Exception ex)
          {
            string str = ex.Message;
          }

          // The name of the device unit parameter is supplied by the P3 function set rather than
          // being fixed, so strUnit follows whichever parameter that device type uses.
          string nameDeviceUnitParameter = P3functions.GetParNameDeviceUnit();

          {
            // strUnit set here is used for the level, interface, capacitance and pressure values.
            // Each page that has its own unit variable overwrites strUnit before its rows, so page
            // order matters: a later page relying on this value must come before any reassignment.
            strUnit = DocumentationUtil.FormattedVariableValue(nameDeviceUnitParameter, context, devData, paramList.Items.GetItemByName(nameDeviceUnitParameter), dictionary, 0);
          }

          // Measuring types that are not handled by any branch below get no P3 peak pages.
          if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
          {
            // Peak - Minimal -/ maximal Werte
            SXmlElement elementMain = new SXmlElement("Page");
            // Every flex page has the same four rows: minimum, minimum time, maximum and maximum
            // time, each with the "---" substitution.
            Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
            Documentation.AddAttribute("PageName", "UserMinMaxLevelDistance", elementMain);
            Documentation.AddAttribute("Label", dictionary.Text("editor1_sId_120210_144441"), elementMain);

            // The value text comes from VariablesAccess, while the status comes from the method
            // argument's Variables, so both must resolve the same variable name.
            strValue = VariablesAccess.GetValue("UserMinMaxLevelDistance_MinValue");
            strName = VariablesAccess.GetName("UserMinMaxLevelDistance_MinValue");
            // status is declared once per branch and reassigned for every row that follows.
            InstanceDataStatusTypes status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxLevelDistance_MinValue").Status;
            // A value whose status is defaultData is printed as "---", still followed by the
            // unit, so the row stays in the table without showing a number. Every min/max value
            // below follows this rule.
            if (status == InstanceDataStatusTypes.defaultData)
            {
              // Only the value text is replaced. strName keeps the label read above, and the unit
              // is still appended.
              strValue = "---";
            }
            AddParameter("UserMinMaxLevelDistance_MinValue", strName, strValue + " " + strUnit, elementMain);

            // The device's seconds count is passed through SetUTCtoLocalTime with the delegate
            // built above and then added to 1970-01-01. For example, a stored value of 86400
            // becomes 1970-01-02 00:00:00 before any local-time shift, and "G" formats it in the
            // current culture's short date and long time pattern.
            Int64 entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxLevelDistance_MinValueTime"), utcToLocalTime);
            // The printed date is the count returned by SetUTCtoLocalTime added to the epoch.
            // DateTime applies no further time zone shift, because this value carries no
            // DateTimeKind.
            DateTime dateTime = new DateTime(1970, 1, 1);
            // AddSeconds takes the Int64 as a double. A count whose result lies outside the
            // DateTime range throws ArgumentOutOfRangeException before the check below is reached.
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("UserMinMaxLevelDistance_MinValueTime");
            // The time row checks its own variable's status, separate from the value row's status.
            // A value can therefore show while its time shows "---", or the other way round.
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxLevelDistance_MinValueTime").Status;
            // A non-positive time means no entry was ever recorded. It prints as "---" instead of
            // the 1970 epoch date. An adjustment status on the time variable blanks it as well.
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
            {
              // Worked case: a converted count of 0 would print the epoch date in the "G" pattern,
              // and this check turns it into "---". The same happens for any negative count.
              strValue = "---";
            }
            AddParameter("UserMinMaxLevelDistance_MinValueTime", strName, strValue, elementMain);

            // The maximum value and time repeat the minimum's steps with the _MaxValue variables.
            strValue = VariablesAccess.GetValue("UserMinMaxLevelDistance_MaxValue");
            strName = VariablesAccess.GetName("UserMinMaxLevelDistance_MaxValue");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxLevelDistance_MaxValue").Status;
            if (status == InstanceDataStatusTypes.defaultData)
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxLevelDistance_MaxValue", strName, strValue + " " + strUnit, elementMain);

            // entryTime and dateTime are reassigned, not redeclared, because the minimum time row
            // declared them.
            entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxLevelDistance_MaxValueTime"), utcToLocalTime);
            dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("UserMinMaxLevelDistance_MaxValueTime");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxLevelDistance_MaxValueTime").Status;
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxLevelDistance_MaxValueTime", strName, strValue, elementMain);
            // The level distance page is attached before the interface test, so it always comes
            // before the interface distance page.
            parentElement.AddElement(elementMain);

            // Interface distance and reliability pages exist only for interface applications.
            if (P3functions.IsInterfaceApp(argIDtmMethodArgument))
            {
              // Peak - Minimal -/ maximal Werte
              elementMain = new SXmlElement("Page");
              // The interface distance rows use strUnit, which is still the device unit because no
              // reliability page has been built yet.
              Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
              Documentation.AddAttribute("PageName", "UserMinMaxInterfaceDistance", elementMain);
              Documentation.AddAttribute("Label", dictionary.Text("editor1_sId_120210_144454"), elementMain);

              strValue = VariablesAccess.GetValue("UserMinMaxInterfaceDistance_MinValue");
              strName = VariablesAccess.GetName("UserMinMaxInterfaceDistance_MinValue");
              status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxInterfaceDistance_MinValue").Status;
              if (status == InstanceDataStatusTypes.defaultData)
              {
                strValue = "---";
              }
              AddParameter("UserMinMaxInterfaceDistance_MinValue", strName, strValue + " " + strUnit, elementMain);

              entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxInterfaceDistance_MinValueTime"), utcToLocalTime);
              dateTime = new DateTime(1970, 1, 1);
              dateTime = dateTime.AddSeconds(entryTime);
              strValue = dateTime.ToString("G");
              strName = VariablesAccess.GetName("UserMinMaxInterfaceDistance_MinValueTime");
              status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxInterfaceDistance_MinValueTime").Status;
              if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
              {
                strValue = "---";
              }
              AddParameter("UserMinMaxInterfaceDistance_MinValueTime", strName, strValue, elementMain);

              strValue = VariablesAccess.GetValue("UserMinMaxInterfaceDistance_MaxValue");
              strName = VariablesAccess.GetName("UserMinMaxInterfaceDistance_MaxValue");
              status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxInterfaceDistance_MaxValue").Status;
              if (status == InstanceDataStatusTypes.defaultData)
              {
                strValue = "---";
              }
              AddParameter("UserMinMaxInterfaceDistance_MaxValue", strName, strValue + " " + strUnit, elementMain);

              entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxInterfaceDistance_MaxValueTime"), utcToLocalTime);
              dateTime = new DateTime(1970, 1, 1);
              dateTime = dateTime.AddSeconds(entryTime);
              strValue = dateTime.ToString("G");
              strName = VariablesAccess.GetName("UserMinMaxInterfaceDistance_MaxValueTime");
              status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxInterfaceDistance_MaxValueTime").Status;
              if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
              {
                strValue = "---";
              }
              AddParameter("UserMinMaxInterfaceDistance_MaxValueTime", strName, strValue, elementMain);
              parentElement.AddElement(elementMain);
            }

            // Level reliability is written for every flex device, whether or not it is an
            // interface application.
            elementMain = new SXmlElement("Page");
            Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
            Documentation.AddAttribute("PageName", "UserMinMaxLevelReliability", elementMain);
            Documentation.AddAttribute("Label", dictionary.Text("editor1_sId_120210_151759"), elementMain);
            // Reliability has its own unit variable, which replaces the device unit for this page
            // and for any later page that does not set its own unit.
            strUnit = unitList.Unit(VariablesAccess.GetIntValue("Level_ReliabilityValue_Unit"));

            strValue = VariablesAccess.GetValue("UserMinMaxLevelReliability_MinValue");
            strName = VariablesAccess.GetName("UserMinMaxLevelReliability_MinValue");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxLevelReliability_MinValue").Status;
            if (status == InstanceDataStatusTypes.defaultData)
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxLevelReliability_MinValue", strName, strValue + " " + strUnit, elementMain);

            // Reliability times follow the same conversion and "---" rule as the distance times.
            entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxLevelReliability_MinValueTime"), utcToLocalTime);
            dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("UserMinMaxLevelReliability_MinValueTime");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxLevelReliability_MinValueTime").Status;
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxLevelReliability_MinValueTime", strName, strValue, elementMain);

            strValue = VariablesAccess.GetValue("UserMinMaxLevelReliability_MaxValue");
            strName = VariablesAccess.GetName("UserMinMaxLevelReliability_MaxValue");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxLevelReliability_MaxValue").Status;
            if (status == InstanceDataStatusTypes.defaultData)
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxLevelReliability_MaxValue", strName, strValue + " " + strUnit, elementMain);

            entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxLevelReliability_MaxValueTime"), utcToLocalTime);
            dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("UserMinMaxLevelReliability_MaxValueTime");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxLevelReliability_MaxValueTime").Status;
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxLevelReliability_MaxValueTime", strName, strValue, elementMain);
            parentElement.AddElement(elementMain);

            // IsInterfaceApp is evaluated again with the same argument. The interface reliability
            // page therefore follows level reliability under the same condition as the interface
            // distance page.
            if (P3functions.IsInterfaceApp(argIDtmMethodArgument))
            {
              // Peak - Minimal -/ maximal Werte
              elementMain = new SXmlElement("Page");
              Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
              Documentation.AddAttribute("PageName", "UserMinMaxInterfaceReliability", elementMain);
              Documentation.AddAttribute("Label", dictionary.Text("editor1_sId_120210_151849"), elementMain);
              // The interface reliability unit is read separately, even though the page layout
              // matches level reliability.
              strUnit = unitList.Unit(VariablesAccess.GetIntValue("Interface_ReliabilityValue_Unit"));

              // The interface reliability rows show strUnit from Interface_ReliabilityValue_Unit,
              // read just above.
              strValue = VariablesAccess.GetValue("UserMinMaxInterfaceReliability_MinValue");
              strName = VariablesAccess.GetName("UserMinMaxInterfaceReliability_MinValue");
              status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxInterfaceReliability_MinValue").Status;
              if (status == InstanceDataStatusTypes.defaultData)
              {
                strValue = "---";
              }
              AddParameter("UserMinMaxInterfaceReliability_MinValue", strName, strValue + " " + strUnit, elementMain);

              entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxInterfaceReliability_MinValueTime"), utcToLocalTime);
              dateTime = new DateTime(1970, 1, 1);
              dateTime = dateTime.AddSeconds(entryTime);
              strValue = dateTime.ToString("G");
              strName = VariablesAccess.GetName("UserMinMaxInterfaceReliability_MinValueTime");
              status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxInterfaceReliability_MinValueTime").Status;
              if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
              {
                strValue = "---";
              }
              AddParameter("UserMinMaxInterfaceReliability_MinValueTime", strName, strValue, elementMain);

              strValue = VariablesAccess.GetValue("UserMinMaxInterfaceReliability_MaxValue");
              strName = VariablesAccess.GetName("UserMinMaxInterfaceReliability_MaxValue");
              status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxInterfaceReliability_MaxValue").Status;
              if (status == InstanceDataStatusTypes.defaultData)
              {
                strValue = "---";
              }
              AddParameter("UserMinMaxInterfaceReliability_MaxValue", strName, strValue + " " + strUnit, elementMain);

              entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxInterfaceReliability_MaxValueTime"), utcToLocalTime);
              dateTime = new DateTime(1970, 1, 1);
              dateTime = dateTime.AddSeconds(entryTime);
              strValue = dateTime.ToString("G");
              strName = VariablesAccess.GetName("UserMinMaxInterfaceReliability_MaxValueTime");
              status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxInterfaceReliability_MaxValueTime").Status;
              if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
              {
                strValue = "---";
              }
              AddParameter("UserMinMaxInterfaceReliability_MaxValueTime", strName, strValue, elementMain);
              // Worked order for an interface application: level distance, interface distance,
              // level reliability, interface reliability, then electronics temperature. Without
              // one the order is level distance, level reliability, electronics temperature, then
              // dielectricity.
              parentElement.AddElement(elementMain);
            }

            // Peak - Minimal -/ maximal Werte - Temperature
            elementMain = new SXmlElement("Page");
            // This page reuses the label id of the P2 temperature peak page.
            Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
            Documentation.AddAttribute("PageName", "UserMinMaxElectronicTemperature", elementMain);
            Documentation.AddAttribute("Label", dictionary.Text("editor2_sId_372"), elementMain);
            // The electronics temperature unit comes from its own unit variable and is not taken
            // from temperatureUnit.
            strUnit = unitList.Unit(VariablesAccess.GetIntValue("ElectronicTemperatureValue_Unit"));

            strValue = VariablesAccess.GetValue("UserMinMaxElectronicTemperature_MinValue");
            strName = VariablesAccess.GetName("UserMinMaxElectronicTemperature_MinValue");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxElectronicTemperature_MinValue").Status;
            if (status == InstanceDataStatusTypes.defaultData)
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxElectronicTemperature_MinValue", strName, strValue + " " + strUnit, elementMain);

            entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxElectronicTemperature_MinValueTime"), utcToLocalTime);
            dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("UserMinMaxElectronicTemperature_MinValueTime");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxElectronicTemperature_MinValueTime").Status;
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxElectronicTemperature_MinValueTime", strName, strValue, elementMain);

            strValue = VariablesAccess.GetValue("UserMinMaxElectronicTemperature_MaxValue");
            strName = VariablesAccess.GetName("UserMinMaxElectronicTemperature_MaxValue");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxElectronicTemperature_MaxValue").Status;
            if (status == InstanceDataStatusTypes.defaultData)
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxElectronicTemperature_MaxValue", strName, strValue + " " + strUnit, elementMain);
            
            entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxElectronicTemperature_MaxValueTime"), utcToLocalTime);
            dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("UserMinMaxElectronicTemperature_MaxValueTime");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxElectronicTemperature_MaxValueTime").Status;
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxElectronicTemperature_MaxValueTime", strName, strValue, elementMain);
            parentElement.AddElement(elementMain);

            // Dielectric peaks are written only when this is not an interface application, so a
            // device gets either the interface pages or this one.
            if (!P3functions.IsInterfaceApp(argIDtmMethodArgument))
            {
              // Peak - Minimal -/ maximal Werte - Dielektrik
              elementMain = new SXmlElement("Page");
              Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
              Documentation.AddAttribute("PageName", "UserMinMaxDielectricity", elementMain);
              Documentation.AddAttribute("Label", dictionary.Text("editor1_sId_120210_151628"), elementMain);
              // The dielectric unit is read from DielectricityValue_Unit and replaces the
              // electronics temperature unit set for the previous page.
              strUnit = unitList.Unit(VariablesAccess.GetIntValue("DielectricityValue_Unit"));

              strValue = VariablesAccess.GetValue("UserMinMaxDielectricity_MinValue");
              strName = VariablesAccess.GetName("UserMinMaxDielectricity_MinValue");
              status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxDielectricity_MinValue").Status;
              if (status == InstanceDataStatusTypes.defaultData)
              {
                strValue = "---";
              }
              AddParameter("UserMinMaxDielectricity_MinValue", strName, strValue + " " + strUnit, elementMain);

              entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxDielectricity_MinValueTime"), utcToLocalTime);
              dateTime = new DateTime(1970, 1, 1);
              dateTime = dateTime.AddSeconds(entryTime);
              strValue = dateTime.ToString("G");
              strName = VariablesAccess.GetName("UserMinMaxDielectricity_MinValueTime");
              status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxDielectricity_MinValueTime").Status;
              if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
              {
                strValue = "---";
              }
              AddParameter("UserMinMaxDielectricity_MinValueTime", strName, strValue, elementMain);

              strValue = VariablesAccess.GetValue("UserMinMaxDielectricity_MaxValue");
              strName = VariablesAccess.GetName("UserMinMaxDielectricity_MaxValue");
              status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxDielectricity_MaxValue").Status;
              if (status == InstanceDataStatusTypes.defaultData)
              {
                strValue = "---";
              }
              AddParameter("UserMinMaxDielectricity_MaxValue", strName, strValue + " " + strUnit, elementMain);

              entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxDielectricity_MaxValueTime"), utcToLocalTime);
              dateTime = new DateTime(1970, 1, 1);
              dateTime = dateTime.AddSeconds(entryTime);
              strValue = dateTime.ToString("G");
              strName = VariablesAccess.GetName("UserMinMaxDielectricity_MaxValueTime");
              status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxDielectricity_MaxValueTime").Status;
              if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
              {
                strValue = "---";
              }
              AddParameter("UserMinMaxDielectricity_MaxValueTime", strName, strValue, elementMain);
              // The dielectric page is the last flex page and is added only in the non-interface
              // case.
              parentElement.AddElement(elementMain);
            }
          }
          else
                    if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.cap)
          {
            // Peak - Minimal -/ maximal Werte
            SXmlElement elementMain = new SXmlElement("Page");
            // The cap branch writes one peak page for the physical value and an optional
            // electronics temperature page. Its label id is also used by the puls level distance
            // page.
            Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
            Documentation.AddAttribute("PageName", "Peak_MinPhysicalValue", elementMain);
            Documentation.AddAttribute("Label", dictionary.Text("editor1_sId_140210_092723"), elementMain);

            strValue = VariablesAccess.GetValue("Peak_MinPhysicalValue");
            strName = VariablesAccess.GetName("Peak_MinPhysicalValue");
            // The status is read under the device variable name Peak_MinPhysicalValue, even though
            // the row key written below differs.
            InstanceDataStatusTypes status = argIDtmMethodArgument.Variables.GetVariable("Peak_MinPhysicalValue").Status;
            if (status == InstanceDataStatusTypes.defaultData)
            {
              strValue = "---";
            }
            // The row keys PeakMeasValMin and PeakMeasValMax are reused for the capacitance peak
            // values, while the device variables are Peak_Min and Peak_MaxPhysicalValue.
            AddParameter("PeakMeasValMin", strName, strValue + " " + strUnit, elementMain);

            // The cap time variables end in _s and pass through SetUTCtoLocalTime in the same way
            // as the flex timestamps.
            Int64 entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("Peak_TimeMinPhysicalValue_s"), utcToLocalTime);
            DateTime dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("Peak_TimeMinPhysicalValue_s");
            status = argIDtmMethodArgument.Variables.GetVariable("Peak_TimeMinPhysicalValue_s").Status;
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
            {
              strValue = "---";
            }
            AddParameter("Peak_TimeMinPhysicalValue_s", strName, strValue, elementMain);

            strValue = VariablesAccess.GetValue("Peak_MaxPhysicalValue");
            strName = VariablesAccess.GetName("Peak_MaxPhysicalValue");
            status = argIDtmMethodArgument.Variables.GetVariable("Peak_MaxPhysicalValue").Status;
            if (status == InstanceDataStatusTypes.defaultData)
            {
              strValue = "---";
            }
            AddParameter("PeakMeasValMax", strName, strValue + " " + strUnit, elementMain);

            entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("Peak_TimeMaxPhysicalValue_s"), utcToLocalTime);
            dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("Peak_TimeMaxPhysicalValue_s");
            status = argIDtmMethodArgument.Variables.GetVariable("Peak_TimeMaxPhysicalValue_s").Status;
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
            {
              strValue = "---";
            }
            AddParameter("Peak_TimeMaxPhysicalValue_s", strName, strValue, elementMain);
            parentElement.AddElement(elementMain);

            // The electronics temperature page is written only if the device data holds
            // Peak_MinElectronicTemperature.
            if (devData.GetVariable("Peak_MinElectronicTemperature") != null)
            {
              elementMain = new SXmlElement("Page");
              Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
              Documentation.AddAttribute("PageName", "Peak_MinElectronicTemperature", elementMain);
              Documentation.AddAttribute("Label", dictionary.Text("editor2_sId_372"), elementMain);
              // The cap electronics temperature unit comes from ElectronicTemperature_Unit. The
              // flex, pressure and puls branches read ElectronicTemperatureValue_Unit instead.
              strUnit = unitList.Unit(VariablesAccess.GetIntValue("ElectronicTemperature_Unit"));

              strValue = VariablesAccess.GetValue("Peak_MinElectronicTemperature");
              strName = VariablesAccess.GetName("Peak_MinElectronicTemperature");
              status = argIDtmMethodArgument.Variables.GetVariable("Peak_MinElectronicTemperature").Status;
              if (status == InstanceDataStatusTypes.defaultData)
              {
                strValue = "---";
              }
              AddParameter("Peak_MinElectronicTemperature", strName, strValue + " " + strUnit, elementMain);

              // The electronics temperature times are read from variables without the _s suffix
              // used by the physical value times.
              entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("Peak_TimeMinElectronicTemperature"), utcToLocalTime);
              dateTime = new DateTime(1970, 1, 1);
              dateTime = dateTime.AddSeconds(entryTime);
              strValue = dateTime.ToString("G");
              strName = VariablesAccess.GetName("Peak_TimeMinElectronicTemperature");
              status = argIDtmMethodArgument.Variables.GetVariable("Peak_TimeMinElectronicTemperature").Status;
              if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
              {
                strValue = "---";
              }
              AddParameter("Peak_TimeMinElectronicTemperature", strName, strValue, elementMain);

              strValue = VariablesAccess.GetValue("Peak_MaxElectronicTemperature");
              strName = VariablesAccess.GetName("Peak_MaxElectronicTemperature");
              status = argIDtmMethodArgument.Variables.GetVariable("Peak_MaxElectronicTemperature").Status;
              if (status == InstanceDataStatusTypes.defaultData)
              {
                strValue = "---";
              }
              AddParameter("Peak_MaxElectronicTemperature", strName, strValue + " " + strUnit, elementMain);

              entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("Peak_TimeMaxElectronicTemperature"), utcToLocalTime);
              dateTime = new DateTime(1970, 1, 1);
              dateTime = dateTime.AddSeconds(entryTime);
              strValue = dateTime.ToString("G");
              strName = VariablesAccess.GetName("Peak_TimeMaxElectronicTemperature");
              status = argIDtmMethodArgument.Variables.GetVariable("Peak_TimeMaxElectronicTemperature").Status;
              if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
              {
                strValue = "---";
              }
              AddParameter("Peak_TimeMaxElectronicTemperature", strName, strValue, elementMain);
              parentElement.AddElement(elementMain);
            }
          }
          else
           if ((subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs) ||
            (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel) ||
            (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif))
          {
            // Pressure types need P3BarFunctions from the same namespace. The cast fails if that
            // namespace maps to another function set.
            P3BarFunctions P3BarFunctions = (P3BarFunctions)DtmMethodsBase.GetFunctionsByNamespace(argIDtmMethodArgument.Context.FunctionNameSpace);

            // Peak - Minimal -/ maximal Werte - Druck
            SXmlElement elementMain = new SXmlElement("Page");
            // The page name Pressure is the same for all three pressure measuring types; only the
            // labels vary.
            Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
            Documentation.AddAttribute("PageName", "Pressure", elementMain);
            // The page label and the four row labels come from P3BarFunctions and not from the
            // variable names, so they can differ between absolute, relative and differential
            // pressure.
            Documentation.AddAttribute("Label", dictionary.Text(P3BarFunctions.SetLabelIdPeak(argIDtmMethodArgument)), elementMain);
            // strUnit is still the device unit from nameDeviceUnitParameter here, because no unit
            // variable is read before this page.
            strValue = VariablesAccess.GetValue("UserMinMaxValuePhysical_MinValue");
            strName = VariablesAccess.GetName("UserMinMaxValuePhysical_MinValue");
            InstanceDataStatusTypes status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxValuePhysical_MinValue").Status;
            // Without braces the if governs only this assignment, and the following AddParameter
            // always runs.
            if (status == InstanceDataStatusTypes.defaultData)
              strValue = "---";
            // strName is read but not used here. The label text comes from the P3BarFunctions
            // label id.
            AddParameter("UserMinMaxValuePhysical_MinValue", dictionary.Text(P3BarFunctions.SetMinMaxMinPhysLabelId(argIDtmMethodArgument)), strValue + " " + strUnit, elementMain);

            Int64 entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxValuePhysical_MinValueTime"), utcToLocalTime);
            DateTime dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("UserMinMaxValuePhysical_MinValueTime");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxValuePhysical_MinValueTime").Status;
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
              strValue = "---";
            // The time label also comes from P3BarFunctions, so all four rows and the page label
            // use its text ids.
            AddParameter("UserMinMaxValuePhysical_MinValueTime", dictionary.Text(P3BarFunctions.SetMinMaxMinTimeLabelId(argIDtmMethodArgument)), strValue, elementMain);

            strValue = VariablesAccess.GetValue("UserMinMaxValuePhysical_MaxValue");
            strName = VariablesAccess.GetName("UserMinMaxValuePhysical_MaxValue");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxValuePhysical_MaxValue").Status;
            if (status == InstanceDataStatusTypes.defaultData)
              strValue = "---";
            AddParameter("UserMinMaxValuePhysical_MaxValue", dictionary.Text(P3BarFunctions.SetMinMaxMaxPhysLabelId(argIDtmMethodArgument)), strValue + " " + strUnit, elementMain);

            entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxValuePhysical_MaxValueTime"), utcToLocalTime);
            dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("UserMinMaxValuePhysical_MaxValueTime");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxValuePhysical_MaxValueTime").Status;
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
              strValue = "---";
            AddParameter("UserMinMaxValuePhysical_MaxValueTime", dictionary.Text(P3BarFunctions.SetMinMaxMaxTimeLabelId(argIDtmMethodArgument)), strValue, elementMain);
            parentElement.AddElement(elementMain);

            // The static pressure page appears only when ServiceMinMaxStaticPressureVisible allows
            // it. It reuses strUnit, which is still the device unit at this point.
            if (P3BarFunctions.ServiceMinMaxStaticPressureVisible(argIDtmMethodArgument))
            {
              // The static pressure page label comes from argIDtmMethodArgument.Dictionary and not
              // from the dictionary field. The row labels come from the variable names as usual.
              elementMain = new SXmlElement("Page");
              Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
              Documentation.AddAttribute("PageName", "StaticPressure", elementMain);
              Documentation.AddAttribute("Label", argIDtmMethodArgument.Dictionary.Text("editor1_sId_130611_144323"), elementMain); // Statischer Druck
              strValue = VariablesAccess.GetValue("UserMinMaxSensorStaticPressureValue_MinValue");
              strName = VariablesAccess.GetName("UserMinMaxSensorStaticPressureValue_MinValue");
              status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxSensorStaticPressureValue_MinValue").Status;
              if (status == InstanceDataStatusTypes.defaultData)
                strValue = "---";

              AddParameter("UserMinMaxSensorStaticPressureValue_MinValue", strName, strValue + " " + strUnit, elementMain);

              // The static pressure times follow the same conversion and "---" rule as the
              // physical value times.
              entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxSensorStaticPressureValue_MinValueTime"), utcToLocalTime);
              dateTime = new DateTime(1970, 1, 1);
              dateTime = dateTime.AddSeconds(entryTime);
              strValue = dateTime.ToString("G");
              strName = VariablesAccess.GetName("UserMinMaxSensorStaticPressureValue_MinValueTime");
              status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxSensorStaticPressureValue_MinValueTime").Status;
              if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
                strValue = "---";
              AddParameter("UserMinMaxSensorStaticPressureValue_MinValueTime", strName, strValue, elementMain);

              strValue = VariablesAccess.GetValue("UserMinMaxSensorStaticPressureValue_MaxValue");
              strName = VariablesAccess.GetName("UserMinMaxSensorStaticPressureValue_MaxValue");
              status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxSensorStaticPressureValue_MaxValue").Status;
              if (status == InstanceDataStatusTypes.defaultData)
                strValue = "---";
              AddParameter("UserMinMaxSensorStaticPressureValue_MaxValue", strName, strValue + " " + strUnit, elementMain);

              entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxSensorStaticPressureValue_MaxValueTime"), utcToLocalTime);
              dateTime = new DateTime(1970, 1, 1);
              dateTime = dateTime.AddSeconds(entryTime);
              strValue = dateTime.ToString("G");
              strName = VariablesAccess.GetName("UserMinMaxSensorStaticPressureValue_MaxValueTime");
              status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxSensorStaticPressureValue_MaxValueTime").Status;
              if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
                strValue = "---";
              AddParameter("UserMinMaxSensorStaticPressureValue_MaxValueTime", strName, strValue, elementMain);
              parentElement.AddElement(elementMain);
            }
            // Peak - Minimal -/ maximal Werte - Elektronik Temperature
            elementMain = new SXmlElement("Page");
            // The electronics temperature page is built for every pressure type, whether or not
            // the static pressure page was written.
            Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
            Documentation.AddAttribute("PageName", "ElectronicTemperature", elementMain);
            Documentation.AddAttribute("Label", argIDtmMethodArgument.Dictionary.Text("editor2_sId_372"), elementMain);
            // The electronics temperature unit is set here, after the pressure pages, so those
            // pages keep the device unit.
            strUnit = unitList.Unit(VariablesAccess.GetIntValue("ElectronicTemperatureValue_Unit"));
            strValue = VariablesAccess.GetValue("UserMinMaxElectronicTemperature_MinValue");
            strName = VariablesAccess.GetName("UserMinMaxElectronicTemperature_MinValue");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxElectronicTemperature_MinValue").Status;
            if (status == InstanceDataStatusTypes.defaultData)
              strValue = "---";
            AddParameter("UserMinMaxElectronicTemperature_MinValue", strName, strValue + " " + strUnit, elementMain);

            entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxElectronicTemperature_MinValueTime"), utcToLocalTime);
            dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("UserMinMaxElectronicTemperature_MinValueTime");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxElectronicTemperature_MinValueTime").Status;
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
              strValue = "---";
            AddParameter("UserMinMaxElectronicTemperature_MinValueTime", strName, strValue, elementMain);

            strValue = VariablesAccess.GetValue("UserMinMaxElectronicTemperature_MaxValue");
            strName = VariablesAccess.GetName("UserMinMaxElectronicTemperature_MaxValue");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxElectronicTemperature_MaxValue").Status;
            if (status == InstanceDataStatusTypes.defaultData)
              strValue = "---";
            AddParameter("UserMinMaxElectronicTemperature_MaxValue", strName, strValue + " " + strUnit, elementMain);

            entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxElectronicTemperature_MaxValueTime"), utcToLocalTime);
            dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("UserMinMaxElectronicTemperature_MaxValueTime");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxElectronicTemperature_MaxValueTime").Status;
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
              strValue = "---";
            AddParameter("UserMinMaxElectronicTemperature_MaxValueTime", strName, strValue, elementMain);
            // The sensor temperature page follows with its own unit and is attached last for all
            // three pressure types.
            parentElement.AddElement(elementMain);

            // Peak - Minimal -/ maximal Werte - Sensor Temperature
            elementMain = new SXmlElement("Page");
            Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
            Documentation.AddAttribute("PageName", "SensorTemperature", elementMain);
            Documentation.AddAttribute("Label", argIDtmMethodArgument.Dictionary.Text("editor1_sId_130610_165617"), elementMain);
            // The sensor temperature has its own unit variable, separate from the electronics
            // temperature unit.
            strUnit = unitList.Unit(VariablesAccess.GetIntValue("SensorTemperatureValue_Unit"));
            strValue = VariablesAccess.GetValue("UserMinMaxSensorTemperatureValue_MinValue");
            strName = VariablesAccess.GetName("UserMinMaxSensorTemperatureValue_MinValue");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxSensorTemperatureValue_MinValue").Status;
            if (status == InstanceDataStatusTypes.defaultData)
              strValue = "---";
            AddParameter("UserMinMaxSensorTemperatureValue_MinValue", strName, strValue + " " + strUnit, elementMain);

            entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxSensorTemperatureValue_MinValueTime"), utcToLocalTime);
            dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("UserMinMaxSensorTemperatureValue_MinValueTime");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxSensorTemperatureValue_MinValueTime").Status;
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
              strValue = "---";
            AddParameter("UserMinMaxSensorTemperatureValue_MinValueTime", strName, strValue, elementMain);

            strValue = VariablesAccess.GetValue("UserMinMaxSensorTemperatureValue_MaxValue");
            strName = VariablesAccess.GetName("UserMinMaxSensorTemperatureValue_MaxValue");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxSensorTemperatureValue_MaxValue").Status;
            if (status == InstanceDataStatusTypes.defaultData)
              strValue = "---";
            AddParameter("UserMinMaxSensorTemperatureValue_MaxValue", strName, strValue + " " + strUnit, elementMain);

            entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxSensorTemperatureValue_MaxValueTime"), utcToLocalTime);
            dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("UserMinMaxSensorTemperatureValue_MaxValueTime");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxSensorTemperatureValue_MaxValueTime").Status;
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
              strValue = "---";
            AddParameter("UserMinMaxSensorTemperatureValue_MaxValueTime", strName, strValue, elementMain);
            parentElement.AddElement(elementMain);
          }
          else
                    if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
          {
            // Peak - Minimal -/ maximal Werte
            SXmlElement elementMain = new SXmlElement("Page");
            // The puls page name matches the flex level distance page, but its label id is the one
            // used for the cap physical value page.
            Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
            Documentation.AddAttribute("PageName", "UserMinMaxLevelDistance", elementMain);
            Documentation.AddAttribute("Label", dictionary.Text("editor1_sId_140210_092723"), elementMain);

            strValue = VariablesAccess.GetValue("UserMinMaxLevelDistance_MinValue");
            strName = VariablesAccess.GetName("UserMinMaxLevelDistance_MinValue");
            InstanceDataStatusTypes status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxLevelDistance_MinValue").Status;
            if (status == InstanceDataStatusTypes.defaultData)
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxLevelDistance_MinValue", strName, strValue + " " + strUnit, elementMain);

            // The puls timestamps are converted exactly as in the flex branch and read from the
            // same variable names.
            Int64 entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxLevelDistance_MinValueTime"), utcToLocalTime);
            DateTime dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("UserMinMaxLevelDistance_MinValueTime");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxLevelDistance_MinValueTime").Status;
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxLevelDistance_MinValueTime", strName, strValue, elementMain);

            strValue = VariablesAccess.GetValue("UserMinMaxLevelDistance_MaxValue");
            strName = VariablesAccess.GetName("UserMinMaxLevelDistance_MaxValue");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxLevelDistance_MaxValue").Status;
            if (status == InstanceDataStatusTypes.defaultData)
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxLevelDistance_MaxValue", strName, strValue + " " + strUnit, elementMain);

            entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxLevelDistance_MaxValueTime"), utcToLocalTime);
            dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("UserMinMaxLevelDistance_MaxValueTime");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxLevelDistance_MaxValueTime").Status;
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxLevelDistance_MaxValueTime", strName, strValue, elementMain);
            parentElement.AddElement(elementMain);

            elementMain = new SXmlElement("Page");
            Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
            Documentation.AddAttribute("PageName", "UserMinMaxLevelReliability", elementMain);
            // The puls level reliability page uses its own label id, different from the one in the
            // flex branch.
            Documentation.AddAttribute("Label", dictionary.Text("editor1_sId_140210_092645"), elementMain);
            // The reliability unit replaces the device unit from this page on.
            strUnit = unitList.Unit(VariablesAccess.GetIntValue("Level_ReliabilityValue_Unit"));

            strValue = VariablesAccess.GetValue("UserMinMaxLevelReliability_MinValue");
            strName = VariablesAccess.GetName("UserMinMaxLevelReliability_MinValue");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxLevelReliability_MinValue").Status;
            if (status == InstanceDataStatusTypes.defaultData)
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxLevelReliability_MinValue", strName, strValue + " " + strUnit, elementMain);

            entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxLevelReliability_MinValueTime"), utcToLocalTime);
            dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("UserMinMaxLevelReliability_MinValueTime");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxLevelReliability_MinValueTime").Status;
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxLevelReliability_MinValueTime", strName, strValue, elementMain);

            strValue = VariablesAccess.GetValue("UserMinMaxLevelReliability_MaxValue");
            strName = VariablesAccess.GetName("UserMinMaxLevelReliability_MaxValue");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxLevelReliability_MaxValue").Status;
            if (status == InstanceDataStatusTypes.defaultData)
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxLevelReliability_MaxValue", strName, strValue + " " + strUnit, elementMain);

            entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxLevelReliability_MaxValueTime"), utcToLocalTime);
            dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("UserMinMaxLevelReliability_MaxValueTime");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxLevelReliability_MaxValueTime").Status;
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxLevelReliability_MaxValueTime", strName, strValue, elementMain);
            parentElement.AddElement(elementMain);

            // Peak - Minimal -/ maximal Werte - Temperature
            elementMain = new SXmlElement("Page");
            Documentation.AddAttribute("GUIVisible", false.ToString(), elementMain);
            Documentation.AddAttribute("PageName", "UserMinMaxElectronicTemperature", elementMain);
            Documentation.AddAttribute("Label", dictionary.Text("editor2_sId_372"), elementMain);
            // The electronics temperature unit is set just before its page, as in the level
            // branch.
            strUnit = unitList.Unit(VariablesAccess.GetIntValue("ElectronicTemperatureValue_Unit"));

            strValue = VariablesAccess.GetValue("UserMinMaxElectronicTemperature_MinValue");
            strName = VariablesAccess.GetName("UserMinMaxElectronicTemperature_MinValue");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxElectronicTemperature_MinValue").Status;
            if (status == InstanceDataStatusTypes.defaultData)
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxElectronicTemperature_MinValue", strName, strValue + " " + strUnit, elementMain);

            entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxElectronicTemperature_MinValueTime"), utcToLocalTime);
            dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("UserMinMaxElectronicTemperature_MinValueTime");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxElectronicTemperature_MinValueTime").Status;
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxElectronicTemperature_MinValueTime", strName, strValue, elementMain);

            strValue = VariablesAccess.GetValue("UserMinMaxElectronicTemperature_MaxValue");
            strName = VariablesAccess.GetName("UserMinMaxElectronicTemperature_MaxValue");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxElectronicTemperature_MaxValue").Status;
            if (status == InstanceDataStatusTypes.defaultData)
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxElectronicTemperature_MaxValue", strName, strValue + " " + strUnit, elementMain);

            entryTime = P3functions.SetUTCtoLocalTime(VariablesAccess.GetIntValue("UserMinMaxElectronicTemperature_MaxValueTime"), utcToLocalTime);
            dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(entryTime);
            strValue = dateTime.ToString("G");
            strName = VariablesAccess.GetName("UserMinMaxElectronicTemperature_MaxValueTime");
            status = argIDtmMethodArgument.Variables.GetVariable("UserMinMaxElectronicTemperature_MaxValueTime").Status;
            if ((status == InstanceDataStatusTypes.defaultData) || (entryTime <= 0L))
            {
              strValue = "---";
            }
            AddParameter("UserMinMaxElectronicTemperature_MaxValueTime", strName, strValue, elementMain);
            // The puls branch ends with the electronics temperature page. It writes no interface,
            // dielectric or pressure pages.
            parentElement.AddElement(elementMain);
          }
        }
        #endregion
      }
    }
  }
}
