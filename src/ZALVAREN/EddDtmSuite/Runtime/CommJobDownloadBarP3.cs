/*
 * Downloads a device's parameters as a step-by-step state machine, where each call to doJob runs
 * one step and the caller keeps calling until jobDone is set. The steps run in order: read the
 * change counters, optionally switch slave activation, then pre-download actions, the standard
 * parameter download, two linearization tables, an optional device address change, and finally a
 * reload upload. The change counter list loaded at the start is shared by all later steps. Each
 * counter's expected value is raised as changed parameters are written, sub-functions check the
 * list to decide whether they must run, and the reload step writes the predicted values back into
 * devData. Each sub-job is created in one state and polled in the next "waiting" state until it
 * reports done.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Job zum Download aller Parameter des P3, die im Event GeneralScriptDoDownload definiert sind.
	/// </summary>
	public class CommJobDownloadBarP3 : CommJobDownloadP3
	{
		/// <summary>
		/// Only the case matching this field runs per doJob call, so the field alone carries the
		/// job's position between calls.
		/// </summary>
		private States state = States.notStarted;
		/// <summary>
		/// Built in changeSlaveActivation and polled in waitChangeSlaveActivation; it stays null
		/// when that step is skipped.
		/// </summary>
		protected CommJobSlaveActivation slaveActivation;
		/// <summary>
		/// Built in linTableDif and polled in waitingLinTableDif.
		/// </summary>
		protected SpecialCommFunctionSensLintableP3 sensLintab = null;
		/// <summary>
		/// Built in preDownloadActions and polled in waitingPreDownloadActions.
		/// </summary>
		private SpecialCommFunctionPreDownloadBarP3 specialPreDownloads;

		/// <summary>
		/// The base constructor receives the same arguments, and this body then sets its fields on
		/// this instance. The request's SpecificData is also parsed to get the page list and sync
		/// mode, which only matter when the reload job is built.
		/// </summary>
		public CommJobDownloadBarP3(JobRequestData initData,
			NetCommWrapper commServer,
			InstanceVariables devData,
			Parameters parList,
			Transactions transactionsList,
			DtmContext context,
			TextProvider dictionary,
			InstanceVariables onlineData,
			bool downloadOnlyChangedParameter)
			: base(initData,
				   commServer,
				   devData,
				   parList,
				   transactionsList,
				   context,
				   dictionary,
				   onlineData,
				   downloadOnlyChangedParameter)
		{
			this.jobType = JobTypes.downloadGui;
			this.deviceName = "";
			this.changeCounter = new int[5];
			this.items = new ArrayList();
			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;
			this.context = context;
			this.onlineData = onlineData;
			this.downloadOnlyChangedParameter = downloadOnlyChangedParameter;
			this.postWriteActions = new ArrayList();
			this.lintab = null;
			// The page parameter list is passed on only to the non-synchronized reload job; in
			// synchronized mode it is not used.
			DownloadRequestInfo downloadRequestInfo = DownloadRequestInfo.DeSerialize(initData.SpecificData);
			this.pageParameterList = downloadRequestInfo.PageParameterList;
			this.synchronizedMode = downloadRequestInfo.SynchronizedMode;  // false == asynchron
		}

		protected override void doJob()
		{
			// The cancel check comes before the switch, so a release request stops the job at
			// whatever step it has reached. Any sub-job in progress is simply no longer polled,
			// and the job ends failed with "Canceled".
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
					// Progress starts at 10 percent. The steps are registered with weights 5, 30,
					// 30, 5 and 10, keyed by the numeric state values that GetProgressInfo
					// receives later.
					progressData.StartPerc = 10;
					progressData.AddStep((int)States.waitingPreDownloadActions, 5.0, dictionary.Text("editor_sId_69"));
					progressData.AddStep((int)States.waitingStandardParameter, 30.0, dictionary.Text("editor_sId_69"));
					progressData.AddStep((int)States.waitingLinTable, 30.0, dictionary.Text("editor_sId_70"));
					progressData.AddStep((int)States.waitChangeDeviceAddress, 5, dictionary.Text("editor_sId_69"));
					progressData.AddStep((int)States.waitingReload, 10.0, dictionary.Text("103"));
					// The loader runs in upload mode, so the counters are read from the device
					// before anything is written.
					this.changeCounterLoader = new SpecialCommFunctionChangeCounterP3(commServer,
						context,
						SpecialCommFunctions.CommFunctionOperations.upload,
							devData,
							parList,
							transactionsList);
					state = States.waitingBaseData;
					break;

				case States.waitingBaseData:
					// Polled on each call; nothing advances until CommFunctionState reports done.
					changeCounterLoader.DoJob();
					if (changeCounterLoader.CommFunctionState == JobStates.done)
					{
						P3Functions p3F = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

						if (changeCounterLoader.Success)
						{
							this.changeCounters = changeCounterLoader.ChangeCounterList;
							for (int idx = 0; idx < this.changeCounters.Count; idx++)
							{
								ChangeCounter cc = (ChangeCounter)this.changeCounters[idx];
								// Each expected value starts at the counter's current value, and
								// the standardParameter step then adds to it. For example, a
								// counter at 7 with two written items that each hold a changed
								// parameter in its group ends at 9.
								cc.ExpectedAfterDownload = cc.CounterInstance;
							}

							// If CheckSilDownload refuses the download, the user is asked about a
							// reload instead. Yes skips every write and goes to reload; no ends
							// the job with doneError without setting lastError.
							bool download = p3F.CheckSilDownload(new DtmMethodArgument(devData, context, dictionary));
							if (download)
							{
								state = States.changeSlaveActivation;
							}
							else
							{
								bool reload = SilFunctions.SilDownloadQuestion(new DtmMethodArgument(devData, context, dictionary));
								if (reload)
									state = States.reload;
								else
									state = States.doneError;
							}
						}
						else
						{
							// The error text is "E", then the loader's comm status, a newline and
							// its error message.
							lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
							state = States.doneError;
						}
					}
					break;

				case States.changeSlaveActivation:
					// The slave activation sub-job blocks the GUI and sends no FDT progress of its
					// own.
					JobRequestData requestData = new JobRequestData();
					requestData.BlockingGui = true;
					requestData.SendFdtOnProgress = false;
					requestData.JobType = JobTypes.slaveActivation;
					requestData.GuiId = "unknown";

					XmlDocument doc = new XmlDocument();
					doc.LoadXml("<SlaveActivation/>");
					XmlElement elem = (XmlElement)doc.SelectSingleNode("SlaveActivation");
					// The activation attribute copies the device's
					// SensorSystemConfig_IsSlaveActive value as a string.
					elem.SetAttribute("activation", devData.Variables["SensorSystemConfig_IsSlaveActive"].ValueStr);
					elem.SetAttribute("reload", "0"); // nativ bei bar nicht ber√ºcksichtigt.
					string xmlCommandData = doc.InnerXml.ToString();
					requestData.SpecificData = xmlCommandData;

					slaveActivation = new CommJobSlaveActivation(requestData, commServer, devData, parList, transactionsList, context, dictionary);

					// When ActivationRequired is false, no polling state is entered and the job
					// goes straight to the pre-download actions.
					if (slaveActivation.ActivationRequired())
						state = States.waitChangeSlaveActivation;
					else
						state = States.preDownloadActions;
					break;

				case States.waitChangeSlaveActivation:
					// The sub-job reports no fraction, so a fixed 0.5 is used for this step.
					progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
					slaveActivation.DoJob();
					if (slaveActivation.JobState == JobStates.done)
					{
						// Both outcomes continue to the pre-download actions, and the sub-job's
						// result is not stored in Success or lastError.
						if (slaveActivation.Success)
						{
							state = States.preDownloadActions;
						}
						else
						{
							state = States.preDownloadActions;
						}
					}
					break;

				case States.preDownloadActions:
					specialPreDownloads = new SpecialCommFunctionPreDownloadBarP3(commServer,
						context,
						SpecialCommFunctions.CommFunctionOperations.download,
						devData,
						dictionary,
						transactionsList);

					// DownloadRequired checks the change counters loaded earlier to decide whether
					// the pre-download writes are needed.
					if (specialPreDownloads.DownloadRequired(this.changeCounters))
						state = States.waitingPreDownloadActions;
					else
						state = States.standardParameter;
					break;

				case States.waitingPreDownloadActions:
					specialPreDownloads.DoJob();
					if (specialPreDownloads.CommFunctionState == JobStates.done)
					{
						// Success is taken from the pre-download function, and on failure its
						// message becomes the job's lastError.
						this.Success = specialPreDownloads.Success;
						if (!this.Success)
						{
							this.lastError = specialPreDownloads.ErrorMessage;
							state = States.doneError;
						}
						else
						{
							state = States.standardParameter;
						}
					}
					break;

				case States.standardParameter:
					comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

					// Items f√ºr die Kommunikations- Schicht zusammenbauen
					items = getDownloadItemList();
					// Each item's CommIndex is its position in this list. The waiting step uses
					// that index to look up the per-parameter status in the packet reply.
					for (int idx = 0; idx < items.Count; idx++)
					{
						upDownloadItemP3 item = items[idx] as upDownloadItemP3;
						VvoG3Transaction transaction = item.LinkedTransaction;

						item.CommIndex = idx;
						// A subindex of 0 addresses the whole transaction; any other value
						// addresses only that subindex.
						if (item.SubIndex == 0)
							comm.AddParameterG3(item.CommIndex, transaction.Index);
						else
							comm.AddParameterG3(item.CommIndex, transaction.Index, item.SubIndex);

						item.SetDownloadData(comm, devData);

						// GeraetezaehlerIncrement via Transaction ermitteln
						foreach (upDownloadItemP3.ContentInfo parameterContentInfo in item.ParameterContentInfo)
						{
							// A parameter whose ChangeCounterGroup property is empty belongs to no
							// counter and is skipped.
							Parameter param = parList.Items.GetItemByName(parameterContentInfo.ParameterName);
							string counterName = (string)param.GetPropertyValue("ChangeCounterGroup", "");
							if (counterName != "")
							{
								ChangeCounter cc = this.changeCounters.GetItem(counterName);
								if (cc != null)
								{
									// The value being written is compared with the online copy
									// last read from the device. Only a differing value counts as
									// a change.
									InstanceVariable orig = this.onlineData.GetVariable(parameterContentInfo.ParameterName);
									if (orig != null)
									{
										// wurde der Parameter ge√§ndert und m√ºsste im ge√§ndert gezaehlten GeraeteZaehler gez√§hlt werden?
										if (parameterContentInfo.Value != orig.ValueStr)
										{
											cc.ExpectedAfterDownload++;
											// The break ends the check for this item after its
											// first counted change, so one item raises at most one
											// counter by one.
											break;
										}
									}
								}
								else
									Debug.WriteLine("Unknown ChangeCounter " + counterName);
							}
						}
					} // for (int idx = 0; idx < items.Count; idx++)

					state = States.waitingStandardParameter;
					break;

				case States.waitingStandardParameter:
					// The packet's own progress fraction drives this step's share of the overall
					// progress bar.
					progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
					if (comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();
						// Both OK and VVOErrorCode count as completion, and either one sets
						// Success and moves on to the lin table. With VVOErrorCode, each item
						// whose individual status is not OK is logged, except items whose
						// DownloadException is "2".
						if (commStatus == (int)NetCommWrapper.VVOCommState.OK || commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
						{
							if ((int)NetCommWrapper.VVOCommState.VVOErrorCode == commStatus)
							{
								// write part
								for (int idx = 0; idx < items.Count; idx++)
								{
									upDownloadItemP3 item = items[idx] as upDownloadItemP3;
									if (comm.GetParameterStatus(item.CommIndex) != (int)NetCommWrapper.VVOCommState.OK)
									{
										if (item.DownloadException != "2")
										{
											string errorText = item.GetErrorInfo(comm, parList, context, devData, dictionary, transactionsList);
											if (errorText != "") this.errorLogger.Add(errorText);
										}
									}

								}
							}
							else
							{
								// Only on full OK is every written variable in devData marked
								// allDataLoaded. In the VVOErrorCode case, statuses are left as
								// they were.
								for (int idx = 0; idx < items.Count; idx++)
								{
									upDownloadItemP3 item = items[idx] as upDownloadItemP3;
									for (int ii = 0; ii < item.ParameterContentInfo.Length; ii++)
									{
										InstanceVariable orig = devData.GetVariable(item.ParameterContentInfo[ii].ParameterName);
										if (orig != null)
											orig.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
									}
								}
							}
							state = States.linTable;
							Success = true;
						}
						else
						{
							// Any other comm status ends the job, using the same "E" plus status
							// plus newline plus text format.
							lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
							state = States.doneError;
						}
					}
					break;

				case States.linTable:
					// The table is built from the LinTabX and LinTabY arrays. It is downloaded
					// only when DownloadRequired, checked against the change counters, says so.
					lintab = new SpecialCommFunctionLintableP3(commServer,
						context,
						SpecialCommFunctions.CommFunctionOperations.download,
						128,
						(InstanceVariableArray)devData.Variables["LinTabX"],
						(InstanceVariableArray)devData.Variables["LinTabY"],
						dictionary);
					if (lintab.DownloadRequired(this.changeCounters))
						state = States.waitingLinTable;
					else
						state = States.linTableDif;
					break;

				case States.waitingLinTable:
					progress = progressData.GetProgressInfo((int)state, lintab.Progress, jobType);
					lintab.DoJob();
					if (lintab.CommFunctionState == JobStates.done)
					{
						if (lintab.Success)
						{
							state = States.linTableDif;
						}
						else
						{
							lastError = lintab.ErrorMessage;
							state = States.doneError;
						}
					}
					break;

				case States.linTableDif:
					sensLintab = new SpecialCommFunctionSensLintableP3(commServer,
						context,
						SpecialCommFunctions.CommFunctionOperations.download,
						128,
						(InstanceVariableArray)devData.Variables["SensLinTabX"],
						(InstanceVariableArray)devData.Variables["SensLinTabY"],
						dictionary);
					// EndValue is set before DownloadRequired is called.
					sensLintab.EndValue = 10000.0;
					if (sensLintab.DownloadRequired(this.changeCounters))
						state = States.waitingLinTableDif;
					else
						state = States.changeDeviceAddress;
					break;

				case States.waitingLinTableDif:
					progress = progressData.GetProgressInfo((int)state, sensLintab.Progress, jobType);
					sensLintab.DoJob();
					if (sensLintab.CommFunctionState == JobStates.done)
					{
						if (sensLintab.Success)
						{
							state = States.changeDeviceAddress;
						}
						else
						{
							lastError = sensLintab.ErrorMessage;
							state = States.doneError;
						}
					}
					break;

				case States.changeDeviceAddress:
					ZalvarenSubDeviceId zalvarenSubDevice = new ZalvarenSubDeviceId(context.DeviceTypeId);
					P3Functions pF = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

					// By operator precedence, the condition reads as PB bus, or HART device with
					// HartVisible true. Every other device skips straight to reload.
					if (zalvarenSubDevice.BusType == ZalvarenSubDeviceId.BusTypes.pb
						|| zalvarenSubDevice.IsHartDevice() && pF.HartVisible(new DtmMethodArgument(devData, context, dictionary, 0)))
					{
						JobRequestData jobRequestData = new JobRequestData();
						jobRequestData.BlockingGui = true;
						jobRequestData.SendFdtOnProgress = false;
						jobRequestData.JobType = JobTypes.changeDeviceAddress;
						jobRequestData.GuiId = "unknown";

						XmlDocument changeAddressSpecificData = new XmlDocument();
						changeAddressSpecificData.LoadXml("<ChangeDeviceAddress subJob=\"changeAddress\" />");
						// PB passes only bustype and address. HART also passes loopCurrentMode.
						if (zalvarenSubDevice.BusType == ZalvarenSubDeviceId.BusTypes.pb)
						{
							changeAddressSpecificData.DocumentElement.SetAttribute("bustype", "PB_DPV1");
							changeAddressSpecificData.DocumentElement.SetAttribute("address", devData.GetVariable("PA_PB_DeviceAddress_Data").ValueStr);
						}
						else if (zalvarenSubDevice.IsHartDevice())
						{
							changeAddressSpecificData.DocumentElement.SetAttribute("bustype", "HART");
							changeAddressSpecificData.DocumentElement.SetAttribute("address", devData.GetVariable("HartAddress").ValueStr);
							changeAddressSpecificData.DocumentElement.SetAttribute("loopCurrentMode", devData.GetVariable("LoopCurrentMode").ValueStr);
						}
						jobRequestData.SpecificData = changeAddressSpecificData.OuterXml;
						changeAddressP3 = new CommJobChangeDeviceAddressP3(jobRequestData, commServer, devData, parList, transactionsList, context, dictionary);

						if (changeAddressP3.UpDnloadRequired()) // Messoszillator ist Eigent√ºmer
							state = States.waitChangeDeviceAddress;
						else
							state = States.reload;
					}
					else
					{
						state = States.reload;
					}
					break;

				case States.waitChangeDeviceAddress:
					progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
					changeAddressP3.DoJob();
					if (changeAddressP3.JobState == JobStates.done)
					{
						if (changeAddressP3.Success)
						{
							state = States.reload;
						}
						else
						{
							// A failed address change is logged to errorLogger but still continues
							// to reload, so the overall job can still end with Success true.
							string errorText = changeAddressP3.GetLastError();
							if (errorText != "") this.errorLogger.Add(errorText);
							state = States.reload;  // 4167 Wird nicht als Fehler angesehen.
						}
					}
					break;

				case States.reload:
					// Counters that allow a prediction get their expected value written into
					// devData and marked validModified. Using the earlier example, the counter
					// variable becomes 9.
					for (int idx = 0; idx < changeCounters.Count; idx++)
					{
						ChangeCounter cc = (ChangeCounter)changeCounters[idx];

						if (cc.PredictionForDownloadApplicable)
						{
							devData.GetVariable(cc.Name).ValueLong = cc.ExpectedAfterDownload;
							devData.GetVariable(cc.Name).Status = InstanceVariables.InstanceDataStatusTypes.validModified;
						}
					}

					DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

					// Post-write actions are function names invoked in list order through the
					// function set of the context's namespace.
					for (int idx = 0; idx < postWriteActions.Count; idx++)
					{
						functions.InvokeFunction((string)postWriteActions[idx], new DtmMethodArgument(devData, context, dictionary, 0), null);
					}

					JobRequestData reloadRequestData = new JobRequestData();
					// Synchronized mode reloads with uploadGui. Otherwise uploadGuiNonSync is
					// used, limited to the page parameter list.
					if (synchronizedMode)
					{
						reloadRequestData.JobType = JobTypes.uploadGui;
					}
					else
					{
						reloadRequestData.JobType = JobTypes.uploadGuiNonSync;
						reloadRequestData.SpecificData = pageParameterList;
					}
					reloadJob = CommJobFactoryP3.Upload(reloadRequestData,
						commServer,
						devData,
						parList,
						transactionsList,
						context,
						dictionary,
						synchronizedMode);
					state = States.waitingReload;
					break;

				// On success, the modification date is written and states are set for unknown
				// parameters. Either way the job then finishes with doneOk.
				case States.waitingReloadChangeCounter:
					changeCounterLoader.DoJob();
					if (changeCounterLoader.CommFunctionState == JobStates.done)
					{
						P3Functions p3F = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
						if (changeCounterLoader.Success)
						{
							changeCounterLoader.SetModificationDate(devData);
							CommJobUploadP3.SetStateForUnknownParameter(devData, parList, changeCounterLoader.ChangeCounterList);
						}
						state = States.doneOk;
					}
					break;

				case States.waitingReload:
					// The reload job reports a percentage, so it is divided by 100 to give the
					// fraction GetProgressInfo expects.
					this.progress = progressData.GetProgressInfo((int)this.state, this.reloadJob.Progress.Percent / 100.0, this.jobType);
					this.reloadJob.DoJob();
					if (this.reloadJob.JobState == CommJob.JobStates.done)
					{
						this.Success = this.reloadJob.Success;
						if (!this.Success)
						{
							lastError = reloadJob.GetLastError();
							state = States.doneError;
						}
						else
						{
							state = States.doneOk;
							// On success, devData is replaced by the variables the reload job
							// returns.
							devData = reloadJob.GetVariables();
						}
					}
					break;

				case States.doneOk:
					// The terminal states set progress to 100 and jobDone, and further calls just
					// set the same values again.
					this.progress = new ProgressInfo(this.jobType, "", 100, false);
					this.Success = true;
					this.jobDone = true;
					break;

				case States.doneError:
					this.progress = new ProgressInfo(this.jobType, "", 100, false);
					this.Success = false;
					this.jobDone = true;
					break;
			} // switch

		} // doJob

		/// <summary>
		/// The numeric values act as progress step keys for AddStep and GetProgressInfo, so
		/// changing a value moves that step's progress weighting.
		/// </summary>
		private enum States
		{
			notStarted = 0,
			changeSlaveActivation = 1,
			waitChangeSlaveActivation = 2,
			initBaseData = 3,
			waitingBaseData = 4,
			preDownloadActions = 5,
			waitingPreDownloadActions = 6,
			standardParameter = 7,
			waitingStandardParameter = 8,
			linTable = 9,
			waitingLinTable = 10,
			linTableDif = 11,
			waitingLinTableDif = 12,
			changeDeviceAddress = 13,
			waitChangeDeviceAddress = 14,
			reload = 15,
			waitingReloadChangeCounter = 16,
			waitingReload = 17,
			modificationDate = 18,
			waitingModificationDate = 19,
			doneOk = 20,
			doneError = 21,
		}
	}
}
