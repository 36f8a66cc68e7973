/*
 * Runs a polled state machine that either reads a false-signal curve blob from a device into the
 * instance data or writes the stored blob back to it, in numbered packets of fixed size. doJob is
 * called repeatedly. Each state's helper builds a CommPacket on one call and polls it on later
 * calls; the shared StateInitialized flag marks which half runs, and loop lets the next state
 * start in the same call. Unless the stored curve is empty, both directions open with an action
 * request and a status wait, transfer the packets, and close with a close request before reading
 * the change counter into instance data. setPacketPointer re-aligns the device after a packet
 * mismatch or a failed write, and writing also waits for a busy flag on most measuring types.
 * UploadRequired and DownloadRequired compare counters and modification flags, and GetSpecificData
 * reports the outcome as XML or as an error.
 */
using System;
using System.Collections;

using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;


namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// loads or store FalseSignalCurve from P3 devices
    /// </summary>
    public class CommJobFalseEchoBlobP3: CommJob
    {
        /// <summary>
        /// Chosen once in the constructor from the request: loadCurveBlob reads from the device,
        /// storeCurveBlob writes the stored blob to it.
        /// </summary>
        private enum ActionSelection { loadCurveBlob, storeCurveBlob };
        /// <summary>
        /// Several state values also serve as the keys of the progress steps registered in
        /// notStarted, so each handler passes its own state number to GetProgressInfo;
        /// setPacketPointer, waitFalseSignalState and changeCounter have no step of their own.
        /// </summary>
        private enum States
        {
            notStarted,
            curveRequest, waitCurveRequest,
            packetCount,setPacketPointer,readData,writeData,transmissionFinished,
            waitFalseSignalState, changeCounter,   
            doneOK, doneError
        };

        private ActionSelection actionSel = ActionSelection.loadCurveBlob;
        private States state = States.notStarted;

        /// <summary>
        /// Status of the last completed packet, 0 on success; set to 128 when evalData fails, and
        /// used by GetSpecificData to choose between result and error.
        /// </summary>
        private int commStatus = 0;
        private InstanceVariables devData;
        private Parameters parList;
        private DtmContext context;
        /// <summary>
        /// Packet currently being built or polled; all helpers share it and each replaces it with
        /// its own request, so only one request is outstanding at a time.
        /// </summary>
        private CommPacket comm = null;

        /// <summary>
        /// Identifier sent with the action, packet pointer and close requests.
        /// </summary>
        private ushort gui_Id = 0x006F;
        /// <summary>
        /// Payload bytes per data packet, computed in notStarted from the connection's request and
        /// response limits.
        /// </summary>
        private ushort packetSize;
        /// <summary>
        /// Counts packet-number mismatches during reading.
        /// </summary>
        private int retryCount = 0;
        /// <summary>
        /// packetCount is the total number of packets, read from the device when loading or
        /// computed from the blob length when storing; packetNo is the zero-based index of the
        /// packet being transferred.
        /// </summary>
        private uint packetCount = 0, packetNo = 0;
        /// <summary>
        /// When loading, holds single bytes appended in arrival order; when storing, holds one byte
        /// array of packetSize bytes per packet.
        /// </summary>
        private ArrayList curveData;
        /// <summary>
        /// Derived from the device type id; decides whether the busy wait after writing is skipped.
        /// </summary>
        private ZalvarenSubDeviceId.MeasuringTypes measType;
        /// <summary>
        /// Time limit for retrying failed reads and writes; replaced with a fresh instance at the
        /// start of each phase and after each packet that completes.
        /// </summary>
        private TimeoutCheck timeout = new TimeoutCheck(60); //Sekunden
        /// <summary>
        /// False means the current state's helper must build its request on the next call; true
        /// means it is polling a packet already sent. Moves between request states reset it so the
        /// next helper starts by building.
        /// </summary>
        private bool StateInitialized = false;
        /// <summary>
        /// Set by a handler when doJob should run another switch pass in the same call instead of
        /// returning.
        /// </summary>
        private bool loop = false;

        /// <summary>
        /// Reads the request direction from the XML specific data and the measuring type from the
        /// device type id; no communication happens until doJob runs.
        /// </summary>
        public CommJobFalseEchoBlobP3(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData,
                                        Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary
            ): base(initData, commServer, dictionary)
        {
            jobType = JobTypes.falseSignalCurveBlob;
            state = States.notStarted;
            this.devData = devData;
            this.parList = parList;
            this.context = context;

            // Created empty so reading can append bytes to it; the write path replaces it with
            // packet arrays.
            curveData = new ArrayList();

            RequestEchoCurvesP3 reqData = RequestEchoCurvesP3.DeSerializeXml(initData.SpecificData);
            if (reqData.FalseSignalDownload)
                this.actionSel = ActionSelection.storeCurveBlob;
            else
                this.actionSel = ActionSelection.loadCurveBlob;

            // measType is used only by waitFalseSignalState.
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            measType = devId.MeasType;
        }

        /// <summary>
        /// Each call advances the state machine by as many steps as can finish without waiting; a
        /// pending packet makes it return, so the job only completes across repeated calls, until
        /// doneOK, doneError or a cancel sets jobDone.
        /// </summary>
        protected override void doJob()
        {
            // A cancel request ends the job in error at once, whatever state it is in.
            if (releaseRequest == true)
            {
                state = States.doneError;
                lastError = "Canceled";
                base.Success = false;
                this.jobDone = true;
            }
            else
            {
                // Each handler sets loop when the next state can run at once; otherwise control
                // returns to the caller until the next poll.
                do
                {
                    // Cleared before each pass so a state that is only waiting ends this call.
                    loop = false;

                    switch (state)
                    {
                        case States.notStarted:
                            {
                                // The whole job maps to 0 to 100 percent, and the steps added
                                // below share it by the weights 10, 10, 10, 60 and 10.
                                progressData.StartPerc = 0;
                                progressData.EndPerc = 100;

                                // Reserves 14 bytes of the largest response for framing around
                                // each data packet; e.g. a MaxDataLenResp of 64 gives a packet
                                // size of 50.
                                packetSize = (ushort)(commServer.MaxDataLenResp - 14);

                                if (actionSel == ActionSelection.storeCurveBlob)
                                {
                                    // When writing, a packet must also fit into a request, which
                                    // reserves 8 bytes, so the smaller of the two limits is used.
                                    ushort max = (ushort)(commServer.MaxDataLenReq - 8);
                                    if (packetSize > max) packetSize = max;
                                }

                                switch (actionSel)
                                {
                                    case ActionSelection.loadCurveBlob:
                                        {
                                            // Progress steps are keyed by state number; the packet
                                            // transfer step gets the largest weight since it
                                            // carries most of the traffic.
                                            progressData.AddStep((int)States.curveRequest, 10, dictionary.Text("5400")); //IDS_REQUEST_ECHO_CURVES
                                            progressData.AddStep((int)States.waitCurveRequest, 10, dictionary.Text("5400"));
                                            progressData.AddStep((int)States.packetCount, 10, dictionary.Text("5400"));
                                            progressData.AddStep((int)States.readData, 60, dictionary.Text("5400"));
                                            progressData.AddStep((int)States.transmissionFinished, 10, dictionary.Text("5400"));

                                            state = States.curveRequest;
                                            break;
                                        }
                                    case ActionSelection.storeCurveBlob:
                                        {
                                            // Writing registers writeData in place of readData,
                                            // with the same weights as reading.
                                            progressData.AddStep((int)States.curveRequest, 10, dictionary.Text("devA_sId_153")); //IDS_TRANSMIT_DTMDATA
                                            progressData.AddStep((int)States.waitCurveRequest, 10, dictionary.Text("devA_sId_153"));
                                            progressData.AddStep((int)States.packetCount, 10, dictionary.Text("devA_sId_153"));
                                            progressData.AddStep((int)States.writeData, 60, dictionary.Text("devA_sId_153"));
                                            progressData.AddStep((int)States.transmissionFinished, 10, dictionary.Text("devA_sId_153"));
                                            
                                            state = States.curveRequest;

                                            // The stored blob is held as a hex string and is split
                                            // into packets here, before any communication.
                                            byte[] d = ByteArray.HexToBytes(devData.GetVariable("FalseEchoCurveBlob").ValueStr);

                                            // An empty stored curve skips all device traffic and
                                            // finishes at once as success, with no curve request
                                            // sent.
                                            if (d.Length == 0)
                                            {
                                                state = States.doneOK;
                                            }
                                            else
                                            {
                                                // i walks through the blob across all packets, so
                                                // each packet takes the next packetSize bytes.
                                                int i = 0;
                                                // Integer division plus one always gives at least
                                                // one packet; when the length is an exact multiple,
                                                // the last packet is all zeros. E.g. 120 bytes with
                                                // packet size 50 gives 2 + 1 = 3 packets.
                                                packetCount = (uint)(d.Length / packetSize);
                                                packetCount++;
                                                // Rebuilt before filling so the list holds only the
                                                // packets of this blob.
                                                curveData = new ArrayList();

                                                for (int n = 0; n < packetCount; n++)
                                                {
                                                    // Every packet has exactly packetSize bytes; bytes
                                                    // past the end of the curve are filled with 0x00, so
                                                    // the device receives a padded last packet.
                                                    byte[] sub = new byte[packetSize];
                                                    for (int a = 0; a < packetSize; a++)
                                                    {
                                                        if (i < d.Length)
                                                            sub[a] = d[i++];
                                                        else
                                                            sub[a] = 0x00;
                                                    }
                                                    // Packet n is stored at index n, which writeData
                                                    // reads through packetNo.
                                                    curveData.Add(sub);
                                                }

                                            }

                                            break;
                                        }
                                }

                                // Lets the first helper build its request in this same call.
                                StateInitialized = false;
                                loop = true;
                                break;
                            }

                        case States.curveRequest:
                            { 
                                // loadCurveRequest returns true only after the device has answered
                                // the action request with status 0.
                                if (loadCurveRequest())
                                {
                                    // A completed step reports the fixed fraction 0.7 of its
                                    // share; readData instead passes a fraction per packet.
                                    progress = progressData.GetProgressInfo((int)this.state, 0.7, jobType);
                                    state = States.waitCurveRequest;
                                    StateInitialized = false;
                                }
                                break;
                            }

                        case States.waitCurveRequest:
                            {
                                if (waitLoadCurveRequest())
                                {
                                    progress = progressData.GetProgressInfo((int)this.state, 0.7, jobType);
                                    // Loading asks the device for its packet count next; writing
                                    // already knows the count from notStarted and goes straight to
                                    // writeData.
                                    if (actionSel == ActionSelection.loadCurveBlob)
                                        state = States.packetCount;
                                    else
                                    {
                                        // A fresh 60 second window starts for the write phase,
                                        // since the earlier steps may have used up part of the old
                                        // one.
                                        timeout = new TimeoutCheck(60);
                                        state = States.writeData;
                                    }
                                    StateInitialized = false;
                                }
                                break;
                            }

                        case States.packetCount:
                            {
                                if (readPacketCount())
                                {
                                    progress = progressData.GetProgressInfo((int)this.state, 0.7, jobType); ;

                                    // readData then fetches packets 0 to packetCount - 1 in turn,
                                    // starting with a fresh 60 second window.
                                    state = States.readData;
                                    timeout = new TimeoutCheck(60);
                                    StateInitialized = false;
                                }
                                break;
                            }

                        // Reached from readData after a packet number mismatch and from writeData
                        // after a failed write; once the pointer is set, the same direction
                        // resumes at the unchanged packetNo.
                        case States.setPacketPointer:
                            {
                                if (setPacketPointer())
                                {
                                    if (actionSel == ActionSelection.loadCurveBlob)
                                    {
                                        // Reading restarts its timeout here, while writing keeps
                                        // the window that was already running.
                                        timeout = new TimeoutCheck(60);
                                        state = States.readData; //Neuer Versuch die Packeten anzufordern
                                    }
                                    else
                                        state = States.writeData; //Neuer Versuch zu senden
                                    StateInitialized = false;
                                }
                                break;
                            }

                        case States.readData:
                            {
                                // readData changes the state itself; it returns true only when
                                // moving to transmissionFinished, and resets StateInitialized on
                                // its own for the next packet or a retry.
                                if (readData())
                                {
                                    StateInitialized = false;
                                }
                                break;
                            }

                        case States.writeData:
                            {
                                // writeData likewise returns true only on moving to
                                // transmissionFinished, so progress here is reported once, after
                                // the last packet.
                                if (writeData())
                                {
                                    progress = progressData.GetProgressInfo((int)this.state, 0.7, jobType); ;
                                    StateInitialized = false;
                                }
                                break;
                            }

                        case States.transmissionFinished:
                            {
                                // The close request must succeed before the read data is assembled
                                // or the write is marked as loaded.
                                if (transmissionFinished())
                                {
                                    progress = progressData.GetProgressInfo((int)this.state, 0.7, jobType); ;

                                    if (actionSel == ActionSelection.loadCurveBlob)
                                    {
                                        //assemble data and save curve
                                        if (evalData() == true)
                                        {
                                            state = States.changeCounter;
                                        }
                                        else
                                        {
                                            // A nonzero commStatus makes GetSpecificData take its
                                            // error branch.
                                            commStatus = 128;
                                            state = States.doneError;
                                        }
                                        
                                    }
                                    else
                                    {
                                        // After a successful write the local curve counts as
                                        // matching the device, so it is marked allDataLoaded and no longer
                                        // modified.
                                        devData.GetVariable("FalseEchoCurveBlob").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                        devData.GetVariable("FalseEchoCurveBlob").Modified = 0;
                                        // Writing continues with the busy wait before the change
                                        // counter is read.
                                        state = States.waitFalseSignalState;
                                    }
                                    StateInitialized = false;
                                    
                                }
                                break;
                            }

                        case States.waitFalseSignalState:
                            {
                                // For the three measuring types checked at the top of
                                // waitFalseSignalState, this returns true without any
                                // communication.
                                if (waitFalseSignalState())
                                {
                                    StateInitialized = false;
                                    state = States.changeCounter;
                                    
                                }
                                break;
                            }

                        case States.changeCounter:
                            { 
                                // Any completed counter read ends here as doneOK, so Success is
                                // true even when commStatus holds a failure code.
                                if(loadChangeCounter())
                                {    
                                    state = States.doneOK;
                                }
                            break;
                            }
                        // Reached through setErrorStat or a failed evalData; no handler sets loop
                        // here, so the job stops at once.
                        case States.doneError:
                            {
                                progress = new ProgressInfo(jobType, "", 100, false);
                                base.Success = false;
                                this.jobDone = true;
                                break;
                            }
                        // Also reached directly from notStarted when the stored curve is empty.
                        case States.doneOK:
                            {
                                progress = new ProgressInfo(jobType, "", 100, false);
                                base.Success = true;
                                this.jobDone = true;
                                break;
                            }

                    }  //switch

                } while (loop == true);
            }

        }

        /// <summary>
        /// Compares the device's false signal change counter with the counter saved with the blob;
        /// e.g. device 12 against stored 10 gives true, and 10 against 12 gives false.
        /// </summary>
        public override bool UploadRequired(ChangeCounterArrayList changeCounters)
        {
            bool _ret = false;
            // An upload is needed only when the device counter is greater than the stored one; if
            // either counter is missing, none is needed.
            ChangeCounter cc = changeCounters.GetItem("ChangeCounterFalseSignalAdministrator");
            InstanceVariable v = devData.GetVariable("FalseEchoBlob_ChangeCounter");

            if (cc != null && v != null)
            {
                _ret = (cc.CounterDevice > v.ValueLong);
            }

            return _ret;
        }

        /// <summary>
        /// Decides whether the stored blob must be written: a counter that differs between device
        /// and stored copy counts, and so does a locally changed blob.
        /// </summary>
        public bool DownloadRequired(ChangeCounterArrayList changeCounters)
        {
            bool _ret = false;

            // A missing counter skips only the comparison; the status checks below still apply.
            ChangeCounter cc = changeCounters.GetItem("ChangeCounterFalseSignalAdministrator");
            if (cc != null)
            {
                // An invalidModified stored curve never causes a download through the counter comparison,
                // but a validModified status or a Modified flag still does.
                if (devData.GetVariable("FalseEchoCurveBlob").Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                }
                else if (cc.IsEqual() == false)
                {
                    _ret = true;
                }
            }

            // Modified is compared with 1, so only that value counts as a local change.
            if (devData.GetVariable("FalseEchoCurveBlob").Status == InstanceVariables.InstanceDataStatusTypes.validModified
                 || devData.GetVariable("FalseEchoCurveBlob").Modified == 1)
            {
                _ret = true;
            }

            return _ret;
        }

        //=================================================================================================================================

        private bool evalData()
        {
            // Stays empty when too few bytes arrived, so the stored blob is then cleared.
            string th = "";
            // curveData holds single bytes here because readData adds them one at a time, so it
            // can be copied into a byte array.
            byte[] data = new byte[curveData.Count];
            curveData.CopyTo(data);

            // Bytes 1 and 2 hold the payload length; three header bytes are added, so the stored
            // hex covers header plus payload. E.g. a length of 100 stores 103 bytes. Three bytes
            // or fewer store an empty string.
            if (curveData.Count > 3)
            {
                int len = (int)ByteArray.BytesToLongVVO2(data, 1, 2, false);
                th = ByteArray.BytesToHex(data, len + 3);
            }

            // The blob, its status and its Modified flag change together here, matching the state
            // the write path sets after a successful close.
            devData.GetVariable("FalseEchoCurveBlob").ValueStr = th;
            devData.GetVariable("FalseEchoCurveBlob").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            devData.GetVariable("FalseEchoCurveBlob").Modified = 0;
            
            // Always returns true, so the error branch after transmissionFinished is never reached
            // from here.
            return true;
        }

        //-----------------------------------------------------------------------------------------------

        //erster Schritt
        private bool loadCurveRequest()
        {
            // Sends the action request that opens the transfer, with Action 2 for reading and 1
            // for writing, and returns true once the device accepts it. Like every helper here,
            // the first call only builds the packet and sets loop, so the next pass starts polling
            // it.
            if (StateInitialized == false)
            {
                // A local byte that hides the timeout field; this 60 goes to the device in the
                // Timeout element.
                byte timeout = 60; //Sekunden

                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                if (this.actionSel == ActionSelection.loadCurveBlob)
                {
                    // The parameter index depends on the device type id, here and in every other
                    // request of this job.
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EBO_DTM_ACTION, context.DeviceTypeId));
                    
                    CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[4];
                    elements[0] = new CommPacket.VvoStructElement("Action", "UBYTE", 2);
                    // When reading, the requested packet size is the computed size; when writing,
                    // 2 is added to it.
                    elements[1] = new CommPacket.VvoStructElement("PacketSize", "UBYTE", packetSize);
                    elements[2] = new CommPacket.VvoStructElement("Gui_Id", "UWORD", gui_Id);
                    elements[3] = new CommPacket.VvoStructElement("Timeout", "UBYTE", timeout);
                    
                    comm.SetDataStructG3(1, ref elements);
                }
                else
                {
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EBO_DTM_ACTION, context.DeviceTypeId));
                    
                    CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[4];
                    elements[0] = new CommPacket.VvoStructElement("Action", "UBYTE", 1);
                    // Two bytes more than the data size are announced for writing, matching the
                    // PacketNumber word that precedes each data block in writeData.
                    elements[1] = new CommPacket.VvoStructElement("PacketSize", "UBYTE", packetSize+2);
                    elements[2] = new CommPacket.VvoStructElement("Gui_Id", "UWORD", gui_Id);
                    elements[3] = new CommPacket.VvoStructElement("Timeout", "UBYTE", timeout);
                    
                    comm.SetDataStructG3(1, ref elements);
                }

                StateInitialized = true;
                loop = true;

                // Returning false keeps the state, and loop makes doJob come back here at once to
                // start polling.
                return false;
            }

            // Only a true PollAsync result leads to reading the status; otherwise the state waits
            // for the next doJob call.
            if (comm.PollAsync() == true)
            {
                commStatus = comm.GetCommStatus();

                if (commStatus == 0)
                {
                    loop = true;
                    return true;
                }
                else
                {
                    // A nonzero status moves the job to doneError with the generic error text.
                    setErrorStat();
                    return false;
                }
            }

            return false;
        }

        //3. Schritt
        private bool waitLoadCurveRequest()
        {
            // Uploads the status structure after the action request and decides from its Status
            // byte whether the transfer may start.
            if (StateInitialized == false)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EBO_DTM_STATUS, context.DeviceTypeId));

                StateInitialized = true;
                loop = true;
                return false;
            }

            if (comm.PollAsync() == true)
            {
                commStatus = comm.GetCommStatus();

                if (commStatus == 0)
                {
                    CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[2];
                    elements[0] = new CommPacket.VvoStructElement("GUI_Id", "UWORD");
                    elements[1] = new CommPacket.VvoStructElement("Status", "UBYTE");

                    comm.GetDataStructG3(1, ref elements, false);

                    // Status 0 repeats the status query on the next pass; 1 and 2 continue; 3
                    // marks the stored curve invalidModified and ends in error. Any other value also
                    // continues.
                    switch (elements[1].GetDataByte)
                    {
                        // Status 0 resets only StateInitialized and not loop, so the repeated
                        // query is built on the next doJob call rather than at once.
                        case 0: StateInitialized = false; return false;
                        case 1:
                        case 2: break;
                        case 3: 
                            {
                                setErrorStat();
                                // Marks the blob so DownloadRequired no longer asks for a download
                                // through the counter comparison.
                                devData.GetVariable("FalseEchoCurveBlob").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                                return false;
                            }

                    }

                    loop = true;
                    return true;
                }
                else
                {
                    setErrorStat();
                    return false;
                }
            }

            return false;
        }

        //5. Schritt
        private bool readPacketCount()
        {
            // Reads how many packets the device has prepared; only the load path reaches this
            // state.
            if (StateInitialized == false)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EBO_DTM_PACKET_COUNT, context.DeviceTypeId));

                StateInitialized = true;
                loop = true;
                return false;
            }

            if (comm.PollAsync() == true)
            {
                commStatus = comm.GetCommStatus();

                if (commStatus == 0)
                {
                    CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[1];
                    elements[0] = new CommPacket.VvoStructElement("PacketCount", "UWORD");

                    comm.GetDataStructG3(1, ref elements, false);

                    // A count of 0 makes readData go straight to transmissionFinished.
                    packetCount = elements[0].GetDataUInt16;
                    packetNo = 0;

                    loop = true;
                    return true;
                }
                else
                {
                    setErrorStat();
                    return false;
                }
            }

            return false;
        }

        //6. Schritt
        private bool readData()
        {
            // Fetches one packet per request, appends its bytes when its number matches packetNo,
            // and then moves on or asks for a resend; it returns true only when the transfer is
            // complete.
            if (StateInitialized == false)
            {
                // With no packets reported, nothing is read and the transfer is closed at once;
                // evalData then stores an empty blob.
                if (packetCount > 0)
                {
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EBO_DTM_DATA, context.DeviceTypeId));

                    StateInitialized = true;
                    loop = true;
                }
                else
                {
                    this.state = States.transmissionFinished;
                    loop = true;
                    return true;
                }
                return false;
            }

            if (comm.PollAsync() == true)
            {
                // Progress is packetNo / (packetCount + 1), so it never reaches the end of this
                // step; e.g. packet 4 of 10 reports about 0.36.
                progress = progressData.GetProgressInfo((int)this.state, packetNo / (double)(packetCount + 1), jobType);

                commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {
                    CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[2];
                    elements[0] = new CommPacket.VvoStructElement("PacketNumber", "UWORD");
                    elements[1] = new CommPacket.VvoStructElement("Data", "BYTEARRAY");

                    comm.GetDataStructG3(1, ref elements, false);

                    uint no = elements[0].GetDataUInt16;
                    byte[] sub = elements[1].Data as byte[];

                    // Data is appended only when the device returns the expected packet number, so
                    // the bytes stay in order with no gaps or duplicates.
                    if (no == packetNo)
                    {
                        for (int n=0;n<sub.Length;n++)
                        {
                            curveData.Add(sub[n]);
                        }

                        // The last packet is index packetCount - 1; packetNo is not incremented
                        // past it.
                        if (packetNo + 1 >= packetCount)
                        {
                            state = States.transmissionFinished;
                            loop = true;
                            return true;
                        }

                        // E.g. with packetCount 3, packets 0 and 1 advance packetNo here, and
                        // packet 2 meets the check above and ends reading.
                        packetNo++;

                        state = States.readData;
                        // Resetting the flag without a change of state rebuilds the upload for the
                        // next packet on the next pass.
                        StateInitialized = false;
                    }
                    else
                    {
                        // retryCount is never reset in this job, so more than three mismatches in
                        // total, not per packet, end the job in error.
                        retryCount++;
                        if (retryCount > 3)
                        {
                            setErrorStat();
                            return false;
                        }

                        // On a packet number mismatch, the device's packet pointer is set back to
                        // packetNo before the read is requested again.
                        state = States.setPacketPointer;
                        StateInitialized = false;
                    }
                    // Both the next packet and a retry get a fresh 60 second window.
                    timeout = new TimeoutCheck(60); //Sekunden
                    loop = true;
                    // Returning false keeps doJob from treating the step as complete; loop still
                    // lets the next request go out in this same call.
                    return false;
                }
                else
                {
                    // A failed read is retried only while the sensor reports it should be waited
                    // for and the 60 second timeout has not run out; otherwise the job fails.
                    if (base.waitForSensor(comm, 1) && !timeout.TimeOver)
                    {
                        // Resending keeps state readData and packetNo, so the same packet is
                        // requested again on the next doJob call.
                        StateInitialized = false;
                    }
                    else
                    {
                        setErrorStat();
                    }
                    return false;
                }
            }

            return false;
        }

        //Schritt 6 (writing)
        private bool writeData()
        {
            // Sends the packet at index packetNo together with its number, then advances, or on
            // failure goes through setPacketPointer; it returns true only when the last packet has
            // been accepted or there were no packets.
            if (StateInitialized == false)
            {
                if (packetCount > 0)
                {
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EBO_DTM_DATA, context.DeviceTypeId));

                    CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[2];
                    elements[0] = new CommPacket.VvoStructElement("PacketNumber", "UWORD", packetNo);
                    // Each data element carries exactly packetSize bytes from the padded packet
                    // built in notStarted.
                    elements[1] = new CommPacket.VvoStructElement("Data", "BYTEARRAY", curveData[(int)packetNo], packetSize);

                    comm.SetDataStructG3(1, ref elements);

                    StateInitialized = true;
                    loop = true;
                }
                else
                {
                    state = States.transmissionFinished;
                    loop = true;
                    return true;
                }
                return false;
            }

            if (comm.PollAsync() == true)
            {
                commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {
                    // Each packet must be acknowledged before the next is built; e.g. with 3
                    // packets, the acknowledgement of packet 2 moves on to the close request.
                    if (packetNo + 1 >= packetCount)
                    {
                        state = States.transmissionFinished;
                        loop = true;
                        return true;
                    }

                    packetNo++;

                    state = States.writeData;
                    StateInitialized = false;
                    timeout = new TimeoutCheck(60); //Sekunden
                    loop = true;
                    return false;
                }
                else
                {
                    // A failed write moves the packet pointer back to the current packet and sends
                    // again until the 60 second timeout runs out.
                    if (!timeout.TimeOver)
                    {
                        StateInitialized = false;
                        state = States.setPacketPointer;
                    }
                    else
                    {
                        setErrorStat();
                    }
                    return false;
                }
            }
            return false;
        }

        private bool setPacketPointer()
        {
            // Tells the device which packet number comes next, using the current packetNo; doJob
            // then picks the read or write state again from actionSel.
            if (StateInitialized == false)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EBO_DTM_PACKET_POINTER, context.DeviceTypeId));

                CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[2];
                elements[0] = new CommPacket.VvoStructElement("Gui_Id", "UWORD", gui_Id);
                // packetNo is narrowed to 16 bits to fit the UWORD element.
                elements[1] = new CommPacket.VvoStructElement("packetNo", "UWORD", (ushort)packetNo);

                comm.SetDataStructG3(1, ref elements);

                StateInitialized = true;
                loop = true;
                return false;
            }

            if (comm.PollAsync() == true)
            {
                commStatus = comm.GetCommStatus();

                if (commStatus == 0)
                {
                    // Reset here as well as in doJob, so the next helper builds its own request.
                    StateInitialized = false;
                    loop = true;
                    return true;
                }
                else
                {
                    setErrorStat();
                    return false;
                }
            }

            return false;
        }

        

        /// <summary>
        /// Sends the close request with gui_Id; both directions pass through it once the packets
        /// are done.
        /// </summary>
        private bool transmissionFinished()
        {
            if (StateInitialized == false)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EBO_DTM_CLOSE_REQUEST, context.DeviceTypeId));

                CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[1];
                elements[0] = new CommPacket.VvoStructElement("Gui_Id", "UWORD", gui_Id);

                comm.SetDataStructG3(1, ref elements);

                StateInitialized = true;
                loop = true;
                return false;
            }

            if (comm.PollAsync() == true)
            {
                commStatus = comm.GetCommStatus();
                if (commStatus == 0)
                {
                    loop = true;
                    return true;
                }
                // A nonzero status ends in error before evalData or the write bookkeeping runs.
                setErrorStat();
                return false;
            }

            return false;
        }

        /// <summary>
        /// After writing, polls the device's busy flag until it reports 0, then lets doJob read the
        /// change counter.
        /// </summary>
        private bool waitFalseSignalState()
        {
            // These measuring types skip the busy query and go straight to reading the change
            // counter.
            if (measType == ZalvarenSubDeviceId.MeasuringTypes.Fidelity
                || measType == ZalvarenSubDeviceId.MeasuringTypes.FidelityEco
                || measType == ZalvarenSubDeviceId.MeasuringTypes.VEGAWELL52)
            {
                // No packet is built, so StateInitialized stays false for the change counter
                // request.
                return true;
            }
            else if (StateInitialized == false)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EBO_DTM_BUSY, context.DeviceTypeId));

                StateInitialized = true;
                loop = true;
                return false;
            }

            if (comm.PollAsync() == true)
            {
                // Cleared on every completed reply, so a nonzero busy value leads to a fresh
                // query; with loop left false, that query waits for the next doJob call.
                StateInitialized = false;
                
                commStatus = comm.GetCommStatus();

                if (commStatus == 0)
                {
                    CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[1];
                    elements[0] = new CommPacket.VvoStructElement("busy", "UBYTE");

                    comm.GetDataStructG3(1, ref elements, false);

                    // Busy 0 means the device has finished with the written curve; any other value
                    // leaves StateInitialized false, so the query is sent again.
                    if (elements[0].GetDataByte == 0)
                    {
                        return true;
                    }
                    else
                    {
                        
                        return false;
                    }
                }
                else
                {
                    
                    setErrorStat();
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the change counter with the single-image selector and writes its value into both
        /// counter variables, which UploadRequired and GetSpecificData read later.
        /// </summary>
        private bool loadChangeCounter()
        {
            if (StateInitialized == false)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EBO_CHANGE_COUNTER, context.DeviceTypeId),
                    (byte)(CommFunctionLibrary.EBO_DIF_CHANGE_COUNTER_ID.EBO_CHANGE_COUNTER_SINGLE_IMAGE));

                StateInitialized = true;
                loop = true;

                return false;
            }

            if (comm.PollAsync() == true)
            {
                commStatus = comm.GetCommStatus();

                if (commStatus == 0)
                {
                    CommPacket.VvoStructElement[] elements = new CommPacket.VvoStructElement[1];
                    elements[0] = new CommPacket.VvoStructElement("counter", "UWORD");

                    comm.GetDataStructG3(1, ref elements,false);

                    // Both variables receive the same value; e.g. a device counter of 17 stores
                    // "17" in each.
                    devData.GetVariable("ChangeCounterFalseSignalAdministrator").ValueStr = elements[0].GetDataUInt16.ToString();
                    devData.GetVariable("ChangeCounterFalseSignalAdministrator").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    devData.GetVariable("FalseEchoBlob_ChangeCounter").ValueStr = elements[0].GetDataUInt16.ToString();
                    devData.GetVariable("FalseEchoBlob_ChangeCounter").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                }
                // Returns true even on a failed read; the counters are then left unchanged, and
                // commStatus keeps the failure code for GetSpecificData.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Moves to doneError with the dictionary text as lastError. Callers return false without
        /// setting loop, so doneError runs on the next doJob call.
        /// </summary>
        private void setErrorStat()
        {
            state = States.doneError;
            lastError = dictionary.Text("DevA_sId_120604_130550");
        }

        public override void Release()
        {
            // comm holds only the most recent packet; packets created earlier are replaced, not
            // released here.
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// Returns the blob and both counters as one XML element; e.g. counters 17 and 17 with blob
        /// "0A0B" give the element with both attributes set to "17" and "0A0B" as its content.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // The curve and counters are reported only when the last communication status was 0
            // and the job did not end in error; otherwise the status code and last error are returned.
            if (commStatus == 0 && state != States.doneError)
            {
                res.SpecificData = String.Format("<FalseEchoCurveBlob ChangeCounterFalseSignalAdministrator=\"{0}\" FalseEchoBlob_ChangeCounter=\"{1}\">{2}</FalseEchoCurveBlob>",
                    devData.GetVariable("ChangeCounterFalseSignalAdministrator").ValueStr, devData.GetVariable("FalseEchoBlob_ChangeCounter").ValueStr, devData.GetVariable("FalseEchoCurveBlob").ValueStr);
                res.Success = 1;
            }
            else
            {
                res.SpecificData = "";
                // The status is passed as decimal text, e.g. "128" after a failed evalData.
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
                res.Success = 0;
            }
        }
    }
}//end: namespace ZALVAREN.EddDtmSuite.Runtime
