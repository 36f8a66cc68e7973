/*
 * Runs one device access-protection job as a polled state machine over the communication wrapper:
 * unlocking, locking, or writing or changing a PIN, in some cases followed by reading back
 * verification data. The constructor parses the job's XML request and copies the lock state and
 * SIL flag from the context. After that, doJob is called repeatedly, and each call either queues a
 * CommPacket or polls the current one before moving the state on. Unlocking reads the salt and
 * random bytes, hashes the PIN in two stages, writes the two halves and then reads the result.
 * Lock paths write an action code and a one-stage hash, PIN-setting paths then read verification
 * texts in a SIL pass and possibly a NONSIL pass, and every successful path except the early
 * wait-time exit ends by rereading the device status. GetSpecificData packs the collected fields
 * into a LockingResult and copies parts of it into instance variables, so it should run after the
 * job has finished.
 */
namespace ZALVAREN.EddDtmSuite.Runtime {
    #region Using Directives
    using System;
    using System.Collections;
    using System.Xml;

    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using ZALVAREN.EddDtmSuite.Runtime.Text;
    #endregion //Using Directives

    /// <summary>
    /// Communication job for the device access protection (lock, unlock, PIN).
    /// </summary>
    public class CommJobLockingP4 : CommJob {
        #region Private Members

        /// <summary>
        /// Job states
        /// </summary>
        private enum States {notStarted, waitingWaitTime,
            /// <summary>
            /// The unlock chain runs from initStartUnlock to waitingUnlockResult. The lock chain,
            /// initStartLock and waitingStartLock, also goes through waitingUploadSalt and then
            /// continues with initSetHashTemp.
            /// </summary>
            initStartUnlock, waitingStartUnlock, waitingUploadSalt, initRandomData, waitingRandomData,
            initUnlock, waitingUnlock, initUnlockResult, waitingUnlockResult,
            initStartLock, waitingStartLock,
            initSetHashTemp, waitingSetHashTemp,
            loadStringConstant, waitLoadStringConstant,
            loadInfo, waitLoadInfo,
            /// <summary>
            /// The states from request to waitLoadCountString form the verification readback loop.
            /// It runs once with uploadParamType "SIL" and, on devices for which IsSwing is false,
            /// a second time with "NONSIL".
            /// </summary>
            request, waitRequest, waitRequestState, loadTextNo, waitLoadTextNo, loadText, waitLoadText,
            /// <summary>
            /// initWaitTimeLoop and waitingWaitTimeLoop keep rereading the lockout until it reaches
            /// zero. waitVerify only waits for the action-code-4 write to finish.
            /// </summary>
            loadCountString, waitLoadCountString, initWaitTimeLoop, waitingWaitTimeLoop, waitVerify,
            /// <summary>
            /// reloadState and waitReloadState reread the device status. done and doneError are
            /// terminal, and each sets jobDone when it is processed.
            /// </summary>
            reloadState, waitReloadState, done, doneError};
        /// <summary>
        /// state is the only value doJob switches on. GetSpecificData also compares it with
        /// doneError to choose between its success and failure branches.
        /// </summary>
        private States state;
        /// <summary>
        /// action is the integer from the "action" attribute cast to Actions. Any number outside
        /// the named cases falls into the unlock branch of waitingWaitTime.
        /// </summary>
        private DtmLibrary.SilFunctions.Actions action;
        
        private bool verifyResult;
        /// <summary>
        /// This flag is set true in waitingSetHashTemp, in waitReloadState and at the early
        /// wait-time exit. It is reported as the result's Success only when the job did not end in
        /// doneError.
        /// </summary>
        private bool actionSuccessful;
        
        /// <summary>
        /// silDevice starts as the context's cached SilDevice. When the status is reread, it is
        /// replaced by the Sil_Active byte and also copied into the ApprovalSil instance variable.
        /// </summary>
        private int silDevice;
        /// <summary>
        /// Only the value 1 has an effect. In waitReloadState it remaps the two parameterization
        /// lock states.
        /// </summary>
        private int connectionState;
        private int connectionBusId;

        private DtmContext context;
        /// <summary>
        /// This field starts from the context's cached lock state, so a job that finishes before
        /// the status reread still reports a state. waitReloadState overwrites it with the value
        /// the device reports.
        /// </summary>
        private DtmContext.DeviceLockStates silState;
        private InstanceVariables devData;
        private Parameters parList;
        /// <summary>
        /// transactionsList is passed with every name-based AddParameterG3 call, such as those for
        /// the AccessProtection_* and Verification* parameters.
        /// </summary>
        private Transactions transactionsList;

        /// <summary>
        /// This is the number of texts in the current pass, read in waitLoadTextNo. It sets both
        /// the number of parameters queued in loadText and the number of reads done in
        /// waitLoadText.
        /// </summary>
        private int verificationTextCount;
        /// <summary>
        /// verificationTextNo is reset to zero at the start of each pass and incremented once for
        /// every text decoded. It is used only in loadText's progress fraction.
        /// </summary>
        private int verificationTextNo;
        /// <summary>
        /// This holds the 20-character VerifyString read from the device. It is returned in the
        /// result and copied into SetupAssist_StringDevice, and it stays null when no verification
        /// upload ran.
        /// </summary>
        private String verificationStringConstant;
        /// <summary>
        /// verificationSnr is the 12-character serial number decoded from the
        /// PhysicalRepresentation record during verification. It is separate from the serial number
        /// held in OnlineInfo.
        /// </summary>
        private String verificationSnr;
        /// <summary>
        /// This is the text of the Performed byte. It is set only on devices for which IsPuls4x is
        /// true.
        /// </summary>
        private String falseSignalComplex;
        /// <summary>
        /// subDeviceTypeId is derived from the context's DeviceTypeId in the constructor. It is
        /// passed to every Vvo3IndexNo call, so the index used for a struct depends on the sub
        /// device type.
        /// </summary>
        private String subDeviceTypeId;

        /// <summary>
        /// This field starts as "0" and receives the count string of the last pass: the NONSIL pass
        /// on most devices, and the SIL pass on IsSwing devices.
        /// </summary>
        private String verificationTextCountString;
        /// <summary>
        /// This field receives the SIL pass's count string only when a NONSIL pass follows it.
        /// Otherwise it keeps "0".
        /// </summary>
        private String verificationSilTextCountString;

        /// <summary>
        /// The three SIL lists run in parallel, so position i in each list belongs to the same
        /// text. They stay null until waitLoadTextNo creates them for the SIL pass.
        /// </summary>
        private ArrayList verificationParamId;
        private ArrayList verificationName;
        private ArrayList verificationValue;

