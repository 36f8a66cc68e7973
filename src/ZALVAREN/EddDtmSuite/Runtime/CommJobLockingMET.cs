/*
 * Runs a device lock, unlock, verification or verification-failed request as a polled state
 * machine: each doJob call advances one step, either queuing a download or upload packet or
 * waiting across later calls until PollAsync reports it finished. The constructor reads the
 * action, PIN and verify flag from the request XML. doJob then may switch simulation off, writes
 * the PIN or verify flag, reads the lock state back and, for a verifySIL outcome, loads a string
 * constant, sets the text language and uploads up to six verification lines. The setSimuOff and
 * setSimuSilOff helpers share the StateInitialized flag and the comm packet, so doJob clears the
 * flag between them. Fields carry the current packet, its status and the loaded texts between
 * calls, and GetSpecificData packs them into a CsrLocking result once the job is done.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// State lives in fields because doJob is re-entered once per step; locals such as
    /// commandCounter start over on every call.
    /// </summary>
    public class CommJobLockingMET : CommJob
    {
        /// <summary>
        /// Current step; doJob runs exactly one case per call, and GetSpecificData treats doneError
        /// as failure even when commStatus is 0.
        /// </summary>
        private States state;
        private SilFunctions.Actions action;
        /// <summary>
        /// Written to sub-index 0 or 2 in checkPin; the verifySIL branch there writes "1" instead,
        /// so the PIN is not sent in that state.
        /// </summary>
        private int pin;
        private bool verifyResult;
        /// <summary>
        /// Set true on every path that reaches reloadState; it stays false after an error or cancel
        /// and is reported as the result's Success.
        /// </summary>
        private bool actionSuccessful;
        /// <summary>
        /// Its OnlineInfo.LockState is read live at several points and gives the state before the
        /// action, while silState ends up holding the state read back after it.
        /// </summary>
        private DtmContext context;
        /// <summary>
        /// Seeded in the constructor and replaced by the mapped state read in waitReloadState;
        /// GetSpecificData reports it only on success.
        /// </summary>
        private DtmContext.DeviceLockStates silState;
        private InstanceVariables devData;

        /// <summary>
        /// Passed on to DynValuesMetList whenever the simulation lists are built.
        /// </summary>
        private DeviceDescription.Parameters parList;
        private DeviceDescription.Transactions transactionsList;
        /// <summary>
        /// Number of verification lines reported by the device; loadText caps it at 6, and the
        /// capped value is what the reads, the XML and GetSpecificData use.
        /// </summary>
        private int verificationTextCount;
        private string verificationSnr;
        private string verificationStringConstant;

        /// <summary>
        /// Refilled as new lists in waitLoadInfo so each load starts empty; they stay empty when
        /// the device reports zero lines.
        /// </summary>
        private ArrayList verificationName = new ArrayList();
        private ArrayList verificationValue = new ArrayList();
        /// <summary>
        /// Has no list until waitLoadInfo creates one, which always happens before loadText can
        /// run.
        /// </summary>
        private ArrayList verificationParamId;
        private string verificationStringParam = "";
        private string verificationStringValue = "";
        private string verificationStringParamId = "";
        /// <summary>
        /// Running address of the next text line: lowByte starts at 1 and wraps from 255 back to 1
        /// with highByte raised by one. As fields they keep counting if loadText runs again on the
        /// same job.
        /// </summary>
        private int lowByte = 1;
        private int highByte = 0;



        /// <summary>
        /// Status of the last finished packet, where 0 means success; GetSpecificData requires 0
        /// for a success result and puts the value into the error info otherwise.
        /// </summary>
        private int commStatus;

        /// <summary>
        /// The one packet in flight; each state that builds a new packet replaces it, and Release
        /// frees whichever is current.
        /// </summary>
        private CommPacket comm;

        /// <summary>
        /// Splits setSimuOff and setSimuSilOff into a build call followed by poll calls; doJob
        /// resets it after each one finishes so the next helper builds its own packet.
        /// </summary>
        private bool StateInitialized = false;
        /// <summary>
        /// The numeric values of the wait states also serve as progress-step ids for AddStep and
        /// GetProgressInfo.
        /// </summary>
        private enum States
        {
            notStarted,
            setSimulation,
            setSimulationSil,
            checkPin,
            waitLockUnlock,
            checkAction,
            waitLock,
            reloadState,
            waitReloadState,
            loadStringConstant,
            waitLoadStringConstant,
            setLanguage,
            waitSetLanguage,
            waitLoadInfo,
            loadText,
            waitLoadText,
            verifyFail,
            waitingVerifyFail,
            doneOK,
            doneError
           
        }
        /// <summary>
        /// initData.SpecificData must be XML whose root carries action, pin and verifyResult
        /// attributes; int.Parse throws if action is missing or not numeric, and verifyResult is
        /// true only for the exact text "1".
        /// </summary>
        public CommJobLockingMET(JobRequestData initData, NetCommWrapper commServer, DtmContext context, InstanceVariables devData, DeviceDescription.Parameters parList, DeviceDescription.Transactions transactionsList, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.lockingMET;
            state = States.notStarted;
            this.context = context;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(initData.SpecificData);
            action = (SilFunctions.Actions)(int.Parse(doc.DocumentElement.GetAttribute("action")));
            pin = DtmMethodsBase.IntParse(doc.DocumentElement.GetAttribute("pin"));
            verifyResult = (doc.DocumentElement.GetAttribute("verifyResult") == "1");
            silState = context.OnlineInfo.LockState;
        }

        

        /// <summary>
        /// Called repeatedly until jobDone. Build states create a packet and move on at once; wait
        /// states return unchanged until PollAsync reports completion, then check GetCommStatus and
        /// either set up the next packet or go to doneError with a dictionary text as lastError.
        /// </summary>
        protected override void doJob()
        {           
            // A cancel request cuts short any state, including one whose packet is still pending,
            // and ends the job as failed.
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                base.Success = false;
                jobDone = true;
            }
            else
            {
                // Reset to 0 on every call, so a parameter added with ++commandCounter in one call
                // is read back with ++commandCounter in a later call under the same number. For
                // example, waitLockUnlock adds its upload as 1, and checkAction reads
                // GetDataInt(1) on a following call.
                int commandCounter = 0;

                switch (state)
                {
                    // Registers progress weights according to the lock state at start, then picks
                    // the first working state.
                    case States.notStarted:
                        switch (context.OnlineInfo.LockState)
                        {
                            case DtmContext.DeviceLockStates.parameterizationNotSIL:
                            case DtmContext.DeviceLockStates.lockedNotSIL:
                            case DtmContext.DeviceLockStates.safeOperatingModeSIL:

                                progressData.AddStep((int)States.waitLockUnlock, 50, dictionary.Text("delia_sId_585"));
                                break;
                            // parameterizationSIL splits the weight into 5 for the write and 40
                            // for the readback, where the three states above register only the
                            // write step with 50.
                            case DtmContext.DeviceLockStates.parameterizationSIL:
                                progressData.AddStep((int)States.waitLockUnlock, 5, dictionary.Text("delia_sId_585"));
                                progressData.AddStep((int)States.checkAction, 40, dictionary.Text("delia_sId_586"));
                                break;
                            // In verifySIL the registered step depends on the action; any lock
                            // state not listed here registers no step.
                            case DtmContext.DeviceLockStates.verifySIL:
                                if (action == SilFunctions.Actions.verificationFailed)
                                    progressData.AddStep((int)States.waitingVerifyFail, 40, dictionary.Text("delia_sId_588"));
                                else
                                    progressData.AddStep((int)States.checkAction, 40, dictionary.Text("delia_sId_587"));
                                break;
                        }

                        // verificationFailed skips the PIN write and goes straight to its own write.
                        if (action == SilFunctions.Actions.verificationFailed)
                            state = States.verifyFail;
                        else
                        {
                            // Simulation is switched off first only for a SIL device still in
                            // parameterizationSIL; every other case goes straight to the PIN
                            // write.
                            if (context.OnlineInfo.LockState == DtmContext.DeviceLockStates.parameterizationSIL && context.OnlineInfo.SilDevice == 1)
                                state = States.setSimulation;
                            else
                                state = States.checkPin;
                        }
                        break;

                    // setSimuOff returns false on its build call and while its packet is pending,
                    // so this state repeats until that packet finishes.
                    case States.setSimulation:
                        if (setSimuOff())
                        {
                            if (context.OnlineInfo.SilDevice == 1)
                                state = States.setSimulationSil;
                            else
                                state = States.checkPin;
                            // Cleared so the next helper starts with its own build call instead of
                            // polling the finished packet.
                            StateInitialized = false;
                        }
                        break;

                    case States.setSimulationSil:
                        if (setSimuSilOff())
                        {
                            state = States.checkPin;
                            StateInitialized = false;
                        }
                        break;

                    case States.checkPin:
                        // The packet is only queued here; waitLockUnlock polls it on later calls.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // Which sub-index gets the PIN depends on the current lock state. In the
                        // verifySIL state, "1" is written instead of the PIN.
                        switch (context.OnlineInfo.LockState)
                        {
                            case DtmContext.DeviceLockStates.safeOperatingModeSIL:
                                comm.AddParameter(++commandCounter, 4308, true, IndexBytes("2"));
                                comm.SetData(commandCounter, pin);
                                break;
                            case DtmContext.DeviceLockStates.lockedNotSIL:
                                comm.AddParameter(++commandCounter, 4308, true, IndexBytes("2"));
                                comm.SetData(commandCounter, pin);
                                break;
                            case DtmContext.DeviceLockStates.parameterizationNotSIL:
                            case DtmContext.DeviceLockStates.parameterizationSIL:
                                comm.AddParameter(++commandCounter, 4308, true, IndexBytes("0"));
                                comm.SetData(commandCounter, pin);
                                break;
                            case DtmContext.DeviceLockStates.verifySIL:
                                comm.AddParameter(++commandCounter, 4308, true, IndexBytes("1"));
                                comm.SetData(commandCounter, "1");
                                break;
                        }
                        state = States.waitLockUnlock;
                        break;

                    // Progress is refreshed on each poll. On success the comm field is reused for
                    // an upload of the lock state, which checkAction then waits for and reads.
                    case States.waitLockUnlock:                        
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);                       
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameter(++commandCounter, 4307, true, IndexBytes("0"));
                                state = States.checkAction;
                            }
                            else
                            {
                                lastError = dictionary.Text("delia_sId_270");
                                state = States.doneError; ;
                            }
                        }                       
                        break;
                    case States.checkAction:
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);                       
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                ProTracFunctions dtm = new ProTracFunctions();
                                // The raw value read back is mapped to a lock state together with
                                // the ApprovalSil variable.
                                DtmContext.DeviceLockStates mappedState = dtm.MappingDeviceLockStatesToP3(comm.GetDataInt(++commandCounter), devData.GetVariable("ApprovalSil").ValueInt);
                                // An unchanged lock state means the write had no effect, so this
                                // is reported as an error even though the transfer itself
                                // succeeded.
                                if (context.OnlineInfo.LockState == mappedState)
                                {
                                    lastError = dictionary.Text("7808");
                                    state = States.doneError;
                                }
                                else
                                {
                                    switch (mappedState)
                                    {
                                        case DtmContext.DeviceLockStates.parameterizationNotSIL:
                                        case DtmContext.DeviceLockStates.lockedNotSIL:
                                        case DtmContext.DeviceLockStates.parameterizationSIL:
                                        case DtmContext.DeviceLockStates.safeOperatingModeSIL:
                                            actionSuccessful = true;
                                            state = States.reloadState;
                                            break;
                                        // Only the verifySIL outcome goes on to load the
                                        // verification texts. Every other outcome reads the final
                                        // state directly.
                                        case DtmContext.DeviceLockStates.verifySIL:
                                            actionSuccessful = true;
                                            state = States.loadStringConstant;
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }                       
                        break;

                    // The constant loaded here is not used in doJob; it is only returned through
                    // GetSpecificData.
                    case States.loadStringConstant:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameter(++commandCounter, 4297, true, IndexBytes("0"));
                        state = States.waitLoadStringConstant;
                        break;

                    case States.waitLoadStringConstant:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                verificationStringConstant = comm.GetDataString(++commandCounter);
                                state = States.setLanguage;
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError; 
                            }
                        }
                        break;

                    // Sets the language of the texts uploaded next; LocaleId 1031 selects "49" and
                    // every other locale selects "44".
                    case States.setLanguage:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameter(++commandCounter, 4323, true, IndexBytes("0"));
                        if (dictionary.CurrentLanguage.LocaleId == 1031)
                        {
                            comm.SetData(commandCounter, "49");
                        }
                        else
                        {
                            comm.SetData(commandCounter, "44");

                        }
                        state = States.waitSetLanguage;
                        break;

                    case States.waitSetLanguage:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // Once the language is set, one upload fetches both the line count
                                // as 1 and the serial number as 2, read back in that order by
                                // waitLoadInfo.
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameter(++commandCounter, 4296, true, IndexBytes("3"));
                                comm.AddParameter(++commandCounter, 4297, true, IndexBytes("1"));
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
                                // int.Parse throws if the device returns a non-numeric count.
                                // Replacing the three lists keeps names, values and ids from an
                                // earlier load from mixing in.
                                verificationTextCount = int.Parse(comm.GetDataString(++commandCounter));
                                verificationSnr = comm.GetDataString(++commandCounter);
                                verificationName = new ArrayList();
                                verificationValue = new ArrayList();
                                verificationParamId = new ArrayList();

                                // With zero lines there is nothing to load, so the job goes
                                // straight to reading the final state.
                                if (verificationTextCount == 0)
                                {
                                    actionSuccessful = true;
                                    state = States.reloadState;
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

                    // Builds one upload with three parameters per line, numbered from 0, each
                    // addressed as lowByte,highByte,j,3 with j from 0 to 2. For example, with 2
                    // lines and fresh counters the addresses are 1,0,0,3 then 1,0,1,3 then 1,0,2,3
                    // for the first line and 2,0,0,3 then 2,0,1,3 then 2,0,2,3 for the second.
                    case States.loadText:
                        commandCounter = 0;
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // The capped count is also what waitLoadText reads back, so the read loop
                        // matches the parameters built here.
                        if (verificationTextCount > 6)
                            verificationTextCount = 6;


                        for (int i = 1; i <= verificationTextCount; i++)
                        {
                            for (int j = 0; j <= 2; j++)
                            {
                                // Wraps before the address is used, so a low byte of 255 is never
                                // sent.
                                if (lowByte == 255)
                                {
                                    lowByte = 1;
                                    highByte++;
                                }
                                comm.AddParameter(commandCounter, 4295, true, IndexBytes(lowByte.ToString() + "," + highByte.ToString() + "," + j.ToString()+",3"));
                                commandCounter++;
                            }
                            lowByte = lowByte + 1;//increment to every new line
                        }
                        state = States.waitLoadText;
                        break;

                    case States.waitLoadText:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // Reads back in build order: line k, counting from 0, takes its
                                // name from 3k, its value from 3k+1 and its parameter id from
                                // 3k+2.
                                commandCounter = 0;
                                for (int i = 1; i <= verificationTextCount; i++)
                                {
                                    verificationStringParam = comm.GetDataString(commandCounter); //get value
                                    verificationName.Add(verificationStringParam); //store data
                                    commandCounter++;
                                    verificationStringValue = comm.GetDataString(commandCounter); //get value
                                    verificationValue.Add(verificationStringValue); //store data
                                    commandCounter++;
                                    verificationStringParamId = comm.GetDataString(commandCounter); //get value
                                    verificationParamId.Add(verificationStringParamId); //store data
                                    commandCounter++;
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

                    // Index 2 is fixed here and read back with the same fixed index in
                    // waitReloadState, independent of commandCounter.
                    case States.reloadState:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameter(2, 4307, true, IndexBytes("0"));                        
                        state = States.waitReloadState;
                        break;

                    case States.waitReloadState:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                MetScanPrMethods dtm = new MetScanPrMethods();
                                // The mapped state becomes silState for the result; only verifySIL
                                // does extra work, and every listed state then ends in doneOK.
                                silState = dtm.MappingDeviceLockStatesToP3(comm.GetDataInt(2), devData.GetVariable("ApprovalSil").ValueInt);
                                switch (silState)
                                {
                                    case DtmContext.DeviceLockStates.parameterizationNotSIL:
                                        break;
                                    case DtmContext.DeviceLockStates.lockedNotSIL:
                                        break; 

                                    // The XML is built only in the verifySIL state, with one
                                    // child per loaded line named Id000, Id001 and so on.
                                    case DtmContext.DeviceLockStates.verifySIL:
                                        XmlDocument doc = new XmlDocument();
                                        doc.LoadXml("<Verification/>");
                                        // Child i takes the i-th entry of each of the three lists,
                                        // so the lists must hold at least TextCount entries, which
                                        // holds after a load because waitLoadText adds exactly
                                        // that many.
                                        doc.DocumentElement.SetAttribute("Snr", verificationSnr);                                        
                                        doc.DocumentElement.SetAttribute("DtmId", devData.GetVariable("SubDeviceType").ValueStr);
                                        doc.DocumentElement.SetAttribute("TextCount", verificationTextCount.ToString());

                                        XmlElement safeGroup = doc.CreateElement("SafeParams");
                                        doc.DocumentElement.AppendChild(safeGroup);

                                        safeGroup = (XmlElement)doc.SelectSingleNode("Verification/SafeParams");
                                        for (int i = 0; i < verificationTextCount; i++)
                                        {
                                            XmlElement idText = doc.CreateElement("Id" + i.ToString("000"));
                                            idText.SetAttribute("Id", i.ToString("000"));
                                            idText.SetAttribute("ParamId", verificationParamId[i].ToString());
                                            idText.SetAttribute("Name", verificationName[i].ToString());
                                            idText.SetAttribute("Value", verificationValue[i].ToString());
                                            safeGroup.AppendChild(idText);
                                        }
                                        break;

                                    case DtmContext.DeviceLockStates.parameterizationSIL:
                                        break;

                                    case DtmContext.DeviceLockStates.safeOperatingModeSIL:
                                        break;
                                }
                                state = States.doneOK;
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;                                
                            }
                        }
                        break;

                    // Writes "1" to 4307 sub-index 1 in place of a PIN; this path skips the
                    // checkAction comparison and reads the final state after the write.
                    case States.verifyFail:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameter(++commandCounter, 4307, true, IndexBytes("1"));
                        comm.SetData(commandCounter, "1");
                        state = States.waitingVerifyFail;
                        break;
                    case States.waitingVerifyFail: ;
                        // Unlike the other wait states, the error text here also carries the
                        // packet's own error text.
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                actionSuccessful = true;
                                state = States.reloadState;
                            }
                            else
                            {
                                lastError = dictionary.Text("104") + ": " + comm.GetErrorText();
                                state = States.doneError;
                            }
                        }
                        break;

                    // Terminal states: each further call only sets progress to 100, repeats the
                    // result flag and keeps jobDone set.
                    case States.doneError:
                        progress = new ProgressInfo(jobType, "", 100, false);
                        base.Success = false;
                        jobDone = true;
                        break;

                    case States.doneOK:
                        progress = new ProgressInfo(jobType, "", 100, false);
                        base.Success = true;
                        jobDone = true;
                        break;
                }
            }
        }


      

        /// <summary>
        /// Two-phase helper: the first call, with StateInitialized false, builds one download
        /// packet that writes 0 to parameter 75 for each simulated value listed in the DynList XML,
        /// marks itself initialized and returns false. Later calls return true once PollAsync
        /// reports the packet finished. The DynList XML is rebuilt and parsed on every call,
        /// polling calls included.
        /// </summary>
        private bool setSimuOff()
        {
            bool simuStateSet = false;
            int actVariableIndex = 0;
            XmlDocument doc = new XmlDocument();
            DynValuesMetList listSelector = new DynValuesMetList(context, devData, parList, dictionary);
            string aString = listSelector.DynList();
            doc.LoadXml(aString);

            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                // The three characters right after the prefix are parsed as the channel number, so
                // "MST_012" gives 12 and "AB_003" gives 3; Substring or int.Parse throws if the
                // name is too short or those characters are not digits.
                foreach (XmlNode child in doc.DocumentElement.SelectNodes("*"))
                {
                    if (child.Name.StartsWith("MST_"))
                    {
                        int analogInputNumber = int.Parse(child.Name.Substring(4, 3));

                        // For MST_ channels every value element present is written whatever its
                        // simulationEnabled attribute says; the first address part runs 0 to 3 by
                        // element and the last part is 2.
                        XmlElement simuOne = child.SelectSingleNode("MW_phys") as XmlElement;
                        if (simuOne != null)
                        {
                                // The assignment only increments, so the packet's parameters are
                                // numbered 1, 2, 3 and on in the order they are added.
                                comm.AddParameter(actVariableIndex = ++actVariableIndex, 75, true, IndexBytes("0," + analogInputNumber.ToString() + ",2"));
                                comm.SetData(actVariableIndex, 0);
                        }

                        simuOne = child.SelectSingleNode("MW_proz") as XmlElement;
                        if (simuOne != null)
                        {
                                comm.AddParameter(actVariableIndex = ++actVariableIndex, 75, true, IndexBytes("1," + analogInputNumber.ToString() + ",2"));
                                comm.SetData(actVariableIndex, 0);
                        }

                        simuOne = child.SelectSingleNode("MW_linproz") as XmlElement;
                        if (simuOne != null)
                        {
                                comm.AddParameter(actVariableIndex = ++actVariableIndex, 75, true, IndexBytes("2," + analogInputNumber.ToString() + ",2"));
                                comm.SetData(actVariableIndex, 0);
                        }

                        simuOne = child.SelectSingleNode("MW_skal") as XmlElement;
                        if (simuOne != null)
                        {
                                comm.AddParameter(actVariableIndex = ++actVariableIndex, 75, true, IndexBytes("3," + analogInputNumber.ToString() + ",2"));
                                comm.SetData(actVariableIndex, 0);
                        }

                    }

                    if (child.Name.StartsWith("AB_"))
                    {
                        int discreteInputNumber = int.Parse(child.Name.Substring(3, 3));
                        XmlElement simuOne = child.SelectSingleNode("MW_phys") as XmlElement;
                        if (simuOne != null)
                        {
                            // For AB_ and EB_ channels a value is written only when its element
                            // has simulationEnabled equal to "1".
                            if (simuOne.GetAttribute("simulationEnabled") == "1")
                            {
                                comm.AddParameter(actVariableIndex = ++actVariableIndex, 75, true, IndexBytes("0," + discreteInputNumber.ToString()+",3"));
                                comm.SetData(actVariableIndex, 0);
                            }
                        }
                        simuOne = child.SelectSingleNode("MW_schalt") as XmlElement;
                        if (simuOne != null)
                        {
                            if (simuOne.GetAttribute("simulationEnabled") == "1")
                            {                                
                                comm.AddParameter(actVariableIndex = ++actVariableIndex, 75, true, IndexBytes("0," + discreteInputNumber.ToString() + ",3"));
                                comm.SetData(actVariableIndex, 0);
                            }
                        }
                    }

                    if (child.Name.StartsWith("EB_"))
                    {
                        int discreteOuputNumber = int.Parse(child.Name.Substring(3, 3));
                        XmlElement simuOne = child.SelectSingleNode("MW_schalt") as XmlElement;
                        if (simuOne != null)
                        {
                            if (simuOne.GetAttribute("simulationEnabled") == "1")
                            {
                                comm.AddParameter(actVariableIndex = ++actVariableIndex, 75, true, IndexBytes("0," + discreteOuputNumber.ToString() + ",1"));
                                comm.SetData(actVariableIndex, 0);
                            }
                        }
                    }


                }
                StateInitialized = true;
            }
            else
            {
                if (comm.PollAsync())
                {
                    simuStateSet = true;
                }
            }

            return simuStateSet;
        }

        /// <summary>
        /// Same two-phase pattern as setSimuOff, on the same flag and packet field. It writes 0 to
        /// parameter 4171 at address 0,2,2 once for each MST_ child that has an MW_phys element,
        /// and on completion stores the packet status in commStatus before returning true.
        /// </summary>
        private bool setSimuSilOff()
        {
            bool simuSilStateSet = false;
            int actVariableIndex = 0;
            XmlDocument doc = new XmlDocument();
            DynValuesMetList listSelector = new DynValuesMetList(context, devData, parList, dictionary);
            string aString = listSelector.DynList();
            doc.LoadXml(aString);

            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                foreach (XmlNode child in doc.DocumentElement.SelectNodes("*"))
                {
                    if (child.Name.StartsWith("MST_"))
                    {
                        XmlElement simuOne = child.SelectSingleNode("MW_phys") as XmlElement;
                        if (simuOne != null)
                        {
                            comm.AddParameter(actVariableIndex = ++actVariableIndex, 4171, true, IndexBytes("0,2,2"));
                            comm.SetData(actVariableIndex, 0);
                        }
                    }
                }
                StateInitialized = true;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    simuSilStateSet = true;
                }
            }

            return simuSilStateSet;
        }

        /// <summary>
        /// Frees only the packet currently held in comm and does nothing if no packet was ever
        /// built.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// Success needs both a last status of 0 and a state other than doneError; a cancelled job
        /// lands in the failure branch because cancel sets doneError. The failure branch returns
        /// the status and lastError but no lock state or texts.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            CsrLocking dataResult = new CsrLocking();
            dataResult.Action = action;

            if (commStatus == 0 && state != States.doneError)
            {
                dataResult.Success = actionSuccessful;
                dataResult.State = silState;

                dataResult.VerifySilConstant = verificationStringConstant;
                // Reported after the cap of six, or 0 when no texts were loaded.
                dataResult.VerifySilCounts = verificationTextCount.ToString();
                dataResult.DeviceSnr = verificationSnr;

                res.SpecificData = dataResult;

                res.Success = 1;
                                                            
                // Names and values are copied only for the verification action. The arrays are sized to
                // the loaded counts, so they can be empty.
                if (action == SilFunctions.Actions.verification)
                {
                    dataResult.VerifyName = new string[verificationName.Count];                    
                    dataResult.VerifyValue = new string[verificationValue.Count];
                    // The copy runs only when both lists have entries; otherwise the result keeps
                    // zero-length arrays.
                    if (verificationName.Count > 0 && verificationValue.Count > 0)
                    {
                        verificationName.CopyTo(dataResult.VerifyName);
                        verificationValue.CopyTo(dataResult.VerifyValue);
                    }
                    
                }
            }
            else
            {
                dataResult.Success = false;
                res.SpecificData = dataResult;
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
                res.Success = 0;
            }
        }

        public override InstanceVariables GetVariables()
        {
            return devData;
        }

        /// <summary>
        /// Reports a change only for the lockNotSil and lockAndVerify actions; every other action,
        /// verification included, returns false.
        /// </summary>
        public override bool VariablesChanged
        {
            get
            {
                if (action == SilFunctions.Actions.lockNotSil || action == SilFunctions.Actions.lockAndVerify)
                    return true;
                else
                    return false;
              
            }
        }

    }
}
