/*
 * Runs the steps of a slave address change as a state machine that is advanced by repeated doJob
 * calls. The constructor deserializes the CsrChangeSlaveAddress parameters and picks the first
 * state from the GUI step and the child bus type. Each later call either builds one request or
 * polls the pending one. A request is a CommPacket for parameter uploads and downloads, or a
 * HartCommunication for HART commands. Answers are written into the shared parameters object, and
 * the request is released before moving on. The change path ends by rewriting the stored address
 * of the matching child DTM in the FDT topology, and GetSpecificData hands the parameters and any
 * error back.
 */
using System;
using System.Diagnostics;
using Jigfdt.Fdt100;

using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Job that drives one step of the slave address change per doJob call. The GUI state chosen in
    /// the constructor picks which sub-sequence runs: cc checks the connection, id identifies the
    /// device over I2C, co reads the HART device, cf checks that a HART address is free, ac applies
    /// the change. Each sub-sequence ends in its own done state or in doneError.
    /// </summary>
    public class CommJobChangeSlaveAddress : CommJob
    {
        //----- definition of job states ------
        private enum States
        {
            /// <summary>
            /// Value of jobState before the constructor picks a step, and the resting state after a
            /// successful finish. In this state doJob does nothing.
            /// </summary>
            idle = 0,

            /// <summary>
            /// States come in Send/Eval pairs. The Send state creates and configures a request and
            /// moves on at once. The Eval state stays unchanged on each call until the answer
            /// arrives, then evaluates it and picks the next state.
            /// </summary>
            ccSendCommCheckReq,
            ccEvalCommCheckResp,
            ccDoneOk,

            /// <summary>
            /// Identification takes two requests. The first classifies the platform and the sensor
            /// bus type. The second reads the current address, using parameters chosen by that
            /// classification.
            /// </summary>
            idI2CSendIdentifyReq,
            idI2CEvalIdentifyResp,
            idI2CSendGetAddrReq,
            idI2CEvalGetAddrResp,
            idDoneOk,

            /// <summary>
            /// Reads an existing HART device. Command 0 at the old polling address gives the long
            /// frame address and the revision. Command 7 is only sent for revision 6 and later.
            /// </summary>
            coHARTSendCmd0Req,
            coHARTEvalCmd0Resp,
            coHARTSendCmd7Req,
            coHARTEvalCmd7Resp,
            coDoneOk,

            /// <summary>
            /// A single command 0 probe of the new polling address. Here success means that no
            /// device answered.
            /// </summary>
            cfHARTSendCmd0Req,
            cfHARTEvalCmd0Resp,
            cfDoneOk,

            /// <summary>
            /// I2C devices go from the set-address answer straight to acChangeChildDTMAddress. HART
            /// devices first run the free check, command 6 and a confirming command 0 at the new
            /// address.
            /// </summary>
            acI2CSendSetAddrReq,
            acI2CEvalSetAddrResp,
            acHARTSendChkNewAddrFreeReq,
            acHARTEvalChkNewAddrFreeResp,
            acHARTSendCmd6Req,
            acHARTEvalCmd6Resp,
            acHARTSendPublishNewAddrReq,
            acHARTEvalPublishNewAddrResp,
            acChangeChildDTMAddress,
            acDoneOk,

            /// <summary>
            /// Shared end state for every failure. Unlike the OK states it is not reset to idle, so
            /// GetSpecificData can still see it and add error info.
            /// </summary>
            doneError,
        }
        //-------------------------------------
        private States jobState = States.idle;
        /// <summary>
        /// Gives access to this DTM's system tag and to the FDT topology, which
        /// changeChildDTMAddress uses to find and rewrite the child DTM.
        /// </summary>
        private DtmContext context;

        /// <summary>
        /// At most one request is open at a time: comm for parameter uploads and downloads, hart
        /// for HART commands. Each is set to null right after its Release, so Release() can tell
        /// what is still open.
        /// </summary>
        private CommPacket comm = null;
        private HartCommunication hart = null;

        /// <summary>
        /// Both input and output of the job. The constructor fills it from the request data, and
        /// doJob writes found values into it, such as platform, bus type, addresses, revision and
        /// loop current mode.
        /// </summary>
        private CsrChangeSlaveAddress parameters;

        /// <summary>
        /// Status of the last evaluated answer, reported together with lastError. It keeps its
        /// default 0 if the job fails before any answer was evaluated.
        /// </summary>
        private int commStatus;

        /// <summary>
        /// Only chooses the start state; nothing is sent here. The first request is built on the
        /// first doJob call. If no valid start state exists, that first call reports the error.
        /// </summary>
        public CommJobChangeSlaveAddress(JobRequestData initData, NetCommWrapper commServer, DtmContext context, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary) : base(initData, commServer, dictionary)
        {
            // Kept for changeChildDTMAddress, which needs this DTM's system tag and the FDT
            // topology.
            this.context = context;
            // Parameters arrive serialized in the request and are sent back with GetSpecificData,
            // so values found in one job, such as platform type or long frame address, feed the
            // next job the GUI starts.
            parameters = CsrChangeSlaveAddress.DeSerialize(initData.SpecificData.ToString());

            // Each GUI step maps to one entry state, and for most steps only one child bus type is
            // accepted. An unknown GUI step goes straight to doneError.
            switch(parameters.GuiState)
            {
                case CsrChangeSlaveAddress.GuiStates.checkCommunicationPath:
                    jobState = States.ccSendCommCheckReq;
                    break;

                case CsrChangeSlaveAddress.GuiStates.identifySlave:
                    // Each GUI step supports only certain bus types of the child connection; any
                    // other type ends the job in doneError with no request sent.
                    string BusType = commServer.GetBusTypeChild();
                    switch(BusType)
                    {
                        // Identification exists only for an I2C child connection; HART children
                        // are handled through the checkOldAddrOccupied and checkNewAddrFree steps.
                        case "I2C":
                            jobState = States.idI2CSendIdentifyReq;
                            break;

                        default:
                            Debug.Assert(false, "Unsupported bus type: " + BusType);
                            jobState = States.doneError;
                            break;
                    }
                    break;

                case CsrChangeSlaveAddress.GuiStates.checkOldAddrOccupied:
                    // BusType reuses the variable declared in the identifySlave section. All
                    // switch sections share one scope in C#, so it is only assigned here.
                    BusType = commServer.GetBusTypeChild();
                    switch (BusType)
                    {
                        // Reading the old address is implemented for HART children only.
                        case "HART":
                            jobState = States.coHARTSendCmd0Req;
                            break;

                        default:
                            Debug.Assert(false, "Unsupported bus type: " + BusType);
                            jobState = States.doneError;
                            break;
                    }
                    break;

                case CsrChangeSlaveAddress.GuiStates.checkNewAddrFree:
                    BusType = commServer.GetBusTypeChild();
                    switch (BusType)
                    {
                        case "HART":
                            jobState = States.cfHARTSendCmd0Req;
                            break;

                        default:
                            Debug.Assert(false, "Unsupported bus type: " + BusType);
                            jobState = States.doneError;
                            break;
                    }
                    break;

                // The only GUI step with two supported bus types: HART changes the address through
                // HART commands, I2C through a parameter download.
                case CsrChangeSlaveAddress.GuiStates.changeAddress:
                    BusType = commServer.GetBusTypeChild();
                    switch (BusType)
                    {
                        case "HART":
                            // The free check is skipped when the address does not change, since
                            // the device would answer itself there; command 6 still runs so that
                            // the loop current mode is written.
                            if (parameters.NewAddress != parameters.OldAddress)
                            {
                                // The test compares strings. For example old "3" and new "5" start
                                // with the free check, both "3" go straight to command 6, and "03"
                                // against "3" counts as different.
                                jobState = States.acHARTSendChkNewAddrFreeReq;
                            }
                            else
                            {
                                jobState = States.acHARTSendCmd6Req;
                            }
                            break;

                        // The I2C path depends on PlattformType and BusTypeSensor stored by an
                        // earlier identifySlave job. If they are empty, acI2CSendSetAddrReq ends
                        // in doneError without sending.
                        case "I2C":
                            jobState = States.acI2CSendSetAddrReq;
                            break;

                        default:
                            Debug.Assert(false, "Unsupported bus type: " + BusType);
                            jobState = States.doneError;
                            break;
                    }
                    break;

                default:
                    Debug.Assert(false, "internal error, unknown state: " + parameters.GuiState.ToString() );
                    jobState = States.doneError;
                    break;
            }

            // Tells the base class which kind of job this is.
            base.jobType = CommJob.JobTypes.changeSlaveAddress;
        }

        /// <summary>
        /// Moves the job on by at most one state per call. A Done state only sets Success and
        /// jobDone on the call after it was entered, so each path needs one extra call before it
        /// reports its result.
        /// </summary>
        protected override void doJob()
        {
            // A release request ends the job at once with a cancel error, whatever step is
            // running. A packet already created is left for Release to free.
            if(this.releaseRequest)
            {
                this.jobState = States.doneError;
                this.lastError = "Canceled";
                base.Success = false;
                this.jobDone = true;
                return;
            }

            switch(jobState)
            {
                // sCheck: ------------
                case States.ccSendCommCheckReq:
                    // Upload with a single parameter, used only to test the path. Its data is
                    // never read, only the communication status.
                    comm = commServer.NewCommPacket( NetCommWrapper.Command.upload );
                    comm.AddParameter(1, 11, false, IndexBytes(""));

                    jobState = States.ccEvalCommCheckResp;
                    break;

                case States.ccEvalCommCheckResp:
                    // PollAsync returns false while the request is pending; the state stays
                    // unchanged and the next call polls again.
                    if(comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // Warnings still count as a working connection; only statuses above WaWrn
                        // fail.
                        if(commStatus <= (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                        {
                            jobState = States.ccDoneOk;
                        }
                        else
                        {
                            lastError = comm.GetErrorText();
                            // Falls back to a generic text when the driver gives no message.
                            if ((lastError == null) || (lastError == ""))
                                lastError = dictionary.Text("104");
                            jobState = States.doneError;
                        }

                        // Released in both outcomes. Clearing comm afterwards stops Release() from
                        // freeing the packet a second time.
                        comm.Release();
                        comm = null;
                    }
                    break;
                // ---------------------

                // idI2C: ------------
                case States.idI2CSendIdentifyReq:
                    // All five parameters are read in one upload at sub address 0. Parameter 1
                    // decides the platform, 2 is checked for P2, 3 and 4 give the protocol id and
                    // its modifier, and 5 is the structured field used for P3.
                    comm = commServer.NewCommPacket( NetCommWrapper.Command.upload );
                    comm.AddParameter(1, 93, false, IndexBytes("0"));
                    comm.AddParameter(2, 29, true, IndexBytes("0"));
                    comm.AddParameter(3, 93, false, IndexBytes("7"));
                    comm.AddParameter(4, 29, true, IndexBytes("8"));
                    // Added in the G3 form, whose answer is read back with GetDataStructG3 and not
                    // with GetDataInt.
                    comm.AddParameterG3(5, 1, 3);
                    comm.SetSubAddr("0");

                    jobState = States.idI2CEvalIdentifyResp;
                    break;

                case States.idI2CEvalIdentifyResp:
                    if(comm.PollAsync())
                    {
                        CommPacket.VvoStructElement[] elements;
                        // Platform and sensor bus type are cleared first, so a device that cannot
                        // be classified leaves them empty and later reports its address as not
                        // writable.
                        parameters.PlattformType = "";
                        parameters.BusTypeSensor = "";
                        commStatus = comm.GetCommStatus();
                        // A bad status for the whole upload uses its own error text. That text is
                        // separate from the one used when a single parameter the classification
                        // needs could not be read.
                        if(commStatus <= (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                        {
                            // get plattform type of device
                            bool abort = false;
                            // Parameter 1 must have been read. If it was not, abort is set and no
                            // platform or bus type is decided.
                            if (comm.GetParameterStatus(1) == 0)
                            {
                                // Examples: 20 with parameter 2 equal to 5 gives P2; 42 falls to
                                // default and gives P1; 300 gives an empty platform; 65535 defers
                                // to parameter 5.
                                switch (comm.GetDataInt(1))
                                {
                                    // Values 0 and 20 mean a P2 device, but only if parameter 2 is
                                    // below 256; otherwise the platform stays empty.
                                    case 0:	                // p1 device, protocol id ok
                                    case 20:                // p2 device
                                        if(comm.GetParameterStatus(2) == 0)
                                        {
                                            if(comm.GetDataInt(2) < 256)    // max NamurType
                                                parameters.PlattformType = "P2";
                                            else
                                                parameters.PlattformType = "";
                                        }
                                        else
                                        {
                                            // A failed read of parameter 2 aborts only for the
                                            // values 0 and 20, which need it. The default branch
                                            // does not look at parameter 2.
                                            abort = true;
                                        }
                                        break;

                                    // 65535 marks a P3 device whose bus type comes from the
                                    // structured parameter 5 and not from the protocol id.
                                    case 65535:	// p3 device
                                        if(comm.GetParameterStatus(5) == 0)
                                        {
                                            elements = new CommPacket.VvoStructElement[] {
                                                new CommPacket.VvoStructElement("FieldbusType_Data", "UBYTE") };
                                            // The element array is passed by ref and filled in
                                            // place. Its layout must match the structure of
                                            // parameter 5: one UBYTE holding the field bus type.
                                            comm.GetDataStructG3(5, ref elements, false);
                                            byte fieldbusType = elements[0].GetDataByte;
                                            // Values 1, 2 and 3 set HART, PB_DPV1 and FF with
                                            // platform P3. Any other value leaves both empty, so
                                            // the device is later reported not writable instead of
                                            // failing.
                                            switch(fieldbusType)
                                            {
                                                case 1:
                                                    parameters.BusTypeSensor = "HART";
                                                    parameters.PlattformType = "P3";
                                                    break;
                                                case 2:
                                                    parameters.BusTypeSensor = "PB_DPV1";
                                                    parameters.PlattformType = "P3";
                                                    break;
                                                case 3:
                                                    parameters.BusTypeSensor = "FF";
                                                    parameters.PlattformType = "P3";
                                                    break;
                                                default:
                                                    parameters.BusTypeSensor = "";
                                                    parameters.PlattformType = "";
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            abort = true;
                                        }
                                        break;

                                    default:
                                        // Any other value below 256 is taken as a P1 device.
                                        if(comm.GetDataInt(1) < 256)    // max NamurType on some sensors
                                            parameters.PlattformType = "P1";
                                        else
                                            parameters.PlattformType = "";
                                        break;
                                }

                                // For P1 and P2 the sensor bus type comes from the protocol id in
                                // parameter 3; ids 0 to 3 are HART, 5 Profibus, 6 FF.
                                if(parameters.PlattformType == "P1" || parameters.PlattformType == "P2")
                                {
                                    // get sensor bus type from protocol id
                                    if(comm.GetParameterStatus(3) == 0)
                                    {
                                        // Examples: id 2 with modifier 1 gives HART, id 2 with
                                        // modifier 0 gives an empty bus type, and id 2 with
                                        // parameter 4 unread stays HART. Id 5 gives PB_DPV1 and id
                                        // 4 gives an empty bus type.
                                        switch(comm.GetDataInt(3))
                                        {
                                            case 0:
                                            case 1:
                                            case 2:
                                            case 3:
                                                    parameters.BusTypeSensor = "HART";
                                                    // optionally get contraint from modifier
                                                    if(comm.GetParameterStatus(4) == 0)
                                                    {
                                                        // When the modifier is readable, a HART id counts
                                                        // only if the modifier is 1; if it cannot be read
                                                        // the HART result stays.
                                                        if( comm.GetDataInt(4) != 1 )   // 1 == HART
                                                        {
                                                            parameters.BusTypeSensor = "";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // ignore this; this modifier is just used to select the modes of a xGD2... (But this parameter is polled any way!)
                                                    }
                                                    break;

                                            case 5:	//!< PA/Profibus
                                                    parameters.BusTypeSensor = "PB_DPV1";
                                                    break;

                                            case 6:	//!< FF
                                                    parameters.BusTypeSensor = "FF";
                                                    break;

                                            default:
                                                parameters.BusTypeSensor = "";
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        abort = true;
                                    }
                                }
                            }
                            else
                            {
                                abort = true;
                            }

                            // A missing answer for a parameter the classification needs fails the
                            // identification, while an unknown value only leaves the types empty.
                            if(abort)
                            {
                                lastError = dictionary.Text("10118");
                                jobState = States.doneError;
                            }
                            else
                            {
                                // Platform and bus type are now either set or empty, and
                                // idI2CSendGetAddrReq chooses its request from these two values
                                // alone.
                                jobState = States.idI2CSendGetAddrReq;
                            }
                        }
                        else
                        {
                            lastError = dictionary.Text("10119");
                            jobState = States.doneError;
                        }

                        comm.Release();
                        comm = null;
                    }

                    break;

                // Builds the address read for the stored platform and sensor bus type. P1 and P2
                // use indexed parameter 48, P3 uses AddParameterG3 with a number for each bus.
                // Profibus reads a second value, the writability code, on both platforms.
                case States.idI2CSendGetAddrReq:
                    switch(parameters.PlattformType)
                    {
                        case "P1":
                        case "P2":
                            switch (parameters.BusTypeSensor)
                            {
                                case "HART":
                                    comm = commServer.NewCommPacket( NetCommWrapper.Command.upload );
                                    comm.AddParameter(1, 48, false, IndexBytes("6,8") );
                                    comm.SetSubAddr("0");

                                    jobState = States.idI2CEvalGetAddrResp;
                                    break;

                                case "PB_DPV1":
                                    comm = commServer.NewCommPacket( NetCommWrapper.Command.upload );
                                    comm.AddParameter(1, 48, false, IndexBytes("7,8") );
                                    // The second parameter carries the writability code that
                                    // idI2CEvalGetAddrResp turns into text.
                                    comm.AddParameter(2, 48, false, IndexBytes("7,9") );
                                    comm.SetSubAddr("0");

                                    jobState = States.idI2CEvalGetAddrResp;
                                    break;

                                case "FF":
                                    comm = commServer.NewCommPacket( NetCommWrapper.Command.upload );
                                    comm.AddParameter(1, 48, false, IndexBytes("9,8") );
                                    comm.SetSubAddr("0");

                                    jobState = States.idI2CEvalGetAddrResp;
                                    break;

                                // With no known bus type nothing is read; the address is reported
                                // empty and not writable and identification still ends OK.
                                case "":
                                    parameters.OldAddress = "";
                                    parameters.AddressWritability = "not writable";
                                    jobState = States.idDoneOk;
                                    break;

                                default:
                                    Debug.Assert(false, "Unsupported bus type: " + parameters.BusTypeSensor);
                                    lastError = dictionary.Text("104");
                                    jobState = States.doneError;
                                    break;
                            }
                           break;

                        case "P3":
                            switch(parameters.BusTypeSensor)
                            {
                                case "HART":
                                    comm = commServer.NewCommPacket( NetCommWrapper.Command.upload );
                                    // One structured object holds both polling address and loop
                                    // current mode. The answer is split into these two fields in
                                    // idI2CEvalGetAddrResp.
                                    comm.AddParameterG3(1, 60007);
                                    comm.SetSubAddr("0");

                                    jobState = States.idI2CEvalGetAddrResp;
                                    break;

                                case "PB_DPV1":
                                    comm = commServer.NewCommPacket( NetCommWrapper.Command.upload );
                                    // Address and writability come from two separate structured
                                    // objects, read as parameters 1 and 2 of the same upload.
                                    comm.AddParameterG3(1, 16418);
                                    comm.AddParameterG3(2, 16419);
                                    comm.SetSubAddr("0");

                                    jobState = States.idI2CEvalGetAddrResp;
                                    break;

                                case "FF":
                                    comm = commServer.NewCommPacket( NetCommWrapper.Command.upload );
                                    comm.AddParameterG3(1, 16427);
                                    comm.SetSubAddr("0");

                                    jobState = States.idI2CEvalGetAddrResp;
                                    break;

                                case "":
                                    parameters.OldAddress = "";
                                    parameters.AddressWritability = "not writable";
                                    jobState = States.idDoneOk;
                                    break;

                                default:
                                    Debug.Assert(false, "Unsupported bus type: " + parameters.BusTypeSensor);
                                    lastError = dictionary.Text("104");
                                    jobState = States.doneError;
                                    break;
                            }
                            break;

                        // An empty platform ends the identification OK, with an empty address
                        // reported as not writable, just like an empty bus type on a known
                        // platform.
                        case "":
                            parameters.OldAddress = "";
                            parameters.AddressWritability = "not writable";
                            jobState = States.idDoneOk;
                            break;

                        default:
                            Debug.Assert(false, "Unsupported plattform type: " + parameters.PlattformType);
                            lastError = dictionary.Text("104");
                            jobState = States.doneError;
                            break;
                    }
                    break;

                // Read back with the same platform and bus type as the request, so the parameters
                // filled in the request match the ones read here.
                case States.idI2CEvalGetAddrResp:
                    if(comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // Reading the address needs full OK; a warning fails here, unlike the
                        // identify step.
                        if(commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            CommPacket.VvoStructElement[] elements;
                            // This switch repeats the one in idI2CSendGetAddrReq. Adding a
                            // platform or bus type means changing both, or the answer would be
                            // read with the wrong layout.
                            switch(parameters.PlattformType)
                            {
                                case "P1":
                                case "P2":
                                    switch(parameters.BusTypeSensor)
                                    {
                                        case "HART":		// P1 and P2
                                            // Stored as a decimal string because the later HART
                                            // and topology steps parse OldAddress with int.Parse
                                            // and byte.Parse.
                                            parameters.OldAddress = comm.GetDataInt(1).ToString();
                                            // P1 and P2 HART devices are treated as revision 5,
                                            // where loop current mode means polling address 0.
                                            parameters.LoopCurrentMode = (parameters.OldAddress == "0");
                                            parameters.HartRev = 5;
                                            parameters.AddressWritability = "writable";
                                            jobState = States.idDoneOk;
                                            break;

                                        case "PB_DPV1":
                                            parameters.OldAddress = comm.GetDataInt(1).ToString();
                                            // The P1/P2 Profibus writability codes are 0 writable,
                                            // 1 not writable, 2 noAddrChange flag. P3 uses a
                                            // different order below; any other value is not
                                            // writable.
                                            switch(comm.GetDataInt(2))
                                            {
                                                case 0:
                                                    parameters.AddressWritability = "writable";
                                                    break;

                                                case 1:
                                                    parameters.AddressWritability = "not writable";
                                                    break;

                                                case 2:
                                                    parameters.AddressWritability = "noAddrChange flag set";
                                                    break;

                                                default:
                                                    parameters.AddressWritability = "not writable";
                                                    break;
                                            }
                                            jobState = States.idDoneOk;
                                            break;

                                        case "FF":
                                            parameters.OldAddress = comm.GetDataInt(1).ToString();
                                            // FF addresses are read but always reported not
                                            // writable, so there is no FF path in
                                            // acI2CSendSetAddrReq.
                                            parameters.AddressWritability = "not writable";
                                            jobState = States.idDoneOk;
                                            break;

                                        default:
                                            Debug.Assert(false, "Unsupported bus type: " + parameters.BusTypeSensor);
                                            lastError = dictionary.Text("104");
                                            jobState = States.doneError;
                                            break;
                                    }
                                    break;

                                case "P3":
                                    switch(parameters.BusTypeSensor)
                                    {
                                        case "HART":		// P3 HART
                                            // Element order must follow the structure of the
                                            // object: polling address first, then loop current
                                            // mode.
                                            elements = new CommPacket.VvoStructElement[] {
                                                            new CommPacket.VvoStructElement("PollingAddress_Data", "UBYTE"),
                                                            new CommPacket.VvoStructElement("LoopCurrentMode_Data", "UBYTE") };
                                            comm.GetDataStructG3(1, ref elements, false);

                                            parameters.OldAddress = elements[0].GetDataByte.ToString();
                                            // Any nonzero mode byte counts as enabled. The value
                                            // is written back unchanged with the new address in
                                            // acI2CSendSetAddrReq.
                                            parameters.LoopCurrentMode = (elements[1].GetDataByte.ToString() != "0");
                                            parameters.HartRev = 7;

                                            parameters.AddressWritability = "writable";
                                            jobState = States.idDoneOk;
                                            break;

                                        case "PB_DPV1":		// P3 Profibus
                                            elements = new CommPacket.VvoStructElement[] {
                                                            new CommPacket.VvoStructElement("PA_PB_DeviceAddress_Data", "UBYTE") };
                                            comm.GetDataStructG3(1, ref elements, false);
                                            parameters.OldAddress = elements[0].GetDataByte.ToString();

                                            // A new array is built because the writability object
                                            // has a different layout from the address object.
                                            elements = new CommPacket.VvoStructElement[] {
                                                            new CommPacket.VvoStructElement("PA_PB_DeviceAddressWritability_Data", "UBYTE") };
                                            comm.GetDataStructG3(2, ref elements, false);

                                            // P3 writability codes: 0 not writable, 1 noAddrChange
                                            // flag, 2 writable.
                                            switch(elements[0].GetDataByte)
                                            {
                                                case 0:
                                                    parameters.AddressWritability = "not writable";
                                                    break;

                                                case 1:
                                                    parameters.AddressWritability = "noAddrChange flag set";
                                                    break;

                                                case 2:
                                                    parameters.AddressWritability = "writable";
                                                    break;

                                                default:
                                                    parameters.AddressWritability = "not writable";
                                                    break;
                                            }
                                            jobState = States.idDoneOk;
                                            break;

                                        case "FF":		// P3 Foundation Fieldbus
                                            elements = new CommPacket.VvoStructElement[] {
                                                            new CommPacket.VvoStructElement("FF_RB_DeviceAddress_Data", "UBYTE") };
                                            comm.GetDataStructG3(1, ref elements, false);
                                            parameters.OldAddress = elements[0].GetDataByte.ToString();

                                            // As on P1 and P2, FF addresses are only shown.
                                            // acI2CSendSetAddrReq has no FF branch and would end
                                            // in doneError.
                                            parameters.AddressWritability = "not writable";
                                            jobState = States.idDoneOk;
                                            break;

                                        default:
                                            Debug.Assert(false, "Unsupported bus type: " + parameters.BusTypeSensor);
                                            lastError = dictionary.Text("104");
                                            jobState = States.doneError;
                                            break;
                                    }
                                    break;

                                default:
                                    Debug.Assert(false, "Unsupported plattform type: " + parameters.PlattformType);
                                    lastError = dictionary.Text("104");
                                    jobState = States.doneError;
                                    break;
                            }
                        }
                        else
                        {
                            // Any status other than OK fails here with the generic text, warnings
                            // included, and none of the answer data is used.
                            lastError = dictionary.Text("104");
                            jobState = States.doneError;
                        }

                        comm.Release();
                        comm = null;
                    }

                    break;
                // --------------------

                // HART: ------------
                case States.coHARTSendCmd0Req:
                    // Command 0 goes to the stored polling address. The long frame address is not
                    // known yet, because it is built from this very answer.
                    hart = commServer.NewHartCommunication(0);
                    // The channel sub address is put before the polling address so the request
                    // reaches the right input of the adapter.
                    hart.SetSubAddr(concatAddresses(parameters.ChannelSubAddress, parameters.OldAddress));
                    // One retry allows for a single lost frame while reading a device expected to
                    // be present.
                    hart.SetRetryLimit(1);

                    jobState = States.coHARTEvalCmd0Resp;
                    break;

                case States.coHARTEvalCmd0Resp:
                    if(hart.PollAsync())
                    {
                        commStatus = hart.GetCommStatus();
                        if(commStatus <= (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                        {
                            // Bytes 0 to 11 of the reply are read below, which is why the length
                            // is checked first.
                            byte[] data = hart.GetDataArray();
                            // At least twelve bytes are needed because bytes 0 to 11 are read
                            // below; a shorter reply would throw.
                            if(data.Length < 12)
                            {
                                lastError = dictionary.Text("10118");
                                jobState = States.doneError;
                            }
                            else if(data[0] != 0xfe)
                            {                       // first test: expanded device type is supported
                                lastError = dictionary.Text("10118");
                                jobState = States.doneError;
                            }
                            else
                            {
                                byte ltmByte = data[1];
                                byte flagsByte = data[2];
                                // Device id is the three bytes 9, 10 and 11 taken big-endian, so
                                // bytes 0x12, 0x34, 0x56 give 0x123456 = 1193046.
                                int devId = data[9] * 65536 + data[10] * 256 + data[11];

                                // The long frame address is built as "(type,flags,id)" with only
                                // the low six bits of byte 1 kept, so 0xC5 gives 5. Commands 7 and
                                // 6 later address the device through this string, so it must be
                                // set before they run.
                                parameters.LongFrameAddr = "(" + (ltmByte & 63) + "," + flagsByte + "," + devId + ")";

                                // Stored for acHARTSendCmd6Req, which picks the command 6 payload
                                // from it. For the check that follows: revision 5 with OldAddress
                                // "20" fails, revision 5 with "3" ends in coDoneOk with loop
                                // current mode off, and revision 7 with "20" goes on to command 7.
                                parameters.HartRev = data[4];

                                // The HART revision and polling address gate the next step: below
                                // revision 6 only polling addresses 0 to 15 are accepted, so a
                                // higher stored address is treated as inconsistent and the job
                                // fails; revision 6 and later go on to command 7 to read the loop
                                // current mode. int.Parse throws if OldAddress is empty or not
                                // numeric.
                                if (parameters.HartRev<6 && int.Parse(parameters.OldAddress)>=16)
                                {
                                    lastError = dictionary.Text("user1_sId_120419_135303");
                                    jobState = States.doneError;
                                }
                                else if (parameters.HartRev >= 6)
                                {
                                    jobState = States.coHARTSendCmd7Req;
                                }
                                else
                                {
                                    // Below revision 6 there is no separate mode to read, so loop
                                    // current mode is derived as enabled only at polling address
                                    // 0.
                                    parameters.LoopCurrentMode = (parameters.OldAddress == "0");
                                    jobState = States.coDoneOk;
                                }
                            }
                        }
                        else
                        {
                            // A device that does not answer at the old address fails with the same
                            // text as an inconsistent address.
                            lastError = dictionary.Text("user1_sId_120419_135303");
                            jobState = States.doneError;
                        }

                        hart.Release();
                        hart = null;
                    }
                    break;

                case States.coHARTSendCmd7Req:
                    // Addressed by the long frame address from command 0, so only the device
                    // identified there can answer. No retry limit is set here.
                    hart = commServer.NewHartCommunication(7);
                    hart.SetSubAddr( concatAddresses(parameters.ChannelSubAddress, parameters.LongFrameAddr) );

                    jobState = States.coHARTEvalCmd7Resp;
                    break;

                case States.coHARTEvalCmd7Resp:
                    if(hart.PollAsync())
                    {
                        commStatus = hart.GetCommStatus();
                        if(commStatus <= (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                        {
                            byte[] data = hart.GetDataArray();
                            // Two reply bytes are needed: byte 0 must echo the stored polling
                            // address and byte 1 must be 0 or 1. For example, with OldAddress "3"
                            // a reply of 3,1 passes, while 4,1 or 3,2 fails. byte.Parse throws if
                            // OldAddress is not in 0 to 255.
                            if(data.Length < 2)
                            {
                                lastError = dictionary.Text("10118");
                                jobState = States.doneError;
                            }
                            else if((data[0] != byte.Parse(parameters.OldAddress)) || (data[1] >= 2))
                            {
                                lastError = dictionary.Text("10118");
                                jobState = States.doneError;
                            }
                            else
                            {
                                // Any nonzero mode (here only 1 can reach this line) is stored as
                                // loop current mode enabled so that command 6 can write it back
                                // unchanged.
                                parameters.LoopCurrentMode = (data[1] != 0);
                            
                                jobState = States.coDoneOk;
                            }
                        }
                        else
                        {
                            lastError = dictionary.Text("10118");
                            jobState = States.doneError;
                        }

                        hart.Release();
                        hart = null;
                    }
                    break;
                //---------------

                //---
                case States.cfHARTSendCmd0Req:
                    // The same probe as acHARTSendChkNewAddrFreeReq, run as its own GUI step so
                    // the free check can also be made before a change is started.
                    hart = commServer.NewHartCommunication(0);
                    hart.SetSubAddr(concatAddresses(parameters.ChannelSubAddress, parameters.NewAddress));
                    // No retries, so a missing device is reported after one attempt.
                    hart.SetRetryLimit(0);
                    jobState = States.cfHARTEvalCmd0Resp;
                    break;

                case States.cfHARTEvalCmd0Resp:
                    if(hart.PollAsync())
                    {
                        commStatus = hart.GetCommStatus();
                        // Here a reply means another device already uses the address, so the check
                        // fails; silence is the good result.
                        if(commStatus <= (int)NetCommWrapper.VVOCommState.VVOErrorCode)  // device found: address in use
                        {
                            lastError = dictionary.Text("6003");
                            jobState = States.doneError;
                        }
                        else								// no device found: ok
                        {
                            jobState = States.cfDoneOk;
                        }

                        hart.Release();
                        hart = null;
                    }

                    break;
                //---

                //---
                case States.acI2CSendSetAddrReq:
                    // Each platform and bus type has its own download. FF and empty types fall to
                    // the default branches and end in doneError, which matches the not writable
                    // result of identification.
                    switch(parameters.PlattformType)
                    {
                        case "P1":
                            switch (parameters.BusTypeSensor)
                            {
                                case "HART":        // P1
                                    comm = commServer.NewCommPacket( NetCommWrapper.Command.download );
                                    comm.AddParameter(1, 48, false, IndexBytes("6,8") );
                                    comm.SetData(1, parameters.NewAddress);
                                    comm.SetSubAddr("0");

                                    jobState = States.acI2CEvalSetAddrResp;
                                    break;

                                case "PB_DPV1":     // P1 / online only
                                    comm = commServer.NewCommPacket( NetCommWrapper.Command.download );
                                    comm.AddParameter(1, 48, false, IndexBytes("7,8") );
                                    comm.SetData(1, parameters.NewAddress);
                                    comm.SetSubAddr("0");

                                    jobState = States.acI2CEvalSetAddrResp;
                                    break;

                                default:
                                    Debug.Assert(false, "Unsupported bus type: " + parameters.BusTypeSensor);
                                    lastError = dictionary.Text("104");
                                    jobState = States.doneError;
                                    break;
                            }
                           break;

                        case "P2":
                            switch(parameters.BusTypeSensor)
                            {
                                case "HART":        // P2 / online plus
                                    comm = commServer.NewCommPacket( NetCommWrapper.Command.download );
                                    // P2 devices write the address through a different parameter
                                    // and index than P1.
                                    comm.AddParameter(1, 44, true, IndexBytes("1,0") );
                                    comm.SetData(1, parameters.NewAddress);
                                    comm.SetSubAddr("0");

                                    jobState = States.acI2CEvalSetAddrResp;
                                    break;

                                case "PB_DPV1":     // P2
                                    comm = commServer.NewCommPacket( NetCommWrapper.Command.download );
                                    comm.AddParameter(1, 44, true, IndexBytes("2,0") );
                                    comm.SetData(1, parameters.NewAddress);
                                    comm.SetSubAddr("0");

                                    jobState = States.acI2CEvalSetAddrResp;
                                    break;

                                default:
                                    Debug.Assert(false, "Unsupported bus type: " + parameters.BusTypeSensor);
                                    lastError = dictionary.Text("104");
                                    jobState = States.doneError;
                                    break;
                            }
                            break;

                        case "P3":
                            switch(parameters.BusTypeSensor)
                            {
                                case "HART":		// P3 HART
                                    comm = commServer.NewCommPacket( NetCommWrapper.Command.download );
                                    comm.AddParameterG3(1, 60006 );
                                    // Polling address and loop current mode are written together,
                                    // so the mode read during identification goes back unchanged
                                    // with the new address.
                                    CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[] {
                                                    new CommPacket.VvoStructElement("PollingAddress_Data", "UBYTE", parameters.NewAddress),
                                                    new CommPacket.VvoStructElement("LoopCurrentMode_Data", "UBYTE", (parameters.LoopCurrentMode ? "1" : "0")) };
                                    comm.SetDataStructG3(1, ref elements);
                                    comm.SetSubAddr("0");

                                    jobState = States.acI2CEvalSetAddrResp;
                                    break;

                                case "PB_DPV1":		// P3 Profibus
                                    comm = commServer.NewCommPacket( NetCommWrapper.Command.download );
                                    comm.AddParameterG3(1, 16418 );
                                    // elements was declared in the HART section; switch sections
                                    // share one scope, so it is only assigned here.
                                    elements = new CommPacket.VvoStructElement[] {
                                                    new CommPacket.VvoStructElement("PA_PB_DeviceAddress_Data", "UBYTE", parameters.NewAddress) };
                                    comm.SetDataStructG3(1, ref elements);
                                    comm.SetSubAddr("0");

                                    jobState = States.acI2CEvalSetAddrResp;
                                    break;

                                default:
                                    Debug.Assert(false, "Unsupported bus type: " + parameters.BusTypeSensor);
                                    lastError = dictionary.Text("104");
                                    jobState = States.doneError;
                                    break;
                            }
                            break;

                        default:
                            Debug.Assert(false, "Unsupported plattform type: " + parameters.PlattformType);
                            lastError = dictionary.Text("104");
                            jobState = States.doneError;
                            break;
                    }
                    break;

                case States.acI2CEvalSetAddrResp:
                    if(comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // Only full OK counts as written; any warning fails the write.
                        if(commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            // I2C has no confirming read. A download answered with full OK is
                            // followed directly by the topology update.
                            jobState = States.acChangeChildDTMAddress;
                        }
                        else
                        {
                            lastError = dictionary.Text("10116");
                            jobState = States.doneError;
                        }

                        comm.Release();
                        comm = null;
                    }

                    break;

                // Free check for HART: command 0 with no retries is sent to the new address; only
                // a failed reply counts as free.
                case States.acHARTSendChkNewAddrFreeReq:
                    hart = commServer.NewHartCommunication(0);
                    hart.SetSubAddr(concatAddresses(parameters.ChannelSubAddress, parameters.NewAddress));
                    hart.SetRetryLimit(0);
                    jobState = States.acHARTEvalChkNewAddrFreeResp;
                    break;

                case States.acHARTEvalChkNewAddrFreeResp:
                    if(hart.PollAsync())
                    {
                        commStatus = hart.GetCommStatus();
                        // The test is inverted on purpose: any status worse than a warning, which
                        // includes no answer, means the address is free, while any answer means it
                        // is taken.
                        if(commStatus > (int)NetCommWrapper.VVOCommState.VVOErrorCode)  // no device found: ok
                        {
                            jobState = States.acHARTSendCmd6Req;
                        }
                        else								// device responded => error
                        {
                            lastError = dictionary.Text("6003");
                            jobState = States.doneError;
                        }

                        hart.Release();
                        hart = null;
                    }
                    break;

                case States.acHARTSendCmd6Req:
                    // The change path never sends command 0 to the old address itself.
                    // LongFrameAddr and HartRev must come from an earlier checkOldAddrOccupied job
                    // through the serialized parameters.
                    hart = commServer.NewHartCommunication(6);
                    // Command 6 goes to the long frame address read during the check, not to the
                    // polling address, which is about to change.
                    hart.SetSubAddr(concatAddresses(parameters.ChannelSubAddress, parameters.LongFrameAddr));

                    byte[] cmdData;
                    // From revision 6 on, command 6 carries the new address and the loop current
                    // mode; older devices get the address alone. byte.Parse throws if NewAddress
                    // is not in 0 to 255.
                    if (parameters.HartRev >= 6)
                        cmdData = new byte[] {byte.Parse(parameters.NewAddress), (parameters.LoopCurrentMode ? (byte)1 : (byte)0)};
                    else
                        cmdData = new[] {byte.Parse(parameters.NewAddress)};
                    // For example, NewAddress "12" with loop current mode on gives the bytes 12,1
                    // for revision 6 or later, and the single byte 12 below revision 6.
                    hart.SetDataArray(cmdData);

                    jobState = States.acHARTEvalCmd6Resp;
                    break;

                case States.acHARTEvalCmd6Resp:
                    if(hart.PollAsync())
                    {
                        commStatus = hart.GetCommStatus();
                        if(commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            // A full OK is not enough on its own: the reply must also echo the new
                            // address in byte 0. For example, a request for 12 answered with 12
                            // passes, and one answered with 3 fails.
                            byte[] data = hart.GetDataArray();
                            if(data.Length < 1)
                            {
                                lastError = dictionary.Text("10116");
                                jobState = States.doneError;
                            }
                            else if(data[0] != byte.Parse(parameters.NewAddress))
                            {
                                lastError = dictionary.Text("10116");
                                jobState = States.doneError;
                            }
                            else
                            {
                                jobState = States.acHARTSendPublishNewAddrReq;
                            }
                        }
                        else
                        {
                            lastError = dictionary.Text("10116");
                            jobState = States.doneError;
                        }

                        hart.Release();
                        hart = null;
                    }

                    break;

                // A command 0 sent to the new polling address confirms the device now answers
                // there before the topology is updated.
                case States.acHARTSendPublishNewAddrReq:
                    // No retry limit is set here, unlike the probes, because the device is
                    // expected to answer at its new address.
                    hart = commServer.NewHartCommunication(0);
                    hart.SetSubAddr(concatAddresses(parameters.ChannelSubAddress, parameters.NewAddress));
                    jobState = States.acHARTEvalPublishNewAddrResp;
                    break;

                case States.acHARTEvalPublishNewAddrResp:
                    if(hart.PollAsync())
                    {
                        commStatus = hart.GetCommStatus();
                        if(commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            jobState = States.acChangeChildDTMAddress;
                        }
                        else
                        {
                            lastError = dictionary.Text("10116");
                            jobState = States.doneError;
                        }

                        hart.Release();
                        hart = null;
                    }

                    break;

                case States.acChangeChildDTMAddress:
                    // The topology is updated only after the device confirmed the new address.
                    // int.Parse throws if either address is not numeric, and the return value is
                    // not checked, so the job ends OK even when no child entry matched.
                    changeChildDTMAddress( int.Parse(parameters.NewAddress),
                                           int.Parse(parameters.OldAddress),
                                           parameters.ChannelSubAddress,
                                           false );
                    // The last argument false asks for a real rewrite, not a check only. The job
                    // finishes in acDoneOk whatever the topology update found.
                    jobState = States.acDoneOk;
                    break;
                //---

                // -----------
                case States.ccDoneOk:
                case States.idDoneOk:
                case States.coDoneOk:
                case States.cfDoneOk:
                case States.acDoneOk:
                    // All five successful paths share this finish. The values collected during the
                    // job stay in parameters for GetSpecificData.
                    base.Success = true;
                    jobDone = true;
                    // Success goes back to idle so later calls do nothing; the error state is kept
                    // so GetSpecificData can attach the error info.
                    jobState = States.idle;
                    break;

                // The state is kept, so each further call sets the same flags again and
                // GetSpecificData still adds the error info.
                case States.doneError:
                    base.Success = false;
                    jobDone = true;
                    break;

                // Reached after a successful finish; further calls change nothing.
                case States.idle:
                    break;

                default:
                    Debug.Assert(false, "internal error, unknown state: " + jobState.ToString() );
                    jobState = States.doneError;
                    break;
            }
        }

        /// <summary>
        /// Frees whichever request is still open, for instance after a cancel partway through.
        /// </summary>
        public override void Release()
        {
            // Each request is checked on its own and cleared after release, so calling Release
            // again does nothing.
            if(hart != null)
            {
                hart.Release();
                hart = null;
            }

            if(comm != null)
            {
                comm.Release();
                comm = null;
            }
        }

        /// <summary>
        /// Returns the parameters as doJob updated them, so values found in this job travel back to
        /// the caller inside the serialized data.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            res.SpecificData = parameters.Serialize();

            // Error info is added only in the error state and carries the last communication
            // status with the message.
            if(jobState == States.doneError)
            {
                // commStatus holds the status of the last evaluated answer, or 0 when none was
                // evaluated, for example when the constructor rejected the bus type.
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        /// <summary>
        /// Joins two address parts with a comma, or returns the non-empty one alone: ("1","5")
        /// gives "1,5", ("","5") gives "5".
        /// </summary>
        private string concatAddresses(string address1, string address2)
        {
            // Two empty parts give an empty string.
            if((address1 != "") && (address2 != ""))
                return address1 + "," + address2;
            else
                return address1 + address2;
        }

        /// <summary>
        /// Walks the child devices under the channel node and rewrites the first stored address
        /// entry that equals oldAddr. In check-only mode a match is just reported. Returns true if
        /// any child matched and, when writing, accepted the change. Any exception, including one
        /// from a failed int.Parse, is caught and ends the scan with the result found so far.
        /// </summary>
        private bool changeChildDTMAddress(int newAddr, int oldAddr, string channelSubAddress, bool bOnlyCheckAvailability)
        {
            // Every matching child is handled, because the loop does not stop at the first match.
            // bFoundDevice only records that at least one was handled.
            bool bFoundDevice = false;

            // The parent tag is passed as the caller tag and also forms the root of the path whose
            // children are listed.
            string parentSystemTag = context.DtmSystemTag;
            string deviceSystemTag;
            // An empty channel sub address means the single communication node; otherwise channel
            // n is named "Input n+1", so "0" gives "Input 1".
            if(channelSubAddress == "")
                deviceSystemTag = "VVOCommunication";
            else
                deviceSystemTag = "Input " + (byte.Parse(channelSubAddress) + 1);

            // With no topology there is nothing to update and false is returned.
            if(context.SpecificFunctionContext.FdtTopology == null)
                return false;

            // For example, channel "0" lists the children of the parent tag followed by "/Input
            // 1". The byte.Parse of the channel runs before the try, so a channel that is not a
            // number throws to the caller.
            string slaveList = context.SpecificFunctionContext.FdtTopology.GetChildNodes(parentSystemTag, parentSystemTag + "/" + deviceSystemTag);

            try
            {
                // The child list comes as XML text. If it does not parse, no child is looked at
                // and false is returned.
                FdtInterface.XML.FdtXmlDocument doc = new FdtInterface.XML.FdtXmlDocument();
                doc.LoadXml(slaveList);
                if(doc.ParseError == "")
                {
                    // If the root lookup returns null, the chained call throws, and the catch ends
                    // the scan with false.
                    foreach(FdtXmlElement fdtSystemTagElement in doc.SelectSingleElement("x:FDT")
                                                                    .SelectElements("x:DtmChildList/x:DtmSystemTagList/x:DtmSystemTag"))
                    {
                        // Reset for each child. bDone marks the child as handled, bDiffAddr marks
                        // that the first address source found did not match; either one skips the
                        // remaining sources.
                        bool bDone = false;
                        bool bDiffAddr = false;

                        string scanedSystemTag = fdtSystemTagElement.GetAttribute("systemTag");
						// Every DTM taken here is released at the end of its loop pass; an
						// exception before that skips the release.
						IDtm slaveDtm = context.SpecificFunctionContext.FdtTopology.GetDtmForSystemTag(scanedSystemTag);
                        // A tag without a DTM is skipped and no release call is made for it.
                        if(slaveDtm != null)
                        {
                            if(!bDone && !bDiffAddr)
                            {
                                VVOInterfaceLib.IVVOParent tmpDtm;
                                bool isVvoDtm;
                                try
                                {
                                    // The cast throws for DTMs without this interface; that is
                                    // caught and the device is handled only through its FDT
                                    // parameters.
                                    tmpDtm = (VVOInterfaceLib.IVVOParent)slaveDtm;
                                    isVvoDtm = (tmpDtm != null);
                                }
                                catch
                                {
                                    tmpDtm = null;
                                    isVvoDtm = false;
                                }
                                
                                //----- handle special devices DWA100A, DWA100D -----
                                if(isVvoDtm)
                                {
                                    // get exported variables
                                    object[] args = new object[] {};
                                    // The VVO interface exchanges an XML list of exported
                                    // variables through get_parameters and set_parameters; only
                                    // the device_address entry is used here.
                                    object tmpParams = tmpDtm.VVOFunction("get_parameters", ref args);
                                    string parameters;
                                    // A null answer is handled like an empty list, which skips the
                                    // VVO path and leaves the decision to the FDT parameter
                                    // sources.
                                    if(tmpParams != null)
                                        parameters = tmpParams.ToString();
                                    else
                                        parameters = "";

                                    if(parameters != "")
                                    {
                                        // If the list does not parse or has no device_address
                                        // entry, both flags stay false and the FDT sources are
                                        // tried next.
                                        FdtXmlDocument doc2 = new FdtXmlDocument(parameters);
                                        if(doc2.ParseError == "")
                                        {
                                            FdtXmlElement exportedAddr = doc2.SelectSingleElement("ExportedVariables/ExportedVariable[@name=\"device_address\"]");
                                            if(exportedAddr != null)
                                            {
                                                // If the exported address differs, bDiffAddr stops
                                                // every later path, so a child is judged by the
                                                // first address source it has.
                                                int addr = int.Parse(exportedAddr.GetAttribute("value"));

                                                // For example, with oldAddr 3 an exported value of 3
                                                // is rewritten to newAddr. A value of 7 sets
                                                // bDiffAddr, and the FDT parameters of this child
                                                // are not read.
                                                if(addr == oldAddr)
                                                {
                                                    if(bOnlyCheckAvailability)
                                                    {
                                                        bDone = true;
                                                    }
                                                    else
                                                    {
                                                        // The whole edited document is sent back, so all
                                                        // other exported variables are returned as they were
                                                        // read.
                                                        exportedAddr.SetAttribute("value", newAddr.ToString());
                                                        args = new object[] {doc2.Document.InnerXml};
                                                        // The edited list goes back through args, and the
                                                        // return value is turned into a string and judged
                                                        // below.
                                                        tmpParams = tmpDtm.VVOFunction("set_parameters", ref args);
                                                        string setRetVal;
                                                        if(tmpParams != null)
                                                            setRetVal = tmpParams.ToString();
                                                        else
                                                            setRetVal = "0";

                                                        // A null return counts as "0", so only a result
                                                        // other than "0" or "false" means the set call
                                                        // succeeded.
                                                        if((setRetVal != "0") && (setRetVal.ToLower() != "false"))
                                                        {
                                                            bDone = true;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    bDiffAddr = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                //-----
                            }

                            // The FDT parameter paths are tried in a fixed order; the first path
                            // that exists decides, by matching or not, and later paths are
                            // skipped.
                            if(!bDone && !bDiffAddr)
                            {
                                // The direct cast throws for a DTM without IDtmParameter. That
                                // exception reaches the outer catch and ends the scan for all
                                // remaining children.
                                IDtmParameter slaveParaDtm = (IDtmParameter)slaveDtm;

                                // The parameters are read in FDT format. One attribute is edited
                                // in the parsed document, and the whole document is written back.
                                string paras = slaveParaDtm.GetParameters("FDT");
                                FdtInterface.XML.FdtXmlDocument paraDoc = new FdtInterface.XML.FdtXmlDocument(paras);
                                // If the FDT parameters do not parse, this child is left unchanged
                                // and only released.
                                if(paraDoc.ParseError == "")
                                {
                                    //------- (ZALVAREN unique) BusInfo.BusInfo[0].SingleBus.SlaveAddress.slaveAddress ---------
                                    if(!bDone && !bDiffAddr)
                                    {
                                        FdtXmlElement argAddr = paraDoc.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation");
                                        if(argAddr != null)
                                        {
                                            argAddr = argAddr.SelectSingleElement("x:SlaveAddress");
                                            if(argAddr != null)
                                            {
                                                string address = argAddr.GetAttribute("slaveAddress");
                                                // int.Parse throws on an empty or non-numeric
                                                // attribute, and that ends the whole scan in the
                                                // catch below.
                                                if(int.Parse(address) == oldAddr)
                                                {
                                                    if(bOnlyCheckAvailability)
                                                    {
                                                        bDone = true;
                                                    }
                                                    else
                                                    {
                                                        argAddr.SetAttribute("slaveAddress", newAddr.ToString());
                                                        // The change counts only if SetParameters returns
                                                        // true. On false both flags stay false, so the later
                                                        // sources are still tried, on the document already
                                                        // edited here.
                                                        if(slaveParaDtm.SetParameters("FDT", paraDoc.Document.InnerXml) == true)
                                                        {
                                                            bDone = true;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    bDiffAddr = true;
                                                }
                                            }
                                        }
                                    }
                                    //-------

                                    //------- (ZALVAREN unique) BusInfo.BusInfo[0].MasterSlaveBus.busAddress ---------
                                    if(!bDone && !bDiffAddr)
                                    {
                                        // BusInformation is looked up again in each block, so
                                        // every source block stands on its own.
                                        FdtXmlElement argBus = paraDoc.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation");
                                        if(argBus != null)
                                        {
                                            argBus = argBus.SelectSingleElement("x:MasterSlaveBus");
                                            if(argBus != null)
                                            {
                                                string address = argBus.GetAttribute("busAddress");
                                                // For example, with oldAddr 3 a busAddress of "3" is
                                                // rewritten, while "4" sets bDiffAddr and the FF and
                                                // later sources are skipped.
                                                if(int.Parse(address) == oldAddr)
                                                {
                                                    if(bOnlyCheckAvailability)
                                                    {
                                                        bDone = true;
                                                    }
                                                    else
                                                    {
                                                        argBus.SetAttribute("busAddress", newAddr.ToString());
                                                        if(slaveParaDtm.SetParameters("FDT", paraDoc.Document.InnerXml) == true)
                                                        {
                                                            bDone = true;
                                                        }
                                                    }

                                                }
                                                else
                                                {
                                                    bDiffAddr = true;
                                                }
                                            }
                                        }
                                    }
                                    //-------

                                    //------- (FF unique) BusInfo.BusInfo[0].UserDefinedBus.H1NmaVfd.NMIB.NBDlmeBasic[0].DlmeBasic.DlmeBasicInfo.ThisNode ---------
                                    if(!bDone && !bDiffAddr)
                                    {
                                        // The FF source is reached only when neither ZALVAREN bus
                                        // element decided. It walks UserDefinedBus and H1NmaVfd,
                                        // then reads thisNode from the DLME basic info.
                                        FdtXmlElement argFf = paraDoc.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation");
                                        if(argFf != null)
                                        {
                                            argFf = argFf.SelectSingleElement("x:UserDefinedBus");
                                            if(argFf != null)
                                            {
                                                argFf = argFf.SelectSingleElement("x:H1NmaVfd");
                                                if(argFf != null)
                                                {
                                                    // This lookup is not checked for null; a missing
                                                    // ThisNode element throws and ends the scan.
                                                    argFf = argFf.SelectSingleElement("x:NMIB/x:DlmeBasic/x:DlmeBasicInfo/x:ThisNode");
                                                    string address = argFf.GetAttribute("thisNode");
                                                    if(int.Parse(address) == oldAddr)
                                                    {
                                                        if(bOnlyCheckAvailability)
                                                        {
                                                            bDone = true;
                                                        }
                                                        else
                                                        {
                                                            argFf.SetAttribute("thisNode", newAddr.ToString());
                                                            if(slaveParaDtm.SetParameters("FDT", paraDoc.Document.InnerXml) == true)
                                                            {
                                                                bDone = true;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        bDiffAddr = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    //-------

                                    //------- (PA channel) BusInfo.BusInfo[].UserDefinedBus.ListOfH1NmaVfds.H1NmaVfd[].NMIB.NBDlmeBasic[].DlmeBasic.DlmeBasicInfo.ThisNode ---------
                                    if(!bDone && !bDiffAddr)
                                    {
                                        // Tried only when the direct H1NmaVfd block did not
                                        // decide. It looks for the same ThisNode element under
                                        // ListOfH1NmaVfds instead.
                                        FdtXmlElement argPaCh = paraDoc.SelectSingleElement("x:FDT/x:DtmDevice/x:BusInformation");
                                        if(argPaCh != null)
                                        {
                                            argPaCh = argPaCh.SelectSingleElement("x:UserDefinedBus");
                                            if(argPaCh != null)
                                            {
                                                argPaCh = argPaCh.SelectSingleElement("x:ListOfH1NmaVfds");
                                                if(argPaCh != null)
                                                {
                                                    // As in the FF block, this result is used without a
                                                    // null check, so a missing ThisNode throws and ends
                                                    // the scan.
                                                    argPaCh = argPaCh.SelectSingleElement("x:H1NmaVfd/x:NMIB/x:DlmeBasic/x:DlmeBasicInfo/x:ThisNode");
                                                    string address = argPaCh.GetAttribute("thisNode");
                                                    if(int.Parse(address) == oldAddr)
                                                    {
                                                        if(bOnlyCheckAvailability)
                                                        {
                                                            bDone = true;
                                                        }
                                                        else
                                                        {
                                                            argPaCh.SetAttribute("thisNode", newAddr.ToString());
                                                            if(slaveParaDtm.SetParameters("FDT", paraDoc.Document.InnerXml) == true)
                                                            {
                                                                bDone = true;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        bDiffAddr = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    //-------

                                    //------- (old style) ExportedVariables.DtmVariable[@name = device_address].Value.Display.string ---------
                                    if(!bDone && !bDiffAddr)
                                    {
                                        // The last source: the display string of the exported
                                        // device_address variable. Unlike the other paths, it is
                                        // selected with the fdt: prefix below the
                                        // ExportedVariables element.
                                        FdtXmlElement argDisp = paraDoc.SelectSingleElement("x:FDT/x:DtmDevice/x:ExportedVariables");
                                        if(argDisp != null)
                                        {
                                            argDisp = argDisp.SelectSingleElement("fdt:DtmVariables/fdt:DtmVariable[@name=\"device_address\"]");
                                            if(argDisp != null)
                                            {
                                                argDisp = argDisp.SelectSingleElement("fdt:Value/fdt:Display");
                                                if(argDisp != null)
                                                {
                                                    // The display string must hold a plain integer. For
                                                    // example, "12" compares as 12, while an empty
                                                    // string throws and ends the scan.
                                                    int address = int.Parse(argDisp.GetAttribute("string"));
                                                    if(address == oldAddr)
                                                    {
                                                        if(bOnlyCheckAvailability)
                                                        {
                                                            bDone = true;
                                                        }
                                                        else
                                                        {
                                                            argDisp.SetAttribute("string", newAddr.ToString());
                                                            if(slaveParaDtm.SetParameters("FDT", paraDoc.Document.InnerXml) == true)
                                                            {
                                                                bDone = true;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        bDiffAddr = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    //-------
                                }
                            }
							// Released in every loop pass whether or not the address was changed,
							// to balance GetDtmForSystemTag.
							context.SpecificFunctionContext.FdtTopology.ReleaseDtmForSystemTag(scanedSystemTag);
                        }

                        // Once true, bFoundDevice stays true, so a later child that does not match
                        // cannot clear it.
                        if(bDone)
                        {
                            bFoundDevice = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure in the scan ends here. Children handled before it keep their
                // changes, and bFoundDevice reflects them.
                string errorString = e.Message;
            }

            // True when at least one child matched; in write mode that child's set call must also
            // have succeeded.
            return bFoundDevice;
        }
    }
}
