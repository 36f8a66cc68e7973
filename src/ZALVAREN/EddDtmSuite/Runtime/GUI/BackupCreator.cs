using System;
using System.IO;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Creates a parameter backup: the host reads all data from the device, then the dataset is
    /// saved as a record (peak indicator extension) in the service record folder, with a
    /// description beside it, and can be handed to the data viewer.
    /// </summary>
    public class BackupCreator : IDisposable
    {
        public delegate void FinishedEvent(bool result);
        public delegate void UploadFinishedEvent();
        public delegate void StepNameEvent(string name);
        public delegate string DoActionsEvent(string actionType, string actionData);
        public delegate void BackupSavedEvent(string path, DateTime timeStamp);

        public event FinishedEvent Finished;
        public event UploadFinishedEvent UploadFinished;
        public event StepNameEvent StepName;
        public event DoActionsEvent DoActions;
        public event BackupSavedEvent BackupSaved;

        private InstanceVariables devData;
        private DtmContext context;
        private TextProvider dictionary;
        private string backupFile = "";
        private bool uploading = false;
        private bool sendBackupToDataViewer = true;

        public BackupCreator(InstanceVariables devData, Parameters paramList, DtmContext context, TextProvider dictionary)
        {
            this.devData = devData;
            this.context = context;
            this.dictionary = dictionary;
        }

        /// <summary>When true (the default) a saved backup goes on to the data viewer.</summary>
        public bool SendBackupToDataViewer
        {
            get { return sendBackupToDataViewer; }
            set { sendBackupToDataViewer = value; }
        }

        /// <summary>
        /// Names the record of the next backup: serial number and time in the service record
        /// folder.
        /// </summary>
        public void NewBackupRecordsFiles()
        {
            InstanceVariable serial = devData.GetVariable("Serialnumber");
            backupFile = Path.Combine(context.SpecificFunctionContext.StartOptions.ServiceRecordPath,
                (serial == null ? "" : serial.ValueStr) + "_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss")
                + extension(true));
        }

        /// <summary>
        /// Asks the host to read all data from the device; a refused request finishes the backup
        /// without a result.
        /// </summary>
        public void StartUpload()
        {
            if (backupFile == "")
                NewBackupRecordsFiles();
            uploading = true;
            if (StepName != null)
                StepName(dictionary.Text("vdsID_13"));
            if (DoActions == null || DoActions("UploadPage", "") != "1")
            {
                uploading = false;
                if (Finished != null)
                    Finished(false);
            }
        }

        /// <summary>
        /// In synchronized mode the data set holds the device's data: the backup is saved from it at once.
        /// </summary>
        public void SaveSynchronized()
        {
            if (backupFile == "")
                NewBackupRecordsFiles();
            bool ok = save();
            if (Finished != null)
                Finished(ok);
        }

        /// <summary>
        /// The result of the upload saves the backup; other results are not for the creator.
        /// </summary>
        public void ServiceCallback(string messageType, CommServiceResult result)
        {
            if (!uploading || result == null || result.JobType != CommJob.JobTypes.uploadGui.ToString())
                return;
            uploading = false;
            if (UploadFinished != null)
                UploadFinished();
            bool ok = result.Success != 0 && save();
            if (Finished != null)
                Finished(ok);
        }

        private bool save()
        {
            DateTime timeStamp = DateTime.Now;
            try
            {
                File.WriteAllText(backupFile, devData.Serialize());
            }
            catch (Exception)
            {
                context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("118", backupFile));
                return false;
            }
            CreateBackupDescription(backupFile, timeStamp, devData, false);
            if (BackupSaved != null)
                BackupSaved(backupFile, timeStamp);
            if (sendBackupToDataViewer)
                ExportSingleBackupRecordToDataViewer(backupFile, new DtmMethodArgument(devData, context, dictionary), true);
            return true;
        }

        public void Dispose()
        {
            uploading = false;
        }

        /// <summary>
        /// The record extension (peak indicator) or the description extension; the defaults when
        /// the vendor settings cannot be loaded are ".piv" and none.
        /// </summary>
        private static string extension(bool record)
        {
            try
            {
                return record ? VendorSpecifics.FileExtensions.PeakIndicatorFileExtension : VendorSpecifics.FileExtensions.BackupDescriptionFileExtension;
            }
            catch (VendorSpecifics.LoadXmlException)
            {
                return record ? ".piv" : "";
            }
        }

        /// <summary>
        /// Writes the description of a backup record beside it (record name with the description
        /// extension): time, device type, serial number and tag. An existing description is kept
        /// unless overwrite is set; without a description extension nothing is written.
        /// </summary>
        public static void CreateBackupDescription(string backupFile, DateTime timeStamp, InstanceVariables devData, bool overwrite)
        {
            string descExt = extension(false);
            if (descExt == "")
                return;
            string descFile = Path.ChangeExtension(backupFile, descExt);
            if (!overwrite && File.Exists(descFile))
                return;

            XmlDocument xmlDoc = new XmlDocument();
            XmlElement root = xmlDoc.CreateElement("BackupDescription");
            root.SetAttribute("BackupFile", Path.GetFileName(backupFile));
            root.SetAttribute("TimeStamp", timeStamp.ToString("s"));
            foreach (string name in new string[] { "SubDeviceType", "Serialnumber", "DeviceTag" })
            {
                InstanceVariable iv = devData.GetVariable(name);
                root.SetAttribute(name, iv == null ? "" : iv.ValueStr);
            }
            xmlDoc.AppendChild(root);
            xmlDoc.Save(descFile);
        }

        /// <summary>
        /// Hands one backup record, with its description when asked and present, to the data
        /// viewer; the files stay where they are.
        /// </summary>
        public static bool ExportSingleBackupRecordToDataViewer(string backupFile, DtmMethodArgument arg, bool withDescription)
        {
            string descExt = extension(false);
            string descFile = descExt == "" ? "" : Path.ChangeExtension(backupFile, descExt);
            string[] files = withDescription && descFile != "" && File.Exists(descFile)
                ? new string[] { backupFile, descFile } : new string[] { backupFile };
            return DataViewerFunctions.ExportRecordsToDataViewer(arg.Context, arg.Dictionary, files, false);
        }
    }
}
