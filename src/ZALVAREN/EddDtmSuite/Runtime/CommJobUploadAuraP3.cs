/*
 * Uploads a device's parameters through a state machine that advances one step per doJob call
 * until jobDone is set. The first step registers progress steps and creates a change-counter
 * loader. Its counters then decide whether the device units are read and which grouped parameters
 * getUploadItemList puts into a single upload packet. After the parameters are written into
 * devData, optional sub-jobs follow in a fixed order: linearization table, linearization
 * documentation, false signal, false-echo blob, comparison curve and min/max values. doneOK then
 * runs the collected post-read actions and stores the device counters. The states share
 * changeCounters, items, postReadActions, comm and serialNumberOld.
 */
#region Using directives
using System;
using System.Collections;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;

#endregion


namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Upload job for the GUI that reuses the fields of CommJobUploadP3 but replaces its step
	/// sequence, result reporting and item selection with the versions below.
	/// </summary>
	public class CommJobUploadAuraP3 : CommJobUploadP3 
    {
        /// <summary>
        /// Steps of doJob in the order they are normally reached. Six waiting states also serve as
        /// progress step ids through their int value: waitingBaseData, waitingReferencedParameters,
        /// waitingStandardParameter, waitingLinTable, waitingLinAssistDocu and waitingFalseSignal.
        /// Their weights in notStarted are 5, 1, 60, 10, 10 and 10.
        /// </summary>
        private enum States
        {
            notStarted,
            waitingBaseData,
            referencedParameters,
            waitingReferencedParameters,
            standardParameter,
            waitingStandardParameter,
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
        /// Current step. doJob switches on it, and each case sets the step for the next call.
        /// </summary>
        private States                      state;

        /// <summary>
        /// Linearization documentation sub-job, created in linAssistDocu and polled in
        /// waitingLinAssistDocu.
        /// </summary>
        CommJobLinearizationDocu            linAssistDocu;

        /// <summary>
        /// Passes everything to the base constructor and then sets up this job's own working state.
        /// The sub-job flags come from substrings of initData.SpecificData. For example,
        /// "LoadComparisonCurve;LoadMinMaxValues" sets loadComparisonCurve,
        /// loadFalseSignalCurveBlob and loadMinMaxValues to true.
        /// </summary>
        public CommJobUploadAuraP3(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, 
                Parameters parList, Transactions transactionsList, DtmContext context,
                TextProvider dictionary)
            : base(initData, commServer, devData, parList, transactionsList, context,
                dictionary)
		{
            jobType = JobTypes.uploadGui;			
			state = States.notStarted;
            deviceName = "";
			// Stays empty until waitingBaseData copies in the list read by the change-counter
			// loader.
			changeCounters  = new ChangeCounterArrayList();
			items           = new ArrayList();
            postReadActions = new ArrayList();
            // Null until the linTable state creates the table function, so Release only cancels it
            // once it exists.
            ac              = null;
			this.devData				        = devData;
			this.parList				        = parList;
			this.transactionsList		        = transactionsList;
			this.context				        = context;

            addElectronics                      = null;

            // With a null SpecificData none of the three flags is assigned here.
            if (initData.SpecificData != null)
            {
                // The name may appear anywhere in the text, because a plain substring search is
                // used.
                if (initData.SpecificData.IndexOf("LoadComparisonCurve") >= 0)
                {
                    loadComparisonCurve = true;
                }
                // Set whenever SpecificData is present, whatever it contains.
                loadFalseSignalCurveBlob = true;
                if (initData.SpecificData.IndexOf("LoadMinMaxValues") >= 0)
                {
                    loadMinMaxValues = true;
                }
            }

		}
        /// <summary>
        /// main part of CommJob upload
        /// </summary>
        protected override void doJob()
        {
            // A release request is checked before every step, so a cancel takes effect on the next
            // call in any state. This path sets jobDone itself and does not pass through the
            // doneError case, so progress is not set to 100 here.
            if (releaseRequest)
            {
                state       = States.doneError;
                lastError   = "Canceled";
                Success     = false;
                jobDone     = true;
            }
            else
            {
                switch (state)
                {
                // First call only. It resets the result and registers the weighted progress steps,
                // then prepares the serial-number check and creates the change-counter loader.
                case States.notStarted:
                    Success = true;
                    postReadActions     = new ArrayList();
                    // Reported progress starts at 10 percent. The registered step weights add up
                    // to 96.
                    progressData.StartPerc = 10;

                    progressData.AddStep((int)States.waitingBaseData,
                        5, dictionary.Text("103") + ".");
                    progressData.AddStep((int)States.waitingReferencedParameters,
                        1, dictionary.Text("103") + "..");
                    progressData.AddStep((int)States.waitingStandardParameter,
                        60, dictionary.Text("103") + "...");

                    progressData.AddStep((int)States.waitingLinTable,
                        10, dictionary.Text("103") + " " +dictionary.Text("4204"));

                    progressData.AddStep((int)States.waitingLinAssistDocu,
                        10, dictionary.Text("103") + " " + dictionary.Text("DammR_sId_190829_132626"));

                    progressData.AddStep((int)States.waitingFalseSignal,
                        10, dictionary.Text("103") + " " + dictionary.Text("178"));

                    // Runs before the stored serial number is captured. The captured value is
                    // passed to PostReadCheckSerialNumber in doneOK.
                    DtmMethodsBase.PrepareForChangedSerialnumber(devData, context.OnlineInfo.SerialNumber,
                        context);
                    serialNumberOld = devData.GetVariable("Serialnumber").ValueStr;

                    CommJobUploadP3.CopyDataFromIdentInfo(devData, context);

                    // The loader is polled in waitingBaseData, one DoJob call per doJob call.
                    changeCounterLoader = new SpecialCommFunctionChangeCounterP3(commServer,
                        context, SpecialCommFunctions.CommFunctionOperations.download, 
                        devData, parList, transactionsList);

                    state = States.waitingBaseData;
                    break;
                // Progress is computed before DoJob, so it reflects the loader's state from the
                // previous pass.
                case States.waitingBaseData:
                    progress = progressData.GetProgressInfo((int)state,
                        changeCounterLoader.Progress, this.jobType);
                    changeCounterLoader.DoJob();
                    if (changeCounterLoader.CommFunctionState == JobStates.done)
                    {
                        // On success the device counters become the basis for every later
                        // UploadRequired and IsEqual decision in this job.
                        if (changeCounterLoader.Success)
                        {
                            changeCounters = changeCounterLoader.
                                ChangeCounterList;
                            checkChangeCounterAfterDownload();
                            changeCounterLoader.SetGlobalChangeCounter(devData);
                            state = States.referencedParameters;
                        }
                        else
                        {
                            // Error text is "E", the status, a newline and the loader's message.
                            // For example, status 5 gives "E5" followed by the message on the next
                            // line.
                            lastError = "E" + changeCounterLoader.CommStatus.ToString() + '\n' + 
                                changeCounterLoader.ErrorMessage;
                            state = States.doneError;
                        }
                    }
                    break;
                case States.referencedParameters:
                    ChangeCounter ccCustomerParameter;
                    ccCustomerParameter = changeCounters.GetItem("ChangeCounterCustomerParameter");
                    // The unit read is skipped only when the customer parameter counter matches
                    // and both unit variables already have status allDataLoaded. Any
                    // other case reads the units from the device.
                    if (ccCustomerParameter.IsEqual() && 
                        devData.GetVariable("DeviceUnits_PhysicalValueUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded &&
                        devData.GetVariable("DeviceUnits_TemperatureUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    {
                        state = States.standardParameter;
                    }
                    else
                    {
                        // Requests one structure, under comm index 1: the DeviceUnits structure
                        // index for this device type. It is read back with the same index in the
                        // next state.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.DeviceUnits,
                            context.DeviceTypeId));

                        state = States.waitingReferencedParameters;
                    }
                    break;
                case States.waitingReferencedParameters:
                    progress = progressData.GetProgressInfo((int)state, 
                        comm.GetProgress(), jobType);

                    // The packet is polled without blocking. The state stays unchanged until
                    // PollAsync returns true.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();

                        if (commStatus == 0)
                        {
                            // The two UWORD elements are read in this order from the structure at
                            // index 1. Element 0 is the physical value unit and element 1 is the
                            // temperature unit.
                            CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[2];
                            elements[0] = new CommPacket.VvoStructElement("unitPhys", "UWORD");
                            elements[1] = new CommPacket.VvoStructElement("unitTemp", "UWORD");
                            comm.GetDataStructG3(1, ref elements, false);
                            bool bUnitsChanged = false;
                            bUnitsChanged  = (devData.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt != elements[0].GetDataUInt16);
                            bUnitsChanged |= (devData.GetVariable("DeviceUnits_TemperatureUnit").ValueInt != elements[1].GetDataUInt16);

                            // If either unit differs (for example, stored 1 against device 2),
                            // every counter's stored instance value is set to -1. The later steps
                            // decide uploads by comparing these counters, so a unit change affects
                            // what is uploaded after this step.
                            if (bUnitsChanged)
                            {
                                for(int i = 0; i < changeCounters.Count; i++)
                                {
                                    ChangeCounter item = (ChangeCounter)changeCounters[i];
                                    item.CounterInstance = -1;
                                }
                            }

                            state = States.standardParameter;
                        }
                        else
                        {
                            lastError = "E" + comm.GetCommStatus().ToString() + '\n' + 
                                comm.GetErrorText();
                            state = States.doneError;
                        }
                    }
                    break;
                case States.standardParameter:
                    // A fresh packet and item list are built on every entry, including retries. A
                    // retry therefore reflects the current devData statuses.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    items = getUploadItemList();

                    for (int i = 0; i < items.Count; i++)
                    {
                        upDownloadItemP3 item = items[i] as upDownloadItemP3;
                        VvoG3Transaction transaction = item.LinkedTransaction;

                        // A SubIndex of 0 requests the whole transaction. Any other value requests
                        // only that sub-element. CommIndex is the item's position from
                        // getUploadItemList, so the results are read back by the same numbers.
                        if (item.SubIndex == 0)
                            comm.AddParameterG3(item.CommIndex, transaction.Index);
                        else
                            comm.AddParameterG3(item.CommIndex, transaction.Index, item.SubIndex);
                    }

                    state = States.waitingStandardParameter;
                    break;
                case States.waitingStandardParameter:
                    progress = progressData.GetProgressInfo((int)state, 
                        comm.GetProgress(), jobType);

                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();

                        // Status 1 is accepted like 0, and the values are then written into
                        // devData for every item.
                        if (commStatus == 0 || (commStatus == 1)) 
                        {
                        for (int i = 0; i < items.Count; i++)
                        {
                                upDownloadItemP3 item = items[i] as 
                                    upDownloadItemP3;
                            // Each item stores its part of the response into devData. The final
                            // false argument is passed the same way for all items.
                            item.SetVariables(comm, devData, context,
                                dictionary, parList, false);
                        }

                        state = States.linTable;
                    }
                    else            // retry
                    {
                        // lastError is set before the retry check, so it is kept if the retries
                        // run out and the job ends in doneError.
                        lastError = "E" + comm.GetCommStatus().ToString() + '\n' + 
                            comm.GetErrorText();

                        // A retry goes back to standardParameter, which rebuilds both the item
                        // list and the packet.
                        if (retryManager.RetryCheck(comm))
                            state = States.standardParameter;
                    else
                            state = States.doneError;
                    }
                    }
                    break;
                case States.linTable:

                    // The table function is kept in ac so that Release can cancel it while it
                    // runs. It is created even when no table upload turns out to be needed.
                    ac = new SpecialCommFunctionLintableP3(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload,
                        128, (InstanceVariableArray)devData.Variables["LinTabX"],
                        (InstanceVariableArray)devData.Variables["LinTabY"], dictionary);

                    if (ac.UploadRequired(changeCounters, null))
                    {
                        state = States.waitingLinTable;
                    }
                    else
                    {
                        state = States.linAssistDocu;                
                    }
                    break;
                // The table function is driven one DoJob call per doJob call until it reports
                // done.
                case States.waitingLinTable:

                    progress = progressData.GetProgressInfo((int)state,
                        ac.Progress, jobType);

                    ac.DoJob();
                    if (ac.CommFunctionState == JobStates.done)
                    {
                        if (ac.Success)
                        {
                            // On success the table variables in devData are replaced by the
                            // objects that the table function returns.
                            devData.Variables["LinTabX"] = ac.GetTableX();
                            devData.Variables["LinTabY"] = ac.GetTableY();
                            state = States.linAssistDocu;
                        }
                        else
                        {
                            // The error is the function's own message, without the "E" status
                            // prefix used for packet errors.
                            lastError = ac.ErrorMessage;
                            state = States.doneError;
                        }
                    }
                    break;
                case States.linAssistDocu:
                    // The sub-job is configured only through its SpecificData text "upload".
                    // Whether it runs depends on the change counters.
                    JobRequestData dataLinAssistDocu = new JobRequestData();
                    dataLinAssistDocu.JobType = JobTypes.linearizationDocu;
                    dataLinAssistDocu.SpecificData = "upload";
                    linAssistDocu = new CommJobLinearizationDocu(dataLinAssistDocu,
                        commServer, devData, parList, transactionsList, context,
                        dictionary);
                    if (linAssistDocu.UploadRequired(changeCounters))
                    {
                        state = States.waitingLinAssistDocu;
                    }
                    else
                    {
                        state = States.falseSignal;
                    }
                    break;
                case States.waitingLinAssistDocu:
                    linAssistDocu.DoJob();
                    if (linAssistDocu.JobState == JobStates.done)
                    {
                        // A failure here is only written to debug output. The upload continues
                        // with the false signal step.
                        if (!linAssistDocu.Success)
                        {
                            Debug.WriteLine("LinAssistDocu Failure");
                        }
                        state = States.falseSignal;
                    }
                    break;
                
                case States.falseSignal:
                    // The request is serialized to XML and passed as the sub-job's SpecificData
                    // with FalseSignalUpload set.
                    requestfSCurve = new RequestEchoCurvesP3();
                    requestfSCurve.FalseSignalUpload = true;
                    JobRequestData dataEcho = new JobRequestData();
                    dataEcho.JobType = JobTypes.falseSignal;
                    dataEcho.SpecificData = requestfSCurve.SerializeXml();
                    // The sub-job is created only when devData has a FalseSignal variable.
                    if (devData.GetVariable("FalseSignal") != null)
                    {
                        loadFalseSignalP3 = new CommJobEchoP3(dataEcho,
                            commServer, devData, context,
                            parList, transactionsList, dictionary);
                        // The false signal is also uploaded when its variable has status
                        // validModified, even if the counters match. When the device data has no
                        // FalseSignal variable, this part is skipped.
                        if (loadFalseSignalP3.UploadRequired(changeCounters) ||
                            (devData.GetVariable("FalseSignal").Status == InstanceVariables.InstanceDataStatusTypes.validModified))
                        {
                            state = States.waitingFalseSignal;
                        }
                        else
                        {
                            state = States.falseSignalCurveBlob;
                        }
                    }
                    else
                    {
                        state = States.falseSignalCurveBlob;
                    }
                    break;
                // Progress within this step is fixed at half. The sub-job's Success is not
                // checked, so the upload continues either way.
                case States.waitingFalseSignal:
                    progress = progressData.GetProgressInfo((int)state,
                        0.5, jobType);
                    loadFalseSignalP3.DoJob();
                    if (loadFalseSignalP3.JobState == JobStates.done)
                    {
                        state = States.falseSignalCurveBlob;
                    }
                    break;
                case States.falseSignalCurveBlob:
                    P3Functions functions;
                    DtmMethodArgument argFunctions;
                    // Whether the device supports false-echo curve storage is asked of the
                    // function set registered for the context's namespace.
                    functions = DtmMethodsBase.GetFunctionsByNamespace(
                        context.FunctionNameSpace) as P3Functions;
                    argFunctions = new DtmMethodArgument(devData, context, dictionary);
                    if (functions.FalseEchoCurveStorageAvailable(argFunctions))
                    {
                        RequestEchoCurvesP3 requestFalseCurveBlob = new RequestEchoCurvesP3();
                        requestFalseCurveBlob.FalseSignalUpload = true;
                        JobRequestData datafSCurve = new JobRequestData();
                        datafSCurve.JobType = JobTypes.falseSignalCurveBlob;
                        datafSCurve.SpecificData = requestFalseCurveBlob.SerializeXml();
                        loadFalseEchoBlob = new CommJobFalseEchoBlobP3(datafSCurve,
                            commServer, devData, parList, transactionsList, context,
                            dictionary);
                        // UploadRequired is evaluated first and is called even when
                        // loadFalseSignalCurveBlob is false. The flag only decides whether the
                        // sub-job runs.
                        if (loadFalseEchoBlob.UploadRequired(changeCounters) && (loadFalseSignalCurveBlob == true))
                        {
                            state = States.waitingFalseSignalCurveBlob;
                        }
                        else
                        {
                            state = States.comparisonCurve;
                        }
                    }
                    else
                        state = States.comparisonCurve;
                    break;
                case States.waitingFalseSignalCurveBlob:
                    progress = progressData.GetProgressInfo((int)state,
                        0.5, jobType);
                    loadFalseEchoBlob.DoJob();
                    if (loadFalseEchoBlob.JobState == JobStates.done)
                    {
                        state = States.comparisonCurve;
                        // An empty string means no error. Any other text is added to errorLogger
                        // and does not stop the upload.
                        string blobError = loadFalseEchoBlob.GetLastError();
                        if (blobError != "")
                            errorLogger.Add(blobError);
                    }
                    break;
                case States.comparisonCurve:
                    // This is the same lookup as in the false-echo step, repeated because each
                    // case runs on a separate call.
                    functions = DtmMethodsBase.GetFunctionsByNamespace(
                        context.FunctionNameSpace) as P3Functions;
                    argFunctions = new DtmMethodArgument(devData, context, dictionary);
                    if (functions.EchoCurveStorageAvailable(argFunctions))
                    {
                        JobRequestData dataAccessPattern = new JobRequestData();
                        dataAccessPattern.JobType = JobTypes.echoCurveStorage;
                        // The selection attribute tells the storage sub-job to load the comparison
                        // curve.
                        dataAccessPattern.SpecificData =
                            "<EchoCurveStorage selection=\"LoadComparisonCurve\"/>";

                        loadEchoCurveStorage = new CommJobEchoCurveStorage(
                            dataAccessPattern,
                            commServer, devData, parList, transactionsList, context,
                            dictionary);

                        // As in the blob step, UploadRequired runs first and loadComparisonCurve
                        // from the constructor only gates the sub-job.
                        if (loadEchoCurveStorage.UploadRequired(changeCounters) && (loadComparisonCurve == true))
                        {
                            state = States.waitComparisonCurve;
                        }
                        else
                        {
                            state = States.minMaxValues;
                        }
                    }
                    else
                        state = States.minMaxValues;
                    break;
                case States.waitComparisonCurve:
                    progress = progressData.GetProgressInfo((int)state,
                        0.5, jobType);
                    loadEchoCurveStorage.DoJob();
                    if (loadEchoCurveStorage.JobState == JobStates.done)
                    {
                        // A failed comparison-curve load goes straight to doneOK and skips the
                        // min/max step. doneOK then sets Success to true.
                        Success = loadEchoCurveStorage.Success;
                        if (!Success)
                        {
                            state = States.doneOK;
                        }
                        else
                        {
                                state = States.minMaxValues;
                        }
                    }
                    break;
                case States.minMaxValues:
                    JobRequestData dataMinMaxValues = new JobRequestData();
                    dataMinMaxValues.JobType = JobTypes.uploadMinMaxP3;
                    dataMinMaxValues.SpecificData = "<uploadMinMaxP3/>";

                    // The sub-job is created on every pass through this state, but it only runs
                    // when loadMinMaxValues is set.
                    uploadMinMax = new CommJobUploadMinMaxP3(dataMinMaxValues,
                        commServer, devData, parList,
                        transactionsList, context, dictionary);

                    if (loadMinMaxValues)
                    {
                        state = States.waitMinMaxValues;
                    }
                    else
                    {
                        state = States.doneOK;
                    }
                    break;
                case States.waitMinMaxValues:
                    progress = progressData.GetProgressInfo((int)state,
                        0.5, jobType);
                    uploadMinMax.DoJob();
                    if (uploadMinMax.JobState == JobStates.done)
                    {
                        // Both outcomes continue to doneOK. Only the value of Success differs
                        // until doneOK overwrites it.
                        Success = uploadMinMax.Success;
                        if (!Success)
                        {
                            state = States.doneOK;
                        }
                        else
                        {
                            state = States.doneOK;
                        }
                    }
                    break;
                case States.doneOK:
                    DtmMethodsBase functions4Posting;

                    // Post-read actions are invoked by name on the function set for the context's
                    // namespace. They run in the order collected by getUploadItemList, and each
                    // name appears once.
                    functions4Posting= DtmMethodsBase.GetFunctionsByNamespace(
                            context.FunctionNameSpace);
                    argFunctions = new DtmMethodArgument(devData, context, dictionary);

                    for(int i = 0; i < postReadActions.Count; i++)
                    {
                        functions4Posting.InvokeFunction(
                            (string)postReadActions[i], argFunctions);
                    }
                    // Compares the serial number captured in notStarted against the values that
                    // were just uploaded.
                    functions4Posting.PostReadCheckSerialNumber(
                        serialNumberOld, argFunctions);

                    // The counters read from the device are saved as the stored values with status
                    // allDataLoaded. The next upload compares against them, so unchanged
                    // groups are skipped.
                    for(int i = 0; i < changeCounters.Count; i++)
                    {
                        // The counter variable is found by the counter's Name, so each counter
                        // needs a variable of that name in devData.
                        ChangeCounter changeCounter = (ChangeCounter)changeCounters[i];
                        devData.GetVariable(changeCounter.Name).ValueLong = changeCounter.CounterDevice;
                        devData.GetVariable(changeCounter.Name).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }
                    // Stores the device's protection states under the client path from the
                    // context, after all values have been uploaded.
                    KeyStorage keyStorage = new KeyStorage(context.ToolsMyZalvarenClientPath);
                    keyStorage.WriteProtectionState(
                    functions4Posting.GetKeyStorageProtectionStatesV2(argFunctions));

                    // Clears the modified marks, so values just read from the device do not count
                    // as pending changes.
                    devData.ResetModified();
                    Success = true;
                    progress = new ProgressInfo(jobType,
                        "", 100, false);
                    jobDone = true;
                    break;
                case States.doneError:
                    // This case is reached from a failed change-counter read, a failed units read,
                    // exhausted retries or a failed table upload.
                    Success = false;
                    progress = new ProgressInfo(jobType,
                        "", 100, false);
                    jobDone = true;
                    break;                
            }
            }
        }
        /// <summary>
        /// release CommJob
        /// </summary>
		public override void Release()
		{
            // Only the table function and the current packet are stopped here. The other sub-jobs
            // are not touched.
            if (ac != null)
					ac.Cancel();

            if (comm != null)
        			comm.Release();
		}
        /// <summary>
        /// get a structure with all information about the job result
        /// </summary>
		public override void GetSpecificData(ref CommServiceResult res)
		{
			// The last communication status and the job result decide between a result and an
			// error. lastError is reported when that status is non-zero or the job failed.
			if (commStatus == 0 && Success)
            {
                // In this class deviceName is only set, to an empty string, in the constructor.
                CsrUpDownload data;
                data = new CsrUpDownload();
                data.DeviceName = deviceName;

                res.SpecificData = data;
			}
			else
            {
				// After a cancel, commStatus can still be 0. In that case Success is false, so the
				// "Canceled" text is reported with code "0".
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(),
					lastError);
			}

		}
        /// <summary>
        /// get variables
        /// </summary>
        public override InstanceVariables GetVariables()
		{
            // Returns the same devData instance that the upload steps wrote into.
            return devData;
        }
        /// <summary>
        /// is true, if VariablesChanged
        /// </summary>
        public override bool VariablesChanged
		{
			// Always reports a change, whichever steps actually ran.
			get { return true; }
		}
        /// <summary>
        /// return a list of upload items
        /// </summary>
		protected override ArrayList getUploadItemList()
        {
            // Builds the upload list from devData.Variables in enumeration order. counter numbers
            // each new item 0, 1, 2 and so on, and that number becomes its comm index in the
            // packet. A variable qualifies only if it has a parameter, its transaction is a
            // VvoG3Transaction used by the DTM and it is not a command. It is selected when its
            // group counter differs or its status is not allDataLoaded. A firmware version
            // mismatch, a non-"0" UploadException or transaction index 999 then removes it.
            int                 counter;

            ArrayList           itemsSorted;

            Transaction         transaction;
            upDownloadItemP3    uploadItemParameter;


            counter = 0;

            itemsSorted = new ArrayList();

            foreach (InstanceVariable instVar in devData.Variables)
            {
                Parameter param = parList.Items.GetItemByName(instVar.ID);
                string trace = "";

                // parameters can be missing
                if (param != null)
                {                    
                    transaction = transactionsList.Items.GetItemByName(param.TransactionName);

                    if (transaction != null)
                    {
                        if ( (transaction is VvoG3Transaction) && 
                            transaction.UsedByDtm && !transaction.IsCommand)
                        {
                            bool uploadRequired = false;

                            // An empty group name means the parameter belongs to no change-counter
                            // group.
                            string changeCounterGroup = (string)param.GetPropertyValue(
                                "ChangeCounterGroup", "");

                            if (changeCounterGroup != "")
                            {
                            // When the group is not found in changeCounters, IndexOf gives -1, and
                            // the counter does not force an upload.
                            int iIndex = changeCounters.IndexOf(
                                new ChangeCounter(changeCounterGroup));
                            if (iIndex >= 0)
                            {
                                if (!(changeCounters[iIndex] as ChangeCounter).IsEqual())
                                {
                                        trace = "Upload required for parameter " + param.Name +
                                            " -->CC";
                                    uploadRequired = true;
                                }
                            }
                            }
                            else
                            {
                                // A parameter without a group is uploaded only when its stored
                                // value does not have status allDataLoaded.
                                if (instVar.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                                {
                                    trace = "Upload required for parameter " + param.Name +
                                        " -->CC==null";
                                    uploadRequired = true;
                                }
                            }

                            // Whatever the counters say, a value that does not have status
                            // allDataLoaded is always uploaded.
                            if (instVar.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            {
                                trace = trace + "Upload required for parameter " + param.Name +
                                    " -->state";
                                uploadRequired = true;
                            }

                            // A failed version check for the connected firmware cancels the upload
                            // even when the status forced it.
                            if (!param.CheckVersion(context.OnlineInfo.FirmwareVersion))
                                uploadRequired = false;


                            if (uploadRequired)
                            {
                                // The UploadException property is optional. When it is absent, the
                                // decision stays as it is.
                                ElementPropertyConst prop = param.PropertyList.GetItemByName(
                                    "UploadException")
                                                  as ElementPropertyConst;
                                if (prop != null)
                                {
                                    if (prop.ConstValue != "0")
                                        uploadRequired = false;
                                }
                            }



                            VvoG3Transaction vvoTransaction = 
                                transaction as VvoG3Transaction;

                            if (vvoTransaction.Index == 999)
                                uploadRequired = false;

                            if (uploadRequired)
                            {
                                Debug.Assert(vvoTransaction != null, 
                                    "Wrong Transaction for:" + param.Name);

                                // Parameters that share a transaction share one item. When
                                // FindUiItem returns an item from itemsSorted, no new item or comm
                                // index is added. For example, two variables on one transaction
                                // and one on another give two items, numbered 0 and 1.
                                uploadItemParameter = 
                                    upDownloadItemP3.FindUiItem(
                                    vvoTransaction, itemsSorted);
                                
                                if (uploadItemParameter == null)
                                {
                                    uploadItemParameter = new upDownloadItemP3(counter,
                                        vvoTransaction,
                                        null,
                                        context.OnlineInfo.Vvo3ParameterVersion,
                                        false);

                                    itemsSorted.Add(uploadItemParameter);
                                    counter++;
                                }
                                // Each post-read action name is recorded once, in first-seen
                                // order, and invoked in doneOK.
                                string postReadAction = (string) param.GetPropertyValue(
                                    "PostReadAction", "");
                                if(postReadAction != "")
                                {
                                    if(!postReadActions.Contains(postReadAction))
                                    {
                                        postReadActions.Add(postReadAction);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // An empty list is possible. The standardParameter step still sends the packet without
            // parameters.
            return itemsSorted;
        }
    }

}
