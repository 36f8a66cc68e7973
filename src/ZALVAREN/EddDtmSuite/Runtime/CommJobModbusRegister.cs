/*
 * Runs a Modbus register read or write job as a state machine that advances one step for each
 * doJob call. The request XML parsed in the constructor lists register types, each with numbered
 * register areas. The job first does one upload exchange through a CommPacket. It then walks types
 * and areas by consecutive ids, works out one contiguous register span per area, and sends one
 * Modbus read or write for that span. Reads decode each register and write value and valueHex
 * attributes back into the same XmlDocument, which GetSpecificData returns on success. A cancel, a
 * communication error or a Modbus exception leads to doneError, and Release frees whichever
 * communication object is still held.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Globalization;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using ZALVAREN.EddDtmSuite.Runtime.Communication;


namespace ZALVAREN.EddDtmSuite.Runtime
{
  // this is the business logic that is needed to trigger the communication
  // to the device and configure it based on the values passed in xmlInArg.
  // the thread execution is managed by commJob

    public class CommJobModbusRegister :  CommJob
    {
        /// <summary>
        /// The states run in this order: notStarted, the dummy read and its poll, then a loop of
        /// selectNextRegisterType and selectNextRegisterArea with one request/poll pair per area,
        /// ending in doneOK or doneError. Their integer values also serve as step keys for
        /// progressData.AddStep and GetProgressInfo.
        /// </summary>
        private enum States
        {
            notStarted,
            /// <summary>
            /// The dummy read is a single upload exchange before any register traffic. Only its
            /// status is checked, to decide whether the job goes on; its response data is never
            /// read.
            /// </summary>
            readDummyP11Req,
            pollDummyP11Resp,
            selectNextRegisterType,
            selectNextRegisterArea,
            readRegisterReq,
            pollReadRegisterResp,
            writeRegisterReq,
            pollWriteRegisterResp,
            doneOK,
            doneError
        }

        /// <summary>
        /// Current position of the state machine. GetSpecificData checks it for doneOK to choose
        /// between returning data and returning error info.
        /// </summary>
        private States state;

        /// <summary>
        /// Raw status of the last completed exchange, compared against VVOCommState values. It
        /// stays 0 until a poll completes and is reported in the error info.
        /// </summary>
        private int commStatus;

        /// <summary>
        /// Used only for the initial upload exchange and set to null once its poll completes.
        /// </summary>
        private CommPacket comm;
        /// <summary>
        /// One object per register area, created in readRegisterReq or writeRegisterReq and dropped
        /// after its poll completes.
        /// </summary>
        private ZALVAREN.EddDtmSuite.Runtime.ModbusCommunication modbusComm;

        private string subAdr = "";

        /// <summary>
        /// Not read or changed by this job; it is only handed back by GetVariables.
        /// </summary>
        private InstanceVariables devData;
        /// <summary>
        /// Serves as both input and output: it holds the parsed request, and in read mode it
        /// receives the value and valueHex attributes that GetSpecificData returns.
        /// </summary>
        private XmlDocument xmlDoc;
        private XmlDocument xmlUpdateDoc;

        private DateTime dtTimeOut = DateTime.Now;

        /// <summary>
        /// Only DeviceTypeId is used, to choose the parameter form of the initial exchange.
        /// </summary>
        private DtmContext context;

        /// <summary>
        /// One-based ids matched against the id attributes of RegisterArea and RegisterType. Each
        /// is reset to 0 and incremented before every lookup.
        /// </summary>
        private int curRegisterAreaId;
        private int curRegisterTypeId;
        /// <summary>
        /// The span of the current area, set in selectNextRegisterArea and used by both request
        /// states. A register's offset in the request or response is its registerNo minus
        /// firstRegisterNo.
        /// </summary>
        private int firstRegisterNo;
        private short numRegisters;

        /// <summary>
        /// These two counters give the progress fraction reported after each area poll completes.
        /// </summary>
        private int numRegisterAreasTotal;
        private int numRegisterAreasAlreadyDone;

        private bool bRead; // true if action equals read, false if action equals write


        private DtmLibrary.ProTracFunctions funcPT = new DtmLibrary.ProTracFunctions();


        /// <summary>
        /// Keeps the references it is given and parses the request XML. Malformed SpecificData
        /// makes LoadXml throw an XmlException here, so no job object is created.
        /// </summary>
        public CommJobModbusRegister(JobRequestData initData,
                                     NetCommWrapper commServer,
                                     InstanceVariables devData,
            TextProvider dictionary,
            string subAdr,
                                     DtmContext context)
            : base(initData, commServer, dictionary)
        {
            this.devData = devData;
            this.context = context;
            this.subAdr = subAdr;

            this.jobType = JobTypes.modbusRegister;
            this.state = States.notStarted;
            this.xmlDoc = new XmlDocument();
            this.xmlUpdateDoc = new XmlDocument();

            xmlDoc.LoadXml(initData.SpecificData);
        }


        /// <summary>
        /// Performs one state step per call and returns. A poll state that finds no completed
        /// exchange leaves the state unchanged, so the next call polls again. The job ends only
        /// when doneOK or doneError sets jobDone.
        /// </summary>
        protected override void doJob()
        {
            // The cancel request is checked before every step. It ends the job at once with
            // "Canceled", even while an exchange is in flight, and leaves any pending
            // communication object to Release.
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                this.Success = false;
                this.jobDone = true;
                return;
            }

            switch (state)
            {
                case States.notStarted:
                    {
                        // This is overwritten in doneOK or doneError, which always set Success
                        // again.
                        Success = true;

                        // Only the exact text "read" selects reading. Any other value, including a
                        // missing attribute for which GetAttribute returns an empty string,
                        // selects writing. If there is no ModbusRegister root element, the cast
                        // yields null and the GetAttribute call throws.
                        String actionValue = (xmlDoc.SelectSingleNode("/ModbusRegister") as XmlElement).GetAttribute("action");
                        bRead = actionValue == "read";

                        String status;
                        if (bRead)
                            status = dictionary.Text("jdoe_sId_110715_115314");/*sId_110715_115314: Reading  Modbus Register ...*/
                        else
                            status = dictionary.Text("jdoe_sId_110715_115642");/*sId_110715_115642: Writing  Modbus Register ...*/

                        // Registers three progress steps, keyed by state number, that share one
                        // status text: the dummy request, its poll, and the register poll for the
                        // chosen direction.
                        progressData.AddStep((int)States.readDummyP11Req, 1, status);

                        progressData.AddStep((int)States.pollDummyP11Resp, 10, status);

                        if (bRead)
                            progressData.AddStep((int)States.pollReadRegisterResp, 99, status);
                        else
                            progressData.AddStep((int)States.pollWriteRegisterResp, 99, status);
  

                        // Counts every RegisterArea under every type, to serve as the progress
                        // denominator. For example, two types with 2 and 1 areas give 3, so the
                        // first completed area poll reports 1/3.
                        numRegisterAreasTotal = xmlDoc.SelectNodes("/ModbusRegister/RegisterTypes/RegisterType/RegisterAreas/RegisterArea").Count;
                        numRegisterAreasAlreadyDone = 0;
                        // Starts at 0 because selectNextRegisterType increments before its lookup,
                        // so the first type looked up has id 1.
                        curRegisterTypeId = 0;                        

                        state = States.readDummyP11Req;
                        break;
                    }

                case States.readDummyP11Req:
                    {
                        progress = progressData.GetProgressInfo((int)state,1,jobType);

                        ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId subDevice = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId(context.DeviceTypeId);

                        // The device type id chooses between two parameter forms of the same
                        // upload command. Only the "P3" platform uses AddParameterG3.
                        if (subDevice.Plattform == "P3")
                        {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                            comm.AddParameterG3(1, 2);

                        }
                        else
                        {
                            // cmd: read index 11 of pool 1, empty ia code
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameter(/*pool*/1, /*index*/11, /*del*/false, CommJob.IndexBytes("" /*iaCode*/));

                        }

                        // SendAsync returns immediately. The response is collected by PollAsync in
                        // the next state.
                        comm.SendAsync();
                
                        state = States.pollDummyP11Resp;
                        break;
                    }

                case States.pollDummyP11Resp:
                    {
                        // While PollAsync returns false, this case only breaks, and the same state
                        // runs again on the next call.
                        if (comm.PollAsync())
                        {
                            progress = progressData.GetProgressInfo((int)state, 1, jobType);

                            // Only an OK status continues to the register loop. Any other status
                            // takes its text from GetErrorText and ends the job.
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                state = States.selectNextRegisterType;
                            }
                            else
                            {
                                lastError = comm.GetErrorText();
                                state = States.doneError;
                            }
                            // Dropping the finished packet means Release has nothing left to free
                            // for this exchange.
                            comm = null;
                    }
                        break;
                    }

                case States.selectNextRegisterType:
                    {
                        // Type ids must be consecutive from 1, because the first missing id ends
                        // the whole job with success. For example, with ids 1, 2 and 4, type 4 is
                        // never processed.
                        curRegisterTypeId += 1;

                        XmlNode curRegisterTypeNode = xmlDoc.SelectSingleNode("/ModbusRegister/RegisterTypes/RegisterType[@id=\"" + curRegisterTypeId.ToString() + "\"]");
                        if (curRegisterTypeNode == null)
                        {
                            // no more register types to process
                            state = States.doneOK;                            
                        }
                        else
                        {
                            // Area ids restart at 1 for each type, since selectNextRegisterArea
                            // increments before its lookup.
                            curRegisterAreaId = 0;
                            state = States.selectNextRegisterArea;
                        }
                                               
                        break;
                    }

                case States.selectNextRegisterArea:
                    {
                        // Area ids follow the same consecutive rule within a type. The first
                        // missing id returns control to selectNextRegisterType.
                        curRegisterAreaId += 1;

                        XmlNode curRegisterAreaNode = xmlDoc.SelectSingleNode("/ModbusRegister/RegisterTypes/RegisterType[@id=\"" + curRegisterTypeId.ToString() + "\"]/RegisterAreas/RegisterArea[@id=\"" + curRegisterAreaId.ToString() + "\"]");
                        if (curRegisterAreaNode == null)
                        {
                            // no more register areas of that type to process;
                            // switch to next type, reset curRegisterAreaId in ...SelectNextRegisterType
                            state = States.selectNextRegisterType;
                        }
                        else
                        {
                            // find first and last registerNo (+ number of required registers) to transfer of this register area

                            firstRegisterNo = 0x00010000;   // upper bounds plus 1 will do
                            // The start of the span begins at 0x00010000, one above the largest
                            // 16-bit register number, so any real registerNo lowers it. The
                            // exclusive end begins at 0, so any register raises it.
                            int lastRegisterIdxPlusOne = 0; // lower bounds minus 1 wioll do
                            // Every child node must have numeric registerNo and type attributes.
                            // int.Parse throws on text that is not a number.
                            foreach (XmlNode registerNode in curRegisterAreaNode.ChildNodes)
                            {
                                int registerNo = int.Parse(registerNode.Attributes.GetNamedItem("registerNo").Value);
                                string registerType = registerNode.Attributes.GetNamedItem("type").Value;

                                int numRequiredRegisters = 0;

                                // FLOAT and DWORD take two 16-bit registers and WORD takes one.
                                // The width sets the exclusive end of the span.
                                switch (registerType)
                                {
                                    case "FLOAT":
                                    case "DWORD":
                                        numRequiredRegisters = 2;
                                        break;
                                    case "WORD":
                                        numRequiredRegisters = 1;
                                        break;
                                    default:
                                        MessageBox.Show("internal error: unsupported register type", "Modbus Registers");
                                        numRequiredRegisters = 1;
                                        break;
                                }

                                if (firstRegisterNo > registerNo)
                                    firstRegisterNo = registerNo;

                                if (lastRegisterIdxPlusOne < registerNo + numRequiredRegisters)
                                    lastRegisterIdxPlusOne = registerNo + numRequiredRegisters;
                            }

                            // Worked example: a WORD at 100, a FLOAT at 101 and a DWORD at 104
                            // give a start of 100 and an exclusive end of max(101, 103, 106) =
                            // 106, so numRegisters is 6. Register 103 lies in a gap but is still
                            // inside the span.
                            numRegisters = (short)(lastRegisterIdxPlusOne - firstRegisterNo);

                            // The direction chosen in notStarted sends every area to the same kind
                            // of request.
                            if (bRead)
                                state = States.readRegisterReq;
                            else
                                state = States.writeRegisterReq;
                        }
                        break;
                    }

                case States.readRegisterReq:
                    {
                        // The type's name attribute chooses the read function code: "Holding
                        // Register" uses ReadHoldingRegisters and "Input Register" uses
                        // ReadInputRegisters.
                        XmlNode curRegisterTypeNode = xmlDoc.SelectSingleNode("/ModbusRegister/RegisterTypes/RegisterType[@id=\"" + curRegisterTypeId.ToString() + "\"]");

                        ModbusCommunication.FunctionCodes fc;
                        switch (curRegisterTypeNode.Attributes.GetNamedItem("name").Value)
                        {
                            case "Holding Register":
                                fc = ModbusCommunication.FunctionCodes.ReadHoldingRegisters;
                                break;
                            case "Input Register":
                                fc = ModbusCommunication.FunctionCodes.ReadInputRegisters;
                                break;
                            default:
                                MessageBox.Show("internal error: unsupported register type in 'ModbusRegisters.xml'", "Modbus Registers");
                                fc = ModbusCommunication.FunctionCodes.ReadInputRegisters;
                                break;
                        }
               
                        // One request covers the whole span of the area, so a single response
                        // holds every register in it.
                        modbusComm = commServer.NewModbusCommunication(fc, firstRegisterNo, numRegisters);
                        
                        modbusComm.SendAsync();
                        state = States.pollReadRegisterResp;
                        break;
                    }

                case States.pollReadRegisterResp:
                    {
                        // An area counts as done as soon as its exchange completes, whatever the
                        // outcome, so progress also advances on a completion that ends in error.
                        if (modbusComm.PollAsync())
                        {
                            numRegisterAreasAlreadyDone += 1;
                            // The 1.0d factor forces floating-point division. For example, 2 of 4
                            // areas gives 0.5, where integer division would give 0.
                            progress = progressData.GetProgressInfo((int)state, 1.0d * numRegisterAreasAlreadyDone / numRegisterAreasTotal, jobType);

                            commStatus = modbusComm.GetCommStatus();
                            // Only OK decodes the response. A Modbus exception and any other
                            // status both end the job, each with its own error text.
                            switch ((NetCommWrapper.VVOCommState)commStatus)
                            {
                                case NetCommWrapper.VVOCommState.OK:
                                    {
                                        // The area node is looked up again with the same ids,
                                        // which have not changed since selectNextRegisterArea
                                        // computed the span.
                                        XmlNode curRegisterAreaNode = xmlDoc.SelectSingleNode("/ModbusRegister/RegisterTypes/RegisterType[@id=\"" + curRegisterTypeId.ToString() + "\"]/RegisterAreas/RegisterArea[@id=\"" + curRegisterAreaId.ToString() + "\"]");
                                        foreach (XmlNode registerNode in curRegisterAreaNode.ChildNodes)
                                        {
                                            int registerNo = int.Parse(registerNode.Attributes.GetNamedItem("registerNo").Value);
                                            string registerType = registerNode.Attributes.GetNamedItem("type").Value;

                                            #region get byteOrder
                                            // get byteOrder, either for single register or dword/float; if unknown as yet, lookup another
                                            // register that has already been read (that may be from another register area)
                                            string byteOrder = "ABCD";
                                            // Precedence: an explicit byteOrder attribute wins,
                                            // then byteOrderRef. If neither resolves, the default
                                            // ABCD stays in force after the message.
                                            if (registerNode.Attributes.GetNamedItem("byteOrder") != null)
                                            {
                                                byteOrder = registerNode.Attributes.GetNamedItem("byteOrder").Value;
                                            }
                                            else
                                            {
                                                if (registerNode.Attributes.GetNamedItem("byteOrderRef") != null)
                                                {
                                                    string byteOrderRef = registerNode.Attributes.GetNamedItem("byteOrderRef").Value; // e.g.: "Holding Register 10" or "Input Register 120"
                                                    string regTypeName = "";
                                                    // The prefix of the reference names the register
                                                    // type to search, and the rest is the register
                                                    // number.
                                                    if (byteOrderRef.StartsWith("Holding Register"))
                                                    {
                                                        regTypeName = "Holding Register";
                                                    }
                                                    else if (byteOrderRef.StartsWith("Input Register"))
                                                    {
                                                        regTypeName = "Input Register";
                                                    }
                                                    else
                                                    {
                                                        MessageBox.Show("internal error: invalid byteOrderRef entry in 'ModbusRegisters.xml'", "Modbus Registers");
                                                    }

                                                    if (regTypeName != "")
                                                    {
                                                        // The substring skips the type name plus one
                                                        // separator character. For example, in "Holding
                                                        // Register 10" the name is 16 characters long, so
                                                        // Substring(17) gives "10". It is matched as text,
                                                        // so "010" would not match registerNo "10".
                                                        string registerNoRef = byteOrderRef.Substring(regTypeName.Length + 1);

                                                        // Searches every area of that type by registerNo and
                                                        // takes the first match. The referenced register may
                                                        // therefore lie in another area.
                                                        XmlNode registerNodeOfByteOrder = xmlDoc.SelectSingleNode("/ModbusRegister/RegisterTypes/RegisterType[@name=\"" + regTypeName + "\"]/RegisterAreas/RegisterArea/Register[@registerNo=\"" + registerNoRef + "\"]");
                                                    
                                                        if (registerNodeOfByteOrder != null)
                                                        {
                                                            // did we already find out its byteOrder when reading?
                                                            if (registerNodeOfByteOrder.Attributes.GetNamedItem("value") != null)
                                                            {
                                                                // A stored value from "0" to "3" maps to one of four
                                                                // byte orders, and any other value leaves ABCD. The
                                                                // value attribute is set as each register is
                                                                // decoded, so in a read the referenced register must
                                                                // come earlier, either in an earlier area or earlier
                                                                // in the same area, unless the request already
                                                                // carries a value.
                                                                string byteOrderRefValue = registerNodeOfByteOrder.Attributes.GetNamedItem("value").Value;
                                                                switch (byteOrderRefValue)
                                                                {
                                                                    case "0":
                                                                        byteOrder = "ABCD";
                                                                        break;
                                                                    case "1":
                                                                        byteOrder = "CDAB";
                                                                        break;
                                                                    case "2":
                                                                        byteOrder = "DCBA";
                                                                        break;
                                                                    case "3":
                                                                        byteOrder = "BADC";
                                                                        break;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // byteOrder node found, but register has not yet be read from device - invalid load/read order
                                                                MessageBox.Show("internal error: invalid byteOrderRef entry in 'ModbusRegisters.xml' (possibly bad load order)", "Modbus Registers");
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // byteOrder node not found - invalid reference
                                                            MessageBox.Show("internal error: invalid byteOrderRef entry in 'ModbusRegisters.xml'", "Modbus Registers");
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    MessageBox.Show("internal error: missing byteOrder entry in 'ModbusRegisters.xml'", "Modbus Registers");
                                                }
                                            }
                                            #endregion

                                            // The offset of this register in the response, counted
                                            // in registers. With a span starting at 100, register
                                            // 104 gives i = 4.
                                            short i = (short)(registerNo - firstRegisterNo);


                                            string dataText;
                                            string dataHexText;
                                            switch (registerType)
                                            {
                                                case "FLOAT":
                                                    {
                                                        // The float is decoded with the resolved byte order.
                                                        // The "f" format uses the current culture's
                                                        // separator and its default number of decimal
                                                        // digits.
                                                        float data = modbusComm.GetRespDataFloat(i, byteOrder);
                                                        dataText = String.Format("{0:f}", data);
                                                        // The hex text shows the two raw words at i and i+1
                                                        // in register order, read through the overload that
                                                        // takes no byte order. X04 pads each to four digits,
                                                        // as in 0x0001 0x4000.
                                                        dataHexText = String.Format("0x{0:X04} 0x{1:X04}", modbusComm.GetRespDataUInt16(i/*Low*/), modbusComm.GetRespDataUInt16((short)(i + 1)/*High*/));
                                                        break;
                                                    }
                                                case "DWORD":
                                                    {
                                                        UInt32 data = modbusComm.GetRespDataUInt32(i, byteOrder);
                                                        dataText = data.ToString();
                                                        dataHexText = String.Format("0x{0:X04} 0x{1:X04}", modbusComm.GetRespDataUInt16(i/*Low*/), modbusComm.GetRespDataUInt16((short)(i + 1)/*High*/));
                                                        break;
                                                    }
                                                case "WORD":
                                                    {
                                                        UInt16 data = modbusComm.GetRespDataUInt16(i, byteOrder);
                                                        dataText = data.ToString();
                                                        // The hex text uses the overload without a byte
                                                        // order, while the decimal text is decoded with
                                                        // byteOrder.
                                                        dataHexText = String.Format("0x{0:X04}", modbusComm.GetRespDataUInt16(i));
                                                        break;
                                                    }
                                                default:
                                                    MessageBox.Show("internal error: unsupported register type", "Modbus Registers");
                                                    dataText = "";
                                                    dataHexText = "";
                                                    break;
                                            }
                                            (registerNode as XmlElement).SetAttribute("value", dataText);
                                            (registerNode as XmlElement).SetAttribute("valueHex", dataHexText);
                                        }
                                        // move on to next register area
                                        state = States.selectNextRegisterArea;
                                        break;
                                    }

                                case NetCommWrapper.VVOCommState.VVOErrorCode:
                                    {
                                        // VVOErrorCode means the device replied with a Modbus
                                        // exception. Its code is translated to a readable message.
                                        int exceptionCode = modbusComm.GetRespExceptionCode();
                                        // The formatted exception text becomes lastError, while
                                        // commStatus keeps the VVOErrorCode value that
                                        // GetSpecificData reports.
                                        lastError = formatModbusExceptionCodeErrText(exceptionCode);
                                        state = States.doneError;
                                        break;
                                    }

                                default:
                                    // Any other status ends the job with the error descriptor of
                                    // the Modbus object.
                                    lastError = modbusComm.GetErrDescriptor();
                                    state = States.doneError;
                                    break;
                            }

                            // remove/release reference to the one time allocated communication object
                            // for cosmetic reasons:
                            modbusComm = null;
                        }
                        break;
                    }

                case States.writeRegisterReq:
                    {
                        // The write function code is always WriteMultipleRegisters. Input Register
                        // and unknown type names only raise a message and still use it.
                        XmlNode curRegisterTypeNode = xmlDoc.SelectSingleNode("/ModbusRegister/RegisterTypes/RegisterType[@id=\"" + curRegisterTypeId.ToString() + "\"]");
                        ModbusCommunication.FunctionCodes fc;
                        switch (curRegisterTypeNode.Attributes.GetNamedItem("name").Value)
                        {
                            case "Holding Register":
                                fc = ModbusCommunication.FunctionCodes.WriteMultipleRegisters;
                                break;

                            case "Input Register":
                                MessageBox.Show("internal error: Input Register cannot be written", "Modbus Registers");
                                fc = ModbusCommunication.FunctionCodes.WriteMultipleRegisters;
                                break;

                            default:
                                MessageBox.Show("internal error: unsupported register type in 'ModbusRegisters.xml'", "Modbus Registers");
                                fc = ModbusCommunication.FunctionCodes.WriteMultipleRegisters;
                                break;
                        }
               
               
                        // The object is created before the loop because SetReqData* fills its
                        // request buffer at the offsets worked out in selectNextRegisterArea.
                        modbusComm = commServer.NewModbusCommunication(fc, firstRegisterNo, numRegisters);

                        XmlNode curRegisterAreaNode = xmlDoc.SelectSingleNode("/ModbusRegister/RegisterTypes/RegisterType[@id=\"" + curRegisterTypeId.ToString() + "\"]/RegisterAreas/RegisterArea[@id=\"" + curRegisterAreaId.ToString() + "\"]");
                        foreach (XmlNode registerNode in curRegisterAreaNode.ChildNodes)
                        {
                            int registerNo = int.Parse(registerNode.Attributes.GetNamedItem("registerNo").Value);
                            string registerType = registerNode.Attributes.GetNamedItem("type").Value;
                            // In a write, every register needs an explicit byteOrder attribute.
                            // byteOrderRef is not consulted here, and a missing attribute leaves
                            // GetNamedItem null, so reading Value throws.
                            string byteOrder = registerNode.Attributes.GetNamedItem("byteOrder").Value;

                            // The text to write comes from the register's value attribute in the
                            // request XML.
                            string dataText = registerNode.Attributes.GetNamedItem("value").Value;

                            short i = (short)(registerNo - firstRegisterNo);

                            switch (registerType)
                            {
                                case "FLOAT":
                                    {
                                        // A comma is turned into a point before invariant parsing,
                                        // so "3,25" and "3.25" both give 3.25.
                                        dataText = dataText.Replace(",", ".");
                                        float data = float.Parse(dataText, NumberFormatInfo.InvariantInfo);
                                        modbusComm.SetReqDataFloat(i, data, byteOrder);
                                        break;
                                    }
                                case "DWORD":
                                    {
                                        // DWORD and WORD use current-culture integer parsing. Text
                                        // that is not a number throws, and so does an out-of-range
                                        // value: "70000" overflows UInt16, whose range is 0 to
                                        // 65535.
                                        UInt32 data = UInt32.Parse(dataText);
                                        modbusComm.SetReqDataUInt32(i, data, byteOrder);
                                        break;
                                    }
                                case "WORD":
                                    {
                                        UInt16 data = UInt16.Parse(dataText);
                                        modbusComm.SetReqDataUInt16(i, data, byteOrder);
                                        break;
                                    }
                                default:
                                    MessageBox.Show("internal error: unsupported register type", "Modbus Registers");
                                    dataText = "";
                                    break;
                            }
                        }

                        // The request is sent only if the Modbus object reports its request data
                        // as complete. Otherwise the job ends in doneError without sending.
                        if (! modbusComm.CheckReqDataOK())
                        {
                            MessageBox.Show("internal error: Uncomplete write data (is there a memory leak?)", "Modbus Registers");
                            lastError = "internal error";
                            state = States.doneError;
                        }
                        else
                        {
                            modbusComm.SendAsync();
                            state = States.pollWriteRegisterResp;
                        }
                        break;
                    }
                case States.pollWriteRegisterResp:
                    {
                        // This works like the read poll but has no response data to store. OK
                        // moves on to the next area.
                        if (modbusComm.PollAsync())
                        {
                            numRegisterAreasAlreadyDone += 1;
                            progress = progressData.GetProgressInfo((int)state, 1.0d * numRegisterAreasAlreadyDone / numRegisterAreasTotal, jobType);

                            commStatus = modbusComm.GetCommStatus();
                            switch ((NetCommWrapper.VVOCommState)commStatus)
                            {
                                case NetCommWrapper.VVOCommState.OK:
                                    {
                                        // move on to next register area
                                        state = States.selectNextRegisterArea;
                                        break;
                                    }

                                case NetCommWrapper.VVOCommState.VVOErrorCode:
                                    {
                                        int exceptionCode = modbusComm.GetRespExceptionCode();
                                        lastError = formatModbusExceptionCodeErrText(exceptionCode);
                                        state = States.doneError;
                                        break;
                                    }

                                default:
                                    lastError = modbusComm.GetErrDescriptor();
                                    state = States.doneError;
                                    break;
                            }

                            // remove/release reference to the one time allocated communication object
                            // for cosmetic reasons:
                            modbusComm = null;
                        }
                        break;
                    }

                case States.doneOK:
                    {
                        // Both final states set progress to 100 and jobDone. Only the Success
                        // value differs.
                        this.progress = new ProgressInfo(jobType, "", 100, false);
                        this.Success = true;
                        this.jobDone = true;
                        break;
                    }


                case States.doneError:
                    {
                        this.progress = new ProgressInfo(jobType, "", 100, false);
                        this.Success = false;
                        this.jobDone = true;
                        break;
                    }
            } // switch (state)
        } // doJob()


        /// <summary>
        /// Frees whichever communication object is still held. Both are set to null after their
        /// polls complete, so only an exchange that was created but never completed is released
        /// here. Setting them to null keeps a second call from releasing twice.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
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
        /// Turns a Modbus exception code into localized text. Codes 1 to 6, 8, 0x0A and 0x0B have
        /// their own names; any other code, such as 7 or 9, falls to the default text. For example,
        /// code 2 gives the header text followed by ": " and the name for an illegal data address.
        /// </summary>
        private string formatModbusExceptionCodeErrText(int exceptionCode)
        {
            string exceptionName;

            switch (exceptionCode)
            {
                case 0x01: exceptionName = dictionary.Text("jdoe_sId_120110_075833"); /*sId_120110_075833: ILLEGAL FUNCTION*/
                    break;
                case 0x02: exceptionName = dictionary.Text("jdoe_sId_120110_075859"); /*sId_120110_075859: ILLEGAL DATA ADDRESS*/
                    break;
                case 0x03: exceptionName = dictionary.Text("jdoe_sId_120110_075914"); /*sId_120110_075914: ILLEGAL DATA VALUE*/
                    break;
                case 0x04: exceptionName = dictionary.Text("jdoe_sId_120110_080013"); /*sId_120110_080013: SLAVE DEVICE FAILURE*/
                    break;
                case 0x05: exceptionName = dictionary.Text("jdoe_sId_120110_080048"); /*sId_120110_080048: ACKNOWLEDGE*/
                    break;
                case 0x06: exceptionName = dictionary.Text("jdoe_sId_120110_080123"); /*sId_120110_080123: SLAVE DEVICE BUSY*/
                    break;
                case 0x08: exceptionName = dictionary.Text("jdoe_sId_120110_080146"); /*sId_120110_080146: MEMORY PARITY ERROR*/
                    break;
                case 0x0a: exceptionName = dictionary.Text("jdoe_sId_120110_080221"); /*sId_120110_080221: GATEWAY PATH UNAVAILABLE*/
                    break;
                case 0x0b: exceptionName = dictionary.Text("jdoe_sId_120110_080307"); /*sId_120110_080307: GATEWAY TARGET DEVICE FAILED TO RESPOND*/
                    break;
                default: exceptionName = dictionary.Text("4509"); /*UNKNOWN*/
                    break;
            }
            // The code is passed to dictionary.Text as decimal text, as the argument for the
            // header string.
            return String.Format(dictionary.Text("jdoe_sId_120110_080333", exceptionCode.ToString()) + ": " + exceptionName/*sId_120110_080333: MODBUS EXCEPTION (0x%0x)*/);
        }


        /// <summary>
        /// On success the result is the whole request document, which after a read also holds the
        /// decoded value and valueHex attributes. In any other state it is error info built from
        /// commStatus and lastError. After a cancel, commStatus holds whatever the last completed
        /// poll stored, or 0.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (state == States.doneOK)
            {
                res.SpecificData = xmlDoc.InnerXml;
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }



        /// <summary>
        /// Returns the instance variables exactly as the constructor received them.
        /// </summary>
        public override InstanceVariables GetVariables()
        {
            return this.devData;
        }

        /// <summary>
        /// Reports true in every case, whether the job read or wrote and whether it succeeded.
        /// </summary>
        public override bool VariablesChanged
        {
            get
            {
                return true;
            }
        }
    }
}
