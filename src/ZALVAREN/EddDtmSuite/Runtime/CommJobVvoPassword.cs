/*
 * Reads or writes device passwords as a state machine chosen by the mode attribute of the job's
 * XML. upload reads the device name, type and version, checks whether the device is supported, and
 * then reads two password values. uploadPsk reads a preshared key. download writes a new password
 * to the device and then hands it to the comm server. downloadPsk writes a key and then an enable
 * code. Each doJob call builds a packet in comm or polls the pending one, and results collect in a
 * CsrVvoPassword that GetSpecificData returns.
 */
using System;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{

    public class CommJobVvoPassword : CommJob
    {
        /// <summary>
        /// waitingSendCommServer is both the end of a password download and the direct target when
        /// the password is unchanged.
        /// </summary>
        enum States { initUpload,waitingUpload1,initUploadPsk,waitingUploadPsk,initEnablePsk,waitingEnabelPsk,waitingUpload2,initDownload,waitingDownload,waitingSendCommServer,initDownloadPsk,waitingDownloadPsk, done };

        States state;
        /// <summary>
        /// Packet of the latest request. The waiting states poll it, and Release frees it.
        /// </summary>
        CommPacket comm;

        /// <summary>
        /// Remains 0 until a poll completes, because no code sets it before that.
        /// </summary>
        int commStatus;
        
        InstanceVariables devData;
        /// <summary>
        /// Stays null when the newVvoPw attribute is absent; the same holds for the other password
        /// fields below.
        /// </summary>
        string newVvoPw;
        string newPskPw;
        string oldVvoPw;
        /// <summary>
        /// Parsed from the savePw attribute; only the value 1 asks the comm server to save the new
        /// password.
        /// </summary>
        int savePw;
        /// <summary>
        /// Code written after a successful key download to enable that key.
        /// </summary>
        string enabledPskPw;

        /// <summary>
        /// Created when the enable request is built and checked in waitingEnabelPsk.
        /// </summary>
        CommJob.TimeoutCheck timeout;

        /// <summary>
        /// Result object filled by the upload states. GetSpecificData returns it even on failure.
        /// </summary>
        CsrVvoPassword sr;
        DtmContext context;
        public CommJobVvoPassword(JobRequestData initData, NetCommWrapper commServer, DtmContext context, InstanceVariables devData, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            sr = new CsrVvoPassword();

            this.jobType = CommJob.JobTypes.vvoPassword;
            // initUpload is the default, so a missing or unrecognized mode runs an upload.
            this.state = States.initUpload;

            this.context = context;
            this.devData = devData;
            XmlDocument data = new XmlDocument();
            data.LoadXml(initData.SpecificData);

            switch (data.DocumentElement.GetAttribute("mode"))
            {

                case "upload":
                    state = States.initUpload;
                    break;

                case "download":
                    if (data.DocumentElement.HasAttribute("newVvoPw"))
                        newVvoPw = data.DocumentElement.GetAttribute("newVvoPw");
                    if (data.DocumentElement.HasAttribute("oldVvoPw"))
                        oldVvoPw = data.DocumentElement.GetAttribute("oldVvoPw");
                    // GetAttribute returns an empty string for a missing attribute, so int.Parse
                    // throws here unless savePw is present and numeric.
                    savePw = int.Parse(data.DocumentElement.GetAttribute("savePw"));
                    // If the new password equals the old one, including when both are absent,
                    // nothing is written to the device and only the comm server is updated.
                    if (newVvoPw != oldVvoPw)
                        state = States.initDownload;
                    else
                        state = States.waitingSendCommServer;
                    break;

                case "uploadPsk":
                    state = States.initUploadPsk;
                    break;

                case "downloadPsk":
                    if (data.DocumentElement.HasAttribute("newPskPw"))
                        newPskPw = data.DocumentElement.GetAttribute("newPskPw");
                    if (data.DocumentElement.HasAttribute("enabledPskPw"))
                        enabledPskPw = data.DocumentElement.GetAttribute("enabledPskPw");
                    state = States.initDownloadPsk;
                    break;
            }
        }

        protected override void doJob()
        {
            // A release request ends the job as canceled from any state and returns before the
            // state switch.
            if (releaseRequest)
            {
                state = States.done;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }
            switch (state)
            {

                #region initUpload

                case States.initUpload:

                    // One packet reads the device name, the device type and a version byte array.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                    comm.AddParameter(1, 9, true, CommJob.IndexBytes(""));
                    comm.AddParameter(2, 29, true, CommJob.IndexBytes("0"));
                    comm.AddParameter(3, 112, false, CommJob.IndexBytes(""));

                    state = States.waitingUpload1;
                    break;

                case States.waitingUpload1:

                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            byte[] b = comm.GetDataArray(3);
                            // The first three bytes of parameter 112 form the version, so reading
                            // b[2] relies on the array holding at least three bytes.
                            DeviceVersionInfo converting = new DeviceVersionInfo(b[0], b[1], b[2]);
                            sr.DeviceName = comm.GetDataString(1);
                            sr.DeviceType = comm.GetDataInt(2);
                            // The state is set to waitingUpload2 first so that the type check can
                            // change it to done. The test after the switch then decides whether to
                            // build the next request.
                            state = States.waitingUpload2;
                            // Type 1391 is handled exactly as 391 from here on.
                            if (sr.DeviceType == 1391)
                                sr.DeviceType = 391;
                            switch (sr.DeviceType)
                                {
                                //device with new password memory        
                                case 391:
                                    break;

                                case 624:
                                case 625:
                                case 693:
                                    // These types need a version composite of at least 1030010,
                                    // and below that the job fails with text 3338. The rejection
                                    // paths set state done and Success false but not jobDone; the
                                    // done case sets jobDone on the next call.
                                    if(converting.Composite < 1030010)
                                    {
                                        lastError = dictionary.Text("3338");
                                        state = States.done;
                                        Success = false;

                                        
                                    }
                                    break;
                                //Devices without new password memory    
                                case 662:
                                case 761:
                                case 762:
                                    break;
                                default:

                                    lastError = dictionary.Text("3338");
                                    state = States.done;
                                    Success = false;

                                    break;
                            }
                            // The password read is built in the same call that accepted the
                            // device, so waitingUpload2 polls this new packet.
                            if (state == States.waitingUpload2)
                            {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                                comm.AddParameter(1, 161, false, CommJob.IndexBytes("1"));
                                comm.AddParameter(2, 161, false, CommJob.IndexBytes("2"));
                            }

                        }
                        else
                        {
                            lastError = dictionary.Text("104");
                            Success = false;
                            jobDone = true;
                            state = States.done;
                        }
                    }
                    break;

                case States.waitingUpload2:

                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            // Each raw value is XORed with the same fixed mask before it is
                            // stored. These are the same two indices of parameter 161 that
                            // initDownload writes.
                            int val = comm.GetDataInt(1) ^ 1431655765;
                            sr.PwVvo = val;
                            val = comm.GetDataInt(2) ^ 1431655765;
                            sr.PwVv = val;

                            Success = true;
                            jobDone = true;
                            state = States.done;
                        }
                        else
                        {
                            lastError = dictionary.Text("104");
                            Success = false;
                            jobDone = true;
                            state = States.done;
                        }
                    }
                    break;


                case States.initUploadPsk:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                    comm.AddParameter(1, 98, true, CommJob.IndexBytes("0,9,1,0"));

                    state = States.waitingUploadPsk;
                    break;

                case States.waitingUploadPsk:

                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            // A missing array, or one that is not exactly 20 bytes, leaves PwPsk
                            // unchanged, but the job still succeeds.
                            byte[] dataArr = comm.GetDataArray(1);
                            if (dataArr != null)
                            {
                                if (dataArr.Length == 20)
                                {
                                    string pskAscii = ByteArray.ByteArrayToAscii(dataArr);


                                    // FormatPskUi turns the 20 ASCII characters into five
                                    // dash-separated groups of four.
                                    sr.PwPsk = FormatPskUi(pskAscii);
                                }
                            }
                            Success = true;
                            jobDone = true;
                            state = States.done;
                        }
                        else
                        {
                            lastError = dictionary.Text("104");
                            Success = false;
                            jobDone = true;
                            state = States.done;
                        }
                    }
                    break;

                #endregion


                #region initDownload

                case States.initDownload:

                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                    int pw = 0;

                    // The same number derived from newVvoPw is written as text to both indices 1
                    // and 2 of parameter 161.
                    pw = commServer.VvoPasswordValue(newVvoPw);

                    comm.AddParameter(1, 161, false, CommJob.IndexBytes("1"));
                    comm.SetData(1, pw.ToString());
                    comm.AddParameter(2, 161, false, CommJob.IndexBytes("2"));
                    comm.SetData(2, pw.ToString());

                    state = States.waitingDownload;
                    break;

                case States.waitingDownload:

                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            // The device write succeeded; the next call hands the password to the
                            // comm server.
                            state = States.waitingSendCommServer;
                        }
                        else
                        {
                            lastError = dictionary.Text("104");
                            Success = false;
                            jobDone = true;
                            state = States.done;
                        }
                    }
                    break;

                case States.waitingSendCommServer:
                    // savePw == 1 is passed as the save flag. This step also runs when the
                    // password was unchanged and nothing was written to the device.
                    commServer.SetNewVvoPassword(newVvoPw, "PasswordVVO", savePw == 1);
                    Success = true;
                    jobDone = true;
                    state = States.done;
                    break;
                #endregion

                #region initDownloadPsk

                case States.initDownloadPsk:

                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                    //Check PSK Password Lenght
                    if (newPskPw != null && newPskPw.Length == 24)
                    {

                        // The length 24 is checked before the dashes are removed, matching the 20
                        // characters plus four separators that FormatPskUi produces. For example,
                        // ABCD-EFGH-IJKL-MNOP-QRST becomes ABCDEFGHIJKLMNOPQRST before conversion
                        // to bytes.
                        newPskPw = newPskPw.Replace("-", "");
                        byte[] byteArr = ByteArray.AsciiToByteArray(newPskPw);

                        comm.AddParameter(1, 98, true, CommJob.IndexBytes("0,9,1,0"));
                        comm.SetDataArray(1, byteArr);

                        
                    }
                    else
                    {
                        // No poll has run on this path, so commStatus keeps its earlier value.
                        // GetSpecificData still reports this error because Success is false.
                        lastError = "Invalid key length";
                        Success = false;
                        jobDone = true;
                        state = States.done;
                        // This break skips the move to waitingDownloadPsk, so the state stays
                        // done.
                        break;
                    }
         

                    state = States.waitingDownloadPsk;
                    break;

                case States.waitingDownloadPsk:

                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            // The enable code is sent only after the key itself was written
                            // successfully.
                            state = States.initEnablePsk;
                        }
                        else
                        {
                            lastError = dictionary.Text("104");
                            Success = false;
                            jobDone = true;
                            state = States.done;
                        }
                    }
                    break;

                case States.initEnablePsk:

                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                    //Password Mngt Code enable
                    comm.AddParameter(1, 161, false, CommJob.IndexBytes("4"));
                    // Writes the enable code to index 4 of parameter 161.
                    comm.SetData(1, enabledPskPw);

                    //ALarm DELAY
                    timeout = new CommJob.TimeoutCheck(10);
                    // The timeout starts when the request is built, so its period overlaps the
                    // request.
                    state = States.waitingEnabelPsk;
                    break;

                case States.waitingEnabelPsk:

                    if (comm.PollAsync())
                    {
                        // Completion is accepted only when PollAsync reports done and the timeout
                        // has also passed, so a fast reply still waits out the full delay before
                        // its status is read.
                        if (timeout.TimeOver)
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                Success = true;
                                jobDone = true;
                                state = States.done;
                            }
                            else
                            {
                                lastError = dictionary.Text("104");
                                Success = false;
                                jobDone = true;
                                state = States.done;
                            }
                        }
                    }
                    break;

                #endregion

                // Sets jobDone for paths that only set state done, such as the type and version
                // rejections in waitingUpload1.
                case States.done:
                    jobDone = true;
                    break;
            }
        }
        /// <summary>
        /// Releases only the packet currently held in comm.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// Results are returned only when the last status is OK and the job succeeded. A device
        /// rejected in waitingUpload1 has an OK status but Success false, so it takes the error
        /// branch with name --- and type 0.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (commStatus == (int)NetCommWrapper.VVOCommState.OK && Success == true)
            {
                res.SpecificData = sr;
            }
            else
            {
                sr.DeviceName = "---";
                sr.DeviceType = 0;
                res.SpecificData = sr;
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }
        /// <summary>
        /// For a 20-character key, the first block of four starts ret and each later block is
        /// appended after a dash, giving 24 characters. A key of any other length is returned
        /// unchanged.
        /// </summary>
        private string FormatPskUi(string pskPw)
        {
            string ret = "";
            if (pskPw.Length == 20)
            {
                for(int i=0; i < 5; i++)
                {
                    string b = pskPw.Substring(i * 4, 4);
                    if (ret == "")
                        ret = b;
                    else
                        ret = ret + "-" + b;
                }
            }
            else
            {
                ret = pskPw;
            }


            return ret;
        }
    }
}
