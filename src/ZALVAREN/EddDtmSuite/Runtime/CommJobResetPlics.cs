/*
 * Runs a device reset request as a polled state machine. The base job calls doJob repeatedly, and
 * each call runs one case of the state switch: it builds a CommPacket, polls the current packet
 * with PollAsync, or checks a deadline. The reset kind comes from the id attribute of the request
 * XML. It decides which parameter the first download writes and which waiting states follow.
 * Totalizer, memory-sensor and HART-flag resets finish right after their write. The other paths
 * end in the reload state, which creates a device-specific upload job, drives it from inside this
 * job and then takes over its variables. The comm, commHart, waitTime and timeoutTime fields carry
 * work between calls, so each packet is created in one call and polled in later ones.
 */
using System;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// The job is only ever in one States value, and doJob moves it forward. Waiting states return
    /// without changing state until their packet completes or their deadline passes.
    /// </summary>
    public class CommJobResetPlics : CommJob
    {
        /// <summary>
        /// Current step of the state machine. It starts at notStarted. Every path ends in doneOK or
        /// doneError, and those states set jobDone.
        /// </summary>
        private States state;
        /// <summary>
        /// Status of the last packet that completed. GetSpecificData reads it after the job ends to
        /// choose between the result and the error info.
        /// </summary>
        private int commStatus;
        /// <summary>
        /// The packet for the current step. It is replaced whenever a new request is built, and
        /// later states poll whatever instance was stored last. It is null on the HART-flag path,
        /// which uses commHart instead.
        /// </summary>
        private CommPacket comm;
        /// <summary>
        /// HART command object that is used only by the HART-flag reset. It is cleared once its
        /// poll completes.
        /// </summary>
        private HartCommunication commHart;
        /// <summary>
        /// Reset kind as the raw attribute string. It is compared with the DtmConstants indices
        /// through ToString, and the progress switch parses it with IntParse.
        /// </summary>
        private string resetType;
        /// <summary>
        /// Block number and block selector from the request XML. They become the second and third
        /// parts of the reset parameter's index string, for example "5,2,1" for reset type 5, block
        /// 2 and selector 1.
        /// </summary>
        private string blockNo;
        private string blockSel;
        /// <summary>
        /// Upload job that the reload state creates. waitingReload then drives it by calling its
        /// DoJob.
        /// </summary>
        private CommJob reloadJob;

        /// <summary>
        /// waitTime marks the end of a short fixed pause before the next request. timeoutTime is
        /// set to 120 seconds after a successful step, and only the reboot and T6x
        /// auto-configuration checks compare against it.
        /// </summary>
        private DateTime waitTime, timeoutTime;

        private DeviceDescription.Parameters parList;
        private DeviceDescription.Transactions transactionsList;

        private DtmContext context;
        /// <summary>
        /// Device variables. After a successful reload they are replaced by the reload job's
        /// variables, and GetVariables returns them.
        /// </summary>
        private ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData;

        /// <summary>
        /// The order of these values does not matter to the code, but their integer values serve as
        /// keys when progress steps are added and looked up.
        /// </summary>
        enum States { notStarted, waitingStep1, waitingStep2, waitingTime, initSilReset, waitingSilReset, waitingSilResetUpload, reload, waitingReload, waitAfterReboot, checkAfterReboot, waitingTotalizer, waitingVaporComp, waitingT6xAutoKonfigCheck1, waitingT6xAutoKonfigCheck2, waitingT6xAutoKonfigCheck3, waitingResetHartFlag, NewResetValues, waitingNewResetValues, doneOK, doneError };


        /// <summary>
        /// Reads the reset kind and block address from the root element of initData.SpecificData.
        /// LoadXml throws if that text is not well-formed XML. GetAttribute returns an empty string
        /// for an attribute that is missing, so blockNo or blockSel may be empty in the index
        /// strings.
        /// </summary>
        public CommJobResetPlics(JobRequestData initData,
            NetCommWrapper commServer,
            ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData,
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList,
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transactions transactionsList,
            DtmContext context,
            ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.reset;
            state = States.notStarted;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;

            // The XML is parsed once, here. Later steps use only the three attribute strings kept
            // in fields.
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(initData.SpecificData);

            resetType = doc.DocumentElement.GetAttribute("id");
            blockNo = doc.DocumentElement.GetAttribute("blockNr");
            blockSel = doc.DocumentElement.GetAttribute("blockSel");
        }

        /// <summary>
        /// Called repeatedly by the base job. A cancel request takes priority over any state and
        /// ends the job at once without releasing the packet; Release does that separately.
        /// </summary>
        protected override void doJob()
        {

            // On cancellation the job sets jobDone directly instead of passing through the
            // doneError case, so no 100% progress report is produced.
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else
                switch (state)
                {
                    // Sets up the progress weighting and builds the first request. Nothing is sent
                    // here; the next states poll the packet.
                    case States.notStarted:

                        Success = true;
                        progressData.StartPerc = 0;
                        progressData.EndPerc = 100;
                        // The first progress step takes 20% and the reload step takes 80%.
                        // Totalizer resets register their step under waitingTotalizer because that
                        // state reports progress for them. Reboot uses its own text, and every
                        // other kind registers under waitingStep1.
                        switch (DtmMethodsBase.IntParse(resetType))
                        {
                            case DtmConstants.IND_DeviceReboot:
                                {
                                    progressData.AddStep((int)States.waitingStep1, 20, dictionary.Text("7153"));
                                    break;
                                }
                            case DtmConstants.IND_Reset_Totalizer_SensorA:
                            case DtmConstants.IND_Reset_Totalizer_SensorB:
                            case DtmConstants.IND_Reset_Totalizer_SensorA_Forward_backward:
                            case DtmConstants.IND_Reset_Totalizer_SensorB_Forward_backward:
                            case DtmConstants.IND_Reset_Totalizer_SensorA_Net:
                            case DtmConstants.IND_Reset_Totalizer_SensorB_Net:
                                {
                                    progressData.AddStep((int)States.waitingTotalizer, 20, dictionary.Text("3361"));
                                    break;
                                }
                            default:
                                {
                                    progressData.AddStep((int)States.waitingStep1, 20, dictionary.Text("3361"));
                                    break;
                                }
                        }
                        // This step is added for every reset kind, even for the ones that finish
                        // without a reload.
                        progressData.AddStep((int)States.waitingReload, 80, dictionary.Text("6103"));

                        // The download packet is created before the reset kind is checked. The
                        // HART-flag branch discards it by setting comm to null.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                        // The totalizer indices follow the pattern "sensor,kind,2". Sensor A uses
                        // 1 and sensor B uses 2. The kind is 1 for plain, 2 for forward/backward
                        // and 3 for net, so SensorB_Net gives "2,3,2". Each writes "0" and goes to
                        // waitingTotalizer.
                        if (resetType == DtmConstants.IND_Reset_Totalizer_SensorA.ToString())
                        {
                            comm.AddParameter(1, DtmConstants.VN_SelectCounter, true, IndexBytes(string.Format("{0},{1},{2}", 1, 1, 2)));
                            comm.SetData(1, "0");
                            state = States.waitingTotalizer;
                        }
                        else if (resetType == DtmConstants.IND_Reset_Totalizer_SensorB.ToString())
                        {
                            comm.AddParameter(1, DtmConstants.VN_SelectCounter, true, IndexBytes(string.Format("{0},{1},{2}", 2, 1, 2)));
                            comm.SetData(1, "0");
                            state = States.waitingTotalizer;
                        }

                        else if (resetType == DtmConstants.IND_Reset_Totalizer_SensorA_Forward_backward.ToString())
                        {
                            comm.AddParameter(1, DtmConstants.VN_SelectCounter, true, IndexBytes(string.Format("{0},{1},{2}", 1, 2, 2)));
                            comm.SetData(1, "0");
                            state = States.waitingTotalizer;
                        }
                        else if (resetType == DtmConstants.IND_Reset_Totalizer_SensorB_Forward_backward.ToString())
                        {
                            comm.AddParameter(1, DtmConstants.VN_SelectCounter, true, IndexBytes(string.Format("{0},{1},{2}", 2, 2, 2)));
                            comm.SetData(1, "0");
                            state = States.waitingTotalizer;
                        }
                        else if (resetType == DtmConstants.IND_Reset_Totalizer_SensorA_Net.ToString())
                        {
                            comm.AddParameter(1, DtmConstants.VN_SelectCounter, true, IndexBytes(string.Format("{0},{1},{2}", 1, 3, 2)));
                            comm.SetData(1, "0");
                            state = States.waitingTotalizer;
                        }
                        else if (resetType == DtmConstants.IND_Reset_Totalizer_SensorB_Net.ToString())
                        {
                            comm.AddParameter(1, DtmConstants.VN_SelectCounter, true, IndexBytes(string.Format("{0},{1},{2}", 2, 3, 2)));
                            comm.SetData(1, "0");
                            state = States.waitingTotalizer;
                        }
                        else if (resetType == DtmConstants.IND_Reset_T6xAutoConfig_1S.ToString())
                        {
                            // Writes 1 to index 0 of the auto-configuration parameter. The
                            // waitingStep1 branch for this reset kind then reads the same index
                            // until it reports 0.
                            comm.AddParameter(1, DtmConstants.VN_T6xAutoConfig, true, IndexBytes("0"));
                            comm.SetData(1, "1");
                            state = States.waitingStep1;
                        }
                        else if (resetType == DtmConstants.IND_Reset_ScanMemorySensor.ToString())
                        {
                            // The memory-sensor reset writes "0" at index "0,blockNo,blockSel" of
                            // the counter-selection parameter. When the namespace's function set
                            // is MetScanPrMethods and reports the relay switch-on as available, it
                            // also writes index "3,blockNo,blockSel" in the same packet.
                            comm.AddParameter(1, DtmConstants.VN_SelectCounter, true,
                                IndexBytes(string.Format("0,{0},{1}", blockNo, blockSel)));
                            comm.SetData(1, "0");
                            // GetFunctionsByNamespace is called twice, once for the type test and
                            // once for the cast. The DtmMethodArgument is built without a
                            // dictionary.
                            if (DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) is DtmLibrary.MetScanPrMethods
                                && ((DtmLibrary.MetScanPrMethods)DtmLibrary.DtmMethodsBase.
                                    GetFunctionsByNamespace(context.FunctionNameSpace)).RelaisSwitchOnAvailable(new DtmLibrary.DtmMethodArgument(this.devData, this.context, null)))
                            {
                                comm.AddParameter(2, DtmConstants.VN_SelectCounter, true,
                                    IndexBytes(string.Format("{0},{1},{2}", 3, blockNo, blockSel)));
                                comm.SetData(2, "0");
                            }
                            state = States.waitingTotalizer;
                        }
                        else if (resetType == DtmConstants.IND_ModbusReset.ToString())
                        {
                            // The Modbus reset writes 1 to the power-down parameter.
                            // waitingVaporComp then reads the same parameter and index back until
                            // the device returns 0.
                            comm.AddParameter(1, DtmConstants.VN_ModbusDev_PowerDown, true,
                                IndexBytes(string.Format("53,{0}", 32)));
                            comm.SetData(1, "1");
                            state = States.waitingVaporComp;
                        }
                        else if (resetType == DtmConstants.IND_Reset_Hart_Flag.ToString())
                        {
                            // This path uses commHart, so comm is set to null and Release has no
                            // packet to release.
                            comm = null;

                            // The HART-flag reset is only possible when the parent bus type is
                            // exactly "HART". Otherwise the user is told with a message box and
                            // the job fails without a lastError text.
                            if (commServer.GetBusTypeParent() == "HART")
                            {
                                commHart = commServer.NewHartCommunication(38);
                                state = States.waitingResetHartFlag;
                            }
                            else
                            {
                                context.SpecificFunctionContext.FdtQuestionBox(dictionary.Text("3428"), MessageBoxButtons.OK);
                                Success = false;
                                jobDone = true;
                                state = States.doneError;
                            }
                        }
                        else
                        {
                            // Every other reset kind writes 1 to the reset parameter at index
                            // "resetType,blockNo,blockSel". waitingStep2 then reads the same index
                            // back to learn when the device has finished.
                            comm.AddParameter(1, DtmConstants.VN_ResetDevice, true,
                                IndexBytes(string.Format("{0},{1},{2}", resetType, blockNo, blockSel)));
                            comm.SetData(1, "1");
                            state = States.waitingStep1;
                        }

                        break;

                    // Waits for the first download. Progress is reported on every call, using the
                    // packet's own progress fraction within the 20% step.
                    case States.waitingStep1:

                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

                        // PollAsync returns true once the packet has completed. Until then the
                        // state stays the same and the method returns.
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // After a reboot command the device is given 30 seconds before its
                                // serial number is first read in waitAfterReboot.
                                if (resetType == DtmConstants.IND_DeviceReboot.ToString())
                                {
                                    waitTime = System.DateTime.Now.AddSeconds(30);
                                    state = States.waitAfterReboot;
                                }
                                else if (resetType == DtmConstants.IND_Reset_T6xAutoConfig_1S.ToString())
                                {
                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                    comm.AddParameter(1, DtmConstants.VN_T6xAutoConfig, true,
                                        IndexBytes("0"));
                                    state = States.waitingT6xAutoKonfigCheck1;
                                }
                                else
                                {
                                    // proTrac devices get a 3-second pause in waitingTime before
                                    // the reset parameter is read back. Other device types start
                                    // reading it back at once.
                                    if (new ZalvarenSubDeviceId(context.DeviceTypeId).MeasType ==
                                        ZalvarenSubDeviceId.MeasuringTypes.proTrac)
                                    {
                                        waitTime = System.DateTime.Now.AddSeconds(3);
                                        state = States.waitingTime;
                                    }
                                    else
                                    {
                                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                        comm.AddParameter(1, DtmConstants.VN_ResetDevice, true,
                                            IndexBytes(string.Format("{0},{1},{2}", resetType, blockNo, blockSel)));
                                        state = States.waitingStep2;
                                    }
                                }

                                // This deadline applies to every branch above. Only
                                // waitAfterReboot and waitingT6xAutoKonfigCheck1 check it, so the
                                // waitingStep2 loop has no time limit.
                                timeoutTime = System.DateTime.Now.AddSeconds(120);
                            }
                            else
                            {
                                // A failed first download ends the job with the packet's error
                                // text and no status prefix.
                                lastError = comm.GetErrorText();
                                Success = false;
                                jobDone = true;
                                state = States.doneError;
                            }
                        }
                        break;

                    // Reads the reset parameter back. The value "0" means the device has finished
                    // the reset, and any other value starts another read.
                    case States.waitingStep2:

                        if (comm.PollAsync())
                        {
                            progress = progressData.GetProgressInfo((int)state, 1, jobType);
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // The value is compared as a string, so only exactly "0" ends the
                                // loop. A value such as "0.0" would keep it reading.
                                if (comm.GetDataString(1) == "0")
                                {
                                    DtmLibrary.DtmMethodArgument arg =
                                        new DtmLibrary.DtmMethodArgument(devData, context, dictionary);
                                    // After the device resets, the stored change counters and
                                    // parameter states no longer match the device, so they are
                                    // cleared before any reload.
                                    DtmLibrary.DtmMethodsBase.ResetChangeCountersAndParameterStates(arg);

                                    var devId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                                    // A SIL-enabled Met6xx device that got reset type IND_Reset_1S
                                    // also needs the SIL reset sequence before the reload.
                                    if (context.OnlineInfo.SilDevice == DtmConstants.SILIND_SilDeviceEfectivated &&
                                        resetType == DtmConstants.IND_Reset_1S.ToString() &&
                                        devId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx)
                                    {
                                        state = States.initSilReset;
                                    }
                                    else
                                    {
                                        // Prad6x devices first get new reset values written in
                                        // NewResetValues, and every other type goes straight to
                                        // reload.
                                        if (devId.
                                            MeasType ==
                                            ZalvarenSubDeviceId.MeasuringTypes.Prad6x)
                                            state = States.NewResetValues;
                                        else
                                            state = States.reload;
                                    }
                                }
                                else
                                {
                                    // The previous upload packet is replaced with a fresh one for
                                    // each read. The state stays the same, so the next call polls
                                    // the new packet.
                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                    comm.AddParameter(1, DtmConstants.VN_ResetDevice, true,
                                        IndexBytes(string.Format("{0},{1},{2}", resetType, blockNo, blockSel)));
                                    state = States.waitingStep2;
                                }
                            }

                            else
                            {
                                // Read-back errors are reported as "E" plus the status code, a
                                // line break and the packet's error text.
                                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                Success = false;
                                jobDone = true;
                                state = States.doneError;
                            }
                        }
                        break;


                    // CompareTo returns -1 when waitTime is earlier than now, so the read-back
                    // starts on the first call after the 3-second pause.
                    case States.waitingTime:

                        if (waitTime.CompareTo(System.DateTime.Now) == -1)
                        {
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameter(1, DtmConstants.VN_ResetDevice, true,
                                IndexBytes(string.Format("{0},{1},{2}", resetType, blockNo, blockSel)));
                            state = States.waitingStep2;
                        }

                        break;

                    // Builds the SIL reset download right away in the same call that this state is
                    // entered. It uses the same index format as the plain reset.
                    case States.initSilReset:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameter(1, DtmConstants.VN_SilResetDevice, true,
                           IndexBytes(string.Format("{0},{1},{2}", resetType, blockNo, blockSel)));
                        comm.SetData(1, "1");
                        state = States.waitingSilReset;
                        break;

                    // Waits for the SIL reset download and reports progress from the packet. On
                    // success it starts reading the SIL reset parameter back.
                    case States.waitingSilReset:

                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // A new 120-second deadline is set here, but waitingSilResetUpload
                                // does not check it.
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameter(1, DtmConstants.VN_SilResetDevice, true, IndexBytes(string.Format("{0},{1},{2}", resetType, blockNo, blockSel)));
                                state = States.waitingSilResetUpload;
                                timeoutTime = System.DateTime.Now.AddSeconds(120);
                            }
                            else
                            {
                                lastError = comm.GetErrorText();
                                Success = false;
                                jobDone = true;
                                state = States.doneError;
                            }
                        }
                        break;

                    // Repeats the SIL reset parameter read until it returns exactly "0", and then
                    // chooses the next state the same way waitingStep2 does.
                    case States.waitingSilResetUpload:

                        if (comm.PollAsync())
                        {
                            progress = progressData.GetProgressInfo((int)state, 1, jobType);
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                if (comm.GetDataString(1) == "0")
                                {
                                    var devId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                                    if (devId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Prad6x)
                                        state = States.NewResetValues;
                                    else
                                        state = States.reload;
                                }
                                else
                                {
                                    // A value other than "0" triggers another read of the SIL
                                    // reset parameter, with no limit on the number of reads.
                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                    comm.AddParameter(1, DtmConstants.VN_SilResetDevice, true,
                                        IndexBytes(string.Format("{0},{1},{2}", resetType, blockNo, blockSel)));
                                    state = States.waitingSilResetUpload;
                                }
                            }

                            else
                            {
                                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                Success = false;
                                jobDone = true;
                                state = States.doneError;
                            }
                        }
                        break;

                    // Writes two parameters in a single download packet: "1.1" at index "1,0" of
                    // one and 153 at index "6,0,0" of the other. The reload follows only if the
                    // whole packet succeeds.
                    case States.NewResetValues:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameter(1, DtmConstants.VN_Dummy_NEDO,true,IndexBytes(string.Format("{0},{1}", 1, 0)));
                        comm.SetData(1, "1.1");
                        comm.AddParameter(2, DtmConstants.VN_AppCodeRestore, true,IndexBytes(string.Format("{0},{1},{2}",6,0,0)));
                        comm.SetData(2, 153);
                        state = States.waitingNewResetValues;
                        break;

                    // Waits for the combined download. Any error ends the job with the status code
                    // and error text.
                    case States.waitingNewResetValues:

                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                state = States.reload;
                            }
                            else
                            {
                                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                Success = false;
                                jobDone = true;
                                state = States.doneError;
                            }
                        }
                        break;


                    // Serves the Modbus power-down request. On the first completion it reads the
                    // value from the download packet itself, and after that from each new upload.
                    case States.waitingVaporComp:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // Only an integer 0 leads to the reload. Any other value starts a
                                // new upload of the same parameter, with no time limit.
                                if (comm.GetDataInt(1) == 0)
                                {
                                    state = States.reload;
                                }
                                else
                                {
                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                    comm.AddParameter(1, DtmConstants.VN_ModbusDev_PowerDown, true,
                                        IndexBytes(string.Format("53,{0}", 32)));
                                    state = States.waitingVaporComp;
                                }
                            }
                            else
                            {
                                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                Success = false;
                                jobDone = true;
                                state = States.doneError;
                            }

                        }
                        break;

                    // Picks the upload job that matches the device so that the variables are read
                    // again after the reset. Each upload job gets a fresh request of type
                    // uploadGui and null as its last argument.
                    case States.reload:

                        JobRequestData initData = new JobRequestData();
                        initData.JobType = JobTypes.uploadGui;

                        // The measuring type decides the family of upload job. Met6xx devices are
                        // further split by their exact DeviceTypeId, and any type other than
                        // Met6xx or proTrac uses CommJobUploadP2.
                        switch (new ZalvarenSubDeviceId(context.DeviceTypeId).MeasType)
                        {
                            case ZalvarenSubDeviceId.MeasuringTypes.Met6xx:
                                switch (context.DeviceTypeId)
                                {
                                    case DeviceTypes.measTypeDevvarioplics:
                                    case DeviceTypes.measTypeDevvarioplics_com:
                                        reloadJob = new CommJobUploadPlicsmobile(initData, commServer, devData, parList,
                                            transactionsList, context, dictionary, null);
                                        break;
                                    // This device type id is matched as a literal string rather
                                    // than a DeviceTypes constant.
                                    case "160763":
                                        reloadJob = new CommJobUploadPlicsmobile2(initData, commServer, devData, parList,
                                            transactionsList, context, dictionary, null);
                                        break;
                                    case DeviceTypes.measTypeDevmodbusplics:
                                        reloadJob = new CommJobUploadModbus(initData, commServer, devData, parList,
                                            transactionsList, context, dictionary, null);
                                        break;
                                    case DeviceTypes.measTypeDevdischargeplics:
                                        reloadJob = new CommJobUploadJobDis82(initData, commServer, devData, parList,
                                            transactionsList, context, dictionary, null);
                                        break;

                                    case DeviceTypes.measTypeDeveasyflo6_rel1860:
                                    case DeviceTypes.measTypeDeveasyflo6_ver1860:
                                    case DeviceTypes.measTypeDeveasyflo6_rel1864:
                                    case DeviceTypes.measTypeDeveasyflo6_ver1864:
                                    case DeviceTypes.measTypeDeveasyflo6_rel18420:
                                    case DeviceTypes.measTypeDeveasyflo6_ver18420:
                                        reloadJob = new CommJobUploadMetV2(initData, commServer, devData, parList,
                                            transactionsList, context, dictionary, null);
                                        break;
                                    default:
                                        reloadJob = new CommJobUploadMet6xx(initData, commServer, devData, parList,
                                            transactionsList, context, dictionary, null);
                                        break;
                                }
                                state = States.waitingReload;
                                break;

                            case ZalvarenSubDeviceId.MeasuringTypes.proTrac:
                                reloadJob = new CommJobUploadProTrac(initData, commServer, devData, parList,
                                    transactionsList,
                                    context, dictionary, null);
                                state = States.waitingReload;
                                break;

                            default:
                                reloadJob = new CommJobUploadP2(initData, commServer, devData, parList, transactionsList,
                                    context, dictionary, null);
                                state = States.waitingReload;
                                break;
                        }
                        break;


                    // Drives the nested upload job by one call per tick. Its percent (0 to 100) is
                    // scaled into the 80% reload step, so 50% there reports 20 + 0.5 × 80 = 60%
                    // overall.
                    case States.waitingReload:
                        reloadJob.DoJob();
                        progress = progressData.GetProgressInfo((int)state,
                            (double)reloadJob.Progress.Percent / 100, jobType);

                        // The result is taken over only when the nested job reports done. Until
                        // then this state repeats.
                        if (reloadJob.JobState == JobStates.done)
                        {
                            Success = reloadJob.Success;
                            if (!Success)
                            {
                                lastError = reloadJob.GetLastError();
                                state = States.doneError;
                            }
                            else
                            {
                                state = States.doneOK;
                                // On success the device variables are replaced by the ones the
                                // reload job read, and GetVariables returns them.
                                devData = reloadJob.GetVariables();
                            }
                        }
                        break;

                    // Waits for the device to come back after a reboot. The overall deadline set
                    // in waitingStep1 is checked before the shorter retry pause.
                    case States.waitAfterReboot:

                        // Once 120 seconds have passed since the reboot command was accepted, the
                        // job fails with a dictionary error text, even while a retry pause is
                        // still running.
                        if (timeoutTime.CompareTo(System.DateTime.Now) == -1)
                        {
                            lastError = dictionary.Text("104");
                            state = States.doneError;
                        }
                        else
                        {
                            // When the pause is over, the serial number is read to test whether
                            // the device answers again. The index is empty because the parameter
                            // needs none.
                            if (waitTime.CompareTo(System.DateTime.Now) == -1)
                            {
                                state = States.checkAfterReboot;

                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                comm.AddParameter(1, DtmConstants.VN_SerNum, true,
                                    IndexBytes(""));
                            }
                        }
                        break;

                    // A successful serial number read means the device is back, and the variables
                    // are reloaded.
                    case States.checkAfterReboot:

                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                state = States.reload;
                            }
                            else
                            {
                                // A failed read is not an error here. The job waits 5 more seconds
                                // and tries again until the 120-second deadline in waitAfterReboot
                                // is reached. For example, first read at about 30 s, then one read
                                // about every 5 s plus the time each read takes.
                                waitTime = System.DateTime.Now.AddSeconds(5);
                                state = States.waitAfterReboot;
                            }
                        }
                        break;



                    // Used by the totalizer and memory-sensor resets. It reports progress from the
                    // download and ends as soon as it completes, without a reload.
                    case States.waitingTotalizer:
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // On failure this path sets no lastError, so GetSpecificData
                                // reports only the status code with an unchanged error text.
                                state = States.doneOK;
                            }
                            else
                            {
                                state = States.doneError;
                            }
                        }

                        break;

                    // Reads the auto-configuration parameter at index 0 until it returns 0, and
                    // then writes 1 to index 9 of the same parameter.
                    case States.waitingT6xAutoKonfigCheck1:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                // GetDataInt compares the value as an integer here, unlike the
                                // string comparison in waitingStep2.
                                if (comm.GetDataInt(1) == 0)
                                {
                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                    comm.AddParameter(1, DtmConstants.VN_T6xAutoConfig, true,
                                        IndexBytes("9"));
                                    comm.SetData(1, "1");
                                    state = States.waitingT6xAutoKonfigCheck2;
                                }
                                else
                                {
                                    // The read is repeated until the 120-second deadline from
                                    // waitingStep1 passes, and then the job fails.
                                    if (timeoutTime.CompareTo(System.DateTime.Now) == -1)
                                        state = States.doneError;
                                    else
                                    {
                                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                        comm.AddParameter(1, DtmConstants.VN_T6xAutoConfig, true,
                                            IndexBytes("0"));
                                        state = States.waitingT6xAutoKonfigCheck1;
                                    }

                                }
                            }
                            else
                            {
                                state = States.doneError;
                            }

                        }
                        break;

                    // Waits for the index-9 write. If it succeeds, a fixed 60-second wait follows
                    // before the reload.
                    case States.waitingT6xAutoKonfigCheck2:
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                waitTime = System.DateTime.Now.AddSeconds(60);
                                state = States.waitingT6xAutoKonfigCheck3;
                            }
                            else
                            {
                                state = States.doneError;
                            }
                        }
                        break;

                    // The reload starts on the first call after the 60 seconds have passed.
                    case States.waitingT6xAutoKonfigCheck3:
                        if (waitTime.CompareTo(System.DateTime.Now) == -1)
                        {
                            state = States.reload;
                        }
                        break;

                    // Polls the HART command. Its status decides success directly, with no reload
                    // of the variables.
                    case States.waitingResetHartFlag:
                        if (commHart.PollAsync())
                        {
                            commStatus = commHart.GetCommStatus();
                            if (commStatus == 0)
                            {
                                state = States.doneOK;
                            }
                            else
                            {
                                state = States.doneError;
                            }
                            // commHart is cleared once the command has completed, whatever its
                            // result.
                            commHart = null;
                        }
                        break;

                    // Final states set progress to 100% and mark the job done. They can run on
                    // more than one call if the base job keeps calling doJob.
                    case States.doneOK:

                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = true;
                        jobDone = true;
                        break;

                    // Reached from paths that set only the state, so Success and jobDone are set
                    // here as well.
                    case States.doneError:

                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = false;
                        jobDone = true;
                        break;
                }
        }


        public override void Release()
        {
            // We only have to release the application lock, if the job is still active
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// Reports the result to the caller. If the last completed packet returned status 0, the
        /// reset type string is returned as the specific data; otherwise the status and lastError
        /// are returned as error info.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (commStatus == 0)
            {
                // commStatus keeps its last value, so a failure that did not come from a packet
                // status can still take this branch.
                res.SpecificData = resetType;
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        public override ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables GetVariables()
        {
            return devData;
        }

        /// <summary>
        /// Always reports the variables as changed, even for resets that do not reload them.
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