        /// <summary>
        /// These are the NONSIL counterparts of the three SIL lists. They are created only when the
        /// second pass reaches waitLoadTextNo, so they stay null on IsSwing devices and on paths
        /// without verification.
        /// </summary>
        private ArrayList verificationNonSilParamId;
        private ArrayList verificationNonSilName;
        private ArrayList verificationNonSilValue;

        /// <summary>
        /// Only the numeric values matter, because the request state writes the raw numbers 0, 1 or
        /// 2 into the Selection field.
        /// </summary>
        private enum EnumVerificationSelection
        {
            ChangedSilParameter,
            ChangedNonSilParameter,
            AllSilParameter,
            AllNonSilParameter,
        }

        /// <summary>
        /// This enum is cast straight from the State byte read in waitRequestState. A byte above 2
        /// gives an unnamed value, which falls into the in-work branch and is polled again.
        /// </summary>
        private enum EnumVerificationRequestState
        {
            RequestInWork,
            Ready,
            NotAvailable,
        }

        /// <summary>
        /// Any value other than exactly "SIL" is handled as the NONSIL pass in request,
        /// waitLoadTextNo, loadText and waitLoadText.
        /// </summary>
        private String uploadParamType = "SIL";


        private int lan;

        /// <summary>
        /// The salt is a raw byte array uploaded from the device. Both calculate methods use it as
        /// the second input of the first hashing stage.
        /// </summary>
        byte[] accessProtectionSalt;
        /// <summary>
        /// The random bytes are fetched only on the unlock path and stay null on lock paths, so
        /// calculateHashGuiParts must run only after waitingRandomData has filled this field.
        /// </summary>
        byte[] accessProtectionRandom;
        /// <summary>
        /// hashedPinGui holds the full second-stage hash. It is kept only as the source that is
        /// split into the two halves.
        /// </summary>
        byte[] hashedPinGui;
        /// <summary>
        /// The two halves are written to the device as two separate parameters, Part1 in slot 1 and
        /// Part2 in slot 2. Whichever calculate method ran last has filled them.
        /// </summary>
        byte[] hashedTempPart1;
        byte[] hashedTempPart2;

        /// <summary>
        /// The PIN from the "pin" attribute is hashed to unlock on the unlock path and to set the
        /// PIN on lock paths. After a successful PIN write it is also stored through KeyStorage.
        /// </summary>
        private String newPinPw;
        /// <summary>
        /// The mode defaults to "Pin" and is replaced only when the "mode" attribute is non-empty.
        /// initUnlock compares it with exactly "Pin".
        /// </summary>
        private String newPinMode;

        /// <summary>
        /// waitTimeLoop stays null unless the "waitTimeLoop" attribute is given. Only the value "1"
        /// makes the job wait out a lockout.
        /// </summary>
        private String waitTimeLoop;
        /// <summary>
        /// waitTime is the remaining lockout read in the first state. It is kept unchanged as the
        /// baseline for the loop's progress fraction and is reported as WaitTime.
        /// </summary>
        private int waitTime;

        /// <summary>
        /// When this flag is set, a PIN write skips the verification readback and goes straight to
        /// the status reread.
        /// </summary>
        private bool isHwExchange;

        /// <summary>
        /// commStatus is the status of the last packet that finished, and 0 counts as success in
        /// every state. GetSpecificData reports it in ErrInfo when the job fails.
        /// </summary>
        private int commStatus;
        /// <summary>
        /// comm is the packet currently in use. Each init step replaces it, and the wait states
        /// poll whichever packet it holds at that moment.
        /// </summary>
        private CommPacket comm;
        #endregion 
        
        #region Constructor/Destructor

        /// <summary>
        /// All per-job settings are read from attributes on the root element of
        /// initData.SpecificData. The lock state and SIL flag are copied from context.OnlineInfo
        /// here, at construction, rather than at the first doJob call.
        /// </summary>
        public CommJobLockingP4(JobRequestData initData, NetCommWrapper commServer,
            DtmContext context, InstanceVariables devData,
            Parameters parList, Transactions transactionsList,
            TextProvider dictionary) : base(initData, commServer, dictionary) {
            jobType = JobTypes.lockingP4;
            state = States.notStarted;

            this.context = context;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            isHwExchange = false;

            subDeviceTypeId = "";
            newPinMode = "Pin";
            XmlDocument doc = new XmlDocument();
            // LoadXml throws on malformed SpecificData, so a bad request fails in the constructor
            // before doJob is ever called.
            doc.LoadXml(initData.SpecificData);
            // Int32.Parse throws when the attribute is missing or not numeric. Any integer that
            // parses is accepted as an Actions value.
            action = (DtmLibrary.SilFunctions.Actions)Int32.Parse(doc.DocumentElement.GetAttribute("action"));
            newPinPw = doc.DocumentElement.GetAttribute("pin");
            // GetAttribute returns an empty string for a missing attribute, so an absent "mode"
            // and an empty one both keep "Pin".
            if (doc.DocumentElement.GetAttribute("mode") != "") newPinMode = doc.DocumentElement.GetAttribute("mode");
            if (doc.DocumentElement.GetAttribute("waitTimeLoop") != "") waitTimeLoop = doc.DocumentElement.GetAttribute("waitTimeLoop");
            // Only the exact text "1" turns on the hardware-exchange path, and any other value
            // leaves it false. The "waitTimeLoop" attribute above follows the same rule when it is
            // tested in waitingWaitTime.
            if (doc.DocumentElement.GetAttribute("hwExchange") == "1") isHwExchange = true;

            silState = context.OnlineInfo.LockState;

            verifyResult = doc.DocumentElement.GetAttribute("verifyResult") == "1";

            silDevice = context.OnlineInfo.SilDevice;

            waitTime = 0;
            // Both count strings start as "0", so GetSpecificData reports "0" for any pass that
            // never ran.
            verificationTextCountString = "0";
            verificationSilTextCountString = "0";

            // The progress range for this job is 0 to 100. progressData maps the per-state
            // fractions into this range.
            progressData.StartPerc = 0;
            progressData.EndPerc = 100;
            // The sub device ID comes from the full device type ID and then selects the struct
            // indexes returned by Vvo3IndexNo.
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            subDeviceTypeId = zalvarenSubDeviceId.SubId;
            // 44 is the default language code. The request state changes it only for locale 1031.
            lan = 44;
        }

        #endregion //Constructor/Destructor

