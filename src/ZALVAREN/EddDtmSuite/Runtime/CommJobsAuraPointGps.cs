/*
 * Three device jobs run here as state machines on top of CommJob, and the caller advances each one
 * by calling doJob repeatedly until jobDone is set. A step queues a CommPacket on commServer, and
 * later calls poll it with PollAsync until it finishes. On a finished packet, the job moves to the
 * next state or to doneOK/doneError, and the last two states only publish the final progress and
 * result flags. The Aura job writes an action, repeats the write until the device answers 0 or a
 * timeout expires, then reads a status word. The proof-test job writes one simulation parameter
 * and the GPS job reads one string. After completion, GetSpecificData turns commStatus plus the
 * stored result into the CommServiceResult.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    #region Aura
    /// <summary>
    /// Sends a measured value over the narrow-band link in up to three packet exchanges and returns
    /// the device's final status word as the job's specific data.
    /// </summary>
    public class CommJobSendMeasValAura : CommJob
    {
        /// <summary>
        /// Only doJob changes this, and progressData uses the enum's integer values as step keys,
        /// so the AddStep calls must use the same casts.
        /// </summary>
        private States state = States.notStarted;
        enum States
        {
            notStarted,
            waitingStep1,
            waitingStep2,
            initActionState,
            waitingActionState,
            doneOK,
            doneError
        }

        /// <summary>
        /// Holds the status of the last polled packet, and GetSpecificData uses it to choose
        /// between a result and error info; it stays at its default when the job finishes without
        /// any exchange.
        /// </summary>
        private int commStatus;

        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;
        private CommPacket comm = null;

        private JobRequestData initData;

        /// <summary>
        /// First UInt16 of the status read in waitingActionState, reported as a decimal string by
        /// GetSpecificData.
        /// </summary>
        private int joinProcessState;
        /// <summary>
        /// Started once when the first write is queued, so the write/read loop as a whole is
        /// limited, not each single round.
        /// </summary>
        private TimeoutCheck timeout;

        public CommJobSendMeasValAura(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList,
            Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.sendMeasValueAura;
            this.initData = initData;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            progress = progressData.GetProgressInfo(0, 1, jobType);
        }

        #region JobHandling

        /// <summary>
        /// Each call does at most one step: it either queues a packet and changes state, or polls
        /// the current packet and stays put until it completes.
        /// </summary>
        protected override void doJob()
        {
            // Cancellation is checked before the state switch, so a release request ends the job
            // on the next call from any state, even while a packet is still pending.
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else
                switch (state)
                {
                    case States.notStarted:
                        // The exchange runs only on a checked online connection; in any other
                        // state the job goes straight to doneOK without sending anything.
                        if (context.ConnectionState == DtmContext.ConnectionStates.onlineChecked)
                        {
                            Success = true;
                            progressData.StartPerc = 0;
                            progressData.EndPerc = 100;
                            // The three steps end at 10, 50 and 100 percent; GetProgressInfo gets
                            // the current state's key and the packet's own progress to place the
                            // bar inside the matching band.
                            progressData.AddStep((int)States.waitingStep1, 10, dictionary.Text("DevA_sId_200714_082003"));
                            progressData.AddStep((int)States.waitingStep2, 50, dictionary.Text("DevA_sId_200714_082003"));
                            progressData.AddStep((int)States.waitingActionState, 100, dictionary.Text("DevA_sId_200714_082003"));

                            // Writes the value 1 to NarrowBandCommunicationAction as parameter 1
                            // of a download packet.
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            comm.AddParameterG3(1, "NarrowBandCommunicationAction", transactionsList, 1,
                                new object[] { 1 }); // Send measVal
                            timeout = new TimeoutCheck(200);

                            state = States.waitingStep1;
                        }
                        else
                        {
                            state = States.doneOK;
                        }
                        break;
                    // Also reached again from waitingStep2 when the device is not yet ready, and
                    // then it polls the packet that waitingStep2 read from.
                    case States.waitingStep1:
                        progress = progressData.GetProgressInfo((int)this.state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                // On success the same write is queued again, and waitingStep2 then
                                // reads parameter 1 of this packet as a structure.
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                comm.AddParameterG3(1, "NarrowBandCommunicationAction", transactionsList, 1, new object[] { 1 });
                                state = States.waitingStep2;
                            }
                            else
                                if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                                {
                                    // Device error code case: the message gets the per-parameter
                                    // status of parameter 1 appended after an "E".
                                    lastError = dictionary.Text("DevB_sId_180706_152116") + ": E" + comm.GetParameterStatus(1);
                                    state = States.doneError;
                                }
                                else
                                {
                                    lastError = dictionary.Text("27023"); // Problem beim Kommunizieren mit dem Ger‰t!
                                    state = States.doneError;
                                }
                        }
                        break;
                    // The loop ends when the first element of the returned structure is 0 or the
                    // timeout from the first write has run out; for example, a reply of 3 before
                    // the timeout sends the job back to waitingStep1.
                    case States.waitingStep2:
                        progress = progressData.GetProgressInfo((int)this.state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                CommPacket.VvoStructElement[] outputData = comm.ReadDataStructG3(1);
                                if ((outputData[0].GetDataUInt16 == 0)
                                    || (timeout.TimeOver))
                                    state = States.initActionState;
                                else
                                    state = States.waitingStep1;
                            }
                            else
                            {
                                lastError = dictionary.Text("27023"); // Problem beim Kommunizieren mit dem Ger‰t!
                                state = States.doneError;
                            }
                        }
                        break;
                    // A state without polling: it only queues the status read, so the read starts
                    // one doJob call after the loop ends.
                    case States.initActionState:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // The empty argument array reads NarrowBandCommunicationStatus rather than
                        // writing a value.
                        comm.AddParameterG3(1, "NarrowBandCommunicationStatus", transactionsList, 1, new object[] { });
                        state = States.waitingActionState;
                        break;
                    case States.waitingActionState:
                        progress = progressData.GetProgressInfo((int)this.state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                CommPacket.VvoStructElement[] outputData = comm.ReadDataStructG3(1);
                                // Only the first structure element is kept; it becomes the job's
                                // result.
                                joinProcessState = outputData[0].GetDataUInt16;
                                state = States.doneOK;
                            }
                            else
                                if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                                {
                                    lastError = dictionary.Text("DevB_sId_180706_152116") + ": E" + comm.GetParameterStatus(1);
                                    state = States.doneError;
                                }
                                else
                                {
                                    lastError = dictionary.Text("27023"); // Problem beim Kommunizieren mit dem Ger‰t!
                                    state = States.doneError;
                                }
                        }
                        break;
                    // Both final states set jobDone again on every later call, so calling doJob
                    // after completion keeps the result unchanged.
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
        /// Frees only the most recent packet, because each new exchange replaces comm.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
                comm.Release();
        }

        /// <summary>
        /// When commStatus is OK, the result is joinProcessState as text, otherwise error info with
        /// the numeric status and lastError.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
            {
                res.SpecificData = this.joinProcessState.ToString();
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        public override InstanceVariables GetVariables()
        {
            return devData;
        }

        /// <summary>
        /// Always reports a change, so the caller handles the device variables as changed after
        /// every run of this job.
        /// </summary>
        public override bool VariablesChanged
        {
            get
            {
                return true;
            }
        }

        #endregion
    }
    #endregion

    #region VP440_VP440 Ultrasonic Vibronic Point Level Derived Parameters 
    /// <summary>
    /// Writes one simulation parameter named by the request's XML and finishes in a single exchange
    /// with no device result.
    /// </summary>
    public class CommJobProofTestSimuPoint : CommJob
    {
        private States state = States.notStarted;
        enum States
        {
            notStarted,
            waitingStep1,
            doneOK,
            doneError
        }

        private int commStatus;

        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;
        private CommPacket comm = null;
        /// <summary>
        /// These three come from root attributes of the request XML; an attribute that is missing
        /// leaves its field null, and the null is then sent as is.
        /// </summary>
        private string simuActivate;
        private string simuParName;
        private string simuValue;

        public CommJobProofTestSimuPoint(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList,
            Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.proofTestSimuPoint;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            XmlDocument xmlDocSimu = new XmlDocument();
            // With no resolver, the document cannot load external DTDs or entities while parsing.
            xmlDocSimu.XmlResolver = null;
            // LoadXml throws XmlException on empty or malformed SpecificData, so the constructor
            // fails before any job state exists.
            xmlDocSimu.LoadXml(initData.SpecificData);
            if (xmlDocSimu.DocumentElement.HasAttribute("enabled")) simuActivate = xmlDocSimu.DocumentElement.GetAttribute("enabled");
            if (xmlDocSimu.DocumentElement.HasAttribute("parName")) simuParName = xmlDocSimu.DocumentElement.GetAttribute("parName");
            if (xmlDocSimu.DocumentElement.HasAttribute("value")) simuValue = xmlDocSimu.DocumentElement.GetAttribute("value");
        }

        #region JobHandling

        /// <summary>
        /// Same pattern as the Aura job, reduced to one write: any status other than OK ends in
        /// doneError.
        /// </summary>
        protected override void doJob()
        {
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else
                switch (state)
                {
                    case States.notStarted:
                        Success = true;
                        progressData.StartPerc = 0;
                        progressData.EndPerc = 100;
                        progressData.AddStep((int)States.waitingStep1, 10, dictionary.Text("DevA_sId_181108_151454"));

                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // The parameter name comes from the request, and the two values go in
                        // order as enable flag then simulation value.
                        comm.AddParameterG3(1, simuParName, transactionsList, 1,
                            new object[] { simuActivate, simuValue });
                        state = States.waitingStep1;
                        break;
                    case States.waitingStep1:
                        progress = progressData.GetProgressInfo((int)this.state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                state = States.doneOK;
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

        public override void Release()
        {
            if (comm != null)
                comm.Release();
        }

        /// <summary>
        /// On success the specific data is an empty string; on failure it is the status code and
        /// lastError.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
            {
                // Simu status
                res.SpecificData = "";
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        public override bool VariablesChanged
        {
            get
            {
                return true;
            }
        }

        #endregion
    }
    #endregion

    /// <summary>
    /// Reads one string value from the device with a single upload exchange and returns it
    /// unchanged as the job's specific data.
    /// </summary>
    public class CommJobGpsPosition : CommJob
    {
        #region JobHandling

        private States state = States.notStarted;
        enum States
        {
            notStarted,
            waitingStep1,
            doneOK,
            doneError,
        }

        private int commStatus;

        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;
        private CommPacket comm = null;

        /// <summary>
        /// Set only when the upload finishes with OK; if the job fails or is canceled it stays
        /// null.
        /// </summary>
        private string gpsPosition;

        public CommJobGpsPosition(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList,
            Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.gpsPosition;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
        }

        protected override void doJob()
        {
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else
                switch (state)
                {
                    // Unlike the Aura job, this does not check the connection state and sends the
                    // request at once.
                    case States.notStarted:
                        Success = true;
                        progressData.StartPerc = 0;
                        progressData.EndPerc = 100;
                        progressData.AddStep((int)States.waitingStep1, 10, dictionary.Text("DevC_sId_160824_143210"));//Get Gps position start. 

                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // The parameter is addressed by the fixed index string passed to
                        // IndexBytes and is read as type String.
                        comm.AddParameter(1, NetCommWrapper.DataType.String, true, IndexBytes("36,0,1,0"));
                        state = States.waitingStep1;
                        break;
                    case States.waitingStep1:
                        progress = progressData.GetProgressInfo((int)this.state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {

                                // The string is saved here and reported later by GetSpecificData,
                                // not written into devData.
                                gpsPosition = comm.GetDataString(1);
                                state = States.doneOK;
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

        public override void Release()
        {
            if (comm != null)
                comm.Release();
        }

        /// <summary>
        /// Reports gpsPosition only when the last poll returned OK, so callers get either the
        /// position or error info, never both.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
            {
                res.SpecificData = gpsPosition;
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        /// <summary>
        /// Always true, like the other jobs here, even though this job only reads.
        /// </summary>
        public override bool VariablesChanged
        {
            get
            {
                return true;
            }
        }

        #endregion
    }
}
