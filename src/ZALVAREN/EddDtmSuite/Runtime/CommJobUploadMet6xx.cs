/*
 * Reads a device's parameters into devData through a state machine that handles one state per
 * doJob call until jobDone is set, in doneOK, in doneError or on a release request. It reads
 * change counters, non-block parameters, block base data and the EB to TB block parameters, then,
 * as device and counters require, lin tables, files, SIL parameters, password and modification
 * date. One state builds each request into this.comm and this.items and the next decodes it by
 * position, so both must walk items in the same order. Counter comparisons against the device and
 * the devDataOld snapshot, and validation status, decide what is read.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Collections;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// An upload job on top of CommJob. All progress between calls lives in the fields below,
    /// chiefly state. The result is exposed through GetSpecificData, GetVariables and
    /// VariablesChanged. The only entry point for work is doJob, which the base class drives
    /// repeatedly until jobDone is true.
    /// </summary>
    public class CommJobUploadMet6xx : CommJob
    {
        #region States
        /// <summary>
        /// The order of declaration does not set the run order; each case in doJob names its
        /// successor. Values are also cast to int and used as progress step keys: notStarted
        /// registers steps under several wait states, and those states pass their own value to
        /// GetProgressInfo.
        /// </summary>
        private enum States
        {
            notStarted,
            waitingBaseData,
            referencedParameters,
            waitingReferencedParameters,
            standardParameter,
            waitingStandardParameter,
            /// <summary>
            /// Builds one request holding base data for all block types whose upload flag is set.
            /// </summary>
            initBlockGrunddaten,
            /// <summary>
            /// Decodes the base-data reply and rebuilds AB, MB and CB blocks from the values read.
            /// </summary>
            waitBlockGrunddaten,
            initBlockParameterEB,
            initBlockParameterFB,
            initBlockParameterAB,
            initBlockParameterPB,
            initBlockParameterMB,
            initBlockParameterCB,
            initBlockParameterTB,
            waitBlockParameterEB,
            waitBlockParameterFB,
            waitBlockParameterAB,
            waitBlockParameterTB,
            waitBlockParameterMB,
            waitBlockParameterCB,
            waitBlockParameterPB,
            /// <summary>
            /// Steps through lin tables one number per visit, starting from lintabNr.
            /// </summary>
            linTable,
            waitingLinTable,
            initFile1,
            initFile2,
            initFile3,
            waitFile1,
            waitFile2,
            waitFile3,
            /// <summary>
            /// No case in doJob handles this value or waitChange, so neither can be reached.
            /// </summary>
            initChange,
            waitChange,
            modificationDate,
            waitingModificationDate,
            checkTBSourceType,
            waitTBSourceType,
            /// <summary>
            /// Reached only for SIL devices, after file 3 has been handled and ChangeCounterFile3
            /// exists.
            /// </summary>
            initSilParameter,
            waitSilParameter,

            initPasswordVvo,
            waitingPasswordVvo,
            
            /// <summary>
            /// Runs the post-read work and closes the job successfully. It is entered from the TB
            /// wait state, the modification date steps or the reload path.
            /// </summary>
            doneOK,
            /// <summary>
            /// Terminal failure state; every error branch in doJob sets it and leaves the closing
            /// work to the next call.
            /// </summary>
            doneError
        };
        #endregion

        /// <summary>
        /// Read once per call by the switch in doJob. Each case sets the successor itself, so a
        /// state that leaves it unchanged, such as a wait state whose poll is not finished, runs
        /// again on the next call.
        /// </summary>
        private States state = States.notStarted;

        /// <summary>
        /// Holds the status of the most recent packet reply, overwritten by each wait state that
        /// polls this.comm. GetSpecificData decides between success data and error info from the
        /// last value stored. Helper jobs such as the file loader do not write it.
        /// </summary>
        private int commStatus;
        /// <summary>
        /// Returned as DeviceName in the success result. Nothing in this class assigns it after
        /// initialisation, so the result carries the empty string.
        /// </summary>
        private string deviceName = "";

        /// <summary>
        /// Number of the lin table currently handled. It starts at 128 and is raised by one per
        /// table in linTable or waitingLinTable; the highest value used is LtCount + 127.
        /// </summary>
        private int lintabNr = 128;

        /// <summary>
        /// Packet for the request in flight. Most init states replace it with a new upload packet
        /// before adding items. The wait states poll and decode it, and Release releases whichever
        /// packet it holds at that moment.
        /// </summary>
        private CommPacket comm;
        /// <summary>
        /// Starts empty and is replaced in waitingBaseData by the loader's list. Afterwards it is
        /// queried by name for the group counters of blocks, PB, files and lin tables, and doneOK
        /// copies each device value back into devData.
        /// </summary>
        private ChangeCounterArrayList changeCounters = new ChangeCounterArrayList();

        /// <summary>
        /// Items of the current request in the order they were added to this.comm. Each wait state
        /// decodes the reply by indexing into this list, so its order is the contract between the
        /// request side and the reply side.
        /// </summary>
        private ArrayList items = new ArrayList();
        /// <summary>
        /// PostReadAction names collected by both item builders, each name held once. doneOK
        /// invokes them by name in the order they were first seen.
        /// </summary>
        private ArrayList postReadActions = new ArrayList();

        /// <summary>
        /// The instance data this job fills in place. The same object comes in through the
        /// constructor, is handed to every helper job created here, and is returned by
        /// GetVariables.
        /// </summary>
        private InstanceVariables devData;
        /// <summary>
        /// Read only for per-block change counters, in the block parameter states, and for the
        /// negative-counter test in blockUploadRequired. No state writes to it.
        /// </summary>
        private InstanceVariables devDataOld;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;

        /// <summary>
        /// Reader for the current lin table. A new one is created each time linTable runs with
        /// tables present, and Release cancels whichever one is held.
        /// </summary>
        private SpecialCommFunctionLintable lintab = null;

        /// <summary>
        /// Created in notStarted with the upload operation and stepped in waitingBaseData. Its
        /// ChangeCounterList supplies this.changeCounters.
        /// </summary>
        private SpecialCommFunctionChangeCounterMet changeCounterLoader;
        /// <summary>
        /// Created only when the job is not a reload after download. It is then stepped in
        /// waitingModificationDate until done.
        /// </summary>
        private SpecialCommFunctionModificationDate modificationDate;
        /// <summary>
        /// Reassigned for each of the three files in initFile1, initFile2 and initFile3. The
        /// matching wait state steps it, and progress is taken from its Progress value.
        /// </summary>
        private SpecialCommFunctionFileLoader fileLoader;
        /// <summary>
        /// Created in checkTBSourceType and stepped in waitTBSourceType. Its Success value is never
        /// read by this class.
        /// </summary>
        private SpecialCommFunctionCheckTBSourceType checkTB;
        /// <summary>
        /// Nested password job, created only when PasswordVvoAvailable allows it.
        /// waitingPasswordVvo advances it by calling its DoJob directly.
        /// </summary>
        private CommJob vvoPasswordJob;

        /// <summary>
        /// These seven flags are set once, in waitingBaseData, from blockUploadRequired. They gate
        /// only the base-data request and its reply walk. The later per-block parameter states make
        /// their own counter and validation checks instead.
        /// </summary>
        private bool ebUploadRequired = false;
        private bool fbUploadRequired = false;
        private bool abUploadRequired = false;
        private bool pbUploadRequired = false;
        private bool mbUploadRequired = false;
        private bool cbUploadRequired = false;
        private bool tbUploadRequired = false;

        /// <summary>
        /// Ids written by a preceding download, or null for a plain upload. When it is set,
        /// checkChangeCounterAfterDownload walks it before the non-block parameters are chosen.
        /// </summary>
        private ArrayList changedParameterList;
        /// <summary>
        /// Set from changedParameterList in the constructor. When true, parameters with
        /// UploadException "2" are not read, and the modification date step, along with the
        /// corrections that follow it, is skipped.
        /// </summary>
        private bool reloadAfterDownload = false;
        /// <summary>
        /// Serial number held in devData right after PrepareForChangedSerialnumber runs. doneOK
        /// passes it to PostReadCheckSerialNumber.
        /// </summary>
        private string serialNumberOld;
        /// <summary>
        /// Set in notStarted, and only for the two device type ids checked there, from
        /// OnlineInfo.SilDevice. It steers IsSilCpuParameter in the AB walks, the route after file
        /// 3, and the fixed AB values written in doneOK.
        /// </summary>
        private bool isSil = false;

        /// <summary>
        /// Built from the context's device type id. Its MeasType picks the progress steps in
        /// notStarted and, in waitingModificationDate, whether a CommunicationHardwareSel of 0 is
        /// replaced.
        /// </summary>
        private ZalvarenSubDeviceId id;

        /// <summary>
        /// Captures everything the states need and takes the devDataOld snapshot. No device
        /// communication happens here; the first doJob call starts it.
        /// </summary>
        public CommJobUploadMet6xx(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList,
            Transactions transactionsList, DtmContext context, TextProvider dictionary, ArrayList changedParameterList)
            : base(initData, commServer, dictionary)
        {
            // The same jobType is passed to every GetProgressInfo call and every final
            // ProgressInfo.
            this.jobType = JobTypes.uploadGui;
            this.devData = devData;
            // Deep copy made by a serialise/deserialise round trip, so later edits to devData do
            // not reach it. Each per-block change counter read in this job is compared against
            // this snapshot to decide whether a block's parameters must be fetched. The snapshot
            // must be taken before the first doJob call writes anything.
            this.devDataOld = InstanceVariables.DeSerialize(devData.Serialize());

            this.parList = parList;
            this.transactionsList = transactionsList;

            this.context = context;

            lintab = null;

            this.changedParameterList = changedParameterList;
            // Any non-null list marks a reload after download, even an empty one. Only null gives
            // a plain upload.
            this.reloadAfterDownload = (changedParameterList != null);

            isSil = false;

            // ZalvarenSubDeviceId is built from the device type id string held by the context, and
            // only its MeasType is read later.
            id = new ZalvarenSubDeviceId(context.DeviceTypeId);
        }

        /// <summary>
        /// Handles exactly one state per call and returns. A wait state checks PollAsync or the
        /// helper's done state, and until that reports completion it leaves state as it is, so the
        /// same wait runs again on the next call. Decoding therefore always happens in a later call
        /// than the one that built the request.
        /// </summary>
        protected override void doJob()
        {
            // A release request ends the job on the next tick, whatever state it is in. The job is
            // marked failed and the doneError state handler never runs.
            if (this.releaseRequest)
            {
                this.state = States.doneError;
                this.lastError = "Canceled";
                this.Success = false;
                this.jobDone = true;
                return;
            }

            switch (this.state)
            {
                // Sets up progress steps, values read from OnlineInfo, the SIL limits and the
                // counter loader, and sends nothing to the device itself.
                case States.notStarted:
                    {
                        // Starts optimistic. Only doneError and the release path set Success to
                        // false.
                        this.Success = true;
                        // A fresh list is made so that actions queued on an earlier run are not
                        // repeated.
                        this.postReadActions = new ArrayList();

                        // Step weights are relative shares of the progress bar, starting at 10
                        // percent. The lin table and file 1/2 steps are added only when the
                        // measurement type is not 170.
                        this.progressData.StartPerc = 10;
                        this.progressData.AddStep((int)States.waitingBaseData, 5, this.dictionary.Text("3354"));

                        this.progressData.AddStep((int)States.waitingStandardParameter, 30, this.dictionary.Text("3354"));
                        this.progressData.AddStep((int)States.waitBlockGrunddaten, 10, this.dictionary.Text("3354"));
                        this.progressData.AddStep((int)States.waitBlockParameterEB, 2, this.dictionary.Text("3354"));
                        this.progressData.AddStep((int)States.waitBlockParameterFB, 2, this.dictionary.Text("3354"));
                        this.progressData.AddStep((int)States.waitBlockParameterAB, 2, this.dictionary.Text("3354"));
                        this.progressData.AddStep((int)States.waitBlockParameterPB, 2, this.dictionary.Text("3354"));
                        this.progressData.AddStep((int)States.waitBlockParameterMB, 2, this.dictionary.Text("3354"));
                        this.progressData.AddStep((int)States.waitBlockParameterCB, 2, this.dictionary.Text("3354"));
                        this.progressData.AddStep((int)States.waitBlockParameterTB, 2, this.dictionary.Text("3354"));

                        // Progress steps differ by measurement type. With MeasType 170 only a file
                        // 3 step is registered, under its own text id; otherwise the lin table
                        // steps and all three file steps share another text id.
                        if ((int)this.id.MeasType == 170)
                        {
                            this.progressData.AddStep((int)States.waitFile3, 5, this.dictionary.Text("7326"));
                        }
                        else
                        {
                            this.progressData.AddStep((int)States.linTable, 30, this.dictionary.Text("4204"));
                            this.progressData.AddStep((int)States.waitingLinTable, 30, this.dictionary.Text("4204"));
                            this.progressData.AddStep((int)States.waitFile1, 5, this.dictionary.Text("4359"));
                            this.progressData.AddStep((int)States.waitFile2, 5, this.dictionary.Text("4359"));
                            progressData.AddStep((int)States.waitFile3, 5, dictionary.Text("4359"));
                        }

                        // Runs before the serial number is stored in serialNumberOld.
                        // PostReadCheckSerialNumber in doneOK compares against that stored value.
                        DtmLibrary.DtmMethodsBase.PrepareForChangedSerialnumber(this.devData, this.context.OnlineInfo.SerialNumber, this.context);

                        // The firmware version from OnlineInfo is written as a string and marked
                        // validated. SubDeviceType below is only marked validated; its value is
                        // not changed here.
                        this.devData.GetVariable("FirmwareVersion").ValueStr = this.context.OnlineInfo.FirmwareVersion.ToString();
                        this.devData.GetVariable("FirmwareVersion").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                        this.devData.GetVariable("SubDeviceType").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                        // Must run after PrepareForChangedSerialnumber, so the stored value is the
                        // one doneOK compares against.
                        this.serialNumberOld = this.devData.GetVariable("Serialnumber").ValueStr;

                        // Limits are set here, before any block loop. MaxPbCount drives the PB
                        // request and the Max counts bound the block walks, so setting them later
                        // would size the loops from stale values.
                        if (this.context.DeviceTypeId == "160391" || this.context.DeviceTypeId == "161391")
                        {
                            // sil approval
                            if (context.OnlineInfo.SilDevice == 1)
                            {
                                // SIL devices get 0 PB blocks, 4 relays and 2 digital inputs, with
                                // ApprovalSil set to 1.
                                this.devData.GetVariable("ApprovalSil").ValueInt = 1;
                                this.devData.GetVariable("ApprovalSil").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                this.devData.GetVariable("MaxPbCount").ValueInt = 0;
                                this.devData.GetVariable("MaxRelaisCount").ValueInt = 4;
                                this.devData.GetVariable("MaxDigitalInputCount").ValueInt = 2;
                                this.isSil = true;
                            }
                            else
                            {
                                // Non-SIL devices of these two types get 4 PB blocks, 6 relays and
                                // 4 digital inputs, with ApprovalSil set to 0. For any other
                                // device type these limits stay as devData already held them.
                                this.devData.GetVariable("ApprovalSil").ValueInt = 0;
                                this.devData.GetVariable("ApprovalSil").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                this.devData.GetVariable("MaxPbCount").ValueInt = 4;
                                this.devData.GetVariable("MaxRelaisCount").ValueInt = 6;
                                this.devData.GetVariable("MaxDigitalInputCount").ValueInt = 4;
                                this.isSil = false;
                            }
                        }

                        // The loader gets the same devData, parameter list and transaction list.
                        // It runs over several calls in the next state rather than completing
                        // here.
                        this.changeCounterLoader = 
                            new SpecialCommFunctionChangeCounterMet(this.commServer, 
                                                                    this.context,
                                                                    SpecialCommFunctions.CommFunctionOperations.upload,
                                                                    this.devData,
                                                                    this.parList,
                                                                    this.transactionsList);
                        this.state = States.waitingBaseData;

                        break;
                    }
                // Steps the counter loader once per call and moves on only after it reports done.
                case States.waitingBaseData:
                    {
                        // The progress fraction comes from the loader itself, mapped into this
                        // state's step.
                        this.progress = this.progressData.GetProgressInfo((int)this.state, this.changeCounterLoader.Progress, this.jobType);
                        this.changeCounterLoader.DoJob();
                        // The loader runs one slice per tick; the outcome is checked only once it
                        // reports jobDone.
                        if (this.changeCounterLoader.CommFunctionState == JobStates.done)
                        {
                            if (changeCounterLoader.Success)
                            {
                                // The list is only taken on success. On failure
                                // this.changeCounters remains the empty list set at field
                                // initialisation.
                                this.changeCounters = this.changeCounterLoader.ChangeCounterList;
                       
                                this.state = States.standardParameter;
                                // These flags are computed once, from the counters just read and
                                // the current devData. They gate both the base-data request and
                                // its reply walk, so the two stay consistent only because the
                                // flags are not changed in between.
                                this.ebUploadRequired    = blockUploadRequired("EB");
                                this.fbUploadRequired    = blockUploadRequired("FB");
                                this.abUploadRequired    = blockUploadRequired("AB");
                                this.pbUploadRequired    = blockUploadRequired("PB");
                                this.tbUploadRequired    = blockUploadRequired("TB");
                                this.mbUploadRequired    = blockUploadRequired("MB");
                                this.cbUploadRequired    = blockUploadRequired("CB");

                                // Must run before standardParameter builds its item list. It marks
                                // dependent variables as defaultData, and non-validated variables are
                                // always uploaded.
                                if (this.changedParameterList != null)
                                    this.checkChangeCounterAfterDownload();

                                // Called only after the counters were read successfully.
                                this.changeCounterLoader.SetActualTimeDifference(this.devData);
                            }
                            else
                            {
                                // Errors are reported as "E" followed by the status number, a
                                // newline and the loader's message; a status of 5 would give "E5"
                                // on the first line.
                                this.lastError = "E" + this.changeCounterLoader.CommStatus.ToString() +
                                             "\n" + this.changeCounterLoader.ErrorMessage;
                                this.state = States.doneError;
                            }
                        }
                        break;
                    }
                    // Collects every non-block parameter that getUploadItemList selects and puts
                    // them all in one request. The items are added to the packet in list order,
                    // each with its own CommIndex, transaction number, escape flag and index
                    // array.
                    case States.standardParameter:
                    {
	                    this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);

                        this.items = getUploadItemList(false);
                        for (int i = 0; i < items.Count; i++)
                        {
                            upDownloadItem item = (upDownloadItem)items[i];
                            // getUploadItemList keeps only items whose transaction is a
                            // VvoTransaction, so this cast matches what was stored.
                            VvoTransaction trans = (VvoTransaction)item.LinkedTransaction;
                            comm.AddParameter(item.CommIndex,
                                                trans.Number,
                                                trans.Escape == 1,
                                                item.VvoIndex);
                        }
                        state = States.waitingStandardParameter;
                        break;
                    }
                // Polls the non-block request. Once it completes, each item writes its reply value
                // into devData.
                case States.waitingStandardParameter:
                    {
                        this.progress = this.progressData.GetProgressInfo((int)this.state, this.comm.GetProgress(), this.jobType);

                        if (this.comm.PollAsync())
                        {
                            this.commStatus = this.comm.GetCommStatus();
                            // The save-data warning is treated as success, both here and in the
                            // block states.
                            if (this.commStatus == (int)NetCommWrapper.VVOCommState.OK ||
                                this.commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                            {
                                // Items are decoded in the same order they were added, each taking
                                // its value from the packet by its own CommIndex.
                                for (int i = 0; i < this.items.Count; i++)
                                {
                                    upDownloadItem item = (upDownloadItem)this.items[i];
                                    item.SetVariables(this.comm, this.devData, this.context, this.dictionary, this.parList);
                                }

                                // Whether or not the base parameters needed a read, block base
                                // data always follows.
                                this.state = States.initBlockGrunddaten;
                            }
                            else
                            {
                                // The same "E" status, newline, text format is used by every
                                // packet failure in this job.
                                this.lastError = "E" + this.comm.GetCommStatus().ToString() + "\n" + this.comm.GetErrorText();
                                this.state = States.doneError;
                            }
                        }
                        break;
                    }
                case States.initBlockGrunddaten:
                    {
                        // itemNr is a position in this.items, and waitBlockGrunddaten reads the
                        // reply back by the same positions. Every condition and every
                        // addParameterToItemList call here must match that state's walk exactly.
                        // An extra or missing item shifts every later block onto the wrong reply
                        // value.
                        int itemNr = 0;

                        // Every later call in this state goes through this MetScanPrMethods
                        // instance, so the function namespace must resolve to that type.
                        MetScanPrMethods dtmFunctions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;

                        // List of the items which should read out from device
                        this.items.Clear();

                        // Create all Block_base data in one job
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        String blockType = "EB";
                        if (this.ebUploadRequired)
                        {
                            // EB blocks run from 1 to MaxEbCount. A block is included when it is
                            // number 16, when IsMstActive holds for the item number
                            // ItemNoFromBlockNo gives for that block number with type FB, or when
                            // it is 11..14 on one of the two device types that also get the SIL
                            // limits.
                            for (int blockNo = 1; blockNo <= this.devData.GetVariable("MaxEbCount").ValueInt; blockNo++)
                            {
                                DtmMethodArgument arg = new DtmMethodArgument(this.devData, this.context, this.dictionary, dtmFunctions.ItemNoFromBlockNo(blockNo, "FB", this.context.DeviceTypeId), this.parList);

                                if (blockNo == 16 || dtmFunctions.IsMstActive(arg) || (blockNo >= 11 && blockNo <= 14 && (this.context.DeviceTypeId == "160391" || this.context.DeviceTypeId == "161391")))
                                {
                                    if (this.devData.GetVariable("EbType", blockType, blockNo) != null)
                                    {
                                        addParameterToItemList("EbType", blockType, blockNo, itemNr++);
                                        addParameterToItemList("EbChangeCounter", blockType, blockNo, itemNr++);
                                        // IsPradRT decides whether the block sends two items or
                                        // three. The reply walk asks the same question with an
                                        // argument built the same way, so both sides agree on the
                                        // count.
                                        if (!dtmFunctions.IsPradRT(arg))
                                        {
                                            addParameterToItemList("EbUnitSel", blockType, blockNo, itemNr++);
                                        }
                                    }
                                }
                            }
                        }

                        blockType = "FB";
                        if (this.fbUploadRequired)
                        {
                            for (int blockNo = 1; blockNo <= this.devData.GetVariable("MaxFbCount").ValueInt; blockNo++)
                            {
                                DtmMethodArgument arg = new DtmMethodArgument(this.devData, this.context, this.dictionary, dtmFunctions.ItemNoFromBlockNo(blockNo, "FB", this.context.DeviceTypeId), this.parList);

                                // Active FB blocks add four items in a fixed order: type, change
                                // counter, unit and density unit. Inactive ones add none.
                                if (dtmFunctions.IsMstActive(arg))
                                {
                                    addParameterToItemList("FbType", blockType, blockNo, itemNr++);
                                    addParameterToItemList("FbChangeCounter", blockType, blockNo, itemNr++);
                                    addParameterToItemList("FbUnitSel", blockType, blockNo, itemNr++);
                                    addParameterToItemList("FbDensityUnitSel", blockType, blockNo, itemNr++);
                                }
                            }
                        }

                        blockType = "AB";
                        if (this.abUploadRequired)
                        {
                            for (int blockNo = 1; blockNo <= this.devData.GetVariable("MaxAbCount").ValueInt; blockNo++)
                            {
                                // Blocks that IsSilCpuParameter reports for the current isSil
                                // value are left out entirely. Blocks 8 to 17 add five items, with
                                // AbRelaisModeSel second; all other blocks add four. For example,
                                // block 8 starting at position 10 takes positions 10 to 14, and
                                // block 18 then starts at 15.
                                if (!dtmFunctions.IsSilCpuParameter(blockType, blockNo, this.isSil))
                                {
                                    if (this.devData.GetVariable("AbType", blockType, blockNo) != null)
                                    {
                                        addParameterToItemList("AbType", blockType, blockNo, itemNr++);
                                        if (blockNo >= 8 && blockNo < 18)
                                            addParameterToItemList("AbRelaisModeSel", blockType, blockNo, itemNr++);
                                        addParameterToItemList("AbChangeCounter", blockType, blockNo, itemNr++);
                                        addParameterToItemList("AbValueSel", blockType, blockNo, itemNr++);
                                        addParameterToItemList("AbSourceBlock", blockType, blockNo, itemNr++);
                                    }
                                }
                            }
                        }

                        // MB base data is requested only when IsCompatibleVersion("B") holds for
                        // devData. Each MB block whose MbType variable exists adds three items:
                        // type, mode and change counter.
                        if (dtmFunctions.IsCompatibleVersion("B", devData))
                        {
                            if (this.mbUploadRequired)
                            {
                                blockType = "MB";
                                for (int blockNo = 1; blockNo <= this.devData.GetVariable("MaxMbCount").ValueInt; blockNo++)
                                {
                                    DtmMethodArgument arg = new DtmMethodArgument(this.devData, this.context, this.dictionary, blockNo, this.parList);

                                    if (this.devData.GetVariable("MbType", blockType, blockNo) != null)
                                    {
                                        addParameterToItemList("MbType", blockType, blockNo, itemNr++);
                                        addParameterToItemList("MbModeSel", blockType, blockNo, itemNr++);
                                        addParameterToItemList("MbChangeCounter", blockType, blockNo, itemNr++);
                                    }
                                }
                            }
                        }

                        // CB base data depends on IsCompatibleVersion("R"). Unlike the other types
                        // there is no existence check, so every block from 1 to MaxCbCount adds
                        // exactly two items.
                        if (dtmFunctions.IsCompatibleVersion("R", devData))
                        {
                            if (this.cbUploadRequired)
                            {
                                blockType = "CB";
                                for (int blockNo = 1; blockNo <= this.devData.GetVariable("MaxCbCount").ValueInt; blockNo++)
                                {
                                    DtmMethodArgument arg = new DtmMethodArgument(this.devData, this.context, this.dictionary, blockNo, this.parList);
                                    addParameterToItemList("CbChangeCounter", blockType, blockNo, itemNr++);
                                    addParameterToItemList("CbValueSel", blockType, blockNo, itemNr++);
                                }

                            }
                        }

                        // TB base data depends on IsCompatibleVersion("E") and covers blocks 0 to
                        // MaxTbCount - 1. Each adds one item, and only when its TbChangeCounter
                        // variable exists.
                        if (dtmFunctions.IsCompatibleVersion("E", devData))
                        {
                            if (this.tbUploadRequired)
                            {
                                blockType = "TB";
                                for (int blockNo = 0; blockNo < this.devData.GetVariable("MaxTbCount").ValueInt; blockNo++)
                                {
                                    DtmMethodArgument arg = new DtmMethodArgument(this.devData, this.context, this.dictionary, blockNo, this.parList);

                                    if (this.devData.GetVariable("TbChangeCounter", blockType, blockNo) != null)
                                    {
                                        addParameterToItemList("TbChangeCounter", blockType, blockNo, itemNr++);
                                    }
                                }
                            }
                        }

                        
                        this.state = States.waitBlockGrunddaten;
                        break;
                    }
                // Decodes the base-data reply once polling completes, writing values, resetting
                // inactive EB and FB blocks, and rebuilding AB, MB and CB blocks before their
                // values are written.
                case States.waitBlockGrunddaten:
                    {
                        this.progress = this.progressData.GetProgressInfo((int)this.state, 
                                                                            this.comm.GetProgress(), 
                                                                            this.jobType);
                        if (this.comm.PollAsync())
                        {
                            MetScanPrMethods dtmFunctions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;

                            // Replays the block walk of initBlockGrunddaten in the same order and
                            // under the same conditions, taking items by position. If the upload
                            // flags, Max counts or activity checks gave a different result here
                            // than when the request was built, the items and the blocks fall out
                            // of step.
                            int itemNr = 0;

                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == (int)NetCommWrapper.VVOCommState.OK ||
                                this.commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                            {
                                String blockType = "EB";
                                if (this.ebUploadRequired)
                                {
                                    for (int blockNo = 1; blockNo <= this.devData.GetVariable("MaxEbCount").ValueInt; blockNo++)
                                    {
                                        DtmMethodArgument arg = new DtmMethodArgument(this.devData, this.context, this.dictionary, dtmFunctions.ItemNoFromBlockNo(blockNo, "FB", this.context.DeviceTypeId), this.parList);

                                        if (blockNo == 16 || dtmFunctions.IsMstActive(arg) || (blockNo >= 11 && blockNo <= 14 && (this.context.DeviceTypeId == "160391" || this.context.DeviceTypeId == "161391")))
                                        {
                                            if (this.devData.GetVariable("EbType", blockType, blockNo) != null)
                                            {
                                                // An included EB block always consumed EbType and
                                                // EbChangeCounter on the request side, so two items
                                                // are taken here unconditionally, and a third only
                                                // when EbUnitSel was added.
                                                upDownloadItem item1 = (upDownloadItem)items[itemNr++];
                                                item1.SetVariables(comm, this.devData, this.context, this.dictionary, this.parList);
                                                item1 = (upDownloadItem)items[itemNr++];
                                                item1.SetVariables(comm, this.devData, this.context, this.dictionary, this.parList);
                                                if (!dtmFunctions.IsPradRT(arg))
                                                {
                                                    item1 = (upDownloadItem)items[itemNr++];
                                                    item1.SetVariables(comm, this.devData, this.context, this.dictionary, this.parList);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // In Funktion IsMstActive() wird geprüft, ob der BLock aktiv ist
                                            InstanceVariable var = this.devData.GetVariable("EbType", blockType, blockNo);
                                            // Inactive EB blocks get type 0 and change counter -1,
                                            // both marked defaultData. If this devData later seeds
                                            // another job's snapshot, the -1 makes
                                            // blockUploadRequired in that job request EB again.
                                            if (var != null)
                                            {
                                                var.ValueInt = 0;
                                                var.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                                                this.devData.GetVariable("EbChangeCounter", blockType, blockNo).ValueInt = -1;
                                                this.devData.GetVariable("EbChangeCounter", blockType, blockNo).Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                                            }
                                        }
                                    }
                                }

                                blockType = "FB";
                                if (this.fbUploadRequired)
                                {
                                    for (int blockNo = 1; blockNo <= this.devData.GetVariable("MaxFbCount").ValueInt; blockNo++)
                                    {
                                        DtmMethodArgument arg = new DtmMethodArgument(this.devData, this.context, this.dictionary, dtmFunctions.ItemNoFromBlockNo(blockNo, "FB", this.context.DeviceTypeId), this.parList);

                                        if (dtmFunctions.IsMstActive(arg))
                                        {
                                            upDownloadItem item1 = (upDownloadItem)items[itemNr++];
                                            item1.SetVariables(comm, this.devData, this.context, this.dictionary, this.parList);
                                            item1 = (upDownloadItem)items[itemNr++];
                                            item1.SetVariables(comm, this.devData, this.context, this.dictionary, this.parList);
                                            item1 = (upDownloadItem)items[itemNr++];
                                            item1.SetVariables(comm, this.devData, this.context, this.dictionary, this.parList);
                                            item1 = (upDownloadItem)items[itemNr++];
                                            item1.SetVariables(comm, this.devData, this.context, this.dictionary, this.parList);
                                        }
                                        else
                                        {
                                            // In Funktion IsMstActive() wird geprüft, ob der BLock aktiv ist
                                            InstanceVariable var = this.devData.GetVariable("FbType", blockType, blockNo);
                                            // Inactive FB blocks are reset the same way as EB, and
                                            // their tag is set to "Tag-No." plus the block number,
                                            // so block 3 gets "Tag-No.3". This branch expects
                                            // FbChangeCounter and FbTag to exist wherever FbType
                                            // does.
                                            if (var != null)
                                            {
                                                var.ValueInt = 0;
                                                var.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                                                this.devData.GetVariable("FbChangeCounter", blockType, blockNo).ValueInt = -1;
                                                this.devData.GetVariable("FbChangeCounter", blockType, blockNo).Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                                                this.devData.GetVariable("FbTag", blockType, blockNo).ValueStr = "Tag-No." + blockNo.ToString();
                                                this.devData.GetVariable("FbTag", blockType, blockNo).Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                                            }
                                        }
                                    }
                                }

                                blockType = "AB";
                                if (this.abUploadRequired)
                                {
                                    for (int blockNo = 1; blockNo <= this.devData.GetVariable("MaxAbCount").ValueInt; blockNo++)
                                    {
                                        if (!dtmFunctions.IsSilCpuParameter(blockType, blockNo, this.isSil))
                                        {
                                            if (this.devData.GetVariable("AbType", blockType, blockNo) != null)
                                            {
                                                upDownloadItem item1 = (upDownloadItem)items[itemNr++];
                                                // The AB type is taken raw from the reply by the
                                                // item's CommIndex, before any variable is written.
                                                // For blocks outside 8 to 17 the relay mode passed
                                                // on stays 0.
                                                int type = comm.GetDataInt(item1.CommIndex);
                                                int relaisMode = 0;
                                                if (blockNo >= 8 && blockNo < 18)
                                                {
                                                    // Reads the relay mode item without advancing
                                                    // itemNr. The block is rebuilt from type and relay
                                                    // mode before any variable is written, and the same
                                                    // item is consumed a few lines below.
                                                    upDownloadItem item2 = (upDownloadItem)items[itemNr];
                                                    relaisMode = comm.GetDataInt(item2.CommIndex);
                                                }

                                                BlockBuilder builder = new BlockBuilder(this.devData, this.parList);
                                                MetScanPrMethods dtmSpecial = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
                                                // The AB block is recreated from the type and relay
                                                // mode the device reports, so the variables that
                                                // SetVariables writes below exist in a layout
                                                // matching that type. For blocks outside 8..17 the
                                                // relay mode stays 0.
                                                builder.CreateBlock(blockNo, dtmSpecial.GetNewAbBlock(type, relaisMode, 0, this.context));
                                                item1.SetVariables(comm, this.devData, this.context, this.dictionary, this.parList);            // AbType

                                                if (blockNo >= 8 && blockNo < 18)
                                                {
                                                    item1 = (upDownloadItem)items[itemNr++];
                                                    item1.SetVariables(comm, this.devData, this.context, this.dictionary, this.parList);
                                                }
                                                item1 = (upDownloadItem)items[itemNr++];
                                                item1.SetVariables(comm, this.devData, this.context, this.dictionary, this.parList);
                                                item1 = (upDownloadItem)items[itemNr++];
                                                item1.SetVariables(comm, this.devData, this.context, this.dictionary, this.parList);
                                                item1 = (upDownloadItem)items[itemNr++];
                                                item1.SetVariables(comm, this.devData, this.context, this.dictionary, this.parList);
                                                // The function set is fetched again after each
                                                // rebuilt AB block, and the version checks below use
                                                // that fresh instance.
                                                dtmFunctions = DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;
                                            }
                                        }
                                    }
                                }

                                if (dtmFunctions.IsCompatibleVersion("B", devData))
                                {
                                    if (this.mbUploadRequired)
                                    {
                                        blockType = "MB";
                                        for (int blockNo = 1; blockNo <= this.devData.GetVariable("MaxMbCount").ValueInt; blockNo++)
                                        {
                                            // This is the same existence test used on the request
                                            // side. An MB block without MbType consumed no items
                                            // and is skipped here without advancing itemNr.
                                            if (this.devData.GetVariable("MbType", blockType, blockNo) == null) continue;
                                            upDownloadItem item1 = (upDownloadItem)items[itemNr++];
                                            // Both MB values are read raw from the reply before
                                            // the block exists. The block is rebuilt from them
                                            // first, and only then are the three items written
                                            // into it.
                                            int blockType1 = comm.GetDataInt(item1.CommIndex);
                                            upDownloadItem item2 = (upDownloadItem)items[itemNr++];
                                            int blockType2 = comm.GetDataInt(item2.CommIndex);

                                            upDownloadItem item3 = (upDownloadItem)items[itemNr++];
                                            BlockBuilder builder = new BlockBuilder(this.devData, this.parList);
                                            // blockType1 is the MbType reply and blockType2 the
                                            // MbModeSel reply, matching the request order; item3
                                            // is MbChangeCounter. GetNewMbBlock receives both
                                            // values before any of the three is written into
                                            // devData.
                                            builder.CreateBlock(blockNo, MetScanPrMethods.GetNewMbBlock(blockType1, blockType2));

                                            item1.SetVariables(comm, this.devData, this.context, this.dictionary, this.parList);
                                            item2.SetVariables(comm, this.devData, this.context, this.dictionary, this.parList);
                                            item3.SetVariables(comm, this.devData, this.context, this.dictionary, this.parList);
                                        }
                                    }
                                }

                                if (dtmFunctions.IsCompatibleVersion("R", devData))
                                {
                                    if (this.cbUploadRequired)
                                    {
                                        // A single argument without a block number serves every CB
                                        // block. CbValueSelUnit receives the block number
                                        // explicitly.
                                        DtmMethodArgument arg = new DtmMethodArgument(this.devData, this.context, this.dictionary);

                                        blockType = "CB";
                                        for (int blockNo = 1; blockNo <= this.devData.GetVariable("MaxCbCount").ValueInt; blockNo++)
                                        {
                                            // Two items are taken for every block, matching the
                                            // request side, which added two per block without any
                                            // existence check.
                                            upDownloadItem item1 = (upDownloadItem)items[itemNr++];
                                            upDownloadItem item2 = (upDownloadItem)items[itemNr++];

                                            // creates all subvars!
                                            BlockBuilder builder = new BlockBuilder(this.devData, this.parList);
                                            // The CB block is rebuilt before its two items are
                                            // written, because SetVariables needs the target
                                            // variables in place.
                                            builder.CreateBlock(blockNo, MetScanPrMethods.GetNewCbBlock(blockNo));

                                            item1.SetVariables(comm, this.devData, this.context, this.dictionary, this.parList);
                                            item2.SetVariables(comm, this.devData, this.context, this.dictionary, this.parList);

                                            // Recomputed right after CbValueSel is written, so the
                                            // unit follows the selection just read. doneOK
                                            // recomputes it again and marks it validated.
                                            this.devData.GetVariable("CbValueUnit", "CB", blockNo).ValueInt =
                                                dtmFunctions.CbValueSelUnit(arg, blockNo, this.devData.GetVariable("CbValueSel", "CB", blockNo).ValueInt);                                            
                                        }
                                    }
                                }

                                if (dtmFunctions.IsCompatibleVersion("E", devData))
                                {
                                    if (this.tbUploadRequired)
                                    {
                                        blockType = "TB";
                                        for (int blockNo = 0; blockNo < this.devData.GetVariable("MaxTbCount").ValueInt; blockNo++)
                                        {
                                            // Only TB blocks that have TbChangeCounter in devData
                                            // were requested, so others are skipped without taking
                                            // an item.
                                            if (this.devData.GetVariable("TbChangeCounter", blockType, blockNo) == null) continue;
                                            upDownloadItem item1 = (upDownloadItem)items[itemNr++];
                                            item1.SetVariables(comm, this.devData, this.context, this.dictionary, this.parList);
                                        }
                                    }
                                }

                                this.state = States.initBlockParameterEB;
                            }
                            else
                            {
                                this.lastError = "E" + this.comm.GetCommStatus().ToString() + "\n" + this.comm.GetErrorText();
                                this.state = States.doneError;
                            }
                        }
                        break;
                    }
                // Requests the full parameter list of each included EB block whose counter moved
                // or which holds a non-validated parameter. Inclusion uses the same rule as base
                // data, and ebUploadRequired is not consulted here.
                case States.initBlockParameterEB:
                    {
                        int itemNr = 0;
                        this.items.Clear();
                        String blockType = "EB";
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);

                        MetScanPrMethods dtmFunctions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;

                        String changeCounterItem = "EbChangeCounter";

                        for (int blockNo = 1; blockNo <= this.devData.GetVariable("MaxEbCount").ValueInt; blockNo++)
                        {
                            if (blockNo == 16 || dtmFunctions.IsMstActive(new DtmMethodArgument(this.devData, this.context, this.dictionary,
                                dtmFunctions.ItemNoFromBlockNo(blockNo, "FB", this.context.DeviceTypeId), this.parList)) || (blockNo >= 11 && blockNo <= 14 && (this.context.DeviceTypeId == "160391" || this.context.DeviceTypeId == "161391")))
                            {
                                // If change counter has changed ...
                                if (this.devData.GetVariable(changeCounterItem, blockType, blockNo) != null)
                                {

                                    // The value just read in base data is compared with the
                                    // snapshot taken at construction. The block's full parameter
                                    // list is requested when they differ or when any of its
                                    // parameters is not validated.
                                    bool changeCounterChanged = !this.devData.GetVariable(changeCounterItem, blockType, blockNo).ValueInt
                                                                .Equals(this.devDataOld.GetVariable(changeCounterItem, blockType, blockNo).ValueInt);

                                    // ... or one of related parameters is out of sync
                                    bool compatibleCheck = true;
                                    // forDownload is false, so read-only parameters stay in the
                                    // list. compatibleCheck must start true because the helper
                                    // only ever clears it.
                                    ArrayList list = this.getBlockParameterList(false, blockType,
                                        new DtmMethodArgument(this.devData, context, this.dictionary, blockNo, this.parList),
                                        ref compatibleCheck);

                                    // For example, a snapshot counter of 5 against a freshly read
                                    // 6 marks the block changed, and every name in its list is
                                    // queued, even if all of them are validated.
                                    if (!compatibleCheck || changeCounterChanged)
                                    {
                                        for (int i = 0; i < list.Count; i++)
                                        {
                                            addParameterToItemList(list[i].ToString(), blockType, blockNo, itemNr++);
                                        }
                                    }
                                }
                            }
                        }

                        // When no item was queued the wait state is skipped, so no empty request
                        // goes out and the chain moves straight to the next block type.
                        if (itemNr > 0)
                            this.state = States.waitBlockParameterEB;
                        else
                            this.state = States.initBlockParameterFB;

                        break;
                    }
                // FB uses only IsMstActive for inclusion. It has none of the block 16 or 11..14
                // exceptions that EB uses.
                case States.initBlockParameterFB:
                    {
                        int itemNr = 0;
                        this.items.Clear();
                        String blockType = "FB";
                        String changeCounterItem = "FbChangeCounter";
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);

                        MetScanPrMethods dtmFunctions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;

                        for (int blockNo = 1; blockNo <= this.devData.GetVariable("MaxFbCount").ValueInt; blockNo++)
                        {
                            if (dtmFunctions.IsMstActive(new DtmMethodArgument(this.devData, this.context, this.dictionary,
                                dtmFunctions.ItemNoFromBlockNo(blockNo, "FB", this.context.DeviceTypeId), this.parList)))
                            {
                                // If change counter has changed ...
                                if (this.devData.GetVariable(changeCounterItem, blockType, blockNo) != null)
                                {

                                    bool changeCounterChanged = !this.devData.GetVariable(changeCounterItem, blockType, blockNo).ValueInt
                                                                .Equals(this.devDataOld.GetVariable(changeCounterItem, blockType, blockNo).ValueInt);

                                    // ... or one of related parameters is out of sync
                                    bool compatibleCheck = true;
                                    ArrayList list = this.getBlockParameterList(false, blockType,
                                        new DtmMethodArgument(this.devData, context, this.dictionary, blockNo, this.parList),
                                        ref compatibleCheck);

                                    if (!compatibleCheck || changeCounterChanged)
                                    {
                                        for (int i = 0; i < list.Count; i++)
                                        {
                                            addParameterToItemList(list[i].ToString(), blockType, blockNo, itemNr++);
                                        }
                                    }
                                }
                            }
                        }
                        if (itemNr > 0)
                            this.state = States.waitBlockParameterFB;
                        else
                            this.state = States.initBlockParameterAB;
                        break;
                    }
                case States.initBlockParameterAB:
                    {
//                        LCSPDC-470 _ Inbetriebnahme eines MET Gerätes mit leerem MST-Block nicht möglich ohne für vorhandenen MST neu zu schreiben
                        MetScanPrMethods dtmFunctions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;

                        // Unit values of the AB blocks are adjusted for each block up to
                        // MaxMstCount before the AB request is built.
                        for (int blockNo = 1; blockNo <= this.devData.GetVariable("MaxMstCount").ValueInt; blockNo++)
                        {
                            // The unit adjustment gets an argument built without the parameter
                            // list, unlike the argument used for the AB request below.
                            DtmMethodArgument arg = new DtmMethodArgument(this.devData, context, this.dictionary, blockNo);
                            dtmFunctions.ChangeAbUnitValue(arg, blockNo);
                        }


                        int itemNr = 0;
                        this.items.Clear();
                        String blockType = "AB";
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        String changeCounterItem = "AbChangeCounter";

                        for (int blockNo = 1; blockNo <= this.devData.GetVariable("MaxAbCount").ValueInt; blockNo++)
                        {
                            // The same IsSilCpuParameter test as in base data keeps SIL CPU blocks
                            // out of the AB parameter request.
                            if (!dtmFunctions.IsSilCpuParameter(blockType, blockNo, this.isSil))
                            {
                                DtmMethodArgument arg = new DtmMethodArgument(this.devData, this.context, this.dictionary,
                                    blockNo, this.parList);

                                // If change counter has changed ...
                                if (this.devData.GetVariable(changeCounterItem, blockType, blockNo) != null)
                                {
                                    bool changeCounterChanged = !this.devData.GetVariable(changeCounterItem, blockType, blockNo).ValueInt
                                                                .Equals(this.devDataOld.GetVariable(changeCounterItem, blockType, blockNo).ValueInt);

                                    // ... or one of related parameters is out of sync
                                    bool compatibleCheck = true;
                                    ArrayList list = this.getBlockParameterList(false, blockType, arg, ref compatibleCheck);

                                    if (!compatibleCheck || changeCounterChanged)
                                    {
                                        for (int i = 0; i < list.Count; i++)
                                        {
                                            addParameterToItemList(list[i].ToString(), blockType, blockNo, itemNr++);
                                        }
                                    }
                                }
                            }
                        }
                        if (itemNr > 0)
                            this.state = States.waitBlockParameterAB;
                        else
                            this.state = States.initBlockParameterPB;
                        break;
                    }
                case States.initBlockParameterPB:
                    {
                        int itemNr = 0;
                        this.items.Clear();
                        String blockType = "PB";

                        // When MaxPbCount is 0, no packet is created, itemNr stays 0 and the chain
                        // moves straight on to MB.
                        if (this.devData.GetVariable("MaxPbCount").ValueInt > 0)
                        {
                            this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            // PB has no per-block counter here. The group counter ChangeCounterPb,
                            // or any non-validated parameter in a block, decides the read. With
                            // MaxPbCount 0, as set for SIL devices, no request is built and PB is
                            // skipped.
                            bool changeCounterChanged = !this.changeCounters.GetItem("ChangeCounterPb").IsEqual();

                            // Every block from 1 to MaxPbCount is considered without an existence
                            // check. getBlockParameterList returns an empty list for a block
                            // missing from devData, so such a block adds nothing.
                            for (int blockNo = 1; blockNo <= this.devData.GetVariable("MaxPbCount").ValueInt; blockNo++)
                            {
                                DtmMethodArgument arg = new DtmMethodArgument(this.devData, this.context, this.dictionary,
                                                                              blockNo, this.parList);

                                // If change counter has changed ...
                                bool compatibleCheck = true;
                                ArrayList list = this.getBlockParameterList(false, blockType, arg, ref compatibleCheck);

                                if (!compatibleCheck || changeCounterChanged)
                                {
                                    for (int i = 0; i < list.Count; i++)
                                    {
                                        addParameterToItemList(list[i].ToString(), blockType, blockNo, itemNr++);
                                    }
                                }
                            }
                        }

                        if (itemNr > 0)
                            this.state = States.waitBlockParameterPB;
                        else
                            this.state = States.initBlockParameterMB;

                        break;
                    }
                // MB parameters are read only under IsCompatibleVersion("B"); otherwise the chain
                // moves straight on to CB.
                case States.initBlockParameterMB:
                    {
                        MetScanPrMethods dtmFunctions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;

                        if (dtmFunctions.IsCompatibleVersion("B", devData))
                        {
                            int itemNr = 0;
                            this.items.Clear();
                            String blockType = "MB";
                            this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            String changeCounterItem = "MbChangeCounter";

                            for (int blockNo = 1; blockNo <= this.devData.GetVariable("MaxMbCount").ValueInt; blockNo++)
                            {
                                DtmMethodArgument arg = new DtmMethodArgument(this.devData, this.context, this.dictionary,
                                    blockNo, this.parList);

                                // If change counter has changed ...
                                if (this.devData.GetVariable(changeCounterItem, blockType, blockNo) != null)
                                {

                                    bool changeCounterChanged = !this.devData.GetVariable(changeCounterItem, blockType, blockNo).ValueInt
                                                                .Equals(this.devDataOld.GetVariable(changeCounterItem, blockType, blockNo).ValueInt);

                                    // ... or one of related parameters is out of sync
                                    bool compatibleCheck = true;
                                    ArrayList list = this.getBlockParameterList(false, blockType, arg, ref compatibleCheck);

                                    if (!compatibleCheck || changeCounterChanged)
                                    {
                                        for (int i = 0; i < list.Count; i++)
                                        {
                                            addParameterToItemList(list[i].ToString(), blockType, blockNo, itemNr++);
                                        }
                                    }
                                }
                            }

                            if (itemNr > 0)
                                this.state = States.waitBlockParameterMB;
                            else
                                this.state = States.initBlockParameterCB;
                        }
                        else
                            this.state = States.initBlockParameterCB;
                        break;
                    }
                // CB parameters depend on IsCompatibleVersion("R"); without it the chain moves
                // straight on to TB.
                case States.initBlockParameterCB:
                    {
                        MetScanPrMethods dtmFunctions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;

                        if (dtmFunctions.IsCompatibleVersion("R", devData))
                        {
                            this.items.Clear();
                            this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            int itemNr = 0;
                            String blockType = "CB";
                            String changeCounterItem = "CbChangeCounter";

                            for (int blockNo = 1; blockNo <= this.devData.GetVariable("MaxCbCount").ValueInt; blockNo++)
                            {
                                DtmMethodArgument arg = new DtmMethodArgument(this.devData, this.context, this.dictionary,
                                    blockNo, this.parList);

                                // If change counter has changed ...
                                if (this.devData.GetVariable(changeCounterItem, blockType, blockNo) != null)
                                {

                                    bool changeCounterChanged = !this.devData.GetVariable(changeCounterItem, blockType, blockNo).ValueInt
                                                                .Equals(this.devDataOld.GetVariable(changeCounterItem, blockType, blockNo).ValueInt);

                                    // ... or one of related parameters is out of sync
                                    bool compatibleCheck = true;
                                    ArrayList list = this.getBlockParameterList(false, blockType, arg, ref compatibleCheck);

                                    if (!compatibleCheck || changeCounterChanged)
                                    {
                                        for (int i = 0; i < list.Count; i++)
                                        {
                                            addParameterToItemList(list[i].ToString(), blockType, blockNo, itemNr++);
                                        }
                                    }
                                }
                            }

                            if (itemNr > 0)
                                this.state = States.waitBlockParameterCB;
                            else
                                this.state = States.initBlockParameterTB;
                        }
                        else
                            this.state = States.initBlockParameterTB;
                        break;
                    }
                // TB parameters depend on IsCompatibleVersion("E") and use blocks 0 to MaxTbCount
                // - 1. After TB, or without it, the chain continues with linTable, which the inner
                // switch of the wait state overrides with checkTBSourceType.
                case States.initBlockParameterTB:
                    {
                        MetScanPrMethods dtmFunctions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;

                        if (dtmFunctions.IsCompatibleVersion("E", devData))
                        {
                            int itemNr = 0;
                            this.items.Clear();
                            String blockType = "TB";
                            this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            String changeCounterItem = "TbChangeCounter";

                            for (int blockNo = 0; blockNo < this.devData.GetVariable("MaxTbCount").ValueInt; blockNo++)
                            {
                                DtmMethodArgument arg = new DtmMethodArgument(this.devData, this.context, this.dictionary,
                                    blockNo, this.parList);

                                // If change counter has changed ...
                                if (this.devData.GetVariable(changeCounterItem, blockType, blockNo) != null)
                                {

                                    bool changeCounterChanged = !this.devData.GetVariable(changeCounterItem, blockType, blockNo).ValueInt
                                                                .Equals(this.devDataOld.GetVariable(changeCounterItem, blockType, blockNo).ValueInt);

                                    // ... or one of related parameters is out of sync
                                    bool compatibleCheck = true;
                                    ArrayList list = this.getBlockParameterList(false, blockType, arg, ref compatibleCheck);

                                    if (!compatibleCheck || changeCounterChanged)
                                    {
                                        for (int i = 0; i < list.Count; i++)
                                        {
                                            addParameterToItemList(list[i].ToString(), blockType, blockNo, itemNr++);
                                        }
                                    }
                                }
                            }

                            if (itemNr > 0)
                                this.state = States.waitBlockParameterTB;
                            else
                                this.state = States.linTable;
                        }
                        else
                            this.state = States.linTable;
                        break;
                    }
                // One shared wait state serves every block type. The inner switch picks the next
                // init state, which keeps the order EB, FB, AB, PB, MB, CB, TB.
                case States.waitBlockParameterEB:
                case States.waitBlockParameterFB:
                case States.waitBlockParameterAB:
                case States.waitBlockParameterTB:
                case States.waitBlockParameterMB:
                case States.waitBlockParameterCB:
                case States.waitBlockParameterPB:
                    {
                        this.progress = this.progressData.GetProgressInfo((int)this.state,
                                                                           this.comm.GetProgress(), 
                                                                           this.jobType);
                        if (this.comm.PollAsync())
                        {
                            this.commStatus = this.comm.GetCommStatus();
                            if (this.commStatus == (int)NetCommWrapper.VVOCommState.OK ||
                                this.commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                            {
                                // Every item queued by the matching init state is decoded in list
                                // order. The reply can only be written once, after polling reports
                                // completion.
                                for (int i = 0; i < this.items.Count; i++)
                                {
                                    upDownloadItem item = (upDownloadItem)this.items[i];
                                    item.SetVariables(comm, this.devData, this.context, this.dictionary, this.parList);
                                }
                                switch (this.state)
                                {
                                    case States.waitBlockParameterEB:
                                        this.state = States.initBlockParameterFB;
                                        break;
                                    case States.waitBlockParameterFB:
                                        this.state = States.initBlockParameterAB;
                                        break;
                                    case States.waitBlockParameterAB:
                                        this.state = States.initBlockParameterPB;
                                        break;
                                    case States.waitBlockParameterPB:
                                        this.state = States.initBlockParameterMB;
                                        break;
                                    case States.waitBlockParameterMB:
                                        this.state = States.initBlockParameterCB;
                                        break;
                                    case States.waitBlockParameterCB:
                                        this.state = States.initBlockParameterTB;
                                        break;
                                    case States.waitBlockParameterTB:
                                        // For this subdevice type the job finishes after TB. Lin
                                        // tables, files, SIL parameters, password and modification
                                        // date are not read.
                                        if (this.devData.GetVariable("SubDeviceType").ValueStr == "160662")
                                            this.state = States.doneOK;
                                        else
                                            this.state = States.checkTBSourceType;
                                        break;
                                }
                            }
                            else
                            {
                                this.lastError = "E" + this.comm.GetCommStatus().ToString() + "\n" + this.comm.GetErrorText();
                                this.state = States.doneError;
                            }
                        }
                        break;
                    }
                // Builds the TB source-type check with the job's devData, parameter and
                // transaction lists, and runs it over the following calls.
                case States.checkTBSourceType:
                    {
                        // The job is created with the Write operation. Its success is not checked;
                        // once it is done the chain always moves on to linTable.
                        checkTB = new SpecialCommFunctionCheckTBSourceType(commServer, context, SpecialCommFunctions.CommFunctionOperations.download,
                            this.devData, this.parList, this.transactionsList);
                        this.state = States.waitTBSourceType;
                    }
                    break;
                case States.waitTBSourceType:
                    {
                        // Stepped once per call, so the check may take many ticks before it
                        // reports done.
                        checkTB.DoJob();
                        if (checkTB.CommFunctionState == JobStates.done)
                        {
                            this.state = States.linTable;
                        }
                    }
                    break; 

                case States.linTable:
                    {
                        MetScanPrMethods dtmFunctions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;
                        // LtCount gives the number of lin tables, and it decides both the progress
                        // fraction and the last table number, count + 127.
                        int count = dtmFunctions.LtCount(devData);
                        // Lin tables are numbered from 128, so table n of count is lintabNr n+127.
                        // With count 3, tables 128, 129 and 130 report progress 1/3, 2/3 and 3/3.
                        this.progress = this.progressData.GetProgressInfo((int)this.state, (this.lintabNr - 127) / (double)count, this.jobType);
                        // With no lin tables, this step goes straight to the files.
                        if (count > 0)
                        {
                            // A reader is created for the current table. It reads only when the
                            // change counters say the table differs; otherwise the number advances
                            // and this state runs again on the next tick.
                            this.lintab = new SpecialCommFunctionLintable(this.commServer, this.context,
                                SpecialCommFunctions.CommFunctionOperations.upload, this.lintabNr,
                                (InstanceVariableArray)this.devData.Groups["LT"].Blocks[this.lintabNr.ToString()].Variables["LinTabX"],
                                (InstanceVariableArray)this.devData.Groups["LT"].Blocks[this.lintabNr.ToString()].Variables["LinTabY"]);

                            // UpDnloadRequired is asked against the device counters. When it
                            // holds, the reader runs in waitingLinTable; when it does not, this
                            // state moves to the next number within the same call sequence without
                            // touching the device.
                            if (this.lintab.UpDnloadRequired(changeCounters))
                            {
                                this.state = States.waitingLinTable;
                            }
                            else
                            {
                                // The last table is count+127; after it the chain continues with
                                // file 1.
                                if (this.lintabNr < (count + 127))
                                {
                                    this.lintabNr++;
                                    this.state = States.linTable;
                                }
                                else
                                {
                                    this.state = States.initFile1;
                                }
                            }
                        }
                        else
                            this.state = States.initFile1;
                        break;
                    }
                case States.waitingLinTable:
                    {
                        // Stepped once per call; the tables are taken only once it reports done
                        // with success.
                        this.lintab.DoJob();
                        if (this.lintab.CommFunctionState == JobStates.done)
                        {
                            if (this.lintab.Success)
                            {
                                // The reader's tables are stored under the top-level LinTabX and
                                // LinTabY keys of devData.Variables.
                                this.devData.Variables["LinTabX"] = this.lintab.GetTableX();
                                this.devData.Variables["LinTabY"] = this.lintab.GetTableY();

                                MetScanPrMethods dtmFunctions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;
                                // The table count is fetched again rather than taken from the
                                // linTable state, because the read may have changed the data it
                                // depends on.
                                if (this.lintabNr < (dtmFunctions.LtCount(devData) + 127))
                                {
                                    this.lintabNr++;
                                    this.state = States.linTable;
                                }
                                else
                                    this.state = States.initFile1;
                            }
                            else
                            {
                                // A failed table read ends the job with the reader's status and
                                // message in the usual "E" format.
                                this.lastError = "E" + this.lintab.CommStatus.ToString() +
                                             "\n" + this.lintab.ErrorMessage;
                                this.state = States.doneError;
                            }
                        }
                        break;
                    }
                case States.initFile1:
                    {
                        String blockType = "file1";
                        int file = 1;
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        String changeCounterItem = "ChangeCounterFile1";

                        // The loader is created before the decision because ParamChanged is asked
                        // of it. When neither test holds, the loader is simply dropped and the
                        // chain moves on.
                        this.fileLoader =
                            new SpecialCommFunctionFileLoader(this.commServer,
                                this.context, SpecialCommFunctions.CommFunctionOperations.upload,
                                this.devData, this.parList, this.transactionsList, file);

                        // A file whose change counter is absent from the device list is never
                        // read. When the counter is present, the file is read if it differs or if
                        // the loader reports changed parameters.
                        ChangeCounter cc = this.changeCounters.GetItem(changeCounterItem);
                        if (cc != null)
                        {
                            if (this.fileLoader.ParamChanged() || !cc.IsEqual())
                                this.state = States.waitFile1;
                            else
                                this.state = States.initFile2;
                        }
                        else
                            this.state = States.initFile2;

                        break;
                    }
                case States.waitFile1:
                    {
                        // Progress comes from the loader's own Progress value, mapped into the
                        // file 1 step.
                        this.progress = this.progressData.GetProgressInfo((int)this.state, this.fileLoader.Progress, this.jobType);
                        this.fileLoader.DoJob();
                        if (this.fileLoader.CommFunctionState == JobStates.done)
                        {
                            // Success moves on to file 2; failure ends the job without any
                            // lastError text being set here.
                            if (this.fileLoader.Success)
                                this.state = States.initFile2;
                            else
                                this.state = States.doneError;
                        }
                       break;
                    }
                case States.initFile2:
                    {
                        String blockType = "file2";
                        int file = 2;
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        String changeCounterItem = "ChangeCounterFile2";

                        this.fileLoader =
                            new SpecialCommFunctionFileLoader(this.commServer,
                                this.context, SpecialCommFunctions.CommFunctionOperations.upload,
                                this.devData, this.parList, this.transactionsList, file);

                        // File 2 uses the same rule as file 1, with ChangeCounterFile2 as its
                        // counter.
                        ChangeCounter cc = this.changeCounters.GetItem(changeCounterItem);
                        if (cc != null)
                        {
                            if (this.fileLoader.ParamChanged() || !cc.IsEqual())
                                this.state = States.waitFile2;
                            else
                                this.state = States.initFile3;
                        }
                        else
                            this.state = States.initFile3;

                        break;
                    }
                case States.waitFile2:
                    {
                        this.progress = this.progressData.GetProgressInfo((int)this.state, this.fileLoader.Progress, this.jobType);
                        this.fileLoader.DoJob();
                        if (this.fileLoader.CommFunctionState == JobStates.done)
                        {
                            if (this.fileLoader.Success)
                                this.state = States.initFile3;
                            else
                                this.state = States.doneError;
                        }
                        break;
                    }
                case States.initFile3:
                    {
                        String blockType = "file3";
                        int file = 3;
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        String changeCounterItem = "ChangeCounterFile3";

                        this.fileLoader =
                            new SpecialCommFunctionFileLoader(this.commServer,
                                this.context, SpecialCommFunctions.CommFunctionOperations.upload,
                                this.devData, this.parList, this.transactionsList, file);

                        ChangeCounter cc = this.changeCounters.GetItem(changeCounterItem);
                        if (cc != null)
                        {
                            // After file 3, SIL devices go on to the SIL parameters. When
                            // ChangeCounterFile3 is missing, the chain goes straight to the
                            // password step, so the SIL parameters are not read.
                            if (this.fileLoader.ParamChanged() || !cc.IsEqual())
                                this.state = States.waitFile3;
                            else if (isSil)
                            {
                                this.state = States.initSilParameter;
                            }
                            else
                            {
                                this.state = States.initPasswordVvo;
                            }
                        }
                        else
                        {
                            this.state = States.initPasswordVvo;

                        }

                        break;
                    }
                case States.waitFile3:
                    {
                        // For MeasType 170 this is the only file step registered in notStarted,
                        // with its own label.
                        this.progress = this.progressData.GetProgressInfo((int)this.state, this.fileLoader.Progress, this.jobType);
                        this.fileLoader.DoJob();
                        if (this.fileLoader.CommFunctionState == JobStates.done)
                        {
                            if (this.fileLoader.Success)
                            {
                                // After a successful file 3 read, SIL devices continue with the
                                // SIL parameters and all others with the password step.
                                if (isSil)
                                {
                                    this.state = States.initSilParameter;
                                }
                                else
                                {
                                    this.state = States.initPasswordVvo;
                                }
                            }
                            else
                                this.state = States.doneError;
                        }
                        break;
                    }
                // Builds a fixed seven-item request for AB blocks 10 and 11 plus one more value,
                // without going through the parameter definitions.
                case States.initSilParameter:
                    {
                        String blockType = "AB";
                        MetScanPrMethods dtmFunctions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;

                        // List of the items which should read out from device
                        this.items.Clear();

                        // Create all Block_base data in one job
                        int blockNo = 10;
                        // idx numbers the items from 1 in request order: three per block for
                        // blocks 10 and 11, then one more. waitSilParameter reads the replies back
                        // with the same counter, so both sides must keep this exact order.
                        int idx = 0;
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // Each call passes the running item number, a transaction number, the
                        // escape flag and the index array, in the same argument order
                        // addParameterToItemList uses. Blocks 10 and 11 get the same three
                        // requests, differing only in the block number inside the index arrays.
                        comm.AddParameter(++idx, 4134, true, new int[] { blockNo });
                        comm.AddParameter(++idx, 4145, true, new int[] { 0, 39, blockNo, 3 });
                        comm.AddParameter(++idx, 4145, true, new int[] { 1, 39, blockNo, 3 });

                        blockNo = 11;
                        comm.AddParameter(++idx, 4134, true, new int[] { blockNo });
                        comm.AddParameter(++idx, 4145, true, new int[] { 0, 39, blockNo, 3 });
                        comm.AddParameter(++idx, 4145, true, new int[] { 1, 39, blockNo, 3 });
                        comm.AddParameter(++idx, 4234, true, new int[] { 2, 0 });

                        this.state = States.waitSilParameter;
                        break;
                    }
                case States.waitSilParameter:
                    {
                        // No progress is reported while this request is polled.
                        if (this.comm.PollAsync())
                        {
                            this.commStatus = this.comm.GetCommStatus();
                            // Only FDT_OK is accepted here; the save-data warning that other
                            // states tolerate counts as a failure, and no lastError is set.
                            if (this.commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                String blockType = "AB";
                                int idx = 0;
                                int blockNo = 10;
                                // Replies are read as strings in request order: items 1 to 3 fill
                                // block 10, items 4 to 6 fill block 11, and item 7 fills Pin.
                                this.devData.GetVariable("AbRelaisModeSel", blockType, blockNo).ValueStr = comm.GetDataString(++idx);
                                this.devData.GetVariable("AbLowerThreshold", blockType, blockNo).ValueStr = comm.GetDataString(++idx);
                                this.devData.GetVariable("AbUpperThreshold", blockType, blockNo).ValueStr = comm.GetDataString(++idx);
                                // AbUnitSel and AbType are set locally, not read. The local relay
                                // mode copies the value just read, and the whole block is then
                                // marked validated.
                                this.devData.GetVariable("AbUnitSel", blockType, blockNo).ValueStr = "39";
                                this.devData.GetVariable("AbRelaisModeLocalSel", blockType, blockNo).ValueStr
                                    = this.devData.GetVariable("AbRelaisModeSel", blockType, blockNo).ValueStr;
                                this.devData.GetVariable("AbType", blockType, blockNo).ValueInt = 1;
                                // Once the local values are set, the whole AB block 10 is given
                                // allDataLoaded status.
                                this.devData.Groups[blockType].Blocks[blockNo.ToString()].SetStatus(
                                    InstanceVariables.InstanceDataStatusTypes.allDataLoaded, false);

                                blockNo = 11;
                                this.devData.GetVariable("AbRelaisModeSel", blockType, blockNo).ValueStr = comm.GetDataString(++idx);
                                this.devData.GetVariable("AbLowerThreshold", blockType, blockNo).ValueStr = comm.GetDataString(++idx);
                                this.devData.GetVariable("AbUpperThreshold", blockType, blockNo).ValueStr = comm.GetDataString(++idx);
                                this.devData.GetVariable("AbUnitSel", blockType, blockNo).ValueStr = "39";
                                this.devData.GetVariable("AbRelaisModeLocalSel", blockType, blockNo).ValueStr
                                    = this.devData.GetVariable("AbRelaisModeSel", blockType, blockNo).ValueStr;
                                this.devData.GetVariable("AbType", blockType, blockNo).ValueInt = 1;
                                this.devData.Groups[blockType].Blocks[blockNo.ToString()].SetStatus(
                                    InstanceVariables.InstanceDataStatusTypes.allDataLoaded, false);



                                this.devData.GetVariable("Pin").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                // The seventh reply item, read after the two blocks, holds the Pin
                                // value.
                                this.devData.GetVariable("Pin").ValueStr = comm.GetDataString(++idx);

                                this.state = States.initPasswordVvo;
                            }
                            else
                            {
                                this.state = States.doneError;
                            }

                        }
                        break;
                    }
                case States.initPasswordVvo:
                    {
                        MetScanPrMethods dtmFunctions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;
                        // The argument uses block number 0, since the password check concerns the
                        // device rather than a block.
                        DtmMethodArgument arg = new DtmMethodArgument(this.devData, this.context, this.dictionary, 0, this.parList);
                        // The password job runs only when PasswordVvoAvailable says so; otherwise
                        // the chain goes directly to the modification date.
                        if (dtmFunctions.PasswordVvoAvailable(arg))
                        {
                            // The nested job receives its mode through SpecificData as this small
                            // request string.
                            string req = "<req mode=\"upload\"/>";
                            JobRequestData job = new JobRequestData();
                            job.JobType = CommJob.JobTypes.vvoPassword;
                            job.SpecificData = req;
                            job.HideProgress = false;
                            job.SendFdtOnProgress = false;
                            // The nested job is driven from this job's own ticks through DoJob,
                            // not queued separately.
                            job.BlockingGui = true;
                            // The password job shares this job's communication server, context,
                            // devData and dictionary, so whatever it writes lands in the same
                            // instance data.
                            this.vvoPasswordJob = new CommJobVvoPassword(job, this.commServer,
                               this.context, this.devData, this.dictionary);

                            this.state = States.waitingPasswordVvo;
                        }
                        else
                        {
                            this.state = States.modificationDate;
                        }
                        break;
                    }
                case States.waitingPasswordVvo:
                    {
                        // The nested job is advanced one step per call of this job, and completion
                        // is read from its JobState.
                        this.vvoPasswordJob.DoJob();
                        if (this.vvoPasswordJob.JobState == CommJob.JobStates.done)
                        {
                            if (this.vvoPasswordJob.Success)
                            {
                                CommServiceResult vvoRes = new CommServiceResult();
                                this.vvoPasswordJob.GetSpecificData(ref vvoRes);
                                // The result arrives through a CommServiceResult, and its
                                // SpecificData is cast to CsrVvoPassword.
                                CsrVvoPassword passwordResult = vvoRes.SpecificData as CsrVvoPassword;

                                // Any non-zero PwVvo is stored as 1, so PasswordActivated is
                                // always 0 or 1. passwordResult is used without a null check, so
                                // the password job must return CsrVvoPassword data.
                                if (passwordResult.PwVvo == 0)
                                    this.devData.GetVariable("PasswordActivated").ValueInt = 0;
                                else
                                    this.devData.GetVariable("PasswordActivated").ValueInt = 1;

                                this.state = States.modificationDate;
                            }
                            else
                                this.state = States.doneError;
                        }
                        break;
                    }
                case States.modificationDate:
                    {
                        // After a download the modification date is not read, and the corrections
                        // that follow a successful read are skipped as well.
                        if (!this.reloadAfterDownload)
                        {
                            this.modificationDate =
                                new SpecialCommFunctionModificationDate(this.commServer,
                                    this.context, SpecialCommFunctions.CommFunctionOperations.upload,
                                    this.devData, this.parList, this.transactionsList);

                            this.state = States.waitingModificationDate;
                        }
                        else
                        {
                            this.state = States.doneOK;
                        }
                        break;
                    }
                case States.waitingModificationDate:
                    {
                        // Stepped once per call until it reports done.
                        this.modificationDate.DoJob();
                        if (this.modificationDate.CommFunctionState == JobStates.done)
                        {
                            if (this.modificationDate.Success)
                            {
                                // The state is set first, but the corrections below still run in
                                // this same call, because state is only read again at the top of
                                // the next call.
                                this.state = States.doneOK;
                                MetScanPrMethods dtmFunctions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;
                                // Without version E, and with CommunicationHardwareSel 1,
                                // IpAddress is overwritten with a fixed value, but only where that
                                // variable exists.
                                if (!dtmFunctions.IsCompatibleVersion("E", devData))
                                {
                                    if (this.devData.GetVariable("CommunicationHardwareSel").ValueInt == 1)
                                    {
                                        if (this.devData.GetVariable("IpAddress") != null)
                                        {
                                            this.devData.GetVariable("IpAddress").ValueStr = "196.000.000.001";
                                        }
                                    }
                                }

                                // Without version L, an existing IpOptions variable is set to 0
                                // and marked validated.
                                if (!dtmFunctions.IsCompatibleVersion("L", devData))
                                {
                                    if (this.devData.GetVariable("IpOptions") != null)
                                    {
                                        this.devData.GetVariable("IpOptions").ValueInt = 0;
                                        this.devData.GetVariable("IpOptions").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                    }
                                }

                                // Problem: Default comming from product_template-File (0) is a unknown value wenn reading out
                                // especially for online configured projects. Default 0 is not allowed by dtm!
                                if ((int)this.id.MeasType == 160)
                                {
                                    // For MeasType 160, a CommunicationHardwareSel of 0 is
                                    // replaced by 8. Other values are left as read.
                                    if (this.devData.GetVariable("CommunicationHardwareSel").ValueInt == 0)
                                    {
                                        this.devData.GetVariable("CommunicationHardwareSel").ValueInt = 8;
                                    }
                                }

                                // These corrections run only when the modification date was read
                                // successfully.
                                dtmFunctions.CheckFbDZP255(this.devData);
                            }
                            else
                            {
                                // The modification date reader's status and message form the error
                                // text.
                                this.lastError = "E" + this.modificationDate.CommStatus.ToString() +
                                                "\n" + this.modificationDate.ErrorMessage;
                                this.state = States.doneError;
                            }
                        }
                        break;
                    }
                // Runs the closing work in a fixed order: post-read actions, the serial number
                // check, CB units, physical range checks, counter write-back, SIL fixes,
                // protection states, then the modified flag reset.
                case States.doneOK:
                    {
                        MetScanPrMethods dtmFunctions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;
                        DtmMethodArgument arg = new DtmMethodArgument(this.devData, this.context, this.dictionary, 0, this.parList);

                        // Execute Post read Actions for some devices and variables
                        for (int i = 0; i < postReadActions.Count; i++)
                        {
                            // Each queued action is invoked by name with the device-level argument
                            // and a null third argument.
                            dtmFunctions.InvokeFunction((string)postReadActions[i], arg, null);
                        }

                        // Compares the current serial number with the one stored before any read
                        // took place.
                        dtmFunctions.PostReadCheckSerialNumber(this.serialNumberOld, arg);

                        // Units are recomputed for every CB block, including blocks that were not
                        // read in this job, and marked validated.
                        for (int blockNo = 1; blockNo <= this.devData.GetVariable("MaxCbCount").ValueInt; blockNo++)
                        {
                            dtmFunctions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;
                            this.devData.GetVariable("CbValueUnit", "CB", blockNo).ValueInt =
                              dtmFunctions.CbValueSelUnit(arg, blockNo, this.devData.GetVariable("CbValueSel", "CB", blockNo).ValueInt);
                            this.devData.GetVariable("CbValueUnit", "CB", blockNo).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                        }

                        dtmFunctions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;
                        // The physical range check runs after the post-read actions and the CB
                        // units have been settled.
                        dtmFunctions.CheckFbAdjustPhysRanges(this.devData);

                        // Each counter's device value is stored in the matching instance variable
                        // as validated. The next upload compares against these values.
                        for (int i = 0; i < this.changeCounters.Count; i++)
                        {
                            ChangeCounter cc = this.changeCounters[i] as ChangeCounter;
                            // The counter's name doubles as the instance variable name; counters
                            // without a matching variable are skipped.
                            InstanceVariable ic = this.devData.GetVariable(cc.Name);
                            if (ic != null)
                            {
                                // The device value is stored as a long. For example, a
                                // CounterDevice of 42 becomes the stored value 42, which the next
                                // upload compares against.
                                ic.ValueLong = cc.CounterDevice;
                                ic.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            }
                        }

                        // SIL devices get fixed values for AB block 2 and fixed unit and type for
                        // AB blocks 10..13, all marked validated, whatever the device reported.
                        if (isSil)
                        {
                            int blockNo = 2;
                            // On SIL devices, AB block 2 is given fixed string values for type,
                            // current mode, false-signal function, value selection and current
                            // limit.
                            this.devData.GetVariable("AbType", "AB", blockNo).ValueStr = "3";
                            this.devData.GetVariable("AbCurrentModeSel", "AB", blockNo).ValueStr = "33";
                            this.devData.GetVariable("AbFalseSignalFunctionSel", "AB", blockNo).ValueStr = "0";
                            this.devData.GetVariable("AbValueSel", "AB", blockNo).ValueStr = "10";
                            this.devData.GetVariable("AbCurrentLimitSel", "AB", blockNo).ValueStr = "0";

                            this.devData.GetVariable("AbType", "AB", blockNo).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            this.devData.GetVariable("AbCurrentModeSel", "AB", blockNo).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            this.devData.GetVariable("AbFalseSignalFunctionSel", "AB", blockNo).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            this.devData.GetVariable("AbValueSel", "AB", blockNo).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            this.devData.GetVariable("AbCurrentLimitSel", "AB", blockNo).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                            // AB blocks 10 to 13 get unit "39" and type 1, marked validated,
                            // overriding whatever was read or set for blocks 10 and 11 earlier.
                            for (blockNo = 10; blockNo <= 13; blockNo++)
                            {
                                this.devData.GetVariable("AbUnitSel", "AB", blockNo).ValueStr = "39";
                                this.devData.GetVariable("AbUnitSel", "AB", blockNo).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                                this.devData.GetVariable("AbType", "AB", blockNo).ValueInt = 1;
                                this.devData.GetVariable("AbType", "AB", blockNo).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            }
                        }

                        // Store protection variables from device in the global provider keystorage
                        // Warning: This will prevent a configurator to limits some kind of parameters
                        KeyStorage keyStorage = new KeyStorage(context.ToolsMyZalvarenClientPath);
                        // Protection states are written only on success, after all data is in
                        // place.
                        keyStorage.WriteProtectionState(dtmFunctions.GetKeyStorageProtectionStates(arg));

                        // Data written, devData not modified any more
                        this.devData.ResetModified();

                        this.Success = true;
                        // The final progress is 100 with an empty text, both here and in
                        // doneError.
                        this.progress = new ProgressInfo(this.jobType, "", 100, false);
                        this.jobDone = true;
                        break;
                    }
                case States.doneError:
                    {
                        // The release path in doJob sets the same flags directly and never reaches
                        // this state.
                        this.Success = false;
                        this.progress = new ProgressInfo(this.jobType, "", 100, false);
                        this.jobDone = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Cancels a running lin table read and releases the current packet. Other nested jobs are
        /// not stopped here.
        /// </summary>
        public override void Release()
        {
            if (this.lintab != null)
            {
                // Only the lin table reader is cancelled. The file loader, counter loader, TB
                // check and password job are left as they are.
                this.lintab.Cancel();
            }


            if (this.comm != null)
            {
                // Releases whichever packet this.comm holds, which is the one built by the most
                // recent init state.
                this.comm.Release();
            }
        }

        /// <summary>
        /// Success data is returned only when the last stored status is FDT_OK. Any other value,
        /// including the save-data warning, is reported as an error together with lastError.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // Both conditions must hold. A job whose last packet ended OK but which failed in a
            // helper job, such as a file read, still reports an error.
            if (this.commStatus == (int)NetCommWrapper.VVOCommState.OK && this.Success)
            {
                CsrUpDownload sdUpDownload = new CsrUpDownload();
                sdUpDownload.DeviceName = this.deviceName;
                res.SpecificData = sdUpDownload;
            }
            else
            {
                // The error carries the last stored packet status as a string, together with
                // lastError.
                res.ErrInfo = new CsrErrorInfo(this.commStatus.ToString(), this.lastError);
            }
        }


        /// <summary>
        /// Returns the same InstanceVariables object passed to the constructor, now filled by the
        /// job.
        /// </summary>
        public override InstanceVariables GetVariables()
        {
            return this.devData;
        }

        /// <summary>
        /// Always reports changed, so callers take the variables after every run, even a failed or
        /// cancelled one.
        /// </summary>
        public override bool VariablesChanged
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Decides whether the parameter blocks of one type need a fresh read. The answer is yes
        /// when the group counter read from the device differs, when any block's counter in the
        /// pre-upload snapshot is negative, or when any block holds a parameter that is not
        /// validated. Names are derived from the two-letter type: "EB" gives "ChangeCounterEb",
        /// "MaxEbCount" and "EbChangeCounter". The type must be at least two characters long or
        /// Substring throws.
        /// </summary>
        private bool blockUploadRequired(String blockType)
        {
            bool changeCounterChanged = false;
            // For "PB" the group counter name becomes "ChangeCounterPb" and the limit
            // "MaxPbCount"; only the first two characters are used.
            string counter = "ChangeCounter" + blockType.Substring(0,1).ToUpper()+blockType.Substring(1,1).ToLower();
            int start = 1;
            // The Max variable must exist in devData, because its ValueInt is read directly.
            int end = this.devData.GetVariable("Max" + blockType.Substring(0,1).ToUpper()+blockType.Substring(1,1).ToLower() + "Count").ValueInt;
            // TB blocks are numbered from 0, so for MaxTbCount = 4 the loop covers blocks 0..3.
            // All other types run from 1 to Max.
            if (blockType == "TB")
            {
                start = 0;
                end--;
            }

            // When the group counter variable or its entry from the device is absent, the group
            // counter alone does not force a read. Only the per-block checks below apply.
            if (this.devData.GetVariable(counter) != null)
            {
                if (this.changeCounters.GetItem(counter) != null)
                {
                    changeCounterChanged = !this.changeCounters.GetItem(counter).IsEqual();
                }
            }

            // Once the group counter has moved, the per-block scan is skipped entirely.
            if (!changeCounterChanged)
            {
                // Errorhandling if change counters of blocks are out of range
                for (int blockNo = start; blockNo <= end; blockNo++)
                {
                    // Each block gets its own argument carrying blockNo, which
                    // getBlockParameterList uses to find the block.
                    DtmMethodArgument arg = new DtmMethodArgument(this.devData, context, this.dictionary, blockNo, this.parList);
                    // Blocks are looked up by the upper-cased type and the block number as a
                    // string. A missing block adds nothing to the decision.
                    if (this.devData.Groups[blockType.ToUpper()].Blocks[blockNo.ToString()] != null)
                    {
                        // The per-block counter is read from the snapshot, not from devData, so
                        // values written during this job do not affect the result.
                        InstanceVariable newCnt = this.devDataOld.GetVariable(blockType.Substring(0, 1).ToUpper() + blockType.Substring(1, 1).ToLower() + "ChangeCounter",
                            blockType.ToUpper(), blockNo);
                        if (newCnt != null)
                        {
                            // A negative counter in the snapshot means the block was reset on an
                            // earlier pass, as done for inactive EB/FB blocks. That forces a read
                            // of the whole type.
                            if (newCnt.ValueInt < 0)
                                changeCounterChanged = true;
                        }
                        bool compatibleCheck = true;
                        // Only the compatibleCheck flag is used here. The returned list is
                        // discarded.
                        ArrayList list = this.getBlockParameterList(false, blockType.ToUpper(), arg, ref compatibleCheck);

                        if (!compatibleCheck)
                        {
                            changeCounterChanged = true;
                        }
                    }
                }
            }

            // The loop does not stop at the first hit, but later blocks can only confirm true.
            return changeCounterChanged;
        }

        /// <summary>
        /// Forwards with met391SilParameter false, which every call site in this class uses.
        /// </summary>
        private void addParameterToItemList(string parId, string blockType, int blockNo, int idx)
        {
            this.addParameterToItemList(parId, blockType, blockNo, idx, false);
        }

        /// <summary>
        /// Builds one request item for a block parameter and appends it to this.comm and this.items
        /// at the same time. this.comm must already be a new CMD_GET_MULTI packet, and idx must
        /// equal the item's position in this.items, because the reply walks read back by that
        /// position. A parameter or transaction missing from the definitions is skipped in release
        /// builds, which shifts every later position.
        /// </summary>
        private void addParameterToItemList(string parId, string blockType, int blockNo, int idx, bool met391SilParameter)
        {
            Parameter par = this.parList.Items.GetItemByName(parId);
            System.Diagnostics.Debug.Assert(par != null, "Fehler in Parameterdefinition", parId);
            if (par != null)
            {
                Transaction trans = this.transactionsList.Items.GetItemByName(par.TransactionName);
                System.Diagnostics.Debug.Assert(trans != null, "Fehler in Parameterdefinition: Transaktion nicht vorhanden", parId + "/" + par.TransactionName);
                if (trans != null)
                {
                    InstanceVariable ai = null;
                    // An empty block type reads a top-level variable; any other value reads the
                    // variable of that block and number.
                    if (blockType == "")
                        ai = this.devData.GetVariable(parId);
                    else
                        ai = this.devData.GetVariable(parId, blockType, blockNo);

                    VvoTransaction vt = trans as VvoTransaction;
                    int[] sdI = new int[vt.IndexList.Length];
                    for (int i = 0; i < sdI.Length; i++)
                    {
                        // Each index of the transaction is resolved by its kind: reference indices
                        // read their data relative to the owning variable ai, enum indices take
                        // the block number, and constant indices send their fixed value.
                        VvoIndex ind = vt.IndexList[i];
                        if (ind is VvoIndexRef)
                        {
                            sdI[i] = (ind as VvoIndexRef).GetData(ai, this.devData);
                        }
                        else if (ind is VvoIndexEnum)
                        {
                            // Index entries of type BlockIndex are one-based on the wire. blockNo
                            // 3 is sent as 4; other enum indices send blockNo unchanged.
                            if (((ind as VvoIndexEnum).IndexType) == VvoIndexEnum.IndexEnumType.BlockIndex)
                                sdI[i] = blockNo + 1;
                            else
                                sdI[i] = blockNo;
                        }
                        else
                        {
                            sdI[i] = (ind as VvoIndexConst).IndexValue;
                        }
                    }

                    if (met391SilParameter)
                    {
                        // Sets bit 0x1000 in the transaction number. No caller in this class
                        // passes true.
                        vt.Number = vt.Number | 0x1000;
                    }

                    // The item stores the position, the transaction and the resolved index array.
                    // Its CommIndex and VvoIndex are what go into the packet below.
                    upDownloadItem item = new upDownloadItem(idx, trans, sdI);

                    // Each PostReadAction name is queued once, however many parameters carry it.
                    // doneOK runs them after all data is in.
                    string action = (string)par.GetPropertyValue("PostReadAction", "");
                    if (action != "")
                    {
                        if (!this.postReadActions.Contains(action))
                        {
                            this.postReadActions.Add(action);
                        }
                    }

                    // The item records its block type and number; the reply walks do not read
                    // them.
                    item.BlockType = blockType;
                    item.BlockNo = blockNo;
                    // The item list and the packet are appended in the same call, so their orders
                    // stay identical.
                    items.Add(item);

                    this.comm.AddParameter(item.CommIndex, vt.Number, vt.Escape == 1, item.VvoIndex);
                }
            }
        }

        /// <summary>
        /// Collects the non-block VvoTransaction parameters to read. A parameter is read when its
        /// change-counter group reports a difference, when it has no group at all, or when its
        /// value is not validated. UploadException "1" always suppresses the read; "2" suppresses
        /// it only when this job runs after a download.
        /// </summary>
        private ArrayList getUploadItemList(bool referencedVariablesOnly)
        {
            int itemIdx = 0;
            ArrayList list = new ArrayList();
            ArrayList reflist = new ArrayList();

            // Walks devData.Variables, looks each one up in the parameter and transaction lists,
            // and skips any variable without a parameter definition or with a non-Vvo transaction.
            foreach (InstanceVariable var in this.devData.Variables)
            {
                Parameter par = this.parList.Items.GetItemByName(var.ID);
                if (par != null)
                {
                    Transaction trans = this.transactionsList.Items.GetItemByName(par.TransactionName);
                    if (trans != null)
                    {
                        if (trans is VvoTransaction)
                        {
                            bool upload = false;

                            // If change counter has changed ...
                            string ccg = (string)par.GetPropertyValue("ChangeCounterGroup", "");
                            if (ccg != "")
                            {
                                // A group name that is missing from the counter list does not
                                // force a read by itself. Only the validation status below can
                                // then select the parameter.
                                int idxCc = this.changeCounters.IndexOf(new ChangeCounter(ccg));
                                if (idxCc >= 0)
                                {
                                    if (!(this.changeCounters[idxCc] as ChangeCounter).IsEqual())
                                    {
                                        upload = true;
                                    }
                                }
                            }
                            else
                            {
                                // ... or variable is out of sync
                                upload = true;
                            }
                    
                            // ... or variable value is obsolet
                            if (!(var.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                            {
                                upload = true;
                            }

                            // UploadException
                            if (upload)
                            {
                                // The exception property is only consulted for parameters already
                                // selected. It can remove a parameter from the request, but it
                                // never adds one.
                                ElementPropertyConst prop = ((ElementPropertyConst)par.PropertyList.GetItemByName("UploadException"));
                                if (prop != null)
                                {
                                    // Do not upload, if parameter is excepted at upload (1) or
                                    // it should not upload after a realod was performend (2)
                                    if (prop.ConstValue == "1"
                                        || (this.reloadAfterDownload && prop.ConstValue == "2"))
                                        upload = false;
                                }
                            }



                            if (upload)
                            {
                                VvoTransaction vt = trans as VvoTransaction;
                                int[] sdI = new int[vt.IndexList.Length];
                                for (int i = 0; i < sdI.Length; i++)
                                {
                                    VvoIndex ind = vt.IndexList[i];
                                    if (ind is VvoIndexRef)
                                    {
                                        // Reference indices are resolved against devData with no
                                        // owning variable. Enum indices are sent as 0 because
                                        // these parameters belong to no block.
                                        sdI[i] = (ind as VvoIndexRef).GetData(null, this.devData);
                                        // Referenced variable names are gathered here only for the
                                        // referencedVariablesOnly filter below.
                                        if (!reflist.Contains((ind as VvoIndexRef).VariableReference))
                                        {
                                            reflist.Add((ind as VvoIndexRef).VariableReference);
                                        }
                                    }
                                    else if (ind is VvoIndexEnum)
                                    {
                                        sdI[i] = 0;
                                    }
                                    else
                                    {
                                        sdI[i] = (ind as VvoIndexConst).IndexValue;
                                    }
                                }

                                // itemIdx counts selected items only, so positions run 0, 1, 2 and
                                // so on in selection order, whatever the order of variables
                                // skipped in between.
                                upDownloadItem item = new upDownloadItem(itemIdx, trans, sdI);

                                string action = (string)par.GetPropertyValue("PostReadAction", "");
                                if (action != "")
                                {
                                    if (!this.postReadActions.Contains(action))
                                    {
                                        this.postReadActions.Add(action);
                                    }
                                }

                                list.Add(item);
                                itemIdx++;
                            }
                        }
                    }
                }
            }

            // With referencedVariablesOnly, only items whose transaction content holds a variable
            // used as an index by another selected item are kept. doJob always passes false.
            if (referencedVariablesOnly)
            {
                ArrayList list1 = new ArrayList();

                for (int i = 0; i < list.Count; i++)
                {
                    upDownloadItem item = list[i] as upDownloadItem;
                    for (int j = 0; j < item.LinkedTransaction.Content.Length; j++)
                    {
                        if (reflist.Contains(item.LinkedTransaction.Content[j].ParameterName))
                        {
                            list1.Add(item);
                            break;
                        }
                    }
                }

                return list1;
            }
            else
            {
                return list;
            }
        }

        /// <summary>
        /// Lists the parameter names of one block that exist in the definitions, have a
        /// VvoTransaction and apply to the connected firmware. For downloads, read-only parameters
        /// are left out. allOnline is only ever cleared, never set, so callers must pass it in as
        /// true. A missing block yields an empty list and leaves the flag as it was.
        /// </summary>
        private ArrayList getBlockParameterList(bool forDownload,
                                                 string blockType, DtmMethodArgument arg, ref bool allOnline)
        {
            ArrayList list = new ArrayList();
            // The group named by blockType must exist; the block is found by the argument's block
            // number as a string.
            Block block = arg.Variables.Groups[blockType].Blocks.GetItemByName(arg.BlockNo.ToString());


            if (block == null)
                return list;
            
            foreach (InstanceVariable var in block.Variables)
            {
                // Each variable of the block is kept only when it has a parameter definition, a
                // VvoTransaction and a version match with the online firmware.
                Parameter par = arg.ParameterList.Items.GetItemByName(var.ID);
                if (par == null)
                {
                    continue;
                }

                VvoTransaction trans = this.transactionsList.Items.GetItemByName(par.TransactionName) as VvoTransaction;
                if (trans == null)
                {
                    continue;
                }

                // if parameter is not for the online version it is not used
                if (!par.CheckVersion(arg.Context.OnlineInfo.FirmwareVersion))
                {
                    continue;
                }

                if (forDownload)
                {
                    // if parameter is readonly it is not used for download
                    if ((bool)par.GetPropertyValue("ReadOnly", false))
                    {
                        continue;
                    }
                }

                // The parameter's own name is listed, and addParameterToItemList later uses it to
                // find the same variable within the block.
                list.Add(par.Name);
                // A variable that is listed but not validated clears the flag, and the callers
                // then request the whole block.
                if (!(var.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                    allOnline = false;
            }

            return list;
        }

        /// <summary>
        /// Handles an upload that follows a download. An entry "*" in the changed list, or a
        /// parameter whose DependendParameters is "*", means every counter may have moved, so
        /// nothing is adjusted. Otherwise each comma-separated dependent named in
        /// DependendParameters is marked modified so standardParameter reads it again.
        /// </summary>
        private void checkChangeCounterAfterDownload()
        {
            bool allChangeCountersUploaded = true;

            // A "*" entry does not stop the loop; the dependents of the other ids are still
            // marked.
            for (int i = 0; i < changedParameterList.Count; i++)
            {
                string id = (string)changedParameterList[i];
                if (id == "*")
                {
                    allChangeCountersUploaded = false;
                }
                else
                {
                    // Every id other than "*" must name an existing parameter; a null result would
                    // throw on PropertyList.
                    Parameter par = this.parList.Items.GetItemByName(id);
                    ElementPropertyConst prop = par.PropertyList.GetItemByName("DependendParameters") as ElementPropertyConst;
                    if (prop != null)
                    {
                        if (prop.ConstValue == "*")
                        {
                            allChangeCountersUploaded = false;
                        }
                        else
                        {
                            // The dependents are split on commas, so "A,B" marks A and B. Names
                            // that devData does not hold are ignored.
                            string[] sa = prop.ConstValue.Split(new char[] { ',' });
                            for (int j = 0; j < sa.Length; j++)
                            {
                                InstanceVariable var = this.devData.GetVariable(sa[j]);
                                if (var != null)
                                {
                                    // Dropping the status to defaultData makes getUploadItemList
                                    // treat the variable as not validated, so the
                                    // standardParameter request includes it.
                                    var.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                                }
                            }

                        }
                    }
                }
            }

            // Only when no wildcard was seen is the ChangeCounterSb entry aligned with the device,
            // both in the counter list and in devData. This keeps that counter from counting as
            // changed by the download this tool just performed.
            if (allChangeCountersUploaded)
            {
                for (int i = 0; i < this.changeCounters.Count; i++)
                {
                    ChangeCounter cc = (ChangeCounter)this.changeCounters[i];
                    // Only the counter named ChangeCounterSb is aligned; all other counters keep
                    // their device and instance values.
                    if (cc.Name == "ChangeCounterSb")
                    {
                        cc.CounterInstance = cc.CounterDevice;
                        this.devData.GetVariable(cc.Name).ValueLong = cc.CounterDevice;
                    }
                }
            }
        }
    }
}
