/*
 * Reads the device's Modbus settings and six Modbus register sets in one upload. Each decoded
 * value is stored as an online value in the instance variables and is also written into a register
 * XML document taken from the job request. doJob is a state machine advanced by repeated calls:
 * the first call queues eight parameter reads on a new packet, later calls poll it, and once the
 * reply is complete and error free a single call decodes everything. Float values arrive as four
 * raw bytes and are reordered by GetRespDataFloatSpecialByteOrder before conversion; register set
 * 2 takes its order from the device's floating point format code, while the other sets use fixed
 * orders. GetSpecificData returns the edited XML on success, otherwise the communication status
 * and last error text.
 */
using System;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// class CommJobModbusRegisterP3
    /// read data coded into proTrac registers
    /// </summary>
    public class CommJobModbusRegisterP3 : CommJob
    {
        /// <summary>
        /// Current step of the job; it starts at notStarted and is changed only inside doJob and
        /// SetErrorStat, ending in doneOk or doneError.
        /// </summary>
        private States state;
        /// <summary>
        /// Status taken from the packet's GetCommStatus; it stays 0 unless a reply arrives with a
        /// non-zero status, and GetSpecificData reports it when the job did not end in doneOk.
        /// </summary>
        private int commStatus = 0;
        /// <summary>
        /// Upload packet created in the notStarted step and polled afterwards; it carries all eight
        /// parameter replies until Release frees it.
        /// </summary>
        private CommPacket comm = null;                      // communication packet
        private ModbusCommunication modbusComm = null;       // modbus communication
        /// <summary>
        /// Variable set that receives every decoded value; GetVariables returns this same instance.
        /// </summary>
        private InstanceVariables devData = null;             // device variables
        private string subAdr = "";                         // sub adress of bulkstorage
        /// <summary>
        /// Parsed from the request's SpecificData; its Register elements get their value attribute
        /// overwritten during decoding, and its InnerXml is the job's result.
        /// </summary>
        private XmlDocument domRegisters = null;     // xml-structure for editing the user registers data
        private DtmContext context = null;
        /// <summary>
        /// Scratch array reused for each reply: before every GetDataStructG3 call it is reallocated
        /// with the element layout of that reply, and the later reads pick fields by element index.
        /// </summary>
        private CommPacket.VvoStructElement[] data = null;
        private DateTime dtTimeOut = System.DateTime.Now;
        private ProTracFunctions funcPT = new ProTracFunctions();


        /// <summary>
        /// Job steps: notStarted sends the request, waitingDataResp polls and decodes, and the two
        /// done states report the outcome.
        /// </summary>
        private enum States
        {
            notStarted,
            waitingDataResp,              // waiting for device's response
            doneOk,                         // success
            doneError                       // error
        }

        // constructor
        public CommJobModbusRegisterP3(JobRequestData initData, NetCommWrapper commServer,
            InstanceVariables devData, TextProvider dictionary, string subAdr, DtmContext context)
            : base(initData, commServer, dictionary)
        {
            // The constructor only stores references and parses the register XML; nothing is sent
            // until the first doJob call.
            this.devData = devData;
            this.context = context;
            this.subAdr = subAdr;
            jobType = JobTypes.modbusRegisterP3;
            state = States.notStarted;

            // clone dom of userregisters
            domRegisters = new XmlDocument();
            // LoadXml throws if SpecificData is not well-formed XML, so a bad request fails at
            // construction rather than later in doJob. The document loaded here is the job's own
            // copy to edit.
            domRegisters.LoadXml(initData.SpecificData);

        }

        /// <summary>
        /// Each call handles only the current state and returns, so the job advances only while
        /// doJob keeps being called; waitingDataResp in particular returns at once while the reply
        /// is pending. A release request is checked before the state, so it ends the job from any
        /// step, even with a reply still outstanding.
        /// </summary>
        protected override void doJob()
        {
            if (releaseRequest == true)
            {
                state = States.doneError;
                // GetSpecificData later passes lastError into the error info, together with
                // commStatus, which is still 0 here unless a reply had already failed.
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else
            {
                // check current status
                switch (state)
                {

                    // First call: sets the progress range 0 to 100 with one step, builds the
                    // upload packet and queues all eight parameter reads before any waiting
                    // starts.
                    case States.notStarted:
                        progressData.StartPerc = 0;
                        progressData.EndPerc = 100;
                        progressData.AddStep(1, 40, dictionary.Text("author_vdsID_452")); //Reading user configured modbus registers

                        //send request for device's process data
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // Modbus Comm Setting:
                        comm.AddParameterG3(1, 0x4001); // 16385 - response with 6 words
                        // Min Turnaround Delay
                        comm.AddParameterG3(11, 0x4002); // 16386 - response with 1 word
                        // Floating Point Format
                        comm.AddParameterG3(2, 0x4004); // 16388 - response with 1 word
                        // Modbus register sets
                        comm.AddParameterG3(3, 0x8001); // 32769 - response with 10 words
                        // The first argument is the id under which each reply is later fetched
                        // with GetDataStructG3. Ids 3 to 8 feed register sets 1 to 6 and the
                        // variables ModbusRegisterSet3 to ModbusRegisterSet8, in that order.
                        comm.AddParameterG3(4, 0x8002); // 32770 - response with 6 words
                        comm.AddParameterG3(5, 0x8003); // 32771 - response with 12 words
                        comm.AddParameterG3(6, 0x8004); // 32772 - response with 12 words
                        comm.AddParameterG3(7, 0x8005); // 32773 - response with 12 words
                        comm.AddParameterG3(8, 0x8006); // 32774 - response with 12 words

                        // Switching state here means the next call starts polling; no reply is
                        // read in this call.
                        state = States.waitingDataResp;
                        break;

                    case States.waitingDataResp:
                        // While PollAsync returns false the state stays waitingDataResp, and the
                        // next call polls again.
                        if (!comm.PollAsync())
                            break;

                        //read bulk storage data sets
                        if ((commStatus = comm.GetCommStatus()) != 0)
                        {
                            // A non-zero status ends the job as failed at once. None of the
                            // replies is decoded, and neither devData nor the XML is changed.
                            SetErrorStat();
                            break;
                        }

                        // decode response data
                        // modbus communication settings assignment
                        data = new CommPacket.VvoStructElement[4];
                        // The reply to parameter id 1 is decoded as four unsigned words in this
                        // order; the four SetOnlineValue calls below take them by index.
                        data[0] = new CommPacket.VvoStructElement("Address", "UWORD");
                        data[1] = new CommPacket.VvoStructElement("Baudrate", "UWORD");
                        data[2] = new CommPacket.VvoStructElement("Parity", "UWORD");
                        data[3] = new CommPacket.VvoStructElement("StopBits", "UWORD");
                        // Reads the reply to parameter id 1 queued in the notStarted step; every
                        // id used in this state must match one queued there.
                        comm.GetDataStructG3(1, ref data, false);
                        
                        // The variables are set before the XML loop below, which reads them back
                        // through ValueStr rather than from data.
                        devData.GetVariable("ModbusCommSettings_Address"    ).SetOnlineValue(data[0].GetDataUInt16);
                        devData.GetVariable("ModbusCommSettings_Baudrate"   ).SetOnlineValue(data[1].GetDataUInt16);
                        devData.GetVariable("ModbusCommSettings_Parity"     ).SetOnlineValue(data[2].GetDataUInt16);
                        devData.GetVariable("ModbusCommSettings_StopBits"   ).SetOnlineValue(data[3].GetDataUInt16);

                        // Min Turnaround Delay
                        data = new CommPacket.VvoStructElement[1];
                        // Parameter id 11 carries a single word; data is reallocated so the
                        // previous four-element layout is not reused.
                        data[0] = new CommPacket.VvoStructElement("MinTurnaroundDelay", "UWORD");                        
                        comm.GetDataStructG3(11, ref data, false);
                        
                        // Stored before the loop below because the fifth register of area 1 takes
                        // its value from this variable.
                        devData.GetVariable("ModbusMinTurnaroundDelay_MinTurnaroundDelay").SetOnlineValue(data[0].GetDataUInt16);

                        // Modbus communication settings and Min Turnaround Delay assignment
                        int index = 0;
                        // The XPath selects the Register children of RegisterArea iArea under
                        // RegisterType iType. Here type 1, area 1 receives the four communication
                        // settings and the turnaround delay.
                        int iArea = 1;
                        int iType = 1;
                        // Registers are matched by position in document order. The first five get
                        // values and any further ones keep their old value; if fewer exist, the
                        // remaining values are not written. Example: an area with three registers
                        // gets Address, Baudrate and Parity only.
                        foreach (XmlElement registerNode in domRegisters.SelectNodes
                            ("/ModbusRegister/RegisterTypes/RegisterType[@id=\"" + iType.ToString()
                           + "\"]/RegisterAreas/RegisterArea[@id=\"" + iArea.ToString() + "\"]/Register"))
                        {
                            if (index == 0) registerNode.SetAttribute("value", devData.GetVariable("ModbusCommSettings_Address"    ).ValueStr);
                            if (index == 1) registerNode.SetAttribute("value", devData.GetVariable("ModbusCommSettings_Baudrate"   ).ValueStr);
                            if (index == 2) registerNode.SetAttribute("value", devData.GetVariable("ModbusCommSettings_Parity"     ).ValueStr);
                            if (index == 3) registerNode.SetAttribute("value", devData.GetVariable("ModbusCommSettings_StopBits"   ).ValueStr);
                            // The turnaround delay shares area 1 with the communication settings,
                            // so it is the fifth register there although it comes from a separate
                            // reply.
                            if (index == 4) registerNode.SetAttribute("value", devData.GetVariable("ModbusMinTurnaroundDelay_MinTurnaroundDelay").ValueStr);
                            index++;
                        }

                        // Floating Point Format
                        data = new CommPacket.VvoStructElement[1];
                        // Parameter id 2 holds the floating point format code; its stored value
                        // later chooses the byte order for register set 2.
                        data[0] = new CommPacket.VvoStructElement("FloatingPointFormatCode", "UWORD");                        
                        comm.GetDataStructG3(2, ref data, false);
                        
                        // Must stay ahead of register set 2's decoding, because
                        // FloatingPointFormat there is given this variable's ValueInt.
                        devData.GetVariable("FloatingPointFormat_FloatingPointFormatCode").SetOnlineValue(data[0].GetDataUInt16);

                        // Floating Point Format assignment
                        index = 0;
                        // Type 1, area 2 receives one value, the format code; any further
                        // registers in that area are left alone.
                        iArea = 2;
                        iType = 1;
                        foreach (XmlElement registerNode in domRegisters.SelectNodes
                            ("/ModbusRegister/RegisterTypes/RegisterType[@id=\"" + iType.ToString()
                           + "\"]/RegisterAreas/RegisterArea[@id=\"" + iArea.ToString() + "\"]/Register"))
                        {
                            if (index == 0) registerNode.SetAttribute("value", devData.GetVariable("FloatingPointFormat_FloatingPointFormatCode").ValueStr);
                            index++;
                        }

                        // Modbus register set 1 ("Volume" from Sigma)
                        data = new CommPacket.VvoStructElement[9];
                        // Register set 1 alternates unit words with four-byte float fields: nine
                        // elements, four of them raw byte arrays that are converted below.
                        data[0] = new CommPacket.VvoStructElement("Status", "UWORD");
                        data[1] = new CommPacket.VvoStructElement("PvUnit", "UWORD");
                        // The float fields are read as raw four-byte arrays; their Data is cast to
                        // byte[] and reordered by GetRespDataFloatSpecialByteOrder.
                        data[2] = new CommPacket.VvoStructElement("Pv", "BYTEARRAY", "", 4);
                        data[3] = new CommPacket.VvoStructElement("SvUnit", "UWORD");
                        data[4] = new CommPacket.VvoStructElement("Sv", "BYTEARRAY", "", 4);
                        data[5] = new CommPacket.VvoStructElement("TvUnit", "UWORD");
                        data[6] = new CommPacket.VvoStructElement("Tv", "BYTEARRAY", "", 4);
                        data[7] = new CommPacket.VvoStructElement("QvUnit", "UWORD");
                        data[8] = new CommPacket.VvoStructElement("Qv", "BYTEARRAY", "", 4);
                        // Reply id 3 feeds the variables named ModbusRegisterSet3, so the number
                        // in the variable names is the parameter id, not the set number used in
                        // the comments.
                        comm.GetDataStructG3(3, ref data, false);

                        // Step 1: arrange  the byte order as defined in the 'FloatingPointFormat'
                        // "CDAB": correct byte oder for Endian "Big" 
                        string strOrder1 = "CDAB";
                        // Step 2: convert to system data
                        // Read from register
                        devData.GetVariable("ModbusRegisterSet3_Status"  ).SetOnlineValue(data[0].GetDataUInt16);
                        // Unit words are stored as read; only the four values go through the byte
                        // order conversion, here with the fixed order CDAB.
                        devData.GetVariable("ModbusRegisterSet3_PvUnit"  ).SetOnlineValue(data[1].GetDataUInt16);
                        // The as cast yields null if Data holds something other than a byte array,
                        // and indexing null inside the conversion then throws.
                        devData.GetVariable("ModbusRegisterSet3_Pv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[2].Data as byte[], strOrder1));
                        devData.GetVariable("ModbusRegisterSet3_SvUnit"  ).SetOnlineValue(data[3].GetDataUInt16);
                        devData.GetVariable("ModbusRegisterSet3_Sv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[4].Data as byte[], strOrder1));
                        devData.GetVariable("ModbusRegisterSet3_TvUnit"  ).SetOnlineValue(data[5].GetDataUInt16);
                        devData.GetVariable("ModbusRegisterSet3_Tv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[6].Data as byte[], strOrder1));
                        devData.GetVariable("ModbusRegisterSet3_QvUnit"  ).SetOnlineValue(data[7].GetDataUInt16);
                        devData.GetVariable("ModbusRegisterSet3_Qv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[8].Data as byte[], strOrder1));

                        // Modbus register set 1 ("Volume" from Sigma) assignment
                        index = 0;
                        iArea = 1;
                        // Type 2, area 1 receives set 1; areas 1 to 6 of type 2 take the replies
                        // to parameter ids 3 to 8.
                        iType = 2;  // 1 = Input, 2 = Output
                        foreach (XmlElement registerNode in domRegisters.SelectNodes
                            ("/ModbusRegister/RegisterTypes/RegisterType[@id=\"" + iType.ToString()
                           + "\"]/RegisterAreas/RegisterArea[@id=\"" + iArea.ToString() + "\"]/Register"))
                        {
                            if (index == 0) registerNode.SetAttribute("value", devData.GetVariable("ModbusRegisterSet3_Status"  ).ValueStr);
                            if (index == 1) registerNode.SetAttribute("value", devData.GetVariable("ModbusRegisterSet3_PvUnit"  ).ValueStr);
                            // Float values are written with format f, which gives two decimals in
                            // the current culture: 1.5 becomes "1.50", or "1,50" under a
                            // comma-decimal culture. Status and unit words use ValueStr unchanged.
                            if (index == 2) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet3_Pv"      ).ValueDbl));
                            if (index == 3) registerNode.SetAttribute("value", devData.GetVariable("ModbusRegisterSet3_SvUnit"  ).ValueStr);
                            if (index == 4) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet3_Sv"      ).ValueDbl));
                            if (index == 5) registerNode.SetAttribute("value", devData.GetVariable("ModbusRegisterSet3_TvUnit"  ).ValueStr);
                            if (index == 6) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet3_Tv"      ).ValueDbl));
                            if (index == 7) registerNode.SetAttribute("value", devData.GetVariable("ModbusRegisterSet3_QvUnit"  ).ValueStr);
                            if (index == 8) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet3_Qv"      ).ValueDbl));
                            index++;
                        }


                        // Modbus register set 2 ("Mass" from Sigma)
                        data = new CommPacket.VvoStructElement[5];
                        // Register set 2 has one status word followed by four floats, with no unit
                        // words.
                        data[0] = new CommPacket.VvoStructElement("Status", "UWORD");
                        data[1] = new CommPacket.VvoStructElement("Pv", "BYTEARRAY", "", 4);
                        data[2] = new CommPacket.VvoStructElement("Sv", "BYTEARRAY", "", 4);
                        data[3] = new CommPacket.VvoStructElement("Tv", "BYTEARRAY", "", 4);
                        data[4] = new CommPacket.VvoStructElement("Qv", "BYTEARRAY", "", 4);
                        // Reply id 4 feeds the ModbusRegisterSet4 variables.
                        comm.GetDataStructG3(4, ref data, false);

                        // Step 1: arrange  the byte order as defined in the 'FloatingPointFormat'
                        string strOrder2 = FloatingPointFormat(devData.GetVariable("FloatingPointFormat_FloatingPointFormatCode").ValueInt);
                        // Step 2: convert to system data
                        // Read from register
                        devData.GetVariable("ModbusRegisterSet4_Status"  ).SetOnlineValue(data[0].GetDataUInt16);
                        // Only this set uses the device's format code: code 0 gives ABCD, 1 CDAB,
                        // 2 DCBA, 3 BADC, and any other value falls back to ABCD.
                        devData.GetVariable("ModbusRegisterSet4_Pv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[1].Data as byte[], strOrder2));
                        devData.GetVariable("ModbusRegisterSet4_Sv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[2].Data as byte[], strOrder2));
                        devData.GetVariable("ModbusRegisterSet4_Tv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[3].Data as byte[], strOrder2));
                        devData.GetVariable("ModbusRegisterSet4_Qv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[4].Data as byte[], strOrder2));

                        // Modbus register set 2 ("Mass" from Sigma) assignment
                        index = 0;
                        // Type 2, area 2 takes five values: the status word and the four formatted
                        // floats.
                        iArea = 2;
                        iType = 2;  // 1 = Input, 2 = Output
                        foreach (XmlElement registerNode in domRegisters.SelectNodes
                            ("/ModbusRegister/RegisterTypes/RegisterType[@id=\"" + iType.ToString()
                           + "\"]/RegisterAreas/RegisterArea[@id=\"" + iArea.ToString() + "\"]/Register"))
                        {
                            if (index == 0) registerNode.SetAttribute("value", devData.GetVariable("ModbusRegisterSet4_Status"  ).ValueStr);
                            if (index == 1) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet4_Pv"      ).ValueDbl));
                            if (index == 2) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet4_Sv"      ).ValueDbl));
                            if (index == 3) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet4_Tv"      ).ValueDbl));
                            if (index == 4) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet4_Qv"      ).ValueDbl));
                            index++;
                        }

                        // Modbus register set 3 ("Level" from Sigma)
                        data = new CommPacket.VvoStructElement[8];
                        // Register set 3 pairs a status word with each float, giving eight
                        // elements in alternating order.
                        data[0] = new CommPacket.VvoStructElement("PvStatus", "UWORD");
                        data[1] = new CommPacket.VvoStructElement("Pv", "BYTEARRAY", "", 4);
                        data[2] = new CommPacket.VvoStructElement("SvStatus", "UWORD");
                        data[3] = new CommPacket.VvoStructElement("Sv", "BYTEARRAY", "", 4);
                        data[4] = new CommPacket.VvoStructElement("TvStatus", "UWORD");
                        data[5] = new CommPacket.VvoStructElement("Tv", "BYTEARRAY", "", 4);
                        data[6] = new CommPacket.VvoStructElement("QvStatus", "UWORD");
                        data[7] = new CommPacket.VvoStructElement("Qv", "BYTEARRAY", "", 4);
                        // Reply id 5 feeds ModbusRegisterSet5; its floats use the fixed order CDAB
                        // like set 1, whatever the device's format code is.
                        comm.GetDataStructG3(5, ref data, false);
                        
                        // Step 1: arrange  the byte order as defined in the 'FloatingPointFormat'
                        // "CDAB": correct byte oder for Endian "Big" 
                        string strOrder3 = "CDAB";
                        // Step 2: convert to system data
                        // Read from register
                        devData.GetVariable("ModbusRegisterSet5_PvStatus").SetOnlineValue(data[0].GetDataUInt16);
                        devData.GetVariable("ModbusRegisterSet5_Pv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[1].Data as byte[], strOrder3));
                        devData.GetVariable("ModbusRegisterSet5_SvStatus").SetOnlineValue(data[2].GetDataUInt16);
                        devData.GetVariable("ModbusRegisterSet5_Sv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[3].Data as byte[], strOrder3));
                        devData.GetVariable("ModbusRegisterSet5_TvStatus").SetOnlineValue(data[4].GetDataUInt16);
                        devData.GetVariable("ModbusRegisterSet5_Tv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[5].Data as byte[], strOrder3));
                        devData.GetVariable("ModbusRegisterSet5_QvStatus").SetOnlineValue(data[6].GetDataUInt16);
                        devData.GetVariable("ModbusRegisterSet5_Qv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[7].Data as byte[], strOrder3));

                        // Modbus register set 3 ("Level" from Sigma) assignment
                        index = 0;
                        // Type 2, area 3: even positions receive status words and odd positions
                        // the formatted floats.
                        iArea = 3;
                        iType = 2;  // 1 = Input, 2 = Output
                        foreach (XmlElement registerNode in domRegisters.SelectNodes
                            ("/ModbusRegister/RegisterTypes/RegisterType[@id=\"" + iType.ToString()
                           + "\"]/RegisterAreas/RegisterArea[@id=\"" + iArea.ToString() + "\"]/Register"))
                        {
                            
                            if (index == 0) registerNode.SetAttribute("value", devData.GetVariable("ModbusRegisterSet5_PvStatus").ValueStr);
                            if (index == 1) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet5_Pv"      ).ValueDbl));
                            if (index == 2) registerNode.SetAttribute("value", devData.GetVariable("ModbusRegisterSet5_SvStatus").ValueStr);
                            if (index == 3) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet5_Sv"      ).ValueDbl));
                            if (index == 4) registerNode.SetAttribute("value", devData.GetVariable("ModbusRegisterSet5_TvStatus").ValueStr);
                            if (index == 5) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet5_Tv"      ).ValueDbl));
                            if (index == 6) registerNode.SetAttribute("value", devData.GetVariable("ModbusRegisterSet5_QvStatus").ValueStr);
                            if (index == 7) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet5_Qv"      ).ValueDbl));
                            index++;
                        }

                        // Modbus register set 4 ("Differential Pressure" from Sigma)
                        data = new CommPacket.VvoStructElement[5];
                        // Register sets 4, 5 and 6 share the status-plus-four-floats layout of set
                        // 2 and differ only in reply id, byte order and target area.
                        data[0] = new CommPacket.VvoStructElement("Status", "UWORD");
                        data[1] = new CommPacket.VvoStructElement("Pv", "BYTEARRAY", "", 4);
                        data[2] = new CommPacket.VvoStructElement("Sv", "BYTEARRAY", "", 4);
                        data[3] = new CommPacket.VvoStructElement("Tv", "BYTEARRAY", "", 4);
                        data[4] = new CommPacket.VvoStructElement("Qv", "BYTEARRAY", "", 4);
                        comm.GetDataStructG3(6, ref data, false);
                        
                        // Step 1: arrange  the byte order as defined in the 'FloatingPointFormat'
                        // "ABCD":
                        string strOrder4 = "ABCD";
                        // Step 2: convert to system data
                        // Read from register
                        devData.GetVariable("ModbusRegisterSet6_Status"  ).SetOnlineValue(data[0].GetDataUInt16);
                        // ABCD keeps the bytes in received order before conversion.
                        devData.GetVariable("ModbusRegisterSet6_Pv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[1].Data as byte[], strOrder4));
                        devData.GetVariable("ModbusRegisterSet6_Sv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[2].Data as byte[], strOrder4));
                        devData.GetVariable("ModbusRegisterSet6_Tv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[3].Data as byte[], strOrder4));
                        devData.GetVariable("ModbusRegisterSet6_Qv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[4].Data as byte[], strOrder4));

                        // Modbus register set 4 ("Differential Pressure" from Sigma) assignment
                        index = 0;
                        // Type 2, area 4 takes the values from reply id 6.
                        iArea = 4;
                        iType = 2;  // 1 = Input, 2 = Output
                        foreach (XmlElement registerNode in domRegisters.SelectNodes
                            ("/ModbusRegister/RegisterTypes/RegisterType[@id=\"" + iType.ToString()
                           + "\"]/RegisterAreas/RegisterArea[@id=\"" + iArea.ToString() + "\"]/Register"))
                        {
                            if (index == 0) registerNode.SetAttribute("value", devData.GetVariable("ModbusRegisterSet6_Status"  ).ValueStr);
                            if (index == 1) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet6_Pv"      ).ValueDbl));
                            if (index == 2) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet6_Sv"      ).ValueDbl));
                            if (index == 3) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet6_Tv"      ).ValueDbl));
                            if (index == 4) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet6_Qv"      ).ValueDbl));
                            index++;
                        }



                        // Modbus register set 5 ("Flow %" from Sigma)
                        data = new CommPacket.VvoStructElement[5];
                        data[0] = new CommPacket.VvoStructElement("Status", "UWORD");
                        data[1] = new CommPacket.VvoStructElement("Pv", "BYTEARRAY", "", 4);
                        data[2] = new CommPacket.VvoStructElement("Sv", "BYTEARRAY", "", 4);
                        data[3] = new CommPacket.VvoStructElement("Tv", "BYTEARRAY", "", 4);
                        data[4] = new CommPacket.VvoStructElement("Qv", "BYTEARRAY", "", 4);
                        comm.GetDataStructG3(7, ref data, false);
                        
                        // Step 1: arrange  the byte order as defined in the 'FloatingPointFormat'
                        // "DCBA":
                        string strOrder5 = "DCBA";
                        // Step 2: convert to system data
                        // Read from register                              
                        devData.GetVariable("ModbusRegisterSet7_Status"  ).SetOnlineValue(data[0].GetDataUInt16);
                        // DCBA reverses all four bytes: received {b0,b1,b2,b3} become
                        // {b3,b2,b1,b0}.
                        devData.GetVariable("ModbusRegisterSet7_Pv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[1].Data as byte[], strOrder5));
                        devData.GetVariable("ModbusRegisterSet7_Sv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[2].Data as byte[], strOrder5));
                        devData.GetVariable("ModbusRegisterSet7_Tv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[3].Data as byte[], strOrder5));
                        devData.GetVariable("ModbusRegisterSet7_Qv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[4].Data as byte[], strOrder5));

                        // Modbus register set 5 ("Flow %" from Sigma) assignment
                        index = 0;
                        // Type 2, area 5 takes the values from reply id 7.
                        iArea = 5;
                        iType = 2;  // 1 = Input, 2 = Output
                        foreach (XmlElement registerNode in domRegisters.SelectNodes
                            ("/ModbusRegister/RegisterTypes/RegisterType[@id=\"" + iType.ToString()
                           + "\"]/RegisterAreas/RegisterArea[@id=\"" + iArea.ToString() + "\"]/Register"))
                        {
                            if (index == 0) registerNode.SetAttribute("value", devData.GetVariable("ModbusRegisterSet7_Status"  ).ValueStr);
                            if (index == 1) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet7_Pv"      ).ValueDbl));
                            if (index == 2) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet7_Sv"      ).ValueDbl));
                            if (index == 3) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet7_Tv"      ).ValueDbl));
                            if (index == 4) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet7_Qv"      ).ValueDbl));
                            index++;
                        }


                        // Modbus register set 6 ("Mass Flow" from Sigma)
                        data = new CommPacket.VvoStructElement[5];
                        data[0] = new CommPacket.VvoStructElement("Status", "UWORD");
                        data[1] = new CommPacket.VvoStructElement("Pv", "BYTEARRAY", "", 4);
                        data[2] = new CommPacket.VvoStructElement("Sv", "BYTEARRAY", "", 4);
                        data[3] = new CommPacket.VvoStructElement("Tv", "BYTEARRAY", "", 4);
                        data[4] = new CommPacket.VvoStructElement("Qv", "BYTEARRAY", "", 4);
                        comm.GetDataStructG3(8, ref data, false);
                        
                        // Step 1: arrange  the byte order as defined in the 'FloatingPointFormat'
                        // "BADC":
                        string strOrder6 = "BADC";
                        // Step 2: convert to system data
                        // Read from register
                        devData.GetVariable("ModbusRegisterSet8_Status"  ).SetOnlineValue(data[0].GetDataUInt16);
                        // BADC swaps the bytes inside each word: received {b0,b1,b2,b3} become
                        // {b1,b0,b3,b2}.
                        devData.GetVariable("ModbusRegisterSet8_Pv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[1].Data as byte[], strOrder6));
                        devData.GetVariable("ModbusRegisterSet8_Sv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[2].Data as byte[], strOrder6));
                        devData.GetVariable("ModbusRegisterSet8_Tv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[3].Data as byte[], strOrder6));
                        devData.GetVariable("ModbusRegisterSet8_Qv"      ).SetOnlineValue(GetRespDataFloatSpecialByteOrder(data[4].Data as byte[], strOrder6));
                        
                        // Modbus register set 6 ("Mass Flow" from Sigma) assignment
                        index = 0;
                        // Type 2, area 6 takes the values from reply id 8, the last queued
                        // parameter.
                        iArea =  6;
                        iType =  2; // 1 = Input, 2 = Output
                        foreach (XmlElement registerNode in domRegisters.SelectNodes
                            ("/ModbusRegister/RegisterTypes/RegisterType[@id=\"" + iType.ToString()
                           + "\"]/RegisterAreas/RegisterArea[@id=\"" + iArea.ToString() + "\"]/Register"))
                        {
                            if (index == 0) registerNode.SetAttribute("value", devData.GetVariable("ModbusRegisterSet8_Status"  ).ValueStr);
                            if (index == 1) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet8_Pv"      ).ValueDbl));
                            if (index == 2) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet8_Sv"      ).ValueDbl));
                            if (index == 3) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet8_Tv"      ).ValueDbl));
                            if (index == 4) registerNode.SetAttribute("value", String.Format("{0:f}",devData.GetVariable("ModbusRegisterSet8_Qv"      ).ValueDbl));
                            index++;
                        }
                        // Reached only after all eight replies are decoded; the success outcome is
                        // reported on the following call.
                        state = States.doneOk;
                        break;

                    case States.doneError:
                        // Sets a final progress entry at 100 and marks the job failed and done.
                        progress = new ProgressInfo(jobType, "",  100, false);
                        Success = false;
                        jobDone = true;
                        break;

                    case States.doneOk:
                        // Same as doneError but with Success true; because state is doneOk,
                        // GetSpecificData then returns the edited XML.
                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = true;
                        jobDone = true;
                        break;
                }
            }    // else // (releaseRequest == true)
        }        // doJob()


        /// <summary>
        /// Communication job is interrupted and marked as done and failed.
        /// </summary>
        private void SetErrorStat()
        {
            // Unlike the doneError case it creates no ProgressInfo; it sets the failure flags
            // directly within the current call.
            state = States.doneError;
            Success = false;
            jobDone = true;
        }


        /// <summary>
        /// Releases resources before destroying the Job.
        /// </summary>
        public override void Release()
        {
            // release data package
            if (comm != null)
            {
                // Each reference is set to null after release, so a second Release call skips it.
                comm.Release();
                comm = null;
            }
            if (modbusComm != null)
            {
                modbusComm.Release();
                modbusComm = null;
            }
        }

        /// <summary>
        /// Builds a localized message for a Modbus exception code: the text for a heading key is
        /// fetched with the code in decimal as extra argument, then ": " and a short description
        /// follow. Codes 0x07, 0x09 and any other value not listed get the general error text; for
        /// example 0x02 yields the heading for "2" followed by the illegal register address text.
        /// </summary>
        private string formatModbusExceptionCodeErrText(int exceptionCode)
        {
            string exceptionCodeErrTextShort;

            switch (exceptionCode)
            {
                case 0x01:
                    exceptionCodeErrTextShort = dictionary.Text("editor_sId_120110_075833"); // "illegal or not existing function"
                    break;

                case 0x02:
                    exceptionCodeErrTextShort = dictionary.Text("editor_sId_120110_075859"); // "illegal register address"
                    break;

                case 0x03:
                    exceptionCodeErrTextShort = dictionary.Text("editor_sId_120110_075914"); // "illegal data value"
                    break;

                case 0x04:
                    exceptionCodeErrTextShort = dictionary.Text("editor_sId_120110_080013"); // "device fault"
                    break;

                case 0x05:
                    exceptionCodeErrTextShort = dictionary.Text("editor_sId_120110_080048"); // "request received, trying to be performed"
                    break;

                case 0x06:
                    exceptionCodeErrTextShort = dictionary.Text("editor_sId_120110_080123"); // "request rejected, currently processing other request"
                    break;

                case 0x08:
                    exceptionCodeErrTextShort = dictionary.Text("editor_sId_120110_080146"); // "error detected in memory parity"
                    break;

                case 0x0A:
                    exceptionCodeErrTextShort = dictionary.Text("editor_sId_120110_080221"); // "incorrect path"
                    break;

                case 0x0B:
                    exceptionCodeErrTextShort = dictionary.Text("editor_sId_120110_080307"); // "incorrect target"
                    break;

                default:
                    exceptionCodeErrTextShort = dictionary.Text("4509"); // "general error"
                    break;
            }

            // Format Modbus exception code error text
            return String.Format((dictionary.Text("editor_sId_120110_080333", exceptionCode.ToString())) + ": " + exceptionCodeErrTextShort);
        }

        /// <summary>
        /// Converts 4 response bytes into a float, after rearranging them in the given byte order.
        /// </summary>
        /// <param name="b">raw response bytes</param>
        /// <param name="byteOrder">byte order, e.g. "ABCD"</param>
        /// <returns>float - value</returns>
        private float GetRespDataFloatSpecialByteOrder(byte[] b, string byteOrder)
        {
            // Create a new temporary array.
            char[] charOrder = byteOrder.ToCharArray();
            // Each letter picks a source index: A is 0, B 1, C 2, D 3. Example with CDAB and
            // received {0x11,0x22,0x33,0x44}: indices 2,3,0,1 give {0x33,0x44,0x11,0x22}.
            byte[] swaps = new byte[4];
            float val;

            // Start to clone correct byte order.
            for ( int i=0; i<4; i++)
            {
                // Only the first four characters are used. byteOrder needs at least four letters
                // from A to D and b at least four bytes, otherwise the indexing throws
                // IndexOutOfRangeException; a repeated letter copies the same source byte twice.
                int sorted = charOrder[i] - 'A';
                swaps[i] = b[sorted];
            }

            // Convert the 4 bytes of the rearranged array to a float.
            val = ByteArray.BytesToFloatVVO3(swaps);
            return val;
        }

        /// <summary>
        /// Maps the floating point format code to its byte order.
        /// </summary>
        /// <param name="formatId">floating point format code</param>
        /// <returns>string - Float Point - Byte Order</returns>
        private string FloatingPointFormat(int formatId)
        {
            // Used as-is for any code outside 0 to 3, negative values included.
            string format = "ABCD";

            switch (formatId)
            {                            	
                case 0:
                    format = "ABCD";
                	break;
				case 1:
					format = "CDAB";
					break;
				case 2:
                    format = "DCBA";
					break;
				case 3:
                    format = "BADC";
					break;
			}
			return format;
        }

        /// <summary>
        /// For "Jobs" only,
        /// Returns the results of a job command.
        /// </summary>
        /// <param name="res">result struct to be filled</param>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // Only a job that reached doneOk returns data. After a cancel or a failed reply the
            // error info carries commStatus and the current lastError.
            if (state == States.doneOk)
            {
                // InnerXml serializes the whole document, including the value attributes written
                // in the waitingDataResp step.
                res.SpecificData = domRegisters.InnerXml;
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }


        //get variables
        public override InstanceVariables GetVariables()
        {
            // Same instance that was passed to the constructor and updated during decoding.
            return devData;
        }


        //are vars modified
        public override bool VariablesChanged
        {
            // Always reports a change, whether or not the job succeeded.
            get { return true; }
        }
    }
}
