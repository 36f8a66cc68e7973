/*
 * Reacts to messages from the communication layer for the main view and moves the view's GUI state
 * machine forward. Every message first goes to the namespace-specific DtmMethodsBase functions.
 * Progress messages then drive the progress bars of open pages, the trend manager or the status
 * bar, and instance-data messages are merged into devData. Job results are deserialised into a
 * CommServiceResult, may change connectionState, and are then dispatched by fdtAppId and by state:
 * identification leads through an equal check and the upload or download question to running,
 * while the preparingForRelease states lead to closing. The fields state, pendingCommJob,
 * connectionState, devData, fdtAppId and serviceRecordSupportFlag carry over between calls, so one
 * result often sets up how the next one is handled.
 */
#region Using Directives
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using InstanceDataStatusTypes = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes;
#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    /// <summary>
    /// MainView Callback
    /// </summary>
    public partial class MainView : FdtControlBase, IHostInterface
    {
        /// <summary>
        /// Service Callback
        /// </summary>
        /// <param name="messageType">Message type</param>
        /// <param name="data">Message data</param>
        protected override void serviceCallback(string messageType, string data)
        {
            // The namespace-specific functions see every callback, including progress, before this
            // view reacts to it.
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            // functions is looked up once here and reused further down for the default-dataset,
            // echo curve, trend and automatic-upload checks. Those checks therefore use the
            // function namespace that context held when this message arrived.
            functions.ServiceCallback(messageType, data, CreateDtmMethodArgument());

            // Progress
            if (messageType == "ServiceCallbackProgress")
            {
                // Declared for the whole progress branch but only assigned and used on the
                // status-bar path, where it sets how the message text is measured for truncation.
                System.Drawing.Text.TextRenderingHint hint;

                // Only the progress message kind carries a ProgressInfo; the instance-data and
                // result messages handled further down use other payload types.
                ProgressInfo pinfo = ProgressInfo.DeSerialize(data);
                // Show picks one of two outcomes: a visible progress updates the matching consumer
                // and the labels, and a hidden one resets all consumers and the status bar at
                // once.
                if (pinfo.Show)
                {
                    // Starts false, so a job type without its own branch, or one whose page is not
                    // open, shows its progress in the status bar instead.
                    bool mySet = false;

                    // The job type is compared as an enum value here, while the result handling
                    // further down compares job types as strings.
                    if (pinfo.JobType == CommJob.JobTypes.deviceCurves)
                    {
                        // mySet becomes true before any page type is checked. Curve progress is
                        // therefore kept out of the status bar even when no curve page is open,
                        // and the status bar is cleared in that case.
                        mySet = true;
                        // echoPageControl is checked separately from pageControl, so an echo page
                        // held in that field can receive curve progress besides the current page.
                        if (echoPageControl is PageUc.Plics.echoPage) (echoPageControl as PageUc.Plics.echoPage).Progress = pinfo.Percent;
                        if (pageControl is PageUc.Plics.echoPage) (pageControl as PageUc.Plics.echoPage).Progress = pinfo.Percent;
                        if (pageControl is PageUc.Plics.EchoDataPage) (pageControl as PageUc.Plics.EchoDataPage).Progress = pinfo.Percent;
                        // Impedance curve pages receive the same deviceCurves progress as echo and
                        // echo data pages.
                        if (pageControl is PageUc.Plics.ImpedanceCurve) (pageControl as PageUc.Plics.ImpedanceCurve).Progress = pinfo.Percent;
                    }
                    else if (pinfo.JobType == CommJob.JobTypes.deviceTrend)
                    {
                        if (pageControl is PageUc.All.TrendPage)
                        {
                            // Only trend pages with one of these two names count as showing the
                            // device trend. Other TrendPage instances do not suppress the status
                            // bar progress.
                            if ((pageControl.Name == "GeraeteTrend") || (pageControl.Name == "DeviceTrend"))
                            {
                                // Because mySet is set only inside this name check, the status bar
                                // progress is hidden only while a device trend page is the current
                                // page.
                                mySet = true;
                                (pageControl as PageUc.All.TrendPage).Progress = pinfo.Percent;
                            }
                        }
                        // The device trend manager always gets deviceTrend progress,
                        // whether or not a trend page is open.
                        if (devTrendManager != null) devTrendManager.Progress = pinfo.Percent;
                    }
                    else if (pinfo.JobType == CommJob.JobTypes.echoCurveStorage)
                    {
                        // The storage page receives the progress but does not set mySet, so the
                        // status bar also shows this progress. Only the comparison curve page
                        // suppresses it.
                        if (pageControl is PageUc.Plics.EchoCurveStoragePageP3) (pageControl as PageUc.Plics.EchoCurveStoragePageP3).Progress = pinfo.Percent;
                        if (pageControl is PageUc.Plics.ComparisonCurvePageP3)
                        {
                            (pageControl as PageUc.Plics.ComparisonCurvePageP3).Progress = pinfo.Percent;
                            mySet = true;
                        }
                    }

                    // An empty message leaves the communication label unchanged. While service
                    // recording support is active, the label is never overwritten here.
                    if (pinfo.Message != "")
                        if (!serviceRecordSupportFlag) labelPanelCommunicationInfo.Text = pinfo.Message;

                    // mySet is true only when a page or trend view took over the progress display
                    // for this job. In that case the status bar progress is cleared instead, so
                    // the same progress is not shown twice.
                    if (!mySet)
                    {
                        // The measuring bitmap is square, with both sides equal to
                        // minimalSplitterPositionPageBottom.
                        Size Zielgroesse;
                        Zielgroesse = new Size(minimalSplitterPositionPageBottom, minimalSplitterPositionPageBottom);


                        //zur Sicherheit pruefen, ob ueberhaupt Windows NT, 2000 oder XP laeuft
                        System.OperatingSystem ov;
                        ov = Environment.OSVersion;
                        if (ov.Version.Major < 6)
                        {
                            hint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                        }
                        else
                        {
                            hint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                        }

                        // The bitmap serves only as a surface for Graphics.FromImage, so that
                        // MeasureString can be called; nothing is drawn on it in this method.
                        Bitmap myBitmap = new System.Drawing.Bitmap(1, 1);
                        myBitmap = new Bitmap(Zielgroesse.Width, Zielgroesse.Height);
                        Graphics myGraph = Graphics.FromImage(myBitmap);
                        // The hint is set before any measurement, because MeasureString widths
                        // depend on the text rendering hint of the Graphics object they are
                        // measured on.
                        myGraph.TextRenderingHint = hint;

                        SizeF myStringsize;
                        // The whole message is measured once with the status bar font. The prefix
                        // search below runs only when this full width is wider than status panel
                        // 8.
                        myStringsize = myGraph.MeasureString(pinfo.Message, statusBar1.Font);

                        // A value of 0 means no cut point has been found yet. The loop below
                        // relies on this to keep the first overflowing prefix and ignore later
                        // ones.
                        int t = 0;
                        // Panel index 8 is the one whose width limits the progress text and whose
                        // tooltip receives the full message when the text is cut.
                        if (myStringsize.Width > statusBar1.Panels[8].Width)
                        {
                            // Finds t, the first prefix length whose measured width exceeds status
                            // panel 8. Once t is set, the (t == 0) test keeps later, longer
                            // prefixes from replacing it. The loop still runs to the end of the
                            // message.
                            for (int i = 0; i < pinfo.Message.Length; i++)
                            {
                                // Prefix i holds the first i characters of the message. For
                                // example, for i = 3 on "Reading" the measured text is "Rea", and
                                // for i = 0 it is the empty string.
                                myStringsize = myGraph.MeasureString(pinfo.Message.Substring(0, i), statusBar1.Font);
                                if ((myStringsize.Width > statusBar1.Panels[8].Width) && (t == 0))
                                {
                                    // t records a prefix length, not the index of one overflowing
                                    // character: it means the first t characters together are too
                                    // wide for the panel.
                                    t = i;
                                }
                            }
                            // Substring(0, i) never measures the whole message, so a message whose
                            // only overflow comes from its last character leaves t at 0. The full
                            // length is then used as the cut point.
                            if (t == 0) t = pinfo.Message.Length;
                            // The cut keeps the first t-4 characters so that the appended "..."
                            // fits where the overflowing characters were. For example, if the
                            // first 30 characters are the first prefix wider than the panel, the
                            // text becomes 26 characters plus "...". Math.Max keeps the length at
                            // zero or more when t is below 4.
                            statusBar1.ProgressText = pinfo.Message.Substring(0, Math.Max(0, t - 4)) + "...";
                            // The tooltip carries the complete message so the truncated status
                            // text loses nothing.
                            statusBar1.Panels[8].ToolTipText = pinfo.Message;
                        }
                        else
                        {
                            // The text fits panel 8, so it is shown unchanged. The panel's tooltip
                            // is written only on the truncating path above.
                            statusBar1.ProgressText = pinfo.Message;
                        }
                        // The percentage is applied on both the fitting and the truncated path,
                        // after the text has been set.
                        statusBar1.Progress = pinfo.Percent;
                        // Refresh follows both assignments, so the text and the percentage are
                        // redrawn together.
                        statusBar1.Refresh();
                    }
                    else
                    {
                        // Clearing the text and the percentage keeps the status bar from still
                        // showing an earlier job's progress while a page displays this job's
                        // progress.
                        statusBar1.ProgressText = "";
                        statusBar1.Progress = 0;
                        statusBar1.Refresh();
                    }
                    // Re-centres the panels after every visible progress update because their text
                    // may have changed size.
                    centerCommPanel();
                    centerCreateDocumentationPanel();
                    // The running assistant follows the progress of its jobs (steps a job reports, file
                    // transfers). Result messages reach it further below.
                    if (assistent != null) assistent.CallbackMessage(messageType, pinfo);
                }
                else
                {
                    // A hidden progress resets every progress consumer, whichever job last drove
                    // it, so no page keeps a stale percentage.
                    if (echoPageControl is PageUc.Plics.echoPage) (echoPageControl as PageUc.Plics.echoPage).Progress = 0;
                    if (pageControl is PageUc.Plics.echoPage) (pageControl as PageUc.Plics.echoPage).Progress = 0;
                    if (pageControl is PageUc.Plics.EchoDataPage) (pageControl as PageUc.Plics.EchoDataPage).Progress = 0;
                    if (pageControl is PageUc.All.TrendPage) (pageControl as PageUc.All.TrendPage).Progress = 0;
                    if (pageControl is PageUc.Plics.EchoCurveStoragePageP3) (pageControl as PageUc.Plics.EchoCurveStoragePageP3).Progress = 0;
                    if (pageControl is PageUc.Plics.ComparisonCurvePageP3) (pageControl as PageUc.Plics.ComparisonCurvePageP3).Progress = 0;
                    if (pageControl is PageUc.Plics.ImpedanceCurve) (pageControl as PageUc.Plics.ImpedanceCurve).Progress = 0;
                    if (devTrendManager != null) devTrendManager.Progress = 0;

                    // When progress is hidden, the communication label falls back to "...". While
                    // service recording support is active it is left as it was, as on the visible
                    // path.
                    if (!serviceRecordSupportFlag) labelPanelCommunicationInfo.Text = "...";
                    statusBar1.ProgressText = "";
                    statusBar1.Progress = 0;
                    statusBar1.Refresh();
                }
            }

            // The business object's data set changed (stored values), or online its device data
            // (an upload): the view takes it over and the shown page is refreshed.
            if (messageType == "SetInstanceData" || (messageType == "SetOnlineData" && connectionState == ConnectionStates.Online))
            {
                // devData itself is not reassigned; the deserialised variables are merged into the
                // existing object, so code holding the same devData reference sees the result.
                devData.Merge(InstanceVariables.DeSerialize(data));
                // SetOnlineData is taken over only while Online, so an incoming device upload is
                // ignored by this block when offline. The view's own OnParameterChanged runs
                // before the page is notified.
                OnParameterChanged(true);
                // A null pageControl means no page is shown; then only the view itself is notified
                // of the merged data.
                if (pageControl != null)
                    (pageControl as IPageInterface).OnParameterChanged();
            }

            // Service Callback
            if (messageType == "ServiceCallback")
            {
                CommServiceResult data2 = CommServiceResult.DeSerialize(data);
                // A result that cannot be deserialised is dropped without changing the connection
                // state or the GUI state.
                if (data2 == null) return;

                // A failure sets Offline only for the upload, download, identification, reset and
                // dynamic-value jobs listed here. Failures of other jobs leave the connection
                // state as it was. Any success, from any job, sets Online.
                if (data2.Success == 0)
                {
                    // JobType arrives as text, so each job is compared against its enum name
                    // produced by ToString. A spelling difference between the two sides makes a
                    // job fall through every test.
                    if ((data2.JobType == CommJob.JobTypes.downloadGui.ToString()) ||
                        (data2.JobType == CommJob.JobTypes.uploadGui.ToString()) ||
                        (data2.JobType == CommJob.JobTypes.reset.ToString()) ||
                        (data2.JobType == CommJob.JobTypes.dynamicValues.ToString()) ||
                        (data2.JobType == CommJob.JobTypes.ident.ToString()) ||
                        (data2.JobType == CommJob.JobTypes.equalCheck.ToString()) ||
                        (data2.JobType == CommJob.JobTypes.uploadGui.ToString()) ||
                        (data2.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString()) ||
                        (data2.JobType == CommJob.JobTypes.downloadGui.ToString())
                        )
                    {
                        // Success is tested against 0 only: every non-zero value takes the else
                        // branch and sets Online, whatever the job type.
                        connectionState = ConnectionStates.Offline;
                    }
                }
                else
                    connectionState = ConnectionStates.Online;

                // The fdtAppId value selects how results are handled. 6, 9, 12 and 23 (hardware
                // exchange) share the full flow, 1 handles only a few jobs, and 5, 7 and 8 ignore
                // results here. Any other value also falls through without action.
                switch (fdtAppId)
                {
                    // ###########################################################################
                    case 6:
                    case 9:
                    case 12:
                    case 23:
                        // Only identification has a case in this switch. Results in any other
                        // state go straight on to the equalCheck handling and the job-specific
                        // blocks that follow it.
                        switch (state)
                        {
                            // =====================================================================
                            // Device identification
                            // =====================================================================
                            case GuiStates.identification:
                                // Other results arriving while identification is running are not
                                // handled in this case and only reach the shared handling further
                                // down.
                                if (data2.JobType == CommJob.JobTypes.ident.ToString())
                                {
                                    // identification failed
                                    if (data2.Success == 0)
                                    {
                                        // An empty message and the generic text id are both
                                        // reported with the generic text.
                                        if (data2.ErrInfo != null &&
                                            data2.ErrInfo.Message != String.Empty &&
                                            data2.ErrInfo.Message != "tom_sId_3")
                                        {
                                            // This checks whether the message is a dictionary key.
                                            // If the looked-up text does not contain the key
                                            // itself, it was translated and the translation is
                                            // shown; otherwise the raw message is shown.
                                            if (!dictionary.Text(data2.ErrInfo.Message)
                                                .Contains(data2.ErrInfo.Message))
                                            {
                                                // The translated text is reported through OnError of
                                                // the specific function context, and the view then
                                                // drops to offline mode below.
                                                context.SpecificFunctionContext.OnError(
                                                    dictionary.Text(data2.ErrInfo.Message));
                                            }
                                            else
                                            {
                                                context.SpecificFunctionContext.OnError(data2.ErrInfo.Message);
                                            }
                                        }
                                        else
                                            context.SpecificFunctionContext.OnError(dictionary.Text("tom_sId_3"));

                                        // Offline mode follows every failed identification,
                                        // whichever of the three message forms was reported.
                                        switchToOfflineMode();
                                    }
                                    else
                                    {
                                        // #########################################################
                                        if (context.OnlineInfo.TypeCheckState ==
                                            OnlineDeviceTypeInfo.TypeCheckInfo.checkedWrong ||
                                            context.OnlineInfo.IsSpareElectronics)
                                        {
                                            // Spare electronics are forced into the downgrade
                                            // type-check state before going offline, so later code
                                            // treats them like an unknown device type.
                                            if (context.OnlineInfo.IsSpareElectronics)
                                            {
                                                // TypeCheckState is overwritten on the shared
                                                // OnlineInfo, so any code reading it after this
                                                // callback sees checkedWrong for spare electronics.
                                                context.OnlineInfo.TypeCheckState =
                                                    OnlineDeviceTypeInfo.TypeCheckInfo.checkedWrong;
                                                context.SpecificFunctionContext.OnError(
                                                    dictionary.Text("tom_sId_354"));
                                            }
                                            // state is set to running before switchToOfflineMode
                                            // runs, so the view leaves identification, and no
                                            // further identification handling applies to this
                                            // device.
                                            state = GuiStates.running;
                                            switchToOfflineMode();
                                        }
                                        else
                                        {
                                            // =================================================
                                            if (context.DeviceTypeId == "160765" ||
                                                context.DeviceTypeId == "160766")
                                            {
                                                // For the two device type ids tested above,
                                                // identification goes straight to running after
                                                // InitPlicscomData, with no equal check, no question
                                                // and no upload.
                                                InitPlicscomData();
                                                state = GuiStates.running;
                                            }
                                            else
                                            {
                                                // =============================================
                                                if (context.SynchronizedModeActive)
                                                {
                                                    // In synchronised mode the device and the dataset
                                                    // are compared first. The result arrives later as a
                                                    // equalCheck callback and is handled
                                                    // below, outside the state switch.
                                                    if (!startCommJob(CommJob.JobTypes.equalCheck))
                                                    {
                                                        // When the equal check cannot be started, the
                                                        // generic error is reported and the view goes
                                                        // offline while state stays at identification.
                                                        context.SpecificFunctionContext.OnError(
                                                            dictionary.Text("tom_sId_3"));
                                                        switchToOfflineMode();
                                                    }
                                                    else
                                                        state = GuiStates.equalCheck;
                                                }
                                                else
                                                {
                                                    // The cast assumes that the functions for this
                                                    // namespace are P3Functions whenever synchronised
                                                    // mode is off. Any other type throws
                                                    // InvalidCastException here.
                                                    P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                                                    // The start page parameters are uploaded together
                                                    // with those of the current page in one job.
                                                    string paralist = p3Functions.ParameterListForPage("Additional_StartPage", pgs, devData, paramList, false);
                                                    // Without a current page only the start page
                                                    // parameters are in the list; with one, its
                                                    // parameters are appended to the same string.
                                                    if (currentPage != null)
                                                        paralist += p3Functions.ParameterListForPage(currentPage.Name, pgs, devData, paramList, false);

                                                    // "1" means the upload job was accepted.
                                                    // lastPageUpload then records currentPage.Name when
                                                    // a current page is selected.
                                                    if (DoActions("UploadPage", paralist) == "1")
                                                    {
                                                        // In init_up_down_loading the next upload, download
                                                        // or curve result moves the view on, in the transfer
                                                        // block further down.
                                                        state = GuiStates.init_up_down_loading;
                                                        if (currentPage != null)
                                                            lastPageUpload = currentPage.Name;
                                                    }
                                                    else
                                                    {
                                                        // When the upload is not started, any pending job is
                                                        // dropped so that running mode does not wait for a
                                                        // result that will never come.
                                                        pendingCommJob = null;
                                                        // gotoRunningState runs while state is still
                                                        // identification; state becomes running only after
                                                        // it returns.
                                                        gotoRunningState(true);
                                                        state = GuiStates.running;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Runs after every identification result, successful or not.
                                    updateStatusBar();
                                }
                                break;
                        }

                        // This is handled regardless of the GUI state, because the equalCheck
                        // state set above is not a case of the state switch.
                        if (data2.JobType == CommJob.JobTypes.equalCheck.ToString())
                        {
                            // identification failed
                            if (data2.Success == 0)
                            {
                                // A failed equal check uses the same generic error text and
                                // offline switch as a failed identification.
                                context.SpecificFunctionContext.OnError(
                                    dictionary.Text("tom_sId_3"));
                                switchToOfflineMode();
                            }
                            else
                            {
                                // #########################################################
                                bool DoUploadDat = true;

                                // This asks which GUIs are running, as a comma-separated list. For
                                // application ids 6 and 9 its content can suppress the upload and
                                // question below, so the dataset stays as it is.
                                string ServiceRecordStates = sendMessageToBoString("GetRunningGuiList", "");

                                // The list is searched for "1," and "12,", so an id is found only
                                // with a trailing comma. For example, a list "12,6," matches the
                                // second test.
                                if (ServiceRecordStates.IndexOf(1.ToString() + ",", 0) >= 0 ||
                                    ServiceRecordStates.IndexOf(12.ToString() + ",", 0) >= 0)
                                {
                                    // For the other application ids the running GUI list does not
                                    // affect the upload decision.
                                    if ((fdtAppId == 9) || (fdtAppId == 6)) DoUploadDat = false;
                                }

                                // #########################################################
                                if (DoUploadDat && ((data2.SpecificData as CsrEqualCheck).EqualData == "0" ||
                                        devData.ProvDataSetState ==
                                        InstanceDataStatusTypes.defaultData))
                                {
                                    // Yes is the starting value, so when no question is asked the
                                    // upload from the device runs without prompting.
                                    DialogResult _dialogResult = DialogResult.Yes;

                                    // Despite its name, askUser set to true means that no question
                                    // is asked and the upload proceeds. This applies to a default
                                    // dataset, a synchronised-mode start with UploadState 1, or a
                                    // service recording start.
                                    bool askUser = functions.IsDefaultDataset(devData, context) ||
                                                   (context.SpecificFunctionContext.StartOptions.SynchronizedMode &&
                                                    devData.UploadState == 1 ||
                                                    guiStartInfo.IndexOf("StartServiceRecording") >= 0);
                                    // The broader default-dataset check comes first. The narrower
                                    // check below, which ignores three identity parameters, is
                                    // tried only when DataSetState is 2.
                                    if (!askUser)
                                    {
                                        // With DataSetState 2, a dataset that differs from the
                                        // default only in address, tag and serial number is also
                                        // treated as default.
                                        if (devData.DataSetState == 2)
                                        {
                                            // The result replaces askUser, so a dataset that
                                            // differs from the default only in these three
                                            // parameters skips the question just like a default
                                            // one.
                                            askUser = functions.IsDefaultDatasetOnlySelectedParametersChanged(
                                                devData, context, new string[]
                                                {
                                                    "TargetAddress", "DeviceTag", "Serialnumber"
                                                });
                                        }
                                    }

                                    // Reaching this point with askUser false means the dataset is
                                    // neither default nor in one of the silent start cases, so the
                                    // user may be asked.
                                    if (!askUser)
                                    {
                                        // Only users other than Operator and Observer, and only
                                        // on an unlocked device, are offered the choice. For
                                        // everyone else the result stays Yes.
                                        if (context.FdtUser != FdtInterface.FdtTypes.FdtUsers.Operator &&
                                            context.FdtUser != FdtInterface.FdtTypes.FdtUsers.Observer &&
                                            context.DeviceUnLocked)
                                        {
                                            // The measurement type is read from the device type id
                                            // and picks which set of questions is offered below.
                                            ZalvarenSubDeviceId sdevId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                                            // Starts false; each of the two branches below assigns
                                            // it, by the user-set "0" rule or by the online
                                            // comparison.
                                            bool isSerialnumberValid = false;
                                            // A serial number of "0" set by the user counts as
                                            // matching any device. Otherwise the dataset serial
                                            // number must equal the serial number read online, and
                                            // the question text depends on that match.
                                            if (devData.GetVariable("Serialnumber").ValueStr == "0" &&
                                                devData.GetVariable("Serialnumber").Status ==
                                                InstanceDataStatusTypes.validModified)
                                                isSerialnumberValid = true;
                                            else
                                                isSerialnumberValid = context.OnlineInfo.SerialNumber == devData
                                                                          .GetVariable("Serialnumber")
                                                                          .ValueStr;

                                            // Measurement types 160 and 170 use special question
                                            // texts for the listed device type ids. For other ids
                                            // of these types, locked and self-locking devices get
                                            // an OK/Cancel question, so No (download) cannot be
                                            // chosen there.
                                            if ((int)sdevId.MeasType == 160 ||
                                                (int)sdevId.MeasType == 170)
                                            {
                                                // Within measurement types 160 and 170, the device
                                                // type id picks between a fixed pair of YesNoCancel
                                                // questions and the lock-dependent default below.
                                                switch (context.DeviceTypeId)
                                                {
                                                    case "160770":
                                                    case "160820":
                                                    case "160763":
                                                    case "160762":
                                                    case "160761":
                                                        // The two texts for these ids differ only by
                                                        // dictionary key. Both offer Yes, No and Cancel,
                                                        // with Yes as the default button.
                                                        if (isSerialnumberValid)
                                                            _dialogResult = context.SpecificFunctionContext
                                                                .FdtMessageBox(
                                                                    dictionary.Text(
                                                                        "ben_sId_111028_132029"),
                                                                    MessageBoxButtons.YesNoCancel,
                                                                    MessageBoxIcon.Question,
                                                                    MessageBoxDefaultButton.Button1);
                                                        else
                                                            _dialogResult = context.SpecificFunctionContext
                                                                .FdtMessageBox(
                                                                    dictionary.Text(
                                                                        "ben_sId_111107_174240"),
                                                                    MessageBoxButtons.YesNoCancel,
                                                                    MessageBoxIcon.Question,
                                                                    MessageBoxDefaultButton.Button1);

                                                        break;
                                                    default:
                                                        // Both lock states get only OK and Cancel, so the
                                                        // possible outcomes are an upload from the device or
                                                        // closing the view.
                                                        if (context.OnlineInfo.LockState == DeviceLockStates.safeOperatingModeSIL ||
                                                            context.OnlineInfo.LockState ==
                                                            DeviceLockStates.lockedNotSIL)
                                                        {
                                                            if (isSerialnumberValid)
                                                                _dialogResult = context.SpecificFunctionContext
                                                                    .FdtMessageBox(
                                                                        dictionary.Text("ben_sId_605"),
                                                                        MessageBoxButtons.OKCancel,
                                                                        MessageBoxIcon.Question,
                                                                        MessageBoxDefaultButton.Button1);
                                                            else
                                                                _dialogResult = context.SpecificFunctionContext
                                                                    .FdtMessageBox(
                                                                        dictionary.Text(
                                                                            "Tom_sId_111104_115759"),
                                                                        MessageBoxButtons.OKCancel,
                                                                        MessageBoxIcon.Question,
                                                                        MessageBoxDefaultButton.Button1);
                                                        }
                                                        else
                                                        {
                                                            // Devices of these types that are in neither lock
                                                            // state get Yes, No and Cancel, so a download
                                                            // remains possible for them.
                                                            if (isSerialnumberValid)
                                                                _dialogResult = context.SpecificFunctionContext
                                                                    .FdtMessageBox(
                                                                        dictionary.Text("153"),
                                                                        MessageBoxButtons.YesNoCancel,
                                                                        MessageBoxIcon.Question,
                                                                        MessageBoxDefaultButton.Button1);
                                                            else
                                                                _dialogResult = context.SpecificFunctionContext
                                                                    .FdtMessageBox(
                                                                        dictionary.Text(
                                                                            "Tom_sId_111104_115120"),
                                                                        MessageBoxButtons.YesNoCancel,
                                                                        MessageBoxIcon.Question,
                                                                        MessageBoxDefaultButton.Button1);
                                                        }

                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                // All other measurement types use this pair of
                                                // YesNoCancel questions, chosen only by whether the
                                                // serial number matched.
                                                if (isSerialnumberValid)
                                                    _dialogResult = context.SpecificFunctionContext
                                                        .FdtMessageBox(
                                                            dictionary.Text("152"),
                                                            MessageBoxButtons.YesNoCancel,
                                                            MessageBoxIcon.Question,
                                                            MessageBoxDefaultButton.Button1);
                                                else
                                                    _dialogResult = context.SpecificFunctionContext
                                                        .FdtMessageBox(
                                                            dictionary.Text(
                                                                "Tom_sId_111104_115120"),
                                                            MessageBoxButtons.YesNoCancel,
                                                            MessageBoxIcon.Question,
                                                            MessageBoxDefaultButton.Button1);
                                            }
                                        }
                                    }

                                    // Yes or OK uploads from the device into the dataset. No
                                    // downloads the dataset to the device. Cancel closes the view.
                                    // These three outcomes are mutually exclusive.
                                    if (_dialogResult == DialogResult.Yes || _dialogResult == DialogResult.OK)
                                    {
                                        // A failed start is reported and the view goes offline;
                                        // state is not changed on that path.
                                        if (!startUpload(""))
                                        {
                                            context.SpecificFunctionContext.OnError(
                                                dictionary.Text("tom_sId_3"));
                                            switchToOfflineMode();
                                        }
                                        else
                                        {
                                            // The transfer result is then resolved in the
                                            // init_up_down_loading case of the transfer block
                                            // further down.
                                            state = GuiStates.init_up_down_loading;
                                        }
                                    }

                                    // No can only come from the YesNoCancel questions; the
                                    // OKCancel questions never reach this download branch.
                                    if (_dialogResult == DialogResult.No)
                                    {
                                        // A failed download start is handled the same way as a
                                        // failed upload start: the generic error, then offline
                                        // mode.
                                        if (!startDownload(true))
                                        {
                                            context.SpecificFunctionContext.OnError(
                                                dictionary.Text("tom_sId_3"));
                                            switchToOfflineMode();
                                        }
                                        else
                                        {
                                            state = GuiStates.init_up_down_loading;
                                        }
                                    }

                                    if (_dialogResult == DialogResult.Cancel)
                                    {
                                        // Switching to application id 1 before going offline makes
                                        // later results follow the reduced handling for id 1.
                                        fdtAppId = 1;
                                        switchToOfflineMode();
                                        // Cancel ends the session: the application id is changed,
                                        // the view goes offline, and only then is it prepared to
                                        // close.
                                        prepareReadyToClose();
                                    }
                                }
                                else
                                {
                                    // This branch runs when neither upload nor download is needed:
                                    // the data are equal and not default, or the running GUI list
                                    // suppressed the upload.
                                    if (functions.EchoCurveAvailable(context.DeviceTypeId))
                                    {
                                        // AutoEchoUpload is treated as a flag, so any non-zero
                                        // value starts the automatic echo upload.
                                        if (context.SpecificFunctionContext.StartOptions.AutoEchoUpload != 0)
                                        {
                                            state = GuiStates.echo_upload;
                                            // The echo manager is reset with the current context
                                            // before it receives the equalCheck result and decides
                                            // whether to start an upload.
                                            echoManager.InitNew(context);
                                            // If the echo manager does not start an echo upload,
                                            // the view falls back to running. The pending job is
                                            // cleared in both cases.
                                            if (!echoManager.ServiceCallback(messageType, data2))
                                            {
                                                state = GuiStates.running;
                                                gotoRunningState(true);
                                            }

                                            // pendingCommJob is cleared whether or not the echo
                                            // upload started.
                                            pendingCommJob = null;
                                            // setLockMode follows, so the lock mode reflects the
                                            // cleared pending job and the new state.
                                            setLockMode();
                                        }
                                        else
                                        {
                                            // The echo manager is still initialised without the
                                            // automatic upload, so that a later manual echo
                                            // request has a context.
                                            echoManager.InitNew(context);
                                            state = GuiStates.running;
                                            pendingCommJob = null;
                                            gotoRunningState(true);
                                        }
                                    }
                                    else
                                    {
                                        // Devices without echo curves only reset the impedance
                                        // curve manager, when one exists, before entering running
                                        // mode.
                                        impedanceCurveManager?.InitNew(context);
                                        state = GuiStates.running;
                                        pendingCommJob = null;
                                        gotoRunningState(true);
                                    }
                                }
                            }
                        }

                        // =====================================================================
                        CommJob.JobTypes[] lockModeJobs = new CommJob.JobTypes[]
                        {
                            CommJob.JobTypes.reset, CommJob.JobTypes.reset,
                            CommJob.JobTypes.reset, CommJob.JobTypes.singleVvoParameterDownload,
                            CommJob.JobTypes.hartBurstMode, CommJob.JobTypes.hartBurstMode,
                            CommJob.JobTypes.lockingP4, CommJob.JobTypes.lockingP3,
                            CommJob.JobTypes.lockingProTrac, CommJob.JobTypes.singleVvo3Parameter,
                            CommJob.JobTypes.lockingP4, CommJob.JobTypes.lockingP4,
                            CommJob.JobTypes.deviceTrend, CommJob.JobTypes.falseSignal,
                            CommJob.JobTypes.singleVvo3Parameter, CommJob.JobTypes.blePin,
                            CommJob.JobTypes.hwScan, CommJob.JobTypes.hwScan,
                            CommJob.JobTypes.hwScan, CommJob.JobTypes.uploadGui,
                            CommJob.JobTypes.downloadGui, CommJob.JobTypes.downloadGui,
                            CommJob.JobTypes.eventList, CommJob.JobTypes.reset,
                            CommJob.JobTypes.reset, CommJob.JobTypes.silProofTest,
                            CommJob.JobTypes.silProofTest, CommJob.JobTypes.silProofTest,
                            CommJob.JobTypes.singleVvo3Parameter, CommJob.JobTypes.fileUpload,
                            CommJob.JobTypes.equalCheck, CommJob.JobTypes.blePin,
                            CommJob.JobTypes.falseSignal, CommJob.JobTypes.echoCurveStorage,
                            CommJob.JobTypes.falseSignalCurveBlob, CommJob.JobTypes.falseSignalCurveBlob,
                            CommJob.JobTypes.hardwareExchangeP2, CommJob.JobTypes.hardwareExchangeP3, CommJob.JobTypes.hardwareExchangeP4,
                            CommJob.JobTypes.echoCurveStorage, CommJob.JobTypes.stopServiceRecord,
                            CommJob.JobTypes.simulation, CommJob.JobTypes.simulation,
                            CommJob.JobTypes.setStage, CommJob.JobTypes.uploadMinMaxP3,
                            CommJob.JobTypes.reset, CommJob.JobTypes.eventList,
                            CommJob.JobTypes.reset, CommJob.JobTypes.modbusRegister,
                            CommJob.JobTypes.modbusRegister, CommJob.JobTypes.slaveActivation,
                            CommJob.JobTypes.slaveActivation, CommJob.JobTypes.reset,
                            CommJob.JobTypes.reset, CommJob.JobTypes.linearizationAssiDownload,
                            CommJob.JobTypes.uploadGui, CommJob.JobTypes.singleVvoParameterDownload,
                            CommJob.JobTypes.setDeviceTime, CommJob.JobTypes.changeDeviceAddress,
                            CommJob.JobTypes.pin, CommJob.JobTypes.stopServiceRecord,
                            CommJob.JobTypes.stopServiceRecord, CommJob.JobTypes.stopServiceRecord,
                            CommJob.JobTypes.singleVvo3Parameter, CommJob.JobTypes.setupAssist,
                            CommJob.JobTypes.setupAssist, CommJob.JobTypes.setupAssist,
                            CommJob.JobTypes.setupAssist, CommJob.JobTypes.setupAssist,
                            CommJob.JobTypes.singleVvoParameterDownload, CommJob.JobTypes.reset,
                            CommJob.JobTypes.ident, CommJob.JobTypes.ident,
                            CommJob.JobTypes.ident, CommJob.JobTypes.uploadGui,
                            CommJob.JobTypes.dynamicValues, CommJob.JobTypes.downloadGui,
                            CommJob.JobTypes.reset, CommJob.JobTypes.deviceCurves,
                            CommJob.JobTypes.ident, CommJob.JobTypes.equalCheck,
                            CommJob.JobTypes.equalCheck, CommJob.JobTypes.setDeviceTime,
                            CommJob.JobTypes.blePin, CommJob.JobTypes.deviceDetails
                        };

                        // For any of these jobs, the pending job is released only if it is the
                        // same job or none is pending. The lock mode is refreshed in every case.
                        if (Array.Exists(lockModeJobs, jobType => jobType.ToString() == data2.JobType))
                        {
                            // With no pending job the result still goes through, and a different
                            // pending job is left in place.
                            if (pendingCommJob == null ||
                                pendingCommJob.JobType.ToString() == data2.JobType)
                            {
                                pendingCommJob = null;
                            }

                            setLockMode();
                        }

                        // =====================================================================
                        if ((data2.JobType == CommJob.JobTypes.uploadGui.ToString()) ||
                            (data2.JobType == CommJob.JobTypes.uploadGui.ToString()) ||
                            (data2.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString()) ||
                            (data2.JobType == CommJob.JobTypes.downloadGui.ToString()) ||
                            (data2.JobType == CommJob.JobTypes.downloadGui.ToString()) ||
                            (data2.JobType == CommJob.JobTypes.deviceCurves.ToString()))
                        {
                            // Curve (deviceCurves) results that arrive while running or while downloading
                            // before release are curve updates. They must not clear the pending
                            // job or rebuild the toolbar, otherwise a running upload or download
                            // would lose its pending job.
                            if (!(data2.JobType == CommJob.JobTypes.deviceCurves.ToString() &&
                                  (state == GuiStates.preparingForRelease_downloading || state == GuiStates.running)))
                            {
                                // Same release rule as for the lock-mode jobs above, except that
                                // an active service recording keeps the pending job.
                                if (pendingCommJob == null ||
                                    pendingCommJob.JobType.ToString() == data2.JobType)
                                {
                                    // During service recording the pending job is kept, so a
                                    // recording in progress is not treated as finished.
                                    if (!serviceRecordSupportFlag) pendingCommJob = null;
                                }

                                setLockMode();
                                // setToolbar follows setLockMode, so the toolbar is rebuilt after
                                // the lock mode is settled.
                                setToolbar();
                            }

                            // This state switch runs for every transfer result, including the
                            // curve updates that skipped the release above.
                            switch (state)
                            {
                                // =====================================================================
                                case GuiStates.echo_upload:
                                    // A transfer result that arrives during an echo upload ends
                                    // it. Running mode is entered first, then state is set to
                                    // running.
                                    gotoRunningState(true);
                                    state = GuiStates.running;
                                    break;

                                // =====================================================================
                                case GuiStates.init_up_down_loading:
                                    // state is set to running before the echo checks, so those
                                    // checks can move it on to echo_upload.
                                    state = GuiStates.running;
                                    // The state is already running, so a failed transfer reports
                                    // the error and stays in running mode without echo handling.
                                    if (data2.Success == 1)
                                    {
                                        // The automatic echo upload after a successful transfer
                                        // happens only for application id 12.
                                        if (functions.EchoCurveAvailable(context.DeviceTypeId) &&
                                            context.SpecificFunctionContext.StartOptions.AutoEchoUpload != 0 &&
                                            fdtAppId == 12)
                                        {
                                            // The echo manager is reset and given the transfer
                                            // result; a true return means it started an echo
                                            // upload.
                                            echoManager.InitNew(context);
                                            if (echoManager.ServiceCallback(messageType, data2))
                                                state = GuiStates.echo_upload;
                                            else
                                                state = GuiStates.running;

                                            // When the P3 echo storage is available it is started
                                            // as well. Its success alone can also put the view
                                            // into echo_upload.
                                            if (functions is P3Functions)
                                            {
                                                // EchoCurveStorageAvailable gets a fresh
                                                // DtmMethodArgument built from the current devData,
                                                // context, dictionary and paramList.
                                                if ((functions as P3Functions).EchoCurveStorageAvailable(
                                                    new DtmMethodArgument(devData, context, dictionary,
                                                        0, paramList)))
                                                {
                                                    echoManagerStorage.InitNew(context);
                                                    // A false return leaves state as the echo manager
                                                    // set it, so one successful start is enough for
                                                    // echo_upload.
                                                    if (echoManagerStorage.ServiceCallback(messageType, data2))
                                                        state = GuiStates.echo_upload;
                                                }
                                            }

                                            // Running mode is entered only if neither echo manager
                                            // started an upload. Otherwise the echo upload
                                            // completion returns the view to running later.
                                            if (state == GuiStates.running)
                                            {
                                                gotoRunningState(true);
                                            }
                                        }
                                        else
                                        {
                                            // the impedance curves of the device uploaded, as after an equal data set
                                            impedanceCurveManager?.InitNew(context);
                                            // Without the automatic echo upload, or outside
                                            // application id 12, only the impedance curve manager
                                            // is reset before running.
                                            gotoRunningState(true);
                                        }
                                    }
                                    else
                                    {
                                        context.SpecificFunctionContext.OnError(
                                            dictionary.Text("tom_sId_3"));
                                        // gotoRunningState receives false here, while every
                                        // successful path in this switch passes true.
                                        gotoRunningState(false);
                                    }
                                    break;

                                // =====================================================================
                                // running
                                // =====================================================================
                                case GuiStates.running:
                                    // Results in running state need nothing in this switch; the
                                    // common flow further down handles them.
                                    break;

                                // =====================================================================
                                case GuiStates.preparingForRelease_downloading:
                                    // Before release, only a download result moves things on.
                                    // Other jobs finishing in this state are ignored.
                                    if ((data2.JobType == CommJob.JobTypes.downloadGui.ToString()) ||
                                        (data2.JobType == CommJob.JobTypes.downloadGui.ToString()))
                                    {
                                        // Closing with synchronisation uploads the device data
                                        // after the download, unless synchronised mode already
                                        // keeps the two aligned.
                                        if (synchronizeBeforeClose && !context.SynchronizedModeActive)
                                        {
                                            // A false return means the closing upload did not
                                            // start; the user is warned and closing goes ahead
                                            // without it.
                                            if (startUpload(""))
                                            {
                                                // The closing upload result is then handled by the
                                                // preparingForRelease_uploading case.
                                                state = GuiStates.preparingForRelease_uploading;
                                            }
                                            else
                                            {
                                                // The exclamation box is shown before the view is
                                                // prepared to close, so the user sees it first.
                                                context.SpecificFunctionContext.FdtExclamationBox(
                                                    dictionary.Text("tom_sId_2"));
                                                prepareReadyToClose();
                                            }
                                        }
                                        else
                                        {
                                            // An active service recording is stopped first. The
                                            // view waits for the stopServiceRecord result only on
                                            // P3, or on radar devices with a compatible version
                                            // "H", and only when stopping switched the recording
                                            // to Downloading. Otherwise it closes at once.
                                            if (context.ServiceRecordState == ServiceRecordStates.online)
                                            {
                                                // StopServiceRecord runs first, so the
                                                // ServiceRecordState test below sees the state it
                                                // left behind.
                                                StopServiceRecord();
                                                bool stopOk = false;
                                                // The measurement type of the device type id decides
                                                // whether the proTrac version check applies.
                                                ZalvarenSubDeviceId downloadDevId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                                                if (downloadDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
                                                {
                                                    // A new ProTracFunctions instance is created only
                                                    // for this version check against devData.
                                                    ProTracFunctions mFunctions1 = new ProTracFunctions();
                                                    if (mFunctions1.IsCompatibleVersion("H", devData))
                                                        stopOk = true;
                                                }

                                                // Both parts must hold: P3 or a compatible proTrac
                                                // version, and a recording state of goingOffline
                                                // after stopping.
                                                if ((context.Plattform == "P3" || stopOk) &&
                                                    context.ServiceRecordState == ServiceRecordStates.goingOffline)
                                                {
                                                    // Closing then waits for the stopServiceRecord
                                                    // result, handled just after this switch.
                                                    state = GuiStates.preparingForRelease_stopServiceRecord;
                                                }
                                                else
                                                    prepareReadyToClose();
                                            }
                                            else
                                                prepareReadyToClose();
                                        }
                                    }

                                    break;

                                // =====================================================================
                                case GuiStates.preparingForRelease_uploading:
                                    // Same stop-recording rule as after the download, applied once
                                    // the closing upload has finished.
                                    if ((data2.JobType == CommJob.JobTypes.uploadGui.ToString()) ||
                                        (data2.JobType == CommJob.JobTypes.uploadGui.ToString()))
                                    {
                                        if (context.ServiceRecordState == ServiceRecordStates.online)
                                        {
                                            StopServiceRecord();
                                            bool stopOk = false;
                                            ZalvarenSubDeviceId uploadDevId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                                            if (uploadDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
                                            {
                                                ProTracFunctions mFunctions2 = new ProTracFunctions();
                                                if (mFunctions2.IsCompatibleVersion("H", devData))
                                                    stopOk = true;
                                            }

                                            if ((context.Plattform == "P3" || stopOk) &&
                                                context.ServiceRecordState == ServiceRecordStates.goingOffline)
                                            {
                                                state = GuiStates.preparingForRelease_stopServiceRecord;
                                            }
                                            else
                                                prepareReadyToClose();
                                        }
                                        else
                                            prepareReadyToClose();
                                    }

                                    break;

                                // =====================================================================
                                case GuiStates.sendingCloseRequest:
                                    // Transfer results that arrive after a close request are
                                    // ignored by this switch.
                                    break;

                                // =====================================================================
                                case GuiStates.released:
                                    // A released view ignores transfer results here as well.
                                    break;
                            }
                        }

                        // =====================================================================
                        if (state == GuiStates.preparingForRelease_stopServiceRecord)
                        {
                            // While waiting in this state, only the stopServiceRecord result
                            // completes closing; other results pass by.
                            if (data2.JobType == CommJob.JobTypes.stopServiceRecord.ToString())
                            {
                                // ServiceRecordClosed receives the result before
                                // prepareReadyToClose runs.
                                ServiceRecordClosed(data2);
                                prepareReadyToClose();
                            }
                        }

                        // =====================================================================
                        // common flow
                        // =====================================================================
                        if (state == GuiStates.running)
                        {
                            // ---------------------------------------------------------------
                            if (guiStartInfo.IndexOf("StartServiceRecording") >= 0)
                            {
                                // Offline, no recording is started, but guiStartInfo is still
                                // cleared below, so the request is dropped.
                                if (connectionState == ConnectionStates.Online)
                                {
                                    // Service recording forces the automatic echo upload on.
                                    context.SpecificFunctionContext.StartOptions.AutoEchoUpload = 1;
                                    StartServiceRecord();
                                }

                                // Clearing guiStartInfo means the recording start is attempted at
                                // most once, on the first running result after start.
                                guiStartInfo = "";
                            }

                            // The assistant receives results here only in running state; progress
                            // reaches it through the progress branch at the top.
                            if (assistent != null) assistent.CallbackMessage(messageType, data2);

                            // =================================================================
                            if (data2.JobType == CommJob.JobTypes.dynamicValues.ToString())
                            {
                                // The whole result is cached, and the reset handling below reads
                                // it back.
                                dynValues.LastDynamicValues = data2;

                                if (data2.ErrInfo != null)
                                {
                                    // lastCommError keeps its earlier value when a result has no
                                    // ErrInfo.
                                    lastCommError = data2.ErrInfo.Message;
                                }

                                // While recording, the previous measured values are kept for the
                                // peak indicators before mvList is replaced. Outside recording
                                // they are dropped.
                                if (context.ServiceRecordState == ServiceRecordStates.online)
                                {
                                    // mvList still holds the previous values at this point,
                                    // because it is replaced only after this block.
                                    mvListForPeakIndicators = mvList;
                                }
                                else
                                {
                                    if (mvListForPeakIndicators != null)
                                        mvListForPeakIndicators = null;
                                }

                                // mvList becomes the XML element that the SIL state lookup and the
                                // simulation attributes below are read from.
                                mvList = (data2.SpecificData as CsrDynValues).GetDynValues();

                                // ---------------------------------------------------------------
                                updateMv();
                                // updateMv and updateStatusBar run after mvList is replaced, so
                                // they work on the new values.
                                updateStatusBar();

                                //-------------------------------------------
                                DtmMethodsBase functions2 =
                                    DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                                // The sub-device id supplies the platform and measurement type
                                // used by the SIL check below.
                                ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);

                                // On non-P3 SIL devices the lock state follows the SIL state in
                                // the measured values. Measurement type 160 stores it under a
                                // different XML path. OnParameterChanged runs only when the mapped
                                // state actually changes.
                                if (functions2.IsSIL(new DtmMethodArgument(devData, context, dictionary)) && subDeviceId.Plattform != "P3")
                                {
                                    string xPath = "DynVal[@name=\"SilState\"]";
                                    // For measurement type 160 the path is SIL_CPU/SilState, a
                                    // child element, instead of a DynVal element selected by its
                                    // name attribute.
                                    if ((int)subDeviceId.MeasType == 160) xPath = "SIL_CPU/SilState";
                                    // The XPath is evaluated relative to mvList; when no node
                                    // matches, the lock state is left unchanged.
                                    XmlNode silStateNode = mvList.SelectSingleNode(xPath);
                                    if (silStateNode != null)
                                    {
                                        // int.Parse throws if valueStr is not an integer.
                                        DeviceLockStates newLockState =
                                            functions2.MappingDeviceLockStatesToP3(
                                                int.Parse(silStateNode.Attributes.GetNamedItem("valueStr").Value),
                                                devData.GetVariable("ApprovalSil").ValueInt);
                                        // The raw SilState value and the ApprovalSil value
                                        // together give the mapped lock state, which is written
                                        // only when it differs from the current one.
                                        if (newLockState != context.OnlineInfo.LockState)
                                        {
                                            context.OnlineInfo.LockState = newLockState;
                                            // OnParameterChanged(true) runs only after a real
                                            // change, so repeated identical SIL values cause no
                                            // refresh.
                                            OnParameterChanged(true);
                                        }
                                    }
                                }

                                // IsMet8xx gets a new DtmMethodArgument built from the current
                                // devData, context and dictionary.
                                if (functions2.IsMet8xx(new DtmMethodArgument(devData, context, dictionary)))
                                {
                                    // Simulation values are copied from the device only while the
                                    // simulation flag has the userSet status.
                                    if (devData.GetVariable("MwSimulationActive").Status == InstanceDataStatusTypes.validModified)
                                    {
                                        // The simulation group and variable are written before the
                                        // active flag, so the flag is updated last; its status was
                                        // tested before any of the three writes.
                                        devData.GetVariable("SimulationGroup").SetOnlineValue(mvList.GetAttribute("simulationGroup"));
                                        devData.GetVariable("SimulationVariable").SetOnlineValue(mvList.GetAttribute("simulationVariable"));
                                        devData.GetVariable("MwSimulationActive").SetOnlineValue(mvList.GetAttribute("simulation"));
                                    }
                                }

                                DtmMethodArgument dmaSimulation = new DtmMethodArgument(devData, context, dictionary, 0, paramList);
                                // All dynamic values are copied into the instance data on every
                                // dynamic-values result in running state, whatever the device
                                // family.
                                functions2.CopyDynamicValuesToInstanceData(dmaSimulation, mvList);

                                //-------------------------------------------
                                if (serviceRecordSupportFlag)
                                {
                                    // With no echo or impedance curve to collect, service
                                    // recording waits for dynamic-value results and stops on the
                                    // fifth. The first result shows nothing, and results two to
                                    // four show counts 1/3 to 3/3.
                                    if (!functions.EchoCurveAvailable(context.DeviceTypeId) &&
                                        !functions.ImpedanceCurveAvailable(dmaSimulation))
                                    {
                                        // serviceRecordUpdateCount is not reset in this method; it
                                        // counts dynamic-value results across the whole recording.
                                        if (serviceRecordUpdateCount > 3)
                                        {
                                            // The recording is stopped and the toolbar updated
                                            // before the support flag is cleared.
                                            StopServiceRecord();
                                            setServiceRecordingToolbar();
                                            serviceRecordSupportFlag = false;
                                        }
                                        else
                                        {
                                            if (serviceRecordUpdateCount > 0)
                                            {
                                                // For a count of 2 the string becomes <ShowProgress
                                                // Visible="true" commLabel="text (2/3)"/>, with the
                                                // dictionary text in place of text.
                                                string progressXmlString =
                                                    String.Format(
                                                        "<ShowProgress Visible=\"{0}\" commLabel=\"{1}\"/>",
                                                        "true", dictionary.Text("DoeJ_sId_231114_143331") +
                                                                " (" + serviceRecordUpdateCount.ToString() + "/3)");
                                                showCommPanel(progressXmlString);
                                            }

                                            serviceRecordUpdateCount++;
                                        }
                                    }
                                }
                            }

                            // Only Plicsmobile2 devices have data2 rewritten; for all other
                            // devices the reset result goes on unchanged.
                            if (data2.JobType == CommJob.JobTypes.reset.ToString())
                            {
                                // After a sensor reset, the cached dynamic values are patched
                                // locally. data2 is then replaced by those cached values, so the
                                // page and managers below receive them and not the reset result.
                                // This needs an earlier DynamicValue result, otherwise
                                // LastDynamicValues is used while unset.
                                if (DtmMethodsBase.IsPlicsMobile2(context.DeviceTypeId))
                                {
                                    CsrDynValues lastDynValues = new CsrDynValues();
                                    lastDynValues = (CsrDynValues) dynValues.LastDynamicValues.SpecificData;
                                    // SpecificData of the reset result holds the sensor id as
                                    // text, and int.Parse throws if it is not an integer.
                                    int sensorId = int.Parse(data2.SpecificData.ToString());
                                    Plicsmobile2Functions functions1 = new Plicsmobile2Functions();
                                    // SetDynValuesAfterReset takes the sensor id and the cached
                                    // XML and returns XML text for the cached values.
                                    string resultXml = functions1.SetDynValuesAfterReset(sensorId, lastDynValues.XmlData);
                                    XmlDocument resultDoc = new XmlDocument();
                                    // LoadXml checks that the returned text is well-formed XML
                                    // before it is stored and throws XmlException otherwise.
                                    resultDoc.LoadXml(resultXml);
                                    // lastDynValues is the same object as the cached result's
                                    // SpecificData, so this assignment updates the cache in place.
                                    lastDynValues.XmlData = resultDoc.InnerXml;
                                    // From here on data2 is the cached result, so the later
                                    // JobType tests in this flow see its job type instead of
                                    // reset.
                                    data2 = dynValues.LastDynamicValues;
                                }
                            }

                            if (data2.JobType == CommJob.JobTypes.slaveActivation.ToString())
                            {
                                // A new P3BarFunctions handles the slave activation text;
                                // OnParameterChanged(false) runs only when it returns true.
                                P3BarFunctions functions1 = new P3BarFunctions();

                                if (functions1.ServiceCallbackSlaveActivation(
                                    new DtmMethodArgument(devData, context, dictionary, 0, paramList),
                                    (string) data2.SpecificData))
                                    OnParameterChanged(false);
                            }

                            if (pageControl != null)
                            {
                                // Every page control must implement IPageInterface; the cast
                                // throws otherwise.
                                IPageInterface page = (IPageInterface) pageControl;
                                // The page receives data2 after the reset substitution above, so
                                // after a Plicsmobile2 reset it gets cached dynamic values.
                                page.ServiceCallback(messageType, data2);
                            }

                            if (echoManager != null)
                            {
                                // Curve results go to the echo manager here, and the impedance
                                // curve manager receives the same results further down.
                                if (data2.JobType == CommJob.JobTypes.deviceCurves.ToString())
                                {
                                    echoManager.ServiceCallback(messageType, data2);
                                }

                                // After false-signal or profile data is written to the device, the
                                // matching action variables are set back to defaults. The variable
                                // names differ between P3 guided devices, P3 Marlin devices and
                                // all others.
                                if (data2.JobType == CommJob.JobTypes.falseSignal.ToString())
                                {
                                    echoManager.ServiceCallback(messageType, data2);

                                    // Platform and measurement type decide which set of action
                                    // variables is put back to defaults.
                                    ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                                    if (context.Plattform == "P3" &&
                                        subDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                                    {
                                        // Only the status is reset for these two profile
                                        // variables; their values are left as they are.
                                        devData.Variables["ProfileManualAction_Action"].Status =
                                            InstanceDataStatusTypes.defaultData;
                                        devData.Variables["ProfileManualAction_Distance"].Status =
                                            InstanceDataStatusTypes.defaultData;
                                    }
                                    else if (context.Plattform == "P3" &&
                                             (subDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw ||
                                              subDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcwV2))
                                    {
                                        // FalseSignalFunctionSel takes its value from the Default
                                        // property of its paramList entry before its status is
                                        // reset.
                                        devData.Variables["FalseSignalFunctionSel"].ValueStr =
                                            (string)paramList.Items
                                            .GetItemByName("FalseSignalFunctionSel").GetPropertyValue("Default", "1");
                                        devData.Variables["FalseSignalFunctionSel"].Status =
                                            InstanceDataStatusTypes.defaultData;

                                        devData.Variables["FalseSignalManualEntriesAction_Ending"].Status =
                                            InstanceDataStatusTypes.defaultData;
                                        devData.Variables["FalseSignalManualAction_Distance"].Status =
                                            InstanceDataStatusTypes.defaultData;
                                        // Of the manual-entry variables only the distance also
                                        // gets a value, "0"; beginning and ending keep theirs.
                                        devData.Variables["FalseSignalManualAction_Distance"].ValueStr = "0";
                                        devData.Variables["FalseSignalManualEntriesAction_Beginning"].Status =
                                            InstanceDataStatusTypes.defaultData;
                                    }
                                    else
                                    {
                                        // The remaining devices use the FalseSignalFunction
                                        // variable names with the same pattern: selection from its
                                        // default, then statuses reset.
                                        devData.Variables["FalseSignalFunctionSel"].ValueStr =
                                            (string)paramList.Items
                                            .GetItemByName("FalseSignalFunctionSel").GetPropertyValue("Default", "1");
                                        devData.Variables["FalseSignalFunctionSel"].Status =
                                            InstanceDataStatusTypes.defaultData;

                                        devData.Variables["FalseSignalFunctionRangeTo"].Status =
                                            InstanceDataStatusTypes.defaultData;
                                        devData.Variables["FalseSignalFunctionDistance"].Status =
                                            InstanceDataStatusTypes.defaultData;
                                        // As in the fmcw branch, only the distance gets an
                                        // explicit "0"; the range bounds keep their values.
                                        devData.Variables["FalseSignalFunctionDistance"].ValueStr = "0";
                                        devData.Variables["FalseSignalFunctionRangeFrom"].Status =
                                            InstanceDataStatusTypes.defaultData;
                                    }

                                    // OnParameterChanged(true) runs once, after all the resets
                                    // above.
                                    OnParameterChanged(true);
                                }

                                if (data2.JobType == CommJob.JobTypes.downloadGui.ToString())
                                {
                                    // A download result goes to the echo manager only for devices
                                    // that have a false-signal curve.
                                    if (functions.FalseSignalCurveAvailable(context.DeviceTypeId))
                                        echoManager.ServiceCallback(messageType, data2);
                                }

                                // A waiting echo request is triggered by whatever result arrives
                                // next in running mode.
                                if (echoManager.WaitingForTriger)
                                {
                                    // The waiting trigger is checked after every running result
                                    // while an echo manager exists, not only after curve results.
                                    echoManager.TriggerCurveStart();
                                }
                            }

                            if (devTrendManager != null)
                            {
                                // The trend manager receives the raw message string, not the
                                // parsed result.
                                if (data2.JobType == CommJob.JobTypes.deviceTrend.ToString() ||
                                    data2.JobType == CommJob.JobTypes.dynamicValues.ToString())
                                    devTrendManager.ServiceCallback(messageType, data);
                            }

                            if (dtmTrendManager != null)
                            {
                                // The DTM trend manager also needs the device type to support a
                                // DTM trend, and it receives only dynamic-values results, as the
                                // raw string.
                                if (functions.DtmTrendAvailable(context.DeviceTypeId))
                                {
                                    if (data2.JobType == CommJob.JobTypes.dynamicValues.ToString())
                                    {
                                        dtmTrendManager.ServiceCallback(messageType, data);
                                    }
                                }
                            }

                            if (echoManagerStorage != null)
                            {
                                if (data2.JobType == CommJob.JobTypes.echoCurveStorage.ToString())
                                {
                                    // The storage manager handles the result first, so the
                                    // comparison page and the assistant read the updated
                                    // comparison data afterwards.
                                    echoManagerStorage.ServiceCallback(messageType, data2);

                                    if (pageControl is PageUc.Plics.ComparisonCurvePageP3)
                                    {
                                        (pageControl as PageUc.Plics.ComparisonCurvePageP3).NewComparisonCurve();
                                    }

                                    // Each comparison variable is passed to the assistant
                                    // separately; with no assistant all five calls do nothing.
                                    assistent?.SetParameter(devData.GetVariable("ComparisonEchoCurve"));
                                    assistent?.SetParameter(devData.GetVariable("ComparisonEchoCurve_Time"));
                                    assistent?.SetParameter(devData.GetVariable("ComparisonCurveDistance"));
                                    assistent?.SetParameter(devData.GetVariable("ComparisonEchoData"));
                                    assistent?.SetParameter(devData.GetVariable("ComparisonEchoCurveAddData"));
                                }
                            }

                            if (impedanceCurveManager != null)
                            {
                                if (data2.JobType == CommJob.JobTypes.deviceCurves.ToString())
                                {
                                    impedanceCurveManager.ServiceCallback(messageType, data2);
                                }
                            }

                            if (backupCreator != null)
                            {
                                // Both backup creators receive every running result, whatever its
                                // job type, the main one first.
                                backupCreator.ServiceCallback(messageType, data2);
                            }

                            if (backupCreatorPeakIndicator != null)
                            {
                                backupCreatorPeakIndicator.ServiceCallback(messageType, data2);
                            }

                            // Any result carrying dynamic values can trigger an automatic upload
                            // when the device reports changed data.
                            if (data2.SpecificData is CsrDynValues)
                            {
                                // CheckAutomaticUploadRequired decides from context, devData and
                                // the values of this same result whether an upload is needed.
                                if (functions.CheckAutomaticUploadRequired(context, devData,
                                    (data2.SpecificData as CsrDynValues).GetDynValues()))
                                {
                                    startUpload("");
                                }
                            }

                            // A non-synchronised page upload result is applied to the dataset only
                            // for application id 12.
                            if ((data2.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString())
                                && (fdtAppId == 12))
                            {
                                CsrPageUpload data3 = data2.SpecificData as CsrPageUpload;
                                // ParameterXml of the page upload result holds the uploaded
                                // variables, which are deserialised before the merge.
                                InstanceVariables newDevData = InstanceVariables.DeSerialize(data3.ParameterXml);
                                // The uploaded page is merged into the dataset. An UploadState of
                                // -1 or 0 becomes 1, which marks the data as uploaded.
                                devData.Merge(newDevData, true, true, false, true);

                                // For example, UploadState 0 becomes 1; values other than -1 and 0
                                // are left as they are.
                                if (devData.UploadState == -1 || devData.UploadState == 0)
                                    devData.UploadState = 1;

                                // Each manager that exists is told about the new data before the
                                // tree is rebuilt.
                                if (dtmTrendManager != null)
                                {
                                    dtmTrendManager.OnParameterChanged();
                                }

                                if (echoManager != null)
                                {
                                    echoManager.OnParameterChanged();
                                }

                                if (echoManagerStorage != null)
                                {
                                    echoManagerStorage.OnParameterChanged();
                                }

                                if (impedanceCurveManager != null)
                                {
                                    impedanceCurveManager.OnParameterChanged();
                                }

                                // When buildTree returns false, the current page is told about the
                                // change directly.
                                if (!buildTree(true))
                                {
                                    if (pageControl != null)
                                    {
                                        IPageInterface page = (IPageInterface) pageControl;
                                        page.OnParameterChanged();
                                    }
                                }

                                // Info, measured-value list and lock mode are refreshed last,
                                // after the data and the page are up to date.
                                setInfo();
                                populateMvList();
                                setLockMode();
                            }

                            if (data2.JobType == CommJob.JobTypes.downloadGui.ToString() ||
                                data2.JobType == CommJob.JobTypes.downloadGui.ToString())
                            {
                                // For application id 12 the current page is re-read after each
                                // download, unless synchronised mode or a missing connection
                                // prevents it. currentPage must not be null here.
                                if (!context.SynchronizedModeActive &&
                                    context.CommunicationPossible &&
                                    (fdtAppId == 12))
                                {
                                    startUpload(currentPage.Name);
                                    // lastPageUpload records the page name right after the upload
                                    // is requested.
                                    lastPageUpload = currentPage.Name;
                                }
                            }

                            if (data2.JobType == CommJob.JobTypes.setStage.ToString())
                            {
                                // An error result shows its message text as it came, untranslated,
                                // under the translated caption used by all three setStage
                                // messages.
                                if (data2.ErrInfo != null)
                                {
                                    context.SpecificFunctionContext.FdtMessageBox(data2.ErrInfo.Message, dictionary.Text("Tom_sId_121217_085702"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                                }
                                else if (data2.SpecificData != null)
                                {
                                    // Only a SpecificData text of "1" gets the asterisk icon; any
                                    // other text, like missing data, gets the exclamation message.
                                    if (data2.SpecificData.ToString() == "1")
                                    {
                                        context.SpecificFunctionContext.FdtMessageBox(dictionary.Text("Tom_sId_121218_163852"), dictionary.Text("Tom_sId_121217_085702"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                                    }
                                    else
                                    {
                                        context.SpecificFunctionContext.FdtMessageBox(dictionary.Text("Tom_sId_121218_164131"), dictionary.Text("Tom_sId_121217_085702"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                                    }
                                }
                                else
                                {
                                    context.SpecificFunctionContext.FdtMessageBox(dictionary.Text("Tom_sId_121218_164131"), dictionary.Text("Tom_sId_121217_085702"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                                }
                            }
                        }

                        // =================================================================
                        if (data2.JobType == CommJob.JobTypes.lockingP4.ToString())
                        {
                            //---------------
                            if (data2 == null) return;

                            // A non-empty result is stored as SafeParameterization with default
                            // status and is loaded below as XML to build the document.
                            if (data2.SpecificData.ToString() != "")
                            {
                                devData.GetVariable("SafeParameterization").ValueStr =
                                    data2.SpecificData.ToString();
                                devData.GetVariable("SafeParameterization").Status =
                                    InstanceDataStatusTypes.defaultData;
                            }
                            else
                            {
                                devData.GetVariable("SafeParameterization").ValueStr = "";
                                devData.GetVariable("SafeParameterization").Status =
                                    InstanceDataStatusTypes.defaultData;
                                context.SpecificFunctionContext.FdtInfoBox(
                                    dictionary.Text("ben_sId_111114_115257"));
                                // This break leaves the whole fdtAppId switch, so none of the
                                // later job handlers run for an empty safety-settings result.
                                break;
                            }

                            // The document is still produced when the device is not locked; the
                            // user only gets a notice.
                            if (!(context.OnlineInfo.LockState == DeviceLockStates.safeOperatingModeSIL))
                                context.SpecificFunctionContext.FdtInfoBox(
                                    dictionary.Text("ben_sId_596"));

                            string xmlExport = devData.GetVariable("SafeParameterization").ValueStr;

                            // The PDF goes to the service record folder taken from the start
                            // options.
                            string filePath = context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
                            string SerialNumber = devData.GetVariable("Serialnumber").ValueStr;
                            // DateTime.Now is local time, so the file name shows the local clock
                            // of the machine.
                            DateTime n_DateTime = DateTime.Now;

                            // The file name is the serial number, "_SIL-Settings_" and the local
                            // time, for example 12345_SIL-Settings_2020-03-07_09-05-02.pdf, placed
                            // in the service record folder.
                            string ausgabedatei = SerialNumber + "_SIL-Settings_" +
                                                  n_DateTime.Year.ToString("0000") +
                                                  "-" + n_DateTime.Month.ToString("00") + "-" +
                                                  n_DateTime.Day.ToString("00") +
                                                  "_" + n_DateTime.Hour.ToString("00") +
                                                  "-" + n_DateTime.Minute.ToString("00") + "-" +
                                                  n_DateTime.Second.ToString("00") + ".pdf";
                            // Path.Combine joins the folder and the file name with the platform's
                            // directory separator.
                            ausgabedatei = Path.Combine(filePath, ausgabedatei);

                            // The document is generated only if the PDF generator is present in
                            // the viewer folder.
                            if (System.IO.File.Exists(Path.Combine(context.ViewerPath, "PdfGenerator.exe")))
                            {
                                XmlDocument XMLDoc = new XmlDocument();
                                // LoadXml throws XmlException if SafeParameterization does not
                                // hold well-formed XML.
                                XMLDoc.LoadXml(xmlExport);

                                VvoDeviceTypeInfo vvoDevData = new VvoDeviceTypeInfo();
                                // Only the sub device type is set on vvoDevData before it is
                                // passed to the document generator.
                                vvoDevData.SubDeviceType = context.DeviceTypeId;
                                DeviceDocumentation.Documentation diasec = new DeviceDocumentation.Documentation();
                                // SetEnv gives the generator the dataset, parameter list, context
                                // and dictionary before the SIL verification document is
                                // generated.
                                diasec.SetEnv(devData, paramList, context, dictionary, null, null);
                                diasec.GenerateSilVerificationDocumentation(XMLDoc, vvoDevData);

                                // The using block disposes the document stream after the viewer
                                // call, also when that call throws.
                                using (Stream myStream = diasec.WriteDocumenationToStream())
                                {
                                    // Any exception from the viewer is swallowed without a
                                    // message. Only a false result is reported.
                                    try
                                    {
                                        // ToolsDataViewerImportPath is passed to the viewer as the
                                        // result file name.
                                        string strResultFileName = context.ToolsDataViewerImportPath;
                                        string myOutf = ausgabedatei;

                                        // StartViewerAndSaveDocument gets the stream, the viewer
                                        // folder, the target PDF path and the result file name;
                                        // only its boolean result is checked.
                                        bool myResult = RunViewAndPrint.StartViewerAndSaveDocument(myStream, context.ViewerPath, myOutf, strResultFileName);
                                        if (!myResult)
                                        {
                                            context.SpecificFunctionContext.FdtInfoBox("Printing DTM failed");
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            else
                            {
                                // dictionary.Text receives the missing program name as an argument
                                // for its message text.
                                context.SpecificFunctionContext.FdtMessageBox(
                                    dictionary.Text("kai_sId_69", "PdfGenerator.exe"), "Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            }
                            //---------------
                        }

                        // =================================================================
                        if (data2.JobType == CommJob.JobTypes.singleVvo3Parameter.ToString())
                        {
                            // A non-empty result text is shown in an info box; an empty one shows
                            // nothing.
                            if (data2.SpecificData.ToString() != "")
                                context.SpecificFunctionContext.FdtInfoBox(data2.SpecificData.ToString());
                        }

                        // =================================================================
                        if (data2.JobType == CommJob.JobTypes.stopServiceRecord.ToString())
                        {
                            // A stopServiceRecord result is handled here only while the recording
                            // is Downloading. The closing path above handles it separately.
                            if (context.ServiceRecordState == ServiceRecordStates.goingOffline)
                            {
                                // Outside goingOffline a stopServiceRecord result needs no
                                // handling in this block.
                                ServiceRecordClosed(data2);
                            }
                        }

                        // =================================================================
                        if (data2.JobType == CommJob.JobTypes.deviceCurves.ToString())
                        {
                            // This block runs for every curve result whatever the GUI state, so
                            // shot counting goes on in any state.
                            if (echoManager != null)
                            {
                                // Service recording of curves stops after three shots. The count
                                // is shown as "n/3" from the first shot onward.
                                if (serviceRecordSupportFlag &&
                                    echoManager.GetNumberOfShots() > 0)
                                {
                                    // Show progress window for service record
                                    string progressXmlString =
                                        String.Format("<ShowProgress Visible=\"{0}\" commLabel=\"{1}\"/>",
                                                      "true", dictionary.Text("DoeJ_sId_231114_143111") +
                                                              " (" + echoManager.GetNumberOfShots().ToString() + "/3)");
                                    // With 2 shots, for example, the label ends in "(2/3)".
                                    showCommPanel(progressXmlString);
                                }

                                // The shot count is read again after the panel update; three or
                                // more shots stop the recording and clear the support flag.
                                if (serviceRecordSupportFlag &&
                                    echoManager.GetNumberOfShots() >= 3)
                                {
                                    StopServiceRecord();
                                    serviceRecordSupportFlag = false;
                                }
                            }

                            // The impedance curve manager follows the same three-shot rule using
                            // its own shot count.
                            if (impedanceCurveManager != null)
                            {
                                if (serviceRecordSupportFlag &&
                                    impedanceCurveManager.GetNumberOfShots() > 0)
                                {
                                    // Show progress window for service record
                                    string progressXmlString =
                                        String.Format("<ShowProgress Visible=\"{0}\" commLabel=\"{1}\"/>",
                                                      "true",
                                                      dictionary.Text("DoeJ_sId_231114_143218") +
                                                      " (" +
                                                      impedanceCurveManager.GetNumberOfShots().ToString() + "/3)");
                                    showCommPanel(progressXmlString);
                                }

                                if (serviceRecordSupportFlag &&
                                    impedanceCurveManager.GetNumberOfShots() >= 3)
                                {
                                    StopServiceRecord();
                                    serviceRecordSupportFlag = false;
                                }
                            }
                        }

                        // =================================================================
                        if (data2.JobType == CommJob.JobTypes.slaveActivation.ToString())
                        {
                            // A slave activation result refreshes the info and the measured-value
                            // list in any state, in addition to the running-state handling above.
                            setInfo();
                            populateMvList();
                        }

                        // =================================================================
                        if (data2.JobType == CommJob.JobTypes.equalCheck.ToString())
                        {
                            // The toolbar is rebuilt after every equalCheck result, after the
                            // equal-check decision above has already set the new state.
                            setToolbar();
                        }

                        // =================================================================
                        if (data2.JobType == CommJob.JobTypes.falseSignalCurveBlob.ToString())
                        {
                            //---------------
                            if (data2 == null) return;

                            if (data2.SpecificData.ToString() != "")
                            {
                                // The result is XML: its inner text becomes the curve blob, and
                                // the two change counters come from attributes of the root
                                // element.
                                XmlDocument XMLDoc = new XmlDocument();
                                XMLDoc.LoadXml(data2.SpecificData.ToString());
                                devData.GetVariable("FalseEchoCurveBlob").ValueStr =
                                    XMLDoc.InnerText;
                                devData.GetVariable("FalseEchoCurveBlob").Status =
                                    InstanceDataStatusTypes.defaultData;
                                devData.GetVariable("ChangeCounterFalseSignalAdministrator").ValueStr =
                                    (XMLDoc).DocumentElement.GetAttribute("ChangeCounterFalseSignalAdministrator");
                                devData.GetVariable("FalseEchoBlob_ChangeCounter").ValueStr =
                                    (XMLDoc).DocumentElement.GetAttribute("FalseEchoBlob_ChangeCounter");
                                devData.GetVariable("ChangeCounterFalseSignalAdministrator").Status =
                                    InstanceDataStatusTypes.defaultData;
                                devData.GetVariable("FalseEchoBlob_ChangeCounter").Status =
                                    InstanceDataStatusTypes.defaultData;
                            }
                            else
                            {
                                // An empty result clears only the blob; both change counters keep
                                // their previous values.
                                devData.GetVariable("FalseEchoCurveBlob").ValueStr = "";
                                devData.GetVariable("FalseEchoCurveBlob").Status =
                                    InstanceDataStatusTypes.defaultData;
                            }
                        }

                        // =================================================================
                        if (data2.JobType == CommJob.JobTypes.lockingP4.ToString())
                        {
                            // The locking result is stored in the setup assistant variables. The
                            // false-signal flag is written only when that variable exists in the
                            // dataset.
                            LockingResult _result = LockingResult.Deserialize((string) data2.SpecificData);

                            // The whole locking result is stored as text in
                            // SetupAssist_CsrLocking, next to its SIL constant and device serial
                            // number.
                            devData.GetVariable("SetupAssist_CsrLocking").ValueStr = _result.ToString();
                            devData.GetVariable("SetupAssist_StringDevice").ValueStr = _result.VerifySilConstant;
                            devData.GetVariable("SetupAssist_SnrDevice").ValueStr = _result.DeviceSnr;

                            if (devData.GetVariable("FalseSignalComplexAction_Performed") != null)
                                devData.GetVariable("FalseSignalComplexAction_Performed").ValueStr =
                                    _result.FalseSignalComplex;
                        }

                        // =================================================================
                        if (data2.JobType == CommJob.JobTypes.setupAssist.ToString())
                        {
                            if (data2.SpecificData.ToString() != "")
                            {
                                SetupAssistResult _result =
                                    SetupAssistResult.Deserialize(data2.SpecificData.ToString());
                                // When the result does not deserialise, the text is read as plain
                                // XML and the value is taken from a root attribute. An empty
                                // result sets the value to 0.
                                if (_result != null)
                                {
                                    devData.GetVariable("SetupAssist_FunctionTestResult")
                                        .SetOnlineValue(_result.FunctionTestResult);
                                }
                                else
                                {
                                    // The fallback reads SetupAssist_FunctionTestResult as an
                                    // attribute of the root element; LoadXml throws if the text is
                                    // not well-formed XML.
                                    XmlDocument XMLDoc = new XmlDocument();
                                    XMLDoc.LoadXml(data2.SpecificData.ToString());
                                    devData.GetVariable("SetupAssist_FunctionTestResult")
                                        .SetOnlineValue(XMLDoc.DocumentElement.GetAttribute(
                                            "SetupAssist_FunctionTestResult"));
                                }
                            }
                            else
                            {
                                // SetOnlineValue is given the number 0 here rather than a string.
                                devData.GetVariable("SetupAssist_FunctionTestResult").SetOnlineValue(0);
                            }
                        }

                        if (data2.JobType == CommJob.JobTypes.singleVvo3Parameter.ToString())
                        {
                            if (data2.SpecificData.ToString() != "")
                            {
                                context.VvoFdtInfoBox(data2.SpecificData.ToString());
                            }
                        }

                        // =================================================================
                        if (data2.JobType == CommJob.JobTypes.ident.ToString() ||
                            data2.JobType == CommJob.JobTypes.ident.ToString())
                        {
                            // A failed ident result shows this message in addition to the handling
                            // in the identification state above.
                            if (data2.Success == 0)
                            {
                                context.VvoFdtInfoBox(dictionary.Text("DoeJ_sId_220905_084135"));
                            }
                        }

                        // Ends the handling shared by application ids 6, 9, 12 and 23.
                        break;


                    // ###########################################################################
                    case 1:
                        // For application id 1 a pending release closes on any result, without
                        // waiting for a particular job.
                        if (state == GuiStates.preparingForRelease_downloading)
                        {
                            // Closing preparation runs first, before the pending job and the lock
                            // mode are updated below.
                            prepareReadyToClose();
                        }

                        // ---------------------------------------------------------------
                        if ((data2.JobType == CommJob.JobTypes.uploadGui.ToString()) ||
                            (data2.JobType == CommJob.JobTypes.downloadGui.ToString()) ||
                            (data2.JobType == CommJob.JobTypes.hartBurstMode.ToString()) ||
                            (data2.JobType == CommJob.JobTypes.hartBurstMode.ToString()) ||
                            data2.JobType == CommJob.JobTypes.lockingP4.ToString())
                        {
                            // For id 1 only these jobs release the pending job and return the view
                            // to running.
                            if (pendingCommJob == null ||
                                pendingCommJob.JobType.ToString() == data2.JobType)
                            {
                                pendingCommJob = null;
                            }

                            // state becomes running for these jobs whether or not the pending job
                            // matched.
                            state = GuiStates.running;
                            setLockMode();
                        }

                        // When an assistant exists it receives the result, and the page branch
                        // below is skipped.
                        if (assistent != null) assistent.CallbackMessage(messageType, data2);
                        // the job a page started on the device (its buttons are offered while the DTM is online) ends on the page
                        else if (pendingCommJob != null && pendingCommJob.JobType.ToString() == data2.JobType && pageControl != null)
                        {
                            // The pending job is cleared and the lock mode updated before the page
                            // receives the result.
                            pendingCommJob = null;
                            setLockMode();
                            ((IPageInterface)pageControl).ServiceCallback(messageType, data2);
                        }

                        // ---------------------------------------------------------------
                        break;

                    // ###########################################################################
                    case 5:
                        break;

                    // ###########################################################################
                    case 7:
                        break;

                    // ###########################################################################
                    case 8:
                        break;
                }
                // ###########################################################################
            }
        }
    }
}
