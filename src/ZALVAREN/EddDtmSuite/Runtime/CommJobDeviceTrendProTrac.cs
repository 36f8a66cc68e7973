/*
 * Runs one device-trend job as a polled state machine over the comm server. Depending on the
 * action in the request XML, it downloads trend settings and starts recording, stops recording, or
 * uploads the recorded curve in numbered packets and writes it to a trend file in the temp folder.
 * doJob dispatches on the current state. Each helper builds a CommPacket on its first call, polls
 * it on later calls, and returns true once the device answered with status 0, after which doJob
 * picks the next state. StateInitialized separates the build step from the polling step. Curve
 * bytes collect in curveData across packets and are decoded only after the transfer is closed.
 */
using System;
using System.Collections;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// All job progress lives in instance fields, so one instance serves one request.
    /// releaseRequest, lastError, Success, jobDone, progress, progressData and dictionary are not
    /// declared here and come from CommJob.
    /// </summary>
    public class CommJobDeviceTrendProTrac : CommJob
    {
        /// <summary>
        /// Holds structure indices that the constructor resolves through P3Functions.Vvo3IndexNo
        /// for context.DeviceTypeId. The terminate state addresses its close-transfer write through
        /// TrendCurveTransmissionFinished from this set.
        /// </summary>
        private class Vvo3IndexNo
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
        }

        /// <summary>
        /// Reading runs requestTrend, waitRequestTrend, packetCount, then readCurveData once per
        /// packet, with a detour through setPacketPointer on a packet-number mismatch, then
        /// transmissionFinished and doneOk. Starting runs dnTrendStart, reload,
        /// waitingLoadChangeCounters, doneOk. Stopping runs dnTrendStop, doneOk. The numeric values
        /// also serve as step ids for progressData.AddStep and GetProgressInfo.
        /// </summary>
        private enum States : int
        {
            notStarted = 0, 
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
        }

        /// <summary>
        /// Starts at notStarted because that member is 0, the enum default.
        /// </summary>
        private States state;
        /// <summary>
        /// The packet currently in flight. Each helper replaces it when it builds a new request,
        /// and Release releases whichever one is current.
        /// </summary>
        private CommPacket comm;

        private JobRequestData initData;
        private DtmContext context;
        private Parameters parList;
        private Transactions transactionsList;
        private InstanceVariables devData;

        /// <summary>
        /// Status of the last polled packet, where 0 means success. GetSpecificData uses it to
        /// choose between result data and error info; it stays 0 until a packet status has been
        /// read.
        /// </summary>
        private int commStatus;
        /// <summary>
        /// Raw bytes of every accepted curve packet, appended in packet order and decoded in
        /// TransmissionFinished.
        /// </summary>
        private ArrayList curveData;
        private TrendSensorInfo trendSensorInfo;
        private DeviceTrendInfo deviceTrendInfo;
        private ZalvarenSubDeviceId subDeviceId;
        private DateTime baseTime;
        /// <summary>
        /// The parsed request XML. It stays null when SpecificData is null, and the job then goes
        /// straight to doneOk without reaching any helper that reads it.
        /// </summary>
        private XmlDocument xmlDoc;
        private bool variablesChanged;
        /// <summary>
        /// Random value from 1 to 65534, because Random.Next excludes its upper bound. It is sent
        /// with the trend request, the packet pointer, the transmission-finished write and the
        /// terminate write.
        /// </summary>
        private ushort gui_Id;
        private ushort packetSize;
        /// <summary>
        /// Counts consecutive packet-number mismatches; it is reset to 0 when a packet is accepted
        /// and more packets remain.
        /// </summary>
        private int retryCount;
        private uint trendStartTime; // Sekunden seit 00:00 01.01.1970
        /// <summary>
        /// Bitmask read in ReadPacketCount. In TransmissionFinished each set bit, lowest first,
        /// becomes the next curve column.
        /// </summary>
        private uint recordedValuesSel;
        private Vvo3IndexNo Vvo3Index;

        /// <summary>
        /// With 3, the fourth consecutive mismatch ends the job through SetErrorStat.
        /// </summary>
        const int maxRetryCount = 3;
        /// <summary>
        /// False means the current helper must build its packet next; true means it is polling that
        /// packet. Every state change clears it.
        /// </summary>
        bool StateInitialized = false;
        /// <summary>
        /// Stays -1 unless an enabled TBAction child carries a STATUS element. 0 selects stop, 1
        /// selects start, and any other value reads the curve.
        /// </summary>
        int dnAction = -1;
        uint packetCount = 0;
        uint packetNo = 0;

        /// <summary>
        /// Set by a step that has more work in the current doJob call. doJob clears it at the top
        /// of every pass and leaves its loop when no step sets it, for example while a packet is
        /// still pending.
        /// </summary>
        bool loop = false;

        /// <summary>
        /// Renewed after the packet count is read and after every good packet. TimeOver in the
        /// sensor-wait path of ReadCurveData is therefore measured from the last good answer.
        /// </summary>
        private TimeoutCheck timeout;

        /// <summary>
        /// Setting names used both as attribute names on TB_000/Download and as instance variable
        /// names. The constructor replaces these initial values with the TrendBaseRecordSettings_
        /// and TrendExtendedRecordSettings_ names.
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
        /// Created in the reload state and driven one step per doJob call in
        /// waitingLoadChangeCounters.
        /// </summary>
        protected SpecialCommFunctionChangeCounterP2 changeCounterLoader;

        /// <summary>
        /// Stores the collaborators, creates empty trend info objects and the curve buffer, draws
        /// gui_Id and resolves the structure indices for the device type. No communication happens
        /// here; the first packet is built in doJob.
        /// </summary>
        public CommJobDeviceTrendProTrac(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, DtmContext context, Parameters parList, Transactions transactionsList, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            this.initData = initData;

            this.context = context;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;

            this.JobType = JobTypes.deviceTrend;

            deviceTrendInfo = new DeviceTrendInfo();
            trendSensorInfo = new TrendSensorInfo();
            baseTime = new DateTime(1970, 1, 1);
            variablesChanged = false;
            xmlDoc = null;
            gui_Id = (ushort)(new Random().Next(1, 65535));
            retryCount = 0;
            curveData = new ArrayList();
            loop = false;

            timeout = new TimeoutCheck(60);

            Vvo3Index = new Vvo3IndexNo();
            Vvo3Index.TrendActivation = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.TrendActivation, context.DeviceTypeId);
            Vvo3Index.TrendBaseRecordSettings = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.TrendBaseRecordSettings, context.DeviceTypeId);
            Vvo3Index.TrendCurvePacketCount = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.TrendCurvePacketCount, context.DeviceTypeId);
            Vvo3Index.TrendCurvePacketPointer = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.TrendCurvePacketPointer, context.DeviceTypeId);
            Vvo3Index.TrendCurvePacketRead = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.TrendCurvePacketRead, context.DeviceTypeId);
            Vvo3Index.TrendCurveRequestStartStopTime = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.TrendCurveRequestStartStopTime, context.DeviceTypeId);
            Vvo3Index.TrendCurveStatus = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.TrendCurveStatus, context.DeviceTypeId);
            Vvo3Index.TrendCurveTransmissionFinished = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.TrendCurveTransmissionFinished, context.DeviceTypeId);
            Vvo3Index.TrendExtendedRecordSettings = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.TrendExtendedRecordSettings, context.DeviceTypeId);
            Vvo3Index.TrendStatus = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.TrendStatus, context.DeviceTypeId);

            _sampleTime = "TrendBaseRecordSettings_SampleTime_ms";
            _valueDifference = "TrendBaseRecordSettings_ValueDifference";
            _recordMode = "TrendBaseRecordSettings_RecordMode";
            _triggeredValue = "TrendBaseRecordSettings_TriggeredValue";
            _startTriggerValue = "TrendExtendedRecordSettings_StartTriggerValue";
            _stopTriggerValue = "TrendExtendedRecordSettings_StopTriggerValue";
            _startTriggerCondition = "TrendExtendedRecordSettings_StartTriggerCondition";
            _stopTriggerCondition = "TrendExtendedRecordSettings_StopTriggerCondition";
            _stopMemoryFull = "TrendBaseRecordSettings_StopMemoryFull";
            _stopTrigger = "TrendExtendedRecordSettings_StopTrigger";
            _startTrigger = "TrendExtendedRecordSettings_StartTrigger";
            _triggerUnit = "TrendTriggerUnit";
            _recordedValues = "TrendBaseRecordSettings_RecordedValues";
        }

        #region Methods

        /// <summary>
        /// Advances the job as far as it can without blocking. Each pass of the do-while runs one
        /// state; a helper that must wait leaves loop false, so doJob returns and the same state is
        /// polled on the next call. SetErrorStat also leaves loop false, so the doneError case runs
        /// on the following call.
        /// </summary>
        protected override void doJob()
        {
            // A release before start or after completion cancels at once. During the reading
            // states the job is redirected to terminate, so the device is told to close the
            // transfer. dnTrendStart, dnTrendStop, reload, waitingLoadChangeCounters and
            // transmissionFinished continue unchanged.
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
                else if (state == States.packetCount
                    || state == States.readCurveData 
                    || state == States.requestTrend 
                    || state == States.setPacketPointer
                    || state == States.waitRequestTrend)
                    state = States.terminate;
            }

            do
            {
                loop = false;

                switch (state)
                {
                    case States.notStarted:
                        {
                            progressData.StartPerc = 0;
                            progressData.EndPerc = 100;

                            // Built from the SubDeviceType variable, which therefore has to exist
                            // in devData before the job starts.
                            subDeviceId = new ZalvarenSubDeviceId(this.devData.Variables["SubDeviceType"].ValueStr);

                            Success = true;

                            // Fills the sensor identity before any communication;
                            // TransmissionFinished later hands this object to the trend file.
                            SetTrendSensorInfo();

                            if (initData.SpecificData != null)
                            {
                                xmlDoc = new XmlDocument();
                                // With no resolver, LoadXml does not fetch external DTDs or
                                // entities referenced by the request.
                                xmlDoc.XmlResolver = null;
                                xmlDoc.LoadXml(initData.SpecificData);

                                // Scans every child of TBAction. For each one with enabled="1" and
                                // a STATUS child, the integer in STATUS valueStr overwrites
                                // dnAction, so the last such child wins. int.Parse throws on a
                                // non-numeric value.
                                XmlNodeList actionUnitList = xmlDoc.SelectNodes("TBAction/*");
                                foreach (XmlElement element in actionUnitList)
                                {
                                    if (element.GetAttribute("enabled") == "1")
                                    {
                                        XmlElement el = (XmlElement)(element.SelectSingleNode("STATUS"));
                                        if (el != null)   dnAction = int.Parse(el.GetAttribute("valueStr"));
                                    }
                                }

                                // Progress weights differ per action: stop is one step of 100,
                                // start one of 50, and reading a 2-point request step plus an
                                // 88-point read step that ReadCurveData fills per packet.
                                switch (dnAction)
                                {
                                    case 0: // TrendStop
                                        progressData.AddStep((int)States.dnTrendStop, 100.0, dictionary.Text("morgan_sId_129"));
                                        state = States.dnTrendStop;
                                        break;
                                    case 1: // TrendStart
                                        progressData.AddStep((int)States.dnTrendStart, 50.0, dictionary.Text("morgan_sId_130"));
                                        state = States.dnTrendStart;
                                        break;
                                    default:
                                        progressData.AddStep((int)States.requestTrend, 2.0, dictionary.Text("morgan_sId_128"));
                                        progressData.AddStep((int)States.readCurveData, 88.0, dictionary.Text("morgan_sId_127"));
                                        state = States.requestTrend;
                                        break;
                                }
                            }
                            else
                            {
                                // Without request data nothing is sent and the job finishes
                                // successfully on this same call.
                                state = States.doneOk;
                            }

                            StateInitialized = false;
                            progress = progressData.GetProgressInfo((int)state, 0.1, jobType);

                            // Keeps the loop running so the chosen first state builds its packet
                            // in this same doJob call.
                            loop = true;
                            break;
                        }
                    case States.dnTrendStart:
                        {
                            if (DnTrendStart())
                            {
                                progress = progressData.GetProgressInfo((int)state, 1.0, jobType);
                                // After a successful start, change counters are loaded from the
                                // device before the job finishes.
                                state = States.reload;
                                StateInitialized = false;
                            }
                            break;
                        }
                    case States.dnTrendStop:
                        {
                            if (DnTrendStop())
                            {
                                progress = progressData.GetProgressInfo((int)state, 1.0, jobType);
                                state = States.doneOk;
                                StateInitialized = false;
                            }
                            break;
                        }
                    case States.requestTrend:
                        {
                            if (RequestTrend())
                            {
                                progress = progressData.GetProgressInfo((int)state, 0.2, jobType);
                                state = States.waitRequestTrend;
                                StateInitialized = false;
                            }
                            break;
                        }
                    case States.waitRequestTrend:
                        {
                            if (WaitRequestTrend())
                            {
                                progress = progressData.GetProgressInfo((int)state, 0.7, jobType);
                                state = States.packetCount;
                                StateInitialized = false;
                            }
                            break;
                        }
                    case States.packetCount:
                        {
                            if (ReadPacketCount())
                            {
                                progress = progressData.GetProgressInfo((int)state, 0.9, jobType);
                                state = States.readCurveData;
                                StateInitialized = false;
                            }
                            break;
                        }
                    case States.setPacketPointer:
                        {
                            if (SetPacketPointer())
                            {
                                state = States.readCurveData;
                                StateInitialized = false;
                            }
                            break;
                        }
                    case States.readCurveData:
                        {
                            if (ReadCurveData())
                            {
                                StateInitialized = false;
                            }
                            break;
                        }
                    case States.transmissionFinished:
                        {
                            progress = progressData.GetProgressInfo((int)state, 0.7, jobType);
                            if (TransmissionFinished())
                            {
                                state = States.doneOk;
                                StateInitialized = false;
                            }
                            break;
                        }
                    case States.reload:
                        {
                            // Creates the loader for a download operation. loop is not set here,
                            // so waitingLoadChangeCounters first runs on the next doJob call.
                            changeCounterLoader = new SpecialCommFunctionChangeCounterP2(this.commServer,
                                this.context, ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SpecialCommFunctions.CommFunctionOperations.download,
                                this.devData,
                                this.parList, this.transactionsList);
                            state = States.waitingLoadChangeCounters;
                            break;
                        }

                    case States.waitingLoadChangeCounters:
                        {
                            // Steps the loader once per call until it reports done. On failure
                            // lastError is "E", the status and the message on a new line; for
                            // example, status 5 and message "x" give "E5\nx".
                            changeCounterLoader.DoJob();

                            if (changeCounterLoader.CommFunctionState == JobStates.done)
                            {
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
                        }

                    case States.terminate:
                        {
                            // Writes gui_Id as a UWORD into the structure at the
                            // TrendCurveTransmissionFinished index, using the G3 packet calls
                            // rather than AddParameter.
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                            comm.AddParameterG3(1, Vvo3Index.TrendCurveTransmissionFinished);

                            CommPacket.VvoStructElement[] e = new CommPacket.VvoStructElement[1];
                            e[0] = new CommPacket.VvoStructElement("Gui_Id", "UWORD", gui_Id);
                            comm.SetDataStructG3(1, ref e);

                            state = States.waitTerminate;
                            break;
                        }
                    case States.waitTerminate:
                        {
                            // Once the poll completes the job ends as canceled, whatever the
                            // packet status. The early return skips the doneError case, so
                            // progress is not replaced.
                            if (comm.PollAsync())
                            {
                                state = States.doneError;
                                lastError = "Canceled";
                                Success = false;
                                jobDone = true;
                                return;
                            }
                            break;
                        }
                    case States.doneError:
                        {
                            // Both final states set progress to 100 and raise jobDone. They also
                            // run again if doJob is called after the end.
                            progress = new ProgressInfo(jobType, "", 100, false);
                            Success = false;
                            jobDone = true;
                            break;
                        }
                    case States.doneOk:
                        {
                            progress = new ProgressInfo(jobType, "", 100, false);
                            Success = true;
                            jobDone = true;
                            break;
                        }
                } // switch(state)
            } while (loop);
        }

        /// <summary>
        /// The first call builds one download packet with three parameters. Parameter 257 gets six
        /// base record settings and 258 six trigger settings, all taken from attributes of
        /// TB_000/Download, and 260 gets "1". When the device answers with status 0, each attribute
        /// of that element whose name matches an instance variable is copied into it and marked
        /// validModified, and VariablesChanged turns true.
        /// </summary>
        private bool DnTrendStart()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                XmlElement element = (XmlElement)(xmlDoc.DocumentElement.SelectSingleNode("TB_000/Download"));

                comm.AddParameter(1, 257, true, IndexBytes(""));
                // The struct element positions 0 to 5 fix the order in which the device receives
                // the settings. ReadPacketCount reads element 4 of this same parameter as the
                // recorded-values bitmask.
                comm.SetStructData(1, 0, element.GetAttribute(_sampleTime));
                comm.SetStructData(1, 1, element.GetAttribute(_valueDifference));
                comm.SetStructData(1, 2, element.GetAttribute(_recordMode));
                comm.SetStructData(1, 3, element.GetAttribute(_stopMemoryFull));
                comm.SetStructData(1, 4, element.GetAttribute(_recordedValues));
                comm.SetStructData(1, 5, element.GetAttribute(_triggeredValue));

                comm.AddParameter(2, 258, true, IndexBytes(""));
                comm.SetStructData(2, 0, element.GetAttribute(_startTrigger));
                comm.SetStructData(2, 1, element.GetAttribute(_stopTrigger));
                comm.SetStructData(2, 2, element.GetAttribute(_startTriggerCondition));
                comm.SetStructData(2, 3, element.GetAttribute(_stopTriggerCondition));
                comm.SetStructData(2, 4, element.GetAttribute(_startTriggerValue));
                comm.SetStructData(2, 5, element.GetAttribute(_stopTriggerValue));

                comm.AddParameter(3, 260, true, IndexBytes(""));
                comm.SetData(3, "1");
                StateInitialized = true;
                // The packet is polled immediately in the same doJob pass instead of waiting for
                // the next call.
                loop = true;
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        XmlElement element = (XmlElement)(xmlDoc.DocumentElement.SelectSingleNode("TB_000/Download"));
                        // Attributes with no matching variable are skipped silently.
                        foreach (XmlAttribute attribute in element.Attributes)
                        {
                            InstanceVariable variable = devData.GetVariable(attribute.Name);
                            if (variable != null)
                            {
                                variable.ValueStr = attribute.Value;
                                variable.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                            }
                        }
                        variablesChanged = true;

                        loop = true;
                        return true;
                    }
                    else
                    {
                        SetErrorStat();
                        return false;
                    }
                }
                else return false;
            }

        }

        /// <summary>
        /// Writes "0" into parameter 260, the same parameter DnTrendStart sets to "1", and finishes
        /// once the device answers with status 0.
        /// </summary>
        private bool DnTrendStop()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                comm.AddParameter(1, 260, true, IndexBytes(""));
                comm.SetData(1, "0");
                StateInitialized = true;
                loop = true;
                return false;
            }
            else
            {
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
                else return false;
            }
        }

        /// <summary>
        /// Asks the device to prepare the curve between the STARTTIME and ENDTIME valueStr values
        /// from the request. The request also carries the packet size, gui_Id and the supported
        /// dataset value.
        /// </summary>
        private bool RequestTrend()
        {
            if (!StateInitialized)
            {
                byte supportedDataset = 60;
                // The packet size leaves 14 bytes of each response free; for example,
                // MaxDataLenResp 255 gives 241.
                packetSize = (ushort)(commServer.MaxDataLenResp - 14);

                XmlElement startElement = (XmlElement)(xmlDoc.DocumentElement.SelectSingleNode("TB_000/STARTTIME"));
                XmlElement endElement = (XmlElement)(xmlDoc.DocumentElement.SelectSingleNode("TB_000/ENDTIME"));

                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                comm.AddParameter(1, 233, true, IndexBytes(""));
                comm.SetStructData(1, 0, startElement.GetAttribute("valueStr"));
                comm.SetStructData(1, 1, endElement.GetAttribute("valueStr"));
                comm.SetStructData(1, 2, packetSize.ToString());
                comm.SetStructData(1, 3, gui_Id.ToString());
                comm.SetStructData(1, 4, supportedDataset.ToString());
                StateInitialized = true;
                loop = true;
                return false;
            }
            else
            {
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
                else return false;
            }
        }

        /// <summary>
        /// Uploads parameter 235 and inspects struct element 1 of the answer.
        /// </summary>
        private bool WaitRequestTrend()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                comm.AddParameter(1, 235, true, IndexBytes(""));
                StateInitialized = true;
                loop = true;
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        // 0 and unknown values clear StateInitialized without setting loop, so the
                        // upload is rebuilt on the next doJob call and polled again. 1 moves on to
                        // reading the packet count, and 2 ends with an error. This state has no
                        // limit on the number of polls.
                        switch (int.Parse(comm.GetStructDataString(1, 1)))
                        {
                            case 0: // Inaktiv
                                StateInitialized = false;
                                return false;

                            case 1: // Active
                                loop = true;
                                return true;

                            case 2:
                                SetErrorStat();
                                return false;

                            default:
                                StateInitialized = false;
                                return false;
                        }
                    }
                    else
                    {
                        SetErrorStat();
                        return false;
                    }
                }
                else return false;
            }
        }

        /// <summary>
        /// One upload reads three parameters. 236 gives the packet count, 257 the recorded-values
        /// bitmask, and 259 the recorded start and end times.
        /// </summary>
        private bool ReadPacketCount()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameter(1, 236, true, IndexBytes(""));
                comm.AddParameter(2, 257, true, IndexBytes(""));
                comm.AddParameter(3, 259, true, IndexBytes(""));
                StateInitialized = true;
                loop = true;
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        // Wieviele Curvepakete hat das Device?
                        packetCount = (uint)comm.GetDataInt(1);

                        // Paketzähler auf 0 setzen
                        packetNo = 0;

                        // Element 4 of 257 holds the bitmask. Elements 1 and 2 of 259 hold start
                        // and end times as seconds since 1970. uint.Parse throws on negative or
                        // non-numeric strings.
                        recordedValuesSel = uint.Parse(comm.GetStructDataString(2, 4));
                        trendStartTime = uint.Parse(comm.GetStructDataString(3, 1));
                        uint endTime = uint.Parse(comm.GetStructDataString(3, 2));
                        double dp, dp2;
                        DateTime baseTime = new DateTime(1970, 1, 1);
                        baseTime = baseTime.AddSeconds(trendStartTime);
                        dp = baseTime.ToOADate();
                        baseTime = new DateTime(1970, 1, 1);
                        baseTime = baseTime.AddSeconds(endTime);
                        dp2 = baseTime.ToOADate();

                        // Starts the timeout window for the packet reads that follow.
                        timeout = new TimeoutCheck(60);

                        loop = true;
                        return true;
                    }
                    else
                    {
                        SetErrorStat();
                        return false;
                    }
                }
                else return false;
            }
        }

        /// <summary>
        /// Reads one packet per round trip. The answer carries its packet number in element 0 and
        /// its bytes in element 1. A matching number appends the bytes and either advances packetNo
        /// or, after the last packet, switches to transmissionFinished. A mismatch goes through
        /// setPacketPointer. A failed read first waits for the sensor and then gives up.
        /// </summary>
        private bool ReadCurveData()
        {
            if (!StateInitialized)
            {
                // With no packets announced there is nothing to read, and the job fails.
                if (packetCount != 0)
                {
                    // Auftrag vorbereiten
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameter(1, 238, true, IndexBytes(""));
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
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        // Progress is the share of packets already received; for example, packetNo
                        // 3 of 12 gives 0.25 and the label "3/12".
                        progress = progressData.GetProgressInfo((int)state, packetNo / (double)packetCount,
                            this.jobType, packetNo.ToString() + "/" + packetCount.ToString());

                        timeout = new TimeoutCheck(60);
                        int readPacketNo = int.Parse(comm.GetStructDataString(1, 0)); // Paketnummer holen
                        // The packet bytes arrive as semicolon-separated decimals; for example,
                        // "12;0;255" becomes {12, 0, 255}. byte.Parse throws on any value above
                        // 255 or on an empty entry.
                        string[] curvePacketAsStringArray = comm.GetStructDataString(1, 1).Split(';'); // Datenbytes des Pakets holen

                        // String-Array der Datenbytes in Byte-Array der Datenbytes umwandeln
                        byte[] curvePacket = new byte[curvePacketAsStringArray.Length];
                        for (int i = 0; i < curvePacketAsStringArray.Length; i++)
                        {
                            curvePacket[i] = byte.Parse(curvePacketAsStringArray[i]);
                        }

                        // Prüfung, ob Paketzähler vom HART-Gerät nach VVO-Protokoll richtig hochgezählt
                        if (readPacketNo == packetNo)
                        {
                            // Datenbytes des gelesenen Pakets dem gesamten Datenfeld hinzufügen
                            // Hinweis: Das Datenfeld besteht in der Regel aus mehreren Paketen 
                            foreach (byte curvePacketByte in curvePacket)
                            {
                                // Bytes are appended only for the expected packet number, which
                                // keeps curveData in packet order.
                                curveData.Add(curvePacketByte);
                            }

                            // Prüfung, ob gelesenes Paket das letzte ist
                            if (packetNo + 1 < packetCount)
                            {
                                // Paketzähler hochzählen
                                packetNo++; 
                                // Only a good packet clears the mismatch count. Clearing
                                // StateInitialized makes the next pass build a fresh read for
                                // packetNo + 1.
                                retryCount = 0;
                                state = States.readCurveData;
                                StateInitialized = false;
                            }
                            else
                            {
                                // alle Pakete gelesen -> Übertragung beenden
                                state = States.transmissionFinished;
                            }
                        }
                        else
                        {
                            // A mismatching packet is discarded. packetNo stays unchanged, so the
                            // pointer write requests the same packet again.
                            retryCount++;
                            if (retryCount > maxRetryCount)
                            {
                                SetErrorStat();
                                return false;
                            }
                            state = States.setPacketPointer;
                            StateInitialized = false;
                        }

                        // Both outcomes continue in the same doJob call, so the next read or
                        // pointer write is built at once.
                        loop = true;
                        return true;
                    }
                    else
                    {
                        // A failed read is retried from scratch while the sensor is back and the
                        // timeout since the last good packet has not run out.
                        if (base.waitForSensor(comm, 1) && !timeout.TimeOver)
                        {
                            StateInitialized = false;
                            loop = true; // Sensor reconnected kann weitergelesen werden
                            return true;
                        }
                        else // kein Senor  oder Timeout
                        {
                            int paramErrorStatus = comm.GetParameterStatus(1);
                            // Folgende Fehlermeldung ist kein Error
                            // - FlsAssert:     143 -> Invalid response packet status word -> Die Flash-Schreib-Zugriffe sind verboten.
                            if (paramErrorStatus == 143)
                            {
                                // Treats the transfer as complete with the bytes received so far.
                                // commStatus is cleared so GetSpecificData returns the file path
                                // rather than an error.
                                state = States.transmissionFinished;
                                commStatus = 0;
                                return true;
                            }
                            else
                            {
                                SetErrorStat();
                                return false;
                            }
                        }
                    }
                }
                else return false;
            }
        }

        /// <summary>
        /// Writes gui_Id and the current packetNo into parameter 239. As soon as the poll completes
        /// it goes back to readCurveData, and the next read checks the packet number again.
        /// </summary>
        private bool SetPacketPointer()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameter(1, 239, true, IndexBytes(""));
                comm.SetStructData(1, 0, gui_Id.ToString());
                comm.SetStructData(1, 1, packetNo.ToString());
                StateInitialized = true;
                loop = true;
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    state = States.readCurveData;
                    StateInitialized = false;
                    loop = true;
                    return true;
                }
                else return false;
            }
        }

        /// <summary>
        /// First writes gui_Id into parameter 237 to close the transfer. After the poll completes
        /// it decodes curveData and writes the trend file. Invalid data is reported through
        /// context.OnError and still returns true, so doJob ends in doneOk.
        /// </summary>
        private bool TransmissionFinished()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                comm.AddParameter(1, 237, true, IndexBytes(""));
                comm.SetData(1, gui_Id.ToString());
                StateInitialized = true;
                loop = true;
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    // CopyTo unboxes the byte elements of the ArrayList into the typed array.
                    byte[] data = new byte[curveData.Count];
                    curveData.CopyTo(data);

                    // The fixed header is 7 bytes. Byte 0 is the column count, bytes 1-4 the
                    // announced point count, byte 5 the dataset version, and byte 6 the size of
                    // each column header.
                    if (data.Length < 7)
                    {
                        context.OnError("Invalid Data");
                        return true;
                    }

                    int columns = data[0];
                    long announcedPointCount = ByteArray.BytesToLongVVO2(data, 1, 4, false);

                    if (columns == 0)
                    {
                        context.OnError("Invalid Data");
                        return true;
                    }

                    byte dataSetVersion = data[5];
                    if (dataSetVersion != 2 && dataSetVersion != 3)
                    {
                        context.OnError("Unknown Dataset-Version");
                        return true;
                    }

                    int offsetVar1ValueTextId = data[6];

                    // Anzahl der Kurvenpunkte auf das begrenzen, was die empfangenen Daten enthalten können
                    long headerSize = 7L + (columns * offsetVar1ValueTextId);
                    // Header and point sizes follow the layout decoded below. With 2 columns, a
                    // column header size of 10 and version 2, the header is 7 + 20 = 27 and a
                    // point is 9 + 1 + 10 = 20 bytes. An 87-byte buffer gives (87 - 27) / 20 + 1 =
                    // 4, so an announced count of 5 is cut to 4.
                    long pointSize = 9L + (dataSetVersion == 3 ? 0 : 1) + (columns * 5);
                    long maxPointCount = Math.Max(0L, (data.Length - headerSize) / pointSize) + 1;
                    int curvePointCount = (int)Math.Max(0L, Math.Min(announcedPointCount, maxPointCount));

                    // Per-point arrays are sized by the capped count. The column-indexed arrays
                    // hold one row per column.
                    DeviceTrendP3ColumnInfo[] deviceTrendColumns = new DeviceTrendP3ColumnInfo[columns];

                    for (int index = 0; index < columns; index++) deviceTrendColumns[index] = new DeviceTrendP3ColumnInfo();

                    ulong[] timeStamps = new ulong[curvePointCount];
                    float[,] values = new float[columns, curvePointCount];

                    int[] curveColors = new int[curvePointCount];
                    int[,] valueStatus = new int[columns, curvePointCount];
                    int[] measuringCycles = new int[curvePointCount];
                    int[] subfunctions = new int[curvePointCount];

                    var laProTracFunctions = new ProTracFunctions();
                    var dtmArg = new DtmMethodArgument(this.devData, this.context, dictionary);
                    var laSubDeviceID = new ZalvarenSubDeviceId(this.context.DeviceTypeId);
                    // Unit codes from the column headers are turned into text through this list.
                    var units = laProTracFunctions.GetUnitList(dtmArg);

                    int offset = 0;
                    int selColumn = 0;
                    // Maps set bits to columns in ascending bit order. For example, a bitmask of
                    // 10 (bits 1 and 3) fills column 0 from flag 2 and column 1 from flag 8.
                    for (int bit = 0; bit < 32; bit++)
                    {
                        uint valueFlag = (uint)(1 << bit);
                        if ((recordedValuesSel & valueFlag) != 0)
                        {
                            // Each column header starts at 7 + column * header size. Its first 2
                            // bytes hold the unit code, followed by a float range minimum at +2
                            // and a float range maximum at +6.
                            offset = 7 + (selColumn * offsetVar1ValueTextId);

                            // Zugehörigen StringID zum ausgewählten Wert
                            deviceTrendColumns[selColumn].NameId = laProTracFunctions.TrendRecordedValuesTextId(valueFlag, dtmArg);

                            // Zugehörige Einheit (als Code) zum ausgewählten Wert
                            deviceTrendColumns[selColumn].Unit = ByteArray.BytesToLongVVO2(data, offset, 2, false).ToString();

                            // Zugehörige Einheit (als Text) zum ausgewählten Wert
                            deviceTrendColumns[selColumn].UnitString = units.Unit(DtmMethodsBase.IntParse(deviceTrendColumns[selColumn].Unit));

                            // Zugehöriger Rangemin zum ausgewählten Wert
                            deviceTrendColumns[selColumn].Min = ByteArray.BytesToFloatVVO2(data, offset + 2);

                            // Zugehöriger Rangemax zum ausgewählten Wert
                            deviceTrendColumns[selColumn].Max = ByteArray.BytesToFloatVVO2(data, offset + 6);

                            // Zugehöriges Format zum ausgewählten Wert
                            deviceTrendColumns[selColumn].Format = laProTracFunctions.TrendRecordedValuesFormatInfo(dtmArg, valueFlag, DtmMethodsBase.IntParse(deviceTrendColumns[selColumn].Unit));

                            selColumn++;
                            // Set bits beyond the column count are ignored. If there are fewer set
                            // bits than columns, the remaining columns keep their default info.
                            if (selColumn >= columns)
                            {
                                break;
                            }
                        }
                    }
                    deviceTrendInfo.DtmVersion = TrendManagerBase.GetFormatedDtmVersion(context.DtmVersion);
                    // Starts with the capped point count; the point loop lowers it if the data
                    // ends early or a zero timestamp appears.
                    deviceTrendInfo.TrendAktAnzahl = curvePointCount;

                    var startTimeStr = this.xmlDoc.DocumentElement.SelectSingleNode("TB_000/STARTTIME") as XmlElement;
                    var actualTimeDifference = this.devData.GetVariable("ActualTimeDifference").ValueDbl;
                    // The request STARTTIME, shifted by the device's ActualTimeDifference, is
                    // taken as seconds since 1970. For example, 3600 with a difference of 0 gives
                    // 01:00 on 1 Jan 1970. ToUniversalTime then treats that unspecified-kind value
                    // as local time before the OLE date conversion.
                    var startTime = new DateTime(1970, 1, 1).AddSeconds(double.Parse(startTimeStr.GetAttribute("valueStr")) + actualTimeDifference);
                    deviceTrendInfo.TrendStartTime = startTime.ToUniversalTime().ToOADate();

                    deviceTrendInfo.TrendTriggerValue = devData.GetVariable(_triggeredValue).ValueInt;
                    var triggerList = laProTracFunctions.TrendTriggeredValueList(dtmArg);
                    // The trigger text id is set only when the triggered value names an item in
                    // the list and the item's label is found in the dictionary; the first match's
                    // key is used.
                    var triggerItem = triggerList.Items.GetItemByName(deviceTrendInfo.TrendTriggerValue.ToString());
                    if (triggerItem != null)
                    {
                        var parameterCapture = this.dictionary.Search(triggerItem.Label, true, true);
                        if (parameterCapture.Count > 0)
                        {
                            deviceTrendInfo.TrendTriggerTextId = ((DictionaryEntry)parameterCapture[0]).Key.ToString().Trim();
                        }
                    }

                    deviceTrendInfo.TrendMesswertAuswahl = devData.GetVariable(_recordedValues).ValueInt;
                    deviceTrendInfo.TrendOptionStart = devData.GetVariable(_startTrigger).ValueInt;
                    deviceTrendInfo.TrendOptionStop = devData.GetVariable(_stopTrigger).ValueInt;
                    deviceTrendInfo.TrendMerkmalMeh = devData.GetVariable(_triggerUnit).ValueInt;
                    deviceTrendInfo.TrendOptionModus = devData.GetVariable(_recordMode).ValueInt;
                    deviceTrendInfo.TrendMerkmalStart = devData.GetVariable(_startTriggerCondition).ValueInt;
                    deviceTrendInfo.TrendMerkmalStop = devData.GetVariable(_stopTriggerCondition).ValueInt;
                    // The sample time is stored in milliseconds and converted to seconds here; for
                    // example, 500 gives 0.5.
                    deviceTrendInfo.TrendMerkmalRaster = (devData.GetVariable(_sampleTime).ValueDbl) / 1000;
                    deviceTrendInfo.TrendMerkmalDifferenz = devData.GetVariable(_valueDifference).ValueDbl;
                    deviceTrendInfo.TrendMerkmalStartVal = devData.GetVariable(_startTriggerValue).ValueDbl;
                    deviceTrendInfo.TrendMerkmalStopVal = devData.GetVariable(_stopTriggerValue).ValueDbl;
                    deviceTrendInfo.TrendMesswertNr = devData.GetVariable(_recordedValues).ValueInt;
                    deviceTrendInfo.TrendMesswertSelect = devData.GetVariable(_triggeredValue).ValueInt;
                    deviceTrendInfo.TrendOptionStopAuto = devData.GetVariable(_stopMemoryFull).ValueInt;
                    // Version 2 points start with one curve-color byte, which shifts every later
                    // field by one. Version 3 has no such byte.
                    int add = dataSetVersion == 3 ? 0 : 1;
                    ulong timeStampPrevious = 0;
                    for (var index = 0; index < curvePointCount; index++)
                    {
                        // Points follow the column headers back to back. With the numbers above,
                        // point 1 starts at 27 + 20 = 47. At that offset come the optional color
                        // byte and a 6-byte timestamp, then the subfunction byte, a 2-byte
                        // measuring cycle, and 5 bytes per column.
                        offset = 7 + (columns * offsetVar1ValueTextId) + (index * (9 + add + (columns * 5)));
                        // Stops before reading past the buffer, and records a shortened point
                        // count in that case.
                        if (offset + 10 + (columns * 5) < data.Length)
                        {
                            int curveColor = dataSetVersion == 3 ? 0 : data[offset];
                            ulong timeStamp = ByteArray.BytesToULong48VVO2(data, offset + add);
                            // A zero timestamp after a non-zero one ends the curve; the points
                            // before it are kept as the count.
                            if ((timeStampPrevious > 0) && (timeStamp == 0))
                            {
                                deviceTrendInfo.TrendAktAnzahl = index;
                                break;
                            }
                            timeStampPrevious = timeStamp;
                            int subfunction = data[offset + 6 + add];
                            int measuringcycle = (int)ByteArray.BytesToLongVVO2(data, offset + 7 + add, 2, false);

                            if (dataSetVersion == 3)
                                curveColors[index] = 0;
                            else
                                curveColors[index] = curveColor;

                            subfunctions[index] = subfunction;
                            measuringCycles[index] = measuringcycle;

                            // Each column value is a 4-byte float followed by one status byte.
                            for (int column = 0; column < columns; column++)
                            {
                                int valueOffset = offset + 9 + add + (column * 5);
                                timeStamps[index] = timeStamp;
                                float valueValue = ByteArray.BytesToFloatVVO2(data, valueOffset);
                                values[column, index] = valueValue;
                                valueStatus[column, index] = data[valueOffset + 4];
                            }
                        }
                        else
                        {
                            deviceTrendInfo.TrendAktAnzahl = index - 1;
                            break;
                        }
                    }
                    // The file is written to the temp folder as the serial number plus "_trend".
                    // This is the same path GetSpecificData returns to the caller.
                    DeviceTrendP3 deviceTrend;
                    deviceTrend = new DeviceTrendP3();
                    deviceTrend.Filename = this.devData.GetVariable("Serialnumber").ValueStr + "_trend";
                    deviceTrend.Filepath = System.IO.Path.GetTempPath();
                    bool success = deviceTrend.OpenFile(deviceTrend.Filepath, deviceTrend.Filename);
                    success = deviceTrend.SetValue(timeStamps, values, valueStatus, measuringCycles, subfunctions, curveColors, deviceTrendColumns, deviceTrendInfo, trendSensorInfo);
                    success = deviceTrend.CloseFile();

                    return true;
                }
                else return false;
            }
        }

        /// <summary>
        /// Copies device identity variables into trendSensorInfo. Each named variable has to exist,
        /// because ValueStr is read directly from the lookup result.
        /// </summary>
        private void SetTrendSensorInfo()
        {
            trendSensorInfo.Tag = devData.GetVariable("DeviceTag").ValueStr;
            trendSensorInfo.DeviceName = devData.GetVariable("DeviceName").ValueStr;
            trendSensorInfo.SerialNumber = devData.GetVariable("Serialnumber").ValueStr;
            trendSensorInfo.DeviceTypeNo = devData.GetVariable("SubDeviceType").ValueStr;
            trendSensorInfo.DeviceVersion = devData.GetVariable("FirmwareVersion").ValueStr;
        }

        /// <summary>
        /// Returns whole seconds since 1 Jan 1970, truncated by the cast; for example, 2 Jan 1970
        /// 00:00 gives 86400.
        /// </summary>
        private long OemTimeToMetTime(DateTime oemTime)
        {
            return (long)oemTime.Subtract(this.baseTime).TotalSeconds;
        }

        /// <summary>
        /// The inverse of OemTimeToMetTime; for example, 86400 gives 2 Jan 1970 00:00.
        /// </summary>
        private DateTime metTimeToOemTime(long metTime)
        {
            return baseTime.AddSeconds(metTime);
        }

        #endregion

        #region Interface

        /// <summary>
        /// On status 0, start and stop jobs return a small deviceTrend XML carrying
        /// LastModificationDate. Reading jobs return the path of the written trend file. Otherwise
        /// the result gets the status code and lastError.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (this.commStatus == 0)
            {
                if (this.dnAction == 0 || this.dnAction == 1)
                {
                    var xDocument = new XmlDocument();
                    xDocument.LoadXml("<deviceTrend/>");
                    xDocument.DocumentElement.SetAttribute("modificationDate", devData.GetVariable("LastModificationDate").ValueStr);
                    res.SpecificData = xDocument.OuterXml;
                }
                else
                    res.SpecificData = System.IO.Path.Combine(System.IO.Path.GetTempPath(), this.devData.GetVariable("Serialnumber").ValueStr + "_trend");

            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        /// <summary>
        /// Releases only the current packet; earlier packets were replaced as each state built a
        /// new one.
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
            return this.devData;
        }

        /// <summary>
        /// Turns true only after DnTrendStart has copied the downloaded settings into devData.
        /// </summary>
        public override bool VariablesChanged
        {
            get
            {
                return variablesChanged;
            }
        }

        #endregion

        /// <summary>
        /// Sets doneError without setting loop, so doJob leaves its loop and finishes the job on
        /// the next call. The message comes from the dictionary entry "3417".
        /// </summary>
        private void SetErrorStat()
        {
            state = States.doneError;
            lastError = dictionary.Text("3417");
        }
    }
}
