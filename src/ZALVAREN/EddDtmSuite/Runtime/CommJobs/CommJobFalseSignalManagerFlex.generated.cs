/*
 * Runs a polled state machine that applies one false-signal action requested by the caller. It
 * first reads the device's display unit. It then downloads a command byte and a distance converted
 * into that unit to the primary false-echo block, and polls that block until its error byte is
 * zero. Finally it reads the error byte of the secondary block as the result. Each DoJob call
 * performs one step and returns true once the job has ended, leaving the outcome in CommStatus.
 * The action and distance come from the request deserialized in the constructor.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.CommJobs
{
	public class CommJobFalseSignalManagerFlex : CommJob
	{
		enum States
		{
			unit,
			waitUnit,
			command,
			waitCommand,
			checkCommand,
			waitCheckCommand,
			checkStatus,
			waitCheckStatus,
			checkStatusManual,
			waitCheckStatusManual,
			done
		};

		private States state;

		private NetCommWrapper commServer;
		/// <summary>
		/// The requested action, fixed at construction; the command state picks the command byte
		/// and whether a distance is sent from it.
		/// </summary>
		private falseSignalCmdsFlex action;
		private CommPacket comm;
		private RequestEchoCurvesP3 requestData;
		public Int32 CommStatus;

		/// <summary>
		/// Unit code the device reports for its display, read in waitUnit and used as the target
		/// unit of every distance conversion.
		/// </summary>
		int deviceUnit;

		private DtmContext context;
		private Variables.InstanceVariables devData;

		private falseSignalCmdsFlex checkCmd;

		private CommJob.TimeoutCheck timeout;

		private global::ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList;
		private global::ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transactions transactionsList;
		private JobRequestData initData;
		/// <summary>
		/// Deserializes the request from initData.SpecificData before reading the action from it;
		/// the action is cast from the request's integer without a range check.
		/// </summary>
		public CommJobFalseSignalManagerFlex(JobRequestData initData, NetCommWrapper commServer, Variables.InstanceVariables devData, DtmContext context, global::ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList,
			global::ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transactions transactionsList, global::ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
			: base(initData, commServer, dictionary)
		{
			this.initData = initData;
			this.devData = devData;
			this.context = context;
			this.requestData = this.requestData = RequestEchoCurvesP3.DeSerializeXml(initData.SpecificData);

			this.commServer = commServer;

			this.transactionsList = transactionsList;
			this.parList = parList;

			action = (falseSignalCmdsFlex)requestData.FalseSignalAction;

			state = States.unit;
		}

		/// <summary>
		/// Returns true when the job has ended. CommStatus is zero on success, the packet status on
		/// a failed transfer, NoResp when the command is not confirmed in time, or the secondary
		/// block's error byte.
		/// </summary>
		public bool DoJob()
		{
			CommPacket.VvoStructElement[] data = null;
			bool endPending = false;

			// Built on every call from the device type's unit table, though only the command state
			// uses it.
			UnitList units = new UnitList(context.TypeData.UnitTableSelection);

			switch (state)
			{
				case States.unit :
					comm = (CommPacket)commServer.NewCommPacket(NetCommWrapper.Command.upload);

					comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.vvoStructIdDisplayUnit, this.context.DeviceTypeId));
					
					state = States.waitUnit;

					break;

				case States.waitUnit :

					if (comm.PollAsync())
					{
						CommStatus = comm.GetCommStatus();

						if (CommStatus == 0)
						{
							data = new CommPacket.VvoStructElement[1];
							data[0] = new CommPacket.VvoStructElement("dev", "UWORD");
							
							comm.GetDataStructG3(1, ref data, false);

							// The UWORD is widened to int so it can be passed to ConvertUnit as
							// the target unit.
							deviceUnit = (int)data[0].GetDataUInt16;

							state = States.command;
						}
						else
						{
							endPending = true;
						}
					}
					break;

				case States.command :

					comm = (CommPacket)commServer.NewCommPacket(NetCommWrapper.Command.download);

					switch (action) 
					{
						// Each command byte written below equals the matching enum value: 1, 3, 9
						// and 10.
						case falseSignalCmdsFlex.CreateFalseSignal :
							comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.vvoStructIdPrimaryFalseEchoFunctions, this.context.DeviceTypeId));
							
							data = new CommPacket.VvoStructElement[2];
							data[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)(1));
							// The request's distance is converted from its UnitCode to the
							// device's display unit before it is narrowed to float, so the device
							// receives the length in the unit it displays.
							data[1] = new CommPacket.VvoStructElement("distance", "FLOAT", (float)units.ConvertUnit(requestData.FalseSignalFunctionDistance, requestData.UnitCode, deviceUnit));
							break;
						case falseSignalCmdsFlex.DeleteFalseSignal :
							comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.vvoStructIdPrimaryFalseEchoFunctions, this.context.DeviceTypeId));

							data = new CommPacket.VvoStructElement[2];
							data[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)(3));
							// Deletion needs no distance, so zero fills the distance element that
							// the other commands use.
							data[1] = new CommPacket.VvoStructElement("distance", "FLOAT", (float)0);
							break;
						case falseSignalCmdsFlex.CreateFalseSignalUncovered:
							comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.vvoStructIdPrimaryFalseEchoFunctions, this.context.DeviceTypeId));

							data = new CommPacket.VvoStructElement[2];
							data[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)(9));
							data[1] = new CommPacket.VvoStructElement("distance", "FLOAT", (float)units.ConvertUnit(requestData.FalseSignalFunctionDistance, requestData.UnitCode, deviceUnit));
							break;
						case falseSignalCmdsFlex.CreateFalseSignalCovered:
							comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.vvoStructIdPrimaryFalseEchoFunctions, this.context.DeviceTypeId));

							data = new CommPacket.VvoStructElement[2];
							data[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)(10));
							data[1] = new CommPacket.VvoStructElement("distance", "FLOAT", (float)units.ConvertUnit(requestData.FalseSignalFunctionDistance, requestData.UnitCode, deviceUnit));
							break;
					}

					this.checkCmd = action;

					comm.SetDataStructG3(1, ref data);

					state = States.waitCommand;

					// This timeout limits how long the device may take to confirm the command.
					timeout = new CommJob.TimeoutCheck(60);

					break;

				case States.waitCommand :

					if (comm.PollAsync())
					{
						CommStatus = comm.GetCommStatus();
						if (CommStatus == 0)
						{
							state = States.checkCommand;
						}
						else
						{
							endPending = true;
						}
					}

					break;

				// Each repetition builds a new upload packet, because waitCheckCommand loops back
				// here while the error byte is nonzero.
				case States.checkCommand :

					comm = (CommPacket)commServer.NewCommPacket(NetCommWrapper.Command.upload);
					comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.vvoStructIdPrimaryFalseEchoFunctions, this.context.DeviceTypeId));
					
					state = States.waitCheckCommand;

					break;

				// A nonzero error byte sends the job back to read the primary block again until the
				// timeout is over. A failed communication here ends the job.
				case States.waitCheckCommand :

					if (comm.PollAsync())
					{
						CommStatus = comm.GetCommStatus();
						if (CommStatus == 0)
						{
							data = new CommPacket.VvoStructElement[1];
							data[0] = new CommPacket.VvoStructElement("error", "UBYTE");

							comm.GetDataStructG3(1, ref data, false);

							// Example: error byte 2 with time left sends the job back to
							// checkCommand, the same byte after 60 has passed ends it with NoResp,
							// and byte 0 moves on to read the secondary block.
							if (data[0].GetDataByte == 0)
							{
								state = States.checkStatus;
							}
							else if (timeout.TimeOver)
							{
								// A device that does not confirm the command in time ends the job as not answered.
								CommStatus = (int)NetCommWrapper.VVOCommState.NoResp;
								endPending = true;
							}
							else
							{
								state = States.checkCommand;
							}
						}
						else
						{
							endPending = true;
						}
					}

					break;

				// The secondary block is read once; unlike the primary block it is not polled
				// again.
				case States.checkStatus :

					comm = (CommPacket)commServer.NewCommPacket(NetCommWrapper.Command.upload);

					comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.vvoStructIdSecondaryFalseEchoFunctions, this.context.DeviceTypeId));

					state = States.waitCheckStatus;

					break;

				case States.waitCheckStatus :
				
					if (comm.PollAsync())
					{
						CommStatus = comm.GetCommStatus();

						if (CommStatus == 0)
						{
							data = new CommPacket.VvoStructElement[1];
							data[0] = new CommPacket.VvoStructElement("error", "UBYTE");
															
							comm.GetDataStructG3(1, ref data, false);

							if (data[0].GetDataByte == 0)
							{
								state = States.done;
								endPending = true;
							}
							else
							{
								state = States.done;
								// A nonzero error byte replaces the zero transfer status, so the
								// caller sees the device's error value; for example byte 4 ends
								// the job with CommStatus 4.
								CommStatus = (int)data[0].GetDataByte;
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

		/// <summary>
		/// Values match the command bytes written in the command state; the constructor casts the
		/// request's action into this type.
		/// </summary>
		internal enum falseSignalCmdsFlex
		{
			CreateFalseSignal = 0x01,
			DeleteFalseSignal = 0x03,
			CreateFalseSignalUncovered = 0x09,
			CreateFalseSignalCovered = 0x0A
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
