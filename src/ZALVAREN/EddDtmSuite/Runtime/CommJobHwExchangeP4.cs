/*
 * Runs a polled state machine that reads a field device's identity, then either reads every
 * parameter listed in a service XML file from the device or writes back the parameters and action
 * sequences carried in the request XML. Each doJob call handles one state; request states build a
 * CommPacket and response states poll it with PollAsync, so the caller must keep calling until
 * jobDone is set. UdItem objects wrap the XML entries, queue their values into packets and write
 * read values back into parameterDoc. Multi-step actions run as nested sequence or ComplexSequence
 * objects that the outer loop drives one step per call until they report completion.
 * GetSpecificData then returns the updated XML, the identity data, a type-compatibility verdict
 * and any SIL verification result.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.GUI.HwExchange;

namespace ZALVAREN.EddDtmSuite.Runtime {
    /// <summary>
    /// job for write/ read parameters for HwExchange over comminterface
    /// </summary>
    internal class CommJobHwExchangeP4 : CommJob {

        /// <summary>
        /// Outer job states. The integer values matter beyond ordering: progressData steps are
        /// registered and queried with (int)state, so reordering or inserting members changes which
        /// progress step a state maps to.
        /// </summary>
        private enum States {
            notStarted,
            baseDataResp,
            baseDataResp2,
            checkType,
            readElectronicsVariantResp,
            readStandardParameterReq,
            readStandardParameterResp,
            writeStandardParameterReq,
            writeStandardParameterResp,
            sequence,
            complexSequence,
            reconnectReq,
            reconnectResp,
            changeAddressResp,
            reloadIdent,
            doneOk,
            doneError
        };

        /// <summary>
        /// Chosen once in the constructor: a request of exactly "read" uploads the table from the
        /// device, and any other request text is treated as the XML table to download.
        /// </summary>
        private enum Modes {
            uploadTable,
            downloadTable
        };

        /// <summary>
        /// Set per UdItem from the sequenceType attribute, or to changePbAddress for one parameter.
        /// Six members are run as ComplexSequence objects, reset and profileCalibrationAction as
        /// sequence subclasses, and reconnect is handled inline. NewSequence returns null for the
        /// rest, so entries of those types are passed over in the write loop.
        /// </summary>
        private enum SequenceTypes {
            none,
            reset,
            sequenceFalseSignalCmdCreateExtend,
            reconnect,
            offset,
            changePbAddress,
            resetFF,
            profileCalibrationAction,
            lockUnlock,
            activateSil,
            deactivateSil,
            activateParameterProtection,
            deactivateParameterProtection,
            silVerifyAndLock,
            silUnlock
        };

        /// <summary>
        /// Current outer state; advanced by doJob, one case per call.
        /// </summary>
        private States                  state;
        /// <summary>
        /// Set when the device reports active hardware protection; it makes GetSpecificData return
        /// a fixed error text whatever else happened.
        /// </summary>
        private bool                  deviceIsLocked;
        private Modes                 mode;
        /// <summary>
        /// Status of the last packet polled. GetSpecificData treats 0 or 1 as usable; it stays 0 if
        /// the job fails before any packet completes, and then deviceInfo being null selects the
        /// error branch.
        /// </summary>
        private int                   commStatus;
        /// <summary>
        /// The packet currently in flight. Each request state replaces it, and Release frees only
        /// this one.
        /// </summary>
        private CommPacket            comm;
        /// <summary>
        /// UdItem list. Upload mode fills it in readStandardParameterReq; download mode fills it in
        /// checkType.
        /// </summary>
        private ArrayList             items;
        private InstanceVariables     devData;
        private Parameters            parList;
        private Transactions          transactionsList;
        private DtmContext            context;
        private CommJobDeviceIdent    identJob;
        private OnlineDeviceTypeInfo  deviceInfo;
        private ArrayList             changedParameterList;
        /// <summary>
        /// Holds the service table: loaded from file in upload mode, parsed from the request in
        /// download mode. Read values are written into its nodes, and its OuterXml is the result
        /// handed back by GetSpecificData.
        /// </summary>
        private XmlDocument           parameterDoc;
        /// <summary>
        /// Filled from the first identity upload and handed to sequences, checkType and the result.
        /// </summary>
        private CsrHwExchange.DeviceIdentData deviceIdent;
        /// <summary>
        /// Stays null unless a LockForSilVerify sequence finishes without error text.
        /// </summary>
        private CsrHwExchangeSil silVerifyData;
        /// <summary>
        /// Cursor into items in download mode. It starts at -1 and is incremented before use, so
        /// the first pass handles item 0; writeStandardParameterResp reads items[itemNo] to report
        /// the item just written.
        /// </summary>
        private int                   itemNo;
        private sequence              seq;
        private ComplexSequence       cseq;
        /// <summary>
        /// Attribute name used for item and prompt texts: "textDE" when the context language id is
        /// "1031", otherwise "textEN".
        /// </summary>
        private string                textAttr;
        /// <summary>
        /// PIN carried between complex sequences: read back from an IPin sequence after it succeeds
        /// and given to the next IPin sequence before it starts. A LockForSilVerify that receives a
        /// non-empty PIN skips its input dialog.
        /// </summary>
        private string                pin;

        /// <summary>
        /// Only stores references and picks the mode; no communication starts here. In download
        /// mode LoadXml throws if the request text is not well-formed XML, so a bad request fails
        /// in the constructor rather than in doJob.
        /// </summary>
        public CommJobHwExchangeP4(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList,
                                  Transactions transactionsList, DtmContext context, TextProvider dictionary) : base(initData, commServer, dictionary) {
            jobType = JobTypes.hardwareExchangeP4;
            state = States.notStarted;
            deviceIdent = new CsrHwExchange.DeviceIdentData();
            items = new ArrayList();
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            changedParameterList = new ArrayList();
            parameterDoc = new XmlDocument();
            seq = null;
            if (initData.SpecificData == "read") {
                mode = Modes.uploadTable;
            } else {
                mode = Modes.downloadTable;                
                parameterDoc.LoadXml(initData.SpecificData);
            }
            textAttr = "textEN";
            if (context.LanguageId == "1031") textAttr = "textDE";
        }

        /// <summary>
        /// Handles one state per call. The cancel check comes first, so a release request ends the
        /// job on the next call even while a packet or nested sequence is still in progress.
        /// </summary>
        protected override void doJob() {
            int i = 0;
            if (releaseRequest) {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }
            switch (state) {
                // Start state. Upload mode must load the service file first and fails directly if
                // it cannot; both modes register their progress steps, create the identity job and
                // go on to baseDataResp.
                case States.notStarted:
                    // init: 
                    // read DeviceParameterTable     //driSoft
                    // or parameterDoc from initdata //driSens
                    // add "identity parameters 
                    // open sequence for getType

                    // === Load DeviceIdent & Parameters
                    progressData.StartPerc = 10;
                    progressData.AddStep(1, 10d, dictionary.Text("4214"));
                    //uploadTable
                    if (mode == Modes.uploadTable) {
                        if (!loadServiceXml()) {
                            if (identJob != null) lastError = identJob.GetLastError();
                            state = States.doneError;
                            break;
                        }
                        progressData.AddStep((int)States.readStandardParameterResp, 40d, dictionary.Text("103"));
                    } else {
                        progressData.AddStep((int)States.complexSequence, 10d, dictionary.Text("ingo_sId_69"));
                    }
                    changedParameterList.Add("*");
                    JobRequestData initData = new JobRequestData();
                    // The identity job gets an empty request. The same instance is driven here and
                    // again in reloadIdent after all writes.
                    identJob = new CommJobDeviceIdent(initData, commServer, context, dictionary, context.DeviceTypeId);
                    state = States.baseDataResp;
                    break;
                // Keeps driving the identity job until it reports done; only then is the first
                // device upload built.
                case States.baseDataResp:
                    // get deviceInfos
                    progress = progressData.GetProgressInfo((int)state, 1d, jobType);
                    identJob.DoJob();
                    if (identJob.JobState == JobStates.done) {
                        if (identJob.Success) {
                            deviceInfo = identJob.GetOnlineInfoResult();
                            // give a new result for hw exchange with wrong type
                            deviceIdent.measTypeId = hardwareExchangeMeasType();
                            // One upload packet carries three reads in slots 1 to 3;
                            // readElectronicsVariantResp reads the results back by those same slot
                            // numbers, so slots and element layouts must change together.
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameterG3(1, 1); // dri_sens: var 1 = electr vers
                            comm.AddParameterG3(2, 212, 2); // dri_soft:  dri_sens: var 5 1= vendor+type 2=serial 3=devid - subidx2 + 212idx for sensor data
                            comm.AddParameterG3(3, 147, 2); // dri_sens mode  // subidx 2 for sensor data
                            // checkType fetches its function set through this namespace, so it
                            // must be set before that state runs.
                            context.FunctionNameSpace = "PulsP4";
                            state = States.readElectronicsVariantResp;
                        } else {
                            lastError = identJob.GetLastError();
                            state = States.doneError;
                        }
                    }
                    break;
                // Waits for the three-slot upload. checkType is set first as the default and is
                // replaced by doneError when the packet fails or the device is locked.
                case States.readElectronicsVariantResp:
                    // Resp: type, electronic variant, service data
                    if (comm.PollAsync()) {
                        state = States.checkType;
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0) {
                            // get result driSens (subindex2 + 212)  driSoft+212
                            CommPacket.VvoStructElement[] elements2 = new CommPacket.VvoStructElement[6];
                            elements2[0] = new CommPacket.VvoStructElement("man", "ULONG");
                            elements2[1] = new CommPacket.VvoStructElement("typ", "ULONG");
                            elements2[2] = new CommPacket.VvoStructElement("bustyp", "UBYTE");
                            elements2[3] = new CommPacket.VvoStructElement("messpr", "UBYTE");
                            elements2[4] = new CommPacket.VvoStructElement("snr", "ULONG");
                            elements2[5] = new CommPacket.VvoStructElement("id", "ULONG");

                            comm.GetDataStructG3(1, ref elements2);
                            deviceIdent.fieldBusManufacturerId = DtmMethodsBase.IntParse(elements2[0].Data.ToString());
                            deviceIdent.fieldBusDeviceType = DtmMethodsBase.IntParse(elements2[1].Data.ToString());
                            deviceIdent.serialnumber = elements2[4].GetDataUInt32;
                            deviceIdent.measTypeNo = elements2[3].GetDataByte;
                            deviceIdent.busType = elements2[2].GetDataByte;
                            deviceIdent.subDeviceTypeId = elements2[5].Data.ToString();
                            // Bus type 1 selects the HART unit table; every other value selects
                            // PB. The same busType is later passed to UdItem, where 2 marks the
                            // address-change parameter.
                            if (deviceIdent.busType == 1) context.TypeData.UnitTableSelection = "HART"; else context.TypeData.UnitTableSelection = "PB";
                            // get result driSoft (vendor+212) electronic var
                            CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[1];
                            elements[0] = new CommPacket.VvoStructElement("data", "UWORD");
                            comm.GetDataStructG3(2, ref elements);
                            deviceIdent.electronicsVariant = elements[0].GetDataUInt16;
                            // get result driSoft (147)
                            elements = new CommPacket.VvoStructElement[1];
                            elements[0] = new CommPacket.VvoStructElement("data", "UBYTE");
                            comm.GetDataStructG3(3, ref elements);
                            // A mode byte of 1, 3 or 4 stops the job as locked; 0, 2 or any other
                            // value lets it continue to checkType.
                            if (elements[0].GetDataByte == 4 || elements[0].GetDataByte == 3 || elements[0].GetDataByte == 1) {
                                // HW protection active
                                // no hwExchange allowed
                                deviceIsLocked = true;
                                state = States.doneError;
                            }
                        } else {
                            lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                            state = States.doneError;
                        }
                    }
                    break;
                // Selects the device node in parameterDoc from the measurement type, bus type,
                // electronics variant and firmware version; if the selection fails the job ends in
                // error without a message being set here.
                case States.checkType:
                    // check type
                    PulsP4Functions ff = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as PulsP4Functions;
                    bool success = ff.SelectServiceDtm3DeviceNode(deviceIdent.measTypeId, deviceIdent.busType, deviceIdent.electronicsVariant,
                                                                  true, parameterDoc, deviceInfo.FirmwareVersion, context, dictionary);
                    if (!success) {
                        state = States.doneError;
                        break;
                    }
                    // prepare list of parameter
                    XmlElement xDevice = parameterDoc.SelectSingleNode("ServiceDTM3/Devices/Device") as XmlElement;
                    // Upload mode builds its items in the next state; download mode builds them
                    // here and starts the one-item-at-a-time write loop.
                    if (mode == Modes.uploadTable) {
                        state = States.readStandardParameterReq;
                    } else {
                        state = States.writeStandardParameterReq;
                        // Only Parameter, OrderText and Sequence children become items. Each gets
                        // slot 1, because every write uses its own packet.
                        foreach (XmlElement xe in parameterDoc.SelectNodes("ServiceDTM3/Devices/Device/*")) {
                            if (xe.Name != "Parameter" && xe.Name != "OrderText" && xe.Name != "Sequence") continue;
                            UdItem udItem = new UdItem(1, xe, textAttr, deviceIdent.busType);
                            if (udItem.ItemType != ItemTypes.undefined) {
                                items.Add(udItem);
                            }
                        }
                        itemNo = -1;
                    }
                    break;
                // Builds a single upload packet for all non-hidden parameters. The slot number is
                // a running counter from 0, and hidden items still use up a number, so slots can
                // have gaps. A SubIndex of 0 means the parameter is addressed by index alone.
                case States.readStandardParameterReq:
                    //ServiceDTM3/Devices/Device/*
                    foreach (XmlElement xe in parameterDoc.SelectNodes("ServiceDTM3/Devices/Device/Parameter")) {
                        UdItem udItem = new UdItem(i++, xe, textAttr, deviceIdent.busType);
                        items.Add(udItem);
                    }

                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                    for (int index = 0; index < items.Count; index++) {
                        UdItem udItem = items[index] as UdItem;
                        //Parameter
                        if (!udItem.Hidden) {
                            if (udItem.SubIndex > 0) comm.AddParameterG3(udItem.CommIdx, udItem.Index, udItem.SubIndex);
                            else comm.AddParameterG3(udItem.CommIdx, udItem.Index);
                        }
                    }
                    state = States.readStandardParameterResp;
                    break;
                // Status 0 and 1 are both accepted; each parameter's own status then decides.
                // Example: with three items where the second reports a nonzero status, only the
                // first and third get a new value and source="device", and the second keeps its
                // old attributes.
                case States.readStandardParameterResp:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync()) {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0 || commStatus == 1) {
                            for (int index = 0; index < items.Count; index++) {
                                UdItem udItem = items[index] as UdItem;
                                if (!udItem.Hidden) {
                                    if (comm.GetParameterStatus(udItem.CommIdx) == 0) {
                                        udItem.ParNode.SetAttribute("value", udItem.ReadData(comm));
                                        udItem.ParNode.SetAttribute("source", "device");
                                    }
                                }
                            }
                            state = States.doneOk;
                        } else {
                            lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                            state = States.doneError;
                        }
                    }
                    break;

                // Handles the next item, or moves to reloadIdent once past the end. Progress is
                // itemNo/Count, so item 3 of 10 (itemNo 2) reports 0.2; the step key 7 equals
                // (int)States.writeStandardParameterReq.
                case States.writeStandardParameterReq:
                    itemNo++;
                    if (itemNo < items.Count) {
                        double percent = 0d;
                        string text = "";
                        UdItem udItem = items[itemNo] as UdItem;
                        percent = itemNo / (double)items.Count;
                        if (udItem.ItemType == ItemTypes.parameter || udItem.ItemType == ItemTypes.orderText) {
                            text = udItem.Text;
                            // Read-only and hidden parameters send nothing; the state stays
                            // writeStandardParameterReq, so the next call goes on to the next
                            // item.
                            if (!udItem.ReadOnly && !udItem.Hidden) {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                udItem.AddParameter(comm);
                                state = States.writeStandardParameterResp;
                                // The address parameter is still written normally, but over a PB
                                // connection the new address is also copied into the TargetAddress
                                // variable, and changeAddressResp switches the connection to it.
                                // Over other connections it is a plain write.
                                if (udItem.SequenceType == SequenceTypes.changePbAddress) {
                                    if (commServer.ConnectedViaPB()) {
                                        devData.GetVariable("TargetAddress").ValueStr = udItem.ParNode.GetAttribute("value");
                                        state = States.changeAddressResp;
                                    }
                                }
                            }
                        } else if (udItem.SequenceType == SequenceTypes.reconnect) {
                            text = udItem.Text;
                            if (commServer.ConnectedViaHart()) {
                                commServer.Reconnect();
                                state = States.reconnectReq;
                            }
                        } else {
                            // Hidden sequences are skipped in the same way as hidden parameters.
                            if (!udItem.Hidden) {
                                if (ComplexSequence.IsComplexSequence(udItem.SequenceType)) {
                                    cseq = ComplexSequence.CreateSequence(udItem, commServer, new DtmMethodArgument(devData, context, dictionary, 0, parList), transactionsList, deviceIdent);
                                    // Hands the PIN collected by an earlier sequence to one that
                                    // uses it, so the user is not asked again.
                                    IPin sequenceUsingPin = cseq as IPin;
                                    if (sequenceUsingPin != null) {
                                        sequenceUsingPin.Pin = pin;
                                    }
                                    state = States.complexSequence;
                                } else {
                                    // Returns null for types without a simple implementation, and
                                    // then the entry is passed over.
                                    seq = sequence.NewSequence(udItem.ParNode, udItem.SequenceType, commServer, new DtmMethodArgument(devData, context, dictionary, 0, parList), deviceIdent);
                                    if (seq != null) {
                                        text = seq.Text;
                                        state = States.sequence;
                                    } else {
                                        state = States.writeStandardParameterReq;
                                    }
                                }
                            }
                        }
                        progress = progressData.GetProgressInfo(7, percent, jobType, text);
                    } else {
                        state = States.reloadIdent;
                    }
                    break;
                // Status 1 records the failing parameter and continues. For example, parameter
                // status 5 on index 120 appends "\nE5 Par:120". Any other nonzero status aborts
                // the job. Because status 1 does not stop the job, it can still end in doneOk with
                // lastError filled.
                case States.writeStandardParameterResp:
                    if (comm.PollAsync()) {
                        UdItem udItem = items[itemNo] as UdItem;
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0) {
                            state = States.writeStandardParameterReq;
                        } else if (commStatus == 1) {
                            state = States.writeStandardParameterReq;
                            lastError += "\nE" + comm.GetParameterStatus(udItem.CommIdx).ToString() + " Par:" + udItem.Index.ToString();
                        } else {
                            lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                            state = States.doneError;
                        }
                    }
                    break;
                // Runs after each reconnect. It issues one upload, whose result is never
                // inspected; reconnectResp only waits for it to finish before the write loop
                // resumes.
                case States.reconnectReq:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameter(1, 93, false, IndexBytes("0")); //pv ausschalten
                    state = States.reconnectResp;
                    break;
                case States.reconnectResp:
                    if (comm.PollAsync()) {
                        state = States.writeStandardParameterReq;
                    }
                    break;
                // Waits for the address write to finish without checking its status, then points
                // the connection at the address in devData and reconnects.
                case States.changeAddressResp:
                    if (comm.PollAsync()) {
                        commServer.SetAddress(devData);
                        commServer.Reconnect();
                        state = States.reconnectReq;
                    }
                    break;
                // Drives the simple sequence one step per call; a ready state with empty errorText
                // continues the write loop, and anything else ends the job with that text.
                case States.sequence:
                    seq.DoJob();
                    if (seq.state == sequence.sqStates.ready) {
                        if (seq.errorText == "") {
                            state = States.writeStandardParameterReq;
                        } else {
                            lastError = seq.errorText;
                            state = States.doneError;
                        }
                    }
                    break;

                // On success, collects the SIL verification result and the PIN so later sequences
                // and GetSpecificData can use them. Progress is refreshed on every call, including
                // the final one.
                case States.complexSequence:
                    cseq.DoJobs();
                    if (cseq.JobState == JobStates.done) {
                        if (string.IsNullOrEmpty(cseq.ErrorText)) {
                            state = States.writeStandardParameterReq;
                            LockForSilVerify lockForSilVerify = cseq as LockForSilVerify;
                            if (lockForSilVerify != null) {
                                silVerifyData = lockForSilVerify.SilVerifyData;
                            }
                            IPin sequenceUsingPin = cseq as IPin;
                            if (sequenceUsingPin != null) {
                                pin = sequenceUsingPin.Pin;
                            }
                        } else {
                            lastError = cseq.ErrorText;
                            state = States.doneError;
                        }
                    }
                    progress = progressData.GetProgressInfo((int)state, cseq.ProgressPc, jobType, cseq.ProgressText);
                    break;

                // Reads the identity again after all writes. A failed reload still ends in doneOk;
                // deviceInfo then keeps the value from the first read.
                case States.reloadIdent:
                    identJob.DoJob();
                    if (identJob.JobState == JobStates.done) {
                        if (identJob.Success) {
                            deviceInfo = identJob.GetOnlineInfoResult();
                        } 
                        state = States.doneOk;
                    }
                    break;
                // Terminal states set the flags the caller polls. In upload mode doneOk is reached
                // directly from readStandardParameterResp, without reloadIdent.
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
        /// Locked devices report a fixed text first. A result is built only when the last status
        /// was 0 or 1 and identity data exists; otherwise the error carries the numeric status and
        /// lastError.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res) {
            if (deviceIsLocked) {
                res.ErrInfo = new CsrErrorInfo("", dictionary.Text("Ingo_sId_140708_081617"));
                return;
            }
            if (commStatus <= 1 && (deviceInfo != null)) {
                // result of DeviceIdent
                CsrHwExchange sd = new CsrHwExchange();
                sd.XmlRead = parameterDoc.OuterXml;
                sd.Download = (mode == Modes.downloadTable);
                // The verdict starts as checkedWrong and is raised to checkedOk only if the bus
                // types are equal or both or neither are HART, and the measurement types match.
                // For example, a HART device with a HART current type and equal measurement types
                // passes, while a PB device against a HART current type fails.
                ZalvarenSubDeviceId devSubType = new ZalvarenSubDeviceId(deviceInfo.SubDeviceType);
                ZalvarenSubDeviceId curSubType = new ZalvarenSubDeviceId(context.DeviceTypeId);
                deviceInfo.TypeCheckState = OnlineDeviceTypeInfo.TypeCheckInfo.checkedWrong;
                if (devSubType.BusType == curSubType.BusType || devSubType.IsHartDevice() == curSubType.IsHartDevice()) {
                    // compatible: Hart und PB !
                    if (devSubType.MeasType == curSubType.MeasType || (int)curSubType.MeasType == -1) {
                        // and TimeOfFlight
                        deviceInfo.TypeCheckState = OnlineDeviceTypeInfo.TypeCheckInfo.checkedOk;
                    }
                }
                sd.TypeInfo = deviceInfo;
                sd.DeviceIdent = deviceIdent;
                sd.SilVerifyData = silVerifyData;
                res.SpecificData = sd;
            } else {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        /// <summary>
        /// Frees only the packet this job holds; packets owned by nested sequences or sub-jobs are
        /// not released here.
        /// </summary>
        public override void Release() {
            if (comm != null) {
                comm.Release();
            }
        }

        /// <summary>
        /// Loads the service table from the xml folder under the DTM path. Load errors such as a
        /// missing file or malformed XML show a message with the path and the exception text and
        /// return false; a document without a root element is rejected the same way.
        /// </summary>
        private bool loadServiceXml() {
            string path = Path.Combine(context.DtmPath, "xml\\servicedtm3.xml");
            try {
                parameterDoc.Load(path);
            }
            catch (Exception ex) {
                context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("3341") + ": " + path + "\n" + ex.Message);
                return false;
            }
            if (parameterDoc.DocumentElement == null) {
                context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("3341") + ": " + path);
                return false;
            }
            return true;
        }

        //---------------------------------------
        //---------------------------------------

        public string hardwareExchangeMeasType() {
            // Fixed value whatever the connected device is; it is stored as the measurement type
            // before checkType.
            string measTypeId = "FMCW";
            return measTypeId;
        }

        #region ************** internal Class UdItem *************************************************************

        /// <summary>
        /// ItemTypes.undefined stays only for element names the constructor does not handle.
        /// </summary>
        private enum ItemTypes {
            undefined,
            parameter,
            sequence,
            orderText
        }

        /// <summary>
        /// Wraps one XML entry of the table: its address, data type and flags, and the node that
        /// supplies the value to write and receives the value read.
        /// </summary>
        private class UdItem {
            public ItemTypes ItemType;
            public SequenceTypes SequenceType;

            /// <summary>
            /// Slot number of this item inside its packet; reads and writes must use the same slot.
            /// </summary>
            public int CommIdx;

            public int Index;
            /// <summary>
            /// Zero means the parameter is addressed by index alone.
            /// </summary>
            public byte SubIndex;
            public XmlElement ParNode;
            public bool ReadOnly;
            public bool Hidden;
            public string Text;

            /// <summary>
            /// Data type name from the XML, converted with Vvo2DatatypeName for each packet
            /// element; it defaults to UBYTE when absent.
            /// </summary>
            private string dataType;
            /// <summary>
            /// String length passed to the element on write; zero for non-string types.
            /// </summary>
            private int arraylen;
            /// <summary>
            /// Text number sent as the leading UBYTE of an OrderText write.
            /// </summary>
            private int textNo;

            /// <summary>
            /// busId is the device bus type; it decides whether the address-change parameter is
            /// recognised.
            /// </summary>
            public UdItem(int commIdx, XmlElement xe, string textAttr, int busId) {
                ParNode = xe;
                CommIdx = commIdx;
                Text = "";
                dataType = "UBYTE";
                arraylen = 0;
                ItemType = ItemTypes.undefined;
                // Text stays empty when the language attribute is missing.
                if (xe.Attributes.GetNamedItem(textAttr) != null) Text = xe.GetAttribute(textAttr);
                if (xe.Name == "Parameter") {
                    //Parameter
                    ItemType = ItemTypes.parameter;
                    string index = xe.GetAttribute("id");
                    Index = DtmMethodsBase.IntParse(xe.GetAttribute("index"));
                    int sub = DtmMethodsBase.IntParse(xe.GetAttribute("subIndex"));
                    dataType = xe.GetAttribute("dataType");
                    // Types starting with VCHAR take their length from vcharLen, or 20 when it is
                    // absent; int.Parse throws on a vcharLen that is not numeric.
                    if (dataType.StartsWith("VCHAR")) {
                        if (xe.Attributes.GetNamedItem("vcharLen") != null) arraylen = int.Parse(xe.GetAttribute("vcharLen"));
                        else arraylen = 20;
                    }
                    // Values of 256 and above do not fit a byte and leave SubIndex at 0, so for
                    // example subIndex "300" is sent with no subindex.
                    if (sub < 256) SubIndex = (byte)sub;
                    ReadOnly = false;
                    // Only the exact value "1" sets readOnly or hidden; any other value clears the
                    // flag, and a missing attribute leaves the default false.
                    if (xe.Attributes.GetNamedItem("readOnly") != null) {
                        ReadOnly = (xe.GetAttribute("readOnly") == "1");
                    }
                    if (xe.Attributes.GetNamedItem("hidden") != null) {
                        Hidden = (xe.GetAttribute("hidden") == "1");
                    }
                    // Index 16418 is treated as the address change only when busId is 2; on other
                    // buses it is an ordinary parameter.
                    if (Index == 16418 && busId == 2) {
                        SequenceType = SequenceTypes.changePbAddress;
                    } else SequenceType = SequenceTypes.none;
                } else
                    if (xe.Name == "OrderText") {
                        ItemType = ItemTypes.orderText;
                        string index = xe.GetAttribute("id");
                        Index = DtmMethodsBase.IntParse(xe.GetAttribute("index"));
                        textNo = DtmMethodsBase.IntParse(xe.GetAttribute("number"));
                        arraylen = 19;
                        dataType = "VCHAR";
                        ReadOnly = false;
                        Hidden = false;
                    } else
                        if (xe.Name == "Sequence") {
                            ItemType = ItemTypes.sequence;
                            switch (xe.GetAttribute("sequenceType")) {
                                case "FalseSignalCmdCreateExtend":
                                    SequenceType = SequenceTypes.sequenceFalseSignalCmdCreateExtend;
                                    break;
                                case "Reconnect":
                                    SequenceType = SequenceTypes.reconnect;
                                    break;
                                case "Reset":
                                    SequenceType = SequenceTypes.reset;
                                    break;
                                case "Offset":
                                    SequenceType = SequenceTypes.offset;
                                    break;
                                case "ProfileCalibrationAction":
                                case "FalseSignalAction":
                                    SequenceType = SequenceTypes.profileCalibrationAction;
                                    break;
                                case "LockUnlock":
                                    SequenceType = SequenceTypes.lockUnlock;
                                    break;
                                case "ActivateSIL":
                                    SequenceType = SequenceTypes.activateSil;
                                    break;
                                case "DeactivateSIL":
                                    SequenceType = SequenceTypes.deactivateSil;
                                    break;
                                case "ActivateParameterProtection":
                                    SequenceType = SequenceTypes.activateParameterProtection;
                                    break;
                                case "DeactivateParameterProtection":
                                    SequenceType = SequenceTypes.deactivateParameterProtection;
                                    break;
                                case "SilVerifyAndLock":
                                    SequenceType = SequenceTypes.silVerifyAndLock;
                                    break;
                                case "SilUnlock":
                                    SequenceType = SequenceTypes.silUnlock;
                                    break;
                            }
                            // Only the hidden flag is read for sequences; read-only does not apply
                            // to them.
                            if (xe.Attributes.GetNamedItem("hidden") != null) {
                                Hidden = (xe.GetAttribute("hidden") == "1");
                            }
                        }
            }

            /// <summary>
            /// Reads back the slot filled by the upload. A parameter is one element of its own
            /// type; an order text is a number byte followed by the text, of which only the text is
            /// returned. Sequence items yield an empty string.
            /// </summary>
            public string ReadData(CommPacket comm) {
                if (ItemType == ItemTypes.parameter) {
                    CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[1];
                    elements[0] = new CommPacket.VvoStructElement("data", CommPacket.VvoStructElement.Vvo2DatatypeName(dataType));
                    comm.GetDataStructG3(CommIdx, ref elements, false);
                    return (elements[0].Data.ToString());
                } else if (ItemType == ItemTypes.orderText) {
                    CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[2];
                    elements[0] = new CommPacket.VvoStructElement("no", "UBYTE");
                    elements[1] = new CommPacket.VvoStructElement("data", CommPacket.VvoStructElement.Vvo2DatatypeName(dataType));
                    comm.GetDataStructG3(CommIdx, ref elements, false);
                    return (elements[1].Data.ToString());
                } else return "";
            }

            /// <summary>
            /// Adds the address and the value to write, taken as a string from the node's value
            /// attribute. Sequence items add nothing to the packet.
            /// </summary>
            public void AddParameter(CommPacket comm) {
                if (ItemType == ItemTypes.parameter) {
                    if (SubIndex > 0) {
                        comm.AddParameterG3(CommIdx, Index, SubIndex);
                    } else {
                        comm.AddParameterG3(CommIdx, Index);
                    }
                    CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[1];
                    // The string value is converted to the element's data type inside
                    // VvoStructElement, with arraylen giving the string length.
                    elements[0] = new CommPacket.VvoStructElement("data", CommPacket.VvoStructElement.Vvo2DatatypeName(dataType), ParNode.GetAttribute("value"), arraylen);
                    comm.SetDataStructG3(CommIdx, ref elements);
                }
                if (ItemType == ItemTypes.orderText) {
                    comm.AddParameterG3(CommIdx, Index);
                    CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[2];
                    elements[0] = new CommPacket.VvoStructElement("no", "UBYTE", textNo);
                    elements[1] = new CommPacket.VvoStructElement("data", CommPacket.VvoStructElement.Vvo2DatatypeName(dataType), ParNode.GetAttribute("value"), arraylen);
                    comm.SetDataStructG3(CommIdx, ref elements);
                }
            }

        }        
        #endregion ************** internal Class UdItem **********************************************************


        #region ************** Complex HW-Exchange Sequence Handling ********************************************

        /// <summary>
        /// Marks sequences that take or produce a PIN; the outer job sets Pin before the first
        /// DoJobs call and reads it back after success.
        /// </summary>
        private interface IPin {
            string Pin { get; set; }
        }

        /// <summary>
        /// Base for multi-step actions. Each DoJobs call runs one step of the derived state
        /// machine. JobState stays inWork until a terminal state sets done, and the outer job
        /// treats an empty or null ErrorText as success.
        /// </summary>
        private class ComplexSequence {
            protected Transactions transactions;
            protected NetCommWrapper commServer;
            protected CommPacket comm;
            protected DtmMethodArgument arg;
            /// <summary>
            /// Shared handshake flag: true means the current state's next call builds its request
            /// or sub-job; false means the next calls poll it. States that finish set it back to
            /// true for the next state.
            /// </summary>
            protected bool commInit;

            public JobStates JobState {
                get;
                protected set;
            }

            public bool Success {
                get;
                protected set;
            }

            public double ProgressPc {
                get;
                protected set;
            }

            public string ProgressText {
                get;
                protected set;
            }

            public string ErrorText {
                get;
                protected set;
            }

            public ComplexSequence(NetCommWrapper commServer, DtmMethodArgument arg, Transactions transactions, CsrHwExchange.DeviceIdentData deviceIdent) {
                this.transactions = transactions;
                this.arg = arg;
                this.commServer = commServer;
                // Every sequence starts in progress; derived constructors set their own start
                // state.
                JobState = JobStates.inWork;
                ProgressPc = 0d;
                ProgressText = "";
            }            

            /// <summary>
            /// Empty; derived classes call it first and do all their work after it.
            /// </summary>
            public virtual void DoJobs() {
                
            }

            /// <summary>
            /// Must list the same types that CreateSequence handles; each of the six types here has
            /// a case there, so doJob never receives a null sequence.
            /// </summary>
            public static bool IsComplexSequence(SequenceTypes sequence) {
                return sequence == SequenceTypes.activateParameterProtection  ||
                       sequence == SequenceTypes.activateSil                  ||
                       sequence == SequenceTypes.deactivateParameterProtection||
                       sequence == SequenceTypes.deactivateSil                ||
                       sequence == SequenceTypes.silVerifyAndLock             ||
                       sequence == SequenceTypes.silUnlock;
            }

            /// <summary>
            /// Returns null for any other type; doJob only calls this after IsComplexSequence has
            /// confirmed the type.
            /// </summary>
            public static ComplexSequence CreateSequence(UdItem udItem, NetCommWrapper commServer, DtmMethodArgument arg, Transactions transactions, CsrHwExchange.DeviceIdentData deviceIdent) {
                ComplexSequence returnValue = null;
                switch (udItem.SequenceType) {
                    case SequenceTypes.activateParameterProtection:
                        returnValue = new ParameterProtectionActivator(commServer, arg, transactions, deviceIdent);
                        break;
                    case SequenceTypes.activateSil:
                        returnValue = new SilActivator(commServer, arg, transactions, deviceIdent);
                        break;
                    case SequenceTypes.deactivateParameterProtection:
                        returnValue = new ParameterProtectionDeactivator(commServer, arg, transactions, deviceIdent);
                        break;
                    case SequenceTypes.deactivateSil:
                        returnValue = new SilDeactivator(commServer, arg, transactions, deviceIdent);
                        break;
                    case SequenceTypes.silVerifyAndLock:
                        returnValue = new LockForSilVerify(commServer, arg, transactions, deviceIdent);
                        break;
                    case SequenceTypes.silUnlock:
                        returnValue = new UnlockSil(commServer, arg, transactions, deviceIdent);
                        break;

                }
                return returnValue;
            }

        }

        /// <summary>
        /// Reads the SIL mode and runs the activation job with action 1 only when the mode is 0;
        /// any other mode is taken as already active and ends successfully without writing.
        /// </summary>
        private class SilActivator : ComplexSequence {
            private enum states {
                notInitialized,
                checkSil,
                activateSil,
                doneOk,
                doneError
            }

            private states state;
            private CommJobActivateSilP4 commJobActivateSilP4;
            public SilActivator(NetCommWrapper commServer, DtmMethodArgument arg, Transactions transactions, CsrHwExchange.DeviceIdentData deviceIdent) : base(commServer, arg, transactions, deviceIdent) {
                state = states.notInitialized;
                ProgressText = "";
            }

            public override void DoJobs() {
                base.DoJobs();
                switch (state) {
                    case states.notInitialized:
                        // The first call only sets the starting progress and arms commInit; no
                        // communication takes place.
                        state = states.checkSil;
                        ProgressPc = 10d;
                        commInit = true;
                        break;
                    case states.checkSil:
                        if (commInit) {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameterG3(1, 147, 1); // npn sil mode
                            commInit = false;
                        } else {
                            if (comm.PollAsync()) {
                                commInit = true;
                                // Both the packet status and the slot's own status must be 0
                                // before the mode is read; any other result ends with the generic
                                // error text.
                                if (comm.GetCommStatus() == 0) {
                                    if (comm.GetParameterStatus(1) == 0) {
                                        CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[1];
                                        elements[0] = new CommPacket.VvoStructElement("mode", "UBYTE");
                                        comm.GetDataStructG3(1, ref elements);
                                        // Only 0 leads to activation, so modes such as 1 or 2 skip
                                        // straight to doneOk.
                                        if (elements[0].GetDataByte == 0) {
                                            //not locked
                                            state = states.activateSil;
                                        } else {
                                            state = states.doneOk;
                                        }
                                    } else {
                                        setError(arg.Dictionary.Text("104"));
                                    }
                                } else {
                                    setError(arg.Dictionary.Text("104"));
                                }
                            }
                        }
                        break;
                    // Builds the activation job on one call, then drives it on the following calls
                    // until it finishes.
                    case states.activateSil:
                        if (commInit) {
                            JobRequestData initData = new JobRequestData();
                            int mode = 1;
                            // With mode 1 the request becomes <req action="1" isHwExchange="1"/>.
                            initData.SpecificData = string.Format("<req action=\"{0}\" isHwExchange=\"1\"/>", mode);
                            commJobActivateSilP4 = new CommJobActivateSilP4(initData, commServer, arg.Context, arg.Variables, arg.ParameterList, transactions, arg.Dictionary);
                            commInit = false;
                        } else {
                            commJobActivateSilP4.DoJob();
                            if (commJobActivateSilP4.JobState == JobStates.done) {
                                if (commJobActivateSilP4.Success) {
                                    state = states.doneOk;
                                    commInit = true;
                                } else {
                                    ErrorText = arg.Dictionary.Text("104");
                                    state = states.doneError;
                                }
                            }
                        }
                        break;
                    // Progress stops at 90; done is reported one call after doneOk is entered.
                    case states.doneOk:
                        ProgressPc = 90d;
                        JobState = JobStates.done;
                        Success = true;
                        break;
                    // Success stays false; ErrorText was set on the way here.
                    case states.doneError:
                        JobState = JobStates.done;
                        break;
                }
            }

            /// <summary>
            /// Sends the sequence to its error state; JobState becomes done on the next call.
            /// </summary>
            void setError(string txt) {
                state = states.doneError;
                ErrorText = txt;
            }
        }

        /// <summary>
        /// Mirror of SilActivator: only a mode of exactly 1 leads to deactivation with action 2,
        /// and any other value is taken as already inactive.
        /// </summary>
        private class SilDeactivator : ComplexSequence {
            private enum states {
                notInitialized,
                checkSil,
                deactivateSil,
                doneOk,
                doneError
            }

            private states state;
            private CommJobActivateSilP4 commJobActivateSilP4;
            public SilDeactivator(NetCommWrapper commServer, DtmMethodArgument arg, Transactions transactions, CsrHwExchange.DeviceIdentData deviceIdent) : base(commServer, arg, transactions, deviceIdent) {
                state = states.notInitialized;
                ProgressText = "";
            }

            public override void DoJobs() {
                base.DoJobs();
                switch (state) {
                    case states.notInitialized:
                        state = states.checkSil;
                        ProgressPc = 10d;
                        commInit = true;
                        break;
                    case states.checkSil:
                        if (commInit) {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameterG3(1, 147, 1); // npn sil mode
                            commInit = false;
                        } else {
                            if (comm.PollAsync()) {
                                commInit = true;
                                if (comm.GetCommStatus() == 0) {
                                    if (comm.GetParameterStatus(1) == 0) {
                                        CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[1];
                                        elements[0] = new CommPacket.VvoStructElement("mode", "UBYTE");
                                        comm.GetDataStructG3(1, ref elements);
                                        // For example, a mode of 0 or 2 ends successfully without
                                        // a write.
                                        if (elements[0].GetDataByte == 1) {
                                            //locked
                                            state = states.deactivateSil;
                                        } else {
                                            state = states.doneOk;
                                        }
                                    } else {
                                        setError(arg.Dictionary.Text("104"));
                                    }
                                } else {
                                    setError(arg.Dictionary.Text("104"));
                                }
                            }
                        }
                        break;
                    case states.deactivateSil:
                        if (commInit) {
                            JobRequestData initData = new JobRequestData();
                            int mode = 2;
                            // With mode 2 the request becomes <req action="2" isHwExchange="1"/>.
                            initData.SpecificData = string.Format("<req action=\"{0}\" isHwExchange=\"1\"/>", mode);
                            commJobActivateSilP4 = new CommJobActivateSilP4(initData, commServer, arg.Context, arg.Variables, arg.ParameterList, transactions, arg.Dictionary);
                            commInit = false;
                        } else {
                            commJobActivateSilP4.DoJob();
                            if (commJobActivateSilP4.JobState == JobStates.done) {
                                if (commJobActivateSilP4.Success) {
                                    state = states.doneOk;
                                    commInit = true;
                                } else {
                                    ErrorText = arg.Dictionary.Text("104");
                                    state = states.doneError;
                                }
                            }
                        }
                        break;
                    case states.doneOk:
                        ProgressPc = 90d;
                        JobState = JobStates.done;
                        Success = true;
                        break;
                    case states.doneError:
                        JobState = JobStates.done;
                        break;
                }
            }

            void setError(string txt) {
                state = states.doneError;
                ErrorText = txt;
            }
        }

        /// <summary>
        /// Reads the protection flag and runs the authorization job in
        /// deactivateParameterProtection mode only when it reads 1; any other value ends
        /// successfully without a change.
        /// </summary>
        private class ParameterProtectionDeactivator : ComplexSequence {
            private enum states {
                notInitialized,
                checkAccessProtection,
                initAccessProtection,
                startStore,
                endStore,
                doneOk,
                doneError
            }
            private states state;
            private CommJobAuthorizationP3V2 commJobAuthorizationP3V2;

            public ParameterProtectionDeactivator(NetCommWrapper commServer, DtmMethodArgument arg, Transactions transactions, CsrHwExchange.DeviceIdentData deviceIdent)
                : base(commServer, arg, transactions, deviceIdent) {
                state = states.notInitialized;
                ProgressText = "";
            }

            public override void DoJobs() {
                base.DoJobs();
                switch (state) {
                    case states.notInitialized:
                        state = states.checkAccessProtection;
                        ProgressPc = 10d;
                        commInit = true;
                        break;
                    case states.checkAccessProtection:
                        if (commInit) {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameterG3(1, 798);
                            commInit = false;
                        } else {
                            if (comm.PollAsync()) {
                                commInit = true;
                                if (comm.GetCommStatus() == 0) {
                                    if (comm.GetParameterStatus(1) == 0) {
                                        CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[1];
                                        elements[0] = new CommPacket.VvoStructElement("mode", "UBYTE");
                                        comm.GetDataStructG3(1, ref elements);
                                        if (elements[0].GetDataByte == 1) {
                                            //locked
                                            state = states.initAccessProtection;
                                        } else {
                                            state = states.doneOk;
                                        }
                                    } else {
                                        setError(arg.Dictionary.Text("104"));
                                    }
                                } else {
                                    setError(arg.Dictionary.Text("104"));
                                }
                            }
                        }
                        break;
                    case states.initAccessProtection:
                        if (commInit) {
                            JobRequestData initData = new JobRequestData();
                            XmlDocument docTmp = new XmlDocument();
                            // The request carries only the mode; no PIN is sent for deactivation.
                            docTmp.LoadXml("<req mode=\"deactivateParameterProtection\"/>");
                            initData.SpecificData = docTmp.InnerXml;
                            commJobAuthorizationP3V2 = new CommJobAuthorizationP3V2(initData, commServer, arg.Context, arg.Variables, arg.ParameterList, transactions, arg.Dictionary);
                            ProgressPc = 20d;
                            commInit = false;
                        } else {
                            commJobAuthorizationP3V2.DoJob();
                            if (commJobAuthorizationP3V2.JobState == JobStates.done) {
                                if (commJobAuthorizationP3V2.Success) {
                                    state = states.doneOk;
                                    commInit = true;
                                } else {
                                    ErrorText = arg.Dictionary.Text("104");
                                    state = states.doneError;
                                }
                            }
                        }
                        break;
                    case states.doneOk:
                        ProgressPc = 90d;
                        JobState = JobStates.done;
                        Success = true;
                        break;
                    case states.doneError:
                        JobState = JobStates.done;
                        break;
                }
            }
            private void setError(string txt) {
                state = states.doneError;
                ErrorText = txt;
            }
        }

        /// <summary>
        /// Reads the protection flag and the serial number in one packet. If the flag is 0 it asks
        /// for a PIN, activates protection with it, and on success stores the PIN under the serial
        /// number in the client key storage. The PIN stays available through IPin for later
        /// sequences.
        /// </summary>
        private class ParameterProtectionActivator : ComplexSequence, IPin {
            private enum states {
                notInitialized,
                checkAccessProtection,
                getPin,
                initAccessProtection,
                startStore,
                endStore,
                doneOk,
                doneError
            }
            private states state;
            private CommJobAuthorizationP3V2 commJobAuthorizationP3V2;
            private string serialnumber;

            public string Pin { get; set; }

            public ParameterProtectionActivator(NetCommWrapper commServer, DtmMethodArgument arg, Transactions transactions, CsrHwExchange.DeviceIdentData deviceIdent)
                : base(commServer, arg, transactions, deviceIdent) {
                state = states.notInitialized;
                ProgressText = "";
            }

            public override void DoJobs() {
                base.DoJobs();
                switch (state) {
                    case states.notInitialized:
                        state = states.checkAccessProtection;
                        ProgressPc = 10d;
                        commInit = true;
                        break;
                    case states.checkAccessProtection:
                        if (commInit) {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameterG3(1, 798);
                            // Second slot of the same packet; its ULONG result is read below as
                            // the serial number.
                            comm.AddParameterG3(2, 1, 5);
                            commInit = false;
                        } else {
                            if (comm.PollAsync()) {
                                commInit = true;
                                if (comm.GetCommStatus() == 0) {
                                    if (comm.GetParameterStatus(1) == 0) {
                                        CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[1];
                                        elements[0] = new CommPacket.VvoStructElement("mode", "UBYTE");
                                        comm.GetDataStructG3(1, ref elements);
                                        if (elements[0].GetDataByte == 0) {
                                            //not locked
                                            state = states.getPin;
                                        } else {
                                            state = states.doneOk;
                                        }
                                        //also store serial for create local keystorage file instance later if successfull
                                        elements = new CommPacket.VvoStructElement[1];
                                        elements[0] = new CommPacket.VvoStructElement("mode", "ULONG");
                                        comm.GetDataStructG3(2, ref elements);
                                        serialnumber = elements[0].GetDataUInt32.ToString();
                                    } else {
                                        setError(arg.Dictionary.Text("104"));
                                    }
                                } else {
                                    setError(arg.Dictionary.Text("104"));
                                }
                            }
                        }
                        break;
                    // The modal dialog repeats until it gets an answer: null (cancel) ends with
                    // "cancel", and a six-character string that int.TryParse accepts moves on.
                    // Anything else, such as "12ab56" or "1234", leaves the state unchanged, so
                    // the next call shows the dialog again.
                    case states.getPin:

                        DeviceCodeInput dlg = new DeviceCodeInput(arg.Context.SystemGuiLabel, arg.Dictionary.Text("Ingo_sId_170125_103048"), arg.Dictionary.Text("KochT_sId_180627_090248"));
                        dlg.ShowDialog();
                        Pin = dlg.Pin;
                        if (Pin == null) {
                            setError("cancel");
                        } else if (Pin.Length == 6) {
                            int pinTest;
                            if (int.TryParse(Pin, out pinTest)) {
                                state = states.initAccessProtection;
                                commInit = true;
                            }
                        }
                        break;

                    case states.initAccessProtection:
                        if (commInit) {
                            JobRequestData initData = new JobRequestData();
                            XmlDocument docTmp = new XmlDocument();
                            docTmp.LoadXml("<req mode=\"activateParameterProtection\"/>");
                            // The new PIN travels to the authorization job as the newPinPw
                            // attribute.
                            docTmp.DocumentElement.SetAttribute("newPinPw", Pin);
                            initData.SpecificData = docTmp.InnerXml;
                            commJobAuthorizationP3V2 = new CommJobAuthorizationP3V2(initData, commServer, arg.Context, arg.Variables, arg.ParameterList, transactions, arg.Dictionary);
                            ProgressPc = 20d;
                            commInit = false;
                        } else {
                            commJobAuthorizationP3V2.DoJob();
                            if (commJobAuthorizationP3V2.JobState == JobStates.done) {
                                if (commJobAuthorizationP3V2.Success) {
                                    state = states.doneOk;
                                    commInit = true;

                                    // Only runs after the device accepted the PIN; the key storage
                                    // under the context's client path records it against the
                                    // serial number read earlier.
                                    KeyStorage myClientKeyStorage = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
                                    myClientKeyStorage.WriteDefaultUserPin(serialnumber, Pin);

                                } else {
                                    ErrorText = arg.Dictionary.Text("104");
                                    state = states.doneError;
                                }
                            }
                        }
                        break;
                    case states.doneOk:
                        ProgressPc = 90d;
                        JobState = JobStates.done;
                        Success = true;
                        break;
                    case states.doneError:
                        JobState = JobStates.done;
                        break;
                }
            }

            void setError(string txt) {
                state = states.doneError;
                ErrorText = txt;
            }
        }

        /// <summary>
        /// Unlocks SIL with locking action 1000 and the PIN handed in through IPin; it has no
        /// dialog of its own, so it depends on an earlier sequence having supplied Pin. Progress
        /// starts at 0 because the first state does not set it.
        /// </summary>
        private class UnlockSil : ComplexSequence, IPin {
            private CommJobLockingP4 commJobLockingP4;
            private enum states {
                notInitialized,
                unlock,
                doneOk,
                doneError
            }
            private states state;

            public string Pin { get; set; }

            public UnlockSil(NetCommWrapper commServer, DtmMethodArgument arg, Transactions transactions, CsrHwExchange.DeviceIdentData deviceIdent) : base(commServer, arg, transactions, deviceIdent) {
                state = states.notInitialized;
                ProgressText = "";
            }

            public override void DoJobs() {
                base.DoJobs();
                switch (state) {
                    case states.notInitialized:
                        state = states.unlock;
                        commInit = true;
                        break;
                    case states.unlock:
                        if (commInit) {
                            int action = 1000;
                            JobRequestData initData = new JobRequestData();
                            XmlDocument docTmp = new XmlDocument();
                            docTmp.LoadXml("<req/>");
                            //write received Pin to database xml document
                            docTmp.DocumentElement.SetAttribute("action", action.ToString());
                            // Pin is whatever the outer job passed in before the first DoJobs
                            // call.
                            docTmp.DocumentElement.SetAttribute("pin", Pin);
                            initData.SpecificData = docTmp.InnerXml;
                            commJobLockingP4 = new CommJobLockingP4(initData, commServer, arg.Context, arg.Variables, arg.ParameterList, transactions, arg.Dictionary);
                            ProgressPc = 20d;
                            commInit = false;
                        } else {
                            commJobLockingP4.DoJob();
                            if (commJobLockingP4.JobState == JobStates.done) {
                                if (commJobLockingP4.Success) {
                                    state = states.doneOk;
                                    commInit = true;
                                } else {
                                    ErrorText = arg.Dictionary.Text("104");
                                    state = states.doneError;
                                }
                            }
                        }
                        break;
                    case states.doneOk:
                        ProgressPc = 90d;
                        JobState = JobStates.done;
                        Success = true;
                        break;
                    case states.doneError:
                        JobState = JobStates.done;
                        break;
                }
            }
        }

        /// <summary>
        /// Locks the device for SIL verification in four stages: get a PIN (asking only if none was
        /// handed in), run locking action 5 with the PIN, run the hardware verification job and
        /// keep its result, then run locking action 7. A failure in any stage ends in doneError
        /// with the generic text.
        /// </summary>
        private class LockForSilVerify : ComplexSequence, IPin {
            private CommJobLockingP4 commJobLockingP4;
            private CommJobHwVerifyP3Sil commJobHwVerify;
            private enum states {
                notInitialized,
                getPin,
                lockForVerify,
                readVerifyParameter,
                lockSil,
                doneOk,
                doneError
            }
            private states state;
            public CsrHwExchangeSil SilVerifyData { get; private set; }
            public string Pin { get; set; }

            public LockForSilVerify(NetCommWrapper commServer, DtmMethodArgument arg, Transactions transactions, CsrHwExchange.DeviceIdentData deviceIdent) : base(commServer, arg, transactions, deviceIdent) {
                state = states.notInitialized;
                ProgressText = "";
                Pin = null;
            }

            public override void DoJobs() {
                base.DoJobs();
                switch (state) {
                    case states.notInitialized:
                        // A PIN handed in from an earlier sequence skips the dialog.
                        if (string.IsNullOrEmpty(Pin)) {
                            state = states.getPin;
                        } else {
                            state = states.lockForVerify;
                        }
                        commInit = true;
                        break;
                    case states.getPin:
                        DeviceCodeInput dlg = new DeviceCodeInput(arg.Context.SystemGuiLabel, arg.Dictionary.Text("Ingo_sId_170125_103048"), arg.Dictionary.Text("KochT_sId_180627_090248"));
                        dlg.ShowDialog();
                        Pin = dlg.Pin;
                        if (Pin == null) {
                            // On cancel the state goes straight to doneError with ErrorText set
                            // to "cancel".
                            ErrorText = "cancel";
                            state = states.doneError;
                        } else if (Pin.Length == 6) {
                            int pinTest;
                            if (int.TryParse(Pin, out pinTest)) {
                                state = states.lockForVerify;
                                commInit = true;
                            }
                        }
                        break;
                    case states.lockForVerify:
                        if (commInit) {
                            // Locking action 5 carries the PIN and the hwExchange flag.
                            int action = 5;
                            JobRequestData initData = new JobRequestData();
                            XmlDocument docTmp = new XmlDocument();
                            docTmp.LoadXml("<req/>");
                            //write received Pin to database xml document
                            docTmp.DocumentElement.SetAttribute("action", action.ToString());
                            docTmp.DocumentElement.SetAttribute("pin", Pin);
                            docTmp.DocumentElement.SetAttribute("hwExchange", "1");
                            initData.SpecificData = docTmp.InnerXml;
                            commJobLockingP4 = new CommJobLockingP4(initData, commServer, arg.Context, arg.Variables, arg.ParameterList, transactions, arg.Dictionary);
                            ProgressPc = 20d;
                            commInit = false;
                        } else {
                            commJobLockingP4.DoJob();
                            if (commJobLockingP4.JobState == JobStates.done) {
                                if (commJobLockingP4.Success) {
                                    state = states.readVerifyParameter;
                                    commInit = true;
                                } else {
                                    ErrorText = arg.Dictionary.Text("104");
                                    state = states.doneError;
                                }
                            }
                        }
                        break;
                    case states.readVerifyParameter:
                        if (commInit) {
                            JobRequestData initData = new JobRequestData();
                            XmlDocument docTmp = new XmlDocument();
                            docTmp.LoadXml("<req/>");
                            initData.SpecificData = docTmp.InnerXml;
                            // The verification job gets an empty request.
                            commJobHwVerify = new CommJobHwVerifyP3Sil(initData, commServer, arg.Context, arg.Variables, arg.ParameterList, transactions, arg.Dictionary);
                            commInit = false;
                        } else {
                            commJobHwVerify.DoJob();
                            if (commJobHwVerify.JobState == JobStates.done) {
                                if (commJobHwVerify.Success) {
                                    // save result for common communication loop
                                    CommServiceResult commServiceResult = new CommServiceResult();
                                    commJobHwVerify.GetSpecificData(ref commServiceResult);
                                    SilVerifyData = commServiceResult.SpecificData as CsrHwExchangeSil;
                                    state = states.lockSil;
                                    commInit = true;
                                } else {
                                    ErrorText = arg.Dictionary.Text("104");
                                    state = states.doneError;
                                }
                            }
                        }
                        break;
                    case states.lockSil:
                        if (commInit) {
                            // The final locking action 7 sends no PIN, only the hwExchange flag.
                            int action = 7;
                            JobRequestData initData = new JobRequestData();
                            XmlDocument docTmp = new XmlDocument();
                            docTmp.LoadXml("<req/>");
                            docTmp.DocumentElement.SetAttribute("action", action.ToString());
                            docTmp.DocumentElement.SetAttribute("hwExchange", "1");
                            initData.SpecificData = docTmp.InnerXml;
                            commJobLockingP4 = new CommJobLockingP4(initData, commServer, arg.Context, arg.Variables, arg.ParameterList, transactions, arg.Dictionary);
                            ProgressPc = 20d;
                            commInit = false;
                        } else {
                            commJobLockingP4.DoJob();
                            if (commJobLockingP4.JobState == JobStates.done) {
                                if (commJobLockingP4.Success) {
                                    state = states.doneOk;
                                    commInit = true;
                                } else {
                                    ErrorText = arg.Dictionary.Text("104");
                                    state = states.doneError;
                                }
                            }
                        }
                        break;
                    // The outer job copies SilVerifyData and Pin only after it sees done with
                    // empty ErrorText.
                    case states.doneOk:
                        ProgressPc = 90d;
                        JobState = JobStates.done;
                        Success = true;
                        break;
                    case states.doneError:
                        JobState = JobStates.done;
                        break;
                }
            }
        }

        #endregion ***** Complex HW-Exchange Sequence Handling ***************************************************

        #region ************** IEC60770-1 sequences *************************************************************

        /// <summary>
        /// Base for simple sequences. The sqStates order is the step order, since the default
        /// handlers advance with state++. Subclasses override only the steps they need, and the
        /// rest pass straight through. ready is terminal: DoJob has no case for it, so further
        /// calls do nothing.
        /// </summary>
        private class sequence {
            public enum sqStates {
                notStarted,
                getUnitReq,
                getUnitResp,
                getInput,
                dnActionReq,
                dnActionResp,
                checkReq,
                checkResp,
                ready
            };
            /// <summary>
            /// Polled by the outer job; ready together with errorText decides success or failure.
            /// </summary>
            public sqStates state;

            /// <summary>
            /// Progress text shown by the outer job while this sequence runs.
            /// </summary>
            public string Text = null;

            protected XmlElement seqNode;
            protected CommPacket comm;
            protected NetCommWrapper commServer;
            protected DtmMethodArgument arg;
            protected string textAttr;
            /// <summary>
            /// An empty string means success; the outer job compares it with "".
            /// </summary>
            public string errorText;

            /// <summary>
            /// Builds only the reset and profile-calibration sequences; every other type gives
            /// null, which the caller skips.
            /// </summary>
            public static sequence NewSequence(XmlElement xe, SequenceTypes t, NetCommWrapper commServer, DtmMethodArgument arg, CsrHwExchange.DeviceIdentData deviceIdent) {
                switch (t) {
                    case SequenceTypes.reset:
                        return new sequenceReset(xe, commServer, arg);
                    case SequenceTypes.profileCalibrationAction:
                        return new sequenceProfileCalibrationAction(xe, commServer, arg, deviceIdent);
                }
                return null;
            }

            /// <summary>
            /// Language selection mirrors the outer job: "1031" chooses textDE.
            /// </summary>
            public sequence(XmlElement xe, NetCommWrapper commServer, DtmMethodArgument arg) {
                this.arg = arg;
                seqNode = xe;
                this.commServer = commServer;
                state = sqStates.notStarted;
                textAttr = "textEN";
                if (arg.Context.LanguageId == "1031") textAttr = "textDE";
                errorText = "";
            }

            /// <summary>
            /// Runs exactly one handler per call and always returns true; completion is read from
            /// state, not from the return value.
            /// </summary>
            public bool DoJob() {
                switch (state) {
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

            /// <summary>
            /// Jumps straight to ready so the outer job sees completion with non-empty error text.
            /// </summary>
            protected void setError(string txt) {
                errorText = txt;
                state = sqStates.ready;
            }

            /// <summary>
            /// If the node asks for a user message, a Yes/No question is shown first. Answering No
            /// jumps to ready with empty errorText, which the outer job counts as success, so the
            /// action is skipped without an error.
            /// </summary>
            protected virtual void doStart() {
                state++;
                if (seqNode != null) {
                    if (seqNode.GetAttribute("userMessage") == "1") {
                        DialogResult answ = arg.Context.SpecificFunctionContext.FdtQuestionBox(seqNode.GetAttribute(textAttr), MessageBoxButtons.YesNo);
                        if (answ == DialogResult.No) state = sqStates.ready;
                    }
                }
            }

            /// <summary>
            /// Default steps only advance, letting a subclass leave out unit reading, input and so
            /// on.
            /// </summary>
            protected virtual void doGetUnitReq() {
                state++;
            }

            protected virtual void doGetUnitResp() {
                state++;
            }

            protected virtual void doGetInput() {
                state++;
            }

            protected virtual void doDnActionReq() {
                state++;
            }

            protected virtual void doDnActionResp() {
                state++;
            }

            protected virtual void doCheckReq() {
                state++;
            }

            protected virtual void doCheckResp() {
                state++;
            }
        }

        /// <summary>
        /// Writes a reset command byte to resetIdx, waits at least 10 seconds, then reads the same
        /// index until it returns 0 or the read itself reports a parameter error.
        /// </summary>
        private class sequenceReset : sequence {
            private int resetIdx;
            /// <summary>
            /// Wait time in seconds, raised to 10 when smaller.
            /// </summary>
            private int resetWaitTime;
            private int resetType;
            /// <summary>
            /// Deadline as an OLE automation date (days as a double); set to 0 once the first check
            /// is issued.
            /// </summary>
            private double waitTime;

            /// <summary>
            /// Reads index, wait time and command byte from the resetIndex, waitTime and command
            /// attributes.
            /// </summary>
            public sequenceReset(XmlElement xe, NetCommWrapper commServer, DtmMethodArgument arg) : base(xe, commServer, arg) {
                resetIdx = DtmMethodsBase.IntParse(seqNode.GetAttribute("resetIndex"));
                resetWaitTime = DtmMethodsBase.IntParse(seqNode.GetAttribute("waitTime"));
                resetType = DtmMethodsBase.IntParse(seqNode.GetAttribute("command"));
                Text = arg.Dictionary.Text("3315");
            }
            /// <summary>
            /// Takes the values directly instead of reading them from XML attributes.
            /// </summary>
            public sequenceReset(XmlElement xe, NetCommWrapper commServer, DtmMethodArgument arg, int waitTime, int resetIdx, int resetType)
                : base(xe, commServer, arg) {
                this.resetIdx = resetIdx;
                this.resetWaitTime = waitTime;
                this.resetType = resetType;
                Text = arg.Dictionary.Text("3315");
            }

            /// <summary>
            /// Only the write step is overridden among the early steps, so the unit and input steps
            /// pass straight through.
            /// </summary>
            protected override void doDnActionReq() {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameterG3(1, resetIdx);

                CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[1];
                elements[0] = new CommPacket.VvoStructElement("reset", "UBYTE", resetType);
                comm.SetDataStructG3(1, ref elements);
                state++;

            }

            /// <summary>
            /// The waiting period starts once the write has succeeded. For example, a waitTime of 4
            /// gives a 10-second wait, and 25 gives 25 seconds.
            /// </summary>
            protected override void doDnActionResp() {
                if (comm.PollAsync()) {
                    if (comm.GetCommStatus() == 0) {
                        state = sqStates.checkReq;
                        int timeout = resetWaitTime;
                        if (timeout < 10) timeout = 10;
                        waitTime = DateTime.Now.AddSeconds(timeout).ToOADate();
                    } else {
                        setError(arg.Dictionary.Text("104"));
                    }
                }
            }

            /// <summary>
            /// Called on every tick; no packet is sent until the deadline has passed.
            /// </summary>
            protected override void doCheckReq() {
                if (DateTime.Now.ToOADate() > waitTime) {
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, resetIdx);
                    state++;
                    // Clearing the deadline makes later returns from checkResp re-read at once.
                    // For example, a reset byte still nonzero sends the state back here, and the
                    // next call issues a new read immediately.
                    waitTime = 0;
                }
            }

            /// <summary>
            /// A reset byte of 0 finishes; a nonzero byte loops back to checkReq. A failed read of
            /// the parameter itself also counts as finished, while a failed packet is an error.
            /// </summary>
            protected override void doCheckResp() {
                if (comm.PollAsync()) {
                    if (comm.GetCommStatus() == 0) {
                        if (comm.GetParameterStatus(1) == 0) {
                            CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[1];
                            elements[0] = new CommPacket.VvoStructElement("reset", "UBYTE");
                            comm.GetDataStructG3(1, ref elements);
                            if (elements[0].GetDataByte == 0) {
                                //device has finished reset
                                state++;
                            } else {
                                state = sqStates.checkReq;
                            }
                        } else {
                            //field device reconnects
                            state++;
                        }
                    } else {
                        setError(arg.Dictionary.Text("104"));
                    }
                }
            }
        }

        /// <summary>
        /// Reads the device's unit, asks the user for a distance, writes the command byte and the
        /// distance to vvo3Index, then reads the same index until the command byte returns 0.
        /// </summary>
        private class sequenceProfileCalibrationAction : sequence {
            /// <summary>
            /// Set from the distance attribute if present, but always replaced by the dialog value
            /// in doGetInput.
            /// </summary>
            protected float distance;

            /// <summary>
            /// Unit code shown in the dialog; the shown code sets it equal to deviceUnit.
            /// </summary>
            protected int distanceUnit;
            protected int deviceUnit;
            protected int command;
            /// <summary>
            /// Taken from the resetIndex attribute, like the reset sequence's index.
            /// </summary>
            protected int vvo3Index;
            private CsrHwExchange.DeviceIdentData deviceIdent;

            public sequenceProfileCalibrationAction(XmlElement xe, NetCommWrapper commServer, DtmMethodArgument arg, CsrHwExchange.DeviceIdentData deviceIdent)
                : base(xe, commServer, arg) {
                    this.deviceIdent = deviceIdent;
                command = DtmMethodsBase.IntParse(xe.GetAttribute("command"));
                vvo3Index = DtmMethodsBase.IntParse(xe.GetAttribute("resetIndex"));
                // Values above 255 become 0 so the later byte cast cannot wrap; for example,
                // command 300 is sent as 0.
                if (command > 255) command = 0;
                Text = arg.Dictionary.Text("178");
                if (xe.Attributes.GetNamedItem("distance") != null) {
                    distance = DtmMethodsBase.FloatParse(xe.GetAttribute("distance"));
                }
            }

            protected override void doGetUnitReq() {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameterG3(1, 146); // dri_sens unittable index

                state++;
            }

            /// <summary>
            /// The reply has two UWORDs; only the first is used as the distance unit.
            /// </summary>
            protected override void doGetUnitResp() {
                if (comm.PollAsync()) {
                    if (comm.GetCommStatus() == 0) {

                        CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[2];
                        elements[0] = new CommPacket.VvoStructElement("dist", "UWORD");
                        elements[1] = new CommPacket.VvoStructElement("temp", "UWORD");
                        comm.GetDataStructG3(1, ref elements);
                        deviceUnit = elements[0].GetDataUInt16;
                        distanceUnit = deviceUnit;
                        state++;
                    } else {
                        setError(arg.Dictionary.Text("104"));
                    }
                }
            }

            /// <summary>
            /// The unit table chosen earlier from the bus type (HART or PB) supplies the unit name
            /// and the conversion. The dialog value is converted from distanceUnit to deviceUnit,
            /// which the shown code sets to the same value.
            /// </summary>
            protected override void doGetInput() {
                UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);

                DistanceInput dlg = new DistanceInput(arg.Context.SystemGuiLabel, arg.Dictionary.Text("lukas_sId_344"), unitList.Unit(distanceUnit));
                dlg.ShowDialog();
                distance = (float)unitList.ConvertUnit(dlg.Distance, distanceUnit, deviceUnit);
                state++;
            }

            /// <summary>
            /// Element order must be the command byte followed by the FLOAT distance, matching the
            /// layout read back in doCheckResp.
            /// </summary>
            protected override void doDnActionReq() {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameterG3(1, vvo3Index);

                CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[2];
                elements[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)command);
                elements[1] = new CommPacket.VvoStructElement("distance", "FLOAT", distance);
                comm.SetDataStructG3(1, ref elements);
                state++;

            }

            protected override void doDnActionResp() {
                if (comm.PollAsync()) {
                    if (comm.GetCommStatus() == 0) {
                        state++;
                    } else {
                        setError(arg.Dictionary.Text("104"));
                    }
                }
            }

            /// <summary>
            /// Unlike the reset sequence there is no delay, so the index is read again on the very
            /// next call after each nonzero answer.
            /// </summary>
            protected override void doCheckReq() {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameterG3(1, vvo3Index);
                state++;
            }

            /// <summary>
            /// A command byte of 0 marks the action as finished; any other value loops back to
            /// another read.
            /// </summary>
            protected override void doCheckResp() {
                if (comm.PollAsync()) {
                    if (comm.GetCommStatus() == 0) {
                        CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[2];
                        elements[0] = new CommPacket.VvoStructElement("cmd", "UBYTE");
                        elements[1] = new CommPacket.VvoStructElement("distance", "FLOAT");
                        comm.GetDataStructG3(1, ref elements);
                        if (elements[0].GetDataByte == 0) {
                            //device has finished
                            state = sqStates.ready;
                        } else {
                            state = sqStates.checkReq;
                        }
                    } else {
                        setError(arg.Dictionary.Text("104"));
                    }
                }
            }
        }

        #endregion
    }
}
