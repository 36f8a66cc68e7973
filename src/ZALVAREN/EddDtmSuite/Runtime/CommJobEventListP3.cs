/*
 * Reads the event, parameter and security storages of a device one after another and merges the
 * items read into the history kept in the EventHistory variable. doJob is a state machine that
 * does one step per call. For each storage, a download starts the request, and uploads then poll
 * its status, fetch the packet count and each packet in turn. A final download closes the
 * transmission, and the collected bytes are then evaluated. Every step leaves comm holding the
 * packet the next call polls, while the storage index, packet counters, retry count and timeout
 * carry the progress between calls.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;


namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Reads the event storages of a P3 device over the VVO3 event storage structures, like
    /// CommJobEventListPlicsMobile2: per storage request, wait for the request status, read the
    /// packet count and the packets, finish the transmission. The read items are appended to the
    /// stored history (EventHistory variable).
    /// </summary>
    public class CommJobEventListP3 : CommJob
    {
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;
        private CommPacket comm;
        private States state;
        private int commStatus;
        /// <summary>
        /// Session id sent with the request, the packet pointer and the transmission end, so all of
        /// them refer to the same read.
        /// </summary>
        private ushort gui_Id;
        private ushort packetSize;
        /// <summary>
        /// -1 marks that the next readData result is the packet count rather than a packet.
        /// </summary>
        private int packetCount;
        private int packetNo;
        /// <summary>
        /// Only reset by Next, so mismatches add up over one whole storage rather than per packet.
        /// </summary>
        private int retryCount;
        private int storageNo;
        /// <summary>
        /// Raw bytes of the storage being read; cleared at each request and handed to EvalStorage
        /// once all packets are in.
        /// </summary>
        private List<byte> eventData = new List<byte>();
        private EventHistory evh;
        /// <summary>
        /// History loaded from the EventHistory variable; null when it could not be deserialized,
        /// in which case every storage is read from id 1 and nothing is merged.
        /// </summary>
        private EventHistory evhOld;
        private string autoSaveFile = "";
        /// <summary>
        /// Reset on every step change and after each good packet, so it only runs out while one
        /// step stays busy.
        /// </summary>
        private CommJob.TimeoutCheck timeout = new CommJob.TimeoutCheck(60);

        /// <summary>storage selection sent with the request</summary>
        protected enum StorageSelection
        {
            /// <summary>
            /// The numeric value is sent as the storage byte of the request.
            /// </summary>
            events = 0,
            parameter = 1,
            security = 2
        }

        /// <summary>the storages read, in this order</summary>
        protected virtual StorageSelection[] Storages
        {
            // storageNo indexes this array, and NextStorage ends the reading once storageNo passes
            // its length.
            get { return new StorageSelection[] { StorageSelection.events, StorageSelection.parameter, StorageSelection.security }; }
        }

        enum States { notStarted, request, waitRequest, packetCount, readData, setPacketPointer, transmissionFinished, evalData, doneOK, doneError }

        public CommJobEventListP3(JobRequestData initData, NetCommWrapper commServer,
            InstanceVariables devData, Parameters parList, Transactions transactionsList,
            DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.eventList;
            this.state = States.notStarted;
            this.devData = devData;
            this.parList = parList;
            this.context = context;
            this.transactionsList = transactionsList;
            // Random.Next excludes its upper bound, so the id lies between 1 and 65534.
            this.gui_Id = (ushort)(new Random()).Next(1, 65535);

            // Only an autoSaveFile attribute on the root element is used; without it the history
            // is not written to a file.
            if (initData.SpecificData != null)
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(initData.SpecificData);
                if (doc.DocumentElement != null && doc.DocumentElement.Attributes.GetNamedItem("autoSaveFile") != null)
                    autoSaveFile = doc.DocumentElement.GetAttribute("autoSaveFile");
            }
            this.evhOld = new EventHistory();
            if (!this.evhOld.Deserialize(devData.GetVariable("EventHistory").ValueStr))
                this.evhOld = null;
        }

        /// <summary>
        /// Maps a structure to its index number for the connected device type.
        /// </summary>
        private int Index(P3Functions.Vvo3Struct s)
        {
            return P3Functions.Vvo3IndexNo(s, context.DeviceTypeId);
        }

        /// <summary>first id to request: one past the last stored id of the storage</summary>
        private uint StartId(StorageSelection storage)
        {
            // Example: a stored history whose last status event id is 41 makes the events request
            // start at 42.
            if (evhOld == null) return 1;
            if (storage == StorageSelection.events) return evhOld.GetLastStatusEventId() + 1;
            if (storage == StorageSelection.parameter) return evhOld.GetLastParameterEventId() + 1;
            return evhOld.GetLastSecurityEventId() + 1;
        }

        protected override void doJob()
        {
            // A cancel ends the job at once, whatever step is pending, without passing through
            // doneError.
            if (releaseRequest)
            {
                this.state = States.doneError;
                this.lastError = "Canceled";
                this.Success = false;
                this.jobDone = true;
                return;
            }
            switch (this.state)
            {
                case States.notStarted:
                    progressData.StartPerc = 0;
                    progressData.EndPerc = 100;
                    // Progress is reported in two steps, weighted 5 and 60 and keyed by the
                    // request and readData states.
                    progressData.AddStep((int)States.request, 5, dictionary.Text("5400"));
                    progressData.AddStep((int)States.readData, 60, dictionary.Text("5400"));
                    // The timestamp is in seconds since 1970, counted on the local clock.
                    this.evh = new EventHistory(0, 2, (long)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
                    this.storageNo = 0;
                    this.state = States.request;
                    break;

                case States.request:
                    // request of the storage: start id, packet size, session id, storage
                    StorageSelection storage = Storages[storageNo];
                    // Example: MaxDataLenResp 100 asks the device for packets of 88 bytes.
                    this.packetSize = (ushort)(this.commServer.MaxDataLenResp - 2 - 10);
                    this.eventData.Clear();
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    comm.AddParameterG3(1, Index(P3Functions.Vvo3Struct.EventStorageRequest), transactionsList, 0,
                        StartId(storage), this.packetSize, this.gui_Id, (byte)storage);
                    // Next also resets the timeout and the retry count for the new storage.
                    Next(States.waitRequest);
                    break;

                case States.waitRequest:
                    // While the reply is pending the state stays unchanged, and the same packet is
                    // polled on the next call.
                    if (!comm.PollAsync()) break;
                    if (!CommOk()) break;
                    // Example: with three storages, the second one reports 2/3 of the request
                    // step.
                    this.progress = this.progressData.GetProgressInfo((int)States.request, (storageNo + 1) / (double)Storages.Length, this.jobType);
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, Index(P3Functions.Vvo3Struct.EventStorageRequestStatus), transactionsList, 0);
                    this.state = States.packetCount;
                    break;

                case States.packetCount:
                    if (!comm.PollAsync()) break;
                    if (!CommOk()) break;
                    // 0 = in progress, 1 = data ready, 2 = no event for the requested id
                    int requestStatus = Convert.ToInt32(comm.ReadDataStructG3(1)[1].Data);
                    // Status 0 polls again, 2 skips the storage without evaluating it, and any
                    // other value is treated as data ready.
                    if (requestStatus == 0)
                    {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameterG3(1, Index(P3Functions.Vvo3Struct.EventStorageRequestStatus), transactionsList, 0);
                    }
                    else if (requestStatus == 2)
                        NextStorage();
                    else
                    {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameterG3(1, Index(P3Functions.Vvo3Struct.EventStoragePacketCount));
                        this.state = States.readData;
                        // The count is read next; see packetCount.
                        this.packetCount = -1;
                    }
                    break;

                case States.readData:
                    if (!comm.PollAsync()) break;
                    this.commStatus = comm.GetCommStatus();
                    if (this.commStatus != (int)NetCommWrapper.VVOCommState.OK)
                    {
                        // a busy device is asked again until the timeout runs out
                        if (packetCount >= 0 && waitForSensor(comm, 1) && !this.timeout.TimeOver)
                            ReadPacket();
                        else
                            setErrorStat();
                        break;
                    }
                    if (this.packetCount < 0)
                    {
                        // A count of 0 makes packetNo >= packetCount true below, so the
                        // transmission is finished without reading any packet.
                        this.packetCount = comm.GetDataInt(1);
                        this.packetNo = 0;
                    }
                    else
                    {
                        CommPacket.VvoStructElement[] packet = comm.ReadDataStructG3(1);
                        // Element 0 carries the packet number and element 1 its bytes; only the
                        // packet expected next is kept, so packets cannot be stored twice or out
                        // of order.
                        if (Convert.ToInt32(packet[0].Data) == packetNo)
                        {
                            if (packet[1].Data is byte[]) eventData.AddRange((byte[])packet[1].Data);
                            this.packetNo++;
                        }
                        else if (++this.retryCount > 3)
                        {
                            setErrorStat();
                            break;
                        }
                        else
                        {
                            // point the device back at the packet still expected
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            comm.AddParameterG3(1, Index(P3Functions.Vvo3Struct.EventStoragePacketPointer), transactionsList, 0, this.gui_Id, (ushort)this.packetNo);
                            this.state = States.setPacketPointer;
                            break;
                        }
                        // Reached only after a packet matched.
                        this.timeout = new TimeoutCheck(60);
                    }
                    // Dividing by count+1 keeps this step below 100% and avoids dividing by zero.
                    // Example: 2 of 4 packets give 2/5.
                    this.progress = progressData.GetProgressInfo((int)States.readData, this.packetNo / ((double)this.packetCount + 1), this.jobType);
                    if (this.packetNo >= this.packetCount)
                    {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameterG3(1, Index(P3Functions.Vvo3Struct.EventStorageTransmissionFinished), transactionsList, 0, this.gui_Id);
                        this.state = States.transmissionFinished;
                    }
                    else
                        ReadPacket();
                    break;

                case States.setPacketPointer:
                    // the result is not checked: a pointer that did not move shows as another mismatch
                    if (!comm.PollAsync()) break;
                    // The pointer is followed by a normal packet read, whose number is checked
                    // again in readData.
                    this.timeout = new TimeoutCheck(60);
                    ReadPacket();
                    this.state = States.readData;
                    break;

                case States.transmissionFinished:
                    // the result is not checked: the read data is evaluated either way
                    if (!comm.PollAsync()) break;
                    // Storages[storageNo] is still the storage just read, because NextStorage only
                    // runs after the evaluation.
                    EvalStorage(Storages[storageNo]);
                    NextStorage();
                    break;

                case States.evalData:
                    // The new items are added to the stored history only when it holds entries;
                    // otherwise the new history stands alone.
                    if (this.evhOld != null && this.evhOld.Count > 0)
                        this.evh = this.evhOld.Add(this.evh);
                    // The header fields are taken from the device variables as they are now,
                    // overwriting whatever the stored history held.
                    this.evh.DeviceTypeNo = this.devData.GetVariable("SubDeviceType").ValueStr;
                    this.evh.SerialNumber = this.devData.GetVariable("Serialnumber").ValueStr;
                    this.evh.DeviceTag = this.devData.GetVariable("DeviceTag").ValueStr;
                    this.evh.DeviceName = this.devData.GetVariable("DeviceName").ValueStr;
                    this.evh.DtmVersion = context.DtmVersion;
                    if (this.autoSaveFile != "")
                    {
                        // A failed write does not change the job result.
                        try { this.evh.Serialize(this.autoSaveFile); }
                        catch { }
                    }
                    this.state = States.doneOK;
                    break;

                // Reached on the call after setErrorStat; doneOK likewise follows evalData one
                // call later.
                case States.doneError:
                    this.progress = new ProgressInfo(this.jobType, "", 100, false);
                    this.Success = false;
                    this.jobDone = true;
                    break;

                case States.doneOK:
                    this.progress = new ProgressInfo(this.jobType, "", 100, false);
                    this.Success = true;
                    this.jobDone = true;
                    break;
            }
        }

        /// <summary>
        /// Every step change that starts a new storage request goes through here, so timeout and
        /// retries begin fresh.
        /// </summary>
        private void Next(States next)
        {
            this.timeout = new TimeoutCheck(60);
            this.retryCount = 0;
            this.state = next;
        }

        /// <summary>
        /// A failed reply ends the job: the state is set to doneError and the caller breaks out.
        /// </summary>
        private bool CommOk()
        {
            this.commStatus = comm.GetCommStatus();
            if (this.commStatus == (int)NetCommWrapper.VVOCommState.OK) return true;
            setErrorStat();
            return false;
        }

        /// <summary>
        /// Queues an upload of the next packet; the device decides which packet it sends, which is
        /// why readData checks the number.
        /// </summary>
        private void ReadPacket()
        {
            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
            comm.AddParameterG3(1, Index(P3Functions.Vvo3Struct.EventStoragePacketRead), transactionsList, 0);
        }

        /// <summary>
        /// Example: after the third of three storages, storageNo becomes 3 and the job moves on to
        /// evalData.
        /// </summary>
        private void NextStorage()
        {
            this.storageNo++;
            Next(this.storageNo < Storages.Length ? States.request : States.evalData);
        }

        /// <summary>Evaluates the bytes read from one storage and appends the items.</summary>
        private void EvalStorage(StorageSelection storage)
        {
            // The same eventData buffer is passed to the evaluator chosen by the storage kind.
            DtmMethodArgument arg = new DtmMethodArgument(this.devData, context, dictionary, 0, this.parList);
            EventHistory read;
            if (storage == StorageSelection.events)
                read = EventHistory.EvalEvents(this.eventData, arg);
            else if (storage == StorageSelection.parameter)
                read = EventHistory.EvalParameter(this.eventData, arg, transactionsList);
            else
                read = EventHistory.EvalSecurityEvents(this.eventData, arg);
            // A null result from an evaluator adds nothing, and the history built so far is kept.
            if (read != null)
                this.evh = this.evh.Add(read);
        }

        public override void GetSpecificData(ref CommServiceResult res)
        {
            // The result depends on the last communication status, so a history is returned only
            // if the last exchange was OK.
            if (this.commStatus == (int)NetCommWrapper.VVOCommState.OK && evh != null)
                res.SpecificData = evh.Serialize();
            else
                res.ErrInfo = new CsrErrorInfo(this.commStatus.ToString(), this.lastError);
        }

        public override void Release()
        {
            // Releases the packet still held in comm, if any.
            if (comm != null)
                this.comm.Release();
        }

        private void setErrorStat()
        {
            this.state = States.doneError;
            // lastError is set to a fixed dictionary text, whatever the actual cause.
            this.lastError = this.dictionary.Text("3417");
        }
    }

    /// <summary>
    /// Event list of a ProTrac device: the same storage protocol, with status and parameter
    /// events only (the ProTrac event overview shows no security events).
    /// </summary>
    public class CommJobEventListProTrac : CommJobEventListP3
    {
        public CommJobEventListProTrac(JobRequestData initData, NetCommWrapper commServer,
            InstanceVariables devData, Parameters parList, Transactions transactionsList,
            DtmContext context, TextProvider dictionary)
            : base(initData, commServer, devData, parList, transactionsList, context, dictionary) { }

        /// <summary>
        /// Reads only the status and parameter storages, so progress and NextStorage count two
        /// storages.
        /// </summary>
        protected override StorageSelection[] Storages
        {
            get { return new StorageSelection[] { StorageSelection.events, StorageSelection.parameter }; }
        }
    }
}
