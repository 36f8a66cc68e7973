using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    /// <summary>
    /// MainView: service recording, the measured values of the view and the menu handlers.
    /// </summary>
    public partial class MainView
    {
        #region service recording
        private DtmMethodArgument CreateDtmMethodArgument()
        {
            return new DtmMethodArgument(devData, context, dictionary, 0, paramList);
        }

        /// <summary>
        /// The extension of the info file beside the records; ".sri" when the vendor settings
        /// cannot be loaded.
        /// </summary>
        private static string serviceRecordingInfoExtension()
        {
            string extension = ".sri";
            try
            {
                extension = VendorSpecifics.FileExtensions.ServiceRecordingInfoFileExtension;
            }
            catch (VendorSpecifics.LoadXmlException)
            {
            }
            return extension;
        }

        /// <summary>
        /// Starts a service recording: the business object gets the record file base (serial
        /// number and start time in the service record folder) and switches recording on.
        /// </summary>
        private void StartServiceRecord()
        {
            if (!context.SpecificFunctionContext.CheckServiceRecordPathAccess())
            {
                context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("userD_sId_160223_095805"));
                serviceRecordSupportFlag = false;
                return;
            }
            string recordFile = Path.Combine(context.SpecificFunctionContext.StartOptions.ServiceRecordPath,
                variableText("Serialnumber") + "_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
            sendMessageToBoString("SetServiceRecordFile", recordFile);
            sendMessageToBoString("SetServiceRecord", "True");
            context.ServiceRecordState = DtmContext.ServiceRecordStates.online;

            serviceRecordInfo = new ServiceRecordingInfo(recordFile, context, devData);
            serviceRecordInfo.Save(recordFile + serviceRecordingInfoExtension());
            serviceRecordUpdateCount = 0;
            setServiceRecordingToolbar();
        }

        /// <summary>
        /// Ends a running recording. P3 devices and the compatible radar devices first read the
        /// event list and the min/max values into the record: the recording goes offline until
        /// that job reports back (ServiceRecordClosed). Other devices close at once.
        /// </summary>
        private void StopServiceRecord()
        {
            if (context.ServiceRecordState != DtmContext.ServiceRecordStates.online)
                return;

            bool uploadOnClose = context.Plattform == "P3";
            if (new ZalvarenSubDeviceId(context.DeviceTypeId).MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
                uploadOnClose = new ProTracFunctions().IsCompatibleVersion("H", devData);

            if (uploadOnClose && startCommJob(CommJob.JobTypes.stopServiceRecord))
                context.ServiceRecordState = DtmContext.ServiceRecordStates.goingOffline;
            else
                ServiceRecordClosed(null);
        }

        /// <summary>
        /// Closes the recording: recording off in the business object, the info file completed,
        /// the progress hidden; a running assistant is told the record is finished.
        /// </summary>
        private void ServiceRecordClosed(CommServiceResult result)
        {
            sendMessageToBoString("SetServiceRecord", "False");
            context.ServiceRecordState = DtmContext.ServiceRecordStates.offline;
            if (serviceRecordInfo != null)
            {
                serviceRecordInfo.Stop();
                serviceRecordInfo.Save(serviceRecordInfo.RecordFile + serviceRecordingInfoExtension());
                serviceRecordInfo = null;
            }
            showCommPanel("<ShowProgress Visible=\"false\" commLabel=\"\"/>");
            setServiceRecordingToolbar();
            if (assistent != null) assistent.CallbackMessage("ServiceRecordFinished", result);
        }

        /// <summary>
        /// Start is offered while no recording runs (enabled online), end and pause while one
        /// runs; the banner shows a running recording.
        /// </summary>
        private void setServiceRecordingToolbar()
        {
            bool recording = context.ServiceRecordState == DtmContext.ServiceRecordStates.online;
            toolBarButtonSvrStart.Visible = !recording;
            toolBarButtonSvrStart.Enabled = connectionState == ConnectionStates.Online;
            toolBarButtonSvrEnd.Visible = recording;
            toolBarButtonSvrPause.Visible = recording;
            if (!recording) toolBarButtonSvrPause.Pushed = false;
            panelServiceRecording.Pause = toolBarButtonSvrPause.Pushed;
            panelServiceRecording.Checked = recording;
        }
        #endregion

        #region measured values
        /// <summary>
        /// Takes the NAMUR status of the latest dynamic values for the status bar.
        /// </summary>
        private void updateMv()
        {
            if (mvList == null)
                return;
            XmlElement namur = (XmlElement)mvList.SelectSingleNode(".//DynVal[@name=\"NamurState\"]");
            if (namur == null)
                namurStatusId = DtmMethodsBase.StatusIconId.unvisible;
            else
                namurStatusId = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace)
                    .GetNamurStatusIconIndex(CreateDtmMethodArgument(), namur.GetAttribute("valueStr"));
        }

        /// <summary>
        /// Requests the device's measured value list (and its NAMUR state) with the dynamic
        /// values; the list changes after a reset or a slave activation.
        /// </summary>
        private void populateMvList()
        {
            if (dynValues == null)
                return;
            ArrayList names = new ArrayList();
            names.Add("NamurState");
            MvItemInfoList list = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace).MeasValueList(CreateDtmMethodArgument());
            if (list != null && list.Items != null)
                foreach (MvItemInfo item in list.Items)
                    names.Add(item.Name);
            dynValues.Add(Name, (string[])names.ToArray(typeof(string)));
        }
        #endregion

        #region menu handlers
        /// <summary>Shown while the connected device is locked: its unlock assistant (the PIN, then the device unlocks).</summary>
        private void cmdUnlock_Click(object sender, EventArgs e)
        {
            startAssistent("StartUnlockAssistent", 0);
        }

        /// <summary>
        /// The device documentation of the view's dataset: the device's functions prepare the
        /// print, 030 writes the report PDF into the service record folder.
        /// </summary>
        private void menuItemPrintParam_Click(object sender, EventArgs e)
        {
            DtmMethodArgument arg = CreateDtmMethodArgument();
            DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace).PrintPreparation(arg, DoActions("GetChildList", ""));
            DeviceDocumentation.DocumentationGenerator.CreateDocumentation(arg, DateTime.Now);
        }

        private void menuItemServiceLogin_Click(object sender, EventArgs e)
        {
            FdtUiFunctions.ShowFdtUi(DtmFunctions.FunctionID.zalvarenServiceLogin, context);
        }

        private void menuItemChangeAddress_Click(object sender, EventArgs e)
        {
            FdtUiFunctions.ShowFdtUi(DtmFunctions.FunctionID.zalvarenChangeDeviceAddress, context);
        }

        private void menuItemHelpInfo_Click(object sender, EventArgs e)
        {
            FdtUiFunctions.ShowFdtUi(DtmFunctions.FunctionID.zalvarenAbout, context);
        }

        private void labelVersion_DoubleClick(object sender, EventArgs e)
        {
            FdtUiFunctions.ShowFdtUi(DtmFunctions.FunctionID.zalvarenAbout, context);
        }

        private void menuHelpThemes_Click(object sender, EventArgs e)
        {
            string helpFile = context.GetHelpFile(dictionary.CurrentLanguage.ToString());
            if (helpFile != "")
                Help.ShowHelp(this, helpFile);
        }

        /// <summary>Opens the vendor's web page in the German or the English version.</summary>
        private void menuItemWebDeviceInfo_Click(object sender, EventArgs e)
        {
            bool german = dictionary.CurrentLanguage.LocaleId == (int)TextProvider.LanguageID.DE;
            System.Diagnostics.Process.Start(german ? context.DtmVendor.MenuWebLinkDe : context.DtmVendor.MenuWebLinkEn);
        }

        /// <summary>Backup: the dataset goes to a file chosen in saveFile.</summary>
        private void menuExport_Click(object sender, EventArgs e)
        {
            saveFile.ShowDialog(this);
        }

        /// <summary>Restore: a dataset file chosen in openFile is checked and imported.</summary>
        private void menuImport_Click(object sender, EventArgs e)
        {
            openFile.ShowDialog(this);
        }

        private void saveFile_FileOk(object sender, CancelEventArgs e)
        {
            try
            {
                File.WriteAllText(saveFile.FileName, devData.Serialize());
            }
            catch (Exception)
            {
                context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("118", saveFile.FileName));
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The file must hold a dataset the device's functions accept for a restore; the import
        /// then takes it into the view's dataset.
        /// </summary>
        private void openFile_FileOk(object sender, CancelEventArgs e)
        {
            InstanceVariables importData;
            try
            {
                importData = InstanceVariables.DeSerialize(File.ReadAllText(openFile.FileName));
            }
            catch (Exception)
            {
                importData = null;
            }
            if (importData == null)
            {
                context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("111", openFile.FileName));
                e.Cancel = true;
                return;
            }

            DtmMethodArgument arg = CreateDtmMethodArgument();
            DtmMethodsBase funcs = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            DtmMethodsBase.ImportCheckItem[] info = new DtmMethodsBase.ImportCheckItem[0];
            if (!funcs.CheckImportData(arg, DtmMethodsBase.ImportMode.restoreBackup, importData, ref info))
            {
                context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("4418"));
                e.Cancel = true;
                return;
            }
            DtmMethodsBase.ImportDataOptions options = new DtmMethodsBase.ImportDataOptions();
            options.ImportModeSelection = DtmMethodsBase.ImportMode.restoreBackup;
            funcs.ImportData(importData, arg, options);
            OnParameterChanged(true);
            if (pageControl != null)
                (pageControl as IPageInterface).OnParameterChanged();
        }
        #endregion
    }
}
