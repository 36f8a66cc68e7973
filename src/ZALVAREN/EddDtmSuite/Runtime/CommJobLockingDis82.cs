/*
 * Locks or unlocks a device that is not in SIL mode, using a PIN. The action and the PIN come from
 * an XML request. The doJob state machine writes the PIN to the lock or unlock parameter chosen by
 * the device's current lock state. It then reads back the device lock state and retries that read
 * until the value matches the expected result or the timeout ends. The new lock state and whether
 * the action worked are kept in fields and handed out by GetSpecificData. VariablesChanged tells
 * the caller whether the requested action counts as changing the device variables.
 */
using System;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobLockingDis82 : CommJob
    {
        /// <summary>
        /// checkAction falls back to initAction while a read fails and the timeout has not ended,
        /// so those two states can repeat.
        /// </summary>
        enum States
        {
            notStarted,
            checkPin,
            waitLockUnlock,
            initAction,
            checkAction,
            doneOK,
            doneError
        }

        private States state;

        /// <summary>
        /// These three come from attributes on the request XML's root element.
        /// </summary>
        private SilFunctions.Actions action;
        private int pin;
        /// <summary>
        /// True only when the attribute is exactly "1"; if the attribute is missing, GetAttribute
        /// returns an empty string, which gives false.
        /// </summary>
        private bool verifyResult;

        /// <summary>
        /// False unless the read-back confirms the change; a denied unlock also leaves it false but
        /// still ends in doneOK.
        /// </summary>
        private bool actionSuccessful;

        private DtmContext context;
        /// <summary>
        /// Starts as the context's lock state when the job is created and is switched to the
        /// opposite state only after a confirmed lock or unlock; it is reported as the final state.
        /// </summary>
        private DtmContext.DeviceLockStates silState;
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;

        private int commStatus;
        private CommPacket comm;

        private TimeoutCheck timeout;

        public CommJobLockingDis82(JobRequestData initData, NetCommWrapper commServer,
                                DtmContext context,
                                InstanceVariables devData, Parameters parList, Transactions transactionsList,
                                TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.lockingDis82;
            state = States.notStarted;
            this.context = context;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;

            // LoadXml throws on malformed XML, and int.Parse throws when the action attribute is
            // missing or not a number, so a bad request fails in the constructor.
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(initData.SpecificData);

            action = (SilFunctions.Actions)int.Parse(xDoc.DocumentElement.GetAttribute("action"));
            pin = DtmMethodsBase.IntParse(xDoc.DocumentElement.GetAttribute("pin"));
            verifyResult = xDoc.DocumentElement.GetAttribute("verifyResult") == "1";

            silState = context.OnlineInfo.LockState;

            // Sixty-unit window for the confirmation read. It is created again once the write
            // succeeded, so it limits the reads and their retries from then on.
            timeout = new TimeoutCheck(60);
        }

        protected override void doJob()
        {
            if (releaseRequest)
            {				//job must be released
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
                        {
                            // Registers a progress step under the waitLockUnlock key so later
                            // GetProgressInfo calls can scale the transfer progress.
                            progressData.AddStep((int)States.waitLockUnlock, 50.0, dictionary.Text("author_sId_585"));    // Please wait ! Checking lock status...
                            state = States.checkPin;
                            break;
                        }
                    case States.checkPin:
                        {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                            // The write depends on the device's current lock state: a locked
                            // device gets the unlock index and a device in parameterization gets
                            // the lock index, with the PIN as data in both cases.
                            switch (context.OnlineInfo.LockState)
                            {
                                case DtmContext.DeviceLockStates.lockedNotSIL:        // unlock
                                    comm.AddParameter(1, 0x8a, true, IndexBytes("0,3"));  // unlock device
                                    comm.SetData(1, pin);
                                    break;

                                case DtmContext.DeviceLockStates.parameterizationNotSIL:     // locked
                                    comm.AddParameter(1, 0x8a, true, IndexBytes("0,1"));  // lock device
                                    comm.SetData(1, pin);
                                    break;
                            }

                            state = States.waitLockUnlock;

                            break;
                        }
                    case States.waitLockUnlock:
                        {
                            // Progress is refreshed on every poll, including those made while the
                            // transfer is still pending.
                            progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                            if (comm.PollAsync())
                            {
                                commStatus = comm.GetCommStatus();
                                if (commStatus == 0)
                                {
                                    // The timeout starts once, before the first confirmation
                                    // read, and is not restarted by its retries.
                                    timeout = new TimeoutCheck(60);
                                    state = States.initAction;
                                }
                                else
                                {
                                    // A failed write while unlocking counts as a denied PIN, not a
                                    // communication fault: commStatus is cleared so the caller
                                    // gets a normal result with actionSuccessful false. A failed
                                    // lock write ends in doneError instead.
                                    if (context.OnlineInfo.LockState == DtmContext.DeviceLockStates.lockedNotSIL)
                                    {
                                        commStatus = 0;
                                        lastError = dictionary.Text("author_sId_270");		// Write/Read attempt was denied by device !! Check PIN and SIL level !!
                                        actionSuccessful = false;
                                        state = States.doneOK;
                                    }
                                    else
                                    {
                                        lastError = dictionary.Text("author_sId_270");		// Write/Read attempt was denied by device !! Check PIN and SIL level !!
                                        state = States.doneError;
                                    }
                                }
                            }
                            break;
                        }
                    case States.initAction:
                        {
                            // Each pass builds a new upload packet, and the one before it is not
                            // released first.
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameter(1, 0x89, true, IndexBytes("0,0"));                   // device lock state

                            state = States.checkAction;
                            break;
                        }
                    case States.checkAction:
                        {
                            progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                            if (comm.PollAsync())
                            {
                                commStatus = comm.GetCommStatus();
                                if (commStatus == 0)
                                {
                                    // This switch uses the context's lock state, which this class
                                    // never changes, so the expected value comes from the state at
                                    // the start. For example, starting locked, a read of 0
                                    // confirms the unlock and any other value counts as denied.
                                    switch (context.OnlineInfo.LockState)
                                    {
                                        case DtmContext.DeviceLockStates.lockedNotSIL:
                                            if (comm.GetDataInt(1) == 0)    // unlock -> success!!!
                                            {
                                                silState = DtmContext.DeviceLockStates.parameterizationNotSIL;
                                                actionSuccessful = true;
                                                state = States.doneOK;
                                            }
                                            else
                                            {
                                                lastError = dictionary.Text("author_sId_270");		// Write/Read attempt was denied by device !! Check PIN and SIL level !!
                                                state = States.doneError;
                                            }

                                            break;

                                        case DtmContext.DeviceLockStates.parameterizationNotSIL:
                                            if (comm.GetDataInt(1) == 1)    // lock -> success!!!
                                            {
                                                silState = DtmContext.DeviceLockStates.lockedNotSIL;
                                                actionSuccessful = true;
                                                state = States.doneOK;
                                            }
                                            else
                                            {
                                                lastError = dictionary.Text("author_sId_270");		// Write/Read attempt was denied by device !! Check PIN and SIL level !!
                                                state = States.doneError;
                                            }

                                            break;
                                    }
                                }                             
                                else
                                {
                                    // Only a failed read is retried; a read that returns an
                                    // unexpected value ends the job at once in doneError.
                                    if (timeout.TimeOver)
                                    {
                                        lastError = dictionary.Text("7808");		// Communication timed out
                                        state = States.doneError;
                                    }
                                    else
                                        state = States.initAction;
                                }
                            }
                            break;
                        }

                    case States.doneError:
                        {
                            // Both end states publish 100 percent progress; doneOK covers both
                            // confirmed actions and a denied unlock.
                            progress = new ProgressInfo(jobType, "", 100, false);
                            Success = false;
                            jobDone = true;
                            break;
                        }
                    case States.doneOK:
                        {
                            progress = new ProgressInfo(jobType, "", 100, false);
                            Success = true;
                            jobDone = true;
                            break;
                        }
                }
            }
        }

        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }

        public override void GetSpecificData(ref CommServiceResult res)
        {
            // The requested action is copied into the result in both branches, so the caller
            // always learns which action the result belongs to.
            CsrLocking locking = new CsrLocking();
            locking.Action = action;
            // Unlike the adjust job, the result is filled whenever commStatus is 0 and the job did
            // not end in error, so an unlock the device denied still returns Success 1 with
            // actionSuccessful false.
            if (commStatus == 0 && state != States.doneError)
            {
                locking.Success = actionSuccessful;
                locking.State = silState;

                res.SpecificData = locking;
                res.Success = 1;
            }
            else
            {
                // On error the lock state is not set; only the action and a false Success go back
                // with the error info.
                locking.Success = false;
                res.SpecificData = locking;
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
                res.Success = 0;
            }
        }

        /// <summary>
        /// Returns the instance variables passed to the constructor; this class does not change
        /// them.
        /// </summary>
        public override InstanceVariables GetVariables()
        {
            return devData;
        }

        public override bool VariablesChanged
        {
            get
            {
                // Depends only on the requested action, not on the outcome, so it is true even
                // when the unlock was denied.
                return (action == SilFunctions.Actions.writePinAndlockNotSil || action == SilFunctions.Actions.unlock);
            }
        }
    }
}
