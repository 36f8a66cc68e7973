/*
 * Reads a device's parameters into the shared instance-variable set through a step-by-step state
 * machine. Each call to doJob runs the single case for the current state and sets the next one.
 * First a change-counter loader is polled until it finishes. Then one upload packet is built from
 * getUploadItemList and polled until the reply arrives, and each item copies its value into
 * devData. Unless the job follows a download, the modification date and a sub-device serial number
 * are read next. The final state runs the collected post-read actions, copies device counters into
 * variables and clears modified flags; items, comm, changeCounters and postReadActions carry data
 * between states.
 */
using System.Collections;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;

using System.Diagnostics;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Summary description for CommJobUploadModbus.
    /// </summary>
    public class CommJobUploadModbus : CommJob
    {
        /// <summary>
        /// Current step of the state machine; doJob reads it to pick a case and writes the next
        /// step at the end of that case.
        /// </summary>
        private CommJobUploadModbus.States state;
        /// <summary>
        /// Last status read from a comm packet. GetSpecificData reports it on failure, so an error
        /// raised by the change-counter or modification-date helpers reports whatever value was
        /// stored before (0 if no packet reply was read).
        /// </summary>
        private int commStatus;
        /// <summary>
        /// Set to an empty string in the constructor and handed back unchanged in CsrUpDownload on
        /// success.
        /// </summary>
        private string deviceName;

        /// <summary>
        /// Packet for the current request; standardParameter and subDeviceSnr replace it, and
        /// Release releases whichever one is current.
        /// </summary>
        private CommPacket comm;

        /// <summary>
        /// Device-side versus stored change counters; taken from the loader once base data is done
        /// and compared through IsEqual to decide what must be read.
        /// </summary>
        private ChangeCounterArrayList changeCounters;
        /// <summary>
        /// Upload items in the same order they were added to the packet, so the reply can be copied
        /// back item by item in waitingStandardParameter.
        /// </summary>
        private ArrayList items;
        /// <summary>
        /// Distinct names of functions to run after reading, in the order first seen; cleared at
        /// job start and executed in doneOK.
        /// </summary>
        private ArrayList postReadActions;
        private InstanceVariables devData;
        /// <summary>
        /// Deep snapshot of devData taken at construction, so later writes to devData during the
        /// upload do not show up here.
        /// </summary>
        private InstanceVariables devDataOld;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;
        private SpecialCommFunctionLintable lintab;
        private SpecialCommFunctionChangeCounterMet changeCounterLoader;
        private SpecialCommFunctionModificationDate modificationDate;

        /// <summary>
        /// Names of parameters written by a preceding download, or null for a plain upload.
        /// </summary>
        private ArrayList changedParameterList;
        /// <summary>
        /// True only when changedParameterList was given; it skips the modification-date and
        /// sub-device steps and enables UploadException value "2".
        /// </summary>
        private bool reloadAfterDownload;

        private string serialNumberOld;

        /// <summary>
        /// A null changedParameterList makes this a plain upload; a list makes it a reload after
        /// download and triggers checkChangeCounterAfterDownload once counters are known.
        /// </summary>
        public CommJobUploadModbus(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary, ArrayList changedParameterList)
            : base(initData, commServer, dictionary)
        {
            jobType = CommJob.JobTypes.uploadGui;

            this.state = CommJobUploadModbus.States.notStarted;
            this.deviceName = "";

            this.changeCounters = new ChangeCounterArrayList();
            this.items = new ArrayList();
            this.postReadActions = new ArrayList();

            this.devData = devData;
            // Serialize then DeSerialize produces an independent copy, so blockUploadRequired can
            // compare against the values as they were before this job wrote anything.
            this.devDataOld = InstanceVariables.DeSerialize(devData.Serialize());

            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;

            this.lintab = null;

            this.changedParameterList = changedParameterList;
            this.reloadAfterDownload = (changedParameterList != null);
        }

        /// <summary>
        /// Runs one state per call and returns, so the caller must keep calling until jobDone is
        /// set; a pending release request ends the job as a failure before any state runs.
        /// </summary>
        protected override void doJob()
        {
            // Cancellation is checked on every call, so a release can stop the job between any two
            // steps, including while a packet is still being polled.
            if (releaseRequest)
            {
                state = CommJobUploadModbus.States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }
            switch (state)
            {
                case CommJobUploadModbus.States.notStarted:
                    Success = true;
                    // Recreated because the item lists built later append to it and must not carry
                    // names from an earlier run.
                    postReadActions = new ArrayList();

                    // Progress weights are keyed by the state's int value; GetProgressInfo later
                    // looks up the same key, so a step only has a weight if it is registered here.
                    this.progressData.StartPerc = 10;
                    progressData.AddStep((int)CommJobUploadModbus.States.waitingBaseData, 5, dictionary.Text("3354"));
                    progressData.AddStep((int)CommJobUploadModbus.States.waitingStandardParameter, 30, dictionary.Text("3354"));
                    progressData.AddStep((int)CommJobUploadModbus.States.waitBlockGrunddaten, 10, dictionary.Text("3354"));
                    progressData.AddStep((int)CommJobUploadModbus.States.waitBlockParameterFB, 2, dictionary.Text("3354"));
                    progressData.AddStep((int)CommJobUploadModbus.States.waitBlockParameterMB, 2, dictionary.Text("3354"));
                    progressData.AddStep((int)CommJobUploadModbus.States.waitBlockParameterCB, 2, dictionary.Text("3354"));

                    // Receives the serial number reported online before anything is read, so
                    // devData is adjusted for a possibly different device first.
                    DtmMethodsBase.PrepareForChangedSerialnumber(devData, context.OnlineInfo.SerialNumber, context);

                    ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                    progressData.AddStep((int)CommJobUploadModbus.States.waitFile1, 5, dictionary.Text("4359"));
                    progressData.AddStep((int)CommJobUploadModbus.States.waitFile2, 5, dictionary.Text("4359"));
                    progressData.AddStep((int)CommJobUploadModbus.States.waitFile3, 5, dictionary.Text("4359"));

                    // The firmware version comes from the online info rather than from a device
                    // read, and the status is set as if it had been loaded.
                    devData.GetVariable("FirmwareVersion").ValueStr = context.OnlineInfo.FirmwareVersion.ToString();
                    devData.GetVariable("FirmwareVersion").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                    devData.GetVariable("SubDeviceType").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                    serialNumberOld = devData.GetVariable("Serialnumber").ValueStr;
                    // Only constructed here; the next state drives it by calling DoJob repeatedly.
                    changeCounterLoader = new SpecialCommFunctionChangeCounterMet(commServer, context,
                        SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList);


                    state = CommJobUploadModbus.States.waitingBaseData;
                    break;

                case CommJobUploadModbus.States.waitingBaseData:
                    // Progress is computed before DoJob, so the value shown lags the loader by one
                    // call.
                    progress = progressData.GetProgressInfo((int)state, this.changeCounterLoader.Progress, this.jobType);

                    // Each call advances the loader by one step; the job stays in this state until
                    // CommFunctionState reaches done.
                    this.changeCounterLoader.DoJob();

                    if (this.changeCounterLoader.CommFunctionState == JobStates.done)
                    {
                        if (this.changeCounterLoader.Success)
                        {
                            this.changeCounters = this.changeCounterLoader.ChangeCounterList;
                            state = CommJobUploadModbus.States.standardParameter;
                            // This runs only after a download. It can mark dependent parameters as
                            // defaultData and copy the device's "ChangeCounterSb" counter into the
                            // stored one, before getUploadItemList decides what to read.
                            if (this.changedParameterList != null)
                                this.checkChangeCounterAfterDownload();
                        }
                        else
                        {
                            // The char 'E' joins the status string to form the message, e.g.
                            // status 3 and message "Timeout" give "E3", a line break, then
                            // "Timeout".
                            this.lastError = 'E' + this.changeCounterLoader.CommStatus.ToString() + '\n' + this.changeCounterLoader.ErrorMessage;
                            state = CommJobUploadModbus.States.doneError;
                        }
                    }
                    break;

                case CommJobUploadModbus.States.standardParameter:
                    // A fresh packet is needed because each packet carries exactly the parameters
                    // added to it before polling starts.
                    comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);

                    // Passing false returns every selected item, not just those whose transaction
                    // holds an index-referenced parameter.
                    items = this.getUploadItemList(false);

                    // Parameter hinzufügen
                    for (int i = 0; i < items.Count; i++)
                    {
                        upDownloadItem item = items[i] as upDownloadItem;
                        VvoTransaction transaction = item.LinkedTransaction as VvoTransaction;
                        // The transaction's Escape value of 1 becomes true; the item's CommIndex
                        // and VVO index values identify the parameter in the request and in its
                        // reply.
                        comm.AddParameter(item.CommIndex, transaction.Number, 1 == transaction.Escape, item.VvoIndex);
                    }

                    // Auftrag absenden
                    state = CommJobUploadModbus.States.waitingStandardParameter;
                    break;

                case CommJobUploadModbus.States.waitingStandardParameter:
                    progress = progressData.GetProgressInfo((int)state, this.comm.GetProgress(), this.jobType);
                    // Keeps returning to this state until PollAsync reports the packet finished;
                    // only then is the status read.
                    if (this.comm.PollAsync())
                    {
                        // Antwort einlesen
                        commStatus = comm.GetCommStatus();
                        // Both status 0 and status 1 are treated as a usable reply; any other
                        // value ends the job with an error.
                        if (commStatus == 0 ||
                            commStatus == 1)
                        {
                            for (int i = 0; i < items.Count; i++)
                            {
                                upDownloadItem item = items[i] as upDownloadItem;
                                // Each item pulls its own part of the reply out of comm and writes
                                // it into devData, using the block type and number set on it where
                                // present.
                                item.SetVariables(comm, devData, context, dictionary, parList);
                            }
                            state = CommJobUploadModbus.States.modificationDate;
                        }
                        else
                        {
                            lastError = 'E' + this.comm.GetCommStatus().ToString() + '\n' + this.comm.GetErrorText();
                            state = CommJobUploadModbus.States.doneError;
                        }
                    }
                    break;

                case CommJobUploadModbus.States.modificationDate:
                    // After a download the remaining reads are skipped and the job goes straight
                    // to doneOK.
                    if (!reloadAfterDownload)
                    {
                        modificationDate = new SpecialCommFunctionModificationDate(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList);
                        state = CommJobUploadModbus.States.waitingModificationDate;
                    }
                    else
                        state = CommJobUploadModbus.States.doneOK;
                    break;

                case CommJobUploadModbus.States.waitingModificationDate:
                    // Driven like the change-counter loader: one DoJob per call until its state is
                    // done, then success or failure picks the next state.
                    modificationDate.DoJob();

                    if (modificationDate.CommFunctionState == JobStates.done)
                    {
                        if (modificationDate.Success)
                            state = CommJobUploadModbus.States.subDeviceSnr;
                        else
                        {
                            lastError = 'E' + modificationDate.CommStatus.ToString() + '\n' + modificationDate.ErrorMessage;
                            state = CommJobUploadModbus.States.doneError;
                        }
                    }
                    break;

                case CommJobUploadModbus.States.subDeviceSnr:
                    comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // Sub-address "0" with two G3 parameters; the same two indices are used again
                    // when the reply is read.
                    comm.SetSubAddr("0");
                    comm.AddParameterG3(0x01, 0x0A);
                    comm.AddParameterG3(0x02, 1, 5);
                    state = CommJobUploadModbus.States.waitingSubDeviceSnr;
                    break;

                case CommJobUploadModbus.States.waitingSubDeviceSnr:
                    progress = progressData.GetProgressInfo((int)state, this.comm.GetProgress(), this.jobType);
                    // Same polling pattern as the standard parameters; the packet is checked once
                    // per call until it reports finished.
                    if (this.comm.PollAsync())
                    {
                        // Antwort einlesen
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0 ||
                            commStatus == 1)
                        {
                            CommPacket.VvoStructElement[] structData = new CommPacket.VvoStructElement[1];
                            structData[0] = new CommPacket.VvoStructElement("SerialNumberAscii", "ASCII");
                            comm.GetDataStructG3(0x01, ref structData, false);
                            // The ASCII form is preferred; only when it comes back empty is the
                            // numeric form from the second parameter used, e.g. "" then 12345
                            // stores "12345".
                            if (structData[0].Data.ToString() != "")
                            {
                                this.devData.GetVariable("SubDeviceSerialNumber").SetOnlineValue(structData[0].Data.ToString());
                            }
                            else
                            {
                                structData = new CommPacket.VvoStructElement[1];
                                structData[0] = new CommPacket.VvoStructElement("SerialNumber", "ULONG");
                                comm.GetDataStructG3(0x02, ref structData, false);
                                this.devData.GetVariable("SubDeviceSerialNumber").SetOnlineValue(structData[0].Data.ToString());
                            }
                        }
                        // Reached for any finished packet, so a bad status here leaves
                        // SubDeviceSerialNumber unchanged and the job still ends as a success.
                        state = CommJobUploadModbus.States.doneOK;
                    }
                    break;

                case CommJobUploadModbus.States.doneOK:
                    // Each post-read action is invoked by name with block number 0, in the order
                    // it was first added.
                    DtmMethodsBase methods = new PlicsmobileFunctions();
                    for (int i = 0; i < postReadActions.Count; i++)
                    {
                        methods.InvokeFunction((string)postReadActions[i], new DtmMethodArgument(this.devData, this.context, this.dictionary, 0), null);
                    }
                    // Writing each device counter into its variable with a loaded status makes the
                    // next upload see the counters as matching and skip unchanged groups; counters
                    // with no matching variable are ignored.
                    for (int i = 0; i < changeCounters.Count; i++)
                    {
                        ChangeCounter item = changeCounters[i] as ChangeCounter;
                        InstanceVariable data = this.devData.GetVariable(item.Name);
                        if (data != null)
                        {
                            data.ValueLong = item.CounterDevice;
                            data.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                        }
                    }
                    // Clears modified flags after all writes from this job, so values just read
                    // from the device do not count as user edits.
                    this.devData.ResetModified();
                    Success = true;
                    progress = new ProgressInfo(jobType, "", 100, false);
                    jobDone = true;
                    break;

                case CommJobUploadModbus.States.doneError:
                    // Reached from a cancel, a helper failure or a bad packet status; lastError
                    // was set by whichever step failed.
                    Success = false;
                    progress = new ProgressInfo(jobType, "", 100, false);
                    jobDone = true;
                    break;

            }
        }

        /// <summary>
        /// Cancels lintab only when it has been assigned and releases the current packet, whichever
        /// request it belongs to.
        /// </summary>
        public override void Release()
        {
            if (this.lintab != null)
            {
                this.lintab.Cancel();
            }
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// Error info pairs commStatus with lastError; on success only the device name is returned.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // A successful job returns upload data. A failed job returns error info with
            // lastError.
            if (Success)
            {
                CsrUpDownload csrData = new CsrUpDownload();
                csrData.DeviceName = this.deviceName;

                res.SpecificData = csrData;
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        /// <summary>
        /// Returns the live set this job writes into, not the snapshot taken at construction.
        /// </summary>
        public override InstanceVariables GetVariables()
        {
            return devData;
        }


        /// <summary>
        /// Always reports a change, whatever the job did, including when it failed.
        /// </summary>
        public override bool VariablesChanged
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns true if any block of the given type needs reading: its change counter differs,
        /// the stored block counter in the snapshot is negative, or a block parameter is not fully
        /// loaded. Example: "fb" builds "Fb", checks "ChangeCounterFb" and loops blocks
        /// 1..MaxFbCount; "TB" loops 0..MaxTbCount-1.
        /// </summary>
        private bool blockUploadRequired(string blockType)
        {
            bool res = false;
            // Needs at least two characters; a shorter blockType throws before anything else runs.
            string blockTypeStr = blockType.Substring(0, 1).ToUpper() + blockType.Substring(1, 1).ToLower();
            string parameterName = "ChangeCounter" + blockTypeStr;
            int blockNoStart = 1;
            int blockCount = devData.GetVariable("Max" + blockTypeStr + "Count").ValueInt;
            if (blockType == "TB")
            {
                blockNoStart = 0;
                blockCount--;
            }
            for (int blockNo = blockNoStart; blockNo <= blockCount; blockNo++)
            {
                DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, blockNo, parList);

                // Groups are looked up in upper case, so a lower-case blockType still finds its
                // group while blockTypeStr keeps mixed case.
                if (devData.Groups[blockType.ToUpper()].Blocks[blockNo.ToString()] != null)
                {
                    if (devData.GetVariable(parameterName) != null)
                    {
                        if (changeCounters.GetItem(parameterName) != null)
                        {
                            // The result accumulates over blocks with |=, and once it is true the
                            // snapshot and online checks below are skipped for later blocks.
                            res |= !changeCounters.GetItem(parameterName).IsEqual();
                            if (!res)
                            {
                                // The stored per-block counter is read from the snapshot, so
                                // values written during this job do not affect the check.
                                InstanceVariable changeCounterOld = this.devDataOld.GetVariable(blockTypeStr + "ChangeCounter", blockType.ToUpper(), blockNo);
                                if (changeCounterOld != null)
                                {
                                    if (changeCounterOld.ValueInt < 0)
                                        res = true;
                                }

                                bool allOnline = true;
                                // Only the allOnline flag is used here; the returned name list is
                                // discarded.
                                ArrayList targetList = getBlockParameterList(false, blockType.ToUpper(), arg, ref allOnline);
                                if (!allOnline)
                                {
                                    res = true;
                                }
                            }
                        }

                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Builds one upload item for a single parameter and adds it both to items and directly to
        /// comm, so comm must already exist. Block parameters get their enum indices from blockNo,
        /// e.g. blockNo 2 gives 3 for a sub index and 2 otherwise.
        /// </summary>
        private void addParameterToItemList(string parId, string blockType, int blockNo, int idx)
        {
            Parameter par = this.parList.Items.GetItemByName(parId);
            if (par != null)
            {
                Transaction transaction = this.transactionsList.Items.GetItemByName(par.TransactionName);
                // In debug builds this stops on a parameter whose transaction name has no match;
                // in all builds the null check below then skips it.
                Debug.Assert(transaction != null, "Fehler in Parameterdefinition: Transaktion nicht vorhanden", parId + "/" + par.TransactionName);
                if (transaction != null)
                {
                    InstanceVariable variable = null;
                    // An empty blockType means a device-level variable; otherwise the variable is
                    // looked up inside the given block.
                    if (blockType == "")
                        variable = this.devData.GetVariable(parId);
                    else
                        variable = this.devData.GetVariable(parId, blockType, blockNo);

                    VvoTransaction vvoTransaction = transaction as VvoTransaction;
                    int[] vvoIndexValList = new int[vvoTransaction.IndexList.Length];
                    for (int i = 0; i < vvoIndexValList.Length; i++)
                    {
                        VvoIndex item = vvoTransaction.IndexList[i];
                        if (item is VvoIndexRef)
                        {
                            // Referenced index values are read relative to the resolved variable,
                            // so they can differ per block.
                            vvoIndexValList[i] = (item as VvoIndexRef).GetData(variable, devData);
                        }
                        else if (item is VvoIndexEnum)
                        {
                            if ((item as VvoIndexEnum).IndexType == VvoIndexEnum.IndexEnumType.sub)
                                vvoIndexValList[i] = blockNo + 1;
                            else
                                vvoIndexValList[i] = blockNo;
                        }
                        else
                        {
                            vvoIndexValList[i] = (item as VvoIndexConst).IndexValue;
                        }
                    }
                    upDownloadItem xItem = new upDownloadItem(idx, transaction, vvoIndexValList);
                    // Duplicate action names collapse into one entry, so a shared action runs once
                    // however many parameters name it.
                    string upDownloadMethoId = (string)par.GetPropertyValue("PostReadAction", "");
                    if (upDownloadMethoId != "")
                    {
                        if (!postReadActions.Contains(upDownloadMethoId))
                        {
                            postReadActions.Add(upDownloadMethoId);
                        }
                    }
                    xItem.BlockType = blockType;
                    xItem.BlockNo = blockNo;


                    items.Add(xItem);
                    // The item is queued on the packet immediately, so items and the packet stay
                    // in the same order.
                    comm.AddParameter(xItem.CommIndex, vvoTransaction.Number, vvoTransaction.Escape == 1, xItem.VvoIndex);
                }
            }
            else
            {
                Debug.WriteLine(parId, "Fehler in Parameterdefinition");
            }

        }

        /// <summary>
        /// Scans every instance variable with a parameter and a VvoTransaction and keeps those that
        /// need reading. With no ChangeCounterGroup a variable is always read; with one it is read
        /// only if that counter differs or the variable is not fully loaded. UploadException "1"
        /// always excludes it; "2" excludes it only after a download.
        /// </summary>
        private ArrayList getUploadItemList(bool referencedVariablesOnly)
        {
            // Counts only the items added, so the kept items are numbered 0, 1, 2… in list order.
            int idx = 0;
            ArrayList tmp = new ArrayList();
            ArrayList refParameters = new ArrayList();
            foreach (InstanceVariable variable in this.devData.Variables)
            {
                Parameter par = this.parList.Items.GetItemByName(variable.ID);
                if (par != null)
                {
                    Transaction transaction = this.transactionsList.Items.GetItemByName(par.TransactionName);
                    if (transaction != null)
                    {
                        if (transaction is VvoTransaction)
                        {
                            bool changed = false;
                            string changeCounterGrp = (string)par.GetPropertyValue("ChangeCounterGroup", "");
                            if (changeCounterGrp != "")
                            {
                                // A group with no counter in the list leaves changed false, so
                                // such a variable is read only when it is not fully loaded.
                                int changeCounterIndex = this.changeCounters.IndexOf(new ChangeCounter(changeCounterGrp));
                                if (changeCounterIndex >= 0)
                                {
                                    if (!(changeCounters[changeCounterIndex] as ChangeCounter).IsEqual())
                                    {
                                        changed = true;
                                    }
                                }
                            }
                            else
                            {
                                changed = true;
                            }
                            if (variable.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            {
                                changed = true;
                            }


                            if (changed)
                            {
                                ElementPropertyConst exceptionList = (ElementPropertyConst)par.PropertyList.GetItemByName("UploadException");
                                if (exceptionList != null)
                                {
                                    if (exceptionList.ConstValue == "1" || (reloadAfterDownload && exceptionList.ConstValue == "2"))
                                        changed = false;
                                }
                            }


                            if (changed)
                            {
                                VvoTransaction vvoTransaction = transaction as VvoTransaction;
                                int[] vvoIndexValList = new int[vvoTransaction.IndexList.Length];
                                for (int i = 0; i < vvoIndexValList.Length; i++)
                                {
                                    VvoIndex item = vvoTransaction.IndexList[i];
                                    if (item is VvoIndexRef)
                                    {
                                        // Resolved without a variable context, so the value comes
                                        // from devData alone; the referenced name is also
                                        // collected for the filter below.
                                        vvoIndexValList[i] = (item as VvoIndexRef).GetData(null, devData);
                                        if (!refParameters.Contains((item as VvoIndexRef).VariableReference))
                                        {
                                            refParameters.Add((item as VvoIndexRef).VariableReference);
                                        }
                                    }
                                    else if (item is VvoIndexEnum)
                                    {
                                        // Block enums are not known at device level, so index 0 is
                                        // used.
                                        vvoIndexValList[i] = 0;
                                    }
                                    else
                                    {
                                        vvoIndexValList[i] = (item as VvoIndexConst).IndexValue;
                                    }
                                }
                                upDownloadItem xItem = new upDownloadItem(idx, transaction, vvoIndexValList);
                                string upDownloadMethoId = (string)par.GetPropertyValue("PostReadAction", "");
                                if (upDownloadMethoId != "")
                                {
                                    if (!postReadActions.Contains(upDownloadMethoId))
                                    {
                                        postReadActions.Add(upDownloadMethoId);
                                    }
                                }



                                tmp.Add(xItem);
                                idx++;
                            }
                        }
                    }
                }
            }

            // With true, only items whose transaction contains a parameter used as an index
            // reference are kept; each keeps the index it was numbered with above, which may leave
            // gaps.
            if (referencedVariablesOnly)
            {
                ArrayList res = new ArrayList();
                for (int i = 0; i < tmp.Count; i++)
                {
                    upDownloadItem xItem = tmp[i] as upDownloadItem;
                    for (int j = 0; j < xItem.LinkedTransaction.Content.Length; j++)
                    {
                        if (refParameters.Contains(xItem.LinkedTransaction.Content[j].ParameterName))
                        {
                            res.Add(xItem);
                            break;
                        }
                    }
                }
                return res;
            }
            else
            {
                return tmp;
            }
        }

        /// <summary>
        /// Returns the names of a block's parameters that have a VvoTransaction and match the
        /// online firmware version, leaving out read-only ones for a download. allOnline is only
        /// ever cleared, so the caller must set it to true first.
        /// </summary>
        private ArrayList getBlockParameterList(bool forDownload, string blockType, DtmMethodArgument arg, ref bool allOnline)
        {
            ArrayList resultList = new ArrayList();
            Block block = arg.Variables.Groups[blockType].Blocks.GetItemByName(arg.BlockNo.ToString());
            // A missing block gives an empty list and leaves allOnline untouched.
            if (block == null) return resultList;
            foreach (InstanceVariable var in block.Variables)
            {
                Parameter par = arg.ParameterList.Items.GetItemByName(var.ID);
                if (par == null)
                    continue;
                VvoTransaction transaction = this.transactionsList.Items.GetItemByName(par.TransactionName) as VvoTransaction;
                if (transaction == null)
                    continue;
                if (!par.CheckVersion(arg.Context.OnlineInfo.FirmwareVersion))
                    continue;
                if (forDownload)
                {
                    if ((bool)par.GetPropertyValue("ReadOnly", false))
                        continue;
                }

                resultList.Add(par.Name);
                if (var.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    allOnline = false;
            }
            return resultList;
        }

        /// <summary>
        /// Applies the effect of a finished download before the upload list is built. A "*" entry,
        /// or a parameter whose DependendParameters is "*", blocks the sensor-board counter update.
        /// Otherwise each listed dependent is marked defaultData so it counts as not loaded and is
        /// read again.
        /// </summary>
        private void checkChangeCounterAfterDownload()
        {
            bool updateSensorBoardCounter = true;

            for (int i = 0; i < this.changedParameterList.Count; i++)
            {
                string name = (string)this.changedParameterList[i];
                // "*" stands for all parameters; it disables the counter update and has nothing
                // further to resolve.
                if (name == "*")
                {
                    updateSensorBoardCounter = false;
                    continue;
                }
                Parameter par = this.parList.Items.GetItemByName(name);
                // A parameter with DependendParameters "*" has the same effect. Otherwise each
                // listed dependent is marked defaultData, which is not online, so it is read again.
                ElementPropertyConst prop = par.PropertyList.GetItemByName("DependendParameters") as ElementPropertyConst;
                if (prop != null)
                {
                    if (prop.ConstValue == "*")
                    {
                        updateSensorBoardCounter = false;
                        continue;
                    }
                    // Split on commas without trimming, e.g. "Gain,Offset" looks up "Gain" and
                    // "Offset", while "Gain, Offset" looks up " Offset"; names with no variable
                    // are skipped.
                    string[] dependedPar = prop.ConstValue.Split(',');
                    for (int j = 0; j < dependedPar.Length; j++)
                    {
                        InstanceVariable instVar = this.devData.GetVariable(dependedPar[j]);
                        if (instVar != null)
                        {
                            instVar.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                        }
                    }
                }
            }

            // Runs only if no "*" was seen in the loop above.
            if (updateSensorBoardCounter)
            {
                for (int i = 0; i < this.changeCounters.Count; i++)
                {
                    ChangeCounter item = (ChangeCounter)this.changeCounters[i];
                    if (item.Name == "ChangeCounterSb")
                    {
                        // Making the stored counter equal the device counter makes IsEqual true
                        // for this group, so its parameters are not read again just because the
                        // download changed the counter.
                        item.CounterInstance = item.CounterDevice;
                        this.devData.GetVariable(item.Name).ValueLong = item.CounterDevice;
                    }
                }
            }
        }
        #region Nested type: States

        /// <summary>
        /// The int value of each state is used as its progress-step key, and doJob has a case only
        /// for the states it moves through.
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
            subDeviceSnr,
            waitingSubDeviceSnr,

            doneOK,
            doneError
        }

        #endregion
    }
}
