/*
 * Writes the fork program's parameters to the device and then reads them back, as a state machine
 * stepped by repeated doJob calls. It first reads the change counters and takes their current
 * values as the baseline. While it builds the download packet, it raises a counter's expected
 * value once for each packet item whose value differs from the online data. After a successful
 * write it stores those predicted counter values in devData and runs the queued post-write
 * actions. Finally it starts a synchronized or page-limited upload through CommJobFactoryP3. The
 * reload job's variables then become this job's result.
 */
#region Using Directives

using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Für den Download aller Parameter vom Schwinggabelprogramm
    /// </summary>
    public class CommJobDownloadSwingP4 : CommJobDownloadP3
    {
        /// <summary>
        /// The job's own steps, held in the private state field below; doJob advances through them
        /// one state per call.
        /// </summary>
        private enum States
        {
            notStarted = 0,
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
            doneError
        }
        
    	private States state = States.notStarted;

        protected CommJobSlaveActivation slaveActivation;

        protected SpecialCommFunctionSensLintableP3 sensLintab;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="initData">Communication Data</param>
        public CommJobDownloadSwingP4
            (JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary, InstanceVariables onlineData, bool downloadOnlyChangedParameter)
            : base(initData, commServer, devData, parList, transactionsList, context, dictionary, onlineData, downloadOnlyChangedParameter) {
          // Along with the base constructor, the job is set to a GUI download with empty item and
          // post-write action lists and no linearization tables.
          jobType = CommJob.JobTypes.downloadGui;
          state = States.notStarted;
          deviceName = "";
          changeCounter = new int[5];
          items = new System.Collections.ArrayList();

          this.devData = devData;
          this.parList = parList;
          this.transactionsList = transactionsList;
          this.context = context;

          this.onlineData = onlineData;
          this.downloadOnlyChangedParameter = downloadOnlyChangedParameter;
          postWriteActions = new System.Collections.ArrayList();
          lintab = null;
          this.sensLintab = null;

          // The request data carries the synchronized flag and the page parameter list, and these
          // later choose which kind of reload runs after the download.
          DownloadRequestInfo downloadRequestInfo = DownloadRequestInfo.DeSerialize(initData.SpecificData);
          pageParameterList = downloadRequestInfo.PageParameterList;
          synchronizedMode = downloadRequestInfo.SynchronizedMode;
        }

        protected override void doJob()
        {
            // A pending release request ends the job before any state runs, even in the middle of
            // a running packet or reload.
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
                        // Only the download and reload phases get progress steps, keyed by the
                        // wait states that call GetProgressInfo.
                        progressData.StartPerc = 10;
                        progressData.AddStep((int)States.waitingStandardParameter, 30, dictionary.Text("staff_sId_69"));
                        progressData.AddStep((int)States.waitingReload, 10, dictionary.Text("103"));
                        // Opened in upload mode: this only reads the counters, and the download
                        // has not started yet.
                        changeCounterLoader = 
                            new SpecialCommFunctionChangeCounterP3(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
                        state = States.waitingBaseData;
                        break;
                    case States.waitingBaseData:
                        changeCounterLoader.DoJob();
                        if (changeCounterLoader.CommFunctionState == CommJob.JobStates.done)
                        {
                            P3Functions func = (P3Functions) DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                            if (changeCounterLoader.Success)
                            {
                                changeCounters = changeCounterLoader.ChangeCounterList;
                                // Each counter starts its prediction from the value just read; for
                                // example, a counter read as 7 gets ExpectedAfterDownload 7.
                                for (int counterIndex =0; counterIndex < changeCounters.Count; counterIndex++)
                                {
                                    ChangeCounter cc = (ChangeCounter)changeCounters[counterIndex];
                                    cc.ExpectedAfterDownload = cc.CounterInstance;
                                }
                                state = States.standardParameter;
                            }
                            else
                            {
                                lastError = "E" + changeCounterLoader.CommStatus + "\n" + changeCounterLoader.ErrorMessage;
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.standardParameter:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // getDownloadItemList supplies the items here; each item is one
                        // transaction, and it can carry several parameters in
                        // ParameterContentInfo.
                        items = getDownloadItemList();
                        for (int i = 0; i < items.Count; i++)
                        {
                            upDownloadItemP3 item = items[i] as upDownloadItemP3;
                            VvoG3Transaction trans = item.LinkedTransaction;
                            item.CommIndex = i;
                            // A SubIndex of 0 means the whole transaction is addressed; any other
                            // value also sends that sub-index.
                            if (item.SubIndex ==0 )
                                comm.AddParameterG3(item.CommIndex, trans.Index);
                            else
                                comm.AddParameterG3(item.CommIndex, trans.Index, item.SubIndex);
                            
                            item.SetDownloadData(comm, devData);

                            /// increment the ChangeCounters for the parameter
                            foreach (upDownloadItemP3.ContentInfo info in item.ParameterContentInfo)
                            {
                                // A parameter without a ChangeCounterGroup property gets the empty
                                // default and leaves every counter untouched.
                                Parameter par = parList.Items.GetItemByName(info.ParameterName);
                                string ccGroup = (string) par.GetPropertyValue("ChangeCounterGroup", ""); 
                                if (ccGroup != "")
                                {
                                    ChangeCounter cc = changeCounters.GetItem(ccGroup);
                                    if (cc != null)
                                    {
                                        // Wert ist geändert ? nur wenn ja ChangeCounter erhöhen
                                        InstanceVariable var = onlineData.GetVariable(info.ParameterName);
                                        // Only a value that differs from the online data counts,
                                        // and the break ends the loop over this item's parameters.
                                        // So each item raises at most one counter, and by one: an
                                        // item with two changed parameters in a group read as 7
                                        // leaves that group's counter expecting 8, not 9.
                                        if (var != null)
                                        {
                                            if (info.Value != var.ValueStr)
                                            {        
                                                // der eigene Schreibzugriff hat auch den ChangeCounter erhöht
                                                cc.ExpectedAfterDownload++;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                        System.Diagnostics.Debug.WriteLine("Unknown ChangeCounter " + ccGroup);
                                }
                            }
                        }

                        state = States.waitingStandardParameter;
                        break;
                    case States.waitingStandardParameter:
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if ((commStatus == (int)NetCommWrapper.VVOCommState.OK) || (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode))
                            {
                                if (commStatus ==(int)NetCommWrapper.VVOCommState.VVOErrorCode)
                                {
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        upDownloadItemP3 item = items[i] as upDownloadItemP3;
                                        int paraStatus = comm.GetParameterStatus(item.CommIndex);
                                        // Parameters rejected by the device are logged through
                                        // errorLogger, except those whose item has
                                        // DownloadException "2"; the job itself still succeeds.
                                        if (paraStatus != 0 && item.DownloadException != "2")
                                        {
                                            string errMsg = item.GetErrorInfo(comm, parList, context, devData, dictionary, transactionsList);
                                            if (errMsg != "") { errorLogger.Add(errMsg); }
                                        }
                                    }
                                }
                                else
                                {
                                    // Items are marked allDataLoaded only when the whole packet
                                    // returned OK; after a VVOErrorCode status the statuses stay
                                    // unchanged.
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        upDownloadItemP3 item = items[i] as upDownloadItemP3;
                                        // alle Werte dieser Transaktion auf geändert setzen

                                        for (int j = 0; j < item.ParameterContentInfo.Length; j++)
                                        {
                                            InstanceVariable vari = devData.GetVariable(item.ParameterContentInfo[j].ParameterName);
                                            if (vari != null)
                                                vari.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                        }
                                    }
                                }
                                // Success is already true here; if the reload fails later,
                                // waitingReload resets it.
                                state = States.reload;
                                Success = true;
                            }
                            else
                            {
                                lastError = "E" + comm.GetCommStatus() + "\n" + comm.GetErrorText();
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.reload:
                        /// set ChangeCounters
                        for (int counterIndex =0; counterIndex < changeCounters.Count; counterIndex++)
                        {
                            // Only counters that allow a prediction are written. The predicted
                            // value goes into the devData variable named after the counter, marked
                            // validModified, and that variable must exist in devData.
                            ChangeCounter cc = (ChangeCounter)changeCounters[counterIndex];
                            if (cc.PredictionForDownloadApplicable)
                            {
                                devData.GetVariable(cc.Name).ValueLong = cc.ExpectedAfterDownload;
                                devData.GetVariable(cc.Name).Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                            }
                        }

                        // execute postWriteActions
                        DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        // Post-write actions are function names from postWriteActions, invoked in
                        // list order on devData with the namespace functions of the context.
                        for (int i = 0; i < postWriteActions.Count; i++)
                        {
                            functions.InvokeFunction((string)postWriteActions[i], new DtmMethodArgument(devData, context, dictionary, 0), null);
                        }

                        JobRequestData reloadInitData = new JobRequestData();
                        // In synchronized mode the full GUI upload runs; otherwise a
                        // non-synchronized upload gets the page parameter list, which limits the
                        // read-back to those parameters.
                        if (synchronizedMode)
                        {
                            reloadInitData.JobType = CommJob.JobTypes.uploadGui;
                        }
                        else
                        {
                            reloadInitData.JobType = CommJob.JobTypes.uploadGuiNonSync;
                            reloadInitData.SpecificData = pageParameterList;
                        }
                        this.reloadJob = CommJobFactoryP3.Upload(reloadInitData, commServer, devData, parList, transactionsList, context, dictionary, synchronizedMode);
                        state = States.waitingReload;
                        break;
                    // On success, parameters are marked by SetStateForUnknownParameter using the
                    // newly read counters; a failed counter read still ends in doneOk.
                    case States.waitingReloadChangeCounter:
                        changeCounterLoader.DoJob();
                        if (changeCounterLoader.CommFunctionState == CommJob.JobStates.done)
                        {
                            P3Functions func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                            //Enhanced Modus
                            //wenn erfolgreich -> unbekannte Parameter als unbekannt markieren. (Erst im Standardmodus)
                            //problem es könnte in zwischenzeit ein weiterer Download gemacht worden sein. aber das macht nichts.
                            if (changeCounterLoader.Success)
                            {
                                CommJobUploadP3.SetStateForUnknownParameter(devData, parList, changeCounterLoader.ChangeCounterList);
                            }
                            
                            state = States.doneOk;
                        }
                        break;
                    case States.waitingReload:
                        // The reload's percentage becomes a fraction of its 10 percent step; for
                        // example, a reload at 40 percent reports 0.4 of that step.
                        progress = progressData.GetProgressInfo((int)state, reloadJob.Progress.Percent / 100.0, jobType);
                        reloadJob.DoJob();
                        if (reloadJob.JobState == CommJob.JobStates.done)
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
                                // After a successful reload, the reload job's variables replace
                                // devData, and they are the data this job returns.
                                devData = reloadJob.GetVariables();

                            }
                        }
                        break;


                    case States.doneOk:
                        // Both final states report 100 percent and set jobDone; Success tells the
                        // two apart.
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

    }
}
