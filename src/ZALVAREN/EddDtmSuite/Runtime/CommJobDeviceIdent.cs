/*
 * Identifies the connected device by running a state machine of upload packets, plus download
 * packets when a SIL state needs confirming, through the communication server. Each doJob call
 * runs states until one is left waiting on an unfinished packet; runNow carries control straight
 * into the next state when a packet was just queued or the job just ended. A first probe picks one
 * of three chains: the P2 (PLICS) parameter batch, the MET/GoSys parameter set, or the P3/G3
 * structured parameters. Every chain ends in state done with Success, lastError and jobDone set,
 * and any chain can restart at notStarted after a retry or a SIL confirmation. The values
 * collected in the fields are then handed out by GetSpecificData and GetOnlineInfoResult.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Is used to execute the necessary communication commands when starting the
    /// ZALVAREN DTM. Performs a live check of the connected device type.
    /// </summary>
    public class CommJobDeviceIdent : CommJob
    {
        /// <summary>
        /// Packet of the current step. Each step replaces it with a new packet from commServer, and
        /// the next state polls it; Release() frees only the packet held at that moment.
        /// </summary>
        private CommPacket comm;
        /// <summary>
        /// Status of the most recently finished packet, not of the first failure. GetSpecificData
        /// branches on it. Its default of 0 equals CommOk.
        /// </summary>
        private int commStatus;
        private string serialnumber;
        /// <summary>
        /// Filled only on the G3 path, and only when the DTM's function set reports
        /// SerialnumberAsciiAvailable; otherwise it stays null.
        /// </summary>
        private string serialnumberAscii;
        private string deviceName;
        /// <summary>
        /// Device type number as text: read from the P2 or MET identification parameter, or on G3
        /// the decimal text of the 'typ' struct field.
        /// </summary>
        private string deviceTypeNo;
        private string measType;
        private string busType;
        /// <summary>
        /// Sub-device id, derived differently per path: ZalvarenSubDeviceId on P2, the 'id' field
        /// or a bus lookup on G3, the switch table on MET. On G3 it selects the parameter indices
        /// and the Foundation Fieldbus check.
        /// </summary>
        private string subDeviceTypeId;
        /// <summary>
        /// Set only in waitingPlicscom. When it is non-null, GetSpecificData reports it in place of
        /// firmwareVersion.
        /// </summary>
        private string firmwareVersionPlicscom;
        private string hardwareVersionPlicscom;
        /// <summary>
        /// Composite value from DeviceVersionInfo. waitingStepG3 and waitingStepMet2 compare it
        /// with fixed thresholds.
        /// </summary>
        private int firmwareVersion;
        /// <summary>
        /// Set only on the P2 path for measuring types other than Prad6x. It is reported but never
        /// compared.
        /// </summary>
        private int firmwareVersionBoot;
	    /// <summary>
	    /// Kept between doJob calls, so a packet started in one call is polled in a later one.
	    /// </summary>
	    private States state;
	    /// <summary>
	    /// Chooses the first probe in notStarted and turns on the special cases for 90000,
	    /// 160765/160766, 1000020 and 1011110.
	    /// </summary>
	    private string expectedDtmTypeId;
	    private int whgDevice;
        /// <summary>
        /// Set only on the P2 path, from slot 1 of the waitingStepPlics2 batch.
        /// </summary>
        private int fieldBusAddress;
        /// <summary>
        /// Read from slot 4 on P2, or a fixed value per bus when that slot failed. It is 0x62 on
        /// MET and the 'man' field on G3. GetOnlineInfoResult reports 0 as an empty string.
        /// </summary>
        private int fieldBusManufacturerId;
        /// <summary>
        /// Set only on the G3 path. It also feeds the sub-device lookup when the device reports id
        /// 0.
        /// </summary>
        private int fieldBusDeviceType;
        /// <summary>
        /// Text of the HART setting, read on the P2 path. The value "2" selects the HART variant of
        /// the sub-device id.
        /// </summary>
        private string hartOn;
        private DtmContext context;
        /// <summary>
        /// Lock state reported to callers. It starts at parameterizationNotSIL, and each path
        /// overwrites it from its own SIL or PIN read.
        /// </summary>
        private DtmContext.DeviceLockStates silState;
        private int silDevice;
        /// <summary>
        /// Connection state byte from the G3 SIL structure. A value of 1 remaps the unlocked
        /// parameterization states.
        /// </summary>
        private int connectionState;
        private int connectionBusId;
        /// <summary>
        /// Counts confirmed SIL verify writes. The P2 and MET paths share it and nothing in the job
        /// resets it, so at most three writes happen before a verifySIL state is accepted as the
        /// result.
        /// </summary>
        private int retryCnt;
        /// <summary>
        /// "P2" or "P3" after the PLICS probe; it stays empty on the MET path.
        /// </summary>
        private string plattform; // pactware4HSC requires this 
        /// <summary>
        /// A value of 1 means spare electronics. P2 sets it for device type "60", and G3 copies the
        /// spareEl byte. GetOnlineInfoResult tests for == 1, so any other non-zero byte counts as
        /// false.
        /// </summary>
        private byte spareElectronics;
        /// <summary>
        /// True when the device reports state 36. The job then ends early with Success and without
        /// version or lock data.
        /// </summary>
        private bool runningBootPart;
        /// <summary>
        /// Set once the PLICS probe returned a recognized value or MET step 1 succeeded. It is
        /// never cleared afterwards.
        /// </summary>
        private bool deviceConnected;
        /// <summary>
        /// Replaced only in waitingStepG3. Every other path reports the default of 1.
        /// </summary>
        private int vvo3ParameterVersion;
        /// <summary>
        /// Read only for Foundation Fieldbus devices on the G3 path; it stays false otherwise.
        /// </summary>
        private bool simulationLocked;
        /// <summary>
        /// Filled only from the G3 identification structure; it stays 0 on the other paths.
        /// </summary>
        private ushort deviceRevision; // Main-electronics-device-revision

        /// <summary>
        /// Constructor, needs the current context but no device id infos.
        /// dictionary0xxx is needed for determination of the sensor revisions (e.g. 096000, VIA20V.dtm).
        /// </summary>
        /// <param name="initData">Common data for all communication jobs</param>
        /// <param name="commServer">Communication interface</param>
        /// <param name="context">Current context</param>
        public CommJobDeviceIdent(JobRequestData initData, NetCommWrapper commServer, DtmContext context, TextProvider dictionary, string expectedDtmTypeId)
			: base(initData, commServer, dictionary)
		{
            // Strings start empty rather than null, because later code compares them and passes
            // them on (busType and measType are tested against "" in GetOnlineInfoResult). Fields
            // not set here keep their type defaults, e.g. commStatus 0 and firmwareVersionPlicscom
            // null.
            this.jobType = CommJob.JobTypes.ident;
            this.state = States.notStarted;
            this.deviceName = "";
            this.subDeviceTypeId = "";
            this.plattform = "";
			this.expectedDtmTypeId = expectedDtmTypeId;
			this.whgDevice = 0;
            this.fieldBusAddress = 0;
            this.context = context;
            this.hartOn = "";
            // a device whose identification reads no lock state (no SIL) stays open for parameterization
            this.silState = DtmContext.DeviceLockStates.parameterizationNotSIL;
            this.silDevice = 0;
            this.retryCnt = 0;
            this.spareElectronics = 0;
            this.runningBootPart = false;
            this.deviceConnected = false;
            // Default reported by GetOnlineInfoResult unless waitingStepG3 computes a value from
            // the revision table.
            this.vvo3ParameterVersion = 1;
            this.simulationLocked = false;
            this.busType = "";
            this.measType = "";
		}

		/// <summary>
		/// Executes the command chain.
		/// </summary>
		protected override void doJob()
		{
			// A release request is honoured before any state runs. Otherwise the switch runs
			// inside a do/while: a state that queues a packet or ends the job sets runNow, so the
			// next state is entered in the same call. A state whose packet is still pending leaves
			// runNow false and returns until the next call.
			bool runNow = false;
			if (releaseRequest)
			{
				// A cancel ends the job at once. Any packet still referenced by comm is left for
				// Release() to free.
				state = States.done;
                lastError = @"Canceled";
                Success = false;
                jobDone = true;
				//ok comm has not happened ---> releaseRequested-States.done-release 
			}
			else
			{
				do 
				{
					// Reset on every pass, so a further pass happens only when the state just
					// handled asks for it.
					runNow = false;
					switch (state)
					{
						// Entry state. It is entered again after a retry or a confirmed SIL write,
						// so the progress steps are added again on each restart.
						case States.notStarted:
                        {
                            // Only waitingStepPlics1 and waitingStepPlics2 are registered as
                            // steps, each weighted 50, labelled with dictionary text 4214 followed
                            // by one or two dots.
                            this.progressData.EndPerc = 10;
                            this.progressData.AddStep((int)States.waitingStepPlics1, 50, dictionary.Text(@"4214") + ".");
                            this.progressData.AddStep((int)States.waitingStepPlics2, 50, dictionary.Text(@"4214") + "..");
                            //plics central device
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            // Parsed from the expected type id, not from device data, because only
                            // that is known before the first reply.
                            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(expectedDtmTypeId);
                            // For this id the MET probe (parameter 11, empty index) is sent
                            // without looking at the measuring type.
                            if (expectedDtmTypeId == "90000") //PACTware4HSC
                            {
                                // 11    "Identifikation"  Extra wg SIL7 request, kann wieder nach unten verlagert werden bei zusätzl.Geräteabhängigkeit 
                                // 11 = 2326 = GoSysSercomm  Sercom GoSys global                                  
                                comm.AddParameter(1, 11, false, CommJob.IndexBytes(""));
                                state = States.waitingStepMet1;
                            }
                            else
                            {
                                // Met6xx and Prad6x expectations get the MET probe unless a
                                // PLICSCOM id is expected. Every other measuring type gets the
                                // PLICS probe (parameter 93, index 0), whose answer then chooses
                                // between P2 and P3.
                                switch (subDeviceId.MeasType)
                                {
                                    case ZalvarenSubDeviceId.MeasuringTypes.Met6xx:
                                    case ZalvarenSubDeviceId.MeasuringTypes.Prad6x:
                                        switch (expectedDtmTypeId)
                                        {
                                            case @"160765" : // PLICSCOM BLUETOOTH
                                            case @"160766" : // PLICSCOM DISPLAY
                                                //Es gibt den Status 65536, Nur DIP-Schener, eh nicht mehr PM2 firmware 2.05 2.06, 
                                                //anders wie sonst, Weitermachen mit PLICSCOM!
                                                comm.AddParameter(1, 93, false, CommJob.IndexBytes(@"0"));
                                                state = States.waitingStepPlics1;
                                                break;
                                            default: // all other Profi & Found
                                                // Z.B. mit alten FW/DTM können alle Profi-FW bedient werden. Imacs.... auch 
                                                // 11    "Identifikation"  Extra wg SIL7 request, kann wieder nach unten verlagert werden bei zusätzl.Geräteabhängigkeit 
                                                // 11 = 2326 = GoSysSercomm  Sercom GoSys global                                  
                                                comm.AddParameter(1, 11, false, CommJob.IndexBytes(@""));
                                                state = States.waitingStepMet1;
                                                break;
                                        }
                                        break;
                                    default:
                                        comm.AddParameter(1, 93, false, CommJob.IndexBytes(@"0"));
                                        state = States.waitingStepPlics1;
                                        break;
                                }
                            }
                            // The queued probe is polled within this same call by the state just
                            // set.
                            runNow = true;
                        }
                        break;
						case States.waitingStepPlics1:
                            // Progress is refreshed on every call, even while the packet is still
                            // pending.
                            progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
							// execute batch
							if (comm.PollAsync())
							{
                                bool notfound = true;
								commStatus = comm.GetCommStatus();
								// A good status only says the packet went through. The probe value
								// in slot 1 is what decides the chain: 65535 leads to G3, 20 or 0
								// to P2, and anything else ends the job.
								if (commStatus == CommOk)
								{
									// Commstatus ok but status could be other then ok (e.g 0x0014)
                                    if (comm.GetDataString(1) == @"65535")
                                    {
                                        // Parameter 1 is the identification structure decoded in
                                        // waitingIdentG3. Slot 2 is added under the same
                                        // SerialnumberAsciiAvailable test that waitingIdentG3 uses
                                        // when it reads it, so the two tests must stay in step.
                                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                        comm.AddParameterG3(1, 1);
                                        DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                                        if (functions.SerialnumberAsciiAvailable())
                                            comm.AddParameterG3(2, 10);
                                        plattform = @"P3";
                                        deviceConnected = true;
                                        state = States.waitingIdentG3;
                                        notfound = false;
                                    }
                                    else if (comm.GetDataString(1) == @"20" || (comm.GetDataString(1) == @"0")) //beware that error8 and DIP is also 20
                                    {
                                        // General MET module 0095000
                                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                        // waitingStepPlics2 reads these slots by number: 2 serial
                                        // number, 3 name, 4 type, 5 measuring type, 6 bus type. It
                                        // also checks slot 1 for the value 36.
                                        comm.AddParameter(1, 72, true, CommJob.IndexBytes(@"0,0"));      // Serialnumber
                                        comm.AddParameter(2, 41, true, CommJob.IndexBytes(@"0,0"));      // Device Version
                                        comm.AddParameter(3, 9, true, CommJob.IndexBytes(@""));          // Devicename
                                        comm.AddParameter(4, 29, true, CommJob.IndexBytes(@"0"));        // Identification
                                        comm.AddParameter(5, 29, true, CommJob.IndexBytes(@"1"));        // MeasType
                                        comm.AddParameter(6, 29, true, CommJob.IndexBytes(@"6"));        // UartBusType
										// The version slots depend on the expected measuring type.
										// Prad6x gets four bytes in slots 7 to 10; the others get
										// three main bytes in 7 to 9 and three boot bytes in 11 to
										// 13, leaving slot 10 unused. waitingStepPlics2 repeats
										// the same test to decode them.
										ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(expectedDtmTypeId);
										if(subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Prad6x)
										{
											comm.AddParameter(7, 10, true, CommJob.IndexBytes(@"2,0"));      // HW-Version
											comm.AddParameter(8, 10, true, CommJob.IndexBytes(@"2,1"));      // SW-Version
											comm.AddParameter(9, 10, true, CommJob.IndexBytes(@"2,2"));      // DAC-Version
											comm.AddParameter(10, 10, true, CommJob.IndexBytes(@"2,3"));      // IN-Version
										}
										else
										{
											comm.AddParameter(7, 10, true, CommJob.IndexBytes(@"2,0"));      // Software Version (MajorSwVers)
											comm.AddParameter(8, 10, true, CommJob.IndexBytes(@"2,1"));      // Hardware Version
											comm.AddParameter(9, 10, true, CommJob.IndexBytes(@"2,2"));      // Relevance
											comm.AddParameter(11, 10, true, CommJob.IndexBytes(@"0,0"));      // MajorSwVersBoot
											comm.AddParameter(12, 10, true, CommJob.IndexBytes(@"0,1"));      // HwVersionBoot
											comm.AddParameter(13, 10, true, CommJob.IndexBytes(@"0,2"));      // RelevanceBoot
										}
                                        plattform = @"P2";
                                        deviceConnected = true;
                                        state = States.waitingStepPlics2;
                                        notfound = false;
                                    }
									if (notfound)
									{//PacketError is no valid status because no error must also lead to state done anyway
                                        lastError = dictionary.Text(@"3338"); //3338 // No ZALVAREN-device or device not connected.
                                        Success  = false;
                                        jobDone = true;
										
										state = States.done;
									}
									// The next pass either polls the new packet or, in the
									// not-found case, just passes through the done state.
									runNow = true;
								}
								else
								{
                                    // Status 1 (CommError) is reported with dictionary text 4217.
                                    // Any other failure uses the packet's own error text through
                                    // CommErrorDescription.
                                    if (comm.GetCommStatus() == CommError)
                                        lastError = dictionary.Text(@"4217"); // communication component not started
                                    else
                                        lastError = CommErrorDescription();
                                    Success = false;
                                    jobDone = true;
                                    state = States.done;
								}
							}
							break;
						
                        // A good slot 1 with value 36 means the boot part is running. Only the
                        // device name is taken, when slot 3 was read, and the job succeeds without
                        // further reads.
                        case States.waitingStepPlics2:
                            progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                            if (comm.PollAsync())
							{
                                if ((comm.GetParameterStatus(1) == CommOk) && (comm.GetDataString(1) == @"36"))
                                {
                                    //is.M -Firmware
                                    runningBootPart = true;
                                    if (comm.GetParameterStatus(3) == CommOk)
                                        deviceName = comm.GetDataString(3);
                                    Success = true;

                                    comm.Release();
                                    state = States.done;
                                    jobDone = true;
                                }
                                else
                                {
                                    // VIW10
                                    commStatus = comm.GetCommStatus();
									// Full decoding happens only when the whole packet reports
									// CommOk. A failed packet goes to the error or retry branch
									// below.
									if (commStatus == CommOk)
									{
                                        serialnumber = comm.GetDataString(2);
                                        deviceName = comm.GetDataString(3);
										deviceTypeNo = comm.GetDataString(4);  

										measType = comm.GetDataString(5);
										busType = comm.GetDataString(6);  
										// Type "60" always gets the spare-electronics flag. All
										// other types get 0, even after a restart.
										if (deviceTypeNo == @"60") // signal converter is always with ELE spare electronics
											spareElectronics = 1;
										else
											spareElectronics = 0;

										ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(expectedDtmTypeId);
										if(subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Prad6x)
                                        {
                                            DeviceVersionInfo eer;
                                            // When slots 7 and 8 both read 1, the second version
                                            // byte is forced to 0 and slots 8 and 9 move up one
                                            // place. For example, slots 7 to 9 reading 1, 1, 5
                                            // give DeviceVersionInfo(1, 0, 1, 5); otherwise slots
                                            // 7 to 10 are used in order.
                                            if ((comm.GetDataInt(7) == 0x01) && (comm.GetDataInt(8) == 0x01))
                                            {
                                                // bei 0106xxxx ist die PL noch falsch implementiert, wird aber ignoriert
                                                // 06 und 01 können übernommen werden
                                                eer = new DeviceVersionInfo((byte)comm.GetDataInt(7), 0x00, (byte)comm.GetDataInt(8), (byte)comm.GetDataInt(9));
                                            }
                                            else
                                                eer = new DeviceVersionInfo((byte)comm.GetDataInt(7), (byte) comm.GetDataInt(8), (byte) comm.GetDataInt(9), (byte)comm.GetDataInt(10));

	                                        firmwareVersion = eer.Composite;
										}
                                        else
                                        {
                                            // Main and boot versions are each built from three
                                            // bytes. Only the main value takes part in later
                                            // checks.
                                            DeviceVersionInfo eee = new DeviceVersionInfo((byte) comm.GetDataInt(7), (byte) comm.GetDataInt(8), (byte) comm.GetDataInt(9));
	                                        firmwareVersion = eee.Composite;
                                            eee = new DeviceVersionInfo((byte) comm.GetDataInt(11), (byte) comm.GetDataInt(12), (byte) comm.GetDataInt(13));
	                                        firmwareVersionBoot = eee.Composite;
                                        }

	                                    // From here on, the sub-device id comes from what the
	                                    // device reported. The parse of the expected id
	                                    // (subDeviceId) is still what chooses the SIL or WHG reads
	                                    // below.
	                                    ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(deviceTypeNo, busType, measType);
	                                    subDeviceTypeId = subDevId.SubId;

	                                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                        // Slot 1 gets parameter 44 with an index chosen by bus
                                        // (HART, Profibus or Foundation Fieldbus). A device
                                        // matching none of them has no slot 1. waitingStepPlics3
                                        // stores slot 1 as fieldBusAddress.
                                        if (subDevId.IsHartDevice())
                                        {
                                            comm.AddParameter(1, 44, true, CommJob.IndexBytes(@"1,1"));      // HART-Configuration
                                        }
                                        if (subDevId.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                                        {
                                            comm.AddParameter(1, 44, true, CommJob.IndexBytes(@"2,1"));      // Profibus, Reset-Status
                                        }
                                        if (subDevId.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                                        {
                                            comm.AddParameter(1, 44, true, CommJob.IndexBytes(@"5,1"));      // Foundation , Reset-Status
                                        }
                                        // Prad6x and proTrac expectations read SIL (33, index
                                        // 4,0,0) and the SIL state (211) into slots 2 and 3.
                                        // Others read WHG into slot 2 and, for HART only,
                                        // parameter 29 index 8 into slot 3. Slot 4 (parameter 159)
                                        // is always added, and its status later decides how the
                                        // manufacturer id is set.
                                        if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Prad6x || subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
                                        {
                                            comm.AddParameter(2, 33, true, CommJob.IndexBytes(@"4,0,0"));      // SIL
                                            comm.AddParameter(3, 211, true, CommJob.IndexBytes(@"0"));         // SIL state
                                        }
                                        else
                                        {
                                            comm.AddParameter(2, 33, true, CommJob.IndexBytes(@"0,0,0"));      // WHG
                                            if (subDevId.IsHartDevice())
                                                comm.AddParameter(3, 29, true, CommJob.IndexBytes(@"8"));        // Hart-Adresse fuer Set-Address-Feld bei HART-Geräten
                                        }
                                        comm.AddParameter(4, 159, true, CommJob.IndexBytes(@"1,0,0"));      // Address Field Bus
										state = States.waitingStepPlics3;
                                        runNow = true;
									}
									else
									{
                                        // A CommError ends the job. Other failures go to
                                        // retryManager; when it allows another attempt, the whole
                                        // chain restarts at notStarted on the next call, and
                                        // otherwise the packet's error text is reported.
                                        if (comm.GetCommStatus() == CommError)
                                        {
                                            lastError = dictionary.Text(@"4217"); // communication component not started
                                            jobDone = true;
                                            Success = false;
                                        }
										else
										{
											if (retryManager.RetryCheck(comm))
											{
												state = States.notStarted;
											}
											else
											{
	                                            lastError = CommErrorDescription();
												jobDone = true;
												Success = false;
											}
										}
									}
								}
							}
							break;
						// Check status
						case States.waitingStepPlics3:
                            // The batch is accepted when all is well, and also when the packet
                            // reports CommError while slot 4 has status 132. A device without a
                            // readable slot 4 is therefore still identified.
                            progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
							if (comm.PollAsync())
							{
								commStatus = comm.GetCommStatus();
								if ((commStatus == CommOk) ||
									((commStatus == CommError) && (comm.GetParameterStatus(4) == 132))) // COMM_INVDATA
								{
                                    // SIL needs wait to wait till device has started >700ms
									fieldBusAddress = comm.GetDataInt(1);
									// The sub-device id is rebuilt from the device's own type, bus
									// and measuring strings. Decoding here follows the device,
									// while the request was built from the expected id.
									ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(deviceTypeNo, busType, measType);
									if (subDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Prad6x || subDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
									{
										// silDevice comes from slot 2. ProTracFunctions maps the
										// raw state in slot 3, together with silDevice, to a
										// DeviceLockStates value.
										silDevice = comm.GetDataInt(2);		// Sil 1/2
										ProTracFunctions pmethod = new ProTracFunctions();
										silState = pmethod.MappingDeviceLockStatesToP3(comm.GetDataInt(3), silDevice);  	// Locked, Unlocked, Pending
									}
									else
									{
										whgDevice = comm.GetDataInt(2);
										if (subDevId.IsHartDevice())
										{
											hartOn = comm.GetDataString(3);	// on/off
											// HART devices get their sub-device id again, with the
											// HART flag set only when the setting reads "2", and
											// that id replaces the one from waitingStepPlics2.
											subDevId = new ZalvarenSubDeviceId(deviceTypeNo, busType, measType, hartOn == @"2");
											subDeviceTypeId = subDevId.SubId;
										}
									}
                                    // Parameter status 0 means slot 4 was read. Otherwise a fixed
                                    // id per bus is used; the three tests are not exclusive, so
                                    // the last match wins, and a device matching none keeps the
                                    // previous value (0 on a fresh job).
                                    if (comm.GetParameterStatus(4) == 0)
                                    {
                                        fieldBusManufacturerId = comm.GetDataInt(4);        // 1 = Namur (not delivered in this case)
                                    }
                                    else
                                    {
                                        if (subDevId.IsHartDevice())
                                        {
                                            fieldBusManufacturerId = 0x62;    // HART 
                                        }
                                        if (subDevId.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                                        {
                                            fieldBusManufacturerId = 0x62;    // Profibus
                                        }
                                        if (subDevId.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                                        {
                                            fieldBusManufacturerId = 5654347;    // Foundation Fieldbus
                                        }
                                    }
                                    // SIL devices need one more read (parameter 33, index 4) in
                                    // waitingP2Sil. break leaves the switch before the release
                                    // below, so the new packet stays in comm.
                                    if (subDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Prad6x || subDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
                                    {
                                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                                        comm.AddParameter(1, 33, true, CommJob.IndexBytes(@"4"));        // SIL
                                        state = States.waitingP2Sil;
                                        runNow = true;
                                        break;
                                    }
                                    else
                                        Success = true; //ok
                                    lastError = string.Empty;
                                }
								else
								{
									if (comm.GetCommStatus() == CommError)
                                        lastError = dictionary.Text(@"4217"); // communication component not started
									else
                                        lastError = CommErrorDescription();
                                    Success = false;
								}
								// Every other outcome of this state ends the job here.
								comm.Release();
								state = States.done;
                                jobDone = true;
							}
							break;
						case States.waitingP2Sil:
							// The fixed progress id 8 is the numeric value of waitingStepMet2, not
							// of this state.
							progress = progressData.GetProgressInfo(8, comm.GetProgress(), jobType);
							if (comm.PollAsync())
							{
								commStatus = comm.GetCommStatus();
								if (commStatus == CommOk)
								{
									silDevice = comm.GetDataInt(1);
									comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
									comm.AddParameter(1, 211, true, CommJob.IndexBytes(@"0"));      // SIL state
									state = States.waitingP2SilState;
									runNow = true;
									break;
								}
                                // A CommError on the SIL read still ends with Success and leaves
                                // lastError untouched, keeping the silDevice and silState from
                                // waitingStepPlics3. Any other failure ends with Success false.
                                if (comm.GetCommStatus() == CommError)
                                    Success = true; // PACTware4HSC requires this
                                else
                                {
                                    lastError = CommErrorDescription();
                                    Success = false;
                                }
								comm.Release();
								state = States.done;
                                jobDone = true;
							}
							break;
						case States.waitingP2SilState:
							progress = progressData.GetProgressInfo(8, comm.GetProgress(), jobType);
							if (comm.PollAsync())
							{
								commStatus = comm.GetCommStatus();
								if (commStatus == CommOk)
								{
									ProTracFunctions pmethod = new ProTracFunctions();
									silState = pmethod.MappingDeviceLockStatesToP3(comm.GetDataInt(1), silDevice);
									// A verifySIL state is confirmed by writing 1 to parameter 211
									// and then identifying again. For example, with retryCnt at 3
									// the next verifySIL read is accepted and reported as it is.
									if (silState == DtmContext.DeviceLockStates.verifySIL && retryCnt < 3)
									{
										comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
										comm.AddParameter(1, 211, true, CommJob.IndexBytes(@"1"));      // SIL state
										comm.SetData(1, @"1");

										// runNow stays false, so the write packet is first polled
										// on the next call.
										state = States.setSilStateP2;
									}
									else
									{
										comm.Release();
										state = States.done;
                                        Success = true;
                                        jobDone = true;
									}
								}
                                else
                                {
                                    if (comm.GetCommStatus() == CommError)
                                        lastError = dictionary.Text(@"4217"); // communication component not started
                                    else
                                        lastError = CommErrorDescription();
                                    Success = false;
								    comm.Release();
                                    state = States.done;
                                    jobDone = true;
                                }
                            }
							break;
						// No progress update here. A confirmed write sends the job back to
						// notStarted, so the device is identified again and its SIL state is read
						// afresh.
						case States.setSilStateP2: 
							if (comm.PollAsync())
							{
								commStatus = comm.GetCommStatus();
								if (commStatus == CommOk)
								{
									state = States.notStarted;
									retryCnt++;
								}
                                else
                                {
                                    if (comm.GetCommStatus() == CommError)
                                        lastError = dictionary.Text(@"4217"); // communication component not started
                                    else
                                        lastError = CommErrorDescription();
                                    Success = false;
								    comm.Release();
                                    state = States.done;
                                    jobDone = true;
                                }
                            }
							break;
						// The seven-element structure gives the G3 identity. Numeric fields are
						// kept as their decimal text, and 'typ' is stored both as an int and as
						// deviceTypeNo.
						case States.waitingIdentG3:
                            progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
							if (comm.PollAsync())
							{
								commStatus = comm.GetCommStatus();
								if (commStatus == CommOk)
								{
									CommPacket.VvoStructElement[] structElements = new CommPacket.VvoStructElement[7];
									structElements[0] = new CommPacket.VvoStructElement(@"man", @"ULONG");
									structElements[1] = new CommPacket.VvoStructElement(@"typ", @"ULONG");
									structElements[2] = new CommPacket.VvoStructElement(@"bustyp", @"UBYTE");
									structElements[3] = new CommPacket.VvoStructElement(@"messpr", @"UBYTE");
									structElements[4] = new CommPacket.VvoStructElement(@"snr", @"ULONG");
									structElements[5] = new CommPacket.VvoStructElement(@"id", @"ULONG");
									structElements[6] = new CommPacket.VvoStructElement(@"deviceRevision", @"UWORD"); // Main electronics free configurable Device Revision
									
									comm.GetDataStructG3(1, ref structElements, false);
									
									// IntParse turns the text of the ULONG fields back into ints
									// for the fieldbus ids.
									fieldBusManufacturerId = DtmMethodsBase.IntParse(structElements[0].Data.ToString());
									fieldBusDeviceType = DtmMethodsBase.IntParse(structElements[1].Data.ToString());
									serialnumber = structElements[4].Data.ToString();
									deviceTypeNo = structElements[1].Data.ToString();
									busType = structElements[2].Data.ToString(); 
                                    subDeviceTypeId = structElements[5].Data.ToString();
									measType = structElements[3].Data.ToString();
									deviceRevision = structElements[6].GetDataUInt16;
									
									// Same availability test as when the packet was built, so slot
									// 2 is read only when it was requested.
									DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
									if (functions.SerialnumberAsciiAvailable())
									{
										structElements = new CommPacket.VvoStructElement[1];
										structElements[0] = new CommPacket.VvoStructElement(@"SerialNumberAscii", @"ASCII");
										comm.GetDataStructG3(2, ref structElements, false);
										serialnumberAscii = structElements[0].Data.ToString();
									}

									// For expected PLICSCOM ids, G3 parameters 16 and 17 (firmware
									// and hardware version strings) are read instead of the
									// measuring principle.
									if (expectedDtmTypeId == @"160765" || expectedDtmTypeId == @"160766") // PLICSCOM
									{
										comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
										comm.AddParameterG3(1, 16);	// Versions info - Firmware
										comm.AddParameterG3(2, 17);	// Versions info - Hardware
										state = States.waitingPlicscom;
									}
									else
									{
										P3Functions pfunc = new P3Functions();
	
										// A reported sub-device id of "0" is replaced by a lookup
										// from manufacturer, device type, bus and measuring type.
										if (subDeviceTypeId == @"0")	// got this for VIP31
										{
											subDeviceTypeId = pfunc.GetSubDeviceTypeForBusId(fieldBusManufacturerId, fieldBusDeviceType, busType, measType, context);
										}
										// Vvo3IndexNo maps the sub-device id to the G3 index of
										// its SdInfo structure. A result of 0 means the id is
										// unknown, which ends the job with the device type number
										// in the message.
										int sidx = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SdInfo, subDeviceTypeId);	// strange P3 values are 0,1
										if (sidx == 0)
										{
											lastError = @"Unknown Device Type: " + deviceTypeNo;
											Success = false;
											comm.Release();
											state = States.done;
											jobDone = true;
										}
										else
										{
                                            //Issue DevPlat-11539 hart sende Zusatzpakete führte zu Fehler bei Drehmomentwandler
											if (expectedDtmTypeId == @"1011110" && commServer.GetBusTypeParent() == @"HART")
												commServer.OneParamPerTel = true;

											// For type 1011110 under a HART parent, the
											// one-parameter-per-telegram flag was set just above
											// on commServer itself, not on this packet.
											comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
											comm.AddParameterG3(1, sidx);	// Measurement principle
											state = States.initStepG3;
										}
									}
									// Set in every branch: the next pass polls the new packet or
									// passes through done.
									runNow = true;
								}
								else
								{
									if (comm.GetCommStatus() == CommError)
                                        lastError = dictionary.Text(@"4217"); // communication component not started
                                    else
									    lastError = CommErrorDescription();
                                    Success = false;
								    comm.Release();
                                    state = States.done;
                                    jobDone = true;
                                }
							}
							break;
						// DeviceState 36 means the boot part is running. The job then ends
						// successfully with only the identification data.
						case States.initStepG3:
                            progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
							if (comm.PollAsync())
							{
								commStatus = comm.GetCommStatus();
								if (commStatus == CommOk)
								{
									CommPacket.VvoStructElement[] structElements = new CommPacket.VvoStructElement[3];
									structElements[0] = new CommPacket.VvoStructElement(@"NamurState", @"UBYTE");
									structElements[1] = new CommPacket.VvoStructElement(@"DeviceState", @"UWORD");
									structElements[2] = new CommPacket.VvoStructElement(@"DetailedState", @"ULONG");
									
									// Only DeviceState is used. NamurState and DetailedState are
									// declared so the structure is read in full.
									comm.GetDataStructG3(1, ref structElements, false);
									
                                    int deviceState = DtmMethodsBase.IntParse(structElements[1].Data.ToString());
                                    if (deviceState == 36)
									{
                                        //is.M - Firmware is aktive
                                        runningBootPart = true;
                                        Success = true;

                                        comm.Release();
                                        state = States.done;
                                        jobDone = true;
                                    }
                                    else
                                    {
										runningBootPart = false;
										// waitingStepG3 reads these slots as: 2 the version
										// structure, 3 the SIL state structure (SwVersions index),
										// 4 a single spareEl byte, 5 a 20-character name, 6 the
										// WhgApproval byte (DevInfo index), and 7 the electronics
										// structure, only for 1000020. runNow is not set here, so
										// polling starts on the next call.
										comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
										comm.AddParameterG3(2, 12);	// firmware versions
										comm.AddParameterG3(3, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SwVersions, subDeviceTypeId));	// text or graphic
										comm.AddParameterG3(4, 3);	// serialnumber
										comm.AddParameterG3(5, 2);	// DeviceName
										comm.AddParameterG3(6, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.DevInfo, subDeviceTypeId));	// Address specific device (SIL, WHG, HART)
										if (expectedDtmTypeId == @"1000020")
											comm.AddParameterG3(7, 138); // Electronics
										state = States.waitingStepG3;
                                    }
                                }
								else
								{
									if (comm.GetCommStatus() == CommError)
                                        lastError = dictionary.Text(@"4217"); // communication component not started
                                    else
									    lastError = CommErrorDescription();
                                    Success = false;
								    comm.Release();
                                    state = States.done;
                                    jobDone = true;
                                }
                            }
							break;
						case States.waitingStepG3:
                            progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
							if (comm.PollAsync())
							{
								commStatus = comm.GetCommStatus();
								if (commStatus == CommOk)
								{
									CommPacket.VvoStructElement[] structElements = new CommPacket.VvoStructElement[9];
									structElements[0] = new CommPacket.VvoStructElement(@"major", @"UBYTE");
									structElements[1] = new CommPacket.VvoStructElement(@"minor", @"UBYTE");
									structElements[2] = new CommPacket.VvoStructElement(@"rel", @"UBYTE");
									structElements[3] = new CommPacket.VvoStructElement(@"customer", @"UBYTE");
									structElements[4] = new CommPacket.VvoStructElement(@"swVersion", @"ULONG");
									structElements[5] = new CommPacket.VvoStructElement(@"hwmajor", @"UBYTE");
									structElements[6] = new CommPacket.VvoStructElement(@"hwminor", @"UBYTE");
									structElements[7] = new CommPacket.VvoStructElement(@"hwrel", @"UBYTE");
									structElements[8] = new CommPacket.VvoStructElement(@"hwVersion", @"ULONG");
									
									comm.GetDataStructG3(2, ref structElements, false);
									
                                    // The first four bytes (major, minor, rel, customer) form the
                                    // composite firmware version. The hardware fields are read but
                                    // not used.
                                    DeviceVersionInfo firmwareInfo = new DeviceVersionInfo(structElements[0].GetDataByte, structElements[1].GetDataByte, structElements[2].GetDataByte, structElements[3].GetDataByte);
                                    firmwareVersion = firmwareInfo.Composite;
									
									//Check for electronics, ExpectedDtm and read data
									if( expectedDtmTypeId == @"1000020")//VIC only
									{
										// Electronics variant 64 is accepted with any firmware.
										// Any other variant needs a composite of at least 1010000,
										// or the job ends with text DoeJ_sId_191002_161500; e.g.
										// variant 65 fails at 1009999 and passes at 1010000.
										structElements = new CommPacket.VvoStructElement[3];
										structElements[0] = new CommPacket.VvoStructElement(@"ElectronicsSerialNo", @"ULONG");
										structElements[1] = new CommPacket.VvoStructElement(@"ElectronicsVariant", @"UWORD");
										structElements[2] = new CommPacket.VvoStructElement(@"ElectronicsVariantIndex", @"UWORD");
										comm.GetDataStructG3(7, ref structElements, false);
										int eleType = structElements[1].GetDataUInt16;
										if ((eleType != 64)&&(firmwareInfo.Composite < 1010000))
										{
											lastError = dictionary.Text(@"DoeJ_sId_191002_161500");// Unsupported electronics for actual firmware version
											Success = false;
											comm.Release();
											state = States.done;
											jobDone = true;
											// break leaves the switch with runNow false, so the
											// loop ends and later slots are not read.
											break;
										}	
									}
									
									DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
									// The layout of slot 3 depends on the DTM's function set: four
									// bytes including connection state and bus id, or two bytes
									// with connectionState set to 0, so the remap below cannot
									// apply.
									if (functions.ConnectionStateAvailable())
									{
										structElements = new CommPacket.VvoStructElement[4];
										structElements[0] = new CommPacket.VvoStructElement(@"Sil_Active", @"UBYTE");
										structElements[1] = new CommPacket.VvoStructElement(@"State", @"UBYTE");
										structElements[2] = new CommPacket.VvoStructElement(@"ConnectionState", @"UBYTE");
										structElements[3] = new CommPacket.VvoStructElement(@"BusId", @"UBYTE");
										comm.GetDataStructG3(3, ref structElements, false);
										silDevice = structElements[0].GetDataByte;
										silState = (DtmContext.DeviceLockStates) structElements[1].GetDataByte;
										connectionState = structElements[2].GetDataByte;
										connectionBusId = structElements[3].GetDataByte;
									}
									else
									{
										structElements = new CommPacket.VvoStructElement[2];
										structElements[0] = new CommPacket.VvoStructElement(@"Sil_Active", @"UBYTE");
										structElements[1] = new CommPacket.VvoStructElement(@"State", @"UBYTE");
										comm.GetDataStructG3(3, ref structElements, false);
										silDevice = structElements[0].GetDataByte;
                                        silState = (DtmContext.DeviceLockStates)structElements[1].GetDataByte;
                                        connectionState = 0;
                                    }
                                    // With connection state 1, parameterizationNotSIL becomes
                                    // temporaryLockedUnlocked and parameterizationSIL becomes
                                    // silJumperLockedUnlocked. All other lock states pass
                                    // unchanged.
                                    if (connectionState == (int)DeviceConnectionState.SwitchedToConfigurartion)
                                    {
                                        if (silState == DtmContext.DeviceLockStates.parameterizationNotSIL)
                                            silState = DtmContext.DeviceLockStates.temporaryLockedUnlocked;
                                        if (silState == DtmContext.DeviceLockStates.parameterizationSIL)
                                            silState = DtmContext.DeviceLockStates.silJumperLockedUnlocked;
									}
									
									structElements = new CommPacket.VvoStructElement[1];
									structElements[0] = new CommPacket.VvoStructElement(@"spareEl", @"UBYTE");
									comm.GetDataStructG3(4, ref structElements, false);
									spareElectronics = structElements[0].GetDataByte;
									
									structElements = new CommPacket.VvoStructElement[1];
									structElements[0] = new CommPacket.VvoStructElement(@"name", @"ASCII", 20);
									comm.GetDataStructG3(5, ref structElements, false);
									deviceName = structElements[0].Data.ToString();
									
									structElements = new CommPacket.VvoStructElement[1];
									structElements[0] = new CommPacket.VvoStructElement(@"WhgApproval", @"UBYTE");
									comm.GetDataStructG3(6, ref structElements, false);
									whgDevice = structElements[0].GetDataByte;
									
									// The family name picks the revision file: family X gives
									// DtmPath/xml/DeviceRevisions_X.xml. The object read from it
									// is cast to DeviceRevisionInfos and passed, with firmware,
									// sub-device id and SIL flag, to GetVvo3ParameterVersion.
									string deviceTypeIdentString = new ZalvarenSubDeviceId(subDeviceTypeId).FamilyName;

									string fileName = System.IO.Path.Combine(context.DtmPath, System.IO.Path.Combine("xml", "DeviceRevisions_" + deviceTypeIdentString + ".xml"));
                                    var deviceRevisions = (DeviceDescription.DeviceRevisionInfos)GenericSerialization.ReadObjectFromXml(fileName, typeof(DeviceDescription.DeviceRevisionInfos));

                                    P3Functions p3Functions = new P3Functions();
                                    vvo3ParameterVersion = p3Functions.GetVvo3ParameterVersion(firmwareVersion, subDeviceTypeId, silDevice, deviceRevisions);

                                    // The packet is released here, since the next state either
                                    // sends a new one or ends the job.
                                    comm.Release();
                                    state = States.initSimuLockG3;
                                    runNow = true;

                                }
								else
								{
                                    if (comm.GetCommStatus() == CommError)
                                        lastError = dictionary.Text(@"4217"); // communication component not started
                                    else
									    lastError = CommErrorDescription();
                                    Success = false;
								    comm.Release();
                                    state = States.done;
                                    jobDone = true;
                                }
                            }
							break;
						
						case States.initSimuLockG3:
							// Only Foundation Fieldbus devices read the resource block (method
							// 16390) to learn the simulation lock. Every other bus ends the job
							// successfully here.
							ZalvarenSubDeviceId subDevId1 = new ZalvarenSubDeviceId(subDeviceTypeId);
							if(subDevId1.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                            {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
								comm.AddParameterG3(1, 16390);	// 16390 = Method: GetResourceBlockInformation
								state = States.waitingSimuLockG3;
							}
							else
							{
								Success = true;
								lastError = string.Empty;
								comm.Release();
								state = States.done;
								jobDone = true;
							}
							runNow = true;
							break;
						case States.waitingSimuLockG3:
							// No progress update in this state.
							if (comm.PollAsync())
							{
								int commStatus1 = comm.GetCommStatus();
								if (commStatus1 == CommOk)
								{
									//SimulationLocked
									ZalvarenSubDeviceId subDevId2 = new ZalvarenSubDeviceId(subDeviceTypeId);
									// This state is entered only from the Foundation Fieldbus
									// branch, so this test always matches here.
									if(subDevId2.BusType == ZalvarenSubDeviceId.BusTypes.ff)
									{
										CommPacket.VvoStructElement[] structElements = new CommPacket.VvoStructElement[1];
										structElements[0] = new CommPacket.VvoStructElement(@"RB_BlockErr", @"UWORD");
										// Only bit 0x1000 of the 16-bit block error word is
										// tested, the 'Simulation Active' entry in the table
										// below. simulationLocked is true when that bit is clear:
										// 0x1000 gives false, 0x0200 gives true.
										comm.GetDataStructG3(1, ref structElements, false);
										// 1000 0000                    Device Needs Maintenance Soon
										// 0800 0000                    Input Failure/Process Variable has BAD Status
										// 0400 0000                    Output Failure
										// 0100 0000                    Simulate Active
										// 0080 0000                    Memory Failure
										// 0040 0000                    Lost Static Data
										// 0020 0000                    Lost NV Data
										// 0010 0000                    Readback Check Failed
										// 0008 0000                    Device Needs Maintenance Now
										// 0004 0000                    Power Up
										// 0002 0000                    Out Of Service
										// 0001 0000                    Simulate Active Jumper to allow Simulation
										// 0000 1000                    Simulation Active - Simulate Active must be true and Simulate Jumper must be in place to allow Simulation
										// 0000 0800                    Local Override Active
										// 0000 0400                    Device Requires Configuration
										// 0000 0200                    Lost NV Data
										simulationLocked = (structElements[0].GetDataUInt16 & 0x1000) == 0;
									}
	   								// This is the end of the G3 chain for Foundation Fieldbus
	   								// devices.
	   								Success = true;
									lastError = string.Empty;
									comm.Release();
									state = States.done;
									jobDone = true;
								}
								else
								{
                                    // Same split of error texts as the other states: CommError
                                    // gives text 4217, anything else the packet's own text.
                                    if (comm.GetCommStatus() == CommError)
                                        lastError = dictionary.Text(@"4217"); // communication component not started
                                    else
                                    {
									    lastError = CommErrorDescription();
								    }
									Success = false;
									comm.Release();
									state = States.done;
									jobDone = true;
								}
							}
							break;

						// Any good comm status moves on; the value the probe returned is not used.
						case States.waitingStepMet1:
                            progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
							if (comm.PollAsync())
							{
								commStatus = comm.GetCommStatus();
								if (commStatus == CommOk)
								{
									//status is just info, do not test it, empty response will work
                                    // GoSysSercomm
									comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
									// Slots 5 and 6 are not requested; waitingStepMet2 sets
									// measType and busType to empty instead.
									comm.AddParameter(1, 72, true, CommJob.IndexBytes(@"0,0"));      // Serialnumber            
									comm.AddParameter(2, 41, true, CommJob.IndexBytes(@"0,0"));      // Device Version            
									comm.AddParameter(3, 9, true, CommJob.IndexBytes(@""));          // Devicename
									comm.AddParameter(4, 29, true, CommJob.IndexBytes(@"0"));        // MET Identification
									comm.AddParameter(7, 10, true, CommJob.IndexBytes(@"2,0"));      // Software Version (MajorSwVers)
									comm.AddParameter(8, 10, true, CommJob.IndexBytes(@"2,1"));      // Hardware Version
									comm.AddParameter(9, 10, true, CommJob.IndexBytes(@"2,2"));      // Relevance

									DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
									// waitingStepMet2 repeats the same CheckWhg test before it
									// reads slot 10, so both tests must give the same answer
									// within one job.
									if (functions.CheckWhg(context, 0))
									{// in den bekannten Situationen in dem diese Routine vorkommt kann hier nicht unterschieden werden, 
										//also müssen diese Parameter zusätzlich/mit fertig gerechnet werden
										comm.AddParameter(10, 33, true, CommJob.IndexBytes(@"0,1,0"));   // WHG
									}
									runNow = true;
									// The device counts as connected once the MET probe answered,
									// even if the following batch fails.
									deviceConnected = true;
									state = States.waitingStepMet2;
								}
                                else
                                {
                                    if (comm.GetCommStatus() == CommError)
                                        lastError = dictionary.Text(@"4217"); // communication component not started
                                    else
                                        lastError = CommErrorDescription();
                                    Success = false;
                                    jobDone = true;
                                    state = States.done;
                                }
                            }
							break;
						
                        case States.waitingStepMet2:
							progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                            if (comm.PollAsync())
							{
                                // Same boot-part test as in waitingStepPlics2: a good slot 1 with
                                // value 36 ends the job with only the name.
                                if ((comm.GetParameterStatus(1) == CommOk) && (comm.GetDataString(1) == @"36"))
                                {
                                    //is.M -Firmware
                                    runningBootPart = true;
                                    if (comm.GetParameterStatus(3) == CommOk)
                                        deviceName = comm.GetDataString(3);
                                    Success = true;

                                    comm.Release();
                                    state = States.done;
                                    jobDone = true;
                                }
                                else
                                {
                                    commStatus = comm.GetCommStatus();
									if (commStatus == CommOk)
									{
										// A good batch yields serial number, name and type. Bus
										// and measuring type stay empty on this path, and the
										// manufacturer id is fixed.
										serialnumber = comm.GetDataString(2);
										deviceName = comm.GetDataString(3);
										deviceTypeNo = comm.GetDataString(4);
										measType = @"";
										busType = @"";
										fieldBusManufacturerId = 0x62;  // HART type
										// MET devices have a three-byte version and no boot
										// version.
										DeviceVersionInfo willViaVer = new DeviceVersionInfo((byte)comm.GetDataInt(7), (byte)comm.GetDataInt(8), (byte)comm.GetDataInt(9));
	                                    firmwareVersion = willViaVer.Composite;
										DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
										if (functions.CheckWhg(context, 0))
										{// in den bekannten Situationen in dem diese Routine vorkommt kann hier nicht unterschieden werden, 
											//also müssen diese Parameter zusätzlich/mit fertig gerechnet werden
											whgDevice= comm.GetDataInt(10);
										}

										// Maps the type number to a sub-device id, for example 620
										// gives 170620, 61 gives 160761, 1391 gives 161391, 2142
										// gives 162140. Any other number n gives 160 followed by
										// n, so 45 gives 16045.
										switch (deviceTypeNo)
										{
											case @"620": case @"621":
											case @"610": case @"611":
												subDeviceTypeId = @"170" + deviceTypeNo;
												break;
											case @"61":
												subDeviceTypeId = @"160761"; // VIP20
												break;
											case @"1391": //SmartUniTrans
												// The number is formatted with four digits before
												// the prefix, so 1391 gives 161391.
												int ttt = int.Parse(deviceTypeNo);
												subDeviceTypeId = @"16" + ttt.ToString("0000");
												break;
											case @"820": case @"821":
												subDeviceTypeId = @"160820"; // VIA20H ServiceAdapter PM2 10k
												break;
											case @"2141": case @"2142":
												subDeviceTypeId = @"162140";
												break;
											case @"2161": case @"2162":
												subDeviceTypeId = @"162160";
												break;
											case @"2341": case @"2342":
												subDeviceTypeId = @"162340";
												break;
											case @"2361": case @"2362":
												subDeviceTypeId = @"162360";
												break;
											case @"2841": case @"2842":
												subDeviceTypeId = @"162840";
												break;
											case @"2861": case @"2862":
												subDeviceTypeId = @"162860";
												break;

											default:
												subDeviceTypeId = @"160" + deviceTypeNo;
												break;
										}
	                                    // Bootloader has no information about family 0x2xx
	                                    if (subDeviceTypeId.Substring(0, 3) == @"162" && !(willViaVer.Composite > 10000))
	                                    {
	                                        // A sub-device id starting with 162 needs a composite
	                                        // firmware above 10000. At 10000 or below the job ends
	                                        // as unsupported electronics; e.g. 10000 fails and
	                                        // 10001 passes.
	                                        lastError = dictionary.Text(@"DoeJ_sId_191002_161500");
	                                        Success = false;
	                                        comm.Release();
	                                        state = States.done;
	                                        jobDone = true;
	                                        break;
	                                    }

	                                    // check for SIL switch state of KH / VIM11
										if (comm.GetDataString(4) == @"1391") // for KH always SIL, old FW
										{
											// Follow-up reads are tried in order: type 1391 reads
											// SIL (33, index 4,1,0), 160820 reads parameter 137,
											// other PLICS Mobile 2 ids read parameter 161, and
											// remaining 162 ids read G3 parameter 223. With
											// else-if the first match wins; a device matching none
											// ends below with Success.
											comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
											comm.AddParameter(1, 33, true, CommJob.IndexBytes(@"4,1,0"));      // silGET
											state = States.waitingMetSil;
											// break leaves the outer switch, skipping the release
											// and done steps below, so the new packet stays in
											// comm.
											runNow = true;
											break;
										}
										else if (subDeviceTypeId == @"160820") // ConnectionLock Adapter old SW
										{
											comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
											comm.AddParameter(1, 137, true, CommJob.IndexBytes(@"0,0"));      // PINswitch for Adapter
											state = States.waitingDisPin;
											runNow = true;
											break;
										}

										else if (DtmMethodsBase.IsPlicsMobile2(subDeviceTypeId))// all services adapters new SW
										{
											comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
											comm.AddParameter(1, 161, false, CommJob.IndexBytes(@"0"));      // PINswitch for Adapter
											state = States.waitingPM2Pin;
											runNow = true;
											break;
										}
										else if (subDeviceTypeId.Substring(0, 3) == @"162") // SIL Modules
										{
											comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
											comm.AddParameterG3(1, 223);	// silState
											state = States.waitingMet8xx;
											runNow = true;
											break;
										}
										// This is the successful end of the MET chain for devices
										// that need no follow-up lock read.
										Success = true;	//ok								    
                                        lastError = string.Empty;
                                    }
								    else
								    {
                                        if (comm.GetCommStatus() == CommError)
                                            lastError = dictionary.Text(@"4217"); // communication component not started
                                        else
                                            lastError = CommErrorDescription();
                                        Success = false;
								    }
								    // Reached by every outcome of the batch except the boot-part
								    // case and the follow-up reads above.
								    comm.Release();
                                    state = States.done;
                                    jobDone = true;
                                }
							}
							break;
						case States.waitingDisPin:
							// The fixed progress id 18 equals this state's own numeric value.
							progress = progressData.GetProgressInfo(18, comm.GetProgress(), jobType);
							if (comm.PollAsync())
							{
								// The lock state starts as unknown and becomes
								// parameterizationNotSIL only when parameter 137 reads 1. A failed
								// read still ends with Success and leaves it unknown.
								silState = DtmContext.DeviceLockStates.LockStateUnknown;
								commStatus = comm.GetCommStatus();
								if (commStatus == CommOk)
								{
									if (comm.GetDataInt(1) == 1)
										silState = DtmContext.DeviceLockStates.parameterizationNotSIL;
								}
								comm.Release();
								Success = true;
								lastError = string.Empty;
								state = States.done;
								jobDone = true;
							}
							break;
						
                        case States.waitingPM2Pin:
							progress = progressData.GetProgressInfo(19, comm.GetProgress(), jobType);
							if (comm.PollAsync())
							{
								// Same as waitingDisPin, except that the open value is 0. For
								// example, a reply of 1 leaves LockStateUnknown.
								silState = DtmContext.DeviceLockStates.LockStateUnknown;
								commStatus = comm.GetCommStatus();
								if (commStatus == CommOk)
								{
									if (comm.GetDataInt(1) == 0)
										silState = DtmContext.DeviceLockStates.parameterizationNotSIL;
								}
								comm.Release();
								Success = true;
								lastError = string.Empty;
								state = States.done;
								jobDone = true;
							}
							break;

						
                        case States.waitingMet8xx:
							progress = progressData.GetProgressInfo(20, comm.GetProgress(), jobType);
							if (comm.PollAsync())
							{
								// A failed read leaves the lock state unknown, as for the adapters above,
								// and the job still ends.
								silState = DtmContext.DeviceLockStates.LockStateUnknown;
								commStatus = comm.GetCommStatus();
								if (commStatus == CommOk)
								{
									// Same four-byte layout and connection-state remap as the G3
									// read in waitingStepG3.
									CommPacket.VvoStructElement[] structElements = new CommPacket.VvoStructElement[4];
									structElements[0] = new CommPacket.VvoStructElement(@"SIL_Active", @"UBYTE");
									structElements[1] = new CommPacket.VvoStructElement(@"State", @"UBYTE");
									structElements[2] = new CommPacket.VvoStructElement(@"ConnectionState", @"UBYTE");
									structElements[3] = new CommPacket.VvoStructElement(@"BusId", @"UBYTE");
									comm.GetDataStructG3(1, ref structElements, false);
									silDevice = structElements[0].GetDataByte;	// Parameter SIL-Aktiv (s. Set bzw. VIM11)
                                    silState = (DtmContext.DeviceLockStates) structElements[1].GetDataByte;
                                    connectionState = structElements[2].GetDataByte;
                                    connectionBusId = structElements[3].GetDataByte;
                                    if (connectionState == (int)DeviceConnectionState.SwitchedToConfigurartion)
                                    {
                                        if (silState == DtmContext.DeviceLockStates.parameterizationNotSIL)
                                            silState = DtmContext.DeviceLockStates.temporaryLockedUnlocked;
                                        if (silState == DtmContext.DeviceLockStates.parameterizationSIL)
                                            silState = DtmContext.DeviceLockStates.silJumperLockedUnlocked;
									}
								}
								comm.Release();
								// Success is set whatever the comm result, so only the lock state
								// shows whether this read worked.
								Success = true;
								lastError = string.Empty;
								state = States.done;
								jobDone = true;
							}
							break;

						// Nach Identifikation ob VIP20/VIP21, altes Gerät, Sil-Status abfragen .
						case States.waitingMetSil:
							// Reached only for type 1391. On a good read, silDevice is kept and
							// parameter 4307 is read next.
							progress = progressData.GetProgressInfo(8, comm.GetProgress(), jobType);
							if (comm.PollAsync())
							{
								commStatus = comm.GetCommStatus();
								if (commStatus == CommOk)
								{
									MetScanPrMethods mString = new MetScanPrMethods();
									silDevice = comm.GetDataInt(1);
									comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
									comm.AddParameter(1, 4307, true, CommJob.IndexBytes(@"0"));      // SIL state
									state = States.waitingMetSilState;
									runNow = true;
									break;
								}
                                // A CommError ends with Success, as in waitingP2Sil, leaving
                                // silState as it was. Other failures end with Success false.
                                if (comm.GetCommStatus() == CommError)
                                    Success = true; // PACTware4HSC requires this
                                else
                                {
                                    lastError = CommErrorDescription();
                                    Success = false;
                                }
								comm.Release();
								state = States.done;
                                jobDone = true;
							}
							break;
						case States.waitingMetSilState:
							progress = progressData.GetProgressInfo(8, comm.GetProgress(), jobType);
							if (comm.PollAsync())
							{
								commStatus = comm.GetCommStatus();
								if (commStatus == CommOk)
								{
									MetScanPrMethods mString = new MetScanPrMethods();
									// Mirrors waitingP2SilState, using MetScanPrMethods and
									// parameter 4307. retryCnt is the same counter, so the
									// three-write limit is shared with the P2 path.
									silState =  mString.MappingDeviceLockStatesToP3( comm.GetDataInt(1), silDevice);
									if(silState == DtmContext.DeviceLockStates.verifySIL  && retryCnt < 3)
									{
										comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
										comm.AddParameter(1, 4307, true, CommJob.IndexBytes(@"1"));      // SIL state
										comm.SetData(1, @"1");

										state = States.setSilStateMet;
									}
									else
									{
										comm.Release();
										state = States.done;
                                        Success = true;
                                        jobDone = true;
									}
								}
                                else
                                {
                                    if (comm.GetCommStatus() == CommError)
                                        lastError = dictionary.Text(@"4217"); // communication component not started
                                    else
                                        lastError = CommErrorDescription();
                                    Success = false;
								    comm.Release();
                                    state = States.done;
                                    jobDone = true;
                                }
                            }
							break;
						case States.setSilStateMet: 
							// No progress update. A confirmed write restarts identification at
							// notStarted on the next call.
							if (comm.PollAsync())
							{
								commStatus = comm.GetCommStatus();
								if (commStatus == CommOk)
								{
									state = States.notStarted;
									retryCnt++;
								}
                                else
                                {
                                    if (comm.GetCommStatus() == CommError)
                                        lastError = dictionary.Text(@"4217"); // communication component not started
                                    else
                                        lastError = CommErrorDescription();
                                    Success = false;
								    comm.Release();
                                    state = States.done;
                                    jobDone = true;
                                }
                            }
							break;
						
						case States.waitingPlicscom:
							// Both version structures are single ASCII strings.
							progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
							if (comm.PollAsync())
							{
								commStatus = comm.GetCommStatus();
								if (commStatus == CommOk)
								{
									CommPacket.VvoStructElement[] structElements = new CommPacket.VvoStructElement[1];
									structElements[0] = new CommPacket.VvoStructElement(@"Version", @"ASCII");
									comm.GetDataStructG3(1, ref structElements, false);
									// 'as string' gives null when Data is not a string, and
									// GetSpecificData then falls back to firmwareVersion.
									firmwareVersionPlicscom = structElements[0].Data as string;
									structElements = new CommPacket.VvoStructElement[1];
									structElements[0] = new CommPacket.VvoStructElement(@"Version", @"ASCII");
									comm.GetDataStructG3(2, ref structElements, false);
									hardwareVersionPlicscom = structElements[0].Data as string;

									// The name is fixed here rather than read from the device.
									deviceName = @"PLICSCOM"; 
									
									Success = true;
									comm.Release();
									state = States.done;
                                    jobDone = true;
								}
								else
								{
                                    // Unlike the other failure branches, this one leaves lastError
                                    // as it was.
                                    Success = false;
									comm.Release();
                                    state = States.done;
                                    jobDone = true;
								}
							}
							break;
                        case States.done:
                            // Reached through runNow from a state that just finished, or on later
                            // calls; it only keeps jobDone set.
                            jobDone = true;
                            break;
					}
				} while (runNow);
			}

		} // doJob


        /// <summary>
        /// Releases the allocated communication resources.
        /// </summary>
		public override void Release()
		{
			// Only the packet currently held in comm is released.
			if (comm != null)
			{
				comm.Release();
			}
		} //Release

        /// <summary>
        /// Sets the serial number and device type no etc. of the established system component. 
        /// This information can be requested with the DTM management service "GetCommunicationResult".
        /// </summary>
        /// <param name="res">will be filled with a specification of the device information</param>
		public override void GetSpecificData(ref CommServiceResult res)
		{
            // The branch depends on the last packet status, not on Success. A job that ended with
            // a logical error after a good read (unknown type, unsupported electronics) still
            // returns the full data, and a job cancelled before any reply sees the default 0,
            // which equals CommOk.
            if (commStatus == CommOk)
			{
				CsrDeviceIdent specificData = new CsrDeviceIdent();

                specificData.BusType = busType;
                specificData.DeviceName = deviceName;
				specificData.DeviceTypeNo = deviceTypeNo;
				specificData.MeasType = measType;
                specificData.Serialnumber = serialnumber;
                DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                // The same availability test as when reading, so the ASCII serial is passed on
                // only when it was requested.
                if (functions.SerialnumberAsciiAvailable())
                    specificData.SerialnumberAscii = serialnumberAscii;
				specificData.SubDeviceTypeId = subDeviceTypeId;
                // A PLICSCOM version string takes precedence. Otherwise the composite firmware
                // number is sent as decimal text.
                if (firmwareVersionPlicscom != null)
                {
                    specificData.Version = firmwareVersionPlicscom;
				}
				else
				{
                    specificData.Version = firmwareVersion.ToString();
				}
				if (hardwareVersionPlicscom != null)
				{
					specificData.HardwareVersion = hardwareVersionPlicscom;
				}

				specificData.HartOn = hartOn;
				// The lock state is passed as the integer value of the DeviceLockStates member.
				specificData.LockState = (int)silState;

				res.SpecificData = specificData;
			}
			else
			{
				// Only the device name is returned, with the numeric status as text and lastError;
				// e.g. status 1 gives an error info of "1" with that text.
				CsrDeviceIdent specificData = new CsrDeviceIdent();
				specificData.DeviceName = deviceName;
				res.SpecificData = specificData;
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
			}
        }

        /// <summary>
        /// Transfers a specific communication information.
        /// production partly not to be used/ other result is used " GetCommResult()"
        /// </summary>
        public OnlineDeviceTypeInfo GetOnlineInfoResult()
        {
            OnlineDeviceTypeInfo onlineDeviceTypeInfo = new OnlineDeviceTypeInfo();
            // Filled only when Success; otherwise only TypeCheckState typeUnknown is set. Zero
            // fieldbus ids become empty strings.
            if (this.Success)
            {
                onlineDeviceTypeInfo.DeviceName = deviceName;
                if (fieldBusDeviceType != 0)
                    onlineDeviceTypeInfo.FieldbusDeviceId = fieldBusDeviceType.ToString();
                else
                    onlineDeviceTypeInfo.FieldbusDeviceId = @"";
                if (fieldBusManufacturerId != 0)
                    onlineDeviceTypeInfo.FieldbusMfrId = fieldBusManufacturerId.ToString();
                else
                    onlineDeviceTypeInfo.FieldbusMfrId = @"";
                onlineDeviceTypeInfo.SubDeviceType = subDeviceTypeId;
                onlineDeviceTypeInfo.TypeCheckState = OnlineDeviceTypeInfo.TypeCheckInfo.checkedOk;
                onlineDeviceTypeInfo.FirmwareVersion = firmwareVersion;
                onlineDeviceTypeInfo.FirmwareVersionBoot = firmwareVersionBoot;
                onlineDeviceTypeInfo.Vvo3ParameterVersion = vvo3ParameterVersion;
                onlineDeviceTypeInfo.FieldBusAddress = fieldBusAddress;
                onlineDeviceTypeInfo.WhgDevice = whgDevice;
                onlineDeviceTypeInfo.LockState = silState;
                onlineDeviceTypeInfo.SilDevice = silDevice;
                onlineDeviceTypeInfo.Plattform = plattform;// pactware4HSC requires this 
                onlineDeviceTypeInfo.IsSpareElectronics = spareElectronics == 1;
                onlineDeviceTypeInfo.IsRunningBootPart = runningBootPart;
                onlineDeviceTypeInfo.SerialNumber = serialnumber;
                onlineDeviceTypeInfo.IsDeviceConnected = deviceConnected;
                onlineDeviceTypeInfo.IsSimulationLocked = simulationLocked;
                // Bus and measuring type are parsed only when non-empty, which on the MET path
                // they never are. The P3 ids then keep their defaults.
                if (busType != "")
                    onlineDeviceTypeInfo.P3BusTypeId = int.Parse(busType);
                onlineDeviceTypeInfo.P3DeviceRev = deviceRevision;
                if (measType != "")
                    onlineDeviceTypeInfo.P3MeasurementPrinciple = int.Parse(measType);
            }
            else
            {
                onlineDeviceTypeInfo.TypeCheckState = OnlineDeviceTypeInfo.TypeCheckInfo.typeUnknown;
            }
            return onlineDeviceTypeInfo;
        } //GetOnlineInfoResult


        /// <summary>
        /// Checks the error text and outputs a general error text.
        /// </summary>
        string CommErrorDescription()
        {
            // Reads from the packet now in comm, so callers use it before they replace comm. Null
            // and empty texts both fall back to dictionary text 10119.
            string errString = this.comm.GetErrorText();
            if (errString == null)
                errString = @"";
            if (errString == @"")
            {
                errString = dictionary.Text(@"10119");//@"Failed";
            }
            return errString;
        }


        #region IDs/constant
        /// <summary>
        /// Compared with GetCommStatus. CommError selects text 4217; any other non-zero status uses
        /// the packet's error text.
        /// </summary>
        private const int CommOk = 0;
        private const int CommError = 1;

        /// <summary>Connection state byte of the SIL state structure: 1 while another (configuration) connection holds the device.</summary>
        private enum DeviceConnectionState { SwitchedToConfigurartion = 1 }

        /// <summary>
        /// The numeric values matter: most states pass (int)state to GetProgressInfo, and the fixed
        /// ids 8, 18, 19 and 20 equal the values of waitingStepMet2, waitingDisPin, waitingPM2Pin
        /// and waitingMet8xx. Adding or moving a member shifts them.
        /// </summary>
        private enum States
        {
			//for PLICSCOM
            notStarted = 0,
			/// <summary>
			/// Answer of the PLICS probe, which picks P2, P3 or no device.
			/// </summary>
			waitingStepPlics1,
			waitingStepPlics2,
			waitingStepPlics3,
			waitingP2Sil,
			waitingP2SilState,
			setSilStateP2,

			//for old MET
			waitingStepMet1,
			/// <summary>
			/// MET batch; it ends the job or branches to a SIL or PIN read.
			/// </summary>
			waitingStepMet2,
			waitingMetSil,
			waitingMetSilState,
			setSilStateMet,

			//all P3-devices
			waitingIdentG3,
            /// <summary>
            /// G3 device state check; value 36 ends the job early.
            /// </summary>
            initStepG3,
			waitingStepG3,
			initSimuLockG3,
			waitingSimuLockG3,
			setSilStateG3,

			/// <summary>
			/// Closing lock-state reads of the MET path; each ends with Success whatever the comm
			/// result.
			/// </summary>
			waitingDisPin,
			waitingPM2Pin,
			waitingMet8xx,  // 1010110, 160821, 162xxx
			/// <summary>
			/// Version strings for expected PLICSCOM ids on the G3 path.
			/// </summary>
			waitingPlicscom,
			
			/// <summary>
			/// Final state; doJob only keeps jobDone set once it is reached.
			/// </summary>
			done
		} 
        #endregion
    }
}
