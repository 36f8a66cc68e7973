using System;
using System.IO;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Infos about DTM job progress.
    /// </summary>
    [Serializable]
    public class ProgressInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ProgressInfo()
        {
            // XmlSerializer needs this parameterless constructor; attributes missing from the XML
            // keep these defaults, so a null Message that was left out on writing reads back as an
            // empty string.
            this.jobType = CommJob.JobTypes.undefined;
            this.message = String.Empty;
            this.Percent = 0;
            this.show = false;
            this.additionalInformation = String.Empty;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="jobType">Type of job</param>
        /// <param name="message">Message to dispaly</param>
        /// <param name="percent">Percent progress</param>
        /// <param name="show">Show progress</param>
        public ProgressInfo(CommJob.JobTypes jobType, string message, int percent, bool show)
        {
            this.jobType = jobType;
            this.message = message;
            // Assigned through the property so the 0 to 100 clamp also applies to constructor
            // input.
            this.Percent = percent;
            this.show = show;
            this.additionalInformation = String.Empty;
        }

        private CommJob.JobTypes jobType;
        /// <summary>
        /// Type of job
        /// </summary>
        [XmlAttribute]
        public CommJob.JobTypes JobType
        {
            get { return this.jobType; }
            set { this.jobType = value; }
        }

        private string message;
        /// <summary>
        /// Message to dispaly
        /// </summary>
        [XmlAttribute]
        public string Message
        {
            get { return this.message; }
            set { this.message = value; }
        }

        private int percent;
        /// <summary>
        /// Percent progress
        /// </summary>
        [XmlAttribute]
        public int Percent
        {
            get { return this.percent; }
            set
            {
                this.percent = value;
                // Out-of-range values are clamped rather than rejected, so 150 is stored as 100
                // and -5 as 0; a caller reading Percent back may see a value other than the one it
                // set.
                if (percent > 100) percent = 100;
                if (percent < 0) percent = 0;
            }
        }

        private bool show;
        /// <summary>
        /// Show progress
        /// </summary>
        [XmlAttribute]
        public bool Show
        {
            get { return this.show; }
            set { this.show = value; }
        }

        private string additionalInformation;
        /// <summary>
        /// additional Informaion
        /// </summary>
        [XmlAttribute]
        public string AdditionalInformation
        {
            get { return this.additionalInformation; }
            set { this.additionalInformation = value; }
        }

        /// <summary>
        /// This methode can be used to serialize the object to a string .
        /// </summary>
        /// <returns>string containing serialized object</returns>
        public string Serialize()
        {
            XmlSerializer xmlSer = new XmlSerializer(typeof(ProgressInfo));
            StringWriter tw = new StringWriter();
            // StringWriter makes the XML declaration state UTF-16 encoding.
            xmlSer.Serialize(tw, this);
            return tw.ToString();
        }

        /// <summary>
        /// This methode can be used to deserialize the object from a string.
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static ProgressInfo DeSerialize(string content)
        {
            XmlSerializer xmlSer = new XmlSerializer(typeof(ProgressInfo));
            StringReader tr = new StringReader(content);
            // Percent is read through its setter, so out-of-range values in the XML are clamped;
            // malformed XML throws InvalidOperationException.
            ProgressInfo progI = (ProgressInfo)xmlSer.Deserialize(tr);
            return progI;
        }

    }
}
