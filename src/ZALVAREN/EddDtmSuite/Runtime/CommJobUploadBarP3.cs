/*
 * Uploads device parameters as a state machine: each doJob call handles the current state and
 * picks the next one, and the job ends when jobDone is set. After loading the change counters, it
 * uses them and the load status of the unit variables to decide which earlier data to keep. It
 * then sends one parameter packet and copies the answers into devData. Three optional steps
 * follow, each deciding for itself whether an upload is needed: the add-electronics data, a
 * linearization table from LinTabX/LinTabY and a second one from SensLinTabX/SensLinTabY. After an
 * optional min/max sub-job, doneOK runs the post-read actions, stores the counters and clears the
 * modified flags.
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
    public class CommJobUploadBarP3 : CommJobUploadP3
    {
        /// <summary>
        /// Enumeration for statemachine-legibility
        /// </summary>
        private enum States
        {
            /// <summary>
            /// The order of these members matters: progress steps are keyed by state number
            /// (waitingBaseData is 1, waitingStandardParameter is 4, waitingLinTable is 8), and the
            /// same cast is used when progress is read.
            /// </summary>
            notStarted,
            waitingBaseData,
            referencedParameters,           //look for units, start device scale and so
            standardParameter,
            waitingStandardParameter,
            addElectronics,
            waitaddElectronics,
            linTable,
            waitingLinTable,
            linTableDif,
            waitingLinTableDif,
            minMaxValues,
            waitMinMaxValues,
            loadEventList,
            waitingLoadEventList,
            doneOK,
            doneError,
        };

        /// <summary>
        /// The current step of doJob; it moves from notStarted through the table steps to doneOK or
        /// doneError.
        /// </summary>
        private States state;
        /// <summary>
        /// Kept in a field because it is created in linTableDif and then driven over many calls in
        /// waitingLinTableDif.
        /// </summary>
        protected SpecialCommFunctionSensLintableP3 sensLintab;

        /// <summary>
        /// Constructor
        /// </summary>
        public CommJobUploadBarP3(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, 
            Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, devData, parList, transactionsList, context, dictionary)
        {
            // Progress and results are reported under the uploadGui job type.
            jobType = JobTypes.uploadGui;
            state = States.notStarted;
            deviceName = "";
            changeCounters = new ChangeCounterArrayList();
            items = new System.Collections.ArrayList();
            postReadActions = new System.Collections.ArrayList();

            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            
            // Both stay null until the addElectronics and linTable states create them.
            ac = null;
            addElectronics = null;

            // With a null SpecificData the flag stays as it is. Otherwise a case-sensitive match
            // of LoadMinMaxValues anywhere in the text, such as "<x LoadMinMaxValues/>", turns on
            // the min/max sub-job.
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
          // A release request takes priority over every state and ends the job as failed with
          // lastError "Canceled", even while a packet or table upload is pending.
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

                        // The post-read list starts empty; doneOK invokes each name it holds, in
                        // list order.
                        postReadActions = new System.Collections.ArrayList();

                        // Progress starts at 10 percent, with weights of 10, 80 and 10 for the
                        // base data, the parameter packet and the first table. No progress step is
                        // registered for the add-electronics step or the second table.
                        progressData.StartPerc = 10;
                        progressData.AddStep((int)States.waitingBaseData, 10, dictionary.Text("103") + ".");
                        /*      state-step               %%              other text */
                        progressData.AddStep((int)States.waitingStandardParameter, 80, dictionary.Text("103") + "...");
                        progressData.AddStep((int)States.waitingLinTable, 10, dictionary.Text("103") + " " + dictionary.Text("4204"));

                        DtmMethodsBase.PrepareForChangedSerialnumber(devData, context.OnlineInfo.SerialNumber, context);

                        // Read after PrepareForChangedSerialnumber and before
                        // CopyDataFromIdentInfo; doneOK passes this value to
                        // PostReadCheckSerialNumber.
                        serialNumberOld = devData.GetVariable("Serialnumber").ValueStr;

                        CopyDataFromIdentInfo(devData, context);

                        // Only created here; its first DoJob call happens in waitingBaseData on
                        // the next call.
                        changeCounterLoader = new SpecialCommFunctionChangeCounterP3(commServer, context,
                            SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
                        state = States.waitingBaseData;
                        break;
                    case States.waitingBaseData:
                        // The loader advances one step per call, so this state repeats until its
                        // CommFunctionState is done.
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
                                    // Sync mode checks the counters after a download, then records
                                    // the modification date and the current time difference in
                                    // devData.
                                    checkChangeCounterAfterDownload();

                                    changeCounterLoader.SetModificationDate(devData);
                                    changeCounterLoader.SetActualTimeDifference(devData);
                                }

                                state = States.referencedParameters;
                            }
                            else
                            {
                                // The error text is "E" and the loader status, then a newline and
                                // the message, so a status of 5 gives "E5" on the first line.
                                lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
                                state = States.doneError;
                            }
                        }
                        break;
                    // look for unit and initialize device unit
                    case States.referencedParameters:
                        // Both branches lead to standardParameter; they differ only in which
                        // earlier data is dropped.
                        if (nonSyncMode)
                        {
                            // load nonsync data only if device units not allready known
                            if ((devData.GetVariable("DeviceUnits_PhysicalValueUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) &&
                                (devData.GetVariable("DeviceUnits_FlowUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) &&
                                (devData.GetVariable("DeviceUnits_DensityUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) && 
                                (devData.GetVariable("ConfigTotalizer1_Unit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) && 
                                (devData.GetVariable("ConfigTotalizer2_Unit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) &&
                                (devData.GetVariable("DeviceUnits_TemperatureUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                            {
                            }
                            else
                            {
                                // If any of the six unit variables, the two totalizer units
                                // included, is not fully loaded, the state of all parameters is
                                // reset.
                                devData.ResetStateOfAllParameters();
                            }
                            state = States.standardParameter;
                        }
                        else
                        {
                            // upload SCT only in case SCP not loaded
                            ChangeCounter cc = changeCounters.GetItem("ChangeCounterCustomerParameter");
                            // Earlier data is kept only when the customer-parameter counter
                            // reports equal and all six unit variables are fully loaded.
                            if (cc.IsEqual() &&
                                (devData.GetVariable("DeviceUnits_PhysicalValueUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) &&
                                (devData.GetVariable("DeviceUnits_FlowUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) &&
                                (devData.GetVariable("DeviceUnits_DensityUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) && 
                                (devData.GetVariable("ConfigTotalizer1_Unit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) && 
                                (devData.GetVariable("ConfigTotalizer2_Unit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) && 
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
                        // A new packet and a new item list are built each time this state is
                        // entered, including on a retry.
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
                        // The block below runs only once PollAsync returns true; until then only
                        // progress is updated.
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

                        if (comm.PollAsync())
                        {
                            // Stored in the field that the base result reporting can read after
                            // the job ends.
                            this.commStatus = comm.GetCommStatus();
                            switch (commStatus)
                            {
                                // VVOErrorCode is handled the same way as OK. Values are copied into
                                // devData only after the whole packet has completed.
                                case (int)NetCommWrapper.VVOCommState.VVOErrorCode:			
                                case (int)NetCommWrapper.VVOCommState.OK:			
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        upDownloadItemP3 temp = items[i] as upDownloadItemP3;
                                        temp.SetVariables(comm, devData, context, dictionary, parList, false);
                                    }
                                    state = States.addElectronics;
                                    break;
                                default:
                                    lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                    // If the retry manager allows another try, the job returns to
                                    // standardParameter; otherwise it fails with the lastError
                                    // just set.
                                    if (retryManager.RetryCheck(comm))
                                        state = States.standardParameter;
                                    else
                                        state = States.doneError;
                                    break;
                            }
                        }
                        break;
                    case States.addElectronics:
                        // Created each time this state is entered; the upload runs only if
                        // UploadRequired answers true for the page parameter list, otherwise the
                        // job goes straight to the first table.
                        addElectronics = new SpecialCommFunctionAddElectronicsP3(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData);

                        if (addElectronics.UploadRequired(pageParameterList))
                            state = States.waitaddElectronics;
                        else
                            state = States.linTable;
                        break;
                    case States.waitaddElectronics:
                        // Only CommFunctionState is checked here; the function's Success is not
                        // read, and the job moves to linTable as soon as it is done.
                        addElectronics.DoJob();
                        if (addElectronics.CommFunctionState == CommJob.JobStates.done)
                        {
                            state = States.linTable;
                        }
                        break;
                    case States.linTable:
                        // The table function gets the value 128 and the LinTabX and LinTabY
                        // variables cast with as, so a variable of another type arrives as null.
                        ac = new SpecialCommFunctionLintableP3(commServer, context,
                            SpecialCommFunctions.CommFunctionOperations.upload,
                            128,
                            devData.Variables["LinTabX"] as InstanceVariableArray,
                            devData.Variables["LinTabY"] as InstanceVariableArray,
                            dictionary);
                        // The decision uses both the change counters and the page parameter list;
                        // if no upload is needed, the current table stays and the job goes to
                        // linTableDif.
                        if (ac.UploadRequired(changeCounters, pageParameterList))
                        {
                            state = States.waitingLinTable;
                        }
                        else
                        {
                            state = States.linTableDif;
                        }
                        break;
                    case States.waitingLinTable:
                        // Progress for this step follows the table function's own Progress value.
                        progress = progressData.GetProgressInfo((int)state, ac.Progress, jobType);

                        ac.DoJob();
                        if (ac.CommFunctionState == CommJob.JobStates.done)
                        {
                            if (ac.Success)
                            {
                                // On success the devData entries are set to the tables returned by
                                // GetTableX and GetTableY.
                                devData.Variables["LinTabX"] = ac.GetTableX();
                                devData.Variables["LinTabY"] = ac.GetTableY();

                                state = States.linTableDif;
                            }
                            else
                            {
                                // A failed table upload ends the job with the function's message
                                // as lastError; there is no retry for this step.
                                lastError = ac.ErrorMessage;
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.linTableDif:
                        // The second table is set up like the first from SensLinTabX and
                        // SensLinTabY. EndValue is set to 10000 before UploadRequired is called,
                        // and UploadRequired gets null instead of the page parameter list.
                        sensLintab = new SpecialCommFunctionSensLintableP3(commServer, context,
                            SpecialCommFunctions.CommFunctionOperations.upload,
                            128,
                            devData.Variables["SensLinTabX"] as InstanceVariableArray,
                            devData.Variables["SensLinTabY"] as InstanceVariableArray,
                            dictionary);
                            sensLintab.EndValue = 10000;
                        if (sensLintab.UploadRequired(changeCounters, null))
                        {
                            state = States.waitingLinTableDif;
                        }
                        else
                        {
                            state = States.minMaxValues;
                        }
                        break;
                    case States.waitingLinTableDif:
                        // This state has no registered progress step of its own; the function's
                        // Progress is still passed along.
                        progress = progressData.GetProgressInfo((int)state, sensLintab.Progress, jobType);

                        sensLintab.DoJob();
                        if (sensLintab.CommFunctionState == CommJob.JobStates.done)
                        {
                            if (sensLintab.Success)
                            {
                                // On success the SensLinTab entries are set to the returned tables
                                // before min/max values are handled.
                                devData.Variables["SensLinTabX"] = sensLintab.GetTableX();
                                devData.Variables["SensLinTabY"] = sensLintab.GetTableY();

                                state = States.minMaxValues;
                            }
                            else
                            {
                                // As with the first table, a failure ends the job with the
                                // function's message and no retry.
                                lastError = sensLintab.ErrorMessage;
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.minMaxValues:
                        JobRequestData jobData = new JobRequestData();
                        // The request is built each time this state is entered, but a sub-job is
                        // created only when loadMinMaxValues is set.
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
                        // A fixed fraction of 0.5 is reported, because no progress is read from
                        // the sub-job.
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);

                        // The sub-job runs one step per call; when it is done its Success is
                        // copied and the job moves to doneOK either way.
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
                        DtmMethodArgument m_dtmArg = new DtmMethodArgument(devData, context, dictionary);
                        // Functions are looked up by the context's namespace; the post-read
                        // actions and protection states below come from that implementation.
                        DtmMethodsBase dm = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                        for (int i = 0; i < postReadActions.Count; i++)
                        {
                            // Actions run in the order they were added, each with the shared
                            // argument object and a null third argument.
                            dm.InvokeFunction((string)postReadActions[i], m_dtmArg, null);
                        }

                        dm.PostReadCheckSerialNumber(serialNumberOld, m_dtmArg);

                        // Each counter's device value is written to the variable with the same
                        // name and marked as loaded.
                        for (int i = 0; i < changeCounters.Count; i++)
                        {
                            ChangeCounter cc = (ChangeCounter)changeCounters[i];
                            devData.GetVariable(cc.Name).ValueLong = cc.CounterDevice;
                            devData.GetVariable(cc.Name).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                        }

                        // Uses GetKeyStorageProtectionStates, not the V2 variant, and writes
                        // through a KeyStorage opened at the context's client path.
                        KeyStorage ks = new KeyStorage(context.ToolsMyZalvarenClientPath);
                        ks.WriteProtectionState(dm.GetKeyStorageProtectionStates(m_dtmArg));

                        // Cleared only after all the writes above, so nothing written during the
                        // upload stays marked as modified.
                        devData.ResetModified();

                        this.Success = true;
                        // Progress is set straight to 100 here, whatever the earlier step weights
                        // were.
                        progress = new ProgressInfo(jobType, "", 100, false);
                        jobDone = true;
                        break;
                    case States.doneError:
                        // Reached from a failed counter load, a failed table upload or a packet
                        // failure with no retry left; the cancel path sets jobDone without running
                        // this case.
                        this.Success = false;
                        progress = new ProgressInfo(jobType, "", 100, false);
                        jobDone = true;
                        break;
                }
            }
        }
    }
}
