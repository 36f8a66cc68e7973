/*
 * Reads a device's parameters into the instance data through a state machine that the base job
 * drives by calling doJob over and over; each call runs one state and returns. The change counters
 * are loaded first. They decide which standard parameters, block base data, full block parameter
 * sets and files are requested, so only the parts that changed on the device or are not yet loaded
 * get read. Each request is a comm packet built in an "init" state; the matching "wait" state
 * polls it and then writes results back in the order given by the shared items list and idx
 * counter. When all reads succeed, doneOK runs post-read functions, copies the device change
 * counters into the instance data and clears the modified marks.
 */
using System;
using System.Collections;
using System.Diagnostics;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// The job object keeps its progress in the state field between calls. Builders and readers
    /// that run in different calls share the comm and items fields, and must visit blocks in the
    /// same order.
    /// </summary>
    public class CommJobUploadPlicsmobile : CommJob
    {
        /// <summary>
        /// The integer value of a state is also used as the progress step key: AddStep registers a
        /// step under the value of a wait state, and GetProgressInfo looks it up with the current
        /// state.
        /// </summary>
        private enum States
        {
            notStarted,
            waitingBaseData,
            referencedParameters,
            waitingReferencedParameters,
            standardParameter,
            waitingStandardParameter,
            initBlockGrunddaten,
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
            linTable,
            waitingLinTable,
            initFile1,
            initFile2,
            initFile3,
            waitFile1,
            waitFile2,
            waitFile3,
            initChange,
            waitChange,
            modificationDate,
            waitingModificationDate,
            doneOK,
            doneError
        }

        private States state = States.notStarted;
        /// <summary>
        /// Holds the last status read from a comm packet. doJob accepts 0 and 1 as success;
        /// GetSpecificData reports specific data only when it is 0.
        /// </summary>
        private int commStatus;
        private string deviceName = "";
        /// <summary>
        /// Holds the packet for the current request. Each init state replaces it with a new one,
        /// addParameterToItemList adds to whichever packet is current, and Release acts only on the
        /// latest one.
        /// </summary>
        CommPacket comm;
        /// <summary>
        /// Filled from the change counter loader once base data is read. It decides which parameter
        /// groups, blocks and files are read, and doneOK writes its device values back into
        /// devData.
        /// </summary>
        private DtmLibrary.ChangeCounterArrayList changeCounters = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ChangeCounterArrayList();
        /// <summary>
        /// The upDownloadItem entries for the current packet, in the order they were added. Wait
        /// states either walk the whole list or take entries by position, so that order must match
        /// the order of the builder.
        /// </summary>
        ArrayList items = new ArrayList();
        /// <summary>
        /// Distinct PostReadAction names collected while items are built. doneOK invokes each name
        /// once after all reads.
        /// </summary>
        private ArrayList postReadActions = new ArrayList();

        private Variables.InstanceVariables devData;                                    // Gemessene Daten
        /// <summary>
        /// Snapshot of devData taken when the job is created, before anything is read. The block
        /// parameter states compare each block's change counter in devData with this snapshot to
        /// see whether the block changed, and blockUploadRequired looks at its stored block
        /// counters.
        /// </summary>
        private Variables.InstanceVariables devDataOld;                                    // Gemessene Daten
        private DeviceDescription.Parameters parList;
        private DeviceDescription.Transactions transactionsList;
        private DtmContext context;
        private DtmLibrary.SpecialCommFunctionLintable lintab = null;
        private DtmLibrary.SpecialCommFunctionChangeCounterMet changeCounterLoader;
        private DtmLibrary.SpecialCommFunctionModificationDate modificationDate;
        private DtmLibrary.SpecialCommFunctionFileLoader fileLoader;
        /// <summary>
        /// These four flags are computed once, right after the change counters arrive. They decide
        /// whether the EB, FB, MB and CB base data are requested in initBlockGrunddaten and read
        /// back in waitBlockGrunddaten.
        /// </summary>
        private bool ebUploadRequired;
        private bool fbUploadRequired;
        private bool mbUploadRequired;
        private bool cbUploadRequired;
        private System.Collections.ArrayList changedParameterList;
        /// <summary>
        /// True when the job follows a download, meaning a changed parameter list was passed in. It
        /// then skips parameters whose UploadException is "2" and skips the modification date
        /// request.
        /// </summary>
        private bool reloadAfterDownload;

        /// <summary>
        /// Serial number stored in devData before this job overwrites it, so
        /// PostReadCheckSerialNumber can compare the old value with the one just read.
        /// </summary>
        private string serialNumberOld;

        /// <summary>
        /// Stores the shared objects and sets the job type. A null changedParameterList means a
        /// plain upload. A non-null list, even an empty one, marks a reload after download and
        /// triggers checkChangeCounterAfterDownload once the counters are known.
        /// </summary>
        public CommJobUploadPlicsmobile
        (
            JobRequestData initData,
            NetCommWrapper commServer,
            Variables.InstanceVariables devData,
            DeviceDescription.Parameters parList,
            DeviceDescription.Transactions transactionsList,
            DtmContext context,
            Text.TextProvider dictionary,
            System.Collections.ArrayList changedParameterList
        )
            : base(initData, commServer, dictionary)
        {
            this.jobType = JobTypes.uploadGui;
            this.devData = devData;
            // The snapshot comes from a Serialize/DeSerialize round trip taken before any state
            // runs, so devDataOld holds the values as they were when the job started.
            this.devDataOld = Variables.InstanceVariables.DeSerialize(this.devData.Serialize());  // Gemessene Daten serialisieren
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            this.lintab = null;
            this.changedParameterList = changedParameterList;
            this.reloadAfterDownload = changedParameterList != null;
        }


        /// <summary>
        /// Runs exactly one state per call. Wait states return without changing state until their
        /// packet or loader reports completion, so the caller keeps calling until jobDone is set.
        /// Error paths store a message in lastError and go to doneError, which finishes on the next
        /// call.
        /// </summary>
        protected override void doJob()
        {
            // The cancel check comes before the switch on every call, so a release request ends
            // the job from any state at once. No further packet work happens, and doneError is
            // never run for it.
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
                // First call. It resets the post-read action list, sets progress to start at 10
                // percent and registers weighted steps: 5 for the change counters, 30 for the
                // standard parameters, 10 for block base data, 2 each for the FB, MB and CB block
                // reads, and 5 for each of the three files.
                case States.notStarted:
                    Success = true;
                    postReadActions = new System.Collections.ArrayList();
                    progressData.StartPerc = 10;
                    progressData.AddStep((int)States.waitingBaseData, 5, dictionary.Text("3354"));
                    progressData.AddStep((int)States.waitingStandardParameter, 30, dictionary.Text("3354"));
                    progressData.AddStep((int)States.waitBlockGrunddaten, 10, dictionary.Text("3354"));
                    progressData.AddStep((int)States.waitBlockParameterFB, 2, dictionary.Text("3354"));
                    progressData.AddStep((int)States.waitBlockParameterMB, 2, dictionary.Text("3354"));
                    progressData.AddStep((int)States.waitBlockParameterCB, 2, dictionary.Text("3354"));

                    // Anlegen von Blöcken, wenn Seriennr bel. Hardware ist.
                    DtmLibrary.DtmMethodsBase.PrepareForChangedSerialnumber(devData, context.OnlineInfo.SerialNumber, context);

                    // SubType bestimmen
                    DtmLibrary.ZalvarenSubDeviceId subId = new DtmLibrary.ZalvarenSubDeviceId(context.DeviceTypeId);
                    progressData.AddStep((int)States.waitFile1, 5, dictionary.Text("4359"));
                    progressData.AddStep((int)States.waitFile2, 5, dictionary.Text("4359"));
                    progressData.AddStep((int)States.waitFile3, 5, dictionary.Text("4359"));

                    // The firmware version comes from the online info rather than from a read.
                    // Marking it allDataLoaded keeps getUploadItemList from adding it just because
                    // its status is not loaded.
                    devData.GetVariable("FirmwareVersion").ValueStr = context.OnlineInfo.FirmwareVersion.ToString();
                    devData.GetVariable("FirmwareVersion").Status = Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                    // Marked loaded for the same reason, so the status rule in getUploadItemList
                    // does not add it.
                    devData.GetVariable("SubDeviceType").Status = Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                    // Captured here, before the standard parameter read can replace the serial
                    // number.
                    serialNumberOld = devData.GetVariable("Serialnumber").ValueStr;

                    // The loader is only created here. The next state drives it with DoJob until
                    // its state reports done.
                    changeCounterLoader = new DtmLibrary.SpecialCommFunctionChangeCounterMet(commServer, context, DtmLibrary.SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList);
                    state = States.waitingBaseData;
                    break;

                case States.waitingBaseData:
                    // Progress is updated and the loader advanced once per call. Nothing changes
                    // until the loader reports done, and then its Success decides the path.
                    progress = progressData.GetProgressInfo((int)state, changeCounterLoader.Progress, jobType);
                    changeCounterLoader.DoJob();
                    if (changeCounterLoader.CommFunctionState == JobStates.done)
                    {
                        if (changeCounterLoader.Success)
                        {
                            // The counter list must be stored before the blockUploadRequired calls
                            // below, because that method reads changeCounters.
                            changeCounters = changeCounterLoader.ChangeCounterList;
                            state = States.standardParameter;

                            ebUploadRequired = blockUploadRequired("EB");
                            fbUploadRequired = blockUploadRequired("FB");
                            mbUploadRequired = blockUploadRequired("MB");
                            cbUploadRequired = blockUploadRequired("CB");
                            // After a download, dependent parameters are marked defaultData, so the
                            // standard read that follows fetches them again.
                            if (changedParameterList != null)
                                checkChangeCounterAfterDownload();

                            break;
                        }
                        else
                        {
                            // The message is "E", then the loader status, a newline and the loader
                            // text; a status of 5 gives "E5" followed by the message on its own
                            // line.
                            lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
                            state = States.doneError;
                        }
                    }
                    break;

                // Builds one packet with every standard parameter that getUploadItemList selects.
                // Each item is added to the packet under its CommIndex, which SetVariables later
                // uses to find the value returned for it.
                case States.standardParameter:

                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    items = getUploadItemList(false);
                    for (int i = 0; i < items.Count; i++)
                    {
                        upDownloadItem item = items[i] as upDownloadItem;
                        // The cast holds because getUploadItemList only creates items for
                        // VvoTransaction parameters.
                        DeviceDescription.VvoTransaction t = item.LinkedTransaction as DeviceDescription.VvoTransaction;
                        comm.AddParameter(item.CommIndex, t.Number, t.Escape == 1, item.VvoIndex);
                    }
                    state = States.waitingStandardParameter;
                    break;

                case States.waitingStandardParameter:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), this.jobType);
                    // PollAsync returns false while the packet is still running, so this state
                    // repeats on later calls until it returns true.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // Statuses 0 and 1 both count as success and every item is written into
                        // devData. Any other status discards the results and ends the job with an
                        // error.
                        if ((commStatus == 0) || (commStatus == 1))
                        {
                            // Daten in Instanzdatenstruktur eintragen
                            for (int i = 0; i < items.Count; i++)
                            {
                                upDownloadItem it = items[i] as upDownloadItem;
                                it.SetVariables(comm, devData, context, dictionary, parList);
                            }
                            state = States.initBlockGrunddaten;
                        }
                        else
                        {
                            lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                            state = States.doneError;
                        }
                    }
                    break;

                // Builds one packet with the base data of EB, FB, MB and CB blocks, numbering the
                // items with idx in the order added. waitBlockGrunddaten repeats the same tests in
                // the same order and reads items back by that numbering, so any change to a
                // condition here must also be made there.
                case States.initBlockGrunddaten:
                    int idx = 0;

                    // Block activity tests come from the function set chosen by the context's
                    // namespace, used as MetScanPrMethods.
                    DtmLibrary.MetScanPrMethods fu = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                    items.Clear();
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    string blockType;


                    // EB-Blöcke bilden
                    blockType = "EB";
                    if (ebUploadRequired)
                    {
                        // Block numbers run from 1 to MaxEbCount inclusive. A count of 0 or less
                        // adds nothing.
                        for (int i = 1; i <= devData.GetVariable("MaxEbCount").ValueInt; i++)
                        {
                            // The argument carries the item number that ItemNoFromBlockNo gives
                            // for block i with type "FB", so IsMstActive for EB block i is judged
                            // on that item number and not on i itself.
                            DtmLibrary.DtmMethodArgument arg = new DtmLibrary.DtmMethodArgument(devData, context, dictionary, fu.ItemNoFromBlockNo(i, "FB", context.DeviceTypeId), parList);
                            // An EB block is read when its number is 16, when IsMstActive holds,
                            // or when its number is 11 to 14 on either of the two listed device
                            // types. For example, block 12 on device type "160391" is read even if
                            // it is not active.
                            if (i == 16 || fu.IsMstActive(arg) || ((i >= 11 && i <= 14) && (context.DeviceTypeId == "160391" || context.DeviceTypeId == "161391"))) //Test, keine Sonderregel für V2
                            {
                                if (devData.GetVariable("EbType", blockType, i) != null)
                                {
                                    addParameterToItemList("EbType", blockType, i, idx++);
                                    addParameterToItemList("EbChangeCounter", blockType, i, idx++);
                                    // EbUnitSel is requested only when IsPradRT is false, so an EB
                                    // block contributes either two or three items. The reader must
                                    // make the same test to stay aligned.
                                    if (!fu.IsPradRT(arg))
                                    {
                                        addParameterToItemList("EbUnitSel", blockType, i, idx++);
                                    }
                                }
                            }
                        }
                    }


                    // FB-Blöcke bilden
                    blockType = "FB";
                    if (fbUploadRequired)
                    {
                        // Each FB block for which IsMstActive holds contributes four items, always
                        // in the order type, change counter, unit and density unit.
                        for (int i = 1; i <= devData.GetVariable("MaxFbCount").ValueInt; i++)
                        {
                            DtmLibrary.DtmMethodArgument arg = new DtmLibrary.DtmMethodArgument(devData, context, dictionary, fu.ItemNoFromBlockNo(i, "FB", context.DeviceTypeId), parList);
                            if (fu.IsMstActive(arg))
                            {
                                addParameterToItemList("FbType", blockType, i, idx++);
                                addParameterToItemList("FbChangeCounter", blockType, i, idx++);
                                addParameterToItemList("FbUnitSel", blockType, i, idx++);
                                addParameterToItemList("FbDensityUnitSel", blockType, i, idx++);
                            }
                        }
                    }

                    // MB-Blöcke bilden
                    if (fu.IsCompatibleVersion("B", devData))
                    {
                        if (mbUploadRequired)
                        {
                            blockType = "MB";
                            for (int i = 1; i <= devData.GetVariable("MaxMbCount").ValueInt; i++)
                            {
                                DtmLibrary.DtmMethodArgument arg = new DtmLibrary.DtmMethodArgument(devData, context, dictionary, i, parList);
                                if (devData.GetVariable("MbType", blockType, i) != null)
                                {
                                    addParameterToItemList("MbType", blockType, i, idx++);
                                    addParameterToItemList("MbModeSel", blockType, i, idx++);
                                    addParameterToItemList("MbChangeCounter", blockType, i, idx++);
                                }
                            }
                        }
                    }

                    // CB-Blöcke bilden
                    if (cbUploadRequired)
                    {
                        blockType = "CB";
                        // Every CB index from 1 to MaxCbCount adds its change counter, with no
                        // test that the block exists, and the reader expects exactly one item per
                        // index.
                        for (int i = 1; i <= devData.GetVariable("MaxCbCount").ValueInt; i++)
                        {
                            DtmLibrary.DtmMethodArgument arg = new DtmLibrary.DtmMethodArgument(devData, context, dictionary, i, parList);
                            addParameterToItemList("CbChangeCounter", blockType, i, idx++);
                        }
                    }

                    // The packet may be empty when all four flags are false; the wait state polls
                    // it in the same way.
                    state = States.waitBlockGrunddaten;
                    break;

                // Locals such as idx and fu keep no value between calls, so this state fetches the
                // function set again and restarts idx at 0 before walking the items in the order
                // initBlockGrunddaten added them.
                case States.waitBlockGrunddaten:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), this.jobType);
                    if (comm.PollAsync())
                    {
                        fu = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                        idx = 0;
                        commStatus = comm.GetCommStatus();
                        if ((commStatus == 0) || (commStatus == 1))
                        {
                            // Daten in Instanzdatenstruktur eintragen
                            blockType = "EB";
                            // Takes the same path as the builder: blocks that pass the test
                            // consume two or three items, depending on IsPradRT.
                            if (ebUploadRequired)
                            {
                                for (int i = 1; i <= devData.GetVariable("MaxEbCount").ValueInt; i++)
                                {
                                    DtmLibrary.DtmMethodArgument arg = new DtmLibrary.DtmMethodArgument(devData, context, dictionary, fu.ItemNoFromBlockNo(i, "FB", context.DeviceTypeId), parList);
                                    if (i == 16 || fu.IsMstActive(arg) || ((i >= 11 && i <= 14) && (context.DeviceTypeId == "160391" || context.DeviceTypeId == "161391"))) //Test, keine Sonderregel für V2
                                    {
                                        if (devData.GetVariable("EbType", blockType, i) != null)
                                        {
                                            // SetVariables takes the value returned for the item's
                                            // CommIndex and stores it in the matching devData
                                            // variable.
                                            upDownloadItem it = items[idx++] as upDownloadItem;       // EbType
                                            it.SetVariables(comm, devData, context, dictionary, parList);
                                            it = items[idx++] as upDownloadItem;       // EbChangeCounter
                                            it.SetVariables(comm, devData, context, dictionary, parList);
                                            if (!fu.IsPradRT(arg))
                                            {
                                                it = items[idx++] as upDownloadItem;       // EbUnitSel
                                                it.SetVariables(comm, devData, context, dictionary, parList);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // EB blocks that are not read are reset so they show up as
                                        // unused: type 0, change counter -1, and both marked
                                        // defaultData. blockUploadRequired treats a negative stored
                                        // counter as needing a fresh read on the next job.
                                        Variables.InstanceVariable v = devData.GetVariable("EbType", blockType, i);
                                        if (v != null)
                                        {
                                            v.ValueInt = 0;
                                            v.Status = Variables.InstanceVariables.InstanceDataStatusTypes.defaultData;

                                            devData.GetVariable("EbChangeCounter", blockType, i).ValueInt = -1;
                                            devData.GetVariable("EbChangeCounter", blockType, i).Status = Variables.InstanceVariables.InstanceDataStatusTypes.defaultData;
                                        }
                                    }
                                }
                            }

                            blockType = "FB";
                            if (fbUploadRequired)
                            {
                                for (int i = 1; i <= devData.GetVariable("MaxFbCount").ValueInt; i++)
                                {
                                    DtmLibrary.DtmMethodArgument arg = new DtmLibrary.DtmMethodArgument(devData, context, dictionary, fu.ItemNoFromBlockNo(i, "FB", context.DeviceTypeId), parList);
                                    // Active FB blocks consume their four items in the builder's
                                    // order.
                                    if (fu.IsMstActive(arg))
                                    {
                                        upDownloadItem it = items[idx++] as upDownloadItem;       // FbType
                                        it.SetVariables(comm, devData, context, dictionary, parList);

                                        it = items[idx++] as upDownloadItem;       // FbChangeCounter
                                        it.SetVariables(comm, devData, context, dictionary, parList);

                                        it = items[idx++] as upDownloadItem;       // FbUnitSel
                                        it.SetVariables(comm, devData, context, dictionary, parList);

                                        it = items[idx++] as upDownloadItem;       // FbDensityUnitSel
                                        it.SetVariables(comm, devData, context, dictionary, parList);
                                    }
                                    else
                                    {
                                        // An inactive FB block that has an FbType variable is
                                        // reset to type 0 and change counter -1, both as
                                        // defaultData, and its tag becomes "Tag-No." followed by
                                        // the block number; block 3 gets "Tag-No.3".
                                        Variables.InstanceVariable v = devData.GetVariable("FbType", blockType, i);
                                        if (v != null)
                                        {
                                            v.ValueInt = 0;
                                            v.Status = Variables.InstanceVariables.InstanceDataStatusTypes.defaultData;

                                            devData.GetVariable("FbChangeCounter", blockType, i).ValueInt = -1;
                                            devData.GetVariable("FbChangeCounter", blockType, i).Status = Variables.InstanceVariables.InstanceDataStatusTypes.defaultData;

                                            // Tag hat keinen Defaultwert
                                            devData.GetVariable("FbTag", blockType, i).ValueStr = "Tag-No." + i.ToString();
                                            devData.GetVariable("FbTag", blockType, i).Status = Variables.InstanceVariables.InstanceDataStatusTypes.defaultData;
                                        }
                                    }


                                }
                            }

                            // Hier wird die ChangeCouter Variable nicht gesetzt, da MB noch unterschiedlich aufgebaut sind. Daher erfolgt hier keine Prüfung ohne Berücksichtigung der MstCompVersion.
                            if (fu.IsCompatibleVersion("B", devData))
                            {
                                if (mbUploadRequired)
                                {
                                    blockType = "MB";
                                    // This loop reads three items for every MB index from 1 to
                                    // MaxMbCount that has an MbType variable. The loop in
                                    // initBlockGrunddaten adds them under the same test, so both
                                    // loops must agree on which blocks have one.
                                    for (int i = 1; i <= devData.GetVariable("MaxMbCount").ValueInt; i++)
                                    {
                                        // The raw type and mode are read from the packet first.
                                        // The block is rebuilt from the layout that GetNewMbBlock
                                        // gives for those two values, and only then are the three
                                        // values written into devData.
                                        if (devData.GetVariable("MbType", blockType, i) == null) continue;
                                        upDownloadItem it = items[idx++] as upDownloadItem;       //  MbType
                                        int v1 = comm.GetDataInt(it.CommIndex);
                                        upDownloadItem it2 = items[idx++] as upDownloadItem;       // MbModeSel
                                        int v2 = comm.GetDataInt(it2.CommIndex);
                                        upDownloadItem it3 = items[idx++] as upDownloadItem;       // MbChangeCounter
                                        DtmLibrary.BlockBuilder b = new DtmLibrary.BlockBuilder(devData, parList);
                                        b.CreateBlock(i, DtmLibrary.MetScanPrMethods.GetNewMbBlock(v1, v2));
                                        it.SetVariables(comm, devData, context, dictionary, parList);
                                        it2.SetVariables(comm, devData, context, dictionary, parList);
                                        it3.SetVariables(comm, devData, context, dictionary, parList);
                                    }
                                }
                            }

                            // One item per CB index, matching the builder, which added one per
                            // index with no existence check.
                            if (cbUploadRequired)
                            {
                                for (int i = 1; i <= devData.GetVariable("MaxCbCount").ValueInt; i++)
                                {
                                    upDownloadItem it = items[idx++] as upDownloadItem;       // CbChangeCounter
                                    it.SetVariables(comm, devData, context, dictionary, parList);
                                }
                            }

                            // The next state decides, block by block, which blocks need a full
                            // parameter read.
                            state = States.initBlockParameterEB;
                        }
                        else
                        {
                            lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                            state = States.doneError;
                        }
                    }
                    break;

                // An EB block that passes the same activity test gets all its parameters requested
                // when its change counter differs from the snapshot or any of its parameters is
                // not loaded. For example, a counter of 7 in the snapshot and 8 after the base
                // read queues the whole block. When nothing is queued (idx stays 0), no packet is
                // sent and the FB check follows on the next call.
                case States.initBlockParameterEB:
                    {
                        idx = 0;
                        items.Clear();
                        blockType = "EB";
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        DtmLibrary.MetScanPrMethods func = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                        string cc = "EbChangeCounter";
                        for (int i = 1; i <= devData.GetVariable("MaxEbCount").ValueInt; i++)
                        {
                            if (i == 16 || func.IsMstActive(new DtmLibrary.DtmMethodArgument(devData, context, dictionary, func.ItemNoFromBlockNo(i, "FB", context.DeviceTypeId), parList)) ||
                                ((i >= 11 && i <= 14) && (context.DeviceTypeId == "160391" || context.DeviceTypeId == "161391"))) //Test, keine Sonderregel für V2
                            {
                                if (devData.GetVariable(cc, blockType, i) != null)
                                {
                                    // The counter in devData may have been updated by the base
                                    // data read just before, so comparing it with the snapshot
                                    // shows whether the device changed the block since the
                                    // instance data was last loaded.
                                    bool onlineChanged = (devData.GetVariable(cc, blockType, i).ValueInt != this.devDataOld.GetVariable(cc, blockType, i).ValueInt);
                                    bool allOnline = true;
                                    // Here the argument uses the plain block number, which
                                    // getBlockParameterList uses to find the block in the EB
                                    // group.
                                    ArrayList pList = getBlockParameterList(false, blockType, new DtmLibrary.DtmMethodArgument(devData, context, dictionary, i, parList), ref allOnline);
                                    if (!allOnline || onlineChanged)
                                    {
                                        for (int p = 0; p < pList.Count; p++)
                                        {
                                            addParameterToItemList(pList[p].ToString(), blockType, i, idx++);
                                        }
                                    }
                                }
                            }
                        }

                        if (idx > 0)
                            state = States.waitBlockParameterEB;
                        else
                            state = States.initBlockParameterFB;
                        break;
                    }

                // Same rule as for EB, limited to FB blocks for which IsMstActive holds. An empty
                // result goes straight to MB.
                case States.initBlockParameterFB:
                    {
                        idx = 0;
                        items.Clear();
                        blockType = "FB";
                        string cc = "FbChangeCounter";
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        DtmLibrary.MetScanPrMethods func = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                        for (int i = 1; i <= devData.GetVariable("MaxFbCount").ValueInt; i++)
                        {
                            if (func.IsMstActive(new DtmLibrary.DtmMethodArgument(devData, context, dictionary, func.ItemNoFromBlockNo(i, "FB", context.DeviceTypeId), parList)))
                            {
                                if (devData.GetVariable(cc, blockType, i) != null)
                                {
                                    bool onlineChanged = (devData.GetVariable(cc, blockType, i).ValueInt != this.devDataOld.GetVariable(cc, blockType, i).ValueInt);
                                    bool allOnline = true;
                                    ArrayList pList = getBlockParameterList(false, blockType, new DtmLibrary.DtmMethodArgument(devData, context, dictionary, i, parList), ref allOnline);
                                    if (!allOnline || onlineChanged)
                                    {
                                        for (int p = 0; p < pList.Count; p++)
                                        {
                                            addParameterToItemList(pList[p].ToString(), blockType, i, idx++);
                                        }
                                    }
                                }
                            }
                        }

                        if (idx > 0)
                            state = States.waitBlockParameterFB;
                        else
                            state = States.initBlockParameterMB;
                        break;
                    }

                // MB parameters are checked only when IsCompatibleVersion("B") holds; otherwise
                // the CB check follows, just as it does when no MB block needs reading.
                case States.initBlockParameterMB:
                    {
                        DtmLibrary.MetScanPrMethods func = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                        if (func.IsCompatibleVersion("B", devData))
                        {
                            idx = 0;
                            items.Clear();
                            blockType = "MB";
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            string cc = "MbChangeCounter";
                            for (int i = 1; i <= devData.GetVariable("MaxMbCount").ValueInt; i++)
                            {
                                DtmLibrary.DtmMethodArgument arg = new DtmLibrary.DtmMethodArgument(devData, context, dictionary, i, parList);
                                if (devData.GetVariable(cc, blockType, i) != null)
                                {
                                    bool onlineChanged = (devData.GetVariable(cc, blockType, i).ValueInt != this.devDataOld.GetVariable(cc, blockType, i).ValueInt);
                                    bool allOnline = true;
                                    ArrayList pList = getBlockParameterList(false, blockType, arg, ref allOnline);
                                    if (!allOnline || onlineChanged)
                                    {
                                        for (int p = 0; p < pList.Count; p++)
                                        {
                                            addParameterToItemList(pList[p].ToString(), blockType, i, idx++);
                                        }
                                    }
                                }
                            }

                            if (idx > 0)
                                state = States.waitBlockParameterMB;
                            else
                                state = States.initBlockParameterCB;
                        }
                        else
                            state = States.initBlockParameterCB;

                        break;
                    }

                // Same rule for CB blocks that have a CbChangeCounter variable. An empty result
                // goes straight to the file checks.
                case States.initBlockParameterCB:
                    {
                        idx = 0;
                        items.Clear();
                        blockType = "CB";
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        string cc = "CbChangeCounter";
                        for (int i = 1; i <= devData.GetVariable("MaxCbCount").ValueInt; i++)
                        {
                            DtmLibrary.DtmMethodArgument arg = new DtmLibrary.DtmMethodArgument(devData, context, dictionary, i, parList);
                            if (devData.GetVariable(cc, blockType, i) != null)
                            {
                                bool onlineChanged = (devData.GetVariable(cc, blockType, i).ValueInt != this.devDataOld.GetVariable(cc, blockType, i).ValueInt);
                                bool allOnline = true;
                                ArrayList pList = getBlockParameterList(false, blockType, arg, ref allOnline);
                                if (!allOnline || onlineChanged)
                                {
                                    for (int p = 0; p < pList.Count; p++)
                                    {
                                        addParameterToItemList(pList[p].ToString(), blockType, i, idx++);
                                    }
                                }
                            }
                        }

                        if (idx > 0)
                            state = States.waitBlockParameterCB;
                        else
                            state = States.initFile1;
                        break;
                    }

                // One wait state serves all block parameter packets. On success it writes every
                // item into devData and moves on to the next block type.
                case States.waitBlockParameterEB:
                case States.waitBlockParameterFB:
                case States.waitBlockParameterAB:
                case States.waitBlockParameterTB:
                case States.waitBlockParameterMB:
                case States.waitBlockParameterCB:
                case States.waitBlockParameterPB:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), this.jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if ((commStatus == 0) || (commStatus == 1))
                        {
                            for (int i = 0; i < items.Count; i++)
                            {
                                upDownloadItem it = items[i] as upDownloadItem;
                                it.SetVariables(comm, devData, context, dictionary, parList);
                            }
                            // The inner switch chooses the next init state from the wait state
                            // that just finished: EB leads to FB, FB to MB, MB to CB, and CB to
                            // the first file.
                            switch (state)
                            {
                                case States.waitBlockParameterEB:
                                    state = States.initBlockParameterFB;
                                    break;
                                case States.waitBlockParameterFB:
                                    state = States.initBlockParameterMB;
                                    break;
                                case States.waitBlockParameterMB:
                                    state = States.initBlockParameterCB;
                                    break;
                                case States.waitBlockParameterCB:
                                    state = States.initFile1;
                                    break;
                            }
                        }
                        else
                        {
                            lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                            state = States.doneError;
                        }
                    }
                    break;

                // File 1 is read when the loader reports ParamChanged or when the
                // ChangeCounterFile1 counter is not equal. If that counter is missing from the
                // list, the file is skipped.
                case States.initFile1:
                    {
                        string fn = "file1";
                        int vmFileIndex1 = 1;
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        string cc = "ChangeCounterFile1";

                        // The loader is created before the decision because ParamChanged is asked
                        // of it; it runs only if waitFile1 is entered.
                        fileLoader = new DtmLibrary.SpecialCommFunctionFileLoader(commServer, context, DtmLibrary.SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList, vmFileIndex1);
                        DtmLibrary.ChangeCounter co1 = changeCounters.GetItem(cc);
                        if (co1 != null)
                        {
                            if (fileLoader.ParamChanged() || !co1.IsEqual())
                                state = States.waitFile1;
                            else
                                state = States.initFile2;
                        }
                        else
                            state = States.initFile2;

                        break;
                    }

                case States.waitFile1:
                    // The loader is advanced once per call until it reports done. A failed load
                    // goes to doneError.
                    progress = progressData.GetProgressInfo((int)state, fileLoader.Progress, this.jobType);
                    fileLoader.DoJob();
                    if (fileLoader.CommFunctionState == JobStates.done)
                    {
                        if (fileLoader.Success)
                            state = States.initFile2;
                        else
                            state = States.doneError;
                    }

                    break;

                // Same decision as for file 1, using file index 2 and ChangeCounterFile2.
                case States.initFile2:
                    {
                        string fn = "file2";
                        int vmFileIndex1 = 2;
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        string cc = "ChangeCounterFile2";
                        fileLoader = new DtmLibrary.SpecialCommFunctionFileLoader(commServer, context, DtmLibrary.SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList, vmFileIndex1);
                        DtmLibrary.ChangeCounter co1 = changeCounters.GetItem(cc);
                        if (co1 != null)
                        {
                            if (fileLoader.ParamChanged() || !co1.IsEqual())
                                state = States.waitFile2;
                            else
                                state = States.initFile3;
                        }
                        else
                            state = States.initFile3;

                        break;
                    }

                case States.waitFile2:
                    progress = progressData.GetProgressInfo((int)state, fileLoader.Progress, this.jobType);
                    fileLoader.DoJob();
                    if (fileLoader.CommFunctionState == JobStates.done)
                    {
                        if (fileLoader.Success)
                            state = States.initFile3;
                        else
                            state = States.doneError;
                    }

                    break;

                // Same decision using file index 3 and ChangeCounterFile3. Either way, the
                // modification date step follows.
                case States.initFile3:
                    {
                        string fn = "file3";
                        int vmFileIndex1 = 3;
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        string cc = "ChangeCounterFile3";
                        fileLoader = new DtmLibrary.SpecialCommFunctionFileLoader(commServer, context, DtmLibrary.SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList, vmFileIndex1);
                        DtmLibrary.ChangeCounter co1 = changeCounters.GetItem(cc);
                        if (co1 != null)
                        {
                            if (fileLoader.ParamChanged() || !co1.IsEqual())
                                state = States.waitFile3;
                            else
                                state = States.modificationDate;
                        }
                        else
                            state = States.modificationDate;

                        break;
                    }

                case States.waitFile3:
                    progress = progressData.GetProgressInfo((int)state, fileLoader.Progress, this.jobType);
                    fileLoader.DoJob();
                    if (fileLoader.CommFunctionState == JobStates.done)
                    {
                        if (fileLoader.Success)
                            state = States.modificationDate;
                        else
                            state = States.doneError;
                    }

                    break;
                // After a download reload the timestamp request is skipped and the job goes
                // straight to doneOK, which also skips the version fixes that follow a successful
                // timestamp read.
                case States.modificationDate:
                    // Wenn neu geladen wird, z.B. für Parameter mem2puc oder idcode, dann keinen neuen MD-Timestamp holen.
                    if (!reloadAfterDownload)
                    {
                        modificationDate = new DtmLibrary.SpecialCommFunctionModificationDate(commServer, context, DtmLibrary.SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList);
                        state = States.waitingModificationDate;
                    }
                    else
                    {
                        state = States.doneOK;
                    }
                    break;

                // The loader is advanced once per call. On success, devData is adjusted before
                // doneOK: without version "E" compatibility, an Ethernet selection (value 1) sets
                // IpAddress to a fixed string; without version "L", IpOptions is set to 0 and
                // marked loaded; then CheckFbDZP255 runs.
                case States.waitingModificationDate:
                    modificationDate.DoJob();
                    if (modificationDate.CommFunctionState == JobStates.done)
                    {
                        if (modificationDate.Success)
                        {
                            state = States.doneOK;
                            DtmLibrary.MetScanPrMethods f = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
                            if (!f.IsCompatibleVersion("E", devData))
                            {
                                if (devData.GetVariable("CommunicationHardwareSel").ValueInt == 1)  // ps-Wert = 1 für Comm.-Hw-Sel "Ethernet"
                                {
                                    if (devData.GetVariable("IpAddress") != null)
                                    {
                                        devData.GetVariable("IpAddress").ValueStr = "196.000.000.001";
                                    }
                                }
                            }
                            if (!f.IsCompatibleVersion("L", devData))
                            {
                                if (devData.GetVariable("IpOptions") != null)
                                {
                                    devData.GetVariable("IpOptions").ValueInt = 0;
                                    devData.GetVariable("IpOptions").Status = Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                }
                            }
                            f.CheckFbDZP255(devData);
                        }
                        else
                        {
                            lastError = "E" + modificationDate.CommStatus.ToString() + "\n" + modificationDate.ErrorMessage;
                            state = States.doneError;
                        }
                    }
                    break;

                // Post-processing runs once, in this order: post-read actions, the modem APN, the
                // serial number check, the CB value units, the change counters, the key storage,
                // and finally clearing the modified marks.
                case States.doneOK:
                    DtmLibrary.PlicsmobileFunctions f11 = new DtmLibrary.PlicsmobileFunctions();
                    for (int i = 0; i < postReadActions.Count; i++)
                    {
                        // Action names are unique in the list, so each runs once, with block
                        // number 0 in its argument.
                        f11.InvokeFunction((string)postReadActions[i], new DtmLibrary.DtmMethodArgument(devData, context, dictionary, 0), null);
                    }
                    // Reads the modem APN setting after upload through the function set, using
                    // block 0.
                    f11.GetPppModemApnPostUpload(new DtmLibrary.DtmMethodArgument(devData, context, dictionary, 0, parList));

                    // Seriennr-Änderung MacAdr und sonstige Nachbereitungen im Device
                    f11.PostReadCheckSerialNumber(serialNumberOld, new DtmLibrary.DtmMethodArgument(devData, context, dictionary));

                    // The unit of each CB value comes from that CB's source block, so it is
                    // computed here after all blocks are loaded and then marked allDataLoaded.
                    for (int i = 1; i <= devData.GetVariable("MaxCbCount").ValueInt; i++)
                    {
                        devData.GetVariable("CbValueUnit", "CB", i).ValueInt = f11.CbValueSelUnit(new DtmLibrary.DtmMethodArgument(devData, context, dictionary, 0, parList), i,
                            f11.CBValueSelC62andPLICSMOBILE(i, devData.GetVariable("CbSourceBlock", "CB", i).ValueInt));
                        devData.GetVariable("CbValueUnit", "CB", i).Status = Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }

                    // ChangeCounter setzen
                    for (int j = 0; j < changeCounters.Count; j++)
                    {
                        DtmLibrary.ChangeCounter c = changeCounters[j] as DtmLibrary.ChangeCounter;
                        Variables.InstanceVariable v = devData.GetVariable(c.Name);
                        if ((v != null))
                        {
                            v.ValueLong = c.CounterDevice;
                            v.Status = Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                        }
                    }

                    // Kennwort-Speicher setzen.
                    KeyStorage keyStorage = new KeyStorage(context.ToolsMyZalvarenClientPath);
                    // The protection states derived from devData are stored in the key storage
                    // under the client path from the context.
                    keyStorage.WriteProtectionState(f11.GetKeyStorageProtectionStates(new DtmLibrary.DtmMethodArgument(devData, context, dictionary)));

                    // Done after every write above, so the changes made by this job are not left
                    // marked as modified.
                    devData.ResetModified();
                    Success = true;
                    progress = new ProgressInfo(jobType, "", 100, false);
                    jobDone = true;
                    break;

                // Reached after any error or a failed file load. The job ends with Success false
                // and progress at 100; lastError keeps the message set earlier, if any.
                case States.doneError:
                    Success = false;
                    progress = new ProgressInfo(jobType, "", 100, false);
                    jobDone = true;
                    break;
            }
        }

        /// <summary>
        /// Cancels the lintab function if one is set and releases the current comm packet. Packets
        /// replaced earlier are not released here.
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

        /// <summary>
        /// Specific data is returned only when the job succeeded and the last status is exactly 0.
        /// A run whose last status was 1 counts as successful, but it returns error info built from
        /// the status and lastError.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // Kein Spezialdatensatz bei Fehler
            if (Success && commStatus == 0)
            {
                CsrUpDownload csrData = new CsrUpDownload();
                csrData.DeviceName = deviceName;
                res.SpecificData = csrData;
            }
            else
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
        }

        /// <summary>
        /// Die Instanzdaten 
        /// </summary>
        public override Variables.InstanceVariables GetVariables()
        {
            // Returns the same devData object that doJob fills, not a copy.
            return this.devData;
        }

        /// <summary>
        /// Gibt an, ob es Online-Parameter gibt, die nicht mit den Vorinstanzzdaten übereinstimmen
        /// </summary>
        public override bool VariablesChanged
        {
            // Returns true with no comparison, so callers always treat the variables as changed.
            get { return true; }
        }

        /// <summary>
        /// Ermittelt, ob ein Block neu heruntergeladen werden muss
        /// </summary>
        bool blockUploadRequired(string blockType)
        {
            bool needUpload = false;
            string ps = blockType.Substring(0, 1).ToUpper() + blockType.Substring(1, 1).ToLower();
            string cc = "ChangeCounter" + ps;
            int start = 1;
            int end = devData.GetVariable("Max" + ps + "Count").ValueInt;
            if (blockType == "TB")
            {
                start = 0;
                end--;
            }
            for (int i = start; i <= end; i++)
            {
                DtmLibrary.DtmMethodArgument arg1 = new DtmLibrary.DtmMethodArgument(devData, context, dictionary, i, parList);

                // Schneller Test auf vorhanden sein.
                if (devData.Groups[blockType.ToUpper()].Blocks[i.ToString()] != null)
                {
                    // Existiert der Block auf dem Gerät?
                    if (devData.GetVariable(cc) != null)
                    {
                        if (changeCounters.GetItem(cc) != null)
                        {
                            // The group counter has no block index, so it gives the same answer
                            // for every block in the loop. Further checks are skipped once it has
                            // found a difference.
                            needUpload |= !changeCounters.GetItem(cc).IsEqual();

                            // Zusätzlicher Test auf fehlerhafte ChangeCounter(-1)
                            if (!needUpload)
                            {
                                Variables.InstanceVariable cod = this.devDataOld.GetVariable(ps + "ChangeCounter", blockType.ToUpper(), i);
                                if (cod != null)
                                {
                                    // A negative counter in the snapshot, such as the -1 that
                                    // waitBlockGrunddaten writes for unused blocks, forces a read
                                    // even when the group counter is equal.
                                    if (cod.ValueInt < 0) needUpload = true;
                                }
                                bool allOnline = true;
                                ArrayList pList = getBlockParameterList(false, blockType.ToUpper(), arg1, ref allOnline);
                                if (!allOnline)
                                {
                                    needUpload = true;
                                }
                            }
                        }
                    }
                }
            }
            return needUpload;
        }

        /// <summary>
        /// Ergänzt die Liste der zu ladenden Parameter aud Basis der Parameter-ID
        /// </summary>
        void addParameterToItemList(string parId, string blockType, int blockNo, int idx)
        {
            DeviceDescription.Parameter p = parList.Items.GetItemByName(parId);
            if (p != null)
            {
                DeviceDescription.Transaction tr = transactionsList.Items.GetItemByName(p.TransactionName);
                // The assertion fires only in debug builds. A missing transaction then adds
                // nothing.
                System.Diagnostics.Debug.Assert(tr != null, "Fehler in Parameterdefinition: Transaktion nicht vorhanden", parId + "/" + p.TransactionName);
                if (tr != null)
                {
                    Variables.InstanceVariable v = null;
                    //Werden die Parameter in einem Block gesucht, so wird nach Block-Typ und Block gesucht
                    if (blockType == "")
                        v = devData.GetVariable(parId);
                    else
                        v = devData.GetVariable(parId, blockType, blockNo);
                    DeviceDescription.VvoTransaction t = tr as DeviceDescription.VvoTransaction;
                    int[] iIdx = new int[t.IndexList.Length];
                    for (int i = 0; i < iIdx.Length; i++)
                    {
                        DeviceDescription.VvoIndex vIdx = t.IndexList[i];
                        if (vIdx is DeviceDescription.VvoIndexRef)
                        {
                            // A reference index takes its value from the variable that was found
                            // and from devData.
                            iIdx[i] = (vIdx as DeviceDescription.VvoIndexRef).GetData(v, devData);
                        }
                        else if (vIdx is DeviceDescription.VvoIndexEnum)
                        {
                            // Enum indexes follow the block number: for block 3, a one-based index
                            // gives 4 and any other type gives 3.
                            if ((vIdx as DeviceDescription.VvoIndexEnum).IndexType == DeviceDescription.VvoIndexEnum.IndexEnumType.oneBased)
                                iIdx[i] = blockNo + 1;
                            else
                                iIdx[i] = blockNo;
                        }
                        else
                        {
                            iIdx[i] = (vIdx as DeviceDescription.VvoIndexConst).IndexValue;
                        }
                    }

                    upDownloadItem it = new upDownloadItem(idx, tr, iIdx);
                    // A parameter may name a post-read action; it is recorded once, however many
                    // items name it.
                    object oPra = p.GetPropertyValue("PostReadAction", "");
                    if (((string)oPra) != "")
                    { if (!postReadActions.Contains((string)oPra)) { postReadActions.Add((string)oPra); } }
                    it.BlockType = blockType;
                    it.BlockNo = blockNo;
                    items.Add(it);
                    comm.AddParameter(it.CommIndex, t.Number, t.Escape == 1, it.VvoIndex);
                }
            }
            else
            {
                System.Diagnostics.Debug.WriteLine(parId, "Fehler in Parameterdefinition");
            }
        }

        /// <summary>
        /// Erstellt eine Liste der Parameter, die abgerufen werden sollen
        /// </summary>
        System.Collections.ArrayList getUploadItemList(bool referencedVariablesOnly)
        {
            int idx = 0;
            ArrayList itemStandardParameter = new ArrayList();
            ArrayList referencedVariables = new ArrayList();
            foreach (Variables.InstanceVariable v in devData.Variables)
            {
                DeviceDescription.Parameter p = parList.Items.GetItemByName(v.ID);
                if (p != null)
                {
                    DeviceDescription.Transaction tr = transactionsList.Items.GetItemByName(p.TransactionName);
                    if (tr != null)
                    {
                        // nach VVO-Transaktionen filtern
                        if (tr is DeviceDescription.VvoTransaction)
                        {
                            // Upload nur, wenn der ChangeCounter der Instanzdatenstruktur von dem letzten Online-Wert abweicht
                            bool addItem = false;
                            object ccgroup = p.GetPropertyValue("ChangeCounterGroup", "");
                            if ((string)ccgroup != "")
                            {
                                // A group that is named but missing from the counter list does not
                                // select the parameter here; only the status rule below can still
                                // select it.
                                int index = this.changeCounters.IndexOf(new DtmLibrary.ChangeCounter((string)ccgroup));
                                if (index >= 0)
                                {
                                    if (!(this.changeCounters[index] as DtmLibrary.ChangeCounter).IsEqual())
                                    {
                                        addItem = true;
                                    }
                                }
                            }
                            else
                            {
                                // wenn die Gruppe nicht vergeben wird, immer uploaden
                                addItem = true;
                            }
                            //Damit Config vom Gerät neu geladen wird;
                            // muss außerhalb von ParameterChanged liegen
                            if (v.Status != Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            {
                                addItem = true;
                            }

                            if (addItem)
                            {
                                DeviceDescription.ElementPropertyConst u = (DeviceDescription.ElementPropertyConst)p.PropertyList.GetItemByName("UploadException");
                                if (u != null)
                                { if (u.ConstValue == "1" || (this.reloadAfterDownload && (u.ConstValue == "2"))) addItem = false; };
                            }

                            if (addItem)
                            {
                                DeviceDescription.VvoTransaction t = tr as DeviceDescription.VvoTransaction;
                                int[] iIdx = new int[t.IndexList.Length];
                                for (int i = 0; i < iIdx.Length; i++)
                                {
                                    DeviceDescription.VvoIndex vIdx = t.IndexList[i];
                                    if (vIdx is DeviceDescription.VvoIndexRef)
                                    {
                                        // Outside a block there is no variable to pass, so the
                                        // reference is resolved from devData alone, and its name
                                        // is stored for the referenced-only filter.
                                        iIdx[i] = (vIdx as DeviceDescription.VvoIndexRef).GetData(null, devData);
                                        if (!referencedVariables.Contains((vIdx as DeviceDescription.VvoIndexRef).VariableReference))
                                        {
                                            referencedVariables.Add((vIdx as DeviceDescription.VvoIndexRef).VariableReference);
                                        }
                                    }
                                    else if (vIdx is DeviceDescription.VvoIndexEnum)
                                    {
                                        // Standard parameters belong to no block, so enum indexes
                                        // get 0.
                                        iIdx[i] = 0;
                                    }
                                    else
                                    {
                                        iIdx[i] = (vIdx as DeviceDescription.VvoIndexConst).IndexValue;
                                    }
                                }

                                upDownloadItem it = new upDownloadItem(idx, tr, iIdx);
                                object oPra = p.GetPropertyValue("PostReadAction", "");
                                if (((string)oPra) != "")
                                { if (!postReadActions.Contains((string)oPra)) { postReadActions.Add((string)oPra); } }



                                itemStandardParameter.Add(it);
                                idx++;
                            }
                        }
                    }
                }
            }

            // With true, only items whose transaction content includes a variable named by some
            // index reference are returned; doJob calls this method with false and gets every
            // selected item.
            if (referencedVariablesOnly)
            {
                ArrayList items2 = new System.Collections.ArrayList();
                for (int i = 0; i < itemStandardParameter.Count; i++)
                {
                    upDownloadItem it = itemStandardParameter[i] as upDownloadItem;
                    for (int t = 0; t < it.LinkedTransaction.Content.Length; t++)
                    {
                        if (referencedVariables.Contains(it.LinkedTransaction.Content[t].ParameterName))
                        {
                            items2.Add(it);
                            break;
                        }
                    }
                }
                return items2;
            }
            else
            {
                return itemStandardParameter;
            }
        }

        /// <summary>
        /// Ermittelt alle Parameter eines Blockes, der Design-Rev von MST und device unterstüzt wird
        /// </summary>
        ArrayList getBlockParameterList(bool forDownload, string blockType, DtmLibrary.DtmMethodArgument arg, ref bool allOnline)
        {
            // Liste der DowloadItems, wird zurückgeliefert.
            ArrayList items = new ArrayList();

            // Blockobjekt ermittlen und abbruch, wenn nicht möglich.
            Variables.Block block = arg.Variables.Groups[blockType].Blocks.GetItemByName(arg.BlockNo.ToString());
            // A missing block gives an empty list and leaves allOnline as it was.
            if (block == null) return items;

            // alle instanzdaten dieses Blockes durchlaufen
            foreach (Variables.InstanceVariable v in block.Variables)
            {
                // Parameter-Info
                DeviceDescription.Parameter p = arg.ParameterList.Items.GetItemByName(v.ID);
                if (p == null)
                {
                    // Parameter nicht gefunden?
                    continue;
                }

                // Transaktion
                DeviceDescription.VvoTransaction t = transactionsList.Items.GetItemByName(p.TransactionName) as DeviceDescription.VvoTransaction;
                if (t == null)
                {
                    // Keine Transakltion, kein Item im download-Block, einfach wegwerfen
                    continue;
                }

                // Sub-Device-Version
                if (!p.CheckVersion(arg.Context.OnlineInfo.FirmwareVersion))
                {
                    // Nicht unbedingt ein Fehler, MST haben evtl. nicht von allen Parametern Ahnung.
                    continue;
                }

                if (forDownload)
                {
                    // ReadOnly-Item nicht in den Download
                    if ((bool)p.GetPropertyValue("ReadOnly", false))
                    {
                        continue;
                    }
                }

                // Daten gesammelt
                items.Add(p.Name);

                // Wenn einer der Parameter nicht Online ist, dann Abbruch
                if (v.Status != Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded) allOnline = false;
            }
            return items;
        }

        /// <summary>
        /// Prüft anhand der zuvor geänderten Parameter, welche ChangeCounter
        /// In-Sync sind.
        /// </summary>
        void checkChangeCounterAfterDownload()
        {
            bool setAll = true;
            for (int i = 0; i < changedParameterList.Count; i++)
            {
                string otherPar = (string)changedParameterList[i];
                if (otherPar == "*")
                {
                    setAll = false;
                }
                else
                {
                    DeviceDescription.Parameter p2 = parList.Items.GetItemByName(otherPar);
                    // Liste der abhängigen Parameter
                    DeviceDescription.ElementPropertyConst ep2 = p2.PropertyList.GetItemByName("DependendParameters") as DeviceDescription.ElementPropertyConst;
                    if (ep2 != null)
                    {
                        if (ep2.ConstValue == "*")
                        {
                            setAll = false;
                        }
                        else
                        {
                            // DependendParameters is a comma-separated list of variable IDs. Each
                            // one found is set to defaultData, so it is no longer allDataLoaded and gets
                            // read again.
                            string[] s1 = ep2.ConstValue.Split(new char[] { ',' });
                            for (int p = 0; p < s1.Length; p++)
                            {
                                Variables.InstanceVariable v = devData.GetVariable(s1[p]);
                                if (v != null)
                                {
                                    v.Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData;
                                }
                            }
                        }
                    }
                }
            }
            // An empty changed list also leaves setAll true, so the ChangeCounterSb counter is
            // synced.
            if (setAll)
            {
                for (int i = 0; i < this.changeCounters.Count; i++)
                {
                    DtmLibrary.ChangeCounter c = (DtmLibrary.ChangeCounter)this.changeCounters[i];
                    if (c.Name == "ChangeCounterSb")
                    {
                        // Setting the instance value to the device value makes this counter
                        // compare as equal, so getUploadItemList does not select its group on
                        // account of the counter.
                        c.CounterInstance = c.CounterDevice;
                        devData.GetVariable(c.Name).ValueLong = c.CounterDevice;
                    }
                }
            }
        }
    }
}
