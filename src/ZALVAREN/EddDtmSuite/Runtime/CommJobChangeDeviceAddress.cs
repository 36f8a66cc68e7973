/*
 * Runs a polled state machine that either reads a device's current bus address or changes it, for
 * the bus types PB_DPV1, MODBUS_SL and HART. The constructor parses the job's XML request and
 * picks the starting state. Each doJob call then handles the current state: it either builds one
 * CommPacket or polls the pending one, and then moves the state on. The change path checks the new
 * address against the device's reported range, checks write-locking on PROFIBUS, writes the
 * address, points the comm server at the new address, reads the address back, and records the
 * result in devData and a synchronization set. GetSpecificData reports the outcome as XML or as
 * error info.
 */
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Only one packet is outstanding at a time. comm is created in a send state, polled in the
    /// following waiting state, and released and set to null as soon as its poll completes.
    /// </summary>
    public class CommJobChangeDeviceAddress : CommJob
    {
        #region private member
        /// <summary>
        /// Status of the most recently completed poll, where 0 is handled as success;
        /// GetSpecificData also reports it as the error code.
        /// </summary>
        private int commStatus;
        private InstanceVariables devData;
        private Parameters parList = null;
        private Transactions transactionsList;
        private DtmContext context = null;
        private CommPacket comm = null;
        /// <summary>
        /// Current step: the constructor sets the entry state and doJob advances it.
        /// </summary>
        private States state = States.notStarted;
        /// <summary>
        /// Station address as a string. It is the input on the change path and the output on the
        /// read path, and it is compared as text with the value read back.
        /// </summary>
        private string address = "";
        /// <summary>
        /// Second Modbus serial address. It goes through the same check, write and read-back steps
        /// as address while bHandleLevelmasterAddr is set; an empty string means it is not changed.
        /// </summary>
        private string addressLevelmaster = "";
        /// <summary>
        /// Reported to the caller; it is derived from the HART address after a HART read or a
        /// confirmed HART change.
        /// </summary>
        private string loopCurrentMode = "0";
        /// <summary>
        /// Set only on the PROFIBUS read path from the device's locking value: 0 gives "2", 2 gives
        /// "1", and 1 or any other value gives "0".
        /// </summary>
        private string deviceAddressWritability = "2";
        private string busType = "";
        /// <summary>
        /// Selects which Modbus address the check, write and read-back steps use: false means
        /// address, true means addressLevelmaster. It starts true only when no main address was
        /// supplied, and it is switched to true once a supplied main address has been confirmed.
        /// </summary>
        private bool bHandleLevelmasterAddr = false;
        /// <summary>
        /// Values are cast to int and used as progress step keys, so each waiting state identifies
        /// its own progress slice.
        /// </summary>
        private enum States
        {
            notStarted,
            ccSendAddressRetrieveReq,
            ccEvalAddressRetrieveResp,
            startAddrChange,
            checkNewAddr,
            waitingCheckNewAddr,
            checkAddressWritablePb,
            waitingCheckAddressWritablePb,
            changeAddress,
            waitingChangeAddress,
            reestablishConnection,
            waitingReestablishConnection,
            synchronizeData,
            doneOK,
            doneError
        }
        #endregion

        /// <summary>
        /// The subJob, bustype and address attributes are read from the XML in
        /// initData.SpecificData; the other arguments are kept for use while the job runs.
        /// </summary>
        public CommJobChangeDeviceAddress(JobRequestData initData,
                                          NetCommWrapper commServer, 
                                          InstanceVariables devData, 
                                          Parameters parList,
                                          Transactions transactionsList,
                                          DtmContext context,
                                          TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.changeDeviceAddress;

            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;

            //evaluate initdata
            XmlDocument xmlsd = new XmlDocument();
            // LoadXml throws on malformed request text, so a bad request fails at construction
            // rather than inside doJob.
            xmlsd.LoadXml(initData.SpecificData);
            // getAddress starts the read path and changeAddress the write path; any other value
            // leaves state at notStarted, where doJob takes no action.
            switch (xmlsd.DocumentElement.GetAttribute("subJob"))
            {
                case "getAddress":
                    busType = xmlsd.DocumentElement.GetAttribute("bustype");
                    state = States.ccSendAddressRetrieveReq;
                    break;
                case "changeAddress":
                    busType = xmlsd.DocumentElement.GetAttribute("bustype");
                    if (xmlsd.DocumentElement.GetAttribute("address") != null)
                        address = xmlsd.DocumentElement.GetAttribute("address");
                    if (xmlsd.DocumentElement.GetAttribute("addressLevelmaster") != null)
                        addressLevelmaster = xmlsd.DocumentElement.GetAttribute("addressLevelmaster");
                    if (xmlsd.DocumentElement.GetAttribute("loopCurrentMode") != null)
                        loopCurrentMode = xmlsd.DocumentElement.GetAttribute("loopCurrentMode");

                    // For Modbus serial, an empty address means only the level-master address is
                    // changed, so the steps start on that one. With both addresses given, the main
                    // address goes first and the level-master address follows after the read-back.
                    if (busType == "MODBUS_SL")
                    {
                        if (address != "")
                            bHandleLevelmasterAddr = false;
                        else
                            bHandleLevelmasterAddr = true;
                    }
                    state = States.startAddrChange;
                    break;
            }
        }

        /// <summary>
        /// Each call handles the current state once and returns. Send states only queue a packet,
        /// and waiting states return early until PollAsync reports completion, so the job moves
        /// forward only as doJob keeps being called.
        /// </summary>
        protected override void doJob()
        {
            // A pending release request ends the job as canceled before the current state is
            // handled, whatever step it was in.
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
                    break;

                #region retrieve address
                // Queues one upload: the address parameter for each bus type, plus a second
                // parameter on PROFIBUS (the write-lock value) and on Modbus (the level-master
                // address).
                case States.ccSendAddressRetrieveReq:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    switch (busType)
                    {
                        case "PB_DPV1":
                            comm.AddParameter(1, 0x2c, true, IndexBytes("2,0"));
                            comm.AddParameter(2, 0x2a, true, IndexBytes("2,0,6"));
                            break;
                        case "MODBUS_SL":
                            comm.AddParameter(1, 0x2c, true, IndexBytes("14,0"));
                            comm.AddParameter(2, 0x2c, true, IndexBytes("14,1"));
                            break;
                        case "HART":
                            comm.AddParameter(1, 0x2c, true, IndexBytes("1,0"));
                            break;
                        default:
                            Debug.Assert(false, "Unsupported bus type: " + busType);
                            break;
                    }
                    state = States.ccEvalAddressRetrieveResp;
                    break;

                // On success the values are taken from the reply by parameter number, matching the
                // numbers given when the parameters were added in the send state.
                case States.ccEvalAddressRetrieveResp:
                    // Returns false while the transfer is still running; the state is then left
                    // unchanged and polled again on the next call.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        switch (commStatus)
                        {
                            case 0:    //okay
                                switch (busType)
                                {
                                    case "PB_DPV1":
                                        address = comm.GetDataString(1);
                                        switch(comm.GetDataInt(2))
                                        {
                                            case 0:     //unlocked
                                                deviceAddressWritability = "2";
                                                break;
                                            case 1:     //write-locked
                                                deviceAddressWritability = "0";
                                                break;
                                            case 2:     //hw-locked
                                                deviceAddressWritability = "1";
                                                break;
                                            default:
                                                deviceAddressWritability = "0";
                                                break;
                                        }
                                        break;
                                    case "MODBUS_SL":
                                        address = comm.GetDataString(1);
                                        addressLevelmaster = comm.GetDataString(2);
                                        break;
                                    case "HART":
                                        address = comm.GetDataString(1);
                                        // Example: address "0" gives loopCurrentMode "1", and
                                        // address "3" gives "0".
                                        loopCurrentMode = address == "0" ? "1" : "0";
                                        break;
                                    default:
                                        Debug.Assert(false, "Unsupported bus type: " + busType);
                                        break;
                                }

                                state = States.doneOK;
                                break;
                            // Status 1 gets the dictionary text 104. Other failures use the
                            // packet's own error text and fall back to that same dictionary text
                            // only when it is null or empty.
                            case 1:
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                                break;
                            default:
                                lastError = comm.GetErrorText();
                                if (lastError == null || lastError == "") lastError = dictionary.Text("104");
                                state = States.doneError;
                                break;
                        }
                        // Released after every completed poll, success or not, so Release later
                        // finds nothing left from this step.
                        comm.Release();
                        comm = null;
                    }
                    break;
                #endregion retrieve address

                #region change address
                // Success is set here and cleared only by doneError or a cancel, so it already
                // reads true while the change is still in progress.
                case States.startAddrChange:
                    Success = true;
                    
                    //progress range of 0% to 100%
                    progressData.StartPerc = 0;
                    progressData.EndPerc = 100;

                    //add progress steps. These progress steps are based on experiences/testing
                    progressData.AddStep((int)States.waitingCheckNewAddr, 25, dictionary.Text("10113"));
                    progressData.AddStep((int)States.waitingCheckAddressWritablePb, 25, dictionary.Text("10113"));
                    progressData.AddStep((int)States.waitingChangeAddress, 25, dictionary.Text("10113"));
                    progressData.AddStep((int)States.waitingReestablishConnection, 25, dictionary.Text("10113"));

                    state = States.checkNewAddr;
                    break;

                // Reads a structure whose members 0 and 1 the next state takes as the lowest and
                // highest accepted address. On Modbus it targets whichever address is currently
                // being changed.
                case States.checkNewAddr:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    switch (busType)
                    {
                        case "PB_DPV1":
                            comm.AddParameter(1, 0x23, false, IndexBytes("254,44,0,2,0"));
                            break;
                        case "MODBUS_SL":
                            if (bHandleLevelmasterAddr == true)
                                comm.AddParameter(1, 0x23, false, IndexBytes("254,44,0,14,1"));
                            else
                                comm.AddParameter(1, 0x23, false, IndexBytes("254,44,0,14,0"));
                            break;
                        case "HART":
                            comm.AddParameter(1, 0x23, false, IndexBytes("254,44,0,1,0"));
                            break;
                        default:
                            Debug.Assert(false, "Unsupported bus type: " + busType);
                            break;
                    }
                    state = States.waitingCheckNewAddr;
                    break;

                case States.waitingCheckNewAddr:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // IntParse is applied to the requested address and to both bounds, so
                            // the comparison is numeric rather than textual.
                            int addr = DtmMethodsBase.IntParse(bHandleLevelmasterAddr ? addressLevelmaster : address);
                            int lower = DtmMethodsBase.IntParse(comm.GetStructDataString(1, 0));
                            int upper = DtmMethodsBase.IntParse(comm.GetStructDataString(1, 1));
                            // Bounds are inclusive: with lower 0 and upper 125, an address of 125
                            // passes and 126 ends the job with error text devname_sId_241.
                            if ((addr >= lower) && (addr <= upper))
                            {
                                // Only PROFIBUS checks write-locking before writing; the other bus
                                // types go straight to the write.
                                if (busType == "PB_DPV1")
                                    state = States.checkAddressWritablePb;
                                else
                                    state = States.changeAddress;
                            }
                            else
                            {
                                lastError = dictionary.Text("devname_sId_241");
                                state = States.doneError;
                            }
                        }
                        else
                        {
                            lastError = dictionary.Text("devname_sId_241");
                            state = States.doneError;
                        }
                        comm.Release();
                        comm = null;
                    }
                    break;

                // Reads the write-lock value again, from the same parameter that the getAddress
                // path reads on PROFIBUS.
                case States.checkAddressWritablePb:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameter(1, 0x2a, true, IndexBytes("2,0,6"));
                    state = States.waitingCheckAddressWritablePb;
                    break;

                case States.waitingCheckAddressWritablePb:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        switch (commStatus)
                        {
                            case 0:
                                // Only the value "0" lets the write go ahead; any other value ends
                                // the job with the lock error text.
                                if (comm.GetDataString(1) == "0")   // not write locked
                                {
                                    state = States.changeAddress;
                                }
                                else
                                {
                                    lastError = dictionary.Text("devname_sId_130828_141329");
                                    state = States.doneError;
                                }
                                break;
                            // Status 1 is not treated as a failure here, and the write is
                            // attempted anyway.
                            case 1:
                                state = States.changeAddress;
                                break;
                            default:
                                lastError = dictionary.Text("devname_sId_241");
                                state = States.doneError;
                                break;
                        }
                        comm.Release();
                        comm = null;
                    }
                    break;

                // The address is written to the same parameter that the read path and the
                // reconnection check use for this bus type.
                case States.changeAddress:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    switch (busType)
                    {
                        case "PB_DPV1":
                            comm.AddParameter(1, 0x2c, true, IndexBytes("2,0"));
                            break;
                        case "MODBUS_SL":
                            if (bHandleLevelmasterAddr == true)
                                comm.AddParameter(1, 0x2c, true, IndexBytes("14,1"));
                            else
                                comm.AddParameter(1, 0x2c, true, IndexBytes("14,0"));
                            break;
                        case "HART":
                            comm.AddParameter(1, 0x2c, true, IndexBytes("1,0"));
                            break;
                        default:
                            Debug.Assert(false, "Unsupported bus type: " + busType);
                            break;
                    }
                    // Only one value is written per pass: the level-master address when
                    // bHandleLevelmasterAddr is set, otherwise the main address.
                    comm.SetData(1, bHandleLevelmasterAddr ? addressLevelmaster : address);
                    state = States.waitingChangeAddress;
                    break;

                // After a successful write, devData is updated before the connection check:
                // TargetAddress, and on Modbus the matching address parameter.
                case States.waitingChangeAddress:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // Tracks whether the address the comm server connects by has been
                            // changed. A Modbus pass for the level-master address sets neither
                            // TargetAddress nor this flag, so no reconnect is made for it.
                            bool bSetAddress = false;
                            if (context.BusTypeParent != "USB")   // if USB lowlevel change the device address on his own
                            {
                                // TargetAddress only ever takes the main address; on a Modbus
                                // level-master pass it is left as it is.
                                if( (busType != "MODBUS_SL") || (bHandleLevelmasterAddr == false) )
                                {
                                    devData.GetVariable("TargetAddress").ValueStr = address;
                                    bSetAddress= true;
                                }
                            }
                            // The Modbus parameter names come from the function set for
                            // context.FunctionNameSpace. Setting the main address also requests a
                            // reconnect, even under a USB parent; the level-master address does
                            // not.
                            if (busType == "MODBUS_SL")
                            {
                                DtmMethodsBase textDict = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                                if (bHandleLevelmasterAddr == false)
                                {
                                    devData.GetVariable(textDict.GetParNameModbusAddress()).ValueStr = address;
                                    bSetAddress = true;
                                }
                                else
                                    devData.GetVariable(textDict.GetParNameLevelmasterAddress()).ValueStr = addressLevelmaster;
                            }

                            // SetAddress is passed devData after the variables above are written,
                            // so it receives the new values.
                            if (bSetAddress == true)
                            {
                                commServer.SetAddress(devData);
                                commServer.Reconnect();
                            }
                            state = States.reestablishConnection;
                        }
                        else
                        {
                            // A failed write on PROFIBUS under a PROFIBUS parent still moves the
                            // target to the new address and reconnects. Whether the change took
                            // effect is then decided by the read-back in
                            // waitingReestablishConnection.
                            if (busType == "PB_DPV1" && context.BusTypeParent == "PB_DPV1") 
                            {
                                devData.GetVariable("TargetAddress").ValueStr = address;
                                commServer.SetAddress(devData);
                                commServer.Reconnect();
                                state = States.reestablishConnection;
                            }
                            else
                            {
                                lastError = dictionary.Text("devname_sId_241");
                                state = States.doneError;
                            } 
                        }
                        comm.Release();
                        comm = null;
                    }
                    break;

                // Reads the address back from the parameter just written, through the reconnected
                // server when a reconnect was made.
                case States.reestablishConnection:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    switch (busType)
                    {
                        case "PB_DPV1":
                            comm.AddParameter(1, 0x2c, true, IndexBytes("2,0"));
                            break;
                        case "MODBUS_SL":
                            if (bHandleLevelmasterAddr == true)
                                comm.AddParameter(1, 0x2c, true, IndexBytes("14,1"));
                            else
                                comm.AddParameter(1, 0x2c, true, IndexBytes("14,0"));
                            break;
                        case "HART":
                            comm.AddParameter(1, 0x2c, true, IndexBytes("1,0"));
                            break;
                        default:
                            Debug.Assert(false, "Unsupported bus type: " + busType);
                            break;
                    }
                    state = States.waitingReestablishConnection;
                    break;

                case States.waitingReestablishConnection:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // The read-back must match the requested string exactly: a request of
                            // "5" read back as "5" passes, and anything else fails with
                            // devname_sId_241.
                            if ((bHandleLevelmasterAddr ? addressLevelmaster : address) == comm.GetDataString(1))
                            {
                                if (busType == "MODBUS_SL")
                                {
                                    // When both Modbus addresses were supplied and the main one is
                                    // now confirmed, the job goes round again from checkNewAddr
                                    // for the level-master address. The packet is released here
                                    // because the break skips the release further down.
                                    if ((addressLevelmaster != "") && (bHandleLevelmasterAddr == false))
                                    {
                                        bHandleLevelmasterAddr = true;
                                        state = States.checkNewAddr;
                                        comm.Release();
                                        comm = null;
                                        break;
                                    }
                                    else
                                    {
                                        state = States.synchronizeData;
                                    }
                                }
                                else
                                {
                                    if (busType == "HART")
                                    {
                                        // Recomputed from the confirmed HART address, so a change
                                        // to "0" reports "1".
                                        loopCurrentMode = address == "0" ? "1" : "0";
                                    }
                                    state = States.synchronizeData;
                                }
                            }
                            else
                            {
                                lastError = dictionary.Text("devname_sId_241");
                                state = States.doneError;
                            }
                        }
                        else
                        {
                            lastError = dictionary.Text("devname_sId_241");
                            state = States.doneError;
                        }
                        comm.Release();
                        comm = null;
                    }
                    break;

                // Writes the final addresses into devData and adds copies of those variables to
                // synchronizeData, which GetSynchronizeData hands out.
                case States.synchronizeData:
                    synchronizeData = new InstanceVariables(true);
                    switch (busType)
                    {
                        case "HART":
                            devData.GetVariable("HartAddress").ValueStr = address;
                            synchronizeData.Variables.Add(devData.GetVariable("HartAddress").Clone());
                            break;
                        case "PB_DPV1":
                            devData.GetVariable("ProfibusAddress").ValueStr = address;
                            synchronizeData.Variables.Add(devData.GetVariable("ProfibusAddress").Clone());
                            break;
                        case "MODBUS_SL":
                            DtmMethodsBase textDict = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                            // Only the Modbus addresses that were supplied are written and
                            // synchronized; an empty string is skipped.
                            if (address != "")
                            {
                                string parName = textDict.GetParNameModbusAddress();
                                devData.GetVariable(parName).ValueStr = address;
                                synchronizeData.Variables.Add(devData.GetVariable(parName).Clone());
                            }
                            if (addressLevelmaster != "")
                            {
                                string parName = textDict.GetParNameLevelmasterAddress();
                                devData.GetVariable(parName).ValueStr = addressLevelmaster;
                                synchronizeData.Variables.Add(devData.GetVariable(parName).Clone());
                            }
                            break;
                        default:
                            Debug.Assert(false, "Unsupported bus type: " + busType);
                            break;
                    }
                    state = States.doneOK;
                    break;
                #endregion change address

                // Both end states report 100 percent and set jobDone, so completion looks the same
                // either way and only Success tells the outcomes apart.
                case States.doneOK:
                    progress = new ProgressInfo(jobType, "", 100, false);
                    Success = true;
                    jobDone = true;
                    break;

                // States that move here set lastError first, and GetSpecificData reports it.
                case States.doneError:
                    progress = new ProgressInfo(jobType, "", 100, false); //indicates job finish issue
                    Success = false;
                    jobDone = true;
                    break;
            }
        }

        /// <summary>
        /// Frees a packet that is still outstanding, for example when the job ends while a waiting
        /// state is still polling.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
                comm = null;
            }
        }

        /// <summary>
        /// On success the four values are returned as attributes of a ChangeDeviceAddress element.
        /// On the read path, values the bus type does not read keep their defaults; a PROFIBUS
        /// read, for example, reports loopCurrentMode "0".
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (Success)
            {
                XmlDocument e = new XmlDocument();
                e.LoadXml("<ChangeDeviceAddress/>");
                e.DocumentElement.SetAttribute("address", address);
                e.DocumentElement.SetAttribute("addressLevelmaster", addressLevelmaster);
                e.DocumentElement.SetAttribute("addressWritability", deviceAddressWritability);
                e.DocumentElement.SetAttribute("loopCurrentMode", loopCurrentMode);
                res.SpecificData = e.OuterXml;
            }
            else
            {
                // commStatus is the status of the last completed poll, so a job canceled before
                // any poll reports 0.
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        public override InstanceVariables GetVariables()
        {
            return devData;
        }

        /// <summary>
        /// Reports true in every case, including the read path and failed jobs.
        /// </summary>
        public override bool VariablesChanged
        {
            get { return true; }
        }

        /// <summary>
        /// Filled only by the synchronizeData step of the change path; the read path and failed
        /// changes do not set it in this job.
        /// </summary>
        public override InstanceVariables GetSynchronizeData()
        {
            return synchronizeData;
        }
    }
}
