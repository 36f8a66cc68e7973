/*
 * Runs a device upload as a state machine that a caller drives by calling doJob repeatedly, with
 * each call doing at most one step. It loads the change counters, checks the two unit parameters
 * and reads the standard parameter list in one packet. It then hands off, when needed, to helper
 * functions and sub-jobs for added electronics, the linearisation table and its assistant
 * documentation, false signal data and storage, the comparison curve and min/max values. Each
 * helper is created in a preparing state, asked whether an upload is needed, and then polled in
 * the matching waiting state until it is done. The final state runs post-read actions, stores the
 * device change counters and clears modification flags, and GetSpecificData reports the outcome.
 */
namespace ZALVAREN.EddDtmSuite.Runtime {
    using System;

    using System.Collections;
    using System.Diagnostics;
    using System.Security.Cryptography;
    using System.Windows.Forms;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.Text;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

    public class CommJobUploadFmcwP3 : CommJobUploadP3 {
        /// <summary>
        /// States mostly come in pairs: a preparing state builds a packet or sub-job and decides
        /// whether it is needed, and the next waiting state polls it. A preparing state that finds
        /// nothing to do jumps straight to the next preparing state, so its waiting state is
        /// skipped.
        /// </summary>
        private enum States {
            notStarted,
            waitingBaseData,
            referencedParameters,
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
            doneError
        }

        /// <summary>
        /// Set to notStarted here and again by the constructor; only doJob advances it.
        /// </summary>
        private States state = States.notStarted;
        private CommJobLinearizationDocu linAssistDocu = null;
        /// <summary>
        /// Shared request object; linAssistDocu and falseSignal each replace it with a fresh
        /// instance before building their sub-job.
        /// </summary>
        private JobRequestData req;

        public CommJobUploadFmcwP3(
            JobRequestData initData,
            NetCommWrapper commServer,
            InstanceVariables devData,
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList,
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transactions transactionsList,
            DtmContext context,
            TextProvider dictionary
        ) : base(initData, commServer, devData, parList, transactionsList, context, dictionary) {

            // Sets the job type and clears the per-run collections and helpers before the option
            // flags are read from the request.
            jobType = CommJob.JobTypes.uploadGui;
            state = States.notStarted;
            deviceName = "";
            changeCounters = new ChangeCounterArrayList();
            items= new ArrayList();
            postReadActions= new ArrayList();

            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            ac = null;
            addElectronics = null;

            // The options come from a plain substring search of SpecificData, so a value
            // containing LoadMinMaxValues turns on the min/max step and one containing
            // LoadComparisonCurve turns on the comparison curve step. With no SpecificData the
            // three load flags are left as they were.
            if (initData.SpecificData != null) {
                if (initData.SpecificData.IndexOf(@"LoadComparisonCurve")>=0) {
                    loadComparisonCurve = true;
                }
                // This flag is set for any non-null SpecificData, whatever its content.
                loadFalseSignalCurveBlob = true;
                if (initData.SpecificData.IndexOf(@"LoadMinMaxValues") >= 0) {
                    loadMinMaxValues = true;
                }
            }
        }

        #region Required abstract function implementations

