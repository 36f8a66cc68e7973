/*
 * Reads verification data from a device in a fixed order: a verification string constant, then the
 * serial number and firmware version, then it sends a verification request, polls its state until
 * ready and uploads the resulting list of parameter id, name and value entries. doJob is called
 * repeatedly and advances the state machine by at most one step per call. Each step that sends
 * data creates a new CommPacket in comm, and the matching wait state reads it once PollAsync
 * returns true. Every request is addressed through the sub-device id computed in the first step.
 * GetSpecificData later turns the collected fields, or the last error, into the service result.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using static ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoTransaction;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Job to load verification data.
    /// </summary>
    public class CommJobHwVerifyP3Sil : CommJob
    {
        #region Implementation

        /// <summary>
        /// Current step of the state machine; doJob switches on it and each case sets the next one,
        /// so the declaration order of States is also the normal path through the job.
        /// </summary>
        private States state;
        /// <summary>
        /// Only DeviceTypeId is read from the context, once, to derive subDeviceTypeId.
        /// </summary>
        private DtmContext context;
        private InstanceVariables devData;
        private Parameters parList;
        /// <summary>
        /// Used in loadText to resolve the named parameters VerificationParameterID,
        /// VerificationName and VerificationValue into packet parameters.
        /// </summary>
        private Transactions transactionsList;

        /// <summary>
        /// Number of verification entries reported by the device; it sets how many parameter
        /// triples loadText requests and waitLoadText reads back.
        /// </summary>
        private int verificationTextCount;
        /// <summary>
        /// Counts entries read so far; reset to 0 in waitLoadTextNo and raised once per entry in
        /// waitLoadText.
        /// </summary>
        private int verificationTextNo;
        /// <summary>
        /// Language code sent with the verification request; it starts at 44 and is changed only in
        /// the request step.
        /// </summary>
        private int lan;

        private string verificationStringConstant;
        private string verificationSnr;
        private string verificationFirmwareVersion;
        private string subDeviceTypeId;
        /// <summary>
        /// These three lists are filled together, one item each per entry, so they always have the
        /// same length after a successful read.
        /// </summary>
        private ArrayList verificationParamId;
        private ArrayList verificationName;
        private ArrayList verificationValue;
        /// <summary>
        /// Status of the packet that completed last; GetSpecificData reports success only if it is
        /// OK and the job succeeded, and puts it into the error info otherwise.
        /// </summary>
        private int commStatus;

        /// <summary>
        /// Packet in flight; replaced by each step that starts a new request, so only the most
        /// recent one is still referenced for Release.
        /// </summary>
        private CommPacket comm;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="initData">data for initialization</param>
        /// <param name="commServer">Server for communication</param>
        /// <param name="context">Interface to application and the Wizard pages</param>
        /// <param name="devData">service data</param>
        /// <param name="parList">parameter list</param>
        /// <param name="transactionsList">list with transactions</param>
        /// <param name="dictionary">text provider for messages</param>
        public CommJobHwVerifyP3Sil(JobRequestData initData, NetCommWrapper commServer, DtmContext context, InstanceVariables devData, Parameters parList, Transactions transactionsList,
    TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            // The state starts at notStarted, so the first doJob call only sets up progress and
            // the sub-device id and sends nothing yet.
            jobType = JobTypes.hardwareVerifyP3Sil;
            state = States.notStarted;

            this.context = context;
            this.devData = devData;

            this.parList = parList;
            this.transactionsList = transactionsList;
            this.subDeviceTypeId = "";

            // Default language code, used unless the request step finds a current locale id of
            // 1031.
            this.lan = 44;
        }
        
        /// <summary>
        /// Decoded from the single byte read in waitRequestState; any value other than Ready or
        /// NotAvailable, not only RequestInWork, makes the job poll again.
        /// </summary>
        private enum EnumVerificationRequestState
        {
            RequestInWork = 0,
            Ready = 1,
            NotAvailable = 2
        }

        /// <summary>
        /// Only ElectronicSwapParameters is sent by this job; the request step fixes the selection
        /// to it.
        /// </summary>
        private enum EnumVerificationSelection
        {
            ChangedSilParameter = 0,
            ChangedNonSilParameter = 1,
            AllSilParameter = 2,
            AllNonSilParameter = 3,
            ElectronicSwapParameters = 4
        }

        enum States
        {
            notStarted,
            loadStringConstant,
            waitLoadStringConstant,
            loadInfo,
            waitLoadInfo,
            request,
            waitRequest,
            waitRequestState,
            loadTextNo,
            waitLoadTextNo,
            loadText,
            waitLoadText,
            doneOK, doneError
        };

        /// <summary>
        /// Executes a part of the job. 
        /// </summary>
        protected override void doJob()
        {
            // Cancellation is checked before every step, even while a packet is pending, and ends
            // the job at once: it goes straight to done and skips the progress update made in the
            // doneError case.
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                this.Success = false;
                jobDone = true;
                return;
            }

            switch (state)
            {
                case States.notStarted:
                    // The three weights 20, 20 and 60 add up to 100, and each step is keyed by its
                    // state's number, so GetProgressInfo must be called with these same state
                    // values.
                    progressData.AddStep((int)States.loadStringConstant, 20, dictionary.Text("editor_sId_121204_081339") + "...");
                    progressData.AddStep((int)States.loadInfo, 20, dictionary.Text("editor_sId_121204_081339") + "...");
                    progressData.AddStep((int)States.loadText, 60, dictionary.Text("editor_sId_121204_081339") + "...");

                    // All later Vvo3IndexNo calls depend on subDeviceTypeId, so it has to be set
                    // here before any packet is built.
                    ZalvarenSubDeviceId zalvarenSubId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                    subDeviceTypeId = zalvarenSubId.SubId;

                    state = States.loadStringConstant;
                    break;
                case States.loadStringConstant:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(Vvo3Struct.VerifyString, subDeviceTypeId));
                    state = States.waitLoadStringConstant;
                    break;
                case States.waitLoadStringConstant:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            CommPacket.VvoStructElement[] structData = new CommPacket.VvoStructElement[] {
                                new CommPacket.VvoStructElement("VerifyString", "ASCII", "", 20)
                                };
                            // Reads parameter 1 as a single 20-character ASCII field and keeps its
                            // text as the verification string constant.
                            comm.GetDataStructG3(1, ref structData, false);

                            verificationStringConstant = structData[0].Data.ToString();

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
                    // The progress is taken from comm before it is replaced, so it reflects the
                    // packet of the string constant step that has just finished.
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(Vvo3Struct.SerialNumberString, subDeviceTypeId));
                    // A second upload parameter in the same packet; its result is read below as
                    // the firmware version.
                    comm.AddParameterG3(2, 16);
                    state = States.waitLoadInfo;
                    break;
                case States.waitLoadInfo:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            CommPacket.VvoStructElement[] structData = new CommPacket.VvoStructElement[] {
                                new CommPacket.VvoStructElement("SerialNumber", "ASCII", "", 12)
                                };
                            comm.GetDataStructG3(1, ref structData, false);

                            //binding
                            verificationSnr = structData[0].Data.ToString();

                            structData = new CommPacket.VvoStructElement[] {
                                new CommPacket.VvoStructElement("FirmwareVersionAscii", "ASCII", "", 19)
                                };
                            // Parameter 2 is read with a 19-character ASCII layout, while
                            // parameter 1 above used a 12-character one.
                            comm.GetDataStructG3(2, ref structData, false);

                            //binding
                            verificationFirmwareVersion = structData[0].Data.ToString();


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
                    // Unlike the other steps this is a download: the selection and language are
                    // written to the device to start the verification.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(Vvo3Struct.VerificationRequest, subDeviceTypeId));

                    CommPacket.VvoStructElement[] structElements = new CommPacket.VvoStructElement[2];
                    structElements[0] = new CommPacket.VvoStructElement("Selection", VvoTransaction.VVODataTypes.ASCII.ToString(), (int)EnumVerificationSelection.ElectronicSwapParameters);

                    // The field is only ever changed here and never set back to 44, so a job that
                    // has switched to 49 keeps that value.
                    if (dictionary.CurrentLanguage.LocaleId == 1031)
                        this.lan = 49;

                    structElements[1] = new CommPacket.VvoStructElement("VerificationLanguage", VvoTransaction.VVODataTypes.ASCII.ToString(), this.lan);

                    // Both elements are written into parameter 1, selection first and language
                    // second, in the order of the array.
                    comm.SetDataStructG3(1, ref structElements);

                    state = States.waitRequest;
                    break;
                case States.waitRequest:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            // The first state query is queued in the same call that sees the
                            // request complete, so the job goes straight to waitRequestState.
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(Vvo3Struct.VerificationRequestState, subDeviceTypeId));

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
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            CommPacket.VvoStructElement[] structData = new CommPacket.VvoStructElement[] {
                                new CommPacket.VvoStructElement("State", "UBYTE")
                                };

                            comm.GetDataStructG3(1, ref structData, false);

                            //binding
                            EnumVerificationRequestState st = (EnumVerificationRequestState)structData[0].GetDataByte;

                            if (st == EnumVerificationRequestState.Ready)
                            {
                                state = States.loadTextNo;
                            }
                            else if (st == EnumVerificationRequestState.NotAvailable)
                            {
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                            }
                            else
                            {
                                // A fresh upload of the request state is made each time the device
                                // is not ready; this loop has no retry limit and ends only on
                                // Ready, NotAvailable, a failed transfer or cancellation.
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(Vvo3Struct.VerificationRequestState, subDeviceTypeId));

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
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(Vvo3Struct.VerificationTextCount, subDeviceTypeId));

                    state = States.waitLoadTextNo;
                    break;
                case States.waitLoadTextNo:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            CommPacket.VvoStructElement[] structData = new CommPacket.VvoStructElement[] {
                                new CommPacket.VvoStructElement("Count", "UWORD")
                                };
                            comm.GetDataStructG3(1, ref structData, false);

                            // The three result lists are created here, so they exist for every job
                            // that gets this far, even one with no entries.
                            verificationTextCount = structData[0].GetDataByte;
                            verificationTextNo = 0;

                            state = States.loadText;
                            verificationName = new ArrayList();
                            verificationValue = new ArrayList();
                            verificationParamId = new ArrayList();

                            // With no entries the job ends successfully without running loadText,
                            // which also keeps the division in loadText from using a zero count.
                            if (verificationTextCount == 0)
                                state = States.doneOK;
                        }
                        else
                        {
                            lastError = dictionary.Text("104");
                            state = States.doneError;
                        }
                    }
                    break;
                case States.loadText:
                    double pos1 = 1.0;
                    // 0.5 comes first, so the division is done in double; for example with 3
                    // entries and none read yet this gives 0.5 * 0 / 3 = 0.
                    pos1 = 0.5 * verificationTextNo / verificationTextCount;

                    progress = progressData.GetProgressInfo((int)state, pos1, jobType);

                    int index = 1;
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // All entries go into one packet, three parameters each, numbered in order:
                    // with 2 entries, indexes 1 to 3 belong to the first and 4 to 6 to the second.
                    for (long i = 1; i <= verificationTextCount; i++)
                    {
                        comm.AddParameterG3(index, "VerificationParameterID", transactionsList, 1);
                        index++;
                        comm.AddParameterG3(index, "VerificationName", transactionsList, 1);
                        index++;
                        comm.AddParameterG3(index, "VerificationValue", transactionsList, 1);
                        index++;
                    }
                    state = States.waitLoadText;
                    break;
                case States.waitLoadText:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            // Reading back must follow the same order as the request: for each
                            // entry first the parameter id, then the name, then the value, with
                            // the index going up by one each time.
                            index = 1;
                            for (long i = 1; i <= verificationTextCount; i++)
                            {
                                CommPacket.VvoStructElement[] structData = new CommPacket.VvoStructElement[] {
                                new CommPacket.VvoStructElement("value", "UWORD")
                                };
                                comm.GetDataStructG3(index, ref structData, false);

                                //binding:
                                string paraId = structData[0].Data.ToString();
                                index++;

                                structData = new CommPacket.VvoStructElement[] {
                                new CommPacket.VvoStructElement("name", "ASCII", "", 20)
                                };
                                comm.GetDataStructG3(index, ref structData, false);

                                //binding:
                                string name = structData[0].Data.ToString();
                                index++;

                                structData = new CommPacket.VvoStructElement[] {
                                new CommPacket.VvoStructElement("value", "ASCII", "", 20)
                                };
                                comm.GetDataStructG3(index, ref structData, false);

                                //binding:
                                string value = structData[0].Data.ToString();
                                index++;
                                verificationTextNo++;
                                // All three lists get one item at the same time, so position k in
                                // each list belongs to the same entry.
                                verificationParamId.Add(paraId);
                                verificationName.Add(name);
                                verificationValue.Add(value);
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
                case States.doneError:
                    // Both end states rebuild the same final progress, set Success and mark the
                    // job done; only the success flag differs.
                    progress = new ProgressInfo(jobType, "", 100, false);
                    this.Success = false;
                    jobDone = true;
                    break;
                case States.doneOK:
                    progress = new ProgressInfo(jobType, "", 100, false);
                    this.Success = true;
                    jobDone = true;
                    break;
            }
        }

        /// <summary>
        /// Should release all internal resources and finish the current job
        /// </summary>
        public override void Release()
        {
            // Releases only the packet still held in comm; without this check a job released
            // before its first packet was created would hit a null reference.
            if (comm != null)
            {
                comm.Release();
            }
        }


        /// <summary>
        /// The outcome depends on the job's success and on commStatus, which holds the status of
        /// the last packet that completed. A job that ended in error or was canceled reports
        /// failure even when that status is OK, e.g. when the device reports the verification
        /// results as not available.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            CsrHwExchangeSil csr = new CsrHwExchangeSil();
            // Both conditions are needed: Success is true only through doneOK, and commStatus is
            // the status of the last completed packet.
            if (commStatus == (int)NetCommWrapper.VVOCommState.OK && this.Success)
            {
                csr.Success = true;
               
                csr.VerifySilConstant = verificationStringConstant;
                csr.DeviceSnr = verificationSnr;
                csr.VerifyFirmwareVersion = verificationFirmwareVersion;

                // SpecificData is the csr object itself, so the arrays filled after this line
                // still end up in the result.
                res.SpecificData = csr;
                res.Success = 1;

                if (verificationName != null)
                {
                    // Each array is sized from its own list, so with zero entries the result holds
                    // empty arrays rather than null.
                    csr.VerifyName = new String[verificationName.Count];
                    csr.VerifyValue = new String[verificationValue.Count];
                    csr.VerifyId = new String[verificationParamId.Count];

                    // The copy runs only when there is at least one name and one value; the id
                    // list has the same length, as all three lists are filled together.
                    if (verificationName.Count > 0 && verificationValue.Count > 0)
                    {
                        verificationName.CopyTo(csr.VerifyName);
                        verificationValue.CopyTo(csr.VerifyValue);
                        verificationParamId.CopyTo(csr.VerifyId);
                    }
                }
            }
            else
            {
                csr.Success = false;
                res.SpecificData = csr;
                // The error info pairs the numeric status with lastError; after a cancellation
                // lastError is "Canceled", while commStatus still holds the last packet's status.
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
                res.Success = 0;
            }
        }
        
        #endregion 
    }
}
