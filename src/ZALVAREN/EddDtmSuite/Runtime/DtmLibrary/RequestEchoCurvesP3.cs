/*
 * Holds the settings of one echo curve request for a device as plain fields, each exposed as a
 * boolean, integer or double XML attribute property, and converts them to an XML string and back
 * with XmlSerializer. Callers set the properties and then call SerializeXml to get the text.
 * DeSerializeXml builds a new instance from such text by running the parameterless constructor and
 * then the setters of the attributes present. Apart from the settings, the only shared state is
 * the initialized flag, which five setters raise and IsInitialized reports. Clone returns an
 * independent copy with the same field values.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary { //  if you want to use your own namespace then change it also in the EDD
    /// <summary>
    /// new xml Class to handle the request echo curve data 
    /// </summary>
    public class RequestEchoCurvesP3 {
        #region private variables
        /// <summary>
        /// Raised only by the setters of DetectionCurveUpload, EchoCurveUpload, EchosUpload,
        /// RawCurveUpload and XResolution, on any assignment to them, even false; nothing lowers it
        /// again, so once set it stays true for the life of the instance.
        /// </summary>
        bool bInitialized = false;
        bool detectionCurveUpload = false;
        bool echoCurveUpload = false;
        bool rawCurveUpload = false;
        bool echosUpload = false;
        bool falseSignalUpload = false;
        bool baselineUpload = false;
        bool differenceBaselineUpload = false;
        bool detectionCurveInfoUpload = false;
        /// <summary>
        /// Starts true, unlike the other upload flags, so a new instance, or XML text without this
        /// attribute, still requests this data.
        /// </summary>
        bool overfillingDetectionDataUpload = true;
        int xResolution = 1;
        bool falseSignal = false;
        int falseSignalMode = 0;
        double falseSignalStart = 0.0;
        double falseSignalEnd = 0.0;
        double falseSignalDistance = 0.0;
        int unitCode = 0x2D;
        bool falseSignalDownload = false;
        bool falseEchosDownload = false;
        /// <summary>
        /// Also defaults to true; XML text without the ReloadFalseSignalAfterDownload attribute
        /// leaves it true after deserialization.
        /// </summary>
        bool reloadFalseSignalAfterDownload = true;
        /// <summary>
        /// Clone copies this field and overfillingDetectionDataUpload along with the other
        /// settings.
        /// </summary>
        bool returnBytesInsteadOfEchoShot = false;

        #endregion
        #region XmlSerializable section
        /// <summary>
        /// constuctor
        /// </summary>
        public RequestEchoCurvesP3() {
            // Repeats the field initializer value 1. The serializer runs this constructor before
            // it applies attributes, so XML text without XResolution yields 1.
            xResolution = 1;
        }
        #endregion
        /// <summary>
        /// An auto-property whose setter does not touch bInitialized, so setting only this flag
        /// leaves IsInitialized false.
        /// </summary>
        [XmlAttribute]
        public bool SilFunctionTestDataUpload { get; set; } = false;
        [XmlAttribute]
        public bool DetectionCurveUpload {
            get {
                return detectionCurveUpload;
            }
            set {
                detectionCurveUpload = value;
                // Any assignment, including false, marks the request initialized; the next three
                // upload setters and XResolution behave the same way.
                bInitialized = true;
            }
        }
        [XmlAttribute]
        public bool EchoCurveUpload {
            get {
                return echoCurveUpload;
            }
            set {
                echoCurveUpload = value;
                bInitialized = true;
            }
        }
        [XmlAttribute]
        public bool EchosUpload {
            get {
                return echosUpload;
            }
            set {
                echosUpload = value;
                bInitialized = true;
            }
        }        
        [XmlAttribute]
        public bool RawCurveUpload {
            get {
                return rawCurveUpload;
            }
            set {
                rawCurveUpload = value;
                bInitialized = true;
            }
        }
        [XmlAttribute]
        public bool FalseSignalUpload {
            get {
                return falseSignalUpload;
            }
            set {
                // Unlike the four upload setters above, this setter and all the later ones leave
                // bInitialized unchanged, so a request that sets only these properties stays
                // uninitialized.
                falseSignalUpload = value;
            }
        }

        [XmlAttribute]
        public bool BaselineUpload {
            get {
                return baselineUpload;
            }
            set {
                baselineUpload = value;
            }
        }
        [XmlAttribute]
        public bool DifferenceBaselineUpload {
            get {
                return differenceBaselineUpload;
            }
            set {
                differenceBaselineUpload = value;
            }
        }
        [XmlAttribute]
        public bool DetectionCurveInfoUpload {
            get {
                return detectionCurveInfoUpload;
            }
            set {
                detectionCurveInfoUpload = value;
            }
        }
        [XmlAttribute]
        public bool OverfillingDetectionDataUpload {
            get {
                return overfillingDetectionDataUpload;
            }
            set {
                overfillingDetectionDataUpload = value;
            }
        }
        /// <summary>
        /// Get or sets the XResolution
        /// </summary>
        [XmlAttribute]
        public int XResolution {
            get {
                return xResolution;
            }
            set {
                xResolution = value;
                // Assigning XResolution counts as initialization; no range is checked, so zero or
                // negative values are stored as given.
                bInitialized = true;                
            }
        }
        /// <summary>
        /// Get or sets the FalseSignal
        /// </summary>
        [XmlAttribute]
        public bool FalseSignal {
            get {
                return falseSignal;
            }
            set {
                falseSignal = value;
            }
        }
        /// <summary>
        /// Get or sets the FalseSignalAction
        /// </summary>
        [XmlAttribute]
        public int FalseSignalAction {
            // The XML attribute takes the property name FalseSignalAction, while the value lives
            // in falseSignalMode; any integer is accepted.
            get {
                return falseSignalMode;
            }
            set {
                falseSignalMode = value;
            }
        }
        /// <summary>
        /// Get or sets the UnitCode
        /// </summary>
        [XmlAttribute]
        public int UnitCode {
            get {
                return unitCode;
            }
            set {
                unitCode = value;
            }
        }
        /// <summary>
        /// Get or sets the FalseSignalFunctionRangeFrom
        /// </summary>
        [XmlAttribute]
        public double FalseSignalFunctionRangeFrom {
            // The range bounds and distance are stored as given; nothing here checks that From is
            // below To or that Distance is positive.
            get {
                return falseSignalStart;
            }
            set {
                falseSignalStart = value;
            }
        }
        /// <summary>
        /// Get or sets the FalseSignalFunctionRangeTo
        /// </summary>
        [XmlAttribute]
        public double FalseSignalFunctionRangeTo {
            get {
                return falseSignalEnd;
            }
            set {
                falseSignalEnd = value;
            }
        }
        /// <summary>
        /// Get or sets the FalseSignalFunctionDistance
        /// </summary>
        [XmlAttribute]
        public double FalseSignalFunctionDistance {
            get {
                return falseSignalDistance;
            }
            set {
                falseSignalDistance = value;
            }
        }

        /// <summary>
        /// Get or sets the FalseEchosDownload
        /// </summary>
        [XmlAttribute]
        public bool FalseEchosDownload {
            get {
                return falseEchosDownload;
            }
            set {
                falseEchosDownload = value;
            }
        }
        /// <summary>
        /// Get or sets the FalseSignalDownload
        /// </summary>
        [XmlAttribute]
        public bool FalseSignalDownload {
            get {
                return falseSignalDownload;
            }
            set {
                falseSignalDownload = value;
            }
        }
        /// <summary>
        /// Get or sets the ReloadFalseSignalAfterDownload
        /// </summary>
        [XmlAttribute]
        public bool ReloadFalseSignalAfterDownload {
            get {
                return reloadFalseSignalAfterDownload;
            }
            set {
                reloadFalseSignalAfterDownload = value;
            }
        }
        /// <summary>
        /// Get or sets the ReturnBytesInsteadOfEchoShot
        /// </summary>
        [XmlAttribute]
        public bool ReturnBytesInsteadOfEchoShot {
            get => returnBytesInsteadOfEchoShot;
            set {
                returnBytesInsteadOfEchoShot = value;
            }
        }
        #region XmlSerializable members
        /// <summary>
        /// Serializes the item to a xml string
        /// </summary>
        /// <returns>String which hold the xml data</returns>
        public string SerializeXml() {
            // A new serializer is built on every call. It writes every public read/write property
            // marked XmlAttribute, including false and zero values, but not IsInitialized, which
            // is XmlIgnore and has no setter.
            XmlSerializer serializer = new XmlSerializer(typeof(RequestEchoCurvesP3));
            StringWriter sw = new StringWriter();
            // The text always carries the five initializing attributes, so an instance read back
            // with DeSerializeXml reports IsInitialized true even when the source did not; the XML
            // declaration names utf-16, the encoding StringWriter reports.
            serializer.Serialize(sw, this);
            return sw.ToString();
        }
        /// <summary>
        /// Deserializes the item from a xml string
        /// </summary>
        /// <param name="content">String which hold the xml data</param>
        /// <returns></returns>
        public static RequestEchoCurvesP3 DeSerializeXml(string content) {
            XmlSerializer serializer = new XmlSerializer(typeof(RequestEchoCurvesP3));
            StringReader sr = new StringReader(content);
            // Malformed XML, or a root element other than RequestEchoCurvesP3, makes Deserialize
            // throw InvalidOperationException; attributes missing from the text keep the
            // constructor and field defaults.
            RequestEchoCurvesP3 result = (RequestEchoCurvesP3)serializer.Deserialize(sr);
            return result;
        }
        /// <summary>
        /// Check if the item is initialized
        /// </summary>
        [XmlIgnore]
        public bool IsInitialized {
            get {
                return bInitialized;
            }
        }
        #endregion
        /// <summary>
        /// clone a second instance of an existing class
        /// </summary>
        /// <returns></returns>
        public RequestEchoCurvesP3 Clone() {
           // Fields are copied directly rather than through the setters, so the copy's
           // bInitialized matches the source instead of being raised by the assignments.
           RequestEchoCurvesP3 instance = new RequestEchoCurvesP3();
            instance.bInitialized = bInitialized;
            instance.detectionCurveUpload = detectionCurveUpload;
            instance.echoCurveUpload = echoCurveUpload;
            instance.rawCurveUpload = rawCurveUpload;
            instance.echosUpload = echosUpload;
            instance.falseSignalUpload = falseSignalUpload;
            instance.baselineUpload = baselineUpload;
            instance.differenceBaselineUpload = differenceBaselineUpload;
            instance.detectionCurveInfoUpload = detectionCurveInfoUpload;
            instance.overfillingDetectionDataUpload = overfillingDetectionDataUpload;
            // SilFunctionTestDataUpload has no named backing field, so it is copied through its
            // auto-property; that setter does not touch bInitialized, so the flag copied above
            // stays as it is.
            instance.SilFunctionTestDataUpload = SilFunctionTestDataUpload;
            instance.xResolution = xResolution;
            instance.falseSignal = falseSignal;
            instance.falseSignalMode = falseSignalMode;
            instance.falseSignalStart = falseSignalStart;
            instance.falseSignalEnd = falseSignalEnd;
            instance.falseSignalDistance = falseSignalDistance;
            instance.unitCode = unitCode;
            instance.falseSignalDownload = falseSignalDownload;
            instance.falseEchosDownload = falseEchosDownload;
            instance.reloadFalseSignalAfterDownload = reloadFalseSignalAfterDownload;
            instance.returnBytesInsteadOfEchoShot = returnBytesInsteadOfEchoShot;
            return instance;
        }
    }
}
