/*
 * Writes changed device parameters to a connected device step by step and then reads the written
 * parameters back. doJob is called repeatedly, and each call advances a single state machine by
 * one step. The steps run in this order: local checks, change counter upload, pre-download actions
 * chosen by measuring type, one packet of vvo parameters, linearization tables, false-signal
 * handling through a nested echo job, HART write commands sent one at a time, the modification
 * date, and finally a nested upload job. Several steps depend on earlier ones. The change counters
 * and the device type id must be in place before the parameter and table steps use them.
 * changedParameterList collects the name of every parameter that gets written, and the final
 * upload job re-reads exactly those names.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Collections;


namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Any step that fails stores a message in lastError and moves to doneError. The next doJob
	/// call then finishes the job with Success false.
	/// </summary>
	public class CommJobDownloadP2 : CommJob
	{
		#region private classes and enums
		/// <summary>
		/// Most work steps are paired with a waiting state that drives the running transfer until
		/// it is done. The integer values of some waiting states also serve as keys for progress
		/// steps.
		/// </summary>
		private enum States
		{
			notStarted,
			waitingBaseData,
			changeCounters,
			waitingChangeCounters,
			preDownloadActions,
			waitingPreDownloadActions,
			standardParameter,
			waitingStandardParameter,
			linTable,
			waitingLinTable,
			linTableDif,
			waitingLinTableDif,
			falseSignalSuppression,
			waitFalseSignalSuppression,
			falseSignal,
			waitFalseSignal,
			hartParameter,
			waitingHartParameter,
			waitingTime,
			reload,
			waitingReload,
			modificationDate,
			waitingModificationDate,
			doneOk,
			doneError
		}

		private enum SpecialCommItems
		{
			uploadBusAddress = 1
		}

		#endregion

		#region fields
		/// <summary>
		/// A fresh job starts at notStarted, so the first doJob call registers the progress steps
		/// and runs the local checks.
		/// </summary>
		private CommJobDownloadP2.States state = CommJobDownloadP2.States.notStarted;
		/// <summary>
		/// Holds the status of the vvo packet, or the last HART response code. GetSpecificData
		/// reports it, and any nonzero value there becomes an error result.
		/// </summary>
		private int commStatus;
		private string deviceName = "";
		private CommPacket comm;
		private int[] changeCounter = new int[5];
		/// <summary>
		/// Holds the vvo item list first and is later overwritten with the HART item list. Both
		/// lists are indexed by their position.
		/// </summary>
		private ArrayList items = new ArrayList();
		private InstanceVariables devData;
		private Parameters parList;
		private Transactions transactionsList;
		private DtmContext context;
		private SpecialCommFunctionLintable lintab = null;
		private SpecialCommFunctions preDownloadPlics;
		private CommJobUploadP2 reloadJob;
		/// <summary>
		/// Filled from the change counter loader. It must be set before getDownloadItemList or the
		/// table checks use it, which is why the counters are uploaded before any write.
		/// </summary>
		private ArrayList changeCounters;
		private RequestEchoCurves RequestfSCurve;
		private CommJobEchoP2 DownLoadFalseSignalP2;
		private SpecialCommFunctionChangeCounter changeCounterLoader;
		private SpecialCommFunctionModificationDate modificationDate;
		/// <summary>
		/// Points at the HART item currently being sent. It is -1 before the first transmission, so
		/// the first increment selects item 0.
		/// </summary>
		private int hartTransmissionIndex;
		private HartCommunication hartComm;
		private ZalvarenSubDeviceId id;
		/// <summary>
		/// Gathers the names of everything written during the job. It is passed by ref to the
		/// pre-download functions and handed to the reload job, so that only these parameters are
		/// read back.
		/// </summary>
		private ArrayList changedParameterList = new ArrayList();
		#endregion

		#region public methods
		/// <summary>
		/// If the request data asks for DownloadAll, every writable parameter is marked as offline
		/// changed before the job starts, so the item selection picks them up. Missing request data
		/// leaves the modification flags as they are.
		/// </summary>
		public CommJobDownloadP2(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
			: base(initData, commServer, dictionary)
		{
			jobType = CommJob.JobTypes.downloadGui;
			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;
			this.context = context;
			lintab = null;

			DownloadRequestInfo info = DownloadRequestInfo.DeSerialize(initData.SpecificData);
			if (info != null)
				if (info.DownloadAll) setAllParameterModified();
		}

		/// <summary>
		/// A release request is checked before any state is processed. It ends the job at once with
		/// the error text "Canceled" and does not finish any transfer that is running.
		/// </summary>
		protected override void doJob()
		{
			if (releaseRequest)
			{
				state = CommJobDownloadP2.States.doneError;
				lastError = "Canceled";
				Success = false;
				jobDone = true;
				return;
			}

			switch (state)
			{
				case States.notStarted:
					// The step weights add up to 85 on top of the start value of 10. The dif table
					// step reuses the waitingLinTable key, so it has no step of its own.
					progressData.StartPerc = 10;

					progressData.AddStep((int)States.waitingPreDownloadActions, 5, dictionary.Text("roland_sId_69"));
					progressData.AddStep((int)States.waitingStandardParameter, 20, dictionary.Text("roland_sId_69"));
					progressData.AddStep((int)States.waitingLinTable, 10, dictionary.Text("roland_sId_70"));
					progressData.AddStep((int)States.waitFalseSignal, 10, dictionary.Text("roland_sId_69"));
					progressData.AddStep((int)States.waitingReload, 40, dictionary.Text("103"));

					// For WHG devices the parameters are checked locally before anything is
					// written. If the check fails, the job stops before it contacts the device.
					if (context.OnlineInfo.WhgDevice == 1)
					{
						PlicsMethods plicsMethods = new PlicsMethods();
						DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
						if (!plicsMethods.CheckWhgParameter(args, false))
						{
							string st = dictionary.Text("4239");
							st += "\n" + dictionary.Text("4240");

							context.OnError(st);
							lastError = st;
							state = CommJobDownloadP2.States.doneError;
							return;
						}
					}

					// A device with SIL approval is only written when the field bus address is 0.
					// Any other address aborts the job with an error message.
					if (devData.GetVariable("ApprovalSil").ValueInt == 1)
					{
						if (context.OnlineInfo.FieldBusAddress != 0)
						{
							string st = dictionary.Text("4199");
							context.OnError(st);
							lastError = st;
							state = CommJobDownloadP2.States.doneError;
							return;
						}
					}

					state = CommJobDownloadP2.States.changeCounters;
					break;

				case States.waitingBaseData:
					break;

				case States.changeCounters:
					// The counters are read from the device (upload operation), so that later
					// steps can tell which counter groups changed on the device side.
					changeCounterLoader = SpecialCommFunctionChangeCounter.NewCounterLoader(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
					state = CommJobDownloadP2.States.waitingChangeCounters;
					break;

				case States.waitingChangeCounters:
					changeCounterLoader.DoJob();
					if (changeCounterLoader.CommFunctionState == JobStates.done)
					{
						if (changeCounterLoader.Success)
						{
							changeCounters = changeCounterLoader.ChangeCounterList;
							state = States.preDownloadActions;
						}
						else
						{
							// Errors from special functions are formatted as "E", then the status,
							// a line break and the message. For example, status 5 gives "E5"
							// followed by the message.
							lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
							state = CommJobDownloadP2.States.doneError;
						}
					}
					break;

				case States.preDownloadActions:
					string deviceUnit = devData.GetVariable("DeviceUnit").ValueStr;

					// The device id is created here and read again by the table and false-signal
					// steps. Every path through a successful job passes this state, so it is set
					// before those steps run.
					id = new ZalvarenSubDeviceId(context.DeviceTypeId);
					// Only puls, flex, son and cap types run pre-download actions. They may add
					// entries to changedParameterList through the ref argument. Other types skip
					// straight to the standard parameters.
					switch (id.MeasType)
					{
						case ZalvarenSubDeviceId.MeasuringTypes.puls:
						case ZalvarenSubDeviceId.MeasuringTypes.flex:
						case ZalvarenSubDeviceId.MeasuringTypes.son:
							preDownloadPlics = new SpecialCommFunctionPreDownloadSPF(commServer, context, SpecialCommFunctions.CommFunctionOperations.download,
								devData, parList, transactionsList, deviceUnit, ref changedParameterList);
							state = CommJobDownloadP2.States.waitingPreDownloadActions;
							break;

						case ZalvarenSubDeviceId.MeasuringTypes.cap:
							preDownloadPlics = new SpecialCommFunctionPreDownloadCal(commServer, context, SpecialCommFunctions.CommFunctionOperations.download,
								devData, parList, transactionsList, deviceUnit, ref changedParameterList);
							state = CommJobDownloadP2.States.waitingPreDownloadActions;
							break;

						default:
							state = CommJobDownloadP2.States.standardParameter;
							break;
					}
					break;

				case States.waitingPreDownloadActions:
					progress = progressData.GetProgressInfo((int)state, preDownloadPlics.Progress, jobType);
					preDownloadPlics.DoJob();
					if (preDownloadPlics.CommFunctionState == JobStates.done)
					{
						if (preDownloadPlics.Success)
						{
							state = States.standardParameter;
						}
						else
						{
							state = CommJobDownloadP2.States.doneError;
							lastError = "E" + preDownloadPlics.CommStatus.ToString() + "\n" + preDownloadPlics.ErrorMessage;
						}
					}
					break;

				case States.standardParameter:
					comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
					// Passing changedParameterList means that every vvo parameter selected for
					// writing is also recorded for the reload.
					items = getDownloadItemList("vvo", changedParameterList);
					for (int cnt = 0; cnt < items.Count; cnt++)
					{
						upDownloadItem item = items[cnt] as upDownloadItem;
						VvoTransaction vvo = item.LinkedTransaction as VvoTransaction;
						// CommIndex is the item's position in the packet. The status check later
						// uses it to find each parameter's own result.
						item.CommIndex = cnt;
						comm.AddParameter(item.CommIndex, vvo.Number, vvo.Escape == 1, item.VvoIndex);
						item.SetDownloadData(comm, devData, parList, items);
					}
					state = CommJobDownloadP2.States.waitingStandardParameter;
					break;

				case States.waitingStandardParameter:
					progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
					if (comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();
						// Status 0 is full success. Status 1 means some parameters were rejected:
						// each failing item is logged unless its DownloadException is "2", and the
						// job carries on. Any other status aborts the job.
						if (commStatus == 0 || commStatus == 1)
						{
							if (commStatus == 1)
							{
								for (int cnt = 0; cnt < items.Count; cnt++)
								{
									upDownloadItem item = items[cnt] as upDownloadItem;
									if (comm.GetParameterStatus(item.CommIndex) != 0)
									{
										if (item.DownloadException != "2")
										{
											string st = item.GetErrorInfo(comm, parList, context, devData, dictionary, transactionsList);
											if (st != "") errorLogger.Add(st);
										}
									}
								}
							}
							state = States.linTable;
							Success = true;
						}
						else
						{
							lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
							state = CommJobDownloadP2.States.doneError;
						}
					}
					break;

				case States.linTable:
					// Table 128 is written only when the change counters show it is needed. Its
					// two variable names are then recorded so the reload reads the table back.
					lintab = new SpecialCommFunctionLintable(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, 128,
						(InstanceVariableArray)devData.Variables["LinTabX"],
						(InstanceVariableArray)devData.Variables["LinTabY"]);
					if (lintab.UpDnloadRequired(changeCounters))
					{
						state = States.waitingLinTable;

						changedParameterList.Add("LinTabX");
						changedParameterList.Add("LinTabY");
					}
					else
					{
						state = States.linTableDif;
					}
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
							lastError = "E" + lintab.CommStatus.ToString() + "\n" + lintab.ErrorMessage;
							state = CommJobDownloadP2.States.doneError;
						}
					}
					break;

				case States.linTableDif:

					// Only barDif has the second sensor table (index 129); every other type
					// goes straight on to false-signal handling.
					if (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
					{
						lintab = new SpecialCommFunctionLintable(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, 129,
							(InstanceVariableArray)devData.Variables["SensLinTabX"],
							(InstanceVariableArray)devData.Variables["SensLinTabY"]);
						lintab.EndValue = 10000.0;
						if (lintab.UpDnloadRequired(changeCounters))
						{
							state = States.waitingLinTableDif;

							changedParameterList.Add("SensLinTabX");
							changedParameterList.Add("SensLinTabY");
						}
						else
						{
							state = States.falseSignalSuppression;
						}
					}
					else
					{
						state = States.falseSignalSuppression;
					}
					break;

				case States.waitingLinTableDif:
					progress = progressData.GetProgressInfo((int)States.waitingLinTable, lintab.Progress, jobType);
					lintab.DoJob();
					if (lintab.CommFunctionState == JobStates.done)
					{
						if (lintab.Success)
						{
							state = States.falseSignalSuppression;
						}
						else
						{
							lastError = "E" + lintab.CommStatus.ToString() + "\n" + lintab.ErrorMessage;
							state = CommJobDownloadP2.States.doneError;
						}
					}
					break;

				case States.falseSignalSuppression:

					// Only puls, flex and son devices handle false signals. Pressure types and all
					// other types go directly to the HART step.
					switch (id.MeasType)
					{
						case ZalvarenSubDeviceId.MeasuringTypes.puls:
						case ZalvarenSubDeviceId.MeasuringTypes.flex:
						case ZalvarenSubDeviceId.MeasuringTypes.son:
							if (devData.Variables["FalseSignalSuppression"].Status == InstanceVariables.InstanceDataStatusTypes.validModified)
							{
								state = States.waitFalseSignalSuppression;
								changedParameterList.Add("FalseSignalSuppression");
							}
							else state = States.falseSignal;
							break;
						case ZalvarenSubDeviceId.MeasuringTypes.barRel:
						case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
						case ZalvarenSubDeviceId.MeasuringTypes.barDif:
							state = States.hartParameter;
							break;
						default:
							state = States.hartParameter;
							break;
					}
					break;

				case States.waitFalseSignalSuppression:
					// This state exchanges nothing with the device. It only decides whether the
					// false signal itself still has to be sent. The suppression setting was
					// recorded in changedParameterList for the reload.
					if (devData.Variables["FalseSignal"].Status == InstanceVariables.InstanceDataStatusTypes.validModified)
						state = States.falseSignal;
					else
						state = States.hartParameter;
					break;

				case States.falseSignal:

					if (devData.Variables["FalseSignal"].Status == InstanceVariables.InstanceDataStatusTypes.validModified)
					{
						progress = progressData.GetProgressInfo((int)States.waitFalseSignal, 0.5, jobType);
						// The false signal is written by a nested echo job whose request is
						// flagged as a false-signal download. That job is driven one DoJob call at
						// a time from waitFalseSignal.
						RequestfSCurve = new RequestEchoCurves();
						RequestfSCurve.FalseSignalDownload = true;
						JobRequestData req = new JobRequestData();
						req.JobType = JobTypes.echoCurveStorage;
						req.SpecificData = RequestfSCurve.SerializeXml();

						DownLoadFalseSignalP2 = new CommJobEchoP2(req, this.commServer, this.devData, context, parList, transactionsList, dictionary);
						state = States.waitFalseSignal;
					}
					else state = States.hartParameter;
					break;

				case States.waitFalseSignal:
					DownLoadFalseSignalP2.DoJob();
					if (DownLoadFalseSignalP2.JobState == JobStates.done)
					{
						Success = DownLoadFalseSignalP2.Success;
						if (!Success)
						{
							lastError = DownLoadFalseSignalP2.GetLastError();
							state = CommJobDownloadP2.States.doneError;
						}
						else
						{
							state = CommJobDownloadP2.States.hartParameter;
						}
					}
					break;

				case States.hartParameter:
					hartTransmissionIndex = -1;
					// The HART list is built without changedParameterList, so HART writes are not
					// recorded for the reload. The step is skipped when there are no items or when
					// the connection is not over HART.
					items = getDownloadItemList("hart");
					if (items.Count > 0 && commServer.ConnectedViaHart())
						state = CommJobDownloadP2.States.waitingHartParameter;
					else
						state = CommJobDownloadP2.States.modificationDate;
					break;

				case States.waitingHartParameter:
					// Each call either polls the running transmission or starts the next one. Take
					// two items as an example. Call 1 starts item 0. Call 2 finds it still pending
					// and waits. Call 3 sees it finished and starts item 1. Call 4 sees that
					// finished, moves the index to 2 and goes on to the modification date.
					bool startNextHartTransmission = true;

					if (hartComm != null)
					{
						if (hartComm.PollAsync())
						{
							// A communication status up to 1 counts as delivered. A nonzero HART
							// response code is only logged together with the command number, and
							// the next item is still sent.
							if (hartComm.GetCommStatus() <= 1)
							{
								commStatus = hartComm.GetResponseCode();
								if (commStatus != 0)
								{
									HartTransaction ht = (items[hartTransmissionIndex] as upDownloadItem).LinkedTransaction as HartTransaction;
									string msg = "HART Response Code:" + commStatus.ToString() + " with Command " + ht.CommandNumber.ToString();
									errorLogger.Add(msg);
								}
							}
							else
							{
								lastError = "E" + hartComm.GetCommStatus().ToString() + "\n" + hartComm.GetErrorText();
								state = CommJobDownloadP2.States.doneError;
								startNextHartTransmission = false;
							}
						}
						else
						{
							startNextHartTransmission = false;
						}
					}

					if (startNextHartTransmission)
					{
						hartTransmissionIndex++;
						if (hartTransmissionIndex < items.Count)
						{
							upDownloadItem item = items[hartTransmissionIndex] as upDownloadItem;
							hartComm = commServer.NewHartCommunication(((item.LinkedTransaction as HartTransaction).CommandNumber));
							item.SetDownloadDataHart(hartComm, devData);
						}
						else
						{
							state = CommJobDownloadP2.States.modificationDate;
						}
					}
					break;

				case States.modificationDate:
					modificationDate = new SpecialCommFunctionModificationDate(commServer, context, SpecialCommFunctions.CommFunctionOperations.download,
						devData, parList, transactionsList);
					state = CommJobDownloadP2.States.waitingModificationDate;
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
							state = CommJobDownloadP2.States.doneError;
						}
					}
					break;

				case States.reload:
					JobRequestData data = new JobRequestData();
					// The read-back runs as a non-synchronizing upload that is limited to the
					// names in changedParameterList.
					data.JobType = CommJob.JobTypes.uploadGuiNonSync;
					reloadJob = new CommJobUploadP2(data, commServer, devData, parList, transactionsList, context, dictionary, changedParameterList);

					state = States.waitingReload;
					break;

				case States.waitingReload:
					progress = progressData.GetProgressInfo((int)state, reloadJob.Progress.Percent / 100.0, jobType);
					reloadJob.DoJob();
					if (reloadJob.JobState == JobStates.done)
					{
						Success = reloadJob.Success;
						if (!Success)
						{
							lastError = reloadJob.GetLastError();
							state = CommJobDownloadP2.States.doneError;
						}
						else
						{
							state = States.doneOk;
							// After a successful reload, the reloaded variable set replaces
							// devData. That is what GetVariables returns from then on.
							devData = reloadJob.GetVariables();
						}
					}
					break;

				case States.doneOk:
					// Both terminal states set progress to 100 and set jobDone. Success decides
					// how the result is reported.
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
			// commStatus holds the last vvo or HART status. A failure in a special function leaves
			// it 0, so the job state is checked as well.
			if (commStatus == 0 && state != CommJobDownloadP2.States.doneError)
			{
				CsrUpDownload csr = new CsrUpDownload();
				csr.DeviceName = deviceName;
				res.SpecificData = csr;
			}
			else
			{
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
			}
		}

		public override void Release()
		{
			// Release cancels whichever table transfer lintab currently holds and releases the vvo
			// packet if one was created.
			if (lintab != null)
			{
				lintab.Cancel();
			}
			if (comm != null)
			{
				comm.Release();
			}
		}

		private ArrayList getDownloadItemList(string transactionType)
		{
			// With a null list, the selected names are not recorded anywhere. The HART step relies
			// on this.
			return getDownloadItemList(transactionType, null);
		}

		/// <summary>
		/// The list holds one item for each writable variable that has a parameter and a
		/// transaction of the requested kind and that counts as changed. The checks run in a fixed
		/// order. A changed counter group (except for classes L and S) or a local modification sets
		/// the flag. After that, a DownloadException of "1" or a failed firmware version check
		/// clears it again, so those two conditions win.
		/// </summary>
		private ArrayList getDownloadItemList(string transactionType, ArrayList changedParameterList)
		{
			ArrayList itemList = new ArrayList();
			upDownloadItem item;

			foreach (InstanceVariable iv in devData.Variables)
			{
				Parameter par = parList.Items.GetItemByName(iv.ID);
				if (par != null)
				{
					if ((bool)par.GetPropertyValue("ReadOnly", context, devData, dictionary, "", 0, false) == false)
					{
						Transaction transaction = null;
						if (transactionType == "vvo") transaction = transactionsList.Items.GetItemByName((string)par.GetPropertyValue("TransactionName", ""));
						if (transactionType == "hart") transaction = transactionsList.Items.GetItemByName((string)par.GetPropertyValue("HartWriteTransactionName", ""));
						if (transaction != null)
						{
							bool changed = false;

							string changeCounterClass = (string)par.GetPropertyValue("ParameterClass", "");
							if ((changeCounterClass != "L") && (changeCounterClass != "S"))
							{
								string changeCounterGroup = (string)par.GetPropertyValue("ChangeCounterGroup", "");
								if (changeCounterGroup != "")
								{
									// The matching counter is found through IndexOf with a new
									// ChangeCounter built for the group name. A group with no
									// loaded counter leaves the flag untouched.
									int index = changeCounters.IndexOf(new ChangeCounter(changeCounterGroup));
									if (index >= 0)
									{
										if (!(changeCounters[index] as ChangeCounter).IsEqual())
										{
											changed = true;
										}
									}
								}
							}

							if ((iv.Modified == 1) || (iv.Status == InstanceVariables.InstanceDataStatusTypes.validModified))
							{
								changed = true;
							}

							ElementPropertyConst exc = (ElementPropertyConst)par.PropertyList.GetItemByName("DownloadException");
							if (exc != null)
							{
								if (exc.ConstValue == "1") changed = false;
							}

							// Switchable parameter
							if (!par.CheckVersion(context.OnlineInfo.FirmwareVersion)) changed = false;

							// The kind of item created depends on the class of the transaction
							// that was found, not on the transactionType string.
							if (transaction is VvoTransaction)
							{
								if (changed)
								{
									if (changedParameterList != null) changedParameterList.Add(par.Name);

									VvoTransaction vvo = transaction as VvoTransaction;

									// Each index is resolved now. Reference indexes are read from
									// devData, enum indexes become 0, and constant indexes keep
									// their value. For example, a constant 3 followed by a
									// reference whose variable holds 7 gives [3, 7].
									int[] vvoIndex = new int[vvo.IndexList.Length];
									for (int index = 0; index < vvoIndex.Length; index++)
									{
										VvoIndex vvoIndexSrc = vvo.IndexList[index];
										if (vvoIndexSrc is VvoIndexRef)
										{
											vvoIndex[index] = (vvoIndexSrc as VvoIndexRef).GetData(null, devData);
										}
										else if (vvoIndexSrc is VvoIndexEnum)
										{
											vvoIndex[index] = 0;
										}
										else
										{
											vvoIndex[index] = (vvoIndexSrc as VvoIndexConst).IndexValue;
										}
									}

									item = new upDownloadItem(0, transaction, vvoIndex);
									item.Order = (int)par.GetPropertyValue("DownloadOrder", 0);
									itemList.Add(item);

									if (exc != null)
									{
										// The exception value travels with the item. The vvo
										// status check uses it to skip logging items whose value
										// is "2".
										item.DownloadException = exc.ConstValue;
									}
								}
							}

							if (transaction is HartTransaction)
							{
								if (changed)
								{
									HartTransaction ht = transaction as HartTransaction;
									item = new upDownloadItem(0, transaction, null);
									item.Order = (int)par.GetPropertyValue("DownloadOrder", 0);
									itemList.Add(item);
								}
							}
						}
					}
				}
			}
			// Sorting uses the comparison defined by upDownloadItem, and Order is filled from
			// DownloadOrder for it. The resulting order is both the vvo packet order and the HART
			// sending order.
			itemList.Sort();
			return itemList;
		}

		public override InstanceVariables GetVariables()
		{
			return devData;
		}

		public override bool VariablesChanged
		{
			// This always reports true, whether or not anything was written.
			get { return true; }
		}
		#endregion

		#region private methods

		/// <summary>
		/// Uses the same read-only and firmware filters as item selection. However, it only
		/// requires a non-empty TransactionName and does not look up the transaction or the change
		/// counters.
		/// </summary>
		private void setAllParameterModified()
		{
			// propagates Status OfflineChanged to all parameter that can be changed
			foreach (InstanceVariable iv in devData.Variables)
			{
				Parameter par = parList.Items.GetItemByName(iv.ID);
				if (par != null)
				{
					if ((bool)par.GetPropertyValue("ReadOnly", context, devData, dictionary, "", 0, false) == false)
					{
						if ((string)par.GetPropertyValue("TransactionName", "") != "")
						{
							bool change = true;
							if (!par.CheckVersion(context.OnlineInfo.FirmwareVersion))
								change = false;

							if (change)
								iv.SetOfflineChanged();
						}
					}
				}
			}

			// The two false-signal variables are marked directly, without the read-only,
			// transaction or version checks.
			InstanceVariable myVariable = devData.GetVariable("FalseSignal");
			if (myVariable != null)
			{
				myVariable.SetOfflineChanged();
			}
			myVariable = devData.GetVariable("FalseSignalSuppression");
			if (myVariable != null)
			{
				myVariable.SetOfflineChanged();
			}
		}
		#endregion
	}
}
