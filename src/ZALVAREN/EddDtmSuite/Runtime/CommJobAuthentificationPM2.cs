/*
 * Reads or writes a PM2 device's Bluetooth access code and pre-shared key through a state machine
 * that moves one step per doJob call, addressing both by a numeric parameter and index bytes. The
 * constructor maps the request's mode attribute to a starting state; init states build a packet
 * and waiting states poll it until it finishes. After a successful download, the job runs a
 * change-counter upload, copies the counters into devData and records ChangeCounterSb in the
 * CsrAuthentification result. GetSpecificData returns that result on success and on failure, and a
 * pending release request ends the job as failed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// State and result live in fields, so each doJob call continues where the previous one
    /// stopped.
    /// </summary>
    public class CommJobAuthentificationPM2 : CommJob
    {
        /// <summary>
        /// Each transfer has an init/waiting pair. After a download come reload and waitingReload
        /// for the change counters, and done and doneError are terminal.
        /// </summary>
        private enum States
        {
            initUploadBlePin,
            waitingUploadBlePin,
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
        /// Packet of the current step. Each init state replaces it, and Release frees only this
        /// packet, not the change-counter loader.
        /// </summary>
        private CommPacket comm = null;
        /// <summary>
        /// Status of the last finished packet. During the reload it keeps the download's OK status,
        /// so a reload failure is reported with that status together with the loader's message.
        /// </summary>
        private int commStatus;
        /// <summary>
        /// Filled from the loader after a successful reload; its items are cast to ChangeCounter.
        /// </summary>
        private ArrayList changeCounters;
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        private string newBlePw;
        private string newPskPw;
        private CsrAuthentification sr;
        private DtmContext context;
        /// <summary>
        /// Created in the reload state and null before it; waitingReload relies on it having been
        /// created.
        /// </summary>
        private SpecialCommFunctionChangeCounter changeCounterLoader = null;
      

        /// <summary>
        /// Kept for waitingUploadBlePin, which goes on to the key upload only in uploadInfo mode.
        /// </summary>
        private string jobMode = "";

        /// <summary>
        /// Authentification job for PM2 devices
        /// </summary>
        /// <param name="initData">XMLData from Host e.g. initiator requests from menu</param>
        /// <param name="commServer">Communications object</param>
        /// <param name="devData">All device communication variables</param>
        /// <param name="parList">List of all device communication parameters</param>
        /// <param name="transactionsList">List of all device communication transactions</param>
        /// <param name="dictionary">Text dictionary to load texts from</param>
        public CommJobAuthentificationPM2(JobRequestData initData, NetCommWrapper commServer, DtmContext context, InstanceVariables devData, Parameters parList,
            Transactions transactionsList, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            sr = new CsrAuthentification();
            jobType = JobTypes.authentificationPM2; 
            // Default start, also used when the mode matches none of the cases below.
            state = States.initUploadBlePin;
            
            this.context = context;

            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;

            XmlDocument doc = new XmlDocument();
            // LoadXml throws on malformed request XML, so such a request fails during
            // construction.
            doc.LoadXml(initData.SpecificData);

            // Modes: uploadBlePin, uploadPsk, uploadInfo, downloadBlePin, downloadPsk

            jobMode = doc.DocumentElement.GetAttribute("mode");
            // Example: uploadInfo reads the code and then the key, uploadBlePin stops after the
            // code, and uploadPsk reads only the key.
            switch (jobMode)
            {
                case "uploadBlePin":
                case "uploadInfo":
                    state = States.initUploadBlePin;
                    break;
                case "uploadPsk":
                    state = States.initUploadPsk;
                    break;

                case "downloadBlePin":

                    // The attribute is optional. Without it newBlePw stays null, and the download
                    // step ends with the length error.
                    if (doc.DocumentElement.HasAttribute("newBlePin")) newBlePw = doc.DocumentElement.GetAttribute("newBlePin");

                    state = States.initDownloadBlePin;
                    break;

                case "downloadPsk":

                    // A missing key attribute leaves newPskPw null and leads to the key length
                    // error.
                    if (doc.DocumentElement.HasAttribute("newPskPw")) newPskPw = doc.DocumentElement.GetAttribute("newPskPw");

                    state = States.initDownloadPsk;
                    break;
            }
        }

        protected override void doJob()
        {
            // Checked before the switch, so a cancel ends the job on the next call, whatever step
            // is pending.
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

                    progressData.AddStep((int)States.initUploadBlePin, 50, dictionary.Text("Author_sId_160928_144818") + "...");
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

                    // Requests parameter 138 at the index built by IndexBytes into slot 1; the
                    // waiting state reads slot 1 back.
                    comm.AddParameter(1, 138, true, IndexBytes("5,0"));

                    state = States.waitingUploadBlePin;
                    break;
                case States.waitingUploadBlePin:
                    // PollAsync returns false while the transfer is still running, so this state
                    // repeats on later calls.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();

                        if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                        {
                            // The code arrives as an integer and is padded to six digits, so 4711
                            // becomes 004711, matching the six-character length the download step
                            // requires.
                            int BAC = comm.GetDataInt(1);
                            sr.PwBle = BAC.ToString("000000");

                            if (jobMode == "uploadInfo")
                                state = States.initUploadPsk;
                            else
                                state = States.done;                       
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

                case States.initUploadPsk:

                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                    progressData.AddStep((int)States.initUploadPsk, 50, dictionary.Text("Author_sId_160928_144818") + "...");
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

                    // Requests the key as a byte array from parameter 98 with four index bytes.
                    comm.AddParameter(1, 98, true, IndexBytes("0,9,0,0"));
                    state = States.waitingUploadPsk;
                    break;
                case States.waitingUploadPsk:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();

                        if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                        {
                            // A null array, or one whose length is not 20, leaves PwPsk unset, and
                            // the job still finishes successfully.
                            Byte[] bytes = comm.GetDataArray(1);

                            if (bytes != null)
                            {
                                if (bytes.Length == 20)
                                {
                                    // The 20 bytes become 20 ASCII characters, which are then put
                                    // into the dashed display form.
                                    string PSK = ByteArray.ByteArrayToAscii(bytes);
                                    sr.PwPsk = FormatPskUi(PSK);
                                }
                            }
                            //else if PSK authentification is not supported, leave jump over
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
                        // Recorded before sending, so the result holds the new code even if the
                        // write fails.
                        sr.PwBle = newBlePw;

                        // Uses the same parameter and index as the upload, and the next line
                        // writes the code as a string into slot 1.
                        comm.AddParameter(1, 138, true, IndexBytes("5,0"));
                        comm.SetData(1, newBlePw);
                        state = States.waitingDownloadBlePin;
                    }
                    else
                    {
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
                            // Job is complete, go and reload everything
                            state = States.reload;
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

                    // 24 is 20 key characters plus four dashes; only this input length is checked.
                    if (newPskPw != null && newPskPw.Length == 24)
                    {
                        sr.PwPsk = newPskPw;

                        //Remove formatting characters
                        newPskPw = newPskPw.Replace("-", "");
                        // The key without dashes is sent as ASCII bytes, so 20 characters give 20
                        // bytes, the same length the upload accepts.
                        byte[] bytes = ByteArray.AsciiToByteArray(newPskPw);

                        comm.AddParameter(1, 98, true, IndexBytes("0,9,0,0"));
                        comm.SetDataArray(1, bytes);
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
                            //Job is complete, go and reload everything
                            state = States.reload;
                        }
                        else
                        {
                            lastError = dictionary.Text("104");
                            state = States.doneError;
                        }
                    }
                    break;

                #endregion

                case States.reload:

                    // Loader that uploads the change counters into devData using the same context,
                    // parameters and transactions; it is driven from waitingReload, not started
                    // here.
                    changeCounterLoader = new SpecialCommFunctionChangeCounterMet(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, this.devData,
                        parList, transactionsList);

                    state = States.waitingReload;
                   
                    break;

                case States.waitingReload:

                    // The loader advances one step per call, like this job, until its
                    // CommFunctionState reaches done.
                    changeCounterLoader.DoJob();

                    if (changeCounterLoader.CommFunctionState == JobStates.done)
                    {
                        if (changeCounterLoader.Success) // Communication
                        {
                            // Each counter's device value is written into the devData variable of
                            // the same name, and that variable is marked as fully loaded.
                            changeCounters = changeCounterLoader.ChangeCounterList;
                            for (int i = 0; i < changeCounters.Count; i++)
                            {
                                ChangeCounter cntr = (ChangeCounter)changeCounters[i];
                                devData.GetVariable(cntr.Name).ValueLong = cntr.CounterDevice;
                                devData.GetVariable(cntr.Name).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            }
                            // Read after the loop, so it reflects any counter of that name that
                            // was just copied.
                            sr.ChangeCounterSb = devData.GetVariable("ChangeCounterSb").ValueStr;
                            state = States.done;
                        }
                        else
                        {
                            // Example: loader status 5 with message X gives E5, then a newline,
                            // then X.
                            lastError = "E" + changeCounterLoader.CommStatus + "\n" + changeCounterLoader.ErrorMessage;
                            state = States.doneError;
                        }
                    }
                    break;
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
        /// Frees only the packet of the current step; the change-counter loader is not touched.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// sr is returned in both branches. After a failed reload commStatus is still OK from the
        /// download, but Success is false, so error info is added with the loader's message.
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
        /// Turns a 20-character key into five groups of four joined by dashes; a key of any other
        /// length is returned unchanged.
        /// </summary>
        private string FormatPskUi(string pskPw)
        {
            // Split PSK - 20 char length format e.g.: 1111-2222-aaaa-bbbb
            string localPskUi = "";
            if (pskPw.Length == 20)
            {
                // Offsets 0, 4, 8, 12 and 16 cover the key, so ABCDEFGHIJKLMNOPQRST becomes
                // ABCD-EFGH-IJKL-MNOP-QRST.
                for (int t = 0; t < 5; t++)
                {
                    string part = pskPw.Substring(t * 4, 4);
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
