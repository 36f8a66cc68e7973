/*
 * Runs a linearization-assistant download as a polled state machine, where each doJob call handles
 * only the current state. It first sends one download packet with the adjustment data, a scaling
 * parameter chosen by bus type and the curve header, and polls it until a status arrives. After
 * that succeeds, it passes the LinTabX and LinTabY arrays to a lintable helper and keeps calling
 * the helper's DoJob until it reports done. The outcome stays in fields that GetSpecificData reads
 * once the job ends.
 */
using System;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;


namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class CommJobLinAssiDownloadBar80 : CommJob
	{
		private enum States
		{
			notStarted, writeData, linTable, waitingLinTable, doneOK, doneError
		}

		/// <summary>
		/// Kept between doJob calls, so one call moves the job forward by at most one state.
		/// </summary>
		private States state = States.notStarted;

		/// <summary>
		/// Only the parameter packet sets this; a failed table download leaves it at 0.
		/// </summary>
		private int commStatus = 0;
		private CommPacket comm;
		private InstanceVariables devData;
		private LinearizationAssiDownloadData requestData;
		private Transactions transactionsList;
		private DtmContext context;
		private SpecialCommFunctionLintableP3 lintab;

		public CommJobLinAssiDownloadBar80(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary) : base(initData, commServer, dictionary)
		{
			this.jobType = JobTypes.linearizationAssiDownload;
			this.context = context;
			this.devData = devData;
			this.transactionsList = transactionsList;
			// The Variables of this request become synchronizeData in notStarted and supply every
			// value that is sent.
			requestData = LinearizationAssiDownloadData.DeSerialize(initData.SpecificData);
			this.state = States.notStarted;
		}

		protected override void doJob()
		{
			bool loop = false;

			// A release request ends the job as canceled right away, whatever state it is in.
			if (releaseRequest)
			{
				state = States.doneError;
				lastError = "Canceled";
				Success = false;
				jobDone = true;
			}
			else
			{
				do
				{
					// Nothing in this method sets loop to true, so the do-while body runs once per
					// call.
					loop = false;
					switch (state)
					{
						case States.notStarted:
							// Nothing started yet: ADJUSTMENT

							//------ preconfigure
							this.synchronizeData = this.requestData.Variables;
							progressData.StartPerc = 0;
							progressData.EndPerc = 100;

							//------ job execution
							comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
							// Parameter 1 carries the physical min and max from the request,
							// followed by the fixed values 0, 100, 0.
							comm.AddParameterG3(1, "AdjustmentData", this.transactionsList, 1, this.synchronizeData.GetVariable("AdjustmentData_MinPhysicalValue").ValueStr, this.synchronizeData.GetVariable("AdjustmentData_MaxPhysicalValue").ValueStr, 0, 100, 0);

							ZalvarenSubDeviceId subType = new ZalvarenSubDeviceId(context.DeviceTypeId);
							// The bus type comes from DeviceTypeId; for ff no parameter 2 is
							// added, so the packet carries only parameters 1 and 3.
							switch (subType.BusType)
							{
								case ZalvarenSubDeviceId.BusTypes.profinet:
									comm.AddParameterG3(2, "PA_FB1_OutScale", this.transactionsList, 1, this.synchronizeData.GetVariable("PA_FB1_OutScale_HiScale").ValueStr, this.synchronizeData.GetVariable("PA_FB1_OutScale_LoScale").ValueStr, this.synchronizeData.GetVariable("PA_FB1_OutScale_UnitCode").ValueStr, this.synchronizeData.GetVariable("PA_FB1_OutScale_DecPoint").ValueStr);
									break;
								case ZalvarenSubDeviceId.BusTypes.ff:
									// fieldbus has no separate Scaling, for adjustment it uses AI.Outscale
									break;
								default:
									comm.AddParameterG3(2, "Scaling", this.transactionsList, 1, this.synchronizeData.GetVariable("Scaling_MinScaledValue").ValueStr, this.synchronizeData.GetVariable("Scaling_MaxScaledValue").ValueStr, this.synchronizeData.GetVariable("Scaling_ScalingUnit").ValueStr, this.synchronizeData.GetVariable("Scaling_DecimalPlacesDisplay").ValueStr);
									break;
							}
							// LinarizationCurve
							this.comm.AddParameterG3(3, "LinarizationCurve", this.transactionsList, 1, 128, this.synchronizeData.GetVariable("LinarizationCurve_VesselHeight").ValueStr, this.synchronizeData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueStr);

							state = States.writeData;
							break;

						case States.writeData:
							progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
							// PollAsync returns false while the packet is still in progress; the
							// state stays writeData and the next call polls again.
							if (comm.PollAsync())
							{
								commStatus = comm.GetCommStatus();
								if (commStatus == 0) state = States.linTable;
								else
								{
									// A nonzero status becomes the error text, for example status
									// 5 gives "E5".
									lastError = "E" + commStatus.ToString();
									state = States.doneError;
								}
							}
							break;

						case States.linTable:
							if (synchronizeData.GetVariable("LinTabX") is InstanceVariableArray)
							{
								// Uses the same 128 that was passed for LinarizationCurve,
								// together with the X and Y arrays from synchronizeData.
								lintab = new SpecialCommFunctionLintableP3(this.commServer, context, SpecialCommFunctions.CommFunctionOperations.download, 128, (InstanceVariableArray)synchronizeData.GetVariable("LinTabX"), (InstanceVariableArray)synchronizeData.GetVariable("LinTabY"), this.dictionary);
								state = States.waitingLinTable;
							}

							break;	

						case States.waitingLinTable:
							// Progress is read before DoJob runs, so it shows the helper's
							// previous step.
							progress = progressData.GetProgressInfo((int)state, lintab.Progress, jobType);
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
				}
				while (loop);
			}
		}

		public override void Release()
		{
			if (comm != null) { comm.Release(); }
		}


		public override void GetSpecificData(ref CommServiceResult res)
		{
			// On success it returns a newly built LinearizationAssiDownloadData; otherwise the
			// error info pairs commStatus with lastError, so a lintab failure reports "0" with the
			// helper's message.
			if (commStatus == 0 && state == States.doneOK)
			{
				LinearizationAssiDownloadData lind = new LinearizationAssiDownloadData();
				res.SpecificData = lind.Serialize();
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
