/*
 * Uploads a PULSFAP3 device's data into the instance variables through a state machine that doJob
 * advances one state per poll, from notStarted to doneOK or doneError. It first loads change
 * counters, then unit parameters and the standard parameter list. It then loads the linearization
 * table, the false signal curve, the false echo blob and min/max values, skipping optional steps
 * when counters, page filters or request flags say they are not needed. The shared changeCounters
 * list decides what is skipped and is written back into devData at the end, together with
 * post-read actions, the serial number check and key storage protection states.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime {
    /// <summary>
    /// Upload for the device PULSFAP3.
    /// Uploads parameters, linearization table, false signal curves and min/max values.
    /// </summary>
    public class CommJobUploadPulsFaP3 : CommJobUploadP3 {
        /// <summary>
        /// Current step of the upload state machine; each doJob call runs the case for this value
        /// and usually sets the next one.
        /// </summary>
        private States state;

        /// <summary>
        /// Constructor</summary>
        /// <param name="initData">
        /// Parameters for the job.</param>
        /// <param name="commServer">Communication server object.</param>
        /// <param name="devData">Instance variables.</param>
        /// <param name="parList">Device parameter definition list.</param>
        /// <param name="transactionsList">Device transaction definition list.</param>
        /// <param name="context">DTM context, informs about environment.</param>
        /// <param name="dictionary">Dictionary for language selection.</param>
        public CommJobUploadPulsFaP3(JobRequestData initData, NetCommWrapper commServer,
            InstanceVariables devData, Parameters parList,
            Transactions transactionsList, DtmContext context, Text.TextProvider dictionary)
            : base(initData, commServer, devData, parList, transactionsList, context, dictionary) {
            // Starts in notStarted with empty counter, item and post-read lists, so the doneOK
            // loops have valid collections even if no counters were loaded.
            jobType = JobTypes.uploadGui;
            state = States.notStarted;
            deviceName = "";
            changeCounters = new DtmLibrary.ChangeCounterArrayList();
            items = new System.Collections.ArrayList();
            postReadActions = new System.Collections.ArrayList();

            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            ac = null;            // Communication object for linearization tables.
            addElectronics = null;   // CommFunction for additional electronic properties.


            // Flags come from plain substring matches on SpecificData; for example "<x
            // LoadMinMaxValues/>" sets loadMinMaxValues but leaves loadComparisonCurve at its
            // default.
            if (initData.SpecificData != null) {
                if (initData.SpecificData.IndexOf("LoadComparisonCurve") >= 0) {
                    loadComparisonCurve = true;
                }
                // Set whenever any SpecificData is given, which later forces the false echo blob
                // upload regardless of change counters.
                loadFalseSignalCurveBlob = true;
                if (initData.SpecificData.IndexOf("LoadMinMaxValues") >= 0) {
                    loadMinMaxValues = true;
                }
            }
        }


        /// <summary>
        /// Polling for job done.
        /// State-machine. Checks answers and requests the next message from the device.</summary>
        protected override void doJob() {
            // Checked before the switch, so a release request cancels the upload at any state on
            // the next poll and reports "Canceled".
            if (releaseRequest) {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }
            switch (state) {
                case States.notStarted:
                    Success = true;
                    // A fresh list per run, so actions queued during an earlier run are not
                    // invoked again at doneOK.
                    postReadActions = new System.Collections.ArrayList();
                    // Setup progress info.
                    progressData.StartPerc = 10;
                    // Each step is keyed by the int value of its waiting state; the standard
                    // parameter step carries the largest weight, 60 of the 105 listed.
                    progressData.AddStep((int)States.waitingBaseData, 5, dictionary.Text("103") + ".");
                    progressData.AddStep((int)States.waitingReferencedParameters, 10, dictionary.Text("103") + "..");
                    progressData.AddStep((int)States.waitingStandardParameter, 60, dictionary.Text("103") + "...");
                    progressData.AddStep((int)States.waitingLinTable, 10, dictionary.Text("103") + " " + dictionary.Text("4204"));
                    progressData.AddStep((int)States.waitingFalseSignal, 20, dictionary.Text("103") + " " + dictionary.Text("178"));
		    // Reset current serial number cache, because the device data will be overwritten
		    DtmMethodsBase.PrepareForChangedSerialnumber(devData, context.OnlineInfo.SerialNumber, context);
                    // Captured before CopyDataFromIdentInfo rewrites the identity data, so
                    // PostReadCheckSerialNumber at doneOK can compare old and new serial numbers.
                    serialNumberOld = devData.GetVariable("Serialnumber").ValueStr;
                    // Define what SerialnumberDevice and ValueStr of current short address is going to be.
                    CopyDataFromIdentInfo(devData, context);
                    // The loader is only created here; its transfer runs in waitingBaseData
                    // through repeated DoJob calls.
                    changeCounterLoader = new DtmLibrary.SpecialCommFunctionChangeCounterP3(commServer, context, DtmLibrary.SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
                    state = States.waitingBaseData;
                    break;
                case States.waitingBaseData:
                    // Progress is computed before DoJob, so the reported value lags the loader by
                    // one poll.
                    progress = progressData.GetProgressInfo((int)state, changeCounterLoader.Progress, jobType);
                    changeCounterLoader.DoJob();
                    if (changeCounterLoader.CommFunctionState == JobStates.done) {
                        if (changeCounterLoader.Success) {
                            changeCounters = changeCounterLoader.ChangeCounterList;
                            if (nonSyncMode) { // Set everything to unknown
                                SetStateForUnknownParameter(devData, parList, changeCounters);
                                changeCounterLoader.SetModificationDate(devData);
                            }
                            else {  // really sync
                                // Compares device counters against stored ones before the global
                                // counter is updated; swapping these two calls would compare
                                // against the already updated value.
                                checkChangeCounterAfterDownload();
                                changeCounterLoader.SetGlobalChangeCounter(devData);
                            }
                            state = States.referencedParameters;
                        }
                        else {
                            // Error text is "E", the numeric comm status, a newline and the loader
                            // message; status 5 gives "E5" on the first line.
                            lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
                            state = States.doneError;
                        }
                    }
                    break;
                case States.referencedParameters:
                    // In non-sync mode counters are not trusted, so the unit block is read only
                    // when the physical value unit has not been fully loaded yet.
                    if (nonSyncMode) {
                        if (devData.GetVariable("DeviceUnits_PhysicalValueUnit").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded) {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameterG3(1, DtmLibrary.P3Functions.Vvo3IndexNo(DtmLibrary.P3Functions.Vvo3Struct.eeMemory, context.DeviceTypeId));
                            state = States.waitingReferencedParameters;
                        }
                        else {
                            state = States.standardParameter;
                        }
                        break;
                    }
                    DtmLibrary.ChangeCounter cc = changeCounters.GetItem("ChangeCounterCustomerParameter");
                    // The unit read is skipped only when the customer parameter counter matches
                    // and both unit variables are fully loaded; either mismatch triggers the read.
                    if (cc.IsEqual() && devData.GetVariable("DeviceUnits_PhysicalValueUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded && devData.GetVariable("DeviceUnits_TemperatureUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) {
                        state = States.standardParameter;
                    }
                    else {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameterG3(1, DtmLibrary.P3Functions.Vvo3IndexNo(DtmLibrary.P3Functions.Vvo3Struct.eeMemory, context.DeviceTypeId));
                        state = States.waitingReferencedParameters;
                    }
                    break;
                case States.waitingReferencedParameters:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    // PollAsync returns true once the packet has finished; until then the state
                    // stays and only progress is updated.
                    if (comm.PollAsync()) {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK) {
                            CommPacket.VvoStructElement[] ds = new CommPacket.VvoStructElement[2];
                            ds[0] = new CommPacket.VvoStructElement("unitPhys", "UWORD");
                            ds[1] = new CommPacket.VvoStructElement("unitTemp", "UWORD");
                            // The two UWORD elements must stay in this order, physical unit then
                            // temperature unit, because they are read sequentially from
                            // communication index 1.
                            comm.GetDataStructG3(1, ref ds, false);
                            bool forceTableUploadApp = false;

                            // For example a stored physical unit of 1 against a device value of 2
                            // sets the flag, and then every change counter gets CounterInstance
                            // -1.
                            forceTableUploadApp = !(devData.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt == ds[0].GetDataUInt16);
                            forceTableUploadApp |= !(devData.GetVariable("DeviceUnits_TemperatureUnit").ValueInt == ds[1].GetDataUInt16);
                            if (forceTableUploadApp) {
                                for (int i = 0; i < changeCounters.Count; i++) {
                                    DtmLibrary.ChangeCounter c = changeCounters[i] as DtmLibrary.ChangeCounter;
                                    // Altering every counter instance here influences the later
                                    // UploadRequired checks for the table, false signal and blob
                                    // steps, which all receive changeCounters.
                                    c.CounterInstance = -1;
                                }
                            }
                            state = States.standardParameter;
                        }
                        else {
                            lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                            state = States.doneError;
                        }
                    }
                    break;
                case States.standardParameter:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // The item list is rebuilt on each entry, so a retry from
                    // waitingStandardParameter sends a freshly built packet.
                    items = getUploadItemList();
                    for (int i = 0; i < items.Count; i++) {
                        upDownloadItemP3 item = items[i] as upDownloadItemP3;
                        ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoG3Transaction tra = item.LinkedTransaction;
                        // Items with SubIndex 0 request the whole transaction index; any other
                        // value, such as 3, adds that sub-index as a third argument.
                        if (item.SubIndex == 0)
                            comm.AddParameterG3(item.CommIndex, tra.Index);
                        else
                            comm.AddParameterG3(item.CommIndex, tra.Index, item.SubIndex);
                    }
                    state = States.waitingStandardParameter;
                    break;
                case States.waitingStandardParameter:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync()) {
                        commStatus = comm.GetCommStatus();
                        // A device-side error code still counts as a completed read, so every
                        // item's SetVariables runs and the job continues to the table step.
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK || commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode) {
                            for (int i = 0; i < items.Count; i++) {
                                upDownloadItemP3 item = items[i] as upDownloadItemP3;
                                item.SetVariables(comm, devData, context, dictionary, parList, false);
                            }
                            state = States.linTable;
                        }
                        else {
                            lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                            // When the retry manager allows another attempt, the state goes back
                            // to standardParameter, which builds and sends a new packet.
                            if (retryManager.RetryCheck(comm))
                                state = States.standardParameter;
                            else
                                state = States.doneError;
                        }
                    }
                    break;
                case States.linTable:
                    // The table object is built on every pass through this state, even when no
                    // upload follows, because UploadRequired is asked on it.
                    ac = new DtmLibrary.SpecialCommFunctionLintableP3(commServer, context, DtmLibrary.SpecialCommFunctions.CommFunctionOperations.upload,
                        128, // Communicationindex
                        devData.Variables["LinTabX"] as InstanceVariableArray,
                        devData.Variables["LinTabY"] as InstanceVariableArray,
                        dictionary);
                    // Decided from the change counters and the page parameter list; when not
                    // needed the table step is skipped entirely.
                    if (ac.UploadRequired(changeCounters, pageParameterList))
                        state = States.waitingLinTable;
                    else
                        state = States.falseSignal;
                    break;
                case States.waitingLinTable:
                    progress = progressData.GetProgressInfo((int)state, ac.Progress, jobType);
                    ac.DoJob();
                    if (ac.CommFunctionState == JobStates.done) {
                        if (ac.Success) {
                            // The instance arrays are replaced by the tables that the
                            // communication object uploaded, not filled in place.
                            devData.Variables["LinTabX"] = ac.GetTableX();
                            devData.Variables["LinTabY"] = ac.GetTableY();
                            state = States.falseSignal;
                        }
                        else {
                            lastError = ac.ErrorMessage;
                            state = States.doneError;
                        }
                    }
                    break;
                case States.falseSignal:
                    requestfSCurve = new DtmLibrary.RequestEchoCurvesP3();
                    requestfSCurve.FalseSignalUpload = true;
                    JobRequestData jobinit = new JobRequestData();
                    jobinit = new JobRequestData();
                    jobinit.JobType = JobTypes.falseSignal;
                    jobinit.SpecificData = requestfSCurve.SerializeXml();
                    // Only device descriptions that define a FalseSignal variable get a false
                    // signal job; otherwise the step is skipped.
                    if (devData.GetVariable("FalseSignal") != null) {
                        loadFalseSignalP3 = new CommJobEchoP3(jobinit, commServer, devData, context, parList, transactionsList, dictionary);
                        // Upload if the counters changed or it was changed offline, and only if
                        // there is no page filter or the page lists FalseSignal.
                        if ((loadFalseSignalP3.UploadRequired(changeCounters) || devData.GetVariable("FalseSignal").Status == InstanceVariables.InstanceDataStatusTypes.validModified) && (pageParameterList == null || pageParameterList.Contains("FalseSignal")))
                            state = States.waitingFalseSignal;
                        else
                            state = States.falseSignalCurveBlob;                        
                    }
                    else
                        state = States.falseSignalCurveBlob;
                    break;
                case States.waitingFalseSignal:
                    // A fixed sub-progress of 0.5 is reported while the nested job runs, because
                    // its own progress is not queried here.
                    progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                    loadFalseSignalP3.DoJob();
                    // Only completion is checked; the nested job's success is not examined, so the
                    // upload continues either way.
                    if (loadFalseSignalP3.JobState == JobStates.done)
                        state = States.falseSignalCurveBlob;
                    break;
                case States.falseSignalCurveBlob:
                    // The cast requires the namespace's functions object to be a P3Functions,
                    // otherwise it throws InvalidCastException.
                    DtmLibrary.P3Functions functions = (DtmLibrary.P3Functions)(DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace));
                    DtmLibrary.DtmMethodArgument arg = new DtmLibrary.DtmMethodArgument(devData, context, dictionary);
                    if (functions.FalseEchoCurveStorageAvailable(arg)) {
                        DtmLibrary.RequestEchoCurvesP3 ifSpecificData = new DtmLibrary.RequestEchoCurvesP3();
                        ifSpecificData.FalseSignalUpload = true;
                        JobRequestData init = new JobRequestData();
                        init.JobType = JobTypes.falseSignalCurveBlob;
                        init.SpecificData = ifSpecificData.SerializeXml();
                        loadFalseEchoBlob = new CommJobFalseEchoBlobP3(init, commServer, devData, parList, transactionsList, context, dictionary);
                        // With loadFalseSignalCurveBlob set by the constructor, the blob is
                        // uploaded whenever storage is available, whatever the counters say.
                        if (loadFalseEchoBlob.UploadRequired(changeCounters) || loadFalseSignalCurveBlob)
                            state = States.waitingFalseSignalCurveBlob;
                        else
                            state = States.minMaxValues;
                    }
                    else
                        state = States.minMaxValues;
                    break;
                case States.waitingFalseSignalCurveBlob:
                    progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                    loadFalseEchoBlob.DoJob();
                    if (loadFalseEchoBlob.JobState == JobStates.done) {
                        state = States.minMaxValues;
                        string err = loadFalseEchoBlob.GetLastError();
                        // A blob error is only logged; it does not move the job to doneError.
                        if (err != "")
                            errorLogger.Add(err);
                    }
                    break;
                case States.minMaxValues:
                    JobRequestData jobinitMinMax = new JobRequestData();
                    jobinitMinMax.JobType = JobTypes.uploadMinMaxP3;
                    // The min/max job gets a fixed empty request element as its specific data.
                    jobinitMinMax.SpecificData = "<uploadMinMaxP3/>";
                    if (loadMinMaxValues) {
                        this.uploadMinMax = new CommJobUploadMinMaxP3(jobinitMinMax, commServer, devData, parList, transactionsList, context, dictionary);
                        state = States.waitMinMaxValues;
                    }
                    else
                        state = States.doneOK;
                    break;
                case States.waitMinMaxValues:
                    progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                    uploadMinMax.DoJob();
                    if (uploadMinMax.JobState == JobStates.done) {

                        // Both outcomes continue to doneOK, which sets Success to true again after
                        // its final steps.
                        Success = uploadMinMax.Success;
                        if (!Success) {
                            state = States.doneOK;
                        }
                        else
                            state = States.doneOK;
                    }
                    break;
                case States.doneOK:
                    DtmLibrary.DtmMethodsBase functions2 = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    DtmLibrary.DtmMethodArgument arg2 = new DtmLibrary.DtmMethodArgument(devData, context, dictionary);
                    // Run post read actions.
                    for (int i = 0; i < postReadActions.Count; i++) {
                        // Each queued entry is a function name that is invoked with the same
                        // argument object built from devData, context and dictionary.
                        functions2.InvokeFunction((String)postReadActions[i], arg2, null);
                    }

                    // Runs after the post-read actions, so it sees the data those actions left
                    // behind.
                    functions2.PostReadCheckSerialNumber(serialNumberOld, arg2);

                    // Set counter for uploaded devices.
                    for (int i = 0; i < changeCounters.Count; i++) {
                        // Each counter's device value is stored in the instance variable named
                        // after the counter, so the next upload can compare against it.
                        DtmLibrary.ChangeCounter c = changeCounters[i] as DtmLibrary.ChangeCounter;
                        devData.GetVariable(c.Name).ValueLong = c.CounterDevice;
                        devData.GetVariable(c.Name).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;   // Needed, because manually uploaded parameters keep 'null' if they corespond to a changecounter.
                    }

                    // Protection states are derived from the freshly uploaded data and written to
                    // key storage under the client tools path.
                    KeyStorage ks = new KeyStorage(context.ToolsMyZalvarenClientPath);
                    ks.WriteProtectionState(functions2.GetKeyStorageProtectionStatesV2(arg2));

                    // Device uploaded
                    devData.ResetModified();
                    Success = true;
                    // Progress is forced to 100 on both the success and the error paths before
                    // jobDone is set.
                    progress = new ProgressInfo(jobType, "", 100, false);
                    jobDone = true;
                    break;
                case States.doneError:
                    Success = false;
                    progress = new ProgressInfo(jobType, "", 100, false);
                    jobDone = true;
                    break;
            }
        }

        /// <summary>
        /// Steps in the order the upload normally passes through them; each work state is followed
        /// by the waiting state that polls it, and the waiting values double as progress step keys.
        /// </summary>
        enum States {
            notStarted,
            waitingBaseData,      // read base data
            referencedParameters, // device units
            waitingReferencedParameters,
            standardParameter,    // upload other parameters
            waitingStandardParameter,
            linTable,             // read linearization tables
            waitingLinTable,
            falseSignal,
            waitingFalseSignal,
            falseSignalCurveBlob,
            waitingFalseSignalCurveBlob,
            minMaxValues,
            waitMinMaxValues,
            doneOK,
            doneError
        }
    }
}
