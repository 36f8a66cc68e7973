/*
 * Runs a device lock or unlock as a step-by-step state machine. The constructor reads the mode and
 * an optional PIN from the job's XML, and each doJob call advances at most one state. A lock or
 * unlock sends a download packet for parameter 161 carrying the PIN. An upload packet then reads
 * the same parameter back and maps it to a lock state, which decides whether the action worked.
 * Finally the change counters are reloaded into the cached variables, and GetSpecificData reports
 * the action, the automatic flag, the resulting state and the success.
 */
using System;
using System.Collections;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class CommJobLockingPM2 : CommJob
	{
		/// <summary>
		/// Job steps in run order; lock and unlock enter at their own init state and meet at
		/// initCheckLockState, and both end states finish the job on the next doJob call.
		/// </summary>
		enum States {initLock, waitingLock, initUnlock, waitingUnlock, initCheckLockState, waitingCheckLockState, reload, waitingReload, done, doneError}

		private States state;
		private string jobMode = "";
		private CommPacket comm;		
		/// <summary>
		/// Status of the last polled device packet, zero meaning success; GetSpecificData branches
		/// on it, and the reload steps never change it.
		/// </summary>
		private int commStatus;
		/// <summary>
		/// Set only in waitingCheckLockState, from the state read back from the device.
		/// </summary>
		private bool actionSuccessful = false;
		private ArrayList changeCounters;
		private bool automatic = false;

		private InstanceVariables devData;
		private Parameters parList;
		private DeviceDescription.Transactions transactionsList;
		
		private string newPinPw;
		private DtmContext context;
		private DtmLibrary.SpecialCommFunctionChangeCounter changeCounterLoader;

		private DtmContext.DeviceLockStates silState;
		private DtmLibrary.SilFunctions.Actions action;

		/// <summary>
		/// silState starts from the context's current lock state, so that value is reported if no
		/// readback happens; LoadXml throws if SpecificData is not well-formed XML.
		/// </summary>
		public CommJobLockingPM2(JobRequestData initData, NetCommWrapper commServer, DtmContext context, InstanceVariables devData, Parameters parList, DeviceDescription.Transactions transactionsList, TextProvider dictionary):base(initData, commServer, dictionary)
		{
			jobType = JobTypes.lockingPM2;
			state = States.initLock;

			this.context = context;
			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;

			XmlDocument specData = new XmlDocument();
			specData.LoadXml(initData.SpecificData);
			silState = context.OnlineInfo.LockState;

			jobMode = specData.DocumentElement.GetAttribute("mode");

			// A mode matching neither case leaves state at initLock, action at its default value
			// and newPinPw null.
			switch(jobMode)
			{
				case "authorizationLock":		if(specData.DocumentElement.HasAttribute("newPinPw")) newPinPw = specData.DocumentElement.GetAttribute("newPinPw");
												action = DtmLibrary.SilFunctions.Actions.lockNotSil;
												state = States.initLock;
												break;
				case "authorizationUnlock":
				// Both unlock modes run the same steps; only the automatic flag, echoed in
				// GetSpecificData, differs.
				case "authorizationAutomaticUnlock":
                    if (specData.DocumentElement.HasAttribute("newPinPw")) newPinPw = specData.DocumentElement.GetAttribute("newPinPw");
                    action = DtmLibrary.SilFunctions.Actions.unlock;
                    automatic = (jobMode == "authorizationAutomaticUnlock");
                    state = States.initUnlock;
													break;
			}
		}

		protected override void doJob()
		{
			// A release request overrides any state and ends the job unsuccessful with lastError
			// set.
			if(releaseRequest)
			{
				state = States.done;
				lastError = "Canceled";
				Success = false;
				jobDone = true;
			}
			else
			{
				switch(state)
				{
					case States.initLock:				progressData.AddStep((int)state, 50, dictionary.Text("jonas_sId_236") + "...");
														comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
														// Progress is taken once when the packet is built
														// and is not refreshed while polling.
														progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
														// IndexBytes gets 1 here and 0 in initUnlock;
														// SetData fills the same slot 1 that AddParameter
														// declared.
														comm.AddParameter(1, 161, false, IndexBytes("1"));
														comm.SetData(1, newPinPw);
														state = States.waitingLock;
														break;

					// PollAsync returning false keeps this state, so the next doJob polls again;
					// any nonzero status ends the job in doneError.
					case States.waitingLock:			if(comm.PollAsync())
														{
															commStatus = comm.GetCommStatus();
															if(commStatus == 0)		state = States.initCheckLockState;
															else					{ lastError = dictionary.Text("104"); state = States.doneError; }
														}
														break;


					case States.initUnlock:				progressData.AddStep((int)state, 50, dictionary.Text("jonas_sId_4") + "...");
														comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
														progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
														comm.AddParameter(1, 161, false, IndexBytes("0"));
														comm.SetData(1, newPinPw);
														state = States.waitingUnlock;
														break;

					case States.waitingUnlock:			if(comm.PollAsync())
														{
															commStatus = comm.GetCommStatus();
															if(commStatus == 0)		state = States.initCheckLockState;
															else					{ lastError = dictionary.Text("104"); state = States.doneError; }
														}
														break;

					// Reads the lock parameter back; no progress step is added for this read.
					case States.initCheckLockState:		comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
														comm.AddParameter(1, 161, false, IndexBytes("0"));
														state = States.waitingCheckLockState;
														break;

					case States.waitingCheckLockState:	if(comm.PollAsync())
														{
															commStatus = comm.GetCommStatus();
															if(commStatus == 0)
															{
																// This local named comm holds a
																// Plicsmobile2Functions helper and hides the field,
																// so the packet is reached as this.comm.
																DtmLibrary.Plicsmobile2Functions comm = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.Plicsmobile2Functions();
																silState = comm.MappingDeviceLockStatesToP3(this.comm.GetDataInt(1), 0);

                                                                actionSuccessful = false;
                                                                // Success is judged by the state read back, not by
                                                                // the write status: a lock must yield lockedNotSIL
                                                                // and an unlock parameterizationNotSIL. Any other
                                                                // state leaves actionSuccessful false, but the job
                                                                // still goes on to reload and can end in done.
                                                                if (action == DtmLibrary.SilFunctions.Actions.lockNotSil && silState == DtmContext.DeviceLockStates.lockedNotSIL) actionSuccessful = true;
                                                                if (action == DtmLibrary.SilFunctions.Actions.unlock && silState == DtmContext.DeviceLockStates.parameterizationNotSIL) actionSuccessful = true;
																state = States.reload;
															}
															else
															{
																lastError = dictionary.Text("104");
																state = States.doneError;
															}
														}
														break;

					// The loader is created once here and is then driven from waitingReload.
					case States.reload:					changeCounterLoader = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SpecialCommFunctionChangeCounterMet(commServer, context, DtmLibrary.SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
														state = States.waitingReload;
														break;

					// Each doJob call gives the loader one DoJob call, and this state repeats
					// until the loader reports done.
					case States.waitingReload:			changeCounterLoader.DoJob();
														if(changeCounterLoader.CommFunctionState == JobStates.done)
														{
															if(changeCounterLoader.Success)
															{
																changeCounters = changeCounterLoader.ChangeCounterList;
																for(int i = 0; i < changeCounters.Count; i++)
																{
																	DtmLibrary.ChangeCounter counter = (DtmLibrary.ChangeCounter)changeCounters[i];
																	// Copies each device counter into the cached
																	// variables and marks them allDataLoaded, so
																	// the cache matches the device after the lock
																	// change.
																	devData.GetVariable(counter.Name).ValueLong = counter.CounterDevice;
																	devData.GetVariable(counter.Name).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
																}

																state = States.done;
															}
															else
															{
																// Joins the loader's status after an E with its
																// message, for example status 5 gives E5, a newline,
																// then the message.
																lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
																state = States.doneError;
															}
														}
														break;

					
					// Both end states repeat on later calls, setting progress to 100 each time.
					case States.doneError:				progress = new ProgressInfo(jobType, "", 100, false);
														Success = false;
														jobDone = true;
														break;

					case States.done:					progress = new ProgressInfo(jobType, "", 100, false);
														Success = true;
														jobDone = true;
														break;
				}
			}
		}

		

		/// <summary>
		/// Only the packet held in comm is released; the change counter loader is not touched here.
		/// </summary>
		public override void Release()
		{
			if(comm != null)
			{
				comm.Release();
			}
		}

		public override void GetSpecificData(ref CommServiceResult res)
		{
			CsrLocking specData = new CsrLocking();
            specData.Action = action;
            specData.Automatic = automatic;

			// commStatus is zero when a job is canceled before any poll and after a reload
			// failure, so both of those cases take this branch.
			if(commStatus == 0)
			{
				specData.Success = actionSuccessful;
				specData.State = silState;
				res.SpecificData = specData;
				res.Success = 1;
			}
			else
			{
				specData.Success = false;
				res.SpecificData = specData;
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
				res.Success = 0;
			}
		}

		/// <summary>
		/// Returns the instance the constructor received, with the counters written during the
		/// reload.
		/// </summary>
		public override InstanceVariables GetVariables()
		{
			return devData;
		}

	}
}
