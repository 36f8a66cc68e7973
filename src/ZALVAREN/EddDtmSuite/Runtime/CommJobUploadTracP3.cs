/*
 * Uploads a device's parameters into devData as a step-by-step state machine: doJob runs one state
 * per call and is called again until jobDone is set. The flow reads the change counters first,
 * then one packet holding every standard parameter item. After that come the Density, Level and
 * Weigh linearisation tables, and min/max values only when the request asks for them. Finally it
 * writes the counters into devData and stores the protection state. The constructor reads the
 * request text to set the optional flags that later states check, and every failure path records
 * lastError and ends in doneError.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions;
using ZALVAREN.EddDtmSuite.Runtime.Text;



namespace ZALVAREN.EddDtmSuite.Runtime
	{
	/// <summary>
	/// Upload job whose progress lives in the private state field; the constructor starts it at
	/// notStarted and each doJob call moves it forward by at most one case.
	/// </summary>
	public class CommJobUploadTracP3 : CommJobUploadP3
		{
		/// <summary>
		/// Numeric values of these states double as progress step keys, because the ints passed to
		/// progressData.AddStep and GetProgressInfo are casts of these members.
		/// </summary>
		private enum States
			{
			notStarted,
			waitingBaseData,
			referencedParameters,
			waitingReferencedParameters,
			standardParameter,
			waitingStandardParameter,
			addElectronics,
			waitaddElectronics,
			linTableDensity,
			linTableLevel,
			waitingLinTable,
			linTableWeigh,
			waitingLinTableWeigh,
			linAssistDocu,
			waitingLinAssistDocu,
			minMaxValues,
			waitMinMaxValues,			
			loadEventList,
			waitingLoadEventList,
			doneOK,
			doneError
			}
		// --------------------------------------------------------------------

		private States state;
		/// <summary>
		/// Holds whichever linearisation table (Density or Level) is in flight; each of those two
		/// states replaces it with a new instance, and waitingLinTable reads its App to know which
		/// table just finished.
		/// </summary>
		private SpecialCommFunctionLintableTrac lintab;
		/// <summary>
		/// Weigh table handler, created in linTableWeigh and polled in waitingLinTableWeigh.
		/// </summary>
		private SpecialCommFunctionLintableTracWeigh lintabWeigh;

        /// <summary>
        /// Executes exactly one switch case per call, so a waiting state that has not finished
        /// leaves state unchanged and is polled again next time; a set releaseRequest pre-empts
        /// every state and ends the job as canceled on that same call.
        /// </summary>
        protected override void doJob()
            {
            // The cancel path sets jobDone directly instead of passing through the doneError case.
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
                    // Setup step: resets the post-read action list, registers three progress steps
                    // weighted 5, 1 and 50 keyed by their waiting states, and creates the change
                    // counter loader used in the next state.
                    case States.notStarted:
                        Success = true;
                        postReadActions = new ArrayList();
                        progressData.StartPerc = 10;
                        progressData.AddStep((int)States.waitingBaseData, 5, dictionary.Text("103") + ".");
                        progressData.AddStep((int)States.waitingReferencedParameters, 1, dictionary.Text("103") + "..");
                        progressData.AddStep((int)States.waitingStandardParameter, 50, dictionary.Text("103") + "...");

                        // Runs before serialNumberOld is read, so the captured value reflects
                        // whatever this preparation leaves in the Serialnumber variable; doneOK
                        // later compares against it.
                        DtmMethodsBase.PrepareForChangedSerialnumber(devData, context.OnlineInfo.SerialNumber, context);
                        serialNumberOld = devData.GetVariable("Serialnumber").ValueStr;

                        CommJobUploadP3.CopyDataFromIdentInfo(devData, context);

                        changeCounterLoader = new SpecialCommFunctionChangeCounterP3(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);

                        state = States.waitingBaseData;
                        break;

                    // Polls the change counter loader until it reports done; it keeps the counter
                    // list on success and builds lastError as "E", the status, a newline and the
                    // loader's message on failure.
                    case States.waitingBaseData:
                        progress = progressData.GetProgressInfo((int)state, changeCounterLoader.Progress, jobType);
                        changeCounterLoader.DoJob();
                        if (changeCounterLoader.CommFunctionState == JobStates.done)
                            {
                            if (changeCounterLoader.Success)
                                {
                                changeCounters = changeCounterLoader.ChangeCounterList;
                                // In non-sync mode only unknown parameters are marked and the
                                // modification date set; sync mode also checks counters after a
                                // download and sets the time difference to the device.
                                if (nonSyncMode)
                                    {
                                    SetStateForUnknownParameter(devData, parList, changeCounters);
                                    changeCounterLoader.SetModificationDate(devData);
                                    }
                                else
                                    {
                                    checkChangeCounterAfterDownload();
                                    changeCounterLoader.SetModificationDate(devData);
                                    changeCounterLoader.SetActualTimeDifference(devData);
                                    }
                                // From here the flow continues with the standard parameters.
                                state = States.standardParameter;
                                }
                            else
                                {
                                lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;

                                state = States.doneError;
                                }
                            }
                        break;

                    // Decides whether the unit parameters must be read again; it skips the read
                    // when both units are already fully loaded and, in sync mode,
                    // ChangeCounterCustomerParameter also reports equal.
                    case States.referencedParameters:
                        if (nonSyncMode)
                            {
                            // Non-sync mode checks only the physical value unit, while the sync
                            // branch also requires the temperature unit and an equal counter.
                            if (devData.GetVariable("DeviceUnits_PhysicalValueUnit").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                                {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                // Requests the pSensor structure under packet index 1, which the
                                // waiting state then decodes by that same index.
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.pSensor, context.DeviceTypeId));
                                state = States.waitingReferencedParameters;
                                }
                            else
                                state = States.standardParameter;
                            }
                        else
                            {
                            ChangeCounter change5 = changeCounters.GetItem("ChangeCounterCustomerParameter");
                            if (change5.IsEqual() && 
                                devData.GetVariable("DeviceUnits_PhysicalValueUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded &&
                                devData.GetVariable("DeviceUnits_TemperatureUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                                {
                                state = States.standardParameter;
                                }
                            else
                                {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.pSensor, context.DeviceTypeId));
                                state = States.waitingReferencedParameters;
                                }
                            }
                        break;

                    // Reads the pSensor struct as two UWORD fields in order, unitPhys then
                    // unitTemp, and compares them with the stored unit variables.
                    case States.waitingReferencedParameters:
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                            {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == VvoCommWrapper.CommStatus.Ok)
                                {
                                CommPacket.VvoStructElement[] structData = new CommPacket.VvoStructElement[2];
                                structData[0] = new CommPacket.VvoStructElement("unitPhys", "UWORD");
                                structData[1] = new CommPacket.VvoStructElement("unitTemp", "UWORD");

                                comm.GetDataStructG3(1, ref structData, false);
                                
                                bool CCDifferent = false;
                                // A mismatch in either unit flags CCDifferent; for example a
                                // stored physical unit of 5 against a device value of 7 is enough
                                // even if the temperature unit matches.
                                CCDifferent = devData.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt != structData[0].GetDataUInt16;
                                CCDifferent |= devData.GetVariable("DeviceUnits_TemperatureUnit").ValueInt != structData[1].GetDataUInt16;
                                if (CCDifferent)
                                    {
                                    //Change Counters nogültig machen für Wiederholung
                                    for (int i = 0; i < changeCounters.Count; i++) 
                                        {
                                        ChangeCounter change = (ChangeCounter)changeCounters[i];
                                        // Every counter in the list is affected, not only the
                                        // customer counter that gated this read.
                                        change.CounterInstance = -1;
                                        }
                                    }

                                state = States.standardParameter;
                                }
                            else
                                {
                                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                state = States.doneError;
                                }
                            }
                        break;

                    // Builds one upload packet from the freshly fetched item list, so a retry that
                    // returns here rebuilds both the list and the packet.
                    case States.standardParameter:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        
                        items = getUploadItemList();

                        for(int pos = 0 ; pos < items.Count ; ++pos)
                            {
                            upDownloadItemP3 item = items[pos] as upDownloadItemP3;
                            VvoG3Transaction trans = item.LinkedTransaction;
                            
                            // A SubIndex of 0 requests the whole transaction index; any other
                            // value requests only that sub-element.
                            if (item.SubIndex == 0)
                                comm.AddParameterG3(item.CommIndex, trans.Index);
                            else
                                comm.AddParameterG3(item.CommIndex, trans.Index, item.SubIndex);
                            }

                        state = States.waitingStandardParameter;
                        break;

                    case States.waitingStandardParameter:
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                            {
                            commStatus = comm.GetCommStatus();
                            // SinglePaket is accepted like Ok, so the items are decoded in both
                            // cases.
                            if (commStatus == VvoCommWrapper.CommStatus.Ok || commStatus == VvoCommWrapper.CommStatus.SinglePaket)
                                {
                                // Decodes results in the same order and from the same items list
                                // used to build the packet, so items must not change between the
                                // two states.
                                for (int pos = 0; pos < items.Count; ++pos)
                                    {
                                    upDownloadItemP3 item = items[pos] as upDownloadItemP3;
                                    item.SetVariables(comm, devData, context, dictionary, parList, item.CarriageReturnPossible);
                                    }

                                state = States.linTableDensity;
                                }
                            else
                                {
                                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                // The retry manager decides from the failed packet whether to
                                // resend from standardParameter or give up.
                                if (retryManager.RetryCheck(comm))
                                    state = States.standardParameter;
                                else
                                    state = States.doneError;
                                }
                            }
                        break;
                    // Table order is Density, then Level, then Weigh; a table whose
                    // UpDnloadRequired check against the change counters is false is skipped
                    // without any communication.
                    case States.linTableDensity:
                        lintab = new SpecialCommFunctionLintableTrac(commServer, context, transactionsList, SpecialCommFunctions.CommFunctionOperations.upload, "Density", devData);
                        if (lintab.UpDnloadRequired(changeCounters))
                            state = States.waitingLinTable;
                        else
                            state = States.linTableLevel;
                        break;

                    case States.linTableLevel:
                        lintab = new SpecialCommFunctionLintableTrac(commServer, context, transactionsList, SpecialCommFunctions.CommFunctionOperations.upload, "Level", devData);
                        if (lintab.UpDnloadRequired(changeCounters))
                            state = States.waitingLinTable;
                        else
                            state = States.linTableWeigh;
                        break;

                    // Shared wait state for Density and Level; after success a Density upload
                    // moves on to Level and a Level upload moves on to Weigh, so App must be
                    // exactly "Level" for the second table.
                    case States.waitingLinTable:
                        progress = progressData.GetProgressInfo((int)state, lintab.Progress, jobType);
                        lintab.DoJob();
                        if (lintab.CommFunctionState == JobStates.done)
                            {
                            if (lintab.Success)
                                {
                                // Trace: Density required, then uploaded with App "Density", goes
                                // to linTableLevel; Level then uploaded with App "Level" goes to
                                // linTableWeigh.
                                if (lintab.App == "Level")
                                    state = States.linTableWeigh;
                                else
                                    state = States.linTableLevel;
                                }
                            else
                                {
                                lastError = "E" + lintab.CommStatus.ToString() + "\n" + lintab.ErrorMessage;
                                state = States.doneError;
                                }
                            }
                        break;

                    // Unlike the other two tables, the Weigh handler is built without the
                    // transactions list.
                    case States.linTableWeigh:
                        lintabWeigh = new SpecialCommFunctionLintableTracWeigh(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, "Weigh", devData);
                        if (lintabWeigh.UpDnloadRequired(changeCounters))
                            state = States.waitingLinTableWeigh;
                        else
                            state = States.minMaxValues;
                        break;

                    case States.waitingLinTableWeigh:
                        progress = progressData.GetProgressInfo((int)state, lintabWeigh.Progress, jobType);
                        lintabWeigh.DoJob();
                        if (lintabWeigh.CommFunctionState == JobStates.done)
                            {
                            if (lintabWeigh.Success)
                                state = States.minMaxValues;
                            else
                                {
                                lastError = "E" + lintabWeigh.CommStatus.ToString() + "\n" + lintabWeigh.ErrorMessage;
                                state = States.doneError;
                                }
                            }
                        break;

                    // Min/max values are read through a separate upload job only when the
                    // constructor found LoadMinMaxValues in the request; otherwise the job goes
                    // straight to doneOK.
                    case States.minMaxValues:
                        if (loadMinMaxValues)
                            {
                            JobRequestData initData;
                            initData = new JobRequestData();
                            initData.JobType = JobTypes.uploadMinMaxP3;
                            initData.SpecificData = "<uploadMinMaxP3/>";
                            // The sub-job gets its own request with type uploadMinMaxP3 and shares
                            // this job's server, data, lists, context and dictionary.
                            uploadMinMax = new CommJobUploadMinMaxP3(initData, commServer, devData, parList, transactionsList, context, dictionary);

                            state = States.waitMinMaxValues;
                            }
                        else
                            state = States.doneOK;
                        break;

                    case States.waitMinMaxValues:
                        // Reports a fixed fraction of 0.5 for this step, since the sub-job's own
                        // progress is not passed in.
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                        // Drives the sub-job one call at a time, mirroring how this job is driven.
                        uploadMinMax.DoJob();
                        if (uploadMinMax.JobState == JobStates.done)
                            {
                            Success = uploadMinMax.Success;
                            if (!Success)
                                {
                                state = States.doneOK;
                                }
                            else
                                {
                                // On success devData is replaced by the variable set the sub-job
                                // returns, so the later doneOK steps work on that object; either
                                // outcome continues to doneOK.
                                devData = uploadMinMax.GetVariables();
                                state = States.doneOK;
                                }
                            }
                        break;

                    // Completion step: runs queued post-read actions by name, checks the serial
                    // number against the value captured at start, copies counters into devData,
                    // stores the protection state and clears modification flags.
                    case States.doneOK:
                        DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        DtmMethodArgument ma = new DtmMethodArgument(devData, context, dictionary);

                        for (int pos = 0; pos < postReadActions.Count; ++pos)
                            {
                            // Each entry in postReadActions is cast to string and used as a
                            // function name, so non-string entries would throw
                            // InvalidCastException.
                            functions.InvokeFunction((string)postReadActions[pos], ma, null);
                            }

                        functions.PostReadCheckSerialNumber(serialNumberOld, ma);
                        // The cast requires the functions object for this namespace to be a
                        // P3Functions, otherwise InvalidCastException is thrown.
                        string parNameEchoStorageComparisonEchoCurveTime_s = ((P3Functions)functions).GetParNameEchoStorageComparisonEchoCurveTime_s();

                        for (int i = 0; i < changeCounters.Count; ++i)
                            {
                            ChangeCounter change = (ChangeCounter)changeCounters[i];
                            // Each counter's device value is written to the variable that has the
                            // counter's own name, so every counter name must exist in devData.
                            devData.GetVariable(change.Name).ValueLong = change.CounterDevice;
                            devData.GetVariable(change.Name).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            } 

                        // Setzen der EimProtectionState
                        KeyStorage ks = new KeyStorage(context.ToolsMyZalvarenClientPath);
                        // The protection states come from the method set for the current namespace
                        // and are written to key storage at the client path in the context.
                        ks.WriteProtectionState(functions.GetKeyStorageProtectionStates(ma));

                        // Clears modification flags after all writes above, so the uploaded values
                        // start out unmodified.
                        devData.ResetModified();

                        Success = true;
                        // Both end states report 100 percent with an empty text; doneOK also
                        // forces Success to true.
                        progress = new ProgressInfo(jobType, "", 100, false);
                        jobDone = true;
                        break;

                    // Reached from any failure after lastError has been set; it only marks the job
                    // finished and failed.
                    case States.doneError:
                        Success = false;
                        progress = new ProgressInfo(jobType, "", 100, false);
                        jobDone = true;
                        break;
                    }
                }
            }


        /// <summary>
        /// Sets the job type to uploadGui, starts at notStarted and creates empty counter, item and
        /// action lists, so doJob can run before any data arrives.
        /// </summary>
        public CommJobUploadTracP3(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
			: base(initData, commServer, devData, parList, transactionsList, context, dictionary)
			{
			jobType = JobTypes.uploadGui;
			state = States.notStarted;

			deviceName = "";
			changeCounters = new ChangeCounterArrayList();
			items = new ArrayList();
			postReadActions = new ArrayList();

			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;
			this.context = context;

			lintab = null;
			addElectronics = null;

			// Flags come from case-sensitive substring checks on the request text; for example
			// "<upload LoadMinMaxValues/>" sets loadMinMaxValues but leaves loadComparisonCurve
			// unchanged.
			if (initData.SpecificData != null)
				{
				if (initData.SpecificData.IndexOf("LoadComparisonCurve") >= 0)
					{
					loadComparisonCurve = true;
					}

				// Set for any non-null request text, whatever it contains, and left unchanged when
				// SpecificData is null.
				loadFalseSignalCurveBlob = true;

				if (initData.SpecificData.IndexOf("LoadMinMaxValues") >= 0)
					{
					loadMinMaxValues = true;
					}
				}
			}
		}
	}
