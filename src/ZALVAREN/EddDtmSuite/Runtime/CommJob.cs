using System;
using System.Collections;

using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// CommJob is the basis for all command jobs
    /// </summary>
    public abstract class CommJob
    {
        /// <summary>
        /// Types of command jobs
        /// </summary>
        /// 
        #region enums
        public enum JobTypes
        {
            // only used for internal initialization
            undefined, ident, equalCheck, uploadFdt, downloadFdt, singleDeviceDataFdt, singleDeviceDataFdtP3, onlineCompareFdt, getDeviceStatus,
            scanFdt, uploadGui, uploadGuiNonSync, downloadGui,
            dynamicValues, deviceTrend, reset, dcMeasurement, deviceDetails, deviceCurves, falseSignal, eventList, errorList,
            simulation, bedienhandle, singleVvoParameterUpload, singleVvoParameterDownload, singleVvo3Parameter, fileUpload, firmwareUpdate, firmwareUpdateApl, vvoPassword,    //IT8303
            authentificationPM2,
            authentificationP3,
            authorizationPM2,
            authorizationP3,
            authorizationP3V2,
            networkCodeP3,
            pin, blePin,
            changeSlaveAddress,
            changeDeviceAddress,
            lockingP3,
            lockingP3V2,
            lockingP4,
            lockingProTrac,
            lockingMET,
            lockingDis82,
            lockingPM2,
            activateHart,
            activateSilP4,
            eventTestMet,
            dataCollect,
            silDocument,
            standardization,
            offsetCorrection,
            offsetCorrectionBarP3,
            offsetCorrectionBar1xP3,
            currentOutputCalibration,
            hardwareExchangeP2,
            hardwareExchangeP3,
            hardwareExchangeP3Sil,
            hardwareVerifyP3Sil,
            hardwareExchangeP4,
            echoCurveStorage,
            falseSignalCurveBlob,
            linearizationDocu,
            simCard,
            hwScan,
            vaporCalculate,
            modbusRegister,
            modbusRegisterP3,
            erCalculate,
            probeLenCalculate,
            gpsPosition,
             gpsPositionP3,
            proofTestSimuPoint,
            assistantDownload,
            silProofTest,
            linearizationAssiDownload,
            slaveActivation,
            sensorTrimBarP3,
            uploadMinMaxP3,
            stopServiceRecord,
            batteryExchangePM2,
            providerListPM2,
            dailyRestartPM2,
            automaticSetupPM2,
            liveAdjustP3,
            liveAdjustSwing,
            metrologyTestProTrac,
            metrologyTestP3,
            teachIn,
            teachInP42,
            joinProcessLora,
            sendMeasValueAura,
            SimulateMet8xx,
            resetFrequencyBandPM2,
            sdCardMetV2,
            proofAssist,
            proofAssistSwingP4,
            proofAssistTracP3,
            setupAssist,
            setupAssistData,
            proofAssistData,
             simulationP42,
             simulationP3,
             detailZalvarenStates,
             docuAssist, lanInternetP4,
             dataCollectP3,
             standardizationP3,
             getDeviceTimeP2,
             setDeviceTimeP2,
             getDeviceTime,
             setDeviceTime,
             setDeviceTimeApl,
             setStage,
             passwordPsk,
             hartBurstMode,
             // results the generic page handles (no job of its own for them)
             getTrend, goToHistory, requestTableData,
             assistantSetResult, assistantSetFinished, saveAssistantData, uploadAssistantData,
             // FDT channel jobs (DtmBo.checkJobStart starts them before the device type check)
             connectDevice, txDeviceVariables, rxTxDeviceVariables, rxDeviceVariables, rxAllBlockDeviceVariables,
             txAllBlockDeviceVariables, readOnlineButtonValue, tpDeviceChangeCommunicationMode, processDeviceAlarms,
             identifyNewDevice, executeOnlineMethod, readOnlineMethodProgress, readOnlineMethodResult,
             txChangingDeviceVariables, rxTxChangingDeviceVariables, rxChangingDeviceVariables,
             rxChangingAllBlockDeviceVariables, txChangingAllBlockDeviceVariables, debugDeviceCommunication,
             txDeviceSetSimulationModeCommand,
             // P3 jobs: a running trigger job gives way to a waiting publish/subscribe/persistant_data_write job
             trigger, publish, subscribe, persistant_data_write
        }
        /// <summary>
        /// Values of Priority: 0 normal, 1 high (not restarted), fast runs on the fast timer
        /// </summary>
        public enum JobPriorities
        {
            normal, high, fast
        }
        /// <summary>
        /// Different job modes oneShot - job is executed only ones
        /// cyclic - job is restarted after finishing
        /// </summary>
        public enum JobModes
        {
            /// <summary>
            /// Only cyclic jobs are put back to waiting by Suspend. oneShot jobs end at done.
            /// </summary>
            oneShot, cyclic
        }

        /// <summary>
        /// Different job states, waiting - job is prepared but not executed already
        /// inWork - job was executed from list
        /// done - job is finished
        /// </summary>
        public enum JobStates
        {
            waiting, inWork, done
        }

        #endregion enums

        #region fields
        private string fdtInvokeId;             // the Id of the requester FDT
        private string ownerId;                 // the OwnerId from the requester
        private bool fdtAbortRequest;           // indicates if current request must be aborted
        private ArrayList guiList;              // holds identifications of all registered GUIs
        protected bool releaseActionRequired;   // for mode BTIP release if communcation is needed   // doku2427
        private JobModes jobMode;               // job is oneShot or cyclic
        private JobStates jobState;             // job state
        protected JobTypes jobType;             // type of command job
        private int priority;                   // priority to interlock GUI locks
        /// <summary>
        /// Compared in ticks. The initial value of 0 puts no delay on the first run.
        /// </summary>
        private long nextStartTime;             // job is only processed after that time
        protected long executionStarted;        // job is processed, set as starttime for runtime supervising
        protected bool releaseRequest;          // job is flaged by release request, so it will be released after processing
        protected bool pauseRequest;            // job is flaged by pause request, so it will pause in if ends and is in cyclic mode (request is reset)
        protected ProgressInfo progress;        // progress information - accessed from FDT and GUI
        protected ProgressCounter progressData; // data object to manage the progress information
        protected TextProvider dictionary;      // language specific texts
        private bool hideProgress;              // no returning of progress values to FDT
        private bool sendFdtOnProgress;         // GUI commands will be processed inside GUI but FDT can be offered with the value changes
        protected bool devDataChanged;          // variables are changed since last call
        protected InstanceVariables synchronizeData;    // new: job data that must be copied to device data before uploading GUI
                                                        // e.g. LED settings, must not set if GUI preview is shown
        protected RetryManager retryManager;
        /// <summary>
        /// Subclasses set this inside doJob. DoJob reads it after every call to move the job to
        /// done, and Suspend clears it for cyclic jobs.
        /// </summary>
        protected bool jobDone;
        // flags for evaluation
        protected bool success;
        private bool canceled;

        protected string lastError;    // string with last error occured
        protected ArrayList errorLogger; // holds all occured errors since begin of job


        protected NetCommWrapper commServer;     // holds reference to commServer for service requests

        #endregion fields
        #region construction

        // abstract methods for initialization
        public abstract void Release();         // initiate release

        // methods to retrieve res-member
        public abstract void GetSpecificData(ref CommServiceResult res);


        public Action<bool> JobFinishedCallback{get; set;}

        /// <summary>
        /// Constructor, initialize all data members
        /// </summary>
        /// <param name="initData">Request data with invoking FDT, owner, GUI and progress settings</param>
        /// <param name="commServer">NetCommWrapper object to allow access to service functions</param>
        /// <param name="dictionary">Language specific texts</param>
        public CommJob(JobRequestData initData, NetCommWrapper commServer, TextProvider dictionary)
        {
            // A new job starts waiting and oneShot, with start times of 0, so no start delay
            // applies until NextStartTime is set.
            this.jobState = JobStates.waiting;
            this.fdtInvokeId = initData.FdtInvokeId;
            this.commServer = commServer;
            this.dictionary = dictionary;

            this.ownerId = initData.OwnerId;
            this.jobMode = JobModes.oneShot;
            this.guiList = new ArrayList();
            // Only an empty GuiId skips registration. Any other value, null included, becomes a
            // list entry and counts against NoLongerNeeded.
            if (initData.GuiId != "")
                this.guiList.Add(initData.GuiId);
            this.releaseActionRequired = false;
            this.releaseRequest = false;
            this.pauseRequest = false;
            this.jobDone = false;
            this.fdtAbortRequest = false;
            this.progress = new ProgressInfo();
            this.errorLogger = new ArrayList();
            this.progressData = new ProgressCounter();
            this.hideProgress = initData.HideProgress;
            this.sendFdtOnProgress = initData.SendFdtOnProgress;
            this.devDataChanged = false;
            this.canceled = false;
            this.synchronizeData = null;
            this.nextStartTime = 0;
            this.executionStarted = 0;
            this.lastError = "";
            // The retry manager uses the same communication server as the job.
            retryManager = new RetryManager(commServer);
        }

        /// <summary>
        /// Takes the parent's I2C or BLE connection out of the special mode a job put it in
        /// (asynchronous mode inhibited, encryption suppressed).
        /// </summary>
        protected void ResetSpecialMode()
        {
            if (commServer.GetBusTypeParent().ToUpper() == "I2C")
            {
                commServer.I2CAsynchronModeInhibition = false;
                commServer.Reconnect();
            }
            if (commServer.GetBusTypeParent().ToUpper() == "BLE")
            {
                commServer.EncryptionSuppression = false;
                commServer.Reconnect();
            }
        }

        #endregion constuction
        #region properties

        /// <summary>
        /// JobType (Ident, equalCheck, ...)
        /// </summary>
        public JobTypes JobType
        {
            get { return jobType; }
            set { jobType = value; }
        }

        /// <summary>
        /// JobState (waiting, inWork, done)
        /// </summary>
        public JobStates JobState
        {
            // No setter. The state changes only through DoJob and Suspend.
            get { return jobState; }
        }

        /// <summary>
        /// JobMode (oneShot, cyclic)
        /// </summary>
        public JobModes JobMode
        {
            get { return jobMode; }
            set { jobMode = value; }
        }

        /// <summary>
        /// Identification of requesting FDT
        /// </summary>
        public string FdtInvokeId
        {
            get { return fdtInvokeId; }
            set { fdtInvokeId = value; }
        }

        /// <summary>
        /// The OwnerId from the requester
        /// </summary>
        public string OwnerId
        {
            get { return ownerId; }
            set { ownerId = value; }
        }

        /// <summary>
        /// Returns the time the job was started;
        /// </summary>
        public long ExecutionStarted
        {
            get { return this.executionStarted; }
        }

        /// <summary>
        /// True if current job operation should be aborted (requested from owning FDT)
        /// </summary>
        public bool FdtAbortRequest
        {
            get { return fdtAbortRequest; }
            set { fdtAbortRequest = value; }
        }
        public bool Canceled
        {
            get { return canceled; }
            set { canceled = value; }
        }

        public virtual bool VariablesChanged
        {
            // The base never reports changed variables. Only overrides can report true.
            get { return false; }
        }

        /// <summary>
        /// True if progress display is disabled
        /// </summary>
        public bool HideProgress
        {
            get { return hideProgress; }
            set { hideProgress = value; }
        }

        /// <summary>
        /// True if SendFdtOnProgress call for GUI commands should be monitored
        /// </summary>
        public bool SendFdtOnProgress
        {
            get { return sendFdtOnProgress; }
            set { sendFdtOnProgress = value; }
        }

        /// <summary>
        /// True if job is finished successfully
        /// </summary>
        public bool Success
        {
            get { return success; }
            set { success = value; }
        }

        /// <summary>
        /// Priority - higher priority jobs are executed firstly
        /// </summary>
        public int Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        /// <summary>
        /// Only started after that time
        /// </summary>
        public long NextStartTime
        {
            get { return nextStartTime; }
            set { nextStartTime = value; }
        }

        public bool ReleaseActionRequired
        {
            get { return releaseActionRequired; }
            set { releaseActionRequired = value; }
        }

        #endregion properties
        #region methods

        /// <summary>
        /// Registers the identification of a new gui which requests this job.
        /// </summary>
        /// <param name="guiInvokeId">Identification of requesting GUI</param>
        public void RegisterGui(String guiInvokeId)
        {
            // Duplicates are never stored, so the single Remove in UnRegisterGui clears a GUI
            // completely.
            if (!guiList.Contains(guiInvokeId))
                guiList.Add(guiInvokeId);
        }

        /// <summary>
        /// Removes the identification of a gui which do no longer requesting this job.
        /// </summary>
        /// <param name="guiInvokeId">Identification of requesting GUI</param>
        public void UnRegisterGui(String guiInvokeId)
        {
            // Unregistering an id that was never registered does nothing.
            if (guiList.Contains(guiInvokeId))
                guiList.Remove(guiInvokeId);
        }

        /// <summary>
        /// Returns the contents of progress information for job
        /// </summary>
        public ProgressInfo Progress
        {
            get
            {
                // A finished job that did not succeed reports a fresh ProgressInfo at 100 instead
                // of its own progress object, so callers see completion however far progress had
                // got.
                if ((jobState == JobStates.done) && !success)
                {   // 13.03.2008 5.2.18 CIR 9976
                    // The job type is kept so the reported progress stays tied to this job.
                    return new ProgressInfo(this.jobType, "", 100, false);
                }
                else
                    return progress;
            }
        }

        /// <summary>
        /// True if job is no longer needed because it has no owner and is not currently needed by a GUI
        /// </summary>
        public bool NoLongerNeeded
        {
            get
            {
                // && binds tighter than ||, so a release request alone makes the job unneeded.
                // Otherwise it takes both an empty FDT id and no registered GUIs.
                if (((fdtInvokeId == "") && (guiList.Count == 0) || (releaseRequest)))
                {
                    return true;
                }
                else
                    return false;
            }
        }
        /// <summary>
        /// Execute the job or part of, depends on jobState and jobMode
        /// </summary>
        public void DoJob()
        {
            switch (jobState)
            {
                // The start time is stamped only on leaving waiting, in local-time ticks of 100
                // ns. One second of runtime adds 10,000,000 ticks.
                case JobStates.waiting: executionStarted = DateTime.Now.Ticks;
                    jobState = JobStates.inWork;
                    doJob();
                    // jobDone is checked right after the first doJob call, so a job that finishes
                    // in one pass goes from waiting to done in a single DoJob.
                    if (jobDone) jobState = JobStates.done;
                    break;
                case JobStates.inWork:
                    doJob();
                    if (jobDone) jobState = JobStates.done;
                    break;
                // A done job does nothing here. Only Suspend can bring a cyclic job back to
                // waiting.
                case JobStates.done: break;
            }
        }

        /// <summary>
        /// Restart job if nessary for cyclic jobs
        /// </summary>
        /// <param name="nextStartTime">Time (Ticks) to resart job</param>
        public bool Suspend(long nextStartTime)
        {
            // Returns true only for a done cyclic job, which is kept and rescheduled. A oneShot
            // job, or one not yet done, returns false so the caller may drop it.
            if (jobState == JobStates.done)
            {
                if (jobMode == JobModes.cyclic)
                {
                    // jobDone must be cleared first, or the next DoJob would mark the job done
                    // again after a single doJob pass.
                    jobDone = false;
                    jobState = JobStates.waiting;
                    // restart() runs after the state is already back to waiting, so an override
                    // sees the job as not started.
                    restart();
                    // The caller supplies this time in the same tick units as executionStarted.
                    this.nextStartTime = nextStartTime;
                    // Zeroed so the next DoJob from waiting stamps a fresh start time for runtime
                    // supervision.
                    executionStarted = 0;
                    return true;   // has to be suspended
                }
                else
                    return false;  // can be removed
            }
            else
                return false;  // can be removed
        }

        /// <summary>
        /// Called from doJob() if execution is in state inWork
        /// </summary>
        protected virtual void doJob()
        {
        }

        /// <summary>
        /// Called from suspend() for reinitialization
        /// </summary>
        protected virtual void restart()
        {
        }

        /// <summary>
        /// Provides actual instance data (InstanceVariables) used for generating output XML
        /// </summary>
        /// <returns>Returns reference to result InstanceVariables - if result is null, no result files were generated</returns>
        public virtual InstanceVariables GetVariables()
        {
            // Null means no result files are generated for this job.
            return null;
        }

        /// <summary>
        /// If job needs DeviceDataObserver and it is signalled, this function will be called
        /// to set a new copy of InstanceVaribales that are observed from job.
        /// </summary>
        /// <param name="newDevData"></param>
        public virtual void NewDevData(InstanceVariables newDevData)
        {
        }

        /// <summary>
        /// For some commands the command parameter work as switch to change function details,
        /// works for example for deviceDetails and deviceCurve
        /// </summary>
        /// <param name="jobParameter"></param>
        public virtual void SetJobParameter(string jobParameter)
        {
        }

        /// <summary>
        /// Called before GUI sessions are started with Upload Gui functions
        //  GUI shows contents of the synchronyze data object
        //  e.g. IDENT shows current settings of the sensor LED
        // +IT8050 V5.15R01 2424
        /// </summary>
        /// <returns></returns>
        public virtual InstanceVariables GetSynchronizeData()
        {
            // Null means there is no data to copy into device data before a GUI upload.
            return null;
        }

        /// <summary>
        /// Called to prepare job for release - job may complete job operation and stop processing
        /// </summary>
        public void PrepareToRelease()
        {
            // Takes effect at once through NoLongerNeeded, whether or not an FDT or GUI still
            // holds the job. Nothing shown clears this flag again, and Suspend leaves it set.
            releaseRequest = true;
        }

        /// <summary>
        /// Called to pause job and restart from begin and supress further executions
        /// </summary>
        public bool PauseRequest
        {
            set { pauseRequest = value; }
            get { return pauseRequest; }
        }

        /// <summary>
        /// Is called before a job is prepared to release, because not every job type needs to be finished
        /// </summary>
        /// <returns></returns>
        public virtual bool CheckPrepareToReleaseAllowed()
        {
            // By default every job may be prepared for release. Overrides can refuse for jobs that
            // must finish first.
            return true;
        }

        /// <summary>
        /// Parses a comma-separated list such as "3,7,12" into {3, 7, 12}. An empty string gives an
        /// empty array. A null list, an empty item as in "3,,7" or "3,", or a value outside the
        /// Int32 range throws.
        /// </summary>
        public static int[] IndexBytes(string list)
        {
            // Without this check, Split on an empty string would yield one empty item and
            // Int32.Parse would throw.
            if (list == "")
            {
                return new int[0];
            }
            else
            {
                string[] vals = list.Split(',');
                int[] bytes = new int[vals.Length];
                for (int i = 0; i < vals.Length; i++)
                    bytes[i] = Int32.Parse(vals[i]);
                return bytes;
            }
        }

        public string GetLastError()
        {
            return lastError;
        }

        public ArrayList GetErrorLog()
        {
            return errorLogger;
        }

        public override string ToString()
        {
            // Yields the enum member name of the job type, for example "ident".
            return jobType.ToString();
        }

        #endregion methods

        protected class TimeoutCheck
        {
            private DateTime timeoutTime;

            public TimeoutCheck(int seconds)
            {
                // The deadline is fixed at construction in local time. Zero or negative seconds
                // make TimeOver true at the next check after that moment.
                timeoutTime = DateTime.Now.AddSeconds(seconds);
            }
            public bool TimeOver
            {
                // True only once the deadline has strictly passed. Exactly at the deadline it is
                // still false.
                get { return (timeoutTime.CompareTo(DateTime.Now) == -1); }
            }
        }

        /// <summary>
        /// Releases a job's finished packet, if it has one, and makes its next one.
        /// </summary>
        protected CommPacket NextCommPacket(CommPacket finished, NetCommWrapper.Command command)
        {
            if (finished != null)
                finished.Release();
            return commServer.NewCommPacket(command);
        }

        // IT8963 Returns true, if waiting for sensor required
        protected bool waitForSensor(CommPacket comm, int commIdx)
        {
            int paramState = comm.GetParameterStatus(commIdx);
            // Only these two status values ask for waiting. Every other status returns false.
            return ((paramState == 143)
                || (paramState == 142));
        }

        // IT8661 Default implemntation always required - no changed checking available
        public virtual bool UploadRequired(ChangeCounterArrayList changeCounters)
        {
            // The base returns false regardless of the change counters, so without an override no
            // upload is ever reported as required.
            return false;
        }
    }
}
