/*
 * Runs a false-signal operation on an FMCW device as a step machine. The caller calls DoJob
 * repeatedly, and each call performs one step until it returns true. Every run first reads the
 * device's distance unit. It then either sends one false-signal command (create, extend, delete,
 * delete region) and polls its status until it reads zero, or it downloads manual false echoes.
 * For a download it runs CommJobFalseEchoLoaderFmcw to read the device's current list, then brings
 * that list in line with the one given through SetEchoDataForDownload. CommStatus and
 * GetSpecificData report the outcome.
 */
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Communication;

namespace ZALVAREN.EddDtmSuite.Runtime.CommJobs
{
    class CommJobFalseSignalManagerFmcw : CommJob
    {
        /// <summary>
        /// The single-command path runs unit, waitUnit, command, waitCommand, then loops through
        /// checkStatus and waitCheckStatus. The download path goes from command to falseEchosUpload
        /// and editFalseEcho. It then cycles each of checkEditFalseEcho, checkDeleteFalseEcho and
        /// checkAddFalseEcho through waitFalseEcho, checkStatusManual and waitCheckStatusManual,
        /// and back again.
        /// </summary>
        private enum States
        { 
            unit,
            waitUnit,
            command,
            waitCommand,
            checkStatus,
            waitCheckStatus,
            checkStatusManual,
            waitCheckStatusManual,
            uploadEcho,
            waitUploadEcho,
            addEcho,
            waitAddEcho,
            falseEchosUpload,
            editFalseEcho,
            checkEditFalseEcho,
            checkDeleteFalseEcho,
            checkAddFalseEcho,
            waitFalseEcho,
            done,
        }

        /// <summary>
        /// The numeric values match the cmd bytes written to the device below (1, 2, 3, 5, 6, 7,
        /// 8). The constructor casts the request's FalseSignalAction straight to this type, so the
        /// request must use the same numbers.
        /// </summary>
        internal enum falseSignalCmdsFmcw
        {
            CreateFalseSignal = 1,
            DeleteFalseSignal = 3,        
            ExtendFalseSignal = 2,
            DeleteRegion = 8,
            AddManualFalseEcho = 5,
            EditManualFalseEcho = 6,
            DeleteManualFalseEcho = 7,
        }

        /// <summary>
        /// The step DoJob performs on its next call. It only moves forward through the assignments
        /// in DoJob.
        /// </summary>
        private States state;
        private NetCommWrapper commServer;
        /// <summary>
        /// Chosen once in the constructor and fixed for the whole job.
        /// </summary>
        private falseSignalCmdsFmcw action;
        /// <summary>
        /// The packet of the current step. Each sending step replaces it, and Release releases only
        /// the last one.
        /// </summary>
        private CommPacket comm;
        private RequestEchoCurvesP3 requestData;
        /// <summary>
        /// Status of the last packet or of the loader sub-job, read by the caller and by
        /// GetSpecificData. DoJob treats 0 as success.
        /// </summary>
        public int CommStatus;
        /// <summary>
        /// Raw unit code read from the device in the first step. It is used as-is for request
        /// conversions and through GetHartUnit for UnitConversionTable.
        /// </summary>
        private int deviceUnit;
        private DtmContext context;
        private InstanceVariables devData;
        /// <summary>
        /// Names the sync phase ("edit", "delete" or "add") that waitCheckStatusManual returns to
        /// once the device reports the packet finished.
        /// </summary>
        private string stateStr = "";

