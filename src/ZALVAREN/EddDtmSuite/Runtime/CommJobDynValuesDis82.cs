/*
 * Reads a device's dynamic values in one bulk upload and returns them as an XML list of DynVal
 * elements. The job is a state machine where each doJob call runs at most one step: build the
 * list, queue the upload, poll it and copy the results into the XML and the job's instance
 * variables, then optionally make two extra single reads for sensor state and sensor tag. The XML
 * list is kept between runs and is rebuilt only after NewDevData delivers new instance data;
 * restart puts a finished job back at its first step. Job parameters can arrive from another
 * thread through SetJobParameter and are applied at the first step. GetSpecificData hands out the
 * list, or a copy marked as failed when the bulk read failed.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
    using System;
    using System.Collections;
    using System.Xml;

    using Variables;
    using DeviceDescription;
    using Text;
    using DtmLibrary;

    public class CommJobDynValuesDis82:CommJob
    {
        /// <summary>
        /// Steps in the order doJob walks them; the two sensor steps are entered only when the
        /// extra diagnosis is on and the device uses HART.
        /// </summary>
        private enum States
        {
            notStarted,
            standardParameter,
            waitingStandardParameter,
            inputSensorState,
            inputSensorTag,
            done
        }

        /// <summary>
        /// Current step; doJob switches on it and restart resets it to notStarted only from done.
        /// </summary>
        private States state;
        /// <summary>
        /// Shared by both sensor steps: false means the next call must queue a new request, and
        /// true means a request is in flight and the call should poll it. It is cleared before each
        /// sensor step and whenever a poll reports status 1, so that request is sent again.
        /// </summary>
        private bool StateInitialized = false;

        /// <summary>
        /// Status of the last bulk upload: 0 and 1 count as success and anything above 1 as a
        /// communication failure, both here and in GetSpecificData.
        /// </summary>
        private int commStatus;
        /// <summary>
        /// Set only by CheckNewParameter from an AdditionalDiagnosisInfo job parameter; it gates
        /// the sensor state and sensor tag reads.
        /// </summary>
        private bool loadAddDiagnosisInfo = false;

        /// <summary>
        /// Root DynValues with one DynVal child per value. An empty InnerXml means the list must be
        /// rebuilt at the next start. Read results are written back into its attributes, so it
        /// doubles as the job's result.
        /// </summary>
        private XmlDocument dynVarList;
        private ArrayList items;
        
		private InstanceVariables devData;
		private InstanceVariables newDevData;

        private Parameters parList;
        private Transactions transactionsList;

        private CommPacket comm;
        private DtmContext context;

        /// <summary>
        /// Queue of raw job parameter XML strings; it is filled by SetJobParameter and drained by
        /// CheckNewParameter, both under lock(this).
        /// </summary>
        private ArrayList newJobParameterXml;
        /// <summary>
        /// Counts list rebuilds and is written to the root's build attribute, so a reader can tell
        /// when the list layout changed.
        /// </summary>
        private int buildCnt;

        public CommJobDynValuesDis82(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList,Transactions transactionsList,DtmContext context, TextProvider dictionary) : base(initData, commServer, dictionary)
		{
			jobType = JobTypes.dynamicValues;

			state = States.notStarted;
            items = new ArrayList();

			// The job keeps its own InstanceVariables instance, filled from the caller's, and
			// GetDynParam writes read values and statuses into it.
			this.devData = new InstanceVariables(true);
			this.devData.Merge(devData);

            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;

            devDataChanged = false;
            dynVarList = new XmlDocument();
            newJobParameterXml = new ArrayList();
            
            UnitList list = new UnitList(2);
        }

        /// <summary>
        /// The data is only staged here; the notStarted step merges it into devData and empties
        /// dynVarList, which forces a rebuild on that step.
        /// </summary>
        public override void NewDevData(InstanceVariables newDevData)
        {
            this.newDevData = new InstanceVariables(true);
            this.newDevData.Merge(newDevData);

            devDataChanged = true;
        }

        /// <summary>
        /// Safe to call while the job runs; the string is only queued and takes effect at the next
        /// notStarted step.
        /// </summary>
        public override void SetJobParameter(string jobParameterXml)
        {
            lock(this)
            {
                newJobParameterXml.Add(jobParameterXml);
            }
        }

        /// <summary>
        /// Cancel and pause end the job the same way, by releasing any open packet, but cancel
        /// reports failure with "Canceled" and pause reports success with no error. Both are
        /// checked before the switch so they stop the job at any step.
        /// </summary>
        protected override void doJob()
        {
            if (releaseRequest)
            {
                if (this.comm != null)
                {
                    this.comm.Release();
                    this.comm = null;
                }
                state = States.done;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }
            if (pauseRequest)
            {
                if (this.comm != null)
                {
                    this.comm.Release();
                    this.comm = null;
                }
                state = States.done;
                lastError = "";
                Success = true;
                jobDone = true;
                return;
            }
            switch (state)
            {
                // Pending job parameters are applied first, so a diagnosis switch sent before this
                // run already affects this run.
                case States.notStarted:
                    pauseRequest = false;
                    CheckNewParameter();

                    if (devDataChanged)
					{
						devData.Merge(this.newDevData);
                        dynVarList = new System.Xml.XmlDocument();
                        devDataChanged = false;
                    }
                    
                    // Empty after construction, and after new device data arrived, so the list is
                    // built once per device data set and reused across restarts otherwise. For
                    // example, the first build sets build="1" and the next rebuild sets build="2".
                    if (dynVarList.InnerXml == "") // create a new dynamic variable list if new instance variables arrived
                    {
                        BuildDynVarList();
                        dynVarList.DocumentElement.SetAttribute("build", (++buildCnt).ToString());
                    }
                    state = States.standardParameter;
                    break;

                case States.standardParameter:
                    // Only queues the request; the answer is collected by polling in the next
                    // step.
                    SetUploadParam();
                    state = States.waitingStandardParameter;
                    break;

                case States.waitingStandardParameter:
                    // GetDynParam returns false while the upload is still pending, so this step
                    // repeats on each call until the answer is in.
                    if (GetDynParam())
                    {
                        DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, 1, parList);
                        // The device check runs on devData after GetDynParam has written the read
                        // values into it.
                        DisFunctions fn = new DisFunctions();
                        if (fn.IsDeviceWithHartCommunication(arg) && loadAddDiagnosisInfo)
                        {
                            // Sensor data is read only when the extra diagnosis was requested by
                            // job parameter and the device uses HART, and only if the bulk read
                            // did not fail; a failed bulk read ends the job as failed.
                            if (commStatus > 1)
                            {
                                state = States.done;
                                Success = false;
                            }
                            else
                            {
                                state = States.inputSensorState;
                            }
                        }
                        else
                        {
                            state = States.done;
                            // Status 0 or 1 counts as success here; on status above 1 GetDynParam
                            // has already ended the job through SetErrorStat.
                            Success = commStatus <= 1;
                        }
                        // Makes the first sensor step queue its request on its first call.
                        StateInitialized = false;
                    }
                    break;        
              
                case States.inputSensorState:
                    // The flag is checked again because it can only change at notStarted; if it is
                    // off, the job ends as successful without reading.
                    if (loadAddDiagnosisInfo)
                    {
                        // A result that is not a retry, including a device error, moves on to the
                        // tag read; the error is only marked on the SensorState entry.
                        if (setInputSensorState())
                        {
                            state = States.inputSensorTag;
                            StateInitialized = false;
                        }
                    }
                    else
                    {
                        state = States.done;
                        Success = true;
                    }
                    break;

                case States.inputSensorTag:
                    if (loadAddDiagnosisInfo)
                    {
                        if (setInputSensorTag())
                        {
                            state = States.done;
                            Success = true;
                        }
                    }
                    else
                    {
                        state = States.done;
                        Success = true;
                    }
                    break;

                // The job is flagged done one call after the last step, so the final progress
                // report is at 100 percent.
                case States.done:
                    progress = new ProgressInfo(jobType, "", 100, false);
                    jobDone = true;
                    break;
            }

        }
        /// <summary>
        /// Only a finished job is rewound; a running job keeps its step. The cached dynVarList is
        /// kept, so the next run skips the rebuild unless new device data came in.
        /// </summary>
        protected override void restart()
        {
            if (state == States.done)
            {
                pauseRequest = false;
                state = States.notStarted;
            }
        }

        public override void Release()
        {
            if (this.comm != null)
            {
                this.comm.Release();
            }           
        }

		/// <summary>
		/// Numbers the parameters from 1 in list order, counting only enabled entries not read
		/// through parameter 158, and stores each number in the entry's idx attribute so
		/// GetDynParam can find its result. For example, if the first two enabled entries qualify,
		/// they get idx 1 and 2. Each enabled entry must carry a numeric transactionParameter,
		/// because int.Parse is applied to it. DeviceState has no enabled attribute, so it is never
		/// requested.
		/// </summary>
		private void SetUploadParam()
        {
			int idx = 0;

			// NextCommPacket gets the previous packet, so the upload is built on a packet derived
			// from the last one.
			comm = NextCommPacket(comm, NetCommWrapper.Command.upload);

			foreach (XmlElement variable in dynVarList.SelectNodes("DynValues/*"))
            {
                if (variable.GetAttribute("enabled") == "1")
                {
                    int param = int.Parse(variable.GetAttribute("transactionParameter"));
                    if(param != 158) // do not read special master parameter
                    {
                        comm.AddParameter(++idx, param, true, IndexBytes(variable.GetAttribute("transactionIndex")));
                        variable.SetAttribute("idx", idx.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Returns false while the upload is pending and true once it is finished, whether it
        /// succeeded or failed. On success it fills each entry from its result, then the synthetic
        /// DeviceState entry, then the units that depend on other read values.
        /// </summary>
        private bool GetDynParam()
        {
            DisFunctions disFn = new DisFunctions();

            if (!comm.PollAsync())
                return false;

            commStatus = comm.GetCommStatus();

            // On failure the XML is left as it was; GetSpecificData later builds the error view
            // from commStatus.
            if (commStatus > 1)
            {
                SetErrorStat();
                return true;
            }

            foreach (XmlElement variable in dynVarList.SelectNodes("DynValues/*"))
            {
                InstanceVariable devVar = devData.GetVariable(variable.GetAttribute("name"));

                if (variable.GetAttribute("enabled") == "1")
                {
                    // Entries read through parameter 158 got no idx in SetUploadParam and are
                    // skipped here; the sensor steps read SensorState and SensorTag by their own
                    // requests on that parameter.
                    if (variable.GetAttribute("transactionParameter") == "158")
                        continue;
                    
                    int idx = int.Parse(variable.GetAttribute("idx"));

                    // Per-parameter status: 0 means the value is valid, and any other value marks
                    // the entry invalid while its raw string is still stored.
                    int status = comm.GetParameterStatus(idx);
			        string valueStr = comm.GetDataString(idx);
			
                    variable.SetAttribute("valueStr", valueStr);

                    if (status == 0)
                    {
                        // formatInfo is empty unless the parameter defined a non-negative
                        // FormatInfo at build time; the read string is then parsed as a double and
                        // formatted with that code.
                        if (variable.GetAttribute("formatInfo") != "")
                            variable.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(DtmMethodsBase.DoubleParse(valueStr), DtmMethodsBase.IntParse(variable.GetAttribute("formatInfo"))));
                        else
                            variable.SetAttribute("valueStrFm", valueStr);

                        if (devVar != null)
                        {
                            devVar.ValueStr = valueStr;
                            devVar.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                        }

                        variable.SetAttribute("status", ((int)InstanceVariables.InstanceDataStatusTypes.defaultData).ToString());
                    }
                    else
                    {
                        variable.SetAttribute("valueStrFm", "---");

                        if (devVar != null)
                        {
                            // A failed value is stored as "0" in the instance variables, but the
                            // XML keeps the raw string in valueStr and shows "---".
                            devVar.ValueStr = "0";
                            devVar.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                        }

                        variable.SetAttribute("status", "4");
                    }
                }
                else
                {
                    // Disabled entries are marked invalid in both places. This also hits
                    // DeviceState, which has no enabled attribute, but its status is overwritten
                    // just below.
                    if (devVar != null)
                        devVar.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;

                    variable.SetAttribute("status", ((int)InstanceVariables.InstanceDataStatusTypes.invalidModified).ToString());

                }    
               
            }

			// Device state
			DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, 0, parList);
            // DeviceState is the first entry BuildDynVarList always creates, so the lookup finds
            // it as long as the list came from that builder. Its text and code are computed from
            // devData after the read values were stored.
            XmlElement deviceState = (XmlElement)dynVarList.DocumentElement.SelectSingleNode("DynVal[@name=\"DeviceState\"]");
            deviceState.SetAttribute("valueStrFm", GetDeviceStateText(arg));
            deviceState.SetAttribute("valueStr", disFn.CalculateDeviceState(arg).ToString());
            deviceState.SetAttribute("status", ((int)InstanceVariables.InstanceDataStatusTypes.defaultData).ToString());

            // Runs after the read loop because a dynamic unit is the freshly read value of another
            // entry. For example, if the entry named in dynamicUnitReference read valueStr "32",
            // the referring entry gets unitCode "32" and unitStr unitList.Unit(32).
            UnitList unitList = disFn.GetUnitList(arg);
            foreach (XmlElement variable in dynVarList.SelectNodes("DynValues/DynVal"))
            {
                if (variable.GetAttribute("dynamicUnitReference") != "")
                {
                    // The referenced name is inserted into the XPath text as it stands, so the
                    // lookup depends on parameter names that contain no double quote.
                    XmlElement dynUnit = (XmlElement)dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + variable.GetAttribute("dynamicUnitReference") + "\"]");
                    if (dynUnit != null)
                    {
                        variable.SetAttribute("unitCode", dynUnit.GetAttribute("valueStr"));

                        int unitCode = DtmMethodsBase.IntParse(dynUnit.GetAttribute("valueStr"));
                        variable.SetAttribute("unitStr", unitList.Unit(unitCode));
                    }
                }
            }

            // When that local directory exists, the updated list is saved there as a file after
            // each successful read.
            if(System.IO.Directory.Exists(@"c:\!"))
                dynVarList.Save(@"c:\!\dynvar.xml");

            return true;
        }

        /// <summary>
        /// Two-phase read that is called once per doJob step. The first call queues a single
        /// parameter-158 upload and returns false, and later calls poll it. Status 1 clears
        /// StateInitialized and returns false, so the next call sends the request again. Status 0
        /// stores the integer answer in SensorState. Any other status marks the entry "---" with
        /// status "1" but still returns true, so the job goes on.
        /// </summary>
        private bool setInputSensorState()
        {
            if (!StateInitialized)
            {
                int param = 0;
                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                comm.AddParameter(param, 158, true, CommJob.IndexBytes("9,6,0,0,0,1,1"));
                StateInitialized = true;
            }
            else
            {
                if (comm.PollAsync())
                {
                    if (comm.GetCommStatus() == 1)
                    {
                        StateInitialized = false;
                        return false;
                    }

                    if (comm.GetCommStatus() == 0)
                    {
                        int param = 0;

                        string valueStr = comm.GetDataInt(param).ToString();

                        // The SensorState entry exists only if a dynamic parameter of that name
                        // was in the list; the lookup relies on it.
                        XmlElement variable = (XmlElement)dynVarList.DocumentElement.SelectSingleNode("DynVal[@name=\"SensorState\"]");
                        variable.SetAttribute("valueStrFm", valueStr);
                        variable.SetAttribute("valueStr", valueStr);

                        return true;
                    }
                    else
                    {
                        XmlElement variable = (XmlElement)dynVarList.DocumentElement.SelectSingleNode("DynVal[@name=\"SensorState\"]");
                        variable.SetAttribute("valueStrFm", "---");
                        variable.SetAttribute("status", "1");
                        return true;    
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Works like setInputSensorState with another index, but the answer is a byte array that
        /// is turned into ASCII text and stored in SensorTag. Device errors also return true, which
        /// ends the job as successful.
        /// </summary>
        private bool setInputSensorTag()
        {
            if (!StateInitialized)
            {
                int param = 0;
                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                comm.AddParameter(param, 158, true, CommJob.IndexBytes("9,1,0,0,0,1,1"));
                StateInitialized = true;
            }
            else
            {
                if (comm.PollAsync())
                {
                    if (comm.GetCommStatus() == 1)
                    {
                        StateInitialized = false;
                        return false;
                    }

                    if (comm.GetCommStatus() == 0)
                    {
                        int param = 0;
                        
                        byte[] valueBytes = comm.GetDataArray(param);
                        string valueStr = ByteArray.ByteArrayToAscii(valueBytes);

                        XmlElement variable = (XmlElement)dynVarList.DocumentElement.SelectSingleNode("DynVal[@name=\"SensorTag\"]");
                        variable.SetAttribute("valueStrFm", valueStr);
                        variable.SetAttribute("valueStr", valueStr);

                        return true;
                    }
                    else
                    {
                        XmlElement variable = (XmlElement)dynVarList.DocumentElement.SelectSingleNode("DynVal[@name=\"SensorTag\"]");
                        variable.SetAttribute("valueStrFm", "---");
                        variable.SetAttribute("status", "1");
                        return true;
                    }
                }
            }
            return false;
        }
  		
		/// <summary>
		/// The result status is "0" unless the bulk read failed. On failure the cached list is left
		/// as it is, and a copy is sent with commError="1", each entry emptied to status "1",
		/// valueStr "" and valueStrFm "---", and the status code and last error text added as error
		/// info.
		/// </summary>
		public override void GetSpecificData(ref CommServiceResult res)
        {
		    CsrDynValues dynVal = new CsrDynValues();
		    dynVal.Status = "0";

            if (commStatus <= 1)
            {
                dynVal.XmlData = dynVarList.InnerXml;
                res.SpecificData = dynVal;
            }
            else
            {
                XmlDocument errDynVarList = new XmlDocument();
                errDynVarList.LoadXml(dynVarList.InnerXml);
                errDynVarList.DocumentElement.SetAttribute("commError", "1");
                foreach (XmlNode node in errDynVarList.SelectNodes("DynValues/*"))
                {
                    XmlElement variable = node as XmlElement;
                    variable.SetAttribute("status", "1");
                    variable.SetAttribute("valueStr", "");
                    variable.SetAttribute("valueStrFm", "---");
                }

                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
                dynVal.XmlData = errDynVarList.InnerXml;
                dynVal.Status = commStatus.ToString();
                res.SpecificData = dynVal;
            }
        }

        /// <summary>
        /// Ends the job right away by setting jobDone, not on the later done step, so no progress
        /// report is made for this run.
        /// </summary>
        private void SetErrorStat()
        {
            state = States.done;
            Success = false;
            jobDone = true;
        }
  
        /// <summary>
        /// Rebuilds the list from the parameter definitions: DeviceState always comes first, then
        /// one entry for each parameter whose Dynamic property evaluates true, in parList order.
        /// Each entry gets its enabled flag, the transaction to read it, its unit and its format
        /// code.
        /// </summary>
        private void BuildDynVarList()
        {
            dynVarList = new XmlDocument();
            // Both root flags start at "0"; GetSpecificData sets commError only on its error copy.
            dynVarList.LoadXml("<DynValues simulation=\"" + "0" + "\" commError=\"" + "0" + "\"></DynValues>");

			XmlElement variable;

			DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, 1, parList);
            DisFunctions fn = new DisFunctions();

            variable = dynVarList.CreateElement("DynVal");
            dynVarList.DocumentElement.AppendChild(variable);
            variable.SetAttribute("name", "DeviceState");
            variable.SetAttribute("idx", "");
            variable.SetAttribute("valueStr", "");
            variable.SetAttribute("valueStrFm", "---");
            variable.SetAttribute("status", "");

           	foreach (Parameter par in parList.Items)
            {
                if ((bool)par.GetPropertyValue("Dynamic", false, "", arg))
                {
                    variable = dynVarList.CreateElement("DynVal");
                    dynVarList.DocumentElement.AppendChild(variable);

                    variable.SetAttribute("name", par.Name);
                    variable.SetAttribute("idx", "");
                    variable.SetAttribute("valueStr", "");
                    variable.SetAttribute("valueStrFm", "---");
                    variable.SetAttribute("status", "");
                    variable.SetAttribute("formatInfo", "");

                    SetEnabled(variable);
                    SetTransaction(variable, par);

                    // UnitCode
                    ElementPropertyReference referencedUnitProperty = par.PropertyList.GetItemByName("UnitCode") as ElementPropertyReference;
                    bool isNotDynUnit = true;
                    if (referencedUnitProperty != null)
                    {
                        Parameter referencedUnit = parList.Items.GetItemByName(referencedUnitProperty.VariableReference);
                        if (referencedUnit != null)
                        {
                            if ((bool)referencedUnit.GetPropertyValue("Dynamic",false))
                            {
                                variable.SetAttribute("dynamicUnitReference", referencedUnitProperty.VariableReference);
                                isNotDynUnit = false;
                            }
                        }
                    }
      
                    int unitCode = 0;
                    if (isNotDynUnit)
                    {
                        unitCode = (int)par.GetPropertyValue("UnitCode", context, devData, null, "", 0, 0);

                        variable.SetAttribute("unitCode", unitCode.ToString());
                        // For example, a parameter with UnitCode 0 shows its Unit text as it
                        // stands, while a non-zero code is looked up in the device's unit list.
                        if (unitCode == 0) // == no selectable unit code
                        {
                            variable.SetAttribute("unitStr", (string)par.GetPropertyValue("Unit", context, devData, null, "", 0, ""));
                        }
                        else
                        {
                            UnitList unitList = fn.GetUnitList(arg);
                            variable.SetAttribute("unitStr", unitList.Unit(unitCode));
                        }
                    }
                    else
                    {
                        variable.SetAttribute("unitStr", "");
                        variable.SetAttribute("unitCode", "0");
                    }
                    // Format
                    int formatCode = (int)par.GetPropertyValue("FormatInfo", -1, "", arg);
                    if (formatCode >= 0)
                        variable.SetAttribute("formatInfo", formatCode.ToString());
                }
            }
        }

        /// <summary>
        /// Decides whether an entry is read at all. HART state and communication statistics entries
        /// follow whether the matching PV, SV, TV or QV is in use. Sensor entries need a HART
        /// device. DisplayedValue1 is always on. Any name not listed here is always enabled.
        /// </summary>
        private void SetEnabled(XmlElement variable)
        {
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, 1, parList);
            DisFunctions fn = new DisFunctions();


            switch (variable.GetAttribute("name"))
            {
                case "HartPvState":
                case "CommStatistics1":
                    if (fn.IsHartVariableUsed(arg, DisFunctions.DisplayValueSelection.PV))
                    {
                        variable.SetAttribute("enabled", "1");

                    }
                    else
                    {
                        variable.SetAttribute("enabled", "0");
                    }
                    break;

                case "HartSvState":
                case "CommStatistics2":
                    if (fn.IsHartVariableUsed(arg, DisFunctions.DisplayValueSelection.SV))
                    {
                        variable.SetAttribute("enabled", "1");
                    }
                    else
                    {
                        variable.SetAttribute("enabled", "0");
                    }
                    break;

                case "HartTvState":
                case "CommStatistics3":
                    if (fn.IsHartVariableUsed(arg, DisFunctions.DisplayValueSelection.TV))
                    {
                        variable.SetAttribute("enabled", "1");
                    }
                    else
                    {
                        variable.SetAttribute("enabled", "0");
                    }
                    break;

                case "HartQvState":
                case "CommStatistics4":
                    if (fn.IsHartVariableUsed(arg, DisFunctions.DisplayValueSelection.QV))
                    {
                        variable.SetAttribute("enabled", "1");
                    }
                    else
                    {
                        variable.SetAttribute("enabled", "0");
                    }
                    break;

                case "DisplayedValue1":
                case "DisplayedValue1Unit":
                    variable.SetAttribute("enabled", "1");
                    break;

                case "DisplayedValue2":
                case "DisplayedValue2Unit":
                    // The page selection value enables the displayed values step by step: 10003 or
                    // more enables value 2, 10004 or more also value 3, and 10005 or more also
                    // value 4. For example, 10004 enables values 1 to 3.
                    variable.SetAttribute("enabled", arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt >= 10003 ? "1" : "0");
                    break;

                case "DisplayedValue3":
                case "DisplayedValue3Unit":
                    variable.SetAttribute("enabled", arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt >= 10004 ? "1" : "0");
                    break;

                case "DisplayedValue4":
                case "DisplayedValue4Unit":
                    variable.SetAttribute("enabled", arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt >= 10005 ? "1" : "0");
                    break;
                
                case "SensorSnr":
                case "SensorState":
                case "SensorTag":
                case "SensorType":
                    if (fn.IsDeviceWithHartCommunication(arg))
                    {
                        variable.SetAttribute("enabled", "1");
                    }
                    else
                    {
                        variable.SetAttribute("enabled", "0");
                    }
                    break;
                
                default:
                    variable.SetAttribute("enabled", "1");
                    break;
            }
        }

        /// <summary>
        /// Looks up the transaction that reads this parameter by the parameter's name. A found
        /// transaction stores its number and its constant indexes as a comma list, for example
        /// indexes 3 and 1 give "3,1". No transaction leaves transactionParameter empty.
        /// </summary>
        private void SetTransaction(XmlElement variable, Parameter par)
        {
            VvoTransaction transaction = transactionsList.GetItemForContent(par.Name) as VvoTransaction;
            if (transaction != null)
            {
                variable.SetAttribute("transactionParameter", transaction.Number.ToString());
                if (transaction.IndexCount > 0)
                {
                    // Every index of the transaction is cast to VvoIndexConst, so only constant
                    // indexes are handled here.
                    string idx = ((VvoIndexConst)transaction.IndexList[0]).GetData().ToString();
                    for (int i = 1; i < transaction.IndexList.Length; i++)
                    {
                        idx += ("," + ((VvoIndexConst)transaction.IndexList[i]).GetData().ToString());
                    }
                    variable.SetAttribute("transactionIndex", idx);
                }
                else
                    variable.SetAttribute("transactionIndex", "");
            }
            else
                variable.SetAttribute("transactionParameter", "");
        }

        /// <summary>
        /// Code 0 gives "OK". A non-zero code with no class gives "E" plus the code, for example 7
        /// gives "E7". With a class the code is padded to three digits after it, for example class
        /// "S" and code 42 give "S042".
        /// </summary>
        private string GetDeviceStateText(DtmMethodArgument arg)
        {
            DisFunctions fn = new DisFunctions();
            int stateCode = fn.CalculateDeviceState(arg);

            string stat = "";
            if (stateCode == 0)
            {
                stat = "OK";
            }
            else
            {
                string cat = fn.GetDeviceStateClass(stateCode);
                if (cat == "")
                {
                    stat = String.Format("E{0}", stateCode);
                }
                else
                {
                    stat = cat + stateCode.ToString("000");
                }
            }
            return stat;
        }

        /// <summary>
        /// Takes a snapshot of the queue and clears it under the same lock that SetJobParameter
        /// uses, then parses the strings outside the lock. Only AdditionalDiagnosisInfo roots have
        /// an effect, and if several arrive, the last one sets the flag. Any value other than
        /// enabled="1" turns the extra reads off.
        /// </summary>
        private void CheckNewParameter()
        {
            if (newJobParameterXml.Count == 0)
                return;

            ArrayList newParameters = new ArrayList();
            lock(this)
            {
                newParameters = (ArrayList)newJobParameterXml.Clone();
                newJobParameterXml.Clear();
            }

            for (int i = 0; i < newParameters.Count; i++)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml((string)newParameters[i]);
                if(doc.DocumentElement != null)
                {
                    if (doc.DocumentElement.Name == "AdditionalDiagnosisInfo")
                    {
                        if (doc.DocumentElement.GetAttribute("enabled") == "1")
                        {
                            loadAddDiagnosisInfo = true;
                        }
                        else
                        {
                            loadAddDiagnosisInfo = false;
                        }
                    }
                }
            }
        }
    }
}
