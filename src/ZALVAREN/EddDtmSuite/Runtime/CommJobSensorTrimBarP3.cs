/*
 * Runs a sensor trim command on the device as a step-by-step job that the base job calls again and
 * again through doJob. The action text picked when the job is created chooses one of three device
 * parameters: SensorTrimMin, SensorTrimMax or SensorTrimReset. The job first writes the chosen
 * parameter with an argument of 1. It then sends the same parameter with no arguments and repeats
 * that until the device returns 0. Each communication packet is kept in the comm field, so Release
 * and the polling states all act on the packet most recently created.
 */
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    #region Class CommJobSensorTrimBarP3
    
    public class CommJobSensorTrimBarP3: CommJob
    {

        #region Local Declarations

        /// <summary>
        /// Job states in the order doJob moves through them; the waiting states keep polling the
        /// current packet until it completes.
        /// </summary>
        enum States
        {
            notStarted = 0,
            waitingStep1 = 1,
            waitingStep2 = 2,
            loadCorrection = 3,
            waitingLoadCorrection = 4,
            doneOK = 5,
            doneError = 6
        }

        /// <summary>
        /// Current position in the state machine; only doJob changes it after construction.
        /// </summary>
        States state;
        float offsetCorrection = 0.0f;
        /// <summary>
        /// Status of the last packet that finished. GetSpecificData reads it after the job ends to
        /// decide between a result and error info.
        /// </summary>
        int commStatus;

        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;
        private CommPacket comm;
        /// <summary>
        /// Chooses the trim parameter: "0", "1" or "2". Any other text adds no parameter to the
        /// packets, but the states still poll them.
        /// </summary>
        private string action = "";
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="initData">Job initialization data</param>
        /// <param name="commServer">Reference to communication server</param>
        public CommJobSensorTrimBarP3(JobRequestData initData, NetCommWrapper commServer,
                       InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            // The constructor only stores its references; no communication starts until doJob
            // first runs in notStarted.
            jobType = JobTypes.sensorTrimBarP3;
            state = States.notStarted;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            action = initData.SpecificData;

        }
        #endregion

        #region Do job

        protected override void doJob()
        {
            // A cancel request ends the job on this call, whatever state it is in, and marks it
            // failed.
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

                    // nothing to do when not connected
                    if (context.ConnectionState != DtmContext.ConnectionStates.onlineChecked)
                    {
                        // Without a checked online connection, no packet is sent and the next call
                        // finishes the job through doneOK as a success.
                        state = States.doneOK;
                        return;
                    }
            
                    // Success is set this early and is only turned false when the job goes through
                    // doneError.
                    Success = true;
                    progressData.StartPerc = 0;
                    progressData.EndPerc = 100;

                    // step 1
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                    // First packet: writes the selected trim parameter with a single argument of 1
                    // and registers a progress step keyed 1, which matches the numeric value of
                    // waitingStep1.
                    switch (action)
                    {
                        case "0":
                            progressData.AddStep(1, 100, dictionary.Text("CPAB39BF8_0050"));
                            comm.AddParameterG3(1, "SensorTrimMin", transactionsList, 1, new object[] { 1 });
                            break;
                        case "1":
                            progressData.AddStep(1, 100, dictionary.Text("CPAB39BF8_0051"));
                            comm.AddParameterG3(1, "SensorTrimMax", transactionsList, 1, new object[] { 1 });
                            break;
                        case "2":
                            progressData.AddStep(1, 100, dictionary.Text("CPAB39BF8_0052"));
                            comm.AddParameterG3(1, "SensorTrimReset", transactionsList, 1, new object[] { 1 });
                            break;
                    }
                    state = States.waitingStep1;
                    break;

                case States.waitingStep1:

                    // comm.GetProgress reports progress within the current packet; GetProgressInfo
                    // places it inside the step registered for the given state number.
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(),
                                jobType);
                    // PollAsync returns false while the transfer is still running, so this state
                    // is simply entered again on the next doJob call.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            // The first write succeeded. The same parameter is sent again with an
                            // empty argument array, and its integer reply is checked in
                            // waitingStep2.
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            switch (action)
                            {
                                case "0":
                                    comm.AddParameterG3(1, "SensorTrimMin", transactionsList, 1, new object[0]);
                                    break;
                                case "1":
                                    comm.AddParameterG3(1, "SensorTrimMax", transactionsList, 1, new object[0]);
                                    break;
                                case "2":
                                    comm.AddParameterG3(1, "SensorTrimReset", transactionsList, 1, new object[0]);
                                    break;
                            }

                            state = States.waitingStep2;
                        }
                        else if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                        {
                            string correctionMin = "";
                            switch (action)
                            {
                                case "0":
                                    correctionMin = dictionary.Text("CPAB39BF8_0053");
                                    break;
                                case "1":
                                    correctionMin = dictionary.Text("CPAB39BF8_0054");
                                    break;
                                case "2":
                                    correctionMin =dictionary.Text("CPAB39BF8_0055");
                                    break;
                            }

                            // A device error code produces an action-specific message followed by
                            // "E" and the parameter status of entry 1. For example, a status of 12
                            // gives "<text>: E12".
                            lastError = correctionMin + ": E" + comm.GetParameterStatus(1).ToString();
                            state = States.doneError;
                        }
                        else
                        {
                            // Any other communication failure uses one generic dictionary text.
                            lastError = dictionary.Text("27023");
                            state = States.doneError;
                        }
                    }
                    break;

                case States.waitingStep2:

                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(),
                                jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            // The reply of the parameter at index 1 tells whether the device has
                            // finished: 0 means done, and any other value means poll again.
                            int val = comm.GetDataInt(1);

                            if (val == 0)
                            {
                                state = States.doneOK;
                            }
                            else
                            {
                                // The device is still busy, so a fresh packet with the same
                                // parameter replaces comm. The state stays the same, and the loop
                                // only ends on a 0 reply or an error.
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                switch (action)
                                {
                                    case "0":
                                        comm.AddParameterG3(1, "SensorTrimMin", transactionsList, 1, new object[0]);
                                        break;
                                    case "1":
                                        comm.AddParameterG3(1, "SensorTrimMax", transactionsList, 1, new object[0]);
                                        break;
                                    case "2":
                                        comm.AddParameterG3(1, "SensorTrimReset", transactionsList, 1, new object[0]);
                                        break;
                                }
                                state = States.waitingStep2;
                            }

                        }
                        else if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                        {

                            // Device errors during polling use one shared message, whatever the
                            // action, followed by the parameter status.
                            lastError = dictionary.Text("CPAB39BF8_0056") + ": E" + comm.GetParameterStatus(1).ToString();
                            state = States.doneError;
                        }
                        else
                        {
                            lastError = dictionary.Text("27023");
                            state = States.doneError;
                        }
                    }
                    break;

                // The terminal states set progress to 100 percent and jobDone, which tells the
                // base job to stop calling doJob.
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
        #endregion

        #region Release

        /// <summary>
        /// Releases the job and all allocated resources
        /// </summary>
        public override void Release()
        {
            // Only the packet currently held is released; earlier packets were replaced when new
            // ones were created.
            if (comm != null)
                comm.Release();
        }
        #endregion

        #region GetSpecificData

        public override void GetSpecificData(ref CommServiceResult res)
        {
            // If the last packet status was OK, offsetCorrection is returned as text. Otherwise
            // the error info pairs the raw status number with lastError.
            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
            {
                res.SpecificData = offsetCorrection.ToString();
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }
        #endregion
    }

    #endregion
}