        /// <summary>
        /// Target list of manual false echoes, set only through SetEchoDataForDownload. The
        /// download path reads its FalseSignalsCount.
        /// </summary>
        private FalseSignalsDataP3 downloadEchos;
        private int echoNo;
        /// <summary>
        /// Scan cursor shared by the edit, delete and add phases. Each phase resets it to 0 before
        /// handing over to the next one.
        /// </summary>
        private int dnEchoNo;
        /// <summary>
        /// One flag per download entry. It stays false only where an echo with the same ID exists
        /// on the device but its values differ, so an edit is needed.
        /// </summary>
        private bool[] EditEchoDnList;
        /// <summary>
        /// One flag per device echo. It stays false where no download entry has its ID, so the echo
        /// is deleted.
        /// </summary>
        private bool[] UsedFalseEchoList;
        /// <summary>
        /// One flag per download entry. It stays false where the device has no echo with its ID, so
        /// the echo is added.
        /// </summary>
        private bool[] UsedFalseEchoDnList;
        private falseSignalCmdsFmcw checkCmd;
        private CommJobFalseEchoLoaderFmcw falseEchoUploadFmcw;
        /// <summary>
        /// The device's current manual false echoes as read by the loader sub-job.
        /// </summary>
        private FalseEchoUpload[] falseEchoList;

        /// <summary>
        /// Created once in the command step, so every later status loop, including all three sync
        /// phases, shares the same time budget.
        /// </summary>
        private CommJob.TimeoutCheck timeout;

        private Parameters parList;
        private Transactions transactionsList;
        private JobRequestData initData;

        public CommJobFalseSignalManagerFmcw(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, DtmContext context, Parameters parList, Transactions transactionsList, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            this.initData = initData;
            this.devData = devData;
            this.context = context;
            // The whole request arrives as XML in initData.SpecificData.
            requestData = RequestEchoCurvesP3.DeSerializeXml(initData.SpecificData);
            this.commServer = commServer;
            this.transactionsList = transactionsList;
            this.parList = parList;

            // A download request overrides FalseSignalAction and always takes the manual-echo sync
            // path.
            if (requestData.FalseEchosDownload)
                action = falseSignalCmdsFmcw.EditManualFalseEcho;
            else
                action = (falseSignalCmdsFmcw)requestData.FalseSignalAction;

            echoNo = 0;
            dnEchoNo = 0; 
            state = States.unit;
            downloadEchos = null;
        }

        /// <summary>
        /// Must be called before DoJob reaches falseEchosUpload on the download path. That step
        /// sizes its flag arrays from downloadEchos.FalseSignalsCount.
        /// </summary>
        public void SetEchoDataForDownload(FalseSignalsDataP3 echos)
        {
            downloadEchos = echos;
        }

        public bool DoJob()
        {
            CommPacket.VvoStructElement[] par = null;
            bool done = false;


            // Built anew on every call. It converts distances between the request's unit codes and
            // the device unit.
            UnitList ul = new UnitList(context.TypeData.UnitTableSelection);


            switch (state)
            {
                case States.unit:
                    // Uploads the type-management structure. Its first UWORD field, "dev", holds
                    // the device's unit code.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, DtmLibrary.P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FdtTypeManagement, context.DeviceTypeId));
                    state = States.waitUnit;
                    break;

                case States.waitUnit:
                    if (comm.PollAsync())
                    {
                        CommStatus = comm.GetCommStatus();
                        // On a failed read the job ends at once, with the failing status left in
                        // CommStatus.
                        if (CommStatus == 0)
                        {
                            par = new CommPacket.VvoStructElement[1];
                            par[0] = new CommPacket.VvoStructElement("dev", "UWORD");
                            comm.GetDataStructG3(1, ref par, false);
                            deviceUnit = par[0].GetDataUInt16;
                            state = States.command;
                        }
                        else
                        { done = true; }
                    }
                    break;

                case States.command:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                    switch (action)
                    {
                        case falseSignalCmdsFmcw.ExtendFalseSignal:
                            comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(DtmLibrary.P3Functions.Vvo3Struct.FalseEchoFunctions, context.DeviceTypeId));
                            par = new CommPacket.VvoStructElement[2];
                            par[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)2);
                            // The distance the user entered in requestData.UnitCode is
                            // re-expressed in the device unit read in the first step before it is
                            // sent as a float.
                            par[1] = new CommPacket.VvoStructElement("distance", "FLOAT", (float)ul.ConvertUnit(requestData.FalseSignalFunctionDistance, requestData.UnitCode, deviceUnit));
                            break;

                        case falseSignalCmdsFmcw.CreateFalseSignal:
                            comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(DtmLibrary.P3Functions.Vvo3Struct.FalseEchoFunctions, context.DeviceTypeId));
                            par = new CommPacket.VvoStructElement[2];
                            par[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)1);
                            par[1] = new CommPacket.VvoStructElement("distance", "FLOAT", (float)ul.ConvertUnit(requestData.FalseSignalFunctionDistance, requestData.UnitCode, deviceUnit));
                            break;

