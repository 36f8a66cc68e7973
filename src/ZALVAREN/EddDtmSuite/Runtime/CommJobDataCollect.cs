/*
 * Runs one data collection on a measuring device as a state machine that advances one step on each
 * call to doJob, building a CommPacket, polling it until it completes, and storing the values
 * read. The request XML gives the page name, and the page name picks the path: a dynamic
 * calibration started and stopped by the caller, a null rate write before collecting, a single
 * reference rate read, or a plain timed collection that is polled until the device reports it has
 * finished. Every path that does not fail ends by reading the change counters into the instance
 * variables. SetJobParameter can be called while the job runs, and sets the cancel, start and stop
 * flags that doJob acts on at its next call. The results are written as attributes into the
 * request document, and GetSpecificData returns that document.
 */
using System;
using System.Diagnostics;
using System.Xml;
//
using ZALVAREN.EddDtmSuite.Runtime;       /* BaseContext, TextProvider */
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Job for one data collection. It keeps a single current CommPacket in comm, so a packet is
    /// built in an init state and then polled in the waiting state that follows it.
    /// </summary>
    public class CommJobDataCollect : CommJob
    {
        #region ENUMERATIONS
        /// <summary>
        /// communication state engine
        /// </summary>
        private enum States
        {
            /// <summary>
            /// States form several routes through one engine. Which route is taken depends on the
            /// device version check and the page name, and every route ends in doneOK or doneError.
            /// </summary>
            notStarted,
            initMgcError,
            waitingMgcError,
            initNullrate,
            waitingNullrate,
            initReferenceRate,
            waitingReferenceRate,
            initDataCollect,
            waitingDataCollect,
            waitingForStartDataCollect,
            waitingForStopDataCollect,
            initDynamicTimePeriod,
            waitingDynamicTimePeriod,
            initStopDataCollect,
            waitingStopDataCollect,
            waitingStopDataCollectValues,
            initTimeToCollect,
            waitingTimeToCollect,
            initTimeLoop,
            waitingTimeLoop,
            loadCounts,
            waitingLoadCounts,
            CancelAction,
            waitingCancelAction,
            initStartDataCollectWeigh,
            changeCounter,
            waitingChangeCounter,
            doneOK,
            doneError
        }

        #endregion ENUMERATIONS
        #region FIELDS
        /// <summary>
        /// Current step of the engine. It is changed only inside doJob, except that a set cancelJob
        /// flag forces CancelAction before the switch runs.
        /// </summary>
        private CommJobDataCollect.States state;
        /// <summary>
        /// Status of the last packet that completed. GetSpecificData checks this value to choose
        /// between returning the result XML and returning error info.
        /// </summary>
        private int commStatus;

        /// <summary>
        /// The one packet in flight. Each init state replaces it with a new packet, so Release only
        /// frees the packet that was built last.
        /// </summary>
        private CommPacket comm;
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;

        /// <summary>
        /// Created in the changeCounter state. The waitingChangeCounter state then drives it by
        /// calling its DoJob once per tick.
        /// </summary>
        private SpecialCommFunctionChangeCounter changeCounterLoader;
        private System.Collections.ArrayList changeCounters;

        /// <summary>
        /// Total collect time read from the device. It is used as the divisor of the progress
        /// fraction in timed mode.
        /// </summary>
        private double timeCollect = 120;
        private double timeRemaining = 0;
        private int actualCountAverage = 0;
        /// <summary>
        /// Collection accuracy in percent, read only from version A devices. In automatic mode it
        /// drives progress as (100 - accuracy) / 100.
        /// </summary>
        private double actualAccuracy = 100;
        private double actualSpeed = 0;
        private int actualPeriod = 0;
        private double actualTaraDiff = 0;
        /// <summary>
        /// Sub address for the packets. When it is empty, SetSubAddr is not called. The
        /// initMgcError and CancelAction packets never set a sub address.
        /// </summary>
        private string subAdr = "";

        /// <summary>
        /// Request document parsed from SpecificData. Result attributes are added to its
        /// DataCollect element, and it is returned whole by GetSpecificData.
        /// </summary>
        private XmlDocument xmlDoc;
        /// <summary>
        /// Separate document used to parse each SetJobParameter call, so that updates never replace
        /// the request document.
        /// </summary>
        private XmlDocument xmlUpdateDoc;
        private DtmContext context;
        /// <summary>
        /// Cancel, start and stop flags set by SetJobParameter. Only cancelJob is cleared, which
        /// happens in CancelAction. collectStopped stays set so that the job ends as failed even if
        /// the change counters are read.
        /// </summary>
        private bool cancelJob = false;
        private bool collectStopped = false;
        /// <summary>
        /// True only for a version A device whose DataCollectMode variable is 1. In that mode
        /// progress comes from accuracy rather than time, and there is no time-out.
        /// </summary>
        private bool automaticMode = false;
        private bool stopMeasurenment = false;
        private bool startMeasurenment = false;
        private string pgName = "";
        //
        private System.DateTime dtTimeOut = System.DateTime.Now; 
        //
        private ProTracFunctions funcPT = new ProTracFunctions();
        #endregion FIELDS

        #region CONSTRUCTORS
        /// <summary>
        /// constructor required for creation of job instance
        /// </summary>
        /// <param name="initData">common job parameter</param>
        /// <param name="commServer">communication server</param>
        public CommJobDataCollect(JobRequestData initData,
                                NetCommWrapper commServer,
                                InstanceVariables devData,
                                Parameters parList,
                                Transactions transactionsList,
                                TextProvider dictionary,
                                string subAdr,
                                DtmContext context)
                      : base(initData, commServer, dictionary)
        {
            // Keeps the shared device data, parameter and transaction lists. These are passed on
            // to the change counter loader later in the job.
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            this.subAdr = subAdr;

            //
            jobType = JobTypes.dataCollect;
            state = States.notStarted;

            xmlDoc = new XmlDocument();
            xmlUpdateDoc = new XmlDocument();
            // The page name attribute on the root element picks the collection route, the value
            // written to start collecting, and the set of values read. The code expects the root
            // element to be named DataCollect, because the result attributes are set on that node.
            xmlDoc.LoadXml(initData.SpecificData);
            pgName = xmlDoc.DocumentElement.GetAttribute("PageName");
        }
        #endregion CONSTRUCTORS
        #region SERVICES
        /// <summary>
        /// states specific job implementation
        /// basic states: send command, pollasync, 
        /// </summary>
        protected override void doJob()
        {
            // A release request ends the job at once, before any state runs and before any stop
            // command is sent to the device.
            if (this.releaseRequest)
            {
                state = States.doneError;
                this.lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }
            // A cancel raised through SetJobParameter takes effect at the next tick whatever the
            // current state is, including in the middle of a poll.
            if (cancelJob)
                state = States.CancelAction;

            switch (state)
            {
                // Sets up progress steps and the device route, then computes the time-out. This
                // state only prepares the job and does not send anything.
                case States.notStarted:
                    {
                        //Initialize...
                        Success = true;
                        progressData.StartPerc = 0;
                        progressData.EndPerc = 100;
                        // The dynamic calibration page adds no progress steps, because it waits on
                        // the user rather than on a timer.
                        if (pgName == "CalibrationGetCountsDynamic")
                        {
                        }
                        else
                        {
                            progressData.AddStep((int)States.initDataCollect, 1, dictionary.Text("userA_sId_297"));
                            progressData.AddStep((int)States.waitingTimeToCollect, 10, dictionary.Text("userA_sId_297"));
                            progressData.AddStep((int)States.waitingTimeLoop, 80, dictionary.Text("userA_sId_297"));
                        }
                        //
                        if (funcPT.IsCompatibleVersion("A", devData))
                        {
                            state = States.initMgcError;
                            if (devData.GetVariable("DataCollectMode").ValueInt == 1)
                                automaticMode = true;
                        }
                        else
                        {
                            state = States.initDataCollect;
                            automaticMode = false;
                        }
                        //
                        int defaulttimetoCollect = 180;
                        // This if governs the whole if/else that follows, so the page-based time
                        // is only chosen in timed mode. For example, with DataCollectTime set to
                        // 90, the time-out becomes 150 s from now. A Period attribute that is
                        // missing or not an integer makes int.Parse throw.
                        if (automaticMode==false)	
                        // measurementTime and waitforstop time
                        if (pgName == "BackgroundRadiation")
                        {
                            defaulttimetoCollect = devData.GetVariable("DataCollectTimeBackground").ValueInt + 60;
                        }
                        else
                        {
                            if (pgName == "Nullrate" || pgName == "RealValueCorrectionWeighScale")
                                defaulttimetoCollect = int.Parse(xmlDoc.DocumentElement.GetAttribute("Period"))+60;
                            else
                                defaulttimetoCollect = devData.GetVariable("DataCollectTime").ValueInt + 60;
                        }
                     
                        // In automatic mode dtTimeOut keeps its initial value of the construction
                        // time, but waitingTimeLoop never compares against it in that mode.
                        if (automaticMode == false)
                        {
                            System.TimeSpan tspan = new System.TimeSpan(0, 0, defaulttimetoCollect);
                            dtTimeOut = System.DateTime.Now + tspan;
                        }
                        //
                        break;
                    }
                //
                case States.initMgcError:
                    {
                        // Reads one value from the device before collecting starts. This packet is
                        // sent without a sub address.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameter(1, 180, true, CommJob.IndexBytes( "94,32"));
                        state = States.waitingMgcError;
                        break;
                    }
                //
                case States.waitingMgcError:
                    {
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                XmlElement el = ((XmlElement)xmlDoc.SelectSingleNode("DataCollect"));
                                // A nonzero value records MgcError as true and finishes the job as
                                // successful without collecting anything and without reading the
                                // change counters.
                                if (comm.GetDataInt(1) != 0)
                                {
                                    el.SetAttribute("MgcError", "true");
                                    state = States.doneOK;
                                }
                                else
                                {
                                    el.SetAttribute("MgcError", "false");
                                    state = States.initDataCollect;
                                    // Picks the route by page name. The dynamic calibration page
                                    // waits for the caller's start, null rate pages first write
                                    // the period, vapor compensation pages only read a reference
                                    // rate, and all other pages start a timed collection.
                                    if (pgName == "CalibrationGetCountsDynamic")
                                        state = States.waitingForStartDataCollect;
                                    else if (pgName == "Nullrate"  || pgName == "RealValueCorrectionWeighScale")
                                        state = States.initNullrate;
                                    else if (pgName == "VaporComp" || pgName == "VaporCompRefPuls")
                                        state = States.initReferenceRate;
                                }
                                
                            }
                            else
                            {
                                state = States.doneError;
                            }
                        }
                        break;
                    }
                    //
                case States.initDataCollect:
                    {
                        // Writes the start value for the collection. On version A devices the
                        // value depends on the page. Both null rate pages write 4, while older
                        // devices always write 1.
                        progress = progressData.GetProgressInfo((int)state, 1, jobType);
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        if (subAdr != "")
                            comm.SetSubAddr(subAdr);
                        comm.AddParameter(1, 180, true, CommJob.IndexBytes("3,32"));
                        //
                        if (funcPT.IsCompatibleVersion("A", devData))
                        {
                            if (pgName == "BackgroundRadiation")
                                comm.SetData(1, "2");
                            else if (pgName == "CalibrationGetCountsDynamic")
                                comm.SetData(1, "3");
                            else if (pgName == "Nullrate")
                                comm.SetData(1, "4");
                            else if (pgName == "RealValueCorrectionWeighScale")
                                comm.SetData(1, "4");
                            else
                                comm.SetData(1, "1");
                        }
                        else
                        {
                            comm.SetData(1, "1");
                        }
                        state = States.waitingDataCollect;
                        break;
                    }
                // Shared by two routes. The dynamic calibration page then waits for the caller's
                // stop, while all other pages read the collection timing.
                case States.waitingDataCollect:
                    {
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                if(pgName == "CalibrationGetCountsDynamic")
                                    state = States.waitingForStopDataCollect;
                                else
                                    state = States.initTimeToCollect;
                            }
                            else
                            {
                                state = States.doneError;
                            }
                        }
                        break;
                    }
                //
                case States.waitingForStartDataCollect:
                    {
                        progress = progressData.GetProgressInfo((int)state, 1, jobType);
                        if (startMeasurenment)
                        {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            if (subAdr != "")
                                comm.SetSubAddr(subAdr);
                            comm.AddParameter(1, 180, true, CommJob.IndexBytes("3,32"));
                            comm.SetData(1, "3");
                            comm.PollAsync();
                            state = States.waitingDataCollect;
                        }
                        break;
                    }
                // Waits across ticks until StopMeasurenment is set. The stop write is started
                // here, and initStopDataCollect polls it to completion.
                case States.waitingForStopDataCollect:
                    {
                        //
                        progress = progressData.GetProgressInfo((int)state
                                    , 1
                                    , jobType);
                        if (stopMeasurenment)
                        {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            if (subAdr != "")
                                comm.SetSubAddr(subAdr);

                            comm.AddParameter(1, 180, true, CommJob.IndexBytes("4,32"));
                            comm.SetData(1, "1");
                            comm.PollAsync();
                            state = States.initStopDataCollect;
                        }
                        break;
                    }
                // Once the stop write succeeds, this state builds a read of counts, speed and
                // period. The speed read uses the device's ProcessSpeedUnit variable as part of
                // its index.
                case States.initStopDataCollect:
                    {
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                if (subAdr != "")
                                    comm.SetSubAddr(subAdr);

                                comm.AddParameter(1, 176, true, CommJob.IndexBytes("11,16,240"));//[%] (49,0)
                                comm.AddParameter(2, 176, true, CommJob.IndexBytes("3,16," + devData.GetVariable("ProcessSpeedUnit").ValueStr));//m/min (3,231)
                                comm.AddParameter(3, 178, true, CommJob.IndexBytes("21,16")); //P[%] (20,0)
                                state = States.waitingStopDataCollect;
                            }
                            else
                            {
                                state = States.doneError;
                            }
                        }
                        break;
                    }
                case States.waitingStopDataCollect:
                    {
                        if (comm.PollAsync())
                        {
                            //Start values
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {	
                                // The counts arrive as a float and are cut to an int, both for the
                                // XML and for the DataCollect variable. For example, 1234.9
                                // becomes 1234.
                                actualCountAverage = (int)comm.GetDataFloat(1); // collected counts (weighted average)
                                actualSpeed = comm.GetDataFloat(2);
                                actualPeriod = comm.GetDataInt(3);    //[%] (val with 1 dec) ; only for CalibrationGetCountsDynamic + period

                                XmlElement el = ((XmlElement)xmlDoc.SelectSingleNode("DataCollect"));
                                el.SetAttribute("CollectedCounts", actualCountAverage.ToString());
                                el.SetAttribute("Speed", actualSpeed.ToString());
                                el.SetAttribute("Period", actualPeriod.ToString());
                                // Clears WaitingForStop in the returned XML once the stop result
                                // is stored.
                                el.SetAttribute("WaitingForStop", "0");

                                devData.GetVariable("DataCollect").ValueInt = actualCountAverage;
                                state = States.changeCounter;
                            }
                            else
                            {
                                state = States.doneError;
                            }
                        }
                        break;
                    }
                //
                case States.initNullrate:
                    {
                        // Writes the Period attribute from the request to the device as a string.
                        // Only after it succeeds does the route continue to initDataCollect.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        if (subAdr != "")
                            comm.SetSubAddr(subAdr);
                        comm.AddParameter(1, 178, true, CommJob.IndexBytes("20,16"));
                        comm.SetData(1, xmlDoc.DocumentElement.GetAttribute("Period"));
                        state = States.waitingNullrate;
                        break;
                    }
                case States.waitingNullrate:
                    {
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                                state = States.initDataCollect;
                            else
                                state = States.doneError;
                        }
                        break;
                    }
                //  
                case States.initTimeToCollect:
                    {
                       
                        // Builds one read of the collect time, the mode-specific value and the
                        // counts. Slot 2 is requested only in timed mode and slot 3 only in
                        // automatic mode, so the read in waitingTimeToCollect must use the same
                        // slots.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        if (subAdr != "")
                            comm.SetSubAddr(subAdr);
                        //
                        if (funcPT.IsCompatibleVersion("A", devData))
                        {
                            if (pgName == "BackgroundRadiation")
                                comm.AddParameter(1, 179, true, CommJob.IndexBytes("40,0")); //(see ProTrac_Implementation.doc, time left would not be defined)
                            else
                                comm.AddParameter(1, 179, true, CommJob.IndexBytes("20,0")); //[s] 2: time left
                            if (automaticMode == true)
                                comm.AddParameter(3, 176, true, CommJob.IndexBytes("4,16,57"));
                            else
                                comm.AddParameter(2, 178, true, CommJob.IndexBytes("34,16"));
                        }
                        else
                        {
                            comm.AddParameter(1, 179, true, CommJob.IndexBytes("20,0"));
                            comm.AddParameter(2, 178, true, CommJob.IndexBytes("34,16"));
                        }
                        comm.AddParameter(4, 176, true, CommJob.IndexBytes("11,16,240"));
                        state = States.waitingTimeToCollect;
                        break;
                    }
                //
                case States.waitingTimeToCollect:
                    {
                        progress = progressData.GetProgressInfo((int)state
                                    , 1
                                    , jobType);
                        //wait for comm-response
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                if (funcPT.IsCompatibleVersion("A", devData))
                                {
                                    // In automatic mode timeRemaining is not read and keeps its
                                    // last value, which is 0 at the start.
                                    timeCollect = comm.GetDataInt(1); //time to collect 120 (for 90s) 
                                    actualCountAverage = comm.GetDataInt(4); // collected counts (weighted average)
                                    if (automaticMode == true)
                                        actualAccuracy = comm.GetDataFloat(3) ;    //[%] (val with 1 dec) ; only for CalibrationGetCountsDynamic + period
                                    else
                                        timeRemaining = comm.GetDataInt(2);  //"Process time left" 20,0
                                }
                                else
                                {
                                    timeCollect = comm.GetDataInt(1); //time to collect 120 (for 90s) 
                                    timeRemaining = comm.GetDataInt(2); 
                                    actualCountAverage = comm.GetDataInt(4); // collected counts (weighted average)
                                }
                                // After the first timing read the job enters the poll loop. That
                                // loop alternates between initTimeLoop and waitingTimeLoop until
                                // the device reports that it is done.
                                state = States.initTimeLoop;
                            }
                            else
                            {
                                state = States.doneError;
                            }
                        }
                        break;
                    }
                //
                case States.initTimeLoop:
                    {
                        // Rebuilds the status read on every pass. Slot 1 holds the collection
                        // state, and slot 5 is added only for the Nullrate page, using the
                        // device's PvUnit variable as part of its index.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        if (subAdr != "")
                            comm.SetSubAddr(subAdr);
                        comm.AddParameter(1, 180, true, CommJob.IndexBytes("7,32"));
                        if (automaticMode==false)
                            comm.AddParameter(2, 178, true, CommJob.IndexBytes("34,16"));
                        if (funcPT.IsCompatibleVersion("A", devData))
                            comm.AddParameter(3, 176, true, CommJob.IndexBytes("4,16,57"));
                        comm.AddParameter(4, 176, true, CommJob.IndexBytes("11,16,240"));
                        if (pgName == "Nullrate")
                        {
                            comm.AddParameter(5, 176, true, CommJob.IndexBytes("198,16," + 
                                devData.GetVariable("PvUnit").ValueStr));//Pv [Physical value unit]
                        }
                        state = States.waitingTimeLoop;
                        break;
                    }
                case States.waitingTimeLoop:
                    {
                        // Progress is computed from the values stored by the previous poll, before
                        // the current packet finishes. For example, with accuracy 40 the automatic
                        // fraction is 0.6, and with timeCollect 120 and timeRemaining 30 the timed
                        // fraction is 0.75.
                        if (funcPT.IsCompatibleVersion("A", devData))
                        {
                            if (automaticMode == true)
                            {
                                double perc = ((100 - actualAccuracy) / 100);
                                progress = progressData.GetProgressInfo((int)state, perc, jobType);
                                progress.Message = dictionary.Text("userA_sId_297")
                                                                + " (" + dictionary.Text("userA_sId_646")
                                                                + ": " + actualAccuracy.ToString("0") + "% " + dictionary.Text("userA_sId_647") + ": " + actualCountAverage.ToString("0") + "ct/s)";
                            }
                            else
                            {
                                double perc = (timeCollect - timeRemaining) / timeCollect;
                                progress = progressData.GetProgressInfo((int)state, perc, jobType);
                                progress.Message = dictionary.Text("userA_sId_297")
                                                                + " (" + dictionary.Text("7780") + ": " + timeRemaining.ToString("0") + "s " + dictionary.Text("userA_sId_646")
                                                                + ": " + actualAccuracy.ToString("0") + "% " + dictionary.Text("userA_sId_647") + ": " + actualCountAverage.ToString("0") + "ct/s)";
                            }
                        }
                        else
                        {
                            double perc = (timeCollect - timeRemaining) / timeCollect;
                            progress = progressData.GetProgressInfo((int)state, perc, jobType);
                            progress.Message = dictionary.Text("userA_sId_297")
                                                            + " (" + dictionary.Text("7780") + ": " + timeRemaining.ToString("0") + "s " + dictionary.Text("userA_sId_647")
                                                            + ": " + actualCountAverage.ToString("0") + "ct/s)";
                        }

						 if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // Reads only the slots that initTimeLoop requested in the current
                                // mode and for the current device version.
                                if (automaticMode == false)
                                    timeRemaining = comm.GetDataInt(2);
                                if (funcPT.IsCompatibleVersion("A", devData))
                                    actualAccuracy = comm.GetDataFloat(3);
                                actualCountAverage = (int)comm.GetDataFloat(4);

                                if (pgName == "Nullrate")
                                    actualTaraDiff = comm.GetDataFloat(5);

                                // Only when slot 1 equals 2 are the final counts stored, and for
                                // Nullrate the tare difference as well. Any other value keeps the
                                // loop going.
                                if (comm.GetDataInt(1) == 2) //collecting done; finally returning how many counts could be collected
                                {
                                    XmlElement el = ((XmlElement)xmlDoc.SelectSingleNode("DataCollect"));
                                    el.SetAttribute("CollectedCounts", actualCountAverage.ToString());
                                    if (pgName == "Nullrate")
                                        el.SetAttribute("TaraDifference", actualTaraDiff.ToString());
                                    devData.GetVariable("DataCollect").ValueInt = actualCountAverage;
                                    state = States.changeCounter;
                                }
                                else
                                {
                                    //
                                    if ((System.DateTime.Now > dtTimeOut) && (automaticMode == false))
                                    {
                                        state = States.CancelAction;
                                    }
                                    else
                                    {
                                        state = States.initTimeLoop;
                                    }
                                    //
                                }
                            }
                            else
                            {
                                state = States.doneError;
                            }
                        }
                        break;
                    }
                //
                case States.initReferenceRate:
                    {
                        // Reference rate pages read one float and store it unrounded as
                        // CollectedCounts. The DataCollect variable is left unchanged.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        if (subAdr != "")
                            comm.SetSubAddr(subAdr);
                        comm.AddParameter(1, 176, true, CommJob.IndexBytes("159,16,240"));
                        state = States.waitingReferenceRate;
                        break;
                    }
                //
                case States.waitingReferenceRate:
                    {
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                double count = comm.GetDataFloat(1);
                                XmlElement el = ((XmlElement)xmlDoc.SelectSingleNode("DataCollect"));
                                el.SetAttribute("CollectedCounts", count.ToString());
                                state = States.changeCounter;
                            }
                            else
                                state = States.doneError;
                        }
                        break;
                    }
                    //
                case States.CancelAction:
                    {
                        // Writes the same stop value as the dynamic stop. This packet is sent
                        // without a sub address.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameter(1, 180, true, CommJob.IndexBytes("4,32"));
                        comm.SetData(1, "1");
                        state = States.waitingCancelAction;
                        // The flag is cleared so the next doJob call does not re-enter
                        // CancelAction. The stopped collection ends the job as failed.
                        cancelJob = false;
                        collectStopped = true;
                        break;
                    }
                //
                case States.waitingCancelAction:
                    {
                        if (comm.PollAsync())
                        {
                            // The comm status of the stop write is not checked, so a cancel always
                            // continues to the change counter read, and then ends as failed.
                            state = States.changeCounter;
                        }
                        break;
                    }
                //
                case States.changeCounter:
                    {
                        // Builds an upload loader that reads the device's change counters using
                        // the shared instance data, parameters and transactions.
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
                        // The loader runs its own steps. It is ticked here once per doJob call
                        // until it reports done.
                        changeCounterLoader.DoJob();

                        if (changeCounterLoader.CommFunctionState ==
                                                            CommJob.JobStates.done)
                        {
                            if (changeCounterLoader.Success)
                            {
                                changeCounters = changeCounterLoader.ChangeCounterList;

                                // Copies each counter into the instance variable that has the same
                                // name and marks it as loaded. ChangeCounterSum is then read back
                                // from the variables into the XML.
                                for (int i = 0; i < changeCounters.Count; i++)
                                {
                                    ChangeCounter ccItem = (ChangeCounter)changeCounters[i];
                                    devData.GetVariable(ccItem.Name).ValueLong
                                            = ccItem.CounterDevice;

                                    devData.GetVariable(ccItem.Name).Status
                                        = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                }

                                XmlElement el = ((XmlElement)xmlDoc.SelectSingleNode("DataCollect"));
                                el.SetAttribute("ChangeCounterSum", devData.GetVariable("ChangeCounterSum").ValueStr);
                                state = collectStopped ? States.doneError : States.doneOK;
                            }
                            else
                            {
                                // The error text combines the loader's comm status and its
                                // message. The job's own commStatus is not changed, so
                                // GetSpecificData still looks at the last packet status.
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
                        // Final states set progress to 100 and end the job. Further calls keep
                        // repeating this state.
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
        /// Parses each update into xmlUpdateDoc and reads three attributes from a DataCollect root
        /// element. A root with any other name is ignored. Each flag can only be switched on here,
        /// and doJob acts on it at the next tick.
        /// </summary>
        public override void SetJobParameter(string jobParameterXml)
        {
            xmlUpdateDoc.LoadXml(jobParameterXml);
            XmlElement xEl = xmlUpdateDoc.SelectSingleNode("DataCollect") as XmlElement;
            if (xEl != null)
            {
                string action = xEl.GetAttribute("Action");
                if (action == "Cancel")
                    cancelJob = true;

                action = xEl.GetAttribute("StopMeasurenment");
                if (action == "1")
                {
                    stopMeasurenment = true;
                }

                action = xEl.GetAttribute("StartMeasurenment");
                if (action == "1")
                {
                    startMeasurenment = true;
                }
            }
        }

        /// <summary>
        /// release communications (owned by job itself, here's room for call your things...)
        /// </summary>
        /// <remarks>
        /// hint: to release your things like timers/communications/comm.packets/OS resources
        /// </remarks>
        public override void Release()
        {
            // Releases only the packet that is current.
            if (comm != null)
            {
                comm.Release();
            }
        }

        public override void GetSpecificData(ref CommServiceResult res)
        {
            // A zero status from the last packet returns the request XML with all collected
            // attributes. Otherwise the status and lastError are returned as error info.
            if (this.commStatus == 0)
            {
                res.SpecificData = xmlDoc.InnerXml;
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }

        }
        #endregion SERVICES
    }
}
