/*
 * Reads device data through a state machine: each doJob call runs one step, and the state field
 * keeps the place between calls. The steps in order are: read the change counters through a
 * loader, decide whether cached parameters must be reloaded, build one upload packet from the item
 * list, poll it until it finishes, and write the results into devData. If requested, a min/max
 * sub-job runs next. A final step runs the post-read actions, checks the serial number, stores the
 * change counters and writes the protection state. A cancel request ends the job at the start of
 * any call.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// read device data for hart devices
    /// </summary>
    public class CommJobUploadPoint2xP3 : CommJobUploadP3
    {
        /// <summary>
        /// The numeric values matter: states are cast to int for progressData.GetProgressInfo, and
        /// the steps added in notStarted use 1 (waitingBaseData) and 4 (waitingStandardParameter),
        /// so reordering members changes the progress mapping.
        /// </summary>
        private enum States
        {
            notStarted, 
            waitingBaseData,
            referencedParameters, 
            standardParameter,
            waitingStandardParameter,
            minMaxValues,
            waitMinMaxValues,
            doneOK, 
            doneError
        }
        /// <summary>
        /// Persists across doJob calls; each call handles only the case for the current value.
        /// </summary>
        private States state;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CommJobUploadPoint2xP3(
            JobRequestData initData, 
            NetCommWrapper commServer, 
            InstanceVariables devData, 
            Parameters parList, 
            Transactions transactionsList, 
            DtmContext context, 
            TextProvider dictionary) 
            : base(initData, 
                commServer, 
                devData, 
                parList, 
                transactionsList, 
                context, 
                dictionary)
        {
            jobType = JobTypes.uploadGui;
            state = States.notStarted;
            deviceName = "";

            changeCounters = new ChangeCounterArrayList();
            items = new ArrayList();
            postReadActions = new ArrayList();

            // These references are what later states use to create packets, loaders and sub-jobs;
            // UpdateDeviceDescription can replace them afterwards.
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
           
            ac = null; // Access Control in AddVariables
            addElectronics = null;

            // A plain substring test, so "LoadMinMaxValues" anywhere in SpecificData enables the
            // min/max step; a null SpecificData leaves loadMinMaxValues unchanged.
            if (initData.SpecificData != null)
            {
                if (initData.SpecificData.IndexOf("LoadMinMaxValues") >= 0)
                {
                    loadMinMaxValues = true;
                }
            }
        }

        /// <summary>
        /// Swaps the references used by states still to come; loaders or sub-jobs already created
        /// were constructed with the previous references.
        /// </summary>
        public void UpdateDeviceDescription(
            InstanceVariables devData, 
            Parameters parList, 
            Transactions transactionsList, 
            DtmContext context)
        {
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
        }

        /// <summary>
        /// Job function. Runs through state machine
        /// </summary>
        protected override void doJob()
        {
            // Checked before the switch, so cancelling works even while a loader or packet is
            // still pending; it skips the doneError case, so progress is not set to 100 here.
            if (releaseRequest == true)
            {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }

            switch (state)
            {
                case States.notStarted:
                    Success = true;

                    // Cleared at the start so actions from an earlier run are not invoked again in
                    // doneOK.
                    postReadActions = new ArrayList();

                    // Step keys 1 and 4 equal the int values of waitingBaseData and
                    // waitingStandardParameter, the two states that report progress from a running
                    // operation.
                    progressData.StartPerc = 10;
                    progressData.AddStep(1, 10, dictionary.Text("103") + ".");
                    progressData.AddStep(4, 80, dictionary.Text("103") + "...");

                    DtmMethodsBase.PrepareForChangedSerialnumber(devData, context.OnlineInfo.SerialNumber, context);

                    // capture serial number before it gets overwritten to validate the 
                    // configuration stored in My ZALVAREN vs. the uploaded one
                    serialNumberOld = devData.GetVariable("Serialnumber").ValueStr;

                    // Runs after serialNumberOld is captured, so the pre-upload value survives for
                    // the check in doneOK.
                    CopyDataFromIdentInfo(devData, context);

                    // Only created here; the next state advances it by calling DoJob once per
                    // doJob call.
                    changeCounterLoader = new DtmLibrary.SpecialCommFunctionChangeCounterP3(
                        commServer, 
                        context, 
                        SpecialCommFunctions.CommFunctionOperations.upload, 
                        devData, 
                        parList, 
                        transactionsList);
                    state = States.waitingBaseData;
                    break;

                case States.waitingBaseData:
                    {
                        progress = progressData.GetProgressInfo((int)state, changeCounterLoader.Progress, jobType);

                        // The job stays in waitingBaseData until the loader reports done; a
                        // failure jumps straight to doneError.
                        changeCounterLoader.DoJob();
                        if (changeCounterLoader.CommFunctionState == JobStates.done)
                        {
                            if (changeCounterLoader.Success)
                            {
                                changeCounters = changeCounterLoader.ChangeCounterList;

                                // First polling
                                checkChangeCounterAfterDownload();

                                // Called only after the first polling check, on the successful
                                // path.
                                changeCounterLoader.SetGlobalChangeCounter(devData);

                                state = States.referencedParameters;
                            }
                            else
                            {
                                // For example, status 5 with message "timeout" gives
                                // "E5\ntimeout".
                                lastError = "E" + changeCounterLoader.CommStatus + "\n" + changeCounterLoader.ErrorMessage;
                                state = States.doneError;
                            }
                        }
                    }
                    break;

                case States.referencedParameters:
                    {
                        // In nonSyncMode the change counters are not consulted; the
                        // DeviceUnits_TemperatureUnit status alone decides whether all parameter
                        // states are reset.
                        if (nonSyncMode)
                        {
                            if (devData.GetVariable("DeviceUnits_TemperatureUnit").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            {
                                devData.ResetStateOfAllParameters();
                            }
                            state = States.standardParameter;
                        }
                        else
                        {
                            ChangeCounter cc = changeCounters.GetItem("ChangeCounterCustomerParameter");

                            // Cached data is kept only when the customer-parameter counter matches
                            // and the marker variable is fully loaded; every branch still
                            // continues to standardParameter.
                            if ((cc.IsEqual() == true) && (devData.GetVariable("DeviceUnits_TemperatureUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                            {
                                state = States.standardParameter;
                            }
                            else
                            {
                                // Sets the instance value of each counter to -1, not only the
                                // customer-parameter one.
                                for (int i = 0; i < changeCounters.Count; i++)
                                {
                                    cc = (ChangeCounter)changeCounters[i];
                                    cc.CounterInstance = -1;
                                }

                                state = States.standardParameter;
                            }
                        }
                    }
                    break;

                case States.standardParameter:
                    // A new packet is built on every entry, including retries from
                    // waitingStandardParameter, and the item list is rebuilt with it.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                    items = getUploadItemList();
                    for (int i = 0; i < items.Count; i++)
                    {
                        upDownloadItemP3 it = items[i] as upDownloadItemP3;
                        VvoG3Transaction linkedTransaction = it.LinkedTransaction;

                        // SubIndex 0 selects the overload without a subindex; any other value is
                        // passed on.
                        if (it.SubIndex == 0)
                            comm.AddParameterG3(it.CommIndex, linkedTransaction.Index);
                        else
                            comm.AddParameterG3(it.CommIndex, linkedTransaction.Index, it.SubIndex);
                    }

                    state = States.waitingStandardParameter;
                    break;

                case States.waitingStandardParameter:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    // PollAsync returns false while the transfer is running, so this state repeats
                    // on later calls.
                    if (comm.PollAsync() == true)
                    {
                        commStatus = comm.GetCommStatus();
                        // Status 0 and status 1 both count as success.
                        if ((commStatus == 0) ||  // CE_OK  
						                   (commStatus == 1))  // CE_NOK_OK
                        {
                            for (int i = 0; i < items.Count; i++)
                            {
                                upDownloadItemP3 it = items[i] as upDownloadItemP3;
                                // Results are written into devData only after the whole packet
                                // succeeded, item by item in list order.
                                it.SetVariables(comm, devData, context, dictionary, parList, false);
                            }

                            state = States.minMaxValues;
                        }
                        else
                        {
                            lastError = "E" + comm.GetCommStatus() + "\n" + comm.GetErrorText();
                            // lastError is set before the retry decision, so it holds the last
                            // failure when retries run out and the job goes to doneError.
                            if (retryManager.RetryCheck(comm))
                                state = States.standardParameter;
                            else
                                state = States.doneError;
                        }
                    }
                    break;

                case States.minMaxValues:
                    {
                        // The request is built even when loadMinMaxValues is false and no sub-job
                        // is created.
                        JobRequestData jR = new JobRequestData();
                        jR.JobType = JobTypes.uploadMinMaxP3;
                        jR.SpecificData = "<uploadMinMaxP3/>";

                        if (loadMinMaxValues == true)
                        {
                            uploadMinMax = new CommJobUploadMinMaxP3(jR, commServer, devData, parList, transactionsList, context, dictionary);
                            state = States.waitMinMaxValues;
                        }
                        else
                            state = States.doneOK;
                    }
                    break;

                case States.waitMinMaxValues:
                    // The sub-job's own progress is not used; a fixed 0.5 is reported for the
                    // whole step.
                    progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                    uploadMinMax.DoJob();
                    if (uploadMinMax.JobState == JobStates.done)
                    {
                        // Both outcomes continue to doneOK, which sets Success to true again.
                        Success = uploadMinMax.Success;
                        if (Success == false)
                        {
                            state = States.doneOK;  // even if no data could be downloaded progess to the end of uploading
                        }
                        else
                        {
                            state = States.doneOK;
                        }
                    }
                    break;

                case States.doneOK:
                    // The function set is looked up by the context's namespace; the same argument
                    // object is shared by all later calls in this state.
                    DtmLibrary.DtmMethodsBase dtmFunctions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    DtmMethodArgument methodArgument = new DtmMethodArgument(devData, context, dictionary);

                    // Actions run in the order they were added, each with a null third argument.
                    foreach (string s in postReadActions)
                    {
                        dtmFunctions.InvokeFunction(
                            s,
                            methodArgument,
                            null);
                    }

                    // Runs after the post-read actions and compares against the serial number
                    // captured in notStarted.
                    dtmFunctions.PostReadCheckSerialNumber(
                         serialNumberOld,
                         methodArgument);

                    // Each counter's device value is stored in the devData variable of the same
                    // name, and that variable is marked fully loaded.
                    for (int i = 0; i < changeCounters.Count; i++)
                    {
                        DtmLibrary.ChangeCounter cc = (DtmLibrary.ChangeCounter)changeCounters[i];
                        devData.GetVariable(cc.Name).ValueLong = cc.CounterDevice;
                        devData.GetVariable(cc.Name).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }

                    // Protection states are derived from devData after all uploaded values and
                    // counters have been written.
                    KeyStorage ks = new KeyStorage(context.ToolsMyZalvarenClientPath);
                    ks.WriteProtectionState(
                        dtmFunctions.GetKeyStorageProtectionStatesV2(methodArgument));

                    // Called last, so values written during the upload are not left flagged as
                    // modified.
                    devData.ResetModified();

                    Success = true;
                    progress = new ProgressInfo(jobType, "", 100, false);
                    jobDone = true;
                    break;

                case States.doneError:
                    // Reached from failed loaders, exhausted retries or cancel; cancel sets
                    // jobDone itself and never enters this case.
                    Success = false;
                    progress = new ProgressInfo(jobType, "", 100, false);
                    jobDone = true;
                    break;
            }

            return;
        }
    }
}
