/*
 * Runs a step-by-step state machine that reads a device's status, peak temperatures and clock, and
 * builds one metrology test result from them. Each doJob call does one bounded step: an init state
 * builds a comm packet and moves to a waiting state, and that state polls the packet and, once it
 * completes, decodes the reply and picks the next state. The path branches on a requested SIL
 * test, on device type (one or two temperature structs) and on clock support. It may also run a
 * nested detail-states job whose text output later drives the per-domain test details. At the end
 * the job can write a DeviceTestResult parameter back to the device; GetSpecificData returns the
 * result as text when the last polled comm status was OK.
 */
namespace ZALVAREN.EddDtmSuite.Runtime {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.Text;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using System.Linq;

    /// <summary>
    /// This class reads the date of metrology test results from the device of the DTM.
    /// </summary>
    public class CommJobGenericMetrologyTestP3 : CommJob {
        /// <summary>
        /// States of this job.
        /// </summary>
        private enum States {
            /// <summary>
            /// The numeric values double as step ids for progressData. AddStep and GetProgressInfo
            /// receive these casts, so renumbering a member changes which progress step a state
            /// reports.
            /// </summary>
            notStarted = 0, 
            initState = 1, 
            waitingState = 2, 

            /// <summary>
            /// These four states are only entered when SilTest is set. waitingState goes to
            /// initSilStep, and the chain ends by going to initPeak.
            /// </summary>
            initSilStep = 3, 
            waitingSilStep = 4, 
            waitingSilStep2 = 5, 
            waitingSilStep3 = 6, 

            initServiceError = 7, 
            waitingServiceError = 8, 
            initPeak = 9, 
            waitingPeak = 10, 
            initPeakPoint = 11, 
            waitingPeakPoint = 12, 
            initClock = 13, 
            waitingClock = 14, 
            waitingClockTime = 15, 
            waitingCheckTime = 16, 
            /// <summary>
            /// Drives the nested detail-states job one step per call until it reports done.
            /// </summary>
            requestDetailedState = 17, 
            initcheckTest = 18, 
            initTestResult = 19, 
            waitingTestResult = 20, 
            /// <summary>
            /// Both terminal states set jobDone. doneError also forces the overall test result to
            /// failed.
            /// </summary>
            doneOK = 21, 
            doneError = 22
        }
        /// <summary>
        /// NAMUR diagnosis classification.
        /// </summary>
        private enum NamurStatus {
            /// <summary>
            /// The device does work properly.
            /// </summary>
            Ok = 0, 
            /// <summary>
            /// Function check;
            /// </summary>
            FunctionCheck = 1, 
            /// <summary>
            /// The devide needs some adjustment
            /// </summary>
            MaintenanceRequired = 2, 
            /// <summary>
            /// The devide has an invalide measurement value.
            /// </summary>
            OutOfSpecification = 3, 
            /// <summary>
            /// The device is failured.
            /// </summary>
            Failure = 4
        }

        /// <summary>
        /// The current step. doJob changes it at most once per call, and waiting states leave it
        /// unchanged until their packet completes.
        /// </summary>
        private States state;

        /// <summary>
        /// Set in the constructor from the request's SpecificData. When true, the microwave
        /// coupling test runs and its result counts toward overall success.
        /// </summary>
        private bool SilTest = false;
        /// <summary>
        /// True only when the ApprovalSil device variable exists and is nonzero. When the device is
        /// not in a fault class, this marks the RAM and current tests as passed up front.
        /// </summary>
        private bool isSilDevice = false;

        /// <summary>
        /// Status of the most recently polled packet. States that do not poll keep the earlier
        /// value, and it stays at the int default of zero if no packet was ever polled.
        /// GetSpecificData uses it to choose between result and error.
        /// </summary>
        private int commStatus;
        private InstanceVariables devData;
        private Transactions transactionsList;
        private DtmContext context;
        /// <summary>
        /// The packet in flight. Each init state replaces it with a new one, and Release cancels
        /// whichever one is current.
        /// </summary>
        private CommPacket comm;
        private JobRequestData initData;

        /// <summary>
        /// Deadline five seconds after the first clock read. The second read waits until the
        /// current time has passed it.
        /// </summary>
        private DateTime waitTime;
        /// <summary>
        /// First device clock reading. It is compared with deviceTimeWait to see whether the device
        /// clock advanced during the wait.
        /// </summary>
        private DateTime deviceTime;
        private DateTime deviceTimeWait;
        /// <summary>
        /// Filled in the notStarted state from the context's device type id. It is used only to
        /// index the CommunicationState struct.
        /// </summary>
        private string subDeviceTypeId;

        /// <summary>
        /// Produced by an explicit cast in the constructor, so the function namespace must resolve
        /// to a P3Functions instance; any other type throws InvalidCastException there.
        /// </summary>
        private P3Functions funcP3;
        private DtmMethodArgument arg;

