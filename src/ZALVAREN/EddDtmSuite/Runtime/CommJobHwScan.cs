/*
 * Scans a connected interface for one device and builds an identification record for it, using a
 * state machine that is advanced by repeated doJob calls until jobDone is set. The first upload
 * reads an identity parameter, and its value picks one of two paths. One path is a chain of
 * classic parameter uploads (waitingStepPlics1 to waitingStepPlics3). The other is a structured G3
 * upload (waitingStep1_P3). The connection type reported by the communication server then sets
 * busSelect to VVO, HART, PB or FF. HART scans finish with a HART command 0 exchange, and PB scans
 * on the G3 path finish with an extra profile upload. Along the way vvoIdent, hartIdent and
 * pbIdent are filled in step, and GetScanResult later hands back whichever one busSelect names
 * when Success is true.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Used to scan an interface for devices
    /// </summary>
    public class CommJobHwScan : CommJob
    {
        /// <summary>
        /// Steps of the scan. The numeric value of the current state is passed to
        /// progressData.GetProgressInfo as a step id, so reordering these members changes which
        /// progress step each state reports. For example, waitingStepPlics1 is 1 and
        /// waitingStepPlics2 is 2, which are the two step ids registered in the notStarted case.
        /// </summary>
        private enum States
        {
            notStarted,
            waitingStepPlics1,
            waitingStepPlics2,
            waitingStepPlics3,
            waitingStep1_P3,
            waitingStepHart_P3,
            waitingStepPb_P3,
            initHartCmd0,
            waitingHartCmd0,
            done
        }

        /// <summary>
        /// The packet for the step in progress. Most states replace it with a fresh packet from
        /// commServer before moving on, so only the packet held at that moment is freed by Release.
        /// </summary>
        CommPacket comm;
        /// <summary>
        /// HART channel used only for the final command 0 exchange. It stays null until the
        /// initHartCmd0 state creates it, and Release does not touch it.
        /// </summary>
        HartCommunication commHart;

        /// <summary>
        /// Last status read from comm or commHart. It is kept in a field, and in waitingStepPlics1
        /// it is overwritten with the parameter status when the comm status is 1.
        /// </summary>
        int commStatus;
        string serialnumber;
        string deviceName;
        string deviceTypeNo;
        string measType;
        string busType;
        string subDeviceTypeId;
        /// <summary>
        /// Current step of the state machine. It persists between doJob calls, so a step that is
        /// still waiting on PollAsync resumes where it left off on the next call.
        /// </summary>
        States state;
        /// <summary>
        /// Bus address read in waitingStepPlics3, then copied into vvoIdent and, depending on
        /// busSelect, into hartIdent or pbIdent.
        /// </summary>
        int fieldBusAddress;
        /// <summary>
        /// Manufacturer id, either read from the device or filled in from a fallback rule in
        /// waitingStepPlics3. On the G3 path it comes from the "man" struct element.
        /// </summary>
        int fieldBusManufacturerId;
        /// <summary>
        /// Device type read from the "typ" element on the G3 path only. It is used to compute a sub
        /// device type and is written to pbIdent.TypeID in hexadecimal.
        /// </summary>
        int fieldBusDeviceType;
        /// <summary>
        /// Stored only so the G3 path can pass it to P3Functions.GetSubDeviceTypeForBusId.
        /// </summary>
        DtmContext context;

        // variables to identify the used interface
        string busSelect;
        /// <summary>
        /// Result record returned by GetScanResult when busSelect is "HART".
        /// </summary>
        HardwareScan.HartScanIdent hartIdent;
        /// <summary>
        /// Result record for "VVO". It is filled on every successful path, and the HART and PB
        /// records copy values such as SpareElectronics from it.
        /// </summary>
        HardwareScan.VvoScanIdent vvoIdent;
        /// <summary>
        /// Result record returned by GetScanResult when busSelect is "PB".
        /// </summary>
        HardwareScan.PbScanIdent pbIdent;

        /// <summary>
        /// Initialize the job
        /// </summary>
        /// <param name="initData">job request data</param>
        /// <param name="commServer">Object for communication between DTM and Device</param>
        /// <param name="context">Context of the application</param>
        /// <param name="dictionary">Dictionary containing the language specific text resources</param>
        public CommJobHwScan(JobRequestData initData, NetCommWrapper commServer, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            // Sets the start conditions. The scan begins in notStarted, and busSelect defaults to
            // "VVO", so that value is kept unless the communication server reports a HART, PB or
            // FF connection.
            jobType = JobTypes.hwScan;
            state = States.notStarted;
            deviceName = "";
            subDeviceTypeId = "";
            fieldBusAddress = 0;
            this.context = context;

            // commHart stays null until the initHartCmd0 state. Only waitingHartCmd0 dereferences
            // it, and that state can only be reached through initHartCmd0.
            commHart = null;
            hartIdent = new HardwareScan.HartScanIdent();
            vvoIdent = new HardwareScan.VvoScanIdent();
            pbIdent = new HardwareScan.PbScanIdent();
            busSelect = "VVO";
        }


        /// <summary>
        /// Do the job - read parameteres from device
        /// </summary>
        protected override void doJob()
        {
            // When a case sets nextStep, the do loop below runs the new state in the same call
            // instead of waiting for the next doJob call. This lets a finished poll flow straight
            // into the following step, or into done.
            bool nextStep = false;

            // Cancellation is checked only once, at the start of each doJob call. A cancel request
            // therefore ends the job before any further poll, with lastError set to "Canceled" and
            // Success false.
            if (releaseRequest == true)
            {
                state = States.done;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else
            {
                // A case that is still waiting on PollAsync leaves nextStep false and breaks, so
                // doJob returns and the same state is polled again on the next call.
                do
                {
                    nextStep = false;

                    #region Job State Conrol
                    // Each waiting state follows the same pattern: report progress, poll comm, and
                    // when the packet is complete, check its status. Then it either queues the
                    // next packet and state, or stores an error and moves to done.
                    switch (state)
                    {
                        #region notStarted
                        case States.notStarted:
                            // Registers two progress steps that share the same text resource, one
                            // with one trailing dot and one with two. Their ids 1 and 2 match the
                            // numeric values of waitingStepPlics1 and waitingStepPlics2.
                            progressData.EndPerc = 10;
                            progressData.AddStep(1, 50, dictionary.Text("4214") + ".");
                            progressData.AddStep(2, 50, dictionary.Text("4214") + "..");

                            // Scan VVO Servicce interface first with VVO Command ReadIdentity
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            // The single parameter read here is what waitingStepPlics1 inspects,
                            // as data string 1, to choose the protocol path.
                            comm.AddParameter(1, 93, false, CommJob.IndexBytes("0"));
                            // No nextStep is set, so the upload is first polled on the next doJob
                            // call.
                            state = States.waitingStepPlics1;
                            break;
                        #endregion
                        #region waitingStep1P1
                        case States.waitingStepPlics1:
                            // The progress percentage comes from the packet, and the step id comes
                            // from the state's numeric value.
                            progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                            if (comm.PollAsync())
                            {
                                // goContinue stays true only when the identity value matched none
                                // of the recognised answers. In that case the job ends with text
                                // resource 3338 as lastError.
                                bool goContinue = true;
                                commStatus = comm.GetCommStatus();
                                if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                                {
                                    // A value of "65535" sends the scan down the G3 path. A fresh
                                    // packet with four G3 parameters (slots 1, 3, 4 and 5) is
                                    // queued, and waitingStep1_P3 reads them back by the same slot
                                    // numbers.
                                    if (comm.GetDataString(1) == "65535")
                                    {
                                        //P3 
                                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                        comm.AddParameterG3(1, 1);
                                        comm.AddParameterG3(3, 11);
                                        comm.AddParameterG3(4, 3);
                                        comm.AddParameterG3(5, 2);
                                        state = States.waitingStep1_P3;
                                        goContinue = false;
                                    }
                                    // A value of "20" or "0" leads to six classic uploads. In
                                    // waitingStepPlics2 their slots are read back as 1 serial
                                    // number, 2 tag, 3 device type number, 4 measuring type, 5 bus
                                    // type and 6 device name, so the slot numbers here and there
                                    // must stay in step.
                                    if ((comm.GetDataString(1) == "20") || // serialnumber 
                                        (comm.GetDataString(1) == "0")) 		// serialnumber 
                                    {
                                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                        comm.AddParameter(1, 41, true, CommJob.IndexBytes("0,0"));
                                        comm.AddParameter(2, 06, true, CommJob.IndexBytes("0,0"));
                                        comm.AddParameter(3, 29, true, CommJob.IndexBytes("0"));
                                        comm.AddParameter(4, 29, true, CommJob.IndexBytes("1"));
                                        comm.AddParameter(5, 29, true, CommJob.IndexBytes("6"));
                                        comm.AddParameter(6, 09, true, CommJob.IndexBytes(""));
                                        state = States.waitingStepPlics2;
                                        goContinue = false;
                                    }

                                    // Any other identity value ends the scan here.
                                    if (goContinue == true)
                                    {
                                        lastError = dictionary.Text("3338");
                                        Success = false;
                                        jobDone = true;
                                        state = States.done;
                                    }
                                    // Setting nextStep is what lets a new upload be polled at
                                    // once, or lets the done case set jobDone in this same call.
                                    nextStep = true;
                                }
                                else
                                {
                                    // A comm status of 1 is reported through the status of
                                    // parameter 1. For example, a parameter status of 5 gives
                                    // lastError "E5". Any other failing comm status gives "E" plus
                                    // that status, a line break and the packet's error text.
                                    if (comm.GetCommStatus() == 1)
                                    {
                                        commStatus = comm.GetParameterStatus(1);
                                        lastError = "E" + comm.GetParameterStatus(1).ToString();
                                    }
                                    else
                                    {
                                        lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                    }

                                    Success = false;
                                    jobDone = true;
                                    state = States.done;
                                }
                            }
                            break;
                        #endregion
                        #region WaitingStep1 P2
                        // Second classic step. It stores the identity strings, derives the sub
                        // device type, decides busSelect, and queues the address, device type and
                        // manufacturer reads.
                        case States.waitingStepPlics2:
                            progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                            if (comm.PollAsync())
                            {
                                commStatus = comm.GetCommStatus();
                                if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                                {
                                    deviceTypeNo = comm.GetDataString(3);
                                    measType = comm.GetDataString(4);
                                    busType = comm.GetDataString(5);
                                    // The sub device id is built from device type number, bus type
                                    // and measuring type. Its SubId becomes the DTM type id and is
                                    // later used as the lookup key in waitingStepPlics3.
                                    ZalvarenSubDeviceId zalvarenSubId = new ZalvarenSubDeviceId(deviceTypeNo, busType, measType);
                                    subDeviceTypeId = zalvarenSubId.SubId;
                                    serialnumber = comm.GetDataString(1);
                                    vvoIdent.SerialNumber = serialnumber;
                                    vvoIdent.DtmTypeID = subDeviceTypeId;
                                    vvoIdent.DeviceName = comm.GetDataString(6);
                                    vvoIdent.Tag = comm.GetDataString(2);
                                    // A device type number of "60" marks the device as spare
                                    // electronics, and that flag is copied into the HART and PB
                                    // records below.
                                    if (deviceTypeNo == "60")
                                        vvoIdent.SpareElectronics = true;

                                    // The three connection checks run in order and each one
                                    // overwrites busSelect. If more than one reports true, FF wins
                                    // over PB, and PB wins over HART. If none reports true,
                                    // busSelect keeps "VVO".
                                    if (commServer.ConnectedViaHart() == true)
                                    {
                                        busSelect = "HART";
                                        hartIdent.SubDeviceType = subDeviceTypeId;
                                        hartIdent.SerialNumber = serialnumber;
                                        hartIdent.ShortTag = comm.GetDataString(2);
                                        hartIdent.SpareElectronics = vvoIdent.SpareElectronics;
                                    }
                                    if (commServer.ConnectedViaPB() == true)
                                    {
                                        busSelect = "PB";
                                        pbIdent.SubDeviceType = subDeviceTypeId;
                                        pbIdent.SerialNumber = serialnumber;
                                        pbIdent.Tag = comm.GetDataString(2);
                                        pbIdent.Device_id = comm.GetDataString(6);
                                        pbIdent.SpareElectronics = vvoIdent.SpareElectronics;
                                    }
                                    if (commServer.ConnectedViaFF() == true)
                                    {
                                        busSelect = "FF";
                                    }

                                    //P2 - read address, manId via VVO an d HART, P3 Device use simple way since only hart available 
                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                    // The address always goes into slot 1, with a different index
                                    // per bus type of the sub device id, and waitingStepPlics3
                                    // reads slot 1 as the address. Slot 2 is not used in this
                                    // packet.
                                    if (zalvarenSubId.IsHartDevice() == true)
                                    {
                                        // hart address
                                        comm.AddParameter(1, 44, true, CommJob.IndexBytes("1,1"));
                                    }
                                    if (zalvarenSubId.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                                    {
                                        // profibus address
                                        comm.AddParameter(1, 44, true, CommJob.IndexBytes("2,1"));
                                    }
                                    if (zalvarenSubId.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                                    {
                                        // ff address
                                        comm.AddParameter(1, 44, true, CommJob.IndexBytes("5,1"));
                                    }
                                    // Slot 3 is read as the device type and slot 4 as the
                                    // manufacturer id. Each has its own fallback in
                                    // waitingStepPlics3 when its parameter status is not 0.
                                    comm.AddParameter(3, 159, true, CommJob.IndexBytes("2,0,0"));    //device Type
                                    comm.AddParameter(4, 159, true, CommJob.IndexBytes("1,0,0"));    //manId
                                    state = States.waitingStepPlics3;
                                    nextStep = true;
                                }
                                else
                                {
                                    // Same error reporting as in waitingStepPlics1. Here jobDone
                                    // is set directly in both branches.
                                    if (comm.GetCommStatus() == 1)
                                    {
                                        lastError = "E" + comm.GetParameterStatus(1).ToString();
                                        jobDone = true;
                                        Success = false;
                                    }
                                    else
                                    {
                                        lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                        jobDone = true;
                                        Success = false;
                                    }
                                    state = States.done;
                                }
                            }
                            break;
                        #endregion
                        #region WaitingStep1 P3
                        // Last classic step. It collects the address, device type and manufacturer
                        // id, filling in fallbacks where the device did not supply them, and then
                        // either finishes or moves on to HART command 0.
                        case States.waitingStepPlics3:
                            progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                            if (comm.PollAsync())
                            {
                                commStatus = comm.GetCommStatus();
                                // Besides a full success, a VVO error is also accepted when
                                // parameter 3 or parameter 4 reports status 132. The address in
                                // slot 1 is still used in that case, and the other two values fall
                                // back to the rules below.
                                if ((commStatus == (int)NetCommWrapper.VVOCommState.OK) ||
                                    ((commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode) &&
                                    ((comm.GetParameterStatus(3) == 132) ||
                                     (comm.GetParameterStatus(4) == 132))))
                                {
                                    // address parameter is mandatory!!!
                                    fieldBusAddress = comm.GetDataInt(1);
                                    // The ZalvarenSubDeviceId from waitingStepPlics2 is a local
                                    // there, so it is rebuilt here from the same three stored
                                    // strings to get the same SubId and bus type.
                                    vvoIdent.Address = fieldBusAddress;
                                    ZalvarenSubDeviceId zalvarenSubId = new ZalvarenSubDeviceId(deviceTypeNo, busType, measType);
                                    // A parameter status of 0 means the device supplied its type.
                                    // It is kept as a decimal string for VVO and written as
                                    // uppercase hex for PB, so a value of 226 gives "E2".
                                    if (comm.GetParameterStatus(3) == 0)
                                    {
                                        vvoIdent.DeviceTypeID = comm.GetDataString(3);
                                        pbIdent.TypeID = string.Format("{0:X}", comm.GetDataInt(3));
                                    }
                                    else
                                    {
                                        // Fallback table of pairs: the first entry is the device
                                        // type id, the second is the SubId it belongs to. Several
                                        // SubIds share one device type id. The lookup compares
                                        // only the second column.
                                        string[][] ids = 
                                    {
                                        // HartDeviceId, SubId
                                        new string[] {"226",   "51051"},
                                        new string[] {"1903",  "52051"},
                                        new string[] {"1903",  "54051"},

                                        new string[] {"226",   "51052"},
                                        new string[] {"1903",  "52052"},
                                        new string[] {"1903",  "54052"},

                                        new string[] {"226",   "51053"},
                                        new string[] {"1903",  "52053"},
                                        new string[] {"1903",  "54053"},

                                        new string[] {"226",   "51054"},
                                        new string[] {"1903",  "52054"},
                                        new string[] {"1903",  "54054"},

                                        new string[] {"226",   "51055"},
                                        new string[] {"1903",  "52055"},
                                        new string[] {"1903",  "54055"},

                                        new string[] {"226",   "51061"},
                                        new string[] {"1903",  "52061"},
                                        new string[] {"1903",  "54061"},

                                        new string[] {"226",   "51063"},
                                        new string[] {"1903",  "52063"},
                                        new string[] {"1903",  "54063"},

                                        new string[] {"226",   "51064"},
                                        new string[] {"1903",  "52064"},
                                        new string[] {"1903",  "54064"},

                                        new string[] {"226",   "51065"},
                                        new string[] {"1903",  "52065"},
                                        new string[] {"1903",  "54065"},

                                        new string[] {"226",   "51066"},
                                        new string[] {"1903",  "52066"},
                                        new string[] {"1903",  "54066"},

                                        new string[] {"226",   "51067"},
                                        new string[] {"1903",  "52067"},
                                        new string[] {"1903",  "54067"},

                                        new string[] {"225",   "81065"},
                                        new string[] {"3067",  "82065"},
                                        new string[] {"3067",  "84065"},

                                        new string[] {"221",   "51150"},

                                        new string[] {"227",   "61062"},
                                        new string[] {"227",   "61063"},
                                        new string[] {"227",   "61064"},
                                        new string[] {"227",   "61065"},
                                        new string[] {"227",   "61066"},
                                        new string[] {"227",   "61067"},
                                        new string[] {"227",   "61069"},
                                        new string[] {"1902",  "62062"},
                                        new string[] {"1902",  "62063"},
                                        new string[] {"1902",  "62064"},
                                        new string[] {"1902",  "62065"},
                                        new string[] {"1902",  "62066"},
                                        new string[] {"1902",  "62067"},
                                        new string[] {"1902",  "62069"},
                                        new string[] {"1902",  "64062"},
                                        new string[] {"1902",  "64063"},
                                        new string[] {"1902",  "64064"},
                                        new string[] {"1902",  "64065"},
                                        new string[] {"1902",  "64066"},
                                        new string[] {"1902",  "64067"},
                                        new string[] {"1902",  "64069"},

                                        new string[] {"231",   "31061"},
                                        new string[] {"1905",  "32061"},
                                        new string[] {"1905",  "34061"},

                                        new string[] {"231",   "31062"},
                                        new string[] {"1905",  "32062"},
                                        new string[] {"1905",  "34062"},

                                        new string[] {"231",   "31063"},
                                        new string[] {"1905",  "32063"},
                                        new string[] {"1905",  "34063"},

                                        new string[] {"231",   "31065"},
                                        new string[] {"1905",  "32065"},
                                        new string[] {"1905",  "34065"},

                                        new string[] {"231",   "31066"},
                                        new string[] {"1905",  "32066"},
                                        new string[] {"1905",  "34066"},

                                        new string[] {"231",   "31067"},
                                        new string[] {"1905",  "32067"},
                                        new string[] {"1905",  "34067"},

                                        new string[] {"230",   "21061"},
                                        new string[] {"1904",  "22061"},
                                        new string[] {"1904",  "24061"},

                                        new string[] {"230",   "21062"},
                                        new string[] {"1904",  "22062"},
                                        new string[] {"1904",  "24062"},

                                        new string[] {"230",   "21063"},
                                        new string[] {"1904",  "22063"},
                                        new string[] {"1904",  "24063"},

                                        new string[] {"230",   "21064"},
                                        new string[] {"1904",  "22064"},
                                        new string[] {"1904",  "24064"},

                                        new string[] {"230",   "21065"},
                                        new string[] {"1904",  "22065"},
                                        new string[] {"1904",  "24065"},

                                        new string[] {"230",   "21066"},
                                        new string[] {"1904",  "22066"},
                                        new string[] {"1904",  "24066"},

                                        new string[] {"20061", "20061"},
                                        new string[] {"20062", "20062"},

                                        new string[] {"232",   "11061"},
                                        new string[] {"1906",  "12061"},
                                        new string[] {"1906",  "14061"},

                                        new string[] {"232",   "11062"},
                                        new string[] {"1906",  "12062"},
                                        new string[] {"1906",  "14062"},

                                        new string[] {"232",   "11063"},
                                        new string[] {"1906",  "12063"},
                                        new string[] {"1906",  "14063"},

                                        new string[] {"232",   "11065"},
                                        new string[] {"1906",  "12065"},
                                        new string[] {"1906",  "14065"},

                                        new string[] {"232",   "11066"},
                                        new string[] {"1906",  "12066"},
                                        new string[] {"1906",  "14066"},

                                        new string[] {"232",   "11067"},
                                        new string[] {"1906",  "12067"},
                                        new string[] {"1906",  "14067"},

                                        new string[] {"232",   "11068"},
                                        new string[] {"1906",  "12068"},
                                        new string[] {"1906",  "14068"},
                                        };

                                        // Linear search where the first row whose SubId matches
                                        // wins. If no row matches, vvoIdent.DeviceTypeID and
                                        // pbIdent.TypeID are left unset by this step.
                                        for (int i = 0; i < ids.Length; i++)
                                        {
                                            if (ids[i][1] == zalvarenSubId.SubId)
                                            {
                                                vvoIdent.DeviceTypeID = ids[i][0];
                                                // The table value is parsed and re-formatted as hex
                                                // for PB. For example, "1903" becomes "76F". Every
                                                // first-column entry is a decimal integer, so
                                                // int.Parse succeeds on any matched row.
                                                pbIdent.TypeID = string.Format("{0:X}", int.Parse(ids[i][0]));
                                                break;
                                            }
                                        }
                                    }

                                    // With status 0 the device's own manufacturer id is used.
                                    // Otherwise a fixed id is chosen by bus type, with the same
                                    // value for HART and PB. If none of the three bus checks
                                    // matches, the field keeps its previous value, which is 0 on
                                    // this path.
                                    if (comm.GetParameterStatus(4) == 0)
                                    {
                                        fieldBusManufacturerId = comm.GetDataInt(4);
                                    }
                                    else
                                    {
                                        if (zalvarenSubId.IsHartDevice() == true)
                                        {
                                            fieldBusManufacturerId = 98;
                                        }
                                        if (zalvarenSubId.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                                        {
                                            fieldBusManufacturerId = 98;
                                        }
                                        if (zalvarenSubId.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                                        {
                                            fieldBusManufacturerId = 5654347;		// FF
                                        }
                                    }
                                    // Copied into vvoIdent before the bus decision, so every
                                    // result record built on this path carries the same
                                    // manufacturer id.
                                    vvoIdent.ManufacturerIdentificationCode = fieldBusManufacturerId;

                                    // busSelect was set in waitingStepPlics2 from the connection
                                    // type. Only HART needs a further step (command 0). VVO,
                                    // PROFIBUS and FF finish here.
                                    if ((busSelect == "VVO") || (busSelect == "FF"))
                                    {
                                        state = States.done;
                                        Success = true;
                                    }
                                    // HART does not set Success here. That is only done after
                                    // command 0 succeeds in waitingHartCmd0. The address and
                                    // manufacturer id are stored now because the command 0 reply
                                    // does not set ShortAddress.
                                    if (busSelect == "HART")
                                    {
                                        state = States.initHartCmd0;
                                        hartIdent.ManufacturerIdentificationCode = fieldBusManufacturerId;
                                        hartIdent.ShortAddress = fieldBusAddress;
                                    }
                                    if (busSelect == "PB")
                                    {
                                        // The PB record stores the manufacturer id as a decimal
                                        // string, unlike the hex TypeID.
                                        pbIdent.Device_man_id = fieldBusManufacturerId.ToString();
                                        pbIdent.Address = fieldBusAddress;
                                        // Profile Revision is 3.00
                                        pbIdent.ProfileRevisionPA = "768";
                                        state = States.done;
                                        Success = true;
                                    }
                                }
                                else
                                {
                                    // On this path jobDone is not set here. Because nextStep stays
                                    // false, the done case sets it on the next doJob call.
                                    lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                    Success = false;
                                    state = States.done;
                                }
                            }
                            break;
                        #endregion
                        #region waitingStep1_P3
                        // G3 path. It reads the identity struct and the name, tag and spare
                        // electronics slots, decides busSelect, and then either finishes or queues
                        // a bus-specific follow-up upload.
                        case States.waitingStep1_P3:
                            progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                            if (comm.PollAsync())
                            {
                                commStatus = comm.GetCommStatus();
                                if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                                {
                                    // The element list is the layout of G3 slot 1: manufacturer,
                                    // type, bus type, measuring type, serial number and id. Its
                                    // order and types must match the device data, because
                                    // GetDataStructG3 fills the elements in place.
                                    CommPacket.VvoStructElement[] structElems = new CommPacket.VvoStructElement[6];
                                    structElems[0] = new CommPacket.VvoStructElement("man", "ULONG");
                                    structElems[1] = new CommPacket.VvoStructElement("typ", "ULONG");
                                    structElems[2] = new CommPacket.VvoStructElement("bustyp", "UBYTE");
                                    structElems[3] = new CommPacket.VvoStructElement("messpr", "UBYTE");
                                    structElems[4] = new CommPacket.VvoStructElement("snr", "ULONG");
                                    structElems[5] = new CommPacket.VvoStructElement("id", "ULONG");
                                    comm.GetDataStructG3(1, ref structElems, false);

                                    // so that scan is possible if the P3 device is connected with harting box.
                                    if (commServer.ConnectedViaHart() == true)
                                    {
                                        busSelect = "HART";
                                    }
                                    if (commServer.ConnectedViaPB() == true)
                                    {
                                        busSelect = "PB";
                                    }
                                    if (commServer.ConnectedViaFF() == true)
                                    {
                                        busSelect = "FF";
                                    }
                                    // Manufacturer and device type are parsed to integers for the
                                    // PB record and the sub device type lookup. The other elements
                                    // are kept as strings for the identity records.
                                    fieldBusManufacturerId = DtmMethodsBase.IntParse(structElems[0].Data.ToString());
                                    fieldBusDeviceType = DtmMethodsBase.IntParse(structElems[1].Data.ToString());
                                    serialnumber = structElems[4].Data.ToString();
                                    deviceTypeNo = structElems[1].Data.ToString();
                                    busType = structElems[2].Data.ToString();
                                    subDeviceTypeId = structElems[5].Data.ToString();
                                    measType = structElems[3].Data.ToString();

                                    P3Functions p3Functions = new P3Functions();
                                    // An id of "0" from the device means no sub device type was
                                    // supplied. One is then derived through P3Functions from
                                    // manufacturer, device type, bus type, measuring type and the
                                    // stored context.
                                    if (subDeviceTypeId == "0")
                                    {
                                        subDeviceTypeId = p3Functions.GetSubDeviceTypeForBusId(fieldBusManufacturerId, fieldBusDeviceType,
                                            busType, measType, context);
                                    }

                                    structElems = new CommPacket.VvoStructElement[1];
                                    structElems[0] = new CommPacket.VvoStructElement("spareEl", "UBYTE");
                                    // Slot 4 holds one byte, and only a value of exactly 1 counts
                                    // as spare electronics.
                                    comm.GetDataStructG3(4, ref structElems, false);
                                    vvoIdent.SpareElectronics = (structElems[0].GetDataByte == 1);

                                    // tag for VVO !!!
                                    structElems = new CommPacket.VvoStructElement[1];
                                    structElems[0] = new CommPacket.VvoStructElement("name", "ASCII", 20);
                                    // Slot 5 is read as the device name and slot 3 as the tag.
                                    // Both are 20-character ASCII fields, so the slot order queued
                                    // in waitingStepPlics1 matters.
                                    comm.GetDataStructG3(5, ref structElems, false);
                                    deviceName = structElems[0].Data.ToString();

                                    structElems = new CommPacket.VvoStructElement[1];
                                    structElems[0] = new CommPacket.VvoStructElement("name", "ASCII", 20);
                                    comm.GetDataStructG3(3, ref structElems, false);
                                    string tag = structElems[0].Data.ToString();

                                    vvoIdent.DeviceTypeID = deviceTypeNo;
                                    vvoIdent.DeviceName = deviceName;
                                    vvoIdent.DtmTypeID = subDeviceTypeId;
                                    vvoIdent.ManufacturerIdentificationCode = fieldBusManufacturerId;
                                    vvoIdent.SerialNumber = serialnumber;
                                    vvoIdent.Tag = tag;
                                    vvoIdent.BusType = busType;

                                    if (busSelect == "HART")
                                    {
                                        hartIdent.SubDeviceType = subDeviceTypeId;
                                        hartIdent.SerialNumber = serialnumber;
                                        hartIdent.ShortTag = tag;
                                        hartIdent.SpareElectronics = vvoIdent.SpareElectronics;
                                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                        // HART needs one more G3 read, of the short address and
                                        // current mode, before command 0 can run.
                                        comm.AddParameterG3(1, 60007);
                                        state = States.waitingStepHart_P3;
                                    }
                                    if (busSelect == "PB")
                                    {
                                        pbIdent.SerialNumber = serialnumber;
                                        pbIdent.SubDeviceType = subDeviceTypeId;
                                        pbIdent.TypeID = (string.Format("{0:X}", fieldBusDeviceType));
                                        pbIdent.Device_man_id = fieldBusManufacturerId.ToString();
                                        pbIdent.Tag = tag;
                                        pbIdent.SpareElectronics = vvoIdent.SpareElectronics;
                                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                        // The PB follow-up queues six G3 parameters.
                                        // waitingStepPb_P3 reads slots 1 to 6 in this same order
                                        // as identification, address, device id, profile specific
                                        // type, hardware revision and software revision.
                                        comm.AddParameterG3(1, 0x4000);
                                        comm.AddParameterG3(2, 0x4022);
                                        comm.AddParameterG3(3, 0x400B);
                                        comm.AddParameterG3(4, 0xC000);
                                        comm.AddParameterG3(5, 0x4009);
                                        comm.AddParameterG3(6, 0x4008);
                                        state = States.waitingStepPb_P3;
                                    }
                                    if ((busSelect == "VVO") || (busSelect == "FF"))
                                    {
                                        state = States.done;
                                        Success = true;
                                    }

                                    // Looping again either sets jobDone through the done case, or
                                    // polls the newly queued HART or PB packet right away.
                                    nextStep = true;
                                }
                                else
                                {
                                    if (comm.GetCommStatus() == 1)
                                    {
                                        lastError = "E" + comm.GetParameterStatus(1).ToString();
                                        Success = false;
                                    }
                                    else
                                    {
                                        lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                        Success = false;
                                    }
                                    // On failure the packet is released here before done is
                                    // reached, and jobDone is set directly.
                                    comm.Release();
                                    state = States.done;
                                    jobDone = true;
                                }
                            }
                            break;
                        #endregion
                        #region waitingStepHart_P3
                        // Reads the HART short address over G3 and stores it in both the HART and
                        // VVO records. The currentMode byte is read but not used.
                        case States.waitingStepHart_P3:
                            progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                            if (comm.PollAsync())
                            {
                                commStatus = comm.GetCommStatus();
                                if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                                {
                                    CommPacket.VvoStructElement[] structElems = new CommPacket.VvoStructElement[2];
                                    structElems[0] = new CommPacket.VvoStructElement("address", "UBYTE");
                                    structElems[1] = new CommPacket.VvoStructElement("currentMode", "UBYTE");
                                    comm.GetDataStructG3(1, ref structElems, false);
                                    hartIdent.ShortAddress = structElems[0].GetDataByte;
                                    vvoIdent.Address = structElems[0].GetDataByte;
                                    // No nextStep is set, so the HART channel is created on the
                                    // next doJob call, and polled on the call after that.
                                    state = States.initHartCmd0;

                                    // HART specific HART Cmd0

                                }
                                else
                                {
                                    if (comm.GetCommStatus() == 1)
                                    {
                                        lastError = "E" + comm.GetParameterStatus(1).ToString();
                                        Success = false;
                                    }
                                    else
                                    {
                                        lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                        Success = false;
                                    }
                                    comm.Release();
                                    state = States.done;
                                    jobDone = true;
                                }
                            }
                            break;
                        #endregion
                        #region waitingStepPb_P3
                        // Unpacks the six PB slots into pbIdent. Revision values are turned into
                        // decimal strings, so a ProfileRevision word of 768 is stored as "768",
                        // the same form the classic path writes.
                        case States.waitingStepPb_P3:
                            progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                            if (comm.PollAsync())
                            {
                                commStatus = comm.GetCommStatus();
                                if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                                {
                                    CommPacket.VvoStructElement[] structElems = new CommPacket.VvoStructElement[9];
                                    structElems[0] = new CommPacket.VvoStructElement("Reserved", "UBYTE");
                                    structElems[1] = new CommPacket.VvoStructElement("BlockObject", "UBYTE");
                                    structElems[2] = new CommPacket.VvoStructElement("ParentClass", "UBYTE");
                                    structElems[3] = new CommPacket.VvoStructElement("Class", "UBYTE");
                                    structElems[4] = new CommPacket.VvoStructElement("DevRev", "UWORD");
                                    structElems[5] = new CommPacket.VvoStructElement("DevRevComp", "UWORD");
                                    structElems[6] = new CommPacket.VvoStructElement("DDRevision", "UWORD");
                                    structElems[7] = new CommPacket.VvoStructElement("Profile", "UWORD");
                                    structElems[8] = new CommPacket.VvoStructElement("ProfileRevision", "UWORD");
                                    // Only the last element, ProfileRevision, is kept. The others
                                    // exist so the struct offsets line up with the device data.
                                    comm.GetDataStructG3(1, ref structElems, false);
                                    pbIdent.ProfileRevisionPA = structElems[8].GetDataUInt16.ToString();

                                    structElems = new CommPacket.VvoStructElement[1];
                                    structElems[0] = new CommPacket.VvoStructElement("Address", "UBYTE");
                                    comm.GetDataStructG3(2, ref structElems, false);
                                    pbIdent.Address = structElems[0].GetDataByte;

                                    structElems = new CommPacket.VvoStructElement[1];
                                    structElems[0] = new CommPacket.VvoStructElement("DeviceID", "ASCII");
                                    comm.GetDataStructG3(3, ref structElems, false);
                                    pbIdent.Device_id = structElems[0].Data.ToString();

                                    structElems = new CommPacket.VvoStructElement[3];
                                    structElems[0] = new CommPacket.VvoStructElement("Rev", "UBYTE");
                                    structElems[1] = new CommPacket.VvoStructElement("Obj", "UBYTE");
                                    structElems[2] = new CommPacket.VvoStructElement("Parent_Class", "UWORD");
                                    // Of this struct only Parent_Class is kept, as the PA profile
                                    // specific type.
                                    comm.GetDataStructG3(4, ref structElems, false);
                                    pbIdent.ProfileSpecificTypePA = structElems[2].GetDataUInt16.ToString();

                                    structElems = new CommPacket.VvoStructElement[1];
                                    structElems[0] = new CommPacket.VvoStructElement("Rev", "UWORD");
                                    comm.GetDataStructG3(5, ref structElems, false);
                                    pbIdent.HardwareRevisionPA = structElems[0].GetDataUInt16.ToString();

                                    structElems = new CommPacket.VvoStructElement[1];
                                    structElems[0] = new CommPacket.VvoStructElement("Rev", "UWORD");
                                    comm.GetDataStructG3(6, ref structElems, false);
                                    pbIdent.SoftwareRevisionPA = structElems[0].GetDataUInt16.ToString();

                                    // Success is set without nextStep, so jobDone follows on the
                                    // next doJob call through the done case.
                                    Success = true;
                                    state = States.done;
                                }
                                else
                                {
                                    if (comm.GetCommStatus() == 1)
                                    {
                                        lastError = "E" + comm.GetParameterStatus(1).ToString();
                                        Success = false;
                                    }
                                    else
                                    {
                                        lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                                        Success = false;
                                    }
                                    comm.Release();
                                    state = States.done;
                                    jobDone = true;
                                }
                            }
                            break;
                        #endregion
                        #region initHartCmd0
                        case States.initHartCmd0:
                            // Opens a HART channel with argument 0, which matches the command 0
                            // identity request that waitingHartCmd0 decodes.
                            commHart = commServer.NewHartCommunication(0);
                            state = States.waitingHartCmd0;
                            break;
                        #endregion
                        #region waitingHartCmd0
                        case States.waitingHartCmd0:
                            // Every outcome of a completed HART poll moves to done, so the job
                            // always ends once this poll returns true.
                            if (commHart.PollAsync())
                            {
                                commStatus = commHart.GetCommStatus();
                                // Comm statuses 0 and 1 are both accepted. The reply is then still
                                // checked for length and for its first byte.
                                if (commStatus <= 1)
                                {
                                    byte[] data = commHart.GetDataArray();
                                    // Data bytes up to index 11 are read below, so any reply
                                    // shorter than 12 bytes is rejected with text resource 10115.
                                    if (data.Length < 12)
                                    {
                                        // Hart Cmd0
                                        lastError = dictionary.Text("10115");
                                        Success = false;
                                    }
                                    else if (!(data[0] == 254))
                                    {
                                        // no ack from hart Cmd0
                                        lastError = dictionary.Text("10115");
                                        Success = false;
                                    }
                                    else
                                    {
                                        // Bytes 9 to 11 form a big-endian 24-bit device id. For
                                        // example, bytes 0x01, 0x02 and 0x03 give 65536 + 512 + 3
                                        // = 66051.
                                        int deviceCode = (65536 * data[9]) + (256 * data[10]) + (data[11]);
                                        hartIdent.DeviceTypeID = data[2];
                                        hartIdent.ManufacturerIdentificationCode = data[1];
                                        hartIdent.DeviceID = deviceCode;
                                        hartIdent.UniversalCommandRevisionLevel = data[4];
                                        hartIdent.DeviceCommandRevisionLevel = data[5];
                                        hartIdent.SoftwareRevision = data[6].ToString();
                                        // Byte 7 is split into a 5-bit major and a 3-bit minor
                                        // revision. For example, 0x29 (41) gives (41 & 0xF8) >> 3
                                        // = 5 and 41 & 0x07 = 1, so the revision is "5.1".
                                        hartIdent.HardwareRevision = ((data[7] & 0xf8) >> 3).ToString() + "." + ((data[7] & 0x07)).ToString();
                                        hartIdent.DeviceFlag = data[8];
                                        Success = true;
                                    }
                                }
                                else
                                {
                                    // no communication via HART
                                    lastError = dictionary.Text("10115");
                                    Success = false;
                                }
                                state = States.done;
                            }
                            break;
                        #endregion
                        #region done
                        // Terminal state. Reaching it sets jobDone, whether the failure or success
                        // was recorded in an earlier step or an earlier call.
                        case States.done:
                            jobDone = true;
                            break;
                        #endregion
                    }
                    #endregion
                } while (nextStep == true);
            }
        }


        /// <summary>
        /// Release the communication object
        /// </summary>
        public override void Release()
        {
            // Frees only the packet currently held in comm. Packets replaced earlier in the scan
            // and the HART channel are not released here.
            if (comm != null)
            {
                comm.Release();
            }
        }


        /// <summary>
        /// Get the specific data of the job to assemly com result for the job host
        /// </summary>
        /// <param name="res">The structure which has to be assembled by the job</param>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // The scan result is not passed through CommServiceResult, so SpecificData is always
            // null. Callers read the result through GetScanResult and ScannedBusType instead.
            res.SpecificData = null;
        }


        /// <summary>
        /// Returns the identity record selected by busSelect, as a plain object that callers cast
        /// to the matching HardwareScan type. It returns null when Success is false, and also for
        /// "FF", because that branch is empty and falls through.
        /// </summary>
        public object GetScanResult()
        {
            if (Success == true)
            {
                if (busSelect == "VVO")
                {
                    return vvoIdent;
                }
                else if (busSelect == "HART")
                {
                    return hartIdent;
                }
                else if (busSelect == "PB")
                {
                    return pbIdent;
                }
                else if (busSelect == "FF")
                {
                }
            }
            return null;
        }


        /// <summary>
        /// Get the bus type this device is connected with (HART, PROFIBUS, FF, VVO).
        /// </summary>
        public string ScannedBusType
        {
            // Reflects the last connection check made during the scan, and is "VVO" if no check
            // has run yet or none reported a connection.
            get { return busSelect; }
        }
    }
}
