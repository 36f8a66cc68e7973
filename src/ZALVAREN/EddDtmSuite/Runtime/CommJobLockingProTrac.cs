/*
 * Runs the device lock, unlock and SIL verification procedure as a state machine that advances one
 * step each time doJob is called. The constructor reads the requested action and PIN from the
 * job's XML data and keeps the lock state in force at start. Each step either builds a new
 * CommPacket (upload or download of an indexed device parameter) or polls the current one with
 * PollAsync, and moves on only after it completes. Depending on the action and the lock state, the
 * PIN is written, the new lock state is read back until it settles, and verification texts are
 * loaded. The final lock state is then read again. GetSpecificData packs the collected state,
 * counts and texts into a CsrLocking result, and Release frees whichever packet is current.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using Jigfdt;
using System.Xml;
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Prottrac Lockingverfahren
	/// </summary>
    public class CommJobLockingProTrac: CommJob
    {
        /// <summary>
        /// Current step of the state machine; doJob reads it once per call and usually sets the
        /// next value before returning.
        /// </summary>
        private States state = States.notStarted;

        /// <summary>
        /// Requested operation from the job XML; it selects between the verificationFailed path and
        /// the PIN path, and decides which result arrays GetSpecificData fills and whether
        /// VariablesChanged reports true.
        /// </summary>
        private SilFunctions.Actions action;
        private int pin;
        private bool verifyResult;
        private bool actionSuccessful;
        private DtmContext context;
        /// <summary>
        /// Lock state reported to the caller. It starts as the state at construction and is
        /// overwritten by the final read in waitReloadState, so an error before that step reports
        /// the original state.
        /// </summary>
        private DtmContext.DeviceLockStates silState;

        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;

        private int verificationTextCount;
        private string verificationStringConstant;
        private ArrayList verificationName;
        private ArrayList verificationValue;
        private string verificationSnr;
        private ArrayList verificationParamId;

        private ArrayList nonSilName;
        private ArrayList nonSilValue;
        private ArrayList nonSilParamId;
        private int nonSilTextCount;

        private int commStatus;
        /// <summary>
        /// Packet currently in flight. Each new step replaces it, so only the last packet is polled
        /// and released.
        /// </summary>
        private CommPacket comm;

        private SpecialCommFunctionPinProTrac changePin;
        /// <summary>
        /// Limits how long the settle loops in checkAction and waitCheckVerifyState keep re-reading
        /// the lock state; it is restarted before each loop begins.
        /// </summary>
        TimeoutCheck timeout;
        /// <summary>
        /// Running counters for the first two parts of the 0xC7 index used in loadText and
        /// loadNonSilText; lowByte runs from 1 to 254 and then wraps to 1 while highByte increases.
        /// </summary>
        int lowByte = 1;
        int highByte = 0;

        string verificationStringParam = "";
        string verificationStringValue = "";
        string verificationStringParamId = "";
        string nonSilStringParam = "";
        string nonSilStringValue = "";
        string nonSilStringParamId = "";

        /// <summary>
        /// Setzt Initiale Daten und Parameter.
        /// </summary>
        /// <param name="initData">Job-Request-Daten.</param>
        /// <param name="commServer">ComunicationManager.</param>
        /// <param name="context">DTMContext.</param>
        /// <param name="devData">Datenbank Referenz.</param>
        /// <param name="parList">Parameter Referenz.</param>
        /// <param name="transactionsList">Transaktions Referenz.</param>
        /// <param name="dictionary">Textprovider.</param>
        public CommJobLockingProTrac(JobRequestData initData, NetCommWrapper commServer, DtmContext context, InstanceVariables devData, Parameters parList, Transactions transactionsList, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            // Fixes the job type and puts the machine at its first step before any data is parsed.
            this.jobType = JobTypes.lockingProTrac;
            state = States.notStarted;

            this.context = context;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;

            // SpecificData must be well-formed XML with action and pin attributes on its root; a
            // missing or non-numeric action makes int.Parse throw and the job is never built.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(initData.SpecificData);

            action = (SilFunctions.Actions)int.Parse(doc.DocumentElement.GetAttribute("action"));
            pin = DtmMethodsBase.IntParse(doc.DocumentElement.GetAttribute("pin"));
            // Only the exact string "1" counts as true; any other value or a missing attribute
            // gives false.
            verifyResult = doc.DocumentElement.GetAttribute("verifyResult") == "1";
            // Snapshot of the lock state so that GetSpecificData has a value even when the job
            // fails before the state is re-read.
            silState = context.OnlineInfo.LockState;
            timeout = new TimeoutCheck(60);

        }

        #region JobHandling
        /// <summary>
        /// Starten des Jobs.
        /// </summary>
        protected override void doJob()
        {
            // A release request ends the job on the next call with a "Canceled" error, whatever
            // step it was in.
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else
                switch (state)
                {
                    case States.notStarted:
                        // Registers the progress steps that later steps report against; the start
                        // lock state decides which steps exist and their weights, for example
                        // parameterizationSIL gets waitLockUnlock with 5 and checkAction with 40.
                        switch (context.OnlineInfo.LockState)
                        {
                            case DtmContext.DeviceLockStates.parameterizationNotSIL:
                            case DtmContext.DeviceLockStates.lockedNotSIL:
                            case DtmContext.DeviceLockStates.safeOperatingModeSIL:
                                progressData.AddStep((int)States.waitLockUnlock, 50, dictionary.Text("jdoe_sId_585"));
                                break;
                            case DtmContext.DeviceLockStates.parameterizationSIL:
                                progressData.AddStep((int)States.waitLockUnlock, 5, dictionary.Text("jdoe_sId_585"));
                                progressData.AddStep((int)States.checkAction, 40, dictionary.Text("jdoe_sId_586"));
                                break;
                            case DtmContext.DeviceLockStates.verifySIL:
                                // In verifySIL the progress step depends on the action: a failed
                                // verification reports on waitingVerifyFail, any other action on
                                // checkAction.
                                if (action == SilFunctions.Actions.verificationFailed)
                                    progressData.AddStep((int)States.waitingVerifyFail, 40, dictionary.Text("jdoe_sId_588"));
                                else
                                    progressData.AddStep((int)States.checkAction, 40, dictionary.Text("jdoe_sId_587"));
                                break;
                        }

                        // verificationFailed skips the PIN entirely and goes straight to the failure
                        // write. All other actions first pass through checkPin.
                        if (action == SilFunctions.Actions.verificationFailed)
                            state = States.verifyFail;
                        else
                            state = States.checkPin;

                        break;
                    case States.checkPin:
                        // waitLockUnlock is the default next step, used by the direct PIN write;
                        // the switch below overrides it for the other lock states.
                        state = States.waitLockUnlock;
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // The PIN path depends on the current lock state. A device in
                        // lockedNotSIL or safeOperatingModeSIL receives the PIN with index "2" directly. A
                        // device in parameterizationNotSIL or parameterizationSIL first runs the separate PIN job. A
                        // device in verifySIL skips the PIN and checks the verify state.
                        switch (context.OnlineInfo.LockState)
                        {
                            case DtmContext.DeviceLockStates.lockedNotSIL:
                            case DtmContext.DeviceLockStates.safeOperatingModeSIL:
                                // Direct PIN path: one download of parameter 0xD4 with index "2"
                                // and the PIN as its value, which waitLockUnlock then polls.
                                comm.AddParameter(1, 0xD4, true, IndexBytes("2"));
                                comm.SetData(1, pin);
                                break;
                            case DtmContext.DeviceLockStates.parameterizationNotSIL:
                            case DtmContext.DeviceLockStates.parameterizationSIL:
                                // The separate PIN job is built here and driven from waitWritePin.
                                // The download packet created above is kept and filled only after
                                // that job succeeds.
                                changePin = new SpecialCommFunctionPinProTrac(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList, pin);
                                state = States.waitWritePin;
                                break;
                            case DtmContext.DeviceLockStates.verifySIL:
                                // Restarts the timeout because checkVerifyState begins a settle
                                // loop that may repeat until it runs out.
                                timeout = new TimeoutCheck(60);
                                state = States.checkVerifyState;
                                break;
                        }
                        break;
                    case States.waitWritePin:
                        // Advances the PIN job by one step per call; nothing else happens until it
                        // reports done.
                        changePin.DoJob();
                        if (changePin.CommFunctionState == JobStates.done)
                        {
                            if (changePin.CommStatus == 0)
                            {
                                // On success the PIN goes into the packet created in checkPin,
                                // this time with index "0" of 0xD4, and waitLockUnlock sends it.
                                comm.AddParameter(1, 0xD4, true, IndexBytes("0"));
                                comm.SetData(1, pin);
                                state = States.waitLockUnlock;
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.waitLockUnlock:
                        // Progress is reported against the step id of waitLockUnlock, which
                        // notStarted registered for every lock state it handles.
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        // PollAsync returns false while the transfer is still running, so the step
                        // is simply repeated on the next call.
                        if (comm.PollAsync())
                        {

                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // A successful write does not yet prove that the lock state
                                // changed. initAction reads the state back to confirm it, within
                                // the 60 second timeout started here.
                                timeout = new TimeoutCheck(60);
                                state = States.initAction;
                            }
                            else
                            {
                                lastError = dictionary.Text("jdoe_sId_270");
                                state = States.doneError;
                            }

                        }
                        break;
                    case States.initAction:
                        // Each pass of the settle loop builds a fresh upload packet for 0xD3 index
                        // "0", because the previous packet has already completed.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameter(1, 0xD3, true, IndexBytes("0"));

                        state = States.checkAction;
                        break;
                    case States.checkAction:
                        // Reached both from initAction and directly, so the packet polled here is
                        // always the read of 0xD3 set up just before.
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // A lock-state value of 4 is treated as not yet settled. The read
                                // is repeated through initAction until the 60 second timeout
                                // runs out.
                                if (comm.GetDataInt(1) != 4)
                                {
                                    ProTracFunctions func = new ProTracFunctions();
                                    // Converts the raw device value to a lock state; the result
                                    // also depends on the ApprovalSil variable, so the same raw
                                    // value can map differently on devices with different approval
                                    // settings.
                                    DtmContext.DeviceLockStates locking = func.MappingDeviceLockStatesToP3(comm.GetDataInt(1), devData.GetVariable("ApprovalSil").ValueInt);

                                    // If the mapped state equals the state the context still
                                    // holds, the write had no visible effect and the job fails
                                    // with text 7808.
                                    if (context.OnlineInfo.LockState == locking)
                                    {
                                        lastError = dictionary.Text("7808");
                                        state = States.doneError;
                                    }
                                    else
                                        switch (locking)
                                        {
                                            // Any change into one of these four states counts as
                                            // success and goes straight to the final state read.
                                            case DtmContext.DeviceLockStates.parameterizationNotSIL:
                                            case DtmContext.DeviceLockStates.lockedNotSIL:
                                            case DtmContext.DeviceLockStates.parameterizationSIL:
                                            case DtmContext.DeviceLockStates.safeOperatingModeSIL:
                                                actionSuccessful = true;
                                                state = States.reloadState;
                                                break;
                                            // Entering verifySIL succeeds as well, but first the
                                            // verification data must be loaded, starting with the
                                            // string constant.
                                            case DtmContext.DeviceLockStates.verifySIL:
                                                actionSuccessful = true;
                                                state = States.loadStringConstant;
                                                break;
                                        }
                                }
                                else
                                {
                                    if (timeout.TimeOver)
                                    {
                                        lastError = dictionary.Text("7808");
                                        state = States.doneError;
                                    }
                                    else
                                        state = States.initAction;
                                }
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.loadStringConstant:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // Reads 0xC9 index "0" as a string and keeps it for the VerifySilConstant
                        // field of the result.
                        comm.AddParameter(1, 0xC9, true, IndexBytes("0"));
                        state = States.waitLoadStringConstant;
                        break;
                    case States.waitLoadStringConstant:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {

                                verificationStringConstant = comm.GetDataString(1);
                                state = States.setLanguage;
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.setLanguage:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameter(1, 0xE3, true, IndexBytes("0"));

                        // The language written to 0xE3 is chosen by comparing the current locale
                        // id with 0x0407; any other locale gets the second fixed string.
                        if (dictionary.CurrentLanguage.LocaleId == 0x0407)
                            comm.SetData(1, "49");
                        else
                            comm.SetData(1, "44");

                        state = States.waitSetLanguage;
                        break;
                    case States.waitSetLanguage:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // After the language write completes, one upload reads two values
                                // at once: 0xC8 index "3" as parameter 1 (text count) and 0xC9
                                // index "1" as parameter 2 (serial number).
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameter(1, 0xC8, true, IndexBytes("3"));
                                comm.AddParameter(2, 0xC9, true, IndexBytes("1"));
                                state = States.waitLoadInfo;
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.waitLoadInfo:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // An empty count string is read as zero; any other non-numeric
                                // text makes int.Parse throw.
                                if (comm.GetDataString(1) != "")
                                    verificationTextCount = int.Parse(comm.GetDataString(1));
                                else
                                    verificationTextCount = 0;
                                verificationSnr = comm.GetDataString(2);
                                
                                // The lists are created even when the count is zero, so later code
                                // sees empty lists rather than null on this path.
                                verificationName = new ArrayList();
                                verificationValue = new ArrayList();
                                verificationParamId = new ArrayList();

                                // With no texts to read, the name and value step is skipped and
                                // the non-SIL info is loaded next.
                                if (verificationTextCount == 0)
                                {
                                    actionSuccessful = true;
                                    state = States.loadInfoNonSil;
                                }
                                else
                                    state = States.loadText;
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.loadText:
                        // i is declared in this case but is in scope for the whole switch, so the
                        // later cases that use it assign it first.
                        int i = 0;
                        // All texts are requested in one packet with three parameters per text,
                        // numbered from 0. For a count of 2 the indices are "1,0,0,3", "1,0,1,3",
                        // "1,0,2,3", "2,0,0,3", "2,0,1,3", "2,0,2,3" on parameters 0 to 5.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        for (int x = 1; x <= verificationTextCount; x++)
                        {
                            for (int y = 0; y <= 2; y++)
                            {
                                // When lowByte reaches 255 it wraps to 1 and highByte increases,
                                // so the 255th text uses "1,1,y,3".
                                if (lowByte == 255)
                                {
                                    lowByte = 1;
                                    highByte = highByte + 1;
                                }

                                // Starts from the field initial values 1 and 0, since this step
                                // runs at most once per job and does not reset them.
                                comm.AddParameter(i, 0xC7, true, IndexBytes(lowByte + "," + highByte + "," + y + "," + "3"));
                                i = i + 1;
                            }
                            lowByte = lowByte + 1;
                        }
                        state = States.waitLoadText;
                        break;
                    case States.waitLoadText:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                i = 0;
                                // Results are read in the order they were requested: for each
                                // text, y=0 is taken as the name, y=1 as the value and y=2 as the
                                // parameter id, so parameter 3k to 3k+2 belong to text k.
                                for (int x = 1; x <= verificationTextCount; x++)
                                {
                                    verificationStringParam = comm.GetDataString(i);
                                    verificationName.Add(verificationStringParam);
                                    i = i + 1;

                                    verificationStringValue = comm.GetDataString(i);
                                    verificationValue.Add(verificationStringValue);
                                    i = i + 1;

                                    verificationStringParamId = comm.GetDataString(i);
                                    verificationParamId.Add(verificationStringParamId);
                                    i = i + 1;
                                }

                                state = States.loadInfoNonSil;
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.loadInfoNonSil:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // The non-SIL count comes from 0xC8 index "5" and is read as an integer,
                        // unlike the verification count, which is parsed from a string.
                        comm.AddParameter(1, 0xC8, true, IndexBytes("5"));
                        state = States.waitLoadInfoNonSil;
                        break;
                    case States.waitLoadInfoNonSil:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {

                                nonSilTextCount = comm.GetDataInt(1);

                                nonSilName = new ArrayList();
                                nonSilValue = new ArrayList();
                                nonSilParamId = new ArrayList();

                                // A zero count skips the text read and goes directly to the final
                                // state read.
                                if (nonSilTextCount == 0)
                                {
                                    actionSuccessful = true;
                                    state = States.reloadState;
                                }
                                else
                                    state = States.loadNonSilText;

                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.loadNonSilText:
                        // The counters are reset here because loadText has already advanced them
                        // for the verification texts.
                        lowByte = 1;
                        highByte = 0;
                        i = 0;
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        for (int x = 1; x <= nonSilTextCount; x++)
                        {
                            for (int y = 0; y <= 2; y++)
                            {
                                if (lowByte == 255)
                                {
                                    lowByte = 1;
                                    highByte = highByte + 1;
                                }

                                // Same index layout as loadText, but with last part "5"; for a
                                // count of 1 the indices are "1,0,0,5", "1,0,1,5" and "1,0,2,5".
                                comm.AddParameter(i, 0xC7, true, IndexBytes(lowByte + "," + highByte + "," + y + "," + "5"));
                                i = i + 1;
                            }
                            lowByte = lowByte + 1;
                        }
                        state = States.waitLoadNonSilText;
                        break;
                    case States.waitLoadNonSilText:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                i = 0;
                                // Uses the same three-parameters-per-text order as waitLoadText.
                                for (int x = 1; x <= nonSilTextCount; x++)
                                {
                                    nonSilStringParam = comm.GetDataString(i);
                                    nonSilName.Add(nonSilStringParam);
                                    i = i + 1;

                                    nonSilStringValue = comm.GetDataString(i);
                                    nonSilValue.Add(nonSilStringValue);
                                    i = i + 1;

                                    nonSilStringParamId = comm.GetDataString(i);
                                    nonSilParamId.Add(nonSilStringParamId);
                                    i = i + 1;
                                }

                                state = States.reloadState;
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.reloadState:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // The final read uses parameter id 2, and waitReloadState reads parameter
                        // 2 to match.
                        comm.AddParameter(2, 0xD3, true, IndexBytes("0"));
                        state = States.waitReloadState;
                        break;
                    case States.waitReloadState:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                ProTracFunctions func = new ProTracFunctions();
                                // The mapped result becomes the state reported by GetSpecificData.
                                silState = func.MappingDeviceLockStatesToP3(comm.GetDataInt(2), devData.GetVariable("ApprovalSil").ValueInt);
                                switch (silState)
                                {
                                    case DtmContext.DeviceLockStates.safeOperatingModeSIL:
                                        break;

                                    case DtmContext.DeviceLockStates.verifySIL:
                                        // For verifySIL an XML summary is built with the serial
                                        // number, the SubDeviceType variable, the text count, and
                                        // one child per text under SafeParams and NoneSilParams.
                                        XmlDocument doc = new XmlDocument();
                                        doc.LoadXml("<Verification/>");
                                        doc.DocumentElement.SetAttribute("Snr", verificationSnr);
                                        doc.DocumentElement.SetAttribute("DtmId", devData.GetVariable("SubDeviceType").ValueStr);
                                        doc.DocumentElement.SetAttribute("TextCount", verificationTextCount.ToString());

                                        XmlElement item = doc.CreateElement("SafeParams");
                                        doc.DocumentElement.AppendChild(item);
                                        item = (XmlElement)doc.SelectSingleNode("Verification/SafeParams");

                                        // With a count of zero the loop does not run, so the lists
                                        // are not read on paths that never created them.
                                        for (i = 0; i < verificationTextCount; i++)
                                        {
                                            // Child names and Id attributes are zero-padded to
                                            // three digits: text 7 becomes element Id007 with Id
                                            // "007".
                                            XmlElement item1 = doc.CreateElement("Id" + (i).ToString("000"));
                                            item1.SetAttribute("Id", i.ToString("000"));
                                            item1.SetAttribute("ParamId", verificationParamId[i].ToString());
                                            item1.SetAttribute("Name", verificationName[i].ToString());
                                            item1.SetAttribute("Value", verificationValue[i].ToString());
                                            item.AppendChild(item1);
                                        }

                                        item = doc.CreateElement("NoneSilParams");
                                        doc.DocumentElement.AppendChild(item);
                                        item = (XmlElement)doc.SelectSingleNode("Verification/NoneSilParams");

                                        for (i = 0; i < nonSilTextCount; i++)
                                        {
                                            XmlElement item1 = doc.CreateElement("Id" + (i).ToString("000"));
                                            item1.SetAttribute("Id", i.ToString("000"));
                                            item1.SetAttribute("ParamId", nonSilParamId[i].ToString());
                                            item1.SetAttribute("Name", nonSilName[i].ToString());
                                            item1.SetAttribute("Value", nonSilValue[i].ToString());
                                            item.AppendChild(item1);
                                        }

                                        break;
                                }
                                // Any successful read ends the job as done, whatever state it maps
                                // to.
                                state = States.doneOK;
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }

                        }
                        break;
                    case States.checkVerifyState:
                        // The verify-state check reads 0xD3 index "0", the same value as the
                        // settle loop after a lock write.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameter(1, 0xD3, true, IndexBytes("0"));
                        state = States.waitCheckVerifyState;
                        break;
                    case States.waitCheckVerifyState:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // Value 4 means the state has not settled yet. The state is
                                // re-read until the timeout, which checkPin started, runs out.
                                if (comm.GetDataInt(1) != 4)
                                {
                                    ProTracFunctions func = new ProTracFunctions();

                                    DtmContext.DeviceLockStates locking = func.MappingDeviceLockStatesToP3(comm.GetDataInt(1), devData.GetVariable("ApprovalSil").ValueInt);

                                    // The job continues only if the device is still in verifySIL;
                                    // any other settled state fails with text 7808.
                                    if (locking == DtmContext.DeviceLockStates.verifySIL)
                                    {
                                        state = States.setVerifyAndLock;
                                    }
                                    else
                                    {
                                        lastError = dictionary.Text("7808");
                                        state = States.doneError;
                                    }
                                }
                                else
                                {
                                    if (timeout.TimeOver)
                                    {
                                        lastError = dictionary.Text("7808");
                                        state = States.doneError;
                                    }
                                    else
                                        state = States.checkVerifyState;
                                }
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.setVerifyAndLock:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // Confirms verification by writing "1" to 0xD4 index "1". waitLockUnlock
                        // then polls it and starts the normal settle loop through initAction and
                        // checkAction.
                        comm.AddParameter(1, 0xD4, true, IndexBytes("1"));
                        comm.SetData(1, "1");
                        state = States.waitLockUnlock;
                        break;
                    case States.verifyFail:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // The failure write goes to 0xD3 index "1" with the value "1"; no PIN is
                        // sent on this path.
                        comm.AddParameter(1, 0xD3, true, IndexBytes("1"));
                        comm.SetData(1, "1");
                        state = States.waitingVerifyFail;
                        break;
                    case States.waitingVerifyFail:
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // A completed failure write counts as success without a settle
                                // loop, and the final state read follows.
                                actionSuccessful = true;
                                state = States.reloadState;
                            }
                            else
                            {
                                // Unlike the other error steps, this message adds the packet's own
                                // error text after the generic text 104.
                                lastError = dictionary.Text("104") + ": " + comm.GetErrorText();
                                state = States.doneError;
                            }

                        }
                        break;
                    case States.doneError:
                        // Both end steps set progress to 100 and jobDone. They are entered on the
                        // call after the step that chose them, so a job needs one more doJob call
                        // after the last transfer.
                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = false;
                        jobDone = true;
                        break;
                    case States.doneOK:
                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = true;
                        jobDone = true;
                        break;

                }
        }

        /// <summary>
        /// Loeschen des Jobs.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }

        }

        /// <summary>
        /// Liefert die Daten des Jobs.
        /// </summary>
        /// <param name="res">Job-Ergebnisklasse.</param>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // Action is always copied, so the caller sees which request the result belongs to even
            // on failure.
            CsrLocking loc = new CsrLocking();
            loc.Action = this.action;
            // commStatus holds the status of the last packet that was polled; a job that ended in
            // error reports no success even when that packet succeeded.
            if (commStatus == 0 && state != States.doneError)
            {
                loc.Success = this.actionSuccessful;
                loc.State = this.silState;
                loc.VerifySilConstant = this.verificationStringConstant;
                loc.VerifySilCounts = this.verificationTextCount.ToString();
                loc.VerifyCounts = this.nonSilTextCount.ToString();
                loc.DeviceSnr = this.verificationSnr;
                res.SpecificData = loc;
                res.Success = 1;

                // Name and value arrays are handed out only for the verification action.
                if (action == SilFunctions.Actions.verification)
                {
                    if (verificationName != null && verificationValue != null)
                    {
                        // All four arrays are sized from the lists; the non-SIL lists are created
                        // in waitLoadInfoNonSil, which also runs when the verification count is
                        // zero.
                        loc.VerifyName = new string[verificationName.Count];
                        loc.VerifyValue = new string[verificationValue.Count];
                        loc.NoneSilName = new string[nonSilName.Count];
                        loc.NoneSilValue = new string[nonSilValue.Count];

                        // Copying is done only when both name and value lists are non-empty, so an
                        // empty list leaves a zero-length array.
                        if (verificationName.Count > 0 && verificationValue.Count > 0)
                        {
                            verificationName.CopyTo(loc.VerifyName);
                            verificationValue.CopyTo(loc.VerifyValue);
                        }

                        if (nonSilName.Count > 0 && nonSilValue.Count > 0)
                        {
                            nonSilName.CopyTo(loc.NoneSilName);
                            nonSilValue.CopyTo(loc.NoneSilValue);
                        }
                    }
                }
            }
            else
            {
                loc.Success = false;
                res.SpecificData = loc;
                // The error info carries the last packet status as text together with the last
                // error message, which may be "Canceled" or a dictionary text.
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
                res.Success = 0;
            }
        }
        /// <summary>
        /// Liefert die Variablen eines Jobs.
        /// </summary>
        /// <returns>Variablen Table.</returns>
        public override InstanceVariables GetVariables()
        {
            // Returns the same variable table that was passed in; the job reads ApprovalSil and
            // SubDeviceType from it.
            return devData;
        }

        /// <summary>
        /// Prüft ob sich Variablen geändert haben.
        /// </summary>
        public override bool VariablesChanged
        {
            get
            {
                // Only Lock and unlock report changed variables. Verify actions leave the variable
                // table as it is.
                return action == SilFunctions.Actions.lockNotSil || action == SilFunctions.Actions.unlock;
            }
        }
        #endregion

        #region private enum

        /// <summary>
        /// Numeric values double as progress step ids: notStarted registers steps with (int)States
        /// values, and the polling steps look them up with (int)state. Renumbering a state changes
        /// its id consistently on both sides.
        /// </summary>
        private enum States
        {
            notStarted = 0,
            checkPin = 1,
            waitWritePin = 2,
            waitLockUnlock = 3,
            initAction = 4,
            checkAction = 5,
            reloadState = 6,
            waitReloadState = 7,
            loadStringConstant = 8,
            waitLoadStringConstant = 9,
            setLanguage = 10,
            waitSetLanguage = 11,
            waitLoadInfo = 12,
            loadText = 13,
            waitLoadText = 14,
            loadInfoNonSil = 15,
            waitLoadInfoNonSil = 16,
            loadNonSilText = 17,
            waitLoadNonSilText = 18,
            checkVerifyState = 19,
            waitCheckVerifyState = 20,
            setVerifyAndLock = 21,
            verifyFail = 22,
            waitingVerifyFail = 23,
            doneOK = 24,
            doneError = 25
        }
        #endregion
    }
}