        /// <summary>
        /// Performs one step per call and returns; the caller keeps calling until jobDone is set.
        /// The cancel request is checked before the switch on every call, so it takes effect
        /// between steps even while a packet or sub-job is still running. A canceled job ends with
        /// Success false and lastError Canceled without passing through doneError.
        /// </summary>
        protected override void doJob() {
            if (releaseRequest) {
                state = States.doneError;
                lastError = "Canceled";
                this.Success = false;
                jobDone = true;
            }
            else {
                switch (state) {
                    case States.notStarted:
                        Success = true;
                        // Cleared at the start of each run; doneOK invokes whatever entries it
                        // holds, by name.
                        postReadActions=new ArrayList();

                        // Upload
                        progressData.StartPerc = 10;
                        // Weights 5, 1, 60, 10 and 10 are registered for five of the waiting
                        // states, starting from 10 percent; the other waiting states are not
                        // registered here.
                        progressData.AddStep((int)States.waitingBaseData, 5, dictionary.Text("103") + ".");
                        progressData.AddStep((int)States.waitingReferencedParameters, 1, dictionary.Text("103") + "..");
                        progressData.AddStep((int)States.waitingStandardParameter, 60, dictionary.Text("103") + "...");
                        progressData.AddStep((int)States.waitingLinTable, 10, dictionary.Text("103") + " " + dictionary.Text("4204"));
                        progressData.AddStep((int)States.waitingFalseSignal, 10, dictionary.Text("103") + " " + dictionary.Text("178"));

                        // Order matters: serial number preparation runs first, and the stored
                        // serial number is captured before CopyDataFromIdentInfo runs. doneOK
                        // passes the captured value to PostReadCheckSerialNumber.
                        DtmMethodsBase.PrepareForChangedSerialnumber(devData, context.OnlineInfo.SerialNumber, context);
                        serialNumberOld = devData.GetVariable("Serialnumber").ValueStr;

                        CommJobUploadP3.CopyDataFromIdentInfo(devData, context);
                        // The loader is created here and polled in waitingBaseData.
                        changeCounterLoader = new SpecialCommFunctionChangeCounterP3(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
                        state = States.waitingBaseData;
                        break;

                    // Poll Xmtr.
                    case States.waitingBaseData:
                        // The loader is polled on each call. Its Success is checked only once it
                        // reports done, so an unfinished loader keeps the job in this state.
                        progress = progressData.GetProgressInfo((int)state, changeCounterLoader.Progress, jobType);
                        changeCounterLoader.DoJob();
                        if (changeCounterLoader.CommFunctionState == JobStates.done) {
                            if (changeCounterLoader.Success) {
                                changeCounters = changeCounterLoader.ChangeCounterList;
                                // In non-sync mode the parameter states are set from the change
                                // counters before the modification date is stored. In sync mode
                                // the counters are first checked against the last download, and
                                // the device time difference is stored as well.
                                if(nonSyncMode){
                                    CommJobUploadP3.SetStateForUnknownParameter(devData, parList, changeCounters);
                                    changeCounterLoader.SetModificationDate(devData);                                    
                                }
                                else{
                                    checkChangeCounterAfterDownload();
                                    changeCounterLoader.SetModificationDate(devData);
                                    changeCounterLoader.SetActualTimeDifference(devData);
                                }
                                state = States.referencedParameters;
                            }
                            else {
                                // The error text is E followed by the communication status, a
                                // newline and the loader's message; GetSpecificData reports it.
                                lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.referencedParameters:
                        // Non-sync mode reads the units unless the physical value unit is already
                        // fully loaded. Sync mode skips the read only when the customer parameter
                        // change counter is equal and both unit variables are fully loaded. For
                        // example, an equal counter with an unloaded temperature unit still
                        // triggers the read.
                        if (nonSyncMode) {
                            if (devData.GetVariable("DeviceUnits_PhysicalValueUnit").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded) {
                                comm = commServer.NewCommPacket(ZALVAREN.EddDtmSuite.Runtime.NetCommWrapper.Command.upload);
                                // Requests the DeviceMode structure, whose index depends on the
                                // device type, under comm index 1; the waiting state reads it back
                                // from that index.
                                comm.AddParameterG3(
                                    1,
                                    P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.DeviceMode, context.DeviceTypeId)
                                );
                                state = States.waitingReferencedParameters;
                            }
                            else {
                                state = States.standardParameter;
                            }
                        }
                        else{
                            // Sync mode expects the list loaded in waitingBaseData to contain
                            // ChangeCounterCustomerParameter.
                            ChangeCounter cc = changeCounters.GetItem("ChangeCounterCustomerParameter");
                            if (cc.IsEqual()
                                && devData.GetVariable("DeviceUnits_PhysicalValueUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded
                                && devData.GetVariable("DeviceUnits_TemperatureUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded
                                ) {
                                state = States.standardParameter;
                            }
                            else {
                                comm = commServer.NewCommPacket(ZALVAREN.EddDtmSuite.Runtime.NetCommWrapper.Command.upload);
                                // Same request as the non-sync branch: the DeviceMode structure
                                // under comm index 1.
                                comm.AddParameterG3(
                                    1,
                                    P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.DeviceMode, context.DeviceTypeId)
                                );
                                state = States.waitingReferencedParameters;
                            }
                        }
                        break;
                    // Poll Xmtr.
                    case States.waitingReferencedParameters:
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync()) {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK) {
                                // The structure is decoded as two UWORDs in order, the physical
                                // value unit first and then the temperature unit.
                                CommPacket.VvoStructElement[] stu = new CommPacket.VvoStructElement[2];
                                stu[0] = new CommPacket.VvoStructElement("unitPhys", "UWORD");
                                stu[1] = new CommPacket.VvoStructElement("unitTemp", "UWORD");
                                comm.GetDataStructG3(
                                    1,
                                    ref stu,
                                    false
                                );
                                // If either cached unit differs from the device, for example a
                                // cached physical unit of 5 against a device value of 6, every
                                // change counter's instance value is set to -1 before the standard
                                // parameters are read.
                                bool outOfSync = false;
                                outOfSync = (devData.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt != stu[0].GetDataUInt16);
                                outOfSync = outOfSync || (devData.GetVariable("DeviceUnits_TemperatureUnit").ValueInt != stu[1].GetDataUInt16);
                                if (outOfSync) {
                                    foreach (ChangeCounter cc in changeCounters) {
                                        cc.CounterInstance = -1;
                                    }
                                }
                                state = States.standardParameter;
                            }
                            else {
                                // A failed unit read ends the job without a retry, unlike the
                                // standard parameter read.
                                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.standardParameter:
                        // A new packet and item list are built on every entry, including after a
                        // retry. Each item is added under its own comm index with its transaction
                        // index, and with a sub-index only when that sub-index is non-zero.
                        comm = commServer.NewCommPacket(ZALVAREN.EddDtmSuite.Runtime.NetCommWrapper.Command.upload);
                        items = getUploadItemList();
                        for( int i= 0; i< items.Count; i++){
                            upDownloadItemP3 item = items[i] as upDownloadItemP3;
                            VvoG3Transaction trans = item.LinkedTransaction;
                            if (item.SubIndex == 0)
                                comm.AddParameterG3(item.CommIndex, trans.Index);
                            else
                                comm.AddParameterG3(item.CommIndex, trans.Index, item.SubIndex);
                        }
                        state = States.waitingStandardParameter;
                        break;
                    
                    // Poll Xmtr.
                    case States.waitingStandardParameter:
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync()) {
                            commStatus = comm.GetCommStatus();
                            // A status of 1 is treated as success along with OK. Every item then
                            // copies its values from the packet into devData.
                            if ((commStatus == (int)NetCommWrapper.VVOCommState.OK) || (commStatus == 1)) {
                                for( int i= 0; i< items.Count; i++){
                                    upDownloadItemP3 item = items[i] as upDownloadItemP3;
                                    item.SetVariables(comm,devData, context, dictionary, parList, false);
                                }
                                state = States.addElectronics;
                            }
                            else {
                                // lastError is set before the retry decision, so it holds the
                                // latest failure if retries run out. A granted retry returns to
                                // standardParameter, which sends a new packet.
                                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                if (retryManager.RetryCheck(comm)) {
                                    state = States.standardParameter;
                                }
                                else {
                                    state = States.doneError;
                                }
                            }
                        }
                        break;
                    case States.addElectronics:
                        // The added-electronics function is created on every upload but runs only
                        // when UploadRequired says so for the current page parameter list.
                        addElectronics = new SpecialCommFunctionAddElectronicsP3(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData);
                        if (addElectronics.UploadRequired(pageParameterList)) {
                            state = States.waitaddElectronics;
                        }
                        else {
                            state = States.linTable;
                        }
                        break;
                    case States.waitaddElectronics:
                        // Its Success is not checked: once it is done, the upload moves on to the
                        // linearisation table either way. No progress is reported in this state.
                        addElectronics.DoJob();
                        if (addElectronics.CommFunctionState == ZALVAREN.EddDtmSuite.Runtime.CommJob.JobStates.done) {
                            state = States.linTable;
                        }
                        break;

                    // Load linearisation table.
                    case States.linTable:
                        // The X and Y table arrays from devData are handed to the function, and
                        // the table is uploaded only when UploadRequired reports so for the change
                        // counters and the page list.
                        ac = new SpecialCommFunctionLintableP3(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, 128,
                            (InstanceVariableArray)devData.Variables["LinTabX"],
                            (InstanceVariableArray)devData.Variables["LinTabY"],
                            dictionary
                        );
                        if (ac.UploadRequired(changeCounters, pageParameterList)) {
                            state = States.waitingLinTable;
                        }
                        else {
                            state = States.linAssistDocu;
                        }
                        break;

                    // Poll linearisation table.
                    case States.waitingLinTable:
                        progress = progressData.GetProgressInfo((int)state, ac.Progress, jobType);
                        ac.DoJob();
                        if (ac.CommFunctionState == CommJob.JobStates.done) {
                            if (ac.Success) {
                                // After a successful upload, both table variables in devData are
                                // replaced by the tables read from the device.
                                devData.Variables["LinTabX"] = ac.GetTableX();
                                devData.Variables["LinTabY"] = ac.GetTableY();
                                state = States.linAssistDocu;
                            }
                            else {
                                // A linearisation table failure ends the whole upload with the
                                // function's error message.
                                lastError = ac.ErrorMessage;
                                state = States.doneError;
                            }
                        }
                        break;

                    // Upload lin assistant documentation
                    case States.linAssistDocu:
                        // The documentation sub-job gets upload as its specific data and runs only
                        // when its UploadRequired check on the change counters passes.
                        req = new JobRequestData();
                        req.JobType = CommJob.JobTypes.linearizationDocu;
                        req.SpecificData = "upload"; // LoadAssistantDocu only for upload
                        linAssistDocu = new CommJobLinearizationDocu(req, commServer, devData, parList, transactionsList, context, dictionary);

                        if (linAssistDocu.UploadRequired(changeCounters)) {
                            state = States.waitingLinAssistDocu;
                        }
                        else {
                            state = States.falseSignal;
                        }
                        break;
                    // Poll lin assistant documentation
                    case States.waitingLinAssistDocu:
                        linAssistDocu.DoJob();
                        if (linAssistDocu.JobState == JobStates.done) {
                            // A documentation failure is only written to debug output; the upload
                            // still moves on to the false signal step.
                            if (!linAssistDocu.Success) {
                                System.Diagnostics.Debug.WriteLine("LinAssistDocu Failure");
                            }
                            state = States.falseSignal;
                        }
                        break;

                    // Load False signal data
                    case States.falseSignal:
                        // The false signal sub-job is built only when devData has a FalseSignal
                        // variable. It runs when an upload is required or the variable is
                        // validModified, and the page parameter list must also be null or name
                        // FalseSignal. For example, a required upload with a page list that lacks
                        // FalseSignal is skipped.
                        requestfSCurve = new RequestEchoCurvesP3();
                        requestfSCurve.FalseSignalUpload = true;
                        req = new JobRequestData();
                        req.JobType = CommJob.JobTypes.falseSignal;
                        req.SpecificData = requestfSCurve.SerializeXml();
                        if (devData.GetVariable("FalseSignal") != null) {
                            loadFalseSignalP3 = new CommJobEchoP3(req, commServer, devData, context, parList, transactionsList, dictionary);
                            if ((loadFalseSignalP3.UploadRequired(changeCounters) || (devData.GetVariable("FalseSignal").Status == InstanceVariables.InstanceDataStatusTypes.validModified)) && ((null == pageParameterList) || pageParameterList.Contains("FalseSignal"))) {
                                state = States.waitingFalseSignal;
                            }
                            else {
                                state = States.falseSignalCurveBlob;
                            }
                        }
                        else {
                            state = States.falseSignalCurveBlob;
                        }
                        break;
                    // Poll False signal data
                    case States.waitingFalseSignal:
                        // Progress is reported as a fixed half of this step; the sub-job's own
                        // progress is not passed on.
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                        loadFalseSignalP3.DoJob();
                        // The sub-job's result is not checked; the job moves on once it is done.
                        if (loadFalseSignalP3.JobState == JobStates.done) {
                            state = States.falseSignalCurveBlob;
                        }
                        break;
                    // false signal storage.
                    case States.falseSignalCurveBlob:
                        // The blob step runs only if the device functions report false echo curve
                        // storage, the sub-job needs an upload and the blob flag from the
                        // constructor is set.
                        P3Functions functionFalseSigBlob = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        DtmMethodArgument arg1FalseSigBlob = new DtmMethodArgument(devData, context, dictionary);
                        if (functionFalseSigBlob.FalseEchoCurveStorageAvailable(arg1FalseSigBlob)) {
                            RequestEchoCurvesP3 echo = new RequestEchoCurvesP3();
                            echo.FalseSignalUpload = true;
                            JobRequestData blobRequest = new JobRequestData();
                            blobRequest.JobType = CommJob.JobTypes.falseSignalCurveBlob;
                            blobRequest.SpecificData = echo.SerializeXml();
                            loadFalseEchoBlob = new CommJobFalseEchoBlobP3(blobRequest, commServer, devData, parList, transactionsList, context, dictionary);
                            if (loadFalseEchoBlob.UploadRequired(changeCounters) && loadFalseSignalCurveBlob) {
                                state = States.waitingFalseSignalCurveBlob;
                            }
                            else {
                                state = States.comparisonCurve;
                            }
                        }
                        else {
                            state = States.comparisonCurve;
                        }
                        break;
                    // Poll False signal data
                    case States.waitingFalseSignalCurveBlob:
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                        loadFalseEchoBlob.DoJob();
                        if (loadFalseEchoBlob.JobState == JobStates.done) {
                            state = States.comparisonCurve;
                            // Blob errors go to errorLogger instead of ending the upload; an empty
                            // last error logs nothing.
                            String e = loadFalseEchoBlob.GetLastError();
                            if (e != "") {
                                errorLogger.Add(e);
                            }
                        }
                        break;
                    // comparison storage.
                    case States.comparisonCurve:
                        // The function set is fetched again to check comparison curve storage.
                        // This step needs storage, a required upload and the LoadComparisonCurve
                        // option.
                        functionFalseSigBlob = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        arg1FalseSigBlob = new DtmMethodArgument(devData, context, dictionary);
                        if (functionFalseSigBlob.EchoCurveStorageAvailable(arg1FalseSigBlob)) {
                            JobRequestData storageRequest = new JobRequestData();
                            storageRequest.JobType = CommJob.JobTypes.echoCurveStorage;
                            storageRequest.SpecificData = "<EchoCurveStorage selection=\"LoadComparisonCurve\"/>";
                            loadEchoCurveStorage = new CommJobEchoCurveStorage(storageRequest, commServer, devData, parList, transactionsList, context, dictionary);
                            if (loadEchoCurveStorage.UploadRequired(changeCounters) && loadComparisonCurve) {
                                state = States.waitComparisonCurve;
                            }
                            else
                                state = States.minMaxValues;
                        }
                        else state = States.minMaxValues;
                        break;
                    // Poll comparison curve
                    case States.waitComparisonCurve:
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                        loadEchoCurveStorage.DoJob();
                        if (loadEchoCurveStorage.JobState == JobStates.done) {
                            // A failed comparison curve load jumps to doneOK and skips the min/max
                            // step; doneOK then sets Success back to true.
                            Success = loadEchoCurveStorage.Success;
                            if (!Success) {
                                state = States.doneOK; // comparison curve not load
                            }
                            else
                                state = States.minMaxValues;
                        }
                        break;
                // MinMax Values
                    case States.minMaxValues:
                        // Min/max values are uploaded only when the LoadMinMaxValues option was
                        // given; no UploadRequired check is made.
                        JobRequestData requestMinMax = new JobRequestData();
                        requestMinMax.JobType = CommJob.JobTypes.uploadMinMaxP3;
                        requestMinMax.SpecificData = "<uploadMinMaxP3/>";
                        if (loadMinMaxValues) {
                            uploadMinMax = new CommJobUploadMinMaxP3(requestMinMax, commServer, devData, parList, transactionsList, context, dictionary);
                            state = States.waitMinMaxValues;
                        }
                        else
                            state = States.doneOK;
                        break;
                    // Poll min/max values
                    case States.waitMinMaxValues:
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                        uploadMinMax.DoJob();
                        if (uploadMinMax.JobState == JobStates.done) {
                            // Both outcomes lead to doneOK, which overwrites Success with true.
                            Success = uploadMinMax.Success;
                            if (!Success) {
                                state = States.doneOK;
                            }
                            else
                                state = States.doneOK;
                        }
                        break;

                    // Done
                    case States.doneOK:
                        // Finishing order: queued post-read actions run by name, then the serial
                        // number check against the value captured at start. Then each change
                        // counter variable receives the device counter value and is marked fully
                        // loaded.
                        DtmMethodsBase function = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        DtmMethodArgument arg1 = new DtmMethodArgument(devData, context, dictionary);
                        for (int i = 0; i < postReadActions.Count; i++)
                        {
                            function.InvokeFunction((String)postReadActions[i],arg1, null);
                        }
                        function.PostReadCheckSerialNumber(serialNumberOld, arg1);
                        String parNameEchoCurveTime_s = ((P3Functions)function).GetParNameEchoStorageComparisonEchoCurveTime_s();
                        foreach (ChangeCounter cc in changeCounters) {
                            devData.GetVariable(cc.Name).ValueLong = cc.CounterDevice;
                            devData.GetVariable(cc.Name).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                        }
                        // The protection state reported by the device functions is written to key
                        // storage under the tools client path.
                        KeyStorage keyStorage = new KeyStorage(context.ToolsMyZalvarenClientPath);
                        keyStorage.WriteProtectionState(function.GetKeyStorageProtectionStates(arg1));

                        // Modification flags are cleared only after all values are stored. jobDone
                        // is set last, so the caller sees a finished job with Success true and 100
                        // percent progress.
                        devData.ResetModified();
                        Success = true;
                        progress = new ZALVAREN.EddDtmSuite.Runtime.ProgressInfo(jobType, "", 100, false);
                        jobDone = true;
                        break;
                    // Done w/Error
                    case States.doneError:
                        // Every error path passes through here except cancellation, which sets the
                        // same fields directly at the top of doJob.
                        Success = false;
                        progress = new ZALVAREN.EddDtmSuite.Runtime.ProgressInfo(jobType, "", 100, false);
                        jobDone = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Cancels the linearisation table function and releases the current packet; sub-jobs and
        /// the other helper functions are not touched here.
        /// </summary>
        public override void Release() {
            if (ac != null) {
                ac.Cancel();
            }
            if (comm != null) {
                comm.Release();
            }
        }
        #endregion

        #region public function returns specific data
        public override void GetSpecificData(ref CommServiceResult res) {
            // commStatus holds the status of the last packet handled by this job; a failed job
            // reports an error too. Sync mode returns only the device name; non-sync mode returns
            // all of devData serialised.
            if (commStatus == (int)NetCommWrapper.VVOCommState.OK && this.Success) {
                if (!this.nonSyncMode) {
                    CsrUpDownload dl = new CsrUpDownload();

                    dl.DeviceName = deviceName;
                    res.SpecificData = dl;
                }
                else {
                    CsrPageUpload dl = new CsrPageUpload();
                    dl.ParameterXml = devData.Serialize();
                    res.SpecificData = dl;
                }
            }
            else {
                // The error carries the last packet status as text together with lastError, for
                // example Canceled for a job stopped by a release request.
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }
        #endregion
    }
}
