using System;
using System.IO;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Result of a SIL locking or SIL activation job. The job hands it on as XML (ToString) in its
    /// result and in the variable SetupAssist_CsrLocking; the pages and reports read it back with
    /// Deserialize. The Verify* arrays list the verified SIL parameters, the NoneSil* arrays the
    /// other ones, each by the same index.
    /// </summary>
    [Serializable]
    public class LockingResult
    {
        [XmlAttribute] public SilFunctions.Actions Action;
        [XmlAttribute] public bool Success;
        [XmlAttribute] public DtmContext.DeviceLockStates State;
        [XmlAttribute] public int SilDevice;
        [XmlAttribute] public string DeviceSnr;
        [XmlAttribute] public string VerifySilConstant;
        [XmlAttribute] public string VerifySilCounts;
        [XmlAttribute] public string VerifyCounts;
        [XmlAttribute] public int WaitTime;
        [XmlAttribute] public string FalseSignalComplex;

        public string[] VerifyId;
        public string[] VerifyName;
        public string[] VerifyValue;
        public string[] NoneSilId;
        public string[] NoneSilName;
        public string[] NoneSilValue;

        public override string ToString()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(LockingResult));
            StringWriter sw = new StringWriter();
            serializer.Serialize(sw, this);
            return sw.ToString();
        }

        /// <summary>
        /// Null when the content is empty or not a serialized result (e.g. no locking run yet).
        /// </summary>
        public static LockingResult Deserialize(string content)
        {
            if (string.IsNullOrEmpty(content))
                return null;
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(LockingResult));
                return (LockingResult)deserializer.Deserialize(new StringReader(content));
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }
}
