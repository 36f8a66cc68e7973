/*
 * Runs a parameter download to a device as a state machine that advances one step on each doJob
 * call. It first reads the device's change counters and then, depending on device type and
 * counters, runs pre-download actions. It writes the selected parameters in one download packet,
 * then runs optional sub-jobs for the linearization table, false signal suppression, the false
 * echo curve blob and its reload, the linearization documentation and specific parameter reloads.
 * Finally it writes the predicted change counter values into devData, runs the collected
 * post-write actions, starts an upload job and takes that job's variables as its own result. Each
 * sub-job is created in one state and polled in the next until it reports done.
 */
using System;
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// doJob handles one state per call and sets jobDone only in doneOk, doneError or on cancel, so
	/// the job finishes only after repeated calls.
	/// </summary>
	public class CommJobDownloadAuraP3 : CommJob
	{
#region - private Members -----------------------------------------------------------------------
		/// <summary>
		/// Status der Parameteruebertragung
		/// </summary>
		States state = States.notStarted;

		/// <summary>
		/// Definition der internen Zustaende
		/// </summary>
		private enum States
		{
			/// <summary>
			/// Initial value of state; only this state registers the progress steps and creates the
			/// change counter loader.
			/// </summary>
			notStarted,
			waitingBaseData,	// Warte auf Geraeteparameter
			preDownloadActions, // Anstossen von Aktionen vor dem Download
			waitingPreDownloadActions, // Abarbeiten der Aktionen vor dem Download
			standardParameter,	// Uebertrage die Standardparameter
			waitingStandardParameter, // Warte auf Ende der Standardparameteruebertragung
			linTable,				// Lin-Tabelle
			waitingLinTable,		// Warten auf Lin-Tabelle
			falseSignalSuppression,		// Falschechounterdrueckung
			waitFalseSignalSuppression,	// Warten auf FSS
			falseEchoBlob,				// Laden Falschechokurve
			waitFalseEchoBlob,			// Warten auf Laden Falschechokurve
			reloadFalseSignal,			// nachladen des Falschechosignals
			waitingReloadFalseSignal,	// Warte auf Nachladen des Falschechos
			linAssistDocu,				// LinAssistDokumentation in Device bekanntmachen
			waitingLinAssistDocu,		// Warte Bekanntmachung Linasit-Docu
			postDownloadSpecialParameters, // Anstossen von spezielle Aktionen nach Download
			waitPostDownloadSpecialParameters, // Abarbeiten spezielle Aktionen nach Download
			reloadSpecificParameters,	// Nachladen der Parameterdaten
			waitReloadSpecificParameters,	// Nachladen der Parameterdaten
			reload,				// Nachladen der Parameterdaten
			waitingReloadChangeCounter,	// warte auf Ende von Nachladen der ChangeCounter
			waitingReload,		// Warten auf Ende der Funktion Reload
			modificationDate,	// Bearbeitungsbeginn Datum
			waitingModificationDate,	// Warten auf Datum
			/// <summary>
			/// Entering a terminal state does not end the job yet; the next doJob call sets
			/// progress, Success and jobDone.
			/// </summary>
			doneOk,				// Funktion ohne Fehler verlassen
			doneError,			// Funktion mit Fehler verlassen
		}

		/// <summary>
		/// Fehlermeldung im Fehlerfall
		/// </summary>
		protected int commStatus;

		/// <summary>
		/// Handed to the result by GetSpecificData when the job succeeded.
		/// </summary>
		protected string deviceName = "";

		/// <summary>
		/// Verweis auf das CommPacket 
		/// </summary>
		protected CommPacket comm;

#pragma warning disable 169
		/// <summary>
		/// Version der Parameter des Geraetes
		/// </summary>
		protected int[] changeCounter = new int[5];
#pragma warning restore 169

		/// <summary>
		/// Liste der zu uebertragenden Daten
		/// </summary>
		protected ArrayList items = new ArrayList();

		/// <summary>
		/// Tabelle mit allen Geraeteparametern
		/// </summary>
		protected ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData;

		/// <summary>
		/// Liste alle Parameter
		/// </summary>
		protected DeviceDescription.Parameters parList;

		/// <summary>
		/// Liste alle Transaktionen
		/// </summary>
		protected DeviceDescription.Transactions transactionsList;

		/// <summary>
		/// Supplies the function namespace, the device type id and the online info (firmware
		/// version, parameter version) used by the steps below.
		/// </summary>
		protected DtmContext context;

		/// <summary>
		/// Zustandsvariable bei bedarfsgesteuerten Linearisierungskurvendownload
		/// </summary>
		protected DtmLibrary.SpecialCommFunctionLintableP3 lintab = null;

		/// <summary>
		/// Reload nach dem Ende des Downloads
		/// </summary>
		protected CommJob reloadJob;

		/// <summary>
		/// Liste der Change-Counter
		/// </summary>
		protected ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ChangeCounterArrayList changeCounters;

		/// <summary>
		/// Werte der Change Counter vor und nach dem Download
		/// </summary>
		protected ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SpecialCommFunctionChangeCounterP3 changeCounterLoader;

		/// <summary>
		/// spezielle Aktionen vor dem Download
		/// </summary>
		private ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SpecialCommFunctionPreDownloadP3 specialPreDownloads;

		/// <summary>
		/// nach dem Download nachzuladende Parameter
		/// </summary>
		private ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SpecialCommFunctionReloadP3 specialReload;

		/// <summary>
		/// Created only when the FalseSignal variable is validModified, and polled in
		/// waitFalseSignalSuppression.
		/// </summary>
		private CommJobFalseSignalP3 downloadFalseSignalP3;

		/// <summary>
		/// Uploads the false signal again after the false echo blob job has finished.
		/// </summary>
		private CommJobEchoP3 loadFalseSignalP3;

		/// <summary>
		/// Request flags are serialized to XML into a JobRequestData's SpecificData; the field is
		/// replaced by a new request before the reload of the false signal.
		/// </summary>
		private ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.RequestEchoCurvesP3 requestfSCurve;

		/// <summary>
		/// Created only when the device reports false echo curve storage.
		/// </summary>
		private CommJobFalseEchoBlobP3 falseEchoBlob;

		/// <summary>
		/// Sub-job for the linearization documentation; its failure does not stop the download.
		/// </summary>
		private CommJobLinearizationDocu linAssistDocu;

		/// <summary>
		/// Liste der auszufuehrender Funktionen nach dem    Schreiben
		/// </summary>
		protected ArrayList postWriteActions;

		/// <summary>
		/// Values read from the device; standardParameter compares the values being written with
		/// these to predict change counter increments.
		/// </summary>
		protected ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables onlineData;

		/// <summary>
		/// When true, a differing change counter group no longer selects parameters; only their own
		/// modification state (and the vetoes) count.
		/// </summary>
		protected bool downloadOnlyChangedParameter;

		/// <summary>
		/// Passed as SpecificData to the uploadGuiNonSync reload job when not in synchronized mode.
		/// </summary>
		protected string pageParameterList;

		/// <summary>
		/// UploadAndDownload triggered
		/// </summary>
		protected bool synchronizedMode;
#endregion

		/// <summary>
		/// Only stores references and reads the request; no communication happens until doJob runs.
		/// </summary>
		public CommJobDownloadAuraP3(JobRequestData initData, NetCommWrapper commServer,
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData, DeviceDescription.Parameters parList, DeviceDescription.Transactions transactionsList,
			DtmContext context,
			Runtime.Text.TextProvider dictionary,
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables onlineData,
			bool downloadOnlyChangedParameter)
			: base(initData, commServer, dictionary)
		{
			jobType = CommJob.JobTypes.downloadGui;
			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;
			this.context = context;
			this.onlineData = onlineData;
			this.downloadOnlyChangedParameter = downloadOnlyChangedParameter;

			// SpecificData must deserialize into a DownloadRequestInfo; it supplies the page
			// parameter list and the synchronized mode flag.
			DtmLibrary.DownloadRequestInfo request = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DownloadRequestInfo.DeSerialize(initData.SpecificData);
			pageParameterList = request.PageParameterList;
			synchronizedMode = request.SynchronizedMode;

			// zustaende der Sonderroutinen
			this.lintab = null;

			// Filled by getDownloadItemList and run in the reload state.
			postWriteActions = new ArrayList();
		}

		/// <summary>
		/// Value taken from the DownloadRequestInfo in the constructor.
		/// </summary>
		public bool SynchronizedMode
		{
			get
			{
				return synchronizedMode;
			}
		}

		protected override void doJob()
		{
			// Checked before every step, so a cancel ends the job on the next call with the text
			// Canceled, whatever state is active, without passing through doneError.
			if (releaseRequest)
			{
				state = States.doneError;
				this.lastError = "Canceled";
				Success = false;
				jobDone = true;
			}
			else
			{
				switch (state)
				{

						//-------------------------------------------------------------------------
					case States.notStarted:
						// Each AddStep ties a waiting state's number to a share of the progress
						// bar, so GetProgressInfo can map a sub-job's fraction into it; the final
						// reload gets the largest share, 35.
						progressData.StartPerc = 10;

						progressData.AddStep((int)States.waitingPreDownloadActions, 5, dictionary.Text("editor_sId_69"));
						progressData.AddStep((int)States.waitingStandardParameter, 10, dictionary.Text("editor_sId_69"));
						progressData.AddStep((int)States.waitingLinTable, 10, dictionary.Text("editor_sId_70"));

						progressData.AddStep((int)States.waitFalseSignalSuppression, 10, dictionary.Text("editor_sId_69"));

						progressData.AddStep((int)States.waitFalseEchoBlob, 10, dictionary.Text("editor_sId_69"));
						progressData.AddStep((int)States.waitingLinAssistDocu, 10, dictionary.Text("editor_sId_69") + " " + dictionary.Text("writer_sId_190829_132626"));

						progressData.AddStep((int)States.waitingReloadFalseSignal, 10, dictionary.Text("103"));

						progressData.AddStep((int)States.waitPostDownloadSpecialParameters, 5, dictionary.Text("editor_sId_69"));

						// wann wird die Variablenliste aktualisiert:
						progressData.AddStep((int)States.waitingReload, 35, dictionary.Text("103"));
						// Created with the upload operation, so it reads the current counters from
						// the device; its result decides SIL handling and which parameters are
						// written.
						changeCounterLoader = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SpecialCommFunctionChangeCounterP3(commServer, context, DtmLibrary.SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);

						state = States.waitingBaseData;
						break;

						//-------------------------------------------------------------------------
					case States.waitingBaseData:
						// Polled on each call; nothing else happens in this state until the loader
						// is done.
						changeCounterLoader.DoJob();
						if (changeCounterLoader.CommFunctionState == JobStates.done)
						{
							ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions functions = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions)DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

							// Methode, wenn der state schon in Initilisierung ist, leer in anderen Dtms
							if (changeCounterLoader.Success)
							{
								// Starts every prediction at the counter's current value;
								// standardParameter then raises it per changed item. Example:
								// counter at 7, two items of its group write changed values,
								// expected becomes 9.
								changeCounters = changeCounterLoader.ChangeCounterList;
								foreach (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ChangeCounter change in changeCounters)
									change.ExpectedAfterDownload = change.CounterInstance;

								// When CheckSilDownload returns false the user is asked; on yes
								// the machine skips every write step and goes straight to reload,
								// which still writes the counter predictions and reloads; on no it
								// ends in doneError.
								if (!(functions.CheckSilDownload(new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary))))
								{
									// SIL Parameter und VersionId verlangen ein Downloadbestätigung, falls NO neues Login

									// in P3 hat Aura im SIL-Status kein reload mehr
									// in P2 wird Download im SIL-Status im SIL abgewiesen
									if (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SilFunctions.SilDownloadQuestion(new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary)))
									{
										state = States.reload;
									}
									else
									{
										state = States.doneError;
									}
								}
								else
								{
									// Only Puls69 and Puls64 device types go through pre-download
									// actions; all others start writing parameters directly.
									if (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions.IsPuls69(context.DeviceTypeId) || ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions.IsPuls64(context.DeviceTypeId))
										state = States.preDownloadActions;
									else
										state = States.standardParameter;
								}
							}
							else
							{
								// auslesen des Device war nicht erfolgreich
								lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
								// Error text is "E", the loader's status code, a newline and its
								// message, e.g. status 5 gives "E5" on the first line.
								state = States.doneError;
							}
						}
						break;

						//-------------------------------------------------------------------------
					case States.preDownloadActions:
						// teste ob eine Pre-Download-Aktion ausgefuehrt werden muss
						specialPreDownloads = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SpecialCommFunctionPreDownloadP3(
							commServer,
							context,
							DtmLibrary.SpecialCommFunctions.CommFunctionOperations.download,
							devData,
							dictionary,
							transactionsList);

						// Pre-download actions run only when DownloadRequired judges the change
						// counters need them.
						if (specialPreDownloads.DownloadRequired(changeCounters))
						{
							state = States.waitingPreDownloadActions;
						}
						else
						{
							state = States.standardParameter;
						}

						break;
						//-------------------------------------------------------------------------
					case States.waitingPreDownloadActions:
						(specialPreDownloads).DoJob();
						if (specialPreDownloads.CommFunctionState == JobStates.done)
						{
							// Success is overwritten with the sub-function's result; only a
							// failure stops the machine.
							Success = specialPreDownloads.Success;
							if (!Success)
							{
								lastError = specialPreDownloads.ErrorMessage;
								state = States.doneError;
							}
							else
							{
								state = States.standardParameter;
							}
						}
						break;
						//-------------------------------------------------------------------------
					case States.standardParameter:
						// A new download packet is created here; Release frees it.
						comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
						// The list is built and sorted before any index is assigned.
						items = getDownloadItemList();

						for (int ix = 0; ix < items.Count; ix++)
						{
							upDownloadItemP3 ui = items[ix] as upDownloadItemP3;
							DeviceDescription.VvoG3Transaction transaction = ui.LinkedTransaction;

							// CommIndex is the item's position after sorting, which later lets
							// comm.GetParameterStatus report per item.
							ui.CommIndex = ix;
							// With SubIndex 0 the item is added by transaction index alone;
							// otherwise the subindex is passed too.
							if (ui.SubIndex == 0)
								comm.AddParameterG3(ui.CommIndex, transaction.Index);
							else
								comm.AddParameterG3(ui.CommIndex, transaction.Index, ui.SubIndex);
							ui.SetDownloadData(comm, devData);

							// VersionZaehler erhoehen - in gecachten Variablen merken
							foreach (upDownloadItemP3.ContentInfo info in ui.ParameterContentInfo)
							{
								// For each parameter of the item that has a known change counter
								// group and a value differing from the online value, the group's
								// expected count rises by one and the loop stops, so one item
								// raises at most one counter once. Example: one item with two
								// changed parameters in group G adds 1 to G; two items each with a
								// change add 2.
								DeviceDescription.Parameter parameter = parList.Items.GetItemByName(info.ParameterName);
								string changeCounterName = (String)parameter.GetPropertyValue("ChangeCounterGroup", "");
								if (changeCounterName != "")
								{
									DtmLibrary.ChangeCounter changeCounter = changeCounters.GetItem(changeCounterName);
									if (changeCounter != null)
									{
										Variables.InstanceVariable deviceData = onlineData.GetVariable(info.ParameterName);
										if (deviceData != null)
										{
											if (info.Value != deviceData.ValueStr)
											{
												changeCounter.ExpectedAfterDownload++;
												break; // exit foreach
											}
										}

									}
									else
									{
										// An unknown group only produces debug output; no
										// prediction is made for it.
										System.Diagnostics.Debug.WriteLine("Unknown ChangeCounter " + changeCounterName);
									}
								}
							}

						}

						// The packet runs asynchronously; the next state polls it.
						state = States.waitingStandardParameter;
						break;
						//-------------------------------------------------------------------------
					case States.waitingStandardParameter:
						// Progress is derived from the packet's own progress before polling.
						progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
						// The state repeats until PollAsync returns true; only then is the status
						// evaluated.
						if (comm.PollAsync()) // poll document
						{
							commStatus = comm.GetCommStatus();
							// VVOErrorCode counts as a partial success. The job goes on to the
							// linearization table, but the parameters the instrument rejected are
							// listed in errorLogger. Items whose DownloadException is "2" are
							// never listed.
							if ((commStatus == (int)NetCommWrapper.VVOCommState.OK || commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode))
							{
								// fuer alle Parameter auf erfolgreich setzen
								if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
								{
									for (int ix = 0; ix < items.Count; ix++)
									{
										upDownloadItemP3 ui = items[ix] as upDownloadItemP3;
										if (comm.GetParameterStatus(ui.CommIndex) != (int)NetCommWrapper.VVOCommState.OK)
										{
											if (ui.DownloadException != "2")
											{
												string errMessage = ui.GetErrorInfo(comm, parList, context, devData, dictionary, transactionsList);
												if (errMessage != "")
													errorLogger.Add(errMessage);
											}
										}
									}
								}
								else
								{
									// On plain OK every parameter carried by every item gets
									// status allDataLoaded if devData has it; on VVOErrorCode the
									// statuses stay as they were.
									for (int ix = 0; ix < items.Count; ix++)
									{
										upDownloadItemP3 ui = items[ix] as upDownloadItemP3;
										for (int iy = 0; iy < ui.ParameterContentInfo.Length; iy++)
										{
											ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable dataEntry =
												devData.GetVariable(ui.ParameterContentInfo[iy].ParameterName);
											if (dataEntry != null)
												dataEntry.Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
										}
									}
								}

								// Success is set here but later steps can overwrite it.
								state = States.linTable;

								Success = true;

							}
							else
							{
								// Fehler bei der Parameteruebertragung
								// Fehlermeldung holen
								lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
								// Same "E" status, newline, text format as the loader error.
								state = States.doneError;
							}
						}
						break;
						//-------------------------------------------------------------------------
					case States.linTable:
						// The LinTabX and LinTabY entries must be InstanceVariableArray instances
						// or the casts throw.
						lintab = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SpecialCommFunctionLintableP3(
							commServer,
							context,
							DtmLibrary.SpecialCommFunctions.CommFunctionOperations.download,
							128,
							(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray)devData.Variables["LinTabX"],
							(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray)devData.Variables["LinTabY"],
							this.dictionary);
						// The table is written only when the change counters require it; otherwise
						// the machine moves to false signal suppression.
						if (lintab.DownloadRequired(this.changeCounters))
						{
							state = States.waitingLinTable;
						}
						else
						{
							state = States.falseSignalSuppression;
						}
						break;
						//-------------------------------------------------------------------------
					case States.waitingLinTable:
						// Progress is read before DoJob, so it shows the state of the previous
						// call.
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
								this.lastError = lintab.ErrorMessage;
								state = States.doneError;
							}
						}
						break;
						//-------------------------------------------------------------------------
					case States.falseSignalSuppression:
						// Falschechosignal Download nur wenn Biaspar = fss
						if (devData.Variables["FalseSignal"].Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified)
						{
							// Reached only when the FalseSignal variable is validModified;
							// otherwise the machine goes directly to falseEchoBlob.
							this.requestfSCurve = new DtmLibrary.RequestEchoCurvesP3();
							this.requestfSCurve.FalseEchosDownload = true;
							this.requestfSCurve.FalseSignal = true;
							this.requestfSCurve.ReloadFalseSignalAfterDownload = false;

							JobRequestData data = new JobRequestData();
							data.JobType = CommJob.JobTypes.falseSignal;
							data.SpecificData = requestfSCurve.SerializeXml();

							this.downloadFalseSignalP3 = new CommJobFalseSignalP3(data, commServer, devData, context, parList, transactionsList, dictionary);
							state = States.waitFalseSignalSuppression;
						}
						else state = States.falseEchoBlob;
						break;
						//-------------------------------------------------------------------------
					case States.waitFalseSignalSuppression:
						this.downloadFalseSignalP3.DoJob();
						if (downloadFalseSignalP3.JobState == JobStates.done)
						{
							// Success takes the sub-job's result; a failure ends in doneError with
							// its last error.
							this.Success = this.downloadFalseSignalP3.Success;
							if (!Success)
							{
								this.lastError = downloadFalseSignalP3.GetLastError();
								state = States.doneError;
							}
							else
							{
								state = States.falseEchoBlob;
							}
						}
						break;
						//-------------------------------------------------------------------------
					case States.falseEchoBlob:
						// The device's function set decides whether false echo curve storage
						// exists at all.
						ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions functionsEcho = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions)DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
						ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument arg = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary);

						if (functionsEcho.FalseEchoCurveStorageAvailable(arg))
						{
							DtmLibrary.RequestEchoCurvesP3 request = new DtmLibrary.RequestEchoCurvesP3();
							request.FalseSignalDownload = true;

							JobRequestData data = new JobRequestData();
							data.JobType = CommJob.JobTypes.falseSignal;
							data.SpecificData = request.SerializeXml();

							falseEchoBlob = new CommJobFalseEchoBlobP3(data, commServer, devData, parList, transactionsList, context, dictionary);

							// Without a required blob download the reload of the false signal is
							// skipped as well.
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
						//-------------------------------------------------------------------------
					case States.waitFalseEchoBlob:
						// A fixed fraction of 0.5 is reported because the blob job's progress is
						// not read.
						progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
						falseEchoBlob.DoJob();
						if (falseEchoBlob.JobState == JobStates.done)
						{
							// The blob job's outcome never changes the path; any error text is
							// only added to errorLogger.
							state = States.reloadFalseSignal;
							string msg = falseEchoBlob.GetLastError();
							if (msg != "")
								errorLogger.Add(msg);
						}

						break;
						//-------------------------------------------------------------------------
					case States.reloadFalseSignal:
						requestfSCurve = new DtmLibrary.RequestEchoCurvesP3();
						requestfSCurve.FalseSignalUpload = true;

						// data2 is declared here and reused in the linAssistDocu section, since
						// all switch sections share one scope; that section assigns it before use.
						JobRequestData data2 = new JobRequestData();
						data2.JobType = CommJob.JobTypes.falseSignal;
						data2.SpecificData = requestfSCurve.SerializeXml();

						loadFalseSignalP3 = new CommJobEchoP3(data2, commServer, devData, context, parList, transactionsList, dictionary);
						state = States.waitingReloadFalseSignal;
						break;
						//-------------------------------------------------------------------------
					case States.waitingReloadFalseSignal:
						progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
						loadFalseSignalP3.DoJob();
						// The reload's result is not checked; the machine moves on once it is
						// done.
						if (loadFalseSignalP3.JobState == JobStates.done)
						{
							state = States.linAssistDocu;
						}
						break;
						//-------------------------------------------------------------------------
					case States.linAssistDocu:
						// Download LinAssistDocu wenn notwendig
						data2 = new JobRequestData();
						data2.JobType = CommJob.JobTypes.linearizationDocu;
						// SpecificData carries the literal operation name "download".
						data2.SpecificData = "download";

						linAssistDocu = new CommJobLinearizationDocu(data2, commServer, devData, parList, transactionsList, context, dictionary);

						// Whether the documentation is written depends on the change counters.
						if (linAssistDocu.DownloadRequired(changeCounters))
							state = States.waitingLinAssistDocu;
						else
							state = States.reloadSpecificParameters;

						break;
						//-------------------------------------------------------------------------
					case States.waitingLinAssistDocu:
						linAssistDocu.DoJob();
						if (linAssistDocu.JobState == JobStates.done)
						{
							// A failure only writes a debug line; the machine continues.
							if (!linAssistDocu.Success)
							{
								System.Diagnostics.Debug.WriteLine("LinAssistDocu Failure");
							}
							state = States.reloadSpecificParameters;
						}
						break;
						//-------------------------------------------------------------------------
					case States.reloadSpecificParameters:
						specialReload = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SpecialCommFunctionReloadP3(
							commServer,
							context,
							DtmLibrary.SpecialCommFunctions.CommFunctionOperations.download,
							devData);

						// Specific parameters are reloaded only when UploadRequired says so;
						// otherwise the machine goes to reload.
						if (specialReload.UploadRequired())
							state = States.waitReloadSpecificParameters;
						else
							state = States.reload;
						break;
						//-------------------------------------------------------------------------
					case States.waitReloadSpecificParameters:
						specialReload.DoJob();
						if (specialReload.CommFunctionState == JobStates.done)
						{
							// A failed specific reload ends the job with its error message.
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
						//-------------------------------------------------------------------------
					case States.reload:
						// Erwartete Change-Counter zurueckschreiben

						for (int ix = 0; ix < changeCounters.Count; ix++)
						{
							// Each counter whose prediction applies has its ExpectedAfterDownload
							// written into the devData variable of the same name and marked
							// validModified.
							ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ChangeCounter change = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ChangeCounter)changeCounters[ix];
							if (change.PredictionForDownloadApplicable)
							{
								this.devData.GetVariable(change.Name).ValueLong = change.ExpectedAfterDownload;
								this.devData.GetVariable(change.Name).Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
							}
						}

						// Post-write actions are invoked by name in the order they were collected,
						// each once; on the SIL path the list is empty because no item list was
						// built.
						ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase functionsDownload = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
						for (int ix = 0; ix < postWriteActions.Count; ix++)
						{
							functionsDownload.InvokeFunction((String)postWriteActions[ix], new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary, 0), null);
						}

						// Parameterliste neu laden
						JobRequestData requestData = new JobRequestData();
						// Synchronized mode reloads with uploadGui and no SpecificData; otherwise
						// uploadGuiNonSync receives the page parameter list.
						if (synchronizedMode)
						{
							requestData.JobType = CommJob.JobTypes.uploadGui;
						}
						else
						{
							requestData.JobType = CommJob.JobTypes.uploadGuiNonSync;
							requestData.SpecificData = pageParameterList;
						}
						reloadJob = CommJobFactoryP3.Upload(requestData, commServer, devData, parList, transactionsList, context, dictionary, synchronizedMode);
						state = States.waitingReload;
						break;
						//-------------------------------------------------------------------------
					case States.waitingReloadChangeCounter:
						changeCounterLoader.DoJob();
						if (changeCounterLoader.CommFunctionState == JobStates.done)
						{
							ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions functions = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions)DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

							// Methode, wenn der state schon in Initilisierung ist, leer in anderen Dtms
							if (changeCounterLoader.Success)
							{
								CommJobUploadP3.SetStateForUnknownParameter(devData, parList, changeCounterLoader.ChangeCounterList);
							}
							state = States.doneOk;
						}
						break;

						//-------------------------------------------------------------------------
					case States.waitingReload:
						// The upload job's percent is divided by 100 to give a fraction, so a 40
						// percent report becomes 0.4.
						progress = progressData.GetProgressInfo((int)state, reloadJob.Progress.Percent / 100.0, jobType);
						reloadJob.DoJob();
						if (reloadJob.JobState == JobStates.done)
						{
							Success = reloadJob.Success;
							if (!this.Success)
							{
								lastError = reloadJob.GetLastError();
								state = States.doneError;
							}
							else
							{
								state = States.doneOk;
								// devData is replaced by the reload job's variables, which
								// GetVariables then returns.
								devData = reloadJob.GetVariables();
							}
						}
						break;
						//-------------------------------------------------------------------------
					case States.doneOk:
						// Both terminal states report 100 percent.
						progress = new ProgressInfo(jobType, "", 100, false);
						Success = true;
						jobDone = true;
						break;
						//-------------------------------------------------------------------------
					case States.doneError:
						progress = new ProgressInfo(jobType, "", 100, false);
						Success = false;
						jobDone = true;
						break;
				}
			}
		}

		/// <summary>
		/// Liefert ggf. spezielle Daten fuer die Kommunikationsschicht ab
		/// </summary>
		/// <param name="res">Referenz des zu fuellenden Result-Objektes</param>
		public override void GetSpecificData(ref CommServiceResult res)
		{
			// The device name is passed on only for a successful job whose last packet status is OK.
			// In every other case the status code and lastError are passed on as error info.
			if (commStatus == (int)NetCommWrapper.VVOCommState.OK && Success)
			{
				CsrUpDownload csrUpDown = new CsrUpDownload();
				csrUpDown.DeviceName = deviceName;
				res.SpecificData = csrUpDown;
			}
			else
			{
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
			}
		}

		/// <summary>
		/// Cancels the linearization sub-function if one was created and releases the download
		/// packet; other sub-jobs are not touched here.
		/// </summary>
		public override void Release()
		{
			if (lintab != null)
			{
				this.lintab.Cancel();
			}
			if (comm != null)
			{
				comm.Release();
			}
		}

		/// <summary>
		/// Selects the variables to write and groups them into items by transaction. Writable G3
		/// parameters are chosen when their group's change counter differs (unless only changed
		/// parameters are wanted) or when they are modified; vetoes applied afterwards always win,
		/// e.g. a validModified parameter with Dynamic "1" is not written. Also collects post-write
		/// actions.
		/// </summary>
		protected ArrayList getDownloadItemList()
		{
			ArrayList list = new ArrayList();
			int ix = 0;

			foreach (ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable var in devData.Variables)
			{
				// Variables without a matching parameter or whose ReadOnly evaluates true are
				// skipped; ReadOnly is evaluated with context and devData, so it can depend on
				// current values.
				DeviceDescription.Parameter parameter = parList.Items.GetItemByName(var.ID);
				if (parameter != null)
				{
					if (!(bool)parameter.GetPropertyValue("ReadOnly", context, devData, dictionary, "", 0, false))
					{

						DeviceDescription.Transaction transaction = transactionsList.Items.GetItemByName(parameter.TransactionName);

						DeviceDescription.ElementPropertyConst modeProperty = parameter.PropertyList.GetItemByName("DownloadException") as DeviceDescription.ElementPropertyConst;

						// DownloadException "3" with a WriteTransactionName writes through that
						// transaction instead of the parameter's own.
						if (modeProperty != null)
							if (modeProperty.ConstValue == "3")
							{
								DeviceDescription.ElementPropertyConst writeTransactionProperty = parameter.PropertyList.GetItemByName("WriteTransactionName") as DeviceDescription.ElementPropertyConst;
								if (writeTransactionProperty != null)
								{
									transaction = transactionsList.Items.GetItemByName(writeTransactionProperty.ConstValue);
								}
							}

						if (transaction != null)
						{
							// Only G3 transactions that the DTM uses and that are not commands are
							// written.
							if (transaction is DeviceDescription.VvoG3Transaction && transaction.UsedByDtm && !transaction.IsCommand)
							{
								bool download = false;

								string changeCounterName = (String)parameter.GetPropertyValue("ParameterClass", "");

								changeCounterName = (String)parameter.GetPropertyValue("ChangeCounterGroup", "");

								//  Rule DownloadOnlyChangedParameter = NO
								// 		Download all download-able Parameter, if the ChangeCounter Group they are attached to has changed between Upload and Download
								//		--> This is likely to be the majority of parameters of the device as all major parts have Change Counters
								//  Rule DownloadOnlyChangedParameter = YES
								// 		Download all download-able Parameter, that have been changed

								if (changeCounterName != "" && !downloadOnlyChangedParameter)
								{
									// The group's counter is found with IndexOf on a new
									// ChangeCounter built from the name; when its IsEqual returns
									// false, the parameter is selected even if unchanged.
									int index = changeCounters.IndexOf(new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ChangeCounter(changeCounterName));
									if (index >= 0)
									{
										if (!((ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ChangeCounter)changeCounters[index]).IsEqual())
										{
											download = true;
										}
									}
								}

								// Modified equal to 1 or status validModified selects the
								// parameter in either mode.
								if ((var.Modified == 1) || (var.Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified))
								{
									download = true;
								}

								// From here on only vetoes follow: DownloadException "1", Dynamic
								// "1", a failed firmware version check, default data, and
								// transaction index 999.
								DeviceDescription.ElementPropertyConst downloadExceptionProperty = parameter.PropertyList.GetItemByName("DownloadException") as DeviceDescription.ElementPropertyConst;
								if (downloadExceptionProperty!=null)
									if (downloadExceptionProperty.ConstValue == "1")
										download = false;

								// no downloading of driven parameters
								DeviceDescription.ElementPropertyConst dynamic = parameter.PropertyList.GetItemByName("Dynamic") as DeviceDescription.ElementPropertyConst;
								if (dynamic!=null)
									if (dynamic.ConstValue == "1")
										download = false;

								// add [CheckVersion]
								if (!parameter.CheckVersion(context.OnlineInfo.FirmwareVersion))
									download = false;


								// Default data is written only for ParameterClass "K";
								// NoDownloadOfDefaultData excludes even those.
								if (((String)parameter.GetPropertyValue("ParameterClass", "") != "K") &&
									(var.Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData))
								{
									download = false;
								}

								if ((Boolean)parameter.GetPropertyValue("NoDownloadOfDefaultData", false))
								{
									System.Diagnostics.Debug.WriteLine("NoDownloadOfDefaultData=TRUE " + var.Status.ToString());
									if (var.Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData)
										download = false;
								}

								DeviceDescription.VvoG3Transaction transactionG3 = transaction as DeviceDescription.VvoG3Transaction;

								if (transactionG3.Index == 999) // nicht kommunizierte Parameter
								{
									download = false;
								}

								if (download)
								{
									System.Diagnostics.Debug.Assert(transactionG3 != null, "Wrong Transaction for:" + parameter.Name);

									// One item per transaction: when an item for it exists and the
									// transaction is not CommunicateSeparately, no new item is
									// made; CommunicateSeparately gives every parameter its own
									// item.
									upDownloadItemP3 iP = upDownloadItemP3.FindUiItem(transactionG3, list);

									if ((iP == null) || transactionG3.CommunicateSeparately)
									{

										iP = new upDownloadItemP3(
											ix,
											transactionG3,
											null,
											context.OnlineInfo.Vvo3ParameterVersion,
											parameter.Name,
											transactionG3.CommunicateSeparately);

										// DownloadOrder defaults to 0 when the property is absent.
										iP.Order = (int)parameter.GetPropertyValue("DownloadOrder", 0);
										list.Add(iP);
										ix++;

										// Only the parameter that creates the item passes its
										// DownloadException on; items with "2" are left out of
										// error logging after the write.
										if (downloadExceptionProperty!=null)
										{
											iP.DownloadException = downloadExceptionProperty.ConstValue;
										}
									}

									// Action names are kept once each, in first-seen order.
									String action = (String)parameter.GetPropertyValue("PostWriteAction", "");
									if (action != "")
									{
										if (!postWriteActions.Contains(action))
										{
											postWriteActions.Add(action);
										}
									}
								}
							}
						}
					}
				}
			}
			// Sorted with upDownloadItemP3's own comparison; standardParameter assigns CommIndex
			// after this sort.
			list.Sort();
			return list;
		}

		/// <summary>
		/// After a successful reload this is the reload job's variable table; otherwise it is the
		/// table passed to the constructor.
		/// </summary>
		public override ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables GetVariables()
		{
			return devData;
		}

		/// <summary>
		/// Always reports true, whatever the job's outcome.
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
