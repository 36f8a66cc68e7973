/*
 * Reads or writes a caller's list of device items as a state machine that advances one step on
 * each doJob call. The constructor loads the requested items and the full item list, and flags
 * requested items missing from that list. The first step collects, without repeats, each
 * transaction that carries a requested item, plus any "$" ids. Each entry is then uploaded in
 * order, and values are spread into itemList and uploadItems. A write next copies the valid
 * request values into itemList and downloads each transaction as a whole struct. GetResultData
 * copies the outcome back into the request items. Only one packet is in flight at a time, held in
 * comm.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Communication job to read or write single device parameters via FDT.
    /// </summary>
    public class CommJobSingleParameterP3 : CommJob
    {
        /// <summary>
        /// The upload states come before the download states. waitingUpload also serves as the id
        /// of the single progress step.
        /// </summary>
        private enum States
        {
            notStarted,
            waitingUploadUnits,
            nextParameterUpload,
            waitingUpload,
            waitingSpecialUploadFunction,
            nextParameterDownload,
            waitingDownload,
            doneOk,
            doneError
        }

        /// <summary>
        /// These codes are what resultEvaluation writes, as decimal text, into a device-state
        /// item's value.
        /// </summary>
        private enum PactwareDiagnosisStates
        {
            DIAGNOSIS_ACTIVE = 0x00,
            MAINTENANCE_REQUIRED = 0x01,
            FAILURE = 0x03,
            OUT_OF_SPECIFICATION = 0x04,
            CHECK_FUNCTION = 0x07,
            DIAGNOSIS_PASSIVE = 0xFE,
            NOT_SUPPORTED = 0xFF
        }


        /// <summary>
        /// Packet currently in flight; it is set to null once a poll completes, so the waiting
        /// states skip work until a new packet exists.
        /// </summary>
        protected CommPacket comm;
        /// <summary>
        /// Status of the last completed packet; 0 and 1 count as success, anything higher ends the
        /// job with an error.
        /// </summary>
        protected int commStatus;
        private States state;

        private FdtSingleDeviceParameter singleDeviceParameterHandler;
        /// <summary>
        /// Full item list that receives uploaded and written values; GetResultData copies from it.
        /// </summary>
        protected DtmItemListItem[] itemList;
        /// <summary>
        /// The caller's own items; these are validated, updated and returned by GetResultData.
        /// </summary>
        private DtmItemListItem[] itemListFromRequest;
        private FdtSingleDeviceParameter.RequestType requestType;

        private Transactions transactionsList;
        private Parameters parameterList;
        protected DtmContext context;

        /// <summary>
        /// Processing queue that holds Transaction objects and "$" id strings side by side, so each
        /// step checks the entry's type.
        /// </summary>
        private ArrayList usedTransactions;
        /// <summary>
        /// One item for every content member of each queued transaction. Uploaded values of members
        /// not in itemList are kept here so a download can send the whole struct.
        /// </summary>
        private ArrayList uploadItems;
        /// <summary>
        /// Position in usedTransactions; it starts at -1 so the first increment selects entry 0.
        /// </summary>
        private int transactionIdx;

        public CommJobSingleParameterP3(JobRequestData initData, NetCommWrapper commServer, TextProvider dictionary,
            Transactions transactionsList, Parameters parameterList, DtmContext context,
            FdtSingleDeviceParameter singleDeviceParameterHandler)
            : base(initData, commServer, dictionary)
        {
            this.singleDeviceParameterHandler = singleDeviceParameterHandler;
            this.transactionsList = transactionsList;
            this.parameterList = parameterList;
            this.context = context;
            this.jobType = CommJob.JobTypes.singleDeviceDataFdtP3;

            usedTransactions = new ArrayList();
            uploadItems = new ArrayList();

            state = States.notStarted;
            // requestType is filled by ref from the request data, so read or write is decided
            // here.
            itemListFromRequest = singleDeviceParameterHandler.GetItemsFromRequest(initData.SpecificData,
                ref requestType);
            itemList = singleDeviceParameterHandler.GetItemsFromInfoList();

            // Flagged items are skipped in every later step and keep this error text in
            // GetResultData.
            foreach (DtmItemListItem it in itemListFromRequest)
            {
                DtmItemListItem dtmItem = this.getItemFromList(it.Id, itemList);
                if (dtmItem == null)
                {
                    it.UnknownItem = true;
                    it.ErrorDescription = "Undefined parameter";
                }
            }
        }


        protected override void doJob()
        {
            // A release request ends the job on the next call, whatever state it is in, and
            // reports "Canceled".
            if (releaseRequest)
            {
                state = States.notStarted;
                lastError = "Canceled";
                this.Success = false;
                jobDone = true;

                return;
            }
            else
            {
                switch (state)
                {
                    default:
                        break;

                    case States.notStarted:
                        this.Success = false;
                        progressData.StartPerc = 5;
                        // One progress step covers the whole run, keyed by the numeric value of
                        // waitingUpload.
                        progressData.AddStep((int)States.waitingUpload,
                                                50,
                                                dictionary.Text("5400") + "...");

                        // Validation runs only for writes; it sets ValidWriteValue and
                        // InvalidValue on the request items before anything is sent.
                        if (requestType == FdtSingleDeviceParameter.RequestType.write)
                            checkValues(itemListFromRequest);

                        // The list is rebuilt so that only members of transactions queued in this
                        // run are present.
                        this.uploadItems = new ArrayList();
                        foreach (DtmItemListItem it in itemListFromRequest)
                        {
                            if (it.UnknownItem)
                                continue;

                            // "$" ids are queued as plain strings with no duplicate check, and
                            // each is later handed to initSpecialFunction.
                            if (it.Id.StartsWith("$"))
                            {
                                usedTransactions.Add(it.Id);
                            }
                            else
                            {
                                // A requested item that no transaction carries is not queued and
                                // so is never read.
                                Transaction t =
                                    transactionsList.GetItemForContent(it.Id);
                                if (t != null)
                                {
                                    // A transaction shared by several requested items is queued
                                    // and read only once.
                                    if (usedTransactions.Contains(t) == false)
                                    {
                                        usedTransactions.Add(t);

                                        // Every member of the transaction is tracked, not only the
                                        // requested ones, because a download writes the full
                                        // struct.
                                        foreach (TransactionContent tc in t.Content)
                                        {
                                            DtmItemListItem newItem = new DtmItemListItem();
                                            newItem.Id = tc.ParameterName;
                                            uploadItems.Add(newItem);
                                        }
                                    }
                                }
                            }
                        }

                        // The write phase resets the index to -1 in the same way when it starts
                        // downloading.
                        transactionIdx = -1;
                        state = States.nextParameterUpload;
                        break;

                    case States.nextParameterUpload:
                        transactionIdx++;
                        // Upload is finished once every queued entry has been visited.
                        if (transactionIdx >= usedTransactions.Count)
                        {
                            //upload finished
                            if (this.requestType == FdtSingleDeviceParameter.RequestType.write)
                            {
                                //write values
                                foreach (DtmItemListItem src in itemListFromRequest)
                                {
                                    // Only values that passed checkValues overwrite itemList.
                                    // Members not requested keep the values just uploaded, so the
                                    // download sends them back unchanged.
                                    for (int i = 0; i < itemList.Length; i++)
                                    {
                                        if (itemList[i].Id == src.Id)
                                            if (src.ValidWriteValue)
                                                itemList[i].Value = src.Value;

                                    }
                                }

                                state = States.nextParameterDownload;
                                transactionIdx = -1;
                            }
                            else
                            {
                                state = States.doneOk;
                            }

                        }
                        else
                        {
                            // A queued entry is either a transaction or a special id string. Any
                            // other entry type, and a special id whose function does not start,
                            // leaves the state at nextParameterUpload, so it is skipped on the
                            // next call.
                            if (usedTransactions[transactionIdx] is VvoG3Transaction)
                            {
                                // Only VvoG3Transaction entries produce a packet; the struct
                                // always goes in slot 1, and setVvoVariable reads it from the same
                                // slot.
                                VvoG3Transaction vvoG3Transaction =
                                    (usedTransactions[transactionIdx] as VvoG3Transaction);

                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameterG3(1, vvoG3Transaction.Index);

                                state = States.waitingUpload;
                            }

                            if (usedTransactions[transactionIdx] is string)
                            {
                                if (initSpecialFunction(usedTransactions[transactionIdx] as string))
                                    state = States.waitingSpecialUploadFunction;
                            }
                        }
                        break;

                    case States.waitingUpload:
                        // The fraction counts visited entries over the entry count plus one, so
                        // index 1 of 3 entries reports 0.25, and the value stays below 1.
                        progress = progressData.GetProgressInfo((int)state,
                            transactionIdx / (usedTransactions.Count + 1.0), jobType);

                        if (comm != null)
                        {
                            if (comm.PollAsync())
                            {
                                commStatus = comm.GetCommStatus();
                                // On success, the struct in slot 1 is spread into uploadItems and
                                // itemList before the next entry.
                                if (commStatus <= 1)
                                {
                                    this.setVvoVariable(1, itemList, uploadItems, usedTransactions[transactionIdx] as VvoG3Transaction, true);
                                    state = States.nextParameterUpload;
                                }
                                else
                                {
                                    // One failed transaction marks every item as a communication
                                    // error and aborts the rest of the queue.
                                    foreach (DtmItemListItem it in itemList)
                                        it.CommError = true;
                                    // The error text is "E", the status number, a line break, then
                                    // the packet's error text.
                                    lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                    state = States.doneError;
                                }

                                comm = null;
                            }
                        }

                        break;


                    case States.nextParameterDownload:
                        transactionIdx++;
                        if (transactionIdx >= usedTransactions.Count)
                        {
                            state = States.doneOk;
                        }
                        else
                        {
                            // Special "$" entries send nothing on download. No packet is
                            // created for them, so the state stays here and the next call moves
                            // on to the next entry.
                            if (usedTransactions[transactionIdx] is VvoG3Transaction)
                            {
                                VvoG3Transaction t =
                                    (usedTransactions[transactionIdx] as VvoG3Transaction);
                                // writeVvoVariable fills the packet from itemList before the first
                                // poll, so its data is in place when it is sent.
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                comm.AddParameterG3(1, t.Index);

                                writeVvoVariable(1, itemList, uploadItems, t);

                                state = States.waitingDownload;
                            }
                        }
                        break;

                    case States.waitingDownload:
                        if (comm != null)
                        {
                            if (comm.PollAsync())
                            {
                                commStatus = comm.GetCommStatus();
                                if (commStatus <= 1)
                                {
                                    // With upload false, no value is taken from the device; items
                                    // whose status is nonzero get their OriginalValue back.
                                    this.setVvoVariable(1, itemList, uploadItems, usedTransactions[transactionIdx] as VvoG3Transaction, false);
                                    state = States.nextParameterDownload;
                                }
                                else
                                {
                                    foreach (DtmItemListItem it in itemList)
                                        it.CommError = true;
                                    lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                    state = States.doneError;
                                }

                                comm = null;
                            }
                        }

                        break;

                    case States.waitingSpecialUploadFunction:
                        // The subclass sets commStatus itself before doSpecialFunction returns
                        // true; until then this state is simply polled again.
                        if (doSpecialFunction())
                        {
                            if (commStatus <= 1)
                            {
                                state = States.nextParameterUpload;
                            }
                            else
                            {
                                foreach (DtmItemListItem it in itemList)
                                    it.CommError = true;
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;

                    // The terminal states repeat on every call, and each call sets jobDone and
                    // progress 100 again.
                    case States.doneError:
                        progress = new ProgressInfo(jobType, "", 100, false);
                        this.Success = false;
                        jobDone = true;
                        break;


                    case States.doneOk:
                        progress = new ProgressInfo(jobType, "", 100, false);
                        this.Success = true;
                        jobDone = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Meant to be called after the job ends. On success, items are copied by id from itemList,
        /// for reads always and for writes only where ValidWriteValue is set. On failure, every
        /// known item gets CommError and the same error text. Unknown items are returned untouched.
        /// </summary>
        public DtmItemListItem[] GetResultData()
        {
            foreach (DtmItemListItem it in itemListFromRequest)
            {
                if (it.UnknownItem)
                    continue;

                if (this.Success)
                {
                    for (int i = 0; i < itemList.Length; i++)
                    {
                        if (itemList[i].Id == it.Id)
                        {
                            if (it.ValidWriteValue || requestType == FdtSingleDeviceParameter.RequestType.read)
                            {
                                it.Value = itemList[i].Value;
                                it.CommError = itemList[i].CommError;
                                it.ParameterStatus = itemList[i].ParameterStatus;
                            }
                        }
                    }
                }
                else
                {
                    it.CommError = true;
                    it.ErrorDescription = dictionary.Text("104");
                }
            }

            return itemListFromRequest;
        }

        public override void GetSpecificData(ref CommServiceResult res)
        {

        }

        public override void Release()
        {

        }

        /// <summary>
        /// The value comes from the request in the constructor; setting it after the first doJob
        /// call does not re-run checkValues.
        /// </summary>
        public FdtSingleDeviceParameter.RequestType RequestType
        {
            get { return requestType; }
            set { requestType = value; }
        }

        /// <summary>
        /// Marks request items that cannot be written. An item whose properties are not found is
        /// left as it is. A writable flag of "0" rejects the item outright. Float and integer types
        /// are rejected when parsing fails, and a value that parses leaves ValidWriteValue as it
        /// was. Any other data type is accepted as valid.
        /// </summary>
        private void checkValues(DtmItemListItem[] itemList)
        {
            foreach (DtmItemListItem it in itemList)
            {
                if (it.UnknownItem)
                    continue;

                string dataType = "";
                string writable = "";
                string transaction = "";
                if (singleDeviceParameterHandler.GetItemProperties(it.Id, ref dataType, ref writable,
                    ref transaction) == false)
                {
                    continue;
                }

                if (writable == "0")
                {
                    it.ValidWriteValue = false;
                    it.InvalidValue = true;
                    continue;
                }

                switch (dataType)
                {
                    case "float":
                        try
                        {
                            // float.Parse and int.Parse use the current culture, so the accepted
                            // decimal and group separators depend on it.
                            float f = float.Parse(it.Value);
                        }
                        catch
                        {
                            it.ValidWriteValue = false;
                            it.InvalidValue = true;
                            it.ErrorDescription = dictionary.Text("8057");
                        }
                        break;

                    case "byte":
                    case "int":
                    case "unsigned":
                    case "enumerator":
                        try
                        {
                            int i = int.Parse(it.Value);
                        }
                        catch
                        {
                            it.ValidWriteValue = false;
                            it.InvalidValue = true;
                            it.ErrorDescription = dictionary.Text("8057");
                        }
                        break;

                    default:
                        it.ValidWriteValue = true;
                        break;
                }


            }
        }

        /// <summary>
        /// Linear search by id that returns the first match, or null when none matches.
        /// </summary>
        protected DtmItemListItem getItemFromList(string id, DtmItemListItem[] items)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].Id == id)
                    return items[i];
            }

            return null;
        }

        /// <summary>
        /// Entries that are not DtmItemListItem, such as queued transactions or ids, are passed
        /// over.
        /// </summary>
        protected DtmItemListItem getItemFromList(string id, ArrayList items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] is DtmItemListItem)
                {
                    if ((items[i] as DtmItemListItem).Id == id)
                        return items[i] as DtmItemListItem;
                }
            }

            return null;
        }


        /// <summary>
        /// Reads the struct in slot idx for the given transaction and matches each element by name
        /// in uploadItems and then in itemList. Both receive the same packet-wide status from
        /// GetParameterStatus(idx). Status 0 on upload stores the value and saves it as
        /// OriginalValue. A nonzero status restores OriginalValue, which undoes a value copied in
        /// for writing. Only itemList items go through resultEvaluation.
        /// </summary>
        private void setVvoVariable(int idx, DtmItemListItem[] itemList, ArrayList uploadItems, VvoG3Transaction tra, bool upload)
        {
            CommPacket.VvoStructElement[] data = comm.GetDataStructG3ForTransaction(idx, tra, context.OnlineInfo.Vvo3ParameterVersion);
            // A null struct leaves every item unchanged.
            if (data == null)
                return;

            foreach (CommPacket.VvoStructElement vvo in data)
            {
                DtmItemListItem dtmItem = this.getItemFromList(vvo.Name, uploadItems);
                if (dtmItem != null)
                {
                    dtmItem.ParameterStatus = comm.GetParameterStatus(idx);
                    if (dtmItem.ParameterStatus == 0)
                    {
                        if (upload)
                        {
                            dtmItem.Value = vvo.Data.ToString();
                            dtmItem.OriginalValue = dtmItem.Value;
                        }
                    }
                    else
                    {
                        dtmItem.Value = dtmItem.OriginalValue;
                    }
                }

                dtmItem = this.getItemFromList(vvo.Name, itemList);
                if (dtmItem != null)
                {
                    dtmItem.ParameterStatus = comm.GetParameterStatus(idx);
                    if (dtmItem.ParameterStatus == 0)
                    {
                        if (upload)
                        {
                            dtmItem.Value = vvo.Data.ToString();
                            dtmItem.OriginalValue = dtmItem.Value;
                        }

                    }
                    else
                    {
                        dtmItem.Value = dtmItem.OriginalValue;
                    }

                    resultEvaluation(dtmItem);
                }
            }
        }

        private void writeVvoVariable(int idx, DtmItemListItem[] itemList, ArrayList uploadItems, VvoG3Transaction tra)
        {
            // Elements follow the transaction's content order. Each value comes from itemList
            // first, then from uploadItems, and is null when neither list has the member.
            CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[tra.Content.Length];
            int i = 0;

            foreach (TransactionContent tc in tra.Content)
            {
                DtmItemListItem dtmItem = this.getItemFromList(tc.ParameterName, itemList);
                if (dtmItem != null)
                {
                    data[i++] = new CommPacket.VvoStructElement(tc.ParameterName, tc.DataType.ToString(), dtmItem.Value, tc.ArrayLength);
                }
                else
                {
                    DtmItemListItem dtmItem2 = this.getItemFromList(tc.ParameterName, uploadItems);
                    if (dtmItem2 != null)
                    {
                        data[i++] = new CommPacket.VvoStructElement(tc.ParameterName, tc.DataType.ToString(), dtmItem2.Value, tc.ArrayLength);
                    }
                    else
                        data[i++] = new CommPacket.VvoStructElement(tc.ParameterName, tc.DataType.ToString(), null, tc.ArrayLength);

                }
            }

            // The array is passed by ref, so the packet receives the whole struct in one call.
            comm.SetDataStructG3(idx, ref data);
        }

        /// <summary>
        /// Only items named "PACTwareDeviceState" are changed. Their numeric status is replaced by
        /// a code from PactwareDiagnosisStates; for example 4 becomes "3" and 0 becomes "255".
        /// Values outside 0 to 5 are left unchanged.
        /// </summary>
        private void resultEvaluation(DtmItemListItem it)
        {
            if (it.Name == "PACTwareDeviceState")
            {
                // int.Parse runs for every such item, including NamurState, so a non-numeric value
                // throws FormatException here.
                int devStatus = int.Parse(it.Value);

                if (it.Id == "NamurState")
                {
                    DtmMethodArgument args = null;

                    DtmMethodsBase parent = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // For NamurState the raw value is first ranked as a status icon index, and
                    // that index then drives the switch below.
                    DtmMethodsBase.StatusIconId st =  parent.GetNamurStatusIconIndex(args, it.Value);
                    devStatus = (int) st;
                }

                switch (devStatus)
                {
                    // failure -> failure
                    case 4:
                        it.Value = ((int)PactwareDiagnosisStates.FAILURE).ToString();
                        break;

                    // maintenance hint -> maintenance required
                    case 2:
                        it.Value = ((int)PactwareDiagnosisStates.MAINTENANCE_REQUIRED).ToString();
                        break;

                    // status -> diagnosis active
                    case 1:
                        it.Value = ((int)PactwareDiagnosisStates.DIAGNOSIS_ACTIVE).ToString();
                        break;

                    // not used -> not supported
                    case 0:
                        it.Value = ((int)PactwareDiagnosisStates.NOT_SUPPORTED).ToString();
                        break;

                    // out of specification -> out of specification
                    // maintenance demanded -> out of specification
                    case 3:
                        it.Value = ((int)PactwareDiagnosisStates.OUT_OF_SPECIFICATION).ToString();
                        break;

                    //funtion check
                    case 5:
                        it.Value = ((int)PactwareDiagnosisStates.CHECK_FUNCTION).ToString();
                        break;
                }
            }
        }


        /// <summary>
        /// Hook for "$" ids; returns true when a special function was started. The base class
        /// does nothing here and returns false, so the id is skipped.
        /// </summary>
        protected virtual bool initSpecialFunction(string funcId)
        {
            return false;
        }

        /// <summary>
        /// Returns true once the special read has finished and commStatus is set. It is polled
        /// only after initSpecialFunction returned true; the base class always returns false.
        /// </summary>
        protected virtual bool doSpecialFunction()
        {
            return false;
        }
    }
}
