/*
 * Runs a cyclic communication job that reads a device's dynamic values and, on request, writes the
 * device clock or simulation settings, then returns the results as one XML document. The
 * constructor and updateList build dynVarList, an XML list with one DynVal element per dynamic,
 * visible parameter plus an SB_001 block for the device time; every later step reads or writes
 * that shared document. Each doJob call moves a state machine from notStarted through optional
 * simulation writes, an optional HART command 0, a batched upload and optional time steps to done,
 * and returns while a packet is still pending so that a later call can poll it. Job parameters
 * queued by SetJobParameter are applied only at the start of a round. restart sends a finished job
 * back to notStarted, and GetSpecificData formats the raw values, statuses, simulation flags and
 * units for the caller.
 */
using System;
using System.Collections;
using System.Xml;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    #region CommJobDynValuesP3

    /// <summary>
    /// Flags such as releaseRequest, pauseRequest, jobDone, Success, lastError, progress and
    /// devDataChanged are not declared in this class and come from CommJob. The fields below keep
    /// this job's progress between doJob calls, because one step may span several calls while a
    /// packet is pending.
    /// </summary>
    public class CommJobDynValuesP3 : CommJob
    {
        /// <summary>
        /// Raised by setTime and setTimeV2 with the name "TimeFormat", the new format value and
        /// false. It fires when the download packet has been built, which is before the device has
        /// confirmed the write, and only when a handler is attached.
        /// </summary>
        internal event EditVariableEventDelegate OnEditVariable;
        /// <summary>
        /// Written as the status of a DynVal whose value was read successfully, either through
        /// SetVariable or through HART command 0.
        /// </summary>
        const string statusOnline = "3";
        /// <summary>
        /// Status of a DynVal that has not been read yet or whose parameter read failed; updateList
        /// sets it on every new element.
        /// </summary>
        const string statusDefault = "1";

        /// <summary>
        /// Keeps, per UI id, the names of the values that UI wants read. The constructor seeds it
        /// from the job's SpecificData, and RequestParameter job parameters update it; setActive
        /// asks it which values to mark active.
        /// </summary>
        RequestManager requestManager = new RequestManager();

        /// <summary>
        /// Chosen once in the constructor from the device type, this supplies the three parameter
        /// indices that the time steps use for format, time and the set trigger.
        /// </summary>
        private Vvo3IndexNo vvo3Index;

        #region  Jobl status

        /// <summary>
        /// Steps of the doJob switch. Steps that wait on a packet either have their own waiting
        /// state or use stateInitialized inside a helper to tell building the packet apart from
        /// polling it.
        /// </summary>
        private enum States
        {
            notStarted,
            standardParameter,
            waitingStandardParameter,
            HartCmd0,
            waitingHartCmd0,
            simulationSet,
            simulationRanges,
            simulationGet,
            setTime,
            getTime,
            setTimeV2,
            getTimeV2,
            done
        }

        /// <summary>
        /// Holds the current step between doJob calls; restart only moves it from done back to
        /// notStarted.
        /// </summary>
        private States state = States.notStarted;
        /// <summary>
        /// False means the helper of the current step must still build and send its packet; true
        /// means it only polls. Every transition into a helper-driven state resets it to false,
        /// otherwise the helper would poll an old packet.
        /// </summary>
        private bool stateInitialized = false;
        /// <summary>
        /// Status of the last finished packet from any step, including the time and simulation
        /// steps. Most steps accept 0 and 1 as success, and GetSpecificData uses commStatus &lt;= 1
        /// to choose between normal and error output.
        /// </summary>
        private int commStatus;
        #endregion

        /// <summary>
        /// Root DynValues holds DynVal elements and one SB_001 element. Every loop that uses the
        /// path DynValues/DynVal therefore skips the time entries, which only AddTimeToXml, getTime
        /// and getTimeV2 touch.
        /// </summary>
        private XmlDocument dynVarList;
        /// <summary>
        /// Upload items of the current round. The standardParameter step fills it, and the
        /// waitingStandardParameter step reads it back in the same order to match the answers to
        /// the requests.
        /// </summary>
        private ArrayList items;

        /// <summary>
        /// The job's own InstanceVariables instance, filled by Merge, against which visibility,
        /// units, labels and time offsets are evaluated.
        /// </summary>
        private InstanceVariables devData;
        /// <summary>
        /// Pending device data from NewDevData. It is merged into devData only at the next
        /// standardParameter step, and the list is then rebuilt.
        /// </summary>
        private InstanceVariables newDevData;

        private Parameters parList;
        private Transactions transactionsList;

        /// <summary>
        /// Current packet. Each step replaces it through NextCommPacket. It is released and set to
        /// null on cancel or pause.
        /// </summary>
        private CommPacket comm;
        /// <summary>
        /// Separate HART packet, used only for command 0 when the device lacks the HartDeviceState
        /// parameter.
        /// </summary>
        private HartCommunication commHart = null;
        private DtmContext context;

        /// <summary>
        /// Queue of raw XML strings. SetJobParameter adds to it and checkNewParameter drains it,
        /// both under lock(this).
        /// </summary>
        private ArrayList newJobParameterXml;

        /// <summary>
        /// When false and the device supports dynamic diagnoses, updateList leaves out the
        /// UserMinMax and ServiceMinMax values. An AdditionalDiagnosisInfo job parameter switches
        /// it.
        /// </summary>
        bool loadAddDiagnosisInfo = false;

        /// <summary>
        /// Set by a SetTime job parameter and cleared by setTime or setTimeV2 once their packet has
        /// completed.
        /// </summary>
        private bool setTimeRequest = false;
        /// <summary>
        /// Offset in seconds that is added to the PC time to form the clock value written to the
        /// device.
        /// </summary>
        private double newTimeDifference = 0;

        /// <summary>
        /// Fixed in the constructor from P3Functions.IsTimeUploadSupported. When it is false, a
        /// round ends right after the standard upload and never touches the clock.
        /// </summary>
        private bool isTimeUploadSupported = false;
        /// <summary>
        /// When false, getTime and getTimeV2 skip the device read and only copy the cached values
        /// into SB_001. A clock write sets it to true so that the new time is read back.
        /// </summary>
        private bool newTimeUploadRequired = false;
        /// <summary>
        /// Set after each successful time read and cleared by GetActualTimeDifference, so that
        /// caller sees each measured difference once.
        /// </summary>
        private bool actualTimeLoaded = false;
        /// <summary>
        /// Device time minus PC time in seconds, from the last successful read.
        /// </summary>
        private double actualTimeDifference = 0;
        /// <summary>
        /// Incremented after every successful time read and written to the timeUploadCount
        /// attribute, so each read changes the published counter.
        /// </summary>
        private int timeUploadCount = 123;
        /// <summary>
        /// Format value taken from the SetTime parameter; 1 selects the 12-hour conversion when the
        /// clock is written.
        /// </summary>
        private int newTimeFormat;
        private int newWeekDay;
        /// <summary>
        /// Format value last read from the device, published as the timeFormat attribute.
        /// </summary>
        private int currentTimeFormat = 0;
        /// <summary>
        /// Weekday last read by getTimeV2, published as the weekDay attribute; it stays at its
        /// initial value for devices that are not V2.
        /// </summary>
        private int currentWeekDay = 1;

        /// <summary>
        /// Simulatable values returned by SimulationValuesList, refreshed in each updateList run.
        /// It starts as an empty array so that loops over it run zero times before the first build.
        /// </summary>
        private SimulationItem[] simulst = new SimulationItem[] { };

        /// <summary>
        /// The DynValues or SimulationOff XML that the next simulationSet step sends.
        /// </summary>
        private string newSimulationXml;
        /// <summary>
        /// Set when a DynValues job parameter or a release with active simulation arrives.
        /// notStarted then routes to simulationSet, which clears it after success.
        /// </summary>
        private bool simulationChanged = false;
        /// <summary>
        /// Once the min and max ranges have been read, later simulation writes skip the
        /// simulationRanges step. It is cleared when an item's active state toggles.
        /// </summary>
        private bool simulationRangesLoaded = false;
        /// <summary>
        /// Copy of dynVarList taken before CommSimulationSet changes it in place, restored if the
        /// write fails.
        /// </summary>
        private string simulationListBackup;

        /// <summary>
        /// Copies the device data, applies an initial request list, builds dynVarList, picks the
        /// time index set from the device type and reads whether time upload is supported. context
        /// and parList must be assigned before updateList runs, because the list is built from
        /// them.
        /// </summary>
        public CommJobDynValuesP3(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            this.jobType = JobTypes.dynamicValues;
            this.state = States.notStarted;

            this.items = new ArrayList();

            // The job keeps its own InstanceVariables instance filled by Merge rather than the
            // caller's object, so a later NewDevData merges into this instance only.
            this.devData = new InstanceVariables(true);
            this.devData.Merge(devData);

            this.parList = parList;
            this.transactionsList = transactionsList;

            this.context = context;

            this.devDataChanged = false;
            this.actualTimeLoaded = false;
            this.timeUploadCount = 123;
            this.currentTimeFormat = 0;
            this.currentWeekDay = 1;

            // A null or empty SpecificData leaves the request manager empty. Otherwise it must be
            // XML, and RequestManager.Set takes it only when its root is RequestParameter.
            if (initData.SpecificData != null)
            {
                if (initData.SpecificData != "")
                {
                    XmlDocument dynValList = new XmlDocument();
                    dynValList.LoadXml(initData.SpecificData);
                    requestManager.Set(dynValList);
                }
            }
               
            // Builds dynVarList and simulst for the first time; doJob and GetSpecificData both
            // rely on the document existing.
            updateList();

            newJobParameterXml = new ArrayList();

            simulationRangesLoaded = false;

            // The checks run in this order and the first match wins, with Bar as the fallback for
            // any other device type. The Flex and Fmcw sets carry the same index values.
            if (P3Functions.IsFlex(context.DeviceTypeId))
                vvo3Index = new Vvo3IndexNoFlex();
            else if (P3Functions.IsPuls(context.DeviceTypeId))
                vvo3Index = new Vvo3IndexNoPuls();
            else if (P3Functions.IsFmcw(context.DeviceTypeId) || P3Functions.IsAura(context.DeviceTypeId) || P3Functions.IsPuls4x(context.DeviceTypeId) 
                || P3Functions.IsPuls42(context.DeviceTypeId) || P3Functions.IsTrac(context.DeviceTypeId) || P3Functions.IsAirG2(context.DeviceTypeId))
                vvo3Index = new Vvo3IndexNoFmcw();
            else
                vvo3Index = new Vvo3IndexNoBar();
            
            P3Functions func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            isTimeUploadSupported = func.IsTimeUploadSupported();
            // Starting with true makes the first round read the clock whenever the device supports
            // it.
            newTimeUploadRequired = isTimeUploadSupported;
        }

        /// <summary>
        /// Only stores the new data and raises devDataChanged. The running round keeps its list,
        /// and the merge and rebuild happen at the next standardParameter step.
        /// </summary>
        public override void NewDevData(InstanceVariables newDevData)
        {
            this.newDevData = new InstanceVariables(true);
            this.newDevData.Merge(newDevData);
            this.devDataChanged = true;
        }

        /// <summary>
        /// May be called while the job runs; each string is queued and takes effect at the next
        /// notStarted step.
        /// </summary>
        public override void SetJobParameter(string jobParameterXml)
        {
            // Uses the same lock object as checkNewParameter, so adding and draining the queue do
            // not interleave.
            lock (this)
            {
                newJobParameterXml.Add(jobParameterXml);
            }
        }

        /// <summary>
        /// Each call handles a release, a pause or the normal step loop. Within the loop, a step
        /// that sets repeat runs the next state in the same call; a step that waits on a packet, or
        /// that moves on without setting repeat, ends the call, and the next doJob call continues
        /// from the stored state.
        /// </summary>
        protected override void doJob()
        {
            bool repeat = false;

            // A release is not handled while state is simulationSet, so a simulation packet
            // already built is finished first. Setting state to simulationSet here means the next
            // call skips this branch and runs the switch-off through the normal loop.
            if (this.releaseRequest && state != States.simulationSet)
            {
                if (comm != null)
                {
                    comm.Release();
                    comm = null;
                }

                // With simulation still to be switched off, a SimulationOff request is queued
                // instead of cancelling at once; otherwise the job ends as canceled.
                if (ReleaseActionRequired)
                {
                    newSimulationXml = "<SimulationOff/>";
                    simulationChanged = true;
                    stateInitialized = false;
                    state = States.simulationSet;
                }
                else
                {
                    state = States.done;
                    this.lastError = "Canceled";
                    this.Success = false;
                    this.jobDone = true;
                }
            }
            else if (this.pauseRequest)
            {
                if (comm != null)
                {
                    comm.Release();
                    comm = null;
                }

                state = States.done;
                this.lastError = "";
                this.Success = true;
                this.jobDone = true;
                return;
            }
            else
            {
                do
                {
                    repeat = false;
                    switch (state)
                    {
                        // Pending job parameters are applied here, once per round. A pending
                        // simulation change runs before any reading, so the values of this round
                        // already reflect it.
                        case States.notStarted:
                            this.pauseRequest = false;
                            checkNewParameter();  // für Aktualisierung nach jeder Runde
                            stateInitialized = false;
                            if (simulationChanged)
                            {
                               state = States.simulationSet;
                            }
                            else
                                state = States.HartCmd0;
                            repeat = true;
                            break;
                        // On a HART parent bus, a device without the HartDeviceState VVO3
                        // parameter has its state read through HART command 0. That is exactly the
                        // case in which updateList adds the synthetic HartDeviceState element.
                        case States.HartCmd0:
                            if (commServer.GetBusTypeParent() == "HART")
                            {
                                P3Functions func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                                
                                if (func.HartDeviceStateVvo3ParameterSupported(new DtmMethodArgument(devData, context, null , 0, parList)))
                                    state = States.standardParameter;
                                else
                                {
                                    commHart = this.commServer.NewHartCommunication(0);
                                    state = States.waitingHartCmd0;
                                }
                            }
                            else
                            {
                                state = States.standardParameter;
                            }
                            repeat = true;
                            break;
                        // No repeat is set in this case, so even after success the standard upload
                        // starts on the next doJob call. A pending poll just returns.
                        case States.waitingHartCmd0:
                            if (commHart.PollAsync())
                            {
                                commStatus = commHart.GetCommStatus();
                                if (commStatus == 0 || commStatus == 1)
                                {
                                    // The element exists because updateList adds it under the same
                                    // HartDeviceStateVvo3ParameterSupported condition that led
                                    // here.
                                    XmlElement var = dynVarList.DocumentElement.SelectSingleNode("DynVal[@name=\"HartDeviceState\"]") as XmlElement;
                                    var.SetAttribute("valueStr", commHart.GetDeviceStatus().ToString());
                                    var.SetAttribute("status", statusOnline);
                                                                                state = States.standardParameter;
                                }
                                else
                                {
                                    // Errors use the form "E" plus status, a newline and the error
                                    // text; status 7 gives "E7" followed by the text on a new
                                    // line.
                                    lastError = "E" + commHart.GetCommStatus().ToString() + "\n" + commHart.GetErrorText();
                                    this.Success = false;
                                    state = States.done;
                                }
                            }

                            break;

                        // Pending device data is merged before the active flags are set, because
                        // updateList replaces every element and would drop them; simulation
                        // attributes survive the rebuild.
                        case States.standardParameter:
                            if (this.devDataChanged)
                            {
                                this.devData.Merge(newDevData);
                                updateList();
                                this.devDataChanged = false;
                            }

                            // Marks which DynVals are read this round; getUploadItemList sends
                            // only those marked active.
                            setActive();

                            // Builds one upload packet for the whole round, with one entry per
                            // distinct transaction rather than per value.
                            comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                            items = getUploadItemList();

                            for (int i = 0; i < items.Count; i++)
                            {
                                upDownloadItemP3 ui = items[i] as upDownloadItemP3;

                                VvoG3Transaction trans = ui.LinkedTransaction;

                                // Subindex 0 uses the overload without a subindex, so the whole
                                // transaction is requested.
                                if (ui.SubIndex == 0)
                                    comm.AddParameterG3(ui.CommIndex, trans.Index);
                                else
                                    comm.AddParameterG3(ui.CommIndex, trans.Index, ui.SubIndex);
                            }

                            state = States.waitingStandardParameter;
                            repeat = true;
                            break;
                        // The answer is split back to the DynVals item by item, in the order in
                        // which the requests were added.
                        case States.waitingStandardParameter:
                            if (comm.PollAsync())
                            {
                                commStatus = comm.GetCommStatus();
                                if (commStatus == 0 || commStatus == 1)
                                {

                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        upDownloadItemP3 ui = items[i] as upDownloadItemP3;
                                        SetVariable(comm, ui);
                                    }

                                    // The time steps run only on supported devices. A pending
                                    // SetTime request goes to the write step first, otherwise to
                                    // the read step; V2 devices use the layout with a weekday.
                                    if (isTimeUploadSupported)
                                    {
                                        if (setTimeRequest)
                                        {
                                            this.stateInitialized = false;
                                            if (IsTimeParameterV2())
                                                state = States.setTimeV2;
                                            else
                                                state = States.setTime;
                                        }
                                        else
                                        {
                                            this.stateInitialized = false;
                                            if (IsTimeParameterV2())
                                                state = States.getTimeV2;
                                            else
                                                state = States.getTime;
                                        }
                                    }
                                    else 
                                    {
                                        this.stateInitialized = false;
                                        this.Success = true;
                                        state = States.done;
                                    }
                                    
                                }
                                else
                                {
                                    // A failed upload ends the round and makes GetSpecificData
                                    // emit the error form, because commStatus is now above 1.
                                    lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                    this.Success = false;
                                    state = States.done;
                                }
                                repeat = true;
                            }

                            break;
                        // After a write, the read step is forced by newTimeUploadRequired so that
                        // the clock just set is read back.
                        case States.setTime:
                            if (setTime())
                            {
                                repeat = true;
                                state = States.getTime;
                                newTimeUploadRequired = true;
                                stateInitialized = false;
                                this.Success = true;
                            }
                            break;
                        // A failed read sets state to done inside getTime and returns false, so
                        // done runs on the next call.
                        case States.getTime:
                            if (getTime())
                            {
                                repeat = true;
                                if (setTimeRequest)
                                {
                                    state = States.setTime;
                                }
                                else
                                {
                                    state = States.done;
                                }
                                stateInitialized = false;
                                this.Success = true;
                            }
                            break;
                        case States.setTimeV2:
                            if (setTimeV2())
                            {
                                repeat = true;
                                state = States.getTimeV2;
                                newTimeUploadRequired = true;
                                stateInitialized = false;
                                this.Success = true;
                            }
                            break;
                        case States.getTimeV2:
                            if (getTimeV2())
                            {
                                repeat = true;
                                if (setTimeRequest)
                                {
                                    state = States.setTimeV2;
                                }
                                else
                                {
                                    state = States.done;
                                }
                                stateInitialized = false;
                                this.Success = true;
                            }
                            break;

                        // CommSimulationSet returns true once nothing is left to send or its
                        // packet finished with status 0 or 1; on failure it sets done itself. The
                        // ranges are read only while simulationRangesLoaded is false.
                        case States.simulationSet:
                            if (simulationChanged)
                            {
                                // PrimaryValue Simulation setzen

                                if (CommSimulationSet())
                                {
                                    this.stateInitialized = false;
                                    this.simulationChanged = false;

                                    // RangeValues holen
                                    if (simulationRangesLoaded)
                                        state = States.standardParameter;
                                    else
                                        state = States.simulationRanges;
                                }
                            }
                            else
                                state = States.standardParameter;
                            // No repeat is set in this case, so the next state runs on the
                            // following doJob call.
                            break;

                        // Any finished poll counts here, so the ranges are marked loaded even when
                        // the read returned an error status.
                        case States.simulationRanges:
                            if (SimulationRanges())
                            {
                                simulationRangesLoaded = true;
                                state = States.standardParameter;
                            }

                            break;
                        // Reports 100 percent and ends the job; restart can then reopen it for
                        // another round.
                        case States.done:
                            progress = new ProgressInfo(jobType, "", 100, false);
                            jobDone = true;
                            break;
                    }
                }
                while (repeat);
            }

        }

        /// <summary>
        /// Only a finished job is reopened; any other state is left untouched so that a step in
        /// progress keeps its packet.
        /// </summary>
        protected override void restart()
        {
            if (state == States.done)
                state = States.notStarted;
        }

        /// <summary>
        /// Releases the current packet if there is one; state and flags are not changed.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                this.comm.Release();
            }
        }

        /// <summary>
        /// Turns dynVarList into the result for the caller. With commStatus at most 1, raw values
        /// are formatted and simulation flags, value statuses and dynamic units are added;
        /// otherwise every value is blanked and an error is reported.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            P3Functions func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);

            int activeSimulation = 0;

            CsrDynValues dynVal = new CsrDynValues();

            
            // Local time in ticks marks when this snapshot was taken; it is written in both the
            // normal and the error form.
            dynVarList.DocumentElement.SetAttribute("time", DateTime.Now.Ticks.ToString());
            
            // commStatus comes from the last finished packet of any step, so a failed time or
            // simulation read also leads to the error form.
            if (commStatus <= 1)
            {
                dynVal.Status = "0";
                string NamurState = "";
                XmlElement zalvarenStateElement = null;

                dynVarList.DocumentElement.SetAttribute("commError", "0");

                // The first pass sets valueStrFm for each DynVal from its format code. The tests
                // form an else-if chain, so a value with format 4, 9 or 11 never uses formatInfo.
                foreach (XmlNode parNode in dynVarList.SelectNodes("DynValues/DynVal"))
                {
                    XmlElement parElement = parNode as XmlElement;

                    // The match is done on strings. The format attribute exists on every DynVal,
                    // because updateList always writes it, even as "".
                    if (parNode.Attributes.GetNamedItem("format").Value == "4") // VvsCodeFormat
                    {
                        parElement.SetAttribute("valueStrFm", parElement.GetAttribute("valueStr"));
                    }
                    else if (parNode.Attributes.GetNamedItem("format").Value == "9") // VARIANT_minMaxBitField
                    {
                        string valueStr = "OK";
                        int val = DtmMethodsBase.IntParse(parElement.GetAttribute("valueStr"));
						if ((val & ~0x08) != 0)
                        {
                            valueStr = dictionary.Text("149");
                        }
                        parElement.SetAttribute("valueStrFm", valueStr);
                        // ZalvarenState is remembered here only when its format is 9; its text is
                        // replaced after the loop, once NamurState is known.
                        if (parNode.Attributes.GetNamedItem("name").Value == "ZalvarenState")
                        {
                            zalvarenStateElement = parElement;
                        }

                    }
                    else if (parNode.Attributes.GetNamedItem("format").Value == "11") // VARIANT_timestamp
                    {
                        // The value counts seconds from 1970-01-01 00:00:00. For example, 86400
                        // becomes 1970-01-02 00:00:00 in the current culture's format, while 0 or
                        // a negative value shows "---".
                        int ts = DtmMethodsBase.IntParse(parElement.GetAttribute("valueStr"));
                        if (ts > 0)
                        {
                            DateTime d = new DateTime( 1970, 1 , 1 ,0,0,0);
                            d = d.AddSeconds(ts);
                            parElement.SetAttribute("valueStrFm", d.ToString());
                        }
                        else
                            parElement.SetAttribute("valueStrFm", "---");
                    }
                    else if (parNode.Attributes.GetNamedItem("formatInfo").Value != "")
                    {
                        // formatInfo gives the number of decimals; int.Parse is safe here because
                        // updateList writes either "" or a number that is not negative.
                        int dec = int.Parse(parNode.Attributes.GetNamedItem("formatInfo").Value);
                        double val = DtmMethodsBase.DoubleParse(parElement.GetAttribute("valueStr"));
                        parElement.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(val, dec));
                    }
                    else
                    {
                        // Values without special formatting show the raw string, unless a
                        // measured-value list function applies and the parameter carries a
                        // ListFunction property; then the text comes from FormattedVariableValue.
                        parElement.SetAttribute("valueStrFm", parElement.GetAttribute("valueStr"));
                        string name = parNode.Attributes.GetNamedItem("name").Value;
                        if (func.IsMeasuredValueListFunction(name))
                        {
                            Parameter newPar = this.parList.Items.GetItemByName(name);
                            
                            if (newPar != null)
                            {
                                if (newPar.PropertyList.GetItemByName("ListFunction")!= null)
                                {
                                    string valueStr = DocumentationUtil.FormattedVariableValue(name, this.context, devData, newPar, dictionary, 0);
                                    parElement.SetAttribute("valueStrFm", valueStr);
                                }
                            }
                        }
                    }

                    // NamurState is collected during the loop because the ZalvarenState text needs
                    // it afterwards.
                    if (parNode.Attributes.GetNamedItem("name").Value == "NamurState")
                    {
                        // The attribute value is read directly, so a NamurState element without
                        // valueStr would throw.
                        NamurState = parElement.Attributes.GetNamedItem("valueStr").Value;
                    }
                   
                }

                // A ZalvarenState of "0" keeps the text from the format-9 pass. Any other value
                // gets the status text that GetStatusId builds from both state numbers, where an
                // empty NamurState string is passed to IntParse.
                if (zalvarenStateElement != null)
                {
                    if (zalvarenStateElement.GetAttribute("valueStr") != "0")
                    {
                        string valueStr = func.GetStatusId(arg,
                            DtmMethodsBase.IntParse(zalvarenStateElement.GetAttribute("valueStr")),
                            DtmMethodsBase.IntParse(NamurState));

                        zalvarenStateElement.SetAttribute("valueStrFm", valueStr);
                    }
                }

                // Flags each simulatable value that is present in the list. A separate "available"
                // value equal to "1" marks it active; without such a value, bit 0x08 of its status
                // reference decides, after a PB or FF conversion. Any active value sets the root
                // simulation attribute to 1.
                if (simulst != null)
                {
                    for (int i = 0; i < simulst.Length; i++)
                    {
                        XmlElement valNamed = (XmlElement)this.dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + simulst[i].Name + "\"]");
                        if (valNamed != null)
                        {
                            string availableName = func.GetSimulationValueName(arg, simulst[i].Name);
                            // An empty name means no "available" value exists for this item, so
                            // the status-reference path below is used.
                            if (availableName != "")
                            {
                                XmlElement valAvailableEle = (XmlElement)this.dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + availableName + "\"]");

                                if (valAvailableEle != null)
                                {
                                    if (valAvailableEle.GetAttribute("valueStr") == "1")
                                    {
                                        activeSimulation = 1;
                                        valNamed.SetAttribute("simulationActive", "1");
                                    }
                                    else
                                    {
                                        valNamed.SetAttribute("simulationActive", "0");
                                    }
                                }
                            }
                            else
                            {
                                string refStatus = valNamed.GetAttribute("statusReference");
                                string busType = valNamed.GetAttribute("busType");

                                if (refStatus != "")
                                {
                                    XmlElement valRefEle = (XmlElement)this.dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + refStatus + "\"]");

                                    if (valRefEle != null)
                                    {
                                        string refValString = valRefEle.GetAttribute("valueStr");
                                        if (refValString != "")
                                        {
                                            // The bus-specific conversion receives the whole
                                            // document and the simulated item's name, and must
                                            // return a number that IntParse understands.
                                            if (busType == "PB")
                                                refValString = func.PaOutSimulationToVvoStatus(arg, dynVarList, simulst[i].Name, refValString);
                                            if (busType == "FF")
                                                refValString = func.FfOutSimulationToVvoStatus(arg, dynVarList, simulst[i].Name, refValString);


                                            int val = DtmMethodsBase.IntParse(refValString);
                                            if ((val & 0x08) == 0) //Simulation
                                            {
                                                valNamed.SetAttribute("simulationActive", "0");
                                            }
                                            else
                                            {
                                                if (activeSimulation == 0)
                                                    valNamed.SetAttribute("simulationActive", "1");
                                                activeSimulation = 1;
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }

                // The second pass copies each referenced status, converted for PB or FF, into
                // valueStatus. The displayed value becomes "---" when bit 0x01 is set and 0x10 is
                // clear; for example, 0x01 gives "---", while 0x11 and 0x00 keep the formatted
                // value.
                foreach (XmlElement parElement in dynVarList.SelectNodes("DynValues/DynVal"))
                {

                    if (parElement != null)
                    {
                        string refStatus = parElement.GetAttribute("statusReference");
                        string busType = parElement.GetAttribute("busType");

                        if (refStatus != "")
                        {
                            // The status reference names another DynVal; if that DynVal is missing
                            // from the list, this value keeps its valueStatus from SetVariable,
                            // which is "".
                            XmlElement valRefEle = (XmlElement)this.dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + refStatus + "\"]");

                            if (valRefEle != null)
                            {
                                string refValString = valRefEle.GetAttribute("valueStr");
                                if (busType == "PB")
                                    refValString = func.PaOutStatusToVvoStatus(refValString);
                                if (busType == "FF")
                                    refValString = func.FfOutStatusToVvoStatus(refValString);

                                int val = DtmMethodsBase.IntParse(refValString);
                                if ((val & 0x01) == 1 && (val & 0x10) == 0) // Flag = "B" und Flag != "O"
                                {
                                    parElement.SetAttribute("valueStrFm", "---");
                                }

                                parElement.SetAttribute("valueStatus", refValString);
                            }

                        }
                    }
                }

                // The third pass resolves units that depend on a dynamic unit-code value read in
                // the same round. The unit-code value must be active to have a current valueStr;
                // otherwise it keeps its last or empty value.
                UnitList unitList = func.GetUnitList(arg);
                foreach (XmlElement parElement in dynVarList.SelectNodes("DynValues/DynVal"))
                {
                    if (parElement.GetAttribute("dynamicUnitReference") != "")
                    {
                        XmlElement valRefEle = (XmlElement)this.dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + parElement.GetAttribute("dynamicUnitReference") + "\"]");

                        if (valRefEle != null)
                        {
                            parElement.SetAttribute("unitCode", valRefEle.GetAttribute("valueStr"));
                            int unitCodeInt = DtmMethodsBase.IntParse(valRefEle.GetAttribute("valueStr"));
                            parElement.SetAttribute("unitStr", unitList.Unit(unitCodeInt));

                        }
                    }
                }


                // The root simulation flag is recomputed from the passes above, replacing the
                // value that updateList derived from the old attributes.
                dynVarList.DocumentElement.SetAttribute("simulation", activeSimulation.ToString());
                // InnerXml of the whole document includes the SB_001 time block together with the
                // DynVal elements.
                dynVal.XmlData = dynVarList.InnerXml;
                res.SpecificData = dynVal;
            }
            else
            { 
                // Fehlerbehandlung
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), this.lastError);

                // The error form blanks every DynVal, shows "---" and writes 128 as both status
                // attributes. The SB_001 time block is not on that path and keeps its last
                // content.
                dynVarList.DocumentElement.SetAttribute("commError", "1");
                foreach (XmlElement parElement in dynVarList.SelectNodes("DynValues/DynVal"))
                {
                    parElement.SetAttribute("valueStr", "");
                    parElement.SetAttribute("valueStrFm", "---");
                    parElement.SetAttribute("status", "128");
                    parElement.SetAttribute("parameterStatus", "128");
                }
                dynVal.XmlData = dynVarList.InnerXml;
                dynVal.Status = commStatus.ToString();
                res.SpecificData = dynVal;
            }
        }

        #region XML-Handling

        /// <summary>
        /// Copies the cached time difference, read counter, format and weekday into
        /// SystemTimeDifference. The element always exists because updateList appends SB_001 on
        /// every build; format "0" rounds to whole seconds, so 12.6 is written as "13".
        /// </summary>
        private void AddTimeToXml()
        {
            XmlElement sb001Data = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SystemTimeDifference");
            sb001Data.Attributes.GetNamedItem("valueStr").Value = actualTimeDifference.ToString("0");
            sb001Data.Attributes.GetNamedItem("valueStrFm").Value = actualTimeDifference.ToString("0");

            sb001Data.Attributes.GetNamedItem("timeUploadCount").Value = timeUploadCount.ToString("0");
            sb001Data.Attributes.GetNamedItem("timeFormat").Value = currentTimeFormat.ToString();
            sb001Data.Attributes.GetNamedItem("weekDay").Value = currentWeekDay.ToString();
        }

        /// <summary>
        /// XMl-Definition
        /// </summary>
        private void updateList()
        {
            // Rebuilds dynVarList from parList. The old document is saved first so that each
            // value's simulation state survives, a fresh DynValues root is created, and one DynVal
            // with unit, format, status-reference, simulation, bus and label attributes is
            // appended per dynamic, visible parameter, followed by HartDeviceState when needed and
            // the SB_001 block.
            int activeSimulation = 0;

            // On the first build there is no old list and the document stays empty;
            // SelectSingleNode on it finds nothing, so defaults apply.
            XmlDocument oldDynValues = new XmlDocument();

            if (dynVarList != null)
            {
                if (dynVarList.DocumentElement != null)
                {
                    oldDynValues.LoadXml(dynVarList.OuterXml);
                }
            }

            dynVarList = new XmlDocument();
            dynVarList.LoadXml("<DynValues simulation=\"0\" commError=\"0\"/>");

            XmlElement parXml;

            P3Functions func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, 0, parList);

            // Refreshed on each rebuild, because the set of simulatable values may depend on the
            // current device data.
            this.simulst = func.SimulationValuesList(arg);
            // Numbers only the elements that are appended, 0, 1, 2 and so on in document order;
            // skipped parameters leave no gap.
            int DataNo = 0;

            

            for (int i = 0; i < this.parList.Items.Count; i++)
            {
                Parameter par = this.parList.Items[i];

                if ((bool)par.GetPropertyValue("Dynamic", false))
                {
                    // Visibility is evaluated against the job's current devData, so it can change
                    // on each rebuild.
                    if (!(bool)par.GetPropertyValue("Visible", context, devData, dictionary, "", 0, true, parList))
                        continue;   // für Runtime nicht anzeigen

                    // Unless enabled, the min-max values are left out of the list and therefore
                    // never read, but only on devices that support dynamic diagnoses.
                    if (!loadAddDiagnosisInfo && addDiagInfo(par.Name) && func.IsDynamicDiagnosesSupported())
                    {
                        continue;   // Min-Max-Werte der Filterfunktion besser nur bei Bedarf lesen
                    }

                    parXml = dynVarList.CreateElement("DynVal");
                    parXml.SetAttribute("name", par.Name);
                    parXml.SetAttribute("transaction", par.TransactionName);
                    parXml.SetAttribute("no", DataNo.ToString());
                    parXml.SetAttribute("status", statusDefault);
                    parXml.SetAttribute("active", "0");
                    parXml.SetAttribute("valueStr", "");
                    parXml.SetAttribute("valueStrFm", "");
                    DataNo++;

                    // A UnitCode that refers to a dynamic variable is resolved at read time
                    // through dynamicUnitReference in GetSpecificData; otherwise the unit is fixed
                    // now.
                    ElementPropertyReference unitCodeVarRef = par.PropertyList.GetItemByName("UnitCode") as ElementPropertyReference;

                    bool readValuesFromVariable = true;


                    if (unitCodeVarRef != null)
                    {
                        Parameter unitCodeVar = this.parList.Items.GetItemByName(unitCodeVarRef.VariableReference);
                        if (unitCodeVar != null)
                        {
                            if ((bool)unitCodeVar.GetPropertyValue("Dynamic", false))
                            {
                                parXml.SetAttribute("dynamicUnitReference", unitCodeVarRef.VariableReference);
                                readValuesFromVariable = false;
                            }
                        }
                    }
                    int unitCode = 0;
                    if (readValuesFromVariable)
                    {
                        unitCode = (int)par.GetPropertyValue("UnitCode", context, devData, null, "", 0, 0);
                        parXml.SetAttribute("unitCode", unitCode.ToString());
                        // Unit code 0 falls back to the parameter's textual Unit property; any
                        // other code is looked up in the device's unit list.
                        if (unitCode == 0)
                        {
                            parXml.SetAttribute("unitStr", (string)par.GetPropertyValue("Unit", context, devData, null, "", 0, ""));
                        }
                        else
                        {
                            UnitList unitList2 = func.GetUnitList(arg);
                            parXml.SetAttribute("unitStr", unitList2.Unit(unitCode));
                        }
                    }
                    else
                    {
                        parXml.SetAttribute("unitStr", "");
                        parXml.SetAttribute("unitCode", "0");
                    }

                    // A missing Format or FormatInfo yields -1 and is stored as "", which
                    // GetSpecificData treats as no special formatting.
                    int fmt = (int)par.GetPropertyValue("Format", context, devData, null, "", 0, -1);
                    if (fmt >= 0)
                        parXml.SetAttribute("format", fmt.ToString());
                    else
                        parXml.SetAttribute("format", "");

                    fmt = (int)par.GetPropertyValue("FormatInfo", context, devData, null, "", 0, -1);
                    if (fmt >= 0)
                        parXml.SetAttribute("formatInfo", fmt.ToString());
                    else
                        parXml.SetAttribute("formatInfo", "");


                    parXml.SetAttribute("statusReference", "");
                    ElementPropertyReference statusRef = par.PropertyList.GetItemByName("StatusReference") as ElementPropertyReference;
                    if (statusRef != null)
                        parXml.SetAttribute("statusReference", statusRef.VariableReference);

                    parXml.SetAttribute("simulationActive", "0");
                    parXml.SetAttribute("simulationEnabled", "0");
                    parXml.SetAttribute("simulationValue", "0");
                    // Default simulation range until SimulationRanges or the carried-over old
                    // attributes replace it.
                    parXml.SetAttribute("simulationMin", "-100");
                    parXml.SetAttribute("simulationMax", "100000");

                    string simulationUnitStr = parXml.GetAttribute("unitStr");

                    // For the PA and FF function-block outputs, the simulation unit is the block's
                    // input unit rather than the unit of the displayed value.
                    switch (par.Name)
                    {
                        case "PA_FB1_Out_Value":
                        case "PA_FB2_Out_Value":
                        case "PA_FB3_Out_Value":
                            simulationUnitStr = func.GetPaFbOutInputUnit(arg, parXml.GetAttribute("name"));
                            break;
                        case "FF_FB1_Out_Value":
                        case "FF_FB2_Out_Value":
                        case "FF_FB3_Out_Value":
                            simulationUnitStr = func.GetFfFbOutInputUnit(arg, parXml.GetAttribute("name"));
                            break;
                    }

                    parXml.SetAttribute("simulationUnitStr", simulationUnitStr);

                    SimulationItem si = null;

                    // Linear search by name; the first matching SimulationItem wins.
                    if (simulst != null)
                    {
                        for (int j = 0; j < simulst.Length; j++)
                        {
                            if (simulst[j].Name == par.Name)
                            {
                                si = this.simulst[j];
                                break;
                            }
                        }
                    }

                    if (si != null)
                    {
                        parXml.SetAttribute("simulationEnabled", "1");
                        parXml.SetAttribute("simulationLabelId", si.TextId);
                        parXml.SetAttribute("simulationIndex", si.Vvo3Index.ToString());
                        parXml.SetAttribute("simulationRangeIndex", si.RangeVvo3Index.ToString());

                        // Carries the active flag, value and range from the previous list, so a
                        // rebuild caused by new device data or a diagnosis toggle does not lose
                        // the simulation state shown to the user.
                        if (oldDynValues != null)
                        {
                            XmlElement oldPar = (XmlElement)oldDynValues.SelectSingleNode("DynValues/DynVal[@name=\"" + par.Name + "\"]");
                            if (oldPar != null)
                            {
                                parXml.SetAttribute("simulationActive", oldPar.GetAttribute("simulationActive"));
                                parXml.SetAttribute("simulationValue", oldPar.GetAttribute("simulationValue"));
                                parXml.SetAttribute("simulationMin", oldPar.GetAttribute("simulationMin"));
                                parXml.SetAttribute("simulationMax", oldPar.GetAttribute("simulationMax"));

                                if (oldPar.GetAttribute("simulationActive") == "1")
                                    activeSimulation = 1;
                            }
                        }

                        // The loop current is simulatable only while LoopCurrentMode is not 0.
                        if (par.Name == "Current")
                        {
                            if (arg.Variables.GetVariable("LoopCurrentMode").ValueInt == 0)
                                parXml.SetAttribute("simulationEnabled", "0");
                        }
                    }

                    // The three checks run in order and the last true one wins; HART support
                    // resets the attribute to "". For example, PA and FF true with HART false
                    // gives "FF". With none true the attribute is absent, and GetAttribute then
                    // returns "".
                    if ((bool)par.GetPropertyValue("PAdeviceSupport", true))
                        parXml.SetAttribute("busType", "PB");
                    if ((bool)par.GetPropertyValue("FFdeviceSupport", true))
                        parXml.SetAttribute("busType", "FF");

                    if ((bool)par.GetPropertyValue("HARTdeviceSupport", true))
                        parXml.SetAttribute("busType", "");

                    // The label comes from DynValLabel first, then from the LabelId text, then
                    // from the plain Label property.
                    string label = func.DynValLabel(arg, par.Name);
                    if ( label =="")
                    {
                        string labelId = (string)par.GetPropertyValue("LabelId", context, devData, dictionary, "", 0, "");
                        if (labelId != "")
                            label = dictionary.Text(labelId);
                        else
                            label = (string)par.GetPropertyValue("Label", context, devData, dictionary, "", 0, ""); // durch GetCommDescription() ist Label nur bei Variablen gefüllt, sonst LabelId gesetzt
                    }

                    parXml.SetAttribute("label", label);

                    // SetVariable shifts the timestamps of elements with utcTime "1" by the
                    // measured clock difference.
                    if ((bool)par.GetPropertyValue("UTC-Time", false))
                        parXml.SetAttribute("utcTime", "1");
                    else
                        parXml.SetAttribute("utcTime", "0");

                    dynVarList.DocumentElement.AppendChild(parXml);
                                                 
                }
            }

            ZalvarenSubDeviceId sub = new ZalvarenSubDeviceId(context.DeviceTypeId);

            // The synthetic HartDeviceState element is added under the same condition that makes
            // doJob use HART command 0; it gets valueStr only when that command succeeds.
            if (!func.HartDeviceStateVvo3ParameterSupported(arg))
            {
                parXml = dynVarList.CreateElement("DynVal");
                parXml.SetAttribute("name", "HartDeviceState");
                parXml.SetAttribute("transaction", "");
                parXml.SetAttribute("unitCode", "0");
                parXml.SetAttribute("no", "0");
                parXml.SetAttribute("format", "");	// Bitenum
                parXml.SetAttribute("formatInfo", "");
                parXml.SetAttribute("status", statusDefault);
                parXml.SetAttribute("active", "0");
                dynVarList.DocumentElement.AppendChild(parXml);
            }

            // SB_001 is not a DynVal, so the status, unit and active loops over DynValues/DynVal
            // skip it.
            XmlElement sb001Data = dynVarList.CreateElement("SB_001");
          
               
                parXml = dynVarList.CreateElement("SystemTime");
                parXml.SetAttribute("name", "SystemTime");
                parXml.SetAttribute("valueStr", "");
                parXml.SetAttribute("valueStrFm", "");
                parXml.SetAttribute("status", statusDefault);
                sb001Data.AppendChild(parXml);

                parXml = dynVarList.CreateElement("SystemTimeDifference");
                parXml.SetAttribute("name", "SystemTimeDifference");
                parXml.SetAttribute("valueStr", "");
                parXml.SetAttribute("valueStrFm", "");
                parXml.SetAttribute("timeUploadCount", "");
                parXml.SetAttribute("timeFormat", "");
                parXml.SetAttribute("weekDay", "");
                parXml.SetAttribute("status", statusDefault);
                sb001Data.AppendChild(parXml);
            
            dynVarList.DocumentElement.AppendChild(sb001Data);
            // Derived from the carried-over simulationActive attributes only; GetSpecificData
            // recomputes it from the read values.
            dynVarList.DocumentElement.SetAttribute("simulation", activeSimulation.ToString());

        }
        
        /// <summary>
        /// Case-sensitive prefix test; any name starting with UserMinMax or ServiceMinMax counts.
        /// </summary>
        private bool addDiagInfo(string parName)
        {
            if (parName.StartsWith("UserMinMax") || parName.StartsWith("ServiceMinMax"))
                return true;
            else
                return false;
        }

        /// <summary>
        /// In synchronized mode every value is read. Otherwise all flags are cleared first, so
        /// values no longer requested drop out, then requested values and the values their status
        /// references point to are enabled.
        /// </summary>
        private void setActive()
        {
            if (context.SynchronizedModeActive)
            {
                foreach (XmlElement dynValue in dynVarList.SelectNodes("DynValues/DynVal"))
                {
                    dynValue.SetAttribute("active", "1");
                }
            }
            else
            {
                foreach (XmlElement dynValue in dynVarList.SelectNodes("DynValues/DynVal"))
                {
                    dynValue.SetAttribute("active", "0");
                }

                foreach (XmlElement dynValue in dynVarList.SelectNodes("DynValues/DynVal"))
                {
                    // True when any registered UI list contains this exact name.
                    string active = this.requestManager.IsActive(dynValue.GetAttribute("name")) ? "1" : "0";
                    if (active == "1")
                    {
                        dynValue.SetAttribute("active", active);
                        // The status of a requested value is needed for its valueStatus and
                        // simulation flag, so its reference is read too.
                        string sref = dynValue.GetAttribute("statusReference");
                        if (sref != "")
                        {
                            XmlElement sEle = (XmlElement)this.dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + sref + "\"]");
                            if (sEle != null)
                            {
                                sEle.SetAttribute("active", "1");
                            }
                        }
                    }
                }

                // NamurState and ZalvarenState are always read, because the status text needs
                // both. Both elements must exist in the list.
                XmlElement namurEle = (XmlElement)this.dynVarList.DocumentElement.SelectSingleNode("DynVal[@name=\"NamurState\"]");
                namurEle.SetAttribute("active", "1");

                XmlElement zalvarenEle = (XmlElement)this.dynVarList.DocumentElement.SelectSingleNode("DynVal[@name=\"ZalvarenState\"]");
                zalvarenEle.SetAttribute("active", "1");
            }

        }

        /// <summary>
        /// Collects upload items for the active DynVals whose parameter exists, matches the
        /// firmware version and uses a VvoG3Transaction. FindUiItem is asked for an existing item
        /// for the transaction first, and a new item is created only when it returns null; elements
        /// not in parList, such as HartDeviceState, are skipped.
        /// </summary>
        private ArrayList getUploadItemList()
        {
            int itemCounter = 0;
            ArrayList newItems = new ArrayList();

            foreach (XmlElement dynItem in dynVarList.SelectNodes("DynValues/DynVal"))
            {
                if (dynItem.GetAttribute("active") == "1")
                {
                    Parameter par = this.parList.Items.GetItemByName(dynItem.GetAttribute("name"));
                    if (par != null)
                    {
                        if (par.CheckVersion(context.OnlineInfo.FirmwareVersion))
                        {
                            Transaction trans = this.transactionsList.Items.GetItemByName(par.TransactionName);
                            if (trans != null)
                            {
                                if (trans is VvoG3Transaction)
                                {
                                    VvoG3Transaction tg3 = (VvoG3Transaction)(trans);

                                    Debug.Assert(tg3 != null, "Wrong Transaction for:" + par.Name);
                                    upDownloadItemP3 ui = upDownloadItemP3.FindUiItem(tg3, newItems);

                                    if (ui == null)
                                    {
                                        // itemCounter numbers only the newly created items, 0, 1,
                                        // 2 and so on, in document order.
                                        ui = new upDownloadItemP3(itemCounter, tg3, null, context.OnlineInfo.Vvo3ParameterVersion, false);
                                        newItems.Add(ui);
                                        itemCounter++;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return newItems;
        }

        #endregion

        #region comm functions
        /// <summary>
        /// Reads the answer struct for the item's transaction and writes each member to the DynVal
        /// of the same name. Members without such an element are ignored. A single parameter status
        /// decides for all members, and on failure the old valueStr is kept with status
        /// statusDefault.
        /// </summary>
        private void SetVariable(CommPacket comm, upDownloadItemP3 ui)
        {
            Transaction baseTrans = ui.LinkedTransaction;
            int commIndex = ui.CommIndex;

            CommPacket.VvoStructElement[] data = comm.GetDataStructG3ForTransaction(commIndex, baseTrans as VvoG3Transaction, ui.VvoParameterVersion, ui.SubIndex, false);
            // A null struct leaves all elements of this transaction unchanged, including their
            // status.
            if (data == null)
                return;

            int status = comm.GetParameterStatus(commIndex);

            foreach (CommPacket.VvoStructElement e in data)
            {
                XmlElement par = this.dynVarList.DocumentElement.SelectSingleNode("DynVal[@name=\"" + e.Name + "\"]") as XmlElement;
                if (par != null)
                {
                    if (status == 0)
                    {
                        string newValStr;

                        // Byte arrays are stored as hex text; any other data uses its ToString.
                        if (e.Data is byte[])
                            newValStr = ByteArray.BytesToHex((byte[])e.Data);
                        else
                            newValStr = e.Data.ToString();

                        // The utcTime attribute exists on every element built from parList; the
                        // elements reached here come from transactions, so they have it.
                        if (par.Attributes.GetNamedItem("utcTime").Value == "1")
                        {
                            int ts = DtmMethodsBase.IntParse(newValStr);
                            if (ts > 0)
                            {
                                // A positive timestamp is shifted by ActualTimeDifference, or 0
                                // when that variable is missing, with the fraction truncated. For
                                // example, 1000 with 3600.7 gives 4600.
                                newValStr = (ts + (int)(devData.GetVariable("ActualTimeDifference")?.ValueDbl ?? 0)).ToString();
                            }
                        }
                               
                        par.SetAttribute("status", statusOnline);
                        par.SetAttribute("valueStr", newValStr);
                        par.SetAttribute("active", "1");
                    }
                    else
                    {
                        par.SetAttribute("status", statusDefault);
                    }
                    // Cleared on every read; GetSpecificData fills it again from the status
                    // reference.
                    par.SetAttribute("valueStatus", "");
                }
            }
        }

        /// <summary>
        /// Aura and AirG2 devices use the time layout that carries a weekday member.
        /// </summary>
        public bool IsTimeParameterV2()
        {
            return P3Functions.IsAura(context.DeviceTypeId) || P3Functions.IsAirG2(context.DeviceTypeId);
        }

        /// <summary>
        /// Works in two phases. The first call builds a download packet with the format in slot 1,
        /// the time struct in slot 2 and the set trigger in slot 3, then returns false; later calls
        /// poll. Once the poll has finished, the request is cleared and a read-back is forced.
        /// </summary>
        private bool setTime()
        {
            if (setTimeRequest == false)
                return true;
            if (!stateInitialized)
            {
                // Target time is PC time plus the requested offset; an offset of -3600 writes a
                // clock one hour behind the PC.
                DateTime newDateTime = DateTime.Now.AddSeconds(newTimeDifference);

                comm = NextCommPacket(comm, NetCommWrapper.Command.download);


                comm.AddParameterG3(1, vvo3Index.TimeFormat);
                CommPacket.VvoStructElement[] vvoData = new CommPacket.VvoStructElement[]
                    {
                        new CommPacket.VvoStructElement("TimeFormat", "UBYTE", newTimeFormat)
                    };

                comm.SetDataStructG3(1, ref vvoData);

                // The 12-hour form keeps the meridiem separately. Hour 15 is sent as 3 with
                // meridiem 1, 12 stays 12 with meridiem 1, and 0 stays 0 with meridiem 0. In
                // 24-hour form the hour is unchanged, but the meridiem is still sent.
                int meridiem = newDateTime.Hour < 12 ? 0 : 1;
                int hours = newDateTime.Hour;
                if (newTimeFormat == 1)
                {
                    if (hours > 12)
                        hours -= 12;
                }


                comm.AddParameterG3(2, vvo3Index.Time);
                vvoData = new CommPacket.VvoStructElement[]
                    {
                        new CommPacket.VvoStructElement("yr", "UWORD", newDateTime.Year),
                        new CommPacket.VvoStructElement("mo", "UBYTE", newDateTime.Month),
                        new CommPacket.VvoStructElement("dy", "UBYTE", newDateTime.Day),
                        new CommPacket.VvoStructElement("hr", "UBYTE", hours),
                        new CommPacket.VvoStructElement("mi", "UBYTE", newDateTime.Minute),
                        new CommPacket.VvoStructElement("se", "UBYTE", newDateTime.Second),
                        new CommPacket.VvoStructElement("meridiem", "UBYTE", meridiem)
                    };
                comm.SetDataStructG3(2, ref vvoData);

                comm.AddParameterG3(3, vvo3Index.TimeSet);
                vvoData = new CommPacket.VvoStructElement[]
                    {
                        new CommPacket.VvoStructElement("SetTime", "UBYTE", 1)
                    };
                comm.SetDataStructG3(3, ref vvoData);

                if ( OnEditVariable != null)
                    OnEditVariable(this, "TimeFormat", newTimeFormat.ToString(), false);


                stateInitialized = true;
            }
            else
            {
                if (comm.PollAsync())
                {
                    this.newTimeUploadRequired = true;
                    this.setTimeRequest = false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the device clock in two phases like setTime, or only refreshes SB_001 when no read
        /// is needed. On status 0 it decodes format and time and stores the difference from the PC;
        /// any other status ends the round with an error.
        /// </summary>
        private bool getTime()
        {
            // Looked up before the early return, although only the success path uses it.
            XmlElement sb001Data = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SystemTime");

            if (newTimeUploadRequired == false)
            {
                AddTimeToXml();
                return true;
            }

            if (!stateInitialized)
            {
                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);

                comm.AddParameterG3(1, vvo3Index.TimeFormat);
                comm.AddParameterG3(2, vvo3Index.Time);
                stateInitialized = true;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        DateTime newTime;
                        CommPacket.VvoStructElement[] vvoData = new CommPacket.VvoStructElement[]
                        { new CommPacket.VvoStructElement("mo", "UBYTE") };

                        comm.GetDataStructG3(1, ref vvoData, false);

                        // The single member holds the device's time format; 1 triggers the 12-hour
                        // conversion below.
                        currentTimeFormat = vvoData[0].GetDataByte;

                        vvoData = new CommPacket.VvoStructElement[]
                        { new CommPacket.VvoStructElement("yr", "UWORD"),
                          new CommPacket.VvoStructElement("mo", "UBYTE"),
                          new CommPacket.VvoStructElement("dy", "UBYTE"),
                          new CommPacket.VvoStructElement("hr", "UBYTE"),
                          new CommPacket.VvoStructElement("mi", "UBYTE"),
                          new CommPacket.VvoStructElement("se", "UBYTE"),
                          new CommPacket.VvoStructElement("meridiem", "UBYTE")
                        };

                        comm.GetDataStructG3(2, ref vvoData, false);

                        int hours = vvoData[3].GetDataByte;
                        int meridiem = vvoData[6].GetDataByte;

                        // This reverses the 12-hour form. Hour 3 with meridiem 1 becomes 15. Hour
                        // 12 with meridiem 1 is already ≥ 12 and stays 12. Hour 12 with meridiem 0
                        // becomes 0.
                        if (currentTimeFormat == 1)
                        {
                            if (hours < 12)
                            {
                                if (meridiem == 1)
                                    hours += 12;
                            }
                            else if (hours == 12 && meridiem != 1)
                                hours = 0;
                        }

                        
                        // Impossible fields, such as month 0 or day 31 in April, make DateTime
                        // throw; falling back to the PC time yields a difference near zero.
                        try
                        {
                           newTime = new DateTime(vvoData[0].GetDataUInt16,
                                                    vvoData[1].GetDataByte,
                                                    vvoData[2].GetDataByte,
                                                    hours,
                                                    vvoData[4].GetDataByte,
                                                    vvoData[5].GetDataByte);
                        }
                        catch
                        {
                            newTime = DateTime.Now;
                        }


                        // OADate counts days, so the difference times 86400 gives seconds. For
                        // example, a device at 10:00:30 and a PC at 10:00:00 on the same day give
                        // +30, and a positive value means the device is ahead.
                        actualTimeDifference = (newTime.ToOADate() - DateTime.Now.ToOADate()) * 24 * 3600;
                        timeUploadCount++;
                        actualTimeLoaded = true;

                        // valueStr holds the time as an OADate number and valueStrFm as text in
                        // the current culture.
                        sb001Data.Attributes.GetNamedItem("valueStr").Value = newTime.ToOADate().ToString();
                        sb001Data.Attributes.GetNamedItem("valueStrFm").Value = newTime.ToString();

                        newTimeUploadRequired = false;
                        AddTimeToXml();
                        return true;
                    }
                    else
                    {
                        lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                        this.Success = false;
                        state = States.done;
                        return false;
                    }
                }


            }
            return false;
        }

        /// <summary>
        /// Same two-phase write as setTime, with the weekday from the SetTime parameter appended to
        /// the time struct.
        /// </summary>
        private bool setTimeV2()
        {
            if (setTimeRequest == false)
                return true;

            if (!stateInitialized)
            {
                DateTime newDateTime = DateTime.Now.AddSeconds(newTimeDifference);

                comm = NextCommPacket(comm, NetCommWrapper.Command.download);
                comm.AddParameterG3(1, vvo3Index.TimeFormat);
                CommPacket.VvoStructElement[] vvoData = new CommPacket.VvoStructElement[]
                    {
                        new CommPacket.VvoStructElement("TimeFormat", "UBYTE", newTimeFormat)
                    };

                comm.SetDataStructG3(1, ref vvoData);

                int meridiem = newDateTime.Hour < 12 ? 0 : 1;
                int hours = newDateTime.Hour;
                if (newTimeFormat == 1)
                {
                    if (hours > 12)
                        hours -= 12;
                }

                comm.AddParameterG3(2, vvo3Index.Time);
                vvoData = new CommPacket.VvoStructElement[]
                    {
                        new CommPacket.VvoStructElement("yr", "UWORD", newDateTime.Year),
                        new CommPacket.VvoStructElement("mo", "UBYTE", newDateTime.Month),
                        new CommPacket.VvoStructElement("dy", "UBYTE", newDateTime.Day),
                        new CommPacket.VvoStructElement("hr", "UBYTE", hours),
                        new CommPacket.VvoStructElement("mi", "UBYTE", newDateTime.Minute),
                        new CommPacket.VvoStructElement("se", "UBYTE", newDateTime.Second),
                        new CommPacket.VvoStructElement("meridiem", "UBYTE", meridiem),
                        new CommPacket.VvoStructElement("weekday", "UBYTE", newWeekDay),
                    };
                comm.SetDataStructG3(2, ref vvoData);

                comm.AddParameterG3(3, vvo3Index.TimeSet);
                vvoData = new CommPacket.VvoStructElement[]
                    {
                        new CommPacket.VvoStructElement("SetTime", "UBYTE", 1)
                    };
                comm.SetDataStructG3(3, ref vvoData);

                if (OnEditVariable != null)
                    OnEditVariable(this, "TimeFormat", newTimeFormat.ToString(), false);

                stateInitialized = true;
            }
            else
            {
                if (comm.PollAsync())
                {
                    this.newTimeUploadRequired = true;
                    this.setTimeRequest = false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same read as getTime, with an extra weekday member stored in currentWeekDay.
        /// </summary>
        private bool getTimeV2()
        {
            if (newTimeUploadRequired == false)
            {
                AddTimeToXml();
                return true;
            }

            if (!stateInitialized)
            {
                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);

                comm.AddParameterG3(1, vvo3Index.TimeFormat); 
                comm.AddParameterG3(2, vvo3Index.Time);
                stateInitialized = true;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        // Resolved only after a successful poll.
                        XmlElement sb001Data = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SystemTime");

                        DateTime newTime;
                        CommPacket.VvoStructElement[] vvoData = new CommPacket.VvoStructElement[]
                        { new CommPacket.VvoStructElement("mo", "UBYTE") };

                        comm.GetDataStructG3(1, ref vvoData, false);

                        currentTimeFormat = vvoData[0].GetDataByte;

                        vvoData = new CommPacket.VvoStructElement[]
                        { new CommPacket.VvoStructElement("yr", "UWORD"),
                          new CommPacket.VvoStructElement("mo", "UBYTE"),
                          new CommPacket.VvoStructElement("dy", "UBYTE"),
                          new CommPacket.VvoStructElement("hr", "UBYTE"),
                          new CommPacket.VvoStructElement("mi", "UBYTE"),
                          new CommPacket.VvoStructElement("se", "UBYTE"),
                          new CommPacket.VvoStructElement("meridiem", "UBYTE"),
                          new CommPacket.VvoStructElement("weekday", "UBYTE")
                        };

                        comm.GetDataStructG3(2, ref vvoData, false);

                        int hours = vvoData[3].GetDataByte;
                        int meridiem = vvoData[6].GetDataByte;
                        currentWeekDay = vvoData[7].GetDataUInt16;

                        if (currentTimeFormat == 1)
                        {
                            if (hours < 12)
                            {
                                if (meridiem == 1)
                                    hours += 12;
                            }
                            else if (hours == 12 && meridiem != 1)
                                hours = 0;
                        }

                        try
                        {
                            newTime = new DateTime(vvoData[0].GetDataUInt16,
                                                     vvoData[1].GetDataByte,
                                                     vvoData[2].GetDataByte,
                                                     hours,
                                                     vvoData[4].GetDataByte,
                                                     vvoData[5].GetDataByte);
                        }
                        catch
                        {
                            newTime = DateTime.Now;
                        }


                        actualTimeDifference = (newTime.ToOADate() - DateTime.Now.ToOADate()) * 24 * 3600;
                        timeUploadCount++;
                        actualTimeLoaded = true;

                        sb001Data.Attributes.GetNamedItem("valueStr").Value = newTime.ToOADate().ToString();
                        sb001Data.Attributes.GetNamedItem("valueStrFm").Value = newTime.ToString();

                        newTimeUploadRequired = false;
                        return true;
                    }
                    else
                    {
                        lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                        this.Success = false;
                        state = States.done;
                        return false;
                    }
                }


            }
            return false;
        }

        /// <summary>
        /// Writes simulation settings in two phases. A SimulationOff document switches off every
        /// active, enabled value with its current value; any other document is compared with
        /// dynVarList, and only changed or unknown items are sent, with the list updated in place.
        /// It returns true when nothing needs sending or the packet finished with status 0 or 1.
        /// </summary>
        private bool CommSimulationSet()
        {
            bool releaseActionRequired = false;
            // Slot number within the packet; each item sent takes the next slot, starting at 0.
            int count = 0;
            if (!stateInitialized)
            {
                comm = NextCommPacket(comm, NetCommWrapper.Command.download);

                XmlDocument valuesXml = new XmlDocument();
                valuesXml.LoadXml(this.newSimulationXml);
                // The backup is taken before the in-place updates below, so a failed write
                // restores the state shown before the request.
                simulationListBackup = dynVarList.OuterXml;

                if (valuesXml.DocumentElement.Name == "SimulationOff")
                {
                    foreach (XmlElement simItem in dynVarList.SelectNodes("DynValues/DynVal[@simulationEnabled=\"1\"]"))
                    {
                        if (simItem.GetAttribute("simulationActive") == "1")
                        {
                            // Only enabled items carry simulationIndex, because updateList writes
                            // it together with simulationEnabled "1".
                            comm.AddParameterG3(count, int.Parse(simItem.GetAttribute("simulationIndex")));
                            switch (simItem.GetAttribute("name"))
                            {
                                case "PA_FB1_Out_Value":
                                case "PA_FB2_Out_Value":
                                case "PA_FB3_Out_Value":
                                    // The PA block layout is status, value and active; active is 0
                                    // here to switch simulation off.
                                    CommPacket.VvoStructElement[] parameterPa3 = new CommPacket.VvoStructElement[]
                                    {new CommPacket.VvoStructElement("status", "UBYTE", "75"),
                                     new CommPacket.VvoStructElement("value", "FLOAT", simItem.GetAttribute("simulationValue")),
                                     new CommPacket.VvoStructElement("active", "UBYTE", "0")
                                    };
                                    comm.SetDataStructG3(count, ref parameterPa3);
                                    break;
                                case "FF_FB1_Out_Value":
                                case "FF_FB2_Out_Value":
                                case "FF_FB3_Out_Value":
                                    // The FF block layout has two status and value pairs followed
                                    // by active; the second pair is fixed.
                                    CommPacket.VvoStructElement[] parameterFf3 = new CommPacket.VvoStructElement[]
                                    {new CommPacket.VvoStructElement("status", "UBYTE", "75"),
                                     new CommPacket.VvoStructElement("value", "FLOAT", simItem.GetAttribute("simulationValue")),
                                     new CommPacket.VvoStructElement("status", "UBYTE", "128"),
                                     new CommPacket.VvoStructElement("value", "FLOAT", "0"),
                                     new CommPacket.VvoStructElement("active", "UBYTE", "0")
                                    };
                                    comm.SetDataStructG3(count, ref parameterFf3);
                                    break;
                                // Switching outputs take an Enable flag and the output state in
                                // place of a float value.
                                case "SwitchingState1_Value":
                                case "SwitchingState2_Value":
                                    CommPacket.VvoStructElement[] parameterSs3 = new CommPacket.VvoStructElement[]
                                    {new CommPacket.VvoStructElement("Enable", "UBYTE", "0"), 
                                     new CommPacket.VvoStructElement("OutputState", "UBYTE", simItem.GetAttribute("simulationValue")),
                                    };
                                    comm.SetDataStructG3(count, ref parameterSs3);
                                    break;
                                // Any other simulatable value uses the active flag and a float
                                // value.
                                default:
                                    CommPacket.VvoStructElement[] parameter3 = new CommPacket.VvoStructElement[]
                                    {new CommPacket.VvoStructElement("active", "UBYTE", "0"),
                                     new CommPacket.VvoStructElement("value", "FLOAT", simItem.GetAttribute("simulationValue"))
                                    };
                                    comm.SetDataStructG3(count, ref parameter3);
                                    break;
                            }


                            count++;
                        }
                    }
                }
                else
                {
                    // The incoming items must carry simulationIndex themselves, because it is
                    // parsed from them. An item also in the list is skipped unless its active flag
                    // or value changed; an item not in the list is always sent. For example,
                    // active 0 to 1 is sent and forces the ranges to be read again, while value 5
                    // to 6 with the same active flag is sent and the ranges are kept.
                    foreach (XmlElement simItem in valuesXml.SelectNodes("DynValues/DynVal[@simulationEnabled=\"1\"]"))
                    {
                        bool noSet = false;
                        XmlElement simOldItem = (XmlElement)dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + simItem.GetAttribute("name") + "\"]");
                        if (simOldItem != null)
                        {
                            noSet = true;
                            if (simItem.GetAttribute("simulationActive") != simOldItem.GetAttribute("simulationActive"))
                            {
                                this.simulationRangesLoaded = false;
                                noSet = false;
                            }
                            if (simItem.GetAttribute("simulationValue") != simOldItem.GetAttribute("simulationValue"))
                                noSet = false;
                        }

                        if (noSet == false)
                        {

                            comm.AddParameterG3(count, int.Parse(simItem.GetAttribute("simulationIndex")));
                            switch (simItem.GetAttribute("name"))
                            {
                                case "PA_FB1_Out_Value":
                                case "PA_FB2_Out_Value":
                                case "PA_FB3_Out_Value":
                                    CommPacket.VvoStructElement[] parameterPa3 = new CommPacket.VvoStructElement[]
                                    {new CommPacket.VvoStructElement("status", "UBYTE", "75"),
                                     new CommPacket.VvoStructElement("value", "FLOAT", simItem.GetAttribute("simulationValue")),
                                     new CommPacket.VvoStructElement("active", "UBYTE", simItem.GetAttribute("simulationActive"))
                                    };
                                    comm.SetDataStructG3(count, ref parameterPa3);
                                    break;
                                case "FF_FB1_Out_Value":
                                case "FF_FB2_Out_Value":
                                case "FF_FB3_Out_Value":
                                    CommPacket.VvoStructElement[] parameterFf3 = new CommPacket.VvoStructElement[5];
                                    parameterFf3[0] = new CommPacket.VvoStructElement("status", "UBYTE", "75");
                                    parameterFf3[1] = new CommPacket.VvoStructElement("value", "FLOAT", simItem.GetAttribute("simulationValue"));
                                    parameterFf3[2] = new CommPacket.VvoStructElement("status", "UBYTE", "128");
                                    parameterFf3[3] = new CommPacket.VvoStructElement("value", "FLOAT", "0");

                                    if (simItem.GetAttribute("simulationActive") == "1") // true = "2"; false = "1"
                                        parameterFf3[4] = new CommPacket.VvoStructElement("active", "UBYTE", "2");
                                    else
                                        parameterFf3[4] = new CommPacket.VvoStructElement("active", "UBYTE", "1");

                                    comm.SetDataStructG3(count, ref parameterFf3);
                                    break;
                                case "SwitchingState1_Value":
                                case "SwitchingState2_Value":
                                    CommPacket.VvoStructElement[] parameterSs3 = new CommPacket.VvoStructElement[]
                                    {new CommPacket.VvoStructElement("Enable", "UBYTE", simItem.GetAttribute("simulationActive")), 
                                     new CommPacket.VvoStructElement("OutputState", "UBYTE", simItem.GetAttribute("simulationValue")),
                                    };
                                    comm.SetDataStructG3(count, ref parameterSs3);
                                    break;
                                default:
                                    CommPacket.VvoStructElement[] parameter3 = new CommPacket.VvoStructElement[]
                                    {new CommPacket.VvoStructElement("active", "UBYTE", simItem.GetAttribute("simulationActive")),
                                     new CommPacket.VvoStructElement("value", "FLOAT", simItem.GetAttribute("simulationValue"))
                                    };
                                    comm.SetDataStructG3(count, ref parameter3);
                                    break;
                            }

                            // The list is updated right away, so GetSpecificData shows the new
                            // settings; a failed write restores the backup.
                            if (simOldItem != null)
                            {
                                simOldItem.SetAttribute("simulationActive", simItem.GetAttribute("simulationActive"));
                                simOldItem.SetAttribute("simulationValue", simItem.GetAttribute("simulationValue"));
                            }

                            // Any item switched on, or any list item still active after the
                            // updates, means a later release must first switch simulation off.
                            if (simItem.GetAttribute("simulationActive") == "1")
                                releaseActionRequired = true;
                            count++;
                        }
                    }
                    if (dynVarList.SelectSingleNode("DynValues/DynVal[@simulationActive=\"1\"]") != null)
                        releaseActionRequired = true;
                }
                    // With nothing to send, no packet is polled, and releaseActionRequired keeps
                    // its previous value.
                    if (count > 0)
                    {
                        this.stateInitialized = true;
                        this.releaseActionRequired = releaseActionRequired;
                        return false;
                    }
                    else
                        return true; // nichts zu setzen
            }
            else
            {
                // Status 0 or 1 finishes the step. Any other status restores the list from the
                // backup, records the error and ends the round; the return value is false, so
                // doJob stays in its case until done runs on the next call.
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0 || commStatus == 1)
                        return true;
                    dynVarList.LoadXml(simulationListBackup);
                    lastError = "E" + commStatus.ToString() + "\n" + comm.GetErrorText();
                    this.Success = false;
                    state = States.done;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the min and max ranges of enabled items that have a range index other than 0, in
        /// two phases. Slots are assigned in document order, and the answers are read back in the
        /// same order, so the list must not change in between.
        /// </summary>
        private bool SimulationRanges()
        {
            // Local, so each call starts counting at slot 0 again, both when building and when
            // reading back.
            int rangeCount = 0;    // Zähler für ZählerBereichs

            if (!stateInitialized)
            {
                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                foreach (XmlElement simItem in this.dynVarList.SelectNodes("DynValues/DynVal[@simulationEnabled=\"1\"]"))
                {
                    if (int.Parse(simItem.GetAttribute("simulationRangeIndex")) != 0)
                    {
                        comm.AddParameterG3(rangeCount, int.Parse(simItem.GetAttribute("simulationRangeIndex")));
                        rangeCount++;
                    }
                }

                if (rangeCount > 0)
                {
                    this.stateInitialized = true;
                    return false;
                }
                else
                    return true; // nichts zu setzen
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        foreach (XmlElement simItem in this.dynVarList.SelectNodes("DynValues/DynVal[@simulationEnabled=\"1\"]"))
                        {
                            if (int.Parse(simItem.GetAttribute("simulationRangeIndex")) != 0)
                            {

                                // The current value uses fixed limits of 3.55 to 21.7 instead of
                                // the device answer, but it still takes its slot, so the later
                                // items stay aligned.
                                if (simItem.GetAttribute("name")== "CurrentValue_Value")
                                {
                                    simItem.SetAttribute("simulationMin", "3.55");
                                    simItem.SetAttribute("simulationMax", "21.7");
                                }
                                else
                                {
                                    CommPacket.VvoStructElement[] parameter = new CommPacket.VvoStructElement[]
                                   {new CommPacket.VvoStructElement("min", "FLOAT"),
                                     new CommPacket.VvoStructElement("max", "FLOAT")
                                   };
                                    comm.GetDataStructG3(rangeCount, ref parameter, false);
                                    simItem.SetAttribute("simulationMin", parameter[0].GetDataFloat.ToString());
                                    simItem.SetAttribute("simulationMax", parameter[1].GetDataFloat.ToString());
                                }

                                rangeCount++;
                            }
                        }
                    }
                    // Only status 0 updates the ranges; with any other status the step still
                    // counts as finished, and the earlier min and max stay.
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Reads the active flag and value of every enabled simulation item in two phases, then
        /// sets releaseActionRequired when any of them is active.
        /// </summary>
        private bool CommSimulationGet()
        {
            bool group32Active = false;

            int count = 0;
            if (!stateInitialized)
            {
                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                foreach (XmlElement simItem in this.dynVarList.SelectNodes("DynValues/DynVal[@simulationEnabled=\"1\"]"))
                {
                    comm.AddParameterG3(count, int.Parse(simItem.GetAttribute("simulationIndex")));

                    CommPacket.VvoStructElement[] parameter = new CommPacket.VvoStructElement[]
                    {new CommPacket.VvoStructElement("active", "UBYTE"),
                     new CommPacket.VvoStructElement("value", "FLOAT")
                    };

                    comm.SetDataStructG3(count, ref parameter);
                    count++;
                }

                if (count > 0)
                {
                    this.stateInitialized = true;
                    return false;
                }
                else
                    return true; // nichts zu setzen
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        int count1 = 0;
                        foreach (XmlElement simItem in this.dynVarList.SelectNodes("DynValues/DynVal[@simulationEnabled=\"1\"]"))
                        {
                            CommPacket.VvoStructElement[] parameter = new CommPacket.VvoStructElement[]
                            {new CommPacket.VvoStructElement("active", "UBYTE"),
                             new CommPacket.VvoStructElement("value", "FLOAT")
                            };

                            comm.GetDataStructG3(count1, ref parameter, false);
                            simItem.SetAttribute("simulationActive", parameter[0].GetDataByte == 1 ? "1" : "0");
                            simItem.SetAttribute("simulationValue", parameter[1].GetDataFloat.ToString());

                            if (simItem.GetAttribute("simulationActive") == "1")
                                group32Active = true;


                            count1++;
                        }
                    }

                    releaseActionRequired = group32Active;

                    return true;
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Drains the queue and applies each XML document in order. AdditionalDiagnosisInfo
        /// switches the min-max values and rebuilds the list; SetTime records a clock request;
        /// DynValues stores a simulation change; RequestParameter updates the request manager.
        /// </summary>
        private void checkNewParameter()
        {
            if (newJobParameterXml.Count == 0)
                return;

            ArrayList newJobParameter = new ArrayList();

            lock (this)
            {
                // The queue is copied and cleared under the lock, so the XML is parsed outside it
                // and new strings can be queued meanwhile.
                newJobParameter = (ArrayList)newJobParameterXml.Clone();
                newJobParameterXml.Clear();
            }

            XmlDocument import = new XmlDocument();

            for (int i = 0; i < newJobParameter.Count; i++)
            {
                import.LoadXml((string)newJobParameter[i]);

                if (import.DocumentElement != null)
                {
                    if (import.DocumentElement.Name == "AdditionalDiagnosisInfo")
                    {
                        if (import.DocumentElement.GetAttribute("enabled") == "1")
                        {
                            // Rebuilds at once, so the new value set is marked and uploaded in
                            // this round.
                            loadAddDiagnosisInfo = true;
                            updateList();
                        }
                        else
                        {
                            loadAddDiagnosisInfo = false;
                            updateList();
                        }
                    }

                    if (import.DocumentElement.Name == "SetTime")
                    {
                        setTimeRequest = true;
                        // The difference is in seconds, the format goes to newTimeFormat and the
                        // weekday to newWeekDay; a later SetTime in the same batch overwrites an
                        // earlier one.
                        newTimeDifference = DtmMethodsBase.DoubleParse(import.DocumentElement.GetAttribute("difference"));
                        newTimeFormat = DtmMethodsBase.IntParse(import.DocumentElement.GetAttribute("format"));
                        newWeekDay = DtmMethodsBase.IntParse(import.DocumentElement.GetAttribute("weekDay"));
                    }

                    if (import.DocumentElement.Name == "DynValues")
                    {
                        // Only the last DynValues document in a batch is kept, because each one
                        // overwrites newSimulationXml.
                        this.simulationChanged = true;
                        this.newSimulationXml = (string)newJobParameter[i];
                    }

                    if (import.DocumentElement.Name == "RequestParameter")
                    {
                       this.requestManager.Set(import);
                    }
                }
            }
            
        }

        /// <summary>
        /// Returns PC time minus device time in seconds, once per successful read; for example, a
        /// device 30 s ahead yields "-30". Until the next read, it returns "".
        /// </summary>
        public string GetActualTimeDifference()
        {
            if (actualTimeLoaded)
            {
                actualTimeLoaded = false;
                return (-actualTimeDifference).ToString();
            }
            else
                return "";
        }

        /// <summary>
        /// Holds the parameter indices for the device time, its format and the set trigger. Each
        /// derived class fills them in its constructor for one device family.
        /// </summary>
        private abstract class Vvo3IndexNo
        {
            public int Time;
            public int TimeFormat;
            public int TimeSet;           

            protected Vvo3IndexNo(){}
        }

        private class Vvo3IndexNoFlex : Vvo3IndexNo
        {
            public Vvo3IndexNoFlex()
            {
                Time = 148;
                TimeFormat = 150;
                TimeSet = 149;
            }
        }

        private class Vvo3IndexNoPuls : Vvo3IndexNo
        {
            public Vvo3IndexNoPuls()
            {
                Time = 234;
                TimeFormat = 235;
                TimeSet = 236;
            }
        }

        private class Vvo3IndexNoBar : Vvo3IndexNo
        {
            public Vvo3IndexNoBar()
            {
                Time = 134;
                TimeFormat = 136;
                TimeSet = 135;
            }

        }

        private class Vvo3IndexNoFmcw : Vvo3IndexNo
        {
            public Vvo3IndexNoFmcw()
            {
                Time = 148;
                TimeFormat = 150;
                TimeSet = 149;
            }
        }

        /// <summary>
        /// Keeps one name array per UI id in a SortedList. A value is active when any UI's array
        /// contains its name; a new request for an existing UI id replaces that UI's array.
        /// </summary>
        private class RequestManager
        {
            private SortedList uiList = new SortedList(10);

            public RequestManager()
            {
            }

            /// <summary>
            /// Documents with another root are ignored, and the method returns true in every case.
            /// </summary>
            public bool Set(XmlDocument jobData)
            {
                if (jobData.DocumentElement.Name == "RequestParameter")
                {
                    int c = 0;
                    // The array is sized by the child count and filled with each child's name
                    // attribute; a child without a name adds "".
                    string[] ns = new string[(jobData.DocumentElement.ChildNodes.Count)];

                    foreach (System.Xml.XmlElement de in jobData.DocumentElement)
                    {
                        ns[c++] = de.GetAttribute("name");
                    }

                    // A missing uiId gives the key "", which is stored like any other key.
                    string uiId = jobData.DocumentElement.GetAttribute("uiId");

                    if (uiList.ContainsKey(uiId))
                    {
                        uiList[uiId] = ns;
                    }
                    else
                    {
                        uiList.Add(uiId, ns);
                    }
                }
                return true;
            }

            /// <summary>
            /// Unknown ids are ignored.
            /// </summary>
            public void Remove(string uiId)
            {
                if (uiList.ContainsKey(uiId))
                {
                    uiList.Remove(uiId);
                }
            }

            /// <summary>
            /// The break ends only the inner loop; the result stays true once any UI list has
            /// matched.
            /// </summary>
            public bool IsActive(String name)
            {
                bool res = false;

                // alle Listen durchsuchen
                for (int i = 0; i < uiList.Count; i++)
                {
                    String[] activeList = (String [])uiList.GetByIndex(i);

                    for (int j = 0; j < activeList.Length; j++)
                    {
                        if (activeList[j] == name)
                        {
                            res = true;
                            break;
                        }
                    }
                }

                return res;

            }

            /// <summary>
            /// Writes each UI id and requested name to the debug output under the category
            /// DynValues.
            /// </summary>
            public void Debug()
            {
                // alle Listen durchsuchen
                for (int i = 0; i < uiList.Count; i++)
                {
                    String[] activeList = (String[])uiList.GetByIndex(i);

                    for (int j = 0; j < activeList.Length; j++)
                    {
                        System.Diagnostics.Debug.WriteLine(uiList.GetKey(i) + ":" + activeList[j], "DynValues");
                    }
                }
            }
        }
    }

    #endregion

}
