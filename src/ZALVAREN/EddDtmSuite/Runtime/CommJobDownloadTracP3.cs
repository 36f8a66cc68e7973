/*
 * Writes edited parameters to a device as a stepwise state machine, then reads the device data
 * back. Each doJob call handles the current state: it uploads the device's change counters, sends
 * one download packet of the selected parameters, then runs the LinTable, post-download,
 * specific-reload and device-address sub-functions only where each reports it is needed, and
 * finally starts an upload job. The change counters tie the steps together: they are primed from
 * the device and raised for each download item that changes a counted parameter. They are passed
 * to the sub-functions to decide whether these must run, and are written into the instance data
 * before the reload. getDownloadItemList chooses the variables to send, groups them by transaction
 * and collects post-write action names that run just before the reload. doJob must be called again
 * and again until jobDone is set, because waiting states only poll their communication once per
 * call.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobDownloadTracP3 : CommJob
    {
        /// <summary>
        /// Job steps in the order doJob moves through them; most work states create or start
        /// something and hand over to a waiting state that is re-entered until its communication
        /// reports done.
        /// </summary>
        private enum States : int
        {
            notStarted,
            waitingBaseData,
            preDownloadActions,
            waitingPreDownloadActions,
            standardParameter,
            waitingStandardParameter,
            linTableDensity,
            linTableLevel,
            linTableWeigh,
            waitingLinTable,
            waitingLinTableWeigh,
            postDownloadSpecialParameters,
            waitPostDownloadSpecialParameters,
            changeDeviceAddress,
            waitChangeDeviceAddress,
            reloadSpecificParameters,
            waitReloadSpecificParameters,
            reload,
            waitingReloadChangeCounter,
            waitingReload,
            modificationDate,
            waitingModificationDate,
            doneOk,
            doneError,
        } ;

        /// <summary>
        /// Current step; doJob switches on it, and every failure path sets doneError so the next
        /// call finishes the job.
        /// </summary>
        private States state = States.notStarted;

        /// <summary>
        /// Status of the standard parameter download, or of a failed LinTable function;
        /// GetSpecificData reports it and only returns data when it equals OK.
        /// </summary>
        protected int commStatus;
        protected string deviceName = "";
        protected CommPacket comm;
        protected int[] changeCounter = new int[5];
        /// <summary>
        /// Download items built in standardParameter and kept so waitingStandardParameter can match
        /// per-parameter statuses back to items through their CommIndex.
        /// </summary>
        protected ArrayList items = new ArrayList();
        protected InstanceVariables devData;
        protected Parameters parList;
        protected Transactions transactionsList;
        protected DtmContext context;
        protected CommJobChangeDeviceAddressP3 changeAddressP3;
        protected CommJob reloadJob;
        /// <summary>
        /// Counter list uploaded in waitingBaseData; each counter's ExpectedAfterDownload holds the
        /// value predicted for the device after this download and is written to devData in the
        /// reload state.
        /// </summary>
        protected ChangeCounterArrayList changeCounters;
        protected SpecialCommFunctionChangeCounterP3 changeCounterLoader;
        SpecialCommFunctionPostDownloadP3 specialPostDownloads;
        SpecialCommFunctionReloadP3 specialReload;
        /// <summary>
        /// Filled by getDownloadItemList without duplicates and invoked, in list order, in the
        /// reload state before the read-back starts.
        /// </summary>
        protected ArrayList postWriteActions = new ArrayList(); //Names of actions to be performed after writing parameters

        /// <summary>
        /// Values the device is assumed to hold now; a download value that differs from its online
        /// value means the parameter's change counter will be incremented.
        /// </summary>
        protected InstanceVariables onlineData;
        /// <summary>
        /// When true, a change-counter mismatch no longer selects parameters on its own; only
        /// Modified or validModified variables are sent.
        /// </summary>
        protected bool downloadOnlyChangedParameter;
        protected string pageParameterList;
        protected bool synchronizedMode;
        /// <summary>
        /// Reused for the Density table and then the Level table; Release cancels it if one was
        /// created.
        /// </summary>
        SpecialCommFunctionLintableTrac lintab = null;
        SpecialCommFunctionLintableTracWeigh lintabWeigh;

        /// <summary>
        /// Takes the shared device data, descriptions and comm wrapper; initData.SpecificData must
        /// deserialize to a DownloadRequestInfo, whose page list and sync mode pick the read-back
        /// job later.
        /// </summary>
        public CommJobDownloadTracP3(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList,
            Transactions transactionsList, DtmContext context, TextProvider dictionary, InstanceVariables onlineData,
            bool downloadOnlyChangedParameter)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.downloadGui;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            this.onlineData = onlineData;
            this.downloadOnlyChangedParameter = downloadOnlyChangedParameter;

            DownloadRequestInfo downInfo = DownloadRequestInfo.DeSerialize(initData.SpecificData);
            pageParameterList = downInfo.PageParameterList;
            synchronizedMode = downInfo.SynchronizedMode;
        }

        public bool SynchronizedMode { get { return synchronizedMode; } }

        protected override void doJob()
        {
            // A release request is checked before any state work, so a cancel ends the job on the
            // next call even while a sub-function or packet is still pending.
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }

            P3Functions p3func;

            switch (state)
            {
                case States.notStarted:
                    // Progress plan: the start offset plus weighted steps keyed by state numbers,
                    // so later GetProgressInfo((int)state, fraction, ...) calls find the weight of
                    // the current step.
                    progressData.StartPerc = 10;
                    // Base data
                    progressData.AddStep((int)States.waitingPreDownloadActions, 5, dictionary.Text("jdoe_sId_69"));
                    //Write standard parameters
                    progressData.AddStep((int)States.waitingStandardParameter, 10, dictionary.Text("jdoe_sId_69"));
                    progressData.AddStep((int)States.waitingLinTable, 10, dictionary.Text("jdoe_sId_70"));
                    progressData.AddStep((int)States.waitPostDownloadSpecialParameters, 5, dictionary.Text("jdoe_sId_69"));
                    progressData.AddStep((int)States.waitChangeDeviceAddress, 5, dictionary.Text("jdoe_sId_69"));
                    // Reload
                    progressData.AddStep((int)States.waitingReload, 35, dictionary.Text("103"));

                    // The loader runs as an upload so the device's current counter values are
                    // known before anything is written; the download prediction starts from them.
                    changeCounterLoader = new SpecialCommFunctionChangeCounterP3(commServer, context,
                        DtmLibrary.SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
                    state = States.waitingBaseData;
                    break;
                case States.waitingBaseData:
                    // Advances the counter upload by one step; nothing else happens until it
                    // reports done.
                    changeCounterLoader.DoJob();
                    if (changeCounterLoader.CommFunctionState == JobStates.done)
                    {
                        p3func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        if (changeCounterLoader.Success)
                        {
                            changeCounters = changeCounterLoader.ChangeCounterList;
                            for (int cc = 0; cc < changeCounters.Count; cc++)
                            {
                                ChangeCounter counter = (ChangeCounter)changeCounters[cc];
                                // Primes the prediction with the current device value;
                                // standardParameter then adds one per item that changes a
                                // parameter of the counter's group.
                                counter.ExpectedAfterDownload = counter.CounterInstance;
                            }
                            state = States.standardParameter;
                        }
                        else
                        {
                            // Error text is "E", the comm status, a line break and the message,
                            // e.g. status 5 gives "E5" on the first line; the same pattern is used
                            // for the packet and LinTable failures.
                            lastError = "E" + changeCounterLoader.CommStatus + "\n" + changeCounterLoader.ErrorMessage;
                            state = States.doneError;
                        }
                    }
                    break;
                case States.preDownloadActions:
                    state = States.standardParameter;
                    break;
                case States.waitingPreDownloadActions:
                    break;
                case States.standardParameter:
                    // Builds one download packet holding every selected item; getDownloadItemList
                    // needs changeCounters, which is why this state only follows a successful
                    // waitingBaseData.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    items = getDownloadItemList();

                    for (int i = 0; i < items.Count; i++)
                    {
                        upDownloadItemP3 currUiItem = items[i] as upDownloadItemP3;
                        VvoG3Transaction currentTransaction = currUiItem.LinkedTransaction;

                        // CommIndex is the item's position in the sorted list, so packet entries
                        // and GetParameterStatus(CommIndex) later refer to the same item.
                        currUiItem.CommIndex = i;
                        // Subindex 0 addresses the whole transaction; any other value adds it as a
                        // further argument to the parameter entry.
                        if (currUiItem.SubIndex == 0)
                            comm.AddParameterG3(currUiItem.CommIndex, currentTransaction.Index);
                        else
                            comm.AddParameterG3(currUiItem.CommIndex, currentTransaction.Index, currUiItem.SubIndex);
                        // Fills this item's packet entry from devData after the entry has been
                        // added.
                        currUiItem.SetDownloadData(comm, devData);

                        // For each parameter in the item, a change counter is predicted to
                        // increment when the value sent differs from the online value; the break
                        // leaves the item after the first such parameter, so an item raises its
                        // counter by at most one. Example: counter at 7, one item with three
                        // changed parameters of that group gives 8; two such items give 9.
                        foreach (upDownloadItemP3.ContentInfo ci in currUiItem.ParameterContentInfo)
                        {
                            Parameter par = parList.Items.GetItemByName(ci.ParameterName);
                            string changeCounterGroupName = (string)par.GetPropertyValue("ChangeCounterGroup", "");
                            if (changeCounterGroupName != "")
                            // Parameter abhängig von einem oder mehreren Counter
                            {
                                ChangeCounter counter = changeCounters.GetItem(changeCounterGroupName);
                                if (counter != null)
                                {
                                    InstanceVariable variable = onlineData.GetVariable(ci.ParameterName);
                                    if (variable != null)
		                            {
                                        // Values are compared as strings, so any textual
                                        // difference counts as a change.
                                        if (ci.Value != variable.ValueStr)
                                        {
                                            counter.ExpectedAfterDownload++;
                                            break; //Parameter geht mit ChangeCounter runter, einmal genuegt
                                        }
                                    }
                                }
                                else System.Diagnostics.Debug.WriteLine("Unknown ChangeCounter " + changeCounterGroupName);
                            }
                        }
                    }
                    state = States.waitingStandardParameter;
                    break;
                case States.waitingStandardParameter:
                    // Progress of this step uses the packet's own progress as the fraction within
                    // the step's weight.
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    // The packet is polled without blocking; the status is only read once the poll
                    // reports the transfer finished.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // VVOErrorCode means the transfer finished but some parameters were
                        // rejected. It is treated like success for the job flow: the rejected
                        // parameters are logged and the job continues.
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK ||
                            commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                        {
                            if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                            {
                                for (int i = 0; i < items.Count; i++)
                                {
                                    upDownloadItemP3 currUiItem = items[i] as upDownloadItemP3;

                                    // Only parameters with a non-zero status are reported, and
                                    // items marked DownloadException "2" are skipped even when
                                    // rejected.
                                    if ((comm.GetParameterStatus(currUiItem.CommIndex) != 0) && (currUiItem.DownloadException != "2"))
                                    {   // DnloadException parameter that don't exist 
                                        string errorInfo = currUiItem.GetErrorInfo(comm, parList, context, devData, dictionary, transactionsList);
                                        if (errorInfo != "")
                                        {
                                            errorLogger.Add(errorInfo);
                                        }
                                    }
                                }
                            }
                            else
                            {   //Download successful. Set the status of the downloaded variables
                                // Only on full OK are all parameters of all items marked
                                // allDataLoaded in devData; after VVOErrorCode their status is
                                // left as it was.
                                for (int i = 0; i < items.Count; i++)
                                {
                                    upDownloadItemP3 currUiItem = items[i] as upDownloadItemP3;
                                    for (int pci = 0; pci < currUiItem.ParameterContentInfo.Length; ++pci )
                                    {
                                        InstanceVariable variable = devData.GetVariable(currUiItem.ParameterContentInfo[pci].ParameterName);
                                        if (variable != null)
                                            variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                    }
                                }
                            }
                            // Both OK and VVOErrorCode continue with the LinTable steps and set
                            // Success; any other status ends the job with the packet's status and
                            // error text.
                            state = States.linTableDensity;
                            Success = true;
                        }
                        else
                        {
                            lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                            state = States.doneError;
                        }
                    }
                    break;

                // LinTable - functions for TRAC10 and TracMaster
                case States.linTableDensity:

                    lintab = new SpecialCommFunctionLintableTrac(commServer, context, transactionsList,
                                                        DtmLibrary.SpecialCommFunctions.CommFunctionOperations.download, "Density", devData);
                    // The function itself decides from the change counters whether the Density
                    // table must be written; if not, the Level table is checked next.
                    if (lintab.UpDnloadRequired(changeCounters))
                    {
                        state = States.waitingLinTable;
                    }
                    else
                    {
                        state = States.linTableLevel;
                    }
                    break;

                case States.linTableLevel:

                    lintab = new SpecialCommFunctionLintableTrac(commServer, context, transactionsList,
                                                                                DtmLibrary.SpecialCommFunctions.CommFunctionOperations.download, "Level", devData);
                    // Same check for the Level table; if nothing is needed the weigh table is
                    // checked.
                    if (lintab.UpDnloadRequired(changeCounters))
                    {
                        state = States.waitingLinTable;
                    }
                    else
                    {
                        state = States.linTableWeigh;
                    }
                    break;

                case States.waitingLinTable:
                    // Both Density and Level tables use this waiting state, with the active
                    // function's progress as the step fraction.
                    progress = progressData.GetProgressInfo((int)state, lintab.Progress, jobType);

                    lintab.DoJob();

                    if (lintab.CommFunctionState == JobStates.done)
                    {
                        if (lintab.Success)
                        {
                            // The finished function's App tells which table was written: after
                            // Density the Level table is checked, after Level the weigh table.
                            if (lintab.App == "Level")
                                state = States.linTableWeigh;
                            else
                                state = States.linTableLevel;
                        }
                        else
                        {
                            lastError = "E" + lintab.CommStatus.ToString() + "\n" + lintab.ErrorMessage;
                            // Besides the coded lastError, a fixed dictionary text is logged for a
                            // failed table write; the function's status is kept for
                            // GetSpecificData.
                            errorLogger.Add(dictionary.Text("4218") + ": " + dictionary.Text("4204"));
                            commStatus = lintab.CommStatus;
                            state = States.doneError;
                        }
                    }

                    break;

                case States.linTableWeigh:

                    //LinTable - function for TRAC50
                    lintabWeigh = new SpecialCommFunctionLintableTracWeigh(commServer, context,
                                                                                DtmLibrary.SpecialCommFunctions.CommFunctionOperations.download,
                                                                                "Weigh", devData);
                    // The weigh table uses its own function type and waiting state, but follows
                    // the same rule: run only when the counters say it is needed.
                    if (lintabWeigh.UpDnloadRequired(changeCounters))
                    {
                        state = States.waitingLinTableWeigh;
                    }
                    else
                    {
                        state = States.postDownloadSpecialParameters;
                    }
                    break;

                case States.waitingLinTableWeigh:
                    progress = progressData.GetProgressInfo((int)state, lintabWeigh.Progress, jobType);

                    // Polled once per doJob call, with its progress used for the step fraction.
                    lintabWeigh.DoJob();

                    if (lintabWeigh.CommFunctionState == JobStates.done)
                    {
                        if (lintabWeigh.Success)
                        {
                            state = States.postDownloadSpecialParameters;
                        }
                        else
                        {
                            // Same failure handling as the other tables: coded lastError, fixed
                            // logged text, status kept.
                            lastError = "E" + lintabWeigh.CommStatus.ToString() + "\n" + lintabWeigh.ErrorMessage;
                            errorLogger.Add(dictionary.Text("4218") + ": " + dictionary.Text("4204"));
                            commStatus = lintabWeigh.CommStatus;
                            state = States.doneError;
                        }
                    }

                    break;

                case States.postDownloadSpecialParameters:

                    specialPostDownloads = new SpecialCommFunctionPostDownloadP3(commServer, context,
                                                        DtmLibrary.SpecialCommFunctions.CommFunctionOperations.download, devData);
                    // Whether the post-download parameters are needed is decided from the change
                    // counters; otherwise the job goes straight on to the specific reload check.
                    if (specialPostDownloads.DownloadRequired(changeCounters))
                    {
                        state = States.waitPostDownloadSpecialParameters;
                    }
                    else
                    {
                        state = States.reloadSpecificParameters;
                    }
                    break;

                case States.waitPostDownloadSpecialParameters:
                    specialPostDownloads.DoJob();
                    if (specialPostDownloads.CommFunctionState == JobStates.done)
                    {
                        // The job's Success follows the sub-function; a failure stores its message
                        // without a status code.
                        Success = specialPostDownloads.Success;
                        if (!Success)
                        {
                            lastError = specialPostDownloads.ErrorMessage;
                            state = States.doneError;
                        }
                        else
                        {
                            state = States.reloadSpecificParameters;
                        }
                    }
                    break;

                case States.reloadSpecificParameters:
                    specialReload = new SpecialCommFunctionReloadP3(commServer, context,
                        DtmLibrary.SpecialCommFunctions.CommFunctionOperations.download, devData);
                    // This check takes no change counters; the function decides on its own whether
                    // its specific parameters must be read back.
                    if (specialReload.UploadRequired())
                        state = States.waitReloadSpecificParameters;
                    else
                        state = States.changeDeviceAddress;
                    break;

                case States.waitReloadSpecificParameters:
                    specialReload.DoJob();
                    if (specialReload.CommFunctionState == JobStates.done)
                    {
                        // A failed specific reload ends the job; success moves on to the address
                        // step.
                        Success = specialReload.Success;
                        if (!Success)
                        {
                            lastError = specialReload.ErrorMessage;
                            state = States.doneError;
                        }
                        else
                        {
                            state = States.changeDeviceAddress;
                        }
                    }
                    break;

                case States.changeDeviceAddress:
                    // The address change only applies to PROFIBUS devices, or to HART devices for
                    // which HartVisible returns true; all others skip straight to the reload.
                    ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(context.DeviceTypeId);
                    p3func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    if ((id.BusType == ZalvarenSubDeviceId.BusTypes.pb) ||
                        ( id.IsHartDevice() && p3func.HartVisible(new DtmMethodArgument(devData, context, dictionary, 0)) ))
                    {
                        p3func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                        // A separate job request is built so the address change runs as its own
                        // job, blocking the GUI and not reporting progress outward.
                        JobRequestData chgAdr = new JobRequestData();
                        chgAdr.BlockingGui = true;
                        chgAdr.SendFdtOnProgress = false;
                        chgAdr.JobType = JobTypes.changeDeviceAddress;
                        chgAdr.GuiId = "unknown";
                        System.Xml.XmlDocument xd = new System.Xml.XmlDocument();
                        // The request is passed as XML; bus type, target address and for HART the
                        // loop current mode are added as attributes taken as strings from devData.
                        xd.LoadXml("<ChangeDeviceAddress subJob=\"changeAddress\" />");

                        if ( id.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            xd.DocumentElement.SetAttribute("bustype", "PB_DPV1");
                            xd.DocumentElement.SetAttribute("address", devData.GetVariable("PA_PB_DeviceAddress_Data").ValueStr);
                        }
                        else if ( id.IsHartDevice())
                        {
                            xd.DocumentElement.SetAttribute("bustype", "HART");
                            xd.DocumentElement.SetAttribute("address", devData.GetVariable("HartAddress").ValueStr);
                            xd.DocumentElement.SetAttribute("loopCurrentMode", devData.GetVariable("LoopCurrentMode").ValueStr);
                        }

                        chgAdr.SpecificData = xd.OuterXml;

                        changeAddressP3 = new CommJobChangeDeviceAddressP3(chgAdr, commServer, devData, parList, transactionsList,
                                                context, dictionary);
                        // The sub-job is only driven when it reports that a change is needed;
                        // otherwise the reload starts at once.
                        if (changeAddressP3.UpDnloadRequired() == true)
                            state = States.waitChangeDeviceAddress;
                        else
                            state = States.reload;
                    }
                    else
                    {
                        state = States.reload;
                    }
                    break;

                case States.waitChangeDeviceAddress:
                    // The address change reports no own progress, so this step is shown as half
                    // done while it runs.
                    progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                    changeAddressP3.DoJob();
                    if (changeAddressP3.JobState == JobStates.done)
                    {
                        if (changeAddressP3.Success)
                        {
                            state = States.reload;
                        }
                        else
                        {
                            // A failed address change is only logged; the job still goes on to the
                            // reload and does not end in doneError.
                            string err = changeAddressP3.GetLastError();
                            if (err != "") errorLogger.Add(err);
                            state = States.reload;
                        }
                    }
                    break;

                case States.reload:

                    // The device has calculated the checksums, so delete the old value in order to cause a new read
                    if (devData.GetVariable("ParameterModificationCurrentChecksum_Crc32Value") != null)
                        devData.GetVariable("ParameterModificationCurrentChecksum_Crc32Value").Status =
                            InstanceVariables.InstanceDataStatusTypes.defaultData;
                    if (devData.GetVariable("ParameterModificationChecksumLastLock_Crc32Value") != null)
                        devData.GetVariable("ParameterModificationChecksumLastLock_Crc32Value").Status =
                            InstanceVariables.InstanceDataStatusTypes.defaultData;

                    // Set the downloaded change counters in the device
                    for (int cc = 0; cc < changeCounters.Count; cc++)
                    {
                        ChangeCounter cCounter = (ChangeCounter)changeCounters[cc];
                        // Only counters whose prediction applies are written; the predicted value
                        // is stored as validModified so devData already holds the counter expected
                        // from the device.
                        if (cCounter.PredictionForDownloadApplicable)
                        {
                            devData.GetVariable(cCounter.Name).ValueLong = cCounter.ExpectedAfterDownload;
                            devData.GetVariable(cCounter.Name).Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                        }
                    }

                    // Run actions defined by element PostWriteActions
                    DtmMethodsBase methno = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    for (int i = 0; i < postWriteActions.Count; i++)
                    {
                        // Each collected post-write action is called by name through the function
                        // set of the device's namespace, with the current devData.
                        methno.InvokeFunction((string)postWriteActions[i], new DtmMethodArgument(devData, context, dictionary, 0), null);
                    }

                    // Reading the online data afterwards
                    JobRequestData infoReload = new JobRequestData();
                    // Synchronized mode rereads with uploadGui; otherwise a non-synchronized
                    // upload limited by the page parameter list from the request is used.
                    if (synchronizedMode)
                        infoReload.JobType = JobTypes.uploadGui;
                    else
                    {
                        infoReload.JobType = JobTypes.uploadGuiNonSync;
                        infoReload.SpecificData = pageParameterList;
                    }
                    // The read-back is an ordinary upload job driven from waitingReload, working
                    // on the same devData, descriptions and context.
                    reloadJob = CommJobFactoryP3.Upload(infoReload, commServer, devData, parList, transactionsList, context, dictionary,
                                                            synchronizedMode);
                    state = States.waitingReload;
                    break;

                case States.waitingReloadChangeCounter:

                    //if changeCounter wasn't loaded during reload, upload it now
                    changeCounterLoader.DoJob();
                    // Drives the change counter loader again; when it succeeds the modification
                    // date is set and parameters of unknown state are marked from the counter
                    // list, and the job then ends OK even if the loader failed.
                    if (changeCounterLoader.CommFunctionState == JobStates.done)
                    {
                        p3func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        if (changeCounterLoader.Success)
                        {
                            changeCounterLoader.SetModificationDate(devData);
                            CommJobUploadP3.SetStateForUnknownParameter(devData, parList, changeCounterLoader.ChangeCounterList);
                        }
                        state = States.doneOk;
                    }
                    break;

                case States.waitingReload:

                    // The reload job reports percent, so it is scaled to a fraction; e.g. 40
                    // percent gives 0.4 of this step's weight.
                    progress = progressData.GetProgressInfo((int)state, reloadJob.Progress.Percent / 100.0, jobType);
                    reloadJob.DoJob();
                    if (reloadJob.JobState == JobStates.done)
                    {
                        Success = reloadJob.Success;
                        if (Success == false)
                        {
                            lastError = reloadJob.GetLastError();
                            state = States.doneError;
                        }
                        else
                        {

                            state = States.doneOk;
                            // After a successful reload devData is replaced by the reload job's
                            // variables, so GetVariables returns the data just read.
                            devData = reloadJob.GetVariables();
                        }
                    }
                    break;

                case States.doneOk:
                    // Both end states set full progress and jobDone; they are entered again on the
                    // next call after the state that chose them.
                    progress = new ProgressInfo(jobType, "", 100, false);
                    Success = true;
                    jobDone = true;
                    break;
                case States.doneError:
                    progress = new ProgressInfo(jobType, "", 100, false);
                    Success = false;
                    jobDone = true;
                    break;
            }
        }// doJob()

        /// <summary>
        /// Only a job with Success and a final commStatus of OK returns download data; a standard
        /// download that ended with VVOErrorCode therefore reports an error info carrying that
        /// status even though Success is true.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // Specific data is returned only for a successful job whose commStatus equals eSuccess.
            // Otherwise an error info carrying commStatus and lastError is returned.
            if (commStatus == (int)NetCommWrapper.VVOCommState.OK && Success) // Success
            {
                CsrUpDownload data = new CsrUpDownload();
                data.DeviceName = deviceName;
                res.SpecificData = data;
            }
            else    // Error or not visible
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        public override void Release()
        {
            // Cancels the Density/Level table function if one was created and releases the
            // download packet if it exists.
            if (lintab != null)
            {
                lintab.Cancel();
            }
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// Builds the sorted download item list from devData: each writable variable with a known,
        /// non-command G3 transaction used by the DTM is selected by change-counter mismatch or by
        /// being edited, then dropped by any of several exclusions; selected parameters are grouped
        /// into one item per transaction unless it must communicate separately.
        /// </summary>
        protected ArrayList getDownloadItemList()
        {
            ArrayList items = new ArrayList();

            int count = 0;
            foreach (InstanceVariable variable in devData.Variables)
            {
                // Variables without a matching parameter description are never downloaded.
                Parameter par = parList.Items.GetItemByName(variable.ID);
                if (par != null)
                {
                    // ReadOnly is evaluated against the current context and data, so it may vary
                    // per device state.
                    if ((bool)par.GetPropertyValue("ReadOnly", context, devData, dictionary, "", 0, false) == false)
                    {
                        Transaction t = transactionsList.Items.GetItemByName(par.TransactionName);
                        ElementPropertyConst eleExc = par.PropertyList.GetItemByName("DownloadException") as ElementPropertyConst;
                        if (eleExc != null)
                        {
                            // DownloadException "3" writes the parameter through the transaction
                            // named in WriteTransactionName, when that property exists, instead of
                            // its normal transaction.
                            if (eleExc.ConstValue == "3")
                            {
                                ElementPropertyConst constVal = par.PropertyList.GetItemByName("WriteTransactionName") as ElementPropertyConst;
                                if (constVal != null)
                                {
                                    t = transactionsList.Items.GetItemByName(constVal.ConstValue);
                                }
                            }
                        }
                        if (t != null)
                        {
                            if ((t is VvoG3Transaction) && (t.UsedByDtm) && (!t.IsCommand))
                            {
                                bool download = false;  //is set below for each parameter, whether it has to be downloaded

                                string parameterClass = (string)par.GetPropertyValue("ParameterClass", "");

                                // Mapping from parameter to change counter
                                string changeCounterGroupName = (string)par.GetPropertyValue("ChangeCounterGroup", "");
                                //step for Change Counter optimization (single parameter upload)                                
                                if (changeCounterGroupName != "" && !downloadOnlyChangedParameter)
                                {
                                    // The counter is looked up by a new ChangeCounter carrying
                                    // only the group name, so the match depends on how
                                    // ChangeCounter compares itself.
                                    int index = changeCounters.IndexOf(new ChangeCounter(changeCounterGroupName));
                                    if (index >= 0)
                                    {
                                        ChangeCounter changeCounter = changeCounters[index] as ChangeCounter;
                                        if (! changeCounter.IsEqual())     //current value in device and in online data are different, so download is required
                                        {
                                            download = true;    //if current value is not equal then download of parameter is required
                                        }
                                    }
                                }

                                // Download is required, if
                                // element Modified is 1 (Parameter was changed in Online data), or variable Status is 2 (edited)
                                if ((variable.Modified == 1) || (variable.Status == InstanceVariables.InstanceDataStatusTypes.validModified))
                                {
                                    download = true;
                                }

                                // DownloadException==1
                                if (eleExc != null)
                                {
                                    // DownloadException "1" never downloads the parameter.
                                    if (eleExc.ConstValue == "1") download = false;
                                }

                                // Dynamic parameter 
                                ElementPropertyConst eleDyn = par.PropertyList.GetItemByName("Dynamic") as ElementPropertyConst;
                                if (eleDyn != null)
                                {
                                    // Dynamic parameters with value "1" are never downloaded.
                                    if (eleDyn.ConstValue == "1") download = false;
                                }

                                // Firmwareversion too old
                                if (par.CheckVersion(context.OnlineInfo.FirmwareVersion) == false) download = false;

                                // not editable value that isn't present in file -> Mode=alwaysDynamicAtDevice
                                if (((string)par.GetPropertyValue("ParameterClass", "") != "K") &&
                                    (variable.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)) download = false;

                                // NoDownloadOfDefaultData=alwaysDynamicAtDevice
                                if ((bool)par.GetPropertyValue("NoDownloadOfDefaultData", false))
                                {
                                    System.Diagnostics.Debug.WriteLine("NoDownloadOfDefaultData=TRUE " + variable.Status.ToString());
                                    // With NoDownloadOfDefaultData set, a variable still holding
                                    // default data is not sent, even for parameter class "K".
                                    if (variable.Status == InstanceVariables.InstanceDataStatusTypes.defaultData) download = false;
                                }

                                VvoG3Transaction tl3 = t as VvoG3Transaction;

                                // Transaction index 999 is excluded from downloads.
                                if (tl3.Index == 999) // special transaction parameter group only intern
                                    download = false;

                                if (download == true)
                                {
                                    System.Diagnostics.Debug.Assert(tl3 != null, "Wrong Transaction for:" + par.Name);
                                    // An existing item for the same transaction is reused, so
                                    // parameters sharing a transaction go down together;
                                    // CommunicateSeparately forces a new item for each parameter.
                                    upDownloadItemP3 ui = upDownloadItemP3.FindUiItem(tl3, items);
                                    if (( ui == null ) || ( tl3.CommunicateSeparately ))
                                    {
                                        //generate new ui item
                                        ui = new upDownloadItemP3(count, tl3, null, context.OnlineInfo.Vvo3ParameterVersion, par.Name, tl3.CommunicateSeparately);
                                        // Order comes from DownloadOrder, default 0, and is set
                                        // before the list is sorted.
                                        ui.Order = (int)par.GetPropertyValue("DownloadOrder", 0);
                                        items.Add(ui);
                                        count++;

                                        if (eleExc != null)
                                        {
                                            // The exception code is kept on the item so the status
                                            // check after the download can skip DownloadException
                                            // "2".
                                            ui.DownloadException = eleExc.ConstValue;
                                        }
                                    }
                                    string str = (string)par.GetPropertyValue("PostWriteAction", "");
                                    if (str != "")
                                    {
                                        // Each post-write action name is kept once even when
                                        // several parameters name it.
                                        if (!postWriteActions.Contains(str)) postWriteActions.Add(str);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // ArrayList.Sort uses the items' own comparison; CommIndex is assigned only after
            // this, from the sorted positions.
            items.Sort();

            return items;
        }

        public override InstanceVariables GetVariables()
        {
            // Before a successful reload this is the data the job was created with; afterwards it
            // is the reload job's variables.
            return devData;
        }

        /// <summary>
        /// Always reports changed variables, since a download updates statuses and counters and
        /// normally replaces devData.
        /// </summary>
        public override bool VariablesChanged { get { return true; } }

    }// class CommJobDownloadTracP3
}
