/*
 * Polls one device's dynamic values in a repeating cycle and keeps them in an XML document
 * (dynVarList) that GetSpecificData hands back to the caller. doJob is a state machine that runs
 * one step per call. It builds the value list, uploads status and network data, freezes the
 * measured values under a handle, reads them, and then deletes the freeze. After that it can
 * gather extra statistics, set the device clock, and read back the device time and on-time. Steps
 * that send a CommPacket build it on their first call, with StateInitialized false. Later calls
 * poll it with PollAsync and return false until it completes. Job parameters and new device data
 * arrive from other callers but take effect only at the next notStarted step.
 */
using System;
using System.Collections;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobDynValuesPMobile2Job : CommJob {

        /// <summary>
        /// The normal cycle passes through these states in declaration order. Any failure jumps
        /// straight to done, which stays in place until restart moves it back to notStarted.
        /// </summary>
        private enum States {
            notStarted,
            setDynParam,
            getDynParam,
            mvFreeze,
            newMvRequest,
            mvFreezeDelete,
            commStatisics,
            setTime,
            timeInfos,
            done
        };

        /// <summary>
        /// Raised from SetTime with the names "TimeFormat" and "ChangeCounterSb" so that listeners
        /// can mirror the values written to the device. It is null-checked before each use, so
        /// having no subscriber is allowed.
        /// </summary>
        internal event EditVariableEventDelegate OnEditVariable;

        /// <summary>
        /// The packet for the current step. Each step gets its successor through
        /// NextCommPacket(comm, ...), which is passed the old packet. Cancel and pause release it
        /// and set it to null.
        /// </summary>
        private CommPacket comm;
        /// <summary>
        /// Written as the "simulation" attribute of the root element and used to set
        /// ReleaseActionRequired after the measured values are read. It is reset to 0 at the start
        /// of GetDynParam and NewMvRequest.
        /// </summary>
        private int onlineSimuInfo;
        /// <summary>
        /// Second phase of SetTime. False while the time download is pending; true once the
        /// follow-up change-counter upload has been sent.
        /// </summary>
        private bool timeSubStateLoadCC;

        private const string statusOnline = "3";
        private const string statusDefault = "1";

        private States state;
        /// <summary>
        /// Result of the last completed packet. GetDynParam and GetSpecificData treat values above
        /// 1 as errors, while the freeze, measured-value and time steps accept only 0.
        /// </summary>
        private int commStatus;
        /// <summary>
        /// The document returned to the caller. When its InnerXml is empty, the notStarted step
        /// rebuilds it from DynValuesPMobile2List, and every later step writes attributes into
        /// nodes of that built structure.
        /// </summary>
        private XmlDocument dynVarList;
        private DeviceDescription.Parameters parList;
        private Variables.InstanceVariables devData;
        /// <summary>
        /// Staged copy from NewDevData, merged into devData only at the next notStarted step so
        /// that a running cycle is not disturbed.
        /// </summary>
        private Variables.InstanceVariables newDevData;
        private DtmContext context;
        private DtmLibrary.DynValuesPMobile2List dynValuesPMobile2List;
        /// <summary>
        /// Incremented on each rebuild of dynVarList and written as its "build" attribute, so the
        /// first list carries build="1".
        /// </summary>
        private int buildCnt;
        /// <summary>
        /// Set from an AdditionalDiagnosisInfo job parameter. While false, CommStatistics completes
        /// at once without reading anything.
        /// </summary>
        private bool loadAddDiagnosisInfo;
        /// <summary>
        /// Queue of raw job parameter XML strings. SetJobParameter fills it, checkNewParameter
        /// empties it, and both access it under lock(this).
        /// </summary>
        private ArrayList newJobParameterXml;
        /// <summary>
        /// Non-null only while a statistics read is in progress. CommStatistics creates it and
        /// clears it once the read completes.
        /// </summary>
        private EbStatisticsPM2 sbStat;

        /// <summary>
        /// Set by a SetTime job parameter and cleared after SetTime has written the clock and read
        /// the change counter back.
        /// </summary>
        private bool setTimeRequest;
        /// <summary>
        /// Offset in seconds that SetTime adds to the local clock to form the time it writes to the
        /// device.
        /// </summary>
        private double newTimeDifference;
        /// <summary>
        /// Device time minus local time, in seconds, measured in TimeInfos. It is used to
        /// extrapolate the device time when no new read is made.
        /// </summary>
        private double actualTimeDifference;
        /// <summary>
        /// Local instant at which the device was switched on, computed as now minus the on-time
        /// seconds reported by the device.
        /// </summary>
        private DateTime metStartTime;
        private string newTimeFormat;
        private string currentTimeFormat;
        /// <summary>
        /// When true, TimeInfos reads the device clock and on-time. It starts true and is set true
        /// again after SetTime, so the first cycle and every cycle after a clock change read fresh
        /// values.
        /// </summary>
        private bool newTimeUploadRequired;
        /// <summary>
        /// Set after each fresh clock read. GetActualTimeDifference clears it again, so each
        /// difference is handed out once.
        /// </summary>
        private bool actualTimeLoaded;
        private int timeUploadCount;

        /// <summary>
        /// First byte returned by the freeze request in MvFreeze. It is the first index of every
        /// parameter in NewMvRequest and MvFreezeDelete, and is reset to 0 once the freeze is
        /// deleted.
        /// </summary>
        private int FreezeHandle;
        /// <summary>
        /// Decided in MvFreeze. When true, NewMvRequest also requests and stores unit data (comm
        /// numbers 8 to 12).
        /// </summary>
        private bool UploadUnit;

        private DtmLibrary.ZalvarenSubDeviceId id;

        /// <summary>
        /// False on a step's first call, which builds and sends its packet. The step sets it true
        /// so that later calls only poll. doJob resets it on every state change.
        /// </summary>
        private bool StateInitialized = false;

        /// <summary>
        /// The job copies the given device data into its own InstanceVariables, so that devData,
        /// which later steps change (for example ChangeCounterEbUnit and unit selections), is the
        /// job's own instance.
        /// </summary>
        public CommJobDynValuesPMobile2Job(JobRequestData initData, NetCommWrapper commServer, Variables.InstanceVariables devData, DeviceDescription.Parameters parList, DeviceDescription.Transactions transactionsList, DtmContext context, Text.TextProvider dictionary) :
        base(initData, commServer, dictionary) {
            jobType = JobTypes.dynamicValues;
            state = States.notStarted;
            this.devData = new Variables.InstanceVariables(true);
            this.devData.Merge(devData);
            this.parList = parList;
            this.context = context;
            dynVarList = new XmlDocument();
            id = new DtmLibrary.ZalvarenSubDeviceId(context.DeviceTypeId);

            onlineSimuInfo = 0;
            loadAddDiagnosisInfo = false;
            timeUploadCount = 123;
            // True at start so that the first TimeInfos call reads the device clock rather than
            // extrapolating from an unset difference.
            newTimeUploadRequired = true;
            actualTimeLoaded = false;
            newJobParameterXml = new ArrayList();
            devDataChanged = false;
            // Reported in the timeFormat attribute until a device that supports time formats
            // returns its own value in TimeInfos.
            currentTimeFormat = "0";
        }

        // --------------------------------------------------
        public override void NewDevData(Variables.InstanceVariables newDevData) {
            // Only stages the data and raises devDataChanged. The notStarted step merges it and
            // discards dynVarList, so the next list is built from the new data.
            this.newDevData = new Variables.InstanceVariables(true);
            this.newDevData.Merge(newDevData);
            devDataChanged = true;
        }

        // --------------------------------------------------
        public override void SetJobParameter(string jobParameterXml) {
            // Called from outside the job loop, so the queue is locked here and in
            // checkNewParameter, which swaps it out under the same lock.
            lock (this) {
                newJobParameterXml.Add(jobParameterXml);
            }
        }
        
        // --------------------------------------------------
        protected override void doJob() {
            // Cancel has priority over pause and over any running step. The packet in flight is
            // released, and the job ends unsuccessfully with lastError "Canceled".
            if (releaseRequest) {
                if (comm != null) {
                    comm.Release();
                    comm = null;
                }
                state = States.done;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else if (pauseRequest) {
                if (comm != null) {
                    comm.Release();
                    comm = null;
                }
                state = States.done;
                lastError = "";     // no errorInfo in this case !!
                Success = true;
                jobDone = true;
            }
            else {
                switch (state) {
                    case States.notStarted:
                        // Clears any pause flag so that a cycle started after restart is not cut
                        // off by a stale request.
                        pauseRequest = false;
                        // New device data replaces the list. Assigning an empty XmlDocument makes
                        // the check below rebuild dynVarList for the new data.
                        if (devDataChanged) {
                            devData.Merge(newDevData);
                            dynVarList = new XmlDocument();
                            devDataChanged = false;
                        }

                        // Job parameters are applied only here, at the start of a cycle, so a
                        // SetTime or diagnosis request made mid-cycle waits for the next pass.
                        checkNewParameter();

                        // build initial Dyn-Variables-List
                        if (dynVarList.InnerXml == "") {
                            dynValuesPMobile2List = new DtmLibrary.DynValuesPMobile2List(context, devData, parList, dictionary);
                            string initialList = dynValuesPMobile2List.DynList();
                            dynVarList.LoadXml(initialList);
                            dynVarList.DocumentElement.SetAttribute("build", (++buildCnt).ToString());
                            // force reload of diagnosis data
                            devData.GetVariable("ChangeCounterEbUnit").ValueInt = -1;
                        }

                        state = States.setDynParam;
                        break;
                    case States.setDynParam:
                        // SetDynParam only builds the packet. Completion is awaited in
                        // getDynParam, so this step always takes exactly one call.
                        SetDynParam();
                        state = States.getDynParam;
                        StateInitialized = false;
                        break;
                    case States.getDynParam:
                        // GetDynParam returns true on a comm error after setCommError has set
                        // state to done. The inner check keeps that done state from being
                        // overwritten by mvFreeze.
                        if (GetDynParam()) {
                            if (state != States.done) {
                                state = States.mvFreeze;
                                StateInitialized = false;
                            }
                        }
                        break;
                    case States.mvFreeze:
                        if (MvFreeze()) {
                            state = States.newMvRequest;
                            StateInitialized = false;
                        }
                        break;
                    case States.newMvRequest:
                        if (NewMvRequest()) {
                            state = States.mvFreezeDelete;
                            StateInitialized = false;
                        }
                        break;
                    case States.mvFreezeDelete:
                        if (MvFreezeDelete()){
                            state = States.commStatisics;
                            StateInitialized = false;
                        }
                        break;
                    case States.commStatisics:
                        // CommStatistics can also end the job through SetErrorStat, so, as in
                        // getDynParam, the next state is set only when state is not already done.
                        if (CommStatistics()) {
                            if (state != States.done) {
                                state = States.setTime;
                                StateInitialized = false;
                            }
                        }
                        break;
                    case States.setTime:
                        if (SetTime()) {
                            state = States.timeInfos;
                            StateInitialized = false;
                        }
                        break;
                    case States.timeInfos:
                        // Success is set only here, when the final step completes. Every failure
                        // path goes through SetErrorStat or setCommError, which set it to false.
                        if (TimeInfos()) {
                            state = States.done;
                            StateInitialized = false;
                            Success = true;
                        }
                        break;
                    case States.done:
                        // Reached on the call after a step sets done. Progress reports 100 and
                        // jobDone is raised. The state stays done until restart.
                        progress = new ProgressInfo(jobType, "", 100, false);
                        jobDone = true;
                        break;
                }
            }
        }

        // --------------------------------------------------
        public override void GetSpecificData(ref CommServiceResult res) {
            // Status "0" with the live XML when commStatus is 0 or 1. Otherwise an altered copy is
            // returned together with error info built from commStatus and lastError.
            var spData = new CsrDynValues();
            spData.Status = "0";
            if (commStatus <= 1) {
                // ok
                spData.XmlData = dynVarList.InnerXml;
                res.SpecificData = spData;
            }
            else {
                // error in write-job
                XmlDocument errorList = new XmlDocument();
                // Loading InnerXml into a new document leaves dynVarList untouched, so the next
                // successful cycle still starts from the full list.
                errorList.LoadXml(dynVarList.InnerXml);
                errorList.DocumentElement.SetAttribute("commError", "1");
                // remove all values
                XmlNodeList nList = errorList.SelectNodes("DynValues/*/*");
                foreach (XmlNode node in nList) {
                    XmlElement el = (node as XmlElement);
                    // Status nodes get the code "140" instead of a blank value. Every node
                    // selected gets "---" as its formatted text.
                    if ((node.Name == "STATUS") || (node.Name == "MstSTATUS")) {
                        el.SetAttribute("valueStr", "140");
                    }
                    else {
                        el.SetAttribute("valueStr", "");
                    }
                    el.SetAttribute("valueStrFm", "---");
                }
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
                spData.XmlData = errorList.InnerXml;
                spData.Status = commStatus.ToString();
                res.SpecificData = spData;
            }
        }

        // --------------------------------------------------
        private void SetErrorStat() {                        
            // Ends the job as failed without changing lastError. doJob's done branch then reports
            // progress on a later call.
            state = States.done;
            Success = false;
            jobDone = true;
        }

        // --------------------------------------------------
        protected override void restart() {
            // Only a finished job can be restarted. A job still in the middle of a cycle keeps its
            // state.
            if (state == States.done) {
				pauseRequest = false;
                state = States.notStarted;
            }
        }

        // --------------------------------------------------
        public override void Release() {
            // Releases the packet in flight, if any, without changing the state machine.
            if (comm != null)
                comm.Release();
        }

        // --------------------------------------------------
        private void SetDynParam()
        {
            // The parameter numbers assigned here, 1 to 17 in order, are the indexes GetDynParam
            // reads back with p. Inserting, removing or reordering a parameter here requires the
            // same change in the read order there.
            int paramCnt = 0;
            DtmLibrary.Plicsmobile2Functions PlicsMobile2Fun = new DtmLibrary.Plicsmobile2Functions();
            DtmLibrary.DtmMethodArgument Mda = new DtmLibrary.DtmMethodArgument(devData, context, dictionary);

            // A single upload packet carries all values of this step, and completion is awaited in
            // GetDynParam.
            comm = NextCommPacket(comm, NetCommWrapper.Command.upload);              // commNr 1
            comm.AddParameter(++paramCnt, CommPacket.vvo.StatusInformation, true, IndexBytes("7,1,0"));

            comm.AddParameter(++paramCnt, CommPacket.vvo.PMobile2EvaModifierStatus, true, IndexBytes("1,1")); //2
            comm.AddParameter(++paramCnt, CommPacket.vvo.PMobile2EvaModifierStatus, true, IndexBytes("1,0"));

            comm.AddParameter(++paramCnt, CommPacket.vvo.SimCardIccid, true, IndexBytes("11, 0"));//4

            comm.AddParameter(++paramCnt, CommPacket.vvo.MeasuredValue, true, IndexBytes("15, 0, 1, 0"));//5
            comm.AddParameter(++paramCnt, CommPacket.vvo.ParameterStatus, true, IndexBytes("12, 0, 10"));


            comm.AddParameter(++paramCnt, CommPacket.vvo.SimCardIccid, true, IndexBytes("3, 0"));//7
            comm.AddParameter(++paramCnt, CommPacket.vvo.MeasuredValue, true, IndexBytes("0, 0, 1, 0"));//8

            comm.AddParameter(++paramCnt, CommPacket.vvo.MeasuredValue, true, IndexBytes("19, 0, 1, 0"));//9
            comm.AddParameter(++paramCnt, CommPacket.vvo.MeasuredValue, true, IndexBytes("18, 0, 1, 0"));//10
            comm.AddParameter(++paramCnt, CommPacket.vvo.MeasuredValue, true, IndexBytes("16, 0, 1, 0"));//11
            comm.AddParameter(++paramCnt, CommPacket.vvo.MeasuredValue, true, IndexBytes("17, 0, 1, 0"));//12

            comm.AddParameter(++paramCnt, CommPacket.vvo.MeasuredValue, true, IndexBytes("21, 0, 1, 0"));//13
            comm.AddParameter(++paramCnt, CommPacket.vvo.MeasuredValue, true, IndexBytes("22, 0, 1, 0"));//14

            comm.AddParameter(++paramCnt, CommPacket.vvo.IpAddress, true, IndexBytes("0, 0, 1, 0"));//15

            comm.AddParameter(++paramCnt, CommPacket.vvo.ParamModifStorageStatus, true, IndexBytes(""));//16

            // The seventeenth parameter is requested only when the device passes this version
            // check. GetDynParam reads a seventeenth value only under its own version check.
            if (PlicsMobile2Fun.IsCompatibleVersion("D", Mda.Variables))
                comm.AddParameter(++paramCnt, CommPacket.vvo.NetConnectionType, true, IndexBytes("9, 1, 0"));   //17
        }

        // --------------------------------------------------
        private bool GetDynParam() {
            // Read cursor into the packet, advanced in the same order as the parameters were added
            // in SetDynParam. For example, p is 6 when the modifier bits are read, and 7 when the
            // voltage is read.
            int p = 1;
            DtmLibrary.PlicsmobileFunctions PlicsFun = new DtmLibrary.PlicsmobileFunctions();
            DtmLibrary.DtmMethodArgument Mda = new DtmLibrary.DtmMethodArgument(devData, context, dictionary, 0, parList);

            // A false result means the packet is still pending, so doJob stays in getDynParam and
            // calls again.
            if (!comm.PollAsync()) {
                return false;
            }
            else {
                onlineSimuInfo = 0;
                commStatus = comm.GetCommStatus();
                // Any status above 1 aborts the whole cycle. True is returned so that doJob leaves
                // this step, while setCommError has already set the state to done.
                if (commStatus > 1) {
                    setCommError();
                    return true;
                }

                XmlElement block;

                // Every XPath here is expected to match a node of the list built in doJob. The
                // results are cast and used without a null check.
                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/CHANGECOUNTER_EB");
                block.SetAttribute("valueStr", comm.GetDataString(p++));
                block.SetAttribute("status", "0");

                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/STATUS");
                var status = comm.GetDataInt(p++);
                block.SetAttribute("valueStr", status.ToString());
                block.SetAttribute("status", "0");

                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/DeviceStatus/DEV_STATE");
                status = comm.GetDataInt(p++);
                block.SetAttribute("valueStr", status.ToString());
                block.SetAttribute("status", "0");

                // One parameter supplies three attributes: the raw string, a percent text with no
                // decimals formatted from the float, and the per-parameter status. Unit code 57 is
                // written together with the "%" unit string.
                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SIGNAL");
                block.SetAttribute("valueStr", comm.GetDataString(p));
                block.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(comm.GetDataFloat(p), 0) + "%");
                block.SetAttribute("status", comm.GetParameterStatus(p).ToString());
                block.SetAttribute("unitCode", "57");
                block.SetAttribute("unitStr", "%");
                p++;

                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/PROVIDER_NAME");
                string strCode = comm.GetDataString(p);
                block.SetAttribute("valueStr", strCode);
                block.SetAttribute("valueStrFm", strCode);
                p++;
                // One integer carries five flags. For example, 0x16 gives attached 1, activated 1,
                // card available 1, no roaming and "GSM", because bit 0x08 is clear.
                int modifierCode = comm.GetDataInt(p);

                string ROAMING_ACTIVE;
                if ((modifierCode & 0x01) == 0x01)
                    ROAMING_ACTIVE = dictionary.Text("31310");
                else
                    ROAMING_ACTIVE = dictionary.Text("31164");

                string NET_ATTACHED;
                if ((modifierCode & 0x02) == 0x02)
                    NET_ATTACHED = "1";
                else
                    NET_ATTACHED = "0";

                string CARD_ACTIVATED;
                if ((modifierCode & 0x04) == 0x04)
                    CARD_ACTIVATED = "1";
                else
                    CARD_ACTIVATED = "0";

                string NET_CONNECTION_TYPE;
                if ((modifierCode & 0x08) == 0x08)
                    NET_CONNECTION_TYPE = "UMTS";
                else
                    NET_CONNECTION_TYPE = "GSM";

                string CARD_AVAILABLE;
                if ((modifierCode & 0x10) == 0x10)
                    CARD_AVAILABLE = "1";
                else
                    CARD_AVAILABLE = "0";

                // Advances past the modifier parameter only after all five flags are taken from
                // it.
                p++;

                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/ROAMING_ACTIVE");
                block.SetAttribute("valueStr", ROAMING_ACTIVE);
                block.SetAttribute("valueStrFm", ROAMING_ACTIVE);

                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/NET_CONNECTION_TYPE");
                block.SetAttribute("valueStr", NET_CONNECTION_TYPE);
                block.SetAttribute("valueStrFm", NET_CONNECTION_TYPE);

                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/NET_ATTACHED");
                block.SetAttribute("valueStr", NET_ATTACHED);
                block.SetAttribute("valueStrFm", NET_ATTACHED);

                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/CARD_AVAILABLE");
                block.SetAttribute("valueStr", CARD_AVAILABLE);
                block.SetAttribute("valueStrFm", CARD_AVAILABLE);

                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/CARD_ACTIVATED");
                block.SetAttribute("valueStr", CARD_ACTIVATED);
                block.SetAttribute("valueStrFm", CARD_ACTIVATED);


                // The state text is chosen in priority order: no card, then card not activated,
                // then not attached, then attached. Only the no-card case changes the colour,
                // which is written as the decimal string of 0xFF0000.
                string NET_STATE = "---";
                string NET_STATE_COLOR = "0";

                if (CARD_AVAILABLE == "0")
                {
                    NET_STATE = dictionary.Text("author1_sId_501");
                    NET_STATE_COLOR = 0xFF0000.ToString();
                }
                else if (CARD_ACTIVATED == "0")
                {
                    NET_STATE = dictionary.Text("Author1_sId_2x");
                }
                else // card ok
                {
                    if (NET_ATTACHED == "0")
                    {
                        NET_STATE = dictionary.Text("Author1_sId_1x");
                    }
                    else NET_STATE = dictionary.Text("Author2_sId_170220_153422");
                }
                  
                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/NET_STATE");
                block.SetAttribute("valueStr", NET_STATE);
                block.SetAttribute("valueStrFm", NET_STATE);
                block.SetAttribute("foreColor", NET_STATE_COLOR);

                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/IMEI_NUMBER");

                // Taken from devData, not from the packet, so no read index is consumed. It gets
                // the same colour attribute as the net state.
                block.SetAttribute("valueStr", devData.GetVariable("ImeiNumber").ValueStr);
                block.SetAttribute("valueStrFm", devData.GetVariable("ImeiNumber").ValueStr);
                block.SetAttribute("foreColor", NET_STATE_COLOR);

                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/INTERNAL_VOLTAGE");
                // The raw value is divided by 1000 and shown with three decimals and "V". For
                // example, a raw 3600 gives 3.6.
                var voltage = comm.GetDataFloat(p++) / 1000;
                block.SetAttribute("valueStr", voltage.ToString());
                block.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(voltage, 3) + "V");

                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/BatteryStatus");
                string batteryStatus = comm.GetDataString(p++);
                // A battery status of "-1" is shown as "---" in both the raw and the formatted
                // attribute.
                if (batteryStatus == "-1")
                    batteryStatus = "---";
                block.SetAttribute("valueStr", batteryStatus);
                block.SetAttribute("valueStrFm", batteryStatus);

                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/NET_STATISTIK/SMS");
                string val = comm.GetDataString(p++);
                block.SetAttribute("valueStr", val);
                block.SetAttribute("valueStrFm", val);

                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/NET_STATISTIK/MAIL");
                val = comm.GetDataString(p++);
                block.SetAttribute("valueStr", val);
                block.SetAttribute("valueStrFm", val);

  
                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/NET_STATISTIK/VIS");
                val = comm.GetDataString(p++);
                block.SetAttribute("valueStr", val);
                block.SetAttribute("valueStrFm", val);

                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/NET_STATISTIK/VIS_ENCODED");
                val = comm.GetDataString(p++);
                block.SetAttribute("valueStr", val);
                block.SetAttribute("valueStrFm", val);
                
                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SIMCARD_ID");
                val = comm.GetDataString(p++);
                block.SetAttribute("valueStr", val);
                block.SetAttribute("valueStrFm", val);

                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SIMCARD_STATIONARYDATA");
                val = comm.GetDataString(p++);
                block.SetAttribute("valueStr", val);
                block.SetAttribute("valueStrFm", val);

                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/IP_ADDRESS");
                // The raw byte array is turned into display text by ByteArray.IpAddressString.
                var ipAddr = comm.GetDataArray(p++);
                DtmLibrary.ByteArray ipA = new DtmLibrary.ByteArray(ipAddr);

                var ip_address = ipA.IpAddressString;
                block.SetAttribute("valueStr", ip_address);
                block.SetAttribute("valueStrFm", ip_address);

                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/ParamModifStorageStatus_CurrentParameterModificationId");
                // GetStructDataString with the argument 2 reads part of the struct parameter
                // requested as number 16.
                var paraStatusVal = comm.GetStructDataString(p++, 2);
                block.SetAttribute("valueStr", paraStatusVal);
                block.SetAttribute("valueStrFm", paraStatusVal);

                // Reads the seventeenth value only under a version check, which mirrors the
                // conditional parameter at the end of SetDynParam.
                if (PlicsFun.IsCompatibleVersion("D", Mda.Variables))
                {
                    block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/NET_CONNECTION_TYPE_2x");
                    var NetConType2x = comm.GetDataInt(p++);
                    block.SetAttribute("valueStr", NetConType2x.ToString());
                    // The value is stored in the variables of Mda first, because
                    // FormattedVariableValue formats the named variable from that argument.
                    Mda.Variables.GetVariable("NetConnectionType2x").ValueInt = NetConType2x;
                    block.SetAttribute("valueStrFm", DocumentationUtil.FormattedVariableValue("NetConnectionType2x", Mda));
                }
                return true;
            }
        }

        // --------------------------------------------------
        private void setValues(XmlElement block, ref int idx, ref int loopStat) {
            var addStat = 0;
            var val = .0;
            var commStat = comm.GetParameterStatus(idx);
            if (commStat == 0) {
                val = comm.GetDataFloat(idx);
                var fmtInfo = DtmLibrary.DtmMethodsBase.IntParse(block.GetAttribute("formatInfo"));

                block.SetAttribute("valueStr", val.ToString());
                block.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(val, fmtInfo));
            }
            else {
                addStat = commStat;
                loopStat = commStat;
                block.SetAttribute("status", addStat.ToString());
                block.SetAttribute("valueStrFm", "---");
            }

            idx++;
            commStat = comm.GetParameterStatus(idx);
            if (commStat == 0) {
                var unitCode = comm.GetDataInt(idx);
                var unitList = new DtmLibrary.UnitList(DtmLibrary.UnitList.Table.regular);
                block.SetAttribute("unitCode", unitCode.ToString());
                block.SetAttribute("unitStr", unitList.Unit(unitCode));
                var dtmFun = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                var da = new DtmLibrary.DtmMethodArgument(devData, context, dictionary);
                var fmtInfo = dtmFun.FormatInfo(da, unitCode, 3);

                block.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(val, fmtInfo));
            }
            idx++;
        }

        // --------------------------------------------------
        private bool CommStatistics() {
            // Without diagnosis info enabled, this returns true at once. Otherwise the first call
            // only creates EbStatisticsPM2 and returns false, and later calls delegate to it until
            // it reports completion.
            var result = true;

            if (sbStat == null) {
                if (loadAddDiagnosisInfo) {
                    sbStat = new EbStatisticsPM2(commServer, context, devData);
                    result = false;
                }
            }
            else {
                // When the statistics object finishes with a nonzero CommStatus, the job is ended
                // through SetErrorStat. doJob then sees state done and does not move on to
                // setTime.
                result = sbStat.CommStatistics(dynVarList);
                if (result) {
                    if (sbStat.CommStatus > 0)
                    {
                        SetErrorStat();
                    }

                    // Dropped after each completed read, so every cycle with diagnosis enabled
                    // starts a new statistics object.
                    sbStat =  null;
                    result = true;
                }
            }
            return result;
        }

        // --------------------------------------------------
        private bool SetTime() {
            // No pending SetTime parameter means this step finishes without any device traffic.
            if (!setTimeRequest)
                return true;

            if (!StateInitialized) {
                timeSubStateLoadCC = false;
                // The target time is the local clock plus the requested offset. For example, with
                // a difference of -3600, the device is set to one hour behind the local time.
                DateTime metT = DateTime.Now.AddSeconds(newTimeDifference);
                // Six parameters carry the year, month, day, hour, minute and second as strings.
                // The optional seventh carries the time format.
                comm = NextCommPacket(comm, NetCommWrapper.Command.download); // commNr 1
                comm.AddParameter(1, CommPacket.StructDataYear, true, IndexBytes("0,0,1,0"));
                comm.SetData(1, metT.Year.ToString());
                comm.AddParameter(2, CommPacket.StructDataYear, true, IndexBytes("0,1,1,0"));
                comm.SetData(2, metT.Month.ToString());
                comm.AddParameter(3, CommPacket.StructDataYear, true, IndexBytes("0,2,1,0"));
                comm.SetData(3, metT.Day.ToString());
                comm.AddParameter(4, CommPacket.StructDataYear, true, IndexBytes("0,3,1,0"));
                comm.SetData(4, metT.Hour.ToString());
                comm.AddParameter(5, CommPacket.StructDataYear, true, IndexBytes("0,4,1,0"));
                comm.SetData(5, metT.Minute.ToString());
                comm.AddParameter(6, CommPacket.StructDataYear, true, IndexBytes("0,5,1,0"));
                comm.SetData(6, metT.Second.ToString());

                var dtmFun = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                var da = new DtmLibrary.DtmMethodArgument(devData, context, dictionary);
                // The format is written, and announced through OnEditVariable, only for devices
                // that report time format support. The same check decides whether TimeInfos
                // requests and reads it.
                if (dtmFun.TimeFormatAvailable(da)) {
                    comm.AddParameter(7, CommPacket.vvo.SystemTimeFormat, true, IndexBytes("3"));
                    comm.SetData(7,newTimeFormat);
                    if (OnEditVariable != null)
                        OnEditVariable(this, "TimeFormat", newTimeFormat, false);
                }
                StateInitialized = true;
            }
            else {
                // Phase two: once the change-counter upload completes, its value is announced and
                // the request is cleared. newTimeUploadRequired makes TimeInfos read the new
                // clock.
                if (timeSubStateLoadCC) {
                    if (comm.PollAsync()) {
                        if (OnEditVariable != null)
                            OnEditVariable(this, "ChangeCounterSb", comm.GetDataString(1), false);
                        newTimeUploadRequired = true;
                        setTimeRequest = false;
                        timeSubStateLoadCC = false;
                        return true;
                    }
                }
                else {
                    // Phase one: when the time download completes, a new upload packet is sent for
                    // the change counter. The step stays here until that packet also completes.
                    if (comm.PollAsync()) {
                        newTimeUploadRequired = true;
                        comm = NextCommPacket(comm, NetCommWrapper.Command.upload); // commNr 1
                        // The download's comm status is not examined before this upload is sent.
                        comm.AddParameter(1, CommPacket.vvo.StatusInformation, true, IndexBytes("6,1,0")); // changeCounterSid
                        timeSubStateLoadCC = true;
                    }
                }
            }
            return false;
        }

        // --------------------------------------------------
        private bool TimeInfos() {
            // The packet has parameters only when newTimeUploadRequired is set. Otherwise a packet
            // with no parameters is sent and polled, and the time is extrapolated from
            // actualTimeDifference.
            if (!StateInitialized) {
                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                if (newTimeUploadRequired) {
                    comm.AddParameter(1, CommPacket.StructDataYear, true, IndexBytes("0,0,1,0"));
                    comm.AddParameter(2, CommPacket.StructDataYear, true, IndexBytes("0,1,1,0"));
                    comm.AddParameter(3, CommPacket.StructDataYear, true, IndexBytes("0,2,1,0"));
                    comm.AddParameter(4, CommPacket.StructDataYear, true, IndexBytes("0,3,1,0"));
                    comm.AddParameter(5, CommPacket.StructDataYear, true, IndexBytes("0,4,1,0"));
                    comm.AddParameter(6, CommPacket.StructDataYear, true, IndexBytes("0,5,1,0"));
                    // Parameter 7 is read back as the on-time in seconds. Parameter 8, the time
                    // format, is present only for devices with time format support.
                    comm.AddParameter(7, CommPacket.StructDataStatus, true, IndexBytes("1"));
                    var dtmFun = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                    var da = new DtmLibrary.DtmMethodArgument(devData, context, dictionary);
                    if (dtmFun.TimeFormatAvailable(da)) {                    
                        comm.AddParameter(8, CommPacket.vvo.SystemTimeFormat, true, IndexBytes("3"));
                    }
                }

                StateInitialized = true;
            }
            else {
                // A nonzero status ends the job through SetErrorStat. Only status 0 updates the
                // time nodes.
                if (comm.PollAsync()) {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0) {
                        var block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SystemTime");
                        DateTime metTime;
                        if (newTimeUploadRequired)
                        {
                            metTime = new DateTime(
                                comm.GetDataInt(1), comm.GetDataInt(2), comm.GetDataInt(3),
                                comm.GetDataInt(4), comm.GetDataInt(5), comm.GetDataInt(6));
                            // The OLE Automation dates differ in days, and multiplying by 24 *
                            // 3600 converts that to seconds. For example, device 10:00:30 against
                            // local 10:00:00 gives 30.
                            actualTimeDifference = (metTime.ToOADate() - DateTime.Now.ToOADate()) * 24 * 3600;
                            var dtmFun = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                            var da = new DtmLibrary.DtmMethodArgument(devData, context, dictionary);
                            if (dtmFun.TimeFormatAvailable(da)) {
                                // Read only under the same support check that added parameter 8 to
                                // the packet.
                                currentTimeFormat = comm.GetDataString(8);                   
                            }
                            // Counts successful clock reads and is published in the
                            // timeUploadCount attribute, so a consumer can tell fresh reads from
                            // extrapolated ones.
                            timeUploadCount++;
                            actualTimeLoaded = true;
                        }
                        else
                        {
                            // Without a fresh read, the device time is estimated as the local time
                            // plus the last measured difference.
                            metTime = DateTime.Now.AddSeconds(actualTimeDifference);
                        }

                        // These nodes are updated through existing attributes, so the list builder
                        // must create valueStr, valueStrFm, timeUploadCount and timeFormat on
                        // them.
                        block.Attributes.GetNamedItem("valueStr").Value = metTime.ToOADate().ToString();
                        block.Attributes.GetNamedItem("valueStrFm").Value = metTime.ToString();

                        block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SystemTimeDifference");
                        // The difference is rounded to whole seconds for both attributes.
                        block.Attributes.GetNamedItem("valueStr").Value = actualTimeDifference.ToString("0");
                        block.Attributes.GetNamedItem("valueStrFm").Value = actualTimeDifference.ToString("0");
                        block.Attributes.GetNamedItem("timeUploadCount").Value = timeUploadCount.ToString("0");
                        block.Attributes.GetNamedItem("timeFormat").Value = currentTimeFormat;
                        
                        block = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/OnTime");
                        if (newTimeUploadRequired)
                        {
                            var MetOnTime = comm.GetDataFloat(7);
                            // The start instant is fixed only on a fresh read, and the on-time is
                            // derived later from the elapsed local time. For example, 3600 seconds
                            // on-time read at 12:00 gives a start of 11:00.
                            metStartTime = DateTime.Now.AddSeconds(-MetOnTime);
                        }
                        var metOnTime = DateTime.Now.Subtract(metStartTime);
                        block.Attributes.GetNamedItem("valueStr").Value = metOnTime.Seconds.ToString();
                        block.Attributes.GetNamedItem("valueStrFm").Value = DocumentationUtil.FormatTimeSpan(metOnTime, dictionary);
                        
                        // Later cycles extrapolate until SetTime or a restart of the list marks a
                        // new read as required.
                        newTimeUploadRequired = false;
                        return true;
                    }
                    else {
                        // A failed time read ends the whole job as unsuccessful, although the
                        // earlier steps of the cycle succeeded.
                        SetErrorStat();
                        return false;
                    }
                }
                else
                    return false;
            }
            return false;
        }

        // --------------------------------------------------
        private void checkNewParameter() {
            // Returns early without locking when the queue is empty. Otherwise the queue is cloned
            // and cleared under the lock, and the entries are parsed outside it.
            if (newJobParameterXml.Count == 0)
                return;

            ArrayList parameters = new ArrayList();
            lock (this) {
                parameters = (ArrayList)newJobParameterXml.Clone();
                newJobParameterXml.Clear();
            }

            // Entries are processed in arrival order, so a later AdditionalDiagnosisInfo or
            // SetTime entry overrides an earlier one from the same batch.
            for (int i = 0; i < parameters.Count; i++) {
                var doc = new XmlDocument();
                doc.LoadXml((string)parameters[i]);
                if (doc.DocumentElement != null) {
                    if (doc.DocumentElement.Name == "AdditionalDiagnosisInfo") {
                        // Any value other than "1", including a missing attribute, disables the
                        // extra diagnosis read.
                        if (doc.DocumentElement.GetAttribute("enabled") == "1") {
                            loadAddDiagnosisInfo = true;
                        }
                        else {
                            loadAddDiagnosisInfo = false;
                        }
                    }
                    // Stores the offset in seconds and the format. SetTime consumes both in this
                    // cycle's setTime step.
                    if (doc.DocumentElement.Name == "SetTime") {
                        setTimeRequest = true;
                        newTimeDifference = Double.Parse(doc.DocumentElement.GetAttribute("difference"));
                        newTimeFormat = doc.DocumentElement.GetAttribute("format");
                    }
                }
            }
        }

        // --------------------------------------------------
        private void setCommError() {
            // Same effect as SetErrorStat. It is used by GetDynParam for comm errors.
            state = States.done;
            Success = false;
            jobDone = true;
        }

        /// <summary>
        /// Requests the frozen measured values in one upload. Comm numbers 1 to 21 are paired
        /// one-to-one with the SaveNewMv calls below, and 8 to 12 appear in both places only when
        /// UploadUnit is set.
        /// </summary>
        private bool NewMvRequest()
        {
            if (!StateInitialized)
            {
                // The two offsets are added to block indexes. For example, with FreezeHandle 5,
                // parameter 1 uses the index "5,129,1,0", parameter 2 uses "5,143,61,1", and
                // parameter 8 uses "5,79,61,1".
                int ebOffs = 128;
                int fbOffs = 64;

                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);              // commNr 1
                comm.AddParameter(1, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + "," + (ebOffs + 1).ToString() + ",1,0"));

                comm.AddParameter(2, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + "," + (ebOffs + 15).ToString() + ",61,1"));
                comm.AddParameter(3, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + "," + (ebOffs + 15).ToString() + ",76,1"));
                comm.AddParameter(4, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + "," + (ebOffs + 15).ToString() + ",91,1"));
                comm.AddParameter(5, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + "," + (ebOffs + 15).ToString() + ",106,1"));
                comm.AddParameter(6, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + "," + (ebOffs + 15).ToString() + ",1,2"));
                comm.AddParameter(7, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + "," + (ebOffs + 15).ToString() + ",1,4"));

                if (UploadUnit)
                {
                    comm.AddParameter(8, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + "," + (fbOffs + 15).ToString() + ",61,1"));
                    comm.AddParameter(9, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + "," + (fbOffs + 15).ToString() + ",76,1"));
                    comm.AddParameter(10, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + "," + (fbOffs + 15).ToString() + ",91,1"));
                    comm.AddParameter(11, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + "," + (fbOffs + 15).ToString() + ",106,1"));
                    comm.AddParameter(12, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + "," + (fbOffs + 15).ToString() + ",1,2"));

                }

                comm.AddParameter(13, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + ",3,1,2"));
                comm.AddParameter(14, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + ",3,4,2"));
                comm.AddParameter(15, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + ",3,7,2"));
                comm.AddParameter(16, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + ",3,10,2"));
                comm.AddParameter(17, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + ",3,13,2"));

                comm.AddParameter(18, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + ",15,61,1"));
                comm.AddParameter(19, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + ",15,76,1"));
                comm.AddParameter(20, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + ",15,91,1"));
                comm.AddParameter(21, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() + ",15,106,1"));
                

                StateInitialized = true;
                return false;
            }
            else
            {
                // When the packet completes with status 0, every reply is stored in dynVarList,
                // and the step returns true.
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        onlineSimuInfo = 0;

                        //Actual Mst

                        SaveNewMv(1, "SB", "STATUS", 1, 0);
                        SaveNewMv(2, "EB", "STATUS", 15, 61);
                        SaveNewMv(3, "EB", "STATUS", 15, 76);
                        SaveNewMv(4, "EB", "STATUS", 15, 91);
                        SaveNewMv(5, "EB", "STATUS", 15, 106);
                        SaveNewMv(6, "FB", "STATUS", 15, 0);
                        SaveNewMv(7, "FB", "MstSTATUS", 15, 0);
                        if (UploadUnit)
                        {
                            SaveNewMv(8, "EB", "UNIT", 15, 61);
                            SaveNewMv(9, "EB", "UNIT", 15, 76);
                            SaveNewMv(10, "EB", "UNIT", 15, 91);
                            SaveNewMv(11, "EB", "UNIT", 15, 106);
                            SaveNewMv(12, "FB", "UNIT", 15, 0);
                        }
                        SaveNewMv(13, "FB", "MW", 3, 0);
                        SaveNewMv(14, "FB", "MW", 3, 3);
                        SaveNewMv(15, "FB", "MW", 3, 6);
                        SaveNewMv(16, "FB", "MW", 3, 9);
                        SaveNewMv(17, "FB", "MW", 3, 12);
                        SaveNewMv(18, "EB", "MW", 15, 61);
                        SaveNewMv(19, "EB", "MW", 15, 76);
                        SaveNewMv(20, "EB", "MW", 15, 91);
                        SaveNewMv(21, "EB", "MW", 15, 106);

                        // Runs after every value is stored, so error statuses can blank the values
                        // just written.
                        checkMstErrorStatus();
                        // Device status is derived from the completed list and written into it by
                        // DynValuesPMobile2List.
                        DtmLibrary.DynValuesPMobile2List.SetDeviceStatus(dynVarList, context, dictionary);
                        dynVarList.DocumentElement.SetAttribute("simulation", onlineSimuInfo.ToString());
                        // ReleaseActionRequired follows the simulation value just written to the
                        // list.
                        ReleaseActionRequired = onlineSimuInfo == 1;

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
        }

        /// <summary>
        /// Requests a freeze handle, with parameter 1, together with the unit change counter, with
        /// parameter 2, and decides whether this cycle's NewMvRequest must also upload units.
        /// </summary>
        private bool MvFreeze()
        {
            if (!StateInitialized)
            {
                 comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                 comm.AddParameter(1, CommPacket.StructDataNewMstStatus, true, IndexBytes("0,0,0,0"));
                 comm.AddParameter(2, CommPacket.vvo.StatusInformation, true, IndexBytes("7,1,0,0")); //changeCounter

                 StateInitialized = true;
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        Byte[] data = comm.GetDataArray(1);
                        // Only the first byte of the reply is kept as the handle, and it is used
                        // as the first index of the later requests.
                        FreezeHandle = data[0];
                        int EbUnitChangeCounter = comm.GetDataInt(2);
                        UploadUnit = false;
                        // A change counter that differs from the stored one, including the -1 set
                        // when the list was rebuilt, triggers a unit upload and stores the new
                        // counter.
                        if (devData.GetVariable("ChangeCounterEbUnit").ValueInt != EbUnitChangeCounter)
                        {
                            UploadUnit = true;
                            devData.GetVariable("ChangeCounterEbUnit").ValueInt = EbUnitChangeCounter;
                        }

                        DtmLibrary.Plicsmobile2Functions PlicsFun = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.Plicsmobile2Functions;
                        DtmLibrary.DtmMethodArgument Mda = new DtmLibrary.DtmMethodArgument(devData, context, dictionary);
                        // Also forces a unit upload if any active measurement point still has unit
                        // code "0" on its FbMwPhys node. For example, i = 3 checks "MST_003".
                        for (int i = 1; i <= Mda.Variables.GetVariable("MaxMstCount").ValueInt; i++)
                        {
                            DtmLibrary.DtmMethodArgument da = new DtmLibrary.DtmMethodArgument(Mda.Variables, Mda.Context, Mda.Dictionary, i);      //currentDevData
                            if (PlicsFun.IsMstActive(da))
                            {
                                string blockIdName = "MST_0" + i.ToString("00");
                                XmlElement mstBlock = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockIdName + "/FbMwPhys");
                                if (mstBlock != null)
                                        if (mstBlock.GetAttribute("unitCode") == "0")
                                            UploadUnit = true;
                            }
                        }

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
        }

        /// <summary>
        /// Deletes the freeze by downloading an empty byte array to the handle's index. On success
        /// the handle is cleared, and the step completes.
        /// </summary>
        private bool MvFreezeDelete()
        {
            if (!StateInitialized)
            {
                byte[] res = new byte[0];
                comm = NextCommPacket(comm, NetCommWrapper.Command.download);
                comm.AddParameter(1, CommPacket.StructDataNewMstStatus, true, IndexBytes(FreezeHandle.ToString() +",0,0,0"));
                comm.SetDataArray(1, res);
                StateInitialized = true;
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        FreezeHandle = 0;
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
        }

        /// <summary>
        /// Blanks the value nodes of every block whose status is not an accepted code, keeping only
        /// the STATUS and MstSTATUS nodes. A blanked node gets an empty valueStr and "---" as its
        /// formatted text.
        /// </summary>
        private void checkMstErrorStatus() {
            foreach (XmlNode node in dynVarList.SelectNodes("DynValues/*/MstSTATUS")) {
                if (node != null) {
                    int mstSTATUS = DtmLibrary.DtmMethodsBase.IntParse(node.Attributes.GetNamedItem("valueStr").Value);
                    // MstSTATUS values 0, 29, 117, 62, 110, 111, 113 and 115 keep the block's
                    // values. Any other value blanks them.
                    if ((mstSTATUS != 0) && (mstSTATUS != 29) && (mstSTATUS != 117) && (mstSTATUS != 62) &&
                        (mstSTATUS != 110) && (mstSTATUS != 111) && (mstSTATUS != 113) && (mstSTATUS != 115)) {
                        foreach (XmlNode dataNode in node.ParentNode.ChildNodes) {
                            if ((dataNode.Name != "MstSTATUS") && (dataNode.Name != "STATUS")) {
                                var relAttrib = (dataNode.Attributes.GetNamedItem("valueStr") as XmlAttribute);
                                if (relAttrib != null)
                                    relAttrib.Value = "";
                                relAttrib = (dataNode.Attributes.GetNamedItem("valueStrFm") as XmlAttribute);
                                if (relAttrib != null)
                                    relAttrib.Value = "---";
                                }
                            }
                        }
                    }
                }
            // For STATUS nodes, only blocks whose name starts with "PB" are checked, and only 0,
            // 29 and 117 keep the values.
            foreach (XmlNode node in dynVarList.SelectNodes("DynValues/*/STATUS")) {
                if (node.ParentNode.Name.StartsWith("PB")) {
                    int mstSTATUS = int.Parse(node.Attributes.GetNamedItem("valueStr").Value);
                    if ((mstSTATUS != 0) && (mstSTATUS != 29) && (mstSTATUS != 117)) {
                        foreach (XmlNode dataNode in node.ParentNode.ChildNodes) {
                            if ((dataNode.Name != "MstSTATUS") && (dataNode.Name != "STATUS")) {
                                var relAttrib = (dataNode.Attributes.GetNamedItem("valueStr") as XmlAttribute);
                                if (relAttrib != null)
                                    relAttrib.Value = "";
                                relAttrib = (dataNode.Attributes.GetNamedItem("valueStrFm") as XmlAttribute);
                                if (relAttrib != null)
                                    relAttrib.Value = "---";
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decodes one reply: a bit mask selecting blocks, followed by the data for each selected
        /// block. Data for the n-th set bit starts at data[bytes + offs], and offs grows by the
        /// size of each entry.
        /// </summary>
        private void SaveNewMv(int commNr, string blockType, string attrib, int anzBst, int startNr)
        {
            string statust = "";
            float mw = 0;

            XmlElement block;

            byte[] data = comm.GetDataArray(commNr);

            // Number of mask bytes for anzBst blocks, rounded up. For example, 15 gives (15 + 7) /
            // 8 = 2, while 1 and 3 each give 1.
            int bytes = (anzBst + 7) / 8;
            if (bytes == 2)
            {
                if (data.Length < 2)
                    return;
                // The high byte comes first, so the last character of statust is bit 0 of data[0].
                // For example, data[0] = 0x05 and data[1] = 0 set bst 1 and 3.
                statust = Convert.ToString(data[1], 2).PadLeft(8, '0') + Convert.ToString(data[0], 2).PadLeft(8, '0');
            }
            else
            {
                if (data.Length < 1)
                    return;
                statust = Convert.ToString(data[0], 2).PadLeft(8, '0');
            }

            // Running index of payload entries. It is counted in bytes for status and unit
            // entries, and in four-byte floats for measured values.
            int offs = 0;
            string blockPNr = "";
            string MsgTyp = "";
            string UnitName = "";
            int UnitCode = 251;
            int formatInfo = 3;

            // Unit texts for all unit codes written here come from this table, which is built for
            // the device type.
            DtmLibrary.UnitList ind = new DtmLibrary.UnitList(2, context.DeviceTypeId);
            DtmLibrary.Plicsmobile2Functions PlicsFun = new DtmLibrary.Plicsmobile2Functions();

            //reset old values
            for (var bst = 1; bst <= statust.Length; bst++)
            {
                // For measured values, the first loop clears every addressed block, selected in
                // the mask or not, so blocks without new data show "---" and not a stale value.
                switch (blockType)
                {
                    case "SB":
                        blockPNr = "SB_0" + (bst + startNr).ToString("00");
                        break;
                    case "EB":
                        // EB blocks are numbered by bit position alone. startNr instead selects
                        // the measured-value type, so the call with start 76 writes node FbMw plus
                        // that type under MST_001 to MST_015.
                        blockPNr = "MST_0" + bst.ToString("00");
                        MsgTyp = PlicsFun.GetHartMeasuredValueType(startNr);
                        break;
                    case "FB":
                        blockPNr = "MST_0" + (bst + startNr).ToString("00");
                        break;
                    case "AB":
                        blockPNr = "AB_0" + (bst + startNr).ToString("00");
                        break;
                    case "PB":
                        blockPNr = "PB_0" + (bst + startNr).ToString("00");
                        break;
                }

                switch (attrib)
                {
                    case "MW":
                        switch (blockType)
                        {
                            case "EB":
                                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockPNr + "/FbMw" + MsgTyp);
                                if (block != null)
                                {
                                    block.SetAttribute("valueStr", "");
                                    block.SetAttribute("valueStrFm", "---");
                                    block.SetAttribute("status", "");
                                }
                                break;

                            case "FB":
                                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockPNr + "/FbMwPhys");
                                if (block != null)
                                {
                                    block.SetAttribute("valueStr", "");
                                    block.SetAttribute("valueStrFm", "---");
                                    block.SetAttribute("status", "");
                                }
                                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockPNr + "/FbMwProz");
                                if (block != null)
                                {
                                    block.SetAttribute("valueStr", "");
                                    block.SetAttribute("valueStrFm", "---");
                                    block.SetAttribute("status", "");
                                }
                                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockPNr + "/FbMwLinProz");
                                if (block != null)
                                {
                                    block.SetAttribute("valueStr", "");
                                    block.SetAttribute("valueStrFm", "---");
                                    block.SetAttribute("status", "");
                                }
                                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockPNr + "/FbMwSkal");
                                if (block != null)
                                {
                                    block.SetAttribute("valueStr", "");
                                    block.SetAttribute("valueStrFm", "---");
                                    block.SetAttribute("status", "");
                                }
                                break;
                        }
                    break;
                }
            }

            // The second loop writes only the blocks whose mask bit is set, going from bit 0
            // upward. This is the same order in which the payload entries follow the mask.
            for (var bst = 1; bst <= statust.Length; bst++) {
                // Counting from the end of the string tests bit bst - 1. For example, with statust
                // "00000101", bst 1 and 3 match, giving MST_001 and MST_003 for an FB call with
                // start 0.
                if (statust.Substring(statust.Length - bst, 1) == "1") {
                    switch (blockType) {
                        case "SB":
                            blockPNr = "SB_0" + (bst + startNr).ToString("00");
                            break;
                        case "EB":
                            blockPNr = "MST_0" + bst.ToString("00");
                            MsgTyp = PlicsFun.GetHartMeasuredValueType(startNr);
                            UnitName = PlicsFun.GetEbUnitName(startNr);
                            break;
                        case "FB":
                            blockPNr = "MST_0" + (bst + startNr).ToString("00");
                            break;
                        case "AB":
                            blockPNr = "AB_0" + (bst + startNr).ToString("00");
                            break;
                        case "PB":
                            blockPNr = "PB_0" + (bst + startNr).ToString("00");
                            break;
                    }
                    // The parameter status is the same for all bits of this reply. A nonzero
                    // status takes the else branch, which marks every selected block as failed.
                    if (comm.GetParameterStatus(commNr) == 0)
                    {
                        switch (attrib)
                        {
                            case "STATUS":
                            case "MstSTATUS":
                                switch (blockType)
                                {
                                    case "EB":
                                        block = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockPNr + "/ST_" + MsgTyp);
                                        if (block != null)
                                        {
                                            // One status byte per set bit, shown as "E" with three
                                            // digits, so 7 becomes "E007". A value of 100 is
                                            // stored as "0", and 0 is shown with dictionary text
                                            // "5".
                                            if (data.Length > (bytes + offs))
                                            {
                                                block.SetAttribute("enabled", "1");
                                                block.SetAttribute("valueStr", data[bytes + offs].ToString());
                                                block.SetAttribute("valueStrFm", "E" + data[bytes + offs].ToString("000"));
                                                block.SetAttribute("status", "3");
                                                block.SetAttribute("name", "");
                                                block.SetAttribute("unitCode", "");
                                                block.SetAttribute("unitStr", "");
                                            
                                                if (block.GetAttribute("valueStr") == "100")
                                                {
                                                    block.SetAttribute("valueStr", "0");
                                                    block.SetAttribute("valueStrFm", dictionary.Text("5"));
                                                }
                                                if (block.GetAttribute("valueStr") == "0")
                                                {
                                                  block.SetAttribute("valueStrFm", dictionary.Text("5"));
                                                }

                                            }
                                        }
                                        // offs advances even when the node is missing, so the
                                        // bytes of the following blocks stay aligned with their
                                        // mask bits.
                                        offs++;
                                        break;
                                    case "SB":
                                    case "FB":
                                        block = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockPNr + "/" + attrib);
                                        if (block != null)
                                        {
                                            if (data.Length > (bytes + offs))
                                            {
                                                block.SetAttribute("enabled", "1");
                                                block.SetAttribute("valueStr", data[bytes + offs].ToString());
                                                block.SetAttribute("valueStrFm", "E" + data[bytes + offs].ToString("000"));
                                                block.SetAttribute("status", "3");
                                                block.SetAttribute("name", "");
                                                block.SetAttribute("unitCode", "");
                                                block.SetAttribute("unitStr", "");
                                            
                                                if (block.GetAttribute("valueStr") == "100")
                                                {
                                                    block.SetAttribute("valueStr", "0");
                                                    block.SetAttribute("valueStrFm", dictionary.Text("5"));
                                                }
                                                if (block.GetAttribute("valueStr") == "0")
                                                {
                                                    block.SetAttribute("valueStrFm", dictionary.Text("5"));
                                                }
                                            }
                                        }
                                        offs++;
                                        break;
                                }
                                break;
                            case "MW":
                                switch (blockType)
                                {
                                    case "EB":
                                        block = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockPNr + "/FbMw" + MsgTyp);
                                        if (block != null)
                                        {
                                            // Each measured value is a four-byte float at bytes +
                                            // offs * 4, decoded with BytesToFloatVVO2. It is read
                                            // only when the whole float fits in the array.
                                            if (data.Length >= (bytes + offs * 4 + 4))
                                            {
                                                mw = DtmLibrary.ByteArray.BytesToFloatVVO2(data, bytes + offs * 4);
                                                block.SetAttribute("valueStr", mw.ToString());
                                                block.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(mw, int.Parse(block.GetAttribute("formatInfo"))));
                                                block.SetAttribute("status", "3");
                                                block.SetAttribute("name", "");
                                            }
                                        }
                                        offs++;
                                        break;
                                    // FB blocks carry four floats per set bit in a fixed order:
                                    // physical, percent, linearised percent and scaled. So for the
                                    // third set bit, the scaled value starts at bytes + 44.
                                    case "FB":
                                        block = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockPNr + "/FbMwPhys");
                                        if (block != null)
                                        {
                                            if (data.Length >= (bytes + offs * 4 + 4))
                                            {
                                                mw = DtmLibrary.ByteArray.BytesToFloatVVO2(data, bytes + offs * 4);
                                                block.SetAttribute("valueStr", mw.ToString());
                                                block.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(mw, int.Parse(block.GetAttribute("formatInfo"))));
                                                block.SetAttribute("status", "3");
                                                block.SetAttribute("name", dictionary.Text("3804"));
                                            }
                                        }
                                        offs++;
                                        block = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockPNr + "/FbMwProz");
                                        if (block != null)
                                        {
                                            if (data.Length >= (bytes + offs * 4 + 4))
                                            {
                                                mw = DtmLibrary.ByteArray.BytesToFloatVVO2(data, bytes + offs * 4);
                                                block.SetAttribute("valueStr", mw.ToString());
                                                block.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(mw, int.Parse(block.GetAttribute("formatInfo"))));
                                                block.SetAttribute("status", "3");
                                                block.SetAttribute("unitCode", "57");
                                                block.SetAttribute("unitStr", ind.Unit(57));
                                                block.SetAttribute("name", dictionary.Text("9"));
                                            }
                                        }
                                        offs++;
                                        block = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockPNr + "/FbMwLinProz");
                                        if (block != null)
                                        {
                                            if (data.Length >= (bytes + offs * 4 + 4))
                                            {
                                                mw = DtmLibrary.ByteArray.BytesToFloatVVO2(data, bytes + offs * 4);
                                                block.SetAttribute("valueStr", mw.ToString());
                                                block.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(mw, int.Parse(block.GetAttribute("formatInfo"))));
                                                block.SetAttribute("status", "3");
                                                block.SetAttribute("unitCode", "57");
                                                block.SetAttribute("unitStr", ind.Unit(57));
                                                block.SetAttribute("name", dictionary.Text("11"));
                                            }
                                        }
                                        offs++;
                                        block = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockPNr + "/FbMwSkal");
                                        if (block != null)
                                        {
                                            if (data.Length >= (bytes + offs * 4 + 4))
                                            {
                                                mw = DtmLibrary.ByteArray.BytesToFloatVVO2(data, bytes + offs * 4);
                                                block.SetAttribute("valueStr", mw.ToString());
                                                block.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(mw, int.Parse(block.GetAttribute("formatInfo"))));
                                                block.SetAttribute("status", "3");
                                                block.SetAttribute("name", dictionary.Text("10"));
                                            }
                                        }
                                        offs++;
                                       break;
                                    default:
                                        block = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockPNr + "/FbMwPhys");
                                        if (block != null)
                                        {
                                            if (data.Length >= (bytes + offs * 4 + 4))
                                            {
                                                mw = DtmLibrary.ByteArray.BytesToFloatVVO2(data, bytes + offs * 4);
                                                block.SetAttribute("valueStr", mw.ToString());
                                                block.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(mw, int.Parse(block.GetAttribute("formatInfo"))));
                                                block.SetAttribute("status", "3");
                                            }
                                        }
                                        offs++;
                                        break;
                                }
                                break;
                            // Unit replies: EB uses two bytes per set bit and reads only the first
                            // as the unit code. The code is stored in the node and in the
                            // device-data unit variable for that block.
                            case "UNIT":
                               switch (blockType)
                                {
                                    case "EB":
                                        block = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockPNr + "/FbMw" + MsgTyp);
                                        if (block != null) {
                                            if (data.Length > (bytes + offs)) {
                                                UnitCode = data[bytes + offs];
                                                block.SetAttribute("unitCode", UnitCode.ToString());
                                                block.SetAttribute("unitStr", ind.Unit(UnitCode));
                                                devData.GetVariable(UnitName, "EB", bst).ValueInt = UnitCode;
                                            }
                                        }
                                        offs += 2;
                                        break;
                                    case "FB":
                                        // When the node is present and the data complete, FB uses
                                        // eight bytes per set bit. Bytes 0 and 1 are unit and
                                        // format for FbMwPhys, and bytes 6 and 7 are unit and
                                        // format for FbMwSkal. The bytes in between are skipped.
                                        block = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockPNr + "/FbMwPhys");
                                        if (block != null)
                                        {
                                            if (data.Length >= (bytes + offs + 2))
                                            {
                                                UnitCode = data[bytes + offs];
                                                offs++;
                                                formatInfo = data[bytes + offs];
                                                block.SetAttribute("unitCode", UnitCode.ToString());
                                                block.SetAttribute("unitStr", ind.Unit(UnitCode));
                                                block.SetAttribute("formatInfo", formatInfo.ToString());
                                                devData.GetVariable("EbUnitSel_0", "EB", bst).ValueInt = UnitCode;
                                            }
                                        }
                                        else
                                        {
                                            offs++;
                                            
                                        }
                                        // These steps skip from the physical value's pair to the
                                        // scaled value's pair. The else branch above keeps the
                                        // step the same size when the node is missing.
                                        offs++;
                                        offs += 2;
                                        offs += 2;
                                        block = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockPNr + "/FbMwSkal");
                                        if (block != null)
                                        {
                                            if (data.Length >= (bytes + offs + 2))
                                            {
                                                UnitCode = data[bytes + offs];
                                               offs++;
                                                formatInfo = data[bytes + offs];
                                                block.SetAttribute("unitCode", UnitCode.ToString());
                                                block.SetAttribute("unitStr", ind.Unit(UnitCode));
                                                block.SetAttribute("formatInfo", formatInfo.ToString());
                                                devData.GetVariable("EbUnitSel_3", "EB", bst).ValueInt = UnitCode;
                                            }
                                        }
                                        else
                                        {
                                            offs++;

                                        }
                                        offs++;
                                        break;
                                    default:
                                        block = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockPNr + "/FbMwPhys");
                                        if (block != null)
                                        {
                                            if (data.Length >= (bytes + offs))
                                            {
                                                UnitCode = 251;
                                                block.SetAttribute("unitCode", UnitCode.ToString());
                                                block.SetAttribute("unitStr", ind.Unit(UnitCode));
                                            }
                                        }
                                        offs++;
                                        break;
                                }
                                break;
                        }
                    }
                    else
                    {
                        // On a failed parameter, every selected block's FbMwPhys gets value "0",
                        // "---" and the failing parameter status as its status attribute. STATUS
                        // and MstSTATUS nodes get the code "141".
                        int addStat = comm.GetParameterStatus(commNr);
                        block = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockPNr + "/FbMwPhys");
                        if (block != null)
                        {
                            block.SetAttribute("valueStr", "0");
                            block.SetAttribute("valueStrFm", "---");
                            block.SetAttribute("status", addStat.ToString());
                        }
                        switch (attrib)
                        {
                            case "STATUS":
                            case "MstSTATUS":
                                block = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + blockPNr + "/" + attrib);
                                if (block != null)
                                {
                                    block.SetAttribute("valueStr", "141");
                                    block.SetAttribute("valueStrFm", "141");
                                }
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns local minus device time, the negated measured difference, once after each fresh
        /// clock read, and an empty string at all other times. For example, a measured 30 yields
        /// "-30".
        /// </summary>
        public string GetActualTimeDifference()
        {
            if (actualTimeLoaded)
            {
                actualTimeLoaded = false;
                return (-actualTimeDifference).ToString();
            }
            return "";
        }
    }
}
