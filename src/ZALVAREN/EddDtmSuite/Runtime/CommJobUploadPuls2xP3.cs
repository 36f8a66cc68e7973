/*
 * Uploads a device's full parameter set through a state machine that advances one step on each
 * doJob call and returns. The change counters load first and decide the rest of the run. Then the
 * physical and temperature units are checked, and the standard parameters are read in one packet.
 * After that, optional sub-jobs run in a fixed order: linearization table, linearization
 * documentation, false signal, false-echo blob, comparison curve and min/max values. Each sub-job
 * is gated by the change counters, by flags taken from SpecificData or by storage availability.
 * The doneOK state writes the device counters back into devData. The comm packet, items and
 * changeCounters fields carry data between a request state and its waiting state.
 */
using System;
using System.Collections;

/****************************************************************************
This CommServer job processes the 'FullUploadRequest'. This is the
downloadprocess of all required device information, after the connection to the
sensor is established. When a value is downloaded, it is stored in the
appropriate variable (point of truth).
*/


namespace ZALVAREN.EddDtmSuite.Runtime
{
/// <summary>
/// The job OnDeviceFullUploadRequest()
/// </summary>
public class CommJobUploadPuls2xP3 : CommJobUploadP3
{
    /// <summary>
    /// Each request state builds a packet or sub-job and moves to its waiting state. The waiting
    /// state polls that work on later calls. Some waiting states are also keys for progressData
    /// steps, so their order matters.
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
		linAssistDocu,
		waitingLinAssistDocu,
		
		falseSignal,
        waitingFalseSignal,
		falseSignalCurveBlob,
		waitingFalseSignalCurveBlob,

		comparisonCurve,
        waitComparisonCurve,

		minMaxValues,
		waitMinMaxValues,

		loadEventList,
        waitingLoadEventList,
        doneOK,
        doneError
    };
    /// <summary>
    /// The current step; notStarted comes from the constructor.
    /// </summary>
    private States state;
	/// <summary>
	/// Held in a field because it is created in linAssistDocu and driven later in
	/// waitingLinAssistDocu.
	/// </summary>
	CommJobLinearizationDocu linAssistDocu;
	
	/*******************************************************************/
    public CommJobUploadPuls2xP3(JobRequestData initData,
                            NetCommWrapper         commServer,
                            Runtime.Variables.InstanceVariables    devData,
                            Runtime.DeviceDescription.Parameters   parList,
                            Runtime.DeviceDescription.Transactions transactionsList,
                            DtmContext             context,
                            Runtime.Text.TextProvider dictionary)
            : base(initData, commServer, devData, parList, transactionsList, context, dictionary)
    {
         jobType = CommJob.JobTypes.uploadGui;
         state = States.notStarted;
         // These fields start empty. changeCounters is replaced by the loader's list, items by
         // getUploadItemList, and postReadActions is reset again in notStarted and read in doneOK.
         deviceName        = "";
         changeCounters    = new Runtime.DtmLibrary.ChangeCounterArrayList();
         items             = new ArrayList();
         postReadActions   = new ArrayList();
         this.devData      = devData;
         this.parList      = parList;
         this.transactionsList = transactionsList;
         this.context      = context;
         ac = null;
         addElectronics    = null;
         // The false-signal blob is only forced when SpecificData names it; otherwise its change
         // counter decides. With null SpecificData the comparison curve and min/max upload stay off.
         if (initData.SpecificData!=null)
         {
             // IndexOf does a substring match, so one SpecificData string can enable several
             // options. For example, "LoadComparisonCurve;LoadMinMaxValues" sets both
             // loadComparisonCurve and loadMinMaxValues.
             if (initData.SpecificData.IndexOf("LoadComparisonCurve") >= 0) 
                 loadComparisonCurve = true;
             // Named, the blob upload runs whenever storage is available, regardless of the
             // change counter. This replaces the base constructor's setting for any SpecificData.
             loadFalseSignalCurveBlob = initData.SpecificData.IndexOf("FalseEchoCurveBlob") >= 0;
             if (initData.SpecificData.IndexOf("LoadMinMaxValues") >= 0)
             {
                 loadMinMaxValues = true;
             }
		 }
	}

