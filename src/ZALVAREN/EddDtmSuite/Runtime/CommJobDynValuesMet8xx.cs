/*
 * Runs a cyclic job that reads live values from a device through the comm server and keeps them in
 * an XML document of blocks and variables. GetSpecificData hands that document back to the caller.
 * The job is a state machine: each doJob call handles one state, and each step method works in two
 * phases guarded by StateInitialized, first building a CommPacket request and then polling it
 * until the reply arrives. A cycle rebuilds or refreshes the list and may read or write simulation
 * settings. It then freezes the measured values, reads them through the freeze handle, deletes the
 * freeze, and collects statistics, parameterization state, time, trend, relay and sensor data
 * before reaching done. Parameters queued from another thread through SetJobParameter take effect
 * only at the start of a cycle, and restart turns a finished job into a new cycle.
 */
#region using
using System;
using System.Collections;

using System.Xml;
using System.Diagnostics;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


#endregion

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Job of type dynamicValues whose result is the dynVarList document. Every step method shares
    /// the comm, StateInitialized and commStatus fields, so only one step may be in flight at a
    /// time, and doJob is the only place that moves between steps.
    /// </summary>
    public class CommJobDynValuesMet8xx : CommJob
    {

        #region additional events and delegates

        /// <summary>
        /// Raised from SetTime with the variable names "TimeFormat" and "ChangeCounterSb", so a
        /// listener can bring its own copy of those values in line with what was written. It is
        /// only invoked when a handler is attached.
        /// </summary>
        internal event EditVariableEventDelegate OnEditVariable;
        
        #endregion
        

        #region globals


        /// <summary>
        /// Packet of the step currently in flight. Each step replaces it through NextCommPacket,
        /// passing the previous packet in. The cancel path in doJob and Release free it.
        /// </summary>
        private CommPacket comm;
        /// <summary>
        /// Sub-phase flag inside SetTime: false while the time write is pending, true while the
        /// follow-up ChangeCounterSb upload is pending.
        /// </summary>
        private bool timeSubStateLoadCC;

        /// <summary>
        /// The numeric values do not give the run order. doJob runs notStarted, then setSimulation
        /// or getSimulationState when needed, then mvFreeze, newMvRequest, mvFreezeDelete,
        /// commStatisics, setParamState, setTime (7) before trendInfos (6), then relaisInfos,
        /// sensorStatusInfos and done.
        /// </summary>
        private enum States
        {
            notStarted = 0,
            mvFreeze = 1,
            newMvRequest = 2,
            mvFreezeDelete = 3,
            commStatisics = 4,
            setParamState = 5,
            trendInfos = 6,
            setTime = 7,
            relaisInfos = 8,
            getSimulationState = 9,
            setSimulation = 10,
            sensorStatusInfos = 11,
            done = 12
        }
        private States state;
        /// <summary>
        /// Two-phase flag shared by every step method: false means the next call builds and sends
        /// the request, true means it polls the pending reply. doJob resets it to false on each
        /// state change so the next step starts with its own request.
        /// </summary>
        private bool StateInitialized = false;

        /// <summary>
        /// Status of the last completed reply. The step methods treat 0 as success, while
        /// GetSpecificData still reports the list as valid for 0 or 1 and switches to the error
        /// copy above 1.
        /// </summary>
        private int commStatus;
        /// <summary>
        /// The live value list: a DynValues root with one child per block (for example SB_001,
        /// MST_001, TB_000) and one grandchild per variable carrying valueStr, valueStrFm and
        /// further attributes. It starts empty, so the first notStarted pass always builds it.
        /// </summary>
        private XmlDocument dynVarList;
        /// <summary>
        /// Pending device data from NewDevData, merged into devData at the next notStarted pass
        /// when devDataChanged is set.
        /// </summary>
        private InstanceVariables newDevData;
        private Parameters parList;
        private InstanceVariables devData;
        private DtmContext context;
        /// <summary>
        /// Builder of the list. Because dynVarList starts empty, the first pass always creates this
        /// object before the refresh branch ever calls UpdateDynList on it.
        /// </summary>
        private DynValuesMet8xxList dynValueMetList;
        /// <summary>
        /// Handle returned by MvFreeze as the first reply byte and used as the first index field in
        /// NewMvRequest and MvFreezeDelete. It goes back to 0 once the freeze is deleted.
        /// </summary>
        private int FreezeHandle;
        /// <summary>
        /// Queue of parameter XML strings written by SetJobParameter and drained by
        /// checkNewParameter. Both sides lock on this object.
        /// </summary>
        private ArrayList newJobParameterXml;
        /// <summary>
        /// Set by an AdditionalDiagnosisInfo parameter. CommStatistics only starts a statistics
        /// read while it is true.
        /// </summary>
        private bool loadAddDiagnosisInfo;
        /// <summary>
        /// setTimeRequest, newTimeDifference (seconds added to the local clock) and newTimeFormat
        /// come from a SetTime parameter and are consumed by the SetTime step.
        /// </summary>
        private bool setTimeRequest;
        private double newTimeDifference;
        /// <summary>
        /// When true, TrendInfos reads the device clock and time format from the device. Otherwise
        /// it estimates the device time from actualTimeDifference.
        /// </summary>
        private bool newTimeUploadRequired;
        /// <summary>
        /// Device clock minus local clock in seconds, measured on the last device time read in
        /// TrendInfos.
        /// </summary>
        private double actualTimeDifference;
        /// <summary>
        /// Starts at 123 and goes up by one on each device time read in TrendInfos. It is published
        /// as the timeUploadCount attribute of SystemTimeDifference.
        /// </summary>
        private int timeUploadCount;
        private DateTime metStartTime;
        private string newTimeFormat;
        private string currentTimeFormat;
        /// <summary>
        /// Set when a SimulationRequest parameter arrives, so the next notStarted pass routes to
        /// setSimulation. doJob clears it when it takes that route.
        /// </summary>
        private bool simulationRequest;
        /// <summary>
        /// Reset before each value read and set to 1 by SaveNewMv when a MstSTATUS, or an EB block
        /// STATUS, reads 29. It becomes the root simulation attribute and decides
        /// ReleaseActionRequired.
        /// </summary>
        int onlineSimuInfo;
        /// <summary>
        /// Number of list builds. Each rebuild stamps the incremented value as the root build
        /// attribute.
        /// </summary>
        int buildCnt;
        /// <summary>
        /// True until the first cycle has read the device simulation state through
        /// getSimulationState. Later cycles skip that read.
        /// </summary>
        bool startSimulationState;
        /// <summary>
        /// Statistics reader that lives across several CommStatistics calls while one read is in
        /// progress. It is null between reads.
        /// </summary>
        private EbStatisticsMetV2 ebStat;
        
        #endregion

        #region construction


        /// <summary>
        /// Takes its own InstanceVariables instance and merges the given device data into it, so
        /// later merges from NewDevData go into the instance this job holds. The job starts in
        /// notStarted with an empty list.
        /// </summary>
        public CommJobDynValuesMet8xx(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
          : base(initData, commServer, dictionary)
        {
            jobType = CommJob.JobTypes.dynamicValues;

            state = States.notStarted;

            this.devData = new InstanceVariables(true);
            this.devData.Merge(devData);

            this.parList = parList;
            this.context = context;

            devDataChanged = false;

            dynVarList = new XmlDocument();
            loadAddDiagnosisInfo = false;
            newJobParameterXml = new ArrayList();
            newTimeUploadRequired = true;
            // Starting count for timeUploadCount; see that field.
            timeUploadCount = 123;
            metStartTime = DateTime.Now;
            buildCnt = 0;
            ebStat = null;
            // Default time format published until TrendInfos reads the real one from the device.
            currentTimeFormat = "0";

            startSimulationState = true;
        }

        #endregion

        #region public part (thread interface) : new data, job runner, data feedback


        /// <summary>
        /// Keeps a merged copy of the new data and flags it. The running cycle is not affected: the
        /// copy is merged into devData and the list rebuilt only at the next notStarted pass.
        /// </summary>
        public override void NewDevData(InstanceVariables newDevData)
        {
            this.newDevData = new InstanceVariables(true);
            this.newDevData.Merge(newDevData);
            this.devDataChanged = true;
        }

        /// <summary>
        /// Can be called while the job runs. The string is only queued here and parsed later by
        /// checkNewParameter at the start of a cycle.
        /// </summary>
        public override void SetJobParameter(string jobParameterXml)
        {
            lock (this)
            {
                newJobParameterXml.Add(jobParameterXml);
            }
        }


        /// <summary>
        /// Advances the job by one state per call and sets jobDone when the cycle ends, either in
        /// done or through cancellation or SetErrorStat.
        /// </summary>
        protected override void doJob()
        {
            XmlDocument origXmlDocument = null;

            // A cancel is not honoured while in setSimulation, so a pending simulation write
            // always finishes first. For example, with simulation active, ReleaseActionRequired is
            // true: the first cancelled call clears all simulation flags and moves to
            // setSimulation, setSimu writes them, and the next call, with releaseRequest still
            // set, ends the job as canceled.
            if (releaseRequest == true && state!=States.setSimulation)
            {
                // aktiver Job wird abgebrochen, Rückkehr mit letztem Ergebnis
                // wenn die comm noch nicht freigegeben wurde, sofort freigeben
                // wenn die comm schon beim Server wartet, wird der Callback während des Releasens noch kommen und nichts mehr machen
                if (comm != null)
                {
                    // Releasing and clearing comm here means the next NextCommPacket call starts
                    // from no packet at all.
                    comm.Release();
                    comm = null;
                }
                if(this.ReleaseActionRequired) //simulation should be stopped
                {
                    // Only marks the list entries as not simulated. The device receives the change
                    // when setSimu runs in the setSimulation state entered just below.
                    switchOffSimu();
                    this.ReleaseActionRequired = false;
                    state = States.setSimulation;
                    StateInitialized = false;
                }
                else
                {
                    state = States.done;
                    lastError = "Canceled";
                    Success = false;
                    jobDone = true;
                }
            }
            else
            {
                switch (state)
                {
                    case States.notStarted: // erster Aufruf
                        // Before merging new device data, keep a copy of the current list so its
                        // simulation settings can be carried over, then clear the list to force a
                        // rebuild with the merged data.
                        if (devDataChanged == true)
                        {
                            origXmlDocument = new XmlDocument();
                            // LoadXml rejects an empty string, so an empty list stays an empty
                            // document rather than being loaded.
                            if (dynVarList.OuterXml != "") origXmlDocument.LoadXml(dynVarList.OuterXml);
                            devData.Merge(newDevData);
                            dynVarList = new XmlDocument();
                            devDataChanged = false;
                        }
                        // Queued parameters are applied before routing, so a SimulationRequest
                        // queued before this pass sends it to setSimulation in the same call.
                        checkNewParameter();

                        if (dynVarList.InnerXml == "")    // wenn die Xml-Liste gelöscht wird, soll sie neu aufgebaut werden
                        {
                            dynValueMetList = new DynValuesMet8xxList(context, devData, parList, dictionary);
                            string listedValueStr = dynValueMetList.DynList();

                            {
                                // Neue Variablenliste entsprechend devData einlesen
                                dynVarList.LoadXml(listedValueStr);
                                // Marks each rebuild with a new number: the first build gets
                                // build="1", the next rebuild build="2", and so on.
                                dynVarList.DocumentElement.SetAttribute("build", (++buildCnt).ToString());
                                // die neue Variablenliste anpassen an originalen Variablenbestand
                                // vorerst einmal nur für Simulation duchführen
                                // Simulation soll im Original enthalten sein und soll unter DynValues gleich der neu erstellten aufgebaut sein
                                if(origXmlDocument != null)
                                    foreach (XmlNode node in origXmlDocument.SelectNodes("DynValues/*/*"))
                                    {
                                        // Matches by path DynValues/block/variable. Only entries
                                        // present in both the old and new list keep their
                                        // settings; entries dropped from the new list lose them.
                                        XmlElement element = dynVarList.SelectSingleNode("DynValues/" + node.ParentNode.Name + "/" + node.Name) as XmlElement;
                                        if (element != null)
                                        {
                                            XmlAttribute attr = node.Attributes.GetNamedItem("simulation") as XmlAttribute;
                                            if (attr != null)
                                            {
                                                element.SetAttribute("simulation", attr.Value);
                                            }
                                            attr = node.Attributes.GetNamedItem("simulationValue") as XmlAttribute;
                                            if (attr != null)
                                            {
                                                element.SetAttribute("simulationValue", attr.Value);
                                            }
                                        }
                                    }
                            }
                        }
                        else
                        {
                            // sichtbare DynValues listen entsprechend devData aktualisieren
                            string strInXml = dynValueMetList.UpdateDynList(1, dynVarList);
                            // Refresh branch: the list is kept and only updated from devData, so
                            // values, simulation flags and the build number stay as they are.
                            dynVarList.LoadXml(strInXml);
                        }
                        // A simulation request takes priority. Otherwise the first cycle reads the
                        // device simulation state once, and every later cycle goes straight to the
                        // freeze.
                        if (simulationRequest == true)
                        {
                            state = States.setSimulation;
                            simulationRequest = false;
                        }
                        else
                        {
                            if (startSimulationState)
                            {
                                state = States.getSimulationState;
                                startSimulationState = false;
                            }
                            else
                                state = States.mvFreeze;
                        }
                        StateInitialized = false;
                        break;
                    // Each following case has the same shape: the step returns true only when its
                    // work is finished, which moves to the next state and resets StateInitialized.
                    // A false return keeps the state, unless the step called SetErrorStat, which
                    // has already switched to done.
                    case States.getSimulationState:
                        if (getSimuState())
                        {
                            state = States.mvFreeze;
                            StateInitialized = false;
                        }
                        break;
                    case States.setSimulation:
                        if (setSimu())
                        {
                            state = States.mvFreeze;
                            StateInitialized = false;
                        }
                        break;
                    case States.mvFreeze:
                        if (MvFreeze())
                        {
                            state = States.newMvRequest;
                            StateInitialized = false;
                        }
                        break;
                    case States.newMvRequest:
                        if (NewMvRequest())
                        {
                            // Runs once the freeze has been read, just before the freeze is
                            // deleted.
                            MetScanPrMethods function = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
                            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
                            state = States.mvFreezeDelete;
                            StateInitialized = false;
                        }
                        break;
                    // The freeze is deleted right after reading, before the slower statistics and
                    // trend steps, so the device handle is held only for the value read.
                    case States.mvFreezeDelete:
                        if (MvFreezeDelete())
                        {
                            state = States.commStatisics;
                            StateInitialized = false;
                        }
                        break;
                    case States.commStatisics:
                        if (CommStatistics())
                        {
                            state = States.setParamState;
                            StateInitialized = false;
                        }
                        break;
                    case States.setParamState:
                        if (SetParameterizationState())
                        {
                            state = States.setTime;
                            StateInitialized = false;
                        }
                        break;
                    // setTime comes before trendInfos so a newly written clock, which sets
                    // newTimeUploadRequired, is read back from the device in the same cycle.
                    case States.setTime:
                        if (SetTime())
                        {
                            state = States.trendInfos;
                            StateInitialized = false;
                        }
                        break;
                    case States.trendInfos:
                        if (TrendInfos())
                        {
                            state = States.relaisInfos;
                            StateInitialized = false;
                        }
                        break;
                    case States.relaisInfos:
                        if (RelaisInfos())
                        {
                            state = States.sensorStatusInfos;
                            StateInitialized = false;
                        }
                        break;
                    case States.sensorStatusInfos:
                        if (SensorStatusInfos())
                        {
                            state = States.done;
                            StateInitialized = false;
                        }
                        break;
                        
                    // Normal end of the cycle. restart can later move the job from here back to
                    // notStarted.
                    case States.done:
                        // Ausstieg, wenn alles in Ordnung
                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = true;
                        jobDone = true;
                        break;
                }
            }
        }


        /// <summary>
        /// Returns the list as the job result. A status of 0 or 1 returns the live document. A
        /// higher status returns a copy marked commError="1" in which every variable is blanked and
        /// shown as "---", so the live list keeps its last values for the next cycle.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            CsrDynValues dynValues = new CsrDynValues();
            dynValues.Status = "0";
            if (commStatus <= 1)
            {
                dynValues.XmlData = dynVarList.InnerXml;
                res.SpecificData = dynValues;
            }
            else
            {
                XmlDocument errDoc = new XmlDocument();
                errDoc.LoadXml(dynVarList.InnerXml);
                errDoc.DocumentElement.SetAttribute("commError", "1");
                foreach (XmlNode varNode in errDoc.SelectNodes("DynValues/*/*"))
                {
                    XmlElement chldElement = varNode as XmlElement;
                    if (varNode.Name == "STATUS" || varNode.Name == "MstSTATUS")
                    {
                        // Status variables get the code 140 instead of an empty value, so the
                        // status column still shows a code after a communication error.
                        chldElement.SetAttribute("valueStr", "140");
                    }
                    else
                    {
                        chldElement.SetAttribute("valueStr", "");
                    }
                    chldElement.SetAttribute("valueStrFm", "---");
                }
                // The numeric status becomes both the error code and the result Status, and
                // lastError carries the text.
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), this.lastError);
                dynValues.XmlData = errDoc.InnerXml;
                dynValues.Status = commStatus.ToString();
                res.SpecificData = dynValues;
            }
        }
        #endregion

        #region interne Job-Arbeitsroutinen

        /// <summary>
        /// First step of the value read. It uploads parameter 172 with index 0,0,0,0 and takes the
        /// first reply byte as the freeze handle. The first call only sends and returns false;
        /// later calls poll, and a nonzero status ends the cycle through SetErrorStat.
        /// </summary>
        private bool MvFreeze()
        {
            if (StateInitialized == false)
            {
                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                comm.AddParameter(1, 172, true, IndexBytes("0,0,0,0"));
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
                        byte[] bytesIn = comm.GetDataArray(1);
                        // The handle is a single byte, so FreezeHandle is always in 0..255.
                        FreezeHandle = bytesIn[0];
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
        /// Reads the frozen values through FreezeHandle in one packet of eleven parameters 172, one
        /// per block group, and writes them into the list through SaveNewMv. With FreezeHandle 5,
        /// parameter 1 gets index "5,129,1,0" and parameter 11 gets "5,195,1,2".
        /// </summary>
        private bool NewMvRequest()
        {
            if (StateInitialized == false)
            {
                int offs = 128;
                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                comm.AddParameter(1, 172, true, IndexBytes(FreezeHandle.ToString() + "," + (offs + 1).ToString() + ",1,0"));// status
                comm.AddParameter(2, 172, true, IndexBytes(FreezeHandle.ToString() + "," + (offs + 17).ToString() + ",1,1")); // namur status
                comm.AddParameter(3, 172, true, IndexBytes(FreezeHandle.ToString() + "," + (offs + 3).ToString() + ",1,2")); // filling rate
                comm.AddParameter(4, 172, true, IndexBytes(FreezeHandle.ToString() + "," + (offs + 3).ToString() + ",1,4")); // msg status (namur)
                comm.AddParameter(5, 172, true, IndexBytes(FreezeHandle.ToString() + "," + (offs+13).ToString() + ",1,3")); // alarm out
                comm.AddParameter(6, 172, true, IndexBytes(FreezeHandle.ToString() + "," + (offs+6).ToString() + ",1,5")); // pump out
                // The ids passed to AddParameter are reply ids, not positions. The reply
                // processing below pairs each SaveNewMv call with the same id, so both lists must
                // change together.
                comm.AddParameter(10, 172, true, IndexBytes(FreezeHandle.ToString() + ",4,11,1")); // event out
                comm.AddParameter(7, 172, true, IndexBytes(FreezeHandle.ToString() + ",3,1,2")); // filling rate
                comm.AddParameter(8, 172, true, IndexBytes(FreezeHandle.ToString() + ",13,1,3")); // alarm out
                comm.AddParameter(9, 172, true, IndexBytes(FreezeHandle.ToString() + ",6,1,5")); // pump out
                int effOffs = 193;
                comm.AddParameter(11, 172, true, IndexBytes(FreezeHandle.ToString() + "," + (effOffs + 2).ToString() + ",1,2")); // efficiency out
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
                        // Must be cleared before the SaveNewMv calls, which can only set it to 1.
                        // A cycle without any status 29 therefore reports no simulation.
                        onlineSimuInfo = 0;
                        // SaveNewMv arguments: reply id, block type, variable kind, number of
                        // status bits, and block number offset. For example, id 10 holds event
                        // values for four EB blocks numbered from 11 on, because startNr is 10.
                        SaveNewMv(1, "SB", "STATUS", 1, 0);
                        SaveNewMv(2, "EB", "STATUS", 17, 0);
                        SaveNewMv(3, "FB", "STATUS", 3, 0);
                        SaveNewMv(4, "FB", "MstSTATUS", 3, 0);
                        SaveNewMv(5, "AB", "STATUS", 13, 0);
                        SaveNewMv(6, "PB", "STATUS", 6, 0);
                        SaveNewMv(10, "EB", "MW", 4, 10);
                        SaveNewMv(7, "FB", "MW", 3, 0);
                        SaveNewMv(8, "AB", "MW", 13, 0);
                        SaveNewMv(9, "PB", "MW", 6, 0);
                        SaveNewMv(11, "AV", "MW", 3, 0);

                        UnitList unitlist = new UnitList(2, context.DeviceTypeId);
                        // Runs after all SaveNewMv calls so it sees this cycle's status values. It
                        // blanks the values of blocks whose status says they are not valid.
                        checkMstErrorStatus();
                        DynValuesMet8xxList.SetDeviceStatus(dynVarList, context, dictionary);
                        // Publishes the simulation flag on the root and arms
                        // ReleaseActionRequired, so a later cancel switches simulation off on the
                        // device before the job ends.
                        dynVarList.DocumentElement.SetAttribute("simulation", onlineSimuInfo.ToString());
                        ReleaseActionRequired = (onlineSimuInfo == 1);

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
        /// Blanks the measured values of blocks whose status marks them as not valid. For every
        /// block, a MstSTATUS outside the listed codes clears valueStr and sets valueStrFm to "---"
        /// on all its children except MstSTATUS and STATUS. For example, MstSTATUS 5 on MST_001
        /// blanks MW_phys and its other values while both status entries remain.
        /// </summary>
        private void checkMstErrorStatus()
        {
            foreach (XmlNode node in dynVarList.SelectNodes("DynValues/*/MstSTATUS"))
            {
                if (node != null)
                {
                    int statValue = DtmMethodsBase.IntParse(node.Attributes.GetNamedItem("valueStr").Value);
                    switch (statValue)
                    {
                        case 0:
                        case 29:
                        case 117:
                        case 62:
                        case 110:
                        case 111:
                        case 113:
                        case 115:
                            break;

                        default:
                            foreach (XmlNode chlNode in node.ParentNode.ChildNodes)
                            {
                                if (chlNode.Name != "MstSTATUS" && chlNode.Name != "STATUS")
                                {
                                    XmlAttribute valueAttr;
                                    valueAttr = chlNode.Attributes.GetNamedItem("valueStr") as XmlAttribute;
                                    if (valueAttr != null) valueAttr.Value = "";

                                    valueAttr = chlNode.Attributes.GetNamedItem("valueStrFm") as XmlAttribute;
                                    if (valueAttr != null) valueAttr.Value = "---";
                                }
                            }
                            break;
                    }
                }
            }
            // The same rule for PB blocks, keyed on STATUS with a shorter list of accepted codes.
            foreach (XmlNode node in dynVarList.SelectNodes("DynValues/*/STATUS"))
            {
                if (node.ParentNode.Name.StartsWith("PB"))
                {
                    // Int32.Parse expects a numeric valueStr here and throws a FormatException on
                    // anything else.
                    int statValue = Int32.Parse(node.Attributes.GetNamedItem("valueStr").Value);
                    switch (statValue)
                    {
                        case 0:
                        case 29:
                        case 117:
                            break;

                        default:
                            foreach (XmlNode chlNode in node.ParentNode.ChildNodes)
                            {
                                if (chlNode.Name != "MstSTATUS" && chlNode.Name != "STATUS")
                                {
                                    XmlAttribute valueAttr;
                                    valueAttr = chlNode.Attributes.GetNamedItem("valueStr") as XmlAttribute;
                                    if (valueAttr != null) valueAttr.Value = "";

                                    valueAttr = chlNode.Attributes.GetNamedItem("valueStrFm") as XmlAttribute;
                                    if (valueAttr != null) valueAttr.Value = "---";
                                }
                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Ends the freeze by downloading empty data to parameter 172 with the handle as the first
        /// index field. On success the handle goes back to 0. A failed status ends the cycle
        /// through SetErrorStat.
        /// </summary>
        private bool MvFreezeDelete()
        {
            if (StateInitialized == false)
            {
                byte[] emptyData = new byte[0];
                comm = NextCommPacket(comm, NetCommWrapper.Command.download);
                comm.AddParameter(1, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",0,0,0"));
                comm.SetDataArray(1, emptyData);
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
        /// Optional statistics read spread over several calls. With diagnosis off and no read
        /// running it returns true at once. With diagnosis on, the first call only creates the
        /// reader and returns false. Later calls delegate to the reader until it reports
        /// completion.
        /// </summary>
        bool CommStatistics()
        {
            bool ret = true;
            if (ebStat == null)
            {
                if (this.loadAddDiagnosisInfo == true)  //check for new data to be loaded
                {
                    ebStat = new EbStatisticsMetV2(commServer, context, devData);
                    ret = false;
                }
            }
            else
            {
                ret = ebStat.CommStatistics(dynVarList);
                if (ret)
                {
                    // The reader is dropped whether it succeeded or failed, so each cycle starts a
                    // fresh statistics read. A nonzero reader status ends the cycle through
                    // SetErrorStat.
                    if (ebStat.CommStatus > 0)
                    {
                        SetErrorStat();
                        ret = false;
                    }
                    else
                        ret = true;
                    ebStat = null;
                }
            }
            return ret;
        }
        /// <summary>
        /// Reads the four-byte parameterization state structure of parameter 0xdf. When the SD card
        /// is visible it also reads the plugged state, and when available the memory text. The
        /// bytes are written into fixed SB_001 entries, which the list must contain. The reply is
        /// copied once the poll completes, whatever its status.
        /// </summary>
        bool SetParameterizationState()
        {
            DtmMethodArgument argMethod = new DtmMethodArgument(devData, context, dictionary, 0, parList);
            MetV2Functions function = new MetV2Functions();
            if (StateInitialized == false)
            {
                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                comm.AddParameterG3(1, 0xdf);
                // The element names and types define the structure layout. The same array is built
                // again in the poll phase because GetDataStructG3 fills the array passed by ref.
                CommPacket.VvoStructElement[] v = new CommPacket.VvoStructElement[] {   new CommPacket.VvoStructElement("ParameterizationState_SIL_Active", "UBYTE"),
                                                                                        new CommPacket.VvoStructElement("ParameterizationState_State", "UBYTE"),
                                                                                        new CommPacket.VvoStructElement("ParameterizationState_ConnectionState", "UBYTE"),
                                                                                        new CommPacket.VvoStructElement("ParameterizationState_BusId", "UBYTE")
                                                                                    };
                comm.SetDataStructG3(1, ref v);
                // SdCardVisible and SdCardAvailable are asked again in the poll phase and must
                // give the same answers as here, or the reply would be read from ids 2 and 3 that
                // were never requested.
                if(function.SdCardVisible(argMethod))
                {
                    comm.AddParameter(2, 0xe1, true, IndexBytes("4,12,1,0"));
                    if (function.SdCardAvailable(argMethod))
                        comm.AddParameter(3, 0x30, true, IndexBytes("92,0,0,0"));
                }
                StateInitialized = true;
            }
            else
            {
                if (comm.PollAsync())
                {
                    CommPacket.VvoStructElement[] v = new CommPacket.VvoStructElement[] {   new CommPacket.VvoStructElement("ParameterizationState_SIL_Active", "UBYTE"),
                                                                                        new CommPacket.VvoStructElement("ParameterizationState_State", "UBYTE"),
                                                                                        new CommPacket.VvoStructElement("ParameterizationState_ConnectionState", "UBYTE"),
                                                                                        new CommPacket.VvoStructElement("ParameterizationState_BusId", "UBYTE")
                                                                                    };
                    comm.GetDataStructG3(1, ref v,false);                    
                    // Each field is published as its decimal byte value, for example 1 becomes
                    // "1", in both valueStr and valueStrFm.
                    string parameterizationState_SIL_Active = v[0].GetDataByte.ToString();
                    string parameterizationState_State = v[1].GetDataByte.ToString();
                    string parameterizationState_ConnectionState = v[2].GetDataByte.ToString();
                    string parameterizationState_BusId = v[3].GetDataByte.ToString();

                    XmlElement element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/ParamStateSilActive");
                    element.SetAttribute("valueStr",     parameterizationState_SIL_Active);
                    element.SetAttribute("valueStrFm",   parameterizationState_SIL_Active);
                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/ParamStateState");
                    element.SetAttribute("valueStr",     parameterizationState_State);
                    element.SetAttribute("valueStrFm",   parameterizationState_State);
                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/ParamStateConnectionState");
                    element.SetAttribute("valueStr",     parameterizationState_ConnectionState);
                    element.SetAttribute("valueStrFm",   parameterizationState_ConnectionState);
                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/ParamStateBusId");
                    element.SetAttribute("valueStr",     parameterizationState_BusId);
                    element.SetAttribute("valueStrFm",   parameterizationState_BusId);
                    if (function.SdCardVisible(argMethod))
                    {
                        element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SdCardPlugged");
                        element.SetAttribute("valueStr", comm.GetDataInt(2).ToString());
                        element.SetAttribute("valueStrFm", comm.GetDataInt(2).ToString());
                        if (function.SdCardAvailable(argMethod))
                        {
                            element = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SdCardMemory");
                            element.SetAttribute("valueStr", comm.GetDataString(3));
                            element.SetAttribute("valueStrFm", comm.GetDataString(3));
                        }
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Writes the device clock when a SetTime parameter asked for it, then reads back the
        /// change counter. Without a request it returns true at once. The write and the counter
        /// read use two packets in sequence, tracked by timeSubStateLoadCC.
        /// </summary>
        bool SetTime()
        {
            if (setTimeRequest == false)
                return true;

            // For these device types the request is dropped without writing, so it does not repeat
            // in later cycles.
            if (context.DeviceTypeId.StartsWith("162") && !context.DeviceTypeId.EndsWith("860"))   //so far only soin products will allow to write the time
            {
                setTimeRequest = false;
                return true;
            }

            if (StateInitialized == false)
            {
                timeSubStateLoadCC = false;
                // The target time is the local clock plus the requested difference. For example, a
                // difference of -3600 writes the local time one hour earlier.
                DateTime setTime = DateTime.Now.AddSeconds(newTimeDifference);
                comm = NextCommPacket(comm, NetCommWrapper.Command.download);
                comm.AddParameter(1, 68, true, IndexBytes("0,0,1,0"));
                comm.SetData(1, setTime.Year.ToString());
                comm.AddParameter(2, 68, true, IndexBytes("0,1,1,0"));
                comm.SetData(2, setTime.Month.ToString());
                comm.AddParameter(3, 68, true, IndexBytes("0,2,1,0"));
                comm.SetData(3, setTime.Day.ToString());
                comm.AddParameter(4, 68, true, IndexBytes("0,3,1,0"));
                comm.SetData(4, setTime.Hour.ToString());
                comm.AddParameter(5, 68, true, IndexBytes("0,4,1,0"));
                comm.SetData(5, setTime.Minute.ToString());
                comm.AddParameter(6, 68, true, IndexBytes("0,5,1,0"));
                comm.SetData(6, setTime.Second.ToString());

                comm.AddParameter(7, 34, true, IndexBytes("3"));    //timeFormat
                comm.SetData(7, newTimeFormat);
                // The TimeFormat event is raised as soon as the write is prepared, before the
                // device confirms it.
                if (OnEditVariable != null)
                    OnEditVariable(this, "TimeFormat", newTimeFormat, false);

                StateInitialized = true;
            }
            else
            {
                // Second phase: once the counter upload completes, its value is passed on as
                // ChangeCounterSb and the request is cleared. newTimeUploadRequired makes
                // TrendInfos read the new clock back.
                if (timeSubStateLoadCC)
                {
                    if (comm.PollAsync())
                    {
                        if (OnEditVariable != null)
                            OnEditVariable(this, "ChangeCounterSb", comm.GetDataString(1), false);

                        newTimeUploadRequired = true;
                        setTimeRequest = false;
                        timeSubStateLoadCC = false;
                        return true;
                    }
                }
                else
                    if (comm.PollAsync())
                    {
                        newTimeUploadRequired = true;
                        comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                        comm.AddParameter(1, 8, true, IndexBytes("6,1,0"));    // ChangeCounterSb
                        timeSubStateLoadCC = true;
                    }
            }
            return false;

        }
        /// <summary>
        /// Reads the device clock or estimates it, the on time, and the values of every enabled
        /// trend block in one packet. It then fills SystemTime, SystemTimeDifference, OnTime and
        /// the TB_ entries of the list.
        /// </summary>
        private bool TrendInfos()
        {
            if (StateInitialized == false)
            {
                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                // Clock and time format are only requested when newTimeUploadRequired is set. They
                // use ids 1 to 6 and 8, while id 7 is the on time, requested every cycle.
                if (newTimeUploadRequired)
                {
                    comm.AddParameter(1, 68, true, CommJob.IndexBytes("0,0,1,0"));  // year
                    comm.AddParameter(2, 68, true, CommJob.IndexBytes("0,1,1,0"));  // month
                    comm.AddParameter(3, 68, true, CommJob.IndexBytes("0,2,1,0"));  // day
                    comm.AddParameter(4, 68, true, CommJob.IndexBytes("0,3,1,0"));  // hour
                    comm.AddParameter(5, 68, true, CommJob.IndexBytes("0,4,1,0"));  // minute
                    comm.AddParameter(6, 68, true, CommJob.IndexBytes("0,5,1,0"));  // second
                    comm.AddParameter(8, 34, true, CommJob.IndexBytes("3")); // time format
                }
                comm.AddParameter(7, 69, true, CommJob.IndexBytes("1"));    // on time
                int subInd;
                // Trend values get consecutive ids from 9, stored in each child's idx attribute so
                // the poll phase can find them. Children are matched by their name attribute. A
                // child with a name not in the switch, such as STATUS, still takes an id but has
                // no parameter behind it. For example, TB_000 with TrendAction, TrendCount and
                // STATUS gets ids 9, 10 and 11.
                int idx = 9;    // commPacket idx
                // Blocks are looked up as TB_000 to TB_(MaxTbCount-1). With MaxTbCount 3 that is
                // TB_000, TB_001 and TB_002, and missing blocks are skipped.
                for (int trdNr = 0; trdNr <= devData.GetVariable("MaxTbCount").ValueInt - 1; trdNr++)
                {
                    XmlElement element = (XmlElement)dynVarList.SelectSingleNode("DynValues/TB_" + trdNr.ToString("000"));
                    if (element != null)
                    {
                        subInd = trdNr;
                        if (element.GetAttribute("enabled") == "1")
                        {
                            foreach (XmlElement varNode in element.SelectNodes("*"))
                            {
                                switch (varNode.GetAttribute("name"))
                                {
                                    case "TrendAction":
                                        comm.AddParameter(idx, 135, true, CommJob.IndexBytes(subInd.ToString() + ",0"));
                                        break;
                                    case "TrendCount":
                                        comm.AddParameter(idx, 134, true, CommJob.IndexBytes("1," + subInd.ToString() + ",3"));
                                        break;
                                    case "MW_COUNTMAX":
                                        comm.AddParameter(idx, 134, true, CommJob.IndexBytes("1," + subInd.ToString() + ",2"));
                                        break;
                                    case "MW_START":
                                        comm.AddParameter(idx, 142, true, CommJob.IndexBytes("9," + subInd.ToString() + ",4,51"));
                                        break;
                                    case "MW_END":
                                        comm.AddParameter(idx, 142, true, CommJob.IndexBytes("9," + subInd.ToString() + ",5,51"));
                                        break;
                                    case "STATUS":
                                        break;
                                }
                                varNode.Attributes.GetNamedItem("idx").Value = idx.ToString();
                                idx++;
                            }
                        }

                    }
                }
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
                        int idx = 1;
                        XmlElement SystemTimeValueElement = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SystemTime");
                        DateTime DeviceTime;

                        if (newTimeUploadRequired)
                        {
                            DeviceTime = new DateTime(comm.GetDataInt(1),
                                                        comm.GetDataInt(2),
                                                        comm.GetDataInt(3),
                                                        comm.GetDataInt(4),
                                                        comm.GetDataInt(5),
                                                        comm.GetDataInt(6));
                            // OADate values count days, so multiplying by 24*3600 gives seconds. A
                            // device clock of 10:00:30 read at local 10:00:00 gives 30.
                            actualTimeDifference = (DeviceTime.ToOADate() - DateTime.Now.ToOADate()) * 24 * 3600;
                            currentTimeFormat = comm.GetDataString(8);
                            timeUploadCount++;
                        }
                        else
                        {
                            // Without a fresh read, the device time is estimated from the local
                            // clock and the last measured difference.
                            DeviceTime = DateTime.Now.AddSeconds(actualTimeDifference);
                        }
                        SystemTimeValueElement.Attributes.GetNamedItem("valueStr").Value = DeviceTime.ToOADate().ToString();
                        SystemTimeValueElement.Attributes.GetNamedItem("valueStrFm").Value = DeviceTime.ToString();

                        SystemTimeValueElement = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SystemTimeDifference");
                        SystemTimeValueElement.Attributes.GetNamedItem("valueStr").Value = actualTimeDifference.ToString("0");
                        SystemTimeValueElement.Attributes.GetNamedItem("valueStrFm").Value = actualTimeDifference.ToString("0");
                        SystemTimeValueElement.Attributes.GetNamedItem("timeUploadCount").Value = timeUploadCount.ToString("0");
                        SystemTimeValueElement.Attributes.GetNamedItem("timeFormat").Value = currentTimeFormat;

                        SystemTimeValueElement = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/OnTime");
                        double onTime = comm.GetDataFloat(7);
                        // metStartTime is rebuilt from the reported on time, so onT comes out at
                        // about onTime seconds. For example, onTime 7200 shows as a two-hour span.
                        metStartTime = DateTime.Now.AddSeconds(-onTime);
                        TimeSpan onT = DateTime.Now.Subtract(metStartTime);
                        SystemTimeValueElement.Attributes.GetNamedItem("valueStr").Value = onT.TotalSeconds.ToString();
                        SystemTimeValueElement.Attributes.GetNamedItem("valueStrFm").Value = DocumentationUtil.FormatTimeSpan(onT, dictionary);

                        // Later cycles use the estimate until SetTime or an enabled
                        // AdditionalDiagnosisInfo asks for a new read.
                        newTimeUploadRequired = false;

                        idx = 8;    // commPacket idx
                        for (int trdNr = 0; trdNr <= devData.GetVariable("MaxTbCount").ValueInt - 1; trdNr++)
                        {
                            SystemTimeValueElement = (XmlElement)dynVarList.SelectSingleNode("DynValues/TB_" + trdNr.ToString("000"));
                            int subInd = trdNr;
                            if (SystemTimeValueElement.GetAttribute("enabled") == "1")
                            {
                                // Reads each trend child back through the idx stored when the
                                // request was built. Children without an idx, which were not
                                // requested, show "---". Clearing idx afterwards keeps stale ids
                                // out of the next cycle.
                                foreach (XmlElement varNode in SystemTimeValueElement.SelectNodes("*"))
                                {
                                    //  idx commPacket
                                    if (varNode.GetAttribute("idx") != "")
                                    {
                                        idx = Int32.Parse(varNode.GetAttribute("idx"));
                                        switch (varNode.GetAttribute("name"))
                                        {
                                            case "TrendAction":
                                            case "TrendCount":
                                            case "MW_COUNTMAX":
                                                varNode.Attributes.GetNamedItem("valueStr").Value = comm.GetDataString(idx);    //value is set to String - no CSP necessary
                                                break;
                                            case "MW_START":
                                                string val = comm.GetDataString(idx); //value is set to String - no CSP necessary
                                                // MW_START and MW_END arrive as a whole number of
                                                // seconds relative to the device time, then shifted
                                                // by the devData ActualTimeDifference. For example,
                                                // -600 with a difference of 0 gives ten minutes
                                                // before DeviceTime, stored as an OADate.
                                                TimeSpan tsOff = new TimeSpan(0, 0, 0, Int32.Parse(comm.GetDataString(idx)), 0);
                                                DateTime tOff = DeviceTime + tsOff;
                                                tOff = tOff.AddSeconds(devData.GetVariable("ActualTimeDifference").ValueDbl);
                                                varNode.Attributes.GetNamedItem("valueStr").Value = tOff.ToOADate().ToString();
                                                break;
                                            case "MW_END":
                                                val = comm.GetDataString(idx); //value is set to String - no CSP necessary
                                                tsOff = new TimeSpan(0, 0, 0, Int32.Parse(comm.GetDataString(idx)), 0);
                                                tOff = DeviceTime + tsOff;
                                                tOff = tOff.AddSeconds(devData.GetVariable("ActualTimeDifference").ValueDbl);
                                                varNode.Attributes.GetNamedItem("valueStr").Value = tOff.ToOADate().ToString();
                                                break;

                                        }
                                    }
                                    else
                                    {
                                        varNode.Attributes.GetNamedItem("valueStr").Value = "---";
                                    }
                                    varNode.Attributes.GetNamedItem("idx").Value = "";

                                }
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
        /// Reads relay on times, and switch counts when supported, through parameter 175. It
        /// returns true at once when there are no relays or the on time is not available. A nonzero
        /// reply status leaves the values unchanged and still counts as done.
        /// </summary>
        bool RelaisInfos()
        {
            if (devData.GetVariable("MaxRelaisCount").ValueInt == 0) //no relais for Met8xx
                return true;

            DtmMethodArgument argMethod = new DtmMethodArgument(devData, context, dictionary, 0, parList);
            MetScanPrMethods function = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
            if (!function.RelaisOnTimeAvailable(argMethod))
            {
                return true;
            }
            else
            {
                // Unlike most steps, reply ids here start at 0. The id of each relay entry is kept
                // in its idx attribute for the poll phase.
                int idx = 0;
                if (!StateInitialized)
                {
                    comm = NextCommPacket(comm, NetCommWrapper.Command.upload);

                    foreach (System.Xml.XmlNode node in dynVarList.SelectNodes("DynValues/*/RelaisStatistic"))
                    {   //RelaisStatistic is one of the parameters for Split split relais (=idx:3) - all other rel. keep 0
                        //the last fillsta used for relais detection needs to be identified in order to use the correct datastruct
                        //relID "FB_" + relNr. ToString("000")
                        int relNr = Int32.Parse(node.ParentNode.Name.Substring(node.ParentNode.Name.Length - 3)); //identified reletive number within product variants, linear count from 1-n                        
                        // The relay number is the numeric tail of the block name: FB_002 gives 2
                        // and the index "0,2,3". Switch counts use the same number with the first
                        // index field 3.
                        comm.AddParameter(idx, 175, true, IndexBytes("0," + relNr.ToString() + ",3"));
                        node.Attributes.GetNamedItem("idx").Value = idx.ToString();
                        idx++;
                    }
                    if (function.RelaisSwitchOnAvailable(argMethod))
                    {
                        foreach (System.Xml.XmlNode node in dynVarList.SelectNodes("DynValues/*/RelaisSwitchOn"))
                        {   //RelaisStatistic is one of the parameters for Split split relais (=idx:3) - all other rel. keep 0
                            //the last fillsta used for relais detection needs to be identified in order to use the correct datastruct
                            //relID "FB_" + relNr. ToString("000")
                            int relNr = Int32.Parse(node.ParentNode.Name.Substring(node.ParentNode.Name.Length - 3)); //identified reletive number within product variants, linear count from 1-n                        
                            comm.AddParameter(idx, 175, true, IndexBytes("3," + relNr.ToString() + ",3"));
                            node.Attributes.GetNamedItem("idx").Value = idx.ToString();
                            idx++;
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
                            foreach (System.Xml.XmlNode node in dynVarList.SelectNodes("DynValues/*/RelaisStatistic"))
                            {   //RelaisStatistic is one of the parameters for Split split relais (=idx:3) - all other rel. keep 0
                                //the last fillsta used for relais detection needs to be identified in order to use the correct datastruct
                                //relID "FB_" + relNr. ToString("000")
                                int dataVal;
                                idx = Int32.Parse(node.Attributes.GetNamedItem("idx").Value);
                                dataVal = comm.GetDataInt(idx);
                                node.Attributes.GetNamedItem("valueStr").Value = dataVal.ToString();
                                // The raw value is a number of seconds shown as a time span. For
                                // example, 3725 becomes 1 hour, 2 minutes and 5 seconds before
                                // formatting.
                                TimeSpan relOnTime = new TimeSpan(0, 0, dataVal); 
                                node.Attributes.GetNamedItem("valueStrFm").Value = DocumentationUtil.FormatTimeSpan(relOnTime, dictionary); 
                            }
                            foreach (System.Xml.XmlNode node in dynVarList.SelectNodes("DynValues/*/RelaisSwitchOn"))
                            {
                                int switchCnt;
                                idx = Int32.Parse(node.Attributes.GetNamedItem("idx").Value);
                                switchCnt = comm.GetDataInt(idx);
                                node.Attributes.GetNamedItem("valueStr").Value = switchCnt.ToString();
                                node.Attributes.GetNamedItem("valueStrFm").Value = switchCnt.ToString(); 
                            }
                        }
                        return true;
                    }
                }
                return false;
            }
        }
        
        /// <summary>
        /// Reads a status for each SensorSTATUS entry whose source block is at most 15 and whose
        /// block number is below 3, using parameter 225 with the source block in the index. A
        /// nonzero reply status leaves the values unchanged and still counts as done.
        /// </summary>
        bool SensorStatusInfos()
        {
            if (StateInitialized == false)
            {
                MetScanPrMethods function = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;

                int idx = 0;
                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                foreach (System.Xml.XmlNode node in dynVarList.SelectNodes("DynValues/*/SensorSTATUS"))
                {
                    //DeviceStatus is available to be read for FB_000 and FB_001 these "virtual" sensors
                    //are connected to possible physical sensor types S1 (15) and S2 (16) + sensor tag information
                    int fbnr = Int32.Parse(node.ParentNode.Name.Substring(node.ParentNode.Name.Length - 3));
                    int sourceBlock = devData.GetVariable("FbSourceBlock", "FB", fbnr).ValueInt;
                    // The poll phase repeats exactly this test to find the entries it requested.
                    // devData only changes at notStarted, so both phases select the same entries
                    // within a cycle.
                    if (sourceBlock <= 15 && fbnr < 3)
                    {
                        comm.AddParameter(idx, 225, true, IndexBytes("0,0," + sourceBlock.ToString() + ",2"));
                        node.Attributes.GetNamedItem("idx").Value = idx.ToString();
                        idx++;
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
                        int statusVal=0;
                        foreach (System.Xml.XmlNode node in dynVarList.SelectNodes("DynValues/*/SensorSTATUS"))
                        {
                            int fbnr = Int32.Parse(node.ParentNode.Name.Substring(node.ParentNode.Name.Length - 3));
                            int sourceBlock = devData.GetVariable("FbSourceBlock","FB",fbnr).ValueInt;
                            if (sourceBlock <=15 && fbnr<3)
                            {
                                int idx = Int32.Parse(node.Attributes.GetNamedItem("idx").Value);
                                statusVal = comm.GetDataInt(idx);
                                node.Attributes.GetNamedItem("valueStr").Value = statusVal.ToString();
                                node.Attributes.GetNamedItem("valueStrFm").Value = statusVal.ToString();
                            }
                        }

                    }
                    return true;
                }
            }
            return false;

        }
        /// <summary>
        /// Decodes one reply of the value read: leading status bytes form a bit set with one bit
        /// per block, followed by the data of the blocks whose bit is set, packed in bit order.
        /// Entries of all covered blocks are first reset, then those with a set bit are filled from
        /// the data that follows.
        /// </summary>
        private void SaveNewMv(int commNr, string blockType, string attrib, int anzBst, int startNr)
        {
            Debug.WriteLine("SaveNewMv " + blockType + " " + attrib + " " + anzBst.ToString() + " " + startNr.ToString());
            String bitsetToInterpret = "";
            float equOut = 0;
            XmlElement element;

            byte[] bytesIn = comm.GetDataArray(commNr);
            // Number of status bytes for anzBst bits, rounded up: 17 bits give 3 bytes, 13 give 2,
            // and 6, 4, 3 or 1 give 1. A reply shorter than that leaves the list untouched.
            int statusbytes = (anzBst + 7) / 8;
            if (statusbytes == 3)
            {
                if (bytesIn.Length < 3) return;
                // The bytes are joined highest byte first, so the last character of the string is
                // the lowest bit of bytesIn[0]. The loops below read bit i from position Length -
                // i.
                bitsetToInterpret = Convert.ToString(bytesIn[2], 2).PadLeft(8, '0') +
                                    Convert.ToString(bytesIn[1], 2).PadLeft(8, '0') +
                                    Convert.ToString(bytesIn[0], 2).PadLeft(8, '0');
            }
            else if (statusbytes == 2)
            {
                if (bytesIn.Length < 2) return;
                bitsetToInterpret = Convert.ToString(bytesIn[1], 2).PadLeft(8, '0') +
                                    Convert.ToString(bytesIn[0], 2).PadLeft(8, '0');
            }
            else
            {   // == 1
                if (bytesIn.Length < 1) return;
                bitsetToInterpret = Convert.ToString(bytesIn[0], 2).PadLeft(8, '0');
            }
            int dataBytePos = 0;
            string elementNamePrefix = "";
            UnitList unitlist = new UnitList(2, context.DeviceTypeId);
            int outputCnt;
            // clear the part of data where no data after online process is expected
            for (int i = 1; i <= bitsetToInterpret.Length; i++)
            {
                // The loop runs over every bit of the status bytes (8, 16 or 24), not only anzBst.
                // Block numbers are i + startNr with two digits: SB, i=1, startNr=0 gives SB_001,
                // while EB, i=1, startNr=10 gives EB_011. FB and AV both map to MST_ blocks.
                switch (blockType)
                {
                    case "SB":
                        elementNamePrefix = "SB_0" + (i + startNr).ToString("00");
                        break;
                    case "EB":
                        elementNamePrefix = "EB_0" + (i + startNr).ToString("00");
                        break;
                    case "FB":
                    case "AV":
                        elementNamePrefix = "MST_0" + (i + startNr).ToString("00");
                        break;
                    case "AB":
                        elementNamePrefix = "AB_0" + (i + startNr).ToString("00");
                        break;
                    case "PB":
                        elementNamePrefix = "PB_0" + (i + startNr).ToString("00");
                        break;
                }
                switch (attrib)
                {
                    // Only value replies are reset, and without regard to the bit: a block whose
                    // bit stays clear ends the cycle showing "---". Status entries are not reset
                    // here.
                    case "MW":
                        switch (blockType)
                        {
                            case "EB":
                            case "AB":
                                element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_schalt");
                                if (element != null)
                                {
                                    element.SetAttribute("valueStr", "");
                                    element.SetAttribute("valueStrFm", "---");
                                    element.SetAttribute("status", "");
                                }
                                break;
                            case "FB":
                                element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_phys");
                                if (element != null)
                                {
                                    element.SetAttribute("valueStr", "");
                                    element.SetAttribute("valueStrFm", "---");
                                    element.SetAttribute("status", "");
                                }
                                element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_height");
                                if (element != null)
                                {
                                    element.SetAttribute("valueStr", "");
                                    element.SetAttribute("valueStrFm", "---");
                                    element.SetAttribute("status", "");
                                }
                                element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_proz");
                                if (element != null)
                                {
                                    element.SetAttribute("valueStr", "");
                                    element.SetAttribute("valueStrFm", "---");
                                    element.SetAttribute("status", "");
                                }
                                element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_linproz");
                                if (element != null)
                                {
                                    element.SetAttribute("valueStr", "");
                                    element.SetAttribute("valueStrFm", "---");
                                    element.SetAttribute("status", "");
                                }
                                element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_skal");
                                if (element != null)
                                {
                                    element.SetAttribute("valueStr", "");
                                    element.SetAttribute("valueStrFm", "---");
                                    element.SetAttribute("status", "");
                                }
                                break;
                            case "AV":
                                element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_height");
                                if (element != null)
                                {
                                    element.SetAttribute("valueStr", "");
                                    element.SetAttribute("valueStrFm", "---");
                                    element.SetAttribute("status", "");
                                }
                                element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_Totalizer1");
                                if (element != null)
                                {
                                    element.SetAttribute("valueStr", "");
                                    element.SetAttribute("valueStrFm", "---");
                                    element.SetAttribute("status", "");
                                }
                                element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_Totalizer2");
                                if (element != null)
                                {
                                    element.SetAttribute("valueStr", "");
                                    element.SetAttribute("valueStrFm", "---");
                                    element.SetAttribute("status", "");
                                }
                                break;
                        }
                        break;
                }
            }


            // dataBytePos counts entries consumed after the status bytes and advances only for set
            // bits. For FB, EB, AB and other float blocks it counts 4-byte floats; for AV it
            // counts single bytes.
            for (int i = 1; i <= bitsetToInterpret.Length; i++)
            {
                string strToInterpret = bitsetToInterpret.Substring(bitsetToInterpret.Length - i, 1);
                if (strToInterpret == "1")
                {   // wenn das Bit für diesen Parameter gesetzt ist soll der MW-Wert im Bytestrom darauf folgen
                    int effectiveI = i + startNr;
                    switch (blockType)
                    {
                        case "SB":
                            elementNamePrefix = "SB_0" + (i + startNr).ToString("00");
                            break;
                        case "EB":
                            elementNamePrefix = "EB_0" + (i + startNr).ToString("00");
                            break;
                        case "FB":
                        case "AV":
                            elementNamePrefix = "MST_0" + (i + startNr).ToString("00");
                            break;
                        case "AB":
                            elementNamePrefix = "AB_0" + (i + startNr).ToString("00");
                            break;
                        case "PB":
                            elementNamePrefix = "PB_0" + (i + startNr).ToString("00");
                            break;
                    }

                    MetV2Functions function = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;
                    DtmMethodArgument argMethod = new DtmMethodArgument(devData, context, dictionary, effectiveI, parList);

                    if (comm.GetParameterStatus(commNr) == (int)NetCommWrapper.VVOCommState.OK)
                    {
                        switch (attrib)
                        {
                            case "STATUS":
                            case "MstSTATUS":

                                // The SB status reply carries two bytes after the status bytes:
                                // the status code and then the NAMUR byte. For example, with one
                                // status byte and bytes 01 00 02, bit 1 is set, STATUS reads 0 and
                                // NAMURSTATUS reads 2.
                                if (attrib == "STATUS" && blockType == "SB")
                                {
                                    if (bytesIn.Length > statusbytes + 1)
                                    {// hints for deactivated elements do not hold the value for NAMUR Status
                                        XmlElement namElement;
                                        string namText = "";
                                        namElement = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/" + "NAMURSTATUS");
                                        if (namElement != null)
                                        {
                                            namElement.SetAttribute("enabled", "1");
                                            namElement.SetAttribute("valueStr", bytesIn[statusbytes + 1].ToString());
                                            namText = function.GetNamurStateAscii(bytesIn[statusbytes + 1].ToString("000"));
                                            namElement.SetAttribute("valueStrFm", namText);
                                            namElement.SetAttribute("status", "0");
                                        }
                                        element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/" + "STATUS");
                                        if (element != null)
                                        {
                                            element.SetAttribute("enabled", "1");
                                            element.SetAttribute("valueStr", bytesIn[statusbytes].ToString());
                                            element.SetAttribute("valueStrFm", namText + bytesIn[statusbytes].ToString("000"));
                                            element.SetAttribute("status", "0");
                                            element.SetAttribute("name", "");
                                            element.SetAttribute("unitCode", "");
                                            element.SetAttribute("unitStr", "");

                                            // After remapping, a status of 0 is shown as
                                            // dictionary text 5. Any other code shows the NAMUR
                                            // prefix and the three-digit code followed by its
                                            // status text.
                                            if (element.GetAttribute("valueStr") == "100") { element.SetAttribute("valueStr", "0"); element.SetAttribute("valueStrFm", dictionary.Text("5")); } //fix echofox device description problem
                                            if (element.GetAttribute("valueStr") == "0")
                                            {
                                                element.SetAttribute("valueStrFm", dictionary.Text("5"));
                                            }
                                            else
                                            {
                                                string stat = function.GetStatusText(argMethod, DtmMethodsBase.IntParse(element.GetAttribute("valueStr")));
                                                element.SetAttribute("valueStrFm", element.GetAttribute("valueStrFm") + ": " + stat);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/" + attrib);
                                    if (element != null)
                                    {
                                        // Other status replies hold one byte per set bit, so the
                                        // second set block reads the byte at statusbytes + 1.
                                        // dataBytePos advances even when the entry is missing,
                                        // which keeps later blocks aligned.
                                        if (bytesIn.Length > statusbytes + dataBytePos)
                                        {// hints for deactivated elements do not hold the value for NAMUR Status
                                            element.SetAttribute("enabled", "1");
                                            element.SetAttribute("valueStr", bytesIn[statusbytes + dataBytePos].ToString());
                                            int faultState = (int)function.GetNamurStatusFromState(argMethod, bytesIn[statusbytes + dataBytePos].ToString("000"));
                                            string faultStr = function.GetNamurStateAscii(faultState.ToString());
                                            element.SetAttribute("valueStrFm", faultStr + bytesIn[statusbytes + dataBytePos].ToString("000"));
                                            element.SetAttribute("status", "0");
                                            element.SetAttribute("name", "");
                                            element.SetAttribute("unitCode", "");
                                            element.SetAttribute("unitStr", "");

                                            if (element.GetAttribute("valueStr") == "100") { element.SetAttribute("valueStr", "0"); element.SetAttribute("valueStrFm", dictionary.Text("5")); } //fix echofox device description problem
                                            if (element.GetAttribute("valueStr") == "0")
                                            {
                                                element.SetAttribute("valueStrFm", dictionary.Text("5"));
                                            }
                                            else
                                            {
                                                string stat = function.GetStatusText(argMethod, DtmMethodsBase.IntParse(element.GetAttribute("valueStr")));
                                                element.SetAttribute("valueStrFm", element.GetAttribute("valueStrFm") + ": " + stat);
                                            }

                                            // Status code 29 on a MstSTATUS, or on an EB STATUS,
                                            // marks simulation as active for this cycle.
                                            if (element.Name == "MstSTATUS" && element.GetAttribute("valueStr") == "29")
                                            {
                                                onlineSimuInfo = 1;
                                            }
                                            if (blockType == "EB" && element.Name == "STATUS" && element.GetAttribute("valueStr") == "29")
                                            {
                                                onlineSimuInfo = 1;
                                            }
                                        }
                                    }
                                    dataBytePos++;
                                }

                                break;
                            case "MW":
                                switch (blockType)
                                {
                                    // FB blocks carry four floats per set bit, in the order
                                    // MW_phys, MW_proz, MW_linproz, MW_skal. With one status byte
                                    // and two set bits, the first block reads floats at offsets 1,
                                    // 5, 9 and 13 and the second at 17, 21, 25 and 29. The
                                    // position advances even when an entry is missing.
                                    case "FB":
                                        element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_phys");
                                        if (element != null)
                                        {
                                            if (bytesIn.Length >= statusbytes + dataBytePos * 4 + 4)
                                            {
                                                equOut = ByteArray.BytesToFloatVVO2(bytesIn, statusbytes + dataBytePos * 4);
                                                element.SetAttribute("valueStr", equOut.ToString());
                                                element.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(equOut, Int32.Parse(element.GetAttribute("formatInfo"))));
                                                element.SetAttribute("status", "0");
                                                element.SetAttribute("unitCode", devData.GetVariable("FbUnitSel", blockType, (i + startNr)).ValueStr);
                                                element.SetAttribute("unitStr", unitlist.Unit(devData.GetVariable("FbUnitSel", blockType, (i + startNr)).ValueInt));
                                                element.SetAttribute("name", dictionary.Text("3804"));
                                            }
                                        }
                                        dataBytePos++;
                                        element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_proz");
                                        if (element != null)
                                        {
                                            if (bytesIn.Length >= statusbytes + dataBytePos * 4 + 4)
                                            {
                                                equOut = ByteArray.BytesToFloatVVO2(bytesIn, statusbytes + dataBytePos * 4);
                                                element.SetAttribute("valueStr", equOut.ToString());
                                                element.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(equOut, Int32.Parse(element.GetAttribute("formatInfo"))));
                                                element.SetAttribute("status", "0");
                                                element.SetAttribute("unitCode", "57"); //% unitnr hardcoded here since it is not transmitted by the device
                                                element.SetAttribute("unitStr", unitlist.Unit(57));
                                                element.SetAttribute("name", dictionary.Text("9"));
                                            }
                                        }
                                        dataBytePos++;

                                        element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_linproz");
                                        if (element != null)
                                        {
                                            if (bytesIn.Length >= statusbytes + dataBytePos * 4 + 4)
                                            {
                                                equOut = ByteArray.BytesToFloatVVO2(bytesIn, statusbytes + dataBytePos * 4);
                                                element.SetAttribute("valueStr", equOut.ToString());
                                                element.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(equOut, Int32.Parse(element.GetAttribute("formatInfo"))));
                                                element.SetAttribute("status", "0");
                                                element.SetAttribute("unitCode", "57"); //% unitnr hardcoded here since it is not transmitted by the device
                                                element.SetAttribute("unitStr", unitlist.Unit(57));
                                                element.SetAttribute("name", dictionary.Text("11"));
                                            }
                                        }
                                        dataBytePos++;

                                        element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_skal");
                                        if (element != null)
                                        {
                                            if (bytesIn.Length >= statusbytes + dataBytePos * 4 + 4)
                                            {
                                                equOut = ByteArray.BytesToFloatVVO2(bytesIn, statusbytes + dataBytePos * 4);
                                                element.SetAttribute("valueStr", equOut.ToString());
                                                element.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(equOut, Int32.Parse(element.GetAttribute("formatInfo"))));
                                                element.SetAttribute("status", "0");
                                                element.SetAttribute("unitCode", devData.GetVariable("FbScalingUnitSel", blockType, (i + startNr)).ValueStr);
                                                element.SetAttribute("unitStr", function.FbScalingUnit(argMethod));
                                                element.SetAttribute("name", dictionary.Text("10"));
                                            }
                                        }
                                        dataBytePos++;
                                        break;

                                    // AV data is a byte list: a count byte, then for each output a
                                    // type byte, with types 4, 18 and 19 followed by seven bytes:
                                    // error flag, unit code, format, and a 4-byte value. The value
                                    // is only taken when the error flag is 0; otherwise the entry
                                    // shows "---".
                                    case "AV": //OutCount for fm 160 or fm161 and soin 162118 FM 223 outCnt (whole operational time in ~ days)
                                        outputCnt = bytesIn[statusbytes + dataBytePos];
                                        dataBytePos++;
                                        for (int ii = 0; ii < outputCnt; ii++)
                                        {
                                            int rVal = bytesIn[statusbytes + dataBytePos];
                                            dataBytePos++;
                                            switch (rVal)
                                            {
                                                case 4:   // 4=Height (including indiv err info)
                                                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_height");
                                                    if (element != null)
                                                    {
                                                        if (bytesIn.Length >= statusbytes + dataBytePos + 7)
                                                        {
                                                            int errorFlag = bytesIn[statusbytes + dataBytePos];
                                                            int unit_code = bytesIn[statusbytes + dataBytePos + 1];
                                                            element.SetAttribute("unitCode", unit_code.ToString());
                                                            element.SetAttribute("unitStr", unitlist.Unit(unit_code));
                                                            int formatInfo = bytesIn[statusbytes + dataBytePos + 2];
                                                            if (errorFlag == 0) //only mw_value is transferred - no error
                                                            {
                                                                equOut = ByteArray.BytesToFloatVVO2(bytesIn, statusbytes + dataBytePos + 3);
                                                                element.SetAttribute("valueStr", equOut.ToString());
                                                                element.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(equOut, formatInfo));
                                                            }
                                                            else
                                                            {
                                                                element.SetAttribute("valueStr", "0");
                                                                element.SetAttribute("valueStrFm", "---");
                                                            }
                                                            element.SetAttribute("status", "0");
                                                            element.SetAttribute("name", dictionary.Text("2003"));
                                                        }
                                                    }
                                                    dataBytePos = dataBytePos + 7;
                                                    break;
                                                case 18:
                                                    //Totalizer1
                                                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_Totalizer1");
                                                    if (element != null)
                                                    {
                                                        if (bytesIn.Length >= statusbytes + dataBytePos + 7)
                                                        {
                                                            int errorFlag = bytesIn[statusbytes + dataBytePos];
                                                            int unit_code = bytesIn[statusbytes + dataBytePos + 1];
                                                            element.SetAttribute("unitCode", unit_code.ToString());
                                                            element.SetAttribute("unitStr", unitlist.Unit(unit_code));
                                                            int formatInfo = bytesIn[statusbytes + dataBytePos + 2];
                                                            if (errorFlag == 0) //only mw_value is transferred - no error
                                                            {
                                                                // Totalizers arrive as an integer scaled by 10 to
                                                                // the power of -format. A raw 12345 with format 2 is
                                                                // shown as 123.45, while valueStr keeps the raw
                                                                // 12345.
                                                                equOut = ByteArray.BytesToLongVVO2(bytesIn, statusbytes + dataBytePos + 3, 4, true);
                                                                double fract = Math.Pow(10, -formatInfo);
                                                                string strval = DocumentationUtil.FormattedValue(equOut * fract, formatInfo);
                                                                element.SetAttribute("valueStr", equOut.ToString());
                                                                element.SetAttribute("valueStrFm", strval);
                                                            }
                                                            else
                                                            {
                                                                element.SetAttribute("valueStr", "0");
                                                                element.SetAttribute("valueStrFm", "---");
                                                            }
                                                            element.SetAttribute("status", "0");
                                                            element.SetAttribute("name", function.FbTotalizer1Label(argMethod));
                                                        }
                                                    }
                                                    dataBytePos = dataBytePos + 7;
                                                    break;
                                                case 19:
                                                    //Totalizer2
                                                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_Totalizer2");
                                                    if (element != null)
                                                    {
                                                        if (bytesIn.Length >= statusbytes + dataBytePos + 7)
                                                        {
                                                            int errorFlag = bytesIn[statusbytes + dataBytePos];
                                                            int unit_code = bytesIn[statusbytes + dataBytePos + 1];
                                                            element.SetAttribute("unitCode", unit_code.ToString());
                                                            element.SetAttribute("unitStr", unitlist.Unit(unit_code));
                                                            int formatInfo = bytesIn[statusbytes + dataBytePos + 2];
                                                            if (errorFlag == 0) //only mw_value is transferred - no error
                                                            {
                                                                equOut = ByteArray.BytesToLongVVO2(bytesIn, statusbytes + dataBytePos + 3, 4, true);
                                                                double fract = Math.Pow(10, -formatInfo);
                                                                string strval = DocumentationUtil.FormattedValue(equOut * fract, formatInfo);
                                                                element.SetAttribute("valueStr", equOut.ToString());
                                                                element.SetAttribute("valueStrFm", strval);
                                                            }
                                                            else
                                                            {
                                                                element.SetAttribute("valueStr", "0");
                                                                element.SetAttribute("valueStrFm", "---");
                                                            }
                                                            element.SetAttribute("status", "0");
                                                            element.SetAttribute("name", function.FbTotalizer2Label(argMethod));
                                                        }
                                                    }
                                                    dataBytePos = dataBytePos + 7;
                                                    break;
                                            }
                                        }
                                        break;
                                    case "EB":
                                        // EB blocks carry one float each. Any value above zero
                                        // shows one dictionary text and zero or less shows the
                                        // other.
                                        if (bytesIn.Length >= statusbytes + dataBytePos * 4 + 4)
                                        {
                                            equOut = ByteArray.BytesToFloatVVO2(bytesIn, statusbytes + dataBytePos * 4);
                                            element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_schalt");
                                            if (element != null)
                                            {
                                                element.SetAttribute("valueStr", equOut.ToString());
                                                if (equOut > 0) element.SetAttribute("valueStrFm", this.dictionary.Text("devA_sId_182"));
                                                else element.SetAttribute("valueStrFm", this.dictionary.Text("devA_sId_183"));
                                                element.SetAttribute("status", "0");
                                            }
                                        }
                                        dataBytePos++;
                                        break;
                                    case "AB":
                                        if (bytesIn.Length >= statusbytes + dataBytePos * 4 + 4)
                                        {
                                            equOut = ByteArray.BytesToFloatVVO2(bytesIn, statusbytes + dataBytePos * 4);
                                            // The display depends on AbType, looked up with the
                                            // bit number i. Types 6 and 1, 10, 13 are switching
                                            // outputs with their own on/off texts, and any other
                                            // type is a distance value shown with unit 39.
                                            switch (devData.GetVariable("AbType", blockType, i).ValueInt)
                                            {
                                                case 6:
                                                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_schalt");
                                                    if (element != null)
                                                    {
                                                        element.SetAttribute("valueStr", equOut.ToString());                                                        
                                                        int val = (int)equOut;
                                                        if (val>0)
                                                            element.SetAttribute("valueStrFm", dictionary.Text("5"));
                                                        else
                                                            element.SetAttribute("valueStrFm", dictionary.Text("2150"));
                                                        element.SetAttribute("status", "0");
                                                    }
                                                    break;
                                                case 1:
                                                case 10:
                                                case 13:
                                                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_schalt");
                                                    if (element != null)
                                                    {
                                                        element.SetAttribute("valueStr", equOut.ToString());
                                                        int val = (int)equOut;
                                                        if (val>0)
                                                            element.SetAttribute("valueStrFm", dictionary.Text("31310"));
                                                        else
                                                            element.SetAttribute("valueStrFm", dictionary.Text("31164"));
                                                        element.SetAttribute("status", "0");
                                                        int effAB = i + startNr;          //iff Eventer is not the first block, effective number is required
                                                        // For this device type, blocks 11 and 12 share the
                                                        // AB_011 entry. Bits are handled in ascending order,
                                                        // so block 11 first blanks AB_011 and block 12 then
                                                        // copies its own value into it, leaving AB_011 with
                                                        // block 12's result.
                                                        if (context.DeviceTypeId == "161391" && (effAB == 11 || effAB == 12)) //update binary output for Soquel when ZU/ZL and TU/TL are changed; initially block 12 and 11 need to have the same return value
                                                        {
                                                            XmlElement sourceElement = (XmlElement)dynVarList.SelectSingleNode("DynValues/AB_011/MW_schalt");//eff. number for soquel
                                                            if (sourceElement != null)
                                                            {
                                                                if (effAB == 11)
                                                                {
                                                                    sourceElement.SetAttribute("valueStr", "");
                                                                    sourceElement.SetAttribute("valueStrFm", "---");
                                                                    sourceElement.SetAttribute("status", "");
                                                                }
                                                                else  if (effAB == 12)
                                                                {
                                                                    sourceElement.SetAttribute("valueStr", element.GetAttribute("valueStr"));
                                                                    sourceElement.SetAttribute("valueStrFm", element.GetAttribute("valueStrFm"));
                                                                    sourceElement.SetAttribute("status", element.GetAttribute("status"));
                                                                }
                                                            }
                                                        }
                                                    }
                                                    break;
                                                default:
                                                    element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_phys");
                                                    if (element != null)
                                                    {
                                                        element.SetAttribute("valueStr", equOut.ToString());
                                                        element.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(equOut, Int32.Parse(element.GetAttribute("formatInfo"))));
                                                        element.SetAttribute("status", "0");
                                                        element.SetAttribute("unitCode", "39");
                                                        element.SetAttribute("unitStr", unitlist.Unit(39));
                                                    }
                                                    break;
                                            }
                                        }
                                        dataBytePos++;
                                        break;
                                    // Block types without their own case, such as SB and PB, carry
                                    // one float each, shown in MW_phys.
                                    default:
                                        element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/MW_phys");
                                        if (element != null)
                                        {
                                            if (bytesIn.Length >= statusbytes + dataBytePos * 4 + 4)
                                            {
                                                equOut = ByteArray.BytesToFloatVVO2(bytesIn, statusbytes + dataBytePos * 4);
                                                element.SetAttribute("valueStr", equOut.ToString());
                                                element.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(equOut, Int32.Parse(element.GetAttribute("formatInfo"))));
                                                element.SetAttribute("status", "0");
                                            }
                                        }
                                        dataBytePos++;
                                        break;
                                }
                                break;
                        }
                    }
                    else
                    {
                        // When the device reports a bad status for the whole reply, each block
                        // with a set bit shows MW_phys as "---" with that status code, and a
                        // status reply shows code 141 instead of a value.
                        int stat = comm.GetParameterStatus(commNr);
                        element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/" + "MW_phys");
                        if (element != null)
                        {
                            element.SetAttribute("valueStr", "0");
                            element.SetAttribute("valueStrFm", "---");
                            element.SetAttribute("status", stat.ToString());
                        }
                        switch (attrib)
                        {
                            case "STATUS":
                            case "MstSTATUS":
                                element = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + elementNamePrefix + "/" + attrib);
                                if (element != null)
                                {
                                    element.SetAttribute("valueStr", "141");
                                    element.SetAttribute("valueStrFm", "141");
                                }
                                break;

                            default:
                                break;

                        }
                    }
                }
            }
        }


        /// <summary>
        /// Ends the cycle as failed. The step that calls it returns false afterwards, so doJob
        /// leaves the state at done. lastError is not changed here.
        /// </summary>
        private void SetErrorStat()
        {
            state = States.done;
            Success = false;
            jobDone = true;
        }
        /// <summary>
        /// restart an already finished Job when parameters have been changed and the job result should be updated
        /// </summary>
        protected override void restart()
        {
            // impliziter Neustart, wenn Job.state = done ist
            if (state == States.done)
            {
                // Only a finished job restarts. The list is kept, so unless devData changed, the
                // new cycle refreshes it rather than rebuilding it.
                state = States.notStarted;
            }
        }

        #endregion

        /// <summary>
        /// Releases the pending packet, if any. The field itself stays set.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// Applies all queued parameter strings in arrival order. The count check is done without
        /// the lock, and the copy-and-clear happens under the lock, so strings queued while this
        /// method parses wait for the next cycle.
        /// </summary>
        private void checkNewParameter()
        {
            if (newJobParameterXml.Count == 0) return;

            ArrayList newVars = new ArrayList();
            lock (this)
            {
                newVars = (ArrayList)newJobParameterXml.Clone();
                newJobParameterXml.Clear();
            }
            for (int i = 0; i < newVars.Count; i++)
            {
                XmlDocument inDoc = new XmlDocument();
                // With no resolver, the parser does not load external entities or DTDs named in
                // the parameter text.
                inDoc.XmlResolver = null;
                inDoc.LoadXml((string)newVars[i]);
                if (inDoc.DocumentElement != null)
                {
                    if (inDoc.DocumentElement.Name == "AdditionalDiagnosisInfo")
                    {
                        // enabled="1" turns on the statistics read and a fresh clock read; any
                        // other value turns both off.
                        if (inDoc.DocumentElement.GetAttribute("enabled") == "1")
                        {
                            loadAddDiagnosisInfo = true;
                            newTimeUploadRequired = true;
                        }
                        else
                        {
                            loadAddDiagnosisInfo = false;
                            newTimeUploadRequired = false;
                        }
                    }
                    if (inDoc.DocumentElement.Name == "SetTime")
                    {
                        setTimeRequest = true;
                        // Double.Parse uses the current culture, so the difference must be written
                        // in that culture's number format.
                        newTimeDifference = Double.Parse(inDoc.DocumentElement.GetAttribute("difference"));
                        newTimeFormat = inDoc.DocumentElement.GetAttribute("format");
                    }
                    // Because parameters run in order, a SimulationStop queued after a
                    // SimulationRequest in the same batch clears the flags while simulationRequest
                    // stays true, so setSimulation then writes the cleared flags to the device.
                    if (inDoc.DocumentElement.Name == "SimulationRequest")
                    {
                        simulationRequest = true;
                        setSimuRequest(inDoc);
                    }
                    if (inDoc.DocumentElement.Name == "SimulationStop")
                    {
                        switchOffSimu();
                    }

                }
            }
        }

        /// <summary>
        /// Marks every list entry that has a simulation attribute as not simulated. The device is
        /// only told when setSimu writes the list.
        /// </summary>
        private void switchOffSimu()
        {
            foreach (XmlNode node in dynVarList.SelectNodes("DynValues/*/*"))
            {
                XmlElement element = node as XmlElement;
                if (element.Attributes.GetNamedItem("simulation") != null)
                {
                    element.SetAttribute("simulation", "0");
                }
            }
        }



        /// <summary>
        /// Copies the requested simulation flag and value onto list entries with the same block and
        /// variable name. Entries in the request that the list lacks are ignored. It also sets
        /// simulationRequest so doJob routes to setSimulation.
        /// </summary>
        private void setSimuRequest(XmlDocument doc)
        {
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("*/*"))
            {
                XmlElement origEntry = node as XmlElement;
                XmlElement itemActiveForSimulation = dynVarList.SelectSingleNode("DynValues/" + origEntry.ParentNode.Name + "/" + origEntry.Name) as XmlElement;
                if (itemActiveForSimulation != null)
                {
                    string tmpVal = origEntry.GetAttribute("simulationChange");
                    itemActiveForSimulation.SetAttribute("simulation", tmpVal);
                    tmpVal = origEntry.GetAttribute("simulationValueChange");
                    itemActiveForSimulation.SetAttribute("simulationValue", tmpVal);
                }
            }
            simulationRequest = true;
        }

        /// <summary>
        /// Reads the simulation flag of every MW_ value in MST_, AB_ and EB_ blocks through
        /// parameter 75 and stores it in each entry's simulation attribute. It returns true only
        /// once the reply has arrived with status 0.
        /// </summary>
        private bool getSimuState()
        {
            int mask_AIN0 = 10000;
            int mask_AB0 = 20000;
            int mask_EB0 = 30000;
            int newSimuGroup = 0;
            int newSimuVar = 0;
            bool simuEvaluationIsOk = false;
            int idx = 0;

            MetScanPrMethods function = new MetScanPrMethods();

            if (StateInitialized == false)
            {
                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                // Reply ids are handed out from 1 in document order. The poll phase walks the list
                // in the same order with a fresh counter, so the list must not change between the
                // two phases, which holds because doJob only touches it at notStarted.
                foreach (System.Xml.XmlNode mbNode in dynVarList.DocumentElement.SelectNodes("*"))
                {
                    if (mbNode.Name.StartsWith("MST_"))   //only for the regular Mst_ blocks                            
                    {
                        // The block number is the three digits after the prefix: MST_005 gives 5
                        // and AB_012 gives 12. MST values use the first index field 0 to 3 for
                        // MW_phys, MW_proz, MW_linproz and MW_skal.
                        int mblockNr = int.Parse(mbNode.Name.Substring(4, 3));
                        XmlElement mw_phys = mbNode.SelectSingleNode("MW_phys") as XmlElement;
                        if (mw_phys != null) comm.AddParameter(idx = idx + 1, 75, true, IndexBytes("0," + mblockNr.ToString() + ",2"));
                        XmlElement mw_proz = mbNode.SelectSingleNode("MW_proz") as XmlElement;
                        if (mw_proz != null) comm.AddParameter(idx = idx + 1, 75, true, IndexBytes("1," + mblockNr.ToString() + ",2"));
                        XmlElement mw_lproz = mbNode.SelectSingleNode("MW_linproz") as XmlElement;
                        if (mw_lproz != null) comm.AddParameter(idx = idx + 1, 75, true, IndexBytes("2," + mblockNr.ToString() + ",2"));
                        XmlElement mw_skal = mbNode.SelectSingleNode("MW_skal") as XmlElement;
                        if (mw_skal != null) comm.AddParameter(idx = idx + 1, 75, true, IndexBytes("3," + mblockNr.ToString() + ",2"));
                    }
                    if (mbNode.Name.StartsWith("AB_"))
                    {
                        int abNr = int.Parse(mbNode.Name.Substring(3, 3));

                        XmlElement mw_phys = mbNode.SelectSingleNode("MW_phys") as XmlElement;
                        if (mw_phys != null) comm.AddParameter(idx = idx + 1, 75, true, IndexBytes("0," + abNr.ToString() + ",3"));
                        XmlElement mw_sw = mbNode.SelectSingleNode("MW_schalt") as XmlElement;
                        if (mw_sw != null) comm.AddParameter(idx = idx + 1, 75, true, IndexBytes("0," + abNr.ToString() + ",3"));

                    }
                    if (mbNode.Name.StartsWith("EB_"))
                    {
                        int ebNr = int.Parse(mbNode.Name.Substring(3, 3));                        
                        XmlElement mw_sw = mbNode.SelectSingleNode("MW_schalt") as XmlElement;
                        if (mw_sw != null) comm.AddParameter(idx = idx + 1, 75, true, IndexBytes("0," + ebNr.ToString() + ",1"));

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
                        int storeSimulation = 0;
                        foreach (XmlNode mbNode in dynVarList.DocumentElement.SelectNodes("*"))
                        {
                            if (mbNode.Name.StartsWith("MST_"))   //only for the regular Mst_ blocks
                            {
                                int mstNr = int.Parse(mbNode.Name.Substring(4, 3));
                                XmlElement mw_phys = mbNode.SelectSingleNode("MW_phys") as XmlElement;
                                if (mw_phys != null)
                                {
                                    storeSimulation = comm.GetDataInt(idx = idx + 1);
                                    mw_phys.SetAttribute("simulation", storeSimulation.ToString());
                                    if (storeSimulation == 1) { newSimuGroup = mstNr; newSimuVar = 0; }
                                }
                                XmlElement mw_proz = mbNode.SelectSingleNode("MW_proz") as XmlElement;
                                if (mw_proz != null)
                                {
                                    storeSimulation = comm.GetDataInt(idx = idx + 1);
                                    mw_proz.SetAttribute("simulation", storeSimulation.ToString());
                                    if (storeSimulation == 1) { newSimuGroup = mstNr; newSimuVar = 1; }
                                }
                                XmlElement mw_lproz = mbNode.SelectSingleNode("MW_linproz") as XmlElement;
                                if (mw_lproz != null)
                                {
                                    storeSimulation = comm.GetDataInt(idx = idx + 1);
                                    mw_lproz.SetAttribute("simulation", storeSimulation.ToString());
                                    if (storeSimulation == 1) { newSimuGroup = mstNr; newSimuVar = 2; }
                                }
                                XmlElement mw_skal = mbNode.SelectSingleNode("MW_skal") as XmlElement;
                                if (mw_skal != null)
                                {
                                    storeSimulation = comm.GetDataInt(idx = idx + 1);
                                    mw_skal.SetAttribute("simulation", storeSimulation.ToString());
                                    if (storeSimulation == 1) { newSimuGroup = mstNr; newSimuVar = 3; }
                                }
                            }
                            if (mbNode.Name.StartsWith("AB_"))
                            {
                                int abNr = int.Parse(mbNode.Name.Substring(3, 3));

                                XmlElement mw_phys = mbNode.SelectSingleNode("MW_phys") as XmlElement;
                                if (mw_phys != null)
                                {
                                    storeSimulation = comm.GetDataInt(idx = idx + 1);
                                    mw_phys.SetAttribute("simulation", storeSimulation.ToString());
                                    if (storeSimulation == 1)
                                    {
                                        // A simulated AB or EB value is encoded by adding a mask
                                        // to the block number. For example, AB_003 MW_schalt gives
                                        // group 20003 and variable 20000, while MST_002 MW_linproz
                                        // gives group 2 and variable 2.
                                        newSimuGroup = abNr + mask_AIN0;
                                        newSimuVar = mask_AIN0;
                                    }
                                }
                                XmlElement mw_sw = mbNode.SelectSingleNode("MW_schalt") as XmlElement;
                                if (mw_sw != null)
                                {
                                    storeSimulation = comm.GetDataInt(idx = idx + 1);
                                    mw_sw.SetAttribute("simulation", storeSimulation.ToString());
                                    if (storeSimulation == 1)
                                    {
                                        newSimuGroup = abNr + mask_AB0;
                                        newSimuVar = mask_AB0;
                                    }
                                }
                            }
                            if (mbNode.Name.StartsWith("EB_"))
                            {
                                int ebNr = int.Parse(mbNode.Name.Substring(3, 3));
                                XmlElement mw_sw = mbNode.SelectSingleNode("MW_schalt") as XmlElement;
                                if (mw_sw != null)
                                {
                                    storeSimulation = comm.GetDataInt(idx = idx + 1);
                                    mw_sw.SetAttribute("simulation", storeSimulation.ToString());
                                    if (storeSimulation == 1)
                                    {
                                        newSimuGroup = ebNr + mask_EB0;
                                        newSimuVar = mask_EB0;
                                    }
                                }
                            }

                        }
                        // When several entries are simulated, the last one in document order sets
                        // the group and variable that are written to devData and the root
                        // attributes.
                        if (newSimuVar > 0)
                        {
                            devData.GetVariable("SimulationGroup").SetOnlineValue(newSimuGroup);
                            devData.GetVariable("SimulationVariable").SetOnlineValue(newSimuVar);
                            dynVarList.DocumentElement.SetAttribute("simulation", "1");
                            dynVarList.DocumentElement.SetAttribute("simulationGroup", newSimuGroup.ToString());
                            dynVarList.DocumentElement.SetAttribute("simulationVariable", newSimuVar.ToString());                            
                        }
                        // The state is accepted only after a successful read. A failed read ends
                        // the job through SetErrorStat.
                        simuEvaluationIsOk = true;
                    }
                    else
                    {
                        SetErrorStat();
                    }
                }
            }
            return simuEvaluationIsOk;
        }

        /// <summary>
        /// Writes the simulation settings of the list to the device in one download. Each MST value
        /// always gets its flag through parameter 75, and when the flag is "1" also its value
        /// through parameter 27, with a unit in the index. AB and EB values are only written when
        /// simulationEnabled is "1".
        /// </summary>
        private bool setSimu()
        {
            bool simuIsOk = false;
            int idx = 0;
            MetScanPrMethods function = new MetScanPrMethods();

            if (StateInitialized == false)
            {
                comm = NextCommPacket(comm, NetCommWrapper.Command.download);
                foreach (System.Xml.XmlNode mbNode in dynVarList.DocumentElement.SelectNodes("*"))
                {
                    if (mbNode.Name.StartsWith("MST_"))   //only for the regular Mst_ blocks                            
                    {
                        int mblockNr = int.Parse(mbNode.Name.Substring(4, 3));
                        XmlElement mw_phys = mbNode.SelectSingleNode("MW_phys") as XmlElement;
                        if (mw_phys != null)
                        {
                            // The ids run from 1 and the value parameter takes the next id only
                            // when present. For example, an MST_001 MW_phys with flag "1" and
                            // unitCode u gives id 1 with index 0,1,2 and id 2 with index 0,u,1,2.
                            comm.AddParameter(idx = idx + 1, 75, true, IndexBytes("0," + mblockNr.ToString() + ",2"));  // writeEnable=1, writeDisable=0
                            comm.SetData(idx, mw_phys.GetAttribute("simulation"));
                            if (mw_phys.GetAttribute("simulation") == "1")
                            {
                                string unitCode = mw_phys.GetAttribute("unitCode");
                                comm.AddParameter(idx = idx + 1, 27, true, IndexBytes("0," + unitCode + "," + mblockNr.ToString() + ",2"));
                                comm.SetData(idx, mw_phys.GetAttribute("simulationValue"));
                            }
                        }
                        XmlElement mw_proz = mbNode.SelectSingleNode("MW_proz") as XmlElement;
                        if (mw_proz != null)
                        {
                            comm.AddParameter(idx = idx + 1, 75, true, IndexBytes("1," + mblockNr.ToString() + ",2"));  // writeEnable=1, writeDisable=0
                            comm.SetData(idx, mw_proz.GetAttribute("simulation"));
                            if (mw_proz.GetAttribute("simulation") == "1")
                            {
                                // MW_proz, MW_linproz and MW_skal use fixed unit numbers in the
                                // index, while MW_phys takes the unitCode stored on its entry.
                                comm.AddParameter(idx = idx + 1, 27, true, IndexBytes("1,57," + mblockNr.ToString() + ",2"));
                                comm.SetData(idx, mw_proz.GetAttribute("simulationValue"));
                            }
                        }
                        XmlElement mw_lproz = mbNode.SelectSingleNode("MW_linproz") as XmlElement;
                        if (mw_lproz != null)
                        {
                            comm.AddParameter(idx = idx + 1, 75, true, IndexBytes("2," + mblockNr.ToString() + ",2"));  // writeEnable=1, writeDisable=0
                            comm.SetData(idx, mw_lproz.GetAttribute("simulation"));
                            if (mw_lproz.GetAttribute("simulation") == "1") 
                            {
                                comm.AddParameter(idx = idx + 1, 27, true, IndexBytes("2,106," + mblockNr.ToString() + ",2"));
                                comm.SetData(idx, mw_lproz.GetAttribute("simulationValue"));
                            }
                        }
                        XmlElement mw_skal = mbNode.SelectSingleNode("MW_skal") as XmlElement;
                        if (mw_skal != null)
                        {
                            comm.AddParameter(idx = idx + 1, 75, true, IndexBytes("3," + mblockNr.ToString() + ",2"));  // writeEnable=1, writeDisable=0
                            comm.SetData(idx, mw_skal.GetAttribute("simulation"));
                            if (mw_skal.GetAttribute("simulation") == "1") 
                            {
                                comm.AddParameter(idx = idx + 1, 27, true, IndexBytes("3,250," + mblockNr.ToString() + ",2"));
                                comm.SetData(idx, mw_skal.GetAttribute("simulationValue"));
                            }
                        }
                    }
                    if (mbNode.Name.StartsWith("AB_"))
                    {
                        int abNr = int.Parse(mbNode.Name.Substring(3, 3));

                        XmlElement mw_phys = mbNode.SelectSingleNode("MW_phys") as XmlElement;
                        if (mw_phys != null)
                        {
                            if (mw_phys.GetAttribute("simulationEnabled") == "1")
                            {
                                comm.AddParameter(idx = idx + 1, 75, true, IndexBytes("0," + abNr.ToString() + ",3"));  // writeEnable=1, writeDisable=0
                                comm.SetData(idx, mw_phys.GetAttribute("simulation"));
                                if (mw_phys.GetAttribute("simulation") == "1")                                
                                {
                                    string units = "39";     // Distance Ablage;                                    
                                    comm.AddParameter(idx = idx + 1, 27, true, IndexBytes("0," + units + "," + abNr.ToString() + ",3"));
                                    comm.SetData(idx, mw_phys.GetAttribute("simulationValue"));
                                }
                            }
                        }
                        XmlElement mw_sw = mbNode.SelectSingleNode("MW_schalt") as XmlElement;
                        if (mw_sw != null)
                        {
                            if (mw_sw.GetAttribute("simulationEnabled") == "1")
                            {
                                comm.AddParameter(idx = idx + 1, 75, true, IndexBytes("0," + abNr.ToString() + ",3"));  // writeEnable=1, writeDisable=0
                                comm.SetData(idx, mw_sw.GetAttribute("simulation"));
                                if (mw_sw.GetAttribute("simulation") == "1")   
                                {
                                    string units = "251";      // Schaltausgang
                                    comm.AddParameter(idx = idx + 1, 27, true, IndexBytes("0," + units + "," + abNr.ToString() + ",3"));
                                    comm.SetData(idx, mw_sw.GetAttribute("simulationValue"));
                                }
                            }
                        }

                    }
                    if (mbNode.Name.StartsWith("EB_"))
                    {
                        int ebNr = int.Parse(mbNode.Name.Substring(3, 3));
                        XmlElement mw_sw = mbNode.SelectSingleNode("MW_schalt") as XmlElement;
                        if (mw_sw != null)
                        {
                            if (mw_sw.GetAttribute("simulationEnabled") == "1")
                            {
                                comm.AddParameter(idx = idx + 1, 75, true, IndexBytes("0," + ebNr.ToString() + ",1"));  // writeEnable=1, writeDisable=0
                                comm.SetData(idx, mw_sw.GetAttribute("simulation"));
                                if (mw_sw.GetAttribute("simulation") == "1")
                                {
                                    string units = "57";      //Eventausgang
                                    comm.AddParameter(idx = idx + 1, 27, true, IndexBytes("0," + units + "," + ebNr.ToString() + ",1"));
                                    comm.SetData(idx, mw_sw.GetAttribute("simulationValue"));
                                }
                            }
                        }
                    }

                }
                StateInitialized = true;
            }
            else
            {
                // This returns true once the write finishes successfully. A failed write ends the
                // job through SetErrorStat.
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                        simuIsOk = true;
                    else
                        SetErrorStat();
                }
            }
            return simuIsOk;
        }
    }
}
