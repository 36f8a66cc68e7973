/*
 * Reads parameter values from a device into the shared InstanceVariables set through a
 * step-by-step state machine. The caller calls doJob repeatedly until jobDone, and each call
 * performs one step. The sequence copies identity data, loads change counters, checks the unit
 * parameters, reads all needed transactions in one packet, then runs optional sub-functions and
 * sub-jobs for electronics data, the linearization table, false signal, false echo blob,
 * comparison curve and min/max values. The change counter list decides which parameter groups are
 * re-read. Post-read actions collected while building the item list run in the final step, which
 * also stores the device counters. InitNonSyncMode must be called before the first doJob to switch
 * to page upload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Upload of Parameters from the device
    /// </summary>
    public class CommJobUploadP3 : CommJob
    {
        /// <summary>
        /// Steps of doJob. Most work comes in pairs: a plain state builds a request or sub-job and
        /// decides whether it is needed, and the matching waiting state polls it until done. The
        /// integer values matter, because GetProgressInfo receives (int)state. For example,
        /// waitingBaseData is 1 and waitingStandardParameter is 5, matching the step keys
        /// registered in notStarted.
        /// </summary>
        enum States
        {
            notStarted,
            waitingBaseData,            //ChangeCounters etc.
            referencedParameters,       //read unit parameter for check whether change of the lin table yx is necessary
            waitingReferencedParameters,
            standardParameter,
            waitingStandardParameter,
            addElectronics,
            waitaddElectronics,
            linTable,
            waitingLinTable,
            falseSignal,
            waitingFalseSignal,
            falseSignalCurveBlob,
            waitingFalseSignalCurveBlob,
            comparisonCurve,
            waitComparisonCurve,
            minMaxValues,
            waitMinMaxValues,
            loadEventList,
            waitingLoadEventList,
            doneOK,
            doneError
        }

        /// <summary>
        /// Only doJob moves this forward; a release request forces doneError on the next call.
        /// </summary>
        private States state = States.notStarted;
        /// <summary>
        /// Last status taken from a finished packet. The standard read accepts 0 and 1, and
        /// GetSpecificData treats a value of 1 or less as usable.
        /// </summary>
        protected int commStatus;               //state of commucation with the device
        /// <summary>
        /// Nothing in this class assigns it beyond the initial empty string; GetSpecificData hands
        /// it back in CsrUpDownload.
        /// </summary>
        protected string deviceName = "";              //name of the device
        /// <summary>
        /// Current packet. A new one is created in referencedParameters and in every pass through
        /// standardParameter, including retries. Release frees whichever packet is current.
        /// </summary>
        protected CommPacket comm;                    //interface for the communication task
        /// <summary>
        /// Replaced by the loader's list in waitingBaseData. Later steps compare each group's
        /// counters to decide what must be read again.
        /// </summary>
        protected ChangeCounterArrayList changeCounters = new ChangeCounterArrayList();          //list to all knwon change counters groups
        /// <summary>
        /// Built in standardParameter and consumed in waitingStandardParameter in the same order,
        /// so each item reads back the comm index it registered.
        /// </summary>
        protected ArrayList items = new ArrayList();                //overall list of communication task
        /// <summary>
        /// Function names without duplicates, reset in notStarted and filled by getUploadItemList.
        /// doneOK invokes them in the order collected.
        /// </summary>
        protected ArrayList postReadActions = new ArrayList();          //list to all known post read functions
        protected InstanceVariables devData;                                    //the parameter values
        protected Parameters parList;                                           //the parameter structure with all known parameters
        protected Transactions transactionsList;                                //the transaction structure with all known transactions
        protected DtmContext context;
        /// <summary>
        /// True only after InitNonSyncMode on an FDT3 context with a non-empty page list. It
        /// selects the page branch of getUploadItemList and lets GetLoadedParameter return results.
        /// </summary>
        protected bool isFdt3UiUpload = false;

        /// <summary>
        /// Created in linTable and cancelled by Release if set.
        /// </summary>
        protected SpecialCommFunctionLintableP3 ac = null;                             //linearization table, e.g. uploading data from the device
        protected SpecialCommFunctionChangeCounterP3 changeCounterLoader = null; //Modification of the LinTableX values was made in case that the Fileversion is greater

        protected SpecialCommFunctionAddElectronicsP3 addElectronics = null;     //Fehlerbehebung wegen Softwarefehler die die Devicebeschreibung ändern

        /// <summary>
        /// Declared as the base type but assigned a CommJobEchoP3 in the falseSignal step.
        /// </summary>
        protected CommJob loadFalseSignalP3 = null;                              //ERM-69523

        /// <summary>
        /// Created in comparisonCurve only when the device reports echo curve storage.
        /// </summary>
        protected CommJobEchoCurveStorage loadEchoCurveStorage = null;           //ERM-85084 
        /// <summary>
        /// Created in falseSignalCurveBlob only when false echo curve storage is available.
        /// </summary>
        protected CommJobFalseEchoBlobP3 loadFalseEchoBlob = null;               //handle upload in case of ChangeCounter change
        /// <summary>
        /// Created only when loadMinMaxValues is set.
        /// </summary>
        protected CommJobUploadMinMaxP3 uploadMinMax = null;                     //ERM-94792

        /// <summary>
        /// Request object whose serialized XML becomes the SpecificData of the false signal
        /// sub-job.
        /// </summary>
        protected RequestEchoCurvesP3 requestfSCurve = null;                     //Ask for the false signal storage parameters
        /// <summary>
        /// Set by InitNonSyncMode. It changes how change counters are applied, how units are
        /// checked, how upload exceptions are handled and what GetSpecificData returns.
        /// </summary>
        protected bool nonSyncMode = false;                      //do upload in case pressing parameter upload in menu
        /// <summary>
        /// Captured in notStarted before CopyDataFromIdentInfo overwrites Serialnumber with the
        /// online value; doneOK compares against it.
        /// </summary>
        protected string serialNumberOld;                        //Serial Number before upload
        /// <summary>
        /// Set by the constructor when SpecificData contains "LoadComparisonCurve"; the comparison
        /// curve is read only if this is true and the sub-job also reports an upload as needed.
        /// </summary>
        protected bool loadComparisonCurve = false;              //ERM-85084
        /// <summary>
        /// The constructor sets this true whenever SpecificData is non-null; InitNonSyncMode
        /// overrides it from the page list.
        /// </summary>
        protected bool loadFalseSignalCurveBlob = false;         //ERM-85084
        protected bool loadMinMaxValues = false;                 //ERM-94792
        /// <summary>
        /// Null means every known variable is a candidate. A non-null list limits candidates to the
        /// names it contains.
        /// </summary>
        protected ArrayList pageParameterList= null;              //Variables names to be loaded. maybe null or empty in case of load full device

        /// <summary>
        /// Starts as a full GUI upload. The options are found by substring search in SpecificData.
        /// For example, "LoadMinMaxValues" sets min/max and blob loading but leaves the comparison
        /// curve off. A null SpecificData leaves all three flags false.
        /// </summary>
        public CommJobUploadP3(
            JobRequestData initData,
            NetCommWrapper commServer,
            InstanceVariables devData,
            Parameters parList,
            Transactions transactionsList,
            DtmContext context,
            TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            base.jobType = JobTypes.uploadGui;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            // Sub-function references start empty so Release cancels nothing before linTable has
            // run.
            ac = null;
            this.addElectronics = null;
            if (initData.SpecificData != null)
            {
                // IndexOf is a substring test, so any text containing the keyword enables the
                // option.
                if (initData.SpecificData.IndexOf("LoadComparisonCurve") >= 0)
                {
                    loadComparisonCurve = true;
                }
                // Set for any non-null SpecificData, independent of its content.
                loadFalseSignalCurveBlob = true;
                if (initData.SpecificData.IndexOf("LoadMinMaxValues") >= 0)
                {
                    loadMinMaxValues = true;
                }
            }
        }

        /// <summary>
        /// Switches this job to page upload and returns the same instance for chaining.
        /// SpecificData must be non-null, since it is split on commas; for example "A,B" yields the
        /// candidates A and B. Empty segments, as in "A,,B", stay in the list as empty strings.
        /// </summary>
        public CommJobUploadP3 InitNonSyncMode(JobRequestData initData)
        {
            List<string> pageParameterListAll = new List<string>();

            //Call by menu upload parameter all
            nonSyncMode = true;
            // The job type changes so progress reporting and callers see the non-sync variant.
            base.jobType = JobTypes.uploadGuiNonSync;
            string[] splittedString = initData.SpecificData.Split(new char[] { ',' });
            for (var i = 0; i < splittedString.Length; i++)
            {
                if (splittedString[i] != null)
                    pageParameterListAll.Add(splittedString[i]);
            }
            // Outside FDT3 the identity variables are always added, so they are read together with
            // the page.
            if (!context.IsFdt3)
            {
                pageParameterListAll.Add("DeviceTag");
                pageParameterListAll.Add("ApprovalWhg");
                pageParameterListAll.Add("ApprovalSil");
                pageParameterListAll.Add("DeviceName");
                pageParameterListAll.Add("Serialnumber");
                pageParameterListAll.Add("DeviceTypeId");
                pageParameterListAll.Add("ApprovalSilLock");
                //these are needed for newer devices to show them in the tile
                pageParameterListAll.Add("BusTypeId");
                pageParameterListAll.Add("ManufacturerId");
                pageParameterListAll.Add("FirmwareVersionAscii");
            }
            //1406_STP_044 ERM_87684
            //Load FalseEcho Data
            loadFalseSignalCurveBlob = pageParameterListAll.Contains("FalseEchoCurveBlob");

            this.pageParameterList = new ArrayList();
            // Distinct drops repeated names while keeping the first occurrence, so "A,B,A"
            // followed by the added names gives A, B, then the identity names once each.
            this.pageParameterList.AddRange(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Distinct(pageParameterListAll)));


            // On FDT3 nothing is added above, so the flag depends only on the split result, which
            // has at least one element.
            isFdt3UiUpload = (pageParameterList.Count > 0 && context.IsFdt3);

            return this;
        }


        /// <summary>
        /// Each call advances at most one state. A release request is checked before the switch on
        /// every call, so cancelling takes effect at the next call whatever step is running.
        /// </summary>
        protected override void doJob()
        {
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
                // Success starts true and postReadActions is cleared, so a reused instance does
                // not run old actions. The first AddStep argument is the integer value of the
                // waiting state that reports that progress segment.
                case States.notStarted:
                    {
                        Success = true;
                        postReadActions = new ArrayList();
                        progressData.StartPerc = 10;
                        progressData.AddStep(1, 5, dictionary.Text("103") + ".");
                        progressData.AddStep(3, 1, dictionary.Text("103") + "..");
                        progressData.AddStep(5, 60, dictionary.Text("103") + "...");
                        progressData.AddStep(9, 10, dictionary.Text("103") + " " + dictionary.Text("4204"));
                        progressData.AddStep(11, 10, dictionary.Text("103") + " " + dictionary.Text("178"));
                        //note: serialnumber needed for diagnosis-functions
                        DtmMethodsBase.PrepareForChangedSerialnumber(devData, context.OnlineInfo.SerialNumber, context);
                        // The old serial number must be read before CopyDataFromIdentInfo writes
                        // the online value into the same variable.
                        serialNumberOld = devData.GetVariable("Serialnumber").ValueStr;


                        // Identity values from the connection are written before any device read,
                        // so later steps such as the version checks see current data.
                        CopyDataFromIdentInfo(devData, context);

                        // Only constructed here; waitingBaseData drives it one DoJob per call.
                        changeCounterLoader = new SpecialCommFunctionChangeCounterP3(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
                        state = States.waitingBaseData;
                        break;
                    }
                case States.waitingBaseData:
                    {
                        // Progress is reported before DoJob, so it reflects the loader's state
                        // from the previous call.
                        progress = progressData.GetProgressInfo((int)state, changeCounterLoader.Progress, jobType);
                        this.changeCounterLoader.DoJob();
                        if (this.changeCounterLoader.CommFunctionState == JobStates.done)
                        {
                            if (this.changeCounterLoader.Success)
                            {
                                // In non-sync mode, loaded variables whose counter group changed
                                // are demoted so getUploadItemList reads them again. Otherwise the
                                // counters are checked for debug output and the time difference is
                                // also stored.
                                changeCounters = changeCounterLoader.ChangeCounterList;
                                if (nonSyncMode)
                                {
                                    SetStateForUnknownParameter(devData, parList, changeCounters);
                                    changeCounterLoader.SetModificationDate(devData);
                                }
                                else
                                {
                                    checkChangeCounterAfterDownload();
                                    changeCounterLoader.SetModificationDate(devData);
                                    changeCounterLoader.SetActualTimeDifference(devData);
                                }
                                state = States.referencedParameters;
                            }
                            else
                            {
                                // Error text has the form "E" plus the loader status, a newline,
                                // then its message.
                                lastError = "E"
                                    + changeCounterLoader.CommStatus.ToString()
                                    + "\n"
                                    + changeCounterLoader.ErrorMessage;
                                state = States.doneError;
                            }
                        }
                        break;
                    }
                // The unit parameters are read first because a changed unit invalidates many
                // stored values. The check has to come before standardParameter builds the item
                // list from the counters.
                case States.referencedParameters:
                    {
                        // In non-sync mode, the units are read only when DeviceUnit is not
                        // allDataLoaded; the counters are not consulted.
                        if (nonSyncMode)
                        {
                            //Read the referenced states
                            //die ReferencedParameters werden nur im tolleranten Modus benötigt, sollten
                            //aber auch gelesen werden, wenn der Status == 0 ist. Dann die Tranaskation auf 2 setzen
                            if (devData.GetVariable("DeviceUnit").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            {
                                // Comm index 1 carries the ReferencedParameters structure for this
                                // device type; waitingReferencedParameters decodes index 1.
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ReferencedParameters, context.DeviceTypeId));
                                state = States.waitingReferencedParameters;
                            }
                            else
                                state = States.standardParameter;
                        }
                        else
                        {
                            // GetItem is assumed to find this counter; its IsEqual result is used
                            // directly.
                            ChangeCounter cc = changeCounters.GetItem("ChangeCounterCustomerParameter");
                            // The unit read is skipped only when the customer counter is unchanged
                            // and both unit variables are allDataLoaded, meaning they already match the
                            // device.
                            if (cc.IsEqual()
                                && devData.GetVariable("DeviceUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded
                                && devData.GetVariable("TemperatureUnit").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            {
                                //Dont't need to upload ReferencedParameters, but make sure that the the transaction operation is set to read,
                                //in case devData.GetVariable("DeviceUnit").Status == allDataLoaded
                                state = States.standardParameter;
                            }
                            else
                            {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ReferencedParameters, context.DeviceTypeId));
                                state = States.waitingReferencedParameters;
                            }
                        }
                        break;
                    }
                case States.waitingReferencedParameters:
                    {
                        // PollAsync returning true means the packet has finished; until then the
                        // state stays here and only progress updates.
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // Field order and types must match the device structure: the
                                // physical unit first, then the temperature unit, each an unsigned
                                // 16-bit word.
                                CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[2];
                                data[0] = new CommPacket.VvoStructElement("unitPhys", "UWORD");
                                data[1] = new CommPacket.VvoStructElement("unitTemp", "UWORD");

                                comm.GetDataStructG3(1, ref data);

                                bool modificationError = false;
                                //just in case that the physical unit or the temperature unit has changed during the download, it is necessary
                                //to change the nChangeCounterRefParPara. After doing this, the downloaded data become invalid and have to be
                                //downloaded again. This is due to the fact, that the physical unit influences the correlation of many values

                                modificationError = !((devData.GetVariable("DeviceUnit").ValueInt == data[0].GetDataUInt16)
                                    && (devData.GetVariable("TemperatureUnit").ValueInt == data[1].GetDataUInt16));

                                if (modificationError)
                                {
                                    // Every counter gets -1 as its instance value, which differs
                                    // from the device value read. Groups whose IsEqual compares
                                    // the two are then read again by getUploadItemList.
                                    for (int l = 0; l < changeCounters.Count; l++)
                                    {
                                        ChangeCounter cc = (ChangeCounter)changeCounters[l];
                                        cc.CounterInstance = -1;
                                    }
                                }

                                state = States.standardParameter;
                            }
                            else
                            {
                                lastError = "E"
                                    + comm.GetCommStatus().ToString()
                                    + "\n"
                                    + comm.GetErrorText();
                                state = States.doneError;
                            }
                        }
                        break;
                    }
                // The packet and item list are rebuilt on every entry, so a retry sends a fresh
                // request based on the current counters and statuses.
                case States.standardParameter:
                    {
                        //Read all P3 communication parameters
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                        //create the list of all transactions object
                        items = getUploadItemList();
                        for (int l = 0; l < items.Count; l++)
                        {
                            upDownloadItemP3 item = items[l] as upDownloadItemP3;
                            VvoG3Transaction gt = item.LinkedTransaction;
                            // A sub-index of 0 requests the whole transaction; any other value
                            // requests just that element.
                            if (item.SubIndex == 0)
                                comm.AddParameterG3(item.CommIndex, gt.Index);
                            else
                                comm.AddParameterG3(item.CommIndex, gt.Index, item.SubIndex);
                        }
                        state = States.waitingStandardParameter;
                        break;
                    }
                case States.waitingStandardParameter:
                    {
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            // Status 1 is accepted as well as 0, and values are copied in both
                            // cases.
                            if ((commStatus == 0) || (commStatus == 1))
                            {
                                //copy all device data to the devicedata object
                                for (int l = 0; l < items.Count; l++)
                                {
                                    upDownloadItemP3 item = items[l] as upDownloadItemP3;
                                    // Each item writes its part of the reply into the matching
                                    // variables; the order of items follows the request.
                                    item.SetVariables(comm, devData, context, dictionary, parList, false);
                                }
                                state = States.addElectronics;
                            }
                            else
                            {
                                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                // The retry manager decides whether the packet failure is worth
                                // another attempt. A retry goes back to standardParameter, while
                                // lastError keeps the text of this failure.
                                if (retryManager.RetryCheck(comm))
                                    state = States.standardParameter;
                                else
                                    state = States.doneError;
                            }
                        }
                        break;
                    }
                // Runs only when the sub-function reports, for the current page list, that an
                // upload is required.
                case States.addElectronics:
                    {
                        //Fehlerbehebung wegen Softwarefehler die die Devicebeschreibung ändern

                        addElectronics = new SpecialCommFunctionAddElectronicsP3(commServer, context,
                            SpecialCommFunctions.CommFunctionOperations.upload, devData);
                        if (addElectronics.UploadRequired(pageParameterList))
                            state = States.waitaddElectronics;
                        else
                            state = States.linTable;
                        break;
                    }
                case States.waitaddElectronics:
                    {
                        // The state machine moves on once the sub-function reports done; its
                        // Success is not checked here.
                        addElectronics.DoJob();
                        if (addElectronics.CommFunctionState == JobStates.done)
                        {
                            state = States.linTable;
                        }
                        break;
                    }
                case States.linTable:
                    {
                        // The X and Y arrays stored in devData are handed over as the current
                        // tables. UploadRequired decides from the counters and the page list
                        // whether the device must be read.
                        ac = new SpecialCommFunctionLintableP3(
                            commServer,
                            context,
                            SpecialCommFunctions.CommFunctionOperations.upload, 128,
                            (InstanceVariableArray)devData.Variables["LinTabX"],
                            (InstanceVariableArray)devData.Variables["LinTabY"],
                            dictionary);
                        if (ac.UploadRequired(changeCounters, pageParameterList))
                        {
                            state = States.waitingLinTable;
                        }
                        else
                        {
                            state = States.falseSignal;
                        }
                        break;
                    }
                case States.waitingLinTable:
                    {
                        progress = progressData.GetProgressInfo((int)state, ac.Progress, jobType);
                        ac.DoJob();
                        if (ac.CommFunctionState == JobStates.done)
                        {
                            if (ac.Success)
                            {
                                // On success the stored arrays are replaced by the tables the
                                // sub-function holds.
                                devData.Variables["LinTabX"] = ac.GetTableX();
                                devData.Variables["LinTabY"] = ac.GetTableY();
                                state = States.falseSignal;
                            }
                            else
                            {
                                // The error text comes from the sub-function, without the "E"
                                // status prefix used for packet errors.
                                lastError = ac.ErrorMessage;
                                state = States.doneError;
                            }
                        }
                        break;
                    }
                // The request is serialized into a new job request of type falseSignal. The
                // sub-job is created only when devData has a FalseSignal variable.
                case States.falseSignal:
                    {
                        requestfSCurve = new RequestEchoCurvesP3(); //1406_STP_038 add to ver 1.99,0, see also CommJobEchoP3
                        requestfSCurve.FalseSignalUpload = true; //nonsequence
                        JobRequestData initData = new JobRequestData();
                        initData.JobType = JobTypes.falseSignal;
                        initData.SpecificData = requestfSCurve.SerializeXml();
                        // ERM-73175
                        if (devData.GetVariable("FalseSignal") != null)
                        {
                            loadFalseSignalP3 = new CommJobEchoP3(
                                initData, commServer, devData, context, parList, transactionsList, dictionary);
                            // The sub-job checks the change counters. A validModified FalseSignal
                            // also forces the read, but only when the page list is null or names
                            // FalseSignal.
                            bool upload = loadFalseSignalP3.UploadRequired(changeCounters);
                            if ((upload || devData.GetVariable("FalseSignal").Status == InstanceVariables.InstanceDataStatusTypes.validModified)  // change counters have been checked in CommJobEchoP3
                                && ((pageParameterList == null) || pageParameterList.Contains("FalseSignal")))
                            {
                                state = States.waitingFalseSignal;
                            }
                            else
                            {
                                state = States.falseSignalCurveBlob;
                            }
                        }
                        else
                        {
                            state = States.falseSignalCurveBlob;
                        }
                        break;
                    }
                case States.waitingFalseSignal:
                    {
                        // Sub-jobs report no fraction here, so a fixed 0.5 is passed for this
                        // segment.
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                        loadFalseSignalP3.DoJob();
                        // The outcome of the false signal job is not examined; the blob step
                        // follows once it reports done.
                        if (loadFalseSignalP3.JobState == JobStates.done)
                        {
                            state = States.falseSignalCurveBlob;
                        }
                        break;
                    }
                case States.falseSignalCurveBlob:
                    {
                        // The device-type function set, looked up by namespace, decides whether
                        // false echo curve storage exists on this device.
                        P3Functions f = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
                        if (f.FalseEchoCurveStorageAvailable(args))
                        {
                            RequestEchoCurvesP3 browsedata = new RequestEchoCurvesP3();
                            browsedata.FalseSignalUpload = true;                                        //1308_STP_0034 falscher Kurven BLOB wird beim Upload beim zweiten Mal gelesen
                            JobRequestData initData = new JobRequestData();
                            initData.JobType = JobTypes.falseSignalCurveBlob;
                            initData.SpecificData = browsedata.SerializeXml();

                            this.loadFalseEchoBlob = new CommJobFalseEchoBlobP3(initData, commServer, devData, parList, transactionsList, context, dictionary);

                            // Both the sub-job's counter check and the loadFalseSignalCurveBlob
                            // flag must agree before the blob is read.
                            if (loadFalseEchoBlob.UploadRequired(changeCounters) && loadFalseSignalCurveBlob)
                                state = States.waitingFalseSignalCurveBlob;
                            else
                                state = States.comparisonCurve;
                        }
                        else
                            state = States.comparisonCurve;
                        break;
                    }
                case States.waitingFalseSignalCurveBlob:
                    {
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                        loadFalseEchoBlob.DoJob();
                        if (loadFalseEchoBlob.JobState == JobStates.done)
                        {
                            state = States.comparisonCurve;

                            // Blob errors are logged but do not fail the upload; an empty string
                            // means no error.
                            string error = loadFalseEchoBlob.GetLastError();
                            if (error != "")
                                this.errorLogger.Add(error);
                        }
                        break;
                    }
                case States.comparisonCurve:
                    {
                        P3Functions f = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
                        // The comparison curve is read only when the device reports echo curve
                        // storage and loadComparisonCurve is set.
                        if (f.EchoCurveStorageAvailable(args))
                        {
                            JobRequestData initData = new JobRequestData();
                            initData.JobType = JobTypes.echoCurveStorage;
                            // The sub-job is always asked for the comparison curve selection.
                            initData.SpecificData = "<EchoCurveStorage selection=\"LoadComparisonCurve\"/>";

                            loadEchoCurveStorage = new CommJobEchoCurveStorage(initData, commServer, devData, parList, transactionsList, context, dictionary);
                            if (loadEchoCurveStorage.UploadRequired(changeCounters) && loadComparisonCurve)
                            {
                                state = States.waitComparisonCurve;
                            }
                            else
                                state = States.minMaxValues;
                        }
                        else
                            state = States.minMaxValues;
                        break;
                    }
                case States.waitComparisonCurve:
                    {
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                        loadEchoCurveStorage.DoJob();
                        if (loadEchoCurveStorage.JobState == JobStates.done)
                        {
                            // On failure the min/max step is skipped and the job goes straight to
                            // doneOK, which sets Success back to true at its end.
                            this.Success = loadEchoCurveStorage.Success;
                            //in case of an error jump to the next download else FDT will not disconnect.
                            if (!this.Success)
                            {
                                state = States.doneOK;
                            }
                            else
                            {
                                state = States.minMaxValues;
                            }
                        }
                        break;
                    }
                case States.minMaxValues:
                    {
                        // The request is built on every pass, but the sub-job exists only when
                        // loadMinMaxValues is set.
                        JobRequestData initData = new JobRequestData();
                        initData.JobType = JobTypes.uploadMinMaxP3;
                        initData.SpecificData = "<uploadMinMaxP3/>";

                        if (loadMinMaxValues)
                        {
                            uploadMinMax = new CommJobUploadMinMaxP3(initData, commServer, devData, parList, transactionsList, context, dictionary);
                            state = States.waitMinMaxValues;
                        }
                        else
                            state = States.doneOK;
                        break;
                    }
                case States.waitMinMaxValues:
                    {
                        progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                        uploadMinMax.DoJob();
                        if (uploadMinMax.JobState == JobStates.done)
                        {
                            // Both outcomes lead to doneOK.
                            this.Success = uploadMinMax.Success;
                            //in case of an error jump to the next download else FDT will not disconnect.
                            if (!this.Success)
                            {
                                state = States.doneOK;
                            }
                            else
                            {
                                state = States.doneOK;
                            }
                        }
                        break;
                    }
                case States.doneOK:
                    {
                        // Post-read actions are invoked by name through the device-type function
                        // set, with one argument object shared by all of them.
                        DtmMethodsBase f = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);

                        for (int l = 0; l < postReadActions.Count; l++)
                        {
                            f.InvokeFunction((string)postReadActions[l], args, null);
                        }
                        //PostReadCheckSerialNumber, SerialnumberOld to be looked for
                        f.PostReadCheckSerialNumber(serialNumberOld, args);

                        string parameterName = ((P3Functions)f).GetParNameEchoStorageComparisonEchoCurveTime_s();

                        //Set Readingstates for ChangeCounters
                        for (int l = 0; l < changeCounters.Count; l++)
                        {
                            // Storing the device counter and marking it allDataLoaded makes the
                            // next upload treat these groups as unchanged.
                            ChangeCounter cc = (ChangeCounter)changeCounters[l];
                            // Storing the device counter and marking it allDataLoaded makes the next
                            // upload see these groups as unchanged.
                            devData.GetVariable(cc.Name).ValueLong = cc.CounterDevice;
                            devData.GetVariable(cc.Name).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                        }

                        //Einträge im KeyStorage.ini auf WriteProtected = 1 setzen
                        KeyStorage ksInst = new KeyStorage(context.ToolsMyZalvarenClientPath);

                        ksInst.WriteProtectionState(f.GetKeyStorageProtectionStates(args));
                        // Modification marks are cleared last, after every value written in this
                        // step.
                        devData.ResetModified();
                        this.Success = true;
                        // Progress is forced to 100 so the caller sees completion even if further
                        // processing follows.
                        progress = new ProgressInfo(jobType, "", 100, false);  //in case that upload is done, but tool stil needs more time
                        jobDone = true;
                        break;
                    }
                // Reached from failed packets, failed sub-functions or cancellation; lastError has
                // already been set by the step that failed.
                case States.doneError:
                    {
                        this.Success = false;
                        progress = new ProgressInfo(jobType, "", 100, false);
                        jobDone = true;
                        break;
                    }
            }
        }




        /// <summary>
        /// in case of release by caller
        /// </summary>
        public override void Release()
        {
            if (ac != null)
            {
                ac.Cancel();
            }
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// returns the Result data for the caller algorithm
        /// </summary>
        /// <param name="res"></param>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // A commStatus of 0 or 1 counts as success unless the job failed. It stays 0 when the
            // last step sent no packet.
            if (commStatus <= 1 && Success)
            {
                // Page uploads return the whole serialized variable set. A full upload returns
                // only the device name.
                if (nonSyncMode)
                {
                    CsrPageUpload pageData = new CsrPageUpload();
                    pageData.ParameterXml = devData.Serialize();
                    res.SpecificData = pageData;
                }
                else
                {
                    CsrUpDownload downloadResult = new CsrUpDownload();
                    downloadResult.DeviceName = deviceName;
                    res.SpecificData = downloadResult;
                }
            }
            else
            {
                // A cancelled job reaches this branch with commStatus possibly still 0, giving
                // error code "0" with "Canceled".
                res.ErrInfo = new CsrErrorInfo(this.commStatus.ToString(), lastError);
            }
        }

        /// <summary>
        /// returns the parameter values handled by the job
        /// </summary>
        public override InstanceVariables GetVariables()
        {
            // Returns the same InstanceVariables object the job has been writing into.
            return devData;
        }

        //returns whether the job has caused changes of the variables in the parameterlist
        public override bool VariablesChanged
        {
            get
            {
                // Always reports a change, whatever was actually read.
                return true;
            }
        }

        /// <summary>
        /// Create the upDownloadItemP3 list for commucation read/write
        /// </summary>
        /// <returns></returns>
        protected virtual ArrayList getUploadItemList()
        {
            // Builds one item per distinct transaction. itemIndex starts at 0 and grows by one for
            // each new item, so the items get comm indexes 0, 1, 2 and so on in creation order.
            // Parameters sharing a transaction reuse its item through FindUiItem.
            int itemIndex = 0;
            ArrayList temp = new ArrayList();
            ArrayList newOptions = new ArrayList();

            // The FDT3 page branch ignores change counters and statuses: each page variable is
            // read if its parameter, version and transaction allow it.
            if (isFdt3UiUpload)
            {
                foreach (string varName in pageParameterList)
                {
                    InstanceVariable varPar = devData.GetVariable(varName);
                    Parameter par = parList.Items.GetItemByName(varName);

                    if (varPar == null || par == null)
                        continue;

                    // Check FW 7, because variable is only available in newer versions..
                    if (!par.CheckVersion(context.OnlineInfo.FirmwareVersion))
                        continue;

                    VvoG3Transaction trans = transactionsList.Items.GetItemByName(par.TransactionName) as VvoG3Transaction;

                    if (trans == null || trans.IsCommand)
                        continue;

                    bool upload = true;
                    var uploadException = par.PropertyList.GetItemByName("UploadException");
                    // A missing UploadException counts as 0. For example, a value of 1 with
                    // Dynamic "1" is still read, while a value of 1 with Dynamic absent is
                    // skipped.
                    string uploadExceptionStr = ((int?)(uploadException?.GetValue(context, devData, dictionary, "", 0, parList)) ?? 0).ToString();
                    var tempDynamic = par.PropertyList.GetItemByName("Dynamic") as ElementPropertyConst;
                    bool dynamicCheck = (tempDynamic?.ConstValue == "1") ? true : false;
                    if (uploadExceptionStr == "1" && dynamicCheck == false)
                    {
                        upload = false;
                    }

                    if (!upload)
                        continue;

                    upDownloadItemP3 item = upDownloadItemP3.FindUiItem(trans, temp);

                    if (item == null)
                    {
                        // Items in this branch are created without the carriage return option.
                        item = new upDownloadItemP3(itemIndex, trans, null, context.OnlineInfo.Vvo3ParameterVersion, false);
                        temp.Add(item);
                        itemIndex++;
                    }

                    string postReadAction = (string)par.GetPropertyValue("PostReadAction", "");
                    if (postReadAction != "")
                    {
                        if (!postReadActions.Contains(postReadAction))
                        {
                            postReadActions.Add(postReadAction);
                        }
                    }
                }

                // Returns here, so the counter-based selection below never runs for FDT3 page
                // uploads.
                return temp;
            }

            //find all parameters that need to be upload
            foreach (InstanceVariable v in devData.Variables)
            {
                // Variables without a matching parameter definition are never read.
                Parameter parData = parList.Items.GetItemByName(v.ID);
                string debugData = "";
                if (parData != null)
                {
                    if (pageParameterList == null || pageParameterList.Contains(v.ID))
                    {
                        Transaction tr = transactionsList.Items.GetItemByName(parData.TransactionName);
                        // Debug.Assert only fires in debug builds; release builds just skip the
                        // parameter when the transaction is missing.
                        Debug.Assert(tr != null, "Transaction could not be found! Parameter:" + parData.Name + "  Transaction:" + parData.TransactionName);
                        if (tr != null)
                        {
                            // Only VVO3 transactions marked as used by the DTM and not commands
                            // are read.
                            if (tr is VvoG3Transaction && tr.UsedByDtm && !tr.IsCommand)
                            {

                                // Find Changecounter with name "ChangeCounterGroup"
                                bool upload = false;
                                // Parameters in a counter group are read when that group's counter
                                // differs. Parameters without a group are read unless they are
                                // allDataLoaded.
                                string changeCounterName = (string)parData.GetPropertyValue("ChangeCounterGroup", "");
                                // A counter name that is not in changeCounters does not trigger a
                                // read by itself.
                                if (changeCounterName != "")
                                {
                                    int idxCC = changeCounters.IndexOf(new ChangeCounter(changeCounterName));
                                    if (idxCC >= 0)
                                    {
                                        if (!(changeCounters[idxCC] as ChangeCounter).IsEqual())
                                        {
                                            debugData = "Upload required for parameter " + parData.Name + " -->CC";
                                            upload = true;
                                        }
                                    }
                                }
                                else
                                {
                                    //no ChangeCounter declared --> upload necessary
                                    if (v.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                                    {
                                        debugData = "Upload required for parameter " + parData.Name + " -->CC==null";
                                        upload = true;
                                    }
                                }

                                //Check upload necessary due device requirement
                                if (v.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                                {
                                    debugData += "Upload required for parameter " + parData.Name + " -->state";
                                    upload = true;
                                }
                                //Check whether the version of the parameter is greater als the version of the device
                                if (!parData.CheckVersion(context.OnlineInfo.FirmwareVersion))
                                    upload = false;
                                ElementProperty pr = null;
                                if (upload)
                                {
                                    pr = parData.PropertyList.GetItemByName("UploadException");
                                }
                                if (pr != null)
                                {
                                    string uploadExceptionStr = pr.GetValue(context, devData, dictionary, "", 0, this.parList).ToString();
                                    // Any UploadException value other than "0" blocks the read in
                                    // normal mode. In non-sync mode the read continues only when a
                                    // constant Dynamic property equals "1".
                                    if (uploadExceptionStr != "0")
                                    {
                                        if (nonSyncMode)
                                        {
                                            //in case of preedit, do not upload all parameters with exepyion during cyclic upload
                                            ElementPropertyConst tempDynamic = (ElementPropertyConst)parData.PropertyList.GetItemByName("Dynamic");
                                            if (tempDynamic != null && tempDynamic.ConstValue != "1")
                                            {
                                                upload = false;
                                            }
                                            if (tempDynamic == null)
                                            {
                                                upload = false;
                                            }
                                        }
                                        else
                                        {
                                            upload = false;
                                        }
                                    }
                                }

                                VvoG3Transaction vvotr = tr as VvoG3Transaction;
                                // test for existing of the transaction by name
                                if (upload)
                                {
                                    Debug.Assert(vvotr != null, "Wrong Transaction for:" + parData.Name);
                                    //look for already existing item with this transactions index
                                    bool CarriageReturnPossible = (parData.PropertyList.GetItemByName("CarriageReturnPossible") as ElementPropertyConst)?.ConstValue == "True";
                                    upDownloadItemP3 item = upDownloadItemP3.FindUiItem(vvotr, temp);
                                    //never create more than one entry for the same transaction
                                    if (item == null)
                                    {
                                        item = new upDownloadItemP3(itemIndex, vvotr, null, context.OnlineInfo.Vvo3ParameterVersion, CarriageReturnPossible);
                                        temp.Add(item);
                                        itemIndex++;
                                    }
                                    string postReadAction = (string)parData.GetPropertyValue("PostReadAction", "");
                                    if (postReadAction != "")
                                    {
                                        if (!postReadActions.Contains(postReadAction))
                                        {
                                            postReadActions.Add(postReadAction);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return temp;
        }


        /// <summary>
        /// Marks loaded variables as defaultData when their counter group has changed, so the next
        /// item list reads them again. Variables without a group, with an unknown group or not yet
        /// loaded keep their status.
        /// </summary>
        public static void SetStateForUnknownParameter(InstanceVariables devData, Parameters parList, ChangeCounterArrayList changeCounters)
        {
            foreach (InstanceVariable v in devData.Variables)
            {
                Parameter parData = parList.Items.GetItemByName(v.ID);
                if (parData != null)
                {
                    if (v.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    {
                        string changeCounterName = (string)parData.GetPropertyValue("ChangeCounterGroup", "");
                        if (changeCounterName != "")
                        {
                            int idxCC = changeCounters.IndexOf(new ChangeCounter(changeCounterName));
                            if (idxCC >= 0)
                            {
                                if (!(changeCounters[idxCC] as ChangeCounter).IsEqual())
                                {
                                    v.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                                }
                            }
                        }
                    }
                }
            }
        }

        //ERM-78361
        protected virtual void checkChangeCounterAfterDownload()
        {
            //used to debug why a parameter upload has been started after a upload or a correction download
            bool CCresult = true;   //just check error output or press debug

            if (CCresult)
            {
                string ccInformation = "ChangeCounter Check after download";
                for (int idx = 0; idx < changeCounters.Count; idx++)
                {
                    ChangeCounter cc = (ChangeCounter)changeCounters[idx];
                    if (cc.CounterInstance != cc.CounterDevice)
                    {
                        if (devData.GetVariable(cc.Name).Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                        {
                            ccInformation += "\n CC: " + cc.Name + " expected: " + cc.CounterInstance.ToString() + " actual: " + cc.CounterDevice.ToString();
                            CCresult = false;
                        }
                    }
                }
                if (!CCresult)
                    Debug.WriteLine(ccInformation, context.OnlineInfo.DeviceName);
            }
        }


        //SIL Washing
        public static void CopyDataFromIdentInfo(InstanceVariables variables, DtmContext context)
        {
            // The null-conditional calls skip variables this device description lacks.
            // SubDeviceType is dereferenced directly, so that variable must exist.
            variables.GetVariable("FirmwareVersion")?.SetOnlineValue(context.OnlineInfo.FirmwareVersion.ToString());

            //Setting of the current value marks the variables with status 2, set them back to 1 in because there was no upload performed
            if (variables.GetVariable("DeviceSoftwareVersionAscii_VersionInfoAscii") != null)
                variables.GetVariable("DeviceSoftwareVersionAscii_VersionInfoAscii").Status = InstanceVariables.InstanceDataStatusTypes.defaultData;                               //just in case that the device is not downloaded a second time
            if (variables.GetVariable("SerialNumberAscii_SerialNumberAscii") != null)
                variables.GetVariable("SerialNumberAscii_SerialNumberAscii").Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
            // SubDeviceType is marked as loaded although no value is written to it here.
            variables.GetVariable("SubDeviceType").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;                                                               //just in case that the device is not downloaded a second time

            variables.GetVariable("ApprovalSil")?.SetOnlineValue(context.OnlineInfo.SilDevice);

            variables.GetVariable("ApprovalWhg")?.SetOnlineValue(context.OnlineInfo.WhgDevice);

            variables.GetVariable("DeviceName")?.SetOnlineValue(context.OnlineInfo.DeviceName);

            variables.GetVariable("Serialnumber")?.SetOnlineValue(context.OnlineInfo.SerialNumber);

            variables.GetVariable("DeviceTypeId")?.SetOnlineValue(context.OnlineInfo.FieldbusDeviceId);

            variables.GetVariable("ManufacturerId")?.SetOnlineValue(context.OnlineInfo.FieldbusMfrId);

            // Both spellings of the manufacturer variable receive the same value.
            variables.GetVariable("ManufacturerID")?.SetOnlineValue(context.OnlineInfo.FieldbusMfrId);

            variables.GetVariable("BusTypeId")?.SetOnlineValue(context.OnlineInfo.P3BusTypeId);

            variables.GetVariable("MeasurementPrinciple")?.SetOnlineValue(context.OnlineInfo.P3MeasurementPrinciple);

            variables.GetVariable("DTM_ID")?.SetOnlineValue(context.OnlineInfo.SubDeviceType);

            variables.GetVariable("DeviceRev")?.SetOnlineValue(context.OnlineInfo.P3DeviceRev);

            // The boolean is stored as 1 or 0 in both identification variables.
            variables.GetVariable("IsSpareElectronics")?.SetOnlineValue(context.OnlineInfo.IsSpareElectronics ? 1 : 0);
            variables.GetVariable("DeviceIdentification2_IsSpareElectronics")?.SetOnlineValue(context.OnlineInfo.IsSpareElectronics ? 1 : 0);
        }

        /// <summary>
        /// returns the Result if a special upload was succesfully
        /// </summary>
        /// <returns></returns>
        internal List<InstanceVariable> GetLoadedParameter()
        {
            // Outside FDT3 page mode the list stays empty. Otherwise it holds page variables that
            // are now allDataLoaded, in page list order.
            var lst = new List<InstanceVariable>();
            if (isFdt3UiUpload)
            {
                foreach (string varName in pageParameterList)
                {
                    var varPar = devData.GetVariable(varName);
                    if (varPar != null)
                    {
                        if (varPar.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                        {
                            lst.Add(varPar);
                        }
                    }
                }
            }

            return lst;
        }
    }
}
