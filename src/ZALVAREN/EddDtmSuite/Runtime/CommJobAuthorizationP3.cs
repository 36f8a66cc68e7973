/*
 * Writes the PIN protection mode and, when the mode enables protection, a new PIN to the device
 * through a state machine that moves one step per doJob call. Every run first writes 0 to
 * parameter 137 at index 2,0. When the requested mode is "0" that write is the whole change;
 * otherwise the PIN is written to parameter 161 and then the requested mode to parameter 137.
 * Afterwards the new mode is stored in devData's LockAdjustEnabled, a clone of it is offered
 * through GetSynchronizeData, and the change counters are reloaded into devData. GetSpecificData
 * returns the CsrAuthorization result on success and on failure alike.
 */
using System.Collections;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Progress and results live in fields, so each doJob call resumes the previous one.
    /// </summary>
    public class CommJobAuthorizationP3 : CommJob
    {
        /// <summary>
        /// States follow one path: initDownloadPin, then one or three writes, then synchronizeData,
        /// reload and waitingReload, ending in done or doneError.
        /// </summary>
        private enum States
        {
            initDownloadPin,
            waitingActivateAuthorization,
            waitingDeactivateAuthorization,
            waitingDownloadPin,
            waitingDownloadMode,
            synchronizeData,
            reload,
            waitingReload,
            done,
            doneError
        }
        private States state; //Current state
        private CommPacket comm = null;
        /// <summary>
        /// Status of the last finished packet. During the reload it keeps the last write's OK
        /// status, so a reload failure is reported with it.
        /// </summary>
        private int commStatus;
        private ArrayList changeCounters;
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        /// <summary>
        /// Requested mode string. "0" selects the deactivation path; any other value, including
        /// null when the attribute is missing, selects the activation path.
        /// </summary>
        private string newPinMode;
        /// <summary>
        /// New PIN, written only on the activation path.
        /// </summary>
        private string newPinPw;
        /// <summary>
        /// Result returned to the host. Its fields are set only after the matching write succeeds.
        /// </summary>
        private CsrAuthorization sr;
        private DtmContext context;
        /// <summary>
        /// Created in the reload state and null before it.
        /// </summary>
        private SpecialCommFunctionChangeCounter changeCounterLoader = null;

        private string jobMode = "";

        /// <summary>
        /// Authorization job for profile 3 devices
        /// </summary>
        /// <param name="initData">XMLData from Host e.g. initiator requests from menu</param>
        /// <param name="commServer">Communications object</param>
        /// <param name="devData">All device communication variables</param>
        /// <param name="parList">List of all device communication parameters</param>
        /// <param name="transactionsList">List of all device communication transactions</param>
        /// <param name="dictionary">Text dictionary to load texts from</param>
        public CommJobAuthorizationP3(JobRequestData initData, NetCommWrapper commServer, DtmContext context, InstanceVariables devData, Parameters parList,
            Transactions transactionsList, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            sr = new CsrAuthorization();
            this.jobType = JobTypes.authorizationP3;
            state = States.initDownloadPin;

            this.context = context;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(initData.SpecificData);

            // Modes: 'downloadPin'

            jobMode = doc.DocumentElement.GetAttribute("mode");
            // Only downloadPin reads the attributes. Any other mode still starts at
            // initDownloadPin, with both values null.
            switch (jobMode)
            {
                case "downloadPin":
                    if (doc.DocumentElement.HasAttribute("newPinPw")) newPinPw = doc.DocumentElement.GetAttribute("newPinPw");
                    if (doc.DocumentElement.HasAttribute("newPinMode")) newPinMode = doc.DocumentElement.GetAttribute("newPinMode");
                    this.state = States.initDownloadPin;
                    break;
            }
           }

        protected override void doJob()
        {
            if (releaseRequest)
            {
                state = States.done;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else
            switch (state)
                {
                #region Authorization Download
                case States.initDownloadPin:

                    // Starts the first write of the run.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                    progressData.AddStep((int)States.initDownloadPin, 50, dictionary.Text("Author_sId_160921_140108") + "...");
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

                    // Actual lock/unlock        
                    comm.AddParameter(1, 137, true, IndexBytes("2,0"));
                    comm.SetData(1, 0); // Device Disbale First

                    // Both paths share this first packet; they differ only in the state that polls
                    // it.
                    if (newPinMode == "0") state = States.waitingDeactivateAuthorization; // Diable Authorization Mode
                    else state = States.waitingActivateAuthorization; // Enable Authorization Mode
                    break;

                case States.waitingDeactivateAuthorization: // Disable PIN

                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();

                        if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                        {
                            // On this path the mode is recorded once the write of 0 succeeds, and
                            // no PIN is written.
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

                case States.waitingActivateAuthorization: // Step 1: set Authorization PIN Code
                    
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();

                        if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                        {
                            // The 0 write has finished; a new packet writes the PIN to parameter
                            // 161 at index 1, and waitingDownloadPin polls it.
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            comm.AddParameter(1, 161, false, IndexBytes("1"));
                            comm.SetData(1, newPinPw);

                            state = States.waitingDownloadPin;
                        }
                        else
                        {
                            // Any status other than OK ends the job with dictionary text 104, and
                            // nothing is retried.
                            lastError = dictionary.Text("104");
                            state = States.doneError;
                        }
                    }
                    break;


                case States.waitingDownloadPin: // Step 2: activate Authorization mode

                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();

                        if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                        {
                            // PwPin is set only after the device has accepted the PIN.
                            sr.PwPin = newPinPw;

                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            // The requested mode is written last, so if the PIN write fails, the
                            // device keeps the 0 written first.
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

                        if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                        {
                            // The mode is recorded only after the device has accepted it.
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
                #endregion

                case States.synchronizeData:

                    // The new mode is written into devData before cloning, so the clone carries
                    // it.
                    devData.GetVariable("LockAdjustEnabled").ValueStr = newPinMode;
                    // synchronizeData is an inherited field. Runs that end before this state leave
                    // it as it was, and GetSynchronizeData returns it unchanged.
                    synchronizeData = new InstanceVariables(true);
                    synchronizeData.Variables.Add(devData.GetVariable("LockAdjustEnabled").Clone());

                    state = States.reload;
                    break;

                case States.reload:

                    // Loader that uploads the change counters into devData; it is stepped from
                    // waitingReload.
                    changeCounterLoader = new SpecialCommFunctionChangeCounterMet(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, this.devData,
                        parList, transactionsList);

                    state = States.waitingReload;
                    break;

                case States.waitingReload:

                    // The loader advances one step per call until its CommFunctionState reaches
                    // done.
                    changeCounterLoader.DoJob();

                    if (changeCounterLoader.CommFunctionState == JobStates.done)
                    {
                        if (changeCounterLoader.Success) // Communication
                        {
                            changeCounters = changeCounterLoader.ChangeCounterList;
                            for (int i = 0; i < changeCounters.Count; i++)
                            {
                                ChangeCounter cntr = (ChangeCounter)changeCounters[i];
                                // Each counter's device value is written into the devData variable
                                // of the same name, and that variable is marked as fully loaded.
                                devData.GetVariable(cntr.Name).ValueLong = cntr.CounterDevice;
                                devData.GetVariable(cntr.Name).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            }
                            // Read after the loop, so it reflects any counter of that name just
                            // copied.
                            sr.ChangeCounterSb = devData.GetVariable("ChangeCounterSb").ValueStr;
                            state = States.done;
                        }
                        else
                        {
                            // Example: loader status 5 with message X gives E5, then a newline,
                            // then X.
                            lastError = "E" + changeCounterLoader.CommStatus + "\n" + changeCounterLoader.ErrorMessage;
                            state = States.doneError;
                        }
                    }
                    break;

                case States.doneError:
                    // Both terminal states report 100 progress and set jobDone; they differ only
                    // in Success.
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
        /// Frees only the packet of the current step; the change-counter loader is not touched.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// sr is returned in both branches. After a failed reload commStatus is still OK, but
        /// Success is false, so error info is added with the loader's message.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK &&
                Success)
            {
                // No error
                res.SpecificData = sr;
            }
            else
            {
                // Error
                res.SpecificData = sr;
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        /// <summary>
        /// Returns the clone of LockAdjustEnabled built in the synchronizeData state, or whatever
        /// the field held if that state was never reached.
        /// </summary>
        public override InstanceVariables GetSynchronizeData()
        {
            return synchronizeData;
        }
    }
}