    /*******************************************************************/
    protected override void doJob()
    {

        // Checked before the switch, so a release stops the job between any two steps, including
        // in the middle of a sub-job. It sets jobDone directly and does not pass through
        // doneError, so progress is not set to 100 here.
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
            /*******************************************************************/
            case States.notStarted:
                // Success starts true, and only a failing step turns it false. postReadActions is
                // cleared so actions from an earlier run are not invoked again in doneOK.
                Success = true;
                postReadActions = new ArrayList();
                // Progress starts at 10. The registered step weights add up to 5+1+60+10+10+10 =
                // 96.
                progressData.StartPerc = 10;

                progressData.AddStep((int)States.waitingBaseData,         5.0,   dictionary.Text("103")+".");
                progressData.AddStep((int)States.waitingReferencedParameters, 1.0,   dictionary.Text("103")+"..");
                progressData.AddStep((int)States.waitingStandardParameter,    60.0,  dictionary.Text("103")+"...");
                progressData.AddStep((int)States.waitingLinTable,         10.0,  dictionary.Text("103")+" "+dictionary.Text("4204"));
				progressData.AddStep((int)States.waitingLinAssistDocu,	  10.0,  dictionary.Text("103")+" "+dictionary.Text("DammR_sId_190829_132626"));
                progressData.AddStep((int)States.waitingFalseSignal,     10.0,  dictionary.Text("103")+" "+dictionary.Text("178"));
                // The old serial number is captured after the changed-serial preparation and
                // before any upload state runs. doneOK then passes it to PostReadCheckSerialNumber
                // for the comparison.
                Runtime.DtmLibrary.DtmMethodsBase.PrepareForChangedSerialnumber(devData, context.OnlineInfo.SerialNumber, context);
                serialNumberOld = devData.GetVariable("Serialnumber").ValueStr;

                 CopyDataFromIdentInfo(devData, context);

                 // The loader is only created here. waitingBaseData drives it one DoJob call per
                 // pass until its CommFunctionState becomes done.
                 changeCounterLoader = new Runtime.DtmLibrary.SpecialCommFunctionChangeCounterP3(commServer, context, Runtime.DtmLibrary.SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
                 state = States.waitingBaseData;
                 return;

            /*******************************************************************/
            case States.waitingBaseData:
                progress = progressData.GetProgressInfo((int)state, changeCounterLoader.Progress, jobType);
                    changeCounterLoader.DoJob();
                    if (changeCounterLoader.CommFunctionState == JobStates.done)
                    {
                        if (changeCounterLoader.Success)
                        {
                            changeCounters = changeCounterLoader.ChangeCounterList;
                            // In nonSyncMode, parameter states are set from the loaded counters
                            // and the modification date is stored. Otherwise the counters are
                            // compared with checkChangeCounterAfterDownload and the global change
                            // counter is written to devData.
                            if (nonSyncMode)
                            {
                                SetStateForUnknownParameter(devData, parList, changeCounters);
                                changeCounterLoader.SetModificationDate(devData);
                            }
                            else
                            {
                                checkChangeCounterAfterDownload();
                                changeCounterLoader.SetGlobalChangeCounter(devData);
                            }
                            state = States.referencedParameters;
                        }
                        else
                        {
                            // The error text is "E", then the comm status, a newline and the
                            // loader message. For example, status 3 gives "E3" followed by the
                            // message.
                            lastError = "E"+changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
                            state = States.doneError;
                        }
                    }
                    return;

            /*******************************************************************/
            case States.referencedParameters:
                // In nonSyncMode the units are read only while the physical unit is not fully
                // loaded. Otherwise they are read when the customer-parameter counter differs or
                // when either unit variable is not fully loaded.
                if (nonSyncMode)
                {
                    if (devData.GetVariable("DeviceUnits_PhysicalValueUnit").Status != Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // Requests one structure at comm index 1. waitingReferencedParameters
                        // reads it back from the same index.
                        comm.AddParameterG3(1, Runtime.DtmLibrary.P3Functions.Vvo3IndexNo(Runtime.DtmLibrary.P3Functions.Vvo3Struct.Commmand_72_150_2182, context.DeviceTypeId));
                        state = States.waitingReferencedParameters;
                    }
                    else
                        state = States.standardParameter;
                }
                else
                {
    
                    Runtime.DtmLibrary.ChangeCounter counter = changeCounters.GetItem("ChangeCounterCustomerParameter");
                    if (    (counter.IsEqual())
                         && (devData.GetVariable("DeviceUnits_PhysicalValueUnit"  ).Status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                         && (devData.GetVariable("DeviceUnits_TemperatureUnit").Status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                       )
                         state = States.standardParameter;
                    else
                    {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameterG3(1, Runtime.DtmLibrary.P3Functions.Vvo3IndexNo(Runtime.DtmLibrary.P3Functions.Vvo3Struct.Commmand_72_150_2182, context.DeviceTypeId));
                        state = States.waitingReferencedParameters;
                    }
                    return;
                }

                return;
            /*******************************************************************/
            case States.waitingReferencedParameters:
                progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        CommPacket.VvoStructElement[] list = new CommPacket.VvoStructElement[2];
                        list[0] = new CommPacket.VvoStructElement("unitPhys", "UWORD");
                        list[1] = new CommPacket.VvoStructElement("unitTemp", "UWORD");
                        // The structure is decoded in order, as two UWORDs: the physical unit
                        // first, then the temperature unit.
                        comm.GetDataStructG3(1, ref list, false);
                        bool test = false;
                        test = !(devData.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt == list[0].GetDataUInt16);
                        test |= !(devData.GetVariable("DeviceUnits_TemperatureUnit").ValueInt == list[1].GetDataUInt16);
                        // If either unit read from the device differs from the stored value, every
                        // change counter's instance value is set to -1 before the standard
                        // parameters are read. The same changeCounters list is handed to every
                        // later UploadRequired check.
                        if (test)
                        {
                            for (int i=0;i<changeCounters.Count;i++)
                            {
                                Runtime.DtmLibrary.ChangeCounter counter = (Runtime.DtmLibrary.ChangeCounter)changeCounters[i];
                                counter.CounterInstance = -1L;
                            }
                        }
                        state = States.standardParameter;
                    }
                    else
                    {
                        lastError = "E"+comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                        state = States.doneError;
                    }
                }

                return;
            /*******************************************************************/
            case States.standardParameter:
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                // items is kept in a field because waitingStandardParameter decodes each item from
                // this packet by its CommIndex. A SubIndex of 0 requests the parameter without a
                // subindex.
                items = getUploadItemList();
                for (int i = 0; i < items.Count; i++)
                {
                    upDownloadItemP3 item = items[i] as upDownloadItemP3;
                    Runtime.DeviceDescription.VvoG3Transaction ta = item.LinkedTransaction;
                    if (item.SubIndex == 0)
                        comm.AddParameterG3(item.CommIndex, ta.Index);
                    else
                        comm.AddParameterG3(item.CommIndex, ta.Index, item.SubIndex);
                }
                state = States.waitingStandardParameter;
                return;

            /*******************************************************************/
            case States.waitingStandardParameter:
                progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    // Comm status 0 and 1 are both accepted. Every item then writes its value from
                    // the packet into devData.
                    if ((commStatus == 0) || (commStatus == 1))
                    {
                        for (int i = 0; i < items.Count; i++)
                        {
                            upDownloadItemP3 item = items[i] as upDownloadItemP3;
                            item.SetVariables(comm, devData, context, dictionary, parList, false);
                        }

                        state = States.linTable;
                    }
                    else
                    {
                        // lastError is set before the retry check, so the message survives if the
                        // retries run out and the job ends in doneError.
                        lastError = "E"+comm.GetCommStatus().ToString()+
                                "\n"+comm.GetErrorText();
                        // A retry goes back to standardParameter, which rebuilds the packet and
                        // the item list from scratch.
                        if (retryManager.RetryCheck(comm))
                            state = States.standardParameter;
                        else
                            state = States.doneError;
                    }
                }
                return;

            /*******************************************************************/
            case States.linTable:
                 ac = new Runtime.DtmLibrary.SpecialCommFunctionLintableP3(commServer,
                     context, Runtime.DtmLibrary.SpecialCommFunctions.CommFunctionOperations.upload, 128,
                     (Runtime.Variables.InstanceVariableArray)  devData.Variables["LinTabX"],
                     (Runtime.Variables.InstanceVariableArray)  devData.Variables["LinTabY"], dictionary);
                 // When no upload is required, ac is still set, but the arrays in devData are left
                 // unchanged.
                 if (ac.UploadRequired(changeCounters, pageParameterList))
                 {
                    state = States.waitingLinTable;
                 }
                 else
                 {
                     state = States.linAssistDocu;
                }
                return;

            /*******************************************************************/
            case States.waitingLinTable:
                progress = progressData.GetProgressInfo((int)state, ac.Progress, jobType);
                ac.DoJob();
                if (ac.CommFunctionState == JobStates.done)
                {
                    if (ac.Success)
                    {
                        // The LinTabX and LinTabY arrays in devData are replaced by the tables the
                        // sub-function read.
                        devData.Variables["LinTabX"] = ac.GetTableX();
                        devData.Variables["LinTabY"] = ac.GetTableY();
	                    state = States.linAssistDocu;
                    }
                    else
                    {
                        lastError = ac.ErrorMessage;
                        state = States.doneError;
                    }
                }
                return;
				
				
		    /*******************************************************************/
            case States.linAssistDocu:
                // A linearization documentation sub-job is created with SpecificData "upload" and
                // the shared device data. It runs only when its change-counter check asks for it.
                JobRequestData newjobdata = new JobRequestData();
                newjobdata.JobType = CommJob.JobTypes.linearizationDocu;
                newjobdata.SpecificData = "upload";
                linAssistDocu = new CommJobLinearizationDocu(newjobdata, commServer, devData, parList, transactionsList, context, dictionary);
                if (linAssistDocu.UploadRequired(changeCounters))
                {
                    state = States.waitingLinAssistDocu;
                }
                else
                {
                    state = States.falseSignal;
                }
                return;

            /*******************************************************************/
            case States.waitingLinAssistDocu:
                linAssistDocu.DoJob();
                if (linAssistDocu.JobState == CommJob.JobStates.done)
                {
                    // A failure is only written to debug output. The upload continues with the
                    // false signal, and Success is not changed.
                    if( linAssistDocu.Success == false )
                    {
                        System.Diagnostics.Debug.WriteLine("LinAssistDocu Failure");
                    }
                    state = States.falseSignal;
                }
                return;
			    /*******************************************************************/
             case States.falseSignal:
			 	requestfSCurve = new Runtime.DtmLibrary.RequestEchoCurvesP3();
			    requestfSCurve.FalseSignalUpload = true;
				newjobdata = new JobRequestData();
				newjobdata.JobType =  CommJob.JobTypes.falseSignal;
				newjobdata.SpecificData = requestfSCurve.SerializeXml();		  
                // Skipped entirely when devData has no FalseSignal variable, which avoids the
                // Status access below.
                if (devData.GetVariable("FalseSignal")!= null)
                {
                    loadFalseSignalP3 = new CommJobEchoP3(newjobdata, commServer, devData, context, parList, transactionsList, dictionary);
                    // Runs when the counter changed or the value was changed offline, but only if no
                    // page filter is set or it contains FalseSignal.
                    if ((loadFalseSignalP3.UploadRequired(changeCounters) || (devData.GetVariable("FalseSignal").Status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified)) && ((pageParameterList == null)||(pageParameterList.Contains("FalseSignal"))))
                    {
                       
                        state = States.waitingFalseSignal;
                    }
                    else
                        state = States.falseSignalCurveBlob;
				}
                else
                    state = States.falseSignalCurveBlob;
                    return;
				
            /*******************************************************************/
            case States.waitingFalseSignal:
                // Sub-jobs give no progress of their own, so a fixed fraction of 0.5 is reported
                // for this state.
                progress = progressData.GetProgressInfo((int)state, 0.5,jobType);
                 loadFalseSignalP3.DoJob();
                // The sub-job's Success is not checked. Any finished false-signal upload moves on
                // to the blob step.
                if (loadFalseSignalP3.JobState == JobStates.done) 
				    state = States.falseSignalCurveBlob;
                return;
				
			/*******************************************************************/
            case States.falseSignalCurveBlob:
				// Whether a false-echo curve storage exists is decided per device by the functions
				// for this context's namespace.
				Runtime.DtmLibrary.P3Functions functions = (Runtime.DtmLibrary.P3Functions)Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
				Runtime.DtmLibrary.DtmMethodArgument dav = new Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary);
			 				    			
