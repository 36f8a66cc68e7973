/*
 * Runs a SIL activation or deactivation on a device as a polled job, where each doJob call
 * advances one state and the caller keeps calling until jobDone is set. It writes the requested
 * action to SilAction and polls SilAction until the device reads back 0. It then reads the
 * device-state structure to refresh the SIL flag, the lock state and the ApprovalSil variable.
 * Next it resets the change counters and reloads either the full variable set or only the change
 * counters, unless a hardware exchange was requested. The single comm field holds the packet of
 * the current step and is released before the next one is built. GetSpecificData reports the
 * outcome from commStatus, actionSuccessful, silState and silDevice.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;


namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobActivateSilP4 : CommJob
    {
        /// <summary>
        /// States run in declaration order apart from two branches. waitingChangeSil loops back to
        /// initWaitingChangeSil until the device reports 0. reload branches to waitingReload,
        /// waitingReloadChangeCounter or straight to done.
        /// </summary>
        private enum States
        {
            notStarted,
            initActivateDeactivateSil,
            waitingActivateDeactivateSil,
            initWaitingChangeSil,
            waitingChangeSil,
            reloadState,
            waitReloadState,
            reload,
            waitingReload,
            waitingReloadChangeCounter,
            done,
            doneError
        }

        private States state;
        private SilFunctions.Actions action;
        /// <summary>
        /// Set only on paths that reach done after the device state was read. GetSpecificData
        /// reports it as the action result, apart from the job's Success, so a done job whose
        /// change-counter read failed still reports the action as unsuccessful.
        /// </summary>
        private bool actionSuccessful = false;
        private int silDevice = 0;
        private int connectionState = 0;
        private int connectionBusId = 0;
        private DtmContext context;
        /// <summary>
        /// Starts as the lock state known to the context. waitReloadState replaces it with the
        /// state read from the device, remapped when connectionState is 1.
        /// </summary>
        private DtmContext.DeviceLockStates silState;
        protected CommJob reloadJob;
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        private string subDeviceTypeId;
        private SpecialCommFunctionChangeCounterP3 changeCounterLoader;
        private bool isHwExchange;
        private CommPacket comm;

        /// <summary>
        /// SpecificData must be XML whose root carries an integer action attribute; int.Parse
        /// throws if the attribute is absent (GetAttribute then returns an empty string) or not
        /// numeric. isHwExchange is true only for the exact text "1".
        /// </summary>
        public CommJobActivateSilP4(JobRequestData initData, NetCommWrapper commServer,
            DtmContext context, InstanceVariables devData, Parameters parList, 
            Transactions transactionsList, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            this.jobType = JobTypes.activateSilP4;
            this.state = States.notStarted;
            this.context = context;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
            xml.LoadXml(initData.SpecificData);
            action = (SilFunctions.Actions)int.Parse(xml.DocumentElement.GetAttribute("action"));
            isHwExchange = xml.DocumentElement.GetAttribute("isHwExchange") == "1";
            silState = context.OnlineInfo.LockState;
            silDevice = 0;

            progressData.StartPerc = 0;
            progressData.EndPerc = 100;

            // The sub-device id selects the device-state index that reloadState reads.
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            subDeviceTypeId = zalvarenSubDeviceId.SubId;
        }

        /// <summary>
        /// Status of the last polled packet, where 0 means success; GetSpecificData uses it to
        /// choose between the success result and the error result.
        /// </summary>
        private int commStatus;

        protected override void doJob()
        {
            // A release request is handled before any state runs. ResetSpecialMode is called only
            // while the SIL write or its read-back is pending, the same phase in which the normal
            // path resets it.
            if (this.releaseRequest)
            {
                if (state == States.waitingActivateDeactivateSil || state == States.initWaitingChangeSil || state == States.waitingChangeSil)
                    ResetSpecialMode();
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }
            switch (state)
            {
                // Adds three progress steps keyed 1, 2 and 8 with weights 30, 30 and 40. These
                // keys are the numeric values of initActivateDeactivateSil,
                // waitingActivateDeactivateSil and waitingReload, which are passed when progress
                // is queried. No steps are added for any other action.
                case States.notStarted:
                    if (action == SilFunctions.Actions.activateSIL)
                    {
                        progressData.AddStep(1, 30.0, dictionary.Text("text_sId_201") + "...");
                        progressData.AddStep(2, 30.0, dictionary.Text("text_sId_201") + "...");
                        progressData.AddStep(8, 40.0, dictionary.Text("text_sId_201") + "...");
                    }
                    if (action == SilFunctions.Actions.deactivateSIL)
                    {
                        progressData.AddStep(1, 30.0, dictionary.Text("text_sId_202") + "...");
                        progressData.AddStep(2, 30.0, dictionary.Text("text_sId_202") + "...");
                        progressData.AddStep(8, 40.0, dictionary.Text("text_sId_202") + "...");
                    }
                    state = States.initActivateDeactivateSil;
                    break;

                case States.initActivateDeactivateSil:
                    progress = progressData.GetProgressInfo((int)state, 1, jobType);

                    // On an I2C or BLE parent bus, the connection is reconnected with asynchronous
                    // mode inhibited or encryption suppressed before the SIL command is built.
                    if (commServer.GetBusTypeParent().ToUpper() == "I2C")
                    {
                        commServer.I2CAsynchronModeInhibition = true;
                        commServer.Reconnect();
                    }
                    if (commServer.GetBusTypeParent().ToUpper() == "BLE")
                    {
                        commServer.EncryptionSuppression = true;
                        commServer.Reconnect();
                    }

                    // The last argument to AddParameterG3 is 1 for activateSIL and 2 for every
                    // other action.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    if (action == SilFunctions.Actions.activateSIL)
                        comm.AddParameterG3(1, "SilAction", transactionsList, 1, 1);
                    else
                        comm.AddParameterG3(1, "SilAction", transactionsList, 1, 2);

                    state = States.waitingActivateDeactivateSil;
                    break;
                case States.waitingActivateDeactivateSil:
                    // Within step 2, progress follows the packet's own progress fraction.
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();

                        if (commStatus == 0)
                        {
                            state = States.initWaitingChangeSil;
                        }
                        else
                        {
                            ResetSpecialMode();
                            lastError = dictionary.Text("104");
                            state = States.doneError;
                        }
                    }
                    break;
                // This state is re-entered after every nonzero read-back and after every failed
                // poll, so SilAction is read again and again until the device reports 0.
                case States.initWaitingChangeSil:
                    comm.Release();
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, "SilAction", transactionsList, 1);

                    state = States.waitingChangeSil;
                    break;
                case States.waitingChangeSil:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();

                        if (commStatus == 0)
                        {
                            // A read-back of 0 marks the SIL change as finished. Special mode is
                            // then reset and the device state is read.
                            if (comm.GetDataInt(1) == 0)
                            {
                                ResetSpecialMode();
                                state = States.reloadState;
                            }
                            else
                                state = States.initWaitingChangeSil;
                        }
                        else
                        {
                            state = States.initWaitingChangeSil;
                        }
                    }
                    break;
                case States.reloadState:
                    comm.Release();
                    comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.DeviceState, subDeviceTypeId));
                    state = States.waitReloadState;
                    break;

                case States.waitReloadState:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // The structure is decoded as four unsigned bytes in this order: SIL
                            // flag, lock state, connection state and bus id.
                            CommPacket.VvoStructElement[] combinedInfoElements = new CommPacket.VvoStructElement[4];
                            combinedInfoElements[0] = new CommPacket.VvoStructElement("Sil_Active", "UBYTE");
                            combinedInfoElements[1] = new CommPacket.VvoStructElement("State", "UBYTE");
                            combinedInfoElements[2] = new CommPacket.VvoStructElement("ConnectionState", "UBYTE");
                            combinedInfoElements[3] = new CommPacket.VvoStructElement("BusId", "UBYTE");

                            comm.GetDataStructG3(1, ref combinedInfoElements, false);

                            silDevice = combinedInfoElements[0].GetDataByte;
                            silState = (DtmContext.DeviceLockStates)combinedInfoElements[1].GetDataByte;
                            connectionState = combinedInfoElements[2].GetDataByte;
                            connectionBusId = combinedInfoElements[3].GetDataByte;
                            // The SIL flag is kept both in silDevice, for GetSpecificData, and in
                            // the ApprovalSil instance variable.
                            devData.GetVariable("ApprovalSil").ValueInt = silDevice;

                            // When connectionState is 1, the two parameterization states are
                            // mapped to locked/unlocked states: parameterizationNotSIL becomes
                            // temporaryLockedUnlocked and parameterizationSIL becomes
                            // silJumperLockedUnlocked. All other states pass through unchanged.
                            if (connectionState == 1)
                            {
                                if (silState == DtmContext.DeviceLockStates.parameterizationNotSIL)
                                    silState = DtmContext.DeviceLockStates.temporaryLockedUnlocked;
                                if (silState == DtmContext.DeviceLockStates.parameterizationSIL)
                                    silState = DtmContext.DeviceLockStates.silJumperLockedUnlocked;
                            }

                            // Only activate and deactivate go on to a reload; any other action
                            // ends here as successful.
                            if (action == SilFunctions.Actions.activateSIL || action == SilFunctions.Actions.deactivateSIL)
                                state = States.reload;
                            else
                            {
                                actionSuccessful = true;
                                state = States.done;
                            }
                        }
                        else
                        {
                            lastError = dictionary.Text("104");
                            state = States.doneError;
                        }
                    }
                    break;
                case States.reload:
                    // Change counters and parameter states are reset before any reload, and also
                    // for a hardware exchange, which then skips the reload.
                    DtmMethodArgument rmd = new DtmMethodArgument(devData, context, dictionary);
                    DtmMethodsBase.ResetChangeCountersAndParameterStates(rmd);

                    if (isHwExchange)
                    {
                        actionSuccessful = true;
                        state = States.done;
                    }
                    else if (context.SynchronizedModeActive)
                    {
                        JobRequestData rr = new JobRequestData();
                        rr.JobType = JobTypes.uploadGui;

                        // In synchronized mode, a full GUI upload job is created here and driven
                        // one step per call in waitingReload.
                        reloadJob = CommJobFactoryP3.Upload(rr, commServer, devData, parList, transactionsList, context, dictionary, true);
                        state = States.waitingReload;
                    }
                    else
                    {
                        // Outside synchronized mode, only the change counters are uploaded,
                        // through this loader.
                        changeCounterLoader = new SpecialCommFunctionChangeCounterP3(commServer, context,
                            SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);

                        state = States.waitingReloadChangeCounter;
                    }

                    break;
                // Whether or not the change counter read succeeds, the job still ends as done; on
                // failure the unknown parameter states are simply left unset and the action is not
                // reported successful.
                case States.waitingReloadChangeCounter:
                    // The loader is advanced once per doJob call until its state is done.
                    changeCounterLoader.DoJob();

                    if (changeCounterLoader.CommFunctionState == JobStates.done)
                    {
                        P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                        if (changeCounterLoader.Success)
                        {
                            CommJobUploadP3.SetStateForUnknownParameter(devData, parList, changeCounterLoader.ChangeCounterList);
                            actionSuccessful = true;
                        }

                        state = States.done;
                    }
                    break;
                case States.waitingReload:
                    // Within step 8, progress follows the reload job's percentage scaled to 0..1.
                    progress = progressData.GetProgressInfo((int)state, reloadJob.Progress.Percent / 100.0, jobType);
                    this.reloadJob.DoJob();
                    if (this.reloadJob.JobState == JobStates.done)
                    {
                        // The job's Success comes from the reload job. On success, devData is
                        // replaced by the reloaded variables, which GetVariables then returns.
                        this.Success = this.reloadJob.Success;
                        if (!this.Success)
                        {
                            this.lastError = this.reloadJob.GetLastError();
                            state = States.doneError;
                        }
                        else
                        {
                            actionSuccessful = true;
                            state = States.done;
                            this.devData = this.reloadJob.GetVariables();
                        }
                    }
                    break;

                // Success is set again here, so reaching doneError from the failed SIL write or a
                // failed state read still reports false.
                case States.doneError:
                    progress = new ProgressInfo(jobType, "", 100, false);
                    Success = false;
                    jobDone = true;
                    break;

                case States.done:
                    progress = new ProgressInfo(jobType, "", 100, false);
                    Success = true;
                    jobDone = true;
                    break;
            }
        }

        /// <summary>
        /// Only the packet currently held in comm is released.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// commStatus reflects only the last polled packet. A failed reload job therefore still
        /// takes the first branch, with Success taken from actionSuccessful, which is false. The
        /// same holds for a job canceled before any poll, because commStatus is still 0.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            LockingResult silFunctionResult = new LockingResult();
            silFunctionResult.Action = action;
            if (commStatus == 0)
            {
                silFunctionResult.Success = actionSuccessful;
                silFunctionResult.State = silState;
                silFunctionResult.SilDevice = silDevice;
                res.SpecificData = silFunctionResult.ToString();
                res.Success = 1;
            }
            else
            {
                silFunctionResult.Success = false;
                res.SpecificData = silFunctionResult.ToString();
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
                res.Success = 0;
            }
        }

        public override InstanceVariables GetVariables()
        {
            return devData;
        }

        /// <summary>
        /// Reports changed variables for activate and deactivate, the two actions that reset the
        /// change counters and reload.
        /// </summary>
        public override bool VariablesChanged
        {
            get
            {
                return (action == SilFunctions.Actions.activateSIL || action == SilFunctions.Actions.deactivateSIL);
            }
        }

    }
}
