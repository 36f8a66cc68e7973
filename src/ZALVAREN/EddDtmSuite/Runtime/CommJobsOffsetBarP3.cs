/*
 * Runs four polled device-communication jobs as state machines: two offset corrections, a probe
 * length calculation and a PIN read. Each doJob call first checks for a cancel request and then
 * advances by one state. A step builds a download or upload CommPacket, polls it with PollAsync,
 * and when the packet completes uses GetCommStatus to choose the next packet or a final state. The
 * offset and probe jobs upload a status value repeatedly until the device reports 0, then read
 * back the result into fields. GetSpecificData turns the stored result, or commStatus and
 * lastError, into text for the service result, and Release frees the packet the job holds at that
 * moment.
 */
using System;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;



namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Starts an offset correction by downloading OffsetCorrectionDirect, polls that parameter
    /// until its first byte reads 0, then uploads the customer offset and, when
    /// staticPressureEnabled, the static pressure offset in the same packet.
    /// </summary>
    public class CommJobOffsetBarP3 : CommJob
    {
        /// <summary>
        /// The numeric value of the current state is passed to GetProgressInfo as the step number,
        /// so reordering members changes which progress step is reported; waitingStep1 is 1,
        /// matching the single step added in notStarted.
        /// </summary>
        private enum States
        {
            notStarted,
            waitingStep1,
            waitingStep2,
            loadCorrection,
            waitingLoadCorrection,
            doneOK,
            doneError
        }
        States state;
        /// <summary>
        /// Status of the last completed packet: 0 means success, 1 a parameter-level failure whose
        /// code comes from GetParameterStatus, and any other value a general communication failure.
        /// It keeps its default 0 until a poll completes, and GetSpecificData uses it to choose
        /// between result and error.
        /// </summary>
        int commStatus;

        /// <summary>
        /// devData and context are wrapped in a DtmMethodArgument for the function-set checks;
        /// transactionsList is passed to every AddParameterG3 call that names a parameter.
        /// </summary>
        InstanceVariables devData;
        Parameters parList;
        Transactions transactionsList;
        DtmContext context;
        CommPacket comm;
        /// <summary>
        /// Both offsets are filled only in waitingLoadCorrection; on every other path they keep 0.
        /// </summary>
        float offsetCorrection = 0;
        float offsetStaticPressurCorrection = 0;
        /// <summary>
        /// Decided once in the constructor and used later both to add the second upload parameter
        /// and to read and report it.
        /// </summary>
        bool staticPressureEnabled = false;

        public CommJobOffsetBarP3(JobRequestData initData, NetCommWrapper commServer,
            InstanceVariables devData, Parameters parList, Transactions transactionsList, 
            DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.offsetCorrectionBarP3;
            state = States.notStarted;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;

            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
            // The function namespace string selects the function set; for P3Bar1x static pressure
            // stays disabled, for any other namespace the device checks below decide.
            if (context.FunctionNameSpace == "P3Bar1x")
            {
                P3Bar1xFunctions bp = (P3Bar1xFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                staticPressureEnabled = false;
            }
            else
            {
                P3BarFunctions bp = (P3BarFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                // && binds tighter than ||, so this is true for a revision 2 device where IsElDif
                // holds, or for any device where IsDif holds, whatever its revision.
                if (bp.IsBarRevision2(arg) && bp.IsElDif(arg) || bp.IsDif(arg))
                {
                    staticPressureEnabled = true;
                }
            }

        }

        /// <summary>
        /// Advances the job by at most one state per call. A cancel request is honoured before the
        /// switch in any state and finishes the job at once without passing through the doneError
        /// case. When PollAsync returns false the state stays unchanged, so a later call polls the
        /// same packet again.
        /// </summary>
        protected override void doJob()
        {
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }
            switch (state)
            {
                case States.notStarted:

                    // Without a checked online connection no packet is sent and the job ends as
                    // OK; the offsets stay 0 and commStatus keeps its default 0, so
                    // GetSpecificData then reports "0" (or "0;0" with static pressure).
                    if (context.ConnectionState == DtmContext.ConnectionStates.onlineChecked)
                    {
                        Success = true;
                        progressData.StartPerc = 0;
                        progressData.EndPerc = 100;
                        progressData.AddStep(1, 100, dictionary.Text("userA_sId_130529_090630"));
                        // comm is replaced at each step, so Release only ever sees the latest
                        // packet.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download); 
                        comm.AddParameterG3(1, "OffsetCorrectionDirect", transactionsList, 1, 1);
                        state = States.waitingStep1;
                    }
                    else
                    {
                        state = States.doneOK;
                    }
                    break;
                case States.waitingStep1:
                    // The step number is the state's value, 1 here, and the packet's own progress
                    // supplies the percentage within that step.
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // On success the same parameter is read back with an upload to learn
                        // whether the device has finished the correction.
                        if (commStatus == 0)
                        {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameterG3(1, "OffsetCorrectionDirect", transactionsList, 1);
                            state = States.waitingStep2;
                        }
                        else if (commStatus == 1)
                        {
                            // For status 1 the message carries the per-parameter code, for example
                            // a parameter status of 5 yields the looked-up text followed by ":
                            // E5".
                            lastError = dictionary.Text("userA_sId_130725_101346") + ": E" + comm.GetParameterStatus(1);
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
                        CommPacket.VvoStructElement[] nodePar;
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            nodePar = comm.ReadDataStructG3(1);
                            // Any nonzero first byte sends a fresh upload and stays in
                            // waitingStep2, so this loop ends only on a 0 byte, a communication
                            // error or a cancel request.
                            if (nodePar[0].GetDataByte == 0) // Successfully completed
                            {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                // The function set is fetched again here rather than kept from the
                                // constructor, and its visibility check decides which customer
                                // offset parameter is read.
                                P3BarFunctions bp = (P3BarFunctions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                                DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
                                // The two choices differ in parameter name and in the last
                                // AddParameterG3 argument, 1 versus 3; either way the value lands
                                // in slot 1.
                                if (bp.OffsetCustomerValueVisible(arg))
                                    comm.AddParameterG3(1, "OffsetCustomer", transactionsList, 1);
                                else
                                    comm.AddParameterG3(1, "OffsetCustomerInPressureUnit", transactionsList, 3);

                                state = States.waitingLoadCorrection;
                                if (staticPressureEnabled)
                                {
                                    // The static pressure offset goes into slot 2 of the same
                                    // packet so one upload returns both values;
                                    // waitingLoadCorrection reads it back from slot 2.
                                    comm.AddParameterG3(2, "OffsetStaticPressure", transactionsList, 3);
                                    state = States.waitingLoadCorrection;
                                }
                            }
                            else  // not comleted yet, ask again
                            {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameterG3(1, "OffsetCorrectionDirect", transactionsList, 1);
                                state = States.waitingStep2;
                            }
                        }
                        else if (commStatus == 1)
                        {
                            lastError = dictionary.Text("userA_sId_130725_101346") + ": E" + comm.GetParameterStatus(1);
                            state = States.doneError;
                        }
                        else
                        {
                            lastError = dictionary.Text("27023");
                            state = States.doneError;
                        }
                    }
                    break;
                case States.waitingLoadCorrection:
                    // Slot 2 is read only when staticPressureEnabled, which matches how the packet
                    // was built in waitingStep2.
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        CommPacket.VvoStructElement[] nodePar;
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            nodePar = comm.ReadDataStructG3(1);
                            offsetCorrection = nodePar[0].GetDataFloat;

                            if (staticPressureEnabled)
                            {
                                nodePar = comm.ReadDataStructG3(2);
                                offsetStaticPressurCorrection = nodePar[0].GetDataFloat;
                            }
                            state = States.doneOK;
                        }
                        else if (commStatus == 1)
                        {
                            lastError = dictionary.Text("userA_sId_130725_101346") + ": E" + comm.GetParameterStatus(1);
                            state = States.doneError;
                        }
                        else
                        {
                            lastError = dictionary.Text("27023");
                            state = States.doneError;
                        }
                    }
                    break;
                // The terminal states set the final progress to 100 and mark the job done; they
                // run on the call after the step that chose them.
                case States.doneOK:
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

        /// <summary>
        /// release the communication from the job
        /// </summary>
        public override void Release()
        {
            // comm is null until notStarted sends the first packet, for example when the job was
            // cancelled or found offline before any traffic.
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// specific data retuned
        /// </summary>
        /// <param name="res"></param>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // With static pressure both floats are joined by a semicolon, e.g. offsets 0.5 and
            // -0.25 give "0.5;-0.25" in a culture using a point; float.ToString follows the
            // current culture. A nonzero commStatus returns its code and lastError instead.
            if (commStatus == 0)
            {
                if (staticPressureEnabled)
                    res.SpecificData = offsetCorrection.ToString() + ";" + offsetStaticPressurCorrection.ToString();
                else
                    res.SpecificData = offsetCorrection.ToString();
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }
    }

    /// <summary>
    /// Same sequence as CommJobOffsetBarP3, but the start command carries a pressure value taken
    /// from the request and only OffsetCustomer is read back; no static pressure value is handled.
    /// </summary>
    public class CommJobOffsetBar1xP3 : CommJob
    {
        private enum States
        {
            notStarted,
            waitingStep1,
            waitingStep2,
            loadCorrection,
            waitingLoadCorrection,
            doneOK,
            doneError
        }
        States state;
        int commStatus;

        InstanceVariables devData;
        Parameters parList;
        Transactions transactionsList;
        DtmContext context;
        CommPacket comm;
        /// <summary>
        /// Kept because notStarted reads the pressure value from its SpecificData.
        /// </summary>
        JobRequestData initData;
        float offsetCorrection = 0;

        public CommJobOffsetBar1xP3(JobRequestData initData, NetCommWrapper commServer,
            InstanceVariables devData, Parameters parList, Transactions transactionsList,
            DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.offsetCorrectionBar1xP3;
            state = States.notStarted;
            this.initData = initData;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;

            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
            P3Bar1xFunctions bp = (P3Bar1xFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
        }

        protected override void doJob()
        {
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }
            switch (state)
            {
                case States.notStarted:

                    if (context.ConnectionState == DtmContext.ConnectionStates.onlineChecked)
                    {
                        Success = true;
                        progressData.StartPerc = 0;
                        progressData.EndPerc = 100;
                        // The pressure text is parsed only to choose the progress text: a value
                        // equal to 0, such as "0", selects the first text and any other, such as
                        // "2.5", the second.
                        string pressureValue = initData.SpecificData;

                        double p1= DtmMethodsBase.DoubleParse(pressureValue);
                        if (p1 == 0)
                            progressData.AddStep(1, 100, dictionary.Text("userB_sId_180719_131838"));
                        else
                            progressData.AddStep(1, 100, dictionary.Text("userC_sId_190312_160924"));

                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // The unparsed string is handed to AddParameterG3 together with the
                        // arguments 2 and 1, where the P3 job passes only 1 and 1.
                        comm.AddParameterG3(1, "OffsetCorrectionDirect", transactionsList, 2, 1, pressureValue);
                        state = States.waitingStep1;
                    }
                    else
                    {
                        state = States.doneOK;
                    }
                    break;
                case States.waitingStep1:
                    // Progress is reported as step 1 while waiting, the value of waitingStep1.
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameterG3(1, "OffsetCorrectionDirect", transactionsList, 1);
                            state = States.waitingStep2;
                        }
                        else if (commStatus == 1)
                        {
                            lastError = dictionary.Text("userA_sId_130725_101346") + ": E" + comm.GetParameterStatus(1);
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
                        CommPacket.VvoStructElement[] nodePar;
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            nodePar = comm.ReadDataStructG3(1);
                            // A nonzero first byte repeats the upload of OffsetCorrectionDirect,
                            // so polling continues until the device reports 0, a communication
                            // error occurs or the job is cancelled.
                            if (nodePar[0].GetDataByte == 0) // Successfully completed
                            {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                // Unlike the P3 job there is no visibility check here:
                                // OffsetCustomer is always read, with the argument 1.
                                comm.AddParameterG3(1, "OffsetCustomer", transactionsList, 1);
                                state = States.waitingLoadCorrection;
                            }
                            else  // not comleted yet, ask again
                            {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameterG3(1, "OffsetCorrectionDirect", transactionsList, 1);
                                state = States.waitingStep2;
                            }
                        }
                        else if (commStatus == 1)
                        {
                            lastError = dictionary.Text("userA_sId_130725_101346") + ": E" + comm.GetParameterStatus(1);
                            state = States.doneError;
                        }
                        else
                        {
                            lastError = dictionary.Text("27023");
                            state = States.doneError;
                        }
                    }
                    break;
                case States.waitingLoadCorrection:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        CommPacket.VvoStructElement[] nodePar;
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // Only slot 1 is read, so GetSpecificData returns a single value.
                            nodePar = comm.ReadDataStructG3(1);
                            offsetCorrection = nodePar[0].GetDataFloat;
                            state = States.doneOK;
                        }
                        else if (commStatus == 1)
                        {
                            lastError = dictionary.Text("userA_sId_130725_101346") + ": E" + comm.GetParameterStatus(1);
                            state = States.doneError;
                        }
                        else
                        {
                            lastError = dictionary.Text("27023");
                            state = States.doneError;
                        }
                    }
                    break;
                case States.doneOK:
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

        /// <summary>
        /// release the communication from the job
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// specific data retuned
        /// </summary>
        /// <param name="res"></param>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // Returns one float formatted in the current culture, or the status code and lastError
            // when commStatus is nonzero.
            if (commStatus == 0)
            {
                res.SpecificData = offsetCorrection.ToString();
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }
    }

    /// <summary>
    /// Starts a device action through struct index 165, re-reads 165 until its Action byte falls to
    /// 0, then reads index 167 and accepts the ProbeLength float only when its Valid byte is 1.
    /// </summary>
    public class CommJobProbeLenCalculateP3 : CommJob
    {
        private enum States
        {
            notStarted,
            waitingStep1,
            waitingStep2,
            initActionFinished,
            waitingActionFinished,
            doneOK,
            doneError
        }
        States state;
        int commStatus;

        InstanceVariables devData;
        Parameters parList;
        Transactions transactionsList;
        DtmContext context;
        CommPacket comm;
        /// <summary>
        /// ProbeLength formatted as text; set only when the result is flagged valid and otherwise
        /// left unset.
        /// </summary>
        string newLengthValue;

        public CommJobProbeLenCalculateP3(JobRequestData initData, NetCommWrapper commServer,
            InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.probeLenCalculate;
            state = States.notStarted;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
        }

        /// <summary>
        /// Reports changed variables in every case, including failure and cancellation.
        /// </summary>
        public override bool VariablesChanged
        {
            get { return true; }
        }
        protected override void doJob()
        {

            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }
            switch (state)
            {
                // Unlike the offset jobs, no connection state is checked before sending. The two
                // progress steps are numbered 1 and 2 to match waitingStep1 and waitingStep2, the
                // only states that report progress.
                case States.notStarted:
                    Success = true;
                    progressData.StartPerc = 0;
                    progressData.EndPerc = 100;
                    progressData.AddStep(1, 10, dictionary.Text("userA_sId_120104_112416"));
                    progressData.AddStep(2, 80, dictionary.Text("userA_sId_120104_112416"));

                    // Step 1: start the action
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    comm.AddParameterG3(1, 165);
                    // nodePar is declared in this switch section; C# gives all sections one
                    // declaration space, so later sections reuse the name but assign it before
                    // use. A one-element struct with a UBYTE field named Action is written to
                    // index 165 to start the action.
                    CommPacket.VvoStructElement[] nodePar = new CommPacket.VvoStructElement[1];
                    nodePar[0] = new CommPacket.VvoStructElement("Action", "UBYTE", 1);
                    comm.SetDataStructG3(1, ref nodePar);
                    state = States.waitingStep1;
                    break;
                case States.waitingStep1:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // Any nonzero status goes straight to doneError; no message is set here.
                        if (commStatus == 0)
                            state = States.initActionFinished;
                        else
                            state = States.doneError;
                    }
                    break;
                case States.initActionFinished:
                    // Make a GET, until the measurement is done
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // Each pass through this state creates a new upload packet of index 165,
                    // replacing the previous one held in comm.
                    comm.AddParameterG3(1, 165);
                    state = States.waitingActionFinished;
                    break;
                case States.waitingActionFinished:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            nodePar = new CommPacket.VvoStructElement[1];
                            nodePar[0] = new CommPacket.VvoStructElement("Action", "UBYTE", 1);
                            comm.GetDataStructG3(1, ref nodePar, false);
                            // Action byte 0 means finished; any other value returns to
                            // initActionFinished, which only uploads index 165 again, so the start
                            // command is not resent.
                            if (nodePar[0].GetDataByte == 0)
                            {
                                // Action finished, get result
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameterG3(1, 167);
                                state = States.waitingStep2;
                            }
                            else
                            {
                                // Action not finished, again INIT the Action to query it's progress
                                state = States.initActionFinished;
                            }
                        }
                        else
                            state = States.doneError;
                    }
                    break;
                case States.waitingStep2:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // Result layout read from index 167: a UBYTE Valid flag followed by a
                            // FLOAT ProbeLength, in that order.
                            nodePar = new CommPacket.VvoStructElement[2];
                            nodePar[0] = new CommPacket.VvoStructElement("Valid", "UBYTE");
                            nodePar[1] = new CommPacket.VvoStructElement("ProbeLength", "FLOAT");
                            comm.GetDataStructG3(1, ref nodePar, false);
                            // Only a Valid value of exactly 1 counts; 0 or any other value ends in
                            // doneError and newLengthValue stays unset.
                            if (nodePar[0].GetDataByte == 1)
                            {
                                // For example a ProbeLength of 1.25 becomes "1.25" under a culture
                                // using a point as decimal separator.
                                newLengthValue = nodePar[1].GetDataFloat.ToString();
                                state = States.doneOK;
                            }
                            else
                            {
                                state = States.doneError;
                            }
                        }
                        else
                            state = States.doneError;
                    }
                    break;
                case States.doneOK:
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

        /// <summary>
        /// release the communication from the job
        /// </summary>
		public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// specific data retuned
        /// </summary>
        /// <param name="res"></param>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // commStatus 0 returns the length text; any other value returns the status code and
            // lastError.
            if (commStatus == 0)
            {
                res.SpecificData = newLengthValue;
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

    }
    /// <summary>
    /// Reads the device PIN with a single upload, using an indexed parameter for non-P3 platforms
    /// and a struct parameter resolved from the device type for P3, and keeps it as a decimal
    /// string.
    /// </summary>
    public class CommJobPin : CommJob
    {
        #region variables 
        private enum States
        {
            initUpload,
            waitingUpload,
            initUploadP3,
            waitingUploadP3,
            done
        }
        States state;
        CommPacket comm;
        int commStatus;
        InstanceVariables devData;
        String pin;
        /// <summary>
        /// Parsed from the request's devTypeId; its Plattform picks the start state and its
        /// FamilyName the index bytes.
        /// </summary>
        ZalvarenSubDeviceId subid;
        DtmContext context;
        #endregion
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="initData"></param>
        /// <param name="commServer"></param>
        /// <param name="context"></param>
        /// <param name="devData"></param>
        /// <param name="transactionsList"></param>
        /// <param name="dictionary"></param>
        public CommJobPin(JobRequestData initData, NetCommWrapper commServer, DtmContext context, InstanceVariables devData,
           Transactions transactionsList, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.pin;
            this.context = context;
            this.devData = devData;
            // SpecificData must be an XML document: LoadXml throws on malformed text, and
            // GetAttribute returns an empty string for a missing attribute.
            XmlDocument parData = new XmlDocument();
            parData.LoadXml(initData.SpecificData);
            switch (parData.DocumentElement.GetAttribute("mode"))
            {
                case "upload":
                    state = States.initUpload;
                    break;
            }

            String devTypeId = parData.DocumentElement.GetAttribute("devTypeId");
            subid = new ZalvarenSubDeviceId(devTypeId);

            // The platform decides the first state: "P3" starts at initUploadP3, any other value,
            // including an empty one, starts at initUpload.
            if (subid.Plattform == "P3")
                state = States.initUploadP3;
            else
                state = States.initUpload;
        }
        /// <summary>
        /// do the hand shake with the trasmitter for the different tasks
        /// </summary>
        protected override void doJob()
        {
            // Cancellation ends the job at once; Success false makes GetSpecificData return an
            // empty string.
            if (releaseRequest)
            {
                state = States.done;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }

            switch (state)
            {
                case States.initUpload:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // The index bytes depend on the family name; a family matching neither name
                    // leaves the packet without parameter 1.
                    if (subid.FamilyName == "PROTRACG2")
                        comm.AddParameter(1, 138, true, IndexBytes("2,5"));
                    if (subid.FamilyName == "DISG1")
                        comm.AddParameter(1, 138, true, IndexBytes("0,0"));
                    state = States.waitingUpload;
                    break;
                case States.waitingUpload:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            pin = comm.GetDataInt(1).ToString();
                            // On success jobDone is set by the done case on the next call; on
                            // failure below it is set at once.
                            state = States.done;
                            Success = true;
                        }
                        else
                        {
                            // The looked-up message is stored in lastError, but GetSpecificData
                            // reports only an empty string for this job, not an error info.
                            lastError = dictionary.Text("104");
                            Success = false;
                            jobDone = true;
                            state = States.done;
                        }
                    }
                    break;
                case States.initUploadP3:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // The struct index comes from the device type in the context, not from the
                    // request's devTypeId.
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.Pin, context.DeviceTypeId));
                    state = States.waitingUploadP3;
                    break;
                case States.waitingUploadP3:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            CommPacket.VvoStructElement[] nodePar = new CommPacket.VvoStructElement[1];
                            // The PIN is a 16-bit unsigned field, so its text ranges from "0" to
                            // "65535".
                            nodePar[0] = new CommPacket.VvoStructElement("Pin", "UWORD");
                            comm.GetDataStructG3(1, ref nodePar, false);
                            pin = nodePar[0].GetDataUInt16.ToString();
                            state = States.done;
                            Success = true;
                        }
                        else
                        {
                            lastError = dictionary.Text("104");
                            Success = false;
                            jobDone = true;
                            state = States.done;
                        }
                    }
                    break;
                case States.done:
                    jobDone = true;
                    break;
            }

        }
        /// <summary>
        /// release the communication from the job
        /// </summary>
		public override void Release()
        {
            // comm is null when the job is cancelled before its first upload state runs.
            if (comm != null)
            {
                comm.Release();
            }
        }
        /// <summary>
        /// specific data retuned
        /// </summary>
        /// <param name="res"></param>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // Both checks are needed: commStatus stays 0 when the job is cancelled before any poll
            // completes, while Success turns false there, so the PIN is returned only after a
            // successful read.
            if (commStatus == 0 && Success)
                res.SpecificData = pin;
            else
                res.SpecificData = "";
        }
    }
}
