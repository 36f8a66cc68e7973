/*
 * Reads a ProTrac main module's parameters into the instance data through a state machine that
 * runs one step each time doJob is called. Change counters are read first and decide which
 * parameters and tables need reading. Parameters that other transactions use as index values are
 * read next, so the standard parameter list built afterwards resolves its indices from fresh
 * values. After that come the linearization tables, the array lists, the HART parameters and the
 * modification date, and doneOK then applies post-read actions and stores the counters. Any
 * failure sets lastError to "E" plus status and message and ends in doneError.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Klasse für das Hochladen der Daten von einem ProTrac Hauptmodul
    /// </summary>
    public class CommJobUploadProTrac : CommJob
    {
        /// <summary>
        /// The numeric values of the waiting states are also the keys of the progress steps
        /// registered in notStarted, because every GetProgressInfo call passes (int)this.state.
        /// </summary>
        private enum States { notStarted, waitingBaseData, referencedParameters, waitingReferencedParameters, standardParameter, waitingStandardParameter, linTableDensity, linTableLevel, 
            waitingLinTable, linTableWeigh, waitingLinTableWeigh, inputXRay, inputSummation, inputAutoStandardize, waitingInputXRay, 
            waitingInputSummation, waitingInputAutoStandardize, inputArrayList, waitingInputArrayList, hartParameter, waitingHartParameter,
            modificationDate, waitingModificationDate, doneOK, doneError};
        /// <summary>
        /// These lists are read in declaration order, driven by inputArrayList and
        /// waitingInputArrayList. arrayState is never set in the constructor, so it starts at its
        /// default value inpXRayAddr.
        /// </summary>
        private enum ArrayStates { inpXRayAddr, inpAutostandardizeAddr, inpSummationAddr, inpNormCompAddr, tempCompTemp, tempCompDensity, tempCompApiDensity, tempCompApiCoeff };

        private States state;
        private ArrayStates arrayState;
        /// <summary>
        /// Holds the last VVO packet status or HART response code, and GetSpecificData reports it.
        /// </summary>
        private int commStatus;
        private string deviceName;
        private CommPacket comm;          //CommPacket für die Übertragung über den Fdt Communication Server.

        /// <summary>
        /// Change counters delivered by changeCounterLoader. getUploadItemList and the table
        /// functions use them to decide what to read, and doneOK writes their device values into
        /// devData.
        /// </summary>
        private ArrayList changeCounters;

        /// <summary>
        /// Upload items of the current phase, rebuilt by each setup state and used by the waiting
        /// state that follows it.
        /// </summary>
        private ArrayList items;

        /// <summary>
        /// Function names taken from the parameters' PostReadAction property, each name kept once,
        /// and invoked in doneOK in the order collected.
        /// </summary>
        private ArrayList postReadActions;

        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;    
        private SpecialCommFunctionLintableProTrac lintab;
        private SpecialCommFunctionLintableProTracWeigh lintabWeigh;
        private SpecialCommFunctionChangeCounterP2 changeCounterLoader;
        private SpecialCommFunctionModificationDate modificationDate;
        private SpecialCommFunctionArrayListProTrac arrayList;

        /// <summary>
        /// Starts at -1 so the first increment in waitingHartParameter selects item 0.
        /// </summary>
        private int hartTransmissionIndex;
        private HartCommunication hartComm;
        /// <summary>
        /// Parameter names from a preceding download, or null for a plain upload.
        /// </summary>
        private ArrayList changedParameterList;

        /// <summary>
        /// True in reload mode, which skips the modification date read and honours UploadException
        /// value "2".
        /// </summary>
        private bool reloadAfterDownload;

        /// <summary>
        /// Serial number held before this read, compared in doneOK by PostReadCheckSerialNumber.
        /// </summary>
        private string serialNumberOld;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="initData">Initialisierungsdaten wie Referenz auf den Fdt Communication Server, etc.</param>
        public CommJobUploadProTrac(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList,
            Transactions transactionsList, DtmContext context, TextProvider dictionary, ArrayList changedParameterList)
            : base(initData, commServer, dictionary)
        {
            // jobType is passed to every ProgressInfo this job creates. lintab starts null so
            // Release skips the cancel until a table function exists.
            this.jobType = JobTypes.uploadGui;
            this.state = States.notStarted;
            this.deviceName = "";
            
            this.changeCounters = new ArrayList();
            
            this.items = new ArrayList();
            this.postReadActions = new ArrayList();

            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            this.lintab = null;

            this.hartTransmissionIndex = -1;

            this.changedParameterList = changedParameterList;
            // A non-null changed parameter list switches the job into reload-after-download mode.
            this.reloadAfterDownload = (changedParameterList != null);
        }

        /// <summary>
        /// Called repeatedly by the job runner. Each call handles the current state once. Waiting
        /// states poll their communication object and keep the state until it reports completion.
        /// jobDone is set only in doneOK, doneError and the cancel branch.
        /// </summary>
        protected override void doJob()
        {
            ProTracFunctions ptFunctions = new ProTracFunctions();

            // A cancel request is checked on every call before any state work, so a running phase
            // is abandoned at the next step.
            if (releaseRequest)
            {
                this.state = States.doneError;
                this.lastError = "Canceled";

                base.Success = false;
                this.jobDone = true;
                return;
            }

            ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            switch (this.state)
            {
                case States.notStarted:
                    base.Success = true;
                    postReadActions = new ArrayList();

                    // Progress starts at 10 percent. The numbers 5, 1, 60, 10 and 10 are passed to
                    // AddStep with the step key and text for each phase.
                    progressData.StartPerc = 10;
                    progressData.AddStep((int)States.waitingBaseData, 5, dictionary.Text("103"));
                    progressData.AddStep((int)States.waitingReferencedParameters, 1, dictionary.Text("103"));
                    progressData.AddStep((int)States.waitingStandardParameter, 60, dictionary.Text("103"));
                    progressData.AddStep((int)States.waitingLinTable, 10, dictionary.Text("103") + " " + dictionary.Text("4204"));
                    progressData.AddStep((int)States.inputArrayList, 10, dictionary.Text("103"));
                    

                    //Vorbereitung auf ein ausgetauschtes Gerät:           
                    DtmMethodsBase.PrepareForChangedSerialnumber(this.devData, context.OnlineInfo.SerialNumber, context);

                    // Firmware values come from the online info, not from the device read. Marking
                    // them allDataLoaded keeps getUploadItemList from selecting them just because
                    // their status is not loaded.
                    devData.GetVariable("FirmwareVersion").ValueStr = context.OnlineInfo.FirmwareVersion.ToString();
                    devData.GetVariable("FirmwareVersion").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                    devData.GetVariable("FirmwareVersionBoot").ValueStr = context.OnlineInfo.FirmwareVersionBoot.ToString();
                    devData.GetVariable("FirmwareVersionBoot").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                    devData.GetVariable("SubDeviceType").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                    // Taken after PrepareForChangedSerialnumber but before any parameter read can
                    // overwrite it.
                    this.serialNumberOld = devData.GetVariable("Serialnumber").ValueStr;

                    // When the firmware fails the "I" compatibility check, the third index
                    // (position 2) of the RelayPvMax and RelayPvMin VVO transactions is pointed at
                    // the PvUnit variable. The change is made on the shared transaction objects in
                    // transactionsList, so it lasts beyond this job. The casts need index 2 to be
                    // a VvoIndexRef.
                    if (!ptFunctions.IsCompatibleVersion("I", devData))
                    {
                        Parameter p = this.parList.Items.GetItemByName("RelayPvMax");
                        VvoTransaction vt = (VvoTransaction)this.transactionsList.Items.GetItemByName(p.TransactionName);
                        VvoIndexRef ri = (VvoIndexRef)vt.IndexList[2];
                        ri.VariableReference = "PvUnit";

                        p = this.parList.Items.GetItemByName("RelayPvMin");
                        vt = (VvoTransaction)this.transactionsList.Items.GetItemByName(p.TransactionName);
                        ri = (VvoIndexRef)vt.IndexList[2];
                        ri.VariableReference = "PvUnit";                                                                                                
                    }

                    //Zuerst die Änderungszähler holen
                    this.changeCounterLoader = new SpecialCommFunctionChangeCounterP2(this.commServer, this.context,
                       SpecialCommFunctionChangeCounter.CommFunctionOperations.download, devData, this.parList, this.transactionsList);
                    // The loader is only created here; waitingBaseData drives it.
                    this.state = States.waitingBaseData;
                    break;
                case States.waitingBaseData:
                    this.progress = progressData.GetProgressInfo((int)this.state, changeCounterLoader.Progress, this.jobType);

                    // DoJob advances the loader one step per call, and the job stays in this state
                    // until the loader reports done.
                    changeCounterLoader.DoJob();
                    if (changeCounterLoader.CommFunctionState == CommJob.JobStates.done)
                    {
                        if (changeCounterLoader.Success)
                        {
                            // In reload mode the counters are checked against the changed
                            // parameters before any item list is built, because that check can
                            // mark dependent variables as defaultData and so force them into the
                            // upload lists.
                            this.changeCounters = changeCounterLoader.ChangeCounterList;
                            if (changedParameterList != null)
                                checkChangeCounterAfterDownload();

                            changeCounterLoader.SetActualTimeDifference(this.devData);
                            this.state = States.referencedParameters;
                        }
                        else
                        {
                            // For example, status 5 with message "timeout" gives lastError
                            // "E5\ntimeout".
                            this.lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
                            this.state = States.doneError;
                        }
                    }
                    break;
                case States.referencedParameters:
                    // Each VVO phase uses a new packet, and comm holds the latest one so Release
                    // can free it.
                    this.comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    this.items = this.getUploadItemList(true, "vvo");

                    // With no referenced items the packet is left unused and the job goes straight
                    // to the standard parameters.
                    if (this.items.Count > 0)
                    {
                        for (int i = 0; i < this.items.Count; i++)
                        {
                            upDownloadItem item = this.items[i] as upDownloadItem;
                            VvoTransaction vt = item.LinkedTransaction as VvoTransaction;
                            // The escape flag is true only when the transaction's Escape equals 1,
                            // and the VVO indices were resolved while the item list was built.
                            comm.AddParameter(item.CommIndex, vt.Number, vt.Escape == 1, item.VvoIndex);
                        }
                        this.state = States.waitingReferencedParameters;
                    }
                    else
                        this.state = States.standardParameter;
                    break;
                case States.waitingReferencedParameters:
                    this.progress = this.progressData.GetProgressInfo((int)this.state, this.comm.GetProgress(), this.jobType);

                    // PollAsync returns false while the packet is still running, and the state
                    // then stays unchanged until a later call.
                    if (this.comm.PollAsync())
                    {
                        this.commStatus = comm.GetCommStatus();
                        // Status 0 and status 1 are both treated as success here. Any other value
                        // ends the job without a retry.
                        if (this.commStatus == 0 || this.commStatus == 1)
                        {
                            for (int i = 0; i < this.items.Count; i++)
                            {
                                upDownloadItem item = this.items[i] as upDownloadItem;
                                item.SetVariables(this.comm, devData, context, this.dictionary, this.parList);
                            }

                            //Unitkorrektur durchführen
                            ptFunctions.DeviceUnitCorrection(context.DeviceTypeId, this.devData);

                            this.state = States.standardParameter;
                        }
                        else
                        {
                            this.lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                            this.state = States.doneError;
                        }
                    }
                    break;
                case States.standardParameter:
                    this.comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // The list is built only now so that VvoIndexRef indices are resolved from the
                    // referenced values just read, for example a unit index taken from PvUnit.
                    this.items = this.getUploadItemList(false, "vvo");
                    for (int i = 0; i < this.items.Count; i++)
                    {
                        upDownloadItem item = this.items[i] as upDownloadItem;
                        VvoTransaction vt = item.LinkedTransaction as VvoTransaction;
                        comm.AddParameter(item.CommIndex, vt.Number, vt.Escape == 1, item.VvoIndex);                        
                    }
                    this.state = States.waitingStandardParameter;
                    break;
                case States.waitingStandardParameter:
                    this.progress = this.progressData.GetProgressInfo((int)this.state, this.comm.GetProgress(), this.jobType);

                    if (this.comm.PollAsync())
                    {
                        this.commStatus = comm.GetCommStatus();
                        if (this.commStatus == 0 || this.commStatus == 1)
                        {
                            for (int i = 0; i < this.items.Count; i++)
                            {
                                upDownloadItem item = this.items[i] as upDownloadItem;
                                item.SetVariables(comm, devData, context, this.dictionary, this.parList);
                            }
                            // Runs on the freshly stored standard values before the tables are
                            // read.
                            ptFunctions.CheckInputCount(devData);
                            this.state = States.linTableDensity;
                        }
                        else
                        {
                            this.lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();

                            // This is the only phase that retries. A retry goes back to
                            // standardParameter, which builds a new packet and item list. When
                            // RetryCheck declines, the error stays in lastError.
                            if (this.retryManager.RetryCheck(comm))
                                this.state = States.standardParameter;
                            else
                                this.state = States.doneError;
                        }
                    }
                    break;
                case States.linTableDensity:
                    // Each table is read only when UpDnloadRequired reports a need based on the
                    // change counters. Otherwise the next table is tried.
                    this.lintab = new SpecialCommFunctionLintableProTrac(this.commServer, this.context, SpecialCommFunctionLintable.CommFunctionOperations.upload, "Density", this.devData);
                    if (lintab.UpDnloadRequired(this.changeCounters))
                        this.state = States.waitingLinTable;
                    else
                        this.state = States.linTableLevel;
                    break;
                case States.linTableLevel:
                    // After Level, the Weigh table follows only on firmware compatible with "C".
                    // Otherwise the array lists come next.
                    this.lintab = new SpecialCommFunctionLintableProTrac(this.commServer, this.context, SpecialCommFunctionLintable.CommFunctionOperations.upload, "Level", this.devData);
                    if (lintab.UpDnloadRequired(this.changeCounters))
                        this.state = States.waitingLinTable;
                    else if (ptFunctions.IsCompatibleVersion("C", devData))
                    {
                        this.state = States.linTableWeigh;
                    }
                    else
                        this.state = States.inputArrayList;
                    break;
                case States.waitingLinTable:
                    this.progress = this.progressData.GetProgressInfo((int)this.state, lintab.Progress, this.jobType);

                    // waitingLinTable serves both tables, and lintab.App tells which one finished.
                    // "Density" leads to linTableLevel; "Level" leads to linTableWeigh or
                    // inputArrayList.
                    this.lintab.DoJob();
                    if (this.lintab.CommFunctionState == CommJob.JobStates.done)
                    {
                        if (this.lintab.Success)
                        {
                            if (this.lintab.App == "Level")
                                //Level Linearisierungstabelle ist geladen
                                if (ptFunctions.IsCompatibleVersion("C", devData))
                                {
                                    this.state = States.linTableWeigh;
                                }
                                else
                                    this.state = States.inputArrayList;
                            else
                                this.state = States.linTableLevel;
                        }
                        else
                        {
                            this.lastError = "E" + this.lintab.CommStatus.ToString() + "\n" + this.lintab.ErrorMessage;
                            this.state = States.doneError;
                        }
                    }
                    break;
                case States.linTableWeigh:
                    // The Weigh table uses its own function object, lintabWeigh, so lintab still
                    // refers to the Level table afterwards.
                    this.lintabWeigh = new SpecialCommFunctionLintableProTracWeigh(this.commServer, this.context, SpecialCommFunctionLintable.CommFunctionOperations.upload, "Weigh", this.devData);
                    if (lintabWeigh.UpDnloadRequired(this.changeCounters))
                        this.state = States.waitingLinTableWeigh;
                    else
                        this.state = States.inputArrayList;
                    break;
                case States.waitingLinTableWeigh:
                    this.progress = this.progressData.GetProgressInfo((int)this.state, lintabWeigh.Progress, this.jobType);

                    this.lintabWeigh.DoJob();

                    if (this.lintabWeigh.CommFunctionState == CommJob.JobStates.done)
                    {
                        if (this.lintabWeigh.Success)
                            state = States.inputArrayList;
                        else
                        {
                            this.lastError = "E" + this.lintabWeigh.CommStatus.ToString() + "\n" + this.lintabWeigh.ErrorMessage;
                            this.state = States.doneError;
                        }
                    }
                    break;
                case States.inputArrayList:
                    // lintab is assigned in linTableDensity, which every path passes through, so
                    // it is set here.
                    this.progress = this.progressData.GetProgressInfo((int)this.state, this.lintab.Progress, this.jobType);
                    string arrayListName = "";
                    // Maps the current array position to the name of the list to read.
                    switch (this.arrayState)
                    {
                        case ArrayStates.inpXRayAddr:
                            arrayListName = "InpXRayAddr";
                            break;
                        case ArrayStates.inpAutostandardizeAddr:
                            arrayListName = "InpAutostandardizeAddr";
                            break;
                        case ArrayStates.inpSummationAddr:
                            arrayListName = "InpSummationAddr";
                            break;
                        case ArrayStates.inpNormCompAddr:
                            arrayListName = "InpNormCompAddr";
                            break;
                        case ArrayStates.tempCompTemp:
                            arrayListName = "TempCompTemp";
                            break;
                        case ArrayStates.tempCompDensity:
                            arrayListName = "TempCompDensity";
                            break;
                        case ArrayStates.tempCompApiDensity:
                            arrayListName = "TempCompApiDensity";
                            break;
                        case ArrayStates.tempCompApiCoeff:
                            arrayListName = "TempCompApiCoeff";
                            break;
                        default:
                            this.state = States.hartParameter;
                            break;
                    }
                    
                    // A new function object is created for each array list, and it receives the
                    // change counters together with devData and the parameter and transaction
                    // lists.
                    this.arrayList = new SpecialCommFunctionArrayListProTrac(this.commServer, this.context,
                        SpecialCommFunctionLintable.CommFunctionOperations.upload, arrayListName,
                        this.changeCounters, devData, this.parList, this.transactionsList);
                    state = States.waitingInputArrayList;                    
                    break;

                case States.waitingInputArrayList:

                    arrayList.DoJob();
                    if (this.arrayList.CommFunctionState == CommJob.JobStates.done)
                    {
                        if (this.arrayList.Success)
                        {
                            // On success the next list is chosen in the order XRay,
                            // Autostandardize, Summation, NormComp, TempCompTemp, TempCompDensity,
                            // TempCompApiDensity, TempCompApiCoeff, then HART. NormComp is read
                            // only on firmware compatible with "J", so other firmware reads seven
                            // lists.
                            switch (this.arrayState)
                            {
                                case ArrayStates.inpXRayAddr:
                                    this.arrayState = ArrayStates.inpAutostandardizeAddr;
                                    this.state = States.inputArrayList;
                                    break;
                                case ArrayStates.inpAutostandardizeAddr:
                                    this.arrayState = ArrayStates.inpSummationAddr;
                                    this.state = States.inputArrayList;
                                    break;
                                case ArrayStates.inpSummationAddr:
                                    if (ptFunctions.IsCompatibleVersion("J", devData))
                                        this.arrayState = ArrayStates.inpNormCompAddr;
                                    else
                                        this.arrayState = ArrayStates.tempCompTemp;
                                    this.state = States.inputArrayList;
                                    break;
                                case ArrayStates.inpNormCompAddr:
                                    this.arrayState = ArrayStates.tempCompTemp;
                                    this.state = States.inputArrayList;
                                    break;
                                case ArrayStates.tempCompTemp:
                                    this.arrayState = ArrayStates.tempCompDensity;
                                    this.state = States.inputArrayList;
                                    break;
                                case ArrayStates.tempCompDensity:
                                    this.arrayState = ArrayStates.tempCompApiDensity;
                                    this.state = States.inputArrayList;
                                    break;
                                case ArrayStates.tempCompApiDensity:
                                    this.arrayState = ArrayStates.tempCompApiCoeff;
                                    this.state = States.inputArrayList;
                                    break;
                                case ArrayStates.tempCompApiCoeff:
                                    this.state = States.hartParameter;
                                    break;
                                default:
                                    this.state = States.hartParameter;
                                    break;
                            }
                        }
                        else
                        {
                            this.lastError = "E" + this.arrayList.CommStatus.ToString() + "\n" + this.arrayList.ErrorMessage;
                            this.state = States.doneError;
                        }
                    }                    
                    break;
                
                case States.hartParameter:
                    // HART parameters are read only if the list has items and the connection runs
                    // over HART. Otherwise the job goes on to the modification date.
                    this.items = this.getUploadItemList(false, "hart");
                    if (this.items.Count > 0 && commServer.ConnectedViaHart())
                        this.state = States.waitingHartParameter;
                    else
                        this.state = States.modificationDate;
                    break;
                case States.waitingHartParameter:
                    // Stays true when no command has been started yet or the last one succeeded.
                    // It becomes false while a command is pending or after an error, so no new
                    // command is started.
                    bool tryNextTransaction = true;
                    if (this.hartComm != null)
                    {
                        if (this.hartComm.PollAsync())
                        {
                            // The HART response code is the success test, and only 0 counts as
                            // success. On failure lastError is built from the comm status and
                            // error text.
                            this.commStatus = this.hartComm.GetResponseCode();

                            if (this.commStatus == 0)
                            {
                                for (int i = 0; i < this.items.Count; i++)
                                {
                                    upDownloadItem item = this.items[this.hartTransmissionIndex] as upDownloadItem;
                                    item.SetVariablesHart(this.hartComm, this.devData, this.context, this.dictionary, this.parList);
                                }
                            }
                            else
                            {
                                this.lastError = "E" + this.hartComm.GetCommStatus().ToString() + "\n" + this.hartComm.GetErrorText();
                                this.state = States.doneError;
                                tryNextTransaction = false;
                            }
                        }
                        else
                        {
                            tryNextTransaction = false;
                        }
                    }
                    // Starts one HART command at a time, for the item at hartTransmissionIndex.
                    // With two items, the first call moves the index from -1 to 0 and starts
                    // command 0, a finished poll moves it to 1, and the next finished poll reaches
                    // 2 and ends the phase.
                    if (tryNextTransaction)
                    {
                        this.hartTransmissionIndex++;
                        if (hartTransmissionIndex < items.Count)
                        {
                            upDownloadItem item = this.items[this.hartTransmissionIndex] as upDownloadItem;
                            // The command number comes from the item's HART read transaction.
                            this.hartComm = commServer.NewHartCommunication((item.LinkedTransaction as HartTransaction).CommandNumber);
                        }
                        else
                        {
                            this.state = States.modificationDate;
                        }
                    }

                    break;
                case States.modificationDate:
                    // In reload mode the modification date is not read and the job finishes
                    // directly.
                    if (!reloadAfterDownload)
                    {
                        this.modificationDate = new SpecialCommFunctionModificationDate(this.commServer, this.context,
                            SpecialCommFunctions.CommFunctionOperations.upload,
                            this.devData, this.parList, this.transactionsList);
                        state = States.waitingModificationDate;
                    }
                    else
                    {
                        this.state = States.doneOK;
                    }
                    break;

                case States.waitingModificationDate:

                    this.modificationDate.DoJob();
                    if (this.modificationDate.CommFunctionState == CommJob.JobStates.done)
                    {
                        if (this.modificationDate.Success)
                        {
                            this.state = States.doneOK;
                        }
                        else
                        {
                            this.lastError = "E" + this.modificationDate.CommStatus.ToString() + "\n" + this.modificationDate.ErrorMessage;
                            this.state = States.doneError;
                        }
                    }                    
                    break;

                case States.doneOK:
                    // The method set is chosen by the context's function namespace, and the
                    // post-read actions are invoked by name through it.
                    DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace);
                    DtmMethodArgument args = new DtmMethodArgument(this.devData, this.context, this.dictionary);

                    for (int i = 0; i < this.postReadActions.Count; i++)
                    {
                        functions.InvokeFunction((string)this.postReadActions[i], args, null);
                    }

                    // Receives the serial number held before the read, so the method can compare
                    // it with the value just read.
                    functions.PostReadCheckSerialNumber(this.serialNumberOld, args);

                    // Each counter's device value is stored in the instance variable named after
                    // the counter and marked as loaded.
                    for (int i = 0; i < this.changeCounters.Count; i++)
                    {
                        ChangeCounter cc = (ChangeCounter)this.changeCounters[i];
                        this.devData.GetVariable(cc.Name).ValueLong = cc.CounterDevice;
                        this.devData.GetVariable(cc.Name).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }


                    // These variables are marked loaded whether or not this job read them.
                    this.devData.GetVariable("FalseSignalFunctionSel").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                    
                    this.devData.GetVariable("InpMoist").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                        
                    // A stored value of 255 is replaced with 0 and marked loaded.
                    if (this.devData.GetVariable("XRaySlaveOutput").ValueInt == 255)
                    {
                        this.devData.GetVariable("XRaySlaveOutput").ValueInt = 0;
                        this.devData.GetVariable("XRaySlaveOutput").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }

                    
                    // Only a communication master gets its child device list built from the
                    // ProTrac DTM configuration.
                    if (ptFunctions.IsCommunicationMaster(args))
                    {
                        string childList = ParentDtm.GetProtracDtmListForMasterConfiguration(context, this.devData);
                        this.devData.GetVariable("ChildDeviceList").ValueStr = childList;
                    }

                    this.devData.GetVariable("StandardizationValue").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                    // The protection states from the method set are written to key storage at the
                    // client tools path.
                    KeyStorage keyStorage = new KeyStorage(context.ToolsMyZalvarenClientPath);
                    keyStorage.WriteProtectionState(functions.GetKeyStorageProtectionStates(args));
                    
                    base.Success = true;
                    this.progress = new ProgressInfo(this.jobType, "", 100, false);
                    this.jobDone = true;
                    break;
                case States.doneError:
                    // Ends the job as failed and keeps lastError for GetSpecificData.
                    this.Success = false;
                    this.progress = new ProgressInfo(this.jobType, "", 100, false);
                    this.jobDone = true;
                    break;
            }
        }

        /// <summary>
        /// Cancels the table function held in lintab, if one has been created, and releases the
        /// last VVO packet held in comm.
        /// </summary>
        public override void Release()
        {
            //Release von lokalen SpecialCommFunctions
            if (this.lintab != null)
            {
                this.lintab.Cancel();
            }

            //Release von globalen Objekten
            if (this.comm != null)
            {
                this.comm.Release();
            }
        }

        /// <summary>
        /// Weiterreichen der Ergebnisstruktur in einem <see cref="CommServiceResult"/> Ergebnis.
        /// </summary>
        /// <param name="res"></param>
        /// <remarks>
        /// Bei Fehlern wird entsprechendes im Error- Teil der Ergebnisstruktur gemeldet.
        /// </remarks>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // commStatus holds the last comm or HART status read, and it stays 0 if no packet was
            // ever polled. Status 1, which counts as success during the read, is reported here as
            // an error, and so is a failed job.
            if (commStatus == 0 && Success)
            {
                CsrUpDownload csr = new CsrUpDownload();
                csr.DeviceName = this.deviceName;
                res.SpecificData = csr;
            }
            else
                res.ErrInfo = new CsrErrorInfo(this.commStatus.ToString(), this.lastError);
        }

        /// <summary>
        /// Gibt die Referenz auf das InstanceVariables Objekt zurück. Damit ist der Zugriff
        /// auf die aktuellen Messgerätedaten möglich.
        /// </summary>
        /// <returns></returns>
        public override InstanceVariables GetVariables()
        {
            return this.devData;
        }

        /// <summary>
        /// Always reports a change, whatever happened during the read.
        /// </summary>
        public override bool VariablesChanged
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Builds the upload items for a phase. A variable is selected when its parameter has a
        /// transaction of the requested kind ("vvo" uses TransactionName, "hart" uses
        /// HartReadTransactionName) and either it has no change counter group, its group counter is
        /// unequal, or its status is not allDataLoaded. The firmware version check and
        /// UploadException can still veto it. Selected items are numbered consecutively from 0, and
        /// their PostReadAction names are appended to postReadActions as a side effect.
        /// </summary>
        private ArrayList getUploadItemList(bool referencedVariablesOnly, string transactionType)
        {
            int index = 0;
            ArrayList retList = new ArrayList();
            ArrayList varList = new ArrayList();

            foreach (InstanceVariable iv in this.devData.Variables)
            {
                Parameter parItem = this.parList.Items.GetItemByName(iv.ID);
                if (parItem != null)
                {
                    Transaction ti = null;

                    if (transactionType == "vvo")
                        //Bei den VvoBefehlen den Transaction Namen aus der Parameterlist holen
                        ti = this.transactionsList.Items.GetItemByName((string)parItem.GetPropertyValue("TransactionName", ""));

                    if (transactionType == "hart")
                        //Bei den HartBefehlen den Transaction Namen aus der Parameterlist holen
                        ti = this.transactionsList.Items.GetItemByName((string)parItem.GetPropertyValue("HartReadTransactionName", ""));
                   
                    if (ti != null)
                    {
                        bool upload = false;                                              

                        string changeCounterGroup = (string)parItem.GetPropertyValue("ChangeCounterGroup", "");
                        if (changeCounterGroup != "")
                        {
                            // The lookup needs ChangeCounter equality to match by group name. If
                            // the group is not found the variable is read only when its status is
                            // not loaded.
                            int indexChangeCounter = changeCounters.IndexOf(new ChangeCounter(changeCounterGroup));
                            if (indexChangeCounter >= 0)
                            {                                
                                ChangeCounter c = this.changeCounters[indexChangeCounter] as ChangeCounter;
                                if (!c.IsEqual())
                                {
                                    upload = true;
                                }
                            }
                        }
                        else
                        {
                            upload = true;
                        }

                        // For example, a variable whose group counter is equal but whose status is
                        // defaultData is still read.
                        if (iv.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                        {
                            upload = true;
                        }

                        // A failed firmware version check overrides every reason to read.
                        if (!parItem.CheckVersion(this.context.OnlineInfo.FirmwareVersion))
                            upload = false;
                        
                        if (upload)
                        {
                            // UploadException "1" always excludes the parameter; "2" excludes it
                            // only in reload mode.
                            ElementPropertyConst el = (ElementPropertyConst)parItem.PropertyList.GetItemByName("UploadException");
                            if (el != null)
                            {
                                if (el.ConstValue == "1" ||
                                    (this.reloadAfterDownload && el.ConstValue == "2"))
                                    upload = false;
                            }
                        }
                                               

                        if (upload)
                        {
                            if ((ti is VvoTransaction) && (transactionType == "vvo"))
                            {
                                VvoTransaction tiVvo = ti as VvoTransaction;
                                // Indices are fixed now: a VvoIndexRef is resolved from the
                                // current devData and its variable name is collected in varList,
                                // an enum index becomes 0, and any other index must be a
                                // VvoIndexConst.
                                int[] indices = new int[tiVvo.IndexList.Length];

                                for (int j = 0; j < indices.Length; j++)
                                {
                                    VvoIndex tempVvoIndex = tiVvo.IndexList[j];
                                    if (tempVvoIndex is VvoIndexRef)
                                    {
                                        indices[j] = ((VvoIndexRef)tempVvoIndex).GetData(null, devData);

                                        if (!varList.Contains(((VvoIndexRef)tempVvoIndex).VariableReference))
                                        {
                                            varList.Add(((VvoIndexRef)tempVvoIndex).VariableReference);
                                        }
                                    }
                                    else if (tempVvoIndex is VvoIndexEnum)
                                    {
                                        indices[j] = 0;
                                    }
                                    else
                                        indices[j] = ((VvoIndexConst)tempVvoIndex).IndexValue;                                  
                                }

                                // index is incremented only for added items, so the item numbers
                                // are contiguous within retList.
                                upDownloadItem dis = new upDownloadItem(index, ti, indices);

                                //Mögliche PostReadActions suchen
                                string postReadAction = (string)parItem.GetPropertyValue("PostReadAction", "");
                                if (postReadAction != "")
                                {
                                    if (!postReadActions.Contains(postReadAction))
                                    {
                                        postReadActions.Add(postReadAction);
                                    }
                                }   

                                retList.Add(dis);                                
                                index++;
                            }

                            if ((ti is HartTransaction) && (transactionType == "hart"))
                            {
                                HartTransaction tiHart = ti as HartTransaction;

                                upDownloadItem dis = new upDownloadItem(index, ti, null);

                                //Mögliche PostReadActions suchen
                                string postReadAction = (string)parItem.GetPropertyValue("PostReadAction", "");
                                if (postReadAction != "")
                                {
                                    if (!postReadActions.Contains(postReadAction))
                                    {
                                        postReadActions.Add(postReadAction);
                                    }
                                }

                                retList.Add(dis);
                                index++;
                            }
                        }
                    }
                }
            }

            // In referenced-only mode, an item is kept if any content parameter of its transaction
            // is a variable named by some VvoIndexRef among all selected items. For example, an
            // item whose content holds PvUnit is kept when another transaction takes an index from
            // PvUnit.
            if (referencedVariablesOnly)
            {
                ArrayList retRefList = new ArrayList(); ;
                for (int i = 0; i < retList.Count; i++)
                {
                    upDownloadItem item = retList[i] as upDownloadItem;

                   
                    for (int j = 0; j < item.LinkedTransaction.Content.Length; j++)
                    {
                        if (varList.Contains(item.LinkedTransaction.Content[j].ParameterName))
                        {
                            retRefList.Add(item);
                            break;
                        }
                    }
                }
                return retRefList;
            }

            else
                return retList;
        }

        /// <summary>
        /// Runs in reload mode only. Each changed parameter's DependendParameters are marked
        /// defaultData so the following reads pick them up again. A "*" in the changed list or as a
        /// dependency list prevents the counter sync. Otherwise every counter's device value is
        /// copied into CounterInstance and into the instance variable named after the counter.
        /// </summary>
        private void checkChangeCounterAfterDownload()
        {
            bool allDone = true;
            for (int i = 0; i < this.changedParameterList.Count; i++)
            {
                string parName = (string)this.changedParameterList[i];
                
                if (parName == "*")
                {
                    allDone = false;
                    continue;
                }

                // Each name other than "*" must be a known parameter, because its property list is
                // read without a null check.
                Parameter par = this.parList.Items.GetItemByName(parName);
                ElementPropertyConst e = par.PropertyList.GetItemByName("DependendParameters") as ElementPropertyConst;

                if (e != null)
                {
                    if (e.ConstValue == "*")
                    {
                        allDone = false;
                        continue;
                    }
                    else
                    {
                        // A DependendParameters example: "A,B" marks A and B as defaultData. Names
                        // without an instance variable are skipped.
                        string[] depNames = e.ConstValue.Split(',');
                        for (int j = 0; j < depNames.Length; j++)
                        {
                            InstanceVariable iv = devData.GetVariable(depNames[j]);
                            if (iv != null)
                            {
                                iv.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                            }
                        }
                    }
                }
            }

            if (allDone)
            {
                for (int i = 0; i < this.changeCounters.Count; i++)
                {
                    ChangeCounter c = (ChangeCounter)this.changeCounters[i];
                    c.CounterInstance = c.CounterDevice;
                    this.devData.GetVariable(c.Name).ValueLong = c.CounterDevice;
                }
            }
        }
    }
}