		        if (functions.FalseEchoCurveStorageAvailable(dav))
				{
					Runtime.DtmLibrary.RequestEchoCurvesP3 requestBlob = new Runtime.DtmLibrary.RequestEchoCurvesP3();
					requestBlob.FalseSignalUpload = true;
					JobRequestData blobjobdata = new JobRequestData();
					blobjobdata.JobType =  CommJob.JobTypes.falseSignalCurveBlob;
					blobjobdata.SpecificData = requestBlob.SerializeXml();
					loadFalseEchoBlob = new CommJobFalseEchoBlobP3(blobjobdata, commServer, devData, parList, transactionsList, context, dictionary);

					// The counter check decides unless the request named FalseEchoCurveBlob, which
					// sets loadFalseSignalCurveBlob.
					if ((loadFalseEchoBlob.UploadRequired(changeCounters))||(loadFalseSignalCurveBlob))
						 state = States.waitingFalseSignalCurveBlob;
					else
                        state =  States.comparisonCurve;
		   		}
				else
				    state =  States.comparisonCurve;
                return;
				
            /*******************************************************************/
            case States.waitingFalseSignalCurveBlob:
                progress = progressData.GetProgressInfo((int)state, 0.5,jobType);
                loadFalseEchoBlob.DoJob();
                if (loadFalseEchoBlob.JobState == JobStates.done)
                {
                     state = States.comparisonCurve;
                     // A blob error is only added to errorLogger and does not fail the upload. An
                     // empty string means no error.
                     string error = loadFalseEchoBlob.GetLastError();
                     if (error != "")
                         errorLogger.Add(error);
                }
                return;

