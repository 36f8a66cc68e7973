/*
 * Runs a polling job that reads a device's live values and applies simulation settings. It is a
 * state machine that doJob advances one step per call. Construction and NewDevData feed
 * updateList, which turns the parameter list into an XML list of shown values, a matching variable
 * set and a list of simulation flags. A run writes pending simulation flags and values
 * (CommSimulation, ChangeSimuVal) when the XML from SetJobParameter has changed, reads the flags
 * back (ChangeSimuMwFlag), uploads every dynamic value and, on HART, reads the device status.
 * GetSpecificData turns the shared variables and flags into the result XML.
 */
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

using System;
using System.Xml;
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// A job of type dynamicValues. The packet-based steps share comm, commStatus and
    /// StateInitialized: a step's first call builds a packet, and later calls poll that packet
    /// until it completes.
    /// </summary>
    public class CommJobDynValuesPlics : CommJob
    {

        #region members

        /// <summary>
        /// Current step of the doJob state machine. It starts at notStarted, and restart only moves
        /// it back there from done.
        /// </summary>
        private States state;
        /// <summary>
        /// Status of the last completed packet from any step, including the HART command. Both 0
        /// and 1 count as success here and in GetSpecificData, which reports an error for anything
        /// above 1.
        /// </summary>
        private int commStatus;

        /// <summary>
        /// Built by updateList: a DynValues root with one DynVar element per enabled dynamic
        /// parameter. The element carries name, transaction, unitCode, unitStr, formatInfo, label,
        /// busType and statusReference. GetSpecificData copies these attributes into the result.
        /// </summary>
        private XmlDocument dynVarList;
        /// <summary>
        /// One DynVar per dynamic parameter, enabled or not. ChangeSimuMwFlag stores each
        /// variable's device simulation flag on it as a "simulation" attribute.
        /// </summary>
        private XmlDocument dynVarSimuList;
        /// <summary>
        /// Value holders filled by the upload, one per enabled dynamic parameter, in dynVarList
        /// order. waitingHartCmd0 adds a HartDeviceState variable at run time.
        /// </summary>
        private InstanceVariables dynVars;
        /// <summary>
        /// Upload items built by getUploadItemList. The standardParameter step fills them and
        /// waitingStandardParameter reads them, so both steps must see the same list.
        /// </summary>
        private ArrayList items;
        /// <summary>
        /// The job's own device data. The constructor and notStarted merge incoming data into it,
        /// and the unit and address checks read it.
        /// </summary>
        private InstanceVariables devData;
        /// <summary>
        /// Device data held back by NewDevData until the next notStarted step merges it.
        /// </summary>
        private InstanceVariables newDevData;

        private Parameters parList;
        private Transactions transactionsList;

      
        /// <summary>
        /// Set by checkSimulationChanged when the pending simulation XML differs from the last one
        /// written, and set by the release path. The simulation state writes only when this flag is
        /// set.
        /// </summary>
        private bool simulationChanged = false;
        /// <summary>
        /// Routes the run through changeSimuMwFlag after a simulation write, so the flags are read
        /// back before the upload. It is set true in the constructor.
        /// </summary>
        private bool simulationMwFlag = false;

        /// <summary>
        /// Shared by CommSimulation, ChangeSimuVal and ChangeSimuMwFlag: false means the next call
        /// builds a packet, true means it polls. Every transition into one of these steps resets
        /// it, and so does SetErrorStat, so a step never polls a packet built by another step.
        /// </summary>
        private bool StateInitialized = false;
        /// <summary>
        /// Set by CommSimulation when flag slot 2 (the LinPercent, FfPrimVal slot) was enabled.
        /// ChangeSimuMwFlag uses it to decide which of two variables that share one device flag is
        /// marked as simulating.
        /// </summary>
        private bool linProzentSimuFlag = false;

        /// <summary>
        /// The current upload or download packet. NextCommPacket receives the previous one when a
        /// new one is built. The release and pause paths release it and set it to null.
        /// </summary>
        private CommPacket comm;
        /// <summary>
        /// Packet for HART command 0, used only by the HartCmd0 states.
        /// </summary>
        private HartCommunication commHart;
        private DtmContext context;

        /// <summary>
        /// Last XML passed to SetJobParameter. An empty Simulation document is put here when the
        /// release path must switch all simulation off.
        /// </summary>
        private string newSimulationXml;
        /// <summary>
        /// The XML last written by a successful CommSimulation. checkSimulationChanged compares it
        /// with newSimulationXml. Both start as null, so there is no change until a parameter
        /// arrives.
        /// </summary>
        private string oldSimulationXml;
        /// <summary>
        /// Makes the first run after construction or new device data go straight to the flag
        /// read-back. Any simulation change waits for the next run.
        /// </summary>
        private bool firstStart;
        /// <summary>
        /// Set only by GetSpecificData: true when any value's simulation flag read "1". The error
        /// path leaves it false.
        /// </summary>
        private bool simulationActive;
        /// <summary>
        /// Written as element 0 of the structure in every PB function-block simulation write,
        /// beside the value (element 1) and the enable flag (element 2).
        /// </summary>
        private string paSimuStatus = "72";

        #endregion

        #region constructors
        /// <summary>
        /// Sets up the job in state notStarted. It builds the value lists at once, so
        /// GetSpecificData has a dynVarList before the first upload.
        /// </summary>
        public CommJobDynValuesPlics(JobRequestData initData, NetCommWrapper commServer, 
                                    InstanceVariables devData, Parameters parList, Transactions transactionsList,DtmContext context,TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            base.jobType = JobTypes.dynamicValues;
            state = States.notStarted;

            items = new ArrayList();
            // Merges the caller's data into a new instance owned by the job. Later merges from
            // NewDevData go into this instance, not into the caller's object.
            this.devData = new InstanceVariables(true);
            this.devData.Merge(devData);
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            devDataChanged = false;
            // With firstStart set, the first notStarted step goes to changeSimuMwFlag and reads
            // the current simulation flags before any upload.
            simulationMwFlag = true;
            firstStart = true;
            simulationActive = false;
            // Needs parList, context and devData, so it must run after the assignments above.
            updateList();
        }


        #endregion

        #region CommJob implementation

        /// <summary>
        /// Only stores the data and raises devDataChanged. The merge, the list rebuild and a fresh
        /// flag read happen at the next notStarted step, so a running sequence keeps using a
        /// consistent list.
        /// </summary>
        public override void NewDevData(InstanceVariables newDevData)
        {
            // A fresh instance each call: a second call before the next notStarted replaces the
            // first call's data and does not add to it.
            this.newDevData = new InstanceVariables(true);
            this.newDevData.Merge(newDevData);
            devDataChanged = true;
        }

        /// <summary>
        /// Keeps only parameters whose text starts with "&lt;Simulation" and ignores all others.
        /// The string is compared against oldSimulationXml at the next notStarted step and parsed
        /// by CommSimulation and ChangeSimuVal.
        /// </summary>
        public override void SetJobParameter(string jobParameterXml)
        {
            if (jobParameterXml.StartsWith("<Simulation"))
            {
                newSimulationXml = jobParameterXml;
            }
            
        }
        
        /// <summary>
        /// Reports the result of the last GetSpecificData call, not the device state at the time of
        /// reading.
        /// </summary>
        public bool SimulationActive
        {
            get
            {
                return simulationActive;
            }
        }

        /// <summary>
        ///  Implements the communication operation sequence.
        /// </summary>
        protected override void doJob()
        {
            // A release request is not handled while a simulation write is in progress. Once the
            // state leaves simulation, this branch is taken again on the next call while the
            // request stays set.
            if (releaseRequest && state != States.simulation)
            {
                // Drops any packet in flight before deciding how to finish, so no later poll runs
                // on it.
                if (comm != null)
                {
                    comm.Release();
                    comm = null;
                }

                // When a release action is required, the job does not end. It queues an empty
                // Simulation document, whose missing entries CommSimulation writes as "0" flags,
                // and forces the simulation step to build a new packet.
                if (ReleaseActionRequired)
                {
                    newSimulationXml = "<Simulation/>";
                    simulationChanged = true;
                    // The packet was just released, so the next simulation call must build a new
                    // one rather than poll.
                    StateInitialized = false;
                    state = States.simulation;
                }
                else
                {
                    // Ends the job as canceled, with no further packet.
                    state = States.done;
                    lastError = "Canceled";
                    Success = false;
                    jobDone = true;
                }
            }
                
            else if (pauseRequest)
            {
                // A pause ends the job as a success. restart then resumes from notStarted without
                // reloading device data.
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
                        // Clears a pause left over from an earlier run, since this step starts a
                        // new one.
                        pauseRequest = false;
                        // Must run before the routing below. Example: after
                        // SetJobParameter("<Simulation>...") the strings differ, so
                        // simulationChanged is true and the run goes to the simulation state
                        // unless firstStart takes precedence.
                        checkSimulationChanged();
                        state = States.simulation;
                        // New device data can change which parameters are dynamic or enabled. The
                        // lists are rebuilt here, between runs, and firstStart forces the flags to
                        // be read again for the new list.
                        if (devDataChanged)
                        {
                            devData.Merge(newDevData);
                            updateList();
                            devDataChanged = false;
                            firstStart = true;
                        }
                        // firstStart takes precedence over a simulation change. The pending change
                        // stays detected and is written on the next run after restart, because
                        // oldSimulationXml is still unchanged.
                        if (firstStart)
                        {
                            firstStart = false;
                            state = States.changeSimuMwFlag;
                        }
                        else if (simulationChanged)
                        {
                            state = States.simulation;
                        }
                        else
                        {
                            state = States.standardParameter;
                        }
                        break;
                    case States.standardParameter:

                        // Builds the upload packet from the current item list. The items'
                        // CommIndex values (0, 1, 2, …) number the packet entries, and
                        // SetVariables reads them back by the same index.
                        comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                        items = getUploadItemList();

                        for (int i = 0; i < items.Count; i++)
                        {
                            upDownloadItem uploadItem = items[i] as upDownloadItem;
                            // getUploadItemList adds only items whose transaction is a
                            // VvoTransaction, so this cast finds one for each item.
                            VvoTransaction trans = uploadItem.LinkedTransaction as VvoTransaction;
                            // An Escape value of 1 on the transaction becomes the boolean flag
                            // argument. Any other value passes false.
                            comm.AddParameter(uploadItem.CommIndex, trans.Number, trans.Escape == 1, uploadItem.VvoIndex);
                        }
                        state = States.waitingStandardParameter;
                        break;

                    case States.waitingStandardParameter:
                        // PollAsync returning false means the packet is still running. The state
                        // is left as it is, so the next doJob call polls again.
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();

                            // Statuses 0 and 1 both accept the data. Only then are the uploaded
                            // values copied into dynVars.
                            if ((commStatus == 0) || (commStatus == 1))
                            {
                                for (int i = 0; i < items.Count; i++)
                                {
                                    upDownloadItem uploadItem = items[i] as upDownloadItem;
                                    // Each item writes its uploaded data into the matching
                                    // variable in dynVars, which GetSpecificData reads later.
                                    uploadItem.SetVariables(comm, dynVars, context, dictionary, parList);
                                }
                                Success = true;
                                state = States.HartCmd0;
                                // Resets the shared flag before the following packet steps.
                                StateInitialized = false;

                            }
                            else
                            {
                                // Builds an error text of "E", the status number, a newline and
                                // the packet's error text. Example: status 5 gives "E5" and the
                                // text on the next line.
                                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                Success = false;
                                state = States.done;

                            }
                        }
                        break;

                    case States.HartCmd0:
                        // The device status read runs only when the parent bus type reports
                        // "HART". Every other bus ends the run after the upload.
                        if (commServer.GetBusTypeParent() == "HART")
                        {
                            commHart = commServer.NewHartCommunication(0);
                            state = States.waitingHartCmd0;
                        }
                        else
                            state = States.done;
                        break;

                    case States.waitingHartCmd0:
                        if (commHart.PollAsync())
                        {
                            commStatus = commHart.GetCommStatus();
                            if ((commStatus == 0) || (commStatus == 1))
                            {

                                // A new HartDeviceState variable is added to dynVars on each
                                // successful read. The lookup after it reads the value back by
                                // name.
                                dynVars.Variables.Add(new InstanceVariable("HartDeviceState", InstanceVariables.InstanceDataTypes.Int));
                                InstanceVariable ivar = dynVars.GetVariable("HartDeviceState");
                                ivar.ValueStr = commHart.GetDeviceStatus().ToString();
                                // Marks the value as loaded, so the status GetSpecificData writes
                                // for it reflects a completed read.
                                ivar.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                state = States.done;
                            }
                            else
                            {
                                // A failed status read still ends the run. commStatus now holds
                                // the HART status, so GetSpecificData reports an error even though
                                // the upload succeeded.
                                lastError = "E" + commHart.GetCommStatus().ToString() + "\n" + commHart.GetErrorText();
                                Success = false;
                                state = States.done;

                            }
                        }
                        break;

                    case States.simulation:
                        // Writes the flags only when the simulation XML changed. CommSimulation
                        // returns true only after its packet completed with status 0 or 1.
                        if (simulationChanged)
                        {
                            if (CommSimulation())
                            {
                                // The written XML becomes the reference, so checkSimulationChanged
                                // sees no change on later runs until a new parameter arrives.
                                oldSimulationXml = this.newSimulationXml;
                                // The flags are written first and the values second. ChangeSimuVal
                                // sends only entries whose flag is enabled.
                                state = States.changeSimuVal;
                                StateInitialized = false;
                            }
                        }
                        else
                            if (simulationMwFlag)
                                state = States.changeSimuMwFlag;
                            else
                            {
                                state = States.standardParameter;
                            }
                        break;

                    case States.changeSimuVal:
                        // ChangeSimuVal returns false both while its packet is running and after
                        // an error. In the error case SetErrorStat has already moved the state to
                        // done, and this branch does not overwrite it.
                        if (ChangeSimuVal())
                        {
                            if (simulationMwFlag)
                                state = States.changeSimuMwFlag;
                            else
                                state = States.standardParameter;
                            StateInitialized = false;
                        }
                        break;

                    case States.changeSimuMwFlag:
                        // After the flags are read back, every run continues with the value
                        // upload. A failed read leaves the state that SetErrorStat set.
                        if (ChangeSimuMwFlag())
                        {
                            state = States.standardParameter;
                            StateInitialized = false;
                        }
                        break;

                    case States.done:
                        // Reports full progress and marks the job done. Success keeps whatever
                        // value earlier steps set.
                        progress = new ProgressInfo(jobType, "", 100, false);
                        jobDone = true;
                        break;

                }
            }
        }
        
        /// <summary>
        /// Only for restarts in state ready without reload the device data.
        /// </summary>
        protected override void restart()
        {
            // A job that is not yet done keeps its current step, so a restart cannot interrupt a
            // packet sequence.
            if (state == States.done)
            {
                pauseRequest = false;
                state = States.notStarted;
            }
        }

        /// <summary>
        /// Release the communication.
        /// </summary>
        public override void Release()
        {
            // Releases the packet but keeps the reference. A later poll in doJob would use the
            // released packet.
            if (comm != null)
            {
                comm.Release();
            }
        }

        public override void GetSpecificData(ref CommServiceResult res)
        {
            // Every call starts from a result with simulation="0" and commError="0" and a time
            // attribute of the current tick count. The result then follows one of two paths,
            // chosen by the status of the last packet.
            PlicsMethods dtmMethods = new PlicsMethods();
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);

            XmlDocument xmlResult = new XmlDocument();
            xmlResult.LoadXml("<DynValues simulation=\"0\" commError=\"0\"/>");
            CsrDynValues csrResult = new CsrDynValues();
            csrResult.Status = "0";
            // Reset before the paths. Only the success path can set it back to true.
            simulationActive = false;

            xmlResult.DocumentElement.SetAttribute("time", DateTime.Now.Ticks.ToString());

            // Status 0 or 1 means the values in dynVars are usable. Each DynVar of dynVarList
            // produces one DynVal element.
            if (commStatus <= 1)
            {
                string simulation = "0";
                XmlElement xx = xmlResult.DocumentElement;
                foreach (XmlNode nd in dynVarList.SelectNodes("DynValues/*"))
                {
                    // The name attribute links the list entry to its variable. updateList created
                    // both from the same parameter, so the lookup finds a variable for each entry.
                    InstanceVariable var = dynVars.GetVariable(nd.Attributes.GetNamedItem("name").Value);
                    XmlElement nNode = xmlResult.CreateElement("DynVal");
                    // Copies every list attribute (label, unit, format, bus type and others) so
                    // the result is self-describing. The value and status attributes are added
                    // after that.
                    foreach (XmlAttribute atr in nd.Attributes)
                    {
                        nNode.SetAttribute(atr.Name, atr.Value);
                    }
                    nNode.SetAttribute("valueStr", var.ValueStr);
                    // DeviceState is not formatted as a number. The status id from GetStatusId
                    // becomes its display text.
                    if (nd.Attributes.GetNamedItem("name").Value == "DeviceState")
                    {
                        int stat = dynVars.GetVariable(nd.Attributes.GetNamedItem("name").Value).ValueInt;
                        nNode.SetAttribute("valueStrFm", dtmMethods.GetStatusId(arg, stat, 0));
                    }
                    else
                    {
                        // Parameter statuses 0 and 29 give a formatted value, and Current is also
                        // formatted for any status below 128. Example: Current with status 64 is
                        // formatted, while Distance with status 64 shows "---".
                        if (var.ParameterStatus == 0 || var.ParameterStatus == 29
                            || (nd.Attributes.GetNamedItem("name").Value == "Current" && var.ParameterStatus < 128))
                        {
                            // The device-wide unit is the default. A positive unitCode on the list
                            // entry overrides it, and a code of "0" leaves DeviceUnit in place.
                            int unitOwn = devData.GetVariable("DeviceUnit").ValueInt;
                            int unitInfo;
                            if (int.TryParse(nd.Attributes.GetNamedItem("unitCode").Value, out unitInfo))
                            {
                                if (unitInfo > 0)
                                {
                                    unitOwn = unitInfo;
                                }
                            }
                            // When the feet display applies to this value and unit, the feet
                            // formatting replaces the normal decimal formatting.
                            bool displayFeet = DtmMethodsBase.DisplayMvFeet(nd.Attributes.GetNamedItem("name").Value, context, unitOwn);
                            if (displayFeet == true)
                            {
                                string formStrFeet = DtmMethodsBase.FormatFeet(var.ValueDbl, false, true, false, 0);
                                nNode.SetAttribute("valueStrFm", formStrFeet);
                            }
                            else
                            {
                                // An empty formatInfo means updateList found no format, and the
                                // raw text is used. Otherwise the number is passed as the format
                                // to FormattedValue.
                                if (nd.Attributes.GetNamedItem("formatInfo").Value != "")
                                {
                                    int pos = int.Parse(nd.Attributes.GetNamedItem("formatInfo").Value);
                                    double d = dynVars.GetVariable(nd.Attributes.GetNamedItem("name").Value).ValueDbl;
                                    nNode.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(d, pos));
                                }
                                else
                                {
                                    nNode.SetAttribute("valueStrFm", var.ValueStr);
                                }
                            }
                        }
                        else
                            nNode.SetAttribute("valueStrFm", "---");
                    }
                    
                    // The load status is written as its integer value, beside the parameter status
                    // the device returned.
                    nNode.SetAttribute("status", ((int)var.Status).ToString());
                    nNode.SetAttribute("parameterStatus", var.ParameterStatus.ToString());

                    string statusReference = nd.Attributes.GetNamedItem("statusReference").Value;
                    string busType = nd.Attributes.GetNamedItem("busType").Value;

                    // A status reference names another variable in dynVars whose value qualifies
                    // this one. On PB and FF buses the bus status is first converted to the common
                    // form.
                    if (statusReference != "")
                    {
                        InstanceVariable stVar = dynVars.GetVariable(statusReference);
                        if (stVar != null)
                        {
                            string statusReferenceValue = stVar.ValueStr;
                            if (busType == "PB")
                                statusReferenceValue = dtmMethods.PaOutStatusToVvoStatus(statusReferenceValue);
                            if (busType == "FF")
                                statusReferenceValue = dtmMethods.FfOutStatusToVvoStatus(statusReferenceValue);
                            int val = DtmMethodsBase.IntParse(statusReferenceValue);

                            // Bit 0 set with bit 4 clear hides the value. Example: 0x01 gives
                            // "---", while 0x11 and 0x00 keep the formatted value. The converted
                            // status is reported as valueStatus either way.
                            if (((val & 0x01) == 0x01) && ((val & 0x10) == 0x00))
                            {
                                nNode.SetAttribute("valueStrFm", "---");
                            }
                            nNode.SetAttribute("valueStatus", statusReferenceValue);
                        }
                    }

                    // Simulation flags come from dynVarSimuList, which ChangeSimuMwFlag filled. An
                    // entry without a simulation attribute (never read back) adds no attribute to
                    // the result.
                    XmlNode sNode = dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"" + nd.Attributes.GetNamedItem("name").Value + "\"]");
                    if (sNode != null)
                    {
                        if (sNode.Attributes.GetNamedItem("simulation") != null)
                        {
                            string actSimu = sNode.Attributes.GetNamedItem("simulation").Value;
                            nNode.SetAttribute("simulation", actSimu);
                            // The root's simulation attribute becomes "1" when any single value
                            // simulates.
                            if (actSimu == "1") simulation = actSimu;
                        }
                    }
                    else
                        nNode.SetAttribute("simulation", "0");

                    xx.AppendChild(nNode);
                }

                xmlResult.DocumentElement.SetAttribute("simulation", simulation);
                simulationActive = simulation != "0";

                // When any value simulates, a DeviceState of "0" is shown as "29" in both value
                // attributes, so the device state does not read as plain "0" during simulation.
                XmlElement devIstate = (XmlElement)xmlResult.SelectSingleNode("DynValues//DynVal[@name=\"DeviceState\"]");
                if (devIstate!= null)
                {
                    if (devIstate.GetAttribute("valueStr") == "0")
                    {
                        if (simulation != "0")
                        {
                            devIstate.SetAttribute("valueStrFm","29");
                            devIstate.SetAttribute("valueStr","29");
                        }
                    }
                }

                // Status stays "0" on this path, even when commStatus is 1.
                csrResult.XmlData = xmlResult.InnerXml;
                res.SpecificData = csrResult;
            }
            else
            {
                // Error path: the result carries the status and last error text. Each DynVal keeps
                // its list attributes but has an empty value, "---" as display text and 128 for
                // both statuses.
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
                xmlResult.DocumentElement.SetAttribute("commError", "1");
                XmlElement xx = xmlResult.DocumentElement;
                foreach (XmlNode nd in dynVarList.SelectNodes("DynValues/*"))
                {
                    XmlElement nNode = xmlResult.CreateElement("DynVal");
                    foreach (XmlAttribute atr in nd.Attributes)
                    {
                        nNode.SetAttribute(atr.Name, atr.Value);
                    }
                    nNode.SetAttribute("valueStr", "");
                    nNode.SetAttribute("valueStrFm", "---");
                    nNode.SetAttribute("status", "128");
                    nNode.SetAttribute("parameterStatus", "128");
                    xx.AppendChild(nNode);
                }

                csrResult.XmlData = xmlResult.InnerXml;
                // The result status holds the failing status, unlike the "0" of the success path.
                csrResult.Status = commStatus.ToString();
                res.SpecificData = csrResult;
            }
        }

        #endregion

        #region private
        private void updateList()
        {
            // Rebuilds all three structures from scratch. The list order follows parList.Items,
            // which fixes the order of dynVars, the upload items and the result XML.
            dynVars = new InstanceVariables(true);
            dynVarList = new XmlDocument();
            dynVarList.LoadXml("<DynValues/>");

            PlicsMethods pm = new PlicsMethods();
            // Shared by the format and label lookups below. It carries parList so those methods
            // can look up other parameters.
            DtmMethodArgument ma = new DtmMethodArgument(devData, context, dictionary, 0, parList);

            foreach (Parameter item in parList.Items)
            {
                // A parameter enters dynVarList only when it is marked Dynamic and its Enabled
                // property evaluates to true for the current device data.
                if ((bool)item.GetPropertyValue("Dynamic", false))
                {
                    bool enabled = (bool)item.GetPropertyValue("Enabled", context, devData, dictionary, "", 0, true);

                    if (enabled)
                    {
                        XmlElement nNode = dynVarList.CreateElement("DynVar");
                        nNode.SetAttribute("name", item.Name);
                        nNode.SetAttribute("transaction", item.TransactionName);
                        // UnitCode defaults to 0. A code of 0 takes the unit text from the
                        // parameter's Unit property, and any other code is looked up in the unit
                        // table selected for the device type.
                        int unitCode = (int)item.GetPropertyValue("UnitCode", context, devData, null, "", 0, 0);
                        nNode.SetAttribute("unitCode", unitCode.ToString());
                        string newunit;
                        if (unitCode == 0)
                        {
                            newunit = (string)item.GetPropertyValue("Unit", context, devData, null, "", 0, "");
                        }
                        else
                            newunit = DtmMethodsBase.UnitString(unitCode,context.TypeData.UnitTableSelection);

                        nNode.SetAttribute("unitStr",  newunit);
                        // FormatInfo defaults to -1, which means the format is derived from the
                        // unit code. A negative result from that derivation leaves formatInfo
                        // empty, so GetSpecificData shows the raw text.
                        int formatInfo = (int)item.GetPropertyValue("FormatInfo", context, devData, null, "", 0, -1);
                        if (formatInfo == -1)
                        {
                            formatInfo = pm.FormatInfo(ma, unitCode, 0x03);
                        }
                        if (formatInfo >= 0)
                            nNode.SetAttribute("formatInfo", formatInfo.ToString());
                        else
                            nNode.SetAttribute("formatInfo", "");

                        // Label lookup order: the device-specific label from DynValLabel, then the
                        // dictionary text for LabelId, then the plain Label property. The first
                        // non-empty one is used.
                        string label = pm.DynValLabel(ma, item.Name);
                        if (label == "")
                        {
                            string labelId = (string)item.GetPropertyValue("LabelId", context, devData, dictionary, "", 0, "");
                            if (labelId != "")
                                label = dictionary.Text(labelId);
                            else
                                label = (string)item.GetPropertyValue("Label", context, devData, dictionary, "", 0, "");
                        }
                        nNode.SetAttribute("label", label);



                        // Each check overwrites the previous one, so the last true flag wins. HART
                        // support therefore gives "" even when PA or FF support is also set.
                        if ((bool)item.GetPropertyValue("PAdeviceSupport", true))
                            nNode.SetAttribute("busType", "PB");
                        if ((bool)item.GetPropertyValue("FFdeviceSupport", true))
                            nNode.SetAttribute("busType", "FF");
                        if ((bool)item.GetPropertyValue("HARTdeviceSupport", true))
                            nNode.SetAttribute("busType", "");
                        // Defaults to empty, so GetSpecificData skips the status check unless a
                        // StatusReference property links a variable.
                        nNode.SetAttribute("statusReference", "");

                        ElementPropertyReference stRef = item.PropertyList.GetItemByName("StatusReference") as ElementPropertyReference;
                        if (stRef != null)
                            nNode.SetAttribute("statusReference", stRef.VariableReference);


                        dynVarList.DocumentElement.AppendChild(nNode);
                        // The variable is created with the parameter's name and data type. The
                        // upload later fills it by that name.
                        dynVars.Variables.Add(new InstanceVariable(item.Name, item.DtmDataType));
                    }
                }
            }

            dynVarSimuList = new XmlDocument();
            dynVarSimuList.LoadXml("<DynValuesSimu/>");

            // This list is built from the Dynamic test alone, without the Enabled check. A
            // disabled dynamic parameter still gets an entry, and the read-back in
            // ChangeSimuMwFlag can find any dynamic name it expects.
            foreach (Parameter item in parList.Items)
            {
                if ((bool)item.GetPropertyValue("Dynamic", false))
                {
                    XmlElement nNode = dynVarSimuList.CreateElement("DynVar");
                    nNode.SetAttribute("name", item.Name);
                    nNode.SetAttribute("formatInfo", "0");
                    dynVarSimuList.DocumentElement.AppendChild(nNode);
                }
            }
        }

        /// <summary>
        /// Reads the simulation enable flags back from the device and stores them in
        /// dynVarSimuList. The first call builds the read packet and returns false. Later calls
        /// poll it and return true once it has completed successfully. The parameter
        /// numbers added here must match the numbers read back with GetDataString below, including
        /// the conditional ones.
        /// </summary>
        private bool ChangeSimuMwFlag()
        {
            // Bus and measuring type come from the context's device type id here. CommSimulation
            // and ChangeSimuVal take them from the PowerSupply and SubDeviceType device data
            // instead.
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bus = subDevice.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = subDevice.MeasType;

            if (!StateInitialized)
            {
                switch (bus)
                {
                    case ZalvarenSubDeviceId.BusTypes.hart4L:
                    case ZalvarenSubDeviceId.BusTypes.hart2L1:
                    case ZalvarenSubDeviceId.BusTypes.hart2L2:
                        {
                            comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                            // firstValueFlag
                            comm.AddParameter(1, 75, true, IndexBytes("0,1,2"));
                            // secondValueFlag
                            comm.AddParameter(2, 75, true, IndexBytes("1,1,2"));
                            // percentValueFlag
                            comm.AddParameter(3, 75, true, IndexBytes("2,1,2"));
                            if (devData.Variables["HartAddress"].ValueInt == 0)
                                // currentValueFlag
                                comm.AddParameter(4, 75, true, IndexBytes("0,2,3"));
                            // SensorLevelUnitSIFlag    nicht auf SV2 wirksam 
                            if (measType == ZalvarenSubDeviceId.MeasuringTypes.flex && subDevice.DeviceTypeNo == "67")
                                comm.AddParameter(5, 75, true, IndexBytes("0,3,2"));
                            // LinPercentMwFlag
                            if (measType == ZalvarenSubDeviceId.MeasuringTypes.barDif &&
                                devData.Variables["ApplicationType"].ValueInt == 2)
                                comm.AddParameter(6, 75, true, IndexBytes("2,1,2"));            
                            
                            break;
                        }
                    case ZalvarenSubDeviceId.BusTypes.pb:
                        {
                            comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                            // fbChannelValueFlag
                            comm.AddParameter(1, 75, true, IndexBytes("0,1,2"));
                            comm.AddParameter(2, 75, true, IndexBytes("1,1,2"));
                            // Transaction 113 returns a structure. The read-back takes element 2,
                            // the same element the simulation write uses for the enable flag.
                            comm.AddParameter(3, 113, true, IndexBytes("1"));      // fbchannel
                            switch (measType)
                            {
                                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                                    // For pressure types the second structure, and its packet
                                    // entry 4, is read only when the temperature value is visible.
                                    // Sonic types always read it.
                                    if (PlicsMethods.TempValueVisible(devData))
                                        comm.AddParameter(4, 113, true, IndexBytes("2"));  // out2
                                    break;
                                case ZalvarenSubDeviceId.MeasuringTypes.son:
                                    comm.AddParameter(4, 113, true, IndexBytes("2")); 
                                    break;
                            }
                            if (measType == ZalvarenSubDeviceId.MeasuringTypes.flex && subDevice.DeviceTypeNo == "67")
                                comm.AddParameter(5, 75, true, IndexBytes("0,3,2"));
                            if (measType == ZalvarenSubDeviceId.MeasuringTypes.barDif &&
                        devData.Variables["ApplicationType"].ValueInt == 2)
                                comm.AddParameter(6, 75, true, IndexBytes("2,1,2"));
                            break;
                        }

                    case ZalvarenSubDeviceId.BusTypes.ff:
                        {
                            comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                            comm.AddParameter(1, 75, true, IndexBytes("0,1,2"));
                            comm.AddParameter(2, 75, true, IndexBytes("1,1,2"));
                            comm.AddParameter(3, 75, true, IndexBytes("2,1,2"));
                            if (measType == ZalvarenSubDeviceId.MeasuringTypes.flex && subDevice.DeviceTypeNo == "67")
                                comm.AddParameter(4, 75, true, IndexBytes("0,3,2"));
                            if (measType == ZalvarenSubDeviceId.MeasuringTypes.barDif &&
                        devData.Variables["ApplicationType"].ValueInt == 2)
                                comm.AddParameter(5, 75, true, IndexBytes("2,1,2"));
                            break;
                        }
                }
                StateInitialized = true;
                // Building the packet is one doJob step. The poll starts on the next call.
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();

                    // Accepts statuses 0 and 1. The read-back switch below must use the same bus
                    // and measuring-type conditions as the build switch above, or GetDataString
                    // would ask for entries that were never added.
                    if ((commStatus <= 1))
                    {
                        XmlElement nd = null;
                        switch (bus)
                        {
                            case ZalvarenSubDeviceId.BusTypes.hart4L:
                            case ZalvarenSubDeviceId.BusTypes.hart2L1:
                            case ZalvarenSubDeviceId.BusTypes.hart2L2:
                                switch (measType)
                                {
                                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                                    case ZalvarenSubDeviceId.MeasuringTypes.cap:
                                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                                        // Pressure and capacitive types keep flag 1 on
                                        // SensorValue, and all other measuring types keep it on
                                        // Distance.
                                        nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"SensorValue\"]");
                                        break;
                                    default:
                                        nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"Distance\"]");
                                        break;
                                }
                                nd.SetAttribute("simulation", comm.GetDataString(1));
                                nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"Percent\"]");
                                nd.SetAttribute("simulation", comm.GetDataString(2));
                                nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"LinPercent\"]");
                                // LinPercent shows flag 3 only when the last simulation write
                                // enabled slot 2. Before any write the flag is false, so
                                // LinPercent shows "0".
                                if (linProzentSimuFlag == false) nd.SetAttribute("simulation", "0");
                                else nd.SetAttribute("simulation", comm.GetDataString(3));
                                // Entry 4 was added only for HART address 0, so the Current flag
                                // is updated only in that case.
                                if (devData.Variables["HartAddress"].ValueInt == 0)
                                {
                                    nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"Current\"]");
                                    nd.SetAttribute("simulation", comm.GetDataString(4));
                                }
                                if (measType == ZalvarenSubDeviceId.MeasuringTypes.flex && subDevice.DeviceTypeNo == "67")
                                {
                                    nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"LevelInterface\"]");
                                    nd.SetAttribute("simulation", comm.GetDataString(5));
                                }
                                if (measType == ZalvarenSubDeviceId.MeasuringTypes.barDif && 
                                    devData.Variables["ApplicationType"].ValueInt == 2)
                                {
                                    nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"Flow\"]");
                                    // Flow shares the device flag with LinPercent. It takes the
                                    // flag only when LinPercent did not, so at most one of the two
                                    // shows it.
                                    if (linProzentSimuFlag == false) nd.SetAttribute("simulation", comm.GetDataString(6));
                                    else nd.SetAttribute("simulation", "0");
                                }
                                break;

                            case ZalvarenSubDeviceId.BusTypes.pb:
                                switch (measType)
                                {
                                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                                        // For pressure types entry 1 belongs to PaSecVal1 and
                                        // entry 2 to PaSecVal2. The other measuring types below
                                        // swap the two.
                                        nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"PaSecVal1\"]");
                                        nd.SetAttribute("simulation", comm.GetDataString(1));
                                        nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"PaSecVal2\"]");
                                        nd.SetAttribute("simulation", comm.GetDataString(2));
                                        break;
                                    case ZalvarenSubDeviceId.MeasuringTypes.cap:
                                    case ZalvarenSubDeviceId.MeasuringTypes.flex:
                                    case ZalvarenSubDeviceId.MeasuringTypes.puls:
                                    case ZalvarenSubDeviceId.MeasuringTypes.son:
                                        nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"PaSecVal2\"]");
                                        nd.SetAttribute("simulation", comm.GetDataString(1));
                                        nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"PaSecVal1\"]");
                                        nd.SetAttribute("simulation", comm.GetDataString(2));
                                        break;
                                }
                                nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"PaFbChannelVal\"]");
                                // The function-block channel structure has no plain flag. Element
                                // 2 of the structure read at entry 3 gives the enable state.
                                nd.SetAttribute("simulation", comm.GetStructDataString(3, 2));
                                switch (measType)
                                {
                                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                                        if (PlicsMethods.TempValueVisible(devData))
                                        {
                                            nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"PaOut2\"]");
                                            nd.SetAttribute("simulation", comm.GetStructDataString(4, 2));
                                        }
                                        break;
                                    case ZalvarenSubDeviceId.MeasuringTypes.son:
                                        nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"PaOut2\"]");
                                        nd.SetAttribute("simulation", comm.GetStructDataString(4, 2));
                                        break;
                                }
                                if (measType == ZalvarenSubDeviceId.MeasuringTypes.flex && subDevice.DeviceTypeNo == "67")
                                {
                                    nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"LevelInterface\"]");
                                    nd.SetAttribute("simulation", comm.GetDataString(5));
                                }
                                if (measType == ZalvarenSubDeviceId.MeasuringTypes.barDif && 
                                    devData.Variables["ApplicationType"].ValueInt == 2)
                                {
                                    nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"Flow\"]");
                                    // The PB Flow flag is gated the same way as on HART. The PB
                                    // write path in CommSimulation never sets linProzentSimuFlag,
                                    // so after a PB write the gate stays at its false value.
                                    if (linProzentSimuFlag == false) nd.SetAttribute("simulation", comm.GetDataString(6));
                                    else nd.SetAttribute("simulation", "0");
                                }
                                break;

                            case ZalvarenSubDeviceId.BusTypes.ff:
                                switch (measType)
                                {
                                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                                        nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"FfSecVal1\"]");
                                        nd.SetAttribute("simulation", comm.GetDataString(1));
                                        nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"FfSecVal2\"]");
                                        nd.SetAttribute("simulation", comm.GetDataString(2));
                                        break;
                                    case ZalvarenSubDeviceId.MeasuringTypes.cap:
                                    case ZalvarenSubDeviceId.MeasuringTypes.flex:
                                    case ZalvarenSubDeviceId.MeasuringTypes.puls:
                                    case ZalvarenSubDeviceId.MeasuringTypes.son:
                                        nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"FfSecVal2\"]");
                                        nd.SetAttribute("simulation", comm.GetDataString(1));
                                        nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"FfSecVal1\"]");
                                        nd.SetAttribute("simulation", comm.GetDataString(2));
                                        break;
                                }
                                nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"FfPrimVal\"]");
                                // On FF, entry 3 reads "2,1,2", the slot that sets
                                // linProzentSimuFlag on write. FfPrimVal shows it only when that
                                // slot was enabled, otherwise "0".
                                if (linProzentSimuFlag == false) nd.SetAttribute("simulation", "0");
                                else nd.SetAttribute("simulation", comm.GetDataString(3));
                                if (measType == ZalvarenSubDeviceId.MeasuringTypes.flex && subDevice.DeviceTypeNo == "67")
                                {
                                    nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"LevelInterface\"]");
                                    // On FF the optional entries shift down by one against HART,
                                    // because FF has no current entry. LevelInterface is entry 4
                                    // and Flow is entry 5.
                                    nd.SetAttribute("simulation", comm.GetDataString(4));
                                }
                                if (measType == ZalvarenSubDeviceId.MeasuringTypes.barDif && 
                                    devData.Variables["ApplicationType"].ValueInt == 2)
                                {
                                    nd = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"Flow\"]");
                                    if (linProzentSimuFlag == false) nd.SetAttribute("simulation", comm.GetDataString(5));
                                    else nd.SetAttribute("simulation", "0");
                                }
                                break;
                        }

                    }
                    else
                    {
                        // Fehlerstatus setzen
                        SetErrorStat();
                        return false;
                    }
                    // An error has returned above: SetErrorStat has moved the job to done, which
                    // the caller keeps.
                    return true;
                }
                else
                    return false;
            }
        }
        
        /// <summary>
        /// Turns dynVars into upload items with CommIndex 0, 1, 2, … in variable order. count grows
        /// only when an item is added, so the indices stay contiguous even when variables are
        /// skipped.
        /// </summary>
        private ArrayList getUploadItemList()
        {
            int count = 0;
            ArrayList itemList = new ArrayList();
            foreach (InstanceVariable var in dynVars.Variables)
            {
                // Variables with no parameter of the same name, or whose transaction is missing or
                // not a VvoTransaction, add no item.
                Parameter par = parList.Items.GetItemByName(var.ID);
                if (par != null)
                {
                    Transaction trans = transactionsList.Items.GetItemByName(par.TransactionName);
                    if (trans != null)
                    {
                        if (trans is VvoTransaction)
                        {
                            VvoTransaction transaction = trans as VvoTransaction;
                            // One resolved index per transaction index: a reference is read from
                            // devData, an enum counts as 0, and anything else is taken as a
                            // constant. Example: a constant 3 followed by a reference whose device
                            // value is 7 gives {3, 7}.
                            int[] index = new int[transaction.IndexList.Length];
                            for (int i = 0; i < index.Length; i++)
                            {
                                VvoIndex ind = transaction.IndexList[i];
                                if (ind is VvoIndexRef)
                                {
                                    index[i] = (ind as VvoIndexRef).GetData(null, devData);
                                }
                                else
                                    if (ind is VvoIndexEnum)
                                    {
                                        index[i] = 0;
                                    }
                                    else
                                    {
                                        index[i] = (ind as VvoIndexConst).IndexValue;
                                    }
                            }
                            // The item keeps the transaction and the resolved index. The upload
                            // step reads the number, the escape flag and the index from it.
                            itemList.Add(new upDownloadItem(count, trans, index));
                            count++;
                        }
                    }
                }
            }
            return itemList;

        }

        private bool CommSimulation()
        {
            // Becomes true when any Simulation child is enabled. It is stored as
            // releaseActionRequired, so the release path knows whether simulation must be switched
            // off first.
            bool released = false;
            // Simulation einstellen
            if (!StateInitialized)
            {
                // Six slots, indexed by each child's id attribute. That id must parse to 0–5.
                // Slots the XML leaves out keep "0", so an empty Simulation document writes every
                // flag as disabled.
                string[] enabled = new string[6];
                string[] val = new string[6];
                linProzentSimuFlag = false;
                for (int i = 0; i < 6; i++)
                {
                    enabled[i] = "0";
                    val[i] = "0";
                }
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(newSimulationXml);
                foreach (XmlElement sim in doc.SelectNodes("Simulation/*"))
                {
                    if (sim.GetAttribute("enabled") == "1")
                    {
                        // Example: <Simulation><Sim id="2" enabled="1" value="12.5"/></Simulation>
                        // sets enabled[2] to "1" and val[2] to "12.5", and marks the release
                        // action as required.
                        enabled[int.Parse(sim.GetAttribute("id"))] = "1";
                        released = true;
                    }
                    // The value is stored for every child, enabled or not. Only the PB structure
                    // writes use val.
                    val[int.Parse(sim.GetAttribute("id"))] = sim.GetAttribute("value");
                }
                // Whether simulation is active is recorded while the packet is built, before it
                // completes.
                releaseActionRequired = released;
                

                // Bus and measuring type come from device data here. PowerSupply is cast directly
                // to the bus enum.
                ZalvarenSubDeviceId.BusTypes bus = (ZalvarenSubDeviceId.BusTypes)devData.GetVariable("PowerSupply").ValueInt;
                ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(devData.Variables["SubDeviceType"].ValueStr);
                ZalvarenSubDeviceId.MeasuringTypes measType = subDevice.MeasType;
                // cnt moves through the slots as entries are added, so slot numbers depend on
                // which optional entries exist. On HART with a nonzero address and a type 67 flex
                // device, level interface takes slot 3; with address 0, current takes slot 3 and
                // level interface takes slot 4.
                int cnt = 0;
                switch (bus)
                {
                    case ZalvarenSubDeviceId.BusTypes.hart4L:
                    case ZalvarenSubDeviceId.BusTypes.hart2L1:
                    case ZalvarenSubDeviceId.BusTypes.hart2L2:
                        {
                            comm = NextCommPacket(comm, NetCommWrapper.Command.download);
                            comm.AddParameter(1, 75, true, IndexBytes("0,1,2"));  // Primary 
                            comm.SetData(1, enabled[cnt]);
                            cnt++;
                            comm.AddParameter(2, 75, true, IndexBytes("1,1,2"));
                            comm.SetData(2, enabled[cnt]);
                            cnt++;
                            comm.AddParameter(3, 75, true, IndexBytes("2,1,2"));
                            comm.SetData(3, enabled[cnt]);
                            // Records that slot 2 enabled "2,1,2". The Flow entry further down
                            // would write the same index, so it is added only when this flag stays
                            // false.
                            if (enabled[cnt] == "1") linProzentSimuFlag = true;
                            // Both the increment and the current entry are skipped for other
                            // addresses, so the next optional entry takes this slot.
                            if (devData.Variables["HartAddress"].ValueInt == 0)
                            {
                                cnt++;
                                comm.AddParameter(4, 75, true, IndexBytes("0,2,3"));
                                comm.SetData(4, enabled[cnt]);
                            }
                            if (measType == ZalvarenSubDeviceId.MeasuringTypes.flex && subDevice.DeviceTypeNo == "67")
                            {
                                cnt++;
                                comm.AddParameter(5, 75, true, IndexBytes("0,3,2"));
                                comm.SetData(5, enabled[cnt]);
                            }
                            if (measType == ZalvarenSubDeviceId.MeasuringTypes.barDif && 
                                devData.Variables["ApplicationType"].ValueInt == 2 && linProzentSimuFlag == false)
                            {
                                cnt++;
                                comm.AddParameter(6, 75, true, IndexBytes("2,1,2"));
                                comm.SetData(6, enabled[cnt]);
                            }
                            break;
                        }

                    case ZalvarenSubDeviceId.BusTypes.pb:
                        {
                            comm = NextCommPacket(comm, NetCommWrapper.Command.download);
                            switch (measType)
                            {
                                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                                    // For pressure types slot 0 is written to "1,1,2" and slot 1
                                    // to "0,1,2". The other measuring types write them the other
                                    // way round.
                                    comm.AddParameter(1, 75, true, IndexBytes("1,1,2"));  // Secondary 
                                    comm.AddParameter(2, 75, true, IndexBytes("0,1,2"));
                                    break;
                                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                                case ZalvarenSubDeviceId.MeasuringTypes.son:

                                    if (devData.GetVariable("PaSecondaryValue2Unit").ValueInt == 0x99)
                                        comm.AddParameter(1, 75, true, IndexBytes("0,1,2"));
                                    else
                                        comm.AddParameter(1, 75, true, IndexBytes("0,1,2"));
                                    comm.AddParameter(2, 75, true, IndexBytes("1,1,2"));      // Secondary 
                                    break;
                                default:
                                    comm.AddParameter(1, 75, true, IndexBytes("0,1,2"));
                                    comm.AddParameter(2, 75, true, IndexBytes("1,1,2"));
                                    break;

                            }
                            comm.SetData(1, enabled[0]);
                            comm.SetData(2, enabled[1]);
                            comm.AddParameter(3, 113, true, IndexBytes("1"));      // fbchannel
                            // The structure entry takes three elements: the fixed status text at
                            // 0, the slot-2 value at 1 and the slot-2 enable at 2.
                            comm.SetStructData(3, 0, paSimuStatus);
                            comm.SetStructData(3, 1, val[2]);
                            comm.SetStructData(3, 2, enabled[2]);
                            // Slot 2 was used by the channel structure, so the optional entries
                            // continue from here.
                            cnt = 2;
                            switch (measType)
                            {
                                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                                    // Pressure types always add entry 4. Without a visible
                                    // temperature value cnt stays 2, so entry 4 repeats slot 2's
                                    // value and enable. With it, entry 4 uses slot 3.
                                    if (PlicsMethods.TempValueVisible(devData))
                                        cnt++;     // Out2
                                    comm.AddParameter(4, 113, true, IndexBytes("2"));
                                    comm.SetStructData(4, 0, paSimuStatus);
                                    comm.SetStructData(4, 1, val[cnt]);
                                    comm.SetStructData(4, 2, enabled[cnt]);
                                    break;
                                case ZalvarenSubDeviceId.MeasuringTypes.son:
                                    // Sonic devices always take the next slot, slot 3, for the
                                    // second output.
                                    cnt++;     // Out2
                                    comm.AddParameter(4, 113, true, IndexBytes("2"));
                                    comm.SetStructData(4, 0, paSimuStatus);
                                    comm.SetStructData(4, 1, val[cnt]);
                                    comm.SetStructData(4, 2, enabled[cnt]);
                                    break;
                            }
                            if (measType == ZalvarenSubDeviceId.MeasuringTypes.flex && subDevice.DeviceTypeNo == "67")
                            {
                                cnt++;
                                comm.AddParameter(5, 75, true, IndexBytes("0,3,2"));
                                comm.SetData(5, enabled[cnt]);
                            }
                            // The PB Flow entry is not gated by linProzentSimuFlag, and slot
                            // numbering continues from the last entry added.
                            if (measType == ZalvarenSubDeviceId.MeasuringTypes.barDif && 
                                devData.Variables["ApplicationType"].ValueInt == 2)
                            {
                                cnt++;
                                comm.AddParameter(6, 75, true, IndexBytes("2,1,2"));
                                comm.SetData(6, enabled[cnt]);
                            }
                            break;
                        }

                    case ZalvarenSubDeviceId.BusTypes.ff:
                        {
                            comm = NextCommPacket(comm, NetCommWrapper.Command.download);
                            switch (measType)
                            {
                                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                                    comm.AddParameter(1, 75, true, IndexBytes("1,1,2"));  // Secondary 
                                    comm.AddParameter(2, 75, true, IndexBytes("0,1,2"));
                                    break;
                                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                                case ZalvarenSubDeviceId.MeasuringTypes.son:

                                    if (devData.GetVariable("FfSecondaryValue2Unit").ValueInt == 0x99)
                                        comm.AddParameter(1, 75, true, IndexBytes("0,1,2"));
                                    else
                                        comm.AddParameter(1, 75, true, IndexBytes("0,1,2"));
                                    comm.AddParameter(2, 75, true, IndexBytes("1,1,2"));      // Secondary 
                                    break;
                                default:
                                    comm.AddParameter(1, 75, true, IndexBytes("0,1,2"));
                                    comm.AddParameter(2, 75, true, IndexBytes("1,1,2"));
                                    break;
                            }
                            comm.SetData(1, enabled[0]);
                            comm.SetData(2, enabled[1]);
                            // FF uses flat flags only. Entry 3 writes slot 2 to "2,1,2" and sets
                            // linProzentSimuFlag the same way HART does.
                            cnt = 2;
                            comm.AddParameter(3, 75, true, IndexBytes("2,1,2"));
                            comm.SetData(3, enabled[cnt]);
                            if (enabled[cnt] == "1") linProzentSimuFlag = true;
                            if (measType == ZalvarenSubDeviceId.MeasuringTypes.flex && subDevice.DeviceTypeNo == "67")
                            {
                                cnt++;
                                comm.AddParameter(4, 75, true, IndexBytes("0,3,2"));
                                comm.SetData(4, enabled[cnt]);
                            }
                            // As on HART, Flow shares "2,1,2" with entry 3 and is added only when
                            // slot 2 was not enabled.
                            if (measType == ZalvarenSubDeviceId.MeasuringTypes.barDif && 
                                devData.Variables["ApplicationType"].ValueInt == 2 && linProzentSimuFlag == false)
                            {
                                cnt++;
                                comm.AddParameter(5, 75, true, IndexBytes("2,1,2"));
                                comm.SetData(5, enabled[cnt]);
                            }
                            break;
                        }
                }
                StateInitialized = true;
                // The packet is only built here. completion is reported by a later call, and doJob
                // waits for it.
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    // Any status above 1 ends the run through SetErrorStat. The false return keeps
                    // doJob from overwriting the done state.
                    if ((commStatus > 1))
                    {
                        // Fehlerstatus setzen
                        SetErrorStat();
                        return false;
                    }
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Writes the simulated values for the enabled entries of the same XML, after
        /// CommSimulation has written the flags. It uses the same build-then-poll pattern with
        /// StateInitialized.
        /// </summary>
        private bool ChangeSimuVal()
        {
            if (!StateInitialized)
            {
                string[] val = new string[6];

                ZalvarenSubDeviceId.BusTypes bus = (ZalvarenSubDeviceId.BusTypes)devData.GetVariable("PowerSupply").ValueInt;
                ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(devData.Variables["SubDeviceType"].ValueStr);
                ZalvarenSubDeviceId.MeasuringTypes measType = subDevice.MeasType;

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(newSimulationXml);
                // key numbers the packet entries in order of enabled children. The first enabled
                // child creates the download packet. Example: children enabled, disabled, enabled
                // give keys 1 and 2.
                int key = 0;
                foreach (XmlElement sim in doc.SelectNodes("Simulation/*"))
                {
                    if (sim.GetAttribute("enabled") == "1")
                    {
                        if (key++ == 0) comm = NextCommPacket(comm, NetCommWrapper.Command.download);
                        // The value attribute must parse as a number. It is parsed and written
                        // back as text, so the written form is the number's default string form.
                        double value = double.Parse(sim.GetAttribute("value"));
                        switch (bus)
                        {
                            case ZalvarenSubDeviceId.BusTypes.hart4L:
                            case ZalvarenSubDeviceId.BusTypes.hart2L1:
                            case ZalvarenSubDeviceId.BusTypes.hart2L2:
                                // The child's name picks the index bytes for transaction 27. A
                                // name with no case for this bus adds no entry for its key, which
                                // leaves a gap in the numbering.
                                switch (sim.GetAttribute("name"))
                                {
                                    case "Distance":
                                        // Some index strings insert the device unit text. Example:
                                        // a DeviceUnit value of "12" gives "0,12,1,2".
                                        comm.AddParameter(key, 27, true, IndexBytes("0," + devData.Variables["DeviceUnit"].ValueStr + ",1,2"));
                                        comm.SetData(key, value.ToString());
                                        break;
                                    case "SensorValue":
                                    case "Capacitance":
                                        // Here the first index byte comes from the ApplUnitSel
                                        // device variable instead of a fixed value.
                                        comm.AddParameter(key, 27, true, IndexBytes(devData.Variables["ApplUnitSel"].ValueStr + "," + devData.Variables["DeviceUnit"].ValueStr + ",1,2"));
                                        comm.SetData(key, value.ToString());
                                        break;
                                    case "Percent":
                                        comm.AddParameter(key, 27, true, IndexBytes("1,57,1,2"));
                                        comm.SetData(key, value.ToString());
                                        break;
                                    case "LinPercent":
                                        comm.AddParameter(key, 27, true, IndexBytes("2,106,1,2"));	// %
                                        comm.SetData(key, value.ToString());
                                        break;
                                    case "Current":
                                        comm.AddParameter(key, 27, true, IndexBytes("0,39,2,3"));
                                        comm.SetData(key, value.ToString());
                                        break;
                                    case "Level":
                                        comm.AddParameter(key, 27, true, IndexBytes("4," + devData.Variables["DeviceUnit"].ValueStr + ",1,2"));
                                        comm.SetData(key, value.ToString());
                                        break;
                                    case "LevelInterface":
                                        comm.AddParameter(key, 27, true, IndexBytes("0," + devData.Variables["DeviceUnit"].ValueStr + ",3,2"));
                                        comm.SetData(key, value.ToString());
                                        break;
                                    case "Flow":
                                        comm.AddParameter(key, 27, true, IndexBytes("2,106,1,2"));	// %
                                        comm.SetData(key, value.ToString());
                                        break;
                                }
                                break;

                            case ZalvarenSubDeviceId.BusTypes.pb:
                                switch (sim.GetAttribute("name"))
                                {
                                    case "PaSecVal2":
                                        switch (measType)
                                        {
                                            case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                                            case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                                            case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                                                comm.AddParameter(key, 27, true, IndexBytes("1,57,1,2"));  // %
                                                comm.SetData(key, value.ToString());
                                                break;
                                            case ZalvarenSubDeviceId.MeasuringTypes.cap:
                                                // When the secondary value 2 unit is 0x99 the fixed
                                                // index "0,153,1,2" is used. Otherwise the index
                                                // starts with 4 and takes that unit's text.
                                                if (devData.GetVariable("PaSecondaryValue2Unit").ValueInt == 0x99)
                                                {
                                                    comm.AddParameter(key, 27, true, IndexBytes("0,153,1,2"));
                                                    comm.SetData(key, value.ToString());
                                                }
                                                else
                                                {
                                                    comm.AddParameter(key, 27, true, IndexBytes("4," + devData.Variables["PaSecondaryValue2Unit"].ValueStr + ",1,2"));
                                                    comm.SetData(key, value.ToString());
                                                }
                                                break;
                                            default:
                                                comm.AddParameter(key, 27, true, IndexBytes("0," + devData.Variables["PaSecondaryValue2Unit"].ValueStr + ",1,2"));
                                                comm.SetData(key, value.ToString());
                                                break;
                                        }
                                        break;
                                    case "PaSecVal1":
                                        switch (measType)
                                        {
                                            case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                                            case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                                            case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                                                // For pressure types, a visible level value writes
                                                // PaSecVal1 with a first index byte of 4, otherwise
                                                // 0. Both use the secondary value 1 unit.
                                                if (PlicsMethods.LevelValueVisible(devData))
                                                    comm.AddParameter(key, 27, true, IndexBytes("4," + devData.Variables["PaSecondaryValue1Unit"].ValueStr + ",1,2"));
                                                else
                                                    comm.AddParameter(key, 27, true, IndexBytes("0," + devData.Variables["PaSecondaryValue1Unit"].ValueStr + ",1,2"));
                                                comm.SetData(key, value.ToString());
                                                break;
                                            default:
                                                comm.AddParameter(key, 27, true, IndexBytes("1,57,1,2"));  // %
                                                comm.SetData(key, value.ToString());
                                                break;
                                        }
                                        break;
                                    case "PaFbChannelVal":
                                        // Channel structure write: the fixed status text at 0, the
                                        // value at 1 and "1" at 2, so sending a value also enables
                                        // it.
                                        comm.AddParameter(key, 113, true, IndexBytes("1"));       // Transaction 113, FbChannel
                                        comm.SetStructData(key, 0, paSimuStatus);     //"0"
                                        comm.SetStructData(key, 1, value.ToString());  // Wert
                                        comm.SetStructData(key, 2, "1");               // Enable
                                        break;
                                    case "PaOut2":
                                        comm.AddParameter(key, 113, true, IndexBytes("2"));       // Transaction 113, OUT2
                                        comm.SetStructData(key, 0, paSimuStatus);     //"0"
                                        comm.SetStructData(key, 1, value.ToString());  // Wert
                                        comm.SetStructData(key, 2, "1");               // Enable
                                        break;
                                    case "LevelInterface":
                                        comm.AddParameter(key, 27, true, IndexBytes("0," + devData.Variables["DeviceUnit"].ValueStr + ",3,2"));
                                        comm.SetData(key, value.ToString());
                                        break;
                                    case "Flow":
                                        comm.AddParameter(key, 27, true, IndexBytes("2,106,1,2"));	// %
                                        comm.SetData(key, value.ToString());
                                        break;
                                }
                                break;

                            case ZalvarenSubDeviceId.BusTypes.ff:
                                switch (sim.GetAttribute("name"))
                                {
                                    case "FfSecVal2":
                                        switch (measType)
                                        {
                                            case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                                            case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                                            case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                                                comm.AddParameter(key, 27, true, IndexBytes("1,57,1,2"));  // %
                                                comm.SetData(key, value.ToString());
                                                break;
                                            case ZalvarenSubDeviceId.MeasuringTypes.cap:
                                                if (devData.GetVariable("FfSecondaryValue2Unit").ValueInt == 0x99)
                                                {
                                                    comm.AddParameter(key, 27, true, IndexBytes("0,153,1,2"));
                                                    comm.SetData(key, value.ToString());
                                                }
                                                else
                                                {
                                                    comm.AddParameter(key, 27, true, IndexBytes("4," + devData.Variables["FfSecondaryValue2Unit"].ValueStr + ",1,2"));
                                                    comm.SetData(key, value.ToString());
                                                }
                                                break;
                                            default:
                                                comm.AddParameter(key, 27, true, IndexBytes("0," + devData.Variables["FfSecondaryValue2Unit"].ValueStr + ",1,2"));
                                                comm.SetData(key, value.ToString());
                                                break;
                                        }
                                        break;
                                    case "FfSecVal1":
                                        switch (measType)
                                        {
                                            case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                                            case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                                            case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                                                if (PlicsMethods.LevelValueVisible(devData))
                                                    comm.AddParameter(key, 27, true, IndexBytes("4," + devData.Variables["FfSecondaryValue1Unit"].ValueStr + ",1,2"));
                                                else
                                                    comm.AddParameter(key, 27, true, IndexBytes("0," + devData.Variables["FfSecondaryValue1Unit"].ValueStr + ",1,2"));
                                                comm.SetData(key, value.ToString());
                                                break;
                                            default:
                                                comm.AddParameter(key, 27, true, IndexBytes("1,57,1,2"));  // %
                                                comm.SetData(key, value.ToString());
                                                break;
                                        }
                                        break;
                                    case "FfPrimVal":
                                        // FfPrimVal uses the fixed index "2,57,1,2", not a unit
                                        // taken from device data.
                                        comm.AddParameter(key, 27, true, IndexBytes("2,57,1,2"));
                                        comm.SetData(key, value.ToString());
                                        break;
                                    case "LevelInterface":
                                        comm.AddParameter(key, 27, true, IndexBytes("0," + devData.Variables["DeviceUnit"].ValueStr + ",3,2"));
                                        comm.SetData(key, value.ToString());
                                        break;
                                    case "Flow":
                                        comm.AddParameter(key, 27, true, IndexBytes("2,106,1,2"));	// %
                                        comm.SetData(key, value.ToString());
                                        break;
                                }
                                break;
                        }
                    }
                }

                // When no child is enabled, no new packet is built here. The next call polls
                // whatever comm holds at that point.
                StateInitialized = true;
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    // Same acceptance rule as the other steps: 0 and 1 succeed, and anything
                    // higher ends the job through SetErrorStat.
                    if ((commStatus > 1))
                    {
                        // Fehlerstatus setzen
                        SetErrorStat();
                        return false;
                    }
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Compares the two strings by value. Null against null counts as unchanged, so a job that
        /// never got a Simulation parameter skips the simulation write.
        /// </summary>
        private void checkSimulationChanged()
        {
            if (newSimulationXml != oldSimulationXml)
                simulationChanged = true;
            else
                simulationChanged = false;
        }

        /// <summary>
        /// Builds a display pattern with as many zero decimals as FormatInfo returns for the unit
        /// and second argument. Example: a result of 3 gives "0.000", and a result of 0 or less
        /// gives "0.".
        /// </summary>
        public string FmtBar_to_ListIdx(int mehX , int dzpBar)
        {
            PlicsMethods dtmMethods = new PlicsMethods();
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
            int len = dtmMethods.FormatInfo(arg,mehX,dzpBar);

            string resultStr = "0.";
            for (int i = 0; i < len; i++)
            {
                resultStr += "0";
            }
            return resultStr;
        }

        /// <summary>
        /// Ends the job as failed. Resetting StateInitialized makes the next packet step build a
        /// new packet after restart, instead of polling the failed one.
        /// </summary>
        private void SetErrorStat()
        {
            state = States.done;
            Success = false;
            jobDone = true;
            StateInitialized = false;
        }

        /// <summary>
        /// Order of a full run: notStarted, then simulation steps when needed, then
        /// standardParameter, waitingStandardParameter, HartCmd0, waitingHartCmd0 and done.
        /// Non-HART buses go from HartCmd0 straight to done.
        /// </summary>
        private enum States
        {
            notStarted,
            standardParameter,
            waitingStandardParameter,
            HartCmd0,
            waitingHartCmd0,
            simulation,
            changeSimuVal,
            changeSimuMwFlag,
            done
        }

        #endregion

    }
}
