using System;
using System.IO;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Result of a setup assistant job (CommJob.JobTypes.setupAssist). The job hands it on as XML
    /// (ToString) in its specific data; the pages read it back with Deserialize and
    /// PulsP4Functions.ServiceCallbackSetupAssist stores it by Action. The four echo arrays hold
    /// one entry per recorded curve (1 to 5).
    /// </summary>
    [Serializable]
    public class SetupAssistResult
    {
        [XmlAttribute] public string Action;
        [XmlAttribute] public bool Success;
        [XmlAttribute] public int FunctionTestResult;
        [XmlAttribute] public double FunctionTestMaxAdjustment;
        [XmlAttribute] public int FunctionTestNumberOfRegions;
        [XmlAttribute] public int FunctionTestPredictionUpperAdjustmentValid;
        [XmlAttribute] public double FunctionTestRegion1Begin;
        [XmlAttribute] public double FunctionTestRegion1End;
        [XmlAttribute] public double FunctionTestRegion2Begin;
        [XmlAttribute] public double FunctionTestRegion2End;
        [XmlAttribute] public double FunctionTestRegion3Begin;
        [XmlAttribute] public double FunctionTestRegion3End;
        [XmlAttribute] public int SimulationActive;
        [XmlAttribute] public DtmContext.DeviceLockStates State;
        [XmlAttribute] public string DeviceStatusAscii;
        [XmlAttribute] public string LastLockChecksum;
        [XmlAttribute] public string LastLockChecksumDate;

        public string[] SetupAssist_EchoCurve;
        public string[] SetupAssist_EchoCurveAddData;
        public string[] SetupAssist_EchoCurveTime;
        public string[] SetupAssist_EchoData;

        public override string ToString()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SetupAssistResult));
            StringWriter sw = new StringWriter();
            serializer.Serialize(sw, this);
            return sw.ToString();
        }

        /// <summary>
        /// Null when the content is empty or not a serialized result; callers then read the raw XML.
        /// </summary>
        public static SetupAssistResult Deserialize(string content)
        {
            if (string.IsNullOrEmpty(content))
                return null;
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(SetupAssistResult));
                return (SetupAssistResult)deserializer.Deserialize(new StringReader(content));
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }
}
