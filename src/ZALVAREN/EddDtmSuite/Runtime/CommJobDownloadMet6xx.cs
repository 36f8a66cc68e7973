/*
 * Runs a device download as a state machine that moves one step on each doJob call. It first
 * uploads the change counters, then sends the chosen header parameters and then the blocks of each
 * type in a fixed order (EB, FB, AB, MB with its list bits cleared and restored, CB, PB, TB).
 * After that come the linearisation tables, three files, the PIN or the SIL relay values, an
 * optional radio step and the modification date. Wait states poll a CommPacket or a helper
 * function object and only move on once it reports done, so fields such as state, comm, items and
 * StateInitialized carry progress between calls. getDownloadItemList picks the parameters to send
 * from change counters, modification flags and description properties. A final upload job rereads
 * the changed parameters, and its variables replace devData; any failure or a release request ends
 * in doneError.
 */
using System;
using System.Collections;

using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Keeps all progress in instance fields, so each doJob call does exactly one step of the
    /// download and later calls continue from the stored state.
    /// </summary>
    public class CommJobDownloadMet6xx : CommJob
    {
        /// <summary>
        /// Steps of the download: init and plain states build a request, and wait states poll it.
        /// Cast to int, the members are also the step keys registered in progressData and looked up
        /// through GetProgressInfo.
        /// </summary>
        protected enum States
        {
            notStarted = 0,
            waitBaseData,
            preDownloadActions,
            waitPreDownloadActions,
            standardParameter,
            waitStandardParameter,
            actionTB,
            waitActionTB,
            initBlockParameterEB,
            initBlockParameterFB,
            initBlockParameterAB,
            initBlockParameterMB,
            initBlockParameterCB,
            initBlockParameterPB,
            initBlockParameterTB,
            waitBlockParameterEB,
            waitBlockParameterFB,
            waitBlockParameterAB,
            waitBlockParameterMB,
            waitBlockParameterCB,
            waitBlockParameterPB,
            waitBlockParameterTB,
            initDnDeactivateMB,
            initDnActivateMB,
            initLinTable,
            waitLinTable,
            initFile1,
            initFile2,
            initFile3,
            waitFile1,
            waitFile2,
            waitFile3,
            initPin,
            waitPin,
            initLoadSilParameter,
            waitLoadSilParameter,
            initSilParameter,
            waitSilParameter,
            postDownloadActions,
            waitPostDownloadActions,
            initChangeFrequencyBand,
            waitChangeFrequencyBand,
            modificationDate,
            waitModificationDate,
            reload,
            waitReload,
            doneOk,
            doneError,
            uploadHartMasterMode,
            waitUploadHartMasterMode,
            waitDownloadHartMasterMode,
            downloadDisplayedValueSel,
            waitDownloadDisplayedValueSel,
            waitingTime,
        }

        /// <summary>
        /// Current step; doJob switches on it, and each case sets the value for the next call.
        /// </summary>
        protected CommJobDownloadMet6xx.States state;
        /// <summary>
        /// Status of the last completed packet. Most wait states accept 0 and 1 and treat higher
        /// values as failure, while waitPin and waitLoadSilParameter accept only 0. GetSpecificData
        /// reads it to choose between result and error info.
        /// </summary>
        protected int commStatus;

        protected string deviceName;
        /// <summary>
        /// Shared work list of upDownloadItem for the current stage. Each init state clears and
        /// refills it, and DownloadBlockParameter or DownloadDeactivateMbBlock read it in the state
        /// that follows, so no other stage may touch it in between.
        /// </summary>
        protected ArrayList items;
        /// <summary>
        /// Per-trend values read in waitActionTB, sized to MaxTbCount; an entry whose slot reported
        /// a non-zero status keeps its default 0.
        /// </summary>
        private int[] tbList;

        // Tabellen
        private int lintabNr;
        /// <summary>
        /// Change counters uploaded in waitBaseData. getDownloadItemList, the lin table stage and
        /// the file stages compare them to decide what to send, so every later stage depends on
        /// waitBaseData having succeeded.
        /// </summary>
        protected ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ChangeCounterArrayList changeCounters;

        // Kommunikationsobjekt
        protected CommPacket comm;

        // Globale Kopien von Objekte zur Datenhaltung im Aufrufer
        protected InstanceVariables devData;
        /// <summary>
        /// Separate instance rebuilt from the serialized form of devData at construction, so it
        /// keeps the starting values while devData is changed.
        /// </summary>
        protected InstanceVariables devDataOld;
        protected DeviceDescription.Parameters parList;
        protected DeviceDescription.Transactions transactionsList;

        // Packete, die bei manchen Aktionen notwendig sind
        protected DtmContext context;

        /// <summary>
        /// Function object for the lin table currently in transfer. It is recreated for each table
        /// number, and Release cancels it if it is set.
        /// </summary>
        private SpecialCommFunctionLintable lintab;
        // Welche Parameter auf den Geräten sind zu überprüfen
        protected DtmLibrary.SpecialCommFunctionChangeCounterMet changeCounterLoader;
        /// <summary>
        /// Loader for the file currently in transfer, replaced by each initFile state that finds
        /// its counter entry.
        /// </summary>
        protected DtmLibrary.SpecialCommFunctionFileLoader fileLoader;

        /// <summary>
        /// Two-phase flag shared by DownloadBlockParameter and both MB helpers. False means the
        /// next call builds a packet, and true means it polls that packet. It is reset when the
        /// poll completes, so only one of these helpers may be in progress at a time.
        /// </summary>
        protected bool StateInitialized = false;

        protected ArrayList postReadActions;
        /// <summary>
        /// Upload job stepped in waitReload; on success its variables become devData.
        /// </summary>
        private CommJobUploadMet6xx reloadJob;
        /// <summary>
        /// Writes the modification date after all parameter stages; it is created in the
        /// modificationDate state and stepped in waitModificationDate.
        /// </summary>
        protected SpecialCommFunctionModificationDate modificationDate;

        /// <summary>
        /// Collects the names of the header parameters chosen in the standardParameter stage; block
        /// stages pass null, so their parameters are not added.
        /// </summary>
        protected ArrayList changedParameterList;

        /// <summary>
        /// Set when OnlineInfo.SilDevice is 1. It sends the job to the SIL check instead of the PIN
        /// step after the files, and it is passed to IsSilCpuParameter when the AB blocks are
        /// filtered.
        /// </summary>
        private bool isSil;
        /// <summary>
        /// Three flags for AB block 10, set in waitLoadSilParameter in the order mode selection,
        /// lower threshold, upper threshold; initSilParameter adds only the flagged values.
        /// </summary>
        private bool[] relais3ChangedSil;
        /// <summary>
        /// Same three flags for AB block 11, in the same order.
        /// </summary>
        private bool[] relais4ChangedSil;
        /// <summary>
        /// Set when the PIN read back in waitLoadSilParameter differs from devData; once set, it
        /// alone is enough to run the SIL write stage.
        /// </summary>
        private bool pinChangedSil;

        /// <summary>
        /// Only stores references and sets the start state; no communication happens before the
        /// first doJob call.
        /// </summary>
        public CommJobDownloadMet6xx(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData,
            DeviceDescription.Parameters parList, DeviceDescription.Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            this.jobType = initData.JobType;
            this.state = CommJobDownloadMet6xx.States.notStarted;
            this.deviceName = "";
            this.devData = devData;
            // Serialize and DeSerialize give a second object, so later writes to devData do not
            // reach this snapshot.
            this.devDataOld = InstanceVariables.DeSerialize(devData.Serialize());
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;

            this.lintab = null;
            // Lin tables are numbered from 128; initLinTable walks from here up to LtCount + 127.
            this.lintabNr = 128;

            this.items = new ArrayList();

            this.changedParameterList = new ArrayList();

            this.isSil = false;
        }

        /// <summary>
        /// Performs one step per call and returns. jobDone is set only in doneOk, doneError or on
        /// release, so callers keep calling until then.
        /// </summary>
        protected override void doJob()
        {
            // A release request is checked before every step, so it ends the job on the next call
            // whatever stage is in progress, even while a packet is still outstanding.
            if (releaseRequest)
            {
                state = States.doneError;
                this.lastError = "Canceled";
                this.Success = false;
                jobDone = true;
                return;
            }

            switch (this.state)
            {
                case States.notStarted:
                    // Registers progress weights. For the son measuring type only the third file
                    // step is added, giving 5 + 5 + 30 + 10 + 10 = 60 in total; other types add
                    // the lin table step and three file steps, giving 90.
                    progressData.StartPerc = 10;
                    progressData.AddStep((int)States.notStarted, 5.0, dictionary.Text("mmuster_sId_69"));
                    progressData.AddStep((int)States.waitBaseData, 5.0, dictionary.Text("mmuster_sId_69"));
                    progressData.AddStep((int)States.waitStandardParameter, 30.0, dictionary.Text("mmuster_sId_69"));
                    DtmLibrary.ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                    if (subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son)
                    {
                        progressData.AddStep((int)States.waitFile3, 10.0, dictionary.Text("7326"));
                    }
                    else
                    {
                        progressData.AddStep((int)States.waitLinTable, 10.0, dictionary.Text("4204"));
                        progressData.AddStep((int)States.waitFile1, 10.0, dictionary.Text("4359"));
                        progressData.AddStep((int)States.waitFile2, 10.0, dictionary.Text("4359"));
                        progressData.AddStep((int)States.waitFile3, 10.0, dictionary.Text("4359"));
                    }
                    progressData.AddStep((int)States.waitReload, 10.0, dictionary.Text("103")); //Update Gerät

                    this.progress = this.progressData.GetProgressInfo((int)this.state, 0.5, this.jobType);

                    // The counter loader is created for upload: it reads the device's change
                    // counters so later stages can compare them with the stored ones.
                    this.changeCounterLoader = new SpecialCommFunctionChangeCounterMet(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
                    if (context.OnlineInfo.SilDevice == 1)
                        isSil = true;
                    this.state = States.waitBaseData;
                    break;

                case States.waitBaseData:
                    this.progress = this.progressData.GetProgressInfo((int)this.state, 0.5, this.jobType);
                    // The loader does one step per call, and the state stays here until it reports
                    // done.
                    this.changeCounterLoader.DoJob();

                    if (this.changeCounterLoader.CommFunctionState == JobStates.done)
                    {
                        if (this.changeCounterLoader.Success)
                        {
                            this.changeCounters = this.changeCounterLoader.ChangeCounterList;
                            this.state = States.standardParameter;
                        }
                        else
                        {
                            // Error text format is "E", the status, a line break and the loader's
                            // message, e.g. status 5 gives "E5" followed by the message line.
                            this.lastError = "E" + this.changeCounterLoader.CommStatus.ToString() + "\n" +
                                this.changeCounterLoader.ErrorMessage;
                            this.state = States.doneError;
                        }
                    }
                    break;

                case States.standardParameter:
                    // Header parameters are selected with an empty block type, and their names go
                    // into changedParameterList. Each item's CommIndex is its position in the
                    // sorted list, so packet slot i belongs to items[i] when results are read
                    // back.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    items.Clear();
                    this.getDownloadItemList(items, this.changedParameterList);
                    for (int i = 0; i < items.Count; i++)
                    {
                        upDownloadItem item = items[i] as upDownloadItem;
                        DeviceDescription.VvoTransaction trans = item.LinkedTransaction as DeviceDescription.VvoTransaction;
                        item.CommIndex = i;
                        comm.AddParameter(item.CommIndex, trans.Number, trans.Escape == 1, item.VvoIndex);
                        item.SetDownloadData(comm, this.devData, this.parList, items);
                    }
                    this.state = States.waitStandardParameter;
                    break;

                case States.waitStandardParameter:
                    // Progress within this step comes from the packet itself rather than a fixed
                    // fraction.
                    this.progress = this.progressData.GetProgressInfo((int)this.state, comm.GetProgress(), this.jobType);

                    // PollAsync returns true once the packet has finished; until then the state
                    // stays here and the next call polls again.
                    if (comm.PollAsync())
                    {
                        this.commStatus = comm.GetCommStatus();
                        // Status 1 still counts as success here. Every item whose slot reports a
                        // non-zero status is turned into error text through GetErrorInfo, and
                        // non-empty texts are logged while the job continues.
                        if (this.commStatus == 0 || this.commStatus == 1)
                        {
                            if (this.commStatus == 1)
                            {
                                for (int i = 0; i < items.Count; i++)
                                {
                                    upDownloadItem item = items[i] as upDownloadItem;
                                    if (this.comm.GetParameterStatus(item.CommIndex) != 0)
                                    {
                                        string error = item.GetErrorInfo(this.comm, this.parList, this.context, this.devData, this.dictionary, this.transactionsList);
                                        if (error != "")
                                            this.errorLogger.Add(error);
                                    }
                                }
                            }
                            this.state = States.actionTB;
                            // Success is set here already; a later failure resets it through
                            // doneError.
                            this.Success = true;
                        }
                        else
                        {
                            this.lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                            this.state = States.doneError;
                        }
                    }
                    break;

                case States.actionTB:
                    // Aktive Trends ermittln
                    if (devData.GetVariable("MaxTbCount").ValueInt > 0)
                    {
                        this.tbList = new int[devData.GetVariable("MaxTbCount").ValueInt];

                        DtmLibrary.MetScanPrMethods mtd = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                        DtmLibrary.DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
                        if (mtd.IsCompatibleVersion("F", devData) && mtd.IsCommunication(arg))
                        {
                            if (devData.GetVariable("MaxTbCount").ValueInt > 0)
                            {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                for (int i = 0; i < devData.GetVariable("MaxTbCount").ValueInt; i++)
                                {
                                    // One slot per trend i with transaction 135 and index bytes
                                    // built from "i,1", e.g. "2,1" for trend 2. The slot number
                                    // equals the trend index, so waitActionTB can map results
                                    // straight into tbList.
                                    comm.AddParameter(i, 135, true, CommJob.IndexBytes(i.ToString() + ",1"));
                                }
                                this.state = States.waitActionTB;
                            }
                            else
                            {
                                this.state = States.initBlockParameterEB;
                            }

                        }
                        else
                        {
                            this.state = States.initBlockParameterEB;
                        }
                    }
                    else
                    {
                        this.state = States.initBlockParameterEB;
                    }
                    break;

                case States.waitActionTB:
                    if (this.comm.PollAsync())
                    {
                        this.commStatus = this.comm.GetCommStatus();
                        if (this.commStatus == 0 || this.commStatus == 1)
                        {
                            // Only slots with status 0 are copied into tbList; the others keep 0.
                            for (int i = 0; i < devData.GetVariable("MaxTbCount").ValueInt; i++)
                            {
                                if (this.comm.GetParameterStatus(i) == 0)
                                {
                                    this.tbList[i] = this.comm.GetDataInt(i);
                                }
                            }
                            this.state = States.initBlockParameterEB;
                        }
                        else
                        {
                            this.state = States.doneError;
                        }
                    }
                    break;

                case States.initBlockParameterEB:
                    string bl = "EB";
                    // EB blocks 1 to MaxEbCount are collected into one list. Block 16 skips the
                    // IsMstActive check, and blocks without an EbType variable are left out.
                    DtmLibrary.MetScanPrMethods mtdEB = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                    items.Clear();

                    for (int i = 1; i <= devData.GetVariable("MaxEbCount").ValueInt; i++)
                    {
                        DtmLibrary.DtmMethodArgument argEB = new DtmMethodArgument(devData, context, dictionary,
                            mtdEB.ItemNoFromBlockNo(i, "FB", context.DeviceTypeId), this.parList);
						if (i == 16 || mtdEB.IsMstActive(argEB))
                        {
                            //There is no EB16 for some device types
                            if (devData.GetVariable("EbType", bl, i) != null)
                            {
                                // Appends to the shared items list and resorts it, so all EB
                                // blocks end up in a single packet sent by DownloadBlockParameter.
                                this.getDownloadItemList(bl, i, items);
                            }
                        }
                    }

                    // With no items the wait state is skipped, and the next block type starts on
                    // the next call.
                    if (items.Count > 0)
                        this.state = States.waitBlockParameterEB;
                    else
                        this.state = States.initBlockParameterFB;
                    break;

                case States.initBlockParameterFB:
                    bl = "FB";
                    items.Clear();
                    DtmLibrary.MetScanPrMethods mtdFB = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                    // FB blocks are included only where IsMstActive holds for the block's item
                    // number.
                    for (int i = 1; i <= devData.GetVariable("MaxFbCount").ValueInt; i++)
                    {
                        DtmLibrary.DtmMethodArgument argFB = new DtmMethodArgument(devData, context, dictionary,
                            mtdFB.ItemNoFromBlockNo(i, "FB", context.DeviceTypeId), this.parList);
                        if (mtdFB.IsMstActive(argFB))
                        {
                            this.getDownloadItemList(bl, i, items);
                        }
                    }

                    if (items.Count > 0)
                        this.state = States.waitBlockParameterFB;
                    else
                        this.state = States.initBlockParameterAB;
                    break;

                case States.initBlockParameterAB:
                    bl = "AB";
                    DtmLibrary.MetScanPrMethods mtdAB = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                    items.Clear();
                    // AB blocks that IsSilCpuParameter reports for the current isSil value are
                    // left out, and so are blocks without an AbType variable.
                    for (int i = 1; i <= devData.GetVariable("MaxAbCount").ValueInt; i++)
                    {
                        if (!mtdAB.IsSilCpuParameter(bl, i, isSil))
                        {
                            //This variable is only available for AB11 on some device types
                            if (devData.GetVariable("AbType", bl, i) != null)
                            {
                                this.getDownloadItemList(bl, i, items);
                            }
                        }
                    }

                    if (items.Count > 0)
                        this.state = States.waitBlockParameterAB;
                    else
                        this.state = States.initBlockParameterMB;
                    break;

                case States.initBlockParameterMB:
                    bl = "MB";
                    DtmLibrary.MetScanPrMethods mtdMB = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                    DtmLibrary.DtmMethodArgument argMB = new DtmMethodArgument(devData, context, dictionary);
                    items.Clear();
                    // MB blocks need the "B" version check and communication. When items are found
                    // they go through initDnDeactivateMB, waitBlockParameterMB and then
                    // initDnActivateMB before the CB stage.
                    if (mtdMB.IsCompatibleVersion("B", devData) && mtdMB.IsCommunication(argMB))
                    {
                        for (int i = 1; i <= devData.GetVariable("MaxMbCount").ValueInt; i++)
                        {
                            if (devData.GetVariable("MbType", bl, i) != null)
                            {
                                this.getDownloadItemList(bl, i, items);
                            }
                        }

                        if (items.Count > 0)
                            this.state = States.initDnDeactivateMB;
                        else
                            this.state = States.initBlockParameterCB;
                    }
                    else
                        this.state = States.initBlockParameterCB;
                    break;

                case States.initDnDeactivateMB:
                    // Stays here until the deactivation packet completes; on failure the helper
                    // itself sets doneError and returns false, so no branch is needed here.
                    if (this.DownloadDeactivateMbBlock())
                        this.state = States.waitBlockParameterMB;
                    break;

                case States.initDnActivateMB:
                    // Restores the MB list after the MB parameters were sent; errors reach
                    // doneError the same way as in deactivation.
                    if (this.DownloadActivateMbBlock())
                        this.state = States.initBlockParameterCB;
                    break;

                case States.initBlockParameterCB:
                    bl = "CB";
                    DtmLibrary.MetScanPrMethods mtdCB = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                    DtmLibrary.DtmMethodArgument argCB = new DtmMethodArgument(devData, context, dictionary);
                    items.Clear();
                    // CB blocks need the "R" version check and communication, and only blocks with
                    // a CbSourceBlock variable are collected.
                    if (mtdCB.IsCompatibleVersion("R", devData) && mtdCB.IsCommunication(argCB))
                    {
                        for (int i = 1; i <= devData.GetVariable("MaxCbCount").ValueInt; i++)
                        {
                            if (devData.GetVariable("CbSourceBlock", bl, i) != null)
                            {
                                this.getDownloadItemList(bl, i, items);
                            }
                        }

                        if (items.Count > 0)
                            this.state = States.waitBlockParameterCB;
                        else
                            this.state = States.initBlockParameterPB;
                    }
                    else
                        this.state = States.initBlockParameterPB;
                    break;

                case States.initBlockParameterPB:
                    bl = "PB";
                    DtmLibrary.MetScanPrMethods mtdPB = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                    items.Clear();
                    // PB blocks have no version check; only blocks with a PbSourceBlock variable
                    // are collected.
                    for (int i = 1; i <= devData.GetVariable("MaxPbCount").ValueInt; i++)
                    {
                        if (devData.GetVariable("PbSourceBlock", bl, i) != null)
                        {
                            this.getDownloadItemList(bl, i, items);
                        }
                    }

                    if (items.Count > 0)
                        this.state = States.waitBlockParameterPB;
                    else
                        this.state = States.initBlockParameterTB;
                    break;

                case States.initBlockParameterTB:
                    bl = "TB";
                    DtmLibrary.MetScanPrMethods mtdTB = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                    DtmLibrary.DtmMethodArgument argTB = new DtmMethodArgument(devData, context, dictionary);
                    items.Clear();
                    // Trend blocks are numbered from 0 to MaxTbCount - 1, unlike the other block
                    // types, which start at 1.
                    if (mtdTB.IsCompatibleVersion("F", devData) && mtdTB.IsCommunication(argTB))
                    {		
                        for (int i = 0; i < devData.GetVariable("MaxTbCount").ValueInt; i++)
                        {
                            if (devData.GetVariable("TrendActive", bl, i) != null)
                            {
                                this.getDownloadItemList(bl, i, items);
                            }
                        }

                        if (items.Count > 0)
                            this.state = States.waitBlockParameterTB;
                        else
                            this.state = States.initLinTable;
                    }
                    else
                    {
                        this.state = States.initLinTable;
                    }
                    break;

                case States.waitBlockParameterEB:
                case States.waitBlockParameterFB:
                case States.waitBlockParameterAB:
                case States.waitBlockParameterMB:
                case States.waitBlockParameterCB:
                case States.waitBlockParameterPB:
                case States.waitBlockParameterTB:
                    // All block types share one wait routine, and the inner switch picks the next
                    // stage: EB, FB, AB, MB (through activation), CB, PB, TB, then lin tables. A
                    // false return covers both still-waiting and failure, and on failure the state
                    // is already doneError.
                    if (this.DownloadBlockParameter())
                    {
                        switch (this.state)
                        {
                            case States.waitBlockParameterEB:
                                this.state = States.initBlockParameterFB;
                                break;
                            case States.waitBlockParameterFB:
                                this.state = States.initBlockParameterAB;
                                break;
                            case States.waitBlockParameterAB:
                                this.state = States.initBlockParameterMB;
                                break;
                            case States.waitBlockParameterMB:
                                this.state = States.initDnActivateMB;
                                break;
                            case States.waitBlockParameterCB:
                                this.state = States.initBlockParameterPB;
                                break;
                            case States.waitBlockParameterPB:
                                this.state = States.initBlockParameterTB;
                                break;
                            case States.waitBlockParameterTB:
                                this.state = States.initLinTable;
                                break;
                        }
                    }
                    break;

                // Handles one lin table per call. The table at lintabNr is sent only when its
                // counter says a transfer is needed. With LtCount 3, tables 128, 129 and 130 are
                // visited; at 130 the test 130 < 130 fails and the first file stage follows.
                case States.initLinTable:
                    DtmLibrary.MetScanPrMethods mtdLt = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                    if (mtdLt.LtCount(this.devData) > 0)
                    {
                        // X and Y arrays come from the LT block named after the table number, e.g.
                        // block "128".
                        lintab = new SpecialCommFunctionLintable(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, lintabNr,
                            devData.Groups["LT"].Blocks[this.lintabNr.ToString()].Variables["LinTabX"] as InstanceVariableArray,
                            devData.Groups["LT"].Blocks[this.lintabNr.ToString()].Variables["LinTabY"] as InstanceVariableArray);

                        if (lintab.UpDnloadRequired(this.changeCounters))
                        {
                            this.state = States.waitLinTable;
                        }
                        else
                        {
                            if (lintabNr < mtdLt.LtCount(devData) + 127)
                            {
                                this.lintabNr++;
                                this.state = States.initLinTable;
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

                case States.waitLinTable:
                    this.progress = this.progressData.GetProgressInfo((int)this.state, 0.5, this.jobType);

                    this.lintab.DoJob();
                    if (this.lintab.CommFunctionState == JobStates.done)
                    {
                        if (this.lintab.Success)
                        {
                            // The tables returned by the function are stored in the top-level
                            // variable collection under LinTabX and LinTabY.
                            this.devData.Variables["LinTabX"] = this.lintab.GetTableX();
                            this.devData.Variables["LinTabY"] = this.lintab.GetTableY();

                            DtmLibrary.MetScanPrMethods mtdLt2 = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                            // Same stepping rule as initLinTable: the next table follows until the
                            // last number, LtCount + 127, has been handled.
                            if (this.lintabNr < mtdLt2.LtCount(this.devData) + 127)
                            {
                                this.lintabNr++;
                                this.state = States.initLinTable;
                            }
                            else
                                this.state = States.initFile1;
                        }
                        else
                        {
                            // Error text follows the same "E", status, line break and message
                            // format as the counter stage.
                            this.lastError = "E" + this.lintab.CommStatus.ToString() + "\n" +
                                this.lintab.ErrorMessage;
                            this.state = States.doneError;
                        }
                    }
                    break;

                case States.initFile1:
                    bl = "file1";
                    int fileNr = 1;
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    // A file is sent only when its counter entry exists and either the loader
                    // reports a changed parameter or the counter differs; a missing entry skips
                    // the file. Each file stage also creates a fresh comm packet.
                    ChangeCounter filechangeCounter = changeCounters.GetItem("ChangeCounterFile1");
                    if (filechangeCounter != null)
                    {
                        this.fileLoader = new SpecialCommFunctionFileLoader(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList, fileNr);
                        if (fileLoader.ParamChanged() || !filechangeCounter.IsEqual())
                            this.state = States.waitFile1;
                        else
                            this.state = States.initFile2;
                    }
                    else
                    {
                        this.state = States.initFile2;
                    }
                    break;

                case States.waitFile1:
                    this.progress = this.progressData.GetProgressInfo((int)this.state, 0.5, this.jobType);
                    // The loader does one step per call until it reports done; failure goes to
                    // doneError without setting lastError here.
                    this.fileLoader.DoJob();
                    if (this.fileLoader.CommFunctionState == JobStates.done)
                    {
                        if (this.fileLoader.Success)
                            this.state = States.initFile2;
                        else
                            this.state = States.doneError;
                    }

                    break;

                case States.initFile2:
                    bl = "file2";
                    fileNr = 2;
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    // Same rule as file 1, applied to the second file's counter.
                    filechangeCounter = changeCounters.GetItem("ChangeCounterFile2");
                    if (filechangeCounter != null)
                    {
                        this.fileLoader = new SpecialCommFunctionFileLoader(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList, fileNr);
                        if (fileLoader.ParamChanged() || !filechangeCounter.IsEqual())
                            this.state = States.waitFile2;
                        else
                            this.state = States.initFile3;
                    }
                    else
                    {
                        this.state = States.initFile3;
                    }
                    break;

                case States.waitFile2:
                    this.progress = this.progressData.GetProgressInfo((int)this.state, 0.5, this.jobType);
                    this.fileLoader.DoJob();
                    if (this.fileLoader.CommFunctionState == JobStates.done)
                    {
                        if (this.fileLoader.Success)
                            this.state = States.initFile3;
                        else
                            this.state = States.doneError;
                    }

                    break;

                case States.initFile3:
                    bl = "file3";
                    fileNr = 3;
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    // Same rule as file 1. The packet created just above is the one initPin later
                    // fills, so initPin must follow this state.
                    filechangeCounter = changeCounters.GetItem("ChangeCounterFile3");
                    if (filechangeCounter != null)
                    {
                        this.fileLoader = new SpecialCommFunctionFileLoader(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList, fileNr);
                        if (fileLoader.ParamChanged() || !filechangeCounter.IsEqual())
                        {
                            this.state = States.waitFile3;
                        }
                        else
                        {
                            // When file 3 is not sent, SIL devices go to the SIL check and other
                            // devices go to the PIN step.
                            if (this.isSil)
                                this.state = States.initLoadSilParameter;
                            else
                                this.state = States.initPin;
                        }
                    }
                    else
                    {
                        if (this.isSil)
                            this.state = States.initLoadSilParameter;
                        else
                            this.state = States.initPin;
                    }
                    break;

                case States.waitFile3:
                    this.progress = this.progressData.GetProgressInfo((int)this.state, 0.5, this.jobType);
                    this.fileLoader.DoJob();
                    if (this.fileLoader.CommFunctionState == JobStates.done)
                    {
                        if (this.fileLoader.Success)
                        {
                            // After a successful file 3 transfer, the same SIL or PIN branch
                            // applies as when the file is skipped.
                            if (this.isSil)
                                this.state = States.initLoadSilParameter;
                            else
                                this.state = States.initPin;
                        }
                        else
                            this.state = States.doneError;
                    }
                    break;

                case States.initPin:
                    // The PIN is written only when its status is not defaultData. It uses slot 1
                    // of the packet created in initFile3, with transaction 138 and index bytes 0,
                    // 0.
                    if (this.devData.GetVariable("Pin").Status != InstanceVariables.InstanceDataStatusTypes.defaultData)
                    {
                        comm.AddParameter(1, 138, true, new int[] { 0, 0 });
                        comm.SetData(1, this.devData.GetVariable("Pin").ValueStr);
                        state = States.waitPin;
                    }
                    else
                    {
                        this.state = States.postDownloadActions;
                    }
                    break;

                case States.waitPin:
                    if (this.comm.PollAsync())
                    {
                        this.commStatus = this.comm.GetCommStatus();
                        // Only status 0 counts here; even status 1 ends in doneError.
                        if (this.commStatus == 0)
                        {
                            this.state = States.postDownloadActions;
                        }
                        else
                        {
                            this.state = States.doneError;
                        }
                    }
                    break;

                case States.initLoadSilParameter:
                    bl = "AB";
                    // Builds a packet without data for seven slots, numbered 1 to 7: mode
                    // selection, lower and upper threshold for AB block 10, the same three for
                    // block 11, and then the PIN. waitLoadSilParameter compares the values it
                    // returns with devData.
                    DtmLibrary.MetScanPrMethods mtdAB2 = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                    items.Clear();
                    int index = 0;
                    int blockNo = 10;
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    comm.AddParameter(++index, 4134, true, new int[] { blockNo });
                    comm.AddParameter(++index, 4145, true, new int[]{0, 39, blockNo,
                                                                      3});
                    comm.AddParameter(++index, 4145, true, new int[] { 1, 39, blockNo, 
                                                                      3 });
                    blockNo = 11;
                    comm.AddParameter(++index, 4134, true, new int[]{blockNo});
                    comm.AddParameter(++index, 4145, true, new int[]{0, 39, blockNo,
                                                                      3});
                    comm.AddParameter(++index, 4145, true, new int[] { 1, 39, blockNo, 
                                                                      3 });
                    comm.AddParameter(++index, 4234, true, new int[] {
                                                                      2, 
                                                                      0});

                    this.state = States.waitLoadSilParameter;
                    break;

                case States.waitLoadSilParameter:
                    if (this.comm.PollAsync())
                    {
                        this.commStatus = this.comm.GetCommStatus();
                        if (this.commStatus == 0)
                        {
                            // Slots are read in the order they were added, so this ++index
                            // sequence must match initLoadSilParameter exactly: 1 to 3 for block
                            // 10, 4 to 6 for block 11, 7 for the PIN.
                            this.relais3ChangedSil = new bool[3];
                            blockNo = 10;
                            index = 0;
                            if (comm.GetDataInt(++index) != this.devData.GetVariable("AbRelaisModeSel", "AB", blockNo).ValueInt)
                                this.relais3ChangedSil[0] = true;
                            if (comm.GetDataFloat(++index) != this.devData.GetVariable("AbLowerThreshold", "AB", blockNo).ValueDbl)
                                this.relais3ChangedSil[1] = true;
                            if (comm.GetDataFloat(++index) != this.devData.GetVariable("AbUpperThreshold", "AB", blockNo).ValueDbl)
                                this.relais3ChangedSil[2] = true;

                            this.relais4ChangedSil = new bool[3];
                            blockNo = 11;
                            if (comm.GetDataInt(++index) != this.devData.GetVariable("AbRelaisModeSel", "AB", blockNo).ValueInt)
                                this.relais4ChangedSil[0] = true;
                            if (comm.GetDataFloat(++index) != this.devData.GetVariable("AbLowerThreshold", "AB", blockNo).ValueDbl)
                                this.relais4ChangedSil[1] = true;
                            if (comm.GetDataFloat(++index) != this.devData.GetVariable("AbUpperThreshold", "AB", blockNo).ValueDbl)
                                this.relais4ChangedSil[2] = true;

                            if (comm.GetDataString(++index) != this.devData.GetVariable("Pin").ValueStr)
                                this.pinChangedSil = true;

                            // Any single differing value starts the SIL write stage; the PIN flag
                            // is tested inside the loop but has the same effect as testing it
                            // once.
                            bool changedSil = false;
                            for (int i = 0; i <= 2; i++)
                            {
                                if (this.relais3ChangedSil[i] || this.relais4ChangedSil[i] || this.pinChangedSil)
                                {
                                    changedSil = true;
                                }
                            }

                            if (changedSil)
                                this.state = States.initSilParameter;
                            else
                                this.state = States.postDownloadActions;
                        }
                        else
                        {
                            this.state = States.doneError;
                        }
                    }
                    break;

                case States.initSilParameter:
                    bl = "AB";
                    // Adds only flagged values, numbered from 1 upward. For example, if only block
                    // 11's upper threshold and the PIN differ, they become slots 1 and 2. Each
                    // value is written from its ValueStr text.
                    DtmLibrary.MetScanPrMethods mtdAB3 = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                    items.Clear();
                    blockNo = 10;
                    index = 0;
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    if (this.relais3ChangedSil[0])
                    {
                        comm.AddParameter(++index, 4134, true, new int[] { blockNo });
                        comm.SetData(index, this.devData.GetVariable("AbRelaisModeSel", "AB", blockNo).ValueStr);
                    }
                    if (this.relais3ChangedSil[1])
                    {
                        comm.AddParameter(++index, 4145, true, new int[] { 0, 39, blockNo, 3 });
                        comm.SetData(index, this.devData.GetVariable("AbLowerThreshold", "AB", blockNo).ValueStr);
                    }
                    if (this.relais3ChangedSil[2])
                    {
                        comm.AddParameter(++index, 4145, true, new int[] { 1, 39, blockNo, 3 });
                        comm.SetData(index, this.devData.GetVariable("AbUpperThreshold", "AB", blockNo).ValueStr);
                    }
                    blockNo = 11;
                    if (this.relais4ChangedSil[0])
                    {
                        comm.AddParameter(++index, 4134, true, new int[] { blockNo });
                        comm.SetData(index, this.devData.GetVariable("AbRelaisModeSel", "AB", blockNo).ValueStr);
                    }
                    if (this.relais4ChangedSil[1])
                    {
                        comm.AddParameter(++index, 4145, true, new int[] { 0, 39, blockNo, 3 });
                        comm.SetData(index, this.devData.GetVariable("AbLowerThreshold", "AB", blockNo).ValueStr);
                    }
                    if (this.relais4ChangedSil[2])
                    {
                        comm.AddParameter(++index, 4145, true, new int[] { 1, 39, blockNo, 3 });
                        comm.SetData(index, this.devData.GetVariable("AbUpperThreshold", "AB", blockNo).ValueStr);
                    }
                    //PIN
                    if (this.pinChangedSil)
                    {
                        comm.AddParameter(++index, 4234, true, new int[] { 2, 0 });
                        comm.SetData(index, this.devData.GetVariable("Pin").ValueStr);
                    }
                    this.state = States.waitSilParameter;
                    break;

                case States.waitSilParameter:
                    if (this.comm.PollAsync())
                    {
                        this.commStatus = this.comm.GetCommStatus();
                        // Status 0 and 1 both go on to the post-download actions.
                        if (this.commStatus == 0 || this.commStatus == 1)
                        {
                            this.state = States.postDownloadActions;
                        }
                        else
                        {
                            this.state = States.doneError;
                        }
                    }
                    break;

                case States.postDownloadActions:
                    // The default next state is set first and replaced only when the radio packet
                    // is built. Devices that are not PradRT, or whose RadioChannel and RadioPin
                    // are unmodified, go straight to the modification date.
                    this.state = States.modificationDate;
                    DtmLibrary.MetScanPrMethods mtd2 = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                    DtmLibrary.DtmMethodArgument arg2 = new DtmMethodArgument(devData, context, dictionary);
                    if (mtd2.IsPradRT(arg2))
                    {
                        if (arg2.Variables.GetVariable("RadioChannel").Status == InstanceVariables.InstanceDataStatusTypes.validModified ||
                            arg2.Variables.GetVariable("RadioPin").Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                        {
                            this.comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            // One slot with transaction 20, index 10 and the data "1" is sent when
                            // either radio setting was modified.
                            comm.AddParameter(1, 20, true, new int[] { 10 });
                            comm.SetData(1, "1");
                            this.state = States.waitPostDownloadActions;
                        }
                    }

                    break;

                case States.waitPostDownloadActions:
                    // Completion alone moves on here; the packet status is not read.
                    if (this.comm.PollAsync())
                    {
                        this.state = States.modificationDate;
                    }
                    break;

                case States.modificationDate:
                    // The modification date function is created fresh and then stepped in the next
                    // state until it reports done.
                    modificationDate = new SpecialCommFunctionModificationDate(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList);
                    state = States.waitModificationDate;
                    break;

                case States.waitModificationDate:
                    modificationDate.DoJob();
                    if (modificationDate.CommFunctionState == JobStates.done)
                    {
                        if (modificationDate.Success)
                        {
                            state = States.reload;
                        }
                        else
                        {
                            // Same "E", status, line break and message error format as the other
                            // helper stages.
                            lastError = "E" + modificationDate.CommStatus.ToString() + "\n" + modificationDate.ErrorMessage;
                            state = States.doneError;
                        }
                    }
                    break;

                case States.reload:
                    // The reload runs as an upload job of type uploadGui and is given
                    // changedParameterList, built from the header parameters collected in the
                    // standardParameter stage.
                    JobRequestData initData = new JobRequestData();
                    // The new request sets only the job type; the upload job shares the same
                    // commServer, description lists and context.
                    initData.JobType = CommJob.JobTypes.uploadGui;
                    this.reloadJob = new CommJobUploadMet6xx(initData, commServer, devData, parList, transactionsList, context, dictionary, changedParameterList);
                    this.state = States.waitReload;
                    break;

                case States.waitReload:
                    // The upload job does one step per call, like the other helpers. On success
                    // its variables replace devData, so GetVariables returns the reread set.
                    this.reloadJob.DoJob();
                    if (this.reloadJob.JobState == JobStates.done)
                    {
                        this.Success = this.reloadJob.Success;
                        if (!this.Success)
                        {
                            this.lastError = this.reloadJob.GetLastError();
                            this.state = States.doneError;
                        }
                        else
                        {
                            this.state = States.doneOk;
                            this.devData = this.reloadJob.GetVariables();
                        }
                    }
                    break;

                case States.doneOk:
                    // Both final states report 100 percent and set jobDone; they differ only in
                    // Success.
                    progress = new ProgressInfo(jobType, "", 100, false);
                    this.Success = true;
                    jobDone = true;
                    break;

                case States.doneError:
                    progress = new ProgressInfo(jobType, "", 100, false);
                    this.Success = false;
                    jobDone = true;
                    break;
            }
        }

        // ------------------------------------------------------------
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // Status 0 of a successful job is reported as a result with the device name. Any other
            // value, including the partial status 1, or a failed job is reported as error info
            // carrying commStatus and lastError.
            if (this.commStatus == 0 && this.Success)
            {
                CsrUpDownload result = new CsrUpDownload();
                result.DeviceName = this.deviceName;

                res.SpecificData = result;
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(this.commStatus.ToString(), this.lastError);
            }
        }

        // ------------------------------------------------------------------------
        public override void Release()
        {
            if (this.lintab != null)
            {
                // Only the lin table function and the current packet are released here.
                this.lintab.Cancel();
            }

            if (this.comm != null)
            {
                this.comm.Release();
            }
        }

        // ------------------------------------------------------------------------
        protected ArrayList getDownloadItemList(ArrayList items, ArrayList changedParameterList)
        {
            // Header variant: empty block type and block number 0, recording the chosen names in
            // the given list.
            return getDownloadItemList("", 0, items, "", "", changedParameterList, false);
        }

        protected ArrayList getDownloadItemList(string blType, int blNo, ArrayList items)
        {
            // Block variant: no name filter, no excluded name, and no name list.
            return getDownloadItemList(blType, blNo, items, "", "", null, false);
        }

        // ------------------------------------------------------------------------
        protected ArrayList getDownloadItemList(string blType, int blNo, ArrayList items, string onlyParName, string withoutParName, ArrayList changedParameterList, bool met391SilParameter)
        {
            // Walks the chosen variable collection and appends an upDownloadItem for each writable
            // parameter with a VvoTransaction that passes the selection rules, then sorts the
            // whole list, including items from earlier calls.
            InstanceVariableCollection col;
            // True when the block type's change counter differs; then every parameter of the block
            // without its own counter group becomes eligible.
            bool blockChanged = false;
            int itemCount;

            // Liste auswählen: Kopfdaten oder Block
            if (blType == "")
                col = this.devData.Variables;
            else
            {
                // -1 means no counter was found. CB has no case in this switch, so for CB blocks
                // only per-parameter groups, the FDT job type and modification flags select
                // parameters.
                int changeCounterIndex = -1;
                col = this.devData.Groups[blType].Blocks[blNo.ToString()].Variables;
                switch (blType)
                {
                    case "EB":
                        changeCounterIndex = this.changeCounters.IndexOf(new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ChangeCounter("ChangeCounterEb"));
                        break;
                    case "FB":
                        changeCounterIndex = this.changeCounters.IndexOf(new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ChangeCounter("ChangeCounterFb"));
                        break;
                    case "AB":
                        changeCounterIndex = this.changeCounters.IndexOf(new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ChangeCounter("ChangeCounterAb"));
                        break;
                    case "PB":
                        changeCounterIndex = this.changeCounters.IndexOf(new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ChangeCounter("ChangeCounterPb"));
                        break;
                    case "MB":
                        changeCounterIndex = this.changeCounters.IndexOf(new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ChangeCounter("ChangeCounterMb"));
                        break;
                    case "TB":
                        changeCounterIndex = this.changeCounters.IndexOf(new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ChangeCounter("ChangeCounterTb"));
                        break;

                }
                if (changeCounterIndex >= 0)
                {
                    if (!(this.changeCounters[changeCounterIndex] as ChangeCounter).IsEqual())
                    {
                        blockChanged = true;
                    }
                }
            }

            itemCount = 0;
            foreach (InstanceVariable var in col)
            {
                // Only variables with a matching description entry count. An empty onlyParName
                // means all of them, and withoutParName excludes one ID.
                DeviceDescription.Parameter param = this.parList.Items.GetItemByName(var.ID);
                if (param != null && (var.ID == onlyParName || onlyParName == "") && withoutParName != var.ID)
                {
                    // Read-only parameters are never sent.
                    if (!(bool)param.GetPropertyValue("ReadOnly", this.context, this.devData, this.dictionary, "", 0, false))
                    {
                        DeviceDescription.Transaction trans = this.transactionsList.Items.GetItemByName(param.TransactionName);
                        if (trans != null)
                        {
                            if (trans is DeviceDescription.VvoTransaction)
                            {
                                // The start value comes from the parameter's counter group, or
                                // from the job type and block change when there is no group. A
                                // modification flag then forces it on, and DownloadException "1",
                                // a failed firmware check or (for header lists) a BlockType
                                // property force it off. For example, a modified header parameter
                                // that has BlockType set is still skipped.
                                bool downloadParameter = false;
                                string group = (string)param.GetPropertyValue("ChangeCounterGroup", "");
                                if (group != "")
                                {
                                    int changeCounterIndex = this.changeCounters.IndexOf(new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ChangeCounter(group));
                                    if (changeCounterIndex >= 0)
                                    {
                                        if (!(this.changeCounters[changeCounterIndex] as ChangeCounter).IsEqual())
                                        {
                                            downloadParameter = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // Without a counter group, every parameter is eligible for a
                                    // downloadFdt job or when the block counter differed.
                                    if (this.JobType == CommJob.JobTypes.downloadFdt || blockChanged)
                                        downloadParameter = true;
                                    else
                                        downloadParameter = false;
                                }
                                //Tagging to download
                                if (var.Modified == 1 || var.Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                                {
                                    downloadParameter = true;
                                }

                                // Zusätzliche, vorübergehende Bedingungen, 
                                ElementPropertyConst prop = param.PropertyList.GetItemByName("DownloadException") as ElementPropertyConst;
                                if (prop != null)
                                {
                                    if (prop.ConstValue == "1")
                                        downloadParameter = false;
                                }
                                if (!param.CheckVersion(this.context.OnlineInfo.FirmwareVersion))
                                    downloadParameter = false;

                                // Nur Parameter des Gerätes, aber nicht Block
                                if (blType == "")
                                {
                                    if ((string)param.GetPropertyValue("BlockType", "") != "")
                                        downloadParameter = false;
                                }
                                // Bedingungen
                                if (downloadParameter)
                                {
                                    if (changedParameterList != null)
                                    {
                                        // Entries are the plain name for header parameters or
                                        // "name;blNo" for block parameters, e.g. "X;3" for block
                                        // 3.
                                        if (blType == "")
                                            changedParameterList.Add(param.Name);
                                        else
                                            changedParameterList.Add(param.Name + ";" + blNo.ToString());
                                    }

                                    DeviceDescription.VvoTransaction vvotr = trans as DeviceDescription.VvoTransaction;
                                    // Builds one index value per entry of the transaction's index
                                    // list: a reference index reads it through GetData, an enum
                                    // index is derived from blNo, and a constant index uses its
                                    // fixed value.
                                    int[] vvoIndex = new int[vvotr.IndexList.Length];
                                    for (int i = 0; i < vvoIndex.Length; i++)
                                    {
                                        DeviceDescription.VvoIndex vvoInd = vvotr.IndexList[i];
                                        if (vvoInd is VvoIndexRef)
                                        {
                                            vvoIndex[i] = (vvoInd as VvoIndexRef).GetData(var, devData);
                                        }
                                        else if (vvoInd is VvoIndexEnum)
                                        {
                                            // absoluteWithRef gives blNo + 1, a non-zero offset is
                                            // added to blNo, and otherwise blNo itself is used.
                                            // For blNo 3 and offset 2 this gives 4, 5 or 3.
                                            if ((vvoInd as VvoIndexEnum).IndexType == VvoIndexEnum.IndexEnumType.absoluteWithRef) // absolute
                                                vvoIndex[i] = blNo + 1;
                                            else
                                            {
                                                if ((vvoInd as VvoIndexEnum).Offset != 0)
                                                    vvoIndex[i] = blNo + (vvoInd as VvoIndexEnum).Offset;
                                                else
                                                    vvoIndex[i] = blNo;
                                            }
                                        }
                                        else
                                        {
                                            vvoIndex[i] = (vvoInd as VvoIndexConst).IndexValue;
                                        }
                                    }

                                    if (met391SilParameter)
                                    {
                                        // Both callers shown pass false. When true, the assignment
                                        // changes the transaction object held in transactionsList,
                                        // so the ORed number stays for later lookups.
                                        vvotr.Number = vvotr.Number | 0x1000;
                                    }

                                    // itemCount restarts at 0 on each call; the packet slot used
                                    // later is the CommIndex assigned by list position, not this
                                    // number.
                                    upDownloadItem item = new upDownloadItem(itemCount, trans, vvoIndex);
                                    string aktion = (string)param.GetPropertyValue("PostReadAction", "");
                                    item.BlockType = blType;
                                    item.BlockNo = blNo;
                                    // DownloadOrder defaults to 0 when the description does not
                                    // set it.
                                    item.Order = (int)param.GetPropertyValue("DownloadOrder", 0);

                                    items.Add(item);
                                    itemCount++;
                                }
                            }
                        }
                    }
                }
            }
            // Uses the ordering upDownloadItem defines and resorts the items from earlier calls
            // together with the new ones.
            items.Sort();
            return items;
        }

        // Unterfunktionen für quasiparallele Kommunikation
        protected bool DownloadBlockParameter()
        {
            // vorbereiten
            if (!this.StateInitialized)
            {
                // First call: builds one packet for all items, with slot numbers equal to list
                // positions, and returns false; later calls poll it.
                this.comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                for (int i = 0; i < this.items.Count; i++)
                {
                    upDownloadItem item = this.items[i] as upDownloadItem;
                    item.CommIndex = i;
                    DeviceDescription.VvoTransaction trans = item.LinkedTransaction as DeviceDescription.VvoTransaction;
                    comm.AddParameter(item.CommIndex, trans.Number, trans.Escape == 1, item.VvoIndex);
                    item.SetDownloadData(comm, this.devData, this.parList, this.items);
                }
                this.StateInitialized = true;
                return false;
            }

            // warten auf erfolgreichen Abschluss des Kommando
            if (this.comm.PollAsync())
            {
                // Reset before the status is evaluated, so the next helper call starts a new
                // packet whether this one succeeded or failed.
                this.StateInitialized = false;
                this.commStatus = this.comm.GetCommStatus();
                // Status 1 is accepted without logging per-parameter errors, unlike the header
                // stage.
                if (this.commStatus <= 1)
                {
                    return true;
                }
                else
                {
                    // Failure is reported through state, not the return value; callers leave the
                    // state unchanged on false, so doneError takes effect on the next call.
                    this.state = States.doneError;
                    return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Clears the MbList bit of every MB block in items (bit BlockNo - 1, e.g. block 3 clears
        /// bit 2) and writes the list with transaction 156 and index "6,1,0". It uses the same
        /// build-then-poll pattern as DownloadBlockParameter.
        /// </summary>
        protected virtual bool DownloadDeactivateMbBlock()
        {
            // vorbereiten
            if (!this.StateInitialized)
            {
                // The view is built from the stored text, so clearing bits here leaves the MbList
                // variable in devData unchanged.
                ByteArray mbView = new ByteArray(this.devData.GetVariable("MbList").ValueStr);
                for (int i = 0; i < this.items.Count; i++)
                {
                    upDownloadItem item = this.items[i] as upDownloadItem;
                    mbView.SetBit(item.BlockNo - 1, false);
                }

                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameter(1, 156, true, CommJob.IndexBytes("6,1,0"));
                // MbList is held as hex text, and the changed view is turned back into bytes for
                // the packet.
                byte[] arr = ByteArray.HexToBytes(mbView.StringValue);
                comm.SetDataArray(1, arr);

                this.StateInitialized = true;
                return false;
            }

            // warten auf erfolgreichen Abschluss des Kommando
            if (this.comm.PollAsync())
            {
                this.StateInitialized = false;
                this.commStatus = this.comm.GetCommStatus();
                if (this.commStatus <= 1)
                {
                    return true;
                }
                else
                {
                    this.state = States.doneError;
                    return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Writes MbList exactly as stored in devData, so blocks cleared by
        /// DownloadDeactivateMbBlock get their stored bits back after their parameters were sent.
        /// </summary>
        protected virtual bool DownloadActivateMbBlock()
        {
            // vorbereiten
            if (!this.StateInitialized)
            {
                ByteArray mbView = new ByteArray(this.devData.GetVariable("MbList").ValueStr);

                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameter(1, 156, true, CommJob.IndexBytes("6,1,0"));
                byte[] arr = ByteArray.HexToBytes(mbView.StringValue);
                comm.SetDataArray(1, arr);

                this.StateInitialized = true;
                return false;
            }

            // warten auf erfolgreichen Abschluss des Kommando
            if (this.comm.PollAsync())
            {
                this.StateInitialized = false;
                this.commStatus = this.comm.GetCommStatus();
                if (this.commStatus <= 1)
                {
                    return true;
                }
                else
                {
                    this.state = States.doneError;
                    return false;
                }
            }
            else
                return false;
        }

        // Allgemeine Unterfunktionen
        public override InstanceVariables GetVariables()
        {
            // After a successful reload this is the upload job's variable set rather than the
            // instance given to the constructor.
            return this.devData;
        }

        public override bool VariablesChanged
        {
            // Always reports true, whatever was actually downloaded.
            get { return true; }
        }
    }
}
