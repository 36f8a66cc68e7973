/*
 * Runs the device exchange that switches PIN-based parameter protection on or off, one step per
 * doJob call. It first writes the requested protection mode. When enabling, it uploads the device
 * salt, hashes the ASCII PIN with that salt and writes the two hash halves. It then reads the
 * active mode back into devData and the synchronize set. For the downloadPin mode with a mode
 * other than "0", it then runs a child locking job that locks the device with the new PIN. Each
 * state either starts a transfer in comm or polls it, any failed transfer moves to doneError, and
 * results collect in the CsrAuthorization object returned by GetSpecificData.
 */
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

using System;
using System.Security.Cryptography;
using System.Text;
using System.Collections;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobAuthorizationP3V2 : CommJob
    {
        #region States for state machine

        /// <summary>
        /// Steps of the state machine driven by doJob; only the first two values have explicit
        /// numbers, and (int)state is passed to the progress calculation, so inserting a member
        /// shifts the values of the ones after it.
        /// </summary>
        private enum States
        {
            initAuthorization = 0,
            waitingAuthorization = 1,

            waitingUploadSalt,
            initRandomData,
            waitingRandomData,
            initUnlock,
            waitingUnlock,

            initActiveMode,
            waitingActiveMode,
            initSetHashTemp,
            waitingSetHashTemp,

            setToLockState,
            waitingSetToLockState,

            initDownloadPin,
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

        /// <summary>
        /// Current step; doJob switches on it once per call and each case sets the next step.
        /// </summary>
        private States state;
        /// <summary>
        /// Packet of the transfer in progress; every step that starts a transfer replaces it, so
        /// Release only reaches the latest one.
        /// </summary>
        private CommPacket comm;
        /// <summary>
        /// Status of the last finished transfer; GetSpecificData compares it with OK and reports it
        /// as the error code.
        /// </summary>
        private int commStatus;
        private ArrayList changeCounters;
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        /// <summary>
        /// Child locking job created in setToLockState and advanced from waitingSetToLockState.
        /// </summary>
        private CommJobLockingP3V2 lockingP3V2;
        private string jobMode = "";
        /// <summary>
        /// "0" means protection off; any other value, including an unset one, is treated as on by
        /// the mode and branch checks.
        /// </summary>
        private string newPinMode;
        private string newPinPw;
        /// <summary>
        /// Set by the activate and deactivate modes so the job ends after reading back the active
        /// mode instead of going on to the locking step.
        /// </summary>
        private bool activateProtectionOnly;
        /// <summary>
        /// Result object for the caller; PwPinMode is filled once the active mode has been read
        /// back.
        /// </summary>
        private CsrAuthorization sr;
        private DtmContext context;

        /// <summary>
        /// Salt read from the device, used as the second part of the PIN hash.
        /// </summary>
        private byte[] accessProtectionSalt;
        private byte[] accessProtectionRandom;

        private byte[] hashedPinGui;
        /// <summary>
        /// First and second halves of the salted PIN hash, written to the device as two separate
        /// parameters.
        /// </summary>
        private byte[] hashedTempPart1;
        private byte[] hashedTempPart2;

        private SpecialCommFunctionChangeCounter changeCounterLoader;

        #endregion

        #region Constructor/Destructor

        /// <summary>Create a job from xml</summary>
        public CommJobAuthorizationP3V2(JobRequestData initData, NetCommWrapper commServer, DtmContext context, InstanceVariables devData, Parameters parList, Transactions transactionsList, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            // Everything the job reports goes into this one object, which GetSpecificData hands
            // out whether the job succeeded or not.
            sr = new CsrAuthorization();
            this.jobType = JobTypes.authorizationP3V2;
            state = States.initAuthorization;
            this.context = context;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;

            XmlDocument xmlData = new XmlDocument();
            // SpecificData must be well-formed XML; XmlDocument.LoadXml throws on malformed text,
            // so a bad request fails here, before any state runs.
            xmlData.LoadXml(initData.SpecificData);

            // GetAttribute yields an empty string when "mode" is absent, which falls through to
            // the default case.
            this.jobMode = xmlData.DocumentElement.GetAttribute("mode");
            switch (jobMode)
            {
                // Takes the PIN and mode as given; a missing attribute leaves the field null, and
                // a null mode counts as "on" later.
                case "downloadPin":
                    if (xmlData.DocumentElement.HasAttribute("newPinPw"))
                        newPinPw = xmlData.DocumentElement.GetAttribute("newPinPw");

                    if (xmlData.DocumentElement.HasAttribute("newPinMode"))
                        newPinMode = xmlData.DocumentElement.GetAttribute("newPinMode");

                    state = States.initAuthorization;
                    break;

                // Enabling protection forces mode "1"; the PIN comes from the request.
                case "activateParameterProtection":
                    newPinMode = "1";
                    if (xmlData.DocumentElement.HasAttribute("newPinPw"))
                        newPinPw = xmlData.DocumentElement.GetAttribute("newPinPw");

                    activateProtectionOnly = true;

                    break;

                // Disabling needs no PIN from the request: both mode and PIN are fixed to "0".
                case "deactivateParameterProtection":
                    newPinMode = "0";
                    newPinPw = "0";

                    activateProtectionOnly = true;
                    break;
              
                // An unrecognised mode leaves newPinMode and newPinPw unset and the state at
                // initAuthorization.
                default:
                    return;
            }
        }

        #endregion

        #region Comm job control methods called from GUI or SL.R

        protected override void doJob()
        {
            // A cancel request overrides whatever step is pending: the job ends at once with
            // Success false and "Canceled" as the error, which GetSpecificData then reports, and
            // no final progress message is set.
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
                    case States.initAuthorization:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        this.progressData.AddStep(13, 50, dictionary.Text("Tobias_sId_160921_140108") + "...");
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

                        // Maps the string mode to the integer written to the device, e.g. "0"
                        // gives 0, while "1", "2" or null all give 1.
                        int mode = 0;
                        if (newPinMode == "0") mode = 0;
                        else                   mode = 1;

                        // The protection mode is written before any hash or readback, so a later
                        // failure leaves the device with the new mode already set.
                        comm.AddParameterG3(1, "AccessProtection_SetMode", transactionsList, 1, mode);

                        state = States.waitingAuthorization;
                        break;

                    case States.waitingAuthorization:
                        // PollAsync returning false leaves the state unchanged, so this case runs
                        // again on the next doJob call until the transfer finishes.
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                // Turning protection off needs no salt or hash, so the job goes
                                // straight to reading back the active mode.
                                if (newPinMode == "0")
                                {
                                    state = States.initActiveMode;
                                }
                                else
                                {
                                    // Enabling needs the device salt to build the PIN hash, so it
                                    // is uploaded before anything else is written.
                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                    comm.AddParameterG3(1, "AccessProtection_Salt", transactionsList, 1);
                                    state = States.waitingUploadSalt;
                                }
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;


                    case States.waitingUploadSalt:

                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                // The salt is item 1 of the upload and must be kept until
                                // initSetHashTemp hashes it with the PIN.
                                accessProtectionSalt = comm.GetDataArray(1);

                                if (newPinMode == "0")
                                    state = States.initRandomData;
                                else
                                    state = States.initSetHashTemp;                          

                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.initRandomData:

                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameterG3(1, "AccessProtection_RandomBytes", transactionsList, 1);
                        state = States.waitingRandomData;

                        break;

                    case States.waitingRandomData:

                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                accessProtectionRandom = comm.GetDataArray(1);

                                if (calculateHashGuiParts())
                                {
                                    state = States.initUnlock;
                                }
                                else
                                {
                                    lastError = dictionary.Text("104");
                                    state = States.doneError;
                                }
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.initUnlock:

                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameterG3(1, "AccessProtection_Unlock1", transactionsList, 1, hashedTempPart1);
                        comm.AddParameterG3(2, "AccessProtection_Unlock2", transactionsList, 1, hashedTempPart2);
                        state = States.waitingUnlock;
                        break;

                    case States.waitingUnlock:

                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                state = States.initActiveMode;
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.initSetHashTemp:

                        // Builds hashedTempPart1 and hashedTempPart2 from the PIN and the salt
                        // just read; the transfer is only started when the calculation reports
                        // success.
                        if (calculateHashTemps())
                        {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            // The two halves go out in one download packet as items 1 and 2.
                            comm.AddParameterG3(1, "AccessProtection_SetHashTemp1", transactionsList, 1, hashedTempPart1);
                            comm.AddParameterG3(2, "AccessProtection_SetHashTemp2", transactionsList, 1, hashedTempPart2);
                            state = States.waitingSetHashTemp;
                        }
                        else
                        {
                            lastError = dictionary.Text("104");
                            state = States.doneError;
                        }

                        break;

                    case States.waitingSetHashTemp:

                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                state = States.initActiveMode;
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.initActiveMode:
                        // Reads the mode back from the device instead of trusting the value
                        // written, so the stored state reflects what the device actually reports.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameterG3(1, "AccessProtection_ActiveMode", transactionsList, 1);
                        state = States.waitingActiveMode;
                        break;

                    case States.waitingActiveMode:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                // Stores the device's answer in devData and marks it loaded, so
                                // later reads of this variable need no new upload.
                                devData.GetVariable("AccessProtection_ActiveMode_Mode").ValueInt = comm.GetDataInt(1);
                                devData.GetVariable("AccessProtection_ActiveMode_Mode").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                                // Reports the requested mode, not the value just read, to the
                                // caller.
                                sr.PwPinMode = newPinMode;

                                // The synchronize set returned by GetSynchronizeData holds only
                                // the active-mode variable.
                                this.synchronizeData = new InstanceVariables(true);
                                this.synchronizeData.Variables.Add(devData.GetVariable("AccessProtection_ActiveMode_Mode").Clone());

                                // Example: "activateParameterProtection" sets mode "1" and
                                // activateProtectionOnly, so it ends here; only "downloadPin" with
                                // a mode other than "0" continues to the locking step.
                                if(newPinMode == "0" || activateProtectionOnly) state = States.done;
                                else                                            state = States.setToLockState;
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.setToLockState:
                    {
                        // Builds the request for a child locking job that reuses this job's GUI
                        // id, so its progress is tied to the same caller.
                        JobRequestData lockingData = new JobRequestData();
                        lockingData.GuiId = FdtInvokeId;
                        // The job type is chosen from the device type id, then the platform, then
                        // the DTM family; the first match wins, and with no match JobType keeps
                        // its default.
                        if ((context.DeviceTypeId == "160391") || (context.DeviceTypeId == "161391"))   { lockingData.JobType = JobTypes.lockingMET; }
                        else if (context.DeviceTypeId == "160820")                                      { lockingData.JobType = JobTypes.lockingMET; }
                        else if (DtmMethodsBase.IsPlicsMobile2(context.DeviceTypeId))                   { lockingData.JobType = JobTypes.lockingPM2; }
                        else if (context.Plattform == "P3") {
                            if (P3Functions.IsLockUnlockV2(context.DeviceTypeId))
                                { lockingData.JobType = JobTypes.lockingP3V2; }
                                else
                                { lockingData.JobType = JobTypes.lockingP3; }
                        }
                        else if (context.DtmFamily     == "Met-v2G1")                                   { lockingData.JobType = JobTypes.lockingP3V2; }
                        else if (context.Plattform     == "P2")                                         { lockingData.JobType = JobTypes.lockingP3V2; }

                        // The lock request carries the new PIN, so the device ends up locked under
                        // the PIN just set.
                        lockingData.SpecificData = SilFunctions.GetLockActionXmlV2(SilFunctions.Actions.lockNotSil, newPinPw, "0");
                        lockingData.HideProgress = false;
                        lockingData.SendFdtOnProgress = false;
                        // The GUI stays blocked and progress is shown while the child job runs.
                        lockingData.BlockingGui = true;
                        // The child gets the same comm server, context, device data and lists, so
                        // values it loads land in the same devData.
                        lockingP3V2 = new CommJobLockingP3V2(lockingData, commServer, context, devData, parList, transactionsList, dictionary);
                        state = States.waitingSetToLockState;
                    }
                    break;

                    case States.waitingSetToLockState:
                        // The child job is run on this job's ticks. When it reaches Done, this job
                        // ends as done or, with the child's error, as failed.
                        lockingP3V2.DoJob();
                        // Until the child reports done this case repeats on every tick; its
                        // success or error becomes this job's result.
                        if (lockingP3V2.JobState == JobStates.done)
                        {
                            if (lockingP3V2.Success)
                            {
                                state = States.done;
                            }
                            else
                            {
                                // The child's error text is passed through unchanged.
                                lastError = lockingP3V2.GetLastError();
                                state = States.doneError;
                            }
                        }
                    break;

                    case States.waitingDeactivateAuthorization:

                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameterG3(1, 520);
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

                                sr.ChangeCounterSb = devData.GetVariable("ChangeCounterSb").ValueStr;
                                state = States.done;
                            }
                            else
                            {
                                lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
                                state = States.doneError;
                            }
                        }
                        break;

                    // Terminal failure: sends a final progress message, marks the job failed and
                    // done; lastError was set by the step that failed.
                    case States.doneError:
                        progress = new ProgressInfo(jobType, "", 100, false); // send a progress message StepCount = 100    
                        this.Success = false;
                        jobDone = true;
                        break;

                    // Terminal success: same final progress message, with Success true.
                    case States.done:
                        progress = new ProgressInfo(jobType, "", 100, false); // send a progress message StepCount = 100    
                        this.Success = true;
                        jobDone = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Only the current packet is released; the child locking job is not released here.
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

        /// <summary>
        /// Returns the set built when the active mode was read; before that step it holds whatever
        /// the base class had.
        /// </summary>
        public override InstanceVariables GetSynchronizeData()
        {
            return this.synchronizeData;
        }

        #endregion

        #region Private

        private bool calculateHashGuiParts()
        {
            // concatenate pin cleartext and pd salt -> create Hash1
            byte[] pinPw    = ByteArray.AsciiToByteArray(newPinPw);
            byte[] hash1    = this.CreateHash(pinPw, this.accessProtectionSalt);

            // concatenate Hash1 and random: create Hash2
            this.hashedPinGui = this.CreateHash(hash1, this.accessProtectionRandom);    // hash 2 in documentation

            // split hash2 to hash1_1 and hash2
            int hashSize = this.hashedPinGui.Length;
            this.hashedTempPart1 = new byte[hashSize / 2];
            this.hashedTempPart2 = new byte[hashSize / 2];
            for (int pos = 0; pos < hashSize / 2; pos++)
                this.hashedTempPart1[pos] = this.hashedPinGui[pos];

            for (int pos = 16; pos < hashSize; pos++)
                this.hashedTempPart2[pos - 16] = this.hashedPinGui[pos];

            return true;
        }


        /// <summary>
        /// Hashes the ASCII bytes of the PIN followed by the salt and splits the result into two
        /// halves. For a 32-byte hash, part 1 gets bytes 0–15 and part 2 bytes 16–31, since the
        /// second loop starts at index 16; it returns true in every case.
        /// </summary>
        private bool calculateHashTemps()
        {
            byte[] pinPw = ByteArray.AsciiToByteArray(newPinPw);
            byte[] hash1     = this.CreateHash(pinPw, this.accessProtectionSalt); 

            // split hash1 to temp1 and temp2
            int hashSize = hash1.Length;
            this.hashedTempPart1 = new byte[hashSize / 2];
            this.hashedTempPart2 = new byte[hashSize / 2];
            for (int pos = 0; pos < hashSize / 2; pos++)
                this.hashedTempPart1[pos] = hash1[pos];

            for (int pos = 16; pos < hashSize; pos++)
                this.hashedTempPart2[pos - 16] = hash1[pos];

            return true;
        }

        private byte[] CreateHash(int part1, byte[] part2)
        {
            byte[] part1Array = BitConverter.GetBytes(part1);
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(part1Array);

            return this.CreateHash(part1Array, part2);
        }

        /// <summary>
        /// Concatenates part1 then part2 into one byte array before hashing, so order matters.
        /// Example: PIN "12" gives bytes 0x31 0x32, and these come first, followed by every salt
        /// byte.
        /// </summary>
        private byte[] CreateHash(byte[] part1, byte[] part2)
        {
            var hashBasis = new ArrayList(part1.Length + part2.Length);
            hashBasis.AddRange(part1);
            hashBasis.AddRange(part2);
            byte[] hashed = Encryption.CreateHash((byte[])hashBasis.ToArray(typeof(byte)));
            return hashed;
        }

        #endregion
    }
}
