/*
 * Runs a device download as a state machine that moves at most one step each time doJob is called.
 * It first reads the change counters, then sends all changed standard parameters in one packet,
 * then writes the MB blocks (deactivated before and activated after) and the CB blocks. After that
 * it downloads up to three files, each only when its parameters or change counter differ, and then
 * writes a modification date. It ends by running a CommJobUploadPlicsmobile reload whose variables
 * replace devData. The fields comm, items, fileLoader and changeCounters carry data from one state
 * to the next, so each state relies on the states before it having run.
 */
using ZALVAREN.EddDtmSuite.Runtime.Communication;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class CommJobDownloadPlicsmobile : CommJobDownloadMet6xx
	{
		/// <summary>
		/// Upload job created in the reload state and polled in waitReload; once it succeeds, its
		/// variables become this job's devData.
		/// </summary>
		private CommJobUploadPlicsmobile reloadJob;
		
		public CommJobDownloadPlicsmobile(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary) :base (initData, commServer, devData, parList, transactionsList, context, dictionary)
		{
		}
		
		/// <summary>
		/// Each call does the work of the current state and then returns, so the caller keeps
		/// polling until jobDone is set. A release request overrides every state and ends the job
		/// as failed with lastError "Canceled", without any further communication.
		/// </summary>
		protected override void doJob()
		{
			if (releaseRequest)
			{
				state = States.doneError;
				lastError = "Canceled";
				Success = false;
				jobDone = true;
			}
			else
			{
				switch (state)
				{
                    // These inherited states have no step in this job, so the state stays the same
                    // and each call returns without doing anything.
                    case States.preDownloadActions:
                        return;
					case States.waitPreDownloadActions:
						return;
					case States.initBlockParameterPB: //in case of inside deconfiguration
						return;
					case States.initBlockParameterTB:
						return;
					case States.waitBlockParameterEB:
						return;
					case States.waitBlockParameterFB:
						return;
					case States.waitBlockParameterAB:
						return;
					case States.waitBlockParameterPB:
						return;
					case States.waitBlockParameterTB:
						return;
					case States.initLinTable:
						return;
					case States.waitLinTable:
						return;
					case States.initPin:
						return;
					case States.waitPin:
						return;
					case States.initLoadSilParameter:
						return;
					case States.waitLoadSilParameter:
						return;
					case States.initSilParameter:
						return;
					case States.waitSilParameter:
						return;
					case States.initChangeFrequencyBand: //for switching the HW frequency band
						return;
					case States.waitChangeFrequencyBand:
						return;
					case States.notStarted:
						// Progress starts at 10 percent. The weights added here sum to 80, of
						// which waitStandardParameter takes 30. Several steps share the same text
						// key, so the shown text changes only between groups of steps.
						progressData.StartPerc = 10;
						progressData.AddStep((int)States.waitBaseData, 5, dictionary.Text("dev_sId_69"));
						progressData.AddStep((int)States.waitBlockParameterMB, 5, dictionary.Text("dev_sId_69"));
						progressData.AddStep((int)States.waitStandardParameter, 30, dictionary.Text("dev_sId_69"));
						progressData.AddStep((int)States.initBlockParameterCB, 10, dictionary.Text("4359"));
						progressData.AddStep((int)States.waitBlockParameterCB, 10, dictionary.Text("4359"));
						progressData.AddStep((int)States.initFile1, 10, dictionary.Text("4359"));
						progressData.AddStep((int)States.waitFile1, 10, dictionary.Text("103"));
						progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
						// The change counters are read by an upload before anything is written,
						// because the initFile states compare these counters to decide whether a
						// file must be sent.
						changeCounterLoader = new SpecialCommFunctionChangeCounterMet(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
						state = States.waitBaseData;
						break;
					case States.waitBaseData:
						progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
						changeCounterLoader.DoJob();
						if (changeCounterLoader.CommFunctionState == CommJob.JobStates.done)
						{
							if (changeCounterLoader.Success)
							{
								// Kept for the initFile states, which look up ChangeCounterFile1,
								// ChangeCounterFile2 and ChangeCounterFile3 by name.
								changeCounters = changeCounterLoader.ChangeCounterList;
								state = States.standardParameter;
							}
							else
							{
								lastError = "E" + changeCounterLoader.CommStatus + "\n" + changeCounterLoader.ErrorMessage;
								state = States.doneError;
							}
						}
						break;
					case States.standardParameter:
                        // All changed parameters go into a single download packet. CommIndex is
                        // the item's position in items, and waitStandardParameter uses it to look
                        // up each parameter's status again.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        items.Clear();
                        getDownloadItemList(items, changedParameterList);
                        for (int i = 0; i < items.Count; i++)
                        {
                            upDownloadItem item = items[i] as upDownloadItem;
                            VvoTransaction t = item.LinkedTransaction as VvoTransaction;
                            item.CommIndex = i;
                            comm.AddParameter(item.CommIndex, t.Number, t.Escape == 1, item.VvoIndex);
                            item.SetDownloadData(comm, devData, parList, items);
                        }
                        state = States.waitStandardParameter;
						break;
					case States.waitStandardParameter:
						progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
						if (comm.PollAsync())
						{
							commStatus = comm.GetCommStatus();
							// A VVOErrorCode status still counts as a finished download. Each
							// parameter whose status is not OK is described in errorLogger when it
							// yields a non-empty error text, and the job continues instead of
							// stopping.
							if (commStatus == (int)NetCommWrapper.VVOCommState.OK || commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
							{
								if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
								{
									for (int i = 0; i < items.Count; i++)
									{
										upDownloadItem item = items[i] as upDownloadItem;
										if (comm.GetParameterStatus(item.CommIndex) != (int)NetCommWrapper.VVOCommState.OK)
										{
											string error = item.GetErrorInfo(comm, parList, context, devData, dictionary, transactionsList);
											if (error != "")
												errorLogger.Add(error);
										}
									}
								}
								state = States.initBlockParameterMB;
								// Success is set to true here; if a later step fails, doneError
								// sets it back to false.
								Success = true;
							}
							else
							{
								lastError = "E" + comm.GetCommStatus() + "\n" + comm.GetErrorText();
								state = States.doneError;
							}
						}
						break;
					case States.initBlockParameterMB:
						string mb = "MB";
						items.Clear();
						// MB indexes run from 1 to MaxMbCount inclusive, and indexes without an
						// MbType variable are skipped. If no items are found, the deactivate,
						// write and activate steps are all skipped.
						for (int i = 1; i <= devData.GetVariable("MaxMbCount").ValueInt; i++)
						{
							if (devData.GetVariable("MbType", mb, i) != null)
							{
								getDownloadItemList(mb, i, items);
							}
						}
						if (items.Count > 0)
							state = States.initDnDeactivateMB;
						else
							state = States.initBlockParameterCB;
						break;
					case States.initDnDeactivateMB:
						// DownloadDeactivateMbBlock is polled on each call until it returns true.
						// Only then are the block parameters written, and activation follows in
						// initDnActivateMB.
						if (DownloadDeactivateMbBlock())
							state = States.waitBlockParameterMB;
						break;
					case States.waitBlockParameterMB:
						if (DownloadBlockParameter())
						{
							// After DownloadBlockParameter returns true, the state is checked
							// again and only moves on if it is still waitBlockParameterMB. Any
							// other state set during the call is kept.
							switch (state)
							{
								case States.waitBlockParameterMB:
									state = States.initDnActivateMB;
									break;
							}
						}
						break;
					case States.initDnActivateMB:
						if (DownloadActivateMbBlock())
							state = States.initBlockParameterCB;
						break;
					case States.initBlockParameterCB:
						string cb = "CB";
						DtmMethodArgument dmarg = new DtmMethodArgument(devData, context, dictionary);
						items.Clear();
						// CB indexes run from 1 to MaxCbCount inclusive, and only indexes with a
						// CbSourceBlock variable add items. If there are none, the job goes
						// straight to the files.
						for (int i = 1; i <= devData.GetVariable("MaxCbCount").ValueInt; i++)
						{
							if (devData.GetVariable("CbSourceBlock", cb, i) != null)
							{
								getDownloadItemList(cb, i, items);
							}
						}
						if (items.Count > 0)
							state = States.waitBlockParameterCB;
						else
							state = States.initFile1;
						break;
					case States.waitBlockParameterCB:
						if (DownloadBlockParameter())
						{
							switch (state)
							{
								// As for MB, the job moves on only if the state was not changed
								// while DownloadBlockParameter ran.
								case States.waitBlockParameterCB:
									state = States.initFile1;
									break;
							}
						}
						break;
					case States.initFile1:
						string filestr = "file1";
						int fileIndex = 1;
						// A file is downloaded only if its parameters changed or its change
						// counter is no longer equal. For example, unchanged parameters and an
						// equal ChangeCounterFile1 skip straight to initFile2.
						comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
						ChangeCounter chc = changeCounters.GetItem("ChangeCounterFile1");
						fileLoader = new SpecialCommFunctionFileLoader(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList, fileIndex);
						if (fileLoader.ParamChanged() || !chc.IsEqual())
							state = States.waitFile1;
						else
							state = States.initFile2;
						break;
					case States.waitFile1:
						progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
						// The file loader is polled on each call until it reports done. Success
						// moves on to the next file; a failure ends the job.
						fileLoader.DoJob();
						if (fileLoader.CommFunctionState == CommJob.JobStates.done)
						{
							if (fileLoader.Success)
								state = States.initFile2;
							else
								state = States.doneError;
						}
						break;
					case States.initFile2:
						filestr = "file2";
						fileIndex = 2;
						comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
						chc = changeCounters.GetItem("ChangeCounterFile2");
						// Uses the same test as file 1 but with fileIndex 2 and
						// ChangeCounterFile2.
						fileLoader = new SpecialCommFunctionFileLoader(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList, fileIndex);
						if (fileLoader.ParamChanged() || !chc.IsEqual())
							state = States.waitFile2;
						else
							state = States.initFile3;
						break;
					case States.waitFile2:
						progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
						fileLoader.DoJob();
						if (fileLoader.CommFunctionState == CommJob.JobStates.done)
						{
							if (fileLoader.Success)
								state = States.initFile3;
							else
								state = States.doneError;
						}
						break;
					case States.initFile3:
						filestr = "file3";
						fileIndex = 3;
						comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
						chc = changeCounters.GetItem("ChangeCounterFile3");
						// File 3 is the last optional step; whether it is sent or skipped, the job
						// continues to postDownloadActions.
						fileLoader = new SpecialCommFunctionFileLoader(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList, fileIndex);
						if (fileLoader.ParamChanged() || !chc.IsEqual())
							state = States.waitFile3;
						else
							state = States.postDownloadActions;
						break;
					case States.waitFile3:
						progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
						fileLoader.DoJob();
						if (fileLoader.CommFunctionState == CommJob.JobStates.done)
						{
							if (fileLoader.Success)
								state = States.postDownloadActions;
							else
								state = States.doneError;
						}
						break;
					// This job runs no post-download actions and goes directly to writing the
					// modification date.
					case States.postDownloadActions:
						state = States.modificationDate;
						break;
					case States.waitPostDownloadActions:
						if (comm.PollAsync())
						{
							state = States.modificationDate;
						}
						break;
					case States.modificationDate:
                        // The modification date is written only after all parameters and files. If
                        // it fails, the job stops before the reload.
                        modificationDate = new SpecialCommFunctionModificationDate(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList);
                        state = States.waitModificationDate;
						break;
					case States.waitModificationDate:
						modificationDate.DoJob();
						if (modificationDate.CommFunctionState == CommJob.JobStates.done)
						{
							if (modificationDate.Success)
							{
                                state = States.reload;
							}
							else
							{
								lastError = "E" + modificationDate.CommStatus + "\n" + modificationDate.ErrorMessage;
								state = States.doneError;
							}
						}
						break;
					case States.reload:
						// The reload is a new upload job with JobType downloadGui. It uses the
						// same communication server, data objects and changedParameterList as this
						// job.
						JobRequestData reloadInitData = new JobRequestData();
						reloadInitData.JobType = JobTypes.downloadGui;
						reloadJob = new CommJobUploadPlicsmobile(reloadInitData, commServer, devData, parList, transactionsList, context, dictionary, changedParameterList);
						state = States.waitReload;
						break;
					case States.waitReload:
						reloadJob.DoJob();
						if (reloadJob.JobState == CommJob.JobStates.done)
						{
							// The download's result is the reload's result, so a failed reload
							// makes the whole job fail even after every write succeeded.
							Success = reloadJob.Success;
							if (!Success)
							{
								lastError = reloadJob.GetLastError();
								state = States.doneError;
							}
							else
							{
								state = States.doneOk;
								// On success, devData is replaced by the reload job's variables,
								// which GetVariables then returns.
								devData = reloadJob.GetVariables();
							}
						}
						break;
					case States.doneOk:
						// Both final states set progress to 100 percent and jobDone. They run on
						// the call after the state was set, not in the same call.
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
			}
		}

		public override void GetSpecificData(ref CommServiceResult res)
		{
			// Only eNoError of a successful job returns the device name. Any other status, including
			// eMessagesReceived, or a failed job is returned as error info together with lastError.
			if (commStatus == (int)NetCommWrapper.VVOCommState.OK && Success)
			{
				CsrUpDownload d = new CsrUpDownload();
				d.DeviceName = deviceName;
				res.SpecificData = d;
			}
			else
			{
				// In this class commStatus is set only in waitStandardParameter. A failure in a
				// later step therefore reports that stored status together with the lastError
				// text.
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
			}
		}
		
		public override void Release()
		{
			// Only the packet currently held in comm is released, and only if one was ever
			// created.
			if (comm != null)
			{
				comm.Release();
			}
		}
		
		public override InstanceVariables GetVariables()
		{
			return devData;
		}

		/// <summary>
		/// Always true, so the device data are treated as changed after every download, whatever
		/// its outcome.
		/// </summary>
		public override bool VariablesChanged
		{
			get
			{
				return true;
			}
		}
	}
}
