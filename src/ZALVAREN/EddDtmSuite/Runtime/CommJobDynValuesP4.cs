/*
 * Polls a field device for its dynamic values, step by step, and hands them to the client as one
 * XML document. The parameter list is turned into an XML list of DynVal entries. The entries a UI
 * has asked for are marked active, grouped by transaction and uploaded in a single packet, and the
 * results are written back into that XML. Optional steps also run: a HART status read, a
 * detailed-state sub-job, setting and reading the device clock, downloading simulation settings
 * and reading simulation ranges. doJob advances a state machine on each call. Each multi-step
 * helper uses the shared stateInitialized flag: the first call builds and sends a packet, and
 * later calls poll it. Job parameters queued from outside take effect only at the notStarted step.
 */
using System;
using System.Diagnostics;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Drives the cycle through the States enum and keeps dynVarList as the single XML document
	/// that GetSpecificData formats and returns; restart re-arms the cycle once it has reached
	/// done.
	/// </summary>
	public class CommJobDynValuesP4: CommJob
	{
		/// <summary>
		/// Written to a DynVal's status attribute after a successful read (SetVariable,
		/// waitingHartCmd0); statusDefault is the value each entry starts with and the value it
		/// gets back when the device reports a parameter error.
		/// </summary>
		private const string statusOnline = "3"; // VarStatusOnline
		private const string statusDefault = "1"; // VarStatusDefault

		/// <summary>
		/// Current step of the doJob state machine; set to done from inside the helpers when
		/// communication fails.
		/// </summary>
		private States state;
		/// <summary>
		/// Shared phase flag for setTime, getTime, getTimeUtc, CommSimulationSet, SimulationRanges
		/// and CommSimulationGet: false means the next call builds and sends a packet, true means
		/// it polls the pending one. Each transition into one of these states clears it first,
		/// otherwise the helper would poll the previous state's packet.
		/// </summary>
		private bool stateInitialized;
        /// <summary>
        /// Last communication status; 0 and 1 count as success in the polling states, and
        /// GetSpecificData picks its normal or error output with commStatus &lt;= 1.
        /// </summary>
        private int commStatus;
        internal event EditVariableEventDelegate OnEditVariable;
        /// <summary>
        /// Root DynValues holds one DynVal per dynamic parameter plus an SB_001 group with
        /// SystemTime and SystemTimeDifference; rebuilt by updateList, filled by SetVariable and
        /// the time readers, and formatted in place by GetSpecificData.
        /// </summary>
        private XmlDocument dynVarList;
        /// <summary>
        /// Upload items of the current packet; the position of each item matches the comm index it
        /// was added with, so waitingStandardParameter reads the answers back through the same
        /// list.
        /// </summary>
        private ArrayList items;
		private JobRequestData initData;
		/// <summary>
		/// devData is this job's own instance, merged from the caller's; newDevData holds an update
		/// from NewDevData until standardParameter merges it.
		/// </summary>
		private InstanceVariables devData, newDevData;
        private Parameters parList;
        private Transactions transactionsList;
		private CommPacket comm;
        private HartCommunication commHart;
		private DtmContext context;
		private DtmMethodArgument arg;
        /// <summary>
        /// Queue of raw job-parameter XML strings, filled by SetJobParameter and drained by
        /// checkNewParameter, both under lock(this).
        /// </summary>
        private ArrayList newJobParameterXml;
        /// <summary>
        /// Keeps, per UI id, the parameter names that UI wants; used by setActive when synchronized
        /// mode is off.
        /// </summary>
        private RequestManager requestManager;
        /// <summary>
        /// Switched by an AdditionalDiagnosisInfo parameter; when false, updateList drops
        /// UserMinMax/ServiceMinMax entries (if the device supports dynamic diagnoses), and the
        /// detailed-state sub-job is not started.
        /// </summary>
        private bool loadAddDiagnosisInfo;
        /// <summary>
        /// Set by a SetTime parameter; newTimeDifference is the offset in seconds added to local
        /// time before it is written, and newTimeFormat is downloaded as TimeFormat.
        /// </summary>
        private bool setTimeRequest;
        private double newTimeDifference;
        /// <summary>
        /// When false, getTime/getTimeUtc only rewrite the stored difference into the XML without
        /// talking to the device. It starts true, becomes false after a successful read and only a
        /// time set makes it true again, so the clock is read once and again after each set.
        /// </summary>
        private bool newTimeUploadRequired;
        /// <summary>
        /// Set by each successful time read and cleared by GetActualTimeDifference, so every read
        /// is reported once.
        /// </summary>
        private bool actualTimeLoaded;
        /// <summary>
        /// Device time minus PC time in seconds, from the last successful read.
        /// </summary>
        private double actualTimeDifference;
        /// <summary>
        /// Incremented on each successful time read and written to the timeUploadCount attribute,
        /// so a reader can tell whether a new read has happened.
        /// </summary>
        private int timeUploadCount;
        private int newTimeFormat;
        private int currentTimeFormat;
		/// <summary>
		/// Fixed at construction; when false, waitingStandardParameter goes straight to done and
		/// the time states are skipped.
		/// </summary>
		private bool isTimeUploadSupported;
		/// <summary>
		/// Simulation items from SimulationValuesList, refreshed by each updateList; starts as an
		/// empty array.
		/// </summary>
		private SimulationItem[] simulst;
		/// <summary>
		/// Parameter numbers for TimeFormat, Time and TimeSet, picked in the constructor by IsApl.
		/// </summary>
		Vvo3IndexNo vvo3Index;
        /// <summary>
        /// Specific data of the detailed-state sub-job; GetSpecificData writes it into
        /// DeviceStateList, or "" while it is null.
        /// </summary>
        private string stateList;
        /// <summary>
        /// Root of this XML decides the mode in CommSimulationSet: SimulationOff or a DynValues
        /// list of single changes.
        /// </summary>
        private string newSimulationXml;
        private bool simulationChanged;
        /// <summary>
        /// Once true, later simulation changes skip the range upload, unless CommSimulationSet sees
        /// an active flag change and clears it.
        /// </summary>
        private bool simulationRangesLoaded;
        /// <summary>
        /// Outer XML of dynVarList taken before a simulation download; reloaded into dynVarList
        /// when the download fails, undoing the attribute updates made while the packet was built.
        /// </summary>
        private string simulationListBackup;
#pragma warning disable 0109
		/// <summary>
		/// Detailed-state sub-job, created in the HART steps when additional diagnosis is enabled
		/// and supported; requestDetailedState runs it one DoJob call per step.
		/// </summary>
		protected new CommJob deviceZalvarenStatesJob;
#pragma warning restore 0109
		public CommJobDynValuesP4(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary): base(initData, commServer, dictionary)
		{
			// The request manager must exist before SpecificData is parsed below, because an
			// initial RequestParameter document is registered with it.
			requestManager = new RequestManager();
			jobType = JobTypes.dynamicValues;
            state = States.notStarted;
			items = new ArrayList();
			this.initData = initData;
			// The job keeps its own instance and merges the caller's variables into it; later
			// changes come in through NewDevData.
			this.devData = new InstanceVariables(true);
			this.devData.Merge(devData);
			this.parList = parList;
			this.transactionsList = transactionsList;
			this.context = context;
			// updateList reads arg (SimulationValuesList, GetUnitList, DynValLabel), so arg has to
			// be built before the updateList call below.
			arg = new DtmMethodArgument(devData, context, dictionary,0, parList);
			devDataChanged = false;
			newTimeUploadRequired = true;
			actualTimeLoaded = false;
            timeUploadCount = 123;
            currentTimeFormat = 0;
			simulst = new SimulationItem[0];
			stateList = null;

			// Null or empty SpecificData registers no UI request; otherwise it must be well-formed
			// XML, because LoadXml throws on anything else, and only a RequestParameter root is
			// taken by RequestManager.Set.
			if (initData.SpecificData != null)
			{
				if (initData.SpecificData != "")
				{
					var tmp = new XmlDocument();
					// A null resolver keeps LoadXml from resolving external resources such as
					// DTDs.
					tmp.XmlResolver = null;
					tmp.LoadXml(initData.SpecificData);
					requestManager.Set(tmp);
				}
			}
			// Builds the first dynVarList; there is no previous list yet, so no simulation
			// attributes are carried over.
			updateList();
			newJobParameterXml = new ArrayList();
            simulationRangesLoaded = false;
			var p3 = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3Functions;
			// APL device types get the index set where Time and TimeSet share a number.
			if (P3Functions.IsApl(arg.Context.DeviceTypeId))
				vvo3Index = new Vvo3IndexNoP4Pn();
			else
				vvo3Index = new Vvo3IndexNoP4();

			// p3 comes from an "as" cast; this call expects the namespace to resolve to a
			// P3Functions instance.
			isTimeUploadSupported = p3.IsTimeUploadSupported();
		}

		/// <summary>
		/// The merge and the list rebuild are deferred to the next standardParameter step, so they
		/// happen inside doJob and not in the caller.
		/// </summary>
		public override void NewDevData(InstanceVariables newDevData)
		{
			this.newDevData = new InstanceVariables(true);
			this.newDevData.Merge(newDevData);
			devDataChanged = true;
		}

        /// <summary>
        /// Parameters are only queued here; they take effect at the next notStarted step, which is
        /// reached again after restart.
        /// </summary>
        public override void SetJobParameter(string jobParameterXml)
        {
            lock (this)
            {
                newJobParameterXml.Add(jobParameterXml);
            }
        }

		/// <summary>
		/// Each call runs steps while repeat is true; a state waiting on PollAsync breaks without
		/// repeat, so the call returns and the next call polls again.
		/// </summary>
		protected override void doJob()
		{
			bool repeat = false;

			// While a release is pending and a simulation is still on, the job downloads
			// SimulationOff instead of ending. The state check lets that simulationSet step run
			// through the loop below; once it has left simulationSet, the next call comes back
			// here.
			if (releaseRequest && state != States.simulationSet)
			{
				if (comm != null)
				{
					// The packet is released and dropped so no later step polls it.
					comm.Release();
					comm = null;
				}
				if (ReleaseActionRequired)
				{
					newSimulationXml = "<SimulationOff/>";
					simulationChanged = true;
					stateInitialized = false;
                    state = States.simulationSet;  // Simulation off
				}
				else
				{
					state = States.done;
					lastError = "Canceled";
					Success = false;
					jobDone = true;
				}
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
			else do
			{
				repeat = false;
				switch (state)
				{
					// Queued parameters are applied first, so a simulation change, request list or
					// time request from SetJobParameter counts in this cycle; a pending simulation
					// change runs before the value upload.
					case States.notStarted:
						pauseRequest = false;
						checkNewParameter();
						stateInitialized = false;
						if (simulationChanged)
						{
                            state = States.simulationSet;
						}
						else
							state = States.HartCmd0;
						repeat = true;
						break;
					// On a HART parent bus, devices that lack HartDeviceState as a parameter get
					// their status from a separate HART communication, number 0; the
					// HartDeviceState DynVal was added by updateList under the same condition.
					case States.HartCmd0:
						if (commServer.GetBusTypeParent() == "HART")
						{
							var p3 = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3Functions;
							if (p3.HartDeviceStateVvo3ParameterSupported(arg))
							{
								if (loadAddDiagnosisInfo && p3.IsDeviceZalvarenStatesSupported(arg))
								{
									deviceZalvarenStatesJob = new CommJobDetailZalvarenStates(initData, commServer, devData, transactionsList, context, dictionary);
									state = States.requestDetailedState;
								}
								else
									state = States.standardParameter;
							}
							else
							{
								commHart = commServer.NewHartCommunication(0);
								state = States.waitingHartCmd0;
							}
						}
						else
						{
							// Buses other than HART skip the status read and go straight to the
							// detailed-state check.
							var p3x = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3Functions;
							if (loadAddDiagnosisInfo && p3x.IsDeviceZalvarenStatesSupported(arg))
							{
								deviceZalvarenStatesJob = new CommJobDetailZalvarenStates(initData, commServer, devData, transactionsList, context, dictionary);
								state = States.requestDetailedState;
							}
							else
								state = States.standardParameter;
						}
						repeat = true;
						break;
					// No repeat in this case, so the call returns until PollAsync reports
					// completion.
					case States.waitingHartCmd0:
						if (commHart.PollAsync())
						{
							commStatus = commHart.GetCommStatus();
							if (commStatus == 0 || commStatus == 1)
							{
								// Relies on the HartDeviceState entry that updateList appends
								// whenever HartDeviceStateVvo3ParameterSupported is false.
								var node = dynVarList.DocumentElement.SelectSingleNode("DynVal[@name=\"HartDeviceState\"]") as XmlElement;
								node.SetAttribute("valueStr", commHart.GetDeviceStatus().ToString());
								node.SetAttribute("status", statusOnline);
								var p = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3Functions;
								if (loadAddDiagnosisInfo && p.IsDeviceZalvarenStatesSupported(arg))
								{
									deviceZalvarenStatesJob = new CommJobDetailZalvarenStates(initData, commServer, devData, transactionsList, context, dictionary);
									state = States.requestDetailedState;
								}
								else
									state = States.standardParameter;
							}
							else
							{
								// Error text format used throughout: "E" plus the status number, a
								// newline, then the communication error text.
								lastError = "E" + commHart.GetCommStatus().ToString() + "\n" + commHart.GetErrorText();
								Success = false;
								state = States.done;
							}
						}
						break;
					// The sub-job advances one step per call; until it reports done the state
					// stays here, and its specific data string is saved for DeviceStateList.
					case States.requestDetailedState:
						deviceZalvarenStatesJob.DoJob();
						if (deviceZalvarenStatesJob.JobState == JobStates.done)
						{
							state = States.standardParameter;
							var res = new CommServiceResult();
							deviceZalvarenStatesJob.GetSpecificData(ref res);
							stateList = (string)res.SpecificData;
						}
						break;
					case States.standardParameter:
						// Data changed?
						if (devDataChanged)
						{
							// Merging and rebuilding before setActive matters: updateList resets
							// every active flag to "0", and setActive then marks them again from
							// the request lists.
							devData.Merge(newDevData);
							updateList();
							devDataChanged = false;
						}
						setActive();
						comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
						// One item per distinct transaction; an item with SubIndex 0 is added with
						// the two-argument overload, others with their sub-index.
						items = getUploadItemList();
						for (int i = 0; i < items.Count; i++)
						{
							var ui = items[i] as upDownloadItemP3;
							var transaction = ui.LinkedTransaction;
							if (ui.SubIndex == 0)
								comm.AddParameterG3(ui.CommIndex, transaction.Index);
							else
								comm.AddParameterG3(ui.CommIndex, transaction.Index, ui.SubIndex);
						}
                        state = States.waitingStandardParameter;
                        repeat = true;  // Do not wait one step
						break;
                    // Both outcomes set repeat, so a failure reaches the done step within the same
                    // call.
                    case States.waitingStandardParameter:
						if (comm.PollAsync())
						{
							commStatus = comm.GetCommStatus();
							if (commStatus == 0 || commStatus == 1)
							{
								// Each item's answers are copied into the matching DynVal entries
								// before the time steps run.
								for (int i = 0; i < items.Count; i++)
								{
									var ui = items[i] as upDownloadItemP3;
									SetVariable(comm, ui);
								}
								if (isTimeUploadSupported)
								{
									// Setting the time changes the difference - do first
									if (setTimeRequest)
									{
										stateInitialized = false;
										state = States.setTime;
									}
									else
									{
										stateInitialized = false;
										if (P3Functions.IsApl(arg.Context.DeviceTypeId))
											state = States.getTimeUtc;
										else
											state = States.getTime;
									}
								}
								else
								{
									state = States.done;
									stateInitialized = false;
									Success = true;
								}
							}
							else
							{
								lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
								Success = false;
								state = States.done;
							}
							repeat = true;
						}
                        break;
					// setTime returns true at once when no time set was requested; after a set,
					// newTimeUploadRequired is forced true so the following read picks up the new
					// clock.
					case States.setTime:
						if (setTime())
						{
							repeat = true;
							if (P3Functions.IsApl(arg.Context.DeviceTypeId))
								state = States.getTimeUtc;
							else
								state = States.getTime;
							newTimeUploadRequired = true;
							stateInitialized = false;
							Success = true;
						}
						break;
					// getTime returns false both while waiting and on failure; on failure it sets
					// state to done itself, and the next call finishes the job.
					case States.getTime:
						if (getTime())
						{
							repeat = true;
							state = States.done;
							stateInitialized = false;
							Success = true;
						}
						break;
					case States.getTimeUtc:
						if (getTimeUtc())
						{
							repeat = true;
							state = States.done;
							stateInitialized = false;
							Success = true;
						}
						break;
					// A failed download sets state to done inside CommSimulationSet; on success
					// the ranges are read once, then only after an active flag has changed.
					case States.simulationSet:
						if (simulationChanged)
						{
							if (CommSimulationSet())
							{
								stateInitialized = false;
								simulationChanged = false;
                                if (simulationRangesLoaded)
                                    state = States.standardParameter;
                                else
                                    state = States.simulationRanges;
							}
						}
						else
							state = States.standardParameter;
                    break;
                // SimulationRanges returns true whatever the read status; the loaded flag is set
                // either way, and a failed read leaves the previous min/max attributes.
                case States.simulationRanges:
                    if (SimulationRanges())
                    {
                        simulationRangesLoaded = true;
                        state = States.standardParameter;
                }
                    break;
				// Marks the job done at 100 percent; restart is needed to run the cycle again.
				case States.done:
					progress = new ProgressInfo(jobType, "", 100, false);
					jobDone = true;
					break;
				}
			} while (repeat);
		}

		/// <summary>
		/// Only a finished cycle is restarted; a call during a running cycle leaves the state
		/// unchanged.
		/// </summary>
		protected override void restart()
		{
			if (state == States.done)
				state = States.notStarted;
		}

		/// <summary>
		/// Releases the current packet but keeps the reference.
		/// </summary>
		public override void Release()
		{
			if (comm != null)
			{
				comm.Release();
			}
		}

		/// <summary>
		/// Formats dynVarList in place before returning it. The passes run in order: format values,
		/// mark active simulations, translate value statuses, resolve dynamic units. The status
		/// pass runs after formatting so it can replace a formatted value with "---". If commStatus
		/// &gt; 1, every value is blanked instead.
		/// </summary>
		public override void GetSpecificData(ref CommServiceResult res)
		{
			var p3 = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3Functions;
			int simu = 0;
			var sr = new CsrDynValues();
			// Stamps the document with the local DateTime.Now in ticks.
			dynVarList.DocumentElement.SetAttribute("time", DateTime.Now.Ticks.ToString());
			if (commStatus <= 1)
			{
				sr.Status = "0";
				string simuState = "";
				XmlElement stressNode = null;
				dynVarList.DocumentElement.SetAttribute("commError", "0");
				foreach (XmlNode node in dynVarList.SelectNodes("DynValues/DynVal"))
				{
					var element = node as XmlElement;
					// String formatting
					if (node.Attributes.GetNamedItem("format").Value == ((int)FormatTypes.String).ToString())
					{
						element.SetAttribute("valueStrFm", element.GetAttribute("valueStr"));
					}
					else if (node.Attributes.GetNamedItem("format").Value == ((int)FormatTypes.StateDevice).ToString())
					{
						// Device Status
						var v = "OK";
						var val = DtmMethodsBase.IntParse(element.GetAttribute("valueStr"));
						// Any bit other than the one with value 8 gives the text for id "149":
						// valueStr "8" gives 8 & ~8 = 0 and "OK", while "9" leaves 1 and takes the
						// dictionary text.
						if ((val & ~8) != 0)
						{
							v = dictionary.Text("149");
						}
						element.SetAttribute("valueStrFm", v);
						// The ZalvarenState entry is kept aside because its text also needs
						// NamurState, which may come later in the list.
						if (node.Attributes.GetNamedItem("name").Value == "ZalvarenState")
						{
							stressNode = element;
						}
					}
					else if (node.Attributes.GetNamedItem("format").Value == ((int)FormatTypes.TimeDiff).ToString())
					{
						// Time Format
						var val = DtmMethodsBase.IntParse(element.GetAttribute("valueStr"));
						// The value counts seconds from 1970-01-01 00:00:00: 86400 shows as
						// 1970-01-02 00:00:00 in the current culture's format, and 0 or a negative
						// value shows "---".
						if (val > 0)
						{
							var date = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(val);
							element.SetAttribute("valueStrFm", date.ToString());
						}
						else
							element.SetAttribute("valueStrFm", "---");
					}
					else if (node.Attributes.GetNamedItem("formatInfo").Value != "")
					{
						// formatInfo holds an integer format code, parsed with int.Parse; the raw
						// value is parsed as a double.
						var formatInfo = int.Parse(node.Attributes.GetNamedItem("formatInfo").Value);
						var val0 = DtmMethodsBase.DoubleParse(element.GetAttribute("valueStr"));
						element.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(val0, formatInfo));
					}
					else
					{
						element.SetAttribute("valueStrFm", element.GetAttribute("valueStr"));
						var parName = node.Attributes.GetNamedItem("name").Value;
						// Measured-value list functions get their text from the parameter's
						// ListFunction through FormattedVariableValue instead of the raw number.
						if (p3.IsMeasuredValueListFunction(parName))
						{
							var par = parList.Items.GetItemByName(parName);
							if (par != null)
							{
								if (par.PropertyList.GetItemByName("ListFunction") != null)
								{
									var val1 = DocumentationUtil.FormattedVariableValue(parName, context, devData, par, dictionary, 0);
									element.SetAttribute("valueStrFm", val1);
								}
							}
						}
					}
					if (node.Attributes.GetNamedItem("name").Value == "NamurState")
					{
						// The NamurState value is saved for the ZalvarenState text computed after
						// the loop.
						simuState= element.Attributes.GetNamedItem("valueStr").Value;
					}

					if (node.Attributes.GetNamedItem("name").Value == "DeviceStateList")
					{
						// DeviceStateList always gets its value from the sub-job result, "" when
						// no result has arrived.
						if(stateList == null)
							element.SetAttribute("valueStr", "");
						else
							element.SetAttribute("valueStr", stateList);
					}
				}
				// A nonzero ZalvarenState gets its display text from the status and the NamurState
				// value, which must have been found in the loop above.
				if (stressNode != null)
				{
					// A ZalvarenState of "0" keeps the "OK" text set in the loop; any other value
					// is mapped by GetStatusId from the state and NamurState values.
					if (stressNode.GetAttribute("valueStr") != "0")
					{
						var s = p3.GetStatusId(arg, DtmMethodsBase.IntParse(stressNode.GetAttribute("valueStr")), DtmMethodsBase.IntParse(simuState));

						stressNode.SetAttribute("valueStrFm", s);
					}
				}
				// A simulation item counts as active in one of two ways. If GetSimulationValueName
				// names a companion DynVal, that entry's value must be "1". Otherwise the bit with
				// value 8 of its status reference decides, after a PB or FF translation. Any
				// active item sets simu, which goes into the root's simulation attribute.
				if (simulst != null)
				{
					for (int i = 0; i < simulst.Length; i++)
					{
						var node = (XmlElement)dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + simulst[i].Name + "\"]");
						if (node != null)
						{
							var simStatusName = p3.GetSimulationValueName(arg, simulst[i].Name);

							if (simStatusName != "")
							{
								var simValue = (XmlElement)dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + simStatusName + "\"]");
								if (simValue != null)
								{
									if (simValue.GetAttribute("valueStr") == "1")
									{
										simu = 1;
										node.SetAttribute("simulationActive", "1");
									}
									else
									{
										node.SetAttribute("simulationActive", "0");
									}

								}
							}
							else
							{
								var statusRef = node.GetAttribute("statusReference");
								var busType = node.GetAttribute("busType");
								if (statusRef != "")
								{
									var status = (XmlElement)dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + statusRef + "\"]");

									if (status != null)
									{
										var state = status.GetAttribute("valueStr");

										if (state != "")
										{
											// calculate if outstate of AI is simu
											if (busType == "PB")
												state = p3.PaOutSimulationToVvoStatus(arg, dynVarList, simulst[i].Name, state);
											if (busType == "FF")
												state = p3.FfOutSimulationToVvoStatus(arg, dynVarList, simulst[i].Name, state);

											int i_state = DtmMethodsBase.IntParse(state);
											// Example: a translated state "9" has 9 & 8 = 8 and
											// counts as active, while "1" gives 0 and clears
											// simulationActive.
											if ((i_state & 8) == 0)
											{
												node.SetAttribute("simulationActive", "0");
											}
											else
											{
												// In this path only the first active item found has
												// simulationActive set to "1" here; later active
												// items keep the attribute they had.
												if (simu == 0)
													node.SetAttribute("simulationActive", "1");
												simu = 1;
											}
										}
									}
								}
							}
						}
					}
				}
				// Translate VALUESTATUS
				foreach (var node in dynVarList.SelectNodes("DynValues/DynVal"))
				{
					// Each entry with a status reference takes that entry's value, translated per
					// bus type; PN skips the translation for APL_SignalNoiseRatioValue_Status.
					var element = node as XmlElement;
					if (element != null)
					{
						var statusRef = element.GetAttribute("statusReference");
						var busType = element.GetAttribute("busType");
						if (statusRef != "")
						{
							var status = (XmlElement)dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + statusRef + "\"]");

							if (status != null)
							{
								var valueStatus = status.GetAttribute("valueStr");
                                if (busType == "PB")
                                    valueStatus = p3.PaOutStatusToVvoStatus(valueStatus);
                                if (busType == "PN" && statusRef != "APL_SignalNoiseRatioValue_Status")
                                    valueStatus = p3.PnOutStatusToVvoStatus(valueStatus);
                                if (busType == "FF")
                                    valueStatus = p3.FfOutStatusToVvoStatus(valueStatus);
								int i_state = DtmMethodsBase.IntParse(valueStatus);
								// When bit 1 is set and bit 16 clear, the value is hidden: "1"
								// shows "---", "17" keeps its value because bit 16 is set, and "0"
								// keeps it.
								if ((i_state & 1) == 1 && (i_state & 16) == 0)
								{
									element.SetAttribute("valueStrFm", "---");
								}
								// The translated status is stored in valueStatus even when the
								// value stays visible.
								element.SetAttribute("valueStatus", valueStatus);
							}
						}
					}
				}

				// Translate dynamic units
				var unitList = p3.GetUnitList(arg);
				// Entries whose unit comes from another dynamic parameter take that parameter's
				// current value as unit code and its unit list text.
				foreach (XmlElement node in dynVarList.SelectNodes("DynValues/DynVal"))
				{
					if (node.GetAttribute("dynamicUnitReference") != "")
					{
						var unitNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + node.GetAttribute("dynamicUnitReference") + "\"]");
						if (unitNode != null)
						{
							node.SetAttribute("unitCode", unitNode.GetAttribute("valueStr"));
							var unit = DtmMethodsBase.IntParse(unitNode.GetAttribute("valueStr"));
							node.SetAttribute("unitStr", unitList.Unit(unit));
						}
					}
				}
				// Only the simulation pass above decides this flag; the value from updateList is
				// overwritten.
				dynVarList.DocumentElement.SetAttribute("simulation", simu.ToString());
				sr.XmlData = dynVarList.InnerXml;
				res.SpecificData = sr;
			}
			else
			{
				// On failure every entry is blanked and both status attributes are set to 128,
				// with the status number also returned in sr.Status.
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
				dynVarList.DocumentElement.SetAttribute("commError", "1");
				foreach (XmlElement node in dynVarList.SelectNodes("DynValues/DynVal"))
				{
					node.SetAttribute("valueStr", "");
					node.SetAttribute("valueStrFm", "---");
					node.SetAttribute("status", "128");
					node.SetAttribute("parameterStatus", "128");
				}
				sr.XmlData = dynVarList.InnerXml;
				sr.Status = commStatus.ToString();
				res.SpecificData = sr;
			}
		}


		/// <summary>
		/// Copies the last time difference, formatted without decimals, into SystemTimeDifference,
		/// along with the read counter and the time format; the attributes must exist, which
		/// updateList makes sure of by creating them empty.
		/// </summary>
		private void AddTimeToXml()
		{
			var node = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SystemTimeDifference");
			node.Attributes.GetNamedItem("valueStr").Value = actualTimeDifference.ToString("0");
			node.Attributes.GetNamedItem("valueStrFm").Value = actualTimeDifference.ToString("0");
			node.Attributes.GetNamedItem("timeUploadCount").Value = timeUploadCount.ToString("0");
			node.Attributes.GetNamedItem("timeFormat").Value = currentTimeFormat.ToString();
		}

		/// <summary>
		/// Rebuilds dynVarList from the parameter list. A copy of the old list is taken first so
		/// that simulation active, value, min and max survive the rebuild for parameters found in
		/// both lists. With no old list, simData stays an empty document and every lookup in it
		/// returns null.
		/// </summary>
		private void updateList()
		{
			int simu = 0;
			var simData = new XmlDocument();
			if (dynVarList != null)
			{
				if (dynVarList.DocumentElement != null)
				{
					simData.LoadXml(dynVarList.OuterXml);
				}
			}

			dynVarList = new XmlDocument();
			dynVarList.LoadXml("<DynValues simulation=\"0\" commError=\"0\"/>");
			XmlElement element;
			var p3 = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3Functions;
			simulst = p3.SimulationValuesList(arg);
			int count = 0;
			// Only parameters with Dynamic true and Visible true are listed; the "no" attribute
			// numbers them from 0 in parameter-list order.
			for (int i = 0; i < parList.Items.Count; i++)
			{
				var par = parList.Items[i];
				if ((bool)par.GetPropertyValue("Dynamic", false))
				{
					if (!((bool)par.GetPropertyValue("Visible", context, devData, dictionary, "", 0, true, parList)))
						continue;

					// UserMinMax and ServiceMinMax entries are left out while additional diagnosis
					// is off, but only on devices where IsDynamicDiagnosesSupported is true.
					if (!loadAddDiagnosisInfo && addDiagInfo(par.Name) && p3.IsDynamicDiagnosesSupported())
						continue;

					element = dynVarList.CreateElement("DynVal");
					element.SetAttribute("name", par.Name);
					element.SetAttribute("transaction", par.TransactionName);
					element.SetAttribute("no", count.ToString());
					element.SetAttribute("status", statusDefault);
					element.SetAttribute("active", "0");
					element.SetAttribute("valueStr", "");
					element.SetAttribute("valueStrFm", "");
					count++;

					// If UnitCode references a parameter that is itself dynamic, the unit is
					// resolved per poll in GetSpecificData through dynamicUnitReference; otherwise
					// it is fixed here.
					var unitCode = par.PropertyList.GetItemByName("UnitCode") as ElementPropertyReference;
					bool varNotUsed = true;
					if (unitCode != null)
					{
						var unitCodePar = parList.Items.GetItemByName(unitCode.VariableReference);
						if (unitCodePar != null)
						{
							if ((bool)unitCodePar.GetPropertyValue("Dynamic", false))
							{
								element.SetAttribute("dynamicUnitReference", unitCode.VariableReference);
								varNotUsed = false;
							}
						}
					}
					int iUnitCode = 0;
					if (varNotUsed)
					{
						iUnitCode = (int)par.GetPropertyValue("UnitCode", context, devData, null, "", 0, 0);
						element.SetAttribute("unitCode", iUnitCode.ToString());
						// Unit code 0 takes the free-text Unit property; any other code is looked
						// up in the device's unit list.
						if (iUnitCode == 0)  // No UnitCode
						{
							element.SetAttribute("unitStr", (string)par.GetPropertyValue("Unit", context, devData, null, "", 0, ""));
						}
						else // Unit from unit list
						{
							var unitList = p3.GetUnitList(arg);
							element.SetAttribute("unitStr", unitList.Unit(iUnitCode));
						}
					}
					else
					{
						element.SetAttribute("unitStr", "");
						element.SetAttribute("unitCode", "0");
					}

					// A missing Format or FormatInfo property defaults to -1 and is stored as "",
					// which GetSpecificData treats as no special format.
					int format = (int)par.GetPropertyValue("Format", context, devData, null, "", 0, -1);
					if (format >= 0)
						element.SetAttribute("format", format.ToString());
					else
						element.SetAttribute("format", "");

					format = (int)par.GetPropertyValue("FormatInfo", context, devData, null, "", 0, -1);
					if (format >= 0)
						element.SetAttribute("formatInfo", format.ToString());
					else
						element.SetAttribute("formatInfo", "");

					element.SetAttribute("statusReference", "");
					var statusReference = par.PropertyList.GetItemByName("StatusReference") as ElementPropertyReference;
					if (statusReference != null)
						element.SetAttribute("statusReference", statusReference.VariableReference);

					element.SetAttribute("simulationActive", "0");
					element.SetAttribute("simulationEnabled", "0");
					element.SetAttribute("simulationValue", "0");
					// Placeholder range until SimulationRanges or the previous list supplies real
					// limits.
					element.SetAttribute("simulationMin", "-100");
					element.SetAttribute("simulationMax", "100000");
					var unitStr = element.GetAttribute("unitStr");
					// Function-block outputs use the function block's input unit as their
					// simulation unit instead of the display unit.
					switch (par.Name)
					{
						case "PA_FB1_Out_Value":
                        case "PA_FB2_Out_Value":
                        case "PA_FB3_Out_Value":
							unitStr = p3.GetPaFbOutInputUnit(arg, element.GetAttribute("name"));
							break;
						case "FF_FB1_Out_Value":
                            unitStr = p3.GetFfFbOutInputUnit(arg, element.GetAttribute("name"));
							break;
						case "FF_FB2_Out_Value":
                            unitStr = p3.GetFfFbOutInputUnit(arg, element.GetAttribute("name"));
							break;
						case "FF_FB3_Out_Value":
                            unitStr = p3.GetFfFbOutInputUnit(arg, element.GetAttribute("name"));
							break;
					}
					element.SetAttribute("simulationUnitStr", unitStr);
					SimulationItem si = null;
					if (simulst != null)
					{
						for (int j=0; j<simulst.Length;j++)
						{
							if (simulst[j].Name == par.Name)
							{
								si = simulst[j];
								break;
							}
						}
					}
					// Only parameters in the simulation list get simulationEnabled and the index
					// attributes that CommSimulationSet and SimulationRanges parse with int.Parse.
					if(si != null)
					{
						element.SetAttribute("simulationEnabled", "1");
						element.SetAttribute("simulationLabelId", si.TextId);
						element.SetAttribute("simulationIndex", si.Vvo3Index.ToString());
						element.SetAttribute("simulationRangeIndex", si.RangeVvo3Index.ToString());
						if(simData != null)
						{
						var simNode = (XmlElement)simData.SelectSingleNode("DynValues/DynVal[@name=\"" + par.Name + "\"]");
							if (simNode != null)
							{
								element.SetAttribute("simulationActive", simNode.GetAttribute("simulationActive"));
								element.SetAttribute("simulationValue", simNode.GetAttribute("simulationValue"));
								element.SetAttribute("simulationMin", simNode.GetAttribute("simulationMin"));
								element.SetAttribute("simulationMax", simNode.GetAttribute("simulationMax"));
								if (simNode.GetAttribute("simulationActive") == "1")
									simu = 1;
							}
						}
						// Simulation of Current is switched off while the LoopCurrentMode variable
						// is 0.
						if (par.Name == "Current")
						{
							if(arg.Variables.GetVariable("LoopCurrentMode").ValueInt == 0)
								element.SetAttribute("simulationEnabled", "0");
						}
					}
					// Later checks overwrite earlier ones, so HARTdeviceSupport, checked last,
					// wins: a parameter that supports both PA and PN ends with "PN", and one that
					// also supports HART ends with "".
					if ((bool)par.GetPropertyValue("PAdeviceSupport", true))
						element.SetAttribute("busType", "PB");
					if ((bool)par.GetPropertyValue("FFdeviceSupport", true))
						element.SetAttribute("busType", "FF");
					if ((bool)par.GetPropertyValue("PNdeviceSupport", true))
						element.SetAttribute("busType", "PN");
					if ((bool)par.GetPropertyValue("HARTdeviceSupport", true))
						element.SetAttribute("busType", "");

					// Label lookup order: the device-specific DynValLabel, then the text for
					// LabelId, then the plain Label property.
					var label = p3.DynValLabel(arg, par.Name);

					if (label == "")
					{
						var labelId = (string)par.GetPropertyValue("LabelId", context, devData, dictionary, "", 0, "");
						if (labelId != "")
							label = dictionary.Text(labelId);
						else
							label = (string)par.GetPropertyValue("Label", context, devData, dictionary, "", 0, "");
					}
					element.SetAttribute("label", label);
					// Entries flagged with utcTime get the ActualTimeDifference offset added in
					// SetVariable.
					if ((bool)par.GetPropertyValue("UTC-Time", false))
						element.SetAttribute("utcTime", "1");
					else
						element.SetAttribute("utcTime", "0");
					dynVarList.DocumentElement.AppendChild(element);
				}
			}
			
			var devInfo = new ZalvarenSubDeviceId(context.DeviceTypeId);
			// The extra HartDeviceState entry has no unit, label, simulation or busType
			// attributes; its value comes from the HART status read in doJob.
			if (!p3.HartDeviceStateVvo3ParameterSupported(arg))
			{
				element = dynVarList.CreateElement("DynVal");
				element.SetAttribute("name", "HartDeviceState");
				element.SetAttribute("transaction", "");
				element.SetAttribute("unitCode", "0");
				element.SetAttribute("no", "0");
				element.SetAttribute("format", "");
				element.SetAttribute("formatInfo", "");
				element.SetAttribute("status", statusDefault);
				element.SetAttribute("active", "0");
				dynVarList.DocumentElement.AppendChild(element);
			}

			//Time
			var systemTime = dynVarList.CreateElement("SB_001");
			// SB_001 is not a DynVal, so the DynValues/DynVal queries never see the time nodes;
			// only the time readers and AddTimeToXml address them.
			element = dynVarList.CreateElement("SystemTime");
			element.SetAttribute("name", "SystemTime");
			element.SetAttribute("valueStr", "");
			element.SetAttribute("valueStrFm", "");
			element.SetAttribute("status", statusDefault);
			systemTime.AppendChild(element);
			
			element = dynVarList.CreateElement("SystemTimeDifference");
			element.SetAttribute("name", "SystemTimeDifference");
			element.SetAttribute("valueStr", "");
			element.SetAttribute("valueStrFm", "");
			element.SetAttribute("timeUploadCount", "");
			element.SetAttribute("timeFormat", "");
			element.SetAttribute("weekDay", "");
			element.SetAttribute("status", statusDefault);
			systemTime.AppendChild(element);
			dynVarList.DocumentElement.AppendChild(systemTime);

			// Reflects only simulations restored from the previous list.
			dynVarList.DocumentElement.SetAttribute("simulation", simu.ToString());
		}

		/// <summary>
		/// A name starting with either prefix counts as additional diagnosis information.
		/// </summary>
		private bool addDiagInfo(string parName)
		{
			if (parName.StartsWith("UserMinMax") || parName.StartsWith("ServiceMinMax"))
				return true;
			return false;
		}
		
		/// <summary>
		/// In synchronized mode every value is read. Otherwise only the values requested by some UI
		/// are read, plus their status variables, NamurState and ZalvarenState. The last two must
		/// exist in the list.
		/// </summary>
		private void setActive()
		{
			// In synchronized mode every DynVal is uploaded, whatever the UIs requested.
			if (context.SynchronizedModeActive) 
			{
				foreach (XmlElement node in dynVarList.SelectNodes("DynValues/DynVal"))
				{
					node.SetAttribute("active", "1");
				}
			}
			else
			{
				// Flags are cleared first so that values a UI no longer requests drop out of the
				// upload.
				foreach (XmlElement node in dynVarList.SelectNodes("DynValues/DynVal"))
				{
					node.SetAttribute("active", "0");
				}
				foreach (XmlElement node in dynVarList.SelectNodes("DynValues/DynVal"))
				{
					string active = (requestManager.IsActive(node.GetAttribute("name"))) ? "1" : "0";
					if (active == "1")
					{
						node.SetAttribute("active", active);
						// Only one level is followed: the status variable of a requested value is
						// activated, but not that variable's own status reference.
						var id = node.GetAttribute("statusReference");
						if (id!="")
						{
							var status = (XmlElement)dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + id + "\"]");
							if (status != null)
							{
								status.SetAttribute("active", "1");
							}
						}
					}
				}
				var node2 = dynVarList.DocumentElement.SelectSingleNode("DynVal[@name=\"NamurState\"]") as XmlElement;
				node2.SetAttribute("active", "1");
				var node3 = dynVarList.DocumentElement.SelectSingleNode("DynVal[@name=\"ZalvarenState\"]") as XmlElement;
				node3.SetAttribute("active", "1");
			}
		}
		
		/// <summary>
		/// Collects one upload item per distinct transaction among active entries whose parameter
		/// exists, passes the firmware version check and uses a VvoG3Transaction. Items are
		/// numbered from 0 in order of first appearance. Example: active A and B in T1 and C in T2
		/// give two items, T1 at 0 and T2 at 1.
		/// </summary>
		private ArrayList getUploadItemList()
		{
			int comCount = 0;
			var upList = new ArrayList();
			XmlNodeList nodeList = dynVarList.SelectNodes("DynValues/DynVal");
			foreach (XmlElement node in nodeList)
			{
				if (node.GetAttribute("active")=="1")
				{
					var par = parList.Items.GetItemByName(node.GetAttribute("name"));
					if (par != null)
					{
						if (par.CheckVersion(context.OnlineInfo.FirmwareVersion))
						{
							var trans = transactionsList.Items.GetItemByName(par.TransactionName);
							if (trans != null)
							{
								if (trans is VvoG3Transaction)
								{
									VvoG3Transaction transP3 = trans as VvoG3Transaction;
									Debug.Assert(transP3 != null, "Wrong Transaction for:" + par.Name);
									// FindUiItem looks for an item with the same transaction, so
									// several values of one transaction share one request.
									upDownloadItemP3 ui = upDownloadItemP3.FindUiItem(transP3, upList);

									if (ui == null)
									{
										ui = new upDownloadItemP3(comCount, transP3, null, context.OnlineInfo.Vvo3ParameterVersion, false);
										upList.Add(ui);
										comCount++;
									}
								}
							}
						}
					}
				}
			}
			return upList;
		}

		/// <summary>
		/// Copies each element of one transaction's answer into the DynVal with the same name;
		/// elements with no matching entry are ignored. When the data structure cannot be obtained,
		/// nothing is changed.
		/// </summary>
		private void SetVariable(CommPacket comm, upDownloadItemP3 ui)
		{
			var trans = ui.LinkedTransaction;
			int commIndex = ui.CommIndex;
			var dataStruct = comm.GetDataStructG3ForTransaction(commIndex, trans, ui.VvoParameterVersion, ui.SubIndex, false);
			if (dataStruct == null)
				return; // error
			// A nonzero parameter status leaves the old value in place and resets the entry's
			// status to statusDefault.
			int commState = comm.GetParameterStatus(commIndex);
			foreach (var item in dataStruct)
			{
				var xvar = dynVarList.DocumentElement.SelectSingleNode("DynVal[@name=\"" + item.Name + "\"]") as XmlElement;
				if (xvar != null)
				{
					if (commState == 0)
					{
                        string valueStr;
						// Byte arrays are stored as hex text; other data uses its ToString form.
						if (item.Data is byte[])
							valueStr = ByteArray.BytesToHex((byte[])item.Data);
						else
                            valueStr = item.Data.ToString();

						// Positive UTC values are shifted by the ActualTimeDifference variable,
						// truncated to int, or by 0 if that variable is absent: 1000 with a
						// difference of 3600.9 becomes 4600.
						if (xvar.Attributes.GetNamedItem("utcTime").Value == "1")
						{
							var val = DtmMethodsBase.IntParse(valueStr);
							if(val > 0)
							{
								var actualTimeDifferenceVar = devData.GetVariable("ActualTimeDifference"); // actual "SystemTimeDifference"
                                var utcToLocalTimeConversion = actualTimeDifferenceVar?.ValueDbl ?? 0;
								valueStr = (val + (int)utcToLocalTimeConversion).ToString();
							}
						}

						xvar.SetAttribute("status", statusOnline);
						xvar.SetAttribute("valueStr", valueStr);
						xvar.SetAttribute("active", "1");
					}
					else
					{
						xvar.SetAttribute("status", statusDefault);
					}
					// The translated value status is cleared here and set again by GetSpecificData
					// from the status reference.
					xvar.SetAttribute("valueStatus", "");
				}
			}
		}

		/// <summary>
		/// Returns true at once without a pending request. Otherwise the first call builds a
		/// download with TimeFormat at comm index 1, the date and time structure at 2 and the set
		/// trigger at 3, and returns false. Later calls return true once PollAsync reports
		/// completion.
		/// </summary>
		private bool setTime()
		{
			if (!setTimeRequest)
				return true;
			if (!stateInitialized)
			{
				// The written time is local now plus the requested offset in seconds.
				var systemTime = DateTime.Now.AddSeconds(newTimeDifference);
				comm = NextCommPacket(comm, NetCommWrapper.Command.download);
				comm.AddParameterG3(1, vvo3Index.TimeFormat);
				var dataStruct = new CommPacket.VvoStructElement[1];
				dataStruct[0] = new CommPacket.VvoStructElement("TimeFormat", "UBYTE", newTimeFormat);
				comm.SetDataStructG3(1, ref dataStruct);
				// In 12-hour format hours above 12 are reduced: 15:30 is sent as 3 with meridiem
				// 1, while 12:xx stays 12 with meridiem 1 and 0:xx stays 0 with meridiem 0.
				int meridiem = systemTime.Hour <12 ? 0 : 1;
				int valueHour = systemTime.Hour;
				if (newTimeFormat == 1)
				{
					if (valueHour > 12)
						valueHour -= 12;

				}
				comm.AddParameterG3(2, vvo3Index.Time);
				dataStruct = new CommPacket.VvoStructElement[7];
				dataStruct[0] = new CommPacket.VvoStructElement("yr", "UWORD",systemTime.Year);
				dataStruct[1] = new CommPacket.VvoStructElement("mo", "UBYTE", systemTime.Month);
				dataStruct[2] = new CommPacket.VvoStructElement("dy", "UBYTE", systemTime.Day);
				dataStruct[3] = new CommPacket.VvoStructElement("hr", "UBYTE", valueHour);
				dataStruct[4] = new CommPacket.VvoStructElement("mi", "UBYTE", systemTime.Minute);
				dataStruct[5] = new CommPacket.VvoStructElement("se", "UBYTE", systemTime.Second);
				dataStruct[6] = new CommPacket.VvoStructElement("meridiem", "UBYTE", meridiem);
				comm.SetDataStructG3(2, ref dataStruct);
				comm.AddParameterG3(3, vvo3Index.TimeSet);
				dataStruct = new CommPacket.VvoStructElement[1];
				dataStruct[0] = new CommPacket.VvoStructElement("SetTime", "UBYTE", 1);
				comm.SetDataStructG3(3, ref dataStruct);
				// Reports the new TimeFormat to listeners before the download completes.
				if(OnEditVariable != null)
					OnEditVariable(this, "TimeFormat", newTimeFormat.ToString(), false);
				stateInitialized = true;
			}
			else
			{
				if (comm.PollAsync())
				{
					// Clears the request and forces the next getTime to read the new clock.
					newTimeUploadRequired = true;
					setTimeRequest = false;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads TimeFormat and the device clock in two phases and stores the difference to the PC
		/// clock. Returns true when done or when no read is needed, and false while waiting or
		/// after a failure. On failure it also sets state to done.
		/// </summary>
		private bool getTime()
		{
			var node = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SystemTime");
			if (!newTimeUploadRequired)
			{
				// Without a new read, the stored difference is still written again because
				// updateList may have rebuilt the time nodes empty.
				AddTimeToXml();     // always request AddTimeToXml
				return true;
			}
			else
			{
				if (!stateInitialized)
				{
					comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
					comm.AddParameterG3(1, vvo3Index.TimeFormat);
					comm.AddParameterG3(2, vvo3Index.Time);
					stateInitialized = true;
					return false;
				}
				else
				{
					if (comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();
						if (commStatus == 0)
						{
							var dataStruct = new CommPacket.VvoStructElement[1];

							dataStruct[0] = new CommPacket.VvoStructElement("mo", "UBYTE");
							comm.GetDataStructG3(1, ref dataStruct, false);
							currentTimeFormat = dataStruct[0].GetDataByte;

							dataStruct = new CommPacket.VvoStructElement[7];
							dataStruct[0] = new CommPacket.VvoStructElement("yr", "UWORD");
							dataStruct[1] = new CommPacket.VvoStructElement("mo", "UBYTE");
							dataStruct[2] = new CommPacket.VvoStructElement("dy", "UBYTE");
							dataStruct[3] = new CommPacket.VvoStructElement("hr", "UBYTE");
							dataStruct[4] = new CommPacket.VvoStructElement("mi", "UBYTE");
							dataStruct[5] = new CommPacket.VvoStructElement("se", "UBYTE");
							dataStruct[6] = new CommPacket.VvoStructElement("meridiem", "UBYTE");
							comm.GetDataStructG3(2, ref dataStruct, false);
							int hour = dataStruct[3].GetDataByte;
							int meriem = dataStruct[6].GetDataByte;
							// In 12-hour format a pm hour below 12 gets 12 added: hr 3 with
							// meridiem 1 becomes 15, and hr 12 stays 12.
							if (currentTimeFormat == 1)
							{
								if (hour < 12)
								{
									if (meriem == 1)
										hour += 12;
								}
							}
							var stateTime = DateTime.Now;
							DateTime actTime;
							// An invalid date from the device falls back to the PC's current time,
							// which gives a difference of 0.
							try
							{
								actTime = new DateTime(dataStruct[0].GetDataUInt16, dataStruct[1].GetDataByte,
								dataStruct[2].GetDataByte, hour, dataStruct[4].GetDataByte, dataStruct[5].GetDataByte);
							}
							catch
							{
								actTime = stateTime;
							}
							// OADate counts days, so the difference times 86400 gives seconds:
							// device 10:00:30 against PC 10:00:00 gives 30.
							actualTimeDifference = (actTime.ToOADate() - stateTime.ToOADate()) * 24 * 3600;
							timeUploadCount++;
							actualTimeLoaded = true;
							// SystemTime keeps the device time as an OADate number in valueStr and
							// as local date text in valueStrFm.
							node.Attributes.GetNamedItem("valueStr").Value = actTime.ToOADate().ToString();
							node.Attributes.GetNamedItem("valueStrFm").Value = actTime.ToString();
							newTimeUploadRequired = false;
							AddTimeToXml();       // always request AddTimeToXml as set in all parts of the function
							return true;
						}
						else
						{
							lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
							Success = false;
							state = States.done;
							return false;
						}
					}
					return false;
				}
			}
		}

		/// <summary>
		/// Same two-phase read as getTime, but the time structure has no meridiem field and the
		/// hour is used as read; the device fields are compared with local DateTime.Now.
		/// </summary>
		private bool getTimeUtc()
		{
		// UTC = Date/Time in UTC zero-zone / 1970 .. 2106 in sec
		var node = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SystemTime");
		if (!newTimeUploadRequired)
		{
			AddTimeToXml();
			return true;
		}
		else
		{
			if (!stateInitialized)
			{
				comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
				comm.AddParameterG3(1, vvo3Index.TimeFormat);
				comm.AddParameterG3(2, vvo3Index.Time);
				stateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
					{
						var dataStruct = new CommPacket.VvoStructElement[1];

						dataStruct[0] = new CommPacket.VvoStructElement("mo", "UBYTE");
						comm.GetDataStructG3(1, ref dataStruct, false);
						currentTimeFormat = dataStruct[0].GetDataByte;

						dataStruct = new CommPacket.VvoStructElement[7];
						dataStruct[0] = new CommPacket.VvoStructElement("yr", "UWORD");
						dataStruct[1] = new CommPacket.VvoStructElement("mo", "UBYTE");
						dataStruct[2] = new CommPacket.VvoStructElement("dy", "UBYTE");
						dataStruct[3] = new CommPacket.VvoStructElement("hr", "UBYTE");
						dataStruct[4] = new CommPacket.VvoStructElement("mi", "UBYTE");
						dataStruct[5] = new CommPacket.VvoStructElement("se", "UBYTE");
						comm.GetDataStructG3(2, ref dataStruct, false);
						var stateTime = DateTime.Now;
						DateTime actTime;

						try
						{
							actTime = new DateTime(dataStruct[0].GetDataUInt16, dataStruct[1].GetDataByte,
							dataStruct[2].GetDataByte, dataStruct[3].GetDataByte, dataStruct[4].GetDataByte, dataStruct[5].GetDataByte);
						}
						catch
						{
							actTime = stateTime;
						}
						actualTimeDifference = (actTime.ToOADate() - stateTime.ToOADate()) * 24 * 3600;
						timeUploadCount++;
						actualTimeLoaded = true;
						node.Attributes.GetNamedItem("valueStr").Value = actTime.ToOADate().ToString();
						node.Attributes.GetNamedItem("valueStrFm").Value = actTime.ToString();
						newTimeUploadRequired = false;
						AddTimeToXml();
						return true;
					}
					else
					{
						lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
						Success = false;
						state = States.done;
						return false;
					}
				}
				return false;
			}
		}
	}

		/// <summary>
		/// Downloads simulation settings in two phases and returns true when done or when nothing
		/// needs sending. For SimulationOff, every enabled and active entry gets a deactivation
		/// structure. Otherwise, only incoming entries that are new or differ in active flag or
		/// value are sent. Comm indexes start at 0 in document order.
		/// </summary>
		private bool CommSimulationSet()
		{
			bool simuActive = false;
			int count = 0;
			if (!stateInitialized)
			{
				comm = NextCommPacket(comm, NetCommWrapper.Command.download);
				var xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(newSimulationXml);
				// Snapshot for rollback: the single-change path updates dynVarList before the
				// device has accepted the packet.
				simulationListBackup = dynVarList.OuterXml;
				if (xmlDoc.DocumentElement.Name == "SimulationOff")
				{
					// Only the device is addressed here; the list's simulationActive attributes
					// stay as they are.
					foreach (XmlElement node in dynVarList.SelectNodes("DynValues/DynVal[@simulationEnabled=\"1\"]"))
					{
						if(node.GetAttribute("simulationActive") == "1")
						{
							// Structure layouts depend on the value: PA outputs take status, value
							// and active; FF outputs take two status/value pairs and active;
							// switching states take Enable and OutputState; the rest take active
							// and value.
							comm.AddParameterG3(count, int.Parse(node.GetAttribute("simulationIndex")));
							CommPacket.VvoStructElement[] vvoStruct;
							switch (node.GetAttribute("name"))
							{
								case "PA_FB1_Out_Value":
                                case "PA_FB2_Out_Value":
                                case "PA_FB3_Out_Value":
                                    vvoStruct = new CommPacket.VvoStructElement[3];
									vvoStruct[0] = new CommPacket.VvoStructElement("status", "UBYTE", "75");
									vvoStruct[1] = new CommPacket.VvoStructElement("value", "FLOAT", node.GetAttribute("simulationValue"));
									vvoStruct[2] = new CommPacket.VvoStructElement("active", "UBYTE", "0");
									comm.SetDataStructG3(count, ref vvoStruct);
									break;
								case "FF_FB1_Out_Value":
                                case "FF_FB2_Out_Value":
                                case "FF_FB3_Out_Value":
                                    vvoStruct = new CommPacket.VvoStructElement[5];
                                    vvoStruct[0] = new CommPacket.VvoStructElement("status", "UBYTE", "75");
                                    vvoStruct[1] = new CommPacket.VvoStructElement("value", "FLOAT", node.GetAttribute("simulationValue"));
                                    vvoStruct[2] = new CommPacket.VvoStructElement("status", "UBYTE", "128");
                                    vvoStruct[3] = new CommPacket.VvoStructElement("value", "FLOAT", "0");
                                    vvoStruct[4] = new CommPacket.VvoStructElement("active", "UBYTE", "0");
                                    comm.SetDataStructG3(count, ref vvoStruct);
									break;
								case "SwitchingState1_Value": // Switching State 1
								case "SwitchingState2_Value": // Switching State 2
									vvoStruct = new CommPacket.VvoStructElement[2];
									vvoStruct[0] = new CommPacket.VvoStructElement("Enable", "UBYTE", "0");
									vvoStruct[1] = new CommPacket.VvoStructElement("OutputState", "UBYTE", node.GetAttribute("simulationValue"));
									comm.SetDataStructG3(count, ref vvoStruct);
									break;
								default:
									vvoStruct = new CommPacket.VvoStructElement[2];
									vvoStruct[0] = new CommPacket.VvoStructElement("active", "UBYTE", "0");
									vvoStruct[1] = new CommPacket.VvoStructElement("value", "FLOAT", node.GetAttribute("simulationValue"));
									comm.SetDataStructG3(count, ref vvoStruct);
									break;
							}
							count ++;
						}
					}
				}
				else // Single Simulations without refresh 
				{
					foreach (XmlElement node in xmlDoc.SelectNodes("DynValues/DynVal[@simulationEnabled=\"1\"]"))
					{
                        // changed stays true only for an existing entry whose active flag and
                        // value both match; when it ends false, the entry is sent.
                        var changed = false;

						var existingSimu = (XmlElement)dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + node.GetAttribute("name") + "\"]");
                        if (existingSimu != null)
                        {
                            changed = true;
                            if (node.GetAttribute("simulationActive") != existingSimu.GetAttribute("simulationActive"))
                            {
                                // A change of the active flag also forces the ranges to be read
                                // again after this download.
                                simulationRangesLoaded = false;
                                changed = false;
                            }
                            if (node.GetAttribute("simulationValue") != existingSimu.GetAttribute("simulationValue"))
                                changed = false;
                        }
                        if (!changed)
                        {
							comm.AddParameterG3(count, int.Parse(node.GetAttribute("simulationIndex")));
							CommPacket.VvoStructElement[] vvoStruct;
							switch (node.GetAttribute("name"))
							{
								case "PA_FB1_Out_Value":
								case "PA_FB2_Out_Value":
                                case "PA_FB3_Out_Value":
                                    vvoStruct = new CommPacket.VvoStructElement[3];
									vvoStruct[0] = new CommPacket.VvoStructElement("status", "UBYTE", "75");
									vvoStruct[1] = new CommPacket.VvoStructElement("value", "FLOAT", node.GetAttribute("simulationValue"));
									vvoStruct[2] = new CommPacket.VvoStructElement("active", "UBYTE", node.GetAttribute("simulationActive"));
									comm.SetDataStructG3(count, ref vvoStruct);
									break;
								case "FF_FB1_Out_Value":
                                case "FF_FB2_Out_Value":
                                case "FF_FB3_Out_Value":
                                    vvoStruct = new CommPacket.VvoStructElement[5];
									vvoStruct[0] = new CommPacket.VvoStructElement("status", "UBYTE", "75");
									vvoStruct[1] = new CommPacket.VvoStructElement("value", "FLOAT", node.GetAttribute("simulationValue"));
									vvoStruct[2] = new CommPacket.VvoStructElement("status", "UBYTE", "128");
									vvoStruct[3] = new CommPacket.VvoStructElement("value", "FLOAT", "0");
									// For FF outputs the active flag is sent as "2" when switching
									// on and "1" otherwise, not as the "1"/"0" used elsewhere.
									if(node.GetAttribute("simulationActive") == "1")
										vvoStruct[4] = new CommPacket.VvoStructElement("active", "UBYTE", "2");
									else
										vvoStruct[4] = new CommPacket.VvoStructElement("active", "UBYTE", "1");
									comm.SetDataStructG3(count, ref vvoStruct);
									break;
								case "SwitchingState1_Value": // Switching State 1
								case "SwitchingState2_Value": // Switching State 2
									vvoStruct = new CommPacket.VvoStructElement[2];
									vvoStruct[0] = new CommPacket.VvoStructElement("Enable", "UBYTE", node.GetAttribute("simulationActive"));
									vvoStruct[1] = new CommPacket.VvoStructElement("OutputState", "UBYTE", node.GetAttribute("simulationValue"));
									comm.SetDataStructG3(count, ref vvoStruct);
									break;
								default:
									vvoStruct = new CommPacket.VvoStructElement[2];
									vvoStruct[0] = new CommPacket.VvoStructElement("active", "UBYTE", node.GetAttribute("simulationActive"));
									vvoStruct[1] = new CommPacket.VvoStructElement("value", "FLOAT", node.GetAttribute("simulationValue"));
									comm.SetDataStructG3(count, ref vvoStruct);
									break;
							}

                            if (existingSimu != null)
                            {
                                existingSimu.SetAttribute("simulationActive", node.GetAttribute("simulationActive"));
                                existingSimu.SetAttribute("simulationValue", node.GetAttribute("simulationValue"));
                            }
							if (node.GetAttribute("simulationActive")=="1")
								simuActive = true;
							count ++;
						}
					}
					// simuActive also becomes true if any list entry is still active, so the
					// release handling in doJob keeps switching simulations off while one remains
					// on.
					if (dynVarList.SelectSingleNode("DynValues/DynVal[@simulationActive=\"1\"]") != null)
						simuActive = true;
				}
				// With nothing added the packet is never polled, and releaseActionRequired keeps
				// its previous value.
				if (count > 0)
				{
					stateInitialized = true;
					releaseActionRequired = simuActive;
					return false;
				}
				else
					return true;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					// A failed download restores the snapshot, records the error and sets state to
					// done, so simulation attributes match the device again.
					if (commStatus == 0 || commStatus == 1)
						return true;
					dynVarList.LoadXml(simulationListBackup);
					lastError = "E" + commStatus.ToString() + "\n" + comm.GetErrorText();
					Success = false;
					state = States.done;
					return false;
				}
				return false;
			}
		}

        /// <summary>
        /// Uploads min/max for every enabled simulation with a nonzero range index. The read-back
        /// loop uses the same filter in the same order, so num matches the comm index of each
        /// request. Returns true when done or when there is nothing to read.
        /// </summary>
        private bool SimulationRanges()
        {
            int count = 0;
            if (!stateInitialized)
            {
                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                foreach (XmlElement node in dynVarList.SelectNodes("DynValues/DynVal[@simulationEnabled=\"1\"]"))
                {
                    // Entries with simulationEnabled "1" carry simulationRangeIndex from
                    // updateList, so the parse sees a number; index 0 means no range parameter.
                    if(int.Parse(node.GetAttribute("simulationRangeIndex")) != 0)// special case CurrentValue_Value = static value
                    {
						comm.AddParameterG3(count, int.Parse(node.GetAttribute("simulationRangeIndex")));
						count++;
                    }
                }
                if (count > 0)
                {
                    stateInitialized = true;
                    return false;
                }
                else
                    return true;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
						int num = 0;
						foreach (XmlElement node in dynVarList.SelectNodes("DynValues/DynVal[@simulationEnabled=\"1\"]"))
						{
                            if (int.Parse(node.GetAttribute("simulationRangeIndex")) != 0)// special case CurrentValue_Value = static value
                            {
                                // CurrentValue_Value is requested like the others but gets fixed
                                // limits, and num still advances so the following entries stay
                                // aligned.
                                if (node.GetAttribute("name") == "CurrentValue_Value") // not exist in VVO quarry
                                {
                                    node.SetAttribute("simulationMin", "3.55");
                                    node.SetAttribute("simulationMax", "21.7");
                                }
                                else
                                {
                                    var dataStruct = new CommPacket.VvoStructElement[2];
                                    dataStruct[0] = new CommPacket.VvoStructElement("min", "FLOAT");
                                    dataStruct[1] = new CommPacket.VvoStructElement("max", "FLOAT");
                                    comm.GetDataStructG3(num, ref dataStruct, false);
                                    node.SetAttribute("simulationMin", dataStruct[0].GetDataFloat.ToString());
                                    node.SetAttribute("simulationMax", dataStruct[1].GetDataFloat.ToString());
                                }
                                num++;
                            }
						}
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reads back the active flag and value of every enabled simulation, in two phases. count
        /// is local, so the read loop starts again at comm index 0 in the same order as the
        /// requests. releaseActionRequired is then set from the result.
        /// </summary>
        private bool CommSimulationGet()
		{
			int count = 0;
			bool simuActive = false;
			if (!stateInitialized)
			{
				comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
				foreach (XmlElement node in dynVarList.SelectNodes("DynValues/DynVal[@simulationEnabled=\"1\"]"))
				{
					comm.AddParameterG3(count, int.Parse(node.GetAttribute("simulationIndex")));
					CommPacket.VvoStructElement[] vvoStruct = new CommPacket.VvoStructElement[2];
					vvoStruct[0] = new CommPacket.VvoStructElement("active", "UBYTE");
					vvoStruct[1] = new CommPacket.VvoStructElement("value", "FLOAT");
					comm.SetDataStructG3(count, ref vvoStruct);
					count ++;
				}
				if (count > 0)
				{
					stateInitialized = true;
					return false;
				}
				else
					return true;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
					{
						foreach (XmlElement node in dynVarList.SelectNodes("DynValues/DynVal[@simulationEnabled=\"1\"]"))
						{
							var vvoStruct = new CommPacket.VvoStructElement[2];
							vvoStruct[0] = new CommPacket.VvoStructElement("active", "UBYTE");
							vvoStruct[1] = new CommPacket.VvoStructElement("value", "FLOAT");
							comm.GetDataStructG3(count, ref vvoStruct, false);
							node.SetAttribute("simulationActive", (vvoStruct[0].GetDataByte == 1) ? "1" : "0");
							node.SetAttribute("simulationValue", vvoStruct[1].GetDataFloat.ToString());
							if (node.GetAttribute("simulationActive") == "1")
								simuActive = true;
							count ++;
						}
					}
					// Set even when the read failed, in which case simuActive is still false.
					releaseActionRequired = simuActive;
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Drains the queued parameters and applies them in order, so for SetTime and DynValues the
		/// last one wins. AdditionalDiagnosisInfo with enabled "1" switches the extra entries on,
		/// and any other value switches them off; both rebuild the list. The list is copied and
		/// cleared under the same lock that SetJobParameter uses.
		/// </summary>
		private void checkNewParameter()
		{
			// Early exit without taking the lock; an entry queued just after this check is handled
			// at the next notStarted step.
			if (newJobParameterXml.Count == 0)
				return;
			ArrayList parList = new ArrayList();
			lock (this)
			{
				parList = (ArrayList)newJobParameterXml.Clone();
				newJobParameterXml.Clear();
			}
			for (int i = 0; i<parList.Count;i++)
			{
				var xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml((string)parList[i]);
				if (xmlDoc.DocumentElement != null)
				{
					if (xmlDoc.DocumentElement.Name == "AdditionalDiagnosisInfo")
					{
						if (xmlDoc.DocumentElement.GetAttribute("enabled") == "1")
						{
							loadAddDiagnosisInfo = true;
							updateList();
						}
						else
						{
							loadAddDiagnosisInfo = false;
							updateList();
						}
					}
					if (xmlDoc.DocumentElement.Name == "SetTime")
					{
						setTimeRequest = true;
						// difference is in seconds and format is sent unchanged as the device
						// TimeFormat.
						newTimeDifference = DtmMethodsBase.DoubleParse(xmlDoc.DocumentElement.GetAttribute("difference"));
						newTimeFormat = DtmMethodsBase.IntParse(xmlDoc.DocumentElement.GetAttribute("format"));
					}
					// A DynValues root is kept as a single-change simulation request for
					// CommSimulationSet.
					if (xmlDoc.DocumentElement.Name == "DynValues")
					{
						simulationChanged = true;
						newSimulationXml = (string)parList[i];
					}
					if (xmlDoc.DocumentElement.Name=="RequestParameter")
					{
						requestManager.Set(xmlDoc);
					}
				}
			}
		}

		/// <summary>
		/// Returns the PC-minus-device difference once per read, "" otherwise: a stored difference
		/// of 30 is returned as "-30".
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
		/// Parameter numbers for the time parameters on non-APL devices.
		/// </summary>
		private class Vvo3IndexNoP4 : Vvo3IndexNo
		{
			public Vvo3IndexNoP4()
			{
				Time = 148;
				TimeFormat = 150;
				TimeSet = 149;
			}
		}

		/// <summary>
		/// Here Time and TimeSet share one number, so setTime adds the same parameter at comm
		/// indexes 2 and 3.
		/// </summary>
		private class Vvo3IndexNoP4Pn : Vvo3IndexNo
		{
			public Vvo3IndexNoP4Pn()
			{
				Time = 1121;
				TimeFormat = 150;
				TimeSet = 1121;
			}
		}

		private abstract class Vvo3IndexNo
		{
			public int Time;
			public int TimeFormat;
			public int TimeSet;
		}


    	/// <summary>
    	/// Steps of the doJob state machine; done stays until restart sets notStarted again.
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
			getTimeUtc,
			requestDetailedState,
			done
		}

		/// <summary>
		/// Keeps one list of requested parameter names per UI id; a name is active while any UI
		/// lists it.
		/// </summary>
		private class RequestManager
		{
			private SortedList uiList = new SortedList(10);
			
			/// <summary>
			/// A new RequestParameter document from the same uiId replaces that UI's whole list;
			/// other roots are ignored, and the method returns true in every case.
			/// </summary>
			public bool Set(XmlDocument jobData)
			{
				if (jobData.DocumentElement.Name =="RequestParameter")
				{
					int count = 0;
					var namePar = new string[jobData.DocumentElement.ChildNodes.Count];
					foreach(XmlElement node in jobData.DocumentElement)
					{
						// Child elements without a name attribute add "", which matches no DynVal.
						namePar[count++] = node.GetAttribute("name");
					}
					var uiId = jobData.DocumentElement.GetAttribute("uiId");
					if (uiList.ContainsKey(uiId))
					{
						uiList[uiId] = namePar;
					}
					else
					{
						uiList.Add(uiId,namePar);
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
			/// The break ends only the inner loop; the outer loop goes on through the remaining UIs
			/// even after a match.
			/// </summary>
			public bool IsActive(string name)
			{
				bool active = false;
				for (int i =0; i < uiList.Count; i++ )
				{
					var namePar = (string[])uiList.GetByIndex(i);
					for (int j=0; j < namePar.Length; j++)
					{
			 			if (namePar[j] == name)
						{
							active = true;
							break;
						}
					}
				}
				return active;
			}
		
			/// <summary>
			/// Writes each uiId:name pair to the debug output under the category "DynValues".
			/// </summary>
			public void Debug()
			{
				for (int i =0; i < uiList.Count; i++ )
				{
					var namePar = (string[])uiList.GetByIndex(i);
					for (int j=0; j < namePar.Length; j++)
						System.Diagnostics.Debug.WriteLine(uiList.GetKey(i)+ ":"+ namePar[j], "DynValues");
				}
			}

		}
        
    }
}
