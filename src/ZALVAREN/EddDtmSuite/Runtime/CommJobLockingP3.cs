/*
 * Runs a SIL lock, unlock or verification on a P3 device as a state machine that advances at most
 * one state per doJob call. Each wait state polls the current CommPacket and keeps its state until
 * PollAsync reports that the packet is finished. The path is an optional PIN write, then a
 * lock/unlock struct write, then repeated reads of the device's action byte until it is zero. For
 * verification, the job then reads a string constant and the serial number, and runs two request
 * passes: first changed SIL parameters, then changed non-SIL parameters. Each pass reads a list of
 * texts and a count string. Unless a communication error or a cancel ends the job early, it then
 * reads the device status, and a plain lock or unlock also runs a nested upload job;
 * GetSpecificData packs the collected fields into a CsrLocking.
 */
#region Using etc.

using System;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Communication;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Built from a JobRequestData whose SpecificData XML supplies the action, the PIN and the
    /// verify flag. The context, variables, parameter list and transaction list are kept for the
    /// sub-device lookup, the PIN transaction and the optional reload job.
    /// </summary>
    public class CommJobLockingP3 : CommJob
    {
        #region Fields

        /// <summary>
        /// Steps of the doJob state machine. Send states build a packet and move on in the same
        /// call, and wait states poll that packet. Members are also cast to int as progress step
        /// keys, so AddStep in notStarted and each GetProgressInfo lookup must name the same
        /// member.
        /// </summary>
        private enum States
        {
            #region States

            notStarted,
            waitWritePin,
            lockUnlock,
            waitLockUnlock,
            checkAction,
            reload,
            waitingReload,
            reloadState,
            waitReloadState,
            loadStringConstant,
            waitLoadStringConstant,
            loadInfo,
            waitLoadInfo,
            request,
            waitRequest,
            waitRequestState,
            loadTextNo,
            waitLoadTextNo,
            loadText ,
            waitLoadText,
            loadCountString,
            waitLoadCountString,
            doneOK,
            doneError

            #endregion
        }

        /// <summary>
        /// Byte values read from the device's VerificationRequestState struct. waitRequestState
        /// treats any byte other than Ready or NotAvailable like RequestInWork and polls again.
        /// </summary>
        private enum EnumVerificationRequestState
        {
            RequestInWork = 0,
            Ready = 1,
            NotAvailable = 2,
        }

        /// <summary>
        /// Selection byte written into VerificationRequest. This job sends only ChangedSilParameter
        /// on the first pass and ChangedNonSilParameter on the second.
        /// </summary>
        private enum EnumVerificationSelection
        {
            ChangedSilParameter = 0,
            ChangedNonSilParameter = 1,
            AllSilParameter = 2,
            AllNonSilParameter = 3,
        }

        private States state;

        /// <summary>
        /// Starts as the action attribute parsed in the constructor. notStarted rewrites
        /// AutoLockUnlock and the PIN-writing actions into the action actually sent, and that
        /// rewritten value then chooses the path, the reload and VariablesChanged.
        /// </summary>
        private SilFunctions.Actions action;
        /// <summary>
        /// On the PIN-writing path the PIN is sent twice: once through the Pin transaction and
        /// again inside the lock/unlock struct.
        /// </summary>
        private int pin;
        private bool verifyResult;

        /// <summary>
        /// Becomes true only once the device has cleared its action byte, and is set false when the
        /// device rejects the lock/unlock parameter; it is reported as csr.Success.
        /// </summary>
        private bool actionSuccessful;
       
        /// <summary>
        /// Selects the verification pass: it is SIL for the first request, switches to NONSIL after
        /// the SIL count string is read, and is reset to SIL in waitLoadInfo.
        /// </summary>
        private string uploadParamType = "SIL";

        private int silDevice;

        private DtmContext context;
        private DtmContext.DeviceLockStates silState;

        private CommJob reloadJob;

        /// <summary>
        /// Replaced by the reload job's variables after a successful reload, so GetVariables
        /// returns the refreshed set only in that case.
        /// </summary>
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;

        /// <summary>
        /// Number of texts the device announces for the current pass; verificationTextNo counts the
        /// texts stored so far and feeds the loadText progress fraction.
        /// </summary>
        private int verificationTextCount;
        private int verificationTextNo;

        private string verificationStringConstant;
        private string verificationSnr;

#pragma warning disable 0414
        /// <summary>
        /// Holds the FunctionCheckRequired byte read in waitLoadInfo and is reported as
        /// csr.FunctionCheckRequired; it stays 0 when the verification path did not run.
        /// </summary>
        private int functionCheckRequired;
#pragma warning restore 0414

        private string subDeviceTypeId;

        /// <summary>
        /// Both count strings default to "0" in the constructor, so a run without verification
        /// reports that value.
        /// </summary>
        private string verificationTextCountString;
        private string verificationSilTextCountString;

        /// <summary>
        /// Three parallel lists per pass: entry i of the id, name and value lists comes from the
        /// same text triplet. They stay null until their pass reads its text count, and
        /// GetSpecificData uses that null to skip a pass that never ran.
        /// </summary>
        private System.Collections.ArrayList verificationParamId;
        private System.Collections.ArrayList verificationName;
        private System.Collections.ArrayList verificationValue;

        private System.Collections.ArrayList verificationNonSilParamId;
        private System.Collections.ArrayList verificationNonSilName;
        private System.Collections.ArrayList verificationNonSilValue;

        /// <summary>
        /// Language byte sent with each verification request. It is 44 from the constructor, is set
        /// to 49 in the request state when the current locale is 0x0407, and is not reset
        /// afterwards.
        /// </summary>
        private int lan;

        /// <summary>
        /// Status of the most recently completed packet. Every wait state overwrites it, and
        /// GetSpecificData requires it to be 0 for a successful result.
        /// </summary>
        private int commStatus;
        /// <summary>
        /// The packet currently in use. Each send state replaces it, and several send states read
        /// the previous packet's progress before the replacement.
        /// </summary>
        private CommPacket comm;
        #endregion

        #region Implementation of CommJob

        /// <summary>
        /// A release request overrides any state and ends the job in the same call as canceled.
        /// Error branches only set lastError and move to doneError; jobDone is set by doneError or
        /// doneOK on the following call.
        /// </summary>
        protected override void doJob()
        {
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else
            {
                switch (state)
                {
                    case States.notStarted:
                        // Registers weighted progress steps (5+5+5+80+5 = 100), each keyed by the
                        // state that reports it; loadText gets 80 of the 100, and waitingReload
                        // reports under the reloadState key.
                        progressData.AddStep((int)States.waitLockUnlock, 5, dictionary.Text("txt_sId_121204_093513") + "...");
                        progressData.AddStep((int)States.loadStringConstant, 5, dictionary.Text("txt_sId_121204_081339") + "...");
                        progressData.AddStep((int)States.loadInfo, 5, dictionary.Text("txt_sId_121204_081339") + "...");
                        progressData.AddStep((int)States.loadText, 80, dictionary.Text("txt_sId_121204_081339") + "...");
                        progressData.AddStep((int)States.reloadState, 5, dictionary.Text("5400") + "...");

                        // An automatic request is resolved from the lock state cached in the
                        // context. The job then sends an explicit LockSil or unlockSil and never
                        // toggles blindly.
                        if (action == SilFunctions.Actions.AutoLockUnlock)
                        {
                            // lockedNotSIL is the only cached state that maps to unlockSil; every
                            // other state leads to lockAndVerify.
                            if (context.OnlineInfo.LockState == DtmContext.DeviceLockStates.lockedNotSIL)
                                action = SilFunctions.Actions.unlockSil;
                            else
                                action = SilFunctions.Actions.lockAndVerify;
                        }

                        //Get Type--> is required for P3
                        ZalvarenSubDeviceId vsDevId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                        // Every later P3Functions.Vvo3IndexNo call uses this sub-device id to
                        // choose struct index numbers, so it must be set before lockUnlock runs.
                        subDeviceTypeId = vsDevId.SubId;

                        // PIN-writing actions first download the PIN through the Pin transaction
                        // and then continue as the plain action:
                        // StartVerificationForWriteProtected becomes verification, and
                        // writePinAndLockAndVerify becomes lockAndVerify.
                        if (action == SilFunctions.Actions.writePinAndLockAndVerify || action == SilFunctions.Actions.StartVerificationForWriteProtected)
                        {
                            state = States.waitWritePin ;

                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                            comm.AddParameterG3(1, "Pin", transactionsList, 1, pin);

                            // The two rewrites test different values, so at most one of them
                            // applies.
                            if (action == SilFunctions.Actions.StartVerificationForWriteProtected)
                                action = SilFunctions.Actions.verification;

                            if (action == SilFunctions.Actions.writePinAndLockAndVerify)
                                action = SilFunctions.Actions.lockAndVerify;
                        }
                        else
                        {
                            state = States.lockUnlock;
                        }
                        break;

                    case States.waitWritePin:
                        // While PollAsync returns false the state does not change, so the next
                        // call polls the same packet again; every wait state below works the same
                        // way.
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                state = States.lockUnlock;
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;

                    case States.lockUnlock:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                        // The lock/unlock command is a two-element struct written to the Pin
                        // struct index: the numeric value of action as UBYTE, followed by the PIN
                        // as UWORD.
                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.Pin, subDeviceTypeId));

                        CommPacket.VvoStructElement[] se = new CommPacket.VvoStructElement[2];
                        se[0] = new CommPacket.VvoStructElement("action", DeviceDescription.VvoTransaction.VVODataTypes.UBYTE.ToString(), (int)action);
                        se[1] = new CommPacket.VvoStructElement("pin", DeviceDescription.VvoTransaction.VVODataTypes.UWORD.ToString(), pin);

                        comm.SetDataStructG3(1, ref se);

                        state = States.waitLockUnlock;
                        break;

                    case States.waitLockUnlock:
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();

                            // This check accepts status 0 or 1, while every other wait state
                            // accepts only 0. A rejected parameter is not a job error:
                            // actionSuccessful stays false and the job still reads the device
                            // status (and reloads for a plain lock or unlock).
                            if (commStatus <= 1)
                            {
                                if (comm.GetParameterStatus(1) == 0)
                                {
                                    // After the device accepts the command, the Pin struct is read
                                    // back so the action byte can be watched.
                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.Pin, subDeviceTypeId));
                                    state = States.checkAction;
                                }
                                else
                                {
                                    lastError = dictionary.Text("txt_sId_270");
                                    actionSuccessful = false;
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
                    case States.checkAction:
						if (comm.PollAsync()) 
						{
							commStatus = comm.GetCommStatus();
							if (commStatus == 0)
							{         
								CommPacket.VvoStructElement[] vse = new CommPacket.VvoStructElement[2];
								vse[0] = new CommPacket.VvoStructElement("action", DeviceDescription.VvoTransaction.VVODataTypes.UBYTE.ToString());
								comm.GetDataStructG3(1 , ref vse);

								// A nonzero action byte means the device has not finished. The
								// same struct is requested again, and the state stays checkAction
								// until the byte reads 0, a communication error occurs or a
								// release is requested.
								if (vse[0].GetDataByte !=0)
								{
									comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
									comm.AddParameterG3(1 , P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.Pin , subDeviceTypeId));
                                    state = States.checkAction;
								}
								else
								{
									actionSuccessful = true;
                                    // Only verification continues to the text upload; every other
                                    // action goes straight to the status read.
                                    if (action == SilFunctions.Actions.verification || action == SilFunctions.Actions.StartVerificationForWriteProtected)
                                    {
                                        state = States.loadStringConstant;
                                    }
                                    else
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
                    case States.loadStringConstant:
                        // comm still holds the checkAction packet here, so this step reports that
                        // packet's progress before a new packet replaces it.
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerifyString, subDeviceTypeId));

                        state = States.waitLoadStringConstant;
                        break;
                    case States.waitLoadStringConstant:
						if (comm.PollAsync()) 
						{
							commStatus = comm.GetCommStatus();
							if (commStatus == 0)
							{         
								CommPacket.VvoStructElement[] vse = new CommPacket.VvoStructElement[1];
								// The verification string constant is read as one 20-character
								// ASCII element and kept as text for csr.VerifySilConstant.
								vse[0] = new CommPacket.VvoStructElement("VerifyString", DeviceDescription.VvoTransaction.VVODataTypes.ASCII.ToString(), "", 20);
                                comm.GetDataStructG3(1, ref vse);

                                verificationStringConstant = vse[0].Data.ToString();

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
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                        // Both values travel in one packet under parameter indices 1 and 2, and
                        // waitLoadInfo reads them back by the same indices.
                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SerialNumberString, subDeviceTypeId));
                        comm.AddParameterG3(2, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FunctionCheckRequired, subDeviceTypeId));

                        state = States.waitLoadInfo;
                        break;
                    case States.waitLoadInfo:
						if (comm.PollAsync()) 
						{
							commStatus = comm.GetCommStatus();
							if (commStatus == 0)
							{         
								CommPacket.VvoStructElement[] vse = new CommPacket.VvoStructElement[1];
								vse[0] = new CommPacket.VvoStructElement("SerialNumber", DeviceDescription.VvoTransaction.VVODataTypes.ASCII.ToString(), "", 12);
								comm.GetDataStructG3(1 , ref vse);

                                verificationSnr = vse[0].Data.ToString();

                                vse = new CommPacket.VvoStructElement[1];
								vse[0] = new CommPacket.VvoStructElement("FunctionCheckRequired", DeviceDescription.VvoTransaction.VVODataTypes.UBYTE.ToString());
								comm.GetDataStructG3(2 , ref vse);

                                functionCheckRequired = vse[0].GetDataByte;

                                // Resets the pass selector so that the following request asks for
                                // changed SIL parameters first.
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
						comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
						comm.AddParameterG3(1 , P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerificationRequest , subDeviceTypeId));

						CommPacket.VvoStructElement[] se11 = new CommPacket.VvoStructElement[2];

                        // The first pass asks for changed SIL parameters (0), and the second pass,
                        // after uploadParamType has become NONSIL, asks for changed non-SIL
                        // parameters (1).
                        if (uploadParamType == "SIL")
                            se11[0] = new CommPacket.VvoStructElement("Selection", DeviceDescription.VvoTransaction.VVODataTypes.UBYTE.ToString(), (int)EnumVerificationSelection.ChangedSilParameter);
                        else
                            se11[0] = new CommPacket.VvoStructElement("Selection", DeviceDescription.VvoTransaction.VVODataTypes.UBYTE.ToString(), (int)EnumVerificationSelection.ChangedNonSilParameter);

                        // Every locale other than 0x0407 keeps whatever lan already holds.
                        if (dictionary.CurrentLanguage.LocaleId == 0x0407)//German
                            lan = 49;
                        se11[1] = new CommPacket.VvoStructElement("VerificationLanguage", DeviceDescription.VvoTransaction.VVODataTypes.UBYTE.ToString(), lan);  

						comm.SetDataStructG3(1 , ref se11);

                        state = States.waitRequest;
						break;
					case States.waitRequest:
						if (comm.PollAsync()) 
						{
							commStatus = comm.GetCommStatus();
							if (commStatus == 0)
							{  
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerificationRequestState, subDeviceTypeId));
								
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
								CommPacket.VvoStructElement[] vse = new CommPacket.VvoStructElement[1];
								vse[0] = new CommPacket.VvoStructElement("State", DeviceDescription.VvoTransaction.VVODataTypes.UBYTE.ToString());
								comm.GetDataStructG3(1 , ref vse);

								// The raw byte is cast to the enum. A value of 1 moves on, 2 fails
								// the job, and 0 or any other value falls through to the polling
								// branch.
								EnumVerificationRequestState reqState = (EnumVerificationRequestState)vse[0].GetDataByte;
								if (reqState == EnumVerificationRequestState.Ready)
								{
									state = States.loadTextNo;
								}
								else  if (reqState == EnumVerificationRequestState.NotAvailable)
								{
									lastError = dictionary.Text("104");
									state = States.doneError;
								}
								else
								{
                                    // The request is still in progress, so the state struct is
                                    // requested again and the job stays in waitRequestState.
                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerificationRequestState, subDeviceTypeId));
								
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
								CommPacket.VvoStructElement[] vse = new CommPacket.VvoStructElement[1];
								vse[0] = new CommPacket.VvoStructElement("Count", DeviceDescription.VvoTransaction.VVODataTypes.UWORD.ToString());
								comm.GetDataStructG3(1 , ref vse);

								verificationTextCount = vse[0].GetDataByte;
								// verificationTextNo restarts at 0 for each pass; waitLoadText
								// increments it once per stored triplet.
								verificationTextNo = 0;

								state = States.loadText;

                                // Only the lists of the current pass are recreated, so the SIL
                                // lists survive when the non-SIL pass starts.
                                if (uploadParamType == "SIL")
                                {
                                    verificationName = new System.Collections.ArrayList();
                                    verificationValue = new System.Collections.ArrayList();
                                    verificationParamId = new System.Collections.ArrayList();
                                }
                                else
                                {
                                    verificationNonSilName = new System.Collections.ArrayList();
                                    verificationNonSilValue = new System.Collections.ArrayList();
                                    verificationNonSilParamId = new System.Collections.ArrayList();
                                }

                                // A count of zero skips loadText, where the count divides the
                                // progress fraction, and goes straight to the count string; the
                                // lists of the pass stay empty but not null.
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
                        // The SIL pass maps to the first half of the loadText step and the non-SIL
                        // pass to the second half. Because verificationTextNo was just reset to 0,
                        // count 4 gives 0.5 * 0 / 4 = 0 for SIL and 0.5 + 0 = 0.5 for non-SIL.
                        double prog = 1;
                        if (uploadParamType == "SIL")
                            prog = 0.5 * verificationTextNo / verificationTextCount ;
                        else
                            prog = 0.5 + ((0.5 * verificationTextNo) / verificationTextCount);

                        progress = progressData.GetProgressInfo((int)state, prog, jobType);

                        // All texts are requested in one upload packet, with three consecutive
                        // parameter indices per text. For a count of 2, indices 1 to 3 belong to
                        // the first text and 4 to 6 to the second. These parameters are named
                        // through transactionsList, not through P3Functions.
                        int ind = 1;
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                        for (int i = 1; i <= verificationTextCount; i++)
                        {
                            comm.AddParameterG3(ind, "VerificationParameterID", transactionsList, 1);
                            ind++;
                            comm.AddParameterG3(ind, "VerificationName", transactionsList, 1);
                            ind++;
                            comm.AddParameterG3(ind, "VerificationValue", transactionsList, 1);
                            ind++;
                        }

                        state = States.waitLoadText;
                        break;
					case States.waitLoadText:
						if (comm.PollAsync()) 
						{
							commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // Reads the triplets back in the order loadText added them: the id
                                // as UWORD, then the name and the value as 20-character ASCII.
                                // Each text adds one entry to each of the three lists of the pass,
                                // which keeps them parallel.
                                ind = 1;
                                for (int j = 1; j <= verificationTextCount; j++)
                                {
                                    CommPacket.VvoStructElement[] vse = new CommPacket.VvoStructElement[1];
                                    vse[0] = new CommPacket.VvoStructElement("value", DeviceDescription.VvoTransaction.VVODataTypes.UWORD.ToString());
                                    comm.GetDataStructG3(ind, ref vse);
                                    string paramId = vse[0].Data.ToString();
                                    ind++;

                                    vse = new CommPacket.VvoStructElement[1];
                                    vse[0] = new CommPacket.VvoStructElement("name", DeviceDescription.VvoTransaction.VVODataTypes.ASCII.ToString(), "", 20);
                                    comm.GetDataStructG3(ind, ref vse);
                                    string name = vse[0].Data.ToString();
                                    ind++;

                                    vse = new CommPacket.VvoStructElement[1];
                                    vse[0] = new CommPacket.VvoStructElement("value", DeviceDescription.VvoTransaction.VVODataTypes.ASCII.ToString(), "", 20);
                                    comm.GetDataStructG3(ind, ref vse);
                                    string value = vse[0].Data.ToString();
                                    ind++;
                                    verificationTextNo++;

                                    if (uploadParamType == "SIL")
                                    {
                                        verificationParamId.Add(paramId);
                                        verificationName.Add(name);
                                        verificationValue.Add(value);
                                    }
                                    else
                                    {
                                        verificationNonSilParamId.Add(paramId);
                                        verificationNonSilName.Add(name);
                                        verificationNonSilValue.Add(value);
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
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerificationTextCountString, subDeviceTypeId));

                        state = States.waitLoadCountString;
                        break;
                    case States.waitLoadCountString:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                CommPacket.VvoStructElement[] vse = new CommPacket.VvoStructElement[1];
                                // The count string is read as a 6-character ASCII element.
                                vse[0] = new CommPacket.VvoStructElement("name", DeviceDescription.VvoTransaction.VVODataTypes.ASCII.ToString(), "", 6 );
                                comm.GetDataStructG3(1, ref vse);

                                // After the SIL pass the job loops back to request for a second,
                                // non-SIL pass, and after that pass it moves on to the device
                                // status. A verification therefore sends two requests and reads
                                // two text lists and two count strings.
                                if (uploadParamType == "SIL")
                                {
                                    verificationSilTextCountString = vse[0].Data.ToString();
                                    uploadParamType = "NONSIL";
                                    state = States.request;
                                }
                                else
                                {
                                    verificationTextCountString = vse[0].Data.ToString();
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
                        // Reached after a finished action, after a rejected lock/unlock parameter,
                        // or at the end of verification; comm is still the previous packet when
                        // its progress is read.
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.DeviceStatus, subDeviceTypeId));

                        state = States.waitReloadState;
                        break;
                    case States.waitReloadState:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                CommPacket.VvoStructElement[] vse = new CommPacket.VvoStructElement[2];
                                vse[0] = new CommPacket.VvoStructElement("Sil_Active", DeviceDescription.VvoTransaction.VVODataTypes.UBYTE.ToString());
                                vse[1] = new CommPacket.VvoStructElement("State", DeviceDescription.VvoTransaction.VVODataTypes.UBYTE.ToString());
                                comm.GetDataStructG3(1, ref vse);

                                silDevice = vse[0].GetDataByte;
                                // The State byte is cast straight to DtmContext.DeviceLockStates
                                // and reported as csr.State; silDevice keeps the Sil_Active byte
                                // for csr.SilDevice.
                                silState = (DtmContext.DeviceLockStates)vse[1].GetDataByte;

                                // Only a plain Lock or unlock triggers a full upload, because
                                // these are the actions that change device variables. This matches
                                // VariablesChanged.
                                if (action == SilFunctions.Actions.lockNotSil || action == SilFunctions.Actions.unlock)
                                {
                                    state = States.reload;
                                }
                                else
                                    state = States.doneOK;
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.reload:
                        // The reload runs as a nested upload job built from the current variables
                        // and context.
                        JobRequestData jrd = new JobRequestData();
                        jrd.JobType = CommJob.JobTypes.uploadGui;
                        //Upload static parameters: this job read all static data e.g. manufacturer, and variables and reads this data from the device
                        reloadJob = CommJobSelection.GetCommJobUpload(new DtmMethodArgument(devData, context, dictionary), jrd, commServer, parList, transactionsList);

                        state = States.waitingReload;
                        break;

                    case States.waitingReload:
                        // The nested job's percent (0 to 100) is scaled to a fraction and reported
                        // under the reloadState step; for example, 40 percent becomes 0.4.
                        progress = progressData.GetProgressInfo((int)States.reloadState, reloadJob.Progress.Percent / 100d, jobType);

                        // This job drives the nested job itself by calling DoJob once per doJob
                        // call. A release request is checked before this state runs, so a cancel
                        // stops the calls.
                        reloadJob.DoJob();

                        if (reloadJob.JobState == JobStates.done)
                        {
                            // Success is copied here, but doneOK sets it to true again on the next
                            // call; on failure, the nested job's error text becomes this job's
                            // lastError.
                            Success = reloadJob.Success;

                            if (Success == false)
                            {
                                lastError = reloadJob.GetLastError();
                                state = States.doneError;
                            }
                            else
                            {
                                state = States.doneOK;
                                // From here on, GetVariables returns the reloaded set.
                                devData = reloadJob.GetVariables();
                            }
                        }
                        break;
                    case States.doneError:
                        // Terminal states report full progress and set jobDone; each is reached
                        // one call after the state that chose it.
                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = false;
                        jobDone = true;
                        break;

                    case States.doneOK:
                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = true;
                        jobDone = true;
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// Only stores the inputs and parses the request; no packet is created until the first
        /// doJob call.
        /// </summary>
        public CommJobLockingP3(JobRequestData initData, NetCommWrapper commServer , DtmContext context, InstanceVariables devData 
            , Parameters parList, Transactions transactionsList , Text.TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.lockingP3;
            state = States.notStarted;

            this.context = context;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            subDeviceTypeId = "";

            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();

            xmlDoc.LoadXml(initData.SpecificData);

            // int.Parse throws for a missing or non-numeric action attribute, so the job cannot be
            // built without one. verifyResult is true only for the exact string "1".
            action = (SilFunctions.Actions)int.Parse(xmlDoc.DocumentElement.GetAttribute("action"));
            pin = DtmMethodsBase.IntParse(xmlDoc.DocumentElement.GetAttribute("pin"));
            verifyResult = ( xmlDoc.DocumentElement.GetAttribute("verifyResult") == "1");

            silDevice = 0;

            verificationTextCountString = "0";
            verificationSilTextCountString = "0";

            // 44 stays the language byte unless the request state finds locale 0x0407.
            lan = 44;   //Default English
        }

        /// <summary>
        /// Releases the packet currently held in comm, if one has been created.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }

        #endregion

        #region Results

        /// <summary>
        /// Builds the locking result. Success is decided by the last communication status and by
        /// whether the job ended in its error state, so a
        /// device-side rejection still yields res.Success = 1 with csr.Success false.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            CsrLocking csr = new CsrLocking();
            csr.Action = action;

            // doneError also covers cancellation: a job canceled before any packet completed still
            // has commStatus 0, but it lands in the failure branch with lastError "Canceled".
            if (commStatus == 0 && state != States.doneError)
            {
                csr.Success = actionSuccessful;
                csr.State = silState;

                csr.VerifySilConstant = verificationStringConstant;
                csr.VerifySilCounts = verificationSilTextCountString;
                csr.VerifyCounts = verificationTextCountString;

                csr.DeviceSnr = verificationSnr;

                csr.FunctionCheckRequired = functionCheckRequired;

                csr.SilDevice = silDevice;

                res.SpecificData = csr;
                res.Success = 1;

                // Verification texts are attached only for verification actions. A pass whose
                // lists are still null leaves the matching csr arrays unset.
                if (action == SilFunctions.Actions.verification || action == SilFunctions.Actions.StartVerificationForWriteProtected)
                {
                    if (verificationName != null)
                    {
                        csr.VerifyName = new string[verificationName.Count];
                        csr.VerifyValue = new string[verificationValue.Count];
                        csr.VerifyId = new string[verificationParamId.Count];

                        // Each array is sized by its own list's count, and the contents are copied
                        // only when both names and values exist, so a zero-count pass yields empty
                        // arrays.
                        if (verificationName.Count > 0 && verificationValue.Count > 0)
                        {
                            verificationName.CopyTo(csr.VerifyName);
                            verificationValue.CopyTo(csr.VerifyValue);
                            verificationParamId.CopyTo(csr.VerifyId);
                        }
                    }

                    if (verificationNonSilName != null)
                    {
                        csr.NoneSilName = new string[verificationNonSilName.Count];
                        csr.NoneSilValue = new string[verificationNonSilValue.Count];
                        csr.NoneSilId = new string[verificationNonSilParamId.Count];

                        if (verificationNonSilName.Count > 0 && verificationNonSilValue.Count > 0)
                        {
                            verificationNonSilName.CopyTo(csr.NoneSilName);
                            verificationNonSilValue.CopyTo(csr.NoneSilValue);
                            verificationNonSilParamId.CopyTo(csr.NoneSilId);
                        }
                    }
                }
            }
            else 
            {   
                csr.Success = false;
                res.SpecificData = csr;
                // The error info pairs the last communication status with lastError; for example,
                // status 0 with "Canceled" after a release request.
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
                res.Success = 0;
            }
        }
        public override Runtime.Variables.InstanceVariables GetVariables()
        {
            // Returns the variables given to the constructor unless a reload succeeded, in which
            // case it returns the reloaded set.
            return devData;
        }

        /// <summary>
        /// Whether variables were changed by the job (after lock or unlock)
        /// </summary>
        public override bool VariablesChanged
        {
            // Once notStarted has run, AutoLockUnlock has become unlockSil or lockAndVerify and
            // writePinAndLockAndVerify has become lockAndVerify, so none of these report changed
            // variables.
            get { return (action == SilFunctions.Actions.lockNotSil || action == SilFunctions.Actions.unlock); }
        }

        #endregion

    }
}
