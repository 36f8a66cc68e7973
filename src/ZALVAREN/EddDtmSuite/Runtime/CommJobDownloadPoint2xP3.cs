/*
 * Downloads parameters from the PC into the device as a state machine that advances one step on
 * each periodic doJob call. It first uploads the change counters, then builds one download packet
 * from the item list while predicting each counter's value after the write. It polls that packet,
 * writes the modification date, stores the predicted counters in devData and runs the post-write
 * actions. Finally it hands over to an upload job that reloads the data. A cancel request or any
 * failed step leads to doneError, and jobDone is set once a terminal state is processed.
 */
using System;
using System.Collections;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Diese Klasse ist zuständig für den Datenübertrag vom PC in das Gerät
	/// für ein LMP303.0
	/// </summary>
	public class CommJobDownloadPoint2xP3 : CommJobDownloadP3
	{
		/// <summary>
		/// Zustände des CommJobDownload: Handshake-Protokoll
		/// </summary>
		private enum States
		{
			notStarted,
			initBaseData,
			waitingBaseData,
			standardParameter,
			waitingStandardParameter,
			reload,
			waitingReloadChangeCounter,
			waitingReload,
			modificationDate,
			waitingModificationDate,
			doneOk,
			doneError,
		}

		/// <summary>
		/// Action states create a request and move to their matching waiting state, which is polled
		/// until that request reports done.
		/// </summary>
		private States state = States.notStarted;
		protected CommJobSlaveActivation slaveActivation = null;
		protected SpecialCommFunctionSensLintableP3 sensLintab = null;
		private SpecialCommFunctionModificationDateP3 modificationDate = null;

		#region public Functions

		public CommJobDownloadPoint2xP3(
			JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData,
			Parameters parList, Transactions transactionsList, DtmContext context,
			TextProvider dictionary, InstanceVariables onlineData, bool downloadOnlyChangedParameter) : base(
				initData, commServer, devData, parList, transactionsList, context,
				dictionary, onlineData, downloadOnlyChangedParameter)
		{
			// Progress reports below tag their ProgressInfo with this job type.
			jobType = CommJob.JobTypes.downloadGui;

			state = States.notStarted;
			deviceName = "";
			changeCounter = new int[5];
			items = new ArrayList();
			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;
			this.context = context;
			this.onlineData = onlineData;
			this.downloadOnlyChangedParameter = downloadOnlyChangedParameter;
			postWriteActions = new ArrayList();
			lintab = null;
			sensLintab = null;
			// Data from Interface
			DownloadRequestInfo dRI = DownloadRequestInfo.DeSerialize(initData.SpecificData);
			pageParameterList = dRI.PageParameterList;
			synchronizedMode = dRI.SynchronizedMode;
		}
		#endregion

		#region private Functions

		/// <summary>
		/// Entry point for all further steps. Called on periodic base
		/// </summary>
		protected override void doJob()
		{
			// Cancellation is checked before the switch, so it ends the job at once from any
			// state, including while a packet or sub-function is still pending.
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
					case States.notStarted:
						// Init Progress Info
						progressData.StartPerc = 10;
						// Progress steps are keyed by the waiting states, so GetProgressInfo can
						// map the current state to its share of the bar.
						progressData.AddStep((int)States.waitingStandardParameter, 30, dictionary.Text("roland_sId_69"));
						progressData.AddStep((int)States.waitingReload, 10, dictionary.Text("103"));
						// Only created here; its communication runs in waitingBaseData through
						// repeated DoJob calls.
						changeCounterLoader = 
						  new SpecialCommFunctionChangeCounterP3(commServer,
							context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
						state = States.waitingBaseData;
						break;
					case States.waitingBaseData:
						changeCounterLoader.DoJob();
						if (changeCounterLoader.CommFunctionState == JobStates.done)
						{
							P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
							if (changeCounterLoader.Success)
							{
								// Change Counter sind jetzt auch in der Geräte-Instanz verfügbar
								changeCounters = changeCounterLoader.ChangeCounterList;
								for (int counterNo = 0; counterNo < changeCounters.Count; counterNo++)
								{ // counter werden auf den aktuellen Stand gesetzt
									ChangeCounter counter = (ChangeCounter)changeCounters[counterNo];
									// Each prediction starts at the counter's current device value
									// and is raised in standardParameter for items that change a
									// parameter of its group.
									counter.ExpectedAfterDownload = counter.CounterInstance;
								}

								state = States.standardParameter;
							}
							else
							{
								// Error text is "E", the numeric comm status, a newline, then the
								// loader's message.
								lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
								state = States.doneError;
							}
						}
						break;
					case States.standardParameter:
						comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
						// CommIndex is the item's position in this packet and is used later to
						// read that item's status from the reply.
						items = getDownloadItemList();
						for (int i = 0; i < items.Count; i++)
						{
							upDownloadItemP3 uI = items[i] as upDownloadItemP3;
							VvoG3Transaction t = uI.LinkedTransaction;
							uI.CommIndex = i;
							// A sub-index of 0 adds the whole transaction index without a
							// sub-index.
							if (uI.SubIndex == 0)
								comm.AddParameterG3(uI.CommIndex, t.Index);
							else
								comm.AddParameterG3(uI.CommIndex, t.Index, uI.SubIndex);
							uI.SetDownloadData(comm, devData);
							// ChangeCounter-Erwartungswert aktualisieren
							foreach (upDownloadItemP3.ContentInfo contentInfo in uI.ParameterContentInfo)
							{
								Parameter param = parList.Items.GetItemByName(contentInfo.ParameterName);
								string counterName = (string)param.GetPropertyValue("ChangeCounterGroup", "");
								if (counterName != "")
								{ // the parameter has a change counter
									ChangeCounter chgCnt = changeCounters.GetItem(counterName);
									if (chgCnt != null)
									{
										InstanceVariable parVar = onlineData.GetVariable(contentInfo.ParameterName);
										if (parVar != null)
										{ // counter not got after download if the parameter value is not changed
											// A counter is raised only if the value to write
											// differs from the online value. The break leaves the
											// whole content loop, so each item raises at most one
											// counter. For example, if an item changes A in group
											// X and B in group Y, only X is incremented.
											if (contentInfo.Value != parVar.ValueStr)
											{
												chgCnt.ExpectedAfterDownload++;
												break; // increment only one time by download item
											}
										}
									}
									else
										System.Diagnostics.Debug.WriteLine("Unknown ChangeCounter " + counterName);
								}
							}
						}
						state = States.waitingStandardParameter;
						break;
					case States.waitingStandardParameter:
						// comm.GetProgress gives the fraction of this packet that has been
						// transferred.
						progress = progressData.GetProgressInfo((int)state, (double)comm.GetProgress(), jobType);
						if (comm.PollAsync())
						{// Communication finished
							commStatus = comm.GetCommStatus();
							// A device error code still counts as a finished download:
							// per-parameter errors are logged, and the job goes on to the
							// modification date.
							if ((commStatus == (int)NetCommWrapper.VVOCommState.OK) || (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode))
							{
								if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
								{
									for (int i = 0; i < items.Count; i++)
									{ // prüfen ob der Fehler einen parameter betrifft
										upDownloadItemP3 uI = items[i] as upDownloadItemP3;
										// Items whose DownloadException is "2" are not logged even
										// when their status is not OK.
										if ((comm.GetParameterStatus(uI.CommIndex) != (int)NetCommWrapper.VVOCommState.OK) && (uI.DownloadException != "2"))
										{
											string errorInfo = uI.GetErrorInfo(comm, parList, context, devData, dictionary, transactionsList);
											if (errorInfo != "")
												errorLogger.Add(errorInfo);
										}
									}
								}
								else
								{
									// Variables are marked allDataLoaded only when the whole
									// packet returned OK.
									for (int i = 0; i < items.Count; i++)
									{ // the variable is written to the device so it is valid now
										upDownloadItemP3 uI = items[i] as upDownloadItemP3;
										for (int j = 0; j < uI.ParameterContentInfo.Length; j++)
										{
											InstanceVariable var = devData.GetVariable(uI.ParameterContentInfo[j].ParameterName);
											if (var != null)
												var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
										}
									}
								}
								state = States.modificationDate;
								// This is provisional; the final result is set by the reload step.
								Success = true;
							}
							else
							{
								lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
								state = States.doneError;
							}
						}
						break;
					case States.modificationDate:
						// The modification date is written to the device with the download
						// operation.
						modificationDate =
									new SpecialCommFunctionModificationDateP3(commServer,
																			 context,
																			 SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList);
						state = States.waitingModificationDate;
						break;
					case States.waitingModificationDate:
						modificationDate.DoJob();
						if (modificationDate.CommFunctionState == JobStates.done)
						{
							if (modificationDate.Success)
							{
								state = States.reload;
							}
							else
							{
								lastError = "E" + modificationDate.CommStatus.ToString() + "\n" + modificationDate.ErrorMessage;
								state = States.doneError;
							}
						}
						break;
					case States.reload:
						// Change Count prediction write in Data Container
						for (int counterNo = 0; counterNo < changeCounters.Count; counterNo++)
						{ // counter werden auf den aktuellen Stand gesetzt
							ChangeCounter counter = (ChangeCounter)changeCounters[counterNo];
							// Only counters marked as predictable are written. GetVariable is not
							// null-checked, so each such counter name must exist in devData.
							if (counter.PredictionForDownloadApplicable)
							{
								devData.GetVariable(counter.Name).ValueLong = counter.ExpectedAfterDownload;
								devData.GetVariable(counter.Name).Status = InstanceVariables.InstanceDataStatusTypes.validModified;
							}
						}
						DtmMethodsBase dtm = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
						// Post-write actions are invoked by function name, in list order, after
						// the device write and before the reload.
						for (int i = 0; i < postWriteActions.Count; i++)
						{
							dtm.InvokeFunction((string)postWriteActions[i], new DtmMethodArgument(devData, context, dictionary, 0), null);
						}

						// start reloadJob
						JobRequestData reloadParam = new JobRequestData();
						// A synchronized download reloads through a full uploadGui job. A
						// single-mode download reloads only the page's parameters through
						// uploadGuiNonSync.
						if (synchronizedMode)
						{ // Download wurde im Synch-Mode gestartet
							reloadParam.JobType = CommJob.JobTypes.uploadGui;
						}
						else
						{ // Download wurde im Single-Mode gestartet
							reloadParam.JobType = CommJob.JobTypes.uploadGuiNonSync;
							reloadParam.SpecificData = pageParameterList;
						}
						reloadJob = CommJobFactoryP3.Upload(reloadParam, commServer, devData, parList, transactionsList, context, dictionary, synchronizedMode);
						state = States.waitingReload;
						break;
					case States.waitingReloadChangeCounter:
						changeCounterLoader.DoJob();
						if (changeCounterLoader.CommFunctionState == JobStates.done)
						{
							P3Functions reloadFunctions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
							if (changeCounterLoader.Success)
							{
								// falls der ChangeCounter nicht verfügbar ist, muss der Standardwert geladen werden
								SpecialCommFunctionChangeCounter chgCounterLoader = changeCounterLoader;
								CommJobUploadP3.SetStateForUnknownParameter(devData, parList, chgCounterLoader.ChangeCounterList);
							}
							state = States.doneOk;
						}
						break;
					case States.waitingReload:
						// The reload percent is divided by 100 to get the same 0–1 fraction that
						// comm.GetProgress supplies.
						progress = progressData.GetProgressInfo((int)state, reloadJob.Progress.Percent / 100d, jobType);

						reloadJob.DoJob();
						if (reloadJob.JobState == CommJob.JobStates.done)
						{
							Success = reloadJob.Success;
							if (Success)
							{
								state = States.doneOk;
								// devData is replaced by the reloaded variables, so later reads
								// use the device's values.
								devData = reloadJob.GetVariables();
							}
							else
							{
								lastError = reloadJob.GetLastError();
								state = States.doneError;
							}
						}
						break;
					case States.doneOk:
						// Terminal states run again on every later call, setting progress to 100
						// each time.
						progress = new ProgressInfo(jobType, "", 100, false);
						Success = true;
						jobDone = true;
						break;
					case States.doneError:
						progress = new ProgressInfo(jobType, "", 100, false);
						Success = false;
						jobDone = true;
						break;
				} // end switch (state)
			}
		}
		#endregion
	}
}
