/*
 * Writes edited device parameters back to a device and then reloads them. The work is a polled
 * state machine: each doJob call does one step, and the waiting states keep polling a sub-job
 * until it reports done. The change counters are read from the device first. Every later step uses
 * them to decide whether it must write anything, and the standard-parameter step raises their
 * expected values. Before the final reload, those predicted counter values are written into
 * devData. Post-write action names are gathered while the download list is built and invoked once
 * all writes are over.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Download job for P3 devices, driven by repeated doJob calls. Its parameter state lives in
    /// devData, which is replaced by the reload job's variables when the job succeeds.
    /// </summary>
    public class CommJobDownloadP3 : CommJob
    {
        /// <summary>
        /// Steps of the download. The integer value of each waiting state is also the key of its
        /// progress step, so renumbering the enum moves the progress bands. The runtime order is
        /// set by the transitions in doJob, not by the order of declaration.
        /// </summary>
        private enum States
        {
            notStarted,
            waitingBaseData,
            preDownloadActions,
            waitingPreDownloadActions,
            standardParameter,
            waitingStandardParameter,
            linTable,
            waitingLinTable,
            linAssistDocu,
            waitingLinAssistDocu,
            falseSignalSuppression,
            waitFalseSignalSuppression,
            falseEchoBlob,
            waitFalseEchoBlob,
            reloadFalseSignal,
            waitingReloadFalseSignal,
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
            doneError
        }

        /// <summary>
        /// Current step; doJob dispatches on it once per call.
        /// </summary>
        private States state = States.notStarted;
        /// <summary>
        /// Status of the standard-parameter packet; it is set only in waitingStandardParameter, so
        /// it stays 0 if the job fails earlier.
        /// </summary>
        protected int commStatus;
        protected string deviceName = "";
        protected CommPacket comm;
        protected int[] changeCounter = new int[5];
        /// <summary>
        /// Download items of the standard-parameter packet; kept between the two standard states so
        /// per-parameter results can be matched by CommIndex.
        /// </summary>
        protected ArrayList items = new ArrayList();

        /// <summary>
        /// Offline parameter data being downloaded; it is replaced by the reload job's variables on
        /// success.
        /// </summary>
        protected InstanceVariables devData;
        protected Parameters parList;
        protected Transactions transactionsList;
        protected DtmContext context;
        /// <summary>
        /// Kept in a field so Release can cancel a running linearization-table transfer; it is null
        /// until the linTable step runs.
        /// </summary>
        protected SpecialCommFunctionLintableP3 lintab;

        protected CommJobChangeDeviceAddressP3 changeAddressP3;
        protected CommJob reloadJob;
        /// <summary>
        /// Change counters read from the device in waitingBaseData, each holding its current value
        /// and the value expected after download; every DownloadRequired check and
        /// getDownloadItemList rely on them.
        /// </summary>
        protected ChangeCounterArrayList changeCounters;

        /// <summary>
        /// Reads the change counters before anything is written.
        /// </summary>
        protected SpecialCommFunctionChangeCounterP3 changeCounterLoader;
        private SpecialCommFunctionPreDownloadP3 specialPreDownloads;
        private SpecialCommFunctionPostDownloadP3 specialPostDownloads;
        private SpecialCommFunctionReloadP3 specialReload;
        private CommJobFalseSignalP3 downloadFalseSignalP3;
        private CommJobEchoP3 loadFalseSignalP3;
        private RequestEchoCurvesP3 requestfSCurve;

        private CommJobFalseEchoBlobP3 falseEchoBlob;

        /// <summary>
        /// Names of functions to invoke after all writes; each name is stored once, in the order of
        /// first appearance.
        /// </summary>
        protected ArrayList postWriteActions = new ArrayList();

        /// <summary>
        /// Values last read from the device; they decide whether a written parameter will raise its
        /// change counter.
        /// </summary>
        protected InstanceVariables onlineData;

        /// <summary>
        /// When true, a change-counter mismatch alone does not put a parameter into the download
        /// list; only modified values are sent.
        /// </summary>
        protected bool downloadOnlyChangedParameter;

        /// <summary>
        /// Parameter list handed to the reload job when the job is not in synchronized mode.
        /// </summary>
        protected string pageParameterList;
        protected bool synchronizedMode;

        private CommJobLinearizationDocu linAssistDocu;
        /// <summary>
        /// Request object reused for the linearization docu and false-signal reload sub-jobs.
        /// </summary>
        private JobRequestData req;

        /// <summary>
        /// Stores the shared data objects and reads the page parameter list and synchronized flag
        /// from the request's SpecificData via DownloadRequestInfo.DeSerialize.
        /// </summary>
        public CommJobDownloadP3(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData,
                Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary,
                InstanceVariables onlineData, bool downloadOnlyChangedParameter)
                : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.downloadGui;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            this.onlineData = onlineData;

            this.downloadOnlyChangedParameter = downloadOnlyChangedParameter;
            // Release tests lintab for null, so no cancel is attempted before the linTable step
            // has created it.
            lintab = null;

            DownloadRequestInfo info = DownloadRequestInfo.DeSerialize(initData.SpecificData);
            pageParameterList = info.PageParameterList;
            synchronizedMode = info.SynchronizedMode;

            postWriteActions = new ArrayList();
        }

        /// <summary>
        /// Reports whether the reload at the end runs in synchronized mode, as read from the
        /// request data.
        /// </summary>
        public bool SynchronizedMode
        {
            get { return synchronizedMode; }
        }

        /// <summary>
        /// Called repeatedly; each call runs the work of the current state and usually sets the
        /// next one. Waiting states stay put until their sub-job is done. The job only reports done
        /// one call after reaching doneOk or doneError, because those states set jobDone
        /// themselves.
        /// </summary>
        protected override void doJob()
        {
            // A release request ends the job at once on this call, whatever step is running; no
            // further sub-job is polled.
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else
            {
                P3Functions f;
                DtmMethodArgument arg;

                switch (state)
                {
                    case States.notStarted:
                        // Registers the progress bands. Their weights, 5+10+10+10+10+10+5+5+35,
                        // add up to 100, and overall progress starts at 10. waitingLinAssistDocu
                        // and waitReloadSpecificParameters have no band and never report progress.
                        progressData.StartPerc = 10;
                        progressData.AddStep((int)States.waitingPreDownloadActions, 5, dictionary.Text("kim_sId_69"));
                        progressData.AddStep((int)States.waitingStandardParameter, 10, dictionary.Text("kim_sId_69"));
                        progressData.AddStep((int)States.waitingLinTable, 10, dictionary.Text("kim_sId_70"));
                        progressData.AddStep((int)States.waitFalseSignalSuppression, 10, dictionary.Text("kim_sId_69"));
                        progressData.AddStep((int)States.waitFalseEchoBlob, 10, dictionary.Text("kim_sId_69"));
                        progressData.AddStep((int)States.waitingReloadFalseSignal, 10, dictionary.Text("103"));

                        progressData.AddStep((int)States.waitPostDownloadSpecialParameters, 5, dictionary.Text("kim_sId_69"));
                        progressData.AddStep((int)States.waitChangeDeviceAddress, 5, dictionary.Text("kim_sId_69"));

                        progressData.AddStep((int)States.waitingReload, 35, dictionary.Text("103"));

                        // Upload operation: the counters are read from the device before any
                        // write, so they can serve as the baseline for prediction.
                        changeCounterLoader = new SpecialCommFunctionChangeCounterP3(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
                        state = States.waitingBaseData;
                        break;
                    case States.waitingBaseData:
                        changeCounterLoader.DoJob();
                        // The loader is polled on every call until it reports done; until then the
                        // state stays waitingBaseData.
                        if (changeCounterLoader.CommFunctionState == JobStates.done)
                        {
                            P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                            if (changeCounterLoader.Success)
                            {
                                changeCounters = changeCounterLoader.ChangeCounterList;
                                // Seeds each counter's expected value with its current value; the
                                // standard-parameter step then adds one for every written item
                                // that changes a value in that counter's group.
                                for (int ii = 0; ii < changeCounters.Count; ii++)
                                {
                                    ChangeCounter cntr = (ChangeCounter)changeCounters[ii];
                                    cntr.ExpectedAfterDownload = cntr.CounterInstance;
                                }

                                // If the SIL check passes, the download proceeds. If it fails, the
                                // SIL question decides: a positive answer skips every write and
                                // goes straight to the reload, and a negative answer ends the job
                                // with lastError left unchanged.
                                if (p3Functions.CheckSilDownload(new DtmMethodArgument(devData, context, dictionary)))
                                {
                                    // Only these device families go through the pre-download
                                    // actions; all others start with the standard parameters.
                                    if (P3Functions.IsPuls69(context.DeviceTypeId) || P3Functions.IsPuls64(context.DeviceTypeId)
                                         || P3Functions.IsPuls4x(context.DeviceTypeId))
                                        state = States.preDownloadActions;
                                    else
                                        state = States.standardParameter;
                                }
                                else
                                {
                                    if (SilFunctions.SilDownloadQuestion(new DtmMethodArgument(devData, context, dictionary)))
                                    {
                                        state = States.reload;
                                    }
                                    else
                                    {
                                        state = States.doneError;
                                    }
                                }
                            }
                            else
                            {
                                // Error text is "E", then the comm status, a newline and the
                                // loader's message; for example, status 5 gives "E5" on the first
                                // line.
                                lastError = "E" + changeCounterLoader.CommStatus + "\n" + changeCounterLoader.ErrorMessage;
                                state = States.doneError;
                            }

                        }
                        break;
                    case States.preDownloadActions:

                        // Built fresh here, because its DownloadRequired answer depends on the
                        // change counters just loaded.
                        specialPreDownloads = new SpecialCommFunctionPreDownloadP3(commServer, context, SpecialCommFunctions.CommFunctionOperations.download,
                                                                            devData,  dictionary, transactionsList);

                        // If no pre-download work is needed for the current counters, the step and
                        // its progress band are skipped.
                        if (specialPreDownloads.DownloadRequired(changeCounters))
                        {
                            state = States.waitingPreDownloadActions;
                        }
                        else
                        {
                            state = States.standardParameter;
                        }
                        break;
                    case States.waitingPreDownloadActions:

                        specialPreDownloads.DoJob();

                        if (specialPreDownloads.CommFunctionState == JobStates.done)
                        {
                            // A failed pre-download ends the job; the standard parameters are then
                            // never written.
                            Success = specialPreDownloads.Success;
                            if (!Success)
                            {
                                lastError = specialPreDownloads.ErrorMessage;
                                state = States.doneError;
                            }
                            else
                            {
                                state = States.standardParameter;
                            }
                        }

                        break;
                    case States.standardParameter:
                        // All standard parameters travel in one download packet, which is kept in
                        // comm so Release can free it.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        items = getDownloadItemList();
                        for (int ii = 0; ii < items.Count; ii++)
                        {
                            upDownloadItemP3 item = items[ii] as upDownloadItemP3;
                            VvoG3Transaction trans = item.LinkedTransaction;
                            // CommIndex is reset to the item's position in the sorted list; the
                            // per-parameter status lookups in waitingStandardParameter use this
                            // same index.
                            item.CommIndex = ii;

                            // A subindex of 0 addresses the whole transaction; any other value
                            // uses the overload that takes a subindex.
                            if (item.SubIndex == 0)
                                comm.AddParameterG3(item.CommIndex, trans.Index);
                            else
                                comm.AddParameterG3(item.CommIndex, trans.Index, item.SubIndex);

                            item.SetDownloadData(comm, devData);

                            // Predicts counter changes. A parameter in a change-counter group
                            // whose value differs from onlineData raises that group's expected
                            // value by one. The break stops after the first such parameter, so
                            // each item adds at most one. For example, a counter read as 7 with
                            // two changed items in its group expects 9.
                            foreach (upDownloadItemP3.ContentInfo info in item.ParameterContentInfo)
                            {
                                Parameter p = parList.Items.GetItemByName(info.ParameterName);
                                string changeCounterGrp = (string)p.GetPropertyValue("ChangeCounterGroup", "");

                                if (changeCounterGrp != "")
                                {
                                    ChangeCounter cntr = changeCounters.GetItem(changeCounterGrp);
                                    if (cntr != null)
                                    {
                                        InstanceVariable inst = onlineData.GetVariable(info.ParameterName);
                                        if (inst != null)
                                        {
                                            // If a parameter has no online variable, or its value
                                            // equals the online value, it does not raise the
                                            // counter.
                                            if (info.Value != inst.ValueStr) // download, if item has been modified
                                            {
                                                cntr.ExpectedAfterDownload++;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A group name with no matching counter is only logged;
                                        // the item is still downloaded.
                                        Debug.WriteLine("Unknown ChangeCounter " + changeCounterGrp);
                                    }
                                }
                            }
                        }

                        state = States.waitingStandardParameter;
                        break;
                    case States.waitingStandardParameter:
                        // Progress within this band comes from the packet's own progress.
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

                        // PollAsync returns true once the packet has finished; until then this
                        // state is repeated.
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            // Status 0 means every parameter was written, and status 1 means some
                            // parameters failed. Both continue to the linearization table with
                            // Success true; any other status ends the job.
                            if (commStatus == 0 || commStatus == 1)
                            {
                                if (commStatus == 1)
                                {
                                    // On a partial result, the error text of each failed item is
                                    // collected in errorLogger, and the device variables keep
                                    // their status.
                                    for (int ii = 0; ii < items.Count; ii++)
                                    {
                                        upDownloadItemP3 item = items[ii] as upDownloadItemP3;
                                        if (comm.GetParameterStatus(item.CommIndex) != 0)
                                        {
                                            // Failed items whose DownloadException is "2" are not
                                            // reported.
                                            if (item.DownloadException != "2")
                                            {
                                                string errInfo = item.GetErrorInfo(comm, parList, context, devData, dictionary, transactionsList);
                                                if (errInfo != "")
                                                    errorLogger.Add(errInfo);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Only on full success are the variables of every item marked
                                    // allDataLoaded.
                                    for (int ii = 0; ii < items.Count; ii++)
                                    {
                                        upDownloadItemP3 item = items[ii] as upDownloadItemP3;
                                        for (int jj = 0; jj < item.ParameterContentInfo.Length; jj++)
                                        {
                                            InstanceVariable var = devData.GetVariable(item.ParameterContentInfo[jj].ParameterName);
                                            if (var != null)
                                                var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                        }
                                    }

                                }

                                state = States.linTable;
                                Success = true;
                            }
                            else
                            {
                                // Same "E" + status + newline + text format as the change-counter
                                // failure.
                                lastError = "E" + comm.GetCommStatus() + "\n" + comm.GetErrorText();
                                state = States.doneError;
                            }
                        }

                        break;
                    case States.linTable:
                        // The table values come from the LinTabX and LinTabY array variables; 0x80
                        // is passed to the function as given.
                        lintab = new SpecialCommFunctionLintableP3(commServer, context, SpecialCommFunctions.CommFunctionOperations.download,
                                                                 0x80, (InstanceVariableArray)devData.Variables["LinTabX"],
                                                                 (InstanceVariableArray)devData.Variables["LinTabY"], dictionary);

                        // The table is written only if the function reports a need for the current
                        // change counters.
                        if (lintab.DownloadRequired(changeCounters))
                        {
                            state = States.waitingLinTable;
                        }
                        else
                        {
                            state = States.linAssistDocu;
                        }
                        break;
                    case States.waitingLinTable:
                        // Progress comes from the table function's own progress value.
                        progress = progressData.GetProgressInfo((int)state, lintab.Progress, jobType);
                        lintab.DoJob();

                        if (lintab.CommFunctionState == JobStates.done)
                        {
                            if (lintab.Success)
                            {
                                state = States.linAssistDocu;
                            }
                            else
                            {
                                // A failed table write ends the job before any later step.
                                lastError = lintab.ErrorMessage;
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.linAssistDocu:

                        // The docu sub-job gets its own request, whose SpecificData "download"
                        // selects the download direction.
                        req = new JobRequestData();
                        req.JobType = JobTypes.linearizationDocu;
                        req.SpecificData = "download";
                        linAssistDocu = new CommJobLinearizationDocu(req, commServer, devData, parList, transactionsList, context, dictionary);
                        if (linAssistDocu.DownloadRequired(changeCounters))
                            state = States.waitingLinAssistDocu;
                        else
                            state = States.falseSignalSuppression;

                        break;
                    case States.waitingLinAssistDocu:
                        linAssistDocu.DoJob();
                        // A failed docu download is only written to the debug output; the flow
                        // continues either way.
                        if (linAssistDocu.JobState == JobStates.done)
                        {
                            if (!linAssistDocu.Success)
                            {
                                Debug.WriteLine("LinAssistDocu Failure");
                            }
                            state = States.falseSignalSuppression;
                        }
                        break;
                    case States.falseSignalSuppression:
                        // Flex devices skip false signal suppression and go on to the false echo
                        // blob.
                        if (P3Functions.IsFlex(context.DeviceTypeId))
                        {
                            state = States.falseEchoBlob;
                            break;
                        }

                        // The false signal curve is sent only if its variable is marked
                        // validModified in devData.
                        if (devData.Variables["FalseSignal"].Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                        {
                            requestfSCurve = new RequestEchoCurvesP3();
                            requestfSCurve.FalseEchosDownload = true;
                            requestfSCurve.FalseSignal = true;
                            // The sub-job is told not to reload the curve itself; a reload only
                            // follows if the false echo blob is downloaded.
                            requestfSCurve.ReloadFalseSignalAfterDownload = false;
                            JobRequestData newInitData = new JobRequestData();
                            newInitData.JobType = JobTypes.falseSignal;
                            newInitData.SpecificData = requestfSCurve.SerializeXml();
                            downloadFalseSignalP3 = new CommJobFalseSignalP3(newInitData, commServer, devData, context,
                                                                        parList, transactionsList, dictionary);
                            state = States.waitFalseSignalSuppression;
                        }
                        else
                            state = States.falseEchoBlob;

                        break;

                    case States.waitFalseSignalSuppression:
                        downloadFalseSignalP3.DoJob();
                        if (downloadFalseSignalP3.JobState == JobStates.done)
                        {
                            // A failed false-signal download ends the job.
                            Success = downloadFalseSignalP3.Success;
                            if (!Success)
                            {
                                lastError = downloadFalseSignalP3.GetLastError();
                                state = States.doneError;
                            }
                            else
                            {
                                state = States.falseEchoBlob;
                            }
                        }
                        break;

                    case States.falseEchoBlob:

                        f = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                        arg = new DtmMethodArgument(devData, context, dictionary);

                        // The blob step runs only if the device function reports false echo curve
                        // storage; otherwise it goes straight to the post-download parameters.
                        if (f.FalseEchoCurveStorageAvailable(arg))
                        {
                            RequestEchoCurvesP3 request = new RequestEchoCurvesP3();
                            request.FalseSignalDownload = true;

                            JobRequestData newInitData = new JobRequestData();
                            newInitData.JobType = JobTypes.falseSignalCurveBlob;
                            newInitData.SpecificData = request.SerializeXml();

                            falseEchoBlob = new CommJobFalseEchoBlobP3(newInitData, commServer, devData, parList, transactionsList, context, dictionary);
                            // If no blob download is needed for the current counters, the
                            // false-signal reload is skipped as well.
                            if (falseEchoBlob.DownloadRequired(changeCounters))
                            {
                                state = States.waitFalseEchoBlob;
                            }
                            else
                            {
                                state = States.postDownloadSpecialParameters;
                            }
                        }
                        else
                            state = States.postDownloadSpecialParameters;

                        break;

                    case States.waitFalseEchoBlob:
                        // Fixed at 0.5 of the band, because the blob job's own progress is not
                        // used.
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                        falseEchoBlob.DoJob();
                        // Once the blob job is done, it is followed by a false-signal reload
                        // whether it succeeded or not; a failure is only logged and does not end
                        // the job.
                        if (falseEchoBlob.JobState == JobStates.done)
                        {
                            state = States.reloadFalseSignal;

                            string errInfo = falseEchoBlob.GetLastError();
                            if (errInfo != "")
                                errorLogger.Add(errInfo);
                        }
                        break;

                    case States.reloadFalseSignal:
                        // Reads the false signal back from the device after the blob download, so
                        // devData holds the curve the device now has.
                        requestfSCurve = new RequestEchoCurvesP3();
                        requestfSCurve.FalseSignalUpload = true;

                        req = new JobRequestData();
                        req.JobType = JobTypes.falseSignal;
                        req.SpecificData = requestfSCurve.SerializeXml();
                        loadFalseSignalP3 = new CommJobEchoP3(req, commServer, devData, context, 
                                                            parList, transactionsList, dictionary);
                        state = States.waitingReloadFalseSignal;
                        break;

                    case States.waitingReloadFalseSignal:
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                        loadFalseSignalP3.DoJob();
                        // The outcome of the reload is not checked; the flow moves on once it is
                        // done.
                        if (loadFalseSignalP3.JobState == JobStates.done)
                        {
                            state = States.postDownloadSpecialParameters;
                        }
                        break;

                    case States.postDownloadSpecialParameters:

                        // Built fresh so its DownloadRequired answer reflects the counters loaded
                        // at the start.
                        specialPostDownloads = new SpecialCommFunctionPostDownloadP3(commServer, context, SpecialCommFunctions.CommFunctionOperations.download,
                                                                            devData);

                        if (specialPostDownloads.DownloadRequired(changeCounters))
                        {
                            state = States.waitPostDownloadSpecialParameters;
                        }
                        else
                        {
                            // After the post-download parameters the flow goes to
                            // reloadSpecificParameters and then to changeDeviceAddress, which is
                            // not the declaration order of the enum.
                            state = States.reloadSpecificParameters;
                        }
                        break;

                    case States.waitPostDownloadSpecialParameters:

                        specialPostDownloads.DoJob();

                        if (specialPostDownloads.CommFunctionState == JobStates.done)
                        {
                            // A failed post-download write ends the job.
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
                        specialReload = new SpecialCommFunctionReloadP3(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, devData);

                        // Unlike the other steps, this check does not take the change counters.
                        if (specialReload.UploadRequired())
                            state = States.waitReloadSpecificParameters;
                        else
                            state = States.changeDeviceAddress;

                        break;

                    case States.waitReloadSpecificParameters:
                        specialReload.DoJob();
                        if (specialReload.CommFunctionState == JobStates.done)
                        {
                            Success = specialReload.Success;
                            // A failed specific reload ends the job, so the device address step is
                            // skipped.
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

                        // The device type id gives the bus type used to choose the address change.
                        ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                        f = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        // PROFIBUS devices always reach the address change. HART devices only
                        // reach it when the HartVisible function returns true; all others go
                        // straight to the reload.
                        if (subId.BusType == ZalvarenSubDeviceId.BusTypes.pb ||
                            (subId.IsHartDevice() && f.HartVisible(new DtmMethodArgument(devData, context, dictionary))))
                        {
                            f = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                            JobRequestData initData = new JobRequestData();
                            // The address change blocks the GUI and sends no FDT progress of its
                            // own.
                            initData.BlockingGui = true;
                            initData.SendFdtOnProgress = false;
                            initData.JobType = JobTypes.changeDeviceAddress;
                            initData.GuiId = "unknown";
                            XmlDocument document = new XmlDocument();
                            // The sub-job takes its parameters as XML attributes, for example
                            // `<ChangeDeviceAddress subJob="changeAddress" bustype="PB_DPV1"
                            // address="..." />` filled from PA_PB_DeviceAddress_Data. HART adds
                            // loopCurrentMode.
                            document.LoadXml("<ChangeDeviceAddress subJob=\"changeAddress\" />");
                            if (subId.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                            {
                                document.DocumentElement.SetAttribute("bustype", "PB_DPV1");
                                // The address variable must exist in devData; its ValueStr is read
                                // directly.
                                document.DocumentElement.SetAttribute("address", devData.GetVariable("PA_PB_DeviceAddress_Data").ValueStr);
                            }
                            else if (subId.IsHartDevice())
                            {
                                document.DocumentElement.SetAttribute("bustype", "HART");
                                document.DocumentElement.SetAttribute("address", devData.GetVariable("HartAddress").ValueStr);
                                document.DocumentElement.SetAttribute("loopCurrentMode", devData.GetVariable("LoopCurrentMode").ValueStr);
                            }
                            initData.SpecificData = document.OuterXml;
                            changeAddressP3 = new CommJobChangeDeviceAddressP3(initData, commServer, devData,
                                                                                parList, transactionsList, context, dictionary);
                            // If the sub-job finds that nothing needs to change, the address step
                            // is skipped.
                            if (changeAddressP3.UpDnloadRequired())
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
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);

                        changeAddressP3.DoJob();
                        if (changeAddressP3.JobState == JobStates.done)
                        {
                            // A failed address change is only logged; the reload runs either way
                            // and the job can still succeed.
                            if (changeAddressP3.Success)
                            {
                                state = States.reload;
                            }
                            else
                            {
                                string errInfo = changeAddressP3.GetLastError();
                                if (errInfo != "")
                                    errorLogger.Add(errInfo);
                                state = States.reload;
                            }
                        }
                        break;

                    case States.reload:

                        // Both checksum variables are set back to defaultData, so they are no
                        // longer treated as valid device values; a variable that does not exist is
                        // skipped.
                        if (devData.GetVariable("ParameterModificationCurrentChecksum_Crc32Value") != null)
                            devData.GetVariable("ParameterModificationCurrentChecksum_Crc32Value").Status
                                        = InstanceVariables.InstanceDataStatusTypes.defaultData;

                        if (devData.GetVariable("ParameterModificationChecksumLastLock_Crc32Value") != null)
                            devData.GetVariable("ParameterModificationChecksumLastLock_Crc32Value").Status
                                        = InstanceVariables.InstanceDataStatusTypes.defaultData;


                        P3Functions fH = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                        // When burst mode is available, the update times of burst messages 0, 1
                        // and 2 are reset to defaultData in the same way.
                        if (fH.IsHartBurstmodeAvailable(new DtmMethodArgument(devData, context, dictionary)))
                        {
                            for (int ii = 0; ii <= 2; ii++)
                            {
                                if (devData.GetVariable(string.Format("HartBurstModeControl_Msg{0}_UpdateTime_ms", ii)) != null)
                                    devData.GetVariable(string.Format("HartBurstModeControl_Msg{0}_UpdateTime_ms", ii)).Status
                                                = InstanceVariables.InstanceDataStatusTypes.defaultData;
                            }
                        }

                        // Writes each applicable predicted counter value into devData and marks it
                        // validModified. For example, a counter read as 7 that had two changed
                        // items now holds 9. A counter variable must exist whenever its prediction
                        // is applicable.
                        for (int ii = 0; ii < changeCounters.Count; ii++)
                        {
                            ChangeCounter cntr = (ChangeCounter)changeCounters[ii];
                            if (cntr.PredictionForDownloadApplicable)
                            {
                                devData.GetVariable(cntr.Name).ValueLong = cntr.ExpectedAfterDownload;
                                devData.GetVariable(cntr.Name).Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                            }
                        }

                        DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                        // Post-write actions run once each, in order of first appearance, after
                        // all device writes are done and before the reload starts.
                        for (int ii = 0; ii < postWriteActions.Count; ii++)
                        {
                            functions.InvokeFunction((string)postWriteActions[ii], new DtmMethodArgument(devData, context, dictionary), null);
                        }

                        JobRequestData uploadData = new JobRequestData();
                        // Both branches request uploadGuiNonSync. Only the non-synchronized branch
                        // passes the page parameter list as SpecificData.
                        if (synchronizedMode)
                        {
                            uploadData.JobType = JobTypes.uploadGuiNonSync;
                        }
                        else
                        {
                            uploadData.JobType = JobTypes.uploadGuiNonSync;
                            uploadData.SpecificData = pageParameterList;
                        }
                        // The factory builds the reload job; synchronizedMode is also passed to it
                        // directly.
                        reloadJob = CommJobFactoryP3.Upload(uploadData, commServer, devData, parList, transactionsList, context, dictionary, synchronizedMode);
                        state = States.waitingReload;
                        break;

                    case States.waitingReloadChangeCounter:

                        changeCounterLoader.DoJob();
                        if (changeCounterLoader.CommFunctionState == JobStates.done)
                        {
                            P3Functions fLoaded = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                            if (changeCounterLoader.Success)
                            {
                                changeCounterLoader.SetModificationDate(devData);

                                CommJobUploadP3.SetStateForUnknownParameter(devData, parList, changeCounterLoader.ChangeCounterList);

                            }
                            state = States.doneOk;
                        }
                        break;

                    case States.waitingReload:
                        // The reload job reports 0–100, which is scaled to a 0–1 fraction of the
                        // last progress band.
                        progress = progressData.GetProgressInfo((int)state, reloadJob.Progress.Percent / 100.0, jobType);
                        reloadJob.DoJob();                        
                        if (reloadJob.JobState == JobStates.done)
                        {
                            Success = reloadJob.Success;
                            if (!Success)
                            {
                                lastError = reloadJob.GetLastError();
                                state = States.doneError;
                            }
                            else
                            {
                                state = States.doneOk;
                                // On success the job's variables become those of the reload, so
                                // GetVariables then returns device-fresh data.
                                devData = reloadJob.GetVariables();
                            }
                        }
                        break;

                    case States.doneOk:
                        // Reached one call after the last step; only here does the base loop see
                        // jobDone.
                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = true;
                        jobDone = true;
                        break;

                    case States.doneError:
                        // doneError is entered on any failure or cancel; lastError holds the
                        // reason set by the step that failed.
                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = false;
                        jobDone = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Fills the service result. On success it returns a CsrUpDownload with the device name;
        /// otherwise it returns the comm status and lastError. A failure before the standard
        /// parameters reports status "0".
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // Both conditions are needed: a partial download (status 1) reports as an error here,
            // even though the job itself may have succeeded.
            if (commStatus == 0 && Success)
            {
                CsrUpDownload data = new CsrUpDownload();
                data.DeviceName = deviceName;
                res.SpecificData = data;
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        /// <summary>
        /// Cancels a running linearization-table transfer and releases the standard-parameter
        /// packet; sub-jobs other than these two are not touched here.
        /// </summary>
        public override void Release()
        {
            // abort any operation running
            if (lintab != null)
            {
                lintab.Cancel();
            }
            // release any device communication
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// Builds the standard-parameter download list from devData. A variable is considered only
        /// if it has a parameter that is not read-only and whose transaction is a VvoG3Transaction
        /// used by the DTM and not a command. Two rules can select it: a change-counter mismatch or
        /// a modified value. After that, several vetoes can clear the choice. Selected parameters
        /// sharing a transaction are merged into one item, and the result is sorted.
        /// </summary>
        protected ArrayList getDownloadItemList()
        {
            ArrayList res = new ArrayList();
            int commIndex = 0;
            foreach (InstanceVariable var in devData.Variables)
            {
                // Variables with no parameter of the same name are skipped.
                Parameter param = parList.Items.GetItemByName(var.ID);
                if (param != null)
                {
                    // ReadOnly is evaluated against the current context and device data, so it can
                    // differ from one device state to another.
                    if (!(bool)param.GetPropertyValue("ReadOnly", context, devData, dictionary, "", 0, false))
                    {
                        Transaction trans = transactionsList.Items.GetItemByName(param.TransactionName);

                        ElementPropertyConst excep = param.PropertyList.GetItemByName("DownloadException") as ElementPropertyConst;
                        if (excep != null)
                        {
                            // DownloadException "3" writes the parameter through the transaction
                            // named by WriteTransactionName instead of its own; if that property
                            // is missing, its own transaction is kept.
                            if (excep.ConstValue == "3")
                            {
                                ElementPropertyConst writeTransaction = param.PropertyList.GetItemByName("WriteTransactionName") as ElementPropertyConst;
                                if (writeTransaction != null)
                                {
                                    trans = transactionsList.Items.GetItemByName(writeTransaction.ConstValue);
                                }
                            }
                        }

                        if (trans != null && trans is VvoG3Transaction && trans.UsedByDtm && !trans.IsCommand)
                        {
                            bool download = false;
                            string paramClass = (string)param.GetPropertyValue("ParameterClass", "");
                            string changeCounterGrp = (string)param.GetPropertyValue("ChangeCounterGroup", "");

                            // A counter group whose device value is not equal to its expected
                            // value selects every parameter of that group, unless only changed
                            // parameters are to be downloaded.
                            if (changeCounterGrp != "" && !downloadOnlyChangedParameter)
                            {
                                int index = changeCounters.IndexOf(new ChangeCounter(changeCounterGrp));
                                if (index >= 0)
                                {
                                    if (!((ChangeCounter)changeCounters[index]).IsEqual())
                                    {
                                        download = true;
                                    }
                                }
                            }

                            // A parameter edited in the user interface (Modified == 1) or marked
                            // validModified is always selected at this point.
                            if (var.Modified == 1 || var.Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                            {
                                download = true;
                            }

                            // The checks from here on can only clear download, so each of them
                            // overrides both selection rules above.
                            if (excep != null)
                            {
                                // DownloadException "1" excludes the parameter from the download
                                // entirely.
                                if (excep.ConstValue == "1") 
                                    download = false;
                            }

                            ElementPropertyConst dynamic = param.PropertyList.GetItemByName("Dynamic") as ElementPropertyConst;
                            if (dynamic != null)
                            {
                                if (dynamic.ConstValue == "1") 
                                    download = false;
                            }

                            // Parameters that do not match the connected device's firmware version
                            // are not written.
                            if(!param.CheckVersion(context.OnlineInfo.FirmwareVersion))
                                download = false;
                            

                            // Default data is never sent for parameters whose ParameterClass is
                            // not "K"; class "K" parameters may still be sent with default values.
                            if ((string)param.GetPropertyValue("ParameterClass", "") != "K"  &&
                                 var.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
                            {
                                download = false;
                            }

                            // NoDownloadOfDefaultData excludes default data even for class "K"
                            // parameters.
                            if ((bool)param.GetPropertyValue("NoDownloadOfDefaultData", false))
                            {
                                Debug.WriteLine("NoDownloadOfDefaultData=TRUE " + var.Status.ToString());
                                if (var.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
                                    download = false;
                            }

                            VvoG3Transaction vT = trans as VvoG3Transaction;
                            // Transactions with index 999 are never written.
                            if (vT.Index == 999)
                                download = false;

                            if (download)
                            {
                                Debug.Assert(vT != null, "Wrong Transaction for:" + param.Name);
                                // A selected parameter joins an existing item for the same
                                // transaction, unless that transaction must be sent separately, in
                                // which case each parameter gets its own item.
                                upDownloadItemP3 item = upDownloadItemP3.FindUiItem(vT, res);
                                if (item == null || vT.CommunicateSeparately)
                                {
                                    // The commIndex given here is provisional; standardParameter
                                    // renumbers the items after sorting.
                                    item = new upDownloadItemP3(commIndex, vT, null, context.OnlineInfo.Vvo3ParameterVersion, param.Name, vT.CommunicateSeparately);
                                    item.Order = (int)param.GetPropertyValue("DownloadOrder", 0);
                                    res.Add(item);
                                    commIndex++;

                                    if (excep != null)
                                    {
                                        // Only the parameter that creates an item sets its
                                        // DownloadException; parameters merged into it later do
                                        // not change it.
                                        item.DownloadException = excep.ConstValue;
                                    }
                                }
                                string pwAction = (string)param.GetPropertyValue("PostWriteAction", "");
                                if (pwAction != "")
                                {
                                    // Duplicate action names from several parameters lead to a
                                    // single call.
                                    if (!postWriteActions.Contains(pwAction))
                                    {
                                        postWriteActions.Add(pwAction);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The sort uses the items' own comparison, which is why CommIndex is only assigned
            // after this call.
            res.Sort();
            return res;
        }

        /// <summary>
        /// Returns devData, which after a successful reload is the reload job's variable set.
        /// </summary>
        public override InstanceVariables GetVariables()
        {
            return devData;
        }

        /// <summary>
        /// Always reports a change, so callers take over the variables after every download.
        /// </summary>
        public override bool VariablesChanged
        {
            get { return true; }
        }
    }
}
