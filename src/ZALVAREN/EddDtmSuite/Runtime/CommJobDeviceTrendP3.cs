/*
 * Runs one device trend job against a P3 device as a state machine that doJob advances a little on
 * each call. Depending on the action in the request XML, the job does one of three things: it
 * writes new trend settings and enables recording, it disables recording, or it downloads the
 * recorded curve packet by packet and writes it to a trend file in the temp folder. Each step
 * method first builds a CommPacket and sets StateInitialized, then on later passes polls that same
 * packet and reports true once the exchange has completed, in most steps only with status 0. The
 * shared fields comm, StateInitialized, loop, packetNo and curveData carry data between steps, so
 * the steps only work in the order the state machine drives them. After the job ends,
 * GetSpecificData, GetVariables, GetSynchronizeData and VariablesChanged expose its result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Carries a single trend job from its request XML to a result, using commServer, progressData,
    /// dictionary, releaseRequest and the jobDone, Success and lastError fields from the CommJob
    /// base.
    /// </summary>
    public class CommJobDeviceTrendP3 : CommJob
    {
        /// <summary>
        /// Steps of the job. The numeric values also serve as progress step keys: AddStep registers
        /// 1, 2, 3 and 7, and GetProgressInfo is passed (int)state, so reordering members changes
        /// which step a progress report belongs to.
        /// </summary>
        enum States
        {
            notStarted,
            dnTrendStart,
            dnTrendStop,
            requestTrend,
            waitRequestTrend,
            setPacketPointer,
            packetCount,
            readCurveData,
            transmissionFinished,
            reload,
            waitingLoadChangeCounters,
            terminate,
            waitTerminate,
            doneOk,
            doneError
        };

        /// <summary>
        /// Current step. doJob switches on it each pass, and step methods also set it directly, for
        /// example ReadCurveData moving to setPacketPointer or transmissionFinished.
        /// </summary>
        States state;
        /// <summary>
        /// The one packet in flight. Each step replaces it when it builds a new request, and
        /// Release releases only this latest one.
        /// </summary>
        CommPacket comm;
        JobRequestData initData;
        DtmContext context;
        Parameters parList;
        Transactions transactionsList;
        InstanceVariables devData;
        /// <summary>
        /// Status of the last completed exchange; 0 means success, and GetSpecificData reports it
        /// on failure.
        /// </summary>
        int commStatus;
        /// <summary>
        /// False means the next call of the current step method builds and sends its packet; true
        /// means it polls that packet. Every state change resets it so the new step starts by
        /// sending.
        /// </summary>
        bool StateInitialized = false;
        /// <summary>
        /// Action read from the request XML: 0 stops, 1 starts, and any other value, including the
        /// initial -1 when no enabled entry has a STATUS element, reads trend data. GetSpecificData
        /// also branches on it.
        /// </summary>
        int dnAction = -1;
        /// <summary>
        /// Raw bytes of all accepted packets in packet order, evaluated only after the last one has
        /// arrived.
        /// </summary>
        List<byte> curveData;
        /// <summary>
        /// Device identity for the trend file, filled when the job starts.
        /// </summary>
        TrendSensorInfo trendSensorInfo;
        /// <summary>
        /// Trend settings written with the curve; rebuilt in TransmissionFinished.
        /// </summary>
        DeviceTrendInfo deviceTrendInfo;

        ZalvarenSubDeviceId subDeviceId;
        DateTime baseTime;
        XmlDocument xmlDoc;
        /// <summary>
        /// Number of packets the device reports. packetNo is the index of the next packet expected;
        /// it starts at 0, so the last packet is packetCount - 1.
        /// </summary>
        uint packetCount = 0;
        uint packetNo = 0;
        /// <summary>
        /// Set only after a successful start has copied the Download attributes into devData.
        /// </summary>
        bool variablesChanged;
        /// <summary>
        /// Random session number sent with the curve request, the packet pointer and the finish
        /// command.
        /// </summary>
        ushort gui_Id;
        /// <summary>
        /// Requested data size per packet, computed in RequestTrend.
        /// </summary>
        ushort packetSize;
        /// <summary>
        /// Set by a step to run the switch again within the same doJob call. If left false, doJob
        /// returns and the step resumes on the next call.
        /// </summary>
        bool loop = false;
        /// <summary>
        /// Counts packet number mismatches for the current packet; it is reset only when a packet
        /// is accepted.
        /// </summary>
        int retryCount;
        /// <summary>
        /// Start value from the trend status read in ReadPacketCount; TransmissionFinished adds it
        /// as seconds since 1970.
        /// </summary>
        uint trendStartTime;
        /// <summary>
        /// RecordedValues member of the base record settings, as read in ReadPacketCount.
        /// </summary>
        uint recordedValuesSel;
        /// <summary>
        /// Restarted after the packet count read and after every successful packet read.
        /// ReadCurveData retries failed reads only until it runs out.
        /// </summary>
        TimeoutCheck timeout;

        /// <summary>
        /// Parameter indices of the trend structures, resolved per device type in the constructor
        /// and passed to AddParameterG3.
        /// </summary>
        class Vvo3IndexNo
        {
            public int TrendBaseRecordSettings;
            public int TrendExtendedRecordSettings;
            public int TrendActivation;
            public int TrendStatus;
            public int TrendCurveRequestStartStopTime;
            public int TrendCurvePacketPointer;
            public int TrendCurveStatus;
            public int TrendCurvePacketCount;
            public int TrendCurveTransmissionFinished;
            public int TrendCurvePacketRead;
        };
        Vvo3IndexNo Vvo3Index;

        /// <summary>
        /// Created in the reload state after a successful start and driven by
        /// waitingLoadChangeCounters until it reports done.
        /// </summary>
        protected SpecialCommFunctionChangeCounterP3 changeCounterLoader;

        /// <summary>
        /// Attribute and variable names of the trend settings. The constructor replaces all of them
        /// with names from P3Functions, except _triggerUnit, which it sets to the same literal.
        /// </summary>
        string _sampleTime = "Trend_SampleTime_ms";
        string _valueDifference = "Trend_ValueDifference";
        string _recordMode = "Trend_RecordMode";
        string _triggeredValue = "Trend_TriggeredValue";
        string _startTriggerValue = "Trend_StartTriggerValue";
        string _stopTriggerValue = "Trend_StopTriggerValue";
        string _startTriggerCondition = "Trend_StartTriggerCondition";
        string _stopTriggerCondition = "Trend_StopTriggerCondition";
        string _stopMemoryFull = "Trend_StopMemoryFull";
        string _stopTrigger = "Trend_StopTrigger";
        string _startTrigger = "Trend_StartTrigger";
        string _triggerUnit = "TrendTriggerUnit";
        string _recordedValues = "Trend_RecordedValues";

        /// <summary>
        /// Stores the shared device objects, picks a random gui_Id, and resolves the Vvo3 indices
        /// and parameter names for the device type in context. No device traffic happens until
        /// doJob runs.
        /// </summary>
        public CommJobDeviceTrendP3(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, DtmContext context, Parameters parList, Transactions transactionsList, Text.TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            this.initData = initData;
            this.context = context;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.JobType = JobTypes.deviceTrend;

            this.deviceTrendInfo = new DeviceTrendInfo();
            this.trendSensorInfo = new TrendSensorInfo();
            baseTime = new DateTime(1970, 1, 1);

            variablesChanged = false;
            xmlDoc = null;
            // Random.Next excludes its upper bound, so gui_Id lies in 1..65534 and is never 0.
            gui_Id = (ushort)new Random().Next(1, 65535);
            retryCount = 0;

            curveData = new List<byte>();
            loop = false;
            timeout = new TimeoutCheck(60);
            Vvo3Index = new Vvo3IndexNo();

            // Each index depends on context.DeviceTypeId, so the same structure can sit at
            // different indices on different device types.
            Vvo3Index.TrendActivation           = Runtime.DtmLibrary.P3Functions.Vvo3IndexNo(Runtime.DtmLibrary.P3Functions.Vvo3Struct.TrendActivation, context.DeviceTypeId);
            Vvo3Index.TrendBaseRecordSettings   = Runtime.DtmLibrary.P3Functions.Vvo3IndexNo(Runtime.DtmLibrary.P3Functions.Vvo3Struct.TrendBaseRecordSettings, context.DeviceTypeId);
            Vvo3Index.TrendCurvePacketCount     = Runtime.DtmLibrary.P3Functions.Vvo3IndexNo(Runtime.DtmLibrary.P3Functions.Vvo3Struct.TrendCurvePacketCount, context.DeviceTypeId);
            Vvo3Index.TrendCurvePacketPointer   = Runtime.DtmLibrary.P3Functions.Vvo3IndexNo(Runtime.DtmLibrary.P3Functions.Vvo3Struct.TrendCurvePacketPointer, context.DeviceTypeId);
            Vvo3Index.TrendCurvePacketRead      = Runtime.DtmLibrary.P3Functions.Vvo3IndexNo(Runtime.DtmLibrary.P3Functions.Vvo3Struct.TrendCurvePacketRead, context.DeviceTypeId);
            Vvo3Index.TrendCurveRequestStartStopTime = Runtime.DtmLibrary.P3Functions.Vvo3IndexNo(Runtime.DtmLibrary.P3Functions.Vvo3Struct.TrendCurveRequestStartStopTime, context.DeviceTypeId);
            Vvo3Index.TrendCurveStatus          = Runtime.DtmLibrary.P3Functions.Vvo3IndexNo(Runtime.DtmLibrary.P3Functions.Vvo3Struct.TrendCurveStatus, context.DeviceTypeId);
            Vvo3Index.TrendCurveTransmissionFinished = Runtime.DtmLibrary.P3Functions.Vvo3IndexNo(Runtime.DtmLibrary.P3Functions.Vvo3Struct.TrendCurveTransmissionFinished, context.DeviceTypeId);
            Vvo3Index.TrendExtendedRecordSettings = Runtime.DtmLibrary.P3Functions.Vvo3IndexNo(Runtime.DtmLibrary.P3Functions.Vvo3Struct.TrendExtendedRecordSettings, context.DeviceTypeId);
            Vvo3Index.TrendStatus               = Runtime.DtmLibrary.P3Functions.Vvo3IndexNo(Runtime.DtmLibrary.P3Functions.Vvo3Struct.TrendStatus, context.DeviceTypeId);

            // The functions object for the device's namespace supplies the names under which the
            // settings appear both as Download attributes and as devData variables.
            P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            _sampleTime = functions.GetParNameTrendSampleTimeMs();
            _valueDifference = functions.GetParNameTrendValueDifference();
            _recordMode = functions.GetParNameTrendRecordMode();
            _triggeredValue = functions.GetParNameTrendTriggeredValue();
            _startTriggerValue = functions.GetParNameTrendStartTriggerValue();
            _stopTriggerValue = functions.GetParNameTrendStopTriggerValue();
            _startTriggerCondition = functions.GetParNameTrendStartTriggerCondition();
            _stopTriggerCondition = functions.GetParNameTrendStopTriggerCondition();
            _stopMemoryFull = functions.GetParNameTrendStopMemoryFull();
            _stopTrigger = functions.GetParNameTrendStopTrigger();
            _startTrigger = functions.GetParNameTrendStartTrigger();
            _triggerUnit = "TrendTriggerUnit";
            _recordedValues = functions.GetParNameTrendRecordedValues();
        }

        /// <summary>
        /// Advances the job. Each pass of the do-while runs one case, and the loop repeats only
        /// while a case sets loop, so a call returns as soon as a step has to wait on the device.
        /// </summary>
        protected override void doJob()
        {
            // A cancel before the job starts or after it has finished ends it at once. During the
            // curve read it jumps to terminate so the device is told the transmission is over.
            // Other states, such as the settings download or the change counter reload, run to
            // their end.
            if (releaseRequest)
            {
                if (state == States.notStarted || state == States.doneOk || state == States.doneError)
                {
                    state = States.doneError;
                    lastError = "Canceled";
                    Success = false;
                    jobDone = true;
                    return;
                }

                if (state == States.packetCount || state == States.readCurveData || 
                    state == States.requestTrend || state == States.setPacketPointer || state == States.waitRequestTrend)
                {
                    state = States.terminate;
                }
            }

            do
            {
                loop = false;
                switch (state)
                {
                    case States.notStarted:

                        progressData.StartPerc = 0;
                        progressData.EndPerc = 100;
                        subDeviceId = new ZalvarenSubDeviceId(devData.Variables["SubDeviceType"].ValueStr);

                        Success = true;

                        // Sensor identity is copied now so it is ready for the trend file written
                        // at the end.
                        SetTrendSensorInfo();

                        if (initData.SpecificData != null)
                        {
                            xmlDoc = new XmlDocument();
                            xmlDoc.LoadXml(initData.SpecificData);
                            // Every child of TBAction is checked, and when several enabled
                            // children carry a STATUS element, the last one decides dnAction.
                            // int.Parse throws if valueStr is not an integer.
                            XmlNodeList commandList = xmlDoc.SelectNodes("TBAction/*");

                            foreach (XmlElement cNode in commandList)
                            {
                                if (cNode.GetAttribute("enabled") == "1")
                                {
                                    XmlElement status = (XmlElement)cNode.SelectSingleNode("STATUS");
                                    if (status != null)
                                        dnAction = int.Parse(status.GetAttribute("valueStr"));
                                }
                            }

                            // The AddStep keys 2, 1, 3 and 7 equal the values of dnTrendStop,
                            // dnTrendStart, requestTrend and readCurveData, the states that later
                            // report progress for those steps.
                            switch (dnAction)
                            {
                                case 0: // Stop trend
                                    progressData.AddStep(2, 100, dictionary.Text("axel_sId_129"));
                                    state = States.dnTrendStop;
                                    break;
                                case 1: // Start trend
                                    progressData.AddStep(1, 50, dictionary.Text("axel_sId_130"));
                                    state = States.dnTrendStart;
                                    break;
                                default: // Read trend data
                                    progressData.AddStep(3, 2, dictionary.Text("axel_sId_128"));
                                    progressData.AddStep(7, 88, dictionary.Text("axel_sId_127"));
                                    state = States.requestTrend;
                                    break;
                            }
                        }
                        else
                        {
                            // Without specific data the job ends successfully without talking to
                            // the device.
                            state = States.doneOk;
                        }
                        StateInitialized = false;
                        // Called after the switch above, so (int)state is already the chosen first
                        // step.
                        progress = progressData.GetProgressInfo((int)state, 0.1, jobType);
                        loop = true;
                        break;
                    case States.dnTrendStart:
                        // After a successful start, the device's change counters are read again
                        // before the job ends.
                        if (DnTrendStart())
                        {
                            progress = progressData.GetProgressInfo((int)state, 1, jobType);
                            state = States.reload;
                            StateInitialized = false;
                        }
                        break;
                    case States.dnTrendStop:
                        // A stop changes only the activation flag, so the job ends right after it.
                        if (DnTrendStop())
                        {
                            progress = progressData.GetProgressInfo((int)state, 1, jobType);

                            state = States.doneOk;
                            StateInitialized = false;
                        }
                        break;
                    case States.requestTrend:
                        // The read path runs requestTrend, waitRequestTrend, packetCount,
                        // readCurveData (with setPacketPointer on mismatches) and
                        // transmissionFinished.
                        if (RequestTrend())
                        {
                            progress = progressData.GetProgressInfo((int)state, 0.2, jobType);
                            state = States.waitRequestTrend;
                            StateInitialized = false;
                        }
                        break;
                    case States.waitRequestTrend:
                        if (WaitRequestTrend())
                        {
                            progress = progressData.GetProgressInfo((int)state, 0.7, jobType);
                            state = States.packetCount;
                            StateInitialized = false;
                        }
                        break;
                    case States.packetCount:
                        if (ReadPacketCount())
                        {
                            progress = progressData.GetProgressInfo((int)state, 0.9, jobType);
                            state = States.readCurveData;
                            StateInitialized = false;
                        }
                        break;
                    case States.setPacketPointer:
                        if (SetPacketPointer())
                        {
                            state = States.readCurveData;
                            StateInitialized = false;
                        }
                        break;
                    case States.readCurveData:
                        if (ReadCurveData())
                        {
                            // ReadCurveData picks the next state itself. This reset matters when
                            // it moves to transmissionFinished: that branch leaves
                            // StateInitialized true, and TransmissionFinished would otherwise poll
                            // the old packet instead of sending its own.
                            StateInitialized = false;
                        }
                        break;
                    case States.transmissionFinished:
                        // Reported on every pass through this state, including passes that only
                        // poll.
                        progress = progressData.GetProgressInfo((int)state, 0.7, jobType);
                        if (TransmissionFinished())
                        {
                            state = States.doneOk;
                            StateInitialized = false;
                        }
                        break;
                    case States.reload:

                        // This case does not set loop, so the loader is first driven on the next
                        // doJob call.
                        changeCounterLoader = new SpecialCommFunctionChangeCounterP3(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList); // GetChangeCounters
                        state = States.waitingLoadChangeCounters;
                        break;

                    case States.waitingLoadChangeCounters:

                        // DoJob is called once per pass until the loader reports done. Its failure
                        // becomes lastError as E, its status, a newline and its message; for
                        // example, status 5 gives a text starting with E5.
                        changeCounterLoader.DoJob();
                        if (changeCounterLoader.CommFunctionState == JobStates.done)
                        {
                            P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                            if (changeCounterLoader.Success)
                            {
                                changeCounterLoader.SetChangeCounters(devData);
                                state = States.doneOk;
                            }
                            else
                            {
                                lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.terminate:

                        // Cancel path: tells the device the transmission is finished for this
                        // gui_Id. This case does not set loop, so polling starts on the next call.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameterG3(1, Vvo3Index.TrendCurveTransmissionFinished);
                        CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[] {
                        new CommPacket.VvoStructElement("Gui_Id", "UWORD", gui_Id),
                    };
                        comm.SetDataStructG3(1, ref data);

                        state = States.waitTerminate;
                        break;

                    case States.waitTerminate:

                        // Once the packet completes, whatever its status, the job ends as
                        // canceled.
                        if (comm.PollAsync())
                        {
                            state = States.doneError;
                            lastError = "Canceled";
                            Success = false;
                            jobDone = true;
                            return;
                        }
                        break;

                    // End states set jobDone and leave loop false, so doJob returns; later calls
                    // run the same case again.
                    case States.doneError:
                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = false;
                        jobDone = true;
                        break;

                    case States.doneOk:
                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = true;
                        jobDone = true;
                        break;
                }
            } while (loop);
        }

        /// <summary>
        /// Writes the base record settings, the extended record settings and Enable=1 in one
        /// download packet, with values taken from the attributes of TB_000/Download, then mirrors
        /// those attributes into devData.
        /// </summary>
        bool DnTrendStart()
        {
            // First pass: build and send, then set loop so doJob polls right away in the same
            // call.
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                XmlElement xmlData = (XmlElement)xmlDoc.DocumentElement.SelectSingleNode("TB_000/Download");

                comm.AddParameterG3(1, Vvo3Index.TrendBaseRecordSettings);
                CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[] {
                new CommPacket.VvoStructElement("SampleTime_ms", "ULONG",           xmlData.GetAttribute(_sampleTime)),
                new CommPacket.VvoStructElement("ValueDifference", "FLOAT",         xmlData.GetAttribute(_valueDifference)),
                new CommPacket.VvoStructElement("RecordMode", "UBYTE",              xmlData.GetAttribute(_recordMode)),
                new CommPacket.VvoStructElement("Stop", "UBYTE",                    xmlData.GetAttribute(_stopMemoryFull)),
                new CommPacket.VvoStructElement("RecordedValues", "ULONG",          xmlData.GetAttribute(_recordedValues)),
                new CommPacket.VvoStructElement("TriggeredValue", "UBYTE",          xmlData.GetAttribute(_triggeredValue)),
			    };
                comm.SetDataStructG3(1, ref data);

                comm.AddParameterG3(2, Vvo3Index.TrendExtendedRecordSettings);
                data = new CommPacket.VvoStructElement[] {
                new CommPacket.VvoStructElement("StartTrigger", "UBYTE",            xmlData.GetAttribute(_startTrigger)),
                new CommPacket.VvoStructElement("StopTrigger", "UBYTE",             xmlData.GetAttribute(_stopTrigger)),
                new CommPacket.VvoStructElement("StartTriggerCondition", "UBYTE",   xmlData.GetAttribute(_startTriggerCondition)),
                new CommPacket.VvoStructElement("StopTriggerCondition", "UBYTE",    xmlData.GetAttribute(_stopTriggerCondition)),
                new CommPacket.VvoStructElement("StartTriggerValue", "FLOAT",       xmlData.GetAttribute(_startTriggerValue)),
                new CommPacket.VvoStructElement("StopTriggerValue", "FLOAT",        xmlData.GetAttribute(_stopTriggerValue)),
			    };
                comm.SetDataStructG3(2, ref data);

                // The three structures share one packet, numbered 1 to 3, so the settings and the
                // activation go out in a single exchange.
                comm.AddParameterG3(3, Vvo3Index.TrendActivation);
                data = new CommPacket.VvoStructElement[] {
                new CommPacket.VvoStructElement("Enable", "UBYTE",                  "1"),
                };
                comm.SetDataStructG3(3, ref data);

                StateInitialized = true;
                loop = true;
                return false;
            }

            // Later passes poll. While PollAsync returns false nothing changes and doJob returns,
            // so the same packet is polled again on the next call.
            if (comm.PollAsync())
            {
                commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {
                    XmlElement node = (XmlElement)xmlDoc.DocumentElement.SelectSingleNode("TB_000/Download");
                    // Every attribute whose name matches a devData variable is copied and marked
                    // validModified; attributes without a matching variable are ignored.
                    foreach (XmlAttribute item in node.Attributes)
                    {
                        InstanceVariable iv = devData.GetVariable(item.Name);
                        if (iv != null)
                        {
                            iv.ValueStr = item.Value;
                            iv.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                        }
                    }
                    variablesChanged = true;
                    loop = true;
                    P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // synchronizeData holds clones of the thirteen trend setting variables, taken
                    // after the copy above, and is returned by GetSynchronizeData.
                    synchronizeData = new InstanceVariables(true);
                    synchronizeData.Variables.Add(devData.GetVariable(functions.GetParNameTrendRecordedValues()).Clone());
                    synchronizeData.Variables.Add(devData.GetVariable(functions.GetParNameTrendRecordMode()).Clone());
                    synchronizeData.Variables.Add(devData.GetVariable(functions.GetParNameTrendSampleTimeMs()).Clone());
                    synchronizeData.Variables.Add(devData.GetVariable(functions.GetParNameTrendTriggeredValue()).Clone());
                    synchronizeData.Variables.Add(devData.GetVariable(functions.GetParNameTrendValueDifference()).Clone());
                    synchronizeData.Variables.Add(devData.GetVariable(functions.GetParNameTrendStartTrigger()).Clone());
                    synchronizeData.Variables.Add(devData.GetVariable(functions.GetParNameTrendStartTriggerCondition()).Clone());
                    synchronizeData.Variables.Add(devData.GetVariable(functions.GetParNameTrendStartTriggerValue()).Clone());
                    synchronizeData.Variables.Add(devData.GetVariable(functions.GetParNameTrendStopTrigger()).Clone());
                    synchronizeData.Variables.Add(devData.GetVariable(functions.GetParNameTrendStopTriggerCondition()).Clone());
                    synchronizeData.Variables.Add(devData.GetVariable(functions.GetParNameTrendStopTriggerValue()).Clone());
                    synchronizeData.Variables.Add(devData.GetVariable("TrendTriggerUnit").Clone());
                    synchronizeData.Variables.Add(devData.GetVariable(functions.GetParNameTrendStopMemoryFull()).Clone());

                    return true;
                }
                else
                {
                    // On a non-zero status SetErrorStat moves to doneError, and returning false
                    // keeps doJob from overriding that state.
                    SetErrorStat();
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Sends Enable=0 to the trend activation structure and succeeds when the device answers
        /// with status 0. The settings in devData are left unchanged.
        /// </summary>
        bool DnTrendStop()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                comm.AddParameterG3(1, Vvo3Index.TrendActivation);
                CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[] {
                    new CommPacket.VvoStructElement("Enable", "UBYTE",                 "0"),
                };
                comm.SetDataStructG3(1, ref data);

                StateInitialized = true;
                loop = true;
                return false;
            }

            if (comm.PollAsync())
            {
                commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {
                    loop = true;
                    return true;
                }
                else
                {
                    SetErrorStat();
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Asks the device to prepare the curve between the STARTTIME and ENDTIME values of the
        /// request, sent as ULONG seconds, in packets of packetSize bytes.
        /// </summary>
        bool RequestTrend()
        {
            if (!StateInitialized)
            {
                // This local byte fills the Timeout member of the request, and it hides the
                // timeout field of the class within this method.
                byte timeout = 60;
                // The packet size is MaxDataLenResp minus 14, computed as int and then cast to
                // ushort; for example, 256 gives 242.
                packetSize = (ushort)(commServer.MaxDataLenResp - 14);

                XmlElement startTime = (XmlElement)xmlDoc.DocumentElement.SelectSingleNode("TB_000/STARTTIME");
                XmlElement endTime = (XmlElement)xmlDoc.DocumentElement.SelectSingleNode("TB_000/ENDTIME");

                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                comm.AddParameterG3(1, Vvo3Index.TrendCurveRequestStartStopTime);
                CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[] {
                    new CommPacket.VvoStructElement("StartTime_s", "ULONG",       startTime.GetAttribute("valueStr")),
                    new CommPacket.VvoStructElement("StopTime_s", "ULONG",        endTime.GetAttribute("valueStr")),
                    new CommPacket.VvoStructElement("PacketSize", "UWORD",        packetSize),
                    new CommPacket.VvoStructElement("Gui_Id", "UWORD",            gui_Id),
                    new CommPacket.VvoStructElement("Timeout", "UBYTE",           timeout),
                };
                comm.SetDataStructG3(1, ref data);

                StateInitialized = true;
                loop = true;

                return false;
            }

            if (comm.PollAsync())
            {
                commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {
                    loop = true;
                    return true;
                }

                SetErrorStat();
                return false;
            }
            return false;
        }

        /// <summary>
        /// Reads the curve status until the device reports the curve ready.
        /// </summary>
        bool WaitRequestTrend()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameterG3(1, Vvo3Index.TrendCurveStatus);

                StateInitialized = true;
                loop = true;
                return false;
            }

            if (comm.PollAsync())
            {
                commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {
                    CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[] {
                    new CommPacket.VvoStructElement("GUI_Id", "UWORD"),
                    new CommPacket.VvoStructElement("Status", "UBYTE"),
                };
                    comm.GetDataStructG3(1, ref data, false);

                    byte vvoCurveStatus = data[1].GetDataByte;
                    // Status 1 means the curve can be read, and 2 fails the job. Status 0 or any
                    // other value re-reads the status; those retries leave loop false, so the
                    // status is polled once per doJob call.
                    switch (vvoCurveStatus)
                    {
                        case 0:
                            StateInitialized = false;
                            return false;
                        case 1:
                            break;
                        case 2:
                            SetErrorStat();
                            return false;
                        default:
                            StateInitialized = false;
                            return false;
                    }
                    loop = true;
                    return true;
                }
                SetErrorStat();
                return false;
            }
            return false;
        }

        /// <summary>
        /// Reads the packet count, the base record settings and the trend status in one upload.
        /// </summary>
        bool ReadPacketCount()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameterG3(1, Vvo3Index.TrendCurvePacketCount);
                comm.AddParameterG3(2, Vvo3Index.TrendBaseRecordSettings);
                comm.AddParameterG3(3, Vvo3Index.TrendStatus);
                StateInitialized = true;
                loop = true;
                return false;
            }

            if (comm.PollAsync())
            {
                commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {
                    // Each struct array lists the members in the order of the device structure;
                    // only PacketCount, recordedValues and start are kept.
                    CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[] {
                        new CommPacket.VvoStructElement("PacketCount", "ULONG"),
                    };
                    comm.GetDataStructG3(1, ref data, false);
                    packetCount = data[0].GetDataUInt32;
                    // packetNo restarts at 0, so reading begins with the first packet.
                    packetNo = 0;

                    data = new CommPacket.VvoStructElement[] {
                    new CommPacket.VvoStructElement("raster", "ULONG"),
                    new CommPacket.VvoStructElement("difference", "FLOAT"),
                    new CommPacket.VvoStructElement("recordMode", "UBYTE"),
                    new CommPacket.VvoStructElement("stop", "UBYTE"),
                    new CommPacket.VvoStructElement("recordedValues", "ULONG"),
                    new CommPacket.VvoStructElement("trigger", "UBYTE"),
                };
                    comm.GetDataStructG3(2, ref data, false);
                    recordedValuesSel = data[4].GetDataUInt32;

                    data = new CommPacket.VvoStructElement[] {
                    new CommPacket.VvoStructElement("active", "UBYTE"),
                    new CommPacket.VvoStructElement("start", "ULONG"),
                    new CommPacket.VvoStructElement("end", "ULONG"),
                    new CommPacket.VvoStructElement("max", "ULONG"),
                    new CommPacket.VvoStructElement("cnt", "ULONG"),
                };
                    comm.GetDataStructG3(3, ref data, false);
                    trendStartTime = data[1].GetDataUInt32;

                    // The read timeout starts here, so the first packet gets the full window.
                    timeout = new TimeoutCheck(60);
                    loop = true;
                    return true;
                }
                SetErrorStat();
                return false;
            }
            return false;
        }

        /// <summary>
        /// Reads one packet per exchange. The device answers with the packet number and its data
        /// bytes.
        /// </summary>
        private bool ReadCurveData()
        {
            if (!StateInitialized)
            {
                // A count of 0 means there is nothing to read, and the job fails.
                if (packetCount != 0)
                {
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, Vvo3Index.TrendCurvePacketRead);

                    StateInitialized = true;
                    loop = true;
                }
                else
                {
                    SetErrorStat();
                    return false;
                }
                return false;
            }

            if (comm.PollAsync())
            {
                commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {
                    // Progress is the share of packets already accepted; for example, packetNo 3
                    // of packetCount 10 reports 0.3 with the text 3/10.
                    progress = progressData.GetProgressInfo((int)state, packetNo / (double)packetCount, jobType, packetNo + "/" + packetCount);
                    timeout = new TimeoutCheck(60);
                    CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[] 
                    {
                        new CommPacket.VvoStructElement("PacketNumber", "ULONG"),
                        new CommPacket.VvoStructElement("Data", "BYTEARRAY")
                    };
                    comm.GetDataStructG3(1, ref data, false);

                    uint pNo = data[0].GetDataUInt32;
                    byte[] datArray = data[1].Data as byte[];

                    // A packet is kept only when its number is the one expected, which keeps
                    // curveData in order.
                    if (pNo == packetNo)
                    {
                        for (int i = 0; i < datArray.Length; i++)
                        {
                            curveData.Add(datArray[i]);
                        }
                        // With packetCount 10 the packet numbered 9 is the last one; after it the
                        // finish step runs.
                        if (packetNo + 1 >= packetCount)
                        {
                            state = States.transmissionFinished;
                        }
                        else
                        {
                            packetNo++;
                            retryCount = 0;
                            state = States.readCurveData;
                            StateInitialized = false;
                        }
                    }
                    else
                    {
                        // A mismatch asks the device to resend from packetNo via setPacketPointer.
                        // The fourth mismatch in a row for the same packet fails the job.
                        retryCount++;
                        if (retryCount > 3)
                        {
                            SetErrorStat();
                            return false;
                        }
                        state = States.setPacketPointer;
                        StateInitialized = false;
                    }
                    loop = true;
                    return true;
                }
                else
                {
                    Debug.WriteLine("Trend: Fehlerstatus " + commStatus);
                    // A failed read is repeated until the timeout, restarted after each good
                    // packet, runs out; then the job fails.
                    if (!timeout.TimeOver)
                    {
                        StateInitialized = false;
                        loop = true;
                        return true;
                    }
                }
                SetErrorStat();
                return false;
            }
            return false;
        }

        /// <summary>
        /// Tells the device which packet to send next for this gui_Id, and returns to readCurveData
        /// once the exchange completes.
        /// </summary>
        bool SetPacketPointer()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                comm.AddParameterG3(1, Vvo3Index.TrendCurvePacketPointer);
                CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[] 
                {
                    new CommPacket.VvoStructElement("Gui_Id",   "UWORD", gui_Id),
                    new CommPacket.VvoStructElement("packetNo", "ULONG", packetNo),
                };
                comm.SetDataStructG3(1, ref data);

                StateInitialized = true;
                loop = true;
                return false;
            }

            if (comm.PollAsync())
            {
                state = States.readCurveData;
                StateInitialized = false;
                loop = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ends the transfer on the device, then decodes curveData and writes it, with the trend
        /// settings from devData, to a file named after the serial number in the temp folder.
        /// </summary>
        bool TransmissionFinished()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                comm.AddParameterG3(1, Vvo3Index.TrendCurveTransmissionFinished);
                CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[] {
                    new CommPacket.VvoStructElement("Gui_Id", "UWORD", gui_Id),
                };
                comm.SetDataStructG3(1, ref data);

                StateInitialized = true;
                loop = true;
                return false;
            }

            if (comm.PollAsync())
            {
                // DeviceTrendEvaluator turns the raw bytes into points, columns and status arrays;
                // its NumPts becomes TrendAktAnzahl.
                DeviceTrendP3Data trendData = DeviceTrendEvaluator.EvaluateDeviceTrendP3(curveData.ToArray(), context, devData);
                P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
                ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                deviceTrendInfo = new DeviceTrendInfo();
                deviceTrendInfo.DtmVersion = TrendManagerBase.GetFormatedDtmVersion(context.DtmVersion);
                deviceTrendInfo.TrendAktAnzahl = trendData.NumPts;
                // Start ist im VVO011 als Zeitdifferenz seit dem 1.1.1970 implementiert. Das heisst ohne den Ausgleich der Zeitverschiebung koennten Differenzen in der Voraussage des Gerates bestehen.
                double timeDifference = devData.GetVariable("ActualTimeDifference").ValueDbl;
                // For example, trendStartTime 86400 with a difference of 0 lands one day after the
                // epoch. The resulting DateTime has unspecified kind, which ToUniversalTime treats
                // as local time before the OLE date conversion.
                DateTime trendStart = new DateTime(1970, 1, 1).AddSeconds((double)(trendStartTime + timeDifference));
                deviceTrendInfo.TrendStartTime = trendStart.ToUniversalTime().ToOADate();
                deviceTrendInfo.TrendTriggerValue = devData.GetVariable(_triggeredValue).ValueInt;
                // The trigger text id comes from matching the trigger value, as a string, against
                // item names in the selection list, then searching the dictionary for that item's
                // label and taking the trimmed key of the first hit. With no item or no hit it
                // stays unset.
                SelectionList triggeredValList = functions.TrendTriggeredValueList(arg);
                SelctionListItem trendTriggeredItem = triggeredValList.Items.GetItemByName(deviceTrendInfo.TrendTriggerValue.ToString());
                if (trendTriggeredItem != null)
                {
                    ArrayList foundValues = dictionary.Search(trendTriggeredItem.Label, true, true);
                    if (foundValues.Count > 0)
                    {
                        deviceTrendInfo.TrendTriggerTextId = (((DictionaryEntry)foundValues[0]).Key.ToString()).Trim();
                    }
                }
                deviceTrendInfo.TrendMesswertAuswahl = devData.GetVariable(_recordedValues).ValueInt;
                deviceTrendInfo.TrendOptionStart = devData.GetVariable(_startTrigger).ValueInt;
                deviceTrendInfo.TrendOptionStop = devData.GetVariable(_stopTrigger).ValueInt;
                deviceTrendInfo.TrendMerkmalMeh = devData.GetVariable(_triggerUnit).ValueInt;
                deviceTrendInfo.TrendOptionModus = devData.GetVariable(_recordMode).ValueInt;
                deviceTrendInfo.TrendMerkmalStart = devData.GetVariable(_startTriggerCondition).ValueInt;
                deviceTrendInfo.TrendMerkmalStop = devData.GetVariable(_stopTriggerCondition).ValueInt;
                // The sample time is held in ms and stored in seconds; for example, 500 gives 0.5.
                deviceTrendInfo.TrendMerkmalRaster = devData.GetVariable(_sampleTime).ValueDbl / 1000.0;
                deviceTrendInfo.TrendMerkmalDifferenz = devData.GetVariable(_valueDifference).ValueDbl;
                deviceTrendInfo.TrendMerkmalStartVal = devData.GetVariable(_startTriggerValue).ValueDbl;
                deviceTrendInfo.TrendMerkmalStopVal = devData.GetVariable(_stopTriggerValue).ValueDbl;
                deviceTrendInfo.TrendMesswertNr = devData.GetVariable(_recordedValues).ValueInt;
                deviceTrendInfo.TrendMesswertSelect = devData.GetVariable(_triggeredValue).ValueInt;
                deviceTrendInfo.TrendOptionStopAuto = devData.GetVariable(_stopMemoryFull).ValueInt;

                DeviceTrendP3 tFile = new DeviceTrendP3();
                // The name is the Serialnumber value plus _trend, and GetSpecificData returns the
                // same path for a read job.
                tFile.Filename = devData.GetVariable("Serialnumber").ValueStr + "_trend";
                tFile.Filepath = System.IO.Path.GetTempPath();
                bool ok = tFile.OpenFile(tFile.Filepath, tFile.Filename);
                ok = tFile.SetValue(trendData.XVal, trendData.YVal, trendData.ValueStat, trendData.ZalvarenStat, trendData.NamurStat, trendData.DeviceStat, trendData.Columns, deviceTrendInfo, trendSensorInfo);
                ok = tFile.CloseFile();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies tag, name, serial number, sub device type and firmware version from devData into
        /// trendSensorInfo.
        /// </summary>
        void SetTrendSensorInfo()
        {
            trendSensorInfo.Tag = devData.GetVariable("DeviceTag").ValueStr;
            trendSensorInfo.DeviceName = devData.GetVariable("DeviceName").ValueStr;
            trendSensorInfo.SerialNumber = devData.GetVariable("Serialnumber").ValueStr;
            trendSensorInfo.DeviceTypeNo = devData.GetVariable("SubDeviceType").ValueStr;
            trendSensorInfo.DeviceVersion = devData.GetVariable("FirmwareVersion").ValueStr;
        }

        /// <summary>
        /// Seconds since baseTime, truncated toward zero by the long cast; for example, one day and
        /// half a second after it gives 86400.
        /// </summary>
        long OemTimeToMetTime(DateTime oemTime)
        {
            return (long)oemTime.Subtract(baseTime).TotalSeconds;
        }

        /// <summary>
        /// Inverse of the conversion above: 86400 gives one day after baseTime.
        /// </summary>
        DateTime metTimeToOemTime(long metTime)
        {
            return baseTime.AddSeconds(metTime);
        }

        /// <summary>
        /// Builds the job result from the final state.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // Success comes from the end states and commStatus keeps the last device status, so a
            // canceled or failed job falls through to the error branch.
            if (commStatus == 0 && Success)
            {
                // For start or stop, the result is a small XML element with the
                // LastModificationDate value and the action; for example, activationState is 1
                // after a start.
                if (dnAction == 0 || dnAction == 1) //Starten oder Stoppen
                {
                    XmlDocument quickInfo = new XmlDocument();
                    quickInfo.LoadXml("<deviceTrend/>");
                    quickInfo.DocumentElement.SetAttribute("modificationDate", devData.GetVariable("LastModificationDate").ValueStr);
                    quickInfo.DocumentElement.SetAttribute("activationState", dnAction.ToString());
                    res.SpecificData = quickInfo.OuterXml;
                }
                else
                {
                    // Any other action returns the path of the trend file built in
                    // TransmissionFinished.
                    res.SpecificData = System.IO.Path.Combine(System.IO.Path.GetTempPath(), devData.GetVariable("Serialnumber").ValueStr + "_trend");
                }
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        /// <summary>
        /// Releases only the packet of the latest step.
        /// </summary>
        public override void Release()
        {
            if (comm != null) 
            {
                comm.Release(); 
            }
        }

        public override InstanceVariables GetVariables()
        {
            return devData;
        }


        /// <summary>
        /// True only after a successful start has copied the Download attributes into devData.
        /// </summary>
        public override bool VariablesChanged
        {
            get { return variablesChanged; }
        }

        /// <summary>
        /// Marks the job failed with a localized message. Callers return false and leave loop
        /// unset, so the doneError case runs on the next doJob call, and commStatus is left as it
        /// is for GetSpecificData.
        /// </summary>
        void SetErrorStat()
        {
            state = States.doneError;
            lastError = dictionary.Text("3417");
        }

        /// <summary>
        /// Filled by a successful DnTrendStart with the trend setting clones.
        /// </summary>
        public override InstanceVariables GetSynchronizeData()
        {
            return synchronizeData;
        }
    }
}
