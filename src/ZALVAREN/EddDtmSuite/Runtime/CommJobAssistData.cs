/*
 * Moves setup or proof assist data between the device and the DTM in numbered packets, driven by a
 * state machine in doJob. The constructor picks the action from the job's specific data. Each
 * state calls a helper that first builds a CommPacket and sets StateInitialized, then polls that
 * packet on later passes. A helper sets loop to let doJob run the next step at once, and leaves it
 * false to wait for a pending exchange. Uploads go through request, wait, packet count, read and
 * finish, then turn the collected bytes into a hex string for GetSpecificData; downloads split the
 * device type handler's bytes into packets and write them after request and wait.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class CommJobAssistData: CommJob
	{
		/// <summary>
		/// Chosen in the constructor; an unknown specific-data string leaves the enum default,
		/// loadSetupAssistData.
		/// </summary>
		ActionSelection actionSel;
		/// <summary>
		/// Current step of the state machine; doneOK and doneError are final and set jobDone.
		/// </summary>
		States state = States.notStarted;
		/// <summary>
		/// Status of the last finished exchange; GetSpecificData reports success only while it is
		/// zero.
		/// </summary>
		int commStatus;
		/// <summary>
		/// False means the current state's helper must build a new packet on its next call; true
		/// means it polls the packet in comm.
		/// </summary>
		bool StateInitialized = false;
		InstanceVariables devData;
		Parameters parList;
		DtmContext context;
		/// <summary>
		/// The one packet in flight; each helper replaces it when StateInitialized is false, and
		/// Release frees it.
		/// </summary>
		CommPacket comm;
		/// <summary>
		/// Fixed id sent in the request, packet pointer and transmission finished structures.
		/// </summary>
		ushort gui_Id;
		/// <summary>
		/// Payload bytes per packet, set once in the notStarted state from the link limits.
		/// </summary>
		ushort packetSize;
		/// <summary>
		/// Counts packet-number mismatches over the whole upload, since it is never reset; a fourth
		/// mismatch ends the job with an error.
		/// </summary>
		int retryCount;
		/// <summary>
		/// For uploads this is read from the device; for downloads it is computed when the data is
		/// split into packets.
		/// </summary>
		UInt32 packetCount;
		/// <summary>
		/// Zero-based index of the packet being read or written.
		/// </summary>
		UInt32 packetNo;
		int startAdr;
		int dataLength;
		/// <summary>
		/// Set by the helpers when doJob should run the next state in the same call instead of
		/// returning.
		/// </summary>
		bool loop = false;
		/// <summary>
		/// Holds boxed single bytes when uploading and one byte[] per packet when downloading.
		/// </summary>
		System.Collections.ArrayList assistData;
		/// <summary>
		/// Stays null if nothing was received.
		/// </summary>
		string assistDataStr;
		/// <summary>
		/// Renewed after each good packet; read and write errors are retried only until it runs
		/// out.
		/// </summary>
		TimeoutCheck timeout;

		public CommJobAssistData(JobRequestData initData, NetCommWrapper commServer,
			InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary) : 
			base(initData, commServer, dictionary)
		{
			jobType = initData.JobType;
			state = States.notStarted;
			this.devData = devData;
			this.parList = parList;
			this.context = context;

			gui_Id = 111;
			packetCount = 0;
			packetNo = 0;

			assistData = new System.Collections.ArrayList();
			// The request built in loadDataRequest always asks from address zero.
			timeout = new TimeoutCheck(60);
			startAdr = 0;

			// No default case, so an unknown string falls back to loading setup assist data.
			switch (initData.SpecificData)
			{
				case "downloadSetupAssist":
					actionSel = ActionSelection.storeSetupAssistData;
					break;
				case "uploadSetupAssist":
					actionSel = ActionSelection.loadSetupAssistData;
					break;
				case "downloadProofAssist":
					actionSel = ActionSelection.storeProofAssistData;
					break;
				case "uploadProofAssist":
					actionSel = ActionSelection.loadProofAssistData;
					break;
			}
		}

		private enum ActionSelection
		{
			loadSetupAssistData = 0,
			storeSetupAssistData,
			loadProofAssistData,
			storeProofAssistData
		}

		private enum States
		{
			notStarted = 0,
			dataRequest,
			waitDataRequest,
			packetCount,
			setPacketPointer,
			readData,
			writeData,
			transmissionFinished,
			doneOK, doneError
		}

		protected override void doJob()
		{
			// A release request ends the job with an error before any further exchange.
			if (releaseRequest)
			{
				state = States.doneError;
				lastError = "Canceled";
				Success = false;
				jobDone = true;
				return;
			}
			// Repeats while a step sets loop, so several states can run in one call until a packet
			// has to be waited on.
			do
			{
				loop = false;
				switch (state)
				{

					/*******
					 *  at first check which data have to be uploaded
					 */
					case States.notStarted:
						progressData.StartPerc = 0;
						progressData.EndPerc = 100;

						// Keeps room for 14 bytes of response overhead, e.g. a 100-byte response
						// limit gives 86 payload bytes, and 200 gives 186, capped to 124.
						packetSize = (ushort)(commServer.MaxDataLenResp - 14);
						if (packetSize > 124)
							packetSize = 124;

						if (actionSel == ActionSelection.storeSetupAssistData || actionSel == ActionSelection.storeProofAssistData)
						{
							// not more than max size in request
							ushort maxLength = (ushort)(commServer.MaxDataLenReq - 2 - 4 - 2);
							if (packetSize > maxLength)
								packetSize = maxLength;
						}
						// Add steps
						switch (actionSel)
						{
							case ActionSelection.loadSetupAssistData:
							case ActionSelection.loadProofAssistData:
								progressData.AddStep((int)States.dataRequest, 10, dictionary.Text(id: "5400")); 
								progressData.AddStep((int)States.waitDataRequest, 10, dictionary.Text(id: "5400"));
								progressData.AddStep((int)States.packetCount, 10, dictionary.Text(id: "5400"));
								progressData.AddStep((int)States.readData, 60, dictionary.Text(id: "5400"));
								progressData.AddStep((int)States.transmissionFinished, 10, dictionary.Text(id: "5400")); 
								state = States.dataRequest;
								break;
							case ActionSelection.storeSetupAssistData:
							case ActionSelection.storeProofAssistData:
								progressData.AddStep((int)States.dataRequest, 10, dictionary.Text(id: "userA_sId_153"));
								progressData.AddStep((int)States.waitDataRequest, 10, dictionary.Text(id: "userA_sId_153")); 
								progressData.AddStep((int)States.packetCount, 10, dictionary.Text(id: "userA_sId_153"));
								progressData.AddStep((int)States.writeData, 60, dictionary.Text(id: "userA_sId_153"));
								progressData.AddStep((int)States.transmissionFinished, 10, dictionary.Text(id: "userA_sId_153")); 
								// Overwritten with doneOK below when the handler returns no bytes.
								state = States.dataRequest;

								// read work in progress data from device type handler
								DtmMethodArgument parX = new DtmMethodArgument(variables: devData, context: context, dictionary: dictionary, 0, parList);
								PulsP4Functions actionsP4 = new PulsP4Functions();
								byte[] sendData = new byte[0];
								if (actionSel == ActionSelection.storeSetupAssistData)
									sendData = actionsP4.SetupAssistWriteWorkInProgressData(arg: parX);
								else
									sendData = actionsP4.ProofAssistWriteWorkInProgressData(arg: parX);
								// Nothing to send, so the job ends successfully without touching
								// the device.
								if (sendData.Length == 0)
								{
									state = States.doneOK;
								}
								else
								{
									dataLength = sendData.Length;

									// data packetize
									int i = 0;
									// One packet more than the whole quotient: 250 bytes with
									// packetSize 124 give 2 + 1 = 3 packets, the last holding 2
									// bytes and 122 zeros; 248 bytes also give 3, the last all
									// zeros.
									packetCount = ((uint)sendData.Length) / packetSize + 1;
									assistData = new System.Collections.ArrayList();
									for (UInt32 n = 0; n < packetCount; n++)
									{
										byte[] packageArray = new byte[packetSize];
										for (UInt32 j = 0; j < packetSize; j++)
										{
											if (i < sendData.Length)
												packageArray[j] = sendData[i++];
											else
												packageArray[j] = 0;
										}
										assistData.Add(packageArray);
									}
								}
								break;
						}
						// Makes the first state's helper build its packet, and loop runs it at
						// once.
						StateInitialized = false;
						loop = true;
						break;

					/*********
					 * send the data request
					 */
					case States.dataRequest:
						// Returns true only after the device accepted the request, so this state
						// stays here across calls while the packet is pending.
						if (loadDataRequest() == true)
						{
							progress = progressData.GetProgressInfo((int)state, 0.7, jobType);
							state = States.waitDataRequest;
							StateInitialized = false;

						}
						break;

					/***********
					 *  Wait on data available
					 */
					case States.waitDataRequest:
						if (waitDataRequest() == true)
						{
							progress = progressData.GetProgressInfo((int)state, 0.7, jobType);
							if (actionSel == ActionSelection.loadSetupAssistData || actionSel == ActionSelection.loadProofAssistData)
								state = States.packetCount;
							else
							{
								// Writes skip the packet count read; a fresh timeout starts for
								// the first written packet.
								timeout = new TimeoutCheck(60);
								state = States.writeData;
							}
							StateInitialized = false;
						}
						break;

					/*******
					 * if not yet, read the packet count
					 */
					case States.packetCount:
						if (readPacketCount() == true)
						{
							progress = progressData.GetProgressInfo((int)state, 0.7, jobType);
							state = States.readData;
							// A fresh timeout starts for reading, as the first read retries on
							// errors until it expires.
							timeout = new TimeoutCheck(60);
							StateInitialized = false;
						}
						break;

					// Entered only after a read packet-number mismatch or a write error; it sends
					// the current packetNo and then resumes the transfer at that packet.
					case States.setPacketPointer:
						if (setPacketPointer() == true)
						{
							if (actionSel == ActionSelection.loadSetupAssistData || actionSel == ActionSelection.loadProofAssistData)
							{
								timeout = new TimeoutCheck(60);
								state = States.readData;
							}
							else
								state = States.writeData;
							StateInitialized = false;
						}
						break;

					/************
					 *  read the data array
					 */
					case States.readData:
						// readData itself sets the next state, so this branch only clears the
						// initialization flag.
						if (readData() == true)
						{
							StateInitialized = false;
						}
						break;

					/**************
					 * write the data array
					 */
					case States.writeData:
						if (writeData() == true)
						{
							progress = progressData.GetProgressInfo((int)state, 0.7, jobType);
							StateInitialized = false;
						}
						break;

					/***********
					 * Transmission finished
					 */
					case States.transmissionFinished:
						if (transmissionFinished() == true)
						{
							progress = progressData.GetProgressInfo((int)state, 0.7, jobType);
							// Uploads convert the collected bytes; downloads mark the stored
							// variable as loaded so DownloadRequired reports false afterwards.
							if (actionSel == ActionSelection.loadSetupAssistData || actionSel == ActionSelection.loadProofAssistData)
							{
								// after loading one data eval the data
								if (evalData() == true)
								{
									state = States.doneOK;
								}
								else
								{
									commStatus = 128;
									state = States.doneError;
								}
							}
							else
							{
								if (actionSel == ActionSelection.storeSetupAssistData)
								{
									devData.GetVariable("SetupAssist_Data").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
									devData.GetVariable("SetupAssist_Data").Modified = 0;
								}
								else
								{
									devData.GetVariable("ProofAssist_Data").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
									devData.GetVariable("ProofAssist_Data").Modified = 0;
								}
								state = States.doneOK;
							}
							StateInitialized = false;
						}
						break;
					// Final states repeat the same result on each later call, as nothing moves out
					// of them.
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
			} while (loop);
		}

		/// <summary>
		/// Download actions always report true; upload actions depend on the device flag saying its
		/// partition holds data.
		/// </summary>
		public override bool UploadRequired(ChangeCounterArrayList changeCounters)
		{
			bool flag = true;
			if (actionSel == ActionSelection.loadSetupAssistData)
				flag = devData.GetVariable("PersistentStorageCommissioningPartitionStorageStatus_ContainsData").ValueBool;
			else if (actionSel == ActionSelection.loadProofAssistData)
				flag = devData.GetVariable("PersistentStorageProoftestPartitionStorageStatus_ContainsData").ValueBool;
			return flag;
		}

		/// <summary>
		/// Looks only at SetupAssist_Data, whatever the action is, and is false when that variable
		/// does not exist.
		/// </summary>
		public bool DownloadRequired(ChangeCounterArrayList changeCounters)
		{
			// is there something to download in the work in progress area
			bool flag = false;

			if (devData.Exists("SetupAssist_Data"))
			{
				if (!(devData.GetVariable("SetupAssist_Data").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
				{
					// there are no valid data in writeData (write in progress area)
					flag = true;
				}
			}

			return flag;
		}
		/// <summary>
		/// Copies the boxed bytes into a byte array; with no bytes the hex string keeps its
		/// previous value, and the method returns true in every case.
		/// </summary>
		private bool evalData()
		{
			Byte[] resultData = new byte[assistData.Count];
			assistData.CopyTo(resultData);

			if (assistData.Count > 0)
			{
				// create the hex string
				assistDataStr = ByteArray.BytesToHex(resultData);
			}
			return true;
		}

		/// <summary>
		/// Builds the data request on the first call and reports true once the device answers with
		/// status zero; a non-zero status ends the job via setErrorStat.
		/// </summary>
		private bool loadDataRequest()
		{
			if (!StateInitialized)
			{
				byte timeSpanInSeconds = 60;
				comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
				CommPacket.VvoStructElement[] parameter;
				// Both branches send the same six fields and differ only in the action code and
				// the length field.
				if (actionSel == ActionSelection.loadSetupAssistData || actionSel == ActionSelection.loadProofAssistData)
				{
					// Reading Data
					comm.AddParameterG3(key: 1, indexNr: P3Functions.Vvo3IndexNo(structure: P3Functions.Vvo3Struct.VVO_STRUCT_AssistData_DataRequest, deviceTypeId: context.DeviceTypeId));
					parameter = new CommPacket.VvoStructElement[6];
					if (actionSel == ActionSelection.loadSetupAssistData)
						parameter[0] = new CommPacket.VvoStructElement(name: "Action", typ: "UBYTE", data: 4);
					else
						parameter[0] = new CommPacket.VvoStructElement(name: "Action", typ: "UBYTE", data: 6);
					parameter[1] = new CommPacket.VvoStructElement(name: "PacketSize", typ: "UBYTE", data: packetSize);
					parameter[2] = new CommPacket.VvoStructElement(name: "Gui_Id", typ: "UWORD", data: gui_Id);
					parameter[3] = new CommPacket.VvoStructElement(name: "Timeout", typ: "UBYTE", data: timeSpanInSeconds);
					parameter[4] = new CommPacket.VvoStructElement(name: "StartAddress", typ: "ULONG", data: startAdr);
					// Reads send a length of zero; dataLength is set from the handler's bytes only
					// for writes.
					dataLength = 0;
					parameter[5] = new CommPacket.VvoStructElement(name: "Length", typ: "ULONG", data: dataLength);
				}
				else
				{
					// Writing data
					comm.AddParameterG3(key: 1, indexNr: P3Functions.Vvo3IndexNo(structure: P3Functions.Vvo3Struct.VVO_STRUCT_AssistData_DataRequest, deviceTypeId: context.DeviceTypeId));
					parameter = new CommPacket.VvoStructElement[6];
					if (actionSel == ActionSelection.storeSetupAssistData)
						parameter[0] =  new CommPacket.VvoStructElement(name: "Action", typ: "UBYTE", data: 3);
					else
						parameter[0] = new CommPacket.VvoStructElement(name: "Action", typ: "UBYTE", data: 5);
					parameter[1] = new CommPacket.VvoStructElement(name: "PacketSize", typ: "UBYTE", data: packetSize);
					parameter[2] = new CommPacket.VvoStructElement(name: "Gui_Id", typ: "UWORD", data: gui_Id);
					parameter[3] = new CommPacket.VvoStructElement(name: "Timeout", typ: "UBYTE", data: timeSpanInSeconds);
					parameter[4] = new CommPacket.VvoStructElement(name: "StartAddress", typ: "ULONG", data: startAdr);
					parameter[5] = new CommPacket.VvoStructElement(name: "Length", typ: "ULONG", data: dataLength);
				}
				// The packet is only prepared here; sending happens when PollAsync is called on
				// the next pass.
				comm.SetDataStructG3(idx: 1, data: ref parameter);
				StateInitialized = true;
				loop = true;
				return false;
			}

			if (comm.PollAsync())
			{
				commStatus = comm.GetCommStatus();
				if (commStatus == 0)
				{
					loop = true;
					return true;
				}
				else
				{
					setErrorStat();
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Polls the device's response structure until its status byte allows the transfer to go
		/// on.
		/// </summary>
		private bool waitDataRequest()
		{
			if (!StateInitialized)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				comm.AddParameterG3(key: 1, indexNr: P3Functions.Vvo3IndexNo(structure: P3Functions.Vvo3Struct.VVO_STRUCT_AssistData_DataResponse, deviceTypeId: context.DeviceTypeId));
				StateInitialized = true;
				loop = true;
				return false;
			}

			if (comm.PollAsync())
			{
				commStatus = comm.GetCommStatus();
				if (commStatus == 0)
				{
					CommPacket.VvoStructElement[] parameter = new CommPacket.VvoStructElement[2]
						{
							new CommPacket.VvoStructElement(name: "GUI_Id", typ:  "UWORD"),
							new CommPacket.VvoStructElement(name: "Status", typ: "UBYTE")
						};
					comm.GetDataStructG3(idx: 1, data: ref parameter, crPossible: false);
					// Status 0 rebuilds the query on the next doJob call without looping, so the
					// device is asked again; 3 is an error; 1, 2 and any other value let the
					// transfer go on.
					switch (parameter[1].GetDataByte)
					{
						case 0:
							StateInitialized = false;
							return false;
						case 1:
						case 2:
							break;
						case 3:
							setErrorStat();
							return false;
					}
					loop = true;
					return true;
				}
				else
				{
					setErrorStat();
						return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Uploads only: reads how many packets the device will deliver and restarts the packet
		/// index at zero.
		/// </summary>
		private bool readPacketCount()
		{
			if (!StateInitialized)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				comm.AddParameterG3(key: 1, indexNr: P3Functions.Vvo3IndexNo(structure: P3Functions.Vvo3Struct.VVO_STRUCT_AssistData_PacketCount, deviceTypeId: context.DeviceTypeId));
				StateInitialized = true;
				loop = true;
				return false;
			}

			if (comm.PollAsync())
			{
				commStatus = comm.GetCommStatus();
				if (commStatus == 0)
				{
					CommPacket.VvoStructElement[] parameter = new CommPacket.VvoStructElement[1]
						{
							new CommPacket.VvoStructElement(name: "PacketCount", typ: "UWORD")
						};
					comm.GetDataStructG3(idx: 1, data: ref parameter, crPossible: false);
					packetCount = parameter[0].GetDataUInt16;
					packetNo = 0;
					loop = true;
					return true;
				}
				else
				{
					setErrorStat();
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads one packet per exchange and appends its bytes only when the device's packet number
		/// matches packetNo.
		/// </summary>
		private bool readData()
		{
			if (!StateInitialized)
			{
				// A device reporting zero packets goes straight to transmissionFinished, leaving
				// the hex string null.
				if (packetCount != 0)
				{
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					comm.AddParameterG3(key: 1, indexNr: P3Functions.Vvo3IndexNo(structure: P3Functions.Vvo3Struct.VVO_STRUCT_AssistData_ReadData, deviceTypeId: context.DeviceTypeId));
					StateInitialized = true;
					loop = true;
				}
				else
				{
					// No data
					state = States.transmissionFinished;
					loop = true;
					return true;
				}
				return false;
			}

			if (comm.PollAsync())
			{
				// Fraction of the readData step, e.g. packet 2 of 5 gives 2 / 6 ≈ 0.33.
				progress = progressData.GetProgressInfo((int)state, (double)packetNo / (packetCount + 1), jobType);
				commStatus = comm.GetCommStatus();
				if (commStatus == 0)
				{
					CommPacket.VvoStructElement[] parameter = new CommPacket.VvoStructElement[2]
						{
							new CommPacket.VvoStructElement(name: "PacketNumber", typ: "UWORD"),
							new CommPacket.VvoStructElement(name: "Data", typ: "BYTEARRAY")
						};
					comm.GetDataStructG3(idx: 1, data: ref parameter, crPossible: false);
					uint rxPack = parameter[0].GetDataUInt16;
					Byte[] rxData = parameter[1].Data as Byte[];
					if (rxPack == packetNo)
					{
						for (int i = 0; i < rxData.Length; i++)
						{
							assistData.Add(rxData[i]);
						}

						// With packetCount 3 this finishes after packet 2, the third packet.
						if ((packetNo + 1) >= packetCount)
						{
							state = States.transmissionFinished;
							loop = true;
							return true;
						}
						else
						{
							packetNo++;
							state = States.readData;
							StateInitialized = false;
						}
					}
					else
					{
						// On a wrong packet number the pointer is set back to packetNo before
						// reading again.
						retryCount++;
						if (retryCount > 3)
						{
							setErrorStat();
							return false;
						}
						state = States.setPacketPointer;
						StateInitialized = false;
					}
					timeout = new TimeoutCheck(60);
					loop = true;
					return false;
				}
				else
				{
					// err
					if (waitForSensor(comm, 1) && !timeout.TimeOver)
					{
						StateInitialized = false;
						return false;
					}
					setErrorStat();
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Sends assistData[packetNo] padded to packetSize and advances on status zero; the
		/// download uses the ReadData structure index.
		/// </summary>
		private bool writeData()
		{
			if (!StateInitialized)
			{
				if (packetCount != 0)
				{
					comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
					comm.AddParameterG3(key: 1, indexNr: P3Functions.Vvo3IndexNo(structure: P3Functions.Vvo3Struct.VVO_STRUCT_AssistData_ReadData, deviceTypeId: context.DeviceTypeId));
					CommPacket.VvoStructElement[] parameter = new CommPacket.VvoStructElement[2];
					parameter[0] = new CommPacket.VvoStructElement(name: "PacketNumber", typ: "UWORD", data: packetNo);
					parameter[1] = new CommPacket.VvoStructElement(name: "Data", typ: "BYTEARRAY", data: assistData[(int)packetNo], len: packetSize);
					comm.SetDataStructG3(idx: 1, data: ref parameter);
					StateInitialized = true;
					loop = true;
				}
				else
				{
					// No data
					state = States.transmissionFinished;
					loop = true;
					return true;
				}
				return false;
			}

			if (comm.PollAsync())
			{
				commStatus = comm.GetCommStatus();
				if (commStatus == 0)
				{
					if ((packetNo + 1) >= packetCount)
					{
						state = States.transmissionFinished;
						loop = true;
						return true;
					}
					else
					{
						packetNo++;
						state = States.writeData;
						StateInitialized = false;
						timeout = new TimeoutCheck(60);
					}
					loop = true;
					return false;
				}
				else
				{
					// err
					if (!timeout.TimeOver)
					{
						StateInitialized = false;
						state = States.setPacketPointer;
					}
					else
						setErrorStat();
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Tells the device which packet comes next, with packetNo cut to 16 bits; on success the
		/// caller picks readData or writeData.
		/// </summary>
		private bool setPacketPointer()
		{
			if (!StateInitialized)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
				comm.AddParameterG3(key: 1, indexNr: P3Functions.Vvo3IndexNo(structure: P3Functions.Vvo3Struct.VVO_STRUCT_AssistData_PacketPointer, deviceTypeId: context.DeviceTypeId));
				CommPacket.VvoStructElement[] parameter = new CommPacket.VvoStructElement[2];
				parameter[0] = new CommPacket.VvoStructElement(name: "Gui_Id", typ: "UWORD", data: gui_Id);
				parameter[1] = new CommPacket.VvoStructElement(name: "packetNo", typ: "UWORD", data: (ushort)packetNo);
				comm.SetDataStructG3(idx: 1, data: ref parameter);
				StateInitialized = true;
				loop = true;
				return false;
			}

			if (comm.PollAsync())
			{
				commStatus = comm.GetCommStatus();
				if (commStatus == 0)
				{
					StateInitialized = false;
					loop = true;
					return true;
				}
				else
				{
					setErrorStat();
					return false;
				}
			}
			return false;

		}

		/// <summary>
		/// Ends the transfer on the device; a non-zero status goes to doneError, though the method
		/// still returns false.
		/// </summary>
		private bool transmissionFinished()
		{
			if (!StateInitialized)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
				comm.AddParameterG3(key: 1, indexNr: P3Functions.Vvo3IndexNo(structure: P3Functions.Vvo3Struct.VVO_STRUCT_AssistData_TransmissionFinished, deviceTypeId: context.DeviceTypeId));
				CommPacket.VvoStructElement[] parameter = new CommPacket.VvoStructElement[1];
				parameter[0] = new CommPacket.VvoStructElement(name: "Gui_Id", typ: "UWORD", data: gui_Id);
				comm.SetDataStructG3(idx: 1, data: ref parameter);
				StateInitialized = true;
				loop = true;
				return false;
			}

			if (comm.PollAsync())
			{
				commStatus = comm.GetCommStatus();
				if (commStatus == 0)
				{
					loop = true;
					return true;
				}
				setErrorStat();
			}
			return false;
		}

		/// <summary>
		/// Set Error Status and Info dependend of ActionSelection
		/// </summary>
		private void setErrorStat()
		{
			// Only lastError changes here; commStatus keeps the failing exchange's status for
			// GetSpecificData.
			state = States.doneError;
			if (actionSel == ActionSelection.loadSetupAssistData)
				lastError = dictionary.Text("userB_sId_220105_140432");
			else if (actionSel == ActionSelection.loadProofAssistData)
				lastError = dictionary.Text("userB_sId_220105_140453");
			else if (actionSel == ActionSelection.storeSetupAssistData)
				lastError = dictionary.Text("userB_sId_220105_140511");
			else if (actionSel == ActionSelection.storeProofAssistData)
				lastError = dictionary.Text("userB_sId_220105_140527");
		}

		/// <summary>
		/// Frees only the packet in flight; earlier packets were replaced without a call here.
		/// </summary>
		public override void Release()
		{
			if (comm != null)
			{
				comm.Release();
			} 
		}

		/// <summary>
		/// Success needs a zero last comm status and a job that did not end in the error state;
		/// an error reports the status of the last exchange.
		/// </summary>
		public override void GetSpecificData(ref CommServiceResult res)
		{
			if (commStatus == 0 && state != States.doneError)
			{
				res.SpecificData = assistDataStr;
				res.Success = 1;
			}
			else
			{
				res.SpecificData = "";
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
				res.Success = 0;
			}
		}
	}
}
