/*
 * Reads or changes a device's bus address over Profibus DP, Modbus RTU or HART as a polled state
 * machine: the constructor picks a start state from the request XML, and each doJob call advances
 * by one step. Send states build a CommPacket and move to a waiting state, which polls on later
 * calls until the reply arrives and then releases the packet. The getAddress path reads the
 * address and checks the device lock state. The changeAddress path validates the new address,
 * writes it, re-addresses the connection where the parent bus matches, confirms the device
 * answers, and records the new values in synchronizeData. GetSpecificData reports the collected
 * fields or the error afterwards.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobChangeDeviceAddressP3 : CommJob
    {

        /// <summary>Vvo3 indices of the device objects the address change reads and writes.</summary>
        static class DoParOffset
        {
            public const int ModbusAddresseswLocked = 0x7;
            public const int DtmLockStateStandard = 0x8A;
            public const int ParameterizationState = 0x93;
            public const int LockingState = 0xC3;
            public const int ModbusDeviceAddresses = 0x2A9;
        }

        /// <summary>
        /// The waiting-state members are cast to int as progress step keys in startAddrChange and
        /// in each waiting state. Both sides use the same cast, so the numbers stay consistent.
        /// </summary>
        enum States
        {
            notStarted,
            ccSendAddressRetrieveReq,
            ccEvalAddressRetrieveResp,
            ccSendChkDeviceLockReq,
            ccEvalChkDeviceLockResp,
            startAddrChange,
            checkNewAddr,
            checkAddressWritablePb,
            waitingCheckAddressWritablePb,
            changeAddressPb,
            waitingChangeAddressPb,
            changeAddressModbus,
            waitingChangeAddressModbus,
            changeAddressHart,
            waitingChangeAddressHart,
            reestablishConnection,
            waitingReestablishConnection,
            getAddressWritabilityAfterAddrChangePb,
            waitingGetAddressWritabilityAfterAddrChangePb,
            synchronizeData,
            doneOK,
            doneError
        }

        /// <summary>
        /// Status of the last completed packet, reported as the error code by GetSpecificData.
        /// Errors raised by validation or cancellation leave it at the previous reply's status, or
        /// 0 if no reply has arrived yet.
        /// </summary>
        private int commStatus;
        private string busType = "";
        /// <summary>
        /// Filled either from the request (changeAddress) or from the device reply (getAddress), as
        /// decimal text. For example, a reply byte of 5 becomes "5".
        /// </summary>
        private string address = "";
        /// <summary>
        /// Used only on HART. It is sent with the address write and must be integer text, because
        /// changeAddressHart passes it through int.Parse.
        /// </summary>
        private string loopCurrentMode = "0";

        //cc States
        private States state = States.notStarted;

        InstanceVariables devData;
        Parameters parList;
        Transactions transactionsList;
        DtmContext context;

        /// <summary>
        /// The single packet in flight. It is non-null only from a send state until its waiting
        /// state finishes, and it is released and cleared there or in Release().
        /// </summary>
        private CommPacket comm;

        /// <summary>
        /// Both writability strings start at "2" and change only when a device reply is read. The
        /// levelmaster value is read only on the Modbus getAddress path, so every other job reports
        /// "2" for it.
        /// </summary>
        private string deviceAddressWritability = "2";              // no device 
        private string deviceAddressLevelmasterWritability = "2";   // no device 
        /// <summary>
        /// On changeAddress this is overwritten with the request attribute, which is "" when
        /// absent. For Modbus, "" skips validation and makes the write reuse the stored levelmaster
        /// address.
        /// </summary>
        private string addressLevelmaster = "0";

        /// <summary>
        /// Stores the shared objects and parses initData.SpecificData, whose root must carry
        /// subJob, to choose the first state.
        /// </summary>
        public CommJobChangeDeviceAddressP3(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData,
                               Parameters parList, Transactions transactionsList, DtmContext context, Text.TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.changeDeviceAddress;

            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;

            // Parameter eXtract
            System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
            // LoadXml throws XmlException on malformed SpecificData, so a bad request fails in the
            // constructor before any communication happens.
            xml.LoadXml(initData.SpecificData);
            // An unrecognized subJob leaves state at notStarted, where doJob returns on every call
            // without setting jobDone.
            switch (xml.DocumentElement.GetAttribute("subJob"))         // mandatory: "subJob"
            {
                case "getAddress":      // GetAddress
                    this.busType = xml.DocumentElement.GetAttribute("bustype"); // mandatory
                    this.state = States.ccSendAddressRetrieveReq;
                    break;
                case "changeAddress":      // ChangeAddress
                    this.busType = xml.DocumentElement.GetAttribute("bustype"); // mandatory
                    // GetAttribute returns an empty string for a missing attribute, never null, so
                    // a missing address attribute overwrites its default with "". For Modbus, an empty
                    // address means "keep the stored value" further on.
                    if (xml.DocumentElement.GetAttribute("address") != null) this.address = xml.DocumentElement.GetAttribute("address");
                    if (xml.DocumentElement.GetAttribute("addressLevelmaster") != null) this.addressLevelmaster = xml.DocumentElement.GetAttribute("addressLevelmaster");
                    // HasAttribute is checked here, so loopCurrentMode keeps "0" when the
                    // attribute is absent, unlike the two address fields above.
                    if (xml.DocumentElement.HasAttribute("loopCurrentMode")) this.loopCurrentMode = xml.DocumentElement.GetAttribute("loopCurrentMode");
                    this.state = States.startAddrChange;
                    break;
                default:
                    break;
            }
        }

        protected override void doJob()
        {
            // Cancellation is checked before the state switch on every call, so it interrupts any
            // step. A packet still in flight is left to Release().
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
                    return;

                // Get (current) Device Address 
                case States.ccSendAddressRetrieveReq:
                    // Each parameter is added at a slot number (1 or 2), and the reply is later
                    // read back with GetDataStructG3 using the same slot.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    switch (busType)
                    {
                        case "PB_DPV1":     // Profibus
                            comm.AddParameterG3(1, 16418);      // DP ADDRESS (0x4022)
                            comm.AddParameterG3(2, 16419);      // DP ADDRESS WRITABILITY (0x4023)
                            break;
                        case "MODBUS_SL":   // Modbus RTU
                            comm.AddParameterG3(1, DoParOffset.ModbusDeviceAddresses);      // MODBUS DEVICE ADDRESSES (0x2A9)
                            comm.AddParameterG3(2, DoParOffset.ModbusAddresseswLocked);     // MODBUS ADDRESSES (VALID/LOCKED) (0x7)
                            break;
                        case "HART":        // Hart
                            comm.AddParameterG3(1, 60007);      // HARTADDRESS + LOOP current mode (0xEA67)
                            break;
                        default:
                            System.Diagnostics.Debug.Assert(false, "Unsupported bus type: " + busType);
                            break;
                    }
                    // The state moves on at once; the reply is examined on the next doJob call.
                    state = States.ccEvalAddressRetrieveResp;
                    break;

                case States.ccEvalAddressRetrieveResp:
                    //----- Wait for response 
                    if (comm.PollAsync() == true)
                    {
                        // When PollAsync returns false, nothing changes and the state stays the
                        // same, so the next doJob call polls again.
                        commStatus = comm.GetCommStatus();
                        // Status 0 reads the data. Status 1 maps to the fixed text "104". Any
                        // other status uses the packet's own error text, or "104" when that text
                        // is null or empty.
                        switch (commStatus)
                        {
                            case 0:                 // no error
                                switch (busType)
                                {
                                    case "PB_DPV1":     // Profibus
                                        CommPacket.VvoStructElement[] getDataPb = new CommPacket.VvoStructElement[1];
                                        getDataPb[0] = new CommPacket.VvoStructElement("PA_PB_DeviceAddress_Data", "UBYTE");
                                        comm.GetDataStructG3(1, ref getDataPb, false);                  // PA_PB_DeviceAddress_Data  62 0x04fe D UBYTE 0..126 0x04 001010 20 70 30 0.00000 0x7e 0 f-xx 126 0 Level01_1 Operating Address DP
                                        // The byte is kept as decimal text, e.g. 62 gives "62",
                                        // which GetSpecificData later returns unchanged.
                                        address = getDataPb[0].GetDataByte.ToString();

                                        getDataPb = new CommPacket.VvoStructElement[1];
                                        getDataPb[0] = new CommPacket.VvoStructElement("PA_PB_DeviceAddressWritability_Data", "UBYTE");
                                        comm.GetDataStructG3(2, ref getDataPb, false);                  // PA_PB_DeviceAddressWritability_Data  63 0x04ff S UBYTE 0..1 0x04 001011 20 70 31 0.00000 0x30000 90000 xx- 1 1 NotLocked Level01_1 DP Operating Address Writability
                                        deviceAddressWritability = getDataPb[0].GetDataByte.ToString();
                                        break;
                                    case "MODBUS_SL":   // Modbus RTU
                                        CommPacket.VvoStructElement[] getDataModbus = new CommPacket.VvoStructElement[2];
                                        getDataModbus[0] = new CommPacket.VvoStructElement("EffectiveModbusAddress", "UBYTE");
                                        getDataModbus[1] = new CommPacket.VvoStructElement("EffectiveLevelmasterAddress", "UBYTE");
                                        comm.GetDataStructG3(1, ref getDataModbus, false);              // EffectiveModbusAddress  0 0x02a9 S UBYTE 1..247 0x02 000000 10 70 30 0.00000 90000 xxx 1 1 Level01_1 Effective Modbus Address
                                        address = getDataModbus[0].GetDataByte.ToString();              // EffectiveLevelmasterAddress  1 0x02aa S UBYTE 0..31 0x02 000000 10 70 30 0.00000 30000 90000 xxx 0 1 Level01_1 Effective Levelmaster(Modbus) Address
                                        addressLevelmaster = getDataModbus[1].GetDataByte.ToString();

                                        getDataModbus = new CommPacket.VvoStructElement[2];
                                        getDataModbus[0] = new CommPacket.VvoStructElement("HardwareModbusAddressValid", "UBYTE");
                                        getDataModbus[1] = new CommPacket.VvoStructElement("HardwareLevelmasterAddressValid", "UBYTE");
                                        comm.GetDataStructG3(2, ref getDataModbus, false);                 // HardwareModbusAddressValid  8 0x0007 S UBYTE 0..1 0x00 000000 10 00 0 0.00000 4 0 0 0 0 Not Lockable VALID
                                        // Writability is the inverse of the hardware-valid flag: a
                                        // flag of 0 gives writability "1", and any other value
                                        // gives "0". The levelmaster flag below is mapped the same
                                        // way.
                                        if (getDataModbus[0].GetDataByte.ToString() == "0")         // HardwareLevelmasterAddressValid  9 0x0008 S UBYTE 0..1 0x00 000000 10 00 0 0.00000 4 0 0 0 0 "Not Lockable VALID"
                                        {
                                            deviceAddressWritability = "1";
                                        }
                                        else
                                        {
                                            deviceAddressWritability = "0";
                                        }
                                        if (getDataModbus[1].GetDataByte.ToString() == "0")         // HardwareLevelmasterAddressValid  9 0x0008 S UBYTE 0..1 0x00 000000 10 00 0 0.00000 4 0 0 0 0 "Not Lockable VALID"
                                        {
                                            deviceAddressLevelmasterWritability = "1";
                                        }
                                        else
                                        {
                                            deviceAddressLevelmasterWritability = "0";
                                        }
                                        break;
                                    case "HART":        // Hart
                                        CommPacket.VvoStructElement[] getDataHart = new CommPacket.VvoStructElement[2];
                                        getDataHart[0] = new CommPacket.VvoStructElement("PollingAddress", "UBYTE");
                                        getDataHart[1] = new CommPacket.VvoStructElement("LoopCurrentMode", "UBYTE");
                                        comm.GetDataStructG3(1, ref getDataHart, false);            // DTMHARTAssess :: PollingAddress :: "Hart address" ::  ::  ::  ::  ::  :: 0x60067 ::  ::  :: 0 :: 25 :: 0 :: 63 :: 1 :: 0.00002 :: 0x60000 :: 0 :: 63 :: 10 :: 70 :: 30 :: 1 :: NotLocked :: Hart address ::  ::  ::  ::  ::  ::  ::  ::  :: KeinDruck ::  :: 
                                        address = getDataHart[0].GetDataByte.ToString();            // DTMHARTAssess :: CurrentMode :: "Loop current mode" ::  ::  ::  ::  ::  :: 0x60066 ::  ::  :: 0 :: 25 :: 0 :: 1 :: 1 :: 0.00002 :: 0x60000 ::  ::  ::  ::  ::  ::  :: NotLocked :: Loop current mode ::  ::  ::  :: auto ::  ::  ::  ::  :: KeinDruck ::  ::  :: ? :: 
                                        loopCurrentMode = getDataHart[1].GetDataByte.ToString();
                                        break;
                                    default:
                                        System.Diagnostics.Debug.Assert(false, "Unsupported bus type: " + busType);
                                        break;
                                }
                                // After any successful read, the getAddress path always goes on to
                                // the lock check, whatever the bus type.
                                state = States.ccSendChkDeviceLockReq;
                                break;
                            case 1:
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                                break;
                            default:                    // other error
                                lastError = comm.GetErrorText();
                                if (lastError == null || lastError == "")
                                {
                                    lastError = dictionary.Text("104");
                                }
                                state = States.doneError;
                                break;
                        }
                        // The packet is released once its reply has been handled, on success and
                        // error alike, so the next send state can create a fresh one.
                        comm.Release();
                        comm = null;
                    }
                    break;

                // Check DD Lock State
                case States.ccSendChkDeviceLockReq:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // The device family is the integer quotient of DeviceTypeId by 10000, e.g.
                    // "10169" gives 1 and "30012" gives 3. uint.Parse throws if DeviceTypeId is
                    // not unsigned integer text.
                    switch (uint.Parse(context.DeviceTypeId) / 10000)
                    {
                        case 1:        // VEGAPULS C < 1.0.0; VEGAPULS B             
                            // VEGAPULS C 11/21/26 2.0.0 and 30/31/32 2.0.0 have 0x00BB lower version than 0x00C3 which is used for VEGAPULS S
                            switch (uint.Parse(context.DeviceTypeId))
                            {
                                // Within family 1, these five full ids read the parameterization
                                // state. Every other family-1 id reads the locking state.
                                case 10169:
                                case 11164:
                                case 11169:
                                case 12169:
                                case 14169:
                                    comm.AddParameterG3(1, DoParOffset.ParameterizationState, 2);         // PARAMETERIZATION STATE (0x93)
                                    break;
                                default:
                                    comm.AddParameterG3(1, DoParOffset.LockingState, 2);                  // LOCKING STATE (0xC3)
                                    break;
                            }
                            break;
                        case 3:        // VEGAPULS S
                            comm.AddParameterG3(1, DoParOffset.ParameterizationState, 2);         // PARAMETERIZATION STATE (0x93)
                            break;
                        case 5:        // PLICSCOM (BT2/ BX2) 10070
                        case 8:        // VEGAWELL 51 10064 
                            comm.AddParameterG3(1, DoParOffset.DtmLockStateStandard, 2);          // DTM LOCK STATE STANDARD (0x8A)
                            break;
                        // For an unknown family, no parameter is added, but the job still moves to
                        // the evaluation state and waits for the reply.
                        default:
                            System.Diagnostics.Debug.Assert(false, "Unsupported device type id: " + context.DeviceTypeId);
                            break;
                    }
                    state = States.ccEvalChkDeviceLockResp;
                    break;

                case States.ccEvalChkDeviceLockResp:
                    //----- Wait for response 
                    if (comm.PollAsync() == true)
                    {
                        commStatus = comm.GetCommStatus();
                        switch (commStatus)
                        {
                            case 0:                 // no error
                                // defines and gets variables
                                CommPacket.VvoStructElement[] getData = new CommPacket.VvoStructElement[1];
                                getData[0] = new CommPacket.VvoStructElement("ParameterizationState_State", "UBYTE");       // PARAMETERIZATION STATE (0x93) 
                                comm.GetDataStructG3(1, ref getData, false);
                                // The reply is read at slot 1 under one element name, whichever
                                // parameter was requested above.
                                byte lockState = getData[0].GetDataByte;

                                switch (lockState)
                                {
                                    case 0:     // Factory Safety Level = NotLocked
                                    case 2:     // Factory Safety Level = LockedM
                                        // This is where the getAddress path ends successfully.
                                        // doneOK sets Success, and the address fields keep the
                                        // values read earlier.
                                        state = States.doneOK;
                                        break;
                                    default:    // other lock states
                                        // Any lock state other than 0 or 2 stops the job with the
                                        // lock error text.
                                        lastError = dictionary.Text("authorA_sId_212");
                                        state = States.doneError;
                                        break;
                                }
                                break;
                            case 1:
                                lastError = dictionary.Text("104");
                                state = States.doneError;
                                break;
                            default:                    // other error
                                lastError = comm.GetErrorText();
                                if (lastError == null || lastError == "")
                                {
                                    lastError = dictionary.Text("104");
                                }
                                state = States.doneError;
                                break;
                        }
                        comm.Release();
                        comm = null;
                    }
                    break;

                // Start address change
                case States.startAddrChange:
                    #region startAddrChange
                    // Success is set true early. Any path that ends in doneError resets it to
                    // false.
                    Success = true;
                    this.progressData.StartPerc = 0;
                    this.progressData.EndPerc = 100;
                    // Five steps of weight 20 each fill 0–100 %, keyed by waiting-state numbers so
                    // that GetProgressInfo in those states finds its step. All five use the same
                    // text id.
                    this.progressData.AddStep((int)States.waitingCheckAddressWritablePb, 20, dictionary.Text("10113"));                        // 1. Checking address writability - Profibus
                    this.progressData.AddStep((int)States.waitingChangeAddressPb, 20, dictionary.Text("10113"));                               // 2. changing of device address - Profibus
                    this.progressData.AddStep((int)States.waitingChangeAddressHart, 20, dictionary.Text("10113"));                             // 2. changing of device address - HART
                    this.progressData.AddStep((int)States.waitingReestablishConnection, 20, dictionary.Text("10113"));                         // 3. Establishing new connection
                    this.progressData.AddStep((int)States.waitingGetAddressWritabilityAfterAddrChangePb, 20, dictionary.Text("10113"));        // 4. Checking address writability
                    // Validation runs before any packet is sent, so an out-of-range address never
                    // reaches the device.
                    this.state = States.checkNewAddr;
                    #endregion
                    break;

                case States.checkNewAddr:
                    #region checkNewAddr
                    switch (busType)
                    {
                        case "PB_DPV1":     // 126 max address Profibus
                            // Profibus accepts 0 to 126 inclusive: "126" proceeds, while "127" or
                            // "-1" ends in doneError.
                            int addressPb = DtmLibrary.DtmMethodsBase.IntParse(address);
                            if (addressPb >= 0 && addressPb <= 126)
                            {
                                this.state = States.checkAddressWritablePb;
                            }
                            else
                            {
                                lastError = dictionary.Text("authorB_sId_241");
                                state = States.doneError;
                            }
                            break;
                        case "MODBUS_SL":   // 247 max address Modbus
                            // Each Modbus field is range-checked only when it is non-empty. For
                            // example, address "" with levelmaster "5" passes and changes only the
                            // levelmaster address.
                            bool modbusAddrOk = true;
                            if (address != "")
                            {
                                int addressModbus = DtmLibrary.DtmMethodsBase.IntParse(address);
                                if (addressModbus < 1 || addressModbus > 247)
                                {
                                    modbusAddrOk = false;
                                }
                            }
                            if (addressLevelmaster != "")
                            {
                                int addressLevelmasterModbus = DtmLibrary.DtmMethodsBase.IntParse(addressLevelmaster);
                                if (addressLevelmasterModbus < 0 || addressLevelmasterModbus > 31)
                                {
                                    modbusAddrOk = false;
                                }
                            }
                            // Modbus skips the writability check that Profibus performs and goes
                            // straight to the write.
                            if (modbusAddrOk)
                            {
                                this.state = States.changeAddressModbus;
                            }
                            else
                            {
                                lastError = dictionary.Text("authorB_sId_241");
                                state = States.doneError;
                            }
                            break;
                        case "HART":        // 63 max address
                            int addressHart = DtmLibrary.DtmMethodsBase.IntParse(address);
                            // HART accepts polling addresses 0 to 63 inclusive, e.g. "64" fails.
                            if (addressHart >= 0 && addressHart <= 63)
                            {
                                this.state = States.changeAddressHart;
                            }
                            else
                            {
                                lastError = dictionary.Text("authorB_sId_241");
                                state = States.doneError;
                            }
                            break;
                        default:
                            System.Diagnostics.Debug.Assert(false, "Unsupported bus type: " + busType);
                            // Unlike the read paths, an unknown bus type here also ends the job
                            // with an error, because no write path exists for it.
                            lastError = "internal error: Unsupported bus type: " + busType;
                            state = States.doneError;
                            break;
                    }
                    #endregion
                    break;

                // Check address writability in Profibus; required if the Profibus device is the leading device 
                case States.checkAddressWritablePb:
                    #region checkAddressWritablePb
                    // Profibus reads the writability flag before writing, so a locked address is
                    // reported without attempting the write.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, 16419);                 // DP ADDRESS WRITABILITY (0x4023)
                    state = States.waitingCheckAddressWritablePb;
                    #endregion
                    break;

                case States.waitingCheckAddressWritablePb:
                    #region waitingCheckAddressWritablePb
                    progress = this.progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync() == true)
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)                // no error
                        {
                            // Defines and gets variables
                            CommPacket.VvoStructElement[] getData = new CommPacket.VvoStructElement[1];
                            getData[0] = new CommPacket.VvoStructElement("PA_PB_DeviceAddressWritability_Data", "UBYTE");           // PA_PB_DeviceAddressWritability_Data  63 0x04ff S UBYTE 0..1 0x04 001011 20 70 31 0.00000 0x30000 90000 xx- 1 1 NotLocked Level01_1 DP Operating Address Writability
                            comm.GetDataStructG3(1, ref getData, false);
                            deviceAddressWritability = getData[0].GetDataByte.ToString();
                            // Values:
                            // 0 - device address locked, cann no be changed                                              
                            // 1 - device address not locked, can be set with set device parameter P3

                            // Change address Profibus if address writability is okay
                            if (int.Parse(deviceAddressWritability) != 0)
                            {
                                state = States.changeAddressPb;
                            }
                            else
                            {
                                lastError = dictionary.Text("authorB_sId_130828_141329"); // There is no way to change the device address yet in conjunction with the master.
                                state = States.doneError;
                            }
                        }
                        else        // commStatus != 0
                        {
                            lastError = dictionary.Text("authorB_sId_241");
                            state = States.doneError;
                        }
                        comm.Release();
                        comm = null;
                    }
                    #endregion
                    break;

                case States.changeAddressPb:
                    #region changeAddressPb
                    // Writes the validated address text into the DP address parameter at slot 1.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    comm.AddParameterG3(1, 16418);         // DP ADDRESS (0x4022)
                    CommPacket.VvoStructElement[] setDataPb;
                    setDataPb = new CommPacket.VvoStructElement[1];
                    setDataPb[0] = new CommPacket.VvoStructElement("PA_PB_DeviceAddress_Data", "UBYTE", address); 	// PA_PB_DeviceAddress_Data  62 0x04fe D UBYTE 0..126 0x04 001010 20 70 30 0.00000 0x7e 0 f-xx 126 0 Level01_1 Operating Address DP
                    comm.SetDataStructG3(1, ref setDataPb);
                    state = States.waitingChangeAddressPb;
                    #endregion
                    break;

                case States.waitingChangeAddressPb:
                    #region waitingChangeAddressPb
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync() == true)
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // TargetAddress must hold the new address before SetAddress reads
                            // devData, so that the reconnect and all later packets go to the new
                            // address.
                            devData.GetVariable("TargetAddress").ValueStr = this.address;   // Change device address
                            commServer.SetAddress(devData);                                 // Set device address
                            commServer.Reconnect();                                         // log on // wait for succeed...
                            state = States.reestablishConnection;                           // continue
                        }
                        else        // commStatus != 0
                        {
                            // When both the device and its parent bus are Profibus, a failed write
                            // status is still treated as an address change, and the job reconnects
                            // at the new address.
                            if (busType == "PB_DPV1" && context.BusTypeParent == "PB_DPV1") // Special Profibus handling for the slave =! master; no address shift here
                            {
                                devData.GetVariable("TargetAddress").ValueStr = this.address;   // Change device address
                                commServer.SetAddress(devData);                                 // Set device address
                                commServer.Reconnect();                                         // log on // wait for succeed...
                                state = States.reestablishConnection;                           // continue
                            }
                            else
                            {
                                lastError = dictionary.Text("authorB_sId_241");
                                state = States.doneError;
                            }
                        }
                        comm.Release();
                        comm = null;
                    }
                    #endregion
                    break;

                case States.changeAddressModbus:
                    #region changeAddressModbus
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    // Both Modbus fields are written in one struct. An empty requested field is
                    // filled from the stored instance value, so the device always receives two
                    // values.
                    comm.AddParameterG3(1, 6);		// modbus
                    CommPacket.VvoStructElement[] setDataModbus;
                    setDataModbus = new CommPacket.VvoStructElement[2];
                    if (address == "")
                    {
                        setDataModbus[0] = new CommPacket.VvoStructElement("ModbusAddress", "UWORD", devData.GetVariable("ModbusDeviceAddresses_ModbusAddress").ValueStr);
                    }
                    else
                    {
                        setDataModbus[0] = new CommPacket.VvoStructElement("ModbusAddress", "UWORD", address);    // ModbusAddress  0 0x02a9 S UBYTE 1..247 0x02 000000 10 70 30 0.00000 90000 xxx 1 1 Level01_1 Effective Modbus Address
                    }
                    if (addressLevelmaster == "")
                    {
                        setDataModbus[1] = new CommPacket.VvoStructElement("LevelmasterAddress", "UWORD", devData.GetVariable("ModbusDeviceAddresses_LevelmasterAddress").ValueStr);
                    }
                    else
                    {
                        setDataModbus[1] = new CommPacket.VvoStructElement("LevelmasterAddress", "UWORD", addressLevelmaster);    // LevelmasterAddress  1 0x02aa S UBYTE 0..31 0x02 000000 10 70 30 0.00000 30000 90000 xxx 0 1 Level01_1 Effective Levelmaster(Modbus) Address
                    }
                    comm.SetDataStructG3(1, ref setDataModbus);
                    state = States.waitingChangeAddressModbus;
                    #endregion
                    break;

                case States.waitingChangeAddressModbus:
                    #region waitingChangeAddressModbus
                    progress = this.progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync() == true)
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)                // no error
                        {
                            // Only a Modbus parent bus has its connection moved to the new
                            // address. Otherwise the job confirms the device on the existing
                            // connection.
                            if (context.BusTypeParent.ToUpper() == "MODBUS_SL")         // if bus master Modbus: change communication address
                            {
                                #region For modbus: Reset PollingAdress and ModbusAddress variable to new set
                                // With an empty address only the levelmaster address changed, so
                                // the connection is not moved.
                                if (address != "")
                                {
                                    devData.GetVariable("TargetAddress").ValueStr = address;            // Change device address
                                    // The name of the variable holding the Modbus address comes
                                    // from the namespace-specific methods object. Setting it as
                                    // well keeps the stored address in step with TargetAddress.
                                    DtmLibrary.DtmMethodsBase dtmMethodsObj = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                                    devData.GetVariable(dtmMethodsObj.GetParNameModbusAddress()).ValueStr = address;
                                    commServer.SetAddress(devData);                                     // Set device address
                                    commServer.Reconnect();                                             // log on // wait for succeed...
                                }
                                #endregion
                            }
                            state = States.reestablishConnection;
                        }
                        else        // commStatus != 0
                        {
                            lastError = dictionary.Text("authorB_sId_241");
                            state = States.doneError;
                        }
                        comm.Release();
                        comm = null;
                    }
                    #endregion
                    break;

                case States.changeAddressHart:
                    #region changeAddressHart
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    comm.AddParameterG3(1, 60006);	    // HARTADDRESS + LOOP current mode (0xEA66)
                    CommPacket.VvoStructElement[] setDataHart;
                    setDataHart = new CommPacket.VvoStructElement[2];
                    setDataHart[0] = new CommPacket.VvoStructElement("address", "UBYTE", address);
                    // int.Parse throws FormatException if loopCurrentMode is not integer text,
                    // e.g. when a request supplies "auto".
                    setDataHart[1] = new CommPacket.VvoStructElement("currentMode", "UBYTE", int.Parse(loopCurrentMode));
                    comm.SetDataStructG3(1, ref setDataHart);
                    state = States.waitingChangeAddressHart;
                    #endregion
                    break;

                case States.waitingChangeAddressHart:
                    #region waitingChangeAddressHart
                    progress = this.progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync() == true)
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)                // no error
                        {
                            // As with Modbus, the connection is moved only when the parent bus is
                            // HART.
                            if (context.BusTypeParent.ToUpper() == "HART")              // if bus master Hart: change communication address
                            {
                                devData.GetVariable("TargetAddress").ValueStr = address;        // Change device address
                                commServer.SetAddress(devData);                                 // Set device address
                                commServer.Reconnect();                                         // log on // wait for succeed...
                            }
                            state = States.reestablishConnection;
                        }
                        else        // commStatus != 0
                        {
                            lastError = dictionary.Text("authorB_sId_241");
                            state = States.doneError;
                        }
                        comm.Release();
                        comm = null;
                    }
                    #endregion
                    break;

                case States.reestablishConnection:
                    #region reestablishConnection
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // A plain read whose reply shows whether the device answers after the address
                    // change. For Profibus and the moved connections, that is the new address.
                    comm.AddParameter(1, 11, false, IndexBytes(""));
                    state = States.waitingReestablishConnection;
                    #endregion
                    break;

                case States.waitingReestablishConnection:
                    #region waitingReestablishConnection
                    progress = this.progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync() == true)
                    {
                        commStatus = comm.GetCommStatus();
                        // Unlike the read paths above, status 1 is accepted here as well as 0.
                        if (commStatus <= 1)                // No Error or an OK
                        {
                            // Profibus re-reads the address writability after the change. The
                            // other buses go straight to synchronization.
                            if (busType == "PB_DPV1")       // Profibus
                            {
                                state = States.getAddressWritabilityAfterAddrChangePb;     // Profibus
                            }
                            else
                            {
                                state = States.synchronizeData;
                            }
                        }
                        else        // commStatus > 1
                        {
                            lastError = dictionary.Text("authorB_sId_241");
                            state = States.doneError;
                        }
                        comm.Release();
                        comm = null;
                    }
                    #endregion
                    break;

                case States.getAddressWritabilityAfterAddrChangePb:
                    #region getAddressWritabilityAfterAddrChangePb
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, 16419);               // DP ADDRESS WRITABILITY (0x4023)
                    state = States.waitingGetAddressWritabilityAfterAddrChangePb;
                    #endregion
                    break;

                case States.waitingGetAddressWritabilityAfterAddrChangePb:
                    #region waitingGetAddressWritabilityAfterAddrChangePb
                    progress = this.progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync() == true)
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)            // no error
                        {
                            // Defines and gets variables
                            CommPacket.VvoStructElement[] getDataPb = new CommPacket.VvoStructElement[1];
                            getDataPb[0] = new CommPacket.VvoStructElement("PA_PB_DeviceAddressWritability_Data", "UBYTE");           // PA_PB_DeviceAddressWritability_Data  63 0x04ff S UBYTE 0..1 0x04 001011 20 70 31 0.00000 0x30000 90000 xx- 1 1 NotLocked Level01_1 DP Operating Address Writability
                            comm.GetDataStructG3(1, ref getDataPb, false);
                            // The value is stored for reporting only. Unlike the check before the
                            // write, a "0" here does not fail the job.
                            deviceAddressWritability = getDataPb[0].GetDataByte.ToString();
                            //	Values:
                            //	0 - device address locked, cann no be changed                                              
                            //	1 - device address not locked, can be set with set device parameter P3

                            state = States.synchronizeData;
                        }
                        else        // commStatus != 0
                        {
                            lastError = dictionary.Text("authorB_sId_241");
                            state = States.doneError;
                        }
                        comm.Release();
                        comm = null;
                    }
                    #endregion
                    break;

                case States.synchronizeData:
                    // synchronizeData is rebuilt here. Each changed value is written into devData
                    // first, and then the variable's Clone() result is added, so both hold the new
                    // value.
                    synchronizeData = new InstanceVariables(true);
                    switch (busType)
                    {
                        case "HART":        // Hart
                            devData.GetVariable("HartAddress").ValueStr = address;
                            devData.GetVariable("LoopCurrentMode").ValueStr = loopCurrentMode;
                            synchronizeData.Variables.Add(devData.GetVariable("HartAddress").Clone());
                            synchronizeData.Variables.Add(devData.GetVariable("LoopCurrentMode").Clone());
                            break;
                        case "MODBUS_SL":   // Modbus
                            // Only the Modbus fields the request actually set are updated and
                            // synchronized. An empty field keeps its stored value.
                            if (address != "")
                            {
                                devData.GetVariable("ModbusDeviceAddresses_ModbusAddress").ValueStr = address;
                                synchronizeData.Variables.Add(devData.GetVariable("ModbusDeviceAddresses_ModbusAddress").Clone());
                            }
                            if (addressLevelmaster != "")
                            {
                                devData.GetVariable("ModbusDeviceAddresses_LevelmasterAddress").ValueStr = addressLevelmaster;
                                synchronizeData.Variables.Add(devData.GetVariable("ModbusDeviceAddresses_LevelmasterAddress").Clone());
                            }
                            break;
                        case "PB_DPV1":    // Profibus
                            devData.GetVariable("PA_PB_DeviceAddress_Data").ValueStr = address;
                            devData.GetVariable("PA_PB_DeviceAddressWritability_Data").ValueStr = deviceAddressWritability;
                            synchronizeData.Variables.Add(devData.GetVariable("PA_PB_DeviceAddress_Data").Clone());
                            synchronizeData.Variables.Add(devData.GetVariable("PA_PB_DeviceAddressWritability_Data").Clone());
                            break;
                        default:
                            System.Diagnostics.Debug.Assert(false, "Unsupported bus type: " + busType);
                            break;
                    }
                    // Only the changeAddress path reaches synchronization. The getAddress path
                    // ends at the lock check.
                    state = States.doneOK;
                    break;

                case States.doneOK:
                    #region doneOK
                    // Progress is forced to 100 whether the job ended in success or error, so the
                    // caller sees the job as complete.
                    progress = new ProgressInfo(jobType, "", 100, false);
                    Success = true;
                    jobDone = true;
                    #endregion
                    break;

                case States.doneError:
                    #region Error
                    progress = new ProgressInfo(jobType, "", 100, false);
                    Success = false;
                    jobDone = true;
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// Frees the packet if the job is dropped between a send state and the end of its waiting
        /// state.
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
        /// On success, all five attributes are written even when the bus does not use them; for
        /// example, a HART job reports both writability values as "2". On failure, only the error
        /// info is filled, with commStatus and lastError.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (Success)
            {
                System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
                xml.LoadXml("<ChangeDeviceAddress/>");

                xml.DocumentElement.SetAttribute("address", this.address);
                xml.DocumentElement.SetAttribute("addressLevelmaster", this.addressLevelmaster);
                xml.DocumentElement.SetAttribute("addressWritability", this.deviceAddressWritability);
                xml.DocumentElement.SetAttribute("addressLevelmasterWritability", this.deviceAddressLevelmasterWritability);
                xml.DocumentElement.SetAttribute("loopCurrentMode", this.loopCurrentMode);
                res.SpecificData = xml.OuterXml;
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(this.commStatus.ToString(), lastError);
            }
        }
        /// <summary>
        /// Returns true when the HART address or loop-current-mode variable, or the Profibus
        /// address variable, has status validModified. It returns false for Modbus, for other bus
        /// types and when a variable is missing.
        /// </summary>
        public bool UpDnloadRequired()
        {
            bool returnValue = false;
            switch (busType)
            {
                case "HART":        // Hart
                    if (devData.GetVariable("HartAddress") != null && devData.GetVariable("LoopCurrentMode") != null)
                    {
                        if (devData.GetVariable("HartAddress").Status == InstanceVariables.InstanceDataStatusTypes.validModified
                            || devData.GetVariable("LoopCurrentMode").Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                        {
                            returnValue = true;
                        }
                    }
                    break;
                case "PB_DPV1":    // Profibus
                    InstanceVariable var = devData.GetVariable("PA_PB_DeviceAddress_Data");
                    if (var != null)
                    {
                        if (devData.GetVariable("PA_PB_DeviceAddress_Data").Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                            returnValue = true;
                    }
                    break;
            }
            return returnValue;
        }

        public override InstanceVariables GetVariables()
        {
            return devData;
        }

        /// <summary>
        /// Reports a change on every call, whatever the job did or whether it failed.
        /// </summary>
        public override bool VariablesChanged
        {
            get { return true; }
        }

        /// <summary>
        /// Only the synchronizeData state assigns this data, and neither getAddress jobs nor failed
        /// change jobs reach that state.
        /// </summary>
        public override InstanceVariables GetSynchronizeData()
        {
            return synchronizeData;
        }

    }
}
