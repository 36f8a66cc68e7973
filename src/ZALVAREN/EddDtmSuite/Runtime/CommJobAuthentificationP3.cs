/*
 * Reads or writes a device's Bluetooth access code, pin mode and DTLS pre-shared key through a
 * state machine that moves one step per doJob call, naming the values by G3 parameter names. The
 * constructor reads the mode attribute from the request XML and picks the starting state. Each
 * init state builds a new CommPacket and moves to its waiting state, which polls that packet until
 * it finishes. Values read or written are stored in a CsrAuthentification object, and
 * GetSpecificData returns it whether the job succeeded or failed. A pending release request ends
 * the job as failed before any step runs, and Release frees the current packet.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// All progress is kept in fields, so each doJob call carries on from the state the previous
    /// call left behind.
    /// </summary>
    public class CommJobAuthentificationP3 : CommJob
    {
        /// <summary>
        /// Transfer steps come in init/waiting pairs: the init state starts a transfer and the
        /// waiting state polls it. done and doneError are terminal and mark the job as finished.
        /// </summary>
        private enum States
        {
            initUploadBlePin,
            waitingUploadBlePin,
            initUploadPinMode,
            waitingUploadPinMode,
            initUploadPsk,
            waitingUploadPsk,
            initEnablePsk,
            waitingEnabelPsk,
            initDownload,
            initDownloadPsk,
            waitingDownloadPsk,
            initDownloadBlePin,
            waitingDownloadBlePin,
            reload,
            waitingReload,
            done,
            doneError
        }
        private States state; //Current state
        /// <summary>
        /// Packet of the current step. Each init state replaces it, and Release frees only the one
        /// held at that moment.
        /// </summary>
        private CommPacket comm = null;
        /// <summary>
        /// Status of the last finished packet. It keeps its default if the job fails before any
        /// packet completes, for example on a bad code length, and GetSpecificData reports it
        /// either way.
        /// </summary>
        private int commStatus;
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        /// <summary>
        /// New Bluetooth code from the request; stays null when the attribute is absent.
        /// </summary>
        private string newBlePw;
        /// <summary>
        /// New key from the request, expected in its 24-character dashed form.
        /// </summary>
        private string newPskPw;
        /// <summary>
        /// Result sent back to the host. It is filled step by step, so a failed job still returns
        /// whatever was stored before the failure.
        /// </summary>
        private CsrAuthentification sr;
        private DtmContext context;


        /// <summary>
        /// Kept after construction because waitingUploadPinMode checks it to decide whether the key
        /// upload follows.
        /// </summary>
        private string jobMode = "";

        /// <summary>
        /// Authentification job for profile 3 devices
        /// </summary>
        /// <param name="initData">XMLData from Host e.g. initiator requests from menu</param>
        /// <param name="commServer">Communications object</param>
        /// <param name="devData">All device communication variables</param>
        /// <param name="parList">List of all device communication parameters</param>
        /// <param name="transactionsList">List of all device communication transactions</param>
        /// <param name="dictionary">Text dictionary to load texts from</param>
        public CommJobAuthentificationP3(JobRequestData initData, NetCommWrapper commServer, DtmContext context, InstanceVariables devData, Parameters parList,
            Transactions transactionsList, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            sr = new CsrAuthentification();
            jobType = JobTypes.authentificationP3; 
            // Default start, also used when the mode attribute matches none of the cases below.
            state = States.initUploadBlePin;
            
            this.context = context;

            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;

            XmlDocument doc = new XmlDocument();
            // LoadXml throws on malformed request XML, so such a request fails while the job is
            // being constructed.
            doc.LoadXml(initData.SpecificData);

            // Modes: uploadBlePin, uploadBlePskPin, uploadPsk, uploadInfo, downloadBlePin, downloadPsk

            jobMode = doc.DocumentElement.GetAttribute("mode");
            // Example: uploadBlePskPin reads the Bluetooth code, then the pin mode, then the key;
            // uploadBlePin and uploadInfo stop after the pin mode; uploadPsk reads only the key.
            switch (jobMode)
            {
                case "uploadBlePin":
                case "uploadBlePskPin":
                case "uploadInfo":

                    state = States.initUploadBlePin;
                    break;
                case "uploadPsk":

                    state = States.initUploadPsk;
                    break;

                case "downloadBlePin":

                    // The attribute is optional. Without it newBlePw stays null, and
                    // initDownloadBlePin ends the job with the length error.
                    if (doc.DocumentElement.HasAttribute("newBlePin")) newBlePw = doc.DocumentElement.GetAttribute("newBlePin");

                    state = States.initDownloadBlePin;
                    break;

                case "downloadPsk":

                    // A missing key attribute likewise leaves newPskPw null and leads to the key
                    // length error.
                    if (doc.DocumentElement.HasAttribute("newPskPw")) newPskPw = doc.DocumentElement.GetAttribute("newPskPw");

                    state = States.initDownloadPsk;
                    break;
            }
        }

        protected override void doJob()
        {
            // Checked before the switch, so a cancel takes effect on the next call whatever step
            // is pending, and the packet in flight is not polled again.
            if (releaseRequest)
            {
                state = States.done;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else
            switch (state)
            {
                #region Authentification Upload
                case States.initUploadBlePin:

                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                    // Registers a progress step keyed by this state's number; the next line turns
                    // the current state and the packet progress into the value reported to the
                    // host.
                    progressData.AddStep((int)States.initUploadBlePin, 50, dictionary.Text("Author_sId_160928_144818") + "...");
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

                    // Requests the BluetoothAccessCode parameter in slot 1; the waiting state
                    // reads the result back from the same slot.
                    comm.AddParameterG3(1, "BluetoothAccessCode", transactionsList, 1);

                    state = States.waitingUploadBlePin;
                    break;
                case States.waitingUploadBlePin:
                    // PollAsync returns false while the transfer is still running, so this state
                    // is revisited on later doJob calls until it reports completion.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();

                        if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                        {
                            // One-element descriptor that names the structure member to extract
                            // and its ASCII type; GetDataStructG3 fills its Data through the ref
                            // argument.
                            CommPacket.VvoStructElement[] varsBle = new CommPacket.VvoStructElement[1];
                            varsBle[0] = new CommPacket.VvoStructElement("BluetoothAccessCode_AccessCode", "ASCII");
                            comm.GetDataStructG3(1, ref varsBle, false);

                            string BAC = varsBle[0].Data.ToString();
                            sr.PwBle = BAC.ToString();
                            state = States.initUploadPinMode;
                        }
                        else
                        {
                            // Any status other than OK ends the job with dictionary text 104, and
                            // nothing is retried.
                            lastError = dictionary.Text("104");
                            state = States.doneError;
                        }
                    }
                    break;

                case States.initUploadPinMode:

                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                    comm.AddParameterG3(1, "AccessProtection_ActiveMode", transactionsList, 1);

                    state = States.waitingUploadPinMode;
                    break;

                case States.waitingUploadPinMode:

                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();

                        if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                        {
                            CommPacket.VvoStructElement[] varsProt = new CommPacket.VvoStructElement[1];
                            // The mode is read as a single unsigned byte.
                            varsProt[0] = new CommPacket.VvoStructElement("AccessProtection_ActiveMode", "UBYTE");                           
                            comm.GetDataStructG3(1, ref varsProt, false);

                            int PMM = varsProt[0].GetDataByte;
                            // Stored as a decimal string, for example byte 2 becomes "2".
                            sr.PwPinMode = PMM.ToString();
                            
                            if (jobMode == "uploadBlePskPin")
                                state = States.initUploadPsk;
                            else
                                state = States.done;
                        }
                        else
                        {
                            lastError = dictionary.Text("104");
                            state = States.doneError;
                        }
                    }
                    break;

                case States.initUploadPsk:

                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                    progressData.AddStep((int)States.initUploadBlePin, 50, dictionary.Text("Author_sId_160928_144818") + "...");
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

                    // Requests the DtlsPsk parameter in slot 1 of a new packet. This state is
                    // reached directly for uploadPsk, or after the pin mode for uploadBlePskPin.
                    comm.AddParameterG3(1, "DtlsPsk", transactionsList, 1);

                    state = States.waitingUploadPsk;
                    break;
                case States.waitingUploadPsk:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();

                        if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                        {
                            CommPacket.VvoStructElement[] varsPsk = new CommPacket.VvoStructElement[1];
                            varsPsk[0] = new CommPacket.VvoStructElement("DtlsPsk_Key", "ASCII");
                            comm.GetDataStructG3(1, ref varsPsk, false);

                            string PSK = varsPsk[0].Data.ToString();
                            // The raw key is turned into the dashed display form, so 20 characters
                            // become 24 with four dashes, the same form the download step expects
                            // as input.
                            sr.PwPsk = FormatPskUi(PSK);

                            state = States.done;
                        }
                        else
                        {
                            lastError = dictionary.Text("104");
                            state = States.doneError;
                        }

                    }
                    break;
                #endregion

                #region Authentification Download

                case States.initDownloadBlePin:

                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    progressData.AddStep((int)States.initDownloadBlePin, 50, dictionary.Text("Author_sId_160920_071239") + "...");
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

                    // Only a 6-character code is sent. For any other length, or no code, the job
                    // ends with an error.
                    if (newBlePw != null && newBlePw.Length == 6)
                    {              
                        // Recorded before the transfer is sent, so the result carries the new code
                        // even if the download later fails.
                        sr.PwBle = newBlePw;

                        // The new code is passed as the value to write, using the same slot 1
                        // addressing as the upload.
                        comm.AddParameterG3(1, "BluetoothAccessCode", transactionsList, 1, newBlePw);
                        state = States.waitingDownloadBlePin;
                    }
                    else
                    {
                        // commStatus is not changed here, so the error info reports the status of
                        // any earlier packet, or the default.
                        lastError = "Invalid access code length";
                        state = States.doneError;
                    }
                    break;

                case States.waitingDownloadBlePin:

                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();

                        if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                        {
                            // A successful write finishes the job directly; this job does not
                            // reload change counters.
                            state = States.done;
                        }
                        else
                        {
                            lastError = dictionary.Text("104");
                            state = States.doneError;
                        }
                    }
                    break;

                case States.initDownloadPsk:

                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    progressData.AddStep((int)States.initDownloadBlePin, 50, dictionary.Text("Author_sId_160920_071239") + "...");
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

                    // 24 is the dashed form, 20 key characters plus four dashes, e.g.
                    // ABCD-EFGH-IJKL-MNOP-QRST; only this input length is checked.
                    if (newPskPw != null && newPskPw.Length == 24)
                    {
                        // The result keeps the dashed form, which matches what the upload path
                        // shows.
                        sr.PwPsk = newPskPw;
                        //Remove formatting characters
                        newPskPw = newPskPw.Replace("-", "");            

                        // The value sent has the dashes removed, giving 20 characters for the
                        // example above.
                        comm.AddParameterG3(1, "DtlsPsk", transactionsList, 1, newPskPw);
                        state = States.waitingDownloadPsk;
                    }
                    else
                    {
                        lastError = "Invalid key length";
                        state = States.doneError;
                    }
                    break;

                case States.waitingDownloadPsk:

                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();

                        if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                        {
                            state = States.done;
                        }
                        else
                        {
                            lastError = dictionary.Text("104");
                            state = States.doneError;
                        }
                    }
                    break;

                #endregion



                case States.doneError:
                    // Both terminal states report 100 progress and set jobDone; they differ only
                    // in Success.
                    progress = new ProgressInfo(jobType, "", 100, false);
                    Success = false;
                    jobDone = true;
                    break;
                case States.done:

                    progress = new ProgressInfo(jobType, "", 100, false);
                    Success = true;
                    jobDone = true;
                    break;
            }
        }

        /// <summary>
        /// Frees only the packet of the current step, and comm stays assigned afterwards.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// sr is returned in both branches. Error info is added when the last status is not OK or
        /// the job did not succeed: a cancel after an OK transfer keeps the OK status, but Success
        /// is false, so it still yields error info with the text Canceled.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK &&
                Success)
            {
                // No error
                res.SpecificData = sr;
            }
            else
            {
                // Error
                res.SpecificData = sr;
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        /// <summary>
        /// Turns a 20-character key into five groups of four characters joined by dashes; a key of
        /// any other length is returned unchanged.
        /// </summary>
        private string FormatPskUi(string pskPw)
        {
            // Split PSK - 20 char length format e.g.: 1111-2222-aaaa-bbbb
            string localPskUi = "";
            if (pskPw.Length == 20)
            {
                // Offsets 0, 4, 8, 12 and 16 cover the whole key, so ABCDEFGHIJKLMNOPQRST becomes
                // ABCD-EFGH-IJKL-MNOP-QRST.
                for (int t = 0; t < 5; t++)
                {
                    string part = pskPw.Substring(t * 4, 4);
                    // The first group is taken without a leading dash; each later group is
                    // appended after one.
                    if (localPskUi == "")
                        localPskUi = part;
                    else
                        localPskUi = localPskUi + "-" + part;
                }
            }
            else
            {
                localPskUi = pskPw;
            }
            return localPskUi;
        }
    }
}
