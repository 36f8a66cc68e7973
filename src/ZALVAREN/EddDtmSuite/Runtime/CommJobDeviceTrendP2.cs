/*
 * Runs a polled state machine that either reads a trend recording from the device and writes it to
 * a temporary trend file, or writes trend start/stop settings to the device. Each doJob call
 * advances at most one state. Each step method builds a comm packet on its first call and returns
 * false, then polls that packet on later calls until the device answers. The steps share the comm
 * packet, the StateInitialized flag, the index fields knr and compression, and deviceTrendInfo, so
 * doJob clears StateInitialized whenever it moves to the next device step. On the read path, the
 * attribute, range and packet-info steps run in order, CurveData gathers all packets as hex, and
 * HexToCurve decodes them into the x, y and status arrays whose file path GetSpecificData reports.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.IO;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Job of type deviceTrend. Its outcome is exposed through Success, GetSpecificData,
    /// GetVariables and VariablesChanged once jobDone has been set.
    /// </summary>
    public class CommJobDeviceTrendP2 : CommJob
    {
        /// <summary>
        /// Steps of the job in declaration order. The numeric value of a state is also the step id
        /// passed to progressData.AddStep and GetProgressInfo, so reordering members changes those
        /// ids.
        /// </summary>
        private enum States
        {
            notStarted,
            trendAction,
            trendCount,
            dnTrendParameterAction,
            dnTrendAction,
            checkTrendAction,
            upTrendInfo,
            trendAttributes,
            deviceTime,
            setRange,
            requestRange,
            waitRequestRange,
            packetInfo,
            curveData,
            waitCurveData,
            doneOk,
            /// <summary>
            /// Only the cancel branch of doJob assigns this state, and the switch has no case for
            /// it, so later calls in this state do nothing.
            /// </summary>
            doneError,
        };

        /// <summary>
        /// Starts at notStarted because that is the enum's zero value.
        /// </summary>
        private States state ;
        /// <summary>
        /// Packet of the step in progress. Every step that talks to the device assigns a new packet
        /// here, so Release can only free the most recent one.
        /// </summary>
        private CommPacket comm;
        /// <summary>
        /// False means the current step still has to build and send its packet. doJob clears it
        /// when it moves to the next device step, and the retry branches in WaitRequestRange,
        /// PacketInfo and CurveData clear it to send the same request again.
        /// </summary>
        private bool StateInitialized = false;
        private JobRequestData initData;
        private DtmContext context;
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;

        /// <summary>
        /// Value read by TrendAction. A value of 3 ends the job at doneOk instead of going on to
        /// trendCount.
        /// </summary>
        private int trendAction = 0;
        private int trendCount = 0;
        /// <summary>
        /// Both knr and compression start at 0 and no method of this class assigns them. With those
        /// values, RequestRange addresses index "9,0,0".
        /// </summary>
        private int knr = 0;
        private int compression = 0;
        /// <summary>
        /// Packet count reported by PacketInfo. It is non-zero whenever curveData is reached,
        /// because PacketInfo fails on 0. firstPack and lastPack are the inclusive bounds of the
        /// batch being read.
        /// </summary>
        private int anzahlPack = 0;
        private int lastPack = 0;
        private int firstPack = 0;

        /// <summary>
        /// Status of the last completed packet. On failure it goes into the error info built by
        /// GetSpecificData.
        /// </summary>
        private int commStatus;

        /// <summary>
        /// Hex text of all received curve packets, appended in packet order. Nothing clears it, so
        /// one job instance reads one trend.
        /// </summary>
        private string hexData = "";
        /// <summary>
        /// Filled by HexToCurve. xVal stays null for the layouts that have no time column.
        /// </summary>
        private int[] xVal = null;
        private float[,] yVal = null;

        /// <summary>
        /// Stays -1 unless the XML STATUS element sets it. 0 and 1 select the two write paths and
        /// any other value selects the read path. GetSpecificData uses the same test.
        /// </summary>
        int dnAction = -1;

        private TrendSensorInfo trendSensorInfo;
        private DeviceTrendV1 devTrendV1;
        private DeviceTrendInfo deviceTrendInfo;
        private ZalvarenSubDeviceId subDeviceId;
        /// <summary>
        /// Epoch used by OemTimeToMetTime and metTimeToOemTime.
        /// </summary>
        private DateTime baseTime;

        /// <summary>
        /// Parsed SpecificData. DnTrendParameterAction reads it again later. That state is entered
        /// only when dnAction is 1, which can only come from this document.
        /// </summary>
        XmlDocument xmlDoc;
        /// <summary>
        /// Set only after DnTrendParameterAction has copied the written values into devData.
        /// </summary>
        bool variablesChanged;

        /// <summary>
        /// Only stores the collaborators and prepares empty info objects. No device traffic happens
        /// until doJob runs the notStarted state.
        /// </summary>
        public CommJobDeviceTrendP2(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, DtmContext context, Parameters parList, Transactions transactionsList, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            this.initData = initData;
            this.context = context;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;

            JobType = CommJob.JobTypes.deviceTrend;
            deviceTrendInfo = new DeviceTrendInfo();
            trendSensorInfo = new TrendSensorInfo();

            baseTime = new DateTime(1970, 1, 1);
            variablesChanged = false;

             xmlDoc = null;
        }

        /// <summary>
        /// Performs one step per call. Step methods return false while their packet is still in
        /// flight, so the job only moves forward if doJob keeps being called.
        /// </summary>
        protected override void doJob()
        {
            // The cancel check runs before the switch, so a cancel takes effect on the next call
            // even while a packet is pending. That packet is not released here; Release does that.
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
                    progressData.StartPerc = 0;
                    progressData.EndPerc = 100;

                    // The device variables must contain "SubDeviceType". The parsed id decides
                    // later whether DeviceTime runs and whether TrendAttributes requests the extra
                    // medium parameter.
                    subDeviceId = new ZalvarenSubDeviceId(devData.Variables["SubDeviceType"].ValueStr);

                    // Set optimistically. SetErrorStat or the cancel branch clear it again.
                    Success = true;

                    // Copies the tag, name, serial number and type into trendSensorInfo before any
                    // device traffic. The trend file header is written from it later.
                    SetTrendSensorInfo();

                    if (initData.SpecificData != null)
                    {
                        xmlDoc = new XmlDocument();
                        // Without a resolver, loading the string cannot fetch external DTDs or
                        // entities.
                        xmlDoc.XmlResolver = null;
                        xmlDoc.LoadXml(initData.SpecificData);
                        // Selects every child element of the TBAction root.
                        XmlNodeList xnList = xmlDoc.SelectNodes("TBAction/*");

                        // Each enabled child with a STATUS element overwrites dnAction, so the
                        // last enabled one wins. int.Parse throws on a non-numeric valueStr. knr1
                        // takes the last three characters of the element name, e.g. a name ending
                        // in "001" gives 1.
                        foreach (XmlElement xe in xnList)
                        {
                            if (xe.GetAttribute("enabled") == "1")
                            {
                                int knr1 = int.Parse((xe.Name).Substring(xe.Name.Length - 3));

                                XmlElement xeec = (XmlElement)xe.SelectSingleNode("STATUS");
                                if (xeec != null)
                                    dnAction = int.Parse(xeec.GetAttribute("valueStr"));
                            }
                        }

                        // The progress weights add up to 100 on each path: one step of 100, two
                        // steps of 50, or six steps of 2 plus 88 for curveData. The deviceTime
                        // step is registered even when trendAttributes later skips it.
                        switch (dnAction)
                        {
                            case 0: // Start
                                progressData.AddStep((int)States.dnTrendAction, 100, dictionary.Text("welsalio_sId_105"));
                                state = States.dnTrendAction;
                                break;
                            case 1: //Stop
                                progressData.AddStep((int)States.dnTrendAction, 50, dictionary.Text("welsalio_sId_106"));
                                progressData.AddStep((int)States.dnTrendParameterAction, 50, dictionary.Text("welsalio_sId_106"));
                                state = States.dnTrendParameterAction;
                                break;
                            default:
                                progressData.AddStep((int)States.trendAttributes, 2, dictionary.Text("welsalio_sId_103"));
                                progressData.AddStep((int)States.deviceTime, 2, dictionary.Text("welsalio_sId_103"));
                                progressData.AddStep((int)States.setRange, 2, dictionary.Text("welsalio_sId_103"));
                                progressData.AddStep((int)States.requestRange, 2, dictionary.Text("welsalio_sId_103"));
                                progressData.AddStep((int)States.waitRequestRange, 2, dictionary.Text("welsalio_sId_103"));
                                progressData.AddStep((int)States.packetInfo, 2, dictionary.Text("welsalio_sId_103"));
                                progressData.AddStep((int)States.curveData, 88, dictionary.Text("welsalio_sId_104"));
                                state = States.trendAttributes;
                                break;
                        }

                    }
                    else
                    {
                        // Without XML, the read path starts directly and no progress steps are
                        // registered.
                        state = States.trendAttributes;
                    }
                    // Makes the first real step build its packet on its next call.
                    StateInitialized = false;
                    break;

                // After TrendAction succeeds, a read value of 3 finishes the job. Any other value
                // goes on to read the trend count.
                case States.trendAction :
                    if (TrendAction())
                    {
                        if (trendAction != 3)
                            state = States.trendCount;
                        else
                            state = States.doneOk;
                    }
                    break;

                case States.trendCount:
                    
                    if (TrendCount())
                    {
                        state = States.doneOk;
                    }
                    break;

                case States.dnTrendParameterAction:
                    progress = progressData.GetProgressInfo((int)state, 0.3, jobType);
                    if (DnTrendParameterAction())
                    {
                        state = States.dnTrendAction;
                        StateInitialized = false;
                    }
                    break;

                case States.dnTrendAction:
                    progress = progressData.GetProgressInfo((int)state, 0.7, jobType);
                    if (DnTrendAction())
                    {
                        state = States.checkTrendAction;
                        StateInitialized = false;
                    }
                    break;

                // CheckTrendAction always returns true, so this state passes straight to
                // upTrendInfo on the same call.
                case States.checkTrendAction:
                    if (CheckTrendAction())
                    {
                        state = States.upTrendInfo;
                        StateInitialized = false;
                    }
                    break;

                case States.upTrendInfo:
                    progress = progressData.GetProgressInfo((int)state, 0.7, jobType);    
                    if (UpTrendInfo())
                    {
                        state = States.doneOk;
                        StateInitialized = false;
                    }
                    break;

                case States.trendAttributes:
                    progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                    if (TrendAttributes())
                    {
                        progress = progressData.GetProgressInfo((int)state, 1, jobType);
                        // A measuring type whose numeric value is 160 reads the device clock
                        // first. All other types go straight to setRange.
                        if ((int)subDeviceId.MeasType == 160)
                            state = States.deviceTime;
                        else
                            state = States.setRange;

                        StateInitialized = false;
                    }
                    break;

                case States.deviceTime:
                    progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                    if (DeviceTime())
                    {
                        progress = progressData.GetProgressInfo((int)state, 1, jobType);
                        state = States.setRange;
                        StateInitialized = false;
                    }
                    break;

                case States.setRange:
                    progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                    if (SetRange())
                    {
                        progress = progressData.GetProgressInfo((int)state, 1, jobType);
                        state = States.requestRange;
                        StateInitialized = false;
                    }
                    break;

                case States.requestRange:
                    progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                    if (RequestRange())
                    {
                        progress = progressData.GetProgressInfo((int)state, 1, jobType);
                        state = States.waitRequestRange;
                        StateInitialized = false;
                    }
                    break;

                case States.waitRequestRange:
                    progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                    if (WaitRequestRange())
                    {
                        progress = progressData.GetProgressInfo((int)state, 1, jobType);
                        state = States.packetInfo;
                        StateInitialized = false;
                    }
                    break;

                case States.packetInfo:
                    progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                    if (PacketInfo())
                    {
                        progress = progressData.GetProgressInfo((int)state, 1, jobType);
                        state = States.curveData;
                        StateInitialized = false;
                    }
                    break;

                case States.curveData:
                    // Reports the share of packets already requested. For example, with anzahlPack
                    // 25 and lastPack 10 this is 0.4. anzahlPack cannot be 0 here because
                    // PacketInfo rejects that.
                    progress = progressData.GetProgressInfo((int)state, (double)lastPack / anzahlPack, jobType);
                    if (CurveData())
                    {
                        progress = progressData.GetProgressInfo((int)state, 1, jobType);
                        state = States.doneOk;
                    }
                    break;

                case States.doneOk:
                    // Completes progress at 100 and sets the job's final result.
                    progress = new ProgressInfo(jobType, "", 100, false);
                    Success = true;
                    jobDone = true;
                    break;

             }; // switch
        }

        #region TrendAction

        /// <summary>
        /// Reads parameter 135 at index "0,0" into trendAction. The first call only builds the
        /// upload packet and returns false. A non-zero comm status ends the job through
        /// SetErrorStat, which leaves state unchanged but sets jobDone.
        /// </summary>
        private bool TrendAction()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameter(1, 135, true, IndexBytes("0,0"));

                StateInitialized = true;
                return false;
            }

            // While the poll returns false the packet is still pending, and the same state is
            // polled again on the next doJob call.
            if (comm.PollAsync())
            {
                commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {
                    trendAction = comm.GetDataInt(1);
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
        #endregion

        #region TrendCount

        /// <summary>
        /// Reads parameter 134 at index "1,knr,3", the same parameter and index that
        /// TrendAttributes reads as the current trend amount, and stores it in trendCount.
        /// </summary>
        private bool TrendCount()
        {
            if(!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameter(1, 134, true, IndexBytes("1," + knr.ToString() + ",3"));      

                StateInitialized = true;
                return false;
            }

            if (comm.PollAsync())
            {
                 commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {
                    trendCount = comm.GetDataInt(1);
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
        #endregion

        #region DnTrendAction

        /// <summary>
        /// Writes the trend settings from the XML element TB_000/Download to the device, then
        /// mirrors them into devData. xmlDoc is always set here, because this state is entered only
        /// after the XML produced dnAction 1.
        /// </summary>
        private bool DnTrendParameterAction()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                // The path is relative to the root element. If the element is missing, the null
                // result makes GetAttribute throw.
                XmlElement xeTrendParam = (XmlElement)xmlDoc.DocumentElement.SelectSingleNode("TB_000/Download");
                string xyz = "";

                // The write indices start with 0, while TrendAttributes reads the same parameter
                // numbers with 1 in that position. GetAttribute returns an empty string for a
                // missing attribute, and that string goes to SetData unchanged.
                comm.AddParameter(1, 134, true, IndexBytes("0," + knr.ToString() + ",0"));
                xyz = xeTrendParam.GetAttribute("TrendStartConditionSel");
                comm.SetData(1, xyz);
                comm.AddParameter(2, 134, true, IndexBytes("0," + knr.ToString() + ",1"));
                xyz = xeTrendParam.GetAttribute("TrendStopConditionSel");
                comm.SetData(2, xyz);
                comm.AddParameter(4, 132, true, IndexBytes("0," + knr.ToString() + ",1"));
                xyz = xeTrendParam.GetAttribute("TrendModeSel");
                comm.SetData(4, xyz);
                comm.AddParameter(5, 132, true, IndexBytes("0," + knr.ToString() + ",2"));
                xyz = xeTrendParam.GetAttribute("TrendTemperatureRecording");
                comm.SetData(5, xyz);
                comm.AddParameter(6, 132, true, IndexBytes("0," + knr.ToString() + ",3"));
                xyz = xeTrendParam.GetAttribute("TrendStartConditionEnabled");
                comm.SetData(6, xyz);
                comm.AddParameter(7, 132, true, IndexBytes("0," + knr.ToString() + ",4"));
                xyz = xeTrendParam.GetAttribute("TrendStopConditionEnabled");
                comm.SetData(7, xyz);
                comm.AddParameter(8, 133, true, IndexBytes("0," + knr.ToString() + ",0"));
                xyz = xeTrendParam.GetAttribute("TrendSamplerateSel");
                comm.SetData(8, xyz);
                comm.AddParameter(9, 133, true, IndexBytes("0," + knr.ToString() + ",1"));
                xyz = xeTrendParam.GetAttribute("TrendTriggerDifference");
                comm.SetData(9, xyz);
                comm.AddParameter(10, 133, true, IndexBytes("0," + knr.ToString() + ",2"));
                xyz = xeTrendParam.GetAttribute("TrendStartConditionThreshold");
                comm.SetData(10, xyz);               
                comm.AddParameter(11, 133, true, IndexBytes("0," + knr.ToString() + ",3"));
                xyz = xeTrendParam.GetAttribute("TrendStopConditionThreshold");
                comm.SetData(11, xyz);
                comm.AddParameter(12, 131, true, IndexBytes("0," + knr.ToString() + ",2"));
                xyz = xeTrendParam.GetAttribute("TrendValueSel");
                comm.SetData(12, xyz);
                comm.AddParameter(13, 131, true, IndexBytes("0," + knr.ToString() + ",0"));
                xyz = xeTrendParam.GetAttribute("TrendMeasValNr");
                comm.SetData(13, xyz);
                comm.AddParameter(14, 131, true, IndexBytes("0," + knr.ToString() + ",1"));
                xyz = xeTrendParam.GetAttribute("TrendMeasValSelect");
                comm.SetData(14, xyz);
                // Slot numbers run 1, 2 and then 4 to 15. Slot 3 is not used on this packet.
                comm.AddParameter(15, 132, true, IndexBytes("0," + knr.ToString() + ",5"));
                xyz = xeTrendParam.GetAttribute("TrendStopIfFull");
                comm.SetData(15, xyz);
                                      
                StateInitialized = true;
                return false;
            }

            if (comm.PollAsync())
            {
                commStatus = comm.GetCommStatus();

                if (commStatus == 0)
                {
                    // Runs only after the device accepted the write, so devData changes only when
                    // the device did.
                    XmlElement xeTrendParam = (XmlElement)xmlDoc.DocumentElement.SelectSingleNode("TB_000/Download");

                    // Every attribute whose name matches an instance variable updates that
                    // variable and marks it validModified. Attributes without a matching variable
                    // are ignored.
                    foreach (XmlAttribute xa in xeTrendParam.Attributes)
                    {
                        InstanceVariable iv = devData.GetVariable(xa.Name);
                        if (iv != null)
                        {
                            iv.ValueStr = xa.Value;
                            iv.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                        }
                    }
                    // Tells the caller to collect devData through GetVariables.
                    variablesChanged = true;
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
/******************************************************************************/
        private bool DnTrendAction()
        {
            if (!StateInitialized)
            {
                // Writes dnAction, which is 0 or 1 on this path, to parameter 135 at index "0,0",
                // the same slot TrendAction reads.
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameter(1, 135, true, IndexBytes("0,0"));
                comm.SetData(1, dnAction.ToString());

                StateInitialized = true;
                return false;
            }

            if (comm.PollAsync())
            {
                commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {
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
/******************************************************************************/
        private bool CheckTrendAction()
        {
            // Performs no device check and always succeeds.
            return true;
        }
/******************************************************************************/
        private bool UpTrendInfo()
        {
            if (!StateInitialized)
            {
                // Reads parameter 134 at index "0,0,2" as a string into the variable
                // TrendConditionMaxCount. If that variable is absent, the value is dropped and the
                // step still succeeds.
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameter(1, 134, true, IndexBytes("0,0,2"));

                StateInitialized = true;
                return false;
            }

            if (comm.PollAsync())
            {
                commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {
                    InstanceVariable iv = devData.GetVariable("TrendConditionMaxCount");
                    if (iv != null)
                    {
                        iv.ValueStr = comm.GetDataString(1);
                        iv.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                    }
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
#endregion

        #region TrendAttributes

        /// <summary>
        /// Reads the trend configuration into deviceTrendInfo. HexToCurve later uses it to choose
        /// the record layout and the unit factor.
        /// </summary>
        private bool TrendAttributes()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameter(1, 134, true, IndexBytes("1," + knr.ToString() + ",0")); //TrendStartConditionAttr
                comm.AddParameter(2, 134, true, IndexBytes("1," + knr.ToString() + ",1")); //TrendStopConditionAttr
                comm.AddParameter(3, 134, true, IndexBytes("1," + knr.ToString() + ",4")); //TrendSampleTimeCount
                comm.AddParameter(4, 132, true, IndexBytes("1," + knr.ToString() + ",1")); //TrendModeSelect
                comm.AddParameter(5, 132, true, IndexBytes("1," + knr.ToString() + ",2")); //TemperatureRecording
                comm.AddParameter(6, 132, true, IndexBytes("1," + knr.ToString() + ",3")); //StartConditionEnable
                comm.AddParameter(7, 132, true, IndexBytes("1," + knr.ToString() + ",4")); //StopConditionEnable
                comm.AddParameter(8, 133, true, IndexBytes("1," + knr.ToString() + ",0")); //TrendSampleRate
                comm.AddParameter(9, 133, true, IndexBytes("1," + knr.ToString() + ",1")); //TrendStartTriggerDifference
                comm.AddParameter(10, 133, true, IndexBytes("1," + knr.ToString() + ",2")); //TrendStartConditionThreshold
                comm.AddParameter(11, 133, true, IndexBytes("1," + knr.ToString() + ",3")); //TrendStopConditionThreshold
                comm.AddParameter(12, 131, true, IndexBytes("1," + knr.ToString() + ",2")); //TrendValueSelect
                comm.AddParameter(13, 131, true, IndexBytes("1," + knr.ToString() + ",0")); //TrendValueNumber
                comm.AddParameter(14, 131, true, IndexBytes("1," + knr.ToString() + ",1")); //TrendValueFromDevice
                comm.AddParameter(15, 132, true, IndexBytes("1," + knr.ToString() + ",5")); //StopOnWriteOverflow
                comm.AddParameter(16, 134, true, IndexBytes("1," + knr.ToString() + ",3")); //CurAmountTrends
                // Slot 17 is requested only for the two relative and absolute pressure types. The
                // response handling checks the same condition before reading it.
                if( subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel 
                          || subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs)
                    comm.AddParameter(17, 90, true, IndexBytes("1,96,1")); //Medium Consistency
                
                
                StateInitialized = true;
                return false;
            }

            if(comm.PollAsync())
            {
                commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {
                    // Response slots map one to one to the request slots built above. Slots 9 to
                    // 11 are read as floats, all the others as ints.
                    deviceTrendInfo.TrendMerkmalStart = comm.GetDataInt(1);
                    deviceTrendInfo.TrendMerkmalStop = comm.GetDataInt(2);
                    deviceTrendInfo.TrendMerkmalMeh = comm.GetDataInt(3);
                    deviceTrendInfo.TrendOptionModus = comm.GetDataInt(4);
                    deviceTrendInfo.TrendOptionTemp = comm.GetDataInt(5);
                    deviceTrendInfo.TrendOptionStart = comm.GetDataInt(6);
                    deviceTrendInfo.TrendOptionStop = comm.GetDataInt(7);
                    deviceTrendInfo.TrendMerkmalRaster = comm.GetDataInt(8);
                    deviceTrendInfo.TrendMerkmalDifferenz = comm.GetDataFloat(9);
                    deviceTrendInfo.TrendMerkmalStartVal = comm.GetDataFloat(10);
                    deviceTrendInfo.TrendMerkmalStopVal = comm.GetDataFloat(11);
                    deviceTrendInfo.TrendMesswertAuswahl = comm.GetDataInt(12);
                    deviceTrendInfo.TrendMesswertNr = comm.GetDataInt(13);
                    deviceTrendInfo.TrendMesswertSelect = comm.GetDataInt(14);
                    deviceTrendInfo.TrendOptionStopAuto = comm.GetDataInt(15);
                    deviceTrendInfo.TrendAktAnzahl = comm.GetDataInt(16);
                    deviceTrendInfo.DtmVersion = context.DtmVersion;

                    // Gets the method set for the context's function namespace. The cast throws if
                    // that set is not a PlicsMethods.
                    PlicsMethods pm = (PlicsMethods)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    DtmMethodArgument dma = new DtmMethodArgument(devData, context, dictionary, 0, parList);

                    SelectionList trendValSel = pm.GTrendMesswertAuswahl(dma);
                    // Maps the three selector values to a selection-list key and looks up its
                    // label and value format. Any exception here is swallowed, leaving
                    // TrendValueTextId and TrendValueFormat unchanged, and the step still
                    // succeeds.
                    try
                    {
                        int v = pm.GetDeviceTrendModeSelectionForParameter(deviceTrendInfo.TrendMesswertNr, deviceTrendInfo.TrendMesswertSelect, deviceTrendInfo.TrendMesswertAuswahl, context);
                        deviceTrendInfo.TrendValueTextId = trendValSel.Items[v.ToString()].LabelId;
                        deviceTrendInfo.TrendValueFormat = pm.TrendValueFormat(dma, deviceTrendInfo.TrendMesswertNr, deviceTrendInfo.TrendMesswertSelect, deviceTrendInfo.TrendMesswertAuswahl, deviceTrendInfo.TrendMerkmalMeh);
                    }
                    catch
                    {
                    }

                    // Fixed text id and format for the temperature channel.
                    deviceTrendInfo.TrendTempTextId = "19";
                    
                    deviceTrendInfo.TrendTempFormat = 1;

                    // The id is rebuilt from the current SubDeviceType so that the Density check
                    // matches the condition used when slot 17 was added.
                    subDeviceId = new ZalvarenSubDeviceId(devData.Variables["SubDeviceType"].ValueStr);
                    if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel
                              || subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs)
                        deviceTrendInfo.Density = comm.GetDataInt(17);
                    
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
#endregion

        /// <summary>
        /// Reads year, month, day, hour, minute and second from parameter 68, index "0,k,1,0" for k
        /// from 0 to 5. The DateTime constructor throws for out-of-range parts such as month 0. The
        /// time is then converted to seconds since 1970, e.g. 2000-01-01 00:00:00 gives 946684800.
        /// </summary>
        public bool DeviceTime()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameter(1, 68, true, IndexBytes("0,0,1,0"));
                comm.AddParameter(2, 68, true, IndexBytes("0,1,1,0"));
                comm.AddParameter(3, 68, true, IndexBytes("0,2,1,0"));
                comm.AddParameter(4, 68, true, IndexBytes("0,3,1,0"));
                comm.AddParameter(5, 68, true, IndexBytes("0,4,1,0"));
                comm.AddParameter(6, 68, true, IndexBytes("0,5,1,0"));

                StateInitialized = true;
                return false;
            }

            if (comm.PollAsync())
            {
                commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {
                    DateTime oemTime = new DateTime(comm.GetDataInt(1), comm.GetDataInt(2), comm.GetDataInt(3), comm.GetDataInt(4), comm.GetDataInt(5), comm.GetDataInt(6));
                    long metTime = OemTimeToMetTime(oemTime);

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
#region SetRange

        /// <summary>
        /// Writes the two values of parameter 142 at "9,knr,0,50" and "9,knr,1,50". PacketInfo
        /// later reads index "9,knr,0,51" of the same parameter.
        /// </summary>
        public bool SetRange()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameter(1, 142, true, IndexBytes("9," + knr.ToString() + ",0,50"));
                comm.SetData(1, "-1000000");
                comm.AddParameter(2, 142, true, IndexBytes("9," + knr.ToString() + ",1,50"));
                comm.SetData(2, "0");
      
                StateInitialized = true;
                return false;
            }

            if (comm.PollAsync())
            {
                commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {                                               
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
#endregion SetRange

        #region RequestRange
        /// <summary>
        /// Writes "1" to parameter 141 at "9,knr,compression". WaitRequestRange and PacketInfo read
        /// that same slot back as a status.
        /// </summary>
        public bool RequestRange()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameter(1, 141, true, IndexBytes("9," + knr.ToString() + "," + compression.ToString()));
                comm.SetData(1, "1");

                StateInitialized = true;
                return false;
            }

            if (comm.PollAsync())
            {
                commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {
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
#endregion

        #region WaitRequestRange
        /// <summary>
        /// Polls the status set by RequestRange until the device reports it.
        /// </summary>
        public bool WaitRequestRange()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameter(1, 141, true, IndexBytes("9," + knr.ToString() + "," + compression.ToString()));

                StateInitialized = true;
                return false;
            }

            if (comm.PollAsync())
            {
                commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {
                    // 0 means ready. 1 means busy, so StateInitialized is cleared and the next
                    // call sends a fresh read. This repeats with no retry limit until another
                    // value arrives or the job is cancelled. 2 and every other value end the job.
                    if (comm.GetDataInt(1) == 0)
                    {
                        return true;
                    }
                    else if (comm.GetDataInt(1) == 1)
                    {
                        StateInitialized = false;
                        return false;
                    }
                    else if (comm.GetDataInt(1) == 2)
                    {
                        SetErrorStat();
                        return false;
                    }
                    else
                    {
                        SetErrorStat();
                        return false;
                    }
                }
                else
                {
                    SetErrorStat();
                    return false;
                }

            }

            return false;
        }
#endregion WaitRequestRange

        #region PacketInfo
        /// <summary>
        /// Reads the range status again, along with the packet count (parameter 143) and a time
        /// offset (parameter 142 at "9,knr,0,51"). Status 1 re-reads, just as in WaitRequestRange.
        /// </summary>
        public bool PacketInfo()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameter(1, 141, true, IndexBytes("9," + knr.ToString() + "," + compression.ToString()));
                comm.AddParameter(2, 143, true, IndexBytes("9," + knr.ToString() + "," + compression.ToString()));
                comm.AddParameter(3, 142, true, IndexBytes("9," + knr.ToString() + ",0,51"));

                StateInitialized = true;
                return false;
            }

            if (comm.PollAsync())
            {
                commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {
                    if (comm.GetDataInt(1) == 0)
                    {

                        // The offset is taken as seconds and divided by 86400 to get days, the
                        // OADate unit, then added to the current local time. For example, -3600
                        // gives one hour before now.
                        double metTime = (double)comm.GetDataFloat(3) / 86400 + DateTime.Now.ToOADate();

                        // Converts the local start time to UTC before storing it as an OADate in
                        // deviceTrendInfo.
                        DateTime startTime = DateTime.FromOADate(metTime).ToUniversalTime();
                        deviceTrendInfo.TrendStartTime = startTime.ToOADate();

                        anzahlPack = comm.GetDataInt(2);

                        // A trend with no packets fails here. This also keeps the curveData
                        // progress division and the batching away from a zero count.
                        if (anzahlPack == 0)
                        {
                            SetErrorStat();
                            return false;
                        }

                        // CurveData starts its first batch at packet 0.
                        firstPack = 0;

                        return true;
                    }
                    else if (comm.GetDataInt(1) == 1)
                    {
                        StateInitialized = false;
                        return false;
                    }
                    else if (comm.GetDataInt(1) == 2)
                    {
                        SetErrorStat();
                        return false;
                    }
                    else
                    {
                        SetErrorStat();
                        return false;
                    }
                }
                else
                {
                    SetErrorStat();
                    return false;
                }
            }

            return false;
        }
#endregion

        #region CurveData
        /// <summary>
        /// Fetches the packets in batches of up to 11, from firstPack to lastPack inclusive. With
        /// 25 packets the batches are 0 to 10, 11 to 21 and 22 to 24. After the last batch, the
        /// collected hex is decoded.
        /// </summary>
        public bool CurveData()
        {
            if(!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                lastPack = firstPack + 10;
                if(lastPack > (anzahlPack -1))
                    lastPack = anzahlPack -1;
                
                for (int i = firstPack; i <= lastPack; ++i)
                {
                    byte[] ba = new byte[4];
                    // Only the first two bytes of the converted packet number are used, as the
                    // last two parts of the index.
                    ba = ByteArray.LongToBytesVVO2(i.ToString());
                    // Request slots are numbered from 1 within each batch, e.g. packet 11 of the
                    // second batch uses slot 1.
                    comm.AddParameter((i - firstPack) + 1, 136, true, IndexBytes("9," + knr.ToString() + "," + compression.ToString() + ","+ ba[0] + "," +  ba[1] ));
                }
                
                StateInitialized = true;
                return false;
            }

            if (comm.PollAsync())
            {
                commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {
                    for (int i = firstPack; i <= lastPack; ++i)
                    {
                        byte[] bA = new byte[16];
                        // Each slot's bytes are appended as hex in packet order. The record
                        // offsets in HexToCurve rely on this order.
                        bA = comm.GetDataArray((i - firstPack) + 1);
                        hexData += ByteArray.BytesToHex(bA);   
                    }
                    
                    // The last batch ends exactly at anzahlPack - 1 because of the clamp above.
                    if(lastPack == anzahlPack -1)
                    {
                        if (HexToCurve())
                            return true;
                        
                        SetErrorStat();
                        return false;  
                    }
                    else
                    {
                        // Continues with the next packet. Clearing StateInitialized makes the next
                        // call build the next batch's request.
                        firstPack = lastPack +1;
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

            return false;
        }
#endregion


         /// <summary>
         /// Splits hexData into fixed-size records and decodes each into y values, an optional time
         /// and a status bit string, then writes them to the trend file.
         /// </summary>
         private bool HexToCurve()		                                    
        {
            // Uses the trend count read in TrendAttributes. Records that are skipped below
            // decrement deviceTrendInfo.TrendAktAnzahl, while this local count and the array sizes
            // stay unchanged.
            int curveCount = deviceTrendInfo.TrendAktAnzahl;
            int curveOut = 0;
            int curveStep = 0;
            
            // With temperature recording on, the layout is 3 (mode 0) or 4 (other modes).
            // Otherwise it is 1 (mode 0) or 2 (other modes).
            if (deviceTrendInfo.TrendOptionTemp == 1)
            {
                if (deviceTrendInfo.TrendOptionModus == 0)
                    curveOut = 3;   //xyyy
                else
                    curveOut = 4;   //xxyyyy
            }
            else
            {
                if (deviceTrendInfo.TrendOptionModus == 0)
                    curveOut = 1;   //yy
                else
                    curveOut = 2;   //xyy
            }

            // One status string per record. Skipped records leave their entry null and their array
            // values at 0.
            string[] status = new string[curveCount];
            switch (curveOut)
            {
                default:
                    break;
                case 1:    //yy
                    yVal = new float[1, curveCount];
                    // curveStep counts hex characters, two per byte: 10, 14, 14 and 18 characters
                    // are records of 5, 7, 7 and 9 bytes.
                    curveStep = 10;
                    break;
                case 2:    //xyy
                    xVal = new int[curveCount];
                    yVal = new float[1, curveCount];
                    curveStep = 14;
                    break;
                case 3:    //xyyy
                    yVal = new float[2, curveCount]; 
                    curveStep = 14;
                    break;
                case 4:    //xxyyyy
                    xVal = new int[curveCount];
                    yVal = new float[2, curveCount]; 
                    curveStep = 18;
                    break;
            }

            if (curveCount > 0)
            {

                // Kurven umrechnen
                string curveStr = "";
                bool er;
                for (int curveNr = 0; curveNr <= curveCount -1;  curveNr++)
                {
                    // A record that would run past the end of hexData counts as missing and
                    // reduces the stored trend count.
                    if (hexData.Length >= ((curveNr +1)  * curveStep))
                    {
 
                        // Record n starts at n * curveStep. For example, with step 14, record 2
                        // spans characters 28 to 41.
                        curveStr = hexData.Substring(curveNr * curveStep, curveStep);

                        string zeroString = new string ('0', curveStep); 
                        // An all-zero record counts as empty and is skipped in the same way as a
                        // missing one.
                        if (curveStr != "" && curveStr != zeroString)
                        {
                            byte[] val1VVO2Hex = new byte[4];
                            // The first four bytes hold the measured value as a float. It is
                            // scaled by the unit factor for the configured trend unit.
                            val1VVO2Hex = ByteArray.HexToBytes(curveStr.Substring(0, 8));
                            float val1VVO2Value = ByteArray.BytesToFloatVVO2(val1VVO2Hex) * (float)TrendUnitConversionFakt();
                            // The fifth byte holds the status. It is written out as 8 binary
                            // digits and reversed so that bit 0 comes first, e.g. "05" gives
                            // "00000101", which becomes "10100000".
                            status[curveNr] = ByteArray.ReverseString(Convert.ToString(Convert.ToInt16(curveStr.Substring(8, 2), 16), 2).PadLeft(8, '0'));

                            switch (curveOut)
                            {
                                default:
                                    break;

                                case 1:     // y
                                    yVal[0, curveNr] = val1VVO2Value;
                                    break;

                                case 2:     // xy
                                    yVal[0, curveNr] = val1VVO2Value;
                                    byte[] val2VVO2Hex = new byte[4];
                                    val2VVO2Hex = ByteArray.HexToBytes(curveStr.Substring(10, 4));
                                    // Layout 2 takes bytes 6 and 7 of the record (characters 10 to
                                    // 13) as the time value.
                                    xVal[curveNr] = (int)ByteArray.MergeBytesToLongVVO2(val2VVO2Hex[0], val2VVO2Hex[1], 0, 0); // Zeit *10 +  Startzeit
                                    break;

                                case 3:     // yy
                                    yVal[0, curveNr] = val1VVO2Value;
                                    byte[] temp3VVO2Hex = new byte[4];
                                    temp3VVO2Hex = ByteArray.HexToBytes(curveStr.Substring(10, 4));
                                    // Layout 3 stores temperature in tenths in the same bytes. For
                                    // example, a raw value of 235 becomes 23.5.
                                    yVal[1, curveNr] = ((float)ByteArray.MergeBytesToLongVVO2(temp3VVO2Hex[0], temp3VVO2Hex[1], 0, 0) / 10);              // Temperatur *10
                              
                                    break;

                                case 4:     // xyy
                                    yVal[0, curveNr] = val1VVO2Value;
                                    byte[] time4VVO2Hex = new byte[4];
                                    time4VVO2Hex = ByteArray.HexToBytes(curveStr.Substring(10, 4));
                                    // Layout 4 has the time in characters 10 to 13 and the
                                    // temperature, in tenths, in characters 14 to 17.
                                    xVal[curveNr] = (int)ByteArray.BytesToLongVVO2(time4VVO2Hex); // Zeit *10 +  Startzeit
                                    byte[] temp4VVO2Hex = new byte[4];
                                    temp4VVO2Hex = ByteArray.HexToBytes(curveStr.Substring(14, 4));
                                    yVal[1, curveNr] = ((float)ByteArray.MergeBytesToLongVVO2(temp4VVO2Hex[0], temp4VVO2Hex[1], 0, 0) / 10);              // Temperatur *10
                              
                                    break;
                            }
                        }
                        else
                        {
                            deviceTrendInfo.TrendAktAnzahl--;	// leerer Datensatz wird übersprungen
                        }

                    }
                    else
                    {
                        deviceTrendInfo.TrendAktAnzahl--;
                    }
                }


                devTrendV1 = new DeviceTrendV1();
                // The file goes into the temp folder under the serial number plus "_trend".
                // GetSpecificData reports the path built from the same two parts.
                devTrendV1.Filename = devData.GetVariable("Serialnumber").ValueStr + "_trend";
                devTrendV1.Filepath = Path.GetTempPath();

                er = devTrendV1.OpenFile(devTrendV1.Filepath, devTrendV1.Filename);

                // Receives arrays sized to the original count, together with deviceTrendInfo,
                // whose TrendAktAnzahl has been reduced by every skipped record.
                er = devTrendV1.SetValue(xVal, yVal, status, deviceTrendInfo, trendSensorInfo);

                er = devTrendV1.CloseFile();

            }
            // If the count is 0 or less, no file is written and the method still reports success.
            return true;
        }

    
        /// <summary>
        /// Returns the factor that converts a raw trend value into the configured trend unit, or
        /// 1.0 when no rule below matches. It is evaluated once per record and reads SubDeviceType
        /// each time.
        /// </summary>
        private double TrendUnitConversionFakt()
        {
            double fakt = 1.0;
            int tMeh = deviceTrendInfo.TrendMerkmalMeh;
            ZalvarenSubDeviceId vsdID = new ZalvarenSubDeviceId(devData.GetVariable("SubDeviceType").ValueStr);
                
                switch (deviceTrendInfo.TrendMesswertAuswahl)
                {
                    case 0 : //Levelindikation
                    case 4 :
                        switch (vsdID.MeasType)
                        {
                            case ZalvarenSubDeviceId.MeasuringTypes.puls: 
                            case ZalvarenSubDeviceId.MeasuringTypes.son:
                            case ZalvarenSubDeviceId.MeasuringTypes.flex:
                            case ZalvarenSubDeviceId.MeasuringTypes.cap:
                                // For these measuring types, only unit 44 is converted, from unit
                                // 45.
                                if (tMeh == 44)
                                    fakt = UnitConversionTable.ConvertUnit((double)1.0, 45, tMeh);
                                break;

                            case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                            case ZalvarenSubDeviceId.MeasuringTypes.barRel:
							case ZalvarenSubDeviceId.MeasuringTypes.barDif:

                                // The checks run in this order and the first match sets the
                                // factor. A unit outside all three classes keeps the factor at
                                // 1.0.
                                if (UnitConversionTable.IsSameClass(tMeh, 45))
                                        fakt = UnitConversionTable.ConvertUnit((double)1.0, 45, tMeh);
                                else if (UnitConversionTable.IsPressureUnit(tMeh))
                                        fakt = UnitConversionTable.ConvertUnit((double)1.0, 7, tMeh);
                                else if (UnitConversionTable.IsSameClass(tMeh, 73))
                                        fakt = UnitConversionTable.ConvertUnit((double)1.0, 73, tMeh);

                                break;
                        }
                        break;
                      
                    // Selection 17 is converted only for the proTrac type.
                    case 17:
                        switch(vsdID.MeasType)
                        {
                            case ZalvarenSubDeviceId.MeasuringTypes.proTrac: 

                                if (UnitConversionTable.IsSameClass(tMeh, 73))
                                    fakt = UnitConversionTable.ConvertUnit((double)1.0, 73, tMeh);
                                else if (UnitConversionTable.IsSameClass(tMeh, 28))
                                    fakt = UnitConversionTable.ConvertUnit((double)1.0, 28, tMeh);
                                break;
                        }
                break;		
                         
                    default:
                    break;
                }
                return fakt;
        }

        /// <summary>
        /// Each of the four variables must exist, because ValueStr is read from the GetVariable
        /// result directly.
        /// </summary>
        private void SetTrendSensorInfo()
        {
            trendSensorInfo.Tag = devData.GetVariable("DeviceTag").ValueStr;
            trendSensorInfo.DeviceName = devData.GetVariable("DeviceName").ValueStr;
            trendSensorInfo.SerialNumber = devData.GetVariable("Serialnumber").ValueStr;
            trendSensorInfo.DeviceTypeNo = devData.GetVariable("SubDeviceType").ValueStr;
        }

        /// <summary>
        /// Returns whole seconds since 1970-01-01 with the fraction truncated, e.g. 1970-01-02
        /// 00:00:30.7 gives 86430.
        /// </summary>
        private long OemTimeToMetTime(DateTime oemTime)
        {
            return (long)(oemTime - baseTime).TotalSeconds;
        }

        /// <summary>
        /// Inverse of OemTimeToMetTime, e.g. 86400 gives 1970-01-02 00:00:00.
        /// </summary>
        private DateTime metTimeToOemTime(long metTime)
        {
            return baseTime.AddSeconds(metTime);
        }

        /// <summary>
        /// On success, the read path returns the trend file path and the write paths return an
        /// empty string. On failure, the error info carries the last comm status and lastError.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (Success) //success
            {
                // Mirrors the dnAction test in doJob, so only the read path, the one that created
                // a trend file, reports a path.
                if (dnAction != 0 && dnAction != 1)
                {
                    res.SpecificData = Path.Combine(Path.GetTempPath(), devData.GetVariable("Serialnumber").ValueStr + "_trend");                
                }
                else
                {
                    res.SpecificData = "";
                }
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        /// <summary>
        /// Frees only the packet of the current or last step. Earlier packets were already replaced
        /// in the comm field.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// Ends the job as failed without changing state or lastError, so polling stops at
        /// whichever step failed.
        /// </summary>
        private void SetErrorStat()
        {
            Success = false;
            jobDone = true;
        }

        /// <summary>
        /// Returns the same instance that DnTrendParameterAction and UpTrendInfo update.
        /// </summary>
        public override InstanceVariables GetVariables()
        {
            return devData;
        }

        /// <summary>
        /// True only after a successful settings write.
        /// </summary>
        public override bool VariablesChanged
        {
            get { return variablesChanged; }
        }
             
    }
}
