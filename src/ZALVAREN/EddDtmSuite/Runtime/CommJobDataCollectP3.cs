/*
 * Runs one count-rate collection on the device as a state machine, with each doJob call executing
 * the case for the current state once. The constructor reads the request XML, and the first step
 * picks the collection mode and time from its attributes. Later states write DataCollect_Control,
 * then alternate between building and polling DataCollect_Status reads until the device reports
 * done or the deadline passes, in which case a stop write is sent. A change counter loader then
 * reads the counters into devData. The results are added as attributes to the same request
 * document that GetSpecificData returns.
 */
using System;
using System.Xml;
//
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// This job collects the count rate of a P3 radiation sensor (P3 Trac): it starts the
    /// collection through the device description's VVO3 transaction DataCollect_Control, reads
    /// DataCollect_Status until the device reports completion or a timeout, then reads the change
    /// counters. It returns the request XML (DataCollect) with result attributes added.
    /// </summary>
    public class CommJobDataCollectP3 : CommJob
    {
        #region ENUMERATIONS
        /// <summary>
        /// communication state engine
        /// </summary>
        private enum States
        {
            notStarted,
            initDataCollect,
            waitingDataCollect,
            initTimeLoop,
            waitingTimeLoop,
            CancelAction,
            waitingCancelAction,
            changeCounter,
            waitingChangeCounter,
            doneOK,
            doneError
        }

        #endregion ENUMERATIONS
        #region FIELDS
        /// <summary>
        /// The current step of the job; each doJob call runs only the case for this value, and most
        /// cases set the next one.
        /// </summary>
        private CommJobDataCollectP3.States state;
        /// <summary>
        /// Status of the last polled packet, kept so that GetSpecificData can choose between the
        /// XML result and error info; the stop write and the change counter states do not update
        /// it.
        /// </summary>
        private int commStatus;

        /// <summary>
        /// The single packet in flight; each sending state replaces it, and Release frees whichever
        /// packet is held at that moment.
        /// </summary>
        private CommPacket comm;
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;

        /// <summary>
        /// Created in the changeCounter state and then stepped once per doJob call in
        /// waitingChangeCounter until it reports done.
        /// </summary>
        private SpecialCommFunctionChangeCounter changeCounterLoader;

        /// <summary>
        /// In seconds, as the deadline TimeSpan uses it; the default of 120 is replaced in
        /// notStarted by the parsed period.
        /// </summary>
        private double timeCollect = 120;
        /// <summary>
        /// Starts equal to timeCollect, and each status read sets it to timeCollect minus the
        /// collected seconds, floored at zero.
        /// </summary>
        private double timeRemaining = 0;
        private int actualCountAverage = 0;
        private double actualTaraDiff = 0;
        /// <summary>
        /// Mode sent with the control write: 1 by default, 2 or 4 chosen by the function, and 0 is
        /// written separately to stop a timed out collection.
        /// </summary>
        private int collectMode = 1;
        /// <summary>
        /// Set only by the stop path, so the job ends as failed even when the counters are then
        /// read successfully.
        /// </summary>
        private bool collectStopped = false;

        /// <summary>
        /// The request document, which also serves as the result; the attributes added during the
        /// run end up in GetSpecificData's output.
        /// </summary>
        private XmlDocument xmlDoc;
        private DtmContext context;
        /// <summary>
        /// Read from the request root; GetAttribute yields an empty string for a missing attribute,
        /// so a missing Function falls through to mode 1.
        /// </summary>
        private string pgName = "";
        private string function = "";
        //
        private System.DateTime dtTimeOut = System.DateTime.Now;
        #endregion FIELDS

        #region CONSTRUCTORS
        /// <summary>
        /// constructor required for creation of job instance
        /// </summary>
        /// <param name="initData">common job parameter, SpecificData the DataCollect request of P3TracFunctions.DataCollect</param>
        /// <param name="commServer">communication server</param>
        public CommJobDataCollectP3(JobRequestData initData,
                                NetCommWrapper commServer,
                                InstanceVariables devData,
                                Parameters parList,
                                Transactions transactionsList,
                                TextProvider dictionary,
                                DtmContext context)
                      : base(initData, commServer, dictionary)
        {
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;

            //
            jobType = JobTypes.dataCollectP3;
            state = States.notStarted;

            xmlDoc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external resources referenced by the
            // request.
            xmlDoc.XmlResolver = null;
            // LoadXml throws an XmlException on malformed SpecificData, so the job cannot be
            // constructed from such a request.
            xmlDoc.LoadXml(initData.SpecificData);
            pgName = xmlDoc.DocumentElement.GetAttribute("PageName");
            function = xmlDoc.DocumentElement.GetAttribute("Function");
        }
        #endregion CONSTRUCTORS
        #region SERVICES
        /// <summary>
        /// states specific job implementation
        /// basic states: send command, pollasync,
        /// </summary>
        protected override void doJob()
        {
            // A release request ends the job at once.
            if (this.releaseRequest)
            {
                state = States.doneError;
                this.lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }

            switch (state)
            {
                case States.notStarted:
                    {
                        //Initialize...
                        Success = true;
                        progressData.StartPerc = 0;
                        progressData.EndPerc = 100;
                        progressData.AddStep((int)States.initDataCollect, 1, dictionary.Text("userA_sId_297"));
                        progressData.AddStep((int)States.waitingTimeLoop, 90, dictionary.Text("userA_sId_297"));
                        // The collection mode and its time follow the function: the background
                        // radiation takes its own time, the null rate of the empty belt mode 4,
                        // every other count rate mode 1.
                        string period = xmlDoc.DocumentElement.GetAttribute("Period");
                        if (function == "GetBackGroundRadiation")
                        {
                            collectMode = 2;
                            period = xmlDoc.DocumentElement.GetAttribute("BackgroundPeriod");
                        }
                        else if (function == "GetPulseRateEmptyBelt")
                            collectMode = 4;
                        // For example, a Period of 30 gives timeCollect 30, and the deadline below
                        // becomes 90 seconds from now; a fraction such as 30.7 is dropped by the
                        // int cast, giving 90 as well.
                        timeCollect = DtmMethodsBase.DoubleParse(period);
                        timeRemaining = timeCollect;
                        // The device gets 60 seconds beyond the collection time to report it done.
                        dtTimeOut = System.DateTime.Now + new System.TimeSpan(0, 0, (int)timeCollect + 60);
                        state = States.initDataCollect;
                        break;
                    }
                //
                case States.initDataCollect:
                    {
                        // The init step reports its progress share as complete before the control
                        // write is even sent.
                        progress = progressData.GetProgressInfo((int)state, 1, jobType);
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // The collection time is sent as a long, so any fraction of the parsed
                        // period is cut off.
                        comm.AddParameterG3(1, "DataCollect_Control", transactionsList, 0, collectMode, (long)timeCollect);
                        state = States.waitingDataCollect;
                        break;
                    }
                case States.waitingDataCollect:
                    {
                        // PollAsync returns false while the write is still running, so the state
                        // is kept and the next doJob call polls again.
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            // Any nonzero status ends the job without reading status, and
                            // commStatus keeps the code for the error info.
                            if (commStatus == 0)
                                state = States.initTimeLoop;
                            else
                                state = States.doneError;
                        }
                        break;
                    }
                //
                case States.initTimeLoop:
                    {
                        // A new upload packet is built for every status read, so initTimeLoop and
                        // waitingTimeLoop alternate with no wait between reads beyond the rate at
                        // which doJob is called.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameterG3(1, "DataCollect_Status", transactionsList, 0);
                        state = States.waitingTimeLoop;
                        break;
                    }
                case States.waitingTimeLoop:
                    {
                        // Progress is the elapsed share of the collection time, the message
                        // shows the values of the previous read.
                        double perc = timeCollect > 0 ? (timeCollect - timeRemaining) / timeCollect : 1;
                        // For example, with timeCollect 120 and timeRemaining 30 the share is
                        // 0.75; a zero collection time reports 1 to avoid a division by zero.
                        progress = progressData.GetProgressInfo((int)state, perc, jobType);
                        progress.Message = dictionary.Text("userA_sId_297")
                                                        + " (" + dictionary.Text("7780") + ": " + timeRemaining.ToString("0") + "s " + dictionary.Text("userA_sId_647")
                                                        + ": " + actualCountAverage.ToString("0") + "ct/s)";

                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // DataCollect_Status: state (2 done), time collected, average
                                // count rate, difference of the process value (null rate)
                                CommPacket.VvoStructElement[] status = comm.ReadDataStructG3(1);
                                // For example, 150 collected seconds with timeCollect 120 gives 0
                                // instead of -30.
                                timeRemaining = Math.Max(0, timeCollect - status[1].GetDataUInt32);
                                // The float average is truncated, so 12.9 counts per second is
                                // shown and returned as 12.
                                actualCountAverage = (int)status[2].GetDataFloat;
                                actualTaraDiff = status[3].GetDataFloat;

                                // For any other state byte the deadline is checked: past dtTimeOut
                                // the job goes to the stop write, otherwise it reads the status
                                // again. The deadline is checked only after a successful read.
                                if (status[0].GetDataByte == 2) //collecting done; finally returning how many counts could be collected
                                {
                                    XmlElement el = xmlDoc.DocumentElement;
                                    el.SetAttribute("CollectedCounts", actualCountAverage.ToString());
                                    if (pgName == "Nullrate")
                                        el.SetAttribute("TaraDifference", actualTaraDiff.ToString());
                                    // Even a finished collection reads the change counters before
                                    // the job ends.
                                    state = States.changeCounter;
                                }
                                else if (System.DateTime.Now > dtTimeOut)
                                    state = States.CancelAction;
                                else
                                    state = States.initTimeLoop;
                            }
                            else
                            {
                                // A failed status read ends the job at once, without a stop write
                                // or a counter read.
                                state = States.doneError;
                            }
                        }
                        break;
                    }
                //
                case States.CancelAction:
                    {
                        // mode 0 stops the collection
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // Mode 0 is sent with a time of 0.
                        comm.AddParameterG3(1, "DataCollect_Control", transactionsList, 0, 0, 0);
                        state = States.waitingCancelAction;
                        // the timed out collection ends the job as failed
                        collectStopped = true;
                        break;
                    }
                case States.waitingCancelAction:
                    {
                        if (comm.PollAsync())
                        {
                            // The comm status of the stop write is not checked, so a timeout
                            // always continues to the change counter read, and then ends as failed.
                            state = States.changeCounter;
                        }
                        break;
                    }
                //
                case States.changeCounter:
                    {
                        // The loader is created in upload mode with the same device data and
                        // transactions as the job.
                        changeCounterLoader = SpecialCommFunctionChangeCounter.NewCounterLoader(commServer,
                                                                                                context,
                                                                                                SpecialCommFunctions.CommFunctionOperations.upload,
                                                                                                devData,
                                                                                                parList,
                                                                                                transactionsList);
                        state = States.waitingChangeCounter;
                        break;
                    }
                case States.waitingChangeCounter:
                    {
                        // Each doJob call advances the loader by one of its own steps, so this
                        // state repeats until CommFunctionState reaches done.
                        changeCounterLoader.DoJob();

                        if (changeCounterLoader.CommFunctionState == CommJob.JobStates.done)
                        {
                            if (changeCounterLoader.Success)
                            {
                                // Each counter read from the device is copied into the matching
                                // device variable.
                                foreach (ChangeCounter ccItem in changeCounterLoader.ChangeCounterList)
                                {
                                    devData.GetVariable(ccItem.Name).ValueLong = ccItem.CounterDevice;
                                    // Marking each variable as loaded tells later readers of
                                    // devData that the counter value came from the device.
                                    devData.GetVariable(ccItem.Name).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                }
                                // The sum attribute is added only when devData defines that
                                // variable, and its text is read after the counters above are
                                // updated.
                                if (devData.GetVariable("ChangeCounterSum") != null)
                                    xmlDoc.DocumentElement.SetAttribute("ChangeCounterSum", devData.GetVariable("ChangeCounterSum").ValueStr);
                                // A collection stopped by the timeout ends as failed here even
                                // though the counters were read.
                                state = collectStopped ? States.doneError : States.doneOK;
                            }
                            else
                            {
                                // For example, a loader status of 5 gives "E5", a line break, and
                                // the loader's message.
                                lastError = "E" + changeCounterLoader.CommStatus.ToString()
                                                + "\n"
                                                + changeCounterLoader.ErrorMessage;

                                state = States.doneError;
                            }
                        }
                        break;
                    }
                //
                case States.doneOK:
                    {
                        // Both final states can run again if doJob is called after the job ends,
                        // and they only repeat the same values.
                        progress = new ProgressInfo(jobType, "", 100, false);

                        Success = true;
                        jobDone = true;
                        break;
                    }
                case States.doneError:
                    {
                        progress = new ProgressInfo(jobType, "", 100, false);

                        Success = false;
                        jobDone = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// release communications (owned by job itself)
        /// </summary>
        public override void Release()
        {
            // Only the packet held at the time is released; the change counter loader is not
            // touched here.
            if (comm != null)
            {
                comm.Release();
            }
        }

        public override void GetSpecificData(ref CommServiceResult res)
        {
            // The choice depends on the last stored comm status and not on Success, so a timed out
            // collection or a failed counter read still returns the XML, because the last status
            // read left commStatus at 0.
            if (this.commStatus == 0)
            {
                // The result is the request document with the attributes added during the run.
                res.SpecificData = xmlDoc.InnerXml;
            }
            else
            {
                // The nonzero comm status is returned as the error code text, together with
                // lastError.
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }
        #endregion SERVICES
    }
}