        #region Private Functions
        /// <summary>
        /// Calculates HashGui. Part1, Salt, Pin
        /// </summary>
        private bool calculateHashGuiParts()
        {
            // This method needs both the salt and the random bytes, so it is called only from
            // waitingRandomData, after both uploads have finished.
            byte[] PinBytes = ByteArray.AsciiToByteArray(this.newPinPw);
            // The first stage hashes the ASCII PIN bytes followed by the device salt. The unlock
            // path hashes this result again with the random bytes (see below). The lock path sends
            // this first-stage hash unchanged.
            byte[] Part1And2 = CreateHash(PinBytes, accessProtectionSalt);

            // The second stage hashes the salted PIN hash followed by the device's random bytes.
            // Because of this, a captured unlock value only matches the random bytes of that one
            // unlock attempt.
            this.hashedPinGui = CreateHash(Part1And2, accessProtectionRandom);

            // The halves are sized from the actual hash length and match the two Unlock or
            // EmergencyUnlock parameters written in initUnlock.
            int totalLength = this.hashedPinGui.Length;
            this.hashedTempPart1 = new byte[totalLength / 2];
            this.hashedTempPart2 = new byte[totalLength / 2];

            for (int i = 0; i < totalLength / 2; i++) this.hashedTempPart1[i] = this.hashedPinGui[i];
            // Copies from index 16, not from totalLength / 2, so the two halves only line up when
            // the hash is 32 bytes long. For a 32-byte hash, Part1 gets bytes 0..15 and Part2 gets
            // bytes 16..31. A longer hash would overrun Part2.
            for (int i = 16; i < totalLength; i++) this.hashedTempPart2[i - 16] = this.hashedPinGui[i];
            return true;
        }

        /// <summary>
        /// Calculates HashTemps. Part1, Salt, Pin
        /// </summary>
        private bool calculateHashTemps()
        {
            // Lock paths use only the single salted stage and need no random bytes, so this can
            // run straight after the salt upload. initSetHashTemp writes its halves.
            byte[] PinBytes = ByteArray.AsciiToByteArray(this.newPinPw);
            byte[] Part1And2 = CreateHash(PinBytes, accessProtectionSalt);

            // Unlike calculateHashGuiParts, this splits the first-stage hash directly instead of
            // hashing it a second time.
            int totalLength = Part1And2.Length;
            this.hashedTempPart1 = new byte[totalLength / 2];
            this.hashedTempPart2 = new byte[totalLength / 2];

            for (int i = 0; i < totalLength / 2; i++) this.hashedTempPart1[i] = Part1And2[i];
            // This uses the same fixed offset of 16 as calculateHashGuiParts, so Part1And2 must be
            // 32 bytes for Part2 to be filled exactly.
            for (int i = 16; i < totalLength; i++) this.hashedTempPart2[i - 16] = Part1And2[i];
            return true;
        }

        /// <summary>
        /// Serialises part1 in little-endian byte order on every platform before hashing. For
        /// example, 1 becomes 01 00 00 00, so the hash input does not depend on host endianness.
        /// </summary>
        private byte[] CreateHash(int part1, byte[] part2)
        {
            byte[] part1Bytes = BitConverter.GetBytes(part1);
            if (!BitConverter.IsLittleEndian) Array.Reverse(part1Bytes);

            return CreateHash(part1Bytes, part2);
        }

        /// <summary>
        /// Hashes the two parts in order, part1 first and then part2. Swapping the arguments gives
        /// a different hash that the device will not accept.
        /// </summary>
        private byte[] CreateHash(byte[] part1, byte[] part2)
        {
            // The list is created with room for both arrays, and the combined bytes are then
            // hashed in one call.
            System.Collections.Generic.List<byte> tempOfAll = new System.Collections.Generic.List<byte>(part1.Length + part2.Length);
            tempOfAll.AddRange(part1);
            tempOfAll.AddRange(part2);

            // The length of the hash comes from Encryption.CreateHash, not from this class. The
            // splitting methods above take it from the returned array.
            byte[] res = Encryption.CreateHash(tempOfAll.ToArray());

            return res;
        }
        #endregion //Private Functions