        /// <summary>
        /// Request and reply buffer for the one-byte action struct of the microwave coupling test.
        /// </summary>
        private CommPacket.VvoStructElement[] data;
        /// <summary>
        /// Collects every finding of the job. It is created in the constructor and returned as text
        /// by GetSpecificData.
        /// </summary>
        private MetrologyTestResults deviceTestResult;
        /// <summary>
        /// These three values are read together in waitingState. They are used again in
        /// initcheckTest to judge each test detail item and the status entry.
        /// </summary>
        private NamurStatus namurState;
        private int primaryDeviceState;
        private int primaryDetailState;
        /// <summary>
        /// Created only in waitingCheckTime when the device supports detail states. On paths that
        /// skip the clock check, it and detailedZalvarenStates stay null.
        /// </summary>
        protected CommJob deviceZalvarenStates;
        /// <summary>
        /// Text output of the nested job: entries separated by ';', each with three comma-separated
        /// integers. CheckDetailStates and GetDetailStateList parse it, and both treat null as
        /// empty.
        /// </summary>
        private string detailedZalvarenStates;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommJobGenericMetrologyTestP3"/> class.
        /// </summary>
        /// <param name="initData">The initial data for starting the communication job.</param>
        /// <param name="commServer">The comm library.</param>
        /// <param name="devData">The device data.</param>
        /// <param name="transactionsList">The transactions which are available for this device.</param>
        /// <param name="context">The context of this DTM.</param>
        /// <param name="dictionary">The text dictionary.</param>
        public CommJobGenericMetrologyTestP3(
            JobRequestData initData,
            NetCommWrapper commServer,
            InstanceVariables devData,
            Transactions transactionsList,
            DtmContext context,
            TextProvider dictionary)
            : base(initData, commServer, dictionary) {
            // Identifies this job type to the base class, for example when progress is reported.
            this.jobType = CommJob.JobTypes.metrologyTestP3;
            this.state = States.notStarted;
            this.subDeviceTypeId = "";
            this.initData = initData;
            this.devData = devData;
            this.transactionsList = transactionsList;
            this.context = context;
            // Resolves the device family's function set from the context. The constructor queries
            // it at once, so it must be valid before any state runs.
            this.funcP3 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(
                context.FunctionNameSpace);
            // The timestamp records when the job was created, not when the test finished.
            this.deviceTestResult = new MetrologyTestResults();
            this.deviceTestResult.Timestamp = DateTime.Now;
            // Bundles device data, context and dictionary for the funcP3 queries that follow and
            // for later state steps.
            this.arg = new DtmMethodArgument(devData, context, dictionary);
            // Only these two exact SpecificData strings enable the SIL path; any other value,
            // including null, leaves it off.
            if (initData.SpecificData == "SIL" || initData.SpecificData == "StartSilMetrologyAssistent") this.SilTest = true;

            // The clock test counts as available only when the device has both a real-time clock
            // and a quartz frequency. For example, a clock without quartz frequency gives false.
            this.deviceTestResult.IsClockControlTestAvailable = funcP3.RealTimeClockAvailable(arg) && funcP3.QuarzFrequencyAvailable(arg);
            // These two tests are reported as not available for this device family.
            this.deviceTestResult.IsMeasuringCellTemperatureTestAvailable = false;
            this.deviceTestResult.IsInternalSupplyVoltageTestAvailable = false;

            // Without the ApprovalSil variable the device is treated as non-SIL.
            if (devData.Exists("ApprovalSil")) this.isSilDevice = devData.GetVariable("ApprovalSil").ValueInt != 0;

        }

