/*
 * Runs a job that switches measured-value simulation on or off on a device, as a state machine
 * advanced by repeated doJob calls. The notStarted step builds or refreshes the dynamic-value
 * document dynVarList and applies the latest request to it. When new device data has arrived, it
 * first carries the old simulation attributes over to the rebuilt list. The setSimulation step
 * turns every simulation entry into one download packet and then polls it until it finishes, and
 * done reports success. A release request either switches all simulation flags to "0" and sends
 * them once more, or cancels the job. GetSpecificData reports the switch, value and unit that
 * setSimu last stored in devData.
 */
#define TRACE 

using System;
using System.Collections;

using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;


namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Comm job to activate simu for devices MET83x, MET85x, MET87x or MET89x.
	/// </summary>
	public class SimulationActivateMet8xx : CommJob
	{
		/// <summary>
		/// The job works on its own InstanceVariables, into which the caller's set is merged,
		/// rather than on the caller's object.
		/// </summary>
		public SimulationActivateMet8xx(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData,
			Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
			: base(initData, commServer, dictionary)
		{
			jobType = CommJob.JobTypes.simulation;
			state = States.notStarted;
			this.devData = new InstanceVariables(true);
			this.devData.Merge(devData);
			this.parList = parList;
			this.context = context;

			devDataChanged = false;

			dynVarList = new XmlDocument();

			newJobParameterXml = new ArrayList();
			// The initial request is the first entry of this list. SetJobParameter appends later
			// requests, and notStarted reads only the last entry.
			newJobParameterXml.Add(initData.SpecificData);

			// Counts the builds of dynVarList and is stamped on its root as the "build" attribute.
			buildCnt = 0;
			simuStartdoc = new XmlDocument();
			// The start request is parsed here and kept for both applying the change and
			// choosing the starting value; a later request replaces it.
			simuStartdoc.LoadXml(initData.SpecificData);
		}


		/// <summary>
		/// States of job execution
		/// </summary>
		private enum States
		{
			notStarted = 0,
			setSimulation,
			done
		};

		/// <summary>
		/// Only stores the data and raises a flag. The merge into devData and the rebuild of
		/// dynVarList happen on the next notStarted pass.
		/// </summary>
		public override void NewDevData(InstanceVariables newDevData)
		{
			this.newDevData = new InstanceVariables(true);
			this.newDevData.Merge(newDevData);
			devDataChanged = true;
		}

		public override void SetJobParameter(string jobParameterXml)
		{
			newJobParameterXml.Add(jobParameterXml);
		}

		protected override void doJob()
		{
			XmlDocument currentDynValues = null;

			// A release that arrives while setSimulation is running waits until the download
			// finishes and state reaches done, and is then handled here.
			if (releaseRequest && (state != States.setSimulation))
			{
				if (comm != null)
				{
					comm.Release();
					comm = null;
				}

				// First release pass: flags are reset and setSimulation is re-entered so the
				// device gets a packet turning simulation off. The flag is cleared, so the pass
				// after that download lands in the else branch and ends the job as canceled with
				// Success false.
				if (ReleaseActionRequired)
				{
					switchOffSimu();

					state = States.setSimulation;
					StateInitialized = false;
					ReleaseActionRequired = false;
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
					case States.notStarted:
						// Building of dynVarList is not necessary from the 2nd call if no new device variables were provided (dynValues are conatined in dynVarList).

						if (devDataChanged)
						{
							// The old list is copied before devData changes, so simulation
							// attributes set on earlier passes can be restored into the rebuilt
							// list.
							currentDynValues = new XmlDocument();
							if (dynVarList.OuterXml != "")
								currentDynValues.LoadXml(dynVarList.OuterXml);

							devData.Merge(newDevData);

							dynVarList = new XmlDocument();
							devDataChanged = false;
						}

						// An empty document means either the first pass or a reset after new
						// device data; otherwise the existing list is only updated.
						if (dynVarList.InnerXml == "")
						{
							dynValueMetList = new DynValuesMet8xxList(context, devData, parList, dictionary);
							string doc = dynValueMetList.DynList();
							dynVarList.LoadXml(doc);

							// For example, the first build gets build="1", and a rebuild after
							// NewDevData gets "2".
							dynVarList.DocumentElement.SetAttribute("build", (++buildCnt).ToString());

							// because some application needs current simulation switches...

							if (currentDynValues != null)
							{
								// Entries are matched by group and element name. Old entries
								// missing from the new list are dropped, and only attributes
								// present on the old entry are copied.
								foreach (XmlNode simuOld in currentDynValues.SelectNodes("DynValues/*/*"))
								{
									XmlElement simuNew = dynVarList.SelectSingleNode("DynValues/" + simuOld.ParentNode.Name + "/" + simuOld.Name) as XmlElement;
									if (simuNew != null)
									{
										XmlAttribute attr = simuOld.Attributes.GetNamedItem("simulation") as XmlAttribute;
										if (attr != null)
										{
											simuNew.SetAttribute("simulation", attr.Value);
										}

										attr = simuOld.Attributes.GetNamedItem("simulationValue") as XmlAttribute;
										if (attr != null)
										{
											simuNew.SetAttribute("simulationValue", attr.Value);
										}
									}
								}
							}
						}
						else
						{
							// Update dynamic variable list.

							string dynVarStr = dynValueMetList.UpdateDynList(1, dynVarList);
							// The returned string replaces the whole document, so XmlNode
							// references taken before this call no longer belong to it.
							dynVarList.LoadXml(dynVarStr);
						}

						// The latest request is applied on every pass through notStarted, so a
						// restart sends the most recent simulation change.
						simuStartdoc.LoadXml((string)newJobParameterXml[newJobParameterXml.Count - 1]);
						setSimuRequest(simuStartdoc);

						// Clearing StateInitialized makes the next setSimu call build a new packet
						// instead of polling the previous one.
						state = States.setSimulation;
						StateInitialized = false;
						break;

					case States.setSimulation:

						// setSimu returns false on the build call and while polling; the state
						// only moves once PollAsync reports completion.
						if (setSimu())
						{
							state = States.done;
							StateInitialized = false;
						}
						break;

					// restart can send a finished job back to notStarted, which applies the newest
					// request again.
					case States.done:
						progress = new ProgressInfo(jobType, "", 100, false);
						Success = true;
						jobDone = true;
						break;
				}
			}
		}


		/// <summary>
		/// The values come from devData variables written by setSimu's build step. Before the first
		/// build, they hold whatever devData already had.
		/// </summary>
		public override void GetSpecificData(ref CommServiceResult res)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<SimulationMet/>");
			XmlElement docSimu = (XmlElement)doc.SelectSingleNode("SimulationMet");

			docSimu.SetAttribute("SimulationActivated", devData.GetVariable("MwSimulationActive").ValueStr);
			docSimu.SetAttribute("SimulationValue", devData.GetVariable("SimulationValue").ValueStr);
			docSimu.SetAttribute("SimulationUnit", devData.GetVariable("SimulationUnit").ValueStr);

			res.SpecificData = doc.InnerXml;
		}


		/// <summary>
		/// For each group whose MstSTATUS value is outside the listed codes, blanks valueStr and
		/// sets valueStrFm to "---" on every other child of that group. A second pass does the same
		/// for groups starting with "PB", using STATUS and a shorter list of codes.
		/// </summary>
		private void checkMstErrorStatus()
		{
			XmlNodeList mstList = dynVarList.SelectNodes("DynValues/*/MstSTATUS");

			foreach (XmlNode status in mstList)
			{
				if (status != null)
				{
					int val = DtmMethodsBase.IntParse(status.Attributes.GetNamedItem("valueStr").Value);
					switch (val)
					{
						case 0:
						case 29:
						case 62:
						case 110:
						case 111:
						case 113:
						case 115:
						case 117:
							// Do nothing.
							break;

						default:
							foreach (XmlNode node in status.ParentNode.ChildNodes)
							{
								if (node.Name != "MstSTATUS" && node.Name != "STATUS")
								{
									XmlAttribute attrib = node.Attributes.GetNamedItem("valueStr") as XmlAttribute;
									if (attrib != null)
										attrib.Value = "";

									attrib = node.Attributes.GetNamedItem("valueStrFm") as XmlAttribute;
									if (attrib != null)
										attrib.Value = "---";
								}
							}
							break;
					}
				}
			}

			XmlNodeList pbList = dynVarList.SelectNodes("DynValues/*/STATUS");
			foreach (XmlNode status in pbList)
			{
				if (status.ParentNode.Name.StartsWith("PB"))
				{
					// int.Parse throws when the attribute text is not an integer.
					int val = int.Parse(status.Attributes.GetNamedItem("valueStr").Value);
					switch (val)
					{
						case 0:
						case 29:
						case 117:
							// Do nothing.
							break;

						default:
							foreach (XmlNode node in status.ParentNode.ChildNodes)
							{
								if (node.Name != "MstSTATUS" && node.Name != "STATUS")
								{
									XmlAttribute attrib = node.Attributes.GetNamedItem("valueStr") as XmlAttribute;
									if (attrib != null)
										attrib.Value = "";

									attrib = node.Attributes.GetNamedItem("valueStrFm") as XmlAttribute;
									if (attrib != null)
										attrib.Value = "---";
								}
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// Only a finished job is rewound; in any other state this call changes nothing.
		/// </summary>
		protected override void restart()
		{
			if (state == States.done)
				state = States.notStarted;
		}

		public override void Release()
		{
			if (comm != null)
			{
				comm.Release();
			}
		}

		/// <summary>
		/// Only entries that already carry a simulation attribute are set to "0", and the change
		/// stays in memory until setSimu sends it.
		/// </summary>
		private void switchOffSimu()
		{
			foreach (XmlNode simu in dynVarList.SelectNodes("DynValues/*/*"))
			{
				XmlElement currentSimu = simu as XmlElement;

				if (currentSimu.Attributes.GetNamedItem("simulation") != null)
				{
					currentSimu.SetAttribute("simulation", "0");
				}
			}
		}

		/// <summary>
		/// Takes over parameters for simulation activation into dynVarList
		/// </summary>
		private void setSimuRequest(XmlDocument doc)
		{
			// GetAttribute returns an empty string for a missing attribute, so a request without
			// these attributes clears both variables.
			devData.GetVariable("SimulationGroup").ValueStr = doc.DocumentElement.GetAttribute("simulationGroup");
			devData.GetVariable("SimulationVariable").ValueStr = doc.DocumentElement.GetAttribute("simulationVariable");

			// These ids select the target entry. For example, mst-Id "MST_001" and msg-Id
			// "MW_phys" select DynValues/MST_001/MW_phys in dynVarList and
			// SimulationRequest/MST_001/MW_phys in the request. If either lookup fails, nothing is
			// changed.
			string mstId = doc.DocumentElement.GetAttribute("mst-Id");
			string msgId = doc.DocumentElement.GetAttribute("msg-Id");

			XmlElement simu = dynVarList.SelectSingleNode("DynValues/" + mstId + "/" + msgId) as XmlElement;
			if (simu != null)
			{
				XmlElement simuReq = doc.SelectSingleNode("SimulationRequest/" + mstId + "/" + msgId) as XmlElement;
				if (simuReq != null)
				{
					string attr = simuReq.GetAttribute("simulationChange");
					simu.SetAttribute("simulation", attr);

					attr = simuReq.GetAttribute("simulationValueChange");
					simu.SetAttribute("simulationValue", attr);
				}
			}
		}

		/// <summary>
		/// Writes simulation parameters from dynVarList to device.
		/// Designed as state machine. Returns true if ready.
		/// </summary>
		private bool setSimu()
		{
#pragma warning disable 162, 219 // unreachable code detected
			bool ready = false;
			int packetParCnt = 0;
			int simuModeActivated = 0;
			string simuVar = "";
			// Each active entry overwrites simuUnit and simuVar, so the last active entry in
			// document order decides what is stored in devData.
			string simuUnit = "251"; // default: no unit
			MetScanPrMethods prMet = new MetScanPrMethods();

			// The first call builds and queues the packet; later calls only poll it.
			if (!StateInitialized)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

				foreach (XmlNode status in dynVarList.DocumentElement.SelectNodes("*"))
				{
					// Data from MST

					if (status.Name.StartsWith("MST_"))
					{
						// The three digits after the prefix give the number: "MST_012" gives
						// Substring(4,3) = "012", so mstNr is 12 and the index string is "0,12,2".
						// int.Parse throws if those characters are not digits.
						int mstNr = int.Parse(status.Name.Substring(4, 3));

						XmlElement simuValue = status.SelectSingleNode("MW_phys") as XmlElement;
						if (simuValue != null)
						{
							// Every value element adds a parameter carrying its simulation flag. A
							// second parameter with the value follows only when the flag is "1".
							// packetParCnt numbers them in order: MW_phys on and MW_proz off give
							// 1 (flag), 2 (value), 3 (flag).
							comm.AddParameter(++packetParCnt,
								75,
								 true,
								CommJob.IndexBytes("0," + mstNr + ",2"));

							comm.SetData(packetParCnt, simuValue.GetAttribute("simulation"));

							if (simuValue.GetAttribute("simulation") == "1")
							{
								simuUnit = simuValue.GetAttribute("unitCode");
								// GetSimulationValue decides the value from MwSimulationActive,
								// which still holds the result of the previous build at this
								// point.
								simuVar = GetSimulationValue(simuValue.GetAttribute("simulationValue"));


								comm.AddParameter(++packetParCnt,
									27,
									true,
									CommJob.IndexBytes("0," + simuUnit + "," + mstNr + ",2"));

								comm.SetData(packetParCnt, simuVar);
								simuModeActivated = 1;
							}
						}

						simuValue = status.SelectSingleNode("MW_proz") as XmlElement;
						if (simuValue != null)
						{
							comm.AddParameter(++packetParCnt,
								75,
								true,
								CommJob.IndexBytes("1," + mstNr + ",2"));

							comm.SetData(packetParCnt, simuValue.GetAttribute("simulation"));

							if (simuValue.GetAttribute("simulation") == "1")
							{
								simuUnit = "57"; // %
								if (devData.GetVariable("MwSimulationActive").ValueInt == 0)
									simuVar = GetSimulationValue(simuValue.GetAttribute("simulationValue"));
								else
									simuVar = simuValue.GetAttribute("simulationValue");

								comm.AddParameter(++packetParCnt,
									27,
									true,
									CommJob.IndexBytes("1," + simuUnit + "," + mstNr + ",2"));

								comm.SetData(packetParCnt, simuVar);
								simuModeActivated = 1;
							}
						}

						simuValue = status.SelectSingleNode("MW_linproz") as XmlElement;
						if (simuValue != null)
						{
							comm.AddParameter(++packetParCnt,
								75,
								true,
								CommJob.IndexBytes("2," + mstNr + ",2"));

							comm.SetData(packetParCnt, simuValue.GetAttribute("simulation"));

							if (simuValue.GetAttribute("simulation") == "1")
							{
								simuUnit = "106";// Liter/s
								simuVar = GetSimulationValue(simuValue.GetAttribute("simulationValue"));
								comm.AddParameter(++packetParCnt,
									27,
									true,
									CommJob.IndexBytes("2," + simuUnit + "," + mstNr + ",2"));

								comm.SetData(packetParCnt, simuVar);
								simuModeActivated = 1;

								simuUnit = "57"; // %
							}
						}

						simuValue = status.SelectSingleNode("MW_skal") as XmlElement;
						if (simuValue != null)
						{
							comm.AddParameter(++packetParCnt,
								75,
								true,
								CommJob.IndexBytes("3," + mstNr + ",2"));

							comm.SetData(packetParCnt, simuValue.GetAttribute("simulation"));

							if (simuValue.GetAttribute("simulation") == "1")
							{
								simuUnit = simuValue.GetAttribute("unitCode");
								simuVar = GetSimulationValue(simuValue.GetAttribute("simulationValue"));

								comm.AddParameter(++packetParCnt,
									27,
									true,
									CommJob.IndexBytes("3,250," + mstNr + ",2"));

								comm.SetData(packetParCnt, simuVar);
								simuModeActivated = 1;
							}
						}

					}

					// Data from option modules.

					if (status.Name.StartsWith("AB_"))
					{
						// Option-module (AB_) and EB_ entries are sent only when simulationEnabled
						// is "1", while MST_ entries are sent whenever the element exists.
						int slotNr = int.Parse(status.Name.Substring(3, 3));

						XmlElement simuValue = status.SelectSingleNode("MW_phys") as XmlElement;
						if (simuValue != null)
						{
							if (simuValue.GetAttribute("simulationEnabled") == "1")
							{
								comm.AddParameter(++packetParCnt,
									75,
									 true,
									CommJob.IndexBytes("0," + slotNr + ",3"));

								comm.SetData(packetParCnt, simuValue.GetAttribute("simulation"));

								if (simuValue.GetAttribute("simulation") == "1")
								{
									simuUnit = "39";
									simuVar = GetSimulationValue(simuValue.GetAttribute("simulationValue"));


									comm.AddParameter(++packetParCnt,
										27,
										true,
										CommJob.IndexBytes("0," + simuUnit + "," + slotNr + ",3"));

									comm.SetData(packetParCnt, simuVar);
									simuModeActivated = 1;
								}
							}
						}

						simuValue = status.SelectSingleNode("MW_schalt") as XmlElement;
						if (simuValue != null)
						{
							if (simuValue.GetAttribute("simulationEnabled") == "1")
							{
								comm.AddParameter(++packetParCnt,
									75,
									 true,
									CommJob.IndexBytes("0," + slotNr + ",3"));

								comm.SetData(packetParCnt, simuValue.GetAttribute("simulation"));

								if (simuValue.GetAttribute("simulation") == "1")
								{
									simuUnit = "251";
									simuVar = GetSimulationValue(simuValue.GetAttribute("simulationValue"));


									comm.AddParameter(++packetParCnt,
										27,
										true,
										CommJob.IndexBytes("0," + simuUnit + "," + slotNr + ",3"));

									comm.SetData(packetParCnt, simuVar);
									simuModeActivated = 1;
								}
							}
						}
					}

					if (status.Name.StartsWith("EB_"))
					{
						int subsetNr = int.Parse(status.Name.Substring(3, 3));

						XmlElement simuValue = status.SelectSingleNode("MW_schalt") as XmlElement;
						if (simuValue != null)
						{
							if (simuValue.GetAttribute("simulationEnabled") == "1")
							{
								comm.AddParameter(++packetParCnt,
									75,
									 true,
									CommJob.IndexBytes("0," + subsetNr + ",1"));

								comm.SetData(packetParCnt, simuValue.GetAttribute("simulation"));

								if (simuValue.GetAttribute("simulation") == "1")
								{
									simuUnit = "57"; // %
									simuVar = GetSimulationValue(simuValue.GetAttribute("simulationValue"));


									comm.AddParameter(++packetParCnt,
										27,
										true,
										CommJob.IndexBytes("0," + simuUnit + "," + subsetNr + ",1"));

									comm.SetData(packetParCnt, simuVar);
									simuModeActivated = 1;
								}
							}
						}
					}


				}

				// Becomes 1 if any sent entry had simulation "1", otherwise 0. This changes what
				// GetSimulationValue returns on the next build.
				devData.GetVariable("MwSimulationActive").ValueInt = simuModeActivated;
				devData.GetVariable("SimulationValue").ValueStr = simuVar;
				devData.GetVariable("SimulationUnit").ValueStr = simuUnit;

				StateInitialized = true;

			}
			else
			{
				// PollAsync is called once per doJob pass, so the job advances only as often as
				// doJob is called.
				if (comm.PollAsync())
				{
					ready = true;
				}
			}

			return ready;
#pragma warning restore 162, 219
		}


		/// <summary>
		/// Returns the simulation value; while simulation is not yet active the current measured value is used
		/// </summary>
		private string GetSimulationValue(string simuValue)
		{
			// When MwSimulationActive is 0, the argument is ignored and the current measured value
			// is read from devData for the element named in simuStartdoc. Otherwise the argument
			// is returned unchanged.
			string dynKey = "";
			string dynValue = "";
			string simuVar = "0";
			// if necessary if at the beginning only actual value is available
			if (devData.GetVariable("MwSimulationActive").ValueInt == 0)
			{
				// Only the last element under the root is kept, so a request naming several
				// elements uses the last one.
				foreach (XmlNode status in simuStartdoc.DocumentElement.SelectNodes("*/*"))
				{
					XmlElement simuElement = status as XmlElement;

					dynKey = simuElement.ParentNode.Name;
					dynValue = simuElement.Name;

				}
				if (dynKey.StartsWith("EB_"))
				{
					int subsetNr = int.Parse(dynKey.Substring(3, 3));
					simuVar = devData.GetVariable("EbMwDigitalInput", "EB", subsetNr).ValueStr;
				}
				if (dynKey.StartsWith("MST_"))
				{
					int mstNr = int.Parse(dynKey.Substring(4, 3));
					// Example: for MST_003/MW_proz, FbMwProzAscii of measuring point 3 is read. If
					// the group or element name matches no case, simuVar stays "0".
					switch (dynValue)
					{
						case "MW_phys":
							simuVar = devData.GetVariable("FbMwPhysAscii", "FB", mstNr).ValueStr;
							break;
						case "MW_proz":
							simuVar = devData.GetVariable("FbMwProzAscii", "FB", mstNr).ValueStr;
							break;
						case "MW_linproz":
							simuVar = devData.GetVariable("FbMwLinProzAscii", "FB", mstNr).ValueStr;
							break;
						case "MW_skal":
							simuVar = devData.GetVariable("FbMwSkalAscii", "FB", mstNr).ValueStr;
							break;
					}
					// The text is cut at its first space, so "45.2 %" becomes "45.2"; text without
					// a space is kept whole.
					int spaceIndex = simuVar.IndexOf(" ");
					if (spaceIndex >= 0)
						simuVar = simuVar.Substring(0, spaceIndex);
				}

				if (dynKey.StartsWith("AB_"))
				{
					int slotNr = int.Parse(dynKey.Substring(3, 3));
					simuVar = devData.GetVariable("AbMwPhys", "AB", slotNr).ValueStr;

				}
				return simuVar;
			}
			else
			{
				return simuValue;
			}
		}


		/// <summary>
		/// Holds every simulation entry as DynValues/group/value elements. It is read and changed
		/// by doJob, setSimuRequest and switchOffSimu, and read by setSimu when building the
		/// packet.
		/// </summary>
		private XmlDocument dynVarList;
		private InstanceVariables newDevData;
		private ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList;
		private InstanceVariables devData;
		private DtmContext context;
		private DynValuesMet8xxList dynValueMetList;

		private States state;

		private ArrayList newJobParameterXml;

		private int buildCnt;

		/// <summary>
		/// Holds the request applied on the last notStarted pass; GetSimulationValue reads the
		/// element path from it.
		/// </summary>
		XmlDocument simuStartdoc;


		public override InstanceVariables GetVariables()
		{
			return devData;
		}

		/// <summary>
		/// Always true, so callers always treat the variables as changed.
		/// </summary>
		public override bool VariablesChanged
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// False means the next setSimu call builds a new packet; it is reset at each entry into
		/// setSimulation.
		/// </summary>
		bool StateInitialized = false;

		/// <summary>
		/// Null before the first build and after doJob handles a release.
		/// </summary>
		CommPacket comm;
	}
}
