/*
 * Reads a device's current parameter values into an instance-variable set through a state machine
 * that advances one step per doJob call. It first loads change counters and uses them to decide
 * which standard parameters and which block groups (EB, FB, AB, MB, TB) must be read. For each
 * group it then reads basic data, meaning block type and change counter, and afterwards the full
 * parameter set of every block whose counter moved or whose values are not fully loaded.
 * Linearisation tables and SD card memory come next, and the final state runs post-read actions
 * and writes the device counters back. Each request fills the shared comm packet and the items
 * list together, and the matching answer step writes values back by walking those same items in
 * the same order.
 */
using System;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// doJob is built to be called again and again. Each call does at most one state's work or one
	/// poll and then returns, so the job only finishes once jobDone is set in doneOK or doneError.
	/// Success and lastError carry the outcome.
	/// </summary>
	public class CommJobUploadMetV2 : CommJob
	{
		/// <summary>
		/// Current step of the state machine. It keeps its value between doJob calls and starts at
		/// notStarted.
		/// </summary>
		private States state = States.notStarted;
		/// <summary>
		/// Status of the last finished packet. Most answer states accept 0 and 1 as success.
		/// GetSpecificData reports whatever value was stored last.
		/// </summary>
		private int commStatus = 0;
		private string deviceName = "";
		
		/// <summary>
		/// Number of the linearisation table being handled. Tables are numbered upward from 128, so
		/// with ltCount tables the last one is 127 + ltCount.
		/// </summary>
		private int lintabNr = 128;
		/// <summary>
		/// Packet being built or awaited. Each init state replaces it and the matching wait state
		/// polls it. Release frees the current one.
		/// </summary>
		private CommPacket comm;
 		/// <summary>
 		/// Counters loaded in waitingBaseData. They decide which standard parameters and block
 		/// groups are read, and doneOK copies their device values into devData.
 		/// </summary>
 		private ChangeCounterArrayList changeCounters = new ChangeCounterArrayList();
 		/// <summary>
 		/// Items of the current packet in request order. The answer steps read them by position, so
 		/// the list is cleared every time a new packet is started.
 		/// </summary>
 		private ArrayList items = new ArrayList();
 		/// <summary>
 		/// PostReadAction names collected while requests are built, with no duplicates. doneOK
 		/// invokes each of them once.
 		/// </summary>
 		private ArrayList postReadActions = new ArrayList();
		private InstanceVariables devData;
		/// <summary>
		/// Copy of devData taken at construction. Per-block change counters read now are compared
		/// with it to decide whether a block's full parameter set must be reloaded.
		/// </summary>
		private InstanceVariables devDataOld;
		private Parameters parList;
		private Transactions transactionsList;
		private DtmContext context;

        private SpecialCommFunctionLintable lintab;
		private SpecialCommFunctionChangeCounterMetV2 changeCounterLoader;
		private SpecialCommFunctionCheckTBSourceType checkTB;

        /// <summary>
        /// Per-group flags set by blockUploadRequired once the counters are loaded. A false flag
        /// skips both the request and the answer handling for that group's basic data.
        /// </summary>
        private bool ebUploadRequired = false;
        private bool fbUploadRequired = false;
        private bool abUploadRequired = false;
        private bool mbUploadRequired = false;
        private bool tbUploadRequired = false;
        /// <summary>
        /// Names of parameters written by a preceding download, or null for a plain upload. A
        /// non-null list turns on checkChangeCounterAfterDownload and the UploadException "2" rule.
        /// </summary>
        private ArrayList changedParameterList;
        private bool reloadAfterDownload = false;
        /// <summary>
        /// Serial number held in devData before the upload. doneOK passes it to
        /// PostReadCheckSerialNumber.
        /// </summary>
        private string serialNumberOld;
        /// <summary>
        /// Set to false and never changed in this class. It is passed to IsSilCpuParameter when AB
        /// blocks are filtered.
        /// </summary>
        private bool isSil = false;
        private ZalvarenSubDeviceId id;


		/// <summary>
		/// Keeps references to the shared variable, parameter and transaction sets, so every value
		/// read later lands directly in the caller's devData.
		/// </summary>
		public CommJobUploadMetV2(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary, ArrayList changedParameterList):
		base(initData ,commServer, dictionary)
		{
			jobType = JobTypes.uploadGui;
			this.devData = devData;
            // The snapshot is made by a serialize and deserialize round trip. It has to exist
            // before any state writes to devData, because later states compare against it.
            this.devDataOld = InstanceVariables.DeSerialize(devData.Serialize());
			this.parList = parList;
			this.transactionsList = transactionsList;
			this.context = context;
			lintab = null;
            this.changedParameterList = changedParameterList;
            // Any non-null list, even an empty one, marks the job as a reload after a download.
            reloadAfterDownload = (changedParameterList != null);
            isSil = false;
            id = new ZalvarenSubDeviceId(context.DeviceTypeId);
		}


		protected override void doJob()
		{
            // The cancel check runs on every call before the state switch. A release request
            // therefore ends the job at once with lastError "Canceled", whatever the current
            // state.
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                this.Success = false;
                jobDone = true;
            }
            else
            {
                // The function set is resolved with an as-cast, so a namespace whose functions are
                // not MetV2Functions gives null here. Several states resolve it again before use.
                MetV2Functions met = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;
                DtmMethodArgument dma;
                int cmdIndex;
                InstanceVariable instVar;
                string blockType;
                string blockChangeCounter;
                int tbCount;
                DtmMethodsBase func;
                KeyStorage ksObject;
                switch (state)
                {
                    case States.notStarted:
                        // Success starts as true here and is only set to false in doneError.
                        this.Success = true;
                        postReadActions = new ArrayList();
                        // Progress steps are registered under the numeric values of the wait
                        // states, which is the key later passed to GetProgressInfo. Init states
                        // report no progress of their own.
                        progressData.StartPerc = 10;
                        progressData.AddStep((int)States.waitingBaseData,    5, dictionary.Text("3354"));		// Device Identifikation
                        progressData.AddStep((int)States.waitingStandardParameter, 30, dictionary.Text("3354"));		// Laden der Standardparameter
                        progressData.AddStep((int)States.waitBlockGrunddaten, 10, dictionary.Text("3354"));
                        progressData.AddStep((int)States.waitBlockParameterEB, 2, dictionary.Text("3354"));
                        progressData.AddStep((int)States.waitBlockParameterFB, 2, dictionary.Text("3354"));
                        progressData.AddStep((int)States.waitBlockParameterAB, 2, dictionary.Text("3354"));
                        progressData.AddStep((int)States.waitBlockParameterTB, 2, dictionary.Text("3354"));
                        progressData.AddStep((int)States.linTable, 30, dictionary.Text("4204"));					// Laden der Linearisierungstabellen
                        progressData.AddStep((int)States.waitingLinTable, 30, dictionary.Text("4204"));
                        dma = new DtmMethodArgument(devData, context, dictionary);

                        #region Firmwareversion  (jetzt immer zur Grundinformation)
                        // The serial-number preparation runs before Serialnumber is read, so
                        // serialNumberOld holds whatever value that call leaves in devData.
                        DtmMethodsBase.PrepareForChangedSerialnumber(devData, context.OnlineInfo.SerialNumber, context);
                        // The firmware version comes from the connection's online info, not from a
                        // packet, so it is marked loaded directly.
                        devData.GetVariable("FirmwareVersion").ValueStr = context.OnlineInfo.FirmwareVersion.ToString();
                        devData.GetVariable("FirmwareVersion").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;    // nicht korrigieren
                        devData.GetVariable("SubDeviceType").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;    // nicht korrigieren
                        serialNumberOld = devData.GetVariable("Serialnumber").ValueStr;
                        #endregion
                        // The counter loader is only created here. It is driven in
                        // waitingBaseData, one DoJob per call, until its state reports done.
                        changeCounterLoader = new SpecialCommFunctionChangeCounterMetV2(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
                        state = States.waitingBaseData;
                        break;

                    case CommJobUploadMetV2.States.waitingBaseData:
                        // Progress is taken from the loader's own progress value inside the
                        // waitingBaseData step.
                        progress = progressData.GetProgressInfo((int)state, changeCounterLoader.Progress, jobType);
                        changeCounterLoader.DoJob();
                        if (changeCounterLoader.CommFunctionState == JobStates.done)
                        {
                            if (changeCounterLoader.Success)
                            {
                                // The counters must be stored before the blockUploadRequired calls
                                // below, because those calls consult them.
                                changeCounters = changeCounterLoader.ChangeCounterList;
                                state = States.standardParameter;

                                ebUploadRequired = blockUploadRequired("EB");
                                fbUploadRequired = blockUploadRequired("FB");
                                abUploadRequired = blockUploadRequired("AB");
                                mbUploadRequired = blockUploadRequired("MB");
                                tbUploadRequired = blockUploadRequired("TB");
                                // After a download only, this may mark dependent parameters as not
                                // loaded, so that getUploadItemList in the next state requests
                                // them.
                                if (changedParameterList != null) checkChangeCounterAfterDownload();
                                changeCounterLoader.SetActualTimeDifference(devData);
                            }
                            else
                            {
                                // Error text is "E", then the status number, a line break and the
                                // message. For example, status 5 gives "E5", a new line, and the
                                // loader's message.
                                lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
                                state = States.doneError;
                            }
                        }
                        break;

                    case CommJobUploadMetV2.States.standardParameter:
                        #region Standardparameter
                        // The packet and the item list are built together. getUploadItemList
                        // returns items whose CommIndex values run from 0 to n-1, and each one is
                        // registered with its transaction number, escape flag and index data.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        items = getUploadItemList(false);
                        for (int i = 0; i < items.Count; i++)
                        {
                            upDownloadItem item = items[i] as upDownloadItem;
                            VvoTransaction trans = item.LinkedTransaction as VvoTransaction;
                            comm.AddParameter(item.CommIndex, trans.Number, (trans.Escape == 1), item.VvoIndex);
                        }
                        state = States.waitingStandardParameter;
                        #endregion
                        break;

                    case CommJobUploadMetV2.States.waitingStandardParameter:
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        // PollAsync returns true once the packet has finished. Until then the
                        // state does not change and the next call polls again.
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            // Status 0 and status 1 both count as success. Any other status ends
                            // the job with the packet's error text.
                            if (commStatus == 0 || commStatus == 1)
                            {
                                for (int i = 0; i < items.Count; i++)
                                {
                                    upDownloadItem item = items[i] as upDownloadItem;
                                    // SetVariables writes each item's answer from the packet into
                                    // devData.
                                    item.SetVariables(comm, devData, context, dictionary, parList);
                                }
                                state = States.standardP3Parameter;
                            }
                            else
                            {
                                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                state = States.doneError;
                            }
                        }
                        break;

                    case CommJobUploadMetV2.States.standardP3Parameter:
                        #region P3 Parameter
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            // A separate G3 packet reads one value. The answer state decodes it as
                            // a single UBYTE structure.
                            comm.AddParameterG3(1, 201);
                            state = States.waitingStandardP3Parameter;
                        #endregion
                        break;

                    case CommJobUploadMetV2.States.waitingStandardP3Parameter:
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0 || commStatus == 1)
                            {
                                #region P3
                                // The element list describes the layout of the answer.
                                // GetDataStructG3 fills it by reference, and element 0 becomes the
                                // online value of the access-protection mode.
                                CommPacket.VvoStructElement[] SENumbers = 
                                {
                                    new CommPacket.VvoStructElement("AccessProtection_ActiveMode_Mode", "UBYTE")
                                };
                                comm.GetDataStructG3(1, ref SENumbers, false);
                                devData.GetVariable("AccessProtection_ActiveMode_Mode").SetOnlineValue(SENumbers[0].GetDataByte);
                                #endregion
                                state = States.initBlockGrunddaten;
                            }
                            else
                            {
                                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                state = States.doneError;
                            }
                        }
                        break;

                    case CommJobUploadMetV2.States.initBlockGrunddaten:
                        #region Read Grunddaten
                        // cmdIndex numbers every item in this packet across all block groups.
                        // waitBlockGrunddaten walks the same groups with the same conditions in
                        // the same order, so the two loops must stay in step.
                        cmdIndex = 0;
                        dma = new DtmMethodArgument(devData, context, dictionary);
                        met = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;

                        items.Clear();
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        blockType = "EB";
                        if (ebUploadRequired)
                        {
                            // EB blocks 16 and 17 are always read. Any other block is read only
                            // when IsMstActive holds for the argument built here, except blocks 11
                            // to 14, which are read even when inactive. For example, with the
                            // check false, block 3 is skipped but block 12 is read.
                            for (int i = 1; i <= devData.GetVariable("MaxEbCount").ValueInt; i++)
                            {
                                dma = new DtmMethodArgument(devData, context, dictionary, met.ItemNoFromBlockNo(i, "FB", context.DeviceTypeId), parList);
                                switch (i)
                                {
                                    case 16: break;
                                    case 17: break;
                                    default:
                                        if (!met.IsMstActive(dma))
                                        {
                                            if (i >= 11 && i <= 14) { }
                                            else
                                            {
                                                continue;
                                            }
                                        }
                                        break;
                                }
                                if (devData.GetVariable("EbType", blockType, i) != null)
                                {
                                    // Two items per EB block: type and change counter. The answer
                                    // side takes them in pairs.
                                    addParameterToItemList("EbType", blockType, i, cmdIndex++);
                                    addParameterToItemList("EbChangeCounter", blockType, i, cmdIndex++);
                                }
                            }
                        }

                        blockType = "FB";
                        if (fbUploadRequired)
                        {
                            // Each existing FB block adds four items in a fixed order. The answer
                            // side takes four items per block in that same order.
                            for (int i = 1; i <= devData.GetVariable("MaxFbCount").ValueInt; i++)
                            {
                                dma = new DtmMethodArgument(devData, context, dictionary, met.ItemNoFromBlockNo(i, "FB", context.DeviceTypeId), parList);
                                if (devData.GetVariable("FbType", blockType, i) == null) continue;
                                addParameterToItemList("FbType", blockType, i, cmdIndex++);
                                addParameterToItemList("FbChangeCounter", blockType, i, cmdIndex++);
                                addParameterToItemList("FbUnitSel", blockType, i, cmdIndex++);
                                addParameterToItemList("FbDensityUnitSel", blockType, i, cmdIndex++);
                            }
                        }

                        blockType = "AB";
                        if (abUploadRequired)
                        {
                            for (int i = 1; i <= devData.GetVariable("MaxAbCount").ValueInt; i++)
                            {
                                // AB blocks that IsSilCpuParameter reports for the current isSil
                                // value are left out of the request.
                                if (!met.IsSilCpuParameter(blockType, i, isSil))
                                {
                                    if (devData.GetVariable("AbType", blockType, i) != null)
                                    {
                                        addParameterToItemList("AbType", blockType, i, cmdIndex++);
                                        // Blocks 8 to 17 get an extra AbRelaisModeSel item right
                                        // after AbType, so they take five items while other AB
                                        // blocks take four. The answer side peeks at this item to
                                        // build the block.
                                        if (i >= 8 && i <= 17) addParameterToItemList("AbRelaisModeSel", blockType, i, cmdIndex++);
                                        addParameterToItemList("AbChangeCounter", blockType, i, cmdIndex++);
                                        addParameterToItemList("AbValueSel", blockType, i, cmdIndex++);
                                        addParameterToItemList("AbSourceBlock", blockType, i, cmdIndex++);
                                    }
                                }
                            }
                        }

                        // MB basic data is requested only when the firmware is compatible with
                        // version "D" and the MB flag is set. The answer side checks the same two
                        // conditions.
                        if (met.IsCompatibleVersion("D", devData))
                        {
                            if (mbUploadRequired)
                            {
                                blockType = "MB";
                                for (int i = 1; i <= devData.GetVariable("MaxMbCount").ValueInt; i++)
                                {
                                    dma = new DtmMethodArgument(devData, context, dictionary, i, parList);
                                    if (devData.GetVariable("MbType", blockType, i) != null)
                                    {
                                        addParameterToItemList("MbType", blockType, i, cmdIndex++);
                                        addParameterToItemList("MbModeSel", blockType, i, cmdIndex++);
                                        addParameterToItemList("MbChangeCounter", blockType, i, cmdIndex++);
                                    }
                                }
                            }
                        }

                        if (tbUploadRequired)
                        {
                            blockType = "TB";
                            // TB blocks are numbered from 0 and the loop stops before MaxTbCount,
                            // unlike the 1-based groups above.
                            for (int i = 0; i < devData.GetVariable("MaxTbCount").ValueInt; i++)
                            {
                                dma = new DtmMethodArgument(devData, context, dictionary, i, parList);
                                if (devData.GetVariable("TbChangeCounter", blockType, i) != null)
                                {
                                    addParameterToItemList("TbChangeCounter", blockType, i, cmdIndex++);
                                }
                            }
                        }

                        state = States.waitBlockGrunddaten;
                        #endregion
                        break;

                    case CommJobUploadMetV2.States.waitBlockGrunddaten:
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            #region answer block Grunddaten
                            met = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;
                            // The answer walk restarts at item 0 and takes items in the order
                            // initBlockGrunddaten added them.
                            cmdIndex = 0;
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0 || commStatus == 1)
                            {
                                blockType = "EB";
                                if (ebUploadRequired)
                                {
                                    // The EB selection rule is repeated so that only blocks that
                                    // were requested consume items. Blocks that were not requested
                                    // get default values instead.
                                    for (int i = 1; i <= devData.GetVariable("MaxEbCount").ValueInt; i++)
                                    {
                                        dma = new DtmMethodArgument(devData, context, dictionary, met.ItemNoFromBlockNo(i, "FB", context.DeviceTypeId), parList);
                                        bool active = true;
                                        switch (i)
                                        {
                                            case 16: break;
                                            case 17: break;
                                            default:
                                                if (!met.IsMstActive(dma))
                                                {
                                                    // An inactive block counts as active only when it is
                                                    // one of 11 to 14, matching the request side.
                                                    active = (i >= 11 && i <= 14);
                                                }
                                                break;
                                        }
                                        if (active)
                                        {
                                            if (devData.GetVariable("EbType", blockType, i) != null)
                                            {
                                                upDownloadItem item = items[cmdIndex++] as upDownloadItem;
                                                item.SetVariables(comm, devData, context, dictionary, parList);
                                                item = items[cmdIndex++] as upDownloadItem;
                                                item.SetVariables(comm, devData, context, dictionary, parList);
                                            }
                                        }
                                        else
                                        {
                                            // For EB blocks that were not requested, the type is
                                            // set to 0 and the change counter to -1, both as
                                            // default data. A negative counter in a later job's
                                            // snapshot makes blockUploadRequired("EB") return true
                                            // there.
                                            instVar = devData.GetVariable("EbType", blockType, i);
                                            if (instVar != null)
                                            {
                                                instVar.ValueInt = 0;
                                                instVar.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                                                devData.GetVariable("EbChangeCounter", blockType, i).ValueInt = -1;
                                                devData.GetVariable("EbChangeCounter", blockType, i).Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                                            }
                                        }
                                    }
                                }

                                blockType = "FB";
                                if (fbUploadRequired)
                                {
                                    for (int i = 1; i <= devData.GetVariable("MaxFbCount").ValueInt; i++)
                                    {
                                        if (devData.GetVariable("FbType", blockType, i) != null)
                                        {
                                            upDownloadItem item = items[cmdIndex++] as upDownloadItem;
                                            item.SetVariables(comm, devData, context, dictionary, parList);
                                            item = items[cmdIndex++] as upDownloadItem;
                                            item.SetVariables(comm, devData, context, dictionary, parList);
                                            item = items[cmdIndex++] as upDownloadItem;
                                            item.SetVariables(comm, devData, context, dictionary, parList);
                                            item = items[cmdIndex++] as upDownloadItem;
                                            item.SetVariables(comm, devData, context, dictionary, parList);
                                        }
                                    }
                                }

                                blockType = "AB";
                                if (abUploadRequired)
                                {
                                    for (int i = 1; i <= devData.GetVariable("MaxAbCount").ValueInt; i++)
                                    {
                                        if (devData.GetVariable("AbType", blockType, i) != null)
                                        {
                                            upDownloadItem item = items[cmdIndex++] as upDownloadItem;
                                            // The raw AbType value is taken from the packet before
                                            // SetVariables runs, because it selects the block
                                            // definition.
                                            int abEbNr = comm.GetDataInt(item.CommIndex);
                                            int abFbNr = 0;
                                            if (i >= 8 && i <= 17)
                                            {
                                                // For blocks 8 to 17 the next item is read without
                                                // advancing cmdIndex. It is consumed as
                                                // AbRelaisModeSel a few lines below. Other blocks
                                                // pass 0.
                                                upDownloadItem item2 = items[cmdIndex] as upDownloadItem;
                                                abFbNr = comm.GetDataInt(item2.CommIndex);
                                            }
                                            // The AB block is recreated from the raw type and
                                            // relay-mode values before any of its items are
                                            // written back.
                                            BlockBuilder bb = new BlockBuilder(devData, parList);
                                            bb.CreateBlock(i, met.GetNewAbBlock(abEbNr, abFbNr, 0, context));
                                            item.SetVariables(comm, devData, context, dictionary, parList);            // AbType

                                            if (i >= 8 && i <= 17)
                                            {
                                                item = items[cmdIndex++] as upDownloadItem;
                                                item.SetVariables(comm, devData, context, dictionary, parList);            // AbRelaisModeSel
                                            }


                                            // The remaining three items, in request order, are
                                            // AbChangeCounter, AbValueSel and AbSourceBlock.
                                            item = items[cmdIndex++] as upDownloadItem;
                                            item.SetVariables(comm, devData, context, dictionary, parList);
                                            item = items[cmdIndex++] as upDownloadItem;
                                            item.SetVariables(comm, devData, context, dictionary, parList);
                                            item = items[cmdIndex++] as upDownloadItem;
                                            item.SetVariables(comm, devData, context, dictionary, parList);
                                            met = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;
                                        }
                                    }
                                }

                                if (met.IsCompatibleVersion("D", devData))
                                {
                                    if (mbUploadRequired)
                                    {
                                        blockType = "MB";
                                        for (int i = 1; i <= devData.GetVariable("MaxMbCount").ValueInt; i++)
                                        {
                                            if (devData.GetVariable("MbType", blockType, i) == null) continue;
                                            // All three MB items are taken first, because type and
                                            // mode must be known to choose the block definition
                                            // before the values are written.
                                            upDownloadItem itemType = items[cmdIndex++] as upDownloadItem;
                                            int mbType = comm.GetDataInt(itemType.CommIndex);
                                            upDownloadItem itemMode = items[cmdIndex++] as upDownloadItem;
                                            int mbMode = comm.GetDataInt(itemMode.CommIndex);
                                            upDownloadItem itemCounter = items[cmdIndex++] as upDownloadItem;
                                            BlockBuilder bb = new BlockBuilder(devData, parList);
                                            if (i == 1) // erster DataLogger Block ist immer Modus 6.2
                                                bb.CreateBlock(i, new BlockDefMBDataLogger());
                                            else
                                                bb.CreateBlock(i, MetV2Functions.GetNewMbBlock(mbType, mbMode));

                                            itemType.SetVariables(comm, devData, context, dictionary, parList);            // MbType
                                            itemMode.SetVariables(comm, devData, context, dictionary, parList);            // MbModeSel
                                            itemCounter.SetVariables(comm, devData, context, dictionary, parList);         // MbChangeCounter
                                        }
                                    }
                                }

                                // Each existing TB block has exactly one item, its change counter.
                                if (tbUploadRequired)
                                {
                                    blockType = "TB";
                                    for (int i = 0; i < devData.GetVariable("MaxTbCount").ValueInt; i++)
                                    {
                                        if (devData.GetVariable("TbChangeCounter", blockType, i) == null) continue;
                                        upDownloadItem item = items[cmdIndex++] as upDownloadItem;
                                        item.SetVariables(comm, devData, context, dictionary, parList);            // TbChangeCounter
                                    }
                                }

                                // Basic data is complete, so the full block parameters follow,
                                // starting with the EB group.
                                state = States.initBlockParameterEB;
                            }
                            else
                            {
                                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                state = States.doneError;
                            }
                            #endregion
                        }
                        break;

                    case CommJobUploadMetV2.States.initBlockParameterEB:
                        #region Annahme Block EB0 Parameter
                        // Each block-parameter init state starts a fresh packet and item list for
                        // one block group only.
                        cmdIndex = 0;

                        items.Clear();
                        blockType = "EB";
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        met = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;
                        blockChangeCounter = "EbChangeCounter";
                        // The same active-block rule as for EB basic data decides which EB blocks
                        // are considered.
                        for (int i = 1; i <= devData.GetVariable("MaxEbCount").ValueInt; i++)
                        {
                            switch (i)
                            {
                                case 16: break;
                                case 17: break;
                                default:
                                    if (!met.IsMstActive(new DtmMethodArgument(devData, context, dictionary, met.ItemNoFromBlockNo(i, "FB", context.DeviceTypeId), parList)))
                                    {
                                        if (i >= 11 && i <= 14) { }
                                        else
                                        {
                                            continue;
                                        }
                                    }
                                    break;
                            }
                            if (devData.GetVariable(blockChangeCounter, blockType, i) != null)
                            {
                                // The counter just read is compared with the snapshot. For
                                // example, 7 before and 8 now marks the block as changed, and all
                                // its parameters are requested.
                                bool instanceChanged = devData.GetVariable(blockChangeCounter, blockType, i).ValueInt != devDataOld.GetVariable(blockChangeCounter, blockType, i).ValueInt;

                                bool allOnline = true;
                                // allOnline starts true and only getBlockParameterList can clear
                                // it. A block with any parameter that is not fully loaded is
                                // therefore reread even when its counter is unchanged, which is
                                // the only trigger when ebUploadRequired kept the counters from
                                // being reread.
                                ArrayList varNames = getBlockParameterList(false, blockType, new DtmMethodArgument(devData, context, dictionary, i, parList), ref allOnline);
                                if (!allOnline || instanceChanged)
                                {
                                    for (int j = 0; j < varNames.Count; j++)
                                    {
                                        addParameterToItemList(varNames[j].ToString(), blockType, i, cmdIndex++);
                                    }
                                }
                            }
                        }
                        // An empty packet is never awaited. With no items the state jumps straight
                        // to the next group's init.
                        if (cmdIndex > 0) state = States.waitBlockParameterEB;
                        else state = States.initBlockParameterFB;
                        #endregion
                        break;

                    case CommJobUploadMetV2.States.initBlockParameterFB:
                        #region Annahme Block FB0 Parameter
                        cmdIndex = 0;
                        items.Clear();
                        blockType = "FB";
                        blockChangeCounter = "FbChangeCounter";
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        met = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;
                        // FB block 1 is always considered. Further FB blocks are considered only
                        // when IsTwoChannelType holds for them.
                        for (int i = 1; i <= devData.GetVariable("MaxFbCount").ValueInt; i++)
                            if (i == 1 || (i > 1 && met.IsTwoChannelType(new DtmMethodArgument(devData, context, dictionary, met.ItemNoFromBlockNo(i, "FB", context.DeviceTypeId), parList))))
                            {
                                if (devData.GetVariable(blockChangeCounter, blockType, i) != null)
                                {
                                    bool instanceChanged = devData.GetVariable(blockChangeCounter, blockType, i).ValueInt != devDataOld.GetVariable(blockChangeCounter, blockType, i).ValueInt;

                                    bool allOnline = true;
                                    ArrayList varNames = getBlockParameterList(false, blockType, new DtmMethodArgument(devData, context, dictionary, i, parList), ref allOnline);
                                    if (!allOnline || instanceChanged)
                                    {
                                        for (int j = 0; j < varNames.Count; j++)
                                        {
                                            addParameterToItemList(varNames[j].ToString(), blockType, i, cmdIndex++);
                                        }
                                    }
                                }
                            }
                        if (cmdIndex > 0) state = States.waitBlockParameterFB;
                        else state = States.initBlockParameterAB;
                        #endregion
                        break;

                    case CommJobUploadMetV2.States.initBlockParameterAB:
                        #region Berechnung Mengensensorgrenzen
                        // Before the AB request is built, ChangeAbUnitValue runs once for each MST
                        // number from 1 to MaxMstCount.
                        dma = new DtmMethodArgument(devData, context, dictionary);
                        met = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;
                        for (int i = 1; i <= devData.GetVariable("MaxMstCount").ValueInt; i++)
                        {
                            DtmMethodArgument mstDma = new DtmMethodArgument(devData, context, dictionary, i);
                            met.ChangeAbUnitValue(mstDma, i);
                        }
                        #endregion
                        #region Annahme Block AB0 Parameter
                        cmdIndex = 0;
                        items.Clear();
                        blockType = "AB";
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        blockChangeCounter = "AbChangeCounter";
                        for (int i = 1; i <= devData.GetVariable("MaxAbCount").ValueInt; i++)
                        {
                            // The same SIL filter as for AB basic data keeps those blocks out of
                            // the parameter request.
                            if (!met.IsSilCpuParameter(blockType, i, isSil))
                            {
                                dma = new DtmMethodArgument(devData, context, dictionary, i, parList);
                                if (devData.GetVariable(blockChangeCounter, blockType, i) != null)
                                {
                                    bool instanceChanged = devData.GetVariable(blockChangeCounter, blockType, i).ValueInt != devDataOld.GetVariable(blockChangeCounter, blockType, i).ValueInt;

                                    bool allOnline = true;
                                    ArrayList varNames = getBlockParameterList(false, blockType, dma, ref allOnline);
                                    if (!allOnline || instanceChanged)
                                    {
                                        for (int j = 0; j < varNames.Count; j++)
                                        {
                                            addParameterToItemList(varNames[j].ToString(), blockType, i, cmdIndex++);
                                        }
                                    }
                                }
                            }
                        }
                        if (cmdIndex > 0) state = States.waitBlockParameterAB;
                        else state = States.initBlockParameterMB;
                        #endregion
                        break;

                    case CommJobUploadMetV2.States.initBlockParameterMB:
                        #region Annahme Block MB0 Parameter
                        met = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;
                        // Without version "D" compatibility the whole MB group is skipped and TB
                        // follows.
                        if (met.IsCompatibleVersion("D", devData))
                        {
                            cmdIndex = 0;
                            items.Clear();
                            blockType = "MB";
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            blockChangeCounter = "MbChangeCounter";
                            for (int i = 1; i <= devData.GetVariable("MaxMbCount").ValueInt; i++)
                            {
                                dma = new DtmMethodArgument(devData, context, dictionary, i, parList);
                                if (devData.GetVariable(blockChangeCounter, blockType, i) != null)
                                {
                                    bool instanceChanged = devData.GetVariable(blockChangeCounter, blockType, i).ValueInt != devDataOld.GetVariable(blockChangeCounter, blockType, i).ValueInt;

                                    bool allOnline = true;
                                    ArrayList varNames = getBlockParameterList(false, blockType, dma, ref allOnline);
                                    if (!allOnline || instanceChanged)
                                    {
                                        for (int j = 0; j < varNames.Count; j++)
                                        {
                                            addParameterToItemList(varNames[j].ToString(), blockType, i, cmdIndex++);
                                        }
                                    }
                                }
                            }
                            if (cmdIndex > 0) state = States.waitBlockParameterMB;
                            else state = States.initBlockParameterTB;
                        }
                        else state = States.initBlockParameterTB;
                        #endregion
                        break;

                    case CommJobUploadMetV2.States.initBlockParameterTB:
                        #region Annahme Block TB0 Parameter
                        met = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;
                        cmdIndex = 0;
                        items.Clear();
                        blockType = "TB";
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        blockChangeCounter = "TbChangeCounter";
                        // TB blocks are numbered from 0, as in the basic-data step.
                        for (int i = 0; i < devData.GetVariable("MaxTbCount").ValueInt; i++)
                        {
                            dma = new DtmMethodArgument(devData, context, dictionary, i, parList);
                            if (devData.GetVariable(blockChangeCounter, blockType, i) != null)
                            {
                                bool instanceChanged = devData.GetVariable(blockChangeCounter, blockType, i).ValueInt != devDataOld.GetVariable(blockChangeCounter, blockType, i).ValueInt;

                                bool allOnline = true;
                                ArrayList varNames = getBlockParameterList(false, blockType, dma, ref allOnline);
                                if (!allOnline || instanceChanged)
                                {
                                    for (int j = 0; j < varNames.Count; j++)
                                    {
                                        addParameterToItemList(varNames[j].ToString(), blockType, i, cmdIndex++);
                                    }
                                }
                            }
                        }
                        // When no TB items are needed, the TB source check is skipped and the
                        // linearisation tables follow directly.
                        if (cmdIndex > 0) state = States.waitBlockParameterTB;
                        else state = States.linTable;
                        #endregion
                        break;

                    // The five block-parameter wait states share one answer handler. Only the next
                    // state differs, and the inner switch chooses it.
                    case CommJobUploadMetV2.States.waitBlockParameterEB:
                    case CommJobUploadMetV2.States.waitBlockParameterFB:
                    case CommJobUploadMetV2.States.waitBlockParameterAB:
                    case CommJobUploadMetV2.States.waitBlockParameterMB:
                    case CommJobUploadMetV2.States.waitBlockParameterTB:
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            #region check download status
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0 || commStatus == 1)
                            {
                                for (int i = 0; i < items.Count; i++)
                                {
                                    upDownloadItem item = items[i] as upDownloadItem;
                                    item.SetVariables(comm, devData, context, dictionary, parList);
                                }
                                switch (state)
                                {
                                    case CommJobUploadMetV2.States.waitBlockParameterEB:
                                        state = States.initBlockParameterFB;
                                        break;
                                    case CommJobUploadMetV2.States.waitBlockParameterFB:
                                        state = States.initBlockParameterAB;
                                        break;
                                    case CommJobUploadMetV2.States.waitBlockParameterAB:
                                        state = States.initBlockParameterMB;
                                        break;
                                    case CommJobUploadMetV2.States.waitBlockParameterMB:
                                        state = States.initBlockParameterTB;
                                        break;
                                    case CommJobUploadMetV2.States.waitBlockParameterTB:
                                        // Only after a TB answer does the TB source-type check
                                        // run.
                                        state = States.checkTBSourceType;
                                        break;
                                }
                            }
                            else
                            {
                                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                state = States.doneError;
                            }
                            #endregion
                        }
                        break;

                    case CommJobUploadMetV2.States.checkTBSourceType:
                        // wird benoetigt um die Quelle von Messwert und Warnung anzuzeigen
                        checkTB = new SpecialCommFunctionCheckTBSourceType(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList);
                        state = States.waitTBSourceType;
                        break;

                    case CommJobUploadMetV2.States.waitTBSourceType:
                        // Only completion is checked here, not Success, so the job moves on to the
                        // tables whatever the check returned.
                        checkTB.DoJob();
                        if (checkTB.CommFunctionState == JobStates.done)
                        {
                            state = States.linTable;
                        }
                        break;

                    case CommJobUploadMetV2.States.linTable:
                        #region LinTab
                        met = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;
                        // LtCount gives the number of tables. They are handled one per pass, from
                        // 128 up to 127 + ltCount.
                        int ltCount = met.LtCount(devData);
                        // The progress fraction is (lintabNr - 127) / ltCount. For example, table
                        // 129 of 3 tables gives 2/3.
                        progress = progressData.GetProgressInfo((int)state, (lintabNr - 127) / (double)ltCount, jobType);
                        if (ltCount > 0)
                        {
                            // The X and Y arrays come from the LT group block named after the
                            // table number, for example block "128" for the first table.
                            lintab = new SpecialCommFunctionLintable(commServer,
                                                                     context,
                                                                     DtmLibrary.SpecialCommFunctions.CommFunctionOperations.upload,
                                                                     lintabNr,
                                                                     devData.Groups["LT"].Blocks[lintabNr.ToString()].Variables["LinTabX"] as InstanceVariableArray,
                                                                     devData.Groups["LT"].Blocks[lintabNr.ToString()].Variables["LinTabY"] as InstanceVariableArray);
                            // A table whose counters need no transfer is skipped without any
                            // communication, and the state loops back to linTable for the next
                            // number.
                            if (lintab.UpDnloadRequired(changeCounters))
                            {
                                state = States.waitingLinTable;
                            }
                            else
                            {
                                // With ltCount 3, tables 128 and 129 advance the number. At 130
                                // the test 130 < 130 fails, so sdCard follows.
                                if (lintabNr < ltCount + 127)
                                {
                                    lintabNr++;
                                    state = States.linTable;
                                }
                                else
                                {
                                    state = States.sdCard;
                                }
                            }
                        }
                        else state = States.sdCard;
                        #endregion
                        break;

                    case CommJobUploadMetV2.States.waitingLinTable:
                        #region waitingLinTable
                        lintab.DoJob();
                        if (lintab.CommFunctionState == JobStates.done)
                        {
                            if (lintab.Success)
                            {
                                // The loaded arrays are stored as top-level devData variables
                                // LinTabX and LinTabY. Each table loaded later replaces these
                                // entries.
                                devData.Variables["LinTabX"] = lintab.GetTableX();
                                devData.Variables["LinTabY"] = lintab.GetTableY();

                                met = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;
                                // LtCount is evaluated again here rather than reused from the
                                // linTable step.
                                if (lintabNr < met.LtCount(devData) + 127)
                                {
                                    lintabNr++;
                                    state = States.linTable;
                                }
                                else
                                    state = States.sdCard;
                            }
                            else
                            {
                                lastError = "E" + lintab.CommStatus.ToString() + "\n" + lintab.ErrorMessage;
                                state = States.doneError;
                            }
                        }
                        #endregion
                        break;

                    case CommJobUploadMetV2.States.sdCard:
                        dma = new DtmMethodArgument(devData, context, dictionary, 0, parList);
                        // SD card memory is read only when the card is both visible and available.
                        // Otherwise the job goes straight to doneOK.
                        if (met.SdCardVisible(dma) && met.SdCardAvailable(dma))
                        {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameter(1, 48, true, CommJob.IndexBytes("92,0,0,0"));
                            state = States.waitingSdCard;
                        }
                        else
                        {
                            state = States.doneOK;
                        }
                        break;

                    case CommJobUploadMetV2.States.waitingSdCard:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            // Only status 0 stores the value. Any other status still leads to
                            // doneOK, so an SD card read does not decide the job's Success.
                            if (commStatus == 0)
                            {
                                devData.GetVariable("SdCardMemory").SetOnlineValue(comm.GetDataString(1));
                            }
                            state = States.doneOK;
                        }
                        break;

                    case CommJobUploadMetV2.States.doneOK:
                        func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        dma = new DtmMethodArgument(devData, context, dictionary, 0, parList);
                        for (int i = 0; i < postReadActions.Count; i++)
                        {
                            // Each collected action name is invoked once with an argument for
                            // block 0 and a null third argument.
                            func.InvokeFunction((string)postReadActions[i], dma, null);
                        }
                        // The serial number held before the upload is handed to the function set
                        // together with the now-loaded data.
                        func.PostReadCheckSerialNumber(serialNumberOld, dma);
                        met = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;
                        met.CheckFbAdjustPhysRanges(devData);

                        // nach dem erfolgreichen Upload die CounterInstanzen mit den CounterDevices synchronisieren
                        for (int i = 0; i < changeCounters.Count; i++)
                        {
                            ChangeCounter cc = changeCounters[i] as ChangeCounter;
                            // Counter entries whose name matches no instance variable are skipped.
                            // The others take the device counter value and are marked fully
                            // loaded.
                            InstanceVariable iv = devData.GetVariable(cc.Name);
                            if (iv != null)
                            {
                                iv.ValueLong = cc.CounterDevice;
                                iv.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            }
                        }

                        ksObject = new KeyStorage(context.ToolsMyZalvarenClientPath);
                        // The protection states derived from the loaded data are written to the
                        // key storage at the client path.
                        ksObject.WriteProtectionState(func.GetKeyStorageProtectionStates(dma));

                        met = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;
                        met.SetApplicationFbList(dma);

                        // SetApplicationFbList must run first, as the existing comments require
                        // for both calls below.
                        met.SetMaxRelaisCount(dma);  // muss nach SetApplicationFbList passieren
                        met.SetMaxCurrentCount(dma);  // muss nach SetApplicationFbList passieren

                        // Modification marks are cleared only after every value above has been
                        // written.
                        devData.ResetModified();
                        this.Success = true;
                        progress = new ProgressInfo(jobType, "", 100, false);
                        jobDone = true;
                        break;
                    // Every failure path ends here with lastError already set. This state only
                    // records the failure and final progress.
                    case CommJobUploadMetV2.States.doneError:
                        this.Success = false;
                        progress = new ProgressInfo(jobType, "", 100, false);
                        jobDone = true;
                        break;
                }
            }
		}


		/// <summary>
		/// Transitions are always set explicitly, never derived from the declaration order. The
		/// numeric values also serve as progress step keys.
		/// </summary>
		private enum States
		{
			notStarted,
			waitingBaseData,
			referencedParameters,
            waitingReferencedParameters,
            standardParameter,
			waitingStandardParameter,
			standardP3Parameter,
			waitingStandardP3Parameter,
			initBlockGrunddaten,
            waitBlockGrunddaten,
            initBlockParameterEB,
			initBlockParameterFB,
            initBlockParameterAB,
			initBlockParameterMB,
			initBlockParameterTB,
            waitBlockParameterEB,
			waitBlockParameterFB,
			waitBlockParameterAB,
			waitBlockParameterMB,
			waitBlockParameterTB,
            checkTBSourceType,
            waitTBSourceType,
			linTable,
			waitingLinTable,
			sdCard,
			waitingSdCard,
			doneOK,
			doneError
		}

		public override void  Release()
		{
			// The lin-table function is cancelled if one was created, and the current packet, if
			// any, is released.
			if (lintab != null)
			{
				lintab.Cancel();
			}

			if(comm != null)
				comm.Release();
		}


		public override void  GetSpecificData(ref CommServiceResult res)
		{
			// The success payload is returned only when Success is set and the last stored status
			// is exactly 0. Any other case, including a last status of 1, fills ErrInfo with the
			// status and lastError.
			if (commStatus == 0 && this.Success)
			{
				CsrUpDownload spezData = new CsrUpDownload();
				spezData.DeviceName = deviceName;
				res.SpecificData = spezData;
			}
			else
			{
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
			}
		}


		public override InstanceVariables GetVariables()
		{
			// Returns the same instance passed to the constructor, which now holds the uploaded
			// values.
			return devData;
		}


		/// <summary>
		/// Gibt an ob mann von einer Veränderung eines Blocks ausgehen kann ohne die Werte im Gerät mit denen im 
		/// DevicePool vergleich zu müssen.
		/// </summary>
		/// <returns>true: Es müssen VariablenWerte beim Gerät uploaded werden; false: Alle im DevicePool vorhandene Variablen-
		///          Werte können übernommen werden</returns>
		private bool blockUploadRequired(string blockType)
		{
			// Returns true when the group's overall counter differs. If it does not, returns true
			// when any existing block has a negative snapshot counter or a parameter that is not
			// fully loaded.
			bool result = false;
			// Names are derived from the two-letter type, with the first letter upper case and the
			// second lower case. For example, "EB" gives ChangeCounterEb, MaxEbCount and
			// EbChangeCounter.
			string blockChangeCounter = "ChangeCounter"+blockType.Substring(0,1).ToUpper()+blockType.Substring(1,1).ToLower();
			int startIndex = 1;
			int endIndex = devData.GetVariable("Max"+blockType.Substring(0,1).ToUpper()+blockType.Substring(1,1).ToLower()+"Count").ValueInt;
			// TB blocks are numbered from 0, so the range becomes 0 to Max-1. Other groups use 1
			// to Max.
			if (blockType == "TB")
			{ 
				startIndex = 0;
				endIndex -= 1;
			}
			// When the group counter variable or its loaded counter is missing, this test leaves
			// result false and the per-block checks decide.
			if (devData.GetVariable(blockChangeCounter) != null)
			{
				if (changeCounters.GetItem(blockChangeCounter) != null)
				{
					result = !(changeCounters.GetItem(blockChangeCounter).IsEqual());
				}
			}
            // The per-block checks run only when the group counter did not already require the
            // upload.
            if (!result)
            {
                for (int i = startIndex; i <= endIndex; i++)
                {
                    DtmMethodArgument blockNoMda = new DtmMethodArgument(devData, context, dictionary, i, parList);
                    if (devData.Groups[blockType.ToUpper()].Blocks[i.ToString()] != null)
                    {
                        InstanceVariable instVarOld = devDataOld.GetVariable(blockType.Substring(0, 1).ToUpper() + blockType.Substring(1, 1).ToLower() + "ChangeCounter", blockType.ToUpper(), i);
                        if (instVarOld != null)
                        {
                            // A negative snapshot counter, as set for EB blocks that were not
                            // requested, forces the group upload.
                            if (instVarOld.ValueInt < 0) result = true;
                        }
                        bool allOnline = true;
                        ArrayList varNames = getBlockParameterList(false, blockType.ToUpper(), blockNoMda, ref allOnline);
                        // Any parameter of the block that is not fully loaded also forces the
                        // group upload.
                        if (!allOnline)
                        {
                            result = true;
                        }
					}
				}
			}
			return result;
        }


		/// <summary>
		/// Shorthand for the overload below that never sets the SIL bit.
		/// </summary>
		private void addParameterToItemList(string parId, string blockType, int blockNo, int idx)
		{
            addParameterToItemList(parId, blockType, blockNo, idx, false);
        }

        /// <summary>
        /// Adds one parameter read to both items and the current comm packet, so the caller must
        /// create comm first. idx is the caller's running command index and becomes the item's
        /// CommIndex.
        /// </summary>
        private void addParameterToItemList(string parId, string blockType, int blockNo, int idx, bool met391SilParameter)
		{
			// A missing parameter or transaction only asserts in debug builds and otherwise adds
			// nothing. The caller has still advanced its index.
			Parameter par = parList.Items.GetItemByName(parId);
			Debug.Assert(par != null, "Fehler in Parameterdefinition", parId);
			if (par != null)
			{
				Transaction trans = transactionsList.Items.GetItemByName(par.TransactionName);
				Debug.Assert(trans != null, "Fehler in Parameterdefinition: Transaktion nicht vorhanden", parId+"/"+par.TransactionName);
				if (trans != null)
				{
					InstanceVariable iv = null;
					// An empty block type reads the global variable. Otherwise the block's
					// instance of the parameter is used.
					if (blockType == "") iv = devData.GetVariable(parId);
					else iv = devData.GetVariable(parId, blockType, blockNo);
					VvoTransaction vvoTrans = trans as VvoTransaction;
					int[] indexData = new int[vvoTrans.IndexList.Length];
					for (int i = 0; i < indexData.Length; i++)
					{
						VvoIndex vvoIndex = vvoTrans.IndexList[i];
						// A reference index reads its value through the variable, a block enum
						// index gives blockNo + 1, any other enum gives blockNo, and a constant
						// gives its value. For example, blockNo 3 gives 4 or 3.
						if (vvoIndex is VvoIndexRef)
						{
							indexData[i] = (vvoIndex as VvoIndexRef).GetData(iv, devData);
						}
						else if (vvoIndex is VvoIndexEnum)
						{
							if ((vvoIndex as VvoIndexEnum).IndexType == VvoIndexEnum.IndexEnumType.block)
								indexData[i] = blockNo + 1;
							else
								indexData[i] = blockNo;
						}
						else
						{
							indexData[i] = (vvoIndex as VvoIndexConst).IndexValue;
						}
					}
                    
                    // Only set when the flag is passed. The shorthand overload always passes
                    // false.
                    if (met391SilParameter)
                    {
                        vvoTrans.Number = vvoTrans.Number | 0x1000;		// alle SIL-Parameter sind 13. Bit gesetzt
                    }

					upDownloadItem item = new upDownloadItem(idx, trans, indexData);
					// A PostReadAction name is collected once, even when the item turns out to be
					// a duplicate below.
					string stringValue = (string)par.GetPropertyValue("PostReadAction", "");
					if (stringValue != "")
					{
						if (postReadActions.Contains(stringValue) == false)
						{
							postReadActions.Add(stringValue);
						}
					}
					item.BlockType = blockType;
					item.BlockNo = blockNo; 
					// A duplicate has the same transaction name, block type and block number, and
					// it is added to neither the items nor the packet. The answer loops read items
					// by position, so they rely on each call adding exactly one item.
					bool exist = false;
					for (int i = 0; i < items.Count; i++)
					{
						upDownloadItem it = items[i] as upDownloadItem;
						if (it.LinkedTransaction.Name == vvoTrans.Name && blockType == it.BlockType && blockNo == it.BlockNo)
							exist = true;
					}
					if(!exist)
					{
						items.Add(item);
						comm.AddParameter(item.CommIndex, vvoTrans.Number, (vvoTrans.Escape == 1), item.VvoIndex);
					}
				}
			}
		}


		private ArrayList getUploadItemList(bool referencedVariablesOnly)
		{
			// cmdIndex counts only items that are actually added, so their CommIndex values run
			// from 0 to n-1 without gaps.
			int cmdIndex = 0;
			ArrayList itemList = new ArrayList();
			ArrayList referencedVariables = new ArrayList();
			foreach (InstanceVariable iv in devData.Variables)
			{
				Parameter par = parList.Items.GetItemByName(iv.ID);
				if (par != null)
				{
					Transaction trans = transactionsList.Items.GetItemByName(par.TransactionName);
					if (trans != null)
					{
						if (trans is VvoTransaction)
						{
							// A read is needed when the parameter has no change-counter group,
							// when its group counter differs, or when its value is not fully
							// loaded.
							bool doBusRequest = false;
							string changeCounterGroup = (string)par.GetPropertyValue("ChangeCounterGroup", "");
							if (changeCounterGroup != "")
							{
								// The group is looked up with IndexOf on a new ChangeCounter of
								// that name. An unknown group adds no request here, and only the
								// status rule can still trigger one.
								int idx = changeCounters.IndexOf(new ChangeCounter(changeCounterGroup));
								if (idx >= 0)
								{
									if (!(changeCounters[idx] as ChangeCounter).IsEqual())
									{
										doBusRequest = true;
									}
								}
							}
							else
							{
								doBusRequest = true;
							}
							// Values not fully loaded are always requested, including those set to
							// default data by checkChangeCounterAfterDownload.
							if (iv.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
							{
								doBusRequest = true;
							}

							if (doBusRequest == true)
							{
								ElementPropertyConst exception = par.PropertyList.GetItemByName("UploadException") as ElementPropertyConst;
								if (exception != null)
								{
									// UploadException "1" always suppresses the read, and "2"
									// suppresses it only after a download. Both override every
									// rule above.
									if (exception.ConstValue == "1" || (reloadAfterDownload && exception.ConstValue == "2"))
									{
										doBusRequest = false;
									}
								}
							}

							if (doBusRequest == true)
							{
								VvoTransaction vvoTrans = trans as VvoTransaction;
								int[] indexData = new int[vvoTrans.IndexList.Length];
								for (int i = 0; i < indexData.Length; i++)
								{
									VvoIndex vvoIndex = vvoTrans.IndexList[i];
									if (vvoIndex is VvoIndexRef)
									{
										// References are resolved against devData with no
										// variable. Enum indexes are 0 here, unlike the
										// block-number rule in addParameterToItemList.
										indexData[i] = (vvoIndex as VvoIndexRef).GetData(null, devData);
										if (!referencedVariables.Contains((vvoIndex as VvoIndexRef).VariableReference))
										{
											referencedVariables.Add((vvoIndex as VvoIndexRef).VariableReference);
										}
									}
									else if (vvoIndex is VvoIndexEnum)
									{
										indexData[i] = 0;
									}
									else
									{
										indexData[i] = (vvoIndex as VvoIndexConst).IndexValue;
									}
								}

								upDownloadItem item = new upDownloadItem(cmdIndex, trans, indexData);
								string stringValue = (string)par.GetPropertyValue("PostReadAction", "");
								if (stringValue != "")
								{
									if (postReadActions.Contains(stringValue) == false)
									{
										postReadActions.Add(stringValue);
									}
								}

								// Duplicates are detected by transaction name alone, so several
								// variables that share one transaction produce a single item.
								bool exist = false;
								for (int i = 0; i < itemList.Count; i++)
								{
									upDownloadItem it = itemList[i] as upDownloadItem;
									if (it.LinkedTransaction.Name == trans.Name)
									{
										exist = true;
									}
								}
								if (exist == false)
								{
									itemList.Add(item);
									cmdIndex++;
								}
							}
						}
					}
				}
			}
			// When set, only items whose transaction content names one of the variables used as
			// index references are kept. This class always passes false.
			if (referencedVariablesOnly)
			{
				ArrayList referenceList = new ArrayList();
				for (int i = 0; i < itemList.Count; i++)
				{
					upDownloadItem item = itemList[i] as upDownloadItem;
					for (int j = 0; j < item.LinkedTransaction.Content.Length; j++)
					{
						if (referencedVariables.Contains(item.LinkedTransaction.Content[j].ParameterName))
						{
							referenceList.Add(item);
							break;
						}
					}
				}
				return referenceList;
			}
			else
			{
				return itemList;
			}
		}


        /// <summary>
        /// Ermittelt alle Block spezifischen Variablen
        /// </summary>
        /// <param name="allOnline">liefert false, wenn eine Variable nicht den Online Status hat</param>
        /// <returns>Stringliste mit den commIDs der zu ladenden Parameter</returns>
        private ArrayList getBlockParameterList(bool forDownload, string blockType, DtmMethodArgument arg, ref bool allOnline)
		{ 
			ArrayList varNames = new ArrayList();
            // The block is found by arg.BlockNo inside the group named by blockType. A missing
            // block returns an empty list and leaves allOnline unchanged.
            Block block = arg.Variables.Groups[blockType].Blocks.GetItemByName(arg.BlockNo.ToString());
            if (block == null) return varNames;
            foreach (InstanceVariable iv in block.Variables)
			{
                Parameter par = arg.ParameterList.Items.GetItemByName(iv.ID);
              if (par == null)
                    continue;

                // Parameters without a definition or without a Vvo transaction are silently left
                // out.
                VvoTransaction vvoTrans = transactionsList.Items.GetItemByName(par.TransactionName) as VvoTransaction;
				if (vvoTrans == null)
					continue;

				// Parameters not valid for the connected firmware version are left out and do not
				// affect allOnline.
				if (!par.CheckVersion(arg.Context.OnlineInfo.FirmwareVersion)) continue;

				// Only download lists drop read-only parameters. This class always passes false.
				if (forDownload == true)
				{
                    if ((bool)par.GetPropertyValue("ReadOnly", false))
                    {
                        continue;
                    }
				}
               
                varNames.Add(par.Name);
				// allOnline is only ever cleared here, never set, so the caller must start it at
				// true.
				if (iv.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
					allOnline = false;
			}
			return varNames;
		}


		public override bool VariablesChanged
		{
			// Always reports changed variables, whatever was actually read.
			get{return true;} 
		}

        private void checkChangeCounterAfterDownload()
        {
            // reset stays true unless a "*" appears, either as a changed parameter name or as a
            // DependendParameters value.
            bool reset = true;
            for (int i = 0; i < changedParameterList.Count; i++)
            {
                string parName = (string)changedParameterList[i];
                if (parName == "*")
                {
                    reset = false;
                }
                else
                {
                    Parameter par = parList.Items.GetItemByName(parName);
                    ElementPropertyConst cp = par.PropertyList.GetItemByName("DependendParameters") as ElementPropertyConst;
                    if (cp != null)
                    {
                        if (cp.ConstValue == "*")
                        {
                            reset = false;
                        }
                        else
                        {
                            // Dependent names are split on commas and used exactly as split. For
                            // example, "A,B" marks A and B as default data, so getUploadItemList
                            // requests them again.
                            string[] depParNames = cp.ConstValue.Split(new char[] { ',' });
                            for (int j = 0; j < depParNames.Length; j++)
                            {
                                InstanceVariable iv = devData.GetVariable(depParNames[j]);
                                if (iv != null)
                                {
                                    iv.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                                }
                            }
                        }
                    }
                }
            }
            // When reset, the ChangeCounterSb entry and its devData variable both take the device
            // counter value, bringing instance and device into line for that counter.
            if (reset)
            {
                for (int i = 0; i < changeCounters.Count; i++)
                {
                    ChangeCounter cc = (ChangeCounter)changeCounters[i];
                    if (cc.Name == "ChangeCounterSb")
                    {
                        cc.CounterInstance = cc.CounterDevice;
                        devData.GetVariable(cc.Name).ValueLong = cc.CounterDevice;
                    }
                }

            }
        }

	}
}
