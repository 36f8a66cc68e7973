/*
 * Runs the device exchange that sets or clears the PIN lock, one step per doJob call. It first
 * writes 0 to the lock-mode parameter. To disable the lock, that write is the whole change. To
 * enable it, the PIN is then written, followed by the requested mode. Afterwards it stores the
 * mode in devData and the synchronize set, then runs a change-counter loader and copies the
 * counters into devData. Results go to the CsrAuthorization object returned by GetSpecificData,
 * and any failed transfer moves to doneError.
 */
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

using System.Collections;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobAuthorizationPM2 : CommJob
    {
        #region States for state machine

        /// <summary>
        /// Steps driven by doJob; (int)state feeds the progress calculation, so member order
        /// matters.
        /// </summary>
        private enum States
        {
            initDownloadPin = 0,
            
            waitingActivateAuthorization,
            waitingDeactivateAuthorization,

            waitingDownloadPin,
            waitingDownloadMode,

            synchronizeData,
            reload,
            waitingReload,

            done,
            doneError,
        };

        #endregion

        #region Instance fields

        private States state;
        /// <summary>
        /// Packet of the transfer in progress; each step that starts a transfer replaces it, and
        /// Release only reaches the latest one.
        /// </summary>
        private CommPacket comm;
        /// <summary>
        /// Status of the last finished transfer, reported by GetSpecificData.
        /// </summary>
        private int commStatus;
        private ArrayList changeCounters;
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;

        private string jobMode = "";
        /// <summary>
        /// "0" selects the disable path; any other value, including null, selects the enable path.
        /// </summary>
        private string newPinMode;
        private string newPinPw;
        private CsrAuthorization sr;
        private DtmContext context;

        /// <summary>
        /// Loader that reads the change counters after the mode has changed; created in reload and
        /// advanced in waitingReload.
        /// </summary>
        private SpecialCommFunctionChangeCounter changeCounterLoader;

        #endregion

        #region Constructor/Destructor

        /// <summary>Create a job from xml</summary>
        public CommJobAuthorizationPM2(JobRequestData initData, NetCommWrapper commServer, DtmContext context, InstanceVariables devData, Parameters parList, Transactions transactionsList, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            sr = new CsrAuthorization();
            this.jobType = JobTypes.authorizationPM2;
            // If the mode is not "downloadPin", the state is set to doneError so the job ends
            // as a failure without writing to the device.
            state = States.initDownloadPin;
            this.context = context;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;

            XmlDocument xmlData = new XmlDocument();
            // Malformed SpecificData makes XmlDocument.LoadXml throw, so the job is never built.
            xmlData.LoadXml(initData.SpecificData);

            this.jobMode = xmlData.DocumentElement.GetAttribute("mode");
            switch (jobMode)
            {
                case "downloadPin":
                    // A missing attribute leaves the field null.
                    if (xmlData.DocumentElement.HasAttribute("newPinPw"))
                        newPinPw = xmlData.DocumentElement.GetAttribute("newPinPw");

                    if (xmlData.DocumentElement.HasAttribute("newPinMode"))
                        newPinMode = xmlData.DocumentElement.GetAttribute("newPinMode");

                    state = States.initDownloadPin;
                    break;

                default:
                    lastError = "Unknown job mode: " + jobMode;
                    state = States.doneError;
                    return;
            }
        }

        #endregion

        #region Comm job control methods called from GUI or SL.R

        protected override void doJob()
        {
            // A cancel request overrides any pending step: the job ends at once with Success false
            // and "Canceled", and no final progress message is set.
            if (releaseRequest)                                            // If user presses "Cancel" button
            {
                state = States.done;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else
            {
                switch (state)
                {
                    case States.initDownloadPin:

                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        this.progressData.AddStep(0, 50, dictionary.Text("Tobias_sId_160921_140108") + "...");
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        // The mode parameter is first set to 0 for both paths, so the PIN is
                        // written only while the mode is 0.
                        comm.AddParameter(1, 137, true, IndexBytes("2,0"));
                        comm.SetData(1, 0);

                        // For "0" the write above already is the requested mode, so the disable
                        // path skips the PIN and mode writes.
                        if (newPinMode == "0") state = States.waitingDeactivateAuthorization;
                        else                   state = States.waitingActivateAuthorization;

                        break;

                    case States.waitingDeactivateAuthorization:

                        // PollAsync returning false leaves the state unchanged, so the case is
                        // re-entered on the next doJob call.
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                sr.PwPinMode = newPinMode;
                                state = States.synchronizeData;
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.waitingActivateAuthorization:

                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                // The PIN is sent as a string to index 1 of the PIN parameter.
                                comm.AddParameter(1, 161, false, IndexBytes("1"));
                                comm.SetData(1, newPinPw);
                                state = States.waitingDownloadPin;
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.waitingDownloadPin:

                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                // Records the PIN in the result only after the device accepted it,
                                // then writes the requested mode.
                                sr.PwPin = newPinPw;
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                comm.AddParameter(1, 137, true, IndexBytes("2,0"));
                                comm.SetData(1, newPinMode);
                                state = States.waitingDownloadMode;
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.waitingDownloadMode:

                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                // The mode is recorded only after the device confirmed the write.
                                sr.PwPinMode = newPinMode;

                                state = States.synchronizeData;
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.synchronizeData:

                        // devData gets the new mode directly, without reading it back from the
                        // device; the synchronize set returned by GetSynchronizeData holds only
                        // this variable.
                        devData.GetVariable("LockAdjustEnabled").ValueStr = newPinMode;

                        synchronizeData = new InstanceVariables(true);
                        synchronizeData.Variables.Add(devData.GetVariable("LockAdjustEnabled").Clone());

                        state = States.reload;
                        break;

                    case States.reload:

                        changeCounterLoader = new SpecialCommFunctionChangeCounterMet(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
                        state = States.waitingReload;
                        break;

                    case States.waitingReload:
                        // Advances the loader once per tick; each finished counter is copied into
                        // devData by name and marked loaded.
                        changeCounterLoader.DoJob();
                        if (changeCounterLoader.CommFunctionState == JobStates.done)
                        {
                            if (changeCounterLoader.Success)
                            {
                                changeCounters = changeCounterLoader.ChangeCounterList;
                                for (int i = 0; i < changeCounters.Count; i++)
                                {
                                    ChangeCounter changeCounter = (ChangeCounter)changeCounters[i];
                                    devData.GetVariable(changeCounter.Name).ValueLong = changeCounter.CounterDevice;
                                    devData.GetVariable(changeCounter.Name).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                }

                                // ChangeCounterSb must be among devData's variables, since it is
                                // read from there after the loop.
                                sr.ChangeCounterSb = devData.GetVariable("ChangeCounterSb").ValueStr;
                                state = States.done;
                            }
                            else
                            {
                                // Example: loader status 5 with message "x" gives "E5\nx".
                                lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.doneError:
                        // Terminal failure, also reached on the first tick after an unknown mode;
                        // sends the final progress message and marks the job failed and done.
                        progress = new ProgressInfo(jobType, "", 100, false); // send a progress message StepCount = 100    
                        this.Success = false;
                        jobDone = true;
                        break;

                    case States.done:
                        // Terminal success with the same final progress message.
                        progress = new ProgressInfo(jobType, "", 100, false); // send a progress message StepCount = 100    
                        this.Success = true;
                        jobDone = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Only the latest packet is released; the change-counter loader is not released here.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
                comm.Release();
        }

        #endregion

        #region From GUI - command

        /// <summary>
        /// sr is returned in both cases; error info with the numeric status and lastError is added
        /// unless the last transfer was OK and the job succeeded.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (commStatus == (int)NetCommWrapper.VVOCommState.OK && Success)
            {
                res.SpecificData = sr;
            }
            else
            {
                res.SpecificData = sr;
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        public override InstanceVariables GetSynchronizeData()
        {
            return this.synchronizeData;
        }

        #endregion
    }
}
