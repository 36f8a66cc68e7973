/*
 * Reads metrology test-step tables from XML files in the DTM's "xml" folder and turns them into
 * flat arrays of MetroItem for the central DTM page. LoadListP3 builds a device-type key from the
 * family of a ZalvarenSubDeviceId made from the context's DeviceTypeId, adds a bus suffix through
 * AddBus for some families, and keeps only items whose DeviceTypes text contains that key.
 * LoadListPT keeps every item. Both overwrite the shared mList field and return null on a load
 * failure or when no categories exist. MetrologyTestResults gathers the outcome of one test run
 * and MetrologyTestResult pairs a MetroItem with its result; both serialize to JSON without null
 * values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// load metrology test steps from xml file
    /// </summary>
    public class MetrologieList
    {
        /// <summary>
        /// Holds the table from the most recent load; each LoadList call replaces it, so after
        /// LoadListPT it holds the PT table, not the P3 one.
        /// </summary>
        private ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.TestTableMin mList;

        public MetrologieList() { }

        /// <summary>
        /// loads the xml file and searches this list for the device.
        /// </summary>
        /// <returns>a list of metro test items for the central dtm page</returns>
        public MetroItem[] LoadListP3(DtmContext context, bool isThreeWire, string data = null)
        {
            // Any exception while reading or deserializing is swallowed and yields null, not an
            // empty array; a result of another type becomes null through the cast and is caught by
            // the check that follows.
            try
            {
                mList = GenericSerialization.ReadObjectFromXml(Path.Combine(context.DtmPath, Path.Combine("xml", "MetroCodesP3.xml")), typeof(ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.TestTableMin)) as ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.TestTableMin;
            }
            catch 
            {
                return null;
            }
            if (mList == null) return null;
            var list = new List<MetroItem>();
            string typen = "";
            // The family name chooses the key prefix, and some families add a bus or SIL suffix.
            // For example, family "BarG3" with MeasType barDif and BusType hart4L gives
            // "Dif80_HART", while the same device with DeviceTypeId "51181" gives "Dif80_SIL"
            // whatever its bus.
            var subdevid = new ZalvarenSubDeviceId(context.DeviceTypeId);
            switch (subdevid.FamilyName)
            {
                case "PulsG3":
                    typen = "Puls60";
                    break;
                case "FmcwG3":
                    typen = "Fmcw_";
                    typen = AddBus(typen, subdevid, context.DeviceTypeId);
                    break;
                case "Bar1xG3":
                    // For these families the caller's isThreeWire flag, not the bus type, picks
                    // the 3L or 2L variant.
                    typen = isThreeWire ? "Bar2x3x_3L" : "Bar2x3x_2L";
                    break;
                case "BarG3":
                    typen = subdevid.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif ? "Dif80_" : "Bar80_";
                    typen = AddBus(typen, subdevid, context.DeviceTypeId);
                    break;
                case "FlexG3":
                    typen = "Flex80_";
                    typen = AddBus(typen, subdevid, context.DeviceTypeId);
                    break;
                case "Fmcw-v2G3":
                    typen = "Puls3x_";
                    typen = AddBus(typen, subdevid, context.DeviceTypeId);
                    break;
                case "PointG3":
                    typen = isThreeWire ? "Point2x_3L" : "Point2x_2L";
                    break;
                case "Puls-P4G3":
                    typen = "Puls6x";
                    break;
                default:
                    // An unknown family returns null, the same result a failed load gives, so
                    // callers cannot tell the two apart.
                    Debug.WriteLine("Unsupported family: " + subdevid.FamilyName);
                    return null;
            }
            // Checked only after the family has been matched, so an unsupported family returns
            // before the categories are looked at; null and empty categories both give null.
            if (mList.Categories == null) return null;
            if (mList.Categories.Count == 0) return null;
            foreach (ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.TestCategory cat in mList.Categories)
            {
                foreach (ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.TestItem item in cat.Items)
                {
                    string id = item.DeviceTypes;
                    // This is a substring match, so one DeviceTypes text can list several keys. A
                    // text such as "Bar80_HART;Dif80_PB" matches both "Bar80_HART" and "Dif80_PB".
                    if (id.IndexOf(typen) >= 0)
                    {
                        MetroItem it = new MetroItem();
                        it.InfoText = cat.TextId;
                        it.TextId = item.DetailTextTextId;
                        it.DetailedState = item.Detail;
                        // Every item produced here is marked valid, so all matched entries take
                        // part in the test sequence.
                        it.IsValid = true;
                        list.Add(it);
                    }
                }
            }
            // Items keep the XML order, category by category and then item by item within each
            // category.
            return list.ToArray();
        }

        /// <summary>
        /// loads the xml file and searches this list for the device.
        /// </summary>
        /// <returns>a list of metro test items for the central dtm page</returns>
        public MetroItem[] LoadListPT(DtmContext context, string data = null)
        {
            try
            {
                mList = GenericSerialization.ReadObjectFromXml(Path.Combine(context.DtmPath, Path.Combine("xml", "MetroCodesPT.xml")), typeof(ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.TestTableMin)) as ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.TestTableMin;
            }
            catch
            {
                return null;
            }
            if (mList == null) return null;
            var list = new List<MetroItem>();

            if (mList.Categories == null) return null;
            if (mList.Categories.Count == 0) return null;
            foreach (ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.TestCategory cat in mList.Categories)
            {
                foreach (ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.TestItem item in cat.Items)
                {
                    MetroItem it = new MetroItem();
                    it.InfoText = cat.TextId;
                    it.TextId = item.DetailTextTextId;
                    it.DetailedState = item.Detail;
                    it.IsValid = true;
                    list.Add(it);
                }
            }
            return list.ToArray();
        }



        /// <summary>
        /// Appends the bus suffix to a key prefix. The three SIL DTM ids are checked first and
        /// override the bus type. Bus types without a case return the prefix unchanged, for example
        /// "Flex80_", which then matches any DeviceTypes text that contains "Flex80_".
        /// </summary>
        private string AddBus(string id, ZalvarenSubDeviceId devid, string dtmId)
        {
            if (dtmId == "31181" || dtmId == "51181" || dtmId == "81181")
            {
                return id + "SIL";
            }
            switch (devid.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.undefined:
                    // An undefined bus type is treated as a plain 4–20 current-loop device.
                    return id + "4_20";
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    return id + "HART";
                case ZalvarenSubDeviceId.BusTypes.pb:
                    return id + "PB";
                case ZalvarenSubDeviceId.BusTypes.ff:
                    return id + "FF";
                case ZalvarenSubDeviceId.BusTypes.modbus:
                    return id + "MODBUS";
                case ZalvarenSubDeviceId.BusTypes.sdi:
                    return id + "SDI";
            }
            return id;
        }

        /// <summary>
        /// data object of all metro items in list
        /// </summary>
        public class MetroItem
        {
            public MetroItem() { }

            // no yet used
            public int NamurState { set; get; }
            /// <summary>
            /// Filled from the XML item's Detail value.
            /// </summary>
            public string DetailedState { set; get; }

            /// <summary>
            /// header text 
            /// virtual texts hard defined
            /// </summary>
            public string InfoText { set; get; }
            /// <summary>
            /// description text
            /// virtual text hard defined.
            /// </summary>
            public string TextId { set; get; }
            /// <summary>
            /// the virtual entry must be tested during the test sequence
            /// </summary>
            public bool IsValid { set; get; }
        }
    }

    /// <summary>
    /// Holds the outcome of one device test run. Plain success flags start as true, so a test
    /// counts as passed until code sets it to false. Availability flags start as false. Nullable
    /// outcomes start as null, which marks a test that has not been recorded, and ToString leaves
    /// them out.
    /// </summary>
    public class MetrologyTestResults
    {
        public MetrologyTestResults() { }

        public bool IsDeviceTestSuccessfull { get; set; } = true;

        public string DtmId { get; set; }

        public string DeviceName { get; set; }

        public string DeviceTag { get; set; }

        public string SerialNumber { get; set; }

        public string SoftwareVersion { get; set; }

        public string DeviceStatus { get; set; }

        public DateTime Timestamp { get; set; }

        public bool IsSupportedAllDeviceStates { get; set; } = false;

        public bool IsStatusSignalsTestSuccessfull { get; set; } = true;

        public bool? IsRamTestSuccessfull { get; set; }

        public bool IsClockControlTestAvailable { get; set; } = false;

        public bool? IsClockControlTestSuccessfull { get; set; }

        public bool? IsLogicalFlowControlTestSuccessfull { get; set; } = true;

        public bool? IsCurrentTestSuccessfull { get; set; }

        public bool? IsElectronicTemperatureTestSuccessfull { get; set; } = true;

        public Nullable<DateTime> MinElectronicTemperatureTimestamp { get; set; }

        public double MinElectronicTemperature { get; set; }

        public Nullable<DateTime> MaxElectronicTemperatureTimestamp { get; set; }

        public double MaxElectronicTemperature { get; set; }

        public string TemperatureUnit { get; set; }

        public bool IsMeasuringCellTemperatureTestAvailable { get; set; } = false;

        public bool IsMeasuringCellTemperatureTestSuccessfull { get; set; } = true;

        public bool IsInternalSupplyVoltageTestAvailable { get; set; } = false;

        public bool? IsInternalSupplyVoltageTestSuccessfull { get; set; }

        public double SupplyVoltage1 { get; set; }

        public double SupplyVoltage2 { get; set; }

        public bool? IsMicrowaveCouplingTestSuccessfull { get; set; }

        public double PhotomultiplierVoltageActual { get; set; }

        public double PhotomultiplierVoltageIncoming { get; set; }

        public string VoltageUnit { get; set; }

        public bool? IsOutput1SimulationTestSuccessfull { get; set; }

        public bool IsOutput2Available { get; set; } = false;

        /// <summary>
        /// NaN, not zero, marks that no front-end temperature was recorded. It is still serialized,
        /// because only null values are skipped.
        /// </summary>
        public double MinFrontEndTemperature { get; set; } = double.NaN;

        public double MaxFrontEndTemperature { get; set; } = double.NaN;

        public bool? IsOutput2SimulationTestSuccessfull { get; set; }

        /// <summary>
        /// Groups detailed results under string keys. It stays null unless assigned, and it is then
        /// left out of the JSON.
        /// </summary>
        public Dictionary<string, List<MetrologyTestResult>> TestDetails { get; set; }

        public override string ToString()
        {
            // With NullValueHandling.Ignore, unset nullable flags, empty strings that are null and
            // a missing TestDetails produce no JSON properties at all.
            return JsonConvert.SerializeObject(this, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }
    }

    /// <summary>
    /// Inherits the MetroItem texts so each result carries the same header, description and detail
    /// as the test step it belongs to.
    /// </summary>
    public class MetrologyTestResult : MetrologieList.MetroItem
    {
        public MetrologyTestResult() { }

        /// <summary>
        /// Copies all five MetroItem properties from the given item; Result, StateId,
        /// StateDescription and ErrorMessage keep their defaults until they are set.
        /// </summary>
        public MetrologyTestResult(MetrologieList.MetroItem metroItem)
        {
            NamurState = metroItem.NamurState;
            DetailedState = metroItem.DetailedState;
            InfoText = metroItem.InfoText;
            TextId = metroItem.TextId;
            IsValid = metroItem.IsValid;
        }

        public TestResult Result { get; set; }

        public string StateId { get; set; }

        public string StateDescription { get; set; }

        public string ErrorMessage { get; set; }

        public override string ToString()
        {
            // Uses the same null-skipping JSON form as MetrologyTestResults, so empty state and
            // error fields are left out.
            return JsonConvert.SerializeObject(this, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }
    }
}
