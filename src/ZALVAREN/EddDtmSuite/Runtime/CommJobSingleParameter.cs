/*
 * Runs one FDT read or write request for single device parameters as a polled state machine. The
 * constructor matches the requested items against the device's full item list and marks unknown
 * ones. doJob first uploads, for some device types, the "DeviceUnit" transaction. It then uploads
 * every transaction that holds a requested item and, for a write, downloads the VVO transactions
 * with the new values. Results are gathered in itemList and copied back to the request items by
 * GetResultData. The upload phase always runs before the download phase because the download's
 * error handling restores the OriginalValue that the upload stored.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// A communication job for FDT single device parameter requests; subclasses can add "$" special
    /// functions through the two virtual hooks at the end.
    /// </summary>
    public class CommJobSingleParameter:CommJob
    {
        /// <summary>
        /// Job states. The upload states are walked first, then for write requests the download
        /// states, and the job ends in doneOk or doneError, which only set the final result flags.
        /// </summary>
        private enum States { notStarted,waitingUploadUnits,nextParameterUpload,waitingUpload,waitingSpecialUploadFunction,nextParameterDownload,waitingDownload,
                                          doneOk,doneError}
        /// <summary>
        /// Values written back into a "PACTwareDeviceState" item by resultEvaluation, replacing the
        /// device's own status number.
        /// </summary>
        private enum PactwareDiagnosisStates
        {
            DIAGNOSIS_ACTIVE = 0,
            MAINTENANCE_REQUIRED = 1,
            FAILURE = 3,
            OUT_OF_SPECIFICATION = 4,
            CHECK_FUNCTION = 7,
            DIAGNOSIS_PASSIVE = 254,
            NOT_SUPPORTED = 255,
        }
        /// <summary>
        /// Packet for the current VVO upload or download; it is set to null once its poll
        /// completes, so only a pending packet is ever non-null here.
        /// </summary>
        protected CommPacket comm;
        /// <summary>
        /// Last status read from a packet, or set by a special function;
        /// waitingSpecialUploadFunction compares it against VVOErrorCode.
        /// </summary>
        protected int commStatus;
        /// <summary>
        /// Pending HART command for the current upload entry; in waitingUpload at most one of
        /// hartComm and comm is non-null for a given entry.
        /// </summary>
        protected HartCommunication hartComm;
        private States state;

        //Zur Feststellung, welche Parameter geschrieben/gelesen werden sollen.
        private FdtSingleDeviceParameter singleDeviceParameterHandler;
        //Parameter, die behandelt werden sollen
        protected DtmItemListItem[] itemList;
        //Parameter aus dem Request
        private DtmItemListItem[] itemListFromRequest;
        /// <summary>
        /// Filled by GetItemsFromRequest in the constructor and decides whether a download phase
        /// follows the upload phase.
        /// </summary>
        private FdtSingleDeviceParameter.RequestType requestType;
        private Transactions transactionsList;
        private Parameters parameterList;
        protected DtmContext context;
        /// <summary>
        /// Ordered work list built in the notStarted state: Transaction objects, each added once,
        /// and "$" ids as strings, added with no duplicate check.
        /// </summary>
        private ArrayList usedTransactions;
        /// <summary>
        /// Position in usedTransactions; it is set to -1 before each phase and incremented before
        /// use, so the first entry handled is index 0.
        /// </summary>
        private int transactionIdx;

        /// <summary>
        /// Both item lists are taken from the handler here, so a job is tied to one request; no
        /// communication starts until the first doJob call.
        /// </summary>
        public CommJobSingleParameter(JobRequestData initData,NetCommWrapper commServer,TextProvider dictionary,Transactions transactionsList,Parameters parameterList,
                                                        DtmContext context, FdtSingleDeviceParameter singleDeviceParameterHandler)
            :base(initData,commServer,dictionary)
        {
            this.singleDeviceParameterHandler = singleDeviceParameterHandler;
            this.transactionsList = transactionsList;
            this.parameterList = parameterList;
            this.context = context;
            jobType = CommJob.JobTypes.singleDeviceDataFdt;
            usedTransactions = new ArrayList();
            state = States.notStarted;
            simulationActive = false;
            // The request's item ids and its read/write kind come from the job's specific data;
            // requestType is set through the ref argument.
            itemListFromRequest = singleDeviceParameterHandler.GetItemsFromRequest(initData.SpecificData, ref requestType);
            itemList = singleDeviceParameterHandler.GetItemsFromInfoList();

            // Every request item whose id has no match in the device item list is flagged unknown
            // with a fixed error text; all later steps skip such items, and GetResultData returns
            // them unchanged.
            foreach (DtmItemListItem it in itemListFromRequest)
            {
                DtmItemListItem itInList = getItemFromList(it.Id, itemList);
                if (itInList == null)
                {
                    //Parameter nicht im Geräte-Interface vorhanden
                    it.UnknownItem = true;
                    it.ErrorDescription = "Undefined parameter";
                }
            }
        }


        /// <summary>
        /// Off by default; when set, resultEvaluation shows a device "ok" status as CHECK_FUNCTION
        /// instead of applying the normal mapping.
        /// </summary>
        bool simulationActive;
        public bool SimulationActive
        {
            get { return simulationActive; }
            set { simulationActive = value; }
        }
        /// <summary>
        /// Advances the job by at most one state step per call; the waiting states return unchanged
        /// until their poll reports completion, so the caller has to keep calling until jobDone is
        /// set.
        /// </summary>
        protected override void doJob()
        {
            // A cancel request ends the job on the next call in any state, with Success false and
            // lastError "Canceled".
            if (releaseRequest)
            {
                state = States.notStarted;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
			else
			{
				switch (state)
				{
				case States.notStarted:
                    Success = false;
					// Progress steps are registered under the numeric values of the waiting
					// states, so GetProgressInfo((int)state, ...) in those states finds its step.
					progressData.StartPerc = 5;
					progressData.AddStep((int)States.waitingUploadUnits,5,dictionary.Text("5400")+"...");
					progressData.AddStep((int)States.waitingUpload,50,dictionary.Text("5400")+"...");
                    // Write values are checked before any communication so that the copy step
                    // after the upload phase only takes over items marked ValidWriteValue.
                    if (requestType == FdtSingleDeviceParameter.RequestType.write)
                    {
                        checkValues(itemListFromRequest);
                    }

                    ArrayList specialTransactions = new ArrayList();
                    foreach (DtmItemListItem it in itemListFromRequest)
                    {
                        if(it.UnknownItem)
                            continue;
                        // Ids starting with "$" are not device transactions; they are queued as
                        // strings and later passed to initSpecialFunction.
                        if (it.Id.StartsWith("$"))
                        {
                            usedTransactions.Add(it.Id);
                            continue;
                        }
                        // Items without a transaction are silently skipped. Several requested
                        // items in the same transaction lead to one upload, because of the
                        // Contains check.
                        Transaction tra = transactionsList.GetItemForContent(it.Id);
                        if (tra != null)
                        {
                            if (!usedTransactions.Contains(tra))
                            {
                                usedTransactions.Add(tra);
                                //Die Items werden später tatsächlich aus den Transactions abgearbeitet. Hier
                                //müssen zeitweise mehrere FDT-Parameter in Gerätedeskription-Items erzeugt werden.
                                foreach (TransactionContent traCont in tra.Content)
                                {
                                    DtmItemListItem itSpecial = new DtmItemListItem();
                                    itSpecial.Id = traCont.ParameterName;
                                    specialTransactions.Add(itSpecial);
                                }
                            }
                        }

                    }
                    // For platform "P2" with one of the listed measuring types, the "DeviceUnit"
                    // transaction is uploaded first; for all other devices the job goes directly
                    // to the parameter uploads.
                    ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                    if (devId.Plattform == "P2" && (devId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.cap
                        || devId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex || devId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son
                        || devId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel || devId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs
                        || devId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac || devId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif))
                    {
                        //Aktuelle Einheiten benötigt man zur richtigen Darstellung der Messwerte
                        VvoTransaction tra = transactionsList.Items.GetItemByName("DeviceUnit") as VvoTransaction;
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // The packet parameter index is always 1. The VVO indexes are resolved
                        // from itemList, so a VvoIndexRef takes the current value of the
                        // referenced item.
                        comm.AddParameter(1, tra.Number, tra.Escape == 1, getVvoIndex(tra, itemList));
                        state = States.waitingUploadUnits;
                    }
                    else
                    {
                        state = States.nextParameterUpload;
                    }
                    // Reset to -1 because nextParameterUpload increments before indexing.
                    transactionIdx = -1;
					break;
				case States.waitingUploadUnits:
					// The fraction passed in is the packet's own progress for the units upload.
					progress = progressData.GetProgressInfo((int) state,comm.GetProgress(),jobType);
					if(comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();
						if(commStatus == 0)
						{
                            // Only the value of the item with id "DeviceUnit" is stored; if the
                            // device list has no such item, the upload result is dropped and the
                            // job still continues.
                            DtmItemListItem it = getItemFromList("DeviceUnit", itemList);
                            if (it != null)
                            {
                                it.Value = comm.GetDataString(1);
                            }
                            comm = null;
                            state = States.nextParameterUpload;
						}
						else
						{
                            // A failure here flags every item in the device list, not only the
                            // requested ones, and ends the job without uploading anything else.
                            foreach (DtmItemListItem it in itemList)
                            {
                                it.CommError = true;
                            }
							// The error text is "E", then the status number, a line break and the
							// packet's error text.
							lastError = "E"+comm.GetCommStatus().ToString()+"\n"+comm.GetErrorText();
							state = States.doneError;
						}
					}
					break;
                case States.nextParameterUpload:
                    // Incremented first, so on entry after a finished transaction this moves to
                    // the next one; reaching Count ends the upload phase.
                    transactionIdx++;
                    //Wenn alle Transactions abgearbeitet sind
                    if (transactionIdx >= usedTransactions.Count)
                    {
                        if (requestType == FdtSingleDeviceParameter.RequestType.write)
                        {
                            //Werte in die Items mit den Write-Values übertragen
                            foreach (DtmItemListItem it in itemListFromRequest)
                            {
                                // The values from the request overwrite the just-uploaded values
                                // in itemList only for items that passed checkValues, so the
                                // download packets are built with the new values and all other
                                // content of a structure keeps the device's current values.
                                for (int i = 0; i < itemList.Length; i++)
                                {
                                    if (itemList[i].Id == it.Id)
                                        if(it.ValidWriteValue)
                                            itemList[i].Value = it.Value;
                                }
                            }
                            state = States.nextParameterDownload;
                            // The download phase reuses transactionIdx and walks the same
                            // usedTransactions list from the start.
                            transactionIdx = -1;
                        }
                        else
                        {
                            state = States.doneOk;
                        }
                    }
                    else
                    {
                        // Exactly one of these branches applies per entry: usedTransactions holds
                        // HartTransaction, VvoTransaction or a "$" id string. An entry of another
                        // type, and a "$" id whose function does not start, leaves state at
                        // nextParameterUpload, so the next call simply advances to the following
                        // entry.
                        if (usedTransactions[transactionIdx] is HartTransaction)
                        {
                            HartTransaction tra = usedTransactions[transactionIdx] as HartTransaction;
                            // A HART transaction is sent as the HART command with that
                            // transaction's command number.
                            hartComm = commServer.NewHartCommunication(tra.CommandNumber);
                            state = States.waitingUpload;
                        }
                        if (usedTransactions[transactionIdx] is VvoTransaction)
                        {
                            VvoTransaction tra = usedTransactions[transactionIdx] as VvoTransaction;
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameter(1, tra.Number, tra.Escape == 1, getVvoIndex(tra, itemList));
                            state = States.waitingUpload;
                        }
                        if (usedTransactions[transactionIdx] is string)
                        {
                            if (initSpecialFunction((string)usedTransactions[transactionIdx]))
                                state = States.waitingSpecialUploadFunction;
                        }
                    }

                    break;
                case States.waitingUpload:
                    // Overall progress is the share of entries done. For example, transactionIdx 1
                    // with 3 entries gives 1 / 4.0 = 0.25.
                    progress = progressData.GetProgressInfo((int)state, transactionIdx / (usedTransactions.Count + 1.0), jobType);
                    // Both checks are plain ifs; since only one of hartComm and comm was created
                    // for this entry, only one branch takes effect.
                    if (hartComm != null)
                    {
                        if (hartComm.PollAsync())
                        {
                            commStatus = hartComm.GetResponseCode();
                            // Any status up to VVOErrorCode counts as success, so data is
                            // taken over even when the device reports a warning.
                            if (commStatus <= (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                            {
                                    //Die Daten werden immer in itemList[0] abgelegt
                                    CommPacket.VvoStructElement[] vvoElements = hartComm.GetDataStructForHartTransaction(usedTransactions[transactionIdx] as HartTransaction);
                                    if(vvoElements != null)
                                    {
                                        foreach (CommPacket.VvoStructElement strelem in vvoElements)
                                        {
                                            DtmItemListItem itItem = itemList[0];
                                            itItem.CommError = false;
                                            itItem.Value = strelem.Data.ToString();
                                            itItem.ParameterStatus = commStatus;
                                        }
                                    }
                                    state = States.nextParameterUpload;
                            }
                            else
                            {
                                foreach (DtmItemListItem it in itemList)
                                {
                                    it.CommError = true;
                                }
                                lastError = "E" + hartComm.GetCommStatus().ToString() + "\n" + hartComm.GetErrorText();
                                state = States.doneError;
                            }
                            // Cleared after any completed poll, so the next HART entry creates a
                            // new command and the null check above stays false until then.
                            hartComm = null;
                        }
                    }
                    if (comm != null)
                    {
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus <= (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                            {
                                // With upload set to true, setVvoVariable stores the received
                                // value both as Value and as OriginalValue; a failing download
                                // later falls back to that OriginalValue.
                                setVvoVariable(1, itemList, usedTransactions[transactionIdx] as VvoTransaction,true);
                                state = States.nextParameterUpload;
                            }
                            else
                            {
                                foreach(DtmItemListItem it in itemList)
                                {
                                    it.CommError = true;
                                }
                                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                state = States.doneError;
                            }
                            // Cleared so the comm branch does nothing more until the next entry
                            // creates a packet.
                            comm = null;
                        }
                    }
                    break;
                case States.waitingSpecialUploadFunction:
                        // The hook returns true once the special function has finished; while it
                        // returns false the state is kept and it is called again on the next doJob
                        // call.
                        if (doSpecialFunction())
                        {
                            // Success is judged on commStatus, which the override can set because
                            // the field is protected; otherwise it still holds the status of the
                            // last packet.
                            if (commStatus <= (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                            {
                                state = States.nextParameterUpload;
                            }
                            else
                            {
                                foreach (DtmItemListItem it in itemList)
                                {
                                    it.CommError = true;
                                }
                                // Unlike packet failures, this error has a dictionary text and no
                                // status number.
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                    break;
                case States.nextParameterDownload:
                    transactionIdx++;
                    if(transactionIdx >= usedTransactions.Count)
                        state = States.doneOk;
                    else
                    {
                        // Only VVO transactions are downloaded. For other entries no packet is
                        // created, so the state stays here and the next call moves on to the next
                        // entry.
                        if (usedTransactions[transactionIdx] is VvoTransaction)
                        {
                            VvoTransaction tra = usedTransactions[transactionIdx] as VvoTransaction;
                            // Only VVO transactions are downloaded; the packet is built like the
                            // upload, with parameter index 1 and the same index resolution.
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            comm.AddParameter(1, tra.Number, tra.Escape == 1, getVvoIndex(tra, itemList));
                            // Fills the packet with the values from itemList, which at this point
                            // contain the write values copied after the upload phase.
                            writeVvoVariable(1, itemList, tra);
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
                            if(commStatus <= (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                            {
                                // With upload set to false, no value is read back; an item whose
                                // parameter status is non-zero gets its uploaded OriginalValue
                                // back, so the result reports the value the device kept.
                                setVvoVariable(1, itemList, usedTransactions[transactionIdx] as VvoTransaction,false);
                                state = States.nextParameterDownload;
                            }
                            else
                            {
                                foreach (DtmItemListItem it in itemList)
                                {
                                    it.CommError = true;
                                }
                                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                state = States.doneError;
                            }
                            comm = null;
                        }
                    }
                    break;
				case States.doneError:
					// Both end states report 100 percent and set jobDone; only Success differs.
					progress = new ProgressInfo(jobType,"",100,false);
					Success = false;
					jobDone = true;
					break;
				case States.doneOk:
					progress = new ProgressInfo(jobType,"",100,false);
					Success = true;
					jobDone = true;
					break;
				}
			}
        }

        /// <summary>
        /// Returns the request items with their results; call it only after jobDone, because
        /// Success stays false until doneOk and every known item would then be reported as a
        /// communication error.
        /// </summary>
        public DtmItemListItem[] GetResultData()
        {
            foreach(DtmItemListItem it in itemListFromRequest)
            {
                if(it.UnknownItem)
                    continue;
                // On success each known request item takes Value, CommError and ParameterStatus
                // from the device item list entry with the same Id.
                if (Success)
                {
                    for (int i = 0; i < itemList.Length; i++)
                    {
                        // For write requests, items that failed checkValues are not overwritten,
                        // so they keep their rejected value and InvalidValue mark.
                        if (itemList[i].Id == it.Id && (it.ValidWriteValue || requestType == FdtSingleDeviceParameter.RequestType.read))
                        {
                            it.Value = itemList[i].Value;
                            it.CommError = itemList[i].CommError;
                            it.ParameterStatus = itemList[i].ParameterStatus;
                        }
                    }
                }
                else
                {
                    // On failure or cancel every known item gets the same dictionary error text,
                    // whatever actually failed.
                    it.CommError = true;
                    it.ErrorDescription = dictionary.Text("104");
                }
             }

            return itemListFromRequest;
        }

        public override void GetSpecificData(ref CommServiceResult res)
        {
            //nothing to do here
        }

        public override void Release()
        {
        }

        /// <summary>
        /// Settable from outside, but the constructor has already used the value from the request;
        /// a later change only affects which phases run and which items GetResultData fills.
        /// </summary>
        public FdtSingleDeviceParameter.RequestType RequestType
        {
            get { return requestType; }
            set { requestType = value; }
        }
        /// <summary>
        /// Validates request items before a write and sets ValidWriteValue or InvalidValue on each;
        /// items that are unknown or that have no properties from the handler are left as they are.
        /// </summary>
        private void checkValues(DtmItemListItem[] itemList)
        {
            foreach (DtmItemListItem it in itemList)
            {
                if(it.UnknownItem)
                    continue;
                //Der Text aus den Parametern-Attributen
                string typeAttr = "";
                //Der Wert aus den Parametern-Attributen
                string attributes = "";
                //Das ReadOnly-Flag aus den Parameter-Attributen
                string readOnly = "";

                // The handler returns the type text and the attribute value for the item id; if it
                // returns false, the item is skipped.
                if (!singleDeviceParameterHandler.GetItemProperties(it.Id, ref typeAttr, ref attributes, ref readOnly))
                    continue;

                // An attribute value of "0" rejects the write without checking the value itself.
                if (attributes == "0")
                {
                    //read only 
                    it.ValidWriteValue = false;
                    it.InvalidValue = true;
                    continue;
                }
                
                switch (typeAttr)
                {
                    case "float":
                        try
                        {
                            // float.Parse uses the current culture, so the accepted decimal
                            // separator depends on it; a null or malformed value lands in the
                            // catch block. A value that parses leaves ValidWriteValue as the
                            // request handler set it.
                            float fVal = float.Parse(it.Value);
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
                            // All four integer-like types are checked with int.Parse, so for
                            // example "12" passes while "12.5" or an empty string is rejected.
                            int iVal = int.Parse(it.Value);
                        }
                        catch
                        {
                            it.ValidWriteValue = false;
                            it.InvalidValue = true;
                            it.ErrorDescription = dictionary.Text("8057");
                        }
                        break;
                    default:
                        // Types not listed here are accepted without any value check.
                        it.ValidWriteValue = true;
                        break;
                }
            }
        }
        /// <summary>
        /// Holt die Index-Werte für eine Vvo Transaction
        /// </summary>
        /// <param name="travvo"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        private int[] getVvoIndex(VvoTransaction travvo, DtmItemListItem[] items)
        {
            // Builds one index per entry of the transaction's IndexList, in the same order. For
            // example, [constant 3, reference to an item whose Value is "2"] gives [3, 2].
            int[] res = new int[travvo.IndexList.Length];
            for (int i = 0; i < res.Length; i++)
            {
                VvoIndex idx = travvo.IndexList[i];
                if (idx is VvoIndexRef)
                {
                    string varType = (idx as VvoIndexRef).VariableReference;
                    DtmItemListItem it = getItemFromList(varType, items);
                    if (it != null)
                    {
                        // If the referenced item is missing, the slot keeps its default 0; a
                        // non-numeric Value makes int.Parse throw.
                        res[i] = int.Parse(it.Value);
                    }
                }
                else if(idx is VvoIndexEnum)
                {
                    //Sphärischer Index - Beim Hardwaretest kommt der letzte Index zum Einsatz, deswegen
                    //Index auf 0 setzen
                    res[i] = 0;
                }
                else
                {
                    // Any index that is neither a reference nor an enum is treated as a
                    // VvoIndexConst.
                    res[i] = (idx as VvoIndexConst).IndexValue;
                }
            }
            return res;
        }
        /// <summary>
        /// Linear search returning the first item with exactly this id, or null if there is none;
        /// items must not be null.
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
        /// Schreibt die Komunikationsresultate an die Parameter zurück
        /// </summary>
        /// <param name="idx"></param>
        /// <param name="itemList"></param>
        /// <param name="tra"></param>
        private void setVvoVariable(int idx, DtmItemListItem[] itemList, VvoTransaction tra,bool upload)
        {
            //Content.Lenth == 1 => Simple Variable
            if (tra.Content.Length == 1)
            {
                // For a single-content transaction the packet holds a simple value read with
                // GetDataString.
                string id = tra.Content[0].ParameterName;
                DtmItemListItem it = getItemFromList(id, itemList);
                if (it != null)
                {
                    // Every item of the transaction gets the status of packet parameter idx; there
                    // is no status per structure element.
                    it.ParameterStatus = comm.GetParameterStatus(idx);
                    if (upload)
                    {
                        it.Value = comm.GetDataString(idx);
                        it.OriginalValue = it.Value;
                    }
                    else
                    {
                        // A non-zero status after a download means the write was not accepted, so
                        // the value uploaded earlier is put back.
                        if (it.ParameterStatus != 0)
                        {
                            it.Value = it.OriginalValue;
                        }
                    }
                    resultEvaluation(it);
                }
            }
            else
            {
                // For a structure, element i of the packet maps to Content[i], so the order of
                // Content must match the device structure.
                for (int i = 0; i < tra.Content.Length; i++)
                {
                    string id = tra.Content[i].ParameterName;
                    DtmItemListItem it = getItemFromList(id, itemList);
                    if (it != null)
                    {
                        it.ParameterStatus = comm.GetParameterStatus(idx);
                        if (upload)
                        {
                            it.Value = comm.GetStructDataString(idx, i);
                            it.OriginalValue = it.Value;
                        }
                        else
                        {
                            if (it.ParameterStatus != 0)
                            {
                                it.Value = it.OriginalValue;
                            }
                        }
                        resultEvaluation(it);
                    }
                }
            }
        }
        /// <summary>
        /// Holt die zu schreibenden Werte für die aktuelle Vvo-Transaction aus der Item-List
        /// </summary>
        /// <param name="idx"></param>
        /// <param name="itemList"></param>
        /// <param name="tra"></param>
        private void writeVvoVariable(int idx, DtmItemListItem[] itemList, VvoTransaction tra)
        {
            //Content.Lenth == 1 => Simple Variable
            if (tra.Content.Length == 1)
            {
                string id = tra.Content[0].ParameterName;
                DtmItemListItem it = getItemFromList(id, itemList);
                if (it != null)
                {
                    // The item's string value is passed to the packet unchanged; content items
                    // missing from itemList are not written.
                    comm.SetData(idx, it.Value);
                }
            }
            else
            {
                for (int i = 0; i < tra.Content.Length; i++)
                {
                    string id = tra.Content[i].ParameterName;
                    DtmItemListItem it = getItemFromList(id, itemList);
                    if (it != null)
                    {
                        // Structure elements are set by position i, matching the order that
                        // setVvoVariable uses to read them back.
                        comm.SetStructData(idx, i, it.Value);
                    }
                }
            }
        }
        /// <summary>
        /// Prüft/Analysiert, welche Analyse-Parameter von den bei APCTware rot, gelb, blau leuchteneden NE107 Messages betroffen sind und
        /// ändert die Parameter entsprechend ab
        /// </summary>
        /// <param name="it"></param>
        private void resultEvaluation(DtmItemListItem it)
        {
            
            // Only items named "PACTwareDeviceState" are changed; all others keep the value from
            // the device.
            if (it.Name == "PACTwareDeviceState")
            {
                // int.Parse throws if the uploaded value is not an integer.
                int res = int.Parse(it.Value);

                DtmMethodArgument arg = null;
                DtmMethodsBase fuLib = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                //Wenn es sich um den ZalvarenState, DeviceState oder den NamurState handelt wird
                //das Namur-Ergebnis durch CalculateNamurState ermittelt. Ansonsten durch CalculateState
                if (it.Id == "DeviceState" || it.Id == "ZalvarenState" || it.Id == "NamurState")
                {
                    // For these three ids the raw value is first turned into a status icon index
                    // through the namespace's function library, and the mapping below then works
                    // on that index.
                    DtmMethodsBase.StatusIconId namId = fuLib.GetNamurStatusIconIndex(arg, it.Value);
                    res = (int)namId;
                }
                // In simulation only an "ok" value of 1 is changed, to CHECK_FUNCTION; every other
                // value stays as received.
                if (simulationActive)
                {
                    //Devicestatus = ok im Simulationsmodus => Haken im Display-Rahmen anzeigen
                    if (res == 1)
                        it.Value = ((int)PactwareDiagnosisStates.CHECK_FUNCTION).ToString();
                }
                else
                {
                    // Maps the status number to the diagnosis value. For example, 4 becomes "3"
                    // (FAILURE), 2 becomes "1", 1 becomes "0", 0 becomes "255" and 3 becomes "4";
                    // any other number leaves Value unchanged.
                    switch (res)
                    {
                        case 4:
                            it.Value = ((int)PactwareDiagnosisStates.FAILURE).ToString();
                            break;
                        case 2:
                            it.Value = ((int)PactwareDiagnosisStates.MAINTENANCE_REQUIRED).ToString();
                            break;
                        case 1:
                            it.Value = ((int)PactwareDiagnosisStates.DIAGNOSIS_ACTIVE).ToString();
                            break;
                        case 0:
                            it.Value = ((int)PactwareDiagnosisStates.NOT_SUPPORTED).ToString();
                            break;
                        case 3:
                            it.Value = ((int)PactwareDiagnosisStates.OUT_OF_SPECIFICATION).ToString();
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Init a special function (a function that has to be called after the transaction items
        /// listed in the transaction are read from/written to device. 
        /// </summary>
        /// <param name="funcId"></param>
        /// <returns></returns>
        protected virtual bool initSpecialFunction(string funcId)
        {
            // Returns true once the function has started, which moves the job to
            // waitingSpecialUploadFunction. This default returns false, so "$" entries are
            // skipped.
            return false;
        }
        /// <summary>
        /// Do a special function that has been initiated by initSpecialFunction
        /// </summary>
        /// <returns></returns>
        protected virtual bool doSpecialFunction()
        {
            // Returns true once the function has finished; this default is only reached if
            // initSpecialFunction returned true.
            return false;
        }

    }
}
