/*
 * Runs a false-signal job on a level device as a state machine that the scheduler drives by
 * calling doJob again and again. Each call sends a request, polls a pending packet or hands over
 * to the next state. The job first uploads a few base parameters chosen by device family. It then
 * builds a Puls, FMCW or Flex manager, which either sends one false-signal command or, for Puls
 * and FMCW, syncs the device's manual false echo list with a download list. After success, an
 * optional reload runs as sub-jobs: first the false echo blob, then the echo curves.
 * GetSpecificData and GetSynchronizeData read the outcome once the job is done.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.CommJobs;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// This class does not declare commServer, dictionary, progressData, progress, releaseRequest,
    /// jobDone, Success, lastError or synchronizeData, yet doJob uses them all. doJob sets jobDone
    /// and Success only in the cancel branch and in the two terminal states.
    /// </summary>
    public class CommJobFalseSignalP3 : CommJob
    {
        //local variables
        States state = States.notStarted;
        /// <summary>
        /// Chosen once in the constructor from the device type id and never changed afterwards. It
        /// decides both the base parameter list built in baseData and which manager waitingBaseData
        /// creates.
        /// </summary>
        deviceFamilyTypes deviceFamily;
        /// <summary>
        /// Packet for the base-data upload. It is created in baseData and polled in
        /// waitingBaseData. The managers and sub-jobs build their own packets, so this field keeps
        /// the base-data packet for the rest of the job.
        /// </summary>
        private CommPacket comm;
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;

        /// <summary>
        /// Upload items built from the family's parameter names. The same list, in the same order,
        /// is used to add parameters to the packet and, after the reply, to copy values back into
        /// devData. It must therefore stay unchanged between baseData and waitingBaseData.
        /// </summary>
        private ArrayList items = new ArrayList();
        /// <summary>
        /// Status that GetSpecificData reports. It is written from the base-data reply and is
        /// written again only in the Flex error branches. The Puls and FMCW branches reach
        /// doneError without writing it, so after a manager failure it still holds the base-data
        /// status.
        /// </summary>
        private int commStatus;
        /// <summary>
        /// Request decoded from the job's specific data. The managers receive this same object and
        /// read its action, distance, range, unit and download flags. InitReloadFalseSignalJob
        /// works on a clone, so the flags it changes never reach the managers.
        /// </summary>
        private RequestEchoCurvesP3 initDataEchoCurveP3;
        /// <summary>
        /// Only the manager that matches deviceFamily is created, in waitingBaseData after the base
        /// data arrive. The other two manager fields stay null for the whole job, and each doJob
        /// branch uses only its own manager.
        /// </summary>
        private falseSignalManagerPuls falseSignalEditPuls;
        private falseSignalManagerFmcw falseSignalEditFmcw;
        private falseSignalManagerFlex falseSignalEditFlex;
        /// <summary>
        /// Sub-job that fetches the false echo blob. It is created only on the reload path when
        /// echo curve storage is reported, or for FMCW also for a fixed set of device types. It is
        /// pumped in loadFalseSignalBlob.
        /// </summary>
        private CommJobFalseEchoBlobP3 falseEchoBlobLoader;
        /// <summary>
        /// Sub-job that reloads the echo curves. InitReloadFalseSignalJob creates it, and
        /// reloadFalseSignalData pumps it once per call until its JobState reaches done.
        /// </summary>
        CommJobEchoP3 echoP3Loader;
        /// <summary>
        /// The constructor only stores references, decodes the request and picks the device family.
        /// No packet is created or sent until doJob runs, so a job that is never started causes no
        /// communication.
        /// </summary>
        public CommJobFalseSignalP3(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, DtmContext context,
            Parameters parList, Transactions transactionsList, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            this.initDataEchoCurveP3 = RequestEchoCurvesP3.DeSerializeXml(initData.SpecificData);
            this.context = context;
            this.devData = devData;	
            this.parList    = parList;
            this.transactionsList = transactionsList;
            // The job is typed as falseSignal. The echo reload sub-job started later by
            // InitReloadFalseSignalJob gets the same type in its own request.
            JobType = JobTypes.falseSignal;
            // Flex is tested before Puls, so a type id that matches both is treated as Flex. Any
            // type that matches neither is handled as FMCW.
            if (P3Functions.IsFlex(context.DeviceTypeId))
                deviceFamily = deviceFamilyTypes.Flex;
            else if (P3Functions.IsPuls(context.DeviceTypeId))
                deviceFamily = deviceFamilyTypes.Puls;
            else
                deviceFamily = deviceFamilyTypes.Fmcw;

            // The Flex manager field is not set here and keeps its default null. All three manager
            // fields are filled only in waitingBaseData, once the family's base parameters have
            // been read.
            falseSignalEditPuls = null;
            falseSignalEditFmcw = null;
        }

        /// <summary>
        /// Main job states. A normal run goes notStarted, baseData, waitingBaseData, then
        /// falseSignalEdit for Puls, falseSignalEditFmcw or profileActionFlex, then optionally
        /// loadFalseSignalBlob and reloadFalseSignalData, and ends in doneOk. Failed steps go to
        /// doneError.
        /// </summary>
        enum States
        {
            notStarted,
            baseData,
            waitingBaseData,
            waitForRequest,
            falseSignalEdit,
            falseSignalEditFmcw,
            profileActionFlex,
            loadFalseSignalBlob,
            reloadFalseSignalData,
            doneOk,
            doneError,
        }
        enum deviceFamilyTypes
        {
            Puls,
            Flex,
            Fmcw,
        }
        /// <summary>
        /// Command bytes that falseEchoLoaderFmcw writes into the FMCW panel mailbox. Reset is sent
        /// once before the first status poll, and Next is sent after each echo that has been read
        /// and stored.
        /// </summary>
        internal enum falseEchoesAction
        {
            None = 0,
            Reset = 1,
            Next = 2
        }
        /// <summary>
        /// The request's FalseSignalAction is cast straight to this type and then sent unchanged as
        /// the command byte, so the request must use these numbers. Flex has no extend, region or
        /// manual-echo commands.
        /// </summary>
        internal enum falseSignalCmdsFlex : int
        {
            CreateFalseSignal   =   1,
            DeleteFalseSignal   =   3,
            CreateFalseSignalUncovered =    9,
            CreateFalseSignalCovered =  10
        }
        /// <summary>
        /// FMCW numbering. The same request number means a different command depending on family.
        /// For example, FalseSignalAction 2 is ExtendFalseSignal here but CreateFalseSignal for
        /// Puls, and 1 is CreateFalseSignal here but matches no Puls member at all.
        /// </summary>
        internal enum falseSignalCmdsFmcw : int
        {
            CreateFalseSignal       =   1,
            DeleteFalseSignal       =   3,
            ExtendFalseSignal       =   2,
            DeleteRegion            =   8,  //#2281
            AddManualFalseEcho          =   5,
            EditManualFalseEcho         =   6,
            DeleteManualFalseEcho       =   7,
        }
        /// <summary>
        /// Puls numbering. PrepareManualListTransmission is sent only by falseEchoLoader, to make
        /// the device stage its manual list for reading. DeleteAllManualFalseEchos can come from
        /// the request or be chosen by the sync on older firmware.
        /// </summary>
        internal enum falseSignalCmdsPuls : int
        {
            CreateFalseSignal = 2,
            DeleteFalseSignal = 3,
            ExtendFalseSignal = 4,
            DeleteRegion              = 9,  //#2281
            AddManualFalseEcho        = 5,
            EditManualFalseEcho       = 6,
            DeleteManualFalseEcho     = 7,
            DeleteAllManualFalseEchos = 8,
            PrepareManualListTransmission = 13
        }
        /// <summary>
        /// Called repeatedly until jobDone is set. All progress lives in fields, so the method can
        /// return at any waiting point and continue there on the next call. A cancel request is
        /// checked before any state work.
        /// </summary>
        protected override void doJob()
        {
            bool loop = false;
            // The nested test is true only in notStarted, doneOk or doneError. In any other state
            // the cancel request is ignored and the step below runs as usual. From doneOk, a
            // cancel still turns the result into doneError with lastError set to "Canceled".
            if (releaseRequest)
            {
                // Upload was canceled
                if (!(state != States.notStarted && state != States.doneOk) || state == States.doneError)
                {
                    state = States.doneError;
                    lastError = "Canceled";
                    Success = false;
                    jobDone = true;
                    return;
                }
            }

            // The loop runs more than once per call only when a state sets loop to true. This lets
            // a finished step hand over to the next state without waiting for another scheduler
            // cycle. States that are waiting on a packet leave loop false and return.
            do
            {
                // Reset on every pass, so only a state that sets it again causes another pass in
                // this same call.
                loop = false;
                switch(state)
                {
                    // Sets up the progress range and moves on without looping, so the base-data
                    // request is built on the next call. The step registered here with 3 is the
                    // one the manager branches later report through GetProgressInfo(3, 0.2,
                    // jobType).
                    case States.notStarted:
                        progressData.StartPerc = 10;
                        progressData.EndPerc = 100;
                        progressData.AddStep(3, 10, dictionary.Text("userA_sId_109"));
                        state = States.baseData;
                    break;
                    case States.baseData:
                        // This array is always replaced by one of the family branches below. It
                        // only gives the variable a value for the compiler.
                        string[] parameters = new string []{""};
                        // Flex reads only DeviceUnit. Puls and FMCW both read
                        // ChangeCounterFalseSignalAdministrator, the counter that UploadRequired
                        // looks for and that the blob reload clones into the synchronize set. Puls
                        // also reads gradient and measuring-range parameters.
                        switch (deviceFamily)
                        {
                            case deviceFamilyTypes.Puls:
                                parameters = new string[]
                                { 
                                    "ChangeCounterFalseSignalAdministrator",
                                    "FalseSignal_GradientManualFalseEcho",
                                    "VesselHeight_MeasureEnd",
                                    "MeasurementEndSafety"
                                };
                            break;
                            case deviceFamilyTypes.Flex:
                                parameters = new string[]
                                { 
                                    "DeviceUnit",
                                };
                            break;
                            case deviceFamilyTypes.Fmcw:
                                parameters = new string[]
                                { 
                                    "ChangeCounterFalseSignalAdministrator",
                                    "DeviceUnits_PhysicalValueUnit"
                                };
                            break;
                        }
                        // Turns the names into upload items linked to their transactions. Each
                        // item carries the CommIndex, the linked transaction and the SubIndex used
                        // in the loop below.
                        items = upDownloadItemP3.GetUploadItemListP3(parameters, devData, context, parList, transactionsList);
                        // All items go into one upload packet, so the base data arrive as a single
                        // reply and are either all read or all failed.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        for (int i = 0; i < items.Count; i++)
                        {
                            upDownloadItemP3 item = items[i] as upDownloadItemP3;
                            VvoG3Transaction linkedItem = item.LinkedTransaction;
                            // A SubIndex of 0 means the whole transaction is requested, so the
                            // sub-index argument is left out.
                            if (item.SubIndex == 0)
                                comm.AddParameterG3(item.CommIndex, linkedItem.Index);
                            else
                                comm.AddParameterG3(item.CommIndex, linkedItem.Index, item.SubIndex);
                        }
                        // loop stays false. The packet goes out, and the reply is awaited on later
                        // calls.
                        state = States.waitingBaseData;
                    break;
                    case States.waitingBaseData:
                        // No timeout applies here. While PollAsync returns false, the job stays in
                        // this state and returns, and the same packet is polled again on the next
                        // call.
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            // Status 1 is accepted here as well as VVOCommState.OK, so a partial
                            // answer still goes on into the false-signal step.
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK ||
                                commStatus == 1)
                            { 
                                // Copy uploaded valid parameters  into the corresponding device data variables
                                for (int i = 0; i < items.Count; i++)
                                {
                                    upDownloadItemP3 item = items[i] as upDownloadItemP3;
                                    // The items are read back in the order they were added, and
                                    // each copies its value from the reply into devData before a
                                    // manager is built.
                                    item.SetVariables(comm, devData, context, dictionary, parList, false);
                                }
                                // Exactly one manager is created, matching deviceFamily. Each
                                // manager's state machine starts by reading the device unit from
                                // the Measurement struct.
                                if (deviceFamily == deviceFamilyTypes.Puls)
                                {
                                    // The Puls manager receives the same commServer, request
                                    // object, context and device data that this job holds, so
                                    // nothing is copied between them.
                                    falseSignalEditPuls = new falseSignalManagerPuls(commServer, initDataEchoCurveP3, context, devData);
                                    // The manual echo list to send comes from the "FalseSignal"
                                    // variable in the instance data. It must be handed to the
                                    // manager before its first DoJob call, because the edit path
                                    // reads it without a null check.
                                    if (initDataEchoCurveP3.FalseEchosDownload)
                                    {
                                        FalseSignalsDataP3 falseEchosDn = new FalseSignalsDataP3();
                                        falseEchosDn = FalseSignalsDataP3.DeSerialize(devData.Variables["FalseSignal"].ValueStr);
                                        falseSignalEditPuls.SetEchoDataForDownload(falseEchosDn);
                                    }
                                    // The progress bar moves to step 3 at 0.2 before the manager's
                                    // first step, and stays there until the job reaches a terminal
                                    // state.
                                    progress = progressData.GetProgressInfo(3, 0.2, jobType);
                                    state = States.falseSignalEdit;
                                }
                                else if (deviceFamily == deviceFamilyTypes.Fmcw)
                                {
                                    falseSignalEditFmcw = new falseSignalManagerFmcw(commServer, initDataEchoCurveP3, context, devData);
                                    if (initDataEchoCurveP3.FalseEchosDownload)
                                    {
                                        FalseSignalsDataP3 falseEchosDn = new FalseSignalsDataP3();
                                        falseEchosDn = FalseSignalsDataP3.DeSerialize(devData.Variables["FalseSignal"].ValueStr);
                                        falseSignalEditFmcw.SetEchoDataForDownload(falseEchosDn);
                                    }
                                    progress = progressData.GetProgressInfo(3, 0.2, jobType);
                                    state = States.falseSignalEditFmcw;
                                }
                                else
                                {
                                    // The Flex manager gets no download list. For Flex, a
                                    // FalseEchosDownload request therefore still runs only the
                                    // single command named by FalseSignalAction.
                                    falseSignalEditFlex = new falseSignalManagerFlex(commServer, initDataEchoCurveP3, context, devData);
                                    progress = progressData.GetProgressInfo(3, 0.2, jobType);
                                    state = States.profileActionFlex;
                                }
                                // A fresh, empty synchronize set is created for every run. Only
                                // the blob-reload path adds variables to it, so a run without a
                                // reload returns an empty set.
                                synchronizeData = new InstanceVariables(true);
                                // Looping runs the manager's first DoJob in this same call, so its
                                // unit request is created without waiting for another scheduler
                                // cycle.
                                loop = true;
                            }
                            else
                            {
                                // Example: status 5 with error text "x" gives a lastError of "E5",
                                // a line break and "x". commStatus keeps the failing status, which
                                // GetSpecificData then reports as the error code.
                                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                state = States.doneError;
                            }
                        }
                    break;
                    case States.falseSignalEdit:
                        // The manager is pumped once per call. While it returns false, the job
                        // stays here with loop false and returns.
                        if (falseSignalEditPuls.DoJob())
                        {
                            // For Puls the reload happens only when the manager ended with
                            // VVOCommState.OK. Any other status ends the job in error.
                            if(falseSignalEditPuls.CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                if (initDataEchoCurveP3.ReloadFalseSignalAfterDownload)
                                {
                                    // check update echos
                                    P3Functions iCScommand = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                                    // The argument bundles devData, context and dictionary for the
                                    // storage check below, which decides between the blob path and
                                    // a plain curve reload.
                                    DtmMethodArgument argument = new DtmMethodArgument(devData, context, dictionary);
                                    // If echo curve storage is available, the false echo blob is
                                    // fetched first and the echo curves are reloaded afterwards.
                                    // Without storage, only the curves are reloaded.
                                    if (iCScommand.EchoCurveStorageAvailable(argument))
                                    {
                                        // The blob request sets only the false signal upload flag.
                                        // It gets its own JobRequestData of type
                                        // falseSignalCurveBlob, separate from this job's request.
                                        RequestEchoCurvesP3 echoCurveDataRequest = new RequestEchoCurvesP3();
                                        echoCurveDataRequest.FalseSignalUpload = true;
                                        JobRequestData jobRequestData = new JobRequestData();
                                        jobRequestData.JobType = JobTypes.falseSignalCurveBlob;
                                        jobRequestData.SpecificData = echoCurveDataRequest.SerializeXml();
                                        // The blob sub-job shares commServer, devData, parList,
                                        // transactionsList and context with this job. Its results
                                        // therefore land in the same devData that the synchronize
                                        // step later clones from.
                                        falseEchoBlobLoader = new CommJobFalseEchoBlobP3(jobRequestData, commServer, devData, parList, transactionsList, context, dictionary);
                                        state = States.loadFalseSignalBlob;
                                    }
                                    else
                                    {
                                        InitReloadFalseSignalJob();
                                    }
                                }
                                else
                                {
                                    state = States.doneOk;
                                }
                            }
                            else
                            {
                                state = States.doneError;
                            }
                            // Looping lets the chosen next state run at once. doneOk or doneError
                            // finish the job in this call, and the blob or reload sub-job gets its
                            // first DoJob without waiting.
                            loop = true;
                        }
                    break;
                    case States.falseSignalEditFmcw:
                        // Same flow as the Puls branch, except that the status check comes first
                        // and the blob is also fetched for a fixed set of device types.
                        if (falseSignalEditFmcw.DoJob())
                        {
                            if (falseSignalEditFmcw.CommStatus != (int)NetCommWrapper.VVOCommState.OK)
                            {
                                state = States.doneError;
                            }
                            else if (initDataEchoCurveP3.ReloadFalseSignalAfterDownload)
                            {
                                // check update echos
                                P3Functions iCScommand = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                                DtmMethodArgument argument = new DtmMethodArgument(devData, context, dictionary);
								// The type id is taken from the argument's context, which carries
								// the same context this job was built with.
								string deviceTypeId = argument.Context.DeviceTypeId;
                                // For FMCW the blob is also fetched for these device types when
                                // the storage check says no.
                                if (iCScommand.EchoCurveStorageAvailable(argument) || P3Functions.IsPuls2x(deviceTypeId) || P3Functions.IsAura(deviceTypeId) || P3Functions.IsPuls42(deviceTypeId) || P3Functions.IsAirG2(deviceTypeId))
                                {
                                    RequestEchoCurvesP3 echoCurveDataRequest = new RequestEchoCurvesP3();
                                    echoCurveDataRequest.FalseSignalUpload = true;
                                    JobRequestData jobRequestData = new JobRequestData();
                                    jobRequestData.JobType = JobTypes.falseSignalCurveBlob;
                                    jobRequestData.SpecificData = echoCurveDataRequest.SerializeXml();
                                    falseEchoBlobLoader = new CommJobFalseEchoBlobP3(jobRequestData, commServer, devData, parList, transactionsList, context, dictionary);
                                    state = States.loadFalseSignalBlob;
                                }
                                else
                                {
                                    InitReloadFalseSignalJob();
                                }
                            }
                            else
                            {
                                state = States.doneOk;
                            }
                            loop = true;
                        }
                    break;
                    case States.profileActionFlex:
                        // The Flex manager ends either with a transfer status or with the device's
                        // info error byte, and the checks below tell them apart by value.
                        if (falseSignalEditFlex.DoJob())
                        {
                            // The Flex manager copies the device's nonzero info error byte into
                            // CommStatus. Here 1 and 2 map to the storage-limit text and 3 maps to
                            // the unsupported text, and each of these is reported as status 128.
                            if (falseSignalEditFlex.CommStatus == 1 || falseSignalEditFlex.CommStatus == 2)
                            {
                                lastError = dictionary.Text("UserA_sId_161014_082332"); // Storage limit reached
                                // 128 makes GetSpecificData report an error with the text set
                                // above instead of a plain success.
                                commStatus = 128;
                                // The job ends in error, with the dictionary text as lastError and
                                // 128 as commStatus, so both reach the result data.
                                state = States.doneError;
                            }
                            else if (falseSignalEditFlex.CommStatus == 3)
                            {
                                lastError = dictionary.Text("UserB_sId_161013_133338"); // Command string not supported
                                commStatus = 128;
                                state = States.doneError;
                            }
                            else if (falseSignalEditFlex.CommStatus != (int)NetCommWrapper.VVOCommState.OK)
                            {
                                // Any other non-OK value is passed through unchanged as
                                // commStatus. GetSpecificData then shows that number together with
                                // whatever lastError holds at that point.
                                commStatus = falseSignalEditFlex.CommStatus;
                                state = States.doneError;
                            }
                            else
                            { 
                                // Reload handling is the same as in the Puls branch: blob first
                                // when storage is reported, otherwise only the curve reload.
                                if (initDataEchoCurveP3.ReloadFalseSignalAfterDownload)
                                {
                                    // check update echos
                                    P3Functions iCScommand = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                                    DtmMethodArgument argument = new DtmMethodArgument(devData, context, dictionary);
                                    if (iCScommand.EchoCurveStorageAvailable(argument))
                                    {
                                        RequestEchoCurvesP3 echoCurveDataRequest = new RequestEchoCurvesP3();
                                        echoCurveDataRequest.FalseSignalUpload = true;
                                        JobRequestData jobRequestData = new JobRequestData();
                                        jobRequestData.JobType = JobTypes.falseSignalCurveBlob;
                                        jobRequestData.SpecificData = echoCurveDataRequest.SerializeXml();
                                        falseEchoBlobLoader = new CommJobFalseEchoBlobP3(jobRequestData, commServer, devData, parList, transactionsList, context, dictionary);
                                        state = States.loadFalseSignalBlob;
                                    }
                                    else
                                    {
                                        InitReloadFalseSignalJob();
                                    }
                                }
                                else
                                {
                                    state = States.doneOk;
                                }
                            }
                            loop = true;
                        }
                    break;
                    case States.loadFalseSignalBlob:
                        // The sub-job is pumped once per call. This state is left only when it
                        // reaches doneOK, so a sub-job that never reaches doneOK keeps the job in
                        // this state.
                        falseEchoBlobLoader.DoJob();
                        // Only JobState is checked, not whether the sub-job succeeded. A finished
                        // blob sub-job therefore always leads on to the synchronize entries and
                        // the echo reload.
                        if (falseEchoBlobLoader.JobState == JobStates.done)
                        {
                            // Clones of the device-side blob and both change counters are handed
                            // to the host. This lets its copies match the device after the false
                            // signal change.
                            synchronizeData.Variables.Add(devData.GetVariable("FalseEchoCurveBlob").Clone());
                            synchronizeData.Variables.Add(devData.GetVariable("ChangeCounterFalseSignalAdministrator").Clone());
                            synchronizeData.Variables.Add(devData.GetVariable("FalseEchoBlob_ChangeCounter").Clone());
                            // loop stays false here, so the echo reload sub-job gets its first
                            // DoJob on the next call.
                            InitReloadFalseSignalJob();
                        }
                    break;
                    case States.reloadFalseSignalData:
                        {
                            // The job completes only when the echo reload sub-job reports doneOK.
                            echoP3Loader.DoJob();
                            //search for echo curve in the comm jat
                            if (echoP3Loader.JobState == JobStates.done)
                            {
                                // The echo reload's own success is not checked. Reaching done is
                                // enough for doneOk.
                                state = States.doneOk;
                            }
                        }
                    break;
                    // Terminal states are re-entered on every later call. Each time they set the
                    // same flags again and create a fresh 100 percent progress entry.
                    case States.doneOk:
                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = true;
                        jobDone = true;
                        break;
                    case States.doneError:
                        // Error ends with Success false. The details come from commStatus and
                        // lastError in GetSpecificData, not from this state.
                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = false;
                        jobDone = true;
                        break;
                }

            } while (loop);
        }

        /// <summary>
        /// Starts the echo curve reload as a separate job, using a copy of the original request.
        /// FalseSignal is cleared and FalseSignalUpload is set, so the reload reads the stored
        /// false signal data and does not start a new false signal action.
        /// </summary>
        private void InitReloadFalseSignalJob()
        {
            // Clone first. The managers hold the original request object, so changing it in place
            // would alter what they read.
            RequestEchoCurvesP3 initData = initDataEchoCurveP3.Clone();
            initData.FalseSignal = false;
            initData.FalseSignalUpload = true;
            JobRequestData jobInitData = new JobRequestData();
            // The reload is typed as a falseSignal job, like this one. The flags set above go
            // along in the serialized specific data.
            jobInitData.JobType = JobTypes.falseSignal;
            jobInitData.SpecificData = initData.SerializeXml();
            echoP3Loader = new CommJobEchoP3(jobInitData, commServer, devData, context, parList, transactionsList, dictionary);
            // The caller sets loop. From the manager branches the sub-job is pumped in the same
            // call. From loadFalseSignalBlob it waits for the next call.
            state = States.reloadFalseSignalData;

        }


          

        /// <summary>
        /// Build up result protocol data , if this job was canceled or any other occurs an set status CommStatus will be set
        /// </summary>
        /// <param name="res"></param>
        public override void GetSpecificData(ref CommServiceResult res)
        {
           // A zero status with the cancel flag set is reported as canceled. Any other status is
           // reported as an error carrying lastError.
           if(commStatus == (int)NetCommWrapper.VVOCommState.OK )    
           {
               // Cancel is reported only when commStatus is OK. With any other status the error
               // info is set instead, and Canceled stays unset.
               if(Canceled)
               {
                    res.Canceled = 1 ;
               }
           }
           else
           {
                // Example: after a Flex storage-limit result, commStatus is 128. The error code
                // string is then "128", and the text is the storage-limit text from the
                // dictionary.
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        /// <summary>
        /// Release the Job 
        /// </summary>
        public override void Release()
        {
            // Only the packet of the base-data request is released here. Packets owned by the
            // nested managers and sub-jobs are not touched.
            if (comm != null)
            { 
                comm.Release();
            }
        }

        /// <summary>
        /// This class assigns synchronizeData only in waitingBaseData. Before the base data
        /// succeed, this returns whatever value the base class holds.
        /// </summary>
        public override InstanceVariables GetSynchronizeData()
        {
            return synchronizeData;
        }

        /// <summary>
        /// An upload is needed only when the false signal administrator counter is present in the
        /// list and differs from its reference. A missing counter means no upload.
        /// </summary>
        public override bool UploadRequired(ChangeCounterArrayList changeCounters)
        {
            bool uploadRequired = false;
            string counterName = "ChangeCounterFalseSignalAdministrator";
            // The lookup builds a ChangeCounter that carries only the name and relies on the
            // list's IndexOf. Whether it matches therefore depends on how ChangeCounter compares
            // entries.
            int index = changeCounters.IndexOf(new ChangeCounter(counterName));
            if (index >= 0)
            {
                if (!(changeCounters[index] as ChangeCounter).IsEqual())
                {
                    uploadRequired = true;
                }
            }
            return uploadRequired;
        }

        /// <summary>
        /// Reads the manual false echo list from a Puls device. First it sends a prepare command,
        /// then it polls the upload info until the device is ready, then it reads echo records one
        /// by one until one comes back invalid. On a transfer error or timeout, DoJob returns true
        /// with CommStatus left as received.
        /// </summary>
        class falseEchoLoader
        {
            /// <summary>
            /// Starts at init. Each DoJob call runs one state, so reading the list takes several
            /// calls per echo plus the prepare and status rounds.
            /// </summary>
            States state = States.init;
            NetCommWrapper commServer;
            CommPacket comm;
            /// <summary>
            /// Holds the status of the last completed packet, or 128 when the upload info reports
            /// an error. It stays at its initial OK if the prepare command times out while still
            /// pending.
            /// </summary>
            public int CommStatus = (int)NetCommWrapper.VVOCommState.OK;
            enum States
            {
                init,
                waitInit,
                checkStatus,
                waitCheckStatus,
                uploadEcho,
                waitUploadEcho,
                done
            }

            /// <summary>
            /// The current record. Its RequestData array is filled from the reply, and ReadData is
            /// called on it before Valid decides whether it is kept.
            /// </summary>
            FalseEchoUpload echo;
            /// <summary>
            /// Collects every valid record in the order the replies arrive. Its count becomes the
            /// length of the device list in the Puls manager.
            /// </summary>
            ArrayList echoList;
            /// <summary>
            /// Started with 60 when the prepare command is sent, and checked only in waitInit. The
            /// record reads that follow have no time limit.
            /// </summary>
            CommJob.TimeoutCheck timeout;
            DtmContext context;

            /// <summary>
            /// The loader starts with an empty list and in the init state, so one instance reads
            /// the device list exactly once.
            /// </summary>
            public falseEchoLoader(NetCommWrapper commServer, DtmContext context)
            {
                this.commServer = commServer;
                state = States.init;
                echoList = new ArrayList();
                this.context = context;
            }

            /// <summary>
            /// upload false echoes 
            /// </summary>
            public FalseEchoUpload[] Echos
            {
                get
                {
                    // A copy is returned, so callers can keep the array while the loader keeps
                    // filling its own list.
                    FalseEchoUpload[] echoArray = new FalseEchoUpload[echoList.Count];
                    echoList.CopyTo(echoArray);
                    return echoArray; 
                }
            }


            
            /// <summary>
            /// Work off job, if function return false if work off is not ready, function is callable again
            /// </summary>
            /// <returns>true if job is ready</returns>
            public bool DoJob()
            {
                bool jobDone = false;
                switch (state)
                {
                    //#################################################################################
                    case States.init:
                        //pack command to expert manager
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // The prepare command goes to the gradient struct index for this device
                        // type, the same index that the Puls manager uses for its delete commands.
                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoGradient, context.DeviceTypeId));
                        CommPacket.VvoStructElement[] initMethodCmd = new CommPacket.VvoStructElement[2];
                        // Only element 0 is filled, although the array has two slots.
                        initMethodCmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (int)falseSignalCmdsPuls.PrepareManualListTransmission);
                        comm.SetDataStructG3(1, ref initMethodCmd);
                        // The timeout applies only to the prepare command. Polling of the upload
                        // info below has no time limit.
                        timeout = new TimeoutCheck(60);
                        state = States.waitInit;
                        break;
                    //#################################################################################
                    case States.waitInit:
                        // A finished packet with a non-OK status ends the loader with that status.
                        // A timeout ends it while the packet is still pending.
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                state = States.checkStatus;
                            }
                            else
                            {
                                jobDone = true;
                            }
                        }
                        else if(timeout.TimeOver)
                        {
                            jobDone = true;
                        }
                        break;
                    //#################################################################################
                    case States.checkStatus:
                        //pack command to expert manager
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        echo = new FalseEchoUpload(context);
                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoUploadInfo, context.DeviceTypeId));
                        state = States.waitCheckStatus;
                        break;
                    //#################################################################################
                    case States.waitCheckStatus:
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                // The info reply is read as three bytes in the order state, cmd,
                                // error. The layout must match the device struct for
                                // GetDataStructG3 to fill the right fields.
                                CommPacket.VvoStructElement[] sloefOutElements = new CommPacket.VvoStructElement[3];
                                sloefOutElements[0] = new CommPacket.VvoStructElement("state", "UBYTE");
                                sloefOutElements[1] = new CommPacket.VvoStructElement("cmd", "UBYTE");
                                sloefOutElements[2] = new CommPacket.VvoStructElement("error", "UBYTE");
                                comm.GetDataStructG3(1, ref sloefOutElements, false);
                                // A state byte of 1 means the device is still preparing the list,
                                // so the info is requested again.
                                if(sloefOutElements[0].GetDataByte == 1)
                                {
                                    state = States.checkStatus;
                                }
                                else
                                { 
                                    // A nonzero error byte ends the loader with status 128 and an
                                    // empty or partial list.
                                    if (sloefOutElements[2].GetDataByte == 0)
                                    {
                                        // Ready and no error: reading of the records starts.
                                        state = States.uploadEcho;
                                    }
                                    else
                                    {
                                        CommStatus = 128;
                                        // apparently there is no false echo in upload mailbox
                                        jobDone = true;
                                    }
                                }
                            }
                            else
                            {
                                // A transfer error ends the loader with that status and with
                                // whatever echoes have been read so far.
                                jobDone = true;
                            }
                        }
                        break;
                    //#################################################################################
                    case States.uploadEcho:
                        //pack command to expert manager
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // Each read gets a new record object, so every entry stored in echoList is
                        // a separate instance.
                        echo = new FalseEchoUpload(context);
                        // The record supplies its own CommIndex and struct index, so every read
                        // sends the same request.
                        comm.AddParameterG3(echo.CommIndex, echo.StructIndex);
                        state = States.waitUploadEcho;
                        break;
                    //#################################################################################
                    case States.waitUploadEcho:
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                comm.GetDataStructG3(echo.CommIndex, ref echo.RequestData, false);
                                echo.ReadData();
                                //if structure valid
                                if (echo.Valid != 0)
                                {
                                    echoList.Add(echo);
                                    // The loader goes straight back to another read, with no
                                    // status poll between echoes.
                                    state = States.uploadEcho;
                                }
                                else
                                {
                                    state = States.done;
                                    jobDone = true;
                                }
                            }
                            else
                            {
                                // A failed read ends the loader with the echoes read so far and
                                // with the failing status.
                                jobDone = true;
                            }
                        }
                        break;
                    //#################################################################################
                    case States.done:
                        // Later calls do nothing and return false, so the caller must stop on the
                        // first true.
                        break;
                }
                return jobDone;
            }
        }

        /// <summary>
        /// This is the FMCW variant of the loader. The device shows one echo at a time in a
        /// preview. Each valid echo is accepted with a command that also moves the preview on to
        /// the next one, and polling starts again until an invalid record ends the list.
        /// </summary>
        class falseEchoLoaderFmcw
        {
            /// <summary>
            /// The loader sends Reset, then repeats a cycle of status poll, read and Next for each
            /// echo until an invalid record ends the list.
            /// </summary>
            States state = States.init;
            NetCommWrapper commServer;
            CommPacket comm;
            public int CommStatus = (int)NetCommWrapper.VVOCommState.OK;
            enum States
            {
                init,
                waitInit,
                checkStatus,
                waitCheckStatus,
                uploadEcho,
                waitUploadEcho,
                uploadEchoNext,
                waitUploadEchoNext,
                done
            }

            FalseEchoUpload echo;
            ArrayList echoList;
            /// <summary>
            /// Started for the Reset command and again for every Next command. It is checked only
            /// in waitInit and waitUploadEchoNext, so status polling and reads have no time limit.
            /// </summary>
            CommJob.TimeoutCheck timeout;
            DtmContext context;

            public falseEchoLoaderFmcw (NetCommWrapper commServer, DtmContext context)
            {
                this.commServer = commServer;
                state = States.init;
                echoList = new ArrayList();
                this.context = context;
            }

            /// <summary>
            /// upload false echoes 
            /// </summary>
            public FalseEchoUpload[] Echos
            {
                get
                {
                    FalseEchoUpload[] echoArray = new FalseEchoUpload[echoList.Count];
                    echoList.CopyTo(echoArray);
                    return echoArray; 
                }
            }
            /// <summary>
            /// Work off job, if function return false if work off is not ready, function is callable again
            /// </summary>
            /// <returns>true if job is ready</returns>
            public bool DoJob()
            {
                bool jobDone = false;
                CommPacket.VvoStructElement[] cmd;
                switch (state)
                {
                    //#################################################################################
                    case States.init:
                        //pack command to expert manager
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoPanelCmds, context.DeviceTypeId));
                        cmd = new CommPacket.VvoStructElement[1];
                        // Reset is sent once, before the first status poll, using the same
                        // single-byte panel struct that Next writes later.
                        cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)CommJobFalseSignalP3.falseEchoesAction.Reset);
                        comm.SetDataStructG3(1, ref cmd);
                        timeout = new TimeoutCheck(60);
                        state = States.waitInit;
                        break;
                    //#################################################################################
                    case States.waitInit:
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                state = States.checkStatus;
                            }
                            else
                            {
                                jobDone = true;
                            }
                        }
                        else if (timeout.TimeOver)
                        {
                            jobDone = true;
                        }
                        break;
                    //#################################################################################
                    case States.checkStatus:
                        //pack command to expert manager
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // The record object is created here and reused by uploadEcho. A new one is
                        // created on every status round, so each stored echo stays a separate
                        // instance.
                        echo = new FalseEchoUpload(context);
                        // The status is read from the same panel struct that the Reset and Next
                        // commands write.
                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoPanelCmds, context.DeviceTypeId));
                        state = States.waitCheckStatus;
                        break;
                    //#################################################################################
                    case States.waitCheckStatus:
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                cmd = new CommPacket.VvoStructElement[1];
                                cmd[0] = new CommPacket.VvoStructElement("action", "UBYTE");
                                // Only the action byte is mapped. Its value decides whether the
                                // preview can be read or must be polled again.
                                comm.GetDataStructG3(1, ref cmd, false);
                                // An action byte of 0 means the preview is ready to read. Any
                                // other value keeps polling, with no time limit.
                                if (cmd[0].GetDataByte == 0)
                                {
                                    // #2281 for FMCW we need a place holder for upload
                                    state = States.uploadEcho;
                                }
                                else
                                {
                                    state = States.checkStatus;

                                }
                            }
                            else
                            {
                                jobDone = true;
                            }
                        }
                        break;
                     //#################################################################################
                    case States.uploadEcho:
                        //pack command to expert manager
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // The read fills the record created in checkStatus, which each status
                        // round replaces with a new one.
                        comm.AddParameterG3(echo.CommIndex, echo.StructIndex);
                        state = States.waitUploadEcho;
                        break;
                    //#################################################################################
                    case States.waitUploadEcho:
                        if(comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                comm.GetDataStructG3(echo.CommIndex, ref echo.RequestData, false);
                                echo.ReadData();
                                //if structure valid
                                if (echo.Valid != 0)
                                {
                                    echoList.Add(echo);
                                    // A valid echo is followed by a Next command, not by another
                                    // read.
                                    state = States.uploadEchoNext;
                                }
                                else
                                {
                                    state = States.done;
                                    jobDone = true;
                                }
                            }
                            else
                            {
                                jobDone = true;
                            }
                        }
                        break;
                     //#################################################################################
                     case States.uploadEchoNext:
                        //pack command to expert manager
                         comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                         comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoPanelCmds, context.DeviceTypeId));
                         cmd = new CommPacket.VvoStructElement[1];
                         // This accepts the echo just read and asks for the next preview. Skipping
                         // it would read the same echo again.
                         cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)CommJobFalseSignalP3.falseEchoesAction.Next);
                         comm.SetDataStructG3(1, ref cmd);
                         // A fresh 60 timeout is started for each Next, so every step gets its own
                         // limit.
                         timeout = new TimeoutCheck(60);
                         state = States.waitUploadEchoNext;
                         break;
                     //#################################################################################
                     case States.waitUploadEchoNext:
                         if (comm.PollAsync())
                         {
                             CommStatus = comm.GetCommStatus();
                             if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                             {
                                 // After Next the cycle restarts with a status poll, which creates
                                 // a new record before the next read.
                                 state = States.checkStatus;
                             }
                             else
                             {
                                 jobDone = true;
                             }
                         }
                         else if (timeout.TimeOver)
                         {
                             jobDone = true;
                         }
                         break;
                    //#################################################################################
                    case States.done:
                        // Later calls do nothing and return false, so the caller must stop on the
                        // first true.
                        break;
                }
                return jobDone;
            }
        }

        /// <summary>
        /// Runs one false-signal command on a Flex device. It first reads the device distance unit,
        /// then converts the requested distance into that unit. After sending the command it polls
        /// the command mailbox until its error byte is 0, then reads the result byte from the info
        /// mailbox.
        /// </summary>
        class falseSignalManagerFlex
        {
            /// <summary>
            /// Starts by reading the device unit. DoJob is meant to be called until it returns
            /// true, and later calls in done return false.
            /// </summary>
            States state = States.unit;
            NetCommWrapper commServer;
            falseSignalCmdsFlex action;
            CommPacket comm;
            RequestEchoCurvesP3 requestData;
            /// <summary>
            /// Ends up holding either a transfer status or the info error byte read at the end. The
            /// caller tells the two apart by value.
            /// </summary>
            public int CommStatus = (int)NetCommWrapper.VVOCommState.OK;
            /// <summary>
            /// Stays 0 until waitUnit succeeds. Commands are built only after that, in the command
            /// state.
            /// </summary>
            int deviceUnit = 0;
            enum States
            {
                unit,
                waitUnit,
                command,
                waitCommand,
                checkCommand,
                waitCheckCommand,
                checkStatus,
                waitCheckStatus,
                checkStatusManual,
                waitCheckStatusManual,
                done
            }

            DtmContext context;
            InstanceVariables devData;

            falseSignalCmdsFlex checkCmd;
            CommJob.TimeoutCheck timeout;

            /// <summary>
            ///   Constructor
            /// </summary>
            public falseSignalManagerFlex(NetCommWrapper commServer, RequestEchoCurvesP3 requestData, DtmContext context , InstanceVariables devData)
            {
                this.devData = devData;
                this.context = context;
                this.requestData = requestData;
                this.commServer = commServer;
                // The request value is cast directly. A value outside falseSignalCmdsFlex matches
                // no case in the command switch.
                action = (falseSignalCmdsFlex) requestData.FalseSignalAction;
                state = States.unit;
            }

            /// <summary>
            ///   Execution cycle that is called frequently and executes the different
            ///   steps of the actual job.
            /// </summary>
            /// <returns>True, if the job is finished.</returns>
            public bool DoJob()
            {
                CommPacket.VvoStructElement[] cmd = null;
                bool jobDone = false;

                // The unit table is rebuilt on every call, so a change of unit table selection
                // takes effect in the next state.
                UnitList list = new UnitList(context.TypeData.UnitTableSelection);
                
                switch (state)
                {
                    //#################################################################################
                    case States.unit:
                        //pack command to expert manager	
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // The Measurement struct is read only for its first field, the device
                        // unit.
                        comm.AddParameterG3(1 , P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.Measurement , context.DeviceTypeId));
                        state = States.waitUnit;
                        break;
                    //#################################################################################
                    case States.waitUnit:
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                cmd = new CommPacket.VvoStructElement[1];
                                // Only the first field, dev, is mapped, and it is read as an
                                // unsigned 16-bit value.
                                cmd[0] = new CommPacket.VvoStructElement("dev", "UWORD");
                                comm.GetDataStructG3(1, ref cmd, false);
                                // The device unit is read before any command is sent, because
                                // every distance sent below must be in this unit.
                                deviceUnit = cmd[0].GetDataUInt16;
                                state = States.command;
                            }
                            else
                            {
                                jobDone = true;
                            }
                        }
                        break;
                    //#################################################################################
                    case States.command:
                        //pack command to expert manager	
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // Every Flex command goes to the FalseEchoFlex struct as a cmd byte
                        // followed by a distance float.
                        switch (action)
                        {
                            case falseSignalCmdsFlex.CreateFalseSignal:
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoFlex, context.DeviceTypeId));
                                cmd = new CommPacket.VvoStructElement[2];
                                cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)falseSignalCmdsFlex.CreateFalseSignal);
                                // This converts from the request unit to the device unit. For
                                // example, 2.5 in the request unit goes out as that length
                                // expressed in the device unit.
                                cmd[1] = new CommPacket.VvoStructElement("distance", "FLOAT", (float)(list.ConvertUnit(requestData.FalseSignalFunctionDistance, requestData.UnitCode, deviceUnit)));
                                break;
                            case falseSignalCmdsFlex.DeleteFalseSignal:
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoFlex, context.DeviceTypeId));
                                cmd = new CommPacket.VvoStructElement[2];
                                cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)falseSignalCmdsFlex.DeleteFalseSignal);
                                // Delete takes no distance, so 0 is sent to fill the fixed
                                // two-field structure.
                                cmd[1] = new CommPacket.VvoStructElement("distance", "FLOAT", (float)0.0);
                                break;
                            case falseSignalCmdsFlex.CreateFalseSignalUncovered:
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoFlex, context.DeviceTypeId));
                                cmd = new CommPacket.VvoStructElement[2];
                                cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)falseSignalCmdsFlex.CreateFalseSignalUncovered);
                                cmd[1] = new CommPacket.VvoStructElement("distance", "FLOAT", (float)(list.ConvertUnit(requestData.FalseSignalFunctionDistance, requestData.UnitCode, deviceUnit)));
                                break;
                            case falseSignalCmdsFlex.CreateFalseSignalCovered:
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoFlex, context.DeviceTypeId));
                                cmd = new CommPacket.VvoStructElement[2];
                                cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)falseSignalCmdsFlex.CreateFalseSignalCovered);
                                cmd[1] = new CommPacket.VvoStructElement("distance", "FLOAT", (float)(list.ConvertUnit(requestData.FalseSignalFunctionDistance, requestData.UnitCode, deviceUnit)));
                                break;
                        }
                        // checkCmd is stored, but this class never reads it.
                        checkCmd = action;
                        // The command struct is written before the wait. The reply only tells
                        // whether the transfer worked, and completion is checked through the
                        // mailbox afterwards.
                        comm.SetDataStructG3(1, ref cmd);
                        state = States.waitCommand;
                        timeout = new TimeoutCheck(60);
                        break;
                    //#################################################################################
                    case States.waitCommand:
                        // A transfer error in the command reply ends the manager with that status.
                        // There is no mailbox check in that case.
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                state = States.checkCommand;
                            }
                            else
                            {
                                jobDone = true;
                            }
                        }
                    break;    
                    //#################################################################################
                    case States.checkCommand:
                        //pack command to expert manager
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // The same FalseEchoFlex struct is read back to see whether the device has
                        // finished the command.
                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoFlex, context.DeviceTypeId));
                        state = States.waitCheckCommand;
                        break;
                    //#################################################################################
                    case States.waitCheckCommand:
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                cmd = new CommPacket.VvoStructElement[1];
                                cmd[0] = new CommPacket.VvoStructElement("error", "UBYTE");
                                comm.GetDataStructG3(1, ref cmd, false);
                                // A nonzero error byte means the command is still pending, so the
                                // mailbox is read again with no time limit. A transfer error
                                // leaves the state unchanged and the same packet is polled again.
                                if (cmd[0].GetDataByte == 0)
                                {
                                    state = States.checkStatus;
                                }
                                else
                                {
                                    state = States.checkCommand;
                                }
                            }
                        }
                        break;
                     //#################################################################################
                    case States.checkStatus:
                        //pack command to expert manager
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // Once the command has finished, the info struct holds its result.
                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoFlexInfo, context.DeviceTypeId));
                        state = States.waitCheckStatus;
                        break;
                    //#################################################################################
                    case States.waitCheckStatus:
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                cmd = new CommPacket.VvoStructElement[1];
                                cmd[0] = new CommPacket.VvoStructElement("error", "UBYTE");
                                comm.GetDataStructG3(1, ref cmd, false);
                                // A nonzero info byte is passed up as CommStatus. The caller turns
                                // 1, 2 and 3 into user texts.
                                if (cmd[0].GetDataByte == 0)
                                {
                                     // A zero info byte is success, and CommStatus keeps the OK
                                     // from this read.
                                     state = States.done;
                                     jobDone = true;
                                }
                                else
                                {
                                    state = States.done;
                                    // last Error
                                    CommStatus = cmd[0].GetDataByte;
                                    jobDone = true;
                                }
                            }
                        }
                        break;

                    //#################################################################################
                    case States.done:
                        break;
                }
                return jobDone;
            }
        }

        /// <summary>
        /// Runs one false-signal command on a Puls device, or synchronizes the manual false echo
        /// list with the download list. The sync reads the device list, matches entries by id, and
        /// then works in three passes: edit the changed ones, delete the device entries that are
        /// not in the download list, and add the download entries that are not on the device. Each
        /// step sends one command, and the status is polled before the next step.
        /// </summary>
        class falseSignalManagerPuls
        {
            /// <summary>
            /// Starts by reading the device unit, then branches on action into either a single
            /// command or the list sync.
            /// </summary>
            States state = States.unit;
            NetCommWrapper commServer;
            /// <summary>
            /// Chosen in the constructor. The sync switches it once, to DeleteAllManualFalseEchos,
            /// when older firmware has an unmatched device entry.
            /// </summary>
            falseSignalCmdsPuls action;
            CommPacket comm;
            RequestEchoCurvesP3 requestData;
            public int CommStatus = (int)NetCommWrapper.VVOCommState.OK;
            /// <summary>
            /// Device unit code from the Measurement read. Commands convert their values either
            /// from unit 45 or from the request unit into this unit's HART code.
            /// </summary>
            int deviceUnit = 0;
            enum States
            {
                unit,
                waitUnit,
                command,
                waitCommand,
                checkStatus,
                waitCheckStatus,
                checkStatusManual,
                waitCheckStatusManual,
                uploadEcho,
                waitUploadEcho,
                addEcho,
                waitAddEcho,
                falseEchosUpload,
                editFalseEcho,
                checkEditFalseEcho,
                checkDeleteFalseEcho,
                checkAddFalseEcho,
                waitFalseEcho,
                done
            }

            DtmContext context;
            InstanceVariables devData;

            /// <summary>
            /// Set through SetEchoDataForDownload. The sync states read its count and entries, so
            /// it must be set before falseEchosUpload is reached.
            /// </summary>
            FalseSignalsDataP3 downloadEchos;
            int echoNo;
            int dnEchoNo;

            /// <summary>
            /// One flag per download entry. True means no edit is needed or the edit has already
            /// been sent. False means an edit command is still due.
            /// </summary>
            bool[] EditEchoDnList;
            /// <summary>
            /// One flag per device entry. True means it matched a download id or has already been
            /// deleted. False means it is still to be deleted.
            /// </summary>
            bool[] UsedFalseEchoList;
            /// <summary>
            /// One flag per download entry. True means it matched a device id or has already been
            /// added. False means it is still to be added.
            /// </summary>
            bool[] UsedFalseEchoDnList;

            /// <summary>
            /// The command whose status waitCheckStatus is checking. It decides whether that state
            /// ends the job or moves on to addEcho.
            /// </summary>
            falseSignalCmdsPuls checkCmd;
            /// <summary>
            /// Loader for the device's manual list. It is created only for the sync.
            /// </summary>
            falseEchoLoader falseEchoUpload;
            /// <summary>
            /// Snapshot of the device list taken when the loader finishes. Its indices are the
            /// device-entry indices used by UsedFalseEchoList.
            /// </summary>
            FalseEchoUpload[] falseEchoList;
            CommJob.TimeoutCheck timeout;
            /// <summary>
            /// Name of the pass that sent the pending command. waitCheckStatusManual switches on it
            /// to return to the right pass.
            /// </summary>
            string stateStr = "";

            /// <summary>
            ///   Constructor
            /// </summary>
            public falseSignalManagerPuls(NetCommWrapper commServer , RequestEchoCurvesP3 requestData, DtmContext context, InstanceVariables devData)
            {
                this.devData = devData;
                this.context = context;
                this.requestData = requestData;
                this.commServer = commServer;
                // A download request always becomes the list sync, whatever FalseSignalAction
                // says.
                if (requestData.FalseEchosDownload)
                {
                    action = falseSignalCmdsPuls.EditManualFalseEcho;
                }
                else
                {
                    // Any other request action is cast directly. A value outside
                    // falseSignalCmdsPuls matches no case in the command switch.
                    action = (falseSignalCmdsPuls)requestData.FalseSignalAction;
                }
                // echoNo indexes the bulk re-add after a delete-all. dnEchoNo is the shared cursor
                // of the edit, delete and add passes.
                echoNo = 0; //for download false echoes
                dnEchoNo = 0; //for download/upload false echoes
                state = States.unit;
                downloadEchos = null;
            }

            /// <summary>
            /// The Puls branch of CommJobFalseSignalP3 calls this right after construction when
            /// FalseEchosDownload is set.
            /// </summary>
            public void SetEchoDataForDownload(FalseSignalsDataP3 echos)
            {
                downloadEchos = echos;
            }
            
            /// <summary>
            ///   Execution cycle that is called frequently and executes the different
            ///   steps of the actual job.
            /// </summary>
            /// <returns>True, if the job is finished.</returns>
            public bool DoJob()
            {
                CommPacket.VvoStructElement[] cmd = null;
                bool jobDone = false;

                // Used to turn deviceUnit into a HART unit code and to convert request distances
                // into the device unit.
                UnitList list = new UnitList(context.TypeData.UnitTableSelection);
                switch (state)
                {
                    //#################################################################################
                    case States.unit:
                        //pack command to expert manager	
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // The same unit read as in the Flex manager, and it must finish before any
                        // command is built.
                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.Measurement, context.DeviceTypeId));
                        state = States.waitUnit;
                        break;
                    //#################################################################################
                    case States.waitUnit:
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                cmd = new CommPacket.VvoStructElement[1];
                                cmd[0] = new CommPacket.VvoStructElement("dev", "UWORD");
                                comm.GetDataStructG3(1, ref cmd, false);
                                deviceUnit = cmd[0].GetDataUInt16;
                                state = States.command;
                            }
                            else
                            {
                                // Canceled
                                jobDone = true;
                            }
                        }
                        break;
                    //#################################################################################
                    case States.command:
                        //pack command to expert manager	
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // For EditManualFalseEcho no packet data is set. The packet created above
                        // is replaced before its first use.
                        switch (action)
                        {
                            // Extend and create use the FalseEchoList struct with a distance
                            // converted from the request unit. Delete and delete-all use the
                            // gradient struct with only a cmd byte.
                            case falseSignalCmdsPuls.ExtendFalseSignal:
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoList, context.DeviceTypeId));
                                cmd = new CommPacket.VvoStructElement[2];
                                cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)falseSignalCmdsPuls.ExtendFalseSignal);
                                cmd[1] = new CommPacket.VvoStructElement("distance", "FLOAT", (float)(list.ConvertUnit(requestData.FalseSignalFunctionDistance, requestData.UnitCode, deviceUnit)));
                                break;
                            case falseSignalCmdsPuls.CreateFalseSignal:
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoList, context.DeviceTypeId));
                                cmd = new CommPacket.VvoStructElement[2];
                                cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)falseSignalCmdsPuls.CreateFalseSignal);
                                cmd[1] = new CommPacket.VvoStructElement("distance", "FLOAT", (float)(list.ConvertUnit(requestData.FalseSignalFunctionDistance, requestData.UnitCode, deviceUnit)));
                                break;
                            case falseSignalCmdsPuls.DeleteFalseSignal:
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoGradient, context.DeviceTypeId));
                                cmd = new CommPacket.VvoStructElement[1];
                                cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)falseSignalCmdsPuls.DeleteFalseSignal);
                                break;
                            // Region delete converts both ends from the request unit. For example,
                            // RangeFrom 1 and RangeTo 3 in the request unit go out as those two
                            // lengths expressed in the device unit.
                            case falseSignalCmdsPuls.DeleteRegion:
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoRegion, context.DeviceTypeId));
                                cmd = new CommPacket.VvoStructElement[3];
                                cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)falseSignalCmdsPuls.DeleteRegion);
                                cmd[1] = new CommPacket.VvoStructElement("start", "FLOAT", (float)(list.ConvertUnit(requestData.FalseSignalFunctionRangeFrom, requestData.UnitCode, deviceUnit)));
                                cmd[2] = new CommPacket.VvoStructElement("end", "FLOAT", (float)(list.ConvertUnit(requestData.FalseSignalFunctionRangeTo, requestData.UnitCode, deviceUnit)));
                                break;
                            case falseSignalCmdsPuls.DeleteAllManualFalseEchos:
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoGradient, context.DeviceTypeId));
                                cmd = new CommPacket.VvoStructElement[1];
                                cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)falseSignalCmdsPuls.DeleteAllManualFalseEchos);
                                break;
                            case falseSignalCmdsPuls.EditManualFalseEcho:
                                falseEchoUpload = new falseEchoLoader(commServer, context);
                                state = States.falseEchosUpload;
                                break;
                        }
                        // The sync starts by reading the device list instead of sending a command.
                        // All other actions send cmd and wait for the command reply.
                        if (action == falseSignalCmdsPuls.EditManualFalseEcho)
                        { 
                            state = States.falseEchosUpload;
                        }
                        else
                        { 
                            checkCmd = action;
                            // The struct is written only for single commands. checkCmd records
                            // which one, so waitCheckStatus knows what follows.
                            comm.SetDataStructG3(1, ref cmd);
                            state = States.waitCommand;
                        }
                        // This single timeout covers the status polling of the whole sequence that
                        // follows, including every edit, delete and add step of a sync. It is not
                        // restarted per echo.
                        timeout = new TimeoutCheck(60);
                    break;
                    //#############################################################################
                    case States.falseEchosUpload:
                        // The loader is pumped once per call and runs its own prepare, poll and
                        // read cycle.
                        if (falseEchoUpload.DoJob())
                        { 
                            // The flags are built once the device list is known. An empty download
                            // list gives zero-length edit and add flags.
                            falseEchoList = falseEchoUpload.Echos;
                            // The flags are sized from the current lists. Edit and add flags are
                            // indexed by download entry, and used flags by device entry.
                            EditEchoDnList = new bool[downloadEchos.FalseSignalsCount];
                            UsedFalseEchoList = new bool[falseEchoList.Length];
                            UsedFalseEchoDnList = new bool[downloadEchos.FalseSignalsCount];
                            state = States.editFalseEcho;
                        }
                    break;
                    //#############################################################################
                    case States.editFalseEcho:
                        // A download entry starts as "no edit needed" and is flagged for editing
                        // only when an id match differs in begin, end or amplitude. An entry with
                        // no id match is left for the add pass.
                        for (int i = dnEchoNo; i < downloadEchos.FalseSignalsCount; i++)
                        {
                            EditEchoDnList[i] = true;
                            for (int j = 0; j<falseEchoList.Length; j++)
                            { 
                                // Example: download ids 1 and 2 against device ids 2 and 5. Id 1
                                // finds no match and is left for the add pass. Id 2 is compared.
                                // Device id 5 is never marked as used, so it is deleted in the
                                // delete pass.
                                if (downloadEchos.FalseSignalDataP3[i].IdNr == falseEchoList[j].ManualFalseEchoID)
                                {
                                    UnitList unitList = new UnitList(context.TypeData.UnitTableSelection);
                                    // Device values are converted from the device unit into unit
                                    // 45 before they are compared, because the download values are
                                    // held in unit 45.
                                    int uploadUnit = unitList.GetHartUnit(devData.Variables["DeviceUnit"].ValueInt);
                                    // The values are compared as text with three decimals, so
                                    // differences below that resolution count as equal. For
                                    // example, 1.2341 and 1.2344 both give "1.234", and no edit is
                                    // sent.
                                    string uploadBegin = UnitConversionTable.ConvertUnit(falseEchoList[j].ManualFalseEchoBeginning, uploadUnit, 45, null).ToString("0.000");
                                    string uploadEnd = UnitConversionTable.ConvertUnit(falseEchoList[j].ManualFalseEchoEnding, uploadUnit, 45, null).ToString("0.000");
                                    if (
                                        downloadEchos.FalseSignalDataP3[i].Begin.ToString("0.000") != uploadBegin ||
                                        downloadEchos.FalseSignalDataP3[i].End.ToString("0.000") != uploadEnd ||
                                        downloadEchos.FalseSignalDataP3[i].Amplitude != falseEchoList[j].ManualFalseEchoAmplitude
                                       )
                                    {
                                        EditEchoDnList[i] = false;
                                    }
                                    UsedFalseEchoList[j] = true;
                                    UsedFalseEchoDnList[i] = true;
                                    // Only the first device entry with the same id is paired. A
                                    // duplicate id on the device stays unused and is deleted in
                                    // the delete pass.
                                    break;
                                }
                            }
                        }
                        // Set when any device entry is unmatched. Only the older-firmware branch
                        // below reads it.
                        bool deleteFalseEcho = false;
                        for (int i = dnEchoNo; i < falseEchoList.Length; i++)
                        {
                            if (!UsedFalseEchoList[i])
                            {
                                deleteFalseEcho = true;
                                break;
                            }
                        }
// Restarted #2059
                        DeviceVersionInfo deviceVersion = new DeviceVersionInfo(devData.GetVariable("FirmwareVersion").ValueStr, true);
                        if (
                            (deviceVersion.Composite == new DeviceVersionInfo(4,4,0,0).Composite && devData.GetVariable("BuildNumber").ValueInt >=4) ||
                            deviceVersion.Composite > new DeviceVersionInfo(4,4,0,0).Composite
                           )
                        {
                            state = States.checkEditFalseEcho;
                        }
                        else
                        {
                            if (deleteFalseEcho)
                            {
                                // Reuses the command state. Delete-all then goes through
                                // waitCommand and waitCheckStatus, where checkCmd and
                                // FalseEchosDownload send it on to addEcho.
                                action = falseSignalCmdsPuls.DeleteAllManualFalseEchos;
                                state = States.command;
                            }
                            else
                            {
                                state = States.checkEditFalseEcho;
                            }
                        }
// End #2059
                    break;
                    //#############################################################################
                    case States.checkEditFalseEcho:
						stateStr = "edit";
                        // An empty download list skips the edit pass and moves straight to the
                        // delete pass.
                        if (EditEchoDnList.Length != 0)
                        {
                            // One command is built per visit. The loop stops at the first entry
                            // still to be edited and leaves dnEchoNo on it. When nothing is left,
                            // dnEchoNo ends on the last index, whose flag is true, and the pass
                            // ends.
                            for (int i = dnEchoNo; i < downloadEchos.FalseSignalsCount; i++)
                            {
                                if (!EditEchoDnList[i])
                                {
                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseSignalCmdEditManualFalseEcho, context.DeviceTypeId));
                                    cmd = new CommPacket.VvoStructElement[5];
                                    cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", ((byte)falseSignalCmdsPuls.EditManualFalseEcho));
                                    // A Puls edit puts the id second, before start, end and amp.
                                    cmd[1] = new CommPacket.VvoStructElement("id", "UBYTE", ((byte)downloadEchos.FalseSignalDataP3[i].IdNr));
                                    // Download values are held in unit 45 and are converted into
                                    // the device's HART unit before sending.
                                    cmd[2] = new CommPacket.VvoStructElement("start", "FLOAT", ((float)(UnitConversionTable.ConvertUnit((double)downloadEchos.FalseSignalDataP3[i].Begin, 45, list.GetHartUnit(deviceUnit), null))));
                                    cmd[3] = new CommPacket.VvoStructElement("end", "FLOAT", ((float)(UnitConversionTable.ConvertUnit((double)downloadEchos.FalseSignalDataP3[i].End, 45, list.GetHartUnit(deviceUnit), null))));
                                    cmd[4] = new CommPacket.VvoStructElement("amp", "UBYTE", ((byte)downloadEchos.FalseSignalDataP3[i].Amplitude));
                                    comm.SetDataStructG3(1, ref cmd);
                                    dnEchoNo = i;
                                    break;
                                }
                                dnEchoNo = i;
                            }
                            if (!EditEchoDnList[dnEchoNo])
                            {
                                // The entry is marked done before waiting, so the next visit moves
                                // past it.
                                EditEchoDnList[dnEchoNo] = true;
                                state = States.waitFalseEcho;
                            } else {
                                // The cursor is reset because the delete pass indexes the device
                                // list, not the download list.
                                dnEchoNo = 0;
                                state = States.checkDeleteFalseEcho;
                            }
                        } else {
                            dnEchoNo = 0;
                            state = States.checkDeleteFalseEcho;
                        }
                    break;
                    //#############################################################################
                    case States.checkDeleteFalseEcho:
						stateStr = "delete";
                        // An empty device list skips the delete pass.
                        if (UsedFalseEchoList.Length != 0)
                        {
                            for (int i = dnEchoNo; i < falseEchoList.Length; i++)
                            {
                                if (!UsedFalseEchoList[i])
                                {
                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseSignalCmdDeleteManualFalseEcho, context.DeviceTypeId));
                                    cmd = new CommPacket.VvoStructElement[5];
                                    cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", ((byte)falseSignalCmdsPuls.DeleteManualFalseEcho));
                                    // The device's id and amplitude are passed as read, without a
                                    // byte cast.
                                    cmd[1] = new CommPacket.VvoStructElement("id", "UBYTE", falseEchoList[i].ManualFalseEchoID);
                                    // The device entries are sent back with their own values and
                                    // no conversion, because they already came from the device in
                                    // its unit.
                                    cmd[2] = new CommPacket.VvoStructElement("start", "FLOAT", falseEchoList[i].ManualFalseEchoBeginning);
                                    cmd[3] = new CommPacket.VvoStructElement("end", "FLOAT", falseEchoList[i].ManualFalseEchoEnding);
                                    cmd[4] = new CommPacket.VvoStructElement("amp", "UBYTE", falseEchoList[i].ManualFalseEchoAmplitude);
                                    comm.SetDataStructG3(1, ref cmd);
                                    dnEchoNo = i;
                                    break;
                                }
                                dnEchoNo = i;
                            }
                            if (!UsedFalseEchoList[dnEchoNo])
                            {
                                UsedFalseEchoList[dnEchoNo] = true;
                                state = States.waitFalseEcho;
                            } else {
                                // The cursor is reset for the add pass, which indexes the download
                                // list again.
                                dnEchoNo = 0;
                                state = States.checkAddFalseEcho;
                            }
                        } else {
                            dnEchoNo = 0;
                            state = States.checkAddFalseEcho;
                        }
                    break;
                    //#############################################################################
                    case States.checkAddFalseEcho:
						stateStr = "add";
                        // An empty download list ends the sync here with jobDone.
                        if (UsedFalseEchoDnList.Length != 0)
                        {
                            for (int i = dnEchoNo; i < downloadEchos.FalseSignalsCount; i++)
                            {
                                if (!UsedFalseEchoDnList[i])
                                {
                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseSignalCmdAddManualFalseEcho, context.DeviceTypeId));
                                    // An add sends no id, only four fields.
                                    cmd = new CommPacket.VvoStructElement[4];
                                    cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", ((byte)falseSignalCmdsPuls.AddManualFalseEcho));
                                    cmd[1] = new CommPacket.VvoStructElement("start", "FLOAT", ((float)(UnitConversionTable.ConvertUnit((double)downloadEchos.FalseSignalDataP3[i].Begin, 45, list.GetHartUnit(deviceUnit), null))));
                                    cmd[2] = new CommPacket.VvoStructElement("end", "FLOAT", ((float)(UnitConversionTable.ConvertUnit((double)downloadEchos.FalseSignalDataP3[i].End, 45, list.GetHartUnit(deviceUnit), null))));
                                    cmd[3] = new CommPacket.VvoStructElement("amp", "UBYTE", ((byte)downloadEchos.FalseSignalDataP3[i].Amplitude));
                                    comm.SetDataStructG3(1, ref cmd);
                                    dnEchoNo = i;
                                    break;
                                }
                                dnEchoNo = i;
                            }
                            if (!UsedFalseEchoDnList[dnEchoNo])
                            {
                                UsedFalseEchoDnList[dnEchoNo] = true;
                                state = States.waitFalseEcho;
                            } else {
                                // Every download entry is now on the device, so the sync is
                                // complete.
                                state = States.done;
                                jobDone = true;
                            }
                        } else {
                            state = States.done;
                            jobDone = true;
                        }
                    break;
                    //#############################################################################
                    case States.waitFalseEcho:
                        // No timeout is checked while the command reply is pending.
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                state = States.checkStatusManual;
                            }
                            else
                            {
                                state = States.done;
                                jobDone = true;
                            }
                        }
                    break;
                    //#################################################################################
                    case States.checkStatusManual:
                        //pack command to expert manager
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // The status comes from the same upload info struct that the loader polls.
                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoUploadInfo, context.DeviceTypeId));
                        state = States.waitCheckStatusManual;
                    break;
                    //#################################################################################
                    case States.waitCheckStatusManual:
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                cmd = new CommPacket.VvoStructElement[3];
                                cmd[0] = new CommPacket.VvoStructElement("state", "UBYTE");
                                cmd[1] = new CommPacket.VvoStructElement("cmd", "UBYTE");
                                cmd[2] = new CommPacket.VvoStructElement("error", "UBYTE");
                                comm.GetDataStructG3(1, ref cmd, false);
                                // A state byte of 1 means the device is still working, so polling
                                // goes on until it clears or the shared timeout runs out. After a
                                // timeout the error byte decides how to continue.
                                if ((cmd[0].GetDataByte == 1)&&(!timeout.TimeOver))
                                {
                                    state = States.checkStatusManual;
                                }
                                else
                                {
                                    if (cmd[2].GetDataByte == 0)
                                    {
                                        switch (stateStr)
                                        {
                                            case "edit":
                                                // The pass continues while the cursor is before the
                                                // last index. At the last index the cursor is reset
                                                // and the next pass starts, so with a single entry
                                                // one command completes the pass.
                                                if (dnEchoNo < EditEchoDnList.Length - 1)
                                                {
                                                    state = States.checkEditFalseEcho;
                                                }
                                                else
                                                {
                                                    dnEchoNo = 0;
                                                    state = States.checkDeleteFalseEcho;
                                                }
                                            break;
                                            case "delete":
                                                // Example: three device entries, with only entry 1
                                                // unmatched. The command for entry 1 leaves dnEchoNo
                                                // at 1, which is below 2, so checkDeleteFalseEcho
                                                // runs again. It finds entries 1 and 2 flagged, ends
                                                // on 2 and starts the add pass.
                                                if (dnEchoNo < UsedFalseEchoList.Length - 1)
                                                {
                                                    state = States.checkDeleteFalseEcho;
                                                }
                                                else
                                                {
                                                    dnEchoNo = 0;
                                                    state = States.checkAddFalseEcho;
                                                }
                                            break;
                                            case "add":
                                                // The same rule applies to the add pass, except that
                                                // reaching the last index ends the sync.
                                                if (dnEchoNo < UsedFalseEchoDnList.Length - 1)
                                                {
                                                    state = States.checkAddFalseEcho;
                                                }
                                                else
                                                {
                                                    state = States.done;
                                                    jobDone = true;
                                                }
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // A nonzero error byte stops the sync with status 128, and
                                        // later passes are skipped.
                                        CommStatus = 128;
                                        // this mailbox is not implemented in the target device,
                                        jobDone = true;
                                    }
                                }
                            }
                        }
                    break;
                    //#################################################################################
                    case States.waitCommand:
                        // Only single commands and delete-all pass through here. The sync passes
                        // use waitFalseEcho instead.
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                state = States.checkStatus;
                            }
                            else
                            {
                                jobDone = true;
                            }
                        }
                        break;
                    //#################################################################################
                    case States.checkStatus:
                        //pack command to expert manager
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // Single commands are checked through the upload info struct, just like
                        // the sync steps.
                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoUploadInfo, context.DeviceTypeId));
                        state = States.waitCheckStatus;
                        break;
                    //#################################################################################
                    case States.waitCheckStatus:
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                cmd = new CommPacket.VvoStructElement[3];
                                cmd[0] = new CommPacket.VvoStructElement("state", "UBYTE");
                                cmd[1] = new CommPacket.VvoStructElement("cmd", "UBYTE");
                                cmd[2] = new CommPacket.VvoStructElement("error", "UBYTE");
                                comm.GetDataStructG3(1, ref cmd, false);
                                // The shared timeout started in the command state limits this
                                // polling. Once it runs out, the error byte alone decides.
                                if ((cmd[0].GetDataByte == 1)&&(!timeout.TimeOver))
                                {
                                    state = States.checkStatus;
                                }
                                else
                                {
                                    if (cmd[2].GetDataByte == 0)
                                    {
                                        // After delete-all, the whole download list is re-added
                                        // only for a download request. A plain delete-all from the
                                        // user ends here.
                                        if (checkCmd == falseSignalCmdsPuls.DeleteAllManualFalseEchos)
                                        {
                                            // #2059
                                            if (requestData.FalseEchosDownload)
                                            {
                                                state = States.addEcho;
                                            }
                                            else
                                            {
                                                state = States.done;
                                                jobDone = true;
                                            }
                                        }
                                        else if (checkCmd == falseSignalCmdsPuls.AddManualFalseEcho)
                                        {
                                            // Each successful add returns here through
                                            // checkStatus. This repeats until echoNo reaches the
                                            // download count.
                                            state = States.addEcho;
                                        }
                                        else
                                        {
                                            // Every other single command ends after one successful
                                            // status check.
                                            state = States.done;
                                            jobDone = true;
                                        }
                                    }
                                    else
                                    {
                                        CommStatus = 128;
                                        // this mailbox is not implemented in the target device (apparently CC30 or CC31 device)
                                        jobDone = true;
                                    }
                                }
                            }
                        }
                        break;
                     //#################################################################################
                    case States.addEcho:
                        // The re-add converts every entry from unit 45 into the device unit, one
                        // command per entry, in list order.
                        if (echoNo < downloadEchos.FalseSignalsCount)
                        {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseSignalCmdAddManualFalseEcho, context.DeviceTypeId));
                            cmd = new CommPacket.VvoStructElement[4];
                            cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", ((byte)falseSignalCmdsPuls.AddManualFalseEcho));
                            cmd[1] = new CommPacket.VvoStructElement("start", "FLOAT", ((float)(UnitConversionTable.ConvertUnit((double)downloadEchos.FalseSignalDataP3[echoNo].Begin, 45, list.GetHartUnit(deviceUnit), null))));
                            cmd[2] = new CommPacket.VvoStructElement("end", "FLOAT", ((float)(UnitConversionTable.ConvertUnit((double)downloadEchos.FalseSignalDataP3[echoNo].End, 45, list.GetHartUnit(deviceUnit), null))));
                            cmd[3] = new CommPacket.VvoStructElement("amp", "UBYTE", ((byte)downloadEchos.FalseSignalDataP3[echoNo].Amplitude));
                            comm.SetDataStructG3(1, ref cmd);
                            state = States.waitAddEcho;
                        }
                        else
                        {
                            // The re-add finishes when echoNo reaches the count, and CommStatus
                            // keeps the OK from the last step. With an empty download list, this
                            // ends right after delete-all.
                            jobDone = true;
                        }
                    break;
                    //#################################################################################
                    case States.waitAddEcho:
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                // The index moves on only after a successful transfer, and the
                                // status check runs before the next add.
                                echoNo++;
                                state = States.checkStatus;
                                // Setting checkCmd to add makes waitCheckStatus return here for
                                // the next entry.
                                checkCmd = falseSignalCmdsPuls.AddManualFalseEcho;
                            }
                            else
                            {
                                jobDone = true;
                            }
                        }
                        break;
                    //#################################################################################
                    case States.done:
                        break;
                }
                return jobDone;
            }
        }

        /// <summary>
        /// This is the FMCW version of the Puls manager. It uses the single manual-echo mailbox for
        /// edit, delete and add, and it always uses the per-echo passes instead of a
        /// firmware-dependent delete-all.
        /// </summary>
        class falseSignalManagerFmcw
        {
            /// <summary>
            /// Same flow as the Puls manager: a unit read, then either one command or the list
            /// sync.
            /// </summary>
            States state = States.unit;
            NetCommWrapper commServer;
            /// <summary>
            /// Set once in the constructor and never switched to a delete-all, so the sync always
            /// uses the three passes.
            /// </summary>
            falseSignalCmdsFmcw action;
            CommPacket comm;
            RequestEchoCurvesP3 requestData;
            public int CommStatus = (int)NetCommWrapper.VVOCommState.OK;
            int deviceUnit = 0;
            enum States
            {
                unit,
                waitUnit,
                command,
                waitCommand,
                checkStatus,
                waitCheckStatus,
                checkStatusManual,
                waitCheckStatusManual,
                uploadEcho,
                waitUploadEcho,
                addEcho,
                waitAddEcho,
                falseEchosUpload,
                editFalseEcho,
                checkEditFalseEcho,
                checkDeleteFalseEcho,
                checkAddFalseEcho,
                waitFalseEcho,
                done
            }

            DtmContext context;
            InstanceVariables devData;

            /// <summary>
            /// Must be set through SetEchoDataForDownload before the sync reaches falseEchosUpload.
            /// The sync states read its count and entries without a null check.
            /// </summary>
            FalseSignalsDataP3 downloadEchos;
            int echoNo;
            int dnEchoNo;

            bool[] EditEchoDnList;
            bool[] UsedFalseEchoList;
            bool[] UsedFalseEchoDnList;

            falseSignalCmdsFmcw checkCmd;
            falseEchoLoaderFmcw falseEchoUploadFmcw;
            FalseEchoUpload[] falseEchoList;
            CommJob.TimeoutCheck timeout;
            string stateStr = "";

            /// <summary>
            ///   Constructor
            /// </summary>
            public falseSignalManagerFmcw(NetCommWrapper commServer , RequestEchoCurvesP3 requestData, DtmContext context, InstanceVariables devData)
            {
                this.devData = devData;
                this.context = context;
                this.requestData = requestData;
                this.commServer = commServer;
                if (requestData.FalseEchosDownload)
                {
                    action = falseSignalCmdsFmcw.EditManualFalseEcho;
                }
                else
                {
                    // The request value is cast directly. A value outside falseSignalCmdsFmcw,
                    // such as one only valid for Puls, matches no case in the command switch.
                    action = (falseSignalCmdsFmcw)requestData.FalseSignalAction;
                }
                echoNo = 0; //for download false echoes
                dnEchoNo = 0; //for download/upload false echoes
                state = States.unit;
                downloadEchos = null;
            }

            /// <summary>
            /// The FMCW branch of CommJobFalseSignalP3 calls this right after construction when
            /// FalseEchosDownload is set.
            /// </summary>
            public void SetEchoDataForDownload(FalseSignalsDataP3 echos)
            {
                downloadEchos = echos;
            }
            
            /// <summary>
            ///   Execution cycle that is called frequently and executes the different
            ///   steps of the actual job.
            /// </summary>
            /// <returns>True, if the job is finished.</returns>
            public bool DoJob()
            {
                CommPacket.VvoStructElement[] cmd = null;
                bool jobDone = false;

                // Used to turn deviceUnit into a HART unit code and to convert request distances.
                UnitList list = new UnitList(context.TypeData.UnitTableSelection);
                switch (state)
                {
                    //#################################################################################
                    case States.unit:
                        //pack command to expert manager	
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.Measurement, context.DeviceTypeId));
                        state = States.waitUnit;
                        break;
                    //#################################################################################
                    case States.waitUnit:
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                cmd = new CommPacket.VvoStructElement[1];
                                cmd[0] = new CommPacket.VvoStructElement("dev", "UWORD");
                                comm.GetDataStructG3(1, ref cmd, false);
                                deviceUnit = cmd[0].GetDataUInt16;
                                state = States.command;
                            }
                            else
                            {
                                // Canceled
                                jobDone = true;
                            }
                        }
                        break;
                    //#################################################################################
                    case States.command:
                        //pack command to expert manager	
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // Create, extend and delete use the FalseEchoList struct. Region delete
                        // uses the single manual echo struct with five fields.
                        switch (action)
                        {
                            case falseSignalCmdsFmcw.ExtendFalseSignal:
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoList, context.DeviceTypeId));
                                cmd = new CommPacket.VvoStructElement[2];
                                cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)falseSignalCmdsFmcw.ExtendFalseSignal);
                                cmd[1] = new CommPacket.VvoStructElement("distance", "FLOAT", (float)(list.ConvertUnit(requestData.FalseSignalFunctionDistance, requestData.UnitCode, deviceUnit)));
                                break;
                            case falseSignalCmdsFmcw.CreateFalseSignal:
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoList, context.DeviceTypeId));
                                cmd = new CommPacket.VvoStructElement[2];
                                cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)falseSignalCmdsFmcw.CreateFalseSignal);
                                cmd[1] = new CommPacket.VvoStructElement("distance", "FLOAT", (float)(list.ConvertUnit(requestData.FalseSignalFunctionDistance, requestData.UnitCode, deviceUnit)));
                                break;
                            case falseSignalCmdsFmcw.DeleteFalseSignal:
                                // Unlike Puls, a delete goes to the FalseEchoList struct and keeps
                                // a distance field.
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoList, context.DeviceTypeId));
                                cmd = new CommPacket.VvoStructElement[2];
                                cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)falseSignalCmdsFmcw.DeleteFalseSignal);
                                // Delete takes no distance. 0 fills the fixed two-field structure.
                                cmd[1] = new CommPacket.VvoStructElement("distance", "FLOAT", 0.0);
                                break;
                            // #2281 start
                            case falseSignalCmdsFmcw.DeleteRegion:
                                // for FMCW we use the existing false echoes with amp = 0
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoManualSingle, context.DeviceTypeId));
                                cmd = new CommPacket.VvoStructElement[5];
                                cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)falseSignalCmdsFmcw.DeleteRegion);
                                cmd[1] = new CommPacket.VvoStructElement("start", "FLOAT", (float)(list.ConvertUnit(requestData.FalseSignalFunctionRangeFrom, requestData.UnitCode, deviceUnit)));
                                cmd[2] = new CommPacket.VvoStructElement("end", "FLOAT", (float)(list.ConvertUnit(requestData.FalseSignalFunctionRangeTo, requestData.UnitCode, deviceUnit)));
                                cmd[3] = new CommPacket.VvoStructElement("amp", "UBYTE", (byte)(0));
                                // Region delete sends id 0 in the last field.
                                cmd[4] = new CommPacket.VvoStructElement("id", "UBYTE", (byte)(0));
                                break;
                            // #2281 end
                            case falseSignalCmdsFmcw.EditManualFalseEcho:
                                falseEchoUploadFmcw = new falseEchoLoaderFmcw(commServer, context);
                                state = States.falseEchosUpload;
                                break;
                        }
                        if (action == falseSignalCmdsFmcw.EditManualFalseEcho)
                        { 
                            state = States.falseEchosUpload;
                        }
                        else
                        { 
                            checkCmd = action;
                            comm.SetDataStructG3(1, ref cmd);
                            state = States.waitCommand;
                        }
                        // One timeout covers the status polling of the single command or of the
                        // whole sync. It is not restarted for each echo.
                        timeout = new TimeoutCheck(60);
                    break;
                    //#############################################################################
                    case States.falseEchosUpload:
                        // The FMCW loader is pumped once per call until it reports done.
                        if (falseEchoUploadFmcw.DoJob())
                        { 
                            falseEchoList = falseEchoUploadFmcw.Echos;
                            // Flags are sized from the current lists, as in the Puls manager. An
                            // empty download list gives zero-length edit and add flags.
                            EditEchoDnList = new bool[downloadEchos.FalseSignalsCount];
                            UsedFalseEchoList = new bool[falseEchoList.Length];
                            UsedFalseEchoDnList = new bool[downloadEchos.FalseSignalsCount];
                            state = States.editFalseEcho;
                        }
                    break;
                    //#############################################################################
                    case States.editFalseEcho:
                        for (int i = dnEchoNo; i < downloadEchos.FalseSignalsCount; i++)
                        {
                            EditEchoDnList[i] = true;
                            for (int j = 0; j<falseEchoList.Length; j++)
                            { 
                                // Matching follows the Puls rules. An id pairs with the first
                                // device entry that carries it, and begin and end are compared at
                                // three decimals in unit 45.
                                if (downloadEchos.FalseSignalDataP3[i].IdNr == falseEchoList[j].ManualFalseEchoID)
                                {
                                    UnitList unitList = new UnitList(context.TypeData.UnitTableSelection);
                                    P3Functions iCScommand = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                                    // The name of the unit variable comes from the device
                                    // functions, because FMCW devices do not all use "DeviceUnit".
                                    int uploadUnit = unitList.GetHartUnit(devData.Variables[iCScommand.GetParNameDeviceUnit()].ValueInt);
                                    string uploadBegin = UnitConversionTable.ConvertUnit(falseEchoList[j].ManualFalseEchoBeginning, uploadUnit, 45, null).ToString("0.000");
                                    string uploadEnd = UnitConversionTable.ConvertUnit(falseEchoList[j].ManualFalseEchoEnding, uploadUnit, 45, null).ToString("0.000");
                                    if (
                                        downloadEchos.FalseSignalDataP3[i].Begin.ToString("0.000") != uploadBegin ||
                                        downloadEchos.FalseSignalDataP3[i].End.ToString("0.000") != uploadEnd ||
                                        downloadEchos.FalseSignalDataP3[i].Amplitude != falseEchoList[j].ManualFalseEchoAmplitude
                                       )
                                    {
                                        EditEchoDnList[i] = false;
                                    }
                                    UsedFalseEchoList[j] = true;
                                    UsedFalseEchoDnList[i] = true;
                                    break;
                                }
                            }
                        }
                        // The download list is always synchronized echo by echo, whatever the
                        // firmware version.
                        state = States.checkEditFalseEcho; // #2059 for FMCW we direct go through the check state
                    break;
                    //#############################################################################
                    case States.checkEditFalseEcho:
						stateStr = "edit";
                        if (EditEchoDnList.Length != 0)
                        {
                            for (int i = dnEchoNo; i < downloadEchos.FalseSignalsCount; i++)
                            {
                                if (!EditEchoDnList[i])
                                {
                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                    // Edit, delete and add all use the single manual echo struct
                                    // with five fields, in the order cmd, start, end, amp, id.
                                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoManualSingle, context.DeviceTypeId));
                                    //#2281 for FMCW we have to set a new transaction
                                    cmd = new CommPacket.VvoStructElement[5];
                                    cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", ((byte)falseSignalCmdsFmcw.EditManualFalseEcho));
                                    // Start and end are converted from unit 45 into the device's
                                    // HART unit.
                                    cmd[1] = new CommPacket.VvoStructElement("start", "FLOAT", ((float)(UnitConversionTable.ConvertUnit((double)downloadEchos.FalseSignalDataP3[i].Begin, 45, list.GetHartUnit(deviceUnit), null))));
                                    cmd[2] = new CommPacket.VvoStructElement("end", "FLOAT", ((float)(UnitConversionTable.ConvertUnit((double)downloadEchos.FalseSignalDataP3[i].End, 45, list.GetHartUnit(deviceUnit), null))));
                                    cmd[3] = new CommPacket.VvoStructElement("amp", "UBYTE", ((byte)downloadEchos.FalseSignalDataP3[i].Amplitude));
                                    // Edit identifies the echo to change by its id.
                                    cmd[4] = new CommPacket.VvoStructElement("id", "UBYTE", ((byte)downloadEchos.FalseSignalDataP3[i].IdNr));
                                    comm.SetDataStructG3(1, ref cmd);
                                    dnEchoNo = i;
                                    break;
                                }
                                dnEchoNo = i;
                            }
                            if (!EditEchoDnList[dnEchoNo])
                            {
                                EditEchoDnList[dnEchoNo] = true;
                                state = States.waitFalseEcho;
                            } else {
                                dnEchoNo = 0;
                                state = States.checkDeleteFalseEcho;
                            }
                        } else {
                            dnEchoNo = 0;
                            state = States.checkDeleteFalseEcho;
                        }
                    break;
                    //#############################################################################
                    case States.checkDeleteFalseEcho:
						stateStr = "delete";
                        // An empty device list skips the delete pass.
                        if (UsedFalseEchoList.Length != 0)
                        {
                            for (int i = dnEchoNo; i < falseEchoList.Length; i++)
                            {
                                if (!UsedFalseEchoList[i])
                                {
                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoManualSingle, context.DeviceTypeId));
                                    cmd = new CommPacket.VvoStructElement[5];
                                    cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", ((byte)falseSignalCmdsFmcw.DeleteManualFalseEcho));
                                    // The device values are sent back as read, without conversion,
                                    // and the id field names the echo to delete.
                                    cmd[1] = new CommPacket.VvoStructElement("start", "FLOAT", falseEchoList[i].ManualFalseEchoBeginning);
                                    cmd[2] = new CommPacket.VvoStructElement("end", "FLOAT", falseEchoList[i].ManualFalseEchoEnding);
                                    cmd[3] = new CommPacket.VvoStructElement("amp", "UBYTE", falseEchoList[i].ManualFalseEchoAmplitude);
                                    cmd[4] = new CommPacket.VvoStructElement("id", "UBYTE", falseEchoList[i].ManualFalseEchoID);
                                    comm.SetDataStructG3(1, ref cmd);
                                    dnEchoNo = i;
                                    break;
                                }
                                dnEchoNo = i;
                            }
                            if (!UsedFalseEchoList[dnEchoNo])
                            {
                                UsedFalseEchoList[dnEchoNo] = true;
                                state = States.waitFalseEcho;
                            } else {
                                dnEchoNo = 0;
                                state = States.checkAddFalseEcho;
                            }
                        } else {
                            dnEchoNo = 0;
                            state = States.checkAddFalseEcho;
                        }
                    break;
                    //#############################################################################
                    case States.checkAddFalseEcho:
						stateStr = "add";
                        // An empty download list ends the sync here.
                        if (UsedFalseEchoDnList.Length != 0)
                        {
                            for (int i = dnEchoNo; i < downloadEchos.FalseSignalsCount; i++)
                            {
                                if (!UsedFalseEchoDnList[i])
                                {
                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoManualSingle, context.DeviceTypeId));
                                    cmd = new CommPacket.VvoStructElement[5];
                                    cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", ((byte)falseSignalCmdsFmcw.AddManualFalseEcho));
                                    cmd[1] = new CommPacket.VvoStructElement("start", "FLOAT", ((float)(UnitConversionTable.ConvertUnit((double)downloadEchos.FalseSignalDataP3[i].Begin, 45, list.GetHartUnit(deviceUnit), null))));
                                    cmd[2] = new CommPacket.VvoStructElement("end", "FLOAT", ((float)(UnitConversionTable.ConvertUnit((double)downloadEchos.FalseSignalDataP3[i].End, 45, list.GetHartUnit(deviceUnit), null))));
                                    cmd[3] = new CommPacket.VvoStructElement("amp", "UBYTE", ((byte)downloadEchos.FalseSignalDataP3[i].Amplitude));
                                    // A new echo is sent with id 0, so the device gives it an id.
                                    cmd[4] = new CommPacket.VvoStructElement("id", "UBYTE", ((byte)0)); // #2281 we set the id to 0 for FMCW
                                    comm.SetDataStructG3(1, ref cmd);
                                    dnEchoNo = i;
                                    break;
                                }
                                dnEchoNo = i;
                            }
                            if (!UsedFalseEchoDnList[dnEchoNo])
                            {
                                UsedFalseEchoDnList[dnEchoNo] = true;
                                state = States.waitFalseEcho;
                            } else {
                                state = States.done;
                                jobDone = true;
                            }
                        } else {
                            state = States.done;
                            jobDone = true;
                        }
                    break;
                    //#############################################################################
                    case States.waitFalseEcho:
                        // No timeout is checked while the command reply is pending.
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                state = States.checkStatusManual;
                            }
                            else
                            {
                                state = States.done;
                                jobDone = true;
                            }
                        }
                    break;
                    //#################################################################################
                    case States.checkStatusManual:
                        //pack command to expert manager
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // #2281 for FMCW use false echo mailbox with list size 0
                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoManualSingle, context.DeviceTypeId));
                        state = States.waitCheckStatusManual;
                    break;
                    //#################################################################################
                    case States.waitCheckStatusManual:
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                // The five fields mirror the command layout, but only the state
                                // byte decides how to go on.
                                cmd = new CommPacket.VvoStructElement[5];
                                cmd[0] = new CommPacket.VvoStructElement("state", "UBYTE");
                                cmd[1] = new CommPacket.VvoStructElement("start", "FLOAT");
                                cmd[2] = new CommPacket.VvoStructElement("end", "FLOAT");
                                cmd[3] = new CommPacket.VvoStructElement("amp", "UBYTE");
                                cmd[4] = new CommPacket.VvoStructElement("id", "UBYTE");
                                comm.GetDataStructG3(1, ref cmd, false);
                                // Any nonzero state byte means the device is busy. Unlike Puls, no
                                // error byte is checked, so a finished step always moves the pass
                                // on.
                                if ((cmd[0].GetDataByte != 0)&&(!timeout.TimeOver))
                                {
                                    state = States.checkStatusManual;
                                }
                                else
                                {
                                    // The same cursor rules as in the Puls manager decide whether
                                    // a pass repeats or moves on.
                                    switch (stateStr)
                                    {
                                        case "edit":
                                            if (dnEchoNo < EditEchoDnList.Length - 1)
                                            {
                                                state = States.checkEditFalseEcho;
                                            }
                                            else
                                            {
                                                dnEchoNo = 0;
                                                state = States.checkDeleteFalseEcho;
                                            }
                                        break;
                                        case "delete":
                                            if (dnEchoNo < UsedFalseEchoList.Length - 1)
                                            {
                                                state = States.checkDeleteFalseEcho;
                                            }
                                            else
                                            {
                                                dnEchoNo = 0;
                                                state = States.checkAddFalseEcho;
                                            }
                                        break;
                                        case "add":
                                            if (dnEchoNo < UsedFalseEchoDnList.Length - 1)
                                            {
                                                state = States.checkAddFalseEcho;
                                            }
                                            else
                                            {
                                                state = States.done;
                                                jobDone = true;
                                            }
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // A transfer error while polling ends the sync with status 128.
                                CommStatus = 128;
                                jobDone = true;
                            }
                        }
                    break;
                    //#################################################################################
                    case States.waitCommand:
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                state = States.checkStatus;
                            }
                            else
                            {
                                jobDone = true;
                            }
                        }
                        break;
                    //#################################################################################
                    case States.checkStatus:
                        //pack command to expert manager
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // #2281 for FMCW we have to check against the false echo and/or region mailboxes
                        if (action == falseSignalCmdsFmcw.DeleteRegion)
                            comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoManualSingle, context.DeviceTypeId));
                        else
                            comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoList, context.DeviceTypeId));
                        state = States.waitCheckStatus;
                        break;
                    //#################################################################################
                    case States.waitCheckStatus:
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                // #2281
                                cmd = new CommPacket.VvoStructElement[2];
                                cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE");
                                cmd[1] = new CommPacket.VvoStructElement("distance", "FLOAT");
                                // The reply is read in the cmd-plus-distance layout, and only cmd
                                // decides.
                                comm.GetDataStructG3(1, ref cmd, false);
                                // #2281 for FMW we use the cmd attribute to check status
                                if ((cmd[0].GetDataByte != 0)&&(!timeout.TimeOver))
                                {
                                    state = States.checkStatus;
                                }
                                else
                                {
                                     // Both completion and timeout end here, and CommStatus keeps
                                     // the OK from this read.
                                     state = States.done;
                                     jobDone = true;
                                }
                            }
                        }
                        break;
                     //#################################################################################
                    case States.addEcho:
                        // The re-add converts every download entry from unit 45 into the device
                        // unit and sends them one by one in list order.
                        if (echoNo < downloadEchos.FalseSignalsCount)
                        {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseSignalCmdAddManualFalseEcho, context.DeviceTypeId));
                            cmd = new CommPacket.VvoStructElement[4];
                            cmd[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", ((byte)falseSignalCmdsFmcw.AddManualFalseEcho));
                            cmd[1] = new CommPacket.VvoStructElement("start", "FLOAT", ((float)(UnitConversionTable.ConvertUnit((double)downloadEchos.FalseSignalDataP3[echoNo].Begin, 45, list.GetHartUnit(deviceUnit), null))));
                            cmd[2] = new CommPacket.VvoStructElement("end", "FLOAT", ((float)(UnitConversionTable.ConvertUnit((double)downloadEchos.FalseSignalDataP3[echoNo].End, 45, list.GetHartUnit(deviceUnit), null))));
                            cmd[3] = new CommPacket.VvoStructElement("amp", "UBYTE", ((byte)downloadEchos.FalseSignalDataP3[echoNo].Amplitude));
                            comm.SetDataStructG3(1, ref cmd);
                            state = States.waitAddEcho;
                        }
                        else
                        {
                            jobDone = true;
                        }
                    break;
                    //#################################################################################
                    case States.waitAddEcho:
                        if (comm.PollAsync())
                        {
                            CommStatus = comm.GetCommStatus();
                            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                echoNo++;
                                state = States.checkStatus;
                                checkCmd = falseSignalCmdsFmcw.AddManualFalseEcho;
                            }
                            else
                            {
                                jobDone = true;
                            }
                        }
                        break;
                    //#################################################################################
                    case States.done:
                        break;
                }
                return jobDone;
            }
        }
    }
}
