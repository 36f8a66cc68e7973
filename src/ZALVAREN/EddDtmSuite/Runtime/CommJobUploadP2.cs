/*
 * Reads a device's parameters into the instance variables as a step-by-step state machine, with
 * one state handled per doJob call until jobDone is set. The change counters are loaded first,
 * because getUploadItemList uses them to pick which parameters to read. The order after that is
 * referenced parameters (those used as indices by other transactions), standard parameters,
 * linearization tables, false signal, HART parameters and the modification date. The final state
 * runs the collected post-read actions, stores the counters and sets key storage. A non-null
 * changed-parameter list makes the job a reload after a download, which changes counter handling
 * and item selection and skips the modification date.
 */
using System;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Each doJob call advances this upload by at most one state. The caller keeps calling doJob
	/// until jobDone is set and then reads the result through GetSpecificData and GetVariables.
	/// </summary>
	public class CommJobUploadP2 : CommJob
	{
		/// <summary>
		/// States named waiting… poll an outstanding request or helper, and the others prepare work
		/// and move on. Some waiting states are cast to int as progress step ids in notStarted and
		/// in GetProgressInfo.
		/// </summary>
		private enum States
		{
			notStarted,
			waitingBaseData,
			referencedParameters,
			waitingReferencedParameters,
			standardParameter,
			waitingStandardParameter,
			linTable,
			waitingLinTable,
			linTableDif,
			waitingLinTableDif,
			falseSignal,
			waitingFalseSignal,
			waitingFalseSignalChangeCounter,
			hartParameter,
			waitingHartParameter,
			modificationDate,
			waitingModificationDate,
			doneOK,
			doneError
		}
    /// <summary>
    /// GetSpecificData reads this field to choose between success data and error info.
    /// </summary>
    private States state;
		/// <summary>
		/// Holds the last packet status or HART response code, and is reported as the error code in
		/// GetSpecificData.
		/// </summary>
		private int commStatus;
		private string deviceName;

		/// <summary>
		/// Holds the current upload packet, which is replaced for the referenced, standard and
		/// false-signal-counter requests. Release frees whichever packet is current.
		/// </summary>
		private CommPacket comm;
		
		/// <summary>
		/// Holds one entry per counter group, with a device value and an instance value.
		/// getUploadItemList uses IsEqual on these entries to decide whether a group's parameters
		/// must be read.
		/// </summary>
		private ChangeCounterArrayList changeCounters;

		/// <summary>
		/// This list must stay unchanged between building a request and polling it, because the
		/// replies are mapped back to variables through each item's comm index.
		/// </summary>
		private System.Collections.ArrayList items;
    /// <summary>
    /// Collects function names from the PostReadAction property, each kept once. They are invoked
    /// in doneOK in the order they were found.
    /// </summary>
    private System.Collections.ArrayList postReadActions;
		private InstanceVariables devData;
		private Parameters parList;
		private Transactions transactionsList;
		private DtmContext context;
		
		private SpecialCommFunctionLintable lintab;
		private SpecialCommFunctionChangeCounter changeCounterLoader;
    private SpecialCommFunctionModificationDate modificationDate;
    private RequestEchoCurves RequestfSCurve;
    private CommJobEchoP2 LoadFalseSignalP2;
		/// <summary>
		/// Starts at -1 so that the first increment in waitingHartParameter selects item 0.
		/// </summary>
		private int hartTransmissionIndex;
		private HartCommunication hartComm;

    /// <summary>
    /// This list is null for a plain upload. Otherwise it holds the names of parameters written by
    /// a preceding download, and "*" stands for all of them.
    /// </summary>
    private System.Collections.ArrayList changedParameterList;
    private bool reloadAfterDownload;
    /// <summary>
    /// Captured before the upload so that doneOK can compare the old serial number with the value
    /// read.
    /// </summary>
    private string serialNumberOld;

    public CommJobUploadP2(JobRequestData initData, NetCommWrapper commServer,
      InstanceVariables devData, Parameters parList, Transactions transactionsList,
      DtmContext context, Text.TextProvider dictionary,
      System.Collections.ArrayList changedParameterList)
      : base(initData, commServer, dictionary)
    {
			jobType = JobTypes.uploadGui;
			state = States.notStarted;
			deviceName = "";
			changeCounters = new ChangeCounterArrayList();
			items = new System.Collections.ArrayList();
      postReadActions = new System.Collections.ArrayList();

			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;
			this.context = context;
			lintab = null;
			hartTransmissionIndex = -1;
      this.changedParameterList = changedParameterList;
      // Any non-null list, even an empty one, switches the job into reload-after-download mode.
      this.reloadAfterDownload = changedParameterList != null;
		}

		/// <summary>
		/// Cancellation is checked on every call before the state switch, so a release request ends
		/// the job on the next call from any state with the error "Canceled".
		/// </summary>
		protected override void doJob()
		{
			if(releaseRequest)
			{
				state = States.doneError;
				lastError = "Canceled";
        Success = false;
				jobDone = true;
			}
			else
			{
				// Rebuilt from the device type id on every call. Its bus type selects the extra
				// unit items, and its measuring type selects the second linearization table and
				// the kind of curve requested.
				ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(context.DeviceTypeId);
				switch(state)
				{
					// The progress weights are registered per waiting state: 5 base data, 1
					// referenced, 60 standard, 10 linearization and 10 false signal.
					case States.notStarted:
            Success = true;
            postReadActions = new System.Collections.ArrayList();

						//Fortschritt:
						progressData.StartPerc=10;
						progressData.AddStep((int) States.waitingBaseData,5,dictionary.Text("103"));
						progressData.AddStep((int) States.waitingReferencedParameters,1,dictionary.Text("103"));
						progressData.AddStep((int) States.waitingStandardParameter,60,dictionary.Text("103"));
						progressData.AddStep((int) States.waitingLinTable,10,dictionary.Text("103")+" "+dictionary.Text("4204"));
						progressData.AddStep((int) States.waitingFalseSignal,10,dictionary.Text("103")+" "+dictionary.Text("178"));
            // serialNumberOld is read only after this call, so PostReadCheckSerialNumber later
            // compares against the value as this call leaves it.
            DtmMethodsBase.PrepareForChangedSerialnumber(devData, context.OnlineInfo.SerialNumber, context);
            
            //Version setzen
            devData.GetVariable("FirmwareVersion").ValueStr = context.OnlineInfo.FirmwareVersion.ToString();
            devData.GetVariable("FirmwareVersion").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            devData.GetVariable("FirmwareVersionBoot").ValueStr = context.OnlineInfo.FirmwareVersionBoot.ToString();
            devData.GetVariable("FirmwareVersionBoot").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            // Serialnumber not handled via ChangeCounter
            
            devData.GetVariable("SubDeviceType").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

						// The counter loader is only created here and is driven repeatedly in
						// waitingBaseData.
						changeCounterLoader=SpecialCommFunctionChangeCounter.NewCounterLoader(commServer,context,SpecialCommFunctions.CommFunctionOperations.upload,devData,parList,transactionsList);

            serialNumberOld = devData.GetVariable("Serialnumber").ValueStr;

						state = States.waitingBaseData;
						break;
					case States.waitingBaseData:
						// Progress is taken from the loader before DoJob runs, so it reports the
						// state of the previous pass.
						progress=progressData.GetProgressInfo((int) state,changeCounterLoader.Progress,jobType);
						changeCounterLoader.DoJob();
						if(changeCounterLoader.CommFunctionState == JobStates.done)
						{
							if(changeCounterLoader.Success)
							{
								// Every later selection in getUploadItemList depends on this list,
								// which is why the base data step comes before all parameter
								// reads.
								changeCounters = changeCounterLoader.ChangeCounterList;

								if (changedParameterList != null) checkChangeCounterAfterDownload();

								state = States.referencedParameters;
							}
							else
							{
								lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
								state = States.doneError;
							}

						}
						break;
					case States.referencedParameters:
						// VVO-Kommando zum Erzeugen der Pakete erzeugen und senden:
						comm = commServer.NewCommPacket(ZALVAREN.EddDtmSuite.Runtime.NetCommWrapper.Command.upload);
            // Selects only items whose transactions carry a parameter that some other selected
            // transaction uses as an index. These must be in the device data before the standard
            // list resolves its index references.
            items = getUploadItemList(true, "vvo");
						if(items.Count > 0)
						{
							// The extra unit items go after the referenced items, so their comm
							// indices continue after the highest comm index in the list.
							int itemIndex = 0;
							// The list is a filtered subset that keeps the original comm indices,
							// so gaps can occur. For example, indices 2 and 5 give itemIndex 6.
							for(int i=0;i<items.Count;i++) itemIndex = Math.Max(itemIndex, (items[i] as upDownloadItem).CommIndex + 1);
							Transaction tr = null;
							// The unit items are only added when at least one referenced item
							// exists. They use indices {1,1,1} and {1,1,2}.
							int[] indices = new int[3];
							// Jetzt noch falls nötig (LXG, TPS) für Nichthart-Devices noch die SecondaryValue Units:
							if(subDevId.BusType == ZalvarenSubDeviceId.BusTypes.ff)
							{
								// SecondaryValue1Unit
								Parameter par = parList.Items.GetItemByName("FfSecondaryValue1Unit");
								tr = transactionsList.Items.GetItemByName((String)par.GetPropertyValue("TransactionName", ""));
								indices[0] = 1;
								indices[1] = 1;
								indices[2] = 1;
								upDownloadItem item = new upDownloadItem(itemIndex,tr,indices);
								items.Add(item);
								itemIndex++;
								// SecondaryValue2Unit
								par = parList.Items.GetItemByName("FfSecondaryValue2Unit");
								tr = transactionsList.Items.GetItemByName((String)par.GetPropertyValue("TransactionName", ""));
								indices = new int[3];
								indices[0] = 1;
								indices[1] = 1;
								indices[2] = 2;
								item = new upDownloadItem(itemIndex,tr,indices);
								items.Add(item);
							}
							// Unlike the fieldbus branch, a unit whose transaction is missing is
							// skipped here. itemIndex still advances, so the second unit keeps its
							// index.
							if(subDevId.BusType == ZalvarenSubDeviceId.BusTypes.pb)
							{
								// SecondaryValue1Unit
								Parameter par = parList.Items.GetItemByName("PaSecondaryValue1Unit");
								tr = transactionsList.Items.GetItemByName((String)par.GetPropertyValue("TransactionName", ""));
								indices[0] = 1;
								indices[1] = 1;
								indices[2] = 1;
								if(tr != null)
								{
									upDownloadItem item = new upDownloadItem(itemIndex,tr,indices);
									items.Add(item);
								}
								itemIndex++;
								// SecondaryValue2Unit
								par = parList.Items.GetItemByName("PaSecondaryValue2Unit");
								tr = transactionsList.Items.GetItemByName((String)par.GetPropertyValue("TransactionName", ""));
								indices = new int[3];
								indices[0] = 1;
								indices[1] = 1;
								indices[2] = 2;
								if(tr != null)
								{
									upDownloadItem item = new upDownloadItem(itemIndex,tr,indices);
									items.Add(item);
								}
							}

							// Variablen hinzufügen:
							for(int i=0;i<items.Count;i++)
							{
								upDownloadItem item = (items[i] as upDownloadItem);
								VvoTransaction trans = item.LinkedTransaction as VvoTransaction;
								// Each item is sent with its comm index, the transaction number,
								// the escape flag and its packed index bytes.
								comm.AddParameter(item.CommIndex,trans.Number, trans.Escape==1, item.VvoIndex);
							}
							state = States.waitingReferencedParameters;
						}
						else
						{
							state = States.standardParameter;
						}
						break;
					case States.waitingReferencedParameters:
						// Warten, ob die Antwort der PCB da ist:
						progress=progressData.GetProgressInfo((int) state,comm.GetProgress(),jobType);
						if(comm.PollAsync())
						{
							commStatus = comm.GetCommStatus();
							// Status 0 and status 1 are both accepted as a successful reply.
							if(commStatus == 0 || commStatus == 1)
							{
								for(int i=0;i<items.Count;i++)
								{
									upDownloadItem item = (items[i] as upDownloadItem);
									item.SetVariables(comm,devData,context, dictionary, parList);
								}
								// The unit correction runs on the freshly read values. The
								// standard list built next resolves VvoIndexRef indices from
								// devData, so it sees the values set here.
								PlicsMethods mth = new PlicsMethods();
								mth.DeviceUnitCorrection(context.DeviceTypeId, devData);
								state = States.standardParameter;
							}
							else
							{
								lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
								state = States.doneError;
							}
						}
						break;
					case States.standardParameter:
						// VVO-Kommando zum Erzeugen der Pakete erzeugen und senden:
						comm = commServer.NewCommPacket(ZALVAREN.EddDtmSuite.Runtime.NetCommWrapper.Command.upload);
            // Referenced parameters are included again here, and their index references now
            // resolve against the values loaded in the previous step.
            items = getUploadItemList(false, "vvo");
						for(int i=0;i<items.Count;i++)
						{
							upDownloadItem item = (items[i] as upDownloadItem);
							VvoTransaction trans = item.LinkedTransaction as VvoTransaction;
              comm.AddParameter(item.CommIndex, trans.Number, trans.Escape==1, item.VvoIndex);
						}
						state = States.waitingStandardParameter;
						break;
					case States.waitingStandardParameter:
						// Warten, ob die Antwort der PCB da ist:
						progress=progressData.GetProgressInfo((int) state,comm.GetProgress(),jobType);
						if(comm.PollAsync())
						{
							commStatus = comm.GetCommStatus();
							if(commStatus == 0 || commStatus == 1)
							{
								for(int i=0;i<items.Count;i++)
								{
									upDownloadItem item = (items[i] as upDownloadItem);
									item.SetVariables(comm,devData,context, dictionary, parList);
								}
								state = States.linTable;
							}
							else
							{
								lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
								// On a retry the state goes back to standardParameter, which
								// rebuilds both the item list and the packet.
								if(retryManager.RetryCheck(comm)) state = States.standardParameter;
                else state = States.doneError;
								
							}
						}
						break;
					case States.linTable:
						// Laden der Lintabelle:
						lintab = new SpecialCommFunctionLintable(commServer,context,SpecialCommFunctions.CommFunctionOperations.upload,128,(InstanceVariableArray)devData.Variables["LinTabX"],(InstanceVariableArray)devData.Variables["LinTabY"]);
						if(lintab.UpDnloadRequired(changeCounters))
						{
							state = States.waitingLinTable;
						}
						else
						{
							state = States.linTableDif;
						}
						break;
					case States.waitingLinTable:
						// Warten, bis die Bearbeitung abgeschlossen ist:
						progress=progressData.GetProgressInfo((int) state,lintab.Progress,jobType);
						lintab.DoJob();
						if(lintab.CommFunctionState==JobStates.done)
						{
							if(lintab.Success)
							{			
								// Whole array variables are replaced with the tables the helper
								// returns.
								devData.Variables["LinTabX"] = lintab.GetTableX();
								devData.Variables["LinTabY"] = lintab.GetTableY();
								state = States.linTableDif;
							}
							else
							{
								lastError = "E" + lintab.CommStatus.ToString() + "\n" + lintab.ErrorMessage;
								state = States.doneError;
							}
						}
						break;
					case States.linTableDif:
						// Laden der SensLintabelle falls benötigt:
						if(subDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
						{
							lintab = new SpecialCommFunctionLintable(commServer,context,SpecialCommFunctions.CommFunctionOperations.upload,129,(InstanceVariableArray)devData.Variables["SensLinTabX"],(InstanceVariableArray)devData.Variables["SensLinTabY"]);
							lintab.EndValue = 10000;
							if(lintab.UpDnloadRequiredSensLin(changeCounters))
							{
								state = States.waitingLinTableDif;
							}
							else
							{
								state = States.falseSignal;
							}
						}
						else
							state = States.falseSignal;
						break;
					case States.waitingLinTableDif:
						// Warten, bis die Bearbeitung abgeschlossen ist:
						progress=progressData.GetProgressInfo((int) state,lintab.Progress,jobType);
						lintab.DoJob();
						if(lintab.CommFunctionState==JobStates.done)
						{
							if(lintab.Success)
							{			
								devData.Variables["SensLinTabX"] = lintab.GetTableX();
								devData.Variables["SensLinTabY"] = lintab.GetTableY();
								state = States.falseSignal;
							}
							else
							{
								lastError = "E" + lintab.CommStatus.ToString() + "\n" + lintab.ErrorMessage;
								state = States.doneError;
							}
						}
						break;
					case States.falseSignal:
						// Laden des falschen Signals falls benoetigt:

            RequestfSCurve = new RequestEchoCurves();
            if (subDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex
              || subDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls) RequestfSCurve.FalseSignalUpload = true;  
            else RequestfSCurve.BlpCurveUpload = true; 

            // Devices with no FalseSignal variable skip the whole false signal step.
            if (devData.GetVariable("FalseSignal") != null)
            {
              JobRequestData initData = new JobRequestData();
              initData.JobType = JobTypes.deviceCurves;
              initData.SpecificData = RequestfSCurve.SerializeXml();
              LoadFalseSignalP2 = new CommJobEchoP2(initData, commServer, devData, context, parList, transactionsList, dictionary);



              // A status of validModified forces the load even when the counters match, so a false signal
              // changed offline is read again.
              if (LoadFalseSignalP2.UploadRequired(changeCounters) || devData.GetVariable("FalseSignal").Status == InstanceVariables.InstanceDataStatusTypes.validModified)
              {
                state = States.waitingFalseSignal;
              }
              else
              {
                state = States.hartParameter;
              }
            }
            else
            {
              state = States.hartParameter;
            }
						break;
					case States.waitingFalseSignal:
						// Warten, bis die Bearbeitung abgeschlossen ist
            progress = progressData.GetProgressInfo((int)state, 0.5, jobType);  //Job 50% Teil
						// The nested echo job is driven synchronously, one DoJob per pass of this
						// job. Its failure ends the upload with its last error.
						LoadFalseSignalP2.DoJob();
            if (LoadFalseSignalP2.JobState == CommJob.JobStates.done)
            {
              Success = LoadFalseSignalP2.Success;
              if (!Success)
              {
                lastError = LoadFalseSignalP2.GetLastError();
                state = States.doneError;
              }
              else
              {
                CommServiceResult res = new CommServiceResult();
                LoadFalseSignalP2.GetSpecificData(ref res);
                string echoXmlData = (String)res.SpecificData;
                EchoShot echo = new EchoShot();
                echo = EchoShot.DeSerializeXml(echoXmlData);

                // The counter request is built in this same call, and the next state only polls
                // it.
                state = States.waitingFalseSignalChangeCounter;

                comm = commServer.NewCommPacket(ZALVAREN.EddDtmSuite.Runtime.NetCommWrapper.Command.upload);
                comm.AddParameter(1, 8, true, CommJob.IndexBytes("3"));  //Index 3 für FalseSignalLabPar
              }
            }
						break;

          case States.waitingFalseSignalChangeCounter:
            // Warten, ob die Antwort der PCB da ist:
            if (comm.PollAsync())
            {
              commStatus = comm.GetCommStatus();

              // Only status 0 updates the counter. Any other status still continues to the HART
              // step without setting an error.
              if (commStatus == 0)
              {
                int c = comm.GetDataInt(1);

                // The value read from comm index 1 becomes the device value of the
                // ChangeCounterLabParameter entry, and doneOK later writes it to that variable.
                for(int i = 0; i < changeCounters.Count; i++)
                {
                  ChangeCounter cnt = (ChangeCounter)changeCounters[i];
                  if (cnt.Name == "ChangeCounterLabParameter")
                  {
                    cnt.CounterDevice = c;
                  }
                }
                
              }
              state = States.hartParameter;
              
            }
            break;


					case States.hartParameter:
						// The HART list uses each parameter's HartReadTransactionName. The HART
						// step runs only when the list is non-empty and the connection is via
						// HART.
						items = getUploadItemList(false, "hart");
						if(items.Count > 0 && commServer.ConnectedViaHart()) state = States.waitingHartParameter;
						else state = States.modificationDate;
						break;
					case States.waitingHartParameter:
						// Only one HART request is outstanding at a time. On the first pass
						// hartComm is null, so go stays true and request 0 is created, and later
						// passes poll it and send the next request once it has completed.
						bool go = true;
						if(hartComm != null)
						{
							if(hartComm.PollAsync())
							{
								commStatus=hartComm.GetResponseCode();
								// A response code other than 0 ends the upload with the transport
								// status and error text.
								if(commStatus == 0)
								{
									for(int i=0;i<items.Count;i++)
									{
										upDownloadItem item = (items[hartTransmissionIndex] as upDownloadItem);
										item.SetVariablesHart(hartComm,devData,context, dictionary, parList);
									}
								}
								else
								{
									lastError = "E" + hartComm.GetCommStatus().ToString() + "\n" + hartComm.GetErrorText();
									state = States.doneError;
									go = false;
								}
							}
							else
							{
								go = false;
							}
						}
						if(go)
						{
							// Worked example for three items: the index goes -1 → 0, 1, 2, with
							// one request each, then reaches 3 and moves to modificationDate.
							hartTransmissionIndex++;
							if(hartTransmissionIndex < items.Count)
							{
								upDownloadItem item = (items[hartTransmissionIndex] as upDownloadItem);
								hartComm = commServer.NewHartCommunication((item.LinkedTransaction as HartTransaction).CommandNumber);
							}
							else
							{
								state = States.modificationDate;
							}
						}
						break;

					case States.modificationDate:
            // A reload after a download skips reading the modification date.
            if (!reloadAfterDownload)
            {
              // Laden des Änderungsdatum:
              modificationDate = new SpecialCommFunctionModificationDate(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
              state = States.waitingModificationDate;
            }
            else
            {
              state = States.doneOK;
            }
						break;
					case States.waitingModificationDate:
						// Warten, ob die Antwort der PCB da ist:
						modificationDate.DoJob();
						if(modificationDate.CommFunctionState==JobStates.done)
						{
							if(modificationDate.Success)
							{
								state = States.doneOK;
							}
							else
							{
								lastError = "E" + modificationDate.CommStatus.ToString() + "\n" + modificationDate.ErrorMessage;
								state = States.doneError;
							}
						}
						break;
					case States.doneOK:
            //Aktionen ausführen, die ansteht wie Init+Post
            DtmMethodsBase methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
            for (int i = 0; i < this.postReadActions.Count; i++)
            {
              methods.InvokeFunction((String)this.postReadActions[i], arg, null);
            }
            methods.PostReadCheckSerialNumber(serialNumberOld, arg);
            
            // Ändern der Parameter:
						for(int i=0;i<changeCounters.Count;i++)
						{
							ChangeCounter cnt = (ChangeCounter)changeCounters[i];
							devData.GetVariable(cnt.Name).ValueLong = cnt.CounterDevice;
              devData.GetVariable(cnt.Name).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
						}

						// Writeoptionen auslesen und setzen:
						KeyStorage ks = new KeyStorage(context.ToolsMyZalvarenClientPath);
						ks.WriteProtectionState(methods.GetKeyStorageProtectionStates(arg));

						// Rücksetzen der Variablenzustände ungültig, unmodified:
						devData.ResetModified();

						// Erfolgsstatus setzen:
            Success = true;
						// Completion always reports 100 percent, whatever progress the earlier
						// steps reached.
						progress=new ProgressInfo(jobType,"",100,false);
						jobDone = true;
						break;
					case States.doneError:
            Success = false;
						progress=new ProgressInfo(jobType,"",100,false);
						jobDone = true;
						break;
				}
			}
		}

		/// <summary>
		/// Cancels the current linearization helper and releases the current packet, if either
		/// exists.
		/// </summary>
		public override void Release()
		{
			if(lintab != null)
				lintab.Cancel();
			if(comm != null)
			{
				comm.Release();
			}
		}

		/// <summary>
		/// Success data is returned only in doneOK, so any other state, including one that has not
		/// yet finished, yields the status code and last error.
		/// </summary>
		public override void GetSpecificData(ref CommServiceResult res)
		{
			if(state == States.doneOK)
			{
				CsrUpDownload csr = new CsrUpDownload();
				csr.DeviceName = deviceName;
				res.SpecificData=csr;
			}
			else
			{
				res.ErrInfo = new CsrErrorInfo(""+commStatus,lastError);
			}
		}

		public override InstanceVariables GetVariables()
		{
			return devData;
		}

		/// <summary>
		/// Always reports true, whatever was actually read.
		/// </summary>
		public override bool VariablesChanged
		{
			get 
			{
				return true;
			}
		}

    /// <summary>
    /// Walks every instance variable that has a parameter and a transaction of the requested kind.
    /// A variable is selected if its counter group differs or it has no group, or if its status is
    /// not allDataLoaded. A failed firmware version check drops it, and so do UploadException "1"
    /// or, on a reload, "2". Example: a parameter in an equal group with status defaultData is
    /// selected unless one of these two exclusions applies.
    /// </summary>
    private System.Collections.ArrayList getUploadItemList(bool referencedVariablesOnly, String transactionType)
    {
      // Comm indices are numbered over the selected items of the requested type, in variable
      // order, so a filtered subset keeps the gaps.
      int indexCounter = 0;
      //Gesamte liste
      System.Collections.ArrayList allList = new System.Collections.ArrayList();
      //referenzierte Parameter (wenn nicht nur nach diesen gesucht werden soll, dann doppelt, aber man spart die 
      //Abfrage dann jedes mal)
      System.Collections.ArrayList referencedParameters = new System.Collections.ArrayList();

      foreach (InstanceVariable var in this.devData.Variables)
      {
        ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameter param = this.parList.Items.GetItemByName(var.ID);
        if (param != null)
        {
          Transaction transaction = null;
          if (transactionType == "vvo") transaction = transactionsList.Items.GetItemByName((String)param.GetPropertyValue("TransactionName", ""));
          if (transactionType == "hart") transaction = transactionsList.Items.GetItemByName((String)param.GetPropertyValue("HartReadTransactionName", ""));
          if (transaction != null)
          {
            bool addVariable = false;


            String changeCounterGroup = (String)param.GetPropertyValue("ChangeCounterGroup", "");
            if (changeCounterGroup != "")
            {
              // The group is looked up through a counter built from its name. A group that is not
              // found leaves addVariable false, unless the status check below sets it.
              int cP = this.changeCounters.IndexOf(new ChangeCounter(changeCounterGroup));
              if (cP >= 0)
              {
                if (!((this.changeCounters[cP]) as ChangeCounter).IsEqual())
                {
                  addVariable = true;
                }
              }
            }
            else
            {
              addVariable = true;
            }

            //Einzelparameter die fehlen oder ungültig sind
            if (var.Status != EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
              addVariable = true;
            }

            // The firmware check overrides both earlier reasons.
            if (!param.CheckVersion(this.context.OnlineInfo.FirmwareVersion)) addVariable = false;

            if (addVariable)
            {
              ElementPropertyConst ex = (ElementPropertyConst)param.PropertyList.GetItemByName("UploadException");
              if (ex != null)
              {
                if (ex.ConstValue == "1" || (this.reloadAfterDownload && ex.ConstValue == "2")) addVariable = false;
              }
            }

            if (addVariable)
            {
              //Vvo oder HART
              if ((transaction is VvoTransaction) && transactionType == "vvo")
              {
                VvoTransaction trans = transaction as VvoTransaction;
                int[] indices = new int[trans.IndexList.Length];
                // Indexe ermitteln:
                for (int j = 0; j < indices.Length; j++)
                {
                  VvoIndex ind = trans.IndexList[j];
                  // A reference index takes the current value of the referenced variable and
                  // records that variable's name. An enum index is sent as 0, and any other index
                  // is its constant value.
                  if (ind is VvoIndexRef)
                  {
                    indices[j] = (ind as VvoIndexRef).GetData(null, devData);
                    if (!referencedParameters.Contains((ind as VvoIndexRef).VariableReference))
                    {
                      // Mit rein, wenn Parameter referenziert ist:
                      referencedParameters.Add((ind as VvoIndexRef).VariableReference);
                    }
                  }
                  else if (ind is VvoIndexEnum)
                  {
                    indices[j] = 0;
                  }
                  else
                  {
                    indices[j] = (ind as VvoIndexConst).IndexValue;
                  }

                }
                upDownloadItem item = new upDownloadItem(indexCounter, transaction, indices);
                String postReadAction = (String)param.GetPropertyValue("PostReadAction", "");
                if (postReadAction != "")
                {
                  if (!this.postReadActions.Contains(postReadAction))
                  {
                    this.postReadActions.Add(postReadAction);
                  }
                }
                allList.Add(item);
                indexCounter++;
              }
              // HART items carry no index bytes.
              if ((transaction is HartTransaction) && transactionType == "hart")
              {
                HartTransaction trans = transaction as HartTransaction;
                upDownloadItem item = new upDownloadItem(indexCounter, transaction, null);
                String postReadAction = (String)param.GetPropertyValue("PostReadAction", "");
                if (postReadAction != "")
                {
                  if (!this.postReadActions.Contains(postReadAction))
                  {
                    this.postReadActions.Add(postReadAction);
                  }
                }
                allList.Add(item);
                indexCounter++;
              }
            }
          }
        }
      }

      if (referencedVariablesOnly)
      {
        //Nur diese sortieren und dann zurückgeben.
        //VIM-Parameter (nicht über TrOne) müssen beim Uploaden von Transaktionen
        //zwischendrin hinzugefügt werden, sind also nicht in der Reihenfolge im
        //DD. -> Referenzierte Transen vorher ins HW laden, damit sie auch wirklich
        //referenziert sind.
        System.Collections.ArrayList newItems = new System.Collections.ArrayList();
        // Order is preserved, and the break ensures each item is added once even if several of its
        // parameters are referenced.
        for (int i = 0; i < allList.Count; i++)
        {
          upDownloadItem item = allList[i] as upDownloadItem;
          for (int j = 0; j < item.LinkedTransaction.Content.Length; j++)
          {
            if (referencedParameters.Contains(item.LinkedTransaction.Content[j].ParameterName))
            {
              newItems.Add(item);
              break;
            }
          }
        }
        return newItems;
      }
      else
      {
        return allList;
      }
    }

    /// <summary>
    /// Prepares the counters and statuses for a reload after a download. A "*" entry, or a
    /// parameter whose DependendParameters is "*", keeps the counters as read. Otherwise the
    /// dependents named in DependendParameters are marked defaultData, and every counter's instance
    /// value and variable are set to the device value. Example: the list ["P"] where P has "A,B"
    /// marks A and B and syncs all counters. An empty list syncs the counters as well.
    /// </summary>
    private void checkChangeCounterAfterDownload()
    {
      bool oneParamChanged = true; //Vorerst nur wenn alle gleichzeitig...

      for (int i = 0; i < this.changedParameterList.Count; i++)
      {
        String curParam = (String)this.changedParameterList[i];
        if (curParam == "*")
        {
          oneParamChanged = false;
        }
        else
        {
          //Parameterabhängigkeiten checken:
          Parameter param = this.parList.Items.GetItemByName(curParam);
          // Listed dependent variables are set to defaultData, which forces getUploadItemList to
          // reload them whatever their counter group says.
          ElementPropertyConst dep = param.PropertyList.GetItemByName("DependendParameters") as ElementPropertyConst;
          if (dep != null)
          {
            if (dep.ConstValue == "*")
            {
              oneParamChanged = false;
            }
            else
            {
              
              // Names are split on commas as they stand, and names with no matching variable are
              // skipped.
              String[] deps = dep.ConstValue.Split(',');
              for (int j = 0; j < deps.Length;j++ )
              {
                InstanceVariable depVar = this.devData.GetVariable(deps[j]);
                if (depVar != null)
                {
                  depVar.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                }
              }
            }
          }
        }
      }


      if (oneParamChanged)
      {
        for (int i = 0; i < changeCounters.Count; i++)
        {
          ChangeCounter cnt = (ChangeCounter)changeCounters[i];
          // The counter entry and its variable both receive the device value.
          cnt.CounterInstance = cnt.CounterDevice;
          devData.GetVariable(cnt.Name).ValueLong = cnt.CounterDevice;
        }
      }

    }

	}
}
