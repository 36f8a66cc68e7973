/*
 * Uploads parameters from a device into the instance variables as a polled state machine, where
 * each doJob call does one step and then returns. The order is fixed: change counters, then device
 * units, then the standard parameter list, then optional blocks for electronics, linearization
 * table, its documentation, false signal, false-echo blob, comparison curve and min/max values.
 * Each optional block is a helper job that is built in one state and driven through DoJob in the
 * matching waiting state until it reports done. The states share comm, items, changeCounters and
 * devData. The job ends in doneOK, which writes the counters back and clears modified marks, or in
 * doneError.
 */
using System;
using System.Collections;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Upload job that walks the States enum from notStarted to doneOK or doneError, setting
    /// jobDone when it finishes.
    /// </summary>
    public class CommJobUploadPulsP4 : CommJobUploadP3
    {
        /// <summary>
        /// Current step of the state machine; doJob reads it and sets the next step, so a step runs
        /// again on the next call until it changes state.
        /// </summary>
        private States state;
        /// <summary>
        /// Linearization documentation job, created in linAssistDocu and polled in
        /// waitingLinAssistDocu.
        /// </summary>
        private CommJobLinearizationDocu linAssistDocu;
        /// <summary>
        /// Request object reused for the linearization documentation job and then for the false
        /// signal job; each use replaces the previous one.
        /// </summary>
        private JobRequestData req;

        /// <summary>
        /// Steps in the order they run; most pairs are a start state that sends a request or builds
        /// a helper and a wait state that polls it. The waiting states are also the keys for the
        /// progress steps.
        /// </summary>
        private enum States
        {
            notStarted,

            waitingBaseData,
            referencedParameters,	// read VvoStruct 5 (DeviceUnits)
            waitingReferencedParameters,

            standardParameter,
            waitingStandardParameter,
            addElectronics,
            waitaddElectronics,

            linTable,
            waitingLinTable,

            linAssistDocu,
            waitingLinAssistDocu,

            falseSignal,
            waitingFalseSignal,
            falseSignalCurveBlob,
            waitingFalseSignalCurveBlob,

            comparisonCurve,
            waitComparisonCurve,

            minMaxValues,
            waitMinMaxValues,

            loadEventList,
            waitingLoadEventList,

            doneOK,
            doneError,
        }

        /// <summary>
        /// Marks the job as a GUI upload and reads the options from the request's SpecificData by
        /// substring search. "LoadComparisonCurve" and "LoadMinMaxValues" turn on those stages.
        /// loadFalseSignalCurveBlob is set whenever SpecificData is not null, whatever it contains.
        /// A null SpecificData leaves all three flags at their defaults.
        /// </summary>
        public CommJobUploadPulsP4(JobRequestData initData, NetCommWrapper commServer,
            InstanceVariables devData, Parameters parList, Transactions transactionsList,
            DtmContext context, TextProvider dictionary)
            : base(initData, commServer, devData, parList, transactionsList, context, dictionary)
        {
            jobType = JobTypes.uploadGui;
            state = States.notStarted;
            deviceName = "";
            changeCounters = new ChangeCounterArrayList();
            items = new ArrayList();

            #region Initialize job
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            this.ac = null;
            this.addElectronics = null;
            postReadActions = new ArrayList();
            // Plain IndexOf is used, so the option names can appear anywhere in the text;
            // "xLoadMinMaxValuesy" still counts.
            if (initData.SpecificData != null)
            {
                if (initData.SpecificData.IndexOf("LoadComparisonCurve") >= 0)
                {
                    loadComparisonCurve = true;
                }
                loadFalseSignalCurveBlob = true;
                if (initData.SpecificData.IndexOf("LoadMinMaxValues") >= 0)
                {
                    loadMinMaxValues = true;
                }

            }
            #endregion
        }

        /// <summary>
        /// Advances the state machine by one step. It is called repeatedly until jobDone is set.
        /// Communication states poll asynchronously and fall through to break while the reply is
        /// still pending.
        /// </summary>
        protected override void doJob()
        {
            // A release request is checked before any state work and ends the job at once as
            // failed with "Canceled". No doneError pass runs, so progress is not set to 100 here.
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }

            switch (state)
            {
                // Sets up the run: it resets postReadActions, registers progress steps for the
                // waiting states, prepares identity data and creates the change counter loader.
                case States.notStarted:
                    Success = true;
                    postReadActions = new ArrayList();

                    // Each step pairs a waiting state with a number and a label; the labels add
                    // dots or a subject text to the common text "103" so the phases read
                    // differently.
                    progressData.StartPerc = 10;
                    progressData.AddStep((int)States.waitingBaseData, 05, dictionary.Text("103") + ".");
                    progressData.AddStep((int)States.waitingReferencedParameters, 01, dictionary.Text("103") + "..");
                    progressData.AddStep((int)States.waitingStandardParameter, 50, dictionary.Text("103") + "...");
                    progressData.AddStep((int)States.waitingLinTable, 10, dictionary.Text("103") + " " + dictionary.Text("4204"));
                    progressData.AddStep((int)States.waitingFalseSignal, 10, dictionary.Text("103") + " " + dictionary.Text("178"));

                    // Keeps the serial number stored before the upload, so doneOK can compare it
                    // with the value read from the device.
                    DtmMethodsBase.PrepareForChangedSerialnumber(devData, context.OnlineInfo.SerialNumber, context);
                    serialNumberOld = devData.GetVariable("Serialnumber").ValueStr;
                    CopyDataFromIdentInfo(devData, context);

                    changeCounterLoader = new SpecialCommFunctionChangeCounterP3(
                        commServer, context, SpecialCommFunctions.CommFunctionOperations.upload,
                        devData, parList, transactionsList);
                    // An FDT3 UI upload skips the change counter read and the device unit check
                    // and goes straight to the parameter list, so changeCounters stays the empty
                    // list made in the constructor.
                    if (isFdt3UiUpload)
                    {
                        state = States.standardParameter;
                    }
                    else
                    {
                        state = States.waitingBaseData;
                    }

                    break;

                // Drives the change counter loader until it reports done; progress comes from the
                // loader's own progress value.
                case States.waitingBaseData:
                    progress = progressData.GetProgressInfo((int)state, (double)changeCounterLoader.Progress, jobType);
                    changeCounterLoader.DoJob();
                    if (changeCounterLoader.CommFunctionState == JobStates.done)
                    {
                        if (changeCounterLoader.Success)
                        {
                            changeCounters = changeCounterLoader.ChangeCounterList;
                            // In non-sync mode, parameters whose state is unknown are marked from
                            // the counters. Otherwise the counters are checked against the last
                            // download and the time difference to the device is also stored.
                            if (nonSyncMode)
                            {
                                SetStateForUnknownParameter(devData, parList, changeCounters);
                                changeCounterLoader.SetModificationDate(devData);
                            }
                            else
                            {
                                checkChangeCounterAfterDownload();
                                changeCounterLoader.SetModificationDate(devData);
                                changeCounterLoader.SetActualTimeDifference(devData);
                            }
                            state = States.referencedParameters;
                        }
                        else
                        {
                            // Error text is "E", the comm status, a newline and the loader's
                            // message; for example, status 5 gives "E5" on the first line.
                            lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" +
                                changeCounterLoader.ErrorMessage;
                            state = States.doneError;
                        }
                    }
                    break;

                // Decides whether the DeviceUnits structure must be read before the parameter
                // list.
                case States.referencedParameters:
                    // In non-sync mode only the physical value unit is checked; the read is
                    // skipped once that variable is fully loaded.
                    if (nonSyncMode)
                    {
                        if (devData.GetVariable("DeviceUnits_PhysicalValueUnit").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                        {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.DeviceUnits, context.DeviceTypeId));
                            state = States.waitingReferencedParameters;
                        }
                        else
                            state = States.standardParameter;
                    }
                    else
                    {
                        // In sync mode the read is skipped only when the customer parameter
                        // counter is equal and both unit variables are fully loaded; otherwise the
                        // structure is requested at comm index 1.
                        ChangeCounter cc = changeCounters.GetItem("ChangeCounterCustomerParameter");
                        if (cc.IsEqual() && (devData.GetVariable("DeviceUnits_PhysicalValueUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) &&
                            (devData.GetVariable("DeviceUnits_TemperatureUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                        {
                            state = States.standardParameter;
                        }
                        else
                        {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.DeviceUnits, context.DeviceTypeId));
                            state = States.waitingReferencedParameters;
                        }
                    }

                    break;

                // Polls the DeviceUnits read; status 0 is the only accepted result.
                case States.waitingReferencedParameters:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // The reply is parsed as two UWORDs in this order, physical unit then
                            // temperature unit, both from comm index 1.
                            CommPacket.VvoStructElement[] se = new CommPacket.VvoStructElement[2];
                            se[0] = new CommPacket.VvoStructElement("unitPhys", "UWORD");
                            se[1] = new CommPacket.VvoStructElement("unitTemp", "UWORD");
                            comm.GetDataStructG3(1, ref se, false);
                            bool isModified = false;
                            isModified = devData.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt != se[0].GetDataUInt16;
                            isModified |= devData.GetVariable("DeviceUnits_TemperatureUnit").ValueInt != se[1].GetDataUInt16;

                            // If either unit differs from the stored value, every counter's
                            // CounterInstance is set to -1 before the counters are passed to the
                            // later UploadRequired checks. The unit variables themselves are not
                            // written here.
                            if (isModified)
                            {
                                for (int i = 0; i < changeCounters.Count; i++)
                                {
                                    ChangeCounter cc = (ChangeCounter)changeCounters[i];
                                    cc.CounterInstance = -1;
                                }
                            }
                            state = States.standardParameter;
                        }
                        else
                        {
                            lastError = "E" + comm.GetCommStatus().ToString() + "\n" +
                                    comm.GetErrorText();
                            state = States.doneError;
                        }
                    }

                    break;

                // Builds one upload packet from getUploadItemList; a SubIndex of 0 requests the
                // whole transaction index, any other value requests only that sub-index.
                case States.standardParameter:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    items = getUploadItemList();
                    foreach (upDownloadItemP3 it in items)
                    {
                        VvoG3Transaction vt = it.LinkedTransaction;
                        if (it.SubIndex == 0)
                            comm.AddParameterG3(it.CommIndex, vt.Index);
                        else
                            comm.AddParameterG3(it.CommIndex, vt.Index, it.SubIndex);
                    }
                    state = States.waitingStandardParameter;
                    break;

                // Status 0 and status 1 both count as success, and every item then copies its
                // values from the reply into devData.
                case States.waitingStandardParameter:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0 || commStatus == 1)
                        {
                            foreach (upDownloadItemP3 it in items)
                            {
                                it.SetVariables(comm, devData, context, dictionary, parList, false);
                            }

                            state = States.addElectronics;
                        }
                        else
                        {
                            lastError = "E" + comm.GetCommStatus().ToString() + "\n" +
                                        comm.GetErrorText();
                            // On any other status the error text is kept, and the retry manager
                            // decides whether to build and send the whole packet again or end in
                            // doneError.
                            if (retryManager.RetryCheck(comm))
                                state = States.standardParameter;
                            else
                                state = States.doneError;
                        }
                    }
                    break;

                // The electronics helper is asked whether the page parameter list needs it; if
                // not, the job goes straight to the linearization table.
                case States.addElectronics:
                    addElectronics = new SpecialCommFunctionAddElectronicsP3(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData);
                    if (addElectronics.UploadRequired(pageParameterList))
                        state = States.waitaddElectronics;
                    else
                        state = States.linTable;
                    break;

                // Runs until the helper is done, then continues; its Success is not checked, so a
                // failed electronics read does not stop the upload.
                case States.waitaddElectronics:
                    addElectronics.DoJob();
                    if (addElectronics.CommFunctionState == JobStates.done)
                    {
                        state = States.linTable;
                    }

                    break;

                // The table helper gets the current LinTabX and LinTabY arrays and the value 128,
                // and decides from the counters and the page list whether a read is needed.
                case States.linTable:
                    ac = new SpecialCommFunctionLintableP3(commServer, context,
                        SpecialCommFunctions.CommFunctionOperations.upload, 128,
                        (InstanceVariableArray)devData.Variables["LinTabX"],
                        (InstanceVariableArray)devData.Variables["LinTabY"],
                        dictionary);

                    if (ac.UploadRequired(changeCounters, pageParameterList))
                    {
                        state = States.waitingLinTable;
                    }
                    else
                    {
                        state = States.linAssistDocu;
                    }
                    break;

                // On success both table variables are replaced by the arrays the helper returns. A
                // failure ends the job with the helper's error message.
                case States.waitingLinTable:
                    progress = progressData.GetProgressInfo((int)state, ac.Progress, jobType);
                    ac.DoJob();

                    if (ac.CommFunctionState == JobStates.done)
                    {
                        if (ac.Success)
                        {
                            devData.Variables["LinTabX"] = ac.GetTableX();
                            devData.Variables["LinTabY"] = ac.GetTableY();
                            state = States.linAssistDocu;
                        }
                        else
                        {
                            lastError = ac.ErrorMessage;
                            state = States.doneError;
                        }
                    }
                    break;

                // Builds a linearization documentation job in upload mode and runs it only if its
                // change counter check asks for it.
                case States.linAssistDocu:
                    req = new JobRequestData();
                    req.JobType = JobTypes.linearizationDocu;
                    req.SpecificData = "upload";
                    linAssistDocu = new CommJobLinearizationDocu(req,
                            commServer, devData, parList, transactionsList, context, dictionary);
                    if (linAssistDocu.UploadRequired(changeCounters))
                    {
                        state = States.waitingLinAssistDocu;
                    }
                    else
                    {
                        state = States.falseSignal;
                    }
                    break;

                // A failed documentation read is only written to debug output; the upload
                // continues with the false signal either way.
                case States.waitingLinAssistDocu:
                    linAssistDocu.DoJob();
                    if (linAssistDocu.JobState == JobStates.done)
                    {
                        if (!linAssistDocu.Success)
                        {
                            Debug.WriteLine("LinAssistDocu Failure");
                        }

                        state = States.falseSignal;
                    }
                    break;

                // Builds an echo request with FalseSignalUpload set and sends it to the echo job
                // as XML in SpecificData.
                case States.falseSignal:
                    requestfSCurve = new RequestEchoCurvesP3();
                    requestfSCurve.FalseSignalUpload = true;
                    req = new JobRequestData();
                    req.JobType = JobTypes.falseSignal;
                    req.SpecificData = requestfSCurve.SerializeXml();

                    // Without a FalseSignal variable the echo job is not built and the stage is
                    // skipped.
                    if (devData.GetVariable("FalseSignal") != null)
                    {
                        loadFalseSignalP3 = new CommJobEchoP3(req,
                                commServer, devData, context,
                                parList, transactionsList,
                                dictionary);
                        // The read runs when the counters require it or the stored value was changed
                        // offline, and only if the page list allows FalseSignal. A null page list
                        // means all pages.
                        if ((loadFalseSignalP3.UploadRequired(changeCounters) || devData.GetVariable("FalseSignal").Status == InstanceVariables.InstanceDataStatusTypes.validModified) &&
                            (pageParameterList == null || pageParameterList.Contains("FalseSignal")))
                        {
                            state = States.waitingFalseSignal;
                        }
                        else
                            state = States.falseSignalCurveBlob;
                    }
                    else
                        state = States.falseSignalCurveBlob;
                    break;

                // Progress is reported at a fixed 0.5 for this step. The echo job's result is not
                // checked; the upload moves on when it is done.
                case States.waitingFalseSignal:
                    progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                    loadFalseSignalP3.DoJob();
                    if (loadFalseSignalP3.JobState == JobStates.done)
                    {
                        state = States.falseSignalCurveBlob;
                    }
                    break;

                // The blob read happens only if the device function set reports false echo curve
                // storage. It then runs when the counters ask for it or when
                // loadFalseSignalCurveBlob is set, which is true for any request with
                // SpecificData.
                case States.falseSignalCurveBlob:
                    P3Functions fkts = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
                    if (fkts.FalseEchoCurveStorageAvailable(arg))
                    {
                        RequestEchoCurvesP3 requestBlob = new RequestEchoCurvesP3();
                        requestBlob.FalseSignalUpload = true;
                        JobRequestData jobReqB = new JobRequestData();
                        jobReqB.JobType = JobTypes.falseSignalCurveBlob;
                        jobReqB.SpecificData = requestBlob.SerializeXml();
                        loadFalseEchoBlob = new CommJobFalseEchoBlobP3(jobReqB, commServer, devData,
                                parList, transactionsList, context, dictionary);
                        if (loadFalseEchoBlob.UploadRequired(changeCounters) || loadFalseSignalCurveBlob)
                            state = States.waitingFalseSignalCurveBlob;
                        else
                            state = States.comparisonCurve;
                    }
                    else
                        state = States.comparisonCurve;
                    break;

                // When the blob job is done, any non-empty error text is sent to the error logger
                // instead of ending the job.
                case States.waitingFalseSignalCurveBlob:
                    progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                    loadFalseEchoBlob.DoJob();
                    if (loadFalseEchoBlob.JobState == JobStates.done)
                    {
                        state = States.comparisonCurve;
                        String err = loadFalseEchoBlob.GetLastError();
                        if (err != "")
                            errorLogger.Add(err);
                    }
                    break;

                // The comparison curve is read only when curve storage is available, the counters
                // ask for it, and the constructor found "LoadComparisonCurve"; UploadRequired is
                // called before the flag is checked.
                case States.comparisonCurve:
                    fkts = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    arg = new DtmMethodArgument(devData, context, dictionary);
                    if (fkts.EchoCurveStorageAvailable(arg))
                    {
                        JobRequestData jobReq = new JobRequestData();
                        jobReq.JobType = JobTypes.echoCurveStorage;
                        jobReq.SpecificData = "<EchoCurveStorage selection=\"LoadComparisonCurve\"/>";

                        loadEchoCurveStorage = new CommJobEchoCurveStorage(jobReq, commServer, devData, parList, transactionsList, context, dictionary);
                        if (loadEchoCurveStorage.UploadRequired(changeCounters) && loadComparisonCurve)
                        {
                            state = States.waitComparisonCurve;
                        }
                        else
                            state = States.minMaxValues;
                    }
                    else
                        state = States.minMaxValues;
                    break;

                // On failure the job jumps straight to doneOK and skips min/max values. doneOK
                // sets Success back to true, so the upload still ends as successful.
                case States.waitComparisonCurve:
                    progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                    loadEchoCurveStorage.DoJob();
                    if (loadEchoCurveStorage.JobState == JobStates.done)
                    {
                        Success = loadEchoCurveStorage.Success;
                        if (!Success)
                        {
                            state = States.doneOK;
                            // remark: reason of the failure is not interpreted
                            // Success is not set to false due to this failure
                        }
                        else
                        {
                            state = States.minMaxValues;
                        }
                    }
                    break;

                // Min/max values are read only when the constructor found "LoadMinMaxValues";
                // otherwise the job finishes.
                case States.minMaxValues:
                    JobRequestData jobRequestMinMax = new JobRequestData();
                    jobRequestMinMax.JobType = JobTypes.uploadMinMaxP3;
                    jobRequestMinMax.SpecificData = "<uploadMinMaxP3/>";
                    if (loadMinMaxValues)
                    {
                        uploadMinMax = new CommJobUploadMinMaxP3(jobRequestMinMax, commServer,
                            devData, parList, transactionsList, context, dictionary);

                        state = States.waitMinMaxValues;
                    }
                    else
                        state = States.doneOK;
                    break;

                // On success the devData field is replaced by the variables held by the min/max
                // job, so doneOK works on that object. A failure ends the job the same way, but
                // without that replacement.
                case States.waitMinMaxValues:
                    progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                    uploadMinMax.DoJob();
                    if (uploadMinMax.JobState == JobStates.done)
                    {
                        Success = uploadMinMax.Success;
                        if (!Success)
                        {
                            state = States.doneOK;
                            // remark: reason of the failure is not interpreted
                            // Success is not set to false due to this failure
                        }
                        else
                        {
                            devData = uploadMinMax.GetVariables();
                            state = States.doneOK;
                        }
                    }
                    break;

                // Finishes a successful upload. It runs any post-read actions by name in list
                // order, checks the serial number against the value kept at the start, writes each
                // counter's device value into its variable and marks it fully loaded, and stores
                // the key protection state. It then clears all modified marks.
                case States.doneOK:
                    DtmMethodsBase methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    arg = new DtmMethodArgument(devData, context, dictionary);
                    // Each entry in postReadActions is a function name invoked through the
                    // function set with the same argument and no extra data.
                    for (int i = 0; i < postReadActions.Count; i++)
                    {
                        methods.InvokeFunction((String)postReadActions[i], arg, null);
                    }
                    methods.PostReadCheckSerialNumber(serialNumberOld, arg);
                    // Copying CounterDevice into the variables makes the stored counters match the
                    // device, which later uploads compare against.
                    for (int i = 0; i < changeCounters.Count; i++)
                    {
                        ChangeCounter cc = (ChangeCounter)changeCounters[i];
                        devData.GetVariable(cc.Name).ValueLong = cc.CounterDevice;
                        devData.GetVariable(cc.Name).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }
                    // Protection states are written to the key storage at the client path from the
                    // context.
                    KeyStorage ksMyZalvaren = new KeyStorage(context.ToolsMyZalvarenClientPath);
                    ksMyZalvaren.WriteProtectionState(methods.GetKeyStorageProtectionStates(arg));
                    // ResetModified runs after all values are written, so nothing read in this
                    // upload stays marked as changed.
                    this.devData.ResetModified();
                    Success = true;
                    progress = new ProgressInfo(jobType, "", 100, false);
                    jobDone = true;
                    break;

                // Common end for communication and table errors; lastError has already been set by
                // the state that failed.
                case States.doneError:
                    Success = false;
                    progress = new ProgressInfo(jobType, "", 100, false);
                    jobDone = true;
                    break;
            }
        }
    }
}
