/*
 * Downloads edited parameters to a device as a state machine that advances one step per call to
 * doJob. It first uploads the device's change counters, then sends all download items in one
 * packet, then starts an upload job to reload the device, and it finishes when that job does. The
 * change counters read at the start are raised for each changed item in the packet, so that after
 * a write the predicted counter values can be placed in devData before reloading. The fields
 * state, comm, items, changeCounters and reloadJob carry data between steps, so each case relies
 * on the earlier ones having run.
 */
using System;
using System.Collections;

using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Callers must keep calling doJob until jobDone is set; each call makes at most one state
	/// transition, and the waiting states stay put until their operation reports completion.
	/// </summary>
	public class CommJobDownloadBar1xP3 : CommJobDownloadP3
	{
		private enum States
		{
			notStarted,                                 // Noch nicht gestartet
			initBaseData,                               // Tabellen holen
			waitingBaseData,                            // Tabellen holen
			standardParameter,                          // Standardparameter schreiben
			waitingStandardParameter,                   // Standardparameter schreiben warten
			reload,                                     // Parameter neu aus dem Slave holen
			waitingReloadChangeCounter,
			waitingReload,
			modificationDate,                           // ModifikationsDatum aktualisieren (wird noch nicht verwendet)
			waitingModificationDate,                    // ModifikationsDatum aktualisieren warten (wird noch nicht verwendet)
			doneOk,                                     // Fertig - OK
			doneError,                                  // Fertig - mit Fehler
		}
		private States state = States.notStarted;
		protected CommJobSlaveActivation slaveActivation = null;
		protected SpecialCommFunctionSensLintableP3 sensLintab = null;

		/// <summary>
		/// Deserializes the job's specific data into a DownloadRequestInfo to take the page
		/// parameter list and the synchronized mode, which later choose the kind of reload job; the
		/// remaining fields start empty, with no lint table.
		/// </summary>
		public CommJobDownloadBar1xP3(JobRequestData initData,
			NetCommWrapper commServer,
			InstanceVariables devData,
			Parameters parList,
			Transactions transactionsList,
			DtmContext context,
			TextProvider dictionary,
			InstanceVariables onlineData,
			bool downloadOnlyChangedParameter)
			: base(initData, commServer, devData, parList, transactionsList, context, dictionary, onlineData, downloadOnlyChangedParameter)
		{
			jobType= CommJob.JobTypes.downloadGui;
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
			DownloadRequestInfo requestData = DownloadRequestInfo.DeSerialize(initData.SpecificData);
			this.pageParameterList = requestData.PageParameterList;
			this.synchronizedMode = requestData.SynchronizedMode;
		}

		protected override void doJob()
		{
			// Cancellation is checked before every step, so a release request ends the job at once
			// with Success false, even while a packet or reload job is still running.
			if (releaseRequest) {
				state = States.doneError;
				lastError = "Canceled";
				success = false;
				jobDone = true;
				return;
			}
			switch (state) {
				case States.notStarted:
					// Reserves the first 10 percent and registers weighted steps keyed by the two
					// waiting states' numbers, so that later GetProgressInfo calls for those
					// states can find their share.
					progressData.StartPerc = 10;
					progressData.AddStep((int)States.waitingStandardParameter, 30, dictionary.Text("jdoe_sId_69"));
					progressData.AddStep((int)States.waitingReload, 10, dictionary.Text("103"));

					// The change-counter upload is driven one step per call in waitingBaseData.
					changeCounterLoader = new SpecialCommFunctionChangeCounterP3(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload,
						devData, parList, transactionsList);

					state = States.waitingBaseData;
					break;

				case States.waitingBaseData:
					changeCounterLoader.DoJob();
					if (changeCounterLoader.CommFunctionState == CommJob.JobStates.done) {
						P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

						if (changeCounterLoader.Success) {
							changeCounters = changeCounterLoader.ChangeCounterList;
							// Each counter's expected value starts at its current instance value;
							// the packet-building step raises it for each changed item.
							for (int i = 0; i < changeCounters.Count; i++) {
								((ChangeCounter)changeCounters[i]).ExpectedAfterDownload = ((ChangeCounter)changeCounters[i]).CounterInstance;
							}
							state = States.standardParameter;
						}
						else {
							// The error text is "E", the numeric comm status, a newline and the
							// loader's message.
							lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
							state = States.doneError;
						}
					}
					break;

				case States.standardParameter:
					comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
					// comm and items stay in fields because the waiting state reads per-item
					// status back from the same packet.
					items = getDownloadItemList();

					// Parameter in das Kommunikationspaket legen
					for (int i = 0; i < items.Count; i++) {
						upDownloadItemP3 di = items[i] as upDownloadItemP3;
						VvoG3Transaction trans = di.LinkedTransaction;

						// CommIndex ties each item to its slot in the packet, so its status can be
						// read by that index after the reply.
						di.CommIndex = i;
						// A SubIndex of 0 adds the transaction by index alone; any other value
						// addresses that subindex.
						if (di.SubIndex == 0) comm.AddParameterG3(di.CommIndex, trans.Index);
						else comm.AddParameterG3(di.CommIndex, trans.Index, di.SubIndex);
						di.SetDownloadData(comm, this.devData);

						#region ChangeCounter
						// Raises at most one counter by one per item. The first parameter whose
						// value differs from onlineData and whose group has a known counter
						// increments that counter, and the break leaves the loop. Example: an item
						// with two changed parameters in group A raises A by 1, not 2. Parameters
						// with no group, an unknown group or no online variable are skipped.
						foreach (upDownloadItemP3.ContentInfo content in di.ParameterContentInfo) {
							Parameter par = parList.Items.GetItemByName(content.ParameterName);
							string groupName = (string)par.GetPropertyValue("ChangeCounterGroup", "");
							if (groupName != "") {
								ChangeCounter counter = changeCounters.GetItem(groupName);
								if (counter != null) {
									InstanceVariable varToBeSend = onlineData.GetVariable(content.ParameterName);
									if (varToBeSend != null) {
										if (content.Value != varToBeSend.ValueStr) {
											counter.ExpectedAfterDownload++;
											break;
										}
									}
								}
								else {
									System.Diagnostics.Debug.WriteLine("Unknown ChangeCounter " + groupName);
								}
							}
						}
						#endregion
					}

					state = States.waitingStandardParameter;
					break;

				case States.waitingStandardParameter:
					// Progress is refreshed on every poll from the packet's own completion
					// fraction.
					progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

					if (comm.PollAsync()) {
						commStatus = comm.GetCommStatus();
						// A slave error code still counts as a finished write: rejected parameters
						// are logged, Success is set and the job goes on to reload. Only other
						// statuses fail the job.
						if (commStatus == (int)NetCommWrapper.VVOCommState.OK || commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode) {
							// parse response (Status from slave)
							if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode) {
								// Parameter hat Fehler gemeldet
								for (int i = 0; i < items.Count; i++) {
									upDownloadItemP3 di = items[i] as upDownloadItemP3;
									if (comm.GetParameterStatus(di.CommIndex) != 0 && di.DownloadException != "2") {
										string errMsg = di.GetErrorInfo(comm, parList, context, devData, dictionary, transactionsList);
										if (errMsg != "") errorLogger.Add(errMsg);
									}
								}
							}
							else {
								// Parameter wurden alle OK gemeldet
								for (int i = 0; i < items.Count; i++) {
									upDownloadItemP3 di = items[i] as upDownloadItemP3;
									for (int j = 0; j < di.ParameterContentInfo.Length; j++) {
										InstanceVariable var = devData.GetVariable(di.ParameterContentInfo[j].ParameterName);
										if (var != null)
											var.Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
									}
								}
							}
							state = States.reload;
							Success = true;
						}
						else {
							lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
							state = States.doneError;
						}
					}
					break;

				case States.reload:
					// For counters marked as applicable, the predicted values are written into
					// devData with status validModified before the reload starts.
					for (int i = 0; i < changeCounters.Count; i++) {
						ChangeCounter c = (ChangeCounter)changeCounters[i];
						if (c.PredictionForDownloadApplicable) {
							devData.GetVariable(c.Name).ValueLong = c.ExpectedAfterDownload;
							devData.GetVariable(c.Name).Status = InstanceVariables.InstanceDataStatusTypes.validModified;
						}
					}

					// Each post-write action is a function name, invoked through the context's
					// function namespace with devData, context and dictionary.
					DtmMethodsBase downloadPostWriteFunctions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
					for (int i = 0; i < postWriteActions.Count; i++) {
						downloadPostWriteFunctions.InvokeFunction((string)postWriteActions[i],
								new DtmMethodArgument(this.devData, this.context, this.dictionary, 0), null);
					}
					// Neuladen starten
					JobRequestData newSlaveData = new JobRequestData();
					// Synchronized mode reloads with a plain GUI upload; otherwise a
					// non-synchronized upload is given the page parameter list as its specific
					// data.
					if (synchronizedMode) {
						newSlaveData.JobType = CommJob.JobTypes.uploadGui;
					}
					else {
						newSlaveData.JobType = CommJob.JobTypes.uploadGuiNonSync;
						newSlaveData.SpecificData = pageParameterList;
					}
					reloadJob = CommJobFactoryP3.Upload(newSlaveData, commServer, devData, parList, transactionsList, context, dictionary, synchronizedMode);
					state = States.waitingReload;
					break;

				case States.waitingReloadChangeCounter:
					changeCounterLoader.DoJob();
					if (changeCounterLoader.CommFunctionState == CommJob.JobStates.done) {
						P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
						if (changeCounterLoader.Success) {
							CommJobUploadP3.SetStateForUnknownParameter(devData, parList, changeCounterLoader.ChangeCounterList);
						}
						state = States.doneOk;
					}
					break;

				case States.waitingReload:
					// The reload job's percent is scaled to a 0–1 fraction for the waitingReload
					// step's share.
					progress = progressData.GetProgressInfo((int)state, reloadJob.Progress.Percent / 100d, jobType);
					reloadJob.DoJob();
					if (reloadJob.JobState == JobStates.done) {
						Success = reloadJob.Success;
						if (!Success) {
							lastError = reloadJob.GetLastError();
							state = States.doneError;
						}
						else {
							state = States.doneOk;
							// On success devData is replaced with the reload job's variables.
							this.devData = reloadJob.GetVariables();
						}
					}
					break;

				case States.doneOk:
					// Both terminal states set jobDone and re-set Success, so it matches the final
					// state whatever earlier steps assigned.
					progress = new ProgressInfo(this.jobType, "", 100, false);      // 100% Done
					Success = true;
					jobDone = true;
					break;

				case States.doneError:
					progress = new ProgressInfo(this.jobType, "", 100, false);      // 100% Done
					Success = false;
					jobDone = true;
					break;
			}
		}
	}
}
