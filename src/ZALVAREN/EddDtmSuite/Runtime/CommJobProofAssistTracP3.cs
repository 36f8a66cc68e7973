/*
 * Runs one proof-assist action on a device, chosen by the first ';'-separated field of
 * SpecificData, as a state machine that moves one step on each doJob call. The constructor uses
 * the nested Setup builders to choose the start state and the progress steps. The possible actions
 * are writing a simulation enable flag and value, restarting the device, or saving proof-assist
 * data through a CommJobAssistData sub-job, which may be followed by writing an event storage
 * entry. Most actions send a packet or create a sub-job in an init state, poll it in a waiting
 * state, and then move to doneOK or doneError, which set Success and jobDone. commStatus,
 * lastError and jobSelection feed GetSpecificData, which reports the result to the framework.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using static ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobProofAssistTracP3 : CommJob
    {
        #region States

        /// <summary>
        /// There are four chains: restart (0 to 3), simulation write (4 and 5), save (6 and 7, then
        /// 8 and 9 for a final save), and the two end states.
        /// </summary>
        public enum States
        {
            initRestart = 0,
            waitingRestart = 1,
            waitingRestartStep2 = 2,
            waitingRestartTime = 3,
            initSimulationValue = 4,
            waitingSimulationValue = 5,
            initSaveWorkInProgress = 6,
            waitingSaveWorkInProgress = 7,
            initSaveEventStorageEntry = 8,
            waitingSaveEventStorageEntry = 9,
            doneOK = 10,
            doneError = 11
        }

        #endregion

        #region private Variables

        /// <summary>
        /// Set by the Setup builders in the constructor. If no selection case matches, it keeps its
        /// default initRestart.
        /// </summary>
        private States state;
        private CommPacket comm;
        /// <summary>
        /// Holds the status of the last packet that was polled; it stays 0 for actions that never
        /// poll a packet.
        /// </summary>
        private int commStatus;
        private InstanceVariables devData;
        private Parameters paramList;
        private Transactions transactionsList;
        private DtmContext context;
        /// <summary>
        /// Holds the struct elements for the packet being built; it is rebuilt for each write.
        /// </summary>
        private CommPacket.VvoStructElement[] data;
        /// <summary>
        /// The deadline used by the restart states; a state passes once DateTime.Now is later than
        /// this.
        /// </summary>
        private DateTime waitTime;
        private double simuValue;
        /// <summary>
        /// 1 to start and 0 to stop a simulation; it is also written into
        /// ProofAssist_SimulationActive after a successful write.
        /// </summary>
        private int simuEnabled;
        /// <summary>
        /// The parameter number that Vvo3IndexNo gives for the structure and the device type.
        /// </summary>
        private int simuParameter;
        /// <summary>
        /// The first field of SpecificData. It decides whether a save goes on to the event storage
        /// entry, and it is returned on error.
        /// </summary>
        private string jobSelection = "";
        private CommJobAssistData assistData;

        #endregion

        #region public accessors
        public States State
        {
            get { return state; }
        }

        public int SimulationEnabled
        {
            get { return simuEnabled; }
        }

        public double SimulationValue
        {
            get { return simuValue; }
        }

        public int SimulationParameterNumber
        {
            get { return simuParameter; }
        }

        #endregion

        #region SetupSteps

        /// <summary>
        /// Fluent builders: a factory creates a settings object, optional calls adjust it, and an
        /// Apply call writes it into the job's private fields and sets the start state. Nested
        /// classes can reach the outer job's private members.
        /// </summary>
        private class Setup
        {
            public static SetupSimulation StartOf(Vvo3Struct structure, double value)
            {
                return new SetupSimulation(enabled: true, structure: structure, value: value);
            }

            public static SetupSimulation StopOf(Vvo3Struct structure)
            {
                // A stop writes Enable 0; the Value field is still sent, with this fixed number.
                return new SetupSimulation(enabled: false, structure: structure, value: 4);
            }

            public static WorkInProgress SaveWorkInProgressWith(string jobType)
            {
                return new WorkInProgress(jobType);
            }

            internal static SetupRestartDevice RestartOfDevice()
            {
                return new SetupRestartDevice();
            }


            public class SetupSimulation
            {
                private readonly bool _enabled;
                private readonly double _value;
                private readonly Vvo3Struct _structure;
                private bool _withProgress;

                public SetupSimulation WithProgress()
                {
                    _withProgress = true;
                    return this;
                }

                public SetupSimulation WithoutProgress()
                {
                    _withProgress = false;
                    return this;
                }

                /// <summary>
                /// Copies the settings into the job and starts at initSimulationValue. With
                /// progress on, it adds one step at 50 percent keyed by that state.
                /// </summary>
                public void AndApplyTo(CommJobProofAssistTracP3 commJob)
                {
                    commJob.simuEnabled = _enabled ? 1 : 0;
                    commJob.simuValue = _value;
                    commJob.simuParameter = P3Functions.Vvo3IndexNo(_structure, commJob.context.DeviceTypeId);
                    commJob.state = States.initSimulationValue;

                    if (_withProgress)
                    {
                        // The text key is chosen by whether the simulation is being started or
                        // stopped.
                        var message = commJob.dictionary.Text(_enabled ? "jdoe_sId_121112_163323" : "jdoe_sId_121113_161932");
                        commJob.progressData.AddStep((int)commJob.state, 50, message);
                    }
                }

                /// <summary>
                /// Writes the stop only if ProofAssist_SimulationActive is non-zero. Otherwise
                /// nothing is sent and the first doJob call goes straight to doneOK.
                /// </summary>
                public void AndIfSimulationActiveApplyTo(CommJobProofAssistTracP3 commJob)
                {
                    if(commJob.devData.GetVariable("ProofAssist_SimulationActive").ValueInt != 0)
                    {
                        AndApplyTo(commJob);
                    }
                    else
                    {
                        commJob.state = States.doneOK;
                    }
                }

                internal SetupSimulation(bool enabled, Vvo3Struct structure, double value)
                {
                    this._enabled = enabled;
                    this._value = value;
                    this._structure = structure;
                    this._withProgress = false;
                }
            }

            public class WorkInProgress
            {
                private readonly string _jobValue;

                public void AndApplyTo(CommJobProofAssistTracP3 commJob)
                {
                    // Step key 6 is the numeric value of initSaveWorkInProgress, and its percent
                    // is 0.
                    commJob.progressData.AddStep(6, 0, commJob.dictionary.Text("asmith_vdsID_184"));
                    DtmMethodArgument arg = new DtmMethodArgument(commJob.devData, commJob.context, commJob.dictionary, 0, commJob.paramList);
                    PulsP4Functions fcts = new PulsP4Functions();
                    // Runs synchronously inside the job's constructor, before any doJob call, on
                    // an argument that wraps devData and paramList.
                    fcts.ProofAssistReadWorkInProgressData(arg, _jobValue);
                    commJob.state = States.initSaveWorkInProgress;

                }

                internal WorkInProgress(string jobValue)
                {
                    this._jobValue = jobValue;
                }
            }

            public class SetupRestartDevice
            {
                private bool _withProgress;

                internal SetupRestartDevice()
                {
                }

                internal void AndIfNotCheckedApplyTo(CommJobProofAssistTracP3 commJob)
                {
                    //Restart is done only if ProofAssist_RestartCheck is false
                    if (commJob.devData.GetVariable("ProofAssist_RestartCheck").ValueInt == 0)
                    {
                        AndApplyTo(commJob);
                    }
                    else
                    {
                        // No restart is sent; the job only reports success.
                        commJob.state = States.doneOK;
                    }
                }


                internal void AndApplyTo(CommJobProofAssistTracP3 commJob)
                {
                    // Keys 0 and 3 are the numeric values of initRestart and waitingRestartTime.
                    // They mark 0 and 100 percent of the restart.
                    commJob.state = States.initRestart;
                    if(_withProgress)
                    {
                        commJob.progressData.AddStep(0, 0.0, commJob.dictionary.Text("7153"));
                        commJob.progressData.AddStep(3, 100.0, commJob.dictionary.Text("7153"));
                    }
                }

                internal SetupRestartDevice WithProgress()
                {
                    this._withProgress = true;
                    return this;
                }
            }
        }


        #endregion

        #region Konstructor

        /// <summary>
        /// construct a instance of CommJobProofAssistTrac
        /// </summary>
        /// <param name="initData">JobRequestData</param>
        /// <param name="commServer">NetCommWrapper</param>
        /// <param name="context">DtmContext</param>
        /// <param name="devData">InstanceVariables</param>
        /// <param name="paramList">Parameters</param>
        /// <param name="transactionsList">Transactions</param>
        /// <param name="dictionary">TextProvider</param>
        public CommJobProofAssistTracP3(JobRequestData initData, NetCommWrapper commServer, DtmContext context,
            InstanceVariables devData, Parameters paramList, Transactions transactionsList, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.proofAssistTracP3;
            this.context = context;
            this.devData = devData;
            this.paramList = paramList;
            this.transactionsList = transactionsList;
            progressData.StartPerc = 0;
            progressData.EndPerc = 100;

            // For "ProofAssistLevelSimulationStart;12.5", jobSelection is
            // "ProofAssistLevelSimulationStart" and jobData[1] is "12.5".
            string[] jobData = initData.SpecificData.Split(';');
            jobSelection = jobData[0];
            double valueSetting;

            switch (jobSelection)
            {
                case "ProofAssistFaultCurrentMinSimulationStart":
                    // The minimum and maximum starts write the same structure and differ only in
                    // the value: 3.55 or 21.7.
                    Setup.StartOf((Vvo3Struct)51, 3.55).WithProgress().AndApplyTo(this);
                    break;
                case "ProofAssistFaultCurrentMaxSimulationStart":
                    Setup.StartOf((Vvo3Struct)51, 21.7).WithProgress().AndApplyTo(this);
                    break;
                case "ProofAssistFaultCurrentMinSimulationStop":
                    Setup.StopOf((Vvo3Struct)51).WithProgress().AndApplyTo(this);
                    break;
                case "ProofAssistFaultCurrentMaxSimulationStop":
                    Setup.StopOf((Vvo3Struct)51).WithProgress().AndApplyTo(this);
                    break;
                case "StopProofAssistCurrentSimulation":
                    Setup.StopOf((Vvo3Struct)51).WithoutProgress().AndIfSimulationActiveApplyTo(this);
                    break;
                case "ProofAssistLevelSimulationStart":
                    // Double.Parse uses the current culture. It throws if the second field is
                    // missing or not a number, and the job is then not created.
                    valueSetting = Double.Parse(jobData[1]);
                    Setup.StartOf((Vvo3Struct)55, valueSetting).WithProgress().AndApplyTo(this);
                    break;
                case "ProofAssistLevelSimulationStop":
                    Setup.StopOf((Vvo3Struct)55).WithProgress().AndApplyTo(this);
                    break;
                case "ProofAssistLevelSimulationStopOnPageLeave":
                    Setup.StopOf((Vvo3Struct)55).WithoutProgress().AndIfSimulationActiveApplyTo(this);
                    break;
                case "ProofAssistRestartDevice":
                    Setup.RestartOfDevice().WithProgress().AndIfNotCheckedApplyTo(this);
                    break;
                case "ProofAssistSaveWorkInProgress":
                case "ProofAssistSaveFinal":
                    // A save with no second field passes an empty string to the read call.
                    string jobValue = jobData.Length > 1 ? jobData[1] : "";
                    Setup.SaveWorkInProgressWith(jobValue).AndApplyTo(this);
                    break;

            }
        }

        #endregion

        #region Methode

        /// <summary>
        /// This routine is called periodically and is responsible for initiating communication.
        /// It specifies the actual logic of the restart device.
        /// </summary>
        protected override void doJob()
        {
            // After a cancel during any restart wait, ResetSpecialMode runs first. The job then
            // ends with Success false and does not update progress.
            if (releaseRequest)
            {
                if (state == States.waitingRestart || state == States.waitingRestartStep2 || state == States.waitingRestartTime)
                    ResetSpecialMode();
                state = States.doneOK;
                lastError = "Canceled";
                this.Success = false;
                this.jobDone = true;
                return;
            }

            switch (state)
            {
                case States.initRestart:
                    // The restart starts at 0 percent of its first progress step.
                    progress = progressData.GetProgressInfo((int)state, 0, jobType);
                    // Both bus flags are set before the restart command and cleared in
                    // waitingRestartTime, or on a cancel or failed write before that.
                    if (commServer.GetBusTypeParent().ToUpper() == "I2C")
                    {
                        //After a restart the I2C-Multiflag is activ=> all comm.-packages ate disturbt + need a long exec-comm time
                        commServer.I2CAsynchronModeInhibition = true;
                        commServer.Reconnect();

                    }
                    if (commServer.GetBusTypeParent().ToUpper() == "BLE")
                    {
                        commServer.EncryptionSuppression = true;
                        commServer.Reconnect();
                    }


                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    // Writes a single UBYTE element "cmd" with value 1 to the StartDevice
                    // parameter.
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(Vvo3Struct.StartDevice, context.DeviceTypeId)); //VVO (index, Subindex)
                    data = new CommPacket.VvoStructElement[1];
                    data[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", 1);
                    comm.SetDataStructG3(1, ref data);

                    // The device is not read back until this 20 second deadline has passed.
                    waitTime = DateTime.Now.AddSeconds(20);//10 sec is too short for ble-restart
                    state = States.waitingRestart;
                    break;

                case States.waitingRestart:
                    // Until PollAsync reports that the packet has finished, the state does not
                    // change and the check runs again on the next call.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0) //server says OK, but device still must restart
                        {
                            // If the deadline has not passed, or the device is not connected, or
                            // communication is not possible, the state stays waitingRestart and
                            // the check repeats on later calls.
                            if (waitTime.CompareTo(DateTime.Now) == -1)//Restart Time is over, device is restarted
                                if(context.OnlineInfo.IsDeviceConnected  && context.CommunicationPossible)
                                {
                                    // Reads StartDevice back to check whether the device is up
                                    // after the restart.
                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(Vvo3Struct.StartDevice, context.DeviceTypeId)); //VVO (index, Subindex)
                                    state = States.waitingRestartStep2;
                                }
                        }
                        else
                        {
                            ResetSpecialMode();
                            state = States.doneError;
                        }
                    }

                    break;
                case States.waitingRestartStep2: //to check the device is really restarted and is up

                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // A read value of 0 means the restart has finished; any other value
                            // starts another 20 second wait and then reads again. A failed read
                            // goes back to waitingRestart, which ends the job in doneError.
                            if (comm.GetDataInt(1) == 0) //Success!
                            {
                                // After a read of 0, there is a further 10 second wait before the
                                // bus flags are cleared.
                                waitTime = DateTime.Now.AddSeconds(10);
                                state = States.waitingRestartTime;
                            }
                            else
                            {
                                waitTime = DateTime.Now.AddSeconds(20);//10 sec is too short for ble-restart
                                state = States.waitingRestart;
                            }
                        }
                        else
                        {
                            waitTime = DateTime.Now.AddSeconds(20);//10 sec is too short for ble-restart
                            state = States.waitingRestart;
                        }
                    }

                    break;

                case States.waitingRestartTime:

                    // Once the deadline has passed, the bus flags set in initRestart are cleared
                    // and the job ends in doneOK.
                    if (waitTime.CompareTo(DateTime.Now) == -1)
                    {
                        //Reset the reconnection flag
                        if (commServer.GetBusTypeParent().ToUpper() == "I2C")
                        {
                            //After a restart the I2C-Multiflag is activ=> all comm.-packages ate disturbt + need a long exec-comm time
                            commServer.I2CAsynchronModeInhibition = false;

                        }
                        if (commServer.GetBusTypeParent().ToUpper() == "BLE")
                        {
                            commServer.EncryptionSuppression = false;
                        }

                        state = States.doneOK;
                    }
                    else
                    {
                        // The elapsed time is taken as 60 minus the seconds left. For example,
                        // with 4 seconds left t is 56 and the fraction passed on is 56/60, about
                        // 0.93.
                        double t = 60 - waitTime.Subtract(DateTime.Now).TotalSeconds;
                        progress = progressData.GetProgressInfo((int)state, t / 60, jobType);
                    }
                    break;

                case States.initSimulationValue:
                    // Progress for the simulation step is reported with the value 10.0.
                    this.progress = this.progressData.GetProgressInfo((int)this.state, 10.0, this.jobType);
                    this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.download);
                    // For a level start of 12.5 the packet carries Enable = 1 (UBYTE) and Value =
                    // 12.5 (FLOAT) to simuParameter.
                    this.comm.AddParameterG3(1, simuParameter);
                    this.data = new CommPacket.VvoStructElement[2];
                    this.data[0] = new CommPacket.VvoStructElement("Enable", "UBYTE", simuEnabled);
                    this.data[1] = new CommPacket.VvoStructElement("Value", "FLOAT", simuValue);
                    this.comm.SetDataStructG3(1, ref this.data);
                    this.state = States.waitingSimulationValue;
                    break;

                case States.waitingSimulationValue:
                    if (this.comm.PollAsync())
                    {
                        this.commStatus = this.comm.GetCommStatus();
                        // Status 1 counts as success here as well as 0. The stored flag lets a
                        // later stop-on-page-leave see whether a simulation is running.
                        if (commStatus == 0 || commStatus == 1)
                        {
                            this.devData.GetVariable("ProofAssist_SimulationActive").SetOnlineValue(simuEnabled);
                            this.state = States.doneOK;
                        }
                        else
                            this.state = States.doneError;
                    }
                    break;

                case States.initSaveWorkInProgress:
                    // The sub-job runs a proofAssistData job with the request
                    // "downloadProofAssist", using this job's devData and lists.
                    JobRequestData jrd = new JobRequestData();
                    jrd.JobType = JobTypes.proofAssistData;
                    jrd.SpecificData = "downloadProofAssist";
                    assistData = new CommJobAssistData(jrd, commServer, devData, paramList, transactionsList, context, dictionary);
                    state = States.waitingSaveWorkInProgress;
                    break;

                case States.waitingSaveWorkInProgress:
                    // Each call steps the sub-job once, and this state repeats until its JobState
                    // is done.
                    assistData.DoJob();
                    if (assistData.JobState == JobStates.done)
                    {
                        if (!assistData.Success)
                        {
                            // A failed save is traced in debug output and ends the job in
                            // doneError.
                            System.Diagnostics.Debug.WriteLine("downloadSetupAssist Failure");
                            state = States.doneError;
                        }
                        else if (jobSelection == "ProofAssistSaveFinal")
                            state = States.initSaveEventStorageEntry;
                        else
                            state = States.doneOK;
                    }

                    break;

                case States.initSaveEventStorageEntry:
                    // ProofAssist_Mode 1, 2 and 3 give types 2, 3 and 4; any other mode leaves the
                    // type at 0.
                    int ProofAssistType = 0;
                    switch(devData.GetVariable("ProofAssist_Mode").ValueInt)
                    {
                        case 1:
                            ProofAssistType = 2;
                            break;
                        case 2:
                            ProofAssistType = 3;
                            break;
                        case 3:
                            ProofAssistType = 4;
                            break;
                    }
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    // Writes ProofTestResult1 through the transactions list, with ProofAssistType
                    // as its value.
                    comm.AddParameterG3(1, "ProofTestResult1", transactionsList, 1, ProofAssistType);
                    state = States.waitingSaveEventStorageEntry;
                    break;

                case States.waitingSaveEventStorageEntry:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // Only status 0 counts as success here, unlike the simulation write, which
                        // also accepts 1.
                        if (commStatus == 0)
                            state = States.doneOK;
                        else
                            state = States.doneError;
                    }
                    break;

                case States.doneOK:
                    // Progress is reported as 100 before the job is marked done, on both the
                    // success and the error path.
                    progress = new ProgressInfo(jobType, "", 100, false);
                    this.Success = true;
                    this.jobDone = true;
                    break;

                case States.doneError:
                    progress = new ProgressInfo(jobType, "", 100, false);
                    this.Success = false;
                    this.jobDone = true;
                    break;

                // Every state is handled above, so this branch does nothing.
                default:
                    break;
            }
        }


        /// <summary>
        /// try to release all open ressources
        /// </summary>
        public override void Release()
        {
            // Only the most recent packet is kept, so only that one is released.
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// copy the communication result to the csr for use in the fdt-interface
        /// </summary>
        /// <param name="res"></param>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // Success needs both a last packet status of 0 or 1 and Success true. Actions that
            // never poll a packet leave commStatus at 0, so Success alone decides.
            if ((commStatus == 0 || commStatus == 1) && Success)
            {
                //Successful: csr.SpecificData stays empty
                res.Success = 1;
                res.SpecificData = "";
            }
            else
            {
                //Error occured => return the communicatioin-status to the framework!
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
                // On error the selection text is returned, so the caller can tell which action
                // failed.
                res.SpecificData = jobSelection;

                res.Success = 0;
            }
        }


        /// <summary>
        /// returns the InstanceVariables
        /// </summary>
        /// <returns></returns>
        public override InstanceVariables GetVariables()
        {
            // Returns the devData passed in; the simulation write and the read before a save work
            // on this same object.
            return devData;
        }

        #endregion
    }
}
