using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary { //  if you want to use your own namespace then change it also in the EDD
    /// <summary>
    /// new xml Class to handle the request Impedance curve data for POINT
    /// </summary>
    public class RequestImpedanceCurvesPoint {
        #region private variables
        bool _initialized = false;
        bool _impedanceCurveUpload = false;
        /// <summary>
        /// XResolution defaults to coarse. Its setter does not affect _initialized, so a request
        /// counts as initialized only once ImpedanceCurveUpload has been set to true.
        /// </summary>
        EnumImpedanceCurveXResolution _curveXResolution = EnumImpedanceCurveXResolution.coarse;
        #endregion
        #region XmlSerializable section
        /// <summary>
        /// constuctor
        /// </summary>
        public RequestImpedanceCurvesPoint() {            
        }
        #endregion
        /// <summary>
        /// Get or sets the XResolution
        /// </summary>
        [XmlAttribute]
        public EnumImpedanceCurveXResolution XResolution {
            get {
                return _curveXResolution;
            }
            set {
                _curveXResolution = value;
            }
        }
        /// <summary>
        /// Get or sets the ImpedanceCurveUpload
        /// </summary>
        [XmlAttribute]
        public bool ImpedanceCurveUpload {
            get {
                return _impedanceCurveUpload;
            }
            set {
                _impedanceCurveUpload = value;
                // Only a true value marks the request initialized, and a later false does not
                // clear it. For example, setting true and then false leaves IsInitialized true
                // while the upload flag is false.
                if (value) {
                    _initialized = true;
                }
            }
        }

        #region XmlSerializable members
        /// <summary>
        /// Serializes the item to a xml string
        /// </summary>
        /// <returns>String which hold the xml data</returns>
        public string SerializeXml() {
            // The enum is written as its member name, for example "coarse". Renaming an enum
            // member breaks XML that was already stored.
            XmlSerializer serializer = new XmlSerializer(typeof(RequestImpedanceCurvesPoint));
            StringWriter sw = new StringWriter();
            serializer.Serialize(sw, this);
            return sw.ToString();
        }
        /// <summary>
        /// Deserializes the item from a xml string
        /// </summary>
        /// <param name="content">String which hold the xml data</param>
        /// <returns></returns>
        public static RequestImpedanceCurvesPoint DeSerializeXml(string content) {
            XmlSerializer serializer = new XmlSerializer(typeof(RequestImpedanceCurvesPoint));
            StringReader sr = new StringReader(content);
            RequestImpedanceCurvesPoint result = (RequestImpedanceCurvesPoint)serializer.Deserialize(sr);
            return result;
        }
        /// <summary>
        /// Check if the item is initialized
        /// </summary>
        [XmlIgnore]
        public bool IsInitialized {
            get {
                return _initialized;
            }
        }
        #endregion        
        /// <summary>
        /// clone a second instance of an existing class
        /// </summary>
        /// <returns></returns>
        public RequestImpedanceCurvesPoint Clone() {
            RequestImpedanceCurvesPoint instance = new RequestImpedanceCurvesPoint();
                     
            // The flags are assigned directly so the clone keeps _initialized exactly as it is,
            // even in the true-then-false case where the setters could not rebuild it.
            instance._curveXResolution = _curveXResolution;
            instance._impedanceCurveUpload = _impedanceCurveUpload;                        
            instance._initialized = _initialized;
            return instance;
        }
    }
}
