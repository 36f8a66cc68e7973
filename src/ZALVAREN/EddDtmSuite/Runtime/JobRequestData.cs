/*
 * Holds one job request and turns it into XML and back. The public fields become XML attributes
 * and SpecificData becomes a child element. The callback is marked XmlIgnore, so it never travels
 * in the XML. Serialize and DeSerialize both use XmlSerializer over a string. Unlike
 * CommServiceResult.DeSerialize, DeSerialize here has no catch, so malformed input throws to the
 * caller. The factory methods preset the flags for two kinds of job.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// this is the Whole Xml struct which represents the Job-request send from the FrameApp to the Comm(NetCommWrapper.cs).
    /// </summary>
    [Serializable]
    public class JobRequestData
    {

        [XmlAttribute] 
        public String FdtInvokeId;

        [XmlAttribute] 
        public String OwnerId;

        [XmlAttribute] 
        public String GuiId;

        [XmlAttribute] 
        public CommJob.JobTypes JobType;

        [XmlAttribute] 
        public bool BlockingGui;

        [XmlAttribute]
        public bool HideProgress;

        [XmlAttribute]
        public bool SendFdtOnProgress;

        public String SpecificData;

        /// <summary>
        /// Because of XmlIgnore, a request rebuilt by DeSerialize always has this callback null, so
        /// the receiving side must assign it again.
        /// </summary>
        [XmlIgnore]
        public Action<bool> JobFinishedCallback { get; set; }

        /// <summary>
        /// Defaults are an undefined job type, a blocking GUI, visible progress and FDT progress
        /// notification on. SpecificData stays null, and XmlSerializer then leaves the element out.
        /// </summary>
        public JobRequestData()
        {
            FdtInvokeId = String.Empty;
            GuiId = String.Empty;
            JobType = CommJob.JobTypes.undefined;
            BlockingGui = true;
            SendFdtOnProgress = true;
            HideProgress = false;
            OwnerId = String.Empty;
        }

        public String Serialize()
        {
            // A new serializer is built on each call, and the output is the StringWriter's UTF-16
            // text including the XML declaration.
            XmlSerializer xmls = new XmlSerializer(typeof(JobRequestData));
            StringWriter sw = new StringWriter();

            xmls.Serialize(sw, this);

            return sw.ToString();
        }

        public static JobRequestData DeSerialize(String content)
        {
            XmlSerializer xmls = new XmlSerializer(typeof(JobRequestData));
            StringReader sr = new StringReader(content);

            JobRequestData res = (JobRequestData)xmls.Deserialize(sr);

            return res;
        }

        /// <summary>
        /// Uses "&lt;Update/&gt;" as the payload; otherwise it is the same as the overload that
        /// takes a string.
        /// </summary>
        public static JobRequestData CreateJobRequestDataDynValues()
        {
            JobRequestData d = new JobRequestData();

            d.SpecificData = "<Update/>";
            d.JobType = CommJob.JobTypes.dynamicValues;
            d.BlockingGui = false;
            d.HideProgress = true;
            d.SendFdtOnProgress = false;

            return d;
        }

        /// <summary>
        /// Dynamic-value polling runs quietly: the GUI is not blocked, progress is hidden and no
        /// FDT progress is sent.
        /// </summary>
        public static JobRequestData CreateJobRequestDataDynValues(String specificData)
        {
            JobRequestData d = new JobRequestData();

            d.SpecificData = specificData;
            d.JobType = CommJob.JobTypes.dynamicValues;
            d.BlockingGui = false;
            d.HideProgress = true;
            d.SendFdtOnProgress = false;

            return d;
        }

        /// <summary>
        /// Unlike the dynamic-value requests, this one keeps the GUI blocked while still hiding
        /// progress.
        /// </summary>
        public static JobRequestData CreateJobRequestDataUploadNonSync(String specificData)
        {
            JobRequestData d = new JobRequestData();

            d.SpecificData = specificData;
            d.JobType = CommJob.JobTypes.uploadGuiNonSync;
            d.BlockingGui = true;
            d.HideProgress = true;
            d.SendFdtOnProgress = false;

            return d;
        }
    }
}
