/*
 * Builds the documentation content for a device's special pages by adding SXmlElement nodes under
 * a caller-supplied parent element. SetEnv stores the device variables, parameters, transactions,
 * context, text provider, labels and selection lists in static fields, so it must run before
 * BuildSpecialPage, and every instance created afterwards reads the same shared environment.
 * BuildSpecialPage chooses a handler by page name and returns a status code. The linearisation
 * handler in this part reads the device's linearisation table and writes three things: a numbered
 * table of its points, an image parameter whose picture comes from the PictureGenerator delegate,
 * and an optional tank table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.Documentation.Contracts.Enums;
using ZALVAREN.Documentation.Contracts.DataObjects;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using System.Linq;
using Newtonsoft.Json;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation {
    public partial class SpecialPages {
        /// <summary>
        /// Shared by every call because it is static; both the Images getter and Linearisierung
        /// create it on first use, so pictures from earlier calls stay in the list.
        /// </summary>
        internal static List<Picture> images;
        /// <summary>
        /// SetEnv fills these static fields and the handlers read them, so a second SetEnv call
        /// replaces the environment for all later pages.
        /// </summary>
        private static DtmContext context;
        private static InstanceVariables devData;
        private static TextProvider dictionary;
        private static Parameters paramList;
        private static Transactions transactionsList;

        /// <summary>
        /// Keeps PrintSelection.Default unless SetEnv is passed another value.
        /// </summary>
        private static PrintSelection printingSelection;

        /// <summary>
        /// Creates the list on first access, so callers get a list rather than null.
        /// </summary>
        public static List<Picture> Images {
            get { return images ?? (images = new List<Picture>()); }
        }
        public const int PICTURE_RAW_WIDTH = 1024;

        /// <summary>
        /// BuildSpecialPage overwrites this on every call, so the generator from the most recent
        /// call applies to any picture built afterwards.
        /// </summary>
        public static Func<PictureType, object, string> PictureGenerator { get; set; }

        /// <summary>
        /// Stores references to the given objects and copies no data, replacing whatever an earlier
        /// call set.
        /// </summary>
        public static void SetEnv(
            InstanceVariables dev,
            Parameters para,
            Transactions transList,
            DtmContext cont,
            TextProvider dict,
            EventListLabels labels,
            SelectionLists enums,
            PrintSelection printingSelection = PrintSelection.Default) {
            context = cont;
            devData = dev;
            dictionary = dict;
            paramList = para;
            transactionsList = transList;

            labelsList = labels;
            enumList = enums;

            // Qualified with the class name because the parameter of the same name hides the
            // static field.
            SpecialPages.printingSelection = printingSelection;
        }

        /// <summary>
        /// Returns 0 for known pages that get no content here and -1 for an unknown name.
        /// Echokurve, DeviceDetails and ComparisonCurve return their handler's result; every other
        /// handled page returns 1. If a handler throws, the message is traced and rc keeps the
        /// value it had before the call, so a throwing Echokurve still yields 1.
        /// </summary>
        public static int BuildSpecialPage(string sPageName, SXmlElement parentElement, int BlockNo, string sChildList, LocalTimeEvents.UtcToLocalTimeEvent setUtcToLocalTime, Func<PictureType, object, string> pictureGenerator) {
            int rc = 1;
            try {
                // A fresh instance per call only carries SetUtcToLocalTime; all other state is
                // static and shared.
                SpecialPages S = new SpecialPages();
                // Set before the switch so that any handler creating a picture uses this call's
                // generator.
                PictureGenerator = pictureGenerator;

                S.SetUtcToLocalTime = setUtcToLocalTime;

                // A C# switch on a string compares with ordinal, case-sensitive equality, so
                // "echokurve" falls through to the default case.
                switch (sPageName) {
                    case "Configuration":   //Konfiguration
                        rc = 0;
                        break;
                    // All of these page names are recognised but produce no content, which is
                    // reported as 0.
                    case "Messwerte":
                    case "DTMTrend":
                    case "Simulation":
                    case "Comtest":
                    case "FirmwareUpdate":
                    case "DcMeasurement":
                    case "RealtimeClock":
                    case "ConfigurationMet":
                    case "MeasValuesMet":
                    case "SimulationMet6xx":
                    case "DiagnoseMetScanPrPage":
                    case "ScanMstPage":
                    case "C62Messstelle":
                    case "SimulationProTrac":
                    case "ErrorOverview":
                        {
                            rc = 0;
                            break;
                        }
                    case "LinearisierungTabelle":
                        S.Linearisierung(sPageName, parentElement, BlockNo);
                        break;
                    case "LinearisierungTabelleFlex80":
                        S.LinearisierungFlex80(sPageName, parentElement, BlockNo);
                        break;
                    case "LinearisierungTabelleBar80":
                        S.LinearisierungBar80(sPageName, parentElement, BlockNo);
                        break;
                    case "LinearisierungTabelleFmcw":
                        S.LinearisierungFmcw(sPageName, parentElement, BlockNo);
                        break;
                    // Both names share the same handler and the same page name is passed on.
                    case "LinearisierungTabelleMetV2":
                    case "LinearisierungTabellePuls2x":
                        S.LinearisierungV2(sPageName, parentElement, BlockNo);
                        break;
                    // All four edit pages are documented by one handler, which receives the actual
                    // page name.
                    case "LinTableEditPulsP3": // "Linearisierungstabelle" of instruments with additional pictures (75-83 are not visible )
                    case "LinTableEditPuls2x":
                    case "LinTableEditP4":
                    case "LinTableEditP2":
                        S.LinTableEditAdditionalGraphics(sPageName, parentElement, BlockNo);
                        break;
                    case "StoersignalEditieren":    //"Störsignal editieren"
                        {
                            rc = 0;
                            break;
                        }
                    case "Echodaten":
                        {
                            rc = 0;
                            break;
                        }
                    case "Echokurve":
                        rc = S.Echokurve(sPageName, parentElement, BlockNo);
                        break;
                    case "GeraeteTrend":
                        S.ShowTrend(sPageName, parentElement, BlockNo);
                        break;
                    case "GeraetetrendEinstellungen":
                        rc = 0;
                        break;
                    case "DeviceDetails":
                        rc = S.DeviceDetails(sPageName, parentElement, BlockNo);
                        break;
                    case "DiagnoseModbus":
                        S.DiagnoseModbus(sPageName, parentElement, BlockNo);
                        break;
                    case "DiagnoseSensor":
                        S.DiagnoseSensor(sPageName, parentElement, BlockNo);
                        break;
                    case "Sensorlinearisierung":
                        S.SensorLinearisierung(sPageName, parentElement, BlockNo);
                        break;
                    case "EventList":
                        S.EventList(sPageName, parentElement, BlockNo);
                        break;
                    case "InputMetScan":
                        S.InputMetScan(sPageName, parentElement, BlockNo);
                        break;
                    case "OutputsMetScan":
                        S.OutputsMetScan(sPageName, parentElement, BlockNo);
                        break;
                    case "DisplayMetScanPrPage":
                        S.DisplayMetScanPrPage(sPageName, parentElement, BlockNo);
                        break;
                    // Three page names share the DeviceTrendList handler.
                    case "DeviceTrendList":
                    case "DeviceTrendListMetV2":
                    case "DiagnosePage_Documentation":
                        S.DeviceTrendList(sPageName, parentElement, BlockNo);
                        break;
                    case "DeviceTrendConfig":
                        {
                            rc = 0;
                            break;
                        }
                    case "TrendMemoryManagement":
                        S.TrendMemoryManagement(sPageName, parentElement, BlockNo);
                        break;
                    case "StoermeldeRelaisPage":
                        S.StoermeldeRelaisPage(sPageName, parentElement, BlockNo);
                        break;
                    case "AccessProtection":
                        S.AccessProtectionPage(sPageName, parentElement, BlockNo);
                        break;
                    case "AccessProtectionPM2":
                        S.AccessProtectionPM2Page(sPageName, parentElement, BlockNo);
                        break;

                    case "C62Input":
                        S.C62Input(sPageName, parentElement, BlockNo);
                        break;
                    case "DisplayC62":
                        S.DisplayC62(sPageName, parentElement, BlockNo);
                        break;
                    case "EventOverviewPlicsMobile2":
                        S.EventOverviewPlicsMobile2(sPageName, parentElement, BlockNo);
                        break;
                    case "ErrorOverviewP3":
                        S.ErrorOverviewP3(sPageName, parentElement, BlockNo);
                        break;
                    case "EventOverview":
                        S.ErrorOverviewProTrac(sPageName, parentElement, BlockNo);
                        break;
                    case "DeviceTrend":
                        {
                            rc = 0;
                            break;
                        }
                    case "DeviceTrendStatusP3":
                        {
                            rc = 0;
                            break;
                        }
                    case "DeviceTrendStatusProTrac":
                        S.DeviceTrendStatusProTrac(sPageName, parentElement, BlockNo);
                        break;

                    //+ Funktionelle Sicherheit
                    case "AdjLinearization":
                        S.AdjLinearization(sPageName, parentElement, BlockNo);
                        break;
                    case "AdjLinearizationTrac":
                        S.AdjLinearizationTrac(sPageName, parentElement, BlockNo);
                        break;

                    case "Adj1Point":
                        S.Adj1Point(sPageName, parentElement, BlockNo);
                        break;
                    case "AdjPointXRay":
                        S.AdjPointXRay(sPageName, parentElement, BlockNo);
                        break;

                    case "TempComp":
                        S.TempComp(sPageName, parentElement, BlockNo);
                        break;

                    // "InputCommMember" for all instruments in an Meas/Comm/Main-context
                    case "InputCommMember":
                        S.InputCommMember(sPageName, parentElement, BlockNo, sChildList);
                        break;

                    // Summation and norm compensation pages are both documented by InputSummation.
                    case "InputSummation":
                    case "InputNormCompensation":
                        S.InputSummation(sPageName, parentElement, BlockNo, sChildList);
                        break;

                    case "InputStandardize":
                        S.InputStandardize(sPageName, parentElement, BlockNo, sChildList);
                        break;

                    case "InputXRayAlarm":
                        S.InputXRayAlarm(sPageName, parentElement, BlockNo, sChildList);
                        break;

                    case "InputVaporComp":
                        S.InputVaporComp(sPageName, parentElement, BlockNo, sChildList);
                        break;

                    case "VaporComp":
                        S.VaporComp(sPageName, parentElement, BlockNo, sChildList);
                        break;

                    case "SourceType":
                        S.SourceType(sPageName, parentElement, BlockNo, sChildList);
                        break;

                    // The handler's return value replaces the default of 1.
                    case "ComparisonCurve": //"Vergleichskurve"
                        rc = S.ComparisonCurve(sPageName, parentElement, BlockNo);
                        break;
                    case "EchoCurveStorage":
                        {
                            rc = 0;
                            break;
                        }
                    case "EchoCurveStorageStatusP3":
                        {
                            rc = 0;
                            break;
                        }
                    case "DeviceMemory":
                        S.DeviceMemory(sPageName, parentElement, BlockNo);
                        break;
                    case "Laborparameter":
                        S.LaborparameterP3(sPageName, parentElement, BlockNo);
                        break;
                    case "MetSensorSelectionV2":
                        S.MetSensorSelectionV2(sPageName, parentElement, BlockNo);
                        break;
                    case "DisplayAreas":
                        S.DisplayAreas(sPageName, parentElement, BlockNo);
                        break;
                    case "DisplayAreasSettings":
                        S.DisplayAreasSettings(sPageName, parentElement, BlockNo);
                        break;
                    case "DisplayMetV2":
                        S.DisplayMetV2(sPageName, parentElement, BlockNo);
                        break;
                    case "DisplayOperatingStatusMetV2":
                        S.DisplayOperatingState(sPageName, parentElement, BlockNo);
                        break;
                    case "DisplayBar3L":
                        S.DisplayBar3L(sPageName, parentElement, BlockNo);
                        break;

                    case "DisplayPoint":
                        S.DisplayPoint(sPageName, parentElement, BlockNo);
                        break;

                    case "DisplayBar2L":
                        S.DisplayBar2L(sPageName, parentElement, BlockNo);
                        break;

                    case "DisplayPuls42":
                        S.DisplayPuls42(sPageName, parentElement, BlockNo);
                        break;


                    case "DisplaySwingP4":
                        S.DisplaySwingP4(sPageName, parentElement, BlockNo);
                        break;
                    case "PlicsMobile2MstPageApp":
                        S.PlicsMobile2MstPageApp(sPageName, parentElement, BlockNo);
                        break;
                    case "HartVariables":
                        S.HartVariablesAddBurstMode(sPageName, parentElement, BlockNo);
                        break;

                    default:
                        {
                            // Any name not listed here is reported as -1.
                            rc = -1;
                            break;
                        }
                }
            }
            catch (Exception ex) {
                Trace.WriteLine("SpecialPage Exception: " + ex.Message);
            }

            return rc;
        }

        /// <summary>
        /// Documents a linearisation curve only when the selection variable exists and holds a
        /// value of 128 or more; otherwise nothing is added. When it runs, it adds a LinTab
        /// parameter holding a table, then a curve image parameter, and in some cases a tank table,
        /// in that order under parentElement.
        /// </summary>
        void Linearisierung(string sPageName, SXmlElement parentElement, int BlockNo) {
            DtmMethodsBase func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            // Stays -1 when no selection variable is found, but in that case the check below skips
            // all output.
            int CurveNumber = -1;
            // BlockNo 2 gives "LinearizationCurve2"; a BlockNo of 0 or less leaves the name
            // without a suffix.
            string linCurvePictureName = "LinearizationCurve";
            if (BlockNo > 0) linCurvePictureName = linCurvePictureName + BlockNo;
            InstanceVariable linCurveVariable = VariablesAccess.GetInstanceVariable("LinearisationTypeSel", BlockNo);

            // Falls back to the Fb-prefixed variable when the plain selection variable does not
            // exist for this block.
            if (linCurveVariable == null)
                linCurveVariable = VariablesAccess.GetInstanceVariable("FbLinearisationTypeSel", BlockNo);

            if (linCurveVariable != null) {
                CurveNumber = linCurveVariable.ValueInt;
                // Values below 128 leave the page empty.
                if (CurveNumber >= 128) {
                    // For a negative block, the LinTabX/LinTabY lookups and the visibility checks
                    // use -1 instead of the selection value, and the heading uses text 4204 rather
                    // than the numbered text.
                    if (BlockNo < 0) CurveNumber = -1;
                    InstanceVariable linTabXV = VariablesAccess.GetInstanceVariable("LinTabX", CurveNumber);
                    string linTabXvarValueStr = linTabXV.ValueStr;
                    // A table string ending in "<Scaled/>" turns on the extra Scaled column and
                    // its computed values.
                    bool bScale = linTabXvarValueStr.EndsWith("<Scaled/>");
                    //Create DtmMethodArgument
                    DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);

                    // Defaults used when a branch does not replace them: a 0..100 scale, unit 0,
                    // plain axis labels and three-decimal formats.
                    double scaled0 = 0;
                    double scaled100 = 100;
                    int scalUnit = 0;
                    bool inScale = true;
                    string LinTabPercAxis = "%";
                    string LinTabYAxis = "Lin %";
                    string LinTabXformat = "0.000";
                    string LinTabYFormat = "0.000";


                    // Flex devices of the P3 function set derive the 0% and 100% scaled values
                    // from a LinTabManager that is loaded with the adjustment, scaling, socket and
                    // vessel geometry and the device's table points.
                    if ((func is P3Functions) && (P3Functions.IsFlex(context.DeviceTypeId))) {
                        ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManager linTabMan = new ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManager();


                        double adjPhysicalDist0 = 0;
                        double adjPhysicalDist100 = 100;
                        P3Functions p3funcs = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                        // Fills adjPhysicalDist0 and adjPhysicalDist100 through ref from the
                        // min/max physical and percent adjustment values.
                        DtmMethodsBase.NormalizePhysAdjTo100Percent(
                            devData.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl,
                            devData.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl,
                            devData.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl,
                            devData.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl,
                            ref adjPhysicalDist0, // distanz die am Füllstand 0% gemessen wurde (Praktisch wo die 0% des Gefäßes bzw Füllgutes mit den Duß 0% Adjustiert wurde)
                            ref adjPhysicalDist100); // distanz die am Füllstand 100% gemessen wurde (Praktisch wo die 100% des Gefäßes bzw Füllgutes mit den Duß 100% Adjustiert wurde)
                        linTabMan.AdjDist0 = (float)adjPhysicalDist0;
                        linTabMan.AdjDist100 = (float)adjPhysicalDist100;

                        linTabMan.Scale0 = (float)(devData.GetVariable(p3funcs.GetParNameMinScale(arg)).ValueDbl); // die Lineare Distanz die als Minimalchwellwert eingestellt wurde (normalerweise 0%)
                        linTabMan.Scale100 = (float)(devData.GetVariable(p3funcs.GetParNameMaxScale(arg)).ValueDbl);  // die lineare Distanz die als Maximalchwellwert eingestellt wurde (normalerweise 100%)
                        linTabMan.SocketH = (float)devData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;  // die Stutzenhöhe
                        linTabMan.VesselH = (float)devData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;  // die Gefäßhöhe

                        // fill lintab with points from device
                        InstanceVariableArray linTabXarray = (InstanceVariableArray)devData.GetVariable("LinTabX");
                        InstanceVariableArray linTabYarray = (InstanceVariableArray)devData.GetVariable("LinTabY");
                        // Y is indexed with the same i as X, so LinTabY must have at least as many
                        // entries as LinTabX. The loop stops after loading the first point whose X
                        // is at least 100, and that point is still included.
                        for (int i = 0; i < linTabXarray.Variables.Count; i++) {
                            float pointX = (float)linTabXarray.Variables[i].ValueDbl;
                            float pointY = (float)linTabYarray.Variables[i].ValueDbl;
                            linTabMan.InitPercentTablePoint(pointX, pointY, i);
                            if (pointX >= 100) {
                                break;
                            }
                        }

                        // for the display of tank percentages
                        float point0 = linTabMan.GetDisplayedScaled(0);
                        float point100 = linTabMan.GetDisplayedScaled(100);
                        scaled0 = point0;
                        scaled100 = point100;

                        scalUnit = devData.GetVariable(p3funcs.GetParNameScalingUnit(arg)).ValueInt;
                        LinTabPercAxis = dictionary.Text("78") + " [%]";
                        LinTabYAxis = dictionary.Text("2610") + " [%]";
                        // The number of decimals comes from the FormatInfo property of LinTabX,
                        // with 3 passed as the fallback argument; a value of 2 gives "0.00", so
                        // 12.3 is written as "12.30".
                        LinTabXformat = "0." + new string('0', (int)paramList.Items.GetItemByName("LinTabX").GetPropertyValue("FormatInfo", 3));
                        // The Y format takes its decimal count from the device's scaling-format
                        // variable instead.
                        LinTabYFormat = "0." + new string('0', devData.GetVariable(p3funcs.GetParNameScalingFormat(arg)).ValueInt);
                    }
                    else {
                        //Step 1: Act_100% value und Act_0% value ermitteln
                        inScale = func.Scaled0And100PercentValues(arg, ref scaled0, ref scaled100, ref scalUnit);
                        LinTabXformat = "0." + new string('0', (int)paramList.Items.GetItemByName("LinTabX").GetPropertyValue("FormatInfo", 3));
                        // Outside the Flex branch, both columns share the X format.
                        LinTabYFormat = LinTabXformat;
                    }


                    // Step 2: Interpolier-Faktor ermitteln
                    double delta = (scaled100 - scaled0) / 100;

                    // Step 3: skalierte Werte vom 100% Act ermitteln
                    double offsetScale = scaled0; //Act_0%_Scale   

                    //Step 3: Einheit der Anlage
                    UnitList unitList = new UnitList(2);

                    // When the unit text is empty, the Scaled column header is written without a
                    // bracketed unit.
                    string systemUnit = unitList.Unit(scalUnit);

                    // Parameter-Knoten
                    SXmlElement elementParameter = new SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "LinTab", elementParameter);
                    if (CurveNumber == -1)
                        Documentation.AddAttribute("Text", dictionary.Text("4204"), elementParameter);
                    else
                        Documentation.AddAttribute("Text", dictionary.Text("6007", (linCurveVariable.ValueInt - 127).ToString()), elementParameter);
                    // Visibility and synchronisation are taken from LinTabX at the resolved curve
                    // number.
                    Documentation.AddAttribute("Visible", VariablesAccess.IsVisible("LinTabX", CurveNumber).ToString(), elementParameter);
                    Documentation.AddAttribute("Synchronized", VariablesAccess.IsSyncronized("LinTabX", CurveNumber).ToString(), elementParameter);

                    SXmlElement elementTable = new SXmlElement("Table");
                    Documentation.AddAttribute("Name", "LinTab", elementTable);
                    Documentation.AddAttribute("Visible", true.ToString(), elementTable);

                    SXmlElement elementColumnNo = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "Numbers", elementColumnNo);
                    Documentation.AddAttribute("Text", "ID", elementColumnNo);

                    SXmlElement elementColumnPercent = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "Percent", elementColumnPercent);
                    Documentation.AddAttribute("Text", LinTabPercAxis, elementColumnPercent);

                    SXmlElement elementColumnLinPercent = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "LinPercent", elementColumnLinPercent);
                    Documentation.AddAttribute("Text", LinTabYAxis, elementColumnLinPercent);

                    SXmlElement elementColumnScaled = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "Scaled", elementColumnScaled);
                    if (systemUnit != "")
                        Documentation.AddAttribute("Text", dictionary.Text("10") + " [" + systemUnit + "]", elementColumnScaled);
                    else
                        Documentation.AddAttribute("Text", dictionary.Text("10"), elementColumnScaled);

                    // These are the same X/Y tables the rows are written from; they are looked up
                    // by CurveNumber, not by BlockNo.
                    InstanceVariableArray LinTabXValues =
                        VariablesAccess.GetInstanceVariable("LinTabX", CurveNumber) as InstanceVariableArray;
                    InstanceVariableArray LinTabYValues =
                        VariablesAccess.GetInstanceVariable("LinTabY", CurveNumber) as InstanceVariableArray;

                    // The picture arrays are sized to the full table, but the loop below can stop
                    // early, so only the first pointsCount entries are passed to the graphic.
                    double[] LinTabXValuesForPic = new double[LinTabXValues.Variables.Count];
                    double[] LinTabYValuesForPic = new double[LinTabYValues.Variables.Count];

                    // Each row re-parses the stored string with DoubleParse and reformats it, then
                    // adds a cell with a 1-based index to each column.
                    for (int i = 0; i < LinTabXValues.Variables.Count; i++) {
                        //Step 2: Linearisierungspunkte Prozent in Skaliertenwert umrechnen

                        string Linx = LinTabXValues.Variables[i].ValueStr;

                        Linx = DtmMethodsBase.DoubleParse(Linx).ToString(LinTabXformat);
                        string Liny = LinTabYValues.Variables[i].ValueStr;
                        Liny = DtmMethodsBase.DoubleParse(Liny).ToString(LinTabXformat);

                        AddParameter("LinTabX_" + (i + 1), (i + 1).ToString(), Linx, elementColumnPercent);

                        AddParameter("LinTabY_" + (i + 1), (i + 1).ToString(), Liny, elementColumnLinPercent);

                        AddParameter("Number_" + (i + 1), (i + 1).ToString(), (i + 1).ToString(), elementColumnNo);

                        // The Scaled cell is computed from the formatted Y value as Y * delta +
                        // scaled0 and written with the Y format.
                        if (bScale) {
                            string skaliert = (DtmMethodsBase.DoubleParse(Liny) * delta + offsetScale).ToString(LinTabYFormat);
                            AddParameter("Scaled_" + (i + 1), (i + 1).ToString(), skaliert, elementColumnScaled);
                        }
                        LinTabXValuesForPic[i] = LinTabXValues.Variables[i].ValueDbl;
                        LinTabYValuesForPic[i] = LinTabYValues.Variables[i].ValueDbl;
                        // Setting i to the count ends the loop after the row for the first X of at
                        // least 100; X values 0, 50, 100, 0 produce three rows.
                        if (LinTabXValues.Variables[i].ValueDbl >= 100)
                            i = LinTabXValues.Variables.Count;
                    }

                    // Column order is ID, Percent, LinPercent and, only with bScale, Scaled.
                    elementTable.AddElement(elementColumnNo);
                    elementTable.AddElement(elementColumnPercent);
                    elementTable.AddElement(elementColumnLinPercent);
                    if (bScale)
                        elementTable.AddElement(elementColumnScaled);

                    elementParameter.AddElement(elementTable);
                    parentElement.AddElement(elementParameter);

                    //*************************************************************************
                    //Linearisierungskurve - Grafik
                    elementParameter = new SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", sPageName + "_Curve", elementParameter);
                    Documentation.AddAttribute("Text", dictionary.Text("3343"), elementParameter);
                    Documentation.AddAttribute("Visible", true.ToString(), elementParameter);
                    Documentation.AddAttribute("Synchronized", true.ToString(), elementParameter);
                    SXmlElement elementImage = new SXmlElement("Image");
                    Documentation.AddAttribute("Name", linCurvePictureName, elementImage);

                    elementParameter.AddElement(elementImage);
                    parentElement.AddElement(elementParameter);

                    // Ensures the shared picture list exists before any picture is added.
                    if (images == null) images = new List<Picture>();
                    // determine the right background color
                    ViewSettings viewSettings = ViewSettings.LoadFromFile(context.DtmPath + "\\xml\\ViewSettings.xml");
                    Color backColor = viewSettings.LinearisationBackgroundColorStandard;
                    ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(context.DeviceTypeId);
                    if (subDev.Plattform == "P3" && subDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif) {
                        backColor = viewSettings.LinearisationBackgroundColorNeutral;
                    }


                    // Both axes are cut to the same pointsCount, so the X and Y arrays passed to
                    // the graphic stay the same length.
                    int pointsCount = GetPointsCount(LinTabXValuesForPic); // determine the number of points to fill the values

                    // generate the graphic
                    GenerateLinPicture(
                        PictureGenerator,
                        new LinearisationCurveDto {
                            XAxisText = LinTabPercAxis,
                            XAxisValues = LinTabXValuesForPic.Take(pointsCount).ToArray(),
                            YAxisText = LinTabYAxis,
                            YAxisValues = LinTabYValuesForPic.Take(pointsCount).ToArray()
                        },
                        linCurvePictureName
                    );

                    // The tank table has three possible sources. If a LinearizationDocu_01
                    // variable exists, the tank is rebuilt from the variables and calculated.
                    // Otherwise, if the LinTabX string starts with "<", it is deserialized as a
                    // curve definition. If neither applies, no tank table is added.
                    if (arg.Variables.Exists("LinearizationDocu_01")) {
                        // mcert values
                        TankDefinitionBase tank = TankDefinitionBase.GetTankFromVariables(arg.Variables, true, arg.Context);
                        if (tank != null) {
                            // Calculate runs before LinTabTankDefinition reads the tank.
                            tank.Calculate();

                            SXmlElement tankLinTab = LinTabTankDefinition(tank, BlockNo);
                            parentElement.AddElement(tankLinTab);
                        }
                    }
                    else if (linTabXV.ValueStr.StartsWith("<")) {
                        // Deserializes the string of the LinTabX variable fetched earlier for this
                        // curve number; a null result adds nothing.
                        LinCurveDefinition tank = LinCurveDefinition.DeSerialize(linTabXV.ValueStr);
                        if (tank != null) {
                            // For the Mcert type id, the table comes from stored Mcert data rather
                            // than from the deserialized definition.
                            if (tank.TypeId == "ZALVAREN.EddDtmSuite.Runtime.Tank.TankDefinitionMcert") {
                                // mcert values
                                DtmLibrary.McertDataStorage storage;
                                // Read returns the storage through out; when it is null, no table
                                // is added.
                                McertDataStorage.Read(arg, out storage);
                                if (storage != null) {
                                    SXmlElement tankLinTab = LinTabMcertDefinition(storage, arg);
                                    parentElement.AddElement(tankLinTab);
                                }
                            }
                            else {
                                // standard/empty tank
                                SXmlElement tankLinTab = LinTabTankDefinition(tank, BlockNo);
                                parentElement.AddElement(tankLinTab);
                            }
                        }
                    }
                }
            }
        }
    }
}
