/*
 * Runs a parameter download to a device as a state machine that advances by one state per doJob
 * call, until jobDone is set. Change counters are read first, and the SIL check decides whether to
 * write at all. Changed parameters are then written in one packet, followed by optional sub-jobs:
 * pre-download actions, linearization table, false signal, false echo blob, linearization
 * documentation, special reload and address change. Each sub-job is created in one state and
 * polled in the following waiting state. Finally the predicted change counters and post-write
 * actions are applied, and an upload job reloads the device data that replaces devData.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Items, changeCounters and postWriteActions are filled in earlier states and read in later
	/// ones, so the states must run in the order the switch sets.
	/// </summary>
	public class CommJobDownloadPuls2xP3 : CommJob
	{
		/// <summary>
		/// Each waiting state polls the sub-job created by the state before it. The numeric values
		/// of the waiting states double as progress step keys, so GetProgressInfo((int)state, ...)
		/// finds the step registered in notStarted.
		/// </summary>
		private enum States
		{
			notStarted = 0,
			waitingBaseData = 1,
			preDownloadActions = 2,
			waitingPreDownloadActions = 3,
			standardParameter = 4,
			waitingStandardParameter = 5,
			linTable = 6,
			waitingLinTable = 7,
			falseSignalSuppression = 8,
			waitFalseSignalSuppression = 9,
			falseEchoBlob = 10,
			waitFalseEchoBlob = 11,
			reloadFalseSignal = 12,
			waitingReloadFalseSignal = 13,
			linAssistDocu = 14,
			waitingLinAssistDocu = 15,
			postDownloadSpecialParameters = 16,
			waitPostDownloadSpecialParameters = 17,
			changeDeviceAddress = 18,
			waitChangeDeviceAddress = 19,
			reloadSpecificParameters = 20,
			waitReloadSpecificParameters = 21,
			reload = 22,
			waitingReloadChangeCounter = 23,
			waitingReload = 24,
			modificationDate = 25,
			waitingModificationDate = 26,
			doneOk = 27,
			doneError = 28
		}

		private States state = States.notStarted;
		/// <summary>
		/// Set only when the standard parameter packet completes; GetSpecificData reads it to
		/// choose between success data and error info.
		/// </summary>
		protected int commStatus;
		protected string deviceName = "";
		protected CommPacket comm;
		protected int[] changeCounter = new int[5];
		/// <summary>
		/// Download items for the standard parameter packet; after standardParameter runs, each
		/// item's CommIndex equals its position, which links packet status back to the item.
		/// </summary>
		protected ArrayList items = new ArrayList();

		protected InstanceVariables devData;
		protected DeviceDescription.Parameters parList;
		protected Transactions transactionsList;
		protected DtmContext context;
		/// <summary>
		/// Release cancels this sub-function if it has been created.
		/// </summary>
		protected SpecialCommFunctionLintableP3 lintab = null;
		protected CommJobChangeDeviceAddressP3 changeAddressP3;
		protected CommJob reloadJob;
		/// <summary>
		/// Loaded in waitingBaseData and required by every later state that calls DownloadRequired
		/// or predicts counter values.
		/// </summary>
		protected ChangeCounterArrayList changeCounters;
		protected SpecialCommFunctionChangeCounterP3 changeCounterLoader;

		private SpecialCommFunctionPreDownloadP3 specialPreDownloads;
		private SpecialCommFunctionReloadP3 specialReload;
		private CommJobFalseSignalP3 downloadFalseSignalP3;
		private CommJobEchoP3 loadFalseSignalP3;
		private RequestEchoCurvesP3 requestfSCurve;
		private CommJobFalseEchoBlobP3 falseEchoBlob;
		private CommJobLinearizationDocu linAssistDocu;
		/// <summary>
		/// Distinct function names gathered by getDownloadItemList from downloaded parameters and
		/// invoked once each in the reload state.
		/// </summary>
		protected ArrayList postWriteActions;
		protected InstanceVariables onlineData;
		/// <summary>
		/// When false, parameters belonging to a change counter group whose counter is not equal
		/// are downloaded even if they are unmodified.
		/// </summary>
		protected bool downloadOnlyChangedParameter;
		/// <summary>
		/// Passed as SpecificData to the non-synchronized reload upload.
		/// </summary>
		protected string pageParameterList;
		protected bool synchronizedMode;

		/// <summary>
		/// Sync mode and the page parameter list come from DownloadRequestInfo deserialized from
		/// initData.SpecificData; everything else is stored as given.
		/// </summary>
		public CommJobDownloadPuls2xP3(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, 
			DeviceDescription.Parameters parList, Transactions transactionsList, 
			DtmContext context, Text.TextProvider dictionary, InstanceVariables onlineData,
			bool downloadOnlyChangedParameter)
			: base(initData, commServer, dictionary)
		{
			jobType = JobTypes.downloadGui;
			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;
			this.context = context;
			this.onlineData = onlineData;
			this.downloadOnlyChangedParameter = downloadOnlyChangedParameter;
			lintab = null;
			{
				DownloadRequestInfo drInfo = DownloadRequestInfo.DeSerialize(initData.SpecificData);
				pageParameterList = drInfo.PageParameterList;
				synchronizedMode = drInfo.SynchronizedMode;
			}
			postWriteActions = new ArrayList();
		}


		public bool SynchronizedMode => synchronizedMode;

		/// <summary>
		/// Checking releaseRequest first lets a cancel take effect between any two steps, ending
		/// with lastError "Canceled".
		/// </summary>
		protected override void doJob()
		{
			if (releaseRequest)
			{
				state = States.doneError;
				lastError = "Canceled";
				success = false;
				jobDone = true;
				return;
			}

			P3Functions pfm;
			DtmMethodArgument dmArg;
			switch (state)
			{
				case States.notStarted:
					// Progress starts at 10 percent, and each listed waiting state gets a weight;
					// the final reload carries the largest share, 35.
					progressData.StartPerc = 10;
					progressData.AddStep((int)States.waitingPreDownloadActions, 5, dictionary.Text("authorA_sId_69"));
					progressData.AddStep((int)States.waitingStandardParameter, 10, dictionary.Text("authorA_sId_69"));
					progressData.AddStep((int)States.waitingLinTable, 10, dictionary.Text("authorA_sId_70"));
					progressData.AddStep((int)States.waitFalseSignalSuppression, 10, dictionary.Text("authorA_sId_69"));
					progressData.AddStep((int)States.waitFalseEchoBlob, 10, dictionary.Text("authorA_sId_69"));
					progressData.AddStep((int)States.waitingLinAssistDocu, 10, dictionary.Text("authorA_sId_69") + " " + dictionary.Text("authorB_sId_190829_132626"));
					progressData.AddStep((int)States.waitingReloadFalseSignal, 10, dictionary.Text("103"));
					progressData.AddStep((int)States.waitPostDownloadSpecialParameters, 5, dictionary.Text("authorA_sId_69"));
					progressData.AddStep((int)States.waitChangeDeviceAddress, 5, dictionary.Text("authorA_sId_69"));
					progressData.AddStep((int)States.waitingReload, 35, dictionary.Text("103"));

					// The change counter loader runs as an upload, so the current counter values
					// are known before anything is written.
					changeCounterLoader = new SpecialCommFunctionChangeCounterP3(commServer, context,
							SpecialCommFunctions.CommFunctionOperations.upload, devData, this.parList, this.transactionsList);
					state = States.waitingBaseData;
					break;

				case States.waitingBaseData:
					changeCounterLoader.DoJob();
					if (changeCounterLoader.CommFunctionState == JobStates.done)
					{
						var pfMBase = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
						if (changeCounterLoader.Success)
						{
							changeCounters = changeCounterLoader.ChangeCounterList;
							for (int i = 0; i < changeCounters.Count; i++)
							{
								var cc = (ChangeCounter)changeCounters[i];
								// Each prediction starts at the counter's current value and is
								// raised by one in standardParameter for each item that changes a
								// parameter of its group.
								cc.ExpectedAfterDownload = cc.CounterInstance;
							}
							// If the SIL check passes, Puls69 and Puls64 devices first go through
							// pre-download actions. If it fails, a yes to SilDownloadQuestion
							// skips all writing and goes straight to the reload; a no ends in
							// doneError.
							bool dlSil = pfMBase.CheckSilDownload(new DtmMethodArgument(devData, context, dictionary));
							if (dlSil)
							{
								if (P3Functions.IsPuls69(context.DeviceTypeId) || P3Functions.IsPuls64(context.DeviceTypeId))
									state = States.preDownloadActions;
								else
									state = States.standardParameter;
							}
							else
							{
								if (SilFunctions.SilDownloadQuestion(new DtmMethodArgument(devData, context, dictionary)))
								{
									state = States.reload;
								}
								else
								{
									state = States.doneError;
								}
							}
						}
						else
						{
							// The error text is "E" followed by the status, a newline and the
							// message; for example, status 5 gives "E5" on the first line.
							lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" +
										changeCounterLoader.ErrorMessage;
							state = States.doneError;
						}
					}
					break;

				case States.preDownloadActions:
					specialPreDownloads = new SpecialCommFunctionPreDownloadP3(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, 
																				devData, dictionary, transactionsList);
					// If DownloadRequired reports nothing to do for these counters, the
					// pre-download step is skipped.
					if (specialPreDownloads.DownloadRequired(changeCounters))
					{
						state = States.waitingPreDownloadActions;
					}
					else
					{
						state = States.standardParameter;
					}
					break;

				case States.waitingPreDownloadActions:
					specialPreDownloads.DoJob();
					if (specialPreDownloads.CommFunctionState == JobStates.done)
					{
						success = specialPreDownloads.Success;
						if (!success)
						{
							lastError = specialPreDownloads.ErrorMessage;
							state = States.doneError;
						}
						else
							state = States.standardParameter;
					}
					break;

				case States.standardParameter:
					comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
					// This call also fills postWriteActions as a side effect.
					items = getDownloadItemList();
					for (int i = 0; i < items.Count; i++)
					{
						var item = (upDownloadItemP3)items[i];
						var t = item.LinkedTransaction;
						// CommIndex is overwritten with the position in the sorted list, so packet
						// parameter i is always items[i].
						item.CommIndex = i;
						// A SubIndex of 0 adds the transaction without a subindex.
						if (item.SubIndex == 0)
							comm.AddParameterG3(item.CommIndex, t.Index);
						else
							comm.AddParameterG3(item.CommIndex, t.Index, item.SubIndex);
						item.SetDownloadData(comm, devData);

						// For each parameter with a change counter group, the new value is
						// compared with the online value. The first difference raises that group's
						// prediction by one, and break then leaves this item. So an item with two
						// changed parameters in group G adds 1 to G, not 2.
						foreach (var parCont in item.ParameterContentInfo)
						{
							var par = parList.Items.GetItemByName(parCont.ParameterName);
							var ccg = (string)par.GetPropertyValue("ChangeCounterGroup", "");
							if (ccg != "")
							{
								var ccItem = changeCounters.GetItem(ccg);
								if (ccItem != null)
								{
									// Parameters absent from onlineData never raise a prediction.
									var insVar = onlineData.GetVariable(parCont.ParameterName);
									if (insVar != null)
									{
										if (parCont.Value != insVar.ValueStr)
										{
											ccItem.ExpectedAfterDownload++;
											break;
										}
									}
								}
								else
									Debug.WriteLine("Unknown ChangeCounter " + ccg);
							}
						}
					}
					state = States.waitingStandardParameter;
					break;


				case States.waitingStandardParameter:
					progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
					// Until PollAsync returns true, the state stays the same and is polled again
					// on the next call.
					if (comm.PollAsync())
					{
						// Status OK and status 1 both let the job continue. In the VVOErrorCode
						// case each item's parameter status is inspected; otherwise every
						// downloaded variable is marked allDataLoaded.
						if ((commStatus = comm.GetCommStatus()) == (int)NetCommWrapper.VVOCommState.OK || commStatus == 1)
						{
							if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
							{
								for (int i = 0; i < items.Count; i++)
								{
									upDownloadItemP3 item = items[i] as upDownloadItemP3;
									if (comm.GetParameterStatus(item.CommIndex) != 0)		// error downloading, record errors for parameters in error but not driven by someone else
									{
										if (item.DownloadException != "2")
										{
											// Per-parameter errors are only added to errorLogger;
											// the job still moves on to linTable with success
											// true.
											string s = item.GetErrorInfo(comm, parList, context, devData, dictionary, transactionsList);
											if (s != "")
												errorLogger.Add(s);
										}
									}
								}
							}
							else
							{
								for (int i = 0; i < items.Count; i++)
								{
									upDownloadItemP3 item = items[i] as upDownloadItemP3;
									for (int x = 0; x < item.ParameterContentInfo.Length; x++)
									{
										var insVar = devData.GetVariable(item.ParameterContentInfo[x].ParameterName);
										if (insVar != null)
											insVar.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
									}
								}
							}
							state = States.linTable;
							success = true;
						}
						else
						{
							// Same "E"-status format as the change counter failure, taken from the
							// packet.
							lastError = "E" + comm.GetCommStatus().ToString() + "\n" +
											comm.GetErrorText();
							state = States.doneError;
						}
					}
					break;

				case States.linTable:
					// Built from the LinTabX and LinTabY arrays in devData; whether it runs
					// depends on DownloadRequired with the change counters.
					lintab = new SpecialCommFunctionLintableP3(commServer, context,
						  SpecialCommFunctions.CommFunctionOperations.download, 128,
						 (InstanceVariableArray)devData.Variables["LinTabX"],
						 (InstanceVariableArray)devData.Variables["LinTabY"], dictionary);
					if (lintab.DownloadRequired(changeCounters))
					{
						state = States.waitingLinTable;
					}
					else
					{
						state = States.falseSignalSuppression;
					}
					break;

				case States.waitingLinTable:
					progress = progressData.GetProgressInfo((int)state, lintab.Progress, jobType);
					lintab.DoJob();
					if (lintab.CommFunctionState == JobStates.done)
					{
						if (lintab.Success)
						{
							state = States.falseSignalSuppression;
						}
						else
						{
							lastError = lintab.ErrorMessage;
							state = States.doneError;
						}
					}
					break;

				case States.falseSignalSuppression:
					// The false signal is written only when its variable is validModified; the
					// request asks for a download without an automatic reload.
					if (devData.Variables["FalseSignal"].Status == InstanceVariables.InstanceDataStatusTypes.validModified)
					{
						requestfSCurve = new RequestEchoCurvesP3();
						requestfSCurve.FalseEchosDownload = true; //p3
						requestfSCurve.FalseSignal = true;
						requestfSCurve.ReloadFalseSignalAfterDownload = false;

						var initData = new JobRequestData();
						initData.JobType = JobTypes.falseSignal;
						initData.SpecificData = requestfSCurve.SerializeXml();
						downloadFalseSignalP3 = new CommJobFalseSignalP3(initData, commServer, devData, context, parList, transactionsList, dictionary);
						state = States.waitFalseSignalSuppression;
					}
					else
						state = States.falseEchoBlob;
					break;

				case States.waitFalseSignalSuppression:
					downloadFalseSignalP3.DoJob();
					if (downloadFalseSignalP3.JobState == JobStates.done)
					{
						success = downloadFalseSignalP3.Success;
						if (!success)
						{
							lastError = downloadFalseSignalP3.GetLastError();
							state = States.doneError;
						}
						else
						{
							state = States.falseEchoBlob;
						}
					}
					break;

				case States.falseEchoBlob:
					// The blob job is created only when the device reports false echo curve
					// storage and DownloadRequired says the counters call for it.
					pfm = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
					dmArg = new DtmMethodArgument(devData, context, dictionary);
					if (pfm.FalseEchoCurveStorageAvailable(dmArg))
					{
						RequestEchoCurvesP3 requestEchoCurve = new RequestEchoCurvesP3();
						requestEchoCurve.FalseSignalDownload = true;

						var initData = new JobRequestData();
						initData.JobType = JobTypes.falseSignalCurveBlob;
						initData.SpecificData = requestEchoCurve.SerializeXml();
						falseEchoBlob = new CommJobFalseEchoBlobP3(initData, commServer, devData, parList, transactionsList,
							context, dictionary);
						if (falseEchoBlob.DownloadRequired(changeCounters))
						{
							state = States.waitFalseEchoBlob;
						}
						else
						{
							state = States.linAssistDocu;
						}

					}
					else
						state = States.linAssistDocu;
					break;

				case States.waitFalseEchoBlob:
					// The job has no sub-progress here, so a fixed 0.5 is reported.
					progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
					falseEchoBlob.DoJob();
					// Blob errors are only logged; the job always continues, re-reading the false
					// signal.
					if (falseEchoBlob.JobState == JobStates.done)
					{
						state = States.reloadFalseSignal;
						string s = falseEchoBlob.GetLastError();
						if (s != "")
							errorLogger.Add(s);
					}
					break;

				case States.reloadFalseSignal:
					// The false signal is uploaded again after the blob download; this path is
					// reached only after a blob download.
					requestfSCurve = new RequestEchoCurvesP3();
					requestfSCurve.FalseSignalUpload = true;
					{
						var initData = new JobRequestData();
						initData.JobType = JobTypes.falseSignal;
						initData.SpecificData = requestfSCurve.SerializeXml();
						loadFalseSignalP3 = new CommJobEchoP3(initData, commServer, devData, context, parList, transactionsList, dictionary);
					}
					state = States.waitingReloadFalseSignal;
					break;

				case States.waitingReloadFalseSignal:
					progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
					loadFalseSignalP3.DoJob();
					// The reload outcome is not checked; the job moves on once it is done.
					if (loadFalseSignalP3.JobState == JobStates.done)
					{
						state = States.linAssistDocu;
					}
					break;

				case States.linAssistDocu:
					{
						var initData = new JobRequestData();
						initData.JobType = JobTypes.linearizationDocu;
						// The documentation job reads "download" from SpecificData as its
						// direction.
						initData.SpecificData = "download";
						linAssistDocu = new CommJobLinearizationDocu(initData, commServer, devData, parList, transactionsList, context, dictionary);
						if (linAssistDocu.DownloadRequired(changeCounters))
							state = States.waitingLinAssistDocu;
						else
							state = States.reloadSpecificParameters;
					}
					break;

				case States.waitingLinAssistDocu:
					linAssistDocu.DoJob();
					if (linAssistDocu.JobState == JobStates.done)
					{
						// A failure only goes to debug output and does not stop the download.
						if (!linAssistDocu.Success)
						{
							System.Diagnostics.Debug.WriteLine("LinAssistDocu Failure");
						}
						state = States.reloadSpecificParameters;
					}
					break;

				case States.reloadSpecificParameters:
					specialReload = new SpecialCommFunctionReloadP3(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, devData);
					// UploadRequired decides whether this reload sub-function runs at all.
					if (specialReload.UploadRequired())
						state = States.waitReloadSpecificParameters;
					else
						state = States.changeDeviceAddress;
					break;

				case States.waitReloadSpecificParameters:
					specialReload.DoJob();
					if (specialReload.CommFunctionState == JobStates.done)
					{
						success = specialReload.Success;
						if (!success)
						{
							lastError = specialReload.ErrorMessage;
							state = States.doneError;
						}
						else
							state = States.changeDeviceAddress;
					}
					break;

				case States.changeDeviceAddress:
					{
						// Address change is attempted only for PROFIBUS devices, or for HART
						// devices where HartVisible returns true.
						var zalvarenId = new ZalvarenSubDeviceId(context.DeviceTypeId);
						pfm = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
						if (zalvarenId.BusType == BusTypes.pb ||
							(zalvarenId.IsHartDevice() && pfm.HartVisible(new DtmMethodArgument(devData, context, dictionary, 0))))
						{
							pfm = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
							var initData = new JobRequestData();
							initData.BlockingGui = true;
							initData.SendFdtOnProgress = false;
							initData.JobType = JobTypes.changeDeviceAddress;
							initData.GuiId = "unknown";

							XmlDocument spData = new XmlDocument();
							// Sub-job description, for example a HART device gets bustype "HART"
							// plus address and loopCurrentMode attributes read from devData.
							spData.LoadXml("<ChangeDeviceAddress subJob=\"changeAddress\" />");
							if (zalvarenId.BusType == BusTypes.pb)
							{
								spData.DocumentElement.SetAttribute("bustype", "PB_DPV1");
								spData.DocumentElement.SetAttribute("address", devData.GetVariable("PA_PB_DeviceAddress_Data").ValueStr);
							}
							else if (zalvarenId.IsHartDevice())
							{
								spData.DocumentElement.SetAttribute("bustype", "HART");
								spData.DocumentElement.SetAttribute("address", devData.GetVariable("HartAddress").ValueStr);
								spData.DocumentElement.SetAttribute("loopCurrentMode", devData.GetVariable("LoopCurrentMode").ValueStr);
							}

							initData.SpecificData = spData.OuterXml;
							changeAddressP3 = new CommJobChangeDeviceAddressP3(initData, commServer, devData, parList,
								transactionsList, context, dictionary);
							// If the address job reports nothing to change, the job goes straight
							// to reload.
							if (changeAddressP3.UpDnloadRequired())
								state = States.waitChangeDeviceAddress;
							else
								state = States.reload;
						}
						else
						{
							state = States.reload;
						}
					}
					break;

				case States.waitChangeDeviceAddress:
					progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
					changeAddressP3.DoJob();
					if (changeAddressP3.JobState == JobStates.done)
					{
						// Success and failure both lead to reload; a failure only adds its message
						// to errorLogger.
						if (changeAddressP3.Success)
						{
							state = States.reload;
						}
						else
						{
							string s = changeAddressP3.GetLastError();
							if (s != "")
								errorLogger.Add(s);
							state = States.reload;
						}
					}
					break;

				case States.reload:
					// Write automatically calculated chnageCounters after full download
					for (int i = 0; i < changeCounters.Count; i++)
					{
						// Only counters with PredictionForDownloadApplicable are written. For
						// example, a counter at 7 with two items changing its group gets 9 and is
						// marked validModified.
						var ch = (ChangeCounter)changeCounters[i];
						if (ch.PredictionForDownloadApplicable)
						{
							devData.GetVariable(ch.Name).ValueLong = ch.ExpectedAfterDownload;
							devData.GetVariable(ch.Name).Status = InstanceVariables.InstanceDataStatusTypes.validModified;
						}
					}

					var pfMethods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
					// Invoked after the counters are written and before the reload upload starts.
					for (int i = 0; i < postWriteActions.Count; i++)
					{
						pfMethods.InvokeFunction((string)postWriteActions[i], new DtmMethodArgument(devData, context, dictionary, 0), null);
					}

					JobRequestData initD = new JobRequestData();
					// In synchronized mode a full uploadGui is used; otherwise a non-synchronized
					// upload limited to pageParameterList.
					if (synchronizedMode)
					{ // zoomJobs: do not open zoom window after reload
						initD.JobType = JobTypes.uploadGui;
					}
					else
					{
						initD.JobType = JobTypes.uploadGuiNonSync;
						initD.SpecificData = pageParameterList;
					}
					reloadJob = CommJobFactoryP3.Upload(initD, commServer, devData, parList, transactionsList, context, dictionary, synchronizedMode);
					state = States.waitingReload;
					break;

				case States.waitingReloadChangeCounter:
					// Reloads change counters and, if that succeeds, marks unknown parameters
					// through SetStateForUnknownParameter; the job ends in doneOk either way.
					changeCounterLoader.DoJob();
					if (changeCounterLoader.CommFunctionState == JobStates.done)
					{
						var pfMBase = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
						if (changeCounterLoader.Success)
						{
							CommJobUploadP3.SetStateForUnknownParameter(devData, this.parList, changeCounterLoader.ChangeCounterList);
						}
						state = States.doneOk;
					}
					break;

				case States.waitingReload:
					// The reload job's Percent runs 0 to 100 and is scaled to the 0 to 1 fraction
					// the step expects.
					progress = progressData.GetProgressInfo((int)state, reloadJob.Progress.Percent / 100.0, jobType);
					reloadJob.DoJob();
					if (reloadJob.JobState == JobStates.done)
					{
						success = reloadJob.Success;
						if (!success)
						{
							lastError = reloadJob.GetLastError();
							state = States.doneError;
						}
						else
						{
							state = States.doneOk;
							// After a successful reload, devData points to the reload job's
							// variables, so GetVariables returns the freshly uploaded data.
							devData = reloadJob.GetVariables();
						}
					}
					break;

				case States.doneOk:
					// The final states set jobDone on every call, so further calls change nothing.
					progress = new ProgressInfo(jobType, "", 100, false);
					success = true;
					jobDone = true;
					break;

				case States.doneError:
					progress = new ProgressInfo(jobType, "", 100, false);
					success = false;
					jobDone = true;
					break;

			}
		}

		/// <summary>
		/// commStatus here is the status of the standard parameter packet, or 0 if that packet
		/// never completed.
		/// </summary>
		public override void GetSpecificData(ref CommServiceResult res)
		{
			// Status 0 of a successful job is taken as success; otherwise the last comm status is
			// reported with lastError.
			if (commStatus == 0 && success)
			{
				CsrUpDownload csrUD = new CsrUpDownload();
				csrUD.DeviceName = deviceName;
				res.SpecificData = csrUD;
			}
			else
			{
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
			}
		}

		/// <summary>
		/// Cancels a running linearization table transfer and releases the download packet when
		/// they exist.
		/// </summary>
		public override void Release()
		{
			if (lintab != null)
			{
				lintab.Cancel();
			}
			if (comm != null)
			{
				comm.Release();
			}
		}

		/// <summary>
		/// A parameter qualifies only if it is defined in parList, is not ReadOnly, and its
		/// transaction is a VvoG3Transaction used by the DTM that is not a command. It is included
		/// if it is modified or its group counter differs, and then any veto below can remove it.
		/// Parameters on the same transaction share one item unless CommunicateSeparately is set;
		/// the list is sorted before return.
		/// </summary>
		protected ArrayList getDownloadItemList()
		{
			ArrayList transactions = new ArrayList();
			int commIndex = 0;
			foreach (InstanceVariable insVar in devData.Variables)
			{
				var par = parList.Items.GetItemByName(insVar.ID);
				if (par != null)
				{
					// check for readOnly parameters
					if (!((bool)par.GetPropertyValue("ReadOnly", context, devData, dictionary, "", 0, false)))
					{
						Transaction t = transactionsList.Items.GetItemByName(par.TransactionName);			// get Transaction
						var exc = par.PropertyList.GetItemByName("DownloadException") as ElementPropertyConst;
						if (exc != null)
						{
							// DownloadException "3" redirects the write to the transaction named
							// in WriteTransactionName when that property exists.
							if (exc.ConstValue == "3")
							{
								var twrite = par.PropertyList.GetItemByName("WriteTransactionName") as ElementPropertyConst;
								if (twrite != null)
								{
									t = transactionsList.Items.GetItemByName(twrite.ConstValue);			// get Transaction
								}
							}
						}

						if (t != null)
						{
							if ((t is VvoG3Transaction) && t.UsedByDtm && !t.IsCommand)
							{
								var addDownload = false;

								var parClass = (string)par.GetPropertyValue("ParameterClass", "");

								var ccg = (string)par.GetPropertyValue("ChangeCounterGroup", "");
								if (ccg != "" && !downloadOnlyChangedParameter)
								{
									// The group's counter is found by IndexOf with a ChangeCounter
									// built from the group name; an unknown group adds nothing.
									var i = changeCounters.IndexOf(new ChangeCounter(ccg));
									if (i >= 0)
									{
										if (!(changeCounters[i] as ChangeCounter).IsEqual())
										{
											addDownload = true;
										}
									}
								}
								// An explicit modification flag or validModified status alone is
								// enough to include the parameter.
								if (insVar.Modified == 1 || insVar.Status == InstanceVariables.InstanceDataStatusTypes.validModified)
								{
									addDownload = true;
								}
								// The vetoes below run after both reasons to include, so any one
								// of them wins over modification.
								if (exc != null)
								{                           // ignore visible as we had 2 changes for SIL
									if (exc.ConstValue == "1")
										addDownload = false;
								}
								var exdynconst = par.PropertyList.GetItemByName("Dynamic") as ElementPropertyConst;
								if (exdynconst != null)
								{
									if (exdynconst.ConstValue == "1")
										addDownload = false;
								}
								if (!par.CheckVersion(context.OnlineInfo.FirmwareVersion))
								{
									addDownload = false;
								}

								// Default data is skipped except for ParameterClass "K", which is
								// still written unless NoDownloadOfDefaultData is set.
								if ((string)par.GetPropertyValue("ParameterClass", "") != "K" && insVar.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
								{
									addDownload = false;
								}
								if ((bool)par.GetPropertyValue("NoDownloadOfDefaultData", false))
								{
									Debug.WriteLine("NoDownloadOfDefaultData=TRUE " + insVar.Status.ToString());
									if (insVar.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
										addDownload = false;
								}

								VvoG3Transaction cmd = t as VvoG3Transaction;
								if (cmd.Index == 999)
									addDownload = false;				// special handling!

								if (addDownload)
								{
									Debug.Assert(cmd != null, "Wrong Transaction for:" + par.Name);

									upDownloadItemP3 item;
									// An existing item for the same transaction is reused; Order
									// and DownloadException come from the parameter that created
									// the item.
									item = upDownloadItemP3.FindUiItem(cmd, transactions);
									if (item == null || cmd.CommunicateSeparately)
									{
										item = new upDownloadItemP3(commIndex, cmd, null, context.OnlineInfo.Vvo3ParameterVersion, par.Name, cmd.CommunicateSeparately);
										item.Order = (int)par.GetPropertyValue("DownloadOrder", 0);
										transactions.Add(item);
										// This provisional index is replaced by the sorted
										// position in standardParameter.
										commIndex++;
										if (exc != null)
										{
											item.DownloadException = exc.ConstValue;
										}
									}

									// Only parameters that are actually downloaded contribute
									// post-write actions, and a repeated name is stored once.
									string postWriteActionCandidate = (string)par.GetPropertyValue("PostWriteAction", "");
									if (postWriteActionCandidate != "")
									{
										if (!postWriteActions.Contains(postWriteActionCandidate))
										{
											postWriteActions.Add(postWriteActionCandidate);
										}
									}
								}

							}
						}

					}
				}
			}

			// Sorting uses upDownloadItemP3's own comparison and happens before the final indices
			// are assigned.
			transactions.Sort();

			return transactions;
		}


		public override InstanceVariables GetVariables()
		{
			// Before the reload this is the edited data; after a successful reload it is the
			// reload job's data.
			return devData;
		}

		public override bool VariablesChanged => true;
	}

}
