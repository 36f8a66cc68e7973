/*
 * Reads parameter values from a connected device into the instance variable set, as a state
 * machine that advances one state per doJob call. The job first runs the change-counter loader. It
 * then builds one upload packet from the items getUploadItemList selects and polls it until it
 * finishes. Unless this is a reload after a download, it then reads the modification date. On
 * success it runs the collected post-read actions, checks the serial number, sets the firmware
 * text, copies the device change counters into their variables and resets the modified flags.
 * GetSpecificData and GetVariables hand the results back once the job has ended.
 */
using System;
using System.Collections;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Parameterübertragung vom Gerät, SUB-DIS<br/>
    /// VEGACOM 82
    /// </summary>
    public class CommJobUploadJobDis82 : CommJob
    {
        /// <summary>
        /// Job states in the order doJob walks them; the numeric values of the waiting states also
        /// serve as keys for the progress steps registered in notStarted.
        /// </summary>
        enum States {
            notStarted,
            waitingBaseData,
            referencedParameters,
            waitingReferencedParameters,
            standardParameter,
            waitingStandardParameter,
            initDisplaySelection,
            waitDisplaySelection,
            modificationDate,
            waitingModificationDate,
            doneOK,
            doneError
        }

        /// <summary>
        /// Starts at notStarted; doneOK and doneError are the end states that set jobDone.
        /// </summary>
        private States state;
        /// <summary>
        /// Status of the standard parameter packet, read once polling finishes; it stays 0 if the
        /// job ends before that.
        /// </summary>
        private int commStatus;
        private string deviceName;
        private CommPacket comm;
        /// <summary>
        /// Filled from the change-counter loader before the item list is built; getUploadItemList
        /// uses it to pick parameters, and doneOK writes the device values back into variables.
        /// </summary>
        private DtmLibrary.ChangeCounterArrayList changeCounters;
        /// <summary>
        /// Upload items for the current packet, kept after polling so each item can copy its values
        /// out of the same packet.
        /// </summary>
        private ArrayList items;
        /// <summary>
        /// Distinct function names taken from each selected parameter's PostReadAction property,
        /// invoked in doneOK in the order they were first collected.
        /// </summary>
        private ArrayList postReadActions;
        private InstanceVariables devData;
        /// <summary>
        /// Snapshot of devData taken at construction by a round trip through Serialize and
        /// DeSerialize.
        /// </summary>
        private InstanceVariables devDataOld;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;
        private DtmLibrary.SpecialCommFunctionLintable lintab;
        private DtmLibrary.SpecialCommFunctionChangeCounterMet changeCounterLoader;
        private DtmLibrary.SpecialCommFunctionModificationDate modificationDate;
        private ArrayList changedParameterList;
        /// <summary>
        /// True when the caller passes a changed-parameter list; it skips the modification date and
        /// makes UploadException value "2" exclude a parameter.
        /// </summary>
        private bool reloadAfterDownload;
        /// <summary>
        /// Serial number as it stood before the upload, passed to PostReadCheckSerialNumber at the
        /// end.
        /// </summary>
        private string serialNumberOld;
        /// <summary>
        /// Names taken from the comma-separated SpecificData; when it is non-null, GetSpecificData
        /// returns the serialized variables instead of the device name.
        /// </summary>
        ArrayList pageParameterList;

        /// <summary>
        /// Only stores the shared objects and parses the request; no communication starts until the
        /// first doJob call.
        /// </summary>
        public CommJobUploadJobDis82(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary, ArrayList changedParameterList)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.uploadGui;

            state = States.notStarted;
            deviceName = "";

            changeCounters = new DtmLibrary.ChangeCounterArrayList();

            items = new ArrayList();

            postReadActions = new ArrayList();
            this.devData = devData;
            devDataOld = InstanceVariables.DeSerialize(devData.Serialize());

            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            lintab = null;
            this.changedParameterList = changedParameterList;
            // A null list means a plain upload; any list, even an empty one, marks a reload after
            // a download.
            reloadAfterDownload = changedParameterList != null;
            // The page list is created only for non-empty SpecificData, for example "A,B" gives
            // two entries; null or empty leaves it null.
            if (initData.SpecificData != null)
            {
                if (initData.SpecificData != "")
                {
                    pageParameterList = new ArrayList();
                    string[] pList = initData.SpecificData.Split(',');
                    for (int i = 0; i < pList.Length; i++)
                    {
                        if (pList[i] != null)
                            pageParameterList.Add(pList[i]);
                    }
                }
            }
        }

        /// <summary>
        /// doJob für Parameter-Upload
        /// </summary>
        protected override void doJob()
        {
            // Checked before the switch, so a release request ends the job on the next call from
            // any state, with lastError "Canceled".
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
                // Progress starts at 10 percent, with three steps weighted 10, 80 and 10 keyed by
                // the waiting states that report against them.
                case States.notStarted:
                    Success = true;
                    postReadActions = new ArrayList();
                    progressData.StartPerc = 10;
                    progressData.AddStep((int) States.waitingBaseData, 10, dictionary.Text("3354"));
                    progressData.AddStep((int) States.waitingStandardParameter, 80, dictionary.Text("3354"));
					progressData.AddStep((int)States.waitingModificationDate, 10, dictionary.Text("3354"));

                    // Runs before the old serial number is read, so serialNumberOld sees the value
                    // left after this preparation.
                    DtmMethodsBase.PrepareForChangedSerialnumber(devData, context.OnlineInfo.SerialNumber, context);

                    // Firmware version comes from the online info rather than from the upload; it
                    // and SubDeviceType are marked allDataLoaded, so the status rule in
                    // getUploadItemList no longer forces them into the upload.
                    devData.GetVariable("FirmwareVersion").ValueStr = context.OnlineInfo.FirmwareVersion.ToString();
                    devData.GetVariable("FirmwareVersion").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    devData.GetVariable("SubDeviceType").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    serialNumberOld = devData.GetVariable("Serialnumber").ValueStr;

                    // The loader is only created here; the next state drives it one step per call.
                    changeCounterLoader = new DtmLibrary.SpecialCommFunctionChangeCounterMet(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList);
                    state = States.waitingBaseData;
                    break;
                case States.waitingBaseData:
                    // Progress is reported before DoJob, and the state is left only when the
                    // loader reports done.
                    progress = progressData.GetProgressInfo((int) state, changeCounterLoader.Progress, jobType);
                    changeCounterLoader.DoJob();
                    if (changeCounterLoader.CommFunctionState == JobStates.done)
                    {
                        if (changeCounterLoader.Success)
						{
							changeCounters = changeCounterLoader.ChangeCounterList;
							state = States.standardParameter;
						}
						else
						{
							// Error text is "E", the status, a newline and the message, for
							// example status 5 with "Timeout" gives "E5" and "Timeout" on two
							// lines.
							lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n"+ changeCounterLoader.ErrorMessage;
							state = States.doneError;
						}
                    }
                    break;
                case States.standardParameter:
                    // This state must follow the counter load, because getUploadItemList compares
                    // the loaded counters to decide which parameters to request.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    items = getUploadItemList(false);
                    for (int i = 0; i < items.Count; i++)
                    {
                        upDownloadItem item = items[i] as upDownloadItem;
                        VvoTransaction tr = item.LinkedTransaction as VvoTransaction;
                        // Each item adds one parameter to the single packet, with the escape flag
                        // set only when the transaction's Escape is 1.
                        comm.AddParameter(item.CommIndex, tr.Number, tr.Escape == 1, item.VvoIndex);
                    }
                    state = States.waitingStandardParameter;
                    break;
				case States.waitingStandardParameter:
                    progress = progressData.GetProgressInfo((int) state, comm.GetProgress(), jobType);
                    // PollAsync returns true once the packet has finished; until then the job
                    // stays here and only updates progress.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // Statuses 0 and 1 both count as success, the same limit GetSpecificData
                        // applies.
                        if (commStatus == 0 || commStatus == 1)
                        {
                            // Each item copies its values from the finished packet into devData.
                            for (int i = 0; i < items.Count; i++)
                            {
                                upDownloadItem item = items[i] as upDownloadItem;
                                item.SetVariables(comm, devData, context, dictionary, parList);
                            }
                            state = States.modificationDate;
                        }
                        else
                        {
							lastError = "E" + comm.GetCommStatus().ToString() + "\n"+ comm.GetErrorText();
							state = States.doneError;
                        }
                    }
                    break;
                case States.modificationDate:
                    // After a download the modification date is not read and the job finishes
                    // directly.
                    if (!reloadAfterDownload)
                    {
                        modificationDate = new DtmLibrary.SpecialCommFunctionModificationDate(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList);
                        state = States.waitingModificationDate;
                    }
                    else
                    {
                        state = States.doneOK;
                    }
                    break;
                case States.waitingModificationDate:
                    // The progress figure comes from the already finished parameter packet, not
                    // from the date reader.
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    modificationDate.DoJob();
                    if (modificationDate.CommFunctionState == JobStates.done)
                    {
                        if (modificationDate.Success)
                        {
                            state = States.doneOK;
                        }
                        else
                        {
                            lastError = "E" + modificationDate.CommStatus.ToString() + "\n" + modificationDate.ErrorMessage;
                            state = States.doneError;
                        }
                    }
                    break;
                // Finishing steps run in one call: post-read actions, serial check, firmware text,
                // change counters, key storage and then the modified-flag reset.
                case States.doneOK:
                    DtmLibrary.DisFunctions dm = new DtmLibrary.DisFunctions();
                    DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, 0);

                    for (int i = 0; i < postReadActions.Count; i++)
                    {
                        dm.InvokeFunction((string)postReadActions[i], arg, null);
                    }

                    // Compares the serial number captured in notStarted with the value now in
                    // devData.
                    dm.PostReadCheckSerialNumber(serialNumberOld, arg);

                    // Derived by the display functions from the variables just uploaded, so it
                    // must come after the actions above.
                    devData.GetVariable("FirmwareVersionAscii").ValueStr = dm.GetFirmwareVersionAscii(arg);
                    devData.GetVariable("FirmwareVersionAscii").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                    // Counters whose name has no matching variable are skipped; the others take
                    // the device-side counter value and are marked loaded.
                    for (int i = 0; i < changeCounters.Count; i++ )
                    {
                        DtmLibrary.ChangeCounter cc = changeCounters[i] as DtmLibrary.ChangeCounter;
                        InstanceVariable cv = devData.GetVariable(cc.Name);
                        if (cv != null)
                        {
                            cv.ValueLong = cc.CounterDevice;
                            cv.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                        }
                    }
					// Writes the protection states derived from the uploaded data to key storage
					// under the tools client path.
					KeyStorage keyStorage = new KeyStorage(context.ToolsMyZalvarenClientPath);
					keyStorage.WriteProtectionState(dm.GetKeyStorageProtectionStates(arg));
					// Reset last, after every value set during this job has been written.
					devData.ResetModified();
                    Success = true;
                    progress = new ProgressInfo(jobType, "", 100, false);
                    jobDone = true;
                    break;
                // Reached from a failed counter load, packet, date read or cancel; progress is
                // still closed at 100 percent.
                case States.doneError:
                    Success = false;
                    progress = new ProgressInfo(jobType, "", 100, false);
                    jobDone = true;
                    break;
            }
        }

        /// <summary>
        /// Job wird freigegeben
        /// </summary>
        public override void Release()
        {
            // Both objects may be null if the job never reached the states that create them, so
            // each is released only when set.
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
        /// gibt die Ergebnisdaten zurück
        /// </summary>
        /// <param name="res">Ergebnisdaten</param>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // commStatus keeps its default of 0 when a job fails before any parameter packet is
            // polled, so a failed job is told by Success and returns ErrInfo.
            if (commStatus <= 1 && Success)
            {
                // A page upload returns the whole variable set as XML; otherwise only DeviceName,
                // which is set to an empty string in the constructor.
                if (pageParameterList != null)
                {
                    CsrPageUpload data = new CsrPageUpload();
                    data.ParameterXml = devData.Serialize();
                    res.SpecificData = data;
                }
                else
                {
                    CsrUpDownload data = new CsrUpDownload();
                    data.DeviceName = deviceName;
                    res.SpecificData = data;
                }
            }
            else
            {
                // After a cancel before any packet finished this gives code "0" with text
                // "Canceled".
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        /// <summary>
        /// Ergebnis bei LoadDevice
        /// </summary>
        /// <returns>Liste mit den Parametern</returns>
        public override InstanceVariables GetVariables()
        {
            // Returns the same instance that was passed to the constructor, which doJob has
            // updated in place.
            return devData;
        }


        /// <summary>
        /// ob die Parameter zwischenzeitlich geändert wurden
        /// </summary>
        public override bool VariablesChanged { get { return true; } }

        #region Private, protected and internal (and some public) methods
        /// <summary>
        /// Erzeugt die ggf noch nicht vorhandenen Parameter und fügt einen
        /// Eintrag zur Liste der zu ladenden Parameter hinzu
        /// </summary>
        /// <param name="parId">Id des Paramters</param>
        private void addParameterToItemList(string parId, string blockType, int blockNo, int idx)
        {
            // Builds one item for a parameter in a given block instance, adds it to items and adds
            // it straight to comm, so comm must already exist. Reference indexes read from the
            // block variable, enum indexes use the block number and constant indexes are fixed.
            Parameter par = parList.Items.GetItemByName(parId);
            if (par != null)
            {
                Transaction tr = transactionsList.Items.GetItemByName(par.TransactionName);
                // The assert fires only in debug builds; the following check still skips a missing
                // transaction in release builds.
                Debug.Assert(tr != null, "Fehler in Parameterdefinition: Transaktion nicht vorhanden", parId+"/"+par.TransactionName);
                if (tr != null)
                {
                    InstanceVariable iv = null;
                    // An empty blockType selects the plain variable; otherwise the variable of
                    // that block type and number.
                    if (blockType == "")
                        iv = devData.GetVariable(parId);
                    else
                        iv = devData.GetVariable(parId, blockType, blockNo);

                    VvoTransaction vvoTr = tr as VvoTransaction;

                    int[] indexList = new int[vvoTr.IndexList.Length];

                    for (int i = 0; i < indexList.Length; i++)
                    {
                        VvoIndex vvoIdx = vvoTr.IndexList[i];
                        if (vvoIdx is VvoIndexRef)
                        {
                            indexList[i] = (vvoIdx as VvoIndexRef).GetData(iv, devData);
                        }
                        else if (vvoIdx is VvoIndexEnum)
                        {
                            // IndexOffset indexes count from one, so block 2 gives index 3; other
                            // enum indexes use the block number as is.
                            if ((vvoIdx as VvoIndexEnum).IndexType == VvoIndexEnum.IndexEnumType.IndexOffset)
                                indexList[i] = blockNo + 1;
                            else
                                indexList[i] = blockNo;
                        }
                        else
                        {
                            indexList[i] = (vvoIdx as VvoIndexConst).IndexValue;
                        }
                    }
                    upDownloadItem item = new upDownloadItem(idx, tr, indexList);
                    // Each action name is added only once, however many parameters name it.
                    string postReadAction = (string)par.GetPropertyValue("PostReadAction","");
                    if (postReadAction != "")
                    {
                        if (!postReadActions.Contains(postReadAction))
                        {
                            postReadActions.Add(postReadAction);
                        }
                    }
                    item.BlockType = blockType;
                    item.BlockNo = blockNo;

                    items.Add(item);

                    comm.AddParameter(item.CommIndex, vvoTr.Number, vvoTr.Escape == 1, item.VvoIndex);
                }
            }
            else
            {
                // Unknown parameter names are only logged, and no item is added.
                Debug.WriteLine(parId, "Fehler in Parameterdefinition");
            }
        }

        /// <summary>
        /// erzeugt die Parameterliste zum Lesen des Geräte
        /// </summary>
        private ArrayList getUploadItemList(bool referencedVariablesOnly)
        {
            // idx counts only the items actually added, so the item numbers run 0, 1, 2 and so on
            // without gaps.
            int idx = 0;

            ArrayList result = new ArrayList();

            ArrayList referencedParameterList = new ArrayList();

            // Only variables with a parameter definition and a VvoTransaction can become items.
            foreach (InstanceVariable iv in devData.Variables)
            {
                Parameter par = parList.Items.GetItemByName(iv.ID);
                if (par != null)
                {
                    Transaction tr = transactionsList.Items.GetItemByName(par.TransactionName);
                    if (tr != null)
                    {
                        if (tr is VvoTransaction)
                        {
                            bool upload = false;
                            // A parameter without a counter group is always selected; one with a
                            // group is selected only when that group's counters differ; a group
                            // not found in the list does not select it by this rule.
                            string ccName = (string)par.GetPropertyValue("ChangeCounterGroup", "");
                            if (ccName != "")
                            {
                                int ccIdx = changeCounters.IndexOf(new DtmLibrary.ChangeCounter(ccName));
                                if (ccIdx >= 0)
                                {
                                    if (!(changeCounters[ccIdx] as DtmLibrary.ChangeCounter).IsEqual())
                                    {
                                        upload = true;
                                    }
                                }
                            }
                            else
                            {
                                upload = true;
                            }

                            // A variable not fully loaded is selected regardless of its change
                            // counter.
                            if (iv.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            {
                                upload = true;
                            }

                            if (upload)
                            {
                                // UploadException overrides the rules above: "1" always excludes,
                                // and "2" excludes only on a reload after a download.
                                ElementPropertyConst prop = (ElementPropertyConst)par.PropertyList.GetItemByName("UploadException");
                                if (prop != null)
                                {
                                    if (prop.ConstValue == "1" || (reloadAfterDownload && prop.ConstValue == "2"))
                                        upload = false;
                                }
                            }

                            if (upload)
                            {
                                VvoTransaction vvoTr = tr as VvoTransaction;

                                int[] indexList = new int[vvoTr.IndexList.Length];

                                for (int i = 0; i < indexList.Length; i++)
                                {
                                    VvoIndex vvoIdx = vvoTr.IndexList[i];
                                    if (vvoIdx is VvoIndexRef)
                                    {
                                        // Reference indexes are resolved without a block variable,
                                        // and each referenced variable name is recorded once for
                                        // the filter below.
                                        indexList[i] = (vvoIdx as VvoIndexRef).GetData(null, devData);
                                        if (!referencedParameterList.Contains((vvoIdx as VvoIndexRef).VariableReference))
                                        {
                                            referencedParameterList.Add((vvoIdx as VvoIndexRef).VariableReference);
                                        }
                                    }
                                    else if (vvoIdx is VvoIndexEnum)
                                    {
                                        // With no block number in this path, enum indexes are
                                        // always 0.
                                        indexList[i] = 0;
                                    }
                                    else
                                    {
                                        indexList[i] = (vvoIdx as VvoIndexConst).IndexValue;
                                    }
                                }
                                upDownloadItem item = new upDownloadItem(idx, tr, indexList);
                                string postReadAction = (string)par.GetPropertyValue("PostReadAction", "");
                                if (postReadAction != "")
                                {
                                    if (!postReadActions.Contains(postReadAction))
                                    {
                                        postReadActions.Add(postReadAction);
                                    }
                                }
                                result.Add(item);
                                idx++;
                            }
                        }
                    }
                }
            }


            // With the flag set, only items whose transaction content contains a referenced
            // variable are kept, and they keep the numbers they were given above.
            if (referencedVariablesOnly)
            {
                ArrayList refResult = new ArrayList();
                for (int i = 0; i < result.Count; i++)
                {
                    upDownloadItem item = result[i] as upDownloadItem;

                    for (int j = 0; j < item.LinkedTransaction.Content.Length; j++)
                    {
                        if (referencedParameterList.Contains(item.LinkedTransaction.Content[j].ParameterName))
                        {
                            refResult.Add(item);
                            break;
                        }
                    }
                }
                return refResult;
            }
            else
            {
                return result;
            }
        }

        #endregion
    }
}
