/*
 * Writes a set of backup records for one device into the service record folder. Every record
 * shares one base name built from the serial number and a caller-supplied local timestamp, so
 * callers must pass the same timestamp to each method for the records to belong together. Peak
 * indicators and comparison echo curves are collected from instance variables and a cached
 * dynamic-values XML and then serialized. The last echo curve is rebuilt from variable values into
 * an echo file, with separate layouts for the "P2" and "P3" platforms, and an optional comment is
 * written as an XML description. The export method finds every file with the shared base name, so
 * only records already written before it runs are included.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using VendorSpecifics;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using System.Xml.Serialization;
using System.Xml;


// ReSharper disable once CheckNamespace
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    /// <summary>
    /// Static helpers that share only the naming scheme serial + "_Backup_" + yyyy-MM-dd + "_" +
    /// HH-mm-ss. Each method rebuilds that base name itself from the timestamp argument, so a
    /// change to the format must be made in every copy or the export search will no longer match
    /// the other files.
    /// </summary>
    public class BackupGenerator
    {
        #region PeakIndicatorAndComparisonEchoFromDynamicData

        /// <summary>
        /// Record written by AddBackupDescription through XmlSerializer. Because every property
        /// carries XmlAttribute, each value becomes an attribute of the single root element rather
        /// than a child element.
        /// </summary>
        [Serializable]
        public class BackupDescription
        {
            [XmlAttribute]
            public string Serialnumber { get; set; }
            [XmlAttribute]
            public DateTime BackupDate { get; set; }
            [XmlAttribute]
            public string Description { get; set; }
            /// <summary>
            /// Starts at 1 for every new instance, and no code in this class assigns it afterwards,
            /// so written descriptions carry 1.
            /// </summary>
            [XmlAttribute]
            public int Version { get; set; } = 1;
        }

        /// <summary>
        /// Builds a PeakIndicators object holding device identity and comparison curves, and
        /// reports whether the device exposes min/max data at all. The out parameter is assigned on
        /// every path. The returned flag seeds foundPeakIndicators in the caller, which sets it to
        /// true again as actual values are read from XML.
        /// </summary>
        static bool InitializePeakIndicators(out PeakIndicators peakIndicators,
            DtmContext context,
            InstanceVariables devData,
            List<ComparisonEchocurve> comparisonEchos = null)
        {
            // Identity fields come from the context and the tag, name and serial variables; the
            // min/max values themselves are filled in later by the caller.
            peakIndicators = new PeakIndicators();
            peakIndicators.DeviceId = context.DeviceTypeId;
            peakIndicators.DtmVersion = context.DtmVersion;

            InstanceVariable variable = devData.GetVariable("DeviceTag");
            peakIndicators.DeviceTag = variable.ValueStr;
            variable = devData.GetVariable("DeviceName");
            peakIndicators.DeviceName = variable.ValueStr;
            variable = devData.GetVariable("Serialnumber");
            peakIndicators.Serialnumber = variable.ValueStr;

            // If SerialnumberAsciiAvailable returns false, variable still refers to the
            // "Serialnumber" variable, so SerialnumberAscii receives the plain serial number text.
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            if (functions.SerialnumberAsciiAvailable())
                variable = devData.GetVariable("SerialNumberAscii_SerialNumberAscii");
            peakIndicators.SerialnumberAscii = variable.ValueStr;

            // The "s" format gives an invariant, sortable yyyy-MM-ddTHH:mm:ss string with no
            // offset, taken from the current UTC clock rather than from the caller's backup
            // timestamp.
            peakIndicators.BackupDate = DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture);

            // Only the presence of a matching variable matters here, so the loop stops at the
            // first hit.
            bool backup = false;
            foreach (var varItem in devData.Variables)
            {
                // IDs are upper-cased with the current culture before comparison, so prefix
                // matches ignore case.
                string varCmpStr = varItem.ID.ToUpper();
                // "P2" devices mark min/max data with a PEAK prefix; every other platform value
                // uses SERVICEMINMAX or USERMINMAX prefixes.
                if (context.Plattform == "P2")
                {
                    if (varCmpStr.ToUpper().StartsWith("PEAK"))
                    {
                        backup = true;
                        break;
                    }
                }
                else
                {
                    if (varCmpStr.StartsWith("SERVICEMINMAX"))
                    {
                        backup = true;
                        break;
                    }
                    if (varCmpStr.StartsWith("USERMINMAX"))
                    {
                        backup = true;
                        break;
                    }
                }
            }
            // A null list simply adds no curves; otherwise curves are added in list order.
            if (comparisonEchos != null)
            {
                foreach (ComparisonEchocurve cg in comparisonEchos)
                {
                    peakIndicators.AddComparisonEchocurve(cg);
                }
            }

            // GetVariable returns null for an absent variable, so the SIL curve is only read when
            // the device defines it.
            if (devData.GetVariable("SilFunctionTestCurve") != null)
            {
                peakIndicators.SilFunctionTestCurve = devData.GetVariable("SilFunctionTestCurve").ValueStr;
                // The OR lets a non-empty SIL curve raise the flag but never clears a match
                // already found in the loop.
                backup |= !string.IsNullOrEmpty(peakIndicators.SilFunctionTestCurve);
            }

            return backup;
        }

        /// <summary>
        /// Collects comparison echo curves and peak indicators, fills the indicator values from the
        /// cached dynamic-values XML, and serializes the result next to the other backup records.
        /// The only output is the file; every exception, including malformed XML, is caught and
        /// written to debug output, so a failure simply leaves no peak-indicator file.
        /// </summary>
        public static void AddPeakIndicatorsAndComparisonEchoFromDynamicData(DtmMethodArgument arg, DateTime BackupRecordsLocalDate, string lastDynamicValuesXmlData)
        {
            List<ComparisonEchocurve> comparisonEchos = null;
            try
            {
                // The variable holds '#'-separated fields; at least four are required, but only
                // the first two are stored, as timestamp and curve. For example "T1#C#x#y" yields
                // TimeStamp "T1" and curve "C", while a value with three fields adds nothing.
                if (arg.Variables.GetVariable("ComparisonEchoCurve") != null)
                {
                    string value = arg.Variables.GetVariable("ComparisonEchoCurve").ValueStr;
                    string[] items = value.Split('#');
                    if (items.Length >= 4)
                    {
                        if (comparisonEchos == null)
                        { comparisonEchos = new List<ComparisonEchocurve>(); }

                        // An entry is appended unless the last entry already carries the same
                        // timestamp, so repeated reads of one curve do not produce consecutive
                        // duplicates.
                        if (comparisonEchos.Count == 0 || !comparisonEchos[comparisonEchos.Count - 1].TimeStamp.Equals(items[0]))
                        {
                            comparisonEchos.Add(new ComparisonEchocurve() { TimeStamp = items[0], ComparisonEchoCurve = items[1] });
                        }
                    }
                }
                else
                {
                    Debug.WriteLine("## no ComparisonEchoCurve");
                }

                bool foundPeakIndicators;
                PeakIndicators peakIndicators;
                bool requestPeakIndicatorConfirmation;

                // The seed comes from the variable scan, so a device with a non-empty SIL curve
                // counts as having data even if the XML contains no min/max values.
                foundPeakIndicators = InitializePeakIndicators(out peakIndicators, arg.Context, arg.Variables, comparisonEchos);

                requestPeakIndicatorConfirmation = false;
                // Nothing is serialized without dynamic-values XML, even when comparison curves
                // were found, because the file is written only inside this branch.
                if (lastDynamicValuesXmlData != null && lastDynamicValuesXmlData != "")
                {
                    XmlDocument doc = new XmlDocument();
                    // LoadXml throws on malformed text; the outer catch then ends the method
                    // without writing a file.
                    doc.LoadXml(lastDynamicValuesXmlData);
                    // The root element must be named DynValues. Any other root makes dynValues
                    // null, and the following SelectNodes call throws into the outer catch.
                    XmlElement dynValues = doc.SelectSingleNode("DynValues") as XmlElement;
                    XmlElement dynVal;
                    InstanceVariables devData = arg.Variables;
                    DtmContext context = arg.Context;
                    Parameters parameters = arg.ParameterList;
                    DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    UnitList unitList = functions.GetUnitList(arg);
                    CultureInfo culureInv = CultureInfo.InvariantCulture;

                    // Each DynVal element carries the attributes name, valueStr, unitStr, status,
                    // formatInfo and unitCode. Elements without a name are ignored.
                    foreach (XmlNode node in dynValues.SelectNodes("DynVal"))
                    {
                        dynVal = node as XmlElement;
                        if (dynVal.HasAttribute(("name")))
                        {
                            string variable = dynVal.GetAttribute("name");
                            string variableUpper = variable.ToUpper(culureInv);
                            PeakIndicator peakIndicator = null;
                            if (context.Plattform == "P2")
                            {
                                if (variableUpper.StartsWith("PEAK"))
                                {
                                    string valueStr = dynVal.GetAttribute("valueStr");
                                    string unitStr = dynVal.GetAttribute("unitStr");
                                    // Compares the raw attribute text with "3"; any other text,
                                    // including a missing attribute (empty string), marks the
                                    // value as not freshly received from the device.
                                    bool lastReceivedDataAvailable = (dynVal.GetAttribute("status")) == 3.ToString();
                                    int formatInfo = DtmMethodsBase.IntParse(dynVal.GetAttribute("formatInfo"));
                                    // The unit number comes from looking up the unit text, but a
                                    // parseable non-zero unitCode attribute takes precedence.
                                    // Absent, unparseable or "0" codes keep the looked-up number.
                                    int unitNo = unitList.UnitNo(unitStr);
                                    int unitCode;
                                    if (int.TryParse(dynVal.GetAttribute("unitCode"), out unitCode))
                                    {
                                        if (unitCode != 0)
                                        {
                                            unitNo = unitCode;
                                        }
                                    }
                                    // Decimal commas become periods, so "12,5" is stored as "12.5"
                                    // regardless of the culture that produced the XML.
                                    valueStr = valueStr.Replace(',', '.');
                                    // Cuts the name at the later of the MIN/MAX positions to get a
                                    // shared base name. "PeakDistanceMin" has MIN at index 12 and
                                    // no MAX, so it becomes "PeakDistance"; "PeakDistanceMaxTime"
                                    // also becomes "PeakDistance". All four suffixed variables of
                                    // one quantity therefore pass the same name to
                                    // GetUserPeakIndicator.
                                    int minMaxIndex = Math.Max(variableUpper.IndexOf("MIN"), variableUpper.IndexOf("MAX"));
                                    if (minMaxIndex > 0)
                                    { peakIndicator = peakIndicators.GetUserPeakIndicator(variable.Substring(0, minMaxIndex)); }
                                    else { peakIndicator = peakIndicators.GetUserPeakIndicator(variable); }
                                    // The parameter with the exact variable name supplies the
                                    // label text id, which is stored for whichever side, min or
                                    // max, this element fills.
                                    Parameter p = parameters.Items.GetItemByName(variable);
                                    string labelId = (string)p.GetPropertyValue("LabelId", "", "", arg);
                                    // The suffix tests are separate ifs, but a name ending in
                                    // MINTIME does not end in MIN, so each element updates exactly
                                    // one field group at most.
                                    if (variableUpper.EndsWith("MIN"))
                                    {
                                        peakIndicator.MinValue = valueStr;
                                        peakIndicator.Unit = unitNo;
                                        peakIndicator.Format = formatInfo;
                                        peakIndicator.MinLabelTextId = labelId;
                                        foundPeakIndicators = true;
                                        // The device-loaded flag is overwritten by each element
                                        // that updates the indicator, so it reflects the last min
                                        // or max value processed. requestPeakIndicatorConfirmation
                                        // is OR-accumulated across all elements.
                                        peakIndicator.LoadedFromDevice = lastReceivedDataAvailable;
                                        requestPeakIndicatorConfirmation |= !lastReceivedDataAvailable;
                                    }
                                    if (variableUpper.EndsWith("MAX"))
                                    {
                                        peakIndicator.MaxValue = valueStr;
                                        peakIndicator.Unit = unitNo;
                                        peakIndicator.Format = formatInfo;
                                        peakIndicator.MaxLabelTextId = labelId;
                                        foundPeakIndicators = true;
                                        peakIndicator.LoadedFromDevice = lastReceivedDataAvailable;
                                        requestPeakIndicatorConfirmation |= !lastReceivedDataAvailable;
                                    }
                                    if (variableUpper.EndsWith("MINTIME"))
                                    {
                                        // For ProTracFunctions the raw value is first turned into
                                        // date text by PeakValTimeStr. The text is then parsed
                                        // with the current culture, and a result that cannot be
                                        // parsed leaves MinTime unchanged.
                                        if (functions is ProTracFunctions)
                                        {
                                            string timeStr = (functions as ProTracFunctions).PeakValTimeStr(valueStr);
                                            DateTime time;
                                            if (DateTime.TryParse(timeStr, out time))
                                            {
                                                Parameter timeParameter = arg.ParameterList.Items.GetItemByName(variable);
                                                if (timeParameter != null)
                                                {
                                                    // Unless the parameter declares its value as UTC,
                                                    // the parsed time is treated as local and converted
                                                    // to UTC first. A missing parameter skips the
                                                    // conversion.
                                                    if (!(bool)timeParameter.GetPropertyValue("UTC-Time", false))
                                                        time = time.ToUniversalTime();
                                                }
                                                // Stores whole seconds since the Unix epoch,
                                                // truncated toward zero. A time 90.7 seconds after
                                                // the epoch becomes 90.
                                                peakIndicator.MinTime = (long)time.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                                            }
                                        }
                                        else
                                        {
                                            // Other function sets deliver the time already as a
                                            // number, which LongParse reads directly.
                                            peakIndicator.MinTime = DtmMethodsBase.LongParse(valueStr);
                                        }
                                    }
                                    if (variableUpper.EndsWith("MAXTIME"))
                                    {
                                        // Same conversion as the MINTIME branch above, applied to
                                        // the maximum time.
                                        if (functions is ProTracFunctions)
                                        {
                                            string timeStr = (functions as ProTracFunctions).PeakValTimeStr(valueStr);
                                            DateTime time;
                                            if (DateTime.TryParse(timeStr, out time))
                                            {
                                                Parameter timeParameter = arg.ParameterList.Items.GetItemByName(variable);
                                                if (timeParameter != null)
                                                {
                                                    if (!(bool)timeParameter.GetPropertyValue("UTC-Time", false))
                                                        time = time.ToUniversalTime();
                                                }
                                                peakIndicator.MaxTime = (long)time.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                                            }
                                        }
                                        else
                                        {
                                            peakIndicator.MaxTime = DtmMethodsBase.LongParse(valueStr);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Non-"P2" names must split into exactly two parts on '_'.
                                // "ServiceMinMaxA_MaxValueTime" gives the type "ServiceMinMaxA"
                                // and the value part "MaxValueTime"; names with no underscore, or
                                // more than one, are ignored.
                                char[] splitChar = new char[] { '_' };
                                string[] items = variable.Split(splitChar);
                                if (items.Length == 2)
                                {
                                    string variableType = items[0];
                                    string variableTypeUpper = variableType.ToUpper(culureInv);
                                    string variableValue = items[1];
                                    string variableValueUpper = variableValue.ToUpper(culureInv);
                                    string valueStr = dynVal.GetAttribute("valueStr");
                                    string unitStr = dynVal.GetAttribute("unitStr");
                                    bool lastReceivedDataAvailable = (dynVal.GetAttribute("status")) == 3.ToString();
                                    int formatInfo = DtmMethodsBase.IntParse(dynVal.GetAttribute("formatInfo"));
                                    int unitNo = unitList.UnitNo(unitStr);
                                    int unitCode;
                                    if (int.TryParse(dynVal.GetAttribute("unitCode"), out unitCode))
                                    {
                                        if (unitCode != 0)
                                        {
                                            unitNo = unitCode;
                                        }
                                    }
                                    valueStr = valueStr.Replace(',', '.');
                                    // The type part chooses between the service and user indicator
                                    // sets; any other prefix skips the element without touching
                                    // the flags.
                                    if (variableTypeUpper.StartsWith("SERVICEMINMAX"))
                                    { peakIndicator = peakIndicators.GetServicePeakIndicator(variableType); }
                                    else if (variableTypeUpper.StartsWith("USERMINMAX"))
                                    { peakIndicator = peakIndicators.GetUserPeakIndicator(variableType); }
                                    else
                                    {
                                        continue;
                                    }
                                    if (peakIndicator != null)
                                    {
                                        Parameter p = parameters.Items.GetItemByName(variable);
                                        string labelId = (string)p.GetPropertyValue("LabelId", "", "", arg);
                                        // The time tests must come before the MIN/MAX tests,
                                        // because "MINVALUETIME" also starts with "MIN". Swapping
                                        // the else-if order would store timestamps as values.
                                        if (variableValueUpper.Equals("MINVALUETIME") || variableValueUpper.StartsWith("TIMEMIN"))
                                        {
                                            try
                                            {
                                                // P3Functions values are local seconds converted by
                                                // SetLocalTimeToUTC. If long.Parse fails, for
                                                // example on "12.5" after the comma replacement, the
                                                // exception is swallowed and the unconverted text is
                                                // parsed below.
                                                if (functions is P3Functions)
                                                {
                                                    long t = long.Parse(valueStr);
                                                    valueStr = (functions as P3Functions).SetLocalTimeToUTC(t);
                                                }
                                            }
                                            catch { }
                                            peakIndicator.MinTime = DtmMethodsBase.LongParse(valueStr);
                                        }
                                        else if (variableValueUpper.Equals("MAXVALUETIME") || variableValueUpper.StartsWith("TIMEMAX"))
                                        {
                                            try
                                            {
                                                if (functions is P3Functions)
                                                {
                                                    long t = long.Parse(valueStr);
                                                    valueStr = (functions as P3Functions).SetLocalTimeToUTC(t);
                                                }
                                            }
                                            catch { }
                                            peakIndicator.MaxTime = DtmMethodsBase.LongParse(valueStr);
                                        }
                                        else if (variableValueUpper.Equals("MINVALUE") || variableValueUpper.StartsWith("MIN"))
                                        {
                                            peakIndicator.MinValue = valueStr;
                                            peakIndicator.Unit = unitNo;
                                            peakIndicator.Format = formatInfo;
                                            peakIndicator.MinLabelTextId = labelId;
                                            foundPeakIndicators = true;
                                            peakIndicator.LoadedFromDevice = lastReceivedDataAvailable;
                                            requestPeakIndicatorConfirmation |= !lastReceivedDataAvailable;
                                            System.Diagnostics.Debug.WriteLine("AddPeakIndicatorsFromDynamicData " + variableValueUpper + " " + valueStr + " " + lastReceivedDataAvailable);
                                        }
                                        else if (variableValueUpper.Equals("MAXVALUE") || variableValueUpper.StartsWith("MAX"))
                                        {
                                            peakIndicator.MaxValue = valueStr;
                                            peakIndicator.Unit = unitNo;
                                            peakIndicator.Format = formatInfo;
                                            peakIndicator.MaxLabelTextId = labelId;
                                            foundPeakIndicators = true;
                                            peakIndicator.LoadedFromDevice = lastReceivedDataAvailable;
                                            requestPeakIndicatorConfirmation |= !lastReceivedDataAvailable;
                                            System.Diagnostics.Debug.WriteLine("AddPeakIndicatorsFromDynamicData " + variableValueUpper + " " + valueStr + " " + lastReceivedDataAvailable);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // A file is written when at least one indicator value or SIL curve was found,
                    // or when comparison curves exist.
                    if (peakIndicators != null && (foundPeakIndicators || (peakIndicators.ComparisonEchocurves?.Count > 0)))
                    {
                        // The base name uses the caller's local timestamp, zero-padded, so 9:05:03
                        // gives "09-05-03". It must match the names the other methods build for
                        // the same backup.
                        DateTime dtNow = BackupRecordsLocalDate;
                        string filePath = arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
                        string deviceSerial = devData.GetVariable("Serialnumber").ValueStr;
                        string filename = deviceSerial
                            + "_Backup_" + dtNow.Year.ToString("0000") + "-" + dtNow.Month.ToString("00") + "-" + dtNow.Day.ToString("00") + "_"
                            + dtNow.Hour.ToString("00") + "-" + dtNow.Minute.ToString("00") + "-" + dtNow.Second.ToString("00");

                        string searchpath = Path.Combine(filePath, filename);
                        if (searchpath != null && searchpath != string.Empty)
                        {
                            // The extension is appended to the full path, so the file sits in the
                            // service record folder next to the echo and description files.
                            peakIndicators.Serialize(searchpath + VendorSpecifics.FileExtensions.PeakIndicatorFileExtension);
                        }
                    }
                    else
                    {
                        Debug.WriteLine("## no peakIndicators");
                    }
                }
                else
                {
                    Debug.WriteLine("## no lastDynamicValuesXmlData");
                }
            }
            catch (Exception ex)
            {
                // Any failure above ends here, so a partial run writes no peak-indicator file and
                // the caller is never told.
                Debug.WriteLine("## " + ex.Message);
            }
        }
        #endregion

        #region EchoCurveFromDeviceData
        /// <summary>
        /// Rebuilds the device's last echo curve as an EchoFileV2 backup record. Sensor metadata
        /// and scaling come from arg.Variables, while the curve items are read by string key
        /// through VariablesAccess. The sequence is: set metadata, Create, build one EchoShot,
        /// derive the range limits, AddShot, then Close. Only the platform and scaling block is
        /// guarded by try/catch, so errors in other steps reach the caller.
        /// </summary>
        public static void AddLastEchoCurveFromDeviceData(DtmMethodArgument arg, DateTime BackupRecordsLocalDate)
        {
            TextProvider dictionary = arg.Dictionary;
            InstanceVariables variables = arg.Variables;
            DtmContext context = arg.Context;
            // The measuring and bus types used below come from the SubDeviceType variable text. A
            // missing variable throws here, before any file work starts.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(variables.GetVariable("SubDeviceType").ValueStr);
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            // Same base-name scheme as the other backup writers, so the export step can find this
            // file by pattern.
            string filepath = arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
            DateTime dtNow = BackupRecordsLocalDate;
            string deviceSerial = variables.GetVariable("Serialnumber").ValueStr;
            string filename = deviceSerial
                + "_Backup_" + dtNow.Year.ToString("0000") + "-" + dtNow.Month.ToString("00") + "-" + dtNow.Day.ToString("00") + "_"
                + dtNow.Hour.ToString("00") + "-" + dtNow.Minute.ToString("00") + "-" + dtNow.Second.ToString("00");

            EchoFileV2 echoFile = new EchoFileV2();

            echoFile.Dictionary = dictionary;
            echoFile.Filename = filename;
            echoFile.Filepath = filepath;
            echoFile.SensorInfo.Tag = variables.GetVariable("DeviceTag").ValueStr;
            echoFile.SensorInfo.DeviceName = variables.GetVariable("DeviceName").ValueStr;
            echoFile.SensorInfo.SerialNumber = variables.GetVariable("Serialnumber").ValueStr;
            echoFile.SensorInfo.DeviceTypeNo = variables.GetVariable("SubDeviceType").ValueStr;
            echoFile.SensorInfo.DtmVersion = context.DtmVersion;
            // Spg_offset comes from FlexVoltageOffset and is set for every platform and device
            // type.
            echoFile.SensorInfo.Spg_offset = functions.FlexVoltageOffset(arg);
            if (functions.SerialnumberAsciiAvailable())
                echoFile.SensorInfo.SerialNumberAscii = variables.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;

            try
            {
                // Default unit number used when the platform is neither "P2" nor "P3". In that
                // case the conversions below go from 45 to 45, so the physical values pass through
                // unchanged.
                int measureUnit = 45;

                if (context.Plattform == "P2")
                {
                    measureUnit = variables.GetVariable("DeviceUnit").ValueInt;
                    // "P2" files use the P2 extension and version. The firmware version is parsed
                    // only when the variable exists and is non-empty, so otherwise DeviceVersion
                    // keeps its previous content.
                    echoFile.Fileext = EchoFileBase.EchoCurveP2Ext;
                    echoFile.Version = EchoFileBase.CurrentFileVersionP2;

                    if (variables.GetVariable("FirmwareVersion") != null &&
                         variables.GetVariable("FirmwareVersion").ValueStr != "")
                    {
                        DeviceVersionInfo SoftwareVersion
                                  = new DeviceVersionInfo(variables.GetVariable("FirmwareVersion").ValueStr, false);
                        echoFile.SensorInfo.DeviceVersion = SoftwareVersion.ToString();
                    }
                }
                else if (context.Plattform == "P3")
                {
                    // The cast fails if the namespace does not resolve to P3Functions; the catch
                    // below then skips all remaining P3 metadata and scaling.
                    P3Functions p3functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    measureUnit = variables.GetVariable(p3functions.GetParNameDeviceUnit()).ValueInt;
                    echoFile.SensorInfo.Version = EchoFileBase.CurrentFileVersionP3;
                    echoFile.Fileext = EchoFileBase.EchoCurveP3Ext;
                    echoFile.Version = EchoFileBase.CurrentFileVersionP3;

                    // Flex devices get a fixed "0" dB maximum and a symmetric ±2500 mV range. Puls
                    // devices take "150" or "130" depending on whether ElectronicsVariantPulsRadar
                    // equals 3, and all others take "150".
                    if (P3Functions.IsFlex(context.DeviceTypeId))
                    {
                        echoFile.SensorInfo.Max_dB = "0";
                        echoFile.SensorInfo.Max_mV = "2500";
                        echoFile.SensorInfo.Min_mV = "-2500";
                    }
                    else if (P3Functions.IsPuls(context.DeviceTypeId))
                        echoFile.SensorInfo.Max_dB = variables.GetVariable("ElectronicsVariantPulsRadar").ValueInt == 3 ? "150" : "130";
                    else
                        echoFile.SensorInfo.Max_dB = "150";
                    // Unlike the "P2" branch, the firmware version is parsed without checking for
                    // presence, with true as the second argument.
                    DeviceVersionInfo SoftwareVersion
                              = new DeviceVersionInfo(variables.GetVariable("FirmwareVersion").ValueStr, true);
                    echoFile.SensorInfo.DeviceVersion = SoftwareVersion.ToString();

                    // convert P3 measurement units
                    if (subDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.hart2L1 || subDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.hart4L || subDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.hart2L2 || subDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.hart2L2)
                    {
                        UnitList pl = new UnitList(UnitList.Table.P3);
                        measureUnit = pl.GetHartUnit(measureUnit);
                    }
                }

                // scaling
                if (variables.GetVariable("AdjustMinPhysical") != null)
                {
                    // Both adjustment points are converted from the device unit to unit 45 before
                    // the line is fitted.
                    double adjustMin = UnitConversionTable.ConvertUnit(
                        variables.GetVariable("AdjustMinPhysical").ValueDbl,
                        measureUnit, 45, null);
                    double adjustMax = UnitConversionTable.ConvertUnit(
                        variables.GetVariable("AdjustMaxPhysical").ValueDbl,
                        measureUnit, 45, null);

                    // Fits a line from percent to physical value and evaluates it at 0 % and 100
                    // %. With a min of 5 at 0 % and a max of 1 at 100 %: steigung = (5-1)/(0-100)
                    // = -0.04, y_schnittpunkt = 5, so Max_abgleich becomes "1" and Min_abgleich
                    // "5".
                    double steigung = (adjustMin - adjustMax) / (variables.GetVariable("AdjustMinPercent").ValueDbl - variables.GetVariable("AdjustMaxPercent").ValueDbl);
                    double y_schnittpunkt = adjustMin - steigung * variables.GetVariable("AdjustMinPercent").ValueDbl;

                    // "0.######" keeps at most six decimals and uses the current culture's decimal
                    // separator.
                    echoFile.SensorInfo.Max_abgleich = ((steigung * 100 + y_schnittpunkt).ToString("0.######"));
                    echoFile.SensorInfo.Min_abgleich = y_schnittpunkt.ToString("0.######");
                    // Stores the device or HART unit number, even though the two values above were
                    // converted to unit 45.
                    echoFile.SensorInfo.Messgroesse = measureUnit.ToString();
                }
                else if (variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue") != null)
                {
                    double adjustMin = UnitConversionTable.ConvertUnit(
                        variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl,
                        measureUnit, 45, null);
                    double adjustMax = UnitConversionTable.ConvertUnit(
                        variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl,
                        measureUnit, 45, null);

                    double steigung = (adjustMin - adjustMax) / (variables.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl - variables.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl);
                    double y_schnittpunkt = adjustMin - steigung * variables.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl;

                    echoFile.SensorInfo.Max_abgleich = ((steigung * 100 + y_schnittpunkt).ToString("0.######"));
                    echoFile.SensorInfo.Min_abgleich = y_schnittpunkt.ToString("0.######");
                    echoFile.SensorInfo.Messgroesse = measureUnit.ToString();
                }
            }
            catch (Exception ex)
            {
                // After logging, processing continues and the file is still created with whatever
                // metadata was set before the failure.
                Debug.WriteLine("CreateTempEchoFile Error: " + ex.Message, "EchoManager");
            }

            echoFile.SensorInfo.DtmVersion = arg.Context.DtmVersion;

            // Create must precede AddShot and Close; the shot built below is appended to this open
            // file.
            echoFile.Create();
            EchoSensorInfo echoSensorInfo = echoFile.SensorInfo;
            EchoShot echoShot = new EchoShot();
            if (context.Plattform == "P2")
            {
                echoSensorInfo.Version = EchoFileBase.CurrentFileVersionP2;

                // "P2" items are stored by EchoShotItems index, with each value taken as raw text
                // from the variable of the given key.
                echoShot.Items[(int)EchoShot.EchoShotItems.Stoerechokurve] = new EchoShotItem(EchoShot.EchoShotItems.Stoerechokurve, VariablesAccess.GetValue("FalseSignalSuppression"));
                echoShot.Items[(int)EchoShot.EchoShotItems.Echokurve] = new EchoShotItem(EchoShot.EchoShotItems.Echokurve, VariablesAccess.GetValue("EchoCurve"));
                echoShot.Items[(int)EchoShot.EchoShotItems.Echos] = new EchoShotItem(EchoShot.EchoShotItems.Echos, VariablesAccess.GetValue("EchoData"));
                echoShot.Items[(int)EchoShot.EchoShotItems.Stoerechos] = new EchoShotItem(EchoShot.EchoShotItems.Stoerechos, VariablesAccess.GetValue("FalseSignal"));
                echoShot.Items[(int)EchoShot.EchoShotItems.MB_Ende] = new EchoShotItem(EchoShot.EchoShotItems.MB_Ende, VariablesAccess.GetValue("EchoCurveRangeLimitEnd"));
                // Flex sensors deliver separate linear and log raw curves. Other types place the
                // raw curve in the linear slot and leave the log slot empty.
                if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                {
                    echoShot.Items[(int)EchoShot.EchoShotItems.Rohwertkurve] = new EchoShotItem(EchoShot.EchoShotItems.Rohwertkurve, VariablesAccess.GetValue("EchoCurveRwLin"));
                    echoShot.Items[(int)EchoShot.EchoShotItems.log_Echokurve] = new EchoShotItem(EchoShot.EchoShotItems.log_Echokurve, VariablesAccess.GetValue("EchoCurveRw"));
                }
                else
                {
                    echoShot.Items[(int)EchoShot.EchoShotItems.Rohwertkurve] = new EchoShotItem(EchoShot.EchoShotItems.Rohwertkurve, VariablesAccess.GetValue("EchoCurveRw"));
                    echoShot.Items[(int)EchoShot.EchoShotItems.log_Echokurve] = new EchoShotItem(EchoShot.EchoShotItems.log_Echokurve, "");
                }
                // The measuring range start comes straight from the device. It is the only
                // MB_Start source on "P2"; the "P3" branch resets it and derives it from curve
                // offsets instead.
                echoShot.MB_Start = DtmMethodsBase.DoubleParse(VariablesAccess.GetValue("EchoCurveRangeLimitStart"));

                echoShot.Items[(int)EchoShot.EchoShotItems.Distanz] = new EchoShotItem(EchoShot.EchoShotItems.Distanz, VariablesAccess.GetValue("EchoCurveDistance"));
                echoShot.Items[(int)EchoShot.EchoShotItems.Dist_Status] = new EchoShotItem(EchoShot.EchoShotItems.Dist_Status, VariablesAccess.GetValue("EchoCurveApproval"));
                // The measured-echo markers are fixed "0" entries; this method does not read them
                // from the device.
                echoShot.Items[(int)EchoShot.EchoShotItems.Echo_vermessen] = new EchoShotItem(EchoShot.EchoShotItems.Echo_vermessen, "0");

                echoShot.Items[(int)EchoShot.EchoShotItems.Percent] = new EchoShotItem(EchoShot.EchoShotItems.Percent, VariablesAccess.GetValue("EchoCurvePercent"));

                // Only flex devices whose DeviceTypeNo is "67" get the second distance, its
                // approval status and measured marker.
                if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex && subDeviceId.DeviceTypeNo == "67")
                {
                    echoShot.Items[(int)EchoShot.EchoShotItems.Distanz_2] = new EchoShotItem(EchoShot.EchoShotItems.Distanz_2, VariablesAccess.GetValue("EchoCurveDistance2"));
                    echoShot.Items[(int)EchoShot.EchoShotItems.Dist_Status_2] = new EchoShotItem(EchoShot.EchoShotItems.Dist_Status_2, VariablesAccess.GetValue("EchoCurveApprovalInterface"));
                    echoShot.Items[(int)EchoShot.EchoShotItems.Echo_vermessen_2] = new EchoShotItem(EchoShot.EchoShotItems.Echo_vermessen_2, "0");
                }


                echoShot.Items[(int)EchoShot.EchoShotItems.St_Steigung_a] = new EchoShotItem(EchoShot.EchoShotItems.St_Steigung_a, VariablesAccess.GetValue("GradientFSTFront"));
                echoShot.Items[(int)EchoShot.EchoShotItems.St_Steigung_e] = new EchoShotItem(EchoShot.EchoShotItems.St_Steigung_e, VariablesAccess.GetValue("GradientFSTback"));

                // Abgleich
                double masseMax = DtmMethodsBase.DoubleParse(VariablesAccess.GetValue("AdjustMaxPhysical"));
                double masseMin = DtmMethodsBase.DoubleParse(VariablesAccess.GetValue("AdjustMinPhysical"));
                double pozMax = DtmMethodsBase.DoubleParse(VariablesAccess.GetValue("AdjustMaxPercent"));
                double pozMin = DtmMethodsBase.DoubleParse(VariablesAccess.GetValue("AdjustMinPercent"));

                // yabschnitt is the physical value at 0 % and deltamasse the value at 100 %. With
                // masseMax 1 at 100 % and masseMin 5 at 0 %: slope (1-5)/(100-0) = -0.04,
                // yabschnitt = 1 - 100·(-0.04) = 5, deltamasse = 5 + 100·(-0.04) = 1.
                double yabschnitt = masseMax - (pozMax * (masseMax - masseMin) / (pozMax - pozMin));
                double deltamasse = yabschnitt + 100 * (masseMax - masseMin) / (pozMax - pozMin);

                // Rounded to seven decimals to trim floating-point noise from the two divisions.
                echoShot.Max_Abgleich = System.Math.Round(deltamasse, 7);
                echoShot.Min_Abgleich = System.Math.Round(yabschnitt, 7);
                echoShot.Items[(int)EchoShot.EchoShotItems.Echos_vermessen_id] = new EchoShotItem(EchoShot.EchoShotItems.Echos_vermessen_id, "0");
            }
            else if (context.Plattform == "P3")
            {
                echoSensorInfo.Version = EchoFileBase.CurrentFileVersionP3;
                string vStrEchoCurve = VariablesAccess.GetValue("EchoCurve");
                // The "P3" EchoCurve value packs a date and several curves separated by '#'. Field
                // 0 becomes DateValue, and the remaining fields fill the curve slots.
                string[] vStrEchoCurveArray = vStrEchoCurve.Split('#');
                if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                {
                    // Flex needs at least three fields: date, raw volt curve and baseline volt
                    // curve. With fewer fields no curve is stored for flex at all.
                    if (vStrEchoCurveArray.Length >= 3)
                    {
                        echoShot.DateValue = DtmMethodsBase.DoubleParse(vStrEchoCurveArray[0]);
                        echoShot.Items[(int)EchoShot.EchoShotItems.RawCurveP3Volt] = new EchoShotItem(EchoShot.EchoShotItems.RawCurveP3Volt, vStrEchoCurveArray[1]);
                        echoShot.Items[(int)EchoShot.EchoShotItems.BaselineCurveP3Volt] = new EchoShotItem(EchoShot.EchoShotItems.BaselineCurveP3Volt, vStrEchoCurveArray[2]);
                    }
                }
                else
                {
                    // Non-flex devices expect date, echo, raw and detection curves. With fewer
                    // than four fields, the whole string is stored as the echo curve instead.
                    if (vStrEchoCurveArray.Length >= 4)
                    {
                        echoShot.DateValue = DtmMethodsBase.DoubleParse(vStrEchoCurveArray[0]);
                        echoShot.Items[(int)EchoShot.EchoShotItems.EchoCurveP3] = new EchoShotItem(EchoShot.EchoShotItems.EchoCurveP3, vStrEchoCurveArray[1]);
                        echoShot.Items[(int)EchoShot.EchoShotItems.RawCurveP3] = new EchoShotItem(EchoShot.EchoShotItems.RawCurveP3, vStrEchoCurveArray[2]);
                        echoShot.Items[(int)EchoShot.EchoShotItems.DetectionCurveP3] = new EchoShotItem(EchoShot.EchoShotItems.DetectionCurveP3, vStrEchoCurveArray[3]);
                    }
                    else
                    {
                        echoShot.Items[(int)EchoShot.EchoShotItems.EchoCurveP3] = new EchoShotItem(EchoShot.EchoShotItems.EchoCurveP3, VariablesAccess.GetValue("EchoCurve"));
                    }
                }

                string vStrEchoData = VariablesAccess.GetValue("EchoData");
                string[] vStrEchoDataArray = vStrEchoData.Split('#');
                // A split EchoData value overwrites the DateValue taken from EchoCurve, so the
                // echo-data date is kept when both are present.
                if (vStrEchoDataArray.Length >= 3)
                {
                    echoShot.DateValue = DtmMethodsBase.DoubleParse(vStrEchoDataArray[0]);
                    echoShot.Items[(int)EchoShot.EchoShotItems.EchosP3] = new EchoShotItem(EchoShot.EchoShotItems.EchosP3, vStrEchoDataArray[1]);
                    echoShot.Items[(int)EchoShot.EchoShotItems.FalseSignalsP3] = new EchoShotItem(EchoShot.EchoShotItems.FalseSignalsP3, vStrEchoDataArray[2]);
                }
                else
                {
                    // Without enough fields the unsplit text is stored as the echo list, and
                    // FalseSignalsP3 stays unset.
                    echoShot.Items[(int)EchoShot.EchoShotItems.EchosP3] = new EchoShotItem(EchoShot.EchoShotItems.EchosP3, VariablesAccess.GetValue("EchoData"));
                }

                echoShot.Items[(int)EchoShot.EchoShotItems.FalseSignalCurveP3] = new EchoShotItem(EchoShot.EchoShotItems.FalseSignalCurveP3, VariablesAccess.GetValue("FalseSignalSuppression"));
                echoShot.Items[(int)EchoShot.EchoShotItems.Echos_vermessen_id] = new EchoShotItem(EchoShot.EchoShotItems.Echos_vermessen_id, "0");

                if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                {
                    echoShot.Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3] = new EchoShotItem(EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3, VariablesAccess.GetValue("EchoCurveAddData"));
                    AdditionalInformationEchoCurveP3Flex FlexAddData = (AdditionalInformationEchoCurveP3Flex)echoShot.GetItemData((int)EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3);

                }
                else
                {
                    echoShot.Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve] = new EchoShotItem(EchoShot.EchoShotItems.AdditionalInformationEchoCurve, VariablesAccess.GetValue("EchoCurveAddData"));
                }

                // Optional blocks are stored only when the device delivered non-empty text,
                // leaving their slots unset otherwise.
                if (!string.IsNullOrEmpty(VariablesAccess.GetValue("OverfillingDetectionData")))
                {
                    echoShot.Items[(int)EchoShot.EchoShotItems.OverfillingDetectionDataP3] = new EchoShotItem(EchoShot.EchoShotItems.OverfillingDetectionDataP3, VariablesAccess.GetValue("OverfillingDetectionData"));
                }

                if (!string.IsNullOrEmpty(VariablesAccess.GetValue("SilFunctionTestData")))
                {
                    echoShot.Items[(int)EchoShot.EchoShotItems.SilFunctionTestData] = new EchoShotItem(EchoShot.EchoShotItems.SilFunctionTestData, VariablesAccess.GetValue("SilFunctionTestData"));
                }
                if (!string.IsNullOrEmpty(VariablesAccess.GetValue("SilFunctionTestCurve")))
                {
                    echoShot.Items[(int)EchoShot.EchoShotItems.SilFunctionTestCurve] = new EchoShotItem(EchoShot.EchoShotItems.SilFunctionTestCurve, VariablesAccess.GetValue("SilFunctionTestCurve"));
                }

                // Reset to 0 so the curve offsets below can only lower it: a curve with XOffset
                // 0.3 moves MB_Start to -0.3.
                echoShot.MB_Start = 0.0f;
            }

            // minRb starts at 1 and grows to the largest curve range end, so the range end is
            // never below 1. The distance bounds start at opposite extremes so that the first volt
            // curve replaces both.
            double minRb = 1;
            double minDistance = double.MaxValue;
            double maxDistance = double.MinValue;

            // get all factors
            if (context.Plattform == "P2")
            {
                // Each curve present on "P2" overwrites DateValue in this fixed order, so the last
                // non-null one, Rohwertkurve, decides the shot date.
                EchoKurveData detectionCurve = (EchoKurveData)echoShot.GetItemData((int)EchoShot.EchoShotItems.Stoerechokurve);
                if (detectionCurve != null)
                {
                    echoShot.DateValue = detectionCurve.Date;
                    // Each curve gets the scan rate of its own variable; the raw curve uses the
                    // linear rate on flex and the Rw rate otherwise.
                    detectionCurve.AbtastrateGesamt = VariablesAccess.GetDblValue("FalseSignalScanRate");
                    if (detectionCurve.BereichseingrenzungEnd > minRb) minRb = detectionCurve.BereichseingrenzungEnd;
                }

                EchoKurveData abbildungFSM77 = (EchoKurveData)echoShot.GetItemData((int)EchoShot.EchoShotItems.log_Echokurve);
                if (abbildungFSM77 != null)
                {
                    echoShot.DateValue = abbildungFSM77.Date;
                    abbildungFSM77.AbtastrateGesamt = VariablesAccess.GetDblValue("EchoCurveScanRateRw");
                    if (abbildungFSM77.BereichseingrenzungEnd > minRb) minRb = abbildungFSM77.BereichseingrenzungEnd;
                }

                EchoKurveData abbildung = (EchoKurveData)echoShot.GetItemData((int)EchoShot.EchoShotItems.Echokurve);
                if (abbildung != null)
                {
                    echoShot.DateValue = abbildung.Date;
                    abbildung.AbtastrateGesamt = VariablesAccess.GetDblValue("EchoCurveScanRate");
                    if (abbildung.BereichseingrenzungEnd > minRb) minRb = abbildung.BereichseingrenzungEnd;
                }

                EchoKurveData abbildungFSM77_Lin = (EchoKurveData)echoShot.GetItemData((int)EchoShot.EchoShotItems.Rohwertkurve);
                if (abbildungFSM77_Lin != null)
                {
                    echoShot.DateValue = abbildungFSM77_Lin.Date;
                    if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                        abbildungFSM77_Lin.AbtastrateGesamt = VariablesAccess.GetDblValue("EchoCurveScanRateLin");
                    else
                        abbildungFSM77_Lin.AbtastrateGesamt = VariablesAccess.GetDblValue("EchoCurveScanRateRw");
                    if (abbildungFSM77_Lin.BereichseingrenzungEnd > minRb) minRb = abbildungFSM77_Lin.BereichseingrenzungEnd;
                }

                // The stored range end is replaced when it truncates to 0 or lies below the
                // largest curve end. 0.6 becomes minRb, and 3 with minRb 7 becomes 7.
                double ab = (double)echoShot.GetItemData((int)EchoShot.EchoShotItems.MB_Ende);
                if ((int)ab == 0 || ab < minRb)
                {
                    // minRb is written with the current culture's number format.
                    echoShot.Items[(int)EchoShot.EchoShotItems.MB_Ende] = new EchoShotItem(EchoShot.EchoShotItems.MB_Ende, minRb.ToString());
                }
            }
            else if (context.Plattform == "P3")
            {
                CurveDataP3 curveData;
                // For every "P3" curve present, minRb rises to the curve's range end and MB_Start
                // falls to the negated X offset. Only the two volt curves also widen the distance
                // bounds.
                if ((curveData = (CurveDataP3)echoShot.GetItemData((int)EchoShot.EchoShotItems.FalseSignalCurveP3)) != null)
                {
                    if (curveData.BereichseingrenzungEnd > minRb) minRb = curveData.BereichseingrenzungEnd;
                    if (-curveData.XOffset < echoShot.MB_Start) echoShot.MB_Start = -curveData.XOffset;
                }
                if ((curveData = (CurveDataP3)echoShot.GetItemData((int)EchoShot.EchoShotItems.RawCurveP3)) != null)
                {
                    if (curveData.BereichseingrenzungEnd > minRb) minRb = curveData.BereichseingrenzungEnd;
                    if (-curveData.XOffset < echoShot.MB_Start) echoShot.MB_Start = -curveData.XOffset;
                }
                if ((curveData = (CurveDataP3)echoShot.GetItemData((int)EchoShot.EchoShotItems.EchoCurveP3)) != null)
                {
                    if (curveData.BereichseingrenzungEnd > minRb) minRb = curveData.BereichseingrenzungEnd;
                    if (-curveData.XOffset < echoShot.MB_Start) echoShot.MB_Start = -curveData.XOffset;
                }
                if ((curveData = (CurveDataP3)echoShot.GetItemData((int)EchoShot.EchoShotItems.DetectionCurveP3)) != null)
                {
                    if (curveData.BereichseingrenzungEnd > minRb) minRb = curveData.BereichseingrenzungEnd;
                    if (-curveData.XOffset < echoShot.MB_Start) echoShot.MB_Start = -curveData.XOffset;
                }
                if ((curveData = (CurveDataP3)echoShot.GetItemData((int)EchoShot.EchoShotItems.RawCurveP3Volt)) != null)
                {
                    if (curveData.BereichseingrenzungEnd > minRb) minRb = curveData.BereichseingrenzungEnd;
                    if (-curveData.XOffset < echoShot.MB_Start) echoShot.MB_Start = -curveData.XOffset;
                    if (curveData.MinValue < minDistance) minDistance = curveData.MinValue;
                    if (curveData.MaxValue > maxDistance) maxDistance = curveData.MaxValue;
                }
                if ((curveData = (CurveDataP3)echoShot.GetItemData((int)EchoShot.EchoShotItems.BaselineCurveP3Volt)) != null)
                {
                    if (curveData.BereichseingrenzungEnd > minRb) minRb = curveData.BereichseingrenzungEnd;
                    if (-curveData.XOffset < echoShot.MB_Start) echoShot.MB_Start = -curveData.XOffset;
                    if (curveData.MinValue < minDistance) minDistance = curveData.MinValue;
                    if (curveData.MaxValue > maxDistance) maxDistance = curveData.MaxValue;
                }

                // Repeats the sensor info settings from the scaling block on echoSensorInfo after
                // Create, with the same Max_dB choice per device type.
                echoSensorInfo.Version = EchoFileBase.CurrentFileVersionP3;
                if (P3Functions.IsFlex(context.DeviceTypeId))
                {
                    echoSensorInfo.Max_dB = "0";
                    echoSensorInfo.Max_mV = "2500";
                    echoSensorInfo.Min_mV = "-2500";
                }
                else if (P3Functions.IsPuls(context.DeviceTypeId))
                    echoSensorInfo.Max_dB = variables.GetVariable("ElectronicsVariantPulsRadar").ValueInt == 3 ? "150" : "130";
                else
                    echoSensorInfo.Max_dB = "150";

                // Unlike "P2", the "P3" range end is always replaced by the largest curve range
                // end, or by 1 when no curve is present.
                echoShot.Items[(int)EchoShot.EchoShotItems.MB_Ende] = new EchoShotItem(EchoShot.EchoShotItems.MB_Ende, minRb.ToString());
            }
            echoFile.AddShot(echoShot);

            // Close runs after the single AddShot; it is not guarded, so errors while writing
            // reach the caller.
            echoFile.Close();
        }
        #endregion
        #region AddFilesToDataViewerImport
        /// <summary>
        /// Collects every file in the service record folder whose name starts with this backup's
        /// base name followed by an extension, and passes them to the export routine. When
        /// removeFileAfterImport is true, the originals are passed, except PDFs. Otherwise non-zip
        /// files are copied to a temp folder and the copies are passed, so the originals stay in
        /// place.
        /// </summary>
        public static void ExportBackupRecordsToDataViewer(DtmMethodArgument arg, DateTime BackupRecordsLocalDate, bool removeFileAfterImport = false)
        {
            DateTime dtNow = BackupRecordsLocalDate;
            string filepath = arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
            string deviceSerial = arg.Variables.GetVariable("Serialnumber").ValueStr;
            string filename = deviceSerial
                + "_Backup_" + dtNow.Year.ToString("0000") + "-" + dtNow.Month.ToString("00") + "-" + dtNow.Day.ToString("00") + "_"
                + dtNow.Hour.ToString("00") + "-" + dtNow.Minute.ToString("00") + "-" + dtNow.Second.ToString("00");
            string configName = filepath;

            // searchPattern becomes "<base name>.*", matching the peak, echo and description files
            // written with the same timestamp.
            string searchpath = Path.Combine(filepath, filename);
            if (searchpath != null && searchpath != string.Empty)
            {
                string searchPattern = Path.GetFileName(searchpath) + ".*";
                // When export is disabled in the start options, the method returns before touching
                // the file system.
                if (arg.Context.SpecificFunctionContext.StartOptions.ExportRecordsToDataViewer == false)
                {
                    return; //quit --> Import of service records to DataViewer is not allowed
                }
                try
                {
                    ArrayList willExportFiles = new ArrayList();
                    // A missing service record folder skips the export call entirely, so nothing
                    // is sent.
                    if (Directory.Exists(configName))
                    {
                        string[] logFilePath = Directory.GetFiles(configName, searchPattern);
                        if (removeFileAfterImport)
                        {
                            foreach (string filePath in logFilePath)
                            {
                                if (!Path.GetExtension(filePath).Equals(".pdf", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    willExportFiles.Add(filePath);
                                }
                                else
                                {
                                    //do not remove pdf - it will be imported by dataviewer
                                    //or it is not wanted to be exported
                                }
                            }
                        }
                        else
                        {
                            // export files from temp folder, do not remove files if not imported
                            // copy files from service record folder and export them from the temp directory
                            // create temp folder if it does not exist
                            string tempDir = Path.Combine(Path.GetTempPath(), "DataViewerImport");
                            if (!Directory.Exists(tempDir))
                            {
                                Directory.CreateDirectory(tempDir);
                            }

                            string destinationFilePath;
                            foreach (string filePath in logFilePath)
                            {
                                // Any extension ending in "zip", in any case, is skipped, so
                                // ".ZIP" files are never copied or exported.
                                if (!Path.GetExtension(filePath).ToLower(CultureInfo.InvariantCulture).EndsWith("zip"))
                                {
                                    try
                                    {
                                        destinationFilePath = Path.Combine(tempDir, Path.GetFileName(filePath));
                                        // File.Copy does not overwrite, so a file left from an
                                        // earlier run throws; that file is logged and left out of
                                        // the list while the others continue.
                                        File.Copy(filePath, destinationFilePath);
                                        willExportFiles.Add(destinationFilePath);
                                    }
                                    catch (Exception ex)
                                    { Debug.Write("Copy file for DataViewer Import failed: " + ex.Message); }
                                }
                            }
                        }
                        // The ArrayList is converted to string[]. The flag is passed on, so the
                        // removal request applies only to the originals listed in the first
                        // branch.
                        DataViewerFunctions.ExportRecordsToDataViewer(arg.Context, arg.Dictionary, (string[])willExportFiles.ToArray(typeof(string)), removeFileAfterImport);
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged only; the caller cannot tell whether anything was
                    // exported.
                    Debug.Write("Export Records to DataViewer failed: " + ex.Message);
                }
            }
        }
        #endregion

        #region InitializeRequestEchoCurveListers
        /// <summary>
        /// Request settings for a full P2 echo upload. Flex sensors ask for raw, linear raw and SW
        /// curves; other types ask for raw and echo curves. All types use extended range, echo data
        /// and a scan rate of 1.
        /// </summary>
        public static RequestEchoCurves InitRequestEchoCurvesP2(DtmMethodArgument arg)
        {
            // Device type comes from the context's DeviceTypeId here, not from the SubDeviceType
            // variable the writers use.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            RequestEchoCurves requestEchoCurves = new RequestEchoCurves();
            PlicsMethods pl = new PlicsMethods();

            // A fresh argument built from variables, context and dictionary only is enough for the
            // echoloader version check, which sets NewEcholoader to match its result.
            if (pl.NewEcholoaderVersion(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary)))
                requestEchoCurves.NewEcholoader = true;
            else
                requestEchoCurves.NewEcholoader = false;

            if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
            {
                requestEchoCurves.RwCurveUpload = true;
                requestEchoCurves.RwLinCurveUpload = true;
                requestEchoCurves.SwCurveUpload = true;
            }
            else
            {
                requestEchoCurves.RwCurveUpload = true;
                requestEchoCurves.EchoCurveUpload = true;
            }
            requestEchoCurves.EchosUpload = true;

            requestEchoCurves.OptionExtendedRange = true;
            requestEchoCurves.OptionLoadEchoData = true;
            requestEchoCurves.ScanRate = 1;
            return requestEchoCurves;
        }

        /// <summary>
        /// Upload request for "P3" echo data. Every type asks for raw curve, echo curve and echoes;
        /// puls adds the detection curve, and flex adds baselines and detection curve info.
        /// </summary>
        public static RequestEchoCurvesP3 InitRequestEchoCurvesP3(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            RequestEchoCurvesP3 requestEchoCurves = new RequestEchoCurvesP3();
            requestEchoCurves.RawCurveUpload = true;
            requestEchoCurves.EchoCurveUpload = true;
            requestEchoCurves.EchosUpload = true;
            if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
                requestEchoCurves.DetectionCurveUpload = true;
            // fmcw and fmcwV2 sensors need the detection curve and the SIL function test data.
            // The SIL curve read back later is stored only when present.
            if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw || subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcwV2)
            {
                requestEchoCurves.DetectionCurveUpload = true;
                requestEchoCurves.SilFunctionTestDataUpload = true;
            }
            if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
            {
                requestEchoCurves.DifferenceBaselineUpload = true;
                requestEchoCurves.BaselineUpload = true;
                requestEchoCurves.DetectionCurveInfoUpload = true;
            }
            // XResolution is set to 0 for every device type.
            requestEchoCurves.XResolution = 0;

            return requestEchoCurves;
        }

        #endregion
        /// <summary>
        /// Writes the BackupAssistComment text as an XML description file with the shared base
        /// name. Nothing is written when the variable is absent or empty. There is no exception
        /// handling, so I/O or serialization errors reach the caller.
        /// </summary>
        public static void AddBackupDescription(DtmMethodArgument arg, DateTime BackupRecordsLocalDate)
        {
            if (arg.Variables.GetVariable("BackupAssistComment") != null)
            {
                string s = arg.Variables.GetVariable("BackupAssistComment").ValueStr;
                //only add a description if there is one set
                if (string.IsNullOrEmpty(s) == false)
                {
                    TextProvider dictionary = arg.Dictionary;
                    InstanceVariables variables = arg.Variables;
                    DtmContext context = arg.Context;
                    ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(variables.GetVariable("SubDeviceType").ValueStr);
                    DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    string filepath = arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
                    DateTime dtNow = BackupRecordsLocalDate;
                    string deviceSerial = variables.GetVariable("Serialnumber").ValueStr;
                    string filename = deviceSerial
                        + "_Backup_" + dtNow.Year.ToString("0000") + "-" + dtNow.Month.ToString("00") + "-" + dtNow.Day.ToString("00") + "_"
                        + dtNow.Hour.ToString("00") + "-" + dtNow.Minute.ToString("00") + "-" + dtNow.Second.ToString("00");

                    string searchpath = Path.Combine(filepath, filename);
                    if (searchpath != null && searchpath != string.Empty)
                    {
                        // File.Create replaces any existing file of that name, and the using block
                        // closes the stream after serialization.
                        using (FileStream fs = File.Create(searchpath + VendorSpecifics.FileExtensions.BackupDescriptionFileExtension))
                        {
                            var backupDescription = new BackupDescription();
                            // ToUniversalTime treats a Local or Unspecified timestamp as local
                            // time, so the stored date is UTC while the file name keeps the local
                            // time.
                            backupDescription.BackupDate = dtNow.ToUniversalTime();
                            backupDescription.Serialnumber = deviceSerial;
                            backupDescription.Description = s;

                            // Serializes the description to the stream as a single
                            // BackupDescription element carrying the four properties as
                            // attributes.
                            XmlSerializer xmlBackupDesc = new XmlSerializer(typeof(BackupDescription));
                            xmlBackupDesc.Serialize(fs, backupDescription);
                        }
                    }
                }
            }
        }
    }
}
