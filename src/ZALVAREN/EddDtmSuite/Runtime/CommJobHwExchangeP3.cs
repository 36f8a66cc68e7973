/*
 * Runs a hardware-exchange job as a state machine that either reads a device's standard parameters
 * into a service XML table or writes a supplied table back to the device. doJob first runs a
 * device identification, reads the ident struct, electronics variant and a lock byte, and then
 * selects the matching device node in parameterDoc. In upload mode it reads every listed parameter
 * into value attributes and appends order-text rows from a device-details job. In download mode it
 * walks Parameter, OrderText and Sequence items one per call, running nested sequence objects for
 * multi-step actions, then writes a spare flag and identifies the device again. GetSpecificData
 * returns the resulting XML, the ident data and a type-check verdict.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.HwExchange;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    using VvoStructElement = CommPacket.VvoStructElement;

    /// <summary>
    /// The job's progress lives in state, and comm, items, itemNo, deviceIdent and parameterDoc are
    /// shared between states. Each state that polls uses the packet created by the state before it,
    /// so comm must not be replaced between a request state and its response state.
    /// </summary>
    public class CommJobHwExchangeP3: CommJob
    {
        #region Enumerations/Records
        /// <summary>
        /// The ordinal values double as progress step keys. AddStep(1, ...) is baseDataResp, 6 is
        /// readStandardParameterResp, 7 is loadDeviceDetails and 8 is writeStandardParameterReq,
        /// and GetProgressInfo is called with (int)state. Reordering or inserting values moves
        /// these keys.
        /// </summary>
        enum States
        {
            notStarted,
            baseDataResp,
            baseDataResp2,
            checkType,
            readElectronicsVariantResp,
            readStandardParameterReq,
            readStandardParameterResp,
            loadDeviceDetails,
            writeStandardParameterReq,
            writeStandardParameterResp,
            sequence,
            writeSpareElReq,
            writeSpareElResp,
            reconnectReq,
            reconnectResp,
            changeAddressResp,
            reloadIdent,
            doneOk,
            doneError
        }
        /// <summary>
        /// undefined marks XML elements that UdItem does not recognise; in download mode such items
        /// are not added to the work list.
        /// </summary>
        enum ItemTypes
        {
            undefined,
            parameter,
            sequence,
            orderText
        }
        /// <summary>
        /// NewSequence builds objects only for reset, the false-signal command, offset, profile
        /// calibration and lock/unlock. For reconnect, changePbAddress, resetFF and none it returns
        /// null, and doJob handles reconnect and changePbAddress itself.
        /// </summary>
        enum SequenceTypes
        {
            none,
            reset,
            sequenceFalseSignalCmdCreateExtend,
            reconnect,
            offset,
            changePbAddress,
            resetFF,
            profileCalibrationAction,
            lockUnlock
        }

        /// <summary>
        /// The constructor selects uploadTable when SpecificData is the string "read". Any other
        /// SpecificData is parsed as the XML table to download.
        /// </summary>
        enum Modes
        {
            uploadTable,
            downloadTable
        }
        #endregion

        #region Fields
        private States state;
        private Modes mode;
        /// <summary>
        /// Set in readElectronicsVariantResp when the lock byte reads 1, or reads 4 on anything but
        /// FLEX. GetSpecificData then reports a locked-device error instead of data.
        /// </summary>
        private bool deviceIsLocked;
        /// <summary>
        /// Holds the last polled communication status. GetSpecificData returns data only while this
        /// is at most VVOErrorCode, so a worse status from a failed poll makes it report an error.
        /// </summary>
        private int commStatus;
        private CommPacket comm;
        /// <summary>
        /// Holds UdItem objects. In upload mode CommIdx is the item's running number. In download
        /// mode every item has CommIdx 1, because each one is written in its own packet.
        /// </summary>
        private ArrayList items;
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;
        private CommJobDeviceIdent identJob;
        private OnlineDeviceTypeInfo deviceInfo;
        private ArrayList changedParameterList;
        /// <summary>
        /// In upload mode this is the service XML loaded from disk; in download mode it is the
        /// table passed in. checkType narrows it to one device node, value and source attributes
        /// are written into it, and its OuterXml is the job's result.
        /// </summary>
        private XmlDocument parameterDoc;
        private CsrHwExchange.DeviceIdentData deviceIdent;
        /// <summary>
        /// Index of the item being written in download mode. It starts at -1, so the pre-increment
        /// in writeStandardParameterReq selects item 0 first. writeStandardParameterResp reads
        /// items[itemNo] to build its error text.
        /// </summary>
        private int itemNo;
        /// <summary>
        /// The nested sequence that is active while state is States.sequence. A new one is created
        /// for each sequence item.
        /// </summary>
        private sequence seq;
        /// <summary>
        /// Name of the XML attribute that holds display text: textDE when the language id is
        /// "1031", otherwise textEN.
        /// </summary>
        private string textAttr;
        private CommJobDeviceDetailsP3 detailsLoader;
        /// <summary>
        /// Chosen in baseDataResp from the meas type string. checkType treats fmcw and flex as
        /// tracing models, and BAR also sets flex here, so BAR devices are passed as tracing models
        /// too.
        /// </summary>
        private ZalvarenSubDeviceId.MeasuringTypes measType;
        #endregion

        #region Constructors
        /// <summary>
        /// The constructor only prepares state; no communication happens until doJob runs. Any
        /// SpecificData other than "read" must be well-formed XML, because XmlDocument.LoadXml
        /// throws on other input and nothing here catches that.
        /// </summary>
        public CommJobHwExchangeP3(JobRequestData initData, NetCommWrapper commServer, 
            InstanceVariables devData, Parameters parList, Transactions transactionsList,
            DtmContext context, TextProvider dictionary) :
            base(initData, commServer, dictionary)
        {
            jobType = JobTypes.hardwareExchangeP3;
            state = States.notStarted;
            deviceIdent = new CsrHwExchange.DeviceIdentData();
            items = new ArrayList();

            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            this.changedParameterList = new ArrayList();
            this.parameterDoc = new XmlDocument();
            this.detailsLoader = null;
            this.seq = null;

            // The string comparison is exact, so "Read" or "read " falls into the download branch
            // and is parsed as XML.
            if (initData.SpecificData == "read")
            {
                // Nothing to do here
                mode = Modes.uploadTable;
            }
            else
            {
                this.mode = Modes.downloadTable;
                this.parameterDoc.LoadXml(initData.SpecificData);
            }

            // determine name of the text attribute
            textAttr = "textEN";
            if (context.LanguageId == "1031") textAttr = "textDE";
        }
        #endregion

        #region Process communication
        /// <summary>
        /// Each call runs the handler for the current state once and returns. Polling states keep
        /// their state until PollAsync reports completion, and only doneOk and doneError set
        /// jobDone. A pending releaseRequest ends the job as canceled whatever the state.
        /// </summary>
        protected override void doJob()
        {
            int i = 0;

            // This is checked before the switch, so cancellation wins over every state, including
            // one that is waiting on a poll.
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
                // Upload mode loads the service XML from disk first, while download mode already
                // has its table from the constructor. The progress steps added here are keyed by
                // the States ordinals listed at the enum, so each mode registers only the steps
                // that its path will report.
                case States.notStarted:
                    // get the serive-dtm.xml with the device data
                    progressData.StartPerc = 10;
                    progressData.AddStep(1, 10, dictionary.Text("4214"));
                    if (mode == Modes.uploadTable)
                    {
                        // On a load failure the job goes straight to doneError with text 3341 as
                        // lastError; loadServiceXml has already shown a message box with the path.
                        if (!loadServiceXml())
                        {
                            this.lastError = dictionary.Text("3341");
                            this.state = States.doneError;
                            return;
                        }
                        progressData.AddStep(6, 40, dictionary.Text("103"));
                        progressData.AddStep(7, 40, dictionary.Text("103"));
                    }
                    else
                    {
                        // Write Data
                        progressData.AddStep(8, 30, dictionary.Text("authorA_sId_69")); //  "Update table"

                    }

                    changedParameterList.Add("*");

                    // Get base data for instances
                    JobRequestData jd = new JobRequestData(); ;
                    // A new identification job is run to completion in baseDataResp before any
                    // parameter is accessed. Its SubDeviceType drives the meas-type mapping in
                    // hardwareExchangeMeasType.
                    identJob = new CommJobDeviceIdent(jd, this.commServer, context, dictionary, context.DeviceTypeId);
                    state = States.baseDataResp;
                    break;
                // Drives the identification job one step per call. On success it builds one upload
                // packet: slot 1 reads index 1, subindex 1 (the ident struct), slot 2 the
                // electronics variant and slot 3 a byte tested for lock, with indexes that differ
                // per meas type. It also sets context.FunctionNameSpace, which decides which
                // P3Functions instance checkType and addDeviceDetails use.
                case States.baseDataResp:
                    progress = progressData.GetProgressInfo((int)state, 1, this.jobType);

                    identJob.DoJob();
                    if (identJob.JobState == JobStates.done)
                    {
                        if (identJob.Success)
                        {
                            deviceInfo = identJob.GetOnlineInfoResult();

                            ZalvarenSubDeviceId deviceId = new ZalvarenSubDeviceId(deviceInfo.SubDeviceType);
                            deviceIdent.measTypeId = hardwareExchangeMeasType();

                            // get electronics variants only for instances Bar, Puls, Swr
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameterG3(1, 1);
                            // SON, DIF and CAL move the job to doneError here without setting
                            // lastError. A meas type string that matches no case leaves the packet
                            // with slot 1 only and still continues to readElectronicsVariantResp.
                            switch (deviceIdent.measTypeId)
                            {
                                case "PULS":
                                    comm.AddParameterG3(2, 233, 2);
                                    measType = ZalvarenSubDeviceId.MeasuringTypes.puls;
                                    context.FunctionNameSpace = "P3";
                                    comm.AddParameterG3(3, 195, 2);
                                    break;
                                case "FMCW":
                                    comm.AddParameterG3(2, 212, 2);
                                    measType = ZalvarenSubDeviceId.MeasuringTypes.fmcw;
                                    context.FunctionNameSpace = "P3FMCW";
                                    comm.AddParameterG3(3, 147, 2);
                                    break;
                                case "SON":
                                    this.state = States.doneError;
                                    break;
                                case "BAR":
                                    comm.AddParameterG3(2, 128, 2); // UINT8
                                    measType = ZalvarenSubDeviceId.MeasuringTypes.flex;
                                    context.FunctionNameSpace = "P3Bar";
                                    comm.AddParameterG3(3, 138, 2);
                                    break;
                                case "DIF":
                                    this.state = States.doneError;
                                    break;
                                case "FLEX":
                                    comm.AddParameterG3(2, 212, 2);  // FLEX differences are independent of FMCW electronic variants
                                    measType = ZalvarenSubDeviceId.MeasuringTypes.flex;
                                    context.FunctionNameSpace = "P3";
                                    comm.AddParameterG3(3, 147, 2);
                                    break;
                                case "CAL":
                                    this.state = States.doneError;
                                    break;
                            }
                            // The job advances only when no case above marked it as failed, so a
                            // doneError set in the switch is never overwritten.
                            if (this.state != States.doneError)
                                this.state = States.readElectronicsVariantResp;
                        }
                        else
                        {
                            this.lastError = identJob.GetLastError();
                            this.state = States.doneError;
                        }
                    }
                    break;
                // checkType is assigned before the status test so that the error branch, and the
                // lock test further down, can replace it with doneError.
                case States.readElectronicsVariantResp:
                    if (comm.PollAsync())
                    {
                        this.state = States.checkType;
                        commStatus = comm.GetCommStatus();
                        // Only a fully OK status is decoded here; VVOErrorCode is treated like any
                        // other failure and ends the job with the status and error text.
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            // The ident struct in slot 1 is split into these six fields in this
                            // order. Changing one element's type or position changes how every
                            // later field is read.
                            VvoStructElement[] elements = new VvoStructElement[6];
                            elements[0] = new VvoStructElement("man", "ULONG");
                            elements[1] = new VvoStructElement("typ", "ULONG");
                            elements[2] = new VvoStructElement("bustyp", "UBYTE");
                            elements[3] = new VvoStructElement("messpr", "UBYTE");
                            elements[4] = new VvoStructElement("snr", "ULONG");
                            elements[5] = new VvoStructElement("id", "ULONG");
                            comm.GetDataStructG3(1, ref elements);
                            deviceIdent.fieldBusManufacturerId = DtmMethodsBase.IntParse(elements[0].Data.ToString());
                            deviceIdent.fieldBusDeviceType = DtmMethodsBase.IntParse(elements[1].Data.ToString());
                            deviceIdent.serialnumber = elements[4].GetDataUInt32;
                            deviceIdent.measTypeNo = elements[3].GetDataByte;
                            deviceIdent.busType = elements[2].GetDataByte;
                            deviceIdent.subDeviceTypeId = elements[5].Data.ToString();

                            // Bus types 1 and 4 select the HART unit table; every other value,
                            // including 0, selects PB. The offset and false-signal dialogs build
                            // their UnitList from this selection.
                            if (deviceIdent.busType == 1 || deviceIdent.busType == 4) context.TypeData.UnitTableSelection = "HART";
                            else context.TypeData.UnitTableSelection = "PB";


                            // For the listed types, slot 2 holds the electronics variant and slot
                            // 3 the lock byte. Example: a lock byte of 4 on FLEX is accepted and
                            // the job continues to checkType. A value of 4 on PULS, or 1 on any
                            // listed type, sets deviceIsLocked and ends in doneError.
                            switch (deviceIdent.measTypeId)
                            {
                                case "BAR":
                                case "DIF":
                                case "FLEX":
                                case "PULS":
                                case "FMCW":
                                    // PULS, BAR, FMCW, FLEX
                                    elements = new VvoStructElement[1];
                                    elements[0] = new VvoStructElement("data", "UWORD");
                                    comm.GetDataStructG3(2, ref elements);
                                    deviceIdent.electronicsVariant = elements[0].GetDataUInt16;

                                    elements = new VvoStructElement[1];
                                    elements[0] = new VvoStructElement("data", "UBYTE");
                                    comm.GetDataStructG3(3, ref elements);
                                    // The break leaves the switch early, so the lock test below is
                                    // skipped for this one FLEX case.
                                    if (elements[0].GetDataByte == 4 &&
                                        deviceIdent.measTypeId == "FLEX") break;
                                    if (elements[0].GetDataByte == 4 || elements[0].GetDataByte == 1)
                                    {
                                        this.state = States.doneError;
                                        deviceIsLocked = true;
                                    }

                                    break;
                                case "SON":
                                    // no electronics variant , SON & CAL not implemented in service-dtm.xml
                                    break;
                                case "CAL":
                                    break;
                            }
                        }
                        else
                        {
                            // lastError has the form "E", the numeric status, a newline, then the
                            // packet's error text. For example, status 5 gives "E5" on the first
                            // line.
                            this.lastError = "E" + comm.GetCommStatus() + "\n" + comm.GetErrorText();
                            this.state = States.doneError;
                        }

                    }
                    break;
                case States.checkType:
                    // SelectServiceDtm3DeviceNode breakes if traceing model nots supportet
                    // overwrite device type with device type from hw ident as    
                    // not all models are defined in the service xml

                    // get traceing mode from hart-pb table
                    P3Functions pf = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // Only fmcw and flex count as tracing models. measType is flex for BAR as
                    // well, so BAR devices are passed as tracing models.
                    bool isTracingModel = false;
                    if (measType == ZalvarenSubDeviceId.MeasuringTypes.fmcw || measType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                        isTracingModel = true;
                    // A false return ends the job in doneError without setting lastError here. The
                    // selection works on parameterDoc in place, which is why the device node is
                    // read from the document afterwards.
                    if (!pf.SelectServiceDtm3DeviceNode(deviceIdent.measTypeId, deviceIdent.busType,
                        deviceIdent.electronicsVariant, isTracingModel, parameterDoc, deviceInfo.FirmwareVersion, context, dictionary))
                    {
                        state = States.doneError;
                        break;
                    }

                    // Electronicsvariant is under 4.4.2.62 defined in the service-dtm.xml only for multi Electronics FMW
                    XmlElement xdevnode = (XmlElement)parameterDoc.SelectSingleNode("ServiceDTM3/Devices/Device");

                    // In upload mode fieldbusType and electronicsVariant are filled from the ident
                    // data only when the XML lacks them, so values that are already in the file
                    // take precedence.
                    if (mode == Modes.uploadTable)
                    {
                        state = States.readStandardParameterReq;
                        if (xdevnode.Attributes.GetNamedItem("fieldbusType") == null)
                        {
                            xdevnode.SetAttribute("fieldbusType", deviceIdent.busType.ToString());
                        }
                        if (xdevnode.Attributes.GetNamedItem("electronicsVariant") == null)
                        {
                            // not defined on single Electronics devices, was determined with hwident
                            xdevnode.SetAttribute("electronicsVariant", deviceIdent.electronicsVariant.ToString());
                        }
                    }
                    else
                    {
                        state = States.writeStandardParameterReq;

                        // Download mode collects Parameter, OrderText and Sequence children in
                        // document order, and that order is the write order. Elements that UdItem
                        // leaves undefined are dropped.
                        foreach (XmlElement xelem in parameterDoc.SelectNodes("ServiceDTM3/Devices/Device/*"))
                        {
                            if (xelem.Name == "Parameter" || xelem.Name == "OrderText" || xelem.Name == "Sequence")
                            {
                                UdItem item = new UdItem(1, xelem, this.textAttr, deviceIdent.busType);
                                if (item.ItemType != ItemTypes.undefined)
                                {
                                    this.items.Add(item);
                                }
                            }
                        }

                        // Set to -1 because writeStandardParameterReq increments the index before
                        // it uses it.
                        this.itemNo = -1;
                    }
                    break;
                // Builds one upload packet for all Parameter elements, using the running counter i
                // as CommIdx, so item k occupies slot k counting from 0. Hidden items stay in the
                // list but are not requested, which leaves their slot number empty.
                case States.readStandardParameterReq:
                    foreach (XmlElement xelem in parameterDoc.SelectNodes("ServiceDTM3/Devices/Device/Parameter"))
                    {
                        UdItem item = new UdItem(i++, xelem, this.textAttr, deviceIdent.busType);
                        items.Add(item);
                    }

                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    for (int k = 0; k < this.items.Count; k++)
                    {
                        UdItem item = items[k] as UdItem;
                        if (!item.Hidden)
                        {
                            // SubIndex is 0 both when the XML says 0 and when subIndex is 256 or
                            // more, because UdItem leaves it at 0 in that case. Such parameters
                            // are addressed by index alone.
                            if (item.SubIndex > 0)
                                comm.AddParameterG3(item.CommIdx, item.Index, item.SubIndex);
                            else
                                comm.AddParameterG3(item.CommIdx, item.Index);
                        }

                    }
                    state = States.readStandardParameterResp;
                    break;
                // VVOErrorCode counts as partial success. Each visible item is then checked on its
                // own, and only those with parameter status 0 get a value and source="device"; the
                // others keep whatever the XML held.
                case States.readStandardParameterResp:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), this.jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK || commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                        {
                            for (int k = 0; k < this.items.Count; k++)
                            {
                                UdItem item = items[k] as UdItem;
                                if (!item.Hidden)
                                {
                                    if (comm.GetParameterStatus(item.CommIdx) == 0)
                                    {
                                        item.ParNode.SetAttribute("value", item.ReadData(comm));
                                        item.ParNode.SetAttribute("source", "device");
                                    }
                                }
                            }
                            // next - get device details
                            JobRequestData jrd = new JobRequestData();
                            jrd.JobType = JobTypes.deviceDetails;
                            int type = 20;  // DDP button
                            // The details job runs in loadDeviceDetails, and addDeviceDetails
                            // merges its result into parameterDoc as order-text rows.
                            detailsLoader = new CommJobDeviceDetailsP3(jrd, this.commServer, dictionary, type.ToString(), this.context);
                            state = States.loadDeviceDetails;
                        }
                        else
                        {
                            this.lastError = "E" + comm.GetCommStatus() + "\n" + comm.GetErrorText();
                            this.state = States.doneError;
                        }
                    }
                    break;
                // Progress turns the details job's percent into a fraction, so 50 percent becomes
                // 0.5. A failed details job still ends in doneOk; the table is then returned
                // without order-text rows.
                case States.loadDeviceDetails:
                    detailsLoader.DoJob();
                    progress = progressData.GetProgressInfo((int)state, detailsLoader.Progress.Percent / 100.0, this.jobType);
                    if (detailsLoader.JobState == JobStates.done)
                    {
                        if (detailsLoader.Success)
                        {
                            CommServiceResult csr = new CommServiceResult();
                            detailsLoader.GetSpecificData(ref csr);

                            addDeviceDetails(csr.SpecificData.ToString());
                        }
                        this.state = States.doneOk;
                    }
                    break;
                // Handles one item per call. Example with three items: itemNo becomes 0, 1 and 2
                // on successive passes, and the fourth pass sees 3 == Count and moves to
                // writeSpareElReq. Progress is itemNo/Count, so the first item reports 0 and the
                // last reports 2/3.
                case States.writeStandardParameterReq:
                    this.itemNo++;
                    if (itemNo < this.items.Count)
                    {
                        double progressPercent = 0;
                        string callerText = "";
                        UdItem item = this.items[itemNo] as UdItem;
                        progressPercent = itemNo / (double)this.items.Count;
                        if (item.ItemType == ItemTypes.parameter ||
                            item.ItemType == ItemTypes.orderText)
                        {
                            callerText = item.Text;

                            // Read-only or hidden parameters send nothing. State stays
                            // writeStandardParameterReq, so the next call moves to the next item.
                            if (!item.ReadOnly && !item.Hidden)
                            {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                item.AddParameter(comm);
                                this.state = States.writeStandardParameterResp;

                                // after changing pb address on device: reconnect target-dtm and device, but don't reset device
                                if (item.SequenceType == SequenceTypes.changePbAddress)
                                {
                                    if (commServer.ConnectedViaPB())
                                    {
                                        devData.GetVariable("TargetAddress").ValueStr = item.ParNode.GetAttribute("value");
                                        state = States.changeAddressResp;
                                    }
                                }
                            }
                        }
                        else if (item.SequenceType == SequenceTypes.reconnect)
                        {
                            callerText = item.Text;
                            if (commServer.ConnectedViaHart())
                            {
                                commServer.Reconnect();
                                this.state = States.reconnectReq;
                            }
                        }
                        else
                        {
                            // When NewSequence returns null the item is passed over. Hidden
                            // sequences are never started.
                            if (!item.Hidden)
                            {
                                seq = sequence.NewSequence(item.ParNode, item.SequenceType,
                                    this.commServer, new DtmMethodArgument(devData, context, dictionary),
                                    this.deviceIdent);
                                if (seq != null)
                                {
                                    callerText = seq.Text;
                                    this.state = States.sequence;
                                }
                                else
                                    this.state = States.writeStandardParameterReq;
                            }
                        }
                        // callerText is the item's text, or for sequences the sequence's own text.
                        // It is shown with the progress of the current item.
                        progress = progressData.GetProgressInfo((int)States.writeStandardParameterReq, progressPercent, jobType, callerText);
                    }
                    else
                    {
                        this.state = States.writeSpareElReq;
                    }
                    break;
                // VVOErrorCode is recorded but not fatal: lastError gains a line like "\nE<status>
                // Par:<index>" and the walk goes on. A download can therefore end in doneOk with
                // lastError filled in.
                case States.writeStandardParameterResp:
                    if (comm.PollAsync())
                    {
                        UdItem item = items[itemNo] as UdItem;
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            this.state = States.writeStandardParameterReq;
                        }
                        else if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                        {
                            this.state = States.writeStandardParameterReq;
                            this.lastError = this.lastError + "\nE" + comm.GetParameterStatus(item.CommIdx) + " Par:" + item.Index;
                        }
                        else
                        {
                            this.lastError = "E" + comm.GetCommStatus() + "\n" + comm.GetErrorText();
                            this.state = States.doneError;
                        }
                    }
                    break;
                // Runs once after the last item. It writes 0 to index 3, subindex 1 as a single
                // UBYTE named isspare.
                case States.writeSpareElReq:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    comm.AddParameterG3(1, 3, 1);
                    VvoStructElement[] outData = new VvoStructElement[1] {
                        new VvoStructElement("isspare", "UBYTE", 0)};
                    comm.SetDataStructG3(1, ref outData);
                    this.state = States.writeSpareElResp;
                    break;

                // Only completion of the spare-flag write is awaited here; its status is not
                // examined before the identification is repeated.
                case States.writeSpareElResp:
                    if (comm.PollAsync())
                    {
                        // Identification is repeated so deviceInfo reflects the device after the
                        // download. A failed reload keeps the earlier deviceInfo and still ends in
                        // doneOk.
                        JobRequestData reloadRequest = new JobRequestData();
                        identJob = new CommJobDeviceIdent(reloadRequest, this.commServer, context, dictionary, context.DeviceTypeId);
                        state = States.reloadIdent;
                    }
                    break;

                // After a reconnect, sends a read of index 93 through AddParameter with the
                // subindex bytes from IndexBytes("0"). Only completion matters, because
                // reconnectResp does not check the status.
                case States.reconnectReq:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameter(1, 93, false, CommJob.IndexBytes("0"));
                    this.state = States.reconnectResp;
                    break;

                case States.reconnectResp:
                    if (comm.PollAsync())
                    {
                        this.state = States.writeStandardParameterReq;
                    }
                    break;

                // Waits for the address write, then applies the new address from devData and
                // reconnects. It resumes the item walk through reconnectReq and reconnectResp.
                case States.changeAddressResp:
                    if (comm.PollAsync())
                    {
                        commServer.SetAddress(this.devData);
                        commServer.Reconnect();
                        this.state = States.reconnectReq;
                    }
                    break;
                // Runs the nested sequence one step per call. When it reaches ready with an empty
                // errorText the item walk resumes; any errorText ends the whole job with that
                // text.
                case States.sequence:
                    seq.DoJob();
                    if (seq.state == sequence.sqStates.ready)
                    {
                        if (seq.errorText == "")
                        {
                            state = States.writeStandardParameterReq;
                        }
                        else
                        {
                            lastError = seq.errorText;
                            state = States.doneError;
                        }
                    }
                    break;

                case States.reloadIdent:
                    identJob.DoJob();
                    if (identJob.JobState == JobStates.done)
                    {
                        if (identJob.Success)
                        {
                            deviceInfo = identJob.GetOnlineInfoResult();
                        }
                        this.state = States.doneOk;
                    }
                    break;
                // Both end states set progress to 100 percent and set jobDone. They run on the
                // call after the state was assigned, so a job always takes one extra call to
                // finish.
                case States.doneOk:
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

        /// <summary>
        /// Reads ColA&lt;k&gt; and ColB&lt;k&gt; attributes from the DeviceDetails root for k from
        /// 0 to MaxOrderTextRows-1, and a missing attribute becomes a single space. Example with
        /// MaxOrderTextRows 3 and only ColA0 and ColB0 present: rows 1 and 2 become " ". The rows
        /// are then added to parameterDoc through the P3Functions instance of the current
        /// namespace.
        /// </summary>
        private void addDeviceDetails(string detailsXml)
        {
            P3Functions pf = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(detailsXml);

            string[] orderText = new string[pf.MaxOrderTextRows];
            string[] valueText = new string[pf.MaxOrderTextRows];

            XmlElement xdevnode = (XmlElement)doc.SelectSingleNode("DeviceDetails");

            for (int k = 0; k < pf.MaxOrderTextRows; k++)
            {
                XmlAttribute xattr = xdevnode.Attributes.GetNamedItem("ColA" + (k).ToString()) as XmlAttribute;
                if (xattr != null)
                {
                    orderText[k] = xattr.Value;
                }
                else orderText[k] = " ";

                xattr = xdevnode.Attributes.GetNamedItem("ColB" + k) as XmlAttribute;
                if (xattr != null)
                {
                    valueText[k] = xattr.Value;
                }
                else valueText[k] = " ";
            }

            // add pointer at first row to device model
            pf.AddOrderTextPointer(parameterDoc, context.DeviceTypeId);
            // add text items to hwex page
            if (orderText[0] == "") orderText[0] = "Not available!";
            // Row 0 becomes "Not available!" only when ColA0 exists with an empty value; a missing
            // ColA0 gives " " instead. The pointer is added before the table.
            pf.AddOrderTextTable(parameterDoc, orderText, valueText, context.DeviceTypeId);  // add order text
        }
        #endregion

        #region CommServerConnection Interface
        /// <summary>
        /// A locked device takes precedence over everything else. Otherwise data is returned only
        /// when commStatus is at most VVOErrorCode and an ident result exists, and in any other
        /// case commStatus and lastError go into ErrInfo.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (deviceIsLocked)
            {
                res.ErrInfo = new CsrErrorInfo("", dictionary.Text("AuthorA_sId_140708_081617"));
            }
            else if (commStatus <= (int)NetCommWrapper.VVOCommState.VVOErrorCode && this.deviceInfo != null)
            {
                CsrHwExchange csr = new CsrHwExchange();
                csr.XmlRead = parameterDoc.OuterXml;
                csr.Download = mode == Modes.downloadTable;
                ZalvarenSubDeviceId zalvarenDevId = new ZalvarenSubDeviceId(this.deviceInfo.SubDeviceType);
                ZalvarenSubDeviceId contextDevId = new ZalvarenSubDeviceId(context.DeviceTypeId);

                // mechanism to force update of device with different type
                deviceInfo.TypeCheckState = OnlineDeviceTypeInfo.TypeCheckInfo.checkedWrong;
                // TypeCheckState starts as checkedWrong and becomes checkedOk when the bus types
                // match or both sides agree on HART, and the meas types match or the context's
                // meas type is -1. Example: a HART puls device against a PB puls context differs
                // in both bus type and HART flag, so it stays checkedWrong.
                if (zalvarenDevId.BusType == contextDevId.BusType || zalvarenDevId.IsHartDevice() == contextDevId.IsHartDevice())
                {
                    if (zalvarenDevId.MeasType == contextDevId.MeasType || (int)contextDevId.MeasType == -1)
                    {
                        deviceInfo.TypeCheckState = OnlineDeviceTypeInfo.TypeCheckInfo.checkedOk;
                    }
                }

                csr.TypeInfo = this.deviceInfo;
                csr.DeviceIdent = deviceIdent;
                res.SpecificData = csr;
            }
            else
                res.ErrInfo = new CsrErrorInfo(this.commStatus.ToString(), this.lastError);
        }

        /// <summary>
        /// Releases only the packet currently held in comm. Packets owned by seq, identJob or
        /// detailsLoader are not touched here.
        /// </summary>
        public override void Release()
        {
            if (null != comm)
            {
                comm.Release();
            }
        }

        public override InstanceVariables GetVariables()
        {
            return devData;
        }
        /// <summary>
        /// Variables must be updated in configuration instance due to new data
        /// </summary>
        public override bool VariablesChanged
        {
            // Returns true regardless of mode or outcome.
            get
            {
                return true;
            }
        }
        #endregion

        #region Support
        /// <summary>
        /// Wraps one XML element with the index, data type and flags needed to read or write it.
        /// ParNode is the element inside parameterDoc itself, so values set through it appear in
        /// the job's result XML.
        /// </summary>
        class UdItem
        {
            public ItemTypes ItemType;
            public SequenceTypes SequenceType;
            public int CommIdx;
            public int Index;
            public byte SubIndex;
            public XmlElement ParNode;
            public bool ReadOnly;
            public bool Hidden;
            string dataType;
            int arraylen;
            int textNo;
            public string Text;

            /// <summary>
            /// The defaults are UBYTE, array length 0 and undefined. Only elements named Parameter,
            /// OrderText or Sequence change ItemType; elements with any other name stay undefined.
            /// </summary>
            public UdItem(int commIdx, XmlElement xe, string textAttr, int busId)
            {

                ParNode = xe;
                CommIdx = commIdx;
                Text = "";
                dataType = "UBYTE";
                arraylen = 0;
                ItemType = ItemTypes.undefined;

                if (xe.Attributes.GetNamedItem(textAttr) != null) Text = xe.GetAttribute(textAttr);

                if (xe.Name == "Parameter")
                {
                    ItemType = ItemTypes.parameter;

                    string PublicVariable = xe.GetAttribute("id");
                    Index = DtmMethodsBase.IntParse(xe.GetAttribute("index"));
                    int sub = DtmMethodsBase.IntParse(xe.GetAttribute("subIndex"));
                    dataType = xe.GetAttribute("dataType");
                    // The array length is set only for VCHAR types; every other type passes length
                    // 0 to the write element in AddParameter.
                    if (dataType.StartsWith("VCHAR"))
                    {
                        if (xe.Attributes.GetNamedItem("vcharLen") != null)
                            arraylen = int.Parse(xe.GetAttribute("vcharLen"));
                        else
                            arraylen = 20;  // default
                    }
                    // A subIndex of 256 or more leaves SubIndex at 0, so the packet addresses the
                    // parameter by index alone.
                    if (sub < 256) // if more than 2 bytes the get/setDataStrucG3 function add the subindex as block number
                        SubIndex = (byte)sub;

                    ReadOnly = false;
                    if (xe.Attributes.GetNamedItem("readOnly") != null)
                    {
                        ReadOnly = xe.GetAttribute("readOnly") == "1";
                    }
                    if (xe.Attributes.GetNamedItem("hidden") != null)
                    {
                        Hidden = xe.GetAttribute("hidden") == "1";
                    }
                    // Index 0x4022 on bus type 2 marks the item for the address-change path in
                    // writeStandardParameterReq. The same index on another bus type is written as
                    // a normal parameter.
                    if (Index == 0x4022 && busId == 2)
                    {
                        this.SequenceType = SequenceTypes.changePbAddress;
                    }
                    else
                        this.SequenceType = SequenceTypes.none;
                }
                else if (xe.Name == "OrderText")
                {
                    // OrderText items use a two-field struct: the row number from the number
                    // attribute as UBYTE, then a VCHAR of length 19. They are never read-only or
                    // hidden.
                    ItemType = ItemTypes.orderText;

                    string PublicVariable = xe.GetAttribute("id");
                    Index = DtmMethodsBase.IntParse(xe.GetAttribute("index"));
                    textNo = DtmMethodsBase.IntParse(xe.GetAttribute("number"));
                    arraylen = 19;
                    dataType = "VCHAR";

                    ReadOnly = false;
                    Hidden = false;
                }
                else if (xe.Name == "Sequence")
                {
                    // A sequenceType value not listed below leaves SequenceType at its default,
                    // none, so NewSequence returns null and the item is passed over.
                    ItemType = ItemTypes.sequence;
                    switch (xe.GetAttribute("sequenceType"))
                    {
                        case "FalseSignalCmdCreateExtend":
                            this.SequenceType = SequenceTypes.sequenceFalseSignalCmdCreateExtend;
                            break;
                        case "Reconnect":
                            this.SequenceType = SequenceTypes.reconnect;
                            break;
                        case "Reset":
                            this.SequenceType = SequenceTypes.reset;
                            break;
                        case "Offset":
                            this.SequenceType = SequenceTypes.offset;
                            break;
                        case "ProfileCalibrationAction":
                            this.SequenceType = SequenceTypes.profileCalibrationAction;
                            break;
                        case "LockUnlock":
                            this.SequenceType = SequenceTypes.lockUnlock;
                            break;
                    }
                    if (xe.Attributes.GetNamedItem("hidden") != null)
                    {
                        Hidden = xe.GetAttribute("hidden") == "1";
                    }
                }
            }

            /// <summary>
            /// Decodes this item's slot from a finished packet. For order text the leading
            /// row-number byte is read and dropped, and only the text is returned. Sequence and
            /// undefined items return an empty string.
            /// </summary>
            public string ReadData(CommPacket comm)
            {
                if (ItemType == ItemTypes.parameter)
                {
                    VvoStructElement[] s = new VvoStructElement[1];
                    s[0] = new VvoStructElement("data", VvoStructElement.Vvo2DatatypeName(dataType));
                    comm.GetDataStructG3(this.CommIdx, ref s);
                    return s[0].Data.ToString();
                }
                else if (ItemType == ItemTypes.orderText)
                {
                    VvoStructElement[] s = new VvoStructElement[2];
                    s[0] = new VvoStructElement("no", "UBYTE");
                    s[1] = new VvoStructElement("data", VvoStructElement.Vvo2DatatypeName(dataType));
                    comm.GetDataStructG3(this.CommIdx, ref s);
                    return s[1].Data.ToString();
                }
                else return "";
            }
            /// <summary>
            /// Adds the item and its value attribute to a download packet at CommIdx. The value
            /// string is handed to VvoStructElement with the item's data type and array length.
            /// Sequence items add nothing.
            /// </summary>
            public void AddParameter(CommPacket comm)
            {
                if (ItemType == ItemTypes.parameter)
                {
                    if (SubIndex > 0)
                    {
                        comm.AddParameterG3(CommIdx, Index, SubIndex);
                    }
                    else
                    {
                        comm.AddParameterG3(CommIdx, Index);
                    }
                    VvoStructElement[] s = new VvoStructElement[1];
                    s[0] = new VvoStructElement("data", VvoStructElement.Vvo2DatatypeName(dataType),
                        ParNode.GetAttribute("value"), arraylen);
                    comm.SetDataStructG3(CommIdx, ref s);
                }
                if (ItemType == ItemTypes.orderText)
                {
                    comm.AddParameterG3(CommIdx, Index);
                    VvoStructElement[] s = new VvoStructElement[2];
                    s[0] = new VvoStructElement("no", "UBYTE", textNo);
                    s[1] = new VvoStructElement("data", VvoStructElement.Vvo2DatatypeName(dataType),
                        ParNode.GetAttribute("value"), arraylen);
                    comm.SetDataStructG3(CommIdx, ref s);
                }
            }
        }
        /// <summary>
        /// Loads xml\servicedtm3.xml under context.DtmPath into parameterDoc. Any load exception,
        /// or a document without a root, shows a message box with text 3341 and the path and
        /// returns false.
        /// </summary>
        bool loadServiceXml()
        {
            string servicePath = Path.Combine(context.DtmPath, "xml\\servicedtm3.xml");
            try
            {
                parameterDoc.Load(servicePath); 
            }
            catch (Exception ex)
            {
                this.context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("3341") + ": " + servicePath + "\n" +
                ex.Message);
                return false;
            }
            if (parameterDoc.DocumentElement == null)
            {
                this.context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("3341") + ": " + servicePath);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Map meas type from ident table to meas type from hw ex page
        /// </summary>
        /// <returns></returns>
        public string hardwareExchangeMeasType()
        {
            // Reads deviceInfo.SubDeviceType, so this must only run after identJob has succeeded
            // and deviceInfo has been set.
            string hwExMeasType = "";
            ZalvarenSubDeviceId zalvarenDevId = new ZalvarenSubDeviceId(this.deviceInfo.SubDeviceType);
            switch (zalvarenDevId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    hwExMeasType = "PULS";
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.fmcw:
                    hwExMeasType = "FMCW";
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                    hwExMeasType = "SON";
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    // barRel and barAbs both map to "BAR"; cap maps to "CAL".
                    // Unmapped types give "", which matches no case in doJob.
                    hwExMeasType = "BAR";
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    hwExMeasType = "DIF";
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    hwExMeasType = "FLEX";
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    hwExMeasType = "CAL";
                    break;
            }
            return hwExMeasType;
        }

        /// <summary>
        /// Writes resetType to resetIdx, waits at least 10 seconds, then reads resetIdx until it
        /// returns 0. Example: a waitTime attribute of 3 gives a 10 s wait, while 30 gives 30 s.
        /// The first constructor takes its values from XML and is the one NewSequence uses; the
        /// second takes them as arguments.
        /// </summary>
        class sequenceReset: sequence
        {
            int resetIdx;
            int resetWaitTime;
            int resetType;
            double waitTime;
            public sequenceReset(XmlElement xe, NetCommWrapper commServer, 
                DtmMethodArgument arg): base(xe, commServer, arg)
            {
                resetIdx = DtmMethodsBase.IntParse(seqNode.GetAttribute("resetIndex"));
                resetWaitTime = DtmMethodsBase.IntParse(seqNode.GetAttribute("waitTime"));
                resetType = DtmMethodsBase.IntParse(seqNode.GetAttribute("command"));
                this.Text = arg.Dictionary.Text("3315");    // wait for sensor
            }
            public sequenceReset(XmlElement xe, NetCommWrapper commServer,
                DtmMethodArgument arg, int waitTime, int resetIdx, int resetType)
                : base(xe, commServer, arg)
            {
                this.resetIdx = resetIdx;
                resetWaitTime = waitTime;
                this.resetType = resetType;
                this.Text = arg.Dictionary.Text("3315");    // wait for sensor
            }
            protected override void doDnActionReq()
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameterG3(1, resetIdx);
                VvoStructElement[] xval = new VvoStructElement[1];
                xval[0] = new VvoStructElement("reset", "UBYTE", resetType);
                comm.SetDataStructG3(1, ref xval);
                // state++ moves from dnActionReq to dnActionResp, which depends on the order of
                // sqStates.
                this.state++;
            }
            protected override void doDnActionResp()
            {
                if (comm.PollAsync())
                {
                    if (comm.GetCommStatus() == (int)NetCommWrapper.VVOCommState.OK)
                    {
                        this.state = sqStates.checkReq;
                        // give reset some time to process
                        int toRsp = resetWaitTime;
                        if (toRsp < 10) toRsp = 10;
                        // The deadline is stored as an OLE Automation date, a day count held in a
                        // double, and doCheckReq compares the current time against it on each
                        // call.
                        waitTime = DateTime.Now.AddSeconds(toRsp).ToOADate();
                    }
                    else
                    {
                        setError(arg.Dictionary.Text("104"));
                    }
                }
            }
            protected override void doCheckReq()
            {
                if (DateTime.Now.ToOADate() > waitTime)
                {
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, resetIdx);
                    this.state++;
                    waitTime = 0;
                }
            }
            protected override void doCheckResp()
            {
                if (comm.PollAsync())
                {
                    if (comm.GetCommStatus() == (int)NetCommWrapper.VVOCommState.OK)
                    {
                        if (comm.GetParameterStatus(1) == 0)
                        {
                            VvoStructElement[] xval = new VvoStructElement[1];
                            xval[0] = new VvoStructElement("reset", "UBYTE");
                            comm.GetDataStructG3(1, ref xval);
                            if (xval[0].GetDataByte == 0)
                            {
                                state++;
                            }
                            else
                            {
                                // A non-zero value sends the sequence back to checkReq. Because
                                // waitTime was cleared to 0, the next read is issued at once,
                                // without the initial delay.
                                state = sqStates.checkReq;
                            }
                        }
                        else
                        {
                            state++;    // exit when a device can not read data from sensor during reset
                        }
                    }
                    else
                    {
                        setError(arg.Dictionary.Text("104"));
                    }
                }
            }
        }

        /// <summary>
        /// Follows the reset flow but writes an action byte plus a fixed UWORD pin field. The index
        /// comes from resetIndex, or from index when resetIndex parses as 0.
        /// </summary>
        class sequenceLockUnlock : sequence
        {
            int actionIdx;
            int actionWaitTime;
            int actionType;
            double waitTime;
            int pin = 1959;
            public sequenceLockUnlock(XmlElement xe, NetCommWrapper commServer,
                DtmMethodArgument arg) : base(xe, commServer, arg)
            {
                actionIdx = DtmMethodsBase.IntParse(seqNode.GetAttribute("resetIndex"));
                if (actionIdx == 0) actionIdx = DtmMethodsBase.IntParse(seqNode.GetAttribute("index"));
                actionWaitTime = DtmMethodsBase.IntParse(seqNode.GetAttribute("waitTime"));
                actionType = DtmMethodsBase.IntParse(seqNode.GetAttribute("command"));
                this.Text = arg.Dictionary.Text("authorB_sId_4");    // (un)lock
            }
            protected override void doDnActionReq()
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameterG3(1, actionIdx);
                VvoStructElement[] xval = new VvoStructElement[2];
                xval[0] = new VvoStructElement("action", "UBYTE", actionType);
                xval[1] = new VvoStructElement("pin", "UWORD", pin);
                comm.SetDataStructG3(1, ref xval);
                this.state++;
            }
            protected override void doDnActionResp()
            {
                if (comm.PollAsync())
                {
                    if (comm.GetCommStatus() == (int)NetCommWrapper.VVOCommState.OK)
                    {
                        this.state = sqStates.checkReq;
                        // give reset some time to process
                        int toRsp = actionWaitTime;
                        if (toRsp < 10) toRsp = 10;
                        waitTime = DateTime.Now.AddSeconds(toRsp).ToOADate();
                    }
                    else if (comm.GetCommStatus() == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                    {
                        // On a partial error, the routine finishes without an error only for this
                        // one combination of parameter status and command.
                        if (comm.GetParameterStatus(1) == 136 && actionType == 8) //0x0FFF = Connection failed  0X88 = action succeeded in state locked
                        {
                            // Going straight to ready skips the check phase, and errorText stays
                            // empty, so the job counts this case as success.
                            this.state = sqStates.ready;
                        }
                        else
                        {
                            setError(arg.Dictionary.Text("104"));
                        }
                    }
                    else
                    {
                        setError(arg.Dictionary.Text("104"));
                    }
                }
            }
            protected override void doCheckReq()
            {
                if (DateTime.Now.ToOADate() > waitTime)
                {
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, actionIdx);
                    this.state++;
                    waitTime = 0;
                }
            }
            protected override void doCheckResp()
            {
                if (comm.PollAsync())
                {
                    if (comm.GetCommStatus() == (int)NetCommWrapper.VVOCommState.OK)
                    {
                        if (comm.GetParameterStatus(1) == 0)
                        {
                            VvoStructElement[] xval = new VvoStructElement[1];
                            xval[0] = new VvoStructElement("action", "UBYTE");
                            comm.GetDataStructG3(1, ref xval);
                            if (xval[0].GetDataByte == 0)
                            {
                                state++;
                            }
                            else
                            {
                                state = sqStates.checkReq;
                            }
                        }
                        else
                        {
                            state++;    // exit when a device can not read data from sensor during reset
                        }
                    }
                    else
                    {
                        setError(arg.Dictionary.Text("104"));
                    }
                }
            }
        }

        /// <summary>
        /// Reads the current offset, the electronic offset, the distance with its unit and status,
        /// and the user offset, then asks the user for the real distance. It writes a corrected
        /// offset to index 156 and zeroes the user offset at index 137, subindex 1. There is no
        /// check phase: after dnActionResp the base handlers advance to ready.
        /// </summary>
        class sequenceOffset : sequence
        {
            protected float distance;
            protected float distanceEnteredByUser;
            protected float oldOffset;
            protected float userOffset;
            protected float electronicOffset;
            protected int distanceUnit;
            public sequenceOffset(XmlElement xe, NetCommWrapper commServer,
                 DtmMethodArgument arg): base(xe, commServer, arg)
            {
                this.Text = arg.Dictionary.Text("AuthorC_sId_2");
            }
            protected override void doGetUnitReq()
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameterG3(1, 156);
                comm.AddParameterG3(2, 157);
                comm.AddParameterG3(3, 130);
                comm.AddParameterG3(4, 137, 1);
                state++;
            }
            protected override void doGetUnitResp()
            {
                if (comm.PollAsync())
                {
                    if (comm.GetCommStatus() == (int)NetCommWrapper.VVOCommState.OK)
                    {
                        VvoStructElement[] xval = new VvoStructElement[1];
                        xval[0] = new VvoStructElement("offset", "FLOAT");
                        comm.GetDataStructG3(1, ref xval);
                        oldOffset = xval[0].GetDataFloat;

                        xval = new VvoStructElement[1];
                        xval[0] = new VvoStructElement("offset", "FLOAT");
                        comm.GetDataStructG3(2, ref xval);
                        electronicOffset = xval[0].GetDataFloat;

                        xval = new VvoStructElement[3];
                        xval[0] = new VvoStructElement("distance", "FLOAT");
                        xval[1] = new VvoStructElement("unit", "UWORD");
                        xval[2] = new VvoStructElement("status", "UBYTE");
                        comm.GetDataStructG3(3, ref xval);
                        distance = xval[0].GetDataFloat;
                        distanceUnit = xval[1].GetDataUInt16;
                        byte status = xval[2].GetDataByte;
                        // A non-zero status aborts before the user offset is read and before any
                        // dialog is shown.
                        if (status != 0) // 0: fct ok 1: error fct data invalid
                        {
                            setError(arg.Dictionary.Text("authorB_sId_353"));    // Data not valid.
                            return;
                        }

                        xval = new VvoStructElement[1];
                        xval[0] = new VvoStructElement("offset", "FLOAT");
                        comm.GetDataStructG3(4, ref xval);
                        userOffset = xval[0].GetDataFloat;

                        state++;
                    }
                    else
                    {
                        setError(arg.Dictionary.Text("104"));
                    }
                }
            }
            protected override void doGetInput()
            {
                UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
                DistanceInput inp = new DistanceInput(arg.Context.SystemGuiLabel,
                    arg.Dictionary.Text("8"),
                    unitList.Unit(distanceUnit));    // distance unit
                inp.ShowDialog();
                // Source and target unit are the same here, so the entered number is kept in the
                // device's distance unit.
                distanceEnteredByUser = (float)unitList.ConvertUnit(inp.Distance, distanceUnit, distanceUnit);
                state++;
            }

            protected override void doDnActionReq()
            {
                
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                // calculate new offset
                double newOffset = distanceEnteredByUser - distance + oldOffset + userOffset;
                // check for sum offset outside validity range of tank measuring system
                // minOffset = - E + H - A, maxOffset = - E + H
                // if newOffset would result in negative system distance
                // set manualOffset so that final distanceoffset = - E + H
                if (newOffset + electronicOffset > 0)
                {
                    // Example: entered 5.0, measured 5.2, old offset -0.1 and user offset 0.05
                    // give 5.0-5.2-0.1+0.05 = -0.25. With an electronic offset of 0.3 the sum is
                    // 0.05 > 0, so newOffset is set to -0.3 and the sum becomes 0.
                    newOffset = -electronicOffset;
                }


                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameterG3(1, 156);
                VvoStructElement[] outData = new VvoStructElement[1] {
                    new VvoStructElement("offset", "FLOAT", newOffset)};
                comm.SetDataStructG3(1, ref outData);
                // reset user offset
                comm.AddParameterG3(2, 137, 1);
                // The user offset is cleared because its old value is already included in
                // newOffset, so keeping it would count it twice.
                outData = new VvoStructElement[1] {
                    new VvoStructElement("offset", "FLOAT", 0)};
                comm.SetDataStructG3(2, ref outData);
                this.state++;

            }
            protected override void doDnActionResp()
            {
                if (comm.PollAsync())
                {
                    if (comm.GetCommStatus() == (int)NetCommWrapper.VVOCommState.OK)
                    {
                        state++;
                    }
                    else
                    {
                        setError(arg.Dictionary.Text("104"));
                    }
                }
            }
        }

        /// <summary>
        /// Reads the unit from the first UWORD of the index-131 struct and asks for the
        /// sensor-to-surface distance. It then writes the command and distance to the false-signal
        /// index for this sub device type, and polls the false-signal state until its first byte is
        /// no longer 1.
        /// </summary>
        class sequenceFalseSignalCmdCreateExtend : sequence
        {
            protected float distance;
            protected int distanceUnit;
            protected int deviceUnit;
            protected int command;
            /// <summary>
            /// Its subDeviceTypeId selects, through Vvo3IndexNo, both the index that is written and
            /// the index that is polled.
            /// </summary>
            private CsrHwExchange.DeviceIdentData deviceIdent;
            public sequenceFalseSignalCmdCreateExtend(XmlElement xe, NetCommWrapper commServer,
                 DtmMethodArgument arg, CsrHwExchange.DeviceIdentData deviceIdent)
                : base(xe, commServer, arg)
            {
                this.deviceIdent = deviceIdent;
                command = DtmMethodsBase.IntParse(xe.GetAttribute("command"));
                // Commands above 255 do not fit the UBYTE field and are replaced by 0.
                if (command > 255) command = 0;
                this.Text = arg.Dictionary.Text("178");    // create exted of sensor
            }
            protected override void doGetUnitReq()
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameterG3(1, 131);
                state++;
            }
            protected override void doGetUnitResp()
            {
                if (comm.PollAsync())
                {
                    if (comm.GetCommStatus() == (int)NetCommWrapper.VVOCommState.OK)
                    {
                        // get unit from blocking distance
                        VvoStructElement[] xval = new VvoStructElement[2];
                        xval[0] = new VvoStructElement("dist", "UWORD");
                        xval[1] = new VvoStructElement("temp", "UWORD");
                        comm.GetDataStructG3(1, ref xval);
                        deviceUnit = xval[0].GetDataUInt16;
                        // distanceUnit and deviceUnit start out equal, so the dialog shows, and
                        // converts into, the device's own unit.
                        distanceUnit = deviceUnit;
                        state++;
                    }
                    else
                    {
                        setError(arg.Dictionary.Text("104"));
                    }
                }
            }
            protected override void doGetInput()
            {
                UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
                DistanceInput inp = new DistanceInput(arg.Context.SystemGuiLabel,
                    arg.Dictionary.Text("authorB_sId_344"),   // Enter sensor to tank surface distance
                    unitList.Unit(distanceUnit));    // distance unit
                inp.ShowDialog();

                distance = (float)unitList.ConvertUnit(inp.Distance, distanceUnit, deviceUnit);
                state++;
            }

            protected override void doDnActionReq()
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.vvo3FalseSignalSuppression,
                    deviceIdent.subDeviceTypeId));
                VvoStructElement[] xval = new VvoStructElement[2];
                xval[0] = new VvoStructElement("cmd", "UBYTE", (byte)command);
                xval[1] = new VvoStructElement("distance", "FLOAT", distance);
                comm.SetDataStructG3(1, ref xval);
                this.state++;
            }
            protected override void doDnActionResp()
            {
                if (comm.PollAsync())
                {
                    if (comm.GetCommStatus() == (int)NetCommWrapper.VVOCommState.OK)
                    {
                        state++;
                    }
                    else
                    {
                        setError(arg.Dictionary.Text("104"));
                    }
                }
            }
            protected override void doCheckReq()
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.vvo3FalseSignalState,
                    deviceIdent.subDeviceTypeId));
                this.state++;
            }
            protected override void doCheckResp()
            {
                if (comm.PollAsync())
                {
                    if (comm.GetCommStatus() == (int)NetCommWrapper.VVOCommState.OK)
                    {
                        VvoStructElement[] xval = new VvoStructElement[3];
                        xval[0] = new VvoStructElement("state", "UBYTE");
                        xval[1] = new VvoStructElement("cmd", "UBYTE");
                        xval[2] = new VvoStructElement("error", "UBYTE");
                        comm.GetDataStructG3(1, ref xval);
                        // A state byte of 1 repeats the check at once, with no delay between
                        // reads. Any other value ends the sequence without an error.
                        if (xval[0].GetDataByte == 1)
                        {
                            this.state = sqStates.checkReq;
                        }
                        else
                        {
                            this.state = sqStates.ready;
                        }
                    }
                    else
                    {
                        setError(arg.Dictionary.Text("104"));
                    }
                }
            }
        }

        /// <summary>
        /// Works like the false-signal sequence but writes to the vvo3Index taken from resetIndex.
        /// It can take the distance from a distance attribute instead of asking the user. On
        /// VVOErrorCode it warns the user and continues to the check phase instead of failing.
        /// </summary>
        class sequenceProfileCalibrationAction : sequence
        {
            protected float distance;
            protected int distanceUnit;
            protected int deviceUnit;
            protected int command;
            protected int vvo3Index;
            bool distanceInFileAvailable;
            private CsrHwExchange.DeviceIdentData deviceIdent;
            public sequenceProfileCalibrationAction(XmlElement xe, NetCommWrapper commServer,
                 DtmMethodArgument arg, CsrHwExchange.DeviceIdentData deviceIdent)
                : base(xe, commServer, arg)
            {
                this.deviceIdent = deviceIdent;
                this.distanceInFileAvailable = false;   // for backward compatibility between 1.2.2 and lower models
                command = DtmMethodsBase.IntParse(xe.GetAttribute("command"));
                vvo3Index = DtmMethodsBase.IntParse(xe.GetAttribute("resetIndex")); // referes to vvo3 index 
                if (command > 255) command = 0;             // command unsigned char, vvo3 WORD
                this.Text = arg.Dictionary.Text("178");    // create exted of sensor
                if (xe.Attributes.GetNamedItem("distance") != null)
                {
                    // currently only for highlevel, but could be also for electronic if we would need it in lightdtm
                    distance = DtmMethodsBase.FloatParse(xe.GetAttribute("distance"));
                    this.distanceInFileAvailable = true;
                }
            }
            protected override void doGetUnitReq()
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.vvo3Blocking0,
                    deviceIdent.subDeviceTypeId));
                    
                state++;
            }
            protected override void doGetUnitResp()
            {
                if (comm.PollAsync())
                {
                    if (comm.GetCommStatus() == (int)NetCommWrapper.VVOCommState.OK)
                    {
                        // get unit from blocking distance
                        VvoStructElement[] xval = new VvoStructElement[2];
                        xval[0] = new VvoStructElement("dist", "UWORD");
                        xval[1] = new VvoStructElement("temp", "UWORD");
                        comm.GetDataStructG3(1, ref xval);
                        deviceUnit = xval[0].GetDataUInt16;
                        distanceUnit = deviceUnit;
                        state++;
                    }
                    else
                    {
                        setError(arg.Dictionary.Text("104"));
                    }
                }
            }
            protected override void doGetInput()
            {
                // When a distance attribute is present the dialog is skipped and the parsed value
                // is written as it is, without unit conversion.
                if (this.distanceInFileAvailable)
                {
                }
                else
                {
                    UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
                    DistanceInput inp = new DistanceInput(arg.Context.SystemGuiLabel,
                        arg.Dictionary.Text("authorB_sId_344"),   // Enter sensor to tank surface distance
                        unitList.Unit(distanceUnit));    // distance unit
                    inp.ShowDialog();
                    distance = (float)unitList.ConvertUnit(inp.Distance, distanceUnit, deviceUnit);
                }
                state++;
            }

            protected override void doDnActionReq()
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameterG3(1, this.vvo3Index);
                VvoStructElement[] xval = new VvoStructElement[2];
                xval[0] = new VvoStructElement("cmd", "UBYTE", (byte)command);
                xval[1] = new VvoStructElement("distance", "FLOAT", distance);
                comm.SetDataStructG3(1, ref xval);
                this.state++;
            }
            /// <summary>
            /// OK advances to checkReq through state++. VVOErrorCode shows a check-parameter
            /// warning and also goes to checkReq, so only other statuses fail the sequence.
            /// </summary>
            protected override void doDnActionResp()
            {
                if (comm.PollAsync())
                {
                    if (comm.GetCommStatus() == (int)NetCommWrapper.VVOCommState.OK)
                    {
                        state++;
                    }
                    else if (comm.GetCommStatus() == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                    { // status is byte because of vvo3 csi
                        // bit 0: error distance not plausible
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("authorB_sId_248") + ": " +
                            arg.Dictionary.Text("authorD_sId_229"));    // checkParameter + hints and warnings 
                        // Invalid value in parameter 2.4.2 Fill height Or 2.4.3 Ullage (blue sensor tables)                
                        // dev memory is up-to-date
                        this.state = sqStates.checkReq;
                    }
                    else
                    {
                        setError(arg.Dictionary.Text("104"));
                    }
                }
            }
            protected override void doCheckReq()
            {
                // The second read slot depends on vvo3Index: 0x211 reads 0x85, and any other index
                // reads 0x2CD. doCheckResp tests the first byte of that slot for a non-zero error
                // bit.
                int idx = 0x2CD;        // VvoIndex for VVo3 flags
                if (this.vvo3Index == 0x211)
                    idx = 0x85;         // VvoIndex for csi
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameterG3(1, this.vvo3Index);
                comm.AddParameterG3(2, idx);
                this.state++;
            }
            protected override void doCheckResp()
            {
                if (comm.PollAsync())
                {
                    if (comm.GetCommStatus() == (int)NetCommWrapper.VVOCommState.OK)
                    {
                        VvoStructElement[] xval = new VvoStructElement[3];
                        xval[0] = new VvoStructElement("state", "UBYTE");
                        xval[1] = new VvoStructElement("cmd", "UBYTE");
                        xval[2] = new VvoStructElement("error", "UBYTE");
                        comm.GetDataStructG3(1, ref xval);
                        // A state byte of 0 ends the sequence, with a warning if slot 2 is
                        // non-zero. Any other value issues a new read at once.
                        if (xval[0].GetDataByte == 0)   // 0: kein kommando aktiv
                        {
                            this.state = sqStates.ready;

                            // for csi read error status (bit 0)
                            xval = new VvoStructElement[1];
                            xval[0] = new VvoStructElement("state", "UBYTE");
                            comm.GetDataStructG3(2, ref xval);
                            if (xval[0].GetDataByte != 0)
                            {
                                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("authorB_sId_248") + ": " +
                                    arg.Dictionary.Text("authorD_sId_229"));    // checkParameter + hints and warnings        
                            }
                        }
                        else
                        {
                            this.state = sqStates.checkReq;
                        }
                    }
                    else
                    {
                        setError(arg.Dictionary.Text("104"));
                    }
                }
            }

        }

        /// <summary>
        /// Base for multi-step actions. DoJob dispatches on state, and each default handler only
        /// does state++, so a subclass overrides just the phases it needs and the rest pass through
        /// in one call each. setError stores the text and jumps to ready, where the owning job
        /// reads errorText.
        /// </summary>
        class sequence
        {
            public sqStates state;
            protected XmlElement seqNode;
            protected CommPacket comm;
            protected NetCommWrapper commServer;
            protected DtmMethodArgument arg;
            protected string textAttr;
            public string errorText;
            public string Text;

            /// <summary>
            /// Maps a SequenceTypes value to its subclass; only reset, the false-signal command,
            /// offset, profile calibration and lock/unlock produce an object.
            /// </summary>
            public static sequence NewSequence(System.Xml.XmlElement xe, SequenceTypes t, 
              NetCommWrapper commServer, DtmMethodArgument arg, CsrHwExchange.DeviceIdentData deviceIdent)
            {
                switch (t)
                {
                    case SequenceTypes.reset: return new sequenceReset(xe, commServer, arg);
                    case SequenceTypes.sequenceFalseSignalCmdCreateExtend: return new sequenceFalseSignalCmdCreateExtend(xe, commServer, arg, deviceIdent);
                    case SequenceTypes.offset: return new sequenceOffset(xe, commServer, arg);
                    case SequenceTypes.profileCalibrationAction: return new sequenceProfileCalibrationAction(xe, commServer, arg, deviceIdent);
                    case SequenceTypes.lockUnlock: return new sequenceLockUnlock(xe, commServer, arg);
                    default: return null;
                }
            }
            public sequence(XmlElement xe, NetCommWrapper commServer, DtmMethodArgument arg)
            {
                this.arg = arg;
                this.seqNode = xe;
                this.commServer = commServer;
                state = sqStates.notStarted;
                textAttr = "textEN";
                if (arg.Context.LanguageId == "1031") textAttr = "textDE";
                errorText = "";
            }
            /// <summary>
            /// Returns true whatever happens; callers detect completion through state == ready,
            /// which has no case here, so further calls do nothing.
            /// </summary>
            public bool DoJob()
            {
                switch (this.state)
                {
                    case sqStates.notStarted:
                        doStart();
                        break;
                    case sqStates.getUnitReq:
                        doGetUnitReq();
                        break;
                    case sqStates.getUnitResp:
                        doGetUnitResp();
                        break;
                    case sqStates.getInput:
                        doGetInput();
                        break;
                    case sqStates.dnActionReq:
                        doDnActionReq();
                        break;
                    case sqStates.dnActionResp:
                        doDnActionResp();
                        break;
                    case sqStates.checkReq:
                        doCheckReq();
                        break;
                    case sqStates.checkResp:
                        doCheckResp();
                        break;
                }
                return true;
            }

            protected void setError(string txt)
            {
                errorText = txt;
                this.state = sqStates.ready;
            }
            /// <summary>
            /// state++ runs first, so a No answer overrides it with ready. The sequence then ends
            /// with an empty errorText, which the job treats as success. A seqNode without
            /// userMessage="1" starts without asking.
            /// </summary>
            protected virtual void doStart()
            {
                this.state++;
                if (this.seqNode != null)
                {
                    if (this.seqNode.GetAttribute("userMessage") == "1")
                    {
                        DialogResult ret = arg.Context.SpecificFunctionContext.FdtQuestionBox(this.seqNode.GetAttribute(this.textAttr), MessageBoxButtons.YesNo);
                        if (ret == DialogResult.No) this.state = sqStates.ready;
                    }
                }
            }
            protected virtual void doGetUnitReq()
            {
                this.state++;
            }
            protected virtual void doGetUnitResp()
            {
                this.state++;
            }
            protected virtual void doGetInput()
            {
                this.state++;
            }
            protected virtual void doDnActionReq()
            {
                this.state++;
            }
            protected virtual void doDnActionResp()
            {
                this.state++;
            }
            protected virtual void doCheckReq()
            {
                this.state++;
            }
            protected virtual void doCheckResp()
            {
                this.state++;
            }
            /// <summary>
            /// The handlers depend on this order for state++: for example, dnActionReq+1 is
            /// dnActionResp and checkResp+1 is ready. Inserting or reordering values changes the
            /// next state for every subclass.
            /// </summary>
            public enum sqStates
            {
                notStarted,
                getUnitReq,
                getUnitResp,
                getInput,
                dnActionReq,
                dnActionResp,
                checkReq,
                checkResp,
                ready
            }

        }
        #endregion
    }
}
