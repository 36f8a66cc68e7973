/*
 * Uploads device parameters as a state machine: each doJob call handles the current state and
 * picks the next one, so the upload needs repeated calls until jobDone is set. The job first loads
 * the change counters. From those counters and the load status of the unit variables, it decides
 * which earlier data to keep. It then sends one upload packet built from the item list and writes
 * the answers into devData. Next it can run a min/max sub-job, and last it runs the post-read
 * actions and stores the counters. GetSpecificData turns the outcome into a result object, and
 * Release stops pending communication.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Upload-Job for registered dtms
    /// </summary>
    public class CommJobUploadBar1xP3 : CommJobUploadP3
    {
        /// <summary>
        /// Enumeration for statemachine-legibility
        /// </summary>
        private enum States
        {
            /// <summary>
            /// The order of these members matters: a state's integer value is the key for progress
            /// steps (waitingBaseData is 1, waitingStandardParameter is 4), and the same cast is
            /// used when progress is read, so inserting a member shifts these keys.
            /// </summary>
            notStarted,
            waitingBaseData,
            referencedParameters,           //look for units, start device scale and so
            standardParameter,
            waitingStandardParameter,
            minMaxValues,
            waitMinMaxValues,
            loadEventList,
            waitingLoadEventList,
            doneOK,
            doneError,
        };

        /// <summary>
        /// The current step of doJob. It starts at notStarted and ends at doneOK or doneError,
        /// which both set jobDone.
        /// </summary>
        private States state;
        protected SpecialCommFunctionSensLintableP3 sensLintab;

        /// <summary>
        /// Constructor
        /// </summary>
        public CommJobUploadBar1xP3(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, 
            Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, devData, parList, transactionsList, context, dictionary)
        {
            // This job reports its progress and results under the uploadGui job type.
            jobType = JobTypes.uploadGui;
            state = States.notStarted;
            // deviceName starts empty; GetSpecificData puts it into the sync-mode success result.
            deviceName = "";
            changeCounters = new ChangeCounterArrayList();
            items = new System.Collections.ArrayList();
            postReadActions = new System.Collections.ArrayList();

            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            
            // Release checks both of these for null, so they must start null.
            ac = null;
            addElectronics = null;
        

            // A null SpecificData leaves loadMinMaxValues as it is. Otherwise the flag is set when
            // the text contains LoadMinMaxValues anywhere, as a case-sensitive substring, so "<x
            // LoadMinMaxValues/>" turns on the min/max sub-job in state minMaxValues.
            if(initData.SpecificData != null)
            {
                if(initData.SpecificData.IndexOf("LoadMinMaxValues") >= 0)
                {
                    loadMinMaxValues = true;
                }
            }
        }

        /// <summary>
        /// state-machine-step
        /// </summary>
        protected override void doJob()
        {
          // A release request takes priority over every state: the job ends at once as failed with
          // lastError "Canceled", even while a packet or sub-job is still pending.
          if (releaseRequest)
          {
              state = States.doneError;
              lastError = "Canceled";
              this.Success = false;
              jobDone = true;
          }
          else
            {
                switch (state)
                {
                    case States.notStarted:
                        // Success starts true; the min/max step and the error paths change it
                        // later.
                        this.Success = true;

                        // The post-read list starts empty on each start; doneOK invokes every name
                        // it holds by then, in list order.
                        postReadActions = new System.Collections.ArrayList();

                        // Progress starts at 10 percent. The steps below give a weight of 10 to
                        // waiting for base data and 80 to waiting for the parameter packet, keyed
                        // by state number.
                        progressData.StartPerc = 10;
                        progressData.AddStep((int)States.waitingBaseData, 10, dictionary.Text("103") + ".");
                        /*      state-step               %%              other text */
                        progressData.AddStep((int)States.waitingStandardParameter, 80, dictionary.Text("103") + "...");

                        DtmMethodsBase.PrepareForChangedSerialnumber(devData, context.OnlineInfo.SerialNumber, context);

                        // The serial number is read after PrepareForChangedSerialnumber and before
                        // CopyDataFromIdentInfo; doneOK passes this value to
                        // PostReadCheckSerialNumber.
                        serialNumberOld = devData.GetVariable("Serialnumber").ValueStr;

                        CopyDataFromIdentInfo(devData, context);

                        // The loader is only created here; its first DoJob call happens one step
                        // later, in waitingBaseData.
                        changeCounterLoader = new SpecialCommFunctionChangeCounterP3(commServer, context,
                            SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
                        state = States.waitingBaseData;
                        break;
                    case States.waitingBaseData:
                        // The loader advances one step per DoJob call, so this state repeats until
                        // its CommFunctionState is done.
                        progress = progressData.GetProgressInfo((int)state, changeCounterLoader.Progress, jobType);

                        changeCounterLoader.DoJob();
                        if (changeCounterLoader.CommFunctionState == CommJob.JobStates.done)
                        {
                            if (changeCounterLoader.Success)
                            {
                                changeCounters = changeCounterLoader.ChangeCounterList;

                                if (nonSyncMode)
                                {
                                    SetStateForUnknownParameter(devData, parList, changeCounters);
                                    changeCounterLoader.SetModificationDate(devData);
                                }
                                else
                                {
                                    checkChangeCounterAfterDownload();

                                    changeCounterLoader.SetGlobalChangeCounter(devData);
                                }

                                state = States.referencedParameters;
                            }
                            else
                            {
                                // The error text is "E", the loader status, a newline and the
                                // loader message, so a status of 5 gives "E5" on the first line.
                                lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
                                state = States.doneError;
                            }
                        }
                        break;
                    // look for unit and initialize device unit
                    case States.referencedParameters:
                        // Both branches lead to standardParameter; they differ only in which
                        // earlier data is dropped before the packet is built.
                        if (nonSyncMode)
                        {
                            // load nonsync data only if device units not allready known
                            if ((devData.GetVariable("DeviceUnits_PhysicalValueUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) &&
                                (devData.GetVariable("DeviceUnits_FlowUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) &&
                                (devData.GetVariable("DeviceUnits_DensityUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) && 
                                (devData.GetVariable("DeviceUnits_PressureUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) && 
                                (devData.GetVariable("DeviceUnits_TemperatureUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                            {
                            }
                            else
                            {
                                // If even one of the five unit variables is not fully loaded, the
                                // state of all parameters is reset instead of being kept.
                                devData.ResetStateOfAllParameters();
                            }
                            state = States.standardParameter;
                        }
                        else
                        {
                            // upload SCT only in case SCP not loaded
                            ChangeCounter cc = changeCounters.GetItem("ChangeCounterCustomerParameter");
                            // Earlier data is kept only when the customer-parameter counter
                            // reports equal and all five unit variables are fully loaded; a single
                            // unloaded unit is enough to take the else branch.
                            if (cc.IsEqual() &&
                                (devData.GetVariable("DeviceUnits_PhysicalValueUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) &&
                                (devData.GetVariable("DeviceUnits_FlowUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) &&
                                (devData.GetVariable("DeviceUnits_DensityUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) && 
                                (devData.GetVariable("DeviceUnits_PressureUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) && 
                                (devData.GetVariable("DeviceUnits_TemperatureUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                            {
                                state = States.standardParameter;
                            }
                            else
                            {
                                // set counter instance to invalid, to allow upload of complete SCT
                                for (int i = 0; i < changeCounters.Count; i++)
                                {
                                    cc = (ChangeCounter)changeCounters[i];
                                    // Every counter in the list is marked with -1, not only the
                                    // customer-parameter one.
                                    cc.CounterInstance = -1;
                                }

                                state = States.standardParameter;
                            }
                        }
                        break;
                    // upload the standardparameters
                    case States.standardParameter:
                        // A new packet is built each time this state is entered, including on a
                        // retry from waitingStandardParameter, and the item list is fetched again
                        // so that the two match.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        items = this.getUploadItemList();

                        for (int i = 0; i < items.Count; i++)
                        {
                            upDownloadItemP3 temp = items[i] as upDownloadItemP3;
                            VvoG3Transaction transLocal = temp.LinkedTransaction;        //Get the transaction to this cmd_Index

                            // A SubIndex of 0 selects the overload without a sub-index; any other
                            // value is passed as the third argument.
                            if (temp.SubIndex == 0)
                                comm.AddParameterG3(temp.CommIndex, transLocal.Index);
                            else
                                comm.AddParameterG3(temp.CommIndex, transLocal.Index, temp.SubIndex);
                        }

                        state = States.waitingStandardParameter;
                        break;
                    case States.waitingStandardParameter:
                        // The block below runs only when PollAsync returns true; until then this
                        // step only updates progress and stays in the same state.
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

                        if (comm.PollAsync())
                        {
                            // Kept in a field because GetSpecificData decides on success from this
                            // value after the job has ended.
                            this.commStatus = comm.GetCommStatus();
                            switch (commStatus)
                            {
                                // VVOErrorCode is handled the same way as OK, and the received values
                                // are written into devData.
                                case (int)NetCommWrapper.VVOCommState.VVOErrorCode:			
                                case (int)NetCommWrapper.VVOCommState.OK:			
                                    // Each item copies its own values from the finished packet
                                    // into devData, in the order of the item list.
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        upDownloadItemP3 temp = items[i] as upDownloadItemP3;
                                        temp.SetVariables(comm, devData, context, dictionary, parList, false);
                                    }
                                    state = States.minMaxValues;
                                    break;
                                default:
                                    lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                    // If the retry manager allows another try, the job returns to
                                    // standardParameter and builds a new packet; otherwise it
                                    // fails with the lastError set just above.
                                    if (retryManager.RetryCheck(comm))
                                        state = States.standardParameter;
                                    else
                                        state = States.doneError;
                                    break;
                            }
                        }
                        break;
                    case States.minMaxValues:
                        // The request is built each time this state is entered, but it is used
                        // only when loadMinMaxValues is set.
                        JobRequestData jobData = new JobRequestData();
                        jobData.JobType = CommJob.JobTypes.uploadMinMaxP3;

                        jobData.SpecificData = "<uploadMinMaxP3/>";

                        if (loadMinMaxValues)
                        {
                            uploadMinMax = new CommJobUploadMinMaxP3(jobData, commServer, devData, parList, transactionsList, context, dictionary);

                            state = States.waitMinMaxValues;
                        }
                        else
                            state = States.doneOK;
                        break;
                    case States.waitMinMaxValues:
                        // This step reports a fixed fraction of 0.5, because no progress is read
                        // from the sub-job.
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);

                        // The sub-job runs one step per call. When it is done its Success is
                        // copied, and the job moves to doneOK whatever that result is.
                        uploadMinMax.DoJob();
                        if (uploadMinMax.JobState == CommJob.JobStates.done)
                        {
                            this.Success = uploadMinMax.Success;

                            if (this.Success == false)
                            {
                                state = States.doneOK;
                            }
                            else
                                state = States.doneOK;
                        }

                        break;
                    case States.doneOK:
                        // Functions are looked up by the context's namespace, so the post-read
                        // actions and protection states come from that namespace's implementation.
                        DtmMethodsBase dm = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        DtmMethodArgument m_dtmArg = new DtmMethodArgument(devData, context, dictionary);

                        for (int i = 0; i < postReadActions.Count; i++)
                        {
                            // Actions run in the order they were added, each with the shared
                            // argument object and a null third argument.
                            dm.InvokeFunction((string)postReadActions[i], m_dtmArg, null);
                        }

                        dm.PostReadCheckSerialNumber(serialNumberOld, m_dtmArg);

                        // Each counter's device value is written to the variable with the
                        // counter's name and marked as loaded, so devData ends up with the
                        // counters read from the device.
                        for (int i = 0; i < changeCounters.Count; i++)
                        {
                            ChangeCounter cc = (ChangeCounter)changeCounters[i];
                            devData.GetVariable(cc.Name).ValueLong = cc.CounterDevice;
                            devData.GetVariable(cc.Name).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                        }

                        // Protection states come from the V2 query and are written through a
                        // KeyStorage opened at the context's client path.
                        KeyStorage ks = new KeyStorage(context.ToolsMyZalvarenClientPath);
                        ks.WriteProtectionState(dm.GetKeyStorageProtectionStatesV2(m_dtmArg));

                        // Modified flags are cleared only after all the writes above, so no value
                        // set during the upload stays marked as modified.
                        devData.ResetModified();

                        this.Success = true;
                        // Progress is set straight to 100 here, whatever the weights of the
                        // earlier steps.
                        progress = new ProgressInfo(jobType, "", 100, false);
                        jobDone = true;
                        break;
                    case States.doneError:
                        // Reached from a failed counter load or from a packet failure with no
                        // retry left; the cancel path at the top of doJob sets jobDone itself and
                        // never runs this case.
                        this.Success = false;
                        progress = new ProgressInfo(jobType, "", 100, false);
                        jobDone = true;
                        break;
                }
            }
        }

        /// <summary>
        /// end the current job (error case) 
        /// </summary>
        public override void Release()
        {
            // Either object may still be null if Release is called before the state machine has
            // created it.
            if(ac != null)
            {
                ac.Cancel();
            }

            if(comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// see base
        /// </summary>
        /// <param name="res"></param>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // The result depends on the status of the last standard-parameter packet and on the
            // job result. Any status other than OK, VVOErrorCode included, or a failed job is
            // reported as an error with lastError.
            if (commStatus == (int)NetCommWrapper.VVOCommState.OK && this.Success)
            {
                // Non-sync mode returns all of devData in serialized form; sync mode returns only
                // the device name.
                if (nonSyncMode)
                {
                    CsrPageUpload pageUpload = new CsrPageUpload();
                    pageUpload.ParameterXml = devData.Serialize();
                    res.SpecificData = pageUpload;
                }
                else
                {
                    CsrUpDownload upDownload = new CsrUpDownload();
                    upDownload.DeviceName = deviceName;
                    res.SpecificData = upDownload;
                }
            }
            else
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
        }

        /// <summary>
        /// see base
        /// </summary>
        public override InstanceVariables GetVariables()
        {
            // Returns the same instance that was passed to the constructor, so callers see every
            // value this job wrote into it.
            return devData;
        }

        /// <summary>
        /// see base
        /// </summary>
        public override bool VariablesChanged
        {
            get
            {
                // Always reports a change, whether or not the upload wrote anything.
                return true;
            }
        }
    }
}
