/*
 * Runs a polled state machine that reads a device's dynamic values and clock, can write a new
 * clock time and simulation settings, and turns the results into DynValues XML for the host. The
 * constructor and updateList build two XML lists from the parameter list: dynVarList holds the
 * SB_001 system block and the enabled dynamic parameters, and dynVarSimuList holds simulation
 * flags for every dynamic parameter. Each doJob call advances one step. Most steps build a packet
 * on one call and poll it on later calls, with StateInitialized marking which of the two comes
 * next. SetJobParameter and NewDevData queue work that is picked up in the next notStarted pass,
 * and GetSpecificData reads the shared lists and commStatus to build its result. A pause ends the
 * cycle, and a release does too, after first switching simulation off when that is needed.
 */
using System;
using System.Xml;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Holds all information for a single CommServer job
    /// </summary>
	public class CommJobDynValuesProTrac : CommJob
    {
        /// <summary>
        /// Steps of the doJob state machine. Transitions go by name, and the shown code does not
        /// use the numeric values. A cycle starts at notStarted and may pass through the simulation
        /// steps. It then runs the list upload, the optional time steps, the clock read and the
        /// HART step before reaching done.
        /// </summary>
        private enum States
        {
            notStarted = 0,
            standardParameter = 1,
            waitingStandardParameter = 2,
            setTime = 3,
            setTimeAction = 4,
            waitingTimeAction = 5,
            dateTimeInfos = 6,
            /// <summary>
            /// These two steps read HART command 0. Other buses skip them and end the cycle.
            /// </summary>
            HartCmd0 = 7,
            waitingHartCmd0 = 8,
            simulation = 9,
            changeSimuVal = 10,
            changeSimuMwFlag = 11,
            done = 12
        }

        /// <summary>
        /// Current step. Only doJob, restart and SetErrorStat assign it.
        /// </summary>
        private States state;
        /// <summary>
        /// Status of the most recently finished poll. GetSpecificData picks its output branch from
        /// this value. It starts at 0, so before any poll completes the success branch is used.
        /// </summary>
        private int commStatus;
        /// <summary>
        /// Built by updateList: the SB_001 block with SystemTime and SystemTimeDifference, then one
        /// DynVar per enabled dynamic parameter. DateTimeInfos and GetSpecificData write attributes
        /// into it between calls, so it acts as both template and value store.
        /// </summary>
        private XmlDocument dynVarList = null;
        /// <summary>
        /// Holds one DynVar for every dynamic parameter, enabled or not. The simulation attribute
        /// is filled by the ChangeSimuMwFlag readback.
        /// </summary>
        private XmlDocument dynVarSimuList = null;

        /// <summary>
        /// One variable per DynVar in dynVarList, in the same order. It is filled by the list
        /// upload and read by GetSpecificData, and updateList replaces it.
        /// </summary>
        private InstanceVariables dynVars = null;
        /// <summary>
        /// Rebuilt in standardParameter and kept until the upload completes, because
        /// waitingStandardParameter uses the same items to read values back out of the packet
        /// slots.
        /// </summary>
        private ArrayList items; // Liste f¸r Download und Upload
        /// <summary>
        /// The job's own InstanceVariables container. The constructor merges the caller's data into
        /// it, and pending data from NewDevData is merged only in the notStarted step.
        /// </summary>
        private InstanceVariables devData;
        /// <summary>
        /// Pending device data from NewDevData. It is merged in notStarted when devDataChanged is
        /// set.
        /// </summary>
        private InstanceVariables newDevData;
        private Parameters parList;
        private Transactions transactionsList;
        /// <summary>
        /// The packet currently in flight. Each new packet is built by passing the previous one to
        /// NextCommPacket. The release and pause paths release it and set it to null.
        /// </summary>
        private CommPacket comm;
        /// <summary>
        /// Created only when the parent bus type is HART, then polled in waitingHartCmd0.
        /// </summary>
        private HartCommunication commHart;
        private DtmContext context;
        /// <summary>
        /// Set when a Simulation job parameter is parsed or a release needs a switch-off. Cleared
        /// once CommSimulation reports success.
        /// </summary>
        private bool simulationChanged = false;
        /// <summary>
        /// Simulation XML to apply. SetJobParameter sets it directly and switchOffSimu rebuilds it.
        /// CommSimulation and ChangeSimuVal both parse it.
        /// </summary>
        private string newSimulationXml;
        /// <summary>
        /// Set to true in the constructor and not changed anywhere else in the class, so the
        /// simulation steps always continue into ChangeSimuMwFlag.
        /// </summary>
        private bool simulationMwFlag = false;
        /// <summary>
        /// Raw job parameter strings, added under lock(this) and drained by checkNewParameter.
        /// </summary>
        private ArrayList newJobParameterXml;
        /// <summary>
        /// When true, DateTimeInfos uploads the device clock instead of deriving it. It is set at
        /// start and after a completed time action, and cleared after each successful
        /// DateTimeInfos.
        /// </summary>
        private bool newTimeUploadRequired;

        /// <summary>
        /// Set after each clock upload and cleared when GetActualTimeDifference reports the value.
        /// </summary>
        private bool actualTimeLoaded;
        /// <summary>
        /// Set by a SetTime job parameter. It routes the cycle through the three time-setting steps
        /// and is cleared when the device reports the action as finished.
        /// </summary>
        private bool setTimeRequest;
        /// <summary>
        /// Requested offset in seconds that SetTime adds to the PC clock.
        /// </summary>
        private double newTimeDifference;
        /// <summary>
        /// Device clock minus PC clock in seconds, as measured at the last upload.
        /// </summary>
        private double actualTimeDifference;
        /// <summary>
        /// Number of clock uploads, reported in the timeUploadCount attribute of
        /// SystemTimeDifference.
        /// </summary>
        private int timeUploadCount;
        private int newTimeFormat;
        /// <summary>
        /// Shared by every multi-call step. When false, the next call builds and sends a packet;
        /// when true, it polls. Each transition to such a step resets it to false, otherwise the
        /// new step would poll the previous step's packet.
        /// </summary>
        private bool StateInitialized = false;
        /// <summary>
        /// Forces ChangeSimuMwFlag on the first cycle and after new device data, so the simulation
        /// flags are read before the normal upload.
        /// </summary>
        private bool firstStart;
        /// <summary>
        /// Raised by SetTime to report the new TimeFormat value to the host.
        /// </summary>
        internal event EditVariableEventDelegate OnEditVariable;
        /// <summary>
        /// Once set by the release path, it stays set for the rest of the job's life.
        /// </summary>
        private bool releaseRequestFlag;

        /// <summary>
        /// Constructor
        /// </summary>
		public CommJobDynValuesProTrac(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList,
            Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {

            // The job starts at notStarted, so its first doJob call applies queued parameters and
            // then reads the simulation flags.
            jobType = CommJob.JobTypes.dynamicValues;
            state = States.notStarted;
            items = new ArrayList();
            // A new container receives the caller's data. Later merges in notStarted then change
            // this job's container and not the instance the caller passed.
            this.devData = new InstanceVariables(true);
            this.devData.Merge(devData);
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            devDataChanged = false;
            // The first cycle has to upload the clock because no offset is known yet.
            newTimeUploadRequired = true;
            actualTimeLoaded = false;
            newJobParameterXml = new ArrayList();

            devDataChanged = false;
            simulationMwFlag = true;
            firstStart = true;
            releaseRequestFlag = false;
            // Builds dynVarList, dynVarSimuList and dynVars now, so GetSpecificData has lists to
            // walk even before the first upload. Their values are still empty at that point.
            updateList();
        }

        /// <summary>
        /// New device data arrived. Will be used on next doJob() call.
        /// </summary>
        /// <param name="newDevData">device data</param>
		public override void NewDevData(InstanceVariables newDevData)
        {
            // Each call replaces any earlier pending data, so only the latest set is merged in
            // notStarted. The running cycle keeps using the current lists until then.
            this.newDevData = new InstanceVariables(true);
            this.newDevData.Merge(newDevData);
            devDataChanged = true;
        }

        /// <summary>
        /// SetJobParameter
        /// </summary>
        /// <param name="jobParameterXml"></param>
		public override void SetJobParameter(string jobParameterXml)
        {
            // The queue is locked because checkNewParameter takes a snapshot of it and clears it
            // from doJob.
            lock (this)
            {
                newJobParameterXml.Add(jobParameterXml);
            }
            // Only strings beginning with <Simulation are stored here, and a later one overwrites
            // an earlier one that has not yet been applied. checkNewParameter sets
            // simulationChanged separately, based on the parsed root name.
            if (jobParameterXml.StartsWith("<Simulation"))
            {
                newSimulationXml = jobParameterXml;
            }
        }

        /// <summary>
        /// doJob
        /// </summary>
		protected override void doJob()
		{
            // While the job is in the simulation state, a release is postponed so that the
            // switch-off download already in progress is not cut short. A release that needs an
            // action rewrites newSimulationXml with every value disabled, then runs the simulation
            // path once more before finishing.
            if (releaseRequest && (state != States.simulation))
            {
                // The packet in progress is released and dropped, so the switch-off download is
                // built by passing null to NextCommPacket.
                if (comm != null)
                {
                    comm.Release();
                    comm = null;
                }
                // After the switch-off download completes, the state leaves simulation and this
                // branch runs again. That second time the job ends as canceled, unless
                // ReleaseActionRequired is still set.
                if (ReleaseActionRequired)
                {
                    // switchOffSimu works from dynVarList, so only enabled dynamic parameters get
                    // a disabled entry.
                    switchOffSimu();
                    simulationChanged = true;
                    StateInitialized = false;
                    state = States.simulation;
                    // This flag stops GetSpecificData from setting ReleaseActionRequired again
                    // while the switch-off is running, which would otherwise repeat the release
                    // action.
                    releaseRequestFlag = true;
                }
                else
                {
                    // A release that needs no device action finishes at once as a failed job with
                    // the text Canceled.
                    state = States.done;
                    lastError = "Canceled";
                    Success = false;
                    jobDone = true;
                }
            }
            else if (pauseRequest)
            {
                // A pause ends the cycle as a success with no error text. restart later moves it
                // back to notStarted.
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
            else switch (state)
            {
                case States.notStarted:
                    // pauseRequest is cleared at the start of each cycle as well as in restart.
                    this.pauseRequest = false;
                    // Queued parameters are applied first, so a SetTime or Simulation request
                    // takes effect in this same cycle.
                    checkNewParameter();
                    // This is a default only. The branches below always overwrite it.
                    state = States.simulation;
                    if (devDataChanged)
                    {
                        // The merge has to come before updateList, because updateList evaluates
                        // Enabled, UnitCode and the labels against devData. The new values
                        // therefore decide which DynVar entries exist.
                        devData.Merge(newDevData);
                        updateList();
                        devDataChanged = false;
                        // New device data can change which parameters are dynamic and which bus
                        // type is in use. Forcing firstStart makes the simulation flags be read
                        // back again, so the mapping between slots and variables in dynVarSimuList
                        // matches the rebuilt lists.
                        firstStart = true;
                    }
                    // A flag readback takes priority over a simulation change, which takes
                    // priority over a plain upload. If firstStart and simulationChanged are both
                    // set, the flag path goes on to standardParameter and the change is applied in
                    // a later cycle.
                    if (firstStart)
                    {
                        firstStart = false;
                        StateInitialized = false;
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
                    // A new upload packet and a new item list are built every cycle, so the slot
                    // numbers follow dynVars' current order.
                    comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                    items = getUploadItemList();
                    for (int i = 0; i < items.Count; i++)
                    {
                        // getUploadItemList adds only items whose transaction is a VvoTransaction,
                        // so this cast does not produce null.
                        upDownloadItem item = (upDownloadItem)items[i];
                        VvoTransaction trans = item.LinkedTransaction as VvoTransaction;
                        comm.AddParameter(item.CommIndex, trans.Number, trans.Escape == 1, item.VvoIndex);
                    }
                    state = States.waitingStandardParameter;
                    break;

                case States.waitingStandardParameter:
                    // Until PollAsync reports completion, this state is kept and polled again on
                    // the next doJob call.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // Status 0 and 1 are both treated as success everywhere in this class.
                        // Anything above 1 is an error.
                        if ((commStatus == 0) || (commStatus == 1))
                        {
                            for (int i = 0; i < items.Count; i++)
                            {
                                upDownloadItem item = (upDownloadItem)items[i];
                                // Items are matched to packet slots by the CommIndex assigned in
                                // getUploadItemList. The order of the two must therefore stay the
                                // same.
                                item.SetVariables(comm, dynVars, context, dictionary, parList);
                            }
                            // Success stays true for the rest of the cycle unless the clock read
                            // or the HART step fails.
                            Success = true;
                            StateInitialized = false;
                            // A pending SetTime request runs the three write steps first.
                            // Otherwise the clock is read or derived right away.
                            if (!setTimeRequest)
                                state = States.dateTimeInfos;
                            else
                                state = States.setTime;
                        }
                        else
                        {
                            // The error text is E and the status number, then the packet's error
                            // text on a new line. For example, status 5 gives E5 followed by that
                            // text.
                            lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                            Success = false;
                            state = States.done;
                        }
                    }
                    break;

                case States.setTime:
                    // SetTime and SetTimeAction return true once their poll completes, without
                    // checking the status. Until then the state is kept and the helper keeps
                    // polling.
                    if (SetTime())
                    {
                        state = States.setTimeAction;
                        StateInitialized = false;
                    }
                    break;

                case States.setTimeAction:
                    if (SetTimeAction())
                    {
                        state = States.waitingTimeAction;
                        StateInitialized = false;
                    }
                    break;

                case States.waitingTimeAction:
                    // WaitingTimeAction may send its upload several times before it returns true.
                    if (WaitingTimeAction())
                    {
                        state = States.dateTimeInfos;
                        StateInitialized = false;
                    }
                    break;

                case States.dateTimeInfos:
                    // A failed clock read calls SetErrorStat, which sets the state to done. That
                    // state is kept because the assignment below is skipped.
                    if (DateTimeInfos())
                    {
                        state = States.HartCmd0;
                        StateInitialized = false;
                    }
                    break;

                case States.HartCmd0:
                    // Only a HART parent bus gets the extra device status read. Other buses end
                    // the cycle here.
                    if (commServer.GetBusTypeParent() == "HART")
                    {
                        commHart = commServer.NewHartCommunication(0);
                        state = States.waitingHartCmd0;
                        // The second assignment has no further effect.
                        state = States.waitingHartCmd0;
                    }
                    else
                    {
                        state = States.done;
                    }
                    break;

                case States.waitingHartCmd0:
                    if (commHart.PollAsync())
                    {
                        commStatus = commHart.GetCommStatus();

                        if ((commStatus == 0) || (commStatus == 1))
                        {
                            // A new variable is added on every successful cycle. Lookup by name is
                            // expected to return the first match, so only that one gets the value.
                            dynVars.Variables.Add(new InstanceVariable("HartDeviceState", InstanceVariables.InstanceDataTypes.Int));
                            InstanceVariable var = dynVars.GetVariable("HartDeviceState");
                            var.ValueStr = commHart.GetDeviceStatus().ToString();
                            var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            // The HART read ends the cycle. HartDeviceState has no DynVar in
                            // dynVarList unless a dynamic parameter has that name, so
                            // GetSpecificData does not output it.
                            state = States.done;
                        }
                        else
                        {
                            lastError = "E" + commHart.GetCommStatus().ToString() + "\n" + commHart.GetErrorText();
                            Success = false;
                            state = States.done;
                        }
                    }
                    break;

                case States.simulation:
                    // This step is entered from notStarted when simulationChanged is set, and from
                    // a release that needs a switch-off.
                    if (simulationChanged)
                    {
                        if (CommSimulation())
                        {
                            simulationChanged = false;
                            state = States.changeSimuVal;
                            StateInitialized = false;
                        }
                    }
                    else
                    {
                        // With no pending change, this step only routes onward and sends nothing
                        // on the bus.
                        if (simulationMwFlag)
                            state = States.changeSimuMwFlag;
                        else
                            state = States.standardParameter;
                        StateInitialized = false;
                    }
                    break;

                case States.changeSimuVal:
                    // ChangeSimuVal returns true after its values are written, or after polling
                    // CommSimulation's packet when no entry is enabled.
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
                    // After a flag readback, the normal list upload always follows.
                    if (ChangeSimuMwFlag())
                    {
                        state = States.standardParameter;
                        StateInitialized = false;
                    }
                    break;

                case States.done:
                    // Progress reports 100 percent and jobDone tells the base class the cycle is
                    // over. The state stays done until restart moves it.
                    progress = new ProgressInfo(jobType, "", 100, false);
                    jobDone = true;
                    break;
            }
        }

        /// <summary>
        /// restart
        /// </summary>
		protected override void restart()
        {
            // Only a finished job can be restarted. A call during a running cycle is ignored.
            if (state == States.done)
            {
                this.pauseRequest = false;
                state = States.notStarted;
            }
        }

        /// <summary>
        /// release
        /// </summary>
		public override void Release()
        {
            // The packet is released but comm keeps its reference and the state is unchanged,
            // unlike the release branch in doJob.
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// GetSpecificData
        /// </summary>
        /// <param name="res">CommServiceResult</param>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // Builds the host's DynValues XML from dynVarList, dynVars, dynVarSimuList and
            // commStatus. It reads whatever the last completed steps left behind, so parts not yet
            // refreshed in the running cycle show values from the previous one.
            ProTracFunctions methods = new ProTracFunctions();
            DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);

            XmlDocument resultXml = new XmlDocument();
            // The root starts with simulation and commError at 0. simulation is raised below when
            // any readback flag is 1.
            resultXml.LoadXml("<DynValues simulation=\"0\" commError=\"0\"/>");

            CsrDynValues specificData = new CsrDynValues();
            specificData.Status = "0";

            // time is the current PC time in ticks, marking when this result was built.
            resultXml.DocumentElement.SetAttribute("time", DateTime.Now.Ticks.ToString());

            // Filled only by the NamurState branch below and stays empty when no NamurState entry
            // is enabled.
            string namurState = "";
            // commStatus holds the result of the most recent poll, whether it came from the list
            // upload, the time requests, HART command 0 or the simulation steps.
            if (commStatus <= 1)
            {
                string sim = "0";
                XmlElement _DynValues = resultXml.DocumentElement;
                XmlElement dynVarsElement;

                // Walks dynVarList's top-level children in document order, which puts SB_001 first
                // and then each DynVar.
                foreach (XmlNode dynVarsXmlNode in dynVarList.SelectNodes("DynValues/*"))
                {
                    if (dynVarsXmlNode.Name == "DynVar")
                    {
                        // The target is reset to the root for each DynVar, because the SB_001
                        // branch points _DynValues at the SB_001 element.
                        _DynValues = (XmlElement)resultXml.SelectSingleNode("DynValues");
                        InstanceVariable variable = dynVars.GetVariable(dynVarsXmlNode.Attributes.GetNamedItem("name").Value);
                        XmlElement resultElement = resultXml.CreateElement("DynVal");
                        // All template attributes, such as name, unitStr, label, formatInfo and
                        // utcTime, are copied before the value attributes are set on top of them.
                        foreach (XmlAttribute attr in dynVarsXmlNode.Attributes)
                        {
                            resultElement.SetAttribute(attr.Name, attr.Value);
                        }
                        resultElement.SetAttribute("valueStr", variable.ValueStr);

                        if (dynVarsXmlNode.Attributes.GetNamedItem("name").Value == "DeviceState")
                        {
                            // This local shadows the state field inside this block only. The
                            // formatted value set here is replaced after the loop, once NamurState
                            // is known.
                            int state = dynVars.GetVariable(dynVarsXmlNode.Attributes.GetNamedItem("name").Value).ValueInt;
                            resultElement.SetAttribute("valueStrFm", methods.GetStatusId(args, state, 0));
                            dynVarsElement = resultElement;
                        }
                        else if (dynVarsXmlNode.Attributes.GetNamedItem("name").Value == "NamurState")
                        {
                            // This branch sets no valueStrFm, so the NamurState DynVal is output
                            // without one.
                            namurState = resultElement.Attributes.GetNamedItem("valueStr").Value;
                        }
                        else if (dynVarsXmlNode.Attributes.GetNamedItem("name").Value == "RelayOut")
                        {
                            // The relay is shown as high or low text only when the parameter
                            // status is 0. A value of 1 gives high and any other value low.
                            if (variable.ParameterStatus == 0)
                            {
                                if (variable.ValueStr == "1")
                                    resultElement.SetAttribute("valueStrFm", dictionary.Text("31310")); // "high"
                                else
                                    resultElement.SetAttribute("valueStrFm", dictionary.Text("31164")); // "low"
                            }
                            else
                                resultElement.SetAttribute("valueStrFm", "---");
                        }
                        else if ((dynVarsXmlNode.Attributes.GetNamedItem("name").Value == "PeakTempValMinTime") ||
                            (dynVarsXmlNode.Attributes.GetNamedItem("name").Value == "PeakTempValMaxTime") ||
                            (dynVarsXmlNode.Attributes.GetNamedItem("name").Value == "PeakMeasValMinTime") ||
                            (dynVarsXmlNode.Attributes.GetNamedItem("name").Value == "PeakMeasValMaxTime"))
                        {
                            if (variable.ParameterStatus == 0)
                            {
                                // When the parameter is marked as UTC, the device offset stored in
                                // devData is added to the time. If that variable is missing, an
                                // offset of 0 is used.
                                if (dynVarsXmlNode.Attributes.GetNamedItem("utcTime").Value == "1")
                                {
                                    resultElement.SetAttribute("valueStr", methods.SetTimeAddActualTimeDifference(
                                        resultElement.GetAttribute("valueStr"),
                                        devData.GetVariable("ActualTimeDifference")?.ValueDbl ?? 0));
                                }
                                // The formatted text comes from devData's variable of the same
                                // name, not from the shifted valueStr above. The UTC offset
                                // therefore changes only valueStr.
                                var peakStr = devData.GetVariable(dynVarsXmlNode.Attributes.GetNamedItem("name").Value).ValueStr;
                                resultElement.SetAttribute("valueStrFm", methods.PeakValTimeStr(peakStr));
                            }
                            else
                                resultElement.SetAttribute("valueStrFm", "---");
                        }
                        else
                        {
                            // Allgemeines Formatting
                            if (!(variable.ParameterStatus != 0 && variable.ParameterStatus != 29) ||
                                (((dynVarsXmlNode.Attributes.GetNamedItem("name").Value == "Current") && (variable.ParameterStatus < 128)))) // wenn nur Bin‰r-Fehler, Strom trotzdem anzeigen
                            {
                                // An empty formatInfo, which updateList writes for negative
                                // values, selects the raw value text. Any other value is an
                                // integer string written by updateList, so int.Parse succeeds.
                                if (dynVarsXmlNode.Attributes.GetNamedItem("formatInfo").Value != "")
                                {
                                    int formatInfo = int.Parse(dynVarsXmlNode.Attributes.GetNamedItem("formatInfo").Value);
                                    double val = dynVars.GetVariable(dynVarsXmlNode.Attributes.GetNamedItem("name").Value).ValueDbl;
                                    resultElement.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(
                                        val,
                                        formatInfo));
                                }
                                else
                                {
                                    resultElement.SetAttribute("valueStrFm", variable.ValueStr);
                                }
                            }
                            else
                                resultElement.SetAttribute("valueStrFm", "---");
                        }

                        // Both statuses are written as integers. The Status enum is cast to its
                        // number.
                        resultElement.SetAttribute("status", ((int)variable.Status).ToString());
                        resultElement.SetAttribute("parameterStatus", variable.ParameterStatus.ToString());

                        // The simulation flag comes from the most recent ChangeSimuMwFlag
                        // readback. A node without a simulation attribute is omitted from the
                        // output and does not set ReleaseActionRequired.
                        XmlNode niveauNode = dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"" + dynVarsXmlNode.Attributes.GetNamedItem("name").Value + "\"]");
                        if (niveauNode != null)
                        {
                            if (niveauNode.Attributes.GetNamedItem("simulation") != null)
                            {
                                string simulationAttr = niveauNode.Attributes.GetNamedItem("simulation").Value;
                                resultElement.SetAttribute("simulation", simulationAttr);
                                if (simulationAttr == "1")
                                    sim = simulationAttr;
                                // Any readback of a simulation flag, whether "0" or "1", marks the
                                // job as needing a release action.
                                if (!releaseRequestFlag)
                                    ReleaseActionRequired = true;
                            }
                        }
                        else
                            resultElement.SetAttribute("simulation", "0");

                        // Appended under the root, because _DynValues was reset at the top of this
                        // branch.
                        _DynValues.AppendChild(resultElement);
                    }
                    else if (dynVarsXmlNode.Name == "SB_001")
                    {
                        // The system block is copied with its children. SystemTime and
                        // SystemTimeDifference carry whatever DateTimeInfos last wrote, or the
                        // updateList defaults before the first read.
                        XmlElement systemDatas = resultXml.CreateElement(dynVarsXmlNode.Name);
                        _DynValues.AppendChild(systemDatas);
                        // Everything after SB_001 in the list is appended under SB_001. It
                        // therefore has to be the first child, and updateList guarantees this.
                        _DynValues = (XmlElement)resultXml.SelectSingleNode("DynValues/SB_001");
                        foreach (XmlNode dynVarsXmlNode1 in dynVarList.SelectNodes("DynValues/SB_001/*"))
                        {
                            systemDatas = resultXml.CreateElement(dynVarsXmlNode1.Name);
                            foreach (XmlAttribute attr in dynVarsXmlNode1.Attributes)
                            {
                                systemDatas.SetAttribute(attr.Name, attr.Value);
                            }
                            _DynValues.AppendChild(systemDatas);
                        }
                    }
                }

                // The root is marked 1 when any enabled DynVar has a readback flag of 1.
                resultXml.DocumentElement.SetAttribute("simulation", sim);

                // Ausgangsstatus ermitteln
                foreach (XmlElement dynVarsXmlElement in dynVarList.SelectNodes("DynValues/DynVar"))
                {
                    if ((dynVarsXmlElement.Attributes.GetNamedItem("name").Value == "PaOut1") ||
                        (dynVarsXmlElement.Attributes.GetNamedItem("name").Value == "PaOut2") ||
                        (dynVarsXmlElement.Attributes.GetNamedItem("name").Value == "PaOut3") ||
                        (dynVarsXmlElement.Attributes.GetNamedItem("name").Value == "FfOut1") ||
                        (dynVarsXmlElement.Attributes.GetNamedItem("name").Value == "FfOut2") ||
                        (dynVarsXmlElement.Attributes.GetNamedItem("name").Value == "FfOut3"))
                    {
                        string valName = dynVarsXmlElement.Attributes.GetNamedItem("name").Value + "State";
                        string valueStr = dynVars.GetVariable(valName).ValueStr;
                        // PA and FF outputs go through different conversions into one common
                        // status value before the bit test below.
                        if ((dynVarsXmlElement.Attributes.GetNamedItem("name").Value == "PaOut1") ||
                            (dynVarsXmlElement.Attributes.GetNamedItem("name").Value == "PaOut2") ||
                            (dynVarsXmlElement.Attributes.GetNamedItem("name").Value == "PaOut3"))

                            valueStr = methods.PaOutStatusToVvoStatus(valueStr);
                        if ((dynVarsXmlElement.Attributes.GetNamedItem("name").Value == "FfOut1") ||
                            (dynVarsXmlElement.Attributes.GetNamedItem("name").Value == "FfOut2") ||
                            (dynVarsXmlElement.Attributes.GetNamedItem("name").Value == "FfOut3"))

                            valueStr = methods.FfOutStatusToVvoStatus(valueStr);

                        // For example, a converted status of 1 hides the value, while 16 and 17
                        // leave it shown.
                        int intValue = DtmMethodsBase.IntParse(valueStr);
                        // If bit 0 is set and bit 4 is clear in the converted status, the
                        // displayed value is hidden. Note that this writes to dynVarList, not to
                        // resultXml.
                        if (((intValue & 1) == 1) &&
                            ((intValue & 16) == 0))
                        {
                            dynVarsXmlElement.SetAttribute("valueStrFm", "---");
                        }
                        // These attributes are written into the dynVarList template, so they reach
                        // the host only through the attribute copy on a later call. There
                        // valueStatus is kept, while the loop sets valueStrFm anew.
                        dynVarsXmlElement.SetAttribute("valueStatus", valueStr);
                    }
                }

                XmlElement dynVal = (XmlElement)resultXml.SelectSingleNode("DynValues//DynVal[@name=\"DeviceState\"]");
                if (dynVal != null)
                {
                    // The device state text is computed again, this time combined with the NAMUR
                    // state collected in the loop. It replaces the value set earlier with a NAMUR
                    // value of 0.
                    string valueStrFm = methods.GetStatusId(args, DtmMethodsBase.IntParse(dynVal.GetAttribute("valueStr")), 
                        DtmMethodsBase.IntParse(namurState));
                    
                    dynVal.SetAttribute("valueStrFm", valueStrFm);
                }


                // A new CsrDynValues carrying the serialized document is handed to the result on
                // each call.
                specificData.XmlData = resultXml.InnerXml;
                res.SpecificData = specificData;
            }
            else
            {
                // The error info carries commStatus as text together with lastError.
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), this.lastError);
                resultXml.DocumentElement.SetAttribute("commError", "1");

                XmlElement _DynValues = resultXml.DocumentElement;
                // After a comm error every configured entry, including SB_001, is emitted as an
                // empty DynVal with status 128. This lets the display show "---" throughout.
                foreach (XmlNode dynVarsXmlNode in dynVarList.SelectNodes("DynValues/*"))
                {
                    // SB_001 is also written as a DynVal with its enabled attribute. Its
                    // SystemTime and SystemTimeDifference children are not emitted in this branch.
                    XmlElement systemDatas = resultXml.CreateElement("DynVal");
                    foreach (XmlAttribute attr in dynVarsXmlNode.Attributes)
                    {
                        systemDatas.SetAttribute(attr.Name, attr.Value);
                    }
                    systemDatas.SetAttribute("valueStr", "");
                    systemDatas.SetAttribute("valueStrFm", "---");
                    systemDatas.SetAttribute("status", "128");
                    systemDatas.SetAttribute("parameterStatus", "128");
                    _DynValues.AppendChild(systemDatas);
                }
                specificData.XmlData = resultXml.InnerXml;
                // Unlike the success branch, which reports 0, Status carries the failing comm
                // status here.
                specificData.Status = commStatus.ToString();
                res.SpecificData = specificData;
            }
        }


        /// <summary>
        /// updateList
        /// </summary>
		private void updateList()
        {
            // Each call starts from empty documents and a new dynVars. Previously uploaded values
            // are gone until the next standardParameter completes.
            dynVars = new InstanceVariables(true);

            dynVarList = new XmlDocument();
            dynVarList.LoadXml("<DynValues/>");

            dynVarSimuList = new XmlDocument();
            dynVarSimuList.LoadXml("<DynValuesSimu/>");

            XmlElement systemData = dynVarList.CreateElement("SB_001");
            systemData.SetAttribute("enabled", "1");
            dynVarList.DocumentElement.AppendChild(systemData);

            // The SB_001 element just appended is looked up again so its two children can be added
            // under it.
            XmlElement _SystemDataEntry = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");

            // SystemTime shows --- until DateTimeInfos writes the device time.
            systemData = dynVarList.CreateElement("SystemTime");
            systemData.SetAttribute("valueStr", "");
            systemData.SetAttribute("valueStrFm", "---");
            systemData.SetAttribute("status", "");
            _SystemDataEntry.AppendChild(systemData);

            systemData = dynVarList.CreateElement("SystemTimeDifference");
            systemData.SetAttribute("valueStr", "0");
            systemData.SetAttribute("valueStrFm", "---");
            systemData.SetAttribute("status", "");
            // This is only an initial placeholder. DateTimeInfos overwrites it with the real count
            // after the first successful read.
            systemData.SetAttribute("timeUploadCount", "123");
            // Format 0 is shown until DateTimeInfos reads or derives the real format.
            systemData.SetAttribute("timeFormat", "0");
            _SystemDataEntry.AppendChild(systemData);

            // Only parameters marked Dynamic whose Enabled property evaluates true against devData
            // get a DynVar and a variable. The order of parList decides the order of both.
            foreach (Parameter parameter in parList.Items)
            {
                if ((bool)parameter.GetPropertyValue("Dynamic", false))
                {
                    bool enabled = (bool)parameter.GetPropertyValue("Enabled", context, devData, dictionary, "", 0, true);
                    if (enabled)
                    {
                        systemData = dynVarList.CreateElement("DynVar");
                        systemData.SetAttribute("name", parameter.Name);
                        systemData.SetAttribute("transaction", parameter.TransactionName);
                        // A unit code of 0 uses the literal Unit property. Any other code is
                        // turned into text through the unit table chosen in the context's type
                        // data and the device type id.
                        int unitCode = (int)parameter.GetPropertyValue("UnitCode", context, devData, null, "", 0, 0);
                        systemData.SetAttribute("unitCode", unitCode.ToString());
                        string unitStr;
                        if (unitCode == 0)
                        {
                            unitStr = (string)parameter.GetPropertyValue("Unit", context, devData, null, "", 0, "");
                        }
                        else
                        {
                            unitStr = DtmMethodsBase.UnitString(unitCode, context.TypeData.UnitTableSelection, 
                                context.DeviceTypeId.ToString());
                        }
                        systemData.SetAttribute("unitStr", unitStr);
                        int formatInfo = (int)parameter.GetPropertyValue("FormatInfo", context, devData, null, "", 0, -1);
                        ProTracFunctions methods = new ProTracFunctions();
                        // A FormatInfo of -1 means it is not configured, so it is derived from the
                        // unit code. Any negative result is written as an empty string, which
                        // GetSpecificData treats as no numeric formatting.
                        if (formatInfo == -1)
                            formatInfo = methods.FormatInfo(unitCode);
                        // For example, a formatInfo of 2 is written as "2", while a derived value
                        // of -1 is written as an empty string.
                        if (formatInfo >= 0)
                            systemData.SetAttribute("formatInfo", formatInfo.ToString());
                        else
                            systemData.SetAttribute("formatInfo", "");

                        //parameter Label
                        ProTracFunctions DTMDynValues = new ProTracFunctions();
                        DtmMethodArgument DTMArgs = new DtmMethodArgument(devData, context, dictionary, 0, parList);
                        // DynValLabel returns an empty string when it has no device-specific
                        // label, which moves on to the next source.
                        string parLabel = DTMDynValues.DynValLabel(DTMArgs, parameter.Name);
                        // Label priority: the device-specific label first, then the dictionary
                        // text for LabelId, then the literal Label property.
                        if (parLabel == "")
                        {
                            string parLabelId = (string)parameter.GetPropertyValue("LabelId", context, devData, this.dictionary, "", 0, "");
                            if (parLabelId != "")
                                parLabel = dictionary.Text(parLabelId);
                            else
                                parLabel = (string)parameter.GetPropertyValue("Label", context, devData, this.dictionary, "", 0, "");
                        }
                        systemData.SetAttribute("label", parLabel);

                        // utcTime is always written as 0 or 1. GetSpecificData reads this
                        // attribute unconditionally for the peak time entries.
                        if ((bool)parameter.GetPropertyValue("UTC-Time", false))
                            systemData.SetAttribute("utcTime", "1");
                        else
                            systemData.SetAttribute("utcTime", "0");

                        // The DynVar and its variable are added together, which keeps dynVarList
                        // and dynVars in the same order and count.
                        dynVarList.DocumentElement.AppendChild(systemData);
                        dynVars.Variables.Add(new InstanceVariable(parameter.Name, parameter.DtmDataType));
                    }
                }
            }

            // The simulation list includes disabled dynamic parameters too. This way the
            // fixed-name lookups in ChangeSimuMwFlag find their nodes regardless of the Enabled
            // setting.
            foreach (Parameter parameter in parList.Items)
            {
                if ((bool)parameter.GetPropertyValue("Dynamic", false))
                {
                    // Each entry starts without a simulation attribute. GetSpecificData outputs
                    // simulation 0 and leaves ReleaseActionRequired alone until a readback fills
                    // it.
                    systemData = dynVarSimuList.CreateElement("DynVar");
                    systemData.SetAttribute("name", parameter.Name);
                    systemData.SetAttribute("formatInfo", "0");
                    dynVarSimuList.DocumentElement.AppendChild(systemData);
                }
            }
        }


        /// <summary>
        /// Writes a new device date, time and time format in one download. The first call builds
        /// and sends, later calls poll, and it returns true once the poll completes.
        /// </summary>
        private bool SetTime()
        {
            if (!StateInitialized)
            {
                // The target device time is the PC time shifted by the requested difference in
                // seconds. Each component is written as a separate list index (4,0 to 4,5), and
                // the format goes to index 3. DateTimeInfos reads the same layout back from 0,0 to
                // 0,5.
                DateTime newDateTime = DateTime.Now.AddSeconds(newTimeDifference);
                comm = NextCommPacket(comm, NetCommWrapper.Command.download);
                comm.AddParameter(1, 68, true, CommJob.IndexBytes("4,0"));
                // Each component is sent as decimal text. With a difference of 3600, a PC time of
                // 10:15:00 is written as 11:15:00.
                comm.SetData(1, newDateTime.Year.ToString());
                comm.AddParameter(2, 68, true, CommJob.IndexBytes("4,1"));
                comm.SetData(2, newDateTime.Month.ToString());
                comm.AddParameter(3, 68, true, CommJob.IndexBytes("4,2"));
                comm.SetData(3, newDateTime.Day.ToString());
                comm.AddParameter(4, 68, true, CommJob.IndexBytes("4,3"));
                comm.SetData(4, newDateTime.Hour.ToString());
                comm.AddParameter(5, 68, true, CommJob.IndexBytes("4,4"));
                comm.SetData(5, newDateTime.Minute.ToString());
                comm.AddParameter(6, 68, true, CommJob.IndexBytes("4,5"));
                comm.SetData(6, newDateTime.Second.ToString());
                comm.AddParameter(7, 34, true, CommJob.IndexBytes("3"));
                comm.SetData(7, newTimeFormat.ToString());
                // The new format is reported to the host as an edit of TimeFormat. Later cycles
                // without an upload read timeFormat back from devData's TimeFormat.
                if (OnEditVariable != null) OnEditVariable.Invoke(this, "TimeFormat", newTimeFormat.ToString(), false);
                // Later calls poll this packet until it completes.
                StateInitialized = true;
            }
            else
            {
                if (comm.PollAsync())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Starts the device-side time action with a single-value download and returns true once
        /// the poll completes.
        /// </summary>
        private bool SetTimeAction()
        {
            if (!StateInitialized)
            {
                comm = NextCommPacket(comm, NetCommWrapper.Command.download);
                // Writing 1 here starts the device-side time action. WaitingTimeAction then polls
                // the same index until the device resets it to 0.
                comm.AddParameter(1, 20, true, CommJob.IndexBytes("14"));
                comm.SetData(1, 1);
                StateInitialized = true;
            }
            else
            {
                if (comm.PollAsync())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the action index again and again until it reports 0, then marks the clock for a
        /// fresh upload.
        /// </summary>
        private bool WaitingTimeAction()
        {
            // Returns at once when no SetTime request is pending.
            if (!setTimeRequest)
                return true;
            if (!StateInitialized)
            {
                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                comm.AddParameter(1, 20, true, CommJob.IndexBytes("14"));
                StateInitialized = true;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        // A value of 0 means the device has finished applying the time. Any other
                        // value clears StateInitialized, so the next doJob call sends a fresh
                        // upload and the wait repeats with no retry limit. A comm error keeps
                        // returning false and re-polls the same finished packet.
                        if (comm.GetDataInt(1) == 0)
                        {
                            // The forced upload makes DateTimeInfos read the newly written clock,
                            // so the stored offset reflects the write.
                            newTimeUploadRequired = true;
                            setTimeRequest = false;
                            return true;
                        }
                        else
                            StateInitialized = false;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
                return false;
        }

        /// <summary>
        /// Sets SystemTime and SystemTimeDifference in SB_001, from an upload or from the stored
        /// offset, and returns true on success.
        /// </summary>
        private bool DateTimeInfos()
        {
            if (!StateInitialized)
            {
                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                // When no upload is needed the packet carries no parameters. It is still polled so
                // that the state machine advances through the same path.
                if (newTimeUploadRequired)
                {
                    comm.AddParameter(1, 68, true, CommJob.IndexBytes("0,0"));
                    comm.AddParameter(2, 68, true, CommJob.IndexBytes("0,1"));
                    comm.AddParameter(3, 68, true, CommJob.IndexBytes("0,2"));
                    comm.AddParameter(4, 68, true, CommJob.IndexBytes("0,3"));
                    comm.AddParameter(5, 68, true, CommJob.IndexBytes("0,4"));
                    comm.AddParameter(6, 68, true, CommJob.IndexBytes("0,5"));
                    comm.AddParameter(7, 34, true, CommJob.IndexBytes("3"));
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
                        // SystemTime receives the device time both as an OADate number and as
                        // text.
                        XmlElement _dateTimeInfos = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SystemTime");
                        DateTime newActualDateTime;
                        if (newTimeUploadRequired)
                        {
                            try
                            {
                                newActualDateTime = new DateTime(comm.GetDataInt(1), comm.GetDataInt(2),
                                    comm.GetDataInt(3), comm.GetDataInt(4), comm.GetDataInt(5), comm.GetDataInt(6));
                            }
                            catch
                            {
                                // When the device returns an invalid date, for example month 0,
                                // the DateTime constructor throws. The fixed fallback date then
                                // produces a large negative difference instead of aborting the
                                // job.
                                newActualDateTime = new DateTime(2000, 1, 1, 0, 0, 0);
                            }
                            // Offset in seconds of the device clock from the PC clock: OADate
                            // values are in days, so multiplying by 24 * 3600 turns them into
                            // seconds. If the device clock is 90 s ahead, 90 / 86400 days * 86400
                            // gives 90. A negative value means the device clock is behind.
                            actualTimeDifference = (newActualDateTime.ToOADate() - DateTime.Now.ToOADate()) * 24 * 3600;
                            timeUploadCount++;
                            actualTimeLoaded = true;
                        }
                        else
                        {
                            // Once the clock has been read, later cycles do not upload it again.
                            // The device time is derived from the PC clock plus the stored offset,
                            // so only one upload is made per SetTime or data change.
                            newActualDateTime = DateTime.Now.AddSeconds(actualTimeDifference);
                        }

                        // valueStr is the OADate number in the current culture's text form. Noon
                        // of any day gives a value ending in .5.
                        _dateTimeInfos.Attributes.GetNamedItem("valueStr").Value = newActualDateTime.ToOADate().ToString();
                        _dateTimeInfos.Attributes.GetNamedItem("valueStrFm").Value = newActualDateTime.ToString();

                        _dateTimeInfos = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SystemTimeDifference");
                        // The format string 0 rounds to whole seconds, so an offset of 89.6 is
                        // shown as 90.
                        _dateTimeInfos.Attributes.GetNamedItem("valueStr").Value = actualTimeDifference.ToString("0");
                        _dateTimeInfos.Attributes.GetNamedItem("valueStrFm").Value = actualTimeDifference.ToString("0");
                        _dateTimeInfos.Attributes.GetNamedItem("timeUploadCount").Value = timeUploadCount.ToString("0");
                        // Slot 7 holds the uploaded format only when the packet carried
                        // parameters. Otherwise the value stored in devData's TimeFormat is shown.
                        if (newTimeUploadRequired)
                            _dateTimeInfos.Attributes.GetNamedItem("timeFormat").Value = comm.GetDataInt(7).ToString();
                        else
                            _dateTimeInfos.Attributes.GetNamedItem("timeFormat").Value = devData.GetVariable("TimeFormat").ValueStr;

                        newTimeUploadRequired = false;
                        return true;
                    }
                    else
                    {
                        // The failure ends the job through SetErrorStat, and doJob keeps the done
                        // state it set.
                        this.SetErrorStat();
                        return false;
                    }
                }
                else
                return false;
            }
            return false;
        }

        /// <summary>
        /// ChangeSimuMwFlag
        /// </summary>
        /// <returns></returns>
        private bool ChangeSimuMwFlag()
        {
            // Reads the device's simulation flags into dynVarSimuList. The first call builds an
            // upload whose slots depend on SwitchingStateValueUsed and the PowerSupply bus type;
            // later calls poll and map each slot back to a named DynVar.
            ProTracFunctions mtds = new ProTracFunctions();
            DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
            if (!StateInitialized)
            {
                // PowerSupply and SubDeviceType have to exist in devData. Their values pick the
                // bus-specific slots.
                ZalvarenSubDeviceId.BusTypes powerSuppliy = (ZalvarenSubDeviceId.BusTypes)devData.GetVariable("PowerSupply").ValueInt;
                ZalvarenSubDeviceId stDevType = new ZalvarenSubDeviceId(devData.Variables["SubDeviceType"].ValueStr);
                ZalvarenSubDeviceId.MeasuringTypes measType = stDevType.MeasType;

                int parIdx = 0;
                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                // The order of these reads must match the order in which results are read back
                // below: CountRate, ProcessValue, AnalogIn, DigitalIn, RelayOut, then the optional
                // SwitchingState, then the bus-specific entries.
                comm.AddParameter(parIdx, 180, true, CommJob.IndexBytes("38,32"));
                parIdx++;
                comm.AddParameter(parIdx, 180, true, CommJob.IndexBytes("79,32"));
                parIdx++;
                comm.AddParameter(parIdx, 180, true, CommJob.IndexBytes("34,32"));
                parIdx++;
                comm.AddParameter(parIdx, 180, true, CommJob.IndexBytes("35,32"));
                parIdx++;
                comm.AddParameter(parIdx, 180, true, CommJob.IndexBytes("32,32"));
                // SwitchingStateValueUsed is called again during the readback. Both calls see the
                // same devData, which changes only in notStarted, so the slots line up.
                if (mtds.SwitchingStateValueUsed(args))
                {
                    parIdx++;
                    comm.AddParameter(parIdx, 180, true, CommJob.IndexBytes("98,32"));
                }
                // An ff supply adds nothing, so its readback ends after the common entries. A pb
                // supply adds three structure slots.
                switch (powerSuppliy)
                {
                    case ZalvarenSubDeviceId.BusTypes.hart4L:
                    case ZalvarenSubDeviceId.BusTypes.hart2L1:
                    case ZalvarenSubDeviceId.BusTypes.hart2L2:
                        parIdx++;
                        comm.AddParameter(parIdx, 180, true, CommJob.IndexBytes("31,32"));
                        break;
                    case ZalvarenSubDeviceId.BusTypes.pb:
                        parIdx++;
                        comm.AddParameter(parIdx, 113, true, CommJob.IndexBytes("1")); // PA-Ausgang: Ausgangsst‰rke
                        parIdx++;
                        comm.AddParameter(parIdx, 113, true, CommJob.IndexBytes("2")); // PA-Ausgang: Ausgangsst‰rke
                        parIdx++;
                        comm.AddParameter(parIdx, 113, true, CommJob.IndexBytes("3")); // PA-Ausgang: Ausgangsst‰rke
                        break;

                    case ZalvarenSubDeviceId.BusTypes.ff:
                        break;
                }
                StateInitialized = true;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    
                    if (commStatus <= 1)
                    {
                        XmlElement _simuList = null;

                        // Bus type and the switching check are taken again from the unchanged
                        // devData, so the readback follows the same branch as the send.
                        ZalvarenSubDeviceId.BusTypes powerSuppliy = (ZalvarenSubDeviceId.BusTypes)devData.GetVariable("PowerSupply").ValueInt;
                        ZalvarenSubDeviceId stDevType = new ZalvarenSubDeviceId(devData.Variables["SubDeviceType"].ValueStr);
                        ZalvarenSubDeviceId.MeasuringTypes measType = stDevType.MeasType;

                        int parIdx = 0;
                        // Each fixed name has to be a dynamic parameter in parList, because
                        // updateList creates simulation entries only for those.
                        _simuList = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"CountRate\"]");
                        _simuList.SetAttribute("simulation", comm.GetDataString(parIdx));
                        parIdx++;
                        _simuList = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"ProcessValue\"]");
                        _simuList.SetAttribute("simulation", comm.GetDataString(parIdx));
                        parIdx++;
                        _simuList = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"AnalogIn\"]");
                        _simuList.SetAttribute("simulation", comm.GetDataString(parIdx));
                        parIdx++;
                        _simuList = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"DigitalIn\"]");
                        _simuList.SetAttribute("simulation", comm.GetDataString(parIdx));
                        // DigitalIn and DigitalInBool share one device flag, so parIdx is not
                        // advanced between them.
                        _simuList = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"DigitalInBool\"]");
                        _simuList.SetAttribute("simulation", comm.GetDataString(parIdx));
                        parIdx++;
                        _simuList = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"RelayOut\"]");
                        _simuList.SetAttribute("simulation", comm.GetDataString(parIdx));
                        parIdx++;
                        if (mtds.SwitchingStateValueUsed(args))
                        {
                            _simuList = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"SwitchingState\"]");
                            _simuList.SetAttribute("simulation", comm.GetDataString(parIdx));
                            parIdx++;
                        }

                        // For example, with SwitchingState used on a HART supply, the slots are: 0
                        // CountRate, 1 ProcessValue, 2 AnalogIn, 3 DigitalIn and DigitalInBool, 4
                        // RelayOut, 5 SwitchingState, 6 Current.
                        switch (powerSuppliy)
                        {
                            case ZalvarenSubDeviceId.BusTypes.hart4L:
                            case ZalvarenSubDeviceId.BusTypes.hart2L1:
                            case ZalvarenSubDeviceId.BusTypes.hart2L2:
                                _simuList = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"Current\"]");
                                _simuList.SetAttribute("simulation", comm.GetDataString(parIdx));
                                break;

                            case ZalvarenSubDeviceId.BusTypes.pb:
                                _simuList = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"PaFb1ChannelVal\"]");
                                // For PROFIBUS outputs the simulation flag is field 2 of the
                                // structure. CommSimulation writes the same layout: type, value,
                                // flag.
                                _simuList.SetAttribute("simulation", comm.GetStructDataString(parIdx, 2));
                                parIdx++;
                                _simuList = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"PaFb2ChannelVal\"]");
                                _simuList.SetAttribute("simulation", comm.GetStructDataString(parIdx, 2));
                                parIdx++;
                                _simuList = (XmlElement)dynVarSimuList.SelectSingleNode("DynValuesSimu//DynVar[@name=\"PaFb3ChannelVal\"]");
                                _simuList.SetAttribute("simulation", comm.GetStructDataString(parIdx, 2));
                                break;

                            case ZalvarenSubDeviceId.BusTypes.ff:
                                break;
                        }
                    }
                    else
                    {
                        this.SetErrorStat();
                        return false;
                    }
                    // An error has returned above: SetErrorStat has moved the state to done,
                    // which the caller keeps.
                    return true;
                }
                else
                    return false;
            }
            return false;
        }

        /// <summary>
        /// getUploadItemList
        /// </summary>
        /// <returns></returns>
        private ArrayList getUploadItemList()
        {
            // Builds one item per dynVars variable whose parameter and VVO transaction are found,
            // in dynVars order. Variables without a parameter, without a transaction, or with
            // another transaction type are skipped.
            int i = 0;
            ArrayList res = new ArrayList();
            foreach (InstanceVariable var in dynVars.Variables)
            {
                Parameter par = parList.Items.GetItemByName(var.ID);
                if (par != null)
                {
                    Transaction trans = transactionsList.Items.GetItemByName(par.TransactionName);
                    if (trans != null)
                    {
                        if (trans is VvoTransaction)
                        {
                            VvoTransaction trns = trans as VvoTransaction;
                            // Index parts that refer to other parameters are resolved from the
                            // current devData. Enum index parts are always sent as 0.
                            int[] vvoIndex = new int[trns.IndexList.Length];
                            for (int j = 0; j < vvoIndex.Length; j++)
                            {
                                VvoIndex idx = trns.IndexList[j];
                                if (idx is VvoIndexRef)
                                    vvoIndex[j] = (idx as VvoIndexRef).GetData(null, devData);
                                else if (idx is VvoIndexEnum)
                                    vvoIndex[j] = 0;
                                else
                                    vvoIndex[j] = (idx as VvoIndexConst).IndexValue;
                            }
                            // CommIndex counts only the items that are added, so slots stay
                            // contiguous even when parameters are skipped.
                            res.Add(new upDownloadItem(i, trans, vvoIndex));
                            // For example, with three variables where the second has no VVO
                            // transaction, i is still 1 when the third is reached, so that item
                            // gets CommIndex 1.
                            i++;
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// switchOffSimu
        /// </summary>
        private void switchOffSimu()
        {
            // Builds a Simulation document with a disabled entry of value 0 for each DynVar in
            // dynVarList. CommSimulation and ChangeSimuVal then apply it from newSimulationXml.
            XmlElement _simulationList;

            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml("<Simulation />");
            foreach (XmlNode dynVarsXmlElement in dynVarList.SelectNodes("DynValues/DynVar")) 
            {
                _simulationList = xmlDocument.CreateElement("Simu");
                _simulationList.SetAttribute("enabled", "0");
                _simulationList.SetAttribute("name", dynVarsXmlElement.Attributes.GetNamedItem("name").Value);
                _simulationList.SetAttribute("value", "0");
                xmlDocument.DocumentElement.AppendChild(_simulationList);
            }

            // The previous newSimulationXml is replaced, so a host Simulation request that has not
            // yet been applied is dropped.
            newSimulationXml = xmlDocument.OuterXml.ToString();

        }
        /// <summary>
        /// CommSimulation
        /// </summary>
        /// <returns></returns>
        private bool CommSimulation()
        {
            // Writes the enabled flag of each Simulation entry to its flag index in one download.
            // The first call builds and sends; later calls poll and return true when the status is
            // 0 or 1.
            if (!StateInitialized)
            {
                ZalvarenSubDeviceId.BusTypes powerSuppliy = (ZalvarenSubDeviceId.BusTypes)devData.GetVariable("PowerSupply").ValueInt;
                ZalvarenSubDeviceId stDevType = new ZalvarenSubDeviceId(devData.Variables["SubDeviceType"].ValueStr);
                ZalvarenSubDeviceId.MeasuringTypes measType = stDevType.MeasType;

                XmlDocument _simulationList = new XmlDocument();
                _simulationList.LoadXml(newSimulationXml);
                int parIdx = 0;
                bool relaisSimulation = false;
                // A download packet is built even when the Simulation XML has no entries.
                comm = NextCommPacket(comm, NetCommWrapper.Command.download);
                // Slots follow the order of entries in the Simulation XML, so two entries get
                // slots 0 and 1 whatever their names. A name that neither switch matches adds no
                // slot.
                foreach (XmlElement dynVarsXmlElement in _simulationList.SelectNodes("Simulation/*"))
                {
                    string enabled = dynVarsXmlElement.GetAttribute("enabled");
                    string value = dynVarsXmlElement.GetAttribute("value");
                    // If any entry is enabled, the job will need to switch simulation off again
                    // when it is released.
                    if (enabled == "1")
                        relaisSimulation = true;
                    // These are the same indexes ChangeSimuMwFlag reads back, so the next readback
                    // reports the flags written here.
                    switch (dynVarsXmlElement.GetAttribute("name"))
                    {
                        case "CountRate":
                            comm.AddParameter(parIdx, 180, true, CommJob.IndexBytes("38,32"));
                            comm.SetData(parIdx, enabled);
                            parIdx++;
                            break;

                        case "ProcessValue":
                            comm.AddParameter(parIdx, 180, true, CommJob.IndexBytes("79,32"));
                            comm.SetData(parIdx, enabled);
                            parIdx++;
                            break;

                        case "AnalogIn":
                            comm.AddParameter(parIdx, 180, true, CommJob.IndexBytes("34,32"));
                            comm.SetData(parIdx, enabled);
                            parIdx++;
                            break;

                        case "DigitalIn":
                            comm.AddParameter(parIdx, 180, true, CommJob.IndexBytes("35,32"));
                            comm.SetData(parIdx, enabled);
                            parIdx++;
                            break;

                        case "RelayOut":
                            ProTracFunctions mtds = new ProTracFunctions();
                            DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
                            comm.AddParameter(parIdx, 180, true, CommJob.IndexBytes("32,32"));
                            comm.SetData(parIdx, enabled);
                            parIdx++;
                            break;

                        case "SwitchingState":
                            comm.AddParameter(parIdx, 180, true, CommJob.IndexBytes("98,32"));
                            comm.SetData(parIdx, enabled);
                            parIdx++;
                            break;
                    }

                    // The bus switch runs for every entry, so a bus-specific name is written only
                    // when PowerSupply selects that bus. For example, Current on a pb supply is
                    // skipped.
                    switch (powerSuppliy)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                            switch (dynVarsXmlElement.GetAttribute("name"))
                            {
                                case "Current":
                                    comm.AddParameter(parIdx, 180, true, CommJob.IndexBytes("31,32"));
                                    comm.SetData(parIdx, enabled);
                                    parIdx++;
                                    break;
                            }
                            break;

                        case ZalvarenSubDeviceId.BusTypes.pb:
                            // boolType goes into structure field 0, ahead of the value and the
                            // enabled flag.
                            string boolType = "72";
                            switch (dynVarsXmlElement.GetAttribute("name"))
                            {
                                case "PaFb1ChannelVal":
                                    comm.AddParameter(parIdx, 113, true, CommJob.IndexBytes("1")); // PA-Ausgang: Ausgangsst‰rke
                                    comm.SetStructData(parIdx, 0, boolType);
                                    comm.SetStructData(parIdx, 1, value);
                                    comm.SetStructData(parIdx, 2, enabled);
                                    parIdx++;
                                    break;

                                case "PaFb2ChannelVal":
                                    comm.AddParameter(parIdx, 113, true, CommJob.IndexBytes("2")); // PA-Ausgang: Ausgangsst‰rke
                                    comm.SetStructData(parIdx, 0, boolType);
                                    comm.SetStructData(parIdx, 1, value);
                                    comm.SetStructData(parIdx, 2, enabled);
                                    parIdx++;
                                    break;

                                case "PaFb3ChannelVal":
                                    comm.AddParameter(parIdx, 113, true, CommJob.IndexBytes("3")); // PA-Ausgang: Ausgangsst‰rke
                                    comm.SetStructData(parIdx, 0, boolType);
                                    comm.SetStructData(parIdx, 1, value);
                                    comm.SetStructData(parIdx, 2, enabled);
                                    parIdx++;
                                    break;
                            }
                            break;

                        case ZalvarenSubDeviceId.BusTypes.ff:
                            break;
                    }
                }
                // The releaseActionRequired field follows whether any entry was enabled.
                // switchOffSimu's all-disabled XML makes it false.
                releaseActionRequired = relaisSimulation;
                StateInitialized = true;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus > 1)
                    {
                        this.SetErrorStat();
                        return false;
                    }
                    return true;
                }
                else
                    return false;
            }
            return false;
        }

        /// <summary>
        /// ChangeSimuVal
        /// </summary>
        /// <returns></returns>
        private bool ChangeSimuVal()
        {
            // Writes the simulated values of the enabled Simulation entries, after CommSimulation
            // has set the flags. Disabled entries are skipped.
            if (!StateInitialized)
            {
                ZalvarenSubDeviceId.BusTypes powerSuppliy = (ZalvarenSubDeviceId.BusTypes)devData.GetVariable("PowerSupply").ValueInt;
                ZalvarenSubDeviceId stDevType = new ZalvarenSubDeviceId(devData.Variables["SubDeviceType"].ValueStr);
                ZalvarenSubDeviceId.MeasuringTypes measType = stDevType.MeasType;
                ProTracFunctions mtds = new ProTracFunctions();
                DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
                XmlDocument _simulationList = new XmlDocument();
                _simulationList.LoadXml(newSimulationXml);
                // i counts the values written and also serves as the slot key.
                int i = 0;
                foreach (XmlElement dynVarsXmlElement in _simulationList.SelectNodes("Simulation/*"))
                {
                    // When no entry is enabled, no new packet is built, and the poll below runs on
                    // the packet CommSimulation already completed.
                    if (dynVarsXmlElement.GetAttribute("enabled") == "1")
                    {
                        // The first enabled entry creates the packet and each enabled entry adds
                        // its value under its own key i, so all of them are written together.
                        if (i == 0) comm = NextCommPacket(comm, NetCommWrapper.Command.download);
                        string enabled = dynVarsXmlElement.GetAttribute("enabled");
                        string value = dynVarsXmlElement.GetAttribute("value");
                        switch (dynVarsXmlElement.GetAttribute("name"))
                        {
                            case "CountRate":
                                comm.AddParameter(i, 27, true, CommJob.IndexBytes("0,240,1,2")); // ProcessVal
                                comm.SetData(i, value);
                                i++;
                                break;

                            case "ProcessValue":
                                // The process value is written with the unit code currently stored
                                // in PvUnit inside the index.
                                comm.AddParameter(i, 27, true, CommJob.IndexBytes("16," + devData.Variables["PvUnit"].ValueStr + ",1,2")); // ProcessVal
                                comm.SetData(i, value);
                                i++;
                                break;

                            case "AnalogIn":
                                comm.AddParameter(i, 27, true, CommJob.IndexBytes("0,39,2,1")); // Analog Output PA
                                comm.SetData(i, value);
                                i++;
                                break;
                                
                            case "DigitalIn":
                                // The input type decides whether the value goes to the switching
                                // input index or to the other input index.
                                if (mtds.IsDigitalInputSwitchingUsed(args))
                                {
                                    comm.AddParameter(i, 180, true, CommJob.IndexBytes("40,32")); // PA-Eingang
                                }
                                else
                                {
                                    comm.AddParameter(i, 178, true, CommJob.IndexBytes("22,16")); // FF-Eingang
                                }
                                comm.SetData(i, value);
                                i++;
                                break;

                            case "RelayOut":
                                comm.AddParameter(i, 180, true, CommJob.IndexBytes("41,32")); // PA-Eingang
                                comm.SetData(i, value);
                                i++;
                                break;

                            case "SwitchingState":
                                comm.AddParameter(i, 180, true, CommJob.IndexBytes("99,32")); // Switching State
                                comm.SetData(i, value);
                                i++;
                                break;
                        }

                        switch (powerSuppliy)
                        {
                            case ZalvarenSubDeviceId.BusTypes.hart4L:
                            case ZalvarenSubDeviceId.BusTypes.hart2L1:
                            case ZalvarenSubDeviceId.BusTypes.hart2L2:
                                switch (dynVarsXmlElement.GetAttribute("name"))
                                {
                                    case "Current":
                                        comm.AddParameter(i, 27, true, CommJob.IndexBytes("0,39,2,3")); // PA-Eingang
                                        comm.SetData(i, value);
                                        i++;
                                        break;
                                }
                                break;

                            case ZalvarenSubDeviceId.BusTypes.pb:
                                string boolType = "72";
                                switch (dynVarsXmlElement.GetAttribute("name"))
                                {
                                    case "PaFb1ChannelVal":
                                        comm.AddParameter(i, 113, true, CommJob.IndexBytes("1")); // PA-Ausgang: Ausgangsst‰rke
                                        comm.SetStructData(i, 0, boolType);
                                        comm.SetStructData(i, 1, value);
                                        comm.SetStructData(i, 2, enabled);
                                        i++;
                                        break;

                                    case "PaFb2ChannelVal":
                                        comm.AddParameter(i, 113, true, CommJob.IndexBytes("2")); // PA-Ausgang: Ausgangsst‰rke
                                        comm.SetStructData(i, 0, boolType);
                                        comm.SetStructData(i, 1, value);
                                        comm.SetStructData(i, 2, enabled);
                                        i++;
                                        break;

                                    case "PaFb3ChannelVal":
                                        comm.AddParameter(i, 113, true, CommJob.IndexBytes("3")); // PA-Ausgang: Ausgangsst‰rke
                                        comm.SetStructData(i, 0, boolType);
                                        comm.SetStructData(i, 1, value);
                                        comm.SetStructData(i, 2, enabled);
                                        i++;
                                        break;
                                }
                                break;

                            case ZalvarenSubDeviceId.BusTypes.ff:
                                break;
                        }
                    }
                }
                // Later calls poll the packet and return true when the status is 0 or 1.
                StateInitialized = true;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus > 1)
                    {
                        this.SetErrorStat();
                        return false;
                    }
                    return true;
                }
                else
                    return false;
            }
            return false;
        }

        private void checkNewParameter()
        {
            // Returns at once when nothing is queued.
            if (newJobParameterXml.Count == 0)
                return;

            ArrayList newJobParameter = new ArrayList();

            // SetJobParameter adds entries without taking this lock, so a parameter added during
            // the copy could be cleared without being processed.
            lock (this)
            {
                // Processing a snapshot keeps the XML parsing outside the lock.
                newJobParameter = (ArrayList)newJobParameterXml.Clone();
                newJobParameterXml.Clear();
            }

            // Entries are applied in arrival order. With two SetTime entries, the later difference
            // and format win.
            for (int i = 0; i < newJobParameter.Count; i++)
            {
                XmlDocument newParameter = new XmlDocument();
                // A malformed string makes LoadXml throw, and the exception propagates out of
                // doJob.
                newParameter.LoadXml((string)newJobParameter[i]);
                if (newParameter.DocumentElement != null)
                {
                    // Any root element other than SetTime or Simulation is ignored.
                    if (newParameter.DocumentElement.Name == "SetTime")
                    {
                        setTimeRequest = true;
                        // The difference is in seconds and is applied by SetTime to the PC clock.
                        newTimeDifference = DtmMethodsBase.DoubleParse(newParameter.DocumentElement.GetAttribute("difference"));
                        newTimeFormat = DtmMethodsBase.IntParse(newParameter.DocumentElement.GetAttribute("format"));
                    }
                    if (newParameter.DocumentElement.Name == "Simulation")
                    {
                        // The XML text was already stored by SetJobParameter. This flag only
                        // routes the next steps through CommSimulation and ChangeSimuVal.
                        simulationChanged = true;
                    }
                }
            }
        }

        #region "Formatinfo / FmtBar_to_ListIdx"

        /// <summary>
        /// FmtBar_to_ListIdx
        /// EDD-Formattierung auf Index-Nummer am BinValue umsetzen
        /// F¸r alle Fkt.-Bl√∂cke mit Interface?!
        /// Nummer Indikator max. 999999 (f¸r 6stellig):
        /// EDD-Index  SIAD-List-Index
        /// 0.00       0
        /// 0.0        1
        /// ...        ...
        /// 0.000000   9
        /// </summary>
        /// <param name="mehX"></param>
        /// <param name="dzpBar"></param>
        /// <returns></returns>
        public string FmtBar_to_ListIdx(int mehX, int dzpBar)
        {
            ProTracFunctions methods = new ProTracFunctions();
            // If FormatInfo returns 0 or a negative number, the loop does not run and the result
            // is "0." alone.
            int formatInfo = methods.FormatInfo(mehX);

            // formatInfo gives the number of decimals, so for example 3 produces "0.000". The
            // dzpBar argument is not used.
            string result = "0.";
            for (int i = 0; i < formatInfo; i++)
            {
                result += "0";
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Ends the job as failed without setting lastError. The caller sees only commStatus.
        /// </summary>
        private void SetErrorStat()
        {
            // StateInitialized is cleared so that a restarted cycle's first multi-call step sends
            // instead of polling.
            state = States.done;
            Success = false;
            jobDone = true;
            StateInitialized = false;
        }

        /// <summary>
        /// For example, a device clock 90 seconds behind the PC stores an actualTimeDifference of
        /// -90, and this method returns "90".
        /// </summary>
        public string GetActualTimeDifference()
        {
            if (actualTimeLoaded)
            {
                actualTimeLoaded = false;
                // The sign is inverted, so the caller receives the PC minus device offset. The
                // flag is cleared so that each upload is reported only once; any later call
                // returns an empty string until the next upload.
                return (-actualTimeDifference).ToString();
            }
            else
                return "";
        }
    }
}
