using System;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    /// <summary>
    /// Describes one service recording: the device it was taken from, the record file base and
    /// the time it ran. Saved beside the record files with the service recording info extension.
    /// </summary>
    public class ServiceRecordingInfo
    {
        private string recordFile;
        private string deviceTypeId;
        private string serialNumber;
        private string deviceTag;
        private DateTime started;
        private DateTime stopped = DateTime.MinValue;

        public ServiceRecordingInfo(string recordFile, DtmContext context, InstanceVariables devData)
        {
            this.recordFile = recordFile;
            deviceTypeId = context.DeviceTypeId;
            serialNumber = devData.GetVariable("Serialnumber") == null ? "" : devData.GetVariable("Serialnumber").ValueStr;
            deviceTag = devData.GetVariable("DeviceTag") == null ? "" : devData.GetVariable("DeviceTag").ValueStr;
            started = DateTime.Now;
        }

        public string RecordFile
        {
            get { return recordFile; }
        }

        /// <summary>Marks the end of the recording.</summary>
        public void Stop()
        {
            stopped = DateTime.Now;
        }

        /// <summary>
        /// Writes the info as XML; times in the sortable "s" format, Stopped empty while running.
        /// </summary>
        public void Save(string path)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement root = xmlDoc.CreateElement("ServiceRecordingInfo");
            root.SetAttribute("RecordFile", System.IO.Path.GetFileName(recordFile));
            root.SetAttribute("DeviceTypeId", deviceTypeId);
            root.SetAttribute("SerialNumber", serialNumber);
            root.SetAttribute("DeviceTag", deviceTag);
            root.SetAttribute("Started", started.ToString("s"));
            root.SetAttribute("Stopped", stopped == DateTime.MinValue ? "" : stopped.ToString("s"));
            xmlDoc.AppendChild(root);
            xmlDoc.Save(path);
        }
    }
}
