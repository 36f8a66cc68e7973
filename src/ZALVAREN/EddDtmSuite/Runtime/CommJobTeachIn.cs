/*
 * Drives a teach-in on a connected device as a state machine: the base job calls doJob repeatedly,
 * and each call runs one state. It downloads the teach-in action code (when IsPoint24 holds, also
 * an adjustment value), then uploads the action parameter repeatedly until its first byte reads 0,
 * and then reads the teach-in status. Only the apply variant goes on to reload parameters, through
 * a full upload job in synchronized mode or through a change-counter loader otherwise. The comm
 * field holds the packet of the current step, which Release frees, and GetSpecificData reports the
 * status read or the last error.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class CommJobTeachIn : CommJob
	{
		/// <summary>
		/// The numeric values are cast to int and passed to progressData.GetProgressInfo as step
		/// ids, while notStarted registers only step 1 with AddStep.
		/// </summary>
		private enum States
		{
			notStarted = 0,
			waitingStep1 = 1,
			waitingStep2 = 2,
			loadTeachInState = 3,
			waitingLoadTeachInState = 4,
			reload = 5,
            waitingReloadChangeCounter = 6,
			waitingReload = 7,
			doneOK = 8,
			doneError = 9
		}

		States state;
		int commStatus;
		InstanceVariables devData;
		Parameters parList;
		Transactions transactionsList;
		DtmContext context;
		CommPacket comm;
		JobRequestData initData;
		/// <summary>
		/// Picks the parameter names and, in notStarted, whether a second adjustment parameter goes
		/// into the download packet.
		/// </summary>
		bool isPoint24 = false;
		string teachInType;
		string parNameTeachInAction;
		string parNameTeachInState;
		string parNameTeachInAdjustment;
		/// <summary>
		/// Holds the 16-bit value read in waitingLoadTeachInState and is returned as text by
		/// GetSpecificData when the last comm status is 0.
		/// </summary>
		int teachInState;
		/// <summary>
		/// Set only in the isPoint24 branch of the constructor and sent as parameter 2 of the
		/// download.
		/// </summary>
		int teachInAdjustSelection;
		CommJob reloadJob;
        /// <summary>
        /// Used only outside synchronized mode, to reread the change-counter list after an apply.
        /// </summary>
        SpecialCommFunctionChangeCounterP3 changeCounterLoader;

		public CommJobTeachIn(JobRequestData initData, NetCommWrapper commServer,
								InstanceVariables devData, Parameters parList,
								Transactions transactionsList, DtmContext context,
								TextProvider dictionary)
			: base(initData, commServer, dictionary)
		{
			jobType = JobTypes.teachIn;
			state = States.notStarted;

			this.initData = initData;
			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;
			this.context = context;

			DtmMethodArgument methodArgument = new DtmMethodArgument(devData, context, dictionary);
			P3PointFunctions pointFunction = new P3PointFunctions();

			// The same SpecificData is read again in notStarted, so the type chosen here and the
			// one sent agree unless SpecificData changes in between.
			teachInType = initData.SpecificData;

			//POINTs P31 und P24 haben andere Kommandos und andere Parameter für TeachIn
			if (pointFunction.IsPoint24(methodArgument))
			{
				//Das ist ein P24
				isPoint24 = true;
				parNameTeachInAction = "TeachInActionP24";
				parNameTeachInState = "TeachInStatusP24";
				parNameTeachInAdjustment = "TeachInAdjustmentP24";

				// Apply keeps the adjustment currently held in the device variables, TeachIn_5 and
				// TeachIn_6 send 0, and every other type sends 1; for example TeachIn_2 sends 1.
				if (teachInType == "TeachIn_Apply")
				{
					//Für P24 kann die Schaltschwelle gewählt werden
					teachInAdjustSelection = devData.GetVariable("TeachInAdjustmentP24_Adjustment").ValueInt;
				}
				else if (teachInType == "TeachIn_5" || teachInType == "TeachIn_6")
				{
					teachInAdjustSelection = 0;
				}
				else
				{
					//satt 0..most signaling
					teachInAdjustSelection = 1;
				}
			}
			else
			{
				//Das ist ein P31
				parNameTeachInAction = "TeachInAction";
				// parNameTeachInAdjustment stays null in this branch; it is only read when
				// isPoint24 is true.
				parNameTeachInState = "TeachInStatus";
			}	
		}


		protected override void doJob()
		{
			// A release request ends the job on whatever state is current, before the switch runs,
			// and marks it as failed with "Canceled".
			if (releaseRequest)
			{
				state = States.doneError;
				lastError = "Canceled";
				Success = false;
				jobDone = true;
				return;
			}

			switch (state)
			{				
				case States.notStarted:
				{
					// Unless the device is online (onlineChecked) nothing is sent and the job ends as
					// failed.
					if (context.ConnectionState == DtmContext.ConnectionStates.onlineChecked)
					{
						Success = true;
						progressData.StartPerc = 0;
						progressData.EndPerc = 100;

						teachInType = initData.SpecificData;

						int application = devData.GetVariable("ApplicationImpedanceMeasure_Application").ValueInt;
						// For example "TeachIn_3" gives action 3 and "TeachIn_Apply" gives 128.
						int teachIn = TeachInActionValue(teachInType, application);

						progressData.AddStep(1, 100, dictionary.Text("UserA_sId_170127_092301"));

						comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameterG3(1, parNameTeachInAction, transactionsList, 1, teachIn);

						if (isPoint24)
						{
							comm.AddParameterG3(2, parNameTeachInAdjustment, transactionsList, 1, teachInAdjustSelection);
							// The local variable gets the value just placed in the packet, so the
							// device variables show the adjustment that was requested.
							devData.GetVariable("TeachInAdjustmentP24_Adjustment").SetOnlineValue(teachInAdjustSelection);
						}

						// The packet is only polled from the next doJob call on; its result
						// decides the next state.
						state = States.waitingStep1;
					}
					else
					{
						lastError = dictionary.Text("27023"); //Kommunikationsfehler
						state = States.doneError;
					}
					break;
				}

				case States.waitingStep1:
				{
					progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

					if (comm.PollAsync())
					{
						// Status 0 means success, 1 means the device rejected a parameter and its
						// parameter status is appended as "E" plus the code, and any other value
						// is treated as a communication error; the next two waiting states use the
						// same rule.
						commStatus = comm.GetCommStatus();

						if (commStatus == 0)
						{
                            // After a successful download, the same action parameter is read back
                            // to watch it.
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameterG3(1, parNameTeachInAction, transactionsList, 1);
							state = States.waitingStep2;
						}
						else if (commStatus == 1)
						{
							lastError = dictionary.Text("UserB_sId_180706_152116") + ": E" + comm.GetParameterStatus(1).ToString();
							state = States.doneError;
						}
						else
						{
							lastError = dictionary.Text("27023"); //Kommunikationsfehler
							state = States.doneError;
						}
					}
					break;
				}	

				case States.waitingStep2:
				{
					progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

					if (comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();

						if (commStatus == 0)
						{
                            CommPacket.VvoStructElement[] element = comm.ReadDataStructG3(1);

							// A first byte of 0 moves on to reading the status; any other value
							// builds a fresh upload and stays in this state, so the action is
							// polled with no count or time limit in this code.
							if (element[0].GetDataByte == 0)
							{
								state = States.loadTeachInState;
							}
							else
							{
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameterG3(1, parNameTeachInAction, transactionsList, 1);
								state = States.waitingStep2;
							}

						}
						else if (commStatus == 1)
						{
							lastError = dictionary.Text("UserB_sId_180706_152116") + ": E" + comm.GetParameterStatus(1).ToString();
							state = States.doneError;
						}
						else
						{
							lastError = dictionary.Text("27023"); //Kommunikationsfehler
							state = States.doneError;
						}
					}
					break;
				}

				case States.loadTeachInState:
				{
					// No poll happens here; the new packet is first polled on the next call in
					// waitingLoadTeachInState.
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, parNameTeachInState, transactionsList, 1);
					state = States.waitingLoadTeachInState;
					break;
				}


				case States.waitingLoadTeachInState:
				{
					progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

					if (comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();

						if (commStatus == 0)
						{
                            CommPacket.VvoStructElement[] element = comm.ReadDataStructG3(1);
							teachInState = element[0].GetDataUInt16;

							// Every type except TeachIn_Apply finishes here without reloading
							// parameters.
							if (teachInType == "TeachIn_Apply")
							{
								state = States.reload;
							}
							else
							{
								state = States.doneOK;
							}
						}
						else if (commStatus == 1)
						{
							lastError = dictionary.Text("UserB_sId_180706_152116") + ": E" + comm.GetParameterStatus(1).ToString();
							state = States.doneError;
						}
						else
						{
							lastError = dictionary.Text("27023"); //Kommunikationsfehler
							state = States.doneError;
						}
					}
					break;
				}


				//Sollen alle Parameter neu gelesen werden?
				case States.reload:
				{
					// With parameterMode fixed at 2, change counters and parameter states are
					// reset before either reload path runs.
					int parameterMode = 2;
					if (parameterMode == 0)
					{
						state = States.doneOK;
					}
					else
					{
						if (parameterMode == 2)
						{
							DtmMethodArgument methodArgument = new DtmMethodArgument(devData, context, dictionary);
							DtmMethodsBase.ResetChangeCountersAndParameterStates(methodArgument);
						}

						if (context.SynchronizedModeActive)
						{							
							JobRequestData jobData = new JobRequestData();
							jobData.JobType = JobTypes.uploadGui;
							// The upload job is only created here; it is driven one step per call
							// by waitingReload.
							reloadJob = CommJobFactoryP3.Upload(jobData, commServer, devData, parList, transactionsList, context, dictionary, true);
							state = States.waitingReload;
						}
						else
						{
						    changeCounterLoader = new SpecialCommFunctionChangeCounterP3(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
                            state = States.waitingReloadChangeCounter;			
						}
					}
					break;
				}

                case States.waitingReloadChangeCounter:
                {
                    //Im synchnonen Modus mit dem DDMGR kann die ChangeCounterlist nicht im DD abgelegt werden.
                    //Dieser interne Job liest die ChangeCounterlist ist somit kann nach dem TeachIn trotzdem die 
                    //ChangeCounterlist mehrheitlich OK gelesen werden.
                    changeCounterLoader.DoJob();

                    // The job finishes as OK once the loader is done, whether or not the loader
                    // succeeded; only a successful load updates the state of unknown parameters
                    // from the change-counter list.
                    if (changeCounterLoader.CommFunctionState == JobStates.done)
                    {  
                        P3Functions funcP3 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        
                        if (changeCounterLoader.Success)
                        {
                            CommJobUploadP3.SetStateForUnknownParameter(devData, parList, changeCounterLoader.ChangeCounterList);
                        }

                        state = States.doneOK;
                    }
                    break;
                }

				case States.waitingReload:
				{
					reloadJob.DoJob();

					// The reload job reports percent, so it is scaled to a fraction; 45 becomes
					// 0.45.
					progress = progressData.GetProgressInfo((int)state, reloadJob.Progress.Percent/100.0, jobType);

					if (reloadJob.JobState == JobStates.done)
					{
						// The outcome of the whole teach-in follows the reload job, and its last
						// error is taken over on failure.
						Success = reloadJob.Success;

						if (!Success)
						{
							lastError = reloadJob.GetLastError();
							state = States.doneError;
						}
						else
						{
							state = States.doneOK;

							//Aktuelle Geräteparameter zurückspiegeln
							devData = reloadJob.GetVariables();
						}
					}

					break;
				}

				case States.doneOK:
				{
					// Both terminal states set progress to 100 and jobDone, so they are entered at
					// most once more after being chosen.
					progress = new ProgressInfo(jobType, "", 100, false);
					Success = true;
					jobDone = true;
					break;
				}

				case States.doneError:
				{
					progress = new ProgressInfo(jobType, "", 100, false);
					Success = false;
					jobDone = true;
					break;
				}
			}
		}


		/// <summary>
		/// Maps the teach-in type to its action code: TeachIn_1 to TeachIn_6 give 1 to 6,
		/// TeachIn_Apply gives 128, and any other string falls back to 1.
		/// </summary>
		int TeachInActionValue(string teachInType, int application)
		{
			int teachIn = 1;
		
			if (teachInType == "TeachIn_1")
			{
				teachIn = 1;
			}
			else if (teachInType == "TeachIn_2")
			{
				teachIn = 2;
			}
			else if (teachInType == "TeachIn_3")
			{
				teachIn = 3;
			}
			else if (teachInType == "TeachIn_4")
			{
				teachIn = 4;
			}
			else if (teachInType == "TeachIn_5")
			{
				teachIn = 5;
			}
			else if (teachInType == "TeachIn_6" )
			{
				teachIn = 6;
			}
			else if (teachInType == "TeachIn_Apply")
			{
				teachIn = 128;
			}

			return teachIn;
		}


		/// <summary>
		/// Only the packet currently held in comm is released.
		/// </summary>
		public override void Release()
		{
			if (comm != null)
			{
				comm.Release();
			}
		}


		/// <summary>
		/// commStatus is that of the last polled packet, so after a failure the error info carries
		/// that status and lastError.
		/// </summary>
		public override void GetSpecificData(ref CommServiceResult res)
		{
			
			if (commStatus == 0)
			{
				res.SpecificData = teachInState.ToString();
			}
			else
			{
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
			}
		}


	}


}
