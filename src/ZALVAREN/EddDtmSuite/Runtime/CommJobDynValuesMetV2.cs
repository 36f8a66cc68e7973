/*
 * Reads live measured values, statuses and diagnostic data from a device into an XML list of
 * DynValues/<block>/<value> elements that GetSpecificData hands out. Each doJob call runs one
 * state of a state machine. Each step method builds a request packet on its first call, polls it
 * on later calls and returns true once its reply is stored; doJob then picks the next state and
 * clears StateInitialized. Queued job parameters and new device data take effect only at
 * notStarted, which also builds or refreshes the list. A failed reply ends the pass through
 * SetErrorStat, and restart reopens a finished job.
 */
using System;
using System.Xml;
using System.Collections;
using System.Diagnostics;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Members used here but not declared here, such as NextCommPacket, releaseRequest,
	/// ReleaseActionRequired, jobDone, Success, progress, lastError, devDataChanged, dictionary and
	/// commServer, come from CommJob. This class supplies the step sequence, the request layouts
	/// and the way replies are written into the list.
	/// </summary>
	public class CommJobDynValuesMetV2 : CommJob
	{
		/// <summary>
		/// One value per step. doJob moves between them by explicit assignments, not in declaration
		/// order: after simCardInfos come setTime, trendInfos, relaisInfos, readSil and
		/// sensorStatusInfos. setSimulation and setSimulationSil are entered only from notStarted
		/// or from the release branch.
		/// </summary>
		private enum States
		{
			notStarted,
			/// <summary>
			/// Also a branch point: for device type 160662 this state jumps straight to mvC62 and
			/// no freeze is requested.
			/// </summary>
			mvFreeze,
			newMvRequest,
			newMv391Sil,
			mvFreezeDelete,
			mvC62,
			commStatisics,
			ipInfos,
			simCardInfos,
			trendInfos,
			setTime,
			relaisInfos,
			setSimulation,
			setSimulationSil,
			readSil,
			sensorStatusInfos,
			/// <summary>
			/// Terminal state. restart moves it back to notStarted, and SetErrorStat jumps here
			/// from any step.
			/// </summary>
			done
		};

		/// <summary>
		/// Packet of the step in progress. Each step passes the previous packet to NextCommPacket
		/// when it starts a new request, and both Release and the release branch of doJob release
		/// it.
		/// </summary>
		private CommPacket comm			= null;

		/// <summary>
		/// Set in SetTime while the follow-up change-counter upload is pending, so the polling
		/// branch knows which of its two requests it is waiting for.
		/// </summary>
		private bool timeSubStateLoadCC	= false;
		private States state			= States.notStarted;
		/// <summary>
		/// Status of the last finished reply. Every step treats 0 as success, while GetSpecificData
		/// and c62GetDynParam also accept 1 as good data.
		/// </summary>
		private int commStatus			= 0;

		/// <summary>
		/// The value list handed to callers. Its InnerXml is "" until the first notStarted step,
		/// and it is replaced by an empty document when new device data arrive so that the next
		/// notStarted step rebuilds it.
		/// </summary>
		private  XmlDocument dynVarList					  = null;
		/// <summary>
		/// Staging area filled by NewDevData and merged into devData at the next notStarted step,
		/// so device data do not change in the middle of a pass.
		/// </summary>
		private ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables newDevData	  = null;
		private ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList = null;
		/// <summary>
		/// The job's own variable set. It supplies block counts, enable flags, unit selections and
		/// version checks when requests are built and replies formatted.
		/// </summary>
		private ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData	  = null;
		private DtmContext context						  = null;
		/// <summary>
		/// Builder that produced dynVarList. It is kept so that later passes can call UpdateDynList
		/// instead of rebuilding the list.
		/// </summary>
		private ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DynValuesMetList dynValueMetList  = null;

		/// <summary>
		/// First byte of the mvFreeze reply. It prefixes every index of the value requests and of
		/// the freeze delete, and it is reset to 0 once the delete succeeds.
		/// </summary>
		private int FreezeHandle							= 0;


		/// <summary>
		/// Raw XML job parameters queued by SetJobParameter. The queue is guarded by lock(this) and
		/// drained by checkNewParameter at the notStarted step.
		/// </summary>
		private ArrayList newJobParameterXml                = new ArrayList();
		/// <summary>
		/// Enables the commStatisics, ipInfos and simCardInfos steps; it is set from an
		/// AdditionalDiagnosisInfo job parameter.
		/// </summary>
		private bool loadAddDiagnosisInfo					= false;
		/// <summary>
		/// Set by a SetTime job parameter, and cleared by SetTime once the clock and the change
		/// counter have been handled or the device type has no clock.
		/// </summary>
		private bool setTimeRequest							= false;
		/// <summary>
		/// Offset in seconds added to the PC clock to form the time written to the device. For
		/// example, -3600 sets the device one hour behind the PC.
		/// </summary>
		private double newTimeDifference					= 0;
		/// <summary>
		/// When true, TrendInfos reads the device clock, the on-time and the time format. When
		/// false, it estimates the device time from actualTimeDifference.
		/// </summary>
		private bool newTimeUploadRequired					= true;
		/// <summary>
		/// Device clock minus PC clock in seconds, measured at the last real clock read and reused
		/// between reads.
		/// </summary>
		private double actualTimeDifference					= 0; 
		/// <summary>
		/// Incremented on each real clock read and published in the timeUploadCount attribute of
		/// SystemTimeDifference.
		/// </summary>
		private int timeUploadCount							= 123;
		/// <summary>
		/// PC time at which the device on-time counter stood at zero, derived from the on-time
		/// read. OnTime is shown as the span from this moment to now.
		/// </summary>
		private DateTime metStartTime						= DateTime.Now;
		/// <summary>
		/// Time format from the last SetTime parameter. It is written together with the clock when
		/// the device supports time formats.
		/// </summary>
		private string newTimeFormat						= null;
		/// <summary>
		/// Last time format read from the device, published in the timeFormat attribute of
		/// SystemTimeDifference.
		/// </summary>
		private string currentTimeFormat					= "0";
		/// <summary>
		/// Set by a SimulationRequest parameter so that notStarted goes to setSimulation before the
		/// values are read.
		/// </summary>
		private bool simulationRequest						= false;
		/// <summary>
		/// Set to 1 when a read MstSTATUS equals 29. It becomes the list's simulation attribute and
		/// drives ReleaseActionRequired.
		/// </summary>
		private int onlineSimuInfo							= 0;
		/// <summary>
		/// Counts list rebuilds and is written as the build attribute of the list root.
		/// </summary>
		private int buildCnt								= 0;
		/// <summary>
		/// Statistics reader that exists only while the commStatisics step is running.
		/// </summary>
		private EbStatisticsMetV2 ebStat					= null;

		/// <summary>
		/// Raised with a variable name, a value and a flag. TimeFormat is reported when a new
		/// format is written, and ChangeCounterSb after the clock has been set.
		/// </summary>
		internal event EditVariableEventDelegate OnEditVariable;

		/// <summary>
		/// Merges the given device data into a fresh InstanceVariables(true) owned by the job, and
		/// starts with an empty XmlDocument so that the first notStarted step builds the list.
		/// </summary>
		public CommJobDynValuesMetV2(JobRequestData initData,
										NetCommWrapper commServer,
										ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData,		
										ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList,
										ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transactions transactionsList,
										DtmContext context,
										ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
									  : base(initData, commServer, dictionary)
		{
			jobType				= JobTypes.dynamicValues;
			state				= States.notStarted;
			this.devData		= new ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables(true);
			this.devData.Merge(devData);
			this.parList		= parList;
			this.context		= context;
			devDataChanged		= false;

			dynVarList			= new XmlDocument();
			
			loadAddDiagnosisInfo			= false;
			newJobParameterXml				= new ArrayList();
			newTimeUploadRequired			= true;
			timeUploadCount					= 123;
			metStartTime					= DateTime.Now;

			buildCnt						= 0;
			ebStat							= null;
			currentTimeFormat				= "0";
		}

		/// <summary>
		/// Only stages the data. devDataChanged makes the next notStarted step merge them, rebuild
		/// the list and carry the simulation settings over.
		/// </summary>
		public override void NewDevData(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables newDevData)
		{
			this.newDevData = new ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables(true);
			this.newDevData.Merge(newDevData);
			devDataChanged = true;
		}

		/// <summary>
		/// Queues a parameter for checkNewParameter. It may be called while the job runs, which is
		/// why it shares its lock with the drain.
		/// </summary>
		public override void SetJobParameter(string jobParameterXml)
		{
			lock(this)
			{
				newJobParameterXml.Add(jobParameterXml);
			}
		}
		

		/// <summary>
		/// False means the current step has not yet built its request. Every state change clears
		/// it, so the next step starts with a fresh packet.
		/// </summary>
		private bool StateInitialized = false;

		/// <summary>
		/// Runs one step per call. On a release request it releases the packet and either ends as
		/// Canceled or, when the values showed simulation active, first switches simulation off on
		/// the device.
		/// </summary>
		protected override void doJob()
		{
			XmlDocument tmpDynVarList = null;

			// A release request is ignored while in setSimulation so that the switch-off download
			// started below can finish. Trace: with ReleaseActionRequired true the flags are
			// cleared and the state becomes setSimulation; once setSimu completes, the state moves
			// on, and the next call enters here again with ReleaseActionRequired false and ends as
			// Canceled.
			if(releaseRequest && !(state == States.setSimulation))
			{
				if(comm!=null)
				{
					comm.Release();
					comm = null;
				}

				if(ReleaseActionRequired)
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
				switch(state)
				{
					case States.notStarted:
						// New device data invalidate the list. The old list is parsed into
						// tmpDynVarList, devData is merged, and dynVarList is emptied so that the
						// build branch below runs.
						if(devDataChanged)
						{
							
							tmpDynVarList = new XmlDocument();
							// On the first pass the list is empty, so tmpDynVarList stays an empty
							// document and nothing is carried over.
							if(dynVarList.OuterXml != "")
								tmpDynVarList.LoadXml(dynVarList.OuterXml);
							devData.Merge(newDevData);
							dynVarList = new XmlDocument();
							devDataChanged  = false;
						}

						// Applied before the list is rebuilt or refreshed. Simulation parameters
						// edit dynVarList, which is still empty at this point if device data just
						// changed.
						checkNewParameter();
						
						//Build new dynList
						if(dynVarList.InnerXml == "")
						{
							// Builds the list from the device data. The build attribute counts
							// rebuilds: for example, the first pass writes 1 and a rebuild after
							// new device data writes 2.
							dynValueMetList = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DynValuesMetList(context, devData, parList, dictionary);
							string tmpList = dynValueMetList.DynList();
							dynVarList.LoadXml(tmpList);
							dynVarList.DocumentElement.SetAttribute("build", (++buildCnt).ToString());
							// Carries the simulation and simulationValue attributes of each value
							// from the old list to the element with the same block and value name,
							// so simulation settings survive a rebuild. Values that are missing
							// from the new list are dropped.
							if(tmpDynVarList != null)
							{
								foreach(XmlNode theNode in tmpDynVarList.SelectNodes("DynValues/*/*"))
								{
									XmlElement destNode = dynVarList.SelectSingleNode("DynValues/"+theNode.ParentNode.Name+"/"+theNode.Name) as XmlElement;
									if(destNode != null)
									{
										XmlAttribute theAttrib = theNode.Attributes.GetNamedItem("simulation") as XmlAttribute;
										if(theAttrib != null)
										{
											destNode.SetAttribute("simulation", theAttrib.Value);
										}
										theAttrib = theNode.Attributes.GetNamedItem("simulationValue") as XmlAttribute;
										if(theAttrib != null)
										{
											destNode.SetAttribute("simulationValue", theAttrib.Value);
										}
									}
								}
							}
						}
						else
						{
							//Update dynList with new values
							string tmpList = dynValueMetList.UpdateDynList(1, dynVarList);
							// On later passes UpdateDynList refreshes the existing list, and its
							// result replaces the document content.
							dynVarList.LoadXml(tmpList);
						}
													
						// start with next state				
						if(simulationRequest)
						{
							// A pending simulation request is downloaded first, so the value read
							// of this pass comes after the download.
							state = States.setSimulation;
							simulationRequest = false;
						}
						else
						state = States.mvFreeze;
						StateInitialized = false;
						break;
					//-------------------------------------------------
					case States.setSimulation:
						// setSimu returns true only after its download has been polled to
						// completion. The SIL variant follows only for devices flagged with
						// SilDevice == 1.
						if(setSimu())
						{
							if(context.OnlineInfo.SilDevice == 1)
								state = States.setSimulationSil;
							else
							state = States.mvFreeze;
							StateInitialized = false;
						}
						break;
					//-------------------------------------------------
					case States.setSimulationSil:
						if(setSimuSil())
						{
							state = States.mvFreeze;
							StateInitialized = false;
						}
						break;
					//-------------------------------------------------
					case States.mvFreeze:
						// This device type reads its values through the mvC62 path and skips the
						// freeze, the freeze delete and the per-type requests.
						if(context.DeviceTypeId == "160662")
						{
							state = States.mvC62;
							StateInitialized = false;
						}
						else
						{
							if(MvFreeze())
							{
								state = States.newMvRequest;
								StateInitialized = false;
							}
						}
						break;
					//-------------------------------------------------
					case States.newMvRequest:
						if(NewMvRequest())
						{
							// delete the dynamic data variable list from DT/MPR device after upload
                            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods functions = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods;
							ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument args = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary);
							// Type 161391 needs an extra read of one value before the freeze is
							// deleted. The other types go straight to the delete.
							if(context.DeviceTypeId == "161391")
								state = States.newMv391Sil;
							else
							state = States.mvFreezeDelete;
							StateInitialized = false;
						}						
						break;
					//-------------------------------------------------
					case States.newMv391Sil:
						if(NewMv391SilRequest())
						{
							state = States.mvFreezeDelete;
							StateInitialized = false;
						}						
						break;
					//-------------------------------------------------
					case States.mvFreezeDelete:
						// Deleting the freeze completes the value read, and the diagnostic steps
						// follow.
						if(MvFreezeDelete())
						{
							state = States.commStatisics;
							StateInitialized = false;
						}						
						break;
					//-------------------------------------------------
					case States.mvC62:
						// The 160662 path rejoins the common sequence at commStatisics.
						if(mvC62())
						{
							state = States.commStatisics;
							StateInitialized = false;
						}	
						break;
					//-------------------------------------------------
 					case States.commStatisics:
						// This step and the next two return true at once unless additional
						// diagnosis info is enabled.
						if(CommStatistics())
						{
							state = States.ipInfos;
							StateInitialized = false;
						}	
						break;
 					//-------------------------------------------------
					case States.ipInfos:
						if(IpInfos())
						{
							state = States.simCardInfos;
							StateInitialized = false;
						}	
						break;
 					//-------------------------------------------------
					case States.simCardInfos:
						if(SimCardInfos())
						{
							state = States.setTime;
							StateInitialized = false;
						}	
						break;
					//-------------------------------------------------
					case States.setTime:
						// SetTime runs before TrendInfos, so a clock that was just set is read
						// back in the same pass; SetTime sets newTimeUploadRequired for that.
						if(SetTime())
						{
							state = States.trendInfos;
							StateInitialized = false;
						}	
						break;
 					//-------------------------------------------------
					case States.trendInfos:
						if(TrendInfos())
						{
							state = States.relaisInfos;
							StateInitialized = false;
						}	
						break;
 					//-------------------------------------------------
					case States.relaisInfos:
						if(RelaisInfos())
						{
							state = States.readSil;
							StateInitialized = false;
						}	
						break;
 					//-------------------------------------------------
					case States.readSil:
						// sensorStatusInfos runs only if the device passes the version check for
						// "R"; otherwise the pass ends here.
						if(SilInfos())
						{
                            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods functions = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods;
							if(functions.IsCompatibleVersion("R", devData))
								state = States.sensorStatusInfos;
							else
							state = States.done;
							StateInitialized = false;
						}	
						break;
					//-------------------------------------------------
					case States.sensorStatusInfos:
						if(SensorStatusInfos())
						{
							state = States.done;
							StateInitialized = false;
						}	
						break;
					//-------------------------------------------------
					case States.done:
						// Reached when every step has succeeded. SetErrorStat also moves the state
						// here, but sets jobDone with Success false itself.
						progress	= new ProgressInfo(jobType, "",100, false);
						Success		= true;
						jobDone		= true;
						break;
				}
			}
		}
		//----------------------------------------------------------------------------------	
		public override void GetSpecificData(ref CommServiceResult res)
		{

			//Status 0: good
			CsrDynValues sdm = new CsrDynValues();
			sdm.Status = "0";

			// Statuses 0 and 1 hand out the job's list as it is, with Status "0".
			if(commStatus <=1)	//Set good and bad communication data
			{
				sdm.XmlData = dynVarList.InnerXml;
				res.SpecificData = sdm;			
			}
			else
			{
				// For worse statuses a parsed duplicate of the list is returned, so the job's own
				// list keeps its last values. The duplicate gets commError="1", STATUS and
				// MstSTATUS set to "140", every other value emptied and shown as "---", and the
				// status number in both ErrInfo and Status.
				XmlDocument xdoc = new XmlDocument();
				xdoc.LoadXml(dynVarList.InnerXml);
				xdoc.DocumentElement.SetAttribute("commError", "1");

				//Clear main values.
				foreach(XmlNode node in xdoc.SelectNodes("DynValues/*/*"))
				{
					XmlElement varNode = node as XmlElement;
					if(node.Name == "STATUS" || node.Name == "MstSTATUS")
						varNode.SetAttribute("valueStr", "140");//Communication error code 
					else
						varNode.SetAttribute("valueStr", "");
					varNode.SetAttribute("valueStrFm", "---");
				}

				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
				sdm.XmlData = xdoc.InnerXml;
				sdm.Status = commStatus.ToString();
				res.SpecificData = sdm;			
			}
		}
		/*-------------------------------------------------------------------------------------*/
		private bool MvFreeze()
		{
			// The first call sends the freeze request and later calls poll it. The handle read
			// from the reply is what the value requests and MvFreezeDelete address.
			if(!StateInitialized)
			{
				comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
				// freeze handle
				comm.AddParameter(1, 172, true, CommJob.IndexBytes("0,0,0,0"));
				StateInitialized = true;
				return false;
			}
			else
			{
				if(comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					
					if(commStatus == 0)
					{

						byte[] dataBytes = comm.GetDataArray(1);
						// Only the first reply byte is kept, so the handle ranges from 0 to 255.
						FreezeHandle = dataBytes[0];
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
		/*-------------------------------------------------------------------------------------*/
		private bool NewMvRequest()
		{
			// Next free parameter number for optional totalizer reads, which follow the fixed
			// numbers 1 to 10.
			int commAnzParArr;			
			if(!StateInitialized)
			{
				// Added to the block count in the status requests (parameters 1 to 6). The
				// measured-value requests give the count without it, as the comment below lists.
				// For example, 16 status blocks give a count field of 128 + 16 = 144.
				int commOffset = 128;

				comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
				// handle, comRow + 1, block 1, 000 change counter SB
				//		   comRow + 16, block 1, 001 statusSB
				//		   comRow + 1, block 1, 002 statusEB
				//		   comRow + 1, block 1, 003 statusFB
				//		   comRow + 1, block 1, 004 statusFB
				//		   comRow + 10, block 1, 005 statusAB
				//		   comRow + 6, block 1, 006 statusPB
				//		   1,1,2 measuring values FB
				//		   10,1,3 measuring values AB
				//		   6,1,5 measuring values PB

				switch(context.DeviceTypeId)
				{
					//-------------------------------------------------------
					case "160624":
						// Each parameter number here must match the first argument of the
						// SaveNewMv call that reads it in the reply branch, and each count must
						// match that call's anzBst. For example, parameter 2 asks for 16 blocks
						// and is read by SaveNewMv(2, "EB", "STATUS", 16, 0).
						comm.AddParameter( 1, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+1).ToString() + ",1,0"));
						comm.AddParameter( 2, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+16).ToString() + ",1,1"));
						comm.AddParameter( 3, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+1).ToString() + ",1,2"));
						comm.AddParameter( 4, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+1).ToString() + ",1,4"));
						comm.AddParameter( 5, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+10).ToString() + ",1,3"));
						comm.AddParameter( 6, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+6).ToString() + ",1,5"));		
						comm.AddParameter( 7, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",1,1,2"));
						comm.AddParameter( 8, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",10,1,3"));
						comm.AddParameter( 9, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",6,1,5"));
						break;
					//-------------------------------------------------------
					case "160625":
						comm.AddParameter( 1, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+1).ToString() + ",1,0"));
						comm.AddParameter( 2, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+16).ToString() + ",1,1"));
						comm.AddParameter( 3, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+3).ToString() + ",1,2"));
						comm.AddParameter( 4, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+3).ToString() + ",1,4"));
						comm.AddParameter( 5, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+10).ToString() + ",1,3"));
						comm.AddParameter( 6, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+6).ToString() + ",1,5"));		
						comm.AddParameter( 7, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",3,1,2"));
						comm.AddParameter( 8, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",10,1,3"));
						comm.AddParameter( 9, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",6,1,5"));
						break;
					//-------------------------------------------------------
					case "162140":
					case "162160":
					case "162340":
					case "162360":
					case "162840":
					case "162860":
						comm.AddParameter( 1, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+1).ToString() + ",1,0"));
						comm.AddParameter( 2, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+17).ToString() + ",1,1"));
						comm.AddParameter( 3, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+3).ToString() + ",1,2"));
						comm.AddParameter( 4, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+3).ToString() + ",1,4"));
						comm.AddParameter( 5, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+13).ToString() + ",1,3"));
						comm.AddParameter( 6, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+6).ToString() + ",1,5"));		
						comm.AddParameter( 7, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",3,1,2"));
						comm.AddParameter( 8, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",13,1,3"));
						comm.AddParameter( 9, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",6,1,5"));
						commAnzParArr = 11;
						// Totalizer values are requested only for a flow application whose
						// totalizer is enabled, and they are numbered from 11 in order. The reply
						// branch tests the same variables in the same order to locate them, so
						// both sides must change together. For example, if only the second
						// totalizer is enabled, it gets number 11.
						if(devData.GetVariable("FbType", "FB", 1).ValueInt == (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.BlockDefFB.FbApplications.Flow)
						{
							if(devData.GetVariable("FbTotalizerEnabled", "FB", 1).ValueInt == 1)
							{
								comm.AddParameter(commAnzParArr, 175, true, CommJob.IndexBytes("1,1,2"));
								commAnzParArr++;
							}
							if(devData.GetVariable("FbTotalizer2Enabled", "FB", 1).ValueInt == 1)
							{
								comm.AddParameter(commAnzParArr, 175, true, CommJob.IndexBytes("2,1,2"));				
								commAnzParArr++;
							}		
						}
						break;
					//-------------------------------------------------------
					case "160693":
						// This type asks for blocks in chunks. Three PB requests cover 10 blocks
						// each, starting at 1, 11 and 21, and five FB value requests cover 3
						// blocks each, starting at 1, 4, 7, 10 and 13. The reply branch passes the
						// matching start offsets 0, 10, 20 and 0, 3, 6, 9, 12 to SaveNewMv.
						comm.AddParameter( 1, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+1).ToString() + ",1,0"));
						comm.AddParameter( 2, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+15).ToString() + ",1,1"));
						comm.AddParameter( 3, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+15).ToString() + ",1,2"));
						comm.AddParameter( 4, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+15).ToString() + ",1,4"));
						comm.AddParameter( 5, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+15).ToString() + ",1,3"));
						comm.AddParameter( 6, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+10).ToString() + ",1,5"));		
						comm.AddParameter( 7, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+10).ToString() + ",11,5"));		
						comm.AddParameter( 8, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+10).ToString() + ",21,5"));		
						comm.AddParameter( 9, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",3,1,2"));
						comm.AddParameter(10, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",3,4,2"));
						comm.AddParameter(11, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",3,7,2"));
						comm.AddParameter(12, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",3,10,2"));
						comm.AddParameter(13, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",3,13,2"));
						comm.AddParameter(14, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",1,1,3"));
						comm.AddParameter(15, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",10,1,5"));		
						comm.AddParameter(16, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",10,11,5"));		
						comm.AddParameter(17, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",10,21,5"));		

						break;
					//-------------------------------------------------------
					case "160391":			//VEGAFLOW 391 and 391Sil have the same data object base
					case "161391":
						comm.AddParameter( 1, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+1).ToString() + ",1,0"));
						comm.AddParameter( 2, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+16).ToString() + ",1,1"));
						comm.AddParameter( 3, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+1).ToString() + ",1,2"));
						comm.AddParameter( 4, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+1).ToString() + ",1,4"));
						comm.AddParameter( 5, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+13).ToString() + ",1,3"));
						comm.AddParameter( 6, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + "," + (commOffset+4).ToString() + ",1,5"));		
						// Parameter 10 reads four EB values starting at block 11 and is added out
						// of numeric order. The reply reads it with start offset 10, so the values
						// land in EB_011 to EB_014.
						comm.AddParameter(10, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",4,11,1"));		

						comm.AddParameter( 7, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",1,1,2"));
						comm.AddParameter( 8, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",13,1,3"));
						comm.AddParameter( 9, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",4,1,5"));
						commAnzParArr = 11;
						if(devData.GetVariable("FbType", "FB", 1).ValueInt == (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.BlockDefFB.FbApplications.Flow)
						{
							if(devData.GetVariable("FbTotalizerEnabled", "FB", 1).ValueInt == 1)
							{
								comm.AddParameter(commAnzParArr, 175, true, CommJob.IndexBytes("1,1,2"));
								commAnzParArr++;
							}
							ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods functions = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods;
							ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument args = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary);
							// The second totalizer is requested only when the version check for
							// "V" passes, and the reply branch repeats the same check before
							// reading it.
							if(functions.IsCompatibleVersion("V", args.Variables))
							{
								if(devData.GetVariable("FbTotalizer2Enabled", "FB", 1).ValueInt == 1)
								{
									comm.AddParameter(commAnzParArr, 175, true, CommJob.IndexBytes("2,1,2"));				
									commAnzParArr++;
								}
							}
						}

						break;
					//-------------------------------------------------------
					case "160661":
						// No parameters are added for this type, and the reply branch below has no
						// case for it.
						break;
				}


				StateInitialized = true;
				return false;
			}
			else
			{
				if(comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();

					if(commStatus == 0)
					{
						int curMvOffset						= 0;
						XmlElement xmlNode					= null;
						// Cleared before the SaveNewMv calls, which set it to 1 when any MstSTATUS
						// reads 29.
						onlineSimuInfo						= 0;

						switch(context.DeviceTypeId)
						{
							case "160624":
							//-------------------------------------------------------
								SaveNewMv(1, "SB", "STATUS", 1, 0);
								SaveNewMv(2, "EB", "STATUS", 16, 0);
								SaveNewMv(3, "FB", "STATUS", 1, 0);
								SaveNewMv(4, "FB", "MstSTATUS", 1, 0);
								SaveNewMv(5, "AB", "STATUS", 10, 0);
								SaveNewMv(6, "PB", "STATUS", 6, 0);
								
								SaveNewMv(7, "FB", "MW", 1, 0);
								SaveNewMv(8, "AB", "MW", 10, 0);
								SaveNewMv(9, "PB", "MW", 6, 0);
								break;
							//-------------------------------------------------------
							case "160625":
								SaveNewMv(1, "SB", "STATUS", 1, 0);
								SaveNewMv(2, "EB", "STATUS", 16, 0);
								SaveNewMv(3, "FB", "STATUS", 3, 0);
								SaveNewMv(4, "FB", "MstSTATUS", 3, 0);
								SaveNewMv(5, "AB", "STATUS", 10, 0);
								SaveNewMv(6, "PB", "STATUS", 6, 0);
								
								SaveNewMv(7, "FB", "MW", 3, 0);
								SaveNewMv(8, "AB", "MW", 10, 0);
								SaveNewMv(9, "PB", "MW", 6, 0);
								break;
							//-------------------------------------------------------
							case "162140":
							case "162160":
							case "162340":
							case "162360":
							case "162840":
							case "162860":
								SaveNewMv(1, "SB", "STATUS", 1, 0);
								SaveNewMv(2, "EB", "STATUS", 17, 0);
								SaveNewMv(3, "FB", "STATUS", 3, 0);
								SaveNewMv(4, "FB", "MstSTATUS", 3, 0);
								SaveNewMv(5, "AB", "STATUS", 13, 0);
								SaveNewMv(6, "PB", "STATUS", 6, 0);
								
								SaveNewMv(7, "FB", "MW", 3, 0);
								SaveNewMv(8, "AB", "MW", 13, 0);
								SaveNewMv(9, "PB", "MW", 6, 0);
								// Totalizer replies start at 11, and curMvOffset advances only for
								// enabled totalizers, mirroring commAnzParArr in the request.
								curMvOffset = 11;
								if(devData.GetVariable("FbType", "FB", 1).ValueInt == (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.BlockDefFB.FbApplications.Flow)
								{
									if(devData.GetVariable("FbTotalizerEnabled", "FB", 1).ValueInt == 1)
									{
										// The raw totalizer value goes to valueStr, and the value
										// scaled by 10^-dp with dp decimals goes to valueStrFm.
										// For example, a raw 12345 with dp 2 shows as 123.45. A
										// failed parameter shows 0 and "---" with its status code.
										// The number is consumed even when the node is missing.
										xmlNode = dynVarList.SelectSingleNode("DynValues/Totalizer_001/MW_phys") as XmlElement;
										if(xmlNode != null)
										{
											int unit = devData.GetVariable("FbTotalizerUnitSel", "FB", 1).ValueInt;
											string unitStr = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList(2).Unit(unit);
											if(comm.GetParameterStatus(curMvOffset) == 0)
											{
												double val = comm.GetDataFloat(curMvOffset);
												int dp = devData.GetVariable("FbTotalizerDecimalPointSel", "FB", 1).ValueInt;
												double f = Math.Pow(10.0, -dp);
												string valstr = DocumentationUtil.FormattedValue(val*f, dp);//So with "1.#INF" and "-1.#INF" Default formatting (FormattedValue)
												xmlNode.SetAttribute("valueStr", val.ToString());
												xmlNode.SetAttribute("valueStrFm", valstr);
												xmlNode.SetAttribute("status", "0");
											}
											else
											{
												xmlNode.SetAttribute("valueStr", "0");
												xmlNode.SetAttribute("valueStrFm", "---");
												xmlNode.SetAttribute("status", comm.GetParameterStatus(curMvOffset).ToString());
											}
											xmlNode.SetAttribute("unitCode", unit.ToString());
											xmlNode.SetAttribute("unitStr", unitStr);
										}
										curMvOffset++;
									}
									if(devData.GetVariable("FbTotalizer2Enabled", "FB", 1).ValueInt == 1)
									{
										xmlNode = dynVarList.SelectSingleNode("DynValues/Totalizer_002/MW_phys") as XmlElement;
										if(xmlNode != null)
										{
											int unit = devData.GetVariable("FbTotalizer2UnitSel", "FB", 1).ValueInt;
											string unitStr = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList(2).Unit(unit);
											if(comm.GetParameterStatus(curMvOffset) == 0)
											{
												double val = comm.GetDataFloat(curMvOffset);
												int dp = devData.GetVariable("FbTotalizer2DecimalPointSel", "FB", 1).ValueInt;
												double f = Math.Pow(10.0, -dp);
												string valstr = DocumentationUtil.FormattedValue(val*f, dp);//So with "1.#INF" and "-1.#INF" Default formatting (FormattedValue)
												xmlNode.SetAttribute("valueStr", val.ToString());
												xmlNode.SetAttribute("valueStrFm", valstr);
												xmlNode.SetAttribute("status", "0");
											}
											else
											{
												xmlNode.SetAttribute("valueStr", "0");
												xmlNode.SetAttribute("valueStrFm", "---");
												xmlNode.SetAttribute("status", comm.GetParameterStatus(curMvOffset).ToString());
											}
											xmlNode.SetAttribute("unitCode", unit.ToString());
											xmlNode.SetAttribute("unitStr", unitStr);
										}
										curMvOffset++;
									}
								}				
								break;
							//-------------------------------------------------------
							case "160693":
								SaveNewMv(1, "SB", "STATUS", 1, 0);
								SaveNewMv(2, "EB", "STATUS", 15, 0);
								SaveNewMv(3, "FB", "STATUS", 15, 0);
								SaveNewMv(4, "FB", "MstSTATUS", 15, 0);
								SaveNewMv(5, "AB", "STATUS", 15, 0);
								SaveNewMv(6, "PB", "STATUS", 10, 0);
								SaveNewMv(7, "PB", "STATUS", 10, 10);
								SaveNewMv(8, "PB", "STATUS", 10, 20);
								
								SaveNewMv(9, "FB", "MW", 3, 0);
								SaveNewMv(10, "FB", "MW", 3, 3);
								SaveNewMv(11, "FB", "MW", 3, 6);
								SaveNewMv(12, "FB", "MW", 3, 9);
								SaveNewMv(13, "FB", "MW", 3, 12);
								SaveNewMv(14, "AB", "MW", 1, 0);
								SaveNewMv(15, "PB", "MW", 10, 0);
								SaveNewMv(16, "PB", "MW", 10, 10);
								SaveNewMv(17, "PB", "MW", 10, 20);
								break;
							//-------------------------------------------------------
							case "160391":
							case "161391":
								SaveNewMv(1, "SB", "STATUS", 1, 0);
								SaveNewMv(2, "EB", "STATUS", 16, 0);
								SaveNewMv(3, "FB", "STATUS", 1, 0);
								SaveNewMv(4, "FB", "MstSTATUS", 1, 0);
								SaveNewMv(5, "AB", "STATUS", 13, 0);
								SaveNewMv(6, "PB", "STATUS", 4, 0);
								SaveNewMv(10, "EB", "MW", 4, 10);

								SaveNewMv(7, "FB", "MW", 1, 0);
								SaveNewMv(8, "AB", "MW", 13, 0);
								SaveNewMv(9, "PB", "MW", 4, 0);
								curMvOffset = 11;
								if(devData.GetVariable("FbType", "FB", 1).ValueInt == (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.BlockDefFB.FbApplications.Flow)
								{
									if(devData.GetVariable("FbTotalizerEnabled", "FB", 1).ValueInt == 1)
									{
										xmlNode = dynVarList.SelectSingleNode("DynValues/Totalizer_001/MW_phys") as XmlElement;
										if(xmlNode != null)
										{
											int unit = devData.GetVariable("FbTotalizerUnitSel", "FB", 1).ValueInt;
											string unitStr = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList(2).Unit(unit);
											if(comm.GetParameterStatus(curMvOffset) == 0)
											{
												double val = comm.GetDataFloat(curMvOffset);
												int dp = devData.GetVariable("FbTotalizerDecimalPointSel", "FB", 1).ValueInt;
												double f = Math.Pow(10.0, -dp);
												string valstr = DocumentationUtil.FormattedValue(val*f, dp);//So with "1.#INF" and "-1.#INF" Default formatting (FormattedValue)
												xmlNode.SetAttribute("valueStr", val.ToString());
												xmlNode.SetAttribute("valueStrFm", valstr);
												xmlNode.SetAttribute("status", "0");
											}
											else
											{
												xmlNode.SetAttribute("valueStr", "0");
												xmlNode.SetAttribute("valueStrFm", "---");
												xmlNode.SetAttribute("status", comm.GetParameterStatus(curMvOffset).ToString());
											}
											xmlNode.SetAttribute("unitCode", unit.ToString());
											xmlNode.SetAttribute("unitStr", unitStr);
										}
										curMvOffset++;
									}
									ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods functions = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods;
									ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument args = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary);
									if(functions.IsCompatibleVersion("V", args.Variables))
									{
										if(devData.GetVariable("FbTotalizer2Enabled", "FB", 1).ValueInt == 1)
										{
											xmlNode = dynVarList.SelectSingleNode("DynValues/Totalizer_002/MW_phys") as XmlElement;
											if(xmlNode != null)
											{
												int unit = devData.GetVariable("FbTotalizer2UnitSel", "FB", 1).ValueInt;
												string unitStr = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList(2).Unit(unit);
												if(comm.GetParameterStatus(curMvOffset) == 0)
												{
													double val = comm.GetDataFloat(curMvOffset);
													int dp = devData.GetVariable("FbTotalizer2DecimalPointSel", "FB", 1).ValueInt;
													double f = Math.Pow(10.0, -dp);
													string valstr = DocumentationUtil.FormattedValue(val*f, dp);//So with "1.#INF" and "-1.#INF" Default formatting (FormattedValue)
													xmlNode.SetAttribute("valueStr", val.ToString());
													xmlNode.SetAttribute("valueStrFm", valstr);
													xmlNode.SetAttribute("status", "0");
												}
												else
												{
													xmlNode.SetAttribute("valueStr", "0");
													xmlNode.SetAttribute("valueStrFm", "---");
													xmlNode.SetAttribute("status", comm.GetParameterStatus(curMvOffset).ToString());
												}
												xmlNode.SetAttribute("unitCode", unit.ToString());
												xmlNode.SetAttribute("unitStr", unitStr);
											}
											curMvOffset++;
										}
									}
								}
								break;
						}

						// Blanks the values of blocks whose status reports an error; the
						// device-wide status is then set from the list.
						checkMstErrorStatus();
						
						ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DynValuesMetList.SetDeviceStatus(dynVarList, context, dictionary);
						dynVarList.DocumentElement.SetAttribute("simulation",onlineSimuInfo.ToString());
						// A value read under simulation (MstSTATUS 29) makes a later release
						// switch simulation off on the device first.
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
		/*-------------------------------------------------------------------------------------*/
		private bool NewMv391SilRequest()
		{
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods functions = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods;
			ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument args = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary);
			if(!StateInitialized)
			{
				// Reads one value as parameter 11, with unit code 32 in its index. The reply is
				// shown with one decimal and unit 32, or as "---" with the parameter status on
				// failure.
				comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
				comm.AddParameter(11, 4123, true, CommJob.IndexBytes("0,32,8,1")); //ElectronicTemp_001
				StateInitialized = true;
				return false;
			}
			else
			{
				if(comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if(commStatus == 0)
					{
						XmlElement xmlNode = dynVarList.SelectSingleNode("DynValues/ElectronicTemp_001/MW_phys") as XmlElement;
						if(xmlNode != null)
						{
							string unitStr = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList(2).Unit(32);
							if(comm.GetParameterStatus(11) == 0)
							{
								double doubleVal = comm.GetDataFloat(11);
								xmlNode.SetAttribute("valueStr", doubleVal.ToString());
								xmlNode.SetAttribute("valueStrFm", doubleVal.ToString("0.0"));
								xmlNode.SetAttribute("status", "0");
							}
							else
							{
								xmlNode.SetAttribute("valueStr", "0");
								xmlNode.SetAttribute("valueStrFm", "---");
								xmlNode.SetAttribute("status", comm.GetParameterStatus(11).ToString());
							}
							xmlNode.SetAttribute("unitCode", "32");
							xmlNode.SetAttribute("unitStr", unitStr);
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
		/*-------------------------------------------------------------------------------------*/
		private void checkMstErrorStatus()
		{
			//Search for error MstStatus
			foreach(XmlNode xmlMstStatusNode in dynVarList.SelectNodes("DynValues/*/MstSTATUS"))
			{
				// The statuses listed in the condition, whose numbers are in the trailing
				// comments, leave the values visible. Any other MstSTATUS blanks the block's other
				// values to "" and "---", while STATUS and MstSTATUS themselves stay unchanged.
				if(xmlMstStatusNode != null)
				{
					// Every MstSTATUS node needs a valueStr attribute, because Value is read from
					// the GetNamedItem result directly.
					int mstStatus = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.IntParse((xmlMstStatusNode.Attributes.GetNamedItem("valueStr")).Value);
					if(mstStatus != (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DeviceStatus.Ok			&&	//0		No Error
					   mstStatus != (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DeviceStatus.Adjustment_mode		&&	//29	
					   mstStatus != (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DeviceStatus.NO_Measurement			&&	//117	
					   mstStatus != (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DeviceStatus.Fractional_power	&&	//62
					   mstStatus != (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DeviceStatus.Range_15_OverRanged	&&	//110
					   mstStatus != (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DeviceStatus.Range_15_UnderRanged	&&	//111
					   mstStatus != (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DeviceStatus.reading_out_of_min_max	&&	//113
					   mstStatus != 115)
					{
						foreach(XmlNode child in xmlMstStatusNode.ParentNode.ChildNodes)
						{
							if(child.Name != "MstSTATUS" && child.Name != "STATUS")
							{
								XmlAttribute attrib = child.Attributes.GetNamedItem("valueStr") as XmlAttribute;
								if(attrib != null)
									attrib.Value = "";
								attrib = child.Attributes.GetNamedItem("valueStrFm") as XmlAttribute;
								if(attrib != null)
									attrib.Value = "---";
							}
						}
					}
				}
			}
			// The second pass applies a shorter list of accepted codes to STATUS nodes, and only
			// in blocks whose name starts with PB.
			foreach(XmlNode xmlMstStatusNode in dynVarList.SelectNodes("DynValues/*/STATUS"))
			{
				if(xmlMstStatusNode.ParentNode.Name.StartsWith("PB"))
				{
					// int.Parse requires an integer in valueStr; an empty string throws
					// FormatException.
					int mstStatus = int.Parse((xmlMstStatusNode.Attributes.GetNamedItem("valueStr")).Value);
					if(mstStatus != (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DeviceStatus.Ok			&&	//0		No Error
						mstStatus != (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DeviceStatus.Adjustment_mode		&&	//29	
						mstStatus != (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DeviceStatus.NO_Measurement)			//117	
					{
						foreach(XmlNode child in xmlMstStatusNode.ParentNode.ChildNodes)
						{
							if(child.Name != "MstSTATUS" && child.Name != "STATUS")
							{
								XmlAttribute attrib = child.Attributes.GetNamedItem("valueStr") as XmlAttribute;
								if(attrib != null)
									attrib.Value = "";
								attrib = child.Attributes.GetNamedItem("valueStrFm") as XmlAttribute;
								if(attrib != null)
									attrib.Value = "---";
							}
						}
					}
				}
			}
		}
		/*-------------------------------------------------------------------------------------*/
		private bool MvFreezeDelete()
		{
			// Downloads an empty data array to the handle's index to release the frozen set. The
			// handle is reset to 0 only after the device confirms.
			if(!StateInitialized)
			{
				byte[] dataBytes = new byte[0];
				comm = NextCommPacket(comm, NetCommWrapper.Command.download);
				comm.AddParameter(1, 172, true, CommJob.IndexBytes(FreezeHandle.ToString() + ",0,0,0"));
				
				comm.SetDataArray(1, dataBytes);
				StateInitialized = true;
				return false;
			}
			else
			{
				if(comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					
					if(commStatus == 0)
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
		/*-------------------------------------------------------------------------------------*/
		private bool CommStatistics()
		{
			// Returns true at once when no statistics are wanted. Otherwise the first call only
			// creates the reader and returns false. Later calls delegate to ebStat.CommStatistics
			// until it returns true, then check its CommStatus and drop the reader, so the next
			// pass starts fresh.
			bool ret = true;
			if(ebStat == null)
			{
				if( loadAddDiagnosisInfo )
				{
					ebStat = new EbStatisticsMetV2(commServer, context, devData);			
					ret = false;
				}
			}
			else
			{
				ret = ebStat.CommStatistics(dynVarList);
				if(ret)
				{
					// A status above 0 ends the pass through SetErrorStat. The reader is dropped
					// either way.
					if(ebStat.CommStatus > 0)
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
		/*-------------------------------------------------------------------------------------*/
		private bool IpInfos()
		{
			// Skipped unless diagnosis info is enabled and the device reports IP info as
			// available. Also skipped when the list has no NetworkInfo entries.
			if(!StateInitialized)
			{
				if(!loadAddDiagnosisInfo)
					return true;

                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods functions = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods;
				ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument args = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary);
				if(!functions.IpInfosAvailable(args))
					return true;

				int commCnt = 0;
				comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
				// Parameter numbers start at 0 and are stored in each node's idx attribute, so the
				// reply loop finds its data without recomputing the order. The node's i2 attribute
				// supplies the second index value.
				foreach(XmlNode node in dynVarList.SelectNodes("DynValues/NetworkInfo/*"))
				{
					node.Attributes.GetNamedItem("idx").Value = commCnt.ToString();
					comm.AddParameter(commCnt++, 98, true, CommJob.IndexBytes("1," + node.Attributes.GetNamedItem("i2").Value));
				}
				if(commCnt==0)
					return true;
				StateInitialized = true;
				return false;
			}
			else
			{
				if(comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if(commStatus == 0)
					{
						foreach(XmlNode node in dynVarList.SelectNodes("DynValues/NetworkInfo/*"))
						{
							// Every entry is first shown as "---". Only the ipAddress and time
							// types are converted, so any other type keeps that text.
							node.Attributes.GetNamedItem("valueStrFm").Value = "---";

							int commIdx = int.Parse(node.Attributes.GetNamedItem("idx").Value);
							byte[] b = comm.GetDataArray(commIdx);
							if(node.Attributes.GetNamedItem("type").Value == "ipAddress")
							{
								ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray ba = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray(b);
								string o = ba.IpAddressString;
								node.Attributes.GetNamedItem("valueStrFm").Value = o;
							}
							if(node.Attributes.GetNamedItem("type").Value == "time")
							{
								if(b.Length>=4)
								{
									// A time entry adds the first four reply bytes, merged into
									// one count of seconds, to the DateTime built here; for
									// example, 86400 adds one day. Replies shorter than four bytes
									// keep "---".
									DateTime tim = new DateTime(1970, 1, 1, 0, 0, 0);
									tim = tim.AddSeconds(ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.MergeBytesToLongVVO2(b[0], b[1], b[2], b[3]));
									node.Attributes.GetNamedItem("valueStrFm").Value = tim.ToString();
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
		/*-------------------------------------------------------------------------------------*/
		private bool SimCardInfos()
		{
			// Skipped unless diagnosis info is enabled and SimCardInfoAvailable passes. Parameters
			// 1 and 2 fill SIMCARD_ID and SIMCARD_STATIONARYDATA with the raw string in both
			// valueStr and valueStrFm.
			if(!StateInitialized)
			{
				if(!loadAddDiagnosisInfo)
					return true;

                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods functions = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods;
				ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument args = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary);
				if(!functions.SimCardInfoAvailable(args))
					return true;

				comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
				//SIMCARD_ID
				comm.AddParameter(1, 48, true, CommJob.IndexBytes("21,0,1,0"));
				//SIMCARD_STATIONARYDATA
				comm.AddParameter(2, 48, true, CommJob.IndexBytes("22,0,1,0"));
				StateInitialized = true;
				return false;
			}
			else
			{
				if(comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if(commStatus == 0)
					{
						//SIMCARD_ID
						int commIdx = 1;
						// Both SIM nodes must exist in the list whenever SIM info is available,
						// since the result of SelectSingleNode is used without a null check.
						XmlElement xmlNode = dynVarList.SelectSingleNode("DynValues/SimCardInfo/SIMCARD_ID") as XmlElement;
						string o = comm.GetDataString(commIdx);
						xmlNode.SetAttribute("valueStr", o);
						xmlNode.SetAttribute("valueStrFm", o);
						commIdx++;
						//SIMCARD_STATIONARYDATA
						xmlNode = dynVarList.SelectSingleNode("DynValues/SimCardInfo/SIMCARD_STATIONARYDATA") as XmlElement;
						o = comm.GetDataString(commIdx);
						xmlNode.SetAttribute("valueStr", o);
						xmlNode.SetAttribute("valueStrFm", o);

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
		/*-------------------------------------------------------------------------------------*/
		private bool SetTime()
		{
			// Does nothing unless a SetTime parameter has arrived. Device types whose id starts
			// with 162 drop the request at once.
			if(!setTimeRequest)
				return true;

			//No time variable available on 162
			if(context.DeviceTypeId.StartsWith("162"))
			{
				setTimeRequest = false;
				return true;
			}

			// Three phases: write the clock (and the format), then upload the change counter, then
			// finish. The method returns false until the last phase completes.
			if(!StateInitialized)
			{
				timeSubStateLoadCC = false;
				// The time written is the PC time now plus newTimeDifference seconds, split into
				// six parameters for year, month, day, hour, minute and second.
				DateTime newDateTime = DateTime.Now.AddSeconds(newTimeDifference);
				comm = NextCommPacket(comm, NetCommWrapper.Command.download);
				comm.AddParameter(1, 68, true, CommJob.IndexBytes("0,0,1,0"));
				comm.SetData(1, newDateTime.Year.ToString());
				comm.AddParameter(2, 68, true, CommJob.IndexBytes("0,1,1,0"));
				comm.SetData(2, newDateTime.Month.ToString());
				comm.AddParameter(3, 68, true, CommJob.IndexBytes("0,2,1,0"));
				comm.SetData(3, newDateTime.Day.ToString());
				comm.AddParameter(4, 68, true, CommJob.IndexBytes("0,3,1,0"));
				comm.SetData(4, newDateTime.Hour.ToString());
				comm.AddParameter(5, 68, true, CommJob.IndexBytes("0,4,1,0"));
				comm.SetData(5, newDateTime.Minute.ToString());
				comm.AddParameter(6, 68, true, CommJob.IndexBytes("0,5,1,0"));
				comm.SetData(6, newDateTime.Second.ToString());

                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods functions = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods;
				ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument args = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary);
				// The format is written only when the device supports it, and the event tells
				// listeners the new format at the same moment.
				if(functions.TimeFormatAvailable(args))
				{
					comm.AddParameter(7, 34, true, CommJob.IndexBytes("3"));
					comm.SetData(7, newTimeFormat);
					if(OnEditVariable != null)
						OnEditVariable(this, "TimeFormat", newTimeFormat, false);
				}
				StateInitialized = true;
			}
			else
			{
				if(timeSubStateLoadCC)
				{
					if(comm.PollAsync())
					{
						//ask again for change counter because dt or device now can change without sending
						//the change counter. refresh of daynamic values would fail.
						if(OnEditVariable != null)
							OnEditVariable(this, "ChangeCounterSb", comm.GetDataString(1), false);

						// Forces TrendInfos to read back the new device clock in this same pass.
						newTimeUploadRequired = true;
						setTimeRequest = false;
						timeSubStateLoadCC = false;
						return true;
					}
				}
				else
				{
					// Once the clock download completes, the comm field is reused for an upload of
					// the change counter, and timeSubStateLoadCC routes the next polls to the
					// branch above.
					if(comm.PollAsync())
					{
						newTimeUploadRequired = true;
						
						//When set new time get Changecounter for actual refresh!
						comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
						comm.AddParameter(1, 8, true, CommJob.IndexBytes("6,1,0"));
						timeSubStateLoadCC = true;
					}
				}
			}
			return false;
		}
		/*-------------------------------------------------------------------------------------*/
		private bool TrendInfos()
		{
			// Request side: optional clock, on-time and format reads on numbers 1 to 8, then one
			// number per child of each enabled TB block from 9 upward. Each child's idx attribute
			// records its number.
			if(!StateInitialized)
			{
				comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
				int commRead;
				// Parameters 1..8 are only sent when a fresh time reading is needed. Otherwise
				// trend parameters still start at 9, leaving those numbers unused.
				if(newTimeUploadRequired)
				{
					//Actual device time
					comm.AddParameter(1, 68, true, CommJob.IndexBytes("0,0,1,0"));
					comm.AddParameter(2, 68, true, CommJob.IndexBytes("0,1,1,0"));
					comm.AddParameter(3, 68, true, CommJob.IndexBytes("0,2,1,0"));
					comm.AddParameter(4, 68, true, CommJob.IndexBytes("0,3,1,0"));
					comm.AddParameter(5, 68, true, CommJob.IndexBytes("0,4,1,0"));
					comm.AddParameter(6, 68, true, CommJob.IndexBytes("0,5,1,0"));
					
					comm.AddParameter(7, 69, true, CommJob.IndexBytes("1"));					

                    ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods functions = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods;
					ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument args = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary);
					if(functions.TimeFormatAvailable(args))
					{
						comm.AddParameter(8, 34, true, CommJob.IndexBytes("3"));					
					}
				}
				commRead = 9;
				// Visits blocks TB_000 to TB_(MaxTbCount-1); blocks missing from the list are
				// skipped.
				for(int i=0; i<=devData.GetVariable("MaxTbCount").ValueInt-1; i++ )
				{
					XmlElement node = dynVarList.SelectSingleNode("DynValues/TB_"+i.ToString("000")) as XmlElement;
					if(node != null)
					{
						int Src1ChannelNo = i;
						if(node.GetAttribute("enabled") == "1")
						{
							foreach(XmlElement childNode in node.SelectNodes("*"))
							{
								
								switch(childNode.GetAttribute("name"))
								{
									case  "TrendAction":
										comm.AddParameter(commRead, 135, true, CommJob.IndexBytes(Src1ChannelNo.ToString()+",0"));
										break;
									case "TrendCount":
										comm.AddParameter(commRead, 134, true, CommJob.IndexBytes("1,"+Src1ChannelNo.ToString()+",3"));
										break;
									case "MW_COUNTMAX":	
										comm.AddParameter(commRead, 134, true, CommJob.IndexBytes("1,"+Src1ChannelNo.ToString()+",2"));
										break;
									case "MW_START":
										comm.AddParameter(commRead, 142, true, CommJob.IndexBytes("9,"+Src1ChannelNo.ToString()+",4,51"));		//Var Index 4 = "t", format 51 = "TTTTTT:MM:SS"
										break;
									case "MW_END":
										comm.AddParameter(commRead, 142, true, CommJob.IndexBytes("9,"+Src1ChannelNo.ToString()+",5,51"));		//Var Index 5, format 51 = "TTTTTT:MM:SS"
										break;
									case "STATUS":						
										break;
								}
								// Every child gets a number, including STATUS, which adds no
								// parameter, so numbering stays per child and the STATUS number is
								// left unused. For example, children TrendAction, STATUS and
								// TrendCount get 9, 10 and 11, with nothing sent on 10.
								childNode.Attributes.GetNamedItem("idx").Value = commRead.ToString();
								commRead++;
							}
						}
					}
				}
				StateInitialized = true;
				return false;
			}
			else
			{
				if(comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if(commStatus == 0)
					{
						int commRead = 1;
						XmlElement xmlNode = dynVarList.SelectSingleNode("DynValues/SB_001/SystemTime") as XmlElement;
						DateTime devTime;
						if(newTimeUploadRequired)
						{
							devTime = new DateTime(comm.GetDataInt(1), comm.GetDataInt(2), comm.GetDataInt(3), comm.GetDataInt(4), comm.GetDataInt(5), comm.GetDataInt(6));
							// Difference in seconds from OLE Automation dates, which count days. A
							// device 30 s ahead gives about 0.000347 days, and times 86400 that is
							// 30.
							actualTimeDifference = (devTime.ToOADate() - DateTime.Now.ToOADate())*24*3600;
                            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods functions = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods;
							ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument args = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary);
							if(functions.TimeFormatAvailable(args))
							{
								currentTimeFormat = comm.GetDataString(8);
							}
							timeUploadCount++;
						}
						else
						{
							// Between real reads the device time is estimated as the PC clock plus
							// the last measured difference, which saves the clock parameters on
							// each pass.
							devTime = DateTime.Now.AddSeconds(actualTimeDifference);
						}
						xmlNode.Attributes.GetNamedItem("valueStr").Value = devTime.ToOADate().ToString();
						xmlNode.Attributes.GetNamedItem("valueStrFm").Value = devTime.ToString();

						xmlNode = dynVarList.SelectSingleNode("DynValues/SB_001/SystemTimeDifference") as XmlElement;
						xmlNode.Attributes.GetNamedItem("valueStr").Value = actualTimeDifference.ToString("0");
						xmlNode.Attributes.GetNamedItem("valueStrFm").Value = actualTimeDifference.ToString("0");
						xmlNode.Attributes.GetNamedItem("timeUploadCount").Value = timeUploadCount.ToString("0");
						xmlNode.Attributes.GetNamedItem("timeFormat").Value = currentTimeFormat;

						xmlNode = dynVarList.SelectSingleNode("DynValues/SB_001/OnTime") as XmlElement;
						if(newTimeUploadRequired)
						{
							Double ontime = comm.GetDataFloat(7);
							// The on-time (parameter 7, in seconds) fixes metStartTime, from which
							// later passes derive OnTime without reading it again.
							metStartTime = DateTime.Now.AddSeconds( -ontime );
						}
						TimeSpan tSpan = DateTime.Now.Subtract(metStartTime);
						xmlNode.Attributes.GetNamedItem("valueStr").Value = tSpan.Seconds.ToString();
						xmlNode.Attributes.GetNamedItem("valueStrFm").Value = DocumentationUtil.FormatTimeSpan(tSpan, dictionary);

						// Later passes skip the clock reads until a SetTime step, or a newly
						// enabled AdditionalDiagnosisInfo, sets this flag again.
						newTimeUploadRequired = false;

						commRead = 8;
						for(int i=0; i<=devData.GetVariable("MaxTbCount").ValueInt-1; i++ )
						{
							xmlNode = dynVarList.SelectSingleNode("DynValues/TB_"+i.ToString("000")) as XmlElement;
							int Src1ChannelNo = i;
							if(xmlNode.GetAttribute("enabled") == "1")
							{
								foreach(XmlElement childNode in xmlNode.SelectNodes("*"))
								{
									// Only children numbered in the request pass are read, and the
									// others show "---". idx is emptied afterwards, so a stale
									// number is never reused in the next pass.
									if(childNode.GetAttribute("idx") != "")
									{
										commRead = int.Parse(childNode.GetAttribute("idx"));
										switch(childNode.GetAttribute("name"))
										{
											case "TrendAction":
											case "TrendCount":
											case "MW_COUNTMAX":
												childNode.Attributes.GetNamedItem("valueStr").Value = comm.GetDataString(commRead);
												break;
											case "MW_START":
											case "MW_END":
												string startInfo = comm.GetDataString(commRead);
												// MW_START and MW_END arrive as whole seconds
												// relative to the device time. The result also adds
												// the ActualTimeDifference device variable and is
												// stored as an OLE Automation date.
												TimeSpan timeSpan = new TimeSpan(0, 0, 0, int.Parse(comm.GetDataString(commRead)), 0);
												DateTime newStartTime = devTime + timeSpan;
												newStartTime = newStartTime.AddSeconds(devData.GetVariable("ActualTimeDifference").ValueDbl);
												childNode.Attributes.GetNamedItem("valueStr").Value = newStartTime.ToOADate().ToString();
												break;
										}
									}
									else
									{
										childNode.Attributes.GetNamedItem("valueStr").Value = "---";
									}
									childNode.Attributes.GetNamedItem("idx").Value = "";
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
		/*-------------------------------------------------------------------------------------*/
		private bool RelaisInfos()
		{
			// Skipped when the device has no relays or RelaisOnTimeAvailable fails. Both checks
			// repeat on every call, before StateInitialized is looked at.
			if( devData.GetVariable("MaxRelaisCount").ValueInt == 0)
			{
				return true;
			}
			else
			{
				ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument args = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary, 0, parList);
                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods functions = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods;
				if(!functions.RelaisOnTimeAvailable(args))
				{
					return true;
				}
				else
				{
					int commCnt = 0;

					if(!StateInitialized)
					{
						comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
						foreach(XmlNode node in dynVarList.SelectNodes("DynValues/*/RelaisStatistic"))
						{
							// The relay number is taken from the last three characters of the
							// parent block's name; for example, a parent ending in _002 gives 2.
							// Parameter numbering starts at 0 and is kept in idx.
							int relaisNr = int.Parse(node.ParentNode.Name.Substring(node.ParentNode.Name.Length-3));
							comm.AddParameter(commCnt, 175, true, CommJob.IndexBytes("0,"+relaisNr.ToString()+",3"));
							node.Attributes.GetNamedItem("idx").Value = commCnt.ToString();
							commCnt++;
						}

						// Switch-on counts are added after all statistics and continue the same
						// numbering.
						if(functions.RelaisSwitchOnAvailable(args))
						{
							foreach(XmlNode node in dynVarList.SelectNodes("DynValues/*/RelaisSwitchOn"))
							{
								int relaisNr = int.Parse(node.ParentNode.Name.Substring(node.ParentNode.Name.Length-3));
								comm.AddParameter(commCnt, 175, true, CommJob.IndexBytes("3,"+relaisNr.ToString()+",3"));
								node.Attributes.GetNamedItem("idx").Value = commCnt.ToString();
								commCnt++;
							}
						}	
						StateInitialized = true;
					}
					else
					{
						if(comm.PollAsync())
						{
							commStatus = comm.GetCommStatus();
							if(commStatus == 0)
							{
								foreach(XmlNode node in dynVarList.SelectNodes("DynValues/*/RelaisStatistic"))
								{
									int commIdx = int.Parse(node.Attributes.GetNamedItem("idx").Value);
									int r = comm.GetDataInt(commIdx);	
									node.Attributes.GetNamedItem("valueStr").Value = r.ToString();
									// Statistic values are seconds; for example, 3661 becomes a
									// span of 1 h 1 min 1 s before FormatTimeSpan renders it.
									TimeSpan tSpan = new TimeSpan(0, 0, r);
									node.Attributes.GetNamedItem("valueStrFm").Value = DocumentationUtil.FormatTimeSpan(tSpan, dictionary);
								}
                                // Switch-on counts are read only if the "V" version check passes,
                                // and they rely on the idx values written in the request pass.
                                if (functions.IsCompatibleVersion("V", args.Variables))
								{
									foreach(XmlNode node in dynVarList.SelectNodes("DynValues/*/RelaisSwitchOn"))
									{
										int commIdx = int.Parse(node.Attributes.GetNamedItem("idx").Value);
										int r = comm.GetDataInt(commIdx);	
										node.Attributes.GetNamedItem("valueStr").Value = r.ToString();
										node.Attributes.GetNamedItem("valueStrFm").Value = r.ToString();
									}
								}						
							}
							// The step completes once polling finishes, also when commStatus is
							// not 0; in that case the values are left as they were.
							return true;
						}
					}
					return false;
				}
			}
		}
		/*-------------------------------------------------------------------------------------*/
		private bool SensorStatusInfos()
		{
			// One parameter per SensorSTATUS node. It is addressed by the source block of the FB
			// that GetFbNrFromMst maps from the MST number at the end of the parent name.
			if(!StateInitialized)
			{
                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods functions = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods;

				int commCnt = 0;
				comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
				foreach(XmlNode node in dynVarList.SelectNodes("DynValues/*/SensorSTATUS"))
				{
					int mstNr = int.Parse(node.ParentNode.Name.Substring(node.ParentNode.Name.Length-3));
					int fbNr = functions.GetFbNrFromMst(mstNr, int.Parse(context.DeviceTypeId));
					int blockNr = devData.GetVariable("FbSourceBlock", "FB", fbNr).ValueInt;
					comm.AddParameter(commCnt, 225, true, CommJob.IndexBytes("0,0," + blockNr.ToString() + ",1"));
					node.Attributes.GetNamedItem("idx").Value = commCnt.ToString();
					commCnt++;
					// For type 160625 and types starting with 162, MST 3 has a second source
					// block, read on the next number. Its number is not stored in any idx, so the
					// reply takes it as idx + 1.
					if((context.DeviceTypeId == "160625" || context.DeviceTypeId.StartsWith("162")) && mstNr == 3)
					{
						blockNr = devData.GetVariable("FbSourceBlock2", "FB", fbNr).ValueInt;
						comm.AddParameter(commCnt, 225, true, CommJob.IndexBytes("0,0," + blockNr.ToString() + ",1"));
						commCnt++;
					}
				}
				StateInitialized = true;
			}
			else
			{
				if(comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if(commStatus == 0)
					{
						foreach(XmlNode node in dynVarList.SelectNodes("DynValues/*/SensorSTATUS"))
						{
							int mstNr = int.Parse(node.ParentNode.Name.Substring(node.ParentNode.Name.Length-3));
							int commIdx = int.Parse(node.Attributes.GetNamedItem("idx").Value);
							int stat = comm.GetDataInt(commIdx);

							if((context.DeviceTypeId == "160625" || context.DeviceTypeId.StartsWith("162")) && mstNr == 3)
							{
								commIdx++;
								// The larger of the two statuses is kept; for example, 0 and 2
								// give 2.
								if(comm.GetDataInt(commIdx) > stat)
									stat = comm.GetDataInt(commIdx);
							}
							node.Attributes.GetNamedItem("valueStr").Value = stat.ToString();
							node.Attributes.GetNamedItem("valueStrFm").Value = stat.ToString();
						}
					}
					// Completes once polling finishes, whether or not commStatus is 0.
					return true;
				}
			}
			return false;
		}
		/*-------------------------------------------------------------------------------------*/
		private bool SilInfos()
		{
			// Skipped for non-SIL devices. Otherwise reads the CPU usage, the simulation flag and
			// the SIL status in one packet numbered 1 to 3.
			if(context.OnlineInfo.SilDevice == 0)
			{
				return true;
			}
			else
			{
				ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument args = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary, 0, parList);
				ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods functions = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods;

				if(!StateInitialized)
				{
					comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
					comm.AddParameter(1, 4123, true, CommJob.IndexBytes("0,39,2,2"));  //Cpu usage
					comm.AddParameter(2, 4171, true, CommJob.IndexBytes("0,2,2"));	   //Simulation flag
					comm.AddParameter(3, 4307, true, CommJob.IndexBytes("0"));		   //SilStatus
					StateInitialized = true;
				}
				else
				{
					if(comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();
						if(commStatus == 0)	//No failures
						{
							XmlNode xmlProc = dynVarList.SelectSingleNode("DynValues/SIL_CPU/MW_phys");
							double doubleVal = comm.GetDataFloat(1);
						
							xmlProc.Attributes.GetNamedItem("valueStr").Value = doubleVal.ToString();
							xmlProc.Attributes.GetNamedItem("valueStrFm").Value = doubleVal.ToString("0.000");
							int intVal = comm.GetDataInt(2);
							// The simulation flag is stored on the CPU value node, not as a value
							// of its own.
							xmlProc.Attributes.GetNamedItem("simulation").Value = intVal.ToString();
						
							xmlProc = dynVarList.SelectSingleNode("DynValues/SIL_CPU/SilState");
							intVal = comm.GetDataInt(3);
							xmlProc.Attributes.GetNamedItem("valueStr").Value = intVal.ToString();
							xmlProc.Attributes.GetNamedItem("valueStrFm").Value = intVal.ToString();
						}
						return true;
					}
				}
				return false;
			}
		}
		/*-------------------------------------------------------------------------------------*/
		private void SaveNewMv(int commNr, string blockType, string attrib, int anzBst, int startNr)
		{
			// Reply layout for one parameter: a presence bitmask of maskLen bytes, then one status
			// byte, or one or four 4-byte floats, per set bit, in bit order.
			System.Diagnostics.Debug.WriteLine("SaveNewMv " + blockType + " " + attrib + " " + anzBst.ToString() + " " + startNr.ToString());
			string mask = "";
			byte[] dataArrBytes = comm.GetDataArray(commNr);
			float val;
			XmlElement node;
			// Bytes needed for anzBst bits, rounded up: 1 to 8 blocks need 1 byte, 16 need 2, and
			// 17 need 3. Any length other than 2 or 3 reads a single mask byte.
			int maskLen = (anzBst + 7)/8;
			if(maskLen == 3)
			{
				// The mask string is built high byte first, so that, read from the right, position
				// 1 is bit 0 of byte 0. For example, bytes 0x05 and 0x01 for 16 blocks give
				// 0000000100000101, which marks blocks 1, 3 and 9. A reply shorter than the mask
				// leaves the list untouched.
				if(dataArrBytes.Length>=3)
					mask = Convert.ToString(dataArrBytes[2], 2).PadLeft(8, '0') + Convert.ToString(dataArrBytes[1], 2).PadLeft(8, '0') + Convert.ToString(dataArrBytes[0], 2).PadLeft(8, '0');
				else
					return;
			} 
			else if(maskLen == 2)
			{
				if(dataArrBytes.Length>=2)
					mask = Convert.ToString(dataArrBytes[1], 2).PadLeft(8, '0') + Convert.ToString(dataArrBytes[0], 2).PadLeft(8, '0');
				else
					return;
			}
			else 
			{
				if(dataArrBytes.Length>=1)
					mask = Convert.ToString(dataArrBytes[0], 2).PadLeft(8, '0');
				else
					return;
			}

			int Cnt = 0;
			string blockName =  "";
			ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList unitList = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList(2, context.DeviceTypeId);

			// Every mask position is visited, which is 8 per mask byte even when anzBst is
			// smaller. For value requests, all value nodes of those blocks are blanked first, so
			// blocks absent from the mask show "---".
			for(int i=1; i<=mask.Length; i++)
			{
				switch(blockType)
				{
					case "SB":
						// Names are "_0" followed by the position plus startNr as two digits; for
						// example, position 3 with startNr 10 gives EB_013. FB blocks are named
						// MST_0xx.
						blockName = "SB_0"+(i+startNr).ToString("00");
						break;
					case "EB":
						blockName = "EB_0"+(i+startNr).ToString("00");
						break;
					case "FB":
						blockName = "MST_0"+(i+startNr).ToString("00");
						break;
					case "AB":
						blockName = "AB_0"+(i+startNr).ToString("00");
						break;
					case "PB":
						blockName = "PB_0"+(i+startNr).ToString("00");
						break;
				}

				switch(attrib)
				{
					case "MW":
						switch(blockType)
						{
							case "EB":
							case "AB":
								node = dynVarList.SelectSingleNode("DynValues/"+blockName+"/MW_schalt") as XmlElement;
								if(node!=null)
								{
									node.SetAttribute("valueStr", "");
									node.SetAttribute("valueStrFm", "---");
									node.SetAttribute("status", "");
								}
								break;
							case "FB":
								node = dynVarList.SelectSingleNode("DynValues/"+blockName+"/MW_phys") as XmlElement;
								if(node!=null)
								{
									node.SetAttribute("valueStr", "");
									node.SetAttribute("valueStrFm", "---");
									node.SetAttribute("status", "");
								}
							
								node = dynVarList.SelectSingleNode("DynValues/"+blockName+"/MW_proz") as XmlElement;
								if(node!=null)
								{
									node.SetAttribute("valueStr", "");
									node.SetAttribute("valueStrFm", "---");
									node.SetAttribute("status", "");
								}

								node = dynVarList.SelectSingleNode("DynValues/"+blockName+"/MW_linproz") as XmlElement;
								if(node!=null)
								{
									node.SetAttribute("valueStr", "");
									node.SetAttribute("valueStrFm", "---");
									node.SetAttribute("status", "");
								}
							
								node = dynVarList.SelectSingleNode("DynValues/"+blockName+"/MW_skal") as XmlElement;
								if(node!=null)
								{
									node.SetAttribute("valueStr", "");
									node.SetAttribute("valueStrFm", "---");
									node.SetAttribute("status", "");
								}

								break;
						}
					break;
				}
			}
			// Only set bits are read. Cnt counts the data items already consumed, so the payload
			// offset depends only on the set bits before this one.
			for(int i=1; i<=mask.Length; i++)
			{
				//Get new Values
				if(mask.Substring(mask.Length-i,1) == "1")
				{
					switch(blockType)
					{
						case "SB":
							blockName = "SB_0"+(i+startNr).ToString("00");
							break;
						case "EB":
							blockName = "EB_0"+(i+startNr).ToString("00");
							break;
						case "FB":
							blockName = "MST_0"+(i+startNr).ToString("00");
							break;
						case "AB":
							blockName = "AB_0"+(i+startNr).ToString("00");
							break;
						case "PB":
							blockName = "PB_0"+(i+startNr).ToString("00");
							break;
					}
					
					if(comm.GetParameterStatus(commNr) == 0)
					{
						switch(attrib)
						{
							case "STATUS":
							case "MstSTATUS":
								node = dynVarList.SelectSingleNode("DynValues/"+blockName+"/"+attrib) as XmlElement;
								if(node != null)
								{
									// Status bytes follow the mask directly: the n-th set block
									// uses byte maskLen + n - 1. A short reply leaves the node as
									// it was, but Cnt still advances.
									if(dataArrBytes.Length>maskLen+Cnt)
									{
										node.SetAttribute("enabled", "1");
										node.SetAttribute("valueStr", dataArrBytes[maskLen+Cnt].ToString());
										node.SetAttribute("valueStrFm", "E" + dataArrBytes[maskLen+Cnt].ToString("000"));
										node.SetAttribute("status", "0");
										node.SetAttribute("name", "");
										node.SetAttribute("unitCode", "");
										node.SetAttribute("unitStr", "");
										// A raw 100 is stored as 0 and, like a raw 0, shown with
										// dictionary text 5.
										if(node.GetAttribute("valueStr") == "100")//case STATUS 100 = OK -> OK  newProj 100 != OK by logic
										{
											node.SetAttribute("valueStr", "0");
											node.SetAttribute("valueStrFm", dictionary.Text("5"));//OK = 5
										}
										if(node.GetAttribute("valueStr") == "0")
										{
											node.SetAttribute("valueStrFm", dictionary.Text("5"));//OK = 5
										}
										// MstSTATUS 29 marks the block as simulating; see
										// onlineSimuInfo.
										if(node.Name == "MstSTATUS")
											if(node.GetAttribute("valueStr") == "29")
												onlineSimuInfo = 1;
										// For type 161391 the status of AB block 12 is also
										// written into AB_011.
										if(context.DeviceTypeId == "161391" && blockType == "AB")	//AB_012 is like AB_011 for kompatyibility reason see IMCT-401.
										{
											if(i+startNr == 12)
											{
												XmlElement node2 = dynVarList.SelectSingleNode("DynValues/AB_011/"+attrib) as XmlElement;
												if(node2 != null)
												{
													node2.SetAttribute("valueStr", node.GetAttribute("valueStr"));
													node2.SetAttribute("valueStrFm", node.GetAttribute("valueStrFm"));
													node2.SetAttribute("status", node.GetAttribute("status"));
												}
											}
										}
									}
								}
								Cnt++;
								break;
							case "MW":
								switch(blockType)
								{
									case "FB":
										node = dynVarList.SelectSingleNode("DynValues/"+blockName+"/MW_phys") as XmlElement;
										if(node != null)
										{
											// FB blocks carry four floats each, at maskLen +
											// Cnt*4, in the order MW_phys, MW_proz, MW_linproz,
											// MW_skal. With a one-byte mask, the first set block
											// uses bytes 1, 5, 9 and 13, and the next starts at
											// 17. Cnt advances for each of the four even if a node
											// is missing, which keeps later blocks aligned.
											if(dataArrBytes.Length >= maskLen+Cnt*4+4)
											{
												val = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToFloatVVO2(dataArrBytes, maskLen+Cnt*4);
                                                node.SetAttribute("valueStr", val.ToString());
                                                // formatInfo must hold an integer; it gives the
                                                // number of decimals passed to FormattedValue.
                                                node.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue((double)val, int.Parse(node.GetAttribute("formatInfo"))));
												node.SetAttribute("status", "0");
												node.SetAttribute("unitCode", devData.GetVariable("FbUnitSel", blockType, i+startNr).ValueStr);
												node.SetAttribute("unitStr", unitList.Unit(devData.GetVariable("FbUnitSel", blockType, i+startNr).ValueInt));
												node.SetAttribute("name", dictionary.Text("3804"));
											}
										}

										Cnt++;
										node = dynVarList.SelectSingleNode("DynValues/"+blockName+"/MW_proz") as XmlElement;
										if(node != null)
										{
											if(dataArrBytes.Length >= maskLen+Cnt*4+4)
											{
												val = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToFloatVVO2(dataArrBytes, maskLen+Cnt*4);
                                                node.SetAttribute("valueStr", val.ToString());
                                                node.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue((double)val, int.Parse(node.GetAttribute("formatInfo"))));
                                                node.SetAttribute("status", "0");
												// Both percent values use the fixed unit code 57,
												// while MW_skal takes its unit from
												// FbScalingUnitSel.
												node.SetAttribute("unitCode", "57");
												node.SetAttribute("unitStr", unitList.Unit(57));
												node.SetAttribute("name", dictionary.Text("9"));
											}
										}	
									
										Cnt++;
										node = dynVarList.SelectSingleNode("DynValues/"+blockName+"/MW_linproz") as XmlElement;
										if(node != null)
										{
											if(dataArrBytes.Length >= maskLen+Cnt*4+4)
											{
												val = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToFloatVVO2(dataArrBytes, maskLen+Cnt*4);
                                                node.SetAttribute("valueStr", val.ToString());
                                                node.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue((double)val, int.Parse(node.GetAttribute("formatInfo"))));
                                                node.SetAttribute("status", "0");
												node.SetAttribute("unitCode", "57");
												node.SetAttribute("unitStr", unitList.Unit(57));
												node.SetAttribute("name", dictionary.Text("11"));
											}
										}	
									
										Cnt++;
										node = dynVarList.SelectSingleNode("DynValues/"+blockName+"/MW_skal") as XmlElement;
										if(node != null)
										{
											if(dataArrBytes.Length >= maskLen+Cnt*4+4)
											{
												val = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToFloatVVO2(dataArrBytes, maskLen+Cnt*4);
                                                node.SetAttribute("valueStr", val.ToString());
                                                node.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue((double)val, int.Parse(node.GetAttribute("formatInfo"))));
                                                node.SetAttribute("status", "0");
												node.SetAttribute("unitCode", devData.GetVariable("FbScalingUnitSel", blockType, i+startNr).ValueStr);
												node.SetAttribute("unitStr", unitList.Unit(devData.GetVariable("FbScalingUnitSel", blockType, i + startNr).ValueInt));
												node.SetAttribute("name", dictionary.Text("10"));
											}
										}	
										Cnt++;
										break;
									case "EB":
										if(dataArrBytes.Length >= maskLen+Cnt*4+4)
										{
											val = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToFloatVVO2(dataArrBytes, maskLen+Cnt*4);
											node = dynVarList.SelectSingleNode("DynValues/"+blockName+"/MW_schalt") as XmlElement;
											if(node != null)
											{
												node.SetAttribute("valueStr", val.ToString());
												// Any value above 0 is shown with the On text, and
												// everything else with the Off text.
												if(val>0)
													node.SetAttribute("valueStrFm", dictionary.Text("jdoe_sId_182"));//On
												else
													node.SetAttribute("valueStrFm", dictionary.Text("jdoe_sId_183"));//Off
												node.SetAttribute("status", "0");
											}
										}
										Cnt++;
										break;
									case "AB":
										if(dataArrBytes.Length>=maskLen+Cnt*4+4)
										{
											val = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToFloatVVO2(dataArrBytes, maskLen+Cnt*4);
											// The AB type selects node and text. Type 6 uses texts
											// 5 and 2150 on MW_schalt, and types 1, 10 and 13 use
											// texts 31310 and 31164 on MW_schalt. Any other type
											// writes MW_phys with the fixed unit 39.
											switch(devData.GetVariable("AbType", blockType, i).ValueInt)
											{
												case 6:
													node = dynVarList.SelectSingleNode("DynValues/"+blockName+"/MW_schalt") as XmlElement;
													if(node != null)
													{
														node.SetAttribute("valueStr", val.ToString());
														// The cast truncates toward zero, so a float of 0.9
														// counts as 0 and gets the second text.
														int newVal = (int)val;
														if(newVal>0)
															node.SetAttribute("valueStrFm", dictionary.Text("5"));//On
														else
															node.SetAttribute("valueStrFm", dictionary.Text("2150"));//Off
														node.SetAttribute("status", "0");
													}
													break;
												case 1://DigitalOutput
												case 10://Pulse/Frequency output
												case 13://High alarm (< 3.8 mA or > 20.5 mA)
													node = dynVarList.SelectSingleNode("DynValues/"+blockName+"/MW_schalt") as XmlElement;
													if(node != null)
													{					
														node.SetAttribute("valueStr", val.ToString());
														int newVal = (int)val;
														if(newVal>0)
															node.SetAttribute("valueStrFm", dictionary.Text("31310"));//High
														else
															node.SetAttribute("valueStrFm", dictionary.Text("31164"));//Low
														node.SetAttribute("status", "0");
													
														//special 391 handling. On 391 block AB_011 and AB_012 is used for Fork-Min and Fork-Max
														int i_newStartNr = i+startNr;
														// For type 161391, AB_011's switch value is cleared
														// when block 11 is read and overwritten with block
														// 12's value. Blocks are read in ascending order, so
														// when both are present AB_011 ends up showing block
														// 12.
														if(context.DeviceTypeId == "161391" && (i_newStartNr == 11 || i_newStartNr == 12))
														{
															XmlElement node2 = dynVarList.SelectSingleNode("DynValues/AB_011/MW_schalt") as XmlElement;
															if(node2 != null)
															{
																if(i_newStartNr == 11)
																{
																	node2.SetAttribute("valueStr", "");
																	node2.SetAttribute("valueStrFm", "---");
																	node2.SetAttribute("status", "");
																}
																else if(i_newStartNr == 12)
																{
																	node2.SetAttribute("valueStr", node.GetAttribute("valueStr"));
																	node2.SetAttribute("valueStrFm", node.GetAttribute("valueStrFm"));
																	node2.SetAttribute("status", node.GetAttribute("status"));
																}
															}
														}						
													}
													break;
												default:
													node = dynVarList.SelectSingleNode("DynValues/"+blockName+"/MW_phys") as XmlElement;
													if(node != null)
													{
														node.SetAttribute("valueStr", val.ToString());
                                                        node.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue((double)val, int.Parse(node.GetAttribute("formatInfo"))));
                                                        node.SetAttribute("status", "0");
														node.SetAttribute("unitCode", "39");
														node.SetAttribute("unitStr", unitList.Unit(39));
													}
													break;
											}
										}
										Cnt++;
										break;
									default:
										node = dynVarList.SelectSingleNode("DynValues/"+blockName+"/MW_phys") as XmlElement;
										if(node != null)
										{
											if(dataArrBytes.Length >= maskLen+Cnt*4+4)
											{
                                                val = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToFloatVVO2(dataArrBytes, maskLen + Cnt * 4);
                                                node.SetAttribute("valueStr", val.ToString());
                                                node.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue((double)val, int.Parse(node.GetAttribute("formatInfo"))));
                                                node.SetAttribute("status", "0");
											}
										}
										Cnt++;
										break;
								}
								break;
							default:
								break;
						}
					}
					else
					{
						// A failed parameter status marks every set block: MW_phys gets "0", "---"
						// and the status code, and for status requests the status node gets 141.
						node = dynVarList.SelectSingleNode("DynValues/"+blockName+"/MW_phys") as XmlElement;
						if(node != null)
						{
							node.SetAttribute("valueStr", "0");
							node.SetAttribute("valueStrFm", "---");
							node.SetAttribute("status", comm.GetParameterStatus(commNr).ToString());
						}

						switch(attrib)
						{
							case "STATUS":
							case "MstSTATUS":

								node = dynVarList.SelectSingleNode("DynValues/"+blockName+"/"+attrib) as XmlElement;
								if(node != null)
								{
									node.SetAttribute("valueStr", "141");
									node.SetAttribute("valueStrFm", "141");
								}
								break;
							default:
								break;
						}
					}
				}
			}
		}
		/*-------------------------------------------------------------------------------------*/
		private bool mvC62()
		{
			// Takes at least two calls: the first sends the request built by c62SetDynParam, and
			// later calls poll and store the reply through c62GetDynParam.
			if(StateInitialized)
			{
				return c62GetDynParam();
			}
			else
			{
				c62SetDynParam();
				StateInitialized = true;
				return false;
			}
		}
		/*-------------------------------------------------------------------------------------*/
		private void c62SetDynParam()
		{
			// Numbers start at 1 and rise by one per parameter. c62GetDynParam reads the reply
			// with its own counter in the same order, so every conditional parameter here needs a
			// matching read there.
			int newCmdReqNr = 0;
			
			// set command request nr
			comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
			comm.AddParameter(++newCmdReqNr, 8, true,  CommJob.IndexBytes("7,1,0"));
			//Get active fb list						
			comm.AddParameter(++newCmdReqNr, 72, true,  CommJob.IndexBytes("1,0"));

			ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray FbList = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray(devData.GetVariable("FbList").ValueStr);

			// FbList bits 0, 4 and 8 each add a command-data read and a connection-mode read. Bits
			// 12, 13 and 14 each add a command-data read and a local-variable read.
			if(FbList.GetBit(0))
			{
				comm.AddParameter(++newCmdReqNr, 183, true,  CommJob.IndexBytes("0,1,15"));							//Local Command data
				comm.AddParameter(++newCmdReqNr, 79, true,  CommJob.IndexBytes("0, 15, 0, 0, 0, 1, 2"));			//PT 100 Connection mode
			}
			if(FbList.GetBit(4))
			{
				comm.AddParameter(++newCmdReqNr, 183, true,  CommJob.IndexBytes("0,2,15"));							//Local Command data
				comm.AddParameter(++newCmdReqNr, 79, true,  CommJob.IndexBytes("0, 15, 0, 0, 0, 5, 2"));			//PT 100 Connection mode
			}
			if(FbList.GetBit(8))
			{
				comm.AddParameter(++newCmdReqNr, 183, true,  CommJob.IndexBytes("0,3,15"));							//Local Command data
				comm.AddParameter(++newCmdReqNr, 79, true,  CommJob.IndexBytes("0, 15, 0, 0, 0, 9, 2"));			//PT 100 Connection mode
			}

			if(FbList.GetBit(12))
			{
				comm.AddParameter(++newCmdReqNr, 183, true,  CommJob.IndexBytes("0,4,16"));							//Local Command data
				comm.AddParameter(++newCmdReqNr, 157, true,  CommJob.IndexBytes("13"));								//Local Var 1
			}
			if(FbList.GetBit(13))
			{
				comm.AddParameter(++newCmdReqNr, 183, true,  CommJob.IndexBytes("0,5,16"));							//Local Command data
				comm.AddParameter(++newCmdReqNr, 157, true,  CommJob.IndexBytes("14"));								//Local Var 2
			}
			if(FbList.GetBit(14))
			{
				comm.AddParameter(++newCmdReqNr, 183, true,  CommJob.IndexBytes("0,6,16"));							//Local Command data
				comm.AddParameter(++newCmdReqNr, 157, true,  CommJob.IndexBytes("15"));								//Local Var 3
			}
			// Then come seven fixed pairs of value and code, for items 1 to 4 and 8 to 10. The
			// reply maps item 1 to AB_001's switch state, items 2 to 4 to MW_phys of AB_002 to
			// AB_004, and items 8 to 10 to MW_schalt, each followed by its status.
			for(int i=1; i<=4; i++)
			{
				comm.AddParameter(++newCmdReqNr, 27, true,  CommJob.IndexBytes((String.Format("0,39,{0},3", i.ToString()))));				//Read Out Scaling Unit
				comm.AddParameter(++newCmdReqNr, 72, true,  CommJob.IndexBytes((String.Format("{0},3", i.ToString()))));					//Read Out Scaling Code
			}
			for(int i=8; i<=10; i++)
			{
				comm.AddParameter(++newCmdReqNr, 27, true,  CommJob.IndexBytes((String.Format("0,39,{0},3", i.ToString()))));				//Read Out Scaling Unit
				comm.AddParameter(++newCmdReqNr, 72, true,  CommJob.IndexBytes((String.Format("{0},3", i.ToString()))));					//Read Out Scaling Code
			}
		}
		/*-------------------------------------------------------------------------------------*/
		private bool c62GetDynParam()
		{
			int commRead = 1;
			// A new MetScanPrMethods, used only for block numbering and status text.
			var functions = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods();
			//.......................................
			// wait for nessesary param responds
			//.......................................
			if (!comm.PollAsync())
				return false;
	
			onlineSimuInfo = 0;

			commStatus = comm.GetCommStatus();
			// Statuses 0 and 1 are both accepted here, matching GetSpecificData.
			if (commStatus > 1)
			{
				SetErrorStat();
				return false;
			}
			//..................................
			// save dynParams at commList
			//..................................

			XmlElement xmlNode = dynVarList.SelectSingleNode("DynValues/SB_001/CHANGECOUNTER_EB") as XmlElement;
			xmlNode.SetAttribute("valueStr", comm.GetDataString(commRead));
			xmlNode.SetAttribute("status", "0");
			commRead++;


			// Parameter 2 is stored as SB_001's status, and for type 160662 a raw 100 is stored as
			// 0. A status above 0 shows as E plus three digits (7 becomes E007), while 0 leaves
			// valueStrFm empty.
			xmlNode = dynVarList.SelectSingleNode("DynValues/SB_001/STATUS") as XmlElement;
			int commStat = comm.GetDataInt(commRead);
			if(context.DeviceTypeId == "160662" && commStat == 100)//Bugfix 100 -> 0
				commStat = 0;
			xmlNode.SetAttribute("valueStr", commStat.ToString());
			if(commStat > 0)
			{
				xmlNode.SetAttribute("valueStrFm", "E" + commStat.ToString("000"));
			}
			else
			{
				xmlNode.SetAttribute("valueStrFm", "");
			}
			xmlNode.SetAttribute("status", "0");
			commRead++;

			int mstErrorCode = 0;
			//Read MST errors
			ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray FbList = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray(devData.GetVariable("FbList").ValueStr);
			// Items 1 to 6 are read only when their block bit is set in FbList. BlockNoFromItemNo
			// must map them to blocks 1, 5, 9, 13, 14 and 15 (the bits 0, 4, 8, 12, 13 and 14 the
			// request tested), or the counter drifts.
			for(int i=1; i<=6; i++)
			{
				int blockNr = functions.BlockNoFromItemNo(i,"FB", "", context.DeviceTypeId);
				if( FbList.GetBit(blockNr-1) )
				{
					xmlNode = dynVarList.SelectSingleNode("DynValues/MST_00" + i.ToString()) as XmlElement;
					// Each present item consumes two numbers: its command data through ReadPar183,
					// then its MstSTATUS.
					MetScanPradCommFunctions.ReadPar183(commRead, xmlNode, comm, dictionary);
					commRead++;

					xmlNode = dynVarList.SelectSingleNode("DynValues/MST_00"+i.ToString()+"/MstSTATUS") as XmlElement;
					mstErrorCode = comm.GetDataInt(commRead);
					xmlNode.SetAttribute("valueStr", mstErrorCode.ToString());
					// 29 and 117 count as OK here, and 29 also sets the simulation flag.
					if(mstErrorCode > 0 && 
						mstErrorCode != (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DeviceStatus.Adjustment_mode		&&	//29	
						mstErrorCode != (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DeviceStatus.NO_Measurement)			//117	
					{
						xmlNode.SetAttribute("valueStrFm", "E" + mstErrorCode.ToString("000"));
					}
					else
					{
						xmlNode.SetAttribute("valueStrFm", dictionary.Text("5"));
					}
					if(mstErrorCode == (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DeviceStatus.Adjustment_mode)
						onlineSimuInfo = 1;
					commRead++;
				}
			}
			
			//Read PbBlocks
			xmlNode = dynVarList.SelectSingleNode("DynValues/AB_001/MW_schalt") as XmlElement;
			xmlNode.SetAttribute("valueStr", comm.GetDataString(commRead));
			if(comm.GetDataInt(commRead) > 0)
				xmlNode.SetAttribute("valueStrFm", dictionary.Text("5")); //True
			else
				xmlNode.SetAttribute("valueStrFm", dictionary.Text("2150")); //False
			commRead++;	
		
			xmlNode = dynVarList.SelectSingleNode("DynValues/AB_001/STATUS") as XmlElement;
			xmlNode.SetAttribute("valueStr", comm.GetDataString(commRead));
			ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument args = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary);
			xmlNode.SetAttribute("valueStrFm", functions.GetStatusText(args, comm.GetDataInt(commRead)));
			commRead++;

			for(int i=2; i<=4; i++)
			{
				xmlNode = dynVarList.SelectSingleNode("DynValues/AB_" + i.ToString("000") + "/MW_phys") as XmlElement;
				xmlNode.SetAttribute("valueStr", comm.GetDataString(commRead));
				xmlNode.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(comm.GetDataFloat(commRead), 3));
				commRead++;	

				XmlElement xmlStatusNode = dynVarList.SelectSingleNode("DynValues/AB_" + i.ToString("000") + "/STATUS") as XmlElement;
				xmlStatusNode.SetAttribute("valueStr", comm.GetDataString(commRead));
				args = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary);
				string statusStr = "";
				int statusInt = comm.GetDataInt(commRead);
				// 0 and 29 show the OK text. Any other status shows E plus three digits and hides
				// the value as "---".
				if (statusInt == 0 || statusInt == (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DeviceStatus.Adjustment_mode)
				{
					statusStr = dictionary.Text("5");
				}
				else 
				{
					statusStr = "E" + statusInt.ToString("000");
					xmlNode.SetAttribute("valueStrFm", "---");
				}
				xmlStatusNode.SetAttribute("valueStrFm", statusStr);
				commRead++;	
			}
			for(int i=8; i<=10; i++)
			{
				xmlNode = dynVarList.SelectSingleNode("DynValues/AB_" + i.ToString("000") + "/MW_schalt") as XmlElement;
				xmlNode.SetAttribute("valueStr", comm.GetDataString(commRead));
				if(comm.GetDataInt(commRead) > 0)
					xmlNode.SetAttribute("valueStrFm", dictionary.Text("31310"));//True
				else
					xmlNode.SetAttribute("valueStrFm", dictionary.Text("31164"));//False
				commRead++;	

				XmlElement xmlStatusNode = dynVarList.SelectSingleNode("DynValues/AB_" + i.ToString("000") + "/STATUS") as XmlElement;
				xmlStatusNode.SetAttribute("valueStr", comm.GetDataString(commRead));
				args = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary);
				string statusStr = "";
				int statusInt = comm.GetDataInt(commRead);
				if (statusInt == 0 || statusInt == (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DeviceStatus.Adjustment_mode)
				{
					statusStr = dictionary.Text("5");
				}
				else 
				{
					statusStr = "E" + statusInt.ToString("000");
					xmlNode.SetAttribute("valueStrFm", "---");
				}
				xmlStatusNode.SetAttribute("valueStrFm", statusStr);
				commRead++;	
			}

			// This path sets the device status through DynValuesPradList, where the freeze path
			// uses DynValuesMetList.
			ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DynValuesPradList.SetDeviceStatus(dynVarList, context, dictionary);
			
			dynVarList.DocumentElement.SetAttribute("simulation",onlineSimuInfo.ToString());
			ReleaseActionRequired = onlineSimuInfo == 1;

			// PB values are derived from the MST values just stored, so this call must come after
			// them.
			setC62Pls();
			return true;
		}
		/*-------------------------------------------------------------------------------------*/
		private void setC62Pls()
		{
            // For each PB block, copies the value, format, unit and status from the MST value its
            // PbSourceBlock points at. PB blocks with no source item are disabled and shown as
            // "---".
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods functions = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods();
			//Generate dynparams for pls hmi 
			for(int i=1; i<=devData.GetVariable("MaxPbCount").ValueInt; i++)
			{
				XmlElement xmlNode		= dynVarList.SelectSingleNode("DynValues/PB_"+i.ToString("000")+"/MW_phys") as XmlElement;
				XmlElement xmlStatNode	= dynVarList.SelectSingleNode("DynValues/PB_"+i.ToString("000")+"/STATUS") as XmlElement;
				int fb_Nr				= devData.GetVariable("PbSourceBlock", "PB", i).ValueInt;
				int blockNr				= functions.ItemNoFromBlockNo(fb_Nr, "FB", context.DeviceTypeId);

				if(blockNr == 0)
				{
					xmlNode.SetAttribute("enabled", "0");
					xmlNode.SetAttribute("valueStr", "");
					xmlNode.SetAttribute("valueStrFm", "---");
					xmlStatNode.SetAttribute("valueStr", "");
					xmlStatNode.SetAttribute("valueStrFm", "---");
				}
				else
				{
					string pbmwStr = "";
					// Items below 4 hold four values each, and the offset fb_Nr - 4*(item-1) - 1
					// picks one: 0 MW_proz, 1 MW_linproz, 2 MW_phys, 3 MW_skal. For example, fb_Nr
					// 6 mapped to item 2 gives 6-4-1 = 1, the MW_linproz of MST_002. Items 4 and
					// up give MW_schalt, and an offset outside 0..3 copies nothing.
					if(blockNr < 4)
					{
						switch(fb_Nr-4*(blockNr-1)-1)
						{
							case 0:
								pbmwStr = "MW_proz";
								break;
							case 1:
								pbmwStr = "MW_linproz";
								break;
							case 2:
								pbmwStr = "MW_phys";
								break;
							case 3:
								pbmwStr = "MW_skal";
								break;
						}
					}
					else
					{
						pbmwStr = "MW_schalt";
					}
					if(pbmwStr != "")
					{
						XmlElement xmlMstMeasureNode = dynVarList.SelectSingleNode("DynValues/MST_" + blockNr.ToString("000") + "/" + pbmwStr) as XmlElement;
						if(xmlMstMeasureNode != null)
						{
							xmlNode.SetAttribute("valueStr", xmlMstMeasureNode.GetAttribute("valueStr"));
							xmlNode.SetAttribute("valueStrFm", xmlMstMeasureNode.GetAttribute("valueStrFm"));
							xmlNode.SetAttribute("status", xmlMstMeasureNode.GetAttribute("status"));
							xmlNode.SetAttribute("unitCode", xmlMstMeasureNode.GetAttribute("unitCode"));
							xmlNode.SetAttribute("unitStr", xmlMstMeasureNode.GetAttribute("unitStr"));
							xmlNode.SetAttribute("formatInfo", xmlMstMeasureNode.GetAttribute("formatInfo"));
						}					
						XmlElement xmlStatNode2 = dynVarList.SelectSingleNode("DynValues/MST_" + blockNr.ToString("000") + "/MstSTATUS") as XmlElement;
						if(xmlStatNode2 != null)
						{
							xmlStatNode.SetAttribute("valueStr", xmlStatNode2.GetAttribute("valueStr"));
							xmlStatNode.SetAttribute("valueStrFm", xmlStatNode2.GetAttribute("valueStrFm"));
						}					
					}
				}
			} 
		}
		/// ///////////////////////////////////////////////////////////////////////////
		/// ///////////////////////////////////////////////////////////////////////////
		/// ///////////////////////////////////////////////////////////////////////////
		private void SetErrorStat()
		{
			// Ends the pass unsuccessfully. commStatus keeps the failing status, which
			// GetSpecificData reports.
			state		= States.done;
			Success		= false;
			jobDone		= true;
		}
		/*-------------------------------------------------------------------------------------*/
		protected override void restart()
		{
			// Only a finished job is reset. The list, dynValueMetList and the time state are kept,
			// so the next pass refreshes the list instead of rebuilding it.
			if (state == States.done)
			{
				state = States.notStarted;
			}
		}
		/*-------------------------------------------------------------------------------------*/
		public override void Release()
		{
			// Releases the current packet without changing the state.
			if(comm != null)
			{
				comm.Release();
			}
		}
		/*-------------------------------------------------------------------------------------*/
		private void checkNewParameter()
		{
			// Returns without locking when nothing is queued. Otherwise the queue is cloned and
			// cleared under the lock, and the parameters are handled outside it in arrival order,
			// with a later parameter of the same kind overriding an earlier one.
			if(newJobParameterXml.Count==0)
				return;

			ArrayList param = new ArrayList();
			lock(this)
			{
				param = (ArrayList)newJobParameterXml.Clone();
				newJobParameterXml.Clear();
			}
			for(int i=0; i<param.Count; i++)
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml((string)param[i]);
				if(doc.DocumentElement != null)
				{
					if(doc.DocumentElement.Name == "AdditionalDiagnosisInfo")
					{
						// An enabled value of "1" turns the diagnosis steps on and asks for a
						// fresh clock read; any other value turns both off.
						if(doc.DocumentElement.GetAttribute("enabled") == "1")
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
					if(doc.DocumentElement.Name == "SetTime")
					{
						setTimeRequest = true;
						// double.Parse needs a number here; a missing difference attribute yields
						// an empty string, which throws FormatException.
						newTimeDifference = double.Parse(doc.DocumentElement.GetAttribute("difference"));
						newTimeFormat = doc.DocumentElement.GetAttribute("format");
					}
					if(doc.DocumentElement.Name == "SimulationRequest")
					{
						// A simulation request edits dynVarList now, and setSimulation downloads
						// it at the end of this notStarted step.
						simulationRequest = true;
						setSimuRequest(doc);
					}
					if(doc.DocumentElement.Name == "SimulationStop")
					{
						// A stop only clears the simulation flags in the list; the download
						// happens when setSimulation next runs.
						switchOffSimu();
					}
				}
			}
		}
		/*-------------------------------------------------------------------------------------
		 * switch off any simulation (changes only active in PropertyViewer
		 */
		private void switchOffSimu()
		{
			// Sets simulation to "0" on every value that has the attribute. Values without it are
			// left alone, so the list gains no new attributes.
			foreach(XmlNode node in dynVarList.SelectNodes("DynValues/*/*"))
			{
				XmlElement nElement = node as XmlElement;
				if(nElement.Attributes.GetNamedItem("simulation")!=null)
				{
					nElement.SetAttribute("simulation", "0");
				}
			}
		}
		/*-------------------------------------------------------------------------------------
		 * take over requested simulation changes into the dynamic value list
		 */
		private void setSimuRequest(XmlDocument doc)
		{
			// Request nodes are matched to list values by parent and element name. GetAttribute
			// returns "" for a missing change attribute, so an omitted simulationChange writes an
			// empty simulation flag.
			foreach(XmlNode node in doc.DocumentElement.SelectNodes("*/*"))
			{
				XmlElement nElement = node as XmlElement;
				XmlElement dynElement = dynVarList.SelectSingleNode("DynValues/"+nElement.ParentNode.Name+"/"+nElement.Name) as XmlElement;
				if(dynElement!=null)
				{
					string s = nElement.GetAttribute("simulationChange");
					dynElement.SetAttribute("simulation", s);
					s = nElement.GetAttribute("simulationValueChange");
					dynElement.SetAttribute("simulationValue", s);
				}
			}
			simulationRequest = true;
		}
		/*-------------------------------------------------------------------------------------
		 * set new simulation values for device
		 */
		private bool setSimu()
		{
			bool ret = false;
			int commCnt = 0;
			var functions = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods();
			// Builds one download from the list. For each value that exists, it adds an activation
			// parameter with its simulation flag and, when the flag is "1", a second parameter
			// with the simulation value. Numbering starts at 1.
			if(!StateInitialized)
			{
				comm = NextCommPacket(comm, NetCommWrapper.Command.download);
				foreach(XmlNode mstNode in dynVarList.DocumentElement.SelectNodes("*"))
				{
					if(mstNode.Name.StartsWith("MST_"))
					{
						// The MST number is taken from characters 4 to 6 of the name; for example,
						// MST_003 gives 3.
						int mstNr = int.Parse(mstNode.Name.Substring(4,3));
						XmlElement mwNode = mstNode.SelectSingleNode("MW_phys") as XmlElement;
						if(mwNode != null)
						{
							// The first index value selects the MST value: 0 MW_phys, 1 MW_proz, 2
							// MW_linproz, 3 MW_skal. MW_phys takes its unit from unitCode, and the
							// others use the fixed codes 57, 106 and 250.
							comm.AddParameter(++commCnt, 75, true, CommJob.IndexBytes("0," + mstNr.ToString() + ",2"));	//Activate Simu Measure MW_phys
							comm.SetData(commCnt, mwNode.GetAttribute("simulation"));
							if(mwNode.GetAttribute("simulation") == "1")
							{
								string unitCode = mwNode.GetAttribute("unitCode");
								comm.AddParameter(++commCnt, 27, true, CommJob.IndexBytes("0," + unitCode + "," + mstNr.ToString() + ",2"));//Set Simu Measure MW_phys
								comm.SetData(commCnt, mwNode.GetAttribute("simulationValue"));
							}
						}
						mwNode = mstNode.SelectSingleNode("MW_proz") as XmlElement;
						if(mwNode != null)
						{
							comm.AddParameter(++commCnt, 75, true, CommJob.IndexBytes("1," + mstNr.ToString() + ",2"));	//Activate Simu Measure MW_proz
							comm.SetData(commCnt, mwNode.GetAttribute("simulation"));
							if(mwNode.GetAttribute("simulation") == "1")
							{
								comm.AddParameter(++commCnt, 27, true, CommJob.IndexBytes("1,57," + mstNr.ToString() + ",2"));//Set Simu Measure MW_proz
								comm.SetData(commCnt, mwNode.GetAttribute("simulationValue"));
							}
						}
						mwNode = mstNode.SelectSingleNode("MW_linproz") as XmlElement;
						if(mwNode != null)
						{
							comm.AddParameter(++commCnt, 75, true, CommJob.IndexBytes("2," + mstNr.ToString() + ",2"));	//Activate Simu Measure MW_linproz
							comm.SetData(commCnt, mwNode.GetAttribute("simulation"));
							if(mwNode.GetAttribute("simulation") == "1")
							{
								comm.AddParameter(++commCnt, 27, true, CommJob.IndexBytes("2,106," + mstNr.ToString() + ",2"));//Set Simu Measure MW_linproz
								comm.SetData(commCnt, mwNode.GetAttribute("simulationValue"));
							}
						}
						mwNode = mstNode.SelectSingleNode("MW_skal") as XmlElement;
						if(mwNode != null)
						{
							comm.AddParameter(++commCnt, 75, true, CommJob.IndexBytes("3," + mstNr.ToString() + ",2"));	//Activate Simu Measure MW_skal
							comm.SetData(commCnt, mwNode.GetAttribute("simulation"));
							if(mwNode.GetAttribute("simulation") == "1")
							{
								comm.AddParameter(++commCnt, 27, true, CommJob.IndexBytes("3,250," + mstNr.ToString() + ",2"));//Set Simu Measure MW_skal
								comm.SetData(commCnt, mwNode.GetAttribute("simulationValue"));
							}
						}
					}
					if(mstNode.Name.StartsWith("AB_"))
					{
						int abNr = int.Parse(mstNode.Name.Substring(3,3));
						XmlElement mwNode = mstNode.SelectSingleNode("MW_phys") as XmlElement;
						if(mwNode != null)
						{
							// AB and EB values are sent only where simulationEnabled is "1". Their
							// index ends in 3 for AB and 1 for EB, against 2 for MST, and MW_phys
							// and MW_schalt of one AB block share the same activation index.
							if(mwNode.GetAttribute("simulationEnabled") == "1")
							{
								comm.AddParameter(++commCnt, 75, true, CommJob.IndexBytes("0," + abNr.ToString() + ",3"));	//Activate Simu Measure MW_phys
								comm.SetData(commCnt, mwNode.GetAttribute("simulation"));
								if(mwNode.GetAttribute("simulation") == "1")
								{
									string pvId = "39"; //Change this for other physical types
									comm.AddParameter(++commCnt, 27, true, CommJob.IndexBytes("0," + pvId + "," + abNr.ToString() + ",3"));//Set Simu Measure MW_phys
									comm.SetData(commCnt, mwNode.GetAttribute("simulationValue"));
								}
							}
						}
						mwNode = mstNode.SelectSingleNode("MW_schalt") as XmlElement;
						if(mwNode != null)
						{
							if(mwNode.GetAttribute("simulationEnabled") == "1")
							{
								comm.AddParameter(++commCnt, 75, true, CommJob.IndexBytes("0," + abNr.ToString() + ",3"));	//Activate Simu Measure MW_schalt
								comm.SetData(commCnt, mwNode.GetAttribute("simulation"));
								if(mwNode.GetAttribute("simulation") == "1")
								{
									string pvId = "251"; //Change this for other physical types
									comm.AddParameter(++commCnt, 27, true, CommJob.IndexBytes("0," + pvId + "," + abNr.ToString() + ",3"));//Set Simu Measure MW_schalt
									comm.SetData(commCnt, mwNode.GetAttribute("simulationValue"));
								}
							}
						}
					}
					if(mstNode.Name.StartsWith("EB_"))
					{
						int abNr = int.Parse(mstNode.Name.Substring(3,3));						
						XmlElement mwNode = mstNode.SelectSingleNode("MW_schalt") as XmlElement;
						if(mwNode != null)
						{
							if(mwNode.GetAttribute("simulationEnabled") == "1")
							{
								comm.AddParameter(++commCnt, 75, true, CommJob.IndexBytes("0," + abNr.ToString() + ",1"));	//Activate Simu Measure MW_schalt
								comm.SetData(commCnt, mwNode.GetAttribute("simulation"));
								if(mwNode.GetAttribute("simulation") == "1")
								{
									string pvId = "57"; //Change this for other physical types
									comm.AddParameter(++commCnt, 27, true, CommJob.IndexBytes("0," + pvId + "," + abNr.ToString() + ",1"));//Set Simu Measure MW_schalt
									comm.SetData(commCnt, mwNode.GetAttribute("simulationValue"));
								}
							}
						}
					}
				}				
				StateInitialized = true;
			}
			else
			{
				// Completes when the download has been polled; the reply status is not read.
				if(comm.PollAsync())
				{
					ret = true;
				}
			}
			return ret;
		}
		/*-------------------------------------------------------------------------------------
		 * set new SIL simulation values for device
		 */
		private bool setSimuSil()        
		{
			bool ret = false;
			int commCnt = 0;
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods functions = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods();

			if(!StateInitialized)
			{
				comm = NextCommPacket(comm, NetCommWrapper.Command.download);
				// SIL devices take one summed simulation: every MST with an MW_phys node adds the
				// same parameter pair with a fixed index, using the unit from that MST's unitCode.
				foreach(XmlNode mstNode in dynVarList.DocumentElement.SelectNodes("*"))
				{
					if(mstNode.Name.StartsWith("MST_"))
					{
						//Only summuated value available. Never a single one.
						XmlElement mwNode = mstNode.SelectSingleNode("MW_phys") as XmlElement;
						if(mwNode != null)
						{
							comm.AddParameter(++commCnt, 4171, true, CommJob.IndexBytes("0,2,2"));	//Active Simu Measure MW_phys
							comm.SetData(commCnt, mwNode.GetAttribute("simulation"));
							if(mwNode.GetAttribute("simulation") == "1")
							{
								string unitCode = mwNode.GetAttribute("unitCode");
								comm.AddParameter(++commCnt, 4123, true, CommJob.IndexBytes("0,"+unitCode+",2,2"));					//Set Simu Measure MW_phys
								comm.SetData(commCnt, mwNode.GetAttribute("simulationValue"));
							}
						}
					}
				}
				StateInitialized = true;
			}
			else
			{
				if(comm.PollAsync())
				{
					// Network status
					commStatus = comm.GetCommStatus();
					ret = true;
				}
			}
			return ret;
		}
	}
}
