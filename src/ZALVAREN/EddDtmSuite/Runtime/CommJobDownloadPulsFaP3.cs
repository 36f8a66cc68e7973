/*
 * Downloads edited device parameters and then reads the device back, as a state machine that moves
 * forward one step on each doJob call. First it loads the change counters. Then it packs every
 * selected parameter into one download packet and predicts each counter's value after the
 * download. After that it may write the linearization table, the false signal suppression and the
 * false echo blob, and it may reload the false signal and specific parameters. Finally it writes
 * the predicted counters, runs the collected post-write actions and starts an upload job, whose
 * variables replace devData. Each "wait" state polls its sub-job until that sub-job reports done.
 */
using System;
using System.Collections;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using VvoCommWrapper;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class CommJobDownloadPulsFaP3: CommJob
	{
		/// <summary>
		/// Each waiting state polls the sub-operation created in the state just before it. The
		/// waiting states' integer values also serve as the progress-step keys registered in
		/// notStarted.
		/// </summary>
		enum States {notStarted, waitingBaseData, standardParameter, waitingStandardParameter,
					 linTable, waitingLinTable, falseSignalSuppression, waitFalseSignalSuppression,
					 falseEchoBlob, waitFalseEchoBlob, reloadFalseSignal, waitingReloadFalseSignal, 
					 postDownloadSpecialParameters, waitPostDownloadSpecialParameters,
					 reloadSpecificParameters, waitReloadSpecificParameters,
					 reload, waitingReloadChangeCounter, waitingReload, doneOk, doneError};
		States state = States.notStarted;
		
		/// <summary>
		/// Set only when the standard parameter packet finishes, so GetSpecificData sees its
		/// initial value if the job stopped before that point.
		/// </summary>
		protected int commStatus;	
		protected string deviceName = "";
		protected CommPacket comm;
		protected int[] changeCounter = new int[5];
		/// <summary>
		/// Filled in standardParameter. Each item's CommIndex is its slot in the packet, which
		/// waitingStandardParameter uses to read per-parameter statuses back.
		/// </summary>
		protected System.Collections.ArrayList items = new System.Collections.ArrayList();
		protected InstanceVariables devData;
		protected Parameters parList;
		protected Transactions transactionsList;
		protected DtmContext context;
		
		protected SpecialCommFunctionLintableP3 lintab = null;
		
		protected CommJob reloadJob;

		/// <summary>
		/// Loaded in waitingBaseData. It must be set before getDownloadItemList runs, because that
		/// method looks counters up by group.
		/// </summary>
		protected ChangeCounterArrayList changeCounters;
  		protected SpecialCommFunctionChangeCounterP3 changeCounterLoader;
		private SpecialCommFunctionReloadP3 specialReload;

		private CommJobFalseSignalP3 downloadFalseSignalP3;
		private CommJobEchoP3 loadFalseSignalP3;
		private RequestEchoCurvesP3 requestfSCurve; 
		private CommJobFalseEchoBlobP3 falseEchoBlob;
		
		/// <summary>
		/// Names of functions collected by getDownloadItemList, without duplicates, and invoked in
		/// the reload state after the writes.
		/// </summary>
		protected ArrayList postWriteActions;
		
		protected InstanceVariables onlineData;
		/// <summary>
		/// When true, a mismatched change counter no longer forces its group's parameters into the
		/// download; only modified parameters are sent.
		/// </summary>
		protected bool downloadOnlyChangedParameter;
		
		/// <summary>
		/// Sent as the upload request's specific data only when synchronizedMode is false.
		/// </summary>
		protected	string pageParameterList;
		protected bool synchronizedMode;
		
		// **************************
		// ** Constructor
		// **************************
		
		public CommJobDownloadPulsFaP3(JobRequestData initData, NetCommWrapper commServer, 
										InstanceVariables devData,
										Parameters parList, Transactions transactionsList, 								   
										DtmContext context,								   
					   					TextProvider dictionary, InstanceVariables onlineData, bool downloadOnlyChangedParameter): 
					   					base (initData, commServer, dictionary)
		{
		
			jobType = JobTypes.downloadGui; 
			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;
			this.context = context;
			this.onlineData = onlineData;
			this.downloadOnlyChangedParameter = downloadOnlyChangedParameter;
			lintab = null;
			// The request's specific data supplies both the page parameter list and the
			// synchronized flag used when the reload job is built.
			DownloadRequestInfo dri = DownloadRequestInfo.DeSerialize(initData.SpecificData);
			pageParameterList = dri.PageParameterList;
			synchronizedMode = dri.SynchronizedMode;
			postWriteActions = new ArrayList();
		}
		
		public bool SynchronizedMode 
		{
			get 
			{
				return synchronizedMode;
			}
		}
		
		// **************************
		// ** DoJob
		// **************************
		
		protected override void doJob()
		{
			// Checked before the state switch on every call, so a cancel ends the job at once with
			// "Canceled" from any state, without polling running sub-jobs again.
			if (releaseRequest)
			{
				state = States.doneError;
				this.lastError = "Canceled";
				Success = false;
				jobDone = true;
				return;
			}
			DtmMethodArgument arg;
			switch (state)
			{
				case States.notStarted:
					// Weights 10+10+10+10+10+5+35 add up to 90, which together with StartPerc 10
					// covers 100 percent.
					progressData.StartPerc = 10;
					progressData.AddStep((int)States.waitingStandardParameter, 10.0, dictionary.Text("staff_sId_69") );
					progressData.AddStep((int)States.waitingLinTable, 10.0, dictionary.Text("staff_sId_70")  );
					progressData.AddStep((int)States.waitFalseSignalSuppression, 10.0, dictionary.Text("staff_sId_69") );
					progressData.AddStep((int)States.waitFalseEchoBlob, 10.0, dictionary.Text("staff_sId_69") );
					progressData.AddStep((int)States.waitingReloadFalseSignal, 10.0, dictionary.Text("103") );
					progressData.AddStep((int)States.waitPostDownloadSpecialParameters, 5.0, dictionary.Text("staff_sId_69") );
					progressData.AddStep((int)States.waitingReload, 35.0, dictionary.Text("103") );
					// Created in download mode; the waitingBaseData state polls it until it
					// reports done.
					changeCounterLoader = new SpecialCommFunctionChangeCounterP3(
								commServer, context, SpecialCommFunctions.CommFunctionOperations.download,
								devData, parList, transactionsList);
					state = States.waitingBaseData;
					break;
		
		
				case States.waitingBaseData:
					changeCounterLoader.DoJob();
					// done marks the end of a sub-function, whether it succeeded or not;
					// until then it is polled again on every call.
					if (changeCounterLoader.CommFunctionState == JobStates.done)
					{
						P3Functions p3 = (P3Functions) DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
						if (changeCounterLoader.Success)
						{
							// Each expected value starts at the counter read from the device and
							// is raised in standardParameter for every item that changes the
							// group.
							changeCounters = changeCounterLoader.ChangeCounterList;
							for (int i = 0; i < changeCounters.Count; i++)
							{
								ChangeCounter cc = (ChangeCounter) changeCounters[i];
								cc.ExpectedAfterDownload = cc.CounterInstance;
							}
							state = States.standardParameter;
						}
						else
						{
							// Error text format is "E", then the comm status, a newline and the
							// sub-function's message.
							lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
							state = States.doneError;
						}
					}
					break;
		
		
				case States.standardParameter:
					comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
		
					// Besides returning the sorted items, this call fills postWriteActions as a
					// side effect.
					items = getDownloadItemList();
					for (int i = 0; i < items.Count; i++)
					{
						upDownloadItemP3 ui = items[i] as upDownloadItemP3;
						VvoG3Transaction trans = ui.LinkedTransaction;
						// Indexes are reassigned after sorting, so CommIndex matches the order in
						// which parameters are added to the packet.
						ui.CommIndex = i;
						// A sub-index of 0 addresses the transaction by its index alone.
						if (ui.SubIndex == 0)
							comm.AddParameterG3(ui.CommIndex, trans.Index);
						else
							comm.AddParameterG3(ui.CommIndex, trans.Index, ui.SubIndex);
						ui.SetDownloadData(comm, devData);
						
						//check change counter data sets
						foreach (upDownloadItemP3.ContentInfo cti in ui.ParameterContentInfo)
						{
							Parameter pa = parList.Items.GetItemByName(cti.ParameterName);
							// An empty group name means the parameter is not tracked by any change
							// counter.
							string ccg =  (string) pa.GetPropertyValue("ChangeCounterGroup", "");
							if (ccg != "")
							{
								ChangeCounter cc = changeCounters.GetItem(ccg);
								if (cc != null)
								{
									InstanceVariable iVar = onlineData.GetVariable(cti.ParameterName);
									if (iVar != null)
									{
										// The value being sent is compared with the online value
										// as strings; any difference means the device will bump
										// the group's counter.
										if (cti.Value != iVar.ValueStr)
										{
											//Parameter online value is != sent value -> counter changes -> statistical parameter increment
											cc.ExpectedAfterDownload++;
											// This break leaves the content loop for the current
											// item, so each item raises a counter at most once.
											// Example: counter 7, two items each holding one
											// differing parameter of the group, gives an expected
											// value of 9.
											break;
										}
									}
								}
								else
									System.Diagnostics.Debug.WriteLine("Unknown ChangeCounter " + ccg);
							}
						}
						
					}
					state = States.waitingStandardParameter;
					break;
		
				case States.waitingStandardParameter:
					// The packet's own progress fraction is mapped into this state's 10 percent
					// step.
					progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
					if (comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();
						// Both Ok and Err count as a finished exchange. With Err, only the failing
						// parameters are logged and the job goes on with Success true; any other
						// status aborts the job.
						if ((commStatus == (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusOk) ||
							(commStatus == (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusErr))
						{
							if (commStatus == (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusErr)
							{
								for (int i = 0; i < items.Count; i++)
								{
									upDownloadItemP3 ui = items[i] as upDownloadItemP3;
		
									// Items whose DownloadException is "2" are left out of the
									// error log.
									if ((comm.GetParameterStatus(ui.CommIndex) != (int)VvoCommWrapperDefines.VvoCommParameterStatusDefines.VvoCommparameterstatusOk) &&
										(ui.DownloadException != "2"))
									{
										string msg = ui.GetErrorInfo(comm, parList, context, devData, dictionary, transactionsList);
										if (msg != "")
											errorLogger.Add(msg);
									}
								}
							}
							else
							{
								// update all Data
								for (int i = 0; i < items.Count; i++)
								{
									upDownloadItemP3 ui = items[i] as upDownloadItemP3;
									for (int j = 0; j < ui.ParameterContentInfo.Length; j++)
									{
										// After a clean write, every sent parameter is marked as
										// fully loaded in devData.
										InstanceVariable iv = devData.GetVariable(ui.ParameterContentInfo[j].ParameterName);
										if (iv != null)
											iv.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
									}
								}
							}
							state = States.linTable;
							Success = true;
						}
						else
						{
							lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
							state = States.doneError;
						}
					}
					break;
				case States.linTable:
					lintab = new SpecialCommFunctionLintableP3(
											commServer, context, SpecialCommFunctions.CommFunctionOperations.download,
											128,
											(InstanceVariableArray) devData.Variables["LinTabX"], 
											(InstanceVariableArray) devData.Variables["LinTabY"],
											dictionary);
					
					// The change counters let the table object decide whether the device copy has
					// to be written.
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
							state = States.falseSignalSuppression;
						else
						{
							lastError = lintab.ErrorMessage;
							state = States.doneError;
						}
					}
					break;
		
				case States.falseSignalSuppression:
					// False signal suppression is written only when its variable was edited;
					// otherwise the job goes straight to the blob check.
					if (devData.Variables["FalseSignal"].Status == InstanceVariables.InstanceDataStatusTypes.validModified)
					{
						requestfSCurve = new RequestEchoCurvesP3();
						requestfSCurve.FalseEchosDownload = true;
						requestfSCurve.FalseSignal = true;
						// The sub-job is told not to reload the false signal itself.
						requestfSCurve.ReloadFalseSignalAfterDownload = false;
						JobRequestData jrd = new JobRequestData();
							jrd.JobType = CommJob.JobTypes.falseSignal;
						jrd.SpecificData = requestfSCurve.SerializeXml();
						downloadFalseSignalP3 = new 
						CommJobFalseSignalP3(jrd, commServer, devData, context, parList, transactionsList,
											dictionary);
						state = States.waitFalseSignalSuppression;
					}
					else
						state = States.falseEchoBlob;	//no download needed, start false echo blob download
					break;
										
				case States.waitFalseSignalSuppression:
					downloadFalseSignalP3.DoJob();
					if (downloadFalseSignalP3.JobState == JobStates.done)
					{
						Success = downloadFalseSignalP3.Success;
						if (!Success)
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
					// Whether the device offers false echo curve storage is answered by the
					// function set of the context's namespace.
					P3Functions p3Functions = (P3Functions) DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
					arg = new DtmMethodArgument(devData, context, dictionary);
					if (p3Functions.FalseEchoCurveStorageAvailable(arg)) 
					{
						RequestEchoCurvesP3 rec = new RequestEchoCurvesP3();
						rec.FalseSignalDownload = true;
						JobRequestData jrd = new JobRequestData();
						jrd.JobType = CommJob.JobTypes.falseSignalCurveBlob;
						jrd.SpecificData = rec.SerializeXml();
						falseEchoBlob = new CommJobFalseEchoBlobP3(jrd, commServer, devData, parList, transactionsList,
							context, dictionary);
						if (falseEchoBlob.DownloadRequired(changeCounters))
							state = States.waitFalseEchoBlob;
						else
							state = States.reloadSpecificParameters;
					}
					else
						state = States.reloadSpecificParameters;
					break;
				
				case States.waitFalseEchoBlob:
					// The blob sub-job gives no progress, so a fixed half of the step is shown.
					progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
					falseEchoBlob.DoJob();
					if (falseEchoBlob.JobState == JobStates.done)
					{
						state = States.reloadFalseSignal;
						// A blob error is only logged; the job still moves on to reloading the
						// false signal.
						string falseEchoDownloadError = falseEchoBlob.GetLastError();
						if (falseEchoDownloadError != "")
							errorLogger.Add(falseEchoDownloadError);
					}
					break;
		
				case States.reloadFalseSignal:
					// This upload request reads the false signal back from the device.
					requestfSCurve = new RequestEchoCurvesP3();
					requestfSCurve.FalseSignalUpload = true;
					JobRequestData loadFSJob = new JobRequestData();
					loadFSJob.JobType = CommJob.JobTypes.falseSignal;
					loadFSJob.SpecificData = requestfSCurve.SerializeXml();
					loadFalseSignalP3 = 
										new CommJobEchoP3(loadFSJob, commServer, devData, 
										context, parList, transactionsList, dictionary);
					state = States.waitingReloadFalseSignal;
					break;
					
				case States.waitingReloadFalseSignal:
					progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
					loadFalseSignalP3.DoJob();
					// The reload's result is not examined; the flow continues once it is done.
					if (loadFalseSignalP3.JobState == JobStates.done)
					{
						state = States.reloadSpecificParameters;
					}
					break;
		
				case States.reloadSpecificParameters:
					// Created in upload mode; UploadRequired decides whether it needs to run at
					// all.
					specialReload = new SpecialCommFunctionReloadP3(
										commServer, context, SpecialCommFunctions.CommFunctionOperations.upload,
										devData);
					if (specialReload.UploadRequired())
						state = States.waitReloadSpecificParameters;
					else
						state = States.reload;
					break;
					
				case States.waitReloadSpecificParameters:
					specialReload.DoJob();
					if (specialReload.CommFunctionState == JobStates.done)
					{
						Success = specialReload.Success;
						if (!Success)
						{
							lastError = specialReload.ErrorMessage;
							state = States.doneError;
						}
						else
						{
							state = States.reload;
						}
					}
					break;
					
				case States.reload:
					//Handle change counters, change counters may not be synchronized
					for (int i = 0; i < changeCounters.Count; i++)
					{
						ChangeCounter cc = (ChangeCounter) changeCounters[i];
						// Only counters that allow a prediction get their expected value written
						// into devData, marked validModified.
						if (cc.PredictionForDownloadApplicable)
						{
							devData.GetVariable(cc.Name).ValueLong = cc.ExpectedAfterDownload;
							devData.GetVariable(cc.Name).Status = InstanceVariables.InstanceDataStatusTypes.validModified;
						}
					}
					DtmMethodsBase mb = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
					// Actions run in the order they were first collected, each getting a fresh
					// argument built on devData.
					for (int i = 0; i < postWriteActions.Count; i++)
					{
						mb.InvokeFunction((string) postWriteActions[i], new DtmMethodArgument(devData, context, 
											dictionary, 0),	null);
					}	
					
					// start upload job
					JobRequestData raJob = new JobRequestData();
					// A synchronized reload uses uploadGui without specific data; otherwise
					// uploadGuiNonSync limits the reload to the page parameter list.
					if (synchronizedMode) {
						raJob.JobType = CommJob.JobTypes.uploadGui;
					} else {
						raJob.JobType = CommJob.JobTypes.uploadGuiNonSync;
						raJob.SpecificData = pageParameterList;
					}
					reloadJob = CommJobFactoryP3.Upload(raJob, commServer, devData, 
											parList, transactionsList, context, dictionary, synchronizedMode);
					state = States.waitingReload;
					break;
					
				case States.waitingReloadChangeCounter:
					changeCounterLoader.DoJob();
					if (changeCounterLoader.CommFunctionState == JobStates.done)
					{
						P3Functions p3 = (P3Functions) DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
						if (changeCounterLoader.Success)
						{
							CommJobUploadP3.SetStateForUnknownParameter(devData, parList, changeCounterLoader.ChangeCounterList);

						}
						state = States.doneOk;
					}
					break;
					
				case States.waitingReload:
					// The upload reports percent, so it is scaled to a fraction, for example 40
					// becomes 0.4.
					progress = progressData.GetProgressInfo((int)state, reloadJob.Progress.Percent/100.0, jobType);
					reloadJob.DoJob();
					if (reloadJob.JobState == JobStates.done)
					{
						Success = reloadJob.Success;
						if (!Success)
						{
							lastError = reloadJob.GetLastError();
							state = States.doneError;
						}
						else
						{
							state = States.doneOk;
							// After a successful reload the job's variables become the upload
							// job's set, which GetVariables then returns.
							devData = reloadJob.GetVariables();
						}
					}
					break;

				case States.doneOk:
					// The terminal states repeat the same settings on every later call.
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
		
		public override void GetSpecificData(ref CommServiceResult res)
		{
			// Only a successful job with a successful final communication status returns device
			// data; otherwise the status code and the last error are returned.
			if (commStatus == (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusOk && Success)
			{
				CsrUpDownload ret = new CsrUpDownload();
				ret.DeviceName = deviceName;
				res.SpecificData = ret;
			}
			else
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
		}
	
		public override void Release()
		{
			// Only the linearization table sub-function and the download packet are cancelled or
			// released here.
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
		/// Picks the parameters to write and groups them into transaction items. Rules that force a
		/// download (change counter mismatch, modified flag) are applied first and vetoes
		/// afterwards, so any veto wins. The items are sorted before they are returned, and
		/// post-write actions are collected along the way.
		/// </summary>
		protected System.Collections.ArrayList getDownloadItemList()
		{
			System.Collections.ArrayList itemsLocal = new System.Collections.ArrayList();
			int commIndex = 0;
			foreach (InstanceVariable iv in devData.Variables)
			{
				Parameter pa = parList.Items.GetItemByName(iv.ID);
				if (pa != null)
				{
					// Parameters evaluated as ReadOnly are never written.
					if (!((Boolean) pa.GetPropertyValue("ReadOnly", context, devData, dictionary, "", 0, false)))
					{
						Transaction trans = transactionsList.Items.GetItemByName(pa.TransactionName);
						ElementPropertyConst epcDownloadException = pa.PropertyList.GetItemByName("DownloadException") as ElementPropertyConst;
						if (epcDownloadException != null)
						{
							// DownloadException "3" swaps in the transaction named by
							// WriteTransactionName, if that property is present.
							if (epcDownloadException.ConstValue == "3")
							{
								//Use write transaction for download
								ElementPropertyConst epcWriteTransactionName = pa.PropertyList.GetItemByName("WriteTransactionName") as ElementPropertyConst;
								if (epcWriteTransactionName != null)
								{
									trans = transactionsList.Items.GetItemByName(epcWriteTransactionName.ConstValue);
								}
							}
						}
						if (trans != null)
						{
							// Only G3 transactions used by the DTM that are not commands can be
							// written.
							if ((trans is VvoG3Transaction) && (trans.UsedByDtm) && !(trans.IsCommand))
							{
								Boolean download = false;
								string paraClass = (string) pa.GetPropertyValue("ParameterClass", "");
								string changeCounterGroup =  (string) pa.GetPropertyValue("ChangeCounterGroup", "");
								// Example: if group A's counter does not match, every parameter of
								// group A is sent even if it was not edited, unless only changed
								// parameters are requested.
								if (changeCounterGroup != "" && !downloadOnlyChangedParameter)
								{
									int idx = changeCounters.IndexOf(new ChangeCounter(changeCounterGroup)); 
									if (idx >= 0)
									{ 
										if (!(changeCounters[idx] as ChangeCounter).IsEqual())
										{
											download = true;
										}
									}
								}
								if ((iv.Modified == 1) || (iv.Status == InstanceVariables.InstanceDataStatusTypes.validModified))
								{
									download = true;
								}
								if (epcDownloadException != null)
								{
									// DownloadException "1" excludes the parameter from downloads.
									if (epcDownloadException.ConstValue == "1")
										download = false;
								}
								ElementPropertyConst epcDynamic = pa.PropertyList.GetItemByName("Dynamic") as ElementPropertyConst;
								if (epcDynamic != null)
								{
									if (epcDynamic.ConstValue == "1")
										download = false;
								}
								// Parameters not supported by the connected firmware version are
								// skipped.
								if (!pa.CheckVersion(context.OnlineInfo.FirmwareVersion))
									download = false;
									
								// diff file parameter will be downloaded individually from plugin (for example in sart wizard)
								
								if (((string) pa.GetPropertyValue("ParameterClass", "")) != "K")
								{
									if (iv.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
									{
										download = false;
									}
								}	
	
								if ((bool) pa.GetPropertyValue("NoDownloadOfDefaultData", false))
								{
									// Parameter was marked as to be uploaded, but was replaced by the default value, because
									// the download of specialized, more intuitivve values is not possible (ProductCode, SerialNumber)
									
									System.Diagnostics.Debug.WriteLine("NoDownloadOfDefaultData=TRUE " + iv.Status.ToString());
									if (iv.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
										download = false;
								}
								VvoG3Transaction vvoTrans = trans as VvoG3Transaction;
								// The cast cannot yield null here because the transaction was
								// already checked to be a VvoG3Transaction.
								if (vvoTrans.Index == 999)
									// transactions with invalid index (changecounter...) will not be downloaded
									download = false;
								
								if (download)
								{
									Debug.Assert(vvoTrans != null, "Wrong Transaction for:" + pa.Name);
									// Parameters that share a transaction are merged into one
									// item, unless the transaction must be sent separately, in
									// which case each gets its own item.
									upDownloadItemP3 itemFound = upDownloadItemP3.FindUiItem(vvoTrans, itemsLocal);
									if ((itemFound == null) || vvoTrans.CommunicateSeparately)
									{
										itemFound = new upDownloadItemP3(commIndex, vvoTrans, 
																				null,
																				context.OnlineInfo.Vvo3ParameterVersion, pa.Name,
																				vvoTrans.CommunicateSeparately);
										itemFound.Order = (int) pa.GetPropertyValue("DownloadOrder", 0);
										itemsLocal.Add(itemFound);
										commIndex++;
										if (epcDownloadException != null)
										{
											itemFound.DownloadException = epcDownloadException.ConstValue;
										}
									}
									//There may be a post write action for this parameter
									string pwa = (string) pa.GetPropertyValue("PostWriteAction", "");
									if (pwa != "")
									{
										if (!postWriteActions.Contains(pwa))
										{
											postWriteActions.Add(pwa);
										}
									}
								}
							}
							
						}
					}
				}
			}
		

			itemsLocal.Sort();
			return itemsLocal;
		}
	
		#region JobAPI
		// **************************
		// ** JobAPI (Download button)
		// **************************
		public override InstanceVariables GetVariables ()
		{
			// Returns the reload job's variables after a successful run, and otherwise the data
			// passed in.
			return devData;
		}
		
		public override bool VariablesChanged
		{
			get
			{
				// Reports a change unconditionally, whether or not anything was written.
				return true;
			}
		}
		#endregion
	}
}
