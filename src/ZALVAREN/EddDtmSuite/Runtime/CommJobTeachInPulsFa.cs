/*
 * Runs a teach-in as a tick-driven state machine that nests two other jobs. First it downloads the
 * tool's instance data. Afterwards it either uploads the full parameter set or loads the change
 * counters. The constructor picks parameter names from the teach-in type: current types write only
 * an adjustment action, and setpoint types write a channel and a TeachSP action. Between the
 * nested jobs this class writes the action and re-reads it until it is 0; for setpoint types it
 * then reads the teach result. When a nested download or upload succeeds, devData is replaced by
 * that job's variables.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Teaches in a switching point or a current limit: downloads pending settings first, then
    /// triggers the teach-in, waits for it, and reloads the settings from the device.
    /// </summary>
    public class CommJobTeachInPulsFa : CommJob
    {
        /// <summary>
        /// The integer values of initDownload and waitingStep1 are registered as progress step
        /// keys, and every waiting state passes its own value to GetProgressInfo.
        /// </summary>
        private enum States
        {
            notStarted,
            initDownload,
            waitingDownload,
            initStep1,
            waitingStep1,
            waitingStep2,
            loadTeachInState,
            waitingLoadTeachInState,
            reload,
            waitingReloadChangeCounter,
            waitingReload,
            doneOK,
            doneError
        }


        /// <summary>
        /// Advanced one step per doJob call; several states only build a packet or job and hand
        /// over to the waiting state that drives it.
        /// </summary>
        private States state;
        /// <summary>
        /// Set only by packets this class polls itself, never by the nested jobs.
        /// </summary>
        private int commStatus;
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;

        private CommPacket comm;
        private JobRequestData initData;
        /// <summary>
        /// Read from the request's SpecificData as a plain string, not as XML.
        /// </summary>
        string teachInType;
        /// <summary>
        /// An empty value marks a current teach-in; it skips the channel write and the result
        /// query.
        /// </summary>
        string parNameTeachInChannel;
        string parNameSwitchingOutput;
        string parNameTeachInAction;
        string parNameTeachInState;
        /// <summary>
        /// Only assigned for setpoint types, from devData at construction time.
        /// </summary>
        int teachInChannel;
        /// <summary>
        /// Holds the last teach result read from the device; current teach-ins never assign it.
        /// </summary>
        int teachInState;

        /// <summary>
        /// The factory's upload job is kept as the base CommJob, since only its DoJob, progress,
        /// state, success, error and variables are used.
        /// </summary>
        private CommJob reloadJob;
        private CommJobDownloadPulsFaP3 downloadJob;
        private SpecialCommFunctionChangeCounterP3 changeCounterLoader;
        /// <summary>
        /// Reused: it first holds the download request and is later replaced by the upload request
        /// in synchronized mode.
        /// </summary>
        JobRequestData req;

        /// <summary>
        /// All parameter names are fixed here from the teach-in type, so doJob needs only these
        /// fields and the empty-channel check.
        /// </summary>
        public CommJobTeachInPulsFa(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            this.jobType = JobTypes.teachIn;
            state = States.notStarted;

            this.initData = initData;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;


            // The string is compared with fixed type names, so any other text falls into the
            // setpoint branch below.
            this.teachInType = initData.SpecificData;
            // Current teach-ins use no channel parameter and no result parameter; the empty
            // channel name later skips the channel write and the result query.
            if (teachInType == "TeachIn_Current_Max" || teachInType == "TeachIn_Current_Min")
            {
                parNameTeachInChannel = "";
                // Maximum writes the 100 percent adjustment, minimum the 0 percent one.
                parNameTeachInAction = (teachInType == "TeachIn_Current_Max") ? "AdjustmentDirect_100_Percent" : "AdjustmentDirect_0_Percent";
            }
            else
            {
                parNameTeachInChannel = "V_SSP_TI_TeachSelect";
                // The channel is taken from devData at construction, before the download runs.
                teachInChannel = devData.GetVariable("V_SSP_TI_TeachSelect_Channel").ValueInt;
                // Any type other than "TeachIn_Sp1" or the current types is handled as setpoint 2.
                parNameSwitchingOutput = (teachInType == "TeachIn_Sp1") ? "V_SSP_SSC01_Config" : "V_SSP_SSC02_Config";
                // Only setpoint types read this result parameter after the action finishes.
                parNameTeachInState = "V_SSP_TI_TeachResult";
                parNameTeachInAction = (teachInType == "TeachIn_Sp1") ? "TeachSP1" : "TeachSP2";
            }
        }

        protected override void doJob()
        {
            // A release request ends the job in whatever state is active, including while a nested
            // job runs; the nested jobs are not advanced further.
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else
            {
                switch (state)
                {
                    case States.notStarted:
                        // Unlike a plain write job, an offline device is a failure here and ends
                        // as doneError with the generic text.
                        if (context.ConnectionState == DtmContext.ConnectionStates.onlineChecked)
                        {
                            Success = true;
                            progressData.StartPerc = 0;
                            progressData.EndPerc = 100;
                            // Reassigns the same value the constructor used, but the parameter
                            // names are not recomputed from it.
                            teachInType = initData.SpecificData;

                            // Two progress steps weight the download at 20 and the teach-in at 80,
                            // keyed by initDownload and waitingStep1.
                            progressData.AddStep((int)States.initDownload, 20, dictionary.Text("devD_vdsID_56"));
                            progressData.AddStep((int)States.waitingStep1, 80, dictionary.Text("devB_sId_220902_094842")); // teach-In


                            state = States.initDownload;
                        }
                        else
                        {
                            lastError = dictionary.Text("27023");
                            state = States.doneError;
                        }
                        break;
                    case States.initDownload:
                        // Passes a fixed progress value of 1 for the download step before the
                        // nested job is created.
                        progress = progressData.GetProgressInfo((int)state, 1, jobType);
                        // Downloads the current instance data first so the device teaches in with
                        // the settings shown in the tool.
                        DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
                        DownloadRequestInfo rinfo = new DownloadRequestInfo();
                        rinfo.InstanceDataXml = args.Variables.Serialize();
                        // DownloadAll is false, so the nested job gets only the serialized
                        // instance data and not a request to write every parameter.
                        rinfo.DownloadAll = false;
                        rinfo.SynchronizedMode = false;
                        req = new JobRequestData();
                        req.JobType = CommJob.JobTypes.downloadGui;
                        req.SpecificData = rinfo.Serialize();
                        req.HideProgress = false;
                        req.SendFdtOnProgress = false;
                        req.BlockingGui = true;
                        bool updateDeviceOnline = true;
                        // devData is passed twice and updateDeviceOnline is true; the nested job
                        // is only built here and first advanced in waitingDownload.
                        downloadJob = new CommJobDownloadPulsFaP3(req, commServer, devData, parList, transactionsList, context, dictionary, devData, updateDeviceOnline);
                        state = States.waitingDownload;
                        break;
                    case States.waitingDownload:
                        // The nested job advances one tick per tick of this job, and progress
                        // keeps the value set in initDownload while it runs.
                        downloadJob.DoJob();
                        if (downloadJob.JobState == CommJob.JobStates.done)
                        {
                            // The nested job's result becomes this job's Success, so a failed
                            // download stops the teach-in before anything is written to the
                            // device.
                            Success = downloadJob.Success;
                            if (!Success)
                            {
                                lastError = downloadJob.GetLastError();
                                state = States.doneError;
                            }
                            else
                            {
                                state = States.initStep1;
                                // Later steps use the variables from the download job.
                                devData = downloadJob.GetVariables();
                            }
                        }
                        break;

                    case States.initStep1:
                        // The channel goes in as entry 1 when the type has one, and the action
                        // flag 1 is always entry 2, so current types send a packet with only entry
                        // 2.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        if (parNameTeachInChannel != "")
                            comm.AddParameterG3(1, parNameTeachInChannel, transactionsList, 1, new Object[] { teachInChannel });
                        comm.AddParameterG3(2, parNameTeachInAction, transactionsList, 1, new Object[] { 1 });
                        state = States.waitingStep1;
                        break;
                    case States.waitingStep1:
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            // OK moves on. The VVO error code adds entry 1's parameter status as
                            // "E" plus its number. Any other status gets the generic text.
                            if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                            {
                                // An upload of the action parameter reads it back to see whether
                                // the device has finished the teach-in.
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameterG3(1, parNameTeachInAction, transactionsList, 1);
                                state = States.waitingStep2;
                            }
                            else if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                            {
                                // Only entry 1's parameter status is reported, even when the
                                // channel entry is absent for current types.
                                lastError = dictionary.Text("devC_sId_180706_152116") + ": E" + comm.GetParameterStatus(1).ToString();
                                state = States.doneError;
                            }
                            else
                            {
                                lastError = dictionary.Text("27023");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.waitingStep2:
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                            {
                                // The action is read as a single byte from the first element of
                                // entry 1.
                                CommPacket.VvoStructElement[] elems = comm.ReadDataStructG3(1);
                                // A byte value of 0 means the action has finished; otherwise the
                                // action is read again with a new packet.
                                if (elems[0].GetDataByte == 0)
                                {
                                    // Setpoint types go on to read the teach result; current
                                    // types, with an empty channel name, skip straight to the
                                    // reload.
                                    if (parNameTeachInChannel != "")
                                        state = States.loadTeachInState;
                                    else
                                        state = States.reload;
                                }
                                else
                                {
                                    // Builds a fresh read packet and stays in this state, so the
                                    // read repeats each time it completes until the byte is 0,
                                    // with no time limit.
                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                    comm.AddParameterG3(1, parNameTeachInAction, transactionsList, 1);
                                    state = States.waitingStep2;
                                }
                            }
                            else if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                            {
                                lastError = dictionary.Text("devC_sId_180706_152116") + ": E" + comm.GetParameterStatus(1).ToString();
                                state = States.doneError;
                            }
                            else
                            {
                                lastError = dictionary.Text("27023");
                                state = States.doneError;
                            }
                        }
                        break;



                    case States.loadTeachInState:
                        // Reads the teach result parameter, whose name is set only for setpoint
                        // types.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameterG3(1, parNameTeachInState, transactionsList, 1);
                        state = States.waitingLoadTeachInState;
                        break;
                    case States.waitingLoadTeachInState:
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                            {
                                CommPacket.VvoStructElement[] elems = comm.ReadDataStructG3(1);
                                // The result is read as a 16-bit unsigned value from the first
                                // element of entry 1 and kept for GetSpecificData.
                                teachInState = elems[0].GetDataUInt16;
                                switch (teachInState)
                                {
                                    // Pending, not defined, too slow, too fast and ok all continue
                                    // to the reload, so only 7 fails; 5 re-reads the result.
                                    case 0: // pending
                                        state = States.reload;
                                        break;
                                    case 1: // not defined
                                    case 2: // too slow
                                    case 3: // too fast
                                        state = States.reload;
                                        break;
                                    case 4: // ok
                                        state = States.reload;
                                        break;
                                    case 5: // in progress 
                                        // Goes back to build a new result upload, so a result of 5
                                        // keeps re-reading until another value arrives.
                                        state = States.loadTeachInState;
                                        break;
                                    case 7: // error 
                                        // lastError is not set on this path, so this failure
                                        // carries no message from this step.
                                        state = States.doneError;
                                        break;
                                }
                            }
                            else if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                            {
                                lastError = dictionary.Text("devC_sId_180706_152116") + ": E" + comm.GetParameterStatus(1).ToString();
                                state = States.doneError;
                            }
                            else
                            {
                                lastError = dictionary.Text("27023");
                                state = States.doneError;
                            }
                        }
                        break;




                    case States.reload:
                        {
                            // alle ValueApplied- und ValueOnline-Elemente des devData löschen
                            DtmMethodArgument args1 = new DtmMethodArgument(devData, context, dictionary);
                            // Change counters are reset before reloading so every parameter is
                            // seen as changed on the device.
                            DtmMethodsBase.ResetChangeCountersAndParameterStates(args1);
                            // ChangeCounter vom Messgerät abfragen
                            if (context.SynchronizedModeActive)
                            {
                                // A new request replaces the download request; the factory-built
                                // upload job is first advanced in waitingReload.
                                req = new JobRequestData();
                                req.JobType = CommJob.JobTypes.uploadGui;
                                // In synchronized mode the whole parameter set is uploaded;
                                // otherwise only change counters are loaded.
                                reloadJob = CommJobFactoryP3.Upload(req, commServer, devData, parList, transactionsList, context, dictionary, true);
                                state = States.waitingReload;
                            }
                            else
                            {
                                // The change counter loader is only constructed here and driven
                                // tick by tick in waitingReloadChangeCounter.
                                changeCounterLoader = new SpecialCommFunctionChangeCounterP3
                                                  (commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
                                state = States.waitingReloadChangeCounter;
                            }
                            break;
                        }
                    case States.waitingReloadChangeCounter:
                        {
                            // The loader reports completion through CommFunctionState rather than
                            // JobState.
                            changeCounterLoader.DoJob();
                            if (changeCounterLoader.CommFunctionState == CommJob.JobStates.done)
                            {
                                if (changeCounterLoader.Success)
                                {
                                    // Only a successful load sets parameter states from the loaded
                                    // change counter list; devData stays the download job's
                                    // instance on this path.
                                    CommJobUploadP3.SetStateForUnknownParameter(devData, parList, changeCounterLoader.ChangeCounterList);
                                }
                                // A failed change counter load still ends as doneOK and leaves
                                // Success true.
                                state = States.doneOK;
                            }
                            break;
                        }
                    case States.waitingReload:
                        reloadJob.DoJob();
                        // Upload progress in percent is scaled to a 0 to 1 fraction.
                        progress = progressData.GetProgressInfo((int)state, reloadJob.Progress.Percent / 100.0, jobType);
                        if (reloadJob.JobState == CommJob.JobStates.done)
                        {
                            // The upload job's result becomes this job's Success and, on failure,
                            // its error text.
                            Success = reloadJob.Success;
                            if (!Success)
                            {
                                lastError = reloadJob.GetLastError();
                                state = States.doneError;
                            }
                            else
                            {
                                state = States.doneOK;
                                // devData is replaced by the uploaded variables, which
                                // GetVariables then returns.
                                devData = reloadJob.GetVariables();
                            }
                        }
                        break;
                    case States.doneOK:
                        // Terminal states can run on later ticks; each sets jobDone and leaves the
                        // state unchanged.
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
            }
        }

        /// <summary>
        /// Only the current packet is released; the nested download and upload jobs are not touched
        /// here.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }

        public override void GetSpecificData(ref CommServiceResult res)
        {
            // commStatus reflects only the last packet polled by this class, so failures inside
            // the nested jobs do not change it.
            if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
            {
                // teachInState stays 0 for current teach-ins, which never read the result.
                res.SpecificData = teachInState.ToString();
            }
            else
            {
                // The error code is the numeric comm status, paired with lastError, which may be
                // unset after a result of 7.
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }
        /// <summary>
        /// Returns whichever devData is current: the constructor's, the download job's, or the
        /// upload job's after a successful reload.
        /// </summary>
        public override InstanceVariables GetVariables()
        {
            return devData;
        }
    }
}
