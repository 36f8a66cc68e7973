/*
 * Runs false-signal commands on a device as a state machine in which each DoJob call moves through
 * at most one state and returns true once the job ends, whether it succeeded or failed. It first
 * reads the device unit. For a single command it then sends that command and polls the control
 * status until the device is no longer busy. For a false-echo download it runs a loader to read
 * the device's manual false-echo list, then brings that list in line with the echoes given through
 * SetEchoDataForDownload by editing, deleting and adding one packet at a time. The remaining
 * classes build named, typed element arrays that are sent or read through CommPacket.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Threading;
using System.Security;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using System.ComponentModel.Design;

namespace ZALVAREN.EddDtmSuite.Runtime.CommJobs
    {
    /// <summary>
    /// All progress lives in fields and the done state does nothing, so an instance serves one
    /// request; the caller keeps calling DoJob until it returns true, then reads CommStatus or
    /// GetSpecificData.
    /// </summary>
    public class CommJobFalseSignalManagerPuls : CommJob
        {
        /// <summary>
        /// The single-command path runs unit, waitUnit, command, waitCommand, checkStatus and
        /// waitCheckStatus, then optionally addEcho and waitAddEcho. The download path goes from
        /// command to falseEchosUpload and editFalseEcho, then through the edit, delete and add
        /// check phases, each packet followed by waitFalseEcho and the manual status wait.
        /// </summary>
        private enum States
            {
            unit,             // get device unit
            waitUnit,         // wait for device unit
            command,          // send command
            waitCommand,      // wait for command
            checkStatus,      // check the op mode
            waitCheckStatus,  // wait for op mode
            checkStatusManual, // check the op mode
            waitCheckStatusManual, // wait for op mode
            uploadEcho,       // upload manual false echo
            waitUploadEcho,   // wait for upload end
            addEcho,          // add manual false echo
            waitAddEcho,      // wait for end
            falseEchosUpload, // upload the manual false echoes
            editFalseEcho,    // edit the false echo
            checkEditFalseEcho,  // check for editing false echo
            checkDeleteFalseEcho, // check for deleting false echo
            checkAddFalseEcho,    // check for adding false echo
            waitFalseEcho,   // wait for false echo to finish
            done              // done
            }

        /// <summary>
        /// Each value is cast to byte and sent as the "cmd" UBYTE element of a download packet;
        /// when the request is a false-echo download, the constructor uses EditManualFalseEcho
        /// whatever FalseSignalAction holds.
        /// </summary>
        internal enum falseSignalCmdsPuls
            {
            CreateFalseSignal = 0x02,
            DeleteFalseSignal = 0x03,
            ExtendFalseSignal = 0x04,
            DeleteRegion = 0x09,
            AddManualFalseEcho = 0x05,
            EditManualFalseEcho = 0x06, //Puls only (3)
            DeleteManualFalseEcho = 0x07,
            DeleteAllManualFalseEchos = 0x08,
            PrepareManualListTransmission = 0x0d,
            } 

        private States state;
        /// <summary>
        /// Set in the constructor; editFalseEcho switches it to DeleteAllManualFalseEchos for older
        /// firmware that holds unmatched device echoes.
        /// </summary>
        private falseSignalCmdsPuls action;
        private CommPacket comm;
        private RequestEchoCurvesP3 requestData;
        /// <summary>
        /// Status of the last finished packet, where 0 means success; it is copied from the loader
        /// after the upload and set to 128 when the device reports a nonzero error byte.
        /// </summary>
        public int CommStatus;
        /// <summary>
        /// Unit code read in waitUnit; request distances are converted into this unit before they
        /// are sent.
        /// </summary>
        private int deviceUnit;
        private DtmContext context;
        private InstanceVariables devData;
        FalseSignalsDataP3 downloadEchos;
        /// <summary>
        /// Index of the next download echo in the add-all loop (addEcho and waitAddEcho), kept
        /// apart from the sync cursor dnEchoNo.
        /// </summary>
        private int echoNo;
        /// <summary>
        /// Cursor shared by the edit, delete and add phases of the sync; each phase rescans from
        /// it, and it is reset to 0 when a phase ends.
        /// </summary>
        private int dnEchoNo;
        /// <summary>
        /// One flag per download echo: false means a device echo with the same ID differs and needs
        /// an edit packet; it is set to true once that packet is sent.
        /// </summary>
        private bool[] EditEchoDnList;
        /// <summary>
        /// One flag per uploaded device echo: true once a download echo with the same ID is found;
        /// entries still false get a delete packet.
        /// </summary>
        private bool[] UsedFalseEchoList;
        /// <summary>
        /// One flag per download echo: true once a device echo with the same ID is found; entries
        /// still false get an add packet.
        /// </summary>
        private bool[] UsedFalseEchoDnList;
        /// <summary>
        /// The command whose completion waitCheckStatus judges; it decides whether the add-all loop
        /// follows.
        /// </summary>
        falseSignalCmdsPuls checkCmd;
        private CommJobFalseEchoLoaderP3 falseEchoUpload;
        private FalseEchoUpload[] falseEchoList;
        /// <summary>
        /// Created in the command state and checked while polling the status, so it measures from
        /// that point and is not restarted for each sync packet.
        /// </summary>
        CommJob.TimeoutCheck timeout;
        Parameters parList;
        Transactions transactionsList;
        JobRequestData initData;
        /// <summary>
        /// Names the sync phase ("edit", "delete" or "add") that waitCheckStatusManual returns to
        /// after a packet completes.
        /// </summary>
        string stateStr = "";

        /// <summary>
        /// downloadEchos stays null until SetEchoDataForDownload is called; that call must come
        /// before DoJob reaches falseEchosUpload or addEcho, because both read its count.
        /// </summary>
        public CommJobFalseSignalManagerPuls(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, DtmContext context, Parameters parList, Transactions transactionsList, Text.TextProvider dictionary)
            : base(initData, commServer, dictionary)
            {
            this.initData = initData;
            this.devData = devData;
            this.context = context;
            // The request arrives as XML in SpecificData; its FalseEchosDownload,
            // FalseSignalAction, distances and UnitCode drive the command state.
            requestData = RequestEchoCurvesP3.DeSerializeXml(initData.SpecificData);
            this.commServer = commServer;
            this.transactionsList = transactionsList;
            this.parList = parList;
            if (requestData.FalseEchosDownload)
                {
                action = falseSignalCmdsPuls.EditManualFalseEcho;
                }
            else
                {
                action = (falseSignalCmdsPuls)requestData.FalseSignalAction;
                }
            echoNo = 0;
            dnEchoNo = 0;
            state = States.unit;
            downloadEchos = null;
            }

        public void SetEchoDataForDownload(FalseSignalsDataP3 echos)
            {
            downloadEchos = echos;
            }

        /// <summary>
        /// Waiting states return false until PollAsync reports the packet complete, so the caller
        /// must keep calling. A failed packet returns true with CommStatus holding the nonzero
        /// status.
        /// </summary>
        public bool DoJob()
            {
            CommPacket.VvoStructElement[] input = null;
            bool retval = false; // return value
            // Rebuilt on every call from the device type's unit table; it converts the request
            // distances and maps deviceUnit to a HART unit code.
            UnitList UL = new UnitList(context.TypeData.UnitTableSelection);
            switch (state)
                {
                case States.unit:
                    // Command 75 for unit
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.Predefined, context.DeviceTypeId)); // page no
                    state = States.waitUnit;
                    break;

                // The reply's first element is read as the UWORD "dev". A failed status ends the
                // job with retval true while state stays waitUnit.
                case States.waitUnit:
                    if (comm.PollAsync()) // command ready
                        {
                        CommStatus = comm.GetCommStatus();
                        if (CommStatus == 0) // success
                            {
                            input = new CommPacket.VvoStructElement[1];
                            input[0] = new CommPacket.VvoStructElement("dev", "UWORD");
                            comm.GetDataStructG3(1, ref input, false);
                            deviceUnit = input[0].GetDataUInt16;
                            state = States.command;
                            }
                        else retval = true;
                        }
                    break;

                // ExtendFalseSignal and CreateFalseSignal send cmd and distance to
                // FalseEchoControl. DeleteFalseSignal and DeleteAllManualFalseEchos send only cmd
                // to Application. DeleteRegion sends a start and end range to FalseEchos.
                // Distances are converted from the request's UnitCode to deviceUnit.
                case States.command:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    switch (action)
                        {
                        case falseSignalCmdsPuls.ExtendFalseSignal:
                            comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoControl, context.DeviceTypeId)); // page no
                            input = new CommPacket.VvoStructElement[2];
                            input[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)falseSignalCmdsPuls.ExtendFalseSignal);
                            input[1] = new CommPacket.VvoStructElement("distance", "FLOAT", (float)UL.ConvertUnit(requestData.FalseSignalFunctionDistance, requestData.UnitCode, deviceUnit));
                            break;

                        case falseSignalCmdsPuls.CreateFalseSignal:
                            comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoControl, context.DeviceTypeId)); // page no
                            input = new CommPacket.VvoStructElement[2];
                            input[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)falseSignalCmdsPuls.CreateFalseSignal);
                            input[1] = new CommPacket.VvoStructElement("distance", "FLOAT", (float)UL.ConvertUnit(requestData.FalseSignalFunctionDistance, requestData.UnitCode, deviceUnit));
                            break;

                        case falseSignalCmdsPuls.DeleteFalseSignal:
                            comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.Application, context.DeviceTypeId)); // page no
                            input = new CommPacket.VvoStructElement[1];
                            input[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)falseSignalCmdsPuls.DeleteFalseSignal);
                            break;

                        case falseSignalCmdsPuls.DeleteRegion:
                            comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchos, context.DeviceTypeId)); // page no
                            input = new CommPacket.VvoStructElement[3];
                            input[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)falseSignalCmdsPuls.DeleteRegion);
                            input[1] = new CommPacket.VvoStructElement("start", "FLOAT", (float)UL.ConvertUnit(requestData.FalseSignalFunctionRangeFrom, requestData.UnitCode, deviceUnit));
                            input[2] = new CommPacket.VvoStructElement("end", "FLOAT", (float)UL.ConvertUnit(requestData.FalseSignalFunctionRangeTo, requestData.UnitCode, deviceUnit));
                            break;

                        case falseSignalCmdsPuls.DeleteAllManualFalseEchos:
                            comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.Application, context.DeviceTypeId)); // page no
                            input = new CommPacket.VvoStructElement[1];
                            input[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)falseSignalCmdsPuls.DeleteAllManualFalseEchos);
                            break;

                        // This action sends no packet here; it creates the loader that reads the
                        // device's manual list, and the packet opened above is not sent.
                        case falseSignalCmdsPuls.EditManualFalseEcho:
                            falseEchoUpload = new CommJobFalseEchoLoaderP3(initData, commServer, devData, context, parList, transactionsList, dictionary);
                            state = States.falseEchosUpload;
                            break;
                        }

                    // Only the non-edit actions send their packet; checkCmd records which command
                    // the status poll is checking.
                    if (action == falseSignalCmdsPuls.EditManualFalseEcho)
                        {
                        state = States.falseEchosUpload;
                        }
                    else
                        {
                        checkCmd = action;
                        comm.SetDataStructG3(1, ref input);
                        state = States.waitCommand;
                        }
                    
                    // Reached both on the first pass and when editFalseEcho falls back to
                    // DeleteAllManualFalseEchos, which creates a new timeout.
                    timeout = new CommJob.TimeoutCheck(60);
                    break;

                case States.falseEchosUpload:
                    // The loader's own DoJob advances one step per call here, until it reports
                    // that it has finished.
                    if (falseEchoUpload.DoJob())
                        {
                        // A list the loader could not read to its end ends the job with the
                        // loader's status instead of syncing against it.
                        CommStatus = falseEchoUpload.CommStatus;
                        retval = CommStatus != (int)NetCommWrapper.VVOCommState.OK;
                        falseEchoList = falseEchoUpload.Echos;
                        // The flag arrays are sized here: two have one entry per download echo and
                        // one has an entry per uploaded echo, and all start false.
                        EditEchoDnList = new bool[downloadEchos.FalseSignalsCount];
                        UsedFalseEchoList = new bool[falseEchoList.Length];
                        UsedFalseEchoDnList = new bool[downloadEchos.FalseSignalsCount];
                        state = retval ? States.done : States.editFalseEcho;
                        }
                    break;

                // Pairs each download echo with an uploaded one by ID. The uploaded begin and end
                // are converted from the device's HART unit to unit 45, and both sides are
                // compared as text with three decimals, so very small differences count as equal.
                // For example, 2.0004 and 2.0001 both give "2.000" and need no edit. A differing
                // amplitude also marks an edit.
                case States.editFalseEcho:
                    for (int echoIndex = dnEchoNo; echoIndex < downloadEchos.FalseSignalsCount; echoIndex++)
                        {
                        // Starts true, so a download echo whose ID matches no device echo is never
                        // edited; it is added later through UsedFalseEchoDnList.
                        EditEchoDnList[echoIndex] = true;
                        for(int uploadIndex=0; uploadIndex < falseEchoList.Length; uploadIndex++)
                            {
                            if(downloadEchos.FalseSignalDataP3[echoIndex].IdNr == falseEchoList[uploadIndex].ManualFalseEchoID)
                                {
                                UnitList UnitConverter = new UnitList(context.TypeData.UnitTableSelection);
                                // The device unit here comes from devData's DeviceUnit variable
                                // rather than from deviceUnit.
                                int hartUnit = UnitConverter.GetHartUnit(devData.Variables["DeviceUnit"].ValueInt);
                                string uploadBegin = UnitConversionTable.ConvertUnit(falseEchoList[uploadIndex].ManualFalseEchoBeginning, hartUnit, 45, null).ToString("0.000");
                                string uploadEnd = UnitConversionTable.ConvertUnit(falseEchoList[uploadIndex].ManualFalseEchoEnding, hartUnit, 45, null).ToString("0.000");
                                if (downloadEchos.FalseSignalDataP3[echoIndex].Begin.ToString("0.000") != uploadBegin ||
                                        downloadEchos.FalseSignalDataP3[echoIndex].End.ToString("0.000") != uploadEnd ||
                                            downloadEchos.FalseSignalDataP3[echoIndex].Amplitude != falseEchoList[uploadIndex].ManualFalseEchoAmplitude)
                                    {
                                    EditEchoDnList[echoIndex] = false;
                                    }
                                // A match marks both sides, and the break means only the first
                                // uploaded echo with this ID is used.
                                UsedFalseEchoList[uploadIndex] = true;
                                UsedFalseEchoDnList[echoIndex] = true;
                                break;
                                }
                            }
                        }
                    // For example, with download IDs 1, 2 and 5 and uploaded IDs 1 and 3: ID 1 is
                    // edited only if it differs, uploaded ID 3 stays unused and is deleted, and
                    // download IDs 2 and 5 stay unmatched and are added.
                    bool needsToDelete = false;
                    for (int uploadIndex = dnEchoNo; uploadIndex < falseEchoList.Length; uploadIndex++)
                        {
                        if (UsedFalseEchoList[uploadIndex] == false)
                            {
                            needsToDelete = true;
                            break;
                            }
                        }
                    DeviceVersionInfo DD_VERSION = new DeviceVersionInfo(devData.GetVariable("FirmwareVersion").ValueStr,true);
                    if (((DD_VERSION.Composite == new DeviceVersionInfo(4,4,0,0).Composite) && 
                            (devData.GetVariable("BuildNumber").ValueInt >= 4)) || 
                                (DD_VERSION.Composite > new DeviceVersionInfo(4,4,0,0).Composite)) 
                        state = States.checkEditFalseEcho;
                    else if(needsToDelete)
                        {
                        action = falseSignalCmdsPuls.DeleteAllManualFalseEchos;
                        state = States.command;
                        }
                    else state = States.checkEditFalseEcho;

                    break;

                // Finds the next download echo flagged for edit, starting at dnEchoNo, and sends
                // an edit to FalseEchoDetails. The packet carries the ID, the range converted from
                // unit 45 to the device's HART unit, and the amplitude.
                case States.checkEditFalseEcho:
                    stateStr = "edit";
                    if (EditEchoDnList.Length > 0)
                        {
                        for (int echoIndex = dnEchoNo; echoIndex < downloadEchos.FalseSignalsCount; echoIndex++)
                            {
                            if (EditEchoDnList[echoIndex] == false)
                                {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoDetails, context.DeviceTypeId));
                                input = new CommPacket.VvoStructElement[5];
                                input[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)CommJobFalseSignalManagerPuls.falseSignalCmdsPuls.EditManualFalseEcho);
                                input[1] = new CommPacket.VvoStructElement("id", "UBYTE", (byte)downloadEchos.FalseSignalDataP3[echoIndex].IdNr);
                                input[2] = new CommPacket.VvoStructElement("start", "FLOAT", (float)UnitConversionTable.ConvertUnit(downloadEchos.FalseSignalDataP3[echoIndex].Begin, 45, UL.GetHartUnit(deviceUnit), null));
                                input[3] = new CommPacket.VvoStructElement("end", "FLOAT", (float)UnitConversionTable.ConvertUnit(downloadEchos.FalseSignalDataP3[echoIndex].End, 45, UL.GetHartUnit(deviceUnit), null));
                                input[4] = new CommPacket.VvoStructElement("amp", "UBYTE", (byte)downloadEchos.FalseSignalDataP3[echoIndex].Amplitude);
                                comm.SetDataStructG3(1, ref input);
                                // Records the sent entry so that the next scan resumes at this
                                // index.
                                dnEchoNo = echoIndex;
                                break;
                                }
                            else dnEchoNo = echoIndex;
                            }
                        // If nothing was flagged, the loop leaves dnEchoNo on the last index,
                        // where the flag is true, so the phase moves on to delete.
                        if (EditEchoDnList[dnEchoNo] == false)
                            {
                            // Setting the flag stops the next scan, which starts at this same
                            // index, from sending this entry again.
                            EditEchoDnList[dnEchoNo] = true;
                            state = States.waitFalseEcho;
                            }
                        else
                            {
                            dnEchoNo = 0;
                            state = States.checkDeleteFalseEcho;
                            }
                        }
                    else
                        {
                        dnEchoNo = 0;
                        state = States.checkDeleteFalseEcho;
                        }
                    break;

                // Scans uploaded echoes the same way. Each unmatched one is deleted from
                // ManualFalseEchoList using the ID, range and amplitude exactly as uploaded, with
                // no unit conversion.
                case States.checkDeleteFalseEcho:
                    stateStr = "delete";
                    if (UsedFalseEchoList.Length > 0)
                        {
                        for (int uploadIndex = dnEchoNo; uploadIndex < falseEchoList.Length; uploadIndex++)
                            {
                            if (UsedFalseEchoList[uploadIndex] == false)
                                {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ManualFalseEchoList, context.DeviceTypeId)); // page no
                                input = new CommPacket.VvoStructElement[5];
                                input[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)CommJobFalseSignalManagerPuls.falseSignalCmdsPuls.DeleteManualFalseEcho);
                                input[1] = new CommPacket.VvoStructElement("id", "UBYTE", falseEchoList[uploadIndex].ManualFalseEchoID);
                                input[2] = new CommPacket.VvoStructElement("start", "FLOAT", falseEchoList[uploadIndex].ManualFalseEchoBeginning);
                                input[3] = new CommPacket.VvoStructElement("end", "FLOAT", falseEchoList[uploadIndex].ManualFalseEchoEnding);
                                input[4] = new CommPacket.VvoStructElement("amp", "UBYTE", falseEchoList[uploadIndex].ManualFalseEchoAmplitude);
                                comm.SetDataStructG3(1, ref input);
                                dnEchoNo = uploadIndex;
                                break;
                                }
                            else dnEchoNo = uploadIndex;
                            }
                        if (UsedFalseEchoList[dnEchoNo] == false)
                            {
                            UsedFalseEchoList[dnEchoNo] = true;
                            state = States.waitFalseEcho;
                            }
                        else
                            {
                            dnEchoNo = 0;
                            state = States.checkAddFalseEcho;
                            }
                        }
                    else
                        {
                        dnEchoNo = 0;
                        state = States.checkAddFalseEcho;
                        }

                    break;

                // Scans the download echoes that matched no device echo; each is added to
                // ClosedManualFalseEchoList without an ID. When none remain, the job ends with
                // retval true.
                case States.checkAddFalseEcho:
                    stateStr = "add";
                    if (UsedFalseEchoDnList.Length > 0)
                        {
                        for (int echoIndex = dnEchoNo; echoIndex < downloadEchos.FalseSignalsCount; echoIndex++)
                            {
                            if (UsedFalseEchoDnList[echoIndex] == false)
                                {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ClosedManualFalseEchoList, context.DeviceTypeId));
                                input = new CommPacket.VvoStructElement[4];
                                input[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)CommJobFalseSignalManagerPuls.falseSignalCmdsPuls.AddManualFalseEcho);
                                input[1] = new CommPacket.VvoStructElement("start", "FLOAT", (float)UnitConversionTable.ConvertUnit(downloadEchos.FalseSignalDataP3[echoIndex].Begin, 45, UL.GetHartUnit(deviceUnit), null));
                                input[2] = new CommPacket.VvoStructElement("end", "FLOAT", (float)UnitConversionTable.ConvertUnit(downloadEchos.FalseSignalDataP3[echoIndex].End, 45, UL.GetHartUnit(deviceUnit), null));
                                input[3] = new CommPacket.VvoStructElement("amp", "UBYTE", (byte)downloadEchos.FalseSignalDataP3[echoIndex].Amplitude);
                                comm.SetDataStructG3(1, ref input);
                                dnEchoNo = echoIndex;
                                break;
                                }
                            else dnEchoNo = echoIndex;
                            }
                        if (UsedFalseEchoDnList[dnEchoNo] == false)
                            {
                            UsedFalseEchoDnList[dnEchoNo] = true;
                            state = States.waitFalseEcho;
                            }
                        else
                            {
                            state = States.done;
                            retval = true;
                            }
                        }
                    else
                        {
                        state = States.done;
                        retval = true;
                        }
                    break;

                // A failed sync packet ends the job, and CommStatus keeps the failing status.
                case States.waitFalseEcho:
                    if (comm.PollAsync()) // command ready
                        {
                        CommStatus = comm.GetCommStatus();
                        if (CommStatus == 0) // success
                            state = States.checkStatusManual;
                        else
                            {
                            state = States.done;
                            retval = true;
                            }
                        }
                    break;

                // Uploads ManualFalseEchoControl to learn whether the device has finished the last
                // manual-echo packet.
                case States.checkStatusManual:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ManualFalseEchoControl, context.DeviceTypeId)); // page no
                    state = States.waitCheckStatusManual;
                    break;

                case States.waitCheckStatusManual:
                    if (comm.PollAsync()) // command ready
                        {
                        CommStatus = comm.GetCommStatus();
                        if (CommStatus == 0) // success
                            {
                            input = new CommPacket.VvoStructElement[3];
                            input[0] = new CommPacket.VvoStructElement("state", "UBYTE");
                            input[1] = new CommPacket.VvoStructElement("cmd", "UBYTE");
                            input[2] = new CommPacket.VvoStructElement("error", "UBYTE");
                            comm.GetDataStructG3(1, ref input, false);
                            // A state byte of 1 means the device is still busy, so the status is
                            // polled again while the timeout allows. Once the device is no longer
                            // busy or the time is over, the error byte decides what happens.
                            if (input[0].GetDataByte == 1 && !timeout.TimeOver)
                                {
                                state = States.checkStatusManual;
                                }
                            else
                                {
                                if (input[2].GetDataByte == 0)
                                    {
                                    // The current phase resumes if dnEchoNo is before its last
                                    // index; otherwise the next phase starts. For example, with
                                    // three download echoes and dnEchoNo at 2 in the edit phase, 2
                                    // < 2 fails and the delete phase begins at index 0.
                                    if(stateStr.Equals("edit"))
                                        {
                                        if (dnEchoNo < (EditEchoDnList.Length - 1))
                                            {
                                            state = States.checkEditFalseEcho;
                                            }
                                        else
                                            {
                                            dnEchoNo = 0;
                                            state = States.checkDeleteFalseEcho;
                                            }
                                        }
                                    else if(stateStr.Equals("delete"))
                                        {
                                        if (dnEchoNo < (UsedFalseEchoList.Length - 1))
                                            {
                                            state = States.checkDeleteFalseEcho;
                                            }
                                        else
                                            {
                                            dnEchoNo = 0;
                                            state = States.checkAddFalseEcho;
                                            }
                                        }
                                    else if(stateStr.Equals("add"))
                                        {
                                        if (dnEchoNo < (UsedFalseEchoDnList.Length - 1))
                                            {
                                            state = States.checkAddFalseEcho;
                                            }
                                        else
                                            {
                                            state = States.done;
                                            retval = true;
                                            }
                                        }
                                    }
                                else
                                    {
                                    // A nonzero device error ends the job with status 128, and
                                    // state is left unchanged.
                                    CommStatus = 128;
                                    retval = true;
                                    }
                                }
                            }
                        else retval = true;
                        }
                    break;

                case States.waitCommand:
                    if (comm.PollAsync()) // command ready
                        {
                        CommStatus = comm.GetCommStatus();
                        if (CommStatus == 0) // success
                            state = States.checkStatus;
                        else    // else return true
                            retval = true;
                        }
                    break;

                // Polls the same ManualFalseEchoControl structure as the sync path, but for the
                // single command sent in the command state.
                case States.checkStatus:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ManualFalseEchoControl, context.DeviceTypeId)); // page no
                    state = States.waitCheckStatus;
                    break;

                case States.waitCheckStatus:
                    if (comm.PollAsync()) // command ready
                        {
                        CommStatus = comm.GetCommStatus();
                        if (CommStatus == 0) // success
                            {
                            input = new CommPacket.VvoStructElement[3];
                            input[0] = new CommPacket.VvoStructElement("state", "UBYTE");
                            input[1] = new CommPacket.VvoStructElement("cmd", "UBYTE");
                            input[2] = new CommPacket.VvoStructElement("error", "UBYTE");
                            comm.GetDataStructG3(1, ref input, false);
                            if (input[0].GetDataByte == 1 && !timeout.TimeOver)
                                {
                                state = States.checkStatus;
                                }
                            else
                                {
                                if (input[2].GetDataByte == 0)
                                    {
                                    // After DeleteAllManualFalseEchos, the add-all loop follows
                                    // only for a download request. After an add it continues until
                                    // echoNo reaches the count. Any other command ends the job
                                    // here.
                                    if (checkCmd == falseSignalCmdsPuls.DeleteAllManualFalseEchos)
                                        {
                                        if(requestData.FalseEchosDownload)
                                            {
                                            state = States.addEcho;
                                            }
                                        else
                                            {
                                            state = States.done;
                                            retval = true;
                                            }
                                        }
                                    else if (checkCmd == falseSignalCmdsPuls.AddManualFalseEcho)
                                        {
                                        state = States.addEcho;
                                        }
                                    else
                                        {
                                        state = States.done;
                                        retval = true;
                                        }
                                    }
                                else
                                    {
                                    CommStatus = 128;
                                    retval = true;
                                    }
                                }
                            }
                        else retval = true;
                        }
                    break;

                // Sends download echoes in order by echoNo, converting the range from unit 45 to
                // the device's HART unit. Once all have been sent, retval becomes true and the job
                // ends with the last status.
                case States.addEcho:
                    if (echoNo < downloadEchos.FalseSignalsCount)
                        {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ClosedManualFalseEchoList, context.DeviceTypeId));
                        input = new CommPacket.VvoStructElement[4];
                        input[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)CommJobFalseSignalManagerPuls.falseSignalCmdsPuls.AddManualFalseEcho);
                        input[1] = new CommPacket.VvoStructElement("start", "FLOAT", (float)UnitConversionTable.ConvertUnit(downloadEchos.FalseSignalDataP3[echoNo].Begin, 45, UL.GetHartUnit(deviceUnit),null));
                        input[2] = new CommPacket.VvoStructElement("end", "FLOAT", (float)UnitConversionTable.ConvertUnit(downloadEchos.FalseSignalDataP3[echoNo].End, 45, UL.GetHartUnit(deviceUnit), null));
                        input[3] = new CommPacket.VvoStructElement("amp", "UBYTE", (byte)downloadEchos.FalseSignalDataP3[echoNo].Amplitude);
                        comm.SetDataStructG3(1, ref input);
                        state = States.waitAddEcho;
                        }
                    else retval = true;
                    break;

                case States.waitAddEcho:
                    if (comm.PollAsync()) // command ready
                        {
                        CommStatus = comm.GetCommStatus();
                        if (CommStatus == 0) // success
                            {
                            // echoNo advances only on success; setting checkCmd makes the status
                            // check loop back to addEcho.
                            echoNo++;
                            state = States.checkStatus;
                            checkCmd = falseSignalCmdsPuls.AddManualFalseEcho;
                            }
                        else retval = true;
                        }
                    break;

                case States.done:
                    break;

                default:
                    break;
                }
            return retval;
            }

        /// <summary>
        /// Releases the packet still pending with the device.
        /// </summary>
        public override void Release()
        {
            // Only the most recent packet is kept in comm, so only that packet is released.
            if (comm != null)
                comm.Release();
        }

        /// <summary>
        /// Reports the status of the last packet as CommJobFalseSignalP3 does; the results
        /// themselves are read by the calling job.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
            {
                // Cancellation is reported only when the status is OK; otherwise the error info
                // carries the status number together with lastError.
                if (Canceled)
                    res.Canceled = 1;
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(CommStatus.ToString(), lastError);
            }
        }
        }


    /// <summary>
    /// Derived classes set StructIndex and fill RequestData with named, typed elements; the empty
    /// array keeps RequestData non-null until they do.
    /// </summary>
    public abstract class Vvo3Struct
        {
        public int StructIndex; // index of V3 structure
        public int CommIndex = 1; // command index in command 73 or 74 
        private DtmContext context;
        public CommPacket.VvoStructElement[] RequestData; 

        public Vvo3Struct(DtmContext context)
            {
            this.context = context;
            RequestData = new CommPacket.VvoStructElement[0]; 
            }
        }

    internal class EchoCurveRequest : Vvo3Struct
        {
        /// <summary>
        /// The element count follows the support flags. The first five fields are always set, the
        /// change counter goes at index 5 when it is supported, and the overfilling counter goes at
        /// index 6 when that data is supported.
        /// </summary>
        public EchoCurveRequest(ushort CurveSelection, byte XResolution, byte PacketSize, ushort GUI_Id, byte Timeout, bool falseEchoCurveChangeCounterSupported, UInt16 changeCounter, bool overfillingDetectionDataSupported, UInt16 overfillingDetectionChangeCounter, DtmContext context) : base(context)
            {
            StructIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveRequest, context.DeviceTypeId);

            if (overfillingDetectionDataSupported) 
                {
                RequestData = new CommPacket.VvoStructElement[7];
                } 
            else if (falseEchoCurveChangeCounterSupported) 
                {
                RequestData = new CommPacket.VvoStructElement[6];
                } 
            else 
                {
                RequestData = new CommPacket.VvoStructElement[5];
                }
            RequestData[0] = new CommPacket.VvoStructElement("CurveSelection", "UWORD", CurveSelection);
            RequestData[1] = new CommPacket.VvoStructElement("XResolution", "UBYTE", XResolution);
            RequestData[2] = new CommPacket.VvoStructElement("PacketSize", "UBYTE", PacketSize);
            RequestData[3] = new CommPacket.VvoStructElement("GUI_Id", "UWORD", GUI_Id);
            RequestData[4] = new CommPacket.VvoStructElement("Timeout", "UBYTE", Timeout);

            if (falseEchoCurveChangeCounterSupported) RequestData[5] = new CommPacket.VvoStructElement("ChangeCounter", "UWORD", changeCounter);
            if (overfillingDetectionDataSupported) RequestData[6] = new CommPacket.VvoStructElement("ChangeCounter", "UWORD", overfillingDetectionChangeCounter);
            }
        }

    internal class EchoCurveStatus : Vvo3Struct
        {
        /// <summary>
        /// Field initializers run before this body, so both elements are created with 0; ReadData
        /// copies the values back into the fields once the elements hold the device's reply.
        /// </summary>
        public EchoCurveStatus(DtmContext context) : base(context)
            {
            StructIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveStatus, context.DeviceTypeId);
            RequestData = new CommPacket.VvoStructElement[2];
            RequestData[0] = new CommPacket.VvoStructElement("GUI_Id", "UWORD", GUI_Id);
            RequestData[1] = new CommPacket.VvoStructElement("Status", "UBYTE", Status);
            }

        public ushort GUI_Id = 0;
        public byte Status = 0;

        public void ReadData()
            {
            GUI_Id = RequestData[0].GetDataUInt16;
            Status = RequestData[1].GetDataByte;
            }
        }

    internal class PacketCount : Vvo3Struct
        {
        /// <summary>
        /// Follows the same pattern as EchoCurveStatus with one UWORD Count element, which starts
        /// at 0 and is copied back by ReadData.
        /// </summary>
        public PacketCount(DtmContext context) : base(context)
            {
            StructIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveNumberOfPackages, context.DeviceTypeId);
            RequestData = new CommPacket.VvoStructElement[1];
            RequestData[0] = new CommPacket.VvoStructElement("Count", "UWORD", Count);
            }

        public ushort Count = 0;
        public void ReadData()
            {
            Count = RequestData[0].GetDataUInt16;
            }
        }
    }