        /// <summary>
        /// Implementation of the <see cref="CommJob.doJob"/> methode.
        /// </summary>
        protected override void doJob() {
            // Cancellation is checked before the switch on every call, so it overrides any state.
            // The job ends failed with the error text "Canceled".
            if (this.releaseRequest) {
                this.state = States.doneError;
                lastError = "Canceled";
                base.Success = false;
                jobDone = true;
            } else {

                // Every case returns after one step, and the caller must keep calling doJob until
                // jobDone is set. A waiting state that sees PollAsync return false leaves state
                // unchanged, so the next call polls the same packet again.
                switch (this.state) {
                    case States.notStarted:
                        // Success starts true, and only doneError or a cancel clears it.
                        Success = true;
                        // Progress runs from 10 to 100 percent across the steps registered below,
                        // each with weight 20. The SIL variant adds initSilStep in front.
                        progressData.StartPerc = 10;
                        progressData.EndPerc = 100;
                        if (this.SilTest){
                            progressData.AddStep((int)States.initSilStep, 20, dictionary.Text("DevA_sId_190318_163540")); // SIL Quittierung
                            progressData.AddStep((int)States.initServiceError, 20, dictionary.Text("DevA_sId_190318_163540")); // SIL Quittierung
                            progressData.AddStep((int)States.initPeak, 20, dictionary.Text("DevA_sId_190318_163540")); // SIL Quittierung
                            progressData.AddStep((int)States.initClock, 20, dictionary.Text("DevA_sId_190318_163540")); // SIL Quittierung
                        } else {
                            progressData.AddStep((int)States.initServiceError, 20, dictionary.Text("DevA_sId_180926_103244"));// Metrology-Test (Device Test) 
                            progressData.AddStep((int)States.initPeak, 20, dictionary.Text("DevA_sId_180926_103244"));// Metrology-Test (Device Test)
                            progressData.AddStep((int)States.initClock, 20, dictionary.Text("DevA_sId_180926_103244"));// Metrology-Test (Device Test)
                        }

                        // Derives the sub id from the device type id. Only the CommunicationState
                        // request below uses it.
                        ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(context.DeviceTypeId);
                        this.subDeviceTypeId = id.SubId;

                        state = States.initState;
                        break;
                    case States.initState:
                        // Reports progress for the current state at a fixed fraction of 0.5,
                        // because a single upload has no finer measure.
                        this.progress = progressData.GetProgressInfo((int)state, 0.5, this.JobType);
                        // Requests the communication state struct in parameter slot 1. The waiting
                        // state decodes the same slot.
                        this.comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameterG3(
                            1,
                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.CommunicationState, 
                            this.subDeviceTypeId));
                        state = States.waitingState;
                        break;
                    case States.waitingState:
                        // PollAsync returns true once the packet has finished, successfully or
                        // not. Only then is the status checked.
                        if (comm.PollAsync()) {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK) {
                                // The element types and their order (UBYTE, UWORD, ULONG) define
                                // how the reply bytes are split. They must follow the device's
                                // struct layout.
                                CommPacket.VvoStructElement[] structElement = new CommPacket.VvoStructElement[3];
                                structElement[0] = new CommPacket.VvoStructElement("NamurState", "UBYTE");
                                structElement[1] = new CommPacket.VvoStructElement("ZalvarenState", "UWORD");
                                structElement[2] = new CommPacket.VvoStructElement("DetailedState", "ULONG");
                                this.comm.GetDataStructG3(1, ref structElement, false);
                                // The byte is cast without a range check. A value outside 0 to 4
                                // gives an unnamed enum value, which counts as neither
                                // MaintenanceRequired nor Failure.
                                namurState = (NamurStatus)structElement[0].GetDataByte;
                                this.primaryDeviceState = structElement[1].GetDataUInt16;
                                this.primaryDetailState = (int)structElement[2].GetDataUInt32;
                                // Only a nonzero device state in a maintenance or failure class
                                // resets the individual tests to null (not evaluated) and fails
                                // the status signal test. Any other combination leaves them as
                                // set, apart from the SIL device defaults below.
                                if (this.primaryDeviceState != 0 &&
                                    (namurState == NamurStatus.MaintenanceRequired ||
                                    namurState == NamurStatus.Failure)) {
                                    if (funcP3.QuarzFrequencyAvailable(arg)) this.deviceTestResult.IsClockControlTestSuccessfull = null;
                                    if (this.SilTest) this.deviceTestResult.IsMicrowaveCouplingTestSuccessfull = null;
                                    
                                    this.deviceTestResult.IsStatusSignalsTestSuccessfull = false;
                                    // Records whether the device supports all states.
                                    // initcheckTest sets this again.
                                    this.deviceTestResult.IsSupportedAllDeviceStates = funcP3.IsSupportedAllDeviceStates(arg);
                                    // Builds the status id text from the device state and the
                                    // NAMUR class number.
                                    this.deviceTestResult.DeviceStatus = funcP3.GetStatusId(arg, primaryDeviceState, (int)namurState);
                                
                                    this.deviceTestResult.IsRamTestSuccessfull = null;
                                    if (this.deviceTestResult.IsClockControlTestAvailable) 
                                        this.deviceTestResult.IsClockControlTestSuccessfull = null;
                                    this.deviceTestResult.IsLogicalFlowControlTestSuccessfull = null;
                                    this.deviceTestResult.IsCurrentTestSuccessfull = null;
                                    this.deviceTestResult.IsElectronicTemperatureTestSuccessfull = null;
                                } else {
                                    if (this.isSilDevice) {
                                        this.deviceTestResult.IsRamTestSuccessfull = true;
                                        this.deviceTestResult.IsCurrentTestSuccessfull = true;
                                    }
                                }
                                // A nonzero detail state can mark exactly one test as failed. The
                                // switch reads the value again from slot 1 with GetDataInt(1).
                                // Codes not listed leave all results unchanged. Because this runs
                                // after the SIL device defaults, code 16011 turns an earlier true
                                // for the current test into false.
                                if (this.primaryDetailState != 0) {
                                    switch (this.comm.GetDataInt(1)) {
                                        case 16003:
                                        case 16012:
                                            this.deviceTestResult.IsRamTestSuccessfull = false;
                                            break;
                                        case 1002:
                                            this.deviceTestResult.IsClockControlTestSuccessfull = false;
                                            break;
                                        case 16001:
                                            this.deviceTestResult.IsLogicalFlowControlTestSuccessfull = false;
                                            break;
                                        case 16011:
                                            this.deviceTestResult.IsCurrentTestSuccessfull = false;
                                            break;
                                        case 16006:
                                            this.deviceTestResult.IsElectronicTemperatureTestSuccessfull = false;
                                            break;
                                    }
                                }
                                // SIL tests always continue with initPeak after the coupling test,
                                // even for IsPoint2x devices. Without SIL, IsPoint2x devices read
                                // two temperature structs through initPeakPoint, and all others
                                // use initPeak.
                                if (this.SilTest) this.state = States.initSilStep;
                                else if (P3Functions.IsPoint2x(context.DeviceTypeId)) this.state = States.initPeakPoint;
                                else this.state = States.initPeak;
                            } else {
                                // A failed status read ends the job. lastError is not set here, so
                                // it keeps whatever value it had before.
                                this.state = States.doneError;
                            }
                        }
                        break;
                    case States.initSilStep:
                        // Starts the microwave coupling test by downloading an action byte of 1.
                        // Its index uses the full device type id, not the sub id.
                        comm = this.commServer.NewCommPacket(
                                    NetCommWrapper.Command.download);
                        comm.AddParameterG3(
                            1,
                            P3Functions.Vvo3IndexNo(
                                P3Functions.Vvo3Struct.PerformMicrowaveCouplingTest,
                                context.DeviceTypeId));
                        this.data = new CommPacket.VvoStructElement[1];
                        this.data[0] = new CommPacket.VvoStructElement(
                            "action", "UBYTE", (byte)1);
                        comm.SetDataStructG3(1, ref data);
                        state = States.waitingSilStep;
                        break;
                    // After the start command is accepted, the same struct is uploaded so its
                    // action byte can be watched.
                    case States.waitingSilStep:
                        if (comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK) {
                                comm = commServer.NewCommPacket(
                                    NetCommWrapper.Command.upload);
                                comm.AddParameterG3(
                                    1,
                                    P3Functions.Vvo3IndexNo(
                                        P3Functions.Vvo3Struct.PerformMicrowaveCouplingTest,
                                        context.DeviceTypeId));
                                state = States.waitingSilStep2;
                            } else {
                                // The error text comes from the dictionary by id; the inline
                                // comment gives its meaning.
                                lastError = this.dictionary.Text(/*Probe lesen fehlgeschlagen.*/"27023");
                                state = States.doneError;
                            }
                        }
                        break;
                    // Repeats the upload of the action byte until the device reports 0. Each
                    // repeat is a new packet in the same state, so polling runs once per completed
                    // read with no retry limit; only a cancel or a comm failure stops it.
                    case States.waitingSilStep2:
                        if (comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK) {
                                data= new CommPacket.VvoStructElement[1];
                                data[0] = new CommPacket.VvoStructElement(
                                    "action", "UBYTE");
                                comm.GetDataStructG3(1, ref data, false);
                                // An action byte of 0 means the test has finished, and the job
                                // switches to reading the result struct. Any other value means the
                                // test is still running.
                                if (data[0].GetDataByte == 0)
                                {
                                    comm = commServer.NewCommPacket(
                                    NetCommWrapper.Command.upload);
                                    comm.AddParameterG3(
                                        1,
                                        P3Functions.Vvo3IndexNo(
                                            P3Functions.Vvo3Struct.MicrowaveCouplingTestResult,
                                            context.DeviceTypeId));
                                    state = States.waitingSilStep3;
                                }
                                else
                                {
                                    comm = commServer.NewCommPacket(
                                    NetCommWrapper.Command.upload);
                                    comm.AddParameterG3(
                                        1,
                                        P3Functions.Vvo3IndexNo(
                                            P3Functions.Vvo3Struct.PerformMicrowaveCouplingTest,
                                            context.DeviceTypeId));
                                        state = States.waitingSilStep2;
                                }
                            } else {
                                lastError = this.dictionary.Text(/*Probe lesen fehlgeschlagen.*/"27023");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.waitingSilStep3:
                        // During the result read, progress follows the packet's own progress value
                        // instead of a fixed fraction.
                        this.progress = this.progressData.GetProgressInfo(
                            (int)this.state, comm.GetProgress(), this.JobType);
                        if (comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == (int)NetCommWrapper.VVOCommState.OK) {
                                data= new CommPacket.VvoStructElement[1];
                                data[0] = new CommPacket.VvoStructElement(
                                    "action", "UBYTE");
                                comm.GetDataStructG3(1, ref data, false);
                                // Only a result byte of 1 counts as passed; 0 or any other value
                                // marks the coupling test as failed.
                                int result = data[0].GetDataByte;
                                if (result == 1){
                                    this.deviceTestResult.IsMicrowaveCouplingTestSuccessfull = true;
                                } else {
                                    this.deviceTestResult.IsMicrowaveCouplingTestSuccessfull = false;
                                }
                                // Continues with the single-struct peak read regardless of device
                                // type.
                                state = States.initPeak;
                            } else {
                                this.lastError = this.dictionary.Text(/*Probe lesen fehlgeschlagen.*/"27023");
                                this.state = States.doneError;
                            }                            
                        }
                        break;
                    case States.initPeak:
                        this.comm = this.commServer.NewCommPacket(
                            NetCommWrapper.Command.upload);
                        // Addresses the peak value struct by transaction name through
                        // transactionsList instead of a computed index.
                        comm.AddParameterG3(
                            1, "ServiceMinMaxElectronicTemperature",
                            this.transactionsList, 1);
                        state = States.waitingPeak;
                        break;
                    case States.waitingPeak:
                        this.progress = this.progressData.GetProgressInfo(
                            (int)this.state, 0.5, this.JobType);
                        if (comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == (int)NetCommWrapper.VVOCommState.OK) {
                                // Four fields in device order: time of the minimum, the minimum,
                                // time of the maximum, the maximum. Times are ULONG seconds and
                                // values are FLOAT.
                                CommPacket.VvoStructElement[] structElement =
                                new CommPacket.VvoStructElement[4];
                                structElement[0] = new CommPacket.VvoStructElement(
                                    "ServiceMinMaxElectronicTemperature_MinValueTime", "ULONG");
                                structElement[1] = new CommPacket.VvoStructElement(
                                    "ServiceMinMaxElectronicTemperature_MinValue", "FLOAT");
                                structElement[2] = new CommPacket.VvoStructElement(
                                    "ServiceMinMaxElectronicTemperature_MaxValueTime", "ULONG");
                                structElement[3] = new CommPacket.VvoStructElement(
                                    "ServiceMinMaxElectronicTemperature_MaxValue", "FLOAT");
                                this.comm.GetDataStructG3(1, ref structElement, false);
                                double minTemperature = structElement[1].GetDataFloat;
                                double maxTemperature = structElement[3].GetDataFloat;

                                // Timestamps are converted only when the device has a real-time
                                // clock; otherwise the result's timestamp fields are left as they
                                // were.
                                if (funcP3.RealTimeClockAvailable(arg)) {
                                    // Int64 keeps the sum of the unsigned 32-bit time and the
                                    // signed offset from overflowing. Example: raw time 1000 with
                                    // ActualTimeDifference 3600.4 gives 1000 + 3600 = 4600
                                    // seconds, which is 1970-01-01 01:16:40. The DateTime has Kind
                                    // Unspecified.
                                    Int64 secondsSince1970 = structElement[0].GetDataUInt32;
                                    secondsSince1970 += (Int32)devData.GetVariable("ActualTimeDifference").ValueDbl;
                                    this.deviceTestResult.MinElectronicTemperatureTimestamp = new DateTime(1970, 1, 1).AddSeconds(secondsSince1970);
                                    secondsSince1970 = structElement[2].GetDataUInt32;
                                    secondsSince1970 += (Int32)devData.GetVariable("ActualTimeDifference").ValueDbl;
                                    this.deviceTestResult.MaxElectronicTemperatureTimestamp = new DateTime(1970, 1, 1).AddSeconds(secondsSince1970);
                                }
                                // The unit text comes from the context's unit table. The index
                                // comes from one of two device variables, chosen by IsPuls, and
                                // replaces the initial Unit(32) lookup.
                                UnitList unitTable = new UnitList(arg.Context.TypeData.UnitTableSelection);
                                string unit = unitTable.Unit(32);
                                if (P3Functions.IsPuls(context.DeviceTypeId)) unit = unitTable.Unit(devData.GetVariable("ElectronicTemperature_Unit").ValueInt);
                                else unit = unitTable.Unit(devData.GetVariable("ElectronicTemperatureValue_Unit").ValueInt);
                                this.deviceTestResult.TemperatureUnit = unit;
                                this.deviceTestResult.MinElectronicTemperature = minTemperature;
                                this.deviceTestResult.MaxElectronicTemperature = maxTemperature;
                                // Both peak paths store the minimum and maximum as doubles widened
                                // from the FLOAT fields.
                                state = States.initClock;
                                // finished!
                            } else {
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.initPeakPoint:
                        this.comm = this.commServer.NewCommPacket(
                            NetCommWrapper.Command.upload);
                        // Slot 1 always holds the electronics temperature. Slot 2 adds the
                        // front-end temperature for every device type except "1000024".
                        comm.AddParameterG3(
                            1, "ServiceMinMaxValueElectronicsTemperature",
                            this.transactionsList, 1);
                        // This device-type check must match the one in waitingPeakPoint; otherwise
                        // slot 2 would be decoded without having been requested, or requested and
                        // left unread.
                        if (this.arg.Context.DeviceTypeId != "1000024")
                        {                            
                            comm.AddParameterG3(
                                2, "ServiceMinMaxValueFrontEndTemperature",
                                this.transactionsList, 1);
                        }
                        state = States.waitingPeakPoint;
                        break;
                    case States.waitingPeakPoint:
                        this.progress = this.progressData.GetProgressInfo(
                            (int)this.state, 0.5, this.JobType);
                        if (comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == (int)NetCommWrapper.VVOCommState.OK) {
                                CommPacket.VvoStructElement[] structElement =
                                new CommPacket.VvoStructElement[4];
                                // Uses the same four-field layout as initPeak. Unlike initPeak,
                                // this path converts no timestamps and reads the unit only from
                                // ElectronicTemperatureValue_Unit.
                                structElement[0] = new CommPacket.VvoStructElement(
                                    "ServiceMinMaxElectronicTemperature_MinValueTime", "ULONG");
                                structElement[1] = new CommPacket.VvoStructElement(
                                    "ServiceMinMaxElectronicTemperature_MinValue", "FLOAT");
                                structElement[2] = new CommPacket.VvoStructElement(
                                    "ServiceMinMaxElectronicTemperature_MaxValueTime", "ULONG");
                                structElement[3] = new CommPacket.VvoStructElement(
                                    "ServiceMinMaxElectronicTemperature_MaxValue", "FLOAT");
                                this.comm.GetDataStructG3(1, ref structElement, false);
                                double minTemperature = structElement[1].GetDataFloat;
                                double maxTemperature = structElement[3].GetDataFloat;
                                UnitList unitTable = new UnitList(arg.Context.TypeData.UnitTableSelection);
                                string unit = unitTable.Unit(32);
                                unit = unitTable.Unit(devData.GetVariable("ElectronicTemperatureValue_Unit").ValueInt);
                                this.deviceTestResult.TemperatureUnit = unit;
                                this.deviceTestResult.MinElectronicTemperature = minTemperature;
                                this.deviceTestResult.MaxElectronicTemperature = maxTemperature;

                                if (this.arg.Context.DeviceTypeId != "1000024")
                                {                                    
                                    structElement = new CommPacket.VvoStructElement[4];
                                    structElement[0] = new CommPacket.VvoStructElement(
                                        "ServiceMinMaxValueFrontEndTemperature_MinValueTime", "ULONG");
                                    structElement[1] = new CommPacket.VvoStructElement(
                                        "ServiceMinMaxValueFrontEndTemperature_MinValue", "FLOAT");
                                    structElement[2] = new CommPacket.VvoStructElement(
                                        "ServiceMinMaxValueFrontEndTemperature_MaxValueTime", "ULONG");
                                    structElement[3] = new CommPacket.VvoStructElement(
                                        "ServiceMinMaxValueFrontEndTemperature_MaxValue", "FLOAT");
                                    // The front-end struct is read from slot 2, which matches the
                                    // second AddParameterG3 call in initPeakPoint.
                                    this.comm.GetDataStructG3(2, ref structElement, false);
                                    minTemperature = structElement[1].GetDataFloat;
                                    maxTemperature = structElement[3].GetDataFloat;

                                    this.deviceTestResult.MinFrontEndTemperature = minTemperature;
                                    this.deviceTestResult.MaxFrontEndTemperature = maxTemperature;
                                }                                

                                // This path goes straight to initcheckTest. It skips the clock
                                // check and the nested detail-states job, so
                                // detailedZalvarenStates stays null here.
                                state = States.initcheckTest;
                                // finished!
                            } else {
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.initClock:
                        this.comm = this.commServer.NewCommPacket(
                            NetCommWrapper.Command.upload);                        
                        // The clock is read only when both the real-time clock and the quartz
                        // frequency are available; otherwise the clock test is skipped. The packet
                        // created above is then left unused.
                        if (funcP3.RealTimeClockAvailable(arg) && funcP3.QuarzFrequencyAvailable(arg)) {
                            comm.AddParameterG3(1, funcP3.GetParNoSystemTime(arg));
                            state = States.waitingClock;
                        } else {
                            state = States.initcheckTest;
                        }
                        break;
                    case States.waitingClock:

                        if (comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == (int)NetCommWrapper.VVOCommState.OK) {
                                // Seven fields in device order: a UWORD year followed by six
                                // single bytes. Only the first six feed the DateTime below.
                                CommPacket.VvoStructElement[] structElement = new CommPacket.VvoStructElement[7];
                                structElement[0] = new CommPacket.VvoStructElement("yr", "UWORD");
                                structElement[1] = new CommPacket.VvoStructElement("mo", "UBYTE");
                                structElement[2] = new CommPacket.VvoStructElement("dy", "UBYTE");
                                structElement[3] = new CommPacket.VvoStructElement("hr", "UBYTE");
                                structElement[4] = new CommPacket.VvoStructElement("mi", "UBYTE");
                                structElement[5] = new CommPacket.VvoStructElement("se", "UBYTE");
                                structElement[6] = new CommPacket.VvoStructElement("meridiem", "UBYTE");
                                this.comm.GetDataStructG3(1, ref structElement, false);
                                // A reply that is not a valid date, such as month 0, makes the
                                // DateTime constructor throw ArgumentOutOfRangeException. The
                                // local time is then used instead.
                                try {
                                    deviceTime = new DateTime(
                                    structElement[0].GetDataUInt16,
                                    structElement[1].GetDataByte,
                                    structElement[2].GetDataByte,
                                    structElement[3].GetDataByte,
                                    structElement[4].GetDataByte,
                                    structElement[5].GetDataByte);
                                } catch {
                                    deviceTime = DateTime.Now;
                                }
                                // The second reading is taken no earlier than five seconds after
                                // this one.
                                waitTime = DateTime.Now.AddSeconds(5);
                                this.state = States.waitingClockTime;
                            } else {
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.waitingClockTime:
                        // Checked once per doJob call, so the real gap is at least five seconds
                        // and longer if calls are sparse. A new upload of the same system time
                        // parameter is then queued.
                        if (waitTime.CompareTo(DateTime.Now) == -1) {
                            this.comm = this.commServer.NewCommPacket(
                                NetCommWrapper.Command.upload);
                            comm.AddParameterG3(1, funcP3.GetParNoSystemTime(arg));
                            state = States.waitingCheckTime;
                        }
                        break;
                    case States.waitingCheckTime:
                        this.progress = this.progressData.GetProgressInfo(
                            (int)this.state, 0.5, this.JobType);
                        if (comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == (int)NetCommWrapper.VVOCommState.OK) {
                                CommPacket.VvoStructElement[] structElement = new CommPacket.VvoStructElement[7];
                                structElement[0] = new CommPacket.VvoStructElement("yr", "UWORD");
                                structElement[1] = new CommPacket.VvoStructElement("mo", "UBYTE");
                                structElement[2] = new CommPacket.VvoStructElement("dy", "UBYTE");
                                structElement[3] = new CommPacket.VvoStructElement("hr", "UBYTE");
                                structElement[4] = new CommPacket.VvoStructElement("mi", "UBYTE");
                                structElement[5] = new CommPacket.VvoStructElement("se", "UBYTE");
                                structElement[6] = new CommPacket.VvoStructElement("meridiem", "UBYTE");
                                this.comm.GetDataStructG3(1, ref structElement, false);
                                try {
                                    deviceTimeWait = new DateTime(
                                    structElement[0].GetDataUInt16,
                                    structElement[1].GetDataByte,
                                    structElement[2].GetDataByte,
                                    structElement[3].GetDataByte,
                                    structElement[4].GetDataByte,
                                    structElement[5].GetDataByte);
                                } catch {
                                    deviceTimeWait = DateTime.Now;
                                }
                                // Marks the clock test available and passed first; the check below
                                // can only lower the result.
                                this.deviceTestResult.IsClockControlTestAvailable = true;
                                this.deviceTestResult.IsClockControlTestSuccessfull = true;
                                // Fails when the device clock advanced less than five seconds
                                // across a wait of at least five seconds. Example: 12:00:00 then
                                // 12:00:04 gives 4 seconds and fails, while 12:00:05 passes. The
                                // failure is recorded only when a quartz frequency is available.
                                if (this.deviceTimeWait.Subtract(this.deviceTime).TotalSeconds < 5)
                                {
                                    if (funcP3.QuarzFrequencyAvailable(arg))
                                    {
                                        this.deviceTestResult.IsClockControlTestSuccessfull = false;
                                    }
                                }
                                // With detail state support, a nested job with the same inputs is
                                // created and driven from requestDetailedState. Without it, the
                                // job goes straight to evaluation.
                                if(funcP3.IsDeviceZalvarenStatesSupported(arg)) {
                                    deviceZalvarenStates = new CommJobDetailZalvarenStates(initData, commServer, devData, transactionsList, context, dictionary);
                                    state = States.requestDetailedState;
                                } else state = States.initcheckTest;
                            } else {
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.requestDetailedState:
                        // The nested job advances by one step per call of this job. This state
                        // repeats until the nested job's JobState is done.
                        deviceZalvarenStates.DoJob();
                        if (deviceZalvarenStates.JobState == CommJob.JobStates.done) {
                            CommServiceResult result = new CommServiceResult();
                            deviceZalvarenStates.GetSpecificData(ref result);
                            // The nested job's SpecificData must be a string in the ';' and ','
                            // format that CheckDetailStates and GetDetailStateList parse.
                            detailedZalvarenStates = (string)result.SpecificData;
                            state = States.initcheckTest;
                        }
                        break;
                    case States.initcheckTest:
                        // Looked up again without a cast, so the serial number and firmware
                        // lookups below also work for function sets that are not P3Functions.
                        DtmMethodsBase vvo3Functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        deviceTestResult.DtmId = context.OnlineInfo.SubDeviceType;
                        deviceTestResult.SerialNumber = devData.GetVariable("Serialnumber").ValueStr;
                        // When an ASCII serial number is available, it replaces the value read
                        // just before.
                        if (vvo3Functions.SerialnumberAsciiAvailable())
                            deviceTestResult.SerialNumber = devData.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;
                        deviceTestResult.DeviceName = devData.GetVariable("DeviceName").ValueStr;
                        deviceTestResult.DeviceTag = devData.GetVariable("DeviceTag").ValueStr;
                        if (vvo3Functions is P3Functions) deviceTestResult.SoftwareVersion = devData.GetVariable((vvo3Functions as P3Functions).GetParNameFirmwareVersionAscii()).ValueStr;
                        else deviceTestResult.SoftwareVersion = devData.GetVariable("FirmwareVersionAscii").ValueStr;
                        // Overall success requires the status signal test to be true. Each
                        // nullable test counts as passed when null, meaning not evaluated.
                        // Example: RAM null and current false gives false; all four null with
                        // status true gives true.
                        deviceTestResult.IsDeviceTestSuccessfull = deviceTestResult.IsStatusSignalsTestSuccessfull &&
                                                                      (deviceTestResult.IsCurrentTestSuccessfull ?? true) &&
                                                                      (deviceTestResult.IsElectronicTemperatureTestSuccessfull ?? true) &&
                                                                      (deviceTestResult.IsLogicalFlowControlTestSuccessfull ?? true) &&
                                                                      (deviceTestResult.IsRamTestSuccessfull ?? true);
                        // The clock test counts only when available, and the coupling test only in
                        // a SIL run; a null result from either counts as passed.
                        if (deviceTestResult.IsClockControlTestAvailable) deviceTestResult.IsDeviceTestSuccessfull &=
                            (deviceTestResult.IsClockControlTestSuccessfull ?? true);
                        if (this.SilTest) deviceTestResult.IsDeviceTestSuccessfull &=
                            (deviceTestResult.IsMicrowaveCouplingTestSuccessfull ?? true);


                        // For IsPoint2x devices, a simulation proof test passes only when its
                        // variable equals 1. Output 2 is not evaluated for IsPoint24 devices.
                        if (P3Functions.IsPoint2x(context.DeviceTypeId))
                        {
                            deviceTestResult.IsOutput1SimulationTestSuccessfull = devData.GetVariable("SimulationProoftestOutput1").ValueInt == 1;
                            if(!P3Functions.IsPoint24(context.DeviceTypeId))
                                deviceTestResult.IsOutput2SimulationTestSuccessfull = devData.GetVariable("SimulationProoftestOutput2").ValueInt == 1;
                        }

                        // sie habe einen anderen namen
                        if (vvo3Functions is P3Functions) deviceTestResult.SoftwareVersion = devData.GetVariable((vvo3Functions as P3Functions).GetParNameFirmwareVersionAscii()).ValueStr;
                        else deviceTestResult.SoftwareVersion = devData.GetVariable("FirmwareVersionAscii").ValueStr;

                        // Test details are rebuilt from scratch, so a new run never keeps entries
                        // from an earlier one.
                        deviceTestResult.TestDetails = new Dictionary<string,List<MetrologyTestResult>>();
                        MetrologieList list = new MetrologieList();
                        // Collects the detail states already attributed to an item.
                        // GetDetailStateList then lists only the remaining active states.
                        List<int> usedMetroStates = new List<int>();
                        // Per-domain details are built only on the P3 platform. Other platforms
                        // get only the status entry added below.
                        if (arg.Context.Plattform == "P3") {
                            MetrologieList.MetroItem[] listP3 = list.LoadListP3(arg.Context, true, null);
                            // These text ids choose which domains appear in the details and in
                            // what order.
                            string[] listCatalyst = new string[] {
                                "ZZ_Generator_sId_20190305_132804_2",   //"sensor_properties",
                                "ZZ_Generator_sId_20190305_132804_4",   //"number_of_failures",
                                "ZZ_Generator_sId_20190305_132804_0",   //"internal_copy_of_sensor_characteristics",
                                "ZZ_Generator_sId_20190305_132804_12",  //"invalid_value_of_measured_measurement",
                                "3502",                                 //"ochange_in_configuration",
                                "ZZ_Generator_sId_20190305_132804_21",  //"flow_totalizer",
                                "ZZ_Generator_sId_20190305_132804_24",  //"adjustment",
                                "ZZ_Generator_sId_20190305_132804_3",   //"process_interruption",
                                "ZZ_Generator_sId_20190305_132804_30",  //"condensate",
                                "ZZ_Generator_sId_20190312_120405_0",   //"probe_factory_calibration_data",
                                "ZZ_Generator_sId_20190305_132804_53",  //"probe_measurement_range",
                                "ZZ_Generator_sId_20190305_132804_55",  //"output_current",
                                "DevB_sId_160824_090733",               //"process_interruption_ring_current",
                                "ZZ_Generator_sId_20190305_132804_64",  //"charecteristic_locked",
                                "ZZ_Generator_sId_20190305_132804_82",  //"maintenance_interval",
                                "DevC_sId_241",                         //"device_reset",
                                "DevB_sId_160113_101752",               //"process_condition",
                                "ZZ_Generator_sId_20190305_132804_7",   //"date_time"
                            };
                            // Keeps only valid items whose detail state the function set accepts.
                            // The query is deferred, so it is run again for each domain below.
                            var allItems = listP3.Where(item => item.IsValid && vvo3Functions.IsValidMetrologieStateNo(arg, item.DetailedState));
                            foreach(string domain in listCatalyst) {

                                var stateList = allItems.Where(i => i.InfoText == domain);

                                // Domains without matching items are skipped, so no empty list is
                                // added.
                                if (stateList.Count() == 0) continue;

                                // Two domain entries with the same id would add their items to one
                                // shared list.
                                if (!this.deviceTestResult.TestDetails.ContainsKey(domain)) {
                                    this.deviceTestResult.TestDetails[domain] = new List<MetrologyTestResult>();
                                }
                                foreach (MetrologieList.MetroItem item in stateList) {
                                    MetrologyTestResult testDetailItem = new MetrologyTestResult(item);

                                    // Items are matched against the device state only in a
                                    // maintenance or failure class. In every other class all items
                                    // pass.
                                    if (namurState == NamurStatus.MaintenanceRequired ||
                                        namurState == NamurStatus.Failure) {

                                        bool isCorrespondingDetailState = false;
                                        int primaryDetailStateMasked = this.primaryDetailState;
                                        if (funcP3.IsDeviceZalvarenStatesSupported(arg)) {
                                            // With detail state support, an item matches when its
                                            // DetailedState text equals the third field of any
                                            // entry in the nested job's output.
                                            isCorrespondingDetailState = CheckDetailStates(testDetailItem.DetailedState);
                                            // With detailed device states, the comparison value
                                            // becomes the item's own state number when it is a
                                            // single number, so the single check below matches
                                            // the item itself instead of the primary detail state.
                                            if (int.TryParse(testDetailItem.DetailedState, out int itemDetailState)) primaryDetailStateMasked = itemDetailState;
                                        }
                                        else isCorrespondingDetailState = testDetailItem.DetailedState == this.primaryDetailState.ToString();

                                        // DetailedState holds either one number or a range "a-b".
                                        // Parsing throws FormatException when any part is not an
                                        // integer.
                                        if (isCorrespondingDetailState) {
                                            testDetailItem.Result = TestResult.Fail;
                                            string stateId = vvo3Functions.GetStatusId(arg, this.primaryDeviceState, (int)this.namurState);

                                            int[] stateNos = testDetailItem.DetailedState.Split('-').Select(s => int.Parse(s)).ToArray();
                                            // Example: item "300-305" with comparison value 302
                                            // gets the status id, and states 300 to 305 are
                                            // recorded as used. When the value is outside the
                                            // range, the item still fails from the line above, but
                                            // gets no status id.
                                            if (stateNos.Length > 1) {
                                                // Range is activated
                                                if (primaryDetailStateMasked >= stateNos[0] &&
                                                    primaryDetailStateMasked <= stateNos[1]) {
                                                    testDetailItem.Result = TestResult.Fail;
                                                    testDetailItem.StateId = stateId;
                                                    for (int i = stateNos[0]; i <= stateNos[1]; i++) {
                                                        usedMetroStates.Add(i);
                                                    }
                                                }
                                            } else {
                                                // A single-number item is recorded and described
                                                // only when it equals the comparison value exactly.
                                                if (primaryDetailStateMasked == stateNos[0]) {
                                                    usedMetroStates.Add(primaryDetailStateMasked);
                                                    DeviceErrorCodes errorCodes = VariableHandling.LoadDeviceErrorCodes(arg.Context);
                                                    // The error code is looked up by the primary device
                                                    // state, not by the detail state.
                                                    DeviceErrorCode errorCode = errorCodes.Items.GetItemByErrorCode(this.primaryDeviceState);

                                                    testDetailItem.Result = TestResult.Fail;
                                                    // Without a known error code, the status id is
                                                    // followed by the detail number, for example "id
                                                    // (301)". With one, the label follows after two tabs
                                                    // and the description lists causes and remedies as
                                                    // "- " lines.
                                                    if (errorCode == null) {
                                                        testDetailItem.StateId = $"{stateId} ({primaryDetailStateMasked})";
                                                    }
                                                    else {
                                                        testDetailItem.StateId = $"{stateId} ({primaryDetailStateMasked})\t\t{errorCode.Label}";

                                                        StringBuilder Message = new StringBuilder();
                                                        Message.AppendLine(arg.Dictionary.Text("DevA_sId_210205_065116"));  // \n Mögliche Ursachen: \n
                                                        foreach (ErrorTextContext iCause in errorCode.ReasonTexte) {
                                                            Message.AppendLine($"- {iCause.Label}");
                                                        }
                                                        Message.AppendLine(arg.Dictionary.Text("DevA_sId_210205_131556"));  // \n Lösungsvorschlag: \n
                                                        foreach (ErrorTextContext iCause in errorCode.RemovalTexte) {
                                                            Message.AppendLine($"- {iCause.Label}");
                                                        }
                                                        testDetailItem.StateDescription = Message.ToString();
                                                    }
                                                }
                                            }
                                        }
                                        else {
                                            // A non-matching item passes when detail states are
                                            // known. Without them, only one detail state is known,
                                            // so the item counts as not tested.
                                            if (funcP3.IsDeviceZalvarenStatesSupported(arg)) testDetailItem.Result = TestResult.Success;
                                            else testDetailItem.Result = TestResult.NotTested;
                                        }
                                    }
                                    else {
                                        testDetailItem.Result = TestResult.Success;
                                    }
                                    this.deviceTestResult.TestDetails[domain].Add(testDetailItem);
                                }
                            }
                        }
                        // The status entry is added on every platform, after any domain entries.
                        string detailStateInfo = "DevA_sId_190311_084117";   // Status (NAMUR & Zalvaren)
                        this.deviceTestResult.TestDetails[detailStateInfo] = new List<MetrologyTestResult>();
                        MetrologyTestResult tmpTestDetailItem = new MetrologyTestResult() {
                            NamurState = (int)namurState,
                            DetailedState = primaryDetailState.ToString(),
                            InfoText = "DevA_sId_190311_084117",   // Status (NAMUR & Zalvaren)
                            TextId = "DevA_sId_190311_084835",     // Dieses Ergebnis gibt an, ob der ZData EX/non Ex Status als bestanden gilt und wenn nicht, welcher Detail Status angenommen wird.
                            IsValid = true
                        };

                        MetrologyTestResult testDetailItem2 = tmpTestDetailItem;
                        // A failure with a zero detail state cannot be mapped to a cause. It reads
                        // NotTested on P3 and Success on other platforms.
                        if (primaryDeviceState != 0 && namurState == NamurStatus.Failure) {
                            if (primaryDetailState == 0) {
                                if (context.Plattform == "P3") {
                                    testDetailItem2.Result = TestResult.NotTested;
                                } else {
                                    testDetailItem2.Result = TestResult.Success; // not supported by Warp
                                }
                            } else {
                                // A failure class with a nonzero detail state marks the status
                                // entry as failed.
                                testDetailItem2.Result = TestResult.Fail;
                            }
                        } else {
                            // Every state outside the failure class passes here, including
                            // MaintenanceRequired.
                            testDetailItem2.Result = TestResult.Success;
                        }
                        // In a fault class, the error message holds either the detail states not
                        // attributed above, one "status/detail" line each, or just the primary
                        // detail number. An empty list turns the result back into Success.
                        if (namurState == NamurStatus.Failure || namurState == NamurStatus.MaintenanceRequired) {
                            if (funcP3.IsDeviceZalvarenStatesSupported(arg))
                            {
                                testDetailItem2.ErrorMessage = GetDetailStateList(usedMetroStates);
                                if (testDetailItem2.ErrorMessage == "") {
                                    testDetailItem2.Result = TestResult.Success; // not supported by Warp
                                }
                            }
                            else testDetailItem2.ErrorMessage = primaryDetailState.ToString();
                        }
                        this.deviceTestResult.TestDetails[detailStateInfo].Add(testDetailItem2);

                        // Queried again here, so this value overrides the one set in waitingState.
                        this.deviceTestResult.IsSupportedAllDeviceStates = funcP3.IsSupportedAllDeviceStates(arg);
                        // The result is written to the device only when the device supports it and
                        // the overall test passed; otherwise the job ends directly.
                        if (funcP3.IsTestResultSupported(arg) && deviceTestResult.IsDeviceTestSuccessfull) this.state = States.initTestResult;
                        else this.state = States.doneOK;
                        break;
                    case States.initTestResult:
                        // Downloads the DeviceTestResult parameter, resolved through
                        // transactionsList using the device's parameter version.
                        this.comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameterG3(1, "DeviceTestResult", this.transactionsList,
                            arg.Context.OnlineInfo.Vvo3ParameterVersion, 1);
                        this.state = States.waitingTestResult;
                        break;
                    case States.waitingTestResult:
                        if (comm.PollAsync()) {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == (int)NetCommWrapper.VVOCommState.OK) {
                                // A failed write goes to doneError, which also turns the overall
                                // result into failed.
                                this.state = States.doneOK;
                            }
                            else this.state = States.doneError;
                        }
                        break;
                    case States.doneOK:
                        // Sets progress to 100 percent and marks the job done with success.
                        this.progress = new ProgressInfo(this.JobType, "", 100, false);                        
                        this.Success = true;
                        this.jobDone = true;
                        break;
                    case States.doneError:
                        this.progress = new ProgressInfo(this.JobType, "", 100, false);
                        // Only the coupling test and the overall flag are forced to false; other
                        // values read before the error stay in the result.
                        if (this.SilTest) {
                            this.deviceTestResult.IsMicrowaveCouplingTestSuccessfull = false;
                        }
                        this.deviceTestResult.IsDeviceTestSuccessfull = false;
                        this.Success = false;
                        this.jobDone = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns false when the detail-states text is null or empty. An entry with fewer than
        /// three comma fields throws IndexOutOfRangeException.
        /// </summary>
        private bool CheckDetailStates(string detailState) {
            if (!string.IsNullOrEmpty(detailedZalvarenStates)) {
                string[] substr = detailedZalvarenStates.Split(';');
                foreach (string states in substr) {
                    string[] set = states.Split(',');
                    // detailedZalvarenStates holds entries "ns,ps,ds" separated by ';'. The third
                    // field, the detail state, is compared as text. For example,
                    // "4,12,300;2,5,301" matches "301".
                    if (detailState == set[2]) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Lists every active detail state not yet attributed to a test item as "statusId/detail",
        /// one per line. Example: "4,12,300;2,5,301" with 301 used gives one line built from
        /// GetStatusId(arg, 12, 4) and 300. Non-numeric fields throw FormatException.
        /// </summary>
        private string GetDetailStateList(List<int> usedStates) {
            StringBuilder stateBuilder = new StringBuilder();

            if (!string.IsNullOrEmpty(detailedZalvarenStates)) {
                string[] substr = detailedZalvarenStates.Split(';');
                foreach (string states in substr) {
                    int ns = int.Parse(states.Split(',')[0]);
                    int ps = int.Parse(states.Split(',')[1]);
                    int ds = int.Parse(states.Split(',')[2]);
                    if (!usedStates.Contains(ds)) stateBuilder.AppendLine($"{funcP3.GetStatusId(arg, ps, ns)}/{ds}");
                }
            }

            // Returns an empty string when the text is null or empty or all states are used; the
            // caller takes empty to mean nothing is left.
            return stateBuilder.ToString();
        }

        /// <summary>
        /// Realeases this instance.
        /// </summary>
        public override void Release() {
            // cancel Job
            if (this.comm != null) {
                // do not touch the comm packet after comm.Release() because
                // the comm packet object will be reused after releasing!
                this.comm.Release();
            }
        }

        /// <summary>
        /// Execute the service and retrieves the specific data if <see cref="CommJob.JobState"/> is <see cref="CommJob.JobStates.done"/> and <see cref="CommServiceResult.ErrInfo"/> is null.
        /// </summary>
        /// <param name="res">The result.</param>
        public override void GetSpecificData(ref CommServiceResult res) {
            // The branch depends only on the last polled comm status; Success and the current
            // state do not decide it.
            if (commStatus == (int)NetCommWrapper.VVOCommState.OK) {
                 res.SpecificData = this.deviceTestResult.ToString();
            } else {
                // The error info carries the numeric status as text together with lastError, which
                // some failure paths leave unset.
                res.ErrInfo = new CsrErrorInfo(this.commStatus.ToString(), this.lastError);
            }
        }
    }
}
