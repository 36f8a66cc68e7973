/*
 * Runs a polled state machine that writes a command to the device's false-echo function block. It
 * then polls a check block until the device is no longer busy and reports no error, and uploads
 * false-echo records one after another. Each DoJob call performs one step and returns true once
 * the job has ended, with CommStatus holding the result; the caller keeps calling it until then.
 * Every record whose Valid flag is nonzero is collected, and the first record with Valid zero ends
 * the upload. Echos then returns the collected records.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.CommJobs
{
	public class CommJobFalseEchoLoaderP3 : CommJob
	{
		/// <summary>
		/// Each send state builds a packet and moves to its wait state, which polls that packet on
		/// later calls; done does nothing when called.
		/// </summary>
		enum States
		{
			init,
			waitInit,
			checkStatus,
			waitCheckStatus,
			uploadEcho,
			waitUploadEcho,
			done
		};

		private States state;
		private CommPacket comm;
		public System.Int32 CommStatus;

		private FalseEchoUpload echo;
		/// <summary>
		/// Holds the FalseEchoUpload records gathered in waitUploadEcho, in upload order; Echos
		/// reads them out.
		/// </summary>
		private System.Collections.ArrayList echoList;

		private CommJob.TimeoutCheck timeout;

		private DtmContext context;

		public CommJobFalseEchoLoaderP3(JobRequestData initData, NetCommWrapper commServer, Variables.InstanceVariables devData, DtmContext context, global::ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList,
			global::ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transactions transactionsList, global::ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
			: base(initData, commServer, dictionary)
		{
			this.commServer = commServer;

			state = States.init;

			this.echoList = new System.Collections.ArrayList();

			this.context = context;
		}

		/// <summary>
		/// Copies the list into a new array on each read, so later uploads do not change an array
		/// already returned.
		/// </summary>
		public FalseEchoUpload[] Echos
		{
			get
			{
				FalseEchoUpload[] echosArray = new FalseEchoUpload[this.echoList.Count];
				this.echoList.CopyTo(echosArray);

				return echosArray;
			}
		}
		/// <summary>
		/// Returns true when the job has ended, whether it succeeded or failed. CommStatus is zero
		/// on success, the packet status on a failed transfer, NoResp on timeout, or 128 when the
		/// device reports an error byte.
		/// </summary>
		public bool DoJob()
		{
			CommPacket.VvoStructElement[] data = null;
			bool endPending = false;

			switch (state)
			{
				case States.init :
					comm = (CommPacket)commServer.NewCommPacket(NetCommWrapper.Command.download);

					comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.vvoStructIdFalseEchoFunctions,this.context.DeviceTypeId));

					data = new CommPacket.VvoStructElement[2];
					data[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", 13);

					comm.SetDataStructG3(1, ref data);

					// The 60 timeout guards this first write and the busy polls of the status that
					// follow it.
					timeout = new CommJob.TimeoutCheck(60);

					state = States.waitInit;

					break;

				case States.waitInit :

					if (comm.PollAsync())
					{
						CommStatus = comm.GetCommStatus();
						if (CommStatus == 0)
						{
							state = States.checkStatus;
						}
						else
						{
							endPending = true;
						}
					}
					else if (timeout.TimeOver)
					{
						// A device that does not answer in time ends the job as not answered.
						CommStatus = (int)NetCommWrapper.VVOCommState.NoResp;
						endPending = true;
					}

					break;

				case States.checkStatus :

					comm = (CommPacket)commServer.NewCommPacket(NetCommWrapper.Command.upload);

					echo = new FalseEchoUpload(context);

					comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.vvoStructIdFalseEchoCheck, this.context.DeviceTypeId));

					state = States.waitCheckStatus;

					break;

				case States.waitCheckStatus :
				
					if (comm.PollAsync())
					{
						CommStatus = comm.GetCommStatus();

						if (CommStatus == 0)
						{
							data = new CommPacket.VvoStructElement[3];
							data[0] = new CommPacket.VvoStructElement("state", "UBYTE");
							data[1] = new CommPacket.VvoStructElement("cmd", "UBYTE");
							data[2] = new CommPacket.VvoStructElement("error", "UBYTE");

							comm.GetDataStructG3(1, ref data, false);

							// A state byte of 1 means the device is still busy, so the status is
							// read again until it changes or the timeout is over.
							if (data[0].GetDataByte == 1)
							{
								// The state is set back before the timeout check, so a busy device
								// causes a new read of the check block on the next call. The
								// timeout began at init, so it covers the whole wait. Example:
								// with state byte 1 after 60 have passed, CommStatus becomes
								// NoResp and the job ends.
								state = States.checkStatus;
								if (timeout.TimeOver)
								{
									CommStatus = (int)NetCommWrapper.VVOCommState.NoResp;
									endPending = true;
								}
							}
							else
							{
								if (data[2].GetDataByte == 0)
								{
									state = States.uploadEcho;
								}
								else
								{
									// A nonzero error byte ends the job with status 128, not with
									// the device's error value.
									CommStatus = 128;
									endPending = true;
								}
							}
						}
						else
						{
							endPending = true;
						}
					}
					break;

				case States.uploadEcho :
					comm = (CommPacket)commServer.NewCommPacket(NetCommWrapper.Command.upload);

					// A fresh FalseEchoUpload is made for each record, since the previous one may
					// already sit in echoList.
					echo = new FalseEchoUpload(this.context);

					comm.AddParameterG3(echo.CommIndex, echo.StructIndex);

					state = States.waitUploadEcho;

					break;

				case States.waitUploadEcho:

					if (comm.PollAsync())
					{
						CommStatus = comm.GetCommStatus();

						if (CommStatus == 0)
						{
							comm.GetDataStructG3(echo.CommIndex, ref echo.RequestData, false);

							echo.ReadData();

							// Example: three valid records followed by one with Valid 0 leave
							// three entries in echoList and end the job with CommStatus 0.
							if (echo.Valid != 0)
							{
								this.echoList.Add(echo);
								state = States.uploadEcho;
							}
							else
							{
								state = States.done;
								endPending = true;
							}
						}
						else
						{
							endPending = true;
						}
					}

					break;

				case States.done :

					break;
			}

			return endPending;
		}

		internal enum falseSignalCmdsPuls
		{
			CreateFalseSignal = 0x02,
			DeleteFalseSignal = 0x03,
			ExtendFalseSignal = 0x04,
			DeleteRegion = 0x09,
			AddManualFalseEcho = 0x05,
			EditManualFalseEcho = 0x06,
			DeleteManualFalseEcho = 0x07,
			DeleteAllManualFalseEchos = 0x08,
			PrepareManualListTransmission = 0x0D,
		}

		#region not implemented methodes
		public override void Release()
		{
		}

		public override void GetSpecificData(ref CommServiceResult res)
		{
		}

		#endregion
	}
}