                        case falseSignalCmdsFmcw.DeleteFalseSignal:
                            comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(DtmLibrary.P3Functions.Vvo3Struct.FalseEchoFunctions, context.DeviceTypeId));
                            par = new CommPacket.VvoStructElement[2];
                            par[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)3);
                            // Deleting sends only the command byte. The distance field is written
                            // as zero.
                            par[1] = new CommPacket.VvoStructElement("distance", "FLOAT", 0.0);
                            break;

                        case falseSignalCmdsFmcw.DeleteRegion:
                            // Delete region writes to the second function structure, with a
                            // five-field layout. Start and end are converted like the distance,
                            // and amp and id are sent as zero.
                            comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(DtmLibrary.P3Functions.Vvo3Struct.FalseEchoFunctionsP2, context.DeviceTypeId));
                            par = new CommPacket.VvoStructElement[5];
                            par[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)8);
                            par[1] = new CommPacket.VvoStructElement("start", "FLOAT", (float)ul.ConvertUnit(requestData.FalseSignalFunctionRangeFrom, requestData.UnitCode, deviceUnit));
                            par[2] = new CommPacket.VvoStructElement("end", "FLOAT", (float)ul.ConvertUnit(requestData.FalseSignalFunctionRangeTo, requestData.UnitCode, deviceUnit));
                            par[3] = new CommPacket.VvoStructElement("amp", "UBYTE", (byte)0);
                            par[4] = new CommPacket.VvoStructElement("id", "UBYTE", (byte)0);
                            break;

                        case falseSignalCmdsFmcw.EditManualFalseEcho:
                            // The loader gets this job's own construction arguments and reads the
                            // device's manual echo list in its own steps.
                            falseEchoUploadFmcw = new CommJobFalseEchoLoaderFmcw(initData, commServer, devData, context, parList, transactionsList, dictionary);
                            state = States.falseEchosUpload;
                            break;
                    }
                    // The download path sends nothing here. Every other action records the command
                    // and writes its parameters, then waits for the write to complete.
                    if(action ==falseSignalCmdsFmcw.EditManualFalseEcho)
                        state = States.falseEchosUpload;
                    else
                    {
                        checkCmd = action;
                        comm.SetDataStructG3(1, ref par);
                        state = States.waitCommand;
                    }

                    timeout = new CommJob.TimeoutCheck(60);
                    break;

                case States.falseEchosUpload:
                    if (falseEchoUploadFmcw.DoJob())
                    {
                        // A list the loader could not read to its end ends the job with the
                        // loader's status instead of syncing against it.
                        CommStatus = falseEchoUploadFmcw.CommStatus;
                        // The flag arrays below are sized for both lists: edit and add flags get
                        // one entry per download entry, delete flags get one per device echo.
                        done = CommStatus != (int)NetCommWrapper.VVOCommState.OK;
                        falseEchoList = falseEchoUploadFmcw.Echos;
                        EditEchoDnList = new bool[downloadEchos.FalseSignalsCount];
                        UsedFalseEchoList = new bool[falseEchoList.Length];
                        UsedFalseEchoDnList = new bool[downloadEchos.FalseSignalsCount];
                        state = done ? States.done : States.editFalseEcho;
                    }
                    break;

                case States.editFalseEcho:
                    // Classifies every download entry against the device list by ID. For example,
                    // with device IDs {1, 2} and download IDs {2, 9}, entry 2 is compared field by
                    // field. Entry 9 keeps its add flag false. Device echo 1 keeps its used flag
                    // false and will be deleted.
                    for (int n = dnEchoNo; n < downloadEchos.FalseSignalsCount; n++)
                    {
                        // Starts as "no edit needed". This flag is cleared only when a matching ID
                        // has different values.
                        EditEchoDnList[n] = true;
                        for (int i = 0; i < falseEchoList.Length; i++)
                        {
                            if (downloadEchos.FalseSignalDataP3[n].IdNr == falseEchoList[i].ManualFalseEchoID)
                            {
                                UnitList ul1 = new UnitList(context.TypeData.UnitTableSelection);
                                P3Functions f = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                                // Takes the device unit from the instance variable named by
                                // GetParNameDeviceUnit and maps it to a HART unit code for the
                                // conversion below.
                                int mu = ul1.GetHartUnit(devData.Variables[f.GetParNameDeviceUnit()].ValueInt);                              
                                // Device values are converted to unit code 45, the unit the
                                // download entries are held in, and formatted to three decimals.
                                // Differences below that rounding count as equal: for example,
                                // 1.2341 and 1.2344 both give "1.234".
                                string s1 = UnitConversionTable.ConvertUnit(falseEchoList[i].ManualFalseEchoBeginning, mu, 45).ToString("0.000");
                                string s2 = UnitConversionTable.ConvertUnit(falseEchoList[i].ManualFalseEchoEnding, mu, 45).ToString("0.000");

                                // Begin, end and amplitude must all match. Any single difference
                                // marks the entry for an edit.
                                if ((downloadEchos.FalseSignalDataP3[n].Begin.ToString("0.000") != (s1)) ||
                                   (downloadEchos.FalseSignalDataP3[n].End.ToString("0.000") != s2) ||
                                   (downloadEchos.FalseSignalDataP3[n].Amplitude != falseEchoList[i].ManualFalseEchoAmplitude))
                                {
                                    EditEchoDnList[n] = false;
                                }

                                // The break stops at the first device echo with this ID. A second
                                // device echo with the same ID stays unused and is therefore
                                // deleted in the delete phase.
                                UsedFalseEchoList[i] = true;
                                UsedFalseEchoDnList[n] = true;
                                break;
                            }
                        }
                    }
                    state = States.checkEditFalseEcho;
                    break;

                // Finds the next download entry flagged for an edit, starting at dnEchoNo, and
                // sends command 6 for it. When no flagged entry remains, the loop leaves dnEchoNo
                // on the last index. For example, with flags [true, false, true], the first pass
                // sends entry 1. The pass after its status check runs from 1 to 2, finds none, and
                // moves to the delete phase.
                case States.checkEditFalseEcho:
                    this.stateStr = "edit";
                    if (EditEchoDnList.Length != 0)
                    {
                        for (int n = dnEchoNo; n < downloadEchos.FalseSignalsCount; n++)
                        {
                            if (!EditEchoDnList[n])
                            {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(DtmLibrary.P3Functions.Vvo3Struct.FalseEchoFunctionsP2, context.DeviceTypeId));
                                par = new CommPacket.VvoStructElement[5];
                                par[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)6);
                                // Download values are in unit code 45 and are converted to the
                                // device's HART unit before being sent.
                                par[1] = new CommPacket.VvoStructElement("start", "FLOAT", (float)UnitConversionTable.ConvertUnit(downloadEchos.FalseSignalDataP3[n].Begin, 45, ul.GetHartUnit(deviceUnit)));
                                par[2] = new CommPacket.VvoStructElement("end", "FLOAT", (float)UnitConversionTable.ConvertUnit(downloadEchos.FalseSignalDataP3[n].End, 45, ul.GetHartUnit(deviceUnit)));
                                par[3] = new CommPacket.VvoStructElement("amp", "UBYTE", (byte)downloadEchos.FalseSignalDataP3[n].Amplitude);
                                // The device ID selects which existing manual echo the edit
                                // replaces.
                                par[4] = new CommPacket.VvoStructElement("id", "UBYTE", (byte)downloadEchos.FalseSignalDataP3[n].IdNr);
                                comm.SetDataStructG3(1, ref par);
                                dnEchoNo = n;
                                break;
                            }
                            else
                            {
                                dnEchoNo = n;
                                continue;
                            }
                        }
                        // The flag is set before the packet completes, so the rescan that starts
                        // at dnEchoNo after the status check passes over this entry instead of
                        // sending it again.
                        if (!EditEchoDnList[dnEchoNo])
                        {
                            EditEchoDnList[dnEchoNo] = true;
                            state = States.waitFalseEcho;
                        }
                        else
                        {
                            // The cursor is reset because the delete phase scans a different array
                            // from index 0.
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

                case States.checkDeleteFalseEcho:
                    this.stateStr = "delete";
                    // Works like the edit phase, over the device list, and sends command 7 for
                    // each echo whose ID no download entry has.
                    if (UsedFalseEchoList.Length != 0)
                    {
                        for (int n = dnEchoNo; n < falseEchoList.Length; n++)
                        {
                            if (!UsedFalseEchoList[n])
                            {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(DtmLibrary.P3Functions.Vvo3Struct.FalseEchoFunctionsP2, context.DeviceTypeId));
                                par = new CommPacket.VvoStructElement[5];
                                par[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)7);
                                // Sends the device's own values as the loader read them,
                                // unconverted, together with the echo's ID.
                                par[1] = new CommPacket.VvoStructElement("start", "FLOAT", falseEchoList[n].ManualFalseEchoBeginning);
                                par[2] = new CommPacket.VvoStructElement("end", "FLOAT", falseEchoList[n].ManualFalseEchoEnding);
                                par[3] = new CommPacket.VvoStructElement("amp", "UBYTE", falseEchoList[n].ManualFalseEchoAmplitude);
                                par[4] = new CommPacket.VvoStructElement("id", "UBYTE", falseEchoList[n].ManualFalseEchoID);
                                comm.SetDataStructG3(1, ref par);
                                dnEchoNo = n;
                                break;

                            }
                            else
                            {
                                dnEchoNo = n; 
                                continue;
                            }
                        }
                        // Marks the echo handled before waiting, for the same reason as in the
                        // edit phase. When none is left, the job moves on to adding.
                        if( !UsedFalseEchoList[dnEchoNo])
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

                case States.checkAddFalseEcho:
                    this.stateStr = "add";
                    // Works like the edit phase over download entries without a device
                    // counterpart, and sends command 5 for each one.
                    if (UsedFalseEchoDnList.Length != 0)
                    {
                        for (int n = dnEchoNo; n < downloadEchos.FalseSignalsCount; n++)
                        {
                            if (!UsedFalseEchoDnList[n])
                            {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(DtmLibrary.P3Functions.Vvo3Struct.FalseEchoFunctionsP2, context.DeviceTypeId));
                                par = new CommPacket.VvoStructElement[5];
                                par[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)5);
                                par[1] = new CommPacket.VvoStructElement("start", "FLOAT", (float)UnitConversionTable.ConvertUnit(downloadEchos.FalseSignalDataP3[n].Begin, 45, ul.GetHartUnit(deviceUnit)));
                                par[2] = new CommPacket.VvoStructElement("end", "FLOAT", (float)UnitConversionTable.ConvertUnit(downloadEchos.FalseSignalDataP3[n].End, 45, ul.GetHartUnit(deviceUnit)));
                                par[3] = new CommPacket.VvoStructElement("amp", "UBYTE", (byte)downloadEchos.FalseSignalDataP3[n].Amplitude);
                                // New echoes are sent with ID 0, whatever the download entry's
                                // IdNr is.
                                par[4] = new CommPacket.VvoStructElement("id", "UBYTE", (byte)0);
                                comm.SetDataStructG3(1, ref par);
                                dnEchoNo = n;
                                break;
                            }
                            else
                            {
                                dnEchoNo = n;
                                continue;
                            }
                        }
                        if (!UsedFalseEchoDnList[dnEchoNo])
                        {
                            UsedFalseEchoDnList[dnEchoNo] = true;
                            state = States.waitFalseEcho;
                        }
                        else
                        {
                            // No entry is left to add, so the sync and the job end here.
                            this.state = States.done;
                            done = true;
                        }
                      
                    }
                    else
                    {
                        // An empty download list skips straight to the end. Earlier phases may
                        // still have deleted every device echo.
                        this.state = States.done;
                        done = true;
                    }
                    break;

                case States.waitFalseEcho:
                    // Waits for the edit, delete or add packet to complete. A failed write ends
                    // the job with its status.
                    if (comm.PollAsync())
                    {
                        CommStatus = comm.GetCommStatus();
                        if (CommStatus == 0)
                        {
                            state = States.checkStatusManual;
                        }
                        else
                        {
                            state = States.done;
                            done = true;
                        }
                    }
                    break;
                    
                case States.checkStatusManual:
                    // After each manual-echo packet, the second function structure is read back to
                    // learn when the device has finished.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(DtmLibrary.P3Functions.Vvo3Struct.FalseEchoFunctionsP2, context.DeviceTypeId));
                    state = States.waitCheckStatusManual;
                    break;

                case States.waitCheckStatusManual:
                    if (comm.PollAsync())
                    {
                        CommStatus = comm.GetCommStatus();
                        if (CommStatus == 0)
                        {
                            par = new CommPacket.VvoStructElement[5];
                            par[0] = new CommPacket.VvoStructElement("state", "UBYTE");
                            par[1] = new CommPacket.VvoStructElement("start", "FLOAT");
                            par[2] = new CommPacket.VvoStructElement("end", "FLOAT");
                            par[3] = new CommPacket.VvoStructElement("amp", "UBYTE");
                            par[4] = new CommPacket.VvoStructElement("id", "UBYTE");
                            comm.GetDataStructG3(1, ref par, false);

                            // A zero state byte or an expired shared timeout ends the wait. The
                            // job then continues in the phase recorded in stateStr.
                            if ((par[0].GetDataByte == 0) || (timeout.TimeOver))
                            {
                                switch (stateStr)
                                {
                                    case "edit":
                                        // If the cursor is short of the last index, the phase
                                        // rescans from it. At the last index the phase is over.
                                        // For example, with three entries and dnEchoNo at 2, the
                                        // job moves straight on to the delete phase.
                                        if (dnEchoNo < EditEchoDnList.Length - 1)
                                            state = States.checkEditFalseEcho;
                                        else
                                        {
                                            dnEchoNo = 0;
                                            state = States.checkDeleteFalseEcho;
                                        }
                                        break;

                                    case "delete":
                                        if (dnEchoNo < UsedFalseEchoList.Length - 1)
                                            state = States.checkDeleteFalseEcho;
                                        else
                                        {
                                            dnEchoNo = 0;
                                            state = States.checkAddFalseEcho;
                                        }
                                        break;

                                    case "add":
                                        // After the last add, or when no later entry can be
                                        // pending, the job finishes with the status of the last
                                        // read.
                                        if (dnEchoNo < UsedFalseEchoDnList.Length - 1)
                                            state = States.checkAddFalseEcho;
                                        else
                                        {
                                            state = States.done;
                                            done = true;
                                        }
                                        break;
                                }

                            }
                            else
                            {
                                // A non-zero state byte before the timeout issues a fresh upload
                                // and polls again.
                                state = States.checkStatusManual;
                            }
                        }
                        else
                        {
                            // A failed status read replaces the device's status with 128 and ends
                            // the job.
                            CommStatus = 128;
                            done = true;
                        }
                    }
                    break;


                case States.waitCommand:
                    // Waits for the single command's write. A failure ends the job with its
                    // status.
                    if (comm.PollAsync())
                    {
                        CommStatus = comm.GetCommStatus();
                        if (CommStatus == 0)
                        {
                            this.state = States.checkStatus;
                        }
                        else
                        { done = true; }
                    }
                    break;

                case States.checkStatus:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // Status is read from the same structure the command was written to: the
                    // second structure for delete region, the first for the other commands.
                    if(action == falseSignalCmdsFmcw.DeleteRegion)
                        comm.AddParameterG3(1, DtmLibrary.P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoFunctionsP2, context.DeviceTypeId));
                    else
                        comm.AddParameterG3(1, DtmLibrary.P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseEchoFunctions, context.DeviceTypeId));
                    
                    state = States.waitCheckStatus;
                    break;

                case States.waitCheckStatus:
                    if (comm.PollAsync())
                    {
                        CommStatus = comm.GetCommStatus();
                        if (CommStatus == 0)
                        {
                            par = new CommPacket.VvoStructElement[2];
                            par[0] = new CommPacket.VvoStructElement("cmd", "UBYTE");
                            par[1] = new CommPacket.VvoStructElement("distance", "FLOAT");
                            comm.GetDataStructG3(1, ref par, false);
                            // The command byte reading zero, or the timeout running out, finishes
                            // the job. A timeout therefore also ends with the CommStatus of the
                            // last successful read.
                            if ((par[0].GetDataByte == 0) || (timeout.TimeOver))
                            {
                                state = States.done;
                                done = true;
                            }
                            else
                            {
                                // Re-issues the status upload on the next call until the command
                                // byte clears or time runs out.
                                state = States.checkStatus;
                            }
                        }
                        else
                        {
                            state = States.done;
                            done = true;
                        }
                    }
                    break;

                case States.addEcho:
                    if (echoNo < downloadEchos.FalseSignalsCount)
                    {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(DtmLibrary.P3Functions.Vvo3Struct.RangeEchoAttr, context.DeviceTypeId));
                        par = new CommPacket.VvoStructElement[4];
                        par[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)5);
                        par[1] = new CommPacket.VvoStructElement("start", "FLOAT", (float)UnitConversionTable.ConvertUnit( downloadEchos.FalseSignalDataP3[echoNo].Begin, 45, ul.GetHartUnit(deviceUnit)));
                        par[2] = new CommPacket.VvoStructElement("end", "FLOAT", (float)UnitConversionTable.ConvertUnit(downloadEchos.FalseSignalDataP3[echoNo].End, 45, ul.GetHartUnit(deviceUnit)));
                        par[3] = new CommPacket.VvoStructElement("amp", "UBYTE", (byte)downloadEchos.FalseSignalDataP3[echoNo].Amplitude);
                        comm.SetDataStructG3(1, ref par);
                        state = States.waitAddEcho;
                    }
                    else
                    {
                        done = true;
                    }
                    break;

                case States.waitAddEcho:
                    if (comm.PollAsync())
                    {
                        CommStatus = comm.GetCommStatus();
                        if (CommStatus == 0)
                        {
                            echoNo++;
                            state = States.checkStatus;
                            checkCmd = falseSignalCmdsFmcw.AddManualFalseEcho;
                        }
                        else
                        {
                            done = true;
                        }
                    }
                    break;

                // A job already finished returns false here, so callers must stop at the first
                // true result.
                case States.done:
                    break;
            }
            return done;
        }

        /// <summary>
        /// Releases the packet still pending with the device.
        /// </summary>
        public override void Release()
        {
            // comm is null only before the first step has created a packet.
            if (comm != null)
                comm.Release();
        }

        /// <summary>
        /// Reports the status of the last packet as CommJobFalseSignalP3 does; the results
        /// themselves are read by the calling job.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // On success only the cancel flag is reported. Any other status goes out as error
            // info, with the code as text and the base job's lastError.
            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
            {
                if (Canceled)
                    res.Canceled = 1;
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(CommStatus.ToString(), lastError);
            }
        }
    }
}
