/*
 * Writes the results of a linearization assistant to a device in two phases, driven by repeated
 * doJob calls. First, one download packet carries the adjustment range, a scaling struct chosen by
 * bus type and the linearization curve settings, all taken from the variables in the request. Once
 * that packet succeeds, a lintable helper downloads the X and Y table. Each call handles exactly
 * one state, and a release request cancels the job at once whatever the state.
 */
using System;
using System.Net. Sockets;
using ZALVAREN.EddDtmSuite.Runtime.Communication;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.CommJobs;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime 
{
	public class CommJobLinAssiDownload : CommJob 
	{
		enum States 
		{
			notStarted, 
			writeData, 
			linTable,
			waitingLinTable,
			doneOK, 
			doneError
		};
		States state;
		int commStatus;
		CommPacket comm;
		InstanceVariables devData;
		LinearizationAssiDownloadData requestData;
		Transactions transactionsList;
		DtmContext context;
		/// <summary>
		/// Helper that downloads the table. It is created in linTable and then driven by
		/// waitingLinTable on each call.
		/// </summary>
		SpecialCommFunctionLintableP3 lintab;

		public CommJobLinAssiDownload(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, 
			Transactions transactionsList, DtmContext context, TextProvider dictionary) 
			: base(initData, commServer, dictionary) 
		{
			jobType = CommJob.JobTypes.linearizationAssiDownload;
			this.context = context;
			this.devData = devData;
			this.transactionsList = transactionsList;
			requestData = LinearizationAssiDownloadData.DeSerialize(initData.SpecificData);
			state = States.notStarted;
		}


		protected override void doJob() 
		{
			bool done = false;
			// No message is sent to the device on cancel; the job ends as canceled from any state.
			if (releaseRequest) 
			{
				state = States.doneError;
				lastError = "Canceled";
				Success = false;
				jobDone = true;
			} else 
			{
				// done is never set in this class, so the loop body runs once per call.
				do 
				{
					done = false;
					switch (state) 
					{
						case States.notStarted:
							// Variablen-Sync
							synchronizeData = requestData.Variables;
							//prepare  Fortschrittsanzeige
							progressData.StartPerc = 0;
							progressData.EndPerc = 100;	

							// All three parameters go into this one packet, which writeData then
							// polls as a whole.
							comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
							// Adjustment range: the min and max physical values from the
							// variables, followed by the constants 0, 100 and 0.
							comm.AddParameterG3(1, "Level_AdjustmentData", transactionsList, 1, 
								new object [5] {synchronizeData.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueStr, 
								synchronizeData.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueStr,
								0, 100, 
								0});
							ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
							// The bus type decides which scaling struct is written. Profinet uses
							// the PA_FB1 out-scale and fieldbus (ff) writes none. All other bus
							// types use Level_Scaling.
							switch (zalvarenSubDeviceId.BusType)
							{
								case ZalvarenSubDeviceId.BusTypes.profinet:
									comm.AddParameterG3(2, "PA_FB1_OutScale", transactionsList, 1, 
										new object [4] {synchronizeData.GetVariable("PA_FB1_OutScale_HiScale").ValueStr, 
											synchronizeData.GetVariable("PA_FB1_OutScale_LoScale").ValueStr, 
											synchronizeData.GetVariable("PA_FB1_OutScale_UnitCode").ValueStr, 
											synchronizeData.GetVariable("PA_FB1_OutScale_DecPoint").ValueStr});
									break;

								case ZalvarenSubDeviceId.BusTypes.ff:
									break;

								case ZalvarenSubDeviceId.BusTypes.ethernet:
								default:
									comm.AddParameterG3(2, "Level_Scaling", transactionsList, 1, 
										new object [4] {synchronizeData.GetVariable("Level_Scaling_MinScaledValue").ValueStr, 
										synchronizeData.GetVariable("Level_Scaling_MaxScaledValue").ValueStr, 
										synchronizeData.GetVariable("Level_Scaling_ScalingUnit").ValueStr, 
										synchronizeData.GetVariable("Level_Scaling_DecimalPlacesDisplay").ValueStr});					
									break;
							}

							// FMCW devices also get the intermediate height as a fourth
							// LinarizationCurve value. Other devices get three values. Both start
							// with 128.
							if (P3Functions.IsFmcw(context.DeviceTypeId))
							{
								comm.AddParameterG3(3, "LinarizationCurve", transactionsList, 1, new object [4] { 128, 
										synchronizeData.GetVariable("LinarizationCurve_VesselHeight").ValueStr, 
										synchronizeData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueStr,
										synchronizeData.GetVariable("LinarizationCurve_IntermediateHeight").ValueStr });
							}
							else
							{
								comm.AddParameterG3(3, "LinarizationCurve", transactionsList, 1, new object [3] { 128, 
										synchronizeData.GetVariable("LinarizationCurve_VesselHeight").ValueStr, 
										synchronizeData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueStr });
							}
							state = States.writeData;
							break;
						
						case States.writeData:
							
							// Progress is read before polling, so it lags the packet by one call.
							progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType); 
							// Poll komplette COMM-Packet für Struct Write
							if (comm.PollAsync()) 
							{
								commStatus = comm.GetCommStatus();
								if (commStatus == ((int)NetCommWrapper.VVOCommState.OK)) 
									state = States.linTable;
								else 
								{
									// The error text is E plus the status number; for example,
									// status 5 gives E5.
									lastError = "E" + commStatus.ToString();
									state = States.doneError;
								}
							}
							break;

						case States.linTable:

							InstanceVariableArray ivaX = synchronizeData.GetVariable("LinTabX") as InstanceVariableArray;
							// If LinTabX is missing or not an array, the state stays as it is and
							// the check runs again on the next call.
							if (ivaX != null) 
							{
								lintab = new SpecialCommFunctionLintableP3(commServer, context, 
									SpecialCommFunctions.CommFunctionOperations.download, 
									128, 
									synchronizeData.GetVariable("LinTabX") as InstanceVariableArray, 
									synchronizeData.GetVariable("LinTabY") as InstanceVariableArray, 
									dictionary);
								state = States.waitingLinTable;
							}
							break;

						case States.waitingLinTable:
							// The helper's own DoJob runs once per call. The job moves on only
							// when the helper's state is done.
							progress =  progressData.GetProgressInfo((int)state, lintab.Progress, jobType);
							lintab.DoJob();
							if (lintab.CommFunctionState == JobStates.done) 
							{
								if (lintab.Success) 
								{
									state = States.doneOK;
								}
								else 
								{
									lastError = lintab.ErrorMessage;
									state = States.doneError;
								}
							}
							break;

						// Terminal states report full progress and set jobDone.
						case States.doneError:
							progress = new ProgressInfo(jobType, "", 100, false);
							Success = false;
							jobDone = true;
							break;
						case States.doneOK:
							progress = new ProgressInfo(jobType, "", 100, false);
							Success = true;
							jobDone = true;
							break;
					}
				} while (done);
			}
		}


		/// <summary>
		/// Releases the parameter packet if one was created.
		/// </summary>
		public override void Release() 
		{
			if (comm != null) 
			{
				comm.Release();
			}
		}


		/// <summary>
		/// Success needs both an OK status from the packet write and the doneOK state. A lintable
		/// failure leaves the status OK, so that error is reported with the OK code and the
		/// helper's message. The success result is a new, empty LinearizationAssiDownloadData, not
		/// the request data.
		/// </summary>
		public override void GetSpecificData(ref CommServiceResult  res) 
		{
			if (commStatus == ((int)NetCommWrapper.VVOCommState.OK) && state == States.doneOK) 
			{
				LinearizationAssiDownloadData data = new LinearizationAssiDownloadData();
				res.SpecificData = data.Serialize();
			} 
			else 
			{
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
			}
		}


		public override InstanceVariables GetSynchronizeData() 
		{
			return synchronizeData;
		}
	}
}