            /*******************************************************************/
            case States.comparisonCurve:
                functions = (Runtime.DtmLibrary.P3Functions)Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                dav = new Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary);
			    // Both conditions must hold: the change counter must ask for the upload, and the
			    // request must have contained LoadComparisonCurve. UploadRequired is evaluated
			    // even when the flag is false.
			    if (functions.EchoCurveStorageAvailable(dav))
                {
                    JobRequestData ecurvejobdata = new JobRequestData();
                    ecurvejobdata.JobType = CommJob.JobTypes.echoCurveStorage;
                    ecurvejobdata.SpecificData = "<EchoCurveStorage selection=\"LoadComparisonCurve\"/>";
                    loadEchoCurveStorage = new CommJobEchoCurveStorage(ecurvejobdata, commServer, devData, parList, transactionsList, context, dictionary);
                    if (loadEchoCurveStorage.UploadRequired(changeCounters) && loadComparisonCurve)
                       state = States.waitComparisonCurve;
					else
						state = States.minMaxValues;
		   		}
				else
                    state = States.minMaxValues;
                return;

            /*******************************************************************/
            case States.waitComparisonCurve:
                progress = progressData.GetProgressInfo((int)state, 0.5,jobType);
                 loadEchoCurveStorage.DoJob();
                if (loadEchoCurveStorage.JobState == JobStates.done)
                {
                    Success = loadEchoCurveStorage.Success;
                    if (!Success)
                    {
                        state = States.doneOK;  //State machine exception for blob writing problems.
                    }
                    else
                        state = States.minMaxValues;
                }
                return;

			/*******************************************************************/
            case States.minMaxValues:
				 newjobdata = new JobRequestData();
				 newjobdata.JobType =  CommJob.JobTypes.uploadMinMaxP3;
		         newjobdata.SpecificData = "<uploadMinMaxP3/>";
		         // The min/max upload runs only when SpecificData contained LoadMinMaxValues. It
		         // is not gated by any change counter.
		         if (loadMinMaxValues)
                 {
				    uploadMinMax = new CommJobUploadMinMaxP3(newjobdata, commServer, devData, parList, transactionsList, context, dictionary);
				    state = States.waitMinMaxValues;
		        }
		        else
                    state = States.doneOK;
                return;

			/*******************************************************************/
            case States.waitMinMaxValues:
                progress = progressData.GetProgressInfo((int)state, 0.5,jobType);
                 uploadMinMax.DoJob();
                if (uploadMinMax.JobState == JobStates.done)
                {
                   // Whatever the sub-job's result, the next state is doneOK, which sets Success
                   // back to true.
                   Success = uploadMinMax.Success;
                    if (!Success)
                    {
                         state = States.doneOK;  //State machine exception for blob writing problems.
                    }
                    else
                        state = States.doneOK;
                }
                return;
    
	    	/*******************************************************************/
            case States.doneOK:
				Runtime.DtmLibrary.DtmMethodsBase functionsBase = Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
				dav = new Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary);
				// Post-read actions are invoked by name in list order, after all uploads and
				// before the serial number check.
				for (int i = 0; i < postReadActions.Count; i++)
				{
					functionsBase.InvokeFunction(((string)postReadActions[i]), dav, null);
				}
				functionsBase.PostReadCheckSerialNumber(serialNumberOld, dav);

				// For each counter, the device value is stored in the devData variable of the same
				// name and marked allDataLoaded. The next upload's counter comparison starts from
				// these values.
				for (int i = 0; i < changeCounters.Count; i++)
				{
					Runtime.DtmLibrary.ChangeCounter cc = (Runtime.DtmLibrary.ChangeCounter)changeCounters[i];
					devData.GetVariable(cc.Name).ValueLong  = cc.CounterDevice;
					devData.GetVariable(cc.Name).Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
				}
				// write info for MyZalvaren
				KeyStorage keyStorage = new KeyStorage(context.ToolsMyZalvarenClientPath);
				keyStorage.WriteProtectionState(functionsBase.GetKeyStorageProtectionStatesV2(dav));

                // Modification flags are cleared only after every value above has been written.
                devData.ResetModified();
                // Success is set to true on this path even when the comparison-curve or min/max
                // sub-job reported failure, because both of those routes end here.
                Success = true;

                progress = new ProgressInfo(jobType, "", 100, false);
                jobDone = true;
                return;
            /*******************************************************************/
            case States.doneError:
                Success = false;

                progress = new ProgressInfo(jobType, "", 100, false);
                jobDone = true;
                return;
        }

    }

}

}
