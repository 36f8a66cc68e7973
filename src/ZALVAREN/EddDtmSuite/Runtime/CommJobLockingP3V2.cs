/*
 * Runs one access-protection job on a device, chosen by an action code from the request XML, such
 * as unlocking, locking with a PIN or changing the SIL PIN, as a state machine. The base CommJob
 * calls doJob repeatedly, and each call does at most one step. Each device exchange uses a pair of
 * states: an init state builds a CommPacket into comm, and the matching waiting state polls it
 * until PollAsync reports completion, then checks GetCommStatus (0 is success, anything else ends
 * in doneError with a dictionary text in lastError). After reading the unlock wait time, the job
 * either sends a PIN hash salted with device salt and random bytes to unlock, or stores a salted
 * PIN hash to lock, optionally followed by uploading SIL and non-SIL verification texts. Most
 * paths end by re-reading the device status, which GetSpecificData packs with the verification
 * data into a CsrLocking result.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
   public class CommJobLockingP3V2 : CommJob
   {
      /// <summary>
      /// Current step of the state machine; done and doneError are the terminal states that set
      /// jobDone.
      /// </summary>
      private States state;
      /// <summary>
      /// Parsed from the request XML; it chooses the branches after the wait-time read, after the
      /// salt upload, in initStartLock and after SetHashTemp, and decides which verification lists
      /// reach the result.
      /// </summary>
      private SilFunctions.Actions action;
      private bool verifyResult;
      private bool actionSuccessful;
      /// <summary>
      /// Sil_Active byte from the status reload, also written into the ApprovalSil instance
      /// variable.
      /// </summary>
      private int silDevice;
      private int connectionState;
      private int connectionBusId;
      private DtmContext context;
      /// <summary>
      /// Starts as the context's current lock state, so a job that ends before the status reload
      /// still reports a state; waitReloadState overwrites it with the device value.
      /// </summary>
      private DtmContext.DeviceLockStates silState;
      private InstanceVariables devData;
      private Parameters parList;
      private Transactions transactionsList;
      /// <summary>
      /// Number of verification texts in the current pass, and the count already read; loadText
      /// uses both for progress.
      /// </summary>
      private int verificationTextCount;
      private int verificationTextNo;
      private string verificationStringConstant;
      private string verificationSnr;
      private string subDeviceTypeId;
      /// <summary>
      /// Both count strings start as "0", so the result carries "0" when verification never runs or
      /// its pass is not reached.
      /// </summary>
      private string verificationTextCountString;
      private string verificationSilTextCountString;
      /// <summary>
      /// Verification lists for the SIL pass and, below, the non-SIL pass. Each trio is created
      /// only when its pass reads the text count, so it stays null if that pass is never reached;
      /// GetSpecificData tests for null.
      /// </summary>
      private ArrayList verificationParamId;
      private ArrayList verificationName;
      private ArrayList verificationValue;
      private ArrayList verificationNonSilParamId;
      private ArrayList verificationNonSilName;
      private ArrayList verificationNonSilValue;
      /// <summary>
      /// Language byte sent with each verification request; the constructor sets a default and the
      /// request step replaces it for one locale id.
      /// </summary>
      private int lan;
      /// <summary>
      /// Salt uploaded from the device; it is used on both the lock and the unlock path.
      /// </summary>
      private byte[] accessProtectionSalt;
      /// <summary>
      /// Random bytes read only on the unlock path and hashed on top of the salted PIN hash.
      /// </summary>
      private byte[] accessProtectionRandom;
      private byte[] hashedPinGui;
      /// <summary>
      /// Two halves of a hash, sent as two parameters in one packet; both the unlock and the lock
      /// path fill them.
      /// </summary>
      private byte[] hashedTempPart1;
      private byte[] hashedTempPart2;
      /// <summary>
      /// PIN text from the request; when it is empty, no lock or unlock is attempted after the
      /// wait-time read.
      /// </summary>
      private string newPinPw;
      /// <summary>
      /// "Pin" selects the normal unlock parameters; any other mode string selects the emergency
      /// ones.
      /// </summary>
      private string newPinMode;
      /// <summary>
      /// Only the exact value "1" enables the wait-time polling loop; it stays null when the
      /// attribute is absent.
      /// </summary>
      private string waitTimeLoop;
      /// <summary>
      /// First wait time read from the device; it is reported in the result and is the denominator
      /// for the wait-loop progress.
      /// </summary>
      private int waitTime;
      /// <summary>
      /// Status of the last finished packet; GetSpecificData chooses between a success and an error
      /// report by this value alone.
      /// </summary>
      private int commStatus;
      /// <summary>
      /// Packet of the current exchange; each init step replaces it, and Release releases only the
      /// one held last.
      /// </summary>
      private CommPacket comm;
       /// <summary>
       /// Selects the verification pass; it is compared as the exact string "SIL", so any other
       /// value behaves as the non-SIL pass.
       /// </summary>
       string uploadParamType = "SIL";   // SIL or NONSIL

        public CommJobLockingP3V2(JobRequestData initData, NetCommWrapper commServer,
                                  DtmContext context,
                                  InstanceVariables devData, Parameters parList, Transactions transactionsList,
                                  TextProvider dictionary)
         : base(initData, commServer, dictionary)
      {
         jobType = JobTypes.lockingP3V2;
         state = States.notStarted;
         this.context = context;
         this.devData = devData;
         this.parList = parList;
         this.transactionsList = transactionsList;

         subDeviceTypeId = "";
         newPinMode = "Pin";

         // SpecificData must be XML whose root element carries the attributes. LoadXml throws on
         // malformed text, and a missing action attribute makes int.Parse throw, because
         // GetAttribute returns an empty string for an absent attribute.
         XmlDocument doc = new XmlDocument();
         doc.LoadXml(initData.SpecificData);
         action = (SilFunctions.Actions)int.Parse(doc.DocumentElement.GetAttribute("action"));
         newPinPw = doc.DocumentElement.GetAttribute("pin");
         // An absent or empty mode attribute keeps the default "Pin".
         if (doc.DocumentElement.GetAttribute("mode") != "") newPinMode = doc.DocumentElement.GetAttribute("mode");
         if(doc.DocumentElement.GetAttribute("waitTimeLoop") != "") waitTimeLoop = doc.DocumentElement.GetAttribute("waitTimeLoop");
         silState = context.OnlineInfo.LockState;
         verifyResult = doc.DocumentElement.GetAttribute("verifyResult")=="1";
         silDevice = 0;
         waitTime = 0;
         verificationTextCountString = "0";
         verificationSilTextCountString = "0";

         progressData.StartPerc = 0;
         progressData.EndPerc = 100;
         // The sub device id is passed to Vvo3IndexNo to pick the index numbers of the
         // verification and status structures for this device type.
         ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(context.DeviceTypeId);
         subDeviceTypeId = subDevice.SubId;
         // Default language byte for verification requests, used unless the request step finds the
         // one locale id it switches on.
         lan = 0x2c;
      }

      protected override void doJob()
      {
         // Checked before the switch on every call, so a cancel takes effect on the next cycle
         // from any state, even mid-transfer, and always reports failure.
         if (releaseRequest)
         {
            state = States.doneError;
            lastError = "Canceled";
            base.Success = false;
            jobDone = true;
            return;
         }

         switch (state)
         {
            case States.notStarted:
               // Progress steps are keyed by the numeric value of States with relative weights, so
               // renumbering the enum changes which step a state reports against.
               progressData.AddStep((int)States.waitingWaitTime, 20.0, dictionary.Text("dev1_sId_4") + "...");
               progressData.AddStep((int)States.waitingStartUnlock, 5.0, dictionary.Text("dev1_sId_4") + "...");
               progressData.AddStep((int)States.waitingStartLock, 5.0, dictionary.Text("dev1_sId_236") + "...");
               progressData.AddStep((int)States.loadStringConstant, 5.0, dictionary.Text("dev2_sId_121204_081339") + "...");
               progressData.AddStep((int)States.loadInfo, 5.0, dictionary.Text("dev2_sId_121204_081339") + "...");
               progressData.AddStep((int)States.loadText, 80.0, dictionary.Text("dev2_sId_121204_081339") + "...");
               progressData.AddStep((int)States.initWaitTimeLoop, 30.0, dictionary.Text("Dev2_sId_160816_085403") + "...");
               progressData.AddStep((int)States.waitingWaitTimeLoop, 100.0, dictionary.Text("Dev2_sId_160816_085403") + "...");

               // First exchange of every job: read the wait time until the next unlock may be
               // attempted.
               comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
               comm.AddParameterG3(1, "AccessProtection_WaitTime", transactionsList, 1);
               state = States.waitingWaitTime;
               break;

            case States.waitingWaitTime:
               progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
               if (comm.PollAsync())
               {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == 0)
                  {
                     CommPacket.VvoStructElement[] resParamRead = new CommPacket.VvoStructElement[1];
                     resParamRead[0] = new CommPacket.VvoStructElement("AccessProtection_WaitTime_TimeToNextUnlock", "ULONG");
                     comm.GetDataStructG3(1, ref resParamRead);
                     // The device sends an unsigned 32-bit value and the cast to int keeps its bit
                     // pattern, so values above int.MaxValue become negative and are handled like
                     // no wait.
                     waitTime = (int)resParamRead[0].GetDataUInt32;

                     // The job goes on only when no wait is pending and a PIN was given; for
                     // example, waitTime 0 with pin "1234" continues, while waitTime 30 or an
                     // empty pin takes the else branch.
                     if (waitTime <= 0 && newPinPw != "")
                     {
                        if (action == SilFunctions.Actions.changeSilPin)
                        {
                           // If the device is already in verifySIL, changing the SIL PIN skips
                           // locking and goes straight to loading the verification data.
                           if (context.OnlineInfo.LockState == DtmContext.DeviceLockStates.verifySIL)
                              state = States.loadStringConstant;
                           else
                              state = States.initStartLock;
                        }
                        else if (action == SilFunctions.Actions.writePinAndLockAndVerify || action == SilFunctions.Actions.lockAndVerify  ||action == SilFunctions.Actions.writePinAndlockNotSil)
                        {
                           state = States.initStartLock;
                        }
                        else
                        {
                           state = States.initStartUnlock;
                        }
                     }
                     else
                     {
                        // With the loop flag the job polls until the wait runs out; otherwise it
                        // finishes at once as a success, and the remaining waitTime goes into the
                        // result.
                        if (waitTimeLoop == "1")
                        {
                           state = States.initWaitTimeLoop;
                        }
                        else
                        {
                           actionSuccessful = true;
                           state = States.done;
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

            case States.initStartUnlock:
               comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
               // Starts the unlock sequence by writing 0 to StartUnlock; the salt upload follows
               // in the same state that checks the reply.
               comm.AddParameterG3(1, "AccessProtection_StartUnlock", transactionsList, 1, 0);
               state = States.waitingStartUnlock;
               break;

            case States.waitingStartUnlock:
               progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
               if (comm.PollAsync())
               {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == 0)
                  {
                     comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                     comm.AddParameterG3(1, "AccessProtection_Salt", transactionsList, 1);
                     state = States.waitingUploadSalt;
                  }
                  else
                  {
                     // A failed start with ConnectionState 1 gets its own message; the
                     // null-conditional makes a missing variable fall back to the generic text.
                     if (devData.GetVariable("ParameterizationState_ConnectionState")?.ValueInt == 0x01)
                        lastError = dictionary.Text("Dev3_sId_191025_111804");
                     else
                        lastError = dictionary.Text("104");
                     state = States.doneError;
                  }
               }
               break;

            case States.waitingUploadSalt:
               if (comm.PollAsync())
               {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == 0)
                  {
                     accessProtectionSalt = comm.GetDataArray(1);
                     // The salt upload is shared by both paths. Lock-type actions go on to store
                     // the salted hash, and all other actions fetch random bytes to build the
                     // unlock hash.
                     if (action == SilFunctions.Actions.writePinAndlockNotSil || action == SilFunctions.Actions.lockAndVerify || action == SilFunctions.Actions.writePinAndLockAndVerify || action == SilFunctions.Actions.changeSilPin)
                        state = States.initSetHashTemp;
                     else
                        state = States.initRandomData;
                  }
                  else
                  {
                     lastError = dictionary.Text("104");
                     state = States.doneError;
                  }
               }
               break;

            case States.initRandomData:
               comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
               comm.AddParameterG3(1, "AccessProtection_RandomBytes", transactionsList, 1);
               state = States.waitingRandomData;
               break;

            case States.waitingRandomData:
               if (comm.PollAsync())
               {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == 0)
                  {
                     accessProtectionRandom = comm.GetDataArray(1);
                     // The unlock hash depends on both the salt and these random bytes, so it can
                     // only be built after both uploads.
                     if (calculateHashGuiParts())
                     {
                        state = States.initUnlock;
                     }
                     else
                     {
                        lastError = dictionary.Text("104");
                        state = States.doneError;
                     }
                  }
                  else
                  {
                     lastError = dictionary.Text("104");
                     state = States.doneError;
                  }
               }
               break;

            case States.initUnlock:
               comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
               // Exactly "Pin" selects the normal unlock parameters; any other value, including a
               // different case, sends the emergency unlock parameters.
               if (newPinMode == "Pin")
               {
                  // Parameter numbers 1 and 2 put both hash halves into a single download packet.
                  comm.AddParameterG3(1, "AccessProtection_Unlock1", transactionsList, 1, hashedTempPart1);
                  comm.AddParameterG3(2, "AccessProtection_Unlock2", transactionsList, 1, hashedTempPart2);
               }
               else
               {
                  comm.AddParameterG3(1, "AccessProtection_EmergencyUnlock1", transactionsList, 1, hashedTempPart1);
                  comm.AddParameterG3(2, "AccessProtection_EmergencyUnlock2", transactionsList, 1, hashedTempPart2);
               }
               state = States.waitingUnlock;
               break;

            case States.waitingUnlock:
               if (comm.PollAsync())
               {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == 0)
                  {
                     state = States.initUnlockResult;
                  }
                  else
                  {
                     lastError = dictionary.Text("104");
                     state = States.doneError;
                  }
               }
               break;

            case States.initUnlockResult:
               comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
               comm.AddParameterG3(1, "AccessProtection_UnlockResult", transactionsList, 1);
               state = States.waitingUnlockResult;
               break;

            case States.waitingUnlockResult:
               if (comm.PollAsync())
               {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == 0)
                  {
                     CommPacket.VvoStructElement[] resParamRead = new CommPacket.VvoStructElement[2];
                     resParamRead[0] = new CommPacket.VvoStructElement("AccessProtection_UnlockResult_Result", "UBYTE");
                     resParamRead[1] = new CommPacket.VvoStructElement("AccessProtection_UnlockResult_Reason", "UBYTE");
                     comm.GetDataStructG3(1, ref resParamRead);
                     int unlockResult = resParamRead[0].GetDataByte;
                     int unlockReason = resParamRead[1].GetDataByte;

                     // Result 0 means the device accepted the unlock; the job then re-reads the
                     // device status.
                     if (unlockResult == 0)
                     {
                        state = States.reloadState;
                     }
                     else
                     {
                        state = States.doneError;
                        // Reason 1 gets its own message, and 0 and 2 get the generic one. Any
                        // other reason leaves lastError unchanged, and the state is doneError in
                        // every case.
                        switch (unlockReason)
                        {
                           case 0:
                              lastError = dictionary.Text("104");
                              break;
                           case 1:
                              actionSuccessful = false;
                              lastError = dictionary.Text("Dev2_sId_170315_153817");
                              break;
                           case 2:
                              lastError = dictionary.Text("104");
                              break;
                        }
                        state = States.doneError;
                     }
                  }
                  else
                  {
                     lastError = dictionary.Text("104");
                     state = States.doneError;
                  }
               }
               break;

            case States.initStartLock:
               comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
               // lockAndVerify writes Action 4 and goes straight on to the status reload without a
               // salt or hash. Every other lock action writes 3 and continues with the salt upload
               // and the stored hash.
               if (action == SilFunctions.Actions.lockAndVerify)
               {
                  comm.AddParameterG3(1, "AccessProtection_Action", transactionsList, 1, 4);
                  state = States.waitVerify;
               }
               else
               {
                  comm.AddParameterG3(1, "AccessProtection_Action", transactionsList, 1, 3);
                  state = States.waitingStartLock;
               }
               break;

            case States.waitVerify:
               // Only the packet status is checked here; success leads directly to the status
               // reload.
               progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
               if (comm.PollAsync())
               {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == 0)
                  {
                     state = States.reloadState;
                  }
                  else
                  {
                     lastError = dictionary.Text("104");
                     state = States.doneError;
                  }
               }
               break;

            case States.waitingStartLock:
               progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
               if (comm.PollAsync())
               {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == 0)
                  {
                     // After the lock start, the same salt-upload state is reused, and its action
                     // check sends lock actions on to initSetHashTemp.
                     comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                     comm.AddParameterG3(1, "AccessProtection_Salt", transactionsList, 1);
                     state = States.waitingUploadSalt;
                  }
                  else
                  {
                     lastError = dictionary.Text("104");
                     state = States.doneError;
                  }
               }
               break;

            case States.initSetHashTemp:
               // The salted PIN hash is split into two halves and sent in one packet; the device
               // stores it as the new PIN hash and locks.
               if (calculateHashTemps())
               {
                  comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                  comm.AddParameterG3(1, "AccessProtection_SetHashTempAndLock1", transactionsList, 1, hashedTempPart1);
                  comm.AddParameterG3(2, "AccessProtection_SetHashTempAndLock2", transactionsList, 1, hashedTempPart2);
                  state = States.waitingSetHashTemp;
               }
               else
               {
                  lastError = dictionary.Text("104");
                  state = States.doneError;
               }
               break;

            case States.waitingSetHashTemp:
               if (comm.PollAsync())
               {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == 0)
                  {
                     // The action counts as successful once the hash is stored. Only changeSilPin
                     // and writePinAndLockAndVerify then upload verification data; the others
                     // re-read the status.
                     actionSuccessful = true;
                     if (action == SilFunctions.Actions.changeSilPin || action == SilFunctions.Actions.writePinAndLockAndVerify)
                     {
                        state = States.loadStringConstant;
                     }
                     else
                        state = States.reloadState;
                  }
                  else
                  {
                     lastError = dictionary.Text("104");
                     state = States.doneError;
                  }
               }
               break;

            case States.loadStringConstant:
            {
               // Progress is read from the packet of the previous exchange before comm is
               // replaced.
               progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
               comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
               // This upload addresses the structure by an index from Vvo3IndexNo for this sub
               // device, not by a named transaction.
               comm.AddParameterG3(1,
                  P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerifyString, subDeviceTypeId));
               state = States.waitLoadStringConstant;
               break;
            }

            case States.waitLoadStringConstant:
               if (comm.PollAsync())
               {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == 0)
                  {
                     CommPacket.VvoStructElement[] resParamRead = new CommPacket.VvoStructElement[1];
                     // Reads the verification string as a 20-character ASCII field.
                     resParamRead[0] = new CommPacket.VvoStructElement("VerifyString", "ASCII", "", 20);
                     comm.GetDataStructG3(1, ref resParamRead);
                     verificationStringConstant = resParamRead[0].Data.ToString();
                     state = States.loadInfo;
                  }
                  else
                  {
                     lastError = dictionary.Text("104");
                     state = States.doneError;
                  }
               }
               break;

            case States.loadInfo:
            {
               progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
               comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
               comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SerialNumberString, subDeviceTypeId));
               state = States.waitLoadInfo;
               break;
            }

            case States.waitLoadInfo:
               if (comm.PollAsync())
               {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == 0)
                  {
                     CommPacket.VvoStructElement[] resParamRead = new CommPacket.VvoStructElement[1];
                     // Serial number is a 12-character ASCII field; uploadParamType is reset so
                     // verification always starts with the SIL pass.
                     resParamRead[0] = new CommPacket.VvoStructElement("SerialNumber", "ASCII", "", 12);
                     comm.GetDataStructG3(1, ref resParamRead);
                     verificationSnr = resParamRead[0].Data.ToString();
                     uploadParamType = "SIL";
                     state = States.request;
                  }
                  else
                  {
                     lastError = dictionary.Text("104");
                     state = States.doneError;
                  }
               }
               break;

            case States.request:
               // The request is one download of a two-byte structure: Selection (which parameter
               // set to list) and VerificationLanguage.
               comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
               comm.AddParameterG3(1,
                  P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerificationRequest, subDeviceTypeId));
               CommPacket.VvoStructElement[] resParam = new CommPacket.VvoStructElement[2];
               // The SIL pass asks for changed SIL parameters (0), and the non-SIL pass for
               // changed non-SIL parameters (1).
               if (uploadParamType == "SIL")
                  resParam[0] = new CommPacket.VvoStructElement("Selection", VvoTransaction.VVODataTypes.UBYTE.ToString(),
                     (int)EnumVerificationSelection.ChangedSilParameter);
               else
                  resParam[0] = new CommPacket.VvoStructElement("Selection", VvoTransaction.VVODataTypes.UBYTE.ToString(),
                     (int)EnumVerificationSelection.ChangedNonSilParameter);
               // lan is recomputed on each request, so both passes send the same language byte.
               if (dictionary.CurrentLanguage.LocaleId == 1031)
                  lan = 0x31;
               resParam[1] = new CommPacket.VvoStructElement("VerificationLanguage", VvoTransaction.VVODataTypes.UBYTE.ToString(), lan);
               comm.SetDataStructG3(1, ref resParam);
               state = States.waitRequest;
               break;

            case States.waitRequest:
               if (comm.PollAsync())
               {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == 0)
                  {
                     // After the request is accepted, the job polls the request state before
                     // reading any texts.
                     comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                     comm.AddParameterG3(1,
                        P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerificationRequestState, subDeviceTypeId));
                     state = States.waitRequestState;
                  }
                  else
                  {
                     lastError = dictionary.Text("104");
                     state = States.doneError;
                  }
               }
               break;

            case States.waitRequestState:
               if (comm.PollAsync())
               {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == 0)
                  {
                     CommPacket.VvoStructElement[] resParamRead = new CommPacket.VvoStructElement[1];
                     resParamRead[0] = new CommPacket.VvoStructElement("State", "UBYTE");
                     comm.GetDataStructG3(1, ref resParamRead);
                     EnumVerificationRequestState verificationState = (EnumVerificationRequestState)resParamRead[0].GetDataByte;
                     // Ready moves on and NotAvailable is an error. RequestInWork, or any other
                     // value, re-issues the same read and stays in this state with no retry limit.
                     if (verificationState == EnumVerificationRequestState.Ready)
                     {
                        state = States.loadTextNo;
                     }
                     else if (verificationState == EnumVerificationRequestState.NotAvailable)
                     {
                        lastError = dictionary.Text("104");
                        state = States.doneError;
                     }
                     else
                     {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameterG3(1,
                           P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerificationRequestState, subDeviceTypeId));
                        state = States.waitRequestState;
                     }
                  }
                  else
                  {
                     lastError = dictionary.Text("104");
                     state = States.doneError;
                  }
               }
               break;

            case States.loadTextNo:
               comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
               comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerificationTextCount, subDeviceTypeId));
               state = States.waitLoadTextNo;
               break;

            case States.waitLoadTextNo:
               if (comm.PollAsync())
               {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == 0)
                  {
                     CommPacket.VvoStructElement[] resParamRead = new CommPacket.VvoStructElement[1];
                     resParamRead[0] = new CommPacket.VvoStructElement("Count", "UWORD");
                     comm.GetDataStructG3(1, ref resParamRead);
                     verificationTextCount = resParamRead[0].GetDataByte;
                     // Only the lists of the current pass are replaced, so the SIL lists stay
                     // intact while the non-SIL pass runs.
                     verificationTextNo = 0;
                     state = States.loadText;
                     if (uploadParamType == "SIL")
                     {
                        verificationName = new ArrayList();
                        verificationValue = new ArrayList();
                        verificationParamId = new ArrayList();
                     }
                     else
                     {
                        verificationNonSilName = new ArrayList();
                        verificationNonSilValue = new ArrayList();
                        verificationNonSilParamId = new ArrayList();
                     }
                     // A count of zero skips the text upload; this also keeps loadText from
                     // dividing by a zero count.
                     if (verificationTextCount == 0)
                        state = States.loadCountString;
                  }
                  else
                  {
                     lastError = dictionary.Text("104");
                     state = States.doneError;
                  }
               }
               break;

            case States.loadText:
            {
               // The SIL pass fills the first half of the step and the non-SIL pass the second.
               // Since verificationTextNo is 0 on entry, pro is 0.0 for SIL and 0.5 for non-SIL
               // (for example with a count of 4).
               double pro = 1.0;
               if (uploadParamType == "SIL")
                  pro = 0.5 * verificationTextNo / verificationTextCount;
               else
                  pro = 0.5 + 0.5 * verificationTextNo / verificationTextCount;
               progress = progressData.GetProgressInfo((int)state, pro, jobType);
               int paramNo = 1;
               comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
               // All texts are fetched in one packet, three parameters per text numbered in
               // sequence. With count 2, text 1 uses parameters 1, 2 and 3 (ID, name, value) and
               // text 2 uses 4, 5 and 6.
               for (int i = 1; i <= verificationTextCount; i++)
               {
                  comm.AddParameterG3(paramNo, "VerificationParameterID", transactionsList, 1);
                  paramNo++;
                  comm.AddParameterG3(paramNo, "VerificationName", transactionsList, 1);
                  paramNo++;
                  comm.AddParameterG3(paramNo, "VerificationValue", transactionsList, 1);
                  paramNo++;
               }
               state = States.waitLoadText;
               break;
            }
            case States.waitLoadText:
               if (comm.PollAsync())
               {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == 0)
                  {
                     // get data from X paramters (X verification texts)
                     int paramNo = 1;
                     // Reads back in the same order and numbering that loadText used; changing one
                     // loop without the other would mix up IDs, names and values.
                     for (int i = 1; i <= verificationTextCount; i++)
                     {
                        // verificationParameterId
                        CommPacket.VvoStructElement[] resParamRead = new CommPacket.VvoStructElement[1];
                        resParamRead[0] = new CommPacket.VvoStructElement("value", "UWORD");
                        comm.GetDataStructG3(paramNo, ref resParamRead);
                        // The parameter ID is read as UWORD but stored as its string form.
                        string vParamId = resParamRead[0].Data.ToString();
                        paramNo++;

                        // verificationName
                        resParamRead = new CommPacket.VvoStructElement[1];
                        resParamRead[0] = new CommPacket.VvoStructElement("name", "ASCII", "", 20);
                        comm.GetDataStructG3(paramNo, ref resParamRead);
                        string vName = resParamRead[0].Data.ToString();
                        paramNo++;

                        // verificationValue
                        resParamRead = new CommPacket.VvoStructElement[1];
                        resParamRead[0] = new CommPacket.VvoStructElement("value", "ASCII", "", 20);
                        comm.GetDataStructG3(paramNo, ref resParamRead);
                        string vValue = resParamRead[0].Data.ToString();
                        paramNo++;

                        verificationTextNo++;

                        // Each text goes into the lists of the current pass; the three lists grow
                        // together, so index i always refers to the same text.
                        if (uploadParamType == "SIL")
                        {
                           verificationParamId.Add(vParamId);
                           verificationName.Add(vName);
                           verificationValue.Add(vValue);
                        }
                        else
                        {
                           verificationNonSilParamId.Add(vParamId);
                           verificationNonSilName.Add(vName);
                           verificationNonSilValue.Add(vValue);
                        }
                     }
                     state = States.loadCountString;
                  }
                  else
                  {
                     lastError = dictionary.Text("104");
                     state = States.doneError;
                  }
               }
               break;

            case States.loadCountString:
            {
               comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
               comm.AddParameterG3(1,
                  P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerificationTextCountString, subDeviceTypeId));
               state = States.waitLoadCountString;
               break;
            }

            case States.waitLoadCountString:
               if (comm.PollAsync())
               {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == 0)
                  {
                     // one parameter
                     CommPacket.VvoStructElement[] resParamRead = new CommPacket.VvoStructElement[1];
                     // The count string is a 6-character ASCII field.
                     resParamRead[0] = new CommPacket.VvoStructElement("name", "ASCII", "", 6);
                     comm.GetDataStructG3(1, ref resParamRead);
                     // After the SIL pass, the job stores its count string and restarts at the
                     // request step for the non-SIL pass. After the non-SIL pass it re-reads the
                     // status, so verification always runs exactly two passes.
                     if (uploadParamType == "SIL")
                     {
                        verificationSilTextCountString = resParamRead[0].Data.ToString();
                        uploadParamType = "NONSIL";
                        state = States.request;
                     }
                     else
                     {
                        verificationTextCountString = resParamRead[0].Data.ToString();
                        state = States.reloadState;
                     }
                  }
                  else
                  {
                     lastError = dictionary.Text("104");
                     state = States.doneError;
                  }
               }
               break;



            case States.reloadState:
               progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
               comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
               // The "Met-v2G1" family reads status from the fixed index 0xDF; other families get
               // the index from Vvo3IndexNo.
               if (context.DtmFamily == "Met-v2G1")
                  comm.AddParameterG3(1, 0xDF);
               else
                  comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.DeviceStatus, subDeviceTypeId));
               state = States.waitReloadState;
               break;

            case States.waitReloadState:
               if (comm.PollAsync())
               {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == 0)
                  {
                     // The status structure is read as four UBYTE fields in this order; the order
                     // must match the device layout.
                     CommPacket.VvoStructElement[] resParamRead = new CommPacket.VvoStructElement[4];
                     resParamRead[0] = new CommPacket.VvoStructElement("Sil_Active", "UBYTE");
                     resParamRead[1] = new CommPacket.VvoStructElement("State", "UBYTE");
                     resParamRead[2] = new CommPacket.VvoStructElement("ConnectionState", "UBYTE");
                     resParamRead[3] = new CommPacket.VvoStructElement("BusId", "UBYTE");
                     comm.GetDataStructG3(1, ref resParamRead);
                     silDevice = resParamRead[0].GetDataByte;
                     // The lock state byte is cast directly to DeviceLockStates, so a value
                     // without a matching member is kept as a bare number.
                     silState = (DtmContext.DeviceLockStates)resParamRead[1].GetDataByte;
                     connectionState = resParamRead[2].GetDataByte;
                     connectionBusId = resParamRead[3].GetDataByte;

                     // Copies the SIL flag into the ApprovalSil instance variable so devData
                     // matches the device after the job.
                     devData.GetVariable("ApprovalSil").ValueInt = silDevice;
                     // Connection state 1 turns the two parameterization (unlocked) states into their
                     // busy variants. Other lock states are reported unchanged.
                     if (connectionState == 1)
                     {
                        if (silState == DtmContext.DeviceLockStates.parameterizationNotSIL)
                           silState = DtmContext.DeviceLockStates.temporaryLockedUnlocked;
                        if (silState == DtmContext.DeviceLockStates.parameterizationSIL)
                           silState = DtmContext.DeviceLockStates.silJumperLockedUnlocked;
                     }
                     // Any successful status read marks the action successful, including after
                     // lockAndVerify and after unlock.
                     actionSuccessful = true;
                     state = States.done;
                  }
                  else
                  {
                     lastError = dictionary.Text("104");
                     state = States.doneError;
                  }
               }
               break;

            case States.initWaitTimeLoop:
               // The init step always shows full progress for its own step; the waiting step below
               // reports the real fraction.
               progress = progressData.GetProgressInfo((int)state, 1.0, jobType);
               comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
               comm.AddParameterG3(1, "AccessProtection_WaitTime", transactionsList, 1);
               state = States.waitingWaitTimeLoop;
               break;

            case States.waitingWaitTimeLoop:
               if (comm.PollAsync())
               {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == 0)
                  {
                     CommPacket.VvoStructElement[] resParamRead = new CommPacket.VvoStructElement[1];
                     resParamRead[0] = new CommPacket.VvoStructElement("AccessProtection_WaitTime_TimeToNextUnlock", "ULONG");
                     comm.GetDataStructG3(1, ref resParamRead);
                     int tmpWaitTime = (int)resParamRead[0].GetDataUInt32;

                     if (tmpWaitTime > 0)
                     {
                        // The fraction is time already elapsed over the first wait time; for
                        // example, waitTime 60 and tmpWaitTime 45 give (60 - 45) / 60 = 0.25. A
                        // first value of 0 yields 0.0 instead of dividing by zero.
                        double waitProgress = waitTime > 0 ? (double)(waitTime - tmpWaitTime) / waitTime : 0.0;
                        progress = progressData.GetProgressInfo((int)state, waitProgress, jobType);
                        // The wait time is re-read until it reaches zero, then the job goes on to
                        // the unlock start for every action.
                        state = States.initWaitTimeLoop;
                     }
                     else
                        state = States.initStartUnlock;
                  }
                  else
                  {
                     lastError = dictionary.Text("104");
                     state = States.doneError;
                  }
               }
               break;
            case States.doneError:
               // Both terminal states report 100 percent and set jobDone; only Success differs.
               progress = new ProgressInfo(jobType, "", 100, false);
               base.Success = false;
               jobDone = true;
               break;

            case States.done:
               progress = new ProgressInfo(jobType, "", 100, false);
               base.Success = true;
               jobDone = true;
               break;
         }
      }

      /// <summary>
      /// Releases only the packet currently held in comm; earlier packets were replaced as the job
      /// moved on.
      /// </summary>
      public override void Release()
      {
         if (comm != null)
         {
            comm.Release();
         }
      }

      /// <summary>
      /// Packs the job outcome into a CsrLocking object for the caller.
      /// </summary>
      public override void GetSpecificData(ref CommServiceResult res)
      {
          CsrLocking lockingLevelII = new CsrLocking();
          lockingLevelII.Action = action;
          // The branch depends on the last transport status only. For example, an unlock rejected
          // with reason 1 has commStatus 0, so res.Success is 1 while lockingLevelII.Success is
          // false.
          if (commStatus == 0)
          {
             lockingLevelII.Success = actionSuccessful;
             lockingLevelII.State = silState;
             lockingLevelII.VerifySilConstant = verificationStringConstant;
             lockingLevelII.VerifySilCounts = verificationSilTextCountString;
             lockingLevelII.VerifyCounts = verificationTextCountString;
             lockingLevelII.DeviceSnr = verificationSnr;
             lockingLevelII.SilDevice = silDevice;
             lockingLevelII.WaitTime = waitTime;
             res.SpecificData = lockingLevelII;
             res.Success = 1;

             // Verification arrays are filled only for the two actions that run the verification
             // passes; a list that was never created leaves its arrays unset.
             if (action == SilFunctions.Actions.writePinAndLockAndVerify || action == SilFunctions.Actions.changeSilPin)
             {
                if (verificationName != null)
                {
                   lockingLevelII.VerifyName = new String[verificationName.Count];
                   lockingLevelII.VerifyValue = new String[verificationValue.Count];
                   lockingLevelII.VerifyId = new String[verificationParamId.Count];
                   // Arrays are sized from the list counts, but the data is copied only when both
                   // the name and value lists have entries.
                   if (verificationName.Count > 0 && verificationValue.Count > 0)
                   {
                      verificationName.CopyTo(lockingLevelII.VerifyName);
                      verificationValue.CopyTo(lockingLevelII.VerifyValue);
                      verificationParamId.CopyTo(lockingLevelII.VerifyId);
                   }
                }
                if (verificationNonSilName != null)
                {
                   lockingLevelII.NoneSilName = new String[verificationNonSilName.Count];
                   lockingLevelII.NoneSilValue = new String[verificationNonSilValue.Count];
                   lockingLevelII.NoneSilId = new String[verificationNonSilParamId.Count];
                   if (verificationNonSilName.Count > 0 && verificationNonSilValue.Count > 0)
                   {
                      verificationNonSilName.CopyTo(lockingLevelII.NoneSilName);
                      verificationNonSilValue.CopyTo(lockingLevelII.NoneSilValue);
                      verificationNonSilParamId.CopyTo(lockingLevelII.NoneSilId);
                   }
                }
             }
          }
          else
          {
             lockingLevelII.Success = false;
             res.SpecificData = lockingLevelII;
             // The error code is the numeric comm status as text, together with the last
             // dictionary message.
             res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
             res.Success = 0;
          }
      }

      public override ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables GetVariables()
      {
         return devData;
      }

      public override bool VariablesChanged
      {
         // True only for lockNotSil and unlock; every other action reports unchanged variables.
         get
         {
            // changes of "pin*" are not transfered to the variables!
            if (action == SilFunctions.Actions.lockNotSil || action == SilFunctions.Actions.unlock)
               return true;
            return false;
         }
      }

      /// <summary>
      /// Builds the unlock proof as hash(hash(PIN bytes + salt) + random bytes) and splits it into
      /// two halves; the code shown always returns true.
      /// </summary>
      private bool calculateHashGuiParts()
      {
         byte[] pinBytes = ByteArray.AsciiToByteArray(newPinPw);
         byte[] saltedHash = CreateHash(pinBytes, accessProtectionSalt);
         hashedPinGui = CreateHash(saltedHash, accessProtectionRandom);
         int hashLength = hashedPinGui.Length;
         hashedTempPart1 = new byte[hashLength / 2];
         hashedTempPart2 = new byte[hashLength / 2];
         for (int i = 0; i < hashLength / 2; i++)
            hashedTempPart1[i] = hashedPinGui[i];
         // The second half is copied from index 16, so for a 32-byte hash part 1 holds bytes 0-15
         // and part 2 holds bytes 16-31.
         for (int i = 16; i < hashLength; i++)
            hashedTempPart2[i - 16] = hashedPinGui[i];
         return true;
      }

      /// <summary>
      /// Builds the value stored on lock as hash(PIN bytes + salt), without the random bytes, and
      /// splits it the same way as calculateHashGuiParts.
      /// </summary>
      private bool calculateHashTemps()
      {
         byte[] pinBytes = ByteArray.AsciiToByteArray(newPinPw);
         byte[] saltedHash = CreateHash(pinBytes, accessProtectionSalt);
         int hashLength = saltedHash.Length;
         hashedTempPart1 = new byte[hashLength / 2];
         hashedTempPart2 = new byte[hashLength / 2];
         for (int i = 0; i < hashLength / 2; i++)
            hashedTempPart1[i] = saltedHash[i];
         for (int i = 16; i < hashLength; i++)
            hashedTempPart2[i - 16] = saltedHash[i];
         return true;
      }

      /// <summary>
      /// Turns the int into four bytes in little-endian order on any platform, reversing them on
      /// big-endian machines, and then hashes them with part2.
      /// </summary>
      private byte[] CreateHash(int part1, byte[] part2)
      {
         byte[] valueBytes = BitConverter.GetBytes(part1);
         if (!BitConverter.IsLittleEndian)
            Array.Reverse(valueBytes);
         return CreateHash(valueBytes, part2);
      }

      /// <summary>
      /// Hashes part1 followed by part2; swapping the arguments changes the hash.
      /// </summary>
      private byte[] CreateHash(byte[] part1, byte[] part2)
      {
         List<byte> combined = new List<byte>(part1.Length + part2.Length);
         combined.AddRange(part1);
         combined.AddRange(part2);
         byte[] hash = Encryption.CreateHash(combined.ToArray());
         return hash;
      }

      /// <summary>
      /// Values 0 to 16 are implicit and 17 onward are explicit and continue the sequence; the
      /// numbers are also the progress step keys used in notStarted.
      /// </summary>
      private enum States
      {
         notStarted, // job started, the NetCommPacket to read the wait time
         waitingWaitTime, // waiting for the data transfer for the wait time
         initStartUnlock, // job received the wait time, NetCommPacket to start the unlock is built up
         waitingStartUnlock, // waiting for the data transfer for start unlock service
         waitingUploadSalt, // data transfer for startUnlock done, NetCommPacket for Salt built up
         initRandomData, // upload of salt done, netCommPacket for randomData built up
         waitingRandomData, // waiting for data transfer of random data
         initUnlock, // upload of random data, NetCommPacket for unlock built up
         waitingUnlock, // waiting for data transfer for unlock service
         initUnlockResult, // unlock done, NetCommPacket for unlock result built up
         waitingUnlockResult, // waiting for data transfer for unlock result service
         initStartLock, // unlock successful, NetCommPacket for start lock built up
         waitingStartLock, // waiting for data transfer for start lock service
         initSetHashTemp, // lock successful, netCommPacket for setHashTemp built up
         waitingSetHashTemp, // waiting for data transfer for set hash temp service
         loadStringConstant,
         waitLoadStringConstant,
         loadInfo = 17,
         waitLoadInfo = 18,
         request = 19,
         waitRequest = 20,
         waitRequestState = 21,
         loadTextNo = 22,
         waitLoadTextNo = 23,
         loadText = 24,
         waitLoadText = 25,
         loadCountString = 26,
         waitLoadCountString = 27,
         initWaitTimeLoop = 28,
         waitingWaitTimeLoop = 29,
         waitVerify = 30,
         reloadState = 31, // sil state loaded, netCommPacket to reload state built up
         waitReloadState = 32, // waiting for data transfer to reload state
         done = 33, // locking completed successfully
         doneError = 34 // error occured, show error box
      }

      /// <summary>
      /// Values of the request-state byte read in waitRequestState.
      /// </summary>
      private enum EnumVerificationRequestState : int
      {
         RequestInWork = 0x0000, /* Request is processing (only uint8) */
         Ready = 0x0001, /* Ready for transfer (strings and uint8) */
         NotAvailable = 0x0002 /* Service is currently not available (repeat later) */
      }

      /// <summary>
      /// Values written into the Selection byte of the verification request.
      /// </summary>
      private enum EnumVerificationSelection : int
      {
         ChangedSilParameter = 0x0000, /* Changed sil parameter from the last sil state transition */
         ChangedNonSilParameter = 0x0001, /* Changed nonsil parameter from the last sil state transition */
         AllSilParameter = 0x0002, /* All sil parameter in the device */
         AllNonSilParameter = 0x0003 /* All nonsil parameter in the device */
      }
   }
}
