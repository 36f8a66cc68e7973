/*
 * Runs one echo-curve storage job against a device as a resumable state machine. The constructor
 * reads the requested action from the job's XML, and each doJob call advances through
 * send-then-poll steps until the job ends in doneOK or doneError. Depending on the action, the
 * steps ask the device to store a curve, fetch a stored or comparison curve packet by packet into
 * curveData, close the transfer, switch recording on or off, or reload change counters. The
 * collected bytes are decoded by one of four device-family evaluators into EchoShot objects and,
 * for comparison loads, into comparison variables of devData. The step methods share the fields
 * comm, StateInitialized, loop and state, and GetSpecificData writes the results back into the
 * same XML document that carried the request.
 */
using System;
using System.Collections;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.EchoP3;
using ZALVAREN.EddDtmSuite.Runtime.Variables;


namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// doJob does a bounded burst of work per call and returns while a packet is still pending, so
    /// the job only progresses when doJob is called again. jobDone and Success are set only in the
    /// doneOK, doneError and cancel paths; results are then read through GetSpecificData,
    /// GetVariables and VariablesChanged, and Release frees the last packet.
    /// </summary>
    public class CommJobEchoCurveStorage : CommJob
    {
        /// <summary>
        /// Inhaltliche Unterscheidung der Aktion 
        /// </summary>
        private enum ActionSelection
        {
            loadComparisonCurve = 0,             // Echokurvenvergleich laden 
            loadStoredCurves = 1,                // Kurve(n) laden
            /// <summary>
            /// Sends a store request with selection byte 0 and, once the device reports the store
            /// finished without error, runs the same load steps as loadComparisonCurve.
            /// </summary>
            updateComparisonCurve=2,              // Vergleichskurve updaten
            storeCurve = 3,                      // Kurve abspeichern
            /// <summary>
            /// After the device accepts the configuration and enable packet, the job goes on to
            /// reload the change counters through the reload state.
            /// </summary>
            startRecording = 4,                  // Escursion aufzeichnen
            stopRecording = 5                    // Escursion aufzeichnen stop 
        }
        /// <summary>
        /// Festlegen ob es sich um DarioPart handelt
        /// </summary>
        private enum StorageSelection
        {
            comparisonCurve = 0,                 // Echokurvenvergleich 
            storedCurves = 1                     // Historie 
        }
        /// <summary>
        /// Status fuer job-Abarbeitung 
        /// </summary>
        private enum States
        {
            notStarted,
            storeCurveRequest,                   // Echokurve auf Geraet merken 
            waitStoreCurveRequest,               // Warten bis EchoCurve angekommen ist 
            loadCurveRequest,                    // Echokurve abfragen 
            waitLoadCurveRequest,                // Warten bis Echokurve verfuegbar ist 
            packetCount,                         // Pointer setzen 
            setPacketPointer,                    // Pointer setzen
            readData,                            // Datenblock lesen
            transmissionFinished,                // Transmission beenden 
            startStopRecording,                  // Echokurve aufzeichnen
            /// <summary>
            /// Reached only after a successful startRecording; this state creates the
            /// change-counter loader, whose upload then runs in waitingLoadChangeCounters.
            /// </summary>
            reload,                              // Vergleichskurve loesen
            waitingLoadChangeCounters,           // Warten bis ReloadComparisonCurv geladen ist 
            /// <summary>
            /// Entered only from a release request during a comparison load between packets; it
            /// sends the finish-transmission packet and then ends the job as Canceled.
            /// </summary>
            terminate,                           // Ausleseabbruch 
            doneOK,                              // Verarbeitung ist beendet 
            doneError                            // Fehler 
        }


        /// <summary>
        /// Phase flag shared by every step method: false means the next call builds and sends that
        /// step's packet, true means it polls the pending one. doJob clears it on each state change
        /// so the following step starts with a fresh packet.
        /// </summary>
        private bool StateInitialized=false;
        /// <summary>
        /// Cleared at the start of each doJob pass. Step methods set it after sending a packet or
        /// after success so doJob runs another pass at once, and leave it false while waiting,
        /// which makes doJob return to its caller.
        /// </summary>
        private bool loop = false;
        private StorageSelection storageSel;                     // Echoverlauf / Echokurvenvergleich 
        private ActionSelection actionSel;
        /// <summary>
        /// Current step. doJob changes it after a step succeeds, and readData,
        /// waitLoadCurveRequest, setPacketPointer and setErrorStat also set it directly.
        /// </summary>
        private States state;

        /// <summary>
        /// Status of the last polled packet, 0 for success; set to 128 when an evaluator rejects
        /// the data. GetSpecificData returns result data only while it is 0 and otherwise an error
        /// info built from it and lastError.
        /// </summary>
        private int commStatus;
        InstanceVariables devData;
        Parameters parList;
        Transactions transactionsList;
        DtmContext context;
        /// <summary>
        /// The single outstanding packet. Each step replaces it with a new packet when it starts,
        /// and Release frees whichever one is current.
        /// </summary>
        CommPacket comm;
        bool variablesChanged;

        /// <summary>
        /// Random id from 1 to 65534, since Random.Next excludes its upper bound. It is sent with
        /// the transmission configuration, packet pointer and finish requests of this job.
        /// </summary>
        ushort gui_Id;                           // jobbezogene Referenz 
        /// <summary>
        /// Set to the server's maximum response length minus 14 and sent in the transmission
        /// configuration as the packet size for the device to use.
        /// </summary>
        ushort packetSize;                       // Blockgroesse 
        /// <summary>
        /// Counts replies whose packet number did not match packetNo. It is never reset, so the
        /// limit in readData applies to the whole transfer, not to one packet.
        /// </summary>
        int retryCount;                          // Wiederholungsversuche beim Datenblock lesen 
        /// <summary>
        /// Read by readPacketCount; readData treats the transfer as complete when packetNo + 1
        /// reaches this count.
        /// </summary>
        uint packetCount;                        // Anzahl der Datenpakete 
        /// <summary>
        /// Index of the next packet expected, running from 0 to packetCount - 1; setPacketPointer
        /// asks the device to resend from this index.
        /// </summary>
        uint packetNo;                           // Datenpaketzaehler 
        /// <summary>
        /// Raw bytes of all received packets, appended in arrival order as boxed bytes. Only
        /// readData adds to it and nothing clears it, so one job object collects one transfer;
        /// evaluators parse it from offset 0.
        /// </summary>
        ArrayList curveData;
        /// <summary>
        /// Holds the device timestamp of the set being parsed, then that set's seconds after the
        /// date round trip. The last parsed set's value is what the time variables and
        /// GetSpecificData receive; it stays 0 when nothing is parsed.
        /// </summary>
        uint currentComparisonCurveDate;         // aktuelle Zeitmarke evaluierter Echokurve 
        /// <summary>
        /// Created in the reload state and driven in waitingLoadChangeCounters; null for every
        /// action except startRecording.
        /// </summary>
        protected  ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SpecialCommFunctionChangeCounterP3 changeCounterLoader = null;
        /// <summary>
        /// Variable name supplied by P3Functions in the constructor. UploadRequired uses it to find
        /// the change counter, and the evaluators and SetEmptyCurve store the comparison time under
        /// it.
        /// </summary>
        string _echoStorageComparisonCurveTime;
        /// <summary>
        /// 0 unless the selection is LoadSetupEchoCurveStorage. A nonzero value changes the load
        /// request in loadCurveRequest and the variable names evalDataPuls4x writes.
        /// </summary>
        int setupCurveNo;

        /// <summary>
        /// One EchoShot per parsed set once an evaluator has run; GetSpecificData serializes each
        /// entry as its own attribute.
        /// </summary>
        EchoShot[] es;               // Objektinhalt fuer Auswertung 
        /// <summary>
        /// Restarted with 60 after each readData reply and after a packet pointer is set; it is
        /// only checked when a readData poll returns an error status.
        /// </summary>
        TimeoutCheck timeout;
        /// <summary>
        /// Parsed job request. The constructor reads selection and setupCurveNo from its root,
        /// startStopRecording reads EchoCurveStorage/Download, and GetSpecificData adds result
        /// attributes to it and returns its OuterXml.
        /// </summary>
        private XmlDocument dom;

        /// <summary>
        /// Stores the shared device data and context, prepares fresh transfer counters, parses
        /// initData.SpecificData and maps its selection attribute to a storage and action choice.
        /// An XmlException from LoadXml on malformed data is not caught here.
        /// </summary>
        public CommJobEchoCurveStorage(JobRequestData initData, NetCommWrapper commServer,
            InstanceVariables devData, Parameters parList,Transactions transactionsList, DtmContext context,
            ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
            :base(initData,commServer,dictionary)
        {
            this.jobType = JobTypes.echoCurveStorage;

            this.state = States.notStarted;
            this.devData = devData;
            this.parList = parList;
            this.context = context;
            this.transactionsList = transactionsList;
            this.gui_Id = (ushort)(new Random()).Next(1, 65535);
            this.packetCount = 0;
            this.packetNo = 0;
            this.currentComparisonCurveDate = 0;
            this.setupCurveNo = 0;
            // Starts empty; every received packet is appended here before evaluation.
            this.curveData = new ArrayList();

            this.timeout = new TimeoutCheck(60);
            variablesChanged = false;

            // A one-element array with an empty shot, so GetSpecificData still writes an es0
            // attribute for store and recording jobs, which never run an evaluator.
            es = new EchoShot[1];
            es[0] = new EchoShot();

            dom = new XmlDocument();
            // SpecificData must be well-formed XML whose root element carries the selection
            // attribute read below.
            dom.LoadXml(initData.SpecificData);

            // The function set is looked up by the context's namespace and cast to P3Functions;
            // any other type there would make this cast throw InvalidCastException.
            P3Functions f = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            this._echoStorageComparisonCurveTime = f.GetParNameEchoStorageComparisonEchoCurveTime_s();
            // Selections not listed leave storageSel and actionSel at their default 0 values,
            // which behave like LoadComparisonCurve.
            switch (dom.DocumentElement.GetAttribute("selection"))
            {
                case "LoadComparisonCurve":                                                // Vergleichskurve abarbeiten 
                    this.storageSel = StorageSelection.comparisonCurve;   // Darioselection festlegen 
                    this.actionSel = ActionSelection.loadComparisonCurve; 
                    break;
                // Same as LoadComparisonCurve plus the setup curve number from the root's
                // setupCurveNo attribute; with a value of 0 the job behaves exactly like
                // LoadComparisonCurve.
                case "LoadSetupEchoCurveStorage":
                    this.storageSel = StorageSelection.comparisonCurve;   // Darioselection festlegen 
                    this.actionSel = ActionSelection.loadComparisonCurve; 
                    this.setupCurveNo = DtmLibrary.DtmMethodsBase.IntParse(dom.DocumentElement.GetAttribute("setupCurveNo"));
                    break;
                case "LoadStoredCurve":                                                    // Historienkurve 
                    this.storageSel = StorageSelection.storedCurves;      // Datatypselection festlegen 
                    this.actionSel = ActionSelection.loadStoredCurves;    // read event curve 
                    break;
                case "UpdateComparisonCurve":                                              // Vergleichskurve hochladen
                    this.storageSel = StorageSelection.comparisonCurve;   // Darioselection festlegen 
                    this.actionSel = ActionSelection.updateComparisonCurve;    // read comparison curve
                    break;
                case "StoreCurve":                                                         // Kurve auf Geraet abspeichern
                    this.storageSel = StorageSelection.storedCurves;      // Datatypselection festlegen 
                    this.actionSel = ActionSelection.storeCurve;          // read event curve
                    break;
                // Stores into the comparison store. Because the action is storeCurve, the job ends
                // after the store status step and does not set variablesChanged.
                case "StoreComparisonCurve":
                    this.storageSel = StorageSelection.comparisonCurve;   // Darioselection festlegen 
                    this.actionSel = ActionSelection.storeCurve;          // read comparison curve
                    break;
                case "StartRecording":
                    this.storageSel = StorageSelection.storedCurves;      // Escursion eina
                    this.actionSel = ActionSelection.startRecording;
                    // Starting recording reports changed variables, because it reloads the
                    // change counters afterwards.
                    this.variablesChanged = true;
                    break;
                // Stopping does not reload change counters, so variablesChanged stays false for
                // this selection.
                case "StopRecording":
                    this.storageSel = StorageSelection.storedCurves;      // Escursion aus
                    this.actionSel = ActionSelection.stopRecording;
                    break;
            }
            // A comparison curve read writes the comparison variables of the device data.
            if (this.storageSel == StorageSelection.comparisonCurve && this.actionSel != ActionSelection.storeCurve)
                this.variablesChanged = true;
        } // public CommJobEchoCurveStorage

        /// <summary>
        /// jobType
        /// </summary>
        protected override void doJob()
        {
            // Each pass first handles a pending release request and then runs one state. Passes
            // repeat while a step sets loop, so sending a packet and polling it happen in
            // consecutive passes of a single call.
            do
            {
                loop = false;
                if (releaseRequest == true)
                {
                    // Only comparison loads, including setup-curve loads, get a graded cancel.
                    // Nothing changes while a packet of the current step is pending; between
                    // packets, the packet-count and data steps switch to terminate so the device
                    // transfer is finished first; the request, status and finish steps keep
                    // running; any other state ends the job at once.
                    if (this.actionSel == ActionSelection.loadComparisonCurve)
                    {
                        if (StateInitialized==true)
                        {
                            // Update bereits gestartet- Abbruch angefordert 
                        }
                        else
                        {
                            if (state == States.packetCount || state == States.readData)
                            {
                                // terminate sends the finish-transmission packet with gui_Id
                                // before the job reports Canceled.
                                state = States.terminate; 
                            }
                            else if(state == States.terminate || state == States.loadCurveRequest || state == States.waitLoadCurveRequest || state == States.transmissionFinished)
                            {
                                // bereits ausgeloest
                            }
                            else
                            {
                                // This break leaves the do-while loop itself, so no state runs in
                                // this call.
                                state = States.doneError;
                                lastError = "Canceled";
                                Success = false;
                                jobDone = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Every other action, including store and recording jobs, ends immediately
                        // even when a packet is still pending; no further packet is sent.
                        state = States.doneError;
                        lastError = "Canceled";
                        Success = false;
                        jobDone = true;
                        break;
                    }
                } // if (releaseRequest == true)


                switch (state)
                {
                    case States.notStarted:
                        // The notStarted pass registers progress steps whose weights sum to 100
                        // for each action, e.g. 10+10+10+60+10 for a load and 10+90 for a store;
                        // recording actions register none.
                        progressData.StartPerc = 0;
                        progressData.EndPerc = 100;
                        switch (actionSel)
                        {
                            case ActionSelection.loadComparisonCurve:                             // ReadDatalog 
                            case ActionSelection.loadStoredCurves:                                // Echokurve Logbuch
                                progressData.AddStep((int)States.loadCurveRequest, 10, dictionary.Text("5400"));
                                progressData.AddStep((int)States.waitLoadCurveRequest, 10, dictionary.Text("5400"));
                                progressData.AddStep((int)States.packetCount, 10, dictionary.Text("5400"));
                                progressData.AddStep((int)States.readData, 60, dictionary.Text("5400"));
                                progressData.AddStep((int)States.transmissionFinished, 10, dictionary.Text("5400"));
                                state = States.loadCurveRequest; 
                                break;
                            case ActionSelection.updateComparisonCurve:                           // UpdateComparisonCurve 
                                progressData.AddStep((int)States.storeCurveRequest, 1, dictionary.Text("5400"));
                                progressData.AddStep((int)States.waitStoreCurveRequest, 9, dictionary.Text("5400"));
                                progressData.AddStep((int)States.loadCurveRequest, 10, dictionary.Text("5400"));
                                progressData.AddStep((int)States.waitLoadCurveRequest, 10, dictionary.Text("5400"));
                                progressData.AddStep((int)States.packetCount, 10, dictionary.Text("5400"));
                                progressData.AddStep((int)States.readData, 50, dictionary.Text("5400"));
                                progressData.AddStep((int)States.transmissionFinished, 10, dictionary.Text("5400"));
                                // The update path starts with the store steps;
                                // waitStoreCurveRequest then moves on to loadCurveRequest because
                                // the action is not storeCurve.
                                state = States.storeCurveRequest;
                                break;
                            case ActionSelection.storeCurve:
                                progressData.AddStep((int)States.storeCurveRequest, 10, dictionary.Text("alex_sId_153"));
                                progressData.AddStep((int)States.waitStoreCurveRequest, 90, dictionary.Text("alex_sId_153"));
                                state = States.storeCurveRequest;
                                break;
                            case ActionSelection.startRecording:
                            case ActionSelection.stopRecording:                                       // start or stop starRecording
                                state = States.startStopRecording;
                                break;
                        }
                        // Cleared so the first step builds its packet, and loop makes doJob run
                        // that step within this same call.
                        StateInitialized = false;
                        loop = true;
                        break;

                    case States.startStopRecording:
                        // On success, stop ends the job, while start goes on to reload the change
                        // counters, which is why the constructor reported variablesChanged for
                        // start.
                        if (startStopRecording())
                        {
                            progress = progressData.GetProgressInfo((int)state, 0.7, this.jobType);
                            if (this.actionSel == ActionSelection.stopRecording)
                                state = States.doneOK;
                            else
                                state = States.reload;
                            StateInitialized = false;
                        }
                        break;

                    case States.storeCurveRequest:                                      // Kurve / Vergleichskurve auf Geraet abspeichern 
                        // Step methods return true only after the device accepted their packet.
                        // false means the packet was just sent, the poll is still pending, or
                        // setErrorStat has already moved state to doneError.
                        if (storeCurveRequest())
                        {
                            // Progress is reported for the step just completed with the fixed
                            // fraction 0.7, before state moves on.
                            progress = progressData.GetProgressInfo((int)state, 0.7, this.jobType);
                            state = States.waitStoreCurveRequest;
                            StateInitialized = false;
                        }
                        break;
                    case States.waitStoreCurveRequest:
                        // After the store status shows the device idle without error, a storeCurve
                        // job is done and an update job continues with the load steps; plain load
                        // actions start at loadCurveRequest and never pass through here.
                        if (waitStoreCurveRequest())
                        {
                            progress = progressData.GetProgressInfo((int)state, 0.7, this.jobType);
                            switch (actionSel)
                            {
                                case ActionSelection.loadComparisonCurve:
                                case ActionSelection.loadStoredCurves:
                                case ActionSelection.updateComparisonCurve:
                                    state = States.loadCurveRequest;
                                    break;
                                case ActionSelection.storeCurve:
                                    state = States.doneOK;
                                    break;
                            }
                            StateInitialized = false;
                        }
                        break;
                    case States.loadCurveRequest:                                       // Kurve laden 
                        if (loadCurveRequest())
                        {
                            progress = progressData.GetProgressInfo((int)state, 0.7, this.jobType);
                            state = States.waitLoadCurveRequest;
                            StateInitialized = false;
                        }
                        break;
                    case States.waitLoadCurveRequest:
                        // false also covers status 2 on a comparison load, where
                        // waitLoadCurveRequest has already cleared the comparison variables and
                        // set state to doneOK itself.
                        if (waitLoadCurveRequest())
                        {
                            progress = progressData.GetProgressInfo((int)state, 0.7, this.jobType);
                            state = States.packetCount;
                            StateInitialized = false;
                        }
                        break;
                    case States.packetCount:                                             // Anzahl der Pakete auslesen 
                        if (readPacketCount())
                        {
                            progress = progressData.GetProgressInfo((int)state, 0.7, this.jobType);
                            state = States.readData;
                            StateInitialized = false;
                        }
                        break;
                    // Entered from readData after a reply carried the wrong packet number; the
                    // device is told which packet to send next and the timeout restarts before
                    // reading resumes.
                    case States.setPacketPointer:                                        // Paket Pointer setzen 
                        if (setPacketPointer())
                        {
                            timeout = new TimeoutCheck(60);
                            state = States.readData;
                            StateInitialized = false;
                        }
                        break;
                    case States.readData:                                                // Paket lesen 
                        // readData changes state itself, to transmissionFinished after the last
                        // packet or to setPacketPointer after a mismatch, so only the phase flag
                        // is cleared here.
                        if (readData())
                        {
                            StateInitialized = false;
                        }
                        break;
                    case States.transmissionFinished:                                    // Auswertung 
                        // After the finish packet completes, the collected bytes are decoded by
                        // the evaluator matching the device family in context.DeviceTypeId.
                        if (transmissionFinished())
                        {
                            progress = progressData.GetProgressInfo((int)state, 0.7, this.jobType);
                            // The four checks are separate ifs, not else-ifs: if more than one
                            // held for a device type, each matching evaluator would run in turn
                            // and the last one would decide state and es.
                            if (P3Functions.IsPuls(context.DeviceTypeId))
                            {
                                if (evalDataPuls() == true)
                                    state = States.doneOK;
                                else
                                {
                                    // 128 marks data an evaluator rejected; GetSpecificData turns
                                    // it into an error info instead of result attributes.
                                    this.commStatus = 128;          // falsches Datenelement 
                                    state = States.doneError;
                                }
                            }
                            if (P3Functions.IsFmcw(context.DeviceTypeId))
                            {
                                if (evalDataFMCW() == true)
                                    state = States.doneOK;
                                else
                                {
                                    this.commStatus = 128;          // falsches Datenelement 
                                    state = States.doneError;
                                }
                            }
                            if (P3Functions.IsPuls4x(context.DeviceTypeId))
                            {
                                if (evalDataPuls4x() == true)
                                    state = States.doneOK;
                                else
                                {
                                    this.commStatus = 128;          // falsches Datenelement 
                                    state = States.doneError;
                                }
                            }
                            if (P3Functions.IsFlex(context.DeviceTypeId))
                            {
                                if (evalDataFlex() == true)
                                    state = States.doneOK;
                                else
                                {
                                    this.commStatus = 128;          // falsches Datenelement 
                                    state = States.doneError;
                                }
                            }
                            StateInitialized = false;
                        }
                        break;
                    case States.terminate:
                        // Only completion of the finish packet is awaited; its status is not
                        // examined before the job ends as Canceled.
                        if (transmissionFinished())
                        {
                            state = States.doneError;
                            lastError = "Canceled";
                            Success = false;
                            jobDone = true;
                        }
                        break;
                    case States.reload:
                        // The loader is created once with the upload operation; loop is not set,
                        // so it is first driven on the next doJob call.
                        changeCounterLoader = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SpecialCommFunctionChangeCounterP3(commServer, context,
                            SpecialCommFunctions.CommFunctionOperations.upload, this.devData, this.parList,this.transactionsList);
                        state = States.waitingLoadChangeCounters;
                        break;
                    case States.waitingLoadChangeCounters:
                        // With loop left false, each doJob call of this job makes exactly one
                        // DoJob call on the loader until its state reports done.
                        changeCounterLoader.DoJob();
                        if (changeCounterLoader.CommFunctionState == JobStates.done)
                        {
                            {
                                P3Functions functions = (P3Functions) DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                                // On success the loaded counters are copied into devData; on
                                // failure lastError becomes E, the loader's status, a newline and
                                // its message.
                                if (changeCounterLoader.Success == true)
                                {
                                    changeCounterLoader.SetChangeCounters(devData);
                                    state = States.doneOK;
                                }
                                else
                                {
                                    lastError = "E" + changeCounterLoader.CommStatus + "\n" + changeCounterLoader.ErrorMessage;
                                    state = States.doneError;
                                }
                            }
                        }
                        break;
                    case States.doneError:                                        // Fehler
                        // Both terminal states report progress 100 and set jobDone; only Success
                        // differs.
                        progress = new ProgressInfo(this.jobType, "", 100, false);
                        Success = false;
                        jobDone = true;
                        break;
                    case States.doneOK:                                           // auswertung fertig 
                        progress = new ProgressInfo(this.jobType, "", 100, false);
                        Success = true;
                        jobDone = true;
                        break;
                } // switch(state)

            } while (loop);
        } // void doJob()


        /// <summary>
        /// Ressourcen freigeben 
        /// </summary>
        public override void Release()
        {
            // Releases the packet currently held in comm, if any step has created one.
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// :Method override 
        /// </summary>
        /// <returns></returns>
        public override InstanceVariables GetVariables()
        {
            // Returns the same devData instance passed to the constructor, including any
            // comparison variables or change counters this job wrote.
            return devData;
        } // GetVariables

        /// <summary>
        /// Variablen des IS modifiziert. Neue Variablen werden zurueckgeliefert 
        /// </summary>
        public override bool VariablesChanged
        {
            get
            {
                // Set in the constructor for comparison loads and startRecording; it does not
                // depend on whether the job succeeded.
                return variablesChanged;
            }
        }

        /// <summary>
        /// Builds the job result into the request DOM. Store jobs report the activation state from
        /// devData; all others serialize every EchoShot as es0, es1 and so on, plus attributes for
        /// the chosen action. Attributes already in the request stay in the returned XML.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // Only a nonzero commStatus, from a failed packet or a rejected evaluation, produces
            // an error info; a cancelled job still takes this branch.
            if (commStatus == 0)
            {
                if (this.actionSel == ActionSelection.storeCurve)
                {
                    // The activation-status variable name comes from P3Functions; GetVariable has
                    // to find it, since its ValueStr is read directly.
                    P3Functions functions = (P3Functions) DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    string parName = functions.GetParNameEchoStorageActivationStatus();

                    dom.DocumentElement.SetAttribute("activationState", devData.GetVariable(parName).ValueStr);
                    res.SpecificData = dom.OuterXml;
                }
                else
                {
                    // es holds one entry per parsed set; a set count of 0 leaves an empty array
                    // and therefore no es attributes at all.
                    for (int i = 0; i < es.Length; i++)
                    {
                        dom.DocumentElement.SetAttribute("es" + i.ToString(), es[i].SerializeXml());
                    }
                    // For comparison actions this is the last parsed set's seconds after the date
                    // round trip in GetOADateFromTotalSeconds, or 0 when no set was parsed.
                    if (this.storageSel == StorageSelection.comparisonCurve)
                        dom.DocumentElement.SetAttribute("currentComparisonCurveDate", currentComparisonCurveDate.ToString());
                    // startRecording reports LastModificationDate from devData together with
                    // activationState 1, and stopRecording reports activationState 0; neither
                    // activation value is read back from the device here.
                    if (this.actionSel == ActionSelection.startRecording)
                        dom.DocumentElement.SetAttribute("modificationDate", devData.GetVariable("LastModificationDate").ValueStr);
                    if (this.actionSel == ActionSelection.stopRecording)
                        dom.DocumentElement.SetAttribute("activationState", "0");
                    if (this.actionSel == ActionSelection.startRecording)
                        dom.DocumentElement.SetAttribute("activationState", "1");
                    res.SpecificData = dom.OuterXml;
                }
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(this.commStatus.ToString(), this.lastError);
            }
        }

        /// <summary>
        /// Says whether the comparison curve must be fetched again: true only when both the change
        /// counter and the ComparisonEchoCurve_Time variable exist and the device counter is
        /// greater. For example, counter 1200 against a stored 1100 gives true, while equal values
        /// give false.
        /// </summary>
        public override bool UploadRequired(DtmLibrary.ChangeCounterArrayList changeCounters)
        {
            bool upload = false;

            // The counter is looked up by the comparison-time name from P3Functions, while the
            // local value comes from the fixed ComparisonEchoCurve_Time variable that the
            // evaluators and SetEmptyCurve also write.
            DtmLibrary.ChangeCounter counterComparisonCurve = changeCounters.GetItem(this._echoStorageComparisonCurveTime);
            InstanceVariable ivCC = devData.GetVariable("ComparisonEchoCurve_Time");

            if (counterComparisonCurve != null && ivCC != null)
            {
                upload = (counterComparisonCurve.CounterDevice > ivCC.ValueLong);
            }
            return upload;
        }

        /// <summary>
        /// Auswertung fuer Puls 
        /// </summary>
        /// <returns></returns>
        private bool evalDataPuls()
        {
            // Decodes pulse-device data. Byte 0 is the number of sets, byte 1 an operating mode
            // and bytes 2 and 3 the unit; each set then holds a 4-byte timestamp followed by three
            // sections read by ResponseDataReaderPuls. Lengths are converted to meters, each set
            // becomes an EchoShot, and a comparison load also writes the shot into devData. It
            // returns false only when a set's timestamp would start beyond the buffer.
            byte[] ba = new byte[curveData.Count];
            // ArrayList.CopyTo unboxes each stored byte into the array, so parsing works on a copy
            // and never changes curveData.
            curveData.CopyTo(ba);
            double filtPos = 0;                               // Referenzechopos (Filtering) 
            double filtMax = 0;                               // max zulässiger Wert
            double tempVal;                                  // zwischenspeicher 
            int pos = 0;                                     // ByteArray Ptr 
            // The header is read without a length check, so an empty buffer would throw
            // IndexOutOfRangeException here.
            int setCnt = ba[pos++];                          // Anzahl der Datenelemente 
            byte opMode = ba[pos++];                         // Operation Mode 
            // Two bytes from offset 2 in BytesToLongVVO2 byte order; the code is mapped by
            // GetHartUnit before it serves as the source unit of every ConvertUnit call below.
            int tempU = (int)ByteArray.BytesToLongVVO2(ba, pos, 2);   // Einheit 
            pos += 2;                                        // naechste Position 
            UnitList ul = new UnitList(context.TypeData.UnitTableSelection);          // Unit Converter 
            tempU = ul.GetHartUnit(tempU);                   // Einheit umrechnen 

            // Replaces the initial one-element es; if the method returns false partway, the later
            // entries stay null.
            es = new EchoShot[setCnt];                       // Kurvensatz 

            for (int blockCnt = 0; blockCnt < setCnt; blockCnt++)   // Kurvensatz durchlaufen 
            {
                // At least 4 bytes must remain for the timestamp; with a 100-byte buffer, pos 96
                // passes and pos 97 returns false.
                if (pos > ba.Length - 4)                     // Pufferuebertritt 
                {
                    return (false);
                }
                currentComparisonCurveDate = (uint)ByteArray.BytesToLongVVO2(ba, pos, 4); // Zeitstempel 
                pos += 4;                                    // naechste Position 
                // A fresh reader per set; each Read call consumes one section and advances pos, so
                // a set's three sections must directly follow its timestamp.
                ResponseDataReaderPuls readData = new ResponseDataReaderPuls();

                readData.Read(ba, true, ref pos);            // Kurve lesen 
                readData.Read(ba, true, ref pos);            // Datentabelle lesen 
                readData.Read(ba, true, ref pos);            // Zusatzfelder lesen 
                es[blockCnt] = new EchoShot();


                // GetOADateFromTotalSeconds reads currentComparisonCurveDate and the
                // ActualTimeDifference variable itself, so the timestamp has to be stored in the
                // field before this call.
                es[blockCnt].DateValue = GetOADateFromTotalSeconds(currentComparisonCurveDate, devData.GetVariable("ActualTimeDifference").ValueDbl);

                // Converting back keeps the stored comparison time consistent with DateValue. With
                // timestamp 1000, a time difference of 3600 and a local zone of UTC+1, DateValue
                // is 1000 seconds after 1970 in UTC, and this line yields 1000 again.
                this.currentComparisonCurveDate = this.GetTotalSecondsFromOADate(es[blockCnt].DateValue);

                // A section missing from the data leaves its reader property null and the matching
                // EchoShot items unset.
                if (readData.PullUpFilteredCurve != null)     // Daten vorhanden 
                {
                    CurveDataP3 curve = new CurveDataP3(CurveDataP3.CurveTypesP3.echo);

                    curve.Version = "3";
                    // Only the X axis arrives in the device unit and is converted to meters; the Y
                    // scale and offset are copied as received.
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.PullUpFilteredCurve.XScale, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    curve.XScale = tempVal;

                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.PullUpFilteredCurve.XOffset, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    curve.XOffset = tempVal;

                    curve.YScale = readData.PullUpFilteredCurve.YScale;
                    curve.YOffset = readData.PullUpFilteredCurve.YOffset;

                    // referenceposition and reference max ...
                    filtPos = readData.PullUpFilteredCurve.ReferenceEchoPosition;
                    // filtPos and filtMax live outside the loop, so a set without a curve section
                    // reuses the previous set's values, or 0 for the first set, in its additional
                    // data.
                    filtMax = readData.PullUpFilteredCurve.ReferenzechoPositionMax;

                    // Curve range end in meters: the negated X offset plus XScale times the sample
                    // count plus one. XOffset 0.5, XScale 0.01 and 999 samples give -0.5 + 0.01 ×
                    // 1000 = 9.5, and the range start below is -0.5.
                    double bereichseingrenzungEnd = (-curve.XOffset) + curve.XScale * (readData.PullUpFilteredCurve.Uncompressed.Length + 1);
                    curve.CurveData = readData.PullUpFilteredCurve.Uncompressed;
                    curve.Status = CurveDataP3.CurveStates.valid;
                    curve.BereichseingrenzungStart = -curve.XOffset;
                    curve.BereichseingrenzungEnd = bereichseingrenzungEnd;
                    // The whole curve is stored serialized, and the range end is also stored as
                    // its own string item.
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.EchoCurveP3] = new EchoShotItem(
                                EchoShot.EchoShotItems.EchoCurveP3, curve.Serialize());

                    // EchoCurve BlockDistance_m
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.MB_Ende] = new EchoShotItem(
                        EchoShot.EchoShotItems.MB_Ende, bereichseingrenzungEnd.ToString());
                }
                if (readData.EchoList != null)                    // Liste vorhanden 
                {
                    EchosDataP3 echoList = new EchosDataP3();
                    // One element per reported echo; Items must hold at least EchoCount entries,
                    // since they are indexed up to EchoCount - 1.
                    EchoDataElementP3[] echoData = new EchoDataElementP3[readData.EchoList.EchoCount];

                    echoList.AnzahlEchos = readData.EchoList.EchoCount;
                    echoList.Status = EchosDataP3.CurveStates.valid;
                    for (int i = 0; i < readData.EchoList.EchoCount; i++)
                    {
                        EchoDataElementP3 item = new EchoDataElementP3();
                        item.IdNr = readData.EchoList.Items[i].Id;
                        // Start, length and position of each echo are converted to meters;
                        // probabilities, amplitude, reliability and mobility are copied
                        // unconverted.
                        tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.EchoList.Items[i].Start, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                        item.Anfang = tempVal;
                        tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.EchoList.Items[i].Length, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                        item.Laenge = tempVal;
                        tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.EchoList.Items[i].Distance, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                        item.Ort = tempVal;
                        item.Stoerechow = readData.EchoList.Items[i].FalseEchoProb;
                        item.Amplitude = readData.EchoList.Items[i].Amplitude;
                        item.Messsicherheit = readData.EchoList.Items[i].SignalReliability;
                        item.Mobilitaet = readData.EchoList.Items[i].Mobility;
                        item.Fuellstandsw = readData.EchoList.Items[i].LevelEchoProbability;
                        echoData[i] = item;
                    }
                    echoList.EchoDatenP3 = echoData;
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.EchosP3] = new EchoShotItem(
                        EchoShot.EchoShotItems.EchosP3, echoList.Serialize());
                }
                if (readData.AddCurveData != null)                 // Zusatzdaten vorhanden 
                {
                    AdditionalInformationEchoCurveP3 addCurveData = new AdditionalInformationEchoCurveP3();
                    // Reference position and maximum come from the curve section of this set or an
                    // earlier one, not from the additional data section.
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(filtPos, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.Referenceposition = tempVal;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(filtMax, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.ReferenceMaxPosition = tempVal;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.Distance, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.Distance = tempVal;
                    addCurveData.DistanceStatus = readData.AddCurveData.DistanceStatus;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.FocusRangeEnd, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.FocusRangeEnd = tempVal;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.FocusRangeStart, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.FocusRangeStart = tempVal;
                    addCurveData.LevelEchoId = readData.AddCurveData.LevelEchoId;
                    addCurveData.LevelEchoStatus = readData.AddCurveData.LevelEchoStatus;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.MaxAdjustment, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.MaxAdjustment = tempVal;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.MinAdjustment, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.MinAdjustment = tempVal;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.VesselHeight, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.VesselHeight = tempVal;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.AddRange, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.AddRange = tempVal;
                    // The additional data is serialized whole, and selected fields are also copied
                    // as strings: the distance, a distance status that is 0 for raw status 0 or 1
                    // and the raw code otherwise, an echo-measured flag of 1 only for level echo
                    // status 0, the level echo id and the vessel height.
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve] = new EchoShotItem(
                        EchoShot.EchoShotItems.AdditionalInformationEchoCurve, addCurveData.Serialize());
                    // EchoLevelDistance_m
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.Distanz] = new EchoShotItem(
                        EchoShot.EchoShotItems.Distanz, addCurveData.Distance.ToString());
                    // EchoLevelDistanceStatus
                    if (addCurveData.DistanceStatus == 0 || addCurveData.DistanceStatus == 1)    // 0 success
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.Dist_Status] = new EchoShotItem(
                        EchoShot.EchoShotItems.Dist_Status, "0");
                    else
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.Dist_Status] = new EchoShotItem(
                        EchoShot.EchoShotItems.Dist_Status, addCurveData.DistanceStatus.ToString());
                    // EchoLevelStatus
                    if (addCurveData.LevelEchoStatus == 0)            // 0 = success
                         es[blockCnt].Items[(int)EchoShot.EchoShotItems.Echo_vermessen] = new EchoShotItem(
                            EchoShot.EchoShotItems.Echo_vermessen, "1");
                    else
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.Echo_vermessen] = new EchoShotItem(
                           EchoShot.EchoShotItems.Echo_vermessen, "0");
                    // EchoLevelID
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.Echos_vermessen_id] = new EchoShotItem(
                        EchoShot.EchoShotItems.Echos_vermessen_id, addCurveData.LevelEchoId.ToString());
                    // Vessel Height
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.VesselHeight_MeasureEnd] = new EchoShotItem(
                            EchoShot.EchoShotItems.VesselHeight_MeasureEnd, addCurveData.VesselHeight.ToString());
                } // if (readData.AddCurveData != null)
                // Comparison loads also write this set into devData; with more than one set each
                // overwrites the previous one, and SetEmptyCurve clears all of them after the
                // loop.
                if (storageSel == StorageSelection.comparisonCurve)
                {
                    if (devData.Variables["ComparisonEchoCurve"] != null)
                    {
                        // Stored as the date, a '#', the serialized curve or nothing, then three
                        // more '#', so splitting at '#' gives five fields of which only the first
                        // two carry data.
                        string comparisonData = es[blockCnt].DateValue.ToString() + "#";
                        CurveDataP3 curveData = ((CurveDataP3)es[blockCnt].GetItemData((int)EchoShot.EchoShotItems.EchoCurveP3));
                        if (curveData != null)
                            comparisonData += curveData.Serialize();
                        comparisonData += "#";                        // "Underlying_Curvedata" - obsolete
                        comparisonData += "#";                        // "AddCurveData" - obsolete 
                        comparisonData += "#"; 
                        devData.Variables["ComparisonEchoCurve"].ValueStr = comparisonData;
                        devData.Variables["ComparisonEchoCurve"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }
                    if (devData.Variables["ComparisonEchoData"] != null)
                    {
                        // Same layout with two trailing '#', giving four fields: date, serialized
                        // echo list and two empty ones.
                        string comparisonEchoData = es[blockCnt].DateValue.ToString() + "#";
                        EchosDataP3 echo = ((EchosDataP3)es[blockCnt].GetItemData((int)EchoShot.EchoShotItems.EchosP3));
                        if (echo != null)
                            comparisonEchoData += echo.Serialize();
                        comparisonEchoData += "#";                // "Underlying_Echodata" - obsolete 
                        comparisonEchoData += "#";                // "AddEchoData" - obsolete 
                        devData.Variables["ComparisonEchoData"].ValueStr = comparisonEchoData;
                        devData.Variables["ComparisonEchoData"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }
                    if (devData.Variables["ComparisonEchoCurveAddData"] != null)
                    {
                        // The additional data variable keeps its previous value when this set had
                        // no additional data section.
                        if (es[blockCnt].Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve] != null)
                        {
                            devData.Variables["ComparisonEchoCurveAddData"].ValueStr = 
                                es[blockCnt].Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve].SerializedData;
                            devData.Variables["ComparisonEchoCurveAddData"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                        }
                    }
                    // The time is written under both the P3Functions name and
                    // ComparisonEchoCurve_Time, which UploadRequired compares against; both
                    // GetVariable calls assume the variables exist.
                    devData.GetVariable(this._echoStorageComparisonCurveTime).ValueStr = this.currentComparisonCurveDate.ToString();
                    devData.GetVariable(this._echoStorageComparisonCurveTime).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    devData.GetVariable("ComparisonEchoCurve_Time").ValueStr = this.currentComparisonCurveDate.ToString();
                    devData.GetVariable("ComparisonEchoCurve_Time").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                }
            } // for (int blockCnt = 0; blockCnt < setCnt; blockCnt++)

            if (this.storageSel == StorageSelection.comparisonCurve)
            {
                // A comparison curve keeps its data only with exactly one set; 0 sets, or several,
                // leave the comparison variables empty and both time variables at 0.
                if (setCnt != 1)
                {   // if setCnt is 0 then ComparisonEchoCurve has to be empty
                    SetEmptyCurve();
                }
            }
            return (true);

        }//bool evalDataPuls()

        /// <summary>
        /// Decodes flex-device data with the same header and per-set layout as evalDataPuls, using
        /// ResponseDataReaderFlex. The curve comes from the raw echo curve, amplitudes and
        /// reliabilities are scaled by 1/1000, and the additional data carries separate level and
        /// interface values. The two level adjustment limits converted from the data are afterwards
        /// overwritten with values computed from the adjustment variables in devData.
        /// </summary>
        private bool evalDataFlex()
        {
            byte[] ba = new byte[curveData.Count];
            curveData.CopyTo(ba);
            double tempVal;                                      // zwischenspeicher 

            int pos = 0;                                         // ByteArray Ptr 
            int setCnt = ba[pos++];                              // Anzahl der Datenelemente 
            byte opMode = ba[pos++];                             // Operation Mode 
            int tempU = (int)ByteArray.BytesToLongVVO2(ba, pos, 2);      // Einheit 
            pos += 2;                                            // naechste Position 
            var ul = new UnitList(this.context.TypeData.UnitTableSelection);          // Unit Converter 
            tempU = ul.GetHartUnit(tempU);                       // Einheit umrechnen 

            this.es = new EchoShot[setCnt];                      // Kurvensatz 

            for (int blockCnt = 0; blockCnt < setCnt; blockCnt++)       // Kurvensatz durchlaufen 
            {
                // Same 4-byte guard as in evalDataPuls; returning false makes doJob set commStatus
                // 128 and end in error.
                if (pos > ba.Length - 4)                         // Pufferuebertritt 
                {
                    return (false);
                }
                currentComparisonCurveDate = (uint)ByteArray.BytesToLongVVO2(ba, pos, 4);     // Zeitstempel 
                pos += 4;                                        // naechste Position 
                // The flex reader fills RawEchoCurve instead of a filtered curve; the three Read
                // calls advance pos through the set's sections.
                ResponseDataReaderFlex readData = new ResponseDataReaderFlex();

                readData.Read(ba, true, ref pos);        // Kurve lesen
                readData.Read(ba, true, ref pos);        // Datentabelle lesen
                readData.Read(ba, true, ref pos);        // Zusatzfelder lesen 
                es[blockCnt] = new EchoShot();


                // As in evalDataPuls, the timestamp must already be in currentComparisonCurveDate,
                // because the conversion reads the field rather than its argument.
                es[blockCnt].DateValue = GetOADateFromTotalSeconds(currentComparisonCurveDate, devData.GetVariable("ActualTimeDifference").ValueDbl);

                this.currentComparisonCurveDate = this.GetTotalSecondsFromOADate(es[blockCnt].DateValue);


                if (readData.RawEchoCurve != null)               // Daten vorhanden 
                {
                    // A curve item is produced only when the curve section exists and carries
                    // uncompressed samples.
                    if (readData.RawEchoCurve.Uncompressed != null)
                    {
                        CurveDataP3 curve = new CurveDataP3(CurveDataP3.CurveTypesP3.echo);

                        curve.Version = "3";
                        tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                                readData.RawEchoCurve.XScale, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                        curve.XScale = tempVal;
                        tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                                readData.RawEchoCurve.XOffset, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                        curve.XOffset = tempVal;
                        // Unlike the pulse and FMCW paths, the Y scale and offset are divided by
                        // 1,000,000, so a raw 2500000 becomes 2.5.
                        curve.YScale = readData.RawEchoCurve.YScale / 1000000.0;
                        curve.YOffset = readData.RawEchoCurve.YOffset / 1000000.0;

                        double offset = curve.XScale;
                        // Same range formula as in evalDataPuls: negated offset plus XScale times
                        // sample count plus one.
                        double bereichseingrenzungEnd = (-curve.XOffset) + curve.XScale * (readData.RawEchoCurve.Uncompressed.Length + 1);
                        curve.CurveData = readData.RawEchoCurve.Uncompressed;
                        curve.Status = CurveDataP3.CurveStates.valid;
                        curve.BereichseingrenzungStart = -curve.XOffset;
                        curve.BereichseingrenzungEnd = bereichseingrenzungEnd;
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.EchoCurveP3] = new EchoShotItem(
                                    EchoShot.EchoShotItems.EchoCurveP3, curve.Serialize());

                        // EchoCurve BlockDistance_m 
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.MB_Ende] = new EchoShotItem(
                            EchoShot.EchoShotItems.MB_Ende, bereichseingrenzungEnd.ToString());
                    }
                } // if (readData.RawEchoCurve != null)
                if (readData.EchoList != null)                       // Liste vorhanden 
                {
                    EchosDataP3 echoList = new EchosDataP3();
                    EchoDataElementP3[] echoData = new EchoDataElementP3[readData.EchoList.EchoCount];

                    echoList.AnzahlEchos = readData.EchoList.EchoCount;
                    echoList.Status = EchosDataP3.CurveStates.valid;
                    for (int i = 0; i < readData.EchoList.EchoCount; i++)
                    {
                        EchoDataElementP3 item = new EchoDataElementP3();
                        item.IdNr = readData.EchoList.Items[i].Id;
                        tempVal = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                            readData.EchoList.Items[i].Start, tempU, (int)UnitTableEnumEaddl2_0.Meter);
                        item.Anfang = tempVal;
                        tempVal = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                            readData.EchoList.Items[i].Length, tempU, (int)UnitTableEnumEaddl2_0.Meter);
                        item.Laenge = tempVal;
                        tempVal = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                            readData.EchoList.Items[i].Distance, tempU, (int)UnitTableEnumEaddl2_0.Meter);
                        item.Ort = tempVal; 
                        // Amplitude and reliability are scaled by 1/1000 here, e.g. 1500 becomes
                        // 1.5; the false-echo field is not filled for this device family.
                        item.Amplitude = readData.EchoList.Items[i].Amplitude / 1000f;
                        item.Messsicherheit = readData.EchoList.Items[i].SignalReliability / 1000f;
                        item.Mobilitaet = readData.EchoList.Items[i].Mobility;
                        item.Fuellstandsw = readData.EchoList.Items[i].LevelEchoProbability;
                        echoData[i] = item;
                    }
                    echoList.EchoDatenP3 = echoData;
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.EchosP3] = new EchoShotItem(
                        EchoShot.EchoShotItems.EchosP3, echoList.Serialize());
                }
                if (readData.AddCurveData != null)             // Zusatzdaten vorhanden
                {
                    // All lengths of the level and the interface measurement are converted from
                    // the data's unit to meters; status, id and activity fields are copied
                    // unchanged.
                    AdditionalInformationEchoCurveP3Flex addCurveData = new AdditionalInformationEchoCurveP3Flex();

                    tempVal = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                        readData.AddCurveData.AbgleichMinGesamtfuellstand, tempU, (int)UnitTableEnumEaddl2_0.Meter);
                    addCurveData.AbgleichMinGesamtfuellstand = tempVal;
                    tempVal = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                        readData.AddCurveData.AbgleichMaxGesamtfuellstand, tempU, (int)UnitTableEnumEaddl2_0.Meter);
                    addCurveData.AbgleichMaxGesamtfuellstand = tempVal;
                    addCurveData.EchoStatusGesamtfuellstand = readData.AddCurveData.EchoStatusGesamtfuellstand;
                    addCurveData.EchoIDGesamtfuellstand = readData.AddCurveData.EchoIDGesamtfuellstand;
                    tempVal = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                        readData.AddCurveData.MesswertGesamtfuellstand, tempU, (int)UnitTableEnumEaddl2_0.Meter);
                    addCurveData.MesswertGesamtfuellstand = tempVal;
                    addCurveData.MesswertstatusGesamtfuellstand = readData.AddCurveData.MesswertstatusGesamtfuellstand;

                    tempVal = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                        readData.AddCurveData.FokussierbereichAnfang, tempU, (int)UnitTableEnumEaddl2_0.Meter);
                    addCurveData.FokussierbereichAnfang = tempVal;
                    tempVal = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                        readData.AddCurveData.FokussierbereichEnde, tempU, (int)UnitTableEnumEaddl2_0.Meter);
                    addCurveData.FokussierbereichEnde = tempVal;
                    tempVal = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                        readData.AddCurveData.AbgleichMinTrennschicht, tempU, (int)UnitTableEnumEaddl2_0.Meter);
                    addCurveData.AbgleichMinTrennschicht = tempVal;
                    tempVal = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                        readData.AddCurveData.AbgleichMaxTrennschicht, tempU, (int)UnitTableEnumEaddl2_0.Meter);
                    addCurveData.AbgleichMaxTrennschicht = tempVal;
                    addCurveData.EchoStatusTrennschicht = readData.AddCurveData.EchoStatusTrennschicht;
                    addCurveData.EchoIDTrennschicht = readData.AddCurveData.EchoIDTrennschicht;
                    tempVal = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                        readData.AddCurveData.MesswertTrennschicht, tempU, (int)UnitTableEnumEaddl2_0.Meter);
                    addCurveData.MesswertTrennschicht = tempVal;
                    addCurveData.MesswertstatusTrennschicht = readData.AddCurveData.MesswertstatusTrennschicht;
                    tempVal = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                        readData.AddCurveData.FokussierbereichTrennschichtAnfang, tempU, (int)UnitTableEnumEaddl2_0.Meter);
                    addCurveData.FokussierbereichTrennschichtAnfang = tempVal;
                    tempVal = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                        readData.AddCurveData.FokussierbereichTrennschichtEnde, tempU, (int)UnitTableEnumEaddl2_0.Meter);
                    addCurveData.FokussierbereichTrennschichtEnde = tempVal;
                    tempVal = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                        readData.AddCurveData.SicherheitAmSondenende, tempU, (int)UnitTableEnumEaddl2_0.Meter);
                    addCurveData.SicherheitAmSondenende = tempVal;
                    tempVal = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                        readData.AddCurveData.SondenLaenge, tempU, (int)UnitTableEnumEaddl2_0.Meter);
                    addCurveData.SondenLaenge = tempVal;
                    addCurveData.TrennschichtAktiv = readData.AddCurveData.TrennschichtAktiv;
                    tempVal = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                        readData.AddCurveData.EndeWirksameStoersignalausblendung, tempU, (int)UnitTableEnumEaddl2_0.Meter);
                    addCurveData.EndeWirksameStoersignalausblendung = tempVal;

                    // Abgleichwerte aus den Geraetevariablen in Meter umrechnen
                    int unit = devData.GetVariable("DeviceUnit").ValueInt;
                    // The adjustment points come from devData: two percentages and their physical
                    // values, which are converted from DeviceUnit to meters by the UnitList
                    // instance rather than by the static table used for the data.
                    double minPercValue = devData.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl;
                    double maxPercValue = devData.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl;
                    double minPhysValue = ul.ConvertUnit(devData.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl, unit, (int)UnitTableEnumEaddl2_0.Meter);
                    double maxPhysValue = ul.ConvertUnit(devData.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl, unit, (int)UnitTableEnumEaddl2_0.Meter);
                    // Linear extrapolation of the adjustment line to 0 % and 100 %: 20 % at 8 m
                    // and 80 % at 2 m give a slope of -0.1 m per percent, so 0 % lies at 10 m and
                    // 100 % at 0 m. Equal percentages divide by zero, which for doubles yields
                    // infinity or NaN rather than an exception.
                    addCurveData.AbgleichMinGesamtfuellstand = (maxPhysValue - minPhysValue) / (maxPercValue - minPercValue) * (0 - minPercValue) + minPhysValue;
                    addCurveData.AbgleichMaxGesamtfuellstand = (maxPhysValue - minPhysValue) / (maxPercValue - minPercValue) * (100.0 - minPercValue) + minPhysValue;
                    
                    // Flex data has its own EchoShot item, which the comparison branch reads.
                    // Level and interface are mapped separately: a distance status of 0 or 1
                    // becomes 0 and other codes pass through; echo status 0 or 3 marks the echo as
                    // measured, anything else not; interface results go to the _2 items; vessel
                    // height is probe length plus the safety distance at the probe end, e.g. 4.0 +
                    // 0.1 = 4.1 m.
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3] = new EchoShotItem(
                        EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3, addCurveData.Serialize());

                    // Level Distance_m 
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.Distanz] = new EchoShotItem(
                        EchoShot.EchoShotItems.Distanz, addCurveData.MesswertGesamtfuellstand.ToString());

                    // Level Distance Status
                    if (addCurveData.MesswertstatusGesamtfuellstand == 0 || addCurveData.MesswertstatusGesamtfuellstand == 1)   // 0 Valid, 1 superseded
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.Dist_Status] = new EchoShotItem(
                            EchoShot.EchoShotItems.Dist_Status, "0");
                    else
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.Dist_Status] = new EchoShotItem(
                            EchoShot.EchoShotItems.Dist_Status, addCurveData.MesswertstatusGesamtfuellstand.ToString());

                    // Level Status
                    if (addCurveData.EchoStatusGesamtfuellstand == 0 || addCurveData.EchoStatusGesamtfuellstand == 3) // 0 Ordinary or 3 Confirmed
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.Echo_vermessen] = new EchoShotItem(
                            EchoShot.EchoShotItems.Echo_vermessen, "1");
                    else
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.Echo_vermessen] = new EchoShotItem(
                            EchoShot.EchoShotItems.Echo_vermessen, "0");

                    // Level Level ID
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.Echos_vermessen_id] = new EchoShotItem(
                        EchoShot.EchoShotItems.Echos_vermessen_id, addCurveData.EchoIDGesamtfuellstand.ToString());

                    // Interface Distance Status
                    if (addCurveData.MesswertstatusTrennschicht == 0 || addCurveData.MesswertstatusTrennschicht == 1)   // 0 Valid, 1 superseded
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.Dist_Status_2] = new EchoShotItem(
                            EchoShot.EchoShotItems.Dist_Status_2, "0");
                    else
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.Dist_Status_2] = new EchoShotItem(
                            EchoShot.EchoShotItems.Dist_Status_2, addCurveData.MesswertstatusTrennschicht.ToString());

                    // Interface Status
                    if (addCurveData.EchoStatusTrennschicht == 0 || addCurveData.EchoStatusTrennschicht == 3) // 0 Ordinary or 3 Confirmed
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.Echo_vermessen_2] = new EchoShotItem(
                            EchoShot.EchoShotItems.Echo_vermessen_2, "1");
                    else
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.Echo_vermessen_2] = new EchoShotItem(
                            EchoShot.EchoShotItems.Echo_vermessen_2, "0");

                    // Interface EchoID
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.Echos_vermessen_2_id] = new EchoShotItem(
                        EchoShot.EchoShotItems.Echos_vermessen_2_id, addCurveData.EchoIDTrennschicht.ToString());

                    // VesselHeight
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.VesselHeight_MeasureEnd] = new EchoShotItem(
                        EchoShot.EchoShotItems.VesselHeight_MeasureEnd, (addCurveData.SondenLaenge + addCurveData.SicherheitAmSondenende).ToString());
                } // if (readData.AddCurveData != null)

                // Same storage format as in evalDataPuls, except that the additional data is taken
                // from the flex item.
                if (storageSel == StorageSelection.comparisonCurve)
                {
                    if (devData.Variables["ComparisonEchoCurve"] != null)
                    {
                        string comparisonData = es[blockCnt].DateValue.ToString() + "#";
                        CurveDataP3 curveData = ((CurveDataP3)es[blockCnt].GetItemData((int)EchoShot.EchoShotItems.EchoCurveP3));
                        if (curveData != null)
                            comparisonData += curveData.Serialize();
                        comparisonData += "#";                        // "Underlying_Curvedata" - obsolete
                        comparisonData += "#";                        // "AddCurveData" - obsolete 
                        comparisonData += "#";
                        devData.Variables["ComparisonEchoCurve"].ValueStr = comparisonData;
                        devData.Variables["ComparisonEchoCurve"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }
                    if (devData.Variables["ComparisonEchoData"] != null)
                    {
                        string comparisonEchoData = es[blockCnt].DateValue.ToString() + "#";
                        EchosDataP3 echo = ((EchosDataP3)es[blockCnt].GetItemData((int)EchoShot.EchoShotItems.EchosP3));
                        if (echo != null)
                            comparisonEchoData += echo.Serialize();
                        comparisonEchoData += "#";                // "Underlying_Echodata" - obsolete 
                        comparisonEchoData += "#";                // "AddEchoData" - obsolete 
                        devData.Variables["ComparisonEchoData"].ValueStr = comparisonEchoData;
                        devData.Variables["ComparisonEchoData"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }
                    if (devData.Variables["ComparisonEchoCurveAddData"] != null)
                    {
                        if (es[blockCnt].Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3] != null)
                        {
                            devData.Variables["ComparisonEchoCurveAddData"].ValueStr =
                                es[blockCnt].Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3].SerializedData;
                            devData.Variables["ComparisonEchoCurveAddData"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                        }
                    }
                    devData.GetVariable(this._echoStorageComparisonCurveTime).ValueStr = this.currentComparisonCurveDate.ToString();
                    devData.GetVariable(this._echoStorageComparisonCurveTime).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    devData.GetVariable("ComparisonEchoCurve_Time").ValueStr = this.currentComparisonCurveDate.ToString();
                    devData.GetVariable("ComparisonEchoCurve_Time").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                }
            } // for (int blockCnt = 0; blockCnt < setCnt; blockCnt++)

            if (this.storageSel == StorageSelection.comparisonCurve)
            {
                if (setCnt != 1)
                {   // if setCnt is 0 then ComparisonEchoCurve has to be empty
                    SetEmptyCurve();
                }
            }
            return (true);

        }//bool evalDataFlex()

        /// <summary>
        /// Same decoding as evalDataPuls with ResponseDataReaderFmcw as the section reader; the
        /// curve, echo list, additional data and comparison variables are mapped exactly as on the
        /// pulse path.
        /// </summary>
        private bool evalDataFMCW()
        {
            byte[] ba = new byte[curveData.Count];
            curveData.CopyTo(ba);
            double filtPos = 0;                              // Referenzechopos (Filtering) 
            double filtMax = 0;                              // max zulässiger Wert
            double tempVal;                                  // zwischenspeicher 
            int pos = 0;                                     // ByteArray Ptr 
            int setCnt = ba[pos++];                          // Anzahl der Datenelemente 
            byte opMode = ba[pos++];                         // Operation Mode 
            int tempU = (int)ByteArray.BytesToLongVVO2(ba, pos, 2);   // Einheit 
            pos += 2;                                        // naechste Position 
            UnitList ul = new UnitList(context.TypeData.UnitTableSelection);          // Unit Converter 
            tempU = ul.GetHartUnit(tempU);                   // Einheit umrechnen 

            es = new EchoShot[setCnt];                       // Kurvensatz 

            for (int blockCnt = 0; blockCnt < setCnt; blockCnt++)   // Kurvensatz durchlaufen 
            {
                // A set whose timestamp would start past the buffer end makes the method return
                // false, which ends the job with commStatus 128.
                if (pos > ba.Length - 4)                     // Pufferuebertritt 
                {
                    return (false);
                }
                currentComparisonCurveDate = (uint)ByteArray.BytesToLongVVO2(ba, pos, 4); // Zeitstempel 
                pos += 4;                                    // naechste Position 
                ResponseDataReaderFmcw readData = new ResponseDataReaderFmcw();

                readData.Read(ba, true, ref pos);            // Kurve lesen 
                readData.Read(ba, true, ref pos);            // Datentabelle lesen 
                readData.Read(ba, true, ref pos);            // Zusatzfelder lesen 
                es[blockCnt] = new EchoShot();

                es[blockCnt].DateValue = GetOADateFromTotalSeconds(currentComparisonCurveDate, devData.GetVariable("ActualTimeDifference").ValueDbl);

                // Same date round trip as in evalDataPuls: timestamp plus time difference, shifted
                // by the local UTC offset.
                this.currentComparisonCurveDate = this.GetTotalSecondsFromOADate(es[blockCnt].DateValue);

                if (readData.PullUpFilteredCurve != null)     // Daten vorhanden 
                {
                    CurveDataP3 curve = new CurveDataP3(CurveDataP3.CurveTypesP3.echo);
                    curve.Version = "3";
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                        readData.PullUpFilteredCurve.XScale, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    curve.XScale = tempVal;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(
                        readData.PullUpFilteredCurve.XOffset, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    curve.XOffset = tempVal;
                    curve.YScale = readData.PullUpFilteredCurve.YScale;
                    curve.YOffset = readData.PullUpFilteredCurve.YOffset;

                    // referenceposition and reference max ...
                    filtPos = readData.PullUpFilteredCurve.ReferenceEchoPosition;
                    filtMax = readData.PullUpFilteredCurve.ReferenzechoPositionMax;
                    // Sample count and range end come from the uncompressed curve, whose Length is
                    // read directly, so a present curve section must carry uncompressed samples.
                    double bereichseingrenzungEnd = (-curve.XOffset) + curve.XScale * (readData.PullUpFilteredCurve.Uncompressed.Length + 1);
                    curve.CurveData = readData.PullUpFilteredCurve.Uncompressed;
                    curve.Status = CurveDataP3.CurveStates.valid;
                    curve.BereichseingrenzungStart = -curve.XOffset;
                    curve.BereichseingrenzungEnd = bereichseingrenzungEnd;
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.EchoCurveP3] = new EchoShotItem(
                                EchoShot.EchoShotItems.EchoCurveP3, curve.Serialize());

                    // EchoCurve BlockDistance_m
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.MB_Ende] = new EchoShotItem(
                        EchoShot.EchoShotItems.MB_Ende, bereichseingrenzungEnd.ToString());
                }
                if (readData.EchoList != null)                    // Liste vorhanden 
                {
                    EchosDataP3 echoList = new EchosDataP3();
                    EchoDataElementP3[] echoData = new EchoDataElementP3[readData.EchoList.EchoCount];

                    echoList.AnzahlEchos = readData.EchoList.EchoCount;
                    echoList.Status = EchosDataP3.CurveStates.valid;
                    for (int i = 0; i < readData.EchoList.EchoCount; i++)
                    {
                        EchoDataElementP3 item = new EchoDataElementP3();
                        item.IdNr = readData.EchoList.Items[i].Id;
                        tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.EchoList.Items[i].Start, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                        item.Anfang = tempVal;
                        tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.EchoList.Items[i].Length, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                        item.Laenge = tempVal;
                        tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.EchoList.Items[i].Distance, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                        item.Ort = tempVal;
                        item.Stoerechow = readData.EchoList.Items[i].FalseEchoProb;
                        item.Amplitude = readData.EchoList.Items[i].Amplitude;
                        item.Messsicherheit = readData.EchoList.Items[i].SignalReliability;
                        item.Mobilitaet = readData.EchoList.Items[i].Mobility;
                        item.Fuellstandsw = readData.EchoList.Items[i].LevelEchoProbability;
                        echoData[i] = item;
                    }
                    echoList.EchoDatenP3 = echoData;
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.EchosP3] = new EchoShotItem(
                        EchoShot.EchoShotItems.EchosP3, echoList.Serialize());
                }
                if (readData.AddCurveData != null)                 // Zusatzdaten vorhanden 
                {
                    AdditionalInformationEchoCurveP3 addCurveData = new AdditionalInformationEchoCurveP3();
                    // Reference position and maximum come from this set's curve section, or carry
                    // over from an earlier set when this one had none.
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(filtPos, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.Referenceposition = tempVal;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(filtMax, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.ReferenceMaxPosition = tempVal;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.Distance, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.Distance = tempVal;
                    addCurveData.DistanceStatus = readData.AddCurveData.DistanceStatus;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.FocusRangeEnd, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.FocusRangeEnd = tempVal;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.FocusRangeStart, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.FocusRangeStart = tempVal;
                    addCurveData.LevelEchoId = readData.AddCurveData.LevelEchoId;
                    addCurveData.LevelEchoStatus = readData.AddCurveData.LevelEchoStatus;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.MaxAdjustment, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.MaxAdjustment = tempVal;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.MinAdjustment, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.MinAdjustment = tempVal;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.VesselHeight, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.VesselHeight = tempVal;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.AddRange, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.AddRange = tempVal;
                    // The distance status, echo-measured flag, echo id and vessel height items
                    // follow the same rules as in evalDataPuls.
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve] = new EchoShotItem(
                        EchoShot.EchoShotItems.AdditionalInformationEchoCurve, addCurveData.Serialize());
                    // EchoLevelDistance_m
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.Distanz] = new EchoShotItem(
                        EchoShot.EchoShotItems.Distanz, addCurveData.Distance.ToString());
                    // EchoLevelDistanceStatus
                    if (addCurveData.DistanceStatus == 0 || addCurveData.DistanceStatus == 1)    // 0 success
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.Dist_Status] = new EchoShotItem(
                        EchoShot.EchoShotItems.Dist_Status, "0");
                    else
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.Dist_Status] = new EchoShotItem(
                        EchoShot.EchoShotItems.Dist_Status, addCurveData.DistanceStatus.ToString());
                    // EchoLevelStatus
                    if (addCurveData.LevelEchoStatus == 0)            // 0 = success
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.Echo_vermessen] = new EchoShotItem(
                           EchoShot.EchoShotItems.Echo_vermessen, "1");
                    else
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.Echo_vermessen] = new EchoShotItem(
                           EchoShot.EchoShotItems.Echo_vermessen, "0");
                    // EchoLevelID
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.Echos_vermessen_id] = new EchoShotItem(
                        EchoShot.EchoShotItems.Echos_vermessen_id, addCurveData.LevelEchoId.ToString());
                    // Vessel Height
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.VesselHeight_MeasureEnd] = new EchoShotItem(
                            EchoShot.EchoShotItems.VesselHeight_MeasureEnd, addCurveData.VesselHeight.ToString());
                } // if (readData.AddCurveData != null)
                // Written only for comparison loads; with several sets the values of the last one
                // are cleared by SetEmptyCurve after the loop.
                if (storageSel == StorageSelection.comparisonCurve)
                {
                    if (devData.Variables["ComparisonEchoCurve"] != null)
                    {
                        string comparisonData = es[blockCnt].DateValue.ToString() + "#";
                        CurveDataP3 curveData = ((CurveDataP3)es[blockCnt].GetItemData((int)EchoShot.EchoShotItems.EchoCurveP3));
                        if (curveData != null)
                            comparisonData += curveData.Serialize();
                        comparisonData += "#";                        // "Underlying_Curvedata" - obsolete
                        comparisonData += "#";                        // "AddCurveData" - obsolete 
                        comparisonData += "#";
                        devData.Variables["ComparisonEchoCurve"].ValueStr = comparisonData;
                        devData.Variables["ComparisonEchoCurve"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }
                    if (devData.Variables["ComparisonEchoData"] != null)
                    {
                        string comparisonEchoData = es[blockCnt].DateValue.ToString() + "#";
                        EchosDataP3 echo = ((EchosDataP3)es[blockCnt].GetItemData((int)EchoShot.EchoShotItems.EchosP3));
                        if (echo != null)
                            comparisonEchoData += echo.Serialize();
                        comparisonEchoData += "#";                // "Underlying_Echodata" - obsolete 
                        comparisonEchoData += "#";                // "AddEchoData" - obsolete 
                        devData.Variables["ComparisonEchoData"].ValueStr = comparisonEchoData;
                        devData.Variables["ComparisonEchoData"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }
                    if (devData.Variables["ComparisonEchoCurveAddData"] != null)
                    {
                        if (es[blockCnt].Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve] != null)
                        {
                            devData.Variables["ComparisonEchoCurveAddData"].ValueStr =
                                es[blockCnt].Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve].SerializedData;
                            devData.Variables["ComparisonEchoCurveAddData"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                        }
                    }
                    devData.GetVariable(this._echoStorageComparisonCurveTime).ValueStr = this.currentComparisonCurveDate.ToString();
                    devData.GetVariable(this._echoStorageComparisonCurveTime).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    devData.GetVariable("ComparisonEchoCurve_Time").ValueStr = this.currentComparisonCurveDate.ToString();
                    devData.GetVariable("ComparisonEchoCurve_Time").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                }
            } // for (int blockCnt = 0; blockCnt < setCnt; blockCnt++)

            if (this.storageSel == StorageSelection.comparisonCurve)
            {
                // As in the other evaluators, only exactly one set leaves comparison data in
                // devData.
                if (setCnt != 1)
                {   // if setCnt is 0 then ComparisonEchoCurve has to be empty
                    SetEmptyCurve();
                }
            }
            return (true);

        }//bool evalDataFMCW()

        /// <summary>
        /// Auswertung fuer Puls 4x 
        /// </summary>
        /// <returns></returns>
        
        private bool evalDataPuls4x()
        {
            // Decodes pulse 4x data with the FMCW section reader and the same layout and mapping
            // as evalDataPuls. The comparison variables are named through setupCurveNo, so a
            // setup-assistant load fills SetupAssist variables instead of the Comparison ones.
            byte[] ba = new byte[curveData.Count];
            curveData.CopyTo(ba);
            double filtPos = 0;                               // Referenzechopos (Filtering) 
            double filtMax = 0;                               // max zulässiger Wert
            double tempVal;                                  // zwischenspeicher 
            int pos = 0;                                     // ByteArray Ptr 
            int setCnt = ba[pos++];                          // Anzahl der Datenelemente 
            byte opMode = ba[pos++];                         // Operation Mode 
            int tempU = (int)ByteArray.BytesToLongVVO2(ba, pos, 2);   // Einheit 
            pos += 2;                                        // naechste Position 
            var ul = new UnitList(this.context.TypeData.UnitTableSelection);          // Unit Converter 
            tempU = ul.GetHartUnit(tempU);                   // Einheit umrechnen 

            this.es = new EchoShot[setCnt];                       // Kurvensatz 

            for (int blockCnt = 0; blockCnt < setCnt; blockCnt++)   // Kurvensatz durchlaufen 
            {
                // With fewer than 4 bytes left before a set, the method returns false and the sets
                // parsed so far stay in es.
                if (pos > ba.Length - 4)                     // Pufferuebertritt 
                {
                    return (false);
                }
                currentComparisonCurveDate = (uint)ByteArray.BytesToLongVVO2(ba, pos, 4); // Zeitstempel 
                pos += 4;                                    // naechste Position 
                // The FMCW reader is used here, so the sections of a pulse 4x set must follow the
                // layout that reader expects.
                ResponseDataReaderFmcw readData = new ResponseDataReaderFmcw();

                readData.Read(ba, true, ref pos);            // Kurve lesen 
                readData.Read(ba, true, ref pos);            // Datentabelle lesen 
                readData.Read(ba, true, ref pos);            // Zusatzfelder lesen

                // The four names depend only on setupCurveNo; setupCurveNo 2, for example, gives
                // SetupAssist_EchoCurve_1, SetupAssist_EchoData_1, SetupAssist_EchoCurveAddData_1
                // and SetupAssist_EchoCurveTime_1.
                string parNameCurve = getEchoCurveParName();
                string parNameData = getEchoDataParName();
                string parNameAddData = getEchoAddDataParName();
                string parNameCurveTime = getEchoCurveTimeParName();

                es[blockCnt] = new EchoShot();

                es[blockCnt].DateValue = GetOADateFromTotalSeconds(currentComparisonCurveDate, devData.GetVariable("ActualTimeDifference").ValueDbl);

                this.currentComparisonCurveDate = this.GetTotalSecondsFromOADate(es[blockCnt].DateValue);

                if (readData.PullUpFilteredCurve != null)     // Daten vorhanden 
                {
                    CurveDataP3 curve = new CurveDataP3(CurveDataP3.CurveTypesP3.echo);
                    curve.Version = "3";

                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.PullUpFilteredCurve.XScale, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    curve.XScale = tempVal;

                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.PullUpFilteredCurve.XOffset, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    curve.XOffset = tempVal;

                    curve.YScale = readData.PullUpFilteredCurve.YScale;
                    curve.YOffset = readData.PullUpFilteredCurve.YOffset;

                    // referenceposition and reference max ...
                    filtPos = readData.PullUpFilteredCurve.ReferenceEchoPosition;
                    filtMax = readData.PullUpFilteredCurve.ReferenzechoPositionMax;
                    // Same range formula as in evalDataPuls; the uncompressed samples must be
                    // present, as their Length is read directly.
                    double bereichseingrenzungEnd = (-curve.XOffset) + curve.XScale * (readData.PullUpFilteredCurve.Uncompressed.Length + 1);
                    curve.CurveData = readData.PullUpFilteredCurve.Uncompressed;
                    curve.Status = CurveDataP3.CurveStates.valid;
                    curve.BereichseingrenzungStart = -curve.XOffset;
                    curve.BereichseingrenzungEnd = bereichseingrenzungEnd;
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.EchoCurveP3] = new EchoShotItem(
                                EchoShot.EchoShotItems.EchoCurveP3, curve.Serialize());

                    // EchoCurve BlockDistance_m
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.MB_Ende] = new EchoShotItem(
                        EchoShot.EchoShotItems.MB_Ende, bereichseingrenzungEnd.ToString());
                }
                if (readData.EchoList != null)                    // Liste vorhanden 
                {
                    EchosDataP3 echoList = new EchosDataP3();
                    EchoDataElementP3[] echoData = new EchoDataElementP3[readData.EchoList.EchoCount];

                    echoList.AnzahlEchos = readData.EchoList.EchoCount;
                    echoList.Status = EchosDataP3.CurveStates.valid;
                    for (int i = 0; i < readData.EchoList.EchoCount; i++)
                    {
                        EchoDataElementP3 item = new EchoDataElementP3();
                        item.IdNr = readData.EchoList.Items[i].Id;
                        tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.EchoList.Items[i].Start, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                        item.Anfang = tempVal;
                        tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.EchoList.Items[i].Length, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                        item.Laenge = tempVal;
                        tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.EchoList.Items[i].Distance, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                        item.Ort = tempVal;
                        item.Stoerechow = readData.EchoList.Items[i].FalseEchoProb;
                        item.Amplitude = readData.EchoList.Items[i].Amplitude;
                        item.Messsicherheit = readData.EchoList.Items[i].SignalReliability;
                        item.Mobilitaet = readData.EchoList.Items[i].Mobility;
                        item.Fuellstandsw = readData.EchoList.Items[i].LevelEchoProbability;
                        echoData[i] = item;
                    }
                    echoList.EchoDatenP3 = echoData;
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.EchosP3] = new EchoShotItem(
                        EchoShot.EchoShotItems.EchosP3, echoList.Serialize());
                }
                if (readData.AddCurveData != null)                 // Zusatzdaten vorhanden 
                {
                    AdditionalInformationEchoCurveP3 addCurveData = new AdditionalInformationEchoCurveP3();
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(filtPos, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.Referenceposition = tempVal;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(filtMax, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.ReferenceMaxPosition = tempVal;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.Distance, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.Distance = tempVal;
                    addCurveData.DistanceStatus = readData.AddCurveData.DistanceStatus;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.FocusRangeEnd, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.FocusRangeEnd = tempVal;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.FocusRangeStart, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.FocusRangeStart = tempVal;
                    addCurveData.LevelEchoId = readData.AddCurveData.LevelEchoId;
                    addCurveData.LevelEchoStatus = readData.AddCurveData.LevelEchoStatus;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.MaxAdjustment, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.MaxAdjustment = tempVal;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.MinAdjustment, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.MinAdjustment = tempVal;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.VesselHeight, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.VesselHeight = tempVal;
                    tempVal = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(readData.AddCurveData.AddRange, tempU, (int)UnitTableEnumEaddl2_0.Meter));
                    addCurveData.AddRange = tempVal;
                    // The distance status is 0 for raw status 0 or 1 and the raw code otherwise;
                    // the echo-measured flag is 1 only for level echo status 0.
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve] = new EchoShotItem(
                        EchoShot.EchoShotItems.AdditionalInformationEchoCurve, addCurveData.Serialize());
                    // EchoLevelDistance_m
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.Distanz] = new EchoShotItem(
                        EchoShot.EchoShotItems.Distanz, addCurveData.Distance.ToString());
                    // EchoLevelDistanceStatus
                    if (addCurveData.DistanceStatus == 0 || addCurveData.DistanceStatus == 1)    // 0 success,1superseded
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.Dist_Status] = new EchoShotItem(
                        EchoShot.EchoShotItems.Dist_Status, "0");
                    else
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.Dist_Status] = new EchoShotItem(
                        EchoShot.EchoShotItems.Dist_Status, addCurveData.DistanceStatus.ToString());
                    // EchoLevelStatus
                    if (addCurveData.LevelEchoStatus == 0)            // 0 = Ordinary 
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.Echo_vermessen] = new EchoShotItem(
                           EchoShot.EchoShotItems.Echo_vermessen, "1");
                    else
                        es[blockCnt].Items[(int)EchoShot.EchoShotItems.Echo_vermessen] = new EchoShotItem(
                           EchoShot.EchoShotItems.Echo_vermessen, "0");
                    // EchoLevelID
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.Echos_vermessen_id] = new EchoShotItem(
                        EchoShot.EchoShotItems.Echos_vermessen_id, addCurveData.LevelEchoId.ToString());
                    // Vessel Height
                    es[blockCnt].Items[(int)EchoShot.EchoShotItems.VesselHeight_MeasureEnd] = new EchoShotItem(
                            EchoShot.EchoShotItems.VesselHeight_MeasureEnd, addCurveData.VesselHeight.ToString());
                } // if (readData.AddCurveData != null)
                // Comparison data goes to the variables chosen by setupCurveNo; each is written
                // only when devData holds a variable of that name.
                if (storageSel == StorageSelection.comparisonCurve)
                {
                    if (devData.Variables[parNameCurve] != null)
                    {
                        string comparisonData = es[blockCnt].DateValue.ToString() + "#";
                        CurveDataP3 curveData = ((CurveDataP3)es[blockCnt].GetItemData((int)EchoShot.EchoShotItems.EchoCurveP3));
                        if (curveData != null)
                            comparisonData += curveData.Serialize();
                        comparisonData += "#";                        // "Underlying_Curvedata" - obsolete
                        comparisonData += "#";                        // "AddCurveData" - obsolete 
                        comparisonData += "#";
                        devData.Variables[parNameCurve].ValueStr = comparisonData;
                        devData.Variables[parNameCurve].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }
                    if (devData.Variables[parNameData] != null)
                    {
                        string comparisonEchoData = es[blockCnt].DateValue.ToString() + "#";
                        EchosDataP3 echo = ((EchosDataP3)es[blockCnt].GetItemData((int)EchoShot.EchoShotItems.EchosP3));
                        if (echo != null)
                            comparisonEchoData += echo.Serialize();
                        comparisonEchoData += "#";                // "Underlying_Echodata" - obsolete 
                        comparisonEchoData += "#";                // "AddEchoData" - obsolete 
                        devData.Variables[parNameData].ValueStr = comparisonEchoData;
                        devData.Variables[parNameData].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }
                    if (devData.Variables[parNameAddData] != null)
                    {
                        if (es[blockCnt].Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve] != null)
                        {
                            devData.Variables[parNameAddData].ValueStr =
                                es[blockCnt].Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve].SerializedData;
                            devData.Variables[parNameAddData].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                        }
                    }
                    // The P3Functions comparison-time name is written even for a setup-assistant
                    // curve; the per-curve time goes to parNameCurveTime, which GetVariable must
                    // find.
                    devData.GetVariable(this._echoStorageComparisonCurveTime).ValueStr = this.currentComparisonCurveDate.ToString();
                    devData.GetVariable(this._echoStorageComparisonCurveTime).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    devData.GetVariable(parNameCurveTime).ValueStr = this.currentComparisonCurveDate.ToString();
                    devData.GetVariable(parNameCurveTime).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                }
            } // for (int blockCnt = 0; blockCnt < setCnt; blockCnt++)

            if (this.storageSel == StorageSelection.comparisonCurve)
            {
                // SetEmptyCurve clears only the fixed Comparison variables and time names, also
                // when setupCurveNo selected SetupAssist variables.
                if (setCnt != 1)
                {   // if setCnt is 0 then ComparisonEchoCurve has to be empty
                    SetEmptyCurve();
                }
            }
            return (true);

        }//bool evalDataPuls4x() 

        /// <summary>
        /// Maps setupCurveNo to the curve variable: 0 keeps ComparisonEchoCurve, and n of 1 or more
        /// selects setup curve n - 1, so 1 gives SetupAssist_EchoCurve_0.
        /// </summary>
        private string getEchoCurveParName()
        {
            if (this.setupCurveNo == 0)
                return "ComparisonEchoCurve";
            else
            {
                int curveNo = this.setupCurveNo - 1;
                return "SetupAssist_EchoCurve_" + curveNo.ToString();
            }
        }
        /// <summary>
        /// Same numbering as getEchoCurveParName, for the echo list variable.
        /// </summary>
        private string getEchoDataParName()
        {
            if (this.setupCurveNo == 0)
                return "ComparisonEchoData";
            else
            {
                int curveNo = this.setupCurveNo - 1;
                return "SetupAssist_EchoData_" + curveNo.ToString();
            }
        }
        /// <summary>
        /// Same numbering as getEchoCurveParName, for the additional data variable.
        /// </summary>
        private string getEchoAddDataParName()
        {
            if (this.setupCurveNo == 0)
                return "ComparisonEchoCurveAddData";
            else
            {
                int curveNo = this.setupCurveNo - 1;
                return "SetupAssist_EchoCurveAddData_" + curveNo.ToString();
            }
        }
        /// <summary>
        /// Same numbering as getEchoCurveParName, for the time variable.
        /// </summary>
        private string getEchoCurveTimeParName()
        {
            if (this.setupCurveNo == 0)
                return "ComparisonEchoCurve_Time";
            else
            {
                int curveNo = this.setupCurveNo - 1;
                return "SetupAssist_EchoCurveTime_" + curveNo.ToString();
            }
        }
        /// <summary>
        /// Marks the comparison as loaded but empty: the three data variables get empty strings and
        /// both time variables 0, so UploadRequired then asks for an upload whenever the device
        /// counter is above 0. All five GetVariable calls assume the variables exist.
        /// </summary>
        private void SetEmptyCurve()
        {
            devData.GetVariable("ComparisonEchoCurve").ValueStr = "";
            devData.GetVariable("ComparisonEchoCurve").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            devData.GetVariable("ComparisonEchoData").ValueStr = "";
            devData.GetVariable("ComparisonEchoData").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            devData.GetVariable("ComparisonEchoCurveAddData").ValueStr = "";
            devData.GetVariable("ComparisonEchoCurveAddData").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            devData.GetVariable(this._echoStorageComparisonCurveTime).ValueStr = "0";
            devData.GetVariable(this._echoStorageComparisonCurveTime).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            devData.GetVariable("ComparisonEchoCurve_Time").ValueLong = 0;
            devData.GetVariable("ComparisonEchoCurve_Time").Status= InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }

        /// <summary>
        /// Reads currentComparisonCurveDate and the ActualTimeDifference variable directly instead
        /// of its parameters, adding the difference truncated to uint. The sum counts seconds after
        /// 1 January 1970 with unspecified kind; ToUniversalTime treats that as local time, so the
        /// value is shifted by the local UTC offset before becoming an OLE Automation date.
        /// </summary>
        private double GetOADateFromTotalSeconds(uint secondsSince, double actualTimeDifference)
        {
            uint totalSeconds = currentComparisonCurveDate + (uint)devData.GetVariable("ActualTimeDifference").ValueDbl;
            DateTime date = new DateTime(1970, 1, 1).AddSeconds(totalSeconds);

            return date.ToUniversalTime().ToOADate();
        }

        /// <summary>
        /// Reverses the conversion without any zone shift and truncates to whole seconds, so
        /// together with GetOADateFromTotalSeconds the result is timestamp plus time difference
        /// minus the local UTC offset.
        /// </summary>
        private uint GetTotalSecondsFromOADate(double oaDate)
        {
            return (uint)DateTime.FromOADate(oaDate).Subtract(new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
        }

        /// <summary>
        /// FW Kurve auf Geraet merken 
        /// </summary>
        /// <returns></returns>
        private bool storeCurveRequest()
        {
            // Sends the store-curve command with one selection byte, 1 for the history store and 0
            // for the comparison store, then polls until the device acknowledges it; the outcome
            // of the store is checked in waitStoreCurveRequest.
            if (!StateInitialized)
            {
                packetSize = (ushort)(commServer.MaxDataLenResp - 14);
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveStorageStoreCurve, this.context.DeviceTypeId));
                CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[1];        // Datenstruktur 

                if (this.storageSel == StorageSelection.storedCurves)
                {
                    data[0] = new CommPacket.VvoStructElement("selection", "UBYTE", 1); // Auswahlfeld auf Logbuch 
                }
                else
                {
                    data[0] = new CommPacket.VvoStructElement("selection", "UBYTE", 0); // Auswahlfeld auf EchoCurve Comparison Option A 
                }
                comm.SetDataStructG3(1, ref data);                      // Verpacken 
                this.StateInitialized = true;
                loop = true;
                // The first call only builds the packet; returning false with loop set makes doJob
                // call again at once, and that call polls.
                return (false);
            }
            // PollAsync
            if (comm.PollAsync() == true)
            {
                this.commStatus = comm.GetCommStatus();
                if (this.commStatus == 0)
                {
                    loop = true;
                    return (true);
                }
                else
                {
                    // setErrorStat moves state to doneError without setting loop, so doJob returns
                    // and its next call finishes the job.
                    setErrorStat();
                    return (false);
                }
            }
            return (false);                                   // noch nicht alle Informationen da--> warten 
        } // storeCurveRequest 

        /// <summary>
        /// Reads the store status of busy, type and error bytes. It succeeds when busy and error
        /// are both 0, fails when busy is 0 with an error, and while busy sends a new status
        /// request on the next doJob call.
        /// </summary>
        private bool waitStoreCurveRequest()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveStorageStoreCurveState, this.context.DeviceTypeId));
                this.StateInitialized = true;
                loop = true;
                return (false);
            }
            // PollAsync
            if (comm.PollAsync() == true)                           // Daten verfuegbar 
            {
                this.commStatus = comm.GetCommStatus();
                if (this.commStatus == 0)
                {
                    CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[3];        // Datenstruktur 

                    data[0] = new CommPacket.VvoStructElement("busy", "UBYTE");          // Feld in dem step angezeigt wird 
                    data[1] = new CommPacket.VvoStructElement("type", "UBYTE");
                    data[2] = new CommPacket.VvoStructElement("error", "UBYTE");
                    comm.GetDataStructG3(1, ref data, false);                // Daten holen 
                    if (data[0].GetDataByte == 0)                            // type 
                    {
                        if (data[2].GetDataByte == 0)
                        {
                            loop = true;
                            return (true);
                        }
                        else
                        {
                            setErrorStat();
                            return (false);
                        }
                    }
                    else
                    {
                        // Zeitverzoegerung 
                        StateInitialized = false;
                        // Clearing the flag without setting loop makes the next doJob call send a
                        // fresh status request rather than poll this one.
                        return (false);
                    }
                }
                else
                {
                    setErrorStat();
                    return (false);
                }
            }
            return (false);                                       // noch nicht alle Informationen da--> warten 
        } // waitStoreCurveRequest 

        /// <summary>
        /// eventueller Ruecksprung aus ReadDatalog,EventCurve-->Vergleichskurve 
        /// Kurve vom Geraet holen ( Historie, Comparison ) 
        /// </summary>
        /// <returns></returns>
        private bool loadCurveRequest()
        {
            // Sends the transmission configuration that starts a curve transfer on the device. The
            // history store gets a time window plus packet size, gui_Id and timeout; the
            // comparison store only packet size, gui_Id and timeout; a setup curve also its curve
            // number, under a fixed parameter index. Readiness is polled afterwards in
            // waitLoadCurveRequest.
            if (!StateInitialized)
            {
                // This local byte shadows the timeout field; it is the value 60 sent to the device
                // and does not restart the TimeoutCheck.
                byte timeout = 60;
                packetSize = (ushort)(commServer.MaxDataLenResp - 14);
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                CommPacket.VvoStructElement[] data;
                if( this.storageSel == StorageSelection.storedCurves )
                {
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveStorageRingBufferTransmissionConfiguration, this.context.DeviceTypeId));

                    data = new CommPacket.VvoStructElement[5];       // Datenstruktur 
                    data[0] = new CommPacket.VvoStructElement("StartTime_s", "ULONG", 0);
                    data[1] = new CommPacket.VvoStructElement("StopTime_s", "ULONG", 4294967294);
                    data[2] = new CommPacket.VvoStructElement("PacketSize", "UWORD", this.packetSize);
                    data[3] = new CommPacket.VvoStructElement("Gui_Id", "UWORD", this.gui_Id);
                    data[4] = new CommPacket.VvoStructElement("Timeout", "UBYTE", timeout);
                }
                else
                {
                    if (this.setupCurveNo == 0)
                    {
                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveStorageComparisonCurveTransmissionConfiguration, this.context.DeviceTypeId));

                        data = new CommPacket.VvoStructElement[3];       // Datenstruktur 
                        data[0] = new CommPacket.VvoStructElement("PacketSize", "UWORD", this.packetSize);
                        data[1] = new CommPacket.VvoStructElement("Gui_Id", "UWORD", this.gui_Id);
                        data[2] = new CommPacket.VvoStructElement("Timeout", "UBYTE", timeout);
                    }
                    else
                    {
                        comm.AddParameterG3(1, 1025);

                        data = new CommPacket.VvoStructElement[4];
                        // The setup curve number is sent as given, not reduced by one as in the
                        // variable names: 2 is sent as 2 while the variables use suffix 1.
                        data[0] = new CommPacket.VvoStructElement("SetupCurveType", "UBYTE", this.setupCurveNo.ToString());
                        data[1] = new CommPacket.VvoStructElement("PacketSize", "UWORD", this.packetSize);
                        data[2] = new CommPacket.VvoStructElement("Gui_Id", "UWORD", this.gui_Id);
                        data[3] = new CommPacket.VvoStructElement("Timeout", "UBYTE", timeout);
                    }
                }

                comm.SetDataStructG3(1, ref data);                       // Verpacken 
                this.StateInitialized = true;
                loop = true;
                return (false);
            }
            // PollAsync
            if (comm.PollAsync() == true)
            {
                this.commStatus = comm.GetCommStatus();
                if (this.commStatus == 0)
                {
                    loop = true;
                    return (true);
                }
                else
                {
                    setErrorStat();
                    return (false);
                }
            }
            return (false);                                   // noch nicht alle Informationen da--> warten 
        } // loadCurveRequest 

        /// <summary>
        /// FW Kurve auf Geraet bereit 
        /// </summary>
        /// <returns></returns>
        private bool waitLoadCurveRequest()
        {
            // Polls the transmission status. 0 (not started) sends a new query on the next doJob
            // call; 1 (busy) and any code above 2 continue to readPacketCount; 2 (completed) ends
            // a comparison load with empty comparison variables and a history load with an error.
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveStorageTransmissionStatus, this.context.DeviceTypeId));
                this.StateInitialized = true;
                loop = true;
                return (false);
            }
            // PollAsync
            if (comm.PollAsync() == true)                           // Daten verfuegbar 
            {
                this.commStatus = comm.GetCommStatus();
                if (this.commStatus == 0)
                {
                    CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[2];        // Datenstruktur 

                    data[0] = new CommPacket.VvoStructElement("GUI_Id", "UWORD");        // Verification Identification 
                    data[1] = new CommPacket.VvoStructElement("Status", "UBYTE");        // Betriebsstatus 
                    comm.GetDataStructG3(1, ref data, false);                // Daten holen 
                    switch (data[1].GetDataByte)
                    {
                        case 0:                                              // Nicht gestartet 
                            StateInitialized = false;
                            return (false);
                        case 1:                                              // beschaeftigt 
                            break;
                        case 2:                                              // Abgeschlossen ohne Fehler 
                            if (this.storageSel == StorageSelection.comparisonCurve)
                            {
                                SetEmptyCurve();
                                state = States.doneOK;
                            }
                            else
                                setErrorStat();
                            return (false);
                    }
                    loop = true;
                    return (true);
                }
                else
                {
                    setErrorStat();
                    return (false);
                }
            }
            return (false);                                       // noch nicht alle Informationen da--> warten 
        } // waitLoadCurveRequest 

        /// <summary>
        /// Anzahl der Datenpakete lesen 
        /// </summary>
        /// <returns></returns>
        private bool readPacketCount()
        {
            // Reads how many packets the device will send and restarts packet numbering at 0; a
            // count of 0 is accepted here and rejected in readData.
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacketCount, this.context.DeviceTypeId));
                this.StateInitialized = true;
                loop = true;
                return (false);
            }
            if (comm.PollAsync() == true)                       // Daten verfuegbar ERROR CODE 
            {                                                   // Abfragecode kann nur
                this.commStatus = comm.GetCommStatus();         // von dieserm function PollAsync
                if (this.commStatus == 0)                       // als erfolgreich zurueckgegeben werden,
                {                                               // wenn BUSY Bit gesetzt ist 
                    CommPacket.VvoStructElement[] reply = new CommPacket.VvoStructElement[1];        // Datenstruktur 

                    reply[0] = new CommPacket.VvoStructElement("PacketCount", "ULONG");
                    comm.GetDataStructG3(1, ref reply, false);                // Daten holen 
                    this.packetCount = reply[0].GetDataUInt32;
                    this.packetNo = 0;
                    loop = true;
                    return (true);
                }               // if (comStastus==0)
                else                                            // Problem bei PollsyncQuery Error Code <>0 
                {
                    setErrorStat();
                    return (false);
                }
            }               // if (comm.PollAsync()==true)
            return (false);                                   // noch nicht alle Informationen da--> warten 
        } // readPacketCount 

        /// <summary>
        /// Daten lesen  
        /// </summary>
        /// <returns></returns>
        private bool readData()
        {
            // Reads one packet per request. Each reply must carry the expected packet number; its
            // bytes are appended to curveData, and after the last packet state moves to
            // transmissionFinished. A wrong number goes through setPacketPointer to request
            // packetNo again, and an error status retries the same packet while waitForSensor
            // allows it and the timeout has not run out.
            if (!StateInitialized)
            {
                // A count of 0 means there is nothing to read, and the job ends through
                // setErrorStat.
                if( this.packetCount != 0 )
                {
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacket, this.context.DeviceTypeId));
                    this.StateInitialized = true;
                    loop = true;
                }
                else
                {	// Kurve nicht verfuegbar - einfach 
                    setErrorStat();
                }
                return( false );
            }

            // PollAsync
            if (comm.PollAsync() == true)                             // Daten verfuegbar 
            {
                // Progress within the data step is packetNo / (packetCount + 1), so packet 2 of 4
                // reports 0.4 and the step stays below 1 until the finish step.
                progress = progressData.GetProgressInfo((int)this.state, this.packetNo / (this.packetCount + 1.0), this.jobType);
                this.commStatus = comm.GetCommStatus();
                if (this.commStatus == 0)
                {
                    CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[2];              // Datenstruktur 
                    data[0] = new CommPacket.VvoStructElement("PacketNumber", "ULONG");
                    data[1] = new CommPacket.VvoStructElement("Data", "BYTEARRAY");
                    comm.GetDataStructG3(1, ref data, false);                      // Daten holen 
                    uint packetNumber = data[0].GetDataUInt32;
                    byte[] telData = data[1].Data as byte[];
                    // With packetCount 3, packets 0 and 1 advance packetNo to 1 and 2, and packet
                    // 2 satisfies packetNo + 1 >= packetCount and ends the transfer.
                    if (packetNumber == this.packetNo)                            // erwartetes Datenpaket 
                    {
                        for (int c = 0; c < telData.Length; c++)
                        {
                            curveData.Add(telData[c]);                            // Daten ablegen 
                        }
                        if (this.packetNo + 1 >= this.packetCount)               // alle Daten gelesen 
                        {
                            state = States.transmissionFinished;                // Fertig ,oder weiterleiten (Logbuch / Vergleichskurve ) 
                            loop = true;
                            return (true);
                        }
                        else
                        {
                            this.packetNo++;                                     // jetzt steht nächstes Datenpaket an 
                            state = States.readData;
                            this.StateInitialized = false;
                        }
                    }
                    else
                    {
                        // retryCount is not reset after a good packet, so the fourth mismatch in
                        // the whole transfer ends the job.
                        this.retryCount++;
                        if (this.retryCount > 3)
                        {
                            setErrorStat();
                            return (false);
                        }
                        state = States.setPacketPointer;
                        this.StateInitialized = false;
                    }
                    // Each processed reply restarts the 60 timeout and sets loop, so the next
                    // request is sent within the same doJob call.
                    this.timeout = new TimeoutCheck(60);
                    loop = true;
                    return (false);
                }
                else                                                            // Fehlercode <>0 ,wartezeit überschritten oder Fehler im Frame ->  
                {
                    // An error status is retried while waitForSensor(comm, 1) returns true and the
                    // timeout started at the last good reply has not expired; otherwise the job
                    // ends in error.
                    if (this.waitForSensor(comm, 1) == true && !this.timeout.TimeOver)   // CRC-fehler oder response timeout 
                    {
                        this.StateInitialized = false;                           // StateInitialized auf false setzen-->
                        //  gleicher Step an dieser Stelle wird durchlaufen--> IS charakteristisch 
                    }
                    else
                    {
                        setErrorStat();
                    }
                    return (false);
                }
            }
            return (false);                                   // noch nicht alle Informationen da--> warten 
        } // readData 

        /// <summary>
        /// :method 
        /// </summary>
        /// <returns></returns>
        private bool setPacketPointer()
        {
            // Tells the device, under this job's gui_Id, which packet to send next; once the reply
            // completes, reading resumes at packetNo whatever status the reply carries.
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacketPointer, this.context.DeviceTypeId));
                CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[2];        // Datenstruktur 

                data[0] = new CommPacket.VvoStructElement("Gui_Id", "UWORD", gui_Id);
                data[1] = new CommPacket.VvoStructElement("packetNo", "ULONG", this.packetNo);
                comm.SetDataStructG3(1, ref data);                       // Verpacken 
                this.StateInitialized = true;
                loop = true;
                return (false);
            }
            // PollAsync
            if (comm.PollAsync() == true)                           // Daten verfuegbar 
            {
                state = States.readData;
                this.StateInitialized = false;
                loop = true;
                return (true);
            }
            return (false);                                   // noch nicht alle Informationen da--> warten 
        } // setPacketPointer 
        /// <summary>
        /// :method 
        /// </summary>
        /// <returns></returns>
        private bool transmissionFinished()
        {
            // Sends the finish-transmission command for gui_Id; completion alone counts as success
            // and its status is not read. It runs after the last packet and, from terminate, when
            // a comparison load is cancelled.
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveStorageFinishTransmission, this.context.DeviceTypeId));
                CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[1];        // Datenstruktur 

                data[0] = new CommPacket.VvoStructElement("Gui_Id", "UWORD", gui_Id);
                comm.SetDataStructG3(1, ref data);                       // Verpacken 
                this.StateInitialized = true;
                loop = true;
                return (false);
            }
            // PollAsync
            if (comm.PollAsync() == true)                           // Daten verfuegbar 
            {
                loop = true;
                return (true);
            }
            return (false);                                   // noch nicht alle Informationen da--> warten 
        } // transmissionFinished 
        /// <summary>
        /// Kurve aufzeichnen 
        /// </summary>
        /// <returns></returns>
        private bool startStopRecording()
        {
            // Stop sends a single enable byte of 0. Start sends three parameters in one packet, in
            // this order: the extended trigger configuration, the base recording configuration and
            // an enable byte of 1, with values taken from attributes of EchoCurveStorage/Download
            // whose names come from P3Functions.
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download); 
                if (actionSel == ActionSelection.stopRecording)
                {
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveStorageEnableRecording, this.context.DeviceTypeId));
                    // StopRecording = 0
                    CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[1];        // Datenstruktur 
                    data[0] = new CommPacket.VvoStructElement("enable", "UBYTE", 0);
                    comm.SetDataStructG3(1, ref data);                       // Verpacken 
                }
                else
                {
                    // When starting, the request XML must have EchoCurveStorage as root with a
                    // Download child; otherwise specificData is null and the GetAttribute calls
                    // below throw NullReferenceException.
                    XmlElement specificData = (XmlElement) dom.SelectSingleNode("EchoCurveStorage/Download");
                    P3Functions f = (P3Functions)DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                    string parNameRecordmode = f.GetParNameEchoStorageRecordMode();
                    string parNameSampleTimes = f.GetParNameEchoStorageSampleTimes();
                    string parNameEventTrigger = f.GetParNameEchoStorageEventTrigger();
                    string paraNameStopMemoryFull = f.GetParNameEchoStorageStopMemoryFull() ;
                    string parNameTriggeredValue = f.GetParNameEchoStorageTriggeredValue();
                    string parNameValueDiff = f.GetParNameEchoStorageValueDifference();

                    string parNameStartTrigger = f.GetParNameEchoStorageStartTrigger();
                    string parNameStopTrigger = f.GetParNameEchoStorageStopTrigger();
                    string parNameStartTriggerCondition = f.GetParNameEchoStorageStartTriggerCondition();
                    string parNameStopTriggerCondition = f.GetParNameEchoStorageStopTriggerCondition();
                    string parNameStartTriggerValue = f.GetParNameEchoStorageStartTriggerValue();
                    string parNameStopTriggerValue = f.GetParNameEchoStorageStopTriggerValue(); 
 

                    // einstellungen
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveStorageExtendedRecordingConfiguration, this.context.DeviceTypeId));
                    CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[6];        // Datenstruktur 
                    data[0] = new CommPacket.VvoStructElement("StartTrigger", "UBYTE", specificData.GetAttribute(parNameStartTrigger));
                    data[1] = new CommPacket.VvoStructElement("StopTrigger", "UBYTE", specificData.GetAttribute(parNameStopTrigger));
                    data[2] = new CommPacket.VvoStructElement("StartTriggerCondition", "UBYTE", specificData.GetAttribute(parNameStartTriggerCondition));
                    data[3] = new CommPacket.VvoStructElement("StopTriggerCondition", "UBYTE", specificData.GetAttribute(parNameStopTriggerCondition));
                    data[4] = new CommPacket.VvoStructElement("StartTriggerValue", "FLOAT", specificData.GetAttribute(parNameStartTriggerValue));
                    data[5] = new CommPacket.VvoStructElement("StopTriggerValue", "FLOAT", specificData.GetAttribute(parNameStopTriggerValue));
                    comm.SetDataStructG3(1, ref data); 

                    // Slots 1, 2 and 3 of the same packet; each SetDataStructG3 call uses the slot
                    // number given to its AddParameterG3.
                    comm.AddParameterG3(2, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveStorageBaseRecordingConfiguration, this.context.DeviceTypeId));
                    data = new CommPacket.VvoStructElement[6];        // Datenstruktur 
                    data[0] = new CommPacket.VvoStructElement("RecordMode", "UBYTE", specificData.GetAttribute(parNameRecordmode));
                    data[1] = new CommPacket.VvoStructElement("SampleTime_s", "ULONG", specificData.GetAttribute(parNameSampleTimes));
                    data[2] = new CommPacket.VvoStructElement("TriggeredValue", "UBYTE", specificData.GetAttribute(parNameTriggeredValue));
                    data[3] = new CommPacket.VvoStructElement("ValueDifference", "FLOAT", specificData.GetAttribute(parNameValueDiff));
                    data[4] = new CommPacket.VvoStructElement("EventTrigger", "UBYTE", specificData.GetAttribute(parNameEventTrigger));
                    data[5] = new CommPacket.VvoStructElement("StopMemoryFull", "UBYTE", specificData.GetAttribute(paraNameStopMemoryFull));
                    comm.SetDataStructG3(2, ref data);                       // Verpacken 

                    // starte
                    comm.AddParameterG3(3, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveStorageEnableRecording, this.context.DeviceTypeId));
                    // StartRecording = 1
                    data = new CommPacket.VvoStructElement[1];        // Datenstruktur 
                    data[0] = new CommPacket.VvoStructElement("enable", "UBYTE", 1);
                    comm.SetDataStructG3(3, ref data);                       // Verpacken 
                }
                this.StateInitialized = true;
                loop = true;
                return (false);
            }
            // PollAsync
            if (comm.PollAsync() == true)
            {
                this.commStatus = comm.GetCommStatus();
                if (this.commStatus == 0)
                {
                    loop = true;
                    return (true);
                }
                else
                {
                    setErrorStat();
                    return (false);
                }
            }               // if (comm.PollAsync()==true)
            return (false);                                   // noch nicht alle Informationen da--> warten 
        } // startStopRecording 

        /// <summary>
        /// Marks the job failed, with the dictionary text for key 3417 as lastError. loop is not
        /// set, so the current doJob call returns and the doneError state sets Success and jobDone
        /// on the next call; commStatus keeps the status of the last reply.
        /// </summary>
        private void setErrorStat()
        {
            state = States.doneError;
            this.lastError = dictionary.Text("3417");
        } // setErrorStat
    } // class
} // namespace 
