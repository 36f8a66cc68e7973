/*
 * Reads a mobile device's live values into an XML document and can also set its clock, working as
 * a state machine in which each doJob call moves at most one state forward. The job builds or
 * refreshes the XML list, sends one upload packet, and copies the replies into the XML by
 * position. It can then run extra communication statistics, write the device clock and read it
 * back, and finally mark itself done. One CommPacket field is carried from step to step through
 * NextCommPacket, and StateInitialized tells a step whether its packet has already been built. Job
 * parameters and new device data are queued from outside and applied only at the start of a cycle;
 * restart turns a finished job back to notStarted so the cycle runs again.
 */
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System;
using System.Xml;
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Each instance keeps its own device data, XML list and clock bookkeeping between cycles. A
    /// restarted job therefore keeps its last values, time offsets and build count.
    /// </summary>
    public class CommJobDynValuesPMobileJob : CommJob
    {
        /// <summary>
        /// Current packet for whichever step is running. It is null until SetDynParam runs, each
        /// step replaces it through NextCommPacket, and a cancel or pause releases it and sets it
        /// back to null.
        /// </summary>
        private CommPacket comm;

        /// <summary>
        /// The values follow the order in which doJob walks through them. done can be reached
        /// early, from an error or a cancel, as well as after timeInfos.
        /// </summary>
        private enum States
        {
            notStarted  = 0,
            setDynParam = 1,
            getDynParam = 2,
            commStatisics = 3,
            setTime = 4,
            timeInfos = 5,
            done = 6
        };

        /// <summary>
        /// Set to 0 here and on every completed poll in GetDynParam, then written to the root's
        /// "simulation" attribute.
        /// </summary>
        private int onlineSimuInfo;
        /// <summary>
        /// Sub-step of SetTime: false while the clock download is pending, true while the follow-up
        /// upload is pending.
        /// </summary>
        private bool timeSubStateLoadCC;
        private States state;
        /// <summary>
        /// False means the current step has not built its packet yet. doJob clears it on every move
        /// to a step that builds packets lazily.
        /// </summary>
        private bool StateInitialized = false;
        /// <summary>
        /// Last status reported by the packet. GetDynParam and GetSpecificData treat values above 1
        /// as an error, while TimeInfos accepts only 0.
        /// </summary>
        private int commStatus;
        /// <summary>
        /// An empty InnerXml tells the notStarted step to build the list from scratch instead of
        /// updating it.
        /// </summary>
        private XmlDocument dynVarList;
        private Parameters parList;
        private InstanceVariables devData;
        private InstanceVariables newDevData;
        private DtmContext context;
        private DynValuesPMobileList dynValuesPMobileList;
        /// <summary>
        /// Raised before each full build and stamped as the root's "build" attribute, so the first
        /// build carries "1" and the next full build "2".
        /// </summary>
        private int buildCnt;

        /// <summary>
        /// Set from an AdditionalDiagnosisInfo job parameter; it decides whether CommStatistics
        /// starts an SbStatisticsPM run.
        /// </summary>
        private bool loadAddDiagnosisInfo;
        /// <summary>
        /// Raw parameter XML strings waiting to be applied. The queue is guarded by lock(this) in
        /// both SetJobParameter and checkNewParameter.
        /// </summary>
        private ArrayList newJobParameterXml;
        /// <summary>
        /// Non-null only while a statistics run is in progress, across several CommStatistics
        /// calls.
        /// </summary>
        private SbStatisticsPM sbStat;

        /// <summary>
        /// Set by a SetTime job parameter and cleared once SetTime has finished both of its
        /// packets.
        /// </summary>
        private bool setTimeRequest;
        /// <summary>
        /// Offset in seconds that SetTime adds to the PC clock before writing it to the device.
        /// </summary>
        private double newTimeDifference;
        /// <summary>
        /// Device clock minus PC clock in seconds, measured at the last real clock readback and
        /// reused on cycles that skip the readback.
        /// </summary>
        private double actualTimeDifference;
        /// <summary>
        /// Estimated device start time, computed as now minus the on-time the device reported.
        /// </summary>
        private DateTime metStartTime;
        private string newTimeFormat;
        private string currentTimeFormat;  
        /// <summary>
        /// True means TimeInfos reads the clock from the device; false means it extrapolates from
        /// actualTimeDifference. It starts as true, so the first cycle always reads the clock.
        /// </summary>
        private bool newTimeUploadRequired;
        /// <summary>
        /// Counts real clock readbacks on top of its starting value and is reported in the
        /// SystemTimeDifference element.
        /// </summary>
        private int timeUploadCount;

        private ZalvarenSubDeviceId id;

        /// <summary>
        /// Raised from SetTime to report the TimeFormat that was written and the ChangeCounterSb
        /// value read afterwards.
        /// </summary>
        internal event EditVariableEventDelegate OnEditVariable;         

        /// <summary>
        /// Merges the caller's device data into a new InstanceVariables of its own instead of
        /// keeping the caller's reference. The XML list stays empty, so the first cycle performs a
        /// full build.
        /// </summary>
        public CommJobDynValuesPMobileJob
        (
            JobRequestData initData
            , NetCommWrapper commServer
            , InstanceVariables devData
            , Parameters parList
            , Transactions transactionsList    
            , DtmContext context
            , TextProvider dictionary
        ) : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.dynamicValues;
            state = States.notStarted;
            this.devData = new InstanceVariables(true);
            this.devData.Merge(devData);
            this.parList = parList;
            this.context = context;
            dynVarList = new XmlDocument();

            id = new ZalvarenSubDeviceId(context.DeviceTypeId);

            onlineSimuInfo = 0;
            loadAddDiagnosisInfo = false;
            timeUploadCount = 123;
            newTimeUploadRequired = true;

            newJobParameterXml = new ArrayList();
            devDataChanged = false;

            // Stays "0" until a clock readback on a device where TimeFormatAvailable is true
            // replaces it.
            currentTimeFormat = "0";
        }

        //set instanceObjects as soon as possible
        public override void NewDevData(InstanceVariables newDevData)
        {
            this.newDevData = new InstanceVariables(true);
            this.newDevData.Merge(newDevData);
            devDataChanged = true;
        }

        /// <summary>
        /// Only queues the string. checkNewParameter drains the queue at the next notStarted step,
        /// so the parameter takes effect in the following cycle.
        /// </summary>
        public override void SetJobParameter(string jobParameterXml)
        {
            lock (this)
            {
                newJobParameterXml.Add(jobParameterXml);
            }
        }

        /// <summary>
        /// A cancel or pause is checked before the state switch, so it takes effect on the next
        /// call whatever step is running. Both release the packet and end the job; a cancel fails
        /// with "Canceled", while a pause counts as success with an empty error.
        /// </summary>
        protected override void doJob()
        {
            if (releaseRequest)
            {
                if (comm != null)
                {
                    comm.Release();
                    comm = null;
                }
                state = States.done;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else if (pauseRequest)
            {
                if (comm != null)
                {
                    comm.Release();
                    comm = null;
                }
                state = States.done;
                lastError = "";
                Success = true;
                jobDone = true;
            }
            else
            {
                switch (state)
                {
                    case States.notStarted:
                        pauseRequest = false;
                        // New device data is merged before the list is rebuilt. Swapping in an
                        // empty document forces the full-build branch below.
                        if (devDataChanged)
                        {
                            devData.Merge(newDevData);
                            dynVarList = new XmlDocument();
                            devDataChanged = false;
                        }

                        checkNewParameter();

                        // The else branch can rely on dynValuesPMobileList being set, because
                        // dynVarList only gets content from the full build.
                        if (dynVarList.InnerXml == "")
                        {                            
                            dynValuesPMobileList = new DynValuesPMobileList(context, devData, parList, dictionary);
                            String dvListStr = dynValuesPMobileList.DynList();
                            dynVarList.LoadXml(dvListStr);
                            dynVarList.DocumentElement.SetAttribute("build", (++buildCnt).ToString());
                        }
                        else
                        {                            
                            String dvUpdateListStr = dynValuesPMobileList.UpdateDynList(1); // depends on ApplicationCode
                            dynVarList.LoadXml(dvUpdateListStr);
                        }
                        // SetDynParam only queues the request; its reply is collected by the
                        // getDynParam step.
                        state = States.setDynParam;
                        break;
                    case States.setDynParam:
                        SetDynParam();
                        state = States.getDynParam;
                        StateInitialized = false;
                        break;
                    case States.getDynParam:
                        if (GetDynParam())
                        {
                            // GetDynParam also returns true after a communication error, once
                            // setCommError has already set done. This check keeps done from being
                            // overwritten.
                            if (state != States.done)
                            {
                                state = States.commStatisics;
                                StateInitialized = false;
                            }
                        }
                        break;
                    case States.commStatisics:
                        if (CommStatistics())
                        {
                            // CommStatistics can switch to done through SetErrorStat while still
                            // returning true, so the same guard applies here.
                            if (state != States.done)
                            {
                                state = States.setTime;
                                StateInitialized = false;
                            }
                        }
                        break;
                    case States.setTime:
                        // SetTime returns true at once when no SetTime parameter is pending, so
                        // this step is skipped.
                        if (SetTime())
                        {
                            state = States.timeInfos;
                            StateInitialized = false;
                        }
                        break;
                    case States.timeInfos:
                        // On a bad status, TimeInfos calls SetErrorStat and returns false, so the
                        // state stays done and Success stays false.
                        if (TimeInfos())
                        {
                            state = States.done;
                            StateInitialized = false;
                            Success = true;
                        }
                        break;
                    case States.done:
                        // Success has already been set by the path that led here, either true
                        // after timeInfos or false from an error.
                        progress = new ProgressInfo(jobType, "", 100, false);
                        jobDone = true;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// For status 0 or 1, the XML goes out as it is. Otherwise the caller receives a copy that
        /// is flagged commError="1", with its values blanked, the error info attached and Status
        /// set to the error code. dynVarList itself keeps its last good values.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            CsrDynValues csrDynValues = new CsrDynValues();
            csrDynValues.Status = "0";
            if (commStatus <= 1)
            {
                csrDynValues.XmlData = dynVarList.InnerXml;
                res.SpecificData = csrDynValues;
            }
            else
            {
                // generates "---" dynValue-Bindings instead of OK or Status-Text
                XmlDocument emptyDynVarList = new XmlDocument();
                emptyDynVarList.LoadXml(dynVarList.InnerXml);
                emptyDynVarList.DocumentElement.SetAttribute("commError", "1");
                // The XPath reaches only elements exactly two levels below DynValues. Grouping
                // elements such as NET_STATISTIK are blanked, but their own children, such as SMS,
                // keep their values.
                foreach (XmlNode variable in emptyDynVarList.SelectNodes("DynValues/*/*"))
                {
                    XmlElement element = variable as XmlElement;
                    // 140 is the ValueCode for ---
                    if (variable.Name == "STATUS" || variable.Name == "MstSTATUS")
                        element.SetAttribute("valueStr", "140");
                    else
                        element.SetAttribute("valueStr", "");
                    element.SetAttribute("valueStrFm", "---");
                }
                
                res.ErrInfo = new CsrErrorInfo
                (
                    commStatus.ToString()
                    , lastError
                );
                
                csrDynValues.XmlData = emptyDynVarList.InnerXml;
                csrDynValues.Status = commStatus.ToString();
                res.SpecificData = csrDynValues;
            }
        }

        /// <summary>
        /// Ends the job as failed. Unlike a cancel, it does not release the current packet.
        /// </summary>
        private void SetErrorStat()
        {
            state = States.done;
            Success = false;
            jobDone = true;
        }

        /// <summary>
        /// Has an effect only on a finished job. dynVarList is not cleared, so the next cycle takes
        /// the update path unless new device data arrived.
        /// </summary>
        protected override void restart()
		{
			if(state == States.done)
			{
				pauseRequest = false;
				state = States.notStarted;
			}
		}

		public override void Release()
		{
			if (comm!=null)
				comm.Release();
		}
               
        /// <summary>
        /// Queues the parameters in one upload packet, numbered 1, 2, 3 in order. GetDynParam reads
        /// the replies with a running index, so every addition, removal or reordering here must be
        /// mirrored there. Without the "S" and "T" extras there are 21 parameters and 21 reads; "S"
        /// adds one and "T" adds two.
        /// </summary>
        private void SetDynParam()
        {
			PlicsmobileFunctions plicsMobile = new PlicsmobileFunctions();
			
            int paramCnt = 0;

            comm = NextCommPacket(comm, NetCommWrapper.Command.upload);

            comm.AddParameter(++paramCnt, 8, true, IndexBytes("7,1,0"));

            // WRITE MET0 (Capabilities)-> Disable DNS  @sid_138
            comm.AddParameter(++paramCnt, 72, true, IndexBytes("1,1"));

            // WRITE SmsPassword
            comm.AddParameter(++paramCnt, 151, true, IndexBytes("11, 0"));

                        
            // @sid_141 SIM CARD ID
            comm.AddParameter(++paramCnt, 27, true, IndexBytes("0, 251, 2, 2")); //command, id of ext. F-Object, Read F-Object
            comm.AddParameter(++paramCnt, 118, true, IndexBytes("0, 2, 1")); //command, ParamIndex (auf F-Object), Anzhal Elem.

             // @sid_619 SIM CARD CONFIGURATION
            comm.AddParameter(++paramCnt, 27, true, IndexBytes("0, 251, 1, 2")); //command, id of ext. F-Object, Read F-Object
            comm.AddParameter(++paramCnt, 118, true, IndexBytes("0, 1, 1")); //command, ParamIndex (auf F-Object), Anzhal Elem.

            // WRITE NetSettingSim -> @sid_415 (PIN Code)
            comm.AddParameter(++paramCnt, 27, true, IndexBytes("0, 251, 3, 2")); //command, id of ext. F-Object, Read F-Object
            comm.AddParameter(++paramCnt, 118, true, IndexBytes("0, 3, 1")); //command, ParamIndex (auf F-Object), Anzhal Elem.

            // WRITE NetSettingWeb -> WEB VV* neu
            comm.AddParameter(++paramCnt, 27, true, IndexBytes("0, 251, 4, 2")); //command, id of ext. F-Object, Read F-Object
            comm.AddParameter(++paramCnt, 118, true, IndexBytes("0, 4, 1")); //command, ParamIndex (auf F-Object), Anzhal Elem.
            
		
            comm.AddParameter(++paramCnt, 48, true, IndexBytes("15, 0, 1, 0"));

            // READ OPERATION STATUS
            comm.AddParameter(++paramCnt, 42, true, IndexBytes("12, 0, 10"));

            // READ EbSensorTypeText
            comm.AddParameter(++paramCnt, 151, true, IndexBytes("3, 0"));

            // READ @sid_1336 BATTERY LOAD
            if (plicsMobile.IsCompatibleVersion("S", devData))
                comm.AddParameter(++paramCnt, 48, true, IndexBytes("0, 0, 1, 0"));

            // Register Net Station
            comm.AddParameter(++paramCnt, 48, true, IndexBytes("19, 0, 1, 0"));
            comm.AddParameter(++paramCnt, 48, true, IndexBytes("18, 0, 1, 0"));
            comm.AddParameter(++paramCnt, 48, true, IndexBytes("16, 0, 1, 0"));

            // Network Status
            comm.AddParameter(++paramCnt, 48, true, IndexBytes("17, 0, 1, 0"));
            comm.AddParameter(++paramCnt, 48, true, IndexBytes("3, 0, 1, 1"));
            comm.AddParameter(++paramCnt, 48, true, IndexBytes("2, 0, 1, 1"));
            comm.AddParameter(++paramCnt, 48, true, IndexBytes("14, 0, 1, 1"));

            // The "T" parameters come last, so leaving them out shifts no other index.
            if (plicsMobile.IsCompatibleVersion("T", devData))
            {
                // READ @sid SIM CARD ID from MODEM
			    comm.AddParameter(++paramCnt, 48, true, IndexBytes("21, 0, 1, 0"));
			    // READ @sid SIM CARD STATUS from MODEM
			    comm.AddParameter(++paramCnt, 48, true, IndexBytes("22, 0, 1, 0"));
            }
        }

        /// <summary>
        /// Returns false while the reply is still pending. It returns true once the reply is
        /// handled, either after an error that ends the job or after the XML has been filled.
        /// nextValue is the running index into the reply and must follow the order used in
        /// SetDynParam.
        /// </summary>
        private bool GetDynParam()
        {
            int nextValue = 1;
			PlicsmobileFunctions plicsMobile = new PlicsmobileFunctions();
            
            if (comm.PollAsync())
            {
                onlineSimuInfo = 0;
                commStatus = comm.GetCommStatus();
                if (commStatus > 1)
                {
                    setCommError();
                    return true;
                }
                else
                {
                    XmlElement element;
                    // Each path must exist in the list produced by DynList or UpdateDynList. If it
                    // does not, the cast yields null and SetAttribute throws.
                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/CHANGECOUNTER_EB");
                    element.SetAttribute("valueStr", comm.GetDataString(nextValue));
                    element.SetAttribute("status", "0"); nextValue++;

                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/STATUS");
                    int sbStatusCode = comm.GetDataInt(nextValue);
                    element.SetAttribute("valueStr", sbStatusCode.ToString());
                    element.SetAttribute("status", "0"); nextValue++;

                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SIGNAL");
                    element.SetAttribute("valueStr", comm.GetDataString(nextValue));
                    element.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(comm.GetDataFloat(nextValue), 0) + "%");
                    element.SetAttribute("status", comm.GetParameterStatus(nextValue).ToString());
                    element.SetAttribute("unitCode", "57"); // unitlist %=57	
                    element.SetAttribute("unitStr", "%");
                    nextValue++;

                    // setValues records only a nonzero value status here, and a later nonzero
                    // status overwrites an earlier one. For example, 5 on MW_proz and then 9 on
                    // MW_skal leaves 9, so MstSTATUS shows "E009"; all zeros gives "OK".
                    int loopStat = 0;
                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/MST_001/MW_proz");
                    setValues(element, ref nextValue, ref loopStat);
                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/MST_001/MW_linproz");
                    setValues(element, ref nextValue, ref loopStat);
                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/MST_001/MW_phys");
                    setValues(element, ref nextValue, ref loopStat);
                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/MST_001/MW_skal");
                    setValues(element, ref nextValue, ref loopStat);

                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/MST_001/MstSTATUS");
                    if (loopStat == 0)
                    {
                        element.SetAttribute("valueStr", "0");
                        element.SetAttribute("valueStrFm", "OK");
                    }
                    else
                    {
                        element.SetAttribute("valueStr", loopStat.ToString());
                        element.SetAttribute("valueStrFm", "E" + loopStat.ToString("000"));
                    }

                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/PROVIDER_NAME");
                    string providerName = comm.GetDataString(nextValue);
                    element.SetAttribute("valueStr", providerName);
                    element.SetAttribute("valueStrFm", providerName);
                    nextValue++;

                    // One reply value carries five flags. For example, 0x16 has bits 1, 2 and 4
                    // set, which gives not roaming (text 31164), registered "1", activated "1",
                    // CSD and card available "1".
                    int sbNetState = comm.GetDataInt(nextValue);
                    string strRoaming = ((sbNetState & 0x01) == 0x01) ? dictionary.Text("31310") : dictionary.Text("31164");
                    string strRegistered = ((sbNetState & 0x02) == 0x02) ? "1" : "0";
                    string strCardActivated = ((sbNetState & 0x04) == 0x04) ? "1" : "0";
                    string strConType = ((sbNetState & 0x08) == 0x08) ? "GPRS" : "CSD";
                    string cardAvailable = ((sbNetState & 0x10) == 0x10) ? "1" : "0";
                    nextValue++;

                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/ROAMING_ACTIVE");
                    element.SetAttribute("valueStr", strRoaming);
                    element.SetAttribute("valueStrFm", strRoaming);

                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/NET_CONNECTION_TYPE");
                    element.SetAttribute("valueStr", strConType);
                    element.SetAttribute("valueStrFm", strConType);

                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/NET_ATTACHED");
                    element.SetAttribute("valueStr", strRegistered);
                    element.SetAttribute("valueStrFm", strRegistered);

                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/CARD_AVAILABLE");
                    element.SetAttribute("valueStr", cardAvailable);
                    element.SetAttribute("valueStrFm", cardAvailable);

                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/CARD_ACTIVATED");
                    element.SetAttribute("valueStr", strCardActivated);
                    element.SetAttribute("valueStrFm", strCardActivated);

                    // Precedence runs from a missing card, to a card that is not activated, to not
                    // registered, to registered. Only a missing card changes the colour, written
                    // as the decimal text of 0xFF0000, "16711680"; every other case keeps "0".
                    string strNetState = "---";
                    string strForeColor = "0";
                    if (cardAvailable == "0")
                    {
                        strNetState = dictionary.Text("user_sId_501");
                        strForeColor = 0xFF0000.ToString();
                    }
                    else
                    {
                        if (strCardActivated == "0")
                        {
                            strNetState = dictionary.Text("User_sId_2x");
                        }
                        else
                        {
                            if (strRegistered == "0")
                            {
                                strNetState = dictionary.Text("User_sId_1x");
                            }
                            else
                            {
                                strNetState = dictionary.Text("User_sId_3x");
                            }
                        }
                    }

                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/NET_STATE");
                    element.SetAttribute("valueStr", strNetState);
                    element.SetAttribute("valueStrFm", strNetState);
                    element.SetAttribute("foreColor", strForeColor);

                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/IMEI_NUMBER");
                    // The IMEI comes from the stored device data, not from this reply, so it uses
                    // no reply index.
                    element.SetAttribute("valueStr", devData.GetVariable("ImeiNumber").ValueStr);
                    element.SetAttribute("valueStrFm", devData.GetVariable("ImeiNumber").ValueStr);
                    element.SetAttribute("foreColor", strForeColor);

                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/INTERNAL_VOLTAGE");
                    // The raw value is divided by 1000 before the "V" suffix is added; for
                    // example, 3600 becomes 3.6 and is formatted with three digits.
                    double voltage = (double)comm.GetDataFloat(nextValue) / 1000.00;
                    element.SetAttribute("valueStr", voltage.ToString());
                    element.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(voltage, 3) + "V");
                    nextValue++;

                    // @sid_1336
                    string strItem;
                    // Must match the "S" test in SetDynParam; otherwise every later value would be
                    // read from the wrong position.
                    if (plicsMobile.IsCompatibleVersion("S", devData))
                    {
                        element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/Battery_Load");
                        string BAT_LOAD = comm.GetDataString(nextValue);
                        element.SetAttribute("valueStr", BAT_LOAD);
                        element.SetAttribute("valueStrFm", BAT_LOAD);
                        nextValue++;
                    }

                    // Register Net Station
                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/NET_STATISTIK/SMS");
                    strItem = comm.GetDataString(nextValue);
                    element.SetAttribute("valueStr", strItem);
                    element.SetAttribute("valueStrFm", strItem);
                    nextValue++;

                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/NET_STATISTIK/MAIL");
                    strItem = comm.GetDataString(nextValue);
                    element.SetAttribute("valueStr", strItem);
                    element.SetAttribute("valueStrFm", strItem);
                    nextValue++;

                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/NET_STATISTIK/WEB_VV");
                    strItem = comm.GetDataString(nextValue);
                    element.SetAttribute("valueStr", strItem);
                    element.SetAttribute("valueStrFm", strItem);
                    nextValue++;

                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/NET_STATISTIK/WEB_VV_ENCODED");
                    strItem = comm.GetDataString(nextValue);
                    element.SetAttribute("valueStr", strItem);
                    element.SetAttribute("valueStrFm", strItem);
                    nextValue++;

                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/EB_001/EbSensorTypeText");
                    element.SetAttribute("valueStr", comm.GetDataString(nextValue));
                    // The same reply index is read twice, once for the raw value and once for the
                    // formatted value, and then advanced once.
                    element.SetAttribute("valueStrFm", comm.GetDataString(nextValue)); nextValue++;

                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/EB_001/EbSensorTag");
                    element.SetAttribute("valueStr", comm.GetDataString(nextValue));
                    element.SetAttribute("valueStrFm", comm.GetDataString(nextValue)); nextValue++;

                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/EB_001/EbSensorSerialnumberText");
                    element.SetAttribute("valueStr", comm.GetDataString(nextValue));
                    element.SetAttribute("valueStrFm", comm.GetDataString(nextValue)); nextValue++;
                    
                    // Mirrors the "T" block at the end of SetDynParam; these are the last two
                    // reply positions.
                    if (plicsMobile.IsCompatibleVersion("T", devData))
                    {
                        // simCard-ID from WAN-Controller
                        element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SIMCARD_ID");
					    string simCardId = comm.GetDataString(nextValue);
					    element.SetAttribute("valueStr", simCardId);
					    element.SetAttribute("valueStrFm", simCardId);
					    nextValue++;
					
					    // status code and status info for SIM CARD STATUS (MODEM) 
					    // value evaluation and text assignment will be done by DynBindings.xslt
                        element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SIMCARD_STATIONARYDATA");
					    string simCardStationaryData  = comm.GetDataString(nextValue);
					    element.SetAttribute("valueStr", simCardStationaryData);
					    element.SetAttribute("valueStrFm", simCardStationaryData);
					    nextValue++;
                    }

                    // Runs only after every value above is filled, so the device status is derived
                    // from the complete list.
                    DynValuesPMobileList.SetDeviceStatus(dynVarList, context, dictionary);

                    dynVarList.DocumentElement.SetAttribute("simulation", onlineSimuInfo.ToString());
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Consumes exactly two reply positions: the value, then its unit. idx always advances by
        /// two whatever the statuses, which keeps later reads aligned. A failed value status is
        /// copied into loopStat and shown as "---".
        /// </summary>
        private void setValues(XmlElement block, ref int idx, ref int loopStat)
        {
            double value = 0;
            int status = comm.GetParameterStatus(idx);
            if (status == 0)
            {
                value = comm.GetDataFloat(idx);
                // The first formatting uses the digit count stored in the element's formatInfo
                // attribute.
                int formatDigits = DtmMethodsBase.IntParse(block.GetAttribute("formatInfo"));
                block.SetAttribute("valueStr", value.ToString());
                block.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(value, formatDigits));
            }
            else
            {
                loopStat = status;
                block.SetAttribute("status", status.ToString());
                block.SetAttribute("valueStrFm", "---");
            }
            idx++;

            // When the unit read succeeds, valueStrFm is rebuilt with the digit count that
            // FormatInfo returns for that unit code, replacing the first formatting.
            status = comm.GetParameterStatus(idx);
            if (status == 0)
            {
                int unitCode = comm.GetDataInt(idx);
                UnitList unitList = new UnitList(UnitList.Table.Ugly);
                block.SetAttribute("unitCode", unitCode.ToString());
                block.SetAttribute("unitStr", unitList.Unit(unitCode));
                MetScanPrMethods prMethods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
                DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
                int formatInfo = prMethods.FormatInfo(arg, unitCode, 3);
                block.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(value, formatInfo));
            }
            idx++;
        }

        /// <summary>
        /// There are three cases. With no run active and diagnosis disabled, it returns true at
        /// once. With diagnosis enabled, it creates the run and returns false so the next call
        /// drives it. While a run is active, it delegates until fertig, then clears sbStat and ends
        /// the job on a nonzero status.
        /// </summary>
        private bool CommStatistics()
        {
            bool fertig = true;
            if (sbStat == null)
            {
                if (loadAddDiagnosisInfo)
                {
                    sbStat = new SbStatisticsPM(commServer, context, devData);
                    fertig = false;
                }
            }
            else
            {
                fertig = sbStat.CommStatistics(dynVarList);
                if (fertig)
                {
                    if (sbStat.CommStatus > 0)
                        SetErrorStat();
                    sbStat = null;
                    fertig = true;
                }
            }
            return fertig;
        }

        /// <summary>
        /// Works as two packets spread over several calls. The first call queues a download of the
        /// date parts and, optionally, the time format. Later calls poll it; when it completes they
        /// queue a one-parameter upload, and when that completes the result is reported, the
        /// request is cleared and the method returns true.
        /// </summary>
        private bool SetTime()
        {
            if (setTimeRequest == false)
                return true;

            if (!StateInitialized)
            {
                timeSubStateLoadCC = false;

                // simulations-Zeitvorsprung
                DateTime vvoNow = DateTime.Now.AddSeconds(newTimeDifference);

                comm = NextCommPacket(comm, NetCommWrapper.Command.download);
                comm.AddParameter(1, 68, true, IndexBytes("0,0,1,0"));
                comm.SetData(1, vvoNow.Year.ToString());

                comm.AddParameter(2, 68, true, IndexBytes("0,1,1,0"));
                comm.SetData(2, vvoNow.Month.ToString());

                comm.AddParameter(3, 68, true, IndexBytes("0,2,1,0"));
                comm.SetData(3, vvoNow.Day.ToString());

                comm.AddParameter(4, 68, true, IndexBytes("0,3,1,0"));
                comm.SetData(4, vvoNow.Hour.ToString());

                comm.AddParameter(5, 68, true, IndexBytes("0,4,1,0"));
                comm.SetData(5, vvoNow.Minute.ToString());

                comm.AddParameter(6, 68, true, IndexBytes("0,5,1,0"));
                comm.SetData(6, vvoNow.Second.ToString());

                MetScanPrMethods prMethods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
                DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
                // Parameter 7 exists only when the device supports a time format; the event then
                // reports the format that was written.
                if (prMethods.TimeFormatAvailable(arg))
                {
                    comm.AddParameter(7, 34, true, IndexBytes("3")); // @sid_1346
                    comm.SetData(7, newTimeFormat);
                    if (OnEditVariable != null)
  						OnEditVariable(this, "TimeFormat", newTimeFormat, false);
                }

                StateInitialized = true;
            }
            else
            {
                if (timeSubStateLoadCC)
                {
                    if (comm.PollAsync())
                    {
                        if (OnEditVariable != null)
  						    OnEditVariable(this, "ChangeCounterSb", comm.GetDataString(1), false);
  						// Forces TimeInfos to read the clock again rather than extrapolate from
  						// the old offset.
  						newTimeUploadRequired = true;
                        setTimeRequest = false;
                        timeSubStateLoadCC = false;
                        return true;
                    }
                }
                else
                {
                    if (comm.PollAsync())
                    {
                        // Set as soon as the download completes, so a readback follows even if the
                        // step is ended before the upload finishes.
                        newTimeUploadRequired = true;
                        comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                        comm.AddParameter(1, 8, true, IndexBytes("6,1,0"));
                        timeSubStateLoadCC = true;
                    }                    
                }
            }
            return false;
        }

        /// <summary>
        /// The first call builds the packet and later calls poll it. When no readback is required,
        /// the packet gets no parameters but is still polled, and the displayed clock is computed
        /// from the stored offset.
        /// </summary>
        private bool TimeInfos()
        {
            if (!StateInitialized)
            {
                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                if (newTimeUploadRequired)
                {
                    comm.AddParameter(1, 68, true, IndexBytes("0,0,1,0"));
                    comm.AddParameter(2, 68, true, IndexBytes("0,1,1,0"));
                    comm.AddParameter(3, 68, true, IndexBytes("0,2,1,0"));
                    comm.AddParameter(4, 68, true, IndexBytes("0,3,1,0"));
                    comm.AddParameter(5, 68, true, IndexBytes("0,4,1,0"));
                    comm.AddParameter(6, 68, true, IndexBytes("0,5,1,0"));
                    comm.AddParameter(7, 69, true, IndexBytes("1"));

                    MetScanPrMethods prMethods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
					DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
                    if (prMethods.TimeFormatAvailable(arg))                    
                    {
                        comm.AddParameter(8, 34, true, IndexBytes("3"));
                    }                    
                }
                StateInitialized = true;                
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        XmlElement systemTime = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SystemTime");
                        DateTime sbTime;
                        if (newTimeUploadRequired)
                        {
                            sbTime = new DateTime(comm.GetDataInt(1), comm.GetDataInt(2), comm.GetDataInt(3), comm.GetDataInt(4), comm.GetDataInt(5), comm.GetDataInt(6));
                            // Subtracting the two OLE Automation dates gives days, and multiplying
                            // by 86400 gives seconds. For example, a device running five minutes
                            // ahead gives 300.
                            actualTimeDifference = (sbTime.ToOADate() - DateTime.Now.ToOADate()) * 24 * 3600; // convert to seconds

                            MetScanPrMethods prMethods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
                            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
                            if (prMethods.TimeFormatAvailable(arg))
                            {
                                currentTimeFormat = comm.GetDataString(8);
                             }

                            timeUploadCount++;
                        }
                        else
                        {
                            // Uses the offset from the last real readback. Because the first cycle
                            // always reads the clock, this value has been set by the time this
                            // branch runs.
                            sbTime = DateTime.Now.AddSeconds(actualTimeDifference);
                        }

                        // GetNamedItem needs these attributes to exist already in the list; on a
                        // missing attribute it returns null and setting Value throws.
                        systemTime.Attributes.GetNamedItem("valueStr").Value = sbTime.ToOADate().ToString();
                        systemTime.Attributes.GetNamedItem("valueStrFm").Value = sbTime.ToString();

                        systemTime = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SystemTimeDifference");
                        // The "0" format rounds to whole seconds; for example, 299.6 shows as
                        // "300".
                        systemTime.Attributes.GetNamedItem("valueStr").Value = actualTimeDifference.ToString("0");
                        systemTime.Attributes.GetNamedItem("valueStrFm").Value = actualTimeDifference.ToString("0");
                        systemTime.Attributes.GetNamedItem("timeUploadCount").Value = timeUploadCount.ToString("0");
                        systemTime.Attributes.GetNamedItem("timeFormat").Value = currentTimeFormat;

                        systemTime = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/OnTime");
                        if (newTimeUploadRequired)
                        {
                            // Reply 7 is taken as seconds since the device started. For example,
                            // 7200 puts metStartTime two hours before now, and later cycles
                            // measure on-time from that point without asking the device again.
                            double onTimeFromMet = comm.GetDataFloat(7);
                            metStartTime = DateTime.Now.AddSeconds(-onTimeFromMet);
                        }
                        TimeSpan onTime = DateTime.Now.Subtract(metStartTime);
                        systemTime.Attributes.GetNamedItem("valueStr").Value = onTime.Seconds.ToString();
                        systemTime.Attributes.GetNamedItem("valueStrFm").Value = DocumentationUtil.FormatTimeSpan(onTime, dictionary);

                        // Only SetTime sets this back to true, so later cycles extrapolate the
                        // clock until the next SetTime request.
                        newTimeUploadRequired = false;

                        return true;
                    }
                    else
                    {
                        SetErrorStat();
                        return false;
                    }
                }
                else
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Copies and clears the queue under the lock, then parses outside it so SetJobParameter is
        /// not blocked. Entries are applied in order, so later ones win; for example, enabled="1"
        /// followed by enabled="0" in the same batch leaves diagnosis off.
        /// </summary>
        private void checkNewParameter()
        {
            if (newJobParameterXml.Count == 0)
                return;

            ArrayList tempJobParameterList = new ArrayList();
            lock (this)
            {
                tempJobParameterList = (ArrayList)newJobParameterXml.Clone();
                newJobParameterXml.Clear();
            }

            for (int i = 0; i < tempJobParameterList.Count; i++)
            {
                XmlDocument newJobParameter = new XmlDocument();
                // Any string that is not well-formed XML makes LoadXml throw here, and the queue
                // has already been cleared.
                newJobParameter.LoadXml((string)tempJobParameterList[i]);
                if (newJobParameter.DocumentElement != null)
                {
                    if (newJobParameter.DocumentElement.Name == "AdditionalDiagnosisInfo")
                    {
                        if (newJobParameter.DocumentElement.GetAttribute("enabled") == "1")
                        {
                            loadAddDiagnosisInfo = true;
                        }
                        else
                        {
                            loadAddDiagnosisInfo = false;
                        }
                    }

                    if (newJobParameter.DocumentElement.Name == "SetTime")
                    {
                        setTimeRequest = true;
                        // double.Parse uses the current culture, and a missing or non-numeric
                        // "difference" attribute throws.
                        newTimeDifference = double.Parse(newJobParameter.DocumentElement.GetAttribute("difference"));
                        newTimeFormat = newJobParameter.DocumentElement.GetAttribute("format");
                    }
                }
            }
        }
        /// <summary>
        /// Has the same effect as SetErrorStat: it ends the job as failed without releasing the
        /// packet.
        /// </summary>
        private void setCommError()
        {
            state = States.done;
            Success = false;
            jobDone = true;
        }
    }
}
