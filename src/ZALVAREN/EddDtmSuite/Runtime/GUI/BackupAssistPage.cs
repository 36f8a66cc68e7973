/*
 * A wizard page that creates a device backup. On initialisation it disables the forward button,
 * shows progress and starts a BackupCreator, which either uploads the data or saves the
 * synchronized data set. Service callbacks are passed on to the creator while it exists.
 * BackupSaved stores the file path and timestamp, and Finished releases the creator, hides
 * progress and re-enables forward. A later StartAsynchronousAction sends the stored backup to the
 * data viewer.
 */
using System;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;



namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public partial class BackupAssistPage : ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All.genericPage
    {
        /// <summary>
        /// Created in AddInitialisation and set to null when Finished fires, so ServiceCallback
        /// forwards messages only while a backup is running.
        /// </summary>
        private BackupCreator backupCreator;
        /// <summary>
        /// Stays null until BackupSaved fires; StartAsynchronousAction exports only when it is set.
        /// </summary>
        private string backupFile;
        private DateTime backupTimeStamp;

        public BackupAssistPage()
            : base()
        {
            InitializeComponent();
        }

        protected override bool AddInitialisation()
        {
            base.AddInitialisation();

            // Forward stays disabled until backupCreator_Finished re-enables it, so the page
            // cannot be left while the backup runs.
            setEnableForwardButton?.Invoke(false);


            string Message = string.Format("<ShowProgress Visible=\"{0}\" commLabel=\"{1}\"/>", "true", "");
            base.DoActions("ShowProgress", Message);

            backupCreator = new BackupCreator(devData, paramList, context, dictionary);
            // The creator does not export by itself; SendBackupToDataViewer does it later with the
            // stored path and timestamp.
            backupCreator.SendBackupToDataViewer = false;
            backupCreator.Finished += new BackupCreator.FinishedEvent(backupCreator_Finished);
            backupCreator.UploadFinished += new BackupCreator.UploadFinishedEvent(backupCreator_UploadFinished);
            backupCreator.StepName += new BackupCreator.StepNameEvent(backupCreator_StepName);
            // Lets the creator run page actions, such as progress updates, through the base page.
            backupCreator.DoActions += new BackupCreator.DoActionsEvent(base.DoActions);

            backupCreator.BackupSaved += BackupCreator_BackupSaved;
            
            // Runs before both the upload path and the synchronized path.
            backupCreator.NewBackupRecordsFiles();

            // In synchronized mode the upload is not started from this page: the data set is the device's.
            if (!context.SynchronizedModeActive)
            {
                backupCreator.StartUpload();
            }
            else
                backupCreator.SaveSynchronized();

            return true;
        }

        public override string ServiceCallback(string messageType, CommServiceResult messageData)
        {
            if (backupCreator != null)
            {
                // The creator sees each reply first; the base page still gets every message
                // afterwards.
                backupCreator.ServiceCallback(messageType, messageData);
            }

            return base.ServiceCallback(messageType, messageData);
        }

        public override bool StartAsynchronousAction()
        {
            if (backupFile != null) SendBackupToDataViewer();
                
            return base.StartAsynchronousAction();
        }

        private void SendBackupToDataViewer()
        {
            // The description and the export use the same timestamp that BackupSaved stored for
            // this file.
            BackupCreator.CreateBackupDescription(backupFile, backupTimeStamp, devData, true);
            BackupCreator.ExportSingleBackupRecordToDataViewer(backupFile, new DtmMethodArgument(devData, context, dictionary), true);
        }

        private void backupCreator_StepName(string name)
        {
        }

        private void backupCreator_UploadFinished()
        {
        }

        private void BackupCreator_BackupSaved(string path, DateTime timeStamp)
        {
            //Provide path and timestamp for export function as well
            backupFile = path;
            backupTimeStamp = timeStamp;
        }

        private void backupCreator_Finished(bool result)
        {
            // Handlers are removed before Dispose. With the field cleared, ServiceCallback stops
            // forwarding to the creator.
            backupCreator.Finished -= new BackupCreator.FinishedEvent(backupCreator_Finished);
            backupCreator.UploadFinished -= new BackupCreator.UploadFinishedEvent(backupCreator_UploadFinished);
            backupCreator.DoActions -= new BackupCreator.DoActionsEvent(base.DoActions);
            backupCreator.StepName -= new BackupCreator.StepNameEvent(backupCreator_StepName);

            backupCreator.Dispose();
            backupCreator = null;

            // This is the same message built in AddInitialisation, with Visible set to false to
            // hide the progress indicator.
            string Message = string.Format("<ShowProgress Visible=\"{0}\" commLabel=\"{1}\"/>", "false", "");
            base.DoActions("ShowProgress", Message);

            setEnableForwardButton?.Invoke(true);

        }
    }
}
