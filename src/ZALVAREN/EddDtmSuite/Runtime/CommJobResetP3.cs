/*
 * Runs a device reset or device function as a polled state machine: each doJob call advances at
 * most one step, usually starting a communication packet and then polling it on later calls until
 * it finishes. The constructor takes the function index, a command byte and an upload mode from
 * the job's XML data. Most indices write a command byte and poll until a busy byte reads zero. The
 * watchdog index instead reads an identity block and writes its configuration change counter back.
 * After the busy-poll path the upload mode decides whether the job ends, runs a full GUI upload
 * job, or only loads change counters.
 */
using System;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobResetP3 : CommJob
    {
        /// <summary>
        /// The ordinal values double as progress step ids: waitingStep1 is 1 and waitingReload is
        /// 6, which are the two steps registered in notStarted, so reordering members changes the
        /// progress mapping.
        /// </summary>
        private enum States
        {
            notStarted,             // Request data and put it on stack
            waitingStep1,           // Waiting for end of session param read
            waitingStep2,           // Waiting for Busy read
            waitingHartFlagStep1,   // Waiting for ConfigChangeCounter
            waitingFalseSignal,     // Waiting for execution flag is false
            reload,                 // Reload device
            waitingReload,           // Waiting for end of device reload
            waitingReloadChangeCounter, // Waiting for the ChangeCounter
            ResetHartFlag,          // Reset HART Config Change
            waitingResetHartFlag,   // Waiting for Reset config change counter
            doneOK,                 // Job done
            doneError               // Job aborted
        }
        /// <summary>
        /// Current step; doJob switches on it, and only doneOK, doneError and the cancel path set
        /// jobDone.
        /// </summary>
        private States state;

        /// <summary>
        /// Last status from GetCommStatus; 0 means success. GetSpecificData reports from it after
        /// the job ends.
        /// </summary>
        int commStatus;
		ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData;
        DeviceDescription.Parameters parList;
        DeviceDescription.Transactions transactionsList;
        DtmContext context;
        CommPacket comm;
        string resetType;
        /// <summary>
        /// Selects the branch in notStarted and later states by comparing against Vvo3IndexNo
        /// results for the current device type.
        /// </summary>
        int vvo3Index;
        /// <summary>
        /// Written as the single "cmd" byte by the general branch only; the default-address branch
        /// always writes 1 instead.
        /// </summary>
        byte resetValue;
        CommJob reloadJob;

        /// <summary>
        /// Read from element 13 of the identity reply in waitingHartFlagStep1 and written back
        /// unchanged in ResetHartFlag.
        /// </summary>
        ushort ConfigChangeCounter;
	    ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SpecialCommFunctionChangeCounterP3 changeCounterLoader;

        /// <summary>
        /// 0 ends the job after the function completes; 2 resets change counters and parameter
        /// states before reloading; any other value reloads without that reset.
        /// </summary>
        int uploadRequired;

        //
        // Constructor
        //
        public CommJobResetP3(JobRequestData initData,
                                NetCommWrapper commServer, Variables.InstanceVariables devData,
                                DeviceDescription.Parameters parList, DeviceDescription.Transactions transactionsList,
                                DtmContext context, Text.TextProvider dictionary
            )
            : base(initData, commServer, dictionary)
        {

            // Used as the job type for every progress record this job produces.
            jobType = JobTypes.reset;
            state = States.notStarted;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;

            System.Xml.XmlDocument doc = new XmlDocument();
            // LoadXml throws on malformed XML. A missing or non-numeric index, value or upload
            // attribute makes the Parse calls throw, so the job is never created. The value
            // attribute must also fit a byte (0 to 255).
            doc.LoadXml(initData.SpecificData);

            this.resetType = doc.DocumentElement.GetAttribute("id");
            this.vvo3Index = int.Parse(doc.DocumentElement.GetAttribute("index"));
            this.resetValue = byte.Parse(doc.DocumentElement.GetAttribute("value"));

            this.uploadRequired = int.Parse(doc.DocumentElement.GetAttribute("upload"));
        }

        //
        // Methods
        //
        protected override void doJob()
        {
            // A cancel request means that we immediately go into error state
            if (releaseRequest)
            {
                // Only these two states can follow the branch that may have changed the I2C or BLE
                // settings. ResetSpecialMode acts only for the default-address index anyway.
                if (this.state == States.waitingStep1 || this.state == States.waitingStep2)
                    ResetSpecialMode();
                // The cancel path sets the finished flags itself and returns before the switch, so
                // the doneError case never runs for a cancel.
                this.state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }

            switch (this.state)
            {
                #region notStarted
                //
                //  notStarted
                //
                case States.notStarted:
                    // Success starts true and is cleared only by doneError, by the cancel path, or
                    // by a failed reload job.
                    this.Success = true;
                    this.progressData.StartPerc = 0;
                    this.progressData.EndPerc = 100;

                    // Step 1 weighs 10 and step 6 weighs 80. These match the ordinals passed to
                    // GetProgressInfo in waitingStep1 and waitingReload.
                    this.progressData.AddStep(1, 10.0, this.dictionary.Text("3361"));
                    this.progressData.AddStep(6, 80.0, this.dictionary.Text("6103"));

                    // The watchdog function starts with an upload rather than a download, and its
                    // reply is parsed in waitingHartFlagStep1.
                    if (this.vvo3Index == DtmLibrary.P3Functions.Vvo3IndexNo(DtmLibrary.P3Functions.Vvo3Struct.ActivateWatchdog, this.context.DeviceTypeId))
                    {
                        // Step 1
                        //      Query HART Config change counter
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        int TimeoutForHartRead = 60000;
                        // This value occupies the argument position that holds the function index
                        // in every other request of this job.
                        comm.AddParameterG3(1, TimeoutForHartRead);
                        this.state = States.waitingHartFlagStep1;
                    }
                    else if (this.vvo3Index == DtmLibrary.P3Functions.Vvo3IndexNo(DtmLibrary.P3Functions.Vvo3Struct.useDefaultAddress, this.context.DeviceTypeId))
                    {
                        // Disable Error check for Multiple Master I2C
                        if (this.commServer.GetBusTypeParent().ToUpper() == "I2C")
                        {
                            // The I2C and BLE overrides are undone in waitingStep2 once busy reads
                            // 0, or on an error or cancel before that.
                            this.commServer.I2CAsynchronModeInhibition = true;
                            this.commServer.Reconnect();
                        }

                        // Disable encryption for BLE
                        if (this.commServer.GetBusTypeParent().ToUpper() == "BLE")
                        {
                            this.commServer.EncryptionSuppression = true;
                            this.commServer.Reconnect();
                        }

                        // Step 1
                        //      Invoke function
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // The default-address function targets this index but ignores resetValue
                        // and always writes 1.
                        comm.AddParameterG3(1, this.vvo3Index);

                        CommPacket.VvoStructElement[] info = new CommPacket.VvoStructElement[1];
                        info[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", 1); // 1: write address to 0x80
                        comm.SetDataStructG3(1, ref info);

                        this.state = States.waitingStep1;
                    }
                    else
                    {
                        // Step 1
                        //      Invoke function
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameterG3(1, this.vvo3Index);

                        CommPacket.VvoStructElement[] info = new CommPacket.VvoStructElement[1];
                        // Every index other than the watchdog and default-address functions writes
                        // the command byte taken from the job's XML.
                        info[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", this.resetValue);
                        comm.SetDataStructG3(1, ref info);

                        this.state = States.waitingStep1;
                    }
                    break;
                #endregion
                #region waitingStep1
                //
                //  waitingStep1
                //
                case States.waitingStep1:

                    // Here the state ordinal is 1, the step registered with weight 10.
                    this.progress = this.progressData.GetProgressInfo((int)this.state, comm.GetProgress(), this.jobType);

                    // When PollAsync returns false the state is unchanged, so the next doJob call
                    // polls the same packet again.
                    if (comm.PollAsync())
                    {
                        this.commStatus = comm.GetCommStatus();
                        if (this.commStatus == 0)
                        {
                            // Starting the device is followed by polling the event status index,
                            // not the invoked index. Its failure path later skips
                            // ResetSpecialMode.
                            if (this.vvo3Index == DtmLibrary.P3Functions.Vvo3IndexNo(DtmLibrary.P3Functions.Vvo3Struct.StartDevice, this.context.DeviceTypeId))
                            {
                                // Step 2
                                //      Query event status until busy is false
                                comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameterG3(1, DtmLibrary.P3Functions.Vvo3IndexNo(DtmLibrary.P3Functions.Vvo3Struct.EventStatus, this.context.DeviceTypeId));
                                this.state = States.waitingFalseSignal;
                            }
                            else
                            {
                                // Step 2 (Only if step 1 is successful)
                                //      Wait for Busy false
                                comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameterG3(1, vvo3Index);
                                this.state = States.waitingStep2;
                            }
                        }
                        else
                        {
                            // Undo the special bus mode before failing, since waitingStep2 will
                            // not be reached.
                            ResetSpecialMode();
                            this.state = States.doneError;
                        }
                    }
                    break;
                #endregion
                #region waitingStep2
                //
                //  waitingStep2
                //
                case States.waitingStep2:
                    // The step id is fixed at 1 because this state's ordinal, 2, has no registered
                    // step.
                    this.progress = this.progressData.GetProgressInfo(1, comm.GetProgress(), this.jobType);

                    if (comm.PollAsync())
                    {
                        this.commStatus = comm.GetCommStatus();
                        if (this.commStatus == 0)
                        {
                            CommPacket.VvoStructElement[] res = new CommPacket.VvoStructElement[1];
                            res[0] = new CommPacket.VvoStructElement("cmd", "UBYTE");
                            // The reply is read as a single byte; zero means the function has
                            // finished.
                            comm.GetDataStructG3(1, ref res, false);

                            // A nonzero byte issues a fresh upload of the same index. No retry
                            // count is kept, so this repeats until zero, a failing status, or a
                            // cancel.
                            if (res[0].GetDataByte == 0)
                            {
                                //
                                //  We are done, call refresh
                                //
                                if (this.vvo3Index == DtmLibrary.P3Functions.Vvo3IndexNo(DtmLibrary.P3Functions.Vvo3Struct.EventStorageReset, this.context.DeviceTypeId))
                                {
                                    // After an event storage reset, the local event history text
                                    // is cleared to match the device.
                                    this.devData.GetVariable("EventHistory").ValueStr = "";
                                }

                                // Reset to error check in I2C mode and to encryption in BLE mode
                                ResetSpecialMode();

                                // The reload state runs on the next doJob call and does not poll
                                // anything.
                                this.state = States.reload;
                            }
                            else
                            {
                                // We are not yet done, so query again
                                comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameterG3(1, vvo3Index);
                            }
                        }
                        else if (this.commStatus == 4)
                        {
                            // No response is also ok

                            // We are not yet done, so query again
                            comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameterG3(1, vvo3Index);
                        }
                        else
                        {
                            ResetSpecialMode();
                            this.state = States.doneError;
                        }
                    }
                    break;
                #endregion
                #region waitingFalseSignal
                // Wait until the device has finished the execution of the invoked VVO function
                case States.waitingFalseSignal:
                    // This uses the same progress step as the busy-poll path.
                    this.progress = this.progressData.GetProgressInfo(1, comm.GetProgress(), this.jobType);

                    if (comm.PollAsync())
                    {
                        this.commStatus = comm.GetCommStatus();
                        if (this.commStatus == 0)
                        {
                            // The event status reply has three bytes, but only busy decides
                            // whether to finish or query again.
                            CommPacket.VvoStructElement[] res = new CommPacket.VvoStructElement[3];
                            res[0] = new CommPacket.VvoStructElement("busy", "UBYTE");
                            res[1] = new CommPacket.VvoStructElement("cmd", "UBYTE");
                            res[2] = new CommPacket.VvoStructElement("err", "UBYTE");
                            comm.GetDataStructG3(1, ref res, false);
                            if (res[0].GetDataByte == 0)
                            {
                                this.state = States.reload;
                            }
                            else // we have got a response, not done yet, but re-trigger
                            {
                                this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameterG3(1, DtmLibrary.P3Functions.Vvo3IndexNo(DtmLibrary.P3Functions.Vvo3Struct.EventStatus, this.context.DeviceTypeId));
                            }
                        }
                        else 
                        {
                            // This failure goes straight to doneError without calling
                            // ResetSpecialMode.
                            this.state = States.doneError;
                        }
                    }
                    break;
                #endregion
                #region reload
                //
                //  reload device
                //
                case States.reload:
                    //
                    //  check if reload is desired
                    //
                    if (this.uploadRequired == 0)
                    {
                        this.state = States.doneOK;
                        break;
                    }

                    if (this.uploadRequired == 2)
                    {
                        DtmLibrary.DtmMethodArgument arg;
                        arg = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(this.devData, this.context, this.dictionary);
                        // Upload mode 2 clears change counters and parameter states on the local
                        // data first, so the reload that follows sees them reset.
                        DtmLibrary.DtmMethodsBase.ResetChangeCountersAndParameterStates(arg);
                    }
                    // In synchronized mode a complete GUI upload job is created. Otherwise only
                    // the change counters are loaded.
                    if (context.SynchronizedModeActive)
                    {
                        JobRequestData jobData = new JobRequestData();
                        jobData.JobType = JobTypes.uploadGui;

                        reloadJob = CommJobFactoryP3.Upload(jobData, commServer, this.devData, this.parList, this.transactionsList, this.context, this.dictionary, true);
                        // The upload job is not stepped here; waitingReload drives it on later
                        // calls.
                        this.state = States.waitingReload;
                    }
                    else
                    {
                        this.changeCounterLoader = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SpecialCommFunctionChangeCounterP3(this.commServer, this.context, 0, devData, this.parList, this.transactionsList);
                        this.state = States.waitingReloadChangeCounter;
                    }
                    break;
                #endregion
                #region waitingReload
                //
                //  waitingReload
                //
                case States.waitingReload:
                    // The nested job advances one step per call of this job's doJob, so the caller
                    // must keep calling until this job is done.
                    reloadJob.DoJob();
                    // The nested percent is scaled to a fraction for step 6; for example, 50
                    // percent becomes 0.5 of the 80-weight step.
                    this.progress = this.progressData.GetProgressInfo((int)this.state, reloadJob.Progress.Percent / 100.0, this.jobType);

                    if (reloadJob.JobState == JobStates.done)
                    {
                        this.Success = reloadJob.Success;
                        if (!this.Success)
                        {
                            this.lastError = reloadJob.GetLastError();
                            this.state = States.doneError;
                        }
                        else
                        {
                            this.state = States.doneOK;
                            // The reloaded variable set replaces devData, so GetVariables returns
                            // the uploaded values.
                            this.devData = reloadJob.GetVariables();
                        }
                    }
                    break;
                #endregion
                #region waitingReloadChangeCounter
                //
                // waitingReloadChangeCounter
                //
                case States.waitingReloadChangeCounter:
                    // The loader advances one step per call, and no progress is reported while it
                    // runs.
                    this.changeCounterLoader.DoJob();
                    if (this.changeCounterLoader.CommFunctionState == JobStates.done)
                    {
                        //
                        //  now we have to convert the status of the parameters that have gone through
                        //  communication to status "none" in case the device supported the ChangeCounter
                        //
                        DtmLibrary.P3Functions funcLib = (DtmLibrary.P3Functions)DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace);
                        // Parameter states are adjusted only when the counters were loaded. A
                        // failed load still ends in doneOK.
                        if (this.changeCounterLoader.Success)
                        {
                            CommJobUploadP3.SetStateForUnknownParameter(devData, this.parList, this.changeCounterLoader.ChangeCounterList);
                        }
                        this.state = States.doneOK;

                    }
                    break;
                #endregion
                #region waitingHartFlagStep1
                //
                //  waitingHartFlagStep1
                //
                case States.waitingHartFlagStep1:
                    // The HART states do not update progress.
                    if (comm.PollAsync())
                    {
                        this.commStatus = comm.GetCommStatus();
                        if (this.commStatus == 0)
                        {
                            // The array describes the reply one element at a time, with three
                            // single-byte DeviceId entries. Only element 13 is used, and its
                            // position follows from the eighteen entries as listed.
                            CommPacket.VvoStructElement[] res = new CommPacket.VvoStructElement[18];
                            res[0] = new CommPacket.VvoStructElement("ExtendedHartId_254", "UBYTE");
                            res[1] = new CommPacket.VvoStructElement("ExpDeviceType", "UWORD");
                            res[2] = new CommPacket.VvoStructElement("MinimumNumberOfPreamplesRequired", "UBYTE");
                            res[3] = new CommPacket.VvoStructElement("HartRevision", "UBYTE");
                            res[4] = new CommPacket.VvoStructElement("DeviceRevision", "UBYTE");
                            res[5] = new CommPacket.VvoStructElement("SoftwareRevision", "UBYTE");
                            res[6] = new CommPacket.VvoStructElement("HardwareRevision_PhysicalSignalingCode", "UBYTE");
                            res[7] = new CommPacket.VvoStructElement("Flags", "UBYTE");
                            res[8] = new CommPacket.VvoStructElement("DeviceId", "UBYTE");
                            res[9] = new CommPacket.VvoStructElement("DeviceId", "UBYTE");
                            res[10] = new CommPacket.VvoStructElement("DeviceId", "UBYTE");
                            res[11] = new CommPacket.VvoStructElement("MinimumNumberOfPreamplesToSend", "UBYTE");
                            res[12] = new CommPacket.VvoStructElement("MaximumNumberOfDeviceVariables", "UBYTE");
                            res[13] = new CommPacket.VvoStructElement("ConfigurationChangeCounter", "UWORD");
                            res[14] = new CommPacket.VvoStructElement("ExtendedFieldDeviceStatus", "UBYTE");
                            res[15] = new CommPacket.VvoStructElement("ExtendedManufacturerId", "UWORD");
                            res[16] = new CommPacket.VvoStructElement("PrivateLabelDistributorCode", "UWORD");
                            res[17] = new CommPacket.VvoStructElement("DeviceProfile", "UBYTE");
                            comm.GetDataStructG3(1, ref res, false);
                            // The UWORD counter is read back as an unsigned 16-bit value.
                            this.ConfigChangeCounter = res[13].GetDataUInt16;
                            this.state = States.ResetHartFlag;
                        }
                        else
                        {
                            this.state = States.doneError;
                        }
                    }
                    break;
                #endregion
                #region ResetHartFlag
                //
                //  ResetHartFlag
                //
                case States.ResetHartFlag:
                    // The counter is written to the same function index in this call, without
                    // waiting. The next call polls the result in waitingResetHartFlag.
                    comm = this.commServer.NewCommPacket(NetCommWrapper.Command.download);
                    comm.AddParameterG3(1, vvo3Index);

                    CommPacket.VvoStructElement[] hartArg = new CommPacket.VvoStructElement[1];
                    hartArg[0] = new CommPacket.VvoStructElement("ConfigurationChangeCounter", "UWORD", this.ConfigChangeCounter);
                    comm.SetDataStructG3(1, ref hartArg);

                    this.state = States.waitingResetHartFlag;
                    break;
                #endregion
                #region waitingResetHartFlag
                //
                //  waitingResetHartFlag
                //
                case States.waitingResetHartFlag:
                    if (comm.PollAsync())
                    {
                        this.commStatus = comm.GetCommStatus();
                        if (this.commStatus == 0)
                        {
                            this.state = States.doneOK;
                        }
                        else
                        {
                            this.state = States.doneError;
                        }
                    }
                    break;
                #endregion
                #region doneOK
                //
                //  doneOK
                //
                case States.doneOK:
                    // Terminal state: every later call sets the same values again, so staying here
                    // is harmless.
                    this.progress = new ProgressInfo(JobTypes.reset, "", 100, false);
                    Success = true;
                    jobDone = true;
                    break;
                #endregion
                #region doneError
                //
                //  doneError
                //
                case States.doneError:
                    // A cancel never reaches this case; it sets its own flags before the switch.
                    this.progress = new ProgressInfo(JobTypes.reset, "", 100, false);
                    Success = false;
                    jobDone = true;
                    break;
                #endregion
                // Every declared state has a case, so this branch only catches values outside the
                // enum.
                default:
                    break;
            }
        }

        /// <summary>
        /// 'new' hides the base method instead of overriding it. Calls inside this class run this
        /// version, which passes through to the base only for the default-address index.
        /// </summary>
        private new void ResetSpecialMode()
        {
            if (this.vvo3Index == DtmLibrary.P3Functions.Vvo3IndexNo(DtmLibrary.P3Functions.Vvo3Struct.useDefaultAddress, this.context.DeviceTypeId))
                base.ResetSpecialMode();
        }

        //
        // Called to release the remaining pending communication channel
        //
        public override void Release()
        {
            // Only the most recent packet is released. The reload job and change counter loader
            // are not touched here.
            if (comm != null)
            {
                comm.Release ();
            }
        }

        //
        // Called to retrieve information on a once finished job
        //
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // The result depends on commStatus alone. A nonzero status is reported with its number
            // as text along with lastError.
            if (this.commStatus == 0)
            {
                res.SpecificData = "ok";
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), this.lastError);
            }
        }

        /// <summary>
        /// This may be the set returned by the reload job rather than the one passed to the
        /// constructor.
        /// </summary>
        public override Variables.InstanceVariables GetVariables()
        {
            return this.devData;
        }

        public override bool VariablesChanged
        {
            get
            {
                // This reports a change for every outcome, including failed or cancelled jobs.
                return true;
            }
        }
    }
}
