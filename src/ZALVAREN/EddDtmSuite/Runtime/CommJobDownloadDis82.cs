/*
 * Downloads changed parameters to a device as a step-by-step state machine, moving at most one
 * state forward on each `doJob` call, so the caller must call it repeatedly until `jobDone` is
 * set. It reads the device's change counters, then sends all changed parameters in one packet. It
 * then writes the four display-value selections and rewrites one bit of the HART master mode
 * register, each only when that step's local value or change counter shows a difference. It then
 * writes a modification date and finally runs an upload job whose variables replace `devData`. The
 * shared `comm` packet is replaced in each sending state and read by the waiting state after it,
 * while `changeCounters` and `errorLogger` carry results across states.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Klasse zum Download von Geräten der Typklasse Dis82
    /// </summary>
    public class CommJobDownloadDis82 : CommJobDownloadMet6xx
    {
        #region Fields

        /// <summary>
        /// Upload job created in the reload state and driven in waitReload; on success its
        /// variables replace `devData`, so `GetVariables` returns the reloaded data.
        /// </summary>
        private CommJobUploadJobDis82 reloadJob;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Neue Instanz der CommJobDownloadDis82-Klasse
        /// </summary>
        /// <param name="initData">Job-Anforderungsdaten</param>
        /// <param name="commServer">Kommunikation</param>
        /// <param name="devData">Geräteinstanzdaten</param>
        /// <param name="parList">Parameterliste des Geräts</param>
        /// <param name="transactionsList">Transaktionsliste des Geräts</param>
        public CommJobDownloadDis82(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData,
                                    Parameters parList, Transactions transactionsList,
                                    DtmContext context, TextProvider dictionary)
            : base(initData, commServer, devData, parList, transactionsList, context, dictionary)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Abarbeiten des Jobs
        /// </summary>
        protected override void doJob()
        {
            // A release request is checked before any state is handled, so cancellation ends the
            // job on the next call whatever the current state, setting `jobDone` without moving
            // through doneError.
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
                // No work is done for these two states in this class; the job does not move on
                // from them here.
                case States.preDownloadActions:
                    break;

                case States.waitPreDownloadActions:
                    break;

                case States.notStarted:
                    // The step weights 5, 5, 30, 20 and 30 sum to 90, which together with the
                    // start value of 10 add up to 100.
                    progressData.StartPerc = 10;
                    progressData.AddStep((int)States.notStarted, 5, dictionary.Text("editor_sId_69"));
                    progressData.AddStep((int)States.waitBaseData, 5, dictionary.Text("editor_sId_69"));
                    progressData.AddStep((int)States.standardParameter, 30, dictionary.Text("editor_sId_69"));
                    progressData.AddStep((int)States.waitStandardParameter, 20, dictionary.Text("editor_sId_69"));
                    progressData.AddStep((int)States.waitReload, 30, dictionary.Text("103"));

                    progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                    // Created with the upload operation, so the counters are read from the device;
                    // later states use them to decide whether the display-value and HART steps
                    // need to run.
                    changeCounterLoader = new SpecialCommFunctionChangeCounterMet(commServer, context,  SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
                    state = States.waitBaseData;
                    break;

                case States.waitBaseData:
                    progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                    // Each call advances the loader by one step, so the job stays in waitBaseData
                    // over several calls until the loader reports done.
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
                            // Error text format used throughout: "E", the status number, a
                            // newline, then the message; status 5 with message "x" gives "E5\nx".
                            lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
                            state = States.doneError;
                        }
                    }
                    break;

                case States.standardParameter:
                    // All changed parameters go into this single download packet, and it is the
                    // packet polled in waitStandardParameter.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                    // Clearing first keeps items from an earlier pass out of the packet.
                    items.Clear();
                    getDownloadItemList(items, changedParameterList);

                    // `CommIndex` records each item's slot in the packet, so that
                    // waitStandardParameter can look up that item's own status with
                    // `GetParameterStatus`.
                    int i = 0;
                    foreach (upDownloadItem item in items)
                    {
                        // Every item's linked transaction must be a `VvoTransaction`; otherwise
                        // the `as` cast yields null and the next lines throw.
                        VvoTransaction transaction = (item.LinkedTransaction as VvoTransaction);
                        item.CommIndex = i;
                        comm.AddParameter(item.CommIndex, transaction.Number, (transaction.Escape == 1), item.VvoIndex);
                        // The whole item list is passed along with the packet, so one item's
                        // download data can depend on the other items.
                        item.SetDownloadData(comm, devData, parList, items);
                        i++;
                    }
                    state = States.waitStandardParameter;
                    break;

                case States.waitStandardParameter:
                    // Until `PollAsync` returns true the state is kept and only progress is
                    // refreshed from the packet's fraction done.
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // Statuses 0 and 1 both let the job continue; any other status aborts with
                        // the packet's error text.
                        if ((commStatus == 0) || (commStatus == 1))
                        {
                            // With status 1 only items whose own parameter status is nonzero are
                            // asked for error text, and empty texts are not logged.
                            if (commStatus == 1)
                            {
                                for (i = 0; i < items.Count; i++)
                                {
                                    upDownloadItem item = items[i] as upDownloadItem;
                                    if (comm.GetParameterStatus(item.CommIndex) != 0)
                                    {
                                        var l = item.GetErrorInfo(comm, parList, context, devData, dictionary, transactionsList);
                                        if (l != "") errorLogger.Add(l);
                                    }
                                }
                            }
                            state = States.downloadDisplayedValueSel;
                            // This value is provisional; the reload step later overwrites
                            // `Success` with the upload job's result.
                            Success = true;
                        }
                        else
                        {
                            lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                            state = States.doneError;
                        }
                    }
                    break;

                case States.downloadDisplayedValueSel:
                    // The counter is located by searching for a new `ChangeCounter` built from the
                    // name, and the found entry's `IsEqual` result is used below.
                    int index = changeCounters.IndexOf(new ChangeCounter("ChangeCounterAb"));
                    // The selections are written when any of the four is locally modified or when
                    // the counter is not equal; otherwise the whole step is skipped.
                    if ((devData.GetVariable("DisplayedValue1Sel").Status == InstanceVariables.InstanceDataStatusTypes.validModified) ||
                        (devData.GetVariable("DisplayedValue2Sel").Status == InstanceVariables.InstanceDataStatusTypes.validModified) ||
                        (devData.GetVariable("DisplayedValue3Sel").Status == InstanceVariables.InstanceDataStatusTypes.validModified) ||
                        (devData.GetVariable("DisplayedValue4Sel").Status == InstanceVariables.InstanceDataStatusTypes.validModified) ||
                        !(changeCounters[index] as ChangeCounter).IsEqual())
                    {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // `k` numbers the packet slots continuously over all four selections,
                        // three per selection, so twelve slots 0 to 11; for i = 2 the slots are 6,
                        // 7 and 8 and the address uses 20.
                        int k = 0;
                        for (i = 0; i < 4; i++)
                        {
                            int displayedValueSel = devData.GetVariable("DisplayedValue" + (i + 1).ToString() + "Sel").ValueInt;
                            int displayedValueUnit = 0;
                            int displayedValueDecPoint = 0;
                            
                            // Selections 0 and 3 give decimal point 2 and unit 1, and 11 to 14
                            // give decimal point 1 with units 1 to 4; any other selection leaves
                            // both at 0.
                            switch(displayedValueSel)
                            {
                                case 0:
                                case 3:
                                    displayedValueDecPoint = 2;
                                    displayedValueUnit = 1;
                                    break;
                                case 11:
                                    displayedValueDecPoint = 1;
                                    displayedValueUnit = 1;
                                    break;
                                case 12:
                                    displayedValueDecPoint = 1;
                                    displayedValueUnit = 2;
                                    break;
                                case 13:
                                    displayedValueDecPoint = 1;
                                    displayedValueUnit = 3;
                                    break;
                                case 14:
                                    displayedValueDecPoint = 1;
                                    displayedValueUnit = 4;
                                    break;
                            }

                            // Each selection writes three transactions, 0x95, 0x23 and 0x24, with
                            // the escape flag set and the same address {1, 18 + i, 3}; they carry
                            // the selection, the unit and the decimal point.
                            comm.AddParameter(k, 0x95, true, new int[3] { 1, 18 + i, 3 });
                            comm.SetData(k++, (displayedValueSel));
                            comm.AddParameter(k, 0x23, true, new int[3] { 1, 18 + i, 3 });
                            comm.SetData(k++, (displayedValueUnit));
                            comm.AddParameter(k, 0x24, true, new int[3] { 1, 18 + i, 3 });
                            comm.SetData(k++, (displayedValueDecPoint));
                        }
                        state = States.waitDownloadDisplayedValueSel;
                    }
                    else
                    {
                        state = States.uploadHartMasterMode;
                    }
                    break;

                case States.waitDownloadDisplayedValueSel:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    // Status 1 adds one summary entry to the error log instead of per-parameter
                    // messages, and the job still continues.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if ((commStatus == 0) || (commStatus == 1))
                        {
                            state = States.uploadHartMasterMode;
                            if (commStatus == 1)
                                errorLogger.Add("Display Value Selection");
                        }
                        else
                        {
                            lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                            state = States.doneError;
                        }
                    }
                    break;

                case States.uploadHartMasterMode:
                    // Same change-counter test as the display step, using the other counter and
                    // the HART master mode selection.
                    index = changeCounters.IndexOf(new ChangeCounter("ChangeCounterSb"));
                    if ((devData.GetVariable("HartMasterModeSel").Status == InstanceVariables.InstanceDataStatusTypes.validModified) ||
                        !(changeCounters[index] as ChangeCounter).IsEqual())
                    {
                        // The register is read first so that the later write changes only bit 0x2
                        // and keeps the device's other bits; this packet uses slot 1.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameter(1, 0x2A, true, new int[3] { 1, 0, 0 });
                        state = States.waitUploadHartMasterMode;
                    }
                    else
                    {
                        state = States.modificationDate;
                    }

                    break;

                case States.waitUploadHartMasterMode:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if ((commStatus == 0) || (commStatus == 1))
                        {
                            if (commStatus == 1)
                            {
                                // If the read returns status 1, the write is skipped and the job
                                // goes straight to the modification date.
                                errorLogger.Add("Reading HART Master Mode");
                                state = States.modificationDate;
                            }
                            else
                            {
                                // Only bit 0x2 follows the selection: read value 0x5 with
                                // selection 1 becomes 0x7, and 0x7 with selection 0 becomes 0x5.
                                int value = comm.GetDataInt(1);
                                if (devData.GetVariable("HartMasterModeSel").ValueInt == 1)
                                {
                                    value = value | 0x2;
                                }
                                else
                                {
                                    value = value & ~0x2;
                                }
                                
                                // The same transaction and address are written back through a new
                                // download packet, which replaces the upload packet in `comm`.
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                comm.AddParameter(1, 0x2A, true, new int[3] { 1, 0, 0 });
                                comm.SetData(1, value);
                                state = States.waitDownloadHartMasterMode;
                             }
                        }
                        else
                        {
                            lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                            state = States.doneError;
                        }
                    }
                    break;

                case States.waitDownloadHartMasterMode:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // Unlike the other wait states, a failed write only adds a log entry; the
                        // job always proceeds to the modification date.
                        if (commStatus != 0)
                        {
                            errorLogger.Add("Writing HART Master Mode");
                        }
                        state = States.modificationDate;
                    }
                    break;

                case States.modificationDate:
                    // Uses the download operation, so the date is written to the device.
                    modificationDate = new SpecialCommFunctionModificationDate(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList);
                    state = States.waitModificationDate;
                    break;

                case States.waitModificationDate:
                    modificationDate.DoJob();
                    if (modificationDate.CommFunctionState == JobStates.done)
                    {
                        // Progress for this step is set only once the special function reports
                        // done.
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                        if (modificationDate.Success)
                        {
                            state = States.reload;
                        }
                        else
                        {
                            lastError = "E" + modificationDate.CommStatus.ToString() + "\n" + modificationDate.ErrorMessage;
                            state = States.doneError;
                        }
                    }
                    break;

                case States.reload:
                    // The reload runs as an uploadGui job and receives `changedParameterList`.
                    JobRequestData jobData = new JobRequestData();
                    jobData.JobType = CommJob.JobTypes.uploadGui;
                    reloadJob = new CommJobUploadJobDis82(jobData, commServer, devData, parList, transactionsList, context, dictionary, changedParameterList);
                    state = States.waitReload;
                    break;

                case States.waitReload:
                    reloadJob.DoJob();
                    // The reload's percent is scaled to a fraction, so 40 becomes 0.4 of this
                    // step's weight.
                    progress = progressData.GetProgressInfo((int)state, reloadJob.Progress.Percent / 100.0, jobType);
                    if (reloadJob.JobState == CommJob.JobStates.done)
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
                            // On success the reloaded variables replace the instance data that
                            // `GetVariables` hands out.
                            devData = reloadJob.GetVariables();
                        }
                    }
                    break;

                case States.doneOk:
                    // The final states are entered on one call and only finish the job on the
                    // next, where `jobDone` is set.
                    progress = new ProgressInfo(jobType, "", 100, false);
                    Success = true;
                    jobDone = true;
                    break;

                case States.doneError:
                    progress = new ProgressInfo(jobType, "", 100, false);
                    Success = false;
                    jobDone = true;
                    break;
            }
        }

        /// <summary>
        /// Liefert spezifische Ergebnisdaten des Jobs
        /// </summary>
        /// <param name="res">Jobergebnis</param>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // Specific data is returned only for a successful job whose last communication status
            // is 0. A job that failed with commStatus still 0 (for example when a special function
            // failed) reports error info.
            if (commStatus == 0 && Success)
            {
                CsrUpDownload specData = new CsrUpDownload();
                specData.DeviceName = deviceName;
                res.SpecificData = specData;
            }
            else
            {
                // The error info pairs the last communication status, as text, with `lastError`.
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        /// <summary>
        /// Speicher aufräumen, Anfrage, sich selber zu beenden
        /// </summary>
        public override void Release()
        {
            // Only the packet currently held in `comm` is released.
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// Liefert die Instanzdaten
        /// </summary>
        /// <returns>Instanzdaten</returns>
        public override InstanceVariables GetVariables()
        {
            // After a successful reload this is the upload job's variable set, not the one passed
            // to the constructor.
            return devData;
        }

        /// <summary>
        /// Liefert, ob die Kommunikationsvariable geändert werden
        /// </summary>
        public override bool VariablesChanged
        {
            get
            {
                // Reports a change in every case, whatever the job's outcome.
                return true;
            }
        }

        #endregion Methods
    }
}
