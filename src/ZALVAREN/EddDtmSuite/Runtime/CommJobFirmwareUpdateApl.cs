/*
 * Drives one firmware-update screen request as a polled state machine: each doJob call runs one
 * step, either building a single packet or polling the packet sent by the step before it. The
 * request's FirmwareUpdateState picks the branch at the start: initWebServer sends one download of
 * the HTTP protocol value, and any other state sends one upload of the names() variables. Both
 * branches end in doneOK or doneError, and the next call there sets jobDone. The parameters
 * deserialized in the constructor are both input and output: values read are written back into
 * them, and GetSpecificData serializes them.
 */
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// The job of the firmware update screen of an APL device (FdtControlFirmwareUpdateApl). In the
    /// state preCheck it reads the device's identification and network data through the
    /// description's VVO3 transactions; in the state initWebServer it writes the HTTP protocol
    /// (APL_Protocols_HTTP) requested, which switches the device's web server. Its result is the
    /// FirmwareUpdateAplParameters of the request with the values read.
    /// </summary>
    public class CommJobFirmwareUpdateApl : CommJob
    {
        /// <summary>
        /// The two waiting states also serve as progress step keys, because AddStep registers their
        /// numbers and GetProgressInfo is called with the current state.
        /// </summary>
        private enum States
        {
            notStarted,
            waitingUpload,
            waitingDownload,
            doneOK,
            doneError
        }

        private States state = States.notStarted;
        private int commStatus;
        private CommPacket comm;
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;
        /// <summary>
        /// Filled only on the upload branch; each item's CommIndex ties a packet parameter back to
        /// its item when the answer is read.
        /// </summary>
        private ArrayList items = new ArrayList();
        private FirmwareUpdateAplParameters parameters;

        /// <param name="initData">SpecificData the serialized FirmwareUpdateAplParameters of the screen</param>
        public CommJobFirmwareUpdateApl(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.firmwareUpdateApl;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            parameters = FirmwareUpdateAplParameters.DeSerialize(initData.SpecificData);
        }

        /// <summary>The variables the pre check reads: name and tag, serial number (as number and text), the
        /// software and hardware versions as text (the P3 functions' names), the IP address and the HTTP protocol.</summary>
        private string[] names()
        {
            // The cast expects P3Functions for the context's namespace. names() is called when the
            // items are built and again at read-back, and both calls must give the same order
            // because the read-back matches texts by position.
            P3Functions p3 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            return new[] { "DeviceName", "DeviceTag", "Serialnumber", "SerialNumberAscii_SerialNumberAscii", p3.GetParNameFirmwareVersionAscii(),
                p3.GetParNameHwVersionAscii(), "APL_Net_IP_Address", "APL_Protocols_HTTP" };
        }

        protected override void doJob()
        {
            // A cancel ends the job on this very call with jobDone set, without passing through
            // the doneError case, so no final progress is set.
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
                case States.notStarted:
                    Success = true;
                    progressData.StartPerc = 0;
                    progressData.EndPerc = 100;
                    // Both steps weigh 90, but only one branch runs per job, so only one of them
                    // is ever reported.
                    progressData.AddStep((int)States.waitingUpload, 90, dictionary.Text("6103"));
                    progressData.AddStep((int)States.waitingDownload, 90, dictionary.Text("dev1_sId_69"));
                    if (parameters.FirmwareUpdateState == FirmwareUpdateState_Apl.initWebServer)
                    {
                        // the HTTP protocol alone, written by its sub index of the protocols' transaction
                        Parameter http = parList.Items.GetItemByName("APL_Protocols_HTTP");
                        // If the parameter is missing or its transaction is not a
                        // VvoG3Transaction, the job fails with the parameter name as error;
                        // commStatus is still 0 then, so the error info carries "0".
                        VvoG3Transaction protocols = http == null ? null : transactionsList.Items.GetItemByName(http.TransactionName) as VvoG3Transaction;
                        if (protocols == null)
                        {
                            lastError = "APL_Protocols_HTTP";
                            state = States.doneError;
                            break;
                        }
                        // The requested value goes into the instance variable first, because
                        // SetDownloadData takes the data to write from devData.
                        devData.GetVariable(http.Name).ValueInt = parameters.AplProtocolsHttp.Value;
                        upDownloadItemP3 item = new upDownloadItemP3(0, protocols, null, context.OnlineInfo.Vvo3ParameterVersion, http.Name, true);
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // The parameter number is item.CommIndex, which must match the number
                        // SetDownloadData fills.
                        comm.AddParameterG3(item.CommIndex, protocols.Index, item.SubIndex);
                        item.SetDownloadData(comm, devData);
                        state = States.waitingDownload;
                        break;
                    }
                    items = upDownloadItemP3.GetUploadItemListP3(names(), devData, context, parList, transactionsList);
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    foreach (upDownloadItemP3 item in items)
                        comm.AddParameterG3(item.CommIndex, item.LinkedTransaction.Index);
                    state = States.waitingUpload;
                    break;

                case States.waitingUpload:
                    // The packet's own progress is scaled into the waitingUpload step's weight.
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // a value the device does not hold stays invalid, the others are taken
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK || commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                        {
                            ArrayList read = new ArrayList();
                            foreach (upDownloadItemP3 item in items)
                                if (comm.GetParameterStatus(item.CommIndex) == 0)
                                {
                                    item.SetVariables(comm, devData, context, dictionary, parList, false);
                                    foreach (TransactionContent content in item.LinkedTransaction.Content)
                                        read.Add(content.ParameterName);
                                }
                            // the texts in the order of names(), the HTTP protocol last
                            string[] n = names();
                            // Seven texts against eight names: positions 0 to 6 fill a text, and
                            // position 7, the HTTP protocol, fills the integer. For example, i = 4
                            // is the P3 firmware version name and fills SoftwareVersionAscii.
                            FirmwareUpdateASCIIParameter[] texts = { parameters.DeviceName, parameters.DeviceTag, parameters.SerialNumber, parameters.SerialNumberAscii,
                                parameters.SoftwareVersionAscii, parameters.HardwareVersionAscii, parameters.AplNetIpAddress };
                            for (int i = 0; i < n.Length; i++)
                            {
                                InstanceVariable v = devData.GetVariable(n[i]);
                                if (v == null || !read.Contains(n[i]))
                                    continue;
                                if (i < texts.Length)
                                {
                                    // Serialnumber at i = 2 is taken as text too, through
                                    // ValueStr.
                                    texts[i].Value = v.ValueStr;
                                    texts[i].bValid = true;
                                }
                                else
                                {
                                    parameters.AplProtocolsHttp.Value = v.ValueInt;
                                    parameters.AplProtocolsHttp.bValid = true;
                                }
                            }
                            // The job succeeds even when no item was read; such parameters keep
                            // the validity they had in the request.
                            state = States.doneOK;
                        }
                        else
                        {
                            // A status of 5, for example, gives "E5", a line break and the
                            // packet's error text.
                            lastError = "E" + commStatus + "\n" + comm.GetErrorText();
                            state = States.doneError;
                        }
                    }
                    break;

                case States.waitingDownload:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // Only OK is accepted here, unlike the upload, which also takes
                        // VVOErrorCode; the parameter status of the download is not checked.
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            state = States.doneOK;
                        else
                        {
                            lastError = "E" + commStatus + "\n" + comm.GetErrorText();
                            state = States.doneError;
                        }
                    }
                    break;

                case States.doneOK:
                    // The done states are reached one call after the state is set, so the job
                    // needs one extra poll to finish.
                    progress = new ProgressInfo(jobType, "", 100, false);
                    Success = true;
                    jobDone = true;
                    break;

                case States.doneError:
                    progress = new ProgressInfo(jobType, "", 100, false);
                    Success = false;
                    jobDone = true;
                    break;
            }
        }

        public override void Release()
        {
            // comm is null until the first packet is built, so a job canceled before its first
            // step has nothing to release.
            if (comm != null)
                comm.Release();
        }

        /// <summary>
        /// The parameters of the request with the values read (those not read stay invalid), as
        /// the screen reads them; on failure with the comm status and the last error.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            res.SpecificData = parameters.Serialize();
            // The parameters are serialized on failure too; after a failed upload no value was
            // written into them, so they come back as requested.
            if (!Success)
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
        }
    }
}
