/*
 * Downloads a device's writable parameters to a Met sensor by stepping a state machine once per
 * doJob call. It reads the device change counters first and uses them, with per-variable modified
 * flags, to decide which parameters are sent. It then sends the global parameters, then the EB,
 * FB, AB, MB and TB block parameters, the linearisation tables, a device trend start and
 * post-download special parameters. It finishes by running an upload job whose variables replace
 * devData. The block helpers share the comm packet and the StateInitialized flag, so only one
 * helper may be in progress at a time.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
    using System;
    using System.Collections;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.Text;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    /// <summary>
    /// CommJob for download parameter to a Met sensor.
    /// </summary>
    public class CommJobDownloadMetV2 : CommJob
    {
        #region Variable
        /// <summary>
        /// Current step of the state machine; doJob reads it on every call and each case sets the
        /// next value.
        /// </summary>
        protected States state;
        /// <summary>
        /// Status of the most recently polled packet; GetSpecificData compares it with OK to choose
        /// between the result and the error branch.
        /// </summary>
        protected int commStatus;
        protected string deviceName;
        /// <summary>
        /// Work list of upDownloadItem entries for the step in progress; each init state clears it
        /// before refilling it through getDownloadItemList.
        /// </summary>
        protected ArrayList items;

        /// <summary>
        /// Holds one integer per TB block read in waitActionTB; an entry whose reply status is not
        /// 0 keeps the array default of 0.
        /// </summary>
        private int[] tbList;
        private DtmMethodArgument argA;
        private MetScanPrMethods met5Methods;
        /// <summary>
        /// Number of the linearisation table being handled; it starts at 128 and is raised by one
        /// per table until it reaches LtCount + 127.
        /// </summary>
        private int lintabNr;
        /// <summary>
        /// Deadline stored as an OLE Automation date, so it can be compared with
        /// DateTime.Now.ToOADate() in waitBaseDataFbTime.
        /// </summary>
        private double waitTime;

        // parameter in the fb block
        private const string fbBaseParameter = "FbType;" +
                                               "FbApplicationType;" +
                                               "FbSensorType;" +
                                               "FbSourceBlock;" +
                                               "FbSourceBlock2;" +
                                               "FbSourceType;" +
                                               "FbSourceType2;" +
                                               "FbValueSel;" +
                                               "FbValue2Sel;" +
                                               "FbUnitSel;" +
                                               "FbScalingUnitSel;" +
                                               "FbScalingFormat;";

        /// <summary>
        /// Change counters read from the device in waitBaseData; block and group counters whose
        /// IsEqual is false cause their parameters to be downloaded, and the lintab and
        /// post-download functions receive the whole list.
        /// </summary>
        protected DtmLibrary.ChangeCounterArrayList changeCounters;

        protected CommPacket comm;
        protected InstanceVariables devData;
        /// <summary>
        /// Copy of the device data taken when the job is created, rebuilt from the serialized form
        /// of devData.
        /// </summary>
        protected InstanceVariables devDataOld;
        protected Parameters parList;
        protected Transactions transactionsList;
        private SpecialCommFunctionLintable lintab;
        protected DtmContext context;
        /// <summary>
        /// Two-phase flag shared by DownloadBlockParameter and the MB and trend-stop helpers: false
        /// means the next call builds and starts a packet, true means it polls that packet. It is
        /// set back to false once a poll completes.
        /// </summary>
        protected bool StateInitialized = false;

        protected SpecialCommFunctionChangeCounterMetV2 changeCounterLoader;
        protected SpecialCommFunctionFileLoader fileLoader;
        protected ArrayList postReadActions;
        private CommJobUploadMetV2 reloadJob;
        private SpecialCommFunctionPostDownloadMETV2 specialPostDownloads;
        private SpecialCommFunctionStartDeviceTrendMETV2 startDeviceTrend;
        protected SpecialCommFunctionModificationDate modificationDate;
        /// <summary>
        /// Names of the global parameters chosen for download, as "Name" or "Name;blockNo"; it is
        /// passed to the reload upload job.
        /// </summary>
        protected ArrayList changedParameterList;
        /// <summary>
        /// Set from context.OnlineInfo.SilDevice in notStarted; it is passed to IsSilCpuParameter
        /// to leave out some AB blocks.
        /// </summary>
        private bool isSil = false;

        /// <summary>
        /// One-based FB block number for the base-data phase; it is advanced one block at a time up
        /// to MaxFbCount.
        /// </summary>
        private int fbDownloadNo = 1;

        /// <summary>
        /// Steps in execution order; the integer values also serve as progress step IDs in
        /// progressData, so the names used with AddStep must stay distinct.
        /// </summary>
        protected enum States : int
        {
            notStarted,

            waitBaseData,

            standardParameter,
            waitStandardParameter,
            actionTB,
            waitActionTB,

            initBlockParameterEB,

            initBaseDataFB,
            waitBaseDataFB,
            waitBaseDataFbTime,

            initBlockParameterFB,

            initBlockParameterAB,

            initBlockParameterMB,
            initBlockParameterTB,

            waitBlockParameterEB,
            waitBlockParameterFB,
            waitBlockParameterAB,
            waitBlockParameterMB,
            waitBlockParameterTB,

            initTrendStopCondition,

            initDnDeactivateMB,
            initDnActivateMB,

            initLinTable,
            waitLinTable,

            postDownloadSpecialParameters,
            waitPostDownloadSpecialParameters,

            initStartDeviceTrend,
            waitStartDeviceTrend,
            
            reload,
            waitReload,
            doneOk,
            doneError
        }
        #endregion

        #region ConstructorAndLinks
        /// <summary>
        /// Keeps references to the caller's variable, parameter and transaction sets; later steps
        /// write changes into devData. lintabNr starts at the first table number, 128.
        /// </summary>
        public CommJobDownloadMetV2(JobRequestData initData, NetCommWrapper commServer, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData, ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList, DeviceDescription.Transactions transactionsList, DtmContext context, Text.TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = initData.JobType;
            state = States.notStarted;
            deviceName = "";
            this.devData = devData;
            // Round trip through Serialize and DeSerialize to get a separate InstanceVariables
            // object holding the current values.
            devDataOld = Variables.InstanceVariables.DeSerialize(devData.Serialize());
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            this.lintab = null;
            lintabNr = 128;
            items = new ArrayList();
            this.changedParameterList = new ArrayList();

            isSil = false;
		}
        #endregion

        #region JobFunctions
        /// <summary>
        /// Runs one step per call and returns; the caller repeats the call until jobDone is set. A
        /// wait state that is still busy leaves state unchanged, so the same case runs again on the
        /// next call.
        /// </summary>
        protected override void doJob()
        {
            // Checked before every step, so a release request stops the job at the next call
            // whatever the current state.
            if (releaseRequest == true)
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
                    #region notStarted
                    case States.notStarted:
                        // Registers weighted progress steps keyed by state number; states with no
                        // step of their own use these IDs in GetProgressInfo calls.
                        progressData.StartPerc = 10;
                        progressData.AddStep((int)States.notStarted, 5, dictionary.Text("sample_sId_69"));
                        progressData.AddStep((int)States.waitBaseData, 5, dictionary.Text("sample_sId_69"));
                        progressData.AddStep((int)States.waitStandardParameter, 30, dictionary.Text("sample_sId_69"));
                        ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                        progressData.AddStep((int)States.waitLinTable, 10, dictionary.Text("4204"));
                        progressData.AddStep((int)States.waitReload, 10, dictionary.Text("103"));

                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                        // The change-counter function runs in upload mode, because the counters
                        // are read from the device before anything is written.
                        changeCounterLoader = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SpecialCommFunctionChangeCounterMetV2(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);

                        if (context.OnlineInfo.SilDevice == 1) this.isSil = true;

                        state = States.waitBaseData;
                        break;
                    #endregion

                    case States.waitBaseData:
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                        // The loader advances by one step per DoJob call; the job waits here until
                        // its CommFunctionState reports done.
                        changeCounterLoader.DoJob();
                        if (changeCounterLoader.CommFunctionState == JobStates.done)
                        {
                            if (changeCounterLoader.Success == true)
                            {
                                changeCounters = changeCounterLoader.ChangeCounterList;
                                state = States.standardParameter;
                            }
                            else
                            {
                                // The error text is "E", the loader's status code, a newline and
                                // its message, the same pattern as the other failure branches.
                                lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
                                state = States.doneError;
                            }
                        }
                        break;

                    #region standardParameter
                    case States.standardParameter:
                        // Global (non-block) parameters: the two-argument overload passes blType
                        // "" and fills changedParameterList with the names it picks.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                        items.Clear(); getDownloadItemList(items, changedParameterList);
                        for (int i = 0; i < items.Count; i++)
                        {
                            upDownloadItem item = (upDownloadItem)items[i];
							VvoTransaction vvoTrans = item.LinkedTransaction as VvoTransaction;

							if (item.ParIsListed == false)
							{
                                // The packet index is the item's position in the sorted list;
                                // waitStandardParameter uses CommIndex to fetch each parameter's
                                // status.
                                item.CommIndex = i;
								comm.AddParameter(item.CommIndex, vvoTrans.Number, vvoTrans.Escape == 1, item.VvoIndex);
								item.SetDownloadData(comm, devData, parList, items);
							}

                        }


                        state = States.waitStandardParameter;
                        break;
                    #endregion

                    #region waitStandardParameter
                    case States.waitStandardParameter:
                        // Progress inside this step follows the packet's own progress value rather
                        // than a fixed 0.5.
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync() == true)
                        {
                            commStatus = comm.GetCommStatus();
                            // A VVOErrorCode status still counts as a finished download: only the
                            // parameters with a non-zero status are logged, and the job goes on.
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK || commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                            {
                                if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                                {
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        upDownloadItem item = (upDownloadItem)items[i];
                                        if (comm.GetParameterStatus(item.CommIndex) != 0)
                                        {
                                            string err = item.GetErrorInfo(comm, parList, context, devData, dictionary, transactionsList);
                                            // GetErrorInfo may return an empty string, and an
                                            // empty entry is not added to the error log.
                                            if (err != "") errorLogger.Add(err);
                                        }
                                    }
                                }
                                argA = new DtmMethodArgument(devData, context, dictionary);

                                met5Methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;


                                state = States.actionTB;
                                Success = true;
                            }
                            else
                            {
                                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                state = States.doneError;
                            }

                        }
                        break;
                    #endregion

                    case States.actionTB:
                        // With no TB blocks the TB read is skipped and block downloads start at
                        // once.
                        if (devData.GetVariable("MaxTbCount").ValueInt > 0)
                        {
                            this.tbList = new int[devData.GetVariable("MaxTbCount").ValueInt];
                            met5Methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
                            argA = new DtmMethodArgument(devData, context, dictionary);

                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                            for (int blNo = 0; blNo < devData.GetVariable("MaxTbCount").ValueInt; blNo++)
                            {
                                // One entry per TB block, using the block number as packet index
                                // and the index bytes "blNo,1".
                                comm.AddParameter(blNo, 135, true, CommJob.IndexBytes(blNo.ToString() + ",1"));
                            }
                            state = States.waitActionTB;
                        }
                        else
                        {
                            state = States.initBlockParameterEB;
                        }
                        break;

                    case States.waitActionTB:
                        if (comm.PollAsync() == true)
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK || commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                            {
                                for (int blNo = 0; blNo < devData.GetVariable("MaxTbCount").ValueInt; blNo++)
                                {
                                    // Only entries with status 0 are stored, so a failed single
                                    // entry does not fail the job.
                                    if (comm.GetParameterStatus(blNo) == 0)
                                    {
                                        this.tbList[blNo] = comm.GetDataInt(blNo);
                                    }
                                }
                                state = States.initBlockParameterEB;
                            }
                            else
                            {
                                state = States.doneError;
                            }
                        }
                        break;

                    #region Block parameter

                    case States.initBlockParameterEB:
                        // blType is declared here and reassigned by the later block cases, which
                        // share the switch scope.
                        string blType = "EB";

                        MetScanPrMethods met5Methods0 = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;

                        items.Clear();
                        // EB blocks are numbered from 1 to MaxEbCount inclusive.
                        for (int blNo = 1; blNo <= devData.GetVariable("MaxEbCount").ValueInt; blNo++)
                        {
                            // The argument is built from the FB item number for the same block
                            // number, and IsMstActive checks it.
                            argA = new DtmMethodArgument(devData, context, dictionary, met5Methods0.ItemNoFromBlockNo(blNo, "FB", context.DeviceTypeId), parList);
                            // Blocks 16 and 17 are included whether or not IsMstActive returns
                            // true.
                            if (blNo == 16 || blNo == 17 || met5Methods0.IsMstActive(argA) == true)
                            {
                                if (devData.GetVariable("EbType", blType, blNo) != null)
                                {
                                    getDownloadItemList(blType, blNo, items);
                                    {
                                        // For each included EB block, the FB change counter of the
                                        // block named by argA.BlockNo gets the offline value -1.
                                        InstanceVariable fbChangeCounter = devData.GetVariable("FbChangeCounter", "FB", argA.BlockNo);
                                        if (fbChangeCounter != null)
                                        {
                                            fbChangeCounter.SetOfflineValue(-1);
                                        }
                                    }
                                }
                            }
                        }
                        // When no EB parameter needs sending, the wait state is skipped and the
                        // job goes straight to the FB base data.
                        if (items.Count > 0) state = States.waitBlockParameterEB;
                        else state = States.initBaseDataFB;
                        break;

                    case States.initBaseDataFB:
                        blType = "FB";

                        items.Clear();

                        met5Methods0 = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
                        // Base data is sent one FB block at a time, restricted by the onlyParName
                        // filter to the parameters in fbBaseParameter.
                        argA = new DtmMethodArgument(devData, context, dictionary, met5Methods0.ItemNoFromBlockNo(fbDownloadNo, "FB", context.DeviceTypeId), parList);
                        getDownloadItemList(blType, fbDownloadNo, items, fbBaseParameter, "", null);

                        if (items.Count > 0)
                        {
                            state = States.waitBaseDataFB;
                        }
                        else
                        {
                            // A block with nothing to send moves on to the next one; after block
                            // MaxFbCount the full FB download starts without the 5 s pause.
                            if (fbDownloadNo >= devData.GetVariable("MaxFbCount").ValueInt)
                            {
                                state = States.initBlockParameterFB;
                            }
                            else
                            {
                                state = States.initBaseDataFB;
                                fbDownloadNo++;
                            }
                        }
                        break;

                    case States.waitBaseDataFB:
                        if (this.DownloadBlockParameter() == true)
                        {
                            if (fbDownloadNo >= devData.GetVariable("MaxFbCount").ValueInt)
                            {
                                // After the last base-data block the job waits 5 seconds, as an
                                // OLE Automation date deadline, before sending the other FB
                                // parameters.
                                waitTime = (DateTime.Now).AddSeconds(5).ToOADate();
                                state = States.waitBaseDataFbTime;
                            }
                            else
                            {
                                state = States.initBaseDataFB;
                                fbDownloadNo++;
                            }
                        }
                        break;

                    case States.waitBaseDataFbTime:
                        // The wait is done by polling: each call compares the current time with
                        // the deadline and otherwise does nothing.
                        if (DateTime.Now.ToOADate() > waitTime) state = States.initBlockParameterFB;
                        break;
                    
                    case States.initBlockParameterFB:
                        blType = "FB";

                        items.Clear();

                        met5Methods0 = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
                        for (int blNo = 1; blNo <= devData.GetVariable("MaxFbCount").ValueInt; blNo++)
                        {
                            argA = new DtmMethodArgument(devData, context, dictionary, met5Methods0.ItemNoFromBlockNo(blNo, "FB", context.DeviceTypeId), parList);
                            if (met5Methods0.IsMstActive(argA) == true)
                            {
                                // The withoutParName filter leaves out the base parameters already
                                // sent, and only blocks for which IsMstActive is true are
                                // included.
                                getDownloadItemList(blType, blNo, items, "", fbBaseParameter, null);
                            }
                        }
                        if (items.Count > 0) state = States.waitBlockParameterFB;
                        else state = States.initBlockParameterAB;
                        break;

                    case States.initBlockParameterAB:
                        blType = "AB";

                        MetScanPrMethods met5Methods1 = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;

                        items.Clear();
                        for (int blNo = 1; blNo <= devData.GetVariable("MaxAbCount").ValueInt; blNo++)
                        {
                            // Blocks that IsSilCpuParameter reports for the current isSil value
                            // are skipped, and the other blocks need an AbType variable to be
                            // included.
                            if (met5Methods1.IsSilCpuParameter(blType, blNo, this.isSil) == false)
                            {
                                if (devData.GetVariable("AbType", blType, blNo) != null)
                                {
                                    getDownloadItemList(blType, blNo, items);
                                }
                            }
                        }
                        if (items.Count > 0) state = States.waitBlockParameterAB;
                        else state = States.initBlockParameterMB;
                        break;

                    case States.initBlockParameterMB:
                        blType = "MB";

                        met5Methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
                        argA = new DtmMethodArgument(devData, context, dictionary);

                        items.Clear();
                        // MB blocks are downloaded only when IsCompatibleVersion("D", devData)
                        // holds; otherwise the job goes straight to TB.
                        if (met5Methods.IsCompatibleVersion("D", devData) == true)
                        {
                            for (int blNo = 1; blNo <= devData.GetVariable("MaxMbCount").ValueInt; blNo++)
                            {
                                if (devData.GetVariable("MbType", blType, blNo) != null)
                                {
                                    getDownloadItemList(blType, blNo, items);
                                }
                            }
                            // When MB items exist, the blocks are deactivated first, their
                            // parameters sent, and the list reactivated in initDnActivateMB.
                            if (items.Count > 0) state = States.initDnDeactivateMB;
                            else state = States.initBlockParameterTB;
                        }
                        else state = States.initBlockParameterTB;
                        break;

                    case States.initDnDeactivateMB:
                        // Returns true only after the deactivation packet has completed; on a
                        // failed status the helper itself sets doneError.
                        if (this.DownloadDeactivateMbBlock() == true) state = States.waitBlockParameterMB;
                        break;

                    case States.initDnActivateMB:
                        if (this.DownloadActivateMbBlock() == true) state = States.initBlockParameterTB;
                        break;

                    case States.initBlockParameterTB:
                        blType = "TB";

                        met5Methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
                        argA = new DtmMethodArgument(devData, context, dictionary);
                        items.Clear();
                        // TB blocks are numbered from 0 to MaxTbCount - 1, unlike the other block
                        // types, which start at 1.
                        for (int blNo = 0; blNo < devData.GetVariable("MaxTbCount").ValueInt; blNo++)
                        {
                            if (devData.GetVariable("TrendActive", blType, blNo) != null)
                            {
                                getDownloadItemList(blType, blNo, items);
                            }
                        }
                        if (items.Count > 0) state = States.waitBlockParameterTB;
                        else state = States.initLinTable;
                        break;

                    // All block wait states share one polling helper; the inner switch only picks
                    // the next state for each block type.
                    case States.waitBlockParameterEB:
                    case States.waitBlockParameterFB:
                    case States.waitBlockParameterAB:
                    case States.waitBlockParameterMB:
                    case States.waitBlockParameterTB:
                        if (this.DownloadBlockParameter() == true)
                        {
                            switch (state)
                            {
                                case States.waitBlockParameterEB:
                                    state = States.initBaseDataFB;
                                    break;
                                case States.waitBlockParameterFB:
                                    state = States.initBlockParameterAB;
                                    break;
                                case States.waitBlockParameterAB:
                                    state = States.initBlockParameterMB;
                                    break;
                                case States.waitBlockParameterMB:
                                    // After the MB parameters come back, the MB list is sent again
                                    // to reactivate the blocks.
                                    state = States.initDnActivateMB;
                                    break;
                                case States.waitBlockParameterTB:
                                    argA = new DtmMethodArgument(devData, context, dictionary);
                                    MetV2Functions functionNameSpace = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;
                                    // The trend stop-condition download happens only when
                                    // TrendStopConditionBreakAvailable returns true for the
                                    // device.
                                    if (functionNameSpace.TrendStopConditionBreakAvailable(argA) == true) state = States.initTrendStopCondition;
                                    else state = States.initLinTable;
                                    break;
                            }
                        }
                        break;

                    case States.initTrendStopCondition:
                        if (this.DownloadDeviceTrendStopCondition() == true)
                        state = States.initLinTable;
                        break;

                    #endregion


                    case States.initLinTable:
                        met5Methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
                        // Tables run from number 128 up to LtCount + 127; with LtCount 2 that is
                        // 128 and 129, and after 129 the job moves on to the device trend.
                        if (met5Methods.LtCount(devData) > 0)
                        {
                            // X and Y arrays come from the LT block named by the current table
                            // number, e.g. block "128" for the first table.
                            lintab = new SpecialCommFunctionLintable(
                                commServer,
                                context,
                                SpecialCommFunctions.CommFunctionOperations.download,
                                lintabNr,
                                (InstanceVariableArray)devData.Groups["LT"].Blocks[lintabNr.ToString()].Variables["LinTabX"],
                                (InstanceVariableArray)devData.Groups["LT"].Blocks[lintabNr.ToString()].Variables["LinTabY"]);

                            // A table whose change counter shows no difference is skipped without
                            // any communication.
                            if (lintab.UpDnloadRequired(changeCounters) == true)
                            {
                                state = States.waitLinTable;
                            }
                            else
                            {

                                if (lintabNr < met5Methods.LtCount(devData) + 127)
                                {
                                    lintabNr++;
                                    state = States.initLinTable;
                                }
                                else
                                {
                                    state = States.initStartDeviceTrend;
                                }
                            }
                        }
                        else state = States.initStartDeviceTrend;
                        break;

                    case States.waitLinTable:
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                        lintab.DoJob();
                        if (lintab.CommFunctionState == JobStates.done)
                        {
                            if (lintab.Success == true)
                            {
                                // On success the returned tables are stored as top-level LinTabX
                                // and LinTabY variables of devData.
                                devData.Variables["LinTabX"] = lintab.GetTableX();
                                devData.Variables["LinTabY"] = lintab.GetTableY();

                                met5Methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
                                // Same end test as initLinTable: move to the next table number
                                // while it stays below LtCount + 127.
                                if (lintabNr < met5Methods.LtCount(devData) + 127)
                                {
                                    lintabNr++;
                                    state = States.initLinTable;
                                }
                                else state = States.initStartDeviceTrend;
                            }
                            else
                            {
                                lastError = "E" + lintab.CommStatus.ToString() + "\n" + lintab.ErrorMessage;
                                state = States.doneError;
                            }
                        }
                        break;


                    case States.initStartDeviceTrend:
                        startDeviceTrend = new SpecialCommFunctionStartDeviceTrendMETV2(
                            commServer,
                            context,
                            SpecialCommFunctions.CommFunctionOperations.download,
                            devData);
                        // When no trend start is needed, the job goes straight on to the
                        // post-download special parameters.
                        if (startDeviceTrend.DownloadRequired() == true)
                        {
                            state = States.waitStartDeviceTrend;
                        }
                        else
                        {
                            state = States.postDownloadSpecialParameters;
                        }
                        break;

                    case States.waitStartDeviceTrend:
                        startDeviceTrend.DoJob();
                        if (startDeviceTrend.CommFunctionState == JobStates.done)
                        {
                            // DataLoggerActivate is reset once the trend start function is done;
                            // its Success value is not read here.
                            devData.GetVariable("DataLoggerActivate").ValueInt = 0;
                            state = States.postDownloadSpecialParameters;
                        }
                        break;
                    #region MET_5_8_Downloads
                    case States.postDownloadSpecialParameters:
						specialPostDownloads = new SpecialCommFunctionPostDownloadMETV2(
							commServer,
							context,
							SpecialCommFunctions.CommFunctionOperations.download,
							devData);
						// DownloadRequired decides from the change counters whether the special
						// post-download step has work to do.
						if (specialPostDownloads.DownloadRequired(changeCounters) == true)
						{
							state = States.waitPostDownloadSpecialParameters;
						}
						else
						{
							state = States.reload;
						}
                        break;
						case States.waitPostDownloadSpecialParameters:
						specialPostDownloads.DoJob();
						// Only completion is checked here; the job moves on to the reload whether
						// or not this step reported success.
						if (specialPostDownloads.CommFunctionState == JobStates.done)
						{
							state = States.reload;
						}
                        break;
                    #endregion MET_5.8_Downloads

                    #region Reload
                    case States.reload:
                        // The reload is an uploadGui job given the same variable set and the list
                        // of downloaded global parameters.
                        JobRequestData reload = new JobRequestData();
                        reload.JobType = JobTypes.uploadGui;

                        reloadJob = new CommJobUploadMetV2(reload, commServer, devData, parList, transactionsList, context, dictionary, changedParameterList);
                        state = States.waitReload;
                        break;

                    case States.waitReload:
                        reloadJob.DoJob();
                        // The reload's Success becomes the job's result, so a failed read-back
                        // fails the whole download.
                        if (reloadJob.JobState == JobStates.done)
                        {
                            Success = reloadJob.Success;
                            if (Success == false)
                            {
                                lastError = reloadJob.GetLastError();
                                state = States.doneError;
                            }
                            else
                            {
                                state = States.doneOk;
                                // devData is replaced by the reloaded set, which GetVariables then
                                // returns.
                                devData = reloadJob.GetVariables();
                            }
                        }
                        break;
                    #endregion Reload

                    #region done

                    case States.doneOk:
                        // Both end states set progress to 100 and jobDone; the caller stops
                        // polling once jobDone is true.
                        progress = new ProgressInfo(this.jobType, "", 100, false);
                        Success = true;
                        jobDone = true;
                        break;

                    case States.doneError:
                        progress = new ProgressInfo(this.jobType, "", 100, false);
                        Success = false;
                        jobDone = true;
                        break;
                    #endregion
                }
            }
        }
        #endregion

        #region Services
        /// <summary>
        /// return service specifig Data
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // Only an Ok status of a successful job returns the device name. A Warning status or a
            // failed job goes to the error branch together with lastError.
            if (commStatus == (int)NetCommWrapper.VVOCommState.OK && Success)
            {
                CsrUpDownload sd = new CsrUpDownload();
                sd.DeviceName = deviceName;
                res.SpecificData = sd;
            }
            else
            {
                // The error info pairs the last packet status with lastError, which may be empty
                // if the failing step did not set it.
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }
        #endregion

        #region Releasing
        /// <summary>
        /// Cancels a running linearisation table function and releases the current packet; either
        /// may be null if the job did not reach those steps.
        /// </summary>
        public override void Release()
        {
            if (lintab != null)
            {
                lintab.Cancel();
            }
            if (comm != null)
            {
                comm.Release();
            }
        }
        #endregion

        #region UpDownloadTools
        /// <summary>
        /// Global parameters: blType "" selects the top-level variables, and the names of chosen
        /// parameters go into changedParameterList.
        /// </summary>
        protected System.Collections.ArrayList getDownloadItemList(ArrayList items, ArrayList changedParameterList)
        {
            return getDownloadItemList("", 0, items, "", "", changedParameterList);

        }
        /// <summary>
        /// One block without name filters; no list of changed names is built.
        /// </summary>
        protected System.Collections.ArrayList getDownloadItemList(string blType, int blNo, ArrayList items)
        {
            return getDownloadItemList(blType, blNo, items, "", "", null);
        }


        /// <summary>
        /// Appends to items one entry per writable parameter of the chosen variable set that counts
        /// as changed, then sorts the whole list. onlyParName and withoutParName are
        /// semicolon-terminated ID lists, and "" turns a filter off. Items already in the list stay
        /// there, so calls for several blocks build one combined download.
        /// </summary>
        protected ArrayList getDownloadItemList(string blType, int blNo, ArrayList items, string onlyParName, string withoutParName, ArrayList changedParameterList)
        {
            //collect parameters to download
            InstanceVariableCollection vars;
            bool blockTypChanged = false;
            if (blType == "")
            {
                vars = devData.Variables;
            }
            else
            {
                int blIdx = -1;
                // The block's variables are found by type group and by block number as a string,
                // e.g. Groups["FB"].Blocks["3"].
                vars = devData.Groups[blType].Blocks[blNo.ToString()].Variables;
                switch (blType)
                {
                    case "EB":
                        blIdx = this.changeCounters.IndexOf(new ChangeCounter("ChangeCounterEb"));
                        break;
                    case "FB":
                        blIdx = this.changeCounters.IndexOf(new ChangeCounter("ChangeCounterFb"));
                        break;
                    case "AB":
                        blIdx = this.changeCounters.IndexOf(new ChangeCounter("ChangeCounterAb"));
                        break;
                    case "PB":
                        blIdx = this.changeCounters.IndexOf(new ChangeCounter("ChangeCounterPb"));
                        break;
                    case "MB":
                        blIdx = this.changeCounters.IndexOf(new ChangeCounter("ChangeCounterMb"));
                        break;
                    case "TB":
                        blIdx = this.changeCounters.IndexOf(new ChangeCounter("ChangeCounterTb"));
                        break;
                    default:
                        break;
                }
                // A block type whose change counter is missing or equal leaves blockTypChanged
                // false, so its parameters are sent only if flagged one by one.
                if (blIdx >= 0)
                {
                    if (((ChangeCounter)this.changeCounters[blIdx]).IsEqual() == false)
                    {
                        blockTypChanged = true;
                    }
                }
            }

            // n counts only the entries added in this call, so when several blocks are collected
            // into one list the first argument of different items can repeat.
            int n = 0;
            foreach (Variables.InstanceVariable instancePar in vars)
            {
                Parameter par = parList.Items.GetItemByName(instancePar.ID);
                // The filters use a substring search for the ID followed by ';': with onlyParName
                // = fbBaseParameter, "FbType" passes because "FbType;" occurs in the list.
                if (par != null && (onlyParName == "" || onlyParName.IndexOf(instancePar.ID + ";") >= 0) && (withoutParName == "" || withoutParName.IndexOf(instancePar.ID + ";") < 0))
                {
                    // Read-only parameters are never sent.
                    if (!(bool)par.GetPropertyValue("ReadOnly", context, devData, dictionary, "", 0, false))
                    {
                        Transaction t = transactionsList.Items.GetItemByName(par.TransactionName);
                        if (t != null)
                        {
                            if (t is VvoTransaction)
                            {
                                // ChangeCounterGroup

                                bool changed = false;
                                string ccName = (string)par.GetPropertyValue("ChangeCounterGroup", "");

                                // A parameter with its own ChangeCounterGroup follows only that
                                // counter; the block-type counter and the FDT job type apply only
                                // to parameters without a group.
                                if (ccName != "")
                                {
                                    int i = this.changeCounters.IndexOf(new ChangeCounter(ccName));
                                    if (i >= 0)
                                    {
                                        if ((changeCounters[i] as ChangeCounter).IsEqual() == false)
                                        {
                                            changed = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // Without a group, a downloadFdt job sends everything, and
                                    // otherwise a changed block-type counter marks every parameter
                                    // of a block as changed.
                                    if (this.JobType == JobTypes.downloadFdt
                                        || (this.changedParameterList == null && blockTypChanged == true)
                                        || (this.changedParameterList != null && blockTypChanged == true && blType != ""))

                                    {
                                        changed = true;
                                    }
                                    else
                                    {
                                        changed = false;
                                    }
                                }

                                // A variable flagged as modified, or with status validModified, is
                                // sent even when no counter changed.
                                if (instancePar.Modified == 1) changed = true;
                                if (instancePar.Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                                {
                                    changed = true;
                                }

                                // These checks come after the modified flags and win over them: a
                                // DownloadException of "1", or a parameter not valid for the
                                // device firmware version, is never sent.
                                ElementPropertyConst downloadException = (ElementPropertyConst)par.PropertyList.GetItemByName("DownloadException");
                                if (downloadException != null)
                                {
                                    if (downloadException.ConstValue == "1") changed = false;
                                }

                                if (par.CheckVersion(context.OnlineInfo.FirmwareVersion) == false) changed = false;

                                // Top-level parameters that carry a BlockType property are left to
                                // the block passes so they are not sent twice.
                                if (blType == "" && (string)par.GetPropertyValue("BlockType", "") != "")
                                    changed = false;
                                
                                if (changed == true)
                                {
                                    if (changedParameterList != null)
                                    {
                                        // Block parameters are recorded as "Name;blockNo", e.g.
                                        // "FbUnitSel;3", and global ones by name alone.
                                        if (blType == "") changedParameterList.Add(par.Name);
                                        else changedParameterList.Add(par.Name + ";" + blNo.ToString());
                                    }


                                    VvoTransaction vvoTrans = t as VvoTransaction;
                                    // Each index of the transaction is resolved to an integer for
                                    // this variable and block.
                                    int[] vvoIdx = new int[vvoTrans.IndexList.Length];
                                    for (int i = 0; i < vvoIdx.Length; i++)
                                    {
                                        VvoIndex idx = vvoTrans.IndexList[i];
                                        if (idx is VvoIndexRef)
                                        {
                                            vvoIdx[i] = (idx as VvoIndexRef).GetData(instancePar, devData);
                                        }
                                        else if (idx is VvoIndexEnum)
                                        {
                                            // For block 3, a BlNoOffset index gives 4, an enum
                                            // with Offset 2 gives 5, and an enum with Offset 0
                                            // gives 3.
                                            if ((idx as VvoIndexEnum).IndexType == VvoIndexEnum.IndexEnumType.BlNoOffset)
                                                vvoIdx[i] = blNo + 1;
                                            else
                                            {
                                                if ((idx as VvoIndexEnum).Offset != 0)
                                                    vvoIdx[i] = blNo + (idx as VvoIndexEnum).Offset;
                                                else
                                                    vvoIdx[i] = blNo;
                                            }
                                        }
                                        else
                                        {
                                            // Any index that is neither a reference nor an enum is
                                            // handled as a constant index.
                                            vvoIdx[i] = (idx as VvoIndexConst).IndexValue;
                                        }
                                    }


                                    upDownloadItem upDownloadPar = new upDownloadItem(n, t, vvoIdx);
                                    string postAction = (string)par.GetPropertyValue("PostReadAction", "");
                                    upDownloadPar.BlockType = blType;
                                    upDownloadPar.BlockNo = blNo;
                                    // DownloadOrder defaults to 0 when the parameter does not
                                    // define it.
                                    upDownloadPar.Order = (int)par.GetPropertyValue("DownloadOrder", 0);
                                    //Add to list
                                    items.Add(upDownloadPar);
                                    n++;
                                }
                            }
                        }
                    }
                }
            }
            // Sorting uses upDownloadItem's own comparison, and packet indexes are assigned only
            // after this, by list position.
            items.Sort();

            return items;
        }
        #endregion

        #region special_Download

        /// <summary>
        /// Returns false on the call that builds and starts the packet and on every poll that is
        /// not finished, and true once the packet completes with an accepted status. On a failed
        /// status it sets state to doneError and returns false, so the caller's next call ends the
        /// job.
        /// </summary>
        protected bool DownloadBlockParameter()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                for (int i = 0; i < items.Count; i++)
                {
                    upDownloadItem item = (upDownloadItem)items[i];
                    // Each item's packet index is its position in items; listed items get an index
                    // too but are not added themselves.
                    item.CommIndex = i;
                    if (item.ParIsListed == false)
                    {
                        VvoTransaction vvoTrans = item.LinkedTransaction as VvoTransaction;
                        comm.AddParameter(item.CommIndex, vvoTrans.Number, vvoTrans.Escape == 1, item.VvoIndex);
                        item.SetDownloadData(comm, devData, parList, items);
                    }
                }
                // The next call goes to the polling branch instead of building the packet again.
                StateInitialized = true;
                return false;
            }
            else
            {
                if (comm.PollAsync() == true)
                {
                    // The flag is cleared before the status is checked, so the next helper call
                    // starts a fresh packet whatever the result.
                    StateInitialized = false;
                    commStatus = comm.GetCommStatus();
                    // Every status whose value is not above VVOErrorCode is accepted, including
                    // partial per-parameter errors.
                    if (commStatus <= (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                    {
                        return true;
                    }
                    else
                    {
                        state = States.doneError;
                        return false;
                    }
                }
                else return false;
            }
        }


        /// <summary>
        /// Sends the MB list with the bit of every MB block in items cleared, using the same
        /// two-phase pattern and return values as DownloadBlockParameter.
        /// </summary>
        protected bool DownloadDeactivateMbBlock()
        {
            if (!StateInitialized)
            {
                // The bitmap is rebuilt from the MbList string, so clearing bits here leaves the
                // MbList variable unchanged.
                ByteArray bl = new ByteArray(devData.GetVariable("MbList").ValueStr);
                for (int i = 0; i < items.Count; i++)
                {
                    upDownloadItem item = (upDownloadItem)items[i];
                    // Block numbers start at 1 and bits at 0: block 1 clears bit 0, block 4 clears
                    // bit 3. Several items of one block clear the same bit.
                    bl.SetBit(item.BlockNo - 1, false);
                }
                
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                // A single entry at packet index 1, with the bitmap converted from hex text to
                // bytes as its data.
                comm.AddParameter(1, 156, true, IndexBytes("6,1,0"));
                byte[] ba = ByteArray.HexToBytes(bl.StringValue);
                comm.SetDataArray(1, ba);

                StateInitialized = true;
                return false;
            }
            else
            {
                if (comm.PollAsync() == true)
                {
                    StateInitialized = false;
                    commStatus = comm.GetCommStatus();
                    if (commStatus <= (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                    {
                        return true;
                    }
                    else
                    {
                        state = States.doneError;
                        return false;
                    }
                }
                else return false;
            }
        }


        /// <summary>
        /// Sends the unchanged MbList again, which sets back the bits cleared by
        /// DownloadDeactivateMbBlock; same two-phase pattern and results.
        /// </summary>
        protected virtual bool DownloadActivateMbBlock()
        {
            if (!StateInitialized)
            {
                ByteArray bl = new ByteArray(devData.GetVariable("MbList").ValueStr);
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameter(1, 156, true, IndexBytes("6,1,0"));
                byte[] ba = ByteArray.HexToBytes(bl.StringValue);
                comm.SetDataArray(1, ba);

                StateInitialized = true;
                return false;
            }
            else
            {
                if (comm.PollAsync() == true)
                {
                    StateInitialized = false;
                    commStatus = comm.GetCommStatus();
                    if (commStatus <= (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                    {
                        return true;
                    }
                    else
                    {
                        state = States.doneError;
                        return false;
                    }
                }
                else return false;
            }
        }



        /// <summary>
        /// Download all TrendStopConditions at once 
        /// </summary>
        protected virtual bool DownloadDeviceTrendStopCondition()
        {
            // Only TB blocks whose TrendStopConditionEnabled status differs from defaultData are
            // added; the block number is both the packet index and the middle index byte.
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                for (int i = 0; i < devData.GetVariable("MaxTbCount").ValueInt; i++)
                {
                    if (devData.GetVariable("TrendStopConditionEnabled", "TB", i).Status != 
                        InstanceVariables.InstanceDataStatusTypes.defaultData)
                    {
                        comm.AddParameter(i, 132, true, CommJob.IndexBytes("0," + i.ToString() + ",6"));
                        string v = devData.GetVariable("TrendStopConditionEnabled", "TB", i).ValueStr;
                        // The value is sent as the variable's string form.
                        comm.SetData(i, v);
                    }
                }
                StateInitialized = true;
                return false;
            }
            else
            {
                // Same completion rule as the other helpers: true on an accepted status, doneError
                // and false otherwise.
                if (comm.PollAsync() == true)
                {
                    StateInitialized = false;
                    commStatus = comm.GetCommStatus();
                    if (commStatus <= (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                    {
                        return true;
                    }
                    else
                    {
                        state = States.doneError;
                        return false;
                    }
                }
                else return false;
            }
        }
        #endregion special_Download

        #region InitializeVariables

        /// <summary>
        /// After a successful reload this is the uploaded variable set, otherwise the set the job
        /// was created with, with the changes made during the download.
        /// </summary>
        public override InstanceVariables GetVariables()
        {
            return devData;
        }


        /// <summary>
        /// Always reports a change, so callers take over the variables after every run of this job.
        /// </summary>
        public override bool VariablesChanged
        {
            get
            {
                return true;
            }
        }

        #endregion InitializeVariables

    }
}
