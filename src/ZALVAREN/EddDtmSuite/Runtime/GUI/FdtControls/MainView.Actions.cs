/*
 * Drives the device view's state changes and answers the requests its pages make. Pages call
 * DoActions with an action name and data. Most names become a blocking JobRequestData passed to
 * StartCommJob, a few are relayed to the business object through sendMessageToBoString, and the
 * rest are looked up in actionJobs. The GUI state, the connection state and pendingCommJob
 * together decide what setToolbar enables, so each state change ends in enterRunningMode or a
 * close request. Toolbar, menu and button handlers funnel into startUpload, applyPage and
 * startDownload, and OK or Cancel end in prepareReadyToClose.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    /// <summary>
    /// MainView: GUI states, communication panel, toolbar and the buttons of the page area.
    /// </summary>
    public partial class MainView : FdtControlBase, IHostInterface
    {
        #region GUI states
        /// <summary>
        /// Works on the dataset alone: no job stays pending, the tree shows the offline pages and
        /// the view is usable again.
        /// </summary>
        private void switchToOfflineMode()
        {
            // The connection is marked offline first, so the refresh in enterRunningMode already
            // sees it and setToolbar disables upload, load-all and address change.
            connectionState = ConnectionStates.Offline;
            // Dropping the pending job lets setToolbar treat the view as idle; without it print
            // would stay disabled after going offline.
            pendingCommJob = null;
            // The state must be running before enterRunningMode, since setToolbar counts the view
            // as idle only in that state with no pending job.
            state = GuiStates.running;
            enterRunningMode();
        }

        /// <summary>
        /// Start-up jobs are done. With requestDynamicValues the measured values are requested
        /// from a connected device.
        /// </summary>
        private void gotoRunningState(bool requestDynamicValues)
        {
            // Set before the refresh for the same reason as in offline mode: setToolbar needs
            // running to enable the idle-only actions.
            state = GuiStates.running;
            enterRunningMode();
            // Dynamic values are requested only when all three hold: the caller asked for them,
            // the device is online and a dynamic value set exists; otherwise the view just runs on
            // the dataset.
            if (requestDynamicValues && connectionState == ConnectionStates.Online && dynValues != null)
                StartCommJob(JobRequestData.CreateJobRequestDataDynValues(dynValues.GetRequestDataXml()));
        }

        /// <summary>
        /// The interface devices 160765/160766 are not uploaded at start-up: no job stays pending,
        /// the view runs on the dataset and the measured values are requested from the device.
        /// </summary>
        private void InitPlicscomData()
        {
            // Cleared before gotoRunningState so the refresh it triggers already treats the view
            // as idle.
            pendingCommJob = null;
            gotoRunningState(true);
        }

        /// <summary>
        /// Refreshes everything that depends on state and connection; the page is told last, after
        /// tree, info, lock mode, toolbar and status bar are updated.
        /// </summary>
        private void enterRunningMode()
        {
            buildTree(true);
            setInfo();
            setLockMode();
            setToolbar();
            updateStatusBar();
            // No page may be shown yet, so the notice is skipped when pageControl is null.
            if (pageControl != null)
                (pageControl as IPageInterface).OnOnlineStateChanged();
        }

        /// <summary>
        /// Everything before closing is done: the frame is asked to close the view.
        /// </summary>
        private void prepareReadyToClose()
        {
            // The state is set before the request, so anything that runs in response to
            // closeUIRequest already sees the view as closing.
            state = GuiStates.sendingCloseRequest;
            closeUIRequest();
        }

        /// <summary>
        /// Reads the parameters of one page from the device, or all of them for an empty page name.
        /// </summary>
        private bool startUpload(string pageName)
        {
            JobRequestData rd = new JobRequestData();
            rd.BlockingGui = true;
            rd.JobType = CommJob.JobTypes.uploadGui;
            // An empty name leaves SpecificData unset, the whole-dataset case; the same happens
            // when the namespace's functions are not P3Functions.
            if (pageName != "")
            {
                DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                // Only P3Functions builds a per-page parameter list here; any other function set
                // sends the job without one.
                if (functions is P3Functions)
                    rd.SpecificData = ((P3Functions)functions).ParameterListForPage(pageName, pgs, devData, paramList, false);
            }
            // Returns what StartCommJob reports, so false means the upload did not start.
            return StartCommJob(rd);
        }
        #endregion

        #region host actions
        /// <summary>
        /// Actions the pages ask of the view. Answers "1"/"0" for started jobs; the business
        /// object's answer for the requests it serves; "" for an unknown action.
        /// </summary>
        public string DoActions(string actionType, string actionData, int blockNo)
        {
            JobRequestData rd;
            // Cases below answer directly; DocumentationAssist with communication breaks out of
            // the switch and reaches the actionJobs lookup after it.
            switch (actionType)
            {
                // The page passes its own parameter selection in actionData, unlike the toolbar
                // upload, which builds it in startUpload.
                case "UploadPage":
                    rd = new JobRequestData();
                    rd.JobType = CommJob.JobTypes.uploadGui;
                    rd.SpecificData = actionData;
                    rd.BlockingGui = true;
                    return StartCommJob(rd) ? "1" : "0";

                case "Upload":
                    // Always a full upload; the action data is ignored.
                    return startUpload("") ? "1" : "0";

                case "Download":
                    rd = new JobRequestData();
                    rd.JobType = CommJob.JobTypes.downloadGui;
                    rd.SpecificData = actionData;
                    rd.BlockingGui = true;
                    return StartCommJob(rd) ? "1" : "0";

                // Only shows or hides the progress panel; no job starts, so the answer is empty.
                case "ShowProgress":
                    showCommPanel(actionData);
                    return "";

                case "UpdateDynamicVariables":
                    // Answers 0 without starting anything when offline or when no dynamic value
                    // set exists.
                    if (dynValues == null || connectionState != ConnectionStates.Online)
                        return "0";
                    return StartCommJob(JobRequestData.CreateJobRequestDataDynValues(dynValues.GetRequestDataXml())) ? "1" : "0";

                case "UpdateDtmTrendRecord":
                    // Only refreshes the toolbar, so the trend menu check follows the new setting.
                    setToolbar();
                    return "";

                case "GetRunningGuiList":
                    // the other windows of the device: this view, which shows the asking page, is not one
                    System.Collections.Generic.List<string> guis = new System.Collections.Generic.List<string>(sendMessageToBoString(actionType, actionData).Split(','));
                    guis.Remove(fdtAppId.ToString());
                    return string.Join(",", guis);

                case "GetChildList":
                case "GetChildAndSelfList":
                case "SetCommJobData":
                case "GetBleConnections":
                case "ChangePoint24":
                case "ChangeMet391Sil":
                case "StartComtestP3":
                    // These are served by the business object, and its answer string is passed
                    // back unchanged.
                    return sendMessageToBoString(actionType, actionData);

                case "ChangeParamPage":
                    // showPage gets the page name and block number; its success maps to 1 or 0.
                    return showPage(actionData, blockNo) ? "1" : "0";

                case "StartAssistent":
                    return startAssistent(actionData, blockNo) ? "1" : "0";

                case "CreateSilLockP3Document":
                case "CreateSilSetupDocument":
                    // The action data is a serialized variable set that becomes the method
                    // argument; the answer is 1 whatever the document creation does.
                    CreateDocumentation(new DtmMethodArgument(InstanceVariables.DeSerialize(actionData), context, dictionary, blockNo, paramList), actionType);
                    return "1";

                case "StartServiceRecordSupport":
                    // The flag is set before StartServiceRecord and read again afterwards, so the
                    // answer is 0 if the flag is false once that call returns.
                    serviceRecordSupportFlag = true;
                    StartServiceRecord();
                    return serviceRecordSupportFlag ? "1" : "0";

                case "CancelServiceRecordSupport":
                    // Cleared before stopping, and the answer is always 1.
                    serviceRecordSupportFlag = false;
                    StopServiceRecord();
                    return "1";

                case "LockUnlock":
                    rd = new JobRequestData();
                    // The function namespace picks the locking job: exactly "protrac" gives the
                    // ProTrac job, every other namespace the P3 one.
                    rd.JobType = context.FunctionNameSpace == "protrac" ? CommJob.JobTypes.lockingProTrac : CommJob.JobTypes.lockingP3;
                    rd.SpecificData = actionData;
                    rd.BlockingGui = true;
                    return StartCommJob(rd) ? "1" : "0";

                case "HwExchange":
                    // "read" reads the device into the service table, a service table is written to it
                    rd = new JobRequestData();
                    // Puls4x device types are checked first and win over the platform; otherwise
                    // platform "P3" gives the P3 job and any other platform the P2 job.
                    rd.JobType = P3Functions.IsPuls4x(context.DeviceTypeId) ? CommJob.JobTypes.hardwareExchangeP4
                        : context.Plattform == "P3" ? CommJob.JobTypes.hardwareExchangeP3 : CommJob.JobTypes.hardwareExchangeP2;
                    rd.SpecificData = actionData;
                    rd.BlockingGui = true;
                    return StartCommJob(rd) ? "1" : "0";

                case "DocumentationAssist":
                    // without a device's communication no job can read it: the page documents the data set itself
                    if (!context.CommunicationPossible)
                        return "0";
                    // break leaves the switch, so with communication the action reaches the
                    // actionJobs lookup and starts the docuAssist job.
                    break;

                case "metrologyTest":
                case "metrologyTestGeneric":
                    rd = new JobRequestData();
                    // Both metrology names share one job choice, again decided by the "protrac"
                    // namespace.
                    rd.JobType = context.FunctionNameSpace == "protrac" ? CommJob.JobTypes.metrologyTestProTrac : CommJob.JobTypes.metrologyTestP3;
                    rd.SpecificData = actionData;
                    rd.BlockingGui = true;
                    return StartCommJob(rd) ? "1" : "0";
            }

            // The other actions each start the comm job of their name with the action data.
            CommJob.JobTypes jobType;
            // The lookup is by exact, case-sensitive name, because the dictionary uses the default
            // string comparer.
            if (actionJobs.TryGetValue(actionType, out jobType))
            {
                rd = new JobRequestData();
                rd.JobType = jobType;
                rd.SpecificData = actionData;
                rd.BlockingGui = true;
                return StartCommJob(rd) ? "1" : "0";
            }
            // An action handled neither above nor in actionJobs starts nothing and gets an empty
            // answer.
            return "";
        }
        #endregion

        #region page actions
        /// <summary>
        /// The page actions that each start one comm job (action name, job type).
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, CommJob.JobTypes> actionJobs =
            new System.Collections.Generic.Dictionary<string, CommJob.JobTypes>
        {
            { "ProofAssist", CommJob.JobTypes.proofAssist }, { "ProofAssistSwing", CommJob.JobTypes.proofAssistSwingP4 },
            { "ProofAssistData", CommJob.JobTypes.proofAssistData }, { "SetupAssist", CommJob.JobTypes.setupAssist },
            { "SetupAssistData", CommJob.JobTypes.setupAssistData }, { "Reset", CommJob.JobTypes.reset },
            { "GetCounts", CommJob.JobTypes.dataCollect }, { "GetCountRateP3", CommJob.JobTypes.dataCollectP3 },
            { "GetCountsDynamicP3", CommJob.JobTypes.dynamicValues },
            { "DeviceTrend", CommJob.JobTypes.deviceTrend }, { "FalseSignal", CommJob.JobTypes.falseSignal },
            { "EchoCurveStorage", CommJob.JobTypes.echoCurveStorage }, { "EventList", CommJob.JobTypes.eventList },
            { "LockUnlockP4", CommJob.JobTypes.lockingP4 },
            { "ActivateSilP4", CommJob.JobTypes.activateSilP4 }, { "ActivateHart", CommJob.JobTypes.activateHart },
            { "authentificationPM2", CommJob.JobTypes.authentificationPM2 }, { "authentificationP3", CommJob.JobTypes.authentificationP3 },
            { "vvoPassword", CommJob.JobTypes.vvoPassword }, { "networkCodeP3", CommJob.JobTypes.networkCodeP3 },
            { "VaporCalculate", CommJob.JobTypes.vaporCalculate }, { "ModbusRegister", CommJob.JobTypes.modbusRegister },
            { "ModbusRegisterP3", CommJob.JobTypes.modbusRegisterP3 }, { "SimulationP3", CommJob.JobTypes.simulationP3 },
            { "SimulationPuls42", CommJob.JobTypes.simulationP42 }, { "SimulationStart", CommJob.JobTypes.simulation },
            { "SimulationStop", CommJob.JobTypes.simulation }, { "SimulationValueChange", CommJob.JobTypes.simulation },
            { "GetDeviceTime", CommJob.JobTypes.getDeviceTime }, { "GetDeviceTimeP2", CommJob.JobTypes.getDeviceTimeP2 },
            { "SetDeviceTime", CommJob.JobTypes.setDeviceTime }, { "SetDeviceTimeP2", CommJob.JobTypes.setDeviceTimeP2 },
            { "SetDeviceTimeApl", CommJob.JobTypes.setDeviceTimeApl }, { "OffsetCorrectionBar1xP3", CommJob.JobTypes.offsetCorrectionBar1xP3 },
            { "LiveAdjustP3", CommJob.JobTypes.liveAdjustP3 }, { "LiveAdjustSwing", CommJob.JobTypes.liveAdjustSwing },
            { "EventTestMet", CommJob.JobTypes.eventTestMet }, { "EventTestMetDelayed", CommJob.JobTypes.eventTestMet },
            { "Standardization", CommJob.JobTypes.standardization }, { "StandardizationP3", CommJob.JobTypes.standardizationP3 },
            { "SensorTrim", CommJob.JobTypes.sensorTrimBarP3 }, { "SdCard", CommJob.JobTypes.sdCardMetV2 },
            { "SetStage", CommJob.JobTypes.setStage }, { "DailyRestart", CommJob.JobTypes.dailyRestartPM2 },
            { "AutomaticSetup", CommJob.JobTypes.automaticSetupPM2 }, { "DocumentationAssist", CommJob.JobTypes.docuAssist },
            { "OffsetCorrection", CommJob.JobTypes.offsetCorrection }, { "ERCalculate", CommJob.JobTypes.erCalculate },
            { "StartProofTestSimu", CommJob.JobTypes.proofTestSimuPoint }, { "DeviceDetails", CommJob.JobTypes.deviceDetails },
        };
        #endregion

        #region communication panel
        /// <summary>
        /// Shows or hides the communication panel from &lt;ShowProgress Visible="true|false" commLabel="..."/&gt;.
        /// </summary>
        private void showCommPanel(string progressXml)
        {
            // The argument must be well-formed XML; LoadXml throws on anything else, and the
            // exception leaves this method.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(progressXml);
            XmlElement e = doc.DocumentElement;
            // The comparison ignores case, so "True" shows the panel; a missing Visible attribute
            // reads as empty and hides it.
            panelCommunicationVisible = e.GetAttribute("Visible").ToLower() == "true";
            // Without commLabel the label keeps the text from the previous call.
            if (e.HasAttribute("commLabel"))
                labelPanelCommunicationInfo.Text = e.GetAttribute("commLabel");

            // The flag is stored as well as applied, so the resize handler knows to re-centre the
            // panel.
            panelCommunication.Visible = panelCommunicationVisible;
            if (panelCommunicationVisible)
            {
                // Centred before being brought to the front, so it appears at its final place over
                // the page.
                centerCommPanel();
                panelCommunication.BringToFront();
                progressIndicatorCommunication.Start();
            }
            else
                progressIndicatorCommunication.Stop();
        }

        private void centerCommPanel()
        {
            // Example: a view 800 wide and a panel 300 wide give Left 250; a panel wider than the
            // view is clamped to 0 instead of a negative offset.
            panelCommunication.Left = Math.Max(0, (Width - panelCommunication.Width) / 2);
            panelCommunication.Top = Math.Max(0, (Height - panelCommunication.Height) / 2);
        }

        private void centerCreateDocumentationPanel()
        {
            // Same centring and clamping as for the communication panel.
            panelCreateDocumentation.Left = Math.Max(0, (Width - panelCreateDocumentation.Width) / 2);
            panelCreateDocumentation.Top = Math.Max(0, (Height - panelCreateDocumentation.Height) / 2);
        }

        private void buttonCancelCommAction_Click(object sender, EventArgs e)
        {
            // With no pending job the click does nothing; otherwise the serialized job tells the
            // business object which job to cancel.
            if (pendingCommJob != null)
                sendMessageToBo("CancelCommJob", pendingCommJob.Serialize());
        }

        private void cmdCloseNoCommunication_Click(object sender, EventArgs e)
        {
            panelNoCommunication.Visible = false;
        }
        #endregion

        #region toolbar, view menu, page buttons
        private void setToolbar()
        {
            // online and idle together gate every action that talks to the device; print only
            // needs idle.
            bool online = connectionState == ConnectionStates.Online;
            bool idle = state == GuiStates.running && pendingCommJob == null;

            // When the device cannot communicate at all, the upload button and its separator are
            // hidden rather than disabled.
            toolBarButtonUpload.Visible = context.CommunicationPossible;
            toolBarButtonUploadSep.Visible = context.CommunicationPossible;
            toolBarButtonUpload.Enabled = online && idle;
            menuItemLoadAll.Enabled = online && idle;
            menuItemChangeAddress.Enabled = online && idle;
            toolBarButtonPrint.Enabled = idle;

            // The view menu checks are re-read from the panels and viewSettings on every refresh,
            // so they stay right when settings change outside the menu.
            menuItemViewAdditionalInfos.Checked = panelInfo.Visible;
            menuItemViewIdentification.Checked = panelHeader.Visible;
            menuItemViewEcho.Checked = viewSettings.ShowEchoCurve;
            menuItemViewDtmTrend.Checked = viewSettings.ShowDtmTrend;
        }

        private void menuItemView_Click(object sender, EventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            // The check is toggled first and then copied to the matching setting or panel.
            item.Checked = !item.Checked;
            if (item == menuItemViewAdditionalInfos)
            {
                viewSettings.ShowAddInfo = item.Checked;
                panelInfo.Visible = item.Checked;
            }
            else if (item == menuItemViewIdentification)
                panelHeader.Visible = item.Checked;
            else if (item == menuItemViewEcho)
                viewSettings.ShowEchoCurve = item.Checked;
            else if (item == menuItemViewDtmTrend)
                viewSettings.ShowDtmTrend = item.Checked;

            // The page gets the whole settings object after any change, whichever item was
            // clicked.
            if (pageControl != null)
                (pageControl as IPageInterface).OnViewSettingsChanged(viewSettings);
        }

        /// <summary>
        /// Takes the page's values into the dataset; the business object stores them and reports
        /// the change back to every view.
        /// </summary>
        private bool applyPage()
        {
            // A missing page, or a page that refuses its values, stops here with false, so callers
            // neither download nor close.
            if (pageControl == null || !(pageControl as IPageInterface).OnApply())
                return false;
            // The whole dataset, not just the page's values, is sent to the business object.
            sendMessageToBo("SetOfflineData", devData.Serialize());
            return true;
        }

        /// <summary>
        /// Online, the applied values are downloaded to the device as well; a page with an action of its own
        /// (documentation, backup, service request) starts it in place of the download.
        /// </summary>
        private void cmdApply_Click(object sender, EventArgs e)
        {
            // Trace: a SpecialPage whose StartAsynchronousAction returns true skips the download;
            // any other page gives null or false, which is not true, so an online view downloads
            // the changed values.
            if (applyPage() && (pageControl as PageUc.SpecialPage)?.StartAsynchronousAction() != true && connectionState == ConnectionStates.Online)
                startDownload(false);
        }

        /// <summary>
        /// Online, the view closes once the applied values are downloaded.
        /// </summary>
        private void cmdOK_Click(object sender, EventArgs e)
        {
            if (!applyPage())
                return;
            // Offline, or when the download job cannot start, the view closes at once; otherwise
            // it waits in preparingForRelease_downloading.
            if (connectionState == ConnectionStates.Online && startDownload(false))
                state = GuiStates.preparingForRelease_downloading;
            else
                prepareReadyToClose();
        }

        /// <summary>
        /// Writes the dataset to the device: its changed values, or all of them.
        /// </summary>
        private bool startDownload(bool all)
        {
            // The request carries the serialized dataset and whether every value or only the
            // changed ones are written.
            DownloadRequestInfo info = new DownloadRequestInfo();
            info.InstanceDataXml = devData.Serialize();
            info.DownloadAll = all;
            // Goes through the same Download action the pages use, so only the answer 1 counts as
            // started.
            return DoActions("Download", info.Serialize()) == "1";
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            // Cancel applies nothing: the page's edits are not taken into the dataset before the
            // close request.
            prepareReadyToClose();
        }

        private void UserControl1_Resize(object sender, EventArgs e)
        {
            // resizeActive stops a call that arrives while the panels are being moved from
            // centring them again.
            if (resizeActive)
                return;
            resizeActive = true;
            // Only panels currently shown are re-centred.
            if (panelCommunicationVisible)
                centerCommPanel();
            if (panelCreateDocumentationVisible)
                centerCreateDocumentationPanel();
            resizeActive = false;
        }

        private void splitter1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // Only records that a splitter was moved.
            _splitterMoved = true;
        }

        private void splitterPage_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // The page keeps at least its minimal height above the lower area.
            if (panelPage.Height < minimalSplitterPositionPageBottom)
                panelExtra.Height = Math.Max(0, panelParameter.Height - minimalSplitterPositionPageBottom - splitterPage.Height);
            // The lower area's height is kept as the stored splitter position, whether or not it
            // was corrected.
            iSplitterPositionPageBottom = panelExtra.Height;
            _splitterMoved = true;
        }

        /// <summary>
        /// Upload reads the shown page from the device; a click on the face of a drop-down button
        /// opens its menu like the arrow does.
        /// </summary>
        private void toolBar1_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button == toolBarButtonUpload)
            {
                // Without a current page the name is empty and the whole dataset is uploaded.
                startUpload(currentPage != null ? currentPage.Name : "");
                // Returning here keeps the upload button out of the drop-down handling below.
                return;
            }
            if (e.Button == toolBarButtonSvrStart)
                StartServiceRecord();
            else if (e.Button == toolBarButtonSvrEnd)
                StopServiceRecord();
            else if (e.Button == toolBarButtonSvrPause)
                panelServiceRecording.Pause = toolBarButtonSvrPause.Pushed;
            else if (e.Button == toolBarButtonSvrOpenFolder)
                System.Diagnostics.Process.Start(context.SpecificFunctionContext.StartOptions.ServiceRecordPath);
            else if (e.Button == toolBarButtonSvrNewNote)
                FdtInterface.FdtUiFunctions.ShowFdtUi(FdtInterface.DtmFunctions.FunctionID.zalvarenAddNote, context);
            // Runs for every button except upload, so a drop-down button's face and arrow both
            // open its menu just below the button.
            if (e.Button.Style == ToolBarButtonStyle.DropDownButton && e.Button.DropDownMenu is ContextMenu)
                ((ContextMenu)e.Button.DropDownMenu).Show(toolBar1, new System.Drawing.Point(e.Button.Rectangle.Left, e.Button.Rectangle.Bottom));
        }

        private void menuItemLoadAll_Click(object sender, EventArgs e)
        {
            // Always the full upload, unlike the toolbar button, which reads only the shown page.
            startUpload("");
        }

        private void statusBar1_DrawItem(object sender, StatusBarDrawItemEventArgs sbdevent)
        {
            // Owner-drawn status bar panels are painted by the status bar's own Draw method.
            statusBar1.Draw(sbdevent);
        }

        private void splitterPage_Paint(object sender, PaintEventArgs e)
        {
            // The page splitter is drawn with a raised 3D border over its whole client area.
            ControlPaint.DrawBorder3D(e.Graphics, splitterPage.ClientRectangle, Border3DStyle.Raised);
        }
        #endregion
    }
}