        #region CommJob
        /// <summary>
        /// This is a polled state machine. Each call moves at most one step, and a wait state keeps
        /// returning until PollAsync reports that the current packet has finished. Any state may
        /// jump to doneError. After that, one further call sets Success and jobDone.
        /// </summary>
        protected override void doJob() {
            // A release request overrides every state, including a packet that is still in flight.
            // It marks the job as failed at once and skips doneError.
            if (this.releaseRequest) {
                // Setting doneError also makes GetSpecificData take its failure branch, whatever
                // state the job was in when it was cancelled.
                this.state = States.doneError;
                // lastError is the text that GetSpecificData puts into ErrInfo for a failed job.
                this.lastError = "Canceled";
                this.Success = false;
                this.jobDone = true;
            } else {
                switch (state) {
                    case States.notStarted:
                        // These progress weights are keyed by state number, so renumbering the
                        // States enum moves the progress steps.
                        this.progressData.AddStep((int)States.waitingWaitTime, 20, this.dictionary.Text("anna_sId_4") + "...");
                        this.progressData.AddStep((int)States.waitingStartUnlock, 5, this.dictionary.Text("anna_sId_4") + "...");
                        this.progressData.AddStep((int)States.waitingStartLock, 5, this.dictionary.Text("anna_sId_236") + "...");
                        this.progressData.AddStep((int)States.loadStringConstant, 5, this.dictionary.Text("ben_sId_121204_081339") + "...");
                        this.progressData.AddStep((int)States.loadInfo, 5, this.dictionary.Text("ben_sId_121204_081339") + "...");
                        this.progressData.AddStep((int)States.loadText, 80, this.dictionary.Text("ben_sId_121204_081339") + "...");
                        this.progressData.AddStep((int)States.initWaitTimeLoop, 30, this.dictionary.Text("Ben_sId_160816_085403") + "...");
                        this.progressData.AddStep((int)States.waitingWaitTimeLoop, 100, this.dictionary.Text("Ben_sId_160816_085403") + "...");

                        // Every action starts by reading the remaining lockout time. Unlock, lock
                        // and PIN changes are only attempted when the device reports zero.
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // The packet has a single parameter in slot 1, and waitingWaitTime reads
                        // the result back from that same slot.
                        this.comm.AddParameterG3(1, "AccessProtection_WaitTime", this.transactionsList, 1);
                        state = States.waitingWaitTime;
                        break;
                    case States.waitingWaitTime:
                        // Progress is refreshed on every poll, including the polls that find the
                        // packet still running.
                        this.progress = this.progressData.GetProgressInfo((int)this.state, this.comm.GetProgress(), this.jobType);

                        // PollAsync returns false while the packet is still in progress. The state
                        // then stays the same, and the next doJob call polls again.
                        if (this.comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == 0) {
                                // The struct is decoded by element name and type. Here one ULONG
                                // field holds the time left until the next unlock is allowed.
                                CommPacket.VvoStructElement[] res = new CommPacket.VvoStructElement[1];
                                res[0] = new CommPacket.VvoStructElement("AccessProtection_WaitTime_TimeToNextUnlock", "ULONG");
                                this.comm.GetDataStructG3(1, ref res);
                                waitTime = (int)res[0].GetDataUInt32;

                                // If a lockout is still running and waitTimeLoop is "1", the job
                                // polls until the lockout ends and then unlocks. Otherwise it
                                // finishes as successful, and the caller reads WaitTime from the
                                // result.
                                if (waitTime > 0) {
                                    // Any other value, including a null waitTimeLoop, ends the job
                                    // at this point without attempting the requested action.
                                    if (waitTimeLoop == "1") {
                                        state = States.initWaitTimeLoop;
                                    } else {
                                        // Success here means only that the wait time was read.
                                        // GetSpecificData then reports the lock state cached at
                                        // construction together with the non-zero WaitTime.
                                        actionSuccessful = true;
                                        state = States.done;
                                    }
                                } else {
                                    switch (action) {
                                        case DtmLibrary.SilFunctions.Actions.changeSilPin:
                                            // A PIN change on a device in verifySIL goes
                                            // straight to reading the verification data, without
                                            // writing any new PIN.
                                            if (context.OnlineInfo.LockState == DtmContext.DeviceLockStates.verifySIL) state = States.loadStringConstant;
                                            else state = States.initStartLock;
                                            break;
                                        // These three actions, and changeSilPin outside verifySIL,
                                        // all start by writing an action code in initStartLock.
                                        case DtmLibrary.SilFunctions.Actions.writePinAndlockNotSil:
                                        case DtmLibrary.SilFunctions.Actions.lockAndVerify:
                                        case DtmLibrary.SilFunctions.Actions.writePinAndLockAndVerify:

                                            state = States.initStartLock;
                                            break;
                                        default:
                                            // Every action not listed here is treated as an
                                            // unlock.
                                            state = States.initStartUnlock;
                                            break;
                                    }
                                }
                            } else {
                                // Every communication failure in this method uses the same
                                // dictionary key for lastError, so the text alone does not show
                                // which step failed.
                                this.lastError = this.dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.initStartUnlock:
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // The unlock handshake must start first. The device presumably only issues
                        // a valid salt and random bytes after StartUnlock.
                        this.comm.AddParameterG3(1, "AccessProtection_StartUnlock", this.transactionsList, 1, 0);
                        state = States.waitingStartUnlock;
                        break;
                    case States.waitingStartUnlock:
                        this.progress = this.progressData.GetProgressInfo((int)this.state, this.comm.GetProgress(), this.jobType);

                        if (this.comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == 0) {
                                // The salt upload is queued in the same doJob call in which
                                // StartUnlock completes, so it needs no init state of its own.
                                this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                this.comm.AddParameterG3(1, "AccessProtection_Salt", this.transactionsList, 1);
                                state = States.waitingUploadSalt;
                            } else {
                                this.lastError = this.dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.waitingUploadSalt:
                        // Both the unlock and the lock paths arrive here. Lock-type actions need
                        // only the salt, while unlock also needs the random bytes.
                        if (this.comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == 0) {
                                // The salt is read from slot 1 as a raw byte array and used as it
                                // is in the hash.
                                this.accessProtectionSalt = this.comm.GetDataArray(1);
                                
                                // The choice depends only on action, not on the path that led
                                // here. For example, after the wait-time loop a changeSilPin job
                                // that went through StartUnlock still continues to
                                // initSetHashTemp.
                                if (     action == DtmLibrary.SilFunctions.Actions.changeSilPin
                                      || action == DtmLibrary.SilFunctions.Actions.writePinAndlockNotSil
                                      || action == DtmLibrary.SilFunctions.Actions.lockAndVerify
                                      || action == DtmLibrary.SilFunctions.Actions.writePinAndLockAndVerify) state = States.initSetHashTemp;
                                else state = States.initRandomData;
                            }  else {
                                this.lastError = this.dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.initRandomData:
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        this.comm.AddParameterG3(1, "AccessProtection_RandomBytes", this.transactionsList, 1);
                        state = States.waitingRandomData;
                        break;
                    case States.waitingRandomData:
                        if (this.comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == 0) {
                                // The random bytes are used only as the second input of the second
                                // hashing stage.
                                this.accessProtectionRandom = this.comm.GetDataArray(1);

                                if (this.calculateHashGuiParts()) {
                                    state = States.initUnlock;
                                }  else {
                                    this.lastError = this.dictionary.Text("104");
                                    state = States.doneError;
                                }
                            }  else {
                                this.lastError = this.dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.initUnlock:
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // Any mode other than exactly "Pin" selects the emergency unlock
                        // registers. The same two-stage hash is used either way.
                        if (newPinMode == "Pin")
                        {
                            // Part1 goes to slot 1 and Part2 to slot 2 of one download packet, so
                            // both halves are sent to the device together.
                            this.comm.AddParameterG3(1, "AccessProtection_Unlock1", this.transactionsList, 1, hashedTempPart1);
                            this.comm.AddParameterG3(2, "AccessProtection_Unlock2", this.transactionsList, 1, hashedTempPart2);
                        }
                        else
                        {
                            this.comm.AddParameterG3(1, "AccessProtection_EmergencyUnlock1", this.transactionsList, 1, hashedTempPart1);
                            this.comm.AddParameterG3(2, "AccessProtection_EmergencyUnlock2", this.transactionsList, 1, hashedTempPart2);
                        }
                            // Writing the hash only delivers it. Whether the PIN was correct is
                            // read afterwards from UnlockResult.
                            state = States.waitingUnlock;
                        break;
                    case States.waitingUnlock:
                        if (this.comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == 0) {
                                state = States.initUnlockResult;
                            } else {
                                this.lastError = this.dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.initUnlockResult:
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        this.comm.AddParameterG3(1, "AccessProtection_UnlockResult", this.transactionsList, 1);
                        state = States.waitingUnlockResult;
                        break;
                    case States.waitingUnlockResult:
                        if (this.comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == 0) {
                                // Two UBYTE fields are decoded from slot 1 in order: Result first,
                                // then Reason.
                                CommPacket.VvoStructElement[] res = new CommPacket.VvoStructElement[2];
                                res[0] = new CommPacket.VvoStructElement("AccessProtection_UnlockResult_Result", "UBYTE");
                                res[1] = new CommPacket.VvoStructElement("AccessProtection_UnlockResult_Reason", "UBYTE");
                                this.comm.GetDataStructG3(1, ref res);
                                int result = res[0].GetDataByte;
                                int reason = res[1].GetDataByte;

                                // A result of 0 means the unlock was accepted. Any other value
                                // ends with an error, chosen by reason. An unknown reason leaves
                                // lastError unchanged.
                                if (result == 0) {
                                    // A successful unlock rereads the status, so the reported
                                    // State reflects the device after unlocking.
                                    state = States.reloadState;        // OK
                                } else {
                                    state = States.doneError;
                                    switch (reason) {
                                        case 0:                 // Communication
                                            this.lastError = this.dictionary.Text("104");
                                            break;
                                        case 1:                 // Calculation
                                            // actionSuccessful has not been set true on this path,
                                            // so it stays false for every reason. The wrong-PIN
                                            // reason also sets its own message.
                                            actionSuccessful = false;
                                            this.lastError = this.dictionary.Text("Ben_sId_170315_153817"); // Pin not OK
                                            break;
                                        case 2:                 // Internal
                                            this.lastError = this.dictionary.Text("104");
                                            break;
                                    }
                                    state = States.doneError;
                                }
                            } else {
                                this.lastError = this.dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.initStartLock:
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.download);

                        // The action code written to the device decides the path. Code 4 (lock
                        // with verification) skips the salt and hash steps. Code 3 continues with
                        // the salt upload and the hash write.
                        if (action == DtmLibrary.SilFunctions.Actions.lockAndVerify) {
                            this.comm.AddParameterG3(1, "AccessProtection_Action", this.transactionsList, 1, 4);
                            // For lockAndVerify no salt, hash or verification lists are read, so
                            // its lists stay null and the count strings stay "0".
                            state = States.waitVerify;
                        } else {
                            // Code 3 is written for changeSilPin, writePinAndlockNotSil and
                            // writePinAndLockAndVerify, which then continue with the salt and the
                            // first-stage hash.
                            this.comm.AddParameterG3(1, "AccessProtection_Action", this.transactionsList, 1, 3);
                            state = States.waitingStartLock;
                        }
                        break;
                    case States.waitVerify:
                        this.progress = this.progressData.GetProgressInfo((int)this.state, this.comm.GetProgress(), this.jobType);

                        if (this.comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == 0) {
                                state = States.reloadState;
                            }  else {
                                this.lastError = this.dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.waitingStartLock:
                        this.progress = this.progressData.GetProgressInfo((int)this.state, this.comm.GetProgress(), this.jobType);

                        if (this.comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == 0) {
                                // This is the same salt request as on the unlock path, so both
                                // paths meet in waitingUploadSalt.
                                this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                this.comm.AddParameterG3(1, "AccessProtection_Salt", this.transactionsList, 1);
                                state = States.waitingUploadSalt;
                            } else {
                                this.lastError = this.dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.initSetHashTemp:
                        // Both calculate methods always return true, so the else branch only
                        // guards against a future change.
                        if (this.calculateHashTemps()) {
                            this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.download);
                            // Lock paths write the first-stage halves to the SetHashTempAndLock
                            // parameters, Part1 in slot 1 and Part2 in slot 2, in a single packet.
                            this.comm.AddParameterG3(1, "AccessProtection_SetHashTempAndLock1", this.transactionsList, 1, hashedTempPart1);
                            this.comm.AddParameterG3(2, "AccessProtection_SetHashTempAndLock2", this.transactionsList, 1, hashedTempPart2);
                            state = States.waitingSetHashTemp;
                        }  else {
                            this.lastError = this.dictionary.Text("104");
                            state = States.doneError;
                        }
                        break;
                    case States.waitingSetHashTemp:
                        if (this.comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == 0) {
                                // This flag is set before the follow-up reads. If a later
                                // verification read fails, the job still ends in doneError, and
                                // GetSpecificData reports failure regardless of this flag.
                                this.actionSuccessful = true;

                                // The new PIN is stored locally against the device serial number,
                                // and only after the device has accepted the hash.
                                if (action == DtmLibrary.SilFunctions.Actions.writePinAndLockAndVerify || action == DtmLibrary.SilFunctions.Actions.changeSilPin)
                                {
                                    // The argument object is used here only to reach Context, for
                                    // the KeyStorage path and the serial number.
                                    DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, 0, parList);
                                    KeyStorage ks = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
                                    // The PIN is stored under the serial number cached in
                                    // OnlineInfo, not under verificationSnr, which is read later
                                    // in waitLoadInfo.
                                    ks.WriteDefaultUserPin(arg.Context.OnlineInfo.SerialNumber, newPinPw);

                                    // A hardware exchange skips the verification lists and only
                                    // reloads the lock state.
                                    if (isHwExchange) state = States.reloadState;
                                    else state = States.loadStringConstant;
                                }
                                else state = States.reloadState;
                            } else {
                                this.lastError = this.dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.loadStringConstant:
                        // This state can be reached straight from waitingWaitTime, so comm here is
                        // the wait-time packet, which has already finished.
                        this.progress = this.progressData.GetProgressInfo((int)this.state, this.comm.GetProgress(), this.jobType);

                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // Vvo3IndexNo turns the struct into an index for the current sub device
                        // type, so the same state works across device variants.
                        this.comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerifyString, subDeviceTypeId));
                        state = States.waitLoadStringConstant;
                        break;
                    case States.waitLoadStringConstant:
                        if (this.comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == 0) {
                                CommPacket.VvoStructElement[] res = new CommPacket.VvoStructElement[1];
                                // VerifyString is read as 20 ASCII characters. The lengths must
                                // match the device layout.
                                res[0] = new CommPacket.VvoStructElement("VerifyString", "ASCII", "", 20);
                                this.comm.GetDataStructG3(1, ref res);
                                // The ASCII text is stored as Data.ToString() returns it, with no
                                // trimming here.
                                verificationStringConstant = res[0].Data.ToString();
                                state = States.loadInfo;
                            }  else {
                                this.lastError = this.dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.loadInfo:
                        this.progress = this.progressData.GetProgressInfo((int)this.state, this.comm.GetProgress(), this.jobType);

                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // Slot 1 carries PhysicalRepresentation, and waitLoadInfo decodes only a
                        // 12-character SerialNumber field from it.
                        this.comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.PhysicalRepresentation, subDeviceTypeId));
                        // Only Puls4x devices have the false-signal parameter. On other devices
                        // falseSignalComplex stays null.
                        if (P3Functions.IsPuls4x(context.DeviceTypeId))
                            this.comm.AddParameterG3(2, "FalseSignalComplexAction", this.transactionsList, 1);
                        state = States.waitLoadInfo;
                        break;
                    case States.waitLoadInfo:
                        if (this.comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == 0) {
                                CommPacket.VvoStructElement[] res = new CommPacket.VvoStructElement[1];
                                res[0] = new CommPacket.VvoStructElement("SerialNumber", "ASCII", "", 12);
                                this.comm.GetDataStructG3(1, ref res);
                                verificationSnr = res[0].Data.ToString();

                                // The device-type check is repeated here so that slot 2 is read
                                // only when loadInfo has added it.
                                if (P3Functions.IsPuls4x(context.DeviceTypeId))
                                {
                                    res = new CommPacket.VvoStructElement[1];
                                    res[0] = new CommPacket.VvoStructElement("Performed", "UBYTE");
                                    this.comm.GetDataStructG3(2, ref res);
                                    falseSignalComplex = res[0].Data.ToString();
                                }
                                
                                // The verification lists are read in two passes. The SIL pass runs
                                // first, and except on Swing devices it is followed by the NONSIL
                                // pass (see waitLoadCountString).
                                uploadParamType = "SIL";
                                state = States.request;
                            } else {
                                this.lastError = this.dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.request:
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.download);
                        this.comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerificationRequest, subDeviceTypeId));

                        // Two UBYTE elements, Selection and VerificationLanguage, are written into
                        // slot 1 of the download packet.
                        CommPacket.VvoStructElement[] verRequest = new CommPacket.VvoStructElement[2];
                        if (uploadParamType == "SIL")
                        {
                            // The selection codes follow EnumVerificationSelection. Swing asks for
                            // all SIL parameters (2), other devices ask for the changed SIL ones
                            // (0), and the NONSIL pass asks for the changed non-SIL ones (1).
                            if (P3Functions.IsSwing(context.DeviceTypeId)) verRequest[0] = new CommPacket.VvoStructElement("Selection", VvoTransaction.VVODataTypes.UBYTE.ToString(), 2);
                            else verRequest[0] = new CommPacket.VvoStructElement("Selection", VvoTransaction.VVODataTypes.UBYTE.ToString(), 0);
                        }
                        else verRequest[0] = new CommPacket.VvoStructElement("Selection", VvoTransaction.VVODataTypes.UBYTE.ToString(), 1);
                        
                        // Locale 1031 selects language code 49. Any other locale keeps the default
                        // 44. The value is kept in lan across passes.
                        if (dictionary.CurrentLanguage.LocaleId == 1031) lan = 49;
                        verRequest[1] = new CommPacket.VvoStructElement("VerificationLanguage", VvoTransaction.VVODataTypes.UBYTE.ToString(), lan);

                        // SetDataStructG3 fills slot 1's payload from the element list built
                        // above.
                        this.comm.SetDataStructG3(1, ref verRequest);
                        state = States.waitRequest;
                        break;
                    case States.waitRequest:
                        if (this.comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == 0) {
                                // Writing the request only starts the device's work. When it is
                                // ready is read from VerificationRequestState, starting in the
                                // same doJob call.
                                this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                this.comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerificationRequestState, subDeviceTypeId));
                                state = States.waitRequestState;
                            }  else {
                                this.lastError = this.dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.waitRequestState:
                        if (this.comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == 0) {
                                CommPacket.VvoStructElement[] res = new CommPacket.VvoStructElement[1];
                                res[0] = new CommPacket.VvoStructElement("State", "UBYTE");
                                this.comm.GetDataStructG3(1, ref res);
                                // The device state is polled again until it leaves RequestInWork.
                                // There is no limit on the number of polls, so a device that never
                                // becomes ready keeps the job in this loop.
                                EnumVerificationRequestState verificationRequestState = (EnumVerificationRequestState)res[0].GetDataByte;
                                if (verificationRequestState == EnumVerificationRequestState.Ready) {     // ready
                                    state = States.loadTextNo;
                                } else if (verificationRequestState == EnumVerificationRequestState.NotAvailable) {
                                    this.lastError = this.dictionary.Text("104");
                                    state = States.doneError;
                                } else {                                // in work
                                    // A new upload of the same index is queued straight away, so
                                    // the polling loop needs no separate init state.
                                    this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                    this.comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerificationRequestState, subDeviceTypeId));
                                    state = States.waitRequestState;
                                }
                            } else {
                                this.lastError = this.dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.loadTextNo:
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        this.comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerificationTextCount, subDeviceTypeId));
                        state = States.waitLoadTextNo;
                        break;
                    case States.waitLoadTextNo:
                        if (this.comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == 0) {
                                CommPacket.VvoStructElement[] res = new CommPacket.VvoStructElement[1];
                                res[0] = new CommPacket.VvoStructElement("Count", "UWORD");
                                this.comm.GetDataStructG3(1, ref res);
                                // Count is declared as UWORD but read with GetDataByte.
                                verificationTextCount = res[0].GetDataByte;

                                // Resetting the counter here restarts the progress fraction for
                                // each pass.
                                verificationTextNo = 0;

                                state = States.loadText;
                                // New lists are created for each pass, so each list holds only the
                                // texts from its own pass.
                                if (uploadParamType == "SIL")
                                {
                                    verificationName = new ArrayList();
                                    verificationValue = new ArrayList();
                                    verificationParamId = new ArrayList();
                                }
                                else
                                {
                                    verificationNonSilName = new ArrayList();
                                    verificationNonSilValue = new ArrayList();
                                    verificationNonSilParamId = new ArrayList();
                                }
                                // With a count of zero no texts are read, and the lists for this
                                // pass stay empty but are not null.
                                if (verificationTextCount == 0) state = States.loadCountString;
                            }  else {
                                this.lastError = this.dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.loadText:
                        double dPerc;
                        // The SIL pass fills the first half of the step and the NONSIL pass the
                        // second half. For example, with 3 of 6 texts read in the NONSIL pass,
                        // progress is 0.5 + 0.5 × 3/6 = 0.75. The count is never zero here because
                        // zero skips loadText.
                        if (uploadParamType == "SIL") dPerc = 1.0 / 2.0 * verificationTextNo / verificationTextCount;
                        else dPerc = 1.0 / 2.0 + 1.0 / 2.0 * verificationTextNo / verificationTextCount;
                        this.progress = this.progressData.GetProgressInfo((int)this.state, dPerc, this.jobType);

                        int paraNo = 1;
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // All texts are requested in one packet, three parameters per text. Text i
                        // therefore takes parameter numbers 3i-2, 3i-1 and 3i, and waitLoadText
                        // reads them back in the same order.
                        for (int i = 1; i <= verificationTextCount; i++) {
                            this.comm.AddParameterG3(paraNo, "VerificationParameterID", this.transactionsList, 1);
                            paraNo++;
                            this.comm.AddParameterG3(paraNo, "VerificationName", this.transactionsList, 1);
                            paraNo++;
                            this.comm.AddParameterG3(paraNo, "VerificationValue", this.transactionsList, 1);
                            paraNo++;
                        }
                        state = States.waitLoadText;
                        break;
                    case States.waitLoadText:
                        if (this.comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == 0) {
                                // paraNo starts again at 1 so that the reads follow the same order
                                // in which loadText added the parameters.
                                paraNo = 1;
                                for (int i = 1; i <= verificationTextCount; i++) {
                                    String _verificationParamId;
                                    String _verificationName;
                                    String _verificationValue;

                                    CommPacket.VvoStructElement[] res = new CommPacket.VvoStructElement[1];
                                    // Each text's ID is decoded as a UWORD and stored as text. The
                                    // name and value are each 20-character ASCII fields.
                                    res[0] = new CommPacket.VvoStructElement("value", "UWORD");
                                    this.comm.GetDataStructG3(paraNo, ref res);
                                    _verificationParamId = res[0].Data.ToString();
                                    paraNo++;
                                    res = new CommPacket.VvoStructElement[1];
                                    res[0] = new CommPacket.VvoStructElement("name", "ASCII", "", 20);
                                    this.comm.GetDataStructG3(paraNo, ref res);
                                    _verificationName = res[0].Data.ToString();
                                    paraNo++;
                                    res = new CommPacket.VvoStructElement[1];
                                    res[0] = new CommPacket.VvoStructElement("value", "ASCII", "", 20);
                                    this.comm.GetDataStructG3(paraNo, ref res);
                                    _verificationValue = res[0].Data.ToString();
                                    paraNo++;

                                    // When this loop finishes, verificationTextNo equals
                                    // verificationTextCount.
                                    verificationTextNo++;
                                    
                                    if (uploadParamType == "SIL")
                                    {
                                        verificationParamId.Add(_verificationParamId);
                                        verificationName.Add(_verificationName);
                                        verificationValue.Add(_verificationValue);
                                    }
                                    else
                                    {
                                        verificationNonSilParamId.Add(_verificationParamId);
                                        verificationNonSilName.Add(_verificationName);
                                        verificationNonSilValue.Add(_verificationValue);
                                    }
                                }
                                // Every pass, empty or not, continues by reading its count string.
                                state = States.loadCountString;
                            } else {
                                this.lastError = this.dictionary.Text("104");
                                state = States.doneError;
                            }
                        } break;
                    case States.loadCountString:
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        this.comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerificationTextCountString, subDeviceTypeId));
                        state = States.waitLoadCountString;
                        break;
                    case States.waitLoadCountString:
                        if (this.comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == 0) {
                                CommPacket.VvoStructElement[] res = new CommPacket.VvoStructElement[1];
                                // The count string is decoded as a 6-character ASCII field and
                                // kept as text, without converting it to a number.
                                res[0] = new CommPacket.VvoStructElement("name", "ASCII", "", 6);
                                this.comm.GetDataStructG3(1, ref res);

                                // After the SIL count string, a non-Swing device starts the NONSIL
                                // request. Swing reads only the SIL pass, and its count string
                                // goes into verificationTextCountString.
                                if (uploadParamType == "SIL" && !P3Functions.IsSwing(context.DeviceTypeId))
                                {
                                    verificationSilTextCountString = res[0].Data.ToString();
                                    uploadParamType = "NONSIL";
                                    // Going back to request starts the NONSIL pass, which reuses
                                    // every state from request to waitLoadCountString.
                                    state = States.request;
                                }
                                else
                                {
                                    // On IsSwing devices this stores the SIL pass's string, and
                                    // verificationSilTextCountString keeps "0".
                                    verificationTextCountString = res[0].Data.ToString();
                                    state = States.reloadState;
                                }
                            }  else {
                                this.lastError = this.dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.reloadState:
                        this.progress = this.progressData.GetProgressInfo((int)this.state, this.comm.GetProgress(), this.jobType);

                        // Both branches create the same packet type. Only the parameter read
                        // differs: index 223 for this family, and DeviceStatus for the others.
                        if (context.DtmFamily == "Met-v2G1") this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        else this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        if (context.DtmFamily == "Met-v2G1") this.comm.AddParameterG3(1, 223);
                        else this.comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.DeviceStatus, subDeviceTypeId));
                        state = States.waitReloadState;
                        break;
                    case States.waitReloadState:
                        if (this.comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == 0) {
                                // Four UBYTE fields are decoded from the status record in this
                                // order: Sil_Active, State, ConnectionState and BusId.
                                CommPacket.VvoStructElement[] res = new CommPacket.VvoStructElement[4];
                                res[0] = new CommPacket.VvoStructElement("Sil_Active", "UBYTE");
                                res[1] = new CommPacket.VvoStructElement("State", "UBYTE");
                                res[2] = new CommPacket.VvoStructElement("ConnectionState", "UBYTE");
                                res[3] = new CommPacket.VvoStructElement("BusId", "UBYTE");

                                this.comm.GetDataStructG3(1, ref res);

                                silDevice = res[0].GetDataByte;
                                // The raw byte is cast to DeviceLockStates without a range check,
                                // so an unknown byte is passed on as an unnamed enum value.
                                silState = (DtmContext.DeviceLockStates)res[1].GetDataByte;
                                connectionState = res[2].GetDataByte;
                                connectionBusId = res[3].GetDataByte;

                                // The device's SIL flag is copied into the ApprovalSil instance
                                // variable here, before GetSpecificData runs.
                                devData.GetVariable("ApprovalSil").ValueInt = silDevice;

                                // A connection state of 1 replaces the two parameterization (unlocked) states with the
                                // matching busy state. Other states are passed through
                                // unchanged.
                                if (connectionState == 1) {
                                    // For example, State parameterizationSIL with ConnectionState
                                    // 1 is reported as silJumperLockedUnlocked. With
                                    // ConnectionState 0 it stays parameterizationSIL.
                                    if (silState == DtmContext.DeviceLockStates.parameterizationNotSIL) silState = DtmContext.DeviceLockStates.temporaryLockedUnlocked;
                                    if (silState == DtmContext.DeviceLockStates.parameterizationSIL) silState = DtmContext.DeviceLockStates.silJumperLockedUnlocked;
                                }

                                // This state is also the success point for unlocks and locks that
                                // do no verification upload.
                                actionSuccessful = true;
                                state = States.done;
                            }  else {
                                this.lastError = this.dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.initWaitTimeLoop:
                        // The fixed fraction 1 is shown while the next wait-time read is queued.
                        this.progress = this.progressData.GetProgressInfo((int)this.state, 1, this.jobType);
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // Each round reads the same AccessProtection_WaitTime parameter as the
                        // first state, and waitTime stays the value from that first read.
                        this.comm.AddParameterG3(1, "AccessProtection_WaitTime", this.transactionsList, 1);
                        state = States.waitingWaitTimeLoop;
                        break;
                    case States.waitingWaitTimeLoop:
                        if (this.comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == 0) {
                                CommPacket.VvoStructElement[] res = new CommPacket.VvoStructElement[1];
                                res[0] = new CommPacket.VvoStructElement("AccessProtection_WaitTime_TimeToNextUnlock", "ULONG");
                                this.comm.GetDataStructG3(1, ref res);
                                // Only this round's value is kept in waitTimeNow. waitTime is left
                                // unchanged so that the progress fraction keeps the original
                                // lockout as its baseline.
                                int waitTimeNow = (int)res[0].GetDataUInt32;

                                if (waitTimeNow > 0) {
                                    // Progress is the share of the starting lockout that has
                                    // passed. For example, with waitTime 60 and 15 left, progress
                                    // is (60 − 15) / 60 = 0.75. waitTime is greater than 0 here
                                    // because the loop is only entered when it is.
                                    this.progress = this.progressData.GetProgressInfo((int)this.state, (double)(waitTime - waitTimeNow) / waitTime, this.jobType);
                                    state = States.initWaitTimeLoop;
                                } else {
                                    // Once the lockout has ended, the loop always continues with
                                    // an unlock, whatever the requested action.
                                    state = States.initStartUnlock;
                                }
                            } else {
                                this.lastError = this.dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.doneError:
                        // Progress is set to 100 for both outcomes, so the caller's display is
                        // complete either way.
                        this.progress = new ProgressInfo(jobType, "", 100, false);
                        this.Success = false;
                        this.jobDone = true;
                        break;
                    case States.done:
                        this.progress = new ProgressInfo(jobType, "", 100, false);
                        // jobDone tells the caller to stop calling doJob and to collect the result
                        // through GetSpecificData.
                        this.Success = true;
                        this.jobDone = true;
                        break;
                    default:
                        break;
                }
            }
        }
        
        public override void Release() {
            // comm is null only before the first packet is created, which happens in the first
            // doJob call. Only the packet held in comm at that moment is released.
            if (this.comm != null) {
                this.comm.Release();
            }
        }

        /// <summary>
        /// The result is built from fields gathered during doJob, so it is meaningful only after
        /// the job has finished. The method also writes several instance variables.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res) {
            LockingResult gsdRes = new LockingResult();
            // Action is reported in both branches, so even a failed result shows which action was
            // requested.
            gsdRes.Action = action;
            

            // commStatus holds the status of the last finished packet; a job that ended in error
            // reports no success even when its last packet succeeded.
            if (this.commStatus == 0 && this.state != States.doneError) {
                gsdRes.Success = this.actionSuccessful;                       
                // On paths that never reread the status, this is the lock state copied from the
                // context in the constructor.
                gsdRes.State = this.silState;
                // Unlocks, lockAndVerify and writePinAndlockNotSil jobs never read these values,
                // so the strings stay null and the count strings stay "0".
                gsdRes.VerifySilConstant = this.verificationStringConstant;
                
                gsdRes.VerifySilCounts = this.verificationSilTextCountString;
                gsdRes.VerifyCounts = this.verificationTextCountString;
                gsdRes.DeviceSnr = this.verificationSnr;
                gsdRes.SilDevice = this.silDevice;

                // After the early wait-time exit, WaitTime tells the caller how long the lockout
                // still runs, even though Success is true.
                gsdRes.WaitTime = waitTime;
                
                gsdRes.FalseSignalComplex = falseSignalComplex;

                // The verification lists are only returned for PIN set and change. Lists from a
                // pass that never ran stay null and are left out.
                if (action == DtmLibrary.SilFunctions.Actions.changeSilPin
                    || action == DtmLibrary.SilFunctions.Actions.writePinAndLockAndVerify)
                {
                    // Once a pass has created its lists, they are never null again. The three
                    // lists of a pass always have equal counts because waitLoadText adds to all
                    // three together.
                    if (this.verificationName != null) {
                        gsdRes.VerifyName = new String[this.verificationName.Count];
                        gsdRes.VerifyValue = new String[this.verificationValue.Count];
                        gsdRes.VerifyId = new String[this.verificationParamId.Count];
                        // When a pass had zero texts, its arrays are returned empty rather than
                        // null.
                        if (this.verificationName.Count > 0 && this.verificationValue.Count > 0) {
                            this.verificationName.CopyTo(gsdRes.VerifyName);
                            this.verificationValue.CopyTo(gsdRes.VerifyValue);
                            this.verificationParamId.CopyTo(gsdRes.VerifyId);
                        }
                    }
                    if (this.verificationNonSilName != null)
                    {
                        gsdRes.NoneSilName = new String[this.verificationNonSilName.Count];
                        gsdRes.NoneSilValue = new String[this.verificationNonSilValue.Count];
                        gsdRes.NoneSilId = new String[this.verificationNonSilParamId.Count];
                        if (this.verificationNonSilName.Count > 0 && this.verificationNonSilValue.Count > 0)
                        {
                            this.verificationNonSilName.CopyTo(gsdRes.NoneSilName);
                            this.verificationNonSilValue.CopyTo(gsdRes.NoneSilValue);
                            this.verificationNonSilParamId.CopyTo(gsdRes.NoneSilId);
                        }
                    }
                }

                // The same serialized result is also stored in SetupAssist_CsrLocking below.
                res.SpecificData = gsdRes.ToString();
                res.Success = 1;                
            } else {
                // On failure, only Action and Success are set on the result. For a cancelled job,
                // ErrInfo carries the status of the last finished packet, often 0, together with
                // "Canceled".
                gsdRes.Success = false;             
                res.SpecificData = gsdRes.ToString();
                res.ErrInfo = new CsrErrorInfo(this.commStatus.ToString(), this.lastError);
                res.Success = 0;
            }

            // These writes run after both branches, so the variables are updated even for a failed
            // job. The string and serial number variables then hold whatever was read before the
            // failure, or null.
            this.devData.GetVariable("SetupAssist_CsrLocking").ValueStr = gsdRes.ToString();
            this.devData.GetVariable("SetupAssist_StringDevice").ValueStr = verificationStringConstant;
            this.devData.GetVariable("SetupAssist_SnrDevice").ValueStr = verificationSnr;
            
            // The variable is only written when the device description defines it.
            if (this.devData.GetVariable("FalseSignalComplexAction_Performed") != null)
                this.devData.GetVariable("FalseSignalComplexAction_Performed").ValueStr = falseSignalComplex;

        }

        /// <summary>
        /// This returns the InstanceVariables object passed to the constructor, including the
        /// values written in waitReloadState and GetSpecificData.
        /// </summary>
        public override InstanceVariables GetVariables() { 
            return devData; 
        }
        #endregion //CommJob
	} 	
} 
