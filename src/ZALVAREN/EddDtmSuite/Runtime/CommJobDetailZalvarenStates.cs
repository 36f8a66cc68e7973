/*
 * Fetches a detailed state list from the device in numbered packets as a polled job, advancing one
 * step per doJob call. It downloads a request with a packet size and a random request id. It then
 * polls the request status until the device reports done or canceled, and uploads packets,
 * appending their entries to a semicolon-separated string. A packet with an unexpected number
 * triggers a packet-pointer download and a return to status polling. Once all packets are read, or
 * fetching is given up, a finish message is downloaded. Each helper builds its packet on the first
 * call after StateInitialized is cleared and polls that packet on later calls.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobDetailZalvarenStates : CommJob
    {
        private enum States
        {
            notStarted,
            requestDetailedState,
            waitRequestDetailedState,
            readDataDetailedState,
            setPacketPointerDetailedState,
            transmissionFinishedDetailedState,
            doneOK,
            doneError
        }

        private States state;
        private int commStatus;
        private InstanceVariables devData;
        private Transactions transactionsList;
        private DtmContext context;
        private CommPacket comm;
        /// <summary>
        /// Random id sent with the request and repeated in the packet-pointer and finish messages.
        /// </summary>
        private ushort gui_Id;
        /// <summary>
        /// Response length limit minus 14, set when the request is built; for example, a
        /// MaxDataLenResp of 254 gives 240.
        /// </summary>
        private ushort packetSize;
        /// <summary>
        /// Zero-based number of the next expected packet. It advances only after a packet with that
        /// number arrives, so after a pointer reset the same number is expected again.
        /// </summary>
        private uint packetNo = 0;
        /// <summary>
        /// Counts received packets whose number did not match packetNo.
        /// </summary>
        private int retryCount;
        /// <summary>
        /// 60-second limit for retrying a failed packet read. It restarts when the status reports
        /// done, after a pointer download and after each received packet.
        /// </summary>
        private TimeoutCheck timeout;
        /// <summary>
        /// Request status read from the device: 0 running, 1 done, 2 canceled.
        /// </summary>
        private int requestStatus;
        private int packetCount;
        /// <summary>
        /// Entries of the form "state,active,event" joined by ';'; it is returned as the specific
        /// data of a successful job.
        /// </summary>
        private string byteString = "";

        public CommJobDetailZalvarenStates(JobRequestData initData, NetCommWrapper commServer,
            InstanceVariables devData, Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            this.jobType = JobTypes.detailZalvarenStates;
            this.state = States.notStarted;
            this.devData = devData;
            this.transactionsList = transactionsList;
            this.context = context;
        }

        /// <summary>
        /// False means the packet of the current step has not been built yet. Helpers set it after
        /// building a packet, and it is cleared to start the next packet of the same or the next
        /// step.
        /// </summary>
        bool StateInitialized = false;

        protected override void doJob()
        {
            // A cancellation ends the job at once, without sending the finish message.
            if (this.releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }

            switch (state)
            {
                case States.notStarted:
                    {
                        if (request())
                        {
                            state = States.waitRequestDetailedState;
                            StateInitialized = false;
                        }
                        break;
                    }
                    case States.requestDetailedState:
                    {
                        if (request())
                        {
                            state = States.waitRequestDetailedState;
                            StateInitialized = false;
                        }
                        break;
                    }
                // Status 1 opens the packet-read loop with a fresh timeout, and status 2 ends the
                // job with an error. For status 0, waitRequest has already cleared
                // StateInitialized, so the next call builds a new status upload.
                case States.waitRequestDetailedState:
                    {
                        if (waitRequest())
                        {
                            if (requestStatus == 1)
                            {
                                timeout = new TimeoutCheck(60);
                                state = States.readDataDetailedState;
                                StateInitialized = false;
                            }
                            if (requestStatus == 2)
                            {
                                StateInitialized = false;
                                state = States.doneError;
                            }
                        }
                        break;
                    }
                // readData sets the next state itself; here StateInitialized is only cleared when
                // it returns true.
                case States.readDataDetailedState:
                    {
                        if (readData())
                        {
                            StateInitialized = false;
                        }
                        break;
                    }
                // After the pointer download, the status is polled again, and a done status
                // resumes reading with packetNo unchanged.
                case States.setPacketPointerDetailedState:
                    {
                        if (setPacketPointer())
                        {
                            timeout = new TimeoutCheck(60);
                            state = States.waitRequestDetailedState;
                            StateInitialized = false;
                        }
                        break;
                    }
                case States.transmissionFinishedDetailedState:
                    {
                        if (transmissionFinished())
                        {
                            StateInitialized = false;
                            // A transfer given up before its last packet ends as an error.
                            state = lastError == "" ? States.doneOK : States.doneError;
                        }
                        break;
                    }
                case States.doneOK:
                    {
                        progress = new ProgressInfo(jobType, "", 100, false);

                        this.Success = true;
                        jobDone = true;

                        break;
                    }
                case States.doneError:
                    {
                        progress = new ProgressInfo(jobType, "", 100, false);

                        this.Success = false;
                        jobDone = true;

                        break;
                    }
            }
        }

        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }

        public override void GetSpecificData(ref CommServiceResult res)
        {
            // The collected string is returned only when the last status was 0 and the job
            // succeeded; otherwise commStatus and lastError are returned as error info.
            if (commStatus == 0 && Success)
            {
                res.SpecificData = byteString;
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        public override bool VariablesChanged
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The packet size, the id and an interval limit of 60 are downloaded under
        /// DetailedZalvarenStatesRequest. rand.Next(1, 65535) yields 1 to 65534, so the id is never
        /// 0. A failed download sets doneError directly and returns false, so the caller does not
        /// overwrite that state.
        /// </summary>
        private bool request()
        {
            if (!StateInitialized)
            {
                packetSize = (ushort)(commServer.MaxDataLenResp - 14);
                
                Random rand = new Random();
                gui_Id = (ushort)rand.Next(1, 65535);
                int maxIntervalls = 60;

                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameterG3(1, "DetailedZalvarenStatesRequest", transactionsList, 4, packetSize, gui_Id, maxIntervalls);
                StateInitialized = true;

                return (false);
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();

                    if (commStatus == 0)
                    {
                        return (true);                        
                    }
                    else
                    {
                        state = States.doneError;
                        return (false);
                    }
                }
                else
                    return (false);
            }
        }

        /// <summary>
        /// The status upload is decoded as a 2-byte id, a 1-byte status and a 4-byte packet count.
        /// A running status returns false with StateInitialized cleared, so each later call reads
        /// the status again until it changes.
        /// </summary>
        private bool waitRequest()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameterG3(1, "DetailedZalvarenStatesRequestStatus", transactionsList, 1);
                StateInitialized = true;
                return (false);
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();

                    if (commStatus == 0)
                    {
                        CommPacket.VvoStructElement[] combinedInfoElements = new CommPacket.VvoStructElement[3];
                        combinedInfoElements[0] = new CommPacket.VvoStructElement("GUI_Id", "UWORD");
                        combinedInfoElements[1] = new CommPacket.VvoStructElement("Status", "UBYTE");
                        combinedInfoElements[2] = new CommPacket.VvoStructElement("PacketCount", "ULONG");

                        comm.GetDataStructG3(1, ref combinedInfoElements, false);
                        requestStatus = combinedInfoElements[1].GetDataByte;

                        switch (requestStatus)
                        {
                            case 0: // running
                                StateInitialized = false;
                                return false;
                            case 1: // done
                                // A packet count of 0 makes readData go straight to the finish
                                // step.
                                packetCount = combinedInfoElements[2].GetDataUInt16;
                                break;
                            case 2: // canceled
                                return true;
                        }

                        return (true);
                    }
                    else
                    {
                        // A failed status read ends the job with an error.
                        state = States.doneError;
                        return false;
                    }
                }
                else
                    return (false);
            }
        }

        /// <summary>
        /// Builds a packet-read upload, or with no packets moves to the finish step and returns
        /// true. Every other outcome sets the state directly and returns false, except reaching the
        /// last packet, which returns true.
        /// </summary>
        private bool readData()
        {

            if (!StateInitialized)
            {
              
                if (packetCount > 0)
                {
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, "DetailedZalvarenStatesPacketRead", transactionsList, 3);
                    StateInitialized = true;
                }
                else
                {
                state = States.transmissionFinishedDetailedState;
                    return (true);
                }

                return (false);
            }
            else
            {
          
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();

                    if (commStatus == 0)
                    {
                        CommPacket.VvoStructElement[] combinedInfoElements = new CommPacket.VvoStructElement[2];
                        combinedInfoElements[0] = new CommPacket.VvoStructElement("PacketNumber", "ULONG");
                        combinedInfoElements[1] = new CommPacket.VvoStructElement("Data", "BYTEARRAY");

                        comm.GetDataStructG3(1, ref combinedInfoElements, false);

                        uint receivedPacketNumber = combinedInfoElements[0].GetDataUInt32;
                        // Any Data value that is not a byte array leaves packetData null, and the
                        // packet then adds no entries.
                        byte[] packetData = combinedInfoElements[1].Data as byte[];

                        string astate = "";
                        string activeState = "";
                        string eventState = "";
                        int i = 0;

                        int stateCount = 0;
                        // A packet starts with a 2-byte entry count; entries begin at offset 3 and
                        // each one is 7 bytes: a 1-byte state, a 2-byte active state and a 4-byte
                        // event state. For example, entry 2 starts at 3 + 7 × 2 = 17.
                        if (packetData != null && packetData.Length >= 3)
                        {
                            stateCount = (int)ByteArray.BytesToLongVVO2(packetData, i, 2, false); i = 3;
                        }
                        // Entries are parsed only from the packet numbered packetNo. The i + 7
                        // bound stops at the end of the data even if the count claims more
                        // entries. A null packet, or one shorter than 3 bytes, gives a count of 0,
                        // and the short circuit then skips packetData.Length.
                        for (int x = 0; receivedPacketNumber == packetNo && x < stateCount && i + 7 <= packetData.Length; x++)
                        {
                            if (byteString != "")
                                byteString += ";";

                            astate = packetData[i].ToString(); i++;
                            activeState = ByteArray.BytesToLongVVO2(packetData, i, 2, false).ToString(); i += 2;
                            eventState = ByteArray.BytesToLongVVO2(packetData, i, 4, false).ToString(); i += 4;

                            byteString += astate + "," + activeState + "," + eventState;
                        }

                        // Only a packet with the expected number adds its entries.
                        if (receivedPacketNumber == packetNo)
                        {
                            // With packetCount 3, packets 0, 1 and 2 are read: 0 + 1 < 3 and 1 + 1
                            // < 3 advance packetNo, while after packet 2 the test 3 < 3 fails and
                            // the finish step follows.
                            if (packetNo + 1 < packetCount)
                            {
                                packetNo++;
                                state = States.readDataDetailedState;
                                StateInitialized = false;
                            }
                            else
                            {
                                Debug.WriteLine("ResponseData: Data = " + byteString);
                                state = States.transmissionFinishedDetailedState;
                                return true;
                            }
                        }
                        else
                        {
                            // The retry count is not reset after a good packet, so after more than
                            // three mismatches in total the job stops fetching, sends the finish
                            // message and ends with an error.
                            retryCount++;
                            if (retryCount > 3)
                            {
                                lastError = dictionary.Text("104");
                                state = States.transmissionFinishedDetailedState;
                                StateInitialized = false;
                                return false;
                            }
                            // A mismatch sends packetNo to the device through setPacketPointer,
                            // then status polling resumes.
                            state = States.setPacketPointerDetailedState;
                            StateInitialized = false;
                        }
                        // The timeout restarts after each received packet, so it limits the wait
                        // since the last packet, not the whole transfer.
                        timeout = new TimeoutCheck(60);
                        return false;
                    }
                    else
                    {
                        // After a failed read, another read is tried while the sensor wait allows
                        // it and the 60-second timeout has not passed; otherwise fetching stops
                        // and the job goes to the finish step and ends with an error.
                        if (waitForSensor(this.comm, 1) && !timeout.TimeOver)
                        {
                            StateInitialized = false; 
                        }
                        else
                        {
                            lastError = dictionary.Text("104");
                            state = States.transmissionFinishedDetailedState;
                            StateInitialized = false;
                        }

                        return false;
                    }
                }
                else
                    return (false);
            }
        }

        /// <summary>
        /// Downloads the id and the expected packet number. Its result status is not read, so the
        /// job returns to status polling as soon as the poll completes.
        /// </summary>
        private bool setPacketPointer()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameterG3(1, "DetailedZalvarenStatesPacketPointer", transactionsList, 3, gui_Id, packetNo);
                StateInitialized = true;
                return (false);
            }
            else
            {
                if (comm.PollAsync())
                {
                    state = States.waitRequestDetailedState;
                    StateInitialized = false;

                    return (true);
                }
                else
                {
                    return (false);
                }
            }
        }

        /// <summary>
        /// The finish message frees the request on the device. Both results return true, so the job
        /// ends as doneOK even if this write fails, unless the transfer was given up before.
        /// </summary>
        private bool transmissionFinished()
        {
            // The finish message carries the request id.
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameterG3(1, "DetailedZalvarenStatesTransmissionFinished", transactionsList, 3, gui_Id);
                StateInitialized = true;
                
                return (false);
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                                        
                    if (commStatus == 0)
                        return (true);
                    else
                        return (true);
                }
                else
                    return (false);
            }
        }

      

    }
}
