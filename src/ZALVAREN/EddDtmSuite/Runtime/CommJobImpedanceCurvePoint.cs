/*
 * Reads one impedance curve from a device as a polled state machine and stores it, serialized to
 * XML, in the device data. doJob is called again and again; each call runs states until a request
 * is still pending. In order, it sends a curve request tagged with a random id, polls a status
 * struct until the device reports the upload is ready, reads the packet count and then each
 * packet, and finally sends a transmission-finished message. EvalResultData parses the collected
 * bytes, and the requested X resolution sets how many curve points it reads. The small Vvo3Struct
 * classes at the end describe the structs sent and read.
 */
using System;
using System.Collections;
using System.Net. Sockets;
using ZALVAREN.EddDtmSuite.Runtime.Communication;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.CommJobs;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime 
{
	public class CommJobImpedanceCurvePoint : CommJob 
	{
		/// <summary>
		/// Step order of the job: each request state builds a packet and is followed by a wait
		/// state that polls it. baseData and waitingBaseData send nothing, and each takes one call
		/// of doJob.
		/// </summary>
		enum States 
		{
			notStarted, 
			baseData,
			waitingBaseData,
			requestCurve, 
			waitForRequest, 
			checkReady, 
			waitCheckReady, 
			addData, 
			waitAddData,
			packetCount, 
			waitPacketCount, 
			setPacketPointer, 
			waitSetPacketPointer,
			uploadPacketData, 
			waitUploadPacketData, 
			terminate, 
			waitTerminate, 
			evalResultData, 
			doneOk, 
			doneError
		};
		/// <summary>
		/// Starts at notStarted, the first enum value, because the constructor does not set it.
		/// </summary>
		States state;

		/// <summary>
		/// Packet of the request in flight. Each request state replaces it, and Release releases
		/// only the latest one.
		/// </summary>
		CommPacket comm;
		InstanceVariables devData;
		Parameters parList;
		Transactions transactionsList;
		DtmContext context;
		int commStatus;
		private RequestImpedanceCurvesPoint initDataImpedanceCurvePoint;
		ArrayList items = new ArrayList();

		ImpedanceCurveShot rs;
		ImpedanceCurveStatus curveStatus;
		ImpedanceCurvePacketCount curvePacketCount; 
		ImpedanceCurvePacketRead curveRead;
		/// <summary>
		/// Index of the packet expected next, from 0 up to Count - 1. After a mismatch it is also
		/// sent as the packet pointer.
		/// </summary>
		ushort packetNo;
		/// <summary>
		/// Random id from 1 to 65534, because the upper bound of Next is exclusive. The request,
		/// the packet pointer and the finished message all carry it, so they refer to the same
		/// transfer.
		/// </summary>
		ushort guiId;
        /// <summary>
        /// Counts packet-number mismatches over the whole upload, not per packet. The fourth
        /// mismatch ends the job with an error.
        /// </summary>
        int retryCount;
		/// <summary>
		/// Payload size asked for per packet: the link's maximum response length minus 14, cast to
		/// a byte.
		/// </summary>
		byte packetLen;

		/// <summary>
		/// Limits how long waitForRequest may keep resending the request. It is restarted in
		/// waitingBaseData before the first send.
		/// </summary>
		CommJob.TimeoutCheck timeout;
		/// <summary>
		/// Payload bytes of every accepted packet, in order, parsed later by EvalResultData.
		/// </summary>
		ArrayList responseData;

		public CommJobImpedanceCurvePoint(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, DtmContext context,
			Parameters parList, Transactions transactionsList, TextProvider dictionary) : base(initData, commServer, dictionary)
		{
			initDataImpedanceCurvePoint = RequestImpedanceCurvesPoint.DeSerializeXml(initData.SpecificData);
			this.context = context;
			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;
			JobType = CommJob.JobTypes.deviceCurves;
			
			rs = new ImpedanceCurveShot();
			curveStatus = new ImpedanceCurveStatus(context);
			responseData = new ArrayList();
			retryCount = 0;
			guiId = (ushort)(new System.Random()).Next(1, 65535);
			timeout = new CommJob.TimeoutCheck(60); // Timeout (sec.)
		}


		/// <summary>
		/// Runs states in a loop while a step sets done. A step leaves done false when its packet
		/// is still pending or the job has finished, so the call returns and the next call resumes
		/// at the same state.
		/// </summary>
		protected override void doJob()
		{
			bool done = false;
			
			if (releaseRequest) 
			{
				// Nothing is open on the device in these states, so the job ends as canceled at
				// once.
				if (state == States.notStarted || state == States.doneOk || state == States.doneError)
				{
					state = States.doneError;
					lastError = "Canceled";
					Success = false;
					jobDone = true;
					return;
				}
				
				// A release during the request or status phase is not acted on here. The job goes
				// on and is redirected once it reaches one of these four states.
				if ( state == States.packetCount | state == States.uploadPacketData | state == States.waitPacketCount | state == States.waitUploadPacketData )
				{
					// Abbruch des Auslesen der Daten
					state = States.terminate;
				}
			}

			do
			{
				done = false;

				switch (state) 
				{
					case States.notStarted:
						progressData.StartPerc = 10;
						progressData.EndPerc = 100;
						progressData.AddStep((int)States.waitForRequest, 10, dictionary.Text("roland_sId_109"));
						progressData.AddStep((int)States.waitCheckReady, 10, dictionary.Text("roland_sId_109"));
						progressData.AddStep((int)States.waitUploadPacketData, 80, dictionary.Text("2844"));

						// Example: a maximum response length of 200 gives packets of 186 bytes.
						packetLen = (byte)(commServer.MaxDataLenResp - 14);
						state = States.baseData;
						break;
					
					case States.baseData:
						state = States.waitingBaseData;
						break;

					case States.waitingBaseData:

						timeout = new CommJob.TimeoutCheck(60); // Timeout (sec.)
						state = States.requestCurve;
						break;

					case States.requestCurve:

						comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
						// Curve selection is fixed at 1. The X resolution enum is sent as a byte,
						// and it also decides the point count in EvalResultData.
						ushort curveSelection = 1;
						ImpedanceCurveRequest requestData = new ImpedanceCurveRequest(curveSelection, (byte)initDataImpedanceCurvePoint.XResolution, packetLen, guiId, 60, context); // 60 sec ImpedanceCurveTimeOut
						comm.AddParameterG3(requestData.CommIndex, requestData.StructIndex);
						comm.SetDataStructG3(1, ref requestData.RequestData );
						state = States.waitForRequest;
						// done is set so the loop reaches the wait state at once and polls in this
						// same call.
						done = true;
						break;
					
					case States.waitForRequest:
						if (comm.PollAsync()) 
						{
							progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
							commStatus = comm.GetCommStatus();
							if (commStatus == ((int)NetCommWrapper.VVOCommState.OK)) 
							{
								state = States.checkReady;
							} else if (waitForSensor(comm, 1) && !timeout.TimeOver) 
							{
								// If waitForSensor accepts the failed packet and the 60-second
								// timeout has not run out, the request is sent again; otherwise
								// the job fails.
								state = States.requestCurve;
							} else 
							{
								state = States.doneError;
							}
							done = true;
						}
						break;

					case States.checkReady:
						comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

						// Each poll builds a fresh status struct for the response to fill.
						curveStatus = new ImpedanceCurveStatus(context);

						comm.AddParameterG3(curveStatus.CommIndex, curveStatus.StructIndex);
						state = States.waitCheckReady;
						done = true;
						break;

					// Status values other than 0 to 3 poll again like 0.
					case States.waitCheckReady:
						if (comm.PollAsync()) 
						{
							progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
							commStatus = comm.GetCommStatus();
							if (commStatus == ((int)NetCommWrapper.VVOCommState.OK)) 
							{
								comm.GetDataStructG3(curveStatus.CommIndex, ref curveStatus.RequestData, false);
								curveStatus.ReadData();

								// Status
								// = 0 Busy
								// = 1 Maximum content upload
								// = 2 ERROR
								// = 3 Transmission interrupted
								// Busy, or any other status: the status is read again at once,
								// with no delay between reads.
								state = States.checkReady;
								if (curveStatus.Status == 1)
								{
									state = States.packetCount;
								}
								if (curveStatus.Status == 2)
								{
									state = States.doneError;
								}
								if (curveStatus.Status == 3)
								{
									// Transmission interrupted: the job still sends the finished
									// message. With nothing collected at this point, it then
									// ends with an error.
									state = States.terminate;
								}
							}
							else
							{
								state = States.doneError;
							}
							done = true;
						}						
						break;

					case States.packetCount:
						comm = commServer.NewCommPacket( NetCommWrapper.Command.upload );

						curvePacketCount = new ImpedanceCurvePacketCount(context);
						comm.AddParameterG3(curvePacketCount.CommIndex, curvePacketCount.StructIndex);
						state = States.waitPacketCount;
						done = true;
						break;
					
					case States.waitPacketCount:
						if (comm.PollAsync()) 
						{
							commStatus = comm.GetCommStatus();
							if (commStatus == ((int)NetCommWrapper.VVOCommState.OK)) 
							{
								comm.GetDataStructG3(curvePacketCount.CommIndex, ref curvePacketCount.RequestData, false);
								curvePacketCount.ReadData();
								// Packet 0 is read straight away without setting the packet
								// pointer. setPacketPointer is used only to resync after a
								// mismatch.
								packetNo = 0;
								state = States.uploadPacketData;
							} else 
							{
								state = States.doneError;
							}
							done = true;
						}
						break;
					
					case States.setPacketPointer:
						comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
						
						comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ImpedanceCurvePacketPointer, context.DeviceTypeId)); 
						CommPacket.VvoStructElement[] requestDataNo = new CommPacket.VvoStructElement[2];
						requestDataNo[0] = new CommPacket.VvoStructElement("guid_id", "UWORD", guiId);
						requestDataNo[1] = new CommPacket.VvoStructElement("no", "UWORD", packetNo);
						comm.SetDataStructG3(1, ref requestDataNo ); 
						state = States.waitSetPacketPointer;
						done = true;
						break;
					
					case States.waitSetPacketPointer:
						if (comm.PollAsync()) 
						{
							commStatus = comm.GetCommStatus();
							if (commStatus == ((int)NetCommWrapper.VVOCommState.OK)) 
							{
								state = States.uploadPacketData;
							} else 
							{
								state = States.doneError;
							}
							done = true;
						}
						break;

					case States.uploadPacketData:
						comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

						curveRead = new ImpedanceCurvePacketRead(context);
						comm.AddParameterG3(curveRead.CommIndex, curveRead.StructIndex);
						state = States.waitUploadPacketData;
						done = true;
						break;

					case States.waitUploadPacketData:
						if (comm.PollAsync()) 
						{
							// The progress fraction is (packetNo + 1) / (Count + 1). With Count 4,
							// packet 0 reports 0.2 and packet 3 reports 0.8 of this step's share.
							progress = progressData.GetProgressInfo((int)state, (packetNo + 1)/((double)curvePacketCount.Count + 1), jobType);
							commStatus = comm.GetCommStatus();
							if (commStatus == ((int)NetCommWrapper.VVOCommState.OK)) 
							{
								comm.GetDataStructG3(curveRead.CommIndex, ref curveRead.RequestData, false);
								curveRead.ReadData();
								// Only the packet with the expected number is kept. Any other is
								// dropped, and the pointer is set back to packetNo before reading
								// again.
								if (curveRead.PaketNumber == packetNo)
								{
									for (int i = 0; i < curveRead.Data.Length; i++) 
									{
										responseData.Add(curveRead.Data[i]);
									}
									// The transfer ends after the packet numbered Count - 1. A
									// Count of 0 or 1 ends after the first accepted packet.
									if ((packetNo+1) < curvePacketCount.Count)
									{
										packetNo++;
										state = States.uploadPacketData;
									}
									else
									{
										state = States.terminate;
									}
								}
								else
								{
									state = States.setPacketPointer;
									retryCount++;
									if (retryCount > 3)
									{
										state = States.doneError;
									}
								}
							} 
							else 
							{
								state = States.doneError;
							}
							done = true;
						}
						break;

					case States.terminate:
						comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
						ImpedanceCurveTransmissionFinished finished = new ImpedanceCurveTransmissionFinished(guiId, context);
						comm.AddParameterG3(finished.CommIndex, finished.StructIndex);
						comm.SetDataStructG3(finished.CommIndex, ref finished.RequestData );
						state = States.waitTerminate;
						done = true;
						break;
					
					case States.waitTerminate:
						if (comm.PollAsync()) 
						{
							// Abort evaluation if job was released
							if (releaseRequest) 
							{
								// The finished message has already been sent here, so a cancel
								// ends the job without evaluating the data.
								state = States.doneError;
								lastError = "Canceled";
								Success = false;
								jobDone = true;
								return;
							}
							commStatus = comm.GetCommStatus();
							if (commStatus == ((int)NetCommWrapper.VVOCommState.OK)) 
							{
								state = States.evalResultData;
							} else 
							{
								state = States.doneError;
							}
							done = true;
						}
						break;

					case States.evalResultData:
						// An empty buffer means no packet was accepted, so the job ends as an
						// error without parsing.
						if (responseData.Count == 0)
						{
							state = States.doneError;
						}
						else
						{
							EvalResultData();
							state = States.doneOk;
						}
						done = true;
						break;

					// Terminal states report full progress and set jobDone. done stays false, so
					// the loop exits.
					case States.doneOk:
						progress = new ProgressInfo(jobType, "", 100, false);
						Success = true;
						jobDone = true;
						break;

					case States.doneError:
						progress = new ProgressInfo(jobType, "", 100, false);
						Success = false;
						jobDone = true;
						break;
				}
			} while (done);
		}


		/// <summary>
		/// Returns the serialized curve shot when the last status was OK or a VVO error code. rs is
		/// the empty shot from the constructor unless EvalResultData ran. Any other status is
		/// reported as error info with lastError.
		/// </summary>
		public override void GetSpecificData(ref CommServiceResult  res)
		{
			if (commStatus == ((int)NetCommWrapper.VVOCommState.OK) || commStatus == ((int)NetCommWrapper.VVOCommState.VVOErrorCode)) 
			{
				res.SpecificData = rs.SerializeXml();
				if (Canceled) 
				{
					res.Canceled = 1;
				}
			} 
			else 
			{
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
			}
		}


		/// <summary>
		/// Releases only the packet from the most recent request.
		/// </summary>
		public override void Release()
		{
			if (comm != null) 
			{
				comm.Release();
			}
		}


		public override InstanceVariables GetSynchronizeData()
		{
			return synchronizeData;
		}


		/// <summary>
		/// Parses the bytes in a fixed order. First comes a 39-byte header: a 2-byte curve
		/// selection, a status byte, three application bytes, twelve 2-byte adjustment values, a
		/// 2-byte X and Y impedance point, four switching bytes and one covered-state byte. Then
		/// come 2-byte curve values. Two-byte values are divided by 100, so a raw 1234 becomes
		/// 12.34.
		/// </summary>
		private void EvalResultData() 
		{
			rs = new ImpedanceCurveShot();

			// Zeitstempel
			rs.DateValue = DateTime.Now.ToUniversalTime().ToOADate();

			// The cast works because responseData holds only bytes taken from packet Data arrays.
			byte[] data = (byte[])responseData.ToArray(typeof(byte));

			int idx = 0;

			rs.CurveSelection = (ImpedanceCurveShot.BitEnumImpedanceCurveSelection)readInteger(data, ref idx, 2);
			rs.Status = (int)readInteger(data, ref idx, 1);

			rs.Application.Application = (int)readInteger(data, ref idx, 1);
			rs.Application.OutputMode1 = (int)readInteger(data, ref idx, 1);
			rs.Application.OutputMode2 = (int)readInteger(data, ref idx, 1);

			// Adjustment points
			rs.EmtpyAdjustment.SwitchPoint1 = readInteger(data, ref idx, 2) / 100f;
			rs.EmtpyAdjustment.AmplitudeThresholdLeft = readInteger(data, ref idx, 2) / 100f;
			rs.EmtpyAdjustment.SwitchPoint2 = readInteger(data, ref idx, 2) / 100f;
			rs.EmtpyAdjustment.AmplitudeThresholdRight = readInteger(data, ref idx, 2) / 100f;
			rs.Switch1Adjustment.SwitchPoint1 = readInteger(data, ref idx, 2) / 100f;
			rs.Switch1Adjustment.AmplitudeThresholdLeft = readInteger(data, ref idx, 2) / 100f;
			rs.Switch1Adjustment.SwitchPoint2 = readInteger(data, ref idx, 2) / 100f;
			rs.Switch1Adjustment.AmplitudeThresholdRight = readInteger(data, ref idx, 2) / 100f;
			rs.Switch2Adjustment.SwitchPoint1 = readInteger(data, ref idx, 2) / 100f;
			rs.Switch2Adjustment.AmplitudeThresholdLeft = readInteger(data, ref idx, 2) / 100f;
			rs.Switch2Adjustment.SwitchPoint2 = readInteger(data, ref idx, 2) / 100f;
			rs.Switch2Adjustment.AmplitudeThresholdRight = readInteger(data, ref idx, 2) / 100f;

			// Impedance point
			rs.ImpedancePoint.ValueX = readInteger(data, ref idx, 2) / 100f;
			rs.ImpedancePoint.ValueY = readInteger(data, ref idx, 2) / 100f;

			// Switching state
			rs.SwitchingState1.SwitchingState = (int)readInteger(data, ref idx, 1);
			rs.SwitchingState1.SwitchingStatus = (int)readInteger(data, ref idx, 1);
			rs.SwitchingState2.SwitchingState = (int)readInteger(data, ref idx, 1);
			rs.SwitchingState2.SwitchingStatus = (int)readInteger(data, ref idx, 1);

			// Covered state
			rs.CoveredState.CoveredState = (int)readInteger(data, ref idx, 1);

			int x = 0;
			// Fine resolution gives 201 points, with X from 0 to 100 in steps of 0.5. Otherwise
			// there are 101 points, with X from 0 to 100 in steps of 1.
			int len =(initDataImpedanceCurvePoint.XResolution == EnumImpedanceCurveXResolution.fine) ? 201 : 101;
			float resolution =(initDataImpedanceCurvePoint.XResolution == EnumImpedanceCurveXResolution.fine) ? 2 : 1;
			// Stops at the end of the data or at the point limit, so extra bytes are ignored and a
			// short upload gives fewer points.
			while ( idx < data.Length && rs.GetPointCount() < len)
			{
				rs.AddCurvePoint(x++ / resolution, readInteger(data, ref idx, 2) / 100f);
			}

			// The job's output: the variable gets the serialized shot and is marked as fully
			// loaded.
			devData.Variables["ImpedanceCurve"].ValueStr = rs.SerializeXml();
			devData.Variables["ImpedanceCurve"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
		}

		
		/// <summary>
		/// Reads a field of length bytes at idx and advances idx by length. For example, idx 3 and
		/// length 2 read bytes 3 and 4 and leave idx at 5. A 1-byte field comes from ByteToSByte.
		/// Longer fields are replaced by BytesToLongVVO3 with its last argument true. data[idx] is
		/// read in both cases.
		/// </summary>
		private long readInteger(byte[] data, ref int idx, int length)
		{
			long res = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.ByteToSByte(data[idx]);
			if (length > 1) res = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray.BytesToLongVVO3(data, idx, length, true);
			idx = idx + length;
			return res;
		}
	}


	/// <summary>
	/// Download struct that starts a curve upload: curve selection, X resolution, packet size,
	/// transfer id and timeout, as UWORD and UBYTE elements.
	/// </summary>
	internal class ImpedanceCurveRequest : Vvo3Struct 
	{
		public ImpedanceCurveRequest(ushort CurveSelection, byte XResolution, byte PacketSize, ushort GUI_Id, byte Timeout, DtmContext context) : base(context) 
		{
			StructIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ImpedanceCurveRequest, context.DeviceTypeId);
			RequestData = new CommPacket.VvoStructElement[5];
			RequestData[0] = new CommPacket.VvoStructElement("CurveSelection", "UWORD", CurveSelection);
			RequestData[1] = new CommPacket.VvoStructElement("XResolution", "UBYTE", XResolution);
			RequestData[2] = new CommPacket.VvoStructElement("PacketSize", "UBYTE", PacketSize);
			RequestData[3] = new CommPacket.VvoStructElement("GUI_Id", "UWORD", GUI_Id);
			RequestData[4] = new CommPacket.VvoStructElement("Timeout", "UBYTE", Timeout);
		}
	}


	/// <summary>
	/// Upload struct polled in waitCheckReady. ReadData copies the received id and status byte into
	/// the fields after GetDataStructG3 has filled RequestData.
	/// </summary>
	internal class ImpedanceCurveStatus : Vvo3Struct 
	{
		public ushort GUI_Id = 0;
		public byte Status = 0;
		
		public ImpedanceCurveStatus(DtmContext context) : base(context) 
		{
			StructIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ImpedanceCurveStatus, context.DeviceTypeId);
			RequestData = new CommPacket.VvoStructElement[2];
			RequestData[0] = new CommPacket.VvoStructElement("GUI_Id", "UWORD", GUI_Id);
			RequestData[1] = new CommPacket.VvoStructElement("Status", "UBYTE", Status);
		}

		public void ReadData() 
		{
			GUI_Id = RequestData[0].GetDataUInt16;
			Status = RequestData[1].GetDataByte;
		}
	}


	/// <summary>
	/// Upload struct holding the number of packets the device has ready.
	/// </summary>
	internal class ImpedanceCurvePacketCount : Vvo3Struct {
		public ushort Count = 0;

		public ImpedanceCurvePacketCount(DtmContext context) : base(context) 
		{
			StructIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ImpedanceCurvePacketCount, context.DeviceTypeId);
			RequestData = new CommPacket.VvoStructElement[1];
			RequestData[0] = new CommPacket.VvoStructElement("Count", "UWORD", Count);
		}

		public void ReadData() 
		{
			Count = RequestData[0].GetDataUInt16;
		}
	}


	/// <summary>
	/// Upload struct for one packet: its number and its payload. ReadData sets Data with an
	/// as-cast, so a payload that is not a byte array yields null.
	/// </summary>
	internal class ImpedanceCurvePacketRead : Vvo3Struct {
		public ushort PaketNumber = 0;
		public byte[] Data;

		public ImpedanceCurvePacketRead(DtmContext context) : base(context) 
		{
			StructIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ImpedanceCurvePacketRead, context.DeviceTypeId);
			RequestData = new CommPacket.VvoStructElement[2];
			RequestData[0] = new CommPacket.VvoStructElement("PaketNumber", "UWORD", PaketNumber);
			RequestData[1] = new CommPacket.VvoStructElement("Data", "BYTEARRAY", Data);
			Data = new byte[0];
		}

		public void ReadData() 
		{
			PaketNumber = RequestData[0].GetDataUInt16;
			Data = RequestData[1].Data as byte[];
		}
	}


	/// <summary>
	/// Download struct that closes the transfer with the given id. terminate sends it whether the
	/// upload completed or was cut short.
	/// </summary>
	internal class ImpedanceCurveTransmissionFinished : Vvo3Struct 
	{
		public ImpedanceCurveTransmissionFinished(ushort GUI_Id, DtmContext context) : base(context) 
		{
			StructIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ImpedanceCurveTransmissionFinished, context.DeviceTypeId);
			RequestData = new CommPacket.VvoStructElement[1];
			RequestData[0] = new CommPacket.VvoStructElement("GUI_Id", "UWORD", GUI_Id);
		}
	}
}
